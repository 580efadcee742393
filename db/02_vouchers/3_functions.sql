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
