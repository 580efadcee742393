/*
 * Loads every LoyalKardexStatus row, each an integer code and a name, from the
 * usp_LoyalKardexStatusSelectAll procedure; there are no write methods. The command comes from
 * DpaConnectionManager.ConfigureCommand. The connection is handed to
 * DpaConnectionManager.CloseConnection after the reader is closed.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using JalnovoAccModel;

namespace CaldaNia
{
    public sealed class LoyalKardexStatusDAL
    {
        /// <summary>
        /// A NULL code leaves the model default; otherwise the code is parsed with int.Parse from
        /// its text. A NULL name becomes an empty string.
        /// </summary>
        private static LoyalKardexStatusModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            LoyalKardexStatusModel LoyalKardexStatus = new LoyalKardexStatusModel();
            if (iDataReader["LoyalKardexStatusCode"] != DBNull.Value)
                LoyalKardexStatus.LoyalKardexStatusCode = int.Parse(iDataReader["LoyalKardexStatusCode"].ToString());
            LoyalKardexStatus.LoyalKardexStatusName = iDataReader["LoyalKardexStatusName"].ToString();
            return LoyalKardexStatus;
        }

        public static List<LoyalKardexStatusModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_LoyalKardexStatusSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;
            IDataReader dr = cmd.ExecuteReader();
            List<LoyalKardexStatusModel> LoyalKardexStatusCol = new List<LoyalKardexStatusModel>();
            while (dr.Read())
            {
                LoyalKardexStatusCol.Add(ConvertDataRowToObject(dr));
            }
            dr.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return LoyalKardexStatusCol;
        }
    }
}
