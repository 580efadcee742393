/*
 * Reads and updates cheque rows in tblChkd for a partial data-access class. It covers a
 * branch-filtered report of cheques whose derived status is 4, 5 or 6, a lookup by a list of ids,
 * overall date bounds, existence checks, flag and cash updates, and a copy of cheque fields into
 * another database. Every method except InsertInOtherDB gets its command from
 * DorsanexConnectionManager.ConfigureCommand with the optional connection, transaction and
 * database name, and hands the connection to CloseConnection with the same transaction when done.
 * Comma-separated id lists become one numbered parameter per item rather than being spliced into
 * the SQL text. The row mapping relies on DBNull turning into an empty string through ToString,
 * and it skips Guid and number parsing on that empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ArgessAccModel;
using DORSANEX.CommonLibrary;
using System.Data;
using System.Data.SqlClient;

namespace CaldaNia
{
    public sealed partial class ChkdDAL
    {

        /// <summary>
        /// بازگشت چک برای شعب خاص
        /// </summary>
        /// <param name="BranchIDs"></param>
        /// <param name="DatabaseName"></param>
        /// <returns></returns>
        public static List<ChkdModel> SelectReport_BargashtiByBranches(string BranchIDs, string FromDate, string ToDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {

            // The innermost query ranks each cheque's transactions dated on or before @ToDate by
            // TransID descending and keeps rank 1. The OperKind 99 filter is applied only after
            // that pick, so a cheque whose latest transaction is kind 99 gets no ChkdStatus row
            // and falls back to its stored CheckStatus. Kinds 120, 121, 122, 127, 126 and 125 map
            // to codes 1 to 6 as written. Cheques are joined through the Dar sub-detail to
            // customers and their branches, so a customer linked to two branches yields two rows.
            string sqlCommand = @"SELECT dbo.Branches.BranchName AS BranchesName, Cheques.* FROM (
	SELECT  dbo.tblChkd.ChkdID, dbo.tblChkd.GChkdID, dbo.tblChkd.CheckNo, dbo.tblChkd.SarDate, dbo.tblChkd.CheckPrice, dbo.tblChkd.CheckFor, 
		dbo.tblChkd.CheckSubject, dbo.tblChkd.DaryaftDate, CASE dbo.tblChkd.OperKind WHEN 99 THEN N'اول دوره' ELSE N'دریافت وجه' END AS DaryaftType, dbo.tblChkd.HesabNo, 
		dbo.tblChkd.BranchName, dbo.tblChkd.GCashID, dbo.tblChkd.GParID, dbo.tblChkd.GDarJarID, dbo.tblChkd.DarJarDate, dbo.tblChkd.BackNumber, dbo.Cash.GAccID, 
		dbo.Cash.GTafzilID, dbo.Cash.GTafzilID5, dbo.Cash.GTafzilID6, dbo.Cash.GAccDarID, dbo.Cash.GDarTafzilID, dbo.Cash.GDarTafzilID6, dbo.Cash.GDarTafzilID5, 
		dbo.Cash.CashName, dbo.tblChkd.VosolDate, dbo.tblAccountNo.AccountNo, dbo.tblAccountNo.AccountName, dbo.tblAccountNo.GAccID AS GAccountNoAccId, 
		dbo.tblAccountNo.GBankID, dbo.tblAccountNo.GDarjID, dbo.tblAccountNo.GAccSubDetailID4, dbo.tblAccountNo.GAccSubDetailID5, dbo.tblAccountNo.GAccSubDetailID6, 
		dbo.tblAccountNo.GBankSubDetailID4, dbo.tblAccountNo.GBankSubDetailID5, dbo.tblAccountNo.GBankSubDetailID6, dbo.tblAccountNo.GDarjSubDetailID4, 
		dbo.tblAccountNo.GDarjSubDetailID5, dbo.tblChkd.GAccountId, dbo.tblAccountNo.GDarjSubDetailID6, dbo.tblAccountNo.BankTypeId, dbo.tblChkd.NaghdDate, 
		dbo.tblChkd.VakhastFromBankDate, dbo.tblChkd.VakhastFromCustomerDate, dbo.tblChkd.ReturnFromCustomerDate, dbo.tblChkd.ReturnToCustomerDate, dbo.tblChkd.GSubDetailId_Dar, 
		dbo.tblChkd.GSubDetailId_Par, dbo.tblSubDetailGroup.SubDetailCode AS SubDetailCode_Dar, dbo.tblSubDetailGroup.SubDetailName AS SubDetailName_Dar, 
		Sdtl_1.SubDetailCode AS SubDetailCode_Par, Sdtl_1.SubDetailName AS SubDetailName_Par, dbo.Cash.GAccVakhId, dbo.Cash.GVakhTafzilId, Cash.GVakhTafzilId5, Cash.GVakhTafzilId6, 
		dbo.tblChkd.GOperID, dbo.tblChkd.OperKind, CASE ISNULL(ChkdStatus.LastStatusInDateCode, 0) WHEN 120 THEN '1' WHEN 121 THEN '2' WHEN 122 THEN '3' 
		WHEN 125 THEN '6' WHEN 126 THEN '5' WHEN 127 THEN '4' ELSE dbo.tblChkd.CheckStatus END AS ChkdStatusCode, ReturnToCustomerTasvie
	FROM    dbo.tblSubDetailGroup AS Sdtl_1 RIGHT OUTER JOIN
				(SELECT ChkdTrans.GTransID, ChkdTrans.GChkdID, tblTransChkd_1.TransDate, tblTransChkd_1.TransNo, tblTransChkd_1.FinancialYear, tblTransChkd_1.OperKind AS LastStatusInDateCode
				FROM    (SELECT  LastTrans.GTransID, LastTrans.GChkdID FROM (SELECT dbo.tblTransChkd.GTransID AS GTransID, tblChkd_1.GChkdID,
							ROW_NUMBER() OVER (PARTITION BY tblChkd_1.GChkdID ORDER BY TransID DESC) AS RowNo
							FROM  dbo.tblChkd AS tblChkd_1 INNER JOIN dbo.tblTransChkd ON tblChkd_1.GChkdID = dbo.tblTransChkd.GChkdID
							WHERE      (dbo.tblTransChkd.TransDate <= @ToDate)) AS LastTrans WHERE LastTrans.RowNo = 1) AS ChkdTrans INNER JOIN
							dbo.tblTransChkd AS tblTransChkd_1 ON ChkdTrans.GTransID = tblTransChkd_1.GTransID
				WHERE (tblTransChkd_1.OperKind <> 99)) AS ChkdStatus RIGHT OUTER JOIN
			dbo.tblChkd INNER JOIN
			dbo.Cash ON dbo.tblChkd.GCashID = dbo.Cash.GCashID ON ChkdStatus.GChkdID = dbo.tblChkd.GChkdID LEFT OUTER JOIN
			dbo.tblSubDetailGroup ON dbo.tblChkd.GSubDetailId_Dar = dbo.tblSubDetailGroup.GSubDetailID ON 
			Sdtl_1.GSubDetailID = dbo.tblChkd.GSubDetailId_Par LEFT OUTER JOIN
			dbo.tblAccountNo ON dbo.tblChkd.GAccountId = dbo.tblAccountNo.GAccountId
	WHERE dbo.tblChkd.SarDate BETWEEN @FromDate AND @ToDate) AS Cheques INNER JOIN tblCustomer ON GSubDetailId_Dar = tblCustomer.GSubDetailID INNER JOIN 
		dbo.Customer2Branch ON tblCustomer.GCustomerID = dbo.Customer2Branch.GCustomerID INNER JOIN 
		Branches ON dbo.Branches.GBranchId = dbo.Customer2Branch.GBranchID
WHERE ChkdStatusCode IN ('4', '5', '6')";


            // Split always yields at least one item, so an empty BranchIDs gives a single empty
            // entry. The Length checks below are what make an empty string mean no branch filter
            // at all. A null BranchIDs throws here.
            string[] branchIdList = BranchIDs.Split(',');
            // For "3, '7'" this appends AND Branches.GBranchId IN (@BranchId0, @BranchId1), and
            // the loop below binds "3" and "7" after trimming spaces and single quotes.
            if (BranchIDs.Length > 0)
                sqlCommand = sqlCommand + " AND Branches.GBranchId IN (" + string.Join(", ", branchIdList.Select((id, i) => "@BranchId" + i)) + ")";

            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = sqlCommand;
            // Both dates are bound as the caller's strings. @ToDate serves twice: as the upper
            // bound of the SarDate range and as the cutoff for which transactions count toward the
            // status.
            sqlcmd.Parameters.AddWithValue("@FromDate", FromDate);
            sqlcmd.Parameters.AddWithValue("@ToDate", ToDate);
            if (BranchIDs.Length > 0)
                for (int i = 0; i < branchIdList.Length; i++)
                    sqlcmd.Parameters.AddWithValue("@BranchId" + i, branchIdList[i].Trim().Trim('\''));

            // The whole result is read into the list before the reader is closed; nothing is
            // returned lazily.
            System.Data.IDataReader sqldr = sqlcmd.ExecuteReader();

            List<ChkdModel> lstChkds = new List<ChkdModel>();

            while (sqldr.Read())
            {

                ChkdModel oChkd = new ChkdModel();
                // ChkdID and GChkdID are parsed without a null check, so a NULL in either throws;
                // the optional ids further down are guarded.
                oChkd.ChkdID = int.Parse(sqldr["ChkdID"].ToString());
                oChkd.GChkdID = new Guid(sqldr["GChkdID"].ToString());
                oChkd.CheckNo = sqldr["CheckNo"].ToString();
                oChkd.DaryaftType = sqldr["DaryaftType"].ToString();
                oChkd.BranchesName = sqldr["BranchesName"].ToString();
                // A bit column reads back as "True" or "False", which bool.Parse accepts; when the
                // column is NULL the model keeps its default.
                if (sqldr["ReturnToCustomerTasvie"] != DBNull.Value)
                    oChkd.ReturnToCustomerTasvie = bool.Parse(sqldr["ReturnToCustomerTasvie"].ToString());
                oChkd.SarDate = sqldr["SarDate"].ToString();
                // DBNull.ToString() gives an empty string, which this test catches, so a NULL
                // price leaves CheckPrice at the model's default instead of failing in
                // decimal.Parse.
                if (sqldr["CheckPrice"].ToString() != string.Empty) oChkd.CheckPrice = decimal.Parse(sqldr["CheckPrice"].ToString());
                oChkd.CheckFor = sqldr["CheckFor"].ToString();
                oChkd.CheckSubject = sqldr["CheckSubject"].ToString();
                oChkd.DaryaftDate = sqldr["DaryaftDate"].ToString();
                if (sqldr["GOperID"].ToString() != string.Empty) oChkd.GOperID = new Guid(sqldr["GOperID"].ToString());
                if (sqldr["OperKind"].ToString() != string.Empty) oChkd.OperKind = byte.Parse(sqldr["OperKind"].ToString());

                // EndStatusCode is blanked, and CheckStatus takes the derived ChkdStatusCode
                // rather than the raw tblChkd.CheckStatus column. Given the outer WHERE, that is
                // always '4', '5' or '6'.
                oChkd.EndStatusCode = "";
                oChkd.CheckStatus = sqldr["ChkdStatusCode"].ToString();

                oChkd.HesabNo = sqldr["HesabNo"].ToString();
                oChkd.BackNumber = sqldr["BackNumber"].ToString();
                oChkd.BranchName = sqldr["BranchName"].ToString();
                oChkd.DarJarDate = sqldr["DarJarDate"].ToString();
                oChkd.VosolDate = sqldr["VosolDate"].ToString();
                oChkd.NaghdDate = sqldr["NaghdDate"].ToString();
                oChkd.VakhastFromBankDate = sqldr["VakhastFromBankDate"].ToString();
                oChkd.VakhastFromCustomerDate = sqldr["VakhastFromCustomerDate"].ToString();
                oChkd.ReturnToCustomerDate = sqldr["ReturnToCustomerDate"].ToString();
                oChkd.ReturnFromCustomerDate = sqldr["ReturnFromCustomerDate"].ToString();
                // The code and name strings come from outer joins, so they read as empty when the
                // sub-detail is missing, while the Guid stays at its default.
                if (sqldr["GSubDetailId_Dar"] != DBNull.Value)
                    oChkd.GSubDetailId_Dar = new Guid(sqldr["GSubDetailId_Dar"].ToString());
                oChkd.SubDetailCode_Dar = sqldr["SubDetailCode_Dar"].ToString();
                oChkd.SubDetailName_Dar = sqldr["SubDetailName_Dar"].ToString();
                if (sqldr["GSubDetailId_Par"] != DBNull.Value)
                    oChkd.GSubDetailId_Par = new Guid(sqldr["GSubDetailId_Par"].ToString());
                oChkd.SubDetailCode_Par = sqldr["SubDetailCode_Par"].ToString();
                oChkd.SubDetailName_Par = sqldr["SubDetailName_Par"].ToString();

                // The query inner-joins Cash on GCashID, so every row carries one and this block
                // always runs. It writes into the nested oChkd.Cash object, which therefore has to
                // exist on a new ChkdModel.
                if (sqldr["GCashID"].ToString() != string.Empty)
                {
                    oChkd.GCashID = new Guid(sqldr["GCashID"].ToString());
                    if (sqldr["GAccDarID"] != DBNull.Value) oChkd.Cash.GAccDarID = new Guid(sqldr["GAccDarID"].ToString());
                    if (sqldr["GAccID"] != DBNull.Value) oChkd.Cash.GAccID = new Guid(sqldr["GAccID"].ToString());
                    // The cash id is stored both on the cheque and on its nested Cash object, and
                    // CashName is likewise copied to both.
                    oChkd.Cash.GCashID = new Guid(sqldr["GCashID"].ToString());
                    oChkd.Cash.CashName = sqldr["CashName"].ToString();
                    oChkd.CashName = sqldr["CashName"].ToString();
                    if (sqldr["GDarTafzilID"] != DBNull.Value) oChkd.Cash.GDarTafzilID = new Guid(sqldr["GDarTafzilID"].ToString());
                    if (sqldr["GDarTafzilID5"] != DBNull.Value) oChkd.Cash.GDarTafzilID5 = new Guid(sqldr["GDarTafzilID5"].ToString());
                    if (sqldr["GDarTafzilID6"] != DBNull.Value) oChkd.Cash.GDarTafzilID6 = new Guid(sqldr["GDarTafzilID6"].ToString());
                    if (sqldr["GTafzilID"] != DBNull.Value) oChkd.Cash.GTafzilID = new Guid(sqldr["GTafzilID"].ToString());
                    if (sqldr["GTafzilID5"] != DBNull.Value) oChkd.Cash.GTafzilID5 = new Guid(sqldr["GTafzilID5"].ToString());
                    if (sqldr["GTafzilID6"] != DBNull.Value) oChkd.Cash.GTafzilID6 = new Guid(sqldr["GTafzilID6"].ToString());
                    if (sqldr["GAccVakhId"] != DBNull.Value) oChkd.Cash.GAccVakhId = new Guid(sqldr["GAccVakhId"].ToString());
                    if (sqldr["GVakhTafzilId"] != DBNull.Value) oChkd.Cash.GVakhTafzilId = new Guid(sqldr["GVakhTafzilId"].ToString());
                    if (sqldr["GVakhTafzilId6"] != DBNull.Value) oChkd.Cash.GVakhTafzilId6 = new Guid(sqldr["GVakhTafzilId6"].ToString());
                }
                if (sqldr["GParID"].ToString() != string.Empty) oChkd.GParID = new Guid(sqldr["GParID"].ToString());
                if (sqldr["GDarJarID"].ToString() != string.Empty) oChkd.GDarJarID = new Guid(sqldr["GDarJarID"].ToString());
                // tblAccountNo is left-joined. When the cheque has an account id but no matching
                // account row, the names and number come back empty and the guarded Guids keep
                // their defaults.
                if (sqldr["GAccountId"].ToString() != string.Empty)
                {
                    oChkd.GAccountId = new Guid(sqldr["GAccountId"].ToString());
                    if (sqldr["GAccountNoAccID"] != DBNull.Value) oChkd.AccountNo.GAccID = new Guid(sqldr["GAccountNoAccID"].ToString());
                    if (sqldr["GAccountId"] != DBNull.Value) oChkd.AccountNo.GAccountId = new Guid(sqldr["GAccountId"].ToString());
                    oChkd.AccountNo.AccountName = sqldr["AccountName"].ToString();
                    oChkd.AccountName = sqldr["AccountName"].ToString();
                    oChkd.AccountNo.AccountNo = sqldr["AccountNo"].ToString();
                    if (sqldr["GAccSubDetailID4"] != DBNull.Value) oChkd.AccountNo.GAccSubDetailID4 = new Guid(sqldr["GAccSubDetailID4"].ToString());
                    if (sqldr["GAccSubDetailID5"] != DBNull.Value) oChkd.AccountNo.GAccSubDetailID5 = new Guid(sqldr["GAccSubDetailID5"].ToString());
                    if (sqldr["GAccSubDetailID6"] != DBNull.Value) oChkd.AccountNo.GAccSubDetailID6 = new Guid(sqldr["GAccSubDetailID6"].ToString());
                    if (sqldr["GBankID"] != DBNull.Value) oChkd.AccountNo.GBankID = new Guid(sqldr["GBankID"].ToString());
                    if (sqldr["GBankSubDetailID4"] != DBNull.Value) oChkd.AccountNo.GBankSubDetailID4 = new Guid(sqldr["GBankSubDetailID4"].ToString());
                    if (sqldr["GBankSubDetailID5"] != DBNull.Value) oChkd.AccountNo.GBankSubDetailID5 = new Guid(sqldr["GBankSubDetailID5"].ToString());
                    if (sqldr["GBankSubDetailID6"] != DBNull.Value) oChkd.AccountNo.GBankSubDetailID6 = new Guid(sqldr["GBankSubDetailID6"].ToString());
                    if (sqldr["GDarjID"] != DBNull.Value) oChkd.AccountNo.GDarjID = new Guid(sqldr["GDarjID"].ToString());
                    if (sqldr["GDarjSubDetailID4"] != DBNull.Value) oChkd.AccountNo.GDarjSubDetailID4 = new Guid(sqldr["GDarjSubDetailID4"].ToString());
                    if (sqldr["GDarjSubDetailID5"] != DBNull.Value) oChkd.AccountNo.GDarjSubDetailID5 = new Guid(sqldr["GDarjSubDetailID5"].ToString());
                    if (sqldr["GDarjSubDetailID6"] != DBNull.Value) oChkd.AccountNo.GDarjSubDetailID6 = new Guid(sqldr["GDarjSubDetailID6"].ToString());
                }

                // Each row becomes its own model, so a cheque tied to several matching branches
                // appears once per branch.
                lstChkds.Add(oChkd);
            }
            // The reader is closed first. Release of the connection is left to
            // CloseConnection, which takes the transaction so it can decide whether the connection
            // is kept.
            sqldr.Close();
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return lstChkds;
        }

        /// <summary>
        /// به روز رسانی علامت تسویه پشت چک
        /// </summary>
        /// <param name="Chkd"></param>
        /// <param name="DatabaseName"></param>
        /// <returns></returns>
        public static void UpdateReturnToCustomerTasvie(ChkdModel Chkd, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {

            // Sets only the ReturnToCustomerTasvie flag of the one cheque matched by GChkdID. If
            // no row has that id, the statement affects nothing and raises no error.
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "UPDATE tblChkd SET ReturnToCustomerTasvie = @ReturnToCustomerTasvie WHERE GChkdID = @GChkdID";
            sqlcmd.Parameters.AddWithValue("@GChkdID", Chkd.GChkdID);
            sqlcmd.Parameters.AddWithValue("@ReturnToCustomerTasvie", Chkd.ReturnToCustomerTasvie);
            sqlcmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
        }

        /// <summary>
        /// گرفتن چک های خاص براساس شماره های گایدی آنها
        /// </summary>
        /// <param name="GChkdIDs"></param>
        /// <param name="sqlcon"></param>
        /// <param name="sqlTran"></param>
        /// <param name="DatabaseName"></param>
        /// <returns></returns>
        public static List<ChkdModel> SelectAllByChkds(string GChkdIDs, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {

            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // For "g1, 'g2'" the text becomes WHERE GChkdID IN (@GChkdID0, @GChkdID1), with g1 and
            // g2 bound after trimming spaces and quotes. A duplicated id binds twice but still
            // matches its row only once.
            string[] chkdIdList = GChkdIDs.Split(',');
            // RowId and MaxRowId are supplied as constant zeros next to the View_Chkd columns.
            sqlcmd.CommandText = "SELECT *, 0 AS RowId, 0 AS MaxRowId FROM View_Chkd" +
                                                             " WHERE GChkdID IN (" +
                                                                string.Join(", ", chkdIdList.Select((id, i) => "@GChkdID" + i)) +
                                                          ")";
            for (int i = 0; i < chkdIdList.Length; i++)
                sqlcmd.Parameters.AddWithValue("@GChkdID" + i, chkdIdList[i].Trim().Trim('\''));
            IDataReader sqldr = sqlcmd.ExecuteReader();
            List<ChkdModel> lstChkds = new List<ChkdModel>();
            while (sqldr.Read())
                lstChkds.Add(ConvertDataRowToObject(sqldr));
            sqldr.Close();

            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);

            return lstChkds;
        }

        /// <summary>
        /// Writes cheque fields into tblChkd of the database reached through
        /// DestinationSqlConnectionString. It opens a fresh connection outside ConfigureCommand and
        /// uses no transaction, so each cheque commits on its own and a failure midway leaves the
        /// earlier cheques already written.
        /// </summary>
        public static void InsertInOtherDB(List<ChkdModel> LstChKdes, string DestinationSqlConnectionString)
        {
            // The batch only updates: a GChkdID that has no row in the destination changes nothing
            // and raises no error.
            string cmdText = "IF EXISTS (SELECT 1 FROM tblChkd WHERE GChkdID = @GChkdID)\r\nBEGIN\r\n    UPDATE tblChkd Set \r\n\t\t[CheckNo] = @CheckNo, [SarDate] = @SarDate, [CheckPrice] = @CheckPrice, [CheckFor] = @CheckFor, [CheckSubject] = @CheckSubject, [DaryaftDate] = @DaryaftDate, \r\n\t\t[GOperID] = @GOperID, [OperKind] = @OperKind, [CheckStatus] = @CheckStatus, [HesabNo] = @HesabNo, [BranchName] = @BranchName, [GCashID] = @GCashID, \r\n        [GParID] = @GParID, [GDarJarID] = @GDarJarID, [BackNumber] = @BackNumber, [DarJarDate] = @DarJarDate, [GAccountId] = @GAccountId, [VosolDate] = @VosolDate, \r\n        [GSubDetailId_Dar] = @GSubDetailId_Dar, [GSubDetailId5_Dar] = @GSubDetailId5_Dar, [GSubDetailId6_Dar] = @GSubDetailId6_Dar, \r\n        [GSubDetailId_Par] = @GSubDetailId_Par, [DaryaftTypeCode] = @DaryaftTypeCode\r\n    WHERE GChkdID = @GChkdID\r\nEND\r\n--ELSE\r\n--BEGIN\t\r\n--\tINSERT INTO tblChkd([GChkdID], [CheckNo], [SarDate], [CheckPrice], [CheckFor], [CheckSubject], [DaryaftDate], [GOperID], [OperKind], [CheckStatus], [HesabNo], \r\n--\t\t[BranchName], [GCashID], [GParID], [GDarJarID], [BackNumber], [DarJarDate], [GAccountId], [VosolDate], [GSubDetailId_Dar], [GSubDetailId_Par]) VALUES (\r\n--\t\t@GChkdID, @CheckNo, @SarDate, @CheckPrice, @CheckFor, @CheckSubject, @DaryaftDate, @GOperID, @OperKind, @CheckStatus, @HesabNo, @BranchName, @GCashID, \r\n--\t\t@GParID, @GDarJarID, @BackNumber, @DarJarDate, @GAccountId, @VosolDate, @GSubDetailId_Dar, @GSubDetailId_Par)\r\n--END";


            // The connection opens once before the loop and closes after the last cheque; an empty
            // list opens and closes it without running a statement.
            SqlConnection SqlCn = new SqlConnection(DestinationSqlConnectionString);
            SqlCommand Sqlcmd = SqlCn.CreateCommand();
            Sqlcmd.CommandText = cmdText;
            SqlCn.Open();
            foreach (ChkdModel oChkd in LstChKdes)
            {
                // One command is reused for every cheque, so its parameters are cleared first and
                // each cheque binds a fresh set of values.
                Sqlcmd.Parameters.Clear();
                Sqlcmd.Parameters.AddWithValue("@GChkdID", oChkd.GChkdID);
                Sqlcmd.Parameters.AddWithValue("@CheckNo", oChkd.CheckNo);
                Sqlcmd.Parameters.AddWithValue("@SarDate", oChkd.SarDate);
                Sqlcmd.Parameters.AddWithValue("@CheckPrice", oChkd.CheckPrice);
                Sqlcmd.Parameters.AddWithValue("@CheckFor", oChkd.CheckFor);
                Sqlcmd.Parameters.AddWithValue("@CheckSubject", oChkd.CheckSubject);
                Sqlcmd.Parameters.AddWithValue("@DaryaftDate", oChkd.DaryaftDate);
                Sqlcmd.Parameters.AddWithValue("@GOperID", oChkd.GOperID);
                Sqlcmd.Parameters.AddWithValue("@OperKind", oChkd.OperKind);
                Sqlcmd.Parameters.AddWithValue("@CheckStatus", oChkd.CheckStatus);
                Sqlcmd.Parameters.AddWithValue("@HesabNo", oChkd.HesabNo);
                Sqlcmd.Parameters.AddWithValue("@BranchName", oChkd.BranchName);
                Sqlcmd.Parameters.AddWithValue("@GCashID", oChkd.GCashID);
                Sqlcmd.Parameters.AddWithValue("@GParID", oChkd.GParID);
                Sqlcmd.Parameters.AddWithValue("@GDarJarID", oChkd.GDarJarID);
                Sqlcmd.Parameters.AddWithValue("@DarJarDate", oChkd.DarJarDate);
                Sqlcmd.Parameters.AddWithValue("@BackNumber", oChkd.BackNumber);
                Sqlcmd.Parameters.AddWithValue("@GAccountID", oChkd.GAccountId);
                Sqlcmd.Parameters.AddWithValue("@VosolDate", oChkd.VosolDate);
                Sqlcmd.Parameters.AddWithValue("@GSubDetailId_Dar", oChkd.GSubDetailId_Dar);
                Sqlcmd.Parameters.AddWithValue("@GSubDetailId5_Dar", oChkd.GSubDetailId5_Dar);
                Sqlcmd.Parameters.AddWithValue("@GSubDetailId6_Dar", oChkd.GSubDetailId6_Dar);
                Sqlcmd.Parameters.AddWithValue("@GSubDetailId_Par", oChkd.GSubDetailId_Par);
                Sqlcmd.Parameters.AddWithValue("@GCompanyID", oChkd.GCompanyID);
                Sqlcmd.Parameters.AddWithValue("@DaryaftTypeCode", oChkd.DaryaftTypeCode);
                // Each call runs the whole IF EXISTS batch for this cheque's id.
                Sqlcmd.ExecuteNonQuery();
            }
            SqlCn.Close();
        }

        /// <summary>
        /// Returns the overall SarDate and receipt-date bounds across all cheques, or null when the
        /// reader returns no row.
        /// </summary>
        public static SanadCriteria SelectDates(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The receipt date comes from the tblDaryaft row linked through GOperID when one
            // matches, otherwise from the cheque's own DaryaftDate. Aggregates without GROUP BY
            // return exactly one row even for an empty table.
            sqlcmd.CommandText = "SELECT  MAX(ISNULL(Dryft.DaryaftDate, Chd.DaryaftDate)) AS ToDaryaftDate,\r\n\t\tMAX(Chd.SarDate) AS ToDate,\r\n\t\tMIN(ISNULL(Dryft.DaryaftDate, Chd.DaryaftDate)) AS FromDaryaftDate,\r\n\t\tMIN(Chd.SarDate) AS FromDate\r\nFROM dbo.tblChkd AS Chd LEFT OUTER JOIN dbo.tblDaryaft AS Dryft ON Chd.GOperID = Dryft.GDaryaftID";
            IDataReader sqldr = sqlcmd.ExecuteReader();
            SanadCriteria sanadCriteria = null;

            // On an empty table the single row holds four NULLs, so Read still succeeds and every
            // bound becomes an empty string.
            if (sqldr.Read())
            {
                sanadCriteria = new SanadCriteria();

                // The SarDate bounds go to MaxDate and MinDate, and the receipt-date bounds go to
                // MaxNo and MinNo.
                sanadCriteria.MaxDate = sqldr["ToDate"].ToString();
                sanadCriteria.MaxNo = sqldr["ToDaryaftDate"].ToString();
                sanadCriteria.MinDate = sqldr["FromDate"].ToString();
                sanadCriteria.MinNo = sqldr["FromDaryaftDate"].ToString();
            }

            sqldr.Close();
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);

            return sanadCriteria;
        }

        public static bool SelectByCash(Guid GCashId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // TOP 1 1 yields the value 1 when any cheque uses this cash and no row otherwise.
            // ExecuteScalar reports no row as null, which leaves Rst false.
            sqlcmd.CommandText = "SELECT TOP 1 1 FROM tblChkd WHERE GCashId = @GCashId";
            sqlcmd.Parameters.AddWithValue("@GCashId", GCashId);
            bool Rst = false;
            object Obj = sqlcmd.ExecuteScalar();
            if (Obj != null)
                if (Obj.ToString() == "1")
                    Rst = true;
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return Rst;
        }

        public static bool SelectByAccountNo(Guid GAccountId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // This looks in tblTransChkd, not tblChkd, for a transaction whose GBankId equals the
            // id passed in, and reads the result the same 1-or-null way as SelectByCash.
            sqlcmd.CommandText = "SELECT TOP 1 1 FROM [tblTransChkd] WHERE GBankId = @GBankId";
            sqlcmd.Parameters.AddWithValue("@GBankId", GAccountId);
            bool Rst = false;
            object Obj = sqlcmd.ExecuteScalar();
            if (Obj != null)
                if (Obj.ToString() == "1")
                    Rst = true;
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return Rst;
        }

        /// <summary>
        /// Every update runs on the connection and transaction the caller supplies, so with a
        /// transaction the whole list commits or rolls back under the caller's control. An empty
        /// list executes nothing but still configures and closes the command.
        /// </summary>
        public static void UpdateCashDate(List<ChkdModel> ListChkd, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {

            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // GCashID is overwritten together with CashDate and LockDate, so each model must carry
            // the cash id to keep, not only the dates.
            sqlcmd.CommandText = "UPDATE tblChkd SET GCashID = @GCashID, CashDate = @CashDate, LockDate = @LockDate WHERE GChkdID = @GChkdID";

            foreach (ChkdModel oChkd in ListChkd)
            {
                // Clearing the parameters before each cheque keeps one set of values bound on the
                // shared command.
                sqlcmd.Parameters.Clear();
                sqlcmd.Parameters.AddWithValue("@GChkdID", oChkd.GChkdID);
                sqlcmd.Parameters.AddWithValue("@CashDate", oChkd.CashDate);
                sqlcmd.Parameters.AddWithValue("@LockDate", oChkd.LockDate);
                sqlcmd.Parameters.AddWithValue("@GCashID", oChkd.GCashID);
                sqlcmd.ExecuteNonQuery();
            }
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
        }
    }
}
