/*
 * Static data-access methods for cheque records (tblChkd) and two lookup tables. They cover
 * updating a cheque through a stored procedure, deleting it by id, finding another cheque with the
 * same number, building a cheque's operation history, proposing the next back number, and listing
 * Cash and TblAccountNo rows. Every method follows the same sequence. It gets a command from
 * DorsanexConnectionManager.ConfigureCommand using the optional connection, transaction and
 * database name, then executes it and closes any reader. It then passes the command's connection
 * and the caller's transaction to CloseConnection, so one sqlcon/sqlTran pair can be shared across
 * several of these calls.
 */
using System;
using System.Collections.Generic;
using JalnovoAccModel;
using System.Data.SqlClient;
using System.Data;

namespace CaldaNia
{
    public sealed partial class ChkdDAL
    {
        #region "Methods"

        //Update
        public static void Update(Guid GchkdID,
            string checkNo,
            string sarDate,
            decimal checkPrice,
            string checkFor,
            string checkSubject,
            string daryaftDate,
            Guid GoperID,
            byte operKind,
            String checkStatus,
            string hesabNo,
            string branchName,
            Guid GcashID,
            Guid GparID,
            Guid GdarJarID,
            string BackNumber,
            string DarJarDate,
            Guid GAccountID,
            string VosolDate,
            Guid GSubDetailId_Dar,
            string OwnerNationalId, string OwnerChkdType, string ChkdBabat, string OwnerMantaghe,
            Guid GSubDetailId_Par,
            byte DaryaftTypeCode = 1,
            Guid GSubDetailID5_Dar = default(Guid),
            Guid GSubDetailID6_Dar = default(Guid),
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {

            // The command comes from the shared helper rather than being built here, so the same
            // method works with or without a caller-supplied connection and transaction.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "usp_tblChkdUpdate";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GChkdID", GchkdID);
            cmd.Parameters.AddWithValue("@CheckNo", checkNo);
            cmd.Parameters.AddWithValue("@SarDate", sarDate);
            cmd.Parameters.AddWithValue("@CheckPrice", checkPrice);
            cmd.Parameters.AddWithValue("@CheckFor", checkFor);
            cmd.Parameters.AddWithValue("@CheckSubject", checkSubject);
            cmd.Parameters.AddWithValue("@DaryaftDate", daryaftDate);
            // The default Guid is sent as DBNull, so an update with no operation id stores SQL
            // NULL in GOperID instead of a zero-filled identifier.
            if (GoperID==new Guid())
                cmd.Parameters.AddWithValue("@GOperID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GOperID", GoperID);

            cmd.Parameters.AddWithValue("@OperKind", operKind);
            cmd.Parameters.AddWithValue("@CheckStatus", checkStatus);
            cmd.Parameters.AddWithValue("@HesabNo", hesabNo);
            cmd.Parameters.AddWithValue("@BranchName", branchName);
            // GcashID, GparID and GdarJarID get no such check, so an unset value reaches the
            // procedure as the default Guid, not as NULL.
            cmd.Parameters.AddWithValue("@GCashID", GcashID);
            cmd.Parameters.AddWithValue("@GParID", GparID);
            cmd.Parameters.AddWithValue("@GDarJarID", GdarJarID);
            cmd.Parameters.AddWithValue("@DarJarDate", DarJarDate);
            cmd.Parameters.AddWithValue("@BackNumber", BackNumber);
            // GAccountID uses the same mapping as GOperID: the default Guid becomes DBNull.
            if (GAccountID == new Guid())
                cmd.Parameters.AddWithValue("@GAccountID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAccountID", GAccountID);
            cmd.Parameters.AddWithValue("@VosolDate", VosolDate);
            // The sub-detail ids are passed as they are; when GSubDetailID5_Dar and
            // GSubDetailID6_Dar are omitted by the caller, their default(Guid) value is what the
            // procedure receives.
            cmd.Parameters.AddWithValue("@GSubDetailId_Dar", GSubDetailId_Dar);
            cmd.Parameters.AddWithValue("@GSubDetailID5_Dar", GSubDetailID5_Dar);
            cmd.Parameters.AddWithValue("@GSubDetailID6_Dar", GSubDetailID6_Dar);
            cmd.Parameters.AddWithValue("@GSubDetailId_Par", GSubDetailId_Par);
            cmd.Parameters.AddWithValue("@DaryaftTypeCode", DaryaftTypeCode);
            // Null is turned into an empty string for these four owner fields only, because
            // AddWithValue with a C# null leaves the parameter without a value and the procedure
            // would see it as not supplied; the other string arguments get no such replacement.
            cmd.Parameters.AddWithValue("@OwnerNationalId", OwnerNationalId == null ? "" : OwnerNationalId);
            cmd.Parameters.AddWithValue("@OwnerChkdType", OwnerChkdType == null ? "" : OwnerChkdType);
            cmd.Parameters.AddWithValue("@ChkdBabat", ChkdBabat == null ? "" : ChkdBabat);
            cmd.Parameters.AddWithValue("@OwnerMantaghe", OwnerMantaghe == null ? "" : OwnerMantaghe);

            // The affected-row count is discarded, so an id that matches no cheque completes
            // without any error.
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

        }

        //Delete
        public static void Delete(Guid GchkdID,SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The row is matched only by GChkdID; if no row has that id, nothing is deleted and no
            // error is raised.
            cmd.CommandText = "DELETE FROM [tblChkd] WHERE [GChkdID] = @GChkdID";
            cmd.Parameters.AddWithValue("@GChkdID", GchkdID);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        
        /// <summary>
        /// Looks for a different cheque that has the given cheque number, so an edit can be checked
        /// against the cheque's own id; for example, editing cheque A to number 123 finds cheque B
        /// if B already uses 123.
        /// </summary>
        public static ChkdModel SelectForDuplicateChequeNo(string CheckNo, Guid GChkdID ,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The constant RowId and MaxRowId columns, both 0, are added next to the view's
            // columns so the row read by ConvertDataRowToObject also carries those two column
            // names; the GChkdId filter excludes the cheque being edited.
            cmd.CommandText = "SELECT *, 0 AS RowId, 0 AS MaxRowId FROM View_Chkd WHERE CheckNo = @CheckNo AND GChkdId <> @GChkdID";
            cmd.Parameters.AddWithValue("@CheckNo", CheckNo);
            cmd.Parameters.AddWithValue("@GChkdId", GChkdID);
            // The reader is closed before CloseConnection; for a caller's shared connection
            // under a transaction, an open reader would block the next command on that connection.
            IDataReader dr = cmd.ExecuteReader();
            // When no duplicate exists, the result is a freshly constructed ChkdModel, never null,
            // so callers must inspect its fields to tell "found" from "not found"; if several
            // duplicates exist, only the first row read is converted.
            ChkdModel ChkdResult = new ChkdModel();
            if (dr.Read()) ChkdResult = ConvertDataRowToObject(dr);
            dr.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return ChkdResult;
        }

        /// <summary>
        /// Returns the operation timeline of one cheque, one ChequeHistory per transfer-related
        /// row, in date order.
        /// </summary>
        public static List<ChequeHistory> SelectHistoryByChkdID(Guid GchkdID,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Nine SELECTs, each covering fixed OperKind codes (101, 129, 120/122, 121, 125, 13,
            // 126, 127, 128), produce the same nine columns in the same order so UNION ALL can
            // stack them by position. Each branch supplies its own fixed label, customer-name
            // source and description. Every branch except 101, 129 and 13 inner-joins tblSanad on
            // OperKind and GTransChkdMasterId, so those rows appear only when a matching tblSanad
            // row exists. The 101 branch takes its date and number from tblPardakht through
            // TransChkdMaster.GParID.
            cmd.CommandText = @"SELECT * FROM (
    SELECT dbo.tblPardakht.GPardakhtID AS GTransId, dbo.tblChkd.GChkdID, dbo.tblPardakht.PardakhtDate AS OperDate, 101 AS OperKind, 
            N'خرج کردن چک دریافتی' AS OperKindName, N'خرج چک در برگه پرداخت وجه شماره ' + dbo.tblPardakht.PardakhtNo AS [Description], 
            Sdtl_1.SubDetailName AS CustName, dbo.tblPardakht.PardakhtNo AS OperNo, tblTransChkd.RowId
    FROM  dbo.tblPardakht INNER JOIN
            dbo.tblTransChkd INNER JOIN
            dbo.TransChkdMaster ON dbo.tblTransChkd.GTransChkdMasterId = dbo.TransChkdMaster.GTransChkdMasterId INNER JOIN
            dbo.tblChkd ON dbo.tblTransChkd.GChkdID = dbo.tblChkd.GChkdID ON dbo.tblPardakht.GPardakhtID = dbo.TransChkdMaster.GParID INNER JOIN
            dbo.tblSubDetailGroup AS Sdtl_1 ON dbo.tblTransChkd.GSubDetailID_Par = Sdtl_1.GSubDetailID
    WHERE  (dbo.tblChkd.GChkdID = @GChkdID)

	UNION ALL

	SELECT dbo.tblTransChkd.GTransId, dbo.tblChkd.GChkdID, tblTransChkd.TransDate AS OperDate, tblTransChkd.OperKind, 
            N'جابجایی اسناد دریافتنی' AS OperKindName, N'جابجایی اسناد دریافتنی شماره ' + TransChkdMaster.TransChkdNo AS [Description], 
            CashName AS CustName, TransChkdMaster.TransChkdNo AS OperNo, tblTransChkd.RowId
    FROM  dbo.tblTransChkd INNER JOIN
            dbo.TransChkdMaster ON dbo.tblTransChkd.GTransChkdMasterId = dbo.TransChkdMaster.GTransChkdMasterId INNER JOIN
            dbo.tblChkd ON dbo.tblTransChkd.GChkdID = dbo.tblChkd.GChkdID INNER JOIN
            dbo.Cash ON dbo.tblTransChkd.GCashID = dbo.Cash.GCashID
    WHERE  (dbo.tblChkd.GChkdID = @GChkdID) AND dbo.tblTransChkd.OperKind = 129

	UNION ALL

	SELECT dbo.tblTransChkd.GTransChkdMasterID AS GTransId, dbo.tblTransChkd.GChkdID, dbo.tblTransChkd.TransDate AS OperDate, dbo.tblTransChkd.OperKind, 
                CASE dbo.tblTransChkd.OperKind WHEN 120 THEN N'واگذاری چک به بانک' WHEN 122 THEN N'وصول چک' END AS OperKindName, dbo.tblTransChkd.Description, 
                dbo.tblAccountNo.AccountNo + ' - ' + dbo.tblAccountNo.AccountName AS CustName, dbo.TransChkdMaster.TransChkdNo AS OperNo, tblTransChkd.RowId
    FROM  dbo.tblTransChkd INNER JOIN
            dbo.tblChkd ON dbo.tblTransChkd.GChkdID = dbo.tblChkd.GChkdID INNER JOIN
            dbo.tblSanad ON dbo.tblTransChkd.OperKind = dbo.tblSanad.OperKind AND dbo.tblTransChkd.GTransChkdMasterId = dbo.tblSanad.GOperID INNER JOIN
            dbo.tblAccountNo ON dbo.tblTransChkd.GBankId = dbo.tblAccountNo.GAccountId INNER JOIN
            dbo.TransChkdMaster ON dbo.tblTransChkd.GTransChkdMasterId = dbo.TransChkdMaster.GTransChkdMasterId
	WHERE     (dbo.tblTransChkd.GChkdID = @GChkdID) AND (dbo.tblTransChkd.OperKind IN (120, 122))
    
    UNION ALL

	SELECT dbo.tblTransChkd.GTransChkdMasterID AS GTransId, dbo.tblTransChkd.GChkdID, dbo.tblTransChkd.TransDate AS OperDate, dbo.tblTransChkd.OperKind, N'نقد کردن چک' AS OperKindName, 
            dbo.tblTransChkd.Description, dbo.Cash.CashName AS CustName, dbo.TransChkdMaster.TransChkdNo AS OperNo, tblTransChkd.RowId
	FROM  dbo.tblTransChkd INNER JOIN
            dbo.tblChkd ON dbo.tblTransChkd.GChkdID = dbo.tblChkd.GChkdID INNER JOIN
            dbo.tblSanad ON dbo.tblTransChkd.GTransChkdMasterId = dbo.tblSanad.GOperID AND dbo.tblTransChkd.OperKind = dbo.tblSanad.OperKind INNER JOIN
            dbo.Cash ON dbo.tblChkd.GCashID = dbo.Cash.GCashID INNER JOIN
            dbo.TransChkdMaster ON dbo.tblTransChkd.GTransChkdMasterId = dbo.TransChkdMaster.GTransChkdMasterId
	WHERE     (dbo.tblTransChkd.GChkdID = @GChkdID) AND dbo.tblTransChkd.OperKind = 121

	UNION ALL

	SELECT  dbo.tblTransChkd.GTransChkdMasterID AS GTransId, dbo.tblTransChkd.GChkdID, dbo.tblTransChkd.TransDate AS OperDate, dbo.tblTransChkd.OperKind, N'واخواست چک از بانک' AS OperKindName, 
            dbo.tblTransChkd.Description, dbo.tblAccountNo.AccountNo + ' - ' + dbo.tblAccountNo.AccountName AS CustName, dbo.TransChkdMaster.TransChkdNo AS OperNo, tblTransChkd.RowId
    FROM  dbo.tblTransChkd INNER JOIN
            dbo.tblChkd ON dbo.tblTransChkd.GChkdID = dbo.tblChkd.GChkdID INNER JOIN
            dbo.tblSanad ON dbo.tblTransChkd.GTransChkdMasterId = dbo.tblSanad.GOperID AND dbo.tblTransChkd.OperKind = dbo.tblSanad.OperKind INNER JOIN
            dbo.tblAccountNo ON dbo.tblTransChkd.GBankId = dbo.tblAccountNo.GAccountId INNER JOIN
            dbo.TransChkdMaster ON dbo.tblTransChkd.GTransChkdMasterId = dbo.TransChkdMaster.GTransChkdMasterId
	WHERE (dbo.tblTransChkd.GChkdID = @GChkdID) AND dbo.tblTransChkd.OperKind = 125

	UNION ALL

	SELECT dbo.tblTransChkd.GTransChkdMasterID AS GTransId, dbo.tblTransChkd.GChkdID, dbo.tblTransChkd.TransDate AS OperDate, dbo.tblTransChkd.OperKind, N'توافق تاریخ سررسید جدید' AS OperKindName, 
            dbo.tblTransChkd.[Description] + N'/ از ' + OrginalSarDate + N' به ' + SarDate, CheckSubject AS CustName, dbo.TransChkdMaster.TransChkdNo AS OperNo, tblTransChkd.RowId
    FROM  dbo.tblTransChkd INNER JOIN
			dbo.tblChkd ON dbo.tblTransChkd.GChkdID = dbo.tblChkd.GChkdID INNER JOIN
			dbo.TransChkdMaster ON dbo.tblTransChkd.GTransChkdMasterId = dbo.TransChkdMaster.GTransChkdMasterId
	WHERE  (dbo.tblTransChkd.GChkdID = @GChkdID) AND dbo.tblTransChkd.OperKind = 13

    UNION ALL

	SELECT  dbo.tblTransChkd.GTransChkdMasterID AS GTransId, dbo.tblTransChkd.GChkdID, dbo.tblTransChkd.TransDate AS OperDate, dbo.tblTransChkd.OperKind, 
            N'واخواست چک از مشتری' AS OperKindName, dbo.tblTransChkd.Description, CustName, dbo.TransChkdMaster.TransChkdNo AS OperNo, tblTransChkd.RowId
    FROM dbo.tblTransChkd INNER JOIN
        dbo.tblChkd ON dbo.tblTransChkd.GChkdID = dbo.tblChkd.GChkdID INNER JOIN
        dbo.tblSanad ON dbo.tblTransChkd.OperKind = dbo.tblSanad.OperKind AND dbo.tblTransChkd.GTransChkdMasterId = dbo.tblSanad.GOperID INNER JOIN
        dbo.TransChkdMaster ON dbo.tblTransChkd.GTransChkdMasterId = dbo.TransChkdMaster.GTransChkdMasterId OUTER APPLY 
		(SELECT TOP 1 SubDetailName AS CustName
		 FROM dbo.tblSubDetailGroup AS Sdtl INNER JOIN tblTransChkd AS TC ON  Sdtl.GSubDetailID = TC.GSubDetailID_Par 
		 WHERE TC.GChkdID = dbo.tblTransChkd.GChkdID AND TC.TransDate < dbo.tblTransChkd.TransDate 
		 ORDER BY TC.TransDate DESC) AS Parr
    WHERE (dbo.tblTransChkd.GChkdID = @GChkdID) AND (dbo.tblTransChkd.OperKind = 126) 

	UNION ALL

	SELECT     dbo.tblTransChkd.GTransChkdMasterID AS GTransId, dbo.tblTransChkd.GChkdID, dbo.tblTransChkd.TransDate AS OperDate, dbo.tblTransChkd.OperKind, N'برگشت چک به مشتری' AS OperKindName,
                        dbo.tblTransChkd.Description, dbo.tblSubDetailGroup.SubDetailName AS CustName, dbo.TransChkdMaster.TransChkdNo AS OperNo, tblTransChkd.RowId
    FROM         dbo.tblTransChkd INNER JOIN
                        dbo.tblChkd ON dbo.tblTransChkd.GChkdID = dbo.tblChkd.GChkdID INNER JOIN
                        dbo.tblSanad ON dbo.tblTransChkd.OperKind = dbo.tblSanad.OperKind AND dbo.tblTransChkd.GTransChkdMasterId = dbo.tblSanad.GOperID INNER JOIN
                        dbo.TransChkdMaster ON dbo.tblTransChkd.GTransChkdMasterId = dbo.TransChkdMaster.GTransChkdMasterId LEFT OUTER JOIN
                        dbo.tblSubDetailGroup ON dbo.tblChkd.GSubDetailId_Dar = dbo.tblSubDetailGroup.GSubDetailID
    WHERE     (dbo.tblTransChkd.GChkdID = @GChkdID) AND (dbo.tblTransChkd.OperKind = 127)

	UNION ALL

	SELECT     dbo.tblTransChkd.GTransChkdMasterID AS GTransId, dbo.tblTransChkd.GChkdID, dbo.tblTransChkd.TransDate AS OperDate, dbo.tblTransChkd.OperKind, N'عودت چک خرج شده از مشتری' AS OperKindName,
                        dbo.tblTransChkd.Description, dbo.tblSubDetailGroup.SubDetailName AS CustName, dbo.TransChkdMaster.TransChkdNo AS OperNo, tblTransChkd.RowId
    FROM         dbo.tblTransChkd INNER JOIN
                        dbo.tblChkd ON dbo.tblTransChkd.GChkdID = dbo.tblChkd.GChkdID INNER JOIN
                        dbo.tblSanad ON dbo.tblTransChkd.OperKind = dbo.tblSanad.OperKind AND dbo.tblTransChkd.GTransChkdMasterId = dbo.tblSanad.GOperID INNER JOIN
                        dbo.TransChkdMaster ON dbo.tblTransChkd.GTransChkdMasterId = dbo.TransChkdMaster.GTransChkdMasterId LEFT OUTER JOIN
                        dbo.tblSubDetailGroup ON dbo.tblChkd.GSubDetailId_Dar = dbo.tblSubDetailGroup.GSubDetailID
    WHERE     (dbo.tblTransChkd.GChkdID = @GChkdID) AND (dbo.tblTransChkd.OperKind = 128) ) MMM
ORDER BY OperDate, RowId";
            // A single parameter serves all nine branches, since each WHERE refers to the same
            // @GChkdID name.
            cmd.Parameters.AddWithValue("@GChkdID", GchkdID);
            List<ChequeHistory> results = new List<ChequeHistory>();
            IDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                ChequeHistory row = new ChequeHistory();
                // RowId is parsed through its string form; a NULL RowId would give an empty string
                // here and int.Parse would throw.
                row.RowId = int.Parse(dr["RowId"].ToString());
                // A NULL CustName or Description, as produced by the outer apply or left join
                // above, becomes an empty string because DBNull.ToString returns String.Empty.
                row.CustomerName = dr["CustName"].ToString();
                row.Description = dr["Description"].ToString();
                row.OperNo = dr["OperNo"].ToString();
                // OperDate is kept as the string form of the column; GTransId, GChkdID and
                // OperKind are selected but not copied into the result.
                row.OperDate = dr["OperDate"].ToString();
                row.OperKindName = dr["OperKindName"].ToString();
                results.Add(row);
            }
            dr.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return results;
        }
        /// <summary>
        /// Proposes the next back number for cheques received between the two dates, returned as a
        /// string.
        /// </summary>
        public static string SelectMaxBackNumber(string FromDate ,string ToDate,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // BackNumber is cast to BIGINT before MAX, so ordering is numeric: stored values "7",
            // "12" and "9" give 12 + 1 = 13, where a text comparison would pick "9". With no
            // cheques in the range, ISNULL turns the NULL maximum into 0 and the result is 1.
            // BETWEEN includes both end dates.
            cmd.CommandText = "SELECT ISNULL(MAX(CAST(BackNumber AS BIGINT)), 0) + 1 FROM TblChkd WHERE DaryaftDate BETWEEN @FromDate AND @ToDate";
            cmd.Parameters.AddWithValue("FromDate", FromDate);
            cmd.Parameters.AddWithValue("ToDate", ToDate);
            // Starts empty so that a failed query returns "" instead of a number.
            string MaximumNumber = "";
            try
            {
                // Any exception, including a BackNumber that cannot be cast to BIGINT, is
                // swallowed, and execution continues to CloseConnection with the empty result.
                MaximumNumber = (cmd.ExecuteScalar()).ToString();
            }
            catch { }
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return MaximumNumber;
        }

        /// <summary>
        /// Loads every row of the Cash table into CashModel objects, with no filter or ordering.
        /// </summary>
        public static List<CashModel> SelectAllCash(
           SqlConnection sqlcon = null,
           SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM Cash";
            List<CashModel> results = new List<CashModel>();
            IDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                CashModel row = new CashModel();
                // Each nullable id or amount column is checked against DBNull before parsing, so a
                // NULL column leaves the model property at its default value. Ids are rebuilt from
                // their string form with new Guid(string).
                if (dr["GAccDarID"] != DBNull.Value) row.GAccDarID = new Guid(dr["GAccDarID"].ToString());
                if (dr["GAccID"] != DBNull.Value) row.GAccID = new Guid(dr["GAccID"].ToString());
                if (dr["GCashID"] != DBNull.Value) row.GCashID = new Guid(dr["GCashID"].ToString());
                // CashName is not checked; a NULL name becomes an empty string through
                // DBNull.ToString.
                row.CashName = dr["CashName"].ToString();
                if (dr["CurrentPrice"] != DBNull.Value) row.CurrentPrice = decimal.Parse(dr["CurrentPrice"].ToString());
                if (dr["GDarTafzilID"] != DBNull.Value) row.GDarTafzilID = new Guid(dr["GDarTafzilID"].ToString());
                if (dr["GDarTafzilID5"] != DBNull.Value) row.GDarTafzilID5 = new Guid(dr["GDarTafzilID5"].ToString());
                if (dr["GDarTafzilID6"] != DBNull.Value) row.GDarTafzilID6 = new Guid(dr["GDarTafzilID6"].ToString());
                if (dr["FirstPrice"] != DBNull.Value) row.FirstPrice = decimal.Parse(dr["FirstPrice"].ToString());
                if (dr["GTafzilID"] != DBNull.Value) row.GTafzilID = new Guid(dr["GTafzilID"].ToString());
                if (dr["GTafzilID5"] != DBNull.Value) row.GTafzilID5 = new Guid(dr["GTafzilID5"].ToString());
                if (dr["GTafzilID6"] != DBNull.Value) row.GTafzilID6 = new Guid(dr["GTafzilID6"].ToString());
                results.Add(row);
            }
            // The reader is closed before CloseConnection, as in the other reader-based methods,
            // so a shared connection is free for the next command.
            dr.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return results;
        }

