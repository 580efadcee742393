-- Area 1 (chart of accounts, detail ledgers, users, currencies, settings): the stored procedures
-- that the area-1 DAL classes call. Each developer appends a section headed by its classes.

-- ===== AccountsDAL =====
-- An account row with its detail entry's code and name, as AccountsDAL's mapper reads it.
CREATE PROCEDURE usp_AccountsInsert
    @GSubDetailId uniqueidentifier,
    @AccountName nvarchar(200),
    @OwnerName nvarchar(200),
    @ShebaNo nvarchar(50),
    @AccountNo nvarchar(50),
    @CardNo nvarchar(50),
    @Active bit,
    @ADefualt bit,
    @Address nvarchar(500),
    @EqtesadNo nvarchar(50),
    @MeliCode nvarchar(20),
    @Mobile nvarchar(20),
    @SabtNo nvarchar(50),
    @Phone nvarchar(50),
    @PostCode nvarchar(20)
AS
BEGIN
    DECLARE @AccountsId uniqueidentifier
    SET @AccountsId = NEWID()
    INSERT INTO Accounts (AccountsId, GSubDetailId, AccountName, OwnerName, ShebaNo, AccountNo, CardNo, Active, ADefualt,
        [Address], EqtesadNo, MeliCode, Mobile, SabtNo, Phone, PostCode)
    VALUES (@AccountsId, @GSubDetailId, @AccountName, @OwnerName, @ShebaNo, @AccountNo, @CardNo, @Active, @ADefualt,
        @Address, @EqtesadNo, @MeliCode, @Mobile, @SabtNo, @Phone, @PostCode)
    SELECT @AccountsId AS AccountsId
END
GO
CREATE PROCEDURE usp_AccountsSelect
    @AccountsId uniqueidentifier
AS
BEGIN
    SELECT Acc.*, Sdtl.SubDetailCode, Sdtl.SubDetailName
    FROM Accounts AS Acc LEFT OUTER JOIN tblSubDetailGroup AS Sdtl ON Acc.GSubDetailId = Sdtl.GSubDetailID
    WHERE Acc.AccountsId = @AccountsId
END
GO
-- The default account of a detail entry: an active account marked ADefualt.
CREATE PROCEDURE usp_AccountsSelectDefualt
    @GSubDetailId uniqueidentifier
AS
BEGIN
    SELECT Acc.*, Sdtl.SubDetailCode, Sdtl.SubDetailName
    FROM Accounts AS Acc LEFT OUTER JOIN tblSubDetailGroup AS Sdtl ON Acc.GSubDetailId = Sdtl.GSubDetailID
    WHERE Acc.GSubDetailId = @GSubDetailId AND Acc.ADefualt = 1 AND Acc.Active = 1
END
GO
CREATE PROCEDURE usp_AccountsSelectAll
AS
BEGIN
    SELECT Acc.*, Sdtl.SubDetailCode, Sdtl.SubDetailName
    FROM Accounts AS Acc LEFT OUTER JOIN tblSubDetailGroup AS Sdtl ON Acc.GSubDetailId = Sdtl.GSubDetailID
    ORDER BY Sdtl.SubDetailCode, Acc.AccountName
END
GO
CREATE PROCEDURE usp_AccountsUpdate
    @AccountsId uniqueidentifier,
    @GSubDetailId uniqueidentifier,
    @AccountName nvarchar(200),
    @OwnerName nvarchar(200),
    @ShebaNo nvarchar(50),
    @AccountNo nvarchar(50),
    @CardNo nvarchar(50),
    @Active bit,
    @ADefualt bit,
    @Address nvarchar(500),
    @EqtesadNo nvarchar(50),
    @MeliCode nvarchar(20),
    @Mobile nvarchar(20),
    @SabtNo nvarchar(50),
    @Phone nvarchar(50),
    @PostCode nvarchar(20)
AS
BEGIN
    UPDATE Accounts SET
        GSubDetailId = @GSubDetailId, AccountName = @AccountName, OwnerName = @OwnerName, ShebaNo = @ShebaNo,
        AccountNo = @AccountNo, CardNo = @CardNo, Active = @Active, ADefualt = @ADefualt, [Address] = @Address,
        EqtesadNo = @EqtesadNo, MeliCode = @MeliCode, Mobile = @Mobile, SabtNo = @SabtNo, Phone = @Phone, PostCode = @PostCode
    WHERE AccountsId = @AccountsId
END
GO
CREATE PROCEDURE usp_AccountsDelete
    @AccountsId uniqueidentifier
AS
BEGIN
    DELETE FROM Accounts WHERE AccountsId = @AccountsId
