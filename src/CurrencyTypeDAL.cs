/*
 * Reads and writes currency type rows, plus the Coding2CurrencyType rows that link a GAccID to
 * currency types. It does this through static methods that mix stored procedures with inline
 * parameterised SQL. Each method gets its command from DpaConnectionManager.ConfigureCommand with
 * the optional connection, transaction and database name, runs it, and passes the command's
 * connection and the transaction to DpaConnectionManager.CloseConnection. CurrencyType rows are
 * mapped by ConvertDataRowToObject, while the link query maps its own columns. SelectAllForLookUp
 * returns the same rows as SelectAll, with one placeholder entry placed in front.
 */
using System;
using System.Collections.Generic;

using JalnovoAccModel;
using System.Data.SqlClient;
using System.Data;

namespace CaldaNia
{
    /// <summary>
    /// Contains CurrencyTypeDAL class.
    /// </summary>
    public sealed class CurrencyTypeDAL
    {

        #region Constructor
        /// <summary>
        /// The private class construct to prevent the creation of this class.
        /// </summary>
        private CurrencyTypeDAL()
        {
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Reads the reader's current row, so Read must already have returned true. CurrencyTypeID
        /// and GCurrencyTypeID are parsed from their text and must be non-NULL. The two names are
        /// taken with ToString, which does not throw on DBNull.
        /// </summary>
        private static CurrencyTypeModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            CurrencyTypeModel currencyTypeModel = new CurrencyTypeModel();
            

            currencyTypeModel.CurrencyTypeID = int.Parse(iDataReader["CurrencyTypeID"].ToString());
            currencyTypeModel.GCurrencyTypeID = new Guid(iDataReader["GCurrencyTypeID"].ToString());
            currencyTypeModel.CurrencyTypeName = iDataReader["CurrencyTypeName"].ToString();
            currencyTypeModel.CurrencyTypeEName = iDataReader["CurrencyTypeEName"].ToString();

            // GCompanyID is the only column tested for DBNull. When it is NULL, the model keeps
            // its default GCompanyID.
            if (iDataReader["GCompanyID"] != DBNull.Value)
                currencyTypeModel.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());

            return currencyTypeModel;
        }

        #endregion

        #region Public Methods

        #region Insert
        /// <summary>
        /// Creates a currency type.
        /// </summary>
        /// <returns>the saved id</returns>
        public static Guid Insert(string currencyTypeName, string currencyTypeEName, Guid gCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Only the two names are sent to usp_CurrencyTypeInsert, so the gCompanyID argument
            // does not reach the database.
            SqlCommand cmdInsert = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);           

            cmdInsert.CommandText = "usp_CurrencyTypeInsert";
            cmdInsert.CommandType = System.Data.CommandType.StoredProcedure;
            cmdInsert.Parameters.AddWithValue("@CurrencyTypeName", currencyTypeName);
            cmdInsert.Parameters.AddWithValue("@CurrencyTypeEName", currencyTypeEName);

            // The procedure must return the new Guid as the first column of its first row. If no
            // row comes back, ExecuteScalar returns null and ToString throws.
            Guid gsavedID = new Guid(cmdInsert.ExecuteScalar().ToString());
            DpaConnectionManager.CloseConnection(cmdInsert.Connection, sqlTran);

