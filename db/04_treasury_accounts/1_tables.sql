-- Area 4 (receipts, payments, cash boxes and bank accounts): tables with only the columns that
-- the area-4 DAL classes name.

-- CashDAL, AccountNoDAL
CREATE TABLE Cash (
    CashID int IDENTITY(1,1) NOT NULL,
    GCashID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    CashName nvarchar(100) NULL,
    FirstPrice decimal(18, 0) NULL,
    CurrentPrice decimal(18, 0) NULL,
    GAccID uniqueidentifier NOT NULL,
    GTafzilID uniqueidentifier NULL,
    GTafzilID5 uniqueidentifier NULL,
    GTafzilID6 uniqueidentifier NULL,
    GAccDarID uniqueidentifier NOT NULL,
    GDarTafzilID uniqueidentifier NULL,
    GDarTafzilID5 uniqueidentifier NULL,
    GDarTafzilID6 uniqueidentifier NULL,
    GAccVakhId uniqueidentifier NULL,
    GVakhTafzilId uniqueidentifier NULL,
    GVakhTafzilId5 uniqueidentifier NULL,
    GVakhTafzilId6 uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL
)
GO
CREATE TABLE ConfigCash (
    GConfigCashID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GConfigID uniqueidentifier NOT NULL,
    GCashID uniqueidentifier NOT NULL,
    IsDefualt bit NULL
)
GO
CREATE TABLE ConfigBank (
    GConfigBankID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GConfigID uniqueidentifier NOT NULL,
    GAccountNoID uniqueidentifier NOT NULL,
    IsDefualt bit NULL
)
GO

-- DaryaftDAL, DaryaftDetailDAL, DaryaftKartKhanDAL: receipts, their lines (who paid, for
-- what) and their card-reader payments. Dates are Shamsi text (yyyy/mm/dd).
CREATE TABLE tblDaryaft (
    DaryaftID int IDENTITY(1,1) NOT NULL,
    GDaryaftID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    RegDate nvarchar(20) NULL,
    DaryaftNo nvarchar(20) NULL,
    DaryaftDate nvarchar(10) NULL,
    FinancialYear int NOT NULL,
    TotPrice money NULL,
    CashPrice money NULL,
    GCashID uniqueidentifier NULL,
    Description nvarchar(500) NULL,
    GBankID uniqueidentifier NULL,
    FishPrice money NULL,
    FishNo nvarchar(50) NULL,
    DaryaftKind nvarchar(50) NULL,
    GCurrencyTypeIDNaghd uniqueidentifier NULL,
    CurrencyPriceNaghd decimal(18, 4) NULL,
    CurrencyRateNaghd decimal(18, 4) NULL,
    GCurrencyTypeIDBank uniqueidentifier NULL,
    CurrencyPriceBank decimal(18, 4) NULL,
    CurrencyRateBank decimal(18, 4) NULL,
    AtfNo nvarchar(50) NULL,
    GSanadID uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL,
    OtherGAccID uniqueidentifier NULL,
    OtherGTafzilID uniqueidentifier NULL,
    OtherGTafzilID5 uniqueidentifier NULL,
    OtherGTafzilID6 uniqueidentifier NULL,
    GCurrencyTypeIDOther uniqueidentifier NULL,
    CurrencyRateOther decimal(18, 4) NULL,
    GPreFactorMasterId uniqueidentifier NULL,
    CreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(20) NULL,
    LastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(20) NULL,
    CanChangePrice bit NULL,
    IsOffline bit NULL,
    SentStatusCode int NULL,
    DeletedBy uniqueidentifier NULL,
    DeletedDate nvarchar(20) NULL
)
GO
CREATE TABLE DaryaftDetail (
    DaryaftDetailID int IDENTITY(1,1) NOT NULL,
    GDaryaftDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GDaryaftID uniqueidentifier NOT NULL,
    GAccID uniqueidentifier NULL,
    GTafzilID uniqueidentifier NULL,
    GTafzilID5 uniqueidentifier NULL,
    GTafzilID6 uniqueidentifier NULL,
    Price money NOT NULL,
    GCurrencyTypeID uniqueidentifier NULL,
    CurrencyPrice decimal(18, 4) NULL,
    CurrencyRate decimal(18, 4) NULL,
    pDescription nvarchar(500) NULL,
    GCompanyID uniqueidentifier NULL
)
GO
CREATE TABLE DaryaftKartKhan (
    DaryaftKartKhanId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GDaryaftID uniqueidentifier NOT NULL,
    GKartKhanID uniqueidentifier NULL,
    TransNo nvarchar(50) NULL,
    CardNo nvarchar(50) NULL,
    TransDate nvarchar(10) NULL,
    KartkhanPrice money NULL
)
GO

