-- Area 6: petty cash, treasury automation, promissory notes, card readers, budget, LC, reasons.

-- TanKhahDAL, SanadradData: a fund with its account's code and name and its three detail ledgers' codes and names.
CREATE VIEW View_Tankhah AS
SELECT T.TankhahID, T.GTankhahID, T.TankhahName, T.FirstPrice, T.GAccID, T.GTafzilID, T.GTafzilID5, T.GTafzilID6, T.GCompanyID,
    Cd.AccCode, Cd.AccName, S4.SubDetailCode AS TafzilCode, S5.SubDetailCode AS TafzilCode5, S6.SubDetailCode AS TafzilCode6,
    S4.SubDetailName AS TafzilName, S5.SubDetailName AS TafzilName5, S6.SubDetailName AS TafzilName6
FROM TanKhah AS T
    LEFT OUTER JOIN tblCoding AS Cd ON T.GAccID = Cd.GAccID
    LEFT OUTER JOIN tblSubDetailGroup AS S4 ON T.GTafzilID = S4.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS S5 ON T.GTafzilID5 = S5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS S6 ON T.GTafzilID6 = S6.GSubDetailID
GO
-- TankhahCostDAL: an expense sheet with its fund (name, account and detail ids), the names of
-- its creator, last editor and approver, and its voucher's number.
CREATE VIEW View_TankhahCost AS
SELECT Tc.TankhahCostID, Tc.GTankhahCostID, Tc.GTankhahID, Tc.IsLegal, Tc.IsDetail, Tc.TankhahDesc, Tc.FromDate, Tc.ToDate, Tc.CreateDate, Tc.Atf,
    Tc.CreatedBy, Cr.uName AS CreatedByName, Tc.CreatedDate, Tc.LastUpdatedBy, Lu.uName AS LastUpdatedByName, Tc.LastUpdatedDate,
    Tc.OkBy, Ok.uName AS OkByName, Tc.OkDate, Tc.FinancialYear, Tc.TankhahCostNo, Tc.GSanadId, Tc.GCompanyID,
    T.TankhahName, T.GAccID, T.GTafzilID, T.GTafzilID5, T.GTafzilID6, Snd.SanadNo
FROM TankhahCost AS Tc
    LEFT OUTER JOIN TanKhah AS T ON Tc.GTankhahID = T.GTankhahID
    LEFT OUTER JOIN TUA_User AS Cr ON Tc.CreatedBy = Cr.GuCode
    LEFT OUTER JOIN TUA_User AS Lu ON Tc.LastUpdatedBy = Lu.GuCode
    LEFT OUTER JOIN TUA_User AS Ok ON Tc.OkBy = Ok.GuCode
    LEFT OUTER JOIN tblSanad AS Snd ON Tc.GSanadId = Snd.GSanadID
GO
-- TankhahCostDetailDAL: an expense line with the codes and names of its account, detail ledgers,
-- currency, customer and the customer's account and detail ledgers. The stock receipt a line of
-- type 2 points to lives in the inventory system, outside this database: ReceiptStockNo is NULL.
CREATE VIEW View_TankhahCostDetail AS
SELECT Tcd.TankhahCostDetailID, Tcd.GTankhahCostDetailID, Tcd.GTankhahCostID, Tcd.GAccID, Tcd.Description, Tcd.GSubDetailID, Tcd.GSubDetailID5,
    Tcd.GSubDetailID6, Tcd.GCurrencyTypeID, Tcd.CurrencyPrice, Tcd.CurrencyRate, Tcd.FactorNo, Tcd.Price, Tcd.GCompanyID, Tcd.GReceiptStockID,
    CAST(NULL AS nvarchar(50)) AS ReceiptStockNo, Tcd.TankhahCostTypeCode, Tcd.VatKind, Tcd.MashmolKind, Tcd.GSubDetailIDVAT,
    Cd.AccCode, Cd.AccName, S4.SubDetailCode, S4.SubDetailName, S5.SubDetailCode AS SubDetailCode5, S5.SubDetailName AS SubDetailName5,
    S6.SubDetailCode AS SubDetailCode6, S6.SubDetailName AS SubDetailName6, Cur.CurrencyTypeName,
    Tcd.GCustomerId, Cu.CustNo, Cu.CustName, Tcd.GCustAccId, CCd.AccCode AS CustAccCode, CCd.AccName AS CustAccName,
    Tcd.GCustSubDetailId4, C4.SubDetailCode AS CustSubDetailCode4, C4.SubDetailName AS CustSubDetailName4,
    Tcd.GCustSubDetailId5, C5.SubDetailCode AS CustSubDetailCode5, C5.SubDetailName AS CustSubDetailName5,
    Tcd.GCustSubDetailId6, C6.SubDetailCode AS CustSubDetailCode6, C6.SubDetailName AS CustSubDetailName6,
    Tcd.CreatedDate, Tcd.CreatedBy, Tcd.ModirOk, Tcd.OperDate, Tcd.TarafHesabName, Tcd.ManbaKharj, Tcd.ModirDesc
