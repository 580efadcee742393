/*
 * Reads every row of the CostKind table into CostKindModel objects. SelectAll gets a command from
 * DpaConnectionManager.ConfigureCommand using the caller's optional connection, transaction and
 * database name. It maps each row with ConvertDataRowToObject, then passes the connection and
 * transaction to CloseConnection.
 */
namespace CaldaNia
{
    using JalnovoAccModel;
    using DPA.CommonLibrary;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    public sealed class CostKindDAL
    {
        /// <summary>
        /// CostKindID goes through ToString and int.Parse, so a NULL there becomes an empty string
        /// and throws FormatException.
        /// </summary>
        private static CostKindModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            return new CostKindModel { 
                CostKindID = int.Parse(iDataReader["CostKindID"].ToString()),
                CostKindTitle = iDataReader["CostKindTitle"].ToString()
            };
        }

        public static List<CostKindModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "Select * From CostKind";
            List<CostKindModel> list = new List<CostKindModel>();
            using (IDataReader reader = cmd.ExecuteReader())
            {
                for (; reader.Read(); list.Add(ConvertDataRowToObject(reader)))
                {
                }
            }
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return list;
        }
    }
}
