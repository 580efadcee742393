/*
 * Reads and writes the rows of tblTransChkd, each of which ties one cheque (GChkdID) to one
 * operation under a master record (GTransChkdMasterId), and reads TransChkdMaster, tblChkd and
 * tblDaryaft where a query needs them. Each method that runs SQL, other than InsertInOtherDB,
 * builds its command through DorsanexConnectionManager.ConfigureCommand from an optional
 * connection, transaction and database name, so a caller can pass one connection and transaction
 * through several calls. Methods that read through a data reader close the reader and then pass
 * the command's connection and the transaction to CloseConnection. Those that return
 * TransChkdModel objects map each row with ConvertDataRowToObject. GetNewCodeByKind and
 * GetNewRowId compute the next TransNo and RowId within one OperKind, and a caller can then pass
 * those values into Insert.
 */
using System.Data;
using System.Data.SqlClient;
using System;
using System.Collections.Generic;

namespace CaldaNia
{
    /// <summary>
    /// All members are static and take their connection context as arguments, so the class holds no
    /// state between calls.
    /// </summary>
    public sealed class TransChkdDAL
    {
        /// <summary>
        /// Maps the reader's current row to a new TransChkdModel by reading seventeen columns by
        /// name, so any query feeding it must return all of them or the reader's indexer throws.
        /// Each value goes through ToString and is parsed back, so text that is not a valid int,
        /// byte or Guid throws FormatException.
        /// </summary>
        private static JalnovoAccModel.TransChkdModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var _TransChkd = new JalnovoAccModel.TransChkdModel();
            // A NULL column is skipped, which leaves that property at whatever value the new model
            // instance already holds.
            if (iDataReader["RowId"] != DBNull.Value) _TransChkd.RowId = int.Parse(iDataReader["RowId"].ToString());
            if (iDataReader["TransID"] != DBNull.Value) _TransChkd.TransID = int.Parse(iDataReader["TransID"].ToString());
            if (iDataReader["GTransID"] != DBNull.Value) _TransChkd.GTransID = new Guid(iDataReader["GTransID"].ToString());
            if (iDataReader["GChkdID"] != DBNull.Value) _TransChkd.GChkdID = new Guid(iDataReader["GChkdID"].ToString());
            // Text columns are not tested for DBNull because DBNull.ToString returns an empty
            // string, so a NULL TransDate, Description, TransNo or CheckStatus arrives as "".
            _TransChkd.TransDate = (iDataReader["TransDate"].ToString());
            if (iDataReader["OperKind"] != DBNull.Value) _TransChkd.OperKind = byte.Parse(iDataReader["OperKind"].ToString());
            _TransChkd.Description = (iDataReader["Description"].ToString());
            if (iDataReader["GBankId"] != DBNull.Value) _TransChkd.GBankId = new Guid(iDataReader["GBankId"].ToString());
            if (iDataReader["GCashId"] != DBNull.Value) _TransChkd.GCashId = new Guid(iDataReader["GCashId"].ToString());
            if (iDataReader["GSrcCashId"] != DBNull.Value) _TransChkd.GSrcCashId = new Guid(iDataReader["GSrcCashId"].ToString());
            if (iDataReader["GOperId"] != DBNull.Value) _TransChkd.GOperId = new Guid(iDataReader["GOperId"].ToString());
            _TransChkd.TransNo = (iDataReader["TransNo"].ToString());
            if (iDataReader["FinancialYear"] != DBNull.Value) _TransChkd.FinancialYear = int.Parse(iDataReader["FinancialYear"].ToString());
            _TransChkd.CheckStatus = (iDataReader["CheckStatus"].ToString());
            if (iDataReader["GTransChkdMasterId"] != DBNull.Value) _TransChkd.GTransChkdMasterId = new Guid(iDataReader["GTransChkdMasterId"].ToString());
            if (iDataReader["GCompanyID"] != DBNull.Value) _TransChkd.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            if (iDataReader["GSubDetailId_Par"] != DBNull.Value) _TransChkd.GSubDetailId_Par = new Guid(iDataReader["GSubDetailId_Par"].ToString());
            return _TransChkd;
        }

