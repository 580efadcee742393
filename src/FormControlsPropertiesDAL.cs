using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;

namespace CaldaNia
{
	/// <summary>
	/// Class with all the functions to CRUD the FormControlsProperties table
	/// </summary>
	public sealed class FormControlsPropertiesDAL
	{
		#region Constructors

        /// <summary>
		/// Private constructor so no objects or inheritance can be used.
		/// </summary>
		private FormControlsPropertiesDAL()
		{}

        #endregion
		
		#region Private Methods

        /// <summary>
		/// Converts a DataReader to an FormControlsPropertiesModel
		/// </summary>
		/// <param name="iDataReader">Data Reader return by the Execution of a Query</param>
		/// <returns>A FormControlsPropertiesModel with the information from the DataReader</returns>
		private static FormControlsPropertiesModel ConvertDataRowToObject(IDataReader iDataReader)
		{
            // Columns are read by name, so every procedure whose rows pass through here must
            // return all ten columns used below, or the indexer throws.
            FormControlsPropertiesModel oFormControlsPropertiesModel = new FormControlsPropertiesModel();

            // FormControlsPropertiesID, ControlName, Text and ControlType are read without a
            // DBNull check: a null ID makes Int32.Parse throw, while a null text column becomes an
            // empty string through DBNull.ToString.
            oFormControlsPropertiesModel.FormControlsPropertiesID = Int32.Parse(iDataReader["FormControlsPropertiesID"].ToString());
            oFormControlsPropertiesModel.ControlName = iDataReader["ControlName"].ToString();
            oFormControlsPropertiesModel.Text = iDataReader["Text"].ToString();

            // Each nullable number is assigned only when the column holds a value, so a NULL
            // column leaves the property at whatever the new model sets by default.
            if (iDataReader["LocationLeft"] != DBNull.Value)
                oFormControlsPropertiesModel.LocationLeft = Int32.Parse(iDataReader["LocationLeft"].ToString());

            if (iDataReader["LocationTop"] != DBNull.Value)
                oFormControlsPropertiesModel.LocationTop = Int32.Parse(iDataReader["LocationTop"].ToString());

            if (iDataReader["LanguageID"] != DBNull.Value)
                oFormControlsPropertiesModel.LanguageID = Int32.Parse(iDataReader["LanguageID"].ToString());

            if (iDataReader["FormsPropertiesID"] != DBNull.Value)
                oFormControlsPropertiesModel.FormsPropertiesID = Int32.Parse(iDataReader["FormsPropertiesID"].ToString());

            if (iDataReader["Width"] != DBNull.Value)
                oFormControlsPropertiesModel.Width = Int32.Parse(iDataReader["Width"].ToString());

            if (iDataReader["Height"] != DBNull.Value)
                oFormControlsPropertiesModel.Height = Int32.Parse(iDataReader["Height"].ToString());

            oFormControlsPropertiesModel.ControlType = iDataReader["ControlType"].ToString();

            return oFormControlsPropertiesModel;
		}

        #endregion

		#region Public Methods

        /// <summary>
		/// Inserts a new FormControlsPropertiesModel
		/// </summary>
        /// <param name="controlName">Name of the FormControlsPropertiesModel</param>
        /// <param name="text">Text of the FormControlsPropertiesModel</param>
        /// <param name="locationLeft">LocationLeft of the FormControlsPropertiesModel</param>
        /// <param name="locationTop">LocationTop of the FormControlsPropertiesModel</param>
        /// <param name="languageID">Language of the FormControlsPropertiesModel</param>
        /// <param name="formsPropertiesID">FormsPropertiesID of the FormControlsPropertiesModel</param>
        /// <param name="width">Width of the FormControlsPropertiesModel</param>
        /// <param name="height">Height of the FormControlsPropertiesModel</param>
		/// <returns>Unique Internal Code of the new FormControlsPropertiesModel</returns>

