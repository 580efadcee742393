-- Area 4 (receipts, payments, cash boxes and bank accounts): views.

-- CashDAL: a cash box with the codes and names of its ledger accounts (cash, receivable
-- "Dar", collection "Vakh") and their sub-detail ledgers 4, 5 and 6.
CREATE VIEW View_Cash AS
SELECT C.*, Acc.AccCode, Acc.AccName, AccDar.AccCode AS AccDarCode, AccDar.AccName AS AccDarName,
    T4.SubDetailCode AS TafzilCode, T5.SubDetailCode AS TafzilCode5, T6.SubDetailCode AS TafzilCode6,
    D4.SubDetailCode AS DarTafzilCode, D5.SubDetailCode AS DarTafzilCode5, D6.SubDetailCode AS DarTafzilCode6,
    AccVakh.AccCode AS AccVakhCode, AccVakh.AccName AS AccVakhName,
    V4.SubDetailCode AS VakhTafzilCode, V4.SubDetailName AS VakhTafzilName,
    V5.SubDetailCode AS VakhTafzilCode5, V5.SubDetailName AS VakhTafzilName5,
    V6.SubDetailCode AS VakhTafzilCode6, V6.SubDetailName AS VakhTafzilName6
FROM Cash AS C
    LEFT OUTER JOIN tblCoding AS Acc ON C.GAccID = Acc.GAccID
    LEFT OUTER JOIN tblCoding AS AccDar ON C.GAccDarID = AccDar.GAccID
    LEFT OUTER JOIN tblCoding AS AccVakh ON C.GAccVakhId = AccVakh.GAccID
    LEFT OUTER JOIN tblSubDetailGroup AS T4 ON C.GTafzilID = T4.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS T5 ON C.GTafzilID5 = T5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS T6 ON C.GTafzilID6 = T6.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS D4 ON C.GDarTafzilID = D4.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS D5 ON C.GDarTafzilID5 = D5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS D6 ON C.GDarTafzilID6 = D6.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS V4 ON C.GVakhTafzilId = V4.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS V5 ON C.GVakhTafzilId5 = V5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS V6 ON C.GVakhTafzilId6 = V6.GSubDetailID
GO
-- AccountNoDAL: a bank account with the codes and names of its ledger accounts (payable
-- "Acc", bank "Bank", collection "Darj") and their sub-detail ledgers 4, 5 and 6.
CREATE VIEW View_AccountNo AS
SELECT A.*, Acc.AccCode, Acc.AccName, Bnk.AccCode AS BankCode, Bnk.AccName AS BankName,
    Darj.AccCode AS DarjCode, Darj.AccName AS DarjName,
    A4.SubDetailCode AS AccSubDetailCode4, A5.SubDetailCode AS AccSubDetailCode5, A6.SubDetailCode AS AccSubDetailCode6,
    B4.SubDetailCode AS BankSubDetailCode4, B5.SubDetailCode AS BankSubDetailCode5, B6.SubDetailCode AS BankSubDetailCode6,
    D4.SubDetailCode AS DarjSubDetailCode4, D5.SubDetailCode AS DarjSubDetailCode5, D6.SubDetailCode AS DarjSubDetailCode6
FROM tblAccountNo AS A
    LEFT OUTER JOIN tblCoding AS Acc ON A.GAccID = Acc.GAccID
    LEFT OUTER JOIN tblCoding AS Bnk ON A.GBankID = Bnk.GAccID
    LEFT OUTER JOIN tblCoding AS Darj ON A.GDarjID = Darj.GAccID
    LEFT OUTER JOIN tblSubDetailGroup AS A4 ON A.GAccSubDetailID4 = A4.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS A5 ON A.GAccSubDetailID5 = A5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS A6 ON A.GAccSubDetailID6 = A6.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS B4 ON A.GBankSubDetailID4 = B4.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS B5 ON A.GBankSubDetailID5 = B5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS B6 ON A.GBankSubDetailID6 = B6.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS D4 ON A.GDarjSubDetailID4 = D4.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS D5 ON A.GDarjSubDetailID5 = D5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS D6 ON A.GDarjSubDetailID6 = D6.GSubDetailID