END
GO
-- Area 1 (currencies and settings): Coding2CurrencyTypeDAL, CurrencyTypeDAL, CurrencyPriceDAL,
-- FormsToTblCodingDAL, BitSettingDAL, TblConstantDAL, EmpParamDAL.
-- Insert procedures whose result the DAL reads as a key select the new row's key.

-- CurrencyTypeDAL
CREATE PROCEDURE usp_CurrencyTypeInsert
    @CurrencyTypeName nvarchar(100),
    @CurrencyTypeEName nvarchar(100)
AS
BEGIN
    DECLARE @GCurrencyTypeID uniqueidentifier
    SET @GCurrencyTypeID = NEWID()
    INSERT INTO CurrencyType (GCurrencyTypeID, CurrencyTypeName, CurrencyTypeEName)
    VALUES (@GCurrencyTypeID, @CurrencyTypeName, @CurrencyTypeEName)
    SELECT @GCurrencyTypeID AS GCurrencyTypeID
END
GO
CREATE PROCEDURE usp_CurrencyTypeUpdate
    @GCurrencyTypeID uniqueidentifier,
    @CurrencyTypeName nvarchar(100),
    @CurrencyTypeEName nvarchar(100)
AS
BEGIN
    UPDATE CurrencyType SET CurrencyTypeName = @CurrencyTypeName, CurrencyTypeEName = @CurrencyTypeEName
    WHERE GCurrencyTypeID = @GCurrencyTypeID
END
GO

-- Coding2CurrencyTypeDAL
CREATE PROCEDURE usp_Coding2CurrencyTypeInsert
    @GCoding2CurrencyTypelID uniqueidentifier,
    @GAccID uniqueidentifier,
    @GCurrencyTypeID uniqueidentifier,
    @GCompanyID uniqueidentifier
AS
BEGIN
    INSERT INTO Coding2CurrencyType (GCoding2CurrencyTypelID, GAccID, GCurrencyTypeID, GCompanyID)
    VALUES (@GCoding2CurrencyTypelID, @GAccID, @GCurrencyTypeID, @GCompanyID)
    SELECT @GCoding2CurrencyTypelID AS GCoding2CurrencyTypelID
END
GO
CREATE PROCEDURE usp_Coding2CurrencyTypeSelect
    @GCoding2CurrencyTypelID uniqueidentifier
AS
BEGIN
    SELECT * FROM Coding2CurrencyType WHERE GCoding2CurrencyTypelID = @GCoding2CurrencyTypelID
END
GO
CREATE PROCEDURE usp_Coding2CurrencyTypeSelectAll
AS
BEGIN
    SELECT * FROM Coding2CurrencyType ORDER BY Coding2CurrencyTypelID
END
GO
CREATE PROCEDURE usp_Coding2CurrencyTypeUpdate
    @GCoding2CurrencyTypelID uniqueidentifier,
    @GAccID uniqueidentifier,
    @GCurrencyTypeID uniqueidentifier
AS
BEGIN
    UPDATE Coding2CurrencyType SET GAccID = @GAccID, GCurrencyTypeID = @GCurrencyTypeID
    WHERE GCoding2CurrencyTypelID = @GCoding2CurrencyTypelID
END
GO
CREATE PROCEDURE usp_Coding2CurrencyTypeDelete
    @GCoding2CurrencyTypelID uniqueidentifier
AS
BEGIN
    DELETE FROM Coding2CurrencyType WHERE GCoding2CurrencyTypelID = @GCoding2CurrencyTypelID
END
GO

-- CurrencyPriceDAL
CREATE PROCEDURE usp_CurrencyPriceInsert
    @GCurrencyTypeID uniqueidentifier,
    @EffectiveDate nvarchar(10),
    @Price decimal(18, 4),
    @GCompanyID uniqueidentifier
AS
BEGIN
    DECLARE @GCurrencyPriceID uniqueidentifier
    SET @GCurrencyPriceID = NEWID()
    INSERT INTO CurrencyPrice (GCurrencyPriceID, GCurrencyTypeID, EffectiveDate, Price, GCompanyID)
    VALUES (@GCurrencyPriceID, @GCurrencyTypeID, @EffectiveDate, @Price, @GCompanyID)
    SELECT @GCurrencyPriceID AS GCurrencyPriceID
END
GO
CREATE PROCEDURE usp_CurrencyPriceSelect
    @GCurrencyPriceID uniqueidentifier
AS
BEGIN
    SELECT * FROM CurrencyPrice WHERE GCurrencyPriceID = @GCurrencyPriceID
