-- Area 0 (base data): the stored procedures that the area-0 DAL classes call.
-- Insert procedures whose result the DAL reads as a Guid select the new row's Guid key.

-- BankDAL
CREATE PROCEDURE usp_BankInsert
    @BankName nvarchar(100),
    @ChequeImage varbinary(max) = NULL,
    @ReportFileName nvarchar(200) = NULL
AS
BEGIN
    DECLARE @GBankId uniqueidentifier
    SET @GBankId = NEWID()
    INSERT INTO Bank (GBankId, BankName, ChequeImage, ReportFileName)
    VALUES (@GBankId, @BankName, @ChequeImage, @ReportFileName)
    SELECT @GBankId AS GBankId
END
GO
CREATE PROCEDURE usp_BankSelect
    @BankId int
AS
BEGIN
    SELECT BankId, BankName, ChequeImage, ReportFileName FROM Bank WHERE BankId = @BankId
END
GO
CREATE PROCEDURE usp_BankSelectAll
AS
BEGIN
    SELECT BankId, BankName, ChequeImage, ReportFileName FROM Bank ORDER BY BankId
END
GO
CREATE PROCEDURE usp_BankDelete
    @BankId int
AS
BEGIN
    DELETE FROM Bank WHERE BankId = @BankId
END
GO

-- CitiesDAL
CREATE PROCEDURE usp_CitiesInsert
    @GProvinceID uniqueidentifier,
    @CityNameFarsi nvarchar(100),
    @CityNameLatin nvarchar(100),
    @CityTelCode nvarchar(10),
    @CountryId int,
    @GCompanyID uniqueidentifier
AS
BEGIN
    DECLARE @GCitiesID uniqueidentifier
    SET @GCitiesID = NEWID()
    INSERT INTO Cities (GCitiesID, GProvinceID, CityNameFarsi, CityNameLatin, CityTelCode, CountryId, GCompanyID)
    VALUES (@GCitiesID, @GProvinceID, @CityNameFarsi, @CityNameLatin, @CityTelCode, @CountryId, @GCompanyID)
    SELECT @GCitiesID AS GCitiesID
END
GO
CREATE PROCEDURE usp_CitiesSelect
    @GCitiesID uniqueidentifier
AS
BEGIN
    SELECT Cities.*, Province.ProvinceName
    FROM Cities LEFT OUTER JOIN Province ON Cities.GProvinceID = Province.GProvinceID
    WHERE Cities.GCitiesID = @GCitiesID
END
GO
CREATE PROCEDURE usp_CitiesSelectAll
AS
BEGIN
    SELECT Cities.*, Province.ProvinceName
    FROM Cities LEFT OUTER JOIN Province ON Cities.GProvinceID = Province.GProvinceID
    ORDER BY Cities.CityNameFarsi
END
GO
CREATE PROCEDURE usp_CitiesUpdate
    @GCitiesID uniqueidentifier,
    @ProvinceID uniqueidentifier,
    @CityNameFarsi nvarchar(100),
    @CityNameLatin nvarchar(100),
    @CityTelCode nvarchar(10)
AS
BEGIN
    UPDATE Cities SET GProvinceID = @ProvinceID, CityNameFarsi = @CityNameFarsi,
        CityNameLatin = @CityNameLatin, CityTelCode = @CityTelCode
    WHERE GCitiesID = @GCitiesID
END
GO
CREATE PROCEDURE usp_CitiesDelete
    @GCitiesID uniqueidentifier
AS
BEGIN
    DELETE FROM Cities WHERE GCitiesID = @GCitiesID
END
GO
CREATE PROCEDURE usp_CitiesDeleteByCountryID
    @GCountryID uniqueidentifier
AS
BEGIN
    DELETE FROM Cities WHERE CountryId IN (SELECT CountryId FROM Country WHERE GCountryID = @GCountryID)
END
GO

-- ProvinceDAL
CREATE PROCEDURE usp_ProvinceInsert
    @ProvinceName nvarchar(100),
    @ProvinceNameLatin nvarchar(100),
    @GCompanyID uniqueidentifier
