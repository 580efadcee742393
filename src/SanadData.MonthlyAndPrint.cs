/*
 * Reads rows of tblSanad and their tblSanadrad lines from SQL Server for month totals, single
 * lookups and printing. Every method gets a SqlCommand from DpaConnectionManager.ConfigureCommand
 * using the optional connection, transaction and database name, runs its SQL and copies the rows
 * into models. It then passes the command's connection and the transaction to CloseConnection
 * before returning. The two month methods share the same sType filter, built from ids held in
 * tblGlobalValue, and the same two-character month match on SanadDate. Print methods return
 * stored-procedure results as a DataSet rather than models.
 */
using System;
using JalnovoAccModel;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;
using DPA.CommonLibrary;

namespace CaldaNia
{
    public partial class SanadData
    {
        /// <summary>
        /// Builds per-month debit and credit totals as a flat list. Debit rows are added first,
        /// then credit rows, each group ordered by AccCode. An account with both sides therefore
        /// appears twice: once with Credit 0 and once with Debit 0. Callers that want one row per
        /// account must merge by GAccID.
        /// </summary>
        static public List<MonthlySanadradModel> SelectMonthlySanadrad(int tafkik, string date, string sType, int FinancialYear, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            List<MonthlySanadradModel> allList = new List<MonthlySanadradModel>();

            SqlCommand Com = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // An sType outside "1" to "4" leaves this empty, so no voucher-kind filter applies and
            // all vouchers of the month are counted.
            string sTypeStr = "";
            // "1" keeps only the voucher whose id is stored in GFirstSanadID; "3" and "4" below do
            // the same with GCloseTempSanadID and GCloseYearSanadID.
            if (sType == "1") sTypeStr = " AND tblSanad.GSanadId IN (SELECT ISNULL(GFirstSanadID, '00000000-0000-0000-0000-000000000000') FROM tblGlobalValue)";
            // "2" excludes all three special vouchers. ISNULL matters here: a NULL in the subquery
            // result would make NOT IN evaluate to unknown for every row, and the month would come
            // back empty.
            if (sType == "2") sTypeStr = @" AND tblSanad.GSanadID NOT IN (SELECT ISNULL(GFirstSanadID, '00000000-0000-0000-0000-000000000000') FROM tblGlobalValue)
			AND tblSanad.GSanadID NOT IN (SELECT ISNULL(GCloseYearSanadID, '00000000-0000-0000-0000-000000000000') FROM tblGlobalValue)
			AND tblSanad.GSanadID NOT IN (SELECT ISNULL(GCloseTempSanadID, '00000000-0000-0000-0000-000000000000') FROM tblGlobalValue)";
            if (sType == "3") sTypeStr = " AND tblSanad.GSanadId IN (SELECT ISNULL(GCloseTempSanadID, '00000000-0000-0000-0000-000000000000') FROM tblGlobalValue)";
            if (sType == "4") sTypeStr = " AND tblSanad.GSanadId IN (SELECT ISNULL(GCloseYearSanadID, '00000000-0000-0000-0000-000000000000') FROM tblGlobalValue)";

            // With tafkik 1, totals roll up to the parent account. Any other value gives
            // per-account totals split by sub-detail ids.
            if (tafkik == 1)
            {
                // Each line joins its account in tblCoding and then, through GParentID, the parent
                // row tblCoding_1, so amounts are grouped under the parent. Accounts with no
                // matching parent drop out because of the inner join. Substring is 1-based, so for
                // a SanadDate shaped yyyy/mm/dd it takes characters 6 and 7, the month; date must
                // be that two-character text, such as "05".
                string sqltxtdeb = @"SELECT SUM(dbo.tblSanadrad.Debit) AS Debit, tblCoding_1.GAccID, tblCoding_1.AccCode, tblCoding_1.AccName
FROM   dbo.tblCoding INNER JOIN
       dbo.tblSanadrad ON dbo.tblCoding.GAccID = dbo.tblSanadrad.GAccID INNER JOIN
       dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID INNER JOIN
       dbo.tblCoding AS tblCoding_1 ON dbo.tblCoding.GParentID = tblCoding_1.GAccID
WHERE Substring(dbo.tblSanad.SanadDate,6,2) = @SanadDate And dbo.tblSanadrad.Debit > 0 AND tblSanad.FinancialYear = @FinancialYear AND tblSanad.Status <> 9 " + sTypeStr + @"
GROUP BY tblCoding_1.GAccID, tblCoding_1.AccCode, tblCoding_1.AccName
ORDER BY tblCoding_1.AccCode";

                Com.CommandText = sqltxtdeb;
                // The same command is reused for both passes, so parameters are cleared before
                // they are bound again.
                Com.Parameters.Clear();
                Com.Parameters.AddWithValue("@SanadDate", date);
                Com.Parameters.AddWithValue("@FinancialYear", FinancialYear);
                IDataReader dr = Com.ExecuteReader();
                while (dr.Read())
                {
                    MonthlySanadradModel sanadradModel = new MonthlySanadradModel();
                    sanadradModel.GAccID = new Guid(dr["GAccID"].ToString());
                    sanadradModel.AccCode = dr["AccCode"].ToString();
                    sanadradModel.AccName = dr["AccName"].ToString();
                    sanadradModel.Credit = 0;
                    sanadradModel.Debit = decimal.Parse(dr["Debit"].ToString());
                    allList.Add(sanadradModel);
                }
                // The reader must be closed before the second ExecuteReader on the same command
                // and connection, or that call fails while this reader is still open.
                dr.Close();

                // Same join and grouping as the debit pass, but it filters on Credit > 0 and sums
                // Credit.
                string sql2 = @"SELECT SUM(dbo.tblSanadrad.Credit) AS Credit, tblCoding_1.GAccID, tblCoding_1.AccCode, tblCoding_1.AccName
FROM   dbo.tblCoding INNER JOIN
       dbo.tblSanadrad ON dbo.tblCoding.GAccID = dbo.tblSanadrad.GAccID INNER JOIN
       dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID INNER JOIN
       dbo.tblCoding AS tblCoding_1 ON dbo.tblCoding.GParentID = tblCoding_1.GAccID
WHERE Substring(dbo.tblSanad.SanadDate,6,2) = @SanadDate And dbo.tblSanadrad.Credit > 0 AND tblSanad.FinancialYear = @FinancialYear AND tblSanad.Status <> 9 " + sTypeStr + @"
GROUP BY tblCoding_1.GAccID, tblCoding_1.AccCode, tblCoding_1.AccName
ORDER BY tblCoding_1.AccCode";
                Com.CommandText = sql2;
                Com.Parameters.Clear();
                Com.Parameters.AddWithValue("@SanadDate", date);
                Com.Parameters.AddWithValue("@FinancialYear", FinancialYear);
                dr = Com.ExecuteReader();
                while (dr.Read())
                {
                    MonthlySanadradModel sanadradModel = new MonthlySanadradModel();
                    sanadradModel.GAccID = new Guid(dr["GAccID"].ToString());
                    sanadradModel.AccCode = dr["AccCode"].ToString();
                    sanadradModel.AccName = dr["AccName"].ToString();
                    sanadradModel.Credit = decimal.Parse(dr["Credit"].ToString());
                    sanadradModel.Debit = 0;
                    allList.Add(sanadradModel);
                }
                dr.Close();
            }
            else
            {
                // SdtlCond is prepended to the SELECT, and the query left-joins #Sdtl three times:
                // once each for GSubDetailID, GSubDetailID5 and GSubDetailID6. The left joins keep
                // lines that have no sub-detail, leaving those columns NULL. The GROUP BY also
                // includes OperKind, CreatedBy and OkBy, which are not selected. As a result, two
                // output rows can show identical columns when those hidden values differ.
                string sqltxtdeb = DPA.CommonLibrary.AHelper.SdtlCond + @"SELECT SUM(dbo.tblSanadrad.Debit) AS Debit, SUM(dbo.tblSanadrad.Credit) AS Credit, dbo.tblCoding.GAccID, dbo.tblCoding.AccCode, 
        dbo.tblCoding.AccName, Sdtl_1.SubDetailCode AS SubDetailCode, 
        Sdtl_1.SubDetailName AS SubDetailName, dbo.tblSanadrad.GSubDetailID, 
        dbo.tblSanadrad.GSubDetailID5, Sdtl_2.SubDetailCode AS SubDetailCode5, 
        Sdtl_2.SubDetailName AS SubDetailName5, dbo.tblSanadrad.GSubDetailID6, 
        Sdtl.SubDetailCode AS SubDetailCode6, Sdtl.SubDetailName AS SubDetailName6
FROM         dbo.tblCoding INNER JOIN
        dbo.tblSanadrad ON dbo.tblCoding.GAccID = dbo.tblSanadrad.GAccID INNER JOIN
        dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID LEFT OUTER JOIN
        #Sdtl AS Sdtl ON dbo.tblSanadrad.GSubDetailID6 = Sdtl.GSubDetailID LEFT OUTER JOIN
        #Sdtl AS Sdtl_2 ON dbo.tblSanadrad.GSubDetailID5 = Sdtl_2.GSubDetailID LEFT OUTER JOIN
        #Sdtl AS Sdtl_1 ON dbo.tblSanadrad.GSubDetailID = Sdtl_1.GSubDetailID
Where Substring(dbo.tblSanad.SanadDate,6,2) = @SanadDate And dbo.tblSanadrad.Debit > 0 
        AND tblSanad.FinancialYear = @FinancialYear AND tblSanad.Status <> 9 " + sTypeStr + @"
GROUP BY dbo.tblCoding.GAccID, dbo.tblCoding.AccCode, dbo.tblCoding.AccName, dbo.tblSanad.OperKind, dbo.tblSanad.CreatedBy, 
        dbo.tblSanad.OkBy, Sdtl_1.SubDetailCode, Sdtl_1.SubDetailName, dbo.tblSanadrad.GSubDetailID, dbo.tblSanadrad.GSubDetailID5, 
        Sdtl_2.SubDetailCode, Sdtl_2.SubDetailName, dbo.tblSanadrad.GSubDetailID6, Sdtl.SubDetailCode, Sdtl.SubDetailName
Order By AccCode";

                Com.CommandText = sqltxtdeb;
                Com.Parameters.Clear();
                // @GuCode does not appear in the SELECT text written here, so it is bound for the
                // prepended SdtlCond text.
                Com.Parameters.AddWithValue("@GuCode", GuCode);
                Com.Parameters.AddWithValue("@SanadDate", date);
                Com.Parameters.AddWithValue("@FinancialYear", FinancialYear);
                IDataReader dr = Com.ExecuteReader();
                while (dr.Read())
                {
                    MonthlySanadradModel sanadradModel = new MonthlySanadradModel();
                    // GAccID is guarded against DBNull. Without the check, new Guid would throw on
                    // the empty string produced by ToString.
                    if (dr["GAccID"] != DBNull.Value)
                        sanadradModel.GAccID = new Guid(dr["GAccID"].ToString());
                    sanadradModel.AccCode = dr["AccCode"].ToString();
                    sanadradModel.AccName = dr["AccName"].ToString();
                    // Only the debit side is kept for rows from this pass, although the query also
                    // sums Credit.
                    sanadradModel.Credit = 0;
                    sanadradModel.Debit = decimal.Parse(dr["Debit"].ToString());
                    // Unmatched sub-detail joins return DBNull, and DBNull.ToString gives an empty
                    // string, so code and name fields are empty rather than null.
                    sanadradModel.SubDetailCode = dr["SubDetailCode"].ToString();
                    sanadradModel.SubDetailName = dr["SubDetailName"].ToString();
                    // Each sub-detail id is assigned only when present, so the model keeps its
                    // default value for lines without one.
                    if (dr["GSubDetailID"] != DBNull.Value)
                        sanadradModel.GSubDetailID = new Guid(dr["GSubDetailID"].ToString());
                    sanadradModel.SubDetailCode5 = dr["SubDetailCode5"].ToString();
                    sanadradModel.SubDetailName5 = dr["SubDetailName5"].ToString();
                    if (dr["GSubDetailID5"] != DBNull.Value)
                        sanadradModel.GSubDetailID5 = new Guid(dr["GSubDetailID5"].ToString());
                    sanadradModel.SubDetailCode6 = dr["SubDetailCode6"].ToString();
                    sanadradModel.SubDetailName6 = dr["SubDetailName6"].ToString();
                    if (dr["GSubDetailID6"] != DBNull.Value)
                        sanadradModel.GSubDetailID6 = new Guid(dr["GSubDetailID6"].ToString());

                    allList.Add(sanadradModel);
                }
                dr.Close();

                // بستانکار
                string sql2 = DPA.CommonLibrary.AHelper.SdtlCond + @"SELECT SUM(dbo.tblSanadrad.Debit) AS Debit, SUM(dbo.tblSanadrad.Credit) AS Credit, dbo.tblCoding.GAccID, dbo.tblCoding.AccCode, 
        dbo.tblCoding.AccName, Sdtl_1.SubDetailCode AS SubDetailCode, Sdtl_1.SubDetailName AS SubDetailName, dbo.tblSanadrad.GSubDetailID, 
        dbo.tblSanadrad.GSubDetailID5, Sdtl_2.SubDetailCode AS SubDetailCode5, Sdtl_2.SubDetailName AS SubDetailName5, 
        dbo.tblSanadrad.GSubDetailID6, Sdtl.SubDetailCode AS SubDetailCode6, Sdtl.SubDetailName AS SubDetailName6
FROM    dbo.tblCoding INNER JOIN dbo.tblSanadrad ON dbo.tblCoding.GAccID = dbo.tblSanadrad.GAccID INNER JOIN
        dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID LEFT OUTER JOIN
        #Sdtl AS Sdtl ON dbo.tblSanadrad.GSubDetailID6 = Sdtl.GSubDetailID LEFT OUTER JOIN
        #Sdtl AS Sdtl_2 ON dbo.tblSanadrad.GSubDetailID5 = Sdtl_2.GSubDetailID LEFT OUTER JOIN
        #Sdtl AS Sdtl_1 ON dbo.tblSanadrad.GSubDetailID = Sdtl_1.GSubDetailID
WHERE Substring(dbo.tblSanad.SanadDate,6,2) = @SanadDate And dbo.tblSanadrad.Credit > 0 
        AND tblSanad.FinancialYear = @FinancialYear AND tblSanad.Status <> 9 " + sTypeStr + @"
GROUP BY dbo.tblCoding.GAccID, dbo.tblCoding.AccCode, dbo.tblCoding.AccName, dbo.tblSanad.OperKind, dbo.tblSanad.CreatedBy, 
        dbo.tblSanad.OkBy, Sdtl_1.SubDetailCode, Sdtl_1.SubDetailName, dbo.tblSanadrad.GSubDetailID, dbo.tblSanadrad.GSubDetailID5, 
        Sdtl_2.SubDetailCode, Sdtl_2.SubDetailName, dbo.tblSanadrad.GSubDetailID6, Sdtl.SubDetailCode, Sdtl.SubDetailName
ORDER BY AccCode";
                Com.CommandText = sql2;
                Com.Parameters.Clear();
                Com.Parameters.AddWithValue("@GuCode", GuCode);
                Com.Parameters.AddWithValue("@SanadDate", date);
                Com.Parameters.AddWithValue("@FinancialYear", FinancialYear);
                dr = Com.ExecuteReader();
                while (dr.Read())
                {
                    MonthlySanadradModel sanadradModel = new MonthlySanadradModel();
                    if (dr["GAccID"] != DBNull.Value)
                        sanadradModel.GAccID = new Guid(dr["GAccID"].ToString());
                    sanadradModel.AccCode = dr["AccCode"].ToString();
                    sanadradModel.AccName = dr["AccName"].ToString();
                    // In this pass Credit comes from the query and Debit is forced to 0, mirroring
                    // the debit pass.
                    sanadradModel.Credit = decimal.Parse(dr["Credit"].ToString());
                    sanadradModel.Debit = 0;

                    sanadradModel.SubDetailCode = dr["SubDetailCode"].ToString();
                    sanadradModel.SubDetailName = dr["SubDetailName"].ToString();
                    if (dr["GSubDetailID"] != DBNull.Value)
                        sanadradModel.GSubDetailID = new Guid(dr["GSubDetailID"].ToString());
                    sanadradModel.SubDetailCode5 = dr["SubDetailCode5"].ToString();
                    sanadradModel.SubDetailName5 = dr["SubDetailName5"].ToString();
                    if (dr["GSubDetailID5"] != DBNull.Value)
                        sanadradModel.GSubDetailID5 = new Guid(dr["GSubDetailID5"].ToString());
                    sanadradModel.SubDetailCode6 = dr["SubDetailCode6"].ToString();
                    sanadradModel.SubDetailName6 = dr["SubDetailName6"].ToString();
                    if (dr["GSubDetailID6"] != DBNull.Value)
                        sanadradModel.GSubDetailID6 = new Guid(dr["GSubDetailID6"].ToString());

                    allList.Add(sanadradModel);
                }
                dr.Close();
            }

            // CloseConnection runs only after both passes have finished. An exception in either
            // pass skips this call.
            DpaConnectionManager.CloseConnection(Com.Connection, sqlTran);
            return allList;
        }
        /// <summary>
        /// Returns every voucher of one month and financial year, built through
        /// ConvertDataRowToObject. It applies the same sType filter and the same Status 9 exclusion
        /// as SelectMonthlySanadrad, but against View_Sanad.
        /// </summary>
        static public List<SanadModel> SelectAllByMonth(string date, int FinancialYear, string sType, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sTypeStr = "";
            if (sType == "1") sTypeStr = " AND View_Sanad.GSanadId IN (SELECT ISNULL(GFirstSanadID, '00000000-0000-0000-0000-000000000000') FROM tblGlobalValue)";
            if (sType == "2") sTypeStr = @" AND View_Sanad.GSanadID NOT IN (SELECT ISNULL(GFirstSanadID, '00000000-0000-0000-0000-000000000000') FROM tblGlobalValue)
			AND View_Sanad.GSanadID NOT IN (SELECT ISNULL(GCloseYearSanadID, '00000000-0000-0000-0000-000000000000') FROM tblGlobalValue)
			AND View_Sanad.GSanadID NOT IN (SELECT ISNULL(GCloseTempSanadID, '00000000-0000-0000-0000-000000000000') FROM tblGlobalValue)";
            if (sType == "3") sTypeStr = " AND View_Sanad.GSanadId IN (SELECT ISNULL(GCloseTempSanadID, '00000000-0000-0000-0000-000000000000') FROM tblGlobalValue)";
            if (sType == "4") sTypeStr = " AND View_Sanad.GSanadId IN (SELECT ISNULL(GCloseYearSanadID, '00000000-0000-0000-0000-000000000000') FROM tblGlobalValue)";

            // sTypeStr starts with a space, so appending it straight after "Status <> 9" still
            // produces valid SQL. An empty sTypeStr leaves the query unchanged.
            string query = "SELECT * FROM View_Sanad Where Substring(SanadDate, 6, 2) = @SanadDate AND FinancialYear = @FinancialYear AND View_Sanad.Status <> 9" + sTypeStr;
            SqlCommand Com = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            Com.CommandText = query;
            Com.Parameters.AddWithValue("@SanadDate", date);
            Com.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            IDataReader dr = Com.ExecuteReader();

            List<SanadModel> list = new List<SanadModel>();

            while (dr.Read())
            {
                list.Add(ConvertDataRowToObject(dr));
            }
            dr.Close();
            DpaConnectionManager.CloseConnection(Com.Connection, sqlTran);
            return list;
        }
        /// <summary>
        /// Returns the highest numeric SanadNo in the financial year as text. It returns "0" when
        /// the year has no vouchers, because ISNULL covers the NULL MAX of an empty set.
        /// </summary>
        static public string MaxSanadNo(int FinancialYear, Guid gCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand Com = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // CAST to INT compares numbers rather than text, so "10" ranks above "9". A SanadNo
            // that is not numeric makes the query fail. No Status filter applies here.
            Com.CommandText = "SELECT ISNULL(MAX(CAST(SanadNo AS INT)), 0) as sanadNO FROM tblSanad " +
                " WHERE FinancialYear = @FinancialYear";
            Com.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            // ExecuteScalar reads the first column of the single row the aggregate always returns,
            // so it is never null here.
            string __strQuery = Com.ExecuteScalar().ToString();
            DpaConnectionManager.CloseConnection(Com.Connection, sqlTran);
            return __strQuery;
        }
        /// <summary>
        /// Looks up the name and code of one account by GAccID.
        /// </summary>
        static public AccountCodeView SelectAccCodeByAccID(Guid GAccID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sqlQuery = "SELECT AccName, AccCode FROM dbo.tblCoding WHERE GAccID = @GAccID";

            SqlCommand Com = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            Com.CommandText = sqlQuery;

            Com.Parameters.AddWithValue("@GAccID", GAccID);
            // The view object is created before the read, so a missing GAccID returns an instance
            // with unset AccName and AccCode rather than null.
            AccountCodeView accountCodeJ = new AccountCodeView();
            IDataReader dr = Com.ExecuteReader();
            if (dr.Read())
            {
                accountCodeJ.AccName = dr["AccName"].ToString();
                accountCodeJ.AccCode = dr["AccCode"].ToString();
            }
            dr.Close();
            DpaConnectionManager.CloseConnection(Com.Connection, sqlTran);
            return accountCodeJ;
        }
        /// <summary>
        /// Finds the voucher tied to an operation id and kind. Unlike SelectAccCodeByAccID, it
        /// returns null when nothing matches. If several rows match, only the first one read is
        /// used.
        /// </summary>
        static public SanadModel SelectByOperID_OperKind(Guid GOperID, byte OperKind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand Com = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            Com.CommandText = "SELECT * FROM View_Sanad WHERE (GOperID = @GOperID) AND (OperKind = @OperKind)";
            Com.Parameters.AddWithValue("@GOperID", GOperID);
            Com.Parameters.AddWithValue("@OperKind", OperKind);
            IDataReader dr = Com.ExecuteReader();

            SanadModel sanadView = null;
            if (dr.Read())
            {
                sanadView = ConvertDataRowToObject(dr);
            }
            dr.Close();
            DpaConnectionManager.CloseConnection(Com.Connection, sqlTran);
            return sanadView;
        }
        /// <summary>
        /// Counts vouchers per distinct SanadDate in the financial year, with no Status filter.
        /// Only SanadDate and Count are filled in each returned model.
        /// </summary>
        static public List<SanadModel> SelectByDate(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand Com = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            Com.CommandText = @"select  SanadDate,count(SanadID) as CountSanad from TblSanad 
                            where FinancialYear=@FinancialYear
                            Group by SanadDate";
            Com.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            IDataReader dr = Com.ExecuteReader();

            List<SanadModel> list = new List<SanadModel>();
            while (dr.Read())
            {
                SanadModel sanadModel = new SanadModel();
                sanadModel.SanadDate = dr["SanadDate"].ToString();
                // COUNT(SanadID) skips NULL SanadID values, so the count can be lower than the
                // number of rows for that date.
                sanadModel.Count = int.Parse(dr["CountSanad"].ToString());
                list.Add(sanadModel);
            }

            dr.Close();
            DpaConnectionManager.CloseConnection(Com.Connection, sqlTran);
            return list;
        }
        /// <summary>
        /// Loads the vouchers whose ids appear in a comma-separated string. Each id is bound as its
        /// own SQL parameter rather than pasted into the query.
        /// </summary>
        static public List<SanadModel> SelectByListSanadID(string strListSanadID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand Com = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            List<string> paramNames = new List<string>();
            // A null string is treated as empty and yields a single empty item, which fails to
            // parse below.
            string[] items = (strListSanadID ?? "").Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                Guid gSanadID;
                // Whitespace, then single quotes, then whitespace again are trimmed, so both
                // "'id'" and " id " parse. Items that are not GUIDs are skipped silently.
                if (Guid.TryParse(items[i].Trim().Trim('\'').Trim(), out gSanadID))
                {
                    // Names use the item index, so skipped items leave gaps. For example,
                    // "a,bad,b" binds @GSanadID0 and @GSanadID2, which is harmless because only
                    // the names listed in paramNames are used.
                    string paramName = "@GSanadID" + i;
                    paramNames.Add(paramName);
                    Com.Parameters.AddWithValue(paramName, gSanadID);
                }
            }
            // With no valid ids the query becomes IN(NULL), which matches no row, so the method
            // returns an empty list instead of sending invalid SQL.
            if (paramNames.Count == 0) paramNames.Add("NULL");
            Com.CommandText = "SELECT * From View_Sanad Where GSanadID in(" + string.Join(",", paramNames) + ")";
            IDataReader dr = Com.ExecuteReader();
            List<SanadModel> list = new List<SanadModel>();
            while (dr.Read())
            {
                SanadModel sanadView = ConvertDataRowToObject(dr);
                list.Add(sanadView);
            }
            dr.Close();
            DpaConnectionManager.CloseConnection(Com.Connection, sqlTran);
            return list;
        }
        /// <summary>
        /// Runs usp_PrintSanadNew2 with two voucher id strings, the financial year and the
        /// operation kind, and returns every result set the procedure yields.
        /// </summary>
        static public DataSet SelectForPrint(int FinancialYear, string SanadId1, string SanadId2, byte OperKind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand Com = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            Com.CommandText = "[dbo].[usp_PrintSanadNew2]";
            Com.CommandType = CommandType.StoredProcedure;
            Com.Parameters.AddWithValue("@SanadId1", SanadId1);
            Com.Parameters.AddWithValue("@SanadId2", SanadId2);
            Com.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            Com.Parameters.AddWithValue("@OperKind", OperKind);

            // ExecuteDataset fills the DataSet before CloseConnection runs, so the tables stay
            // usable after the connection is closed.
            DataSet ds = DpaConnectionManager.ExecuteDataset(Com);
            DpaConnectionManager.CloseConnection(Com.Connection, sqlTran);
            return ds;
        }
        /// <summary>
        /// Same call pattern as SelectForPrint, but it runs usp_PrintSanadMoin with identical
        /// parameters.
        /// </summary>
        static public DataSet SelectForPrintMoin(int FinancialYear, string SanadId1, string SanadId2, byte OperKind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand Com = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            Com.CommandText = "[dbo].[usp_PrintSanadMoin]";
            Com.CommandType = CommandType.StoredProcedure;
            Com.Parameters.AddWithValue("@SanadId1", SanadId1);
            Com.Parameters.AddWithValue("@SanadId2", SanadId2);
            Com.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            Com.Parameters.AddWithValue("@OperKind", OperKind);

            DataSet ds = DpaConnectionManager.ExecuteDataset(Com);
            DpaConnectionManager.CloseConnection(Com.Connection, sqlTran);
            return ds;
        }
        /// <summary>
        /// Same call pattern as SelectForPrint, but it runs usp_PrintSanadKol with identical
        /// parameters.
        /// </summary>
        static public DataSet SelectForPrintKol(int FinancialYear, string SanadId1, string SanadId2, byte OperKind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand Com = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            Com.CommandText = "[dbo].[usp_PrintSanadKol]";
            Com.CommandType = CommandType.StoredProcedure;
            Com.Parameters.AddWithValue("@SanadId1", SanadId1);
            Com.Parameters.AddWithValue("@SanadId2", SanadId2);
            Com.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            Com.Parameters.AddWithValue("@OperKind", OperKind);
            DataSet ds = DpaConnectionManager.ExecuteDataset(Com);
            DpaConnectionManager.CloseConnection(Com.Connection, sqlTran);
            return ds;
        }
    }//SanadData
}//Namespace
