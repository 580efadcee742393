/*
 * Reads and writes the records of tblSaftehMain, turning rows of the View_SaftehMain view into
 * SaftehMainModel objects. Each public method passes its optional connection, transaction and
 * database name to DpaConnectionManager.ConfigureCommand to get a command. It then sets
 * parameterized SQL, runs it, and hands the connection and transaction to
 * DpaConnectionManager.CloseConnection. Reads use the view and share ConvertDataRowToObject, while
 * writes go straight to the table. Insert makes both the record's GUID and its six-digit sequence
 * number on the server.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;

namespace CaldaNia
{
    /// <summary>
    /// Holds only static members; the private constructor below means no instance can be created.
    /// </summary>
    public sealed class SaftehMainDAL
    {
        private SaftehMainDAL()
        {
        }
        /// <summary>
        /// Builds a model from the reader's current row, looking each column up by name, so the
        /// view must expose every column named here. Each GUID column is tested for DBNull first,
        /// and only then are its companion code, name or date columns read. When a GUID is null,
        /// its whole group stays at the model's defaults.
        /// </summary>
        private static SaftehMainModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            SaftehMainModel saftehMain = new SaftehMainModel();
            if (iDataReader["GSaftehMainID"] != DBNull.Value)
                saftehMain.GSaftehMainID = new Guid(iDataReader["GSaftehMainID"].ToString());
            if (iDataReader["GCashID"] != DBNull.Value)
            {
                saftehMain.GCashID = new Guid(iDataReader["GCashID"].ToString());
                saftehMain.CashName = iDataReader["CashName"].ToString();
            }
            // These text columns are read without a DBNull test; DBNull.ToString() returns an
            // empty string, so a null here becomes "".
            saftehMain.SeriNo = iDataReader["SeriNo"].ToString();
            saftehMain.SaftehMainNo = iDataReader["SaftehMainNo"].ToString();
            saftehMain.SaftehMainDate = iDataReader["SaftehMainDate"].ToString();
            saftehMain.SanadDesc = iDataReader["SanadDesc"].ToString();
            if (iDataReader["GDebitAccID"] != DBNull.Value)
            {
                saftehMain.GDebitAccID = new Guid(iDataReader["GDebitAccID"].ToString());
                saftehMain.DebitAccCode = iDataReader["DebitAccCode"].ToString();
                saftehMain.DebitAccName = iDataReader["DebitAccName"].ToString();
            }
            if (iDataReader["GDebitTafzilID"] != DBNull.Value)
            {
                saftehMain.GDebitTafzilID = new Guid(iDataReader["GDebitTafzilID"].ToString());
                saftehMain.DebitTafzilCode4 = iDataReader["DebitTafzilCode4"].ToString();
                saftehMain.DebitTafzilName4 = iDataReader["DebitTafzilName4"].ToString();
            }
            if (iDataReader["GDebitTafzilID5"] != DBNull.Value)
            {
                saftehMain.GDebitTafzilID5 = new Guid(iDataReader["GDebitTafzilID5"].ToString());
                saftehMain.DebitTafzilCode5 = iDataReader["DebitTafzilCode5"].ToString();
                saftehMain.DebitTafzilName5 = iDataReader["DebitTafzilName5"].ToString();
            }
            if (iDataReader["GDebitTafzilID6"] != DBNull.Value)
            {
                saftehMain.GDebitTafzilID6 = new Guid(iDataReader["GDebitTafzilID6"].ToString());
                saftehMain.DebitTafzilCode6 = iDataReader["DebitTafzilCode6"].ToString();
                saftehMain.DebitTafzilName6 = iDataReader["DebitTafzilName6"].ToString();
            }
            if (iDataReader["GCreditAccID"] != DBNull.Value)
            {
                saftehMain.GCreditAccID = new Guid(iDataReader["GCreditAccID"].ToString());
                saftehMain.CreditAccCode = iDataReader["CreditAccCode"].ToString();
                saftehMain.CreditAccName = iDataReader["CreditAccName"].ToString();
            }
            if (iDataReader["GCreditTafzilID"] != DBNull.Value)
            {
                saftehMain.GCreditTafzilID = new Guid(iDataReader["GCreditTafzilID"].ToString());
                saftehMain.CreditTafzilCode4 = iDataReader["CreditTafzilCode4"].ToString();
                saftehMain.CreditTafzilName4 = iDataReader["CreditTafzilName4"].ToString();
            }
            if (iDataReader["GCreditTafzilID5"] != DBNull.Value)
            {
                saftehMain.GCreditTafzilID5 = new Guid(iDataReader["GCreditTafzilID5"].ToString());
                saftehMain.CreditTafzilCode5 = iDataReader["CreditTafzilCode5"].ToString();
                saftehMain.CreditTafzilName5 = iDataReader["CreditTafzilName5"].ToString();
            }
            if (iDataReader["GCreditTafzilID6"] != DBNull.Value)
            {
                saftehMain.GCreditTafzilID6 = new Guid(iDataReader["GCreditTafzilID6"].ToString());
                saftehMain.CreditTafzilCode6 = iDataReader["CreditTafzilCode6"].ToString();
                saftehMain.CreditTafzilName6 = iDataReader["CreditTafzilName6"].ToString();
            }
            // The price goes through its string form into decimal.Parse, so a null HazinehPrice
            // arrives as "" and makes Parse throw a FormatException.
            saftehMain.HazinehPrice = decimal.Parse(iDataReader["HazinehPrice"].ToString());
            // The CreatedBy column holds the user GUID and fills GCreatedBy; the creator's name
            // and the creation date are copied only when that GUID is present.
            if (iDataReader["CreatedBy"] != DBNull.Value)
            {
                saftehMain.GCreatedBy = new Guid(iDataReader["CreatedBy"].ToString());
                saftehMain.CreatedByName = iDataReader["CreatedByName"].ToString();
                saftehMain.CreatedDate = iDataReader["CreatedDate"].ToString();
            }
            if (iDataReader["LastUpdatedBy"] != DBNull.Value)
            {
                saftehMain.GLastUpdatedBy = new Guid(iDataReader["LastUpdatedBy"].ToString());
                saftehMain.LastUpdatedByName = iDataReader["LastUpdatedByName"].ToString();
                saftehMain.LastUpdatedDate = iDataReader["LastUpdatedDate"].ToString();
            }
            return saftehMain;
        }
        /// <summary>
        /// Inserts one record and returns the GUID the server gave it. The model's GSaftehMainID
        /// and SaftehMainNo are not sent: the batch sets both itself, so callers must use the
        /// returned GUID.
        /// </summary>
        public static Guid Insert(SaftehMainModel saftehMain, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // UpdLock with HoldLock keeps the locks taken by the Max read until Commit Tran, so
            // two concurrent inserts cannot both compute the same next number. Worked example:
            // with a current largest number of 41, 41 + 1 = 42 is cast to "42", prefixed to
            // "0000042", and Right(…, 6) yields "000042". On an empty table Max is null, IsNull
            // gives '0', and the result is "000001". Under an outer sqlTran, this inner
            // Begin/Commit only nests, so the outer transaction still decides whether the row is
            // kept.
            command.CommandText = "Declare @SaftehMainNo nvarchar(6) \r\n                                Begin Tran \r\n                                " + 
                                "Select @SaftehMainNo = Right('00000' + Cast(Cast(IsNull(Max(SaftehMainNo),'0') + 1 as int) as Nvarchar(6)), 6) From tblSaftehMain With (UpdLock, HoldLock)" +
                                "\r\n                                \r\n                                Declare @GSaftehMainID uniqueidentifier = newid()" +
                                "\r\n" +
                                "\r\n                                INSERT INTO [dbo].[tblSaftehMain] ([GSaftehMainID],[GCashID],[SeriNo],[SaftehMainNo]" +
                                "\r\n                                   ,[SaftehMainDate],[HazinehPrice],[GDebitAccID],[GDebitTafzilID],[GDebitTafzilID5],[GDebitTafzilID6]" +
                                "\r\n                                   ,[GCreditAccID],[GCreditTafzilID],[GCreditTafzilID5],[GCreditTafzilID6],[SanadDesc]" +
                                "\r\n                                   ,[CreatedDate],[LastUpdatedDate],[CreatedBy],[LastUpdatedBy]) Values " +
                                "\r\n                                    (@GSaftehMainID, @GCashID, @SeriNo, @SaftehMainNo" +
                                "\r\n                                   ,@SaftehMainDate, @HazinehPrice, @GDebitAccID, @GDebitTafzilID, @GDebitTafzilID5, @GDebitTafzilID6" +
                                "\r\n                                   ,@GCreditAccID, @GCreditTafzilID, @GCreditTafzilID5, @GCreditTafzilID6, @SanadDesc" +
                                "\r\n                                   ,@CreatedDate, @LastUpdatedDate, @CreatedBy, @LastUpdatedBy) " +
                                "\r\n                                Commit Tran " +
                                "\r\n                                Select @GSaftehMainID as Id ";

            // The parameter list has no @SaftehMainNo or @GSaftehMainID, because both are declared
            // inside the SQL batch. AddWithValue infers each SQL type from the .NET value
            // supplied.
            command.Parameters.AddWithValue("@GCashID", saftehMain.GCashID);
            command.Parameters.AddWithValue("@SeriNo", saftehMain.SeriNo);
            command.Parameters.AddWithValue("@SaftehMainDate", saftehMain.SaftehMainDate);
            command.Parameters.AddWithValue("@HazinehPrice", saftehMain.HazinehPrice);
            command.Parameters.AddWithValue("@GDebitAccID", saftehMain.GDebitAccID);
            command.Parameters.AddWithValue("@GDebitTafzilID", saftehMain.GDebitTafzilID);
            command.Parameters.AddWithValue("@GDebitTafzilID5", saftehMain.GDebitTafzilID5);
            command.Parameters.AddWithValue("@GDebitTafzilID6", saftehMain.GDebitTafzilID6);
            command.Parameters.AddWithValue("@GCreditAccID", saftehMain.GCreditAccID);
            command.Parameters.AddWithValue("@GCreditTafzilID", saftehMain.GCreditTafzilID);
            command.Parameters.AddWithValue("@GCreditTafzilID5", saftehMain.GCreditTafzilID5);
            command.Parameters.AddWithValue("@GCreditTafzilID6", saftehMain.GCreditTafzilID6);
            command.Parameters.AddWithValue("@SanadDesc", saftehMain.SanadDesc);
            command.Parameters.AddWithValue("@CreatedDate", saftehMain.CreatedDate);
            command.Parameters.AddWithValue("@LastUpdatedDate", saftehMain.LastUpdatedDate);
            command.Parameters.AddWithValue("@CreatedBy", saftehMain.GCreatedBy);
            command.Parameters.AddWithValue("@LastUpdatedBy", saftehMain.GLastUpdatedBy);

            // ExecuteScalar returns the first column of the first row, which is the final "Select
            // @GSaftehMainID as Id". It is parsed back into a Guid through its string form.
            Guid newSaftehMainID = new Guid(command.ExecuteScalar().ToString());
            // Runs only after the scalar has been read; if ExecuteScalar throws, the exception
            // leaves the method before this call.
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            return newSaftehMainID;
        }
        /// <summary>
        /// Fetches one record by its GUID from the view and returns null when no row matches. Only
        /// the first row read is converted.
        /// </summary>
        public static SaftehMainModel Select(Guid GSaftehMainID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "SELECT * FROM View_SaftehMain WHERE GSaftehMainID = @GSaftehMainID";

            command.Parameters.AddWithValue("@GSaftehMainID", GSaftehMainID);

            IDataReader iDataReader = command.ExecuteReader();
            SaftehMainModel saftehMain = null;
            if (iDataReader.Read())
                saftehMain = ConvertDataRowToObject(iDataReader);
            
            // The reader is closed before the connection is released, because a SqlConnection with
            // an open reader cannot run another command unless MARS is on; this order keeps a
            // shared connection or transaction usable by the caller.
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            return saftehMain;
        }
        /// <summary>
        /// Returns every row of the view as models. With no ORDER BY, the order is whatever the
        /// server produces, and a view with no rows gives an empty list rather than null.
        /// </summary>
        public static List<SaftehMainModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "SELECT * FROM View_SaftehMain";
            IDataReader iDataReader = command.ExecuteReader();
            List<SaftehMainModel> reader = new List<SaftehMainModel>();

            while (iDataReader.Read())
                reader.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            return reader;
        }
        /// <summary>
        /// Overwrites every listed column of the row matching saftehMain.GSaftehMainID with the
        /// model's values. This includes SaftehMainNo and the created fields, so a caller must load
        /// the existing record first or those values are replaced by whatever the model holds.
        /// </summary>
        public static void Update(SaftehMainModel saftehMain, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            command.CommandText = "UPDATE [dbo].[tblSaftehMain]" +
                                "\r\n                                   SET [GCashID] = @GCashID ,[SeriNo] = @SeriNo" +
                                "\r\n                                      ,[SaftehMainNo] = @SaftehMainNo ,[SaftehMainDate] = @SaftehMainDate" +
                                "\r\n                                      ,[HazinehPrice] = @HazinehPrice ,[GDebitAccID] = @GDebitAccID" +
                                "\r\n                                      ,[GDebitTafzilID] = @GDebitTafzilID ,[GDebitTafzilID5] = @GDebitTafzilID5" +
                                "\r\n                                      ,[GDebitTafzilID6] = @GDebitTafzilID6 ,[GCreditAccID] = @GCreditAccID" +
                                "\r\n                                      ,[GCreditTafzilID] = @GCreditTafzilID ,[GCreditTafzilID5] = @GCreditTafzilID5" +
                                "\r\n                                      ,[GCreditTafzilID6] = @GCreditTafzilID6 ,[SanadDesc] = @SanadDesc" +
                                "\r\n                                      ,[CreatedDate] = @CreatedDate ,[LastUpdatedDate] = @LastUpdatedDate" +
                                "\r\n                                      ,[CreatedBy] = @CreatedBy ,[LastUpdatedBy] = @LastUpdatedBy " +
                                "\r\n                                 WHERE GSaftehMainID = @GSaftehMainID ";

            command.Parameters.AddWithValue("@GCashID", saftehMain.GCashID);
            command.Parameters.AddWithValue("@GSaftehMainID", saftehMain.GSaftehMainID);
            command.Parameters.AddWithValue("@SeriNo", saftehMain.SeriNo);
            command.Parameters.AddWithValue("@SaftehMainNo", saftehMain.SaftehMainNo);
            command.Parameters.AddWithValue("@SaftehMainDate", saftehMain.SaftehMainDate);
            command.Parameters.AddWithValue("@HazinehPrice", saftehMain.HazinehPrice);
            command.Parameters.AddWithValue("@GDebitAccID", saftehMain.GDebitAccID);
            command.Parameters.AddWithValue("@GDebitTafzilID", saftehMain.GDebitTafzilID);
            command.Parameters.AddWithValue("@GDebitTafzilID5", saftehMain.GDebitTafzilID5);
            command.Parameters.AddWithValue("@GDebitTafzilID6", saftehMain.GDebitTafzilID6);
            command.Parameters.AddWithValue("@GCreditAccID", saftehMain.GCreditAccID);
            command.Parameters.AddWithValue("@GCreditTafzilID", saftehMain.GCreditTafzilID);
            command.Parameters.AddWithValue("@GCreditTafzilID5", saftehMain.GCreditTafzilID5);
            command.Parameters.AddWithValue("@GCreditTafzilID6", saftehMain.GCreditTafzilID6);
            command.Parameters.AddWithValue("@SanadDesc", saftehMain.SanadDesc);
            command.Parameters.AddWithValue("@CreatedDate", saftehMain.CreatedDate);
            command.Parameters.AddWithValue("@LastUpdatedDate", saftehMain.LastUpdatedDate);
            command.Parameters.AddWithValue("@CreatedBy", saftehMain.GCreatedBy);
            command.Parameters.AddWithValue("@LastUpdatedBy", saftehMain.GLastUpdatedBy);
            // The affected-row count is discarded, so an ID that matches no row ends without an
            // error.
            command.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
        }
        /// <summary>
        /// Deletes the row with the given GUID straight from tblSaftehMain. An ID that matches
        /// nothing deletes no rows and raises no error, because ExecuteNonQuery's count is ignored.
        /// </summary>
        public static void Delete(Guid GSaftehMainID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            String strSQL = "Delete From tblSaftehMain Where GSaftehMainID = @GSaftehMainID";

            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = strSQL;

            command.Parameters.AddWithValue("@GSaftehMainID", GSaftehMainID);

            command.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
        }
    }
}