-- AndroidDaryaftDAL: receipts entered on the mobile app (StatusCode 3: rejected) and their
-- cheques; a receipt posted to tblDaryaft keeps its GDaryaftID.
CREATE TABLE AndroidDaryaftMaster (
    GDaryaftID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCustomerId uniqueidentifier NULL,
    DaryaftDate nvarchar(10) NULL,
    CashPrice money NULL,
    FishPrice money NULL,
    FishNo nvarchar(50) NULL,
    Discount money NULL,
    GCreatedBy uniqueidentifier NULL,
    GSubDetailID5 uniqueidentifier NULL,
    GSubDetailID6 uniqueidentifier NULL,
    FinancialYear int NOT NULL,
    StatusCode int NOT NULL DEFAULT 1,
    DaryaftDesc nvarchar(500) NULL,
    GLastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(20) NULL,
    GSaleFactorID uniqueidentifier NULL
)
GO
CREATE TABLE AndroidDaryaftChequeDetail (
    GChequeID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GDaryaftID uniqueidentifier NOT NULL,
    ChequeNo nvarchar(50) NULL,
    ChequeDate nvarchar(10) NULL,
    ChequePrice money NULL,
    CheckFor nvarchar(200) NULL,
    CheckSubject nvarchar(200) NULL,
    HesabNo nvarchar(50) NULL,
    BranchName nvarchar(200) NULL
)
GO

-- PardakhtDAL, PardakhtDetailDAL, PardakhtReqStatusDAL: payments (IsRequest: a payment order
-- still to be carried out), their lines (who is paid, for what) and the statuses of payment
-- orders.
CREATE TABLE PardakhtReqStatus (
    PardakhtReqStatusCode int NOT NULL PRIMARY KEY,
    PardakhtReqStatusName nvarchar(100) NULL,
    PrExecutable bit NOT NULL DEFAULT 0,
    PrintCode nvarchar(50) NULL,
    Printable bit NOT NULL DEFAULT 0,
    Payed bit NOT NULL DEFAULT 0
)
GO
CREATE TABLE tblPardakht (
    PardakhtID int IDENTITY(1,1) NOT NULL,
    GPardakhtID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    IsRequest bit NOT NULL DEFAULT 0,
    IsOffline bit NOT NULL DEFAULT 0,
    RegDate nvarchar(20) NULL,
    PardakhtNo nvarchar(20) NULL,
    PardakhtDate nvarchar(10) NULL,
    TotPrice money NULL,
    GBranchId uniqueidentifier NULL,
    CashPrice money NULL,
    GCashID uniqueidentifier NULL,
    Description nvarchar(500) NULL,
    PardakhtKind nvarchar(50) NULL,
    GBankID uniqueidentifier NULL,
    BankPrice money NULL,
    PeygiriNo nvarchar(50) NULL,
    FinancialYear int NOT NULL,
    GCurrencyTypeIDNaghd uniqueidentifier NULL,
    CurrencyPriceNaghd decimal(18, 4) NULL,
    CurrencyRateNaghd decimal(18, 4) NULL,
    GCurrencyTypeIDBank uniqueidentifier NULL,
    CurrencyPriceBank decimal(18, 4) NULL,
    CurrencyRateBank decimal(18, 4) NULL,
    GCurrencyTypeIDOther uniqueidentifier NULL,
    CurrencyRateOther decimal(18, 4) NULL,
    AtfNo nvarchar(50) NULL,
    GSanadID uniqueidentifier NULL,
    CreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(20) NULL,
    LastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(20) NULL,
    GCompanyID uniqueidentifier NULL,
    OtherGAccID uniqueidentifier NULL,
    OtherGTafzilID uniqueidentifier NULL,
    OtherGTafzilID5 uniqueidentifier NULL,
    OtherGTafzilID6 uniqueidentifier NULL,
    PardakhtReqStatusCode int NULL,
    GSaleReturnFactorMasterID uniqueidentifier NULL,
    SentStatusCode int NULL,
    DeletedBy uniqueidentifier NULL,
    DeletedDate nvarchar(20) NULL
)
GO
CREATE TABLE PardakhtDetail (
    PardakhtDetailID int IDENTITY(1,1) NOT NULL,
    GPardakhtDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GPardakhtID uniqueidentifier NOT NULL,
    GAccID uniqueidentifier NULL,
    GTafzilID uniqueidentifier NULL,
    GTafzilID5 uniqueidentifier NULL,
    GTafzilID6 uniqueidentifier NULL,
    Price money NULL,
    GCurrencyTypeID uniqueidentifier NULL,
    CurrencyPrice decimal(18, 4) NULL,
    CurrencyRate decimal(18, 4) NULL,
    pDescription nvarchar(500) NULL,
    GCompanyID uniqueidentifier NULL,
    ArticleTypeCode int NULL,
    OwnerName nvarchar(200) NULL,
    ShebaNo nvarchar(50) NULL,
    AccountNo nvarchar(50) NULL,
    CardNo nvarchar(50) NULL
)
GO