        public static Int32 Insert(string controlName, string text, Int32 locationLeft, Int32 locationTop, Int32 languageID, Int32 formsPropertiesID, Int32 width, Int32 height, string ControlType, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
            // Both sqlcon and sqlTran default to null; what ConfigureCommand builds from those
            // nulls or from an empty DatabaseName is decided inside DorsanexConnectionManager, not
            // here.
            SqlCommand oSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			oSqlCommand.CommandText = "usp_FormControlsPropertiesInsert";
			oSqlCommand.CommandType = CommandType.StoredProcedure;
            // AddWithValue takes the parameter type from the .NET value, so a null string is sent
            // with no value unless the procedure supplies a default; pass DBNull.Value for an
            // explicit NULL.
            oSqlCommand.Parameters.AddWithValue("@ControlName", controlName);
            oSqlCommand.Parameters.AddWithValue("@Text", text);
            oSqlCommand.Parameters.AddWithValue("@LocationLeft", locationLeft);
            oSqlCommand.Parameters.AddWithValue("@LocationTop", locationTop);
            oSqlCommand.Parameters.AddWithValue("@LanguageID", languageID);
            oSqlCommand.Parameters.AddWithValue("@FormsPropertiesID", formsPropertiesID);
            oSqlCommand.Parameters.AddWithValue("@Width", width);
            oSqlCommand.Parameters.AddWithValue("@Height", height);
            oSqlCommand.Parameters.AddWithValue("@ControlType", ControlType);

			// Convert.ToInt32 maps a null result to 0, so a procedure that returns no row yields 0
			// rather than an exception; a DBNull result throws instead.
			Int32 newFormControlsPropertiesID = Convert.ToInt32(oSqlCommand.ExecuteScalar());

            // The connection and the transaction go back to the connection manager after the
            // command runs; if ExecuteScalar throws, this line is skipped, so no cleanup happens
            // on failure.
            DorsanexConnectionManager.CloseConnection(oSqlCommand.Connection, sqlTran);

			return newFormControlsPropertiesID;
		}

        /// <summary>
		/// Gets the information of a Specific FormControlsPropertiesModel
		/// </summary>
		/// <param name="formControlsPropertiesID">The Unique FormControlsPropertiesModel ID</param>
        /// <returns>FormControlsPropertiesModel with the information from the FormControlsPropertiesModel [formControlsPropertiesID]</returns>
		public static FormControlsPropertiesModel Select(Int32 formControlsPropertiesID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
            FormControlsPropertiesModel formControlsPropertiesModel = null;

            SqlCommand oSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			oSqlCommand.CommandText = "usp_FormControlsPropertiesSelect";
			oSqlCommand.CommandType = CommandType.StoredProcedure;
			oSqlCommand.Parameters.AddWithValue("@FormControlsPropertiesID", formControlsPropertiesID);

			// The reader is closed before the connection is released; if the row conversion
			// throws, both the reader and the connection stay open.
			IDataReader oIDataReader = oSqlCommand.ExecuteReader();
            // Only the first row is read; when no row matches the ID, null is returned, so callers
            // must check for null.
            if (oIDataReader.Read())
                formControlsPropertiesModel = ConvertDataRowToObject(oIDataReader);

			oIDataReader.Close();

            DorsanexConnectionManager.CloseConnection(oSqlCommand.Connection, sqlTran);

            return formControlsPropertiesModel;
		}


        /// <summary>
        /// Gets the information of the FormControlsPropertiesModel with the FormsPropertiesID passed
        /// </summary>
        public static List<FormControlsPropertiesModel> SelectByFormsPropertiesID(Int32 formsPropertiesID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand oSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            oSqlCommand.CommandText = "usp_FormControlsPropertiesSelectByFormsPropertiesID";
            oSqlCommand.CommandType = CommandType.StoredProcedure;
            oSqlCommand.Parameters.AddWithValue("@FormsPropertiesID", formsPropertiesID);

            // The list is created before the query runs, so a form with no controls gives an empty
            // list, never null.
            List<FormControlsPropertiesModel> oFormControlsPropertiesModelList = new List<FormControlsPropertiesModel>();

            IDataReader oIDataReader = oSqlCommand.ExecuteReader();
            while (oIDataReader.Read())
                oFormControlsPropertiesModelList.Add(ConvertDataRowToObject(oIDataReader));

            oIDataReader.Close();

            DorsanexConnectionManager.CloseConnection(oSqlCommand.Connection, sqlTran);

            return oFormControlsPropertiesModelList;
        }


