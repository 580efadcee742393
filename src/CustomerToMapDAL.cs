/*
 * Stores and reads latitude/longitude pairs for customers in the CustomerToMap table, with insert,
 * select and delete-by-customer operations. Each method gets a command from
 * DpaConnectionManager.ConfigureCommand, runs one statement, then calls CloseConnection.
 * CloseConnection leaves the connection open when a transaction was passed, so several calls can
 * share one SqlTransaction.
 */
using JalnovoAccModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace CaldaNia
{
    public sealed class CustomerToMapDAL
    {
        /// <summary>
        /// The private constructor prevents instances; every member is static.
        /// </summary>
        private CustomerToMapDAL() { }

        #region Helpers
        /// <summary>
        /// Builds a model from the reader's current row. The Guid columns are parsed from their
        /// string form, so a NULL there, which becomes an empty string, throws FormatException. Lat
        /// and Lng stay as text.
        /// </summary>
        static CustomerToMapModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            CustomerToMapModel m = new CustomerToMapModel();

            m.GCustomerToMapId = new Guid(iDataReader["GCustomerToMapId"].ToString());
            m.GCustomerID = new Guid(iDataReader["GCustomerID"].ToString());
            m.CustName = iDataReader["CustName"].ToString();
            m.Lat = iDataReader["Lat"].ToString();
            m.Lng = iDataReader["Lng"].ToString();
            return m;
        }
        #endregion Helpers

        /// <summary>
        /// Lat and Lng are stored exactly as given, with no format check.
        /// </summary>
        public static void Insert(Guid GCustomerID,string Lat,string Lng, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "INSERT INTO CustomerToMap (GCustomerId, Lat, Lng) VALUES " +
                "(@GCustomerId, @Lat, @Lng)";

            cmd.Parameters.AddWithValue("@GCustomerID", GCustomerID);
            cmd.Parameters.AddWithValue("@Lat", Lat);
            cmd.Parameters.AddWithValue("@Lng", Lng);
            cmd.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }


        public static List<CustomerToMapModel> SelectAll(TblCustomerModel m_Customer, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The inner join drops mappings whose customer has no row in tblCustomer, and it
            // supplies CustName for each result.
            cmd.CommandText = @"SELECT [GCustomerToMapId],[CustomerToMap].[GCustomerId],[Lat],[Lng],[CustName]
  FROM [CustomerToMap] INNER JOIN tblCustomer ON [CustomerToMap].[GCustomerId] = tblCustomer.GCustomerID
WHERE [CustomerToMap].[GCustomerId] = @GCustomerId OR @GCustomerId IS NULL";
            // An empty Guid is sent as DBNull, which makes the IS NULL test true for every row, so
            // all mappings are returned. Any other id limits the results to that customer.
            if (m_Customer.GCustomerID == new Guid())
                cmd.Parameters.AddWithValue("@GCustomerID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCustomerID", m_Customer.GCustomerID);
            List<CustomerToMapModel> customerList = new List<CustomerToMapModel>();
            IDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
                customerList.Add(ConvertDataRowToObject(reader));
            reader.Close();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return customerList;
        }

        /// <summary>
        /// Deletes every mapping row for the customer. If no row matches, nothing happens and no
        /// error is raised.
        /// </summary>
        public static void DeleteByGCustomerID(Guid GCustomerID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"DELETE FROM CustomerToMap WHERE GCustomerID = @GCustomerID";
            cmd.Parameters.AddWithValue("@GCustomerID", GCustomerID);

            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
    }
}
