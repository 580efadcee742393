/*
 * Reads check records from tblChkd together with their transaction history in tblTransChkd, either
 * as model lists, scalar lookups or a month-by-month summary DataSet. Every method follows the
 * same sequence: DpaConnectionManager.ConfigureCommand builds a command from the optional
 * connection, transaction and database name, parameters are bound, the command is executed, and
 * CloseConnection receives the command's connection and the caller's transaction. The methods
 * share no state apart from the database. Transaction OperKind codes 125 and 126 recur across
 * several queries, and SelectReport translates them, with 120 to 122 and 127, into check status
 * codes.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using JalnovoAccModel;
using DPA.CommonLibrary;
using System.Data;
using UserAccessModel;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace CaldaNia
{
    public sealed partial class ChkdDAL
    {
        /// <summary>
        /// Returns checks whose SarDate lies between FromDate and ToDate and whose most recent
        /// transaction up to ToDate has OperKind equal to ChkdStatusCode, ordered by GChkdID. "Most
        /// recent" means the highest TransID, not the latest TransDate. Because the WHERE clause
        /// tests a column of the left-joined ChkdStatus subquery, checks with no such transaction
        /// never appear.
        /// </summary>
        public static List<ChkdModel> SelectReport(string FromDate, string ToDate, object ChkdStatusCode, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The arguments are null and empty values, not this method's sqlcon and sqlTran, and
            // the call runs before this method's own command is configured.
            ChkdDAL.UpdatePriority(null, null, "");
            SqlCommand sqlCom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The subquery takes MAX(TransID) per check among transactions dated on or before
            // @ToDate. It joins back to fetch that transaction and discards it if its OperKind is
            // 99, so a check whose last transaction is 99 drops out. The CASE maps that OperKind
            // to a status code, for example 125 to 6 and 126 to 5, and falls back to
            // Ckd.CheckStatus otherwise. DaryaftType is one of two fixed labels, chosen by whether
            // Ckd.OperKind is 99.
            sqlCom.CommandText = @"SELECT Ckd.ChkdID, Ckd.GChkdID, Ckd.CheckNo, Ckd.SarDate, Ckd.CheckPrice, Ckd.CheckFor, Ckd.CheckSubject, Ckd.DaryaftDate, 
    CASE Ckd.OperKind WHEN 99 THEN N'اول دوره' ELSE N'دریافت وجه' END AS DaryaftType, Ckd.HesabNo, Ckd.BranchName, Ckd.GCashID, 
    Ckd.GParID, Ckd.GDarJarID, Ckd.DarJarDate, Ckd.BackNumber, dbo.Cash.GAccID, dbo.Cash.GTafzilID, dbo.Cash.GTafzilID5, 
	dbo.Cash.GTafzilID6, dbo.Cash.GAccDarID, dbo.Cash.GDarTafzilID, dbo.Cash.GDarTafzilID6, dbo.Cash.GDarTafzilID5, 
    dbo.Cash.CashName, Ckd.VosolDate, Ta.AccountNo, Ta.AccountName, Ta.GAccID AS GAccountNoAccId, Ta.GBankID, Ta.GDarjID, 
	Ta.GAccSubDetailID4, Ta.GAccSubDetailID5, Ta.GAccSubDetailID6, Ta.GBankSubDetailID4, Ta.GBankSubDetailID5, Ta.GBankSubDetailID6, 
	Ta.GDarjSubDetailID4, Ta.GDarjSubDetailID5, Ckd.GAccountId, Ta.GDarjSubDetailID6, Ta.BankTypeId, Ckd.NaghdDate, Ckd.VakhastFromBankDate, 
	Ckd.ReturnFromCustomerDate, Ckd.VakhastFromCustomerDate, Ckd.ReturnToCustomerDate, Ckd.GSubDetailId_Dar, Ckd.GSubDetailId_Par, 
	SdtlD.SubDetailCode AS SubDetailCode_Dar, SdtlD.SubDetailName AS SubDetailName_Dar, SdtlP.SubDetailCode AS SubDetailCode_Par, 
	SdtlP.SubDetailName AS SubDetailName_Par, dbo.Cash.GAccVakhId, dbo.Cash.GVakhTafzilId, Cash.GVakhTafzilId5, Cash.GVakhTafzilId6, Ckd.GOperID, Ckd.OperKind, Ckd.DaryaftTypeCode, 
	CASE ISNULL(ChkdStatus.LastStatusInDateCode, 0) WHEN 120 THEN 1 WHEN 121 THEN 2 WHEN 122 THEN 3 WHEN 125 THEN 6 WHEN 126 THEN 5 WHEN 127 THEN 4 ELSE Ckd.CheckStatus END AS ChkdStatusCode,
    IsRegSayad, SayadDate, SayadPeygiriNo, SayadDesc
FROM dbo.tblChkd AS Ckd LEFT OUTER JOIN dbo.Cash ON Ckd.GCashID = dbo.Cash.GCashID LEFT OUTER JOIN
     dbo.tblSubDetailGroup AS SdtlD ON Ckd.GSubDetailId_Dar = SdtlD.GSubDetailID LEFT OUTER JOIN
	 dbo.tblSubDetailGroup AS SdtlP ON Ckd.GSubDetailId_Par = SdtlP.GSubDetailID LEFT OUTER JOIN
     dbo.tblAccountNo AS Ta ON Ckd.GAccountId = Ta.GAccountId LEFT OUTER JOIN
	(SELECT Tch.GTransID, ChkdTrans.GChkdID, Tch.TransDate, Tch.TransNo, Tch.FinancialYear, Tch.OperKind AS LastStatusInDateCode
     FROM ( SELECT TOP (100) PERCENT MAX(Tchd.TransID) AS TransID, Ch.GChkdID
			FROM  dbo.tblChkd AS Ch INNER JOIN dbo.tblTransChkd AS Tchd ON Ch.GChkdID = Tchd.GChkdID
			WHERE Tchd.TransDate <= @ToDate
			GROUP BY Ch.GChkdID
			ORDER BY Ch.GChkdID, TransID DESC) AS ChkdTrans INNER JOIN dbo.tblTransChkd AS Tch ON ChkdTrans.TransID = Tch.TransID
     WHERE Tch.OperKind <> 99) AS ChkdStatus ON ChkdStatus.GChkdID = Ckd.GChkdID 
WHERE  (Ckd.SarDate BETWEEN @FromDate AND @ToDate) AND ChkdStatus.LastStatusInDateCode = @ChkdStatusCode
ORDER BY Ckd.GChkdID";

            sqlCom.Parameters.AddWithValue("@FromDate", FromDate);
            sqlCom.Parameters.AddWithValue("@ToDate", ToDate);
            // This value is compared with the raw OperKind (LastStatusInDateCode), not with the
            // mapped ChkdStatusCode column. To select rows reported with status 6, pass 125.
            // AddWithValue infers the SQL type from the runtime type of this object.
            sqlCom.Parameters.AddWithValue("@ChkdStatusCode", ChkdStatusCode);

            // The reader is drained completely before it is closed further down.
            IDataReader reader = sqlCom.ExecuteReader();

            List<ChkdModel> LstChkd = new List<ChkdModel>();
            while (reader.Read())
            {
                ChkdModel Chkd = new ChkdModel();
                #region Fill Model

                // ChkdID and GChkdID are parsed without a null check, so a NULL in either column
                // would render as an empty string and make the parse throw.
                Chkd.ChkdID = int.Parse(reader["ChkdID"].ToString());
                Chkd.GChkdID = new Guid(reader["GChkdID"].ToString());
                Chkd.CheckNo = reader["CheckNo"].ToString();
                Chkd.DaryaftType = reader["DaryaftType"].ToString();
                Chkd.SarDate = reader["SarDate"].ToString();
                // DBNull.ToString() yields an empty string, so this test leaves CheckPrice at its
                // model default when the column is NULL. The same idiom guards GOperID, OperKind
                // and DaryaftTypeCode.
                if (reader["CheckPrice"].ToString() != string.Empty)
                    Chkd.CheckPrice = decimal.Parse(reader["CheckPrice"].ToString());
                Chkd.CheckFor = reader["CheckFor"].ToString();
                Chkd.CheckSubject = reader["CheckSubject"].ToString();
                Chkd.DaryaftDate = reader["DaryaftDate"].ToString();
                if (reader["GOperID"].ToString() != string.Empty)
                    Chkd.GOperID = new Guid(reader["GOperID"].ToString());
                if (reader["OperKind"].ToString() != string.Empty)
                    Chkd.OperKind = byte.Parse(reader["OperKind"].ToString());
                // DaryaftTypeCode defaults to 1 and is overwritten only when the column holds a
                // value.
                Chkd.DaryaftTypeCode = 1;
                if (reader["DaryaftTypeCode"].ToString() != string.Empty)
                    Chkd.DaryaftTypeCode = byte.Parse(reader["DaryaftTypeCode"].ToString());
                // CheckStatus receives the mapped status from the query's CASE, for example "6"
                // for a last transaction of 125, while EndStatusCode is always blank here.
                Chkd.EndStatusCode = "";
                Chkd.CheckStatus = reader["ChkdStatusCode"].ToString();
                Chkd.HesabNo = reader["HesabNo"].ToString();
                Chkd.BackNumber = reader["BackNumber"].ToString();
                Chkd.BranchName = reader["BranchName"].ToString();
                Chkd.DarJarDate = reader["DarJarDate"].ToString();
                Chkd.VosolDate = reader["VosolDate"].ToString();
                Chkd.NaghdDate = reader["NaghdDate"].ToString();
                Chkd.VakhastFromBankDate = reader["VakhastFromBankDate"].ToString();
                Chkd.VakhastFromCustomerDate = reader["VakhastFromCustomerDate"].ToString();
                Chkd.ReturnToCustomerDate = reader["ReturnToCustomerDate"].ToString();
                Chkd.ReturnFromCustomerDate = reader["ReturnFromCustomerDate"].ToString();
                // Guid columns coming from left joins may be NULL. Here the check is against
                // DBNull.Value directly, which has the same effect as the empty-string test above.
                if (reader["GSubDetailId_Dar"] != DBNull.Value)
                    Chkd.GSubDetailId_Dar = new Guid(reader["GSubDetailId_Dar"].ToString());
                Chkd.SubDetailCode_Dar = reader["SubDetailCode_Dar"].ToString();
                Chkd.SubDetailName_Dar = reader["SubDetailName_Dar"].ToString();
                if (reader["GSubDetailId_Par"] != DBNull.Value)
                    Chkd.GSubDetailId_Par = new Guid(reader["GSubDetailId_Par"].ToString());
                Chkd.SubDetailCode_Par = reader["SubDetailCode_Par"].ToString();
                Chkd.SubDetailName_Par = reader["SubDetailName_Par"].ToString();
                #region Cash
                // The Cash block runs only when the check has a GCashID. Without one, the left
                // join to dbo.Cash gives NULLs for all of its columns. CashName is copied both
                // into the nested Cash object and onto the check itself.
                if (reader["GCashID"].ToString() != string.Empty)
                {
                    Chkd.GCashID = new Guid(reader["GCashID"].ToString());
                    if( reader["GAccDarID"] != DBNull.Value)
                        Chkd.Cash.GAccDarID = new Guid(reader["GAccDarID"].ToString());
                    if (reader["GAccID"] != DBNull.Value)
                        Chkd.Cash.GAccID = new Guid(reader["GAccID"].ToString());
                    Chkd.Cash.GCashID = new Guid(reader["GCashID"].ToString());
                    Chkd.Cash.CashName = reader["CashName"].ToString();
                    Chkd.CashName = reader["CashName"].ToString();
                    if (reader["GDarTafzilID"] != DBNull.Value)
                        Chkd.Cash.GDarTafzilID = new Guid(reader["GDarTafzilID"].ToString());
                    if (reader["GDarTafzilID5"] != DBNull.Value)
                        Chkd.Cash.GDarTafzilID5 = new Guid(reader["GDarTafzilID5"].ToString());
                    if (reader["GDarTafzilID6"] != DBNull.Value)
                        Chkd.Cash.GDarTafzilID6 = new Guid(reader["GDarTafzilID6"].ToString());
                    if (reader["GTafzilID"] != DBNull.Value)
                        Chkd.Cash.GTafzilID = new Guid(reader["GTafzilID"].ToString());
                    if (reader["GTafzilID5"] != DBNull.Value)
                        Chkd.Cash.GTafzilID5 = new Guid(reader["GTafzilID5"].ToString());
                    if (reader["GTafzilID6"] != DBNull.Value)
                        Chkd.Cash.GTafzilID6 = new Guid(reader["GTafzilID6"].ToString());
                    if (reader["GAccVakhId"] != DBNull.Value)
                        Chkd.Cash.GAccVakhId = new Guid(reader["GAccVakhId"].ToString());
                    if (reader["GVakhTafzilId"] != DBNull.Value)
                        Chkd.Cash.GVakhTafzilId = new Guid(reader["GVakhTafzilId"].ToString());
                    if (reader["GVakhTafzilId6"] != DBNull.Value)
                        Chkd.Cash.GVakhTafzilId6 = new Guid(reader["GVakhTafzilId6"].ToString());
                }
                #endregion

                // GParID and GDarJarID come straight from tblChkd and keep their default when
                // NULL.
                if (reader["GParID"].ToString() != string.Empty)
                    Chkd.GParID = new Guid(reader["GParID"].ToString());

                if (reader["GDarJarID"].ToString() != string.Empty)
                    Chkd.GDarJarID = new Guid(reader["GDarJarID"].ToString());

                #region AccountNo
                // Account fields come from the left join to tblAccountNo and are filled only when
                // the check references an account. AccountName is stored both on the nested
                // AccountNo object and on the check.
                if (reader["GAccountId"].ToString() != string.Empty)
                {
                    Chkd.GAccountId = new Guid(reader["GAccountId"].ToString());
                    if (reader["GAccountNoAccID"] != DBNull.Value)
                        Chkd.AccountNo.GAccID = new Guid(reader["GAccountNoAccID"].ToString());
                    if (reader["GAccountId"] != DBNull.Value)
                        Chkd.AccountNo.GAccountId = new Guid(reader["GAccountId"].ToString());
                    Chkd.AccountNo.AccountName = reader["AccountName"].ToString();
                    Chkd.AccountName = reader["AccountName"].ToString();
                    Chkd.AccountNo.AccountNo = reader["AccountNo"].ToString();
                    if (reader["GAccSubDetailID4"] != DBNull.Value)
                        Chkd.AccountNo.GAccSubDetailID4 = new Guid(reader["GAccSubDetailID4"].ToString());
                    if (reader["GAccSubDetailID5"] != DBNull.Value)
                        Chkd.AccountNo.GAccSubDetailID5 = new Guid(reader["GAccSubDetailID5"].ToString());
                    if (reader["GAccSubDetailID6"] != DBNull.Value)
                        Chkd.AccountNo.GAccSubDetailID6 = new Guid(reader["GAccSubDetailID6"].ToString());
                    if (reader["GBankID"] != DBNull.Value)
                        Chkd.AccountNo.GBankID = new Guid(reader["GBankID"].ToString());
                    if (reader["GBankSubDetailID4"] != DBNull.Value)
                        Chkd.AccountNo.GBankSubDetailID4 = new Guid(reader["GBankSubDetailID4"].ToString());
                    if (reader["GBankSubDetailID5"] != DBNull.Value)
                        Chkd.AccountNo.GBankSubDetailID5 = new Guid(reader["GBankSubDetailID5"].ToString());
                    if (reader["GBankSubDetailID6"] != DBNull.Value)
                        Chkd.AccountNo.GBankSubDetailID6 = new Guid(reader["GBankSubDetailID6"].ToString());
                    if (reader["GDarjID"] != DBNull.Value)
                        Chkd.AccountNo.GDarjID = new Guid(reader["GDarjID"].ToString());
                    if (reader["GDarjSubDetailID4"] != DBNull.Value)
                        Chkd.AccountNo.GDarjSubDetailID4 = new Guid(reader["GDarjSubDetailID4"].ToString());
                    if (reader["GDarjSubDetailID5"] != DBNull.Value)
                        Chkd.AccountNo.GDarjSubDetailID5 = new Guid(reader["GDarjSubDetailID5"].ToString());
                    if (reader["GDarjSubDetailID6"] != DBNull.Value)
                        Chkd.AccountNo.GDarjSubDetailID6 = new Guid(reader["GDarjSubDetailID6"].ToString());
                }
                #endregion

                #endregion

                // Every row that was read is added, so the list is empty rather than null when
                // nothing matches.
                LstChkd.Add(Chkd);
            }
            // The reader is closed before the connection is handed back, because a SqlConnection
            // without MARS allows only one open reader at a time and the connection may belong to
            // the caller.
            reader.Close();
            DpaConnectionManager.CloseConnection(sqlCom.Connection, sqlTran);
            return LstChkd;
        }

        /// <summary>
        /// Returns the earliest TransDate of this check's transactions with OperKind 125, the code
        /// SelectReport maps to status 6. MIN over no rows is NULL, and ISNULL turns that into an
        /// empty string.
        /// </summary>
        public static string GetFirstVakhastFromBank(ChkdModel item, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            string sC = @"SELECT ISNULL(MIN(TransDate), '') AS MinVakhastId
                                FROM   tblTransChkd
                                WHERE  OperKind = 125 AND 
                                    GChkdID = @GChkdID ";
            sqlCom.CommandText = sC;
            sqlCom.Parameters.AddWithValue("@GChkdId", item.GChkdID);
            // An aggregate query always yields one row, so ExecuteScalar returns a value here and
            // ToString is called on it.
            string res = sqlCom.ExecuteScalar().ToString();
            DpaConnectionManager.CloseConnection(sqlCom.Connection, sqlTran);
            return res;
        }

        /// <summary>
        /// Same lookup as GetFirstVakhastFromBank, but for OperKind 126, which SelectReport maps to
        /// status 5. It also returns an empty string when no such transaction exists.
        /// </summary>
        public static string GetFirstVakhastFromCustomer(ChkdModel item, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            string sC = @"SELECT ISNULL(MIN(TransDate), '') AS MinVakhastId
                                FROM   tblTransChkd
                                WHERE  OperKind = 126 AND 
                                    GChkdID = @GChkdID ";
            sqlCom.CommandText = sC;
            sqlCom.Parameters.AddWithValue("@GChkdId", item.GChkdID);
            string res = sqlCom.ExecuteScalar().ToString();
            DpaConnectionManager.CloseConnection(sqlCom.Connection, sqlTran);
            return res;
        }

        /// <summary>
        /// Sums CheckPrice for checks whose GSubDetailId_Dar matches, whose DaryaftTypeCode is 1,
        /// and whose status is NULL or blank, '1', '5' or '6'. It also counts status '0' when
        /// SarDate is strictly after the given SarDate. A status '0' check with SarDate equal to
        /// the argument is therefore excluded. ISNULL makes the result 0 when nothing matches, so
        /// the decimal parse has a number to read.
        /// </summary>
        public static decimal SelectChequePriceByDate(Guid GSubDetailID, string SarDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCom.CommandText = @"SELECT ISNULL(SUM(CheckPrice), 0) AS CheckPrice
FROM dbo.tblChkd
WHERE GSubDetailId_Dar = @GSubDetailID 
	AND DaryaftTypeCode = 1
	AND (ISNULL(CheckStatus, ' ') IN (' ', '1', '5', '6')
	OR  (ISNULL(CheckStatus, ' ') = '0' AND SarDate > @SarDate))";
            sqlCom.Parameters.AddWithValue("@GSubDetailID", GSubDetailID);
            sqlCom.Parameters.AddWithValue("@SarDate", SarDate);
            decimal res = decimal.Parse(sqlCom.ExecuteScalar().ToString());
            DpaConnectionManager.CloseConnection(sqlCom.Connection, sqlTran);
            return res;
        }

        /// <summary>
        /// Builds one row per year and month. It reads the year from characters 1 to 4 and the
        /// month from characters 6 and 7 of SarDate or CheckDate. From tblChkd, a blank status
        /// counts toward the near-cash total and '1' toward the near-bank total; from
        /// tblCheckDetail, rows with CheckStatus 1 form the paid total. For example, near cash 100,
        /// near bank 50 and paid 30 give received 150 and a difference of 120. Months whose three
        /// totals add to zero are removed by HAVING, and month codes missing from dbo.Month are
        /// dropped by the inner join.
        /// </summary>
        public static DataSet SelectReportInMonth(string FromDate, string ToDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName  ="")
        {
            string cText = @"SELECT dbo.[Month].[MonthName] + ' ' + Cheques.cYear AS [سال و ماه], SUM(Cheques.SumNearCash) AS [جمع چکهای نزد صندوق], SUM(Cheques.SumNearBank) 
	AS [جمع چکهای درجریان وصول], SUM(Cheques.SumNearCash) + SUM(Cheques.SumNearBank) AS [جمع چکهای دریافتی], SUM(Cheques.SumChkpPrice) 
	AS [جمع چکهای پرداختی], SUM(Cheques.SumNearCash) + SUM(Cheques.SumNearBank) - SUM(Cheques.SumChkpPrice) AS [اختلاف مبلغ چکهای دریافتی و پرداختی] 
FROM (SELECT SUBSTRING(SarDate, 1, 4) AS cYear, SUBSTRING(SarDate, 6, 2) AS cMonth, 
			SUM(CASE ISNULL(LTRIM(RTRIM(CheckStatus)), '') WHEN '' THEN CheckPrice ELSE 0 END) AS SumNearCash,
			SUM(CASE ISNULL(LTRIM(RTRIM(CheckStatus)), '') WHEN '1' THEN CheckPrice ELSE 0 END)  AS SumNearBank, 0 AS SumChkdPrice, 0 AS SumChkpPrice, 0 AS Remain
		FROM tblChkd
		WHERE SarDate BETWEEN @FromDate AND @ToDate
		GROUP BY SUBSTRING(SarDate, 1, 4), SUBSTRING(SarDate, 6, 2) 
		UNION ALL 
		SELECT SUBSTRING(CheckDate, 1, 4) AS cYear, SUBSTRING(CheckDate, 6, 2) AS cMonth, 
			0 AS SumNearCash, 0 AS SumNearBank, 0 AS SumChkdPrice, SUM(CheckPrice) AS SumChkpPrice, 0 AS Remain
		FROM tblCheckDetail
		WHERE CheckDate BETWEEN @FromDate AND @ToDate AND CheckStatus = 1
		GROUP BY SUBSTRING(CheckDate, 1, 4), SUBSTRING(CheckDate, 6, 2)) AS Cheques INNER JOIN
                        dbo.Month ON Cheques.cMonth = dbo.Month.MonthCode
GROUP BY Cheques.cYear, Cheques.cMonth, dbo.[Month].[MonthName]
HAVING SUM(Cheques.SumNearCash) + SUM(Cheques.SumNearBank) + SUM(Cheques.SumChkpPrice) <> 0
ORDER BY Cheques.cYear, Cheques.cMonth";
            // The query text is complete before the command is configured. Only the date bounds
            // are bound as parameters.
            SqlCommand sqlCom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCom.CommandText = cText;
            sqlCom.Parameters.AddWithValue("@FromDate", FromDate);
            sqlCom.Parameters.AddWithValue("@ToDate", ToDate);

            // The result comes back as a DataSet whose column captions are the fixed headings
            // written in the query.
            DataSet ds = DpaConnectionManager.ExecuteDataset(sqlCom);
            DpaConnectionManager.CloseConnection(sqlCom.Connection, sqlTran);
            return ds;
        }

        /// <summary>
        /// Reports whether this check has any transaction with OperKind 125 or 126 dated strictly
        /// before TransDate. A transaction on the same date does not count.
        /// </summary>
        public static bool HaveVakhastBefore(Guid GChkdID, string TransDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCom.CommandText = @"SELECT TOP 1 1 FROM dbo.tblTransChkd
WHERE  OperKind IN (125, 126) AND TransDate < @TransDate AND GChkdID = @GChkdID";
            sqlCom.Parameters.AddWithValue("@GChkdID", GChkdID);
            sqlCom.Parameters.AddWithValue("@TransDate", TransDate);

            bool res = false;
            object obj = sqlCom.ExecuteScalar();
            // With TOP 1 1 and no matching row, ExecuteScalar returns null, so the null test must
            // come before the value comparison.
            if (obj != null && obj.ToString() == "1")
                res = true;

            DpaConnectionManager.CloseConnection(sqlCom.Connection, sqlTran);
            return res;
            
        }

        /// <summary>
        /// Extends the date-only overload with a tie-break inside a single date. A 125 or 126
        /// transaction on the same TransDate counts if its RowId is lower. For example, with RowId
        /// 7, a same-day 126 at RowId 5 returns true, while one at RowId 9 does not.
        /// </summary>
        public static bool HaveVakhastBefore(Guid GChkdID, String TransDate, int RowId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCom.CommandText = @"SELECT TOP 1 1 FROM dbo.tblTransChkd
WHERE GChkdID = @GChkdID AND OperKind IN (125, 126) 
    AND (TransDate < @TransDate OR (TransDate = @TransDate AND RowId < @RowId))";
            sqlCom.Parameters.AddWithValue("@GChkdID", GChkdID);
            sqlCom.Parameters.AddWithValue("@TransDate", TransDate);
            sqlCom.Parameters.AddWithValue("@RowId", RowId);

            bool res = false;
            object obj = sqlCom.ExecuteScalar();
            // The result is true only when a row came back. Otherwise the method returns false and
            // the connection is still passed to CloseConnection.
            if (obj != null && obj.ToString() == "1")
                res = true;

            DpaConnectionManager.CloseConnection(sqlCom.Connection, sqlTran);
            return res;
            
        }


    }
}
