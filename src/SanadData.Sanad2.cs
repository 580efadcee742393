/*
 * Reads and maintains tblSanad2 and its link table TblSanadrad2 beside tblSanad, and builds
 * datasets for document printing and the Tajmi daily reports. Every method except
 * SelectVersionInfo follows one pattern: get a command from
 * DorsanexConnectionManager.ConfigureCommand with the optional connection, transaction and
 * database name, set SQL and parameters, execute, then pass the connection and transaction to
 * CloseConnection. SaveAllSanadInTajmi copies tblSanad headers into tblSanad2 and links each one
 * to itself in TblSanadrad2, and the SelectActualSanadBySanad2 overloads read documents back
 * through those links. The delete methods remove TblSanadrad2 rows before their TblSanad2 headers.
 * The three daily print methods share a nested query that renumbers documents with DENSE_RANK and
 * stacks rows tagged with a lvl number.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using JalnovoAccModel;
using DORSANEX.DB;

namespace CaldaNia
{
    public partial class SanadData
    {
        #region tblSanad2

        /// <summary>
        /// Checks tblSanad2 only, not tblSanad, for a row with the same FinancialYear and SanadNo;
        /// SELECT TOP 1 1 makes ExecuteScalar return 1 on a match and null on none, and the string
        /// comparison with "1" turns that into the bool.
        /// </summary>
        public static bool IsDuplicate(int FinancialYear, string SanadNo, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            var Result = false;
            var Query = "SELECT TOP 1 1 FROM tblSanad2 WHERE FinancialYear = @FinancialYear AND SanadNo = @SanadNo";
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = Query;
            sqlCmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlCmd.Parameters.AddWithValue("@SanadNo", SanadNo);
            var Obj = sqlCmd.ExecuteScalar();
            // Obj is already read into memory, so handing the connection back before testing it
            // does not affect the result.
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            if (Obj != null && Obj.ToString() == "1")
                Result = true;
            return Result;
        }

        /// <summary>
        /// این متد که برای بررسی صحت تغییرات جمع کل سال در هنگام تغییر تداریکات میباشد برای بررسی وضعیت فعلی سند است
        /// </summary>
        public static List<SanadModel> SelectActualSanadBySanad2(Guid GSanadID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
           string DatabaseName = "")
        {
            // The inner select maps a tblSanad2 GSanadID to the GSerialID values linked to it, and
            // the outer select returns those documents from View_Sanad, excluding status 9; e.g.
            // an id X linked to serials A and B yields the rows for A and B, and a header copied
            // by SaveAllSanadInTajmi yields only its own tblSanad document.
            const string query = @"SELECT * From View_Sanad 
WHERE GSanadID IN (SELECT GSerialID FROM TblSanadrad2 WHERE GSanadID = @GSanadID) AND (View_Sanad.Status <> 9)";

            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = query;
            sqlCmd.Parameters.AddWithValue("@GSanadID", GSanadID);

            var sanadList = new List<SanadModel>();
            System.Data.IDataReader reader = sqlCmd.ExecuteReader();
            while (reader.Read())
            {
                // ConvertDataRowToObject is defined elsewhere in this partial class and maps the
                // current reader row to a SanadModel.
                sanadList.Add(ConvertDataRowToObject(reader));
            }
            // The reader is closed before CloseConnection; an open SqlDataReader keeps other
            // commands on the same connection from running unless multiple active result sets are
            // enabled.
            reader.Close();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return sanadList;
        }

        public static void DeleteSanad2(SanadModel Sanad, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            // Both statements run as one batch: link rows go first, then the header with the same
            // GSanadID; link rows that reference this id only as GSerialID are not matched.
            const string query = @"DELETE FROM TblSanadrad2 WHERE GSanadID = @GSanadID
            DELETE FROM TblSanad2 WHERE GSanadID = @GSanadID";
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = query;
            sqlCmd.Parameters.AddWithValue("@GSanadID", Sanad.GSanadID);
            sqlCmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }

        public static System.Data.DataSet SelectForPrintClassic(int FinancialYear, string SanadNo1, string SanadNo2,
           Byte Operkind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Reads tblSanad, not tblSanad2, and joins creator, last editor and approver names
            // from TUA_User; the LEFT joins keep a document whose user id has no match, with a
            // null name. Passing OperKind 0 turns off the OperKind filter through "@OperKind = 0",
            // and the status CASE labels 0 and 1 and gives every other value the third label.
            sqlCmd.CommandText = @"SELECT dbo.tblSanad.SanadNo AS شماره, dbo.tblSanad.SanadDate AS تاریخ, dbo.tblSanad.SanadDesc AS شرح, dbo.tblSanad.CreatedDate AS [تاریخ ایجاد], dbo.tblSanad.LastUpdatedDate AS [تاریخ آخرین ویرایش], 
    dbo.tblSanad.OkDate AS [تاریخ تائید], dbo.tblSanad.FinancialYear AS سال, dbo.tblSanad.ZamimeCount AS ضمیمه, dbo.tblSanad.GSanadID, dbo.TUA_User.uName AS [ایجاد کننده], TUA_User_1.uName AS [آخرین تغییر دهنده], 
    TUA_User_2.uName AS [تائید کننده], CASE dbo.tblSanad.Status WHEN 0 THEN N'موقت' WHEN 1 THEN N'تائید شده' ELSE N'تصویب شده' END AS وضعیت, dbo.tblSanad.SanadID AS [مسلسل قدیم], dbo.tblSanad.SanadMosalsal AS مسلسل, 
    dbo.tblSanad.SanadNote1 AS [یادداشت 1], dbo.tblSanad.SanadNote2 AS [یادداشت 2], dbo.tblSanad.SanadNote3 AS [یادداشت 3], dbo.tblSanad.SanadTime AS [ساعت ثبت]
FROM   dbo.tblSanad LEFT OUTER JOIN
    dbo.TUA_User ON dbo.tblSanad.CreatedBy = dbo.TUA_User.GuCode LEFT OUTER JOIN
    dbo.TUA_User AS TUA_User_1 ON TUA_User_1.GuCode = dbo.tblSanad.LastUpdatedBy LEFT OUTER JOIN
    dbo.TUA_User AS TUA_User_2 ON dbo.tblSanad.OkBy = TUA_User_2.GuCode
WHERE (dbo.tblSanad.SanadNo BETWEEN @FromNo AND @ToNo) AND (dbo.tblSanad.FinancialYear = @FinancialYear) AND (OperKind = @OperKind OR @OperKind = 0)";
            sqlCmd.Parameters.AddWithValue("@FromNo", SanadNo1);
            sqlCmd.Parameters.AddWithValue("@ToNo", SanadNo2);
            sqlCmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlCmd.Parameters.AddWithValue("@Operkind", Operkind);
            var ds = DorsanexConnectionManager.ExecuteDataset(sqlCmd);
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return ds;
        }

        public static void SaveAllSanadInTajmi(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Copies to tblSanad2 each tblSanad header of the year whose status is not 9, that is
            // not yet a GSerialID in TblSanadrad2 and not already in tblSanad2. This insert must
            // run before the link insert below: once the links exist, the NOT IN TblSanadrad2
            // filter would exclude every new document and no header would be copied.
            const string insertsanadquery = @"INSERT INTO tblSanad2
(
	GSanadID,
	SanadNo,
	SanadDate,
	SanadDesc,
	CreatedDate,
	LastUpdatedDate,
	FinancialYear,
	GCompanyID,
	CreatedBy,
	LastUpdatedBy
)
SELECT GSanadID,
	SanadNo,
	SanadDate,
	SanadDesc,
	CreatedDate,
	LastUpdatedDate,
	FinancialYear,
	GCompanyID,
	CreatedBy,
	LastUpdatedBy
FROM tblSanad
WHERE GSanadID NOT IN (SELECT GSerialID FROM TblSanadrad2)
    AND GSanadID NOT IN (SELECT GSanadID FROM tblSanad2)
	AND FinancialYear = @FinancialYear
    AND Status <> 9";

            var sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCmd.CommandText = insertsanadquery;
            sqlCmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);


            sqlCmd.ExecuteNonQuery();

            // The same command is reused, so its parameters are cleared; adding @FinancialYear a
            // second time to the same collection would give a duplicate name.
            sqlCmd.Parameters.Clear();

            // Links each copied document to itself, GSanadID and GSerialId both taken from
            // tblSanad. This filter checks only TblSanadrad2, so a document that already has a
            // tblSanad2 header but no link row also gets linked; on a second call both inserts
            // find nothing left to add.
            const string insertsanadradquery = @"INSERT INTO tblSanadrad2
(
	GSanadID,
	GCompanyID,
	GSerialId
)
SELECT GSanadID,
	GCompanyID,
	GSanadID AS GSerialId
FROM tblSanad
WHERE GSanadID NOT IN (SELECT GSerialID FROM TblSanadrad2)
	AND FinancialYear = @FinancialYear
    AND Status <> 9";

            sqlCmd.CommandText = insertsanadradquery;
            sqlCmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);


            sqlCmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }

        /// <summary>
        /// این متد که برای بررسی صحت تغییرات جمع کل سال در هنگام تغییر تداریکات میباشد برای بررسی وضعیت فعلی سند است
        /// </summary>
        public static List<SanadModel> SelectActualSanadBySanad2(SanadModel mdl, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
          string DatabaseName = "")
        {
            // Returns View_Sanad documents on mdl's SanadDate with status other than 9, excluding
            // any document that is a GSerialId of a different group with more than one link row.
            // Example: if group G2 (not mdl's id) links A and B, and mdl's group links C, then A
            // and B are dropped while C and any unlinked document of that date are returned.
            // Single-link groups, such as the self-links from SaveAllSanadInTajmi, never exclude
            // anything.
            const string query = @"SELECT * FROM View_Sanad WHERE SanadDate = @SanadDate AND View_Sanad.Status <> 9 AND
GSanadID NOT IN (SELECT GSerialId FROM tblSanadrad2 WHERE GSanadID IN
						(SELECT [GSanadID] FROM [tblSanadrad2] WHERE GSanadID <> @GSanadID GROUP BY [GSanadID] HAVING COUNT(*) > 1))";

            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = query;
            sqlCmd.Parameters.AddWithValue("@SanadDate", mdl.SanadDate);
            sqlCmd.Parameters.AddWithValue("@GSanadID", mdl.GSanadID);

            var sanadList = new List<SanadModel>();
            System.Data.IDataReader reader = sqlCmd.ExecuteReader();
            while (reader.Read())
            {
                // Rows are mapped the same way as in the Guid overload above.
                sanadList.Add(ConvertDataRowToObject(reader));
            }
            reader.Close();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return sanadList;
        }


        public static void DeleteSanadrad2(SanadModel Sanad, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
              string DatabaseName = "")
        {
            // Removes only the link rows of the group; unlike DeleteSanad2, the tblSanad2 header
            // stays.
            const string query = @"DELETE FROM TblSanadrad2 WHERE GSanadID = @GSanadID";
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = query;
            sqlCmd.Parameters.AddWithValue("@GSanadID", Sanad.GSanadID);
            sqlCmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }

        public static void DeleteSanad2ByID(string GSanadIDs, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
              string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            var parameterNames = new List<string>();
            // GSanadIDs is a comma-separated list; a null list is treated as empty, and each item
            // has spaces and single quotes stripped, so both "a,b" and "'a', 'b'" are accepted.
            foreach (var item in (GSanadIDs ?? string.Empty).Split(','))
            {
                Guid id;
                // Trimming spaces, then quotes, then spaces again also handles spaces inside the
                // quotes, such as "' id '"; items that do not parse as a Guid are skipped without
                // error.
                if (!Guid.TryParse(item.Trim().Trim('\'').Trim(), out id))
                    continue;
                // The name uses Count before Add, so the numbering starts at 0 and stays
                // contiguous when items are skipped: "x, junk, y" with x and y valid gives
                // @GSanadID0 and @GSanadID1. Only these parameter names enter the SQL text, never
                // the input values.
                var parameterName = "@GSanadID" + parameterNames.Count;
                sqlCmd.Parameters.AddWithValue(parameterName, id);
                parameterNames.Add(parameterName);
            }
            // With no valid id the list becomes NULL; "IN (NULL)" matches no row, so the batch
            // runs and deletes nothing, whereas an empty "IN ()" would not parse.
            var inList = parameterNames.Count > 0 ? string.Join(", ", parameterNames) : "NULL";
            var query = @"DELETE FROM TblSanadrad2 WHERE GSanadID IN (" + inList + @")
            DELETE FROM TblSanad2 WHERE GSanadID IN (" + inList + ")";
            sqlCmd.CommandText = query;
            sqlCmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }

        public static void ReSanad2No(Guid GSanadID, string sanadNo, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Changes the number on the tblSanad2 header only; tblSanad and the link rows keep
            // their values.
            sqlCmd.CommandText = @"UPDATE tblSanad2 SET SanadNo = @SanadNo where   (GSanadID = @GSanadID)";

            sqlCmd.Parameters.AddWithValue("@GSanadID", GSanadID);
            sqlCmd.Parameters.AddWithValue("@SanadNo", sanadNo);

            sqlCmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }

        public static bool IsOk(Guid GClosesanadID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
           string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Reads Status from tblSanad, not tblSanad2. The result is true only for status 2; a
            // missing row gives null and a DBNull status gives an empty string, and both return
            // false.
            sqlCmd.CommandText = @"SELECT STATUS FROM tblSanad Where GSanadID = @GSanadID";
            sqlCmd.Parameters.AddWithValue("@GSanadID", GClosesanadID);

            object obj = sqlCmd.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            if (obj != null && obj.ToString() == "2")
            {
                return true;
            }
            else
                return false;
        }

        public static int SelectVersionInfo(string SqlConnectionString)
        {
            // Unlike the other methods, this one opens its own connection from the given
            // connection string instead of calling ConfigureCommand.
            SqlConnection cnn = new SqlConnection(SqlConnectionString);
            SqlCommand sqlCmd = cnn.CreateCommand();
            sqlCmd.CommandText = "SELECT TOP 1 VersionId FROM [VersionConfig]";
            cnn.Open();
            object obj = sqlCmd.ExecuteScalar();
            if (obj != null)
                return int.Parse("0" + obj.ToString());
            return 0;
        }

        public static System.Data.DataSet SelectForPrint21(int FinancialYear, string SanadNo1, string SanadNo2,
          byte OperKind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Set the PROC name for invoke
            sqlCmd.CommandText = "[dbo].[usp_PrintSanadNew21]";
            // With StoredProcedure the parameters are bound by name to the procedure's parameters;
            // the range bounds go in as @SanadId1 and @SanadId2 although they are document
            // numbers.
            sqlCmd.CommandType = System.Data.CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@SanadId1", SanadNo1);
            sqlCmd.Parameters.AddWithValue("@SanadId2", SanadNo2);
            sqlCmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlCmd.Parameters.AddWithValue("@OperKind", OperKind);

            var ds = DorsanexConnectionManager.ExecuteDataset(sqlCmd);

            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return ds;
        }

        /// <summary>
        /// این متد که برای فراخوانی گزارش برای گزارشات تجمیعی در 
        /// سطح کل میباشد
        /// </summary>
        public static System.Data.DataSet SelectForDailyTajmiiPrint_Kol(string FromSanadDate, string ToSanadDate,
    int FinancialYear, bool Edgham, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Chooses the DENSE_RANK ordering for the new document numbers: without Edgham the
            // rank orders by SndTP then SanadDate, so each SndTP and date pair gets its own
            // number; with Edgham only the date counts. Example: one date with SndTP 1 and 2 gets
            // two numbers, or one number when Edgham is true. The two other daily print methods
            // make the same choice.
            string AndFieldName = "SndTP,";
            if (Edgham)
                AndFieldName = "";

            var sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The inner ND query ranks all View_SPT rows of the financial year before the date
            // filter is applied, so numbers continue across the year and do not restart at
            // FromSanadDate; a range starting on the year's third ranked group begins at 003.
            // RIGHT('000' + n, 3) pads to three digits: rank 7 gives "007", and rank 1234 gives
            // "234". Each output row sums Debit and Credit per Kol account, PriceKind and new
            // number, and ROW_NUMBER supplies the row column in the final order.
            sqlCmd.CommandText = @"SELECT TOP 100 PERCENT ROW_NUMBER() Over (ORDER BY SanadNo, SanadDate, PriceKind, KolAccCode, SanadradId, lvl) AS ردیف, SanadNo AS [شماره سند], SanadDate AS [تاریخ],
       KolAccCode AS کل, Debit AS بدهکار, Credit AS بستانکار, JozPrice AS جزء, PriceKind AS نوع, [Description] AS شرح, lvl
FROM   (SELECT  KolAccCode, '' AS AccCode, '' AS SubDetailCode, '' AS SubDetailCode5, '' AS SubDetailCode6, SUM(Debit) AS Debit, SUM(Credit) AS Credit, 0 AS JozPrice, 
                PriceKind, KolAccName AS [Description], NewSanadNo AS SanadNo, SanadDate, 0 AS SanadradId, NULL AS GSanadID, NULL AS GSanadradId, 1 AS Lvl
        FROM   ( SELECT  RIGHT('000' + CAST(DENSE_RANK() OVER (ORDER BY " + AndFieldName + @" SanadDate) AS NVARCHAR), 3) AS NewSanadNo, SanadradId, GSanadradId, GSanadID, SanadNo, 
						 SanadDate, SanadDesc, FinancialYear, KolAccCode, KolAccName, Debit, Credit, AccCode, AccName, PriceKind, 
							SubDetailCode, SubDetailName, SubDetailCode5, SubDetailName5, SubDetailCode6, SubDetailName6, SndTP
					FROM  View_SPT
					WHERE FinancialYear = @FinancialYear
				) AS ND
        WHERE  SanadDate BETWEEN @FromSanadDate AND @ToSanadDate
        GROUP BY KolAccCode, PriceKind, KolAccName, NewSanadNo, SanadDate
    ) AS Sanads
ORDER BY SanadNo, SanadDate, PriceKind, SanadradId, lvl";

            sqlCmd.Parameters.AddWithValue("@FromSanadDate", FromSanadDate);
            sqlCmd.Parameters.AddWithValue("@ToSanadDate", ToSanadDate);
            sqlCmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            var ds = DorsanexConnectionManager.ExecuteDataset(sqlCmd);

            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return ds;
        }

        /// <summary>
        /// این متد که برای فراخوانی گزارش برای گزارشات تجمیعی در 
        /// سطح معین میباشد
        /// </summary>
        public static System.Data.DataSet SelectForDailyTajmiiPrint_Moin(string FromSanadDate, string ToSanadDate,
            int FinancialYear, bool Edgham, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string AndFieldName = "SndTP,";
            if (Edgham)
                AndFieldName = "";
            var sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Adds lvl 2 rows per AccCode that carry SUM(Debit) + SUM(Credit) in JozPrice and zero
            // in Debit and Credit, so the debit and credit totals appear only on the lvl 1 Kol
            // rows. Because a lvl 1 row has AccCode '' and '' sorts before any non-empty code,
            // each Kol total prints above its AccCode rows within the same number, date and
            // PriceKind.
            sqlCmd.CommandText = @"SELECT TOP 100 PERCENT ROW_NUMBER() Over (ORDER BY SanadNo, SanadDate, PriceKind, KolAccCode, AccCode, SubDetailCode6, SubDetailCode5, SubDetailCode, SanadradId, lvl) AS ردیف, SanadNo AS [شماره سند], SanadDate AS [تاریخ],
       KolAccCode AS کل, AccCode AS معین, Debit AS بدهکار, Credit AS بستانکار, JozPrice AS جزء, PriceKind AS نوع, [Description] AS شرح, lvl
FROM   (SELECT  KolAccCode, '' AS AccCode, '' AS SubDetailCode, '' AS SubDetailCode5, '' AS SubDetailCode6, SUM(Debit) AS Debit, SUM(Credit) AS Credit, 0 AS JozPrice, 
                PriceKind, KolAccName AS [Description], NewSanadNo AS SanadNo, SanadDate, 0 AS SanadradId, NULL AS GSanadID, NULL AS GSanadradId, 1 AS Lvl
        FROM   ( SELECT  RIGHT('000' + CAST(DENSE_RANK() OVER (ORDER BY " + AndFieldName + @" SanadDate) AS NVARCHAR), 3) AS NewSanadNo, SanadradId, GSanadradId, GSanadID, SanadNo, 
						 SanadDate, SanadDesc, FinancialYear, KolAccCode, KolAccName, Debit, Credit, AccCode, AccName, PriceKind, 
							SubDetailCode, SubDetailName, SubDetailCode5, SubDetailName5, SubDetailCode6, SubDetailName6, SndTP
					FROM  View_SPT
					WHERE FinancialYear = @FinancialYear
				) AS ND
        WHERE  SanadDate BETWEEN @FromSanadDate AND @ToSanadDate
        GROUP BY KolAccCode, PriceKind, KolAccName,NewSanadNo, SanadDate
        UNION ALL
        SELECT KolAccCode, AccCode, '' AS SubDetailCode, '' AS SubDetailCode5, '' AS SubDetailCode6, 0 AS Debit, 0 AS Credit, SUM(Debit) + SUM(Credit) AS JozPrice, 
                                PriceKind, AccName AS Description, NewSanadNo AS SanadNo, SanadDate, 0 AS SanadradId, NULL AS GSanadID, NULL AS GSanadradId, 2 AS Lvl
        FROM   ( SELECT  RIGHT('000' + CAST(DENSE_RANK() OVER (ORDER BY " + AndFieldName + @" SanadDate) AS NVARCHAR), 3) AS NewSanadNo, SanadradId, GSanadradId, GSanadID, SanadNo, 
						 SanadDate, SanadDesc, FinancialYear, KolAccCode, KolAccName, Debit, Credit, AccCode, AccName, PriceKind, 
							SubDetailCode, SubDetailName, SubDetailCode5, SubDetailName5, SubDetailCode6, SubDetailName6, SndTP
					FROM  View_SPT
					WHERE FinancialYear = @FinancialYear
				) AS ND
        WHERE  SanadDate BETWEEN @FromSanadDate AND @ToSanadDate
        GROUP BY NewSanadNo, SanadDate, KolAccCode, AccCode, PriceKind, AccName, NewSanadNo, SanadDate
    ) AS Sanads
ORDER BY SanadNo, SanadDate, PriceKind, KolAccCode, AccCode, SubDetailCode6, SubDetailCode5, SubDetailCode, SanadradId, lvl";

            sqlCmd.Parameters.AddWithValue("@FromSanadDate", FromSanadDate);
            sqlCmd.Parameters.AddWithValue("@ToSanadDate", ToSanadDate);
            sqlCmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            var ds = DorsanexConnectionManager.ExecuteDataset(sqlCmd);

            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return ds;
        }
        public static System.Data.DataSet SelectForDailyTajmiiPrint(string FromSanadDate, string ToSanadDate,
            int FinancialYear, bool Edgham, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string AndFieldName = "SndTP,";
            if (Edgham)
                AndFieldName = "";
            var sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Stacks four levels with English column names: lvl 1 Kol totals, lvl 2 AccCode totals
            // in JozPrice, lvl 3 one row per line that has a SubDetailCode, with zero amounts and
            // the three SubDetail names joined by "/", and lvl 4 every line with its own Debit +
            // Credit as JozPrice, Description and GSanadID. Here RIGHT(..., 4) keeps four digits:
            // rank 7 gives "0007" and rank 12 gives "0012". The outer GROUP BY covers every
            // non-amount column, so rows identical in those columns are summed into one.
            sqlCmd.CommandText = @"SELECT TOP 100 PERCENT ROW_NUMBER() Over (ORDER BY SanadNo, SanadDate, PriceKind, KolAccCode, AccCode, SubDetailCode6, SubDetailCode5, SubDetailCode, SanadradId, lvl) AS RowNo, SanadNo, SanadDate
 ,KolAccCode, AccCode, SubDetailCode, SubDetailCode5, SubDetailCode6, SUM(Debit) AS Debit, SUM(Credit) AS Credit, SUM(JozPrice) AS JozPrice, PriceKind, Description, GSanadId, GSanadradId, lvl
FROM   (SELECT  KolAccCode, '' AS AccCode, '' AS SubDetailCode, '' AS SubDetailCode5, '' AS SubDetailCode6, SUM(Debit) AS Debit, SUM(Credit) AS Credit, 0 AS JozPrice, 
                PriceKind, KolAccName AS [Description], NewSanadNo AS SanadNo, SanadDate, 0 AS SanadradId, NULL AS GSanadID, NULL AS GSanadradId, 1 AS Lvl
        FROM   ( SELECT  RIGHT('000' + CAST(DENSE_RANK() OVER (ORDER BY " + AndFieldName + @" SanadDate) AS NVARCHAR), 4) AS NewSanadNo, SanadradId, GSanadradId, GSanadID, SanadNo, 
						 SanadDate, SanadDesc, FinancialYear, KolAccCode, KolAccName, Debit, Credit, AccCode, AccName, PriceKind, 
							SubDetailCode, SubDetailName, SubDetailCode5, SubDetailName5, SubDetailCode6, SubDetailName6, SndTP
					FROM  View_SPT
					WHERE FinancialYear = @FinancialYear
				) AS ND
        WHERE  SanadDate BETWEEN @FromSanadDate AND @ToSanadDate
        GROUP BY KolAccCode, PriceKind, KolAccName,NewSanadNo, SanadDate
        UNION ALL
        SELECT KolAccCode, AccCode, '' AS SubDetailCode, '' AS SubDetailCode5, '' AS SubDetailCode6, 0 AS Debit, 0 AS Credit, SUM(Debit) + SUM(Credit) AS JozPrice, 
                                PriceKind, AccName AS Description, NewSanadNo AS SanadNo, SanadDate, 0 AS SanadradId, NULL AS GSanadID, NULL AS GSanadradId, 2 AS Lvl
        FROM   ( SELECT  RIGHT('000' + CAST(DENSE_RANK() OVER (ORDER BY " + AndFieldName + @" SanadDate) AS NVARCHAR), 4) AS NewSanadNo, SanadradId, GSanadradId, GSanadID, SanadNo, 
						 SanadDate, SanadDesc, FinancialYear, KolAccCode, KolAccName, Debit, Credit, AccCode, AccName, PriceKind, 
							SubDetailCode, SubDetailName, SubDetailCode5, SubDetailName5, SubDetailCode6, SubDetailName6, SndTP
					FROM  View_SPT
					WHERE FinancialYear = @FinancialYear
				) AS ND
        WHERE  SanadDate BETWEEN @FromSanadDate AND @ToSanadDate
        GROUP BY NewSanadNo, SanadDate, KolAccCode, AccCode, PriceKind, AccName, NewSanadNo, SanadDate
        UNION ALL
        SELECT  KolAccCode, AccCode, ISNULL(SubDetailCode, '') AS SubDetailCode, ISNULL(SubDetailCode5, '') AS SubDetailCode5, ISNULL(SubDetailCode6, '') 
                                AS SubDetailCode6, 0 AS Debit, 0 AS Credit, 0 AS JozPrice, PriceKind, ISNULL(SubDetailName, '') + '/' + ISNULL(SubDetailName5, '') 
                                + '/' + ISNULL(SubDetailName6, '') AS [Description], NewSanadNo AS SanadNo, SanadDate, SanadradId, NULL AS GSanadID, GSanadradId, 3 AS Lvl
        FROM   ( SELECT  RIGHT('000' + CAST(DENSE_RANK() OVER (ORDER BY " + AndFieldName + @" SanadDate) AS NVARCHAR), 4) AS NewSanadNo, SanadradId, GSanadradId, GSanadID, SanadNo, 
						 SanadDate, SanadDesc, FinancialYear, KolAccCode, KolAccName, Debit, Credit, AccCode, AccName, PriceKind, 
							SubDetailCode, SubDetailName, SubDetailCode5, SubDetailName5, SubDetailCode6, SubDetailName6, SndTP
					FROM  View_SPT
					WHERE FinancialYear = @FinancialYear
				) AS ND
        WHERE ISNULL(SubDetailCode, '') > '' AND SanadDate BETWEEN @FromSanadDate AND @ToSanadDate
        UNION ALL
        SELECT  KolAccCode, AccCode, ISNULL(SubDetailCode, '') AS SubDetailCode, ISNULL(SubDetailCode5, '') AS SubDetailCode5, 
				ISNULL(SubDetailCode6, '') AS SubDetailCode6, 0 AS Debit, 0 AS Credit, Debit + Credit AS JozPrice, PriceKind, [Description], 
				NewSanadNo AS SanadNo, SanadDate, SanadradId, GSanadID, GSanadradId, 4 AS Lvl
        FROM   ( SELECT  RIGHT('000' + CAST(DENSE_RANK() OVER (ORDER BY " + AndFieldName + @" SanadDate) AS NVARCHAR), 4) AS NewSanadNo, SanadradId, GSanadradId, GSanadID, SanadNo, 
						 SanadDate, SanadDesc, FinancialYear, KolAccCode, KolAccName, Debit, Credit, AccCode, AccName, PriceKind, [Description], 
							SubDetailCode, SubDetailName, SubDetailCode5, SubDetailName5, SubDetailCode6, SubDetailName6, SndTP
					FROM  View_SPT
					WHERE FinancialYear = @FinancialYear
				) AS ND 
        WHERE     SanadDate BETWEEN @FromSanadDate AND @ToSanadDate) AS Sanads
GROUP BY SanadNo, SanadDate, KolAccCode, AccCode, SubDetailCode, SubDetailCode5, SubDetailCode6, PriceKind, [Description], SanadradId, GSanadID, GSanadradId, Lvl
ORDER BY SanadNo, SanadDate, PriceKind, KolAccCode, AccCode, SubDetailCode6, SubDetailCode5, SubDetailCode, SanadradId, lvl";

            // The date bounds are passed as strings to the BETWEEN filter inside each level, while
            // @FinancialYear limits the rows that are ranked.
            sqlCmd.Parameters.AddWithValue("@FromSanadDate", FromSanadDate);
            sqlCmd.Parameters.AddWithValue("@ToSanadDate", ToSanadDate);
            sqlCmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            var ds = DorsanexConnectionManager.ExecuteDataset(sqlCmd);

            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return ds;
        }
        #endregion
    }
}
