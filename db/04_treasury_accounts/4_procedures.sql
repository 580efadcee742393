-- Area 4 (receipts, payments, cash boxes and bank accounts): stored procedures.
-- Insert procedures whose result the DAL reads as a Guid select the new row's Guid key.
-- Text parameters default to NULL: AddWithValue sends no value for a model's unset string.

-- CashDAL
CREATE PROCEDURE usp_CashInsert
    @CashName nvarchar(100) = NULL,
    @FirstPrice decimal(18, 0),
    @CurrentPrice decimal(18, 0),
    @GAccID uniqueidentifier,
    @GTafzilID uniqueidentifier = NULL,
    @GTafzilID5 uniqueidentifier = NULL,
    @GTafzilID6 uniqueidentifier = NULL,
    @GAccDarID uniqueidentifier,
    @GDarTafzilID uniqueidentifier = NULL,
    @GDarTafzilID5 uniqueidentifier = NULL,
    @GDarTafzilID6 uniqueidentifier = NULL,
    @GAccVakhId uniqueidentifier = NULL,
    @GVakhTafzilId uniqueidentifier = NULL,
    @GVakhTafzilId6 uniqueidentifier = NULL,
    @GCompanyID uniqueidentifier = NULL
AS
BEGIN
    DECLARE @GCashID uniqueidentifier
    SET @GCashID = NEWID()
    INSERT INTO Cash (GCashID, CashName, FirstPrice, CurrentPrice, GAccID, GTafzilID, GTafzilID5, GTafzilID6,
        GAccDarID, GDarTafzilID, GDarTafzilID5, GDarTafzilID6, GAccVakhId, GVakhTafzilId, GVakhTafzilId6, GCompanyID)
    VALUES (@GCashID, @CashName, @FirstPrice, @CurrentPrice, @GAccID, @GTafzilID, @GTafzilID5, @GTafzilID6,
        @GAccDarID, @GDarTafzilID, @GDarTafzilID5, @GDarTafzilID6, @GAccVakhId, @GVakhTafzilId, @GVakhTafzilId6, @GCompanyID)
    SELECT @GCashID AS GCashID
END
GO
CREATE PROCEDURE usp_CashUpdate
    @GCashID uniqueidentifier,
    @CashName nvarchar(100) = NULL,
    @FirstPrice decimal(18, 0),
    @CurrentPrice decimal(18, 0),
    @GAccID uniqueidentifier,
    @GTafzilID uniqueidentifier = NULL,
    @GTafzilID5 uniqueidentifier = NULL,
    @GTafzilID6 uniqueidentifier = NULL,
    @GAccDarID uniqueidentifier,
    @GDarTafzilID uniqueidentifier = NULL,
    @GDarTafzilID5 uniqueidentifier = NULL,
    @GDarTafzilID6 uniqueidentifier = NULL,
    @GAccVakhId uniqueidentifier = NULL,
    @GVakhTafzilId uniqueidentifier = NULL,
    @GVakhTafzilId6 uniqueidentifier = NULL
AS
BEGIN
    UPDATE Cash SET CashName = @CashName, FirstPrice = @FirstPrice, CurrentPrice = @CurrentPrice,
        GAccID = @GAccID, GTafzilID = @GTafzilID, GTafzilID5 = @GTafzilID5, GTafzilID6 = @GTafzilID6,
        GAccDarID = @GAccDarID, GDarTafzilID = @GDarTafzilID, GDarTafzilID5 = @GDarTafzilID5, GDarTafzilID6 = @GDarTafzilID6,
        GAccVakhId = @GAccVakhId, GVakhTafzilId = @GVakhTafzilId, GVakhTafzilId6 = @GVakhTafzilId6
    WHERE GCashID = @GCashID
END
GO

-- AccountNoDAL
CREATE PROCEDURE usp_tblAccountNoInsert
    @AccountNo nvarchar(50) = NULL,
    @AccountName nvarchar(200) = NULL,
    @AccFirstPrice decimal(18, 0),
    @AccPrice decimal(18, 0),
    @Description nvarchar(500) = NULL,
    @GAccID uniqueidentifier,
    @GBankID uniqueidentifier,
    @GDarjID uniqueidentifier,
    @GAccSubDetailID4 uniqueidentifier,
    @GAccSubDetailID5 uniqueidentifier,
    @GAccSubDetailID6 uniqueidentifier,
    @GBankSubDetailID4 uniqueidentifier,
    @GBankSubDetailID5 uniqueidentifier,
    @GBankSubDetailID6 uniqueidentifier,
    @GDarjSubDetailID4 uniqueidentifier,
    @GDarjSubDetailID5 uniqueidentifier,
    @GDarjSubDetailID6 uniqueidentifier,
    @BankTypeId int,
    @YearMonth bit,
    @Ask56 bit,
    @GCompanyID uniqueidentifier = NULL
AS
BEGIN
    DECLARE @GAccountId uniqueidentifier
    SET @GAccountId = NEWID()
    INSERT INTO tblAccountNo (GAccountId, AccountNo, AccountName, AccFirstPrice, AccPrice, Description, GAccID, GBankID, GDarjID,
        GAccSubDetailID4, GAccSubDetailID5, GAccSubDetailID6, GBankSubDetailID4, GBankSubDetailID5, GBankSubDetailID6,
        GDarjSubDetailID4, GDarjSubDetailID5, GDarjSubDetailID6, BankTypeId, YearMonth, Ask56, IsActive, GCompanyID)
    VALUES (@GAccountId, @AccountNo, @AccountName, @AccFirstPrice, @AccPrice, @Description, @GAccID, @GBankID, @GDarjID,
        @GAccSubDetailID4, @GAccSubDetailID5, @GAccSubDetailID6, @GBankSubDetailID4, @GBankSubDetailID5, @GBankSubDetailID6,
        @GDarjSubDetailID4, @GDarjSubDetailID5, @GDarjSubDetailID6, @BankTypeId, @YearMonth, @Ask56, 1, @GCompanyID)
    SELECT @GAccountId AS GAccountId
