/*
 * Reads daily accounting documents and their lines from SQL Server for a date, financial year and
 * operation kind, and returns them as model lists or report DataSets. Each method gets a command
 * from DpaConnectionManager.ConfigureCommand using the optional connection, transaction and
 * database name. It then runs parameterized SQL and passes the connection back through
 * CloseConnection with the same transaction. The list methods split documents into two disjoint
 * sets: those listed in tblGlobalValue for the year, chosen only by explicit id, and all others,
 * chosen by OperKind when no id is given. The print methods renumber documents and emit nested
 * account levels.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;
using DPA.ConnectionManager;
using DPA.Helper;

namespace CaldaNia
{
    public partial class SanadData
    {
        /// <summary>
        /// Returns a DataSet whose single table has the query's columns but no rows, because WHERE
        /// 1 = 2 never matches. Several columns reuse one source column under different aliases,
        /// such as Debit as Remain and CurrencyPrice as DebitCurrency, CreditCurrency and
        /// RemainOfCurrency. Each alias therefore gets the source column's data type without any
        /// data being read.
        /// </summary>
        static DataSet GetEmptyRizGardeshTable(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            var sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = @"SELECT tblCoding.AccCode, tblCoding.AccName, VM.Debit, VM.Credit, VM.Debit AS Remain, VM.SanadNo, VM.SanadDate, VM.CurrencyPrice AS DebitCurrency, GOperID, OperKind,
    VM.CurrencyPrice AS CreditCurrency, VM.Description, VM.CurrencyPrice AS RemainOfCurrency, VM.CurrencyRate, VM.GSanadID, VM.SanadID, VM.GSanadradID, EdghamSanadNo, CurrencyTypeName, 
    Title AS OperName, OperNo, CreatedByName, SanadMosalsal, VM.Description AS Tash, VM.Description AS TashCurrency, SubDetailCode, SubDetailName, SubDetailCode5, SubDetailName5, 
    SubDetailCode6, SubDetailName6
FROM View_Moroor AS VM INNER JOIN tblCoding ON VM.GAccID = tblCoding.GAccID
WHERE 1 = 2";
            DataSet dataSet = DpaConnectionManager.ExecuteDataset(sqlCmd);
            // Callers that look the table up by name depend on this exact string.
            dataSet.Tables[0].TableName = "tbl_RizGardesh";
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return dataSet;
        }

        /// <summary>
        /// Builds per-account day totals in two batches, each ordered by AccCode. The first batch
        /// holds one entry per account with summed debit and Credit set to zero. The second batch
        /// holds one entry per account with summed credit and Debit set to zero. An account with
        /// both sides therefore appears twice. Documents with Status 9 are excluded, and only lines
        /// with a positive amount on the summed side count.
        /// </summary>
        public static List<DailySanadradModel> SelectDailySanadradByType(String SanadDate, Int32 FinancialYear, Guid GSanadId, Int32 OperKind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            var dailyList = new List<DailySanadradModel>();
            var sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The two UNION ALL halves never both return rows, because the first needs GSanadId =
            // @GSanadId, which is false when the parameter is NULL, and the second needs @GSanadId
            // IS NULL. With an id, only that document counts, and only if tblGlobalValue lists it.
            // With no id, unlisted documents of the given OperKind count. The IS NOT NULL filters
            // matter for NOT IN, because one NULL in the list would make NOT IN match nothing.
            var selectCommand = @"SELECT * FROM (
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
          @GSanadId IS NULL AND FinancialYear = @FinancialYear AND OperKind = @OperKind AND
          tblSanad.GSanadId NOT IN (SELECT GFirstSanadID FROM tblGlobalValue WHERE GFirstSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
					        UNION ALL
					        SELECT GCloseTempSanadID FROM tblGlobalValue WHERE GCloseTempSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
					        UNION ALL
					        SELECT GCloseYearSanadID FROM tblGlobalValue WHERE GCloseYearSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear))
    GROUP BY dbo.tblCoding.GAccID, dbo.tblCoding.AccCode, dbo.tblCoding.AccName) AS Snd
ORDER BY AccCode";
            sqlCmd.CommandText = selectCommand;
            // The same command is reused for the credit query below. Clearing before each query
            // keeps exactly one parameter per name.
            sqlCmd.Parameters.Clear();
            sqlCmd.Parameters.AddWithValue("@SanadDate", SanadDate);
            sqlCmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlCmd.Parameters.AddWithValue("@OperKind", OperKind);
            // Guid.Empty means no specific document. It is sent as DBNull so that @GSanadId IS
            // NULL holds and the OperKind branch runs. For example, Guid.Empty with OperKind 2
            // sums every unlisted, non-status-9 document of kind 2 on that date.
            if(GSanadId == Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@GSanadId", DBNull.Value);
            else
                sqlCmd.Parameters.AddWithValue("@GSanadId", GSanadId);
            IDataReader dataReader = sqlCmd.ExecuteReader();
            while(dataReader.Read())
            {
                var dailyItem = new DailySanadradModel();
                // DBNull would turn into an empty string, which neither new Guid nor decimal.Parse
                // accepts. The join key GAccID and a SUM over rows with Debit > 0 are both
                // non-null, so every row converts.
                dailyItem.GAccID = new Guid(dataReader["GAccID"].ToString());
                dailyItem.AccCode = dataReader["AccCode"].ToString();
                dailyItem.AccName = dataReader["AccName"].ToString();
                dailyItem.Credit = Decimal.Zero;
                dailyItem.Debit = decimal.Parse(dataReader["Debit"].ToString());
                dailyList.Add(dailyItem);
            }
            // The reader is closed before the command runs again, because the connection cannot
            // start the credit query while this reader is still open.
            dataReader.Close();

            // The credit query has the same shape as the debit query with Credit in place of
            // Debit, so both batches draw on the same set of documents.
            selectCommand = @"SELECT * FROM (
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
          @GSanadId IS NULL AND FinancialYear = @FinancialYear AND OperKind = @OperKind AND
          tblSanad.GSanadId NOT IN (SELECT GFirstSanadID FROM tblGlobalValue WHERE GFirstSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
					        UNION ALL
					        SELECT GCloseTempSanadID FROM tblGlobalValue WHERE GCloseTempSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
					        UNION ALL
					        SELECT GCloseYearSanadID FROM tblGlobalValue WHERE GCloseYearSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear))
    GROUP BY dbo.tblCoding.GAccID, dbo.tblCoding.AccCode, dbo.tblCoding.AccName) AS Snd
ORDER BY AccCode";
            sqlCmd.CommandText = selectCommand;
            // Parameters bind by name, so the order differing from the debit query has no effect.
            sqlCmd.Parameters.Clear();
            sqlCmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlCmd.Parameters.AddWithValue("@SanadDate", SanadDate);
            sqlCmd.Parameters.AddWithValue("@OperKind", OperKind);
            if(GSanadId == Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@GSanadId", DBNull.Value);
            else
                sqlCmd.Parameters.AddWithValue("@GSanadId", GSanadId);
            dataReader = sqlCmd.ExecuteReader();
            while(dataReader.Read())
            {
                var dailyItem = new DailySanadradModel();
                dailyItem.GAccID = new Guid(dataReader["GAccID"].ToString());
                dailyItem.AccCode = dataReader["AccCode"].ToString();
                dailyItem.AccName = dataReader["AccName"].ToString();
                // Credit comes from the row and Debit is fixed at zero. Summing both fields per
                // GAccID across the whole list therefore gives an account's day totals.
                dailyItem.Credit = decimal.Parse(dataReader["Credit"].ToString());
                dailyItem.Debit = Decimal.Zero;
                dailyList.Add(dailyItem);
            }
            dataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);

            // As in the other methods in this class, the connection manager receives sqlTran and
            // decides whether the connection stays open after the call.
            return dailyList;
        }

        /// <summary>
        /// Returns the documents themselves from View_Sanad, chosen by the same two exclusive
        /// branches as SelectDailySanadradByType. A non-empty GSanadID returns that one document if
        /// tblGlobalValue lists it. Guid.Empty returns every unlisted document of the given
        /// OperKind. Status 9 documents are left out, and the rows come back unordered because the
        /// query has no ORDER BY.
        /// </summary>
        public static List<SanadModel> SelectAllByDateType(Int32 FinancialYear, String SanadDate, Guid GSanadID, Int32 OperKind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            String selectCommand = @"SELECT * From View_Sanad WHERE SanadDate = @SanadDate AND FinancialYear = @FinancialYear AND Status <> 9 AND GSanadID = @GSanadID AND
    GSanadId IN (SELECT GFirstSanadID FROM tblGlobalValue WHERE GFirstSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
			     UNION ALL
			     SELECT GCloseTempSanadID FROM tblGlobalValue WHERE GCloseTempSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
			     UNION ALL
			     SELECT GCloseYearSanadID FROM tblGlobalValue WHERE GCloseYearSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear))
UNION ALL
SELECT * From View_Sanad WHERE SanadDate = @SanadDate AND FinancialYear = @FinancialYear AND Status <> 9 AND @GSanadID IS NULL AND OperKind = @OperKind AND
    GSanadId NOT IN (SELECT GFirstSanadID FROM tblGlobalValue WHERE GFirstSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
			         UNION ALL
			         SELECT GCloseTempSanadID FROM tblGlobalValue WHERE GCloseTempSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
			         UNION ALL
			         SELECT GCloseYearSanadID FROM tblGlobalValue WHERE GCloseYearSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear))";
            sqlCmd.CommandText = selectCommand;
            sqlCmd.Parameters.AddWithValue("@SanadDate", SanadDate);
            sqlCmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            if(GSanadID == Guid.Empty)
                sqlCmd.Parameters.AddWithValue("@GSanadID", DBNull.Value);
            else
                sqlCmd.Parameters.AddWithValue("@GSanadID", GSanadID);
            sqlCmd.Parameters.AddWithValue("@OperKind", OperKind);
            IDataReader dataReader = sqlCmd.ExecuteReader();
            var moroors = new List<SanadModel>();
            // Each row is mapped by ConvertDataRowToObject while the reader is positioned on it.
            while(dataReader.Read())
                moroors.Add(ConvertDataRowToObject(dataReader));
            dataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return moroors;
        }

        /// <summary>
        /// Builds the group-level (KolAccCode) summary for a combined daily print over a date
        /// range. DENSE_RANK over SndTP, SanadDate and OperKind gives NewSanadNo, so all documents
        /// that share those three values merge into one printed number. RIGHT(..., 4) pads the
        /// rank, so ranks 7 and 12 become '0007' and '0012'. Each row sums Debit and Credit per
        /// KolAccCode and PriceKind within one number, with lvl 1 and JozPrice 0.
        /// </summary>
        public static DataSet SelectForDailyTajmiiPrint_KolByType(String FromSanadDate, String ToSanadDate, Int32 FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            var conn = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The date filter sits in the same SELECT as DENSE_RANK, so only documents inside the
            // range are ranked and numbering starts at 0001 within the range. The Moin and full
            // prints rank the whole year first, so their numbers continue from the year's start.
            // SndTP 1 rows get a fixed label in place of OperKindName. The temporary table is
            // dropped at the end of the batch.
            conn.CommandText = @"BEGIN
	SELECT  RIGHT('0000' + CAST(DENSE_RANK() OVER (ORDER BY SndTP, SanadDate, OperKind) AS NVARCHAR), 4) AS NewSanadNo, SanadradId, GSanadradId, GSanadID, SanadNo, 
			SanadDate, SanadDesc, FinancialYear, KolAccCode, KolAccName, Debit, Credit, AccCode, AccName, PriceKind, SubDetailCode, SubDetailName, 
			SubDetailCode5, SubDetailName5, SubDetailCode6, SubDetailName6, SndTP, OperKind, CASE SndTP WHEN 1 THEN N'افتتاحیه' ELSE OperKindName END AS OperKindName
	INTO  #View_SPT
	FROM  View_SPT
	WHERE FinancialYear = @FinancialYear AND SanadDate BETWEEN @FromSanadDate AND @ToSanadDate

	SELECT ROW_NUMBER() Over (ORDER BY SanadNo, SanadDate, PriceKind, KolAccCode, SanadradId, lvl) AS ردیف, SanadNo AS [شماره سند], SanadDate AS [تاریخ],
		   KolAccCode AS کل, Debit AS بدهکار, Credit AS بستانکار, JozPrice AS جزء, PriceKind AS نوع, [Description] AS شرح, lvl, OperKind, OperKindName AS [نوع سند]
	FROM   (SELECT  KolAccCode, '' AS AccCode, '' AS SubDetailCode, '' AS SubDetailCode5, '' AS SubDetailCode6, SUM(Debit) AS Debit, SUM(Credit) AS Credit, 0 AS JozPrice, 
					PriceKind, KolAccName AS [Description], NewSanadNo AS SanadNo, SanadDate, 0 AS SanadradId, NULL AS GSanadID, NULL AS GSanadradId, 1 AS Lvl, OperKind, OperKindName
			FROM   #View_SPT AS ND
			GROUP BY KolAccCode, PriceKind, KolAccName, NewSanadNo, SanadDate, OperKind, OperKindName
		) AS Sanads
	ORDER BY SanadNo, SanadDate, PriceKind, SanadradId, lvl

	DROP TABLE #View_SPT
END";
            
            // BETWEEN includes both FromSanadDate and ToSanadDate.
            conn.Parameters.AddWithValue("@FromSanadDate", FromSanadDate);
            conn.Parameters.AddWithValue("@ToSanadDate", ToSanadDate);
            conn.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // SELECT INTO sends no result set, so the grouped SELECT is the data returned. Its
            // columns carry Persian aliases, and code reading this DataSet must use those names.
            var dataSet = DpaConnectionManager.ExecuteDataset(conn);
            DpaConnectionManager.CloseConnection(conn.Connection, sqlTran);
            return dataSet;
        }

        /// <summary>
        /// Adds a second level to the group summary. Lvl 1 rows carry summed Debit and Credit per
        /// KolAccCode. Lvl 2 rows carry, for each AccCode beneath it, JozPrice = SUM(Debit) +
        /// SUM(Credit) with zero Debit and Credit and AccName as the description. For example,
        /// lines of 100 debit and 40 credit on one account give JozPrice 140.
        /// </summary>
        public static DataSet SelectForDailyTajmiiPrint_MoinByType(String FromSanadDate, String ToSanadDate, Int32 FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            var conn = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Both branches repeat the same year-wide ranking subquery, so a document gets the
            // same NewSanadNo in each branch. Lvl 1 rows have AccCode '', which sorts before any
            // non-empty code. Within one number, date, PriceKind and KolAccCode, the group total
            // therefore prints first and its account rows follow.
            conn.CommandText = @"BEGIN
	SELECT ROW_NUMBER() Over (ORDER BY SanadNo, SanadDate, PriceKind, KolAccCode, AccCode, SubDetailCode6, SubDetailCode5, SubDetailCode, SanadradId, lvl) AS ردیف, SanadNo AS [شماره سند], SanadDate AS [تاریخ],
		   KolAccCode AS کل, AccCode AS معین, Debit AS بدهکار, Credit AS بستانکار, JozPrice AS جزء, PriceKind AS نوع, [Description] AS شرح, lvl, OperKind, OperKindName AS [نوع سند]
	FROM   (SELECT  KolAccCode, '' AS AccCode, '' AS SubDetailCode, '' AS SubDetailCode5, '' AS SubDetailCode6, SUM(Debit) AS Debit, SUM(Credit) AS Credit, 0 AS JozPrice, PriceKind, 
					KolAccName AS [Description], NewSanadNo AS SanadNo, SanadDate, 0 AS SanadradId, NULL AS GSanadID, NULL AS GSanadradId, 1 AS Lvl, OperKind, OperKindName
			FROM   ( SELECT  RIGHT('000' + CAST(DENSE_RANK() OVER (ORDER BY SndTP, SanadDate, OperKind) AS NVARCHAR), 4) AS NewSanadNo, SanadradId, GSanadradId, GSanadID, SanadNo, 
							 SanadDate, SanadDesc, FinancialYear, KolAccCode, KolAccName, Debit, Credit, AccCode, AccName, PriceKind, SubDetailCode, SubDetailName, SubDetailCode5, 
							 SubDetailName5, SubDetailCode6, SubDetailName6, SndTP, OperKind, CASE SndTP WHEN 1 THEN N'افتتاحیه' ELSE OperKindName END AS OperKindName
						FROM  View_SPT
						WHERE FinancialYear = @FinancialYear
					) AS ND
			WHERE  SanadDate BETWEEN @FromSanadDate AND @ToSanadDate
			GROUP BY KolAccCode, PriceKind, KolAccName,NewSanadNo, SanadDate, OperKind, OperKindName
			UNION ALL
			SELECT KolAccCode, AccCode, '' AS SubDetailCode, '' AS SubDetailCode5, '' AS SubDetailCode6, 0 AS Debit, 0 AS Credit, SUM(Debit) + SUM(Credit) AS JozPrice, PriceKind, 
				   AccName AS Description, NewSanadNo AS SanadNo, SanadDate, 0 AS SanadradId, NULL AS GSanadID, NULL AS GSanadradId, 2 AS Lvl, OperKind, OperKindName
			FROM   ( SELECT  RIGHT('000' + CAST(DENSE_RANK() OVER (ORDER BY SndTP, SanadDate, OperKind) AS NVARCHAR), 4) AS NewSanadNo, SanadradId, GSanadradId, GSanadID, SanadNo, 
							 SanadDate, SanadDesc, FinancialYear, KolAccCode, KolAccName, Debit, Credit, AccCode, AccName, PriceKind, SubDetailCode, SubDetailName, SubDetailCode5, 
							 SubDetailName5, SubDetailCode6, SubDetailName6, SndTP, OperKind, CASE SndTP WHEN 1 THEN N'افتتاحیه' ELSE OperKindName END AS OperKindName
						FROM  View_SPT
						WHERE FinancialYear = @FinancialYear
					) AS ND
			WHERE  SanadDate BETWEEN @FromSanadDate AND @ToSanadDate
			GROUP BY NewSanadNo, SanadDate, KolAccCode, AccCode, PriceKind, AccName, NewSanadNo, SanadDate, OperKind, OperKindName
		) AS Sanads
	ORDER BY SanadNo, SanadDate, PriceKind, KolAccCode, AccCode, SubDetailCode6, SubDetailCode5, SubDetailCode, SanadradId, lvl
END";
            conn.Parameters.AddWithValue("@FromSanadDate", FromSanadDate);
            conn.Parameters.AddWithValue("@ToSanadDate", ToSanadDate);
            conn.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            var dataSet = DpaConnectionManager.ExecuteDataset(conn);
            DpaConnectionManager.CloseConnection(conn.Connection, sqlTran);
            return dataSet;
        }

        /// <summary>
        /// Builds the full four-level print. Lvl 1 holds totals per KolAccCode. Lvl 2 holds
        /// per-AccCode JozPrice, the sum of both sides. Lvl 3 has one row per line with a non-empty
        /// SubDetailCode, with the three sub-detail names joined by '/' and no amounts. Lvl 4 has
        /// one row per line with JozPrice = Debit + Credit and the line's Description. Only lvl 4
        /// carries GSanadID, and only lvl 3 and lvl 4 carry GSanadradId.
        /// </summary>
        public static DataSet SelectForDailyTajmiiPrintByType(String FromSanadDate, String ToSanadDate, Int32 FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            var conn = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The outer GROUP BY merges rows only when every grouping column matches; lines differ
            // by SanadradId and levels by Lvl. Within an account, the lvl 2 row has empty
            // sub-detail codes and SanadradId 0, so it sorts by those against its lines. For one
            // line, lvl 3 and lvl 4 share every key up to SanadradId, so lvl places the sub-detail
            // row first.
            conn.CommandText = @"BEGIN
	SELECT ROW_NUMBER() Over (ORDER BY SanadNo, SanadDate, PriceKind, KolAccCode, AccCode, SubDetailCode6, SubDetailCode5, SubDetailCode, SanadradId, lvl) AS RowNo, SanadNo, SanadDate, KolAccCode, 
		AccCode, SubDetailCode, SubDetailCode5, SubDetailCode6, SUM(Debit) AS Debit, SUM(Credit) AS Credit, SUM(JozPrice) AS JozPrice, PriceKind, Description, GSanadId, GSanadradId, lvl, OperKind, OperKindName
	FROM   (SELECT  KolAccCode, '' AS AccCode, '' AS SubDetailCode, '' AS SubDetailCode5, '' AS SubDetailCode6, SUM(Debit) AS Debit, SUM(Credit) AS Credit, 0 AS JozPrice, PriceKind, 
				KolAccName AS [Description], NewSanadNo AS SanadNo, SanadDate, 0 AS SanadradId, NULL AS GSanadID, NULL AS GSanadradId, 1 AS Lvl, OperKind, OperKindName
        FROM   ( SELECT  RIGHT('000' + CAST(DENSE_RANK() OVER (ORDER BY SndTP, SanadDate, OperKind) AS NVARCHAR), 4) AS NewSanadNo, SanadradId, GSanadradId, GSanadID, SanadNo, 
						 SanadDate, SanadDesc, FinancialYear, KolAccCode, KolAccName, Debit, Credit, AccCode, AccName, PriceKind, SubDetailCode, SubDetailName, SubDetailCode5, 
						 SubDetailName5, SubDetailCode6, SubDetailName6, SndTP, OperKind, CASE SndTP WHEN 1 THEN N'افتتاحیه' ELSE OperKindName END AS OperKindName
					FROM  View_SPT
					WHERE FinancialYear = @FinancialYear
				) AS ND
        WHERE  SanadDate BETWEEN @FromSanadDate AND @ToSanadDate
        GROUP BY KolAccCode, PriceKind, KolAccName,NewSanadNo, SanadDate, OperKind, OperKindName
        UNION ALL
        SELECT KolAccCode, AccCode, '' AS SubDetailCode, '' AS SubDetailCode5, '' AS SubDetailCode6, 0 AS Debit, 0 AS Credit, SUM(Debit) + SUM(Credit) AS JozPrice, PriceKind, 
				AccName AS Description, NewSanadNo AS SanadNo, SanadDate, 0 AS SanadradId, NULL AS GSanadID, NULL AS GSanadradId, 2 AS Lvl, OperKind, OperKindName
        FROM   ( SELECT  RIGHT('000' + CAST(DENSE_RANK() OVER (ORDER BY SndTP, SanadDate, OperKind) AS NVARCHAR), 4) AS NewSanadNo, SanadradId, GSanadradId, GSanadID, SanadNo, 
						 SanadDate, SanadDesc, FinancialYear, KolAccCode, KolAccName, Debit, Credit, AccCode, AccName, PriceKind, SubDetailCode, SubDetailName, SubDetailCode5, 
						 SubDetailName5, SubDetailCode6, SubDetailName6, SndTP, OperKind, CASE SndTP WHEN 1 THEN N'افتتاحیه' ELSE OperKindName END AS OperKindName
					FROM  View_SPT
					WHERE FinancialYear = @FinancialYear
				) AS ND
        WHERE  SanadDate BETWEEN @FromSanadDate AND @ToSanadDate
        GROUP BY NewSanadNo, SanadDate, KolAccCode, AccCode, PriceKind, AccName, NewSanadNo, SanadDate, OperKind, OperKindName
        UNION ALL
        SELECT  KolAccCode, AccCode, ISNULL(SubDetailCode, '') AS SubDetailCode, ISNULL(SubDetailCode5, '') AS SubDetailCode5, ISNULL(SubDetailCode6, '') AS SubDetailCode6, 
                0 AS Debit, 0 AS Credit, 0 AS JozPrice, PriceKind, ISNULL(SubDetailName, '') + '/' + ISNULL(SubDetailName5, '') + '/' + ISNULL(SubDetailName6, '') AS [Description], 
				NewSanadNo AS SanadNo, SanadDate, SanadradId, NULL AS GSanadID, GSanadradId, 3 AS Lvl, OperKind, OperKindName
        FROM   ( SELECT  RIGHT('000' + CAST(DENSE_RANK() OVER (ORDER BY SndTP, SanadDate, OperKind) AS NVARCHAR), 4) AS NewSanadNo, SanadradId, GSanadradId, GSanadID, SanadNo, 
						 SanadDate, SanadDesc, FinancialYear, KolAccCode, KolAccName, Debit, Credit, AccCode, AccName, PriceKind, SubDetailCode, SubDetailName, SubDetailCode5, 
						 SubDetailName5, SubDetailCode6, SubDetailName6, SndTP, OperKind, CASE SndTP WHEN 1 THEN N'افتتاحیه' ELSE OperKindName END AS OperKindName
					FROM  View_SPT
					WHERE FinancialYear = @FinancialYear
				) AS ND
        WHERE ISNULL(SubDetailCode, '') > '' AND SanadDate BETWEEN @FromSanadDate AND @ToSanadDate
        UNION ALL
        SELECT  KolAccCode, AccCode, ISNULL(SubDetailCode, '') AS SubDetailCode, ISNULL(SubDetailCode5, '') AS SubDetailCode5, 
				ISNULL(SubDetailCode6, '') AS SubDetailCode6, 0 AS Debit, 0 AS Credit, Debit + Credit AS JozPrice, PriceKind, [Description], 
				NewSanadNo AS SanadNo, SanadDate, SanadradId, GSanadID, GSanadradId, 4 AS Lvl, OperKind, OperKindName
        FROM   ( SELECT  RIGHT('000' + CAST(DENSE_RANK() OVER (ORDER BY SndTP, SanadDate, OperKind) AS NVARCHAR), 4) AS NewSanadNo, SanadradId, GSanadradId, GSanadID, SanadNo, 
						 SanadDate, SanadDesc, FinancialYear, KolAccCode, KolAccName, Debit, Credit, AccCode, AccName, PriceKind, [Description], SubDetailCode, SubDetailName, 
						 SubDetailCode5, SubDetailName5, SubDetailCode6, SubDetailName6, SndTP, OperKind, CASE SndTP WHEN 1 THEN N'افتتاحیه' ELSE OperKindName END AS OperKindName
					FROM  View_SPT
					WHERE FinancialYear = @FinancialYear
				) AS ND 
        WHERE SanadDate BETWEEN @FromSanadDate AND @ToSanadDate) AS Sanads
	GROUP BY SanadNo, SanadDate, KolAccCode, AccCode, SubDetailCode, SubDetailCode5, SubDetailCode6, PriceKind, [Description], SanadradId, GSanadID, GSanadradId, Lvl, OperKind, OperKindName
	ORDER BY SanadNo, SanadDate, PriceKind, KolAccCode, AccCode, SubDetailCode6, SubDetailCode5, SubDetailCode, SanadradId, lvl
END";
            // The range is applied after ranking here, so a NewSanadNo matches the Moin print for
            // the same year but can differ from the Kol print.
            conn.Parameters.AddWithValue("@FromSanadDate", FromSanadDate);
            conn.Parameters.AddWithValue("@ToSanadDate", ToSanadDate);
            conn.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            var dataSet = DpaConnectionManager.ExecuteDataset(conn);
            DpaConnectionManager.CloseConnection(conn.Connection, sqlTran);
            return dataSet;
        }
    }
}
