/*
 * Provides insert, read, update and delete access to the PardakhtReqStatus table. Its rows are
 * keyed by an integer PardakhtReqStatusCode and hold a name, a print code and three Boolean flags.
 * Each static method gets a command from DorsanexConnectionManager.ConfigureCommand, using an
 * optional connection, transaction and database name, runs one statement and then calls
 * CloseConnection. Insert does not generate a code, and SelectLastCode computes one more than the
 * largest existing code.
 */
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;
using JalnovoAccModel;
namespace CaldaNia
{
    public sealed class PardakhtReqStatusDAL
    {
        /// <summary>
        /// The private constructor blocks instantiation; every member is static.
        /// </summary>
        private PardakhtReqStatusDAL() { }

        /// <summary>
        /// Has no DBNull checks: int.Parse and bool.Parse throw FormatException on the empty text a
        /// null column produces. bool.Parse accepts True or False in any letter case, which is what
        /// a Boolean's ToString gives; for example, true becomes "True" and then true again.
        /// </summary>
        private static PardakhtReqStatusModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            PardakhtReqStatusModel prs = new PardakhtReqStatusModel();
            prs.PardakhtReqStatusCode = int.Parse(iDataReader["PardakhtReqStatusCode"].ToString());
            prs.PardakhtReqStatusName = iDataReader["PardakhtReqStatusName"].ToString();
            prs.PrExecutable = bool.Parse(iDataReader["PrExecutable"].ToString());
            prs.Printable = bool.Parse(iDataReader["Printable"].ToString());
            prs.Payed = bool.Parse(iDataReader["Payed"].ToString());
            prs.PrintCode = iDataReader["PrintCode"].ToString();
            return prs;
        }

        /// <summary>
        /// Writes all six columns, including the caller-chosen code; nothing here checks whether
        /// that code is already in use.
        /// </summary>
        public static void Insert(PardakhtReqStatusModel Prs, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText =
                "INSERT INTO [PardakhtReqStatus] ([PardakhtReqStatusCode], [PardakhtReqStatusName], [PrExecutable], [PrintCode], [Printable], [Payed]) \r\n" +
                "VALUES (@PardakhtReqStatusCode, @PardakhtReqStatusName, @PrExecutable, @PrintCode, @Printable, @Payed)";
            command.Parameters.AddWithValue("@PrExecutable", Prs.PrExecutable);
            command.Parameters.AddWithValue("@PardakhtReqStatusCode", Prs.PardakhtReqStatusCode);
            command.Parameters.AddWithValue("@PardakhtReqStatusName", Prs.PardakhtReqStatusName);
            command.Parameters.AddWithValue("@PrintCode", Prs.PrintCode);
            command.Parameters.AddWithValue("@Printable", Prs.Printable);
            command.Parameters.AddWithValue("@Payed", Prs.Payed);
            command.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
        }
        public static PardakhtReqStatusModel Select(int PardakhtReqStatusCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // SELECT * feeds ConvertDataRowToObject, which looks up each column by name, so every
            // column it reads must exist in the table.
            command.CommandText = "SELECT * FROM PardakhtReqStatus WHERE PardakhtReqStatusCode = @PardakhtReqStatusCode";
            command.Parameters.AddWithValue("@PardakhtReqStatusCode", PardakhtReqStatusCode);
            IDataReader iDataReader = command.ExecuteReader();
            PardakhtReqStatusModel prs = null;
            if (iDataReader.Read()) prs = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return prs;
        }
        /// <summary>
        /// There is no ORDER BY, so SQL Server returns the rows in no guaranteed order; an empty
        /// table gives an empty list.
        /// </summary>
        public static List<PardakhtReqStatusModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "SELECT * FROM PardakhtReqStatus";
            IDataReader iDataReader = command.ExecuteReader();
            List<PardakhtReqStatusModel> Prs = new List<PardakhtReqStatusModel>();
            while (iDataReader.Read()) Prs.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return Prs;
        }
        /// <summary>
        /// Rewrites every column except the key on the row matching Prs.PardakhtReqStatusCode; a
        /// code with no row updates nothing.
        /// </summary>
        public static void Update(PardakhtReqStatusModel Prs, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sql =
                "UPDATE PardakhtReqStatus SET \r\n" +
                "    [PardakhtReqStatusName] = @PardakhtReqStatusName, \r\n" +
                "    [PrExecutable] = @PrExecutable, \r\n" +
                "    [Printable] = @Printable, \r\n" +
                "    [PrintCode] = @PrintCode, \r\n" +
                "    [Payed] = @Payed \r\n" +
                "WHERE [PardakhtReqStatusCode] = @PardakhtReqStatusCode";
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = sql;
            cmd.Parameters.AddWithValue("@PrExecutable", Prs.PrExecutable);
            cmd.Parameters.AddWithValue("@PardakhtReqStatusCode", Prs.PardakhtReqStatusCode);
            cmd.Parameters.AddWithValue("@PardakhtReqStatusName", Prs.PardakhtReqStatusName);
            cmd.Parameters.AddWithValue("@Printable", Prs.Printable);
            cmd.Parameters.AddWithValue("@PrintCode", Prs.PrintCode);
            cmd.Parameters.AddWithValue("@Payed", Prs.Payed);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        public static void Delete(int PardakhtReqStatusCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "DELETE FROM [PardakhtReqStatus] WHERE [PardakhtReqStatusCode] = @PardakhtReqStatusCode";
            command.Parameters.AddWithValue("@PardakhtReqStatusCode", PardakhtReqStatusCode);
            command.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
        }
        /// <summary>
        /// Returns the highest code plus one, or 1 for an empty table. With codes 3 and 7, MAX
        /// gives 7 and the result is 8; with no rows, MAX is NULL, ISNULL turns it into 0 and the
        /// result is 1.
        /// </summary>
        public static int SelectLastCode(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "SELECT ISNULL(MAX(PardakhtReqStatusCode), 0) + 1 FROM PardakhtReqStatus";
            object result = command.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            // ExecuteScalar has already returned the value, so parsing it after CloseConnection
            // needs no connection.
            return int.Parse(result.ToString());
        }
    }
}
