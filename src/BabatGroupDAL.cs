/*
 * Maps BabatGroup rows to BabatGroupModel objects and back through the usp_BabatGroup* stored
 * procedures, plus one inline query that proposes the next code. Every public method takes an
 * optional connection and transaction and passes them to DpaConnectionManager.ConfigureCommand to
 * get its command. It runs one statement, then hands the command's connection and the same
 * transaction to DpaConnectionManager.CloseConnection before returning. Select and SelectAll share
 * ConvertDataRowToObject to turn reader rows into models.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using JalnovoAccModel;

namespace CaldaNia
{
    public sealed class BabatGroupDAL
    {
        /// <summary>
        /// The private constructor keeps instances from being created outside the class, since
        /// every member is static.
        /// </summary>
        private BabatGroupDAL()
        {
        }

        /// <summary>
        /// Reads the row the reader is currently on, so Read must have returned true first. A NULL
        /// GBabatGroupID leaves the model's default id. A NULL BGCode or BGName becomes an empty
        /// string, because DBNull.ToString returns "".
        /// </summary>
        private static BabatGroupModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            BabatGroupModel BabatGroup = new BabatGroupModel();
            if (iDataReader["GBabatGroupID"] != DBNull.Value)
                BabatGroup.GBabatGroupID = new Guid(iDataReader["GBabatGroupID"].ToString());
            BabatGroup.BGCode = iDataReader["BGCode"].ToString();
            BabatGroup.BGName = iDataReader["BGName"].ToString();
            return BabatGroup;
        }

        public static Guid Insert(BabatGroupModel BabatGroup, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_BabatGroupInsert";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@BGCode", BabatGroup.BGCode);
            cmd.Parameters.AddWithValue("@BGName", BabatGroup.BGName);
            // The procedure must return the new id as the first column of the first row. A null
            // result becomes "" through Convert.ToString, and the Guid constructor then throws
            // FormatException.
            Guid ID = new Guid(Convert.ToString(cmd.ExecuteScalar()));
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return ID;
        }

        public static BabatGroupModel Select(Guid gBabatGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_BabatGroupSelect";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GBabatGroupID", gBabatGroupID);
            IDataReader dr = cmd.ExecuteReader();
            BabatGroupModel BabatGroup = null;
            // Only the first row is mapped; null is returned when the id matches nothing.
            if (dr.Read())
                BabatGroup = ConvertDataRowToObject(dr);
            dr.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return BabatGroup;
        }

        public static List<BabatGroupModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_BabatGroupSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;
            IDataReader dr = cmd.ExecuteReader();
            List<BabatGroupModel> BabatGroupCol = new List<BabatGroupModel>();
            while (dr.Read())
            {
                BabatGroupCol.Add(ConvertDataRowToObject(dr));
            }
            dr.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return BabatGroupCol;
        }

        public static DataSet SelectAllByDataSet(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_BabatGroupSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;
            // Runs the same procedure as SelectAll but fills a DataSet through
            // DpaConnectionManager.ExecuteDataset, so callers get the columns as returned rather
            // than mapped models.
            DataSet ds = DpaConnectionManager.ExecuteDataset(cmd);
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return ds;
        }

        public static void Update(BabatGroupModel BabatGroup, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_BabatGroupUpdate";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GBabatGroupID", BabatGroup.GBabatGroupID);
            cmd.Parameters.AddWithValue("@BGCode", BabatGroup.BGCode);
            cmd.Parameters.AddWithValue("@BGName", BabatGroup.BGName);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        public static void Delete(Guid GBabatGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_BabatGroupDelete";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GBabatGroupID", GBabatGroupID);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        public static string SelectBGCode(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            // Builds the next three-character code from the largest numeric BGCode. With an empty
            // table, ISNULL gives 0 and the result is '001'. With a maximum of 41, the text '0042'
            // is cut by RIGHT to '042'. Every BGCode must cast to INT, or the query raises a SQL
            // error. No CommandType is set, so it runs as plain text.
            cmd.CommandText = @"SELECT RIGHT('00' + CAST(ISNULL(MAX(CAST(BGCode AS INT)), 0) + 1 AS NVARCHAR(10)), 3) FROM BabatGroup";
            Object res = cmd.ExecuteScalar();
            string BGCode = "";
            // When ExecuteScalar returns null, the method returns an empty string.
            if (res != null)
                BGCode = res.ToString();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return BGCode;
        }
    }
}
