-- minimal definitions of other areas' objects, to be merged into their owners' definitions
-- (area 6: petty cash, treasury automation, promissory notes, card readers, budget, LC, reasons).
-- Only the columns that area 6's SQL reads or writes.

-- Area 1: detail ledger rows (tafzil); area 6's views and reports show their code and name.
CREATE TABLE tblSubDetailGroup (
    GSubDetailID uniqueidentifier NOT NULL PRIMARY KEY,
    GDetailID uniqueidentifier NULL,
    SubDetailCode nvarchar(50) NULL,
    SubDetailName nvarchar(200) NULL
)
GO
-- Area 1: currencies (TankhahCostDetail's CurrencyTypeName).
CREATE TABLE CurrencyType (
    GCurrencyTypeID uniqueidentifier NOT NULL PRIMARY KEY,
    CurrencyTypeName nvarchar(100) NULL
)
GO
-- Area 2: vouchers (the SanadNo of the voucher a petty cash sheet or treasury document made).
CREATE TABLE tblSanad (
    GSanadID uniqueidentifier NOT NULL PRIMARY KEY,
    SanadNo int NULL
)
GO
-- Area 4: cash boxes (a treasury line's TreasuryAutoTypeID points to a cash box or a bank account).
CREATE TABLE Cash (
    GCashID uniqueidentifier NOT NULL PRIMARY KEY,
    CashName nvarchar(100) NULL
)
GO
-- Area 1: the sub-detail rows a user may see (AHelper.SdtlCond and the JalnovoDpa filters).
-- Minimal form: every sub-detail; the owner adds the user-access rule.
CREATE FUNCTION fun_SubDetailGroup (@GuCode uniqueidentifier)
RETURNS TABLE
AS
RETURN (SELECT GSubDetailID, GDetailID, SubDetailCode, SubDetailName FROM tblSubDetailGroup)
GO
CREATE FUNCTION SubDetailGroup (@ParentGuCode uniqueidentifier)
RETURNS TABLE
AS
RETURN (SELECT GSubDetailID AS GSubDetailId FROM tblSubDetailGroup)
GO
