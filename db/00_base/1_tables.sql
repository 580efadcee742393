-- Area 0 (base data): the tables that the area-0 DAL classes name, with only the columns
-- their SQL and mappers use. Tables that other areas own (TUA_User, TUA_ChildUser, Tua_Menu,
-- tblAccountNo, tblCoding, tblDetailGroup, tblCustomer, tblGlobalValue, Company) are written
-- here minimally and extended in place by those areas.

CREATE TABLE Bank (
    BankId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    GBankId uniqueidentifier NOT NULL DEFAULT NEWID(),
    BankName nvarchar(100) NULL,
    ChequeImage varbinary(max) NULL,
    ReportFileName nvarchar(200) NULL
)
GO
CREATE TABLE tblAccountNo (
    AccountId int IDENTITY(1,1) NOT NULL,
    GAccountId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    BankTypeId int NULL,
    GAccSubDetailID4 uniqueidentifier NULL,
    GAccSubDetailID5 uniqueidentifier NULL,
    GAccSubDetailID6 uniqueidentifier NULL,
    GDarjSubDetailID4 uniqueidentifier NULL,
    GDarjSubDetailID5 uniqueidentifier NULL,
    GDarjSubDetailID6 uniqueidentifier NULL,
    AccountName nvarchar(200) NULL,
    AccountNo nvarchar(50) NULL,
    Description nvarchar(500) NULL,
    GAccID uniqueidentifier NULL,
    GBankID uniqueidentifier NULL,
    GBankSubDetailID4 uniqueidentifier NULL,
    GBankSubDetailID5 uniqueidentifier NULL,
    GBankSubDetailID6 uniqueidentifier NULL,
    AccFirstPrice decimal(18, 0) NULL,
    AccPrice int NULL,
    GDarjID uniqueidentifier NULL,
    YearMonth bit NULL,
    Ask56 bit NULL,
    IsActive bit NULL DEFAULT 1,
    GCompanyID uniqueidentifier NULL
)
GO
CREATE TABLE Country (
    CountryId int NOT NULL PRIMARY KEY,
    GCountryID uniqueidentifier NOT NULL DEFAULT NEWID()
)
GO
CREATE TABLE Province (
    ProvinceID int IDENTITY(1,1) NOT NULL,
    GProvinceID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    ProvinceName nvarchar(100) NULL,
    ProvinceNameLatin nvarchar(100) NULL,
    GCompanyID uniqueidentifier NULL
)
GO
CREATE TABLE Cities (
    CitiesID int IDENTITY(1,1) NOT NULL,
    GCitiesID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GProvinceID uniqueidentifier NOT NULL,
    CityNameFarsi nvarchar(100) NULL,
    CityNameLatin nvarchar(100) NULL,
    CityTelCode nvarchar(10) NULL,
    CountryId int NULL,
    GCompanyID uniqueidentifier NULL
)
GO
CREATE TABLE Language (
    LanguageID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    GLanguageID uniqueidentifier NOT NULL DEFAULT NEWID(),
    LanguageName nvarchar(50) NULL,
    LanguageDirection nvarchar(10) NULL
)
GO
CREATE TABLE TUA_User (
    GuCode uniqueidentifier NOT NULL PRIMARY KEY,
    uName nvarchar(100) NULL,
    uID int NULL,
    uPW nvarchar(100) NULL,
    uTitle nvarchar(100) NULL,
    uActive bit NULL,
    uDate nvarchar(10) NULL,
    isAdmin bit NULL,
    PerSheet nvarchar(50) NULL,
    HasMessage bit NULL,
    MessageKind nvarchar(50) NULL,
    AlarmTypeCode nvarchar(50) NULL,
    EmailAddress nvarchar(200) NULL,
    EmailPass nvarchar(100) NULL
)
GO
CREATE TABLE TUA_ChildUser (
    ParentGuCode uniqueidentifier NOT NULL,
    GuCode uniqueidentifier NOT NULL,
    CanView bit NULL,
    CanEdit bit NULL,
    CanDelete bit NULL,
    PRIMARY KEY (ParentGuCode, GuCode)
)
GO
CREATE TABLE Tua_Menu (
    mCode nvarchar(100) NOT NULL PRIMARY KEY,
    mTitle nvarchar(200) NULL
)
GO
CREATE TABLE HoliStatus (
    HoliStatusCode int NOT NULL PRIMARY KEY,
    HoliStatusTitle nvarchar(50) NULL
)
GO
CREATE TABLE Holidays (
    HolidaysID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    FinancialYear int NOT NULL,
    HoliDate nvarchar(10) NULL,
    HoliDesc nvarchar(500) NULL,
    HoliCode nvarchar(50) NULL,
    IsHoliday bit NULL,
    GCreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(20) NULL,
    GCompanyID uniqueidentifier NULL,
    FromTime nvarchar(10) NULL,
    ToTime nvarchar(10) NULL,
    GuCode uniqueidentifier NULL,
    HoliStatusCode int NULL,
    HoliRespond nvarchar(500) NULL
)
GO
CREATE TABLE CalendarEvents (
    CalendarEventsId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    CDay int NOT NULL,
    CMonthCode int NOT NULL,
    EventTypeCode int NOT NULL,
    IsHoliday bit NOT NULL,
    EventDesc nvarchar(200) NULL
)
GO
CREATE TABLE ContactUs (
    GContactusID uniqueidentifier NOT NULL PRIMARY KEY,
    CompanyName nvarchar(200) NULL,
    ManagerName nvarchar(100) NULL,
    ManagerMobile nvarchar(20) NULL,
    CompanyPhone nvarchar(20) NULL,
    Registerby nvarchar(100) NULL,
    RegisterDate nvarchar(20) NULL
)
GO
CREATE TABLE WorkHistory (
    WorkId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    FormTag nvarchar(100) NULL,
    GuCode uniqueidentifier NULL,
    WorkDate datetime NULL,
    WorkDesc nvarchar(max) NULL
)
GO
CREATE TABLE tblCoding (
    GAccID uniqueidentifier NOT NULL PRIMARY KEY,
    AccCode nvarchar(50) NULL,
    AccID int IDENTITY(1,1) NOT NULL,
    AccName nvarchar(200) NULL,
    Credit decimal(18, 0) NULL,
    TempKind nvarchar(1) NULL,
    CredKind nvarchar(1) NULL,
    AccKind tinyint NULL,
    GParentID uniqueidentifier NULL,
    AccLevel nvarchar(1) NULL,
    Status nvarchar(1) NULL,
    GCompanyID uniqueidentifier NULL,
    TaraznameId int NULL,
    UseBabat bit NULL,
    UseMaliat bit NULL,
    IsOffline bit NOT NULL DEFAULT 0,
    ParentID int NULL,
    DetailID int NULL,
    GDetailID uniqueidentifier NULL,
    FormsID tinyint NULL
)
GO
CREATE TABLE tblDetailGroup (
    GDetailID uniqueidentifier NOT NULL PRIMARY KEY,
    DetailName nvarchar(100) NULL,
    DetailID int IDENTITY(1,1) NOT NULL,
    MinSubDetailCode nvarchar(20) NULL,
    MaxSubDetailCode nvarchar(20) NULL,
    Description nvarchar(500) NULL,
    GroupTypeCode int NULL,
    GCompanyID uniqueidentifier NULL
)
GO
CREATE TABLE tblCustomer (
    GCustomerId uniqueidentifier NOT NULL PRIMARY KEY,
    CustNo nvarchar(50) NULL,
    CustName nvarchar(200) NULL,
    GSubDetailID uniqueidentifier NULL,
    Address nvarchar(500) NULL,
    Phone nvarchar(50) NULL,
    Mobile nvarchar(50) NULL,
    CustID int IDENTITY(1,1) NOT NULL,
    PreName nvarchar(50) NULL,
    CustomerName nvarchar(200) NULL,
    BirthDate nvarchar(10) NULL,
    CustomerTypeCode tinyint NULL,
    CustomerTaxType tinyint NULL,
    CardNo nvarchar(50) NULL,
    Phone2 nvarchar(50) NULL,
    Phone3 nvarchar(50) NULL,
    Mobile2 nvarchar(50) NULL,
    Mobile3 nvarchar(50) NULL,
    Mobile4 nvarchar(50) NULL,
    FaxNo nvarchar(50) NULL,
    RegisterDate datetime NULL DEFAULT GETDATE(),
    Status nvarchar(10) NULL,
    SaleStatus tinyint NULL,
    EshterakNo nvarchar(50) NULL,
    Credit money NULL,
    Debit money NULL,
    CompanyName nvarchar(200) NULL,
    EconomNo nvarchar(50) NULL,
    RegistNo nvarchar(50) NULL,
    PostCode nvarchar(20) NULL,
    GProvinceID uniqueidentifier NULL,
    GCityID uniqueidentifier NULL,
    GEshterakTypeID uniqueidentifier NULL,
    Email nvarchar(100) NULL,
    WebSite nvarchar(100) NULL,
    CustDesc nvarchar(500) NULL,
    CityTelCode nvarchar(10) NULL,
    CreditChkd money NULL,
    Semat nvarchar(100) NULL,
    UserCount int NULL,
    CallStatus tinyint NULL,
    Ranking tinyint NULL,
    CallWithEmailSend bit NULL,
    CallWithTel bit NULL,
    CallWithFax bit NULL,
    CallWithLetter bit NULL,
    GCrmIndustryID uniqueidentifier NULL,
    CustTypeCode tinyint NULL,
    CreatedBy nvarchar(50) NULL,
    CreatedDate nvarchar(20) NULL,
    LastUpdatedBy nvarchar(50) NULL,
    LastUpdatedDate nvarchar(20) NULL,
    GKnowModeID uniqueidentifier NULL,
    GCampainID uniqueidentifier NULL,
    uID nvarchar(50) NULL,
    NationalID nvarchar(20) NULL,
    GCompanyID uniqueidentifier NULL,
    GAreaGeoghrafiID uniqueidentifier NULL,
    GRouteID uniqueidentifier NULL,
    VisitPriod int NULL,
    SentStatusCode int NULL,
    DeletedBy uniqueidentifier NULL,
    DeletedDate nvarchar(10) NULL
)
GO
CREATE TABLE tblOrganDesc (
    OrganID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    GOrganID uniqueidentifier NULL DEFAULT NEWID(),
    LenGroup int NULL,
    LenKol int NULL,
    LenMoein int NULL,
    LenJoz int NULL,
    OrganName nvarchar(200) NULL,
    Phone nvarchar(50) NULL,
    Fax nvarchar(50) NULL,
    Address nvarchar(500) NULL,
    DaryaftAccId int NULL,
    PardakhtAccId int NULL,
    GYearMonthDetailID uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL,
    CompStaf nvarchar(200) NULL,
    GEntezamAccID uniqueidentifier NULL,
    GBenefitAccID uniqueidentifier NULL,
    GResponseAccID uniqueidentifier NULL,
    PrintWaterMark bit NULL,
    DesignOnlyAdmin bit NULL,
    GTaxID uniqueidentifier NULL,
    GAvarezID uniqueidentifier NULL,
    EconomNo nvarchar(50) NULL,
    MeliNo nvarchar(50) NULL,
    RegisterNo nvarchar(50) NULL,
    ProvinceName nvarchar(100) NULL,
    CityName nvarchar(100) NULL,
    PostCode nvarchar(20) NULL,
    SanadInject bit NULL,
    InternalControlSaleId uniqueidentifier NULL,
    InternalControlBuyId uniqueidentifier NULL,
    UserMenuStatus int NULL,
    CustomerMobile bit NULL,
    ForceDaryaftPrice bit NULL,
    GCustomerID uniqueidentifier NULL,
    ReportYear bit NULL
)
GO
CREATE TABLE Company (
    GCompanyID uniqueidentifier NOT NULL PRIMARY KEY,
    CompName nvarchar(200) NULL,
    CompTel nvarchar(50) NULL,
    CompAddress nvarchar(500) NULL,
    CompFax nvarchar(50) NULL,
    CompStaf nvarchar(200) NULL,
    CompanyID int NULL
)
GO
CREATE TABLE tblGlobalValue (
    FinancialYear int NULL,
    AccYear int NULL,
    GFirstSanadID uniqueidentifier NULL,
    CheckMahiat bit NULL,
    GVATAccID uniqueidentifier NULL,
    GVATSubDetailID4 uniqueidentifier NULL,
    GAvarezAccID uniqueidentifier NULL,
    GAvarezSubDetailID4 uniqueidentifier NULL,
    GMDaryaftAccCodeID uniqueidentifier NULL,
    GMPardakhtAccCodeID uniqueidentifier NULL,
    GCloseTempSanadID uniqueidentifier NULL,
    GCloseYearSanadID uniqueidentifier NULL
)
GO
CREATE TABLE ArticleType (
    ArticleTypeCode int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ArticleTypeName nvarchar(100) NULL
)
GO
CREATE TABLE PersonType (
    PersonTypeID int NOT NULL PRIMARY KEY,
    PersonTypeTitle nvarchar(50) NULL
)
GO
CREATE TABLE CostKind (
    CostKindID int NOT NULL PRIMARY KEY,
    CostKindTitle nvarchar(50) NULL
)
GO
CREATE TABLE KalaBonusType (
    KalaBonusTypeCode tinyint NOT NULL PRIMARY KEY,
    KalaBonusTypeName nvarchar(50) NULL
)
GO
CREATE TABLE LoyalKardexStatus (
    LoyalKardexStatusCode int NOT NULL PRIMARY KEY,
    LoyalKardexStatusName nvarchar(50) NULL
)
GO
CREATE TABLE TreasuryAutoType (
    TreasuryAutoTypeCode tinyint NOT NULL PRIMARY KEY,
    TreasuryAutoTypeName nvarchar(50) NULL
)
GO
CREATE TABLE CenterBaseType (
    CenterBaseTypeCode tinyint NOT NULL PRIMARY KEY,
    CenterBaseTypeTitle nvarchar(50) NOT NULL
)
GO
CREATE TABLE RequestPardakhtStatus (
    RequestPardakhtStatusCode tinyint NOT NULL PRIMARY KEY,
    RequestPardakhtStatusName nvarchar(50) NULL
)
GO
CREATE TABLE SharingBase (
    SharingBaseCode tinyint NOT NULL PRIMARY KEY,
    SharingBaseTitle nvarchar(50) NULL,
    GCompanyID uniqueidentifier NULL
)
GO
CREATE TABLE GroupType (
    GroupTypeCode int NOT NULL PRIMARY KEY,
    GroupTypeName nvarchar(50) NULL,
    SystemTypeCode int NULL
)
GO
