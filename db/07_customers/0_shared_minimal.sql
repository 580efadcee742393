-- minimal definitions of other areas' objects, to be merged into their owners' definitions
-- (written for area 7: TblCustomerDAL, VizitorDAL; only the columns their SQL names).

-- Area 1: sub-detail ledgers and the sub-details a user may see.
CREATE TABLE tblSubDetailGroup (
    GSubDetailID uniqueidentifier NOT NULL PRIMARY KEY,
    GDetailID uniqueidentifier NULL,
    SubDetailCode nvarchar(50) NULL,
    SubDetailName nvarchar(200) NULL
)
GO
CREATE FUNCTION fun_SubDetailGroup (@GuCode uniqueidentifier)
RETURNS TABLE
AS
RETURN (SELECT GSubDetailID, GDetailID, SubDetailCode, SubDetailName FROM tblSubDetailGroup)
GO
CREATE FUNCTION SubDetailGroup (@GuCode uniqueidentifier)
RETURNS TABLE
AS
RETURN (SELECT GSubDetailID, GDetailID, SubDetailCode, SubDetailName FROM tblSubDetailGroup)
GO
-- Rows changed since a moment, for the sync of mobile clients.
CREATE TABLE SyncLastUpdate (
    GOperId uniqueidentifier NOT NULL,
    LastUpdatedDate datetime NOT NULL
)
GO
-- Area 2: vouchers.
CREATE TABLE tblSanad (
    GSanadID uniqueidentifier NOT NULL PRIMARY KEY,
    FinancialYear int NULL
)
GO
CREATE TABLE tblSanadrad (
    GSanadID uniqueidentifier NOT NULL,
    GAccID uniqueidentifier NULL,
    Debit money NULL,
    Credit money NULL,
    GSubDetailID uniqueidentifier NULL,
    GSubDetailID5 uniqueidentifier NULL,
    GSubDetailID6 uniqueidentifier NULL
)
GO
-- Sales system: documents that name a customer.
CREATE TABLE SaleFactorMaster (
    GCustomerID uniqueidentifier NULL,
    IsPersonal bit NULL
)
GO
CREATE TABLE SaleReturnFactorMaster (
    GCustomerID uniqueidentifier NULL,
    IsPersonal bit NULL
)
GO
CREATE TABLE SaleRequestMaster (
    GCustomerID uniqueidentifier NULL,
    IsPersonal bit NULL
)
GO
CREATE TABLE PreFactorMaster (
    GCustomerID uniqueidentifier NULL,
    IsPersonal bit NULL
)
GO
