-- Area 2 (vouchers): stored procedures.

-- SanadradData.Insert: one voucher line; the line gets a new GSanadradID here. The detail-ledger
-- items are stored as passed, the empty Guid for none (the DAL's readers compare with it); an
-- empty Guid for the VAT item or the tax user means none and is stored as NULL.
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
    VALUES (NEWID(), @GSanadID, @GAccID, @Debit, @Credit, @AccKind, @SerialId, @Description, @GSubDetailID,
        @GSubDetailID5, @GSubDetailID6, @GCurrencyTypeID, @CurrencyPrice, @CurrencyRate, @GCompanyID, @VatKind, @MashmolKind,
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
-- resolved to the account, detail-ledger items (the empty Guid for none) and currency; a row whose
-- account code is unknown is not posted. An imported voucher is one entered by hand (OperKind 0).
-- The posted rows leave the staging table.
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
    SELECT S.NewGSanadID, S.SanadNo, MIN(Tmp.SanadDate), MIN(Tmp.SanadDesc), MIN(Tmp.FinancialYear), 0, 0, @CreatedBy,
        CONVERT(nvarchar(20), GETDATE(), 120)
    FROM #Snd AS S
        INNER JOIN #Posted AS P ON P.GSanadID = S.GSanadID AND P.SanadNo = S.SanadNo
        INNER JOIN tblSanadradExcelTemp AS Tmp ON Tmp.Id = P.Id
    GROUP BY S.NewGSanadID, S.SanadNo

    INSERT INTO tblSanadrad (GSanadradID, GSanadID, GAccID, Debit, Credit, SerialId, Description, GSubDetailID, GSubDetailID5,
        GSubDetailID6, GCurrencyTypeID, CurrencyPrice, CurrencyRate, CreatedBy, CreatedDate, ArticleTypeCode)
    SELECT NEWID(), S.NewGSanadID, Cd.GAccID, ISNULL(Tmp.Debit, 0), ISNULL(Tmp.Credit, 0), Tmp.Id, ISNULL(Tmp.Description, ''),
        ISNULL(S4.GSubDetailID, @NG), ISNULL(S5.GSubDetailID, @NG), ISNULL(S6.GSubDetailID, @NG), Tmp.GCurrencyTypeID, Tmp.CurrencyPrice, Tmp.CurrencyRate,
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
-- The integer keys SubDetailID, SubDetailID5 and SubDetailID6 of every voucher line written are
-- those of its detail-ledger items in tblSubDetailGroup, NULL for none
-- (SanadradData.UpdateForFixArticle fills a level only on the lines whose key is empty). The
-- keys are set only when one differs, so the trigger's own update leaves it nothing to do.
CREATE TRIGGER trg_tblSanadrad_SubDetailID ON tblSanadrad
AFTER INSERT, UPDATE
AS
BEGIN
    IF EXISTS (SELECT 1 FROM inserted AS I
            LEFT OUTER JOIN tblSubDetailGroup AS S4 ON S4.GSubDetailID = I.GSubDetailID
            LEFT OUTER JOIN tblSubDetailGroup AS S5 ON S5.GSubDetailID = I.GSubDetailID5
            LEFT OUTER JOIN tblSubDetailGroup AS S6 ON S6.GSubDetailID = I.GSubDetailID6
        WHERE ISNULL(I.SubDetailID, 0) <> ISNULL(S4.SubDetailID, 0) OR ISNULL(I.SubDetailID5, 0) <> ISNULL(S5.SubDetailID, 0)
            OR ISNULL(I.SubDetailID6, 0) <> ISNULL(S6.SubDetailID, 0))
        UPDATE tblSanadrad SET
            SubDetailID = (SELECT SubDetailID FROM tblSubDetailGroup WHERE tblSubDetailGroup.GSubDetailID = tblSanadrad.GSubDetailID),
            SubDetailID5 = (SELECT SubDetailID FROM tblSubDetailGroup WHERE tblSubDetailGroup.GSubDetailID = tblSanadrad.GSubDetailID5),
            SubDetailID6 = (SELECT SubDetailID FROM tblSubDetailGroup WHERE tblSubDetailGroup.GSubDetailID = tblSanadrad.GSubDetailID6)
        WHERE GSanadradID IN (SELECT GSanadradID FROM inserted)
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
-- Area 2 (vouchers): stored procedures.

-- SanadData.Insert: saves a voucher header and selects its GSanadID. An empty GSanadID (or one
-- no voucher has) inserts a new voucher, an existing one is updated in place. An empty SanadNo
-- takes the year's next number (six digits, '000013'), or keeps the voucher's own number on an
-- update; a number that another voucher of the year already has is refused. Empty user ids
-- are stored as NULL; an empty GOperID (a voucher no operation produced) is kept.
CREATE PROCEDURE usp_SanadUpdate
    @GSanadID uniqueidentifier,
    @SanadNo nvarchar(20) = '',
    @SanadDate nvarchar(10) = NULL,
    @TaxID nvarchar(50) = NULL,
    @SanadDesc nvarchar(500) = '',
    @OperKind tinyint = 0,
    @OperID int = 0,
    @GOperID uniqueidentifier = NULL,
    @Status tinyint = 0,
    @FinancialYear int,
    @CreatedBy uniqueidentifier = NULL,
    @CreatedDate nvarchar(20) = NULL,
    @LastUpdatedBy uniqueidentifier = NULL,
    @LastUpdatedDate nvarchar(20) = '',
    @OkBy uniqueidentifier = NULL,
    @OkDate nvarchar(20) = '',
    @GCompanyID uniqueidentifier = NULL,
    @IsMerge bit = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Empty uniqueidentifier, @Exists bit
    SET @Empty = '00000000-0000-0000-0000-000000000000'
    IF @GSanadID IS NULL OR @GSanadID = @Empty
        SET @GSanadID = NEWID()
    SET @Exists = 0
    IF EXISTS (SELECT 1 FROM tblSanad WHERE GSanadID = @GSanadID)
        SET @Exists = 1
    IF @CreatedBy = @Empty SET @CreatedBy = NULL
    IF @LastUpdatedBy = @Empty SET @LastUpdatedBy = NULL
    IF @OkBy = @Empty SET @OkBy = NULL

    IF ISNULL(@SanadNo, '') = '' AND @Exists = 1
        SELECT @SanadNo = SanadNo FROM tblSanad WHERE GSanadID = @GSanadID
    IF ISNULL(@SanadNo, '') = ''
        SELECT @SanadNo = RIGHT('000000' + CAST(ISNULL(MAX(CAST(SanadNo AS bigint)), 0) + 1 AS nvarchar(10)), 6)
        FROM tblSanad WHERE FinancialYear = @FinancialYear
    IF EXISTS (SELECT 1 FROM tblSanad WHERE FinancialYear = @FinancialYear AND SanadNo = @SanadNo AND GSanadID <> @GSanadID)
    BEGIN
        RAISERROR(N'Duplicate voucher number %s in financial year %d.', 16, 1, @SanadNo, @FinancialYear)
        RETURN
    END

    IF @Exists = 1
        UPDATE tblSanad SET SanadNo = @SanadNo, SanadDate = @SanadDate, TaxID = @TaxID, SanadDesc = @SanadDesc, OperKind = @OperKind,
            OperID = @OperID, GOperID = @GOperID, Status = @Status, FinancialYear = @FinancialYear, LastUpdatedBy = @LastUpdatedBy,
            LastUpdatedDate = @LastUpdatedDate, OkBy = @OkBy, OkDate = @OkDate, GCompanyID = @GCompanyID, IsMerge = @IsMerge
        WHERE GSanadID = @GSanadID
    ELSE
    BEGIN
        DECLARE @SanadMosalsal int, @SanadTime nvarchar(10)
        SELECT @SanadMosalsal = ISNULL(MAX(SanadMosalsal), 0) + 1 FROM tblSanad WHERE FinancialYear = @FinancialYear
        SET @SanadTime = CONVERT(nvarchar(8), GETDATE(), 108)
        INSERT INTO tblSanad (GSanadID, SanadNo, SanadMosalsal, SanadDate, SanadTime, SanadDesc, OperKind, OperID, GOperID, Status,
            CreatedBy, CreatedDate, LastUpdatedBy, LastUpdatedDate, OkBy, OkDate, FinancialYear, GCompanyID, IsMerge, TaxID, ZamimeCount)
        VALUES (@GSanadID, @SanadNo, @SanadMosalsal, @SanadDate, @SanadTime, @SanadDesc, @OperKind, @OperID, @GOperID, @Status,
            @CreatedBy, @CreatedDate, @LastUpdatedBy, @LastUpdatedDate, @OkBy, @OkDate, @FinancialYear, @GCompanyID, @IsMerge, @TaxID, 0)
    END
    SELECT @GSanadID AS GSanadID
END
GO
-- SanadData.SelectAllWithOperKindName: the year's vouchers that a child user of @ParentGuCode
-- created (or that have no creator), with the operation kind's title, newest number first.
CREATE PROCEDURE usp_SanadSelectAll
    @ParentGuCode uniqueidentifier,
    @FinancialYear int
AS
BEGIN
    SELECT * FROM View_Sanad
    WHERE FinancialYear = @FinancialYear
        AND (CreatedBy IN (SELECT GuCode FROM TUA_ChildUser WHERE ParentGuCode = @ParentGuCode) OR CreatedBy IS NULL)
    ORDER BY CAST(SanadNo AS bigint) DESC
END
GO
-- The same list for the ERP edition of the program.
CREATE PROCEDURE usp_SanadErpSelectAll
    @ParentGuCode uniqueidentifier,
    @FinancialYear int
AS
BEGIN
    EXEC usp_SanadSelectAll @ParentGuCode = @ParentGuCode, @FinancialYear = @FinancialYear
END
GO
-- SanadData.ConvertTajmieSanadByGuid: makes the summarised voucher @GSanadID (tblSanad2) a real
-- voucher: its header goes to tblSanad (when no voucher has that id yet), the lines of every
-- voucher it covers move to it, those vouchers are deleted, and the summary then covers itself
-- only. A summary of more than one voucher becomes a merged voucher (IsMerge = 1).
CREATE PROCEDURE usp_ConvertTajmieSanadByGuid
    @GSanadID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    IF NOT EXISTS (SELECT 1 FROM tblSanad2 WHERE GSanadID = @GSanadID)
        RETURN
    DECLARE @Count int
    SELECT @Count = COUNT(*) FROM tblSanadrad2 WHERE GSanadID = @GSanadID
    IF NOT EXISTS (SELECT 1 FROM tblSanad WHERE GSanadID = @GSanadID)
        INSERT INTO tblSanad (GSanadID, SanadNo, SanadMosalsal, SanadDate, SanadDesc, OperKind, Status, CreatedBy, CreatedDate,
            LastUpdatedBy, LastUpdatedDate, FinancialYear, GCompanyID, IsMerge, ZamimeCount)
        SELECT GSanadID, SanadNo, (SELECT ISNULL(MAX(SanadMosalsal), 0) + 1 FROM tblSanad WHERE FinancialYear = S2.FinancialYear),
            SanadDate, SanadDesc, 0, ISNULL(Status, 0), CreatedBy, CreatedDate, LastUpdatedBy, LastUpdatedDate, FinancialYear, GCompanyID, 0, 0
        FROM tblSanad2 AS S2 WHERE GSanadID = @GSanadID
    ELSE
        UPDATE tblSanad SET SanadDate = S2.SanadDate, SanadDesc = S2.SanadDesc
        FROM tblSanad INNER JOIN tblSanad2 AS S2 ON tblSanad.GSanadID = S2.GSanadID
        WHERE tblSanad.GSanadID = @GSanadID
    UPDATE tblSanadrad SET GSanadID = @GSanadID
    WHERE GSanadID IN (SELECT GSerialId FROM tblSanadrad2 WHERE GSanadID = @GSanadID AND GSerialId <> @GSanadID)
    DELETE FROM tblSanad
    WHERE GSanadID IN (SELECT GSerialId FROM tblSanadrad2 WHERE GSanadID = @GSanadID AND GSerialId <> @GSanadID)
    IF @Count > 1
        UPDATE tblSanad SET IsMerge = 1 WHERE GSanadID = @GSanadID
    DELETE FROM tblSanadrad2 WHERE GSanadID = @GSanadID
    INSERT INTO tblSanadrad2 (GSanadradID, GSanadID, GCompanyID, GSerialId)
    SELECT NEWID(), GSanadID, GCompanyID, GSanadID FROM tblSanad2 WHERE GSanadID = @GSanadID
END
GO
-- SanadData.ConvertTajmieSanad: the same for the summary that covers voucher @GSanadID.
CREATE PROCEDURE usp_ConvertTajmieSanad
    @GSanadID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @GSummaryID uniqueidentifier
    SELECT TOP 1 @GSummaryID = GSanadID FROM tblSanadrad2 WHERE GSerialId = @GSanadID
    IF @GSummaryID IS NOT NULL
        EXEC usp_ConvertTajmieSanadByGuid @GSanadID = @GSummaryID
END
GO


-- SanadData's voucher prints: the vouchers of @FinancialYear numbered @SanadId1 to @SanadId2
-- (voucher numbers, compared as text), of kind @OperKind (0: every kind), balanced ones only.
-- usp_PrintSanadNew2: every line, debit lines first within each voucher.
CREATE PROCEDURE usp_PrintSanadNew2
    @SanadId1 nvarchar(20),
    @SanadId2 nvarchar(20),
    @FinancialYear int,
    @OperKind tinyint = 0
AS
BEGIN
    SELECT SanadNo, SanadDate, SanadDesc, GSanadID, SanadID, SanadradID, GSanadradID, KolAccCode, KolAccName, AccCode, AccName,
        SubDetailCode, SubDetailName, SubDetailCode5, SubDetailName5, SubDetailCode6, SubDetailName6, Description, Debit, Credit,
        PriceKind, CreatorName, UpdaterName, ConfirmName
    FROM View_SanadInfo
    WHERE FinancialYear = @FinancialYear AND SanadNo BETWEEN @SanadId1 AND @SanadId2 AND (OperKind = @OperKind OR @OperKind = 0) AND Status <> 9
    ORDER BY SanadNo, PriceKind, SanadradID
END
GO
-- usp_PrintSanadNew21: the lines summed per voucher, account and detail accounts.
CREATE PROCEDURE usp_PrintSanadNew21
    @SanadId1 nvarchar(20),
    @SanadId2 nvarchar(20),
    @FinancialYear int,
    @OperKind tinyint = 0
AS
BEGIN
    SELECT SanadNo, SanadDate, SanadDesc, GSanadID, KolAccCode, KolAccName, AccCode, AccName, SubDetailCode, SubDetailName,
        SubDetailCode5, SubDetailName5, SubDetailCode6, SubDetailName6, SUM(Debit) AS Debit, SUM(Credit) AS Credit, PriceKind
    FROM View_SanadInfo
    WHERE FinancialYear = @FinancialYear AND SanadNo BETWEEN @SanadId1 AND @SanadId2 AND (OperKind = @OperKind OR @OperKind = 0) AND Status <> 9
    GROUP BY SanadNo, SanadDate, SanadDesc, GSanadID, KolAccCode, KolAccName, AccCode, AccName, SubDetailCode, SubDetailName,
        SubDetailCode5, SubDetailName5, SubDetailCode6, SubDetailName6, PriceKind
    ORDER BY SanadNo, PriceKind, AccCode, SubDetailCode
END
GO
-- usp_PrintSanadMoin: the lines summed per voucher and subsidiary (Moin) account.
CREATE PROCEDURE usp_PrintSanadMoin
    @SanadId1 nvarchar(20),
    @SanadId2 nvarchar(20),
    @FinancialYear int,
    @OperKind tinyint = 0
AS
BEGIN
    SELECT SanadNo, SanadDate, SanadDesc, GSanadID, KolAccCode, KolAccName, AccCode, AccName, SUM(Debit) AS Debit, SUM(Credit) AS Credit, PriceKind
    FROM View_SanadInfo
    WHERE FinancialYear = @FinancialYear AND SanadNo BETWEEN @SanadId1 AND @SanadId2 AND (OperKind = @OperKind OR @OperKind = 0) AND Status <> 9
    GROUP BY SanadNo, SanadDate, SanadDesc, GSanadID, KolAccCode, KolAccName, AccCode, AccName, PriceKind
    ORDER BY SanadNo, PriceKind, AccCode
END
GO
-- usp_PrintSanadKol: the lines summed per voucher and general (Kol) account.
CREATE PROCEDURE usp_PrintSanadKol
    @SanadId1 nvarchar(20),
    @SanadId2 nvarchar(20),
    @FinancialYear int,
    @OperKind tinyint = 0
AS
BEGIN
    SELECT SanadNo, SanadDate, SanadDesc, GSanadID, KolAccCode, KolAccName, SUM(Debit) AS Debit, SUM(Credit) AS Credit, PriceKind
    FROM View_SanadInfo
    WHERE FinancialYear = @FinancialYear AND SanadNo BETWEEN @SanadId1 AND @SanadId2 AND (OperKind = @OperKind OR @OperKind = 0) AND Status <> 9
    GROUP BY SanadNo, SanadDate, SanadDesc, GSanadID, KolAccCode, KolAccName, PriceKind
    ORDER BY SanadNo, PriceKind, KolAccCode
END
GO

-- SanadData's account reviews (Moroor): opening balance (lines before @FDate and the opening
-- voucher @GFirstSanadID) and turnover up to @TDate of each row of one level, in rials and in
-- currency (_Arzi). Levels: 1 to 3 the chart of accounts (an account sums every line whose
-- account code starts with its code, @LenCode being the length of that level's codes), 4 to 6
-- the detail accounts of a line's first, second and third detail column, 7 the currencies.
-- The lines are those fun_MoroorLines gives; @IsERP does not change them.

-- usp_MoroorAccReport: the accounts of one level (of parent @GParentId, when given).
CREATE PROCEDURE usp_MoroorAccReport
    @FinancialYear int,
    @FDate nvarchar(10),
    @TDate nvarchar(10),
    @GuCode uniqueidentifier,
    @IsERP bit = 0,
    @GFirstSanadID uniqueidentifier = NULL,
    @CloseTempSanad bit = 1,
    @CloseYearSanad bit = 1,
    @levelCode int,
    @LenCode int,
    @GParentId uniqueidentifier = NULL
AS
BEGIN
    SELECT A.GAccID AS GAccId, A.AccCode, A.AccName,
        SUM(CASE WHEN L.IsBefore = 1 THEN L.Debit ELSE 0 END) AS DebitBefore, SUM(CASE WHEN L.IsBefore = 1 THEN L.Credit ELSE 0 END) AS CreditBefore,
        SUM(CASE WHEN L.IsBefore = 1 THEN L.DebitArzi ELSE 0 END) AS DebitBefore_Arzi, SUM(CASE WHEN L.IsBefore = 1 THEN L.CreditArzi ELSE 0 END) AS CreditBefore_Arzi,
        SUM(CASE WHEN L.IsBefore = 0 THEN L.Debit ELSE 0 END) AS SumDebit, SUM(CASE WHEN L.IsBefore = 0 THEN L.Credit ELSE 0 END) AS SumCredit,
        SUM(CASE WHEN L.IsBefore = 0 THEN L.DebitArzi ELSE 0 END) AS SumDebit_Arzi, SUM(CASE WHEN L.IsBefore = 0 THEN L.CreditArzi ELSE 0 END) AS SumCredit_Arzi
    FROM dbo.fun_MoroorLines(@FinancialYear, @FDate, @TDate, @GuCode, @GFirstSanadID, @CloseTempSanad, @CloseYearSanad) AS L
        INNER JOIN tblCoding AS A ON A.AccCode = LEFT(L.AccCode, @LenCode)
    WHERE 1 = 1
        AND (A.GParentID = @GParentId OR @GParentId IS NULL)
    GROUP BY A.GAccID, A.AccCode, A.AccName
    ORDER BY A.AccCode
END
GO
-- usp_MoroorTafzilReport: the detail accounts of level @levelCode (of group @GDetailId, when given).
CREATE PROCEDURE usp_MoroorTafzilReport
    @FinancialYear int,
    @FDate nvarchar(10),
    @TDate nvarchar(10),
    @GuCode uniqueidentifier,
    @IsERP bit = 0,
    @GFirstSanadID uniqueidentifier = NULL,
    @CloseTempSanad bit = 1,
    @CloseYearSanad bit = 1,
    @levelCode int,
    @LenCode int = 0,
    @GDetailId uniqueidentifier = NULL
AS
BEGIN
    SELECT T.GSubDetailID AS GAccId, T.SubDetailCode AS AccCode, T.SubDetailName AS AccName,
        SUM(CASE WHEN L.IsBefore = 1 THEN L.Debit ELSE 0 END) AS DebitBefore, SUM(CASE WHEN L.IsBefore = 1 THEN L.Credit ELSE 0 END) AS CreditBefore,
        SUM(CASE WHEN L.IsBefore = 1 THEN L.DebitArzi ELSE 0 END) AS DebitBefore_Arzi, SUM(CASE WHEN L.IsBefore = 1 THEN L.CreditArzi ELSE 0 END) AS CreditBefore_Arzi,
        SUM(CASE WHEN L.IsBefore = 0 THEN L.Debit ELSE 0 END) AS SumDebit, SUM(CASE WHEN L.IsBefore = 0 THEN L.Credit ELSE 0 END) AS SumCredit,
        SUM(CASE WHEN L.IsBefore = 0 THEN L.DebitArzi ELSE 0 END) AS SumDebit_Arzi, SUM(CASE WHEN L.IsBefore = 0 THEN L.CreditArzi ELSE 0 END) AS SumCredit_Arzi
    FROM dbo.fun_MoroorLines(@FinancialYear, @FDate, @TDate, @GuCode, @GFirstSanadID, @CloseTempSanad, @CloseYearSanad) AS L
        INNER JOIN tblSubDetailGroup AS T
            ON T.GSubDetailID = CASE @levelCode WHEN 5 THEN L.GSubDetailID5 WHEN 6 THEN L.GSubDetailID6 ELSE L.GSubDetailID END
    WHERE 1 = 1
        AND (T.GDetailID = @GDetailId OR @GDetailId IS NULL)
    GROUP BY T.GSubDetailID, T.SubDetailCode, T.SubDetailName
    ORDER BY T.SubDetailCode
END
GO
-- usp_MoroorArziReport: the currencies.
CREATE PROCEDURE usp_MoroorArziReport
    @FinancialYear int,
    @FDate nvarchar(10),
    @TDate nvarchar(10),
    @GuCode uniqueidentifier,
    @IsERP bit = 0,
    @GFirstSanadID uniqueidentifier = NULL,
    @CloseTempSanad bit = 1,
    @CloseYearSanad bit = 1,
    @levelCode int = 7,
    @LenCode int = 0
AS
BEGIN
    SELECT L.GCurrencyTypeID AS GAccId, '' AS AccCode, L.CurrencyTypeName AS AccName,
        SUM(CASE WHEN L.IsBefore = 1 THEN L.Debit ELSE 0 END) AS DebitBefore, SUM(CASE WHEN L.IsBefore = 1 THEN L.Credit ELSE 0 END) AS CreditBefore,
        SUM(CASE WHEN L.IsBefore = 1 THEN L.DebitArzi ELSE 0 END) AS DebitBefore_Arzi, SUM(CASE WHEN L.IsBefore = 1 THEN L.CreditArzi ELSE 0 END) AS CreditBefore_Arzi,
        SUM(CASE WHEN L.IsBefore = 0 THEN L.Debit ELSE 0 END) AS SumDebit, SUM(CASE WHEN L.IsBefore = 0 THEN L.Credit ELSE 0 END) AS SumCredit,
        SUM(CASE WHEN L.IsBefore = 0 THEN L.DebitArzi ELSE 0 END) AS SumDebit_Arzi, SUM(CASE WHEN L.IsBefore = 0 THEN L.CreditArzi ELSE 0 END) AS SumCredit_Arzi
    FROM dbo.fun_MoroorLines(@FinancialYear, @FDate, @TDate, @GuCode, @GFirstSanadID, @CloseTempSanad, @CloseYearSanad) AS L
    WHERE L.GCurrencyTypeID IS NOT NULL
    GROUP BY L.GCurrencyTypeID, L.CurrencyTypeName
    ORDER BY L.CurrencyTypeName
END
GO
-- The drill-downs (Riz) of one row @GAccId of level @MainLevelCode: usp_MoroorRizAcc by the
-- accounts of code length @LenCode, usp_MoroorRizTafzil by the detail accounts of level
-- @levelCode, usp_MoroorRizArz by currency.
CREATE PROCEDURE usp_MoroorRizAcc
    @FinancialYear int,
    @FDate nvarchar(10),
    @TDate nvarchar(10),
    @GuCode uniqueidentifier,
    @IsERP bit = 0,
    @GFirstSanadID uniqueidentifier = NULL,
    @CloseTempSanad bit = 1,
    @CloseYearSanad bit = 1,
    @GAccId uniqueidentifier,
    @MainLevelCode int,
    @LenCode int
AS
BEGIN
    SELECT A.GAccID AS GAccId, A.AccCode, A.AccName,
        SUM(CASE WHEN L.IsBefore = 1 THEN L.Debit ELSE 0 END) AS DebitBefore, SUM(CASE WHEN L.IsBefore = 1 THEN L.Credit ELSE 0 END) AS CreditBefore,
        SUM(CASE WHEN L.IsBefore = 1 THEN L.DebitArzi ELSE 0 END) AS DebitBefore_Arzi, SUM(CASE WHEN L.IsBefore = 1 THEN L.CreditArzi ELSE 0 END) AS CreditBefore_Arzi,
        SUM(CASE WHEN L.IsBefore = 0 THEN L.Debit ELSE 0 END) AS SumDebit, SUM(CASE WHEN L.IsBefore = 0 THEN L.Credit ELSE 0 END) AS SumCredit,
        SUM(CASE WHEN L.IsBefore = 0 THEN L.DebitArzi ELSE 0 END) AS SumDebit_Arzi, SUM(CASE WHEN L.IsBefore = 0 THEN L.CreditArzi ELSE 0 END) AS SumCredit_Arzi
    FROM dbo.fun_MoroorRizLines(@FinancialYear, @FDate, @TDate, @GuCode, @GFirstSanadID, @CloseTempSanad, @CloseYearSanad, @GAccId, @MainLevelCode) AS L
        INNER JOIN tblCoding AS A ON A.AccCode = LEFT(L.AccCode, @LenCode)
    GROUP BY A.GAccID, A.AccCode, A.AccName
    ORDER BY A.AccCode
END
GO
CREATE PROCEDURE usp_MoroorRizTafzil
    @FinancialYear int,
    @FDate nvarchar(10),
    @TDate nvarchar(10),
    @GuCode uniqueidentifier,
    @IsERP bit = 0,
    @GFirstSanadID uniqueidentifier = NULL,
    @CloseTempSanad bit = 1,
    @CloseYearSanad bit = 1,
    @GAccId uniqueidentifier,
    @MainLevelCode int,
    @levelCode int
AS
BEGIN
    SELECT T.GSubDetailID AS GAccId, T.SubDetailCode AS AccCode, T.SubDetailName AS AccName,
        SUM(CASE WHEN L.IsBefore = 1 THEN L.Debit ELSE 0 END) AS DebitBefore, SUM(CASE WHEN L.IsBefore = 1 THEN L.Credit ELSE 0 END) AS CreditBefore,
        SUM(CASE WHEN L.IsBefore = 1 THEN L.DebitArzi ELSE 0 END) AS DebitBefore_Arzi, SUM(CASE WHEN L.IsBefore = 1 THEN L.CreditArzi ELSE 0 END) AS CreditBefore_Arzi,
        SUM(CASE WHEN L.IsBefore = 0 THEN L.Debit ELSE 0 END) AS SumDebit, SUM(CASE WHEN L.IsBefore = 0 THEN L.Credit ELSE 0 END) AS SumCredit,
        SUM(CASE WHEN L.IsBefore = 0 THEN L.DebitArzi ELSE 0 END) AS SumDebit_Arzi, SUM(CASE WHEN L.IsBefore = 0 THEN L.CreditArzi ELSE 0 END) AS SumCredit_Arzi
    FROM dbo.fun_MoroorRizLines(@FinancialYear, @FDate, @TDate, @GuCode, @GFirstSanadID, @CloseTempSanad, @CloseYearSanad, @GAccId, @MainLevelCode) AS L
        INNER JOIN tblSubDetailGroup AS T
            ON T.GSubDetailID = CASE @levelCode WHEN 5 THEN L.GSubDetailID5 WHEN 6 THEN L.GSubDetailID6 ELSE L.GSubDetailID END
    GROUP BY T.GSubDetailID, T.SubDetailCode, T.SubDetailName
    ORDER BY T.SubDetailCode
END
GO
CREATE PROCEDURE usp_MoroorRizArz
    @FinancialYear int,
    @FDate nvarchar(10),
    @TDate nvarchar(10),
    @GuCode uniqueidentifier,
    @IsERP bit = 0,
    @GFirstSanadID uniqueidentifier = NULL,
    @CloseTempSanad bit = 1,
    @CloseYearSanad bit = 1,
    @GAccId uniqueidentifier,
    @MainLevelCode int
AS
BEGIN
    SELECT L.GCurrencyTypeID AS GAccId, '' AS AccCode, L.CurrencyTypeName AS AccName,
        SUM(CASE WHEN L.IsBefore = 1 THEN L.Debit ELSE 0 END) AS DebitBefore, SUM(CASE WHEN L.IsBefore = 1 THEN L.Credit ELSE 0 END) AS CreditBefore,
        SUM(CASE WHEN L.IsBefore = 1 THEN L.DebitArzi ELSE 0 END) AS DebitBefore_Arzi, SUM(CASE WHEN L.IsBefore = 1 THEN L.CreditArzi ELSE 0 END) AS CreditBefore_Arzi,
        SUM(CASE WHEN L.IsBefore = 0 THEN L.Debit ELSE 0 END) AS SumDebit, SUM(CASE WHEN L.IsBefore = 0 THEN L.Credit ELSE 0 END) AS SumCredit,
        SUM(CASE WHEN L.IsBefore = 0 THEN L.DebitArzi ELSE 0 END) AS SumDebit_Arzi, SUM(CASE WHEN L.IsBefore = 0 THEN L.CreditArzi ELSE 0 END) AS SumCredit_Arzi
    FROM dbo.fun_MoroorRizLines(@FinancialYear, @FDate, @TDate, @GuCode, @GFirstSanadID, @CloseTempSanad, @CloseYearSanad, @GAccId, @MainLevelCode) AS L
    WHERE L.GCurrencyTypeID IS NOT NULL
    GROUP BY L.GCurrencyTypeID, L.CurrencyTypeName
    ORDER BY L.CurrencyTypeName
END
GO