        /// <summary>
        /// Adds one row through the stored procedure stp_tblTransChkd and returns the Guid held in
        /// the first cell of its result. ChkdMdl supplies DarJarDate, VosolDate and GAccountId, so
        /// it must not be null. RowId and GOperId are passed through as given.
        /// </summary>
        public static Guid Insert(Guid gchkdID, string transDate, byte operKind, string description, Guid gbankId,
            Guid GCashId, Guid GSrcCashId, string transNo, int financialYear, string checkStatus,
            Guid gtransChkdMasterId, JalnovoAccModel.ChkdModel ChkdMdl, Guid gCompanyID, Guid GSubDetailID_Par,
            int RowId, Guid GOperId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = "stp_tblTransChkd";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            // GTransID is always sent as NULL, and the value returned below is whatever the
            // procedure puts in its first result cell.
            sqlCommand.Parameters.AddWithValue("@GTransID", DBNull.Value);
            sqlCommand.Parameters.AddWithValue("@RowId", RowId);
            sqlCommand.Parameters.AddWithValue("@GOperId", GOperId);
            sqlCommand.Parameters.AddWithValue("@GChkdID", gchkdID);
            sqlCommand.Parameters.AddWithValue("@TransDate", transDate);
            sqlCommand.Parameters.AddWithValue("@OperKind", operKind);
            sqlCommand.Parameters.AddWithValue("@Description", description);
            // A zero Guid for the bank is sent as NULL. The same rule is applied below to
            // GAccountId, GCompanyID and GSubDetailID_Par.
            if (gbankId == default(Guid))
                sqlCommand.Parameters.AddWithValue("@GBankId", DBNull.Value);
            else
                sqlCommand.Parameters.AddWithValue("@GBankId", gbankId);
            // The cash ids get no such mapping, so Guid.Empty is sent as a real value.
            sqlCommand.Parameters.AddWithValue("@GCashId", GCashId);
            sqlCommand.Parameters.AddWithValue("@GSrcCashId", GSrcCashId);
            sqlCommand.Parameters.AddWithValue("@TransNo", transNo);
            sqlCommand.Parameters.AddWithValue("@FinancialYear", financialYear);
            sqlCommand.Parameters.AddWithValue("@CheckStatus", checkStatus);
            sqlCommand.Parameters.AddWithValue("@GTransChkdMasterId", gtransChkdMasterId);

            sqlCommand.Parameters.AddWithValue("@DarJarDate", ChkdMdl.DarJarDate);
            sqlCommand.Parameters.AddWithValue("@VosolDate", ChkdMdl.VosolDate);
            if (ChkdMdl.GAccountId == default(Guid))
                sqlCommand.Parameters.AddWithValue("@GAccountId", DBNull.Value);
            else
                sqlCommand.Parameters.AddWithValue("@GAccountId", ChkdMdl.GAccountId);

            if (gCompanyID == default(Guid))
                sqlCommand.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                sqlCommand.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            if (GSubDetailID_Par == default(Guid))
                sqlCommand.Parameters.AddWithValue("@GSubDetailID_Par", DBNull.Value);
            else
                sqlCommand.Parameters.AddWithValue("@GSubDetailID_Par", GSubDetailID_Par);

            // If the procedure returns no row, ExecuteScalar gives null and ToString throws
            // NullReferenceException. A cell that is not Guid text throws FormatException.
            var GRowId = new Guid(sqlCommand.ExecuteScalar().ToString());

            return GRowId;
        }

        /// <summary>
        /// Removes every transaction row under one master. Matching no rows is not an error, and
        /// the TransChkdMaster row itself is left in place.
        /// </summary>
        public static void DeleteByTransChkdMasterId(Guid gtransChkdMasterId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = "DELETE FROM tblTransChkd WHERE GTransChkdMasterId = @GTransChkdMasterId";
            sqlCommand.Parameters.AddWithValue("@GTransChkdMasterId", gtransChkdMasterId);
            sqlCommand.ExecuteNonQuery();
        }

        public static string GetNewCodeByKind(byte OperKind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Numbering is kept separately for each OperKind. Because TransNo is cast to bigint,
            // the TransNo values of that kind must be numeric text or the query fails.
            sqlCommand.CommandText = "SELECT ISNULL(MAX(CAST(TransNo AS bigint)), 0) + 1 AS TransNo FROM TblTransChkd WHERE OperKind = @OperKind";
            sqlCommand.Parameters.AddWithValue("@OperKind", OperKind);
            // For example, a highest TransNo of 41 gives 42 and returns "000042". No rows of the
            // kind gives ISNULL 0 + 1 = 1 and "000001". A seven-digit result such as 1234567 comes
            // back unpadded, since PadLeft never truncates.
            return sqlCommand.ExecuteScalar().ToString().PadLeft(6, '0');
        }

