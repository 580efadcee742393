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
-- @Tafzil4/5/6 = 1 keeps only lines whose detail of that level is listed in TmpTafzil;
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
              AND (@Tafzil4 <> 1 OR R.GSubDetailID IN (SELECT TafzilId4 FROM TmpTafzil WHERE TafzilId4 IS NOT NULL))
              AND (@Tafzil5 <> 1 OR R.GSubDetailID5 IN (SELECT TafzilId5 FROM TmpTafzil WHERE TafzilId5 IS NOT NULL))
              AND (@Tafzil6 <> 1 OR R.GSubDetailID6 IN (SELECT TafzilId6 FROM TmpTafzil WHERE TafzilId6 IS NOT NULL))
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
-- DaftarDAL.SelectDaftarRoozname: the journal: every line of the vouchers dated @DocDate1 to
-- @DocDate2 (status 9 left out) that @GuCode may see (created by its child users or by no one),
-- in date and voucher-number order; the opening vouchers (tblGlobalValue.GFirstSanadID) only with
-- @FirstPrice = 1.
CREATE PROCEDURE Stp_PrintRooz
    @GuCode uniqueidentifier,
    @DocDate1 nvarchar(10),
    @DocDate2 nvarchar(10),
    @FirstPrice bit
AS
BEGIN
    SELECT ROW_NUMBER() OVER (ORDER BY S.SanadDate, S.SanadNo, R.SanadradID) AS RowNo, S.SanadDate AS DocDate, S.SanadNo, S.GSanadID,
        C.AccCode, C.AccName, K.AccCode AS KolCode, K.AccName AS KolName, R.Description AS DocNote, R.Debit, R.Credit
    FROM tblSanadrad AS R
        INNER JOIN tblSanad AS S ON S.GSanadID = R.GSanadID
        INNER JOIN tblCoding AS C ON C.GAccID = R.GAccID
        LEFT OUTER JOIN tblCoding AS K ON K.GAccID = C.GParentID
    WHERE S.SanadDate BETWEEN @DocDate1 AND @DocDate2 AND S.Status <> 9
        AND (S.CreatedBy IS NULL OR S.CreatedBy = '00000000-0000-0000-0000-000000000000'
            OR S.CreatedBy IN (SELECT GuCode FROM TUA_ChildUser WHERE ParentGuCode = @GuCode))
        AND (@FirstPrice = 1 OR S.GSanadID NOT IN (SELECT GFirstSanadID FROM tblGlobalValue WHERE GFirstSanadID IS NOT NULL))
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
    SELECT ROW_NUMBER() OVER (ORDER BY S.SanadDate, S.SanadNo, R.SanadradID) AS RowNo, S.SanadDate AS DocDate, S.SanadNo, S.GSanadID,
        C.AccCode, C.AccName, K.AccCode AS KolCode, K.AccName AS KolName, R.Description AS DocNote, R.Debit, R.Credit
    FROM tblSanadrad AS R
        INNER JOIN tblSanad AS S ON S.GSanadID = R.GSanadID
        INNER JOIN tblCoding AS C ON C.GAccID = R.GAccID
        LEFT OUTER JOIN tblCoding AS K ON K.GAccID = C.GParentID
    WHERE S.SanadDate BETWEEN @DocDate1 AND @DocDate2 AND S.Status <> 9
        AND R.GAccID IN (SELECT GAccID FROM Tmp_Acc WHERE GuCode = @GuCode)
        AND (S.CreatedBy IS NULL OR S.CreatedBy = '00000000-0000-0000-0000-000000000000'
            OR S.CreatedBy IN (SELECT GuCode FROM TUA_ChildUser WHERE ParentGuCode = @GuCode))
        AND (@FirstPrice = 1 OR S.GSanadID NOT IN (SELECT GFirstSanadID FROM tblGlobalValue WHERE GFirstSanadID IS NOT NULL))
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
    SELECT ROW_NUMBER() OVER (ORDER BY S.SanadDate, S.SanadNo, ISNULL(K.AccCode, C.AccCode)) AS RowNo, S.SanadDate AS DocDate, S.SanadNo, S.GSanadID,
        ISNULL(K.AccCode, C.AccCode) AS KolCode, ISNULL(K.AccName, C.AccName) AS KolName,
        CAST(SUM(R.Debit) AS money) AS Debit, CAST(SUM(R.Credit) AS money) AS Credit
    FROM tblSanadrad AS R
        INNER JOIN tblSanad AS S ON S.GSanadID = R.GSanadID
        INNER JOIN tblCoding AS C ON C.GAccID = R.GAccID
        LEFT OUTER JOIN tblCoding AS K ON K.GAccID = C.GParentID
    WHERE S.FinancialYear = @FinancialYear AND S.SanadDate BETWEEN @DocDate1 AND @DocDate2 AND S.Status <> 9
        AND (S.CreatedBy IS NULL OR S.CreatedBy = '00000000-0000-0000-0000-000000000000'
            OR S.CreatedBy IN (SELECT GuCode FROM TUA_ChildUser WHERE ParentGuCode = @GuCode))
        AND (@FirstPrice = 1 OR S.GSanadID NOT IN (SELECT GFirstSanadID FROM tblGlobalValue WHERE GFirstSanadID IS NOT NULL))
    GROUP BY S.SanadDate, S.SanadNo, S.GSanadID, ISNULL(K.AccCode, C.AccCode), ISNULL(K.AccName, C.AccName)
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
    SELECT ROW_NUMBER() OVER (ORDER BY S.SanadDate, S.SanadNo, ISNULL(K.AccCode, C.AccCode)) AS RowNo, S.SanadDate AS DocDate, S.SanadNo, S.GSanadID,
        ISNULL(K.AccCode, C.AccCode) AS KolCode, ISNULL(K.AccName, C.AccName) AS KolName,
        CAST(SUM(R.Debit) AS money) AS Debit, CAST(SUM(R.Credit) AS money) AS Credit
    FROM tblSanadrad AS R
        INNER JOIN tblSanad AS S ON S.GSanadID = R.GSanadID
        INNER JOIN tblCoding AS C ON C.GAccID = R.GAccID
        LEFT OUTER JOIN tblCoding AS K ON K.GAccID = C.GParentID
    WHERE S.FinancialYear = @FinancialYear AND S.SanadDate BETWEEN @DocDate1 AND @DocDate2 AND S.Status <> 9
        AND (R.GAccID IN (SELECT GAccID FROM Tmp_Acc WHERE GuCode = @GuCode) OR C.GParentID IN (SELECT GAccID FROM Tmp_Acc WHERE GuCode = @GuCode))
        AND (S.CreatedBy IS NULL OR S.CreatedBy = '00000000-0000-0000-0000-000000000000'
            OR S.CreatedBy IN (SELECT GuCode FROM TUA_ChildUser WHERE ParentGuCode = @GuCode))
        AND (@FirstPrice = 1 OR S.GSanadID NOT IN (SELECT GFirstSanadID FROM tblGlobalValue WHERE GFirstSanadID IS NOT NULL))
    GROUP BY S.SanadDate, S.SanadNo, S.GSanadID, ISNULL(K.AccCode, C.AccCode), ISNULL(K.AccName, C.AccName)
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
