/*
 * Maps currency price rows in SQL Server to CurrencyPriceModel objects through static methods that
 * keep no state between calls. Each method gets its SqlCommand from
 * DpaConnectionManager.ConfigureCommand, passing the optional connection, transaction and database
 * name. It sets a stored procedure name or inline parameterised SQL, runs the command, and hands
 * the command's connection and the transaction to DpaConnectionManager.CloseConnection.
 * SelectByCurrencyTypeIDTop is the one exception: it makes that call only when it was given no
 * connection. Select, SelectByCurrencyTypeID, SelectAll and SelectPriceByDate map rows through
 * ConvertDataRowToObject, while SelectTopOfPricesUnderDate maps its joined columns itself.
 */
using System;
using System.Collections.Generic;

using JalnovoAccModel;
using System.Data.SqlClient;
using System.Data;



namespace CaldaNia
{
    /// <summary>
    /// Contains CurrencyPriceDAL class.
    /// </summary>
    public sealed class CurrencyPriceDAL
    {

        #region Constructor
        /// <summary>
        /// The private class construct to prevent the creation of this class.
        /// </summary>
        private CurrencyPriceDAL()
        {
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Builds a model from the reader's current row, so the caller must already have called
        /// Read and got true. Every value goes through ToString and is then parsed.
        /// CurrencyPriceID, GCurrencyPriceID, GCurrencyTypeID and Price must therefore be non-NULL,
        /// because DBNull turns into text that int.Parse, the Guid constructor and decimal.Parse
        /// reject with a FormatException.
        /// </summary>
        private static CurrencyPriceModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            CurrencyPriceModel currencyPriceModel = new CurrencyPriceModel();            

            currencyPriceModel.CurrencyPriceID = int.Parse(iDataReader["CurrencyPriceID"].ToString());
            currencyPriceModel.GCurrencyPriceID = new Guid(iDataReader["GCurrencyPriceID"].ToString());
            currencyPriceModel.GCurrencyTypeID = new Guid(iDataReader["GCurrencyTypeID"].ToString());
            // EffectiveDate is kept as the column's text form rather than parsed, so its format
            // depends on the column's SQL type and on the current culture.
            currencyPriceModel.EffectiveDate = iDataReader["EffectiveDate"].ToString();
            // The decimal is formatted and parsed back under the same current culture, so the
            // round trip keeps its value.
            currencyPriceModel.Price = decimal.Parse(iDataReader["Price"].ToString());

            return currencyPriceModel;
        }

        #endregion

        #region Public Methods

        #region Insert
        /// <summary>
        /// Creates a currency price.
        /// </summary>
        /// <returns>the saved id</returns>
        public static Guid Insert(Guid GcurrencyTypeID, string effectiveDate, decimal price, Guid gCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The company id goes only to the insert procedure. No method in this class reads it
            // back or filters by it.
            SqlCommand cmdInsert = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);           

            cmdInsert.CommandText = "usp_CurrencyPriceInsert";
            cmdInsert.CommandType = System.Data.CommandType.StoredProcedure;
            cmdInsert.Parameters.AddWithValue("@GCurrencyTypeID", GcurrencyTypeID);
            cmdInsert.Parameters.AddWithValue("@EffectiveDate", effectiveDate);
            cmdInsert.Parameters.AddWithValue("@Price", price);
            cmdInsert.Parameters.AddWithValue("@GCompanyID", gCompanyID);


            // ExecuteScalar yields the first column of the first row, so usp_CurrencyPriceInsert
            // must return the new Guid there. If no row comes back, the result is null and
            // ToString throws; a value that is not a Guid makes the Guid constructor throw.
            Guid gsavedID = new Guid(cmdInsert.ExecuteScalar().ToString());
            DpaConnectionManager.CloseConnection(cmdInsert.Connection, sqlTran);

            return gsavedID;

        }
        #endregion

        #region Select        

        /// <summary>
        /// Looks up one price by its Guid and returns null when the procedure yields no row.
        /// </summary>
        public static CurrencyPriceModel Select(Guid GcurrencyPriceID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmdSelect = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);            

            cmdSelect.CommandText = "usp_CurrencyPriceSelect";
            cmdSelect.CommandType = System.Data.CommandType.StoredProcedure;
            cmdSelect.Parameters.AddWithValue("@GCurrencyPriceID", GcurrencyPriceID);

            IDataReader iDataReader = cmdSelect.ExecuteReader();
            CurrencyPriceModel currencyPriceModel = null;

            // Only the first row is mapped, and any further rows are ignored.
            if (iDataReader.Read())
                currencyPriceModel = ConvertDataRowToObject(iDataReader);

