/*
 * Reads, adds and removes CustomerToPerson rows that link a customer GUID to person types. Each
 * method gets a command from DpaConnectionManager.ConfigureCommand using the optional connection,
 * transaction and database name, and runs one statement. It then passes the command's connection
 * and the same transaction to CloseConnection before returning. Read rows become
 * CustomerToPersoModel objects through ConvertDataRowToObject.
 */
namespace CaldaNia
{
    using JalnovoAccModel;
    using DPA.CommonLibrary;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    public sealed class CustomerToPersonDAL
    {
        /// <summary>
        /// Only GCompanyID is checked for DBNull. In the other four columns NULL gives an empty
        /// string, so int.Parse or the Guid constructor throws FormatException.
        /// </summary>
        private static CustomerToPersoModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            CustomerToPersoModel model = new CustomerToPersoModel {
                PersonTypeID = int.Parse(iDataReader["PersonTypeID"].ToString()),
                GCustomerID = new Guid(iDataReader["GCustomerID"].ToString()),
                GCustomerToPersonTypeID = new Guid(iDataReader["GCustomerToPersonTypeID"].ToString()),
                CustomerToPersonTypeID = int.Parse(iDataReader["CustomerToPersonTypeID"].ToString())
            };
            if (iDataReader["GCompanyID"] != DBNull.Value)
            {
                model.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            }
            return model;
        }

        public static List<CustomerToPersoModel> SelectByCustomerID(Guid GCustomerID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM CustomerToPerson where GCustomerID = @GCustomerID";
            cmd.Parameters.AddWithValue("@GCustomerID", GCustomerID);
            List<CustomerToPersoModel> list = new List<CustomerToPersoModel>();
            IDataReader reader = cmd.ExecuteReader();
            // The loop body is empty: after each successful Read, the increment clause maps and
            // adds the current row. A customer with no rows gives an empty list, not null.
            for (; reader.Read(); list.Add(ConvertDataRowToObject(reader)))
            {
            }
            reader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return list;
        }

        public static Guid Insert(int PersonTypeID, Guid GCustomerID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The new key is made with NEWID() inside the batch and returned by the final SELECT,
            // so ExecuteScalar yields it as the first column of the only row. GCompanyID is not
            // set by this insert.
            string cmdText = " DECLARE @GCustomerToPersonTypeID uniqueidentifier\r\n                                SET @GCustomerToPersonTypeID = NEWID()\r\n                                INSERT INTO CustomerToPerson (GCustomerToPersonTypeID, GCustomerID, PersonTypeID) VALUES (\r\n                        \t\t@GCustomerToPersonTypeID, @GCustomerID, @PersonTypeID )\r\n                                SELECT @GCustomerToPersonTypeID AS CustomerToPersonID";
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = cmdText;
            cmd.Parameters.AddWithValue("@GCustomerID", GCustomerID);
            cmd.Parameters.AddWithValue("@PersonTypeID", PersonTypeID);
            Guid gguid = new Guid(cmd.ExecuteScalar().ToString());
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return gguid;
        }

        public static void Delete(Guid GCustomerID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Removes every link row for the customer in one statement; when nothing matches, zero
            // rows are affected and no error is raised.
            cmd.CommandText = "DELETE FROM CustomerToPerson where GCustomerID = @GCustomerID";
            cmd.Parameters.AddWithValue("@GCustomerID", GCustomerID);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
    }
}
