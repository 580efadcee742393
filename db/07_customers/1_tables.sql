-- Area 7 (customers, visitors, customer club, form settings): the tables that the area-7 DAL
-- classes name, with only the columns their SQL and mappers use.

-- FormsDAL, FormsPropertiesDAL, FormControlsPropertiesDAL, FormGridPropertiesDAL
CREATE TABLE Forms (
    FormsID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    GFormsID uniqueidentifier NOT NULL DEFAULT NEWID(),
    FormCode nvarchar(50) NULL,
    FormName nvarchar(200) NULL,
    FirstNo nvarchar(50) NULL,
    ResetCounter bit NULL,
    OperKind int NULL
)
GO
CREATE TABLE FormsProperties (
    FormsPropertiesID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    GFormsPropertiesID uniqueidentifier NOT NULL DEFAULT NEWID(),
    FormName nvarchar(200) NOT NULL,
    Text nvarchar(500) NULL,
    Width int NOT NULL,
    Height int NOT NULL,
    LanguageID int NOT NULL
)
GO
CREATE TABLE FormControlsProperties (
    FormControlsPropertiesID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ControlName nvarchar(200) NOT NULL,
    Text nvarchar(500) NULL,
    LocationLeft int NULL,
    LocationTop int NULL,
    LanguageID int NULL,
    FormsPropertiesID int NULL,
    Width int NULL,
    Height int NULL,
    ControlType nvarchar(200) NULL
)
GO
CREATE TABLE FormGridProperties (
    FormGridPropertiesID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    FormControlsPropertiesID int NOT NULL,
    ColumnName nvarchar(200) NOT NULL,
    ColumnText nvarchar(500) NULL,
    LanguageID int NOT NULL
)
GO
CREATE TABLE FormPropertyTemplates (
    TemplateID uniqueidentifier NOT NULL PRIMARY KEY,
    TemplateName nvarchar(200) NULL,
    GuCode uniqueidentifier NULL,
    NameSpaceName nvarchar(200) NULL,
    FormName nvarchar(200) NULL,
    IsDefualt bit NULL
)
GO
CREATE TABLE FormGridExProperties (
    GFormGridExPropertiesID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    TemplateID uniqueidentifier NULL,
    GridExName nvarchar(200) NOT NULL,
    ColumnName nvarchar(200) NOT NULL,
    ColumnWidth int NOT NULL,
    ColumnVisible bit NOT NULL,
    ColumnText nvarchar(500) NULL,
    ColumnPosition int NULL
)
GO

