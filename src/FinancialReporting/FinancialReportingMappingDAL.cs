/*
 * Reads financial-reporting mapping data from SQL Server and turns each result row into a model
 * object. The data covers the per-year assignment, mapping sets, rules with their conditions and
 * values, accounts with their debit and credit movement, per-account mapping overviews, a count of
 * rules outside the simple account-equality form, and legacy formula lines. Every method gets a
 * command from DpaConnectionManager.ConfigureCommand using the caller's connection, transaction
 * and database name, then sets the SQL text and typed parameters. It reads the result, through
 * FinancialReportingDataReader where there are columns, and finally hands the command's connection
 * and the transaction to DpaConnectionManager.CloseConnection. SelectRules alone runs two queries:
 * it builds the rules first, then attaches conditions and values to them by ID.
 */
using JalnovoAccModel.FinancialReporting;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace CaldaNia.FinancialReporting
{
    public sealed class FinancialReportingMappingDAL
    {
        /// <summary>
        /// The constructor is private and the class is sealed, so this type is used only through
        /// its static methods and is never instantiated.
        /// </summary>
        private FinancialReportingMappingDAL()
        {
        }

        /// <summary>
        /// Returns the assignment row stored for one financial year, or null when the year has no
        /// row. Only the first row is read, so any further rows for the same year would be ignored.
        /// </summary>
        public static FinancialMappingAssignmentModel SelectAssignment(int financialYear,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"
SELECT FinancialYear, MappingSetID, PresentationProfileID, ChangedBy, ChangedAt
FROM dbo.FR_MappingAssignment
WHERE FinancialYear = @FinancialYear;";
            cmd.Parameters.Add("@FinancialYear", SqlDbType.Int).Value = financialYear;

            using (IDataReader dr = cmd.ExecuteReader())
            {
                // When there is no row, the connection is handed back here before returning null,
                // because this return skips the CloseConnection call further down.
                if (!dr.Read())
                {
                    DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
                    return null;
                }

                var item = new FinancialMappingAssignmentModel();
                item.FinancialYear = FinancialReportingDataReader.GetInt32(dr, "FinancialYear");
                item.MappingSetID = FinancialReportingDataReader.GetGuid(dr, "MappingSetID");
                // PresentationProfileID and ChangedBy are read as nullable, while MappingSetID is
                // read as a plain Guid, so the code expects every assignment row to name a set.
                item.PresentationProfileID = FinancialReportingDataReader.GetNullableGuid(dr, "PresentationProfileID");
                item.ChangedBy = FinancialReportingDataReader.GetNullableGuid(dr, "ChangedBy");
                item.ChangedAt = FinancialReportingDataReader.GetDateTime(dr, "ChangedAt");
                DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
                return item;
            }
        }

        /// <summary>
        /// Lists every mapping set of one taxonomy version. The ORDER BY groups sets by SetCode and
        /// puts the highest VersionNo first within each code. For example, rows A/1, A/2, B/1 come
        /// back as A/2, A/1, B/1, so a caller taking the first row per code gets the newest
        /// version.
        /// </summary>
        public static List<FinancialMappingSetModel> SelectMappingSets(Guid taxonomyVersionID, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"
SELECT MappingSetID, TaxonomyVersionID, BasedOnMappingSetID,
       SetCode, VersionNo, SetNameFa, StatusCode, IsLocked,
       ContentHash, Description, RowVer
FROM dbo.FR_MappingSet
WHERE TaxonomyVersionID = @TaxonomyVersionID
ORDER BY SetCode, VersionNo DESC;";
            cmd.Parameters.Add("@TaxonomyVersionID", SqlDbType.UniqueIdentifier).Value = taxonomyVersionID;

            var list = new List<FinancialMappingSetModel>();
            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    var item = new FinancialMappingSetModel();
                    item.MappingSetID = FinancialReportingDataReader.GetGuid(dr, "MappingSetID");
                    item.TaxonomyVersionID = FinancialReportingDataReader.GetGuid(dr, "TaxonomyVersionID");
                    item.BasedOnMappingSetID = FinancialReportingDataReader.GetNullableGuid(dr, "BasedOnMappingSetID");
                    item.SetCode = FinancialReportingDataReader.GetString(dr, "SetCode");
                    item.VersionNo = FinancialReportingDataReader.GetInt32(dr, "VersionNo");
                    item.SetNameFa = FinancialReportingDataReader.GetString(dr, "SetNameFa");
                    item.StatusCode = FinancialReportingDataReader.GetByte(dr, "StatusCode");
                    item.IsLocked = FinancialReportingDataReader.GetBoolean(dr, "IsLocked");
                    item.ContentHash = FinancialReportingDataReader.GetBytes(dr, "ContentHash");
                    item.Description = FinancialReportingDataReader.GetString(dr, "Description");
                    item.RowVer = FinancialReportingDataReader.GetBytes(dr, "RowVer");
                    list.Add(item);
                }
            }
            // CloseConnection is called after the using block, so the reader is disposed before
            // the connection is handed back.
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return list;
        }

        /// <summary>
        /// Loads every rule of one mapping set with its conditions, and each condition with its
        /// values, in two round trips. The first query builds the rule list and an ID index, and
        /// the second streams condition and value rows and hangs them on the matching rule. Rules
        /// are ordered by the taxonomy line's StatementCode and DisplayOrder, then Priority and
        /// RuleCode, and the returned list keeps that order.
        /// </summary>
        public static List<FinancialMappingRuleModel> SelectRules(Guid mappingSetID, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"
SELECT r.MappingRuleID, r.MappingSetID, r.TaxonomyLineID,
       l.LineCode, l.TitleFa AS LineTitleFa,
       r.RuleCode, r.Priority, r.AmountBasisCode,
       r.NormalBalanceOverrideCode, r.Multiplier,
       r.PeriodFrom, r.PeriodTo,
       r.IncludeOpening, r.IncludeTempClose, r.IncludeYearClose,
       r.MatchModeCode, r.StopProcessing, r.IsActive,
       r.Description, r.RowVer
FROM dbo.FR_MappingRule r
INNER JOIN dbo.FR_TaxonomyLine l
    ON l.TaxonomyLineID = r.TaxonomyLineID
WHERE r.MappingSetID = @MappingSetID
ORDER BY l.StatementCode, l.DisplayOrder, r.Priority, r.RuleCode;";
            cmd.Parameters.Add("@MappingSetID", SqlDbType.UniqueIdentifier).Value = mappingSetID;

            var rules = new List<FinancialMappingRuleModel>();
            // This index points at the same objects held in rules, so conditions added through it
            // appear in the returned list.
            var rulesByID = new Dictionary<Guid, FinancialMappingRuleModel>();
            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    var rule = ConvertRule(dr);
                    rules.Add(rule);
                    // The indexer is used instead of Add, so a repeated MappingRuleID does not
                    // throw; the last row wins in the index while both rows stay in the list.
                    rulesByID[rule.MappingRuleID] = rule;
                }
            }
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            // With no rules there is nothing to attach conditions to, so the second query is
            // skipped and the empty list is returned.
            if (rules.Count == 0)
                return rules;

            // A new command is configured from the same arguments because the first command's
            // connection has already been passed to CloseConnection.
            cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The subquery limits conditions to rules of the same set. The LEFT JOIN yields one
            // row per condition-value pair, or a single row with NULL value columns for a
            // condition that has no values. Sorting by rule, group, order and ValueOrder keeps the
            // rows of one condition adjacent and delivers its values in order.
            cmd.CommandText = @"