FROM TankhahCostDetail AS Tcd
    LEFT OUTER JOIN tblCoding AS Cd ON Tcd.GAccID = Cd.GAccID
    LEFT OUTER JOIN tblSubDetailGroup AS S4 ON Tcd.GSubDetailID = S4.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS S5 ON Tcd.GSubDetailID5 = S5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS S6 ON Tcd.GSubDetailID6 = S6.GSubDetailID
    LEFT OUTER JOIN CurrencyType AS Cur ON Tcd.GCurrencyTypeID = Cur.GCurrencyTypeID
    LEFT OUTER JOIN tblCustomer AS Cu ON Tcd.GCustomerId = Cu.GCustomerId
    LEFT OUTER JOIN tblCoding AS CCd ON Tcd.GCustAccId = CCd.GAccID
    LEFT OUTER JOIN tblSubDetailGroup AS C4 ON Tcd.GCustSubDetailId4 = C4.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS C5 ON Tcd.GCustSubDetailId5 = C5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS C6 ON Tcd.GCustSubDetailId6 = C6.GSubDetailID
GO

-- SaftehDAL: a note with its cash box's name.
CREATE VIEW View_Safteh AS
SELECT S.GSaftehID, S.GSaftehMainID, S.GCashID, Csh.CashName, S.SerialNo, S.SaftehPrice, S.SarDate, S.LastStatus
FROM tblSafteh AS S
    LEFT OUTER JOIN Cash AS Csh ON S.GCashID = Csh.GCashID
GO
-- SaftehMainDAL: a batch of received notes with its cash box, the codes and names of its debit and
-- credit accounts and detail ledgers, and its users' names.
CREATE VIEW View_SaftehMain AS
SELECT M.GSaftehMainID, M.GCashID, Csh.CashName, M.SeriNo, M.SaftehMainNo, M.SaftehMainDate, M.HazinehPrice, M.SanadDesc,
    M.GDebitAccID, DAcc.AccCode AS DebitAccCode, DAcc.AccName AS DebitAccName,
    M.GDebitTafzilID, DT4.SubDetailCode AS DebitTafzilCode4, DT4.SubDetailName AS DebitTafzilName4,
    M.GDebitTafzilID5, DT5.SubDetailCode AS DebitTafzilCode5, DT5.SubDetailName AS DebitTafzilName5,
    M.GDebitTafzilID6, DT6.SubDetailCode AS DebitTafzilCode6, DT6.SubDetailName AS DebitTafzilName6,
    M.GCreditAccID, CAcc.AccCode AS CreditAccCode, CAcc.AccName AS CreditAccName,
    M.GCreditTafzilID, CT4.SubDetailCode AS CreditTafzilCode4, CT4.SubDetailName AS CreditTafzilName4,
    M.GCreditTafzilID5, CT5.SubDetailCode AS CreditTafzilCode5, CT5.SubDetailName AS CreditTafzilName5,
    M.GCreditTafzilID6, CT6.SubDetailCode AS CreditTafzilCode6, CT6.SubDetailName AS CreditTafzilName6,
    M.CreatedBy, Cr.uName AS CreatedByName, M.CreatedDate, M.LastUpdatedBy, Lu.uName AS LastUpdatedByName, M.LastUpdatedDate
