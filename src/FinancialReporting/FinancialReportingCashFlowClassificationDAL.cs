/*
 * Reads and changes cash-flow classification data for a financial year by calling one stored
 * procedure per operation. Each command is built by DpaConnectionManager.ConfigureCommand from the
 * caller's optional connection, transaction and database name. A classification set is looked up
 * with SelectCurrentSet or created with CreateDraft, and both map the returned row through
 * ReadSet. The set's id is then the key the other methods take to list target lines, list
 * candidate accounts, save or delete one classification, validate and activate. Each result row is
 * mapped column by column through FinancialReportingDataReader into a model object, and no state
 * is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel.FinancialReporting;

namespace CaldaNia.FinancialReporting
{
    public sealed class FinancialReportingCashFlowClassificationDAL
    {
        /// <summary>
        /// The class holds only static members, and the private constructor keeps it from being
        /// instantiated.
        /// </summary>
        private FinancialReportingCashFlowClassificationDAL() { }

        /// <summary>
        /// Returns the set mapped from the first row the procedure yields for the year, or null
        /// when it yields no rows; any further rows are ignored. Callers must handle null here,
        /// unlike with CreateDraft.
        /// </summary>
        public static FinancialCashFlowClassificationSetModel SelectCurrentSet(int financialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_CashFlowClass_SelectCurrent";
            cmd.Parameters.Add("@FinancialYear", SqlDbType.Int).Value = financialYear;

            // The using block disposes the reader even on the early return from inside it.
            using (IDataReader dr = cmd.ExecuteReader())
            {
                if (dr.Read())
                    return ReadSet(dr);
            }

            return null;
        }

        /// <summary>
        /// Returns the set the procedure yields after it is asked for a draft for the year, mapped
        /// by ReadSet. A result with no row is treated as a failure and raises
        /// InvalidOperationException, so a returned value is never null.
        /// </summary>
        public static FinancialCashFlowClassificationSetModel CreateDraft(int financialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_CashFlowClass_CreateDraft";
            cmd.Parameters.Add("@FinancialYear", SqlDbType.Int).Value = financialYear;

            using (IDataReader dr = cmd.ExecuteReader())
            {
                if (dr.Read())
                    return ReadSet(dr);
            }

            throw new InvalidOperationException("Cash-flow classification draft was not returned.");
        }

        /// <summary>
        /// Lists the target lines of one set, one model per row, in the order the procedure returns
        /// them. A set with no rows gives an empty list, never null. DisplayOrder is copied as read
        /// and is not used for sorting here.
        /// </summary>
        public static List<FinancialCashFlowTargetLineModel> SelectTargets(Guid setID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_CashFlowClass_SelectTargets";
            cmd.Parameters.Add("@CashFlowClassificationSetID", SqlDbType.UniqueIdentifier).Value = setID;

            List<FinancialCashFlowTargetLineModel> rows = new List<FinancialCashFlowTargetLineModel>();

            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    FinancialCashFlowTargetLineModel row = new FinancialCashFlowTargetLineModel();
                    row.TaxonomyLineID = FinancialReportingDataReader.GetGuid(dr, "TaxonomyLineID");
                    row.LineCode = FinancialReportingDataReader.GetString(dr, "LineCode");
                    row.TitleFa = FinancialReportingDataReader.GetString(dr, "TitleFa");
                    row.DisplayOrder = FinancialReportingDataReader.GetInt32(dr, "DisplayOrder");

                    rows.Add(row);
                }
            }

            return rows;
        }

        /// <summary>
        /// Lists candidate rows for a year and set, each carrying account and direction, a
        /// counterpart line, allocation and document counts, and net and absolute amounts. It also
        /// carries the current target line and reason.
        /// </summary>
        public static List<FinancialCashFlowAccountCandidateModel> SelectCandidates(int financialYear, Guid setID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_CashFlowClass_SelectCandidates";
            cmd.Parameters.Add("@FinancialYear", SqlDbType.Int).Value = financialYear;
            cmd.Parameters.Add("@CashFlowClassificationSetID", SqlDbType.UniqueIdentifier).Value = setID;

            List<FinancialCashFlowAccountCandidateModel> rows = new List<FinancialCashFlowAccountCandidateModel>();

            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    FinancialCashFlowAccountCandidateModel row = new FinancialCashFlowAccountCandidateModel();

                    row.ReportingRunID = FinancialReportingDataReader.GetGuid(dr, "ReportingRunID");
                    row.GAccID = FinancialReportingDataReader.GetGuid(dr, "GAccID");
                    row.AccCode = FinancialReportingDataReader.GetString(dr, "AccCode");
                    row.AccName = FinancialReportingDataReader.GetString(dr, "AccName");
                    row.DirectionCode = FinancialReportingDataReader.GetByte(dr, "DirectionCode");
                    row.DirectionTitle = FinancialReportingDataReader.GetString(dr, "DirectionTitle");
                    // The counterpart, classification and current-target ids are read as nullable
                    // Guids, so a NULL in those columns yields null on the model instead of
                    // failing.
                    row.CounterpartTaxonomyLineID = FinancialReportingDataReader.GetNullableGuid(dr, "CounterpartTaxonomyLineID");
                    row.CounterpartLineCode = FinancialReportingDataReader.GetString(dr, "CounterpartLineCode");
                    row.CounterpartLineTitle = FinancialReportingDataReader.GetString(dr, "CounterpartLineTitle");
                    row.AllocationCount = FinancialReportingDataReader.GetInt64(dr, "AllocationCount");
                    row.DocumentCount = FinancialReportingDataReader.GetInt32(dr, "DocumentCount");
                    row.NetAmount = FinancialReportingDataReader.GetDecimal(dr, "NetAmount");
                    row.AbsoluteAmount = FinancialReportingDataReader.GetDecimal(dr, "AbsoluteAmount");
                    row.CashFlowAccountClassificationID = FinancialReportingDataReader.GetNullableGuid(dr, "CashFlowAccountClassificationID");
                    row.CurrentTargetTaxonomyLineID = FinancialReportingDataReader.GetNullableGuid(dr, "CurrentTargetTaxonomyLineID");
                    row.CurrentTargetLineCode = FinancialReportingDataReader.GetString(dr, "CurrentTargetLineCode");
                    row.CurrentTargetLineTitle = FinancialReportingDataReader.GetString(dr, "CurrentTargetLineTitle");
                    row.CurrentReason = FinancialReportingDataReader.GetString(dr, "CurrentReason");

                    rows.Add(row);
                }
            }

            return rows;
        }

        /// <summary>
        /// Takes the same set, account and direction values as DeleteClassification, plus the
        /// target line and an optional reason.
        /// </summary>
        public static void SaveClassification(
            Guid setID,
            Guid gAccID,
            byte directionCode,
            Guid targetTaxonomyLineID,
            string reason,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_CashFlowClass_Save";
            cmd.Parameters.Add("@CashFlowClassificationSetID", SqlDbType.UniqueIdentifier).Value = setID;
            cmd.Parameters.Add("@GAccID", SqlDbType.UniqueIdentifier).Value = gAccID;
            cmd.Parameters.Add("@DirectionCode", SqlDbType.TinyInt).Value = directionCode;
            cmd.Parameters.Add("@TargetTaxonomyLineID", SqlDbType.UniqueIdentifier).Value = targetTaxonomyLineID;
            // A null, empty or whitespace-only reason is sent as DBNull rather than as text. Any
            // other reason is trimmed first, so "  late invoice " is sent as "late invoice". The
            // parameter is declared as NVarChar with a length of 500.
            cmd.Parameters.Add("@Reason", SqlDbType.NVarChar, 500).Value = string.IsNullOrWhiteSpace(reason) ? (object)DBNull.Value : reason.Trim();

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// The affected-row count from ExecuteNonQuery is discarded, so a key with no match raises
        /// no error here.
        /// </summary>
        public static void DeleteClassification(Guid setID, Guid gAccID, byte directionCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_CashFlowClass_Delete";
            cmd.Parameters.Add("@CashFlowClassificationSetID", SqlDbType.UniqueIdentifier).Value = setID;
            cmd.Parameters.Add("@GAccID", SqlDbType.UniqueIdentifier).Value = gAccID;
            cmd.Parameters.Add("@DirectionCode", SqlDbType.TinyInt).Value = directionCode;

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Returns the three counts and the CanActivate flag from the first row. If the procedure
        /// yields no row, a newly constructed model with the model's own defaults is returned
        /// instead of null, so callers can read it without a null check.
        /// </summary>
        public static FinancialCashFlowClassificationValidationModel Validate(int financialYear, Guid setID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_CashFlowClass_Validate";
            cmd.Parameters.Add("@FinancialYear", SqlDbType.Int).Value = financialYear;
            cmd.Parameters.Add("@CashFlowClassificationSetID", SqlDbType.UniqueIdentifier).Value = setID;

            using (IDataReader dr = cmd.ExecuteReader())
            {
                if (dr.Read())
                {
                    FinancialCashFlowClassificationValidationModel model = new FinancialCashFlowClassificationValidationModel();
                    model.TotalCandidateCount = FinancialReportingDataReader.GetInt32(dr, "TotalCandidateCount");
                    model.ResolvedCandidateCount = FinancialReportingDataReader.GetInt32(dr, "ResolvedCandidateCount");
                    model.UnresolvedCandidateCount = FinancialReportingDataReader.GetInt32(dr, "UnresolvedCandidateCount");
                    model.CanActivate = FinancialReportingDataReader.GetBoolean(dr, "CanActivate");
                    return model;
                }
            }

            return new FinancialCashFlowClassificationValidationModel();
        }

        /// <summary>
        /// Nothing here checks Validate's CanActivate before running the activation procedure, so
        /// that check is left to the caller or the procedure.
        /// </summary>
        public static void Activate(int financialYear, Guid setID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "dbo.usp_FR_CashFlowClass_Activate";
            cmd.Parameters.Add("@FinancialYear", SqlDbType.Int).Value = financialYear;
            cmd.Parameters.Add("@CashFlowClassificationSetID", SqlDbType.UniqueIdentifier).Value = setID;

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Maps the current row of a set result into a model. SelectCurrentSet and CreateDraft both
        /// use it, so both procedures must return these column names.
        /// </summary>
        private static FinancialCashFlowClassificationSetModel ReadSet(IDataRecord dr)
        {
            FinancialCashFlowClassificationSetModel model = new FinancialCashFlowClassificationSetModel();

            model.CashFlowClassificationSetID = FinancialReportingDataReader.GetGuid(dr, "CashFlowClassificationSetID");
            model.FinancialYear = FinancialReportingDataReader.GetInt32(dr, "FinancialYear");
            model.TaxonomyVersionID = FinancialReportingDataReader.GetGuid(dr, "TaxonomyVersionID");
            model.BasedOnCashFlowClassificationSetID = FinancialReportingDataReader.GetNullableGuid(dr, "BasedOnCashFlowClassificationSetID");
            model.VersionNo = FinancialReportingDataReader.GetInt32(dr, "VersionNo");
            model.SetNameFa = FinancialReportingDataReader.GetString(dr, "SetNameFa");
            model.StatusCode = FinancialReportingDataReader.GetByte(dr, "StatusCode");
            model.IsLocked = FinancialReportingDataReader.GetBoolean(dr, "IsLocked");
            model.Description = FinancialReportingDataReader.GetString(dr, "Description");

            // CreatedAt is assigned only when the column is not NULL, otherwise the model keeps
            // its default. ActivatedAt and UpdatedAt become null for NULL columns, and
            // Convert.ToDateTime turns any other value into a DateTime.
            object createdAt = dr["CreatedAt"];
            if (createdAt != DBNull.Value)
                model.CreatedAt = Convert.ToDateTime(createdAt);

            object activatedAt = dr["ActivatedAt"];
            model.ActivatedAt = activatedAt == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(activatedAt);

            object updatedAt = dr["UpdatedAt"];
            model.UpdatedAt = updatedAt == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(updatedAt);

            return model;
        }
    }
}
