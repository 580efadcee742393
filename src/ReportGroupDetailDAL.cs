/*
 * Reads and writes the detail rows of a report group. Each row links a group to an account and up
 * to three sub-detail ids, with a DebitKind and four flag columns. Reads go through
 * View_ReportGroupDetail, which adds account and sub-detail names and codes.
 * ConvertDataRowToObject maps each view row into a model. Writes and deletes go straight to the
 * ReportGroupDetail table. Like ReportGroupDAL, every method is static, gets its command from
 * DpaConnectionManager.ConfigureCommand and calls CloseConnection when done.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;
using DPA.CommonLibrary.CommonLibraryComponent;

#endregion

namespace CaldaNia
{
    /// <summary>
    /// Static-only data access class for ReportGroupDetail rows; the private constructor keeps it
    /// from being instantiated.
    /// </summary>
    public sealed class ReportGroupDetailDAL
    {
        #region Private Constructor
        private ReportGroupDetailDAL()
        {
        }
        #endregion

        #region  Private Method
        /// <summary>
        /// Maps one view row into a model. Every id, the DebitKind and each flag is set only when
        /// its column is not DBNull, so a missing value leaves the model's default in place.
        /// </summary>
        private static ReportGroupDetailModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var reportGroupDetail = new ReportGroupDetailModel();
            if (iDataReader["ReportGroupDetailID"] != DBNull.Value)
                reportGroupDetail.ReportGroupDetailID = int.Parse(iDataReader["ReportGroupDetailID"].ToString());
            if (iDataReader["GReportGroupDetailID"] != DBNull.Value)
                reportGroupDetail.GReportGroupDetailID = new Guid(iDataReader["GReportGroupDetailID"].ToString());
            if (iDataReader["GReportGroupID"] != DBNull.Value)
                reportGroupDetail.GReportGroupID = new Guid(iDataReader["GReportGroupID"].ToString());
            if (iDataReader["GAccID"] != DBNull.Value)
                reportGroupDetail.GAccID = new Guid(iDataReader["GAccID"].ToString());
            // Name and code columns are read without a null check; a DBNull value turns into an
            // empty string through ToString.
            reportGroupDetail.AccName = iDataReader["AccName"].ToString();
            reportGroupDetail.AccCode = iDataReader["AccCode"].ToString();
            if (iDataReader["GSubDetailID"] != DBNull.Value)
                reportGroupDetail.GSubDetailID = new Guid(iDataReader["GSubDetailID"].ToString());
            reportGroupDetail.SubDetailName = iDataReader["SubDetailName"].ToString();
            reportGroupDetail.SubDetailCode = iDataReader["SubDetailCode"].ToString();
            if (iDataReader["GSubDetailID5"] != DBNull.Value)
                reportGroupDetail.GSubDetailID5 = new Guid(iDataReader["GSubDetailID5"].ToString());
            reportGroupDetail.SubDetailName5 = iDataReader["SubDetailName5"].ToString();
            reportGroupDetail.SubDetailCode5 = iDataReader["SubDetailCode5"].ToString();
            if (iDataReader["GSubDetailID6"] != DBNull.Value)
                reportGroupDetail.GSubDetailID6 = new Guid(iDataReader["GSubDetailID6"].ToString());
            reportGroupDetail.SubDetailName6 = iDataReader["SubDetailName6"].ToString();
            reportGroupDetail.SubDetailCode6 = iDataReader["SubDetailCode6"].ToString();
            // DebitKind is parsed as a byte, so a stored value outside 0 to 255 throws here.
            if (iDataReader["DebitKind"] != DBNull.Value)
                reportGroupDetail.DebitKind = byte.Parse(iDataReader["DebitKind"].ToString());

	        // The four flags are parsed from the text of each column value with bool.Parse. They
	        // are the same columns that ReportGroupDAL.SelectReport copies into
	        // ReportGroupDetailForReport.
	        if (iDataReader["FDebit"] != DBNull.Value)
		        reportGroupDetail.FDebit = bool.Parse(iDataReader["FDebit"].ToString());
	        if (iDataReader["FCredit"] != DBNull.Value)
		        reportGroupDetail.FCredit = bool.Parse(iDataReader["FCredit"].ToString());
	        if (iDataReader["PDebit"] != DBNull.Value)
		        reportGroupDetail.PDebit = bool.Parse(iDataReader["PDebit"].ToString());
	        if (iDataReader["PCredit"] != DBNull.Value)
		        reportGroupDetail.PCredit = bool.Parse(iDataReader["PCredit"].ToString());

	        return reportGroupDetail;
        }
        #endregion

        #region #01 -> OK -> public static Guid Insert(...)

        /// <summary>
        /// Adds one detail row under the given group and returns its new key, made by newid() in
        /// the batch. Every field except the group key comes from the model, including GCompanyID.
        /// </summary>
        public static Guid Insert(Guid GreportGroupID, ReportGroupDetailModel ReportGroupDetail, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            var strSql = @"DECLARE @GReportGroupDetailID uniqueidentifier
SET @GReportGroupDetailID = newid()
INSERT INTO [ReportGroupDetail] ([GReportGroupDetailID], [GReportGroupID], [GAccID], [GSubDetailID], [GSubDetailID5], [GSubDetailID6], [DebitKind], [GCompanyID], [FDebit], [FCredit], [PDebit], [PCredit]) 
    VALUES (@GReportGroupDetailID, @GReportGroupID, @GAccID, @GSubDetailID, @GSubDetailID5, @GSubDetailID6, @DebitKind, @GCompanyID, @FDebit, @FCredit, @PDebit, @PCredit) 
SELECT @GReportGroupDetailID AS GReportGroupDetailID";

            var sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = strSql;
            sqlCmd.Parameters.AddWithValue("@GReportGroupID", GreportGroupID);
            sqlCmd.Parameters.AddWithValue("@GAccID", ReportGroupDetail.GAccID);
            sqlCmd.Parameters.AddWithValue("@GSubDetailID", ReportGroupDetail.GSubDetailID);
            sqlCmd.Parameters.AddWithValue("@GSubDetailID5", ReportGroupDetail.GSubDetailID5);
            sqlCmd.Parameters.AddWithValue("@GSubDetailID6", ReportGroupDetail.GSubDetailID6);
            sqlCmd.Parameters.AddWithValue("@DebitKind", ReportGroupDetail.DebitKind);
            sqlCmd.Parameters.AddWithValue("@GCompanyID", ReportGroupDetail.GCompanyID);
            sqlCmd.Parameters.AddWithValue("@FDebit", ReportGroupDetail.FDebit);
            sqlCmd.Parameters.AddWithValue("@FCredit", ReportGroupDetail.FCredit);
            sqlCmd.Parameters.AddWithValue("@PDebit", ReportGroupDetail.PDebit);
            sqlCmd.Parameters.AddWithValue("@PCredit", ReportGroupDetail.PCredit);

            // ExecuteScalar returns the value of the batch's final SELECT, which is the new
            // GReportGroupDetailID.
            var gReportGroupDetailID = new Guid(sqlCmd.ExecuteScalar().ToString());

            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return gReportGroupDetailID;
        }
        #endregion

        #region #02 -> OK -> public static void Delete(...)

        /// <summary>
        /// Removes a single detail row by its own key.
        /// </summary>
        public static void Delete(Guid GreportGroupDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            var sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = @"Delete From ReportGroupDetail Where GReportGroupDetailID = @GReportGroupDetailID";
            sqlCmd.Parameters.AddWithValue("@GReportGroupDetailID", GreportGroupDetailID);

            sqlCmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }
        #endregion

        #region #03 -> OK -> public static List<ReportGroupDetailModel> SelectByReportGroupID(...)

        /// <summary>
        /// Returns a group's detail rows that have the given DebitKind. The extra constant Debit
        /// and Credit columns are both 0 for every row.
        /// </summary>
        public static List<ReportGroupDetailModel> SelectByReportGroupID(Guid GreportGroupID, int debitKind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            var sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = @"SELECT v.*, 0 as Debit, 0 as Credit FROM [View_ReportGroupDetail] AS v Where GReportGroupID = @GReportGroupID and DebitKind = @DebitKind";

            sqlCmd.Parameters.AddWithValue("@GReportGroupID", GreportGroupID);
            sqlCmd.Parameters.AddWithValue("@DebitKind", debitKind);

            var reportGroupDetailCollection = new List<ReportGroupDetailModel>();
            // The using block disposes the reader before CloseConnection runs.
            using (var iDataReader = sqlCmd.ExecuteReader())
                while (iDataReader.Read())
                    reportGroupDetailCollection.Add(ConvertDataRowToObject(iDataReader));
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return reportGroupDetailCollection;
        }
        #endregion

        #region #04 -> OK -> public static List<ReportGroupDetailModel> SelectByReportGroupID(...)

        /// <summary>
        /// Overload without DebitKind: returns all of the group's detail rows, and an empty list
        /// when it has none.
        /// </summary>
        public static List<ReportGroupDetailModel> SelectByReportGroupID(Guid GreportGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            var sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCmd.CommandText = @"SELECT * From View_ReportGroupDetail WHERE (GReportGroupID = @GReportGroupID)";
            sqlCmd.Parameters.AddWithValue("@GReportGroupID", GreportGroupID);

            var reportGroupDetailCollection = new List<ReportGroupDetailModel>();
            using (var iDataReader = sqlCmd.ExecuteReader())
                while (iDataReader.Read())
                    reportGroupDetailCollection.Add(ConvertDataRowToObject(iDataReader));
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return reportGroupDetailCollection;
        }
        #endregion

        #region #05 -> OK -> public static void DeleteByReportGroupID(...)

        /// <summary>
        /// Removes every detail row of a group at once, the counterpart to ReportGroupDAL.Delete,
        /// which removes only the header row.
        /// </summary>
        public static void DeleteByReportGroupID(Guid GreportGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            var sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCmd.CommandText = @"DELETE ReportGroupDetail WHERE GReportGroupID = @GReportGroupID";
            sqlCmd.Parameters.AddWithValue("@GReportGroupID", GreportGroupID);

            sqlCmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }
        #endregion
    }
}
