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