            return gsavedID;
        }
        #endregion

        #region Select        

        /// <summary>
        /// Uses inline SQL rather than a procedure. No match returns null, and only the first row
        /// is mapped.
        /// </summary>
        public static CurrencyTypeModel Select(Guid GcurrencyTypeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmdSelect = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);            

            cmdSelect.CommandText = "Select * From CurrencyType Where GCurrencyTypeID = @GCurrencyTypeID";
            cmdSelect.Parameters.AddWithValue("@GCurrencyTypeID", GcurrencyTypeID);

            IDataReader iDataReader = cmdSelect.ExecuteReader();
            CurrencyTypeModel currencyTypeModel = null;
            if (iDataReader.Read())
                currencyTypeModel = ConvertDataRowToObject(iDataReader);

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmdSelect.Connection, sqlTran);
            return currencyTypeModel;

        }
        
        /// <summary>
        /// Has no WHERE clause, so rows of every GCompanyID, including NULL, are returned.
        /// </summary>
        public static List<CurrencyTypeModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string strSql = @"SELECT * FROM [CurrencyType]";
            SqlCommand cmdSelect = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            
            cmdSelect.CommandText = strSql;
            List<CurrencyTypeModel> currencyTypeModelList = new List<CurrencyTypeModel>();

            IDataReader iDataReader = cmdSelect.ExecuteReader();

            while (iDataReader.Read())
                currencyTypeModelList.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmdSelect.Connection, sqlTran);

            return currencyTypeModelList;
        }


        #endregion


        #region Update

        /// <summary>
        /// Changes only the two names of the type identified by GcurrencyTypeID.
        /// </summary>
        public static void Update(Guid GcurrencyTypeID,string currencyTypeName,string currencyTypeEName, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmdUpdate = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);           

            cmdUpdate.CommandText = "usp_CurrencyTypeUpdate";
            cmdUpdate.CommandType = System.Data.CommandType.StoredProcedure;

            cmdUpdate.Parameters.AddWithValue("@GCurrencyTypeID", GcurrencyTypeID);
            cmdUpdate.Parameters.AddWithValue("@CurrencyTypeName", currencyTypeName);
            cmdUpdate.Parameters.AddWithValue("@CurrencyTypeEName", currencyTypeEName);

            cmdUpdate.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmdUpdate.Connection, sqlTran);

        }

        #endregion

        #region Delete

        /// <summary>
        /// Deletes only the CurrencyType row and leaves alone any price rows and
        /// Coding2CurrencyType links that refer to it. Whether the delete succeeds while they exist
        /// depends on the database's constraints.
        /// </summary>
        public static void Delete(Guid GcurrencyTypeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmdDelete = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);           

            cmdDelete.CommandText = "DELETE FROM CurrencyType WHERE GCurrencyTypeID = @GCurrencyTypeID";
            cmdDelete.CommandType = System.Data.CommandType.Text;
            cmdDelete.Parameters.AddWithValue("@GCurrencyTypeID", GcurrencyTypeID);

            cmdDelete.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmdDelete.Connection, sqlTran);

        }

        /// <summary>
        /// Lists the currency types linked to one account, each with its type name. The inner join
        /// drops any link whose GCurrencyTypeID has no CurrencyType row, so the list can be shorter
        /// than the account's link rows.
        /// </summary>
        public static List<Coding2CurrencyTypeModel> SelectCoding2CurrencyTpye(Guid GaccID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmdSelect = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);           


            string strSql = "Select Coding2CurrencyType.*, CurrencyType.CurrencyTypeName From Coding2CurrencyType ";
            strSql += "Inner Join CurrencyType On Coding2CurrencyType.GCurrencyTypeID = CurrencyType.GCurrencyTypeID ";
            strSql += " Where Coding2CurrencyType.GAccID = @GAccID";

            cmdSelect.CommandText = strSql;

            cmdSelect.Parameters.AddWithValue("@GAccID", GaccID);

            List<Coding2CurrencyTypeModel> mlist = new List<Coding2CurrencyTypeModel>();
            IDataReader iDataReader = cmdSelect.ExecuteReader();

            while (iDataReader.Read())
            {
                Coding2CurrencyTypeModel model = new Coding2CurrencyTypeModel();
                // These column names come from Coding2CurrencyType.* and must match the table's
                // columns exactly as spelled here.
                model.Coding2CurrencyTypelID = int.Parse(iDataReader["Coding2CurrencyTypelID"].ToString());
                model.GCoding2CurrencyTypelID = new Guid(iDataReader["GCoding2CurrencyTypelID"].ToString());
                model.GCurrencyTypeID = new Guid(iDataReader["GCurrencyTypeID"].ToString());
                model.GAccID = new Guid(iDataReader["GAccID"].ToString());
                model.CurrencyTypeName = iDataReader["CurrencyTypeName"].ToString();
                mlist.Add(model);
            }

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmdSelect.Connection, sqlTran);

            return mlist;
        }

        /// <summary>
        /// Inserts one account-to-type link. Nothing here checks for an identical existing link, so
        /// calling it twice with the same pair inserts whatever the table's constraints allow.
        /// </summary>
        public static void AddCoding2CurrencyType(Guid GcurrencyTypeID,Guid GaccID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string strSql = "Insert Into Coding2CurrencyType (GAccID, GCurrencyTypeID) Values ";
            strSql += " (@GAccID, @GCurrencyTypeID) ";


            SqlCommand cmdInsert = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);           

            cmdInsert.CommandText = strSql;
            cmdInsert.Parameters.AddWithValue("@GAccID", GaccID);
            cmdInsert.Parameters.AddWithValue("@GCurrencyTypeID", GcurrencyTypeID);            
            cmdInsert.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(cmdInsert.Connection, sqlTran);

        }

        /// <summary>
        /// Removes all of the account's links at once, not one type at a time. Calling this and
        /// then AddCoding2CurrencyType for each chosen type leaves the account linked to exactly
        /// that set.
        /// </summary>
        public static void DeSelectCoding2CurrencyType(Guid GaccID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string strSql = "Delete From Coding2CurrencyType Where GAccID = @GAccID ";

            SqlCommand cmdCountry = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);           

            cmdCountry.CommandText = strSql;
            cmdCountry.Parameters.AddWithValue("@GAccID", GaccID);            
            cmdCountry.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(cmdCountry.Connection, sqlTran);

        }

        /// <summary>
        /// Matches on the given name and returns null when nothing matches. If several rows share
        /// the name, the query has no ORDER BY, so which of them is mapped is not fixed.
        /// </summary>
        public static CurrencyTypeModel SelectByName(string currencyTypeName, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmdCountry = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);           
        

            cmdCountry.CommandText = "SELECT * from CurrencyType where currencyTypeName = @currencyTypeName";
            cmdCountry.Parameters.AddWithValue("@currencyTypeName", currencyTypeName);

            IDataReader iDataReader = cmdCountry.ExecuteReader();
            CurrencyTypeModel currencyTypeModel = null;
            if (iDataReader.Read())
                currencyTypeModel = ConvertDataRowToObject(iDataReader);
            // As in Select, the connection is passed to CloseConnection once the reader is done.
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmdCountry.Connection, sqlTran);
            return currencyTypeModel;
        }

        /// <summary>
        /// Builds a list whose first entry is a placeholder, followed by every CurrencyType row, so
        /// N rows give N + 1 entries.
        /// </summary>
        public static List<CurrencyTypeModel> SelectAllForLookUp( SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmdSelect = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
           
            cmdSelect.CommandText = "SELECT * FROM CurrencyType";
            List<CurrencyTypeModel> currencyTypeModelList = new List<CurrencyTypeModel>();
            // The placeholder is added before the reader opens, so it stays at index 0 even when
            // the table is empty. It has CurrencyTypeID zero, a default Guid and a fixed display
            // label, and its other fields keep their defaults.
            CurrencyTypeModel currencyTypeModel = new CurrencyTypeModel();
            currencyTypeModel.CurrencyTypeID = 0;
            currencyTypeModel.GCurrencyTypeID = new Guid();
            currencyTypeModel.CurrencyTypeName = "انتخاب نشده";
            currencyTypeModelList.Add(currencyTypeModel);
            IDataReader iDataReader = cmdSelect.ExecuteReader();

            while (iDataReader.Read())
                currencyTypeModelList.Add(ConvertDataRowToObject(iDataReader));

            // As in SelectAll, CloseConnection follows once the reader is done.
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmdSelect.Connection, sqlTran);
            return currencyTypeModelList;
        }

        #endregion
        #endregion

    }
}