            // The reader is closed before the connection is handed on, because a SqlConnection
            // cannot run another command while a reader is open on it unless multiple active
            // result sets are enabled.
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmdSelect.Connection, sqlTran);
            return currencyPriceModel;

        }
       
        /// <summary>
        /// Returns every price of one currency type in the order the procedure gives them. An
        /// unknown type gives an empty list, not null.
        /// </summary>
        public static List<CurrencyPriceModel> SelectByCurrencyTypeID(Guid GcurrencyTypeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmdCountry = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);            

            cmdCountry.CommandText = "usp_CurrencyPriceSelectByCurrencyTypeID";
            cmdCountry.CommandType = System.Data.CommandType.StoredProcedure;
            List<CurrencyPriceModel> currencyPriceModelList = new List<CurrencyPriceModel>();            
            cmdCountry.Parameters.AddWithValue("@GCurrencyTypeID", GcurrencyTypeID);
            
            IDataReader iDataReader = cmdCountry.ExecuteReader();
            while (iDataReader.Read())
                currencyPriceModelList.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmdCountry.Connection, sqlTran);

            return currencyPriceModelList;
        }

        /// <summary>
        /// Returns the raw scalar, which is null when the procedure yields no row and DBNull when
        /// the first column is NULL. A connection this method opened itself is closed here; a
        /// connection passed in by the caller stays open, and the caller owns it afterwards.
        /// </summary>
        public static object SelectByCurrencyTypeIDTop(Guid GcurrencyTypeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmdCountry = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The scalar is returned unmapped, so what the value means is fixed by the procedure's
            // first column rather than by CurrencyPriceModel.
            cmdCountry.CommandText = "usp_CurrencyPriceSelectByCurrencyTypeIDTop";
            cmdCountry.CommandType = System.Data.CommandType.StoredProcedure;
            cmdCountry.Parameters.AddWithValue("@GCurrencyTypeID", GcurrencyTypeID);

            object result = cmdCountry.ExecuteScalar();
            if (sqlcon == null)
                DpaConnectionManager.CloseConnection(cmdCountry.Connection, sqlTran);

            return result;
        }

        /// <summary>
        /// Returns the prices of all currency types in one list, one model per row the procedure
        /// returns.
        /// </summary>
        public static List<CurrencyPriceModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmdCountry = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmdCountry.CommandText = "usp_CurrencyPriceSelectAll";
            cmdCountry.CommandType = System.Data.CommandType.StoredProcedure;

            IDataReader iDataReader = cmdCountry.ExecuteReader();

            List<CurrencyPriceModel> currencyPriceModelList = new List<CurrencyPriceModel>();

            while (iDataReader.Read())
                currencyPriceModelList.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmdCountry.Connection, sqlTran);


            return currencyPriceModelList;
        }

        #endregion


        #region Update

        /// <summary>
        /// Rewrites the type, date and price of the row identified by GcurrencyPriceID. The company
        /// id set by Insert cannot be changed through this method.
        /// </summary>
        public static void Update(Guid GcurrencyPriceID, Guid GcurrencyTypeID, string effectiveDate, decimal price, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmdCountry = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);            

            cmdCountry.CommandText = "usp_CurrencyPriceUpdate";
            cmdCountry.CommandType = System.Data.CommandType.StoredProcedure;

            cmdCountry.Parameters.AddWithValue("@GCurrencyPriceID", GcurrencyPriceID);
            cmdCountry.Parameters.AddWithValue("@GCurrencyTypeID", GcurrencyTypeID);
            cmdCountry.Parameters.AddWithValue("@EffectiveDate", effectiveDate);
            cmdCountry.Parameters.AddWithValue("@Price", price);            

            // The affected-row count is discarded, so an id with no row completes without error
            // unless the procedure itself raises one.
            cmdCountry.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmdCountry.Connection, sqlTran);

        }

        #endregion

        #region Delete

        /// <summary>
        /// Deletes by inline parameterised SQL rather than a procedure. An id that matches nothing
        /// deletes nothing and raises no error.
        /// </summary>
        public static void Delete(Guid GcurrencyPriceID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmdCountry = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);           

            cmdCountry.CommandText = "DELETE FROM CurrencyPrice WHERE GCurrencyPriceID = @GCurrencyPriceID";
            cmdCountry.CommandType = System.Data.CommandType.Text;
            cmdCountry.Parameters.AddWithValue("@GCurrencyPriceID", GcurrencyPriceID);

            cmdCountry.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmdCountry.Connection, sqlTran);
        }


        /// <summary>
        /// Removes all prices of one currency type in a single call. The count of removed rows is
        /// not returned.
        /// </summary>
        public static void DeleteByCurrencyTypeID(Guid GcurrencyTypeID , SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmdCountry = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);            

            cmdCountry.CommandText = "usp_CurrencyPriceDeleteByCurrencyTypeID";
            cmdCountry.CommandType = System.Data.CommandType.StoredProcedure;
            cmdCountry.Parameters.AddWithValue("@GCurrencyTypeID", GcurrencyTypeID);

            cmdCountry.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmdCountry.Connection, sqlTran);
        }

        /// <summary>
        /// Finds the price in force on a date, which is the newest row of the type whose
        /// EffectiveDate is not after effectiveDate. For example, with rows dated D1 &lt; D2 &lt;
        /// D3 and a query date between D2 and D3, TOP 1 with ORDER BY EffectiveDate DESC returns
        /// the D2 row. A date before D1 returns no row.
        /// </summary>
        public static CurrencyPriceModel SelectPriceByDate(Guid GcurrencyTypeID, string effectiveDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmdCountry = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);         

            cmdCountry.CommandText = "Select Top 1 * From CurrencyPrice Where GCurrencyTypeID = @GCurrencyTypeID and EffectiveDate <= @EffectiveDate Order By EffectiveDate Desc";
            // Unlike Select, the result starts as an empty model. When no row matches, the caller
            // gets a model with default fields instead of null, so a null test cannot detect a
            // missing price.
            CurrencyPriceModel currencyPriceModel = new CurrencyPriceModel();            
            cmdCountry.Parameters.AddWithValue("@GCurrencyTypeID", GcurrencyTypeID);
            cmdCountry.Parameters.AddWithValue("@EffectiveDate", effectiveDate);
            
            IDataReader iDataReader = cmdCountry.ExecuteReader();

            if (iDataReader.Read())
                currencyPriceModel = ConvertDataRowToObject(iDataReader);

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmdCountry.Connection, sqlTran);

            return currencyPriceModel;
        }

        public static List<CurrencyPriceModel> SelectTopOfPricesUnderDate(string StrDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmdCountry = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // For each currency type, the derived table MaxD keeps the largest EffectiveDate not
            // after @Date. The join back to CurrencyPrice on both date and type then fetches that
            // row's Price, and the join to CurrencyType adds the name. A type with prices on D1
            // and D3 and StrDate between them yields its D1 price. A type whose first price comes
            // after StrDate is absent. Two prices of one type on the same latest date both come
            // back.
            cmdCountry.CommandText = @"SELECT     MaxD.EffectiveDate, MaxD.GCurrencyTypeID, CurrencyPrice_1.Price, dbo.CurrencyType.CurrencyTypeName
                            FROM         (SELECT     MAX(EffectiveDate) AS EffectiveDate, GCurrencyTypeID
                                                    FROM         dbo.CurrencyPrice
                                                    WHERE     (EffectiveDate <= @Date)
                                                    GROUP BY GCurrencyTypeID) AS MaxD INNER JOIN
                                                  dbo.CurrencyPrice AS CurrencyPrice_1 ON MaxD.EffectiveDate = CurrencyPrice_1.EffectiveDate AND 
                                                  MaxD.GCurrencyTypeID = CurrencyPrice_1.GCurrencyTypeID INNER JOIN
                                                  dbo.CurrencyType ON CurrencyPrice_1.GCurrencyTypeID = dbo.CurrencyType.GCurrencyTypeID";
            cmdCountry.Parameters.AddWithValue("Date", StrDate);

            List<CurrencyPriceModel> currencyPriceModelList = new List<CurrencyPriceModel>();
            IDataReader iDataReader = cmdCountry.ExecuteReader();
            while (iDataReader.Read())
            {
                // Mapped by hand because the query returns neither CurrencyPriceID nor
                // GCurrencyPriceID, both of which ConvertDataRowToObject reads. Those fields keep
                // their defaults in each model here.
                CurrencyPriceModel currencyPriceModel = new CurrencyPriceModel();
                currencyPriceModel.GCurrencyTypeID = new Guid(iDataReader["GCurrencyTypeID"].ToString());
                currencyPriceModel.CurrencyTypeName =iDataReader["CurrencyTypeName"].ToString();
                currencyPriceModel.EffectiveDate = iDataReader["EffectiveDate"].ToString();
                currencyPriceModel.Price = decimal.Parse(iDataReader["Price"].ToString());
                currencyPriceModelList.Add(currencyPriceModel);
            }

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmdCountry.Connection, sqlTran);

            return currencyPriceModelList;

        }
        #endregion
        #endregion

    }
}
