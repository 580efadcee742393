/*
 * Reads and writes report groups: header rows in ReportGroup, each joined to its type name in
 * ReportGroupType. It also stages a group's detail rows for a reporting run. Every method is
 * static and takes an optional connection, transaction and database name, which it hands to
 * DpaConnectionManager.ConfigureCommand to get a ready command. Each method runs its SQL and then
 * calls CloseConnection on the command's connection. Any reader it opened is closed first.
 * SelectReport is the only method that runs several statements in a set order on one command.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;
using DPA.CommonLibrary.CommonLibraryComponent;
using UserAccessModel;

#endregion

namespace CaldaNia
{
    /// <summary>
    /// Static-only data access class for ReportGroup and ReportGroupType rows; the private
    /// constructor below keeps it from being instantiated.
    /// </summary>
    public sealed class ReportGroupDAL
    {
        #region Private Constructor
        private ReportGroupDAL()
        {
        }
        #endregion

        #region Private Method
        /// <summary>
        /// Builds a model from the current reader row, which Select and SelectAll both produce with
        /// the same column list. ReportGroupID, GReportGroupID and ReportGroupType are parsed from
        /// their text form, so a null in any of them throws here.
        /// </summary>
        private static ReportGroupModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var reportGroup = new ReportGroupModel
            {
                ReportGroupID = int.Parse(iDataReader["ReportGroupID"].ToString()),
                GReportGroupID = new Guid(iDataReader["GReportGroupID"].ToString()),
                ReportGroupNo = iDataReader["ReportGroupNo"].ToString(),
                ReportGroupName = iDataReader["ReportGroupName"].ToString(),
                ReportGroupType = int.Parse(iDataReader["ReportGroupType"].ToString()),
                ReportGroupTypeName = iDataReader["ReportGroupTypeName"].ToString()
            };
            // GCompanyID is the one column allowed to be null; when it is, the model keeps its
            // default value.
            if (iDataReader["GCompanyID"] != DBNull.Value)
                reportGroup.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            return reportGroup;
        }
        #endregion

        #region #01 -> OK -> public static DataSet SelectReport(...)

        /// <summary>
        /// Stages detail rows for one reporting run and returns the stored procedure's result.
        /// GuCode keys this run's rows in ReportGroupDetailForReport, so runs with different codes
        /// keep separate rows.
        /// </summary>
        public static DataSet SelectReport(List<ReportGroupModel> LstReportGroup, int FinancialYear, string FromDate, string ToDate, Guid GuCode, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, String databaseName = "")
        {
	        var sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, databaseName);
	        // Clears rows left under this GuCode so that repeating a run with the same code does
	        // not copy the same details twice.
	        sqlCmd.CommandText = "DELETE FROM [dbo].[ReportGroupDetailForReport] WHERE GuCode = @GuCode";
	        sqlCmd.Parameters.AddWithValue("@GuCode", GuCode);
	        sqlCmd.ExecuteNonQuery();

	        // Builds the IN list for the insert below, adding a comma before each id. With two
	        // groups A and B the string becomes ", 'A', 'B'", and Substring(1) trims it to " 'A',
	        // 'B'".
	        String lstGReportGroupID = "";
	        foreach (var rep in LstReportGroup)
	        {
		        lstGReportGroupID = lstGReportGroupID + ", '" + rep.GReportGroupID + "'";
	        }

	        // Copies every detail row of the chosen groups under this GuCode, keeping their
	        // account, sub-detail and four flag columns. LstReportGroup must hold at least one
	        // group: with none the string stays empty and Substring(1) throws before this runs.
	        sqlCmd.CommandText = @"INSERT INTO [dbo].[ReportGroupDetailForReport] ([GReportGroupID], [GuCode], [GAccID], [GSubDetailID], [GSubDetailID5], [GSubDetailID6], [FDebit], [FCredit], [PDebit], [PCredit]) 
SELECT [GReportGroupID], @GuCode, [GAccID], [GSubDetailID], [GSubDetailID5], [GSubDetailID6], [FDebit], [FCredit], [PDebit], [PCredit]
From [dbo].[ReportGroupDetail] 
WHERE GReportGroupID IN (" + lstGReportGroupID.Substring(1) + ")";
	        // The command is reused, so @GuCode is cleared and added again rather than being
	        // declared twice.
	        sqlCmd.Parameters.Clear();
	        sqlCmd.Parameters.AddWithValue("@GuCode", GuCode);
	        sqlCmd.ExecuteNonQuery();


			// Switches the same command to the stored procedure, which reads the rows just staged
			// under @GuCode together with the year and date range. FromDate and ToDate are passed
			// as the given strings.
			sqlCmd.CommandText = "usp_ReportGroupDetailResult";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.Clear();
            sqlCmd.Parameters.AddWithValue("@GuCode", GuCode);
            sqlCmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlCmd.Parameters.AddWithValue("@FromDate", FromDate);
            sqlCmd.Parameters.AddWithValue("@ToDate", ToDate);

            // ExecuteDataset returns every result set the procedure produces.
            var dataSet = DpaConnectionManager.ExecuteDataset(sqlCmd);
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, null);
            return dataSet;
        }

        #endregion

        #region #02 -> OK -> public static Guid Insert

        /// <summary>
        /// Adds a report group and returns its new key. The key is made by newid() inside the batch
        /// rather than in C#, and the batch's final SELECT sends it back.
        /// </summary>
        public static Guid Insert(string reportGroupNo, string reportGroupName,
            int reportGroupType, Guid gCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            var strSql = @"Declare @GReportGroupID uniqueidentifier
                                Set @GReportGroupID = newid()
                                INSERT INTO [ReportGroup] (GReportGroupID, [ReportGroupNo], [ReportGroupName], [ReportGroupType], [GCompanyID]) 
                                VALUES (@GReportGroupID, @ReportGroupNo, @ReportGroupName, @ReportGroupType, @GCompanyID)
                                SELECT @GReportGroupID AS GReportGroupID";

            var sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = strSql;
            sqlCmd.Parameters.AddWithValue("@ReportGroupNo", reportGroupNo);
            sqlCmd.Parameters.AddWithValue("@ReportGroupName", reportGroupName);
            sqlCmd.Parameters.AddWithValue("@ReportGroupType", reportGroupType);
            sqlCmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);

            // ExecuteScalar reads the first column of the first row, which is the SELECT of
            // @GReportGroupID at the end of the batch.
            var gReportGroupID = new Guid(sqlCmd.ExecuteScalar().ToString());

            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return gReportGroupID;
        }

        #endregion

        #region #03 -> OK -> public static ReportGroupModel Select

        /// <summary>
        /// Loads one group by its key, or returns null when no row matches. The INNER JOIN also
        /// drops a group whose ReportGroupType has no matching ReportGroupTypeCode, so that case
        /// returns null too.
        /// </summary>
        public static ReportGroupModel Select(Guid GreportGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            var sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = @"SELECT Rg.ReportGroupID, Rg.ReportGroupNo, Rg.ReportGroupName, Rg.ReportGroupType, Rg.GReportGroupID, Rg.GCompanyID, Rgt.ReportGroupTypeName
FROM dbo.ReportGroup AS Rg INNER JOIN dbo.ReportGroupType AS Rgt ON Rg.ReportGroupType = Rgt.ReportGroupTypeCode
WHERE GReportGroupID = @GReportGroupID";
            sqlCmd.Parameters.AddWithValue("@GReportGroupID", GreportGroupID);

            var iDataReader = sqlCmd.ExecuteReader();
            ReportGroupModel reportGroup = null;
            if (iDataReader.Read())
                reportGroup = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return reportGroup;
        }

        #endregion

        #region #04 -> OK -> public static List<ReportGroupModel> SelectAll

        /// <summary>
        /// Returns all groups that have a matching type row, in whatever order the server yields
        /// them. When there are none the result is an empty list, not null.
        /// </summary>
        public static List<ReportGroupModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            var sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = @"SELECT Rg.ReportGroupID, Rg.ReportGroupNo, Rg.ReportGroupName, Rg.ReportGroupType, Rg.GReportGroupID, Rg.GCompanyID, Rgt.ReportGroupTypeName
FROM dbo.ReportGroup AS Rg INNER JOIN dbo.ReportGroupType AS Rgt ON Rg.ReportGroupType = Rgt.ReportGroupTypeCode";

            var iDataReader = sqlCmd.ExecuteReader();
            var reportGroupCollection = new List<ReportGroupModel>();
            while (iDataReader.Read())
                reportGroupCollection.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return reportGroupCollection;
        }
        #endregion

        #region #05 -> OK -> public static void Update

        /// <summary>
        /// Rewrites the number, name and type of one group. GCompanyID is not touched, and a key
        /// with no row updates nothing without raising an error.
        /// </summary>
        public static void Update(Guid GreportGroupID, string reportGroupNo, string reportGroupName,
           int reportGroupType, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            var strSql = @"UPDATE [ReportGroup] SET
	                                [ReportGroupNo] = @ReportGroupNo,
	                                [ReportGroupName] = @ReportGroupName,
	                                [ReportGroupType] = @ReportGroupType
                                WHERE
	                                [GReportGroupID] = @GReportGroupID";

            var sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = strSql;
            sqlCmd.Parameters.AddWithValue("@GReportGroupID", GreportGroupID);
            sqlCmd.Parameters.AddWithValue("@ReportGroupNo", reportGroupNo);
            sqlCmd.Parameters.AddWithValue("@ReportGroupName", reportGroupName);
            sqlCmd.Parameters.AddWithValue("@ReportGroupType", reportGroupType);

            sqlCmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }
        #endregion

        #region #06 -> OK -> public static void Delete

        /// <summary>
        /// Removes only the ReportGroup row. Its detail rows are removed separately through
        /// ReportGroupDetailDAL.DeleteByReportGroupID.
        /// </summary>
        public static void Delete(Guid GreportGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            var strSql = @"Delete From [ReportGroup] WHERE [GReportGroupID] = @GReportGroupID";

            var sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = strSql;
            sqlCmd.Parameters.AddWithValue("@GReportGroupID", GreportGroupID);

            sqlCmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }
        #endregion

        #region #07 -> OK -> public static String NextCode

        /// <summary>
        /// Proposes the next group number as text, one above the largest number now stored.
        /// </summary>
        public static String NextCode(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            var nextCode = "";
            var sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Every ReportGroupNo must convert to BIGINT or the query fails. With stored numbers 7
            // and 12 the result is "13"; with an empty table ISNULL turns the missing maximum into
            // 0 and the result is "1".
            sqlCmd.CommandText = @"SELECT ISNULL(MAX(CAST(ReportGroupNo AS BIGINT)),0)+1 AS MaxCode FROM ReportGroup";

            var iDataReader = sqlCmd.ExecuteReader();
            if (iDataReader.Read())
                nextCode = iDataReader["MaxCode"].ToString();
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return nextCode;
        }
        #endregion

        #region #09 -> OK -> public static Boolean IsDuplicateCode

        /// <summary>
        /// Tells whether another group already uses this number. The group's own key is excluded,
        /// so saving an edited group that keeps its number is not flagged; a new group can pass a
        /// key that no row has.
        /// </summary>
        public static Boolean IsDuplicateCode(string ReportGroupNo, Guid GReportGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            var sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "SELECT Top 1 1 FROM ReportGroup WHERE ReportGroupNo = @ReportGroupNo AND GReportGroupID <> @GReportGroupID";
            sqlCmd.Parameters.AddWithValue("@GReportGroupID", GReportGroupID);
            sqlCmd.Parameters.AddWithValue("@ReportGroupNo", ReportGroupNo);
            var iDataReader = sqlCmd.ExecuteReader();
            // A single Read is enough: TOP 1 yields one row when a clash exists and no rows
            // otherwise.
            var isDupliacted = iDataReader.Read();
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);

            return isDupliacted;
        }
        #endregion

        #region #13 -> OK -> public static List<ReportGroupTypeModel> SelectAllType

        /// <summary>
        /// Returns every type code with its name, the same codes that ReportGroupType on a group
        /// refers to.
        /// </summary>
        public static List<ReportGroupTypeModel> SelectAllType(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            var sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = @"SELECT * FROM [ReportGroupType]";

            var iDataReader = sqlCmd.ExecuteReader();
            var reportGroupTypeCollection = new List<ReportGroupTypeModel>();

            while (iDataReader.Read())
            {
	            var groupTypeModel = new ReportGroupTypeModel
	            {
		            ReportGroupTypeCode = int.Parse(iDataReader["ReportGroupTypeCode"].ToString()),
		            ReportGroupTypeName = iDataReader["ReportGroupTypeName"].ToString()
	            };
	            reportGroupTypeCollection.Add(groupTypeModel);
            }
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return reportGroupTypeCollection;
        }
        #endregion
    }
}
