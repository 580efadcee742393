-- Area 6: petty cash, treasury automation, promissory notes, card readers, budget, LC, reasons.

-- TanKhahDAL, TankhahCostDAL, TankhahCostDetailDAL: petty cash funds, their expense sheets and
-- the sheets' lines.
CREATE TABLE TanKhah (
    TankhahID int IDENTITY(1,1) NOT NULL,
    GTankhahID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    TankhahName nvarchar(200) NULL,
    FirstPrice decimal(18, 2) NOT NULL DEFAULT 0,
    GAccID uniqueidentifier NULL,
    GTafzilID uniqueidentifier NULL,
    GTafzilID5 uniqueidentifier NULL,
    GTafzilID6 uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL
)
GO
CREATE TABLE TankhahCost (
    TankhahCostID int IDENTITY(1,1) NOT NULL,
    GTankhahCostID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GTankhahID uniqueidentifier NULL,
    IsLegal bit NULL,
    IsDetail bit NULL,
    TankhahDesc nvarchar(500) NULL,
    FromDate nvarchar(10) NULL,
    ToDate nvarchar(10) NULL,
    CreateDate nvarchar(10) NULL,
    Atf int NULL,
    CreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(20) NULL,
    LastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(20) NULL,
    OkBy uniqueidentifier NULL,
    OkDate nvarchar(20) NULL,
    FinancialYear int NULL,
    TankhahCostNo nvarchar(20) NULL,
    GSanadId uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL
)
GO
CREATE TABLE TankhahCostDetail (
    TankhahCostDetailID int IDENTITY(1,1) NOT NULL,
    GTankhahCostDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GTankhahCostID uniqueidentifier NOT NULL,
    GAccID uniqueidentifier NULL,
    Description nvarchar(500) NULL,
    GSubDetailID uniqueidentifier NULL,
    GSubDetailID5 uniqueidentifier NULL,
    GSubDetailID6 uniqueidentifier NULL,
    GCurrencyTypeID uniqueidentifier NULL,
    CurrencyPrice decimal(18, 4) NULL,
    CurrencyRate decimal(18, 4) NULL,
    FactorNo nvarchar(50) NULL,
    Price decimal(18, 2) NULL,
    GCompanyID uniqueidentifier NULL,
    GReceiptStockID uniqueidentifier NULL,
    TankhahCostTypeCode tinyint NULL,
    VatKind int NULL,
    MashmolKind int NULL,
    GSubDetailIDVAT uniqueidentifier NULL,
    GCustomerId uniqueidentifier NULL,
    GCustAccId uniqueidentifier NULL,
    GCustSubDetailId4 uniqueidentifier NULL,
    GCustSubDetailId5 uniqueidentifier NULL,
    GCustSubDetailId6 uniqueidentifier NULL,
    CreatedBy uniqueidentifier NULL,
    CreatedDate datetime NULL,
    ModirOk bit NULL,
    OperDate nvarchar(10) NULL,
    TarafHesabName nvarchar(200) NULL,
    ManbaKharj nvarchar(200) NULL,
    ModirDesc nvarchar(500) NULL
)
GO

-- TreasuryAutoDAL, TreasuryAutoIncomeDAL, TreasuryAutoOutgoDAL: treasury documents and their
-- income and outgo lines; a line's TreasuryAutoTypeID is a cash box (type 1) or a bank account (2).
CREATE TABLE TreasuryAutoStatus (
    TreasuryAutoStatusCode tinyint NOT NULL PRIMARY KEY,
    TreasuryAutoStatusName nvarchar(50) NULL
)
GO
CREATE TABLE TreasuryAuto (
    TreasuryAutoID int IDENTITY(1,1) NOT NULL,
    GTreasuryAutoID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    TreasuryAutoNumber nvarchar(20) NULL,
    TreasuryAutoAtf nvarchar(20) NULL,
    TreasuryAutoDate nvarchar(10) NULL,
    FinancialYear int NULL,
    TreasuryAutoDesc nvarchar(500) NULL,
    GSanadID uniqueidentifier NULL,
    TreasuryAutoStatusCode tinyint NULL,
    GCreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(20) NULL,
    GLastUpdateBy uniqueidentifier NULL,
    LastUpdateDate nvarchar(20) NULL
)
GO
CREATE TABLE TreasuryAutoIncome (
    TreasuryAutoIncomeID int IDENTITY(1,1) NOT NULL,
    GTreasuryAutoIncomeID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GTreasuryAutoID uniqueidentifier NULL,
    TreasuryAutoTypeCode tinyint NULL,
    TreasuryAutoTypeID uniqueidentifier NULL,
    RahgiriCode nvarchar(50) NULL,
    TreasuryAutoIncomePrice decimal(18, 2) NULL,
    TreasuryAutoIncomeDesc nvarchar(500) NULL
)
GO
CREATE TABLE TreasuryAutoOutgo (
    TreasuryAutoOutgoID int IDENTITY(1,1) NOT NULL,
    GTreasuryAutoOutgoID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GTreasuryAutoID uniqueidentifier NULL,
    TreasuryAutoTypeCode tinyint NULL,
    TreasuryAutoTypeID uniqueidentifier NULL,
    RahgiriCode nvarchar(50) NULL,
    TreasuryAutoOutgoPrice decimal(18, 2) NULL,
    TreasuryAutoOutgoDesc nvarchar(500) NULL
)
GO