-- RequestPardakhtDAL, RequestPardakhtDetailDAL, PardakhtToRequestDAL: requests for payment,
-- their lines, and which payment (order) settles which line.
CREATE TABLE RequestPardakht (
    RequestPardakhtId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    RequestPardakhtNo nvarchar(20) NULL,
    RequestPardakhtDate nvarchar(10) NULL,
    RequestPardakhtTime nvarchar(10) NULL,
    RequestPardakhtDesc nvarchar(500) NULL,
    RequestPardakhtStatusCode tinyint NULL,
    PardakhtStatusCode tinyint NULL,
    GBranchId uniqueidentifier NULL,
    OperKindCode tinyint NULL,
    GRequestBuyId uniqueidentifier NULL,
    GPreFactorMasterId uniqueidentifier NULL,
    GTankhahCostId uniqueidentifier NULL,
    CenterProjectId1 uniqueidentifier NULL,
    CenterProjectId2 uniqueidentifier NULL,
    MasrafUnitId uniqueidentifier NULL,
    GSaleRequestId uniqueidentifier NULL,
    GCreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(20) NULL,
    GLastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(20) NULL,
    GOkBy uniqueidentifier NULL,
    OkDate nvarchar(20) NULL
)
GO
CREATE TABLE RequestPardakhtDetail (
    RequestPardakhtDetailId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    RequestPardakhtId uniqueidentifier NULL,
    RpdDate nvarchar(10) NULL,
    Babat nvarchar(200) NULL,
    Price money NULL,
    CurrencyPrice decimal(18, 4) NULL,
    GCurrencyTypeId uniqueidentifier NULL,
    CurrencyRate decimal(18, 4) NULL,
    GSubDetailId uniqueidentifier NULL,
    GRequestBuyId uniqueidentifier NULL,
    GPreFactorMasterId uniqueidentifier NULL,
    GTankhahCostId uniqueidentifier NULL,
    CenterProjectId1 uniqueidentifier NULL,
    CenterProjectId2 uniqueidentifier NULL,
    MasrafUnitId uniqueidentifier NULL,
    RequestPardakhtDetailDesc nvarchar(500) NULL,
    RequestPardakhtStatusCode tinyint NULL,
    PardakhtDate nvarchar(10) NULL,
    CashPrice money NULL,
    ChequePrice money NULL,
    BankPrice money NULL,
    OwnerName nvarchar(200) NULL,
    ShebaNo nvarchar(50) NULL,
    AccountNo nvarchar(50) NULL,
    CardNo nvarchar(50) NULL,
    GSaleRequestId uniqueidentifier NULL,
    GPardakhtId uniqueidentifier NULL,
    OkMgrDesc nvarchar(500) NULL,
    ApproveMgrDesc nvarchar(500) NULL,
    GOkBy uniqueidentifier NULL,
    OkDate nvarchar(20) NULL,
    GApproveBy uniqueidentifier NULL,
    ApproveDate nvarchar(20) NULL,
    GEbtalBy uniqueidentifier NULL,
    EbtalDate nvarchar(20) NULL
)
GO
CREATE TABLE PardakhtToRequest (
    PardakhtToRequestId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    RequestPardakhtDetailId uniqueidentifier NOT NULL,
    GPardakhtId uniqueidentifier NOT NULL
)
GO

