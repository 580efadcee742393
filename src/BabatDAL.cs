/*
 * Reads and writes Babat records in SQL Server. Inserts and updates go through stored procedures,
 * reads query View_Babat, and deletes and the next-code lookup run inline SQL against the Babat
 * table. Each public method takes an optional connection and transaction and builds its command
 * with DpaConnectionManager.ConfigureCommand. It runs the command, then passes cmd.Connection and
 * the transaction to CloseConnection before returning. Rows from the view become BabatModel
 * objects through the one mapper ConvertDataRowToObject, so Select and SelectAll rely on the view
 * exposing every column that mapper reads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;

namespace CaldaNia
{
    /// <summary>
    /// Holds only static members; the private constructor keeps it from being instantiated.
    /// </summary>
    public sealed class BabatDAL
    {
        private BabatDAL()
        {
        }

        /// <summary>
        /// Maps the current reader row by column name, so a column missing from the result makes
        /// the indexer throw IndexOutOfRangeException. GBabatID, GBabatGroupID and IsActiv are
        /// skipped when DBNull and keep the model's defaults. Text columns that are DBNull become
        /// empty strings, because DBNull.ToString() returns an empty string.
        /// </summary>
        private static BabatModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            BabatModel Babat = new BabatModel();
            if (iDataReader["GBabatID"] != DBNull.Value) Babat.GBabatID = new Guid(iDataReader["GBabatID"].ToString());
            if (iDataReader["GBabatGroupID"] != DBNull.Value) Babat.GBabatGroupID = new Guid(iDataReader["GBabatGroupID"].ToString());
            Babat.BabatGroupName = iDataReader["BGName"].ToString();
            Babat.BabatCode = iDataReader["BabatCode"].ToString();
            Babat.BabatName = iDataReader["BabatName"].ToString();
            // The flag is parsed from its text, so a bit column read as a bool gives "True" or
            // "False", which bool.Parse accepts.
            if (iDataReader["IsActiv"] != DBNull.Value) Babat.IsActiv = bool.Parse(iDataReader["IsActiv"].ToString());
            // CreatedBy and LastUpdatedBy have no DBNull check: a null column turns into an empty
            // string, and new Guid then throws a FormatException.
            Babat.CreatedBy = new Guid(iDataReader["CreatedBy"].ToString());
            Babat.CreatedByName = iDataReader["CreatedByName"].ToString();
            // Dates are kept as whatever text ToString produces for the column value, not as
            // DateTime.
            Babat.CreatedDate = iDataReader["CreatedDate"].ToString();
            Babat.LastUpdatedBy = new Guid(iDataReader["LastUpdatedBy"].ToString());
            Babat.LastUpdatedByName = iDataReader["LastUpdatedByName"].ToString();
            Babat.LastUpdatedDate = iDataReader["LastUpdatedDate"].ToString();
            return Babat;
        }

        /// <summary>
        /// GBabatID is not sent; the new record's Guid is read from the first column of the first
        /// row the procedure returns. If no row comes back, Convert.ToString(null) gives an empty
        /// string and the Guid constructor throws a FormatException.
        /// </summary>
        public static Guid Insert(BabatModel Babat, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_BabatInsert";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GBabatGroupID", Babat.GBabatGroupID);
            cmd.Parameters.AddWithValue("@BabatCode", Babat.BabatCode);
            cmd.Parameters.AddWithValue("@BabatName", Babat.BabatName);
            cmd.Parameters.AddWithValue("@IsActiv", Babat.IsActiv);
            cmd.Parameters.AddWithValue("@CreatedBy", Babat.CreatedBy);
            cmd.Parameters.AddWithValue("@CreatedDate", Babat.CreatedDate);
            cmd.Parameters.AddWithValue("@LastUpdatedBy", Babat.LastUpdatedBy);
            // A null LastUpdatedDate is sent as an empty string rather than left null.
            if (Babat.LastUpdatedDate == null)
                cmd.Parameters.AddWithValue("@lastUpdatedDate", "");
            else
                cmd.Parameters.AddWithValue("@lastUpdatedDate", Babat.LastUpdatedDate);
            Guid GId = new Guid(Convert.ToString(cmd.ExecuteScalar()));
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return GId;
        }

        /// <summary>
        /// Returns null when no row in View_Babat has this id; only the first matching row is
        /// mapped.
        /// </summary>
        public static BabatModel Select(Guid gBabatID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "SELECT * FROM View_Babat Where GBabatID = @GBabatID";
            cmd.Parameters.AddWithValue("@GBabatID", gBabatID);
            IDataReader iDataReader = cmd.ExecuteReader();
            BabatModel Babat = null;
            if (iDataReader.Read())
                Babat = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Babat;
        }

        /// <summary>
        /// Returns an empty list, not null, when the view has no rows.
        /// </summary>
        public static List<BabatModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "SELECT * FROM View_Babat ";
            IDataReader iDataReader = cmd.ExecuteReader();
            List<BabatModel> BabatList = new List<BabatModel>();
            while (iDataReader.Read())
                BabatList.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return BabatList;
        }

        /// <summary>
        /// Unlike Insert it also sends GBabatID to identify the row, and the creation fields go to
        /// the procedure along with the update fields.
        /// </summary>
        public static void Update(BabatModel Babat, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_BabatUpdate";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GBabatID", Babat.GBabatID);
            cmd.Parameters.AddWithValue("@GBabatGroupID", Babat.GBabatGroupID);
            cmd.Parameters.AddWithValue("@BabatCode", Babat.BabatCode);
            cmd.Parameters.AddWithValue("@BabatName", Babat.BabatName);
            cmd.Parameters.AddWithValue("@IsActiv", Babat.IsActiv);
            cmd.Parameters.AddWithValue("@CreatedBy", Babat.CreatedBy);
            cmd.Parameters.AddWithValue("@CreatedDate", Babat.CreatedDate);
            cmd.Parameters.AddWithValue("@LastUpdatedBy", Babat.LastUpdatedBy);
            // As in Insert, a null LastUpdatedDate is sent as an empty string.
            cmd.Parameters.AddWithValue("@lastUpdatedDate", (object)Babat.LastUpdatedDate ?? "");
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Removes the single Babat row with this id directly from the Babat table rather than
        /// through a procedure.
        /// </summary>
        public static void Delete(Guid gBabatID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "DELETE FROM Babat WHERE GBabatID = @GBabatID";
            cmd.Parameters.AddWithValue("@GBabatID", gBabatID);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// The argument is matched against GBabatGroupID, so every Babat row in that group is
        /// deleted; a group with no rows deletes nothing and raises no error.
        /// </summary>
        public static void DeleteByGBabatID(Guid GBabatID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "DELETE FROM Babat WHERE GBabatGroupID = @GBabatGroupID";
            cmd.Parameters.AddWithValue("@GBabatGroupID", GBabatID);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Computes the next four-digit sequence for a group from existing codes. It takes
        /// characters 4 to 7 of each BabatCode, casts the largest to INT, adds 1, prefixes '000'
        /// and keeps the last four characters.
        /// </summary>
        public static string SelectGroupCode(Guid GBabatGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            // Example: a largest substring '0012' gives 12 + 1 = 13, then '00013', then '0013'.
            // With no rows in the group, MAX is NULL, the whole expression is NULL under default
            // settings, and ISNULL returns '0001'. A largest value of 9999 gives '00010000', which
            // is cut to '0000'. A substring that is not numeric makes the INT cast fail in SQL
            // Server.
            cmd.CommandText = @"SELECT ISNULL(RIGHT('000' + CAST(CAST(MAX(SUBSTRING(BabatCode,4,4)) AS INT) + 1 AS nvarchar(10)),4), '0001') FROM Babat
WHERE GBabatGroupID = @GBabatGroupID";
            cmd.Parameters.AddWithValue("@GBabatGroupID", GBabatGroupID);
            var res = cmd.ExecuteScalar();
            // If ExecuteScalar gives null, the method returns an empty string.
            string result = "";
            if (res != null) result = res.ToString();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }
    }
}
