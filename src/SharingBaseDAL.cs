/*
 * Loads every row of the SharingBase table into a list of SharingBaseModel objects, mapping each
 * row through ConvertDataRowToObject while the reader is open.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;

namespace CaldaNia
{
    public sealed class SharingBaseDAL
    {
        private static SharingBaseModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            SharingBaseModel _info = new SharingBaseModel();

            // SharingBaseCode must parse as a byte, so a NULL or a value outside 0 to 255 throws.
            // GCompanyID is set only for non-NULL values.
            _info.SharingBaseCode = byte.Parse(iDataReader["SharingBaseCode"].ToString());
            _info.SharingBaseTitle = iDataReader["SharingBaseTitle"].ToString();
            if (iDataReader["GCompanyID"] != DBNull.Value)
                _info.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());


            return _info;
        }

        public static List<SharingBaseModel> SelectAll(SqlConnection sqlcon = null, 
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string query = @"Select * From SharingBase ";
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = query;

            List<SharingBaseModel> list = new List<SharingBaseModel>();

            IDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                list.Add(ConvertDataRowToObject(reader));
            }
            // Closing the reader lets the next command run on the same connection.
            reader.Close();
            return list;
        }
    }
}
