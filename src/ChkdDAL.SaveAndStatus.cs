/*
 * Reads and writes cheque rows in tblChkd and priority values in tblTransChkd through plain
 * ADO.NET commands. Each method builds its command with DorsanexConnectionManager.ConfigureCommand
 * from the same optional connection, transaction and database name. It runs its SQL and then
 * passes the command's connection and the transaction to CloseConnection. InsertorUpdate writes
 * one cheque through a stored procedure and returns its id. UpdateStatus and UpdateSarDate run one
 * UPDATE per model in a list. SelectReport runs a temp-table batch and maps every result row to a
 * ChkdModel.
 */
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using JalnovoAccModel;
using DORSANEX.CommonLibrary;
using System;

namespace CaldaNia
{
    public sealed partial class ChkdDAL
    {
        /// <summary>
        /// Reports whether at least one cheque has the given status and a SarDate inside the
        /// inclusive range fromDate to toDate, with both ends passed as strings.
        /// </summary>
        public static bool ExistChkd(string fromDate, string toDate, int status,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // SELECT TOP 1 1 yields one row holding 1 when a match exists and no rows otherwise.
            // Trimming and ISNULL make a stored NULL or padded status compare as its bare text.
            cmd.CommandText = @"SELECT TOP 1 1 FROM tblChkd WHERE LTRIM(RTRIM(ISNULL(CheckStatus, ''))) = @CheckStatus AND SarDate BETWEEN @FromDate AND @ToDate";

            cmd.Parameters.AddWithValue("@FromDate", fromDate);
            cmd.Parameters.AddWithValue("@ToDate", toDate);
            cmd.Parameters.AddWithValue("@CheckStatus", status);

            // ExecuteScalar returns null when the query yields no rows, so the null check is what
            // turns "no matching cheque" into false rather than an exception.
            object value = cmd.ExecuteScalar();
            bool exist = false;
            if (value != null && value.ToString() == "1")
                exist = true;

            // The connection is handed back only after the scalar has been read, so the result no
            // longer depends on it.
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return exist;
        }
        /// <summary>
        /// Sends one cheque to stp_tblChkdInsert and returns the id it was saved under. When the
        /// caller passes an empty Guid a fresh one is generated here, so the caller must use the
        /// returned value to refer to a new row.
        /// </summary>
        public static Guid InsertorUpdate(Guid GChkdID , string checkNo, string sarDate, decimal checkPrice, string checkFor, string checkSubject, string daryaftDate, Guid GoperID,
           byte operKind, string checkStatus, string hesabNo, string branchName, Guid GcashID, Guid GparID, Guid GdarJarID, string BackNumber, string DarJarDate, Guid GAccountId,
           string VosolDate, Guid GSubDetailId_Dar, Guid GSubDetailId_Par, string OwnerNationalId, string OwnerChkdType, string ChkdBabat, string OwnerMantaghe, Guid gCompanyID,
           byte DaryaftTypeCode = 1, Guid GSubDetailId5_Dar = new Guid(), Guid GSubDetailId6_Dar = new Guid(), bool IsRegSayad = false, string SayadDate = "", string SayadPeygiriNo = "", string SayadDesc = "",
           SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            /// Adding Stored Procedure
            cmd.CommandText = "stp_tblChkdInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            // new Guid() is the all-zero Guid, the marker for "no id yet"; any other value is sent
            // unchanged to the procedure.
            if (GChkdID == new Guid()) GChkdID = Guid.NewGuid();
            cmd.Parameters.AddWithValue("@GChkdID", GChkdID);
            cmd.Parameters.AddWithValue("@CheckNo", checkNo);
            // SqlClient does not send a parameter whose value is a null reference, and the
            // procedure would then report it as not supplied. Null strings are therefore turned
            // into "" before they are added.
            cmd.Parameters.AddWithValue("@SarDate", sarDate == null ? "" : sarDate);
            cmd.Parameters.AddWithValue("@CheckPrice", checkPrice);
            cmd.Parameters.AddWithValue("@CheckFor", checkFor == null ? "" : checkFor);
            cmd.Parameters.AddWithValue("@CheckSubject", checkSubject == null ? "" : checkSubject);
            cmd.Parameters.AddWithValue("@DaryaftDate", daryaftDate == null ? "" : daryaftDate);
            // CashDate and LockDate take the same value as DaryaftDate, so all three start equal
            // for every cheque written here.
            cmd.Parameters.AddWithValue("@CashDate", daryaftDate == null ? "" : daryaftDate);
            cmd.Parameters.AddWithValue("@LockDate", daryaftDate == null ? "" : daryaftDate);
            cmd.Parameters.AddWithValue("@GOperID", GoperID);
            cmd.Parameters.AddWithValue("@OperKind", operKind);
            cmd.Parameters.AddWithValue("@CheckStatus", checkStatus == null ? "" : checkStatus);
            cmd.Parameters.AddWithValue("@HesabNo", hesabNo == null ? "" : hesabNo);
            cmd.Parameters.AddWithValue("@BranchName", (branchName == null ? "" : branchName));
            cmd.Parameters.AddWithValue("@GCashID", GcashID);
            cmd.Parameters.AddWithValue("@GParID", GparID);
            cmd.Parameters.AddWithValue("@GDarJarID", GdarJarID);
            cmd.Parameters.AddWithValue("@DarJarDate", (DarJarDate == null ? "" : DarJarDate));
            cmd.Parameters.AddWithValue("@BackNumber", (BackNumber == null ? "" : BackNumber));
            cmd.Parameters.AddWithValue("@GAccountID", GAccountId);
            cmd.Parameters.AddWithValue("@VosolDate", VosolDate == null ? "" : VosolDate);
            cmd.Parameters.AddWithValue("@GSubDetailId_Dar", GSubDetailId_Dar);
            cmd.Parameters.AddWithValue("@GSubDetailId5_Dar", GSubDetailId5_Dar);
            cmd.Parameters.AddWithValue("@GSubDetailId6_Dar", GSubDetailId6_Dar);
            cmd.Parameters.AddWithValue("@GSubDetailId_Par", GSubDetailId_Par);
            cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            // DaryaftTypeCode defaults to 1. The Guid defaults for the two extra Dar sub-details
            // are the all-zero Guid, and they are sent as that value, not as NULL.
            cmd.Parameters.AddWithValue("@DaryaftTypeCode", DaryaftTypeCode);
            cmd.Parameters.AddWithValue("@OwnerNationalId", OwnerNationalId == null ? "" : OwnerNationalId);
            cmd.Parameters.AddWithValue("@OwnerChkdType", OwnerChkdType == null ? "" : OwnerChkdType);
            cmd.Parameters.AddWithValue("@ChkdBabat", ChkdBabat == null ? "" : ChkdBabat);
            cmd.Parameters.AddWithValue("@OwnerMantaghe", OwnerMantaghe == null ? "" : OwnerMantaghe);
            cmd.Parameters.AddWithValue("@IsRegSayad", IsRegSayad);
            // The Sayad strings default to "" and, unlike the fields above, are passed through
            // without a null check.
            cmd.Parameters.AddWithValue("@SayadDate", SayadDate);
            cmd.Parameters.AddWithValue("@SayadDesc", SayadDesc);
            cmd.Parameters.AddWithValue("@SayadPeygiriNo", SayadPeygiriNo);

            // The result of the procedure is not read. The returned id is the one chosen before
            // the call, either the caller's or the one generated above.
            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return GChkdID;
        }

