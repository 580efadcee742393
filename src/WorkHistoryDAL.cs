/*
 * Reads and writes work-history records, each holding a form tag, a user code, a date and a
 * description. Every public method gets its command from
 * DorsanexConnectionManager.ConfigureCommand, passing the caller's connection, transaction and
 * database name. It runs one statement, then hands the command's connection and the same
 * transaction to CloseConnection. The single-row and list readers share ConvertDataRowToObject, so
 * both map columns the same way.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;

namespace CaldaNia
{
    public sealed class WorkHistoryDAL
    {
        /// <summary>
        /// WorkId, GuCode and WorkDate are set only when their column is not NULL; otherwise the
        /// model keeps its defaults. The text columns turn NULL into an empty string through
        /// ToString.
        /// </summary>
        private static WorkHistoryModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            WorkHistoryModel WorkHistory = new WorkHistoryModel();

            if (iDataReader["WorkId"] != DBNull.Value) WorkHistory.WorkId = new Guid(iDataReader["WorkId"].ToString());
            WorkHistory.FormTag = iDataReader["FormTag"].ToString();
            WorkHistory.FormTitle = iDataReader["FormTitle"].ToString();
            if (iDataReader["GuCode"] != DBNull.Value) WorkHistory.GuCode = new Guid(iDataReader["GuCode"].ToString());
            WorkHistory.UserName = iDataReader["UserName"].ToString();
            if (iDataReader["WorkDate"] != DBNull.Value) WorkHistory.WorkDate = DateTime.Parse(iDataReader["WorkDate"].ToString());
            WorkHistory.WorkDesc = iDataReader["WorkDesc"].ToString();

            return WorkHistory;
        }

        public static void Insert(WorkHistoryModel WorkHistory, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // WorkDate comes from the server clock via GETDATE(), so any WorkDate on the model is
            // ignored; WorkId, FormTitle and UserName are not written by this statement.
            cmd.CommandText = @"INSERT INTO [WorkHistory] (FormTag, GuCode, WorkDate, WorkDesc)
    VALUES (@FormTag, @GuCode, GETDATE(), @WorkDesc)";

            cmd.Parameters.AddWithValue("@FormTag", WorkHistory.FormTag);
            cmd.Parameters.AddWithValue("@GuCode", WorkHistory.GuCode);
            cmd.Parameters.AddWithValue("@WorkDesc", WorkHistory.WorkDesc);

            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        public static WorkHistoryModel Select(Guid WorkId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT * FROM [dbo].[View_WorkHistory] WHERE WorkId = @WorkId";
            cmd.Parameters.AddWithValue("@WorkId", WorkId);

            // Only the first matching row is read; when no row matches, the method returns null.
            IDataReader iDataReader = cmd.ExecuteReader();
            WorkHistoryModel WorkHistory = null;
            if (iDataReader.Read())
            {
                WorkHistory = ConvertDataRowToObject(iDataReader);
            }
            // The reader is closed before the connection is handed back, because an open reader
            // keeps the connection busy.
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return WorkHistory;
        }

        public static List<WorkHistoryModel> SelectAll(Guid GuCode, string FormTag, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The GuCode argument acts as a parent: rows are returned for each child user listed
            // under it in TUA_ChildUser with CanView = 1, limited to the one form tag. The
            // parent's own rows appear only if it is listed as its own child. When nothing
            // matches, an empty list comes back.
            cmd.CommandText = @"SELECT * FROM [dbo].[View_WorkHistory] 
WHERE GuCode IN (SELECT GuCode FROM dbo.TUA_ChildUser WHERE ParentGuCode = @ParentGuCode AND CanView = 1)
    AND FormTag = @FormTag";

            cmd.Parameters.AddWithValue("@ParentGuCode", GuCode);
            cmd.Parameters.AddWithValue("@FormTag", FormTag);

            IDataReader iDataReader = cmd.ExecuteReader();
            List<WorkHistoryModel> WorkHistoryCollection = new List<WorkHistoryModel>();

            while (iDataReader.Read())
            {
                WorkHistoryCollection.Add(ConvertDataRowToObject(iDataReader));
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return WorkHistoryCollection;
        }

        public static string SelectFormTitle(string FormTag, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT mTitle FROM [dbo].[Tua_Menu] WHERE mCode = @FormTag";
            cmd.Parameters.AddWithValue("@FormTag", FormTag);

            // A tag with no menu row (ExecuteScalar gives null) and a NULL title both give an
            // empty string.
            string FormTitle = Convert.ToString(cmd.ExecuteScalar());
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return FormTitle;
        }
    }
}
