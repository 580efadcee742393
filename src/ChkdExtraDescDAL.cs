/*
 * Reads and writes rows of the ChkdExtraDesc table through static methods. Each method builds one
 * parameterized SqlCommand with DpaConnectionManager.ConfigureCommand and runs it. It then passes
 * the command's connection and the caller's transaction to DpaConnectionManager.CloseConnection
 * before returning. The optional sqlcon, sqlTran and DatabaseName arguments go straight through,
 * so a caller can run several of these calls on one connection and transaction. Read methods map
 * rows through ConvertDataRowToObject; Insert returns the new identity value, Update changes only
 * the title, and Delete removes the row outright.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;

namespace CaldaNia
{
    public sealed class ChkdExtraDescDAL
    {
        /// <summary>
        /// The private constructor prevents instances; every member is static.
        /// </summary>
        private ChkdExtraDescDAL()
        {
        }

        /// <summary>
        /// Builds a model from the reader's current row, which the caller must already have
        /// advanced with Read. A NULL in ChkdExtraID or ChkdExtraTypeCode makes int.Parse throw
        /// FormatException, because DBNull converts to an empty string.
        /// </summary>
        private static ChkdExtraDescModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            ChkdExtraDescModel mdl = new ChkdExtraDescModel();
            mdl.ChkdExtraID = int.Parse(iDataReader["ChkdExtraID"].ToString());
            mdl.ChkdExtraTitle = iDataReader["ChkdExtraTitle"].ToString();
            mdl.ChkdExtraTypeCode = int.Parse(iDataReader["ChkdExtraTypeCode"].ToString());

            return mdl;
        }

        public static int Insert(string ChkdExtraTitle, int ChkdExtraTypeCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName); ;
            cmd.CommandText =
                @"INSERT INTO [dbo].[ChkdExtraDesc] 
                                ([ChkdExtraTitle],[ChkdExtraTypeCode])
                                    VALUES (@ChkdExtraTitle, @ChkdExtraTypeCode) 
                                  Select SCOPE_IDENTITY() as id ";
            cmd.Parameters.AddWithValue("@ChkdExtraTitle", ChkdExtraTitle);
            cmd.Parameters.AddWithValue("@ChkdExtraTypeCode", ChkdExtraTypeCode);

            // SCOPE_IDENTITY comes back as a decimal, so it goes through ToString and int.Parse: a
            // new identity of 42 arrives as 42m, becomes "42", then 42.
            var result = int.Parse(cmd.ExecuteScalar().ToString());
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }

        public static ChkdExtraDescModel Select(int ChkdExtraID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string command_str = "SELECT * FROM ChkdExtraDesc Where ChkdExtraID = @ChkdExtraID ";
            SqlCommand cmd;
            cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = command_str;
            cmd.Parameters.AddWithValue("@ChkdExtraID", ChkdExtraID);
            IDataReader iDataReader = cmd.ExecuteReader();
            ChkdExtraDescModel mdl = null;
            // Only the first matching row is read; with no match the method returns null.
            if (iDataReader.Read())
                mdl = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return mdl;
        }

        /// <summary>
        /// Returns every row with the given type code, in whatever order the query yields; no match
        /// gives an empty list, not null.
        /// </summary>
        public static List<ChkdExtraDescModel> SelectAll(int ChkdExtraTypeCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT * FROM ChkdExtraDesc Where ChkdExtraTypeCode = @ChkdExtraTypeCode";
            cmd.Parameters.AddWithValue("@ChkdExtraTypeCode", ChkdExtraTypeCode);
            IDataReader iDataReader = cmd.ExecuteReader();
            List<ChkdExtraDescModel> models = new List<ChkdExtraDescModel>();
            while (iDataReader.Read())
                models.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return models;
        }

        public static void Update(int ChkdExtraID, string ChkdExtraTitle, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // ChkdExtraTypeCode is not touched, so a row keeps the type it was inserted with.
            cmd.CommandText = @"Update ChkdExtraDesc Set ChkdExtraTitle = @ChkdExtraTitle Where ChkdExtraID = @ChkdExtraID";
            cmd.Parameters.AddWithValue("@ChkdExtraTitle", ChkdExtraTitle);
            cmd.Parameters.AddWithValue("@ChkdExtraID", ChkdExtraID); 

            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        public static void Delete(int ChkdExtraID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        { 
            string Command_str = "Delete From ChkdExtraDesc Where ChkdExtraID = @ChkdExtraID";
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = Command_str;
            cmd.Parameters.AddWithValue("@ChkdExtraID", ChkdExtraID);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

    }
}
