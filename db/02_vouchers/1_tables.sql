-- Area 2 (vouchers): the tables of the voucher classes.

-- OperKind: the operation kinds that produce vouchers.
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
    GSanadID uniqueidentifier NULL,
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
    SubDetailID6 int NULL,
    GGSanadradID uniqueidentifier NULL,
    GSerialId uniqueidentifier NULL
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
-- NoteDAL: the status a user has set on each manual entry (mCode).
CREATE TABLE BatizUsersManual (
    uID nvarchar(50) NULL,
    GuCode uniqueidentifier NULL,
    mCode int NULL,
    mStatus int NULL,
    mStatusDate nvarchar(10) NULL,
    mStatusTime nchar(5) NULL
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

-- The sales, purchase, service and stock operations (no DAL class of this library writes them).
CREATE TABLE Branches (
    GBranchId uniqueidentifier NOT NULL PRIMARY KEY,
    BranchName nvarchar(100) NULL,
    BranchCode nvarchar(20) NULL,
    CloseOperationDate nvarchar(10) NULL,
    BranchId int IDENTITY(1,1) NOT NULL
)
GO
CREATE TABLE BuyFacture (
    GBuyFactureID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    BuyFactureNo nvarchar(20) NULL,
    BuyFactureDate datetime NULL,
    BuyFactureDesc nvarchar(500) NULL,
    CreatedDate nvarchar(20) NULL,
    FinancialYear int NULL,
    GSanadID uniqueidentifier NULL
)
GO
CREATE TABLE SaleFactorMaster (
    GSaleFactorMasterID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    SaleFactorNo nvarchar(20) NULL,
    AtfNo nvarchar(20) NULL,
    SaleFactorDate nvarchar(10) NULL,
    SaleFactorDesc nvarchar(500) NULL,
    IsPersonal bit NULL,
    GBranchID uniqueidentifier NULL,
    GCustomerID uniqueidentifier NULL,
    EshterakNo nvarchar(50) NULL,
    Phone nvarchar(50) NULL,
    CompanyName nvarchar(200) NULL,
    IsLegal bit NULL,
    LegalNo nvarchar(20) NULL,
    CreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(20) NULL,
    AccYear int NULL,
    GSanadID uniqueidentifier NULL,
    GSubDetailID4 uniqueidentifier NULL,
    GSubDetailID5 uniqueidentifier NULL,
    SaleFactorMasterID int IDENTITY(1,1) NOT NULL,
    GMDaryaftAccID uniqueidentifier NULL
)
GO
CREATE TABLE SaleReturnFactorMaster (
    GSaleReturnFactorMasterID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    SaleReturnFactorNo nvarchar(20) NULL,
    SaleReturnFactorDate nvarchar(10) NULL,
    SaleReturnFactorDesc nvarchar(500) NULL,
    CreatedDate nvarchar(20) NULL,
    AccYear int NULL,
    GSanadID uniqueidentifier NULL,
    GCustomerID uniqueidentifier NULL,
    IsPersonal bit NULL,
    GMDaryaftAccID uniqueidentifier NULL,
    GSubDetailID4 uniqueidentifier NULL
)
GO
CREATE TABLE CRMFactorService (
    GCRMFactorServiceID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    CRMFactorServiceNo nvarchar(20) NULL,
    CRMFactorServiceDate nvarchar(10) NULL,
    CRMFactorServiceDesc nvarchar(500) NULL,
    CreatedDate nvarchar(20) NULL,
    AccYear int NULL,
    GSanadID uniqueidentifier NULL
)
GO
CREATE TABLE tblInv (
    GInvID uniqueidentifier NOT NULL PRIMARY KEY,
    InvName nvarchar(100) NULL,
    GTafzilID uniqueidentifier NULL,
    GTafzilID5 uniqueidentifier NULL,
    GTafzilID6 uniqueidentifier NULL,
    InvCode nvarchar(20) NULL
)
GO
CREATE TABLE FinalStatus (
    Code tinyint NOT NULL PRIMARY KEY,
    Title nvarchar(50) NULL
)
GO
CREATE TABLE StockReciveKind (
    ReciveKindCode tinyint NOT NULL PRIMARY KEY,
    ReciveKindName nvarchar(100) NULL
)
GO
CREATE TABLE StockOrderKind (
    OrderKindCode tinyint NOT NULL PRIMARY KEY,
    OrderKindName nvarchar(100) NULL
)
GO
CREATE TABLE tblReceiptStock (
    GReceiptStockID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    ReceiptStockNo nvarchar(20) NULL,
    AtfNo nvarchar(20) NULL,
    ReceiptStockDate nvarchar(10) NULL,
    ReceiptStockTime nvarchar(5) NULL,
    ReciveKindCode tinyint NULL,
    GInvID uniqueidentifier NULL,
    GCustID uniqueidentifier NULL,
    ReceiptStockDesc nvarchar(500) NULL,
    FinalStatusCode tinyint NULL,
    RegDate nvarchar(20) NULL,
    GCreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(20) NULL,
    FinancialYear int NULL,
    GSanadID uniqueidentifier NULL,
    GTafzil5Id uniqueidentifier NULL,
    GTafzil6Id uniqueidentifier NULL,
    GMoinId uniqueidentifier NULL
)
GO
CREATE TABLE tblOrderStock (
    GOrderStockID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    OrderStockNo nvarchar(20) NULL,
    AtfNo nvarchar(20) NULL,
    OrderStockDate nvarchar(10) NULL,
    OrderStockTime nvarchar(5) NULL,
    OrderKindCode tinyint NULL,
    GInvID uniqueidentifier NULL,
    GTafzilID uniqueidentifier NULL,
    OrderStockDesc nvarchar(500) NULL,
    FinalStatusCode tinyint NULL,
    RegDate nvarchar(20) NULL,
    GCreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(20) NULL,
    FinancialYear int NULL,
    GTafzilID5 uniqueidentifier NULL,
    GTafzilID6 uniqueidentifier NULL
)
GO
-- MoghayeratResolve: bank-statement differences resolved against
-- voucher lines (SanadradData.SelectForMoghayerat, SelectForMoghayeratResolve).
CREATE TABLE MoghayeratResolve (
    GID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GResolveID uniqueidentifier NULL,
    GSanadRadID uniqueidentifier NULL,
    GMoghayeratDetailID uniqueidentifier NULL,
    RegDate datetime NULL DEFAULT GETDATE(),
    Description nvarchar(500) NULL,
    GuCode uniqueidentifier NULL,
    isSystem bit NULL
)
GO
-- Area 2 (vouchers): tables.

-- SanadData: vouchers (tblSanad), the copy of each deleted voucher (tblSanadDeleted), the
-- archive of vouchers merged into another (tblEdgham, tblEdghamSanad, tblEdghamSanadrad), the
-- summarised vouchers (tblSanad2 and their links tblSanadrad2), the operation kinds a voucher
-- comes from (OperKind) and the scratch list of daily-journal lines (Tmp_Snd).
-- SanadNo is text, six digits padded with zeros ('000012'); dates are Shamsi text (yyyy/MM/dd).
-- Status: 0 temporary, 1 approved, 2 final, 9 unbalanced (its debit and credit differ).
-- GOperID is the empty Guid for a voucher of no operation (ControlAsnadDAL's NOT IN (SELECT GOperID
-- FROM tblSanad) would find nothing if one were NULL), also when an insert does not name it.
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
    GOperID uniqueidentifier NULL DEFAULT '00000000-0000-0000-0000-000000000000',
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

-- ===== SanadData.ExchangeCodingSanadByData =====
-- The items of a stock order (tblOrderStock), each posted to an account and detail-ledger items.
CREATE TABLE tblOrderStockItems (
    GOrderStockItemsID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GOrderStockID uniqueidentifier NOT NULL,
    GAccID uniqueidentifier NULL,
    GSubDetailID uniqueidentifier NULL,
    GSubDetailID5 uniqueidentifier NULL,
    GSubDetailID6 uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    Quantity decimal(18, 3) NULL,
    Amount decimal(28, 2) NULL
)
GO
