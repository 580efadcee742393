-- Area 2 (vouchers): stored procedures.

-- SanadradData.Insert: one voucher line; the line gets a new GSanadradID here. An empty Guid for a
-- detail-ledger item, the VAT item or the tax user means none and is stored as NULL.
CREATE PROCEDURE stp_tblSanadrad
    @GSanadID uniqueidentifier,
    @GAccID uniqueidentifier,
    @Debit money,
    @Credit money,
    @AccKind tinyint,
    @SerialId int,
    @Description nvarchar(500),
    @GSubDetailID uniqueidentifier,
    @GSubDetailID5 uniqueidentifier,
    @GSubDetailID6 uniqueidentifier,
    @GCurrencyTypeID uniqueidentifier,
    @CurrencyPrice decimal(18, 4),
    @CurrencyRate decimal(18, 4),
    @GCompanyID uniqueidentifier,
    @VatKind int,
    @MashmolKind int,
    @GSubDetailIDVAT uniqueidentifier,
    @CreatedBy uniqueidentifier,
    @CreatedDate datetime,
    @ArticleTypeCode int,
    @TaxId nvarchar(50),
    @TaxIdUserId uniqueidentifier,
    @TaxIdDateTime datetime
AS
BEGIN
    DECLARE @NG uniqueidentifier
    SET @NG = '00000000-0000-0000-0000-000000000000'
    INSERT INTO tblSanadrad (GSanadradID, GSanadID, GAccID, Debit, Credit, AccKind, SerialId, Description, GSubDetailID,
        GSubDetailID5, GSubDetailID6, GCurrencyTypeID, CurrencyPrice, CurrencyRate, GCompanyID, VatKind, MashmolKind,
        GSubDetailIDVAT, CreatedBy, CreatedDate, ArticleTypeCode, TaxId, TaxIdUserId, TaxIdDateTime)
    VALUES (NEWID(), @GSanadID, @GAccID, @Debit, @Credit, @AccKind, @SerialId, @Description, NULLIF(@GSubDetailID, @NG),
        NULLIF(@GSubDetailID5, @NG), NULLIF(@GSubDetailID6, @NG), @GCurrencyTypeID, @CurrencyPrice, @CurrencyRate, @GCompanyID, @VatKind, @MashmolKind,
        NULLIF(@GSubDetailIDVAT, @NG), @CreatedBy, @CreatedDate, @ArticleTypeCode, @TaxId, NULLIF(@TaxIdUserId, @NG), @TaxIdDateTime)
END
GO
-- SanadradData.CheckCredKind: the lines that @GuCode left in TmpSrad, checked against the nature
-- (CredKind) of their accounts: for each account and detail-ledger items of those lines, the
-- balance up to the line's date in @FinancialYear (saved lines of other vouchers than @GSanadID,
-- plus the lines in TmpSrad) must not be in credit for a debit-natured account (CredKind 1) nor
-- in debit for a credit-natured one (CredKind 2). One row per balance that breaks the rule.
CREATE PROCEDURE usp_Sanad_CheckCredKind
    @FinancialYear int,
    @GuCode uniqueidentifier,
    @GSanadID uniqueidentifier = NULL
AS
BEGIN
    DECLARE @NG uniqueidentifier
    SET @NG = '00000000-0000-0000-0000-000000000000'

    SELECT Cd.AccCode, Sdtl.SubDetailCode, Sdtl.SubDetailName, Chk.SanadDate, Chk.Remain,
        CASE Cd.CredKind WHEN '1' THEN N'بدهکار' ELSE N'بستانکار' END AS Title
    FROM (SELECT T.GAccId, T.GSubDetailID, T.GSubDetailID5, T.GSubDetailID6, MAX(T.SanadDate) AS SanadDate,
            SUM(T.Debit) - SUM(T.Credit) + ISNULL((SELECT SUM(Srd.Debit) - SUM(Srd.Credit)
                FROM tblSanadrad AS Srd INNER JOIN tblSanad AS Snd ON Srd.GSanadID = Snd.GSanadID
                WHERE Snd.FinancialYear = @FinancialYear AND Snd.SanadDate <= MAX(T.SanadDate)
                    AND Snd.GSanadID <> ISNULL(@GSanadID, @NG) AND Srd.GAccID = T.GAccId
                    AND ISNULL(Srd.GSubDetailID, @NG) = T.GSubDetailID
                    AND ISNULL(Srd.GSubDetailID5, @NG) = T.GSubDetailID5
                    AND ISNULL(Srd.GSubDetailID6, @NG) = T.GSubDetailID6), 0) AS Remain
          FROM (SELECT GAccId, ISNULL(GSubDetailID, @NG) AS GSubDetailID, ISNULL(GSubDetailID5, @NG) AS GSubDetailID5,
                    ISNULL(GSubDetailID6, @NG) AS GSubDetailID6, SanadDate, Debit, Credit
                FROM TmpSrad WHERE GuCode = @GuCode) AS T
          GROUP BY T.GAccId, T.GSubDetailID, T.GSubDetailID5, T.GSubDetailID6) AS Chk
        INNER JOIN tblCoding AS Cd ON Chk.GAccId = Cd.GAccID
        LEFT OUTER JOIN tblSubDetailGroup AS Sdtl ON Chk.GSubDetailID = Sdtl.GSubDetailID
    WHERE (Cd.CredKind = '1' AND Chk.Remain < 0) OR (Cd.CredKind = '2' AND Chk.Remain > 0)
    ORDER BY Cd.AccCode, Sdtl.SubDetailCode