FROM tblSaftehMain AS M
    LEFT OUTER JOIN Cash AS Csh ON M.GCashID = Csh.GCashID
    LEFT OUTER JOIN tblCoding AS DAcc ON M.GDebitAccID = DAcc.GAccID
    LEFT OUTER JOIN tblSubDetailGroup AS DT4 ON M.GDebitTafzilID = DT4.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS DT5 ON M.GDebitTafzilID5 = DT5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS DT6 ON M.GDebitTafzilID6 = DT6.GSubDetailID
    LEFT OUTER JOIN tblCoding AS CAcc ON M.GCreditAccID = CAcc.GAccID
    LEFT OUTER JOIN tblSubDetailGroup AS CT4 ON M.GCreditTafzilID = CT4.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS CT5 ON M.GCreditTafzilID5 = CT5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS CT6 ON M.GCreditTafzilID6 = CT6.GSubDetailID
    LEFT OUTER JOIN TUA_User AS Cr ON M.CreatedBy = Cr.GuCode
    LEFT OUTER JOIN TUA_User AS Lu ON M.LastUpdatedBy = Lu.GuCode
GO
-- SaftehDarDAL: a receipt document of notes with its cash box's name.
CREATE VIEW View_SaftehDar AS
SELECT H.GSaftehDarID, H.GCashID, Csh.CashName, H.SaftehDarNo, H.SaftehDarDate, H.FinancialYear, H.SaftehDarDesc, H.SaftehDarStatus,
    H.FormTypeCode, H.CreatedDate, H.LastUpdatedDate, H.CreatedBy, H.LastUpdatedBy
FROM tblSaftehDar AS H
    LEFT OUTER JOIN Cash AS Csh ON H.GCashID = Csh.GCashID
GO
-- SaftehDarDetailDAL: a line of a receipt document with its accounts' and detail ledgers' codes and
-- names, and its document's audit columns with the users' names.
CREATE VIEW View_SaftehDarDetail AS
SELECT D.GSaftehDarDetailID, D.GSaftehDarID, D.SanadKind, D.GSaftehCheckID, D.SarDate, D.SaftehCheckPrice, D.SaftehCheckDarDesc, D.SaftehCheckStatus,
    D.GDebitAccID, DAcc.AccCode AS DebitAccCode, DAcc.AccName AS DebitAccName,
    D.GDebitTafzilID, DT4.SubDetailCode AS DebitTafzilCode4, DT4.SubDetailName AS DebitTafzilName4,
    D.GDebitTafzilID5, DT5.SubDetailCode AS DebitTafzilCode5, DT5.SubDetailName AS DebitTafzilName5,
    D.GDebitTafzilID6, DT6.SubDetailCode AS DebitTafzilCode6, DT6.SubDetailName AS DebitTafzilName6,
    D.GCreditAccID, CAcc.AccCode AS CreditAccCode, CAcc.AccName AS CreditAccName,
    D.GCreditTafzilID, CT4.SubDetailCode AS CreditTafzilCode4, CT4.SubDetailName AS CreditTafzilName4,
    D.GCreditTafzilID5, CT5.SubDetailCode AS CreditTafzilCode5, CT5.SubDetailName AS CreditTafzilName5,
    D.GCreditTafzilID6, CT6.SubDetailCode AS CreditTafzilCode6, CT6.SubDetailName AS CreditTafzilName6,
    H.CreatedBy, Cr.uName AS CreatedByName, H.CreatedDate, H.LastUpdatedBy, Lu.uName AS LastUpdatedByName, H.LastUpdatedDate
