-- Area 3: ledgers, reports and year-end.

-- ProfitData.SelectSaleCost: the sales of the period by income account (the accounts credited by
-- the vouchers of sale invoices): SalePrice_In what sale invoices posted, SalePrice_Out what other
-- vouchers of the year posted to the same accounts; vouchers of status 9 are left out.
CREATE PROCEDURE usp_SelectSaleCost
    @FinancialYear int,
    @FromDate nvarchar(10),
    @ToDate nvarchar(10)
AS
BEGIN
    SELECT ROW_NUMBER() OVER (ORDER BY C.AccCode) AS Radif, C.AccName AS ProfitTitle,
        CAST(SUM(CASE WHEN F.GSanadID IS NOT NULL THEN R.Credit - R.Debit ELSE 0 END) AS money) AS SalePrice_In,
        CAST(SUM(CASE WHEN F.GSanadID IS NULL THEN R.Credit - R.Debit ELSE 0 END) AS money) AS SalePrice_Out
    FROM tblSanadrad AS R
        INNER JOIN tblSanad AS S ON S.GSanadID = R.GSanadID
        INNER JOIN tblCoding AS C ON C.GAccID = R.GAccID
        LEFT OUTER JOIN (SELECT DISTINCT GSanadID FROM SaleFactorMaster WHERE GSanadID IS NOT NULL) AS F ON F.GSanadID = S.GSanadID
    WHERE S.FinancialYear = @FinancialYear AND S.SanadDate BETWEEN @FromDate AND @ToDate AND S.Status <> 9
        AND R.GAccID IN (SELECT Sr.GAccID FROM tblSanadrad AS Sr INNER JOIN SaleFactorMaster AS Sf ON Sf.GSanadID = Sr.GSanadID WHERE Sr.Credit > 0)
    GROUP BY C.AccCode, C.AccName
    ORDER BY C.AccCode
END
GO
-- ProfitData.SelectSaleProfit: by income account, the sales of sale invoices dated in the first
-- period (SalePrice: what their vouchers credit), the returns of that period (RetSalePrice: what
-- the vouchers of sale-return invoices debit) and the net sales of the second period (the year
-- before) as SumSalePrice_LastYear.
CREATE PROCEDURE usp_SelectSaleProfit
    @FromDate1 nvarchar(10),
    @ToDate1 nvarchar(10),
    @FromDate2 nvarchar(10),
    @ToDate2 nvarchar(10)
AS
BEGIN
    SELECT ROW_NUMBER() OVER (ORDER BY AccCode) AS Radif, AccName AS TName, CAST(SUM(SalePrice) AS money) AS SalePrice,
        CAST(SUM(RetSalePrice) AS money) AS RetSalePrice, CAST(SUM(LastYear) AS money) AS SumSalePrice_LastYear
    FROM (SELECT C.AccCode, C.AccName,
              CASE WHEN F.SaleFactorDate BETWEEN @FromDate1 AND @ToDate1 THEN R.Credit ELSE 0 END AS SalePrice,
              0 AS RetSalePrice,
              CASE WHEN F.SaleFactorDate BETWEEN @FromDate2 AND @ToDate2 THEN R.Credit ELSE 0 END AS LastYear
          FROM SaleFactorMaster AS F
              INNER JOIN tblSanadrad AS R ON R.GSanadID = F.GSanadID
              INNER JOIN tblCoding AS C ON C.GAccID = R.GAccID
          WHERE R.Credit > 0 AND (F.SaleFactorDate BETWEEN @FromDate1 AND @ToDate1 OR F.SaleFactorDate BETWEEN @FromDate2 AND @ToDate2)
          UNION ALL
          SELECT C.AccCode, C.AccName, 0,
              CASE WHEN F.SaleReturnFactorDate BETWEEN @FromDate1 AND @ToDate1 THEN R.Debit ELSE 0 END,
              CASE WHEN F.SaleReturnFactorDate BETWEEN @FromDate2 AND @ToDate2 THEN -R.Debit ELSE 0 END
          FROM SaleReturnFactorMaster AS F
              INNER JOIN tblSanadrad AS R ON R.GSanadID = F.GSanadID
              INNER JOIN tblCoding AS C ON C.GAccID = R.GAccID
          WHERE R.Debit > 0
              AND R.GAccID IN (SELECT Sr.GAccID FROM tblSanadrad AS Sr INNER JOIN SaleFactorMaster AS Sf ON Sf.GSanadID = Sr.GSanadID WHERE Sr.Credit > 0)
              AND (F.SaleReturnFactorDate BETWEEN @FromDate1 AND @ToDate1 OR F.SaleReturnFactorDate BETWEEN @FromDate2 AND @ToDate2)
        ) AS T
    GROUP BY AccCode, AccName
    ORDER BY AccCode