END
GO
CREATE PROCEDURE usp_CurrencyPriceSelectByCurrencyTypeID
    @GCurrencyTypeID uniqueidentifier
AS
BEGIN
    SELECT * FROM CurrencyPrice WHERE GCurrencyTypeID = @GCurrencyTypeID ORDER BY EffectiveDate
END
GO
-- The currency's latest price (of its latest date); no row when it has none.
CREATE PROCEDURE usp_CurrencyPriceSelectByCurrencyTypeIDTop
    @GCurrencyTypeID uniqueidentifier
AS
BEGIN
    SELECT TOP 1 Price FROM CurrencyPrice WHERE GCurrencyTypeID = @GCurrencyTypeID
    ORDER BY EffectiveDate DESC, CurrencyPriceID DESC
END
GO
CREATE PROCEDURE usp_CurrencyPriceSelectAll
AS
BEGIN
    SELECT * FROM CurrencyPrice ORDER BY EffectiveDate, CurrencyPriceID
END
GO
CREATE PROCEDURE usp_CurrencyPriceUpdate
    @GCurrencyPriceID uniqueidentifier,
    @GCurrencyTypeID uniqueidentifier,
    @EffectiveDate nvarchar(10),
    @Price decimal(18, 4)
AS
BEGIN
    UPDATE CurrencyPrice SET GCurrencyTypeID = @GCurrencyTypeID, EffectiveDate = @EffectiveDate, Price = @Price
    WHERE GCurrencyPriceID = @GCurrencyPriceID
END
GO
CREATE PROCEDURE usp_CurrencyPriceDeleteByCurrencyTypeID
    @GCurrencyTypeID uniqueidentifier
AS
BEGIN
    DELETE FROM CurrencyPrice WHERE GCurrencyTypeID = @GCurrencyTypeID
END
GO

-- FormsToTblCodingDAL
CREATE PROCEDURE usp_FormsToTblCodingInsert
    @FormsID int,
    @GAccID uniqueidentifier,
    @Description nvarchar(500)
AS
BEGIN
    DECLARE @GFormsToTblCodingID uniqueidentifier
    SET @GFormsToTblCodingID = NEWID()
    INSERT INTO FormsToTblCoding (GFormsToTblCodingID, FormsID, GAccID, Description)
    VALUES (@GFormsToTblCodingID, @FormsID, @GAccID, @Description)
    SELECT @GFormsToTblCodingID AS GFormsToTblCodingID
END
GO
-- The first form the account is linked to; no row when it is linked to none.
CREATE PROCEDURE usp_FormsToTblCodingSelectByAccIDTop
    @GAccID uniqueidentifier
AS
BEGIN
    SELECT TOP 1 FormsID FROM FormsToTblCoding WHERE GAccID = @GAccID ORDER BY FormsID
END
GO
-- The form's first linked account (by account code); no row when the form has none.
CREATE PROCEDURE usp_FormsToTblCodingSelectByFormsIDTop
    @FormsID int
AS
BEGIN
    SELECT TOP 1 F2C.GAccID
    FROM FormsToTblCoding AS F2C LEFT OUTER JOIN tblCoding AS C ON F2C.GAccID = C.GAccID
    WHERE F2C.FormsID = @FormsID
    ORDER BY C.AccCode
END
GO
CREATE PROCEDURE usp_FormsToTblCodingUpdate
    @GFormsToTblCodingID uniqueidentifier,
    @FormsID int,
    @GAccID uniqueidentifier,
    @Description nvarchar(500)
AS
BEGIN
    UPDATE FormsToTblCoding SET FormsID = @FormsID, GAccID = @GAccID, Description = @Description
    WHERE GFormsToTblCodingID = @GFormsToTblCodingID
END
GO
CREATE PROCEDURE usp_FormsToTblCodingDelete
    @GFormsToTblCodingID uniqueidentifier
AS
BEGIN
    DELETE FROM FormsToTblCoding WHERE GFormsToTblCodingID = @GFormsToTblCodingID
END
GO
CREATE PROCEDURE usp_FormsToTblCodingDeleteByAccID
    @GAccID uniqueidentifier
AS
BEGIN
    DELETE FROM FormsToTblCoding WHERE GAccID = @GAccID
END
GO
CREATE PROCEDURE usp_FormsToTblCodingDeleteByFormsID
    @FormsID int
AS
BEGIN
    DELETE FROM FormsToTblCoding WHERE FormsID = @FormsID
END
GO