FROM tblSaftehDarDetail AS D
    LEFT OUTER JOIN tblSaftehDar AS H ON D.GSaftehDarID = H.GSaftehDarID
    LEFT OUTER JOIN tblCoding AS DAcc ON D.GDebitAccID = DAcc.GAccID
    LEFT OUTER JOIN tblSubDetailGroup AS DT4 ON D.GDebitTafzilID = DT4.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS DT5 ON D.GDebitTafzilID5 = DT5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS DT6 ON D.GDebitTafzilID6 = DT6.GSubDetailID
    LEFT OUTER JOIN tblCoding AS CAcc ON D.GCreditAccID = CAcc.GAccID
    LEFT OUTER JOIN tblSubDetailGroup AS CT4 ON D.GCreditTafzilID = CT4.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS CT5 ON D.GCreditTafzilID5 = CT5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS CT6 ON D.GCreditTafzilID6 = CT6.GSubDetailID
    LEFT OUTER JOIN TUA_User AS Cr ON H.CreatedBy = Cr.GuCode
    LEFT OUTER JOIN TUA_User AS Lu ON H.LastUpdatedBy = Lu.GuCode
GO
-- SaftehParDAL: a payment document of notes with its cash box's name.
CREATE VIEW View_SaftehPar AS
SELECT H.GSaftehParID, H.GCashID, Csh.CashName, H.SaftehParNo, H.SaftehParDate, H.FinancialYear, H.SaftehParDesc, H.SaftehParStatus,
    H.FormTypeCode, H.CreatedDate, H.LastUpdatedDate, H.CreatedBy, H.LastUpdatedBy
FROM tblSaftehPar AS H
    LEFT OUTER JOIN Cash AS Csh ON H.GCashID = Csh.GCashID
GO
-- SaftehParDetailDAL: a line of a payment document with its accounts' and detail ledgers' codes and
-- names, and its document's audit columns with the users' names.
CREATE VIEW View_SaftehParDetail AS
SELECT D.GSaftehParDetailID, D.GSaftehParID, D.SanadKind, D.GSaftehCheckID, D.SarDate, D.SaftehCheckPrice, D.SaftehCheckParDesc, D.SaftehCheckStatus,
    D.GDebitAccID, DAcc.AccCode AS DebitAccCode, DAcc.AccName AS DebitAccName,
    D.GDebitTafzilID, DT4.SubDetailCode AS DebitTafzilCode4, DT4.SubDetailName AS DebitTafzilName4,
    D.GDebitTafzilID5, DT5.SubDetailCode AS DebitTafzilCode5, DT5.SubDetailName AS DebitTafzilName5,
    D.GDebitTafzilID6, DT6.SubDetailCode AS DebitTafzilCode6, DT6.SubDetailName AS DebitTafzilName6,
    D.GCreditAccID, CAcc.AccCode AS CreditAccCode, CAcc.AccName AS CreditAccName,
    D.GCreditTafzilID, CT4.SubDetailCode AS CreditTafzilCode4, CT4.SubDetailName AS CreditTafzilName4,
    D.GCreditTafzilID5, CT5.SubDetailCode AS CreditTafzilCode5, CT5.SubDetailName AS CreditTafzilName5,
    D.GCreditTafzilID6, CT6.SubDetailCode AS CreditTafzilCode6, CT6.SubDetailName AS CreditTafzilName6,
    H.CreatedBy, Cr.uName AS CreatedByName, H.CreatedDate, H.LastUpdatedBy, Lu.uName AS LastUpdatedByName, H.LastUpdatedDate
