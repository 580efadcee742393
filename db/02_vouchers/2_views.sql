-- Area 2 (vouchers): views.

-- SanadData: the number of each operation (receipt, payment, cheque ...) that produces
-- vouchers, by its GOperID. The operations' own tables belong to areas 4 to 6, which add their
-- rows here as UNION ALL branches; until then the view has no rows.
CREATE VIEW View_OperNo AS
SELECT CAST(NULL AS uniqueidentifier) AS GOperID, CAST(NULL AS nvarchar(50)) AS OperNo
WHERE 1 = 0
GO
-- SanadData: a voucher with the names of the users who created, last changed and approved it
-- and the title and number of the operation it comes from.
CREATE VIEW View_Sanad AS
SELECT S.SanadID, S.GSanadID, S.SanadNo, S.SanadMosalsal, S.SanadDate, S.SanadTime, S.SanadDesc, S.OperKind, S.OperID, S.GOperID,
    S.Status, S.CreatedBy, S.CreatedDate, S.LastUpdatedBy, S.LastUpdatedDate, S.OkBy, S.OkDate, S.FinancialYear, S.CompanyYearID,
    S.ZamimeCount, S.GCompanyID, S.SanadNote1, S.SanadNote2, S.SanadNote3, S.DeletedBy, S.DeletedDate, S.IsMerge, S.TaxID, S.IsLegal,
    S.EdghamSanadNo, Cr.uName AS CreatedByName, Lu.uName AS UpdatedByName, Ob.uName AS OkByName, OperKind.Title,
    Vo.OperNo
FROM tblSanad AS S
    LEFT OUTER JOIN OperKind ON S.OperKind = OperKind.Code
    LEFT OUTER JOIN View_OperNo AS Vo ON S.GOperID = Vo.GOperID
    LEFT OUTER JOIN TUA_User AS Cr ON S.CreatedBy = Cr.GuCode
    LEFT OUTER JOIN TUA_User AS Lu ON S.LastUpdatedBy = Lu.GuCode
    LEFT OUTER JOIN TUA_User AS Ob ON S.OkBy = Ob.GuCode
GO
-- The same for deleted vouchers, with the user who deleted each.
CREATE VIEW View_Sanad_Deleted AS
SELECT S.SanadID, S.GSanadID, S.SanadNo, S.SanadMosalsal, S.SanadDate, S.SanadTime, S.SanadDesc, S.OperKind, S.OperID, S.GOperID,
    S.Status, S.CreatedBy, S.CreatedDate, S.LastUpdatedBy, S.LastUpdatedDate, S.OkBy, S.OkDate, S.FinancialYear, S.CompanyYearID,
    S.ZamimeCount, S.GCompanyID, S.SanadNote1, S.SanadNote2, S.SanadNote3, S.DeletedBy, S.DeletedDate, S.IsMerge, S.TaxID, S.IsLegal,
    S.EdghamSanadNo, Cr.uName AS CreatedByName, Lu.uName AS UpdatedByName, Ob.uName AS OkByName, OperKind.Title,
    Vo.OperNo, Db.uName AS DeletedByName
FROM tblSanadDeleted AS S
    LEFT OUTER JOIN OperKind ON S.OperKind = OperKind.Code
    LEFT OUTER JOIN View_OperNo AS Vo ON S.GOperID = Vo.GOperID
    LEFT OUTER JOIN TUA_User AS Cr ON S.CreatedBy = Cr.GuCode
    LEFT OUTER JOIN TUA_User AS Lu ON S.LastUpdatedBy = Lu.GuCode
    LEFT OUTER JOIN TUA_User AS Ob ON S.OkBy = Ob.GuCode
    LEFT OUTER JOIN TUA_User AS Db ON S.DeletedBy = Db.GuCode