END
GO
-- SanadradData.GetSumDebitCredit: the balance (debit less credit) in @FinancialYear of the lines
-- of account @AccCode with the given detail-ledger codes; an empty or NULL code leaves its level
-- unfiltered. NULL when no line matches.
CREATE PROCEDURE usp_GetSumDebitCredit
    @FinancialYear int,
    @AccCode nvarchar(50),
    @SubdetailCode nvarchar(50) = NULL,
    @SubdetailCode5 nvarchar(50) = NULL,
    @SubdetailCode6 nvarchar(50) = NULL
AS
BEGIN
    SELECT SUM(Debit) - SUM(Credit)
    FROM View_Sanadrad
    WHERE FinancialYear = @FinancialYear AND AccCode = @AccCode AND Status <> 9
        AND (ISNULL(@SubdetailCode, '') = '' OR SubDetailCode = @SubdetailCode)
        AND (ISNULL(@SubdetailCode5, '') = '' OR SubDetailCode5 = @SubdetailCode5)
        AND (ISNULL(@SubdetailCode6, '') = '' OR SubDetailCode6 = @SubdetailCode6)
END
GO
-- SanadradData.SelectProfitSanad: debit and credit totals of the profit-and-loss (temporary,
-- TempKind 2) accounts between @FromDate and @ToDate, rolled up to the account whose code is the
-- first @LenKol characters of theirs; the year's temporary-accounts closing voucher is left out,
-- and a non-NULL @GSubDetailID keeps only lines that carry it at level 4, 5 or 6. RowId numbers the
-- rows in their order.
CREATE PROCEDURE usp_ProfitSanadSelectAll
    @FinancialYear int,
    @FromDate nvarchar(10),
    @ToDate nvarchar(10),
    @LenKol int,
    @GSubDetailID uniqueidentifier = NULL
AS
BEGIN
    SELECT ROW_NUMBER() OVER (ORDER BY SUM(Srd.Credit), SUM(Srd.Debit), C.AccCode) AS RowId,
        C.GAccID, C.AccCode, C.AccKind, C.AccName AS Description,
        ISNULL(SUM(Srd.Debit), 0) AS Debit, ISNULL(SUM(Srd.Credit), 0) AS Credit
    FROM tblSanadrad AS Srd
        INNER JOIN tblSanad AS Snd ON Srd.GSanadID = Snd.GSanadID
        INNER JOIN tblCoding AS Cd ON Srd.GAccID = Cd.GAccID
        INNER JOIN tblCoding AS C ON SUBSTRING(Cd.AccCode, 1, @LenKol) = C.AccCode
    WHERE Snd.FinancialYear = @FinancialYear AND Snd.SanadDate BETWEEN @FromDate AND @ToDate
        AND Cd.TempKind = '2' AND Snd.Status <> 9
        AND Snd.GSanadID NOT IN (SELECT GCloseTempSanadID FROM tblGlobalValue WHERE GCloseTempSanadID IS NOT NULL)
        AND (@GSubDetailID IS NULL OR Srd.GSubDetailID = @GSubDetailID OR Srd.GSubDetailID5 = @GSubDetailID OR Srd.GSubDetailID6 = @GSubDetailID)
    GROUP BY C.GAccID, C.AccCode, C.AccKind, C.AccName
    ORDER BY RowId
END
GO
-- SanadForExcelDAL.ImportSanadFromExcel: posts the staged spreadsheet rows as vouchers created by
-- @CreatedBy. Rows are grouped into vouchers by GSanadID and SanadNo (an empty GSanadID gets a new
-- one); a voucher that tblSanad already holds under both is left alone, as are its rows. Codes are
-- resolved to the account, detail-ledger items and currency; a row whose account code is unknown
-- is not posted. The posted rows leave the staging table.
CREATE PROCEDURE usp_ImportSanadFromExcel
    @CreatedBy uniqueidentifier
