-- Area 2 (vouchers): tables.

-- SanadData: vouchers (tblSanad), the copy of each deleted voucher (tblSanadDeleted), the
-- archive of vouchers merged into another (tblEdgham, tblEdghamSanad, tblEdghamSanadrad), the
-- summarised vouchers (tblSanad2 and their links tblSanadrad2), the operation kinds a voucher
-- comes from (OperKind) and the scratch list of daily-journal lines (Tmp_Snd).
-- SanadNo is text, six digits padded with zeros ('000012'); dates are Shamsi text (yyyy/MM/dd).
-- Status: 0 temporary, 1 approved, 2 final, 9 unbalanced (its debit and credit differ).
CREATE TABLE tblSanad (
    SanadID int IDENTITY(1,1) NOT NULL,
    GSanadID uniqueidentifier NOT NULL PRIMARY KEY,
    SanadNo nvarchar(20) NULL,
    SanadMosalsal int NULL,
    SanadDate nvarchar(10) NULL,
    SanadTime nvarchar(10) NULL,
    SanadDesc nvarchar(500) NULL,
    OperKind tinyint NULL,
    OperID int NULL,
    GOperID uniqueidentifier NULL,
    Status tinyint NULL,
    CreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(20) NULL,
    LastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(20) NULL,
    OkBy uniqueidentifier NULL,
    OkDate nvarchar(20) NULL,
    FinancialYear int NULL,
    CompanyYearID int NULL,
    ZamimeCount int NULL,
    GCompanyID uniqueidentifier NULL,
    SanadNote1 nvarchar(500) NULL,
    SanadNote2 nvarchar(500) NULL,
    SanadNote3 nvarchar(500) NULL,
    DeletedBy uniqueidentifier NULL,
    DeletedDate nvarchar(20) NULL,
    IsMerge bit NOT NULL DEFAULT 0,
    TaxID nvarchar(50) NULL,
    IsLegal bit NULL,
    EdghamSanadNo nvarchar(20) NULL
)
GO
-- A deleted voucher as it was when deleted, with DeletedBy and DeletedDate (trigger
-- trg_tblSanad_Delete fills it).
CREATE TABLE tblSanadDeleted (
    SanadID int NULL,
    GSanadID uniqueidentifier NOT NULL,
    SanadNo nvarchar(20) NULL,
    SanadMosalsal int NULL,
    SanadDate nvarchar(10) NULL,
    SanadTime nvarchar(10) NULL,
    SanadDesc nvarchar(500) NULL,
    OperKind tinyint NULL,
    OperID int NULL,
    GOperID uniqueidentifier NULL,
    Status tinyint NULL,
    CreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(20) NULL,
    LastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(20) NULL,
    OkBy uniqueidentifier NULL,
    OkDate nvarchar(20) NULL,
    FinancialYear int NULL,
    CompanyYearID int NULL,
    ZamimeCount int NULL,
    GCompanyID uniqueidentifier NULL,
    SanadNote1 nvarchar(500) NULL,
    SanadNote2 nvarchar(500) NULL,
    SanadNote3 nvarchar(500) NULL,
    DeletedBy uniqueidentifier NULL,
    DeletedDate nvarchar(20) NULL,
    IsMerge bit NULL,
    TaxID nvarchar(50) NULL,
    IsLegal bit NULL,
    EdghamSanadNo nvarchar(20) NULL
)
GO
-- Every deleted voucher is kept in tblSanadDeleted (SanadData.Delete stamps DeletedBy and
-- DeletedDate on the row just before it deletes it).
CREATE TRIGGER trg_tblSanad_Delete ON tblSanad AFTER DELETE
AS
BEGIN
    INSERT INTO tblSanadDeleted (SanadID, GSanadID, SanadNo, SanadMosalsal, SanadDate, SanadTime, SanadDesc, OperKind, OperID, GOperID,
        Status, CreatedBy, CreatedDate, LastUpdatedBy, LastUpdatedDate, OkBy, OkDate, FinancialYear, CompanyYearID, ZamimeCount,
        GCompanyID, SanadNote1, SanadNote2, SanadNote3, DeletedBy, DeletedDate, IsMerge, TaxID, IsLegal, EdghamSanadNo)
    SELECT SanadID, GSanadID, SanadNo, SanadMosalsal, SanadDate, SanadTime, SanadDesc, OperKind, OperID, GOperID,
        Status, CreatedBy, CreatedDate, LastUpdatedBy, LastUpdatedDate, OkBy, OkDate, FinancialYear, CompanyYearID, ZamimeCount,
        GCompanyID, SanadNote1, SanadNote2, SanadNote3, DeletedBy, DeletedDate, IsMerge, TaxID, IsLegal, EdghamSanadNo
    FROM deleted