-- BitSettingDAL
CREATE PROCEDURE usp_BitSettingInsert
    @CashGAccID uniqueidentifier,
    @CashGAccDarID uniqueidentifier,
    @CashGAccVakhId uniqueidentifier,
    @BankGAccID uniqueidentifier,
    @BankGBankID uniqueidentifier,
    @BankGDarjID uniqueidentifier,
    @InvGAccID uniqueidentifier,
    @InvGKasrAccID uniqueidentifier,
    @InvGroupID uniqueidentifier,
    @TankhahGAccID uniqueidentifier,
    @PardakhtGAccID uniqueidentifier,
    @DaryaftGAccID uniqueidentifier,
    @SubDetail4 int,
    @GSubDetailID4 uniqueidentifier,
    @SubDetail5 int,
    @GSubDetailID5 uniqueidentifier,
    @SaveFactorWithoutClub int,
    @SaveCustomerWithoutClub int,
    @SaveFactorOnly int,
    @IsOffline bit,
    @IsConnectWinCoin bit
AS
BEGIN
    DECLARE @BitSettingId uniqueidentifier
    SET @BitSettingId = NEWID()
    INSERT INTO BitSetting (BitSettingId, CashGAccID, CashGAccDarID, CashGAccVakhId, BankGAccID, BankGBankID,
        BankGDarjID, InvGAccID, InvGKasrAccID, InvGroupID, TankhahGAccID, PardakhtGAccID, DaryaftGAccID,
        SubDetail4, GSubDetailID4, SubDetail5, GSubDetailID5, SaveFactorWithoutClub, SaveCustomerWithoutClub,
        SaveFactorOnly, IsOffline, IsConnectWinCoin)
    VALUES (@BitSettingId, @CashGAccID, @CashGAccDarID, @CashGAccVakhId, @BankGAccID, @BankGBankID,
        @BankGDarjID, @InvGAccID, @InvGKasrAccID, @InvGroupID, @TankhahGAccID, @PardakhtGAccID, @DaryaftGAccID,
        @SubDetail4, @GSubDetailID4, @SubDetail5, @GSubDetailID5, @SaveFactorWithoutClub, @SaveCustomerWithoutClub,
        @SaveFactorOnly, @IsOffline, @IsConnectWinCoin)
    SELECT @BitSettingId AS BitSettingId
END
GO
CREATE PROCEDURE usp_BitSettingSelect
    @BitSettingId uniqueidentifier
AS
BEGIN
    SELECT * FROM View_BitSetting WHERE BitSettingId = @BitSettingId
END
GO
CREATE PROCEDURE usp_BitSettingSelectAll
AS
BEGIN
    SELECT * FROM View_BitSetting
END
GO
CREATE PROCEDURE usp_BitSettingUpdate
    @BitSettingId uniqueidentifier,
    @CashGAccID uniqueidentifier,
    @CashGAccDarID uniqueidentifier,
    @CashGAccVakhId uniqueidentifier,
    @BankGAccID uniqueidentifier,
    @BankGBankID uniqueidentifier,
    @BankGDarjID uniqueidentifier,
    @InvGAccID uniqueidentifier,
    @InvGKasrAccID uniqueidentifier,
    @InvGroupID uniqueidentifier,
    @TankhahGAccID uniqueidentifier,
    @PardakhtGAccID uniqueidentifier,
    @DaryaftGAccID uniqueidentifier,
    @SubDetail4 int,
    @GSubDetailID4 uniqueidentifier,
    @SubDetail5 int,
    @GSubDetailID5 uniqueidentifier,
    @SaveFactorWithoutClub int,
    @SaveCustomerWithoutClub int,
    @SaveFactorOnly int,
    @IsOffline bit,
    @IsConnectWinCoin bit
AS
BEGIN
    UPDATE BitSetting SET CashGAccID = @CashGAccID, CashGAccDarID = @CashGAccDarID, CashGAccVakhId = @CashGAccVakhId,
        BankGAccID = @BankGAccID, BankGBankID = @BankGBankID, BankGDarjID = @BankGDarjID, InvGAccID = @InvGAccID,
        InvGKasrAccID = @InvGKasrAccID, InvGroupID = @InvGroupID, TankhahGAccID = @TankhahGAccID,
        PardakhtGAccID = @PardakhtGAccID, DaryaftGAccID = @DaryaftGAccID, SubDetail4 = @SubDetail4,
        GSubDetailID4 = @GSubDetailID4, SubDetail5 = @SubDetail5, GSubDetailID5 = @GSubDetailID5,
        SaveFactorWithoutClub = @SaveFactorWithoutClub, SaveCustomerWithoutClub = @SaveCustomerWithoutClub,
        SaveFactorOnly = @SaveFactorOnly, IsOffline = @IsOffline, IsConnectWinCoin = @IsConnectWinCoin
    WHERE BitSettingId = @BitSettingId
