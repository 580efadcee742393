// *************** Generated on 07/01/2020 9:44:02 AM ***************  
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using JalnovoAccModel;

namespace CaldaNia
{
    /// <summary>
    /// Maps the rows returned by the usp_KalaBonusTypeSelectAll stored procedure into a list of
    /// KalaBonusTypeModel objects, one per row, with ConvertDataRowToObject copying each row while
    /// SelectAll owns the command, the reader and the release of the connection.
    /// </summary>
    public sealed class KalaBonusTypeDAL
    {

		/// <summary>
        /// Loads a KalaBonusTypeModel from a IDataReader object.
        /// </summary>
        private static KalaBonusTypeModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            KalaBonusTypeModel KalaBonusType = new KalaBonusTypeModel();
            // A DBNull code leaves the property at the model's initial value; otherwise the value
            // is read through its text form with byte.Parse, so it must fit 0 to 255.
            if (iDataReader["KalaBonusTypeCode"] != DBNull.Value)
                KalaBonusType.KalaBonusTypeCode = byte.Parse(iDataReader["KalaBonusTypeCode"].ToString());
            // DBNull.ToString() gives an empty string, so a missing name becomes "" rather than
            // null.
            KalaBonusType.KalaBonusTypeName = iDataReader["KalaBonusTypeName"].ToString();
            return KalaBonusType;
        }
		
		
		
        /// <summary>
        /// Returns the collection of KalaBonusTypeModels retrieved from the database.
        /// </summary>
        public static List<KalaBonusTypeModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");          
			sqlCmd.CommandText = "usp_KalaBonusTypeSelectAll";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            IDataReader iDataReader = sqlCmd.ExecuteReader();
            List<KalaBonusTypeModel> lstKalaBonusType = new List<KalaBonusTypeModel>();
            while (iDataReader.Read())
                lstKalaBonusType.Add(ConvertDataRowToObject(iDataReader));
            // The reader is closed before CloseConnection is called, because the connection stays
            // busy while a reader is open on it.
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return lstKalaBonusType;
        }

    }
}
