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
    SanadNo int NULL,
    FinancialYear int NULL,
    SanadDate nvarchar(10) NULL
)
GO
-- Area 2: voucher lines (BoudjectDAL's balances and turnovers).
CREATE TABLE tblSanadrad (
    GSanadradID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GSanadID uniqueidentifier NOT NULL,
    GAccID uniqueidentifier NULL,
    GSubDetailID uniqueidentifier NULL,
    GSubDetailID5 uniqueidentifier NULL,
    GSubDetailID6 uniqueidentifier NULL,
    Debit decimal(18, 2) NOT NULL DEFAULT 0,
    Credit decimal(18, 2) NOT NULL DEFAULT 0
)
GO
-- Area 5: cheques received, their transfers, and cheques issued (BoudjectDAL's cheque lists).
CREATE TABLE tblChkd (
    GChkdID uniqueidentifier NOT NULL PRIMARY KEY,
    CheckNo nvarchar(50) NULL,
    SarDate nvarchar(10) NULL,
    CheckPrice decimal(18, 2) NULL,
    CheckStatus nvarchar(2) NULL,
    GSubDetailId_Dar uniqueidentifier NULL
)
GO
CREATE TABLE tblTransChkd (
    GTransChkdID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GChkdID uniqueidentifier NOT NULL,
    OperKind tinyint NULL,
    GBankId uniqueidentifier NULL
)
GO
CREATE TABLE tblCheckDetail (
    GCheckDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    CheckSerial bigint NULL,
    CheckDate nvarchar(10) NULL,
    CheckPrice decimal(18, 2) NULL,
    CheckStatus nvarchar(2) NULL,
    GAccountId uniqueidentifier NULL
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
-- Area 7: forms (the form a reason's posting rule belongs to).
CREATE TABLE Forms (
    GFormsID uniqueidentifier NOT NULL PRIMARY KEY,
    FormCode nvarchar(50) NULL,
    FormName nvarchar(200) NULL
)
GO
