/*
 * Writes detail ids into a shared scratch table, then runs the usp_Report12Mah stored procedure
 * and returns its rows as a DataTable. The scratch rows are keyed by @@SPID, so every step reuses
 * one command and connection, and the inserts must run before the procedure.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using JalnovoAccModel;
namespace CaldaNia
{
    public sealed class Report12MahDAL
    {
        /// <summary>
        /// The private constructor stops instances; the class only offers a static method.
        /// </summary>
        private Report12MahDAL()
        {
        }

        public static System.Data.DataTable SelectByData(int AccLevel, int Tafzil4, int Tafzil5, int Tafzil6, string TafzilId4, string TafzilId5, string TafzilId6, int year, int BLevel, Guid BGSubDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // TmpTafzil is shared by all users: each connection clears only its own rows (SPID).
            command.CommandText = "DELETE FROM [dbo].[TmpTafzil] WHERE SPID = @@SPID";
            command.ExecuteNonQuery();
            // Only a flag equal to exactly 1 adds rows. The matching string is placed as raw SQL
            // after the column list, so it must be a SELECT or VALUES clause giving one column.
            if (Tafzil4 == 1)
            {
                command.CommandText =
                "INSERT INTO [dbo].[TmpTafzil] ([TafzilId4]) \r\n" + TafzilId4;
                command.ExecuteNonQuery();
            }


            if (Tafzil5 == 1)
            {
                command.CommandText =
                "INSERT INTO [dbo].[TmpTafzil] ([TafzilId5]) \r\n" + TafzilId5;
                command.ExecuteNonQuery();
            }


            if (Tafzil6 == 1)
            {
                command.CommandText =
                "INSERT INTO [dbo].[TmpTafzil] ([TafzilId6]) \r\n" + TafzilId6;
                command.ExecuteNonQuery();
            }
            command.CommandText = "usp_Report12Mah";
            // The same command switches from text to procedure here; parameters are added only
            // now, so the earlier statements ran with none.
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@AccLevel", AccLevel);
            command.Parameters.AddWithValue("@Tafzil4", Tafzil4);
            command.Parameters.AddWithValue("@Tafzil5", Tafzil5);
            command.Parameters.AddWithValue("@Tafzil6", Tafzil6);
            command.Parameters.AddWithValue("@FinancialYear", year);
            command.Parameters.AddWithValue("@BLevel", BLevel);
            command.Parameters.AddWithValue("@GSubDetailID", BGSubDetailID);
            SqlDataAdapter da = new SqlDataAdapter();
            da.SelectCommand = command;
            System.Data.DataTable DT = new System.Data.DataTable();
            da.Fill(DT);
            // The connection and transaction are handed back to the connection manager once Fill
            // has copied the rows into DT.
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);

            return DT;
        }
    }
}
