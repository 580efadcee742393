/*
 * Stores, reads and deletes rows of the MoghayeratResolve table, which carry GMoghayeratDetailID,
 * GSanadRadID and GResolveID keys, all through inline SQL. ConvertDataRowToObject maps one reader
 * row to a model for the two select methods. Each select returns a filtered list, or the whole
 * table when called with the default empty Guid. Every method takes its command from
 * DpaConnectionManager.ConfigureCommand with the optional connection, transaction and database
 * name, and passes the connection and transaction to CloseConnection when done. The delete methods
 * remove rows by one of four keys.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace CaldaNia
{
    using System.Data;
    using JalnovoAccModel;
    public class MoghayeratResolveDAL
    {
        #region Method
        /// <summary>
        /// Builds a model from the reader's current row. GID is read with no DBNull check, so a
        /// NULL GID makes new Guid throw FormatException on the empty string that DBNull.ToString
        /// gives. Every other column is optional and is left unset when NULL. GResolveID is not
        /// read, so models returned by the select methods never carry it, even though Insert writes
        /// it.
        /// </summary>
        private static MoghayeratResolveModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            MoghayeratResolveModel objMoghayeratResolve = new MoghayeratResolveModel();

            objMoghayeratResolve.GID = new Guid(iDataReader["GID"].ToString());
            if (iDataReader["GSanadRadID"] != DBNull.Value)
                objMoghayeratResolve.GSanadRadID = new Guid(iDataReader["GSanadRadID"].ToString());
            if (iDataReader["GMoghayeratDetailID"] != DBNull.Value)
                objMoghayeratResolve.GMoghayeratDetailID = new Guid(iDataReader["GMoghayeratDetailID"].ToString());
            if (iDataReader["RegDate"] != DBNull.Value)
                objMoghayeratResolve.RegDate = DateTime.Parse(iDataReader["RegDate"].ToString());
            if (iDataReader["Description"] != DBNull.Value)
                objMoghayeratResolve.Description = iDataReader["Description"].ToString();
            if (iDataReader["GuCode"] != DBNull.Value)
                objMoghayeratResolve.GuCode = new Guid(iDataReader["GuCode"].ToString());
            // If the column is a SQL bit, the reader yields a bool whose text is "True" or
            // "False", and Boolean.Parse accepts both.
            if (iDataReader["isSystem"] != DBNull.Value)
                objMoghayeratResolve.isSystem = Boolean.Parse(iDataReader["isSystem"].ToString());

            return objMoghayeratResolve;
        }
        #endregion Method

        #region DataAccess
        /// <summary>
        /// Inserts one row and returns nothing. GID and RegDate are not in the column list, so
        /// their values are left to the table. A caller that needs the new GID must read it back,
        /// for example through SelectByGMoghayeratDetailID.
        /// </summary>
        public static void Insert(MoghayeratResolveModel MoghayeratResolve, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"INSERT INTO [dbo].[MoghayeratResolve]
                                 ([GMoghayeratDetailID]
                                 ,[GSanadRadID]
                                 ,[GResolveID]
                                 ,[Description]
                                 ,[isSystem]
                                 ,[GuCode])
                           VALUES
                                 (@GMoghayeratDetailID
                                 ,@GSanadRadID
                                 ,@GResolveID
                                 ,@Description
                                 ,@isSystem
                                 ,@GuCode)";

            // A null Description is sent as DBNull so the parameter is always supplied.
            cmd.Parameters.AddWithValue("@GMoghayeratDetailID", MoghayeratResolve.GMoghayeratDetailID);
            cmd.Parameters.AddWithValue("@GSanadRadID", MoghayeratResolve.GSanadRadID);
            cmd.Parameters.AddWithValue("@isSystem", MoghayeratResolve.isSystem);
            cmd.Parameters.AddWithValue("@Description", (object)MoghayeratResolve.Description ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@GuCode", MoghayeratResolve.GuCode);
            cmd.Parameters.AddWithValue("@GResolveID", MoghayeratResolve.GResolveID);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        /// <summary>
        /// Overwrites the detail id, document id, description, flag and GuCode of the row matching
        /// GID, and leaves GResolveID and RegDate as stored. When no row has that GID, nothing
        /// changes and no error is raised.
        /// </summary>
        public static void Update(MoghayeratResolveModel MoghayeratResolve, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"UPDATE [dbo].[MoghayeratResolve]
                                   SET [GMoghayeratDetailID] = @GMoghayeratDetailID
                                      ,[GSanadRadID] = @GSanadRadID
                                      ,[Description] = @Description
                                      ,[isSystem] = @isSystem
                                      ,[GuCode] = @GuCode
                                   WHERE [GID] = @GID";
            cmd.Parameters.AddWithValue("@GID", MoghayeratResolve.GID);
            cmd.Parameters.AddWithValue("@GMoghayeratDetailID", MoghayeratResolve.GMoghayeratDetailID);
            cmd.Parameters.AddWithValue("@GSanadRadID", MoghayeratResolve.GSanadRadID);
            cmd.Parameters.AddWithValue("@isSystem", MoghayeratResolve.isSystem);
            cmd.Parameters.AddWithValue("@Description", (object)MoghayeratResolve.Description ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@GuCode", MoghayeratResolve.GuCode);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        /// <summary>
        /// Returns the rows for one GSanadRadID. The OR in the WHERE clause makes the argument
        /// optional: with the default new Guid(), which equals Guid.Empty, the second condition is
        /// true for every row and the whole table comes back. A real id that matches nothing gives
        /// an empty list.
        /// </summary>
        public static List<MoghayeratResolveModel> SelectByGSanadRadID(Guid GSanadRadID = new Guid(), SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string cmdText = "SELECT * FROM [dbo].[MoghayeratResolve] WHERE (GSanadRadID = @GSanadRadID OR @GSanadRadID = '00000000-0000-0000-0000-000000000000')";

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = cmdText;
            cmd.Parameters.AddWithValue("@GSanadRadID", GSanadRadID);
            IDataReader result = cmd.ExecuteReader();
            List<MoghayeratResolveModel> LstMoghayeratResolve = new List<MoghayeratResolveModel>();
            while (result.Read())
            {
                LstMoghayeratResolve.Add(ConvertDataRowToObject(result));
            }
            // The reader is closed before CloseConnection, so a connection and transaction shared
            // by the caller stay usable for later commands.
            result.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return LstMoghayeratResolve;
        }
        /// <summary>
        /// Follows the same pattern as SelectByGSanadRadID, keyed on GMoghayeratDetailID. A real id
        /// filters the rows, the default argument returns every row, and no match gives an empty
        /// list.
        /// </summary>
        public static List<MoghayeratResolveModel> SelectByGMoghayeratDetailID(Guid GMoghayeratDetailID = new Guid(), SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string cmdText = @"SELECT * FROM [dbo].[MoghayeratResolve] WHERE (GMoghayeratDetailID = @GMoghayeratDetailID OR @GMoghayeratDetailID = '00000000-0000-0000-0000-000000000000')";

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = cmdText;
            cmd.Parameters.AddWithValue("@GMoghayeratDetailID", GMoghayeratDetailID);
            IDataReader result = cmd.ExecuteReader();
            List<MoghayeratResolveModel> LstMoghayeratResolve = new List<MoghayeratResolveModel>();
            while (result.Read())
            {
                LstMoghayeratResolve.Add(ConvertDataRowToObject(result));
            }
            result.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return LstMoghayeratResolve;
        }
        /// <summary>
        /// Removes every row for the given detail id. Finding zero matching rows is not an error.
        /// </summary>
        public static void DeleteByGMoghayeratDetailID(Guid GMoghayeratDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "DELETE FROM [dbo].[MoghayeratResolve] WHERE GMoghayeratDetailID = @GMoghayeratDetailID";
            cmd.Parameters.AddWithValue("@GMoghayeratDetailID", GMoghayeratDetailID);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        /// <summary>
        /// Removes every row tied to the given GSanadRadID, however many there are.
        /// </summary>
        public static void DeleteByGSanadRadID(Guid GSanadRadID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "DELETE FROM [dbo].[MoghayeratResolve] WHERE GSanadRadID = @GSanadRadID";
            cmd.Parameters.AddWithValue("@GSanadRadID", GSanadRadID);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        /// <summary>
        /// Removes the row or rows whose GID equals the argument, and does nothing when there is no
        /// such row.
        /// </summary>
        public static void Delete(Guid GID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "DELETE FROM [dbo].[MoghayeratResolve] WHERE GID = @GID";
            cmd.Parameters.AddWithValue("@GID", GID);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        /// <summary>
        /// Removes all rows written with the given GResolveID. Apart from Insert, this is the only
        /// method here that uses that column, since the converter never reads it.
        /// </summary>
        public static void DeleteByGResolveID(Guid GResolveID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "DELETE FROM [dbo].[MoghayeratResolve] WHERE GResolveID = @GResolveID";
            cmd.Parameters.AddWithValue("@GResolveID", GResolveID);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        #endregion DataAccess
    }
}