END
GO
CREATE PROCEDURE usp_tblAccountNoUpdate
    @GAccountId uniqueidentifier,
    @AccountNo nvarchar(50) = NULL,
    @AccountName nvarchar(200) = NULL,
    @AccFirstPrice decimal(18, 0),
    @AccPrice decimal(18, 0),
    @Description nvarchar(500) = NULL,
    @GAccID uniqueidentifier,
    @GBankID uniqueidentifier,
    @GDarjID uniqueidentifier,
    @GAccSubDetailID4 uniqueidentifier,
    @GAccSubDetailID5 uniqueidentifier,
    @GAccSubDetailID6 uniqueidentifier,
    @GBankSubDetailID4 uniqueidentifier,
    @GBankSubDetailID5 uniqueidentifier,
    @GBankSubDetailID6 uniqueidentifier,
    @GDarjSubDetailID4 uniqueidentifier,
    @GDarjSubDetailID5 uniqueidentifier,
    @GDarjSubDetailID6 uniqueidentifier,
    @BankTypeId int,
    @YearMonth bit,
    @Ask56 bit
AS
BEGIN
    UPDATE tblAccountNo SET AccountNo = @AccountNo, AccountName = @AccountName, AccFirstPrice = @AccFirstPrice,
        AccPrice = @AccPrice, Description = @Description, GAccID = @GAccID, GBankID = @GBankID, GDarjID = @GDarjID,
        GAccSubDetailID4 = @GAccSubDetailID4, GAccSubDetailID5 = @GAccSubDetailID5, GAccSubDetailID6 = @GAccSubDetailID6,
        GBankSubDetailID4 = @GBankSubDetailID4, GBankSubDetailID5 = @GBankSubDetailID5, GBankSubDetailID6 = @GBankSubDetailID6,
        GDarjSubDetailID4 = @GDarjSubDetailID4, GDarjSubDetailID5 = @GDarjSubDetailID5, GDarjSubDetailID6 = @GDarjSubDetailID6,
        BankTypeId = @BankTypeId, YearMonth = @YearMonth, Ask56 = @Ask56
    WHERE GAccountId = @GAccountId
END
GO

-- DaryaftDAL
CREATE PROCEDURE usp_tblDaryaftInsert
    @GDaryaftID uniqueidentifier,
    @RegDate nvarchar(20) = NULL,
    @DaryaftNo nvarchar(20) = NULL,
    @DaryaftDate nvarchar(10) = NULL,
    @TotPrice money,
    @CashPrice money,
    @GCashID uniqueidentifier,
    @Description nvarchar(500) = NULL,
    @GBankID uniqueidentifier,
    @FishPrice money,
    @FishNo nvarchar(50) = NULL,
    @DaryaftKind nvarchar(50) = NULL,
    @FinancialYear int,
    @GCurrencyTypeIDNaghd uniqueidentifier,
    @CurrencyPriceNaghd decimal(18, 4),
    @CurrencyRateNaghd decimal(18, 4),
    @GCurrencyTypeIDBank uniqueidentifier,
    @CurrencyPriceBank decimal(18, 4),
    @CurrencyRateBank decimal(18, 4),
    @AtfNo nvarchar(50) = NULL,
    @GSanadID uniqueidentifier,
    @GCompanyID uniqueidentifier,
    @OtherGAccID uniqueidentifier,
    @OtherGTafzilID uniqueidentifier,
    @OtherGTafzilID5 uniqueidentifier,
    @OtherGTafzilID6 uniqueidentifier,
    @GCurrencyTypeIDOther uniqueidentifier,
    @CurrencyRateOther decimal(18, 4),
    @GPreFactorMasterId uniqueidentifier,
    @CreatedBy uniqueidentifier,
    @CreatedDate nvarchar(20) = NULL,
    @CanChangePrice bit,
    @IsOffline bit
AS
BEGIN
    INSERT INTO tblDaryaft (GDaryaftID, RegDate, DaryaftNo, DaryaftDate, TotPrice, CashPrice, GCashID, Description, GBankID,
        FishPrice, FishNo, DaryaftKind, FinancialYear, GCurrencyTypeIDNaghd, CurrencyPriceNaghd, CurrencyRateNaghd,
        GCurrencyTypeIDBank, CurrencyPriceBank, CurrencyRateBank, AtfNo, GSanadID, GCompanyID, OtherGAccID, OtherGTafzilID,
        OtherGTafzilID5, OtherGTafzilID6, GCurrencyTypeIDOther, CurrencyRateOther, GPreFactorMasterId, CreatedBy, CreatedDate,
        CanChangePrice, IsOffline)
    VALUES (@GDaryaftID, @RegDate, @DaryaftNo, @DaryaftDate, @TotPrice, @CashPrice, @GCashID, @Description, @GBankID,
        @FishPrice, @FishNo, @DaryaftKind, @FinancialYear, @GCurrencyTypeIDNaghd, @CurrencyPriceNaghd, @CurrencyRateNaghd,
        @GCurrencyTypeIDBank, @CurrencyPriceBank, @CurrencyRateBank, @AtfNo, @GSanadID, @GCompanyID, @OtherGAccID, @OtherGTafzilID,
        @OtherGTafzilID5, @OtherGTafzilID6, @GCurrencyTypeIDOther, @CurrencyRateOther, @GPreFactorMasterId, @CreatedBy, @CreatedDate,
        @CanChangePrice, @IsOffline)
    SELECT @GDaryaftID AS GDaryaftID
END
GO
CREATE PROCEDURE usp_tblDaryaftUpdate
    @GDaryaftID uniqueidentifier,
    @RegDate nvarchar(20) = NULL,
    @DaryaftNo nvarchar(20) = NULL,
    @DaryaftDate nvarchar(10) = NULL,
    @TotPrice money,
    @CashPrice money,
    @GCashID uniqueidentifier,
    @Description nvarchar(500) = NULL,
    @GBankID uniqueidentifier,
    @FishPrice money,
    @FishNo nvarchar(50) = NULL,
    @DaryaftKind nvarchar(50) = NULL,
    @FinancialYear int,
    @GCurrencyTypeIDNaghd uniqueidentifier,
    @CurrencyPriceNaghd decimal(18, 4),
    @CurrencyRateNaghd decimal(18, 4),
    @GCurrencyTypeIDBank uniqueidentifier,
    @CurrencyPriceBank decimal(18, 4),
    @CurrencyRateBank decimal(18, 4),
    @AtfNo nvarchar(50) = NULL,
    @GSanadID uniqueidentifier,
    @OtherGAccID uniqueidentifier,
    @OtherGTafzilID uniqueidentifier,
    @OtherGTafzilID5 uniqueidentifier,
    @OtherGTafzilID6 uniqueidentifier,
    @GCurrencyTypeIDOther uniqueidentifier,
    @CurrencyRateOther decimal(18, 4),
    @GPreFactorMasterId uniqueidentifier,
    @LastUpdatedBy uniqueidentifier,
    @LastUpdatedDate nvarchar(20) = NULL
