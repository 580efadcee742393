/*
 * Reads and writes the disclosure-note data of a financial reporting run by calling stored
 * procedures and mapping their result rows onto model objects. Every public method builds its
 * command through DorsanexConnectionManager.ConfigureCommand and hands on the caller's optional
 * connection, transaction and database name unchanged. EnsurePackage is the entry point: it gets a
 * package ID from the ensure procedure, runs the note-content apply procedure on that package, and
 * returns the header through SelectPackage. The package ID then keys SelectNotes and the coverage
 * audit, and each returned note ID keys the note-level readers for lines, schedules, inventory,
 * fixed assets, related parties, traces and tax lines. Manual borrowing and tax rows are keyed by
 * the reporting run instead and have their own select, save and delete calls. No state is held
 * between calls; each method builds its own command.
 */
using JalnovoAccModel.FinancialReporting;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace CaldaNia.FinancialReporting
{
    /// <summary>
    /// Static-only data-access type with no fields, so calls share nothing but what the caller
    /// passes in; sealed, and the private constructor below stops it being instantiated.
    /// </summary>
    public sealed class FinancialReportingDisclosureDAL
    {
        /// <summary>
        /// Private constructor: the class exists only as a holder for static methods, so nothing
        /// outside it can create an instance.
        /// </summary>
        private FinancialReportingDisclosureDAL()
        {
        }
        /// <summary>
        /// Reads a 64-bit count column that may be missing a value, and turns both a null object
        /// and DBNull into 0 so that callers never have to branch. For example, DBNull gives 0L and
        /// a boxed int 42 gives 42L through Convert.ToInt64. The paged readers use it for their
        /// totals, and the related-party summary uses it for movement counts.
        /// </summary>
        private static Int64 GetInt64OrZero(IDataRecord dr, string columnName)
        {
            // Looks the column up by name through the record's indexer. Only null and DBNull
            // values are defaulted, so a column name the result set lacks is not covered by the
            // zero fallback.
            object valueObject = dr[columnName];
            // Both checks are kept because the indexer hands back DBNull for SQL NULL, while the
            // null test guards against providers that return a plain null.
            return valueObject == null || valueObject == DBNull.Value
                ? 0L
                : Convert.ToInt64(valueObject);
        }

        /// <summary>
        /// Decimal twin of GetInt64OrZero: null or DBNull becomes 0M, and any other value goes
        /// through Convert.ToDecimal. It is used only for the current-period balances of the
        /// related-party summary, where a missing figure should show as zero rather than stay
        /// unset.
        /// </summary>
        private static decimal GetDecimalOrZero(IDataRecord dr, string columnName)
        {
            object valueObject = dr[columnName];
            // Worked case: a NULL CurrentDebit gives 0M, while a stored 1250.50 gives 1250.50M
            // unchanged.
            return valueObject == null || valueObject == DBNull.Value
                ? 0M
                : Convert.ToDecimal(valueObject);
        }

        /// <summary>
        /// Builds or refreshes the disclosure package for a reporting run and returns its header.
        /// It runs three steps in a fixed order: the ensure procedure, which yields the package ID
        /// through an output parameter; the apply procedure, which needs that ID; then
        /// SelectPackage, which re-reads the header. The same connection, transaction and database
        /// name go to every command, so a caller that wants all three steps to succeed or fail
        /// together must supply the transaction. The result is null if the header read finds no
        /// row.
        /// </summary>
        public static FinancialDisclosurePackageModel EnsurePackage(
            Guid reportingRunID,
            Guid? comparativeRunID,
            Guid presentationProfileID,
            bool forceRebuild,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            // First command, for the ensure procedure. ConfigureCommand receives the optional
            // arguments exactly as the caller gave them.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_DisclosurePackage_Ensure";
            cmd.Parameters.Add("@ReportingRunID", SqlDbType.UniqueIdentifier).Value = reportingRunID;
            // A missing comparative run is sent as DBNull. The cast to object is needed because a
            // Guid and DBNull share no common type for the conditional operator.
            cmd.Parameters.Add("@ComparativeRunID", SqlDbType.UniqueIdentifier).Value = comparativeRunID.HasValue ? (object)comparativeRunID.Value : DBNull.Value;
            cmd.Parameters.Add("@PresentationProfileID", SqlDbType.UniqueIdentifier).Value = presentationProfileID;
            // forceRebuild travels as a bit. What a rebuild does is decided inside the procedure,
            // not here.
            cmd.Parameters.Add("@ForceRebuild", SqlDbType.Bit).Value = forceRebuild;

            // The package ID comes back through this output parameter rather than a result set.
            // Its value is only filled in after ExecuteNonQuery returns.
            SqlParameter outputParameter = cmd.Parameters.Add("@DisclosurePackageID", SqlDbType.UniqueIdentifier);
            outputParameter.Direction = ParameterDirection.Output;
            cmd.ExecuteNonQuery();

            // Guard that runs before the apply step: if the procedure set no ID, an
            // InvalidOperationException stops the method, so the apply procedure is never called
            // with a null package.
            if (outputParameter.Value == null || outputParameter.Value == DBNull.Value)
                throw new InvalidOperationException("Disclosure package was not created.");

            // Direct unboxing. It relies on the output parameter being typed UniqueIdentifier, so
            // its value arrives as a boxed Guid.
            Guid disclosurePackageID = (Guid)outputParameter.Value;

            // Second command, built only after the ID is known. Swapping it ahead of the ensure
            // call would leave it with no package to work on.
            SqlCommand applyCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            applyCmd.CommandType = CommandType.StoredProcedure;
            applyCmd.CommandText = "dbo.usp_FR_DisclosureNoteContent_ApplyToPackage";
            applyCmd.Parameters.Add("@DisclosurePackageID", SqlDbType.UniqueIdentifier).Value = disclosurePackageID;
            applyCmd.ExecuteNonQuery();

            // Re-reads the header, so the returned model reflects whatever the two procedures
            // changed, including NoteCount and VersionNo. No values are carried over from the
            // inputs.
            return SelectPackage(disclosurePackageID, sqlcon, sqlTran, DatabaseName);
        }

        /// <summary>
        /// Loads one package header by ID. It returns null when the procedure yields no row, and
        /// otherwise maps only the first row; any further rows are ignored.
        /// </summary>
        public static FinancialDisclosurePackageModel SelectPackage(
            Guid disclosurePackageID,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_DisclosurePackage_SelectHeader";
            cmd.Parameters.Add("@DisclosurePackageID", SqlDbType.UniqueIdentifier).Value = disclosurePackageID;

            // The using block disposes the reader on every path, including the early null return
            // and any exception thrown while mapping.
            using (IDataReader dr = cmd.ExecuteReader())
            {
                // No row means no such package. Callers, including EnsurePackage and whatever
                // consumes its result, must handle null.
                if (!dr.Read())
                    return null;

                FinancialDisclosurePackageModel package = new FinancialDisclosurePackageModel();
                package.DisclosurePackageID = FinancialReportingDataReader.GetGuid(dr, "DisclosurePackageID");
                package.ReportingRunID = FinancialReportingDataReader.GetGuid(dr, "ReportingRunID");
                package.ComparativeRunID = FinancialReportingDataReader.GetNullableGuid(dr, "ComparativeRunID");
                package.PresentationProfileID = FinancialReportingDataReader.GetGuid(dr, "PresentationProfileID");
                package.VersionNo = FinancialReportingDataReader.GetInt32(dr, "VersionNo");
                package.StatusCode = FinancialReportingDataReader.GetByte(dr, "StatusCode");
                package.IsLocked = FinancialReportingDataReader.GetBoolean(dr, "IsLocked");
                package.FinancialYear = FinancialReportingDataReader.GetInt32(dr, "FinancialYear");
                package.RevisionNo = FinancialReportingDataReader.GetInt32(dr, "RevisionNo");

                // Comparative year and revision are optional. On DBNull they are simply not
                // assigned and keep the model's initial value, so a package with no comparative
                // run leaves both as they were.
                if (dr["ComparativeFinancialYear"] != DBNull.Value)
                    package.ComparativeFinancialYear = Convert.ToInt32(dr["ComparativeFinancialYear"]);

                if (dr["ComparativeRevisionNo"] != DBNull.Value)
                    package.ComparativeRevisionNo = Convert.ToInt32(dr["ComparativeRevisionNo"]);

                package.NoteCount = FinancialReportingDataReader.GetInt32(dr, "NoteCount");
                package.CreatedAt = Convert.ToDateTime(dr["CreatedAt"]);

                return package;
            }
        }
        /// <summary>
        /// Lists the notes of one package, one model per result row, in the order the procedure
        /// returns them. Each DisclosurePackageNoteID read here is the key that the note-level
        /// methods further down expect.
        /// </summary>
        public static List<FinancialDisclosureNoteModel> SelectNotes(
            Guid disclosurePackageID,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_DisclosurePackage_SelectNotes";
            cmd.Parameters.Add("@DisclosurePackageID", SqlDbType.UniqueIdentifier).Value = disclosurePackageID;

            // The list is created before the query runs, so a package with no notes yields an
            // empty list, never null.
            List<FinancialDisclosureNoteModel> list = new List<FinancialDisclosureNoteModel>();

            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    FinancialDisclosureNoteModel model = new FinancialDisclosureNoteModel();
                    model.DisclosurePackageNoteID = FinancialReportingDataReader.GetGuid(dr, "DisclosurePackageNoteID");
                    model.DisclosurePackageID = FinancialReportingDataReader.GetGuid(dr, "DisclosurePackageID");
                    model.DisclosureDefinitionID = FinancialReportingDataReader.GetGuid(dr, "DisclosureDefinitionID");
                    model.NoteNo = FinancialReportingDataReader.GetInt32(dr, "NoteNo");
                    model.DisclosureCode = FinancialReportingDataReader.GetString(dr, "DisclosureCode");
                    model.TitleFa = FinancialReportingDataReader.GetString(dr, "TitleFa");
                    model.NoteTypeCode = FinancialReportingDataReader.GetByte(dr, "NoteTypeCode");
                    model.SourceModeCode = FinancialReportingDataReader.GetByte(dr, "SourceModeCode");
                    model.ManualContentRequired = FinancialReportingDataReader.GetBoolean(dr, "ManualContentRequired");
                    model.ContentStatusCode = FinancialReportingDataReader.GetByte(dr, "ContentStatusCode");
                    model.LinkedLineCount = FinancialReportingDataReader.GetInt32(dr, "LinkedLineCount");
                    // SourceArticleCount is read with Convert.ToInt64 directly instead of
                    // GetInt64OrZero, so this column must never be NULL, because DBNull makes the
                    // conversion throw.
                    model.SourceArticleCount = Convert.ToInt64(dr["SourceArticleCount"]);
                    model.ScheduleAvailable = FinancialReportingDataReader.GetBoolean(dr, "ScheduleAvailable");
                    model.ScheduleTitleFa = FinancialReportingDataReader.GetString(dr, "ScheduleTitleFa");
                    list.Add(model);
                }
            }

            return list;
        }

        /// <summary>
        /// Loads the narrative text and its status for a single note. It returns null when the note
        /// ID matches no row, and maps only the first row otherwise.
        /// </summary>
        public static FinancialDisclosureNarrativeModel SelectNoteContent(
            Guid disclosurePackageNoteID,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_DisclosureNote_SelectContent";
            cmd.Parameters.Add("@DisclosurePackageNoteID", SqlDbType.UniqueIdentifier).Value = disclosurePackageNoteID;

            using (IDataReader dr = cmd.ExecuteReader())
            {
                if (!dr.Read())
                    return null;

                FinancialDisclosureNarrativeModel model = new FinancialDisclosureNarrativeModel();
                model.DisclosurePackageNoteID = FinancialReportingDataReader.GetGuid(dr, "DisclosurePackageNoteID");
                model.DisclosureCode = FinancialReportingDataReader.GetString(dr, "DisclosureCode");
                model.NoteNo = FinancialReportingDataReader.GetInt32(dr, "NoteNo");
                model.TitleFa = FinancialReportingDataReader.GetString(dr, "TitleFa");
                model.ManualContentRequired = FinancialReportingDataReader.GetBoolean(dr, "ManualContentRequired");
                model.SourceModeCode = FinancialReportingDataReader.GetByte(dr, "SourceModeCode");
                model.ContentStatusCode = FinancialReportingDataReader.GetByte(dr, "ContentStatusCode");
                model.NarrativeText = FinancialReportingDataReader.GetString(dr, "NarrativeText");

                // LastUpdatedAt and LastUpdatedBy are both optional. On DBNull they stay
                // unassigned, which is the case for content that has never been saved.
                if (dr["LastUpdatedAt"] != DBNull.Value)
                    model.LastUpdatedAt = Convert.ToDateTime(dr["LastUpdatedAt"]);

                // Direct unboxing. It assumes the column is a uniqueidentifier whenever it is not
                // NULL.
                if (dr["LastUpdatedBy"] != DBNull.Value)
                    model.LastUpdatedBy = (Guid)dr["LastUpdatedBy"];

                return model;
            }
        }

        /// <summary>
        /// Saves a note's narrative, status and editor, then returns the stored state by calling
        /// SelectNoteContent with the same connection arguments. The returned model therefore comes
        /// from the database and not from the inputs, and it is null if the note row cannot be read
        /// back.
        /// </summary>
        public static FinancialDisclosureNarrativeModel SaveNoteContent(
            Guid disclosurePackageNoteID,
            string narrativeText,
            byte contentStatusCode,
            Guid? updatedBy,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_DisclosureNote_SaveContent";
            cmd.Parameters.Add("@DisclosurePackageNoteID", SqlDbType.UniqueIdentifier).Value = disclosurePackageNoteID;
            // Size -1 maps to nvarchar(max), so the text is not limited here. Null, empty or
            // whitespace-only text, for example "   ", is sent as DBNull, which means blank text
            // is stored as NULL rather than as spaces.
            cmd.Parameters.Add("@NarrativeText", SqlDbType.NVarChar, -1).Value =
                string.IsNullOrWhiteSpace(narrativeText) ? (object)DBNull.Value : narrativeText;
            // The status code is passed as TinyInt, so its byte range 0 to 255 matches the column.
            // The meaning of each code lives in the procedure and the callers.
            cmd.Parameters.Add("@ContentStatusCode", SqlDbType.TinyInt).Value = contentStatusCode;
            // A null updatedBy is sent as DBNull, leaving it to the procedure to handle an
            // anonymous save.
            cmd.Parameters.Add("@UpdatedBy", SqlDbType.UniqueIdentifier).Value = updatedBy.HasValue ? (object)updatedBy.Value : DBNull.Value;
            cmd.ExecuteNonQuery();

            // Must run after ExecuteNonQuery so the read sees the saved row. Using the same
            // transaction lets an uncommitted save be read back within it.
            return SelectNoteContent(disclosurePackageNoteID, sqlcon, sqlTran, DatabaseName);
        }

        /// <summary>
        /// Returns the statement lines linked to a note, each with its current amount and an
        /// optional comparative amount. The list is empty when no line is linked.
        /// </summary>
        public static List<FinancialDisclosureLineModel> SelectNoteLines(
            Guid disclosurePackageNoteID,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_DisclosureNote_SelectLines";
            cmd.Parameters.Add("@DisclosurePackageNoteID", SqlDbType.UniqueIdentifier).Value = disclosurePackageNoteID;

            List<FinancialDisclosureLineModel> list = new List<FinancialDisclosureLineModel>();

            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    FinancialDisclosureLineModel model = new FinancialDisclosureLineModel();
                    model.StatementCode = FinancialReportingDataReader.GetString(dr, "StatementCode");
                    model.StatementTitle = FinancialReportingDataReader.GetString(dr, "StatementTitle");
                    model.LineCode = FinancialReportingDataReader.GetString(dr, "LineCode");
                    model.TitleFa = FinancialReportingDataReader.GetString(dr, "TitleFa");
                    model.CurrentAmount = FinancialReportingDataReader.GetDecimal(dr, "CurrentAmount");

                    // ComparativeAmount is set only when the column holds a value. A run with no
                    // comparative period leaves it at the model's initial value instead of 0,
                    // which lets callers tell "no comparative" apart from zero.
                    if (dr["ComparativeAmount"] != DBNull.Value)
                        model.ComparativeAmount = Convert.ToDecimal(dr["ComparativeAmount"]);

                    list.Add(model);
                }
            }

            return list;
        }

        /// <summary>
        /// Returns the schedule rows of a note, including reconciliation and total rows, which are
        /// flagged rather than held in separate lists. The order comes from the procedure;
        /// SortOrder is also carried on each row.
        /// </summary>
        public static List<FinancialDisclosureScheduleRowModel> SelectNoteSchedule(
            Guid disclosurePackageNoteID,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_DisclosureNote_SelectSchedule";
            cmd.Parameters.Add("@DisclosurePackageNoteID", SqlDbType.UniqueIdentifier).Value = disclosurePackageNoteID;

            List<FinancialDisclosureScheduleRowModel> list = new List<FinancialDisclosureScheduleRowModel>();

            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    FinancialDisclosureScheduleRowModel model = new FinancialDisclosureScheduleRowModel();
                    model.RowKey = FinancialReportingDataReader.GetString(dr, "RowKey");
                    // GAccID is nullable because not every schedule row maps to an account, and
                    // synthetic reconciliation or total rows may have none.
                    model.GAccID = FinancialReportingDataReader.GetNullableGuid(dr, "GAccID");
                    model.AccCode = FinancialReportingDataReader.GetString(dr, "AccCode");
                    model.RowTitleFa = FinancialReportingDataReader.GetString(dr, "RowTitleFa");
                    model.SortOrder = FinancialReportingDataReader.GetInt32(dr, "SortOrder");
                    model.CurrentAmount = FinancialReportingDataReader.GetDecimal(dr, "CurrentAmount");

                    // Comparative and change amounts follow the same rule: assigned only when not
                    // NULL, otherwise left at the model's initial value. For example, a row with
                    // current 500 and no comparative leaves both unset rather than reporting a
                    // change of 500.
                    if (dr["ComparativeAmount"] != DBNull.Value)
                        model.ComparativeAmount = Convert.ToDecimal(dr["ComparativeAmount"]);

                    if (dr["ChangeAmount"] != DBNull.Value)
                        model.ChangeAmount = Convert.ToDecimal(dr["ChangeAmount"]);

                    model.IsReconciliationRow = FinancialReportingDataReader.GetBoolean(dr, "IsReconciliationRow");
                    model.IsTotalRow = FinancialReportingDataReader.GetBoolean(dr, "IsTotalRow");

                    list.Add(model);
                }
            }

            return list;
        }
        
        /// <summary>
        /// Summary rows for an inventory note, one per row the procedure returns, carrying amounts
        /// plus item, warehouse, position and negative-position counts for both periods.
        /// </summary>
        public static List<FinancialInventorySummaryRowModel> SelectInventorySummary(
            Guid disclosurePackageNoteID,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_DisclosureInventory_SelectSummary";
            cmd.Parameters.Add("@DisclosurePackageNoteID", SqlDbType.UniqueIdentifier).Value = disclosurePackageNoteID;

            List<FinancialInventorySummaryRowModel> list = new List<FinancialInventorySummaryRowModel>();

            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    FinancialInventorySummaryRowModel model = new FinancialInventorySummaryRowModel();
                    model.RowKey = FinancialReportingDataReader.GetString(dr, "RowKey");

                    // InvKalaTypeID is optional here, unlike in the detail rows, so summary rows
                    // such as totals can come without a type. It stays unassigned on DBNull.
                    if (dr["InvKalaTypeID"] != DBNull.Value)
                        model.InvKalaTypeID = Convert.ToInt32(dr["InvKalaTypeID"]);

                    model.RowTitleFa = FinancialReportingDataReader.GetString(dr, "RowTitleFa");
                    model.SortOrder = FinancialReportingDataReader.GetInt32(dr, "SortOrder");
                    model.CurrentAmount = FinancialReportingDataReader.GetDecimal(dr, "CurrentAmount");

                    if (dr["ComparativeAmount"] != DBNull.Value)
                        model.ComparativeAmount = Convert.ToDecimal(dr["ComparativeAmount"]);

                    if (dr["ChangeAmount"] != DBNull.Value)
                        model.ChangeAmount = Convert.ToDecimal(dr["ChangeAmount"]);

                    // The eight counts go through FinancialReportingDataReader.GetInt32 for both
                    // periods; only the comparative amounts above get the explicit DBNull branch.
                    model.CurrentItemCount = FinancialReportingDataReader.GetInt32(dr, "CurrentItemCount");
                    model.ComparativeItemCount = FinancialReportingDataReader.GetInt32(dr, "ComparativeItemCount");
                    model.CurrentWarehouseCount = FinancialReportingDataReader.GetInt32(dr, "CurrentWarehouseCount");
                    model.ComparativeWarehouseCount = FinancialReportingDataReader.GetInt32(dr, "ComparativeWarehouseCount");
                    model.CurrentPositionCount = FinancialReportingDataReader.GetInt32(dr, "CurrentPositionCount");
                    model.ComparativePositionCount = FinancialReportingDataReader.GetInt32(dr, "ComparativePositionCount");
                    model.CurrentNegativePositionCount = FinancialReportingDataReader.GetInt32(dr, "CurrentNegativePositionCount");
                    model.ComparativeNegativePositionCount = FinancialReportingDataReader.GetInt32(dr, "ComparativeNegativePositionCount");
                    model.IsReconciliationRow = FinancialReportingDataReader.GetBoolean(dr, "IsReconciliationRow");
                    model.IsTotalRow = FinancialReportingDataReader.GetBoolean(dr, "IsTotalRow");

                    list.Add(model);
                }
            }

            return list;
        }

        /// <summary>
        /// Reads one page of inventory detail rows for a note, with optional type filtering and a
        /// period filter. Paging is done in the procedure: pageNumber and pageSize are passed
        /// through unchecked, and the procedure also returns the running totals used to size the
        /// pager.
        /// </summary>
        public static FinancialInventoryDetailPageModel SelectInventoryDetailPage(
            Guid disclosurePackageNoteID,
            int? invKalaTypeID,
            byte periodFilterCode,
            int pageNumber,
            int pageSize,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_DisclosureInventory_SelectDetailPaged";
            cmd.Parameters.Add("@DisclosurePackageNoteID", SqlDbType.UniqueIdentifier).Value = disclosurePackageNoteID;
            // A null type filter is sent as DBNull. How the procedure treats it is up to the
            // procedure.
            cmd.Parameters.Add("@InvKalaTypeID", SqlDbType.Int).Value = invKalaTypeID.HasValue ? (object)invKalaTypeID.Value : DBNull.Value;
            cmd.Parameters.Add("@PeriodFilterCode", SqlDbType.TinyInt).Value = periodFilterCode;
            cmd.Parameters.Add("@PageNumber", SqlDbType.Int).Value = pageNumber;
            cmd.Parameters.Add("@PageSize", SqlDbType.Int).Value = pageSize;

            FinancialInventoryDetailPageModel page = new FinancialInventoryDetailPageModel();
            // Page number and size are copied into the result before the query, so they show what
            // was requested even when the page comes back empty.
            page.PageNumber = pageNumber;
            page.PageSize = pageSize;

            using (IDataReader dr = cmd.ExecuteReader())
            {
                // The totals arrive as extra columns on the data rows, not as a separate result
                // set. This flag makes sure only the first row's copies are taken.
                bool headerRead = false;

                while (dr.Read())
                {
                    if (!headerRead)
                    {
                        // Totals go through GetInt64OrZero, so NULL totals read as 0. If the page
                        // has no rows, for example page 7 of a list that only fills 3 pages, this
                        // block never runs and none of the four totals is assigned by this method.
                        page.AllRows = GetInt64OrZero(dr, "AllRows");
                        page.CurrentRows = GetInt64OrZero(dr, "CurrentRows");
                        page.ComparativeRows = GetInt64OrZero(dr, "ComparativeRows");
                        page.FilteredRows = GetInt64OrZero(dr, "FilteredRows");
                        headerRead = true;
                    }

                    // Every row, including the first one that supplied the totals, also becomes a
                    // detail row, so the totals block must not skip adding it.
                    FinancialInventoryDetailRowModel row = new FinancialInventoryDetailRowModel();
                    row.PeriodRoleCode = FinancialReportingDataReader.GetByte(dr, "PeriodRoleCode");
                    row.PeriodTitle = FinancialReportingDataReader.GetString(dr, "PeriodTitle");
                    // Unlike the summary, the detail row requires InvKalaTypeID; a NULL here
                    // depends on how FinancialReportingDataReader.GetInt32 handles DBNull.
                    row.InvKalaTypeID = FinancialReportingDataReader.GetInt32(dr, "InvKalaTypeID");
                    row.InvKalaTypeName = FinancialReportingDataReader.GetString(dr, "InvKalaTypeName");
                    row.GInvID = FinancialReportingDataReader.GetNullableGuid(dr, "GInvID");
                    row.InvCode = FinancialReportingDataReader.GetString(dr, "InvCode");
                    row.InvName = FinancialReportingDataReader.GetString(dr, "InvName");
                    row.GKalaID = FinancialReportingDataReader.GetNullableGuid(dr, "GKalaID");
                    row.KalaNo = FinancialReportingDataReader.GetString(dr, "KalaNo");
                    row.KalaName = FinancialReportingDataReader.GetString(dr, "KalaName");
                    row.UnitName = FinancialReportingDataReader.GetString(dr, "UnitName");
                    row.GroupName = FinancialReportingDataReader.GetString(dr, "GroupName");
                    row.ClosingQuantity = FinancialReportingDataReader.GetDecimal(dr, "ClosingQuantity");
                    row.ClosingValue = FinancialReportingDataReader.GetDecimal(dr, "ClosingValue");
                    row.LastMovementDate = FinancialReportingDataReader.GetString(dr, "LastMovementDate");
                    // MovementCount is converted directly, so the procedure must return a non-NULL
                    // value for every row.
                    row.MovementCount = Convert.ToInt64(dr["MovementCount"]);

                    page.Rows.Add(row);
                }
            }

            return page;
        }

        /// <summary>
        /// Summary rows for a property, plant and equipment note: a movement from opening net
        /// through additions, revaluation, depreciation and disposals to closing net for each
        /// period, plus asset counts.
        /// </summary>
        public static List<FinancialPpeSummaryRowModel> SelectPpeSummary(
            Guid disclosurePackageNoteID,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_DisclosurePPE_SelectSummary";
            cmd.Parameters.Add("@DisclosurePackageNoteID", SqlDbType.UniqueIdentifier).Value = disclosurePackageNoteID;

            List<FinancialPpeSummaryRowModel> list = new List<FinancialPpeSummaryRowModel>();

            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    FinancialPpeSummaryRowModel model = new FinancialPpeSummaryRowModel();
                    model.RowKey = FinancialReportingDataReader.GetString(dr, "RowKey");
                    model.GChattelsKindID = FinancialReportingDataReader.GetNullableGuid(dr, "GChattelsKindID");
                    model.RowTitleFa = FinancialReportingDataReader.GetString(dr, "RowTitleFa");
                    model.SortOrder = FinancialReportingDataReader.GetInt32(dr, "SortOrder");
                    // Current-period figures are read through GetDecimal, while every comparative
                    // figure below is guarded against DBNull and left unassigned when absent.
                    model.CurrentOpeningNet = FinancialReportingDataReader.GetDecimal(dr, "CurrentOpeningNet");
                    model.CurrentAdditions = FinancialReportingDataReader.GetDecimal(dr, "CurrentAdditions");
                    model.CurrentRevaluation = FinancialReportingDataReader.GetDecimal(dr, "CurrentRevaluation");
                    model.CurrentDepreciation = FinancialReportingDataReader.GetDecimal(dr, "CurrentDepreciation");
                    model.CurrentDisposals = FinancialReportingDataReader.GetDecimal(dr, "CurrentDisposals");
                    model.CurrentClosingNet = FinancialReportingDataReader.GetDecimal(dr, "CurrentClosingNet");

                    // Six separate guards, one per comparative column, so a partially populated
                    // comparative row keeps NULL columns unset individually rather than all or
                    // nothing.
                    if (dr["ComparativeOpeningNet"] != DBNull.Value)
                        model.ComparativeOpeningNet = Convert.ToDecimal(dr["ComparativeOpeningNet"]);

                    if (dr["ComparativeAdditions"] != DBNull.Value)
                        model.ComparativeAdditions = Convert.ToDecimal(dr["ComparativeAdditions"]);

                    if (dr["ComparativeRevaluation"] != DBNull.Value)
                        model.ComparativeRevaluation = Convert.ToDecimal(dr["ComparativeRevaluation"]);

                    if (dr["ComparativeDepreciation"] != DBNull.Value)
                        model.ComparativeDepreciation = Convert.ToDecimal(dr["ComparativeDepreciation"]);

                    if (dr["ComparativeDisposals"] != DBNull.Value)
                        model.ComparativeDisposals = Convert.ToDecimal(dr["ComparativeDisposals"]);

                    if (dr["ComparativeClosingNet"] != DBNull.Value)
                        model.ComparativeClosingNet = Convert.ToDecimal(dr["ComparativeClosingNet"]);

                    // Counts for both periods are read unguarded through GetInt32, unlike the
                    // comparative amounts.
                    model.CurrentAssetCount = FinancialReportingDataReader.GetInt32(dr, "CurrentAssetCount");
                    model.ComparativeAssetCount = FinancialReportingDataReader.GetInt32(dr, "ComparativeAssetCount");
                    model.CurrentAdditionCount = FinancialReportingDataReader.GetInt32(dr, "CurrentAdditionCount");
                    model.ComparativeAdditionCount = FinancialReportingDataReader.GetInt32(dr, "ComparativeAdditionCount");
                    model.CurrentDisposalCount = FinancialReportingDataReader.GetInt32(dr, "CurrentDisposalCount");
                    model.ComparativeDisposalCount = FinancialReportingDataReader.GetInt32(dr, "ComparativeDisposalCount");
                    model.IsReconciliationRow = FinancialReportingDataReader.GetBoolean(dr, "IsReconciliationRow");
                    model.IsTotalRow = FinancialReportingDataReader.GetBoolean(dr, "IsTotalRow");

                    list.Add(model);
                }
            }

            return list;
        }

        /// <summary>
        /// Paged fixed-asset detail for a note, built the same way as the inventory page: optional
        /// kind filter, period filter, totals from the first row, and every row becoming a detail
        /// item.
        /// </summary>
        public static FinancialPpeDetailPageModel SelectPpeDetailPage(
            Guid disclosurePackageNoteID,
            Guid? gChattelsKindID,
            byte periodFilterCode,
            int pageNumber,
            int pageSize,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_DisclosurePPE_SelectDetailPaged";
            cmd.Parameters.Add("@DisclosurePackageNoteID", SqlDbType.UniqueIdentifier).Value = disclosurePackageNoteID;
            // A null asset-kind filter is sent as DBNull.
            cmd.Parameters.Add("@GChattelsKindID", SqlDbType.UniqueIdentifier).Value = gChattelsKindID.HasValue ? (object)gChattelsKindID.Value : DBNull.Value;
            cmd.Parameters.Add("@PeriodFilterCode", SqlDbType.TinyInt).Value = periodFilterCode;
            cmd.Parameters.Add("@PageNumber", SqlDbType.Int).Value = pageNumber;
            cmd.Parameters.Add("@PageSize", SqlDbType.Int).Value = pageSize;

            FinancialPpeDetailPageModel page = new FinancialPpeDetailPageModel();
            page.PageNumber = pageNumber;
            page.PageSize = pageSize;

            using (IDataReader dr = cmd.ExecuteReader())
            {
                bool headerRead = false;

                while (dr.Read())
                {
                    if (!headerRead)
                    {
                        // Same first-row rule as the inventory page. An empty page leaves the
                        // totals unset.
                        page.AllRows = GetInt64OrZero(dr, "AllRows");
                        page.CurrentRows = GetInt64OrZero(dr, "CurrentRows");
                        page.ComparativeRows = GetInt64OrZero(dr, "ComparativeRows");
                        page.FilteredRows = GetInt64OrZero(dr, "FilteredRows");
                        headerRead = true;
                    }

                    FinancialPpeDetailRowModel row = new FinancialPpeDetailRowModel();
                    row.PeriodRoleCode = FinancialReportingDataReader.GetByte(dr, "PeriodRoleCode");
                    row.PeriodTitle = FinancialReportingDataReader.GetString(dr, "PeriodTitle");
                    // The asset ID is required on every detail row, while its kind may be missing,
                    // matching the nullable kind filter.
                    row.GChattelsID = FinancialReportingDataReader.GetGuid(dr, "GChattelsID");
                    row.GChattelsKindID = FinancialReportingDataReader.GetNullableGuid(dr, "GChattelsKindID");
                    row.ChattelsKindName = FinancialReportingDataReader.GetString(dr, "ChattelsKindName");
                    row.ChattelsNo = FinancialReportingDataReader.GetString(dr, "ChattelsNo");
                    row.PlaqueNo = FinancialReportingDataReader.GetString(dr, "PlaqueNo");
                    row.ChattelsName = FinancialReportingDataReader.GetString(dr, "ChattelsName");
                    // Acquisition and disposal dates are carried as strings exactly as the
                    // procedure formats them; no date parsing happens here.
                    row.AcquisitionDate = FinancialReportingDataReader.GetString(dr, "AcquisitionDate");
                    row.DisposalDate = FinancialReportingDataReader.GetString(dr, "DisposalDate");
                    row.OpeningNet = FinancialReportingDataReader.GetDecimal(dr, "OpeningNet");
                    row.Additions = FinancialReportingDataReader.GetDecimal(dr, "Additions");
                    row.Revaluation = FinancialReportingDataReader.GetDecimal(dr, "Revaluation");
                    row.Depreciation = FinancialReportingDataReader.GetDecimal(dr, "Depreciation");
                    row.Disposals = FinancialReportingDataReader.GetDecimal(dr, "Disposals");
                    row.ClosingGross = FinancialReportingDataReader.GetDecimal(dr, "ClosingGross");
                    row.ClosingAccumDep = FinancialReportingDataReader.GetDecimal(dr, "ClosingAccumDep");
                    row.ClosingNet = FinancialReportingDataReader.GetDecimal(dr, "ClosingNet");
                    row.StatusTitle = FinancialReportingDataReader.GetString(dr, "StatusTitle");

                    page.Rows.Add(row);
                }
            }

            return page;
        }
        /// <summary>
        /// Searches sub-detail records that can be registered as related parties. RelatedPartyID is
        /// null on candidates that are not yet registered, and IsRegistered reports the same state
        /// as a flag.
        /// </summary>
        public static List<FinancialRelatedPartyCandidateModel> SelectRelatedPartyCandidates(
            string searchText,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_RelatedParty_SelectCandidates";
            // Blank or whitespace-only search text is sent as DBNull, so an empty search box does
            // not send an empty-string pattern. What a NULL search returns is decided by the
            // procedure.
            cmd.Parameters.Add("@SearchText", SqlDbType.NVarChar, 200).Value =
                string.IsNullOrWhiteSpace(searchText) ? (object)DBNull.Value : searchText;

            List<FinancialRelatedPartyCandidateModel> list = new List<FinancialRelatedPartyCandidateModel>();

            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    FinancialRelatedPartyCandidateModel model = new FinancialRelatedPartyCandidateModel();
                    // Nullable ID: a candidate can exist as a sub-detail without a related-party
                    // row, while GSubDetailID is always required.
                    model.RelatedPartyID = FinancialReportingDataReader.GetNullableGuid(dr, "RelatedPartyID");
                    model.GSubDetailID = FinancialReportingDataReader.GetGuid(dr, "GSubDetailID");
                    model.SubDetailCode = FinancialReportingDataReader.GetString(dr, "SubDetailCode");
                    model.SubDetailName = FinancialReportingDataReader.GetString(dr, "SubDetailName");
                    model.RelationTitleFa = FinancialReportingDataReader.GetString(dr, "RelationTitleFa");
                    model.PartyTitleOverride = FinancialReportingDataReader.GetString(dr, "PartyTitleOverride");
                    model.IsActive = FinancialReportingDataReader.GetBoolean(dr, "IsActive");
                    model.IsRegistered = FinancialReportingDataReader.GetBoolean(dr, "IsRegistered");
                    list.Add(model);
                }
            }

            return list;
        }

        /// <summary>
        /// Saves the related-party settings for one sub-detail record. The record is keyed by
        /// gSubDetailID, not by a related-party ID, so the procedure decides whether the call
        /// inserts or updates. Nothing is returned.
        /// </summary>
        public static void SaveRelatedParty(
            Guid gSubDetailID,
            string relationTitleFa,
            string partyTitleOverride,
            string notes,
            bool isActive,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_RelatedParty_Save";
            cmd.Parameters.Add("@GSubDetailID", SqlDbType.UniqueIdentifier).Value = gSubDetailID;
            // The three text fields share one rule: null, empty or whitespace-only becomes DBNull.
            // A field cleared in the UI is therefore stored as NULL, not as an empty string.
            cmd.Parameters.Add("@RelationTitleFa", SqlDbType.NVarChar, 200).Value =
                string.IsNullOrWhiteSpace(relationTitleFa) ? (object)DBNull.Value : relationTitleFa;
            cmd.Parameters.Add("@PartyTitleOverride", SqlDbType.NVarChar, 250).Value =
                string.IsNullOrWhiteSpace(partyTitleOverride) ? (object)DBNull.Value : partyTitleOverride;
            cmd.Parameters.Add("@Notes", SqlDbType.NVarChar, 1000).Value =
                string.IsNullOrWhiteSpace(notes) ? (object)DBNull.Value : notes;
            // isActive is sent on every save, so deactivating a party goes through this same call.
            cmd.Parameters.Add("@IsActive", SqlDbType.Bit).Value = isActive;
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Per-party balance summary for a related-party note, with a total row flagged by
        /// IsTotalRow.
        /// </summary>
        public static List<FinancialRelatedPartySummaryRowModel> SelectRelatedPartySummary(
            Guid disclosurePackageNoteID,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_DisclosureRelatedParty_SelectSummary";
            cmd.Parameters.Add("@DisclosurePackageNoteID", SqlDbType.UniqueIdentifier).Value = disclosurePackageNoteID;

            List<FinancialRelatedPartySummaryRowModel> list = new List<FinancialRelatedPartySummaryRowModel>();

            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    FinancialRelatedPartySummaryRowModel model = new FinancialRelatedPartySummaryRowModel();
                    model.RowKey = FinancialReportingDataReader.GetString(dr, "RowKey");
                    model.RelatedPartyID = FinancialReportingDataReader.GetNullableGuid(dr, "RelatedPartyID");
                    model.GSubDetailID = FinancialReportingDataReader.GetNullableGuid(dr, "GSubDetailID");
                    model.RelationTitleFa = FinancialReportingDataReader.GetString(dr, "RelationTitleFa");
                    model.PartyName = FinancialReportingDataReader.GetString(dr, "PartyName");
                    model.SubDetailCode = FinancialReportingDataReader.GetString(dr, "SubDetailCode");
                    // Current-period balances use GetDecimalOrZero, so a party with no current
                    // activity shows 0 in every field. For example, NULL debit and credit give 0
                    // and 0, not unset values.
                    model.CurrentOpeningBalance = GetDecimalOrZero(dr, "CurrentOpeningBalance");
                    model.CurrentDebit = GetDecimalOrZero(dr, "CurrentDebit");
                    model.CurrentCredit = GetDecimalOrZero(dr, "CurrentCredit");
                    model.CurrentClosingBalance = GetDecimalOrZero(dr, "CurrentClosingBalance");
                    model.CurrentReceivable = GetDecimalOrZero(dr, "CurrentReceivable");
                    model.CurrentPayable = GetDecimalOrZero(dr, "CurrentPayable");
                    model.CurrentMovementCount = GetInt64OrZero(dr, "CurrentMovementCount");

                    // Comparative balances are the opposite: each is assigned only when present
                    // and otherwise stays at the model's initial value, which keeps "no
                    // comparative data" distinct from zero.
                    if (dr["ComparativeOpeningBalance"] != DBNull.Value)
                        model.ComparativeOpeningBalance = Convert.ToDecimal(dr["ComparativeOpeningBalance"]);

                    if (dr["ComparativeDebit"] != DBNull.Value)
                        model.ComparativeDebit = Convert.ToDecimal(dr["ComparativeDebit"]);

                    if (dr["ComparativeCredit"] != DBNull.Value)
                        model.ComparativeCredit = Convert.ToDecimal(dr["ComparativeCredit"]);

                    if (dr["ComparativeClosingBalance"] != DBNull.Value)
                        model.ComparativeClosingBalance = Convert.ToDecimal(dr["ComparativeClosingBalance"]);

                    if (dr["ComparativeReceivable"] != DBNull.Value)
                        model.ComparativeReceivable = Convert.ToDecimal(dr["ComparativeReceivable"]);

                    if (dr["ComparativePayable"] != DBNull.Value)
                        model.ComparativePayable = Convert.ToDecimal(dr["ComparativePayable"]);

                    // The comparative movement count is not left unset like the comparative
                    // amounts; it is zero-defaulted like the current one.
                    model.ComparativeMovementCount = GetInt64OrZero(dr, "ComparativeMovementCount");
                    model.IsTotalRow = FinancialReportingDataReader.GetBoolean(dr, "IsTotalRow");

                    list.Add(model);
                }
            }

            return list;
        }

        /// <summary>
        /// Paged ledger lines behind the related-party note, with an optional party filter and a
        /// period filter. Totals come from the first row, as in the other paged readers.
        /// </summary>
        public static FinancialRelatedPartyDetailPageModel SelectRelatedPartyDetailPage(
            Guid disclosurePackageNoteID,
            Guid? relatedPartyID,
            byte periodFilterCode,
            int pageNumber,
            int pageSize,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_DisclosureRelatedParty_SelectDetailPaged";
            cmd.Parameters.Add("@DisclosurePackageNoteID", SqlDbType.UniqueIdentifier).Value = disclosurePackageNoteID;
            // A null party filter is sent as DBNull.
            cmd.Parameters.Add("@RelatedPartyID", SqlDbType.UniqueIdentifier).Value = relatedPartyID.HasValue ? (object)relatedPartyID.Value : DBNull.Value;
            cmd.Parameters.Add("@PeriodFilterCode", SqlDbType.TinyInt).Value = periodFilterCode;
            cmd.Parameters.Add("@PageNumber", SqlDbType.Int).Value = pageNumber;
            cmd.Parameters.Add("@PageSize", SqlDbType.Int).Value = pageSize;

            FinancialRelatedPartyDetailPageModel page = new FinancialRelatedPartyDetailPageModel();
            page.PageNumber = pageNumber;
            page.PageSize = pageSize;

            using (IDataReader dr = cmd.ExecuteReader())
            {
                bool headerRead = false;

                while (dr.Read())
                {
                    if (!headerRead)
                    {
                        page.AllRows = GetInt64OrZero(dr, "AllRows");
                        page.CurrentRows = GetInt64OrZero(dr, "CurrentRows");
                        page.ComparativeRows = GetInt64OrZero(dr, "ComparativeRows");
                        page.FilteredRows = GetInt64OrZero(dr, "FilteredRows");
                        headerRead = true;
                    }

                    FinancialRelatedPartyDetailRowModel row = new FinancialRelatedPartyDetailRowModel();
                    row.PeriodRoleCode = FinancialReportingDataReader.GetByte(dr, "PeriodRoleCode");
                    row.PeriodTitle = FinancialReportingDataReader.GetString(dr, "PeriodTitle");
                    // Both IDs are required on detail rows, even though the summary allows them to
                    // be null, so the detail procedure must not return unmatched rows.
                    row.RelatedPartyID = FinancialReportingDataReader.GetGuid(dr, "RelatedPartyID");
                    row.RelationTitleFa = FinancialReportingDataReader.GetString(dr, "RelationTitleFa");
                    row.GSubDetailID = FinancialReportingDataReader.GetGuid(dr, "GSubDetailID");
                    row.SubDetailCode = FinancialReportingDataReader.GetString(dr, "SubDetailCode");
                    row.PartyName = FinancialReportingDataReader.GetString(dr, "PartyName");
                    row.SanadNo = FinancialReportingDataReader.GetString(dr, "SanadNo");
                    row.SanadDate = FinancialReportingDataReader.GetString(dr, "SanadDate");
                    row.GAccID = FinancialReportingDataReader.GetNullableGuid(dr, "GAccID");
                    row.AccCode = FinancialReportingDataReader.GetString(dr, "AccCode");
                    row.AccName = FinancialReportingDataReader.GetString(dr, "AccName");
                    row.ArticleDescription = FinancialReportingDataReader.GetString(dr, "ArticleDescription");
                    row.Debit = FinancialReportingDataReader.GetDecimal(dr, "Debit");
                    row.Credit = FinancialReportingDataReader.GetDecimal(dr, "Credit");
                    row.NetAmount = FinancialReportingDataReader.GetDecimal(dr, "NetAmount");
                    // MatchLevel is carried as a byte code; its values are defined by the
                    // procedure.
                    row.MatchLevel = FinancialReportingDataReader.GetByte(dr, "MatchLevel");

                    page.Rows.Add(row);
                }
            }

            return page;
        }

        /// <summary>
        /// Paged trace of the source journal lines behind a note's amounts, with an optional
        /// account filter and a period filter. It fills the same row model that
        /// SelectNoteScheduleTrace and SelectNoteTrace return as plain lists.
        /// </summary>
        public static FinancialDisclosureTracePageModel SelectNoteTracePage(
            Guid disclosurePackageNoteID,
            Guid? gAccID,
            byte periodFilterCode,
            int pageNumber,
            int pageSize,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_DisclosureNote_SelectTracePaged";
            cmd.Parameters.Add("@DisclosurePackageNoteID", SqlDbType.UniqueIdentifier).Value = disclosurePackageNoteID;
            // A null account filter is sent as DBNull, unlike SelectNoteScheduleTrace, where the
            // account is mandatory.
            cmd.Parameters.Add("@GAccID", SqlDbType.UniqueIdentifier).Value = gAccID.HasValue ? (object)gAccID.Value : DBNull.Value;
            cmd.Parameters.Add("@PeriodFilterCode", SqlDbType.TinyInt).Value = periodFilterCode;
            cmd.Parameters.Add("@PageNumber", SqlDbType.Int).Value = pageNumber;
            cmd.Parameters.Add("@PageSize", SqlDbType.Int).Value = pageSize;

            FinancialDisclosureTracePageModel page = new FinancialDisclosureTracePageModel();
            page.PageNumber = pageNumber;
            page.PageSize = pageSize;

            using (IDataReader dr = cmd.ExecuteReader())
            {
                bool headerRead = false;

                while (dr.Read())
                {
                    if (!headerRead)
                    {
                        // First-row totals again: an empty result leaves all four unset, and NULL
                        // totals become 0.
                        page.AllRows = GetInt64OrZero(dr, "AllRows");
                        page.CurrentRows = GetInt64OrZero(dr, "CurrentRows");
                        page.ComparativeRows = GetInt64OrZero(dr, "ComparativeRows");
                        page.FilteredRows = GetInt64OrZero(dr, "FilteredRows");
                        headerRead = true;
                    }

                    FinancialDisclosureTraceModel row = new FinancialDisclosureTraceModel();
                    row.PeriodRoleCode = FinancialReportingDataReader.GetByte(dr, "PeriodRoleCode");
                    row.PeriodTitle = FinancialReportingDataReader.GetString(dr, "PeriodTitle");
                    row.LineCode = FinancialReportingDataReader.GetString(dr, "LineCode");
                    row.LineTitleFa = FinancialReportingDataReader.GetString(dr, "LineTitleFa");
                    // ReportingRunSourceID is converted directly, so every trace row must carry a
                    // value.
                    row.ReportingRunSourceID = Convert.ToInt64(dr["ReportingRunSourceID"]);
                    row.SanadNo = FinancialReportingDataReader.GetString(dr, "SanadNo");
                    row.SanadDate = FinancialReportingDataReader.GetString(dr, "SanadDate");
                    row.AccCode = FinancialReportingDataReader.GetString(dr, "AccCode");
                    row.AccName = FinancialReportingDataReader.GetString(dr, "AccName");
                    row.ArticleDescription = FinancialReportingDataReader.GetString(dr, "ArticleDescription");
                    row.SubDetailName = FinancialReportingDataReader.GetString(dr, "SubDetailName");
                    row.SubDetailName5 = FinancialReportingDataReader.GetString(dr, "SubDetailName5");
                    row.SubDetailName6 = FinancialReportingDataReader.GetString(dr, "SubDetailName6");
                    row.Debit = FinancialReportingDataReader.GetDecimal(dr, "Debit");
                    row.Credit = FinancialReportingDataReader.GetDecimal(dr, "Credit");
                    // AppliedAmount is carried next to the raw Debit and Credit, so callers see
                    // both the original article amounts and the figure the procedure reports as
                    // applied.
                    row.AppliedAmount = FinancialReportingDataReader.GetDecimal(dr, "AppliedAmount");

                    page.Rows.Add(row);
                }
            }

            return page;
        }
        /// <summary>
        /// Unpaged trace for one schedule account, capped by maxRows. gAccID is a non-nullable Guid
        /// here, so the caller must always name an account.
        /// </summary>
        public static List<FinancialDisclosureTraceModel> SelectNoteScheduleTrace(
            Guid disclosurePackageNoteID,
            Guid gAccID,
            int maxRows,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_DisclosureNote_SelectScheduleTrace";
            cmd.Parameters.Add("@DisclosurePackageNoteID", SqlDbType.UniqueIdentifier).Value = disclosurePackageNoteID;
            cmd.Parameters.Add("@GAccID", SqlDbType.UniqueIdentifier).Value = gAccID;
            // maxRows is passed through as given; whether zero or a negative number means no rows
            // or no limit depends on the procedure.
            cmd.Parameters.Add("@MaxRows", SqlDbType.Int).Value = maxRows;

            // Period role and title are read from the result here, so rows from both periods can
            // appear in the list.
            List<FinancialDisclosureTraceModel> list = new List<FinancialDisclosureTraceModel>();

            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    FinancialDisclosureTraceModel row = new FinancialDisclosureTraceModel();
                    row.PeriodRoleCode = FinancialReportingDataReader.GetByte(dr, "PeriodRoleCode");
                    row.PeriodTitle = FinancialReportingDataReader.GetString(dr, "PeriodTitle");
                    row.LineCode = FinancialReportingDataReader.GetString(dr, "LineCode");
                    row.LineTitleFa = FinancialReportingDataReader.GetString(dr, "LineTitleFa");
                    row.ReportingRunSourceID = Convert.ToInt64(dr["ReportingRunSourceID"]);
                    row.SanadNo = FinancialReportingDataReader.GetString(dr, "SanadNo");
                    row.SanadDate = FinancialReportingDataReader.GetString(dr, "SanadDate");
                    row.AccCode = FinancialReportingDataReader.GetString(dr, "AccCode");
                    row.AccName = FinancialReportingDataReader.GetString(dr, "AccName");
                    row.ArticleDescription = FinancialReportingDataReader.GetString(dr, "ArticleDescription");
                    row.SubDetailName = FinancialReportingDataReader.GetString(dr, "SubDetailName");
                    row.SubDetailName5 = FinancialReportingDataReader.GetString(dr, "SubDetailName5");
                    row.SubDetailName6 = FinancialReportingDataReader.GetString(dr, "SubDetailName6");
                    row.Debit = FinancialReportingDataReader.GetDecimal(dr, "Debit");
                    row.Credit = FinancialReportingDataReader.GetDecimal(dr, "Credit");
                    row.AppliedAmount = FinancialReportingDataReader.GetDecimal(dr, "AppliedAmount");

                    list.Add(row);
                }
            }

            return list;
        }


        /// <summary>
        /// Unpaged, current-period-only trace for a note, capped by maxRows. It fills the same
        /// trace model as the paged reader but hard-codes the period fields.
        /// </summary>
        public static List<FinancialDisclosureTraceModel> SelectNoteTrace(
            Guid disclosurePackageNoteID,
            int maxRows,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_DisclosureNote_SelectTrace";
            cmd.Parameters.Add("@DisclosurePackageNoteID", SqlDbType.UniqueIdentifier).Value = disclosurePackageNoteID;
            cmd.Parameters.Add("@MaxRows", SqlDbType.Int).Value = maxRows;

            List<FinancialDisclosureTraceModel> list = new List<FinancialDisclosureTraceModel>();

            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    FinancialDisclosureTraceModel row = new FinancialDisclosureTraceModel();
                    // PeriodRoleCode is fixed to 1 and PeriodTitle to a constant Persian label for
                    // every row, because this procedure's result carries no period columns. Code
                    // that groups traces by period will put all of these rows under role 1.
                    row.PeriodRoleCode = 1;
                    row.PeriodTitle = "سال جاری";
                    row.LineCode = FinancialReportingDataReader.GetString(dr, "LineCode");
                    row.LineTitleFa = FinancialReportingDataReader.GetString(dr, "LineTitleFa");
                    row.ReportingRunSourceID = Convert.ToInt64(dr["ReportingRunSourceID"]);
                    row.SanadNo = FinancialReportingDataReader.GetString(dr, "SanadNo");
                    row.SanadDate = FinancialReportingDataReader.GetString(dr, "SanadDate");
                    row.AccCode = FinancialReportingDataReader.GetString(dr, "AccCode");
                    row.AccName = FinancialReportingDataReader.GetString(dr, "AccName");
                    row.ArticleDescription = FinancialReportingDataReader.GetString(dr, "ArticleDescription");
                    row.SubDetailName = FinancialReportingDataReader.GetString(dr, "SubDetailName");
                    row.SubDetailName5 = FinancialReportingDataReader.GetString(dr, "SubDetailName5");
                    row.SubDetailName6 = FinancialReportingDataReader.GetString(dr, "SubDetailName6");
                    row.Debit = FinancialReportingDataReader.GetDecimal(dr, "Debit");
                    row.Credit = FinancialReportingDataReader.GetDecimal(dr, "Credit");
                    row.AppliedAmount = FinancialReportingDataReader.GetDecimal(dr, "AppliedAmount");
                    list.Add(row);
                }
            }

            return list;
        }
        /// <summary>
        /// Loads the manually entered borrowing rows of a reporting run, one model per row, with no
        /// paging or filtering.
        /// </summary>
        public static List<FinancialBorrowingManualRowModel> SelectBorrowingManualRows(
            Guid reportingRunID,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_DisclosureBorrowingManual_Select";
            cmd.Parameters.Add("@ReportingRunID", SqlDbType.UniqueIdentifier).Value = reportingRunID;

            List<FinancialBorrowingManualRowModel> list = new List<FinancialBorrowingManualRowModel>();

            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    FinancialBorrowingManualRowModel row = new FinancialBorrowingManualRowModel();
                    // Each row carries its own ID and its run ID, and both are needed later to
                    // delete it.
                    row.BorrowingRowID = FinancialReportingDataReader.GetGuid(dr, "BorrowingRowID");
                    row.ReportingRunID = FinancialReportingDataReader.GetGuid(dr, "ReportingRunID");
                    row.SortOrder = FinancialReportingDataReader.GetInt32(dr, "SortOrder");
                    row.LenderName = FinancialReportingDataReader.GetString(dr, "LenderName");
                    row.FacilityTypeTitle = FinancialReportingDataReader.GetString(dr, "FacilityTypeTitle");
                    row.ContractNo = FinancialReportingDataReader.GetString(dr, "ContractNo");
                    row.ReceiveDate = FinancialReportingDataReader.GetString(dr, "ReceiveDate");
                    row.MaturityDate = FinancialReportingDataReader.GetString(dr, "MaturityDate");
                    row.InterestRateTitle = FinancialReportingDataReader.GetString(dr, "InterestRateTitle");
                    row.CurrentOpeningBalance = FinancialReportingDataReader.GetDecimal(dr, "CurrentOpeningBalance");
                    row.CurrentDrawdownAmount = FinancialReportingDataReader.GetDecimal(dr, "CurrentDrawdownAmount");
                    row.CurrentPrincipalRepayment = FinancialReportingDataReader.GetDecimal(dr, "CurrentPrincipalRepayment");
                    row.CurrentClosingBalance = FinancialReportingDataReader.GetDecimal(dr, "CurrentClosingBalance");
                    row.CurrentFinanceCost = FinancialReportingDataReader.GetDecimal(dr, "CurrentFinanceCost");
                    row.CurrentPortion = FinancialReportingDataReader.GetDecimal(dr, "CurrentPortion");
                    row.CurrentNonCurrentPortion = FinancialReportingDataReader.GetDecimal(dr, "CurrentNonCurrentPortion");
                    // Comparative figures here go through GetDecimal like the current ones, not
                    // through the DBNull-guarded path used by the summary readers.
                    row.ComparativeOpeningBalance = FinancialReportingDataReader.GetDecimal(dr, "ComparativeOpeningBalance");
                    row.ComparativeDrawdownAmount = FinancialReportingDataReader.GetDecimal(dr, "ComparativeDrawdownAmount");
                    row.ComparativePrincipalRepayment = FinancialReportingDataReader.GetDecimal(dr, "ComparativePrincipalRepayment");
                    row.ComparativeClosingBalance = FinancialReportingDataReader.GetDecimal(dr, "ComparativeClosingBalance");
                    row.ComparativeFinanceCost = FinancialReportingDataReader.GetDecimal(dr, "ComparativeFinanceCost");
                    row.ComparativeCurrentPortion = FinancialReportingDataReader.GetDecimal(dr, "ComparativeCurrentPortion");
                    row.ComparativeNonCurrentPortion = FinancialReportingDataReader.GetDecimal(dr, "ComparativeNonCurrentPortion");
                    row.CollateralDescription = FinancialReportingDataReader.GetString(dr, "CollateralDescription");
                    row.Notes = FinancialReportingDataReader.GetString(dr, "Notes");
                    row.IsActive = FinancialReportingDataReader.GetBoolean(dr, "IsActive");
                    list.Add(row);
                }
            }

            return list;
        }

        /// <summary>
        /// Inserts or updates one borrowing row and returns the same instance with its ID set.
        /// Guid.Empty in BorrowingRowID marks a new row; any other ID is passed on for the
        /// procedure to match.
        /// </summary>
        public static FinancialBorrowingManualRowModel SaveBorrowingManualRow(
            FinancialBorrowingManualRowModel row,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_DisclosureBorrowingManual_Save";
            // An empty ID is sent as DBNull, which is what marks the call as an insert. A caller
            // that reuses a model must keep the ID it got back, or a second save goes in as a new
            // row.
            cmd.Parameters.Add("@BorrowingRowID", SqlDbType.UniqueIdentifier).Value = row.BorrowingRowID == Guid.Empty ? (object)DBNull.Value : row.BorrowingRowID;
            cmd.Parameters.Add("@ReportingRunID", SqlDbType.UniqueIdentifier).Value = row.ReportingRunID;
            cmd.Parameters.Add("@SortOrder", SqlDbType.Int).Value = row.SortOrder;
            // LenderName is the one text field that never goes to NULL: null becomes an empty
            // string. Other text fields become DBNull when null, empty or whitespace-only.
            cmd.Parameters.Add("@LenderName", SqlDbType.NVarChar, 250).Value = row.LenderName ?? string.Empty;
            cmd.Parameters.Add("@FacilityTypeTitle", SqlDbType.NVarChar, 150).Value = string.IsNullOrWhiteSpace(row.FacilityTypeTitle) ? (object)DBNull.Value : row.FacilityTypeTitle;
            cmd.Parameters.Add("@ContractNo", SqlDbType.NVarChar, 100).Value = string.IsNullOrWhiteSpace(row.ContractNo) ? (object)DBNull.Value : row.ContractNo;
            // Dates are sent as Char(10) strings in whatever form the caller holds them; blank
            // values become DBNull.
            cmd.Parameters.Add("@ReceiveDate", SqlDbType.Char, 10).Value = string.IsNullOrWhiteSpace(row.ReceiveDate) ? (object)DBNull.Value : row.ReceiveDate;
            cmd.Parameters.Add("@MaturityDate", SqlDbType.Char, 10).Value = string.IsNullOrWhiteSpace(row.MaturityDate) ? (object)DBNull.Value : row.MaturityDate;
            cmd.Parameters.Add("@InterestRateTitle", SqlDbType.NVarChar, 100).Value = string.IsNullOrWhiteSpace(row.InterestRateTitle) ? (object)DBNull.Value : row.InterestRateTitle;
            // All fourteen amounts are sent as given, with no zero or NULL mapping, so every
            // figure is always written.
            cmd.Parameters.Add("@CurrentOpeningBalance", SqlDbType.Decimal).Value = row.CurrentOpeningBalance;
            cmd.Parameters.Add("@CurrentDrawdownAmount", SqlDbType.Decimal).Value = row.CurrentDrawdownAmount;
            cmd.Parameters.Add("@CurrentPrincipalRepayment", SqlDbType.Decimal).Value = row.CurrentPrincipalRepayment;
            cmd.Parameters.Add("@CurrentClosingBalance", SqlDbType.Decimal).Value = row.CurrentClosingBalance;
            cmd.Parameters.Add("@CurrentFinanceCost", SqlDbType.Decimal).Value = row.CurrentFinanceCost;
            cmd.Parameters.Add("@CurrentPortion", SqlDbType.Decimal).Value = row.CurrentPortion;
            cmd.Parameters.Add("@CurrentNonCurrentPortion", SqlDbType.Decimal).Value = row.CurrentNonCurrentPortion;
            cmd.Parameters.Add("@ComparativeOpeningBalance", SqlDbType.Decimal).Value = row.ComparativeOpeningBalance;
            cmd.Parameters.Add("@ComparativeDrawdownAmount", SqlDbType.Decimal).Value = row.ComparativeDrawdownAmount;
            cmd.Parameters.Add("@ComparativePrincipalRepayment", SqlDbType.Decimal).Value = row.ComparativePrincipalRepayment;
            cmd.Parameters.Add("@ComparativeClosingBalance", SqlDbType.Decimal).Value = row.ComparativeClosingBalance;
            cmd.Parameters.Add("@ComparativeFinanceCost", SqlDbType.Decimal).Value = row.ComparativeFinanceCost;
            cmd.Parameters.Add("@ComparativeCurrentPortion", SqlDbType.Decimal).Value = row.ComparativeCurrentPortion;
            cmd.Parameters.Add("@ComparativeNonCurrentPortion", SqlDbType.Decimal).Value = row.ComparativeNonCurrentPortion;
            cmd.Parameters.Add("@CollateralDescription", SqlDbType.NVarChar, 1000).Value = string.IsNullOrWhiteSpace(row.CollateralDescription) ? (object)DBNull.Value : row.CollateralDescription;
            cmd.Parameters.Add("@Notes", SqlDbType.NVarChar, 2000).Value = string.IsNullOrWhiteSpace(row.Notes) ? (object)DBNull.Value : row.Notes;
            cmd.Parameters.Add("@IsActive", SqlDbType.Bit).Value = row.IsActive;

            // ExecuteScalar takes the first column of the first row the procedure returns, which
            // is read as the row's ID.
            object newID = cmd.ExecuteScalar();
            // When the procedure returns no row or a NULL, the model keeps its previous ID, so a
            // failed insert leaves BorrowingRowID at Guid.Empty.
            if (newID != null && newID != DBNull.Value)
                row.BorrowingRowID = (Guid)newID;

            // The caller's object is changed in place and also returned, so both references show
            // the new ID.
            return row;
        }

        /// <summary>
        /// Deletes a borrowing row. The run ID is sent along with the row ID, so a row is matched
        /// only within its own run.
        /// </summary>
        public static void DeleteBorrowingManualRow(
            Guid borrowingRowID,
            Guid reportingRunID,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_DisclosureBorrowingManual_Delete";
            cmd.Parameters.Add("@BorrowingRowID", SqlDbType.UniqueIdentifier).Value = borrowingRowID;
            cmd.Parameters.Add("@ReportingRunID", SqlDbType.UniqueIdentifier).Value = reportingRunID;
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Reads the statement lines used by a tax note, each with a display order and an optional
        /// comparative amount.
        /// </summary>
        public static List<FinancialTaxStatementLineModel> SelectTaxStatementLines(
            Guid disclosurePackageNoteID,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_DisclosureTax_SelectStatementLines";
            cmd.Parameters.Add("@DisclosurePackageNoteID", SqlDbType.UniqueIdentifier).Value = disclosurePackageNoteID;

            List<FinancialTaxStatementLineModel> list = new List<FinancialTaxStatementLineModel>();

            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    FinancialTaxStatementLineModel row = new FinancialTaxStatementLineModel();
                    row.StatementCode = FinancialReportingDataReader.GetString(dr, "StatementCode");
                    row.LineCode = FinancialReportingDataReader.GetString(dr, "LineCode");
                    row.TitleFa = FinancialReportingDataReader.GetString(dr, "TitleFa");
                    row.DisplayOrder = FinancialReportingDataReader.GetInt32(dr, "DisplayOrder");
                    row.CurrentAmount = FinancialReportingDataReader.GetDecimal(dr, "CurrentAmount");
                    // Here the comparative amount is set explicitly to null on DBNull instead of
                    // being left unassigned, so the model's nullable field always reflects the
                    // database.
                    row.ComparativeAmount = dr["ComparativeAmount"] == DBNull.Value ? (decimal?)null : Convert.ToDecimal(dr["ComparativeAmount"]);
                    list.Add(row);
                }
            }

            return list;
        }

        /// <summary>
        /// Loads the manual tax rows of a reporting run, including system rows flagged by
        /// IsSystemRow alongside user rows.
        /// </summary>
        public static List<FinancialTaxManualRowModel> SelectTaxManualRows(
            Guid reportingRunID,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_DisclosureTaxManual_Select";
            cmd.Parameters.Add("@ReportingRunID", SqlDbType.UniqueIdentifier).Value = reportingRunID;

            List<FinancialTaxManualRowModel> list = new List<FinancialTaxManualRowModel>();

            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    FinancialTaxManualRowModel row = new FinancialTaxManualRowModel();
                    row.TaxManualRowID = FinancialReportingDataReader.GetGuid(dr, "TaxManualRowID");
                    row.ReportingRunID = FinancialReportingDataReader.GetGuid(dr, "ReportingRunID");
                    row.SectionCode = FinancialReportingDataReader.GetString(dr, "SectionCode");
                    row.SectionTitleFa = FinancialReportingDataReader.GetString(dr, "SectionTitleFa");
                    row.RowCode = FinancialReportingDataReader.GetString(dr, "RowCode");
                    row.RowTitleFa = FinancialReportingDataReader.GetString(dr, "RowTitleFa");
                    row.SortOrder = FinancialReportingDataReader.GetInt32(dr, "SortOrder");
                    row.IsPercent = FinancialReportingDataReader.GetBoolean(dr, "IsPercent");
                    row.CurrentAmount = FinancialReportingDataReader.GetDecimal(dr, "CurrentAmount");
                    // The comparative amount is read through GetDecimal, not as nullable, matching
                    // SaveTaxManualRow, which always sends it as a plain decimal.
                    row.ComparativeAmount = FinancialReportingDataReader.GetDecimal(dr, "ComparativeAmount");
                    row.Notes = FinancialReportingDataReader.GetString(dr, "Notes");
                    row.IsSystemRow = FinancialReportingDataReader.GetBoolean(dr, "IsSystemRow");
                    row.IsActive = FinancialReportingDataReader.GetBoolean(dr, "IsActive");
                    list.Add(row);
                }
            }

            return list;
        }

        /// <summary>
        /// Inserts or updates one manual tax row, with the same rules as SaveBorrowingManualRow:
        /// Guid.Empty means new, the ID comes back through ExecuteScalar and is written into the
        /// passed model, and that model is returned.
        /// </summary>
        public static FinancialTaxManualRowModel SaveTaxManualRow(
            FinancialTaxManualRowModel row,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_DisclosureTaxManual_Save";
            // An empty ID is sent as DBNull to request an insert.
            cmd.Parameters.Add("@TaxManualRowID", SqlDbType.UniqueIdentifier).Value = row.TaxManualRowID == Guid.Empty ? (object)DBNull.Value : row.TaxManualRowID;
            cmd.Parameters.Add("@ReportingRunID", SqlDbType.UniqueIdentifier).Value = row.ReportingRunID;
            // Only a null SectionCode falls back to "OTHER"; an empty or whitespace string passes
            // through unchanged, because the ?? operator checks for null only.
            cmd.Parameters.Add("@SectionCode", SqlDbType.VarChar, 30).Value = row.SectionCode ?? "OTHER";
            // A blank row code becomes DBNull, while a null title below becomes an empty string,
            // so the code is optional and the title is always sent.
            cmd.Parameters.Add("@RowCode", SqlDbType.VarChar, 80).Value = string.IsNullOrWhiteSpace(row.RowCode) ? (object)DBNull.Value : row.RowCode;
            cmd.Parameters.Add("@RowTitleFa", SqlDbType.NVarChar, 300).Value = row.RowTitleFa ?? string.Empty;
            cmd.Parameters.Add("@SortOrder", SqlDbType.Int).Value = row.SortOrder;
            cmd.Parameters.Add("@IsPercent", SqlDbType.Bit).Value = row.IsPercent;
            cmd.Parameters.Add("@CurrentAmount", SqlDbType.Decimal).Value = row.CurrentAmount;
            // IsPercent is sent as a flag, and both amounts go as plain decimals, so percentage
            // rows use the same columns as money rows.
            cmd.Parameters.Add("@ComparativeAmount", SqlDbType.Decimal).Value = row.ComparativeAmount;
            cmd.Parameters.Add("@Notes", SqlDbType.NVarChar, 1000).Value = string.IsNullOrWhiteSpace(row.Notes) ? (object)DBNull.Value : row.Notes;
            cmd.Parameters.Add("@IsActive", SqlDbType.Bit).Value = row.IsActive;
            // As with borrowing rows, a NULL or empty scalar result leaves TaxManualRowID as it
            // was.
            object newID = cmd.ExecuteScalar();
            if (newID != null && newID != DBNull.Value)
                row.TaxManualRowID = (Guid)newID;

            return row;
        }

        /// <summary>
        /// Deletes a manual tax row, scoped by both the row ID and its reporting run.
        /// </summary>
        public static void DeleteTaxManualRow(
            Guid taxManualRowID,
            Guid reportingRunID,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_DisclosureTaxManual_Delete";
            cmd.Parameters.Add("@TaxManualRowID", SqlDbType.UniqueIdentifier).Value = taxManualRowID;
            cmd.Parameters.Add("@ReportingRunID", SqlDbType.UniqueIdentifier).Value = reportingRunID;
            cmd.ExecuteNonQuery();
        }
        /// <summary>
        /// Lists, for each note of a package, how it is covered, whether it is complete and how it
        /// prints, as text states and flags from the audit procedure, for a checklist view.
        /// </summary>
        public static List<FinancialDisclosureCoverageAuditRowModel> SelectCoverageAudit(
            Guid disclosurePackageID,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_DisclosurePackage_CoverageAudit";
            cmd.Parameters.Add("@DisclosurePackageID", SqlDbType.UniqueIdentifier).Value = disclosurePackageID;

            List<FinancialDisclosureCoverageAuditRowModel> list = new List<FinancialDisclosureCoverageAuditRowModel>();

            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    FinancialDisclosureCoverageAuditRowModel row = new FinancialDisclosureCoverageAuditRowModel();
                    row.NoteNo = FinancialReportingDataReader.GetInt32(dr, "NoteNo");
                    row.DisclosureCode = FinancialReportingDataReader.GetString(dr, "DisclosureCode");
                    row.TitleFa = FinancialReportingDataReader.GetString(dr, "TitleFa");
                    // CoverageMode, CompletionState and PrintState are strings produced by the
                    // procedure; IsSupported and IsComplete carry the same facts as flags for
                    // filtering.
                    row.CoverageMode = FinancialReportingDataReader.GetString(dr, "CoverageMode");
                    row.CompletionState = FinancialReportingDataReader.GetString(dr, "CompletionState");
                    row.PrintState = FinancialReportingDataReader.GetString(dr, "PrintState");
                    row.IsSupported = FinancialReportingDataReader.GetBoolean(dr, "IsSupported");
                    row.IsComplete = FinancialReportingDataReader.GetBoolean(dr, "IsComplete");
                    row.Details = FinancialReportingDataReader.GetString(dr, "Details");
                    list.Add(row);
                }
            }

            // An empty list comes back for a package with no notes or an unknown ID; this method
            // does not tell the two apart.
            return list;
        }
    }
}
