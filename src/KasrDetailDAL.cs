/*
 * Reads and writes KasrDetail rows through two stored procedures, the View_KasrDetail view and
 * inline SQL, and maps result rows into JalnovoAccModel.KasrDetailModel objects. Every method
 * except InsertInOtherDB gets its command from DorsanexConnectionManager.ConfigureCommand, passing
 * the caller's optional connection, transaction and database name. It runs one statement and then
 * passes the command's connection and the same transaction to CloseConnection. Reads use one of
 * two mappers: the short one fills only the stored columns, and the full one also fills the
 * account, Tafzil and currency codes and names that the view supplies. InsertInOtherDB instead
 * opens its own connection from a connection string and copies a list of models into another
 * database one row at a time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;




namespace CaldaNia
{
	/// <summary> 
	/// Summary description for Data Access Layer Class of table: KasrDetail
	/// Created Date = 05/21/2022 1:50:51 PM
	/// </summary>
	public sealed class KasrDetailDAL
	{
		#region Constructor and other functions

		/// <summary>
		/// Private, so the class is used only through its static methods.
		/// </summary>
		private KasrDetailDAL()
		{
			//
			// Constuctor of Data Access Layer Component
			//
		}
		
		#endregion
		#region Private Functions and Subroutines

		#region Convert DataRow to Object Model
		/// <summary>
		/// Maps the row the reader is positioned on, so the caller must have called Read and got
		/// true first. Every value is read as text and then parsed. A DBNull in any column except
		/// GCompanyID and Description becomes an empty string, which makes int.Parse, decimal.Parse
		/// or the Guid constructor throw a FormatException.
		/// </summary>
		private static JalnovoAccModel.KasrDetailModel ConvertDataRowToObject(IDataReader iDataReader)
		{
			JalnovoAccModel.KasrDetailModel kasrDetailModel = new JalnovoAccModel.KasrDetailModel();
			kasrDetailModel.KasrDetailID = int.Parse(iDataReader["KasrDetailID"].ToString());
			kasrDetailModel.GKasrDetailID = new Guid(iDataReader["GKasrDetailID"].ToString());
			kasrDetailModel.GPardakhtDaryaftID = new Guid(iDataReader["GPardakhtDaryaftID"].ToString());
			kasrDetailModel.OperKindID = int.Parse(iDataReader["OperKindID"].ToString());
			kasrDetailModel.GAccID = new Guid(iDataReader["GAccID"].ToString());
			kasrDetailModel.GTafzilID = new Guid(iDataReader["GTafzilID"].ToString());
			kasrDetailModel.GTafzilID5 = new Guid(iDataReader["GTafzilID5"].ToString());
			kasrDetailModel.GTafzilID6 = new Guid(iDataReader["GTafzilID6"].ToString());
			kasrDetailModel.Price = decimal.Parse(iDataReader["Price"].ToString());
			kasrDetailModel.GCurrencyTypeID = new Guid(iDataReader["GCurrencyTypeID"].ToString());
			kasrDetailModel.CurrencyPrice = decimal.Parse(iDataReader["CurrencyPrice"].ToString());
			kasrDetailModel.CurrencyRate = decimal.Parse(iDataReader["CurrencyRate"].ToString());
			// Description is only converted with ToString, so a NULL here becomes an empty string
			// instead of throwing.
			kasrDetailModel.Description = iDataReader["Description"].ToString();
			// GCompanyID is the one parsed column allowed to be NULL. When it is NULL, the
			// property keeps whatever value the new model gave it.
			if (iDataReader["GCompanyID"] != DBNull.Value)
				kasrDetailModel.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());

			return kasrDetailModel;
		}

		/// <summary>
		/// Does the same mapping as ConvertDataRowToObject and also copies the currency type name,
		/// the three Tafzil codes and names, and the account code and name. These columns must
		/// exist in the result set, or the reader's name lookup fails. SelectByParDarID is the
		/// method here that uses this mapper.
		/// </summary>
		private static JalnovoAccModel.KasrDetailModel ConvertDataRowToObjectFull(IDataReader iDataReader)
		{
			JalnovoAccModel.KasrDetailModel kasrDetailModel = new JalnovoAccModel.KasrDetailModel();
			kasrDetailModel.KasrDetailID = int.Parse(iDataReader["KasrDetailID"].ToString());
			kasrDetailModel.GKasrDetailID = new Guid(iDataReader["GKasrDetailID"].ToString());
			kasrDetailModel.GPardakhtDaryaftID = new Guid(iDataReader["GPardakhtDaryaftID"].ToString());
			kasrDetailModel.OperKindID = int.Parse(iDataReader["OperKindID"].ToString());
			kasrDetailModel.GAccID = new Guid(iDataReader["GAccID"].ToString());
			kasrDetailModel.GTafzilID = new Guid(iDataReader["GTafzilID"].ToString());
			kasrDetailModel.GTafzilID5 = new Guid(iDataReader["GTafzilID5"].ToString());
			kasrDetailModel.GTafzilID6 = new Guid(iDataReader["GTafzilID6"].ToString());
			kasrDetailModel.Price = decimal.Parse(iDataReader["Price"].ToString());
			kasrDetailModel.GCurrencyTypeID = new Guid(iDataReader["GCurrencyTypeID"].ToString());
			kasrDetailModel.CurrencyPrice = decimal.Parse(iDataReader["CurrencyPrice"].ToString());
			kasrDetailModel.CurrencyRate = decimal.Parse(iDataReader["CurrencyRate"].ToString());
			// The display columns go through ToString only, so NULL codes or names come back as
			// empty strings.
			kasrDetailModel.CurrencyTypeName = iDataReader["CurrencyTypeName"].ToString();
			kasrDetailModel.TafzilCode = iDataReader["TafzilCode"].ToString();
			kasrDetailModel.TafzilCode5 = iDataReader["TafzilCode5"].ToString();
			kasrDetailModel.TafzilCode6 = iDataReader["TafzilCode6"].ToString();
			kasrDetailModel.TafzilName = iDataReader["TafzilName"].ToString();
			kasrDetailModel.TafzilName5 = iDataReader["TafzilName5"].ToString();
			kasrDetailModel.TafzilName6 = iDataReader["TafzilName6"].ToString();
			kasrDetailModel.AccCode = iDataReader["AccCode"].ToString();
			kasrDetailModel.AccName = iDataReader["AccName"].ToString();
			kasrDetailModel.Description = iDataReader["Description"].ToString();
			if (iDataReader["GCompanyID"] != DBNull.Value)
				kasrDetailModel.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
			return kasrDetailModel;
		}

		#endregion
		#endregion

		#region Insert, Update and other database functions

		/// <summary>
		/// Inserts a record into table 'KasrDetail'
		/// </summary>
		public static Guid Insert(
			Guid GpardakhtDaryaftID, int operKindID, Guid GaccID, Guid GtafzilID, Guid GtafzilID5, Guid GtafzilID6, 
				decimal price, Guid GcurrencyTypeID, decimal currencyPrice, decimal currencyRate, string description, Guid gCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			// GKasrDetailID is not among the parameters below, so the new row's key comes from the
			// procedure.
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = "usp_KasrDetailInsert";
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.Parameters.AddWithValue("@GPardakhtDaryaftID", GpardakhtDaryaftID);
			cmd.Parameters.AddWithValue("@OperKindID", operKindID);
			cmd.Parameters.AddWithValue("@GAccID", GaccID);
			cmd.Parameters.AddWithValue("@GTafzilID", GtafzilID);
			cmd.Parameters.AddWithValue("@GTafzilID5", GtafzilID5);
			cmd.Parameters.AddWithValue("@GTafzilID6", GtafzilID6);
			cmd.Parameters.AddWithValue("@Price", price);
			cmd.Parameters.AddWithValue("@GCurrencyTypeID", GcurrencyTypeID);
			cmd.Parameters.AddWithValue("@CurrencyPrice", currencyPrice);
			cmd.Parameters.AddWithValue("@CurrencyRate", currencyRate);
			cmd.Parameters.AddWithValue("@Description", description);
			cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);

			// ExecuteScalar returns the first column of the first row. The procedure must return
			// the new GKasrDetailID there as text the Guid constructor accepts. If it returns no
			// row, ToString is called on null and throws.
			Guid GkasrDetailID = new Guid(cmd.ExecuteScalar().ToString());
			DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
			return GkasrDetailID;
		}

		/// <summary>
		/// Reads a record from table 'KasrDetail'
		/// </summary>
		public static JalnovoAccModel.KasrDetailModel Select(Guid GkasrDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			// Stays null when no row matches, so callers get null for an unknown key.
			JalnovoAccModel.KasrDetailModel kasrDetailModel = null;
			// Reads from the view, which also carries the display columns, but the short converter
			// is used below, so those extra columns are ignored here.
			string SqlQuery = @"Select * From View_KasrDetail Where GKasrDetailID = @GKasrDetailID";

			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = SqlQuery;
			cmd.Parameters.AddWithValue("@GKasrDetailID", GkasrDetailID);
			IDataReader reader = cmd.ExecuteReader();
			// Only the first row is mapped; any further rows for the same key are not read.
			if (reader.Read())
			{
				kasrDetailModel = ConvertDataRowToObject(reader);
			}
			reader.Close();

			DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
			return kasrDetailModel;
		}

		/// <summary>
		/// Returns every row for one GPardakhtDaryaftID and operation kind, mapped with the full
		/// converter so each item carries account, Tafzil and currency codes and names. An empty
		/// list means nothing matched. OperKindID is a byte here, so only kinds 0 to 255 can be
		/// requested, while Insert and Update take an int.
		/// </summary>
		public static List<JalnovoAccModel.KasrDetailModel> SelectByParDarID(
			Guid GPardakhtDaryaftID, byte OperKindID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			string SqlQuery = @"Select * From View_KasrDetail Where (GPardakhtDaryaftID = @GPardakhtDaryaftID) AND (OperKindID = @OperKindID)";

			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = SqlQuery;
			cmd.Parameters.AddWithValue("@GPardakhtDaryaftID", GPardakhtDaryaftID);
			cmd.Parameters.AddWithValue("@OperKindID", OperKindID);
			List<JalnovoAccModel.KasrDetailModel> List = new List<JalnovoAccModel.KasrDetailModel>();
			IDataReader reader = cmd.ExecuteReader();
			while (reader.Read())
			{
				List.Add(ConvertDataRowToObjectFull(reader));
			}
			reader.Close();
			DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
			return List;
		}

		/// <summary>
		/// Reads all record from table 'KasrDetail'
		/// </summary>
		public static List<JalnovoAccModel.KasrDetailModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			// Reads the whole view with no filter and maps with the short converter, so the
			// returned models carry no codes or names.
			string SqlQuery = "SELECT * FROM View_KasrDetail";
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = SqlQuery;
			List<JalnovoAccModel.KasrDetailModel> List = new List<JalnovoAccModel.KasrDetailModel>();
			IDataReader reader = cmd.ExecuteReader();
			while (reader.Read())
			{
				List.Add(ConvertDataRowToObject(reader));
			}
			reader.Close();
			DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
			return List;
		}

		/// <summary>
		/// Updates a record in table 'KasrDetail'
		/// </summary>
		public static void Update(
			 Guid GkasrDetailID, Guid GpardakhtDaryaftID, int operKindID, Guid GaccID, Guid GtafzilID, Guid GtafzilID5, Guid GtafzilID6,
				decimal price, Guid GcurrencyTypeID, decimal currencyPrice, decimal currencyRate, string description, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			// Sends the same fields as Insert plus the key GKasrDetailID, but no @GCompanyID
			// parameter.
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = "usp_KasrDetailUpdate";
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.Parameters.AddWithValue("@GKasrDetailID", GkasrDetailID);
			cmd.Parameters.AddWithValue("@GPardakhtDaryaftID", GpardakhtDaryaftID);
			cmd.Parameters.AddWithValue("@OperKindID", operKindID);
			cmd.Parameters.AddWithValue("@GAccID", GaccID);
			cmd.Parameters.AddWithValue("@GTafzilID", GtafzilID);
			cmd.Parameters.AddWithValue("@GTafzilID5", GtafzilID5);
			cmd.Parameters.AddWithValue("@GTafzilID6", GtafzilID6);
			cmd.Parameters.AddWithValue("@Price", price);
			cmd.Parameters.AddWithValue("@GCurrencyTypeID", GcurrencyTypeID);
			cmd.Parameters.AddWithValue("@CurrencyPrice", currencyPrice);
			cmd.Parameters.AddWithValue("@CurrencyRate", currencyRate);
			cmd.Parameters.AddWithValue("@Description", description);
			// The affected-row count is discarded, so nothing on this side reports a key that
			// matched no row.
			cmd.ExecuteNonQuery();
			DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
		}

		/// <summary>
		/// Deletes a record from table 'KasrDetail'
		/// </summary>
		public static void DeleteByOperKind_ParDarID(Guid GPardakhtDaryaftID, int OpreKind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			// Removes every row that matches both the GPardakhtDaryaftID and the operation kind,
			// not just one record. Zero matches raises no error.
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = @"DELETE KasrDetail WHERE GPardakhtDaryaftID = @GPardakhtDaryaftID AND OperKindID=@OperKind";
			cmd.Parameters.AddWithValue("@GPardakhtDaryaftID", GPardakhtDaryaftID);
			cmd.Parameters.AddWithValue("@OperKind", OpreKind);
			cmd.ExecuteNonQuery();
			DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
		}

		/// <summary>
		/// Copies the given models into KasrDetail in the database named by
		/// DestinationSqlConnectionString, keeping each model's own GKasrDetailID and GCompanyID. A
		/// row whose GKasrDetailID already exists there is skipped, so running the method again
		/// with the same list inserts nothing new. For example, in a list of three where the second
		/// key already exists, the first and third rows are inserted and the second is left
		/// untouched.
		/// </summary>
		public static void InsertInOtherDB(List<JalnovoAccModel.KasrDetailModel> LstKasrDetail, string DestinationSqlConnectionString)
		{
			// An empty list returns before any connection is opened; a null list throws here
			// instead.
			if (LstKasrDetail.Count == 0)
				return;
			// The existence check and the insert run together as one batch per row, so the
			// duplicate test is done by the destination database for each key.
			string CmdText = @"IF NOT EXISTS (SELECT TOP 1 1 FROM KasrDetail WHERE GKasrDetailID = @GKasrDetailID)
BEGIN
    INSERT INTO [KasrDetail] ([GKasrDetailID], [GPardakhtDaryaftID], [OperKindID], [GAccID], [GTafzilID], [GTafzilID5],
	    [GTafzilID6], [Price], [GCurrencyTypeID], [CurrencyPrice], [CurrencyRate], [Description], GCompanyID) VALUES (
	    @GKasrDetailID, @GPardakhtDaryaftID, @OperKindID, @GAccID, @GTafzilID, @GTafzilID5, @GTafzilID6, @Price,
	    @GCurrencyTypeID, @CurrencyPrice, @CurrencyRate, @Description, @GCompanyID)
END";
			// This path does not use ConfigureCommand or any caller transaction. No transaction
			// wraps the loop, so if one row fails, the rows already sent stay in the destination.
			SqlConnection sqlCon = new SqlConnection(DestinationSqlConnectionString);
			SqlCommand cmd = sqlCon.CreateCommand();
			cmd.CommandText = CmdText;
			sqlCon.Open();
			foreach (JalnovoAccModel.KasrDetailModel DarDaryaft in LstKasrDetail)
			{
				// One command is reused for all rows. Its parameters are cleared first so the
				// previous row's values are not added a second time under the same names.
				cmd.Parameters.Clear();
				cmd.Parameters.AddWithValue("@GKasrDetailID", DarDaryaft.GKasrDetailID);
				cmd.Parameters.AddWithValue("@GPardakhtDaryaftID", DarDaryaft.GPardakhtDaryaftID);
				cmd.Parameters.AddWithValue("@OperKindID", DarDaryaft.OperKindID);
				cmd.Parameters.AddWithValue("@GAccID", DarDaryaft.GAccID);
				cmd.Parameters.AddWithValue("@GTafzilID", DarDaryaft.GTafzilID);
				cmd.Parameters.AddWithValue("@GTafzilID5", DarDaryaft.GTafzilID5);
				cmd.Parameters.AddWithValue("@GTafzilID6", DarDaryaft.GTafzilID6);
				cmd.Parameters.AddWithValue("@Price", DarDaryaft.Price);
				cmd.Parameters.AddWithValue("@GCurrencyTypeID", DarDaryaft.GCurrencyTypeID);
				cmd.Parameters.AddWithValue("@CurrencyPrice", DarDaryaft.CurrencyPrice);
				cmd.Parameters.AddWithValue("@CurrencyRate", DarDaryaft.CurrencyRate);
				cmd.Parameters.AddWithValue("@Description", DarDaryaft.Description);
				// GCompanyID is sent exactly as the model holds it. For a model read from a row
				// where that column was NULL, this is the model's default value.
				cmd.Parameters.AddWithValue("@GCompanyID", DarDaryaft.GCompanyID);
				cmd.ExecuteNonQuery();
			}
			sqlCon.Close();
		}


        /// <summary>
        /// Moves every KasrDetail row from GPardakhtID_Old to GPardakhtID in one statement. If no
        /// row has the old ID, nothing changes and no error is raised. Rows already under the new
        /// ID are not checked, so they and the moved rows end up grouped together.
        /// </summary>
        public static void Update_PardakhtId(Guid GPardakhtID, Guid GPardakhtID_Old, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"UPDATE KasrDetail SET GPardakhtDaryaftID = @GPardakhtID WHERE GPardakhtDaryaftID = @GPardakhtID_Old ";
            cmd.Parameters.AddWithValue("@GPardakhtID", GPardakhtID);
            cmd.Parameters.AddWithValue("@GPardakhtID_Old", GPardakhtID_Old);

            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        #endregion
    }
}