GO
-- DaryaftDAL: a receipt with the names behind its ids. TotalPrice is what it took in by every
-- means: cash, bank slip, its cheques (tblChkd.GOperID) and its card-reader payments.
-- AccName and SubDetail* name the payer of its first line; receipts are operation kind 100.
CREATE VIEW View_Daryaft AS
SELECT D.*,
    ISNULL(D.CashPrice, 0) + ISNULL(D.FishPrice, 0) + ISNULL(Chk.CheckPrice, 0) + ISNULL(Krt.KartkhanPrice, 0) AS TotalPrice,
    CurN.CurrencyTypeName AS CurrencyTypeNameNaghd, CurB.CurrencyTypeName AS CurrencyTypeNameBank,
    CurO.CurrencyTypeName AS CurrencyTypeNameOther, Snd.SanadNo,
    UC.uName AS CreatedByName, UL.uName AS LastUpdatedByName,
    Payer.AccName, Payer.SubDetailCode, Payer.SubDetailName, Payer.SubDetailCode5, Payer.SubDetailName5,
    Payer.SubDetailCode6, Payer.SubDetailName6,
    OAcc.AccName AS OtherAccName, OT4.SubDetailName AS OtherTafzilName, OT5.SubDetailCode AS OtherTafzilCode5,
    OT6.SubDetailCode AS OtherTafzilCode6, PF.PreFactorNo, CAST(100 AS tinyint) AS OperKind
FROM tblDaryaft AS D
    LEFT OUTER JOIN CurrencyType AS CurN ON D.GCurrencyTypeIDNaghd = CurN.GCurrencyTypeID
    LEFT OUTER JOIN CurrencyType AS CurB ON D.GCurrencyTypeIDBank = CurB.GCurrencyTypeID
    LEFT OUTER JOIN CurrencyType AS CurO ON D.GCurrencyTypeIDOther = CurO.GCurrencyTypeID
    LEFT OUTER JOIN tblSanad AS Snd ON D.GSanadID = Snd.GSanadID
    LEFT OUTER JOIN TUA_User AS UC ON D.CreatedBy = UC.GuCode
    LEFT OUTER JOIN TUA_User AS UL ON D.LastUpdatedBy = UL.GuCode
    LEFT OUTER JOIN tblCoding AS OAcc ON D.OtherGAccID = OAcc.GAccID
    LEFT OUTER JOIN tblSubDetailGroup AS OT4 ON D.OtherGTafzilID = OT4.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS OT5 ON D.OtherGTafzilID5 = OT5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS OT6 ON D.OtherGTafzilID6 = OT6.GSubDetailID
    LEFT OUTER JOIN PreFactorMaster AS PF ON D.GPreFactorMasterId = PF.GPreFactorMasterID
    OUTER APPLY (SELECT SUM(CheckPrice) AS CheckPrice FROM tblChkd WHERE tblChkd.GOperID = D.GDaryaftID) AS Chk
    OUTER APPLY (SELECT SUM(KartkhanPrice) AS KartkhanPrice FROM DaryaftKartKhan WHERE DaryaftKartKhan.GDaryaftID = D.GDaryaftID) AS Krt
    OUTER APPLY (SELECT TOP 1 Acc.AccName, S4.SubDetailCode, S4.SubDetailName, S5.SubDetailCode AS SubDetailCode5,
            S5.SubDetailName AS SubDetailName5, S6.SubDetailCode AS SubDetailCode6, S6.SubDetailName AS SubDetailName6
        FROM DaryaftDetail AS DD
            LEFT OUTER JOIN tblCoding AS Acc ON DD.GAccID = Acc.GAccID
            LEFT OUTER JOIN tblSubDetailGroup AS S4 ON DD.GTafzilID = S4.GSubDetailID
            LEFT OUTER JOIN tblSubDetailGroup AS S5 ON DD.GTafzilID5 = S5.GSubDetailID
            LEFT OUTER JOIN tblSubDetailGroup AS S6 ON DD.GTafzilID6 = S6.GSubDetailID
        WHERE DD.GDaryaftID = D.GDaryaftID
        ORDER BY DD.DaryaftDetailID) AS Payer
