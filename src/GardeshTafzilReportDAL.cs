/*
 * Builds SQL Server report queries over voucher lines (tblSanadrad joined to tblSanad) and maps
 * each result row to a report model. The reports are debit and credit sums per sub-detail, sums
 * per account, and per-line listings, most with currency-amount sums and some with running
 * balances. Every public method follows the same path: optional exclusion clauses from three
 * flags, a command from DorsanexConnectionManager.ConfigureCommand, SQL text built by string
 * concatenation with values bound through AddWithValue, a read loop through a private
 * ConvertDataRowToObject helper, then closing the reader and passing the connection and caller's
 * transaction to CloseConnection. A sub-detail can sit on a line in any of three columns
 * (GSubDetailID, GSubDetailID5, GSubDetailID6), so queries either match all three with OR or sum
 * three UNION ALL branches. Many queries start with the text of AHelper.SdtlCond and read the
 * temporary table #Sdtl, and no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using DORSANEX.CommonLibrary;
using JalnovoAccModel;
using System.Data.SqlClient;

namespace CaldaNia
{
    /// <summary>
    /// Every member is static and each public method is self-contained: it gets its command from
    /// the connection manager with the optional connection, transaction and database name, and
    /// hands the same transaction back when it closes. Callers can therefore run several reports
    /// inside one transaction by passing the same sqlcon and sqlTran to each call.
    /// </summary>
    public sealed class GardeshTafzilReportDAL
    {
        private GardeshTafzilReportDAL()
        {
            // Prevents instantiation of this class. This is a static class
        }

        #region شرایط 3 سطوح و 6 حسابی
        
        #region Private Methods
        /// <summary>
        /// Maps one aggregated sub-detail row, which must carry GDetailID, GSubDetailID, SumCredit,
        /// SumDebit, DetailName, SubDetailCode and AccName; the AccName column goes into
        /// SubDetailName. Each value passes through ToString, so a DBNull becomes an empty string,
        /// and then the Guid constructor or decimal.Parse throws FormatException. decimal.Parse
        /// uses the current culture, so the decimal separator in the text must match it.
        /// </summary>
        static private GardeshTafzilReportModel ConvertDataRowToObject(System.Data.IDataReader iDataReader)
        {
            GardeshTafzilReportModel tmp = new GardeshTafzilReportModel();

            tmp.GDetailID = new Guid(iDataReader["GDetailID"].ToString());
            tmp.GSubDetailID = new Guid(iDataReader["GSubDetailID"].ToString());
            tmp.SumCredit = decimal.Parse(iDataReader["SumCredit"].ToString());
            tmp.SumDebit = decimal.Parse(iDataReader["SumDebit"].ToString());
            // Both remainders start at zero here; the only caller in this class,
            // SelectSubDetailGardeshNew, fills in the currency sums and leaves these two at zero.
            tmp.CreditRem = decimal.Zero;
            tmp.DebitRem = decimal.Zero;
            tmp.DetailName = iDataReader["DetailName"].ToString();
            tmp.SubDetailCode = iDataReader["SubDetailCode"].ToString();
            tmp.SubDetailName = iDataReader["AccName"].ToString();

            return tmp;
        }
        
        /// <summary>
        /// Same mapping as the sub-detail helper but for one account row keyed by GAccID with
        /// AccCode and AccName, and with the same FormatException on a NULL GAccID, SumCredit or
        /// SumDebit. Remainders are zeroed; the currency sums are set by the callers that select
        /// them.
        /// </summary>
        static private AccountCodeReportModel ConvertDataRowToObject_Acc(System.Data.IDataReader iDataReader)
        {
            AccountCodeReportModel tmp = new AccountCodeReportModel();

            tmp.GAccID = new Guid(iDataReader["GAccID"].ToString());
            tmp.AccCode = iDataReader["AccCode"].ToString();
            tmp.AccName = iDataReader["AccName"].ToString();
            tmp.CreditRem = decimal.Zero;
            tmp.DebitRem = decimal.Zero;
            tmp.SumCredit = decimal.Parse(iDataReader["SumCredit"].ToString());
            tmp.SumDebit = decimal.Parse(iDataReader["SumDebit"].ToString());

            return tmp;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Returns one row per sub-detail in #Sdtl with the total debit, credit and currency
        /// amounts of every voucher line that names it in any of the three sub-detail columns.
        /// Three SELECT branches, joined on GSubDetailID, GSubDetailID5 and GSubDetailID6, are
        /// combined with UNION ALL and summed by the outer GROUP BY. Because UNION ALL keeps
        /// duplicates, a line that carries the same sub-detail in two columns is counted twice.
        /// Example: sub-detail X on two lines through GSubDetailID with debits 100 and 50 and on
        /// one line through GSubDetailID5 with credit 30 gives SumDebit 150 and SumCredit 30.
        /// </summary>
        static public List<GardeshTafzilReportModel> SelectSubDetailGardeshNew(int FinancialYear, String FromDate, String ToDate, String FromSanadNo, String ToSanadNo, Guid GuCode,
                                                                            bool Eftetahie, bool Ekhtetamie, bool Movaghat,
                                                                            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Each false flag adds one exclusion: vouchers whose GSanadID equals GFirstSanadID,
            // GCloseYearSanadID or GCloseTempSanadID in tblGlobalValue are dropped. Every clause
            // starts with AND so it extends a WHERE that is already in the text. ISNULL keeps NULL
            // out of the NOT IN list, because a single NULL there makes NOT IN unknown for every
            // row and would remove all lines.
            String cond = "";
            if (!Eftetahie)
                cond += " AND tblSanad.GSanadID NOT IN (SELECT ISNULL(GFirstSanadID, '00000000-0000-0000-0000-000000000000') FROM tblGlobalValue)";
            if (!Ekhtetamie)
                cond += " AND tblSanad.GSanadID NOT IN (SELECT ISNULL(GCloseYearSanadID, '00000000-0000-0000-0000-000000000000') FROM tblGlobalValue)";
            if (!Movaghat)
                cond += " AND tblSanad.GSanadID NOT IN (SELECT ISNULL(GCloseTempSanadID, '00000000-0000-0000-0000-000000000000') FROM tblGlobalValue)";

            System.Data.SqlClient.SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The currency columns take CurrencyPrice only on the side that has an amount.
            // Example: a line with Debit 0, Credit 200 and CurrencyPrice 5 adds 0 to SumDebit_Arzi
            // and 5 to SumCredit_Arzi. A NULL CurrencyPrice counts as 0.
            String query = AHelper.SdtlCond +
@"SELECT SUM(SumDebit) AS SumDebit, SUM(SumCredit) AS SumCredit, GDetailID, AccName, SubDetailCode, GSubDetailID, DetailName,
    SUM(SumDebit_Arzi) AS SumDebit_Arzi, SUM(SumCredit_Arzi) AS SumCredit_Arzi
FROM   (SELECT dbo.tblSanadrad.Debit AS SumDebit, dbo.tblSanadrad.Credit AS SumCredit, Sdtl.GDetailID, Sdtl.SubDetailName AS AccName, 
                Sdtl.SubDetailCode, Sdtl.GSubDetailID, DetailGroup.DetailName,
                CASE dbo.tblSanadrad.Debit  WHEN 0 THEN 0 ELSE ISNULL(dbo.tblSanadrad.CurrencyPrice, 0) END AS SumDebit_Arzi,
                CASE dbo.tblSanadrad.Credit WHEN 0 THEN 0 ELSE ISNULL(dbo.tblSanadrad.CurrencyPrice, 0) END AS SumCredit_Arzi
        FROM  #Sdtl AS Sdtl INNER JOIN
            dbo.tblSanadrad ON Sdtl.GSubDetailID = dbo.tblSanadrad.GSubDetailID INNER JOIN
            dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID INNER JOIN
            dbo.tblDetailGroup AS DetailGroup ON Sdtl.GDetailID = DetailGroup.GDetailID";

            // The date range is added when FromDate is non-blank, and the voucher-number range
            // when FromSanadNo is non-blank; ToDate and ToSanadNo are not checked. Only the number
            // range also restricts FinancialYear. Both filters exclude vouchers with Status 9.
            // FromDate and FromSanadNo must not be null, since Trim is called on them.
            if (FromDate.Trim() != string.Empty)
                query += @" 
        WHERE (dbo.tblSanad.SanadDate BETWEEN @FromDate AND @ToDate) AND tblSanad.Status <> 9";
            if (FromSanadNo.Trim() != string.Empty)
                query += @"
        WHERE tblSanad.FinancialYear = @FinancialYear  AND (dbo.tblSanad.SanadNo BETWEEN @FromSanadNo AND @ToSanadNo) AND tblSanad.Status <> 9";
            // The exclusion clauses are appended after each branch's own filter, so all three
            // branches drop the same vouchers.
            query += cond;

            // Second branch: the same line columns, but the sub-detail is matched through
            // GSubDetailID5, so sub-details used in that column are also summed.
            query += @" 
        UNION ALL
        SELECT Srad.Debit AS SumDebit, Srad.Credit AS SumCredit, Sdtl.GDetailID, 
            Sdtl.SubDetailName AS AccName, Sdtl.SubDetailCode, Sdtl.GSubDetailID, DetailGroup.DetailName,
            CASE Srad.Debit  WHEN 0 THEN 0 ELSE ISNULL(Srad.CurrencyPrice, 0) END AS SumDebit_Arzi,
            CASE Srad.Credit WHEN 0 THEN 0 ELSE ISNULL(Srad.CurrencyPrice, 0) END AS SumCredit_Arzi
        FROM  dbo.tblDetailGroup AS DetailGroup INNER JOIN
            #Sdtl AS Sdtl ON DetailGroup.GDetailID = Sdtl.GDetailID INNER JOIN
            dbo.tblSanadrad AS Srad ON Sdtl.GSubDetailID = Srad.GSubDetailID5 INNER JOIN
            dbo.tblSanad ON tblSanad.GSanadID = Srad.GSanadID ";
            if (FromDate.Trim() != string.Empty)
                query += @"
        WHERE (tblSanad.SanadDate BETWEEN @FromDate AND @ToDate) AND tblSanad.Status <> 9";
            if (FromSanadNo.Trim() != string.Empty)
                query += @"
        WHERE tblSanad.FinancialYear = @FinancialYear  AND (tblSanad.SanadNo BETWEEN @FromSanadNo AND @ToSanadNo) AND tblSanad.Status <> 9";
            query += cond;

            // Third branch: matched through GSubDetailID6. Its filter and exclusion text repeat
            // the first branch so the three parts stay consistent.
            query += @"  
        UNION ALL
        SELECT  Srad.Debit AS SumDebit, Srad.Credit AS SumCredit, Sdtl.GDetailID, Sdtl.SubDetailName AS AccName, 
                Sdtl.SubDetailCode, Sdtl.GSubDetailID, DetailGroup.DetailName,
                CASE Srad.Debit  WHEN 0 THEN 0 ELSE ISNULL(Srad.CurrencyPrice, 0) END AS SumDebit_Arzi,
                CASE Srad.Credit WHEN 0 THEN 0 ELSE ISNULL(Srad.CurrencyPrice, 0) END AS SumCredit_Arzi
        FROM    dbo.tblDetailGroup AS DetailGroup INNER JOIN
                #Sdtl AS Sdtl ON DetailGroup.GDetailID = Sdtl.GDetailID INNER JOIN
                dbo.tblSanadrad AS Srad ON Sdtl.GSubDetailID = Srad.GSubDetailID6 INNER JOIN 
                dbo.tblSanad ON tblSanad.GSanadID = Srad.GSanadID";
            if (FromDate.Trim() != string.Empty)
                query += @"
        WHERE (tblSanad.SanadDate BETWEEN @FromDate AND @ToDate) AND tblSanad.Status <> 9";
            if (FromSanadNo.Trim() != string.Empty)
                query += @"
        WHERE tblSanad.FinancialYear = @FinancialYear  AND (tblSanad.SanadNo BETWEEN @FromSanadNo AND @ToSanadNo) AND tblSanad.Status <> 9";
            query += cond;

            // The outer grouping collapses the union into one row per GDetailID, sub-detail name,
            // code, GSubDetailID and group name. A sub-detail that has lines in more than one
            // branch is added into a single total.
            query += " ) AS MMM\r\nGROUP BY GDetailID, AccName, SubDetailCode, GSubDetailID, DetailName";

            cmd.CommandText = query;

            // All range parameters are bound whether or not their filter was added to the text;
            // binding a parameter that the text does not reference does not raise an error.
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@FromSanadNo", FromSanadNo);
            cmd.Parameters.AddWithValue("@ToSanadNo", ToSanadNo);
            cmd.Parameters.AddWithValue("@GuCode", GuCode);

            System.Data.IDataReader iDataReader = cmd.ExecuteReader();

             // Rows are read in whatever order the server returns them, since the query has no
             // ORDER BY.
             List<GardeshTafzilReportModel> LMembers = new List<GardeshTafzilReportModel>();
            while (iDataReader.Read())
            {
                GardeshTafzilReportModel tmp = ConvertDataRowToObject(iDataReader);

                // The currency sums are read here because the shared helper does not map them.
                tmp.SumCredit_Arzi = decimal.Parse(iDataReader["SumCredit_Arzi"].ToString());
                tmp.SumDebit_Arzi = decimal.Parse(iDataReader["SumDebit_Arzi"].ToString());
   
                LMembers.Add(tmp);
            }
            // The reader is closed before the connection is released. On a connection without
            // MARS, an open reader blocks any other command that the caller wants to run on the
            // same connection or transaction.
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);  
            return LMembers;
        }

        /// <summary>
        /// Returns, for one sub-detail, the debit, credit and currency totals per account across
        /// all lines that name it in any of the three columns. A single SELECT with an OR test
        /// matches each line at most once. Example: a line with GSubDetailID and GSubDetailID5 both
        /// equal to the given id and debit 100 adds 100 once, not 200 as the UNION ALL form would.
        /// </summary>
        static public List<AccountCodeReportModel> SelectAccountCodeGardeshNew(int FinancialYear, Guid GSubDetailId, String FromSanadNo,
                                                                        String ToSanadNo, String FromDate, String ToDate, bool Eftetahie, bool Ekhtetamie, bool Movaghat,
                                                                        SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            String cond = "";
            // The same three optional exclusions as the other reports. Here they follow a WHERE
            // that is always present, so they apply even when no range filter is added.
            if (!Eftetahie)
                cond += " AND tblSanad.GSanadID NOT IN (SELECT ISNULL(GFirstSanadID, '00000000-0000-0000-0000-000000000000') FROM tblGlobalValue)";
            if (!Ekhtetamie)
                cond += " AND tblSanad.GSanadID NOT IN (SELECT ISNULL(GCloseYearSanadID, '00000000-0000-0000-0000-000000000000') FROM tblGlobalValue)";
            if (!Movaghat)
                cond += " AND tblSanad.GSanadID NOT IN (SELECT ISNULL(GCloseTempSanadID, '00000000-0000-0000-0000-000000000000') FROM tblGlobalValue)";

            System.Data.SqlClient.SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            String query = 
@"SELECT GAccID, AccCode, AccName, SUM(SumDebit) AS SumDebit, SUM(SumCredit) AS SumCredit, SUM(SumDebit_Arzi) AS SumDebit_Arzi, SUM(SumCredit_Arzi) AS SumCredit_Arzi
FROM (
	SELECT dbo.tblCoding.GAccID, dbo.tblCoding.AccCode, dbo.tblCoding.AccName, Debit AS SumDebit, dbo.tblSanadrad.Credit AS SumCredit,  
		CASE dbo.tblSanadrad.Debit  WHEN 0 THEN 0 ELSE ISNULL(CurrencyPrice, 0) END AS SumDebit_Arzi, 
		CASE dbo.tblSanadrad.Credit WHEN 0 THEN 0 ELSE ISNULL(CurrencyPrice, 0) END AS SumCredit_Arzi
	FROM  dbo.tblSanadrad INNER JOIN dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID INNER JOIN
			dbo.tblCoding ON dbo.tblSanadrad.GAccID = dbo.tblCoding.GAccID
	WHERE (GSubDetailID = @GSubDetailId OR GSubDetailID5 = @GSubDetailId OR GSubDetailID6 = @GSubDetailId)";

            // Both range filters begin with AND because the base text already has a WHERE. They
            // can be combined: with FromDate and FromSanadNo both non-blank, a line must fall in
            // both ranges. The number range alone also pins FinancialYear.
            if (FromDate.Trim() != string.Empty)
                query +=
@" 
        AND (SanadDate BETWEEN @FromDate AND @ToDate) AND tblSanad.Status <> 9";

            if (FromSanadNo.Trim() != string.Empty)
                query +=
@"
        AND FinancialYear = @FinancialYear AND (SanadNo BETWEEN @FromSanadNo AND @ToSanadNo) AND tblSanad.Status <> 9";

            query += cond;

            // The inner query is closed and grouped by account, so each GAccID yields one row.
            query += @"
) AS Sndd
GROUP BY GAccID, AccCode, AccName";

            cmd.CommandText = query;

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@FromSanadNo", FromSanadNo);
            cmd.Parameters.AddWithValue("@ToSanadNo", ToSanadNo);
            cmd.Parameters.AddWithValue("@GSubDetailId", GSubDetailId);
            

            System.Data.IDataReader iDataReader = cmd.ExecuteReader();

            List<AccountCodeReportModel> LMembers = new List<AccountCodeReportModel>();
            while (iDataReader.Read())
            {
                // The helper maps the keys and the local-currency sums; the currency sums come
                // from the extra columns selected above.
                AccountCodeReportModel tmp = ConvertDataRowToObject_Acc(iDataReader);

                tmp.SumCredit_Arzi = decimal.Parse(iDataReader["SumCredit_Arzi"].ToString());
                tmp.SumDebit_Arzi = decimal.Parse(iDataReader["SumDebit_Arzi"].ToString());

                LMembers.Add(tmp);
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return LMembers;
        }


        /// <summary>
        /// Per-account totals for one sub-detail within a date range. The range is always applied,
        /// with no blank check, and there is no FinancialYear, Status or exclusion filtering. The
        /// lines are matched through any of the three sub-detail columns with OR. Only the columns
        /// the account helper needs are selected, so currency sums stay unset and remainders stay
        /// at zero.
        /// </summary>
        static public List<AccountCodeReportModel> SelectAccountCodeGardesh(Guid GSubDetailId, String FromDate, String ToDate,
                                                                            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
   
            System.Data.SqlClient.SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            String query = 
@"SELECT SUM(dbo.tblSanadrad.Debit) AS SumDebit, SUM(dbo.tblSanadrad.Credit) AS SumCredit, dbo.tblSanadrad.GAccID, dbo.tblCoding.AccCode, dbo.tblCoding.AccName
FROM  dbo.tblSanadrad INNER JOIN dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID INNER JOIN
        dbo.tblCoding ON dbo.tblSanadrad.GAccID = dbo.tblCoding.GAccID
WHERE (dbo.tblSanad.SanadDate BETWEEN @FromDate AND @ToDate) AND (dbo.tblSanadrad.GSubDetailID = @GSubDetailId OR dbo.tblSanadrad.GSubDetailID5 = @GSubDetailId OR
        dbo.tblSanadrad.GSubDetailID6 = @GSubDetailId)
GROUP BY dbo.tblSanadrad.GAccID, dbo.tblCoding.AccCode, dbo.tblCoding.AccName";

            cmd.CommandText = query;

            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@GSubDetailId", GSubDetailId);

            System.Data.IDataReader iDataReader = cmd.ExecuteReader();

            List<AccountCodeReportModel> LMembers = new List<AccountCodeReportModel>();
            while (iDataReader.Read())
            {
                // The helper's required columns match the SELECT list exactly, so no extra reads
                // are needed here.
                LMembers.Add(ConvertDataRowToObject_Acc(iDataReader));
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return LMembers;
        }

        /// <summary>
        /// Lists each voucher line for one account and one sub-detail, ordered by voucher date,
        /// with account and sub-detail codes and a combined display name. The sub-detail may appear
        /// in any of the three columns. The name is built as AccName followed by " / " and each
        /// sub-detail name. Because ' / ' + NULL is NULL, ISNULL leaves out any part that is
        /// absent. Example: account name Cash with only a GSubDetailID match named A gives "Cash /
        /// A".
        /// </summary>
        static public List<SanadradReportModel> SelectSanadGardesh(int FinancialYear, Guid GAccID, Guid GSubDetailId, String FromDate, String ToDate,
                                                                    String FromSanadNo, String ToSanadNo, bool Eftetahie, bool Ekhtetamie, bool Movaghat, Guid GuCode,
                                                                    SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The exclusion clauses follow the range filter; the account and sub-detail conditions
            // are appended after them.
            String cond = "";
            if (!Eftetahie)
                cond += " AND tblSanad.GSanadID NOT IN (SELECT ISNULL(GFirstSanadID, '00000000-0000-0000-0000-000000000000') FROM tblGlobalValue)";
            if (!Ekhtetamie)
                cond += " AND tblSanad.GSanadID NOT IN (SELECT ISNULL(GCloseYearSanadID, '00000000-0000-0000-0000-000000000000') FROM tblGlobalValue)";
            if (!Movaghat)
                cond += " AND tblSanad.GSanadID NOT IN (SELECT ISNULL(GCloseTempSanadID, '00000000-0000-0000-0000-000000000000') FROM tblGlobalValue)";

            System.Data.SqlClient.SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // #Sdtl is joined three times, once per sub-detail column. The RIGHT OUTER JOIN from
            // Sdtl_2 and the LEFT OUTER JOINs for the others keep a line even when a column has no
            // match, so the missing codes come back NULL and are read as empty strings.
            // CurrencyType is also a LEFT OUTER JOIN, so lines without a currency type still
            // appear with an empty CurrencyTypeName.
            String query = AHelper.SdtlCond +
@"SELECT dbo.tblSanadrad.Debit AS SumDebit, dbo.tblSanadrad.Credit AS SumCredit, dbo.tblCoding.AccCode, dbo.tblSanad.SanadNo, dbo.tblSanad.SanadDate, 
    dbo.tblSanadrad.GAccID, dbo.tblSanad.GSanadID, dbo.tblSanadrad.Description AS SanadDesc, Sdtl.SubDetailCode, 
    Sdtl_1.SubDetailCode AS SubDetailCode5, Sdtl_2.SubDetailCode AS SubDetailCode6, ISNULL(dbo.tblCoding.AccName, '') 
    + ISNULL(' / ' + Sdtl.SubDetailName, '') + ISNULL(' / ' + Sdtl_1.SubDetailName, '') + ISNULL(' / ' + Sdtl_2.SubDetailName, '') AS AccName, CurrencyTypeName,
	CASE dbo.tblSanadrad.Debit  WHEN 0 THEN 0 ELSE ISNULL(CurrencyPrice, 0) END AS SumDebit_Arzi, CASE dbo.tblSanadrad.Credit WHEN 0 THEN 0 ELSE ISNULL(CurrencyPrice, 0) END AS SumCredit_Arzi
FROM  #Sdtl AS Sdtl_2 RIGHT OUTER JOIN dbo.tblSanadrad INNER JOIN
    dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID INNER JOIN
    dbo.tblCoding ON dbo.tblSanadrad.GAccID = dbo.tblCoding.GAccID ON Sdtl_2.GSubDetailID = dbo.tblSanadrad.GSubDetailID6 LEFT OUTER JOIN
    #Sdtl AS Sdtl ON dbo.tblSanadrad.GSubDetailID = Sdtl.GSubDetailID LEFT OUTER JOIN
    #Sdtl AS Sdtl_1 ON dbo.tblSanadrad.GSubDetailID5 = Sdtl_1.GSubDetailID LEFT OUTER JOIN
    dbo.CurrencyType ON dbo.tblSanadrad.GCurrencyTypeID = CurrencyType.GCurrencyTypeID";

            // Same rules as the other reports: the date range when FromDate is non-blank, the
            // number range with FinancialYear when FromSanadNo is non-blank, and Status 9 excluded
            // by either.
            if (FromDate.Trim() != string.Empty)
                query +=
@" 
                    WHERE (tblSanad.SanadDate BETWEEN @FromDate AND @ToDate) AND tblSanad.Status <> 9";

            if (FromSanadNo.Trim() != string.Empty)
                query +=
@" 
                    WHERE tblSanad.FinancialYear = @FinancialYear AND (tblSanad.SanadNo BETWEEN @FromSanadNo AND @ToSanadNo) AND tblSanad.Status <> 9";
            
            query += cond;

            // The account and sub-detail conditions are added last, after the exclusion clauses.
            // ORDER BY SanadDate alone leaves lines with the same date in no fixed order.
            query +=
@" 
                    AND (dbo.tblSanadrad.GAccID = @GAccID) AND (dbo.tblSanadrad.GSubDetailID = @GSubDetailId OR 
                        dbo.tblSanadrad.GSubDetailID5 = @GSubDetailId OR dbo.tblSanadrad.GSubDetailID6 = @GSubDetailId)
                    ORDER BY tblSanad.SanadDate";

            cmd.CommandText = query;

            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@FromSanadNo", FromSanadNo);
            cmd.Parameters.AddWithValue("@ToSanadNo", ToSanadNo);
            cmd.Parameters.AddWithValue("@GAccID", GAccID);
            cmd.Parameters.AddWithValue("@GSubDetailId", GSubDetailId);

            System.Data.IDataReader iDataReader = cmd.ExecuteReader();

            List<SanadradReportModel> LMembers = new List<SanadradReportModel>();
            while (iDataReader.Read())
            {
                // The shared helper maps the voucher fields and currency amounts; the codes, the
                // composite name and the currency type name come from columns only this query
                // selects.
                SanadradReportModel tmp = ConvertDataRowToObject_Sanad(iDataReader);
                tmp.AccCode = iDataReader["AccCode"].ToString();
                tmp.AccName = iDataReader["AccName"].ToString();
                tmp.SubDetailCode = iDataReader["SubDetailCode"].ToString();
                tmp.SubDetailCode5 = iDataReader["SubDetailCode5"].ToString();
                tmp.SubDetailCode6 = iDataReader["SubDetailCode6"].ToString();
                tmp.CurrencyTypeName = iDataReader["CurrencyTypeName"].ToString();

                LMembers.Add(tmp);
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return LMembers;
        }


        /// <summary>
        /// Lists the lines for one account and sub-detail without sub-detail names or exclusion
        /// flags. The base text ends with AND, so exactly one of FromDate and FromSanadNo must be
        /// non-blank for the statement to be complete. No Status filter is applied in either case.
        /// Rows are ordered by voucher date.
        /// </summary>
        static public List<SanadradReportModel> SelectSanadGardeshNew(Guid GAccID, Guid GSubDetailId, String FromSanadNo,
                                                            String ToSanadNo, String FromDate, String ToDate,
                                                            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            System.Data.SqlClient.SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            String query =
@"SELECT dbo.tblSanadrad.Debit AS SumDebit, dbo.tblSanadrad.Credit AS SumCredit, dbo.tblCoding.AccCode, dbo.tblCoding.AccName, dbo.tblSanad.SanadNo, 
    dbo.tblSanad.SanadDate, dbo.tblSanadrad.GAccID, dbo.tblSanad.GSanadID, dbo.tblSanadrad.Description AS SanadDesc,
    CASE dbo.tblSanadrad.Debit  WHEN 0 THEN 0 ELSE ISNULL(CurrencyPrice, 0) END AS SumDebit_Arzi, 
    CASE dbo.tblSanadrad.Credit WHEN 0 THEN 0 ELSE ISNULL(CurrencyPrice, 0) END AS SumCredit_Arzi
FROM  dbo.tblSanadrad INNER JOIN dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID INNER JOIN
      dbo.tblCoding ON dbo.tblSanadrad.GAccID = dbo.tblCoding.GAccID
WHERE (dbo.tblSanadrad.GAccID = @GAccID) AND (dbo.tblSanadrad.GSubDetailID = @GSubDetailId OR dbo.tblSanadrad.GSubDetailID5 = @GSubDetailId OR dbo.tblSanadrad.GSubDetailID6 = @GSubDetailId)
AND ";

            if (FromDate.Trim() != string.Empty)
            {
                query +=
@" (tblSanad.SanadDate BETWEEN @FromDate AND @ToDate)";
            }
            // When this branch is used, FinancialYear is bound from AHelper.FinancialYear rather
            // than from an argument, because this method takes no year parameter.
            if (FromSanadNo.Trim() != string.Empty)
            {
                query +=
@" tblSanad.FinancialYear = @FinancialYear AND (tblSanad.SanadNo BETWEEN @FromSanadNo AND @ToSanadNo)";
            }

            query += @" ORDER BY tblSanad.SanadDate";
            cmd.CommandText = query;

            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@FromSanadNo", FromSanadNo);
            cmd.Parameters.AddWithValue("@ToSanadNo", ToSanadNo);
            cmd.Parameters.AddWithValue("@GAccID", GAccID);
            cmd.Parameters.AddWithValue("@GSubDetailId", GSubDetailId);
            // Voucher numbers restart each year: a number range is taken from the current year.
            cmd.Parameters.AddWithValue("@FinancialYear", AHelper.FinancialYear);

            System.Data.IDataReader iDataReader = cmd.ExecuteReader();

            List<SanadradReportModel> LMembers = new List<SanadradReportModel>();
            while (iDataReader.Read())
            {
                // Every column the helper reads is in the SELECT list, including both currency
                // columns, so the helper's result is added unchanged.
                LMembers.Add(ConvertDataRowToObject_Sanad(iDataReader));
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return LMembers;
        }

        /// <summary>
        /// Maps one voucher line from columns every caller must alias the same way: GSanadID,
        /// SumDebit, SumCredit, SanadDate, SanadDesc, SanadNo, SumDebit_Arzi and SumCredit_Arzi.
        /// SanadDate and SanadNo are kept as the text that ToString gives for the column value. A
        /// NULL in any Guid or decimal column makes parsing throw FormatException.
        /// </summary>
        static private SanadradReportModel ConvertDataRowToObject_Sanad(System.Data.IDataReader iDataReader)
        {
            SanadradReportModel tmp = new SanadradReportModel();

            tmp.GSanadID = new Guid(iDataReader["GSanadID"].ToString());
            tmp.Debit = decimal.Parse(iDataReader["SumDebit"].ToString());
            tmp.Credit = decimal.Parse(iDataReader["SumCredit"].ToString());
            tmp.SanadDate = iDataReader["SanadDate"].ToString();
            tmp.SanadDesc = iDataReader["SanadDesc"].ToString();
            tmp.SanadNo = iDataReader["SanadNo"].ToString();
            tmp.Debit_Arzi = decimal.Parse(iDataReader["SumDebit_Arzi"].ToString());
            tmp.Credit_Arzi = decimal.Parse(iDataReader["SumCredit_Arzi"].ToString());

            return tmp;
        }

        /// <summary>
        /// Returns per-sub-detail totals limited to the accounts in LstAccount and, optionally, to
        /// one detail group. It also works out the net remainder on each side, in local currency
        /// and in the currency amounts. The three UNION ALL branches match #Sdtl through the three
        /// sub-detail columns as in SelectSubDetailGardeshNew, and each branch excludes Status 9
        /// and repeats the same account list and filters.
        /// </summary>
        static public List<GardeshTafzilReportModel> SelectAccountCodeGardeshNew(Guid GDetailId, List<AccountCodeView> LstAccount, String FromSanadNo,
                                                                            String ToSanadNo, String FromDate, String ToDate, int FinancialYear,
                                                                            bool Eftetahie, bool Ekhtetamie, bool Movaghat, Guid GuCode,
                                                                            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // An empty list returns at once. This also matters because Substring(1) on the empty
            // ID string would throw ArgumentOutOfRangeException.
            if (LstAccount.Count == 0)
                return new List<GardeshTafzilReportModel>();

            String cond = "";
            if (!Eftetahie)
                cond += " AND tblSanad.GSanadID NOT IN (SELECT ISNULL(GFirstSanadID, '00000000-0000-0000-0000-000000000000') FROM tblGlobalValue)";
            if (!Ekhtetamie)
                cond += " AND tblSanad.GSanadID NOT IN (SELECT ISNULL(GCloseYearSanadID, '00000000-0000-0000-0000-000000000000') FROM tblGlobalValue)";
            if (!Movaghat)
                cond += " AND tblSanad.GSanadID NOT IN (SELECT ISNULL(GCloseTempSanadID, '00000000-0000-0000-0000-000000000000') FROM tblGlobalValue)";

            // The account IDs are joined into a literal list with a leading comma that
            // Substring(1) later removes. Example: accounts A and B give ",'{A}','{B}'", which
            // becomes "'{A}','{B}'" inside IN (...).
            String str_accIDs = "";

            foreach (AccountCodeView m in LstAccount)
            {
                str_accIDs += ",'{" + m.GAccID + "}'";
            }

            System.Data.SqlClient.SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            string query = AHelper.SdtlCond +
@"SELECT SUM(SumDebit) AS SumDebit, SUM(SumCredit) AS SumCredit, GDetailID, AccName, SubDetailCode, GSubDetailID, DetailName,
        SUM(SumDebit_Arzi) AS SumDebit_Arzi, SUM(SumCredit_Arzi) AS SumCredit_Arzi
FROM  (SELECT   dbo.tblSanadrad.Debit AS SumDebit, dbo.tblSanadrad.Credit AS SumCredit, Sdtl.GDetailID, Sdtl.GSubDetailID, 
                Sdtl.SubDetailName AS AccName, Sdtl.SubDetailCode, dbo.tblDetailGroup.DetailName,
                CASE dbo.tblSanadrad.Debit  WHEN 0 THEN 0 ELSE ISNULL(CurrencyPrice, 0) END AS SumDebit_Arzi, 
                CASE dbo.tblSanadrad.Credit WHEN 0 THEN 0 ELSE ISNULL(CurrencyPrice, 0) END AS SumCredit_Arzi
        FROM   #Sdtl AS Sdtl INNER JOIN
                dbo.tblSanadrad ON Sdtl.GSubDetailID = dbo.tblSanadrad.GSubDetailID INNER JOIN
                dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID INNER JOIN
                dbo.tblDetailGroup ON Sdtl.GDetailID = dbo.tblDetailGroup.GDetailID
        WHERE  (tblSanadrad.GAccId IN (" + str_accIDs.Substring(1) + @")) AND tblSanad.Status <> 9
                AND ";

            // The WHERE text ends with AND, so exactly one of FromDate and FromSanadNo must be
            // non-blank. The number range adds the FinancialYear test, and the date range does
            // not.
            if (FromDate.Trim() != string.Empty)
                query += @"tblSanad.SanadDate Between @FromDate AND @ToDate";
            if (FromSanadNo.Trim() != string.Empty)
                query += @"(dbo.tblSanad.FinancialYear = @FinancialYear) AND tblSanad.SanadNo Between @FromSanadNo AND @ToSanadNo";
            query += cond;

            // The detail-group test passes every row when @GDetailID is NULL and otherwise keeps
            // only that group. It is placed after the exclusion clauses in each branch.
            query +=
@"
                AND (Sdtl.GDetailID = @GDetailID OR @GDetailID IS NULL)
        UNION ALL
        SELECT tblSanadrad_2.Debit AS SumDebit, tblSanadrad_2.Credit AS SumCredit, Sdtl_2.GDetailID, Sdtl_2.GSubDetailID, 
                Sdtl_2.SubDetailName AS AccName, Sdtl_2.SubDetailCode, tblDetailGroup_2.DetailName,
                CASE tblSanadrad_2.Debit  WHEN 0 THEN 0 ELSE ISNULL(CurrencyPrice, 0) END AS SumDebit_Arzi, 
                CASE tblSanadrad_2.Credit WHEN 0 THEN 0 ELSE ISNULL(CurrencyPrice, 0) END AS SumCredit_Arzi
        FROM  dbo.tblDetailGroup AS tblDetailGroup_2 INNER JOIN
                #Sdtl AS Sdtl_2 ON tblDetailGroup_2.GDetailID = Sdtl_2.GDetailID INNER JOIN
                dbo.tblSanad INNER JOIN
                dbo.tblSanadrad AS tblSanadrad_2 ON tblSanad.GSanadID = tblSanadrad_2.GSanadID ON 
                Sdtl_2.GSubDetailID = tblSanadrad_2.GSubDetailID5
        WHERE (tblSanadrad_2.GAccId IN (" + str_accIDs.Substring(1) + @")) AND tblSanad.Status <> 9
                AND ";

            if (FromDate.Trim() != string.Empty)
                query += @"tblSanad.SanadDate Between @FromDate AND @ToDate";
            if (FromSanadNo.Trim() != string.Empty)
                query += @"(tblSanad.FinancialYear = @FinancialYear) AND tblSanad.SanadNo Between @FromSanadNo AND @ToSanadNo";
            query += cond; 

            // The third branch mirrors the second but joins on GSubDetailID6. The closing
            // parenthesis of the derived table MMM comes right after its detail-group test.
            query +=
@"
                AND (Sdtl_2.GDetailID = @GDetailID OR @GDetailID IS NULL)
        UNION ALL
        SELECT tblSanadrad_1.Debit AS SumDebit, tblSanadrad_1.Credit AS SumCredit, Sdtl_1.GDetailID, Sdtl_1.GSubDetailID, 
                Sdtl_1.SubDetailName AS AccName, Sdtl_1.SubDetailCode, tblDetailGroup_1.DetailName,
                CASE tblSanadrad_1.Debit  WHEN 0 THEN 0 ELSE ISNULL(CurrencyPrice, 0) END AS SumDebit_Arzi, 
                CASE tblSanadrad_1.Credit WHEN 0 THEN 0 ELSE ISNULL(CurrencyPrice, 0) END AS SumCredit_Arzi
        FROM  dbo.tblDetailGroup AS tblDetailGroup_1 INNER JOIN
                #Sdtl AS Sdtl_1 ON tblDetailGroup_1.GDetailID = Sdtl_1.GDetailID INNER JOIN
                dbo.tblSanad INNER JOIN
                dbo.tblSanadrad AS tblSanadrad_1 ON tblSanad.GSanadID = tblSanadrad_1.GSanadID ON 
                Sdtl_1.GSubDetailID = tblSanadrad_1.GSubDetailID6
        WHERE (tblSanadrad_1.GAccId IN (" + str_accIDs.Substring(1) + @")) AND tblSanad.Status <> 9
                AND ";

            if (FromDate.Trim() != string.Empty)
                query += @"tblSanad.SanadDate Between @FromDate AND @ToDate";
            if (FromSanadNo.Trim() != string.Empty)
                query += @"(tblSanad.FinancialYear = @FinancialYear) AND tblSanad.SanadNo Between @FromSanadNo AND @ToSanadNo";
            query += cond;

            query +=
@"
                AND (Sdtl_1.GDetailID = @GDetailID OR @GDetailID IS NULL)) AS MMM
GROUP BY GDetailID, AccName, SubDetailCode, GSubDetailID, DetailName";

            cmd.CommandText = query;

            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            // A default Guid is sent as DBNull, which makes the "@GDetailID IS NULL" test in every
            // branch true and so removes the group filter.
            if (GDetailId == new Guid())
                cmd.Parameters.AddWithValue("@GDetailId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GDetailId", GDetailId);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@FromSanadNo", FromSanadNo);
            cmd.Parameters.AddWithValue("@ToSanadNo", ToSanadNo);

            System.Data.IDataReader iDataReader = cmd.ExecuteReader();

            List<GardeshTafzilReportModel> LMembers = new List<GardeshTafzilReportModel>();
            // Rows are mapped inline instead of through the helper so that the remainders can be
            // computed from the sums as each row is read.
            while (iDataReader.Read())
            {
                GardeshTafzilReportModel tmp = new GardeshTafzilReportModel();

                tmp.GDetailID = new Guid(iDataReader["GDetailID"].ToString());
                tmp.GSubDetailID = new Guid(iDataReader["GSubDetailID"].ToString());
                tmp.SumCredit = decimal.Parse(iDataReader["SumCredit"].ToString());
                tmp.SumDebit = decimal.Parse(iDataReader["SumDebit"].ToString());
                // Only the larger side gets a remainder. Example: SumDebit 700 and SumCredit 450
                // give DebitRem 250 and CreditRem 0; equal sums give zero on both sides.
                tmp.CreditRem = (tmp.SumCredit > tmp.SumDebit) ? (tmp.SumCredit - tmp.SumDebit) : decimal.Zero;
                tmp.DebitRem = (tmp.SumDebit > tmp.SumCredit) ? (tmp.SumDebit - tmp.SumCredit) : decimal.Zero;
                tmp.DetailName = iDataReader["DetailName"].ToString();
                tmp.SubDetailCode = iDataReader["SubDetailCode"].ToString();
                tmp.SubDetailName = iDataReader["AccName"].ToString();
                tmp.SumCredit_Arzi = decimal.Parse(iDataReader["SumCredit_Arzi"].ToString());
                tmp.SumDebit_Arzi = decimal.Parse(iDataReader["SumDebit_Arzi"].ToString());
                // The same net-side rule is applied to the currency sums, independently of the
                // local-currency result.
                tmp.CreditRem_Arzi = (tmp.SumCredit_Arzi > tmp.SumDebit_Arzi) ? (tmp.SumCredit_Arzi - tmp.SumDebit_Arzi) : decimal.Zero;
                tmp.DebitRem_Arzi = (tmp.SumDebit_Arzi > tmp.SumCredit_Arzi) ? (tmp.SumDebit_Arzi - tmp.SumCredit_Arzi) : decimal.Zero;

                LMembers.Add(tmp);
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return LMembers;
        }

        /// <summary>
        /// Returns per-sub-detail totals for one GroupTypeCode and the listed accounts, with
        /// separate debit and credit sums for each of the three sub-detail columns. The totals are
        /// joined to customer data: group, contact fields, credit limits, subscription type,
        /// visitor, the latest sale factor and the date of its group, the latest receipt, and
        /// cheque sums. Each inner branch already groups its lines, and the outer query sums the
        /// three branch rows per sub-detail, with the unused columns of each branch fixed at 0.
        /// FinancialYear and the Status 9 exclusion always apply.
        /// </summary>
        static public List<GardeshTafzilReportModel> SelectAccountCodeGardeshNewByGroupTypeCode(byte GroupTypeCode, List<AccountCodeView> LstAccount,
                                                                     String FromSanadNo, String ToSanadNo, String FromDate, String ToDate, int FinancialYear, Guid GuCode,
                                                                     SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Returns early on an empty list, before Substring(1) is used to build the IN list.
            if (LstAccount.Count == 0)
                return new List<GardeshTafzilReportModel>();

            String str_accIDs = "";

            foreach (AccountCodeView m in LstAccount)
            {
                // Here the IDs are quoted without braces. Example: accounts A and B become
                // "'A','B'" after the leading comma is removed.
                str_accIDs += "," + "'" + m.GAccID + "'";
            }
            // The date range takes precedence. The number range is used only when FromDate is
            // blank, and with both blank no range is applied, so the whole financial year is
            // summed. The same cond text is added to all three branches.
            String cond = "";
            if (FromDate.Trim() != string.Empty)
                cond = "AND SanadDate Between @FromDate AND @ToDate";
            else if (FromSanadNo.Trim() != string.Empty)
                cond = "AND SanadNo Between @FromSanadNo AND @ToSanadNo";

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // #Chkd sums CheckPrice per GSubDetailId_Dar for cheques whose CheckStatus is '5' or
            // '6'; ISNULL turns a NULL status into '' so such rows fail the IN test. #tCust copies
            // the View_UniqueCustomerBySubDetailID rows for the sub-details in #SDtl. Both tables
            // are joined later by customer and are dropped at the end of the batch together with
            // #Sdtl. The customer status label is one value for Status 1 and the other for any
            // other value, including NULL when no customer row matches. Each OUTER APPLY takes TOP
            // 1 ordered by date descending, which gives the latest sale factor, with its sale
            // group date, and the latest receipt of ReciveKindCode 1. Where none exists, those
            // columns come back NULL. A customer linked to two customer groups or two visitors
            // yields one row per group name or visitor name, because those names are grouping
            // columns.
            cmd.CommandText = AHelper.SdtlCond +
@"
SELECT GSubDetailId_Dar, SUM(CheckPrice) AS NoVosool
INTO #Chkd
FROM tblChkd 
WHERE ISNULL(CheckStatus, '')  IN ('5', '6')
GROUP BY GSubDetailId_Dar

SELECT CustInfo.* 
INTO #tCust
FROM dbo.View_UniqueCustomerBySubDetailID AS CustInfo
	INNER JOIN #SDtl AS fsd ON CustInfo.GSubDetailID = fsd.GSubDetailID

SELECT SUM(SumDebit) AS SumDebit, SUM(SumCredit) AS SumCredit, SUM(SumDebit5) AS SumDebit5, SUM(SumCredit5) AS SumCredit5, SUM(SumDebit6) AS SumDebit6, SUM(SumCredit6) AS SumCredit6, 
    MMM.GDetailID, AccName, MMM.SubDetailCode, MMM.GSubDetailID, MMM.DetailName, Cgr.GroupName AS CustomerGroupName,
    Cst.CityTelCode, Cst.Phone, Cst.Mobile, Cst.[Address], LastBuyDate, LastFactDate, LastFactSent, Cst.Credit, Cst.CreditChkd, EshterakType.EshterakTypeName, VizitorName, 
	CASE Cst.[Status] WHEN 1 THEN N'فعال' ELSE N'غیرفعال' END AS CustomerStatusName, SUM(ISNULL(NoVosool, 0)) AS NoVosool, SUM(ISNULL(VosolNashodePrice, 0)) AS VosolNashodePrice
FROM  ( SELECT SUM(Debit) AS SumDebit, SUM(Credit) AS SumCredit, 0 AS SumDebit5, 0 AS SumCredit5, 0 AS SumDebit6, 0 AS SumCredit6, 
			Sdg.GDetailID, SubDetailName AS AccName, SubDetailCode, Sdg.GSubDetailID, DetailName
        FROM dbo.tblDetailGroup AS Dg INNER JOIN #Sdtl AS Sdg ON Dg.GDetailID = Sdg.GDetailID INNER JOIN 
			 dbo.tblSanadrad ON Sdg.GSubDetailID = dbo.tblSanadrad.GSubDetailID INNER JOIN
             dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID
        WHERE GroupTypeCode = @GroupTypeCode AND FinancialYear = @FinancialYear AND tblSanad.Status <> 9 
			  AND GAccId IN (" + str_accIDs.Substring(1) + @")
            " + cond + @"
        GROUP BY Sdg.GDetailID, SubDetailName, SubDetailCode, Sdg.GSubDetailID, DetailName
        UNION ALL
        SELECT 0 AS SumDebit, 0 AS SumCredit, SUM(Debit) AS SumDebit5, SUM(Credit) AS SumCredit5, 0 AS SumDebit6, 0 AS SumCredit6, 
			Sdg.GDetailID, Sdg.SubDetailName AS AccName, SubDetailCode, Sdg.GSubDetailID, DetailName
        FROM dbo.tblDetailGroup AS Dg INNER JOIN #Sdtl AS Sdg ON Dg.GDetailID = Sdg.GDetailID INNER JOIN 
			 dbo.tblSanadrad ON Sdg.GSubDetailID = dbo.tblSanadrad.GSubDetailID5 INNER JOIN
             dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID
        WHERE GroupTypeCode = @GroupTypeCode AND FinancialYear = @FinancialYear AND tblSanad.Status <> 9 
			  AND GAccId IN (" + str_accIDs.Substring(1) + @")
            " + cond + @"
        GROUP BY Sdg.GDetailID, SubDetailName, SubDetailCode, Sdg.GSubDetailID, DetailName
        UNION ALL
        SELECT 0 AS SumDebit, 0 AS SumCredit, 0 AS SumDebit5, 0 AS SumCredit5, SUM(Debit) AS SumDebit6, SUM(Credit) AS SumCredit6, 
			Sdg.GDetailID, Sdg.SubDetailName AS AccName, SubDetailCode, Sdg.GSubDetailID, DetailName
        FROM dbo.tblDetailGroup AS Dg INNER JOIN #Sdtl AS Sdg ON Dg.GDetailID = Sdg.GDetailID INNER JOIN 
			 dbo.tblSanadrad ON Sdg.GSubDetailID = dbo.tblSanadrad.GSubDetailID6 INNER JOIN
             dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID
        WHERE GroupTypeCode = @GroupTypeCode AND FinancialYear = @FinancialYear AND tblSanad.Status <> 9 
			  AND GAccId IN (" + str_accIDs.Substring(1) + @")
            " + cond + @"
        GROUP BY Sdg.GDetailID, SubDetailName, SubDetailCode, Sdg.GSubDetailID, DetailName) AS MMM LEFT OUTER JOIN 
	tblCustomer AS Cst ON MMM.GSubDetailID = Cst.GSubDetailID LEFT OUTER JOIN
	Customer2Group AS C2G ON C2G.GCustomerID = Cst.GCustomerID LEFT OUTER JOIN
	CustomerGroup AS Cgr ON Cgr.GCustomerGroupID = C2G.GCustomerGroupID LEFT OUTER JOIN
	#tCust AS CstInfo ON Cst.GCustomerID = CstInfo.GCustomerID LEFT OUTER JOIN
	EshterakType ON Cst.GEshterakTypeID = EshterakType.GEshterakTypeId LEFT OUTER JOIN
    dbo.VisitorToCustomer ON Cst.GCustomerID = dbo.VisitorToCustomer.GCustomerID LEFT OUTER JOIN
    dbo.View_AllVisitors AS Visitor ON dbo.VisitorToCustomer.GVisitorID = Visitor.GVisitorID LEFT OUTER JOIN
    #Chkd ON #Chkd.GSubDetailId_Dar = Cst.GSubDetailID OUTER APPLY
	(SELECT TOP 1 SaleFactorDate AS LastFactDate, Sg.SaleGroupDate AS LastFactSent
	 FROM SaleFactorMaster SF LEFT OUTER JOIN SaleGroupDetail Sgd ON Sf.GSaleFactorMasterID = Sgd.GSaleFactorMasterID LEFT OUTER JOIN
		  SaleGroup AS Sg ON Sg.GSaleGroupID = Sgd.GSaleGroupID
	 WHERE SF.GCustomerID = Cst.GCustomerID ORDER BY SaleFactorDate DESC) AS FactCust OUTER APPLY
	(SELECT TOP 1 BF.ReceiptStockDate AS LastBuyDate FROM tblReceiptStock BF WHERE BF.GCustID = MMM.GSubDetailID AND ReciveKindCode = 1 ORDER BY ReceiptStockDate DESC) AS BuyCust
GROUP BY MMM.GDetailID, AccName, MMM.SubDetailCode, MMM.GSubDetailID, MMM.DetailName, Cst.CityTelCode, Cst.Phone, Cst.Mobile, Cst.[Address], LastBuyDate, LastFactDate, LastFactSent, 
	Cst.Credit, Cst.CreditChkd, EshterakType.EshterakTypeName, VizitorName, Cst.[Status], Cgr.GroupName

DROP TABLE #Trns
DROP TABLE #Chkd
DROP TABLE #tCust
DROP TABLE #Sdtl";

            // Only the parameters named by cond are bound, so the bound set always matches the
            // range clause that was chosen.
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            cmd.Parameters.AddWithValue("@GroupTypeCode", GroupTypeCode);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            if (FromDate.Trim() != string.Empty)
            {
                cmd.Parameters.AddWithValue("@FromDate", FromDate);
                cmd.Parameters.AddWithValue("@ToDate", ToDate);
            }
            else if (FromSanadNo.Trim() != string.Empty)
            {
                cmd.Parameters.AddWithValue("@FromSanadNo", FromSanadNo);
                cmd.Parameters.AddWithValue("@ToSanadNo", ToSanadNo);
            }

            System.Data.IDataReader iDataReader = cmd.ExecuteReader();

            List<GardeshTafzilReportModel> LMembers = new List<GardeshTafzilReportModel>();
            while (iDataReader.Read())
            {
                GardeshTafzilReportModel tmp = new GardeshTafzilReportModel();

                // The key and sum columns are checked for DBNull before parsing. A NULL leaves the
                // field as the model sets it, which keeps sub-details without matching lines in
                // some branches from throwing.
                if (iDataReader["GDetailID"] != DBNull.Value)
                    tmp.GDetailID = new Guid(iDataReader["GDetailID"].ToString());
                if (iDataReader["GSubDetailID"] != DBNull.Value)
                    tmp.GSubDetailID = new Guid(iDataReader["GSubDetailID"].ToString());
                if (iDataReader["SumCredit"] != DBNull.Value)
                    tmp.SumCredit = decimal.Parse(iDataReader["SumCredit"].ToString());
                if (iDataReader["SumDebit"] != DBNull.Value)
                    tmp.SumDebit = decimal.Parse(iDataReader["SumDebit"].ToString());
                // The net remainder of the plain column alone, using the same rule as the other
                // reports.
                tmp.CreditRem = (tmp.SumCredit > tmp.SumDebit) ? (tmp.SumCredit - tmp.SumDebit) : decimal.Zero;
                tmp.DebitRem = (tmp.SumDebit > tmp.SumCredit) ? (tmp.SumDebit - tmp.SumCredit) : decimal.Zero;

                if (iDataReader["SumCredit5"] != DBNull.Value)
                    tmp.SumCredit5 = decimal.Parse(iDataReader["SumCredit5"].ToString());
                if (iDataReader["SumDebit5"] != DBNull.Value)
                    tmp.SumDebit5 = decimal.Parse(iDataReader["SumDebit5"].ToString());
                if (iDataReader["SumCredit6"] != DBNull.Value)
                    tmp.SumCredit6 = decimal.Parse(iDataReader["SumCredit6"].ToString());
                if (iDataReader["SumDebit6"] != DBNull.Value)
                    tmp.SumDebit6 = decimal.Parse(iDataReader["SumDebit6"].ToString());
                // The combined remainder adds all three columns on each side. Example: SumDebit
                // 100, SumDebit5 50 and SumCredit6 200 give a credit total of 200 against a debit
                // total of 150, so CreditRemAll is 50 and DebitRemAll is 0.
                tmp.CreditRemAll = (tmp.SumCredit + tmp.SumCredit5 + tmp.SumCredit6 > tmp.SumDebit + tmp.SumDebit5 + tmp.SumDebit6) ?
                                    (tmp.SumCredit + tmp.SumCredit5 + tmp.SumCredit6) - (tmp.SumDebit + tmp.SumDebit5 + tmp.SumDebit6) : decimal.Zero;
                tmp.DebitRemAll = (tmp.SumDebit + tmp.SumDebit5 + tmp.SumDebit6 > tmp.SumCredit + tmp.SumCredit5 + tmp.SumCredit6) ?
                                    (tmp.SumDebit + tmp.SumDebit5 + tmp.SumDebit6) - (tmp.SumCredit + tmp.SumCredit5 + tmp.SumCredit6) : decimal.Zero;

                // The text columns come from outer joins and may be NULL; ToString turns those
                // into empty strings, so these fields need no DBNull check.
                tmp.CustomerGroupName = iDataReader["CustomerGroupName"].ToString();
                tmp.DetailName = iDataReader["DetailName"].ToString();
                tmp.SubDetailCode = iDataReader["SubDetailCode"].ToString();
                tmp.SubDetailName = iDataReader["AccName"].ToString();
                tmp.LastBuyDate = iDataReader["LastBuyDate"].ToString();
                tmp.LastFactDate = iDataReader["LastFactDate"].ToString();
                tmp.LastFactSent = iDataReader["LastFactSent"].ToString();
                tmp.CityTelCode = iDataReader["CityTelCode"].ToString();
                tmp.CustPhone = iDataReader["Phone"].ToString();
                tmp.CustMobile = iDataReader["Mobile"].ToString();
                tmp.CustAddress = iDataReader["Address"].ToString();
                // The credit limits are parsed only when present, because a sub-detail without a
                // customer row returns NULL for them.
                if (iDataReader["Credit"] != DBNull.Value)
                    tmp.CustomerCredit = decimal.Parse(iDataReader["Credit"].ToString());
                if (iDataReader["CreditChkd"] != DBNull.Value)
                    tmp.CustomerCreditChkd = decimal.Parse(iDataReader["CreditChkd"].ToString());
                tmp.CustomerStatusName = iDataReader["CustomerStatusName"].ToString();
                tmp.EshterakTypeName = iDataReader["EshterakTypeName"].ToString();
                tmp.VisitorName = iDataReader["VizitorName"].ToString();

                // NoVosool needs no DBNull check, because the query wraps it in SUM(ISNULL(...,
                // 0)) and every output group has at least one row.
                tmp.NoVosool = decimal.Parse(iDataReader["NoVosool"].ToString());
                // The selected VosolNashodePrice sum is reduced by NoVosool. Example: a column
                // value of 900 with NoVosool 300 gives 600.
                tmp.VosolNashodePrice = decimal.Parse(iDataReader["VosolNashodePrice"].ToString()) - tmp.NoVosool;

                // Debits from all three columns plus NoVosool and the adjusted VosolNashodePrice,
                // minus all credits. Since NoVosool plus the adjusted value equals the raw column
                // value, the raw sum is what is added. Example: debits 1000, credits 400, NoVosool
                // 300 and adjusted 600 give 1000 + 900 − 400 = 1500.
                tmp.RemainWithNoVosool = tmp.SumDebit + tmp.SumDebit5 + tmp.SumDebit6 + tmp.NoVosool + tmp.VosolNashodePrice - (tmp.SumCredit + tmp.SumCredit5 + tmp.SumCredit6);

                LMembers.Add(tmp);
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return LMembers;
        }

        /// <summary>
        /// Lists the lines for one sub-detail within the listed accounts, FinancialYear and date
        /// range, excluding Status 9. Each row is given a running balance in local currency and in
        /// currency amounts. The date range is always applied, and there are no exclusion flags.
        /// </summary>
        static public List<SanadradReportModel> SelectSanadGardesh(Guid GSubDetailId, List<AccountCodeView> LstAccount, String FromDate,
                                                                    String ToDate, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            String str_accIDs = "";

            foreach (AccountCodeView m in LstAccount)
            {
                str_accIDs += ",'" + m.GAccID + "'";
            }
            // The ID loop runs first, but with an empty list it adds nothing and the method
            // returns here, before Substring(1) is reached.
            if (LstAccount.Count == 0)
                return new List<SanadradReportModel>();
            System.Data.SqlClient.SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            String query =
@"SELECT dbo.tblSanadrad.Debit AS SumDebit, dbo.tblSanadrad.Credit AS SumCredit, dbo.tblCoding.AccCode, dbo.tblCoding.AccName, 
    dbo.tblSanad.SanadNo, dbo.tblSanad.SanadDate, dbo.tblSanadrad.GAccID, dbo.tblSanad.GSanadID, dbo.tblSanadrad.Description AS SanadDesc,
    CASE dbo.tblSanadrad.Debit  WHEN 0 THEN 0 ELSE ISNULL(CurrencyPrice, 0) END AS SumDebit_Arzi, 
    CASE dbo.tblSanadrad.Credit WHEN 0 THEN 0 ELSE ISNULL(CurrencyPrice, 0) END AS SumCredit_Arzi
FROM dbo.tblSanadrad INNER JOIN dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID INNER JOIN dbo.tblCoding ON dbo.tblSanadrad.GAccID = dbo.tblCoding.GAccID
WHERE (dbo.tblSanadrad.GAccID IN (" + str_accIDs.Substring(1) + @")) 
    AND tblSanad.FinancialYear = @FinancialYear AND tblSanad.Status <> 9
    AND tblSanad.SanadDate Between @FromDate AND @ToDate
    AND (dbo.tblSanadrad.GSubDetailID = @GSubDetailId OR dbo.tblSanadrad.GSubDetailID5 = @GSubDetailId OR dbo.tblSanadrad.GSubDetailID6 = @GSubDetailId)
ORDER BY tblSanad.SanadDate";

            // The running balance depends on the ORDER BY SanadDate in the query. Lines on the
            // same date can come back in any order, so their intermediate balances may differ
            // between runs while the final balance does not.
            cmd.CommandText = query;

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@GSubDetailId", GSubDetailId);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);

            System.Data.IDataReader iDataReader = cmd.ExecuteReader();

            List<SanadradReportModel> LMembers = new List<SanadradReportModel>();
            decimal Remain = 0;
            decimal Remain_Arzi = 0;
            while (iDataReader.Read())
            {
                SanadradReportModel tmp = ConvertDataRowToObject_Sanad(iDataReader);
                // Remain carries Debit − Credit across rows, and each row stores its absolute
                // value with a side label. Example: a debit of 100, then a credit of 30, then a
                // credit of 70 give 100, 70 and 0. The first two get the debit-side label, because
                // Remain is above zero, and the last gets "--".
                Remain += tmp.Debit - tmp.Credit;
                Remain_Arzi += tmp.Debit_Arzi - tmp.Credit_Arzi;
                tmp.Remain = Math.Abs(Remain);
                tmp.Remain_Arzi = Math.Abs(Remain_Arzi);
                tmp.Tashkhis = (Remain > 0) ? "بد" : "بس";
                if (Remain == 0)
                    tmp.Tashkhis = "--";
                // The currency balance is labelled by the same rule, independently, so one row can
                // show different labels for the two balances.
                tmp.Tashkhis_Arzi = (Remain_Arzi > 0) ? "بد" : "بس";
                if (Remain_Arzi == 0)
                    tmp.Tashkhis_Arzi = "--";

                LMembers.Add(tmp);
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return LMembers;
        }

        /// <summary>
        /// Lists the lines for one sub-detail within the listed accounts, with running balances,
        /// operation kind and title, and the codes and names of all three sub-detail columns.
        /// Status 9 is excluded and the three exclusion flags apply. Ordering by SanadDate and then
        /// SanadNo fixes the order within a day for distinct voucher numbers, which keeps the
        /// running balance repeatable across runs.
        /// </summary>
        static public List<SanadradReportModel> SelectSanadGardeshNew(Guid GSubDetailId, List<AccountCodeView> LstAccount, 
                                                                            String FromSanadNo, String ToSanadNo, String FromDate, String ToDate, int FinancialYear, 
                                                                            bool Eftetahie, bool Ekhtetamie, bool Movaghat, Guid GuCode,
                                                                            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            String str_accIDs = "";

            foreach (AccountCodeView m in LstAccount)
            {
                str_accIDs += ",'{" + m.GAccID + "}'";
            }
            if (LstAccount.Count == 0)
                return new List<SanadradReportModel>();

            // The exclusion clauses are placed after the range filter and before the sub-detail
            // condition.
            String cond = "";
            if (!Eftetahie)
                cond += " AND tblSanad.GSanadID NOT IN (SELECT ISNULL(GFirstSanadID, '00000000-0000-0000-0000-000000000000') FROM tblGlobalValue)";
            if (!Ekhtetamie)
                cond += " AND tblSanad.GSanadID NOT IN (SELECT ISNULL(GCloseYearSanadID, '00000000-0000-0000-0000-000000000000') FROM tblGlobalValue)";
            if (!Movaghat)
                cond += " AND tblSanad.GSanadID NOT IN (SELECT ISNULL(GCloseTempSanadID, '00000000-0000-0000-0000-000000000000') FROM tblGlobalValue)";

            // #Sdtl is joined LEFT OUTER once per sub-detail column. Sdtl_1 maps to GSubDetailID,
            // Sdtl_2 to GSubDetailID5 and Sdtl to GSubDetailID6, and the SELECT aliases follow
            // that mapping. OperKind and CurrencyType are outer joins, so lines without them still
            // appear, with empty names.
            System.Data.SqlClient.SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            String query = AHelper.SdtlCond +
@"SELECT dbo.tblSanadrad.Debit AS SumDebit, dbo.tblSanadrad.Credit AS SumCredit, dbo.tblCoding.AccCode, dbo.tblCoding.AccName, 
	dbo.tblSanad.SanadNo, dbo.tblSanad.SanadDate, dbo.tblSanad.GOperID, dbo.tblSanad.OperKind, dbo.OperKind.Title AS OperName, 
	dbo.tblSanadrad.GAccID, dbo.tblSanad.GSanadID, dbo.tblSanadrad.Description AS SanadDesc, Sdtl_1.SubDetailCode, 
    Sdtl.SubDetailCode AS SubDetailCode6, Sdtl_2.SubDetailCode AS SubDetailCode5, Sdtl_1.SubDetailName, 
    Sdtl.SubDetailName AS SubDetailName6, Sdtl_2.SubDetailName AS SubDetailName5, CurrencyTypeName,
    CASE dbo.tblSanadrad.Debit  WHEN 0 THEN 0 ELSE ISNULL(CurrencyPrice, 0) END AS SumDebit_Arzi, 
    CASE dbo.tblSanadrad.Credit WHEN 0 THEN 0 ELSE ISNULL(CurrencyPrice, 0) END AS SumCredit_Arzi
FROM  dbo.tblSanadrad INNER JOIN
    dbo.tblCoding ON dbo.tblSanadrad.GAccID = dbo.tblCoding.GAccID INNER JOIN
    dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID LEFT OUTER JOIN
    dbo.OperKind ON dbo.tblSanad.OperKind = dbo.OperKind.Code LEFT OUTER JOIN
    #Sdtl AS Sdtl ON dbo.tblSanadrad.GSubDetailID6 = Sdtl.GSubDetailID LEFT OUTER JOIN
    #Sdtl AS Sdtl_1 ON dbo.tblSanadrad.GSubDetailID = Sdtl_1.GSubDetailID LEFT OUTER JOIN
    #Sdtl AS Sdtl_2 ON dbo.tblSanadrad.GSubDetailID5 = Sdtl_2.GSubDetailID LEFT OUTER JOIN
    dbo.CurrencyType ON dbo.tblSanadrad.GCurrencyTypeID = CurrencyType.GCurrencyTypeID
WHERE (dbo.tblSanadrad.GAccID IN (" + str_accIDs.Substring(1) + @"))  AND tblSanad.Status <> 9
      AND ";

            // The WHERE text ends with AND, so exactly one of FromDate and FromSanadNo must be
            // non-blank. Only the number range also restricts FinancialYear.
            if (FromDate.Trim() != string.Empty)
                query += @"tblSanad.SanadDate Between @FromDate AND @ToDate";
            if (FromSanadNo.Trim() != string.Empty)
                query += @"tblSanad.SanadNo Between @FromSanadNo AND @ToSanadNo
                    AND tblSanad.FinancialYear = @FinancialYear";


            query += cond;

            query += 
@"
                    AND (dbo.tblSanadrad.GSubDetailID = @GSubDetailId OR dbo.tblSanadrad.GSubDetailID5 = @GSubDetailId OR dbo.tblSanadrad.GSubDetailID6 = @GSubDetailId)
                    ORDER BY tblSanad.SanadDate, tblSanad.SanadNo";

            cmd.CommandText = query;

            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@GSubDetailId", GSubDetailId);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@FromSanadNo", FromSanadNo);
            cmd.Parameters.AddWithValue("@ToSanadNo", ToSanadNo);
            
            System.Data.IDataReader iDataReader = cmd.ExecuteReader();

            List<SanadradReportModel> LMembers = new List<SanadradReportModel>();
            decimal Remain = 0;
            decimal Remain_Arzi = 0;
            while (iDataReader.Read())
            {
                SanadradReportModel tmp = ConvertDataRowToObject_Sanad(iDataReader);
                // GSanadID is already set by the helper; it is read again here under a DBNull
                // check.
                if (iDataReader["GSanadId"] != DBNull.Value)
                    tmp.GSanadID = new Guid(iDataReader["GSanadId"].ToString());
                if (iDataReader["GOperId"] != DBNull.Value)
                    tmp.GOperId = new Guid(iDataReader["GOperId"].ToString());
                // OperKind is parsed as a byte only when present, so a voucher with no OperKind
                // keeps the model's value.
                if (iDataReader["OperKind"] != DBNull.Value)
                    tmp.OperKind = byte.Parse(iDataReader["OperKind"].ToString());
                tmp.OperKindName = iDataReader["OperName"].ToString();
                tmp.AccCode = iDataReader["AccCode"].ToString();
                tmp.AccName = iDataReader["AccName"].ToString();
                tmp.SubDetailCode = iDataReader["SubDetailCode"].ToString();
                tmp.SubDetailCode5 = iDataReader["SubDetailCode5"].ToString();
                tmp.SubDetailCode6 = iDataReader["SubDetailCode6"].ToString();
                tmp.SubDetailName = iDataReader["SubDetailName"].ToString();
                tmp.SubDetailName5 = iDataReader["SubDetailName5"].ToString();
                tmp.SubDetailName6 = iDataReader["SubDetailName6"].ToString();
                tmp.CurrencyTypeName = iDataReader["CurrencyTypeName"].ToString();
                
                // Same running-balance rule as the other listing, except that a zero local balance
                // gets an empty label while a zero currency balance gets "--".
                Remain += tmp.Debit - tmp.Credit;
                tmp.Remain = Math.Abs(Remain);
                tmp.Tashkhis = (Remain > 0) ? "بد" : "بس";
                if (Remain == 0)
                    tmp.Tashkhis =  "";
                Remain_Arzi += tmp.Debit_Arzi - tmp.Credit_Arzi;
                tmp.Remain_Arzi = Math.Abs(Remain_Arzi);

                tmp.Tashkhis_Arzi = (Remain_Arzi > 0) ? "بد" : "بس";
                if (Remain_Arzi == 0)
                    tmp.Tashkhis_Arzi = "--";
                LMembers.Add(tmp);
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return LMembers;
        }

        #region برای کلی
        /// <summary>
        /// Same mapping and the same FormatException on NULL keys or sums as
        /// ConvertDataRowToObject, but into GardeshTafzil_KoliReportModel; the remainders are
        /// zeroed.
        /// </summary>
        static private GardeshTafzil_KoliReportModel ConvertDataRowToObject_Koli(System.Data.IDataReader iDataReader)
        {
            GardeshTafzil_KoliReportModel tmp = new GardeshTafzil_KoliReportModel();

            tmp.GDetailID = new Guid(iDataReader["GDetailID"].ToString());
            tmp.GSubDetailID = new Guid(iDataReader["GSubDetailID"].ToString());
            tmp.SumCredit = decimal.Parse(iDataReader["SumCredit"].ToString());
            tmp.SumDebit = decimal.Parse(iDataReader["SumDebit"].ToString());
            tmp.CreditRem = decimal.Zero;
            tmp.DebitRem = decimal.Zero;
            tmp.DetailName = iDataReader["DetailName"].ToString();
            tmp.SubDetailCode = iDataReader["SubDetailCode"].ToString();
            tmp.SubDetailName = iDataReader["AccName"].ToString();

            return tmp;
        }
        /// <summary>
        /// Account-row mapping into AccountCode_KoliReportModel, identical in columns and failure
        /// cases to ConvertDataRowToObject_Acc.
        /// </summary>
        static private AccountCode_KoliReportModel ConvertDataRowToObject_AccKoli(System.Data.IDataReader iDataReader)
        {
            AccountCode_KoliReportModel tmp = new AccountCode_KoliReportModel();

            tmp.GAccID = new Guid(iDataReader["GAccID"].ToString());
            tmp.AccCode = iDataReader["AccCode"].ToString();
            tmp.AccName = iDataReader["AccName"].ToString();
            tmp.CreditRem = decimal.Zero;
            tmp.DebitRem = decimal.Zero;
            tmp.SumCredit = decimal.Parse(iDataReader["SumCredit"].ToString());
            tmp.SumDebit = decimal.Parse(iDataReader["SumDebit"].ToString());

            return tmp;
        }
        /// <summary>
        /// Voucher-line mapping without the currency columns, so the Koli listing queries do not
        /// need to select SumDebit_Arzi or SumCredit_Arzi.
        /// </summary>
        static private Sanadrad_KoliReportModel ConvertDataRowToObject_SanadKoli(System.Data.IDataReader iDataReader)
        {
            Sanadrad_KoliReportModel tmp = new Sanadrad_KoliReportModel();

            tmp.GSanadID = new Guid(iDataReader["GSanadID"].ToString());
            tmp.Debit = decimal.Parse(iDataReader["SumDebit"].ToString());
            tmp.Credit = decimal.Parse(iDataReader["SumCredit"].ToString());
            tmp.SanadDate = iDataReader["SanadDate"].ToString();
            tmp.SanadDesc = iDataReader["SanadDesc"].ToString();
            tmp.SanadNo = iDataReader["SanadNo"].ToString();

            return tmp;
        }

        /// <summary>
        /// Per-sub-detail debit and credit totals in one financial year, with no Status filter, no
        /// exclusion flags and no currency sums. Each of the three UNION ALL branches groups its
        /// own lines first, and the outer query adds the up to three pre-summed rows per
        /// sub-detail. A line carrying the same sub-detail in two columns is counted in both
        /// branches.
        /// </summary>
        static public List<GardeshTafzil_KoliReportModel> SelectSubDetailGardesh_Koli(int FinancialYear, String FromDate, String ToDate, String FromSanadNo, 
                                                                                        String ToSanadNo, Guid GuCode,
                                                                                        SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            System.Data.SqlClient.SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            String query = AHelper.SdtlCond +
@"SELECT SUM(SumDebit) AS SumDebit, SUM(SumCredit) AS SumCredit, GDetailID, AccName, SubDetailCode, GSubDetailID, DetailName
FROM  (SELECT SUM(dbo.tblSanadrad.Debit) AS SumDebit, SUM(dbo.tblSanadrad.Credit) AS SumCredit, Sdtl.GDetailID, 
              Sdtl.SubDetailName AS AccName, Sdtl.SubDetailCode, Sdtl.GSubDetailID, dbo.tblDetailGroup.DetailName
       FROM   #Sdtl AS Sdtl INNER JOIN dbo.tblSanadrad ON Sdtl.GSubDetailID = dbo.tblSanadrad.GSubDetailID INNER JOIN
              dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID INNER JOIN
              dbo.tblDetailGroup ON Sdtl.GDetailID = dbo.tblDetailGroup.GDetailID
       WHERE tblSanad.FinancialYear = @FinancialYear ";

            // Each range begins with AND after the fixed FinancialYear test, so both can apply
            // together and either can be left out.
            if (FromDate.Trim() != string.Empty)
            {
                query +=@" AND (dbo.tblSanad.SanadDate BETWEEN @FromDate AND @ToDate)";
            }
            if (FromSanadNo.Trim() != string.Empty)
            {
                query +=@" AND (dbo.tblSanad.SanadNo BETWEEN @FromSanadNo AND @ToSanadNo)";
            }
            query +=
@"                       
        GROUP BY Sdtl.GDetailID, Sdtl.SubDetailName, Sdtl.SubDetailCode, Sdtl.GSubDetailID, dbo.tblDetailGroup.DetailName
        UNION ALL
        SELECT SUM(tblSanadrad_2.Debit) AS SumDebit, SUM(tblSanadrad_2.Credit) AS SumCredit, Sdtl_2.GDetailID, 
                Sdtl_2.SubDetailName AS AccName, Sdtl_2.SubDetailCode, Sdtl_2.GSubDetailID, 
                tblDetailGroup_2.DetailName
        FROM  dbo.tblDetailGroup AS tblDetailGroup_2 INNER JOIN
                #Sdtl AS Sdtl_2 ON tblDetailGroup_2.GDetailID = Sdtl_2.GDetailID INNER JOIN
                dbo.tblSanad AS tblSanad_2 INNER JOIN
                dbo.tblSanadrad AS tblSanadrad_2 ON tblSanad_2.GSanadID = tblSanadrad_2.GSanadID ON 
                Sdtl_2.GSubDetailID = tblSanadrad_2.GSubDetailID5
        WHERE tblSanad_2.FinancialYear = @FinancialYear ";
            if (FromDate.Trim() != string.Empty)
            {
                query += @" AND (tblSanad_2.SanadDate BETWEEN @FromDate AND @ToDate)";
            }
            if (FromSanadNo.Trim() != string.Empty)
            {
                query += @" AND (tblSanad_2.SanadNo BETWEEN @FromSanadNo AND @ToSanadNo)";
            }
            query +=
@"  
        GROUP BY Sdtl_2.GDetailID, Sdtl_2.SubDetailName, Sdtl_2.SubDetailCode, Sdtl_2.GSubDetailID, tblDetailGroup_2.DetailName
        UNION ALL
        SELECT  SUM(tblSanadrad_1.Debit) AS SumDebit, SUM(tblSanadrad_1.Credit) AS SumCredit, Sdtl_1.GDetailID, 
                Sdtl_1.SubDetailName AS AccName, Sdtl_1.SubDetailCode, Sdtl_1.GSubDetailID, tblDetailGroup_1.DetailName
        FROM   dbo.tblDetailGroup AS tblDetailGroup_1 INNER JOIN
                #Sdtl AS Sdtl_1 ON tblDetailGroup_1.GDetailID = Sdtl_1.GDetailID INNER JOIN
                dbo.tblSanad AS tblSanad_1 INNER JOIN
                dbo.tblSanadrad AS tblSanadrad_1 ON tblSanad_1.GSanadID = tblSanadrad_1.GSanadID ON 
                Sdtl_1.GSubDetailID = tblSanadrad_1.GSubDetailID6
        WHERE tblSanad_1.FinancialYear = @FinancialYear ";
            if (FromDate.Trim() != string.Empty)
            {
                query += @" AND (tblSanad_1.SanadDate BETWEEN @FromDate AND @ToDate)";
            }
            if (FromSanadNo.Trim() != string.Empty)
            {
                query += @" AND (tblSanad_1.SanadNo BETWEEN @FromSanadNo AND @ToSanadNo)";
            }
            query +=
@"  
        GROUP BY Sdtl_1.GDetailID, Sdtl_1.SubDetailName, Sdtl_1.SubDetailCode, Sdtl_1.GSubDetailID, tblDetailGroup_1.DetailName) AS MMM
GROUP BY GDetailID, AccName, SubDetailCode, GSubDetailID, DetailName";

            // All range parameters are bound in every case, whichever filters were added.
            cmd.CommandText = query;
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@FromSanadNo", FromSanadNo);
            cmd.Parameters.AddWithValue("@ToSanadNo", ToSanadNo);

            System.Data.IDataReader iDataReader = cmd.ExecuteReader();

            List<GardeshTafzil_KoliReportModel> LMembers = new List<GardeshTafzil_KoliReportModel>();
            while (iDataReader.Read())
                LMembers.Add(ConvertDataRowToObject_Koli(iDataReader));

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return LMembers;
        }

        /// <summary>
        /// Per-account debit and credit totals for one sub-detail in one financial year, matched
        /// through any of the three columns with OR, so each line counts once. Ranges combine with
        /// AND, and there is no Status filter.
        /// </summary>
        static public List<AccountCode_KoliReportModel> SelectAccountCodeGardesh_Koli(int FinancialYear, Guid GSubDetailId, String FromSanadNo,
                                                                        String ToSanadNo, String FromDate, String ToDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            System.Data.SqlClient.SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            String query =
@"SELECT SUM(dbo.tblSanadrad.Debit) AS SumDebit, SUM(dbo.tblSanadrad.Credit) AS SumCredit, dbo.tblSanadrad.GAccID, dbo.tblCoding.AccCode, dbo.tblCoding.AccName
                    FROM  dbo.tblSanadrad INNER JOIN dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID INNER JOIN
                          dbo.tblCoding ON dbo.tblSanadrad.GAccID = dbo.tblCoding.GAccID
                    WHERE (dbo.tblSanadrad.GSubDetailID = @GSubDetailId OR dbo.tblSanadrad.GSubDetailID5 = @GSubDetailId OR dbo.tblSanadrad.GSubDetailID6 = @GSubDetailId)
                    AND tblSanad.FinancialYear = @FinancialYear";
            if (FromDate.Trim() != string.Empty)
            {
                query +=
@" AND (tblSanad.SanadDate BETWEEN @FromDate AND @ToDate)";
            }
            if (FromSanadNo.Trim() != string.Empty)
            {
                query +=
@" AND (tblSanad.SanadNo BETWEEN @FromSanadNo AND @ToSanadNo)";
            }
            query += 
@" 
                    GROUP BY dbo.tblSanadrad.GAccID, dbo.tblCoding.AccCode, dbo.tblCoding.AccName";

            cmd.CommandText = query;

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@FromSanadNo", FromSanadNo);
            cmd.Parameters.AddWithValue("@ToSanadNo", ToSanadNo);
            cmd.Parameters.AddWithValue("@GSubDetailId", GSubDetailId);


            System.Data.IDataReader iDataReader = cmd.ExecuteReader();

            List<AccountCode_KoliReportModel> LMembers = new List<AccountCode_KoliReportModel>();
            while (iDataReader.Read())
                LMembers.Add(ConvertDataRowToObject_AccKoli(iDataReader));

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return LMembers;
        }

        /// <summary>
        /// Lists the lines for one sub-detail within the listed accounts and FinancialYear, with a
        /// local-currency running balance only. The WHERE text ends with AND, so exactly one of
        /// FromDate and FromSanadNo must be non-blank. The empty-list check comes after the loop
        /// but before Substring(1) is used.
        /// </summary>
        static public List<Sanadrad_KoliReportModel> SelectSanadGardesh_Koli(Guid GSubDetailId, 
                                                                                List<AccountCodeView> LstAccount, String FromSanadNo, String ToSanadNo,
                                                                                String FromDate, String ToDate, int FinancialYear, 
                                                                                SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            String str_accIDs = "";

            foreach (AccountCodeView m in LstAccount)
            {
                str_accIDs += ",'{" + m.GAccID + "}'";
            }
            if (LstAccount.Count == 0)
                return new List<Sanadrad_KoliReportModel>();

            System.Data.SqlClient.SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            String query =
@"SELECT     dbo.tblSanadrad.Debit AS SumDebit, dbo.tblSanadrad.Credit AS SumCredit, dbo.tblCoding.AccCode, dbo.tblCoding.AccName, dbo.tblSanad.SanadNo, 
                      dbo.tblSanad.SanadDate, dbo.tblSanadrad.GAccID, dbo.tblSanad.GSanadID, dbo.tblSanadrad.Description AS SanadDesc
                    FROM dbo.tblSanadrad INNER JOIN dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID INNER JOIN
                                          dbo.tblCoding ON dbo.tblSanadrad.GAccID = dbo.tblCoding.GAccID
                    WHERE (dbo.tblSanadrad.GAccID IN (" + str_accIDs.Substring(1) + @")) 
                    AND tblSanad.FinancialYear = @FinancialYear
                    AND ";

            if (FromDate.Trim() != string.Empty)
            {
                query += @"tblSanad.SanadDate Between @FromDate AND @ToDate";
            }
            if (FromSanadNo.Trim() != string.Empty)
            {
                query += @"tblSanad.SanadNo Between @FromSanadNo AND @ToSanadNo";
            }

            query += @"
                    AND (dbo.tblSanadrad.GSubDetailID = @GSubDetailId OR dbo.tblSanadrad.GSubDetailID5 = @GSubDetailId OR dbo.tblSanadrad.GSubDetailID6 = @GSubDetailId)
                    ORDER BY tblSanad.SanadDate";
            cmd.CommandText = query;

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@GSubDetailId", GSubDetailId);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@FromSanadNo", FromSanadNo);
            cmd.Parameters.AddWithValue("@ToSanadNo", ToSanadNo);

            System.Data.IDataReader iDataReader = cmd.ExecuteReader();

            List<Sanadrad_KoliReportModel> LMembers = new List<Sanadrad_KoliReportModel>();
            // Same running-balance rule as the other listings, with an empty label when the
            // balance returns to zero. Lines on the same SanadDate have no fixed order.
            decimal Remain = 0;
            while (iDataReader.Read())
            {
                Sanadrad_KoliReportModel tmp = ConvertDataRowToObject_SanadKoli(iDataReader);
                Remain += tmp.Debit - tmp.Credit;
                tmp.Remain = Math.Abs(Remain);
                tmp.Tashkhis = (Remain > 0) ? "بد" : "بس";
                if (Remain == 0)
                    tmp.Tashkhis = "";

                LMembers.Add(tmp);
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return LMembers;
        }
        /// <summary>
        /// For lines that name the given sub-detail in any column, sums debit and credit per
        /// sub-detail found in #Sdtl through each column, and per account. The HAVING clause then
        /// removes the given sub-detail itself, leaving the sub-details it appears with. Example: a
        /// line with GSubDetailID X, GSubDetailID5 Y, account A and debit 100 yields (X, A, 100)
        /// from the first branch and (Y, A, 100) from the second; X is dropped, leaving Y for A
        /// with 100.
        /// </summary>
        static public List<GardeshTafzil_KoliReportModel> SelectTafzilGardeshByAccountCode(int FinancialYear, Guid GSubDetailId, String FromSanadNo,
                                                                        String ToSanadNo, String FromDate, String ToDate, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            System.Data.SqlClient.SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            String query = AHelper.SdtlCond +
@"SELECT     SUM(SumDebit) AS SumDebit, SUM(SumCredit) AS SumCredit, GDetailID, AccName, SubDetailCode, GSubDetailID, DetailName, GAccID
FROM  (SELECT SUM(dbo.tblSanadrad.Debit) AS SumDebit, SUM(dbo.tblSanadrad.Credit) AS SumCredit, Sdtl.GDetailID, 
            Sdtl.SubDetailName AS AccName, Sdtl.SubDetailCode, Sdtl.GSubDetailID, 
            dbo.tblDetailGroup.DetailName, tblSanadrad.GAccID
       FROM   #Sdtl AS Sdtl INNER JOIN
            dbo.tblSanadrad ON Sdtl.GSubDetailID = dbo.tblSanadrad.GSubDetailID INNER JOIN
            dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID INNER JOIN
            dbo.tblDetailGroup ON Sdtl.GDetailID = dbo.tblDetailGroup.GDetailID
       WHERE  (dbo.tblSanadrad.GSubDetailID = @GSubDetailId OR dbo.tblSanadrad.GSubDetailID5 = @GSubDetailId OR dbo.tblSanadrad.GSubDetailID6 = @GSubDetailId)
               AND tblSanad.FinancialYear = @FinancialYear";
            // The ranges are added with AND after the FinancialYear test in each branch, so they
            // can be combined; no Status filter is applied.
            if (FromDate.Trim() != string.Empty)
                query += @" AND (dbo.tblSanad.SanadDate BETWEEN @FromDate AND @ToDate)";
            if (FromSanadNo.Trim() != string.Empty)
                query += @" AND (dbo.tblSanad.SanadNo BETWEEN @FromSanadNo AND @ToSanadNo)";
            query +=
@"                       
                    GROUP BY Sdtl.GDetailID, Sdtl.SubDetailName, Sdtl.SubDetailCode, Sdtl.GSubDetailID, dbo.tblDetailGroup.DetailName, tblSanadrad.GAccID
                    UNION ALL
                    SELECT     SUM(tblSanadrad_2.Debit) AS SumDebit, SUM(tblSanadrad_2.Credit) AS SumCredit, Sdtl_2.GDetailID, 
                               Sdtl_2.SubDetailName AS AccName, Sdtl_2.SubDetailCode, Sdtl_2.GSubDetailID, 
                               tblDetailGroup_2.DetailName, tblSanadrad_2.GAccID
                    FROM    dbo.tblDetailGroup AS tblDetailGroup_2 INNER JOIN
                            #Sdtl AS Sdtl_2 ON tblDetailGroup_2.GDetailID = Sdtl_2.GDetailID INNER JOIN
                            dbo.tblSanad AS tblSanad_2 INNER JOIN
                            dbo.tblSanadrad AS tblSanadrad_2 ON tblSanad_2.GSanadID = tblSanadrad_2.GSanadID ON 
                            Sdtl_2.GSubDetailID = tblSanadrad_2.GSubDetailID5
                    WHERE (tblSanadrad_2.GSubDetailID = @GSubDetailId OR tblSanadrad_2.GSubDetailID5 = @GSubDetailId OR tblSanadrad_2.GSubDetailID6 = @GSubDetailId)
                          AND tblSanad_2.FinancialYear = @FinancialYear ";
            if (FromDate.Trim() != string.Empty)
                query += @" AND (tblSanad_2.SanadDate BETWEEN @FromDate AND @ToDate)";
            if (FromSanadNo.Trim() !=  string.Empty)
                query += @" AND (tblSanad_2.SanadNo BETWEEN @FromSanadNo AND @ToSanadNo)";
            query += 
@"  
                    GROUP BY Sdtl_2.GDetailID, Sdtl_2.SubDetailName, Sdtl_2.SubDetailCode, Sdtl_2.GSubDetailID, tblDetailGroup_2.DetailName, tblSanadrad_2.GAccID
                    UNION ALL
                    SELECT      SUM(tblSanadrad_1.Debit) AS SumDebit, SUM(tblSanadrad_1.Credit) AS SumCredit, Sdtl_1.GDetailID, 
                                Sdtl_1.SubDetailName AS AccName, Sdtl_1.SubDetailCode, Sdtl_1.GSubDetailID, 
                                tblDetailGroup_1.DetailName, tblSanadrad_1.GAccID
                    FROM    dbo.tblDetailGroup AS tblDetailGroup_1 INNER JOIN
                            #Sdtl AS Sdtl_1 ON tblDetailGroup_1.GDetailID = Sdtl_1.GDetailID INNER JOIN
                            dbo.tblSanad AS tblSanad_1 INNER JOIN
                            dbo.tblSanadrad AS tblSanadrad_1 ON tblSanad_1.GSanadID = tblSanadrad_1.GSanadID ON 
                            Sdtl_1.GSubDetailID = tblSanadrad_1.GSubDetailID6
                    WHERE  (tblSanadrad_1.GSubDetailID = @GSubDetailId OR tblSanadrad_1.GSubDetailID5 = @GSubDetailId OR tblSanadrad_1.GSubDetailID6 = @GSubDetailId)
                          AND tblSanad_1.FinancialYear = @FinancialYear ";
            if (FromDate.Trim() != string.Empty)
                query += @" AND (tblSanad_1.SanadDate BETWEEN @FromDate AND @ToDate)";
            if (FromSanadNo.Trim() != string.Empty)
                query += @" AND (tblSanad_1.SanadNo BETWEEN @FromSanadNo AND @ToSanadNo)";
            query +=
@"  
                        GROUP BY Sdtl_1.GDetailID, Sdtl_1.SubDetailName, Sdtl_1.SubDetailCode, Sdtl_1.GSubDetailID, tblDetailGroup_1.DetailName, tblSanadrad_1.GAccID) AS MMM
            GROUP BY GDetailID, AccName, SubDetailCode, GSubDetailID, DetailName, GAccID
            HAVING GSubDetailID <> @GSubDetailID";

            cmd.CommandText = query;
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@GSubDetailId", GSubDetailId);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@FromSanadNo", FromSanadNo);
            cmd.Parameters.AddWithValue("@ToSanadNo", ToSanadNo);

            System.Data.IDataReader iDataReader = cmd.ExecuteReader();

            List<GardeshTafzil_KoliReportModel> LMembers = new List<GardeshTafzil_KoliReportModel>();
            while (iDataReader.Read())
            {
                GardeshTafzil_KoliReportModel tmp = ConvertDataRowToObject_Koli(iDataReader);
                // GAccID is read separately because the Koli helper does not map it.
                tmp.GAccID = new Guid(iDataReader["GAccID"].ToString());
                LMembers.Add(tmp);
            }

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return LMembers;
        }
        #endregion

        /// <summary>
        /// Returns a single net balance, total debit minus total credit, for lines in the financial
        /// year with SanadDate up to and including ToDate, excluding Status 9. A line is counted
        /// once even if several of its sub-detail columns match. GSubDetailIds is inserted as-is
        /// into three IN lists and must be a comma-separated list of quoted ID literals.
        /// AccIDsConditions is appended after the closing parenthesis, so it must be empty or begin
        /// with AND.
        /// </summary>
        static public decimal SelectRemainByGSubDetailId( String AccIDsConditions, String GSubDetailIds,
                                                        String ToDate, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            System.Data.SqlClient.SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // When no line matches, SUM returns NULL, the difference is NULL, and ISNULL turns it
            // into 0. Example: debits 500 and credits 800 give −300, so a negative result means
            // credits exceed debits.
            cmd.CommandText =
@"SELECT ISNULL(SUM(dbo.tblSanadrad.Debit) - SUM(dbo.tblSanadrad.Credit), 0) AS Remain
FROM   dbo.tblSanadrad INNER JOIN dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID
WHERE  FinancialYear = @FinancialYear AND tblSanad.Status <> 9 AND SanadDate <= @ToDate AND
	(GSubDetailID IN (" + GSubDetailIds + ") OR GSubDetailID5 IN (" + GSubDetailIds + ") OR GSubDetailID6 IN (" + GSubDetailIds + "))" + AccIDsConditions;

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);

            // The scalar goes through ToString and decimal.Parse, so the result uses the current
            // culture's decimal format, as in the row helpers.
            decimal Remain = decimal.Parse(cmd.ExecuteScalar().ToString());

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return Remain;
        }
        #endregion

        #endregion
    }
}