END
GO
-- Report12MahDAL: the twelve-month report of a year: one row per account of level @AccLevel
-- (1 group, 2 kol, 3 moin: a line's account or its parent at that level), with the net
-- (debit - credit) of each month of SanadDate (Mah01 ... Mah12) and of the year (Total).
-- @Tafzil4/5/6 = 1 keeps only lines whose detail of that level is listed in TmpTafzil by this
-- connection;
-- @BLevel 4/5/6 keeps only lines whose detail of that level is @GSubDetailID. Vouchers of
-- status 9 are left out.
CREATE PROCEDURE usp_Report12Mah
    @AccLevel int,
    @Tafzil4 int,
    @Tafzil5 int,
    @Tafzil6 int,
    @FinancialYear int,
    @BLevel int,
    @GSubDetailID uniqueidentifier
AS
BEGIN
    SELECT A.AccCode, A.AccName,
        CAST(SUM(CASE WHEN T.Mah = '01' THEN T.Amount ELSE 0 END) AS money) AS Mah01,
        CAST(SUM(CASE WHEN T.Mah = '02' THEN T.Amount ELSE 0 END) AS money) AS Mah02,
        CAST(SUM(CASE WHEN T.Mah = '03' THEN T.Amount ELSE 0 END) AS money) AS Mah03,
        CAST(SUM(CASE WHEN T.Mah = '04' THEN T.Amount ELSE 0 END) AS money) AS Mah04,
        CAST(SUM(CASE WHEN T.Mah = '05' THEN T.Amount ELSE 0 END) AS money) AS Mah05,
        CAST(SUM(CASE WHEN T.Mah = '06' THEN T.Amount ELSE 0 END) AS money) AS Mah06,
        CAST(SUM(CASE WHEN T.Mah = '07' THEN T.Amount ELSE 0 END) AS money) AS Mah07,
        CAST(SUM(CASE WHEN T.Mah = '08' THEN T.Amount ELSE 0 END) AS money) AS Mah08,
        CAST(SUM(CASE WHEN T.Mah = '09' THEN T.Amount ELSE 0 END) AS money) AS Mah09,
        CAST(SUM(CASE WHEN T.Mah = '10' THEN T.Amount ELSE 0 END) AS money) AS Mah10,
        CAST(SUM(CASE WHEN T.Mah = '11' THEN T.Amount ELSE 0 END) AS money) AS Mah11,
        CAST(SUM(CASE WHEN T.Mah = '12' THEN T.Amount ELSE 0 END) AS money) AS Mah12,
        CAST(SUM(T.Amount) AS money) AS Total
    FROM (SELECT CASE WHEN C.AccLevel = CAST(@AccLevel AS nvarchar(1)) THEN C.GAccID
                      WHEN P1.AccLevel = CAST(@AccLevel AS nvarchar(1)) THEN P1.GAccID
                      WHEN P2.AccLevel = CAST(@AccLevel AS nvarchar(1)) THEN P2.GAccID
                      WHEN P3.AccLevel = CAST(@AccLevel AS nvarchar(1)) THEN P3.GAccID END AS GAccID,
              SUBSTRING(S.SanadDate, 6, 2) AS Mah, R.Debit - R.Credit AS Amount
          FROM tblSanadrad AS R
              INNER JOIN tblSanad AS S ON S.GSanadID = R.GSanadID
              INNER JOIN tblCoding AS C ON C.GAccID = R.GAccID
              LEFT OUTER JOIN tblCoding AS P1 ON P1.GAccID = C.GParentID
              LEFT OUTER JOIN tblCoding AS P2 ON P2.GAccID = P1.GParentID
              LEFT OUTER JOIN tblCoding AS P3 ON P3.GAccID = P2.GParentID
          WHERE S.FinancialYear = @FinancialYear AND S.Status <> 9
              AND (@Tafzil4 <> 1 OR R.GSubDetailID IN (SELECT TafzilId4 FROM TmpTafzil WHERE SPID = @@SPID AND TafzilId4 IS NOT NULL))
              AND (@Tafzil5 <> 1 OR R.GSubDetailID5 IN (SELECT TafzilId5 FROM TmpTafzil WHERE SPID = @@SPID AND TafzilId5 IS NOT NULL))
              AND (@Tafzil6 <> 1 OR R.GSubDetailID6 IN (SELECT TafzilId6 FROM TmpTafzil WHERE SPID = @@SPID AND TafzilId6 IS NOT NULL))
              AND (@BLevel <> 4 OR R.GSubDetailID = @GSubDetailID)
              AND (@BLevel <> 5 OR R.GSubDetailID5 = @GSubDetailID)
              AND (@BLevel <> 6 OR R.GSubDetailID6 = @GSubDetailID)
        ) AS T
        INNER JOIN tblCoding AS A ON A.GAccID = T.GAccID
    GROUP BY A.AccCode, A.AccName
    ORDER BY A.AccCode
END
GO
-- ReportGroupDAL.SelectReport: for each report group that @GuCode's report runs on
-- (ReportGroupDetailForReport), the opening (before @FromDate) and period (@FromDate to @ToDate)
-- debit and credit of the voucher lines of @FinancialYear that match its rows (account and each
-- detail; an empty or NULL detail matches any), each amount counted only where the row's flag asks
-- for it; Remain is the counted debits less the counted credits. Vouchers of status 9 are left out.
CREATE PROCEDURE usp_ReportGroupDetailResult
    @GuCode uniqueidentifier,
    @FinancialYear int,
    @FromDate nvarchar(10),
    @ToDate nvarchar(10)
AS
BEGIN
    SELECT G.GReportGroupID, G.ReportGroupNo, G.ReportGroupName, G.ReportGroupType, T.ReportGroupTypeName,
        CAST(ISNULL(SUM(A.FDebit), 0) AS money) AS FDebit, CAST(ISNULL(SUM(A.FCredit), 0) AS money) AS FCredit,
        CAST(ISNULL(SUM(A.PDebit), 0) AS money) AS PDebit, CAST(ISNULL(SUM(A.PCredit), 0) AS money) AS PCredit,
        CAST(ISNULL(SUM(A.FDebit + A.PDebit - A.FCredit - A.PCredit), 0) AS money) AS Remain
    FROM (SELECT DISTINCT GReportGroupID FROM ReportGroupDetailForReport WHERE GuCode = @GuCode) AS L
        INNER JOIN ReportGroup AS G ON G.GReportGroupID = L.GReportGroupID
        LEFT OUTER JOIN ReportGroupType AS T ON T.ReportGroupTypeCode = G.ReportGroupType
        LEFT OUTER JOIN (
            SELECT D.GReportGroupID,
                CASE WHEN D.FDebit = 1 AND S.SanadDate < @FromDate THEN R.Debit ELSE 0 END AS FDebit,
                CASE WHEN D.FCredit = 1 AND S.SanadDate < @FromDate THEN R.Credit ELSE 0 END AS FCredit,
                CASE WHEN D.PDebit = 1 AND S.SanadDate BETWEEN @FromDate AND @ToDate THEN R.Debit ELSE 0 END AS PDebit,
                CASE WHEN D.PCredit = 1 AND S.SanadDate BETWEEN @FromDate AND @ToDate THEN R.Credit ELSE 0 END AS PCredit
            FROM ReportGroupDetailForReport AS D
                INNER JOIN tblSanadrad AS R ON R.GAccID = D.GAccID
                INNER JOIN tblSanad AS S ON S.GSanadID = R.GSanadID
            WHERE D.GuCode = @GuCode AND S.FinancialYear = @FinancialYear AND S.Status <> 9 AND S.SanadDate <= @ToDate
                AND (ISNULL(D.GSubDetailID, '00000000-0000-0000-0000-000000000000') = '00000000-0000-0000-0000-000000000000' OR R.GSubDetailID = D.GSubDetailID)
                AND (ISNULL(D.GSubDetailID5, '00000000-0000-0000-0000-000000000000') = '00000000-0000-0000-0000-000000000000' OR R.GSubDetailID5 = D.GSubDetailID5)
                AND (ISNULL(D.GSubDetailID6, '00000000-0000-0000-0000-000000000000') = '00000000-0000-0000-0000-000000000000' OR R.GSubDetailID6 = D.GSubDetailID6)
        ) AS A ON A.GReportGroupID = G.GReportGroupID
    GROUP BY G.GReportGroupID, G.ReportGroupNo, G.ReportGroupName, G.ReportGroupType, T.ReportGroupTypeName
    ORDER BY G.ReportGroupNo
END
GO
-- DaftarDAL.SelectDaftarRoozname: the journal: the lines fun_PrintRoozLines gives, in date and
-- voucher-number order.
CREATE PROCEDURE Stp_PrintRooz
    @GuCode uniqueidentifier,
    @DocDate1 nvarchar(10),
    @DocDate2 nvarchar(10),
    @FirstPrice bit
AS
BEGIN
    SELECT ROW_NUMBER() OVER (ORDER BY L.SanadDate, L.SanadNo, L.SanadradID) AS RowNo, L.SanadDate AS DocDate, L.SanadNo, L.GSanadID,
        L.AccCode, L.AccName, L.KolCode, L.KolName, L.Description AS DocNote, L.Debit, L.Credit
    FROM dbo.fun_PrintRoozLines(@GuCode, @DocDate1, @DocDate2, @FirstPrice) AS L
    ORDER BY RowNo
END
GO
-- DaftarDAL.SelectDaftarRoozname with accounts: the same journal, limited to the lines of the
-- accounts @GuCode chose (Tmp_Acc).
CREATE PROCEDURE usp_PrintRooz
    @GuCode uniqueidentifier,
    @DocDate1 nvarchar(10),
    @DocDate2 nvarchar(10),
    @FirstPrice bit
AS
BEGIN
    SELECT ROW_NUMBER() OVER (ORDER BY L.SanadDate, L.SanadNo, L.SanadradID) AS RowNo, L.SanadDate AS DocDate, L.SanadNo, L.GSanadID,
        L.AccCode, L.AccName, L.KolCode, L.KolName, L.Description AS DocNote, L.Debit, L.Credit
    FROM dbo.fun_PrintRoozLines(@GuCode, @DocDate1, @DocDate2, @FirstPrice) AS L
    WHERE L.GAccID IN (SELECT GAccID FROM Tmp_Acc WHERE GuCode = @GuCode)
    ORDER BY RowNo
END
GO
-- DaftarDAL.SelectDaftarRoozname_Kol: the journal of @FinancialYear at kol level: each voucher's
-- lines summed by the kol account above their account (the account itself when it has none).
CREATE PROCEDURE Stp_PrintRooz_Kol
    @GuCode uniqueidentifier,
    @FinancialYear int,
    @DocDate1 nvarchar(10),
    @DocDate2 nvarchar(10),
    @FirstPrice bit
AS
BEGIN
    SELECT ROW_NUMBER() OVER (ORDER BY L.SanadDate, L.SanadNo, ISNULL(L.KolCode, L.AccCode)) AS RowNo, L.SanadDate AS DocDate, L.SanadNo, L.GSanadID,
        ISNULL(L.KolCode, L.AccCode) AS KolCode, ISNULL(L.KolName, L.AccName) AS KolName,
        CAST(SUM(L.Debit) AS money) AS Debit, CAST(SUM(L.Credit) AS money) AS Credit
    FROM dbo.fun_PrintRoozLines(@GuCode, @DocDate1, @DocDate2, @FirstPrice) AS L
    WHERE L.FinancialYear = @FinancialYear
    GROUP BY L.SanadDate, L.SanadNo, L.GSanadID, ISNULL(L.KolCode, L.AccCode), ISNULL(L.KolName, L.AccName)
    ORDER BY RowNo
END
GO
-- DaftarDAL.SelectDaftarRoozname_Kol with accounts: the same, limited to the kol accounts @GuCode
-- chose (Tmp_Acc; a chosen account stands for itself and for the accounts under it).
CREATE PROCEDURE usp_PrintRooz_Kol
    @GuCode uniqueidentifier,
    @FinancialYear int,
    @DocDate1 nvarchar(10),
    @DocDate2 nvarchar(10),
    @FirstPrice bit
AS
BEGIN
    SELECT ROW_NUMBER() OVER (ORDER BY L.SanadDate, L.SanadNo, ISNULL(L.KolCode, L.AccCode)) AS RowNo, L.SanadDate AS DocDate, L.SanadNo, L.GSanadID,
        ISNULL(L.KolCode, L.AccCode) AS KolCode, ISNULL(L.KolName, L.AccName) AS KolName,
        CAST(SUM(L.Debit) AS money) AS Debit, CAST(SUM(L.Credit) AS money) AS Credit
    FROM dbo.fun_PrintRoozLines(@GuCode, @DocDate1, @DocDate2, @FirstPrice) AS L
    WHERE L.FinancialYear = @FinancialYear
        AND (L.GAccID IN (SELECT GAccID FROM Tmp_Acc WHERE GuCode = @GuCode) OR L.GParentID IN (SELECT GAccID FROM Tmp_Acc WHERE GuCode = @GuCode))
    GROUP BY L.SanadDate, L.SanadNo, L.GSanadID, ISNULL(L.KolCode, L.AccCode), ISNULL(L.KolName, L.AccName)
    ORDER BY RowNo
END
GO
-- DaftarDAL.SelectDaftarRoozname_tajmii: the summary journal of @FinancialYear: the lines of each
-- day summed by kol account; RowNo numbers the days.
CREATE PROCEDURE usp_PrintRoozTajmi
    @FinancialYear int,
    @DocDate1 nvarchar(10),
    @DocDate2 nvarchar(10)
AS
BEGIN
    SELECT DENSE_RANK() OVER (ORDER BY S.SanadDate) AS RowNo, S.SanadDate AS DocDate,
        ISNULL(K.AccCode, C.AccCode) AS KolCode, ISNULL(K.AccName, C.AccName) AS KolName,
        CAST(SUM(R.Debit) AS money) AS Debit, CAST(SUM(R.Credit) AS money) AS Credit
    FROM tblSanadrad AS R
        INNER JOIN tblSanad AS S ON S.GSanadID = R.GSanadID
        INNER JOIN tblCoding AS C ON C.GAccID = R.GAccID
        LEFT OUTER JOIN tblCoding AS K ON K.GAccID = C.GParentID
    WHERE S.FinancialYear = @FinancialYear AND S.SanadDate BETWEEN @DocDate1 AND @DocDate2 AND S.Status <> 9
    GROUP BY S.SanadDate, ISNULL(K.AccCode, C.AccCode), ISNULL(K.AccName, C.AccName)
    ORDER BY S.SanadDate, KolCode
END
GO
-- DaftarDAL.SelectDaftarMonthly_tajmii: the same summed by month (DocMonth, yyyy/mm).
CREATE PROCEDURE usp_PrintMonthTajmi
    @FinancialYear int,
    @DocDate1 nvarchar(10),
    @DocDate2 nvarchar(10)
AS
BEGIN
    SELECT DENSE_RANK() OVER (ORDER BY SUBSTRING(S.SanadDate, 1, 7)) AS RowNo, SUBSTRING(S.SanadDate, 1, 7) AS DocMonth,
        ISNULL(K.AccCode, C.AccCode) AS KolCode, ISNULL(K.AccName, C.AccName) AS KolName,
        CAST(SUM(R.Debit) AS money) AS Debit, CAST(SUM(R.Credit) AS money) AS Credit
    FROM tblSanadrad AS R
        INNER JOIN tblSanad AS S ON S.GSanadID = R.GSanadID
        INNER JOIN tblCoding AS C ON C.GAccID = R.GAccID
        LEFT OUTER JOIN tblCoding AS K ON K.GAccID = C.GParentID
    WHERE S.FinancialYear = @FinancialYear AND S.SanadDate BETWEEN @DocDate1 AND @DocDate2 AND S.Status <> 9
    GROUP BY SUBSTRING(S.SanadDate, 1, 7), ISNULL(K.AccCode, C.AccCode), ISNULL(K.AccName, C.AccName)
    ORDER BY DocMonth, KolCode
END
GO
-- The monthly summary with merged vouchers (Edgham) counted as they were before the merge: a
-- voucher that received merged lines counts only its own lines, and the merged vouchers' lines
-- (tblEdghamSanadrad) count in the month of their own date (tblEdghamSanad).
CREATE PROCEDURE usp_PrintMonthTajmi_WithEdgham
    @FinancialYear int,
    @DocDate1 nvarchar(10),
    @DocDate2 nvarchar(10)
AS
BEGIN
    SELECT DENSE_RANK() OVER (ORDER BY SUBSTRING(L.SanadDate, 1, 7)) AS RowNo, SUBSTRING(L.SanadDate, 1, 7) AS DocMonth,
        ISNULL(K.AccCode, C.AccCode) AS KolCode, ISNULL(K.AccName, C.AccName) AS KolName,
        CAST(SUM(L.Debit) AS money) AS Debit, CAST(SUM(L.Credit) AS money) AS Credit
    FROM (SELECT S.SanadDate, R.GAccID, R.Debit, R.Credit
          FROM tblSanadrad AS R INNER JOIN tblSanad AS S ON S.GSanadID = R.GSanadID
          WHERE S.FinancialYear = @FinancialYear AND S.Status <> 9
              AND R.GSanadradID NOT IN (SELECT GSanadradID FROM tblEdghamSanadrad)
          UNION ALL
          SELECT ES.SanadDate, ER.GAccID, ER.Debit, ER.Credit
          FROM tblEdghamSanadrad AS ER INNER JOIN tblEdghamSanad AS ES ON ES.GSanadID = ER.GSanadID
          WHERE ES.FinancialYear = @FinancialYear) AS L
        INNER JOIN tblCoding AS C ON C.GAccID = L.GAccID
        LEFT OUTER JOIN tblCoding AS K ON K.GAccID = C.GParentID
    WHERE L.SanadDate BETWEEN @DocDate1 AND @DocDate2
    GROUP BY SUBSTRING(L.SanadDate, 1, 7), ISNULL(K.AccCode, C.AccCode), ISNULL(K.AccName, C.AccName)
    ORDER BY DocMonth, KolCode
END
GO
-- DaftarDAL.InsertTahlilHesab: one analysis line.
CREATE PROCEDURE usp_TalilSanadInsert
    @GTahlilSanadID uniqueidentifier,
    @GSanadID uniqueidentifier,
    @GMasterSanadradID uniqueidentifier,
    @GSanadradID uniqueidentifier,
    @Debit money,
    @Credit money,
    @AccKind tinyint,
    @Description nvarchar(500),
    @CurrencyPrice decimal(18, 4),
    @CurrencyRate decimal(18, 4),
    @GCompanyID uniqueidentifier,
    @GAccID uniqueidentifier,
    @GSubDetailID uniqueidentifier,
    @GSubDetailID5 uniqueidentifier,
    @GSubDetailID6 uniqueidentifier,
    @GCurrencyTypeID uniqueidentifier,
    @CreateByUser bit,
    @GuCode uniqueidentifier
AS
BEGIN
    INSERT INTO TalilSanad (GTahlilSanadID, GSanadID, GMasterSanadradID, GSanadradID, Debit, Credit, AccKind, Description, CurrencyPrice,
        CurrencyRate, GCompanyID, GAccID, GSubDetailID, GSubDetailID5, GSubDetailID6, GCurrencyTypeID, CreateByUser, GuCode)
    VALUES (@GTahlilSanadID, @GSanadID, @GMasterSanadradID, @GSanadradID, @Debit, @Credit, @AccKind, @Description, @CurrencyPrice,
        @CurrencyRate, @GCompanyID, @GAccID, @GSubDetailID, @GSubDetailID5, @GSubDetailID6, @GCurrencyTypeID, @CreateByUser, @GuCode)
END
GO
-- DaftarDAL.DeleteTahlilHesab: the analysis lines of a master line.
CREATE PROCEDURE usp_TalilSanadDeleteByGMasterSanadradID
    @GMasterSanadradID uniqueidentifier
AS
BEGIN
    DELETE FROM TalilSanad WHERE GMasterSanadradID = @GMasterSanadradID
END
GO
-- DaftarDAL.SelectTahlilHesab: the analysis lines of an account (and of the given details; NULL
-- is any) whose vouchers fall in the period (dates when @FromDate is given, else voucher numbers)
-- of @FinancialYear, with their voucher, account, details and the user who matched them.
CREATE PROCEDURE usp_TahlilHesabSelectReport
    @GAccId uniqueidentifier,
    @GSubDetailId uniqueidentifier,
    @GSubDetailId5 uniqueidentifier,
    @GSubDetailId6 uniqueidentifier,
    @FromSanadNo nvarchar(20),
    @ToSanadNo nvarchar(20),
    @FromDate nvarchar(10),
    @ToDate nvarchar(10),
    @FinancialYear int
AS
BEGIN
    SELECT C.AccCode, C.AccName, S4.SubDetailCode, S4.SubDetailName, S5.SubDetailCode AS SubDetailCode5, S5.SubDetailName AS SubDetailName5,
        S6.SubDetailCode AS SubDetailCode6, S6.SubDetailName AS SubDetailName6, T.Debit, T.Credit, T.Description, S.SanadDate, S.SanadNo,
        T.GSanadID AS GSanadId, T.GMasterSanadradID AS GMasterSanadradId, T.GSanadradID AS GSanadradId, S.OperKind, T.GuCode, U.uName, T.CreateByUser
    FROM TalilSanad AS T
        INNER JOIN tblSanad AS S ON S.GSanadID = T.GSanadID
        LEFT OUTER JOIN tblCoding AS C ON C.GAccID = T.GAccID
        LEFT OUTER JOIN tblSubDetailGroup AS S4 ON S4.GSubDetailID = T.GSubDetailID
        LEFT OUTER JOIN tblSubDetailGroup AS S5 ON S5.GSubDetailID = T.GSubDetailID5
        LEFT OUTER JOIN tblSubDetailGroup AS S6 ON S6.GSubDetailID = T.GSubDetailID6
        LEFT OUTER JOIN TUA_User AS U ON U.GuCode = T.GuCode
    WHERE T.GAccID = @GAccId AND S.FinancialYear = @FinancialYear
        AND (@GSubDetailId IS NULL OR T.GSubDetailID = @GSubDetailId)
        AND (@GSubDetailId5 IS NULL OR T.GSubDetailID5 = @GSubDetailId5)
        AND (@GSubDetailId6 IS NULL OR T.GSubDetailID6 = @GSubDetailId6)
        AND ((ISNULL(@FromDate, '') <> '' AND S.SanadDate BETWEEN @FromDate AND @ToDate)
            OR (ISNULL(@FromDate, '') = '' AND S.SanadNo BETWEEN @FromSanadNo AND @ToSanadNo))
    ORDER BY S.SanadDate, S.SanadNo
END
GO
-- DaftarDAL.SelectRahgiriHesab: tracing an account: its lines (and of the given details; NULL is
-- any) in the period (dates when @FromDate is given, else voucher numbers) of @FinancialYear that
-- no analysis line settles yet (TalilSanad, as master line or as settling line); status 9 left out.
CREATE PROCEDURE usp_SelectRahgiriHesab
    @GAccId uniqueidentifier,
    @GSubDetailId uniqueidentifier,
    @GSubDetailId5 uniqueidentifier,
    @GSubDetailId6 uniqueidentifier,
    @FromSanadNo nvarchar(20),
    @ToSanadNo nvarchar(20),
    @FromDate nvarchar(10),
    @ToDate nvarchar(10),
    @FinancialYear int
AS
BEGIN
    SELECT ROW_NUMBER() OVER (ORDER BY S.SanadDate, S.SanadNo, R.SanadradID) AS RowNo, S.GSanadID AS GSanadId, R.GSanadradID AS GSanadradId,
        S.OperKind, S.GOperID AS GOperId, S.SanadDate, S.SanadNo, C.AccCode, C.AccName, S4.SubDetailCode, S4.SubDetailName,
        S5.SubDetailCode AS SubDetailCode5, S5.SubDetailName AS SubDetailName5, S6.SubDetailCode AS SubDetailCode6, S6.SubDetailName AS SubDetailName6,
        R.Debit, R.Credit, R.Description
    FROM tblSanadrad AS R
        INNER JOIN tblSanad AS S ON S.GSanadID = R.GSanadID
        INNER JOIN tblCoding AS C ON C.GAccID = R.GAccID
        LEFT OUTER JOIN tblSubDetailGroup AS S4 ON S4.GSubDetailID = R.GSubDetailID
        LEFT OUTER JOIN tblSubDetailGroup AS S5 ON S5.GSubDetailID = R.GSubDetailID5
        LEFT OUTER JOIN tblSubDetailGroup AS S6 ON S6.GSubDetailID = R.GSubDetailID6
    WHERE R.GAccID = @GAccId AND S.FinancialYear = @FinancialYear AND S.Status <> 9
        AND (@GSubDetailId IS NULL OR R.GSubDetailID = @GSubDetailId)
        AND (@GSubDetailId5 IS NULL OR R.GSubDetailID5 = @GSubDetailId5)
        AND (@GSubDetailId6 IS NULL OR R.GSubDetailID6 = @GSubDetailId6)
        AND ((ISNULL(@FromDate, '') <> '' AND S.SanadDate BETWEEN @FromDate AND @ToDate)
            OR (ISNULL(@FromDate, '') = '' AND S.SanadNo BETWEEN @FromSanadNo AND @ToSanadNo))
        AND R.GSanadradID NOT IN (SELECT GMasterSanadradID FROM TalilSanad WHERE GMasterSanadradID IS NOT NULL)
        AND R.GSanadradID NOT IN (SELECT GSanadradID FROM TalilSanad WHERE GSanadradID IS NOT NULL)
    ORDER BY RowNo
END
GO
-- DaftarDAL.SelectRahgiriHesab_Old: every line of the account (and details) in the period, each
-- with the opening debit and credit (the lines of the year before the period).
CREATE PROCEDURE usp_SelectRahgiriHesab_Old
    @GAccId uniqueidentifier,
    @GSubDetailId uniqueidentifier,
    @GSubDetailId5 uniqueidentifier,
    @GSubDetailId6 uniqueidentifier,
    @FromSanadNo nvarchar(20),
    @ToSanadNo nvarchar(20),
    @FromDate nvarchar(10),
    @ToDate nvarchar(10),
    @FinancialYear int
AS
BEGIN
    DECLARE @FirstDebit money, @FirstCredit money
    SELECT @FirstDebit = ISNULL(SUM(R.Debit), 0), @FirstCredit = ISNULL(SUM(R.Credit), 0)
    FROM tblSanadrad AS R INNER JOIN tblSanad AS S ON S.GSanadID = R.GSanadID
    WHERE R.GAccID = @GAccId AND S.FinancialYear = @FinancialYear AND S.Status <> 9
        AND (@GSubDetailId IS NULL OR R.GSubDetailID = @GSubDetailId)
        AND (@GSubDetailId5 IS NULL OR R.GSubDetailID5 = @GSubDetailId5)
        AND (@GSubDetailId6 IS NULL OR R.GSubDetailID6 = @GSubDetailId6)
        AND ((ISNULL(@FromDate, '') <> '' AND S.SanadDate < @FromDate) OR (ISNULL(@FromDate, '') = '' AND S.SanadNo < @FromSanadNo))

    SELECT ROW_NUMBER() OVER (ORDER BY S.SanadDate, S.SanadNo, R.SanadradID) AS RowNo, S.GSanadID AS GSanadId, S.OperKind, S.SanadDate, S.SanadNo,
        C.AccCode, C.AccName, S4.SubDetailCode, S4.SubDetailName, S5.SubDetailCode AS SubDetailCode5, S5.SubDetailName AS SubDetailName5,
        S6.SubDetailCode AS SubDetailCode6, S6.SubDetailName AS SubDetailName6, R.Debit, R.Credit, R.Description,
        @FirstDebit AS FirstDebitPrice, @FirstCredit AS FirstCreditPrice
    FROM tblSanadrad AS R
        INNER JOIN tblSanad AS S ON S.GSanadID = R.GSanadID
        INNER JOIN tblCoding AS C ON C.GAccID = R.GAccID
        LEFT OUTER JOIN tblSubDetailGroup AS S4 ON S4.GSubDetailID = R.GSubDetailID
        LEFT OUTER JOIN tblSubDetailGroup AS S5 ON S5.GSubDetailID = R.GSubDetailID5
        LEFT OUTER JOIN tblSubDetailGroup AS S6 ON S6.GSubDetailID = R.GSubDetailID6
    WHERE R.GAccID = @GAccId AND S.FinancialYear = @FinancialYear AND S.Status <> 9
        AND (@GSubDetailId IS NULL OR R.GSubDetailID = @GSubDetailId)
        AND (@GSubDetailId5 IS NULL OR R.GSubDetailID5 = @GSubDetailId5)
        AND (@GSubDetailId6 IS NULL OR R.GSubDetailID6 = @GSubDetailId6)
        AND ((ISNULL(@FromDate, '') <> '' AND S.SanadDate BETWEEN @FromDate AND @ToDate)
            OR (ISNULL(@FromDate, '') = '' AND S.SanadNo BETWEEN @FromSanadNo AND @ToSanadNo))
    ORDER BY RowNo
END
GO
-- DaftarDAL.FillTalilHesab / FillTahlilHesab: matches the account's lines (and details; NULL is
-- any) of the period that no analysis line holds yet, first in first out: each credit line settles
-- the earliest debit line (the master) still open, i.e. whose debit exceeds what settles it so
-- far; the matches go to TalilSanad as the program's (CreateByUser = 0). Returns the lines
-- matched now, with their master line's voucher.
CREATE PROCEDURE usp_FillTalilHesab
    @GAccId uniqueidentifier,
    @GSubDetailId uniqueidentifier,
    @GSubDetailId5 uniqueidentifier,
    @GSubDetailId6 uniqueidentifier,
    @FromSanadNo nvarchar(20),
    @ToSanadNo nvarchar(20),
    @FromDate nvarchar(10),
    @ToDate nvarchar(10),
    @FinancialYear int
