-- Area 3: ledgers, reports and year-end.

-- SMData, ProfitData: lines of the financial statements (balance sheet lines, and the profit and
-- loss lines whose codes start with SZ), each with its formula over account codes.
CREATE TABLE SMTaraz (
    TCode nvarchar(30) NOT NULL PRIMARY KEY,
    TName nvarchar(250) NULL,
    TFormulaFar nvarchar(4000) NULL,
    TFormulaEng nvarchar(4000) NULL,
    TType int NULL
)
GO
-- ProfitData: the rows of the last profit reports, kept for printing (each report replaces its rows).
CREATE TABLE ProfitReport (
    AccCode nvarchar(50) NULL,
    AccName nvarchar(200) NULL,
    SumDebit1 money NULL,
    SumCredit1 money NULL,
    SumDebit2 money NULL,
    SumCredit2 money NULL,
    SumDebit3 money NULL,
    SumCredit3 money NULL
)
GO
CREATE TABLE SmSodZian (
    TCode nvarchar(30) NULL,
    TName nvarchar(250) NULL,
    FirstPrice money NULL,
    EndPrice money NULL
)
GO
CREATE TABLE SaleCost (
    Radif int NULL,
    ProfitTitle nvarchar(250) NULL,
    SalePrice_In money NULL,
    SalePrice_Out money NULL,
    SumSalePrice money NULL
)
GO
-- Report12MahDAL: the detail entries a twelve-month report is limited to (one column per detail
-- level; the caller fills it before each report), kept apart per connection (SPID).
CREATE TABLE TmpTafzil (
    TafzilId4 uniqueidentifier NULL,
    TafzilId5 uniqueidentifier NULL,
    TafzilId6 uniqueidentifier NULL,
    SPID int NOT NULL DEFAULT @@SPID
)
GO
-- ReportGroupDAL, ReportGroupDetailDAL: user-defined report groups, each made of accounts (with
-- details; the empty Guid stands for any), the side it is shown on (DebitKind) and which amounts
-- count: opening debit/credit (FDebit, FCredit) and period debit/credit (PDebit, PCredit).
CREATE TABLE ReportGroupType (
    ReportGroupTypeCode int NOT NULL PRIMARY KEY,
    ReportGroupTypeName nvarchar(100) NULL
)
GO
CREATE TABLE ReportGroup (
    ReportGroupID int IDENTITY(1,1) NOT NULL,
    GReportGroupID uniqueidentifier NOT NULL PRIMARY KEY,
    ReportGroupNo nvarchar(20) NULL,
    ReportGroupName nvarchar(200) NULL,
    ReportGroupType int NULL,
    GCompanyID uniqueidentifier NULL
)
GO
CREATE TABLE ReportGroupDetail (
    ReportGroupDetailID int IDENTITY(1,1) NOT NULL,
    GReportGroupDetailID uniqueidentifier NOT NULL PRIMARY KEY,
    GReportGroupID uniqueidentifier NULL,
    GAccID uniqueidentifier NULL,
    GSubDetailID uniqueidentifier NULL,
    GSubDetailID5 uniqueidentifier NULL,
    GSubDetailID6 uniqueidentifier NULL,
    DebitKind tinyint NULL,
    GCompanyID uniqueidentifier NULL,
    FDebit bit NULL,
    FCredit bit NULL,
    PDebit bit NULL,
    PCredit bit NULL
)
GO
-- The rows of the report groups a user's report runs on (ReportGroupDAL.SelectReport).
CREATE TABLE ReportGroupDetailForReport (
    GReportGroupID uniqueidentifier NULL,
    GuCode uniqueidentifier NULL,
    GAccID uniqueidentifier NULL,
    GSubDetailID uniqueidentifier NULL,
    GSubDetailID5 uniqueidentifier NULL,
    GSubDetailID6 uniqueidentifier NULL,
    FDebit bit NULL,
    FCredit bit NULL,
    PDebit bit NULL,
    PCredit bit NULL
)
GO
-- EndYearDAL: the vouchers that close the temporary accounts of a month: the temporary one and
-- the approved one.
CREATE TABLE CloseAccSanadNo (
    AccYear int NOT NULL,
    AccMonth int NOT NULL,
    GSanadIDTemp uniqueidentifier NULL,
    GSanadIDOk uniqueidentifier NULL,
    PRIMARY KEY (AccYear, AccMonth)
)
GO
-- GardeshTafzilReportDAL: sale invoices sent out together (a dispatch), for the date a customer's
-- last invoice was sent.
CREATE TABLE SaleGroup (
    GSaleGroupID uniqueidentifier NOT NULL PRIMARY KEY,
    SaleGroupDate nvarchar(10) NULL
)
GO
CREATE TABLE SaleGroupDetail (
    GSaleGroupID uniqueidentifier NOT NULL,
    GSaleFactorMasterID uniqueidentifier NOT NULL
)
GO
-- DaftarDAL: the balance-sheet and profit-and-loss headings an account is reported under
-- (tblCoding.TaraznameId); TarazKind 1 balance sheet, 2 profit and loss, 0 neither.
CREATE TABLE Tarazname (
    TaraznameId int NOT NULL PRIMARY KEY,
    TaraznameTitle nvarchar(100) NULL,
    TarazKind tinyint NULL
)
GO
-- DaftarDAL.SelectOperDaily: rows of the daily operations journal as last printed.
CREATE TABLE tmpPrintRooz (
    RowNo int NULL,
    DocDate nvarchar(10) NULL,
    OperKindCode tinyint NULL,
    OperKindName nvarchar(100) NULL,
    OperNo nvarchar(10) NULL,
    DocNote nvarchar(1500) NULL,
    DocPrice float NULL,
    TafzilCode4 nvarchar(500) NULL,
    TafzilName4 nvarchar(500) NULL,
    GSanadID uniqueidentifier NULL,
    GOperID uniqueidentifier NULL,
    CreatedByName nvarchar(150) NULL
)
GO
-- DaftarDAL: the accounts a user chose for a journal (usp_PrintRooz, usp_PrintRooz_Kol).
CREATE TABLE Tmp_Acc (
    GAccID uniqueidentifier NOT NULL,
    GuCode uniqueidentifier NOT NULL
)
GO
-- DaftarDAL's account analysis: the lines (GSanadradID) that settle a master line
-- (GMasterSanadradID) of an account, matched by a user (CreateByUser = 1) or by the program.
CREATE TABLE TalilSanad (
    GTahlilSanadID uniqueidentifier NOT NULL PRIMARY KEY,
    GSanadID uniqueidentifier NULL,
    GMasterSanadradID uniqueidentifier NULL,
    GSanadradID uniqueidentifier NULL,
    Debit money NULL,
    Credit money NULL,
    AccKind tinyint NULL,
    Description nvarchar(500) NULL,
    CurrencyPrice decimal(18, 4) NULL,
    CurrencyRate decimal(18, 4) NULL,
    GCompanyID uniqueidentifier NULL,
    GAccID uniqueidentifier NULL,
    GSubDetailID uniqueidentifier NULL,
    GSubDetailID5 uniqueidentifier NULL,
    GSubDetailID6 uniqueidentifier NULL,
    GCurrencyTypeID uniqueidentifier NULL,
    CreateByUser bit NULL,
    GuCode uniqueidentifier NULL
)
GO
-- TarazDAL.SelectTolidReportNSathi (usp_TolidReportNSathi): the production formula of goods, each
-- row one component (GPartKalaID) and the quantity of it that one unit of the goods (GKalaID)
-- takes. No DAL line names this table; the multi-level production report explodes it.
CREATE TABLE tblTolidFormula (
    GTolidFormulaID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GKalaID uniqueidentifier NOT NULL,
    GPartKalaID uniqueidentifier NOT NULL,
    Quantity decimal(18, 3) NOT NULL
)
GO
