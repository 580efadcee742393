/*
 * Manages rows of the Forms table as FormsModel objects. Insert and Update go through the
 * usp_FormsInsert and usp_FormsUpdate stored procedures. Select and SelectAll run inline SELECT
 * statements and map each row with ConvertDataRowToObject. Each public method gets its command
 * from DpaConnectionManager.ConfigureCommand using the optional connection, transaction and
 * database name, and hands that connection and transaction to CloseConnection after the work.
 */
namespace CaldaNia
{
    using JalnovoAccModel;
    using DPA.CommonLibrary;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    public sealed class FormsDAL
    {
        /// <summary>
        /// The private constructor means the class is used only through its static methods.
        /// </summary>
        private FormsDAL()
        {
        }

        /// <summary>
        /// FormsID and GFormsID must be non-null, because the empty string a NULL produces makes
        /// int.Parse or the Guid constructor throw. FormCode, FormName and FirstNo turn NULL into
        /// an empty string. ResetCounter and OperKind keep their defaults when NULL.
        /// </summary>
        private static FormsModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            FormsModel model = new FormsModel {
                FormsID = int.Parse(iDataReader["FormsID"].ToString()),
                GFormsID = new Guid(iDataReader["GFormsID"].ToString()),
                FormCode = iDataReader["FormCode"].ToString(),
                FormName = iDataReader["FormName"].ToString(),
                FirstNo = iDataReader["FirstNo"].ToString()
            };
            if (iDataReader["ResetCounter"] != DBNull.Value)
            {
                // A bit column reads back as a Boolean whose ToString is "True" or "False", which
                // bool.Parse accepts.
                model.ResetCounter = bool.Parse(iDataReader["ResetCounter"].ToString());
            }
            if (iDataReader["OperKind"] != DBNull.Value)
            {
                model.OperKind = int.Parse(iDataReader["OperKind"].ToString());
            }
            return model;
        }

        public static int Insert(string formCode, string formName, string FirstNo, bool ResetCounter, int OperKind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_FormsInsert";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@FormCode", formCode);
            cmd.Parameters.AddWithValue("@FormName", formName);
            cmd.Parameters.AddWithValue("@FirstNo", FirstNo);
            cmd.Parameters.AddWithValue("@ResetCounter", ResetCounter);
            cmd.Parameters.AddWithValue("@OperKind", OperKind);
            // The result is the first column of the first returned row. A null scalar converts to
            // 0, while DBNull throws InvalidCastException.
            int result = Convert.ToInt32(cmd.ExecuteScalar());
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }

        /// <summary>
        /// Returns null when no row has this FormsID; otherwise the first row read is mapped.
        /// </summary>
        public static FormsModel Select(int formsID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM [Forms] WHERE [FormsID] = @FormsID";
            cmd.Parameters.AddWithValue("@FormsID", formsID);
            IDataReader reader = cmd.ExecuteReader();
            FormsModel model = null;
            if (reader.Read())
            {
                model = ConvertDataRowToObject(reader);
            }
            reader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return model;
        }

        public static List<FormsModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM [Forms]";
            IDataReader reader = cmd.ExecuteReader();
            List<FormsModel> list = new List<FormsModel>();
            // Each Read advances one row until none remain, so an empty table gives an empty list.
            while (reader.Read())
            {
                list.Add(ConvertDataRowToObject(reader));
            }
            reader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return list;
        }

        /// <summary>
        /// formsID picks the row, and the other five values are sent on every call, so a caller
        /// that changes one field must pass the current values of the rest.
        /// </summary>
        public static void Update(int formsID, string formCode, string formName, string FirstNo, bool ResetCounter, int OperKind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_FormsUpdate";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@FormsID", formsID);
            cmd.Parameters.AddWithValue("@FormCode", formCode);
            cmd.Parameters.AddWithValue("@FormName", formName);
            cmd.Parameters.AddWithValue("@FirstNo", FirstNo);
            cmd.Parameters.AddWithValue("@ResetCounter", ResetCounter);
            cmd.Parameters.AddWithValue("@OperKind", OperKind);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
    }
}