AS
BEGIN
    DECLARE @NG uniqueidentifier
    SET @NG = '00000000-0000-0000-0000-000000000000'

    SELECT Tmp.Id, ISNULL(Tmp.GSanadID, @NG) AS GSanadID, Tmp.SanadNo INTO #Posted
    FROM tblSanadradExcelTemp AS Tmp INNER JOIN tblCoding AS Cd ON Tmp.AccCode = Cd.AccCode
    WHERE NOT EXISTS (SELECT 1 FROM tblSanad WHERE tblSanad.GSanadID = Tmp.GSanadID AND tblSanad.SanadNo = Tmp.SanadNo)

    SELECT GSanadID, SanadNo, CASE WHEN GSanadID = @NG THEN NEWID() ELSE GSanadID END AS NewGSanadID INTO #Snd
    FROM (SELECT DISTINCT GSanadID, SanadNo FROM #Posted) AS P

    INSERT INTO tblSanad (GSanadID, SanadNo, SanadDate, SanadDesc, FinancialYear, OperKind, Status, CreatedBy, CreatedDate)
    SELECT S.NewGSanadID, S.SanadNo, MIN(Tmp.SanadDate), MIN(Tmp.SanadDesc), MIN(Tmp.FinancialYear), 1, 0, @CreatedBy,
        CONVERT(nvarchar(20), GETDATE(), 120)
    FROM #Snd AS S
        INNER JOIN #Posted AS P ON P.GSanadID = S.GSanadID AND P.SanadNo = S.SanadNo
        INNER JOIN tblSanadradExcelTemp AS Tmp ON Tmp.Id = P.Id
    GROUP BY S.NewGSanadID, S.SanadNo

    INSERT INTO tblSanadrad (GSanadradID, GSanadID, GAccID, Debit, Credit, SerialId, Description, GSubDetailID, GSubDetailID5,
        GSubDetailID6, GCurrencyTypeID, CurrencyPrice, CurrencyRate, CreatedBy, CreatedDate, ArticleTypeCode)
    SELECT NEWID(), S.NewGSanadID, Cd.GAccID, ISNULL(Tmp.Debit, 0), ISNULL(Tmp.Credit, 0), Tmp.Id, ISNULL(Tmp.Description, ''),
        S4.GSubDetailID, S5.GSubDetailID, S6.GSubDetailID, Tmp.GCurrencyTypeID, Tmp.CurrencyPrice, Tmp.CurrencyRate,
        @CreatedBy, GETDATE(), 0
    FROM #Posted AS P
        INNER JOIN #Snd AS S ON P.GSanadID = S.GSanadID AND P.SanadNo = S.SanadNo
        INNER JOIN tblSanadradExcelTemp AS Tmp ON Tmp.Id = P.Id
        INNER JOIN tblCoding AS Cd ON Tmp.AccCode = Cd.AccCode
        LEFT OUTER JOIN tblSubDetailGroup AS S4 ON Tmp.SubDetailCode = S4.SubDetailCode
        LEFT OUTER JOIN tblSubDetailGroup AS S5 ON Tmp.SubDetailCode5 = S5.SubDetailCode
        LEFT OUTER JOIN tblSubDetailGroup AS S6 ON Tmp.SubDetailCode6 = S6.SubDetailCode

    DELETE FROM tblSanadradExcelTemp WHERE Id IN (SELECT Id FROM #Posted)
    DROP TABLE #Snd
    DROP TABLE #Posted
END
GO
-- SharhDAL.Select: one stock description by its byte id.
CREATE PROCEDURE usp_tblSharhSelect
    @sharhID tinyint
AS
BEGIN
    SELECT sharhID, GsharhID, sharh, GCompanyID FROM tblSharh WHERE sharhID = @sharhID
END
GO
-- Keeps the lines of deleted vouchers (SanadradData.SelectAllDeleted, SelectDeletedBySanadID).
CREATE TRIGGER trg_tblSanadrad_Delete ON tblSanadrad
AFTER DELETE
AS
BEGIN
    INSERT INTO tblSanadrad_Deleted (SanadradID, GSanadradID, GSanadID, GAccID, Debit, Credit, AccKind, SerialId, Description,
        GSubDetailID, GSubDetailID5, GSubDetailID6, GCurrencyTypeID, CurrencyPrice, CurrencyRate, GCompanyID, VatKind, MashmolKind,
        GSubDetailIDVAT, CreatedBy, CreatedDate, TaxId, TaxIdUserId, TaxIdDateTime)
    SELECT SanadradID, GSanadradID, GSanadID, GAccID, Debit, Credit, AccKind, SerialId, Description,
        GSubDetailID, GSubDetailID5, GSubDetailID6, GCurrencyTypeID, CurrencyPrice, CurrencyRate, GCompanyID, VatKind, MashmolKind,
        GSubDetailIDVAT, CreatedBy, CreatedDate, TaxId, TaxIdUserId, TaxIdDateTime
    FROM deleted
    WHERE GSanadradID NOT IN (SELECT GSanadradID FROM tblSanadrad_Deleted)
END
GO