        /// <summary>
        /// Gets the Top 1 information of the FormControlsPropertiesModel with the FormsPropertiesID passed
        /// </summary>
        public static object SelectByFormsPropertiesIDTop(Int32 formsPropertiesID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand oSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            oSqlCommand.CommandText = "usp_FormControlsPropertiesSelectByFormsPropertiesIDTop";
            oSqlCommand.CommandType = CommandType.StoredProcedure;
            oSqlCommand.Parameters.AddWithValue("@FormsPropertiesID", formsPropertiesID);

            // The first column of the first row is returned as is: null when no row comes back,
            // DBNull when that column is NULL, so callers must handle both.
            object result = oSqlCommand.ExecuteScalar();

            DorsanexConnectionManager.CloseConnection(oSqlCommand.Connection, sqlTran);

            return result;
        }

        /// <summary>
        /// Gets all the FormControlsPropertiesModel
        /// </summary>
        /// <returns>List of Controls in the Screens of the program</returns>
        public static List<FormControlsPropertiesModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
            SqlCommand oSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            oSqlCommand.CommandText = "usp_FormControlsPropertiesSelectAll";
			oSqlCommand.CommandType = CommandType.StoredProcedure;
			
			// An empty table gives an empty list.
			List<FormControlsPropertiesModel> oFormControlsPropertiesModelList = new List<FormControlsPropertiesModel>();

			IDataReader oIDataReader = oSqlCommand.ExecuteReader();
			while (oIDataReader.Read())
				oFormControlsPropertiesModelList.Add(ConvertDataRowToObject(oIDataReader));

			oIDataReader.Close();

            DorsanexConnectionManager.CloseConnection(oSqlCommand.Connection, sqlTran);

			return oFormControlsPropertiesModelList;
		}

        /// <summary>
		/// Updates a FormControlsPropertiesModel
		/// </summary>
		/// <param name="formControlsPropertiesID">Unique FormControlsPropertiesModel ID</param>
        /// <param name="controlName">Name of the FormControlsPropertiesModel</param>
        /// <param name="text">Text of the FormControlsPropertiesModel</param>
        /// <param name="locationLeft">LocationLeft of the FormControlsPropertiesModel</param>
        /// <param name="locationTop">LocationTop of the FormControlsPropertiesModel</param>
        /// <param name="languageID">Language of the FormControlsPropertiesModel</param>
        /// <param name="formsPropertiesID">FormsPropertiesID of the FormControlsPropertiesModel</param>
        /// <param name="width">Width of the FormControlsPropertiesModel</param>
        /// <param name="height">Height of the FormControlsPropertiesModel</param>
        public static void Update(Int32 formControlsPropertiesID, string controlName, string text, Int32 locationLeft, Int32 locationTop, Int32 languageID, Int32 formsPropertiesID, Int32 width, Int32 height, string ControlType, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
            SqlCommand oSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			oSqlCommand.CommandText = "usp_FormControlsPropertiesUpdate";
			oSqlCommand.CommandType = CommandType.StoredProcedure;
            // Parameter names must match the ones declared by usp_FormControlsPropertiesUpdate;
            // they are bound by name, so their order does not matter.
            oSqlCommand.Parameters.AddWithValue("@FormControlsPropertiesID", formControlsPropertiesID);
            oSqlCommand.Parameters.AddWithValue("@ControlName", controlName);
            oSqlCommand.Parameters.AddWithValue("@Text", text);
            oSqlCommand.Parameters.AddWithValue("@LocationLeft", locationLeft);
            oSqlCommand.Parameters.AddWithValue("@LocationTop", locationTop);
            oSqlCommand.Parameters.AddWithValue("@LanguageID", languageID);
            oSqlCommand.Parameters.AddWithValue("@FormsPropertiesID", formsPropertiesID);
            oSqlCommand.Parameters.AddWithValue("@Width", width);
            oSqlCommand.Parameters.AddWithValue("@Height", height);
            oSqlCommand.Parameters.AddWithValue("@ControlType", ControlType);

            // The number of affected rows is discarded, so updating an ID that does not exist
            // completes without any error.
            oSqlCommand.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(oSqlCommand.Connection, sqlTran);
		}