-- SaftehMainDAL, SaftehDAL, SaftehDarDAL, SaftehDarDetailDAL, SaftehParDAL, SaftehParDetailDAL:
-- promissory notes received in a batch (tblSaftehMain, the notes in tblSafteh with their last
-- status), and the receipt (Dar) and payment (Par) documents whose lines each name one note.
CREATE TABLE tblSaftehMain (
    GSaftehMainID uniqueidentifier NOT NULL PRIMARY KEY,
    GCashID uniqueidentifier NULL,
    SeriNo nvarchar(50) NULL,
    SaftehMainNo nvarchar(6) NULL,
    SaftehMainDate nvarchar(10) NULL,
    HazinehPrice decimal(18, 2) NOT NULL DEFAULT 0,
    GDebitAccID uniqueidentifier NULL,
    GDebitTafzilID uniqueidentifier NULL,
    GDebitTafzilID5 uniqueidentifier NULL,
    GDebitTafzilID6 uniqueidentifier NULL,
    GCreditAccID uniqueidentifier NULL,
    GCreditTafzilID uniqueidentifier NULL,
    GCreditTafzilID5 uniqueidentifier NULL,
    GCreditTafzilID6 uniqueidentifier NULL,
    SanadDesc nvarchar(500) NULL,
    CreatedDate nvarchar(20) NULL,
    LastUpdatedDate nvarchar(20) NULL,
    CreatedBy uniqueidentifier NULL,
    LastUpdatedBy uniqueidentifier NULL
)
GO
CREATE TABLE tblSafteh (
    GSaftehID uniqueidentifier NOT NULL PRIMARY KEY,
    GSaftehMainID uniqueidentifier NULL,
    GCashID uniqueidentifier NULL,
    SerialNo nvarchar(50) NULL,
    SaftehPrice decimal(18, 2) NOT NULL DEFAULT 0,
    SarDate nvarchar(10) NULL,
    LastStatus int NOT NULL DEFAULT 1
)
GO
CREATE TABLE tblSaftehDar (
    GSaftehDarID uniqueidentifier NOT NULL PRIMARY KEY,
    GCashID uniqueidentifier NULL,
    SaftehDarNo nvarchar(6) NULL,
    SaftehDarDate nvarchar(10) NULL,
    FinancialYear int NOT NULL,
    SaftehDarDesc nvarchar(500) NULL,
    SaftehDarStatus int NOT NULL DEFAULT 0,
    FormTypeCode int NOT NULL DEFAULT 0,
    CreatedDate nvarchar(20) NULL,
    LastUpdatedDate nvarchar(20) NULL,
    CreatedBy uniqueidentifier NULL,
    LastUpdatedBy uniqueidentifier NULL
)
GO
CREATE TABLE tblSaftehDarDetail (
    GSaftehDarDetailID uniqueidentifier NOT NULL PRIMARY KEY,
    GSaftehDarID uniqueidentifier NOT NULL,
    SanadKind int NOT NULL DEFAULT 0,
    GSaftehCheckID uniqueidentifier NOT NULL,
    SarDate nvarchar(10) NULL,
    SaftehCheckPrice decimal(18, 2) NOT NULL DEFAULT 0,
    SaftehCheckDarDesc nvarchar(500) NULL,
    SaftehCheckStatus int NOT NULL DEFAULT 0,
    GDebitAccID uniqueidentifier NULL,
    GDebitTafzilID uniqueidentifier NULL,
    GDebitTafzilID5 uniqueidentifier NULL,
    GDebitTafzilID6 uniqueidentifier NULL,
    GCreditAccID uniqueidentifier NULL,
    GCreditTafzilID uniqueidentifier NULL,
    GCreditTafzilID5 uniqueidentifier NULL,
    GCreditTafzilID6 uniqueidentifier NULL
)
GO
CREATE TABLE tblSaftehPar (
    GSaftehParID uniqueidentifier NOT NULL PRIMARY KEY,
    GCashID uniqueidentifier NULL,
    SaftehParNo nvarchar(6) NULL,
    SaftehParDate nvarchar(10) NULL,
    FinancialYear int NOT NULL,
    SaftehParDesc nvarchar(500) NULL,
    SaftehParStatus int NOT NULL DEFAULT 0,
    FormTypeCode int NOT NULL DEFAULT 0,
    CreatedDate nvarchar(20) NULL,
    LastUpdatedDate nvarchar(20) NULL,
    CreatedBy uniqueidentifier NULL,
    LastUpdatedBy uniqueidentifier NULL
)
GO
CREATE TABLE tblSaftehParDetail (
    GSaftehParDetailID uniqueidentifier NOT NULL PRIMARY KEY,
    GSaftehParID uniqueidentifier NOT NULL,
    SanadKind int NOT NULL DEFAULT 0,
    GSaftehCheckID uniqueidentifier NOT NULL,
    SarDate nvarchar(10) NULL,
    SaftehCheckPrice decimal(18, 2) NOT NULL DEFAULT 0,
    SaftehCheckParDesc nvarchar(500) NULL,
    SaftehCheckStatus int NOT NULL DEFAULT 0,
    GDebitAccID uniqueidentifier NULL,
    GDebitTafzilID uniqueidentifier NULL,
    GDebitTafzilID5 uniqueidentifier NULL,
    GDebitTafzilID6 uniqueidentifier NULL,
    GCreditAccID uniqueidentifier NULL,
    GCreditTafzilID uniqueidentifier NULL,
    GCreditTafzilID5 uniqueidentifier NULL,
    GCreditTafzilID6 uniqueidentifier NULL
)
GO