-- TblCustomerDAL, CustomerCreditDAL, CustomerKardexDAL, CustomerToMapDAL, CustomerToPersonDAL
-- (tblCustomer itself is in db/00_base/1_tables.sql)
CREATE TABLE EshterakType (
    GEshterakTypeId uniqueidentifier NOT NULL PRIMARY KEY,
    EshterakTypeCode nvarchar(20) NULL,
    EshterakTypeName nvarchar(100) NULL
)
GO
CREATE TABLE CrmIndustry (
    GCrmIndustryID uniqueidentifier NOT NULL PRIMARY KEY,
    CrmIndustryTitle nvarchar(100) NULL
)
GO
CREATE TABLE Campain (
    GCampainID uniqueidentifier NOT NULL PRIMARY KEY,
    CampainName nvarchar(100) NULL
)
GO
CREATE TABLE KnowMode (
    GKnowModeID uniqueidentifier NOT NULL PRIMARY KEY,
    KnowModeTitle nvarchar(100) NULL
)
GO
CREATE TABLE AreaGeoghrafi (
    GAreaGeoghrafiID uniqueidentifier NOT NULL PRIMARY KEY,
    AreaGeoghrafiName nvarchar(100) NULL
)
GO
CREATE TABLE Route (
    GRouteID uniqueidentifier NOT NULL PRIMARY KEY,
    RouteName nvarchar(100) NULL
)
GO
CREATE TABLE CustomerGroup (
    GCustomerGroupID uniqueidentifier NOT NULL PRIMARY KEY,
    CustomerGroupName nvarchar(100) NULL,
    GroupName nvarchar(100) NULL
)
GO
CREATE TABLE Customer2Group (
    GCustomerID uniqueidentifier NOT NULL,
    GCustomerGroupID uniqueidentifier NOT NULL
)
GO
CREATE TABLE CustomerAddress (
    GCustomerID uniqueidentifier NOT NULL PRIMARY KEY,
    Address1 nvarchar(500) NULL,
    Address2 nvarchar(500) NULL,
    Address3 nvarchar(500) NULL,
    Address4 nvarchar(500) NULL
)
GO
-- Rows of an imported spreadsheet, turned into customers by usp_CustomerExcel.
CREATE TABLE CustomerExcel (
    CustNo nvarchar(50) NULL,
    CustName nvarchar(200) NULL,
    Address nvarchar(500) NULL,
    Phone nvarchar(50) NULL,
    Mobile nvarchar(50) NULL,
    NationalID nvarchar(20) NULL,
    EconomNo nvarchar(50) NULL
)
GO
CREATE TABLE CustomertCredit (
    GCCreditID uniqueidentifier NOT NULL PRIMARY KEY,
    GCustomerID uniqueidentifier NOT NULL,
    CreditDate datetime NOT NULL,
    CashCredit money NOT NULL,
    ChkdCredit money NOT NULL,
    CreditDesc nvarchar(500) NULL,
    CreatedBy uniqueidentifier NOT NULL,
    CreatedDate datetime NOT NULL
)
GO
CREATE TABLE CustomerToMap (
    GCustomerToMapId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCustomerId uniqueidentifier NOT NULL,
    Lat nvarchar(50) NULL,
    Lng nvarchar(50) NULL
)
GO
CREATE TABLE CustomerToPerson (
    CustomerToPersonTypeID int IDENTITY(1,1) NOT NULL,
    GCustomerToPersonTypeID uniqueidentifier NOT NULL PRIMARY KEY,
    GCustomerID uniqueidentifier NOT NULL,
    PersonTypeID int NOT NULL,
    GCompanyID uniqueidentifier NULL
)
GO
-- One row per saved state of a customer: the columns of tblCustomer at that time.
CREATE TABLE CustomerKardex (
    CustomerKardexID int IDENTITY(1,1) NOT NULL,
    GCustomerKardexID uniqueidentifier NOT NULL PRIMARY KEY,
    GCustomerID uniqueidentifier NOT NULL,
    CustomerID int NULL,
    CustNo nvarchar(50) NULL,
    PreName nvarchar(50) NULL,
    CustName nvarchar(200) NULL,
    CustomerName nvarchar(200) NULL,
    BirthDate nvarchar(10) NULL,
    CustomerTypeCode tinyint NULL,
    CustomerTaxType tinyint NULL,
    CardNo nvarchar(50) NULL,
    Address nvarchar(500) NULL,
    Phone nvarchar(50) NULL,
    Phone2 nvarchar(50) NULL,
    Phone3 nvarchar(50) NULL,
    Mobile nvarchar(50) NULL,
    Mobile2 nvarchar(50) NULL,
    Mobile3 nvarchar(50) NULL,
    Mobile4 nvarchar(50) NULL,
    FaxNo nvarchar(50) NULL,
    GSubDetailID uniqueidentifier NULL,
    RegisterDate datetime NULL,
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
    SentStatusCode int NULL
)
GO