        /// <summary>
        /// Deletes a FormControlsPropertiesModel from the Database
        /// </summary>
        /// <param name="formControlsPropertiesID">Unique FormControlsPropertiesModel ID</param>
        public static void Delete(Int32 formControlsPropertiesID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand oSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            oSqlCommand.CommandText = "usp_FormControlsPropertiesDelete";
            oSqlCommand.CommandType = CommandType.StoredProcedure;
            oSqlCommand.Parameters.AddWithValue("@FormControlsPropertiesID", formControlsPropertiesID);

            // Deleting an ID that does not exist is not reported; the affected row count is
            // ignored.
            oSqlCommand.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(oSqlCommand.Connection, sqlTran);
        }

        /// <summary>
        /// Deletes the FormControlsPropertiesModel of a Form from the Database
        /// </summary>
        /// <param name="formsPropertiesID">Form Unique ID</param>
        public static void DeleteByFormsPropertiesID(Int32 formsPropertiesID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand oSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            oSqlCommand.CommandText = "usp_FormControlsPropertiesDeleteByFormsPropertiesID";
            oSqlCommand.CommandType = CommandType.StoredProcedure;
            oSqlCommand.Parameters.AddWithValue("@FormsPropertiesID", formsPropertiesID);

            // Every control row belonging to the form is removed in one call; a form with no
            // controls deletes nothing and raises no error.
            oSqlCommand.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(oSqlCommand.Connection, sqlTran);
        }

        /// <summary>
        /// Inserts or Update a FormControlsPropertiesModel in the Database, if find coincidence of information
        /// </summary>
        public static int Insert_Update(FormControlsPropertiesModel FormControlM, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand oSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            oSqlCommand.CommandText = "usp_FormControlsPropertiesInsertUpdate";
            oSqlCommand.CommandType = CommandType.StoredProcedure;
            // The model's current ID is sent along, and the procedure decides from the passed
            // values whether the row is inserted or updated.
            oSqlCommand.Parameters.AddWithValue("@FormControlsPropertiesID", FormControlM.FormControlsPropertiesID);
            oSqlCommand.Parameters.AddWithValue("@ControlName", FormControlM.ControlName);
            oSqlCommand.Parameters.AddWithValue("@Text", FormControlM.Text);
            oSqlCommand.Parameters.AddWithValue("@LocationLeft", FormControlM.LocationLeft);
            oSqlCommand.Parameters.AddWithValue("@LocationTop", FormControlM.LocationTop);
            oSqlCommand.Parameters.AddWithValue("@LanguageID", FormControlM.LanguageID);
            oSqlCommand.Parameters.AddWithValue("@FormsPropertiesID", FormControlM.FormsPropertiesID);
            oSqlCommand.Parameters.AddWithValue("@Width", FormControlM.Width);
            oSqlCommand.Parameters.AddWithValue("@Height", FormControlM.Height);
            oSqlCommand.Parameters.AddWithValue("@ControlType", FormControlM.ControlType);

            // ExecuteScalar returns null when the procedure produces no result set, and calling
            // ToString on that null throws, so Insert_Update must always get a value back; unlike
            // Insert, which turns null into 0.
            Int32 newFormControlsPropertiesID = Convert.ToInt32(oSqlCommand.ExecuteScalar().ToString());

            DorsanexConnectionManager.CloseConnection(oSqlCommand.Connection, sqlTran);

            return newFormControlsPropertiesID;
        }

		#endregion
	}
}