FROM tblSaftehParDetail AS D
    LEFT OUTER JOIN tblSaftehPar AS H ON D.GSaftehParID = H.GSaftehParID
    LEFT OUTER JOIN tblCoding AS DAcc ON D.GDebitAccID = DAcc.GAccID
    LEFT OUTER JOIN tblSubDetailGroup AS DT4 ON D.GDebitTafzilID = DT4.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS DT5 ON D.GDebitTafzilID5 = DT5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS DT6 ON D.GDebitTafzilID6 = DT6.GSubDetailID
    LEFT OUTER JOIN tblCoding AS CAcc ON D.GCreditAccID = CAcc.GAccID
    LEFT OUTER JOIN tblSubDetailGroup AS CT4 ON D.GCreditTafzilID = CT4.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS CT5 ON D.GCreditTafzilID5 = CT5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS CT6 ON D.GCreditTafzilID6 = CT6.GSubDetailID
    LEFT OUTER JOIN TUA_User AS Cr ON H.CreatedBy = Cr.GuCode
    LEFT OUTER JOIN TUA_User AS Lu ON H.LastUpdatedBy = Lu.GuCode
GO
-- KartkhanDAL: a card reader with its account's, detail ledgers' and bank account's codes and names.
CREATE VIEW View_Kartkhan AS
SELECT K.KartkhanID, K.GKartkhanID, K.TerminalNo, K.KartkhanName, K.GAccID, Cd.AccCode, Cd.AccName,
    K.GTafzilID, S4.SubDetailCode AS TafzilCode, S4.SubDetailName AS TafzilName,
    K.GTafzilID5, S5.SubDetailCode AS TafzilCode5, S5.SubDetailName AS TafzilName5,
    K.GTafzilID6, S6.SubDetailCode AS TafzilCode6, S6.SubDetailName AS TafzilName6,
    K.GAccountID, Acn.AccountNo, Acn.AccountName, K.GCompanyID, K.IsActive, K.IsDeleted, K.CommunicationType, K.SwitchData,
    K.SerialPortName, K.Baudrate, K.PosBankId, K.TCPPosIP, K.TCPPort
FROM DefineKartKhan AS K
    LEFT OUTER JOIN tblCoding AS Cd ON K.GAccID = Cd.GAccID
    LEFT OUTER JOIN tblSubDetailGroup AS S4 ON K.GTafzilID = S4.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS S5 ON K.GTafzilID5 = S5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS S6 ON K.GTafzilID6 = S6.GSubDetailID
    LEFT OUTER JOIN tblAccountNo AS Acn ON K.GAccountID = Acn.GAccountId
GO
-- TasvKartkhanDAL: a settlement with its card reader, its users' names and its voucher's number.
CREATE VIEW View_TasvKartkhan AS
SELECT T.GTasvID, T.GKartkhanID, K.TerminalNo, K.KartkhanName, T.TasvNo, T.AtfNo, T.TasvDate, T.TasvDescription, T.TasvPrice,
    T.TasvCreatedBy, Cr.uName AS TasvCreatedByName, T.TasvCreatedDate, T.TasvUpdatedBy, Lu.uName AS TasvUpdatedByName, T.TasvUpdatedDate,
    T.FinancialYear, T.GSanadID, Snd.SanadNo
FROM TasvKartkhan AS T
    LEFT OUTER JOIN DefineKartKhan AS K ON T.GKartkhanID = K.GKartkhanID
    LEFT OUTER JOIN TUA_User AS Cr ON T.TasvCreatedBy = Cr.GuCode
    LEFT OUTER JOIN TUA_User AS Lu ON T.TasvUpdatedBy = Lu.GuCode
    LEFT OUTER JOIN tblSanad AS Snd ON T.GSanadID = Snd.GSanadID
GO
-- TasvKartkhanDetailDAL: a settlement line with its account's and detail ledgers' codes and names.
CREATE VIEW View_TasvKartkhanDetail AS
SELECT D.TasvKartkhanDetailID, D.GTasvKartkhanDetailID, D.TasvKartkhanID, D.GAccID, D.Description, D.GSubDetailID, D.GSubDetailID5, D.GSubDetailID6,
    D.Price, Cd.AccCode, Cd.AccName, S4.SubDetailCode, S4.SubDetailName, S5.SubDetailCode AS SubDetailCode5, S5.SubDetailName AS SubDetailName5,
    S6.SubDetailCode AS SubDetailCode6, S6.SubDetailName AS SubDetailName6
