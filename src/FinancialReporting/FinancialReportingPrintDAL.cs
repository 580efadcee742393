/*
 * Reads the stored print form of financial presentation snapshots from SQL Server and turns each
 * result row into a model object. Every public method follows the same steps: get a command from
 * DpaConnectionManager.ConfigureCommand, passing on the caller's connection, transaction and
 * database name; name a stored procedure; add typed parameters; then read the rows one at a time
 * into a list. The caller first gets a snapshot header, from SelectSnapshots for a financial year
 * or SelectSnapshot for one ID. Its PresentationSnapshotID is then the key for every line, matrix,
 * schedule and note query. Nothing is kept between calls, so methods can be called in any order
 * once a snapshot ID is known.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel.FinancialReporting;

namespace CaldaNia.FinancialReporting
{
    /// <summary>
    /// Holds only static methods, and the constructor below is private, so this class is never
    /// instantiated. Every query depends only on its arguments and the command it gets from
    /// ConfigureCommand, not on any stored state.
    /// </summary>
    public sealed class FinancialReportingPrintDAL
    {
        /// <summary>
        /// Private so that callers use the static methods and cannot create an instance.
        /// </summary>
        private FinancialReportingPrintDAL()
        {
        }

        /// <summary>
        /// Returns every header row the procedure gives for financialYear, in the order the reader
        /// delivers them. If no rows come back, the result is an empty list, not null. The optional
        /// sqlcon, sqlTran and DatabaseName go unchanged to ConfigureCommand, so a caller inside a
        /// transaction can pass its connection and transaction and run the read there.
        /// </summary>
        public static List<FinancialPresentationPrintSnapshotModel> SelectSnapshots(int financialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Every method in this class gets its command here. This method does not dispose the
            // command or close any connection after reading; the reader alone is disposed by the
            // using block.
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_PresentationSnapshot_SelectPrintHeader";
            cmd.Parameters.Add("@FinancialYear", SqlDbType.Int).Value = financialYear;
            // The same header procedure serves SelectSnapshot too. Here the year is given and the
            // snapshot ID is sent as SQL NULL through DBNull.Value, which is the reverse of the
            // pair of values sent by SelectSnapshot.
            cmd.Parameters.Add("@PresentationSnapshotID", SqlDbType.UniqueIdentifier).Value = DBNull.Value;

            var result = new List<FinancialPresentationPrintSnapshotModel>();
            // The using block disposes the reader on normal exit and when ReadSnapshot throws.
            // Each row goes through the same ReadSnapshot mapping that SelectSnapshot uses, so the
            // two methods always fill the header fields the same way.
            using (var dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    result.Add(ReadSnapshot(dr));
                }
            }
            return result;
        }

        /// <summary>
        /// Fetches one header by its ID through the same procedure that SelectSnapshots uses. It
        /// returns null when the procedure gives no row, so callers must check for null before
        /// using the result's PresentationSnapshotID in the schedule queries.
        /// </summary>
        public static FinancialPresentationPrintSnapshotModel SelectSnapshot(Guid presentationSnapshotID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_PresentationSnapshot_SelectPrintHeader";
            cmd.Parameters.Add("@FinancialYear", SqlDbType.Int).Value = DBNull.Value;
            // Here the year parameter is SQL NULL and the ID is set. Both parameters are always
            // added, so the procedure receives the same parameter list from both header methods.
            cmd.Parameters.Add("@PresentationSnapshotID", SqlDbType.UniqueIdentifier).Value = presentationSnapshotID;

            using (var dr = cmd.ExecuteReader())
            {
                // With no row, the method returns null. Because the return is inside the using
                // block, the reader is still disposed.
                if (!dr.Read())
                {
                    return null;
                }
                // Only the first row is mapped. Any more rows the procedure returns for the same
                // ID are ignored, because Read is not called again.
                return ReadSnapshot(dr);
            }
        }

        /// <summary>
        /// Loads the presentation lines of one statement in a snapshot. It filters by statementCode
        /// and returns them in procedure order; DisplayOrder and IndentLevel are read but not used
        /// for sorting or nesting here. A null statementCode is passed as a plain null Value, not
        /// converted to DBNull.Value as the header methods do for their unused parameter.
        /// </summary>
        public static List<FinancialPresentationPrintLineModel> SelectLines(Guid presentationSnapshotID, string statementCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_PresentationSnapshot_SelectPrintLines";
            cmd.Parameters.Add("@PresentationSnapshotID", SqlDbType.UniqueIdentifier).Value = presentationSnapshotID;
            // The parameter is declared as varchar with size 10. SqlClient uses that size as the
            // most it sends for a variable-length input, so a longer code does not reach the
            // procedure as written.
            cmd.Parameters.Add("@StatementCode", SqlDbType.VarChar, 10).Value = statementCode;

            var result = new List<FinancialPresentationPrintLineModel>();
            using (var dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    // A new model object is made for each row, so no values from one line carry
                    // over into the next.
                    var item = new FinancialPresentationPrintLineModel();
                    item.StatementCode = FinancialReportingDataReader.GetString(dr, "StatementCode");
                    item.LineCode = FinancialReportingDataReader.GetString(dr, "LineCode");
                    item.DisplayOrder = FinancialReportingDataReader.GetInt32(dr, "DisplayOrder");
                    item.IndentLevel = FinancialReportingDataReader.GetByte(dr, "IndentLevel");
                    item.IsBold = FinancialReportingDataReader.GetBoolean(dr, "IsBold");
                    item.TitleFa = FinancialReportingDataReader.GetString(dr, "TitleFa");
                    item.NoteReference = FinancialReportingDataReader.GetString(dr, "NoteReference");
                    // CurrentAmount always goes through the shared decimal helper. The comparative
                    // and change columns below are checked for DBNull first, because
                    // Convert.ToDecimal throws InvalidCastException on DBNull.
                    item.CurrentAmount = FinancialReportingDataReader.GetDecimal(dr, "CurrentAmount");
                    // When a comparative column is NULL, for example when there is no prior period
                    // to compare, the property is not assigned and keeps whatever default the
                    // model gives it. The same pattern is used for ChangeAmount and ChangePercent
                    // below.
                    if (dr["ComparativeAmount"] != DBNull.Value)
                    {
                        item.ComparativeAmount = Convert.ToDecimal(dr["ComparativeAmount"]);
                    }
                    if (dr["ChangeAmount"] != DBNull.Value)
                    {
                        item.ChangeAmount = Convert.ToDecimal(dr["ChangeAmount"]);
                    }
                    if (dr["ChangePercent"] != DBNull.Value)
                    {
                        item.ChangePercent = Convert.ToDecimal(dr["ChangePercent"]);
                    }
                    result.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// Loads the statement of changes in equity as rows, each split into fixed component
        /// columns plus a Total. periodRoleCode is sent as tinyint to choose which period's matrix
        /// the procedure returns. The rows come back in reader order, with DisplayOrder kept for
        /// the caller.
        /// </summary>
        public static List<FinancialPresentationPrintEquityRowModel> SelectEquityMatrix(Guid presentationSnapshotID, byte periodRoleCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_PresentationSnapshot_SelectEquityMatrix";
            cmd.Parameters.Add("@PresentationSnapshotID", SqlDbType.UniqueIdentifier).Value = presentationSnapshotID;
            // A byte maps directly onto SqlDbType.TinyInt, so every value from 0 to 255 can be
            // sent without conversion.
            cmd.Parameters.Add("@PeriodRoleCode", SqlDbType.TinyInt).Value = periodRoleCode;

            var result = new List<FinancialPresentationPrintEquityRowModel>();
            using (var dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    var item = new FinancialPresentationPrintEquityRowModel();
                    // PeriodRoleCode is read back from each row as well as being sent as a filter,
                    // so every row carries the period it belongs to.
                    item.PeriodRoleCode = FinancialReportingDataReader.GetByte(dr, "PeriodRoleCode");
                    item.RowCode = FinancialReportingDataReader.GetString(dr, "RowCode");
                    item.RowTitleFa = FinancialReportingDataReader.GetString(dr, "RowTitleFa");
                    item.DisplayOrder = FinancialReportingDataReader.GetInt32(dr, "DisplayOrder");
                    item.Capital = FinancialReportingDataReader.GetDecimal(dr, "Capital");
                    item.SharePremium = FinancialReportingDataReader.GetDecimal(dr, "SharePremium");
                    item.Treasury = FinancialReportingDataReader.GetDecimal(dr, "Treasury");
                    item.LegalReserve = FinancialReportingDataReader.GetDecimal(dr, "LegalReserve");
                    item.OtherReserve = FinancialReportingDataReader.GetDecimal(dr, "OtherReserve");
                    item.Revaluation = FinancialReportingDataReader.GetDecimal(dr, "Revaluation");
                    item.FxReserve = FinancialReportingDataReader.GetDecimal(dr, "FxReserve");
                    item.OciReserve = FinancialReportingDataReader.GetDecimal(dr, "OciReserve");
                    item.RetainedEarnings = FinancialReportingDataReader.GetDecimal(dr, "RetainedEarnings");
                    item.OtherEquity = FinancialReportingDataReader.GetDecimal(dr, "OtherEquity");
                    item.Total = FinancialReportingDataReader.GetDecimal(dr, "Total");
                    result.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// Loads the property, plant and equipment schedule for a snapshot. Each row holds a
        /// current and a comparative movement (opening net, additions, revaluation, depreciation,
        /// disposals, closing net), asset counts, and flags that mark reconciliation and total
        /// rows. This code does not check any sum such as opening plus movements equals closing; it
        /// copies the values as read.
        /// </summary>
        public static List<FinancialPresentationPrintPPERowModel> SelectPPESchedule(Guid presentationSnapshotID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_PresentationSnapshot_SelectPPESchedule";
            cmd.Parameters.Add("@PresentationSnapshotID", SqlDbType.UniqueIdentifier).Value = presentationSnapshotID;

            var result = new List<FinancialPresentationPrintPPERowModel>();
            using (var dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    var item = new FinancialPresentationPrintPPERowModel();
                    item.RowKey = FinancialReportingDataReader.GetString(dr, "RowKey");
                    // The kind ID comes through the nullable Guid helper, so rows with no kind
                    // (such as the total row, if the procedure returns one) can still be read.
                    item.GChattelsKindID = FinancialReportingDataReader.GetNullableGuid(dr, "GChattelsKindID");
                    item.RowTitleFa = FinancialReportingDataReader.GetString(dr, "RowTitleFa");
                    item.SortOrder = FinancialReportingDataReader.GetInt32(dr, "SortOrder");
                    item.CurrentOpeningNet = FinancialReportingDataReader.GetDecimal(dr, "CurrentOpeningNet");
                    item.CurrentAdditions = FinancialReportingDataReader.GetDecimal(dr, "CurrentAdditions");
                    item.CurrentRevaluation = FinancialReportingDataReader.GetDecimal(dr, "CurrentRevaluation");
                    item.CurrentDepreciation = FinancialReportingDataReader.GetDecimal(dr, "CurrentDepreciation");
                    item.CurrentDisposals = FinancialReportingDataReader.GetDecimal(dr, "CurrentDisposals");
                    item.CurrentClosingNet = FinancialReportingDataReader.GetDecimal(dr, "CurrentClosingNet");
                    // Each of the six comparative amounts is guarded separately. A NULL in one
                    // column leaves only that property unassigned and does not affect the others,
                    // or the current-period values read above.
                    if (dr["ComparativeOpeningNet"] != DBNull.Value)
                    {
                        item.ComparativeOpeningNet = Convert.ToDecimal(dr["ComparativeOpeningNet"]);
                    }
                    if (dr["ComparativeAdditions"] != DBNull.Value)
                    {
                        item.ComparativeAdditions = Convert.ToDecimal(dr["ComparativeAdditions"]);
                    }
                    if (dr["ComparativeRevaluation"] != DBNull.Value)
                    {
                        item.ComparativeRevaluation = Convert.ToDecimal(dr["ComparativeRevaluation"]);
                    }
                    if (dr["ComparativeDepreciation"] != DBNull.Value)
                    {
                        item.ComparativeDepreciation = Convert.ToDecimal(dr["ComparativeDepreciation"]);
                    }
                    if (dr["ComparativeDisposals"] != DBNull.Value)
                    {
                        item.ComparativeDisposals = Convert.ToDecimal(dr["ComparativeDisposals"]);
                    }
                    if (dr["ComparativeClosingNet"] != DBNull.Value)
                    {
                        item.ComparativeClosingNet = Convert.ToDecimal(dr["ComparativeClosingNet"]);
                    }
                    // The counts are read through GetInt32 with no DBNull guard of their own,
                    // unlike the comparative amounts. How a NULL count is handled depends on that
                    // helper.
                    item.CurrentAssetCount = FinancialReportingDataReader.GetInt32(dr, "CurrentAssetCount");
                    item.ComparativeAssetCount = FinancialReportingDataReader.GetInt32(dr, "ComparativeAssetCount");
                    item.CurrentAdditionCount = FinancialReportingDataReader.GetInt32(dr, "CurrentAdditionCount");
                    item.ComparativeAdditionCount = FinancialReportingDataReader.GetInt32(dr, "ComparativeAdditionCount");
                    item.CurrentDisposalCount = FinancialReportingDataReader.GetInt32(dr, "CurrentDisposalCount");
                    item.ComparativeDisposalCount = FinancialReportingDataReader.GetInt32(dr, "ComparativeDisposalCount");
                    // The two flags let the printing code tell a reconciliation row or a total row
                    // apart from ordinary kind rows. Nothing here checks that only one total row
                    // is present.
                    item.IsReconciliationRow = FinancialReportingDataReader.GetBoolean(dr, "IsReconciliationRow");
                    item.IsTotalRow = FinancialReportingDataReader.GetBoolean(dr, "IsTotalRow");
                    result.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// Loads the related-party balances for a snapshot: opening, debit, credit, closing,
        /// receivable and payable, for the current and comparative periods, with a movement count
        /// for each period. Rows are added in reader order; SortOrder is copied but not applied
        /// here.
        /// </summary>
        public static List<FinancialPresentationPrintRelatedPartyRowModel> SelectRelatedPartySchedule(Guid presentationSnapshotID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_PresentationSnapshot_SelectRelatedParties";
            cmd.Parameters.Add("@PresentationSnapshotID", SqlDbType.UniqueIdentifier).Value = presentationSnapshotID;

            var result = new List<FinancialPresentationPrintRelatedPartyRowModel>();
            using (var dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    var item = new FinancialPresentationPrintRelatedPartyRowModel();
                    item.SortOrder = FinancialReportingDataReader.GetInt32(dr, "SortOrder");
                    item.RowKey = FinancialReportingDataReader.GetString(dr, "RowKey");
                    // Both identifiers are nullable Guids, so a row can have no related-party ID,
                    // no sub-detail ID, or neither, as a total row might.
                    item.RelatedPartyID = FinancialReportingDataReader.GetNullableGuid(dr, "RelatedPartyID");
                    item.GSubDetailID = FinancialReportingDataReader.GetNullableGuid(dr, "GSubDetailID");
                    item.RelationTitleFa = FinancialReportingDataReader.GetString(dr, "RelationTitleFa");
                    item.PartyName = FinancialReportingDataReader.GetString(dr, "PartyName");
                    item.SubDetailCode = FinancialReportingDataReader.GetString(dr, "SubDetailCode");
                    item.CurrentOpeningBalance = FinancialReportingDataReader.GetDecimal(dr, "CurrentOpeningBalance");
                    item.CurrentDebit = FinancialReportingDataReader.GetDecimal(dr, "CurrentDebit");
                    item.CurrentCredit = FinancialReportingDataReader.GetDecimal(dr, "CurrentCredit");
                    item.CurrentClosingBalance = FinancialReportingDataReader.GetDecimal(dr, "CurrentClosingBalance");
                    item.CurrentReceivable = FinancialReportingDataReader.GetDecimal(dr, "CurrentReceivable");
                    item.CurrentPayable = FinancialReportingDataReader.GetDecimal(dr, "CurrentPayable");
                    // A NULL movement count becomes 0L, not null. A party with no movements and a
                    // NULL count therefore looks the same as one with an explicit count of zero.
                    // Convert.ToInt64 accepts any numeric column type the procedure returns, for
                    // example an int value of 7 becomes 7L.
                    item.CurrentMovementCount = dr["CurrentMovementCount"] == DBNull.Value ? 0L : Convert.ToInt64(dr["CurrentMovementCount"]);
                    // The comparative balances follow the same rule as the other schedules: a NULL
                    // column leaves its property unassigned rather than setting it to zero.
                    if (dr["ComparativeOpeningBalance"] != DBNull.Value)
                    {
                        item.ComparativeOpeningBalance = Convert.ToDecimal(dr["ComparativeOpeningBalance"]);
                    }
                    if (dr["ComparativeDebit"] != DBNull.Value)
                    {
                        item.ComparativeDebit = Convert.ToDecimal(dr["ComparativeDebit"]);
                    }
                    if (dr["ComparativeCredit"] != DBNull.Value)
                    {
                        item.ComparativeCredit = Convert.ToDecimal(dr["ComparativeCredit"]);
                    }
                    if (dr["ComparativeClosingBalance"] != DBNull.Value)
                    {
                        item.ComparativeClosingBalance = Convert.ToDecimal(dr["ComparativeClosingBalance"]);
                    }
                    if (dr["ComparativeReceivable"] != DBNull.Value)
                    {
                        item.ComparativeReceivable = Convert.ToDecimal(dr["ComparativeReceivable"]);
                    }
                    if (dr["ComparativePayable"] != DBNull.Value)
                    {
                        item.ComparativePayable = Convert.ToDecimal(dr["ComparativePayable"]);
                    }
                    // The comparative movement count follows the current one: a NULL becomes 0L,
                    // so this count is never left unassigned, unlike the comparative amounts
                    // above.
                    item.ComparativeMovementCount = dr["ComparativeMovementCount"] == DBNull.Value ? 0L : Convert.ToInt64(dr["ComparativeMovementCount"]);
                    item.IsTotalRow = FinancialReportingDataReader.GetBoolean(dr, "IsTotalRow");
                    result.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// Loads the borrowings schedule for a snapshot, one row per facility. Each row has
        /// descriptive text, the receive and maturity dates as strings, and current and comparative
        /// balances split into current and non-current portions. No total row is read here; any
        /// totals are left to the caller.
        /// </summary>
        public static List<FinancialPresentationPrintBorrowingRowModel> SelectBorrowingSchedule(Guid presentationSnapshotID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_PresentationSnapshot_SelectBorrowings";
            cmd.Parameters.Add("@PresentationSnapshotID", SqlDbType.UniqueIdentifier).Value = presentationSnapshotID;

            var result = new List<FinancialPresentationPrintBorrowingRowModel>();
            using (var dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    var item = new FinancialPresentationPrintBorrowingRowModel();
                    item.SortOrder = FinancialReportingDataReader.GetInt32(dr, "SortOrder");
                    // BorrowingRowID is read with the non-nullable GetGuid, unlike the nullable
                    // IDs in the other schedules, so every borrowing row is expected to have an
                    // ID.
                    item.BorrowingRowID = FinancialReportingDataReader.GetGuid(dr, "BorrowingRowID");
                    item.LenderName = FinancialReportingDataReader.GetString(dr, "LenderName");
                    item.FacilityTypeTitle = FinancialReportingDataReader.GetString(dr, "FacilityTypeTitle");
                    item.ContractNo = FinancialReportingDataReader.GetString(dr, "ContractNo");
                    item.ReceiveDate = FinancialReportingDataReader.GetString(dr, "ReceiveDate");
                    item.MaturityDate = FinancialReportingDataReader.GetString(dr, "MaturityDate");
                    item.InterestRateTitle = FinancialReportingDataReader.GetString(dr, "InterestRateTitle");
                    item.CurrentOpeningBalance = FinancialReportingDataReader.GetDecimal(dr, "CurrentOpeningBalance");
                    item.CurrentDrawdownAmount = FinancialReportingDataReader.GetDecimal(dr, "CurrentDrawdownAmount");
                    item.CurrentPrincipalRepayment = FinancialReportingDataReader.GetDecimal(dr, "CurrentPrincipalRepayment");
                    item.CurrentClosingBalance = FinancialReportingDataReader.GetDecimal(dr, "CurrentClosingBalance");
                    item.CurrentFinanceCost = FinancialReportingDataReader.GetDecimal(dr, "CurrentFinanceCost");
                    item.CurrentPortion = FinancialReportingDataReader.GetDecimal(dr, "CurrentPortion");
                    item.CurrentNonCurrentPortion = FinancialReportingDataReader.GetDecimal(dr, "CurrentNonCurrentPortion");
                    // Unlike the other schedules, the comparative columns here are read through
                    // the same GetDecimal helper as the current ones, with no DBNull check in this
                    // method. What a NULL becomes depends on that helper.
                    item.ComparativeOpeningBalance = FinancialReportingDataReader.GetDecimal(dr, "ComparativeOpeningBalance");
                    item.ComparativeDrawdownAmount = FinancialReportingDataReader.GetDecimal(dr, "ComparativeDrawdownAmount");
                    item.ComparativePrincipalRepayment = FinancialReportingDataReader.GetDecimal(dr, "ComparativePrincipalRepayment");
                    item.ComparativeClosingBalance = FinancialReportingDataReader.GetDecimal(dr, "ComparativeClosingBalance");
                    item.ComparativeFinanceCost = FinancialReportingDataReader.GetDecimal(dr, "ComparativeFinanceCost");
                    item.ComparativeCurrentPortion = FinancialReportingDataReader.GetDecimal(dr, "ComparativeCurrentPortion");
                    item.ComparativeNonCurrentPortion = FinancialReportingDataReader.GetDecimal(dr, "ComparativeNonCurrentPortion");
                    item.CollateralDescription = FinancialReportingDataReader.GetString(dr, "CollateralDescription");
                    item.Notes = FinancialReportingDataReader.GetString(dr, "Notes");
                    result.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// Loads the inventory summary schedule for a snapshot into
        /// FinancialInventorySummaryRowModel. It gives amounts, item, warehouse and position
        /// counts, negative-position counts, and reconciliation and total flags for the current and
        /// comparative periods.
        /// </summary>
        public static List<FinancialInventorySummaryRowModel> SelectInventorySchedule(Guid presentationSnapshotID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_PresentationSnapshot_SelectInventorySchedule";
            cmd.Parameters.Add("@PresentationSnapshotID", SqlDbType.UniqueIdentifier).Value = presentationSnapshotID;

            var result = new List<FinancialInventorySummaryRowModel>();
            using (var dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    var item = new FinancialInventorySummaryRowModel();
                    item.RowKey = FinancialReportingDataReader.GetString(dr, "RowKey");
                    // A NULL type ID is stored as null, and any other value goes through
                    // Convert.ToInt32. Rows with no type, such as a total or reconciliation row,
                    // can therefore be told apart from type rows by a null InvKalaTypeID.
                    item.InvKalaTypeID = dr["InvKalaTypeID"] == DBNull.Value ? (int?)null : Convert.ToInt32(dr["InvKalaTypeID"]);
                    item.RowTitleFa = FinancialReportingDataReader.GetString(dr, "RowTitleFa");
                    item.SortOrder = FinancialReportingDataReader.GetInt32(dr, "SortOrder");
                    item.CurrentAmount = FinancialReportingDataReader.GetDecimal(dr, "CurrentAmount");
                    // Unlike the earlier schedules, a NULL here is assigned as an explicit null
                    // through the ternary rather than skipped. The property therefore ends up null
                    // whatever default the model has.
                    item.ComparativeAmount = dr["ComparativeAmount"] == DBNull.Value ? (decimal?)null : Convert.ToDecimal(dr["ComparativeAmount"]);
                    item.ChangeAmount = dr["ChangeAmount"] == DBNull.Value ? (decimal?)null : Convert.ToDecimal(dr["ChangeAmount"]);
                    // The eight counts are read through GetInt32. The current and comparative
                    // counts for items, warehouses, positions and negative positions are kept in
                    // separate properties, so the two periods are never mixed.
                    item.CurrentItemCount = FinancialReportingDataReader.GetInt32(dr, "CurrentItemCount");
                    item.ComparativeItemCount = FinancialReportingDataReader.GetInt32(dr, "ComparativeItemCount");
                    item.CurrentWarehouseCount = FinancialReportingDataReader.GetInt32(dr, "CurrentWarehouseCount");
                    item.ComparativeWarehouseCount = FinancialReportingDataReader.GetInt32(dr, "ComparativeWarehouseCount");
                    item.CurrentPositionCount = FinancialReportingDataReader.GetInt32(dr, "CurrentPositionCount");
                    item.ComparativePositionCount = FinancialReportingDataReader.GetInt32(dr, "ComparativePositionCount");
                    item.CurrentNegativePositionCount = FinancialReportingDataReader.GetInt32(dr, "CurrentNegativePositionCount");
                    item.ComparativeNegativePositionCount = FinancialReportingDataReader.GetInt32(dr, "ComparativeNegativePositionCount");
                    item.IsReconciliationRow = FinancialReportingDataReader.GetBoolean(dr, "IsReconciliationRow");
                    item.IsTotalRow = FinancialReportingDataReader.GetBoolean(dr, "IsTotalRow");
                    result.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// Loads the tax schedule for a snapshot as rows grouped by SectionCode and SectionTitleFa.
        /// Each row has a current amount, an optional comparative amount, and flags saying whether
        /// the amount is a percentage and whether it is marked automatic.
        /// </summary>
        public static List<FinancialPresentationPrintTaxRowModel> SelectTaxSchedule(Guid presentationSnapshotID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_PresentationSnapshot_SelectTaxSchedule";
            cmd.Parameters.Add("@PresentationSnapshotID", SqlDbType.UniqueIdentifier).Value = presentationSnapshotID;

            var result = new List<FinancialPresentationPrintTaxRowModel>();
            using (var dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    var item = new FinancialPresentationPrintTaxRowModel();
                    item.SortOrder = FinancialReportingDataReader.GetInt32(dr, "SortOrder");
                    item.SectionCode = FinancialReportingDataReader.GetString(dr, "SectionCode");
                    item.SectionTitleFa = FinancialReportingDataReader.GetString(dr, "SectionTitleFa");
                    item.RowCode = FinancialReportingDataReader.GetString(dr, "RowCode");
                    item.RowTitleFa = FinancialReportingDataReader.GetString(dr, "RowTitleFa");
                    // IsPercent and IsAuto are copied as they come. Amounts are stored as decimals
                    // either way; no scaling by 100 or other change is applied here when IsPercent
                    // is set.
                    item.IsPercent = FinancialReportingDataReader.GetBoolean(dr, "IsPercent");
                    item.IsAuto = FinancialReportingDataReader.GetBoolean(dr, "IsAuto");
                    item.CurrentAmount = FinancialReportingDataReader.GetDecimal(dr, "CurrentAmount");
                    // A NULL comparative amount becomes an explicit null, matching the inventory
                    // schedule rather than the guarded assignments used in SelectLines.
                    item.ComparativeAmount = dr["ComparativeAmount"] == DBNull.Value ? (decimal?)null : Convert.ToDecimal(dr["ComparativeAmount"]);
                    item.Notes = FinancialReportingDataReader.GetString(dr, "Notes");
                    result.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// Loads the disclosure notes of a snapshot: code, note number, title, a content status
        /// byte, how many schedule rows the note has, and its narrative text. DisclosureCode from
        /// these rows is the value to pass to SelectDisclosureSchedule or
        /// SelectDisclosureStatementLines.
        /// </summary>
        public static List<FinancialPresentationPrintDisclosureNoteModel> SelectDisclosureNotes(Guid presentationSnapshotID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_PresentationSnapshot_SelectDisclosureNotes";
            cmd.Parameters.Add("@PresentationSnapshotID", SqlDbType.UniqueIdentifier).Value = presentationSnapshotID;

            var result = new List<FinancialPresentationPrintDisclosureNoteModel>();
            using (var dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    var item = new FinancialPresentationPrintDisclosureNoteModel();
                    item.DisclosureCode = FinancialReportingDataReader.GetString(dr, "DisclosureCode");
                    item.NoteNo = FinancialReportingDataReader.GetInt32(dr, "NoteNo");
                    item.TitleFa = FinancialReportingDataReader.GetString(dr, "TitleFa");
                    // ContentStatusCode is copied as a raw byte; this class gives its values no
                    // meaning. ScheduleRowCount is read from the procedure, not counted by this
                    // code.
                    item.ContentStatusCode = FinancialReportingDataReader.GetByte(dr, "ContentStatusCode");
                    item.ScheduleRowCount = FinancialReportingDataReader.GetInt32(dr, "ScheduleRowCount");
                    item.NarrativeText = FinancialReportingDataReader.GetString(dr, "NarrativeText");
                    result.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// Loads the schedule rows behind one disclosure note, chosen by snapshot ID and
        /// disclosureCode. Each row has the note's header fields again, so rows can be grouped or
        /// printed without a separate note lookup. The mapping is field for field the same as in
        /// SelectDisclosureStatementLines.
        /// </summary>
        public static List<FinancialPresentationPrintDisclosureScheduleRowModel> SelectDisclosureSchedule(Guid presentationSnapshotID, string disclosureCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_PresentationSnapshot_SelectDisclosureSchedule";
            cmd.Parameters.Add("@PresentationSnapshotID", SqlDbType.UniqueIdentifier).Value = presentationSnapshotID;
            // The code is declared as varchar(50) here, while SelectDisclosureStatementLines
            // declares varchar(100) for the same argument. A code longer than 50 characters is
            // therefore sent differently to the two procedures.
            cmd.Parameters.Add("@DisclosureCode", SqlDbType.VarChar, 50).Value = disclosureCode;

            var result = new List<FinancialPresentationPrintDisclosureScheduleRowModel>();
            using (var dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    var item = new FinancialPresentationPrintDisclosureScheduleRowModel();
                    item.DisclosureCode = FinancialReportingDataReader.GetString(dr, "DisclosureCode");
                    item.NoteNo = FinancialReportingDataReader.GetInt32(dr, "NoteNo");
                    item.NoteTitleFa = FinancialReportingDataReader.GetString(dr, "NoteTitleFa");
                    item.ContentStatusCode = FinancialReportingDataReader.GetByte(dr, "ContentStatusCode");
                    item.RowKey = FinancialReportingDataReader.GetString(dr, "RowKey");
                    // The account ID may be NULL, for example on total or reconciliation rows, so
                    // the nullable Guid helper is used. AccCode is read as a separate string.
                    item.GAccID = FinancialReportingDataReader.GetNullableGuid(dr, "GAccID");
                    item.AccCode = FinancialReportingDataReader.GetString(dr, "AccCode");
                    item.RowTitleFa = FinancialReportingDataReader.GetString(dr, "RowTitleFa");
                    item.SortOrder = FinancialReportingDataReader.GetInt32(dr, "SortOrder");
                    item.CurrentAmount = FinancialReportingDataReader.GetDecimal(dr, "CurrentAmount");
                    // These two amounts use the guard-and-skip pattern, so a NULL leaves the
                    // model's default, unlike the explicit nulls in the inventory and tax
                    // schedules.
                    if (dr["ComparativeAmount"] != DBNull.Value)
                    {
                        item.ComparativeAmount = Convert.ToDecimal(dr["ComparativeAmount"]);
                    }
                    if (dr["ChangeAmount"] != DBNull.Value)
                    {
                        item.ChangeAmount = Convert.ToDecimal(dr["ChangeAmount"]);
                    }
                    item.IsReconciliationRow = FinancialReportingDataReader.GetBoolean(dr, "IsReconciliationRow");
                    item.IsTotalRow = FinancialReportingDataReader.GetBoolean(dr, "IsTotalRow");
                    result.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the same row model as SelectDisclosureSchedule, filled with the same mapping,
        /// but from a different stored procedure. It gives the statement lines linked to a
        /// disclosure, in the same shape as the note's own schedule rows. Any change to one mapping
        /// has to be made in the other as well, or the two lists will differ for the same columns.
        /// </summary>
        public static List<FinancialPresentationPrintDisclosureScheduleRowModel> SelectDisclosureStatementLines(Guid presentationSnapshotID, string disclosureCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_PresentationSnapshot_SelectDisclosureStatementLines";
            cmd.Parameters.Add("@PresentationSnapshotID", SqlDbType.UniqueIdentifier).Value = presentationSnapshotID;
            // Sized 100, twice the size used in SelectDisclosureSchedule for the same
            // disclosureCode argument.
            cmd.Parameters.Add("@DisclosureCode", SqlDbType.VarChar, 100).Value = disclosureCode;

            var result = new List<FinancialPresentationPrintDisclosureScheduleRowModel>();
            using (var dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    var item = new FinancialPresentationPrintDisclosureScheduleRowModel();
                    item.DisclosureCode = FinancialReportingDataReader.GetString(dr, "DisclosureCode");
                    item.NoteNo = FinancialReportingDataReader.GetInt32(dr, "NoteNo");
                    item.NoteTitleFa = FinancialReportingDataReader.GetString(dr, "NoteTitleFa");
                    item.ContentStatusCode = FinancialReportingDataReader.GetByte(dr, "ContentStatusCode");
                    item.RowKey = FinancialReportingDataReader.GetString(dr, "RowKey");
                    item.GAccID = FinancialReportingDataReader.GetNullableGuid(dr, "GAccID");
                    item.AccCode = FinancialReportingDataReader.GetString(dr, "AccCode");
                    item.RowTitleFa = FinancialReportingDataReader.GetString(dr, "RowTitleFa");
                    item.SortOrder = FinancialReportingDataReader.GetInt32(dr, "SortOrder");
                    item.CurrentAmount = FinancialReportingDataReader.GetDecimal(dr, "CurrentAmount");
                    if (dr["ComparativeAmount"] != DBNull.Value)
                    {
                        item.ComparativeAmount = Convert.ToDecimal(dr["ComparativeAmount"]);
                    }
                    if (dr["ChangeAmount"] != DBNull.Value)
                    {
                        item.ChangeAmount = Convert.ToDecimal(dr["ChangeAmount"]);
                    }
                    item.IsReconciliationRow = FinancialReportingDataReader.GetBoolean(dr, "IsReconciliationRow");
                    item.IsTotalRow = FinancialReportingDataReader.GetBoolean(dr, "IsTotalRow");
                    result.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// Maps the current row of a header result set to a snapshot model and is shared by
        /// SelectSnapshots and SelectSnapshot. It reads only the current row and never calls Read,
        /// so the caller must have moved the reader onto a row first. Every listed column must be
        /// in the result set, because indexing a missing column name throws.
        /// </summary>
        private static FinancialPresentationPrintSnapshotModel ReadSnapshot(IDataReader dr)
        {
            var item = new FinancialPresentationPrintSnapshotModel();
            item.PresentationSnapshotID = FinancialReportingDataReader.GetGuid(dr, "PresentationSnapshotID");
            item.SnapshotNo = FinancialReportingDataReader.GetInt32(dr, "SnapshotNo");
            item.ScaleCode = FinancialReportingDataReader.GetByte(dr, "ScaleCode");
            item.SnapshotTitleFa = FinancialReportingDataReader.GetString(dr, "SnapshotTitleFa");
            // CreatedAt is converted directly with Convert.ToDateTime and is not checked for
            // DBNull. Convert.ToDateTime throws InvalidCastException on DBNull, so a NULL
            // CreatedAt makes the whole header read fail.
            item.CreatedAt = Convert.ToDateTime(dr["CreatedAt"]);
            item.ReportingRunID = FinancialReportingDataReader.GetGuid(dr, "ReportingRunID");
            item.FinancialYear = FinancialReportingDataReader.GetInt32(dr, "FinancialYear");
            item.RevisionNo = FinancialReportingDataReader.GetInt32(dr, "RevisionNo");
            item.PeriodStart = FinancialReportingDataReader.GetString(dr, "PeriodStart");
            item.PeriodEnd = FinancialReportingDataReader.GetString(dr, "PeriodEnd");
            // A snapshot may have no comparative run, so the comparative run ID is nullable. The
            // comparative year and revision below are only assigned when their columns are not
            // NULL.
            item.ComparativeRunID = FinancialReportingDataReader.GetNullableGuid(dr, "ComparativeRunID");
            // When the column is NULL, ComparativeFinancialYear keeps the model's default;
            // ComparativeRevisionNo is handled the same way below.
            if (dr["ComparativeFinancialYear"] != DBNull.Value)
            {
                item.ComparativeFinancialYear = Convert.ToInt32(dr["ComparativeFinancialYear"]);
            }
            if (dr["ComparativeRevisionNo"] != DBNull.Value)
            {
                item.ComparativeRevisionNo = Convert.ToInt32(dr["ComparativeRevisionNo"]);
            }
            // The comparative period dates are read as strings through the shared helper, like
            // PeriodStart and PeriodEnd above. No date parsing or check that the start is before
            // the end is done here.
            item.ComparativePeriodStart = FinancialReportingDataReader.GetString(dr, "ComparativePeriodStart");
            item.ComparativePeriodEnd = FinancialReportingDataReader.GetString(dr, "ComparativePeriodEnd");
            item.ProfileNameFa = FinancialReportingDataReader.GetString(dr, "ProfileNameFa");
            return item;
        }
    }
}
