/*
 * Reads one financial-reporting taxonomy family ('IR-GPFS') from SQL Server and maps the rows onto
 * model objects: a readiness summary, the version in force for a year, its lines (flat or as a
 * tree), and its presentation profiles. Every public method gets a command from
 * DorsanexConnectionManager.ConfigureCommand, passing on the optional connection, transaction and
 * database name. It then sets parameterized SQL, reads the results with a forward-only reader, and
 * converts columns through FinancialReportingDataReader. SelectLineTree builds on SelectLines, and
 * the two private Convert methods depend on the column lists of the queries that call them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel.FinancialReporting;

namespace CaldaNia.FinancialReporting
{
    /// <summary>
    /// Column readers that pull a named column from the current record. Non-nullable readers fail
    /// on a NULL column, while the nullable, string and byte-array readers turn DBNull into null.
    /// </summary>
    internal static class FinancialReportingDataReader
    {
        /// <summary>
        /// A direct unbox, so the column must hold a Guid; DBNull throws InvalidCastException
        /// instead of yielding Guid.Empty.
        /// </summary>
        public static Guid GetGuid(IDataRecord record, string name) { return (Guid)record[name]; }
        /// <summary>
        /// Compares against DBNull.Value first, so a NULL column becomes null rather than an
        /// invalid cast.
        /// </summary>
        public static Guid? GetNullableGuid(IDataRecord record, string name) { object v = record[name]; return v == DBNull.Value ? (Guid?)null : (Guid)v; }
        /// <summary>
        /// Convert.ToInt32 accepts any convertible numeric column (a smallint 5 gives 5), throws
        /// InvalidCastException on DBNull, and throws OverflowException when the value is out of
        /// Int32 range.
        /// </summary>
        public static int GetInt32(IDataRecord record, string name) { return Convert.ToInt32(record[name]); }
        public static int? GetNullableInt32(IDataRecord record, string name) { object v = record[name]; return v == DBNull.Value ? (int?)null : Convert.ToInt32(v); }
        public static long GetInt64(IDataRecord record, string name) { return Convert.ToInt64(record[name]); }
        public static short GetInt16(IDataRecord record, string name) { return Convert.ToInt16(record[name]); }
        /// <summary>
        /// Used for tinyint code columns; a value above 255 or below 0 throws OverflowException,
        /// and DBNull throws InvalidCastException.
        /// </summary>
        public static byte GetByte(IDataRecord record, string name) { return Convert.ToByte(record[name]); }
        public static byte? GetNullableByte(IDataRecord record, string name) { object v = record[name]; return v == DBNull.Value ? (byte?)null : Convert.ToByte(v); }
        /// <summary>
        /// A bit column arrives as bool; a numeric column would convert with nonzero meaning true.
        /// </summary>
        public static bool GetBoolean(IDataRecord record, string name) { return Convert.ToBoolean(record[name]); }
        public static bool? GetNullableBoolean(IDataRecord record, string name) { object v = record[name]; return v == DBNull.Value ? (bool?)null : Convert.ToBoolean(v); }
        public static decimal GetDecimal(IDataRecord record, string name) { return Convert.ToDecimal(record[name]); }
        public static decimal? GetNullableDecimal(IDataRecord record, string name) { object v = record[name]; return v == DBNull.Value ? (decimal?)null : Convert.ToDecimal(v); }
        public static DateTime GetDateTime(IDataRecord record, string name) { return Convert.ToDateTime(record[name]); }
        public static DateTime? GetNullableDateTime(IDataRecord record, string name) { object v = record[name]; return v == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(v); }
        /// <summary>
        /// A NULL column returns null, not an empty string, so callers must allow null even where
        /// the SQL uses ISNULL elsewhere.
        /// </summary>
        public static string GetString(IDataRecord record, string name) { object v = record[name]; return v == DBNull.Value ? null : Convert.ToString(v); }
        /// <summary>
        /// Cast without copying conversion, for varbinary or rowversion columns such as RowVer and
        /// ContentHash; any other column type throws InvalidCastException.
        /// </summary>
        public static byte[] GetBytes(IDataRecord record, string name) { object v = record[name]; return v == DBNull.Value ? null : (byte[])v; }
    }

    public sealed class FinancialReportingTaxonomyDAL
    {
        /// <summary>
        /// The private constructor prevents instances, because every member is static.
        /// </summary>
        private FinancialReportingTaxonomyDAL()
        {
        }

        /// <summary>
        /// Summarises whether the newest active 'IR-GPFS' version exists and how much content it
        /// has. The result never depends on a financial year.
        /// </summary>
        public static FinancialFoundationStatusModel GetFoundationStatus(
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            // The command comes from the connection manager, so the caller's connection,
            // transaction and database choice apply to the query.
            SqlCommand currentCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Step one picks a single version: the active family, StatusCode 10, highest
            // EffectiveFromYear, then the highest VersionCode by string order. Step two selects
            // from a one-row derived table with LEFT JOINs, so a row comes back even when no
            // version matched. In that case the codes become '' through ISNULL, and the counts are
            // 0, because a comparison with a NULL @TaxonomyVersionID matches nothing.
            currentCommand.CommandText = @"
DECLARE @TaxonomyVersionID uniqueidentifier;

SELECT TOP (1)
       @TaxonomyVersionID = v.TaxonomyVersionID
FROM dbo.FR_TaxonomyVersion v
INNER JOIN dbo.FR_TaxonomyFamily f
    ON f.TaxonomyFamilyID = v.TaxonomyFamilyID
WHERE f.FamilyCode = 'IR-GPFS'
  AND f.IsActive = 1
  AND v.StatusCode = 10
ORDER BY v.EffectiveFromYear DESC, v.VersionCode DESC;

SELECT
    CASE WHEN @TaxonomyVersionID IS NULL THEN CAST(0 AS bit) ELSE CAST(1 AS bit) END AS IsReady,
    ISNULL(f.FamilyCode, '') AS FamilyCode,
    ISNULL(v.VersionCode, '') AS VersionCode,
    v.TaxonomyVersionID,
    ISNULL((SELECT COUNT(*) FROM dbo.FR_TaxonomyLine l
            WHERE l.TaxonomyVersionID = @TaxonomyVersionID AND l.IsActive = 1), 0) AS TaxonomyLineCount,
    ISNULL((SELECT COUNT(*) FROM dbo.FR_Formula x
            WHERE x.TaxonomyVersionID = @TaxonomyVersionID AND x.IsActive = 1), 0) AS FormulaCount,
    ISNULL((SELECT COUNT(*) FROM dbo.FR_ValidationRule vr
            WHERE vr.TaxonomyVersionID = @TaxonomyVersionID AND vr.IsActive = 1), 0) AS ValidationRuleCount,
    ISNULL((SELECT COUNT(*) FROM dbo.FR_PresentationProfile pp
            WHERE pp.TaxonomyVersionID = @TaxonomyVersionID AND pp.StatusCode = 10), 0) AS PresentationProfileCount
FROM (SELECT @TaxonomyVersionID AS TaxonomyVersionID) q
LEFT JOIN dbo.FR_TaxonomyVersion v
    ON v.TaxonomyVersionID = q.TaxonomyVersionID
LEFT JOIN dbo.FR_TaxonomyFamily f
    ON f.TaxonomyFamilyID = v.TaxonomyFamilyID;";

            using (IDataReader reader = currentCommand.ExecuteReader())
            {
                // The final SELECT is built on a one-row derived table, so this branch is reached
                // only if the reader yields no row at all.
                if (!reader.Read())
                {
                    return new FinancialFoundationStatusModel
                    {
                        IsReady = false,
                        Message = "Financial Reporting foundation status could not be read."
                    };
                }

                FinancialFoundationStatusModel model = new FinancialFoundationStatusModel();
                // IsReady comes from the CASE in the SQL, which tests only whether a version ID
                // was found.
                model.IsReady = FinancialReportingDataReader.GetBoolean(reader, "IsReady");
                model.FamilyCode = FinancialReportingDataReader.GetString(reader, "FamilyCode");
                model.VersionCode = FinancialReportingDataReader.GetString(reader, "VersionCode");
                // Nullable because the LEFT JOIN leaves it NULL when no active version exists.
                model.TaxonomyVersionID = FinancialReportingDataReader.GetNullableGuid(reader, "TaxonomyVersionID");
                model.TaxonomyLineCount = FinancialReportingDataReader.GetInt32(reader, "TaxonomyLineCount");
                model.FormulaCount = FinancialReportingDataReader.GetInt32(reader, "FormulaCount");
                model.ValidationRuleCount = FinancialReportingDataReader.GetInt32(reader, "ValidationRuleCount");
                model.PresentationProfileCount = FinancialReportingDataReader.GetInt32(reader, "PresentationProfileCount");
                // The message follows IsReady alone, so a found version with zero lines, formulas,
                // rules or profiles still reports as ready.
                model.Message = model.IsReady
                    ? "Financial Reporting foundation is ready."
                    : "No active IR-GPFS taxonomy version was found.";

                return model;
            }
        }

        /// <summary>
        /// Returns the active 'IR-GPFS' version whose year range covers financialYear, or null if
        /// none does. For example, with versions ranging 1–5 and 4–open, year 4 matches both. The
        /// later EffectiveFromYear wins, so 4–open is chosen, and year 6 matches only 4–open.
        /// </summary>
        public static FinancialTaxonomyVersionModel SelectActiveVersion(
            int financialYear,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand currentCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // An open-ended version has a NULL EffectiveToYear, which the OR treats as covering
            // every year from EffectiveFromYear on. Ties on EffectiveFromYear fall back to the
            // highest VersionCode.
            currentCommand.CommandText = @"
SELECT TOP (1)
       v.TaxonomyVersionID,
       v.TaxonomyFamilyID,
       f.FamilyCode,
       v.VersionCode,
       v.EffectiveFromYear,
       v.EffectiveToYear,
       v.StatusCode,
       v.IsLocked,
       v.ContentHash,
       v.Description,
       v.CreatedBy,
       v.CreatedAt,
       v.ActivatedBy,
       v.ActivatedAt,
       v.RetiredBy,
       v.RetiredAt,
       v.RowVer
FROM dbo.FR_TaxonomyVersion v
INNER JOIN dbo.FR_TaxonomyFamily f
    ON f.TaxonomyFamilyID = v.TaxonomyFamilyID
WHERE f.FamilyCode = 'IR-GPFS'
  AND f.IsActive = 1
  AND v.StatusCode = 10
  AND v.EffectiveFromYear <= @FinancialYear
  AND (v.EffectiveToYear IS NULL OR v.EffectiveToYear >= @FinancialYear)
ORDER BY v.EffectiveFromYear DESC, v.VersionCode DESC;";
            // The year is passed as an Int parameter, so it is never spliced into the SQL text.
            currentCommand.Parameters.Add("@FinancialYear", SqlDbType.Int).Value = financialYear;

            using (IDataReader reader = currentCommand.ExecuteReader())
            {
                // ConvertVersion reads the columns named in this SELECT; adding a column it needs
                // means adding it to the query too.
                return reader.Read() ? ConvertVersion(reader) : null;
            }
        }

        /// <summary>
        /// Returns the lines of one version in StatementCode, DisplayOrder, LineCode order. An
        /// empty statementCode returns lines of every statement, and onlyActive false also includes
        /// inactive lines.
        /// </summary>
        public static List<FinancialTaxonomyLineModel> SelectLines(
            Guid taxonomyVersionID,
            string statementCode = "",
            bool onlyActive = true,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand currentCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Each optional filter is written as "@param is its neutral value OR column matches",
            // so one query text serves all combinations of filters.
            currentCommand.CommandText = @"
SELECT TaxonomyLineID, TaxonomyVersionID, ParentTaxonomyLineID,
       LineCode, StatementCode, DisplayOrder, TitleFa, TitleEn,
       NodeTypeCode, CalculationTypeCode, NormalBalanceCode,
       CurrentNonCurrentCode, DisclosureCode,
       IsCore, IsActive, AllowMapping, AllowAdjustment,
       ZeroDisplayPolicyCode, PrintPolicyCode, RowVer
FROM dbo.FR_TaxonomyLine
WHERE TaxonomyVersionID = @TaxonomyVersionID
  AND (@StatementCode = '' OR StatementCode = @StatementCode)
  AND (@OnlyActive = 0 OR IsActive = 1)
ORDER BY StatementCode, DisplayOrder, LineCode;";
            currentCommand.Parameters.Add("@TaxonomyVersionID", SqlDbType.UniqueIdentifier).Value = taxonomyVersionID;
            // Null is turned into "", so passing null behaves like asking for every statement
            // rather than matching no rows.
            currentCommand.Parameters.Add("@StatementCode", SqlDbType.VarChar, 10).Value = statementCode ?? "";
            // Bit parameter: false makes the IsActive test always pass, and true keeps only
            // IsActive = 1.
            currentCommand.Parameters.Add("@OnlyActive", SqlDbType.Bit).Value = onlyActive;

            List<FinancialTaxonomyLineModel> rows = new List<FinancialTaxonomyLineModel>();
            // Each record is mapped by ConvertLine; an empty result gives an empty list, not null.
            using (IDataReader reader = currentCommand.ExecuteReader())
            {
                while (reader.Read())
                    rows.Add(ConvertLine(reader));
            }

            return rows;
        }

        /// <summary>
        /// Builds a forest of active lines for one statement by linking each row into its parent's
        /// Children list. It returns only the roots, and deeper lines are reached through Children.
        /// </summary>
        public static List<FinancialTaxonomyLineModel> SelectLineTree(
            Guid taxonomyVersionID,
            string statementCode,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            // Always asks for active lines only, so inactive lines never appear in the tree.
            List<FinancialTaxonomyLineModel> flatRows = SelectLines(taxonomyVersionID, statementCode, true, sqlcon, sqlTran, DatabaseName);
            // The first pass indexes every fetched line by ID, so the second pass can find a
            // parent regardless of which row comes first.
            Dictionary<Guid, FinancialTaxonomyLineModel> map = new Dictionary<Guid, FinancialTaxonomyLineModel>();
            foreach (FinancialTaxonomyLineModel row in flatRows)
                map[row.TaxonomyLineID] = row;

            List<FinancialTaxonomyLineModel> roots = new List<FinancialTaxonomyLineModel>();
            foreach (FinancialTaxonomyLineModel row in flatRows)
            {
                // A line becomes a root when it has no parent, or when its parent was not fetched,
                // for example because the parent is inactive or belongs to another statement. With
                // A (no parent), B (parent A) and C (parent X, inactive), the roots are A and C,
                // and A.Children is [B].
                if (row.ParentTaxonomyLineID.HasValue && map.ContainsKey(row.ParentTaxonomyLineID.Value))
                {
                    // Children are appended in the SQL order, so siblings keep the DisplayOrder
                    // then LineCode sequence. The models are freshly read on each call, so lists
                    // do not build up across calls.
                    map[row.ParentTaxonomyLineID.Value].Children.Add(row);
                }
                else
                {
                    roots.Add(row);
                }
            }

            return roots;
        }

        /// <summary>
        /// Returns the presentation profiles of one version. With onlyActive true, only those with
        /// StatusCode 10 are returned, the same status the foundation count uses.
        /// </summary>
        public static List<FinancialPresentationProfileModel> SelectPresentationProfiles(
            Guid taxonomyVersionID,
            bool onlyActive = true,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand currentCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Default profiles come first, then profiles by Persian name, then each name's
            // versions from newest VersionNo to oldest.
            currentCommand.CommandText = @"
SELECT PresentationProfileID, TaxonomyVersionID, ProfileCode, VersionNo,
       ProfileNameFa, ProfileNameEn, StatusCode, IsDefault,
       Description, RowVer
FROM dbo.FR_PresentationProfile
WHERE TaxonomyVersionID = @TaxonomyVersionID
  AND (@OnlyActive = 0 OR StatusCode = 10)
ORDER BY IsDefault DESC, ProfileNameFa, VersionNo DESC;";
            currentCommand.Parameters.Add("@TaxonomyVersionID", SqlDbType.UniqueIdentifier).Value = taxonomyVersionID;
            currentCommand.Parameters.Add("@OnlyActive", SqlDbType.Bit).Value = onlyActive;

            List<FinancialPresentationProfileModel> rows = new List<FinancialPresentationProfileModel>();
            using (IDataReader reader = currentCommand.ExecuteReader())
            {
                while (reader.Read())
                {
                    // Profiles are mapped inline rather than through a Convert helper, so column
                    // changes must be made here and in the SELECT above together.
                    FinancialPresentationProfileModel row = new FinancialPresentationProfileModel();
                    row.PresentationProfileID = FinancialReportingDataReader.GetGuid(reader, "PresentationProfileID");
                    row.TaxonomyVersionID = FinancialReportingDataReader.GetGuid(reader, "TaxonomyVersionID");
                    row.ProfileCode = FinancialReportingDataReader.GetString(reader, "ProfileCode");
                    row.VersionNo = FinancialReportingDataReader.GetInt32(reader, "VersionNo");
                    row.ProfileNameFa = FinancialReportingDataReader.GetString(reader, "ProfileNameFa");
                    row.ProfileNameEn = FinancialReportingDataReader.GetString(reader, "ProfileNameEn");
                    // Read as a byte, so a StatusCode outside 0–255 throws OverflowException.
                    row.StatusCode = FinancialReportingDataReader.GetByte(reader, "StatusCode");
                    row.IsDefault = FinancialReportingDataReader.GetBoolean(reader, "IsDefault");
                    row.Description = FinancialReportingDataReader.GetString(reader, "Description");
                    // RowVer is kept as raw bytes.
                    row.RowVer = FinancialReportingDataReader.GetBytes(reader, "RowVer");
                    rows.Add(row);
                }
            }

            return rows;
        }

        /// <summary>
        /// Maps a row shaped like the SelectActiveVersion query. Columns read with non-nullable
        /// readers, such as TaxonomyFamilyID, EffectiveFromYear, StatusCode, IsLocked and
        /// CreatedAt, throw if the database returns NULL. The user and activation/retirement
        /// columns are read as nullable.
        /// </summary>
        private static FinancialTaxonomyVersionModel ConvertVersion(IDataRecord dr)
        {
            FinancialTaxonomyVersionModel row = new FinancialTaxonomyVersionModel();
            row.TaxonomyVersionID = FinancialReportingDataReader.GetGuid(dr, "TaxonomyVersionID");
            row.TaxonomyFamilyID = FinancialReportingDataReader.GetGuid(dr, "TaxonomyFamilyID");
            row.FamilyCode = FinancialReportingDataReader.GetString(dr, "FamilyCode");
            row.VersionCode = FinancialReportingDataReader.GetString(dr, "VersionCode");
            row.EffectiveFromYear = FinancialReportingDataReader.GetInt32(dr, "EffectiveFromYear");
            row.EffectiveToYear = FinancialReportingDataReader.GetNullableInt32(dr, "EffectiveToYear");
            row.StatusCode = FinancialReportingDataReader.GetByte(dr, "StatusCode");
            row.IsLocked = FinancialReportingDataReader.GetBoolean(dr, "IsLocked");
            row.ContentHash = FinancialReportingDataReader.GetBytes(dr, "ContentHash");
            row.Description = FinancialReportingDataReader.GetString(dr, "Description");
            row.CreatedBy = FinancialReportingDataReader.GetNullableGuid(dr, "CreatedBy");
            row.CreatedAt = FinancialReportingDataReader.GetDateTime(dr, "CreatedAt");
            row.ActivatedBy = FinancialReportingDataReader.GetNullableGuid(dr, "ActivatedBy");
            row.ActivatedAt = FinancialReportingDataReader.GetNullableDateTime(dr, "ActivatedAt");
            row.RetiredBy = FinancialReportingDataReader.GetNullableGuid(dr, "RetiredBy");
            row.RetiredAt = FinancialReportingDataReader.GetNullableDateTime(dr, "RetiredAt");
            row.RowVer = FinancialReportingDataReader.GetBytes(dr, "RowVer");
            return row;
        }

        /// <summary>
        /// Maps a row shaped like the SelectLines query. ParentTaxonomyLineID is the only nullable
        /// Guid here, and a null there is what makes SelectLineTree treat a line as a root. Each
        /// byte-coded column throws if NULL or outside 0–255.
        /// </summary>
        private static FinancialTaxonomyLineModel ConvertLine(IDataRecord dr)
        {
            FinancialTaxonomyLineModel row = new FinancialTaxonomyLineModel();
            row.TaxonomyLineID = FinancialReportingDataReader.GetGuid(dr, "TaxonomyLineID");
            row.TaxonomyVersionID = FinancialReportingDataReader.GetGuid(dr, "TaxonomyVersionID");
            row.ParentTaxonomyLineID = FinancialReportingDataReader.GetNullableGuid(dr, "ParentTaxonomyLineID");
            row.LineCode = FinancialReportingDataReader.GetString(dr, "LineCode");
            row.StatementCode = FinancialReportingDataReader.GetString(dr, "StatementCode");
            row.DisplayOrder = FinancialReportingDataReader.GetInt32(dr, "DisplayOrder");
            row.TitleFa = FinancialReportingDataReader.GetString(dr, "TitleFa");
            row.TitleEn = FinancialReportingDataReader.GetString(dr, "TitleEn");
            row.NodeTypeCode = FinancialReportingDataReader.GetByte(dr, "NodeTypeCode");
            row.CalculationTypeCode = FinancialReportingDataReader.GetByte(dr, "CalculationTypeCode");
            row.NormalBalanceCode = FinancialReportingDataReader.GetByte(dr, "NormalBalanceCode");
            row.CurrentNonCurrentCode = FinancialReportingDataReader.GetByte(dr, "CurrentNonCurrentCode");
            row.DisclosureCode = FinancialReportingDataReader.GetString(dr, "DisclosureCode");
            row.IsCore = FinancialReportingDataReader.GetBoolean(dr, "IsCore");
            row.IsActive = FinancialReportingDataReader.GetBoolean(dr, "IsActive");
            row.AllowMapping = FinancialReportingDataReader.GetBoolean(dr, "AllowMapping");
            row.AllowAdjustment = FinancialReportingDataReader.GetBoolean(dr, "AllowAdjustment");
            row.ZeroDisplayPolicyCode = FinancialReportingDataReader.GetByte(dr, "ZeroDisplayPolicyCode");
            row.PrintPolicyCode = FinancialReportingDataReader.GetByte(dr, "PrintPolicyCode");
            row.RowVer = FinancialReportingDataReader.GetBytes(dr, "RowVer");
            return row;
        }
    }
}
