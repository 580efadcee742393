/*
 * Maps rows of payment records between SQL Server and PardakhtModel objects, using static methods
 * that each build one SqlCommand through DorsanexConnectionManager.ConfigureCommand, run it, and
 * hand the connection and optional transaction back through CloseConnection. Reads flow through
 * ConvertDataRowToObject, which expects the full column set of View_Pardakht or
 * View_RequestPardakht; some callers then read extra columns from the same row. Writes go through
 * the usp_tblPardakhtInsert and usp_tblPardakhtUpdate procedures or through inline UPDATE and
 * DELETE statements. Methods that take a comma-separated list of payment IDs all turn it into SQL
 * parameters through AddPardakhtIdParameters before running. InsertInOtherDB is the one method
 * that opens its own connection, to copy a record into another database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;
using DORSANEX.CommonLibrary;

namespace CaldaNia
{
    /// <summary>
    /// Sealed and holds no state: every member is static, and each call sets up its own command, so
    /// calls can be made in any order, with or without a shared connection and transaction passed
    /// in by the caller.
    /// </summary>
    public sealed class PardakhtDAL
    {
        #region (Private Methods)
        
        /// <summary>
        /// Builds one model from the reader's current row, reading every column by name, so any
        /// query passed in must return all of these columns; a missing column makes the indexer
        /// throw. Two null tests are used: comparing with DBNull.Value, and comparing ToString()
        /// with string.Empty, which also catches DBNull because its ToString() is empty. When a
        /// test fails, that property keeps whatever value the new model starts with.
        /// </summary>
        private static PardakhtModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            PardakhtModel model = new PardakhtModel();
            // GPardakhtID, IsRequest, IsOffline, PardakhtID and FinancialYear are parsed with no
            // null test, so a NULL in any of them makes the parse throw and aborts the whole read.
            model.GPardakhtID = new Guid(iDataReader["GPardakhtID"].ToString());
            // A bit column's ToString() gives "True" or "False", which bool.Parse accepts; a NULL
            // gives an empty string and throws.
            model.IsRequest = bool.Parse(iDataReader["IsRequest"].ToString());
            model.IsOffline = bool.Parse(iDataReader["IsOffline"].ToString());
            model.PardakhtID = int.Parse(iDataReader["PardakhtID"].ToString());
            // ArticleTypeCode is the only optional integer read here; NULL leaves the model's
            // value as it was created.
            if (iDataReader["ArticleTypeCode"] != System.DBNull.Value)
                model.ArticleTypeCode = int.Parse(iDataReader["ArticleTypeCode"].ToString());
            // RegDate, PardakhtNo, PardakhtDate and the other text fields are copied as strings; a
            // NULL column becomes an empty string, never null.
            model.RegDate = iDataReader["RegDate"].ToString();
            model.PardakhtNo = iDataReader["PardakhtNo"].ToString();
            model.PardakhtDate = iDataReader["PardakhtDate"].ToString();
            // The decimal columns are written out and parsed back with the current culture on both
            // sides, so the decimal separator stays consistent within one process. For example, a
            // TotPrice of 1500.25 yields "1500.25" and parses back to 1500.25, while NULL yields
            // "" and the assignment is skipped.
            if (iDataReader["TotPrice"].ToString() != string.Empty)
                model.TotPrice = decimal.Parse(iDataReader["TotPrice"].ToString());
            if (iDataReader["TotalPrice"].ToString() != string.Empty)
                model.TotalPrice = decimal.Parse(iDataReader["TotalPrice"].ToString());
            if (iDataReader["GBranchId"].ToString() != string.Empty)
                model.GBranchId = new Guid(iDataReader["GBranchId"].ToString());
            model.BranchName = iDataReader["BranchName"].ToString();
            if (iDataReader["CashPrice"].ToString() != string.Empty)
                model.CashPrice = decimal.Parse(iDataReader["CashPrice"].ToString());
            if (iDataReader["GCashID"].ToString() != string.Empty)
                model.GCashID = new Guid(iDataReader["GCashID"].ToString());
            // Description and PardakhtKind are taken as they come, with no null test, because
            // ToString() on DBNull already gives an empty string.
            model.Description = iDataReader["Description"].ToString();
            model.PardakhtKind = iDataReader["PardakhtKind"].ToString();
            if (iDataReader["GBankID"].ToString() != string.Empty)
                model.GBankID = new Guid(iDataReader["GBankID"].ToString());
            if (iDataReader["BankPrice"].ToString() != string.Empty)
                model.BankPrice = decimal.Parse(iDataReader["BankPrice"].ToString());
            model.PeygiriNo = iDataReader["PeygiriNo"].ToString();
            // FinancialYear must be present; an empty value here throws a FormatException rather
            // than being skipped like the optional columns.
            model.FinancialYear = int.Parse(iDataReader["FinancialYear"].ToString());
            if (iDataReader["GCurrencyTypeIDNaghd"].ToString() != string.Empty)
                model.GCurrencyTypeIDNaghd = new Guid(iDataReader["GCurrencyTypeIDNaghd"].ToString());
            model.CurrencyTypeNameNaghd = iDataReader["CurrencyTypeNameNaghd"].ToString();
            if (iDataReader["CurrencyPriceNaghd"].ToString() != string.Empty)
                model.CurrencyPriceNaghd = decimal.Parse(iDataReader["CurrencyPriceNaghd"].ToString());
            if (iDataReader["CurrencyRateNaghd"].ToString() != string.Empty)
                model.CurrencyRateNaghd = decimal.Parse(iDataReader["CurrencyRateNaghd"].ToString());
            if (iDataReader["GCurrencyTypeIDBank"].ToString() != string.Empty)
                model.GCurrencyTypeIDBank = new Guid(iDataReader["GCurrencyTypeIDBank"].ToString());
            model.CurrencyTypeNameBank = iDataReader["CurrencyTypeNameBank"].ToString();
            if (iDataReader["CurrencyPriceBank"].ToString() != string.Empty)
                model.CurrencyPriceBank = decimal.Parse(iDataReader["CurrencyPriceBank"].ToString());
            if (iDataReader["CurrencyRateBank"].ToString() != string.Empty)
                model.CurrencyRateBank = decimal.Parse(iDataReader["CurrencyRateBank"].ToString());
            if (iDataReader["GCurrencyTypeIDOther"].ToString() != string.Empty)
                model.GCurrencyTypeIDOther = new Guid(iDataReader["GCurrencyTypeIDOther"].ToString());
            model.CurrencyTypeNameOther = iDataReader["CurrencyTypeNameOther"].ToString();
            if (iDataReader["CurrencyRateOther"].ToString() != string.Empty)
                model.CurrencyRateOther = decimal.Parse(iDataReader["CurrencyRateOther"].ToString());
            // The test on AtfNo only matters for an empty value: then the model keeps its starting
            // AtfNo instead of getting "".
            if (iDataReader["AtfNo"].ToString() != string.Empty)
                model.AtfNo = iDataReader["AtfNo"].ToString();
            if (iDataReader["GSanadID"].ToString() != string.Empty)
                model.GSanadID = new Guid(iDataReader["GSanadID"].ToString());
            // From here on the audit GUIDs, the optional account and detail GUIDs, and
            // GSaleReturnFactorMasterID are each set only when their column isn't DBNull.
            if (iDataReader["CreatedBy"] != System.DBNull.Value)
                model.CreatedBy = new Guid(iDataReader["CreatedBy"].ToString());
            model.CreatedByName = iDataReader["CreatedByName"].ToString();
            model.CreatedDate = iDataReader["CreatedDate"].ToString();
            if (iDataReader["LastUpdatedBy"] != System.DBNull.Value)
                model.LastUpdatedBy = new Guid(iDataReader["LastUpdatedBy"].ToString());
            model.LastUpdatedByName = iDataReader["LastUpdatedByName"].ToString();
            model.LastUpdatedDate = iDataReader["LastUpdatedDate"].ToString();
            if (iDataReader["GCompanyID"] != System.DBNull.Value)
                model.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            model.SanadNo = iDataReader["SanadNo"].ToString();
            model.AccName = iDataReader["AccName"].ToString();
            model.SubDetailCode = iDataReader["SubDetailCode"].ToString();
            model.SubDetailName = iDataReader["SubDetailName"].ToString();
            model.SubDetailCode5 = iDataReader["SubDetailCode5"].ToString();
            model.SubDetailName5 = iDataReader["SubDetailName5"].ToString();
            model.SubDetailCode6 = iDataReader["SubDetailCode6"].ToString();
            model.SubDetailName6 = iDataReader["SubDetailName6"].ToString();
            if (iDataReader["OtherGAccID"] != System.DBNull.Value)
                model.OtherGAccID = new Guid(iDataReader["OtherGAccID"].ToString());
            if (iDataReader["OtherGTafzilID"] != System.DBNull.Value)
                model.OtherGTafzilID = new Guid(iDataReader["OtherGTafzilID"].ToString());
            if (iDataReader["OtherGTafzilID5"] != System.DBNull.Value)
                model.OtherGTafzilID5 = new Guid(iDataReader["OtherGTafzilID5"].ToString());
            if (iDataReader["OtherGTafzilID6"] != System.DBNull.Value)
                model.OtherGTafzilID6 = new Guid(iDataReader["OtherGTafzilID6"].ToString());
            model.OtherAccName = iDataReader["OtherAccName"].ToString();
            model.OtherTafzilName = iDataReader["OtherTafzilName"].ToString();
            model.OtherTafzilCode5 = iDataReader["OtherTafzilCode5"].ToString();
            model.OtherTafzilCode6 = iDataReader["OtherTafzilCode6"].ToString();
            // PardakhtReqStatusCode is read only when present, which lets CheckAllReqStatus and
            // UpdateReqStatus work with rows whose status was never set.
            if (iDataReader["PardakhtReqStatusCode"] != System.DBNull.Value)
                model.PardakhtReqStatusCode = int.Parse(iDataReader["PardakhtReqStatusCode"].ToString());
            model.PardakhtReqStatusName = iDataReader["PardakhtReqStatusName"].ToString();
            if (iDataReader["GSaleReturnFactorMasterID"] != System.DBNull.Value)
                model.GSaleReturnFactorMasterID = new Guid(iDataReader["GSaleReturnFactorMasterID"].ToString());
            // The model goes back with nothing outside this row attached; callers such as
            // SelectAllRequest add extra columns to it afterwards.
            return model;
        }

        /// <summary>
        /// Turns a comma-separated ID list into numbered SqlParameters on sqlcom and returns the
        /// text to put inside an IN (...) clause. Each item is trimmed of spaces and then of single
        /// quotes, so "'id1', id2" and "id1,id2" give the same result. Items that aren't valid
        /// GUIDs are dropped without error.
        /// </summary>
        private static string AddPardakhtIdParameters(SqlCommand sqlcom, string LstParId)
        {
            List<string> names = new List<string>();
            foreach (string item in LstParId.Split(','))
            {
                Guid id;
                // Guid.TryParse leaves the item out instead of throwing, so "abc, <guid>" yields a
                // single parameter, @ParId0, for the valid GUID.
                if (Guid.TryParse(item.Trim().Trim('\''), out id))
                {
                    // The name is taken from the count before the Add, so numbering stays
                    // contiguous even when items are skipped: valid, invalid, valid gives @ParId0
                    // and @ParId1. Repeated GUIDs each get their own parameter, which the IN
                    // clause treats as one value.
                    string name = "@ParId" + names.Count;
                    sqlcom.Parameters.AddWithValue(name, id);
                    names.Add(name);
                }
            }
            // With no valid items the result is "NULL", so the caller's clause becomes IN (NULL),
            // which matches no row, rather than IN (), which is a syntax error.
            return names.Count > 0 ? string.Join(", ", names) : "NULL";
        }

        #endregion (Private Methods)

        #region (Public Methods)

        /// <summary>
        /// Returns the first payment in View_Pardakht linked to the given sale-return master ID, or
        /// null when there is none; any further matching rows are not read.
        /// </summary>
        public static PardakhtModel SelectByGSaleReturnFactorMasterID(Guid GSaleReturnFactorMasterID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlcom.CommandText =
                @"SELECT * FROM View_Pardakht WHERE GSaleReturnFactorMasterID = @GSaleReturnFactorMasterID";
            sqlcom.Parameters.AddWithValue("@GSaleReturnFactorMasterID", GSaleReturnFactorMasterID);

            // execute sql
            IDataReader iDataReader = sqlcom.ExecuteReader();
            // Stays null unless Read() finds a row, which is how callers tell "not found" apart
            // from a record.
            PardakhtModel pardakht = null;

            // reads a record
            if (iDataReader.Read())
            {
                pardakht = ConvertDataRowToObject(iDataReader);
            }

            // The reader must be closed before CloseConnection, because an open reader keeps the
            // connection busy for any further command on it.
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return pardakht;
        }

        /// <summary>
        /// Inserts the model through usp_tblPardakhtInsert and returns the GUID that the procedure
        /// hands back as its scalar result. ArticleTypeCode, PardakhtID and the LastUpdated fields
        /// are not sent.
        /// </summary>
        public static Guid Insert(PardakhtModel Pardakht, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlcom.CommandText = @"usp_tblPardakhtInsert"; sqlcom.CommandType = CommandType.StoredProcedure;

            // A model arriving with an empty GUID gets a new one written back into it, so after
            // the call the caller's object carries the same ID that was sent to the database.
            if (Pardakht.GPardakhtID == default(Guid)) Pardakht.GPardakhtID =  Guid.NewGuid();

            sqlcom.Parameters.AddWithValue("@GPardakhtID", Pardakht.GPardakhtID);
            sqlcom.Parameters.AddWithValue("@RegDate", Pardakht.RegDate);
            sqlcom.Parameters.AddWithValue("@PardakhtNo", Pardakht.PardakhtNo);
            sqlcom.Parameters.AddWithValue("@PardakhtDate", Pardakht.PardakhtDate);
            sqlcom.Parameters.AddWithValue("@TotPrice", Pardakht.TotPrice);
            sqlcom.Parameters.AddWithValue("@CashPrice", Pardakht.CashPrice);
            sqlcom.Parameters.AddWithValue("@GBranchId", Pardakht.GBranchId);
            sqlcom.Parameters.AddWithValue("@GCashID", Pardakht.GCashID);
            sqlcom.Parameters.AddWithValue("@Description", Pardakht.Description);
            sqlcom.Parameters.AddWithValue("@PardakhtKind", Pardakht.PardakhtKind);
            sqlcom.Parameters.AddWithValue("@GBankID", Pardakht.GBankID);
            sqlcom.Parameters.AddWithValue("@BankPrice", Pardakht.BankPrice);
            sqlcom.Parameters.AddWithValue("@PeygiriNo", Pardakht.PeygiriNo);
            sqlcom.Parameters.AddWithValue("@FinancialYear", Pardakht.FinancialYear);
            sqlcom.Parameters.AddWithValue("@GCurrencyTypeIDNaghd", Pardakht.GCurrencyTypeIDNaghd);
            sqlcom.Parameters.AddWithValue("@CurrencyPriceNaghd", Pardakht.CurrencyPriceNaghd);
            sqlcom.Parameters.AddWithValue("@CurrencyRateNaghd", Pardakht.CurrencyRateNaghd);
            sqlcom.Parameters.AddWithValue("@GCurrencyTypeIDBank", Pardakht.GCurrencyTypeIDBank);
            sqlcom.Parameters.AddWithValue("@CurrencyPriceBank", Pardakht.CurrencyPriceBank);
            sqlcom.Parameters.AddWithValue("@CurrencyRateBank", Pardakht.CurrencyRateBank);
            sqlcom.Parameters.AddWithValue("@AtfNo", Pardakht.AtfNo);
            sqlcom.Parameters.AddWithValue("@GCompanyID", Pardakht.GCompanyID);
            sqlcom.Parameters.AddWithValue("@OtherGAccID", Pardakht.OtherGAccID);
            sqlcom.Parameters.AddWithValue("@OtherGTafzilID", Pardakht.OtherGTafzilID);
            sqlcom.Parameters.AddWithValue("@OtherGTafzilID5", Pardakht.OtherGTafzilID5);
            sqlcom.Parameters.AddWithValue("@OtherGTafzilID6", Pardakht.OtherGTafzilID6);
            sqlcom.Parameters.AddWithValue("@GCurrencyTypeIDOther", Pardakht.GCurrencyTypeIDOther);
            sqlcom.Parameters.AddWithValue("@CurrencyRateOther", Pardakht.CurrencyRateOther);
            sqlcom.Parameters.AddWithValue("@IsRequest", Pardakht.IsRequest);
            sqlcom.Parameters.AddWithValue("@CreatedBy", Pardakht.CreatedBy);
            sqlcom.Parameters.AddWithValue("@CreatedDate", Pardakht.CreatedDate);
            sqlcom.Parameters.AddWithValue("@GSaleReturnFactorMasterID", Pardakht.GSaleReturnFactorMasterID);
            sqlcom.Parameters.AddWithValue("@IsOffline", Pardakht.IsOffline);
            // The procedure's first column of the first row is converted with ToString() and
            // parsed as a GUID. A result that isn't a GUID string throws a FormatException; a null
            // result throws before the parse.
            Guid identity = new Guid(sqlcom.ExecuteScalar().ToString());

            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return identity;
        }

        /// <summary>
        /// Looks up a payment by its GUID in View_Pardakht and returns it, or null when no row
        /// matches.
        /// </summary>
        public static PardakhtModel Select(Guid GpardakhtID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlcom.CommandText = @"SELECT * FROM View_Pardakht WHERE GPardakhtID = @GPardakhtID";
            sqlcom.Parameters.AddWithValue("@GPardakhtID", GpardakhtID);

            // execute sql
            IDataReader iDataReader = sqlcom.ExecuteReader();
            PardakhtModel pardakht = null;

            // reads a record
            if (iDataReader.Read())
            {
                pardakht = ConvertDataRowToObject(iDataReader);
            }
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return pardakht;
        }

        /// <summary>
        /// Returns every row of View_Pardakht, in whatever order the view gives, converted one by
        /// one; an empty view gives an empty list, not null.
        /// </summary>
        public static List<PardakhtModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // No filter or ORDER BY is applied, so the size and order of the result depend
            // entirely on the view.
            sqlcom.CommandText = @"SELECT * FROM View_Pardakht";

            // execute sql
            IDataReader iDataReader = sqlcom.ExecuteReader();

            List<PardakhtModel> pardakht = new List<PardakhtModel>();

            // reads a record
            while (iDataReader.Read())
            {
                pardakht.Add(ConvertDataRowToObject(iDataReader));
            }

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return pardakht;
        }

        /// <summary>
        /// Returns request-type payments from View_RequestPardakht for one financial year, or for
        /// all years when FinancialYear is 0. Each model also gets ReqPardakhtNo, which lists the
        /// request numbers linked to that payment.
        /// </summary>
        public static List<PardakhtModel> SelectAllRequest(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The batch first fills the temp table #ReqPardakht with one row per GPardakhtId. The
            // FOR XML PATH('') subquery joins that payment's RequestPardakhtNo values, each
            // followed by a comma, and LEFT(..., LEN - 1) removes the final comma. For example,
            // request numbers 12 and 15 give "12,15," and then "12,15". The second SELECT
            // left-joins that table onto the view, so payments with no linked request are still
            // returned, with a NULL number, newest PardakhtNo first.
            sqlcom.CommandText =
                @" SELECT Main.GPardakhtId, Left(Main.ReqPar, LEN(Main.ReqPar)-1) AS ""ReqPardakhtNo"" INTO #ReqPardakht
                FROM
                    (
                        SELECT DISTINCT Rpd2.GPardakhtId,
                            (
                                SELECT Rpd.RequestPardakhtNo + ',' AS[text()]
                                FROM(SELECT DISTINCT Rpd.GPardakhtId, Rpd.RequestPardakhtId, RequestPardakhtNo

                                     FROM RequestPardakhtDetail AS Rpd INNER JOIN RequestPardakht AS Rp ON Rp.RequestPardakhtId = Rpd.RequestPardakhtId

                                     WHERE Rpd.GPardakhtId IS NOT NULL) AS Rpd
                                WHERE Rpd.GPardakhtId = Rpd2.GPardakhtId
                                ORDER BY Rpd.GPardakhtId
                                For XML PATH('')
                            ) ReqPar
                        FROM RequestPardakht AS Rp2 INNER JOIN
                           (SELECT DISTINCT Rpd.GPardakhtId, Rpd.RequestPardakhtId, RequestPardakhtNo
                
                            FROM RequestPardakhtDetail AS Rpd INNER JOIN RequestPardakht AS Rp ON Rp.RequestPardakhtId = Rpd.RequestPardakhtId
                
                            WHERE Rpd.GPardakhtId IS NOT NULL) AS Rpd2 ON Rp2.RequestPardakhtId = Rpd2.RequestPardakhtId
                    ) [Main]
                
                SELECT Rp.ReqPardakhtNo, Vrpd.*
                FROM View_RequestPardakht AS Vrpd LEFT OUTER JOIN #ReqPardakht AS Rp ON Vrpd.GPardakhtID = Rp.GPardakhtId
                WHERE FinancialYear = @FinancialYear OR @FinancialYear = 0
                ORDER BY PardakhtNo DESC";
            // The single @FinancialYear value feeds both sides of "FinancialYear = @FinancialYear
            // OR @FinancialYear = 0", so passing 0 turns the year filter off.
            sqlcom.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            // execute sql
            IDataReader iDataReader = sqlcom.ExecuteReader();

            List<PardakhtModel> pardakht = new List<PardakhtModel>();

            // reads a record
            while (iDataReader.Read())
            {
                PardakhtModel obj = ConvertDataRowToObject(iDataReader);
                // ReqPardakhtNo is not part of the shared mapping, so it is read here; the left
                // join can make it NULL, which becomes "".
                obj.ReqPardakhtNo = iDataReader["ReqPardakhtNo"].ToString();
                pardakht.Add(obj);
            }
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return pardakht;
        }

        /// <summary>
        /// Like Select, but reads from View_RequestPardakht, so it returns the record only when it
        /// appears in the request view, and null otherwise.
        /// </summary>
        public static PardakhtModel SelectRequest(Guid GpardakhtID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // View_RequestPardakht must expose every column ConvertDataRowToObject reads, or the
            // conversion throws.
            sqlcom.CommandText = @"SELECT * FROM View_RequestPardakht WHERE GPardakhtID = @GPardakhtID";
            sqlcom.Parameters.AddWithValue("@GPardakhtID", GpardakhtID);

            // execute sql
            IDataReader iDataReader = sqlcom.ExecuteReader();
            PardakhtModel pardakht = null;

            // reads a record
            if (iDataReader.Read())
            {
                pardakht = ConvertDataRowToObject(iDataReader);
            }

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return pardakht;
        }

        /// <summary>
        /// Lists the payments of one financial year that have the given SentStatusCode, where 0
        /// stands for "no status yet" and matches rows whose SentStatusCode is NULL.
        /// </summary>
        public static List<PardakhtModel> SelectAllForTransfer(int FinancialYear, int SentStatusCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // "SentStatusCode = @SentStatusCode" is never true when either side is NULL, so the
            // second branch with IS NULL on both sides is what lets a NULL parameter match NULL
            // rows.
            sqlcom.CommandText =
                @"SELECT * FROM View_Pardakht WHERE FinancialYear = @FinancialYear AND (SentStatusCode = @SentStatusCode OR (SentStatusCode IS NULL AND @SentStatusCode IS NULL))";
            sqlcom.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // Mapping 0 to DBNull.Value is what makes the NULL branch apply; for example,
            // SentStatusCode 2 matches only rows with 2, while 0 matches only rows where the
            // column is NULL. A row that UpdateSentStatus set to 0 is not matched by this mapping.
            if (SentStatusCode == 0)
                sqlcom.Parameters.AddWithValue("@SentStatusCode", System.DBNull.Value);
            else
                sqlcom.Parameters.AddWithValue("@SentStatusCode", SentStatusCode);

            // execute sql
            IDataReader iDataReader = sqlcom.ExecuteReader();

            List<PardakhtModel> pardakht = new List<PardakhtModel>();

            // reads a record
            while (iDataReader.Read())
            {
                pardakht.Add(ConvertDataRowToObject(iDataReader));
            }

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return pardakht;
        }

        /// <summary>
        /// Sends every editable field of the model, keyed by GPardakhtID, to usp_tblPardakhtUpdate.
        /// Unlike Insert, it sends LastUpdatedBy and LastUpdatedDate and leaves out GCompanyID and
        /// IsOffline.
        /// </summary>
        public static void Update(PardakhtModel Pardakht, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Running as a stored procedure, the parameter names must match the procedure's
            // declared names; the order in which they are added doesn't matter.
            sqlcom.CommandText = @"usp_tblPardakhtUpdate";
            sqlcom.CommandType = CommandType.StoredProcedure;
            sqlcom.Parameters.AddWithValue("@GPardakhtID", Pardakht.GPardakhtID);
            sqlcom.Parameters.AddWithValue("@RegDate", Pardakht.RegDate);
            sqlcom.Parameters.AddWithValue("@PardakhtNo", Pardakht.PardakhtNo);
            sqlcom.Parameters.AddWithValue("@PardakhtDate", Pardakht.PardakhtDate);
            sqlcom.Parameters.AddWithValue("@TotPrice", Pardakht.TotPrice);
            sqlcom.Parameters.AddWithValue("@CashPrice", Pardakht.CashPrice);
            sqlcom.Parameters.AddWithValue("@GBranchId", Pardakht.GBranchId);
            sqlcom.Parameters.AddWithValue("@GCashID", Pardakht.GCashID);
            sqlcom.Parameters.AddWithValue("@Description", Pardakht.Description);
            sqlcom.Parameters.AddWithValue("@PardakhtKind", Pardakht.PardakhtKind);
            sqlcom.Parameters.AddWithValue("@GBankID", Pardakht.GBankID);
            sqlcom.Parameters.AddWithValue("@BankPrice", Pardakht.BankPrice);
            sqlcom.Parameters.AddWithValue("@PeygiriNo", Pardakht.PeygiriNo);
            sqlcom.Parameters.AddWithValue("@FinancialYear", Pardakht.FinancialYear);
            sqlcom.Parameters.AddWithValue("@GCurrencyTypeIDNaghd", Pardakht.GCurrencyTypeIDNaghd);
            sqlcom.Parameters.AddWithValue("@CurrencyPriceNaghd", Pardakht.CurrencyPriceNaghd);
            sqlcom.Parameters.AddWithValue("@CurrencyRateNaghd", Pardakht.CurrencyRateNaghd);
            sqlcom.Parameters.AddWithValue("@GCurrencyTypeIDBank", Pardakht.GCurrencyTypeIDBank);
            sqlcom.Parameters.AddWithValue("@CurrencyPriceBank", Pardakht.CurrencyPriceBank);
            sqlcom.Parameters.AddWithValue("@CurrencyRateBank", Pardakht.CurrencyRateBank);
            sqlcom.Parameters.AddWithValue("@AtfNo", Pardakht.AtfNo);
            sqlcom.Parameters.AddWithValue("@OtherGAccID", Pardakht.OtherGAccID);
            sqlcom.Parameters.AddWithValue("@OtherGTafzilID", Pardakht.OtherGTafzilID);
            sqlcom.Parameters.AddWithValue("@OtherGTafzilID5", Pardakht.OtherGTafzilID5);
            sqlcom.Parameters.AddWithValue("@OtherGTafzilID6", Pardakht.OtherGTafzilID6);
            sqlcom.Parameters.AddWithValue("@GCurrencyTypeIDOther", Pardakht.GCurrencyTypeIDOther);
            sqlcom.Parameters.AddWithValue("@CurrencyRateOther", Pardakht.CurrencyRateOther);
            sqlcom.Parameters.AddWithValue("@IsRequest", Pardakht.IsRequest);
            sqlcom.Parameters.AddWithValue("@CreatedBy", Pardakht.CreatedBy);
            sqlcom.Parameters.AddWithValue("@CreatedDate", Pardakht.CreatedDate);
            // The caller has to set LastUpdatedBy and LastUpdatedDate on the model before calling;
            // this method doesn't stamp them itself.
            sqlcom.Parameters.AddWithValue("@LastUpdatedBy", Pardakht.LastUpdatedBy);
            sqlcom.Parameters.AddWithValue("@LastUpdatedDate", Pardakht.LastUpdatedDate);
            sqlcom.Parameters.AddWithValue("@GSaleReturnFactorMasterID", Pardakht.GSaleReturnFactorMasterID);

            sqlcom.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
        }

        /// <summary>
        /// Removes one payment row from tblPardakht, after first writing the deleting user (GuCode)
        /// and the current Shamsi date into that same row.
        /// </summary>
        public static void Delete(Guid GpardakhtID, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Both statements run in one command against the same @GPardakhtID; the UPDATE has to
            // come first, because after the DELETE there is no row left to stamp.
            sqlcom.CommandText = @"UPDATE tblPardakht SET DeletedBy = @GuCode, DeletedDate = @DeletedDate WHERE GPardakhtID = @GPardakhtID
                                 DELETE FROM tblPardakht WHERE GPardakhtID = @GPardakhtID";
            sqlcom.Parameters.AddWithValue("@GPardakhtID", GpardakhtID);

            sqlcom.Parameters.AddWithValue("@GuCode", GuCode);
            // DeletedDate is stored as the string from AHelper.ToShamsi(DateTime.Now), in local
            // server time, matching the string date columns used elsewhere on this table.
            sqlcom.Parameters.AddWithValue("@DeletedDate", AHelper.ToShamsi(DateTime.Now));

            sqlcom.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
        }

        /// <summary>
        /// Updates a list of payments one at a time through usp_tblPardakhtUpdate on a single
        /// reused command. It sends a smaller set of fields than Update: none of the Other account
        /// IDs, GCompanyID, or the created and updated audit fields. An empty list runs no
        /// statement. If one row fails, the rows before it are already written unless the caller
        /// passes a transaction.
        /// </summary>
        public static void UpdateRenge(List<PardakhtModel> LstPardakht, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlcom.CommandText = @"usp_tblPardakhtUpdate";
            sqlcom.CommandType = CommandType.StoredProcedure;


            // Each pass fills the parameters, runs the procedure once, and then clears them for
            // the next model.
            foreach (PardakhtModel Pardakht in LstPardakht)
            {
                sqlcom.Parameters.AddWithValue("@GPardakhtID", Pardakht.GPardakhtID);
                sqlcom.Parameters.AddWithValue("@RegDate", Pardakht.RegDate);
                sqlcom.Parameters.AddWithValue("@PardakhtNo", Pardakht.PardakhtNo);
                sqlcom.Parameters.AddWithValue("@PardakhtDate", Pardakht.PardakhtDate);
                sqlcom.Parameters.AddWithValue("@TotPrice", Pardakht.TotPrice);
                sqlcom.Parameters.AddWithValue("@CashPrice", Pardakht.CashPrice);
                sqlcom.Parameters.AddWithValue("@GBranchId", Pardakht.GBranchId);
                sqlcom.Parameters.AddWithValue("@GCashID", Pardakht.GCashID);
                sqlcom.Parameters.AddWithValue("@Description", Pardakht.Description);
                sqlcom.Parameters.AddWithValue("@PardakhtKind", Pardakht.PardakhtKind);
                sqlcom.Parameters.AddWithValue("@GBankID", Pardakht.GBankID);
                sqlcom.Parameters.AddWithValue("@BankPrice", Pardakht.BankPrice);
                sqlcom.Parameters.AddWithValue("@PeygiriNo", Pardakht.PeygiriNo);
                sqlcom.Parameters.AddWithValue("@FinancialYear", Pardakht.FinancialYear);
                sqlcom.Parameters.AddWithValue("@GCurrencyTypeIDNaghd", Pardakht.GCurrencyTypeIDNaghd);
                sqlcom.Parameters.AddWithValue("@CurrencyPriceNaghd", Pardakht.CurrencyPriceNaghd);
                sqlcom.Parameters.AddWithValue("@CurrencyRateNaghd", Pardakht.CurrencyRateNaghd);
                sqlcom.Parameters.AddWithValue("@GCurrencyTypeIDBank", Pardakht.GCurrencyTypeIDBank);
                sqlcom.Parameters.AddWithValue("@CurrencyPriceBank", Pardakht.CurrencyPriceBank);
                sqlcom.Parameters.AddWithValue("@CurrencyRateBank", Pardakht.CurrencyRateBank);
                sqlcom.Parameters.AddWithValue("@GCurrencyTypeIDOther", Pardakht.GCurrencyTypeIDOther);
                sqlcom.Parameters.AddWithValue("@CurrencyRateOther", Pardakht.CurrencyRateOther);
                sqlcom.Parameters.AddWithValue("@AtfNo", Pardakht.AtfNo);
                sqlcom.Parameters.AddWithValue("@IsRequest", Pardakht.IsRequest);
                sqlcom.Parameters.AddWithValue("@GSaleReturnFactorMasterID", Pardakht.GSaleReturnFactorMasterID);
                sqlcom.ExecuteNonQuery();
                // Clearing is required because AddWithValue appends: without it the second pass
                // would add a second @GPardakhtID, and the procedure call would fail on duplicated
                // parameters.
                sqlcom.Parameters.Clear();
            }

            // The connection is handed back once after the whole list, not after each row, so all
            // the updates share one connection.
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
        }

        /// <summary>
        /// Computes the next PardakhtNo for a financial year as a zero-padded string: the largest
        /// existing number plus one, or FirstNo plus one when the year has no rows yet.
        /// </summary>
        public static string SelectMaxNo(string FirstNo, int year, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // PardakhtNo is cast to BIGINT for the MAX, so numbers are compared numerically
            // ("000010" is above "000009"), and any stored value that doesn't convert makes the
            // query fail. ISNULL returns the BIGINT type of MAX, so FirstNo must convert to a
            // number.
            sqlcom.CommandText = @"SELECT ISNULL(MAX(CAST(pardakhtNo AS BIGINT)), @FirstNo) + 1 AS MaxPardakhtNo
                                   FROM tblPardakht Where FinancialYear = @FinancialYear";
           
            // FirstNo is sent as a string and converted by SQL Server inside ISNULL; for example,
            // FirstNo "0" in an empty year gives 0 + 1 = 1.
            sqlcom.Parameters.AddWithValue("@FirstNo", FirstNo);
            sqlcom.Parameters.AddWithValue("@FinancialYear", year);
            // PadLeft only widens: a result of 42 becomes "000042", and a 1 becomes "000001", but
            // 1234567 stays seven digits and is never cut.
            string max = sqlcom.ExecuteScalar().ToString().PadLeft(6, '0'); ;
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return max;
        }

        /// <summary>
        /// Links a payment to an accounting document by writing GSanadID into its tblPardakht row;
        /// an unknown GPardakhtID updates no row and raises no error.
        /// </summary>
        public static void InsertSanadID(Guid GSanadID, Guid GPardakhtID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlcom.CommandText =
                @"UPDATE tblPardakht SET GSanadID = @GSanadID WHERE GPardakhtID = @GPardakhtID";

            sqlcom.Parameters.AddWithValue("@GSanadID", GSanadID);
            sqlcom.Parameters.AddWithValue("@GPardakhtID", GPardakhtID);

            sqlcom.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
        }

        /// <summary>
        /// Loads payments through usp_PardakhtSelectAll for a financial year and ParentGuCode, and
        /// enriches each model with the attachment count and bank-account details that the
        /// procedure returns beyond the shared columns.
        /// </summary>
        public static List<PardakhtModel> SelectAllByOperKind_FinancialYear(int FinancialYear, Guid ParentGuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Besides all the columns ConvertDataRowToObject needs, the procedure's result must
            // include ZamimeCount, BankName, AccountNo, CardNo, ShebaNo and OwnerName, or the read
            // throws.
            sqlcom.CommandText = @"usp_PardakhtSelectAll";
            sqlcom.CommandType = CommandType.StoredProcedure;
            sqlcom.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlcom.Parameters.AddWithValue("@ParentGuCode", ParentGuCode);

            IDataReader iDataReader = sqlcom.ExecuteReader();

            List<PardakhtModel> pardakht = new List<PardakhtModel>();
           
            while (iDataReader.Read())
            {
                var pardakhtModel = ConvertDataRowToObject(iDataReader);
                // ZamimeCount is set only when non-empty; a NULL count leaves the model's starting
                // value.
                if (iDataReader["ZamimeCount"].ToString() != string.Empty)
                    pardakhtModel.ZamimeCount = int.Parse(iDataReader["ZamimeCount"].ToString());
                pardakhtModel.BankName = iDataReader["BankName"].ToString();
                // The column AccountNo goes into the property named AccounttNo on the model.
                pardakhtModel.AccounttNo = iDataReader["AccountNo"].ToString();
                pardakhtModel.CardNo = iDataReader["CardNo"].ToString();
                pardakhtModel.ShebaNo = iDataReader["ShebaNo"].ToString();
                pardakhtModel.OwnerName = iDataReader["OwnerName"].ToString();
                pardakht.Add(pardakhtModel);
            }
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return pardakht;
        }

        /// <summary>
        /// Returns the payments of one financial year as a DataSet rather than models, newest
        /// PardakhtNo first, for callers that bind the raw columns directly.
        /// </summary>
        public static DataSet SelectAllByOperKind_FinancialYearDataSet(Byte OperKind, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Because PardakhtNo is a string, the DESC order is by text, which matches numeric
            // order only while every number has the same width, as the six-digit padding in
            // SelectMaxNo gives.
            sqlcom.CommandText = @"SELECT * FROM View_Pardakht WHERE FinancialYear = @FinancialYear ORDER BY PardakhtNo DESC";
            sqlcom.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            // ExecuteDataset fills the DataSet from the command, so no reader is left open when
            // the connection is handed back on the next line.
            DataSet Ds = DorsanexConnectionManager.ExecuteDataset(sqlcom);
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return Ds;
        }

        /// <summary>
        /// Fetches a single payment by GUID from View_Pardakht in the same way as Select, returning
        /// null when it is not found.
        /// </summary>
        public static PardakhtModel SelectByPardakhtIDForGrid(Guid GPardakhtID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Only the first matching row is converted; GPardakhtID is expected to identify one
            // row.
            sqlcom.CommandText =
                @"SELECT * FROM View_Pardakht WHERE GPardakhtID = @GpardakhtID";
            sqlcom.Parameters.AddWithValue("@GPardakhtID", GPardakhtID);

            // execute sql
            IDataReader iDataReader = sqlcom.ExecuteReader();
            PardakhtModel pardakht = null;

            // reads a record
            if (iDataReader.Read())
            {
                pardakht = ConvertDataRowToObject(iDataReader);
            }

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return pardakht;
        }

        /// <summary>
        /// Writes a new SentStatusCode onto one payment row; the value is stored as given, and 0 is
        /// written as 0, not NULL.
        /// </summary>
        public static void UpdateSentStatus(Guid GPardakhtID, int SentStatusCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlcom.CommandText = @"UPDATE tblPardakht SET SentStatusCode = @SentStatusCode WHERE GPardakhtID = @GPardakhtID";
            sqlcom.Parameters.AddWithValue("@GPardakhtID", GPardakhtID);
            // Since 0 is stored as a real value here, SelectAllForTransfer with 0 won't return
            // that row, because it looks for NULL.
            sqlcom.Parameters.AddWithValue("@SentStatusCode", SentStatusCode);

            sqlcom.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
        }

        /// <summary>
        /// Copies one payment into tblPardakht of another database, reached through the given
        /// connection string and not through the shared connection manager. The insert runs only
        /// when no row with that GPardakhtID is there yet, so repeated calls with the same model
        /// add nothing after the first.
        /// </summary>
        public static void InsertInOtherDB(PardakhtModel Pardakht, String DestinationSqlConnectionString)
        {
            // The IF NOT EXISTS guard makes the copy insert-only: everything after END is SQL
            // comment, so an existing row in the destination is left unchanged, not updated.
            string sql =
                @"IF NOT EXISTS (SELECT TOP 1 1 FROM [tblPardakht] WHERE [GPardakhtID] = @GPardakhtID) 
BEGIN 
	INSERT INTO [tblPardakht] ([GPardakhtID], [RegDate], [PardakhtNo], [PardakhtDate], [TotPrice], [CashPrice], [GCashID], [Description], [PardakhtKind],
		[GBankID], [BankPrice], [PeygiriNo], [FinancialYear], [GCurrencyTypeIDNaghd], [CurrencyPriceNaghd], [CurrencyRateNaghd], [GCurrencyTypeIDBank],
		[CurrencyPriceBank], [CurrencyRateBank], [AtfNo], [GCompanyID], [OtherGAccID], [OtherGTafzilID], [OtherGTafzilID5], [OtherGTafzilID6], 
        [GCurrencyTypeIDOther], [CurrencyRateOther], [IsRequest], [GBranchId], [CreatedBy], [CreatedDate], [GSaleReturnFactorMasterID]) VALUES ( 
        @GPardakhtID, @RegDate, @PardakhtNo, @PardakhtDate, @TotPrice, @CashPrice, @GCashID, @Description, @PardakhtKind, @GBankID, @BankPrice, @PeygiriNo, @FinancialYear, 
        @GCurrencyTypeIDNaghd, @CurrencyPriceNaghd, @CurrencyRateNaghd, @GCurrencyTypeIDBank, @CurrencyPriceBank, @CurrencyRateBank, @AtfNo, @GCompanyID, @OtherGAccID, 
        @OtherGTafzilID, @OtherGTafzilID5, @OtherGTafzilID6, @GCurrencyTypeIDOther, @CurrencyRateOther, @IsRequest, @GBranchId, @CreatedBy, @CreatedDate, @GSaleReturnFactorMasterID)
END
--ELSE
--BEGIN 
--	UPDATE [tblPardakht] SET
--  	[RegDate] = @RegDate, [PardakhtNo] = @PardakhtNo, [PardakhtDate] = @PardakhtDate, [TotPrice] = @TotPrice, [CashPrice] = @CashPrice, [GCashID] = @GCashID,
--  	[Description] = @Description, [PardakhtKind] = @PardakhtKind, [GBankID] = @GBankID, [BankPrice] = @BankPrice, [PeygiriNo] = @PeygiriNo,
--  	[FinancialYear] = @FinancialYear, [GCurrencyTypeIDNaghd] = @GCurrencyTypeIDNaghd, [CurrencyPriceNaghd] = @CurrencyPriceNaghd,
--  	[CurrencyRateNaghd] = @CurrencyRateNaghd, [GCurrencyTypeIDBank] = @GCurrencyTypeIDBank, [CurrencyPriceBank] = @CurrencyPriceBank,
--  	[CurrencyRateBank] = @CurrencyRateBank, [AtfNo] = @AtfNo, [OtherGAccID] = @OtherGAccID, [OtherGTafzilID] = @OtherGTafzilID, [GBranchId] = @GBranchId,
--  	[OtherGTafzilID5] = @OtherGTafzilID5, [OtherGTafzilID6] = @OtherGTafzilID6, [SentStatusCode] = NULL, [GCompanyID] = @GCompanyID, [IsRequest] = @IsRequest
--  WHERE [GPardakhtID] = @GPardakhtID
--END";
            // This connection belongs to this method alone and takes no part in any transaction
            // the caller may hold elsewhere.
            SqlConnection DestConn = new SqlConnection(DestinationSqlConnectionString);
            SqlCommand DestComm = DestConn.CreateCommand();
            DestComm.CommandText = sql;
            // The connection is opened before the parameters are added, which works because
            // parameters are only sent when ExecuteNonQuery runs.
            DestConn.Open();

            DestComm.Parameters.AddWithValue("@GPardakhtID", Pardakht.GPardakhtID);
            DestComm.Parameters.AddWithValue("@RegDate", Pardakht.RegDate);
            DestComm.Parameters.AddWithValue("@PardakhtNo", Pardakht.PardakhtNo);
            DestComm.Parameters.AddWithValue("@PardakhtDate", Pardakht.PardakhtDate);
            DestComm.Parameters.AddWithValue("@TotPrice", Pardakht.TotPrice);
            DestComm.Parameters.AddWithValue("@CashPrice", Pardakht.CashPrice);
            DestComm.Parameters.AddWithValue("@GBranchId", Pardakht.GBranchId);
            DestComm.Parameters.AddWithValue("@GCashID", Pardakht.GCashID);
            DestComm.Parameters.AddWithValue("@Description", Pardakht.Description);
            DestComm.Parameters.AddWithValue("@PardakhtKind", Pardakht.PardakhtKind);
            DestComm.Parameters.AddWithValue("@GBankID", Pardakht.GBankID);
            DestComm.Parameters.AddWithValue("@BankPrice", Pardakht.BankPrice);
            DestComm.Parameters.AddWithValue("@PeygiriNo", Pardakht.PeygiriNo);
            DestComm.Parameters.AddWithValue("@FinancialYear", Pardakht.FinancialYear);
            DestComm.Parameters.AddWithValue("@GCurrencyTypeIDNaghd", Pardakht.GCurrencyTypeIDNaghd);
            DestComm.Parameters.AddWithValue("@CurrencyPriceNaghd", Pardakht.CurrencyPriceNaghd);
            DestComm.Parameters.AddWithValue("@CurrencyRateNaghd", Pardakht.CurrencyRateNaghd);
            DestComm.Parameters.AddWithValue("@GCurrencyTypeIDBank", Pardakht.GCurrencyTypeIDBank);
            DestComm.Parameters.AddWithValue("@CurrencyPriceBank", Pardakht.CurrencyPriceBank);
            DestComm.Parameters.AddWithValue("@CurrencyRateBank", Pardakht.CurrencyRateBank);
            DestComm.Parameters.AddWithValue("@AtfNo", Pardakht.AtfNo);
            DestComm.Parameters.AddWithValue("@OtherGAccID", Pardakht.OtherGAccID);
            DestComm.Parameters.AddWithValue("@OtherGTafzilID", Pardakht.OtherGTafzilID);
            DestComm.Parameters.AddWithValue("@OtherGTafzilID5", Pardakht.OtherGTafzilID5);
            DestComm.Parameters.AddWithValue("@OtherGTafzilID6", Pardakht.OtherGTafzilID6);
            DestComm.Parameters.AddWithValue("@GCompanyID", Pardakht.GCompanyID);
            DestComm.Parameters.AddWithValue("@GCurrencyTypeIDOther", Pardakht.GCurrencyTypeIDOther);
            DestComm.Parameters.AddWithValue("@CurrencyRateOther", Pardakht.CurrencyRateOther);
            DestComm.Parameters.AddWithValue("@IsRequest", Pardakht.IsRequest);
            DestComm.Parameters.AddWithValue("@CreatedBy", Pardakht.CreatedBy);
            DestComm.Parameters.AddWithValue("@CreatedDate", Pardakht.CreatedDate);
            DestComm.Parameters.AddWithValue("@GSaleReturnFactorMasterID", Pardakht.GSaleReturnFactorMasterID);
            // The result, 1 for an inserted row or 0 when the guard skips it, is discarded, so the
            // caller can't tell which happened.
            DestComm.ExecuteNonQuery();
            DestConn.Close();
        }

        /// <summary>
        /// Returns true when all the listed payments share one PardakhtReqStatusCode, and false
        /// when they hold two or more different codes.
        /// </summary>
        public static Boolean CheckAllReqStatus(string LstParId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // GROUP BY gives one row per distinct status code among the matching payments, and
            // NULL forms its own group. For example, three IDs with codes 1, 1 and 2 give two
            // groups; codes 1, 1 and NULL also give two.
            sqlcom.CommandText =
                @"SELECT COUNT(*) AS Cnt, PardakhtReqStatusCode 
FROM tblPardakht WHERE GPardakhtID IN (" + AddPardakhtIdParameters(sqlcom, LstParId) + @")
GROUP BY PardakhtReqStatusCode ";

            // execute sql
            IDataReader iDataReader = sqlcom.ExecuteReader();
            // Only the groups are counted; the Cnt column and the code values are never read.
            int Count = 0;
            while (iDataReader.Read())
                Count += 1;
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            // With no valid IDs the query runs as IN (NULL), returns no groups, and Count stays 0,
            // so an empty or invalid list gives true.
            if (Count > 1)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Sets the same PardakhtReqStatusCode on every payment in the comma-separated ID list,
        /// through the shared IN-clause helper.
        /// </summary>
        public static void UpdateReqStatus(string LstParId, int PardakhtReqStatusCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The helper adds the @ParIdN parameters while the command text is being built, so
            // they and @PardakhtReqStatusCode all sit on sqlcom before it runs; invalid IDs are
            // dropped, and an empty list updates nothing.
            sqlcom.CommandText =
                @"UPDATE tblPardakht SET PardakhtReqStatusCode = @PardakhtReqStatusCode
WHERE GPardakhtID IN (" + AddPardakhtIdParameters(sqlcom, LstParId) + @")";
            // The status parameter name doesn't start with @ParId, so it can't clash with the
            // names made by AddPardakhtIdParameters.
            sqlcom.Parameters.AddWithValue("@PardakhtReqStatusCode", PardakhtReqStatusCode);

            sqlcom.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
        }

        /// <summary>
        /// Builds the print data for the listed payment requests as a DataSet whose column names
        /// are Persian captions, ready for display or reporting without further mapping.
        /// </summary>
        public static DataSet SelectRequestPrint(string LstParId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcom = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The inner UNION ALL gives one row for each check linked to a request through
            // tblCheckDetail.GOperID, with the cash, bank and total amounts set to 0, and one
            // summary row per request carrying those amounts with the check fields zeroed or
            // empty. A request with two checks thus yields three rows. The ID filter is applied to
            // the union as a whole, so both halves are limited to the same IDs.
            sqlcom.CommandText =
                @"SELECT * FROM
(	SELECT Vrp.RegDate AS [تاریخ ثبت], Vrp.PardakhtNo AS [شماره درخواست], Vrp.AtfNo AS عطف, Vrp.PardakhtDate AS [تاریخ درخواست], Vrp.Description AS [شرح درخواست], Vrp.AccCode AS [کد حساب], Vrp.AccName AS [نام حساب], 
		   Vrp.SubDetailCode AS [کد تفصیل], Vrp.SubDetailName AS [نام تفصیل], Vrp.SubDetailCode5 AS [کد سطح 5], Vrp.SubDetailName5 AS [نام سطح 5], Vrp.SubDetailCode6 AS [کد سطح 6], Vrp.SubDetailName6 AS [نام سطح 6], 
		   0 AS [مبلغ نقد], 0 AS [مبلغ حواله], Chd.CheckSerial AS [سریال چک], Acn.AccountNo AS [شماره حساب], Acn.AccountName AS [نام حساب بانکی], Chd.CheckDate AS [تاریخ چک], Chd.CheckFor AS [در وجه], 
		   Chd.CheckSubject AS [چک بابت], Chd.CheckPrice AS [مبلغ چک], 0 AS [جمع مبلغ درخواست], Vrp.GPardakhtID
	FROM   dbo.View_RequestPardakht AS Vrp INNER JOIN dbo.tblCheckDetail AS Chd ON Chd.GOperID = Vrp.GPardakhtID INNER JOIN
		   dbo.tblAccountNo AS Acn ON Acn.GAccountId = Chd.GAccountId
	UNION ALL
	SELECT Vrp.RegDate AS [تاریخ ثبت], Vrp.PardakhtNo AS [شماره درخواست], Vrp.AtfNo AS عطف, Vrp.PardakhtDate AS [تاریخ درخواست], Vrp.Description AS [شرح درخواست], Vrp.AccCode AS [کد حساب], Vrp.AccName AS [نام حساب], 
		   Vrp.SubDetailCode AS [کد تفصیل], Vrp.SubDetailName AS [نام تفصیل], Vrp.SubDetailCode5 AS [کد سطح 5], Vrp.SubDetailName5 AS [نام سطح 5], Vrp.SubDetailCode6 AS [کد سطح 6], Vrp.SubDetailName6 AS [نام سطح 6], 
		   Vrp.CashPrice AS [مبلغ نقد], Vrp.BankPrice AS [مبلغ حواله], 0 AS [سریال چک], N'' AS [شماره حساب], N'' AS [نام حساب بانکی], N'' AS [تاریخ چک], N'' AS [در وجه], 
		   N'' AS [چک بابت], 0 AS [مبلغ چک], Vrp.TotPrice AS [جمع مبلغ درخواست], Vrp.GPardakhtID
	FROM   dbo.View_RequestPardakht AS Vrp) AS ParReq
WHERE GPardakhtID IN (" + AddPardakhtIdParameters(sqlcom, LstParId) + ")";

            // ExecuteDataset reads the whole result into memory before the connection is handed
            // back, so the returned DataSet stays usable once the connection is closed.
            DataSet tblRes = DorsanexConnectionManager.ExecuteDataset(sqlcom);
            DorsanexConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return tblRes;
        }

        #endregion
    }
}
