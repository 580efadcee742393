/*
 * Stores and reads contact requests. Insert and Select call stored procedures, while SelectAll
 * queries the ContactUs table directly, and all three share ConvertDataRowToObject to map rows.
 * Each call configures a command from the caller's optional connection, transaction and database
 * name, and passes them to CloseConnection when done.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using JalnovoAccModel;
using DPA.CommonLibrary;

namespace CaldaNia
{
    public sealed class ContactUsDAL
    {
        /// <summary>
        /// The private constructor keeps the class from being instantiated, since every member is
        /// static.
        /// </summary>
        private ContactUsDAL()
        {
        }

        /// <summary>
        /// GContactusID is parsed without a NULL check, so every row must carry it. The text
        /// columns become empty strings when NULL.
        /// </summary>
        static ContactUsModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            ContactUsModel item = new ContactUsModel();
            item.GContactusID = new Guid(iDataReader["GContactusID"].ToString());
            item.CompanyName = iDataReader["CompanyName"].ToString();
            item.ManagerName = iDataReader["ManagerName"].ToString();
            item.ManagerMobile = iDataReader["ManagerMobile"].ToString();
            item.CompanyPhone = iDataReader["CompanyPhone"].ToString();
            item.Registerby = iDataReader["Registerby"].ToString();
            item.RegisterDate = iDataReader["RegisterDate"].ToString();
            return item;
        }

        /// <summary>
        /// Passes every model field to usp_ContantusInsert and returns the Guid from the first
        /// column of the procedure's first result row. The procedure must return that value,
        /// because a null scalar makes ToString() throw.
        /// </summary>
        public static Guid Insert(ContactUsModel ContactUs, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_ContantusInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@GContactusID", ContactUs.GContactusID);
            cmd.Parameters.AddWithValue("@CompanyName", ContactUs.CompanyName);
            cmd.Parameters.AddWithValue("@ManagerName", ContactUs.ManagerName);
            cmd.Parameters.AddWithValue("@ManagerMobile", ContactUs.ManagerMobile);
            cmd.Parameters.AddWithValue("@CompanyPhone", ContactUs.CompanyPhone);
            cmd.Parameters.AddWithValue("@Registerby", ContactUs.Registerby);
            cmd.Parameters.AddWithValue("@RegisterDate", ContactUs.RegisterDate);

            Guid id = new Guid(cmd.ExecuteScalar().ToString());
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return id;
        }

        /// <summary>
        /// Returns the contact request whose GContactusID the argument holds, or null if there is
        /// none.
        /// </summary>
        public static ContactUsModel Select(ContactUsModel ContactUs, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_ContantusSelect";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GContactusID", ContactUs.GContactusID);

            IDataReader iDataReader = cmd.ExecuteReader();
            ContactUsModel item = null;
            // Only the first row is read, and any further rows from the procedure are ignored.
            if (iDataReader.Read())
            {
                item = ConvertDataRowToObject(iDataReader);
            }
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return item;
        }

        public static List<ContactUsModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "Select * from [ContactUs]";
            cmd.CommandType = CommandType.Text;

            List<ContactUsModel> list = new List<ContactUsModel>();
            // The using block closes the reader even if mapping a row throws. SELECT * must return
            // every column the converter reads.
            using (IDataReader iDataReader = cmd.ExecuteReader())
            {
                while (iDataReader.Read())
                {
                    list.Add(ConvertDataRowToObject(iDataReader));
                }
            }
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return list;
        }
    }
}
