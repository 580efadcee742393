/*
 * Maps rows that link an account key to a currency-type key, each with an optional company key,
 * through stored procedures named usp_Coding2CurrencyType*. There is one procedure each for
 * insert, select, select-all, update and delete. Each static method builds its command with
 * DorsanexConnectionManager.ConfigureCommand, runs the procedure, and passes the command's
 * connection and the caller's transaction to CloseConnection. Both read methods turn reader rows
 * into Coding2CurrencyTypeModel objects through ConvertDataRowToObject, so the procedures' result
 * columns must carry the names it reads.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.Sql;
using JalnovoAccModel;
using DORSANEX.CommonLibrary;

namespace CaldaNia
{
    public sealed class Coding2CurrencyTypeDAL
    {
        #region Constructor

        /// <summary>
        /// The private constructor leaves the class usable only through its static members.
        /// </summary>
        private Coding2CurrencyTypeDAL()
        {
        }

        #endregion

        #region ConvertDataRowToObject

        /// <summary>
        /// Builds a model from the row the reader is currently on, so the caller must have called
        /// Read and got true. The integer and the three required keys are parsed from their string
        /// form, so a null in any of them throws, either from Int32.Parse or from the Guid
        /// constructor on an empty string. GCompanyID alone is checked for DBNull and, when null,
        /// keeps whatever value the model starts with.
        /// </summary>
        private static Coding2CurrencyTypeModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            Coding2CurrencyTypeModel coding2currencytypeModel = new Coding2CurrencyTypeModel();

            coding2currencytypeModel.Coding2CurrencyTypelID = Int32.Parse(iDataReader["Coding2CurrencyTypelID"].ToString());
            coding2currencytypeModel.GCoding2CurrencyTypelID = new Guid(iDataReader["GCoding2CurrencyTypelID"].ToString());
            coding2currencytypeModel.GAccID = new Guid(iDataReader["GAccID"].ToString());
            coding2currencytypeModel.GCurrencyTypeID = new Guid(iDataReader["GCurrencyTypeID"].ToString());
            if (iDataReader["GCompanyID"] != DBNull.Value) coding2currencytypeModel.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());			

            return coding2currencytypeModel;
        }

        #endregion

        #region CRUD Methods

        #region Insert Method

        /// <summary>
        /// Sends the caller-supplied key together with the account, currency type and company. If
        /// the procedure selects nothing, ExecuteScalar returns null and the ToString call throws
        /// before the connection reaches CloseConnection.
        /// </summary>
        public static Guid Insert(Guid Gcoding2CurrencyTypelID, Guid GaccID, Guid GcurrencyTypeID, Guid gCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlcmd.CommandText = "usp_Coding2CurrencyTypeInsert";
            sqlcmd.CommandType = CommandType.StoredProcedure;

            sqlcmd.Parameters.AddWithValue("@GCoding2CurrencyTypelID", Gcoding2CurrencyTypelID);
            sqlcmd.Parameters.AddWithValue("@GAccID", GaccID);
            sqlcmd.Parameters.AddWithValue("@GCurrencyTypeID", GcurrencyTypeID);
            sqlcmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);

            // The return value is the key that the procedure selects.
            Guid result = new Guid(sqlcmd.ExecuteScalar().ToString());

            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return result;
        }

        #endregion

        #region Select Method

        /// <summary>
        /// Returns null when the procedure yields no row. If it yields several rows, only the first
        /// is converted.
        /// </summary>
        public static Coding2CurrencyTypeModel Select(Guid Gcoding2CurrencyTypelID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            Coding2CurrencyTypeModel model = null;

            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlcmd.CommandText = "usp_Coding2CurrencyTypeSelect";
            sqlcmd.CommandType = CommandType.StoredProcedure;

            sqlcmd.Parameters.AddWithValue("@GCoding2CurrencyTypelID", Gcoding2CurrencyTypelID);

            IDataReader iDataReader = sqlcmd.ExecuteReader();
            if (iDataReader.Read()) model = ConvertDataRowToObject(iDataReader);

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return model;
        }

        #endregion

        #region SelectAll Method

        /// <summary>
        /// Converts every row the procedure returns; an empty result gives an empty list, never
        /// null.
        /// </summary>
        public static List<Coding2CurrencyTypeModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "usp_Coding2CurrencyTypeSelectAll";
            sqlcmd.CommandType = CommandType.StoredProcedure;

            List<Coding2CurrencyTypeModel> result = new List<Coding2CurrencyTypeModel>();
            IDataReader iDataReader = sqlcmd.ExecuteReader();
            while (iDataReader.Read()) result.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return result;
        }

        #endregion

        #region Update Method

        /// <summary>
        /// Only the key, account and currency type are sent, so this call passes no company value.
        /// </summary>
        public static void Update(Guid Gcoding2CurrencyTypelID, Guid GaccID, Guid GcurrencyTypeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlcmd.CommandText = "usp_Coding2CurrencyTypeUpdate";
            sqlcmd.CommandType = CommandType.StoredProcedure;

            sqlcmd.Parameters.AddWithValue("@GCoding2CurrencyTypelID", Gcoding2CurrencyTypelID);
            sqlcmd.Parameters.AddWithValue("@GAccID", GaccID);
            sqlcmd.Parameters.AddWithValue("@GCurrencyTypeID", GcurrencyTypeID);

            sqlcmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
        }

        #endregion

        #region Delete Method

        /// <summary>
        /// Removes the row for the given key through the procedure. The method returns nothing, so
        /// whether a row existed is not reported.
        /// </summary>
        public static void Delete(Guid Gcoding2CurrencyTypelID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlcmd.CommandText = "usp_Coding2CurrencyTypeDelete";
            sqlcmd.CommandType = CommandType.StoredProcedure;

            sqlcmd.Parameters.AddWithValue("@GCoding2CurrencyTypelID", Gcoding2CurrencyTypelID);

            sqlcmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
        }

        #endregion

        #endregion
    }
}
