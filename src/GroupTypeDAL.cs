/*
 * Loads group types for one system type code by running the stored procedure
 * usp_GroupTypeSelectAll. Each row is mapped with ConvertDataRowToObject, and the reader is closed
 * before the connection and transaction go to DpaConnectionManager.CloseConnection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;

namespace CaldaNia
{
    public sealed class GroupTypeDAL
    {
        private static GroupTypeModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            GroupTypeModel type = new GroupTypeModel();
            
            // The integer columns are set only when not NULL, so a NULL leaves the model's default
            // in place; a NULL GroupTypeName becomes an empty string.
            if (iDataReader["GroupTypeCode"] != DBNull.Value) type.GroupTypeCode = int.Parse(iDataReader["GroupTypeCode"].ToString());
            type.GroupTypeName = iDataReader["GroupTypeName"].ToString();
            if (iDataReader["SystemTypeCode"] != DBNull.Value) type.SystemTypeCode = int.Parse(iDataReader["SystemTypeCode"].ToString());

            return type;
        }

        public static List<GroupTypeModel> SelectAll(int SystemTypeCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        { 
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_GroupTypeSelectAll";
            // CommandType must be StoredProcedure because CommandText holds a procedure name, not
            // a SQL statement.
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@SystemTypeCode", SystemTypeCode);
            IDataReader iDataReader = command.ExecuteReader();
            List<GroupTypeModel> types = new List<GroupTypeModel>();

            while (iDataReader.Read())
                types.Add(ConvertDataRowToObject(iDataReader));
           
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
            return types;
        }
    }
}
