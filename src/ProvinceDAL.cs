/*
 * Reads and writes Province rows through static methods. Each method gets a command from
 * DpaConnectionManager.ConfigureCommand, runs one statement, and passes the connection with the
 * caller's transaction to CloseConnection. Insert, Select, Update and Delete call stored
 * procedures, while SelectAll runs inline SQL. Select and SelectAll both map rows through
 * ConvertDataRowToObject.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using JalnovoAccModel;
using DPA.CommonLibrary;

namespace CaldaNia
{
    public sealed class ProvinceDAL
    {
        /// <summary>
        /// The private constructor keeps the class from being instantiated, since every member is
        /// static.
        /// </summary>
        private ProvinceDAL ()
        {
        }

        #region Converters

        /// <summary>
        /// Maps the current row after a successful Read. ProvinceID and GProvinceID are parsed from
        /// text and throw if NULL. GCompanyID keeps the model default when NULL, and NULL names
        /// become empty strings through DBNull.ToString().
        /// </summary>
        static private ProvinceModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            ProvinceModel province = new ProvinceModel();
            province.ProvinceID = int.Parse( iDataReader["ProvinceID"].ToString() );
            province.GProvinceID = new Guid (iDataReader["GProvinceID"].ToString() );
            province.ProvinceName = iDataReader["ProvinceName"].ToString();
            province.ProvinceNameLatin = iDataReader["ProvinceNameLatin"].ToString();
            if (iDataReader["GCompanyID"] != System.DBNull.Value)
                province.GCompanyID = new Guid (iDataReader["GCompanyID"].ToString() );

            return province;
        }

        #endregion

        #region Functions

        /// <summary>
        /// Returns the first column of the first row that usp_ProvinceInsert selects, parsed as a
        /// GUID, so the procedure has to select the new key first. If it selects nothing,
        /// ExecuteScalar returns null and the ToString call throws.
        /// </summary>
        static public Guid Insert (string provinceName, string provinceNameLatin, Guid gCompanyID,
                                   SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCom = DpaConnectionManager.ConfigureCommand ( sqlcon, sqlTran, DatabaseName );
            sqlCom.CommandText = "usp_ProvinceInsert";
            sqlCom.CommandType = CommandType.StoredProcedure;

            sqlCom.Parameters.AddWithValue("@ProvinceName",provinceName);
            sqlCom.Parameters.AddWithValue("@ProvinceNameLatin",provinceNameLatin);
            sqlCom.Parameters.AddWithValue("@GCompanyID",gCompanyID);

            Guid result = new Guid (sqlCom.ExecuteScalar().ToString());
            DpaConnectionManager.CloseConnection (sqlCom.Connection, sqlTran);

            return result;
        }

        /// <summary>
        /// Returns null when usp_ProvinceSelect finds no row. The reader here is closed before
        /// the connection is handed back, so a caller's shared connection has no open reader
        /// afterward.
        /// </summary>
        static public ProvinceModel Select(Guid GprovinceID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            ProvinceModel province = null;

            SqlCommand sqlCom = DpaConnectionManager.ConfigureCommand ( sqlcon, sqlTran, DatabaseName );
            sqlCom.CommandText = "usp_ProvinceSelect";
            sqlCom.CommandType = CommandType.StoredProcedure;
            sqlCom.Parameters.AddWithValue("@GProvinceID",GprovinceID);

            IDataReader iDataReader = sqlCom.ExecuteReader ();
            // Only the first row is mapped, even if the procedure returns more.
            if( iDataReader.Read() )
                province = ConvertDataRowToObject( iDataReader );

            iDataReader.Close ();
            DpaConnectionManager.CloseConnection (sqlCom.Connection, sqlTran);

            return province;
        }

        /// <summary>
        /// Rows come back ordered by ProvinceName. As in Select, the reader is closed before the
        /// connection is handed back.
        /// </summary>
        static public List<ProvinceModel> SelectAll (SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Inline SQL rather than a stored procedure, with no GCompanyID filter, so provinces
            // of every company come back; an empty table gives an empty list.
            string sqlComText = @"SELECT * FROM [Province] Order By ProvinceName";
            SqlCommand sqlCom = DpaConnectionManager.ConfigureCommand ( sqlcon, sqlTran, DatabaseName );
            sqlCom.CommandText = sqlComText;

            List<ProvinceModel> result = new List<ProvinceModel>();

            IDataReader iDataReader = sqlCom.ExecuteReader ();
            while ( iDataReader.Read() )
                result.Add( ConvertDataRowToObject( iDataReader ) ) ;

            iDataReader.Close ();
            DpaConnectionManager.CloseConnection (sqlCom.Connection, sqlTran);

            return result;
        }

        /// <summary>
        /// Sends only the two names. GCompanyID is not a parameter, so this call cannot move a
        /// province to another company.
        /// </summary>
        static public void Update(Guid GprovinceID, string provinceName, string provinceNameLatin, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCom = DpaConnectionManager.ConfigureCommand ( sqlcon, sqlTran, DatabaseName );
            sqlCom.CommandText = "usp_ProvinceUpdate";
            sqlCom.CommandType = CommandType.StoredProcedure;

            sqlCom.Parameters.AddWithValue("@GProvinceID",GprovinceID);
            sqlCom.Parameters.AddWithValue("@ProvinceName",provinceName);
            sqlCom.Parameters.AddWithValue("@ProvinceNameLatin",provinceNameLatin);

            sqlCom.ExecuteNonQuery ();
            DpaConnectionManager.CloseConnection (sqlCom.Connection, sqlTran);
        }

        /// <summary>
        /// The ExecuteNonQuery count is discarded, so the caller cannot learn from this method
        /// whether a row was removed.
        /// </summary>
        static public void Delete(Guid GprovinceID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCom = DpaConnectionManager.ConfigureCommand ( sqlcon, sqlTran, DatabaseName );
            sqlCom.CommandText = "usp_ProvinceDelete";
            sqlCom.CommandType = CommandType.StoredProcedure;

            sqlCom.Parameters.AddWithValue("@GProvinceID",GprovinceID);

            sqlCom.ExecuteNonQuery ();
            DpaConnectionManager.CloseConnection (sqlCom.Connection, sqlTran);
        }
        #endregion
    }
}
