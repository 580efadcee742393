-- Area 5 (cheques): ChkdDAL, ChkdExtraDescDAL, ChkpDAL, ChkpEbtalDAL, ChkpPassDAL, CheckDetailDAL,
-- CheckTypeDAL, DastehCheckDAL, PassChkdDAL, TransChkdDAL, TransChkdMasterDAL, BankToCashChkpDAL,
-- KasrDetailDAL. Dates are solar dates as text (yyyy/mm/dd), compared as text.

-- A cheque received. CheckStatus: '' in the cash box, '0' spent, '1' being collected, '2' cashed,
-- '3' collected (clearing), '4' returned to the customer, '5' protested by the customer,
-- '6' protested by the bank; opening cheques (OperKind 99) may carry the status title instead.
CREATE TABLE tblChkd (
    ChkdID int IDENTITY(1,1) NOT NULL,
    GChkdID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    CheckNo nvarchar(50) NULL,
    SarDate nvarchar(10) NULL,
    OrginalSarDate nvarchar(10) NULL,
    CheckPrice decimal(18, 2) NULL,
    CheckFor nvarchar(200) NULL,
    CheckSubject nvarchar(500) NULL,
    DaryaftDate nvarchar(10) NULL,
    GOperID uniqueidentifier NULL,
    OperKind tinyint NULL,
    CheckStatus nvarchar(50) NULL,
    HesabNo nvarchar(50) NULL,
    BranchName nvarchar(200) NULL,
    GCashID uniqueidentifier NULL,
    GParID uniqueidentifier NULL,
    GDarJarID uniqueidentifier NULL,
    BackNumber nvarchar(50) NULL,
    DarJarDate nvarchar(10) NULL,
    GAccountId uniqueidentifier NULL,
    VosolDate nvarchar(10) NULL,
    NaghdDate nvarchar(10) NULL,
    VakhastFromBankDate nvarchar(10) NULL,
    VakhastFromCustomerDate nvarchar(10) NULL,
    ReturnToCustomerDate nvarchar(10) NULL,
    ReturnFromCustomerDate nvarchar(10) NULL,
    CashDate nvarchar(10) NULL,
    LockDate nvarchar(10) NULL,
    GSubDetailId_Dar uniqueidentifier NULL,
    GSubDetailId5_Dar uniqueidentifier NULL,
    GSubDetailId6_Dar uniqueidentifier NULL,
    GSubDetailId_Par uniqueidentifier NULL,
    DaryaftTypeCode tinyint NULL,
    OwnerNationalId nvarchar(20) NULL,
    OwnerChkdType nvarchar(50) NULL,
    ChkdBabat nvarchar(200) NULL,
    OwnerMantaghe nvarchar(50) NULL,
    IsRegSayad bit NULL,
    SayadDate nvarchar(10) NULL,
    SayadPeygiriNo nvarchar(50) NULL,
    SayadDesc nvarchar(500) NULL,
    ReturnToCustomerTasvie bit NULL,
    GCompanyID uniqueidentifier NULL
)
GO
-- A cheque operation document (transfer, deposit, collection, protest, return ...).
CREATE TABLE TransChkdMaster (
    TransChkdMasterId int IDENTITY(1,1) NOT NULL,
    GTransChkdMasterId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    TransChkdNo nvarchar(20) NULL,
    TransDate nvarchar(10) NULL,
    OperKind tinyint NULL,
    Description nvarchar(500) NULL,
    GBankId uniqueidentifier NULL,
    GCashId uniqueidentifier NULL,
    GSrcCashId uniqueidentifier NULL,
    FinancialYear int NULL,
    GSanadId uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL,
    GReturnToCustomerAccId uniqueidentifier NULL,
    GReturnToCustomerTafzilId5 uniqueidentifier NULL,
    GReturnToCustomerTafzilId6 uniqueidentifier NULL,
    GVakhastCustomerAccId uniqueidentifier NULL,
    GVakhastCustomerTafzilId5 uniqueidentifier NULL,
    GVakhastCustomerTafzilId6 uniqueidentifier NULL,
    GParID uniqueidentifier NULL,
    SentStatusCode int NULL
)
GO
-- One operation on one cheque; RowId orders a cheque's operations.
CREATE TABLE tblTransChkd (
    TransID int IDENTITY(1,1) NOT NULL,
    GTransID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    RowId int NULL,
    TransNo nvarchar(20) NULL,
    GChkdID uniqueidentifier NOT NULL,
    TransDate nvarchar(10) NULL,
    OperKind tinyint NULL,
    Description nvarchar(500) NULL,
    GBankId uniqueidentifier NULL,
    GCashId uniqueidentifier NULL,
    GSrcCashId uniqueidentifier NULL,
    GOperId uniqueidentifier NULL,
    FinancialYear int NULL,
    CheckStatus nvarchar(50) NULL,
    TransChkdMasterId int NULL,
    GTransChkdMasterId uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL,
    GSubDetailID_Par uniqueidentifier NULL,
    StPriority int NULL,
    GTransChkdID uniqueidentifier NOT NULL DEFAULT NEWID()
)
GO
CREATE TABLE ChkdStatus (
    ChkdStatusCode nvarchar(2) NOT NULL PRIMARY KEY,
    ChkdStatusName nvarchar(50) NULL
)
GO
CREATE TABLE ChkdStatusUser (
    ChkdStatusCode nvarchar(2) NOT NULL,
    GuCode uniqueidentifier NULL
)
GO
CREATE TABLE ChkdExtraDesc (
    ChkdExtraID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ChkdExtraTitle nvarchar(200) NULL,
    ChkdExtraTypeCode int NOT NULL
)
GO
-- Settlement of an operation document: what was received in cash, bank or petty cash, and the fee.
CREATE TABLE PassChkd (
    PassChkdID int IDENTITY(1,1) NOT NULL,
    GPassChkdID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GTransChkdMasterID uniqueidentifier NOT NULL,
    GCashId uniqueidentifier NULL,
    CashPrice decimal(18, 2) NULL,
    GAccountID uniqueidentifier NULL,
    BankPrice decimal(18, 2) NULL,
    FishNo nvarchar(50) NULL,
    GTankhahId uniqueidentifier NULL,
    TankhahPrice decimal(18, 2) NULL,
    GCompanyID uniqueidentifier NULL,
    GKarmozdAccID uniqueidentifier NULL,
    GKarmozdTafzilID uniqueidentifier NULL,
    GKarmozdTafzilID5 uniqueidentifier NULL,
    GKarmozdTafzilID6 uniqueidentifier NULL,
    KarmozdPrice decimal(18, 2) NULL
)
GO
-- Cheque types (number of leaves of a cheque book).
CREATE TABLE tblCheckType (
    CheckType tinyint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    GCheckType uniqueidentifier NOT NULL DEFAULT NEWID(),
    CheckName nvarchar(100) NULL,
    CheckNo tinyint NULL,
    Description nvarchar(500) NULL,
    GCompanyID uniqueidentifier NULL
)
GO
-- A cheque book of a bank account: serials SerialFrom..SerialTo; DasteCheckType 1 physical,
-- otherwise digital; CheckType is the number of leaves.
CREATE TABLE tblDastehCheck (
    CheckId int IDENTITY(1,1) NOT NULL,
    GCheckId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GAccountId uniqueidentifier NOT NULL,
    CreateDate nvarchar(10) NULL,
    DasteCheckType tinyint NULL,
    CheckType tinyint NULL,
    SerialFrom bigint NOT NULL,
    SerialTo bigint NOT NULL,
    Description nvarchar(500) NULL,
    GCompanyID uniqueidentifier NULL
)
GO
-- One leaf of a cheque book, i.e. a cheque issued. CheckStatus (ChkpStatus): '0' blank,
-- '1' issued, '2' passed, '3' voided, '7' back from collection.
CREATE TABLE tblCheckDetail (
    SerialId int IDENTITY(1,1) NOT NULL,
    GSerialId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCheckId uniqueidentifier NULL,
    CheckSerial bigint NULL,
    GAccountId uniqueidentifier NULL,
    CheckDate nvarchar(10) NULL,
    CheckPrice decimal(18, 2) NULL,
    CheckFor nvarchar(200) NULL,
    CheckSubject nvarchar(500) NULL,
    CheckStatus nvarchar(2) NULL,
    GSanadradID uniqueidentifier NULL,
    GOperID uniqueidentifier NULL,
    OperKind tinyint NULL,
    GPassID uniqueidentifier NULL,
    GEbtalID uniqueidentifier NULL,
    GCurrencyTypeID uniqueidentifier NULL,
    CurrencyPrice decimal(18, 4) NULL,
    CurrencyRate decimal(18, 4) NULL,
    GCompanyID uniqueidentifier NULL,
    CreateManualy bit NULL,
    NationalId nvarchar(20) NULL,
    SayadNo nvarchar(50) NULL,
    PardakhtTypeCode tinyint NULL DEFAULT 1,
    GAccID uniqueidentifier NULL,
    GSubDetailID uniqueidentifier NULL,
    GSubDetailID5 uniqueidentifier NULL,
    GSubDetailID6 uniqueidentifier NULL,
    GPassSubDetailID5 uniqueidentifier NULL,
    GPassSubDetailID6 uniqueidentifier NULL,
    GCheckDetailID uniqueidentifier NOT NULL DEFAULT NEWID()
)
GO
CREATE TABLE ChkpStatus (
    ChkpStatusCode nvarchar(2) NOT NULL PRIMARY KEY,
    ChkpStatusName nvarchar(50) NULL
)
GO
CREATE TABLE ChkpStatusUser (
    ChkpStatusCode nvarchar(2) NOT NULL,
    GuCode uniqueidentifier NULL
)
GO
-- The pass (clearing at the bank) of a cheque issued.
CREATE TABLE tblChkpPass (
    PassID int IDENTITY(1,1) NOT NULL,
    GPassID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    PassDate nvarchar(10) NULL,
    GSerialID uniqueidentifier NULL,
    Description nvarchar(500) NULL,
    GCompanyID uniqueidentifier NULL,
    ChkpTamin int NULL,
    GTaminAccId uniqueidentifier NULL,
    GTaminSubDetailId4 uniqueidentifier NULL,
    GTaminSubDetailId5 uniqueidentifier NULL,
    GTaminSubDetailId6 uniqueidentifier NULL,
    Chkp56 bit NULL
)
GO
-- The voiding of a cheque issued, with the account it is booked against.
CREATE TABLE tblChkpEbtal (
    EbtalID int IDENTITY(1,1) NOT NULL,
    GEbtalID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    EbtalDate nvarchar(10) NULL,
    GSerialID uniqueidentifier NOT NULL,
    Description nvarchar(500) NULL,
    GCompanyID uniqueidentifier NULL,
    GSubDetailID5 uniqueidentifier NULL,
    GSubDetailID6 uniqueidentifier NULL,
    GParAccId uniqueidentifier NULL,
    GParSubdetail4 uniqueidentifier NULL,
    GParSubdetail5 uniqueidentifier NULL,
    GParSubdetail6 uniqueidentifier NULL
)
GO
-- Money of a cheque issued moved from the bank back to a cash box.
CREATE TABLE tblBankToCashChkp (
    BankToCashID int IDENTITY(1,1) NOT NULL,
    GBankToCashID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    BankToCashDate nvarchar(10) NULL,
    GSerialID uniqueidentifier NOT NULL,
    Description nvarchar(500) NULL,
    GCashID uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL
)
GO
-- Deductions (fees, discounts) of a payment or receipt, by operation kind.
CREATE TABLE KasrDetail (
    KasrDetailID int IDENTITY(1,1) NOT NULL,
    GKasrDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GPardakhtDaryaftID uniqueidentifier NOT NULL,
    OperKindID int NOT NULL,
    GAccID uniqueidentifier NOT NULL,
    GTafzilID uniqueidentifier NOT NULL,
    GTafzilID5 uniqueidentifier NOT NULL,
    GTafzilID6 uniqueidentifier NOT NULL,
    Price decimal(18, 2) NOT NULL,
    GCurrencyTypeID uniqueidentifier NOT NULL,
    CurrencyPrice decimal(18, 4) NOT NULL,
    CurrencyRate decimal(18, 4) NOT NULL,
    Description nvarchar(500) NULL,
    GCompanyID uniqueidentifier NULL
)
GO
-- Solar months: MonthCode '01'..'12' as SUBSTRING(date, 6, 2) gives it.
CREATE TABLE Month (
    MonthCode nvarchar(2) NOT NULL PRIMARY KEY,
    MonthName nvarchar(20) NULL
)
GO
