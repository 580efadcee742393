/*
 * Reads and writes accounting document headers and their debit and credit rows in SQL Server, and
 * maps the results to model objects. Every method asks DorsanexConnectionManager.ConfigureCommand
 * for a command from an optional connection, transaction and database name, runs SQL text or a
 * stored procedure, and then passes the command's connection and the transaction to
 * CloseConnection. Header reads go through ConvertDataRowToObject, so any query feeding it must
 * return every column that method reads. Insert writes the header through a stored procedure and
 * then rewrites its rows through SanadradData. InsertEdgham archives a list of documents and folds
 * their rows into one main document. The web listing checks its sort and filter text before
 * building paged SQL.
 */
using JalnovoAccModel;
using DORSANEX.CommonLibrary;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

namespace CaldaNia
{
    public partial class SanadData
    {
        #region Select for print list rad
        public static List<PrintSanadModel> SelectForPrintList(int FinancialYear, string FromSanadNo, string ToSanadNo, string FromDate, string ToDate, byte OperKind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = @"
        SELECT tblSanad.SanadDate, tblSanad.SanadNo, tblSanad.SanadID, tblSanad.GSanadID,
               tblSanad.SanadDesc, tblSanad.FinancialYear, tblSanad.ZamimeCount,
               TUA_User.uName AS CreatedByName, TUA_User_1.uName AS OkByName,
               tblSanad.SanadMosalsal
        FROM tblSanad
        LEFT OUTER JOIN TUA_User AS TUA_User_1 ON tblSanad.OkBy = TUA_User_1.GuCode
        LEFT OUTER JOIN TUA_User ON tblSanad.CreatedBy = TUA_User.GuCode
        WHERE (tblSanad.SanadNo BETWEEN @FromSanadNo AND @ToSanadNo)
          AND (tblSanad.FinancialYear = @FinancialYear)
          AND (tblSanad.OperKind = @OperKind OR @OperKind = 0)
          AND (tblSanad.SanadDate BETWEEN @FromDate AND @ToDate OR @FromDate = '')";

            // AddWithValue takes the SQL type from the .NET value, so the numbers and dates are
            // sent as strings, FinancialYear as int and OperKind as tinyint.
            command.Parameters.AddWithValue("@FromSanadNo", FromSanadNo);
            command.Parameters.AddWithValue("@ToSanadNo", ToSanadNo);
            command.Parameters.AddWithValue("@FromDate", FromDate);
            command.Parameters.AddWithValue("@ToDate", ToDate);
            command.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            command.Parameters.AddWithValue("@OperKind", OperKind);

            var list = new List<PrintSanadModel>();
            var reader = command.ExecuteReader();

            while (reader.Read())
            {
                // The ?.ToString() on a DBNull column gives an empty string rather than null. A
                // null GSanadID becomes Guid.Empty and a null FinancialYear becomes 0.
                list.Add(new PrintSanadModel
                {
                    SanadDate = reader["SanadDate"]?.ToString(),
                    SanadNo = reader["SanadNo"]?.ToString(),
                    SanadDesc = reader["SanadDesc"]?.ToString(),
                    GSanadID = reader["GSanadID"] != DBNull.Value ? new System.Guid(reader["GSanadID"].ToString()) : Guid.Empty,
                    ZamimeCount = reader["ZamimeCount"]?.ToString(),
                    FinancialYear = reader["FinancialYear"] != DBNull.Value ? int.Parse(reader["FinancialYear"].ToString()) : 0,
                    CreatedByName = reader["CreatedByName"]?.ToString(),
                    OkByName = reader["OkByName"]?.ToString(),
                    SanadMosalsal = reader["SanadMosalsal"]?.ToString(),
                });
            }

            // The reader is closed before the connection is handed back, because a connection with
            // an open reader cannot run another command.
            reader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return list;
        }
        #endregion
        #region Select for print order rad
        /// <summary>
        /// Returns one print row per line of the document from View_Sanadrad, under print-side
        /// names. KolCode becomes Gen, AccCode becomes Aux, SanadradID becomes RowNo, GDetailID
        /// becomes Star as text, and PriceKind fills both DocType and PriceType. An unknown id
        /// gives an empty list.
        /// </summary>
        public static List<PrintSanadRadModel> SelectForPrintRad(Guid GSanadID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = @"
        SELECT GKolAccID, KolCode, KolName, GSanadID, GSanadradID, SanadradID, GAccID,
               Debit, Credit, AccKind, SerialId, AccCode, AccName, Description, GSubDetailID,
               SubDetailName, SubDetailCode, GSubDetailID5, GSubDetailID6, SubDetailName5,
               SubDetailName6, SubDetailCode6, SubDetailCode5, GDetailID, GDetailID6,
               GDetailID5, PriceKind, GCurrencyTypeID, CurrencyPrice, CurrencyRate,
               CurrencyTypeName, SanadNo, SanadDate, GCompanyID
        FROM View_Sanadrad
        WHERE GSanadID = @GSanadID";

            command.Parameters.AddWithValue("@GSanadID", GSanadID);

            var list = new List<PrintSanadRadModel>();
            var reader = command.ExecuteReader();
            while (reader.Read())
            {
                list.Add(new PrintSanadRadModel
                {
                    Gen = reader["KolCode"]?.ToString(),
                    Aux = reader["AccCode"]?.ToString(),
                    DocType = reader["PriceKind"]?.ToString(),
                    DocDate = reader["SanadDate"]?.ToString(),
                    DocNo = reader["SanadNo"]?.ToString(),
                    DocNote = reader["Description"]?.ToString(),
                    SubDetailCode = reader["SubDetailCode"]?.ToString(),
                    SubDetailCode5 = reader["SubDetailCode5"]?.ToString(),
                    SubDetailCode6 = reader["SubDetailCode6"]?.ToString(),
                    RowNo = reader["SanadradID"] != DBNull.Value ? int.Parse(reader["SanadradID"].ToString()) : 0,
                    Credit = reader["Credit"] != DBNull.Value ? decimal.Parse(reader["Credit"].ToString()) : 0,
                    Debit = reader["Debit"] != DBNull.Value ? decimal.Parse(reader["Debit"].ToString()) : 0,
                    Price = reader["CurrencyPrice"] != DBNull.Value ? decimal.Parse(reader["CurrencyPrice"].ToString()) : 0,
                    PriceType = reader["PriceKind"]?.ToString(),
                    Star = reader["GDetailID"]?.ToString(),
                    GSanadId = reader["GSanadID"]!= DBNull.Value ? new System.Guid(reader["GSanadID"].ToString()) : Guid.Empty
                });
            }

            reader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return list;
        }
        #endregion

