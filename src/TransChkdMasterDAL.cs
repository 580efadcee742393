/*
 * Reads and writes the header rows of check transaction vouchers in SQL Server, turning each
 * result row into a TransChkdMasterModel. Reads select from View_TransChkdMaster and go through
 * ConvertDataRowToObject. Writes go to the TransChkdMaster table, either directly or through the
 * usp_TransChkdMasterInsert and usp_TransChkdMasterUpdate procedures. Optional account, detail and
 * parent keys travel as NULL when the model holds Guid.Empty. SelectForTransfer, InsertInOtherDB
 * and UpdateSentStatus share the SentStatusCode column, which decides whether a row is still
 * listed for copying to another database. CanEditCashChkd reports checks in a voucher that have
 * later transaction rows.
 */
using JalnovoAccModel;
using DORSANEX.CommonLibrary;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace CaldaNia
{
    /// <summary>
    /// Data access for voucher header rows in TransChkdMaster. Reads go through
    /// View_TransChkdMaster, which also supplies the display names and codes. Every method takes an
    /// optional connection, transaction and database name and passes them to
    /// DorsanexConnectionManager.ConfigureCommand.
    /// </summary>
    public sealed class TransChkdMasterDAL
    {
        /// <summary>
        /// tabdil read data base be Object
        /// </summary>
        /// <param name="iDataReader"></param>
        /// <returns></returns>
        private static TransChkdMasterModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            // Maps the reader's current row, so the caller must already have called Read and got
            // true. The query must return every column named below, because the reader's indexer
            // throws IndexOutOfRangeException on a missing name. That is why every select in this
            // class uses SELECT * on the view.
            TransChkdMasterModel TransChkdMaster = new TransChkdMasterModel();
            // There is no "0" prefix and no DBNull check here, so the column must be a non-null
            // integer. A NULL turns into "" and makes int.Parse throw FormatException.
            TransChkdMaster.TransChkdMasterId = int.Parse(iDataReader["TransChkdMasterId"].ToString());
            // Like the id above, this key must be non-null, because new Guid("") throws.
            TransChkdMaster.GTransChkdMasterId = new Guid(iDataReader["GTransChkdMasterId"].ToString());
            // DBNull.ToString() returns "", so NULL text columns come back as empty strings, never
            // null. The same holds for every plain ToString column in this method.
            TransChkdMaster.TransChkdNo = iDataReader["TransChkdNo"].ToString();
            TransChkdMaster.TransDate = iDataReader["TransDate"].ToString();
            // The "0" prefix lets a NULL (which reads as "") parse as 0, while a real value keeps
            // its number: "" becomes "0" and then 0, and "3" becomes "03" and then 3. The stored
            // value must still fit a byte (0 to 255), or byte.Parse throws.
            TransChkdMaster.OperKind = byte.Parse("0" + iDataReader["OperKind"].ToString());
            TransChkdMaster.Description = iDataReader["Description"].ToString();
            // Each nullable key is assigned only when the column is not NULL. Otherwise the
            // property keeps whatever the new model was created with. The write methods send
            // Guid.Empty for the return/vakhast keys and GParID as NULL, so if that default is
            // Guid.Empty, NULL survives a read followed by a write.
            if (iDataReader["GBankId"] != DBNull.Value)
                TransChkdMaster.GBankId = new Guid(iDataReader["GBankId"].ToString());
            if (iDataReader["GCashId"] != DBNull.Value)
                TransChkdMaster.GCashId = new Guid(iDataReader["GCashId"].ToString());
            if (iDataReader["GSrcCashId"] != DBNull.Value)
                TransChkdMaster.GSrcCashId = new Guid(iDataReader["GSrcCashId"].ToString());
            // Same "0" prefix as OperKind: a NULL financial year reads as 0 instead of throwing.
            TransChkdMaster.FinancialYear = int.Parse("0" + iDataReader["FinancialYear"].ToString());
            if (iDataReader["GSanadId"] != DBNull.Value)
                TransChkdMaster.GSanadId = new Guid(iDataReader["GSanadId"].ToString());
            TransChkdMaster.SanadNo = iDataReader["SanadNo"].ToString();
            if (iDataReader["GCompanyID"] != DBNull.Value)
                TransChkdMaster.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            if (iDataReader["GReturnToCustomerAccId"] != DBNull.Value)
                TransChkdMaster.GReturnToCustomerAccId = new Guid(iDataReader["GReturnToCustomerAccId"].ToString());
            if (iDataReader["GReturnToCustomerTafzilId5"] != DBNull.Value)
                TransChkdMaster.GReturnToCustomerTafzilId5 = new Guid(iDataReader["GReturnToCustomerTafzilId5"].ToString());
            if (iDataReader["GReturnToCustomerTafzilId6"] != DBNull.Value)
                TransChkdMaster.GReturnToCustomerTafzilId6 = new Guid(iDataReader["GReturnToCustomerTafzilId6"].ToString());
            if (iDataReader["GVakhastCustomerAccId"] != DBNull.Value)
                TransChkdMaster.GVakhastCustomerAccId = new Guid(iDataReader["GVakhastCustomerAccId"].ToString());
            if (iDataReader["GVakhastCustomerTafzilId5"] != DBNull.Value)
                TransChkdMaster.GVakhastCustomerTafzilId5 = new Guid(iDataReader["GVakhastCustomerTafzilId5"].ToString());
            if (iDataReader["GVakhastCustomerTafzilId6"] != DBNull.Value)
                TransChkdMaster.GVakhastCustomerTafzilId6 = new Guid(iDataReader["GVakhastCustomerTafzilId6"].ToString());
            if (iDataReader["GParID"] != DBNull.Value)
                TransChkdMaster.GParID = new Guid(iDataReader["GParID"].ToString());

            // These codes and names exist only in the view, which supplies them through its joins.
            // Each is display text; a missing joined row gives "".
            TransChkdMaster.ReturnToCustomerAccCode = iDataReader["ReturnToCustomerAccCode"].ToString();
            TransChkdMaster.ReturnToCustomerAccName = iDataReader["ReturnToCustomerAccName"].ToString();
            TransChkdMaster.ReturnToCustomerTafzilCode5 = iDataReader["ReturnToCustomerTafzilCode5"].ToString();
            TransChkdMaster.ReturnToCustomerTafzilName5 = iDataReader["ReturnToCustomerTafzilName5"].ToString();
            TransChkdMaster.ReturnToCustomerTafzilCode6 = iDataReader["ReturnToCustomerTafzilCode6"].ToString();
            TransChkdMaster.ReturnToCustomerTafzilName6 = iDataReader["ReturnToCustomerTafzilName6"].ToString();
            TransChkdMaster.VakhastCustomerAccCode = iDataReader["VakhastCustomerAccCode"].ToString();
            TransChkdMaster.VakhastCustomerAccName = iDataReader["VakhastCustomerAccName"].ToString();
            TransChkdMaster.VakhastCustomerTafzilCode5 = iDataReader["VakhastCustomerTafzilCode5"].ToString();
            TransChkdMaster.VakhastCustomerTafzilCode6 = iDataReader["VakhastCustomerTafzilCode6"].ToString();
            TransChkdMaster.VakhastCustomerTafzilName5 = iDataReader["VakhastCustomerTafzilName5"].ToString();
            TransChkdMaster.VakhastCustomerTafzilName6 = iDataReader["VakhastCustomerTafzilName6"].ToString();
            TransChkdMaster.AccountName = iDataReader["AccountName"].ToString();
            TransChkdMaster.AccountNo = iDataReader["AccountNo"].ToString();
            TransChkdMaster.CashName = iDataReader["CashName"].ToString();
            TransChkdMaster.SrcCashName = iDataReader["SrcCashName"].ToString();
            return TransChkdMaster;
        }

        /// <summary>
        /// insert TransChkdMaster 
        /// </summary>
        /// <param name="TransChkdMaster"></param>
        /// <returns></returns>      
        public static Guid Insert(TransChkdMasterModel TransChkdMaster, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The procedure is given no @GTransChkdMasterId. So the model's GTransChkdMasterId is
            // ignored here, and the key that identifies the new row is the one the procedure
            // returns.
            SqlCommand sqlMyCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlMyCommand.CommandText = "usp_TransChkdMasterInsert";
            sqlMyCommand.CommandType = CommandType.StoredProcedure;

            sqlMyCommand.Parameters.AddWithValue("@TransChkdNo", TransChkdMaster.TransChkdNo);
            sqlMyCommand.Parameters.AddWithValue("@TransDate", TransChkdMaster.TransDate);
            sqlMyCommand.Parameters.AddWithValue("@OperKind", TransChkdMaster.OperKind);
            sqlMyCommand.Parameters.AddWithValue("@Description", TransChkdMaster.Description);
            // GBankId, GCashId, GSrcCashId and GCompanyID are sent exactly as held, so a
            // Guid.Empty here is stored as a value, not as NULL. Only the keys below are turned
            // into NULL.
            sqlMyCommand.Parameters.AddWithValue("@GBankId", TransChkdMaster.GBankId);
            sqlMyCommand.Parameters.AddWithValue("@GCashId", TransChkdMaster.GCashId);
            sqlMyCommand.Parameters.AddWithValue("@GSrcCashId", TransChkdMaster.GSrcCashId);
            sqlMyCommand.Parameters.AddWithValue("@FinancialYear", TransChkdMaster.FinancialYear);
            sqlMyCommand.Parameters.AddWithValue("@GCompanyID", TransChkdMaster.GCompanyID);

            // Guid.Empty in the model means "not set" and is sent as DBNull.Value, so the column
            // gets NULL. ConvertDataRowToObject reverses this by skipping NULL columns.
            if (TransChkdMaster.GReturnToCustomerAccId == Guid.Empty)
                sqlMyCommand.Parameters.AddWithValue("@GReturnToCustomerAccId", DBNull.Value);
            else
                sqlMyCommand.Parameters.AddWithValue("@GReturnToCustomerAccId", TransChkdMaster.GReturnToCustomerAccId);

            if (TransChkdMaster.GReturnToCustomerTafzilId5 == Guid.Empty)
                sqlMyCommand.Parameters.AddWithValue("@GReturnToCustomerTafzilId5", DBNull.Value);
            else
                sqlMyCommand.Parameters.AddWithValue("@GReturnToCustomerTafzilId5", TransChkdMaster.GReturnToCustomerTafzilId5);

            if (TransChkdMaster.GReturnToCustomerTafzilId6 == Guid.Empty)
                sqlMyCommand.Parameters.AddWithValue("@GReturnToCustomerTafzilId6", DBNull.Value);
            else
                sqlMyCommand.Parameters.AddWithValue("@GReturnToCustomerTafzilId6", TransChkdMaster.GReturnToCustomerTafzilId6);

            if (TransChkdMaster.GVakhastCustomerAccId == Guid.Empty)
                sqlMyCommand.Parameters.AddWithValue("@GVakhastCustomerAccId", DBNull.Value);
            else
                sqlMyCommand.Parameters.AddWithValue("@GVakhastCustomerAccId", TransChkdMaster.GVakhastCustomerAccId);

            if (TransChkdMaster.GVakhastCustomerTafzilId5 == Guid.Empty)
                sqlMyCommand.Parameters.AddWithValue("@GVakhastCustomerTafzilId5", DBNull.Value);
            else
                sqlMyCommand.Parameters.AddWithValue("@GVakhastCustomerTafzilId5", TransChkdMaster.GVakhastCustomerTafzilId5);

            if (TransChkdMaster.GVakhastCustomerTafzilId6 == Guid.Empty)
                sqlMyCommand.Parameters.AddWithValue("@GVakhastCustomerTafzilId6", DBNull.Value);
            else
                sqlMyCommand.Parameters.AddWithValue("@GVakhastCustomerTafzilId6", TransChkdMaster.GVakhastCustomerTafzilId6);

            if (TransChkdMaster.GParID == Guid.Empty)
                sqlMyCommand.Parameters.AddWithValue("@GParID", DBNull.Value);
            else
                sqlMyCommand.Parameters.AddWithValue("@GParID", TransChkdMaster.GParID);

            // ExecuteScalar returns the first column of the first row the procedure yields, and
            // that value is parsed as the new row's Guid. It must be text that new Guid accepts.
            // If the procedure returns no row, ExecuteScalar gives null and the ToString call
            // throws.
            Guid response = new Guid(sqlMyCommand.ExecuteScalar().ToString());
            DorsanexConnectionManager.CloseConnection(sqlMyCommand.Connection, sqlTran);
            return response;
        }

        /// <summary>
        /// select TransChkdMaster 
        /// </summary>
        /// <param name="GtransChkdMasterId"></param>
        /// <returns></returns>   
        public static TransChkdMasterModel Select(Guid GtransChkdMasterId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Reads through the view so the returned model also carries display names. The key is
            // passed as a parameter, not concatenated into the SQL.
            SqlCommand sqlMyCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlMyCommand.CommandText = "SELECT * FROM View_TransChkdMaster WHERE GTransChkdMasterId = @GTransChkdMasterId";
            sqlMyCommand.Parameters.AddWithValue("@GTransChkdMasterId", GtransChkdMasterId);
            IDataReader iDataReader = sqlMyCommand.ExecuteReader();
            TransChkdMasterModel response = null;
            // Only the first matching row is mapped. When nothing matches, the method returns
            // null; SelectByGParID returns an empty model instead.
            if (iDataReader.Read())
                response = ConvertDataRowToObject(iDataReader);

            // The reader is closed before the connection is handed back. Without MARS, a
            // SqlConnection allows one open reader at a time, so a shared connection could not run
            // another command until this reader closes.
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlMyCommand.Connection, sqlTran);
            return response;
        }

        /// <summary>
        /// Select all TransChkdMaster
        /// </summary>
        /// <returns></returns>
        public static List<TransChkdMasterModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlMyCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // No filter and no ORDER BY, so every header row comes back in whatever order the
            // server produces.
            sqlMyCommand.CommandText = "SELECT * FROM View_TransChkdMaster";
            IDataReader iDataReader = sqlMyCommand.ExecuteReader();
            List<TransChkdMasterModel> TransChkdMasterList = new List<TransChkdMasterModel>();

            while (iDataReader.Read())
                TransChkdMasterList.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlMyCommand.Connection, sqlTran);
            return TransChkdMasterList;
        }

        /// <summary>
        /// update TransChkdMaster 
        /// </summary>
        /// <param name="TransChkdMaster"></param>
        /// <returns></returns>    
        public static void Update(TransChkdMasterModel TransChkdMaster, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")

        {
            // The procedure finds the row by @GTransChkdMasterId. The parameter set is Insert's
            // plus that key and without @GCompanyID, so it must match the procedure's own
            // parameter list.
            SqlCommand sqlMyCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlMyCommand.CommandText = "usp_TransChkdMasterUpdate";
            sqlMyCommand.CommandType = CommandType.StoredProcedure;

            sqlMyCommand.Parameters.AddWithValue("@GTransChkdMasterId", TransChkdMaster.GTransChkdMasterId);
            sqlMyCommand.Parameters.AddWithValue("@TransChkdNo", TransChkdMaster.TransChkdNo);
            sqlMyCommand.Parameters.AddWithValue("@TransDate", TransChkdMaster.TransDate);
            sqlMyCommand.Parameters.AddWithValue("@OperKind", TransChkdMaster.OperKind);
            sqlMyCommand.Parameters.AddWithValue("@Description", TransChkdMaster.Description);
            sqlMyCommand.Parameters.AddWithValue("@GBankId", TransChkdMaster.GBankId);
            sqlMyCommand.Parameters.AddWithValue("@GCashId", TransChkdMaster.GCashId);
            sqlMyCommand.Parameters.AddWithValue("@GSrcCashId", TransChkdMaster.GSrcCashId);
            sqlMyCommand.Parameters.AddWithValue("@FinancialYear", TransChkdMaster.FinancialYear);

            if (TransChkdMaster.GReturnToCustomerAccId == Guid.Empty)
                sqlMyCommand.Parameters.AddWithValue("@GReturnToCustomerAccId", DBNull.Value);
            else
                sqlMyCommand.Parameters.AddWithValue("@GReturnToCustomerAccId", TransChkdMaster.GReturnToCustomerAccId);

            if (TransChkdMaster.GReturnToCustomerTafzilId5 == Guid.Empty)
                sqlMyCommand.Parameters.AddWithValue("@GReturnToCustomerTafzilId5", DBNull.Value);
            else
                sqlMyCommand.Parameters.AddWithValue("@GReturnToCustomerTafzilId5", TransChkdMaster.GReturnToCustomerTafzilId5);

            if (TransChkdMaster.GReturnToCustomerTafzilId6 == Guid.Empty)
                sqlMyCommand.Parameters.AddWithValue("@GReturnToCustomerTafzilId6", DBNull.Value);
            else
                sqlMyCommand.Parameters.AddWithValue("@GReturnToCustomerTafzilId6", TransChkdMaster.GReturnToCustomerTafzilId6);

            if (TransChkdMaster.GVakhastCustomerAccId == Guid.Empty)
                sqlMyCommand.Parameters.AddWithValue("@GVakhastCustomerAccId", DBNull.Value);
            else
                sqlMyCommand.Parameters.AddWithValue("@GVakhastCustomerAccId", TransChkdMaster.GVakhastCustomerAccId);

            if (TransChkdMaster.GVakhastCustomerTafzilId5 == Guid.Empty)
                sqlMyCommand.Parameters.AddWithValue("@GVakhastCustomerTafzilId5", DBNull.Value);
            else
                sqlMyCommand.Parameters.AddWithValue("@GVakhastCustomerTafzilId5", TransChkdMaster.GVakhastCustomerTafzilId5);

            if (TransChkdMaster.GVakhastCustomerTafzilId6 == Guid.Empty)
                sqlMyCommand.Parameters.AddWithValue("@GVakhastCustomerTafzilId6", DBNull.Value);
            else
                sqlMyCommand.Parameters.AddWithValue("@GVakhastCustomerTafzilId6", TransChkdMaster.GVakhastCustomerTafzilId6);

            if (TransChkdMaster.GParID == Guid.Empty)
                sqlMyCommand.Parameters.AddWithValue("@GParID", DBNull.Value);
            else
                sqlMyCommand.Parameters.AddWithValue("@GParID", TransChkdMaster.GParID);

            // The affected-row count is discarded, so a key that matches no row ends without any
            // error.
            sqlMyCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// delete TransChkdMaster 
        /// </summary>
        /// <param name="GtransChkdMasterId"></param>                        
        public static void Delete(Guid GtransChkdMasterId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Removes only the TransChkdMaster header row with this key. The row count is ignored,
            // so an unknown key is silent.
            SqlCommand sqlMyCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlMyCommand.CommandText = "DELETE FROM TransChkdMaster WHERE GTransChkdMasterID = @GTransChkdMasterID";
            sqlMyCommand.Parameters.AddWithValue("@GTransChkdMasterId", GtransChkdMasterId);
            sqlMyCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Builds the next voucher number for one operation kind within one financial year by
        /// taking the highest stored number and adding one. Numbering restarts for each kind and
        /// year pair. For example, if the largest TransChkdNo for kind 2 in year 1402 is "000041",
        /// the query yields 42 and the method returns "000042". With no rows, ISNULL gives 0 and
        /// the result is "000001".
        /// </summary>
        public static string GetNewCodeByKind(byte OperKind, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlMyCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // CAST to Bigint compares the numbers numerically, not as text. It needs every
            // TransChkdNo in the filtered rows to be numeric, or SQL Server raises a conversion
            // error.
            sqlMyCommand.CommandText = @"SELECT ISNULL(MAX(CAST(TransChkdNo AS Bigint)) , 0) + 1 FROM TransChkdMaster WHERE OperKind = @OperKind AND FinancialYear = @FinancialYear";
            sqlMyCommand.Parameters.AddWithValue("@OperKind", OperKind);
            sqlMyCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            // PadLeft only adds zeros, up to six characters: 42 becomes "000042". A seven-digit
            // value such as 1234567 is returned unchanged, never cut.
            return sqlMyCommand.ExecuteScalar().ToString().PadLeft(6,'0');
        }

        /// <summary>
        /// Uses the same OperKind and FinancialYear filter as GetNewCodeByKind, so it lists the
        /// rows whose numbers that method counts.
        /// </summary>
        public static List<TransChkdMasterModel> SelectAllByOperKind(byte OperKind, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlMyCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Rows come newest number first. If TransChkdNo is stored as text, the six-digit
            // padding from GetNewCodeByKind keeps this text order the same as the numeric order
            // while all numbers have six digits.
            sqlMyCommand.CommandText = @"SELECT * FROM View_TransChkdMaster
WHERE OperKind = @OperKind AND FinancialYear = @FinancialYear
ORDER BY TransChkdNo DESC";
            sqlMyCommand.Parameters.AddWithValue("@OperKind", OperKind);
            sqlMyCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            IDataReader iDataReader = sqlMyCommand.ExecuteReader();
            List<TransChkdMasterModel> TransChkdMasterList = new List<TransChkdMasterModel>();

            while (iDataReader.Read())
                TransChkdMasterList.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlMyCommand.Connection, sqlTran);
            return TransChkdMasterList;
        }

        /// <summary>
        /// Writes only GSanadId for the given key and leaves every other column alone. Unlike the
        /// optional keys in Insert, Guid.Empty is not turned into NULL here; it is stored as a
        /// value.
        /// </summary>
        public static void UpdateSanadID(TransChkdMasterModel TransChkdMaster, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlMyCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlMyCommand.CommandText = "UPDATE TransChkdMaster SET GSanadId = @GSanadId WHERE GTransChkdMasterId = @GTransChkdMasterId";
            sqlMyCommand.Parameters.AddWithValue("@GTransChkdMasterId", TransChkdMaster.GTransChkdMasterId);
            sqlMyCommand.Parameters.AddWithValue("@GSanadId", TransChkdMaster.GSanadId);
            sqlMyCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Finds the header whose GParID matches. If several rows share it, only the first returned
        /// row is used.
        /// </summary>
        public static TransChkdMasterModel SelectByGParID(Guid GParID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlMyCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlMyCommand.CommandText = "SELECT * FROM View_TransChkdMaster WHERE GParID = @GParID";

            sqlMyCommand.Parameters.AddWithValue("@GParID", GParID);
            IDataReader iDataReader = sqlMyCommand.ExecuteReader();
            // Starts from a fresh model, so a missing row yields an empty object rather than null.
            // Callers must check its fields instead of testing for null.
            TransChkdMasterModel TransChkdMaster = new TransChkdMasterModel();

            if (iDataReader.Read())
                TransChkdMaster = ConvertDataRowToObject(iDataReader);

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlMyCommand.Connection, sqlTran);
            return TransChkdMaster;
        }

        /// <summary>
        /// Lists the headers with no SentStatusCode yet. Any row later given a code by
        /// UpdateSentStatus drops out of this list.
        /// </summary>
        public static List<TransChkdMasterModel> SelectForTransfer(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlMyCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlMyCommand.CommandText = "SELECT * FROM View_TransChkdMaster WHERE SentStatusCode IS NULL";
            IDataReader iDataReader = sqlMyCommand.ExecuteReader();
            List<TransChkdMasterModel> TransChkdMasterList = new List<TransChkdMasterModel>();

            while (iDataReader.Read())
                TransChkdMasterList.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlMyCommand.Connection, sqlTran);
            return TransChkdMasterList;
        }

        /// <summary>
        /// Upserts one header by its key. The single batch checks for the row and runs either the
        /// UPDATE or the INSERT, both with the same parameters.
        /// </summary>
        public static void InsertUpdate(TransChkdMasterModel TransChkdMaster, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlMyCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Neither branch writes GCompanyID, GSanadId or SentStatusCode. An update leaves those
            // columns as they were, and an insert leaves them to the table's defaults, so a newly
            // inserted row has no status and shows up in SelectForTransfer.
            sqlMyCommand.CommandText = @"IF EXISTS (SELECT TOP 1 1 FROM TransChkdMaster WHERE GTransChkdMasterId = @GTransChkdMasterId)
BEGIN
    UPDATE [TransChkdMaster] SET
	    [TransChkdNo] = @TransChkdNo,[TransDate] = @TransDate,[OperKind] = @OperKind,[Description] = @Description,[GBankId] = @GBankId, [GCashId] = @GCashId, [FinancialYear] = @FinancialYear,
	    [GReturnToCustomerAccId] = @GReturnToCustomerAccId,[GReturnToCustomerTafzilId5] = @GReturnToCustomerTafzilId5,[GReturnToCustomerTafzilId6] = @GReturnToCustomerTafzilId6,
	    [GVakhastCustomerAccId] = @GVakhastCustomerAccId,[GVakhastCustomerTafzilId5] = @GVakhastCustomerTafzilId5, [GVakhastCustomerTafzilId6] = @GVakhastCustomerTafzilId6, 
        [GParID] = @GParID, [GSrcCashId] = @GSrcCashId
    WHERE [GTransChkdMasterId] = @GTransChkdMasterId
END
ELSE
BEGIN
    INSERT INTO [TransChkdMaster] (
	    [GTransChkdMasterID], [TransChkdNo], [TransDate], [OperKind], [Description], [GBankId], [GCashId], [FinancialYear], [GReturnToCustomerAccId],
        [GReturnToCustomerTafzilId5], [GReturnToCustomerTafzilId6], [GVakhastCustomerAccId], [GVakhastCustomerTafzilId5], [GVakhastCustomerTafzilId6], 
        [GParID], [GSrcCashId]) VALUES (@GTransChkdMasterId, @TransChkdNo, @TransDate, @OperKind, @Description, @GBankId, @GCashId, @FinancialYear, 
        @GReturnToCustomerAccId, @GReturnToCustomerTafzilId5, @GReturnToCustomerTafzilId6, @GVakhastCustomerAccId, @GVakhastCustomerTafzilId5, 
        @GVakhastCustomerTafzilId6, @GParID, @GSrcCashId)
END";

            // The caller must supply GTransChkdMasterId. It is the match condition for the UPDATE
            // and becomes the stored key on INSERT, unlike Insert, which gets its key back from
            // the procedure.
            sqlMyCommand.Parameters.AddWithValue("@GTransChkdMasterId", TransChkdMaster.GTransChkdMasterId);
            sqlMyCommand.Parameters.AddWithValue("@TransChkdNo", TransChkdMaster.TransChkdNo);
            sqlMyCommand.Parameters.AddWithValue("@TransDate", TransChkdMaster.TransDate);
            sqlMyCommand.Parameters.AddWithValue("@OperKind", TransChkdMaster.OperKind);
            sqlMyCommand.Parameters.AddWithValue("@Description", TransChkdMaster.Description);
            sqlMyCommand.Parameters.AddWithValue("@GBankId", TransChkdMaster.GBankId);
            sqlMyCommand.Parameters.AddWithValue("@GCashId", TransChkdMaster.GCashId);
            sqlMyCommand.Parameters.AddWithValue("@GSrcCashId", TransChkdMaster.GSrcCashId);
            sqlMyCommand.Parameters.AddWithValue("@FinancialYear", TransChkdMaster.FinancialYear);

            if (TransChkdMaster.GReturnToCustomerAccId == Guid.Empty)
                sqlMyCommand.Parameters.AddWithValue("@GReturnToCustomerAccId", DBNull.Value);
            else
                sqlMyCommand.Parameters.AddWithValue("@GReturnToCustomerAccId", TransChkdMaster.GReturnToCustomerAccId);

            if (TransChkdMaster.GReturnToCustomerTafzilId5 == Guid.Empty)
                sqlMyCommand.Parameters.AddWithValue("@GReturnToCustomerTafzilId5", DBNull.Value);
            else
                sqlMyCommand.Parameters.AddWithValue("@GReturnToCustomerTafzilId5", TransChkdMaster.GReturnToCustomerTafzilId5);

            if (TransChkdMaster.GReturnToCustomerTafzilId6 == Guid.Empty)
                sqlMyCommand.Parameters.AddWithValue("@GReturnToCustomerTafzilId6", DBNull.Value);
            else
                sqlMyCommand.Parameters.AddWithValue("@GReturnToCustomerTafzilId6", TransChkdMaster.GReturnToCustomerTafzilId6);

            if (TransChkdMaster.GVakhastCustomerAccId == Guid.Empty)
                sqlMyCommand.Parameters.AddWithValue("@GVakhastCustomerAccId", DBNull.Value);
            else
                sqlMyCommand.Parameters.AddWithValue("@GVakhastCustomerAccId", TransChkdMaster.GVakhastCustomerAccId);

            if (TransChkdMaster.GVakhastCustomerTafzilId5 == Guid.Empty)
                sqlMyCommand.Parameters.AddWithValue("@GVakhastCustomerTafzilId5", DBNull.Value);
            else
                sqlMyCommand.Parameters.AddWithValue("@GVakhastCustomerTafzilId5", TransChkdMaster.GVakhastCustomerTafzilId5);

            if (TransChkdMaster.GVakhastCustomerTafzilId6 == Guid.Empty)
                sqlMyCommand.Parameters.AddWithValue("@GVakhastCustomerTafzilId6", DBNull.Value);
            else
                sqlMyCommand.Parameters.AddWithValue("@GVakhastCustomerTafzilId6", TransChkdMaster.GVakhastCustomerTafzilId6);

            if (TransChkdMaster.GParID == Guid.Empty)
                sqlMyCommand.Parameters.AddWithValue("@GParID", DBNull.Value);
            else
                sqlMyCommand.Parameters.AddWithValue("@GParID", TransChkdMaster.GParID);

            sqlMyCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Stores the given code for one header. Any value counts, because SelectForTransfer only
        /// checks that the column IS NULL, so the row stops being listed there once this runs.
        /// </summary>
        public static void UpdateSentStatus(Guid GTransChkdMasterId, int SentStatusCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlMyCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlMyCommand.CommandText = @"UPDATE TransChkdMaster 
SET SentStatusCode = @SentStatusCode
WHERE GTransChkdMasterId = @GTransChkdMasterId";
            sqlMyCommand.Parameters.AddWithValue("@GTransChkdMasterId", GTransChkdMasterId);
            sqlMyCommand.Parameters.AddWithValue("@SentStatusCode", SentStatusCode);
            sqlMyCommand.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlMyCommand.Connection, sqlTran);
        }

        /// <summary>
        /// Copies one header into another database using its own connection, built from the given
        /// connection string. It does not go through ConfigureCommand, so it never joins a caller's
        /// connection or transaction.
        /// </summary>
        public static void InsertInOtherDB(TransChkdMasterModel TransChkdMaster, string DestinationSqlConnectionString)
        {
            // Inserts only when the key is absent in the destination. A header already copied is
            // left untouched, so sending the same model twice changes nothing the second time.
            // GCompanyID and GSanadId are not copied.
            string sqlCommand = @"IF NOT EXISTS (SELECT TOP 1 1 FROM TransChkdMaster WHERE GTransChkdMasterId = @GTransChkdMasterId)
BEGIN
    INSERT INTO [TransChkdMaster] (
	    [GTransChkdMasterID], [TransChkdNo], [TransDate], [OperKind], [Description], [GBankId], [GCashId], [FinancialYear], [GReturnToCustomerAccId],
        [GReturnToCustomerTafzilId5], [GReturnToCustomerTafzilId6], [GVakhastCustomerAccId], [GVakhastCustomerTafzilId5], [GVakhastCustomerTafzilId6],
        [GParID], [GSrcCashId]) VALUES (@GTransChkdMasterId, @TransChkdNo, @TransDate, @OperKind, @Description, @GBankId, @GCashId, @FinancialYear, 
        @GReturnToCustomerAccId, @GReturnToCustomerTafzilId5, @GReturnToCustomerTafzilId6, @GVakhastCustomerAccId, @GVakhastCustomerTafzilId5, 
        @GVakhastCustomerTafzilId6, @GParID, @GSrcCashId)
END
--ELSE
--BEGIN
--    UPDATE [TransChkdMaster] SET
--	    [TransChkdNo] = @TransChkdNo,[TransDate] = @TransDate,[OperKind] = @OperKind,[Description] = @Description,[GBankId] = @GBankId,[GCashId] = @GCashId,[FinancialYear] = @FinancialYear,
--	    [GReturnToCustomerAccId] = @GReturnToCustomerAccId,[GReturnToCustomerTafzilId5] = @GReturnToCustomerTafzilId5,[GReturnToCustomerTafzilId6] = @GReturnToCustomerTafzilId6,
--	    [GVakhastCustomerAccId] = @GVakhastCustomerAccId,[GVakhastCustomerTafzilId5] = @GVakhastCustomerTafzilId5,[GVakhastCustomerTafzilId6] = @GVakhastCustomerTafzilId6,[GParID] = @GParID
--    WHERE [GTransChkdMasterId] = @GTransChkdMasterId
--END";

            // The connection is opened before the parameters are added. That order does not
            // matter, because parameters are sent only when ExecuteNonQuery runs.
            SqlConnection SqlConnection = new SqlConnection(DestinationSqlConnectionString);
            SqlCommand SqlCommand = SqlConnection.CreateCommand();
            SqlCommand.CommandText = sqlCommand;
            SqlConnection.Open();

            SqlCommand.Parameters.AddWithValue("@GTransChkdMasterId", TransChkdMaster.GTransChkdMasterId);
            SqlCommand.Parameters.AddWithValue("@TransChkdNo", TransChkdMaster.TransChkdNo);
            SqlCommand.Parameters.AddWithValue("@TransDate", TransChkdMaster.TransDate);
            SqlCommand.Parameters.AddWithValue("@OperKind", TransChkdMaster.OperKind);
            SqlCommand.Parameters.AddWithValue("@Description", TransChkdMaster.Description);
            SqlCommand.Parameters.AddWithValue("@GBankId", TransChkdMaster.GBankId);
            SqlCommand.Parameters.AddWithValue("@GSrcCashId", TransChkdMaster.GSrcCashId);
            SqlCommand.Parameters.AddWithValue("@GCashId", TransChkdMaster.GCashId);
            SqlCommand.Parameters.AddWithValue("@FinancialYear", TransChkdMaster.FinancialYear);

            if (TransChkdMaster.GReturnToCustomerAccId == Guid.Empty)
                SqlCommand.Parameters.AddWithValue("@GReturnToCustomerAccId", DBNull.Value);
            else
                SqlCommand.Parameters.AddWithValue("@GReturnToCustomerAccId", TransChkdMaster.GReturnToCustomerAccId);

            if (TransChkdMaster.GReturnToCustomerTafzilId5 == Guid.Empty)
                SqlCommand.Parameters.AddWithValue("@GReturnToCustomerTafzilId5", DBNull.Value);
            else
                SqlCommand.Parameters.AddWithValue("@GReturnToCustomerTafzilId5", TransChkdMaster.GReturnToCustomerTafzilId5);

            if (TransChkdMaster.GReturnToCustomerTafzilId6 == Guid.Empty)
                SqlCommand.Parameters.AddWithValue("@GReturnToCustomerTafzilId6", DBNull.Value);
            else
                SqlCommand.Parameters.AddWithValue("@GReturnToCustomerTafzilId6", TransChkdMaster.GReturnToCustomerTafzilId6);

            if (TransChkdMaster.GVakhastCustomerAccId == Guid.Empty)
                SqlCommand.Parameters.AddWithValue("@GVakhastCustomerAccId", DBNull.Value);
            else
                SqlCommand.Parameters.AddWithValue("@GVakhastCustomerAccId", TransChkdMaster.GVakhastCustomerAccId);

            if (TransChkdMaster.GVakhastCustomerTafzilId5 == Guid.Empty)
                SqlCommand.Parameters.AddWithValue("@GVakhastCustomerTafzilId5", DBNull.Value);
            else
                SqlCommand.Parameters.AddWithValue("@GVakhastCustomerTafzilId5", TransChkdMaster.GVakhastCustomerTafzilId5);

            if (TransChkdMaster.GVakhastCustomerTafzilId6 == Guid.Empty)
                SqlCommand.Parameters.AddWithValue("@GVakhastCustomerTafzilId6", DBNull.Value);
            else
                SqlCommand.Parameters.AddWithValue("@GVakhastCustomerTafzilId6", TransChkdMaster.GVakhastCustomerTafzilId6);

            if (TransChkdMaster.GParID == Guid.Empty)
                SqlCommand.Parameters.AddWithValue("@GParID", DBNull.Value);
            else
                SqlCommand.Parameters.AddWithValue("@GParID", TransChkdMaster.GParID);

            SqlCommand.ExecuteNonQuery();
            SqlConnection.Close();
        }

        /// <summary>
        /// Lists the checks in one voucher that already have a later transaction row. The first
        /// list entry is always a header row, so a result with exactly one entry means no check was
        /// found.
        /// </summary>
        public static List<ErrorEntity> CanEditCashChkd(Guid GTransChkdMasterId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlMyCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // For each tblTransChkd row, the query looks for an earlier row (smaller RowId) of the
            // same check (GChkdID) that belongs to the given voucher. Each match is a later
            // operation on one of this voucher's checks, and it may sit in this same voucher or in
            // another one. A check with two later rows appears twice. The LEFT JOIN keeps rows
            // whose OperKind has no matching Code.
            sqlMyCommand.CommandText = @"SELECT CheckNo AS ECode, Title AS EName, N'چک دارای عملیات بعدی می باشد' AS EDesc 
FROM tblTransChkd INNER JOIN tblChkd ON tblChkd.GChkdID = tblTransChkd.GChkdID LEFT OUTER JOIN
	OperKind ON OperKind.Code = tblTransChkd.OperKind
WHERE EXISTS (SELECT TOP 1 1 FROM tblTransChkd AS Tcd WHERE Tcd.GTransChkdMasterId = @GTransChkdMasterId AND Tcd.GChkdID = tblTransChkd.GChkdID AND Tcd.RowId < tblTransChkd.RowId)";


            sqlMyCommand.Parameters.AddWithValue("@GTransChkdMasterId", GTransChkdMasterId);

            IDataReader iDataReader = sqlMyCommand.ExecuteReader();
            // Seeds the list with a fixed row of literal column labels for ECode, EName and EDesc,
            // which sits before every result row.
            List<ErrorEntity> Res = new List<ErrorEntity>() { new ErrorEntity { ECode = "شماره چک", EName = "وضعیت چک", EDesc = "توضیحات" }};

            while (iDataReader.Read())
            {
                // One entry per returned row, taking ECode from CheckNo and EName from Title. A
                // NULL Title, possible through the LEFT JOIN, comes back as an empty string
                // because DBNull.ToString() is "". EDesc is the same fixed text for every row.
                Res.Add(new ErrorEntity()
                {
                    ECode = iDataReader["ECode"].ToString(),
                    EName = iDataReader["EName"].ToString(),
                    EDesc = iDataReader["EDesc"].ToString(),
                });
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlMyCommand.Connection, sqlTran);
            return Res;
        }
    }
}