AS
BEGIN
    SELECT R.GSanadradID, R.GSanadID, R.Debit, R.Credit, R.Description, R.GSubDetailID, R.GSubDetailID5, R.GSubDetailID6,
        R.CurrencyPrice, S.SanadDate, S.SanadNo, R.SanadradID
    INTO #Lines
    FROM tblSanadrad AS R INNER JOIN tblSanad AS S ON S.GSanadID = R.GSanadID
    WHERE R.GAccID = @GAccId AND S.FinancialYear = @FinancialYear AND S.Status <> 9
        AND (@GSubDetailId IS NULL OR R.GSubDetailID = @GSubDetailId)
        AND (@GSubDetailId5 IS NULL OR R.GSubDetailID5 = @GSubDetailId5)
        AND (@GSubDetailId6 IS NULL OR R.GSubDetailID6 = @GSubDetailId6)
        AND ((ISNULL(@FromDate, '') <> '' AND S.SanadDate BETWEEN @FromDate AND @ToDate)
            OR (ISNULL(@FromDate, '') = '' AND S.SanadNo BETWEEN @FromSanadNo AND @ToSanadNo))
        AND R.GSanadradID NOT IN (SELECT GSanadradID FROM TalilSanad WHERE GSanadradID IS NOT NULL)

    CREATE TABLE #Matched (GTahlilSanadID uniqueidentifier)
    DECLARE @GSanadradID uniqueidentifier, @GSanadID uniqueidentifier, @Credit money, @Description nvarchar(500),
        @G4 uniqueidentifier, @G5 uniqueidentifier, @G6 uniqueidentifier, @CurrencyPrice decimal(18, 4), @Master uniqueidentifier, @NewID uniqueidentifier
    DECLARE Crd CURSOR FOR
        SELECT GSanadradID, GSanadID, Credit, Description, GSubDetailID, GSubDetailID5, GSubDetailID6, CurrencyPrice
        FROM #Lines WHERE Credit > 0 ORDER BY SanadDate, SanadNo, SanadradID
    OPEN Crd
    FETCH NEXT FROM Crd INTO @GSanadradID, @GSanadID, @Credit, @Description, @G4, @G5, @G6, @CurrencyPrice
    WHILE @@FETCH_STATUS = 0
    BEGIN
        SET @Master = NULL
        SELECT TOP 1 @Master = L.GSanadradID FROM #Lines AS L
        WHERE L.Debit > 0 AND L.Debit > ISNULL((SELECT SUM(T.Credit) FROM TalilSanad AS T WHERE T.GMasterSanadradID = L.GSanadradID), 0)
        ORDER BY L.SanadDate, L.SanadNo, L.SanadradID
        IF @Master IS NOT NULL
        BEGIN
            SET @NewID = NEWID()
            INSERT INTO TalilSanad (GTahlilSanadID, GSanadID, GMasterSanadradID, GSanadradID, Debit, Credit, AccKind, Description, CurrencyPrice,
                CurrencyRate, GAccID, GSubDetailID, GSubDetailID5, GSubDetailID6, CreateByUser)
            VALUES (@NewID, @GSanadID, @Master, @GSanadradID, 0, @Credit, 1, @Description, ISNULL(@CurrencyPrice, 0),
                CASE WHEN @Credit = 0 THEN 0 ELSE ISNULL(@CurrencyPrice, 0) / @Credit END, @GAccId, @G4, @G5, @G6, 0)
            INSERT INTO #Matched (GTahlilSanadID) VALUES (@NewID)
        END
        FETCH NEXT FROM Crd INTO @GSanadradID, @GSanadID, @Credit, @Description, @G4, @G5, @G6, @CurrencyPrice
    END
    CLOSE Crd
    DEALLOCATE Crd

    SELECT ROW_NUMBER() OVER (ORDER BY S.SanadDate, S.SanadNo) AS RowNo, T.GSanadID AS GSanadId, T.GSanadradID AS GSanadradId, S.OperKind,
        S.GOperID AS GOperId, S.SanadDate, S.SanadNo, C.AccCode, C.AccName, S4.SubDetailCode, S4.SubDetailName,
        S5.SubDetailCode AS SubDetailCode5, S5.SubDetailName AS SubDetailName5, S6.SubDetailCode AS SubDetailCode6, S6.SubDetailName AS SubDetailName6,
        T.Debit, T.Credit, T.Description
    FROM TalilSanad AS T
        INNER JOIN #Matched AS M ON M.GTahlilSanadID = T.GTahlilSanadID
        INNER JOIN tblSanad AS S ON S.GSanadID = T.GSanadID
        LEFT OUTER JOIN tblCoding AS C ON C.GAccID = T.GAccID
        LEFT OUTER JOIN tblSubDetailGroup AS S4 ON S4.GSubDetailID = T.GSubDetailID
        LEFT OUTER JOIN tblSubDetailGroup AS S5 ON S5.GSubDetailID = T.GSubDetailID5
        LEFT OUTER JOIN tblSubDetailGroup AS S6 ON S6.GSubDetailID = T.GSubDetailID6
    ORDER BY RowNo