AS
BEGIN
    DECLARE @GProvinceID uniqueidentifier
    SET @GProvinceID = NEWID()
    INSERT INTO Province (GProvinceID, ProvinceName, ProvinceNameLatin, GCompanyID)
    VALUES (@GProvinceID, @ProvinceName, @ProvinceNameLatin, @GCompanyID)
    SELECT @GProvinceID AS GProvinceID
END
GO
CREATE PROCEDURE usp_ProvinceSelect
    @GProvinceID uniqueidentifier
AS
BEGIN
    SELECT * FROM Province WHERE GProvinceID = @GProvinceID
END
GO
CREATE PROCEDURE usp_ProvinceUpdate
    @GProvinceID uniqueidentifier,
    @ProvinceName nvarchar(100),
    @ProvinceNameLatin nvarchar(100)
AS
BEGIN
    UPDATE Province SET ProvinceName = @ProvinceName, ProvinceNameLatin = @ProvinceNameLatin
    WHERE GProvinceID = @GProvinceID
END
GO
CREATE PROCEDURE usp_ProvinceDelete
    @GProvinceID uniqueidentifier
AS
BEGIN
    DELETE FROM Province WHERE GProvinceID = @GProvinceID
END
GO

-- LanguageDAL
CREATE PROCEDURE usp_LanguageInsert
    @LanguageName nvarchar(50),
    @LanguageDirection nvarchar(10)
AS
BEGIN
    DECLARE @GLanguageID uniqueidentifier
    SET @GLanguageID = NEWID()
    INSERT INTO Language (GLanguageID, LanguageName, LanguageDirection)
    VALUES (@GLanguageID, @LanguageName, @LanguageDirection)
    SELECT @GLanguageID AS GLanguageID
END
GO
CREATE PROCEDURE usp_LanguageSelect
    @LanguageID int
AS
BEGIN
    SELECT LanguageID, LanguageName, LanguageDirection FROM Language WHERE LanguageID = @LanguageID
END
GO
CREATE PROCEDURE usp_LanguageSelectAll
AS
BEGIN
    SELECT LanguageID, LanguageName, LanguageDirection FROM Language ORDER BY LanguageID
END
GO
CREATE PROCEDURE usp_LanguageUpdate
    @LanguageID int,
    @LanguageName nvarchar(50),
    @LanguageDirection nvarchar(10)
AS
BEGIN
    UPDATE Language SET LanguageName = @LanguageName, LanguageDirection = @LanguageDirection
    WHERE LanguageID = @LanguageID
END
GO
CREATE PROCEDURE usp_LanguageDelete
    @LanguageID int
AS
BEGIN
    DELETE FROM Language WHERE LanguageID = @LanguageID
END
GO

-- HolidaysDAL: a new request starts pending (HoliStatusCode 1) with an empty respond text.
CREATE PROCEDURE usp_HolidaysInsert
    @FinancialYear int,
    @HoliDate nvarchar(10),
    @HoliCode nvarchar(50),
    @HoliDesc nvarchar(500),
    @IsHoliday bit,
    @GCompanyID uniqueidentifier,
    @CreatedDate nvarchar(20),
    @GCreatedBy uniqueidentifier,
    @GuCode uniqueidentifier,
    @FromTime nvarchar(10),
    @ToTime nvarchar(10)
AS
BEGIN
    DECLARE @HolidaysID uniqueidentifier
    SET @HolidaysID = NEWID()
    INSERT INTO Holidays (HolidaysID, FinancialYear, HoliDate, HoliCode, HoliDesc, IsHoliday, GCompanyID, CreatedDate,
        GCreatedBy, GuCode, FromTime, ToTime, HoliStatusCode, HoliRespond)
    VALUES (@HolidaysID, @FinancialYear, @HoliDate, @HoliCode, @HoliDesc, @IsHoliday, @GCompanyID, @CreatedDate,
        @GCreatedBy, @GuCode, @FromTime, @ToTime, 1, N'')
    SELECT @HolidaysID AS HolidaysID