        public static int GetNewRowId(byte OperKind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // RowId is also counted per OperKind: a highest RowId of 7 returns 8, and a kind with
            // no rows returns 1.
            sqlCommand.CommandText = "SELECT ISNULL(MAX(RowId), 0) + 1 AS RowId FROM TblTransChkd WHERE OperKind = @OperKind";
            sqlCommand.Parameters.AddWithValue("@OperKind", OperKind);
            return int.Parse(sqlCommand.ExecuteScalar().ToString());
        }
        
        public static Guid GetMasterIdForFirst(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // TOP 1 without ORDER BY does not fix which master row is returned when several have
            // OperKind 99. With no such row, ExecuteScalar returns null and ToString throws.
            sqlCommand.CommandText = "SELECT TOP 1 GTransChkdMasterId FROM TransChkdMaster WHERE OperKind = 99";
            return new Guid(sqlCommand.ExecuteScalar().ToString());
        }

        public static void UpdateTransMasterStatus(Guid GTransChkdMasterId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Only SentStatusCode is reset to NULL, and the master's other columns are left as
            // they are.
            sqlCommand.CommandText = "UPDATE TransChkdMaster SET SentStatusCode = NULL WHERE GTransChkdMasterId = @GTransChkdMasterId";
            sqlCommand.Parameters.AddWithValue("@GTransChkdMasterId", GTransChkdMasterId);
            sqlCommand.ExecuteNonQuery();
        }

        public static void DeleteByChkdId(Guid gChkdId, byte OperKind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Both the cheque id and the kind must match, so the cheque's rows of other kinds
            // remain.
            sqlCommand.CommandText = "DELETE FROM TblTransChkd WHERE GChkdId = @GChkdId AND OperKind = @OperKind";
            sqlCommand.Parameters.AddWithValue("@GChkdId", gChkdId);
            sqlCommand.Parameters.AddWithValue("@OperKind", OperKind);
            sqlCommand.ExecuteNonQuery();
        }

        public static List<JalnovoAccModel.TransChkdModel> SelectAllByChkdID(Guid GChkdID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Returns every row for one cheque with the highest RowId first, or an empty list when
            // the cheque has none.
            sqlCommand.CommandText = "SELECT * FROM dbo.tblTransChkd WHERE GChkdID = @GChkdID ORDER BY RowId DESC";
            sqlCommand.Parameters.AddWithValue("@GChkdID", GChkdID);
            var iReader = sqlCommand.ExecuteReader();
            var Translst = new List<JalnovoAccModel.TransChkdModel>();
            while (iReader.Read())
            {
                Translst.Add(ConvertDataRowToObject(iReader));
            }
            iReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return Translst;
        }

        /// <summary>
        /// Returns true when the cheque has at least one row whose TransDate is greater than _Date.
        /// SQL Server makes the comparison between the TransDate column and the string parameter,
        /// so the result follows that column's ordering.
        /// </summary>
        public static bool SelectOperChkdByDate(Guid GChkdID, string _Date, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = "SELECT TOP 1 1 FROM tblTranschkd WHERE GChkdID = @GChkdID AND TransDate > @TDate";
            sqlCommand.Parameters.AddWithValue("@GChkdID", GChkdID);
            sqlCommand.Parameters.AddWithValue("@TDate", _Date);

            var _Reader = sqlCommand.ExecuteReader();
            var _HaveValue = false;
            // SELECT TOP 1 1 only tests whether a row exists, so a successful Read is the whole
            // answer.
            if (_Reader.Read()) _HaveValue = true;
            _Reader.Close();
            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return _HaveValue;
        }