AS
BEGIN
    UPDATE tblDaryaft SET RegDate = @RegDate, DaryaftNo = @DaryaftNo, DaryaftDate = @DaryaftDate, TotPrice = @TotPrice,
        CashPrice = @CashPrice, GCashID = @GCashID, Description = @Description, GBankID = @GBankID, FishPrice = @FishPrice,
        FishNo = @FishNo, DaryaftKind = @DaryaftKind, FinancialYear = @FinancialYear,
        GCurrencyTypeIDNaghd = @GCurrencyTypeIDNaghd, CurrencyPriceNaghd = @CurrencyPriceNaghd, CurrencyRateNaghd = @CurrencyRateNaghd,
        GCurrencyTypeIDBank = @GCurrencyTypeIDBank, CurrencyPriceBank = @CurrencyPriceBank, CurrencyRateBank = @CurrencyRateBank,
        AtfNo = @AtfNo, GSanadID = @GSanadID, OtherGAccID = @OtherGAccID, OtherGTafzilID = @OtherGTafzilID,
        OtherGTafzilID5 = @OtherGTafzilID5, OtherGTafzilID6 = @OtherGTafzilID6, GCurrencyTypeIDOther = @GCurrencyTypeIDOther,
        CurrencyRateOther = @CurrencyRateOther, GPreFactorMasterId = @GPreFactorMasterId,
        LastUpdatedBy = @LastUpdatedBy, LastUpdatedDate = @LastUpdatedDate
    WHERE GDaryaftID = @GDaryaftID
END
GO
-- The receipts of a year that the user may see (created by one of the user's child users, or
-- by nobody), newest number first, with the attachment count of their voucher.
CREATE PROCEDURE usp_DaryaftSelectAll
    @ParentGuCode uniqueidentifier,
    @FinancialYear int
AS
BEGIN
    SELECT View_Daryaft.*, tblSanad.ZamimeCount
    FROM View_Daryaft LEFT OUTER JOIN tblSanad ON View_Daryaft.GSanadID = tblSanad.GSanadID
    WHERE View_Daryaft.FinancialYear = @FinancialYear
        AND (View_Daryaft.CreatedBy IN (SELECT GuCode FROM TUA_ChildUser WHERE ParentGuCode = @ParentGuCode) OR View_Daryaft.CreatedBy IS NULL)
    ORDER BY View_Daryaft.DaryaftID DESC
END
GO

-- PardakhtDAL
CREATE PROCEDURE usp_tblPardakhtInsert
    @GPardakhtID uniqueidentifier,
    @RegDate nvarchar(20) = NULL,
    @PardakhtNo nvarchar(20) = NULL,
    @PardakhtDate nvarchar(10) = NULL,
    @TotPrice money,
    @CashPrice money,
    @GBranchId uniqueidentifier,
    @GCashID uniqueidentifier,
    @Description nvarchar(500) = NULL,
    @PardakhtKind nvarchar(50) = NULL,
    @GBankID uniqueidentifier,
    @BankPrice money,
    @PeygiriNo nvarchar(50) = NULL,
    @FinancialYear int,
    @GCurrencyTypeIDNaghd uniqueidentifier,
    @CurrencyPriceNaghd decimal(18, 4),
    @CurrencyRateNaghd decimal(18, 4),
    @GCurrencyTypeIDBank uniqueidentifier,
    @CurrencyPriceBank decimal(18, 4),
    @CurrencyRateBank decimal(18, 4),
    @AtfNo nvarchar(50) = NULL,
    @GCompanyID uniqueidentifier,
    @OtherGAccID uniqueidentifier,
    @OtherGTafzilID uniqueidentifier,
    @OtherGTafzilID5 uniqueidentifier,
    @OtherGTafzilID6 uniqueidentifier,
    @GCurrencyTypeIDOther uniqueidentifier,
    @CurrencyRateOther decimal(18, 4),
    @IsRequest bit,
    @CreatedBy uniqueidentifier,
    @CreatedDate nvarchar(20) = NULL,
    @GSaleReturnFactorMasterID uniqueidentifier,
    @IsOffline bit
AS
BEGIN
    INSERT INTO tblPardakht (GPardakhtID, RegDate, PardakhtNo, PardakhtDate, TotPrice, CashPrice, GBranchId, GCashID, Description,
        PardakhtKind, GBankID, BankPrice, PeygiriNo, FinancialYear, GCurrencyTypeIDNaghd, CurrencyPriceNaghd, CurrencyRateNaghd,
        GCurrencyTypeIDBank, CurrencyPriceBank, CurrencyRateBank, AtfNo, GCompanyID, OtherGAccID, OtherGTafzilID, OtherGTafzilID5,
        OtherGTafzilID6, GCurrencyTypeIDOther, CurrencyRateOther, IsRequest, CreatedBy, CreatedDate, GSaleReturnFactorMasterID, IsOffline)
    VALUES (@GPardakhtID, @RegDate, @PardakhtNo, @PardakhtDate, @TotPrice, @CashPrice, @GBranchId, @GCashID, @Description,
        @PardakhtKind, @GBankID, @BankPrice, @PeygiriNo, @FinancialYear, @GCurrencyTypeIDNaghd, @CurrencyPriceNaghd, @CurrencyRateNaghd,
        @GCurrencyTypeIDBank, @CurrencyPriceBank, @CurrencyRateBank, @AtfNo, @GCompanyID, @OtherGAccID, @OtherGTafzilID, @OtherGTafzilID5,
        @OtherGTafzilID6, @GCurrencyTypeIDOther, @CurrencyRateOther, @IsRequest, @CreatedBy, @CreatedDate, @GSaleReturnFactorMasterID, @IsOffline)
    SELECT @GPardakhtID AS GPardakhtID