SELECT c.MappingConditionID, c.MappingRuleID,
       c.ConditionGroupNo, c.ConditionOrder,
       c.FieldCode, c.OperatorCode, c.Negate,
       v.MappingConditionValueID, v.ValueOrder,
       v.GuidValue, v.IntValue, v.DecimalValue, v.StringValue, v.BitValue
FROM dbo.FR_MappingCondition c
LEFT JOIN dbo.FR_MappingConditionValue v
    ON v.MappingConditionID = c.MappingConditionID
WHERE c.MappingRuleID IN
(
    SELECT MappingRuleID
    FROM dbo.FR_MappingRule
    WHERE MappingSetID = @MappingSetID
)
ORDER BY c.MappingRuleID, c.ConditionGroupNo, c.ConditionOrder, v.ValueOrder;";
            cmd.Parameters.Add("@MappingSetID", SqlDbType.UniqueIdentifier).Value = mappingSetID;

            // This dictionary removes duplicate conditions across their value rows: a condition
            // with three values arrives as three rows but becomes one model holding three values.
            var conditionsByID = new Dictionary<long, FinancialMappingConditionModel>();
            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    var ruleID = FinancialReportingDataReader.GetGuid(dr, "MappingRuleID");
                    var conditionID = FinancialReportingDataReader.GetInt64(dr, "MappingConditionID");
                    FinancialMappingConditionModel condition;
                    // On the first row of a condition, the condition is built from the condition
                    // columns. These columns repeat on every later row of the same condition, so
                    // they are read only once.
                    if (!conditionsByID.TryGetValue(conditionID, out condition))
                    {
                        condition = new FinancialMappingConditionModel();
                        condition.MappingConditionID = conditionID;
                        condition.MappingRuleID = ruleID;
                        condition.ConditionGroupNo = FinancialReportingDataReader.GetInt16(dr, "ConditionGroupNo");
                        condition.ConditionOrder = FinancialReportingDataReader.GetInt16(dr, "ConditionOrder");
                        condition.FieldCode = FinancialReportingDataReader.GetString(dr, "FieldCode");
                        condition.OperatorCode = FinancialReportingDataReader.GetString(dr, "OperatorCode");
                        condition.Negate = FinancialReportingDataReader.GetBoolean(dr, "Negate");
                        conditionsByID[conditionID] = condition;

                        FinancialMappingRuleModel rule;
                        // The new condition is attached to its rule. Because rows are sorted by
                        // ConditionGroupNo and then ConditionOrder, each rule's Conditions end up
                        // in that order. A condition whose rule is not in the index is still
                        // tracked but attached to nothing.
                        if (rulesByID.TryGetValue(ruleID, out rule))
                            rule.Conditions.Add(condition);
                    }

                    // The value ID is read raw through the indexer so DBNull can be checked first.
                    // It is DBNull when the LEFT JOIN found no value for this condition, and in
                    // that case no value is added.
                    var valueID = dr["MappingConditionValueID"];
                    if (valueID != DBNull.Value)
                    {
                        var value = new FinancialMappingConditionValueModel();
                        value.MappingConditionValueID = Convert.ToInt64(valueID);
                        value.MappingConditionID = conditionID;
                        value.ValueOrder = FinancialReportingDataReader.GetInt16(dr, "ValueOrder");
                        value.GuidValue = FinancialReportingDataReader.GetNullableGuid(dr, "GuidValue");
                        value.IntValue = FinancialReportingDataReader.GetNullableInt32(dr, "IntValue");
                        value.DecimalValue = FinancialReportingDataReader.GetNullableDecimal(dr, "DecimalValue");
                        value.StringValue = FinancialReportingDataReader.GetString(dr, "StringValue");
                        value.BitValue = FinancialReportingDataReader.GetNullableBoolean(dr, "BitValue");
                        condition.Values.Add(value);
                    }
                }
            }
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return rules;
        }

        /// <summary>
        /// Returns each tblCoding row that passes the status filter, with its debit and credit
        /// totals for vouchers of the given year dated between fromDate and toDate inclusive.
        /// Accounts without movement are still returned, with zero amounts and HasMovement false,
        /// because the totals are LEFT JOINed onto the account list.
        /// </summary>
        public static List<FinancialAccountTreeItemModel> SelectAccountTreeWithMovement(int financialYear, string fromDate,
            string toDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The Movement CTE sums each account's voucher lines before the join, so an account
            // appears once however many lines it has. A NULL Status counts as '0', and rows whose
            // Status sorts at or above '9' are left out, both for vouchers and for accounts.
            cmd.CommandText = @"
;WITH Movement AS
(
    SELECT sr.GAccID,
           SUM(sr.Debit) AS Debit,
           SUM(sr.Credit) AS Credit
    FROM dbo.tblSanad s
    INNER JOIN dbo.tblSanadrad sr
        ON sr.GSanadID = s.GSanadID
    WHERE s.FinancialYear = @FinancialYear
      AND s.SanadDate BETWEEN @FromDate AND @ToDate
      AND ISNULL(s.Status, '0') < '9'
    GROUP BY sr.GAccID
)
SELECT c.GAccID, c.GParentID, c.AccCode, c.AccName,
       CASE WHEN c.AccLevel >= '0' AND c.AccLevel <= '9' THEN CONVERT(int, c.AccLevel) ELSE 0 END AS AccLevel,
       CASE WHEN c.TempKind >= '0' AND c.TempKind <= '9' THEN CONVERT(int, c.TempKind) ELSE NULL END AS TempKind,
       CASE WHEN c.CredKind >= '0' AND c.CredKind <= '9' THEN CONVERT(int, c.CredKind) ELSE NULL END AS CredKind,
       c.AccKind,
       CAST(CASE WHEN m.GAccID IS NULL THEN 0 ELSE 1 END AS bit) AS HasMovement,
       ISNULL(m.Debit, 0) AS Debit,
       ISNULL(m.Credit, 0) AS Credit,
       ISNULL(m.Debit, 0) - ISNULL(m.Credit, 0) AS NetMovement
FROM dbo.tblCoding c
LEFT JOIN Movement m
    ON m.GAccID = c.GAccID
WHERE ISNULL(c.Status, '0') < '9'
ORDER BY c.AccCode;";
            // Both dates are sent as varchar(10) and compared as text against SanadDate. For
            // BETWEEN to select the intended range, fromDate and toDate must use the same
            // fixed-width format as the stored dates.
            cmd.Parameters.Add("@FinancialYear", SqlDbType.Int).Value = financialYear;
            cmd.Parameters.Add("@FromDate", SqlDbType.VarChar, 10).Value = fromDate;
            cmd.Parameters.Add("@ToDate", SqlDbType.VarChar, 10).Value = toDate;

            var list = new List<FinancialAccountTreeItemModel>();
            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    var item = new FinancialAccountTreeItemModel();
                    item.GAccID = FinancialReportingDataReader.GetGuid(dr, "GAccID");
                    item.GParentID = FinancialReportingDataReader.GetNullableGuid(dr, "GParentID");
                    item.AccCode = FinancialReportingDataReader.GetString(dr, "AccCode");
                    item.AccName = FinancialReportingDataReader.GetString(dr, "AccName");
                    // AccLevel, TempKind and CredKind are text columns. A value that sorts between
                    // '0' and '9' is converted to int; anything else, including NULL or blank,
                    // becomes 0 for AccLevel and NULL for TempKind and CredKind. AccKind is read
                    // as it stands.
                    item.AccLevel = FinancialReportingDataReader.GetInt32(dr, "AccLevel");
                    item.TempKind = FinancialReportingDataReader.GetNullableInt32(dr, "TempKind");
                    item.CredKind = FinancialReportingDataReader.GetNullableInt32(dr, "CredKind");
                    item.AccKind = FinancialReportingDataReader.GetNullableInt32(dr, "AccKind");
                    item.HasMovement = FinancialReportingDataReader.GetBoolean(dr, "HasMovement");
                    item.Debit = FinancialReportingDataReader.GetDecimal(dr, "Debit");
                    item.Credit = FinancialReportingDataReader.GetDecimal(dr, "Credit");
                    // NetMovement is Debit minus Credit. For example, 500 debit and 200 credit
                    // give 300, a credit-heavy account goes negative, and an account without
                    // movement gives 0.
                    item.NetMovement = FinancialReportingDataReader.GetDecimal(dr, "NetMovement");
                    list.Add(item);
                }
            }
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return list;
        }

        /// <summary>
        /// Uses the same columns and field mapping as SelectMappingSets, but for a single set
        /// chosen by ID. It returns null when no set has that ID.
        /// </summary>
        public static FinancialMappingSetModel SelectMappingSet(Guid mappingSetID, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"
SELECT MappingSetID, TaxonomyVersionID, BasedOnMappingSetID,
       SetCode, VersionNo, SetNameFa, StatusCode, IsLocked,
       ContentHash, Description, RowVer
FROM dbo.FR_MappingSet
WHERE MappingSetID = @MappingSetID;";
            cmd.Parameters.Add("@MappingSetID", SqlDbType.UniqueIdentifier).Value = mappingSetID;

            FinancialMappingSetModel item = null;
            using (IDataReader dr = cmd.ExecuteReader())
            {
                if (dr.Read())
                {
                    item = new FinancialMappingSetModel();
                    item.MappingSetID = FinancialReportingDataReader.GetGuid(dr, "MappingSetID");
                    item.TaxonomyVersionID = FinancialReportingDataReader.GetGuid(dr, "TaxonomyVersionID");
                    item.BasedOnMappingSetID = FinancialReportingDataReader.GetNullableGuid(dr, "BasedOnMappingSetID");
                    item.SetCode = FinancialReportingDataReader.GetString(dr, "SetCode");
                    item.VersionNo = FinancialReportingDataReader.GetInt32(dr, "VersionNo");
                    item.SetNameFa = FinancialReportingDataReader.GetString(dr, "SetNameFa");
                    item.StatusCode = FinancialReportingDataReader.GetByte(dr, "StatusCode");
                    item.IsLocked = FinancialReportingDataReader.GetBoolean(dr, "IsLocked");
                    item.ContentHash = FinancialReportingDataReader.GetBytes(dr, "ContentHash");
                    item.Description = FinancialReportingDataReader.GetString(dr, "Description");
                    item.RowVer = FinancialReportingDataReader.GetBytes(dr, "RowVer");
                }
            }
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return item;
        }

        /// <summary>
        /// For each account, returns its movement in the date range, the taxonomy lines the set's
        /// simple rules map it to, and whether the set excludes it. Only rules that the SQL can
        /// resolve directly count here; rules with more conditions or other operators add nothing
        /// to MappingCount.
        /// </summary>
        public static List<FinancialAccountMappingViewModel> SelectAccountMappingOverview(Guid? mappingSetID,
            int financialYear, string fromDate, string toDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The Ancestors CTE pairs each account with itself and every ancestor by walking
            // GParentID upward. For C under B under A it yields (C,C), (C,B), (C,A), and it stops
            // when the parent is NULL or not in Coding. OPTION (MAXRECURSION 100) at the end caps
            // this walk, so a deeper chain or a parent loop makes the query fail instead of
            // running on.
            cmd.CommandText = @"
;WITH Coding AS
(
    SELECT c.GAccID, c.GParentID, c.AccCode, c.AccName,
           CASE WHEN c.AccLevel >= '0' AND c.AccLevel <= '9' THEN CONVERT(int, c.AccLevel) ELSE 0 END AS AccLevel
    FROM dbo.tblCoding c
    WHERE ISNULL(c.Status, '0') < '9'
),
Movement AS
(
    SELECT sr.GAccID,
           SUM(sr.Debit) AS Debit,
           SUM(sr.Credit) AS Credit
    FROM dbo.tblSanad s
    INNER JOIN dbo.tblSanadrad sr
        ON sr.GSanadID = s.GSanadID
    WHERE s.FinancialYear = @FinancialYear
      AND s.SanadDate BETWEEN @FromDate AND @ToDate
      AND ISNULL(s.Status, '0') < '9'
    GROUP BY sr.GAccID
),
Ancestors AS
(
    SELECT c.GAccID AS DescendantID,
           c.GAccID AS AncestorID,
           c.GParentID AS NextParentID
    FROM Coding c
    UNION ALL
    SELECT a.DescendantID,
           p.GAccID AS AncestorID,
           p.GParentID AS NextParentID
    FROM Ancestors a
    INNER JOIN Coding p
        ON p.GAccID = a.NextParentID
),
SimpleRules AS
(
    SELECT r.MappingRuleID, r.TaxonomyLineID,
           l.LineCode, l.TitleFa,
           c.FieldCode, v.GuidValue
    FROM dbo.FR_MappingRule r
    INNER JOIN dbo.FR_TaxonomyLine l
        ON l.TaxonomyLineID = r.TaxonomyLineID
    INNER JOIN dbo.FR_MappingCondition c
        ON c.MappingRuleID = r.MappingRuleID
       AND c.ConditionGroupNo = 1
       AND c.ConditionOrder = 1
       AND c.Negate = 0
       AND c.OperatorCode = 'EQ'
       AND c.FieldCode IN ('GAccID','GAccAncestorID')
    INNER JOIN dbo.FR_MappingConditionValue v
        ON v.MappingConditionID = c.MappingConditionID
       AND v.ValueOrder = 1
       AND v.GuidValue IS NOT NULL
    WHERE r.MappingSetID = @MappingSetID
      AND r.IsActive = 1
      AND NOT EXISTS
      (
          SELECT 1
          FROM dbo.FR_MappingCondition c2
          WHERE c2.MappingRuleID = r.MappingRuleID
            AND c2.MappingConditionID <> c.MappingConditionID
      )
      AND NOT EXISTS
      (
          SELECT 1
          FROM dbo.FR_MappingConditionValue v2
          WHERE v2.MappingConditionID = c.MappingConditionID
            AND v2.MappingConditionValueID <> v.MappingConditionValueID
      )
),
Matches AS
(
    SELECT DISTINCT a.GAccID, r.TaxonomyLineID, r.LineCode, r.TitleFa
    FROM Coding a
    INNER JOIN SimpleRules r
        ON r.FieldCode = 'GAccID'
       AND r.GuidValue = a.GAccID
    UNION
    SELECT DISTINCT a.DescendantID AS GAccID,
           r.TaxonomyLineID, r.LineCode, r.TitleFa
    FROM Ancestors a
    INNER JOIN SimpleRules r
        ON r.FieldCode = 'GAccAncestorID'
       AND r.GuidValue = a.AncestorID
),
MatchAgg AS
(
    SELECT m.GAccID,
           COUNT(*) AS MappingCount,
           MIN(m.LineCode) AS MappingLineCode,
           MIN(m.TitleFa) AS MappingLineTitle,
           STRING_AGG(CONVERT(nvarchar(max), m.LineCode + N' - ' + m.TitleFa), N' | ') AS MappingLineList
    FROM Matches m
    GROUP BY m.GAccID
)
SELECT c.GAccID, c.GParentID, c.AccCode, c.AccName, c.AccLevel,
       CAST(CASE WHEN mv.GAccID IS NULL THEN 0 ELSE 1 END AS bit) AS HasMovement,
       ISNULL(mv.Debit,0) AS Debit,
       ISNULL(mv.Credit,0) AS Credit,
       ISNULL(mv.Debit,0)-ISNULL(mv.Credit,0) AS NetMovement,
       ISNULL(ma.MappingCount,0) AS MappingCount,
       ma.MappingLineCode, ma.MappingLineTitle, ma.MappingLineList,
       CAST(CASE WHEN ex.GAccID IS NULL THEN 0 ELSE 1 END AS bit) AS IsExcluded,
       ex.Reason AS ExclusionReason
FROM Coding c
LEFT JOIN Movement mv ON mv.GAccID = c.GAccID
LEFT JOIN MatchAgg ma ON ma.GAccID = c.GAccID
LEFT JOIN dbo.FR_MappingExclusion ex
       ON ex.MappingSetID = @MappingSetID
      AND ex.GAccID = c.GAccID
ORDER BY c.AccCode
OPTION (MAXRECURSION 100);";
            // @MappingSetID drives both the SimpleRules filter and the exclusion join. A null
            // argument is sent as Guid.Empty, so the parameter always carries a value.
            cmd.Parameters.Add("@MappingSetID", SqlDbType.UniqueIdentifier).Value = mappingSetID ?? Guid.Empty;
            cmd.Parameters.Add("@FinancialYear", SqlDbType.Int).Value = financialYear;
            cmd.Parameters.Add("@FromDate", SqlDbType.VarChar, 10).Value = fromDate;
            cmd.Parameters.Add("@ToDate", SqlDbType.VarChar, 10).Value = toDate;

            var list = new List<FinancialAccountMappingViewModel>();
            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    var item = new FinancialAccountMappingViewModel();
                    item.GAccID = FinancialReportingDataReader.GetGuid(dr, "GAccID");
                    item.GParentID = FinancialReportingDataReader.GetNullableGuid(dr, "GParentID");
                    item.AccCode = FinancialReportingDataReader.GetString(dr, "AccCode");
                    item.AccName = FinancialReportingDataReader.GetString(dr, "AccName");
                    item.AccLevel = FinancialReportingDataReader.GetInt32(dr, "AccLevel");
                    // HasMovement is true only when the Movement CTE produced a row for the
                    // account in the date range.
                    item.HasMovement = FinancialReportingDataReader.GetBoolean(dr, "HasMovement");
                    item.Debit = FinancialReportingDataReader.GetDecimal(dr, "Debit");
                    item.Credit = FinancialReportingDataReader.GetDecimal(dr, "Credit");
                    item.NetMovement = FinancialReportingDataReader.GetDecimal(dr, "NetMovement");
                    // MappingCount comes from the SimpleRules CTE. It takes active rules of the
                    // set whose only condition is group 1, order 1, not negated, EQ on GAccID or
                    // GAccAncestorID, with one non-null GuidValue at ValueOrder 1. A GAccID rule
                    // matches that one account, while a GAccAncestorID rule matches the named
                    // account and all of its descendants. UNION and DISTINCT keep each
                    // account-line pair once, so two rules for the same line count 1; an account
                    // with no match reads 0.
                    item.MappingCount = FinancialReportingDataReader.GetInt32(dr, "MappingCount");
                    // MappingLineCode and MappingLineTitle are each the smallest value over the
                    // account's matches, taken separately. MappingLineList joins every match as
                    // code, ' - ', title, separated by ' | '; for example, two lines give 'L1 - X
                    // | L2 - Y'. All three are NULL when nothing matches.
                    item.MappingLineCode = FinancialReportingDataReader.GetString(dr, "MappingLineCode");
                    item.MappingLineTitle = FinancialReportingDataReader.GetString(dr, "MappingLineTitle");
                    item.MappingLineList = FinancialReportingDataReader.GetString(dr, "MappingLineList");
                    // IsExcluded is true when FR_MappingExclusion has a row for this set and
                    // account, and ExclusionReason carries that row's Reason. The flag does not
                    // remove the account's matches or movement from the result.
                    item.IsExcluded = FinancialReportingDataReader.GetBoolean(dr, "IsExcluded");
                    item.ExclusionReason = FinancialReportingDataReader.GetString(dr, "ExclusionReason");
                    list.Add(item);
                }
            }
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return list;
        }

        /// <summary>
        /// Returns the same result shape with the same mapping logic as
        /// SelectAccountMappingOverview, but movement is cumulative: every voucher of the year
        /// dated on or before periodEnd, with no start date. This Movement CTE also skips vouchers
        /// with DeletedBy set and voucher lines without a GAccID, which the range-based overview
        /// does not filter.
        /// </summary>
        public static List<FinancialAccountMappingViewModel> SelectAccountMappingOverviewForCalculation(Guid? mappingSetID,
            int financialYear, string periodEnd, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"
;WITH Coding AS
(
    SELECT c.GAccID, c.GParentID, c.AccCode, c.AccName,
           CASE WHEN c.AccLevel >= '0' AND c.AccLevel <= '9' THEN CONVERT(int, c.AccLevel) ELSE 0 END AS AccLevel
    FROM dbo.tblCoding c
    WHERE ISNULL(c.Status, '0') < '9'
),
Movement AS
(
    SELECT sr.GAccID,
           SUM(sr.Debit) AS Debit,
           SUM(sr.Credit) AS Credit
    FROM dbo.tblSanad s
    INNER JOIN dbo.tblSanadrad sr
        ON sr.GSanadID = s.GSanadID
    WHERE s.FinancialYear = @FinancialYear
      AND s.SanadDate <= @PeriodEnd
      AND ISNULL(s.Status, '0') < '9'
      AND s.DeletedBy IS NULL
      AND sr.GAccID IS NOT NULL
    GROUP BY sr.GAccID
),
Ancestors AS
(
    SELECT c.GAccID AS DescendantID,
           c.GAccID AS AncestorID,
           c.GParentID AS NextParentID
    FROM Coding c
    UNION ALL
    SELECT a.DescendantID,
           p.GAccID AS AncestorID,
           p.GParentID AS NextParentID
    FROM Ancestors a
    INNER JOIN Coding p
        ON p.GAccID = a.NextParentID
),
SimpleRules AS
(
    SELECT r.MappingRuleID, r.TaxonomyLineID,
           l.LineCode, l.TitleFa,
           c.FieldCode, v.GuidValue
    FROM dbo.FR_MappingRule r
    INNER JOIN dbo.FR_TaxonomyLine l
        ON l.TaxonomyLineID = r.TaxonomyLineID
    INNER JOIN dbo.FR_MappingCondition c
        ON c.MappingRuleID = r.MappingRuleID
       AND c.ConditionGroupNo = 1
       AND c.ConditionOrder = 1
       AND c.Negate = 0
       AND c.OperatorCode = 'EQ'
       AND c.FieldCode IN ('GAccID','GAccAncestorID')
    INNER JOIN dbo.FR_MappingConditionValue v
        ON v.MappingConditionID = c.MappingConditionID
       AND v.ValueOrder = 1
       AND v.GuidValue IS NOT NULL
    WHERE r.MappingSetID = @MappingSetID
      AND r.IsActive = 1
      AND NOT EXISTS
      (
          SELECT 1
          FROM dbo.FR_MappingCondition c2
          WHERE c2.MappingRuleID = r.MappingRuleID
            AND c2.MappingConditionID <> c.MappingConditionID
      )
      AND NOT EXISTS
      (
          SELECT 1
          FROM dbo.FR_MappingConditionValue v2
          WHERE v2.MappingConditionID = c.MappingConditionID
            AND v2.MappingConditionValueID <> v.MappingConditionValueID
      )
),
Matches AS
(
    SELECT DISTINCT a.GAccID, r.TaxonomyLineID, r.LineCode, r.TitleFa
    FROM Coding a
    INNER JOIN SimpleRules r
        ON r.FieldCode = 'GAccID'
       AND r.GuidValue = a.GAccID
    UNION
    SELECT DISTINCT a.DescendantID AS GAccID,
           r.TaxonomyLineID, r.LineCode, r.TitleFa
    FROM Ancestors a
    INNER JOIN SimpleRules r
        ON r.FieldCode = 'GAccAncestorID'
       AND r.GuidValue = a.AncestorID
),
MatchAgg AS
(
    SELECT m.GAccID,
           COUNT(*) AS MappingCount,
           MIN(m.LineCode) AS MappingLineCode,
           MIN(m.TitleFa) AS MappingLineTitle,
           STRING_AGG(CONVERT(nvarchar(max), m.LineCode + N' - ' + m.TitleFa), N' | ') AS MappingLineList
    FROM Matches m
    GROUP BY m.GAccID
)
SELECT c.GAccID, c.GParentID, c.AccCode, c.AccName, c.AccLevel,
       CAST(CASE WHEN mv.GAccID IS NULL THEN 0 ELSE 1 END AS bit) AS HasMovement,
       ISNULL(mv.Debit,0) AS Debit,
       ISNULL(mv.Credit,0) AS Credit,
       ISNULL(mv.Debit,0)-ISNULL(mv.Credit,0) AS NetMovement,
       ISNULL(ma.MappingCount,0) AS MappingCount,
       ma.MappingLineCode, ma.MappingLineTitle, ma.MappingLineList,
       CAST(CASE WHEN ex.GAccID IS NULL THEN 0 ELSE 1 END AS bit) AS IsExcluded,
       ex.Reason AS ExclusionReason
FROM Coding c
LEFT JOIN Movement mv ON mv.GAccID = c.GAccID
LEFT JOIN MatchAgg ma ON ma.GAccID = c.GAccID
LEFT JOIN dbo.FR_MappingExclusion ex
       ON ex.MappingSetID = @MappingSetID
      AND ex.GAccID = c.GAccID
ORDER BY c.AccCode
OPTION (MAXRECURSION 100);";
            // As in the range overview, a null set ID is sent as Guid.Empty so both uses of the
            // parameter get a value.
            cmd.Parameters.Add("@MappingSetID", SqlDbType.UniqueIdentifier).Value = mappingSetID ?? Guid.Empty;
            cmd.Parameters.Add("@FinancialYear", SqlDbType.Int).Value = financialYear;
            // periodEnd is compared as text against SanadDate with <=, so it must use the same
            // fixed-width format as the stored dates for the comparison to follow date order.
            cmd.Parameters.Add("@PeriodEnd", SqlDbType.VarChar, 10).Value = periodEnd;

            var list = new List<FinancialAccountMappingViewModel>();
            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    var item = new FinancialAccountMappingViewModel();
                    item.GAccID = FinancialReportingDataReader.GetGuid(dr, "GAccID");
                    item.GParentID = FinancialReportingDataReader.GetNullableGuid(dr, "GParentID");
                    item.AccCode = FinancialReportingDataReader.GetString(dr, "AccCode");
                    item.AccName = FinancialReportingDataReader.GetString(dr, "AccName");
                    item.AccLevel = FinancialReportingDataReader.GetInt32(dr, "AccLevel");
                    item.HasMovement = FinancialReportingDataReader.GetBoolean(dr, "HasMovement");
                    item.Debit = FinancialReportingDataReader.GetDecimal(dr, "Debit");
                    item.Credit = FinancialReportingDataReader.GetDecimal(dr, "Credit");
                    item.NetMovement = FinancialReportingDataReader.GetDecimal(dr, "NetMovement");
                    // MappingCount, the line fields and the exclusion fields are computed exactly
                    // as in the range overview; only the debit, credit and net amounts differ,
                    // because of the cumulative Movement.
                    item.MappingCount = FinancialReportingDataReader.GetInt32(dr, "MappingCount");
                    item.MappingLineCode = FinancialReportingDataReader.GetString(dr, "MappingLineCode");
                    item.MappingLineTitle = FinancialReportingDataReader.GetString(dr, "MappingLineTitle");
                    item.MappingLineList = FinancialReportingDataReader.GetString(dr, "MappingLineList");
                    item.IsExcluded = FinancialReportingDataReader.GetBoolean(dr, "IsExcluded");
                    item.ExclusionReason = FinancialReportingDataReader.GetString(dr, "ExclusionReason");
                    list.Add(item);
                }
            }
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return list;
        }

        /// <summary>
        /// Counts active rules of the set that do not have the single-condition, single-value shape
        /// the overview queries resolve. A rule is left out of the count only when it has exactly
        /// one condition and that condition has exactly one value. The condition must also be group
        /// 1, order 1, not negated, EQ on GAccID or GAccAncestorID. Every other active rule is
        /// counted, including rules with no conditions at all.
        /// </summary>
        public static int SelectComplexRuleCount(Guid mappingSetID, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"
SELECT COUNT(*)
FROM dbo.FR_MappingRule r
WHERE r.MappingSetID = @MappingSetID
  AND r.IsActive = 1
  AND NOT
  (
      (SELECT COUNT(*) FROM dbo.FR_MappingCondition c WHERE c.MappingRuleID = r.MappingRuleID) = 1
      AND EXISTS
      (
          SELECT 1
          FROM dbo.FR_MappingCondition c
          WHERE c.MappingRuleID = r.MappingRuleID
            AND c.ConditionGroupNo = 1
            AND c.ConditionOrder = 1
            AND c.Negate = 0
            AND c.OperatorCode = 'EQ'
            AND c.FieldCode IN ('GAccID','GAccAncestorID')
            AND (SELECT COUNT(*) FROM dbo.FR_MappingConditionValue v
                 WHERE v.MappingConditionID = c.MappingConditionID) = 1
      )
  );";
            cmd.Parameters.Add("@MappingSetID", SqlDbType.UniqueIdentifier).Value = mappingSetID;
            // COUNT(*) always returns one row, so ExecuteScalar yields 0 rather than null for a
            // set with no such rules.
            var count = Convert.ToInt32(cmd.ExecuteScalar());
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return count;
        }

        /// <summary>
        /// Lists SMTaraz entries that carry a formula and are linked through FR_LegacyLineMap to a
        /// mappable taxonomy line of the given version, with that line's code and title.
        /// </summary>
        public static List<FinancialLegacyFormulaModel> SelectLegacyFormulaMappings(Guid taxonomyVersionID, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // When dbo.SMTaraz does not exist, the batch returns an empty result with the same
            // column names and types (WHERE 1 = 0) and stops. The reader loop then runs zero times
            // and an empty list comes back instead of an error. Otherwise a row is kept only if
            // its line belongs to the version and has AllowMapping = 1. The trimmed formula must
            // also be neither empty nor the word NULL in any letter case; for example, '  null '
            // is dropped.
            cmd.CommandText = @"
IF OBJECT_ID(N'dbo.SMTaraz', N'U') IS NULL
BEGIN
    SELECT CAST(NULL AS nvarchar(30)) AS LegacyCode,
           CAST(NULL AS nvarchar(250)) AS LegacyTitle,
           CAST(NULL AS nvarchar(4000)) AS FormulaEng,
           CAST(NULL AS uniqueidentifier) AS TaxonomyLineID,
           CAST(NULL AS varchar(120)) AS LineCode,
           CAST(NULL AS nvarchar(300)) AS LineTitleFa
    WHERE 1 = 0;
    RETURN;
END;

SELECT sm.TCode AS LegacyCode,
       sm.TName AS LegacyTitle,
       sm.TFormulaEng AS FormulaEng,
       lm.TaxonomyLineID,
       l.LineCode,
       l.TitleFa AS LineTitleFa
FROM dbo.SMTaraz sm
INNER JOIN dbo.FR_LegacyLineMap lm
    ON lm.LegacyCode = sm.TCode
INNER JOIN dbo.FR_TaxonomyLine l
    ON l.TaxonomyLineID = lm.TaxonomyLineID
WHERE l.TaxonomyVersionID = @TaxonomyVersionID
  AND l.AllowMapping = 1
  AND NULLIF(LTRIM(RTRIM(ISNULL(sm.TFormulaEng, ''))), '') IS NOT NULL
  AND UPPER(LTRIM(RTRIM(sm.TFormulaEng))) <> 'NULL';";
            cmd.Parameters.Add("@TaxonomyVersionID", SqlDbType.UniqueIdentifier).Value = taxonomyVersionID;

            var list = new List<FinancialLegacyFormulaModel>();
            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    var item = new FinancialLegacyFormulaModel();
                    item.LegacyCode = FinancialReportingDataReader.GetString(dr, "LegacyCode");
                    item.LegacyTitle = FinancialReportingDataReader.GetString(dr, "LegacyTitle");
                    item.FormulaEng = FinancialReportingDataReader.GetString(dr, "FormulaEng");
                    // TaxonomyLineID comes through INNER JOINs, so every row that reaches this
                    // loop has it.
                    item.TaxonomyLineID = FinancialReportingDataReader.GetGuid(dr, "TaxonomyLineID");
                    item.LineCode = FinancialReportingDataReader.GetString(dr, "LineCode");
                    item.LineTitleFa = FinancialReportingDataReader.GetString(dr, "LineTitleFa");
                    list.Add(item);
                }
            }
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return list;
        }

        /// <summary>
        /// Maps one row of the first query in SelectRules. It reads LineCode and LineTitleFa, which
        /// exist only because that query joins FR_TaxonomyLine and aliases TitleFa, so any other
        /// query fed here needs the same column names. Conditions are not read here; SelectRules
        /// adds them afterwards.
        /// </summary>
        private static FinancialMappingRuleModel ConvertRule(IDataRecord dr)
        {
            var item = new FinancialMappingRuleModel();
            item.MappingRuleID = FinancialReportingDataReader.GetGuid(dr, "MappingRuleID");
            item.MappingSetID = FinancialReportingDataReader.GetGuid(dr, "MappingSetID");
            item.TaxonomyLineID = FinancialReportingDataReader.GetGuid(dr, "TaxonomyLineID");
            item.LineCode = FinancialReportingDataReader.GetString(dr, "LineCode");
            item.LineTitleFa = FinancialReportingDataReader.GetString(dr, "LineTitleFa");
            item.RuleCode = FinancialReportingDataReader.GetString(dr, "RuleCode");
            item.Priority = FinancialReportingDataReader.GetInt32(dr, "Priority");
            item.AmountBasisCode = FinancialReportingDataReader.GetByte(dr, "AmountBasisCode");
            // NormalBalanceOverrideCode is the only code read as nullable; AmountBasisCode and
            // MatchModeCode are read as plain bytes.
            item.NormalBalanceOverrideCode = FinancialReportingDataReader.GetNullableByte(dr, "NormalBalanceOverrideCode");
            item.Multiplier = FinancialReportingDataReader.GetDecimal(dr, "Multiplier");
            // PeriodFrom and PeriodTo are kept as text here, with no parsing into dates.
            item.PeriodFrom = FinancialReportingDataReader.GetString(dr, "PeriodFrom");
            item.PeriodTo = FinancialReportingDataReader.GetString(dr, "PeriodTo");
            item.IncludeOpening = FinancialReportingDataReader.GetBoolean(dr, "IncludeOpening");
            item.IncludeTempClose = FinancialReportingDataReader.GetBoolean(dr, "IncludeTempClose");
            item.IncludeYearClose = FinancialReportingDataReader.GetBoolean(dr, "IncludeYearClose");
            item.MatchModeCode = FinancialReportingDataReader.GetByte(dr, "MatchModeCode");
            item.StopProcessing = FinancialReportingDataReader.GetBoolean(dr, "StopProcessing");
            item.IsActive = FinancialReportingDataReader.GetBoolean(dr, "IsActive");
            item.Description = FinancialReportingDataReader.GetString(dr, "Description");
            item.RowVer = FinancialReportingDataReader.GetBytes(dr, "RowVer");
            return item;
        }
    }
}