END
GO
CREATE TABLE OperKind (
    Code tinyint NOT NULL PRIMARY KEY,
    Title nvarchar(100) NULL
)
GO
-- One merge (Edgham): the voucher that received the others' lines.
CREATE TABLE tblEdgham (
    GEdghamID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GMainSanadID uniqueidentifier NOT NULL,
    EdghamDate datetime NULL,
    GuCode uniqueidentifier NULL
)
GO
-- The headers of the vouchers merged into GMainSanadID, as they were before the merge.
CREATE TABLE tblEdghamSanad (
    GMainSanadID uniqueidentifier NOT NULL,
    SanadID int NULL,
    SanadNo nvarchar(20) NULL,
    SanadDate nvarchar(10) NULL,
    SanadDesc nvarchar(500) NULL,
    OperKind tinyint NULL,
    OperID int NULL,
    Status tinyint NULL,
    CreatedDate nvarchar(20) NULL,
    LastUpdatedDate nvarchar(20) NULL,
    OkDate nvarchar(20) NULL,
    FinancialYear int NULL,
    CompanyYearID int NULL,
    ZamimeCount int NULL,
    GOperID uniqueidentifier NULL,
    GSanadID uniqueidentifier NOT NULL,
    GCompanyID uniqueidentifier NULL,
    CreatedBy uniqueidentifier NULL,
    LastUpdatedBy uniqueidentifier NULL,
    OkBy uniqueidentifier NULL,
    SanadMosalsal int NULL,
    SanadNote1 nvarchar(500) NULL,
    SanadNote2 nvarchar(500) NULL,
    SanadNote3 nvarchar(500) NULL,
    DeletedBy uniqueidentifier NULL,
    DeletedDate nvarchar(20) NULL,
    SanadTime nvarchar(10) NULL
)
GO
-- Their lines, as they were before they moved to GMainSanadID.
CREATE TABLE tblEdghamSanadrad (
    GMainSanadID uniqueidentifier NOT NULL,
    SanadradID int NULL,
    Debit decimal(18, 2) NULL,
    Credit decimal(18, 2) NULL,
    AccKind tinyint NULL,
    SerialId int NULL,
    Description nvarchar(500) NULL,
    CurrencyPrice decimal(18, 4) NULL,
    CurrencyRate decimal(18, 4) NULL,
    GSanadradID uniqueidentifier NOT NULL,
    GCompanyID uniqueidentifier NULL,
    GGSanadradID uniqueidentifier NULL,
    GAccID uniqueidentifier NULL,
    GSanadID uniqueidentifier NULL,
    GSubDetailID uniqueidentifier NULL,
    GSubDetailID5 uniqueidentifier NULL,
    GSubDetailID6 uniqueidentifier NULL,
    GCurrencyTypeID uniqueidentifier NULL,
    GSerialId uniqueidentifier NULL,
    GSubDetailIDVAT uniqueidentifier NULL,
    MashmolKind int NULL,
    VATKind int NULL,
    CreatedBy uniqueidentifier NULL,
    CreatedDate datetime NULL
)
GO
-- Summarised (Tajmi) vouchers: one header per summary, linked to the vouchers it covers by
-- tblSanadrad2.GSerialId (the covered voucher's GSanadID).
CREATE TABLE tblSanad2 (
    SanadID int IDENTITY(1,1) NOT NULL,
    GSanadID uniqueidentifier NOT NULL PRIMARY KEY,
    SanadNo nvarchar(20) NULL,
    SanadDate nvarchar(10) NULL,
    SanadDesc nvarchar(500) NULL,
    Status tinyint NULL,
    CreatedDate nvarchar(20) NULL,
    LastUpdatedDate nvarchar(20) NULL,
    FinancialYear int NULL,
    GCompanyID uniqueidentifier NULL,
    CreatedBy uniqueidentifier NULL,
    LastUpdatedBy uniqueidentifier NULL
)
GO
CREATE TABLE tblSanadrad2 (
    GSanadradID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GSanadID uniqueidentifier NOT NULL,
    GCompanyID uniqueidentifier NULL,
    GSerialId uniqueidentifier NULL
)
GO
-- The version of this database's schema (SanadData.SelectVersionInfo).
CREATE TABLE VersionConfig (
    VersionId int NOT NULL
)
GO
CREATE TABLE Tmp_Snd (
    GSanadID uniqueidentifier NULL,
    GSanadradId uniqueidentifier NULL
)
GO

-- tblSanadrad (minimal, merge with SanadradData's): the columns SanadData's SQL names.
CREATE TABLE tblSanadrad (
    SanadradID int IDENTITY(1,1) NOT NULL,
    GSanadradID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GSanadID uniqueidentifier NOT NULL,
    GAccID uniqueidentifier NULL,
    Debit decimal(18, 2) NOT NULL DEFAULT 0,
    Credit decimal(18, 2) NOT NULL DEFAULT 0,
    AccKind tinyint NULL,
    SerialId int NULL,
    Description nvarchar(500) NULL,
    GSubDetailID uniqueidentifier NULL,
    GSubDetailID5 uniqueidentifier NULL,
    GSubDetailID6 uniqueidentifier NULL,
    GCurrencyTypeID uniqueidentifier NULL,
    CurrencyPrice decimal(18, 4) NULL,
    CurrencyRate decimal(18, 4) NULL,
    GCompanyID uniqueidentifier NULL,
    GGSanadradID uniqueidentifier NULL,
    GSerialId uniqueidentifier NULL,
    GSubDetailIDVAT uniqueidentifier NULL,
    MashmolKind int NULL,
    VATKind int NULL,
    CreatedBy uniqueidentifier NULL,
    CreatedDate datetime NULL,
    ArticleTypeCode int NULL,
    TaxId nvarchar(50) NULL,
    TaxIdUserId uniqueidentifier NULL,
    TaxIdDateTime datetime NULL
)
GO

-- Cash (minimal, merge with CashDAL's): the cash boxes, each an account and detail account,
-- whose balance SanadData.CheckCashBalance keeps from going negative.
CREATE TABLE Cash (
    GCashID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GAccID uniqueidentifier NULL,
    GTafzilID uniqueidentifier NULL
)
GO
