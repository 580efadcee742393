/*
 * Loads the whole BabatCodingTafzil lookup table into a list of models, each pairing an integer
 * code with a type name. SelectAll runs an inline SELECT * and maps each row through
 * ConvertDataRowToObject. It then closes the reader and passes the connection and transaction to
 * CloseConnection.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using WebsitePanel.EnterpriseServer;
using DPA.Utility;
using JalnovoAccModel;

namespace CaldaNia
{
    public sealed class BabatCodingTafzilDAL
    {
        private BabatCodingTafzilDAL() {  }

        private static BabatCodingTafzilModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            BabatCodingTafzilModel BabatCodingTafzil = new BabatCodingTafzilModel();
            // SysID and TafzilTypeCode keep the model's value when NULL; otherwise their text must
            // parse as an Int32.
            if (iDataReader["SysID"] != DBNull.Value) BabatCodingTafzil.SysID = int.Parse(iDataReader["SysID"].ToString());
            if (iDataReader["TafzilTypeCode"] != DBNull.Value) BabatCodingTafzil.TafzilTypeCode = int.Parse(iDataReader["TafzilTypeCode"].ToString());
            BabatCodingTafzil.TafzilTypeName = iDataReader["TafzilTypeName"].ToString();
            return BabatCodingTafzil;
        }

        public static List<BabatCodingTafzilModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand com = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            com.CommandText = "SELECT * FROM BabatCodingTafzil";
            IDataReader reader = com.ExecuteReader();
            List<BabatCodingTafzilModel> BabatCodingTafzilCollection = new List<BabatCodingTafzilModel>();
            while (reader.Read())
                BabatCodingTafzilCollection.Add(ConvertDataRowToObject(reader));
            reader.Close();
            DpaConnectionManager.CloseConnection(com.Connection, sqlTran);
            return BabatCodingTafzilCollection;
        }
    }
}
