/*
 * Reads financial reporting runs, run lines, validation rules and validation results from SQL
 * Server tables and turns each row into a model object. Each public method gets a command from
 * DorsanexConnectionManager.ConfigureCommand, sets its SQL text and typed parameters, reads every
 * row through FinancialReportingDataReader's column-name getters, and returns the filled list.
 * Runs are mapped through the shared private ConvertRun. The other three queries map their columns
 * inline. The class keeps no state between calls, and each reader is disposed by its using block
 * before the list is returned.
 */
using JalnovoAccModel.FinancialReporting;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.CommonLibrary;

namespace CaldaNia.FinancialReporting
{
    public sealed class FinancialReportingRunDAL
    {
        /// <summary>
        /// The private constructor blocks instances, since every member is static.
        /// </summary>
        private FinancialReportingRunDAL()
        {
        }

        /// <summary>
        /// Returns every run of one financial year with no status filter. Rows are sorted by latest
        /// period end, then highest revision, then newest creation time. No matching rows give an
        /// empty list, not null.
        /// </summary>
        public static List<FinancialReportingRunModel> SelectRuns(
            int financialYear,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            // The optional connection, transaction and database name go to ConfigureCommand
            // unchanged. That call decides what happens when they are null or empty.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = @"
SELECT ReportingRunID, FinancialYear, PeriodStart, PeriodEnd,
       TaxonomyVersionID, MappingSetID, PresentationProfileID,
       ComparativeRunID, RevisionNo, StatusCode,
       CalculationModeCode, TraceModeCode, TraceMaterialized,
       TaxonomyHash, MappingHash, BookSourceHash, ResultHash,
       Description, CreatedBy, CreatedAt,
       CalculatedAt, SubmittedAt, ApprovedAt, LockedAt, RowVer
FROM dbo.FR_ReportingRun
WHERE FinancialYear = @FinancialYear
ORDER BY PeriodEnd DESC, RevisionNo DESC, CreatedAt DESC;";

            // Binding the year as a typed Int parameter keeps the value out of the SQL text.
            cmd.Parameters.Add("@FinancialYear", SqlDbType.Int).Value = financialYear;

            List<FinancialReportingRunModel> rows = new List<FinancialReportingRunModel>();

            // ConvertRun reads the reader's current record, so it must be called only after Read
            // has returned true.
            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                    rows.Add(ConvertRun(dr));
            }

            return rows;
        }