FROM TasvKartkhanDetail AS D
    LEFT OUTER JOIN tblCoding AS Cd ON D.GAccID = Cd.GAccID
    LEFT OUTER JOIN tblSubDetailGroup AS S4 ON D.GSubDetailID = S4.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS S5 ON D.GSubDetailID5 = S5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS S6 ON D.GSubDetailID6 = S6.GSubDetailID
GO
-- BabatDAL: a reason with its group's name and its users' names.
CREATE VIEW View_Babat AS
SELECT B.GBabatID, B.GBabatGroupID, G.BGName, B.BabatCode, B.BabatName, B.IsActiv, B.CreatedBy, Cr.uName AS CreatedByName, B.CreatedDate,
    B.LastUpdatedBy, Lu.uName AS LastUpdatedByName, B.LastUpdatedDate
FROM Babat AS B
    LEFT OUTER JOIN BabatGroup AS G ON B.GBabatGroupID = G.GBabatGroupID
    LEFT OUTER JOIN TUA_User AS Cr ON B.CreatedBy = Cr.GuCode
    LEFT OUTER JOIN TUA_User AS Lu ON B.LastUpdatedBy = Lu.GuCode
GO
-- BabatCodingDAL: a posting rule with its reason, group, form, account, detail-ledger kinds and
-- fixed detail ledgers.
CREATE VIEW View_BabatCoding AS
SELECT C.GBabatCodingID, C.GBabatID, B.BabatCode, B.BabatName, B.GBabatGroupID, G.BGCode, G.BGName, C.GFormsID, F.FormCode, F.FormName,
    C.StartDate, C.GAccID, Cd.AccCode, Cd.AccName,
    C.Tafzil4, T4.TafzilTypeName AS TafzilTypeName4, C.Tafzil5, T5.TafzilTypeName AS TafzilTypeName5, C.Tafzil6, T6.TafzilTypeName AS TafzilTypeName6,
    C.GSubDetailID4, S4.SubDetailCode AS SubDetailCode4, S4.SubDetailName AS SubDetailName4,
    C.GSubDetailID5, S5.SubDetailCode AS SubDetailCode5, S5.SubDetailName AS SubDetailName5,
    C.GSubDetailID6, S6.SubDetailCode AS SubDetailCode6, S6.SubDetailName AS SubDetailName6
FROM BabatCoding AS C
    LEFT OUTER JOIN Babat AS B ON C.GBabatID = B.GBabatID
    LEFT OUTER JOIN BabatGroup AS G ON B.GBabatGroupID = G.GBabatGroupID
    LEFT OUTER JOIN Forms AS F ON C.GFormsID = F.GFormsID
    LEFT OUTER JOIN tblCoding AS Cd ON C.GAccID = Cd.GAccID
    LEFT OUTER JOIN BabatCodingTafzil AS T4 ON C.Tafzil4 = T4.TafzilTypeCode
    LEFT OUTER JOIN BabatCodingTafzil AS T5 ON C.Tafzil5 = T5.TafzilTypeCode
    LEFT OUTER JOIN BabatCodingTafzil AS T6 ON C.Tafzil6 = T6.TafzilTypeCode
    LEFT OUTER JOIN tblSubDetailGroup AS S4 ON C.GSubDetailID4 = S4.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS S5 ON C.GSubDetailID5 = S5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS S6 ON C.GSubDetailID6 = S6.GSubDetailID
GO
-- FormsToBabatDAL: a form's reason with the reason's group name, code and name.
CREATE VIEW View_FormsToBabat AS
SELECT FB.GFormsToBabatID, FB.GFormsID, FB.GBabatID, G.BGName AS BabatGroupName, B.BabatCode, B.BabatName
FROM FormsToBabat AS FB
    LEFT OUTER JOIN Babat AS B ON FB.GBabatID = B.GBabatID
    LEFT OUTER JOIN BabatGroup AS G ON B.GBabatGroupID = G.GBabatGroupID
GO