-- KartkhanDAL, TasvKartkhanDAL, TasvKartkhanDetailDAL: card readers (POS terminals), their
-- settlements and the settlements' lines.
CREATE TABLE DefineKartKhan (
    KartkhanID int IDENTITY(1,1) NOT NULL,
    GKartkhanID uniqueidentifier NOT NULL PRIMARY KEY,
    TerminalNo nvarchar(50) NULL,
    KartkhanName nvarchar(200) NULL,
    GAccID uniqueidentifier NULL,
    GTafzilID uniqueidentifier NULL,
    GTafzilID5 uniqueidentifier NULL,
    GTafzilID6 uniqueidentifier NULL,
    GAccountID uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL,
    IsActive bit NULL,
    IsDeleted bit NULL,
    CommunicationType nvarchar(50) NULL,
    SwitchData nvarchar(200) NULL,
    SerialPortName nvarchar(50) NULL,
    Baudrate int NULL,
    PosBankId int NULL,
    TCPPosIP nvarchar(50) NULL,
    TCPPort int NULL,
    CreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(20) NULL,
    LastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(20) NULL,
    DeletedBy uniqueidentifier NULL,
    DeletedDate nvarchar(20) NULL
)
GO
CREATE TABLE TasvKartkhan (
    TasvKartkhanID int IDENTITY(1,1) NOT NULL,
    GTasvID uniqueidentifier NOT NULL PRIMARY KEY,
    GKartkhanID uniqueidentifier NULL,
    TasvNo nvarchar(20) NULL,
    AtfNo nvarchar(20) NULL,
    TasvDate nvarchar(10) NULL,
    TasvDescription nvarchar(500) NULL,
    TasvPrice decimal(18, 2) NULL,
    TasvCreatedBy uniqueidentifier NULL,
    TasvCreatedDate nvarchar(20) NULL,
    TasvUpdatedBy uniqueidentifier NULL,
    TasvUpdatedDate nvarchar(20) NULL,
    FinancialYear int NOT NULL,
    GSanadID uniqueidentifier NULL
)
GO
CREATE TABLE TasvKartkhanDetail (
    TasvKartkhanDetailID int IDENTITY(1,1) NOT NULL,
    GTasvKartkhanDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    TasvKartkhanID uniqueidentifier NOT NULL,
    GAccID uniqueidentifier NULL,
    Description nvarchar(500) NULL,
    GSubDetailID uniqueidentifier NULL,
    GSubDetailID5 uniqueidentifier NULL,
    GSubDetailID6 uniqueidentifier NULL,
    Price decimal(18, 2) NULL
)
GO

