-- Area 2 (vouchers): views.

-- SanadData: a voucher with the names of the users who created, last changed and approved it
-- and the title of the operation kind it comes from. OperNo, the number of the operation
-- (receipt, payment ...) that produced the voucher, is not kept by any table of this area.
CREATE VIEW View_Sanad AS
SELECT S.SanadID, S.GSanadID, S.SanadNo, S.SanadMosalsal, S.SanadDate, S.SanadTime, S.SanadDesc, S.OperKind, S.OperID, S.GOperID,
    S.Status, S.CreatedBy, S.CreatedDate, S.LastUpdatedBy, S.LastUpdatedDate, S.OkBy, S.OkDate, S.FinancialYear, S.CompanyYearID,
    S.ZamimeCount, S.GCompanyID, S.SanadNote1, S.SanadNote2, S.SanadNote3, S.DeletedBy, S.DeletedDate, S.IsMerge, S.TaxID, S.IsLegal,
    S.EdghamSanadNo, Cr.uName AS CreatedByName, Lu.uName AS UpdatedByName, Ob.uName AS OkByName, OperKind.Title,
    CAST(NULL AS nvarchar(50)) AS OperNo
FROM tblSanad AS S
    LEFT OUTER JOIN OperKind ON S.OperKind = OperKind.Code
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
    CAST(NULL AS nvarchar(50)) AS OperNo, Db.uName AS DeletedByName
FROM tblSanadDeleted AS S
    LEFT OUTER JOIN OperKind ON S.OperKind = OperKind.Code
    LEFT OUTER JOIN TUA_User AS Cr ON S.CreatedBy = Cr.GuCode
    LEFT OUTER JOIN TUA_User AS Lu ON S.LastUpdatedBy = Lu.GuCode
    LEFT OUTER JOIN TUA_User AS Ob ON S.OkBy = Ob.GuCode
    LEFT OUTER JOIN TUA_User AS Db ON S.DeletedBy = Db.GuCode
GO
