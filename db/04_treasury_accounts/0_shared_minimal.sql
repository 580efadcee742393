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
    FinancialYear int NULL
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
    GCashID uniqueidentifier NULL
)
GO
CREATE TABLE tblCheckDetail (
    GSerialId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GOperID uniqueidentifier NULL,
    GAccountId uniqueidentifier NULL,
    PardakhtTypeCode int NULL,
    GSubDetailID uniqueidentifier NULL,
    GSubDetailID5 uniqueidentifier NULL,
    GSubDetailID6 uniqueidentifier NULL
)
GO
-- Area 1: the sub-detail ledgers a user may see (here: all of them)
CREATE FUNCTION fun_SubDetailGroup (@GuCode uniqueidentifier)
RETURNS TABLE
AS
RETURN (
    SELECT GSubDetailID, GDetailID, SubDetailCode, SubDetailName FROM tblSubDetailGroup
)
GO