-- LCDAL: letters of credit; each is a detail-ledger row (GSubDetailID) that vouchers post to.
CREATE TABLE LC (
    LcID int IDENTITY(1,1) NOT NULL,
    GLcID uniqueidentifier NOT NULL PRIMARY KEY,
    LcCode nvarchar(50) NULL,
    LcNo nvarchar(50) NULL,
    GSubDetailID uniqueidentifier NULL,
    LcDate nvarchar(10) NULL,
    LcType nvarchar(50) NULL,
    LcPrice decimal(18, 2) NULL,
    LcPrePrice decimal(18, 2) NULL,
    LcPrePercent decimal(18, 4) NULL,
    LcCustName nvarchar(200) NULL,
    LcOpenBank nvarchar(200) NULL,
    LcOpenDate nvarchar(10) NULL,
    LcSarDate nvarchar(10) NULL,
    TasvieCondition nvarchar(500) NULL,
    ConditionDate nvarchar(10) NULL,
    TasvieDate nvarchar(10) NULL,
    LcDesc nvarchar(500) NULL,
    KalaDesc nvarchar(500) NULL,
    KalaAmount decimal(18, 4) NULL,
    PreFactorNo nvarchar(50) NULL,
    PreFactorDate nvarchar(10) NULL
)
GO

-- BabatGroupDAL, BabatDAL, BabatCodingDAL, BabatCodingTafzilDAL, FormsToBabatDAL, UserToBabatDAL:
-- reasons of receipts and payments in groups (a reason's code is its group's code followed by a
-- four-digit number), each reason's posting rules per form, the forms and users that may use it.
CREATE TABLE BabatGroup (
    GBabatGroupID uniqueidentifier NOT NULL PRIMARY KEY,
    BGCode nvarchar(10) NULL,
    BGName nvarchar(200) NULL
)
GO
CREATE TABLE Babat (
    GBabatID uniqueidentifier NOT NULL PRIMARY KEY,
    GBabatGroupID uniqueidentifier NULL,
    BabatCode nvarchar(20) NULL,
    BabatName nvarchar(200) NULL,
    IsActiv bit NULL,
    CreatedBy uniqueidentifier NOT NULL,
    CreatedDate nvarchar(20) NULL,
    LastUpdatedBy uniqueidentifier NOT NULL,
    LastUpdatedDate nvarchar(20) NULL
)
GO
-- The kinds of detail ledger a posting rule takes at levels 4 to 6.
CREATE TABLE BabatCodingTafzil (
    SysID int NOT NULL PRIMARY KEY,
    TafzilTypeCode int NOT NULL,
    TafzilTypeName nvarchar(100) NULL
)
GO
CREATE TABLE BabatCoding (
    GBabatCodingID uniqueidentifier NOT NULL PRIMARY KEY,
    GBabatID uniqueidentifier NOT NULL,
    GFormsID uniqueidentifier NULL,
    StartDate nvarchar(10) NULL,
    GAccID uniqueidentifier NULL,
    Tafzil4 int NULL,
    Tafzil5 int NULL,
    Tafzil6 int NULL,
    GSubDetailID4 uniqueidentifier NULL,
    GSubDetailID5 uniqueidentifier NULL,
    GSubDetailID6 uniqueidentifier NULL
)
GO
CREATE TABLE FormsToBabat (
    GFormsToBabatID uniqueidentifier NOT NULL PRIMARY KEY,
    GFormsID uniqueidentifier NOT NULL,
    GBabatID uniqueidentifier NOT NULL
)
GO
CREATE TABLE UserToBabat (
    GUserToBabatID uniqueidentifier NOT NULL PRIMARY KEY,
    GBabatID uniqueidentifier NOT NULL,
    GuCode uniqueidentifier NOT NULL
)
GO
-- Payroll (no area of this library writes it; BoudjectDAL projects its costs): employees and
-- their monthly salaries.
CREATE TABLE tblEmploy (
    GEmpId uniqueidentifier NOT NULL PRIMARY KEY,
    GSubDetailID uniqueidentifier NULL
)
GO
CREATE TABLE tblSalary (
    GSalaryID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GEmpID uniqueidentifier NOT NULL,
    sYear int NOT NULL,
    sMonth nvarchar(2) NOT NULL,
    sTotalPrice decimal(18, 2) NOT NULL DEFAULT 0,
    sSumKosor decimal(18, 2) NOT NULL DEFAULT 0,
    sKarfarInsurance decimal(18, 2) NOT NULL DEFAULT 0,
    sBikaryInsurance decimal(18, 2) NOT NULL DEFAULT 0,
    sKargarInsurance decimal(18, 2) NOT NULL DEFAULT 0,
    sTax decimal(18, 2) NOT NULL DEFAULT 0
)
GO