        /// <summary>
        /// Builds one header from the reader's current row, so the caller must already have called
        /// Read. A column name missing from the result makes the indexer throw. Guid, int, byte and
        /// bool fields are set only when the column is not DBNull, so they otherwise keep the
        /// model's defaults. String fields use ToString, which turns DBNull into "".
        /// </summary>
        private static SanadModel ConvertDataRowToObject(System.Data.IDataReader iDataReader)
        {
            SanadModel sanad = new SanadModel();
            if (iDataReader["SanadID"] != DBNull.Value)
                sanad.SanadID = int.Parse(iDataReader["SanadID"].ToString());
            if (iDataReader["SanadMosalsal"] != DBNull.Value)
                sanad.SanadMosalsal = int.Parse(iDataReader["SanadMosalsal"].ToString());
            if (iDataReader["GSanadID"] != DBNull.Value)
                sanad.GSanadID = new System.Guid(iDataReader["GSanadID"].ToString());
            sanad.SanadNo = iDataReader["SanadNo"].ToString();
            sanad.TaxID = iDataReader["TaxID"].ToString();
            sanad.EdghamSanadNo = iDataReader["EdghamSanadNo"].ToString();
            sanad.SanadDate = iDataReader["SanadDate"].ToString();
            sanad.SanadTime = iDataReader["SanadTime"].ToString();
            sanad.SanadDesc = iDataReader["SanadDesc"].ToString();
            if (iDataReader["OperKind"] != DBNull.Value)
                sanad.OperKind = byte.Parse(iDataReader["OperKind"].ToString());
            if (iDataReader["GOperID"] != DBNull.Value)
                sanad.GOperID = new System.Guid(iDataReader["GOperID"].ToString());
            sanad.Status = iDataReader["Status"].ToString();
            if (iDataReader["CreatedBy"] != DBNull.Value)
                sanad.CreatedBy = new System.Guid(iDataReader["CreatedBy"].ToString());
            // Three view columns map to differently named properties: UpdatedByName feeds
            // LastUpdatedByName, OkByName feeds OkName and Title feeds OperKindNameFromTable.
            sanad.CreatedByName = iDataReader["CreatedByName"].ToString();
            sanad.CreatedDate = iDataReader["CreatedDate"].ToString();
            if (iDataReader["LastUpdatedBy"] != DBNull.Value)
                sanad.LastUpdatedBy = new System.Guid(iDataReader["LastUpdatedBy"].ToString());
            sanad.LastUpdatedByName = iDataReader["UpdatedByName"].ToString();
            sanad.LastUpdatedDate = iDataReader["LastUpdatedDate"].ToString();
            if (iDataReader["OkBy"] != DBNull.Value)
                sanad.OkBy = new System.Guid(iDataReader["OkBy"].ToString());
            sanad.OkName = iDataReader["OkByName"].ToString();
            sanad.OkDate = iDataReader["OkDate"].ToString();
            if (iDataReader["FinancialYear"] != DBNull.Value)
                sanad.FinancialYear = int.Parse(iDataReader["FinancialYear"].ToString());
            sanad.OperNo = iDataReader["OperNo"].ToString();
            sanad.OperKindNameFromTable = iDataReader["Title"].ToString();
            sanad.SanadNote1 = iDataReader["SanadNote1"].ToString();
            sanad.SanadNote2 = iDataReader["SanadNote2"].ToString();
            sanad.SanadNote3 = iDataReader["SanadNote3"].ToString();
            // A bit column renders as "True" or "False", which bool.Parse accepts.
            if (iDataReader["IsLegal"] != DBNull.Value)
                sanad.IsLegal = bool.Parse(iDataReader["IsLegal"].ToString());

            return sanad;
        }
        
