-- Area 6: petty cash, treasury automation, promissory notes, card readers, budget, LC, reasons.

-- TanKhahDAL: a fund with its account's code and name and its three detail ledgers' codes.
CREATE VIEW View_Tankhah AS
SELECT T.TankhahID, T.GTankhahID, T.TankhahName, T.FirstPrice, T.GAccID, T.GTafzilID, T.GTafzilID5, T.GTafzilID6, T.GCompanyID,
    Cd.AccCode, Cd.AccName, S4.SubDetailCode AS TafzilCode, S5.SubDetailCode AS TafzilCode5, S6.SubDetailCode AS TafzilCode6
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
