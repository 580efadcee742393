/*
 * Reads and writes FormsProperties rows through stored procedures and inline parameterized SQL,
 * turning each reader row into a FormsPropertiesModel. Every public method follows the same path:
 * get a command from DorsanexConnectionManager.ConfigureCommand, set its text and parameters,
 * execute it, then pass the command's connection and the caller's transaction to CloseConnection
 * before returning. The plain row mapper reads six columns. The second mapper also reads
 * LanguageDirection and is used only by the two name lookups, whose SQL joins the Language table.
 * The class has no fields, so nothing is kept between calls.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;
#endregion

namespace CaldaNia
{
	/// <summary>
	/// Static-only data access for FormsProperties rows; every method takes an optional connection,
	/// transaction and database name that are passed on to
	/// DorsanexConnectionManager.ConfigureCommand.
	/// </summary>
	public sealed class FormsPropertiesDAL
	{
		/// <summary>
		/// The private constructor blocks instantiation, so the class is used only through its
		/// static methods.
		/// </summary>
		private FormsPropertiesDAL(){}

        /// <summary>
        /// Expects a reader already positioned on a row by Read, and maps columns by name. Integer
        /// columns go through ToString and then Int32.Parse, so a DBNull there becomes an empty
        /// string and Parse throws FormatException. A DBNull in FormName or Text simply becomes an
        /// empty string.
        /// </summary>
        private static FormsPropertiesModel ConvertDataRowToObject(IDataReader iDataReader)
		{
            FormsPropertiesModel m = new FormsPropertiesModel();
						
			m.FormsPropertiesID =  Int32.Parse(iDataReader["FormsPropertiesID"].ToString());
			m.FormName = (iDataReader["FormName"].ToString());
			m.Text = (iDataReader["Text"].ToString());
			m.Width =  Int32.Parse(iDataReader["Width"].ToString());
			m.Height =  Int32.Parse(iDataReader["Height"].ToString());
			m.LanguageID =  Int32.Parse(iDataReader["LanguageID"].ToString());
						
			return m;
		}
        /// <summary>
        /// Does the same mapping and also reads LanguageDirection. It needs a result set that has
        /// that column, which the join queries in SelectByName and SelectByName_LanguageID supply.
        /// A reader without the column would fail at that lookup.
        /// </summary>
        private static FormsPropertiesModel ConvertDataRowToObjectNew(IDataReader iDataReader)
        {
            FormsPropertiesModel m = new FormsPropertiesModel();

            m.FormsPropertiesID = Int32.Parse(iDataReader["FormsPropertiesID"].ToString());
            m.FormName = (iDataReader["FormName"].ToString());
            m.Text = (iDataReader["Text"].ToString());
            m.Width = Int32.Parse(iDataReader["Width"].ToString());
            m.Height = Int32.Parse(iDataReader["Height"].ToString());
            m.LanguageID = Int32.Parse(iDataReader["LanguageID"].ToString());
            m.LanguageDirection = (iDataReader["LanguageDirection"].ToString());

            return m;
        }
        /// <summary>
        /// Reads the first column of the first row that the procedure returns through
        /// ExecuteScalar, turns it into text and parses it as a Guid. If the procedure returns no
        /// row, ExecuteScalar gives null and the ToString call throws.
        /// </summary>
        public static Guid Insert(string formName, string text, int width, int height
			,int languageID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon,sqlTran,DatabaseName);
			cmd.CommandText = "usp_FormsPropertiesInsert" ;
			cmd.CommandType = CommandType.StoredProcedure;
									
			cmd.Parameters.AddWithValue("@FormName",formName);
			cmd.Parameters.AddWithValue("@Text",text);
			cmd.Parameters.AddWithValue("@Width",width);
			cmd.Parameters.AddWithValue("@Height",height);
			cmd.Parameters.AddWithValue("@LanguageID",languageID);

            Guid ID = new Guid(cmd.ExecuteScalar().ToString());
            
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
			return ID;
		}

        /// <summary>
        /// Returns the first row from usp_FormsPropertiesSelect, or null when no row comes back.
        /// Any further rows are ignored.
        /// </summary>
        public static FormsPropertiesModel Select(int formsPropertiesID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
            FormsPropertiesModel m = null;

			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon,sqlTran,DatabaseName);
			cmd.CommandText = "usp_FormsPropertiesSelect" ;
			cmd.CommandType = CommandType.StoredProcedure;
									
			cmd.Parameters.AddWithValue("@FormsPropertiesID",formsPropertiesID);

			IDataReader dr = cmd.ExecuteReader();
			if (dr.Read()) m = ConvertDataRowToObject(dr);
			// Closing the reader before CloseConnection frees the connection for further commands.
			// This matters when the connection belongs to the caller and is reused inside the
			// transaction.
			dr.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
			return m;
		}

        /// <summary>
        /// Builds one model per row in the order the procedure returns them. An empty result gives
        /// an empty list, never null.
        /// </summary>
        public static List<FormsPropertiesModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_FormsPropertiesSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;

            List<FormsPropertiesModel> lm = new List<FormsPropertiesModel>();
			IDataReader dr = cmd.ExecuteReader();
			while (dr.Read()) lm.Add(ConvertDataRowToObject(dr));
			dr.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
			return lm;
		}

        /// <summary>
        /// Sends all six values to usp_FormsPropertiesUpdate. ExecuteNonQuery's affected-row count
        /// is discarded, so the caller cannot tell whether any row matched the id.
        /// </summary>
        public static void Update(int formsPropertiesID, string formName, string text, int width, int height
            , int languageID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon,sqlTran,DatabaseName);
			cmd.CommandText = "usp_FormsPropertiesUpdate" ;
			cmd.CommandType = CommandType.StoredProcedure;
			
			cmd.Parameters.AddWithValue("@FormsPropertiesID",formsPropertiesID);
			cmd.Parameters.AddWithValue("@FormName",formName);
			cmd.Parameters.AddWithValue("@Text",text);
			cmd.Parameters.AddWithValue("@Width",width);
			cmd.Parameters.AddWithValue("@Height",height);
			cmd.Parameters.AddWithValue("@LanguageID",languageID);

			cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
		}

        /// <summary>
        /// Deletes by id. As in Update, the affected-row count is discarded, so an unknown id
        /// passes silently.
        /// </summary>
        public static void Delete(int formsPropertiesID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon,sqlTran,DatabaseName);
			cmd.CommandText = "usp_FormsPropertiesDelete" ;
			cmd.CommandType = CommandType.StoredProcedure;
									
			cmd.Parameters.AddWithValue("@FormsPropertiesID",formsPropertiesID);

			cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
		}


        /// <summary>
        /// Because of the inner join, a form whose LanguageID has no matching Language row is not
        /// found. When one name exists in several languages, only the first row the server returns
        /// is used, and no ORDER BY fixes which one that is.
        /// </summary>
        public static FormsPropertiesModel SelectByName(string name, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            FormsPropertiesModel m = null;

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT     dbo.FormsProperties.FormsPropertiesID, dbo.FormsProperties.FormName, dbo.FormsProperties.Text, dbo.FormsProperties.Width, 
                                              dbo.FormsProperties.Height, dbo.FormsProperties.LanguageID, dbo.Language.LanguageName, dbo.Language.LanguageDirection
                        FROM         dbo.FormsProperties INNER JOIN
                                              dbo.Language ON dbo.FormsProperties.LanguageID = dbo.Language.LanguageID
                        WHERE     (dbo.FormsProperties.FormName = @FormName)";


            // The name travels as a parameter rather than being spliced into the SQL text.
            cmd.Parameters.AddWithValue("@FormName", name);

            IDataReader dr = cmd.ExecuteReader();
            if (dr.Read()) m = ConvertDataRowToObjectNew(dr);
            dr.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return m;
        }

        /// <summary>
        /// Narrows the lookup to one language. It returns null when the name/language pair has no
        /// row, or when that language is absent from the Language table.
        /// </summary>
        public static FormsPropertiesModel SelectByName_LanguageID(string name,int languageID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            FormsPropertiesModel m = null;

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT dbo.FormsProperties.FormsPropertiesID, dbo.FormsProperties.FormName, dbo.FormsProperties.Text, dbo.FormsProperties.Width, 
       dbo.FormsProperties.Height, dbo.FormsProperties.LanguageID, dbo.Language.LanguageName, dbo.Language.LanguageDirection
FROM dbo.FormsProperties INNER JOIN dbo.Language ON dbo.FormsProperties.LanguageID = dbo.Language.LanguageID
WHERE (dbo.FormsProperties.FormName = @FormName) AND dbo.FormsProperties.LanguageID = @LanguageID";
            cmd.Parameters.AddWithValue("@FormName", name);
            cmd.Parameters.AddWithValue("@LanguageID", languageID);

            IDataReader dr = cmd.ExecuteReader();
            if (dr.Read()) m = ConvertDataRowToObjectNew(dr);
            dr.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return m;
        }

        /// <summary>
        /// Sends the model's id and fields to usp_FormsPropertiesInsertUpdate and returns the
        /// integer the procedure yields as its first column. For example, a scalar result of 17
        /// becomes "17" and Convert.ToInt32 gives 17. A missing result makes the ToString call
        /// throw.
        /// </summary>
        public static int Insert_Update(FormsPropertiesModel FormPropertiesM, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_FormsPropertiesInsertUpdate";
            cmd.CommandType = CommandType.StoredProcedure;
            
            cmd.Parameters.AddWithValue("@FormsPropertiesID", FormPropertiesM.FormsPropertiesID);
            cmd.Parameters.AddWithValue("@FormName", FormPropertiesM.FormName);
            cmd.Parameters.AddWithValue("@Text", FormPropertiesM.Text);
            cmd.Parameters.AddWithValue("@Width", FormPropertiesM.Width);
            cmd.Parameters.AddWithValue("@Height", FormPropertiesM.Height);
            cmd.Parameters.AddWithValue("@LanguageID", FormPropertiesM.LanguageID);

            int FormsPropertiesID = Convert.ToInt32(cmd.ExecuteScalar().ToString());

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return  FormsPropertiesID;
        }

        /// <summary>
        /// SELECT * depends on the table having the six columns that ConvertDataRowToObject reads
        /// by name, and any extra columns are ignored. There is no join here, so LanguageDirection
        /// is not set on these models.
        /// </summary>
        public static List<FormsPropertiesModel> SelectAllByLanguageID(int languageID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM FormsProperties WHERE LanguageID = @LanguageID";
            cmd.Parameters.AddWithValue("@LanguageID", languageID);

            List<FormsPropertiesModel> lm = new List<FormsPropertiesModel>();
            IDataReader dr = cmd.ExecuteReader();
            while (dr.Read()) lm.Add(ConvertDataRowToObject(dr));
            dr.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lm;
        }
    }
}