GO
-- PardakhtDetailDAL: a payment line with the names of its account, sub-detail ledgers and
-- currency; CustName is "account // detail 4 // detail 5 // detail 6".
CREATE VIEW View_PardakhtDetail AS
SELECT PD.*, Acc.AccCode, Acc.AccName,
    ISNULL(Acc.AccName, '') + ' // ' + ISNULL(S4.SubDetailName, '') + ' // ' + ISNULL(S5.SubDetailName, '') + ' // ' + ISNULL(S6.SubDetailName, '') AS CustName,
    S4.SubDetailCode, S4.SubDetailName, S5.SubDetailCode AS SubDetailCode5, S5.SubDetailName AS SubDetailName5,
    S6.SubDetailCode AS SubDetailCode6, S6.SubDetailName AS SubDetailName6, Cur.CurrencyTypeName
FROM PardakhtDetail AS PD
    LEFT OUTER JOIN tblCoding AS Acc ON PD.GAccID = Acc.GAccID
    LEFT OUTER JOIN tblSubDetailGroup AS S4 ON PD.GTafzilID = S4.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS S5 ON PD.GTafzilID5 = S5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS S6 ON PD.GTafzilID6 = S6.GSubDetailID
    LEFT OUTER JOIN CurrencyType AS Cur ON PD.GCurrencyTypeID = Cur.GCurrencyTypeID
GO
-- PardakhtDAL: a payment or payment order with the names behind its ids. TotalPrice is what it
-- paid out by every means: cash, bank transfer and its issued cheques (tblCheckDetail.GOperID).
-- AccCode, AccName, SubDetail* and ArticleTypeCode are those of its first line (the payee).
CREATE VIEW View_AllPardakht AS
SELECT P.*,
    ISNULL(P.CashPrice, 0) + ISNULL(P.BankPrice, 0) + ISNULL(Chq.CheckPrice, 0) AS TotalPrice,
    Br.BranchName, CurN.CurrencyTypeName AS CurrencyTypeNameNaghd, CurB.CurrencyTypeName AS CurrencyTypeNameBank,
    CurO.CurrencyTypeName AS CurrencyTypeNameOther, Snd.SanadNo, UC.uName AS CreatedByName, UL.uName AS LastUpdatedByName,
    Payee.AccCode, Payee.AccName, Payee.SubDetailCode, Payee.SubDetailName, Payee.SubDetailCode5, Payee.SubDetailName5,
    Payee.SubDetailCode6, Payee.SubDetailName6, Payee.ArticleTypeCode,
    OAcc.AccName AS OtherAccName, OT4.SubDetailName AS OtherTafzilName, OT5.SubDetailCode AS OtherTafzilCode5,
    OT6.SubDetailCode AS OtherTafzilCode6, Prs.PardakhtReqStatusName
FROM tblPardakht AS P
    LEFT OUTER JOIN Branches AS Br ON P.GBranchId = Br.GBranchId
    LEFT OUTER JOIN CurrencyType AS CurN ON P.GCurrencyTypeIDNaghd = CurN.GCurrencyTypeID
    LEFT OUTER JOIN CurrencyType AS CurB ON P.GCurrencyTypeIDBank = CurB.GCurrencyTypeID
    LEFT OUTER JOIN CurrencyType AS CurO ON P.GCurrencyTypeIDOther = CurO.GCurrencyTypeID
    LEFT OUTER JOIN tblSanad AS Snd ON P.GSanadID = Snd.GSanadID
    LEFT OUTER JOIN TUA_User AS UC ON P.CreatedBy = UC.GuCode
    LEFT OUTER JOIN TUA_User AS UL ON P.LastUpdatedBy = UL.GuCode
    LEFT OUTER JOIN tblCoding AS OAcc ON P.OtherGAccID = OAcc.GAccID
    LEFT OUTER JOIN tblSubDetailGroup AS OT4 ON P.OtherGTafzilID = OT4.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS OT5 ON P.OtherGTafzilID5 = OT5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS OT6 ON P.OtherGTafzilID6 = OT6.GSubDetailID
    LEFT OUTER JOIN PardakhtReqStatus AS Prs ON P.PardakhtReqStatusCode = Prs.PardakhtReqStatusCode
    OUTER APPLY (SELECT SUM(CheckPrice) AS CheckPrice FROM tblCheckDetail WHERE tblCheckDetail.GOperID = P.GPardakhtID) AS Chq
    OUTER APPLY (SELECT TOP 1 Vpd.AccCode, Vpd.AccName, Vpd.SubDetailCode, Vpd.SubDetailName, Vpd.SubDetailCode5, Vpd.SubDetailName5,
            Vpd.SubDetailCode6, Vpd.SubDetailName6, Vpd.ArticleTypeCode
        FROM View_PardakhtDetail AS Vpd WHERE Vpd.GPardakhtID = P.GPardakhtID ORDER BY Vpd.PardakhtDetailID) AS Payee