END
GO
-- UpdateRenge sends neither the audit values nor the "other" accounts: what it does not send is
-- kept as stored.
CREATE PROCEDURE usp_tblPardakhtUpdate
    @GPardakhtID uniqueidentifier,
    @RegDate nvarchar(20) = NULL,
    @PardakhtNo nvarchar(20) = NULL,
    @PardakhtDate nvarchar(10) = NULL,
    @TotPrice money = NULL,
    @CashPrice money = NULL,
    @GBranchId uniqueidentifier,
    @GCashID uniqueidentifier = NULL,
    @Description nvarchar(500) = NULL,
    @PardakhtKind nvarchar(50) = NULL,
    @GBankID uniqueidentifier = NULL,
    @BankPrice money,
    @PeygiriNo nvarchar(50) = NULL,
    @FinancialYear int,
    @GCurrencyTypeIDNaghd uniqueidentifier = NULL,
    @CurrencyPriceNaghd decimal(18, 4) = NULL,
    @CurrencyRateNaghd decimal(18, 4) = NULL,
    @GCurrencyTypeIDBank uniqueidentifier = NULL,
    @CurrencyPriceBank decimal(18, 4) = NULL,
    @CurrencyRateBank decimal(18, 4) = NULL,
    @AtfNo nvarchar(50) = NULL,
    @OtherGAccID uniqueidentifier = NULL,
    @OtherGTafzilID uniqueidentifier = NULL,
    @OtherGTafzilID5 uniqueidentifier = NULL,
    @OtherGTafzilID6 uniqueidentifier = NULL,
    @GCurrencyTypeIDOther uniqueidentifier = NULL,
    @CurrencyRateOther decimal(18, 4) = NULL,
    @IsRequest bit,
    @CreatedBy uniqueidentifier = NULL,
    @CreatedDate nvarchar(20) = NULL,
    @LastUpdatedBy uniqueidentifier = NULL,
    @LastUpdatedDate nvarchar(20) = NULL,
    @GSaleReturnFactorMasterID uniqueidentifier = NULL
AS
BEGIN
    UPDATE tblPardakht SET RegDate = ISNULL(@RegDate, RegDate), PardakhtNo = @PardakhtNo, PardakhtDate = @PardakhtDate,
        TotPrice = ISNULL(@TotPrice, TotPrice), CashPrice = ISNULL(@CashPrice, CashPrice), GBranchId = @GBranchId,
        GCashID = ISNULL(@GCashID, GCashID), Description = ISNULL(@Description, Description), PardakhtKind = ISNULL(@PardakhtKind, PardakhtKind),
        GBankID = ISNULL(@GBankID, GBankID), BankPrice = @BankPrice, PeygiriNo = @PeygiriNo, FinancialYear = @FinancialYear,
        GCurrencyTypeIDNaghd = ISNULL(@GCurrencyTypeIDNaghd, GCurrencyTypeIDNaghd), CurrencyPriceNaghd = ISNULL(@CurrencyPriceNaghd, CurrencyPriceNaghd),
        CurrencyRateNaghd = ISNULL(@CurrencyRateNaghd, CurrencyRateNaghd), GCurrencyTypeIDBank = ISNULL(@GCurrencyTypeIDBank, GCurrencyTypeIDBank),
        CurrencyPriceBank = ISNULL(@CurrencyPriceBank, CurrencyPriceBank), CurrencyRateBank = ISNULL(@CurrencyRateBank, CurrencyRateBank),
        AtfNo = ISNULL(@AtfNo, AtfNo), OtherGAccID = ISNULL(@OtherGAccID, OtherGAccID), OtherGTafzilID = ISNULL(@OtherGTafzilID, OtherGTafzilID),
        OtherGTafzilID5 = ISNULL(@OtherGTafzilID5, OtherGTafzilID5), OtherGTafzilID6 = ISNULL(@OtherGTafzilID6, OtherGTafzilID6),
        GCurrencyTypeIDOther = ISNULL(@GCurrencyTypeIDOther, GCurrencyTypeIDOther), CurrencyRateOther = ISNULL(@CurrencyRateOther, CurrencyRateOther),
        IsRequest = @IsRequest, CreatedBy = ISNULL(@CreatedBy, CreatedBy), CreatedDate = ISNULL(@CreatedDate, CreatedDate),
        LastUpdatedBy = ISNULL(@LastUpdatedBy, LastUpdatedBy), LastUpdatedDate = ISNULL(@LastUpdatedDate, LastUpdatedDate),
        GSaleReturnFactorMasterID = @GSaleReturnFactorMasterID
    WHERE GPardakhtID = @GPardakhtID
END
GO
-- The payments of a year that the user may see (created by one of the user's child users, or
-- by nobody), newest number first, with the attachment count of their voucher, the name of the
-- bank account they were paid from and the payee's bank details (first line).
CREATE PROCEDURE usp_PardakhtSelectAll
    @FinancialYear int,
    @ParentGuCode uniqueidentifier
AS
BEGIN
    SELECT Vp.*, Snd.ZamimeCount, Acn.AccountName AS BankName, Payee.AccountNo, Payee.CardNo, Payee.ShebaNo, Payee.OwnerName
    FROM View_Pardakht AS Vp
        LEFT OUTER JOIN tblSanad AS Snd ON Vp.GSanadID = Snd.GSanadID
        LEFT OUTER JOIN tblAccountNo AS Acn ON Vp.GBankID = Acn.GAccountId
        OUTER APPLY (SELECT TOP 1 PD.AccountNo, PD.CardNo, PD.ShebaNo, PD.OwnerName FROM PardakhtDetail AS PD
            WHERE PD.GPardakhtID = Vp.GPardakhtID ORDER BY PD.PardakhtDetailID) AS Payee
    WHERE Vp.FinancialYear = @FinancialYear
        AND (Vp.CreatedBy IN (SELECT GuCode FROM TUA_ChildUser WHERE ParentGuCode = @ParentGuCode) OR Vp.CreatedBy IS NULL)
    ORDER BY Vp.PardakhtID DESC
END
GO

-- PardakhtDetailDAL
CREATE PROCEDURE usp_PardakhtDetailInsert
    @GPardakhtID uniqueidentifier,
    @GAccID uniqueidentifier,
    @GTafzilID uniqueidentifier,
    @GTafzilID5 uniqueidentifier,
    @GTafzilID6 uniqueidentifier,
    @Price money,
    @GCurrencyTypeID uniqueidentifier,
    @CurrencyPrice decimal(18, 4),
    @CurrencyRate decimal(18, 4),
    @pDescription nvarchar(500) = NULL,
    @GCompanyID uniqueidentifier,
    @ArticleTypeCode int,
    @OwnerName nvarchar(200) = NULL,
    @ShebaNo nvarchar(50) = NULL,
    @AccountNo nvarchar(50) = NULL,
    @CardNo nvarchar(50) = NULL
