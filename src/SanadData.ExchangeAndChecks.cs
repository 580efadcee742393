/*
 * Holds database helpers for accounting documents (tblSanad headers and their tblSanadrad lines).
 * They move postings from one account and sub-detail set to another, read and set a per-year
 * starting document number, total balances, step between documents and check lines against account
 * rules. Each method gets a command from DpaConnectionManager.ConfigureCommand using the optional
 * connection, transaction and database name. It passes values as parameters and, after executing,
 * hands the connection and transaction to DpaConnectionManager.CloseConnection.
 * ExchangeCodingSanadByData expects the Tmp_Snd table to already hold the documents or lines being
 * moved.
 */
using JalnovoAccModel;
using DPA.CommonLibrary;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;

namespace CaldaNia
{
    public partial class SanadData
    {
        public static void ExchangeCodingSanadByData(
            int FinancialYear, string FromDate, string ToDate,
            decimal FromPrice, decimal ToPrice,
            Boolean Debit, Boolean Credit,
            Guid GAccID, Guid GSubDetailId, Guid GSubDetailId5, Guid GSubDetailId6,
            Guid GDestAccID, Guid GDestSubDetailId, Guid GDestSubDetailId5, Guid GDestSubDetailId6, 
            Boolean Tafzil, Boolean Tafzil5, Boolean Tafzil6, 
            Guid GCustomerId,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Chooses which amount column the tblSanadrad price range tests. Debit only gives
            // "Debit" and Credit only gives "Credit". Both or neither keep the sum: a line with
            // Debit 500 and Credit 0 falls inside 100..1000 under "Debit" or "Debit + Credit", but
            // not under "Credit".
            String WCredDebt = "Debit + Credit";
            if (Debit && !Credit)
                WCredDebt = "Debit";
            else if (!Debit & Credit)
                WCredDebt = "Credit";
            #region Update_Cmd
            // One batch of seven UPDATEs runs in a single round trip. Each SET uses
            // ISNULL(@Dest..., column), so a NULL destination parameter leaves that column as it
            // is. A NULL source filter matches every row, and a NULL column never equals a
            // supplied filter. The @Debit = 1 and @Credit = 1 terms switch whole statements on or
            // off by side. Every statement except tblOrderStockItems is also limited to ids found
            // in Tmp_Snd, so an empty Tmp_Snd leaves those tables unchanged. The price range
            // applies only to receipt, payment and document lines.
            String cmdUpdate = @"UPDATE SaleFactorMaster SET 
	GMDaryaftAccID	= ISNULL(@GDestAccID,		GMDaryaftAccID),
	GSubDetailID4 =   ISNULL(@GDestSubDetailID,	GSubDetailID4),
	GCustomerID =	  ISNULL(@GCustomerId,		GCustomerID)
WHERE AccYear = @FinancialYear 
    AND	SaleFactorDate BETWEEN @FromDate AND @ToDate 
    AND GMDaryaftAccID = @GAccID 
    AND @Debit = 1
	AND (ISNULL(GSubDetailID4,  '00000000-0000-0000-0000-000000000000') = @GSubDetailID  OR @GSubDetailID  IS NULL)
	AND ISNULL(GSanadID, '00000000-0000-0000-0000-000000000000') IN (SELECT GSanadID FROM Tmp_Snd)

UPDATE SaleReturnFactorMaster SET 
	GMDaryaftAccID	= ISNULL(@GDestAccID,		GMDaryaftAccID),
	GSubDetailID4 =   ISNULL(@GDestSubDetailID,	GSubDetailID4),
	GCustomerID =	  ISNULL(@GCustomerId,		GCustomerID)
WHERE AccYear = @FinancialYear 
    AND	SaleReturnFactorDate BETWEEN @FromDate AND @ToDate 
    AND GMDaryaftAccID = @GAccID 
    AND @Credit = 1
	AND (ISNULL(GSubDetailID4,  '00000000-0000-0000-0000-000000000000') = @GSubDetailID  OR @GSubDetailID  IS NULL)
	AND ISNULL(GSanadID, '00000000-0000-0000-0000-000000000000') IN (SELECT GSanadID FROM Tmp_Snd)

UPDATE tblReceiptStock SET 
	GMoinId	= ISNULL(@GDestAccID, GMoinId),
	GCustID = ISNULL(@GDestSubDetailID,	GCustID)
WHERE FinancialYear = @FinancialYear 
    AND	ReceiptStockDate BETWEEN @FromDate AND @ToDate 
    AND	GMoinId = @GAccID
    AND @Credit = 1
	AND (ISNULL(GCustID,  '00000000-0000-0000-0000-000000000000') = @GSubDetailID  OR @GSubDetailID  IS NULL)
	AND ISNULL(GSanadID, '00000000-0000-0000-0000-000000000000') IN (SELECT GSanadID FROM Tmp_Snd)

UPDATE tblOrderStockItems SET 
	GAccID		  = ISNULL(@GDestAccID,				  GAccID),
	GSubDetailID  = ISNULL(@GDestSubDetailID,	GSubDetailID),
	GSubDetailID5 = ISNULL(@GDestSubDetailID5, GSubDetailID5),
	GSubDetailID6 = ISNULL(@GDestSubDetailID6, GSubDetailID6)
WHERE GOrderStockItemsID IN (
	SELECT GOrderStockItemsID
	FROM   tblOrderStock INNER JOIN tblOrderStockItems ON
			tblOrderStock.GOrderStockID = tblOrderStockItems.GOrderStockID
	WHERE FinancialYear = @FinancialYear 
        AND OrderStockDate BETWEEN @FromDate AND @ToDate 
        AND GAccID = @GAccID 
        AND (ISNULL(GSubDetailID,  '00000000-0000-0000-0000-000000000000') = @GSubDetailID  OR @GSubDetailID  IS NULL) 
        AND (ISNULL(GSubDetailID5, '00000000-0000-0000-0000-000000000000') = @GSubDetailID5 OR @GSubDetailID5 IS NULL) 
        AND (ISNULL(GSubDetailID6, '00000000-0000-0000-0000-000000000000') = @GSubDetailID6 OR @GSubDetailID6 IS NULL)
        AND @Debit = 1)

UPDATE DaryaftDetail SET 
	GAccID	   = ISNULL(@GDestAccID,			GAccID),
	GTafzilID  = ISNULL(@GDestSubDetailID,	 GTafzilID),
	GTafzilID5 = ISNULL(@GDestSubDetailID5, GTafzilID5),
	GTafzilID6 = ISNULL(@GDestSubDetailID6, GTafzilID6)
WHERE GDaryaftDetailID IN (
	SELECT GDaryaftDetailID
	FROM   tblDaryaft INNER JOIN DaryaftDetail ON
			tblDaryaft.GDaryaftID = DaryaftDetail.GDaryaftID
	WHERE FinancialYear = @FinancialYear 
        AND DaryaftDate BETWEEN @FromDate AND @ToDate 
        AND GAccID = @GAccID 
        AND (ISNULL(GTafzilID,  '00000000-0000-0000-0000-000000000000') = @GSubDetailID  OR @GSubDetailID  IS NULL) 
        AND (ISNULL(GTafzilID5, '00000000-0000-0000-0000-000000000000') = @GSubDetailID5 OR @GSubDetailID5 IS NULL) 
        AND (ISNULL(GTafzilID6, '00000000-0000-0000-0000-000000000000') = @GSubDetailID6 OR @GSubDetailID6 IS NULL)
        AND Price BETWEEN @FromPrice AND @ToPrice 
        AND @Credit = 1
		AND ISNULL(GSanadID, '00000000-0000-0000-0000-000000000000') IN (SELECT GSanadID FROM Tmp_Snd))

UPDATE PardakhtDetail SET 
	GAccID	   = ISNULL(@GDestAccID,			GAccID),
	GTafzilID  = ISNULL(@GDestSubDetailID,	 GTafzilID),
	GTafzilID5 = ISNULL(@GDestSubDetailID5, GTafzilID5),
	GTafzilID6 = ISNULL(@GDestSubDetailID6, GTafzilID6)
WHERE GPardakhtDetailID IN (
	SELECT GPardakhtDetailID
	FROM   tblPardakht INNER JOIN PardakhtDetail ON
			tblPardakht.GPardakhtID = PardakhtDetail.GPardakhtID
	WHERE FinancialYear = @FinancialYear 
        AND PardakhtDate BETWEEN @FromDate AND @ToDate 
        AND GAccID = @GAccID 
        AND (ISNULL(GTafzilID,  '00000000-0000-0000-0000-000000000000') = @GSubDetailID  OR @GSubDetailID  IS NULL) 
        AND (ISNULL(GTafzilID5, '00000000-0000-0000-0000-000000000000') = @GSubDetailID5 OR @GSubDetailID5 IS NULL) 
        AND (ISNULL(GTafzilID6, '00000000-0000-0000-0000-000000000000') = @GSubDetailID6 OR @GSubDetailID6 IS NULL)
        AND Price BETWEEN @FromPrice AND @ToPrice 
        AND @Debit = 1
		AND ISNULL(GSanadID, '00000000-0000-0000-0000-000000000000') IN (SELECT GSanadID FROM Tmp_Snd))

UPDATE tblSanadrad SET
	GAccID		  = ISNULL(@GDestAccID		 , GAccID),
	GSubDetailID  = ISNULL(@GDestSubDetailID , GSubDetailID),
	GSubDetailID5 = ISNULL(@GDestSubDetailID5, GSubDetailID5),
	GSubDetailID6 = ISNULL(@GDestSubDetailID6, GSubDetailID6)
WHERE GSanadradID IN (
	SELECT GSanadradID
	FROM   dbo.View_Sanadrad LEFT OUTER JOIN
			dbo.OperKind ON dbo.View_Sanadrad.OperKind = dbo.OperKind.Code LEFT OUTER JOIN
			dbo.View_OperNo ON dbo.View_OperNo.GOperID = dbo.View_Sanadrad.GOperID
	WHERE dbo.View_Sanadrad.FinancialYear = @FinancialYear AND
		dbo.View_Sanadrad.SanadDate BETWEEN @FromDate AND @ToDate AND
		dbo.View_Sanadrad.GAccID = @GAccID AND
		(ISNULL(dbo.View_Sanadrad.GSubDetailID,  '00000000-0000-0000-0000-000000000000') = @GSubDetailID  OR @GSubDetailID  IS NULL) AND
		(ISNULL(dbo.View_Sanadrad.GSubDetailID5, '00000000-0000-0000-0000-000000000000') = @GSubDetailID5 OR @GSubDetailID5 IS NULL) AND
		(ISNULL(dbo.View_Sanadrad.GSubDetailID6, '00000000-0000-0000-0000-000000000000') = @GSubDetailID6 OR @GSubDetailID6 IS NULL) AND
		" + WCredDebt + @" BETWEEN @FromPrice AND @ToPrice)
	AND GSanadradID IN (SELECT GSanadradID FROM Tmp_Snd)";
            #endregion
            // Every placeholder in the batch must get a parameter here, or the batch fails when it
            // runs. The dates go in as the caller's strings, and SQL Server compares them against
            // the date columns with BETWEEN.
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = cmdUpdate;
            sqlcmd.Parameters.AddWithValue("@FromDate", FromDate);
            sqlcmd.Parameters.AddWithValue("@ToDate", ToDate);
            sqlcmd.Parameters.AddWithValue("@FromPrice", FromPrice);
            sqlcmd.Parameters.AddWithValue("@ToPrice", ToPrice);
            sqlcmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlcmd.Parameters.AddWithValue("@Debit", Debit);
            sqlcmd.Parameters.AddWithValue("@Credit", Credit);
            // A default Guid for any source id is sent as DBNull, so the matching "OR @x IS NULL"
            // term drops that filter. For @GAccID, a NULL never equals a column, so no row with an
            // account filter matches.
            if (GAccID == default(Guid)) sqlcmd.Parameters.AddWithValue("@GAccID", DBNull.Value); else sqlcmd.Parameters.AddWithValue("@GAccID", GAccID);
            if (GSubDetailId == default(Guid)) sqlcmd.Parameters.AddWithValue("@GSubDetailId", DBNull.Value); else sqlcmd.Parameters.AddWithValue("@GSubDetailId", GSubDetailId);
            if (GSubDetailId5 == default(Guid)) sqlcmd.Parameters.AddWithValue("@GSubDetailId5", DBNull.Value); else sqlcmd.Parameters.AddWithValue("@GSubDetailId5", GSubDetailId5);
            if (GSubDetailId6 == default(Guid)) sqlcmd.Parameters.AddWithValue("@GSubDetailId6", DBNull.Value); else sqlcmd.Parameters.AddWithValue("@GSubDetailId6", GSubDetailId6);
            if (GDestAccID == default(Guid)) sqlcmd.Parameters.AddWithValue("@GDestAccID", DBNull.Value); else sqlcmd.Parameters.AddWithValue("@GDestAccID", GDestAccID);
            // For a destination sub-detail, the Tafzil flag decides how an unset id is treated.
            // With the flag true, a default Guid becomes NULL and the existing column value is
            // kept. With the flag false, the default Guid itself is written over the column.
            // @GCustomerId follows the same rule using Tafzil.
            if (GDestSubDetailId == default(Guid) & Tafzil) sqlcmd.Parameters.AddWithValue("@GDestSubDetailId", DBNull.Value); else sqlcmd.Parameters.AddWithValue("@GDestSubDetailId", GDestSubDetailId);
            if (GDestSubDetailId5 == default(Guid) & Tafzil5) sqlcmd.Parameters.AddWithValue("@GDestSubDetailId5", DBNull.Value); else sqlcmd.Parameters.AddWithValue("@GDestSubDetailId5", GDestSubDetailId5);
            if (GDestSubDetailId6 == default(Guid) & Tafzil6) sqlcmd.Parameters.AddWithValue("@GDestSubDetailId6", DBNull.Value); else sqlcmd.Parameters.AddWithValue("@GDestSubDetailId6", GDestSubDetailId6);
            if (GCustomerId == default(Guid) & Tafzil) sqlcmd.Parameters.AddWithValue("@GCustomerId", DBNull.Value); else sqlcmd.Parameters.AddWithValue("@GCustomerId", GCustomerId);
            // All the UPDATEs run together with this call; the count of rows affected is not used.
            sqlcmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
        }
        public static void Update_tblGlobalValue_FirstDailySanadNo(string FirstDailySanadNo, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The row is matched on either FinancialYear or AccYear, so every tblGlobalValue row
            // carrying this year in either column gets the new value.
            string cmdUpdate = @"UPDATE tblGlobalValue SET FirstDailySanadNo = @FirstDailySanadNo WHERE FinancialYear = @FinancialYear OR AccYear = @FinancialYear";
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = cmdUpdate;
            sqlcmd.Parameters.AddWithValue("@FirstDailySanadNo", FirstDailySanadNo);
            sqlcmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlcmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
        }
        public static string Select_tblGlobalValue_FirstDailySanadNo(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            try
            {
                // The column is added with a default of '001' before it is read. When the ALTER
                // fails, for example because the column already exists, the empty catch ignores
                // the error and the SELECT below still runs.
                sqlcmd.CommandText = @"ALTER TABLE dbo.tblGlobalValue ADD FirstDailySanadNo nvarchar(10) NOT NULL CONSTRAINT DF_tblGlobalValue_FirstDailySanadNo DEFAULT '001'";
                sqlcmd.ExecuteNonQuery();
            }
            catch
            {
            }
            // The same command object is reused with new text, and @FinancialYear is added only
            // now because the ALTER had no parameters.
            sqlcmd.CommandText = @"SELECT FirstDailySanadNo FROM tblGlobalValue WHERE FinancialYear = @FinancialYear OR AccYear = @FinancialYear";
            sqlcmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // ExecuteScalar returns null when no row matches, so calling ToString on it then
            // throws; a matching tblGlobalValue row is expected.
            var res = sqlcmd.ExecuteScalar().ToString();
            DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            // Pads to at least three digits: "7" becomes "007", while "1234" is returned
            // unchanged.
            return res.PadLeft(3, '0');
        }
        /// <summary>
        /// Returns one entry for each cash sub-detail whose combined total credit exceeds its
        /// debit. The combined total is this year's stored lines, excluding GSanadId, plus the
        /// unsaved lines passed in. Each returned entry carries only Debit, Credit and
        /// SubDetailName2.
        /// </summary>
        public static List<SanadradModel> CheckCashBalance(Guid GSanadId, List<SanadradModel> lstSanadrad, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string cmdSelect = "";
            // Each in-memory line becomes a literal SELECT row joined with UNION ALL. lstSanadrad
            // must hold at least one line, since the first branch of the outer union comes from
            // it.
            foreach (SanadradModel sanadrad in lstSanadrad)
            {
                if (cmdSelect.Length > 0)
                    cmdSelect += "\r\nUNION ALL\r\n";
                // InvariantCulture keeps '.' as the decimal separator in the SQL literal, so
                // 1234.5 never becomes "1234,5". Quotes in the name are doubled, so a'b becomes
                // 'a''b'. The level-5 and level-6 ids fall after "--", so they end up inside an
                // SQL comment.
                cmdSelect += @"SELECT " + sanadrad.Debit.ToString(CultureInfo.InvariantCulture) + " AS SumDebit, " + sanadrad.Credit.ToString(CultureInfo.InvariantCulture) + @" AS SumCredit, N'" + (sanadrad.SubDetailName2 ?? "").Replace("'", "''") + @"' AS SubDetailName, 
        '" + sanadrad.GAccID.ToString() + @"' AS GAccID, '" + sanadrad.GSubDetailID.ToString() + @"' AS GTafzilID --, '" + sanadrad.GSubDetailID5.ToString() + @"' AS GTafzilID5, '" + sanadrad.GSubDetailID6.ToString() + @"' AS GTafzilID6";
            }
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Stored lines are joined to Cash on account and level-4 sub-detail and summed per
            // cash entry, leaving out GSanadId so the document being edited is not counted twice.
            // The outer GROUP BY merges those totals with the in-memory rows that share name,
            // account and sub-detail. For example, a stored debit of 1000 and credit of 400 plus a
            // new credit of 700 gives 1000 against 1100.
            sqlcmd.CommandText = @"SELECT SUM(SumDebit) AS SumDebit, SUM(SumCredit) AS SumCredit, SubDetailName, GAccID, GTafzilID--, GTafzilID5, GTafzilID6
FROM (" + cmdSelect + @"
		UNION ALL
		SELECT  SUM(dbo.tblSanadrad.Debit) AS SumDebit, SUM(dbo.tblSanadrad.Credit) AS SumCredit, dbo.tblSubDetailGroup.SubDetailName, 
				dbo.Cash.GAccID, dbo.Cash.GTafzilID--, dbo.Cash.GTafzilID5, dbo.Cash.GTafzilID6
		FROM   dbo.tblSanadrad INNER JOIN
				dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID INNER JOIN
				dbo.Cash ON dbo.tblSanadrad.GAccID = dbo.Cash.GAccID AND dbo.tblSanadrad.GSubDetailID = dbo.Cash.GTafzilID --AND 
				--dbo.tblSanadrad.GSubDetailID5 = dbo.Cash.GTafzilID5 AND dbo.tblSanadrad.GSubDetailID6 = dbo.Cash.GTafzilID6 
                INNER JOIN
				dbo.tblSubDetailGroup ON dbo.tblSanadrad.GSubDetailID = dbo.tblSubDetailGroup.GSubDetailID
		WHERE   dbo.tblSanad.FinancialYear = @FinancialYear AND dbo.tblSanad.GSanadID <> @GSanadID
		GROUP BY dbo.Cash.GAccID, dbo.Cash.GTafzilID, dbo.tblSubDetailGroup.SubDetailName--, dbo.Cash.GTafzilID5, dbo.Cash.GTafzilID6
) AS Snd
GROUP BY SubDetailName, GAccID, GTafzilID--, GTafzilID5, GTafzilID6";
            sqlcmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlcmd.Parameters.AddWithValue("@GSanadID", GSanadId);
            IDataReader dr = sqlcmd.ExecuteReader();
            List<SanadradModel> lst = new List<SanadradModel>();
            while (dr.Read())
            {
                SanadradModel sndrd = new SanadradModel();
                sndrd.Debit = decimal.Parse(dr["SumDebit"].ToString());
                sndrd.Credit = decimal.Parse(dr["SumCredit"].ToString());
                // Only groups whose credit exceeds their debit are reported; a balanced or
                // debit-heavy group is skipped. In the example above, 1000 < 1100, so that group
                // is returned.
                if (sndrd.Debit < sndrd.Credit)
                {
                    sndrd.SubDetailName2 = dr["SubDetailName"].ToString();
                    lst.Add(sndrd);
                }
            }
            dr.Close();
            DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return lst;
        }
        public static List<SanadModel> SelectDistinctYear(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Returns one SanadModel per distinct year in tblSanad, with only FinancialYear filled
            // in.
            sqlcmd.CommandText = @"SELECT DISTINCT FinancialYear From tblSanad";
            IDataReader dr = sqlcmd.ExecuteReader();
            List<SanadModel> lst = new List<SanadModel>();
            while (dr.Read())
            {
                SanadModel sgv = new SanadModel();
                sgv.FinancialYear = int.Parse(dr["FinancialYear"].ToString());
                lst.Add(sgv);
            }
            dr.Close();
            DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return lst;
        }
        public static decimal GetDebitSum(string GAccIds, int FinancialYear, Guid GSubDetailId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            List<string> accIdParams = new List<string>();
            foreach (string part in (GAccIds ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string paramName = "@GAccId" + accIdParams.Count;
                sqlcmd.Parameters.AddWithValue(paramName, Guid.Parse(part.Trim().Trim('\'').Trim()));
                accIdParams.Add(paramName);
            }
            // The sub-detail matches if it sits at any of the three levels (4, 5 or 6) on a line.
            // The result is debit minus credit, and ISNULL turns the no-rows case into 0.
            sqlcmd.CommandText = @"SELECT ISNULL(SUM(Debit) - SUM(Credit), 0) AS SumDbt 
FROM  tblSanad INNER JOIN tblSanadrad ON tblSanad.GSanadId = tblSanadrad.GSanadId 
WHERE FinancialYear = @FinancialYear AND GAccId IN (" + string.Join(", ", accIdParams) + @")
      AND (GSubDetailId = @GSubDetailId OR GSubDetailId5 = @GSubDetailId OR GSubDetailId6 = @GSubDetailId)";
            sqlcmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlcmd.Parameters.AddWithValue("@GSubDetailId", GSubDetailId);
            var res = sqlcmd.ExecuteScalar();
            DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            // The scalar is round-tripped through its text form to produce a decimal.
            return decimal.Parse(res.ToString());
        }
        /// <summary>
        /// Gives the debit-minus-credit balance for one account and level-4 sub-detail in a year,
        /// leaving out GSanadID. A default level-5 or level-6 id is sent as NULL, which removes
        /// that level's filter. A default account or level-4 id is sent as-is and must match
        /// exactly.
        /// </summary>
        public static decimal GetDebitSum(int FinancialYear, Guid GAccId, 
            Guid GSubDetailId, Guid GSubDetailId5, Guid GSubDetailId6, Guid GSanadID, 
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = @"SELECT ISNULL(SUM(Debit) - SUM(Credit), 0) AS SumDbt 
FROM tblSanad INNER JOIN tblSanadrad ON tblSanad.GSanadId = tblSanadrad.GSanadId 
WHERE   tblSanad.GSanadID <> @GSanadID
    AND FinancialYear = @FinancialYear 
    AND GAccId = @GAccId
    AND GSubDetailId = @GSubDetailId 
    AND (GSubDetailId5 = @GSubDetailId5 OR @GSubDetailId5 IS NULL)
    AND (GSubDetailId6 = @GSubDetailId6 OR @GSubDetailId6 IS NULL)";
            sqlcmd.Parameters.AddWithValue("@GSanadID", GSanadID);
            sqlcmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlcmd.Parameters.AddWithValue("@GAccId", GAccId);
            sqlcmd.Parameters.AddWithValue("@GSubDetailId", GSubDetailId);
            if (GSubDetailId5 == default(Guid)) sqlcmd.Parameters.AddWithValue("@GSubDetailId5", DBNull.Value); else sqlcmd.Parameters.AddWithValue("@GSubDetailId5", GSubDetailId5);
            if (GSubDetailId6 == default(Guid)) sqlcmd.Parameters.AddWithValue("@GSubDetailId6", DBNull.Value); else sqlcmd.Parameters.AddWithValue("@GSubDetailId6", GSubDetailId6);
            var res = sqlcmd.ExecuteScalar();
            DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return decimal.Parse(res.ToString());
        }
        public static string CheckTempSanad(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Looks for the temporary closing document recorded in tblGlobalValue for this year.
            // If that document exists in tblSanad, the method returns the selected constant as
            // text; otherwise it returns an empty string.
            sqlcmd.CommandText = @"SELECT TOP 1 6 FROM tblSanad WHERE GSanadId IN (SELECT GCloseTempSanadID FROM tblGlobalValue WHERE FinancialYear = @FinancialYear OR AccYear = @FinancialYear)";
            sqlcmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            var res = sqlcmd.ExecuteScalar();
            DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            var msg = "";
            if (res != null)
                msg = res.ToString();
            return msg;
        }
        /// <summary>
        /// Finds the first document after SanadNo in numeric order, considering only those created
        /// by users listed under ParentGuCode with CanView = 1. With numbers 3, 5 and 9 and SanadNo
        /// 5, it returns the document numbered 9. When none is higher, it returns default(Guid).
        /// </summary>
        public static Guid GetNextSanadId(int FinancialYear, int SanadNo, Guid ParentGuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // SanadNo is cast to int for both comparison and ordering, so "10" sorts after "9"
            // rather than before it.
            sqlcmd.CommandText = @"SELECT TOP 1 GSanadID FROM [tblSanad]
WHERE FinancialYear = @FinancialYear AND 
	  CAST(SanadNo AS int) > @SanadNo AND
	  CreatedBy IN (SELECT GuCode FROM  dbo.TUA_ChildUser WHERE ParentGuCode = @ParentGuCode AND CanView = 1) 
ORDER BY CAST(SanadNo AS int)";
            sqlcmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlcmd.Parameters.AddWithValue("@SanadNo", SanadNo);
            sqlcmd.Parameters.AddWithValue("@ParentGuCode", ParentGuCode);
            var res = sqlcmd.ExecuteScalar();
            DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            Guid GSanadId = default(Guid);
            if (res != null)
                GSanadId = new Guid(res.ToString());
            return GSanadId;
        }
        /// <summary>
        /// This mirrors GetNextSanadId, taking the closest lower number through a descending order.
        /// With 3, 5 and 9 and SanadNo 5, it returns the document numbered 3; with nothing lower,
        /// it returns default(Guid).
        /// </summary>
        public static Guid GetPreSanadId(int FinancialYear, int SanadNo, Guid ParentGuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = @"SELECT TOP 1 GSanadID FROM [tblSanad]
WHERE FinancialYear = @FinancialYear AND 
	  CAST(SanadNo AS int) < @SanadNo AND
	  CreatedBy IN (SELECT GuCode FROM  dbo.TUA_ChildUser WHERE ParentGuCode = @ParentGuCode AND CanView = 1) 
ORDER BY CAST(SanadNo AS int) DESC";
            sqlcmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlcmd.Parameters.AddWithValue("@SanadNo", SanadNo);
            sqlcmd.Parameters.AddWithValue("@ParentGuCode", ParentGuCode);

            var res = sqlcmd.ExecuteScalar();
            DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            Guid GSanadId = default(Guid);
            if (res != null)
                GSanadId = new Guid(res.ToString());
            return GSanadId;
        }

        /// <summary>
        /// Does nothing unless the global CheckMahiat setting is on. Otherwise it tags every line
        /// of Snd with AccKind and asks SanadradData.CheckCredKind to check them. The check uses
        /// the year and user from AHelper and the document date, not values passed in. When the
        /// error count check passes, it throws InvalidExpressionException with one line per error.
        /// </summary>
        public static void CheckCredSanad(SanadModel Snd, byte AccKind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            if (!CGolobalValueModel.CheckMahiat)
                return;

            List<SanadradModel> lstSanadrad = new List<SanadradModel>();
            foreach (var Sndrd in Snd.lstSanadrad)
            {
                // The line objects are shared with Snd.lstSanadrad, so the caller's lines also
                // keep this AccKind afterwards.
                Sndrd.AccKind = AccKind;
                lstSanadrad.Add(Sndrd);
            }

            var lstError = SanadradData.CheckCredKind(lstSanadrad, Snd.GSanadID, AHelper.FinancialYear, AHelper.GuCode, Snd.SanadDate, sqlcon, sqlTran, DatabaseName);
            if (lstError.Count > 1)
            {
                // The message begins with a header naming the document date. Each error then adds
                // a line with its two codes, two names and two descriptions, separated by " - ".
                var msg = "ماهیت حسابهای ذیل در تاریخ " + Snd.SanadDate + " با تعریف کدینگ مطابقت ندارد.";
                foreach (var Error in lstError)
                {
                    msg += "\r\n" + Error.ECode + " - " + Error.ECode1 + " - " + Error.EName + " - " + Error.EName1 + " - " + Error.EDesc + " - " + Error.EDesc1;
                }

                throw new InvalidExpressionException(msg);
            }
        }
        /// <summary>
        /// Works the same way as the SanadModel overload, but loads the lines from the database by
        /// GSanadId and takes the date as a string.
        /// </summary>
        public static void CheckCredSanad(Guid GSanadId, string SanadDate, byte AccKind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            if (!CGolobalValueModel.CheckMahiat)
                return;

            // The lines are read through the same connection and transaction, so inside a
            // transaction they include its unsaved changes.
            List<SanadradModel> lstSanadrad = SanadradData.SelectBySanadID(GSanadId, sqlcon, sqlTran, DatabaseName);
            foreach (var Sndrd in lstSanadrad)
                Sndrd.AccKind = AccKind;

            var lstError = SanadradData.CheckCredKind(lstSanadrad, GSanadId, AHelper.FinancialYear, AHelper.GuCode, SanadDate, sqlcon, sqlTran, DatabaseName);
            if (lstError.Count > 1)
            {
                var msg = "ماهیت حسابهای ذیل در تاریخ " + SanadDate + " با تعریف کدینگ مطابقت ندارد.";
                foreach (var Error in lstError)
                {
                    msg += "\r\n" + Error.ECode + " - " + Error.ECode1 + " - " + Error.EName + " - " + Error.EName1 + " - " + Error.EDesc + " - " + Error.EDesc1;
                }

                throw new InvalidExpressionException(msg);
            }
        }

    }
}