GO
-- Payments carried out, and payment orders (IsRequest = 1).
CREATE VIEW View_Pardakht AS
SELECT * FROM View_AllPardakht WHERE IsRequest = 0
GO
CREATE VIEW View_RequestPardakht AS
SELECT * FROM View_AllPardakht WHERE IsRequest = 1
GO
-- Pre-invoices of the sales system (no area of this library) with their customer's name, as
-- area 4's SQL reads them.
CREATE VIEW View_PreFactorMaster AS
SELECT Pf.GPreFactorMasterID, Pf.PreFactorNo, Pf.GCustomerID, C.CustName
FROM PreFactorMaster AS Pf LEFT OUTER JOIN tblCustomer AS C ON Pf.GCustomerID = C.GCustomerId
GO
-- RequestPardakhtDetailDAL, PardakhtToRequestDAL: a line of a request for payment with its
-- request's header and the names behind its ids; PardakhtNo is the payment (or payment order)
-- the line is settled by.
CREATE VIEW View_RequestPardakhtDetail AS
SELECT Rpd.*, Rp.RequestPardakhtNo, Rp.RequestPardakhtDate, Rp.RequestPardakhtTime, Rp.RequestPardakhtDesc, Rp.GCreatedBy,
    Br.BranchName, Ct.CurrencyTypeName, Sdtl.SubDetailCode, Sdtl.SubDetailName,
    Brq.RequestNumber AS RequestBuyNo, SdtlBr.SubDetailName AS RequestBuyCustName,
    Pfm.PreFactorNo, Pfm.CustName AS PreFactorCustName, Tkc.TankhahCostNo, Tk.TankhahName,
    Mu.MasrafUnitCode, Mu.MasrafUnitName, Vcp1.SubDetailCode AS VcpCode1, Vcp1.SubDetailName AS VcpName1,
    Vcp2.SubDetailCode AS VcpCode2, Vcp2.SubDetailName AS VcpName2, Rps.RequestPardakhtStatusName,
    Prd.PardakhtNo, Srq.SaleRequestNo, SrqC.CustName AS SaleRequestName,
    TuO.uName AS OkByName, TuA.uName AS ApproveByName, TuE.uName AS EbtalByName
FROM RequestPardakhtDetail AS Rpd
    LEFT OUTER JOIN RequestPardakht AS Rp ON Rpd.RequestPardakhtId = Rp.RequestPardakhtId
    LEFT OUTER JOIN Branches AS Br ON Rp.GBranchId = Br.GBranchId
    LEFT OUTER JOIN CurrencyType AS Ct ON Rpd.GCurrencyTypeId = Ct.GCurrencyTypeID
    LEFT OUTER JOIN tblSubDetailGroup AS Sdtl ON Rpd.GSubDetailId = Sdtl.GSubDetailID
    LEFT OUTER JOIN BuyRequest AS Brq ON Rpd.GRequestBuyId = Brq.GBuyRequestId
    LEFT OUTER JOIN tblSubDetailGroup AS SdtlBr ON Brq.GSubDetailId = SdtlBr.GSubDetailID
    LEFT OUTER JOIN View_PreFactorMaster AS Pfm ON Rpd.GPreFactorMasterId = Pfm.GPreFactorMasterID
    LEFT OUTER JOIN TankhahCost AS Tkc ON Rpd.GTankhahCostId = Tkc.GTankhahCostID
    LEFT OUTER JOIN TanKhah AS Tk ON Tkc.GTankhahID = Tk.GTankhahID
    LEFT OUTER JOIN MasrafUnit AS Mu ON Rpd.MasrafUnitId = Mu.MasrafUnitId
    LEFT OUTER JOIN View_CenterProjects AS Vcp1 ON Rpd.CenterProjectId1 = Vcp1.GID
    LEFT OUTER JOIN View_CenterProjects AS Vcp2 ON Rpd.CenterProjectId2 = Vcp2.GID
    LEFT OUTER JOIN RequestPardakhtStatus AS Rps ON Rpd.RequestPardakhtStatusCode = Rps.RequestPardakhtStatusCode
    LEFT OUTER JOIN tblPardakht AS Prd ON Rpd.GPardakhtId = Prd.GPardakhtID
    LEFT OUTER JOIN SaleRequestMaster AS Srq ON Rpd.GSaleRequestId = Srq.GSaleRequestMasterID
    LEFT OUTER JOIN tblCustomer AS SrqC ON Srq.GCustomerID = SrqC.GCustomerId
    LEFT OUTER JOIN TUA_User AS TuO ON Rpd.GOkBy = TuO.GuCode
    LEFT OUTER JOIN TUA_User AS TuA ON Rpd.GApproveBy = TuA.GuCode
    LEFT OUTER JOIN TUA_User AS TuE ON Rpd.GEbtalBy = TuE.GuCode