        #region Insert
        /// <summary>
        /// Saves a header and all its rows in one pass, and returns the id that the procedure gives
        /// back. It returns Guid.Empty without touching the database when no row has a nonzero
        /// amount, except when OperKind is 110. Rows already stored for that id are deleted and the
        /// kept rows are inserted again, so the list passed in replaces the stored rows entirely.
        /// </summary>
        public static System.Guid Insert(SanadModel sanad, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var res = new Guid();// باید خالی برگردد 

            // The balance check sums rounded debit minus rounded credit over every row, including
            // rows that are dropped below. Math.Round uses banker's rounding here, so 2.5 rounds
            // to 2.
            decimal total = 0;
            var tmpSanadrad = new List<SanadradModel>();
            foreach (var rad in sanad.lstSanadrad)
            {
                // Only rows whose Debit plus Credit is nonzero are written. For example, a row
                // with 0 and 0 is skipped.
                if (rad.Debit + rad.Credit != 0)
                    tmpSanadrad.Add(rad);

                total += Math.Round(rad.Debit) - Math.Round(rad.Credit);
            }

            if (tmpSanadrad.Count == 0 && sanad.OperKind != 110)
                return res;

            // Because each term is a whole number, this is true exactly when the rounded sum is
            // not zero. Debit 100.4 against credit 100.6 gives 100 - 101 = -1, so Status becomes
            // "9". Debit 100.4 against credit 100.2 gives 100 - 100 = 0, so Status becomes "0".
            // This overwrites any Status already set on the model.
            if (total >= 1 || total <= -1)
                sanad.Status = "9";
            else
                sanad.Status = "0";

            try
            {
                var command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
                // The same procedure receives the header whether or not it already exists. The
                // procedure's first result value must be text that parses as a Guid.
                command.CommandText = "usp_SanadUpdate";
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.Parameters.AddWithValue("@GSanadID", sanad.GSanadID);
                // SanadNo, SanadDesc, LastUpdatedDate and OkDate are sent as "" when null, because
                // AddWithValue with a null value leaves the parameter unsent to the procedure.
                if (sanad.SanadNo == null)
                    command.Parameters.AddWithValue("@SanadNo", "");
                else
                    command.Parameters.AddWithValue("@SanadNo", sanad.SanadNo);
                
                command.Parameters.AddWithValue("@SanadDate", sanad.SanadDate);
                command.Parameters.AddWithValue("@TaxID", sanad.TaxID);
                if (sanad.SanadDesc == null)
                    command.Parameters.AddWithValue("@SanadDesc", "");
                else
                    command.Parameters.AddWithValue("@SanadDesc", sanad.SanadDesc);
                command.Parameters.AddWithValue("@OperKind", sanad.OperKind);
                // OperID is always sent as 0, and the link to the operation goes through GOperID.
                command.Parameters.AddWithValue("@OperID", 0);
                command.Parameters.AddWithValue("@GOperID", sanad.GOperID);
                command.Parameters.AddWithValue("@Status", sanad.Status);
                command.Parameters.AddWithValue("@FinancialYear", sanad.FinancialYear);
                command.Parameters.AddWithValue("@CreatedBy", sanad.CreatedBy);
                command.Parameters.AddWithValue("@CreatedDate", sanad.CreatedDate);
                command.Parameters.AddWithValue("@LastUpdatedBy", sanad.LastUpdatedBy);
                if (sanad.LastUpdatedDate == null)
                    command.Parameters.AddWithValue("@LastUpdatedDate", "");
                else
                    command.Parameters.AddWithValue("@LastUpdatedDate", sanad.LastUpdatedDate);
                command.Parameters.AddWithValue("@OkBy", sanad.OkBy);
                if (sanad.OkDate == null)
                    command.Parameters.AddWithValue("@OkDate", "");
                else
                    command.Parameters.AddWithValue("@OkDate", sanad.OkDate);
                command.Parameters.AddWithValue("@GCompanyID", sanad.GCompanyID);
                command.Parameters.AddWithValue("@IsMerge", sanad.IsMerge);

                // The returned id, not sanad.GSanadID, is used for every following step. Deleting
                // the old rows must happen before the inserts, or the old and new rows would both
                // remain.
                res = new Guid(command.ExecuteScalar().ToString());
                SanadradData.DeleteBySanadID(res, sqlcon, sqlTran, DatabaseName);
                // All rows written in one save share one timestamp.
                DateTime dtNow = DateTime.Now;
                foreach (var rad in tmpSanadrad)
                {
                    rad.GSanadID = res;
                    rad.CreatedDate = dtNow;
                    // Rows are credited to the last updater when one is set, and to the creator
                    // when LastUpdatedBy is Guid.Empty.
                    rad.CreatedBy = sanad.LastUpdatedBy == default(Guid) ? sanad.CreatedBy : sanad.LastUpdatedBy;
                    // Each row goes through SanadradData with the same connection, transaction and
                    // database name, so the rows join whatever transaction the header used.
                    SanadradData.Insert(rad, sqlcon, sqlTran, DatabaseName);
                }

                DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            }
            catch (Exception ex)
            {
                // Any failure in the header or row writes is rethrown as a plain Exception with a
                // Persian prefix and the original message after a line break. A message containing
                // "duplicate" in any case gets a separate prefix about a repeated document number,
                // and every other message gets a general one.
                if (ex.Message.ToLower().Contains("duplicate"))
                    throw new Exception("در ثبت سند حسابداری، شماره سند تکراری میباشد:" + "\r\n" + ex.Message);
                else
                    throw new Exception("در ثبت سند حسابداری، مشکل به وجود آمده است:" + "\r\n" + ex.Message);
            }

            return res;
        }
        #endregion
        #region Select
        /// <summary>
        /// Returns the header with this id from View_Sanad, or null when no row matches. Only the
        /// first row is read.
        /// </summary>
        public static SanadModel Select(Guid GSanadID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "SELECT * FROM View_Sanad WHERE GSanadID = @GSanadID";
            command.Parameters.AddWithValue("@GSanadID", GSanadID);
            System.Data.IDataReader iDataReader = command.ExecuteReader();

            SanadModel model = null;
            if (iDataReader.Read())
            {
                model = ConvertDataRowToObject(iDataReader);
                model.SanadNote1 = iDataReader["SanadNote1"].ToString();
                model.SanadNote2 = iDataReader["SanadNote2"].ToString();
                model.SanadNote3 = iDataReader["SanadNote3"].ToString();
            }

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return model;
        }
        #endregion
        #region InsertEdgham
        /// <summary>
        /// Merges documents into sanadEdgham. It first logs one tblEdgham row with the merger's
        /// CreatedBy and the current time. Then, for each listed document, one batch archives its
        /// header and rows and moves its rows onto the main document.
        /// </summary>
        public static void InsertEdgham(SanadModel sanadEdgham, List<SanadModel> lstSanads, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The log row is written once, before the loop, even when lstSanads is empty.
            command.CommandText = "INSERT INTO tblEdgham (GMainSanadID, EdghamDate, GuCode) " + Environment.NewLine +
                                    "VALUES (@GMainSanadID, @EdghamDate, @GuCode) ";
            command.Parameters.AddWithValue("@GuCode", sanadEdgham.CreatedBy);
            command.Parameters.AddWithValue("@EdghamDate", DateTime.Now);
            command.Parameters.AddWithValue("@GMainSanadID", sanadEdgham.GSanadID);

            command.ExecuteNonQuery();

            foreach (SanadModel sanad in lstSanads)
            {
                // The same command is reused for every document, so its parameters must be cleared
                // before they are added again. Otherwise the names would be duplicated.
                command.Parameters.Clear();
                // Inside the batch, order matters. The header is copied to tblEdghamSanad, earlier
                // archive copies of the same row ids are deleted and the rows are copied, and only
                // then are the rows repointed to the main document. After the UPDATE they would no
                // longer join to the source document. The copies require IsMerge = 0, but the
                // UPDATE and the final DELETE of the source header do not.
                command.CommandText = @"INSERT INTO [dbo].[tblEdghamSanad] (GMainSanadID, SanadID, [SanadNo], [SanadDate], [SanadDesc], [OperKind], [OperID], [Status], [CreatedDate], 
    [LastUpdatedDate], [OkDate], [FinancialYear], [CompanyYearID], [ZamimeCount], [GOperID], [GSanadID], [GCompanyID], [CreatedBy], 
	[LastUpdatedBy], [OkBy], [SanadMosalsal], [SanadNote1], [SanadNote2], [SanadNote3], [DeletedBy], [DeletedDate], [SanadTime]) 
SELECT @GMainSanadID, SanadID, [SanadNo], [SanadDate], [SanadDesc], [OperKind], [OperID], [Status], [CreatedDate], 
	[LastUpdatedDate], [OkDate], [FinancialYear], [CompanyYearID], [ZamimeCount], [GOperID], [GSanadID], [GCompanyID], [CreatedBy], 
	[LastUpdatedBy], [OkBy], [SanadMosalsal], [SanadNote1], [SanadNote2], [SanadNote3], [DeletedBy], [DeletedDate], [SanadTime] 
FROM tblSanad
WHERE GSanadID = @GSanadID AND IsMerge = 0

DELETE FROM [dbo].[tblEdghamSanadrad] 
WHERE GSanadradID IN (SELECT GSanadradID FROM tblSanadrad INNER JOIN tblSanad ON tblSanadrad.GSanadID = tblSanad.GSanadID
						WHERE tblSanad.GSanadID = @GSanadID AND IsMerge = 0 )

INSERT INTO [dbo].[tblEdghamSanadrad] (GMainSanadID, SanadradID, [Debit], [Credit], [AccKind], [SerialId], [Description], [CurrencyPrice],
    [CurrencyRate], [GSanadradID], [GCompanyID], [GGSanadradID], [GAccID], [GSanadID], [GSubDetailID], [GSubDetailID5],
    [GSubDetailID6], [GCurrencyTypeID], [GSerialId], [GSubDetailIDVAT], [MashmolKind], [VATKind], [CreatedBy], [CreatedDate])
SELECT @GMainSanadID, SanadradID, [Debit], [Credit], [AccKind], [SerialId], [Description], [CurrencyPrice],
    [CurrencyRate], [GSanadradID], tblSanadrad.[GCompanyID], [GGSanadradID], [GAccID], tblSanadrad.[GSanadID], [GSubDetailID], [GSubDetailID5],
    [GSubDetailID6], [GCurrencyTypeID], [GSerialId], [GSubDetailIDVAT], [MashmolKind], [VATKind], tblSanadrad.[CreatedBy], tblSanadrad.[CreatedDate]
FROM tblSanadrad INNER JOIN tblSanad ON tblSanadrad.GSanadID = tblSanad.GSanadID
WHERE tblSanad.GSanadID = @GSanadID AND IsMerge = 0
 
UPDATE tblSanadrad SET GSanadID = @GMainSanadID WHERE GSanadID = @GSanadID
DELETE FROM tblSanad WHERE GSanadID = @GSanadID ";

                command.Parameters.AddWithValue("@GSanadID", sanad.GSanadID);
                command.Parameters.AddWithValue("@GMainSanadID", sanadEdgham.GSanadID);
                command.ExecuteNonQuery();
                command.Parameters.Clear();
            }
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
        }
        #endregion

