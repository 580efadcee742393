/*
 * Static data-access methods that run financial-reporting calculations and read their results from
 * SQL Server. Each method gets a command from DorsanexConnectionManager.ConfigureCommand, passing
 * on the caller's connection, transaction and database name. It then maps reader rows into model
 * objects, mostly through FinancialReportingDataReader. CalculateCore and CalculateWithMapping
 * call the same calculation procedure and return its summary row. SelectLatestResult rebuilds that
 * summary for the newest eligible stored run, and a run's ReportingRunID then keys the
 * statement-line, drill-down, formula, profile and presentation reads. CreatePresentationSnapshot
 * creates a snapshot and freezes four disclosure sets against its new ID, and
 * SelectLatestPresentationSnapshot reads the newest snapshot back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel.FinancialReporting;

namespace CaldaNia.FinancialReporting
{
    /// <summary>
    /// Has only static members and no fields. Calls share nothing except the connection,
    /// transaction and database arguments that callers pass to each one.
    /// </summary>
    public sealed class FinancialReportingCalculationDAL
    {
        /// <summary>
        /// Private, so the class cannot be instantiated and every use goes through the static
        /// methods.
        /// </summary>
        private FinancialReportingCalculationDAL()
        {
        }

        /// <summary>
        /// Runs the calculation procedure for one financial year and period and returns the first
        /// row of its result as a summary model. Any further rows are ignored.
        /// </summary>
        public static FinancialCalculationResultModel CalculateCore(
            int financialYear,
            string periodStart,
            string periodEnd,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_Run_CalculateCore";
            cmd.Parameters.Add("@FinancialYear", SqlDbType.Int).Value = financialYear;
            // Period bounds are sent as fixed-length Char(10) strings. This matches the typing
            // SelectLatestResult uses when it filters stored runs on the same year and period
            // columns.
            cmd.Parameters.Add("@PeriodStart", SqlDbType.Char, 10).Value = periodStart;
            cmd.Parameters.Add("@PeriodEnd", SqlDbType.Char, 10).Value = periodEnd;
            SqlParameter runParam = cmd.Parameters.Add("@ReportingRunID", SqlDbType.UniqueIdentifier);
            runParam.Direction = ParameterDirection.Output;

            FinancialCalculationResultModel model = null;
            using (IDataReader dr = cmd.ExecuteReader())
            {
                // Only the first row is mapped, by exact column name. The same mapping is repeated
                // in SelectLatestResult and CalculateWithMapping, so a change to the summary
                // columns needs all three updated.
                if (dr.Read())
                {
                    model = new FinancialCalculationResultModel();
                    model.ReportingRunID = FinancialReportingDataReader.GetGuid(dr, "ReportingRunID");
                    model.RevisionNo = FinancialReportingDataReader.GetInt32(dr, "RevisionNo");
                    model.FinancialYear = FinancialReportingDataReader.GetInt32(dr, "FinancialYear");
                    model.PeriodStart = FinancialReportingDataReader.GetString(dr, "PeriodStart");
                    model.PeriodEnd = FinancialReportingDataReader.GetString(dr, "PeriodEnd");
                    model.MappingSetID = FinancialReportingDataReader.GetGuid(dr, "MappingSetID");
                    model.MappingVersionNo = FinancialReportingDataReader.GetInt32(dr, "MappingVersionNo");
                    model.AssetsTotal = FinancialReportingDataReader.GetDecimal(dr, "AssetsTotal");
                    model.LiabilitiesTotal = FinancialReportingDataReader.GetDecimal(dr, "LiabilitiesTotal");
                    model.EquityTotal = FinancialReportingDataReader.GetDecimal(dr, "EquityTotal");
                    model.LiabilitiesEquityTotal = FinancialReportingDataReader.GetDecimal(dr, "LiabilitiesEquityTotal");
                    model.BalanceDifference = FinancialReportingDataReader.GetDecimal(dr, "BalanceDifference");
                    // Read as Int64 while CalculatedLineCount is Int32, matching the COUNT_BIG and
                    // COUNT that SelectLatestResult uses for the same two values.
                    model.MaterializedSourceCount = FinancialReportingDataReader.GetInt64(dr, "MaterializedSourceCount");
                    model.CalculatedLineCount = FinancialReportingDataReader.GetInt32(dr, "CalculatedLineCount");
                }
            }

            // model is still null only when the reader returned no row. That case becomes an
            // exception here instead of a null return, unlike SelectLatestResult.
            if (model == null)
                throw new InvalidOperationException("Calculation procedure did not return a result.");

            return model;
        }

        /// <summary>
        /// Builds the same summary shape as CalculateCore from stored tables, without running the
        /// calculation, for the newest eligible run of a year and period.
        /// </summary>
        public static FinancialCalculationResultModel SelectLatestResult(
            int financialYear,
            string periodStart,
            string periodEnd,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Each of the four totals joins the run's taxonomy version to a fixed LineCode and
            // then to that line's stored result. These are LEFT JOINs, so a missing code or result
            // gives 0 through ISNULL instead of dropping the run. BalanceDifference is assets
            // minus the LE total, for example 1,000 - 950 = 50, or 1,000 - 0 = 1,000 with no LE
            // line. Only runs with StatusCode at least 10 and not 99 qualify, so 5 and 99 are
            // skipped while 10 and 40 pass. The highest RevisionNo wins, with the latest CreatedAt
            // breaking ties.
            cmd.CommandText = @"
SELECT TOP (1)
       r.ReportingRunID, r.RevisionNo, r.FinancialYear, r.PeriodStart, r.PeriodEnd,
       r.MappingSetID, ms.VersionNo AS MappingVersionNo,
       ISNULL(a.FinalAmount,0) AS AssetsTotal,
       ISNULL(l.FinalAmount,0) AS LiabilitiesTotal,
       ISNULL(e.FinalAmount,0) AS EquityTotal,
       ISNULL(le.FinalAmount,0) AS LiabilitiesEquityTotal,
       ISNULL(a.FinalAmount,0) - ISNULL(le.FinalAmount,0) AS BalanceDifference,
       (SELECT COUNT_BIG(*) FROM dbo.FR_ReportingRunSource s WHERE s.ReportingRunID=r.ReportingRunID) AS MaterializedSourceCount,
       (SELECT COUNT(*) FROM dbo.FR_ReportingRunLine x WHERE x.ReportingRunID=r.ReportingRunID AND x.CalculationStatusCode>0) AS CalculatedLineCount
FROM dbo.FR_ReportingRun r
INNER JOIN dbo.FR_MappingSet ms ON ms.MappingSetID=r.MappingSetID
LEFT JOIN dbo.FR_TaxonomyLine la ON la.TaxonomyVersionID=r.TaxonomyVersionID AND la.LineCode='FS.SFP.A.TOTAL'
LEFT JOIN dbo.FR_ReportingRunLine a ON a.ReportingRunID=r.ReportingRunID AND a.TaxonomyLineID=la.TaxonomyLineID
LEFT JOIN dbo.FR_TaxonomyLine ll ON ll.TaxonomyVersionID=r.TaxonomyVersionID AND ll.LineCode='FS.SFP.L.TOTAL'
LEFT JOIN dbo.FR_ReportingRunLine l ON l.ReportingRunID=r.ReportingRunID AND l.TaxonomyLineID=ll.TaxonomyLineID
LEFT JOIN dbo.FR_TaxonomyLine lee ON lee.TaxonomyVersionID=r.TaxonomyVersionID AND lee.LineCode='FS.SFP.E.TOTAL'
LEFT JOIN dbo.FR_ReportingRunLine e ON e.ReportingRunID=r.ReportingRunID AND e.TaxonomyLineID=lee.TaxonomyLineID
LEFT JOIN dbo.FR_TaxonomyLine lle ON lle.TaxonomyVersionID=r.TaxonomyVersionID AND lle.LineCode='FS.SFP.LE.TOTAL'
LEFT JOIN dbo.FR_ReportingRunLine le ON le.ReportingRunID=r.ReportingRunID AND le.TaxonomyLineID=lle.TaxonomyLineID
WHERE r.FinancialYear=@FinancialYear
  AND r.PeriodStart=@PeriodStart
  AND r.PeriodEnd=@PeriodEnd
  AND r.StatusCode>=10
  AND r.StatusCode<>99
ORDER BY r.RevisionNo DESC, r.CreatedAt DESC;";
            // These three values are the only caller filters, and their names must match the @
            // placeholders in the query text.
            cmd.Parameters.Add("@FinancialYear", SqlDbType.Int).Value = financialYear;
            cmd.Parameters.Add("@PeriodStart", SqlDbType.Char, 10).Value = periodStart;
            cmd.Parameters.Add("@PeriodEnd", SqlDbType.Char, 10).Value = periodEnd;

            using (IDataReader dr = cmd.ExecuteReader())
            {
                // No qualifying run gives null rather than an exception, so callers must handle
                // that case.
                if (!dr.Read()) return null;
                FinancialCalculationResultModel m = new FinancialCalculationResultModel();
                m.ReportingRunID = FinancialReportingDataReader.GetGuid(dr, "ReportingRunID");
                m.RevisionNo = FinancialReportingDataReader.GetInt32(dr, "RevisionNo");
                m.FinancialYear = FinancialReportingDataReader.GetInt32(dr, "FinancialYear");
                m.PeriodStart = FinancialReportingDataReader.GetString(dr, "PeriodStart");
                m.PeriodEnd = FinancialReportingDataReader.GetString(dr, "PeriodEnd");
                m.MappingSetID = FinancialReportingDataReader.GetGuid(dr, "MappingSetID");
                m.MappingVersionNo = FinancialReportingDataReader.GetInt32(dr, "MappingVersionNo");
                m.AssetsTotal = FinancialReportingDataReader.GetDecimal(dr, "AssetsTotal");
                m.LiabilitiesTotal = FinancialReportingDataReader.GetDecimal(dr, "LiabilitiesTotal");
                m.EquityTotal = FinancialReportingDataReader.GetDecimal(dr, "EquityTotal");
                m.LiabilitiesEquityTotal = FinancialReportingDataReader.GetDecimal(dr, "LiabilitiesEquityTotal");
                m.BalanceDifference = FinancialReportingDataReader.GetDecimal(dr, "BalanceDifference");
                // CalculatedLineCount counts only run lines with CalculationStatusCode above 0.
                // MaterializedSourceCount counts every source row stored for the run.
                m.MaterializedSourceCount = FinancialReportingDataReader.GetInt64(dr, "MaterializedSourceCount");
                m.CalculatedLineCount = FinancialReportingDataReader.GetInt32(dr, "CalculatedLineCount");
                return m;
            }
        }

        /// <summary>
        /// Returns each active taxonomy line of one statement that has a stored result in the run,
        /// with its amounts and tree depth. Rows come back ordered by DisplayOrder, then LineCode,
        /// not in tree order, so nesting must be rebuilt from ParentTaxonomyLineID or Depth.
        /// </summary>
        public static List<FinancialStatementLineViewModel> SelectStatementLines(
            Guid reportingRunID,
            string statementCode,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The recursive Tree starts at depth 0 with the active root lines (no parent) of the
            // statement in the run's taxonomy version. It adds each active child of the same
            // statement at parent depth + 1, so a root's child is 1 and its grandchild 2. A line
            // whose parent is inactive or in another statement is never reached, so the LEFT JOIN
            // leaves its Depth null and ISNULL reports 0, the same as a root. MAXRECURSION 100
            // makes SQL Server end the query with an error if nesting goes past 100 levels.
            cmd.CommandText = @"
;WITH Tree AS
(
    SELECT l.TaxonomyLineID, l.ParentTaxonomyLineID, 0 AS Depth
    FROM dbo.FR_TaxonomyLine l
    INNER JOIN dbo.FR_ReportingRun r ON r.TaxonomyVersionID=l.TaxonomyVersionID
    WHERE r.ReportingRunID=@ReportingRunID
      AND l.StatementCode=@StatementCode
      AND l.ParentTaxonomyLineID IS NULL
      AND l.IsActive=1

    UNION ALL

    SELECT c.TaxonomyLineID, c.ParentTaxonomyLineID, t.Depth+1
    FROM Tree t
    INNER JOIN dbo.FR_TaxonomyLine c ON c.ParentTaxonomyLineID=t.TaxonomyLineID
    WHERE c.StatementCode=@StatementCode AND c.IsActive=1
)
SELECT rl.ReportingRunID, rl.TaxonomyLineID, l.ParentTaxonomyLineID,
       l.StatementCode, l.LineCode, l.TitleFa, l.DisplayOrder,
       ISNULL(t.Depth,0) AS Depth, l.NodeTypeCode, l.CalculationTypeCode,
       rl.BookAmount, rl.AdjustmentAmount, rl.FormulaAmount, rl.FinalAmount,
       rl.MatchedArticleCount, rl.CalculationStatusCode
FROM dbo.FR_ReportingRunLine rl
INNER JOIN dbo.FR_TaxonomyLine l ON l.TaxonomyLineID=rl.TaxonomyLineID
LEFT JOIN Tree t ON t.TaxonomyLineID=l.TaxonomyLineID
WHERE rl.ReportingRunID=@ReportingRunID
  AND l.StatementCode=@StatementCode
  AND l.IsActive=1
ORDER BY l.DisplayOrder, l.LineCode
OPTION (MAXRECURSION 100);";
            // The same StatementCode value filters the Tree anchor, its recursive step and the
            // final SELECT.
            cmd.Parameters.Add("@ReportingRunID", SqlDbType.UniqueIdentifier).Value = reportingRunID;
            cmd.Parameters.Add("@StatementCode", SqlDbType.VarChar, 10).Value = statementCode;

            // An empty list, never null, is returned when the run has no matching lines.
            List<FinancialStatementLineViewModel> list = new List<FinancialStatementLineViewModel>();
            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    FinancialStatementLineViewModel m = new FinancialStatementLineViewModel();
                    m.ReportingRunID = FinancialReportingDataReader.GetGuid(dr, "ReportingRunID");
                    m.TaxonomyLineID = FinancialReportingDataReader.GetGuid(dr, "TaxonomyLineID");
                    m.ParentTaxonomyLineID = FinancialReportingDataReader.GetNullableGuid(dr, "ParentTaxonomyLineID");
                    m.StatementCode = FinancialReportingDataReader.GetString(dr, "StatementCode");
                    m.LineCode = FinancialReportingDataReader.GetString(dr, "LineCode");
                    m.TitleFa = FinancialReportingDataReader.GetString(dr, "TitleFa");
                    m.DisplayOrder = FinancialReportingDataReader.GetInt32(dr, "DisplayOrder");
                    m.Depth = FinancialReportingDataReader.GetInt32(dr, "Depth");
                    m.NodeTypeCode = FinancialReportingDataReader.GetByte(dr, "NodeTypeCode");
                    m.CalculationTypeCode = FinancialReportingDataReader.GetByte(dr, "CalculationTypeCode");
                    m.BookAmount = FinancialReportingDataReader.GetDecimal(dr, "BookAmount");
                    m.AdjustmentAmount = FinancialReportingDataReader.GetDecimal(dr, "AdjustmentAmount");
                    m.FormulaAmount = FinancialReportingDataReader.GetDecimal(dr, "FormulaAmount");
                    m.FinalAmount = FinancialReportingDataReader.GetDecimal(dr, "FinalAmount");
                    m.MatchedArticleCount = FinancialReportingDataReader.GetInt64(dr, "MatchedArticleCount");
                    m.CalculationStatusCode = FinancialReportingDataReader.GetByte(dr, "CalculationStatusCode");
                    list.Add(m);
                }
            }
            return list;
        }

        /// <summary>
        /// Lists the stored source rows that the drill-down procedure returns for one line of one
        /// run. The column names read below are what that procedure must produce, and no rows give
        /// an empty list.
        /// </summary>
        public static List<FinancialRunSourceDetailModel> SelectDrilldown(
            Guid reportingRunID,
            Guid taxonomyLineID,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_Run_Drilldown";
            cmd.Parameters.Add("@ReportingRunID", SqlDbType.UniqueIdentifier).Value = reportingRunID;
            cmd.Parameters.Add("@TaxonomyLineID", SqlDbType.UniqueIdentifier).Value = taxonomyLineID;

            List<FinancialRunSourceDetailModel> list = new List<FinancialRunSourceDetailModel>();
            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    FinancialRunSourceDetailModel m = new FinancialRunSourceDetailModel();
                    m.ReportingRunSourceID = FinancialReportingDataReader.GetInt64(dr, "ReportingRunSourceID");
                    m.ReportingRunID = FinancialReportingDataReader.GetGuid(dr, "ReportingRunID");
                    m.TaxonomyLineID = FinancialReportingDataReader.GetGuid(dr, "TaxonomyLineID");
                    m.MappingRuleID = FinancialReportingDataReader.GetNullableGuid(dr, "MappingRuleID");
                    m.GSanadradID = FinancialReportingDataReader.GetNullableGuid(dr, "GSanadradID");
                    m.GSanadID = FinancialReportingDataReader.GetNullableGuid(dr, "GSanadID");
                    m.GAccID = FinancialReportingDataReader.GetNullableGuid(dr, "GAccID");
                    m.AccCode = FinancialReportingDataReader.GetString(dr, "AccCode");
                    m.AccName = FinancialReportingDataReader.GetString(dr, "AccName");
                    m.SanadNo = FinancialReportingDataReader.GetString(dr, "SanadNo");
                    m.SanadDate = FinancialReportingDataReader.GetString(dr, "SanadDate");
                    m.SanadStatus = FinancialReportingDataReader.GetString(dr, "SanadStatus");
                    // OperKind and MatchPriority are read from the raw column: DBNull becomes
                    // null, and anything else goes through Convert.ToByte or Convert.ToInt32.
                    // Those conversions throw OverflowException when a value does not fit, for
                    // example 300 for OperKind.
                    object ok = dr["OperKind"];
                    m.OperKind = ok == DBNull.Value ? (byte?)null : Convert.ToByte(ok);
                    m.ArticleDescription = FinancialReportingDataReader.GetString(dr, "ArticleDescription");
                    m.SubDetailName = FinancialReportingDataReader.GetString(dr, "SubDetailName");
                    m.SubDetailName5 = FinancialReportingDataReader.GetString(dr, "SubDetailName5");
                    m.SubDetailName6 = FinancialReportingDataReader.GetString(dr, "SubDetailName6");
                    m.Debit = FinancialReportingDataReader.GetDecimal(dr, "Debit");
                    m.Credit = FinancialReportingDataReader.GetDecimal(dr, "Credit");
                    m.AppliedAmount = FinancialReportingDataReader.GetDecimal(dr, "AppliedAmount");
                    object mp = dr["MatchPriority"];
                    m.MatchPriority = mp == DBNull.Value ? (int?)null : Convert.ToInt32(mp);
                    list.Add(m);
                }
            }
            return list;
        }


        /// <summary>
        /// Lists the operands of a formula line for one run. The query finds active formulas with
        /// FormulaPurposeCode 1 that the line owns in the run's taxonomy version, then takes each
        /// formula's root node (no parent). It returns only the root's direct children of node type
        /// 2 or 3, so deeper nodes are not listed. If several such formulas are active, their
        /// operands come back together, ordered only by NodeOrder.
        /// </summary>
        public static List<FinancialFormulaDrilldownItemModel> SelectFormulaDrilldown(
            Guid reportingRunID,
            Guid ownerTaxonomyLineID,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // ContributionAmount is worked out in the query. Type 2 multiplies the referenced
            // line's FinalAmount in this run by MultiplyBy, for example 500 × -1 = -500. Type 3
            // multiplies ConstantValue by MultiplyBy, for example 12 × 1 = 12, and a null constant
            // counts as 0. A referenced line with no stored result in the run reports 0 for all
            // four Ref amounts, and a missing taxonomy line leaves the Ref code and title null.
            cmd.CommandText = @"
SELECT
    f.OwnerTaxonomyLineID,
    n.NodeOrder,
    n.NodeTypeCode,
    n.RefTaxonomyLineID,
    refLine.StatementCode AS RefStatementCode,
    refLine.LineCode AS RefLineCode,
    refLine.TitleFa AS RefTitleFa,
    n.ConstantValue,
    n.MultiplyBy,
    ISNULL(refRun.BookAmount,0) AS RefBookAmount,
    ISNULL(refRun.AdjustmentAmount,0) AS RefAdjustmentAmount,
    ISNULL(refRun.FormulaAmount,0) AS RefFormulaAmount,
    ISNULL(refRun.FinalAmount,0) AS RefFinalAmount,
    CASE
        WHEN n.NodeTypeCode=2
            THEN ISNULL(refRun.FinalAmount,0) * n.MultiplyBy
        WHEN n.NodeTypeCode=3
            THEN ISNULL(n.ConstantValue,0) * n.MultiplyBy
        ELSE 0
    END AS ContributionAmount
FROM dbo.FR_ReportingRun r
INNER JOIN dbo.FR_Formula f
    ON f.TaxonomyVersionID=r.TaxonomyVersionID
   AND f.OwnerTaxonomyLineID=@OwnerTaxonomyLineID
   AND f.FormulaPurposeCode=1
   AND f.IsActive=1
INNER JOIN dbo.FR_FormulaNode root
    ON root.FormulaID=f.FormulaID
   AND root.ParentFormulaNodeID IS NULL
INNER JOIN dbo.FR_FormulaNode n
    ON n.ParentFormulaNodeID=root.FormulaNodeID
LEFT JOIN dbo.FR_TaxonomyLine refLine
    ON refLine.TaxonomyLineID=n.RefTaxonomyLineID
LEFT JOIN dbo.FR_ReportingRunLine refRun
    ON refRun.ReportingRunID=r.ReportingRunID
   AND refRun.TaxonomyLineID=n.RefTaxonomyLineID
WHERE r.ReportingRunID=@ReportingRunID
  AND n.NodeTypeCode IN (2,3)
ORDER BY n.NodeOrder;";
            // An owner line without an active purpose-1 formula in the run's taxonomy version, or
            // an unknown run, yields an empty list.
            cmd.Parameters.Add("@ReportingRunID", SqlDbType.UniqueIdentifier).Value = reportingRunID;
            cmd.Parameters.Add("@OwnerTaxonomyLineID", SqlDbType.UniqueIdentifier).Value = ownerTaxonomyLineID;

            List<FinancialFormulaDrilldownItemModel> list = new List<FinancialFormulaDrilldownItemModel>();
            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    FinancialFormulaDrilldownItemModel m = new FinancialFormulaDrilldownItemModel();
                    m.OwnerTaxonomyLineID = FinancialReportingDataReader.GetGuid(dr, "OwnerTaxonomyLineID");
                    m.NodeOrder = FinancialReportingDataReader.GetInt32(dr, "NodeOrder");
                    m.NodeTypeCode = FinancialReportingDataReader.GetByte(dr, "NodeTypeCode");
                    m.RefTaxonomyLineID = FinancialReportingDataReader.GetNullableGuid(dr, "RefTaxonomyLineID");
                    m.RefStatementCode = FinancialReportingDataReader.GetString(dr, "RefStatementCode");
                    m.RefLineCode = FinancialReportingDataReader.GetString(dr, "RefLineCode");
                    m.RefTitleFa = FinancialReportingDataReader.GetString(dr, "RefTitleFa");
                    // Read raw so that DBNull maps to null instead of a number; the query's
                    // contribution column already counted a null constant as 0.
                    object cv = dr["ConstantValue"];
                    m.ConstantValue = cv == DBNull.Value ? (decimal?)null : Convert.ToDecimal(cv);
                    m.MultiplyBy = FinancialReportingDataReader.GetDecimal(dr, "MultiplyBy");
                    m.RefBookAmount = FinancialReportingDataReader.GetDecimal(dr, "RefBookAmount");
                    m.RefAdjustmentAmount = FinancialReportingDataReader.GetDecimal(dr, "RefAdjustmentAmount");
                    m.RefFormulaAmount = FinancialReportingDataReader.GetDecimal(dr, "RefFormulaAmount");
                    m.RefFinalAmount = FinancialReportingDataReader.GetDecimal(dr, "RefFinalAmount");
                    m.ContributionAmount = FinancialReportingDataReader.GetDecimal(dr, "ContributionAmount");
                    list.Add(m);
                }
            }
            return list;
        }

        /// <summary>
        /// Lists profiles with StatusCode 10 that belong to the run's taxonomy version. Default
        /// profiles come first, then by ProfileNameFa, with the highest VersionNo first for equal
        /// names, so the first item is a default profile whenever one exists.
        /// </summary>
        public static List<FinancialPresentationProfileModel> SelectPresentationProfiles(
            Guid reportingRunID,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"
SELECT p.PresentationProfileID,p.TaxonomyVersionID,p.ProfileCode,p.VersionNo,
       p.ProfileNameFa,p.StatusCode,p.IsDefault
FROM dbo.FR_PresentationProfile p
INNER JOIN dbo.FR_ReportingRun r ON r.TaxonomyVersionID=p.TaxonomyVersionID
WHERE r.ReportingRunID=@ReportingRunID
  AND p.StatusCode=10
ORDER BY p.IsDefault DESC,p.ProfileNameFa,p.VersionNo DESC;";
            cmd.Parameters.Add("@ReportingRunID", SqlDbType.UniqueIdentifier).Value = reportingRunID;
            // An unknown run ID matches nothing through the INNER JOIN, so the list comes back
            // empty.
            List<FinancialPresentationProfileModel> list = new List<FinancialPresentationProfileModel>();
            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    FinancialPresentationProfileModel m = new FinancialPresentationProfileModel();
                    m.PresentationProfileID = FinancialReportingDataReader.GetGuid(dr, "PresentationProfileID");
                    m.TaxonomyVersionID = FinancialReportingDataReader.GetGuid(dr, "TaxonomyVersionID");
                    m.ProfileCode = FinancialReportingDataReader.GetString(dr, "ProfileCode");
                    m.VersionNo = FinancialReportingDataReader.GetInt32(dr, "VersionNo");
                    m.ProfileNameFa = FinancialReportingDataReader.GetString(dr, "ProfileNameFa");
                    m.StatusCode = FinancialReportingDataReader.GetByte(dr, "StatusCode");
                    m.IsDefault = FinancialReportingDataReader.GetBoolean(dr, "IsDefault");
                    list.Add(m);
                }
            }
            return list;
        }

        /// <summary>
        /// Reads one statement laid out by a presentation profile, optionally beside a comparative
        /// run. The procedure supplies the comparative, change and percentage columns, and this
        /// method only copies them.
        /// </summary>
        public static List<FinancialPresentationLineViewModel> SelectPresentationLines(
            Guid reportingRunID,
            Guid? comparativeRunID,
            Guid presentationProfileID,
            string statementCode,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_Presentation_Select";
            cmd.Parameters.Add("@ReportingRunID", SqlDbType.UniqueIdentifier).Value = reportingRunID;
            // Null is sent as DBNull.Value, which SqlClient passes as SQL NULL; leaving Value as
            // null would leave the parameter unsupplied instead.
            cmd.Parameters.Add("@ComparativeRunID", SqlDbType.UniqueIdentifier).Value = comparativeRunID.HasValue ? (object)comparativeRunID.Value : DBNull.Value;
            cmd.Parameters.Add("@PresentationProfileID", SqlDbType.UniqueIdentifier).Value = presentationProfileID;
            cmd.Parameters.Add("@StatementCode", SqlDbType.VarChar, 10).Value = statementCode;
            List<FinancialPresentationLineViewModel> list = new List<FinancialPresentationLineViewModel>();
            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    FinancialPresentationLineViewModel m = new FinancialPresentationLineViewModel();
                    m.PresentationLineID = FinancialReportingDataReader.GetGuid(dr, "PresentationLineID");
                    m.TaxonomyLineID = FinancialReportingDataReader.GetGuid(dr, "TaxonomyLineID");
                    m.StatementCode = FinancialReportingDataReader.GetString(dr, "StatementCode");
                    m.LineCode = FinancialReportingDataReader.GetString(dr, "LineCode");
                    m.TitleFa = FinancialReportingDataReader.GetString(dr, "TitleFa");
                    m.NoteReference = FinancialReportingDataReader.GetString(dr, "NoteReference");
                    m.DisplayOrder = FinancialReportingDataReader.GetInt32(dr, "DisplayOrder");
                    m.IndentLevel = FinancialReportingDataReader.GetInt32(dr, "IndentLevel");
                    m.IsBold = FinancialReportingDataReader.GetBoolean(dr, "IsBold");
                    m.NodeTypeCode = FinancialReportingDataReader.GetByte(dr, "NodeTypeCode");
                    m.CurrentAmount = FinancialReportingDataReader.GetDecimal(dr, "CurrentAmount");
                    // The three comparison columns are read raw so DBNull becomes null, while
                    // CurrentAmount goes through the helper into a non-nullable decimal.
                    object comparative = dr["ComparativeAmount"];
                    m.ComparativeAmount = comparative == DBNull.Value ? (decimal?)null : Convert.ToDecimal(comparative);
                    object change = dr["ChangeAmount"];
                    m.ChangeAmount = change == DBNull.Value ? (decimal?)null : Convert.ToDecimal(change);
                    object percent = dr["ChangePercent"];
                    m.ChangePercent = percent == DBNull.Value ? (decimal?)null : Convert.ToDecimal(percent);
                    list.Add(m);
                }
            }
            return list;
        }

        public static FinancialCalculationResultModel CalculateWithMapping(
            int financialYear,
            string periodStart,
            string periodEnd,
            Guid mappingSetID,
            Guid? presentationProfileID,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_Run_CalculateCore";
            cmd.Parameters.Add("@FinancialYear", SqlDbType.Int).Value = financialYear;
            cmd.Parameters.Add("@PeriodStart", SqlDbType.Char, 10).Value = periodStart;
            cmd.Parameters.Add("@PeriodEnd", SqlDbType.Char, 10).Value = periodEnd;
            cmd.Parameters.Add("@MappingSetIDOverride", SqlDbType.UniqueIdentifier).Value = mappingSetID;
            // A missing profile is sent as SQL NULL through DBNull.Value.
            cmd.Parameters.Add("@PresentationProfileIDOverride", SqlDbType.UniqueIdentifier).Value = presentationProfileID.HasValue ? (object)presentationProfileID.Value : DBNull.Value;
            SqlParameter runParam = cmd.Parameters.Add("@ReportingRunID", SqlDbType.UniqueIdentifier);
            runParam.Direction = ParameterDirection.Output;
            FinancialCalculationResultModel model = null;
            using (IDataReader dr = cmd.ExecuteReader())
            {
                if (dr.Read())
                {
                    model = new FinancialCalculationResultModel();
                    model.ReportingRunID = FinancialReportingDataReader.GetGuid(dr, "ReportingRunID");
                    model.RevisionNo = FinancialReportingDataReader.GetInt32(dr, "RevisionNo");
                    model.FinancialYear = FinancialReportingDataReader.GetInt32(dr, "FinancialYear");
                    model.PeriodStart = FinancialReportingDataReader.GetString(dr, "PeriodStart");
                    model.PeriodEnd = FinancialReportingDataReader.GetString(dr, "PeriodEnd");
                    model.MappingSetID = FinancialReportingDataReader.GetGuid(dr, "MappingSetID");
                    model.MappingVersionNo = FinancialReportingDataReader.GetInt32(dr, "MappingVersionNo");
                    model.AssetsTotal = FinancialReportingDataReader.GetDecimal(dr, "AssetsTotal");
                    model.LiabilitiesTotal = FinancialReportingDataReader.GetDecimal(dr, "LiabilitiesTotal");
                    model.EquityTotal = FinancialReportingDataReader.GetDecimal(dr, "EquityTotal");
                    model.LiabilitiesEquityTotal = FinancialReportingDataReader.GetDecimal(dr, "LiabilitiesEquityTotal");
                    model.BalanceDifference = FinancialReportingDataReader.GetDecimal(dr, "BalanceDifference");
                    model.MaterializedSourceCount = FinancialReportingDataReader.GetInt64(dr, "MaterializedSourceCount");
                    model.CalculatedLineCount = FinancialReportingDataReader.GetInt32(dr, "CalculatedLineCount");
                }
            }
            if (model == null) throw new InvalidOperationException("Comparative calculation did not return a result.");
            return model;
        }

        /// <summary>
        /// Creates a snapshot of a run laid out by a profile, then freezes disclosure content
        /// against it. The order is required because the four freeze calls need
        /// PresentationSnapshotID, which exists only after the snapshot procedure's first row is
        /// read.
        /// </summary>
        public static FinancialPresentationSnapshotModel CreatePresentationSnapshot(
            Guid reportingRunID,
            Guid? comparativeRunID,
            Guid presentationProfileID,
            byte scaleCode,
            string snapshotTitleFa,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_Presentation_CreateSnapshot";
            cmd.Parameters.Add("@ReportingRunID", SqlDbType.UniqueIdentifier).Value = reportingRunID;
            cmd.Parameters.Add("@ComparativeRunID", SqlDbType.UniqueIdentifier).Value = comparativeRunID.HasValue ? (object)comparativeRunID.Value : DBNull.Value;
            cmd.Parameters.Add("@PresentationProfileID", SqlDbType.UniqueIdentifier).Value = presentationProfileID;
            cmd.Parameters.Add("@ScaleCode", SqlDbType.TinyInt).Value = scaleCode;
            // A null, empty or whitespace-only title is sent as SQL NULL. Any other title is
            // trimmed first, so "  Q1  " is sent as "Q1".
            cmd.Parameters.Add("@SnapshotTitleFa", SqlDbType.NVarChar, 300).Value = string.IsNullOrWhiteSpace(snapshotTitleFa) ? (object)DBNull.Value : snapshotTitleFa.Trim();
            // Throws before any freeze call runs if the snapshot procedure returns no row.
            // CreatedAt goes through Convert.ToDateTime on the raw column, which throws
            // InvalidCastException on DBNull, so the procedure must return a value there.
            FinancialPresentationSnapshotModel model = null; using(IDataReader dr=cmd.ExecuteReader()){if(!dr.Read())throw new InvalidOperationException("Snapshot procedure did not return a result.");model=new FinancialPresentationSnapshotModel();model.PresentationSnapshotID=FinancialReportingDataReader.GetGuid(dr,"PresentationSnapshotID");model.ReportingRunID=FinancialReportingDataReader.GetGuid(dr,"ReportingRunID");model.ComparativeRunID=FinancialReportingDataReader.GetNullableGuid(dr,"ComparativeRunID");model.PresentationProfileID=FinancialReportingDataReader.GetGuid(dr,"PresentationProfileID");model.SnapshotNo=FinancialReportingDataReader.GetInt32(dr,"SnapshotNo");model.StatusCode=FinancialReportingDataReader.GetByte(dr,"StatusCode");model.ScaleCode=FinancialReportingDataReader.GetByte(dr,"ScaleCode");model.SnapshotTitleFa=FinancialReportingDataReader.GetString(dr,"SnapshotTitleFa");model.CreatedAt=Convert.ToDateTime(dr["CreatedAt"]);model.LineCount=FinancialReportingDataReader.GetInt32(dr,"LineCount");}
            // Freeze disclosure note contents for this snapshot.
            SqlCommand noteCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The four freeze procedures run one after another, each on a command built from the
            // same connection, transaction and database arguments as the snapshot command. If one
            // throws, the calls before it have already executed and no model is returned.
            noteCmd.CommandType = CommandType.StoredProcedure;
            noteCmd.CommandText = "dbo.usp_FR_DisclosureNoteContent_FreezeSnapshot";
            noteCmd.Parameters.Add("@PresentationSnapshotID", SqlDbType.UniqueIdentifier).Value = model.PresentationSnapshotID;
            noteCmd.ExecuteNonQuery();

            SqlCommand instrumentCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            instrumentCmd.CommandType = CommandType.StoredProcedure;
            instrumentCmd.CommandText = "dbo.usp_FR_DisclosureRelatedParty_FreezeSnapshot";
            instrumentCmd.Parameters.Add("@PresentationSnapshotID", SqlDbType.UniqueIdentifier).Value = model.PresentationSnapshotID;
            instrumentCmd.ExecuteNonQuery();

            SqlCommand manualDebtCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            manualDebtCmd.CommandType = CommandType.StoredProcedure;
            manualDebtCmd.CommandText = "dbo.usp_FR_DisclosureBorrowingManual_FreezeSnapshot";
            manualDebtCmd.Parameters.Add("@PresentationSnapshotID", SqlDbType.UniqueIdentifier).Value = model.PresentationSnapshotID;
            manualDebtCmd.ExecuteNonQuery();

            SqlCommand taxCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            taxCmd.CommandType = CommandType.StoredProcedure;
            taxCmd.CommandText = "dbo.usp_FR_DisclosureTax_FreezeSnapshot";
            taxCmd.Parameters.Add("@PresentationSnapshotID", SqlDbType.UniqueIdentifier).Value = model.PresentationSnapshotID;
            taxCmd.ExecuteNonQuery();

            return model;
        }

        /// <summary>
        /// Returns the newest snapshot of a run whose StatusCode is not 90, or null when there is
        /// none. It picks the highest SnapshotNo, with the latest CreatedAt breaking ties, and
        /// counts LineCount from the snapshot's stored lines.
        /// </summary>
        public static FinancialPresentationSnapshotModel SelectLatestPresentationSnapshot(
            Guid reportingRunID,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"
SELECT TOP (1)
       s.PresentationSnapshotID,s.ReportingRunID,s.ComparativeRunID,
       s.PresentationProfileID,s.SnapshotNo,s.StatusCode,s.ScaleCode,
       s.SnapshotTitleFa,s.CreatedAt,
       (SELECT COUNT(*) FROM dbo.FR_PresentationSnapshotLine l
        WHERE l.PresentationSnapshotID=s.PresentationSnapshotID) AS LineCount
FROM dbo.FR_PresentationSnapshot s
WHERE s.ReportingRunID=@ReportingRunID
  AND s.StatusCode<>90
ORDER BY s.SnapshotNo DESC,s.CreatedAt DESC;";
            cmd.Parameters.Add("@ReportingRunID", SqlDbType.UniqueIdentifier).Value = reportingRunID;
            using (IDataReader dr = cmd.ExecuteReader())
            {
                if (!dr.Read()) return null;
                FinancialPresentationSnapshotModel m = new FinancialPresentationSnapshotModel();
                m.PresentationSnapshotID = FinancialReportingDataReader.GetGuid(dr, "PresentationSnapshotID");
                m.ReportingRunID = FinancialReportingDataReader.GetGuid(dr, "ReportingRunID");
                m.ComparativeRunID = FinancialReportingDataReader.GetNullableGuid(dr, "ComparativeRunID");
                m.PresentationProfileID = FinancialReportingDataReader.GetGuid(dr, "PresentationProfileID");
                m.SnapshotNo = FinancialReportingDataReader.GetInt32(dr, "SnapshotNo");
                m.StatusCode = FinancialReportingDataReader.GetByte(dr, "StatusCode");
                m.ScaleCode = FinancialReportingDataReader.GetByte(dr, "ScaleCode");
                m.SnapshotTitleFa = FinancialReportingDataReader.GetString(dr, "SnapshotTitleFa");
                m.CreatedAt = Convert.ToDateTime(dr["CreatedAt"]);
                m.LineCount = FinancialReportingDataReader.GetInt32(dr, "LineCount");
                return m;
            }
        }
    }
}