AS
BEGIN
    DECLARE @GPardakhtDetailID uniqueidentifier
    SET @GPardakhtDetailID = NEWID()
    INSERT INTO PardakhtDetail (GPardakhtDetailID, GPardakhtID, GAccID, GTafzilID, GTafzilID5, GTafzilID6, Price, GCurrencyTypeID,
        CurrencyPrice, CurrencyRate, pDescription, GCompanyID, ArticleTypeCode, OwnerName, ShebaNo, AccountNo, CardNo)
    VALUES (@GPardakhtDetailID, @GPardakhtID, @GAccID, @GTafzilID, @GTafzilID5, @GTafzilID6, @Price, @GCurrencyTypeID,
        @CurrencyPrice, @CurrencyRate, @pDescription, @GCompanyID, @ArticleTypeCode, @OwnerName, @ShebaNo, @AccountNo, @CardNo)
    SELECT @GPardakhtDetailID AS GPardakhtDetailID
END
GO

-- RequestPardakhtDAL. A request belongs to the financial year its date (yyyy/mm/dd) falls in.
CREATE PROCEDURE usp_RequestPardakhtInsert
    @RequestPardakhtNo nvarchar(20) = NULL,
    @RequestPardakhtDate nvarchar(10) = NULL,
    @RequestPardakhtTime nvarchar(10) = NULL,
    @RequestPardakhtDesc nvarchar(500) = NULL,
    @RequestPardakhtStatusCode tinyint,
    @PardakhtStatusCode tinyint,
    @GBranchId uniqueidentifier,
    @OperKindCode tinyint,
    @GRequestBuyId uniqueidentifier,
    @GPreFactorMasterId uniqueidentifier,
    @GTankhahCostId uniqueidentifier,
    @CenterProjectId1 uniqueidentifier,
    @CenterProjectId2 uniqueidentifier,
    @MasrafUnitId uniqueidentifier,
    @GSaleRequestId uniqueidentifier,
    @GCreatedBy uniqueidentifier,
    @CreatedDate nvarchar(20) = NULL,
    @GLastUpdatedBy uniqueidentifier,
    @LastUpdatedDate nvarchar(20) = NULL,
    @GOkBy uniqueidentifier,
    @OkDate nvarchar(20) = NULL
AS
BEGIN
    DECLARE @RequestPardakhtId uniqueidentifier
    SET @RequestPardakhtId = NEWID()
    INSERT INTO RequestPardakht (RequestPardakhtId, RequestPardakhtNo, RequestPardakhtDate, RequestPardakhtTime, RequestPardakhtDesc,
        RequestPardakhtStatusCode, PardakhtStatusCode, GBranchId, OperKindCode, GRequestBuyId, GPreFactorMasterId, GTankhahCostId,
        CenterProjectId1, CenterProjectId2, MasrafUnitId, GSaleRequestId, GCreatedBy, CreatedDate, GLastUpdatedBy, LastUpdatedDate, GOkBy, OkDate)
    VALUES (@RequestPardakhtId, @RequestPardakhtNo, @RequestPardakhtDate, @RequestPardakhtTime, @RequestPardakhtDesc,
        @RequestPardakhtStatusCode, @PardakhtStatusCode, @GBranchId, @OperKindCode, @GRequestBuyId, @GPreFactorMasterId, @GTankhahCostId,
        @CenterProjectId1, @CenterProjectId2, @MasrafUnitId, @GSaleRequestId, @GCreatedBy, @CreatedDate, @GLastUpdatedBy, @LastUpdatedDate, @GOkBy, @OkDate)
    SELECT @RequestPardakhtId AS RequestPardakhtId
END
GO
CREATE PROCEDURE usp_RequestPardakhtUpdate
    @RequestPardakhtId uniqueidentifier,
    @RequestPardakhtNo nvarchar(20) = NULL,
    @RequestPardakhtDate nvarchar(10) = NULL,
    @RequestPardakhtTime nvarchar(10) = NULL,
    @RequestPardakhtDesc nvarchar(500) = NULL,
    @RequestPardakhtStatusCode tinyint,
    @PardakhtStatusCode tinyint,
    @GBranchId uniqueidentifier,
    @OperKindCode tinyint,
    @GRequestBuyId uniqueidentifier,
    @GPreFactorMasterId uniqueidentifier,
    @GTankhahCostId uniqueidentifier,
    @CenterProjectId1 uniqueidentifier,
    @CenterProjectId2 uniqueidentifier,
    @MasrafUnitId uniqueidentifier,
    @GSaleRequestId uniqueidentifier,
    @GCreatedBy uniqueidentifier,
    @CreatedDate nvarchar(20) = NULL,
    @GLastUpdatedBy uniqueidentifier,
    @LastUpdatedDate nvarchar(20) = NULL,
    @GOkBy uniqueidentifier,
    @OkDate nvarchar(20) = NULL
AS
BEGIN
    UPDATE RequestPardakht SET RequestPardakhtNo = @RequestPardakhtNo, RequestPardakhtDate = @RequestPardakhtDate,
        RequestPardakhtTime = @RequestPardakhtTime, RequestPardakhtDesc = @RequestPardakhtDesc,
        RequestPardakhtStatusCode = @RequestPardakhtStatusCode, PardakhtStatusCode = @PardakhtStatusCode, GBranchId = @GBranchId,
        OperKindCode = @OperKindCode, GRequestBuyId = @GRequestBuyId, GPreFactorMasterId = @GPreFactorMasterId,
        GTankhahCostId = @GTankhahCostId, CenterProjectId1 = @CenterProjectId1, CenterProjectId2 = @CenterProjectId2,
        MasrafUnitId = @MasrafUnitId, GSaleRequestId = @GSaleRequestId, GCreatedBy = @GCreatedBy, CreatedDate = @CreatedDate,
        GLastUpdatedBy = @GLastUpdatedBy, LastUpdatedDate = @LastUpdatedDate, GOkBy = @GOkBy, OkDate = @OkDate
    WHERE RequestPardakhtId = @RequestPardakhtId
END
GO
CREATE PROCEDURE usp_RequestPardakhtDelete
    @RequestPardakhtId uniqueidentifier
AS
BEGIN
    DELETE FROM RequestPardakht WHERE RequestPardakhtId = @RequestPardakhtId
END
GO
CREATE PROCEDURE usp_RequestPardakhtSelect
    @RequestPardakhtId uniqueidentifier
AS
BEGIN
    SELECT * FROM View_ReqPardakht WHERE RequestPardakhtId = @RequestPardakhtId
END
GO
-- The requests of a year that the user may see (created by one of the user's child users, or by
-- nobody), newest number first.
CREATE PROCEDURE usp_RequestPardakhtSelectAll
    @FinancialYear int,
    @ParentGuCode uniqueidentifier
