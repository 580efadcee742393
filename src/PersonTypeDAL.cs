/*
 * Reads every row of the PersonType table into a list, turning each row into a PersonTypeModel
 * through ConvertDataRowToObject.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;

namespace CaldaNia
{
    public sealed class PersonTypeDAL
    {
        private static PersonTypeModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            PersonTypeModel PersonType = new PersonTypeModel();

            // PersonTypeID must be non-NULL integer text: a NULL becomes an empty string and
            // int.Parse throws.
            PersonType.PersonTypeID = int.Parse(iDataReader["PersonTypeID"].ToString());
            PersonType.PersonTypeTitle = iDataReader["PersonTypeTitle"].ToString();

            return PersonType;
        }

        public static List<PersonTypeModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "Select * from PersonType";
            List<PersonTypeModel> listPersonType = new List<PersonTypeModel>();

            try
            {
                // An empty table gives an empty list, not null.
                using (IDataReader iDataReader = sqlcom.ExecuteReader())
                {
                    while (iDataReader.Read())
                        listPersonType.Add(ConvertDataRowToObject(iDataReader));
                }
            }
            finally
            {
                // The finally block hands the connection back even when reading throws, which the
                // PassChkdDAL methods do not do.
                DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            }
            return listPersonType;
        }
    }
}