        /// <summary>
        /// Loads every row of TblAccountNo into AccountNoModel objects using the same per-column
        /// DBNull checks as SelectAllCash.
        /// </summary>
        public static List<AccountNoModel> SelectAllAccountNo(
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM TblAccountNo";
            List<AccountNoModel> results = new List<AccountNoModel>();
            IDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                AccountNoModel row = new AccountNoModel();
                // Amounts go through decimal.Parse on the column's string form and are set only
                // when the column is non-null.
                if (dr["AccFirstPrice"] != DBNull.Value) row.AccFirstPrice = decimal.Parse(dr["AccFirstPrice"].ToString());
                if (dr["GAccID"] != DBNull.Value) row.GAccID = new Guid(dr["GAccID"].ToString());
                if (dr["GAccountId"] != DBNull.Value) row.GAccountId = new Guid(dr["GAccountId"].ToString());
                // AccountName, AccountNo and, further down, Description are read without a DBNull
                // check, so NULLs become empty strings rather than nulls.
                row.AccountName = dr["AccountName"].ToString();
                row.AccountNo = dr["AccountNo"].ToString();
                if (dr["AccPrice"] != DBNull.Value) row.AccPrice = decimal.Parse(dr["AccPrice"].ToString());
                if (dr["GAccSubDetailID4"] != DBNull.Value) row.GAccSubDetailID4 = new Guid(dr["GAccSubDetailID4"].ToString());
                if (dr["GAccSubDetailID5"] != DBNull.Value) row.GAccSubDetailID5 = new Guid(dr["GAccSubDetailID5"].ToString());
                if (dr["GAccSubDetailID6"] != DBNull.Value) row.GAccSubDetailID6 = new Guid(dr["GAccSubDetailID6"].ToString());
                // The bank, Darj and account groups each carry three sub-detail ids (4, 5, 6), and
                // each id is copied independently, so a row can have some set and others left at
                // the default Guid.
                if (dr["GBankID"] != DBNull.Value) row.GBankID = new Guid(dr["GBankID"].ToString());
                if (dr["GBankSubDetailID4"] != DBNull.Value) row.GBankSubDetailID4 = new Guid(dr["GBankSubDetailID4"].ToString());
                if (dr["GBankSubDetailID5"] != DBNull.Value) row.GBankSubDetailID5 = new Guid(dr["GBankSubDetailID5"].ToString());
                if (dr["GBankSubDetailID6"] != DBNull.Value) row.GBankSubDetailID6 = new Guid(dr["GBankSubDetailID6"].ToString());
                if (dr["GDarjID"] != DBNull.Value) row.GDarjID = new Guid(dr["GDarjID"].ToString());
                if (dr["GDarjSubDetailID4"] != DBNull.Value) row.GDarjSubDetailID4 = new Guid(dr["GDarjSubDetailID4"].ToString());
                if (dr["GDarjSubDetailID5"] != DBNull.Value) row.GDarjSubDetailID5 = new Guid(dr["GDarjSubDetailID5"].ToString());
                if (dr["GDarjSubDetailID6"] != DBNull.Value) row.GDarjSubDetailID6 = new Guid(dr["GDarjSubDetailID6"].ToString());
                row.Description = dr["Description"].ToString();
                results.Add(row);
            }
            // Closing the reader before CloseConnection frees a shared connection for whatever
            // command the caller runs next.
            dr.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return results;
        }
        #endregion

    }
}
