-- minimal definitions of other areas' objects, to be merged into their owners' definitions
-- (area 4 -- receipts, payments, cash boxes, bank accounts -- names these; only the columns its SQL uses)

-- Area 1: sub-detail ledgers and the replication log
CREATE TABLE tblSubDetailGroup (
    GSubDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GDetailID uniqueidentifier NULL,
    SubDetailCode nvarchar(50) NULL,
    SubDetailName nvarchar(200) NULL
)
GO
CREATE TABLE SyncLastUpdate (
    GOperId uniqueidentifier NOT NULL PRIMARY KEY,
    LastUpdatedDate datetime NULL
)
GO
-- Area 2: vouchers and their lines
CREATE TABLE tblSanad (
    GSanadID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    FinancialYear int NULL,
    SanadNo nvarchar(20) NULL,
    ZamimeCount int NULL,
    Status tinyint NULL,
    SanadDate nvarchar(10) NULL
)
GO
CREATE TABLE tblSanadrad (
    GSanadradID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GSanadID uniqueidentifier NULL,
    GAccID uniqueidentifier NULL,
    GSubDetailID uniqueidentifier NULL,
    Debit decimal(18, 0) NULL,
    Credit decimal(18, 0) NULL
)
GO
-- Area 5: cheques received (tblChkd) and cheque leaves issued (tblCheckDetail)
CREATE TABLE tblChkd (
    GChkdID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCashID uniqueidentifier NULL,
    GOperID uniqueidentifier NULL,
    CheckPrice money NULL,
    CheckNo nvarchar(50) NULL,
    SarDate nvarchar(10) NULL,
    CheckFor nvarchar(200) NULL,
    CheckSubject nvarchar(200) NULL,
    CheckStatus tinyint NULL,
    GDarJarID uniqueidentifier NULL
)
GO
CREATE TABLE tblCheckDetail (
    GSerialId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GOperID uniqueidentifier NULL,
    GAccountId uniqueidentifier NULL,
    PardakhtTypeCode int NULL,
    GSubDetailID uniqueidentifier NULL,
    GSubDetailID5 uniqueidentifier NULL,
    GSubDetailID6 uniqueidentifier NULL,
    CheckSerial bigint NULL,
    CheckDate nvarchar(10) NULL,
    CheckFor nvarchar(200) NULL,
    CheckSubject nvarchar(200) NULL,
    CheckPrice money NULL,
    CheckStatus tinyint NULL
)
GO
-- Area 1: currencies
CREATE TABLE CurrencyType (
    GCurrencyTypeID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    CurrencyTypeName nvarchar(100) NULL
)
GO
-- Area 5: discounts of receipts and payments (OperKindID 100: receipt)
CREATE TABLE KasrDetail (
    GKasrDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GPardakhtDaryaftID uniqueidentifier NULL,
    OperKindID int NULL,
    Price money NULL
)
GO
CREATE VIEW View_KasrDetail AS
SELECT GKasrDetailID, GPardakhtDaryaftID, OperKindID, Price FROM KasrDetail
GO
-- Area 6: card readers
CREATE TABLE DefineKartKhan (
    GKartKhanID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    KartKhanName nvarchar(100) NULL,
    TerminalNo nvarchar(50) NULL,
    GAccountID uniqueidentifier NULL
)
GO
CREATE VIEW View_Kartkhan AS
SELECT GKartKhanID, KartKhanName, TerminalNo, GAccountID FROM DefineKartKhan
GO
-- Area 7: visitors, branches of customers
CREATE TABLE Vizitor (
    GVisitorID uniqueidentifier NOT NULL PRIMARY KEY,
    VizitorName nvarchar(200) NULL,
    GSubDetailID uniqueidentifier NOT NULL
)
GO
CREATE VIEW View_AllVisitors AS
SELECT V.GVisitorID, V.VizitorName, V.GSubDetailID FROM Vizitor AS V
GO
CREATE TABLE Branches (
    GBranchId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    BranchCode nvarchar(20) NULL,
    BranchName nvarchar(200) NULL,
    CloseOperationDate nvarchar(10) NULL
)
GO
CREATE TABLE Customer2Branch (
    GCustomerID uniqueidentifier NOT NULL,
    GBranchID uniqueidentifier NOT NULL
)
GO
-- Sales: pre-invoices and the instalments of sale invoices
CREATE TABLE PreFactorMaster (
    GPreFactorMasterID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    PreFactorNo nvarchar(20) NULL,
    GCustomerID uniqueidentifier NULL
)
GO
CREATE TABLE SaleRequestMaster (
    GSaleRequestMasterID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    SaleRequestNo nvarchar(20) NULL,
    GCustomerID uniqueidentifier NULL
)
GO
-- Purchasing: purchase requests and consuming units
CREATE TABLE BuyRequest (
    GBuyRequestId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    RequestNumber nvarchar(20) NULL,
    GSubDetailId uniqueidentifier NULL
)
GO
CREATE TABLE MasrafUnit (
    MasrafUnitId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    MasrafUnitCode nvarchar(20) NULL,
    MasrafUnitName nvarchar(200) NULL
)
GO
-- Area 6: petty cash holders and their cost sheets
CREATE TABLE TanKhah (
    GTankhahID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    TankhahName nvarchar(200) NULL
)
GO
CREATE TABLE TankhahCost (
    GTankhahCostID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GTankhahID uniqueidentifier NOT NULL,
    TankhahCostNo nvarchar(20) NULL
)
GO
-- Area 2: kinds of operation
CREATE TABLE OperKind (
    Code tinyint NOT NULL PRIMARY KEY,
    Title nvarchar(100) NULL
)
GO
CREATE TABLE SaleFactorGhest (
    GSaleFactorGhestID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GSaleFactorMasterID uniqueidentifier NULL,
    GDaryaftID uniqueidentifier NULL,
    PayPrice money NULL
)
GO
-- Area 1: cost centers (and projects) with their sub-detail ledger
CREATE TABLE tblCenterBase (
    GcbID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GSubDetailID uniqueidentifier NULL
)
GO
CREATE VIEW View_CenterProjects AS
SELECT 1 AS Kind, Cb.GcbID AS GID, Sdtl.GSubDetailID, Sdtl.SubDetailCode, Sdtl.SubDetailName
FROM tblCenterBase AS Cb INNER JOIN tblSubDetailGroup AS Sdtl ON Cb.GSubDetailID = Sdtl.GSubDetailID
GO
-- Area 1: the sub-detail ledgers a user may see (here: all of them)
CREATE FUNCTION fun_SubDetailGroup (@GuCode uniqueidentifier)
RETURNS TABLE
AS
RETURN (
    SELECT GSubDetailID, GDetailID, SubDetailCode, SubDetailName FROM tblSubDetailGroup
)
GO
