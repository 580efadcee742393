/*
 * Reads and writes ChkpPass rows keyed by GPassID. Inserts and updates go through the
 * usp_tblChkpPassInsert and usp_tblChkpPassUpdate procedures, while reads from View_ChkpPass and
 * deletes from tblChkpPass are plain parameterized SQL. Every method except InsertInOtherDB builds
 * its command with DpaConnectionManager.ConfigureCommand from the optional connection, transaction
 * and database name, and returns the connection through CloseConnection with the same transaction.
 * Select and SelectAll turn rows into ChkpPassModel objects through ConvertDataRowToObject.
 * InsertInOtherDB opens its own connection to another database and adds a row there only when its
 * GPassID is absent.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using JalnovoAccModel;

namespace CaldaNia
{
    /// <summary>
    ///Represents a class for executing SQL statements
    ///and returning information about database objects.
    /// </summary>


    public sealed class ChkpPassDAL
    {
        /// <summary>
        /// The private constructor keeps the class from being instantiated; every member is static.
        /// </summary>
        private ChkpPassDAL() { }

        /// <returns>
        /// return one ChkpPassModel it's used internally 
        /// </returns>
        static ChkpPassModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            // Every non-string column here is tested against DBNull.Value, so a NULL leaves the
            // model's default instead of throwing, unlike the unchecked columns in the ChkpEbtal
            // mapper; NULL string columns become empty strings through ToString.
            ChkpPassModel objChkpPass = new ChkpPassModel();
            if (iDataReader["PassID"] != DBNull.Value)
                objChkpPass.PassID = int.Parse(iDataReader["PassID"].ToString());
            if (iDataReader["GPassID"] != DBNull.Value)
                objChkpPass.GPassID = new Guid(iDataReader["GPassID"].ToString());
            objChkpPass.PassDate = iDataReader["PassDate"].ToString();
            if (iDataReader["GSerialID"] != DBNull.Value)
                objChkpPass.GSerialID = new Guid(iDataReader["GSerialID"].ToString());
            objChkpPass.Description = iDataReader["Description"].ToString();
            if (iDataReader["GSanadID"] != DBNull.Value)
                objChkpPass.GSanadID = new Guid(iDataReader["GSanadID"].ToString());
            objChkpPass.SanadNo = iDataReader["SanadNo"].ToString();
            if (iDataReader["ChkpTamin"] != DBNull.Value)
                objChkpPass.ChkpTamin = int.Parse(iDataReader["ChkpTamin"].ToString());
            // Chkp56 is parsed from its text form; a SQL bit read through ToString yields True or
            // False, which bool.Parse accepts.
            if (iDataReader["Chkp56"] != DBNull.Value)
                objChkpPass.Chkp56 = bool.Parse(iDataReader["Chkp56"].ToString());
            if (iDataReader["GTaminAccId"] != DBNull.Value)
                objChkpPass.GTaminAccId = new Guid(iDataReader["GTaminAccId"].ToString());
            if (iDataReader["GTaminSubDetailId4"] != DBNull.Value)
                objChkpPass.GTaminSubDetailId4 = new Guid(iDataReader["GTaminSubDetailId4"].ToString());
            if (iDataReader["GTaminSubDetailId5"] != DBNull.Value)
                objChkpPass.GTaminSubDetailId5 = new Guid(iDataReader["GTaminSubDetailId5"].ToString());
            if (iDataReader["GTaminSubDetailId6"] != DBNull.Value)
                objChkpPass.GTaminSubDetailId6 = new Guid(iDataReader["GTaminSubDetailId6"].ToString());



            return objChkpPass;
        }

        /// <summary>
        /// create new row and insert to tblChkpPass
        /// </summary>
        public static Guid Insert(ChkpPassModel ChkpPass, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // This starting value is replaced by the procedure's result before it is returned.
            Guid GPassID = new Guid();

            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);


            command.CommandText = "usp_tblChkpPassInsert";
            command.CommandType = CommandType.StoredProcedure;
            // GPassID is not among the parameters sent; the new key is read from ExecuteScalar
            // below.
            command.Parameters.AddWithValue("@PassDate", ChkpPass.PassDate);
            command.Parameters.AddWithValue("@GSerialID", ChkpPass.GSerialID);
            command.Parameters.AddWithValue("@Description", ChkpPass.Description);
            command.Parameters.AddWithValue("@GCompanyID", ChkpPass.GCompanyID);
            command.Parameters.AddWithValue("@ChkpTamin", ChkpPass.ChkpTamin);
            command.Parameters.AddWithValue("@GTaminAccId", ChkpPass.GTaminAccId);
            command.Parameters.AddWithValue("@GTaminSubDetailId4", ChkpPass.GTaminSubDetailId4);
            command.Parameters.AddWithValue("@GTaminSubDetailId5", ChkpPass.GTaminSubDetailId5);
            command.Parameters.AddWithValue("@GTaminSubDetailId6", ChkpPass.GTaminSubDetailId6);
            command.Parameters.AddWithValue("@Chkp56", ChkpPass.Chkp56);

            // The first column of the first result row must be text that parses as a GUID; a NULL
            // result throws here and CloseConnection is not reached.
            GPassID = new Guid(command.ExecuteScalar().ToString());

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            return GPassID;
        }

        /// <summary>
        /// Return model object for given GUID
        /// </summary>        
        public static ChkpPassModel Select(Guid GpassID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);


            // GPassID is bound as a parameter; only the first matching row is read, and null is
            // returned when none matches.
            command.CommandText = "SELECT * FROM View_ChkpPass WHERE (GPassID = @GPassID)";
            command.Parameters.AddWithValue("@GPassID", GpassID);

            IDataReader iDataReader = command.ExecuteReader();
            ChkpPassModel objChkpPass = null;
            if (iDataReader.Read())
                objChkpPass = ConvertDataRowToObject(iDataReader);

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            return objChkpPass;
        }

        /// <summary>
        /// Return list of All Model
        /// </summary>
        public static List<ChkpPassModel> SelectAll(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // creates a new SQL command that we will use to select rows by given financial year
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Matches on the first four characters of the PassDate string. The int parameter makes
            // SQL Server compare them as numbers, so a PassDate beginning 1402 is returned for
            // FinancialYear 1402. A row whose first four characters are not numeric raises a
            // conversion error, and a NULL PassDate is excluded.
            command.CommandText = "SELECT * FROM View_ChkpPass WHERE SUBSTRING(PassDate, 1, 4) = @FinancialYear";
            command.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            // creates a new list of objChkpPass model ready to be populated using
            // information from the data reader
            List<ChkpPassModel> objChkpPassList = new List<ChkpPassModel>();

            IDataReader iDataReader = command.ExecuteReader();
            // An empty result gives an empty list, never null.
            while (iDataReader.Read())
                objChkpPassList.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            return objChkpPassList;
        }

        /// <summary>
        /// This sub Update existing row
        /// </summary>
        public static void Update(ChkpPassModel ChkpPass, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The row to change is picked by GPassID; GCompanyID is not passed here, unlike in
            // Insert.
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            command.CommandText = "usp_tblChkpPassUpdate";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@GPassID", ChkpPass.GPassID);
            command.Parameters.AddWithValue("@PassDate", ChkpPass.PassDate);
            command.Parameters.AddWithValue("@GSerialID", ChkpPass.GSerialID);
            command.Parameters.AddWithValue("@Description", ChkpPass.Description);
            command.Parameters.AddWithValue("@ChkpTamin", ChkpPass.ChkpTamin);
            command.Parameters.AddWithValue("@GTaminAccId", ChkpPass.GTaminAccId);
            command.Parameters.AddWithValue("@GTaminSubDetailId4", ChkpPass.GTaminSubDetailId4);
            command.Parameters.AddWithValue("@GTaminSubDetailId5", ChkpPass.GTaminSubDetailId5);
            command.Parameters.AddWithValue("@GTaminSubDetailId6", ChkpPass.GTaminSubDetailId6);
            command.Parameters.AddWithValue("@Chkp56", ChkpPass.Chkp56);

            command.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
        }


        /// <summary>
        /// This Sub makes a delete on a given row that its GUID is given to it
        /// </summary>
        public static void Delete(Guid GpassID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Deletes straight from the table by key; a GUID with no matching row deletes nothing
            // and raises no error.
            command.CommandText = "DELETE FROM [tblChkpPass] WHERE [GPassID] = @GPassID";
            command.Parameters.AddWithValue("@GPassID", GpassID);

            command.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
        }

        /// <summary>
        /// Copies one model into the database behind DestinationSqlConnectionString through its own
        /// connection, separate from any sqlcon or sqlTran the other methods use.
        /// </summary>
        public static void InsertInOtherDB(ChkpPassModel ChkpPass, string DestinationSqlConnectionString)
        {
            #region get SQL query
            // The insert runs only when no row with this GPassID exists; otherwise the batch does
            // nothing, so an existing destination row is never overwritten, unlike
            // ChkpEbtalDAL.InsertInOtherDB, which updates.
            string query = @"IF NOT EXISTS (SELECT TOP 1 1 FROM [tblChkpPass] WHERE [GPassID] = @GPassID)
BEGIN
	INSERT INTO [tblChkpPass] ([GPassID], [PassDate], [GSerialID], [Description], [GCompanyID], [ChkpTamin], [GTaminAccId], [GTaminSubDetailId4], [GTaminSubDetailId5], [GTaminSubDetailId6], [Chkp56]) 
				VALUES (@GPassID, @PassDate, @GSerialID, @Description, @GCompanyID, @ChkpTamin, @GTaminAccId, @GTaminSubDetailId4, @GTaminSubDetailId5, @GTaminSubDetailId6, @Chkp56)
END
--ELSE
--BEGIN
--	UPDATE [tblChkpPass] SET
--		[PassDate] = @PassDate, [GSerialID] = @GSerialID, [Description] = @Description, [GCompanyID] = @GCompanyID
--	WHERE [GPassID] = @GPassID
--END";
            #endregion

            // This connection is opened here and closed after ExecuteNonQuery; parameters added
            // after Open are still sent, because they travel with the execute call.
            SqlConnection destinationConn = new SqlConnection(DestinationSqlConnectionString);
            SqlCommand destinationCommand = destinationConn.CreateCommand();
            destinationCommand.CommandText = query;
            destinationConn.Open();

            // Each of the eleven placeholders in the query needs a parameter here; if one is
            // missing, SQL Server rejects the batch.
            destinationCommand.Parameters.AddWithValue("@GPassID", ChkpPass.GPassID);
            destinationCommand.Parameters.AddWithValue("@PassDate", ChkpPass.PassDate);
            destinationCommand.Parameters.AddWithValue("@GSerialID", ChkpPass.GSerialID);
            destinationCommand.Parameters.AddWithValue("@Description", ChkpPass.Description);
            destinationCommand.Parameters.AddWithValue("@GCompanyID", ChkpPass.GCompanyID);
            destinationCommand.Parameters.AddWithValue("@ChkpTamin", ChkpPass.ChkpTamin);
            destinationCommand.Parameters.AddWithValue("@GTaminAccId", ChkpPass.GTaminAccId);
            destinationCommand.Parameters.AddWithValue("@GTaminSubDetailId4", ChkpPass.GTaminSubDetailId4);
            destinationCommand.Parameters.AddWithValue("@GTaminSubDetailId5", ChkpPass.GTaminSubDetailId5);
            destinationCommand.Parameters.AddWithValue("@GTaminSubDetailId6", ChkpPass.GTaminSubDetailId6);
            destinationCommand.Parameters.AddWithValue("@Chkp56", ChkpPass.Chkp56);

            // The whole IF batch goes to the server in one round trip, so the existence check and
            // the insert run together.
            destinationCommand.ExecuteNonQuery();
            destinationConn.Close();
        }
    }
}