AS
BEGIN
    SELECT * FROM View_ReqPardakht
    WHERE LEFT(RequestPardakhtDate, 4) = CAST(@FinancialYear AS nvarchar(4))
        AND (GCreatedBy IN (SELECT GuCode FROM TUA_ChildUser WHERE ParentGuCode = @ParentGuCode) OR GCreatedBy IS NULL)
    ORDER BY RequestPardakhtNo DESC
END
GO
CREATE PROCEDURE usp_RequestPardakhtSelectByRequestPardakhtStatusCode
    @RequestPardakhtStatusCode tinyint,
    @ParentGuCode uniqueidentifier
AS
BEGIN
    SELECT * FROM View_ReqPardakht
    WHERE RequestPardakhtStatusCode = @RequestPardakhtStatusCode
        AND (GCreatedBy IN (SELECT GuCode FROM TUA_ChildUser WHERE ParentGuCode = @ParentGuCode) OR GCreatedBy IS NULL)
    ORDER BY RequestPardakhtNo DESC
END
GO
CREATE PROCEDURE usp_RequestPardakhtSelectByGTankhahCostId
    @GTankhahCostId uniqueidentifier
AS
BEGIN
    SELECT * FROM View_ReqPardakht WHERE GTankhahCostId = @GTankhahCostId
END
GO
CREATE PROCEDURE usp_RequestPardakhtSelectByGPreFactorMasterId
    @GPreFactorMasterId uniqueidentifier
AS
BEGIN
    SELECT * FROM View_ReqPardakht WHERE GPreFactorMasterId = @GPreFactorMasterId
END
GO
CREATE PROCEDURE usp_RequestPardakhtSelectByGRequestBuyId
    @GRequestBuyId uniqueidentifier
AS
BEGIN
    SELECT * FROM View_ReqPardakht WHERE GRequestBuyId = @GRequestBuyId
END
GO
-- Sets the payment status of the year's requests from their lines: 2 (paid) when every line is
-- settled by a payment carried out, 1 (payment order) when every line has a payment or a
-- payment order, else 0.
CREATE PROCEDURE usp_RequestPardakhtUpdateStatus
    @FinancialYear int
AS
BEGIN
    UPDATE RequestPardakht SET PardakhtStatusCode =
        CASE WHEN NOT EXISTS (SELECT 1 FROM RequestPardakhtDetail AS Rpd LEFT OUTER JOIN tblPardakht AS Prd ON Rpd.GPardakhtId = Prd.GPardakhtID
                    WHERE Rpd.RequestPardakhtId = RequestPardakht.RequestPardakhtId AND ISNULL(Prd.IsRequest, 1) = 1)
                THEN 2
            WHEN NOT EXISTS (SELECT 1 FROM RequestPardakhtDetail AS Rpd LEFT OUTER JOIN tblPardakht AS Prd ON Rpd.GPardakhtId = Prd.GPardakhtID
                    WHERE Rpd.RequestPardakhtId = RequestPardakht.RequestPardakhtId AND Prd.GPardakhtID IS NULL)
                THEN 1
            ELSE 0 END
    WHERE LEFT(RequestPardakhtDate, 4) = CAST(@FinancialYear AS nvarchar(4))
        AND EXISTS (SELECT 1 FROM RequestPardakhtDetail AS Rpd WHERE Rpd.RequestPardakhtId = RequestPardakht.RequestPardakhtId)
END
GO

-- RequestPardakhtDetailDAL
CREATE PROCEDURE usp_RequestPardakhtDetailInsert
    @RequestPardakhtId uniqueidentifier,
    @RpdDate nvarchar(10) = NULL,
    @Babat nvarchar(200) = NULL,
    @Price money,
    @CurrencyPrice decimal(18, 4),
    @GCurrencyTypeId uniqueidentifier,
    @CurrencyRate decimal(18, 4),
    @GSubDetailId uniqueidentifier,
    @GRequestBuyId uniqueidentifier,
    @GPreFactorMasterId uniqueidentifier,
    @GTankhahCostId uniqueidentifier,
    @CenterProjectId1 uniqueidentifier,
    @CenterProjectId2 uniqueidentifier,
    @MasrafUnitId uniqueidentifier,
    @RequestPardakhtDetailDesc nvarchar(500) = NULL,
    @RequestPardakhtStatusCode tinyint,
    @PardakhtDate nvarchar(10) = NULL,
    @CashPrice money,
    @ChequePrice money,
    @BankPrice money,
    @OwnerName nvarchar(200) = NULL,
    @ShebaNo nvarchar(50) = NULL,
    @AccountNo nvarchar(50) = NULL,
    @CardNo nvarchar(50) = NULL,
    @GSaleRequestId uniqueidentifier
AS
BEGIN
    DECLARE @RequestPardakhtDetailId uniqueidentifier
    SET @RequestPardakhtDetailId = NEWID()
    INSERT INTO RequestPardakhtDetail (RequestPardakhtDetailId, RequestPardakhtId, RpdDate, Babat, Price, CurrencyPrice, GCurrencyTypeId,
        CurrencyRate, GSubDetailId, GRequestBuyId, GPreFactorMasterId, GTankhahCostId, CenterProjectId1, CenterProjectId2, MasrafUnitId,
        RequestPardakhtDetailDesc, RequestPardakhtStatusCode, PardakhtDate, CashPrice, ChequePrice, BankPrice, OwnerName, ShebaNo,
        AccountNo, CardNo, GSaleRequestId)
    VALUES (@RequestPardakhtDetailId, @RequestPardakhtId, @RpdDate, @Babat, @Price, @CurrencyPrice, @GCurrencyTypeId,
        @CurrencyRate, @GSubDetailId, @GRequestBuyId, @GPreFactorMasterId, @GTankhahCostId, @CenterProjectId1, @CenterProjectId2, @MasrafUnitId,
        @RequestPardakhtDetailDesc, @RequestPardakhtStatusCode, @PardakhtDate, @CashPrice, @ChequePrice, @BankPrice, @OwnerName, @ShebaNo,
        @AccountNo, @CardNo, @GSaleRequestId)
    SELECT @RequestPardakhtDetailId AS RequestPardakhtDetailId
END
GO
CREATE PROCEDURE usp_RequestPardakhtDetailSelectByRequestPardakhtId
    @RequestPardakhtId uniqueidentifier
AS
BEGIN
    SELECT * FROM View_RequestPardakhtDetail WHERE RequestPardakhtId = @RequestPardakhtId ORDER BY RpdDate
