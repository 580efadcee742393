/*
 * Reads and writes Language rows through stored procedures and maps each result row into a
 * JalnovoAccModel.LanguageModel with an ID, a name and a direction. Each method gets its command
 * from DorsanexConnectionManager.ConfigureCommand, passing the caller's optional connection,
 * transaction and database name. When done, it hands the command's connection and the transaction
 * to CloseConnection. The two read methods wrap the reader in a using block and call
 * CloseConnection from a finally block, so that step still runs when reading or parsing throws.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;


namespace CaldaNia
{
	/// <summary> 
	/// Summary description for Data Access Layer Class of table: Language
	/// Created Date = 10/6/2021 12:06:40 PM
	/// </summary>
	public sealed class LanguageDAL
	{
		#region Constructor and other functions

		/// <summary>
		/// Private, so the class is used only through its static methods.
		/// </summary>
		private LanguageDAL()
		{
			//
			// Constuctor of Data Access Layer Component
			//
		}
		
		#endregion
		#region Private Functions and Subroutines

		#region Convert DataRow to Object Model
		/// <summary>
		/// LanguageID must be text that int.Parse accepts, so a NULL there throws. A NULL name or
		/// direction becomes an empty string instead.
		/// </summary>
		private static JalnovoAccModel.LanguageModel ConvertDataRowToObject(IDataReader iDataReader)
		{
			JalnovoAccModel.LanguageModel languageModel = new JalnovoAccModel.LanguageModel();
			languageModel.LanguageID = int.Parse(iDataReader["LanguageID"].ToString());
			languageModel.LanguageName = iDataReader["LanguageName"].ToString();
			languageModel.LanguageDirection = iDataReader["LanguageDirection"].ToString();			
			
			return languageModel;
		}
		#endregion
		#endregion

		#region Insert, Update and other database functions

		/// <summary>
		/// Inserts a record into table 'Language'
		/// </summary>
		public static Guid Insert(
			string languageName, string languageDirection, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = "usp_LanguageInsert";
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.Parameters.AddWithValue("@LanguageName", languageName);
			cmd.Parameters.AddWithValue("@LanguageDirection", languageDirection);

			// The first column of the first row returned by the procedure must be text the Guid
			// constructor accepts, or this line throws.
			Guid LanguageID = new Guid(cmd.ExecuteScalar().ToString());
			DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
			return LanguageID;
		}

		/// <summary>
		/// Reads a record from table 'Language'
		/// </summary>
		public static JalnovoAccModel.LanguageModel Select(int languageID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			// Stays null when the procedure returns no row for the ID.
			JalnovoAccModel.LanguageModel languageModel = null;
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = "usp_LanguageSelect";
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.Parameters.AddWithValue("@LanguageID", languageID);
			try
			{
				using (IDataReader reader = cmd.ExecuteReader())
				{
					// Only the first row returned is mapped.
					if (reader.Read())
					{
						languageModel = ConvertDataRowToObject(reader);
					}
				}
			}
			finally
			{
				// Runs whether reading succeeds or throws, and only after the using block has
				// disposed of the reader.
				DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
			}
			return languageModel;
		}

		/// <summary>
		/// Reads all record from table 'Language'
		/// </summary>
		public static List<JalnovoAccModel.LanguageModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = "usp_LanguageSelectAll";
			cmd.CommandType = CommandType.StoredProcedure;
			// Returned empty, not null, when the procedure yields no rows.
			List<JalnovoAccModel.LanguageModel> List = new List<JalnovoAccModel.LanguageModel>();
			try
			{
				using (IDataReader reader = cmd.ExecuteReader())
				{
					while (reader.Read())
					{
						List.Add(ConvertDataRowToObject(reader));
					}
				}
			}
			finally
			{
				DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
			}
			return List;
		}

		/// <summary>
		/// Updates a record in table 'Language'
		/// </summary>
		public static void Update(int languageID, string languageName, string languageDirection, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = "usp_LanguageUpdate";
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.Parameters.AddWithValue("@LanguageID", languageID);
			cmd.Parameters.AddWithValue("@LanguageName", languageName);
			cmd.Parameters.AddWithValue("@LanguageDirection", languageDirection);
			// The affected-row count is discarded, so an ID that matches no row causes no error on
			// this side.
			cmd.ExecuteNonQuery();
			DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);		}

		/// <summary>
		/// Deletes a record from table 'Language'
		/// </summary>
		public static void Delete(int languageID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = "usp_LanguageDelete";
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.Parameters.AddWithValue("@LanguageID", languageID);
			// As with Update, deleting an ID that does not exist is not reported here.
			cmd.ExecuteNonQuery();
			DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);		}
		#endregion
	}
}
