-- Area 2 (vouchers): the tables of the voucher classes.

-- tblSanad (minimal, merge with SanadData's)
-- The voucher header, with only the columns the voucher-line classes read.
CREATE TABLE tblSanad (
    SanadID int IDENTITY(1,1) NOT NULL,
    GSanadID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    SanadNo nvarchar(20) NULL,
    SanadMosalsal int NULL,
    SanadDate nvarchar(10) NULL,
    SanadDesc nvarchar(500) NULL,
    OperKind tinyint NULL,
    GOperID uniqueidentifier NULL,
    Status tinyint NULL,
    CreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(20) NULL,
    LastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(20) NULL,
    OkBy uniqueidentifier NULL,
    FinancialYear int NULL,
    GCompanyID uniqueidentifier NULL
)
GO
-- tblSanadrad2 (minimal, merge with SanadData's): vouchers (GSerialID) merged into one (GSanadID).
CREATE TABLE tblSanadrad2 (
    GSanadradID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GSanadID uniqueidentifier NOT NULL,
    GSerialID uniqueidentifier NOT NULL
)
GO
-- OperKind (minimal, merge with SanadData's): the operation kinds that produce vouchers.
CREATE TABLE OperKind (
    Code tinyint NOT NULL PRIMARY KEY,
    Title nvarchar(100) NULL
)
GO

-- SanadradData, SanadForExcelDAL: voucher lines.
-- SubDetailID, SubDetailID5 and SubDetailID6 are the older integer keys of a line's detail-ledger
-- items; a line whose level is still unset there is what UpdateForFixArticle fills in.
CREATE TABLE tblSanadrad (
    SanadradID int IDENTITY(1,1) NOT NULL,
    GSanadradID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GSanadID uniqueidentifier NOT NULL,
    GAccID uniqueidentifier NULL,
    Debit money NOT NULL DEFAULT 0,
    Credit money NOT NULL DEFAULT 0,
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
    VatKind int NULL,
    MashmolKind int NULL,
    GSubDetailIDVAT uniqueidentifier NULL,
    CreatedBy uniqueidentifier NULL,
    CreatedDate datetime NULL,
    ArticleTypeCode int NOT NULL DEFAULT 0,
    TaxId nvarchar(50) NULL,
    TaxIdUserId uniqueidentifier NULL,
    TaxIdDateTime datetime NULL,
    TikStatus int NULL,
    TikDate datetime NULL,
    TikRahgiri nvarchar(100) NULL,
    SubDetailID int NULL,
    SubDetailID5 int NULL,
    SubDetailID6 int NULL
)
GO
-- Lines of deleted vouchers, as they were when deleted.
CREATE TABLE tblSanadrad_Deleted (
    SanadradID int NOT NULL,
    GSanadradID uniqueidentifier NOT NULL PRIMARY KEY,
    GSanadID uniqueidentifier NOT NULL,
    GAccID uniqueidentifier NULL,
    Debit money NOT NULL DEFAULT 0,
    Credit money NOT NULL DEFAULT 0,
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
    VatKind int NULL,
    MashmolKind int NULL,
    GSubDetailIDVAT uniqueidentifier NULL,
    CreatedBy uniqueidentifier NULL,
    CreatedDate datetime NULL,
    TaxId nvarchar(50) NULL,
    TaxIdUserId uniqueidentifier NULL,
    TaxIdDateTime datetime NULL
)
GO
-- The statuses a line can be ticked with (SanadradData.*_TickStatus, UpdateTik).
CREATE TABLE TickStatus (
    TikStatusCode int NOT NULL PRIMARY KEY,
    TikStatusTitle nvarchar(100) NULL
)
GO
-- Lines of a voucher being saved, held per user while usp_Sanad_CheckCredKind checks them.
CREATE TABLE TmpSrad (
    TmpSradID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    AccKind tinyint NULL,
    GuCode uniqueidentifier NOT NULL,
    SanadDate nvarchar(10) NULL,
    GAccId uniqueidentifier NULL,
    GSubDetailID uniqueidentifier NULL,
    GSubDetailID5 uniqueidentifier NULL,
    GSubDetailID6 uniqueidentifier NULL,
    Debit money NOT NULL DEFAULT 0,
    Credit money NOT NULL DEFAULT 0
)
GO
-- SanadForExcelDAL: vouchers chosen for export, and spreadsheet rows waiting to be imported.
CREATE TABLE tbl_ExportImportSanad (
    ExportImportSanadID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    SanadNo nvarchar(20) NULL,
    GSanadId uniqueidentifier NOT NULL
)
GO
CREATE TABLE tblSanadradExcelTemp (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    GSanadID uniqueidentifier NULL,
    SanadNo nvarchar(20) NULL,
    SanadDate nvarchar(10) NULL,
    SanadDesc nvarchar(500) NULL,
    FinancialYear int NULL,
    AccCode nvarchar(50) NULL,
    SubDetailCode nvarchar(50) NULL,
    SubDetailCode5 nvarchar(50) NULL,
    SubDetailCode6 nvarchar(50) NULL,
    Debit money NULL,
    Credit money NULL,
    Description nvarchar(500) NULL,
    GCurrencyTypeID uniqueidentifier NULL,
    CurrencyPrice decimal(18, 4) NULL,
    CurrencyRate decimal(18, 4) NULL
)
GO
-- NoteDAL: the users' notes.
CREATE TABLE Notes (
    NoteId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    NoteDate nvarchar(10) NULL,
    NoteTitle nvarchar(200) NULL,
    NoteDesc nvarchar(max) NULL,
    CreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(20) NULL,
    LastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(20) NULL,
    OKBy uniqueidentifier NULL,
    OKDate nvarchar(20) NULL
)
GO
-- SharhDAL: stock descriptions of voucher lines, and the log of reports opened.
CREATE TABLE tblSharh (
    sharhID tinyint IDENTITY(1,1) NOT NULL,
    GsharhID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    sharh nvarchar(500) NULL,
    GCompanyID uniqueidentifier NULL
)
GO
CREATE TABLE RptLog (
    RptLogId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    UserCode nvarchar(50) NULL,
    EnterDate datetime NULL,
    RptFileName nvarchar(200) NULL,
    GuCode nvarchar(100) NULL
)
GO
-- OkNokDescDAL: reasons for accepting or rejecting an operation.
CREATE TABLE OkNokDesc (
    OkNokDescID uniqueidentifier NOT NULL PRIMARY KEY,
    OkNokDescCode nvarchar(10) NULL,
    OkNokDescTitle nvarchar(200) NULL,
    OperKindCodes nvarchar(max) NULL,
    GCreatedBy uniqueidentifier NOT NULL,
    CreatedDate nvarchar(20) NULL,
    LastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(20) NULL
)
GO
-- TransferSanadDAL: the fiscal years of each company (Company), each in its own database.
CREATE TABLE Years (
    YearID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    CompanyID int NOT NULL,
    yYear int NOT NULL,
    DBName nvarchar(100) NULL,
    FromDate nvarchar(10) NULL,
    ToDate nvarchar(10) NULL
)
GO
