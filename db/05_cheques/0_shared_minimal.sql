-- minimal definitions of other areas' objects, to be merged into their owners' definitions
-- (written by area 5, cheques: only the columns the cheque DAL classes read or write).

-- Area 4 (CashDAL): a cash box with its accounts and detail ledgers.
CREATE TABLE Cash (
    CashID int IDENTITY(1,1) NOT NULL,
    GCashID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    CashName nvarchar(200) NULL,
    GAccID uniqueidentifier NULL,
    GTafzilID uniqueidentifier NULL,
    GTafzilID5 uniqueidentifier NULL,
    GTafzilID6 uniqueidentifier NULL,
    GAccDarID uniqueidentifier NULL,
    GDarTafzilID uniqueidentifier NULL,
    GDarTafzilID5 uniqueidentifier NULL,
    GDarTafzilID6 uniqueidentifier NULL,
    GAccVakhId uniqueidentifier NULL,
    GVakhTafzilId uniqueidentifier NULL,
    GVakhTafzilId5 uniqueidentifier NULL,
    GVakhTafzilId6 uniqueidentifier NULL,
    FirstPrice decimal(18, 2) NULL,
    CurrentPrice decimal(18, 2) NULL
)
GO
-- Area 2 (SanadData): a voucher, linked to the operation that made it by GOperID and OperKind.
CREATE TABLE tblSanad (
    SanadID int IDENTITY(1,1) NOT NULL,
    GSanadID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    SanadNo nvarchar(20) NULL,
    GOperID uniqueidentifier NULL,
    OperKind tinyint NULL,
    FinancialYear int NULL,
    CreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(20) NULL,
    LastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(20) NULL
)
GO
-- Area 2: operation kinds (99 opening, 101 payment, 119-129 cheque operations ...).
CREATE TABLE OperKind (
    Code int NOT NULL PRIMARY KEY,
    Title nvarchar(100) NULL
)
GO
-- Area 4 (DaryaftDAL, DaryaftDetailDAL): a receipt and its lines.
CREATE TABLE tblDaryaft (
    DaryaftID int IDENTITY(1,1) NOT NULL,
    GDaryaftID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    DaryaftNo nvarchar(20) NULL,
    DaryaftDate nvarchar(10) NULL,
    Description nvarchar(500) NULL,
    GSanadID uniqueidentifier NULL
)
GO
CREATE TABLE DaryaftDetail (
    DaryaftDetailID int IDENTITY(1,1) NOT NULL,
    GDaryaftDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GDaryaftID uniqueidentifier NOT NULL,
    GTafzilID uniqueidentifier NULL,
    GTafzilID5 uniqueidentifier NULL,
    GTafzilID6 uniqueidentifier NULL
)
GO
-- Area 4 (PardakhtDAL, PardakhtDetailDAL): a payment and its lines.
CREATE TABLE tblPardakht (
    PardakhtID int IDENTITY(1,1) NOT NULL,
    GPardakhtID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    PardakhtNo nvarchar(20) NULL,
    PardakhtDate nvarchar(10) NULL,
    Description nvarchar(500) NULL,
    AtfNo nvarchar(50) NULL,
    GSanadID uniqueidentifier NULL
)
GO
CREATE TABLE PardakhtDetail (
    PardakhtDetailID int IDENTITY(1,1) NOT NULL,
    GPardakhtDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GPardakhtID uniqueidentifier NOT NULL,
    GTafzilID uniqueidentifier NULL
)
GO
-- Area 6 (TanKhahDAL): a petty-cash fund with its account and detail ledgers.
CREATE TABLE TanKhah (
    TankhahID int IDENTITY(1,1) NOT NULL,
    GTankhahID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    TankhahName nvarchar(200) NULL,
    GAccID uniqueidentifier NULL,
    GTafzilID uniqueidentifier NULL,
    GTafzilID5 uniqueidentifier NULL,
    GTafzilID6 uniqueidentifier NULL
)
GO
-- Area 1: the detail-ledger items a user may see (AHelper.SdtlCond). This minimal version lets
-- every user see every item.
CREATE FUNCTION fun_SubDetailGroup (@GuCode uniqueidentifier)
RETURNS TABLE
AS
RETURN (SELECT GSubDetailID, GDetailID, SubDetailCode, SubDetailName FROM tblSubDetailGroup)
GO
-- Area 7 (customers): the branches a customer (by its detail-ledger item) belongs to.
CREATE TABLE Branches (
    BranchId int IDENTITY(1,1) NOT NULL,
    GBranchId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    BranchName nvarchar(200) NULL
)
GO
CREATE TABLE Customer2Branch (
    Customer2BranchID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    GCustomerID uniqueidentifier NOT NULL,
    GBranchID uniqueidentifier NOT NULL
)
GO
-- Sales (no area of this library): an invoice's customer and date.
CREATE TABLE SaleFactorMaster (
    SaleFactorMasterID int IDENTITY(1,1) NOT NULL,
    GSaleFactorMasterID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GSubDetailID4 uniqueidentifier NULL,
    SaleFactorDate nvarchar(10) NULL
)
GO
-- Area 7: the names of the branches of the customer whose detail-ledger item is @GSubDetailID,
-- separated by commas; NULL when it has none.
CREATE FUNCTION GetBranchesNameByCustomer (@GSubDetailID uniqueidentifier)
RETURNS nvarchar(1000)
AS
BEGIN
    DECLARE @Names nvarchar(1000)
    SELECT @Names = STRING_AGG(B.BranchName, N', ')
    FROM tblCustomer AS C
        INNER JOIN Customer2Branch AS CB ON C.GCustomerId = CB.GCustomerID
        INNER JOIN Branches AS B ON CB.GBranchID = B.GBranchId
    WHERE C.GSubDetailID = @GSubDetailID
    RETURN @Names
END
GO
