/*
 * Reads and cleans journal data in SQL Server for one financial year, through static members of
 * the partial SanadData class. DeleteConflictDate runs three DELETE statements against
 * tblSanadrad2 and tblSanad2, keyed on rows whose SanadDate does not match tblSanad.
 * SelectSanadByData and SelectSanadByDataSet run the same filtered query over View_Sanadrad: the
 * first maps each row into a DaftarRoozModel, the second returns a DataSet. SelectCustomerRemain
 * nets debits against credits per sub-detail on two accounts and marks the sign of each total.
 * Every member gets its command from DorsanexConnectionManager.ConfigureCommand using the caller's
 * optional connection, transaction and database name, and passes the connection and transaction to
 * CloseConnection when it finishes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;



namespace CaldaNia
{
    public partial class SanadData
    {

        /// <summary>
        /// Runs three deletes for the given FinancialYear, in a fixed order. Each statement gets a
        /// fresh command from ConfigureCommand after the previous connection has been passed to
        /// CloseConnection.
        /// </summary>
        public static void DeleteConflictDate(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Removes tblSanadrad2 rows whose GSerialId matches a tblSanad header in the year,
            // when that header's SanadDate differs from the SanadDate of the tblSanad2 header the
            // row belongs to through GSanadID.
            cmd.CommandText = @"DELETE FROM [tblSanadrad2]
WHERE GSerialId IN (SELECT Sanadrad2.GSerialId
FROM  (SELECT dbo.tblSanadrad2.GSerialId, dbo.tblSanad.SanadDate, dbo.tblSanadrad2.GSanadID
        FROM  dbo.tblSanadrad2 INNER JOIN dbo.tblSanad ON dbo.tblSanadrad2.GSerialId = dbo.tblSanad.GSanadID
        WHERE dbo.tblSanad.FinancialYear = @FinancialYear) AS Sanadrad2 INNER JOIN
              dbo.tblSanad2 ON Sanadrad2.GSanadID = dbo.tblSanad2.GSanadID AND Sanadrad2.SanadDate <> dbo.tblSanad2.SanadDate)";
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);


            // Removes tblSanadrad2 rows under every tblSanad2 header of the year that has no
            // tblSanad row with both the same GSanadID and the same SanadDate. This must run
            // before the next delete, because it finds its targets through those tblSanad2
            // headers; once they are gone, these rows could no longer be reached by this query.
            cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"DELETE FROM [tblSanadrad2] WHERE GSanadID IN
(SELECT GSanadID FROM [dbo].[tblSanad2]
  WHERE GSanadID NOT IN 
(SELECT [tblSanad2].GSanadID FROM [tblSanad2] INNER JOIN tblSanad ON [tblSanad2].GSanadID = tblSanad.GSanadID AND
	[tblSanad2].SanadDate = tblSanad.SanadDate 
	WHERE [tblSanad2].FinancialYear = @FinancialYear)
AnD FinancialYear = @FinancialYear)";
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            // Deletes those same unmatched tblSanad2 headers for the year, using the identical NOT
            // IN subquery, now that their rows have been removed.
            cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"DELETE FROM [dbo].[tblSanad2]
  WHERE GSanadID NOT IN 
(SELECT [tblSanad2].GSanadID FROM [tblSanad2] INNER JOIN tblSanad ON [tblSanad2].GSanadID = tblSanad.GSanadID AND
	[tblSanad2].SanadDate = tblSanad.SanadDate 
	WHERE [tblSanad2].FinancialYear = @FinancialYear)
AnD FinancialYear = @FinancialYear";
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Returns the journal lines of one account for a financial year, filtered by an inclusive
        /// date range, an inclusive amount range and up to three optional sub-details. The results
        /// are mapped into DaftarRoozModel objects.
        /// </summary>
        public static List<DaftarRoozModel> SelectSanadByData(int FinancialYear,
            string FromDate, string ToDate,
            decimal FromPrice, decimal ToPrice,
            bool Debit, bool Credit,
            Guid GAccID,
            Guid GSubDetailId, Guid GSubDetailId5, Guid GSubDetailId6,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Picks the amount compared against the price range. Debit only compares Vs.Debit,
            // Credit only compares Vs.Credit, and both or neither compare their sum. For example,
            // a line with Debit 500 and Credit 0 and a range of 100 to 1000 passes in debit-only
            // or both mode, but fails in credit-only mode. Only these three fixed literals are
            // ever concatenated into the SQL.
            string PriceCon = "Vs.Debit + Vs.Credit";
            if (Debit && !Credit)
                PriceCon = "Vs.Debit";
            else if (!Debit && Credit)
                PriceCon = "Vs.Credit";

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The left joins keep lines that have no operation. OperNo then falls back to SanadNo,
            // and OperKindName falls back to a fixed label. Both BETWEEN ranges include their
            // endpoints.
            cmd.CommandText = @"SELECT Vs.GSanadID, Vs.GSanadradID, Vs.SanadNo, Vs.SanadDate, ISNULL(Vo.OperNo, Vs.SanadNo) AS OperNo, ISNULL(dbo.OperKind.Title, 'سند دستی') AS OperKindName, 
	Vs.SanadDesc, Vs.AccCode, Vs.AccName, Vs.SubDetailCode, Vs.SubDetailName, Vs.SubDetailCode5, Vs.SubDetailName5, Vs.SubDetailCode6, 
	Vs.SubDetailName6, Vs.GSubDetailID, Vs.GSubDetailID5, Vs.GSubDetailID6, Vs.[Description], Debit, Credit, [Status]
FROM  dbo.View_Sanadrad AS Vs LEFT OUTER JOIN
    dbo.OperKind ON Vs.OperKind = dbo.OperKind.Code LEFT OUTER JOIN
    dbo.View_OperNo AS Vo ON Vo.GOperID = Vs.GOperID
WHERE Vs.FinancialYear = @FinancialYear AND
	Vs.SanadDate BETWEEN @FromDate AND @ToDate AND
	Vs.GAccID = @GAccID AND
	(ISNULL(Vs.GSubDetailID,  '00000000-0000-0000-0000-000000000000') = @GSubDetailID  OR @GSubDetailID  IS NULL) AND
	(ISNULL(Vs.GSubDetailID5, '00000000-0000-0000-0000-000000000000') = @GSubDetailID5 OR @GSubDetailID5 IS NULL) AND
	(ISNULL(Vs.GSubDetailID6, '00000000-0000-0000-0000-000000000000') = @GSubDetailID6 OR @GSubDetailID6 IS NULL) AND
	" + PriceCon + " BETWEEN @FromPrice AND @ToPrice";

            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@FromPrice", FromPrice);
            cmd.Parameters.AddWithValue("@ToPrice", ToPrice);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            // An empty GAccID is sent as NULL. Because the query tests Vs.GAccID with a plain
            // equality, under SQL Server's default NULL handling that matches no row, so the
            // result comes back empty.
            if (GAccID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GAccID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAccID", GAccID);

            // An empty sub-detail id is sent as NULL, which turns on the matching "IS NULL" branch
            // in the query and drops that filter. A non-empty id must equal the line's column.
            if (GSubDetailId == Guid.Empty)
                cmd.Parameters.AddWithValue("@GSubDetailId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSubDetailId", GSubDetailId);

            if (GSubDetailId5 == Guid.Empty)
                cmd.Parameters.AddWithValue("@GSubDetailId5", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSubDetailId5", GSubDetailId5);

            if (GSubDetailId6 == Guid.Empty)
                cmd.Parameters.AddWithValue("@GSubDetailId6", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSubDetailId6", GSubDetailId6);

            // The reader is consumed fully before it is closed. Each row becomes one model.
            IDataReader dr = cmd.ExecuteReader();

            List<DaftarRoozModel> Sanad = new List<DaftarRoozModel>();

            while (dr.Read())
            {
                DaftarRoozModel Row = new DaftarRoozModel();

                // The id columns are null-checked and parsed from their text form. A NULL leaves
                // the model property at its default.
                if (dr["GSanadID"] != DBNull.Value)
                    Row.GSanadID = new Guid(dr["GSanadID"].ToString());

                if (dr["GSanadradId"] != DBNull.Value)
                    Row.GSanadradId = new Guid(dr["GSanadradId"].ToString());

                // Text columns are copied with ToString. A NULL value therefore becomes an empty
                // string, not null.
                Row.DocNo = dr["SanadNo"].ToString();
                Row.DocDate = dr["SanadDate"].ToString();
                Row.SanadDesc = dr["SanadDesc"].ToString();
                Row.DocNote = dr["Description"].ToString();
                Row.OperNo = dr["OperNo"].ToString();
                Row.OperKindName = dr["OperKindName"].ToString();
                Row.AccountCode = dr["AccCode"].ToString();
                Row.AccountName = dr["AccName"].ToString();

                // Debit and Credit are parsed only when present, so a NULL leaves the model's
                // amount at its default.
                if (dr["Debit"] != DBNull.Value)
                    Row.DocDebit = decimal.Parse(dr["Debit"].ToString());

                if (dr["Credit"] != DBNull.Value)
                    Row.DocCredit = decimal.Parse(dr["Credit"].ToString());

                Row.TafzilCode4 = dr["SubDetailCode"].ToString();
                Row.TafzilName4 = dr["SubDetailName"].ToString();

                Row.TafzilCode5 = dr["SubDetailCode5"].ToString();
                Row.TafzilName5 = dr["SubDetailName5"].ToString();

                Row.TafzilCode6 = dr["SubDetailCode6"].ToString();
                Row.TafzilName6 = dr["SubDetailName6"].ToString();

                Row.Status = dr["Status"].ToString();

                Sanad.Add(Row);
            }
            // The reader is closed before the connection is handed to CloseConnection.
            dr.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return Sanad;
        }

       
        /// <summary>
        /// Applies the same filters and parameter rules as SelectSanadByData, but returns the raw
        /// rows in a DataSet instead of models. Its column list leaves out Status.
        /// </summary>
        public static DataSet SelectSanadByDataSet(int FinancialYear,
            string FromDate, string ToDate,
            decimal FromPrice, decimal ToPrice,
            bool Debit, bool Credit,
            Guid GAccID,
            Guid GSubDetailId, Guid GSubDetailId5, Guid GSubDetailId6,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string PriceCon = "Vs.Debit + Vs.Credit";
            if (Debit && !Credit)
                PriceCon = "Vs.Debit";
            else if (!Debit && Credit)
                PriceCon = "Vs.Credit";

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT Vs.GSanadID, Vs.GSanadradID, Vs.SanadNo, Vs.SanadDate, ISNULL(Vo.OperNo, Vs.SanadNo) AS OperNo, ISNULL(dbo.OperKind.Title, 'سند دستی') AS OperKindName, 
	Vs.SanadDesc, Vs.AccCode, Vs.AccName, Vs.SubDetailCode, Vs.SubDetailName, Vs.SubDetailCode5, Vs.SubDetailName5, Vs.SubDetailCode6, 
	Vs.SubDetailName6, Vs.GSubDetailID, Vs.GSubDetailID5, Vs.GSubDetailID6, Vs.[Description], Debit, Credit
FROM  dbo.View_Sanadrad AS Vs LEFT OUTER JOIN
    dbo.OperKind ON Vs.OperKind = dbo.OperKind.Code LEFT OUTER JOIN
    dbo.View_OperNo AS Vo ON Vo.GOperID = Vs.GOperID
WHERE Vs.FinancialYear = @FinancialYear AND
	Vs.SanadDate BETWEEN @FromDate AND @ToDate AND
	Vs.GAccID = @GAccID AND
	(ISNULL(Vs.GSubDetailID,  '00000000-0000-0000-0000-000000000000') = @GSubDetailID  OR @GSubDetailID  IS NULL) AND
	(ISNULL(Vs.GSubDetailID5, '00000000-0000-0000-0000-000000000000') = @GSubDetailID5 OR @GSubDetailID5 IS NULL) AND
	(ISNULL(Vs.GSubDetailID6, '00000000-0000-0000-0000-000000000000') = @GSubDetailID6 OR @GSubDetailID6 IS NULL) AND
	" + PriceCon + " BETWEEN @FromPrice AND @ToPrice";

            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@FromPrice", FromPrice);
            cmd.Parameters.AddWithValue("@ToPrice", ToPrice);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            if (GAccID == Guid.Empty)
                cmd.Parameters.AddWithValue("@GAccID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAccID", GAccID);

            if (GSubDetailId == Guid.Empty)
                cmd.Parameters.AddWithValue("@GSubDetailId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSubDetailId", GSubDetailId);

            if (GSubDetailId5 == Guid.Empty)
                cmd.Parameters.AddWithValue("@GSubDetailId5", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSubDetailId5", GSubDetailId5);

            if (GSubDetailId6 == Guid.Empty)
                cmd.Parameters.AddWithValue("@GSubDetailId6", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSubDetailId6", GSubDetailId6);

            // ExecuteDataset fills the DataSet from the configured command. The connection is then
            // passed to CloseConnection with the caller's transaction.
            DataSet ds = DorsanexConnectionManager.ExecuteDataset(cmd);

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return ds;
        }

        /// <summary>
        /// Builds a per-sub-detail balance on two accounts for a financial year and date range.
        /// Only sub-details whose detail group has GroupTypeCode 1 are included, and only those
        /// with a nonzero balance on at least one account are returned.
        /// </summary>
        public static List<SanadMahiatModel> SelectCustomerRemain(int FinancialYear, string FromDate, string ToDate, Guid GDaryaftAccID, Guid GPardakhtAccID,SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Each inner SELECT sums Debit and Credit for one account and fills the other
            // account's two columns with zero. UNION ALL stacks them, and the outer GROUP BY
            // merges them into one row per sub-detail. For example, Daryaft debit 1000 and credit
            // 400, with Pardakht debit 100 and credit 300, gives SumDaryaft 600, SumPardakht -200
            // and SumRemain 400. If both account ids are equal, each line is counted in both
            // columns.
            cmd.CommandText = @"SELECT GSubDetailID, SubDetailCode, SubDetailName, SUM(SumDebitDaryaft + SumDebitPardakht - SumCreditDaryaft - SumCreditPardakht) AS SumRemain,
	SUM(SumDebitDaryaft - SumCreditDaryaft) AS SumDaryaft, SUM(SumDebitPardakht - SumCreditPardakht) AS SumPardakht
FROM (SELECT Sdtl.GSubDetailID, SubDetailCode, SubDetailName, SUM(Debit) AS SumDebitDaryaft, SUM(Credit) AS SumCreditDaryaft, 0 AS SumDebitPardakht, 0 AS SumCreditPardakht
	  FROM tblSanad AS Snd INNER JOIN dbo.tblSanadrad AS Srd ON Snd.GSanadID = Srd.GSanadID INNER JOIN 
			tblSubDetailGroup AS Sdtl ON Srd.GSubDetailID = Sdtl.GSubDetailID INNER JOIN
			tblDetailGroup Sg ON Sdtl.GDetailID = Sg.GDetailID
	  WHERE Sg.GroupTypeCode = 1 AND
			FinancialYear = @FinancialYear AND
			SanadDate BETWEEN @FromDate AND @ToDate AND
			GAccID = @GDaryaftAccID 
	  GROUP BY Sdtl.GSubDetailID, SubDetailCode, SubDetailName
	  UNION ALL
	  SELECT Sdtl.GSubDetailID, SubDetailCode, SubDetailName, 0 AS SumDebitDaryaft, 0 AS SumCreditDaryaft, SUM(Debit) AS SumDebitPardakht,SUM(Credit) AS SumCreditPardakht
	  FROM tblSanad AS Snd INNER JOIN dbo.tblSanadrad AS Srd ON Snd.GSanadID = Srd.GSanadID INNER JOIN 
			tblSubDetailGroup AS Sdtl ON Srd.GSubDetailID = Sdtl.GSubDetailID INNER JOIN
			tblDetailGroup Sg ON Sdtl.GDetailID = Sg.GDetailID
	  WHERE Sg.GroupTypeCode = 1 AND
			FinancialYear = @FinancialYear AND
			SanadDate BETWEEN @FromDate AND @ToDate AND
			GAccID = @GPardakhtAccID 
	  GROUP BY Sdtl.GSubDetailID, SubDetailCode, SubDetailName) AS SumCustomer
GROUP BY GSubDetailID, SubDetailCode, SubDetailName";

            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@GDaryaftAccID", GDaryaftAccID);
            cmd.Parameters.AddWithValue("@GPardakhtAccID", GPardakhtAccID);

            IDataReader dr = cmd.ExecuteReader();

            List<SanadMahiatModel> Customer = new List<SanadMahiatModel>();
            while (dr.Read())
            {
                SanadMahiatModel Row = new SanadMahiatModel();
                // GSubDetailID is parsed without a null check. The inner join to tblSubDetailGroup
                // only yields rows whose sub-detail exists.
                Row.GSubDetailId = new Guid(dr["GSubDetailId"].ToString());
                Row.SubdetailCode = dr["SubdetailCode"].ToString();
                Row.SubDetailName = dr["SubDetailName"].ToString();
                Row.SumDaryaft = decimal.Parse(dr["SumDaryaft"].ToString());
                Row.SumPardakht = decimal.Parse(dr["SumPardakht"].ToString());
                Row.SumRemain = decimal.Parse(dr["SumRemain"].ToString());

                // A total of zero keeps the "-" marker.
                Row.TashRemain = "-";
                Row.TashDaryaft = "-";
                Row.TashPardakht = "-";

                // A positive total gets one marker. A negative total is flipped to its absolute
                // value and gets the other marker, so the sign survives only in the marker. In the
                // example above, SumPardakht -200 becomes 200 with the second marker.
                if (Row.SumRemain > 0)
                    Row.TashRemain = "بد";
                else if (Row.SumRemain < 0)
                {
                    Row.SumRemain *= -1;
                    Row.TashRemain = "بس";
                }

                if (Row.SumDaryaft > 0)
                    Row.TashDaryaft = "بد";
                else if (Row.SumDaryaft < 0)
                {
                    Row.SumDaryaft *= -1;
                    Row.TashDaryaft = "بس";
                }

                if (Row.SumPardakht > 0)
                    Row.TashPardakht = "بد";
                else if (Row.SumPardakht < 0)
                {
                    Row.SumPardakht *= -1;
                    Row.TashPardakht = "بس";
                }

                // Flipping keeps nonzero values nonzero, so this test matches the raw totals. A
                // sub-detail whose movements cancel to zero on both accounts is dropped, even when
                // SumRemain is computed from real activity.
                if (Row.SumDaryaft != 0 || Row.SumPardakht != 0)
                    Customer.Add(Row);
            }
            dr.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Customer;
        }

    }
}
