/*
 * Creates SQL Server connections and commands for the data-access classes. The connection string
 * comes from the SQLCON entry after passing through Decript. If SQLCON is absent, it is built from
 * SQLCOM with the requested database as the initial catalog. If reading the configuration fails,
 * DPA.CommonLibrary.AHelper.SqlCon is used.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace CaldaNia
{
    public class DpaConnectionManager
    {

        /// <summary>
        /// The passed sqlcon value is overwritten before it is used. The resolved connection is
        /// opened only if closed, and null is returned when opening fails.
        /// </summary>
        public static SqlConnection GetConnection(SqlConnection sqlcon, string DatabaseName = "")
        {
            try
            {
                if (ConfigurationManager.ConnectionStrings["SQLCON"] == null)
                {
                    SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["SQLCOM"].ConnectionString);
                    builder.InitialCatalog = DatabaseName;
                    sqlcon = new SqlConnection(builder.ConnectionString);
                }
                else
                    sqlcon = new SqlConnection(Decript(ConfigurationManager.ConnectionStrings["SQLCON"].ConnectionString));

            }
            catch
            {
                sqlcon = DPA.CommonLibrary.AHelper.SqlCon;
            }

            try
            {
                if (sqlcon.State == ConnectionState.Closed)
                    sqlcon.Open();

            }
            catch
            {
                sqlcon = null;
            }

            return sqlcon;
        }

        /// <summary>
        /// Resolves the connection the same way as the other overload but always calls Open. Any
        /// exception from Open makes it return null.
        /// </summary>
        public static SqlConnection GetConnection(string DatabaseName = "")
        {
            SqlConnection sqlcon;
            try
            {
                if (ConfigurationManager.ConnectionStrings["SQLCON"] == null)
                {
                    SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["SQLCOM"].ConnectionString);
                    builder.InitialCatalog = DatabaseName;
                    sqlcon = new SqlConnection(builder.ConnectionString);
                }
                else
                    sqlcon = new SqlConnection(Decript(ConfigurationManager.ConnectionStrings["SQLCON"].ConnectionString));
            }
            catch
            {
                sqlcon = DPA.CommonLibrary.AHelper.SqlCon;
            }

            try
            {
                sqlcon.Open();
            }
            catch
            {
                sqlcon = null;
            }

            return sqlcon;
        }

        /// <summary>
        /// Uses the given connection when it is not null and otherwise resolves one by database
        /// name. It opens the connection if needed and attaches the transaction, if any, so the
        /// command runs inside it.
        /// </summary>
        public static SqlCommand ConfigureCommand(SqlConnection sqlcon, SqlTransaction sqlTran, String DatabaseName = "")
        {
            if (sqlcon == null)
                sqlcon = GetConnection(sqlcon, DatabaseName);

            if (sqlcon.State != ConnectionState.Open)
                sqlcon.Open();

            SqlCommand cmd = sqlcon.CreateCommand();
            if (sqlTran != null)
                cmd.Transaction = sqlTran;

            cmd.CommandTimeout = int.MaxValue;

            return cmd;
        }

        /// <summary>
        /// Each character has 12 subtracted and is then integer-divided by its 1-based position.
        /// For example, code 36 at position 2 gives (36-12)/2 = 12.
        /// </summary>
        public static string Decript(string Pass)
        {
            string NewPass = "";

            int divider = 1;
            foreach (char CharPass in Pass)
            {
                NewPass += ((char)((CharPass - 12) / divider)).ToString();
                divider++;
            }

            return NewPass;
        }

        /// <summary>
        /// With a transaction present, the connection stays open, and the caller owns committing
        /// and closing it.
        /// </summary>
        public static void CloseConnection(SqlConnection sqlcon, SqlTransaction sqlTran)
        {
            if (sqlTran == null)
                if (sqlcon != null)
                    sqlcon.Close();
        }

        /// <summary>
        /// Fill opens the command's connection itself if it is closed and closes it afterwards.
        /// </summary>
        public static DataSet ExecuteDataset(SqlCommand cmd)
        {
            System.Data.SqlClient.SqlDataAdapter adapter = new System.Data.SqlClient.SqlDataAdapter();
            adapter.SelectCommand = cmd;
            DataSet ds = new DataSet();
            adapter.Fill(ds);
            return ds;
        }

    }
}
