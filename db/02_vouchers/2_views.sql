-- Area 2 (vouchers): views.

-- SanadradData: one voucher line with its voucher's header, its account (Moin) and that account's
-- parent (Kol), its detail-ledger items and their groups at levels 4, 5 and 6, its currency and
-- article type, and the voucher's creator and last editor. PriceKind puts debit lines (1) before
-- credit lines (2); HasDuplicate is 1 when another line of the same voucher has the same account,
-- detail-ledger items, debit and credit.
CREATE VIEW View_Sanadrad AS
SELECT Srd.SanadradID, Srd.GSanadradID, Srd.GSanadID, Srd.GAccID, Srd.Debit, Srd.Credit, Srd.AccKind, Srd.SerialId,
    Srd.Description, Srd.GSubDetailID, Srd.GSubDetailID5, Srd.GSubDetailID6, Srd.GCurrencyTypeID, Srd.CurrencyPrice,
    Srd.CurrencyRate, Srd.GCompanyID, Srd.VatKind, Srd.MashmolKind, Srd.GSubDetailIDVAT, Srd.CreatedBy, Srd.CreatedDate,
    Srd.ArticleTypeCode, ISNULL(Art.ArticleTypeName, N'سایر') AS ArticleTypeName, Srd.TaxId, Srd.TaxIdUserId, Srd.TaxIdDateTime,
    Srd.TikStatus, Srd.TikDate, Srd.TikRahgiri,
    CASE WHEN Srd.Debit <> 0 THEN 1 ELSE 2 END AS PriceKind,
    Snd.SanadID, Snd.SanadNo, Snd.SanadDate, Snd.SanadDesc, Snd.FinancialYear, Snd.OperKind, Snd.GOperID, Snd.Status,
    Cr.uName AS CreatedByName, Snd.CreatedDate AS MCreatedDate, Lu.uName AS LastUpdatedByName, Snd.LastUpdatedDate,
    Cd.AccCode, Cd.AccName, Kol.GAccID AS GKolAccID, Kol.AccCode AS KolCode, Kol.AccName AS KolName,
    Sd4.SubDetailCode, Sd4.SubDetailName, Sd4.GDetailID, Dg4.DetailName,
    Sd5.SubDetailCode AS SubDetailCode5, Sd5.SubDetailName AS SubDetailName5, Sd5.GDetailID AS GDetailID5, Dg5.DetailName AS DetailName5,
    Sd6.SubDetailCode AS SubDetailCode6, Sd6.SubDetailName AS SubDetailName6, Sd6.GDetailID AS GDetailID6, Dg6.DetailName AS DetailName6,
    Cur.CurrencyTypeName,
    CASE WHEN EXISTS (SELECT 1 FROM tblSanadrad AS Dup
        WHERE Dup.GSanadID = Srd.GSanadID AND Dup.GSanadradID <> Srd.GSanadradID
            AND ISNULL(Dup.GAccID, '00000000-0000-0000-0000-000000000000') = ISNULL(Srd.GAccID, '00000000-0000-0000-0000-000000000000')
            AND ISNULL(Dup.GSubDetailID, '00000000-0000-0000-0000-000000000000') = ISNULL(Srd.GSubDetailID, '00000000-0000-0000-0000-000000000000')
            AND ISNULL(Dup.GSubDetailID5, '00000000-0000-0000-0000-000000000000') = ISNULL(Srd.GSubDetailID5, '00000000-0000-0000-0000-000000000000')
            AND ISNULL(Dup.GSubDetailID6, '00000000-0000-0000-0000-000000000000') = ISNULL(Srd.GSubDetailID6, '00000000-0000-0000-0000-000000000000')
            AND Dup.Debit = Srd.Debit AND Dup.Credit = Srd.Credit) THEN 1 ELSE 0 END AS HasDuplicate