END
GO

-- TblConstantDAL
CREATE PROCEDURE usp_tblConstantInsert
    @genno nvarchar(50),
    @workno nvarchar(50),
    @workname nvarchar(200),
    @bossname nvarchar(100),
    @addr nvarchar(500),
    @actkind nvarchar(200),
    @taxfield nvarchar(100),
    @city nvarchar(100),
    @gendate nvarchar(10),
    @genplace nvarchar(100),
    @tel nvarchar(50),
    @GCompanyID uniqueidentifier
AS
BEGIN
    DECLARE @GcID uniqueidentifier
    SET @GcID = NEWID()
    INSERT INTO tblConstant (GcID, genno, workno, workname, bossname, addr, actkind, taxfield, city, gendate,
        genplace, tel, GCompanyID)
    VALUES (@GcID, @genno, @workno, @workname, @bossname, @addr, @actkind, @taxfield, @city, @gendate,
        @genplace, @tel, @GCompanyID)
    SELECT @GcID AS GcID
END
GO
CREATE PROCEDURE usp_tblConstantSelect
    @cID int
AS
BEGIN
    SELECT * FROM tblConstant WHERE cID = @cID
END
GO
CREATE PROCEDURE usp_tblConstantUpdate
    @cID int,
    @genno nvarchar(50),
    @workno nvarchar(50),
    @workname nvarchar(200),
    @bossname nvarchar(100),
    @addr nvarchar(500),
    @actkind nvarchar(200),
    @taxfield nvarchar(100),
    @city nvarchar(100),
    @gendate nvarchar(10),
    @genplace nvarchar(100),
    @tel nvarchar(50)
AS
BEGIN
    UPDATE tblConstant SET genno = @genno, workno = @workno, workname = @workname, bossname = @bossname,
        addr = @addr, actkind = @actkind, taxfield = @taxfield, city = @city, gendate = @gendate,
        genplace = @genplace, tel = @tel
    WHERE cID = @cID
END
GO
CREATE PROCEDURE usp_tblConstantDelete
    @cID int
AS
BEGIN
    DELETE FROM tblConstant WHERE cID = @cID
END
GO

-- EmpParamDAL
-- A new parameter row takes the next free code after the highest one; the result is that code.
CREATE PROCEDURE usp_EmpParamInsert
    @name nvarchar(100),
    @bime decimal(18, 4),
    @maliat decimal(18, 4),
    @md_dar decimal(18, 4),
    @saati decimal(18, 4),
    @kargar decimal(18, 4),
    @karfar decimal(18, 4),
    @bikary decimal(18, 4),
    @maxbime decimal(18, 4),
    @f_bime nvarchar(500),
    @f_nonbime nvarchar(500),
    @moafiat decimal(18, 4)
AS
BEGIN
    DECLARE @code int
    SELECT @code = ISNULL(MAX(code), 0) + 1 FROM tblEmpParam
    INSERT INTO tblEmpParam (code, name, bime, maliat, md_dar, saati, kargar, karfar, bikary, maxbime,
        f_bime, f_nonbime, moafiat)
    VALUES (@code, @name, @bime, @maliat, @md_dar, @saati, @kargar, @karfar, @bikary, @maxbime,
        @f_bime, @f_nonbime, @moafiat)
    SELECT @code AS code
END
GO
CREATE PROCEDURE usp_EmpParamUpdate
    @code tinyint,
    @name nvarchar(100),
    @bime decimal(18, 4),
    @maliat decimal(18, 4),
    @md_dar decimal(18, 4),
    @saati decimal(18, 4),
    @kargar decimal(18, 4),
    @karfar decimal(18, 4),
    @bikary decimal(18, 4),
    @maxbime decimal(18, 4),
    @f_bime nvarchar(500),
    @f_nonbime nvarchar(500),
    @moafiat decimal(18, 4)
AS
BEGIN
    UPDATE tblEmpParam SET name = @name, bime = @bime, maliat = @maliat, md_dar = @md_dar, saati = @saati,
        kargar = @kargar, karfar = @karfar, bikary = @bikary, maxbime = @maxbime, f_bime = @f_bime,
        f_nonbime = @f_nonbime, moafiat = @moafiat
    WHERE code = @code
END
GO
CREATE PROCEDURE usp_EmpParamDelete
    @code tinyint
AS
BEGIN
    DELETE FROM tblEmpParam WHERE code = @code
END
GO