        /// <summary>
        /// Each run line is joined to its taxonomy line to add LineCode and TitleFa, which the run
        /// line table does not carry. An inner join means a run line whose taxonomy line is absent
        /// is not returned.
        /// </summary>
        public static List<FinancialReportingRunLineModel> SelectRunLines(
            Guid reportingRunID,
            string statementCode = "",
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = @"
SELECT rl.ReportingRunLineID, rl.ReportingRunID, rl.TaxonomyLineID,
       l.LineCode, l.TitleFa,
       rl.BookAmount, rl.AdjustmentAmount, rl.FormulaAmount, rl.FinalAmount,
       rl.MatchedArticleCount, rl.CalculationStatusCode,
       rl.TraceHash, rl.CalculatedAt
FROM dbo.FR_ReportingRunLine rl
INNER JOIN dbo.FR_TaxonomyLine l
    ON l.TaxonomyLineID = rl.TaxonomyLineID
WHERE rl.ReportingRunID = @ReportingRunID
  AND (@StatementCode = '' OR l.StatementCode = @StatementCode)
ORDER BY l.StatementCode, l.DisplayOrder, l.LineCode;";

            cmd.Parameters.Add("@ReportingRunID", SqlDbType.UniqueIdentifier).Value = reportingRunID;
            // A null statementCode becomes an empty string, so the SQL test @StatementCode = '' is
            // true and lines of every statement are returned. A non-empty code keeps only lines
            // whose StatementCode equals it. Because the parameter size is 10, SqlClient cuts a
            // longer value to its first 10 characters before the comparison.
            cmd.Parameters.Add("@StatementCode", SqlDbType.VarChar, 10).Value = statementCode ?? "";

            List<FinancialReportingRunLineModel> rows = new List<FinancialReportingRunLineModel>();

            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    FinancialReportingRunLineModel row = new FinancialReportingRunLineModel();

                    row.ReportingRunLineID = FinancialReportingDataReader.GetInt64(dr, "ReportingRunLineID");
                    row.ReportingRunID = FinancialReportingDataReader.GetGuid(dr, "ReportingRunID");
                    row.TaxonomyLineID = FinancialReportingDataReader.GetGuid(dr, "TaxonomyLineID");
                    row.LineCode = FinancialReportingDataReader.GetString(dr, "LineCode");
                    row.TitleFa = FinancialReportingDataReader.GetString(dr, "TitleFa");

                    // The four amounts are copied as stored. FinalAmount is read from its own
                    // column and is not computed here from the other three.
                    row.BookAmount = FinancialReportingDataReader.GetDecimal(dr, "BookAmount");
                    row.AdjustmentAmount = FinancialReportingDataReader.GetDecimal(dr, "AdjustmentAmount");
                    row.FormulaAmount = FinancialReportingDataReader.GetDecimal(dr, "FormulaAmount");
                    row.FinalAmount = FinancialReportingDataReader.GetDecimal(dr, "FinalAmount");

                    row.MatchedArticleCount = FinancialReportingDataReader.GetInt64(dr, "MatchedArticleCount");
                    // Codes are kept as raw byte values, and no mapping to named states happens in
                    // this method.
                    row.CalculationStatusCode = FinancialReportingDataReader.GetByte(dr, "CalculationStatusCode");
                    row.TraceHash = FinancialReportingDataReader.GetBytes(dr, "TraceHash");
                    row.CalculatedAt = FinancialReportingDataReader.GetDateTime(dr, "CalculatedAt");

                    rows.Add(row);
                }
            }

            return rows;
        }

        /// <summary>
        /// Only rules of the given taxonomy version with IsActive = 1 are returned. Blocking rules
        /// come first, then higher SeverityCode, then RuleCode alphabetically.
        /// </summary>
        public static List<FinancialValidationRuleModel> SelectValidationRules(
            Guid taxonomyVersionID,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = @"
SELECT ValidationRuleID, TaxonomyVersionID, RuleCode, RuleTitleFa,
       RuleTypeCode, SeverityCode, IsBlocking, ToleranceAmount,
       ParameterJson, IsActive, RowVer
FROM dbo.FR_ValidationRule
WHERE TaxonomyVersionID = @TaxonomyVersionID
  AND IsActive = 1
ORDER BY IsBlocking DESC, SeverityCode DESC, RuleCode;";

            cmd.Parameters.Add("@TaxonomyVersionID", SqlDbType.UniqueIdentifier).Value = taxonomyVersionID;

            List<FinancialValidationRuleModel> rows = new List<FinancialValidationRuleModel>();

            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    FinancialValidationRuleModel row = new FinancialValidationRuleModel();

                    row.ValidationRuleID = FinancialReportingDataReader.GetGuid(dr, "ValidationRuleID");
                    // TaxonomyVersionID is read with the nullable getter. Because of the WHERE
                    // clause, every returned row holds the GUID that was passed in.
                    row.TaxonomyVersionID = FinancialReportingDataReader.GetNullableGuid(dr, "TaxonomyVersionID");
                    row.RuleCode = FinancialReportingDataReader.GetString(dr, "RuleCode");
                    row.RuleTitleFa = FinancialReportingDataReader.GetString(dr, "RuleTitleFa");
                    row.RuleTypeCode = FinancialReportingDataReader.GetByte(dr, "RuleTypeCode");
                    row.SeverityCode = FinancialReportingDataReader.GetByte(dr, "SeverityCode");
                    row.IsBlocking = FinancialReportingDataReader.GetBoolean(dr, "IsBlocking");
                    // ToleranceAmount is read with the non-nullable decimal getter, unlike
                    // DifferenceAmount in the results query.
                    row.ToleranceAmount = FinancialReportingDataReader.GetDecimal(dr, "ToleranceAmount");
                    row.ParameterJson = FinancialReportingDataReader.GetString(dr, "ParameterJson");
                    // IsActive is still mapped, and with the IsActive = 1 filter every returned
                    // row carries true.
                    row.IsActive = FinancialReportingDataReader.GetBoolean(dr, "IsActive");
                    row.RowVer = FinancialReportingDataReader.GetBytes(dr, "RowVer");

                    rows.Add(row);
                }
            }

            return rows;
        }

        /// <summary>
        /// Returns all results of one run. IsPassed ascending puts failed rows (0) before passed
        /// ones, then blocking first, then higher severity, then rule code. For example, a failed
        /// non-blocking result sorts ahead of a passed blocking one.
        /// </summary>
        public static List<FinancialValidationResultModel> SelectValidationResults(
            Guid reportingRunID,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = @"
SELECT ValidationResultID, ReportingRunID, ValidationRuleID,
       RuleCode, SeverityCode, IsPassed, IsBlocking,
       DifferenceAmount, TaxonomyLineID, TaxonomyLineID2,
       GSanadradID, ReportingAdjustmentID,
       ResultMessage, CreatedAt
FROM dbo.FR_ValidationResult
WHERE ReportingRunID = @ReportingRunID
ORDER BY IsPassed, IsBlocking DESC, SeverityCode DESC, RuleCode;";

            cmd.Parameters.Add("@ReportingRunID", SqlDbType.UniqueIdentifier).Value = reportingRunID;

            List<FinancialValidationResultModel> rows = new List<FinancialValidationResultModel>();

            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    FinancialValidationResultModel row = new FinancialValidationResultModel();

                    row.ValidationResultID = FinancialReportingDataReader.GetInt64(dr, "ValidationResultID");
                    row.ReportingRunID = FinancialReportingDataReader.GetGuid(dr, "ReportingRunID");
                    // RuleCode, SeverityCode and IsBlocking come from the result row itself, not
                    // from a join to FR_ValidationRule. A result whose ValidationRuleID is null
                    // still has these values.
                    row.ValidationRuleID = FinancialReportingDataReader.GetNullableGuid(dr, "ValidationRuleID");
                    row.RuleCode = FinancialReportingDataReader.GetString(dr, "RuleCode");
                    row.SeverityCode = FinancialReportingDataReader.GetByte(dr, "SeverityCode");
                    row.IsPassed = FinancialReportingDataReader.GetBoolean(dr, "IsPassed");
                    row.IsBlocking = FinancialReportingDataReader.GetBoolean(dr, "IsBlocking");
                    // The difference and every reference column except ReportingRunID are
                    // nullable. This lets a result point to none, one or two taxonomy lines, a
                    // voucher row or an adjustment.
                    row.DifferenceAmount = FinancialReportingDataReader.GetNullableDecimal(dr, "DifferenceAmount");
                    row.TaxonomyLineID = FinancialReportingDataReader.GetNullableGuid(dr, "TaxonomyLineID");
                    row.TaxonomyLineID2 = FinancialReportingDataReader.GetNullableGuid(dr, "TaxonomyLineID2");
                    row.GSanadradID = FinancialReportingDataReader.GetNullableGuid(dr, "GSanadradID");
                    row.ReportingAdjustmentID = FinancialReportingDataReader.GetNullableGuid(dr, "ReportingAdjustmentID");
                    row.ResultMessage = FinancialReportingDataReader.GetString(dr, "ResultMessage");
                    // CreatedAt uses the non-nullable getter, so this column is expected to hold a
                    // value on every result row.
                    row.CreatedAt = FinancialReportingDataReader.GetDateTime(dr, "CreatedAt");

                    rows.Add(row);
                }
            }

            return rows;
        }

        /// <summary>
        /// Maps the reader's current record into a run model without advancing the reader. Taking
        /// IDataRecord instead of IDataReader means it only reads fields and cannot call Read.
        /// </summary>
        private static FinancialReportingRunModel ConvertRun(IDataRecord dr)
        {
            FinancialReportingRunModel row = new FinancialReportingRunModel();

            row.ReportingRunID = FinancialReportingDataReader.GetGuid(dr, "ReportingRunID");
            row.FinancialYear = FinancialReportingDataReader.GetInt32(dr, "FinancialYear");
            // PeriodStart and PeriodEnd are read as strings, not dates, so the model holds them in
            // the form the table stores them.
            row.PeriodStart = FinancialReportingDataReader.GetString(dr, "PeriodStart");
            row.PeriodEnd = FinancialReportingDataReader.GetString(dr, "PeriodEnd");

            // TaxonomyVersionID and MappingSetID use the non-nullable GUID getter, so every run is
            // expected to have both.
            row.TaxonomyVersionID = FinancialReportingDataReader.GetGuid(dr, "TaxonomyVersionID");
            row.MappingSetID = FinancialReportingDataReader.GetGuid(dr, "MappingSetID");

            // These two links are nullable, so a run may have no presentation profile or no
            // comparative run.
            row.PresentationProfileID = FinancialReportingDataReader.GetNullableGuid(dr, "PresentationProfileID");
            row.ComparativeRunID = FinancialReportingDataReader.GetNullableGuid(dr, "ComparativeRunID");

            row.RevisionNo = FinancialReportingDataReader.GetInt32(dr, "RevisionNo");
            row.StatusCode = FinancialReportingDataReader.GetByte(dr, "StatusCode");
            row.CalculationModeCode = FinancialReportingDataReader.GetByte(dr, "CalculationModeCode");
            row.TraceModeCode = FinancialReportingDataReader.GetByte(dr, "TraceModeCode");
            // TraceMaterialized is a separate flag read next to TraceModeCode; this method does
            // not relate the two.
            row.TraceMaterialized = FinancialReportingDataReader.GetBoolean(dr, "TraceMaterialized");

            // The four hashes are copied as raw byte arrays; nothing here computes or compares
            // them.
            row.TaxonomyHash = FinancialReportingDataReader.GetBytes(dr, "TaxonomyHash");
            row.MappingHash = FinancialReportingDataReader.GetBytes(dr, "MappingHash");
            row.BookSourceHash = FinancialReportingDataReader.GetBytes(dr, "BookSourceHash");
            row.ResultHash = FinancialReportingDataReader.GetBytes(dr, "ResultHash");

            row.Description = FinancialReportingDataReader.GetString(dr, "Description");
            row.CreatedBy = FinancialReportingDataReader.GetNullableGuid(dr, "CreatedBy");
            row.CreatedAt = FinancialReportingDataReader.GetDateTime(dr, "CreatedAt");

            // Only CreatedAt is required. The later timestamps map to null when their columns are
            // NULL.
            row.CalculatedAt = FinancialReportingDataReader.GetNullableDateTime(dr, "CalculatedAt");
            row.SubmittedAt = FinancialReportingDataReader.GetNullableDateTime(dr, "SubmittedAt");
            row.ApprovedAt = FinancialReportingDataReader.GetNullableDateTime(dr, "ApprovedAt");
            row.LockedAt = FinancialReportingDataReader.GetNullableDateTime(dr, "LockedAt");
            // RowVer is copied as bytes along with the other fields.
            row.RowVer = FinancialReportingDataReader.GetBytes(dr, "RowVer");

            return row;
        }
    }
}
