-- Area 2 (vouchers): functions.

-- MiladiTOShamsi (SharhDAL.Select_RptLog, ControlAsnadDAL): a Gregorian date as the Persian
-- (Shamsi) date yyyy/mm/dd that dates are stored and compared in; NULL gives NULL.
CREATE FUNCTION MiladiTOShamsi (@Date datetime)
RETURNS nvarchar(10)
AS
BEGIN
    IF @Date IS NULL RETURN NULL
    DECLARE @gy int, @gm int, @gd int, @gy2 int, @days int, @jy int, @jm int, @jd int
    SET @gy = YEAR(@Date)
    SET @gm = MONTH(@Date)
    SET @gd = DAY(@Date)
    SET @gy2 = CASE WHEN @gm > 2 THEN @gy + 1 ELSE @gy END
    SET @days = 355666 + 365 * @gy + (@gy2 + 3) / 4 - (@gy2 + 99) / 100 + (@gy2 + 399) / 400 + @gd
        + CASE @gm WHEN 1 THEN 0 WHEN 2 THEN 31 WHEN 3 THEN 59 WHEN 4 THEN 90 WHEN 5 THEN 120 WHEN 6 THEN 151
            WHEN 7 THEN 181 WHEN 8 THEN 212 WHEN 9 THEN 243 WHEN 10 THEN 273 WHEN 11 THEN 304 ELSE 334 END
    SET @jy = -1595 + 33 * (@days / 12053)
    SET @days = @days % 12053
    SET @jy = @jy + 4 * (@days / 1461)
    SET @days = @days % 1461
    IF @days > 365
    BEGIN
        SET @jy = @jy + (@days - 1) / 365
        SET @days = (@days - 1) % 365
    END
    IF @days < 186
    BEGIN
        SET @jm = 1 + @days / 31
        SET @jd = 1 + @days % 31
    END
    ELSE
    BEGIN
        SET @jm = 7 + (@days - 186) / 30
        SET @jd = 1 + (@days - 186) % 30
    END
    RETURN CAST(@jy AS nvarchar(4)) + '/' + RIGHT('0' + CAST(@jm AS nvarchar(2)), 2) + '/' + RIGHT('0' + CAST(@jd AS nvarchar(2)), 2)
END
GO
-- Area 2 (vouchers): functions.

-- SanadData's account reviews (the usp_Moroor... procedures): the balanced voucher lines of
-- @FinancialYear up to @TDate that user @GuCode may see (those its child users created, or of
-- no creator), without the temporary-accounts and the year's closing vouchers unless asked
-- for. IsBefore marks the opening balance: lines dated before @FDate and the opening voucher
-- @GFirstSanadID. DebitArzi/CreditArzi are the currency amounts of debit and credit lines.
CREATE FUNCTION fun_MoroorLines (@FinancialYear int, @FDate nvarchar(10), @TDate nvarchar(10), @GuCode uniqueidentifier,
    @GFirstSanadID uniqueidentifier, @CloseTempSanad bit, @CloseYearSanad bit)
RETURNS TABLE
AS
RETURN (
    SELECT VM.GSanadID, VM.GAccID, VM.AccCode, VM.GSubDetailID, VM.GSubDetailID5, VM.GSubDetailID6, VM.GCurrencyTypeID, VM.CurrencyTypeName,
        CASE WHEN VM.SanadDate < @FDate OR VM.GSanadID = @GFirstSanadID THEN 1 ELSE 0 END AS IsBefore,
        VM.Debit, VM.Credit,
        CASE WHEN VM.Debit > 0 THEN ISNULL(VM.CurrencyPrice, 0) ELSE 0 END AS DebitArzi,
        CASE WHEN VM.Credit > 0 THEN ISNULL(VM.CurrencyPrice, 0) ELSE 0 END AS CreditArzi
    FROM View_Moroor AS VM
    WHERE VM.FinancialYear = @FinancialYear AND VM.Status <> 9 AND VM.SanadDate <= @TDate
        AND (VM.CreatedBy IS NULL OR VM.CreatedBy IN (SELECT GuCode FROM TUA_ChildUser WHERE ParentGuCode = @GuCode))
        AND (@CloseTempSanad = 1 OR VM.GSanadID NOT IN (SELECT GCloseTempSanadID FROM tblGlobalValue WHERE GCloseTempSanadID IS NOT NULL))
        AND (@CloseYearSanad = 1 OR VM.GSanadID NOT IN (SELECT GCloseYearSanadID FROM tblGlobalValue WHERE GCloseYearSanadID IS NOT NULL))
)
GO
-- The drill-downs (usp_MoroorRiz...): the lines of fun_MoroorLines that belong to row @GAccId of
-- level @MainLevelCode: levels 1 to 3 the lines whose account code starts with that account's code,
-- 4 to 6 the lines carrying that detail account in that detail column, 7 that currency.
CREATE FUNCTION fun_MoroorRizLines (@FinancialYear int, @FDate nvarchar(10), @TDate nvarchar(10), @GuCode uniqueidentifier,
    @GFirstSanadID uniqueidentifier, @CloseTempSanad bit, @CloseYearSanad bit, @GAccId uniqueidentifier, @MainLevelCode int)
RETURNS TABLE
AS
RETURN (
    SELECT L.*
    FROM dbo.fun_MoroorLines(@FinancialYear, @FDate, @TDate, @GuCode, @GFirstSanadID, @CloseTempSanad, @CloseYearSanad) AS L
    WHERE (@MainLevelCode < 4 AND L.AccCode LIKE ISNULL((SELECT AccCode FROM tblCoding WHERE GAccID = @GAccId), '') + '%')
        OR (@MainLevelCode = 4 AND L.GSubDetailID = @GAccId) OR (@MainLevelCode = 5 AND L.GSubDetailID5 = @GAccId)
        OR (@MainLevelCode = 6 AND L.GSubDetailID6 = @GAccId) OR (@MainLevelCode = 7 AND L.GCurrencyTypeID = @GAccId)
)
GO
