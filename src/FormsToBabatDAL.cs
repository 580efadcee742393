/*
 * Reads and writes the links between forms and babat entries. Rows are read from
 * View_FormsToBabat, mapped to FormsToBabatModel, and written through a stored procedure. Each
 * method opens its command with ConfigureCommand using an empty database name and closes it
 * through CloseConnection with the caller's transaction.
 */
using JalnovoAccModel;
using DPA.CommonLibrary;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace CaldaNia
{
    public sealed class FormsToBabatDAL
    {
        /// <summary>
        /// GUID columns that are NULL are skipped, so those properties keep their default. The
        /// three text columns become empty strings when NULL.
        /// </summary>
        private static FormsToBabatModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            FormsToBabatModel FormsToBabatModel = new FormsToBabatModel();
            if (iDataReader["GFormsToBabatID"] != System.DBNull.Value) FormsToBabatModel.GFormsToBabatID = new System.Guid(iDataReader["GFormsToBabatID"].ToString());
            if (iDataReader["GFormsID"] != System.DBNull.Value) FormsToBabatModel.GFormsID = new System.Guid(iDataReader["GFormsID"].ToString());
            if (iDataReader["GBabatID"] != System.DBNull.Value) FormsToBabatModel.GBabatID = new System.Guid(iDataReader["GBabatID"].ToString());
            FormsToBabatModel.BabatGroupName = iDataReader["BabatGroupName"].ToString();
            FormsToBabatModel.BabatCode = iDataReader["BabatCode"].ToString();
            FormsToBabatModel.BabatName = iDataReader["BabatName"].ToString();
            return FormsToBabatModel;
        }
        /// <summary>
        /// Sends only the form and babat ids. The procedure's scalar result is turned into a string
        /// and parsed as a Guid, so a NULL or non-GUID result throws a FormatException.
        /// </summary>
        public static System.Guid Insert(FormsToBabatModel FormsToBabat, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            sqlcmd.CommandText = "usp_FormsToBabatInsert";
            sqlcmd.CommandType = CommandType.StoredProcedure;
            sqlcmd.Parameters.AddWithValue("@GFormsID", FormsToBabat.GFormsID);
            sqlcmd.Parameters.AddWithValue("@GBabatID", FormsToBabat.GBabatID);
            System.Guid iResult = new System.Guid(System.Convert.ToString(sqlcmd.ExecuteScalar()));
            DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return iResult;
        }

        /// <summary>
        /// Reads every row of the view with no filter and maps each one through
        /// ConvertDataRowToObject.
        /// </summary>
        public static List<FormsToBabatModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            sqlcmd.CommandText = "SELECT * FROM View_FormsToBabat";
            IDataReader iDataReader = sqlcmd.ExecuteReader();
            List<FormsToBabatModel> FormsToBabatModelCollection = new List<FormsToBabatModel>();
            while (iDataReader.Read())
            {
                FormsToBabatModel FormsToBabatModel = ConvertDataRowToObject(iDataReader);
                FormsToBabatModelCollection.Add(FormsToBabatModel);
            }
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return FormsToBabatModelCollection;
        }

        /// <summary>
        /// Has no WHERE clause, so it removes every link in the FormsToBabat table, including links
        /// belonging to other forms.
        /// </summary>
        public static void DeleteAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            sqlcmd.CommandText = "DELETE FROM FormsToBabat";
            sqlcmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
        }
    }
}