        /// <summary>
        /// Deletes every tblChkd row that belongs to one operation id. Zero matching rows is not an
        /// error, and nothing reports how many rows went.
        /// </summary>
        public static void DeleteByOperID(Guid GOperID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "DELETE tblchkd WHERE GOperID = @GOperID";
            cmd.Parameters.AddWithValue("@GOperID", GOperID);

            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Writes the status, the status dates, GDarJarID and GAccountId of each model back to its
        /// row by GChkdID. Every model gets its own UPDATE on the same command. An empty list runs
        /// nothing and only hands back the connection.
        /// </summary>
        public static void UpdateStatus(List<ChkdModel> LstChkd, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Every listed column is overwritten from the model, so a caller must send complete
            // values. A date the model leaves empty replaces the stored date.
            string Sql = @"UPDATE tblChkd SET CheckStatus = @CheckStatus, NaghdDate = @NaghdDate, VakhastFromBankDate = @VakhastFromBankDate, VosolDate = @VosolDate,
                                VakhastFromCustomerDate = @VakhastFromCustomerDate, ReturnToCustomerDate = @ReturnToCustomerDate, DarjarDate = @DarjarDate, 
                                GDarJarID = @GDarJarID, GAccountId = @GAccountId, ReturnFromCustomerDate = @ReturnFromCustomerDate
                                WHERE GChkdId = @GChkdId";

            cmd.CommandText = Sql;

            // Rows are updated one by one. Without a transaction from the caller, a failure
            // partway leaves the earlier rows already changed.
            foreach (var item in LstChkd)
            {
                cmd.Parameters.AddWithValue("@CheckStatus", item.CheckStatus);
                cmd.Parameters.AddWithValue("@VosolDate", item.VosolDate);
                cmd.Parameters.AddWithValue("@DarJarDate", item.DarJarDate);
                cmd.Parameters.AddWithValue("@NaghdDate", item.NaghdDate);
                cmd.Parameters.AddWithValue("@VakhastFromBankDate", item.VakhastFromBankDate);
                cmd.Parameters.AddWithValue("@VakhastFromCustomerDate", item.VakhastFromCustomerDate);
                cmd.Parameters.AddWithValue("@ReturnToCustomerDate", item.ReturnToCustomerDate);
                cmd.Parameters.AddWithValue("@ReturnFromCustomerDate", item.ReturnFromCustomerDate);
                cmd.Parameters.AddWithValue("@GChkdId", item.GChkdID);
                cmd.Parameters.AddWithValue("@GDarJarID", item.GDarJarID);
                cmd.Parameters.AddWithValue("@GAccountId", item.GAccountId);
                cmd.ExecuteNonQuery();

                // AddWithValue appends to the collection. Clearing after each execution stops the
                // next model from adding a second parameter with the same name, which would make
                // the next execution fail.
                cmd.Parameters.Clear();
            }

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Replaces only SarDate for each model, matched by GChkdID, using the same
        /// one-statement-per-item loop and parameter clearing as UpdateStatus.
        /// </summary>
        public static void UpdateSarDate(List<ChkdModel> LstChkd, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "UPDATE tblChkd SET SarDate = @SarDate WHERE GChkdId = @GChkdId";

            foreach (var item in LstChkd)
            {
                cmd.Parameters.AddWithValue("@SarDate", item.SarDate);
                cmd.Parameters.AddWithValue("@GChkdId", item.GChkdID);
                cmd.ExecuteNonQuery();

                cmd.Parameters.Clear();
            }

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Sets StPriority on tblTransChkd rows from their OperKind in one batch of three UPDATEs.
        /// For example, a row with OperKind 125 gets 5 and one with 127 gets 7, while 119 and 120
        /// both get 3. Rows with any other OperKind keep their current value.
        /// </summary>
        public static void UpdatePriority(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = @"UPDATE dbo.tblTransChkd SET [StPriority] = 3 WHERE OperKind IN (119, 120)
UPDATE dbo.tblTransChkd SET [StPriority] = 5 WHERE OperKind IN (125, 128)
UPDATE dbo.tblTransChkd SET [StPriority] = 7 WHERE OperKind IN (121, 127, 122)";
            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        /// <summary>
        /// Returns the cheques for a report, each carrying its status as of ChequeStatusDate, its
        /// stored final status, and its cash, account and party details. Passing an empty
        /// GSubDetailId lists the cheques of all parties, not those of a single one.
        /// </summary>
        public static List<ChkdModel> SelectReport(string ChequeStatusDate, string FromDate, string ToDate, string FromDaryaftDate, string ToDaryaftDate,
            Guid GuCode, string StatusCodes, Guid GSubDetailId, bool ShowTazmin, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The batch reads and finally drops #Sdtl but never creates it, so the SdtlCond prefix
            // has to create it first. StatusCodes is pasted after the derived table alias Cdhkd,
            // so it must be empty or SQL that is valid there, before ORDER BY. The INNER JOINs to
            // Cash and to #Sdtl on Cash.GDarTafzilID drop any cheque whose cash box has no
            // matching #Sdtl row. OUTER APPLY takes the newest tblTransChkd row dated on or before
            // @ChequeStatusDate, ordered by RowId, and CASE maps its OperKind to a code. For
            // example, 121 gives '2', and 99 gives '1' when that row has a bank. A cheque with no
            // such row gets ''. Type-3 cheques appear only when ShowTazmin is true. A cheque whose
            // receive date is NULL or empty passes the receive-date range.
            cmd.CommandText = AHelper.SdtlCond + @"SELECT * INTO #Chkd FROM tblChkd WHERE GSubDetailId_Dar = @GSubDetailId OR @GSubDetailId IS NULL
SELECT EconomNo, NationalID, GSubDetailID INTO #CUST FROM tblCustomer
SELECT * FROM (
    SELECT  Dryft.DaryaftNo, Dryft.GSanadID, Chd.ChkdID, Chd.GChkdID, Chd.CheckNo, Chd.DaryaftTypeCode, Chd.SarDate, Chd.CheckPrice, Chd.CheckFor, Chd.CheckSubject, Chd.HesabNo,
        ISNULL(Dryft.DaryaftDate, Chd.DaryaftDate) AS DaryaftDate, CASE Chd.OperKind WHEN 99 THEN N'اول دوره' ELSE N'دریافت وجه' END AS DaryaftType,  
        Chd.BranchName, Chd.GCashID, Chd.GParID, Chd.GDarJarID, Chd.DarJarDate, Chd.BackNumber, dbo.Cash.GAccID, dbo.Cash.GTafzilID, dbo.Cash.GTafzilID5, 
	    dbo.Cash.GTafzilID6, dbo.Cash.GAccDarID, dbo.Cash.GDarTafzilID, dbo.Cash.GDarTafzilID6, dbo.Cash.GDarTafzilID5, dbo.Cash.CashName, Chd.VosolDate, 
	    dbo.tblAccountNo.AccountNo, dbo.tblAccountNo.AccountName, dbo.tblAccountNo.GAccID AS GAccountNoAccId, dbo.tblAccountNo.GBankID, dbo.tblAccountNo.GDarjID, 
	    dbo.tblAccountNo.GAccSubDetailID4, dbo.tblAccountNo.GAccSubDetailID5, dbo.tblAccountNo.GAccSubDetailID6, dbo.tblAccountNo.GBankSubDetailID4, PardakhtDate,
	    dbo.tblAccountNo.GBankSubDetailID5, dbo.tblAccountNo.GBankSubDetailID6, dbo.tblAccountNo.GDarjSubDetailID4, dbo.tblAccountNo.GDarjSubDetailID5, 
	    Chd.GAccountId, dbo.tblAccountNo.GDarjSubDetailID6, dbo.tblAccountNo.BankTypeId, Chd.NaghdDate, Chd.VakhastFromBankDate, Chd.VakhastFromCustomerDate, 
	    Chd.ReturnFromCustomerDate, Chd.ReturnToCustomerDate, Chd.GSubDetailId_Dar, Chd.GSubDetailId_Par, SdtlDar.SubDetailCode AS SubDetailCode_Dar, 
	    SdtlDar.SubDetailName AS SubDetailName_Dar, SdtlPar.SubDetailCode AS SubDetailCode_Par, SdtlPar.SubDetailName AS SubDetailName_Par, dbo.Cash.GAccVakhId, 
	    ReturnToCustomerTasvie, dbo.Cash.GVakhTafzilId, Cash.GVakhTafzilId5, Cash.GVakhTafzilId6, Chd.GOperID, Chd.OperKind, dbo.GetBranchesNameByCustomer(GSubDetailId_Dar) AS BranchesName,
	    CASE ISNULL(ChdSts.LastStatusInDateCode, 0) WHEN 119 THEN '0' WHEN 120 THEN '1' WHEN 121 THEN '2' WHEN 122 THEN '3' WHEN 125 THEN '6' WHEN 126 THEN '5' 
	    WHEN 127 THEN '4' WHEN 99 THEN (CASE WHEN ChdSts.GBankId IS NOT NULL THEN '1' WHEN ChdSts.GSubDetailId_Par IS NOT NULL THEN '0' ELSE '' END) ELSE '' END AS ChkdStatusCode, 
		ISNULL(Chd.CheckStatus, '') AS EndStatusCode, IsRegSayad, SayadDate, SayadPeygiriNo, SayadDesc, OwnerChkdType, OwnerMantaghe, OwnerNationalId, ChkdBabat, Cust.EconomNo, Cust.NationalID
    FROM #Chkd AS Chd INNER JOIN dbo.Cash ON Chd.GCashID = dbo.Cash.GCashID INNER JOIN 
	    #Sdtl AS Sdtl ON Cash.GDarTafzilID = Sdtl.GSubDetailID LEFT OUTER JOIN
        #Sdtl AS SdtlDar ON Chd.GSubDetailId_Dar = SdtlDar.GSubDetailID LEFT OUTER JOIN
        #CUST AS Cust ON Chd.GSubDetailId_Dar = Cust.GSubDetailID LEFT OUTER JOIN
	    #Sdtl AS SdtlPar ON SdtlPar.GSubDetailID = Chd.GSubDetailId_Par LEFT OUTER JOIN
	    tblPardakht AS Pard ON Chd.GParID = Pard.GPardakhtID LEFT OUTER JOIN
        dbo.tblDaryaft AS Dryft ON Chd.GOperID = Dryft.GDaryaftID LEFT OUTER JOIN
        dbo.tblAccountNo ON Chd.GAccountId = dbo.tblAccountNo.GAccountId OUTER APPLY
        (SELECT TOP 1 TrnsChd.GTransID AS GTransID, TrnsChd.OperKind AS LastStatusInDateCode, GBankId, GSubDetailId_Par
		    FROM dbo.tblTransChkd AS TrnsChd 
		    WHERE Chd.GChkdID = TrnsChd.GChkdID AND TrnsChd.TransDate <= @ChequeStatusDate
		    ORDER BY [RowId] DESC, [TransDate] DESC, TransID DESC) AS ChdSts 
    WHERE (DaryaftTypeCode <> 3 OR @ShowTazmin = 1)
		AND Chd.SarDate BETWEEN @FromDate AND @ToDate 
        AND (ISNULL(Dryft.DaryaftDate, Chd.DaryaftDate) BETWEEN @FromDaryaftDate AND @ToDaryaftDate OR ISNULL(Dryft.DaryaftDate, Chd.DaryaftDate) IS NULL 
			    OR ISNULL(Dryft.DaryaftDate, Chd.DaryaftDate) = '')) AS Cdhkd " + StatusCodes + @"
ORDER BY SarDate

DROP TABLE #Chkd
DROP TABLE #Sdtl";

            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            cmd.Parameters.AddWithValue("@ChequeStatusDate", ChequeStatusDate);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@FromDaryaftDate", FromDaryaftDate);
            cmd.Parameters.AddWithValue("@ToDaryaftDate", ToDaryaftDate);
            cmd.Parameters.AddWithValue("@ShowTazmin", ShowTazmin);

            // The all-zero Guid is sent as DBNull, which makes "@GSubDetailId IS NULL" true and
            // copies every cheque into #Chkd.
            if (GSubDetailId == new Guid()) cmd.Parameters.AddWithValue("@GSubDetailId", DBNull.Value);
            else cmd.Parameters.AddWithValue("@GSubDetailId", GSubDetailId);

            IDataReader Dr = cmd.ExecuteReader();
            List<ChkdModel> LstChkd = new List<ChkdModel>();

            // DBNull.ToString() returns "", so each test for an empty string, like each DBNull
            // test, skips a column that holds NULL.
            while (Dr.Read())
            {
                ChkdModel Chkd = new ChkdModel();
                Chkd.ChkdID = int.Parse(Dr["ChkdID"].ToString());
                Chkd.GChkdID = new Guid(Dr["GChkdID"].ToString());
                Chkd.CheckNo = Dr["CheckNo"].ToString();
                Chkd.DaryaftType = Dr["DaryaftType"].ToString();
                Chkd.BranchesName = Dr["BranchesName"].ToString();
                Chkd.SarDate = Dr["SarDate"].ToString();
                Chkd.PardakhtDate = Dr["PardakhtDate"].ToString();
                // CheckPrice and the bool and Guid fields are parsed only when present, so a NULL
                // column leaves the model's default value.
                if (Dr["CheckPrice"].ToString() != string.Empty) Chkd.CheckPrice = decimal.Parse(Dr["CheckPrice"].ToString());
                if (Dr["ReturnToCustomerTasvie"].ToString() != string.Empty) Chkd.ReturnToCustomerTasvie = bool.Parse(Dr["ReturnToCustomerTasvie"].ToString());

                if (Dr["IsRegSayad"].ToString() != string.Empty) Chkd.IsRegSayad = bool.Parse(Dr["IsRegSayad"].ToString());
                Chkd.SayadDate = Dr["SayadDate"].ToString();
                Chkd.SayadDesc = Dr["SayadDesc"].ToString();
                Chkd.SayadPeygiriNo = Dr["SayadPeygiriNo"].ToString();

                Chkd.CheckFor = Dr["CheckFor"].ToString();
                Chkd.CheckSubject = Dr["CheckSubject"].ToString();
                Chkd.DaryaftDate = Dr["DaryaftDate"].ToString();
                if (Dr["GOperID"].ToString() != string.Empty) Chkd.GOperID = new Guid(Dr["GOperID"].ToString());
                if (Dr["GSanadId"].ToString() != string.Empty) Chkd.GSanadId = new Guid(Dr["GSanadId"].ToString());
                Chkd.DaryaftNo = Dr["DaryaftNo"].ToString();

                if (Dr["OperKind"].ToString() != string.Empty) Chkd.OperKind = byte.Parse(Dr["OperKind"].ToString());
                // DaryaftTypeCode starts at 1, so a NULL column reads as type 1, the same default
                // InsertorUpdate writes.
                Chkd.DaryaftTypeCode = 1;
                if (Dr["DaryaftTypeCode"].ToString() != string.Empty) Chkd.DaryaftTypeCode = byte.Parse(Dr["DaryaftTypeCode"].ToString());
                // EndStatusCode holds the stored current status, while CheckStatus receives the
                // as-of-date code from the CASE expression. The model field named CheckStatus
                // therefore means something different here than in UpdateStatus.
                Chkd.EndStatusCode = Dr["EndStatusCode"].ToString();
                Chkd.CheckStatus = Dr["ChkdStatusCode"].ToString();
                Chkd.HesabNo = Dr["HesabNo"].ToString();
                Chkd.BackNumber = Dr["BackNumber"].ToString();
                Chkd.BranchName = Dr["BranchName"].ToString();
                Chkd.DarJarDate = Dr["DarJarDate"].ToString();
                Chkd.VosolDate = Dr["VosolDate"].ToString();
                Chkd.NaghdDate = Dr["NaghdDate"].ToString();
                Chkd.VakhastFromBankDate = Dr["VakhastFromBankDate"].ToString();
                Chkd.VakhastFromCustomerDate = Dr["VakhastFromCustomerDate"].ToString();
                Chkd.ReturnToCustomerDate = Dr["ReturnToCustomerDate"].ToString();
                Chkd.ReturnFromCustomerDate = Dr["ReturnFromCustomerDate"].ToString();

                if (Dr["GSubDetailId_Dar"] != DBNull.Value) Chkd.GSubDetailId_Dar = new Guid(Dr["GSubDetailId_Dar"].ToString());
                Chkd.SubDetailCode_Dar = Dr["SubDetailCode_Dar"].ToString();
                Chkd.SubDetailName_Dar = Dr["SubDetailName_Dar"].ToString();
                // EconomNo and NationalID come from the LEFT JOIN to #CUST, so they are "" when
                // the Dar party is not a customer.
                Chkd.EconomNo_Dar = Dr["EconomNo"].ToString();
                Chkd.NationalID_Dar = Dr["NationalID"].ToString();

                if (Dr["GSubDetailId_Par"] != DBNull.Value) Chkd.GSubDetailId_Par = new Guid(Dr["GSubDetailId_Par"].ToString());
                Chkd.SubDetailCode_Par = Dr["SubDetailCode_Par"].ToString();
                Chkd.SubDetailName_Par = Dr["SubDetailName_Par"].ToString();

                // The Cash sub-object is filled only when the cheque has a cash id. Each
                // accounting Guid inside it is copied only when its column is not NULL.
                if (Dr["GCashID"].ToString() != string.Empty)
                {
                    Chkd.GCashID = new Guid(Dr["GCashID"].ToString());
                    if (Dr["GAccDarID"] != DBNull.Value) Chkd.Cash.GAccDarID = new Guid(Dr["GAccDarID"].ToString());
                    if (Dr["GAccID"] != DBNull.Value) Chkd.Cash.GAccID = new Guid(Dr["GAccID"].ToString());
                    Chkd.Cash.GCashID = new Guid(Dr["GCashID"].ToString());
                    Chkd.Cash.CashName = Dr["CashName"].ToString();
                    Chkd.CashName = Dr["CashName"].ToString();

                    if (Dr["GDarTafzilID"] != DBNull.Value) Chkd.Cash.GDarTafzilID = new Guid(Dr["GDarTafzilID"].ToString());
                    if (Dr["GDarTafzilID5"] != DBNull.Value) Chkd.Cash.GDarTafzilID5 = new Guid(Dr["GDarTafzilID5"].ToString());
                    if (Dr["GDarTafzilID6"] != DBNull.Value) Chkd.Cash.GDarTafzilID6 = new Guid(Dr["GDarTafzilID6"].ToString());

                    if (Dr["GTafzilID"] != DBNull.Value) Chkd.Cash.GTafzilID = new Guid(Dr["GTafzilID"].ToString());
                    if (Dr["GTafzilID5"] != DBNull.Value) Chkd.Cash.GTafzilID5 = new Guid(Dr["GTafzilID5"].ToString());
                    if (Dr["GTafzilID6"] != DBNull.Value) Chkd.Cash.GTafzilID6 = new Guid(Dr["GTafzilID6"].ToString());

                    if (Dr["GAccVakhId"] != DBNull.Value) Chkd.Cash.GAccVakhId = new Guid(Dr["GAccVakhId"].ToString());
                    if (Dr["GVakhTafzilId"] != DBNull.Value) Chkd.Cash.GVakhTafzilId = new Guid(Dr["GVakhTafzilId"].ToString());
                    if (Dr["GVakhTafzilId6"] != DBNull.Value) Chkd.Cash.GVakhTafzilId6 = new Guid(Dr["GVakhTafzilId6"].ToString());
                }

                if (Dr["GParID"].ToString() != string.Empty) Chkd.GParID = new Guid(Dr["GParID"].ToString());
                if (Dr["GDarJarID"].ToString() != string.Empty) Chkd.GDarJarID = new Guid(Dr["GDarJarID"].ToString());

                // The AccountNo sub-object and AccountName are filled only when the cheque points
                // at an account. The LEFT JOIN leaves all its columns NULL when the account row is
                // missing, and those NULL columns are then skipped.
                if (Dr["GAccountId"].ToString() != string.Empty)
                {
                    Chkd.GAccountId = new Guid(Dr["GAccountId"].ToString());

                    if (Dr["GAccountNoAccID"] != DBNull.Value) Chkd.AccountNo.GAccID = new Guid(Dr["GAccountNoAccID"].ToString());
                    if (Dr["GAccountId"] != DBNull.Value) Chkd.AccountNo.GAccountId = new Guid(Dr["GAccountId"].ToString());
                    Chkd.AccountNo.AccountName = Dr["AccountName"].ToString();
                    Chkd.AccountName = Dr["AccountName"].ToString();
                    Chkd.AccountNo.AccountNo = Dr["AccountNo"].ToString();

                    if (Dr["GAccSubDetailID4"] != DBNull.Value) Chkd.AccountNo.GAccSubDetailID4 = new Guid(Dr["GAccSubDetailID4"].ToString());
                    if (Dr["GAccSubDetailID5"] != DBNull.Value) Chkd.AccountNo.GAccSubDetailID5 = new Guid(Dr["GAccSubDetailID5"].ToString());
                    if (Dr["GAccSubDetailID6"] != DBNull.Value) Chkd.AccountNo.GAccSubDetailID6 = new Guid(Dr["GAccSubDetailID6"].ToString());

                    if (Dr["GBankID"] != DBNull.Value) Chkd.AccountNo.GBankID = new Guid(Dr["GBankID"].ToString());
                    if (Dr["GBankSubDetailID4"] != DBNull.Value) Chkd.AccountNo.GBankSubDetailID4 = new Guid(Dr["GBankSubDetailID4"].ToString());
                    if (Dr["GBankSubDetailID5"] != DBNull.Value) Chkd.AccountNo.GBankSubDetailID5 = new Guid(Dr["GBankSubDetailID5"].ToString());
                    if (Dr["GBankSubDetailID6"] != DBNull.Value) Chkd.AccountNo.GBankSubDetailID6 = new Guid(Dr["GBankSubDetailID6"].ToString());

                    if (Dr["GDarjID"] != DBNull.Value) Chkd.AccountNo.GDarjID = new Guid(Dr["GDarjID"].ToString());
                    if (Dr["GDarjSubDetailID4"] != DBNull.Value) Chkd.AccountNo.GDarjSubDetailID4 = new Guid(Dr["GDarjSubDetailID4"].ToString());
                    if (Dr["GDarjSubDetailID5"] != DBNull.Value) Chkd.AccountNo.GDarjSubDetailID5 = new Guid(Dr["GDarjSubDetailID5"].ToString());
                    if (Dr["GDarjSubDetailID6"] != DBNull.Value) Chkd.AccountNo.GDarjSubDetailID6 = new Guid(Dr["GDarjSubDetailID6"].ToString());
                }

                Chkd.OwnerNationalId = Dr["OwnerNationalId"].ToString();
                Chkd.OwnerMantaghe = Dr["OwnerMantaghe"].ToString();
                Chkd.OwnerChkdType = Dr["OwnerChkdType"].ToString();
                Chkd.ChkdBabat = Dr["ChkdBabat"].ToString();

                LstChkd.Add(Chkd);
            }

            // The reader is closed before the connection is handed back, because an open reader
            // keeps the connection busy.
            Dr.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return LstChkd;
        }
    }
}
