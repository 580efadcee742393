/*
 * Loads the payment-request status codes and names through usp_RequestPardakhtStatusSelectAll,
 * using the same DpaConnectionManager command and connection steps as the detail data-access
 * class.
 */
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;
using System.Collections.Generic;
using System.Data.OleDb;
using DPA.CommonLibrary;

namespace CaldaNia
{
    public sealed class RequestPardakhtStatusDAL
    {
        #region Constructor

        /// <summary>
        /// The private constructor keeps this static-only class from being instantiated.
        /// </summary>
        private RequestPardakhtStatusDAL()
        {
        }

        #endregion

        private static RequestPardakhtStatusModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            RequestPardakhtStatusModel RequestPardakhtStatus = new RequestPardakhtStatusModel();
            // Unlike the detail mapping, this has no DBNull check: a NULL code turns into an empty
            // string, which byte.Parse rejects with FormatException.
            RequestPardakhtStatus.RequestPardakhtStatusCode = byte.Parse(iDataReader["RequestPardakhtStatusCode"].ToString());
            RequestPardakhtStatus.RequestPardakhtStatusName = iDataReader["RequestPardakhtStatusName"].ToString();
            return RequestPardakhtStatus;
        }

        /// <summary>
        /// Returns every row the procedure yields and closes the reader before the connection step;
        /// an empty table gives an empty list.
        /// </summary>
        public static List<RequestPardakhtStatusModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_RequestPardakhtStatusSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;
            IDataReader iDataReader = cmd.ExecuteReader();
            List<RequestPardakhtStatusModel> lst = new List<RequestPardakhtStatusModel>();
            while (iDataReader.Read()) lst.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lst;
        }
    }
}