GO
-- RequestPardakhtDAL: a request for payment with the names behind its ids, the sums of its
-- lines and the latest payment and payment order that settle them. PardakhtStatusCode 1: a
-- payment order is issued, 2: paid.
CREATE VIEW View_ReqPardakht AS
SELECT Rp.*, Br.BranchCode, Br.BranchName, Rps.RequestPardakhtStatusName, Ok.Title AS OperKindName,
    Brq.RequestNumber AS RequestBuyNo, SdtlBr.SubDetailName AS RequestBuyCustName,
    Pfm.PreFactorNo, Pfm.CustName AS PreFactorCustName, Tkc.TankhahCostNo, Tk.TankhahName,
    Mu.MasrafUnitCode, Mu.MasrafUnitName, Srq.SaleRequestNo, SrqC.CustName AS SaleRequestName,
    Vcp1.SubDetailCode AS VcpCode1, Vcp1.SubDetailName AS VcpName1, Vcp2.SubDetailCode AS VcpCode2, Vcp2.SubDetailName AS VcpName2,
    Cr.uName AS CreatedByName, Lu.uName AS LastUpdatedByName, TuO.uName AS OkByName,
    Par.GPardakhtId, Par.PardakhtNo, Par.PardakhtDate, ReqPar.ReqPardakhtNo, ReqPar.ReqPardakhtDate,
    CASE Rp.PardakhtStatusCode WHEN 1 THEN N'دستور پرداخت' WHEN 2 THEN N'پرداخت شده' ELSE N'' END AS PardakhtStatusName,
    Sums.SumCashPrice, Sums.SumChequePrice, Sums.SumBankPrice, Sums.SumPrice