        /// <summary>
        /// Adds 1 to stored document numbers in one financial year, starting at SanadNoTo, and pads
        /// the result to six digits. For example, "000041" becomes "000042". When SanadNoFrom is
        /// greater than or equal to SanadNoTo, only numbers from To up to but not including From
        /// move: To "000005" and From "000009" shift 5 to 8 up to 6 to 9 and leave 5 free. When
        /// From is below To, every number from To upward moves.
        /// </summary>
        public static void IncreaseSanadNo(string SanadNoTo, string SanadNoFrom, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // RIGHT keeps the last six characters, so 999999 + 1 = 1000000 is stored as "000000".
            // The >= and < tests compare the stored values as they are, and these match numeric
            // order when all values are six-digit, zero-padded strings.
            command.CommandText = @"UPDATE tblSanad SET SanadNo = RIGHT('000000' + CAST(CAST(SanadNo AS bigint) + 1 AS nvarchar(10)), 6)
WHERE SanadNo >= @SanadNoTo AND FinancialYear = @FinancialYear 
	AND (SanadNo < @SanadNoFrom OR @SanadNoFrom < @SanadNoTo)";

            command.Parameters.AddWithValue("@SanadNoTo", SanadNoTo);
            command.Parameters.AddWithValue("@SanadNoFrom", SanadNoFrom);
            command.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            command.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
        }