END
GO
-- TarazDAL.SelectTolidReportNSathi: the multi-level (N-level) production report of the goods
-- numbered @kalano: each component of its production formula, level (Sath) by level down to goods
-- that have no formula, with the quantity one unit of its parent takes (Quantity) and the quantity
-- one unit of @kalano takes (TotalQuantity).
CREATE PROCEDURE usp_TolidReportNSathi
    @kalano nvarchar(50)
AS
BEGIN
    SET NOCOUNT ON;
    WITH Parts AS (
        SELECT 1 AS Sath, F.GKalaID, F.GPartKalaID, CAST(F.Quantity AS decimal(28, 6)) AS Quantity,
               CAST(F.Quantity AS decimal(28, 6)) AS TotalQuantity
        FROM tblTolidFormula AS F INNER JOIN tblKala AS K ON K.GKalaID = F.GKalaID
        WHERE K.KalaNo = @kalano
        UNION ALL
        SELECT P.Sath + 1, F.GKalaID, F.GPartKalaID, CAST(F.Quantity AS decimal(28, 6)),
               CAST(P.TotalQuantity * F.Quantity AS decimal(28, 6))
        FROM Parts AS P INNER JOIN tblTolidFormula AS F ON F.GKalaID = P.GPartKalaID
    )
    SELECT P.Sath, PK.KalaNo AS ParentKalaNo, K.KalaNo, K.KalaName, K.Vahed1, P.Quantity, P.TotalQuantity
    FROM Parts AS P
        INNER JOIN tblKala AS PK ON PK.GKalaID = P.GKalaID
        INNER JOIN tblKala AS K ON K.GKalaID = P.GPartKalaID
    ORDER BY P.Sath, PK.KalaNo, K.KalaNo
END
GO