END
GO
CREATE PROCEDURE usp_RequestPardakhtDetailDeleteByRequestPardakhtId
    @RequestPardakhtId uniqueidentifier
AS
BEGIN
    DELETE FROM RequestPardakhtDetail WHERE RequestPardakhtId = @RequestPardakhtId
END
GO
-- The lines in a status, of requests the user may see, that no payment settles yet or that the
-- given payment settles (the lines a payment can take up).
CREATE PROCEDURE usp_RequestPardakhtDetailSelectByRequestPardakhtStatusCode
    @RequestPardakhtStatusCode tinyint,
    @ParentGuCode uniqueidentifier,
    @GPardakhtId uniqueidentifier
AS
BEGIN
    SELECT * FROM View_RequestPardakhtDetail
    WHERE RequestPardakhtStatusCode = @RequestPardakhtStatusCode
        AND (GCreatedBy IN (SELECT GuCode FROM TUA_ChildUser WHERE ParentGuCode = @ParentGuCode) OR GCreatedBy IS NULL)
        AND (GPardakhtId IS NULL OR GPardakhtId = @GPardakhtId)
    ORDER BY RequestPardakhtNo, RpdDate
END
GO

-- PardakhtToRequestDAL
CREATE PROCEDURE usp_PardakhtToRequestInsert
    @RequestPardakhtDetailId uniqueidentifier,
    @GPardakhtId uniqueidentifier
AS
BEGIN
    DECLARE @PardakhtToRequestId uniqueidentifier
    SET @PardakhtToRequestId = NEWID()
    INSERT INTO PardakhtToRequest (PardakhtToRequestId, RequestPardakhtDetailId, GPardakhtId)
    VALUES (@PardakhtToRequestId, @RequestPardakhtDetailId, @GPardakhtId)
    SELECT @PardakhtToRequestId AS PardakhtToRequestId
END
GO
-- The request lines a payment settles, with their request and the payment's amounts.
CREATE PROCEDURE usp_PardakhtToRequestSelectByGPardakhtId
    @GPardakhtId uniqueidentifier
AS
BEGIN
    SELECT Ptr.PardakhtToRequestId, Ptr.GPardakhtId, Vrpd.RequestPardakhtId, Vrpd.RequestPardakhtDetailId, Vrpd.RequestPardakhtNo,
        Vrpd.RequestPardakhtDate, Vrpd.RequestPardakhtTime, Vrpd.RequestPardakhtDesc, Vrpd.BranchName, Vrpd.RpdDate, Vrpd.Babat,
        Vrpd.Price, Vrpd.CurrencyPrice, Vrpd.GSubDetailId, Vrpd.SubDetailName, Prd.PardakhtNo, Prd.PardakhtDate,
        Vrpd.CashPrice, Vrpd.ChequePrice, Vrpd.BankPrice
    FROM PardakhtToRequest AS Ptr
        INNER JOIN View_RequestPardakhtDetail AS Vrpd ON Ptr.RequestPardakhtDetailId = Vrpd.RequestPardakhtDetailId
        LEFT OUTER JOIN tblPardakht AS Prd ON Ptr.GPardakhtId = Prd.GPardakhtID
    WHERE Ptr.GPardakhtId = @GPardakhtId
END
GO
CREATE PROCEDURE usp_PardakhtToRequestDeleteByGPardakhtId
    @GPardakhtId uniqueidentifier
AS
BEGIN
    DELETE FROM PardakhtToRequest WHERE GPardakhtId = @GPardakhtId
END
GO

-- BankTemplateDAL. Making a template the default takes the mark off the others.
CREATE PROCEDURE usp_BankTemplateInsert
    @BtName nvarchar(100) = NULL,
    @Active bit,
    @BtDefualt bit
AS
BEGIN
    DECLARE @BankTemplateId uniqueidentifier
    SET @BankTemplateId = NEWID()
    IF @BtDefualt = 1
        UPDATE BankTemplate SET BtDefualt = 0 WHERE BtDefualt = 1
    INSERT INTO BankTemplate (BankTemplateId, BtName, Active, BtDefualt) VALUES (@BankTemplateId, @BtName, @Active, @BtDefualt)
    SELECT @BankTemplateId AS BankTemplateId
END
GO
CREATE PROCEDURE usp_BankTemplateUpdate
    @BankTemplateId uniqueidentifier,
    @BtName nvarchar(100) = NULL,
    @Active bit,
    @BtDefualt bit
AS
BEGIN
    IF @BtDefualt = 1
        UPDATE BankTemplate SET BtDefualt = 0 WHERE BtDefualt = 1 AND BankTemplateId <> @BankTemplateId
    UPDATE BankTemplate SET BtName = @BtName, Active = @Active, BtDefualt = @BtDefualt WHERE BankTemplateId = @BankTemplateId
END
GO
CREATE PROCEDURE usp_BankTemplateSelect
    @BankTemplateId uniqueidentifier
AS
BEGIN
    SELECT BankTemplateId, BtName, Active, BtDefualt FROM BankTemplate WHERE BankTemplateId = @BankTemplateId
END
GO
CREATE PROCEDURE usp_BankTemplateSelectAll
AS
BEGIN
    SELECT BankTemplateId, BtName, Active, BtDefualt FROM BankTemplate ORDER BY BtName
END
GO
CREATE PROCEDURE usp_BankTemplateDelete
    @BankTemplateId uniqueidentifier
AS
BEGIN
    DELETE FROM BankTemplate WHERE BankTemplateId = @BankTemplateId
END
GO

-- BankTransDAL: inserts the transaction (under a new id when it has none) or updates it,
-- keeping who created it and when; returns its id.
CREATE PROCEDURE usp_BankTransUpsert
    @GBankTransID uniqueidentifier,
    @BankTransNo nvarchar(20) = NULL,
    @GAccountID uniqueidentifier,
    @BankTransDate nvarchar(10) = NULL,
    @BankTransDesc nvarchar(500) = NULL,
    @BankTransCreatedBy uniqueidentifier,
    @BankTransCreatedDate nvarchar(20) = NULL,
    @AtfNo nvarchar(20) = NULL,
    @BankTransUpdatedBy uniqueidentifier,
    @BankTransUpdatedDate nvarchar(20) = NULL,
    @FinancialYear int
