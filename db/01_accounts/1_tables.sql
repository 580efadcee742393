-- Area 1 (chart of accounts, detail ledgers, users, currencies, settings): the tables that the
-- area-1 DAL classes name. Each developer appends a section headed by the classes it serves.

-- ===== AccountCodeData, TblCodingAccountingDAL, AccountsDAL =====
-- (tblCoding, TUA_User and TUA_ChildUser are written in db/00_base/1_tables.sql.)

-- An account's detail groups, one link per level (LevelCode 4, 5, 6 ...).
CREATE TABLE Coding2DetailGroup (
    Coding2DetailID int IDENTITY(1,1) NOT NULL,
    GCoding2DetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GAccID uniqueidentifier NULL,
    GDetailID uniqueidentifier NOT NULL,
    LevelCode tinyint NOT NULL
)
GO
-- Lookup of tblCoding.TempKind (temporary, permanent, memo account).
CREATE TABLE TempKind (
    Code nvarchar(1) NOT NULL PRIMARY KEY,
    Title nvarchar(50) NULL
)
GO
-- Lookup of tblCoding.CredKind (debit, credit or either nature).
CREATE TABLE CredKind (
    Code nvarchar(1) NOT NULL PRIMARY KEY,
    Title nvarchar(50) NULL
)
GO
-- The account kinds that the program offers for a new account (AccountCodeData.GetListAccountCodeKind).
CREATE TABLE tblConstCode (
    AccCode nvarchar(50) NOT NULL PRIMARY KEY,
    AccName nvarchar(200) NULL,
    AccKind tinyint NOT NULL
)
GO
-- Sale elements (tax, discount, freight ...) with their accounts; IsVat marks the VAT ones.
CREATE TABLE SaleElement (
    GSaleElementID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GAccID uniqueidentifier NULL,
    GSubDetailID4 uniqueidentifier NULL,
    IsVat bit NOT NULL DEFAULT 0
)
GO
-- Bank accounts (and cards) of a detail entry (AccountsDAL).
CREATE TABLE Accounts (
    AccountsId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GSubDetailId uniqueidentifier NOT NULL,
    AccountName nvarchar(200) NULL,
    OwnerName nvarchar(200) NULL,
    ShebaNo nvarchar(50) NULL,
    AccountNo nvarchar(50) NULL,
    CardNo nvarchar(50) NULL,
    Active bit NOT NULL DEFAULT 1,
    ADefualt bit NOT NULL DEFAULT 0,
    MeliCode nvarchar(20) NULL,
    Mobile nvarchar(20) NULL,
    Phone nvarchar(50) NULL,
    PostCode nvarchar(20) NULL,
    SabtNo nvarchar(50) NULL,
    Address nvarchar(500) NULL,
    EqtesadNo nvarchar(50) NULL
)
GO
-- MERGE NOTE: the four tables below belong to the other area-1 classes (SubDetailGroupDAL,
-- Coding2CurrencyTypeDAL, FormsToTblCodingDAL, the sync of DetailGroupData/SubDetailGroupDAL);
-- only the columns that AccountCodeData and AccountsDAL name are written here, so that their
-- jobs run. Keep the owner's definition (adding these columns to it) and drop these.
CREATE TABLE tblSubDetailGroup (
    GSubDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GDetailID uniqueidentifier NULL,
    SubDetailCode nvarchar(50) NULL,
    SubDetailName nvarchar(200) NULL
)
GO
CREATE TABLE Coding2CurrencyType (
    GCoding2CurrencyTypeID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GAccID uniqueidentifier NULL
)
GO
CREATE TABLE FormsToTblCoding (
    GFormsToTblCodingID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    FormsID tinyint NOT NULL,
    GAccID uniqueidentifier NOT NULL
)
GO
CREATE TABLE SyncLastUpdate (
    GOperId uniqueidentifier NOT NULL PRIMARY KEY,
    LastUpdatedDate datetime NULL
)
GO