        /// <summary>
        /// Returns true when any cheque linked through tblTransChkd to the master has a
        /// tblChkd.CheckStatus other than ChkdStatus, and false when the master has no linked rows.
        /// </summary>
        public static bool SelectChkdStatusByTransChkdMasterId(Guid GTransChkdMasterId, string ChkdStatus, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // ISNULL turns a NULL status into "". With ChkdStatus "", a NULL therefore counts as a
            // match. With "2", the same NULL counts as different and makes the result true.
            sqlCommand.CommandText = @"SELECT TOP 1 1
FROM  dbo.tblTransChkd INNER JOIN dbo.tblChkd ON dbo.tblTransChkd.GChkdID = dbo.tblChkd.GChkdID
WHERE (dbo.tblTransChkd.GTransChkdMasterId = @GTransChkdMasterId) AND ISNULL(dbo.tblChkd.CheckStatus, '') <> @ChkdStatus";
            sqlCommand.Parameters.AddWithValue("@GTransChkdMasterId", GTransChkdMasterId);
            sqlCommand.Parameters.AddWithValue("@ChkdStatus", ChkdStatus);
            var _Reader = sqlCommand.ExecuteReader();
            var _HaveValue = _Reader.Read();
            _Reader.Close();
            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return _HaveValue;
        }
        
        /// <summary>
        /// Unlike Insert, zero Guids for bank, cash and source cash are written as they are, not as
        /// NULL. RowId comes from the cheque model, not from a parameter. The return value is the
        /// GTransID that the table assigned to the new row.
        /// </summary>
        public static Guid Insert_WithOut_Update(Guid GChkdID, string TransDate, byte OperKind, string Description, Guid GBankId, Guid GCashId, Guid GSrcCashId, string TransNo, int FinancialYear, string CheckStatus,
            Guid GTransChkdMasterId, JalnovoAccModel.ChkdModel Chkd, Guid GSubDetailID_Par, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = @"INSERT INTO tblTransChkd (TransNo, GChkdID, TransDate, OperKind, Description, GBankId, GSrcCashId, GCashId, GTransChkdMasterId, FinancialYear, CheckStatus, GSubDetailID_Par, RowId) OUTPUT INSERTED.GTransID
                                  VALUES (@TransNo, @GChkdID, @TransDate, @OperKind, @Description, @GBankId, @GSrcCashId, @GCashId, @GTransChkdMasterId, @FinancialYear, @CheckStatus, @GSubDetailID_Par, @RowId)";
            sqlCommand.Parameters.AddWithValue("@GTransChkdMasterId", GTransChkdMasterId);
            sqlCommand.Parameters.AddWithValue("@GChkdID", GChkdID);
            sqlCommand.Parameters.AddWithValue("@TransDate", TransDate);
            sqlCommand.Parameters.AddWithValue("@OperKind", OperKind);
            sqlCommand.Parameters.AddWithValue("@Description", Description);
            sqlCommand.Parameters.AddWithValue("@GBankId", GBankId);
            sqlCommand.Parameters.AddWithValue("@GCashId", GCashId);
            sqlCommand.Parameters.AddWithValue("@GSrcCashId", GSrcCashId);
            sqlCommand.Parameters.AddWithValue("@TransNo", TransNo);
            sqlCommand.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlCommand.Parameters.AddWithValue("@CheckStatus", CheckStatus);
            // RowId is taken from the cheque model rather than from a separate argument, so Chkd
            // must not be null.
            sqlCommand.Parameters.AddWithValue("@RowId", Chkd.RowId);
            if (GSubDetailID_Par == default(Guid))
                sqlCommand.Parameters.AddWithValue("@GSubDetailID_Par", DBNull.Value);
            else
                sqlCommand.Parameters.AddWithValue("@GSubDetailID_Par", GSubDetailID_Par);
            // GCompanyID and GOperId are not in the column list, so they get whatever the table
            // supplies for omitted columns.
            return new Guid(sqlCommand.ExecuteScalar().ToString());
        }

        /// <summary>
        /// Returns all rows of one master in whatever order the server produces, since no ORDER BY
        /// is given. Returns an empty list when the master has none.
        /// </summary>
        public static List<JalnovoAccModel.TransChkdModel> SelectAllForTransfer(Guid GTransChkdMasterId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = @"SELECT dbo.tblTransChkd.*
FROM  dbo.tblTransChkd 
WHERE GTransChkdMasterId = @GTransChkdMasterId";
            sqlCommand.Parameters.AddWithValue("@GTransChkdMasterId", GTransChkdMasterId);
            IDataReader iReader = sqlCommand.ExecuteReader();
            var Translst = new List<JalnovoAccModel.TransChkdModel>();
            while (iReader.Read())
            {
                Translst.Add(ConvertDataRowToObject(iReader));
            }
            iReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return Translst;

        }

