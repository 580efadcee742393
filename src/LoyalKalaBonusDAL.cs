/*
 * Reads and writes LoyalKalaBonus rows through the usp_LoyalKalaBonus* stored procedures. Each row
 * links a GLoyalKardexId and a GKalaId with a KalaPercent and a KalaPrice. Every public method
 * builds its command with DpaConnectionManager.ConfigureCommand from the optional connection and
 * transaction, and passes both back to DpaConnectionManager.CloseConnection after executing. On
 * reads, nullable columns are checked against DBNull before conversion. On writes, Insert and
 * Update send a zero Guid as SQL NULL, so an unset reference is stored as NULL and read back as
 * the model's default. Select and SelectAll share ConvertDataRowToObject for mapping.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using JalnovoAccModel;

namespace CaldaNia
{
    public sealed class LoyalKalaBonusDAL
    {
        /// <summary>
        /// Every column is treated as optional: a DBNull leaves that property at the model default.
        /// Decimals are parsed with decimal.Parse from the text of the reader value's ToString, and
        /// both steps use the current culture's number format.
        /// </summary>
        private static LoyalKalaBonusModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            LoyalKalaBonusModel LoyalKalaBonus = new LoyalKalaBonusModel();
            if (iDataReader["LoyalKalaBonusId"] != DBNull.Value)
                LoyalKalaBonus.LoyalKalaBonusId = new Guid(iDataReader["LoyalKalaBonusId"].ToString());
            if (iDataReader["GLoyalKardexId"] != DBNull.Value)
                LoyalKalaBonus.GLoyalKardexId = new Guid(iDataReader["GLoyalKardexId"].ToString());
            if (iDataReader["GKalaId"] != DBNull.Value)
                LoyalKalaBonus.GKalaId = new Guid(iDataReader["GKalaId"].ToString());
            if (iDataReader["KalaPercent"] != DBNull.Value)
                LoyalKalaBonus.KalaPercent = decimal.Parse(iDataReader["KalaPercent"].ToString());
            if (iDataReader["KalaPrice"] != DBNull.Value)
                LoyalKalaBonus.KalaPrice = decimal.Parse(iDataReader["KalaPrice"].ToString());
            return LoyalKalaBonus;
        }

        public static Guid Insert(LoyalKalaBonusModel LoyalKalaBonus, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_LoyalKalaBonusInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            // A Guid equal to default(Guid) is sent as DBNull.Value instead of the zero id. The
            // same rule applies to GKalaId below and to all three ids in Update.
            if (LoyalKalaBonus.GLoyalKardexId == default(Guid))
                cmd.Parameters.AddWithValue("@GLoyalKardexId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GLoyalKardexId", LoyalKalaBonus.GLoyalKardexId);

            if (LoyalKalaBonus.GKalaId == default(Guid))
                cmd.Parameters.AddWithValue("@GKalaId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaId", LoyalKalaBonus.GKalaId);

            // Percent and price are sent as given, with no NULL mapping, so a zero is stored as
            // zero.
            cmd.Parameters.AddWithValue("@KalaPercent", LoyalKalaBonus.KalaPercent);
            cmd.Parameters.AddWithValue("@KalaPrice", LoyalKalaBonus.KalaPrice);

            // The procedure must return the new id as the first column of the first row. A null
            // result becomes "", and the Guid constructor then throws FormatException.
            Guid ID = new Guid(Convert.ToString(cmd.ExecuteScalar()));
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return ID;
        }

        public static LoyalKalaBonusModel Select(Guid loyalKalaBonusId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_LoyalKalaBonusSelect";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@LoyalKalaBonusId", loyalKalaBonusId);
            IDataReader dr = cmd.ExecuteReader();
            LoyalKalaBonusModel LoyalKalaBonus = null;
            // Only the first row is mapped; null is returned when the id matches nothing.
            if (dr.Read())
                LoyalKalaBonus = ConvertDataRowToObject(dr);
            dr.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return LoyalKalaBonus;
        }

        public static List<LoyalKalaBonusModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_LoyalKalaBonusSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;
            IDataReader dr = cmd.ExecuteReader();
            List<LoyalKalaBonusModel> LoyalKalaBonusCol = new List<LoyalKalaBonusModel>();
            while (dr.Read())
            {
                LoyalKalaBonusCol.Add(ConvertDataRowToObject(dr));
            }
            dr.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return LoyalKalaBonusCol;
        }

        public static DataSet SelectAllByDataSet(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_LoyalKalaBonusSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;
            // Runs the same procedure as SelectAll but returns the DataSet from
            // DpaConnectionManager.ExecuteDataset without mapping rows to models.
            DataSet ds = DpaConnectionManager.ExecuteDataset(cmd);
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return ds;
        }

        public static void Update(LoyalKalaBonusModel LoyalKalaBonus, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_LoyalKalaBonusUpdate";
            cmd.CommandType = CommandType.StoredProcedure;

            // The key itself goes through the same zero-to-NULL mapping as the two references.
            if (LoyalKalaBonus.LoyalKalaBonusId == default(Guid))
                cmd.Parameters.AddWithValue("@LoyalKalaBonusId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@LoyalKalaBonusId", LoyalKalaBonus.LoyalKalaBonusId);

            if (LoyalKalaBonus.GLoyalKardexId == default(Guid))
                cmd.Parameters.AddWithValue("@GLoyalKardexId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GLoyalKardexId", LoyalKalaBonus.GLoyalKardexId);

            if (LoyalKalaBonus.GKalaId == default(Guid))
                cmd.Parameters.AddWithValue("@GKalaId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GKalaId", LoyalKalaBonus.GKalaId);

            cmd.Parameters.AddWithValue("@KalaPercent", LoyalKalaBonus.KalaPercent);
            cmd.Parameters.AddWithValue("@KalaPrice", LoyalKalaBonus.KalaPrice);

            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        public static void Delete(Guid loyalKalaBonusId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_LoyalKalaBonusDelete";
            cmd.CommandType = CommandType.StoredProcedure;
            // The id is sent exactly as given, without the zero-to-NULL mapping that Insert and
            // Update apply.
            cmd.Parameters.AddWithValue("@LoyalKalaBonusId", loyalKalaBonusId);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
    }
}