        #region Select all
        /// <summary>
        /// Lists the headers of one year created by users that TUA_ChildUser lists under GuCode,
        /// plus headers with no creator. The list is ordered by document number cast to bigint,
        /// highest first. A SanadNo that does not cast to bigint makes the query fail.
        /// </summary>
        public static List<SanadModel> SelectAll(int year, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string selectString = @"SELECT * FROM View_Sanad 
WHERE FinancialYear = @FinancialYear 
    AND (CreatedBy IN (SELECT GuCode FROM TUA_ChildUser WHERE ParentGuCode = @ParentGuCode) OR CreatedBy IS NULL)
ORDER BY CAST(SanadNo AS BIGINT) DESC";

            var command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = selectString;
            command.Parameters.AddWithValue("@ParentGuCode", GuCode);
            command.Parameters.AddWithValue("@FinancialYear", year);

            System.Data.IDataReader iDataReader = command.ExecuteReader();
            List<SanadModel> sanadList = new List<SanadModel>();

            while (iDataReader.Read())
                sanadList.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return sanadList;
        }
        #endregion

        /// <summary>
        /// Counts every header in tblSanad across all financial years and companies.
        /// </summary>
        public static int GetSumCountSanad(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "SELECT COUNT(*) AS Tedad FROM dbo.tblSanad";
            int res = int.Parse(command.ExecuteScalar().ToString());
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return res;
        }

