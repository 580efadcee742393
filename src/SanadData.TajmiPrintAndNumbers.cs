/*
 * Reads and updates accounting sanads through ADO.NET commands. Four summary queries feed the
 * combined daily print for a chosen set of sanads. The other methods approve a sanad, list or
 * renumber a year's sanads, read a year's number and date range, look a sanad up by number, change
 * numbers, and search by line filters. Every method takes an optional connection, transaction and
 * database name, gets its command from DorsanexConnectionManager.ConfigureCommand, runs it, and
 * ends by passing the connection and transaction to CloseConnection. The print queries take their
 * ids as a comma-separated string that SanadIdParameters turns into bound parameters before the
 * SQL is assembled; these queries, like GetCriteria, leave out rows with Status 9.
 */
namespace CaldaNia
{
    using JalnovoAccModel;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    public partial class SanadData
    {
        /// <summary>
        /// Builds a four-level printout for the sanads in SanadIds by stacking four branches with
        /// UNION ALL and then grouping them again. Branch one gives Debit and Credit totals per Kol
        /// account, with empty account codes. Branch two gives a JozPrice per account as debit plus
        /// credit. Branch three gives each line that has a SubDetailCode, with its three sub-detail
        /// names joined by '/'. Branch four repeats every line with zero amounts and its own
        /// Description, SanadID and GSanadID.
        /// </summary>
        public static DataSet SelectForDailyTajmiiPrint(string SanadIds, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The returned placeholder list replaces the raw ids in the SQL and is reused in all
            // four WHERE clauses, so this call must come before the query text is built.
            SanadIds = SanadIdParameters(cmd, SanadIds);
            // Empty codes sort before filled ones, so within a PriceKind and KolAccCode the Kol
            // total (AccCode '') comes first, then each account row, then its lines. The outer
            // GROUP BY keeps SanadDate but not SanadNo, so Kol and account rows from different
            // sanads on the same date merge and their sums add. For example, two sanads dated the
            // same day that each debit Kol 11 with 100 give one Kol row with Debit 200. Branch
            // three and branch four rows for the same line stay apart because their SanadId and
            // GSanadID differ.
            string sqlCommand = "SELECT TOP 100 PERCENT ROW_NUMBER() Over (ORDER BY PriceKind, KolAccCode, AccCode, SubDetailCode6, SubDetailCode5, SubDetailCode, SanadradId, SanadId, SUM(JozPrice) DESC) AS RowNo\r\n ,KolAccCode, AccCode, SubDetailCode, SubDetailCode5, SubDetailCode6, SUM(Debit) AS Debit, SUM(Credit) AS Credit, SUM(JozPrice) AS JozPrice, PriceKind, Description, SanadDate, SanadId, SanadradId, GSanadId, GSanadradId\r\nFROM   (SELECT     KolAccCode, '' AS AccCode, '' AS SubDetailCode, '' AS SubDetailCode5, '' AS SubDetailCode6, SUM(Debit) AS Debit, SUM(Credit) AS Credit, 0 AS JozPrice, \r\n                PriceKind, KolAccName AS Description, 0 AS SanadID, SanadNo, SanadDate, 0 AS SanadradId, CreatorName, UpdaterName, ConfirmName, NULL AS GSanadID, NULL AS GSanadradId\r\n        FROM         dbo.View_SanadInfo\r\n        WHERE  GSanadId IN (" + SanadIds + ") AND View_SanadInfo.Status <> 9\r\n        GROUP BY KolAccCode, PriceKind, KolAccName, SanadNo, SanadDate, CreatorName, UpdaterName, ConfirmName\r\n        UNION ALL\r\n        SELECT     KolAccCode, AccCode, '' AS SubDetailCode, '' AS SubDetailCode5, '' AS SubDetailCode6, 0 AS Debit, 0 AS Credit, SUM(Debit) + SUM(Credit) AS JozPrice, \r\n                                PriceKind, AccName AS Description, 0 AS SanadID, SanadNo, SanadDate, 0 AS SanadradId, CreatorName, UpdaterName, ConfirmName, NULL AS GSanadID, NULL AS GSanadradId\r\n        FROM         dbo.View_SanadInfo\r\n        WHERE  GSanadId IN (" + SanadIds + ") AND View_SanadInfo.Status <> 9\r\n        GROUP BY KolAccCode, AccCode, PriceKind, AccName, SanadNo, SanadDate, CreatorName, UpdaterName, ConfirmName\r\n        UNION ALL\r\n        SELECT     KolAccCode, AccCode, ISNULL(SubDetailCode, '') AS SubDetailCode, ISNULL(SubDetailCode5, '') AS SubDetailCode5, ISNULL(SubDetailCode6, '') \r\n                                AS SubDetailCode6, 0 AS Debit, 0 AS Credit, Debit + Credit AS JozPrice, PriceKind, ISNULL(SubDetailName, '') + '/' + ISNULL(SubDetailName5, '') \r\n                                + '/' + ISNULL(SubDetailName6, '') AS Description, 0 AS SanadID, SanadNo, SanadDate, SanadradId, CreatorName, UpdaterName, ConfirmName, NULL AS GSanadID, GSanadradId\r\n        FROM         dbo.View_SanadInfo\r\n        WHERE     ISNULL(SubDetailCode, '') > '' AND GSanadId IN (" + SanadIds + ") AND View_SanadInfo.Status <> 9\r\n        UNION ALL\r\n        SELECT     KolAccCode, AccCode, ISNULL(SubDetailCode, '') AS SubDetailCode, ISNULL(SubDetailCode5, '') AS SubDetailCode5, ISNULL(SubDetailCode6, '') \r\n                                AS SubDetailCode6, 0 AS Debit, 0 AS Credit, 0 AS JozPrice, PriceKind, Description, \r\n                                SanadID, SanadNo, SanadDate, SanadradId, CreatorName, UpdaterName, ConfirmName, GSanadID, GSanadradId\r\n        FROM         dbo.View_SanadInfo \r\n        WHERE     GSanadId IN (" + SanadIds + ") AND View_SanadInfo.Status <> 9) AS Sanads\r\nGROUP BY KolAccCode, AccCode, SubDetailCode, SubDetailCode5, SubDetailCode6, PriceKind, Description, SanadId, SanadDate, SanadradId, GSanadID, GSanadradId\r\nORDER BY PriceKind, KolAccCode, AccCode, SubDetailCode6, SubDetailCode5, SubDetailCode, SanadradId, SanadId, JozPrice DESC";
            cmd.CommandText = sqlCommand;
            DataSet dst = DorsanexConnectionManager.ExecuteDataset(cmd);
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return dst;
        }

        /// <summary>
        /// Uses the same four-level layout plus a TmpK column set to 1 through 4 per branch; TmpK
        /// is in the outer GROUP BY, so rows from different branches never merge. The amounts move
        /// down a level: Kol rows still carry Debit and Credit totals, but account rows carry
        /// JozPrice 0. Sub-detail rows come from SELECT DISTINCT with JozPrice 0 and a NULL
        /// GSanadradId, so identical rows collapse.
        /// </summary>
        public static DataSet SelectForDailyTajmiiPrint2(string SanadIds, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            SanadIds = SanadIdParameters(cmd, SanadIds);
            // Branch four here is grouped by codes, description and ids, so repeated view rows for
            // the same line collapse into one row whose JozPrice is SUM(Debit) + SUM(Credit).
            string sqlCommand = "SELECT TOP 100 PERCENT ROW_NUMBER() Over (ORDER BY PriceKind, KolAccCode, AccCode, SubDetailCode6, SubDetailCode5, SubDetailCode, SanadradId, SanadId, SUM(JozPrice) DESC) AS RowNo, KolAccCode, AccCode, \r\n   SubDetailCode, SubDetailCode5, SubDetailCode6, SUM(Debit) AS Debit, SUM(Credit) AS Credit, SUM(JozPrice) AS JozPrice, PriceKind, Description, SanadDate, SanadId, SanadradId, GSanadId, GSanadradId, TmpK\r\nFROM   (SELECT     KolAccCode, '' AS AccCode, '' AS SubDetailCode, '' AS SubDetailCode5, '' AS SubDetailCode6, SUM(Debit) AS Debit, SUM(Credit) AS Credit, 0 AS JozPrice, \r\n                PriceKind, KolAccName AS Description, 0 AS SanadID, SanadNo, SanadDate, 0 AS SanadradId, CreatorName, UpdaterName, ConfirmName, NULL AS GSanadID, NULL AS GSanadradId, 1 AS TmpK\r\n        FROM         dbo.View_SanadInfo\r\n        WHERE  GSanadId IN (" + SanadIds + ") AND View_SanadInfo.Status <> 9\r\n        GROUP BY KolAccCode, PriceKind, KolAccName, SanadNo, SanadDate, CreatorName, UpdaterName, ConfirmName\r\n        UNION ALL\r\n        SELECT     KolAccCode, AccCode, '' AS SubDetailCode, '' AS SubDetailCode5, '' AS SubDetailCode6, 0 AS Debit, 0 AS Credit, 0 AS JozPrice, \r\n                                PriceKind, AccName AS Description, 0 AS SanadID, SanadNo, SanadDate, 0 AS SanadradId, CreatorName, UpdaterName, ConfirmName, NULL AS GSanadID, NULL AS GSanadradId, 2 AS TmpK\r\n        FROM         dbo.View_SanadInfo\r\n        WHERE  GSanadId IN (" + SanadIds + ") AND View_SanadInfo.Status <> 9\r\n        GROUP BY KolAccCode, AccCode, PriceKind, AccName, SanadNo, SanadDate, CreatorName, UpdaterName, ConfirmName\r\n        UNION ALL\r\n        SELECT DISTINCT KolAccCode, AccCode, ISNULL(SubDetailCode, '') AS SubDetailCode, ISNULL(SubDetailCode5, '') AS SubDetailCode5, ISNULL(SubDetailCode6, '') \r\n                                AS SubDetailCode6, 0 AS Debit, 0 AS Credit, 0 AS JozPrice, PriceKind, ISNULL(SubDetailName, '') + '/' + ISNULL(SubDetailName5, '') \r\n                                + '/' + ISNULL(SubDetailName6, '') AS Description, 0 AS SanadID, SanadNo, SanadDate, SanadradId, CreatorName, UpdaterName, ConfirmName, NULL AS GSanadID, NULL AS GSanadradId, 3 AS TmpK\r\n        FROM         dbo.View_SanadInfo\r\n        WHERE     ISNULL(SubDetailCode, '') > '' AND GSanadId IN (" + SanadIds + ") AND View_SanadInfo.Status <> 9\r\n        UNION ALL\r\n        SELECT     KolAccCode, AccCode, ISNULL(SubDetailCode, '') AS SubDetailCode, ISNULL(SubDetailCode5, '') AS SubDetailCode5, ISNULL(SubDetailCode6, '') \r\n                                AS SubDetailCode6, 0 AS Debit, 0 AS Credit, SUM(Debit) + SUM(Credit) AS JozPrice, PriceKind, Description, \r\n                                SanadID, SanadNo, SanadDate, SanadradId, CreatorName, UpdaterName, ConfirmName, GSanadID, GSanadradId, 4 AS TmpK\r\n        FROM         dbo.View_SanadInfo \r\n        WHERE     GSanadId IN (" + SanadIds + ") AND View_SanadInfo.Status <> 9\r\n        GROUP BY KolAccCode, AccCode, ISNULL(SubDetailCode, ''), ISNULL(SubDetailCode5, ''), ISNULL(SubDetailCode6, ''),\r\n            PriceKind, Description, SanadID, SanadNo, SanadDate, SanadradId, CreatorName, UpdaterName, ConfirmName, GSanadID, GSanadradId) AS Sanads\r\nGROUP BY KolAccCode, AccCode, SubDetailCode, SubDetailCode5, SubDetailCode6, PriceKind, Description, SanadId, SanadDate, SanadradId, GSanadID, GSanadradId, TmpK\r\nORDER BY PriceKind, KolAccCode, AccCode, SubDetailCode6, SubDetailCode5, SubDetailCode, SanadradId, SanadId, JozPrice DESC";
            cmd.CommandText = sqlCommand;
            DataSet dst = DorsanexConnectionManager.ExecuteDataset(cmd);
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return dst;
        }

        /// <summary>
        /// Builds a Kol-and-account summary whose columns are renamed to display aliases, so code
        /// that reads the DataSet must use those alias names. Kol totals cover all selected sanads.
        /// Account JozPrice rows are split in two: one branch covers sanads listed in
        /// tblGlobalValue as GFirstSanadID, GCloseTempSanadID or GCloseYearSanadID for the given
        /// year (matched on FinancialYear or AccYear), and the other covers the rest. There is no
        /// outer GROUP BY, so an account used in both kinds of sanad appears twice.
        /// </summary>
        public static DataSet SelectForDailyTajmiiPrint_Moin(string SanadIds, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            SanadIds = SanadIdParameters(cmd, SanadIds);
            // The IS NOT NULL filters in each subquery matter for the NOT IN branch: a single NULL
            // in the id set would make NOT IN unknown for every row and leave that branch empty.
            string sqlCommand = "SELECT ROW_NUMBER() Over (ORDER BY PriceKind, KolAccCode, AccCode, JozPrice DESC) AS ردیف,\r\n       KolAccCode AS کل, AccCode AS معین, Debit AS بدهکار, Credit AS بستانکار, JozPrice AS جزء, PriceKind AS نوع, [Description] AS شرح\r\nFROM   (SELECT KolAccCode, '' AS AccCode, SUM(Debit) AS Debit, SUM(Credit) AS Credit, 0 AS JozPrice, PriceKind, KolAccName AS [Description]\r\n        FROM   dbo.View_SanadInfo\r\n        WHERE  GSanadId IN (" + SanadIds + ") AND View_SanadInfo.Status <> 9\r\n        GROUP BY KolAccCode, PriceKind, KolAccName\r\n        UNION ALL\r\n\t\tSELECT KolAccCode, AccCode, 0 AS Debit, 0 AS Credit, SUM(Debit) + SUM(Credit) AS JozPrice, PriceKind, AccName AS [Description]\r\n        FROM   dbo.View_SanadInfo\r\n        WHERE  GSanadId IN (" + SanadIds + ") AND View_SanadInfo.Status <> 9\r\n\t\t\t\tAND GSanadId IN (SELECT GFirstSanadID FROM tblGlobalValue WHERE GFirstSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)\r\n\t\t\t\tUNION ALL\r\n\t\t\t\tSELECT GCloseTempSanadID FROM tblGlobalValue WHERE GCloseTempSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)\r\n\t\t\t\tUNION ALL\r\n\t\t\t\tSELECT GCloseYearSanadID FROM tblGlobalValue WHERE GCloseYearSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear))\r\n        GROUP BY KolAccCode, AccCode, PriceKind, AccName\r\n        UNION ALL\r\n        SELECT KolAccCode, AccCode, 0 AS Debit, 0 AS Credit, SUM(Debit) + SUM(Credit) AS JozPrice, PriceKind, AccName AS [Description]\r\n        FROM   dbo.View_SanadInfo \r\n        WHERE  GSanadId IN (" + SanadIds + ") AND View_SanadInfo.Status <> 9\r\n\t\t\t\tAND GSanadId NOT IN (SELECT GFirstSanadID FROM tblGlobalValue WHERE GFirstSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)\r\n\t\t\t\tUNION ALL\r\n\t\t\t\tSELECT GCloseTempSanadID FROM tblGlobalValue WHERE GCloseTempSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)\r\n\t\t\t\tUNION ALL\r\n\t\t\t\tSELECT GCloseYearSanadID FROM tblGlobalValue WHERE GCloseYearSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear))\r\n        GROUP BY KolAccCode, AccCode, PriceKind, AccName) AS Sanads\r\nORDER BY PriceKind, KolAccCode, AccCode, JozPrice DESC";
            cmd.CommandText = sqlCommand;
            // Named parameters make the order of adding irrelevant, but this name must match the
            // @FinancialYear used in all six subqueries.
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            DataSet dst = DorsanexConnectionManager.ExecuteDataset(cmd);
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return dst;
        }

        /// <summary>
        /// Builds a Kol-only summary. Both branches give Debit and Credit totals per KolAccCode and
        /// PriceKind, split by whether the sanad is one listed in tblGlobalValue for the year, so a
        /// Kol account can appear once on each side. JozPrice is always 0 here, so the JozPrice
        /// DESC sort key never separates rows.
        /// </summary>
        public static DataSet SelectForDailyTajmiiPrint_Kol(string SanadIds, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            SanadIds = SanadIdParameters(cmd, SanadIds);
            string sqlCommand = "SELECT TOP 100 PERCENT ROW_NUMBER() Over (ORDER BY PriceKind, KolAccCode, JozPrice DESC) AS ردیف, \r\n    KolAccCode AS کل, Debit AS بدهکار, Credit AS بستانکار, JozPrice AS جزء, PriceKind AS نوع, Description AS شرح\r\nFROM         (  SELECT  KolAccCode, SUM(Debit) AS Debit, SUM(Credit) AS Credit, 0 AS JozPrice, PriceKind, KolAccName AS Description\r\n\t\t\t\tFROM  dbo.View_SanadInfo\r\n\t\t\t\tWHERE  GSanadId IN (" + SanadIds + ") AND View_SanadInfo.Status <> 9\r\n\t\t\t\t\t\t\t\t\tAND GSanadId IN (SELECT GFirstSanadID FROM tblGlobalValue WHERE GFirstSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)\r\n\t\t\t\t\t\t\t\t\tUNION ALL\r\n\t\t\t\t\t\t\t\t\tSELECT GCloseTempSanadID FROM tblGlobalValue WHERE GCloseTempSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)\r\n\t\t\t\t\t\t\t\t\tUNION ALL\r\n\t\t\t\t\t\t\t\t\tSELECT GCloseYearSanadID FROM tblGlobalValue WHERE GCloseYearSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear))\r\n                GROUP BY KolAccCode, PriceKind, KolAccName\r\n\t\t\t\tUNION ALL\r\n\t\t\t\tSELECT     KolAccCode, SUM(Debit) AS Debit, SUM(Credit) AS Credit, 0 AS JozPrice, PriceKind, KolAccName AS Description\r\n                FROM  dbo.View_SanadInfo\r\n                WHERE  GSanadId IN (" + SanadIds + ") AND View_SanadInfo.Status <> 9\r\n\t\t\t\t\t\t\t\t\tAND GSanadId NOT IN (SELECT GFirstSanadID FROM tblGlobalValue WHERE GFirstSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)\r\n\t\t\t\t\t\t\t\t\tUNION ALL\r\n\t\t\t\t\t\t\t\t\tSELECT GCloseTempSanadID FROM tblGlobalValue WHERE GCloseTempSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)\r\n\t\t\t\t\t\t\t\t\tUNION ALL\r\n\t\t\t\t\t\t\t\t\tSELECT GCloseYearSanadID FROM tblGlobalValue WHERE GCloseYearSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear))\r\n                GROUP BY KolAccCode, PriceKind, KolAccName) AS Sanads\r\nORDER BY PriceKind, KolAccCode, JozPrice DESC";
            cmd.CommandText = sqlCommand;
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            DataSet dst = DorsanexConnectionManager.ExecuteDataset(cmd);
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return dst;
        }

        private static string SanadIdParameters(SqlCommand cmd, string SanadIds)
        {
            List<string> names = new List<string>();
            // Empty pieces are not dropped, so a trailing comma adds a parameter with an empty
            // value.
            foreach (string part in (SanadIds ?? string.Empty).Split(','))
            {
                string id = part.Trim();
                if (id.Length >= 2 && id[0] == '\'' && id[id.Length - 1] == '\'')
                    id = id.Substring(1, id.Length - 2);
                // Names come from the running count, so they are unique within one call; a second
                // call on the same command would start again at @SanadId0.
                string name = "@SanadId" + names.Count;
                cmd.Parameters.AddWithValue(name, id);
                names.Add(name);
            }
            return string.Join(", ", names);
        }

        /// <summary>
        /// Writes the approval fields Status, OkBy and OkDate from SanadM onto the tblSanad row
        /// with the matching SanadID. Other columns are untouched, and a SanadID with no row
        /// changes nothing without raising an error.
        /// </summary>
        public static void OkSanad(SanadModel SanadM, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "UPDATE tblSanad SET Status = @Status, OkBy = @OkBy, OkDate = @OkDate WHERE SanadID = @SanadID";
            cmd.Parameters.AddWithValue("@Status", SanadM.Status);
            cmd.Parameters.AddWithValue("@SanadID", SanadM.SanadID);
            cmd.Parameters.AddWithValue("@OkBy", SanadM.OkBy);
            cmd.Parameters.AddWithValue("@OkDate", SanadM.OkDate);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Returns the year's raw tblSanad rows as a DataSet with no ORDER BY, so row order is not
        /// fixed; the List variant below reads View_Sanad instead and sorts by date, then id.
        /// </summary>
        public static DataSet SelectbyFinancialYear(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * from tblSanad WHERE FinancialYear=@FinancialYear";
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            DataSet dst = DorsanexConnectionManager.ExecuteDataset(cmd);
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return dst;
        }

        public static List<SanadModel> SelectbyFinancialYearList(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM View_Sanad WHERE FinancialYear = @FinancialYear ORDER BY SanadDate, SanadID";
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // Each row is mapped with ConvertDataRowToObject while the reader is open, and the
            // reader is closed before CloseConnection.
            IDataReader dataReader = cmd.ExecuteReader();
            List<SanadModel> lstSanadM = new List<SanadModel>();
            while (dataReader.Read())
                lstSanadM.Add(ConvertDataRowToObject(dataReader));
            dataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstSanadM;
        }

        /// <summary>
        /// Renumbers every sanad of FinancialYear in SanadDate, then SanadId order, starting at
        /// FromSanadNo. Row n gets FromSanadNo - 1 + n, left-padded to six digits: with FromSanadNo
        /// "5" and three sanads, the numbers become 000005, 000006 and 000007. Rows are not
        /// filtered by Status. FromSanadNo must convert to bigint in SQL or the update fails. A
        /// result past 999999 keeps only its last six digits, so 1000000 becomes 000000.
        /// </summary>
        public static void ReSanadNo(string FromSanadNo, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The outer UPDATE has no year filter; the join on GSanadID limits it to rows that the
            // year's subquery returned, and each row receives its own computed number.
            cmd.CommandText = "UPDATE tblSanad SET SanadNo = NewSanadNo \r\nFROM tblSanad INNER JOIN (SELECT GSanadID, RIGHT('000000' + CAST(CAST(@FromSanadNo AS bigint) - 1 + ROW_NUMBER() OVER (ORDER BY SanadDate, SanadId) AS nvarchar(10)), 6) AS NewSanadNo\r\n\t\tFROM tblSanad \r\n\t\tWHERE FinancialYear = @FinancialYear) NSnd ON tblSanad.GSanadID = NSnd.GSanadID";
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@FromSanadNo", FromSanadNo);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Reads the smallest and largest SanadNo and SanadDate of the year, skipping Status 9
        /// sanads. An aggregate query always returns one row; when no sanad matches, every value is
        /// NULL and DBNull.ToString() leaves all four properties as empty strings. MaxNo and MinNo
        /// follow the column's own ordering; the six-digit zero-padded numbers from ReSanadNo sort
        /// the same as text and as numbers.
        /// </summary>
        public static SanadCriteria GetCriteria(int AccYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string q = "Select Max(SanadNo) AS MaxNo, Min(SanadNo) AS MinNo, ";
            q += " Min(SanadDate) AS MinDate, Max(SanadDate) AS MaxDate From tblSanad ";
            q += " WHERE FinancialYear = @FinancialYear AND tblSanad.Status <> 9";
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = q;
            // The AccYear argument is bound to @FinancialYear and compared with the FinancialYear
            // column.
            cmd.Parameters.AddWithValue("@FinancialYear", AccYear);
            IDataReader dataReader = cmd.ExecuteReader();
            SanadCriteria criteria = new SanadCriteria();
            if (dataReader.Read())
            {
                criteria.MaxDate = dataReader["MaxDate"].ToString();
                criteria.MinDate = dataReader["MinDate"].ToString();
                criteria.MaxNo = dataReader["MaxNo"].ToString();
                criteria.MinNo = dataReader["MinNo"].ToString();
            }
            dataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return criteria;
        }

        /// <summary>
        /// Returns the first View_Sanad row with this number in the year, or null when there is
        /// none. The number is matched as given, with no trimming. With no ORDER BY, when several
        /// sanads share a number, which one comes back is not fixed.
        /// </summary>
        public static SanadModel Exists(string sanadNo, int accYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SanadModel SanadM = null;
            string q = "SELECT TOP 1 * FROM View_Sanad Where SanadNo = @SanadNo And FinancialYear = @AccYear";
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = q;
            cmd.Parameters.AddWithValue("@AccYear", accYear);
            cmd.Parameters.AddWithValue("@SanadNo", sanadNo);
            IDataReader dataReader = cmd.ExecuteReader();
            if (dataReader.Read())
                SanadM = ConvertDataRowToObject(dataReader);
            dataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return SanadM;
        }

        /// <summary>
        /// Changes the number of every sanad in the year whose SanadNo equals fromSanadNo, so
        /// duplicates all change together. fromSanadNo is trimmed, and a null throws before any SQL
        /// runs; toSanadNo is stored as given. Nothing here checks whether toSanadNo is already in
        /// use; Exists returns the sanad that holds a given number.
        /// </summary>
        public static void UpdateSanadNo(string fromSanadNo, string toSanadNo, int accYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "UPDATE tblSanad SET SanadNo = @ToSanadNo WHERE SanadNo = @FromSanadNo AND FinancialYear = @AccYear";
            cmd.Parameters.AddWithValue("@AccYear", accYear);
            cmd.Parameters.AddWithValue("@FromSanadNo", fromSanadNo.Trim());
            cmd.Parameters.AddWithValue("@ToSanadNo", toSanadNo);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Matches and renumbers rows like the overload above, and also sets SanadDate on every
        /// matched row to the given string.
        /// </summary>
        public static void UpdateSanadNo(string fromSanadNo, string toSanadNo, int accYear, string SanadDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "UPDATE tblSanad SET SanadNo = @ToSanadNo, SanadDate = @SanadDate WHERE SanadNo = @FromSanadNo AND FinancialYear = @AccYear";
            cmd.Parameters.AddWithValue("@AccYear", accYear);
            cmd.Parameters.AddWithValue("@FromSanadNo", fromSanadNo.Trim());
            cmd.Parameters.AddWithValue("@ToSanadNo", toSanadNo);
            cmd.Parameters.AddWithValue("@SanadDate", SanadDate);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Finds whole sanads that have at least one line matching every filter, newest SanadID
        /// first. The subquery collects GSanadIDs of matching lines, and the outer query returns
        /// each sanad once however many of its lines match. Number, date and amount ranges use
        /// BETWEEN, so both ends are included. Code and description filters use LIKE '%value%': an
        /// empty value matches everything, including lines with no sub-detail, and a % or _ in the
        /// input acts as a wildcard.
        /// </summary>
        public static List<SanadModel> SearchByDataKoli(string AccCode,
             string SubDetailCode4, string SubDetailCode5, string SubDetailCode6,
            string FromSanadNo, string ToSanadNo, string FromDate, string ToDate,
            decimal FromPrice, decimal ToPrice, bool Debit, bool Credit, string Description, 
            Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Picks the amount column for the price range. Only Debit checked compares
            // tblSanadrad.Debit, only Credit checked compares Credit, and both or neither compares
            // Debit + Credit. For example, Debit true, Credit false and a range of 100 to 500
            // keeps lines whose debit lies in 100..500. Only these three fixed strings are spliced
            // into the SQL.
            string AmountCondition = "tblSanadrad.Debit + tblSanadrad.Credit";
            if (Debit && !Credit)
                AmountCondition = "tblSanadrad.Debit";
            else if (!Debit && Credit)
                AmountCondition = "tblSanadrad.Credit";

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The query joins the #Sdtl temporary table three times, once per sub-detail slot, so
            // #Sdtl must exist when this batch runs; the SdtlCond text prepended here is the only
            // other SQL in the batch.
            cmd.CommandText = DORSANEX.CommonLibrary.AHelper.SdtlCond + @"SELECT DISTINCT * FROM  View_Sanad 
WHERE GSanadID IN 
    (SELECT View_Sanad.GSanadID 
     FROM View_Sanad INNER JOIN tblSanadrad ON View_Sanad.GSanadID = tblSanadrad.GSanadID INNER JOIN
          tblCoding ON tblSanadrad.GAccID = tblCoding.GAccID LEFT OUTER JOIN
          #Sdtl AS Tafzil4 ON tblSanadrad.GSubDetailID = Tafzil4.GSubDetailID LEFT OUTER JOIN
          #Sdtl AS Tafzil5 ON tblSanadrad.GSubDetailID5 = Tafzil5.GSubDetailID LEFT OUTER JOIN
          #Sdtl AS Tafzil6 ON tblSanadrad.GSubDetailID6 = Tafzil6.GSubDetailID 
	WHERE View_Sanad.SanadNo BETWEEN @FromSanadNo AND @ToSanadNo 
	  AND View_Sanad.SanadDate BETWEEN @FromSanadDate AND @ToSanadDate
	  AND " + AmountCondition + @" BETWEEN @FromPrice AND @ToPrice
	  AND ISNULL(tblCoding.AccCode, '') LIKE '%' + @AccCode + '%'
	  AND ISNULL(Tafzil4.SubDetailCode, '') LIKE '%' + @SubDetailCode4 + '%'
	  AND ISNULL(Tafzil5.SubDetailCode, '') LIKE '%' + @SubDetailCode5 + '%'
	  AND ISNULL(Tafzil6.SubDetailCode, '') LIKE '%' + @SubDetailCode6 + '%'
	  AND ISNULL(tblSanadrad.[Description], '') LIKE '%' + @Desc + '%')
ORDER BY SanadID DESC";
            // @GuCode is not referenced in the SELECT text below; any use of it is in the
            // prepended SdtlCond part.
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            cmd.Parameters.AddWithValue("@AccCode", AccCode);
            cmd.Parameters.AddWithValue("@SubDetailCode4", SubDetailCode4);
            cmd.Parameters.AddWithValue("@SubDetailCode5", SubDetailCode5);
            cmd.Parameters.AddWithValue("@SubDetailCode6", SubDetailCode6);
            cmd.Parameters.AddWithValue("@FromSanadDate", FromDate);
            cmd.Parameters.AddWithValue("@ToSanadDate", ToDate);
            cmd.Parameters.AddWithValue("@FromSanadNo", FromSanadNo);
            cmd.Parameters.AddWithValue("@ToSanadNo", ToSanadNo);
            cmd.Parameters.AddWithValue("@FromPrice", FromPrice);
            cmd.Parameters.AddWithValue("@ToPrice", ToPrice);
            cmd.Parameters.AddWithValue("@Desc", Description);
            IDataReader dataReader = cmd.ExecuteReader();
            List<SanadModel> lstSanadM = new List<SanadModel>();
            while (dataReader.Read())
            {
                SanadModel SanadM = ConvertDataRowToObject(dataReader);
                lstSanadM.Add(SanadM);
            }
            dataReader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstSanadM;
        }
    }
}