        /// <summary>
        /// Upserts one row keyed on GTransID: it inserts the row with the model's own GTransID when
        /// that key is absent, and otherwise overwrites the listed columns. Returns true on
        /// success. Any exception while configuring or executing is caught and turned into false,
        /// and the exception itself is discarded.
        /// </summary>
        public static bool InsertUpdate(JalnovoAccModel.TransChkdModel TransChkd, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var _Result = true;
            try
            {
                var sqlcommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName);
                // RowId, GCompanyID and GOperId are written by neither branch, so an update leaves
                // them as they were, and an insert leaves them to the table.
                sqlcommand.CommandText = @"IF NOT EXISTS (SELECT TOP 1 1 FROM tblTransChkd WHERE GTransID = @GTransID)
BEGIN
    INSERT INTO [tblTransChkd] ([GTransID],[GChkdID],[TransDate],[OperKind],[Description],[GBankId],[GSrcCashId],[GCashId],[TransNo],[FinancialYear],[CheckStatus],[GTransChkdMasterId]
	    ) VALUES (@GTransID,@GChkdID,@TransDate,@OperKind,@Description,@GBankId,@GSrcCashId,@GCashId,@TransNo,@FinancialYear,@CheckStatus,@GTransChkdMasterId)
END
ELSE
BEGIN
    UPDATE [tblTransChkd] SET
	    [GChkdID] = @GChkdID,[TransDate] = @TransDate,[OperKind] = @OperKind, [Description] = @Description, [GBankId] = @GBankId, [GSrcCashId] = @GSrcCashId, 
        [GCashId] = @GCashId, [TransNo] = @TransNo,[FinancialYear] = @FinancialYear,[CheckStatus] = @CheckStatus,[GTransChkdMasterId] = @GTransChkdMasterId
    WHERE [GTransID] = @GTransID
END";
                sqlcommand.Parameters.AddWithValue("@GTransChkdMasterId", TransChkd.GTransChkdMasterId);
                // GTransID serves both as the existence test and as the WHERE key of the update,
                // so the same model always targets the same row.
                sqlcommand.Parameters.AddWithValue("@GTransID", TransChkd.GTransID);
                sqlcommand.Parameters.AddWithValue("@GChkdID", TransChkd.GChkdID);
                sqlcommand.Parameters.AddWithValue("@TransDate", TransChkd.TransDate);
                sqlcommand.Parameters.AddWithValue("@OperKind", TransChkd.OperKind);
                sqlcommand.Parameters.AddWithValue("@Description", TransChkd.Description);
                sqlcommand.Parameters.AddWithValue("@GBankId", TransChkd.GBankId);
                sqlcommand.Parameters.AddWithValue("@GCashId", TransChkd.GCashId);
                sqlcommand.Parameters.AddWithValue("@GSrcCashId", TransChkd.GSrcCashId);
                sqlcommand.Parameters.AddWithValue("@TransNo", TransChkd.TransNo);
                sqlcommand.Parameters.AddWithValue("@FinancialYear", TransChkd.FinancialYear);
                sqlcommand.Parameters.AddWithValue("@CheckStatus", TransChkd.CheckStatus);
                if (TransChkd.GSubDetailId_Par == default(Guid))
                    sqlcommand.Parameters.AddWithValue("@GSubDetailID_Par", DBNull.Value);
                else
                    sqlcommand.Parameters.AddWithValue("@GSubDetailID_Par", TransChkd.GSubDetailId_Par);
                sqlcommand.ExecuteNonQuery();
                DorsanexConnectionManager.CloseConnection(sqlcommand.Connection, sqlTran);
            }
            catch { _Result = false; }
            return _Result;
        }

        /// <summary>
        /// Copies one transaction row per cheque into the database named by
        /// DestinationSqlConnectionString. Operation date, kind, description and financial year
        /// come from the master, and the other values come from each cheque. It opens its own
        /// connection with no transaction, so rows inserted before an exception stay in the
        /// destination.
        /// </summary>
        public static void InsertInOtherDB(List<JalnovoAccModel.ChkdModel> LstChkd, JalnovoAccModel.TransChkdMasterModel TransChkdMaster, string DestinationSqlConnectionString)
        {
            // An empty list or a null master returns before any connection is opened.
            if (LstChkd.Count == 0 || TransChkdMaster == null) return;
            // The guard checks the master id together with the cheque id, so only a cheque already
            // copied for this master is skipped.
            var sqlText = @"IF NOT EXISTS (SELECT TOP 1 1 FROM tblTransChkd WHERE GTransChkdMasterId = @GTransChkdMasterId AND GChkdID = @GChkdID)
BEGIN
    INSERT INTO tblTransChkd(GTransID, TransNo, GChkdID, TransDate, OperKind, Description, GBankId, RowId,
	    GCashID, GSrcCashId, GTransChkdMasterId, FinancialYear, CheckStatus, GCompanyID, GSubDetailID_Par) VALUES (
	    @GTransID, @TransNo, @GChkdID, @TransDate, @OperKind, @Description, @GBankId, @RowId, @GCashID, @GSrcCashId,
	    @GTransChkdMasterId, @FinancialYear, @CheckStatus, @GCompanyID, @GSubDetailID_Par)
END";
            // This connection is created here rather than by DorsanexConnectionManager, and one
            // command object is reused for every cheque.
            var SqlConnection = new SqlConnection(DestinationSqlConnectionString);
            var SqlCommand = SqlConnection.CreateCommand();
            SqlCommand.CommandText = sqlText;
            SqlConnection.Open();
            foreach (var Chkd in LstChkd)
            {
                // AddWithValue appends parameters, so without this clear the second pass would add
                // duplicate names to the command.
                SqlCommand.Parameters.Clear();
                // Each copied row gets a newly generated GTransID, so the destination key has no
                // relation to any source row's key.
                SqlCommand.Parameters.AddWithValue("@GTransID", Guid.NewGuid());
                SqlCommand.Parameters.AddWithValue("@GTransChkdMasterId", TransChkdMaster.GTransChkdMasterId);
                SqlCommand.Parameters.AddWithValue("@GChkdID", Chkd.GChkdID);
                SqlCommand.Parameters.AddWithValue("@TransDate", TransChkdMaster.TransDate);
                SqlCommand.Parameters.AddWithValue("@OperKind", TransChkdMaster.OperKind);
                SqlCommand.Parameters.AddWithValue("@Description", TransChkdMaster.Description);
                SqlCommand.Parameters.AddWithValue("@RowId", Chkd.RowId);
                // The bank column is filled from the cheque's GAccountId, and a zero Guid becomes
                // NULL.
                if (Chkd.GAccountId == default(Guid))
                    SqlCommand.Parameters.AddWithValue("@GBankId", DBNull.Value);
                else
                    SqlCommand.Parameters.AddWithValue("@GBankId", Chkd.GAccountId);
                // Both the cash column and the source cash column take the cheque's GCashID.
                SqlCommand.Parameters.AddWithValue("@GCashID", Chkd.GCashID);
                SqlCommand.Parameters.AddWithValue("@GSrcCashID", Chkd.GCashID);
                // Every copied row gets the fixed TransNo "0001".
                SqlCommand.Parameters.AddWithValue("@TransNo", "0001");
                SqlCommand.Parameters.AddWithValue("@FinancialYear", TransChkdMaster.FinancialYear);
                SqlCommand.Parameters.AddWithValue("@CheckStatus", Chkd.CheckStatus);
                SqlCommand.Parameters.AddWithValue("@DarJarDate", Chkd.DarJarDate);
                SqlCommand.Parameters.AddWithValue("@VosolDate", Chkd.VosolDate);
                if (Chkd.GAccountId == default(Guid))
                    SqlCommand.Parameters.AddWithValue("@GAccountId", DBNull.Value);
                else
                    SqlCommand.Parameters.AddWithValue("@GAccountId", Chkd.GAccountId);
                if (Chkd.GCompanyID == default(Guid))
                    SqlCommand.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
                else
                    SqlCommand.Parameters.AddWithValue("@GCompanyID", Chkd.GCompanyID);
                if (Chkd.GSubDetailId_Par == default(Guid))
                    SqlCommand.Parameters.AddWithValue("@GSubDetailID_Par", DBNull.Value);
                else
                    SqlCommand.Parameters.AddWithValue("@GSubDetailID_Par", Chkd.GSubDetailId_Par);
                SqlCommand.ExecuteNonQuery();
            }
            SqlConnection.Close();
        }

        /// <summary>
        /// Finds operations in other masters that touch the input cheque numbers within FromDate to
        /// ToDate and fall on or after each cheque's TransDate. Each hit becomes a new ChkdModel
        /// holding CheckNo, the input TransDate and the operation date as OkDate. Returns an empty
        /// list when nothing matches.
        /// </summary>
        public static List<JalnovoAccModel.ChkdModel> CheckCurrentDate(List<JalnovoAccModel.ChkdModel> LstChkd, Guid GOperId, string FromDate,
            string ToDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The inner query builds one list of cheque number, operation date and master id. It
            // takes rows from tblDaryaft, where GDaryaftID acts as the master id, and from
            // tblTransChkd rows of OperKind 119 to 122 and 125 to 129. Each kind takes its date
            // from a different column: TransDate for 119 and 129, and a tblChkd date column for
            // the others. The outer filter drops the current master and keeps dates within
            // BETWEEN, which includes both ends.
            sqlCommand.CommandText = @"SELECT * FROM (
	SELECT CK.CheckNo, CK.DaryaftDate AS OperDate, TC.GDaryaftID AS GTransChkdMasterId FROM dbo.tblDaryaft AS TC INNER JOIN dbo.tblChkd AS CK ON TC.GDaryaftID = CK.GOperID
	UNION ALL
	SELECT CK.CheckNo, TC.TransDate AS OperDate, TC.GTransChkdMasterId FROM dbo.tblTransChkd AS TC INNER JOIN dbo.tblChkd AS CK ON TC.GChkdID = CK.GChkdID WHERE TC.OperKind = 119
	UNION ALL
	SELECT CK.CheckNo, CK.DarJarDate AS OperDate, TC.GTransChkdMasterId FROM dbo.tblTransChkd AS TC INNER JOIN dbo.tblChkd AS CK ON TC.GChkdID = CK.GChkdID WHERE TC.OperKind = 120
	UNION ALL
	SELECT CK.CheckNo, CK.VosolDate AS OperDate, TC.GTransChkdMasterId FROM dbo.tblTransChkd AS TC INNER JOIN dbo.tblChkd AS CK ON TC.GChkdID = CK.GChkdID WHERE TC.OperKind = 122
	UNION ALL
	SELECT CK.CheckNo, CK.NaghdDate AS OperDate, TC.GTransChkdMasterId FROM dbo.tblTransChkd AS TC INNER JOIN dbo.tblChkd AS CK ON TC.GChkdID = CK.GChkdID WHERE TC.OperKind = 121
	UNION ALL
	SELECT CK.CheckNo, CK.VakhastFromBankDate AS OperDate, TC.GTransChkdMasterId FROM dbo.tblTransChkd AS TC INNER JOIN dbo.tblChkd AS CK ON TC.GChkdID = CK.GChkdID WHERE TC.OperKind = 125
	UNION ALL
	SELECT CK.CheckNo, CK.VakhastFromCustomerDate AS OperDate, TC.GTransChkdMasterId FROM dbo.tblTransChkd AS TC INNER JOIN dbo.tblChkd AS CK ON TC.GChkdID = CK.GChkdID WHERE TC.OperKind = 126
	UNION ALL
	SELECT CK.CheckNo, CK.ReturnToCustomerDate AS OperDate, TC.GTransChkdMasterId FROM dbo.tblTransChkd AS TC INNER JOIN dbo.tblChkd AS CK ON TC.GChkdID = CK.GChkdID WHERE TC.OperKind = 127
	UNION ALL
	SELECT CK.CheckNo, CK.ReturnFromCustomerDate AS OperDate, TC.GTransChkdMasterId FROM dbo.tblTransChkd AS TC INNER JOIN dbo.tblChkd AS CK ON TC.GChkdID = CK.GChkdID WHERE TC.OperKind = 128
	UNION ALL
	SELECT CK.CheckNo, TC.TransDate AS OperDate, TC.GTransChkdMasterId FROM dbo.tblTransChkd AS TC INNER JOIN dbo.tblChkd AS CK ON TC.GChkdID = CK.GChkdID WHERE TC.OperKind = 129) AS TTT