-- VizitorDAL, VizitorPursantDetailDAL, VizitorToAreaGeographyDAL, VizitorToRouteDAL,
-- Visitor2KalaDAL, VisitorToCustomerDAL
CREATE TABLE Vizitor (
    VisitorID int IDENTITY(1,1) NOT NULL,
    GVisitorID uniqueidentifier NOT NULL PRIMARY KEY,
    VizitorCode nvarchar(50) NULL,
    VizitorName nvarchar(200) NULL,
    GSubDetailID uniqueidentifier NOT NULL,
    Vasighe nvarchar(200) NULL,
    Mobile nvarchar(50) NULL,
    Fax nvarchar(50) NULL,
    Phone nvarchar(50) NULL,
    Address nvarchar(500) NULL,
    Poorsant decimal(18, 4) NULL,
    Active bit NULL
)
GO
CREATE TABLE VizitorPursantDetail (
    VizitorPursantDetailID int IDENTITY(1,1) NOT NULL,
    GVizitorPursantDetailID uniqueidentifier NOT NULL PRIMARY KEY,
    GVisitorID uniqueidentifier NOT NULL,
    StartDate nvarchar(10) NULL,
    DarsadPursant decimal(18, 4) NOT NULL
)
GO
CREATE TABLE VizitorToAreaGeography (
    VizitorToAreaGeographyID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    VisitorID int NOT NULL,
    AreaGeographyID int NOT NULL
)
GO
CREATE TABLE VizitorToRoute (
    GVizitorToRouteID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GRouteID uniqueidentifier NOT NULL,
    GVisitorID uniqueidentifier NOT NULL
)
GO
-- Goods (only the columns the visitor's goods list shows).
CREATE TABLE tblKala (
    KalaID int IDENTITY(1,1) NOT NULL,
    GKalaID uniqueidentifier NOT NULL PRIMARY KEY,
    KalaNo nvarchar(50) NULL,
    KalaName nvarchar(200) NULL,
    Vahed1 nvarchar(50) NULL,
    InvKalaTypeID int NULL,
    GroupName nvarchar(100) NULL
)
GO
CREATE TABLE Visitor2Kala (
    Visitor2KalaID int IDENTITY(1,1) NOT NULL,
    GVisitor2KalaID uniqueidentifier NOT NULL PRIMARY KEY,
    GVisitorID uniqueidentifier NOT NULL,
    GKalaID uniqueidentifier NOT NULL
)
GO
CREATE TABLE VisitorToCustomer (
    VisitorToCustomerID int IDENTITY(1,1) NOT NULL,
    GVisitorToCustomerID uniqueidentifier NOT NULL PRIMARY KEY,
    GVisitorID uniqueidentifier NOT NULL,
    GCustomerID uniqueidentifier NOT NULL
)
GO

-- LoyalKardexDAL, LoyalKalaBonusDAL, GiftKardexDAL
CREATE TABLE CustomerLoyalCard (
    CustomerLoyalCardID uniqueidentifier NOT NULL PRIMARY KEY,
    GCustomerID uniqueidentifier NOT NULL,
    LoyalCardNo nvarchar(50) NULL
)
GO
CREATE TABLE LoyalKardex (
    LoyalKardexID int IDENTITY(1,1) NOT NULL,
    GLoyalKardexID uniqueidentifier NOT NULL PRIMARY KEY,
    CustomerLoyalCardID uniqueidentifier NULL,
    GEshterakTypeId uniqueidentifier NULL,
    FinancialYear int NULL,
    FromDate nvarchar(10) NULL,
    ToDate nvarchar(10) NULL,
    CalcDate nvarchar(10) NULL,
    OperDate nvarchar(10) NULL,
    OperTime nvarchar(8) NULL,
    ExpireDate nvarchar(10) NULL,
    ExpireTime nvarchar(8) NULL,
    OperKindCode tinyint NULL,
    GOperID uniqueidentifier NULL,
    LoyalCount int NULL,
    LoyalPriceVarede money NULL,
    LoyalPriceSadere money NULL,
    WalletPriceVarede money NULL,
    WalletPriceSadere money NULL,
    TotalPrice money NULL,
    LoyalKardexStatusCode int NULL,
    KalaBonusTypeCode tinyint NULL,
    LkDesc nvarchar(500) NULL
)
GO
CREATE TABLE LoyalKalaBonus (
    LoyalKalaBonusId uniqueidentifier NOT NULL PRIMARY KEY,
    GLoyalKardexId uniqueidentifier NULL,
    GKalaId uniqueidentifier NULL,
    KalaPercent decimal(18, 2) NULL,
    KalaPrice money NULL
)
GO
CREATE TABLE CustomerGiftCard (
    CustomerGiftCardID uniqueidentifier NOT NULL PRIMARY KEY,
    GiftCardNo nvarchar(50) NULL,
    GCreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(20) NULL,
    GLastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(20) NULL
)
GO
CREATE TABLE GiftKardex (
    GiftKardexID int IDENTITY(1,1) NOT NULL,
    GGiftKardexID uniqueidentifier NOT NULL PRIMARY KEY,
    CustomerGiftCardID uniqueidentifier NULL,
    GEshterakTypeId uniqueidentifier NULL,
    OperDate nvarchar(10) NULL,
    OperTime nvarchar(8) NULL,
    ExpireDate nvarchar(10) NULL,
    ExpireTime nvarchar(8) NULL,
    OperKindCode tinyint NULL,
    GOperID uniqueidentifier NULL,
    Varede int NULL,
    Sadere int NULL,
    GiftUnitPrice money NULL
)
GO
CREATE TABLE Customer2Branch (
    GCustomerID uniqueidentifier NOT NULL,
    GBranchID uniqueidentifier NOT NULL,
    Customer2BranchID int IDENTITY(1,1) NOT NULL PRIMARY KEY
)
GO
