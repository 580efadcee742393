-- Area 1 (currencies and settings): Coding2CurrencyTypeDAL, CurrencyTypeDAL, CurrencyPriceDAL,
-- FormsToTblCodingDAL, BitSettingDAL, TblConstantDAL, EmpParamDAL.

CREATE TABLE CurrencyType (
    CurrencyTypeID int IDENTITY(1,1) NOT NULL,
    GCurrencyTypeID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    CurrencyTypeName nvarchar(100) NULL,
    CurrencyTypeEName nvarchar(100) NULL,
    GCompanyID uniqueidentifier NULL
)
GO
-- EffectiveDate is a solar date as text (yyyy/mm/dd), compared as text.
CREATE TABLE CurrencyPrice (
    CurrencyPriceID int IDENTITY(1,1) NOT NULL,
    GCurrencyPriceID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCurrencyTypeID uniqueidentifier NOT NULL,
    EffectiveDate nvarchar(10) NOT NULL,
    Price decimal(18, 4) NOT NULL,
    GCompanyID uniqueidentifier NULL
)
GO
CREATE TABLE Coding2CurrencyType (
    Coding2CurrencyTypelID int IDENTITY(1,1) NOT NULL,
    GCoding2CurrencyTypelID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GAccID uniqueidentifier NOT NULL,
    GCurrencyTypeID uniqueidentifier NOT NULL,
    GCompanyID uniqueidentifier NULL
)
GO
-- Forms belongs to area 7 (FormsDAL); written here with only the columns View_FormsToTblCoding
-- and FormsToTblCodingDAL name, until area 7 defines it.
CREATE TABLE Forms (
    FormsID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    FormName nvarchar(200) NULL
)
GO
CREATE TABLE FormsToTblCoding (
    FormsToTblCodingID int IDENTITY(1,1) NOT NULL,
    GFormsToTblCodingID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    FormsID int NOT NULL,
    GAccID uniqueidentifier NOT NULL,
    Description nvarchar(500) NULL
)
GO
-- tblSubDetailGroup belongs to the detail ledgers (SubDetailGroupDAL); written here with only
-- the columns the BitSetting procedures read, until that section defines it.
CREATE TABLE tblSubDetailGroup (
    GSubDetailID uniqueidentifier NOT NULL PRIMARY KEY,
    SubDetailCode nvarchar(50) NULL,
    SubDetailName nvarchar(200) NULL,
    GDetailID uniqueidentifier NULL
)
GO
-- Default accounts and switches of the treasury forms; a NULL Guid means "not chosen".
CREATE TABLE BitSetting (
    BitSettingId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    CashGAccID uniqueidentifier NULL,
    CashGAccDarID uniqueidentifier NULL,
    CashGAccVakhId uniqueidentifier NULL,
    BankGAccID uniqueidentifier NULL,
    BankGBankID uniqueidentifier NULL,
    BankGDarjID uniqueidentifier NULL,
    InvGAccID uniqueidentifier NULL,
    InvGKasrAccID uniqueidentifier NULL,
    InvGroupID uniqueidentifier NULL,
    TankhahGAccID uniqueidentifier NULL,
    DaryaftGAccID uniqueidentifier NULL,
    PardakhtGAccID uniqueidentifier NULL,
    SubDetail4 int NULL,
    GSubDetailID4 uniqueidentifier NULL,
    SubDetail5 int NULL,
    GSubDetailID5 uniqueidentifier NULL,
    SaveFactorWithoutClub int NULL,
    SaveCustomerWithoutClub int NULL,
    SaveFactorOnly int NULL,
    IsOffline bit NULL,
    IsConnectWinCoin bit NULL
)
GO
CREATE TABLE tblConstant (
    cID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    GcID uniqueidentifier NOT NULL DEFAULT NEWID(),
    genno nvarchar(50) NULL,
    workno nvarchar(50) NULL,
    workname nvarchar(200) NULL,
    bossname nvarchar(100) NULL,
    addr nvarchar(500) NULL,
    actkind nvarchar(200) NULL,
    taxfield nvarchar(100) NULL,
    city nvarchar(100) NULL,
    gendate nvarchar(10) NULL,
    genplace nvarchar(100) NULL,
    tel nvarchar(50) NULL,
    GCompanyID uniqueidentifier NULL
)
GO
CREATE TABLE tblEmpParam (
    code tinyint NOT NULL PRIMARY KEY,
    GEmpParamID uniqueidentifier NOT NULL DEFAULT NEWID(),
    name nvarchar(100) NULL,
    bime decimal(18, 4) NULL,
    maliat decimal(18, 4) NULL,
    md_dar decimal(18, 4) NULL,
    saati decimal(18, 4) NULL,
    kargar decimal(18, 4) NULL,
    karfar decimal(18, 4) NULL,
    bikary decimal(18, 4) NULL,
    maxbime decimal(18, 4) NULL,
    f_bime nvarchar(500) NULL,
    f_nonbime nvarchar(500) NULL,
    moafiat decimal(18, 4) NULL
)
GO