FROM tblSanadrad AS Srd
    INNER JOIN tblSanad AS Snd ON Srd.GSanadID = Snd.GSanadID
    LEFT OUTER JOIN tblCoding AS Cd ON Srd.GAccID = Cd.GAccID
    LEFT OUTER JOIN tblCoding AS Kol ON Cd.GParentID = Kol.GAccID
    LEFT OUTER JOIN tblSubDetailGroup AS Sd4 ON Srd.GSubDetailID = Sd4.GSubDetailID
    LEFT OUTER JOIN tblDetailGroup AS Dg4 ON Sd4.GDetailID = Dg4.GDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS Sd5 ON Srd.GSubDetailID5 = Sd5.GSubDetailID
    LEFT OUTER JOIN tblDetailGroup AS Dg5 ON Sd5.GDetailID = Dg5.GDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS Sd6 ON Srd.GSubDetailID6 = Sd6.GSubDetailID
    LEFT OUTER JOIN tblDetailGroup AS Dg6 ON Sd6.GDetailID = Dg6.GDetailID
    LEFT OUTER JOIN CurrencyType AS Cur ON Srd.GCurrencyTypeID = Cur.GCurrencyTypeID
    LEFT OUTER JOIN ArticleType AS Art ON Srd.ArticleTypeCode = Art.ArticleTypeCode
    LEFT OUTER JOIN TUA_User AS Cr ON Snd.CreatedBy = Cr.GuCode
    LEFT OUTER JOIN TUA_User AS Lu ON Snd.LastUpdatedBy = Lu.GuCode
GO
-- SanadradData: the lines of a deleted voucher (tblSanadrad_Deleted), in View_Sanadrad's shape
-- without the article type and the header, which is gone.
CREATE VIEW View_Sanadrad_Deleted AS
SELECT Srd.SanadradID, Srd.GSanadradID, Srd.GSanadID, Srd.GAccID, Srd.Debit, Srd.Credit, Srd.AccKind, Srd.SerialId,
    Srd.Description, Srd.GSubDetailID, Srd.GSubDetailID5, Srd.GSubDetailID6, Srd.GCurrencyTypeID, Srd.CurrencyPrice,
    Srd.CurrencyRate, Srd.GCompanyID, Srd.VatKind, Srd.MashmolKind, Srd.GSubDetailIDVAT, Srd.CreatedBy, Srd.CreatedDate,
    Srd.TaxId, Srd.TaxIdUserId, Srd.TaxIdDateTime,
    CASE WHEN Srd.Debit <> 0 THEN 1 ELSE 2 END AS PriceKind,
    Cd.AccCode, Cd.AccName, Kol.GAccID AS GKolAccID, Kol.AccCode AS KolCode, Kol.AccName AS KolName,
    Sd4.SubDetailCode, Sd4.SubDetailName, Sd5.SubDetailCode AS SubDetailCode5, Sd5.SubDetailName AS SubDetailName5,
    Sd6.SubDetailCode AS SubDetailCode6, Sd6.SubDetailName AS SubDetailName6, Cur.CurrencyTypeName
FROM tblSanadrad_Deleted AS Srd
    LEFT OUTER JOIN tblCoding AS Cd ON Srd.GAccID = Cd.GAccID
    LEFT OUTER JOIN tblCoding AS Kol ON Cd.GParentID = Kol.GAccID
    LEFT OUTER JOIN tblSubDetailGroup AS Sd4 ON Srd.GSubDetailID = Sd4.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS Sd5 ON Srd.GSubDetailID5 = Sd5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS Sd6 ON Srd.GSubDetailID6 = Sd6.GSubDetailID
    LEFT OUTER JOIN CurrencyType AS Cur ON Srd.GCurrencyTypeID = Cur.GCurrencyTypeID
