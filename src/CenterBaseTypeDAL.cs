/*
 * Loads all center base types by running the usp_CenterBaseTypeSelectAll stored procedure and
 * mapping each returned row to a CenterBaseTypeModel. The call is wrapped in the same
 * ConfigureCommand and CloseConnection pairing, using the caller's connection and transaction.
 */
#region Using

using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;

#endregion

namespace CaldaNia
{
    public sealed class CenterBaseTypeDAL
    {
        #region Private Memebers

        /// <summary>
        /// CenterBaseTypeCode has no NULL check, so a NULL code makes byte.Parse throw, while a
        /// NULL title becomes an empty string.
        /// </summary>
        private static CenterBaseTypeModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            CenterBaseTypeModel returnValue = new CenterBaseTypeModel();
            returnValue.CenterBaseTypeCode = byte.Parse(iDataReader["CenterBaseTypeCode"].ToString());
            returnValue.CenterBaseTypeTitle = iDataReader["CenterBaseTypeTitle"].ToString();
            return returnValue;
        }

        #endregion

        #region INSERT, UPDATE, DELETE, SELECT

        public static List<CenterBaseTypeModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = "usp_CenterBaseTypeSelectAll";
            // CommandType must be StoredProcedure because CommandText holds a procedure name
            // rather than SQL text; no parameters are passed.
            sqlCommand.CommandType = CommandType.StoredProcedure;

            List<CenterBaseTypeModel> returnValue = new List<CenterBaseTypeModel>();

            IDataReader iDataReader = sqlCommand.ExecuteReader();
            while (iDataReader.Read())
            {
                returnValue.Add(ConvertDataRowToObject(iDataReader));
            }

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return returnValue;
        }

        #endregion
    }
}
