/*
 * Reads tblSanad records and their tblSanadrad lines for reporting: debit and credit totals per
 * account for one SanadDate, the View_Sanad rows for a date, and a numbered list of the dates a
 * financial year's records fall on. Each method gets its SqlCommand from
 * DpaConnectionManager.ConfigureCommand, using the optional connection, transaction and database
 * name. It runs its readers on that one command and calls CloseConnection before returning.
 * Records with Status 9 are left out of every query. The Edgham flag chooses between a single
 * filtered query and a union that treats the ids listed in tblGlobalValue apart from all other
 * records.
 */
using JalnovoAccModel;
using DPA.CommonLibrary;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace CaldaNia
{
	public partial class SanadData
	{
		/// <summary>
		/// Returns per-account totals for one SanadDate. With tafkik == 1, totals are grouped by
		/// account and filtered by FinancialYear and GSanadId. Any other value also splits totals
		/// by the three sub-detail ids and ignores FinancialYear, GSanadId and Edgham. The list
		/// holds the debit rows first, with Credit set to 0, and then the credit rows, with Debit
		/// set to 0. An account with both therefore appears twice, and the list is sorted by
		/// AccCode only within each half.
		/// </summary>
		public static List<DailySanadradModel> SelectDailySanadrad (int tafkik, string date, int FinancialYear,
			Guid GSanadId, bool Edgham, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			List<DailySanadradModel> cdgItemlist = new List<DailySanadradModel>();
			// One command object serves both queries of either branch, which is why its text and
			// parameters are replaced before each run.
			SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

			if (tafkik == 1) {
				// Edgham true: one query in which a null @GSanadId matches every tblSanad on the
				// date. Only lines with Debit > 0 are summed.
				string sqlcmdstr = @"SELECT SUM(dbo.tblSanadrad.Debit) AS Debit, dbo.tblCoding.GAccID, dbo.tblCoding.AccCode, dbo.tblCoding.AccName
FROM dbo.tblCoding INNER JOIN
    dbo.tblSanadrad ON dbo.tblCoding.GAccID = dbo.tblSanadrad.GAccID INNER JOIN
    dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID
WHERE dbo.tblSanad.SanadDate = @SanadDate And dbo.tblSanadrad.Debit > 0  AND tblSanad.Status <> 9 AND
      (tblSanad.GSanadId = @GSanadId OR @GSanadId IS NULL) AND FinancialYear = @FinancialYear
GROUP BY dbo.tblCoding.GAccID, dbo.tblCoding.AccCode, dbo.tblCoding.AccName
ORDER BY AccCode";

				// Edgham false: the first half returns rows only when @GSanadId is given and is
				// one of that year's GFirstSanadID, GCloseTempSanadID or GCloseYearSanadID values.
				// The second half returns rows only when @GSanadId is null, and it skips those
				// ids. A given id that is not among them therefore yields no rows. The IS NOT NULL
				// filters keep nulls out of the NOT IN list, where a single null would make the
				// test match no row at all.
				if (!Edgham) {
					sqlcmdstr = @"SELECT * FROM (
    SELECT SUM(dbo.tblSanadrad.Debit) AS Debit, dbo.tblCoding.GAccID, dbo.tblCoding.AccCode, dbo.tblCoding.AccName
    FROM dbo.tblCoding INNER JOIN
        dbo.tblSanadrad ON dbo.tblCoding.GAccID = dbo.tblSanadrad.GAccID INNER JOIN
        dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID
    WHERE dbo.tblSanad.SanadDate = @SanadDate AND dbo.tblSanadrad.Debit > 0  AND tblSanad.Status <> 9 AND
          tblSanad.GSanadId = @GSanadId AND FinancialYear = @FinancialYear AND
          tblSanad.GSanadId IN (SELECT GFirstSanadID FROM tblGlobalValue WHERE GFirstSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
					    UNION ALL
					    SELECT GCloseTempSanadID FROM tblGlobalValue WHERE GCloseTempSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
					    UNION ALL
					    SELECT GCloseYearSanadID FROM tblGlobalValue WHERE GCloseYearSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear))
    GROUP BY dbo.tblCoding.GAccID, dbo.tblCoding.AccCode, dbo.tblCoding.AccName
    UNION ALL
    SELECT SUM(dbo.tblSanadrad.Debit) AS Debit, dbo.tblCoding.GAccID, dbo.tblCoding.AccCode, dbo.tblCoding.AccName
    FROM dbo.tblCoding INNER JOIN
        dbo.tblSanadrad ON dbo.tblCoding.GAccID = dbo.tblSanadrad.GAccID INNER JOIN
        dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID
    WHERE dbo.tblSanad.SanadDate = @SanadDate AND dbo.tblSanadrad.Debit > 0  AND tblSanad.Status <> 9 AND
          @GSanadId IS NULL AND FinancialYear = @FinancialYear AND
          tblSanad.GSanadId NOT IN (SELECT GFirstSanadID FROM tblGlobalValue WHERE GFirstSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
					        UNION ALL
					        SELECT GCloseTempSanadID FROM tblGlobalValue WHERE GCloseTempSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
					        UNION ALL
					        SELECT GCloseYearSanadID FROM tblGlobalValue WHERE GCloseYearSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear))
    GROUP BY dbo.tblCoding.GAccID, dbo.tblCoding.AccCode, dbo.tblCoding.AccName) AS Snd
ORDER BY AccCode";
				}

				sqlcmd.CommandText = sqlcmdstr;

				// Cleared first so that running the same command again does not send a second copy
				// of each parameter.
				sqlcmd.Parameters.Clear();
				sqlcmd.Parameters.AddWithValue("@SanadDate", date);
				sqlcmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
				// An empty Guid means no filter. It is sent as DBNull, so "@GSanadId IS NULL"
				// holds and the OR or the second union half applies.
				if (GSanadId.Equals(new Guid()))
					sqlcmd.Parameters.AddWithValue("@GSanadId", DBNull.Value);
				else
					sqlcmd.Parameters.AddWithValue("@GSanadId", GSanadId);

				IDataReader dr = sqlcmd.ExecuteReader();
				while (dr.Read()) {
					DailySanadradModel eitem = new DailySanadradModel();
					eitem.GAccID = new Guid(dr["GAccID"].ToString());
					eitem.AccCode = dr["AccCode"].ToString();
					eitem.AccName = dr["AccName"].ToString();
					eitem.Credit = 0;
					// Rows come from INNER JOINs with Debit > 0, so GAccID and the SUM are never
					// null here.
					eitem.Debit = decimal.Parse(dr["Debit"].ToString());

					cdgItemlist.Add(eitem);
				}
				// The reader must be closed before the same command runs again, because a
				// connection allows one open reader unless multiple active result sets are
				// enabled.
				dr.Close();

				sqlcmdstr = @"SELECT SUM(dbo.tblSanadrad.Credit) AS Credit, dbo.tblCoding.GAccID, dbo.tblCoding.AccCode, dbo.tblCoding.AccName
FROM  dbo.tblCoding INNER JOIN
    dbo.tblSanadrad ON dbo.tblCoding.GAccID = dbo.tblSanadrad.GAccID INNER JOIN
    dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID
WHERE dbo.tblSanad.SanadDate = @SanadDate And dbo.tblSanadrad.Credit > 0 AND tblSanad.Status <> 9 AND
      (tblSanad.GSanadId = @GSanadId OR @GSanadId IS NULL) AND FinancialYear = @FinancialYear 
GROUP BY dbo.tblCoding.GAccID, dbo.tblCoding.AccCode, dbo.tblCoding.AccName
ORDER BY AccCode";

				// Same two shapes as the debit queries, with Credit > 0 and SUM(Credit) in place
				// of Debit.
				if (!Edgham) {
					sqlcmdstr = @"SELECT * FROM (
    SELECT SUM(dbo.tblSanadrad.Credit) AS Credit, dbo.tblCoding.GAccID, dbo.tblCoding.AccCode, dbo.tblCoding.AccName
    FROM dbo.tblCoding INNER JOIN
        dbo.tblSanadrad ON dbo.tblCoding.GAccID = dbo.tblSanadrad.GAccID INNER JOIN
        dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID
    WHERE dbo.tblSanad.SanadDate = @SanadDate AND dbo.tblSanadrad.Credit > 0  AND tblSanad.Status <> 9 AND
          tblSanad.GSanadId = @GSanadId AND FinancialYear = @FinancialYear AND
          tblSanad.GSanadId IN (SELECT GFirstSanadID FROM tblGlobalValue WHERE GFirstSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
					    UNION ALL
					    SELECT GCloseTempSanadID FROM tblGlobalValue WHERE GCloseTempSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
					    UNION ALL
					    SELECT GCloseYearSanadID FROM tblGlobalValue WHERE GCloseYearSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear))
    GROUP BY dbo.tblCoding.GAccID, dbo.tblCoding.AccCode, dbo.tblCoding.AccName
    UNION ALL
    SELECT SUM(dbo.tblSanadrad.Credit) AS Credit, dbo.tblCoding.GAccID, dbo.tblCoding.AccCode, dbo.tblCoding.AccName
    FROM dbo.tblCoding INNER JOIN
        dbo.tblSanadrad ON dbo.tblCoding.GAccID = dbo.tblSanadrad.GAccID INNER JOIN
        dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID
    WHERE dbo.tblSanad.SanadDate = @SanadDate AND dbo.tblSanadrad.Credit > 0  AND tblSanad.Status <> 9 AND
          @GSanadId IS NULL AND FinancialYear = @FinancialYear AND
          tblSanad.GSanadId NOT IN (SELECT GFirstSanadID FROM tblGlobalValue WHERE GFirstSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
					        UNION ALL
					        SELECT GCloseTempSanadID FROM tblGlobalValue WHERE GCloseTempSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
					        UNION ALL
					        SELECT GCloseYearSanadID FROM tblGlobalValue WHERE GCloseYearSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear))
    GROUP BY dbo.tblCoding.GAccID, dbo.tblCoding.AccCode, dbo.tblCoding.AccName) AS Snd
