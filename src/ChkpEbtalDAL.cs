/*
 * Reads, deletes and writes ChkpEbtal rows keyed by GEbtalID. Reads come from View_ChkpEbtal and
 * writes go to tblChkpEbtal or the usp_tblChkpEbtal procedure. Every method except InsertInOtherDB
 * gets its command from DpaConnectionManager.ConfigureCommand with the optional connection,
 * transaction and database name, runs one statement, and hands the connection back through
 * CloseConnection with the same transaction. Select and SelectAll share ConvertDataRowToObject to
 * turn each reader row into a ChkpEbtalModel. InsertInOtherDB instead opens its own connection
 * from a given connection string and copies one model into that database, updating the row there
 * if its GEbtalID already exists.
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


    public sealed class ChkpEbtalDAL
    {

        /// <returns>
        /// return one ChkpEbtalModel it's used internally 
        /// </returns>
        static ChkpEbtalModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            // Columns read below without a DBNull test go through ToString and then int, byte or
            // Guid parsing, so a NULL in EbtalID, GEbtalID, GSerialID, CheckSerial, OperKind,
            // PardakhtTypeCode or ParKind becomes an empty string and throws FormatException; NULL
            // string columns simply become empty strings.
            ChkpEbtalModel objChkpEbtal = new ChkpEbtalModel();

            objChkpEbtal.EbtalID = int.Parse(iDataReader["EbtalID"].ToString());
            objChkpEbtal.GEbtalID = new Guid(iDataReader["GEbtalID"].ToString());
            objChkpEbtal.GSerialID = new Guid(iDataReader["GSerialID"].ToString());
            objChkpEbtal.EbtalDate = iDataReader["EbtalDate"].ToString();
            objChkpEbtal.Description = iDataReader["Description"].ToString();
            // Optional Guid columns are tested against DBNull.Value first; when one is NULL its
            // property keeps whatever the new ChkpEbtalModel holds by default.
            if (iDataReader["GCompanyID"] != DBNull.Value)
                objChkpEbtal.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            if (iDataReader["GAccID"] != DBNull.Value)
                objChkpEbtal.GAccID = new Guid(iDataReader["GAccID"].ToString());
            if (iDataReader["GAccSubDetailID4"] != DBNull.Value)
                objChkpEbtal.GAccSubDetailID4 = new Guid(iDataReader["GAccSubDetailID4"].ToString());
            objChkpEbtal.SubDetailCode4 = iDataReader["SubDetailCode4"].ToString();
            objChkpEbtal.SubDetailName4 = iDataReader["SubDetailName4"].ToString();
            // The reader column GSubDetailID5 fills the property GAccSubDetailID5, and
            // GSubDetailID6 fills GAccSubDetailID6 further down, because the view's column names
            // and the model's property names differ here.
            if (iDataReader["GSubDetailID5"] != DBNull.Value)
                objChkpEbtal.GAccSubDetailID5 = new Guid(iDataReader["GSubDetailID5"].ToString());
            objChkpEbtal.SubDetailCode5 = iDataReader["SubDetailCode5"].ToString();
            objChkpEbtal.SubDetailName5 = iDataReader["SubDetailName5"].ToString();
            if (iDataReader["GSubDetailID6"] != DBNull.Value)
                objChkpEbtal.GAccSubDetailID6 = new Guid(iDataReader["GSubDetailID6"].ToString());
            objChkpEbtal.SubDetailCode6 = iDataReader["SubDetailCode6"].ToString();
            objChkpEbtal.SubDetailName6 = iDataReader["SubDetailName6"].ToString();
            if (iDataReader["GParAccID"] != DBNull.Value)
                objChkpEbtal.GParAccID = new Guid(iDataReader["GParAccID"].ToString());
            objChkpEbtal.ParAccCode = iDataReader["ParAccCode"].ToString();
            objChkpEbtal.ParAccName = iDataReader["ParAccName"].ToString();
            // Column GParSubDetailId4 is stored in the property GParSubDetailId, which has no 4
            // suffix, while the level 5 and 6 columns keep matching property names.
            if (iDataReader["GParSubDetailId4"] != DBNull.Value)
                objChkpEbtal.GParSubDetailId = new Guid(iDataReader["GParSubDetailId4"].ToString());
            objChkpEbtal.ParSubDetailCode4 = iDataReader["ParSubDetailCode4"].ToString();
            objChkpEbtal.ParSubDetailName4 = iDataReader["ParSubDetailName4"].ToString();
            if (iDataReader["GParSubDetailId5"] != DBNull.Value)
                objChkpEbtal.GParSubDetailId5 = new Guid(iDataReader["GParSubDetailId5"].ToString());
            objChkpEbtal.ParSubDetailCode5 = iDataReader["ParSubDetailCode5"].ToString();
            objChkpEbtal.ParSubDetailName5 = iDataReader["ParSubDetailName5"].ToString();
            if (iDataReader["GParSubDetailId6"] != DBNull.Value)
                objChkpEbtal.GParSubDetailId6 = new Guid(iDataReader["GParSubDetailId6"].ToString());
            objChkpEbtal.ParSubDetailCode6 = iDataReader["ParSubDetailCode6"].ToString();
            objChkpEbtal.ParSubDetailName6 = iDataReader["ParSubDetailName6"].ToString();
            if (iDataReader["GSanadID"] != DBNull.Value)
                objChkpEbtal.GSanadID = new Guid(iDataReader["GSanadID"].ToString());
            objChkpEbtal.SanadNo = iDataReader["SanadNo"].ToString();
            // CheckPrice is the only numeric column with a NULL test; a NULL price leaves the
            // model's default value in place.
            if (iDataReader["CheckPrice"] != DBNull.Value)
                objChkpEbtal.CheckPrice = double.Parse(iDataReader["CheckPrice"].ToString());
            objChkpEbtal.CheckDate = iDataReader["CheckDate"].ToString();
            objChkpEbtal.CheckFor = iDataReader["CheckFor"].ToString();
            objChkpEbtal.CheckSerial = int.Parse(iDataReader["CheckSerial"].ToString());
            objChkpEbtal.CheckSubject = iDataReader["CheckSubject"].ToString();
            objChkpEbtal.OperKind = int.Parse(iDataReader["OperKind"].ToString());
            objChkpEbtal.PardakhtTypeCode = byte.Parse(iDataReader["PardakhtTypeCode"].ToString());
            objChkpEbtal.ParKind = int.Parse(iDataReader["ParKind"].ToString());



            return objChkpEbtal;
        }


        /// <summary>
        /// Return model Object for given GUID
        /// </summary>        
        public static ChkpEbtalModel Select(Guid GebtalID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // create a new SQL command that we will use to return the cancelled check by given GUID
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);


            // The GUID is bound as the @GEbtalID parameter rather than written into the SQL text.
            command.CommandText = "SELECT * FROM View_ChkpEbtal WHERE GEbtalID = @GEbtalID";
            command.Parameters.AddWithValue("@GEbtalID", GebtalID);
            IDataReader iDataReader = command.ExecuteReader();
            ChkpEbtalModel objChkpEbtal = null;
            // Only the first row is read; when no row matches, objChkpEbtal stays null and null is
            // what the caller gets back.
            if (iDataReader.Read())
                objChkpEbtal = ConvertDataRowToObject(iDataReader);
            // Closing the reader before CloseConnection means the connection carries no open
            // reader when it is returned or reused inside sqlTran.
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            // returns the  object we created earlier
            return objChkpEbtal;
        }


        /// <summary>
        /// This Sub makes a delete on a given row that its GUID is given to it
        /// </summary>
        public static void Delete(Guid GebtalID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {


            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Removes the row straight from tblChkpEbtal by GEbtalID; a GUID that matches no row
            // deletes nothing and raises no error.
            command.CommandText = "DELETE FROM tblChkpEbtal WHERE GEbtalID = @GEbtalID";
            command.Parameters.AddWithValue("@GEbtalID", GebtalID);


            command.ExecuteNonQuery();


            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

        }
        /// <summary>
        /// Return list of All Model
        /// </summary>
        public static List<ChkpEbtalModel> SelectAll(byte OperKind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // creates a new SQL command that we will use to select rows by given operation kind
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The embedded line break and spaces are only layout; the filter keeps rows whose
            // OperKind equals the given byte, so OperKind 2 returns only rows stored with 2.
            command.CommandText = "SELECT * From View_ChkpEbtal\r\n                                WHERE  (OperKind = @OperKind)";
            command.Parameters.AddWithValue("@OperKind", OperKind);

            // creates a new list of objChkpEbtal model ready to be populated using
            // information from the data reader
            List<ChkpEbtalModel> objChkpEbtalList = new List<ChkpEbtalModel>();

            // reads the result set
            IDataReader iDataReader = command.ExecuteReader();
            // Each row is converted in reader order; an empty result gives an empty list, not
            // null.
            while (iDataReader.Read())
                objChkpEbtalList.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            // returns the populated list of model
            return objChkpEbtalList;
        }

        /// <summary>
        /// Sends the model to usp_tblChkpEbtal and returns the GUID the procedure yields; of the
        /// account fields only the level 5 and 6 sub details and the parent account fields are
        /// passed, so GAccID and GAccSubDetailID4 are not sent.
        /// </summary>
        public static Guid EbtalChkp(ChkpEbtalModel ChkpEbtal, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            command.CommandText = "usp_tblChkpEbtal";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@EbtalDate", ChkpEbtal.EbtalDate);
            command.Parameters.AddWithValue("@GSerialID", ChkpEbtal.GSerialID);
            command.Parameters.AddWithValue("@Description", ChkpEbtal.Description);
            command.Parameters.AddWithValue("@GEbtalID", ChkpEbtal.GEbtalID);
            command.Parameters.AddWithValue("@GCompanyID", ChkpEbtal.GCompanyID);
            // Parameter names follow the database columns such as GSubDetailID5 and
            // GParSubDetailId4, while the values come from the differently named model properties,
            // the same mapping ConvertDataRowToObject uses in reverse.
            command.Parameters.AddWithValue("@GSubDetailID5", ChkpEbtal.GAccSubDetailID5);
            command.Parameters.AddWithValue("@GSubDetailID6", ChkpEbtal.GAccSubDetailID6);
            command.Parameters.AddWithValue("@GParAccID", ChkpEbtal.GParAccID);
            command.Parameters.AddWithValue("@GParSubDetailId4", ChkpEbtal.GParSubDetailId);
            command.Parameters.AddWithValue("@GParSubDetailId5", ChkpEbtal.GParSubDetailId5);
            command.Parameters.AddWithValue("@GParSubDetailId6", ChkpEbtal.GParSubDetailId6);

            // ExecuteScalar returns the first column of the first row, and its text must parse as
            // a GUID; a NULL or non-GUID result throws here, before CloseConnection is reached.
            Guid GebtalID = new Guid(command.ExecuteScalar().ToString());
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
            return GebtalID;
        }

        /// <summary>
        /// Copies one model into the database named by DestinationSqlConnectionString as a single
        /// upsert keyed on GEbtalID, outside any connection or transaction the other methods use.
        /// </summary>
        public static void InsertInOtherDB(ChkpEbtalModel ChkpEbtal, string DestinationSqlConnectionString)
        {
            #region get SQL query
            // If GEbtalID already exists the row is updated, otherwise it is inserted; GCompanyID
            // appears only in the INSERT branch, so an existing row keeps its company.
            string query = @"IF EXISTS(SELECT 1 FROM tblChkpEbtal WHERE GEbtalID = @GEbtalID)
BEGIN
	Update tblChkpEbtal 
	SET EbtalDate = @EbtalDate, GSerialID = @GSerialID, [Description] = @Description, GSubDetailID5 = @GSubDetailID5, GSubDetailID6 = @GSubDetailID6,
        GParAccId = @GParAccId, GParSubdetail4 = @GParSubdetail4, GParSubdetail5 = @GParSubdetail5, GParSubdetail6 = @GParSubdetail6
	WHERE GEbtalID = @GEbtalID
END
ELSE
BEGIN
	INSERT INTO tblChkpEbtal(GEbtalID, EbtalDate, GSerialID, [Description], GCompanyID, GSubDetailID5, GSubDetailID6, GParAccId, GParSubdetail4, GParSubdetail5, GParSubdetail6) 
	VALUES (@GEbtalID, @EbtalDate, @GSerialID, @Description, @GCompanyID, @GSubDetailID5, @GSubDetailID6, @GParAccId, @GParSubdetail4, @GParSubdetail5, @GParSubdetail6)
END";
            #endregion

            // The destination connection is created and opened here and closed after the
            // statement; it never goes through DpaConnectionManager.
            SqlConnection destinationConn = new SqlConnection(DestinationSqlConnectionString);
            SqlCommand destinationCommand = destinationConn.CreateCommand();
            destinationCommand.CommandText = query;
            destinationConn.Open();

            // Parameters can be added after Open because they are only sent when ExecuteNonQuery
            // runs.
            destinationCommand.Parameters.AddWithValue("@GEbtalID", ChkpEbtal.GEbtalID);
            destinationCommand.Parameters.AddWithValue("@EbtalDate", ChkpEbtal.EbtalDate);
            destinationCommand.Parameters.AddWithValue("@GSerialID", ChkpEbtal.GSerialID);
            destinationCommand.Parameters.AddWithValue("@Description", ChkpEbtal.Description);
            destinationCommand.Parameters.AddWithValue("@GCompanyID", ChkpEbtal.GCompanyID);
            destinationCommand.Parameters.AddWithValue("@GSubDetailID5", ChkpEbtal.GAccSubDetailID5);
            destinationCommand.Parameters.AddWithValue("@GSubDetailID6", ChkpEbtal.GAccSubDetailID6);
            // These names, @GParAccId and @GParSubdetail4 to 6, must match the spelling in the
            // query text above, which differs from the names EbtalChkp uses for the same model
            // fields.
            destinationCommand.Parameters.AddWithValue("@GParAccId", ChkpEbtal.GParAccID);
            destinationCommand.Parameters.AddWithValue("@GParSubdetail4", ChkpEbtal.GParSubDetailId);
            destinationCommand.Parameters.AddWithValue("@GParSubdetail5", ChkpEbtal.GParSubDetailId5);
            destinationCommand.Parameters.AddWithValue("@GParSubdetail6", ChkpEbtal.GParSubDetailId6);

            destinationCommand.ExecuteNonQuery();
            destinationConn.Close();
        }
    }
}