        #region Select all  with operKind name
        /// <summary>
        /// Uses usp_SanadErpSelectAll when AHelper.SystemType is Aplus.ERP and usp_SanadSelectAll
        /// otherwise. Both get the same two parameters. Either procedure's result must carry every
        /// column that ConvertDataRowToObject reads, plus ZamimeCount.
        /// </summary>
        public static List<SanadModel> SelectAllWithOperKindName(int year, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = @"[dbo].[usp_SanadSelectAll]";
            if (AHelper.SystemType == Aplus.ERP)
                command.CommandText = @"[dbo].[usp_SanadErpSelectAll]";

            command.CommandType = System.Data.CommandType.StoredProcedure;

            command.Parameters.AddWithValue("@ParentGuCode", GuCode);
            command.Parameters.AddWithValue("@FinancialYear", year);

            System.Data.IDataReader iDataReader = command.ExecuteReader();
            List<SanadModel> sanadList = new List<SanadModel>();

            while (iDataReader.Read())
            {
                SanadModel model = ConvertDataRowToObject(iDataReader);
                // ZamimeCount is read here because ConvertDataRowToObject does not set it. DBNull
                // leaves the model's default.
                if (iDataReader["ZamimeCount"] != DBNull.Value)
                    model.ZamimeCount = int.Parse(iDataReader["ZamimeCount"].ToString());

                sanadList.Add(model);
            }

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return sanadList;
        }
        #endregion