ORDER BY AccCode";
				}

				sqlcmd.CommandText = sqlcmdstr;

				sqlcmd.Parameters.Clear();
                // Parameters bind by name, so adding them in a different order than for the debit
                // query changes nothing.
                sqlcmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
                sqlcmd.Parameters.AddWithValue("@SanadDate", date);
				if (GSanadId.Equals(new Guid()))
					sqlcmd.Parameters.AddWithValue("@GSanadId", DBNull.Value);
				else
					sqlcmd.Parameters.AddWithValue("@GSanadId", GSanadId);

				dr = sqlcmd.ExecuteReader();
				while (dr.Read()) {
					DailySanadradModel eitem = new DailySanadradModel();
					eitem.GAccID = new Guid(dr["GAccID"].ToString());
					eitem.AccCode = dr["AccCode"].ToString();
					eitem.AccName = dr["AccName"].ToString();
					eitem.Credit = decimal.Parse(dr["Credit"].ToString());
					eitem.Debit = 0;

					cdgItemlist.Add(eitem);
				}
				dr.Close();
			} else {
				// #Sdtl is joined three times, once each for GSubDetailID, GSubDetailID5 and
				// GSubDetailID6, and the text of AHelper.SdtlCond is placed ahead of the SELECT in
				// the same command. The LEFT joins keep lines whose sub-detail ids are null or
				// unmatched. The GROUP BY also holds SanadDate, OperKind, CreatedBy and OkBy,
				// which are not selected, so one account and sub-detail combination can come back
				// as several rows, one per distinct set of those values.
				string sqlcmdstr = AHelper.SdtlCond + @"SELECT SUM(dbo.tblSanadrad.Debit) AS Debit, SUM(dbo.tblSanadrad.Credit) AS Credit, dbo.tblCoding.GAccID, dbo.tblCoding.AccCode, 
        dbo.tblCoding.AccName, IsNull(Sdtl_1.SubDetailCode,'') as SubDetailCode, 
        Sdtl_1.SubDetailName, dbo.tblSanadrad.GSubDetailID, 
        dbo.tblSanadrad.GSubDetailID5, Sdtl_2.SubDetailCode AS SubDetailCode5, 
        Sdtl_2.SubDetailName AS SubDetailName5, dbo.tblSanadrad.GSubDetailID6, 
        Sdtl.SubDetailCode AS SubDetailCode6, Sdtl.SubDetailName AS SubDetailName6
FROM  dbo.tblCoding INNER JOIN
        dbo.tblSanadrad ON dbo.tblCoding.GAccID = dbo.tblSanadrad.GAccID INNER JOIN
        dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID LEFT OUTER JOIN
        #Sdtl AS Sdtl ON dbo.tblSanadrad.GSubDetailID6 = Sdtl.GSubDetailID LEFT OUTER JOIN
        #Sdtl AS Sdtl_2 ON dbo.tblSanadrad.GSubDetailID5 = Sdtl_2.GSubDetailID LEFT OUTER JOIN
        #Sdtl AS Sdtl_1 ON dbo.tblSanadrad.GSubDetailID = Sdtl_1.GSubDetailID
Where dbo.tblSanad.SanadDate = @SanadDate And dbo.tblSanadrad.Debit > 0 AND tblSanad.Status <> 9
GROUP BY dbo.tblSanad.SanadDate, dbo.tblCoding.GAccID, dbo.tblCoding.AccCode, dbo.tblCoding.AccName, dbo.tblSanad.OperKind, dbo.tblSanad.CreatedBy, 
        dbo.tblSanad.OkBy, Sdtl_1.SubDetailCode, Sdtl_1.SubDetailName, dbo.tblSanadrad.GSubDetailID, dbo.tblSanadrad.GSubDetailID5, 
        Sdtl_2.SubDetailCode, Sdtl_2.SubDetailName, dbo.tblSanadrad.GSubDetailID6, Sdtl.SubDetailCode, Sdtl.SubDetailName
Order By AccCode";

				sqlcmd.CommandText = sqlcmdstr;

				sqlcmd.Parameters.Clear();
				// The SELECT itself tests only the date and Status, so lines from every financial
				// year and every tblSanad on that date are summed.
				sqlcmd.Parameters.AddWithValue("@SanadDate", date);
				sqlcmd.Parameters.AddWithValue("@GuCode", GuCode);

				IDataReader dr = sqlcmd.ExecuteReader();
				while (dr.Read()) {
					DailySanadradModel eitem = new DailySanadradModel();
					// A null id leaves the model's Guid at its default value instead of failing in
					// the Guid constructor.
					if (dr["GAccID"] != DBNull.Value)
						eitem.GAccID = new Guid(dr["GAccID"].ToString());
					eitem.AccCode = dr["AccCode"].ToString();
					eitem.AccName = dr["AccName"].ToString();
					eitem.Credit = 0;
					// SUM(Credit) is selected here but not read. This row counts only toward
					// debit.
					eitem.Debit = decimal.Parse(dr["Debit"].ToString());
					// The debit query wraps SubDetailCode in IsNull(...,''). The credit query does
					// not, but DBNull.ToString() also gives an empty string, so both halves yield
					// "" for a missing code.
					eitem.SubDetailCode = dr["SubDetailCode"].ToString();
					eitem.SubDetailName = dr["SubDetailName"].ToString();
					if (dr["GSubDetailID"] != DBNull.Value)
						eitem.GSubDetailID = new Guid(dr["GSubDetailID"].ToString());
					eitem.SubDetailCode5 = dr["SubDetailCode5"].ToString();
					eitem.SubDetailName5 = dr["SubDetailName5"].ToString();
					if (dr["GSubDetailID5"] != DBNull.Value)
						eitem.GSubDetailID5 = new Guid(dr["GSubDetailID5"].ToString());
					eitem.SubDetailCode6 = dr["SubDetailCode6"].ToString();
					eitem.SubDetailName6 = dr["SubDetailName6"].ToString();
					if (dr["GSubDetailID6"] != DBNull.Value)
						eitem.GSubDetailID6 = new Guid(dr["GSubDetailID6"].ToString());

					cdgItemlist.Add(eitem);
				}
				dr.Close();

				// Mirror of the debit query with Credit > 0, and with the same extra GROUP BY
				// columns, so the two halves split rows the same way.
				sqlcmdstr = AHelper.SdtlCond + @"SELECT SUM(dbo.tblSanadrad.Debit) AS Debit, SUM(dbo.tblSanadrad.Credit) AS Credit, dbo.tblCoding.GAccID, dbo.tblCoding.AccCode, 
        dbo.tblCoding.AccName, Sdtl_1.SubDetailCode, Sdtl_1.SubDetailName, dbo.tblSanadrad.GSubDetailID, 
        dbo.tblSanadrad.GSubDetailID5, Sdtl_2.SubDetailCode AS SubDetailCode5, Sdtl_2.SubDetailName AS SubDetailName5, 
        dbo.tblSanadrad.GSubDetailID6, Sdtl.SubDetailCode AS SubDetailCode6, Sdtl.SubDetailName AS SubDetailName6
FROM  dbo.tblCoding INNER JOIN
        dbo.tblSanadrad ON dbo.tblCoding.GAccID = dbo.tblSanadrad.GAccID INNER JOIN
        dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID LEFT OUTER JOIN
        #Sdtl AS Sdtl ON dbo.tblSanadrad.GSubDetailID6 = Sdtl.GSubDetailID LEFT OUTER JOIN
        #Sdtl AS Sdtl_2 ON dbo.tblSanadrad.GSubDetailID5 = Sdtl_2.GSubDetailID LEFT OUTER JOIN
        #Sdtl AS Sdtl_1 ON dbo.tblSanadrad.GSubDetailID = Sdtl_1.GSubDetailID
Where dbo.tblSanad.SanadDate = @SanadDate And dbo.tblSanadrad.Credit > 0 AND tblSanad.Status <> 9
GROUP BY dbo.tblSanad.SanadDate, dbo.tblCoding.GAccID, dbo.tblCoding.AccCode, dbo.tblCoding.AccName, dbo.tblSanad.OperKind, dbo.tblSanad.CreatedBy, 
        dbo.tblSanad.OkBy, Sdtl_1.SubDetailCode, Sdtl_1.SubDetailName, dbo.tblSanadrad.GSubDetailID, dbo.tblSanadrad.GSubDetailID5, 
        Sdtl_2.SubDetailCode, Sdtl_2.SubDetailName, dbo.tblSanadrad.GSubDetailID6, Sdtl.SubDetailCode, Sdtl.SubDetailName
ORDER BY AccCode";

				sqlcmd.CommandText = sqlcmdstr;
				sqlcmd.Parameters.Clear();
				sqlcmd.Parameters.AddWithValue("@SanadDate", date);
				sqlcmd.Parameters.AddWithValue("@GuCode", GuCode);

				dr = sqlcmd.ExecuteReader();
				while (dr.Read()) {
					DailySanadradModel eitem = new DailySanadradModel();
					if (dr["GAccID"] != DBNull.Value)
						eitem.GAccID = new Guid(dr["GAccID"].ToString());
					eitem.AccCode = dr["AccCode"].ToString();
					eitem.AccName = dr["AccName"].ToString();
					// SUM(Credit) cannot be null because only lines with Credit > 0 reach the
					// group.
					eitem.Credit = decimal.Parse(dr["Credit"].ToString());
					eitem.Debit = 0;
					eitem.SubDetailCode = dr["SubDetailCode"].ToString();
					eitem.SubDetailName = dr["SubDetailName"].ToString();
					if (dr["GSubDetailID"] != DBNull.Value)
						eitem.GSubDetailID = new Guid(dr["GSubDetailID"].ToString());
					eitem.SubDetailCode5 = dr["SubDetailCode5"].ToString();
					eitem.SubDetailName5 = dr["SubDetailName5"].ToString();
					if (dr["GSubDetailID5"] != DBNull.Value)
						eitem.GSubDetailID5 = new Guid(dr["GSubDetailID5"].ToString());
					eitem.SubDetailCode6 = dr["SubDetailCode6"].ToString();
					eitem.SubDetailName6 = dr["SubDetailName6"].ToString();
					if (dr["GSubDetailID6"] != DBNull.Value)
						eitem.GSubDetailID6 = new Guid(dr["GSubDetailID6"].ToString());

					cdgItemlist.Add(eitem);
				}
				// Closed here because the method ends by returning the connection, and an open
				// reader would still hold it.
				dr.Close();
			}

			// Both branches close their second reader explicitly. This call closes the
			// connection according to the transaction passed in.
			DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);

			return cdgItemlist;
		}

		/// <summary>
		/// Returns the View_Sanad rows for one date and financial year, excluding Status 9. With
		/// Edgham true, an empty GSanadID returns every row and a given one returns just that
		/// record. With Edgham false, a given id returns rows only if tblGlobalValue lists it for
		/// the year, and an empty id returns all records except those listed ones.
		/// </summary>
		public static List<SanadModel> SelectAllByDate (int FinancialYear, string date, Guid GSanadID, bool Edgham,
			SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			string sqlcmdstr = @"SELECT * FROM View_Sanad WHERE SanadDate = @SanadDate AND FinancialYear = @FinancialYear AND Status <> 9 AND (GSanadID = @GSanadID OR @GSanadID IS NULL)";

			if (!Edgham) {
				// UNION ALL cannot produce duplicates here, because the two halves need @GSanadID
				// to be set and to be null respectively, so at most one of them returns rows.
				sqlcmdstr = @"SELECT * From View_Sanad WHERE SanadDate = @SanadDate AND FinancialYear = @FinancialYear AND Status <> 9 AND GSanadID = @GSanadID AND
GSanadId IN (SELECT GFirstSanadID FROM tblGlobalValue WHERE GFirstSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
			 UNION ALL
			 SELECT GCloseTempSanadID FROM tblGlobalValue WHERE GCloseTempSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
			 UNION ALL
			 SELECT GCloseYearSanadID FROM tblGlobalValue WHERE GCloseYearSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear))
UNION ALL
SELECT * From View_Sanad WHERE SanadDate = @SanadDate AND FinancialYear = @FinancialYear AND Status <> 9 AND @GSanadID IS NULL AND
GSanadId NOT IN (SELECT GFirstSanadID FROM tblGlobalValue WHERE GFirstSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
			 UNION ALL
			 SELECT GCloseTempSanadID FROM tblGlobalValue WHERE GCloseTempSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
			 UNION ALL
			 SELECT GCloseYearSanadID FROM tblGlobalValue WHERE GCloseYearSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear))";
			}

			SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			sqlcmd.CommandText = sqlcmdstr;
			sqlcmd.Parameters.AddWithValue("@SanadDate", date);
			sqlcmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
			// As in SelectDailySanadrad, an empty Guid is sent as DBNull to turn the id filter
			// off.
			if (GSanadID.Equals(new Guid()))
				sqlcmd.Parameters.AddWithValue("@GSanadID", DBNull.Value);
			else
				sqlcmd.Parameters.AddWithValue("@GSanadID", GSanadID);

			IDataReader dr = sqlcmd.ExecuteReader();
			List<SanadModel> cdgItemlist = new List<SanadModel>();
			// Each row is mapped by ConvertDataRowToObject while the reader is positioned on it,
			// so the mapping must read only the current row.
			while (dr.Read())
				cdgItemlist.Add(ConvertDataRowToObject(dr));
			dr.Close();

			DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);

			return cdgItemlist;
		}

		/// <summary>
		/// Builds a numbered list of the dates on which the year's records fall. The list has four
		/// groups ordered by sType: 1 for dates of records whose id is a GFirstSanadID, 2 for one
		/// month-end date per month that holds any other record, 3 for GCloseTempSanadID and 4 for
		/// GCloseYearSanadID. The tblGlobalValue lookups here are not filtered by year, so ids from
		/// every row of that table take part.
		/// </summary>
		public static List<MonthlySanadModel> SelectAllMonthlySanad (int year, SqlConnection sqlcon = null,
			SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			// For sType 2, the first eight characters of SanadDate are kept and the day is
			// replaced by a value chosen from the two characters at position 6. For "1402/05/14",
			// "05" < 7 gives "1402/05/31". For "1402/12/03", the month is 12, which gives
			// "1402/12/29". For "1402/09/10", the result is "1402/09/30". DISTINCT then leaves one
			// row per month. ISNULL keeps nulls out of the NOT IN list, so that test can still
			// match rows.
			sqlcmd.CommandText = @"SELECT * FROM (
	SELECT Distinct SanadDate, 1 AS sType
	FROM dbo.tblSanad 
	WHERE FinancialYear = @FinancialYear AND tblSanad.Status <> 9 AND GSanadID IN (SELECT ISNULL(GFirstSanadID, '00000000-0000-0000-0000-000000000000') FROM tblGlobalValue)
	UNION ALL
	SELECT Distinct Substring(SanadDate, 1, 8) + CASE WHEN SUBSTRING(SanadDate, 6, 2) < 7 THEN '31' WHEN SUBSTRING(SanadDate, 6, 2) = 12 THEN '29' ELSE '30' END AS SanadDate, 2 AS sType
	FROM dbo.tblSanad 
	WHERE FinancialYear = @FinancialYear AND tblSanad.Status <> 9 AND 
		GSanadID NOT IN (SELECT ISNULL(GFirstSanadID, '00000000-0000-0000-0000-000000000000') FROM tblGlobalValue
						 UNION ALL
						 SELECT ISNULL(GCloseYearSanadID, '00000000-0000-0000-0000-000000000000') FROM tblGlobalValue
						 UNION ALL
						 SELECT ISNULL(GCloseTempSanadID, '00000000-0000-0000-0000-000000000000') FROM tblGlobalValue)
	UNION ALL
	SELECT Distinct SanadDate, 3 AS sType
	FROM dbo.tblSanad 
	WHERE FinancialYear = @FinancialYear AND tblSanad.Status <> 9 AND GSanadID IN (SELECT ISNULL(GCloseTempSanadID, '00000000-0000-0000-0000-000000000000') FROM tblGlobalValue)
	UNION ALL
	SELECT Distinct SanadDate, 4 AS sType
	FROM dbo.tblSanad 
	WHERE FinancialYear = @FinancialYear AND tblSanad.Status <> 9 AND GSanadID IN (SELECT ISNULL(GCloseYearSanadID, '00000000-0000-0000-0000-000000000000') FROM tblGlobalValue)) AS Snds
ORDER BY sType, SanadDate";
			// The year is the only parameter and is used by all four parts of the union.
			sqlcmd.Parameters.AddWithValue("@FinancialYear", year);

			IDataReader dr = sqlcmd.ExecuteReader();
			List<MonthlySanadModel> monthlysnd = new List<MonthlySanadModel>();
			// The counter starts at 1 and follows the ORDER BY sType, SanadDate, so numbers run
			// across all four groups without restarting.
			int cnt = 1;
			while (dr.Read()) {
				MonthlySanadModel itxt = new MonthlySanadModel();
				itxt.FinancialYear = year;
				itxt.SanadDate = dr["SanadDate"].ToString();
				// SanadDesc holds the sType group number as text, "1" to "4", not a description.
				itxt.SanadDesc = dr["sType"].ToString();
				// PadLeft gives four-digit numbers such as "0001" and "0012". From 10000 onward
				// the numbers are longer than four digits and are not cut.
				itxt.SanadNo = cnt.ToString().PadLeft(4, '0');
				monthlysnd.Add(itxt);

				cnt++;
			}
			dr.Close();
			DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);

			return monthlysnd;
		}
	}
}
