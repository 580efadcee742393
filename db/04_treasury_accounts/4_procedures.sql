-- Area 4 (receipts, payments, cash boxes and bank accounts): stored procedures.
-- Insert procedures whose result the DAL reads as a Guid select the new row's Guid key.

-- CashDAL
CREATE PROCEDURE usp_CashInsert
    @CashName nvarchar(100),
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
    @CashName nvarchar(100),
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
    @AccountNo nvarchar(50),
    @AccountName nvarchar(200),
    @AccFirstPrice decimal(18, 0),
    @AccPrice decimal(18, 0),
    @Description nvarchar(500),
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
    @AccountNo nvarchar(50),
    @AccountName nvarchar(200),
    @AccFirstPrice decimal(18, 0),
    @AccPrice decimal(18, 0),
    @Description nvarchar(500),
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
