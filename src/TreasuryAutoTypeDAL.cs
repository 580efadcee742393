/*
 * Loads the TreasuryAutoType lookup rows through one stored procedure and maps each one to a
 * TreasuryAutoTypeModel that carries only its code and name.
 */
#region NameSpaces
using JalnovoAccModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
#endregion

namespace CaldaNia
{
    public sealed class TreasuryAutoTypeDAL
    {
        #region Constructors
        private TreasuryAutoTypeDAL() { }
        #endregion

        #region Data Access

        /// <summary>
        /// Byte.Parse needs the code's text form to fall within 0 to 255, or it throws
        /// OverflowException. A NULL code is left unset, and a NULL name becomes an empty string.
        /// </summary>
        private static TreasuryAutoTypeModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            TreasuryAutoTypeModel treasuryAutoTypeModel = new TreasuryAutoTypeModel();

            if (!(iDataReader["TreasuryAutoTypeCode"] == DBNull.Value))
                treasuryAutoTypeModel.TreasuryAutoTypeCode = System.Byte.Parse(iDataReader["TreasuryAutoTypeCode"].ToString());

            treasuryAutoTypeModel.TreasuryAutoTypeName = iDataReader["TreasuryAutoTypeName"].ToString();
            return treasuryAutoTypeModel;
        }

        /// <summary>
        /// Returns all types.
        /// </summary>
        public static List<TreasuryAutoTypeModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "usp_TreasuryAutoTypeSelectAll";
            sqlcmd.CommandType = CommandType.StoredProcedure;

            List<TreasuryAutoTypeModel> treasuryAutoTypeModels = new List<TreasuryAutoTypeModel>();

            // Rows are mapped one at a time while the reader is open. The reader is closed before
            // CloseConnection receives the connection and the caller's transaction.
            IDataReader iDataReader = sqlcmd.ExecuteReader();
            while (iDataReader.Read())
                treasuryAutoTypeModels.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return treasuryAutoTypeModels;
        }
        #endregion
    }
}