GO
-- SanadData's voucher prints: one voucher line with its account (AccCode, the subsidiary
-- Moin level) and the account's parent (KolAccCode, the general Kol level), its detail
-- accounts, its voucher and the users who created, last changed and approved the voucher.
-- PriceKind orders debit lines (بدهکار) before credit lines (بستانکار).
CREATE VIEW View_SanadInfo AS
SELECT S.GSanadID, S.SanadID, S.SanadNo, S.SanadDate, S.SanadDesc, S.Status, S.FinancialYear, S.OperKind,
    R.GSanadradID, R.SanadradID, R.GAccID, R.Debit, R.Credit, R.Description,
    C.AccCode, C.AccName, K.AccCode AS KolAccCode, K.AccName AS KolAccName,
    CASE WHEN R.Debit > 0 THEN N'بدهکار' ELSE N'بستانکار' END AS PriceKind,
    R.GSubDetailID, T4.SubDetailCode, T4.SubDetailName, R.GSubDetailID5, T5.SubDetailCode AS SubDetailCode5, T5.SubDetailName AS SubDetailName5,
    R.GSubDetailID6, T6.SubDetailCode AS SubDetailCode6, T6.SubDetailName AS SubDetailName6,
    Cr.uName AS CreatorName, Lu.uName AS UpdaterName, Ob.uName AS ConfirmName
FROM tblSanadrad AS R
    INNER JOIN tblSanad AS S ON R.GSanadID = S.GSanadID
    LEFT OUTER JOIN tblCoding AS C ON R.GAccID = C.GAccID
    LEFT OUTER JOIN tblCoding AS K ON C.GParentID = K.GAccID
    LEFT OUTER JOIN tblSubDetailGroup AS T4 ON R.GSubDetailID = T4.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS T5 ON R.GSubDetailID5 = T5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS T6 ON R.GSubDetailID6 = T6.GSubDetailID
    LEFT OUTER JOIN TUA_User AS Cr ON S.CreatedBy = Cr.GuCode
    LEFT OUTER JOIN TUA_User AS Lu ON S.LastUpdatedBy = Lu.GuCode
    LEFT OUTER JOIN TUA_User AS Ob ON S.OkBy = Ob.GuCode
GO
-- SanadData's daily summary prints (Tajmi): the balanced vouchers' lines, each with its
-- voucher's type SndTP: 1 the year's opening voucher, 3 its temporary-accounts closing voucher,
-- 4 its closing voucher (as tblGlobalValue names them), 2 any other voucher; and the title of
-- its operation kind (a voucher of no kind was entered by hand).
CREATE VIEW View_SPT AS
SELECT I.SanadradID, I.GSanadradID, I.GSanadID, I.SanadNo, I.SanadDate, I.SanadDesc, I.FinancialYear, I.OperKind,
    I.KolAccCode, I.KolAccName, I.Debit, I.Credit, I.AccCode, I.AccName, I.PriceKind, I.Description,
    I.SubDetailCode, I.SubDetailName, I.SubDetailCode5, I.SubDetailName5, I.SubDetailCode6, I.SubDetailName6,
    CASE WHEN I.GSanadID IN (SELECT GFirstSanadID FROM tblGlobalValue WHERE GFirstSanadID IS NOT NULL) THEN 1
         WHEN I.GSanadID IN (SELECT GCloseTempSanadID FROM tblGlobalValue WHERE GCloseTempSanadID IS NOT NULL) THEN 3
         WHEN I.GSanadID IN (SELECT GCloseYearSanadID FROM tblGlobalValue WHERE GCloseYearSanadID IS NOT NULL) THEN 4
         ELSE 2 END AS SndTP,
    ISNULL(OperKind.Title, N'سند دستی') AS OperKindName
FROM View_SanadInfo AS I
    LEFT OUTER JOIN OperKind ON I.OperKind = OperKind.Code
WHERE I.Status <> 9
GO