-- BankTemplateDAL: templates of bank transfer files (one of them the default).
CREATE TABLE BankTemplate (
    BankTemplateId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    BtName nvarchar(100) NULL,
    Active bit NULL,
    BtDefualt bit NULL
)
GO

-- BankTransDAL, BankTransDetailDAL: bank transactions of a bank account and their lines.
CREATE TABLE BankTrans (
    GBankTransID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    BankTransNo nvarchar(20) NULL,
    GAccountID uniqueidentifier NULL,
    BankTransDate nvarchar(10) NULL,
    BankTransDesc nvarchar(500) NULL,
    AtfNo nvarchar(20) NULL,
    BankTransCreatedBy uniqueidentifier NULL,
    BankTransCreatedDate nvarchar(20) NULL,
    BankTransUpdatedBy uniqueidentifier NULL,
    BankTransUpdatedDate nvarchar(20) NULL,
    FinancialYear int NOT NULL
)
GO
CREATE TABLE BankTransDetail (
    BankTransDetailID int IDENTITY(1,1) NOT NULL,
    GBankTransDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GBankTransID uniqueidentifier NOT NULL,
    BankTransDate nvarchar(10) NULL,
    GAccID uniqueidentifier NULL,
    Description nvarchar(500) NULL,
    GSubDetailID uniqueidentifier NULL,
    GSubDetailID5 uniqueidentifier NULL,
    GSubDetailID6 uniqueidentifier NULL,
    Debit money NULL,
    Credit money NULL,
    ArticleTypeCode tinyint NULL
)
GO

-- MoghayeratBankiMasterDAL, MoghayeratBankiDetailDAL, MoghayeratResolveDAL: differences between a
-- bank account's statement and the books for a month, their lines, and the voucher lines that
-- resolve them.
CREATE TABLE MoghayeratBankiMaster (
    GMoghayeratID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    MoghayeratMosalsal int NULL,
    MoghayeratDate nvarchar(10) NULL,
    MoghayeratTime nvarchar(10) NULL,
    MoghayeratDesc nvarchar(500) NULL,
    FinancialYear int NOT NULL,
    FinancialMonth int NOT NULL,
    Status nvarchar(20) NULL,
    CreatedBy uniqueidentifier NULL,
    CreatedDate datetime NULL,
    LastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(20) NULL,
    OkBy uniqueidentifier NULL,
    OkDate nvarchar(20) NULL,
    MoghayeratNote1 nvarchar(500) NULL,
    MoghayeratNote2 nvarchar(500) NULL,
    MoghayeratNote3 nvarchar(500) NULL,
    GAccountID uniqueidentifier NULL
)
GO
CREATE TABLE MoghayeratBankiDetail (
    GMoghayeratDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GMoghayeratID uniqueidentifier NOT NULL,
    RegDate nvarchar(10) NULL,
    Debit money NULL,
    Credit money NULL,
    PegiryNo nvarchar(50) NULL,
    Description nvarchar(500) NULL,
    CurrencyPrice nvarchar(50) NULL,
    CurrencyRate nvarchar(50) NULL,
    GCurrencyTypeID uniqueidentifier NULL,
    IsMogheyarat bit NULL
)
GO

-- InquiryTransactionsDAL: paid inquiries made for a company.
CREATE TABLE InquiryTransactions (
    TransactionId uniqueidentifier NOT NULL PRIMARY KEY,
    CompanyId int NULL,
    InquiryType nvarchar(50) NULL,
    Cost money NULL,
    InquiryDate nvarchar(20) NULL,
    ResponseData nvarchar(max) NULL
)
GO

-- VatOperationDAL: operations (id and kind) marked for value-added tax.
CREATE TABLE VatOperation (
    GVatOperationID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GOperID uniqueidentifier NOT NULL,
    OperKindCode tinyint NOT NULL
)
GO
