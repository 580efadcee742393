/*
 * Reads equity-change data from two stored procedures and maps each result row onto a model
 * object. Both static methods follow the same path. Each gets a command from
 * DpaConnectionManager.ConfigureCommand using the optional connection, transaction and database
 * name, then sets the procedure name and its parameters. It then reads every row through
 * FinancialReportingDataReader helpers into a new list. SelectTrace takes the run ID and row
 * taxonomy line ID that appear on SelectMatrix rows, so a matrix row can be expanded into its
 * trace rows. No state is kept between calls.
 */
using JalnovoAccModel.FinancialReporting;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace CaldaNia.FinancialReporting
{
    public sealed class FinancialReportingEquityChangesDAL
    {
        /// <summary>
        /// The private constructor blocks instances, since every member is static.
        /// </summary>
        private FinancialReportingEquityChangesDAL()
        {
        }

        public static List<FinancialEquityChangeRowModel> SelectMatrix(
            Guid reportingRunID,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            // The caller's connection and transaction are passed straight through, so a caller can
            // run this read inside its own unit of work; with the null and empty defaults, the
            // choice is left to ConfigureCommand.
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = "dbo.usp_FR_SOCE_SelectMatrix";

            // The parameter is typed as UniqueIdentifier so the Guid is sent without conversion.
            command.Parameters.Add("@ReportingRunID", SqlDbType.UniqueIdentifier).Value = reportingRunID;

            // If the procedure returns no rows, the method returns this empty list, not null.
            List<FinancialEquityChangeRowModel> models = new List<FinancialEquityChangeRowModel>();

            // The using block disposes the reader even when a column read throws partway through a
            // row.
            using (IDataReader rdr = command.ExecuteReader())
            {
                while (rdr.Read())
                {
                    FinancialEquityChangeRowModel model = new FinancialEquityChangeRowModel();

                    // Columns are looked up by name, so their order in the result set does not
                    // matter, but each name must be present in the procedure's output; how NULLs
                    // are handled is up to FinancialReportingDataReader.
                    model.ReportingRunID = FinancialReportingDataReader.GetGuid(rdr, "ReportingRunID");
                    model.FinancialYear = FinancialReportingDataReader.GetInt32(rdr, "FinancialYear");
                    model.RevisionNo = FinancialReportingDataReader.GetInt32(rdr, "RevisionNo");
                    model.RowTaxonomyLineID = FinancialReportingDataReader.GetGuid(rdr, "RowTaxonomyLineID");
                    model.RowCode = FinancialReportingDataReader.GetString(rdr, "RowCode");
                    model.RowTitleFa = FinancialReportingDataReader.GetString(rdr, "RowTitleFa");
                    model.DisplayOrder = FinancialReportingDataReader.GetInt32(rdr, "DisplayOrder");

                    // These eleven amounts are taken as returned, and Total is not recomputed or
                    // checked here against the ten column amounts.
                    model.Capital = FinancialReportingDataReader.GetDecimal(rdr, "Capital");
                    model.SharePremium = FinancialReportingDataReader.GetDecimal(rdr, "SharePremium");
                    model.Treasury = FinancialReportingDataReader.GetDecimal(rdr, "Treasury");
                    model.LegalReserve = FinancialReportingDataReader.GetDecimal(rdr, "LegalReserve");
                    model.OtherReserve = FinancialReportingDataReader.GetDecimal(rdr, "OtherReserve");
                    model.Revaluation = FinancialReportingDataReader.GetDecimal(rdr, "Revaluation");
                    model.FxReserve = FinancialReportingDataReader.GetDecimal(rdr, "FxReserve");
                    model.OciReserve = FinancialReportingDataReader.GetDecimal(rdr, "OciReserve");
                    model.RetainedEarnings = FinancialReportingDataReader.GetDecimal(rdr, "RetainedEarnings");
                    model.OtherEquity = FinancialReportingDataReader.GetDecimal(rdr, "OtherEquity");
                    model.Total = FinancialReportingDataReader.GetDecimal(rdr, "Total");

                    models.Add(model);
                }
            }

            return models;
        }

        public static List<FinancialEquityChangeTraceModel> SelectTrace(
            Guid reportingRunID,
            Guid rowTaxonomyLineID,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            // Command setup matches SelectMatrix; only the procedure name and parameter list
            // differ.
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = "dbo.usp_FR_SOCE_SelectTrace";

            command.Parameters.Add("@ReportingRunID", SqlDbType.UniqueIdentifier).Value = reportingRunID;
            // Together with the run ID, this narrows the result to the trace rows of a single
            // matrix row.
            command.Parameters.Add("@RowTaxonomyLineID", SqlDbType.UniqueIdentifier).Value = rowTaxonomyLineID;

            List<FinancialEquityChangeTraceModel> models = new List<FinancialEquityChangeTraceModel>();

            using (IDataReader rdr = command.ExecuteReader())
            {
                while (rdr.Read())
                {
                    FinancialEquityChangeTraceModel model = new FinancialEquityChangeTraceModel();

                    // The getter must match each column's type: this ID is read as a 64-bit
                    // integer and TraceTypeCode as a single byte.
                    model.EquityChangeTraceID = FinancialReportingDataReader.GetInt64(rdr, "EquityChangeTraceID");
                    model.ReportingRunID = FinancialReportingDataReader.GetGuid(rdr, "ReportingRunID");
                    model.RowTaxonomyLineID = FinancialReportingDataReader.GetGuid(rdr, "RowTaxonomyLineID");
                    model.ColumnCode = FinancialReportingDataReader.GetString(rdr, "ColumnCode");
                    model.ColumnTitleFa = FinancialReportingDataReader.GetString(rdr, "ColumnTitleFa");
                    model.TraceTypeCode = FinancialReportingDataReader.GetByte(rdr, "TraceTypeCode");
                    model.TraceTypeTitleFa = FinancialReportingDataReader.GetString(rdr, "TraceTypeTitleFa");
                    model.SanadNo = FinancialReportingDataReader.GetString(rdr, "SanadNo");
                    // The date is carried as text rather than as a DateTime, so any formatting
                    // comes from the procedure.
                    model.SanadDate = FinancialReportingDataReader.GetString(rdr, "SanadDate");
                    model.AccCode = FinancialReportingDataReader.GetString(rdr, "AccCode");
                    model.AccName = FinancialReportingDataReader.GetString(rdr, "AccName");
                    model.ArticleDescription = FinancialReportingDataReader.GetString(rdr, "ArticleDescription");
                    model.SourceLineCode = FinancialReportingDataReader.GetString(rdr, "SourceLineCode");
                    model.SourceLineTitleFa = FinancialReportingDataReader.GetString(rdr, "SourceLineTitleFa");
                    model.Amount = FinancialReportingDataReader.GetDecimal(rdr, "Amount");
                    model.TraceDescription = FinancialReportingDataReader.GetString(rdr, "TraceDescription");

                    models.Add(model);
                }
            }

            // The list keeps the row order the procedure returned, because nothing here sorts it.
            return models;
        }
    }
}
