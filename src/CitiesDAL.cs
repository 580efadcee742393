/*
 * Reads and writes city records. Insert, Select, SelectAll, Update, Delete and DeleteByCountryID
 * call stored procedures, while SelectAllByProvince runs inline SQL joined to Province. Every
 * reading method passes its rows to ConvertDataRowToObject, so each of those result sets must
 * carry the columns that the mapper reads, ProvinceName included.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;

namespace CaldaNia
{
    /// <summary>
    /// Data access for the city list. Every method opens or reuses a connection through
    /// DorsanexConnectionManager and closes it before returning.
    /// </summary>
    public sealed class CitiesDAL
    {
        #region CTOR
        private CitiesDAL() { }
        #endregion

		#region Convert
		/// <summary>
		/// Reads CitiesID, GCitiesID, GProvinceID, ProvinceName and the name and phone-code columns
		/// by name. A NULL in the int or non-optional Guid columns becomes an empty string, which
		/// int.Parse or new Guid rejects with an exception, while NULL text columns simply become
		/// empty strings. GCompanyID is the only column checked for DBNull, and when it is NULL the
		/// model keeps its default.
		/// </summary>
		private static CitiesModel ConvertDataRowToObject(IDataReader iDataReader)
		{
			CitiesModel model = new CitiesModel();
			model.CitiesID = int.Parse(iDataReader["CitiesID"].ToString());
			model.GCitiesID = new Guid(iDataReader["GCitiesID"].ToString());
			model.GProvinceID = new Guid(iDataReader["GProvinceID"].ToString());
			model.ProvinceName = iDataReader["ProvinceName"].ToString();
			model.CityNameFarsi = iDataReader["CityNameFarsi"].ToString();
			model.CityNameLatin = iDataReader["CityNameLatin"].ToString();
			model.CityTelCode = iDataReader["CityTelCode"].ToString();
			if (iDataReader["GCompanyID"] != DBNull.Value)
				model.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());

			return model;
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Inserts a city and returns its key.
		/// </summary>
		public static Guid Insert(
			System.Guid GprovinceID,
			System.String cityNameFarsi,
			System.String cityNameLatin,
			System.String cityTelCode,
			Guid gCompanyID,
			SqlConnection sqlcon = null,
			SqlTransaction sqlTran = null,
			string DatabaseName = "")
		{

			// The procedure's scalar result is read as text and parsed into the new city's Guid,
			// so a NULL or non-Guid result throws.
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = "usp_CitiesInsert";
			cmd.CommandType = CommandType.StoredProcedure;
			
			cmd.Parameters.AddWithValue("@GProvinceID", GprovinceID);
			cmd.Parameters.AddWithValue("@CityNameFarsi", cityNameFarsi);
			cmd.Parameters.AddWithValue("@CityNameLatin", cityNameLatin);
			cmd.Parameters.AddWithValue("@CityTelCode", cityTelCode);
			// @CountryId is always sent as 1, and callers cannot choose another value.
			cmd.Parameters.AddWithValue("@CountryId", 1);
			cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);

			Guid gCitiesID = new Guid(cmd.ExecuteScalar().ToString());
			DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

			return gCitiesID;
		}

		/// <summary>
		/// Selects the model specified by the given primary key.
		/// </summary>
		/// <returns>The selected model.</returns>
		public static CitiesModel Select(
			System.Guid GcitiesID,
			SqlConnection sqlcon = null,
			SqlTransaction sqlTran = null,
			string DatabaseName = "")
		{
			// The model stays null when the procedure returns no row, so callers must check for
			// null.
			CitiesModel model = null;

			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = "usp_CitiesSelect";
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.Parameters.AddWithValue("@GCitiesID", GcitiesID);

			IDataReader iDataReader = cmd.ExecuteReader();
			// Only the first row is mapped; any further rows are ignored.
			if (iDataReader.Read())
				model = ConvertDataRowToObject(iDataReader);
			iDataReader.Close();

			DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
			return model;
		}

		/// <summary>
		/// Selects all models.
		/// </summary>
		/// <returns>A collection of models.</returns>
		public static List<CitiesModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = "usp_CitiesSelectAll";
			cmd.CommandType = CommandType.StoredProcedure;

			List<CitiesModel> lstModel = new List<CitiesModel>();
			IDataReader iDataReader = cmd.ExecuteReader();
			while (iDataReader.Read())
				lstModel.Add(ConvertDataRowToObject(iDataReader));
			iDataReader.Close();

			DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
			return lstModel;
		}

		/// <summary>
		/// Updates the specified city.
		/// </summary>
		public static void Update(
			System.Guid GcitiesID,
			System.Guid GprovinceID,
			System.String cityNameFarsi,
			System.String cityNameLatin,
			System.String cityTelCode,
			SqlConnection sqlcon = null,
			SqlTransaction sqlTran = null,
			string DatabaseName = "")
		{

			// Unlike Insert, no company or country parameter is sent, so the procedure's own
			// handling decides those columns.
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = "usp_CitiesUpdate";
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.Parameters.AddWithValue("@GCitiesID", GcitiesID);
			cmd.Parameters.AddWithValue("@ProvinceID", GprovinceID);
			cmd.Parameters.AddWithValue("@CityNameFarsi", cityNameFarsi);
			cmd.Parameters.AddWithValue("@CityNameLatin", cityNameLatin);
			cmd.Parameters.AddWithValue("@CityTelCode", cityTelCode);

			cmd.ExecuteNonQuery();
			DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
		}

		/// <summary>
		/// Deletes the specified city.
		/// </summary>
		public static void Delete(
			System.Guid GcitiesID,
			SqlConnection sqlcon = null,
			SqlTransaction sqlTran = null,
			string DatabaseName = "")
		{
			// Removes a single city by its Guid key.
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = "usp_CitiesDelete";
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.Parameters.AddWithValue("@GCitiesID", GcitiesID);

			cmd.ExecuteNonQuery();
			DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
		}

		/// <summary>
		/// Deletes the cities of the specified country.
		/// </summary>
		public static void DeleteByCountryID(
			System.Guid GcountryID,
			SqlConnection sqlcon = null,
			SqlTransaction sqlTran = null,
			string DatabaseName = "")
		{
			

			// Removes the cities matched by the given country key, through its own procedure.
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = "usp_CitiesDeleteByCountryID";
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.Parameters.AddWithValue("@GCountryID", GcountryID);

			cmd.ExecuteNonQuery();
			DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
		}

		
		#endregion

		#region Specific



		/// <summary>
		/// Selects all models per province.
		/// </summary>
		/// <returns>A collection of models.</returns>
		public static List<CitiesModel> SelectAllByProvince(Guid GprovinceID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			// The join supplies ProvinceName, which the shared mapper requires, and the inner join
			// drops any city whose province row is missing. Results are sorted by the Farsi name.
			cmd.CommandText = @"Select Cities.*, Province.ProvinceName From Cities Inner Join Province
                    On Cities.GProvinceID = Province.GProvinceID 
                    Where Cities.GProvinceID = @GProvinceID Order By Cities.CityNameFarsi ";

			List<CitiesModel> lstModel = new List<CitiesModel>();

			cmd.Parameters.AddWithValue("@GProvinceID", GprovinceID);

			IDataReader iDataReader = cmd.ExecuteReader();
			while (iDataReader.Read())
				lstModel.Add(ConvertDataRowToObject(iDataReader));
			iDataReader.Close();

			DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
			return lstModel;
		}
		#endregion

	}
}