WHERE GTransChkdMasterId <> @GTransChkdMasterId AND OperDate BETWEEN @FromDate AND @ToDate";
            // GOperId is bound as the master id to exclude, so the operation passed in is never
            // reported against itself.
            sqlCommand.Parameters.AddWithValue("@GTransChkdMasterId", GOperId);
            sqlCommand.Parameters.AddWithValue("@FromDate", FromDate);
            sqlCommand.Parameters.AddWithValue("@ToDate", ToDate);
            IDataReader iReader = sqlCommand.ExecuteReader();
            var _lstHChkd = new List<JalnovoAccModel.ChkdModel>();
            while (iReader.Read())
            {
                // Both values are read as text, so the date test below is a string comparison.
                var _OperDate = iReader["OperDate"].ToString();
                var _CheckNo = iReader["CheckNo"].ToString();
                foreach (var Chkd in LstChkd)
                {
                    // string.CompareTo returns 0 or more when OperDate sorts equal to or after the
                    // cheque's TransDate, so both must use the same text format for this order to
                    // mean anything. If the input list holds cheque number "5001" twice, one
                    // matching row adds two entries.
                    if (_CheckNo == Chkd.CheckNo && _OperDate.CompareTo(Chkd.TransDate) >= 0)
                    {
                        // A fresh model is built rather than reusing the input cheque, so only
                        // these three fields are set.
                        var _chkd = new JalnovoAccModel.ChkdModel();
                        _chkd.CheckNo = _CheckNo; _chkd.TransDate = Chkd.TransDate; _chkd.OkDate = _OperDate;
                        _lstHChkd.Add(_chkd);
                    }
                }
            }
            iReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return _lstHChkd;
        }

        /// <summary>
        /// Returns the row for a cheque and RowId. It returns null when RowId is 0, without
        /// querying, or when no row matches. If several rows match, each is mapped in turn and the
        /// last one read is returned.
        /// </summary>
        public static JalnovoAccModel.TransChkdModel SelectByRowId(Guid GChkdID, int RowId, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            if (RowId == 0) return null;
            var sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // CheckStatus is computed here from OperKind, and the stored value comes back as
            // chkSts, which ConvertDataRowToObject does not read. For example, OperKind 125 gives
            // "6" and 127 gives "4". For 99, a set GBankId gives "1", a set GSubDetailId_Par gives
            // "0", and otherwise the result is "". Unlisted kinds such as 128 or 129 give "".
            sqlCommand.CommandText =
                @"SELECT TransID, TransDate, OperKind, Description, TransNo, FinancialYear, TransChkdMasterId, GTransID, GCompanyID, GTransChkdMasterId, 
	GChkdID, GBankId, GSubDetailID_Par, GCashID, GSrcCashID, StPriority, RowId, GOperId, CASE ISNULL(OperKind, 0) WHEN 119 THEN '0' WHEN 120 
	THEN '1' WHEN 121 THEN '2' WHEN 122 THEN '3' WHEN 125 THEN '6' WHEN 126 THEN '5' WHEN 127 THEN '4' 
	WHEN 99 THEN (CASE WHEN GBankId IS NOT NULL THEN '1' WHEN GSubDetailId_Par IS NOT NULL THEN '0' ELSE '' END) ELSE '' END AS CheckStatus, CheckStatus AS chkSts
FROM dbo.tblTransChkd
WHERE GChkdID = @GChkdID AND RowId = @RowId";
            sqlCommand.Parameters.AddWithValue("@GChkdID", GChkdID);
            sqlCommand.Parameters.AddWithValue("@RowId", RowId);
            var iReader = sqlCommand.ExecuteReader();
            JalnovoAccModel.TransChkdModel _TransChkd = null;
            while (iReader.Read())
            {
                _TransChkd = ConvertDataRowToObject(iReader);
            }
            iReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return _TransChkd;
        }

        /// <summary>
        /// Returns true when any OperKind 129 row exists for a cheque whose tblChkd.GOperID equals
        /// GDaryaftID.
        /// </summary>
        public static bool HaveAChangedCashCheque(Guid GDaryaftID, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName);
            #region Query
            sqlCommand.CommandText = @"SELECT TOP 1 1 FROM tblTransChkd INNER JOIN tblChkd ON tblTransChkd.GChkdID = tblChkd.GChkdID
WHERE tblTransChkd.OperKind = 129 AND tblChkd.GOperID = @GDaryaftId";
            #endregion
            sqlCommand.Parameters.AddWithValue("@GDaryaftID", GDaryaftID);
            // ExecuteScalar returns null when the query yields no row, which the check below turns
            // into false.
            var obj = sqlCommand.ExecuteScalar();

            // The scalar is compared as the text "1", which is what SELECT TOP 1 1 produces when a
            // row exists.
            if (obj != null && obj.ToString() == "1") return true;
            else return false;
        }
    }
}