        /// <summary>
        /// Same lookup as Select, but against View_Sanad_Deleted. It returns null when nothing
        /// matches.
        /// </summary>
        public static SanadModel SelectDeleted(Guid GSanadID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "SELECT * FROM View_Sanad_Deleted WHERE GSanadID = @GSanadID";
            command.Parameters.AddWithValue("@GSanadID", GSanadID);
            System.Data.IDataReader iDataReader = command.ExecuteReader();

            SanadModel model = null;
            if (iDataReader.Read())
            {
                model = ConvertDataRowToObject(iDataReader);
                model.SanadNote1 = iDataReader["SanadNote1"].ToString();
                model.SanadNote2 = iDataReader["SanadNote2"].ToString();
                model.SanadNote3 = iDataReader["SanadNote3"].ToString();
            }

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return model;
        }

        #region Select all deleted
        /// <summary>
        /// Lists rows of View_Sanad_Deleted for one year whose GSanadID is not in tblSanad. A
        /// document that is in both is left out. Creator filtering goes through the #Childs list
        /// together with the ISNULL mapping of CreatedBy in the same batch. Unlike SelectAll, it
        /// orders by SanadNo as stored, with no cast.
        /// </summary>
        public static List<SanadModel> SelectAllDeleted(int year, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // #Sanads is filled from the whole of tblSanad, with no year filter, before the main
            // query reads it. Both temp tables are dropped at the end of the batch.
            string selectString = @"SELECT GSanadId INTO #Sanads FROM tblSanad 

	SELECT GuCode INTO #Childs FROM TUA_ChildUser WHERE ParentGuCode = @ParentGuCode 
	INSERT INTO #Childs (GuCode) VALUES ('00000000-0000-0000-0000-000000000000')

	SELECT * FROM View_Sanad_Deleted 
	WHERE FinancialYear = @FinancialYear --AND OperKind = 110 
		AND ISNULL(CreatedBy, '00000000-0000-0000-0000-000000000000') IN (SELECT GuCode FROM #Childs) 
		AND GSanadID not in (select GSanadID from  #Sanads)
	ORDER BY SanadNo DESC

	DROP TABLE #Childs
	DROP TABLE #Sanads";

            var command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = selectString;
            command.Parameters.AddWithValue("@ParentGuCode", GuCode);
            command.Parameters.AddWithValue("@FinancialYear", year);

            System.Data.IDataReader iDataReader = command.ExecuteReader();
            List<SanadModel> sanadList = new List<SanadModel>();

            while (iDataReader.Read())
                sanadList.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return sanadList;
        }
        #endregion



        #region For Web
        /// <summary>
        /// Returns one page of View_Sanad for a year and sets count to the number of matching rows.
        /// Sort and filter text are checked by regular expressions before any of it is placed in
        /// the SQL.
        /// </summary>
        public static List<SanadModel> SelectAllWithFilterForWeb(int year, int start, int limit, out int count, string sort = "SanadID ASC", string filter = "", SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The sort must be a comma-separated list of names made of word characters, brackets
            // or dots, each with an optional ASC or DESC. For example, "SanadDate DESC, SanadNo"
            // passes, and anything else falls back to "SanadID ASC" without an error.
            if (string.IsNullOrWhiteSpace(sort) || !Regex.IsMatch(sort, @"^\s*[\w\[\]\.]+(\s+(ASC|DESC))?(\s*,\s*[\w\[\]\.]+(\s+(ASC|DESC))?)*\s*$", RegexOptions.IgnoreCase))
                sort = "SanadID ASC";
            // The filter is a list of conditions "AND column operator value" within the year; each
            // value goes to the server as a parameter, never as SQL text.
            Match conditions = Regex.Match(filter ?? "", @"^(\s*AND\s+(?<column>[\w\[\]\.]+)\s*(?<compare><>|!=|<=|>=|=|<|>|LIKE)\s*(?<value>N?'(?:[^']|'')*'|-?\d+(?:\.\d+)?))*\s*$", RegexOptions.IgnoreCase);
            // An empty or whitespace filter matches with zero conditions and leaves the filter
            // empty. Any text that does not parse as a whole throws ArgumentException.
            if (!conditions.Success)
                throw new ArgumentException("The filter is not a list of conditions of the form AND column = value.", "filter");
            filter = "";
            List<object> filterValues = new List<object>();
            // Each repetition of the pattern captures one column, one operator and one value, so
            // the three capture lists line up by index. For example, "AND SanadNo = '000012' AND
            // Status <> 9" becomes " AND SanadNo = @Filter0 AND Status <> @Filter1".
            for (int i = 0; i < conditions.Groups["value"].Captures.Count; i++)
            {
                string value = conditions.Groups["value"].Captures[i].Value;
                filter += " AND " + conditions.Groups["column"].Captures[i].Value + " " + conditions.Groups["compare"].Captures[i].Value + " @Filter" + i;
                // A quoted value keeps the text between its first and last quote, with doubled
                // quotes turned into single ones, so N'ab''c' gives ab'c. A bare number is parsed
                // as a decimal in invariant culture, so 9 gives 9m and -1.5 gives -1.5m.
                filterValues.Add(value.EndsWith("'") ? value.Substring(value.IndexOf('\'') + 1, value.Length - value.IndexOf('\'') - 2).Replace("''", "'") : (object)decimal.Parse(value, System.Globalization.CultureInfo.InvariantCulture));
            }

            // The same filter text is used both in the count subquery and in the outer WHERE, so
            // count is the total number of matches and is repeated on every row. BETWEEN includes
            // both ends. With start 1 and limit 10, rows numbered 1 to 11 come back, while start 0
            // gives rows 1 to 10 because ROW_NUMBER starts at 1.
            string selectString = @"WITH OrderedOrders AS  
(  
SELECT  ROW_NUMBER() OVER(ORDER BY " + sort + @") AS RowNumber, * , (SELECT count(SanadID) FROM View_Sanad WHERE FinancialYear = @FinancialYear  " + filter + @") as count  FROM View_Sanad 
WHERE FinancialYear = @FinancialYear " + filter + @"
)
select * from  OrderedOrders 
WHERE RowNumber  BETWEEN @start AND @end";
            var command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = selectString;
            command.Parameters.AddWithValue("@FinancialYear", year);
            command.Parameters.AddWithValue("@start", start);
            command.Parameters.AddWithValue("@end", start + limit);
            // One parameter per filter value is enough even though each @FilterN appears twice in
            // the SQL.
            for (int i = 0; i < filterValues.Count; i++)
                command.Parameters.AddWithValue("@Filter" + i, filterValues[i]);

            System.Data.IDataReader iDataReader = command.ExecuteReader();
            List<SanadModel> sanadList = new List<SanadModel>();

            // Count is taken from the first row only. When the page is past the end and no rows
            // return, count stays 0 even if the year has matches.
            count = 0;
            while (iDataReader.Read())
            {
                if (count == 0)
                    count = int.Parse(iDataReader["count"].ToString());

                sanadList.Add(ConvertDataRowToObject(iDataReader));
            }

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return sanadList;
        }
        #endregion
    }
}
