/*
 * Maps rows of the tblSharh table to SharhModel objects and back, and reads the RptLog table into
 * a DataSet for display. Every method builds its command through
 * DorsanexConnectionManager.ConfigureCommand from an optional connection, transaction and database
 * name, then sets the SQL and runs it at once. Readers go through the private
 * ConvertDataRowToObject, so each query feeding it must return the columns it reads by name. Only
 * Select_RptLog passes the connection to CloseConnection afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;

namespace CaldaNia
{
    public sealed class SharhDAL
    {
        /// <summary>
        /// sharhID must parse as a byte, so a NULL or a value outside 0 to 255 throws, and GsharhID
        /// must be a valid GUID string. GCompanyID is assigned only when the column is not NULL;
        /// otherwise the model keeps its constructed value.
        /// </summary>
        private static SharhModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            SharhModel _info = new SharhModel();

            _info.sharhID = byte.Parse(iDataReader["sharhID"].ToString());
            _info.GsharhID = new Guid(iDataReader["GsharhID"].ToString());
            _info.sharh = iDataReader["sharh"].ToString();
            if (iDataReader["GCompanyID"] != DBNull.Value)
                _info.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());


            return _info;
        }
        public static Guid Insert(string sharh, Guid gCompanyID, SqlConnection sqlcon = null, 
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
        // The key is generated on the server with newid() and echoed back by the final SELECT, so
        // the caller gets the new GSharhID without a second query.
        string query = @"Declare @id uniqueidentifier
                                Set @id = newid()
                            INSERT INTO [tblSharh] ([GSharhID], [sharh], GCompanyID) VALUES (
	                            @id, @sharh, @GCompanyID)
                            Select @id as id";
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = query;

                                command.Parameters.AddWithValue("@sharh", sharh);
                            command.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            // ExecuteScalar returns the first column of the first row, which is the id selected
            // above, parsed back into a Guid from its string form.
            Guid _result = new Guid(command.ExecuteScalar().ToString());
            return _result;
        }
        public static SharhModel Select(byte sharhID, SqlConnection sqlcon = null, 
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_tblSharhSelect";
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.AddWithValue("@sharhID",sharhID);

            // The reader is closed before returning, so another command can run on a shared
            // connection.
            using (IDataReader reader = command.ExecuteReader())
            {
                // Only the first row is mapped, and when nothing matches the caller gets null
                // rather than an exception.
                if (reader.Read())
                    return ConvertDataRowToObject(reader);
                else
                    return null;
            }
        }
        public static SharhModel Select(Guid GsharhID, SqlConnection sqlcon = null, 
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = @"Select * From tblSharh Where GSharhID = @GSharhID";
                    command.Parameters.AddWithValue("@GSharhID",GsharhID);

            using (IDataReader reader = command.ExecuteReader())
            {
                if (reader.Read())
                    return ConvertDataRowToObject(reader);
                else
                    return null;
            }
        }
        public static List<SharhModel> SelectAll(SqlConnection sqlcon = null, 
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
        string query = @"Select * From tblSharh";
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = query;

            List<SharhModel> list = new List<SharhModel>();

            using (IDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                   list.Add(ConvertDataRowToObject(reader));
                }
            }
            return list;
        }
        public static void Update(Guid GsharhID, string sharh, SqlConnection sqlcon = null, 
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
           // Only the sharh text changes. An unknown GsharhID updates nothing and raises no error,
           // because the affected-row count from ExecuteNonQuery is discarded; Delete below
           // behaves the same way.
           string  query = @"Update tblSharh Set [sharh] = @sharh WHERE [GsharhID] = @GsharhID";
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
        command.CommandText =  query;

                            command.Parameters.AddWithValue("@GsharhID", GsharhID);
                            command.Parameters.AddWithValue("@sharh", sharh);

            command.ExecuteNonQuery();
        }
        public static void Delete(Guid GsharhID, SqlConnection sqlcon = null, 
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string query = @"DELETE FROM [tblSharh] WHERE [GsharhID] = @GsharhID";
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = query;
            command.Parameters.AddWithValue("@GsharhID", GsharhID);


            command.ExecuteNonQuery();
        }


        public static DataSet Select_RptLog(SqlConnection sqlcon = null, 
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The column aliases serve as display headings. CONVERT style 108 yields hh:mi:ss and
            // CHAR(5) keeps hours and minutes, so 14:37:09 becomes 14:37. The descending order on
            // the RptLogId alias puts the newest entries first.
            command.CommandText = @"SELECT  RptLogId AS ردیف, UserCode AS کاربر, dbo.MiladiTOShamsi(EnterDate) AS تاریخ, 
		CONVERT(CHAR(5), EnterDate, 108) AS ساعت, RptFileName AS [فعالیت یا گزارش], GuCode AS [کلید رایانه]
FROM  dbo.RptLog
ORDER BY ردیف DESC";
            DataSet list = DorsanexConnectionManager.ExecuteDataset(command);
            // The connection is passed to CloseConnection together with the transaction once the
            // DataSet is filled.
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return list;
        }
    }
}