AS
BEGIN
    IF @GBankTransID IS NULL OR @GBankTransID = '00000000-0000-0000-0000-000000000000'
        SET @GBankTransID = NEWID()
    IF @BankTransUpdatedBy = '00000000-0000-0000-0000-000000000000'
        SET @BankTransUpdatedBy = NULL
    IF EXISTS (SELECT 1 FROM BankTrans WHERE GBankTransID = @GBankTransID)
        UPDATE BankTrans SET BankTransNo = @BankTransNo, GAccountID = @GAccountID, BankTransDate = @BankTransDate,
            BankTransDesc = @BankTransDesc, AtfNo = @AtfNo, BankTransUpdatedBy = @BankTransUpdatedBy,
            BankTransUpdatedDate = @BankTransUpdatedDate, FinancialYear = @FinancialYear
        WHERE GBankTransID = @GBankTransID
    ELSE
        INSERT INTO BankTrans (GBankTransID, BankTransNo, GAccountID, BankTransDate, BankTransDesc, AtfNo, BankTransCreatedBy,
            BankTransCreatedDate, FinancialYear)
        VALUES (@GBankTransID, @BankTransNo, @GAccountID, @BankTransDate, @BankTransDesc, @AtfNo, @BankTransCreatedBy,
            @BankTransCreatedDate, @FinancialYear)
    SELECT @GBankTransID AS GBankTransID
END
GO

-- BankTransDetailDAL
CREATE PROCEDURE usp_BankTransDetailInsert
    @GBankTransID uniqueidentifier,
    @BankTransDate nvarchar(10) = NULL,
    @GAccID uniqueidentifier,
    @Description nvarchar(500) = NULL,
    @GSubDetailID uniqueidentifier,
    @GSubDetailID5 uniqueidentifier,
    @GSubDetailID6 uniqueidentifier,
    @Debit money,
    @Credit money,
    @ArticleTypeCode tinyint
AS
BEGIN
    DECLARE @GBankTransDetailID uniqueidentifier
    SET @GBankTransDetailID = NEWID()
    INSERT INTO BankTransDetail (GBankTransDetailID, GBankTransID, BankTransDate, GAccID, Description, GSubDetailID, GSubDetailID5,
        GSubDetailID6, Debit, Credit, ArticleTypeCode)
    VALUES (@GBankTransDetailID, @GBankTransID, @BankTransDate, @GAccID, @Description, @GSubDetailID, @GSubDetailID5,
        @GSubDetailID6, @Debit, @Credit, @ArticleTypeCode)
    SELECT @GBankTransDetailID AS GBankTransDetailID
END
GO

-- LiquidityDAL. The balance of a bank account (its bank ledger account and sub-detail) or a
-- cash box (its ledger account and sub-detail) is Debit - Credit of the year's vouchers up to
-- @ToDate (vouchers with Status 9 are void). Paid: issued cheques not yet cashed (CheckStatus 1);
-- Transfer: received cheques deposited to the account for collection (CheckStatus 1); CashCheque:
-- received cheques held in the cash box (CheckStatus 0).
CREATE PROCEDURE usp_CurrentAccountSelectReport
    @ToDate nvarchar(10) = NULL,
    @FinancialYear int
AS
BEGIN
    SELECT Acn.GAccountId, Acn.AccountName, Acn.AccountNo,
        ISNULL((SELECT SUM(ISNULL(Srad.Debit, 0) - ISNULL(Srad.Credit, 0)) FROM tblSanad AS Snd INNER JOIN tblSanadrad AS Srad ON Snd.GSanadID = Srad.GSanadID
            WHERE Snd.FinancialYear = @FinancialYear AND Snd.SanadDate <= @ToDate AND ISNULL(Snd.Status, 0) < 9
                AND Srad.GAccID = Acn.GBankID AND Srad.GSubDetailID = Acn.GBankSubDetailID4), 0) AS Mojodi,
        ISNULL((SELECT SUM(CheckPrice) FROM tblCheckDetail WHERE CheckStatus = 1 AND GAccountId = Acn.GAccountId), 0) AS Paid,
        ISNULL((SELECT SUM(CheckPrice) FROM tblChkd WHERE CheckStatus = 1 AND GDarJarID = Acn.GAccountId), 0) AS Transfer
    FROM tblAccountNo AS Acn
    ORDER BY Acn.AccountName
END
GO
CREATE PROCEDURE usp_CashSelectReport
    @ToDate nvarchar(10) = NULL,
    @FinancialYear int
AS
BEGIN
    SELECT C.GCashID AS GCashId, C.CashName,
        ISNULL((SELECT SUM(ISNULL(Srad.Debit, 0) - ISNULL(Srad.Credit, 0)) FROM tblSanad AS Snd INNER JOIN tblSanadrad AS Srad ON Snd.GSanadID = Srad.GSanadID
            WHERE Snd.FinancialYear = @FinancialYear AND Snd.SanadDate <= @ToDate AND ISNULL(Snd.Status, 0) < 9
                AND Srad.GAccID = C.GAccID AND Srad.GSubDetailID = C.GTafzilID), 0) AS CashMojodi,
        ISNULL((SELECT SUM(CheckPrice) FROM tblChkd WHERE CheckStatus = 0 AND GCashID = C.GCashID), 0) AS CashCheque
    FROM Cash AS C
    ORDER BY C.CashName
END
GO

-- VatOperationDAL: marking an operation twice keeps one mark (its id is returned again).
CREATE PROCEDURE usp_VatOperationInsert
    @OperKindCode tinyint,
    @GOperID uniqueidentifier
AS
BEGIN
    DECLARE @GVatOperationID uniqueidentifier
    SELECT @GVatOperationID = GVatOperationID FROM VatOperation WHERE GOperID = @GOperID AND OperKindCode = @OperKindCode
    IF @GVatOperationID IS NULL
    BEGIN
        SET @GVatOperationID = NEWID()
        INSERT INTO VatOperation (GVatOperationID, GOperID, OperKindCode) VALUES (@GVatOperationID, @GOperID, @OperKindCode)
    END
    SELECT @GVatOperationID AS GVatOperationID
END
GO
CREATE PROCEDURE usp_VatOperationSelect
    @GOperID uniqueidentifier,
    @OperKindCode tinyint
AS
BEGIN
    SELECT CASE WHEN EXISTS (SELECT 1 FROM VatOperation WHERE GOperID = @GOperID AND OperKindCode = @OperKindCode) THEN 1 ELSE 0 END AS IsVat
END
GO
CREATE PROCEDURE usp_VatOperationDelete
    @GOperID uniqueidentifier,
    @OperKindCode tinyint
AS
BEGIN
    DELETE FROM VatOperation WHERE GOperID = @GOperID AND OperKindCode = @OperKindCode
END
GO