GO
-- SanadForExcelDAL: one voucher line as exported to a spreadsheet.
CREATE VIEW View_SanadForExcel AS
SELECT GSanadID, SanadNo, SanadDate, SanadDesc, FinancialYear, AccCode, AccName, SubDetailCode, SubDetailName,
    SubDetailCode5, SubDetailName5, SubDetailCode6, SubDetailName6, Debit, Credit, Description, CurrencyTypeName,
    GCurrencyTypeID, CurrencyPrice, CurrencyRate
FROM View_Sanadrad
GO
-- OkNokDescDAL: a reason with the names of its creator and last editor.
CREATE VIEW View_OkNokDesc AS
SELECT O.OkNokDescID, O.OkNokDescCode, O.OkNokDescTitle, O.OperKindCodes, O.GCreatedBy, Cr.uName AS CreatedByName,
    O.CreatedDate, O.LastUpdatedBy, Lu.uName AS LastUpdatedByName, O.LastUpdatedDate
FROM OkNokDesc AS O
    LEFT OUTER JOIN TUA_User AS Cr ON O.GCreatedBy = Cr.GuCode
    LEFT OUTER JOIN TUA_User AS Lu ON O.LastUpdatedBy = Lu.GuCode
GO
-- View_OperNo (SanadData, SanadradData): every operation that posts a voucher, by its
-- Guid, with its number as text.
CREATE VIEW View_OperNo AS
SELECT GDaryaftID AS GOperID, CAST(DaryaftNo AS nvarchar(50)) AS OperNo FROM tblDaryaft
UNION ALL SELECT GPardakhtID, CAST(PardakhtNo AS nvarchar(50)) FROM tblPardakht
UNION ALL SELECT GTankhahCostID, CAST(TankhahCostNo AS nvarchar(50)) FROM TankhahCost
UNION ALL SELECT GPassID, CAST(PassID AS nvarchar(50)) FROM tblChkpPass
UNION ALL SELECT GEbtalID, CAST(EbtalID AS nvarchar(50)) FROM tblChkpEbtal
UNION ALL SELECT GTransChkdMasterId, CAST(TransChkdNo AS nvarchar(50)) FROM TransChkdMaster
UNION ALL SELECT GBankToCashID, CAST(BankToCashID AS nvarchar(50)) FROM tblBankToCashChkp
UNION ALL SELECT GTreasuryAutoID, CAST(TreasuryAutoNumber AS nvarchar(50)) FROM TreasuryAuto
UNION ALL SELECT GBuyFactureID, CAST(BuyFactureNo AS nvarchar(50)) FROM BuyFacture
UNION ALL SELECT GSaleFactorMasterID, CAST(SaleFactorNo AS nvarchar(50)) FROM SaleFactorMaster
UNION ALL SELECT GSaleReturnFactorMasterID, CAST(SaleReturnFactorNo AS nvarchar(50)) FROM SaleReturnFactorMaster
UNION ALL SELECT GCRMFactorServiceID, CAST(CRMFactorServiceNo AS nvarchar(50)) FROM CRMFactorService
UNION ALL SELECT GReceiptStockID, CAST(ReceiptStockNo AS nvarchar(50)) FROM tblReceiptStock
GO
-- ControlAsnadDAL: a sale invoice with its customer and its creator's name.
CREATE VIEW View_SaleFactorMaster AS
SELECT F.GSaleFactorMasterID, F.SaleFactorNo, F.AtfNo, F.SaleFactorDate, F.SaleFactorDesc, F.IsPersonal, F.GSanadID,
    F.GBranchID, C.CustNo, C.CustName, F.EshterakNo, F.Phone, F.CompanyName, F.IsLegal, F.LegalNo, U.uName,
    F.CreatedDate, F.AccYear
FROM SaleFactorMaster AS F
    LEFT OUTER JOIN tblCustomer AS C ON F.GCustomerID = C.GCustomerId
    LEFT OUTER JOIN TUA_User AS U ON F.CreatedBy = U.GuCode
GO
-- Area 2 (vouchers): views.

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