END
GO
CREATE PROCEDURE usp_HolidaysUpdate
    @HolidaysID uniqueidentifier,
    @FromTime nvarchar(10),
    @GuCode uniqueidentifier,
    @HoliCode nvarchar(50),
    @HoliDate nvarchar(10),
    @HoliDesc nvarchar(500),
    @IsHoliday bit,
    @ToTime nvarchar(10)
AS
BEGIN
    UPDATE Holidays SET FromTime = @FromTime, GuCode = @GuCode, HoliCode = @HoliCode, HoliDate = @HoliDate,
        HoliDesc = @HoliDesc, IsHoliday = @IsHoliday, ToTime = @ToTime
    WHERE HolidaysID = @HolidaysID
END
GO
CREATE PROCEDURE usp_HolidaysDelete
    @HolidaysID uniqueidentifier
AS
BEGIN
    DELETE FROM Holidays WHERE HolidaysID = @HolidaysID
END
GO

-- ContactUsDAL (the procedure names are spelled "Contantus" in the DAL).
-- An empty key from the caller gets a new one.
CREATE PROCEDURE usp_ContantusInsert
    @GContactusID uniqueidentifier,
    @CompanyName nvarchar(200),
    @ManagerName nvarchar(100),
    @ManagerMobile nvarchar(20),
    @CompanyPhone nvarchar(20),
    @Registerby nvarchar(100),
    @RegisterDate nvarchar(20)
AS
BEGIN
    IF @GContactusID IS NULL OR @GContactusID = '00000000-0000-0000-0000-000000000000'
        SET @GContactusID = NEWID()
    INSERT INTO ContactUs (GContactusID, CompanyName, ManagerName, ManagerMobile, CompanyPhone, Registerby, RegisterDate)
    VALUES (@GContactusID, @CompanyName, @ManagerName, @ManagerMobile, @CompanyPhone, @Registerby, @RegisterDate)
    SELECT @GContactusID AS GContactusID
END
GO
CREATE PROCEDURE usp_ContantusSelect
    @GContactusID uniqueidentifier
AS
BEGIN
    SELECT * FROM ContactUs WHERE GContactusID = @GContactusID
END
GO

-- Lookup lists
CREATE PROCEDURE usp_KalaBonusTypeSelectAll
AS
BEGIN
    SELECT KalaBonusTypeCode, KalaBonusTypeName FROM KalaBonusType ORDER BY KalaBonusTypeCode
END
GO
CREATE PROCEDURE usp_LoyalKardexStatusSelectAll
AS
BEGIN
    SELECT LoyalKardexStatusCode, LoyalKardexStatusName FROM LoyalKardexStatus ORDER BY LoyalKardexStatusCode
END
GO
CREATE PROCEDURE usp_TreasuryAutoTypeSelectAll
AS
BEGIN
    SELECT TreasuryAutoTypeCode, TreasuryAutoTypeName FROM TreasuryAutoType ORDER BY TreasuryAutoTypeCode
END
GO
CREATE PROCEDURE usp_CenterBaseTypeSelectAll
AS
BEGIN
    SELECT CenterBaseTypeCode, CenterBaseTypeTitle FROM CenterBaseType ORDER BY CenterBaseTypeCode
END
GO
CREATE PROCEDURE usp_RequestPardakhtStatusSelectAll
AS
BEGIN
    SELECT RequestPardakhtStatusCode, RequestPardakhtStatusName FROM RequestPardakhtStatus ORDER BY RequestPardakhtStatusCode
END
GO
CREATE PROCEDURE usp_GroupTypeSelectAll
    @SystemTypeCode int
AS
BEGIN
    SELECT GroupTypeCode, GroupTypeName, SystemTypeCode FROM GroupType
    WHERE SystemTypeCode = @SystemTypeCode ORDER BY GroupTypeCode
END
GO
