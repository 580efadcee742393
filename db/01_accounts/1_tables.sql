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
CREATE TABLE FormsToTblCoding (
    FormsToTblCodingID int IDENTITY(1,1) NOT NULL,
    GFormsToTblCodingID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    FormsID int NOT NULL,
    GAccID uniqueidentifier NOT NULL,
    Description nvarchar(500) NULL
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

-- ===== DetailGroupData, SubDetailGroupDAL, CenterBaseDAL, ProjectInfoDAL and the user-access
-- functions (tblDetailGroup itself is in db/00_base) =====

-- Sub-details (detail ledgers) of a detail group. Status '1' is an active sub-detail.
CREATE TABLE tblSubDetailGroup (
    SubDetailID int IDENTITY(1,1) NOT NULL,
    GSubDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GDetailID uniqueidentifier NULL,
    SubDetailName nvarchar(200) NULL,
    Description nvarchar(500) NULL,
    Status nvarchar(1) NULL,
    SubDetailCode nvarchar(20) NULL,
    CostKindID int NULL,
    GCompanyID uniqueidentifier NULL,
    LastTicDate datetime NULL,
    GCostKindID uniqueidentifier NULL
)
GO
-- The detail groups that a user who is not an admin may see (fun_DetailGroup).
CREATE TABLE TUA_UserDetailGroup (
    GuCode uniqueidentifier NOT NULL,
    GDetailID uniqueidentifier NOT NULL,
    PRIMARY KEY (GuCode, GDetailID)
)
GO
-- Cost centers; each is also a sub-detail (GSubDetailID).
CREATE TABLE tblCenterBase (
    cbID int IDENTITY(1,1) NOT NULL,
    GcbID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    cbCode nvarchar(20) NULL,
    cbName nvarchar(200) NULL,
    cbDesc nvarchar(500) NULL,
    CenterBaseTypeCode tinyint NULL,
    OverheadRate decimal(18, 4) NULL,
    GroundLevel decimal(18, 4) NULL,
    Power int NULL,
    SharingBaseCode tinyint NOT NULL,
    GSubDetailID uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL,
    OverheadPercent decimal(18, 4) NULL
)
GO
-- Projects; each is also a sub-detail (GSubDetailID). Dates are Persian yyyy/MM/dd text.
CREATE TABLE ProjectInfo (
    ProjectInfoID int IDENTITY(1,1) NOT NULL,
    GProjectInfoID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    ProjectInfoCode nvarchar(20) NULL,
    ProjectInfoName nvarchar(200) NULL,
    GSubDetailID uniqueidentifier NULL,
    KarfarmaName nvarchar(200) NULL,
    NazerTarh nvarchar(200) NULL,
    Moshaver nvarchar(200) NULL,
    FromDate nvarchar(10) NULL,
    ToDate nvarchar(10) NULL,
    ProjectPrice money NULL,
    GharardadNo nvarchar(50) NULL,
    pDescription nvarchar(500) NULL,
    GCompanyID uniqueidentifier NULL
)
GO
-- Sub-details whose balance nature (debit/credit) is checked.
CREATE TABLE Mahiat (
    MahiatId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    GSubdetailId uniqueidentifier NOT NULL
)
GO
-- Ids of rows changed at a moment, read by the sync methods (GOperId: the changed row's key).
CREATE TABLE SyncLastUpdate (
    GOperId uniqueidentifier NOT NULL,
    LastUpdatedDate datetime NOT NULL
)
GO
-- Cost allocation orders of a fiscal period and their centers (CenterBaseDAL).
CREATE TABLE ABCTashimOrderMaster (
    GTashimOrderMasterID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GDoreMaliID uniqueidentifier NULL
)
GO
CREATE TABLE ABCTashimOrderDetail (
    GTashimOrderMasterID uniqueidentifier NOT NULL,
    GcbID uniqueidentifier NULL
)
GO

CREATE TABLE FOKalaOrder (
    GSubDetailID uniqueidentifier NULL
)
GO
CREATE TABLE tblChange (
    GSubDetailID5 uniqueidentifier NULL,
    GSubDetailID6 uniqueidentifier NULL
)
GO
CREATE TABLE PreFactorMaster (
    GPreFactorMasterID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    PreFactorNo nvarchar(20) NULL,
    GCustomerID uniqueidentifier NULL,
    IsPersonal bit NULL
)
GO
CREATE TABLE SaleRequestMaster (
    GSaleRequestMasterID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    SaleRequestNo nvarchar(20) NULL,
    GCustomerID uniqueidentifier NULL,
    IsPersonal bit NULL
)
GO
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
CREATE TABLE SaleFactorGhest (
    GSaleFactorGhestID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GSaleFactorMasterID uniqueidentifier NULL,
    GDaryaftID uniqueidentifier NULL,
    PayPrice money NULL
)
GO
