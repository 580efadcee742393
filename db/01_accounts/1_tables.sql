-- minimal, from area 2 lines (merge with area 1's)
-- Detail-ledger items, the detail groups an account takes at levels 4, 5 and 6, and currencies,
-- with only the columns that the voucher-line classes (SanadradData, SanadForExcelDAL,
-- ControlAsnadDAL) name.
CREATE TABLE tblSubDetailGroup (
    GSubDetailID uniqueidentifier NOT NULL PRIMARY KEY,
    GDetailID uniqueidentifier NULL,
    SubDetailCode nvarchar(50) NULL,
    SubDetailName nvarchar(200) NULL
)
GO
CREATE TABLE Coding2DetailGroup (
    Coding2DetailID int IDENTITY(1,1) NOT NULL,
    GCoding2DetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GAccID uniqueidentifier NOT NULL,
    GDetailID uniqueidentifier NOT NULL,
    LevelCode tinyint NOT NULL
)
GO
CREATE TABLE CurrencyType (
    CurrencyTypeID int IDENTITY(1,1) NOT NULL,
    GCurrencyTypeID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    CurrencyTypeName nvarchar(100) NULL
)
GO