FROM RequestPardakht AS Rp
    LEFT OUTER JOIN Branches AS Br ON Rp.GBranchId = Br.GBranchId
    LEFT OUTER JOIN RequestPardakhtStatus AS Rps ON Rp.RequestPardakhtStatusCode = Rps.RequestPardakhtStatusCode
    LEFT OUTER JOIN OperKind AS Ok ON Rp.OperKindCode = Ok.Code
    LEFT OUTER JOIN BuyRequest AS Brq ON Rp.GRequestBuyId = Brq.GBuyRequestId
    LEFT OUTER JOIN tblSubDetailGroup AS SdtlBr ON Brq.GSubDetailId = SdtlBr.GSubDetailID
    LEFT OUTER JOIN View_PreFactorMaster AS Pfm ON Rp.GPreFactorMasterId = Pfm.GPreFactorMasterID
    LEFT OUTER JOIN TankhahCost AS Tkc ON Rp.GTankhahCostId = Tkc.GTankhahCostID
    LEFT OUTER JOIN TanKhah AS Tk ON Tkc.GTankhahID = Tk.GTankhahID
    LEFT OUTER JOIN MasrafUnit AS Mu ON Rp.MasrafUnitId = Mu.MasrafUnitId
    LEFT OUTER JOIN SaleRequestMaster AS Srq ON Rp.GSaleRequestId = Srq.GSaleRequestMasterID
    LEFT OUTER JOIN tblCustomer AS SrqC ON Srq.GCustomerID = SrqC.GCustomerId
    LEFT OUTER JOIN View_CenterProjects AS Vcp1 ON Rp.CenterProjectId1 = Vcp1.GID
    LEFT OUTER JOIN View_CenterProjects AS Vcp2 ON Rp.CenterProjectId2 = Vcp2.GID
    LEFT OUTER JOIN TUA_User AS Cr ON Rp.GCreatedBy = Cr.GuCode
    LEFT OUTER JOIN TUA_User AS Lu ON Rp.GLastUpdatedBy = Lu.GuCode
    LEFT OUTER JOIN TUA_User AS TuO ON Rp.GOkBy = TuO.GuCode
    OUTER APPLY (SELECT SUM(Rpd.CashPrice) AS SumCashPrice, SUM(Rpd.ChequePrice) AS SumChequePrice, SUM(Rpd.BankPrice) AS SumBankPrice,
            SUM(Rpd.Price) AS SumPrice
        FROM RequestPardakhtDetail AS Rpd WHERE Rpd.RequestPardakhtId = Rp.RequestPardakhtId) AS Sums
    OUTER APPLY (SELECT TOP 1 Prd.GPardakhtID AS GPardakhtId, Prd.PardakhtNo, Prd.PardakhtDate
        FROM RequestPardakhtDetail AS Rpd INNER JOIN tblPardakht AS Prd ON Rpd.GPardakhtId = Prd.GPardakhtID
        WHERE Rpd.RequestPardakhtId = Rp.RequestPardakhtId AND Prd.IsRequest = 0 ORDER BY Prd.PardakhtID DESC) AS Par
    OUTER APPLY (SELECT TOP 1 Prd.PardakhtNo AS ReqPardakhtNo, Prd.PardakhtDate AS ReqPardakhtDate
        FROM RequestPardakhtDetail AS Rpd INNER JOIN tblPardakht AS Prd ON Rpd.GPardakhtId = Prd.GPardakhtID
        WHERE Rpd.RequestPardakhtId = Rp.RequestPardakhtId AND Prd.IsRequest = 1 ORDER BY Prd.PardakhtID DESC) AS ReqPar
GO
-- BankTransDAL: a bank transaction with its bank account and the names of its users.
CREATE VIEW View_BankTrans AS
SELECT BT.*, Acn.AccountNo, Acn.AccountName, UC.uName AS BankTransCreatedByName, UU.uName AS BankTransUpdatedByName
FROM BankTrans AS BT
    LEFT OUTER JOIN tblAccountNo AS Acn ON BT.GAccountID = Acn.GAccountId
    LEFT OUTER JOIN TUA_User AS UC ON BT.BankTransCreatedBy = UC.GuCode
    LEFT OUTER JOIN TUA_User AS UU ON BT.BankTransUpdatedBy = UU.GuCode
GO
-- BankTransDetailDAL: a line of a bank transaction with the codes and names of its account and
-- sub-detail ledgers.
CREATE VIEW View_BankTransDetail AS
SELECT BTD.*, Acc.AccCode, Acc.AccName, S4.SubDetailCode, S4.SubDetailName, S5.SubDetailCode AS SubDetailCode5,
    S5.SubDetailName AS SubDetailName5, S6.SubDetailCode AS SubDetailCode6, S6.SubDetailName AS SubDetailName6
FROM BankTransDetail AS BTD
    LEFT OUTER JOIN tblCoding AS Acc ON BTD.GAccID = Acc.GAccID
    LEFT OUTER JOIN tblSubDetailGroup AS S4 ON BTD.GSubDetailID = S4.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS S5 ON BTD.GSubDetailID5 = S5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS S6 ON BTD.GSubDetailID6 = S6.GSubDetailID
GO
-- MoghayeratBankiMasterDAL: a bank difference sheet with its bank account and the names of its
-- users.
CREATE VIEW View_MoghayeratMaster AS
SELECT M.*, UC.uName AS CreatedByName, UU.uName AS UpdatedByName, UO.uName AS OkName, Acn.AccountName, Acn.AccountNo
FROM MoghayeratBankiMaster AS M
    LEFT OUTER JOIN TUA_User AS UC ON M.CreatedBy = UC.GuCode
    LEFT OUTER JOIN TUA_User AS UU ON M.LastUpdatedBy = UU.GuCode
    LEFT OUTER JOIN TUA_User AS UO ON M.OkBy = UO.GuCode
    LEFT OUTER JOIN tblAccountNo AS Acn ON M.GAccountID = Acn.GAccountId
GO