-- View_Sanadrad (minimal, merge with SanadradData's): a voucher line with its voucher, account,
-- parent (Kol) account, detail accounts and currency, the columns SanadData's SQL names.
CREATE VIEW View_Sanadrad AS
SELECT R.GSanadradID, R.SanadradID, R.GSanadID, R.GAccID, R.Debit, R.Credit, R.AccKind, R.SerialId, R.Description,
    R.GCurrencyTypeID, R.CurrencyPrice, R.CurrencyRate, Cu.CurrencyTypeName, R.GCompanyID,
    C.AccCode, C.AccName, K.GAccID AS GKolAccID, K.AccCode AS KolCode, K.AccName AS KolName,
    CASE WHEN R.Debit > 0 THEN N'بدهکار' ELSE N'بستانکار' END AS PriceKind,
    R.GSubDetailID, T4.SubDetailCode, T4.SubDetailName, T4.GDetailID,
    R.GSubDetailID5, T5.SubDetailCode AS SubDetailCode5, T5.SubDetailName AS SubDetailName5, T5.GDetailID AS GDetailID5,
    R.GSubDetailID6, T6.SubDetailCode AS SubDetailCode6, T6.SubDetailName AS SubDetailName6, T6.GDetailID AS GDetailID6,
    S.SanadNo, S.SanadDate, S.SanadDesc, S.FinancialYear, S.OperKind, S.GOperID, S.Status
FROM tblSanadrad AS R
    INNER JOIN tblSanad AS S ON R.GSanadID = S.GSanadID
    LEFT OUTER JOIN tblCoding AS C ON R.GAccID = C.GAccID
    LEFT OUTER JOIN tblCoding AS K ON C.GParentID = K.GAccID
    LEFT OUTER JOIN tblSubDetailGroup AS T4 ON R.GSubDetailID = T4.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS T5 ON R.GSubDetailID5 = T5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS T6 ON R.GSubDetailID6 = T6.GSubDetailID
    LEFT OUTER JOIN CurrencyType AS Cu ON R.GCurrencyTypeID = Cu.GCurrencyTypeID
GO

-- SanadData's account reviews (Moroor, SelectRizGardesh): a voucher line with its voucher, the
-- voucher's creator and operation, its account, detail accounts and currency.
CREATE VIEW View_Moroor AS
SELECT R.GSanadradID, R.SanadradID, R.GSanadID, R.GAccID, C.AccCode, C.AccName, R.Debit, R.Credit, R.Description,
    R.GSubDetailID, T4.SubDetailCode, T4.SubDetailName, R.GSubDetailID5, T5.SubDetailCode AS SubDetailCode5, T5.SubDetailName AS SubDetailName5,
    R.GSubDetailID6, T6.SubDetailCode AS SubDetailCode6, T6.SubDetailName AS SubDetailName6,
    R.GCurrencyTypeID, Cu.CurrencyTypeName, R.CurrencyPrice, R.CurrencyRate,
    S.SanadID, S.SanadNo, S.SanadDate, S.SanadMosalsal, S.EdghamSanadNo, S.FinancialYear, S.Status, S.CreatedBy, Cr.uName AS CreatedByName,
    S.OperKind, ISNULL(S.GOperID, '00000000-0000-0000-0000-000000000000') AS GOperID, OperKind.Title, Vo.OperNo
FROM tblSanadrad AS R
    INNER JOIN tblSanad AS S ON R.GSanadID = S.GSanadID
    LEFT OUTER JOIN tblCoding AS C ON R.GAccID = C.GAccID
    LEFT OUTER JOIN tblSubDetailGroup AS T4 ON R.GSubDetailID = T4.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS T5 ON R.GSubDetailID5 = T5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS T6 ON R.GSubDetailID6 = T6.GSubDetailID
    LEFT OUTER JOIN CurrencyType AS Cu ON R.GCurrencyTypeID = Cu.GCurrencyTypeID
    LEFT OUTER JOIN TUA_User AS Cr ON S.CreatedBy = Cr.GuCode
    LEFT OUTER JOIN OperKind ON S.OperKind = OperKind.Code
    LEFT OUTER JOIN View_OperNo AS Vo ON S.GOperID = Vo.GOperID
GO
