/*
 * Maps rows of View_DastehCheck to DastehCheckModel objects and runs inserts, lookups, deletes and
 * account changes against tblDastehCheck, and also copies model lists into another database.
 * Except for the two copy methods, each method gets its command from
 * DpaConnectionManager.ConfigureCommand using the optional connection, transaction and database
 * name. It runs one statement and then hands the connection to
 * DpaConnectionManager.CloseConnection; SelectByAccountIdTop does this only when no connection was
 * passed in. Every row-reading method goes through ConvertDataRowToObject, so the view must expose
 * every column that method reads. The copy methods open their own SqlConnection from a connection
 * string and reuse one command for every item.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;
using UserAccessModel;


namespace CaldaNia
{
    public sealed class DastehCheckDAL
    {
        #region METHODS
        /// <summary>
        /// Reads the reader's current row, so the caller must already have had Read return true.
        /// Values are parsed from their string form. A DBNull in CheckId, GCheckId, GAccountId,
        /// SerialFrom or SerialTo gives an empty string, which makes the parse throw. Description,
        /// AccountNo and AccountName become empty strings instead. CreateDate is kept as text and
        /// is not parsed as a date.
        /// </summary>
        private static DastehCheckModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var dastehcheck = new DastehCheckModel();
            dastehcheck.CheckId = int.Parse(iDataReader["CheckId"].ToString());
            dastehcheck.GCheckId =  new Guid(iDataReader["GCheckId"].ToString());
            dastehcheck.GAccountId =  new Guid(iDataReader["GAccountId"].ToString());
            dastehcheck.CreateDate = iDataReader["CreateDate"].ToString();
            // Only DasteCheckType, CheckType and GCompanyID are null-checked; when the column is
            // DBNull the model keeps whatever default it was constructed with.
            if (iDataReader["DasteCheckType"] != DBNull.Value)
                dastehcheck.DasteCheckType = byte.Parse(iDataReader["DasteCheckType"].ToString());
            if (iDataReader["CheckType"] != DBNull.Value)
                dastehcheck.CheckType = byte.Parse(iDataReader["CheckType"].ToString());
            dastehcheck.SerialFrom = long.Parse(iDataReader["SerialFrom"].ToString());
            dastehcheck.SerialTo = long.Parse(iDataReader["SerialTo"].ToString());
            dastehcheck.Description = iDataReader["Description"].ToString();
            dastehcheck.AccountNo = iDataReader["AccountNo"].ToString();
            dastehcheck.AccountName = iDataReader["AccountName"].ToString();
            if (iDataReader["GCompanyID"] != DBNull.Value)
                dastehcheck.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            return dastehcheck;
        }

        /// <summary>
        /// Runs usp_tblDastehCheckInsert with the given values and returns the identifier the
        /// procedure hands back. DasteCheckType is taken here as an int, while
        /// ConvertDataRowToObject reads it back as a byte.
        /// </summary>
        public static Guid Insert(Guid GAccountId, int DasteCheckType , string CreateDate,
                              byte CheckType, long SerialFrom, long SerialTo, string Description,Guid GCompanyID, SqlConnection sqlcon = null,
                              SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName);
            sqlCmd.CommandText = "usp_tblDastehCheckInsert";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@GAccountId", GAccountId);
            sqlCmd.Parameters.AddWithValue("@DasteCheckType", DasteCheckType);
            sqlCmd.Parameters.AddWithValue("@CreateDate", CreateDate);
            sqlCmd.Parameters.AddWithValue("@CheckType", CheckType);
            sqlCmd.Parameters.AddWithValue("@SerialFrom", SerialFrom);
            sqlCmd.Parameters.AddWithValue("@SerialTo", SerialTo);
            sqlCmd.Parameters.AddWithValue("@Description", Description);
            sqlCmd.Parameters.AddWithValue("@GCompanyID", GCompanyID);
            // The procedure must return the new identifier in the first column of its first row;
            // its string form is parsed as a Guid, so any other text throws.
            var gdaste = new Guid(sqlCmd.ExecuteScalar().ToString());
            DpaConnectionManager.CloseConnection(sqlCmd.Connection,sqlTran);
            return gdaste;
        }

        /// <summary>
        /// Returns null when no row has this GCheckId; if several rows match, only the first is
        /// mapped.
        /// </summary>
        public static DastehCheckModel Select(Guid GCheckId, SqlConnection sqlcon = null,
                                      SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName);
            sqlCmd.CommandText = "SELECT * FROM View_DastehCheck WHERE GCheckId = @GCheckId";
            sqlCmd.Parameters.AddWithValue("@GCheckId", GCheckId);
            IDataReader idr = sqlCmd.ExecuteReader();
            DastehCheckModel dastehcheck = null;
            if (idr.Read())
            {
                dastehcheck = ConvertDataRowToObject(idr);
            }
            idr.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection,sqlTran);
            return dastehcheck;
        }

        /// <summary>
        /// Returns the raw scalar as object, so callers must cast it and must also handle null.
        /// </summary>
        public static object SelectByAccountIdTop(Guid GaccountId, SqlConnection sqlcon = null,
                              SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_tblDastehCheckSelectByAccountIdTop";

            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@GAccountId", GaccountId);

            // Returns whatever the procedure's first cell holds, or null when it yields no row.
            // The connection is closed here only when this method opened it; a caller's
            // connection is left to the caller's handling.
            var obj = sqlCmd.ExecuteScalar();
            if (sqlcon == null)
                DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);

            return obj;
        }

        /// <summary>
        /// The try/finally makes sure the reader is closed and CloseConnection still runs even if
        /// mapping one row throws partway through the list.
        /// </summary>
        public static List<DastehCheckModel> SelectAll(SqlConnection sqlcon = null,
                                               SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName);
            sqlCmd.CommandText = "SELECT * FROM View_DastehCheck";
            IDataReader idr = sqlCmd.ExecuteReader();
            var lstDastehChecks = new List<DastehCheckModel>();
            try
            {
                while (idr.Read())
                {
                    lstDastehChecks.Add(ConvertDataRowToObject(idr));
                }
            }
            finally
            {
                idr.Close();
                DpaConnectionManager.CloseConnection(sqlCmd.Connection,sqlTran);
            }
            return lstDastehChecks;
        }

        /// <summary>
        /// Deletes by GCheckId. An id that matches nothing affects zero rows and raises no error.
        /// </summary>
        public static void Delete(Guid gcheckId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,string DatabaseName="")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName);
            sqlCmd.CommandText = "DELETE FROM tblDastehCheck WHERE GCheckId = @GCheckId";
            sqlCmd.Parameters.AddWithValue("@GCheckId", gcheckId);
            sqlCmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }

        /// <summary>
        /// Returns an empty list rather than null when the account has no rows.
        /// </summary>
        public static List<DastehCheckModel> SelectAllByAccountId(Guid GAccountId, SqlConnection sqlcon = null,
                                                          SqlTransaction sqlTran = null,string DatabaseName="")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName);
            sqlCmd.CommandText = "SELECT * FROM View_DastehCheck WHERE (GAccountId = @GAccountId)";
            sqlCmd.Parameters.AddWithValue("@GAccountId", GAccountId);
            IDataReader idr = sqlCmd.ExecuteReader();
            var lstDastehCheck = new List<DastehCheckModel>();
            while (idr.Read())
            {
                lstDastehCheck.Add(ConvertDataRowToObject(idr));
            }
            idr.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return lstDastehCheck;
        }

        /// <summary>
        /// Checks tblDastehCheck directly instead of the view and reads at most one row, so the
        /// result only tells whether at least one row exists for the account.
        /// </summary>
        public static Boolean SelectByAccountIdBool(Guid gaccountId, SqlConnection sqlcon = null,
                              SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "SELECT TOP 1 1 FROM tblDastehCheck WHERE GAccountID = @GAccountId";
            sqlCmd.Parameters.AddWithValue("@GAccountId", gaccountId);
            IDataReader idr = sqlCmd.ExecuteReader();
            bool hasRows = idr.Read();
            idr.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return hasRows;
        }

        /// <summary>
        /// Copies each model into the destination database over one connection opened for the whole
        /// loop. The IF NOT EXISTS guard skips any GCheckId already present, so running the method
        /// again adds no duplicates and leaves existing rows unchanged. An empty list opens and
        /// closes the connection without executing anything.
        /// </summary>
        public static void InsertToOtherDB(List<DastehCheckModel> LstDaste,string DestinationSqlConnectionString)
        {
            string dastehCheckqueryString = @"IF NOT EXISTS (SELECT TOP 1 1 FROM [tblDastehCheck] WHERE [GCheckId] = @GCheckId ) 
BEGIN 
	INSERT INTO [tblDastehCheck] ([GCheckId],[GAccountId],[CreateDate],[CheckType],[SerialFrom],[SerialTo],[Description], [DasteCheckType]) 
                          VALUES (@GCheckId, @GAccountId, @CreateDate, @CheckType, @SerialFrom, @SerialTo, @Description, @DasteCheckType)
END";
         SqlConnection conn =new SqlConnection(DestinationSqlConnectionString);
            SqlCommand dastehCheckCommand = conn.CreateCommand();
            dastehCheckCommand.CommandText = dastehCheckqueryString;
            conn.Open();
            foreach (var item in LstDaste)
            {
            // The same command object is reused for every item, so its parameters are cleared
            // first; otherwise AddWithValue would add a second @GCheckId and the rest again.
            dastehCheckCommand.Parameters.Clear();
            dastehCheckCommand.Parameters.AddWithValue("@GCheckId",item.GCheckId);
            dastehCheckCommand.Parameters.AddWithValue("@DasteCheckType", item.DasteCheckType);
            dastehCheckCommand.Parameters.AddWithValue("@GAccountId",item.GAccountId);
            dastehCheckCommand.Parameters.AddWithValue("@CreateDate",item.CreateDate);
            dastehCheckCommand.Parameters.AddWithValue("@CheckType",item.CheckType);
            dastehCheckCommand.Parameters.AddWithValue("@SerialFrom",item.SerialFrom);
            dastehCheckCommand.Parameters.AddWithValue("@SerialTo",item.SerialTo);
            dastehCheckCommand.Parameters.AddWithValue("@Description",item.Description);
            dastehCheckCommand.Parameters.AddWithValue("@GCompanyID",item.GCompanyID);
            dastehCheckCommand.ExecuteNonQuery();
            }
            conn.Close();
        }
        /// <summary>
        /// Turns a comma-separated list of ids into one SQL parameter per id. It then returns the
        /// header rows that own matching GSerialId values in tblCheckDetail.
        /// </summary>
        public static List<DastehCheckModel> SelectAllByChkps(string GChkpIDs, SqlConnection sqlcon = null,
                                               SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // RemoveEmptyEntries drops empty pieces such as the gap in "a,,b", but a piece made
            // only of spaces survives and becomes an empty-string parameter.
            var idParts = (GChkpIDs ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            var paramNames = new List<string>();
            for (int i = 0; i < idParts.Length; i++)
            {
                string paramName = "@GSerialId" + i;
                paramNames.Add(paramName);
                // Trimming spaces, then quotes, then spaces again handles input such as " ' x ' ":
                // it becomes "' x '", then " x ", then "x". For the input "'a', b" this gives
                // @GSerialId0 = a and @GSerialId1 = b.
                sqlCmd.Parameters.AddWithValue(paramName, idParts[i].Trim().Trim('\'').Trim());
            }
            // With no ids the list becomes IN (NULL), which matches no row, so a null or empty
            // input yields an empty list instead of invalid SQL.
            string inList = paramNames.Count > 0 ? string.Join(",", paramNames) : "NULL";
            // Only the generated parameter names are placed in the SQL text; the id values
            // themselves travel as parameters.
            sqlCmd.CommandText = "SELECT * FROM View_DastehCheck WHERE GCheckId IN (SELECT GCheckId FROM tblCheckDetail WHERE GSerialId IN (" + inList + "))";
            IDataReader idr = sqlCmd.ExecuteReader();
            var lstDastehChecks = new List<DastehCheckModel>();
            while (idr.Read())
            {
                lstDastehChecks.Add(ConvertDataRowToObject(idr));
            }
            idr.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return lstDastehChecks;
        }

        public static void InsertInOtherDB(List<DastehCheckModel> LstDasteCheck, string DestinationSqlConnectionString)
        {
            string dastehCheckqueryString = @"IF NOT EXISTS (SELECT TOP 1 1 FROM [tblDastehCheck] WHERE [GCheckId] = @GCheckId ) 
BEGIN 
	INSERT INTO [tblDastehCheck] ([GCheckId],[GAccountId],[CreateDate],[CheckType],[SerialFrom],[SerialTo],[Description], [DasteCheckType]) 
                          VALUES (@GCheckId, @GAccountId, @CreateDate, @CheckType, @SerialFrom, @SerialTo, @Description, @DasteCheckType)
END
--ELSE
--BEGIN 
--	UPDATE [tblDastehCheck] SET 
--        [GAccountId] = @GAccountId, [CreateDate] = @CreateDate, [CheckType] = @CheckType, [SerialFrom] = @SerialFrom, 
--        [SerialTo] = @SerialTo, [Description] = @Description
--    WHERE [GCheckId] = @GCheckId
--END";
            SqlConnection conn = new SqlConnection(DestinationSqlConnectionString);
            SqlCommand dastehCheckCommand = conn.CreateCommand();
            dastehCheckCommand.CommandText = dastehCheckqueryString;
            conn.Open();
            foreach (var item in LstDasteCheck)
            {
                dastehCheckCommand.Parameters.Clear();
                dastehCheckCommand.Parameters.AddWithValue("@GCheckId", item.GCheckId);
                dastehCheckCommand.Parameters.AddWithValue("@GAccountId", item.GAccountId);
                dastehCheckCommand.Parameters.AddWithValue("@CreateDate", item.CreateDate);
                dastehCheckCommand.Parameters.AddWithValue("@CheckType", item.CheckType);
                dastehCheckCommand.Parameters.AddWithValue("@SerialFrom", item.SerialFrom);
                dastehCheckCommand.Parameters.AddWithValue("@SerialTo", item.SerialTo);
                dastehCheckCommand.Parameters.AddWithValue("@Description", item.Description);
                dastehCheckCommand.Parameters.AddWithValue("@DasteCheckType", item.DasteCheckType);

                dastehCheckCommand.ExecuteNonQuery();
            }
            conn.Close();
        }
        /// <summary>
        /// Returns a DataSet with columns renamed to Persian captions for display, filled by
        /// DpaConnectionManager.ExecuteDataset. The CASE gives one label for DasteCheckType 1 and
        /// the other label for any other value, NULL included.
        /// </summary>
        public static DataSet  SelectByDataSet(Guid GCheckId, SqlConnection sqlcon = null,
                                      SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = @"SELECT CreateDate AS [تاریخ ایجاد], CheckType AS [تعداد برگ], SerialFrom AS [از سریال], 
    SerialTo AS [تا سریال], Description AS توضیحات, AccountNo AS [شماره حساب], AccountName AS [عنوان حساب],
    CASE DasteCheckType WHEN 1 THEN N'دسته چک فیزیکی' ELSE N'دسته چک دیجیتال' END AS [نوع دسته چک] 
FROM dbo.View_DastehCheck
WHERE GCheckId = @GCheckId";
            sqlCmd.Parameters.AddWithValue("@GCheckId", GCheckId);
            DataSet ds;
            ds = DpaConnectionManager.ExecuteDataset(sqlCmd);
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return ds;
        }
        /// <summary>
        /// Moves a record to another account. It updates both the tblDastehCheck row and every
        /// tblCheckDetail row with the same GCheckId in one batch, so the header and its detail
        /// rows keep the same GAccountID. A GCheckId that matches nothing changes no rows.
        /// </summary>
        public static void UpdateAccountNo(Guid gCheckId,Guid gAccountId, SqlConnection sqlcon = null,
                              SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = @"Update tblDastehCheck Set GAccountID = @GAccountID Where GCheckId = @GCheckId 
                                    Update tblCheckDetail Set GAccountID = @GAccountID Where GCheckId = @GCheckId ";
            sqlCmd.Parameters.AddWithValue("@GCheckId", gCheckId);
            sqlCmd.Parameters.AddWithValue("@GAccountID", gAccountId);
            sqlCmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }

        #endregion
    }
}
