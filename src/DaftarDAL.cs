/*
 * Reads accounting report data from SQL Server, either by calling stored procedures or by building
 * T-SQL batches as strings, and returns the rows as DataSets or as lists of JalnovoAccModel
 * objects. Every method gets its command from DpaConnectionManager.ConfigureCommand using the
 * optional connection, transaction and database name. It runs the command, maps the rows, and
 * passes cmd.Connection together with sqlTran to DpaConnectionManager.CloseConnection before
 * returning. Most built batches start with the AHelper.SdtlCond text, limit documents to one
 * financial year, skip documents whose Status is 9, and split amounts into a before-period part
 * and an in-period part joined with UNION ALL. The ledger-style methods then walk the ordered rows
 * in C#, carrying a running balance from one row to the next. The Tahlil methods at the end also
 * insert and delete rows through stored procedures.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Text;

namespace CaldaNia
{
    /// <summary>
    /// The class has only static members and no fields, so nothing is shared between calls in
    /// memory. The only state that outlives a call sits in the database, such as the Tmp_Acc rows
    /// that FillTempTable_Account leaves under a GuCode. Every public method can run on its own
    /// connection or on one the caller passes in with a transaction.
    /// </summary>
    public sealed class DaftarDAL
    {
        /// <summary>
        /// Runs Stp_PrintRooz for a date range, the caller's GuCode and the FirstPrice flag, and
        /// returns the procedure's DataSet. The first table is renamed tblDafRooz, the same name
        /// the other Roozname variants and the tajmii variant give their first table. The dates go
        /// through as strings exactly as the caller formats them, so the procedure compares
        /// whatever text it receives.
        /// </summary>
        public static DataSet SelectDaftarRoozname(string FromDate, string ToDate, bool FirstPrice, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // ConfigureCommand gets the optional connection, transaction and database name
            // unchanged, so the caller decides whether this runs inside an existing transaction.
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "Stp_PrintRooz";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            cmd.Parameters.AddWithValue("@DocDate1", FromDate);
            cmd.Parameters.AddWithValue("@DocDate2", ToDate);
            cmd.Parameters.AddWithValue("@FirstPrice", FirstPrice);

            // ds.Tables[0] requires the procedure to return at least one result set; with none,
            // the indexing throws before CloseConnection is reached.
            DataSet ds = DpaConnectionManager.ExecuteDataset(cmd);
            ds.Tables[0].TableName = "tblDafRooz";

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return ds;
        }

        /// <summary>
        /// This overload limits the report to the accounts in LstAccount. It writes their ids into
        /// Tmp_Acc under GuCode and then runs usp_PrintRooz with the same parameters Stp_PrintRooz
        /// takes. No account list is passed to the procedure, so GuCode is the only value the call
        /// shares with the staged rows. Two calls that use the same GuCode at the same time would
        /// overwrite each other's staged list.
        /// </summary>
        public static DataSet SelectDaftarRoozname(List<JalnovoAccModel.AccountCodeView> LstAccount, string FromDate, string ToDate, bool FirstPrice, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // FillTempTable_Account is given the caller's sqlcon, sqlTran and DatabaseName, so it
            // stages the rows where, and before, the print procedure below reads them.
            FillTempTable_Account(LstAccount, GuCode, sqlcon, sqlTran, DatabaseName);

            // A new command is configured here because FillTempTable_Account has already passed
            // its own command's connection to CloseConnection.
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_PrintRooz";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            cmd.Parameters.AddWithValue("@DocDate1", FromDate);
            cmd.Parameters.AddWithValue("@DocDate2", ToDate);
            cmd.Parameters.AddWithValue("@FirstPrice", FirstPrice);


            // The result is shaped exactly like the unfiltered overload's result: the first table
            // is renamed tblDafRooz, so callers can treat both overloads the same way.
            DataSet ds = DpaConnectionManager.ExecuteDataset(cmd);
            ds.Tables[0].TableName = "tblDafRooz";

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return ds;
        }
        
        public static DataSet SelectDaftarRoozname_Kol(int FinancialYear, string FromDate, string ToDate, bool FirstPrice, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "Stp_PrintRooz_Kol";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            // FinancialYear is passed as an int, while the two dates stay strings.
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@DocDate1", FromDate);
            cmd.Parameters.AddWithValue("@DocDate2", ToDate);
            cmd.Parameters.AddWithValue("@FirstPrice", FirstPrice);
            
            DataSet ds = DpaConnectionManager.ExecuteDataset(cmd);
            ds.Tables[0].TableName = "tblDafRooz";
            
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            
            return ds;
        }

        /// <summary>
        /// This is the account-limited form of the Kol report. Tmp_Acc is refilled for GuCode
        /// first, and then usp_PrintRooz_Kol runs with the year, the date range and FirstPrice.
        /// </summary>
        public static DataSet SelectDaftarRoozname_Kol(List<JalnovoAccModel.AccountCodeView> LstAccount, int FinancialYear, string FromDate, string ToDate, bool FirstPrice, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The staging step must run before the procedure, and it must use the same GuCode.
            // Calling the procedure alone would read whatever rows an earlier call left under that
            // GuCode.
            FillTempTable_Account(LstAccount, GuCode, sqlcon, sqlTran, DatabaseName);

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_PrintRooz_Kol";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@DocDate1", FromDate);
            cmd.Parameters.AddWithValue("@DocDate2", ToDate);
            cmd.Parameters.AddWithValue("@FirstPrice", FirstPrice);

            DataSet ds = DpaConnectionManager.ExecuteDataset(cmd);
            ds.Tables[0].TableName = "tblDafRooz";

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return ds;
        }

        /// <summary>
        /// Replaces the Tmp_Acc rows of one GuCode with one row per account in LstAccount. The
        /// DELETE runs first, so rows from an earlier report under the same GuCode never pile up,
        /// and rows of other GuCode values are untouched. An empty list leaves the GuCode with no
        /// rows at all. Duplicate accounts in the list give duplicate rows. A null list throws at
        /// the foreach after the DELETE has already removed the old rows.
        /// </summary>
        private static void FillTempTable_Account(List<JalnovoAccModel.AccountCodeView> LstAccount, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // One command object serves both steps. Its text is the DELETE first and is then
            // switched to the INSERT used for every account.
            cmd.CommandText = "DELETE FROM Tmp_Acc WHERE GuCode = @GuCode";

            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            cmd.ExecuteNonQuery();

            // The INSERT text is set once outside the loop; only the parameter values change on
            // each pass.
            cmd.CommandText = "INSERT INTO Tmp_Acc (GAccID, GuCode) VALUES (@GAccID, @GuCode) ";

            foreach (JalnovoAccModel.AccountCodeView acc in LstAccount)
            {
                // Clear is needed because @GuCode, from the DELETE or from the previous pass, is
                // still in the collection. Adding it again without clearing would put two
                // parameters with the same name on the command.
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@GAccID", acc.GAccID);
                cmd.Parameters.AddWithValue("@GuCode", GuCode);

                // There is one round trip per account, so N accounts cost N INSERT statements plus
                // the initial DELETE.
                cmd.ExecuteNonQuery();
            }

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        //----------داده های گزارش روزنامه روزانه
        public static DataSet SelectOperDaily(int FinancialYear, string FromDate, string ToDate, string UserIDs, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Lists every debit line (Debit > 0) of the year's documents dated FromDate to ToDate,
            // one row per line, numbered in order of date, document number and subdetail code.
            // UserIDs can limit the list to documents created by the given users. The method
            // returns a DataSet whose table is renamed tblDafRooz2. Each user id is sent as its
            // own parameter, so only generated placeholder names ever reach the SQL text.
            string SanadConds = "";
            // userIdList keeps only the entries that parse as a Guid. Both the placeholder names
            // and the parameter values are built from this list, so the two always agree.
            List<Guid> userIdList = new List<Guid>();
            // An empty UserIDs adds no creator filter. A null UserIDs throws here. Example:
            // "'g1','x'", where only g1 is a valid Guid, gives one id and the condition " AND
            // tblSanad.CreatedBy IN (@UserID0)". If no entry parses, the condition becomes IN
            // (NULL), which matches no row. A non-empty but unusable UserIDs therefore returns an
            // empty table rather than every user's lines.
            if (UserIDs.Length > 0)
            {
                foreach (string part in UserIDs.Split(','))
                {
                    Guid userId;
                    // The entry is trimmed, stripped of single quotes, and trimmed again, so both
                    // "'id'" and " ' id ' " parse. An entry that is not a Guid is dropped without
                    // an error.
                    if (Guid.TryParse(part.Trim().Trim('\'').Trim(), out userId))
                        userIdList.Add(userId);
                }
                // Placeholders are numbered by position in userIdList rather than in UserIDs, so
                // the numbering stays contiguous when entries were dropped.
                StringBuilder userParams = new StringBuilder();
                for (int i = 0; i < userIdList.Count; i++)
                    userParams.Append(i == 0 ? "" : ", ").Append("@UserID" + i);
                // SanadConds is later spliced into the cursor's WHERE clause, straight after the
                // Debit > 0 test, so it must start with " AND".
                SanadConds = " AND tblSanad.CreatedBy IN (" + (userParams.Length > 0 ? userParams.ToString() : "NULL") + ")";
            }

            // The batch below runs as one text command, so the temp table, the cursor and the
            // final SELECT all live in the same session.
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The batch opens a cursor over the matching lines and copies them one at a time into
            // #tmpPrintRooz. RowNo grows from 1 in the cursor's ORDER BY order. The batch then
            // selects and drops that table. A line with no matching #Sdtl row keeps NULL subdetail
            // columns because of the LEFT JOIN. The INNER JOIN to TUA_User drops lines whose
            // CreatedBy has no user row, including NULL creators. OperNo comes from
            // dbo.GetOperNoByOperKind for each line, and CreatedByName comes from uName.
            cmd.CommandText = DPA.CommonLibrary.AHelper.SdtlCond  +
@"CREATE TABLE #tmpPrintRooz(
	RowNo int,
	DocDate nvarchar(10),
	OperKindCode tinyint,
	OperKindName nvarchar(100),
	OperNo nvarchar(10),
	DocNote nvarchar(1500),
	DocPrice float,
	TafzilCode4 nvarchar(500),
	TafzilName4 nvarchar(500),
	GSanadID uniqueidentifier,
	GOperID uniqueidentifier,
    CreatedByName nvarchar(150)
)

Delete From tmpPrintRooz
DECLARE @GSanadID uniqueidentifier, @GOperID uniqueidentifier
Declare @OperKindCode tinyint, @OperKindName nvarchar(100)
DECLARE @OperNo nvarchar(10) , @DocDate nvarchar(10)
DECLARE @DocNote nvarchar(1500), @DocPrice float, @RowNo int = 0
DECLARE @SumLevel Tinyint
DECLARE @TafzilCode4 nvarchar(500), @TafzilName4 nvarchar(500), @CreatedByName nvarchar(150)

DECLARE Doc SCROLL CURSOR FOR
SELECT  dbo.tblSanad.GSanadID, dbo.tblSanad.GOperID, dbo.tblSanad.SanadDate, dbo.tblSanadrad.[Description] AS DocNote, 
    dbo.tblSanadrad.Debit + dbo.tblSanadrad.Credit AS DcoPrice, Sdtl.SubDetailCode AS TafzilCode4, 
	Sdtl.SubDetailName AS TafzilName4, tblSanad.OperKind AS OperKindCode, OperKind.Title AS OperKindName,
	dbo.GetOperNoByOperKind(tblSanad.OperKind, 0, dbo.tblSanad.GOperID) AS OperNo, uName AS CreatedByName
FROM dbo.tblSanadrad INNER JOIN 
    dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID INNER JOIN 
	dbo.OperKind ON tblSanad.OperKind = OperKind.Code LEFT OUTER JOIN
    #Sdtl AS Sdtl ON dbo.tblSanadrad.GSubDetailID = Sdtl.GSubDetailID INNER JOIN 
    dbo.TUA_User ON tblSanad.CreatedBy = TUA_User.GuCode
WHERE (dbo.tblSanad.SanadDate BETWEEN @FromDate AND @ToDate) AND FinancialYear = @FinancialYear AND tblSanad.Status <> 9
    AND dbo.tblSanadrad.Debit > 0
    " + SanadConds + @"
ORDER BY dbo.tblSanad.SanadDate, dbo.tblSanad.SanadNo, Sdtl.SubDetailCode

OPEN DOC
FETCH NEXT FROM Doc INTO @GSanadID, @GOperID, @DocDate, @DocNote, @DocPrice, @TafzilCode4, @TafzilName4, @OperKindCode, @OperKindName, @OperNo, @CreatedByName
WHILE @@FETCH_STATUS = 0 
BEGIN
	SET @Rowno = @RowNo + 1
	INSERT INTO #tmpPrintRooz (GSanadID, GOperID, OperNo, DocDate, RowNo, DocNote, DocPrice, TafzilCode4, TafzilName4, OperKindCode, OperKindName, CreatedByName)
				 VALUES (@GSanadID, @GOperID, @OperNo, @DocDate, @RowNo, @DocNote, @DocPrice, @TafzilCode4, @TafzilName4, @OperKindCode, @OperKindName, @CreatedByName) 
	FETCH NEXT FROM Doc INTO @GSanadID, @GOperID, @DocDate, @DocNote, @DocPrice, @TafzilCode4, @TafzilName4, @OperKindCode, @OperKindName, @OperNo, @CreatedByName
END
CLOSE doc
DEALLOCATE doc

SELECT * FROM #tmpPrintRooz

DROP TABLE #tmpPrintRooz";

            // The batch text written in this method never names @GuCode, so this value matters
            // only if the SdtlCond prefix reads it.
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            // Values are added in the same index order used for the placeholders, so @UserIDn is
            // always bound to userIdList[n].
            for (int i = 0; i < userIdList.Count; i++)
                cmd.Parameters.AddWithValue("@UserID" + i, userIdList[i]);

            DataSet ds = DpaConnectionManager.ExecuteDataset(cmd);
            // The table is named tblDafRooz2 here, while the procedure-based Roozname methods use
            // tblDafRooz.
            ds.Tables[0].TableName = "tblDafRooz2";

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return ds;
        }

        //-------------داده های تراز در حالت محاسبه جدید
        public static List<JalnovoAccModel.TarazModel> SelectTarazNew(string FromSanadNo, string ToSanadNo, string FromDate, string ToDate, string FromCode, string ToCode, int LevelCode, int LenCode, int Status, Guid GFirstSanadID, int FinancialYear, bool FirstPrice, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Builds one balance (Taraz) row per truncated account code, and per subdetail ids
            // when LevelCode asks for them, from all lines of FinancialYear. Each row sums a
            // before-period part and an in-period part. Account codes are cut to LenCode
            // characters and joined back to the tblCoding row whose full code equals that prefix,
            // so only prefixes that are themselves accounts produce rows. Documents are limited to
            // creators in #Childs; Status 9 is excluded, Status -1 means any status, and an empty
            // FromCode disables the code range.
            string SanadInfo = "";
            // The before-period test depends on the mode. With a FromDate, a document counts as
            // before if it is dated earlier than FromDate or if it is the GFirstSanadID document,
            // so that document always lands in the before columns. Without a FromDate, a document
            // counts as before if it is numbered below FromSanadNo. Example: with FromDate D, a
            // document dated before D and the GFirstSanadID document go to the before columns,
            // while other documents dated from D onward go to the in-period columns.
            if (FromDate.Trim() != string.Empty)
                SanadInfo = "(Snd.SanadDate < @FromDate OR Snd.GSanadID = @GFirstSanadID)";
            else
                SanadInfo = "Snd.SanadNo < @FromSanadNo";

            // @NG is declared once and reused to fold NULL subdetail ids and NULL creators into
            // one comparable value. #Childs receives the children of GuCode from TUA_ChildUser
            // plus that same @NG value, so ISNULL(CreatedBy, @NG) lets documents with no creator
            // pass the creator test. The outer SELECT sums the base and the Arzi amounts side by
            // side and carries the Tarazname id, title and kind through its INNER join.
            string cmdTxt = DPA.CommonLibrary.AHelper.SdtlCond + "DECLARE @NG uniqueidentifier = '00000000-0000-0000-0000-000000000000'\r\n" +
@"SELECT GuCode INTO #Childs FROM TUA_ChildUser WHERE ParentGuCode = @GuCode
INSERT INTO #Childs (GuCode) VALUES ('00000000-0000-0000-0000-000000000000')

SELECT KolCoding.AccCode AS KolAccCode, KolCoding.AccName AS KolAccName, Taraz.AccCode, SUM(Taraz.SumDebitBefore) AS SumDebitBefore, 
    SUM(Taraz.SumCreditBefore) AS SumCreditBefore, SUM(Taraz.SumDebitDuring) AS SumDebitDuring, SUM(Taraz.SumCreditDuring) AS SumCreditDuring, ISNULL(Taraz.GSubDetailID, @NG) AS GSubDetailID, 
    ISNULL(Taraz.GSubDetailID5, @NG) AS GSubDetailID5, ISNULL(Taraz.GSubDetailID6, @NG) AS GSubDetailID6, Cdg.AccName, Sdtl4.SubDetailCode   AS SubDetailCode4, Sdtl4.SubDetailName AS SubDetailName4, 
    Sdtl5.SubDetailCode AS SubDetailCode5, Sdtl5.SubDetailName AS SubDetailName5, Sdtl6.SubDetailCode AS SubDetailCode6, Sdtl6.SubDetailName AS SubDetailName6,
	 dbo.TempKind.Title TempTitle, SUM(Taraz.SumDebitBefore_Arzi) AS SumDebitBefore_Arzi, SUM(Taraz.SumCreditBefore_Arzi) AS SumCreditBefore_Arzi, 
	 SUM(Taraz.SumDebitDuring_Arzi) AS SumDebitDuring_Arzi, SUM(Taraz.SumCreditDuring_Arzi) AS SumCreditDuring_Arzi, Tz.TaraznameId, TaraznameTitle, TarazKind
FROM dbo.tblCoding AS Cdg INNER JOIN dbo.TempKind ON Cdg.TempKind = dbo.TempKind.Code INNER JOIN
	dbo.Tarazname AS Tz ON Cdg.TaraznameId = Tz.TaraznameId INNER JOIN
	(";

            // With FirstPrice false the before branch is left out, so every before column sums to
            // zero and the rows hold only in-period activity. LevelCode decides which subdetail
            // ids survive: below 3 all three are NULL, 3 keeps the first, 4 also keeps the
            // fifth-level id, and 5 or more keeps all three. Example with LenCode 4: codes
            // '110101' and '110102' both become '1101' and sum into one row. CurrencyPrice goes to
            // the debit side when Debit is non-zero and to the credit side when Credit is
            // non-zero.
            if (FirstPrice)
                cmdTxt += @"SELECT SUBSTRING(Cdn.AccCode, 1, @LenCode) AS AccCode, Srad.Debit AS SumDebitBefore, 
        Srad.Credit AS SumCreditBefore, 0 AS SumDebitDuring, 0 AS SumCreditDuring,
		CASE WHEN @LevelCode < 3 THEN null ELSE Srad.GSubDetailID END AS GSubDetailID, 
		CASE WHEN @LevelCode < 4 THEN null ELSE Srad.GSubDetailID5 END AS GSubDetailID5, 
		CASE WHEN @LevelCode < 5 THEN null ELSE Srad.GSubDetailID6 END AS GSubDetailID6,
		CASE Srad.Debit  WHEN 0 THEN 0 ELSE Srad.CurrencyPrice END AS SumDebitBefore_Arzi, 
		CASE Srad.Credit WHEN 0 THEN 0 ELSE Srad.CurrencyPrice END AS SumCreditBefore_Arzi, 
		0 AS SumDebitDuring_Arzi, 0 AS SumCreditDuring_Arzi
	FROM tblSanadrad AS Srad INNER JOIN tblSanad AS Snd ON Srad.GSanadID = Snd.GSanadID INNER JOIN 
		tblCoding AS Cdn ON Srad.GAccID = Cdn.GAccID
	WHERE (Snd.FinancialYear = @FinancialYear) AND " + SanadInfo + @" AND (Snd.Status = @Status OR @Status = -1) 
        AND (SUBSTRING(Cdn.AccCode, 1, @LenCode) BETWEEN @FromCode AND @ToCode OR @FromCode = '') AND Snd.Status <> 9
        AND ISNULL(Snd.CreatedBy, @NG) IN (SELECT GuCode FROM #Childs)
	UNION ALL";

            // The in-period branch is always present. Its range filters are appended below only
            // for the inputs that were actually given.
            cmdTxt += @"
    SELECT SUBSTRING(Cdn.AccCode, 1, @LenCode) AS AccCode, 0 AS SumDebitBefore, 0 AS SumCreditBefore, Srad.Debit AS SumDebitDuring, 
			Srad.Credit AS SumCreditDuring, CASE WHEN @LevelCode < 3 THEN null ELSE Srad.GSubDetailID END AS GSubDetailID, 
			CASE WHEN @LevelCode < 4 THEN null ELSE Srad.GSubDetailID5 END AS GSubDetailID5, 
			CASE WHEN @LevelCode < 5 THEN null ELSE Srad.GSubDetailID6 END AS GSubDetailID6,
			0 AS SumDebitBefore_Arzi, 0 AS SumCreditBefore_Arzi, 
			CASE Srad.Debit  WHEN 0 THEN 0 ELSE Srad.CurrencyPrice END AS SumDebitDuring_Arzi, 
			CASE Srad.Credit WHEN 0 THEN 0 ELSE Srad.CurrencyPrice END AS SumCreditDuring_Arzi
    FROM   dbo.tblSanadrad AS Srad INNER JOIN dbo.tblSanad AS Snd ON Srad.GSanadID = Snd.GSanadID INNER JOIN
		   dbo.tblCoding AS Cdn ON Srad.GAccID = Cdn.GAccID
	WHERE (Snd.FinancialYear = @FinancialYear) AND Snd.Status <> 9 
        AND ISNULL(Snd.CreatedBy, @NG) IN (SELECT GuCode FROM #Childs) 
        AND (SUBSTRING(Cdn.AccCode, 1, @LenCode) BETWEEN @FromCode AND @ToCode OR @FromCode = '') ";

            // In date mode the GFirstSanadID document is excluded here because the before branch
            // already counts it; without this test, its amounts could appear in both column sets.
            if (FromDate.Trim() != string.Empty)
                cmdTxt += " AND (Snd.SanadDate BETWEEN @FromDate AND @ToDate) AND Snd.GSanadID <> @GFirstSanadID";

            // Both ranges apply when both FromDate and FromSanadNo are given. When neither is
            // given, the in-period part covers every document of the year.
            if (FromSanadNo.Trim() != string.Empty)
                cmdTxt += " AND (Snd.SanadNo BETWEEN @FromSanadNo AND @ToSanadNo)";

            // This closes the in-period branch with its Status test and joins the sums back to
            // account data. tblCoding, TempKind and Tarazname are joined with INNER joins, so a
            // truncated code without a TempKind or Tarazname row yields nothing. The parent
            // account (KolCoding) and up to three #Sdtl rows are LEFT joined, so a missing parent
            // or subdetail gives NULL names rather than lost rows. NULL ids are grouped as @NG, so
            // lines that differ only in dropped levels merge. Rows are ordered by code and then by
            // subdetail codes.
            cmdTxt += @" 
        AND (Snd.Status = @Status OR @Status = -1)) AS Taraz ON Taraz.AccCode = Cdg.AccCode LEFT OUTER JOIN
	dbo.tblCoding AS KolCoding ON Cdg.GParentID = KolCoding.GAccID LEFT OUTER JOIN
	#Sdtl AS Sdtl4 ON Taraz.GSubDetailID = Sdtl4.GSubDetailID LEFT OUTER JOIN
	#Sdtl AS Sdtl5 ON Taraz.GSubDetailID5 = Sdtl5.GSubDetailID LEFT OUTER JOIN 
	#Sdtl AS Sdtl6 ON Taraz.GSubDetailID6 = Sdtl6.GSubDetailID
GROUP BY Taraz.AccCode, ISNULL(Taraz.GSubDetailID, @NG), ISNULL(Taraz.GSubDetailID5, @NG), ISNULL(Taraz.GSubDetailID6, @NG), Cdg.AccName, Sdtl4.SubDetailCode, Sdtl4.SubDetailName, 
    Sdtl5.SubDetailCode, Sdtl5.SubDetailName, Sdtl6.SubDetailCode, Sdtl6.SubDetailName, dbo.TempKind.Title, KolCoding.AccCode, KolCoding.AccName, Tz.TaraznameId, TaraznameTitle, TarazKind
ORDER BY Taraz.AccCode, Sdtl4.SubDetailCode, Sdtl5.SubDetailCode, Sdtl6.SubDetailCode";

            // The command is created only after the whole text has been assembled, because every
            // branch decision above changes the text itself.
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = cmdTxt;

            // @GFirstSanadID is added only in date mode, which is the only mode whose text names
            // it.
            if (FromDate.Trim() != string.Empty)
                cmd.Parameters.AddWithValue("@GFirstSanadID", GFirstSanadID);
            
            // @GuCode feeds the #Childs lookup; the other values are added whether or not the
            // chosen mode's text names them.
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            cmd.Parameters.AddWithValue("@LevelCode", LevelCode);
            cmd.Parameters.AddWithValue("@LenCode", LenCode);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@Status", Status);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@FromCode", FromCode);
            cmd.Parameters.AddWithValue("@ToCode", ToCode);
            cmd.Parameters.AddWithValue("@FromSanadNo", FromSanadNo);
            cmd.Parameters.AddWithValue("@ToSanadNo", ToSanadNo);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            
            // The reader is consumed forward once and closed before CloseConnection is called.
            IDataReader reader = cmd.ExecuteReader();
            // The list holds one model per grouped row, in the SQL's ORDER BY order.
            List<JalnovoAccModel.TarazModel> moloaList = new List<JalnovoAccModel.TarazModel>();
            while (reader.Read())
            {
                JalnovoAccModel.TarazModel md = new JalnovoAccModel.TarazModel();
                md.AccCode = reader["AccCode"].ToString();
                // NULL text columns, such as the name of a missing parent or subdetail, become
                // empty strings, because DBNull.ToString() returns an empty string.
                md.AccName = reader["AccName"].ToString();
                md.KolAccCode = reader["KolAccCode"].ToString();
                md.KolAccName = reader["KolAccName"].ToString();
                md.SubDetailCode4 = reader["SubDetailCode4"].ToString();
                md.SubDetailCode5 = reader["SubDetailCode5"].ToString();
                md.SubDetailCode6 = reader["SubDetailCode6"].ToString();
                md.SubDetailname4 = reader["SubDetailname4"].ToString();
                md.SubDetailname5 = reader["SubDetailname5"].ToString();
                md.SubDetailname6 = reader["SubDetailname6"].ToString();
                md.TempTitle = reader["TempTitle"].ToString();
                // Sums are parsed from their text form. decimal.Parse throws on an empty string,
                // so a NULL sum would stop the whole read with an exception.
                md.SumCreditBefore = decimal.Parse(reader["SumCreditBefore"].ToString());
                md.SumCreditDuring = decimal.Parse(reader["SumCreditDuring"].ToString());
                md.SumDebitBefore = decimal.Parse(reader["SumDebitBefore"].ToString());
                md.SumDebitDuring = decimal.Parse(reader["SumDebitDuring"].ToString());
                // The totals combine the before and in-period parts. Debitrem and Creditrem then
                // keep the net balance on one side and zero on the other. Example: SumDebit 500
                // and SumCredit 300 give Debitrem 200 and Creditrem 0. Equal totals give zero on
                // both sides.
                md.SumCredit = md.SumCreditBefore + md.SumCreditDuring;
                md.SumDebit = md.SumDebitBefore + md.SumDebitDuring;
                md.Debitrem = (md.SumDebit - md.SumCredit) > 0 ? (md.SumDebit - md.SumCredit) : 0;
                md.Creditrem = (md.SumCredit - md.SumDebit) > 0 ? (md.SumCredit - md.SumDebit) : 0;
                // GardeshStatus is 1 when there was any in-period amount, and MandeStatus is 1
                // when any net balance remains. Example: 400 debit and 400 credit in the period,
                // with nothing before, give GardeshStatus 1 and MandeStatus 0.
                md.GardeshStatus = md.SumDebitDuring + md.SumCreditDuring > 0 ? 1 : 0;
                md.MandeStatus = md.Creditrem + md.Debitrem > 0 ? 1 : 0;

                // The Arzi fields repeat the same totals and one-sided netting on the currency
                // amounts, but get no status flags of their own.
                md.SumCreditBefore_Arzi = decimal.Parse(reader["SumCreditBefore_Arzi"].ToString());
                md.SumCreditDuring_Arzi = decimal.Parse(reader["SumCreditDuring_Arzi"].ToString());
                md.SumDebitBefore_Arzi = decimal.Parse(reader["SumDebitBefore_Arzi"].ToString());
                md.SumDebitDuring_Arzi = decimal.Parse(reader["SumDebitDuring_Arzi"].ToString());
                md.SumCredit_Arzi = md.SumCreditBefore_Arzi + md.SumCreditDuring_Arzi;
                md.SumDebit_Arzi = md.SumDebitBefore_Arzi + md.SumDebitDuring_Arzi;
                md.Debitrem_Arzi = (md.SumDebit_Arzi - md.SumCredit_Arzi) > 0 ? (md.SumDebit_Arzi - md.SumCredit_Arzi) : 0;
                md.Creditrem_Arzi = (md.SumCredit_Arzi - md.SumDebit_Arzi) > 0 ? (md.SumCredit_Arzi - md.SumDebit_Arzi) : 0;

                md.TaraznameTitle = reader["TaraznameTitle"].ToString();

                // TaraznameId is the key of the INNER join to Tarazname, so it is present on every
                // row. TarazKind is parsed as a byte and must fall within 0 to 255.
                md.TaraznameId = int.Parse(reader["TaraznameId"].ToString());
                md.TarazKind = byte.Parse(reader["TarazKind"].ToString());
                
                moloaList.Add(md);
            }

            reader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            // An empty list means no account prefix in the range had lines that passed the
            // filters.
            return moloaList;
        }

        //-------------داده های دفتر معین در حالت محاسبه جدید
        public static List<JalnovoAccModel.DafaterReportModel> SelectDafaterNew(string AccCode, string AccName, string SubDetailCode, string SubDetailName, string FromSanadNo, string ToSanadNo, string FromDate, string ToDate, int FinancialYear, int LevelCode, int LenCode, bool SumBefor, Guid GuCode, bool IsErP, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Lists every line of the accounts whose first LenCode code characters equal AccCode,
            // with an optional opening row, and computes a running balance in C#. Lines come from
            // dbo.fun_Sanadrad, called with GuCode, the date bounds and IsErP. They are limited to
            // creators in #Childs, skip Status 9, and at LevelCode 4, 5 or 6 must carry a
            // subdetail of that level whose code equals SubDetailCode. The opening row normally
            // counts lines numbered below FromSanadNo.
            string SanadConds = "(Snd.SanadNo < @FromSanadNo)";
            // A non-empty FromDate replaces the number test with "dated before FromDate"; the two
            // tests are never combined.
            if (FromDate.Trim() != string.Empty)
                SanadConds = "(Snd.SanadDate < @FromSanadDate)";

            // #Cdng holds the matching account rows. Example: with LenCode 4 and AccCode '1101' it
            // takes '1101', '110101' and any other code starting with '1101', so the joins below
            // can match accounts by id alone.
            string cmdTxt = DPA.CommonLibrary.AHelper.SdtlCond +
@"
SELECT * INTO #Cdng FROM dbo.tblCoding WHERE SUBSTRING(AccCode, 1, @LenCode) = @AccCode

SELECT GuCode INTO #Childs FROM TUA_ChildUser WHERE ParentGuCode = @GuCode
INSERT INTO #Childs (GuCode) VALUES ('00000000-0000-0000-0000-000000000000')

SELECT * FROM (";

            // SumBefor adds opening rows numbered 0. Because of the GROUP BY there is one opening
            // row per currency type found among the earlier lines, and no opening row at all when
            // there are no earlier lines. Their Debit and Credit hold the summed amounts, which
            // are repeated in FirstDebit and FirstCredit. Their Description is the fixed text that
            // the C# loop tests later to assign PriceKind 0.
            if (SumBefor)
            {
                cmdTxt += @"SELECT 0 AS RowNo, '' AS AccCode, ISNULL(SUM(ISNULL(Srad.Debit, 0)), 0) AS Debit, 
    ISNULL(SUM(ISNULL(Srad.Credit, 0)), 0) AS Credit, ISNULL(SUM(ISNULL(Srad.Debit, 0)), 0) AS FirstDebit, 
    ISNULL(SUM(ISNULL(Srad.Credit, 0)), 0) AS FirstCredit, '' AS SanadNo, '' AS SanadDate, 
	ISNULL(SUM(CASE WHEN Srad.Debit > 0 THEN Srad.CurrencyPrice ELSE 0 END), 0) AS DebitCurrencyPrice, 
	ISNULL(SUM(CASE WHEN Srad.Credit > 0 THEN Srad.CurrencyPrice ELSE 0 END), 0) AS CreditCurrencyPrice, 
	N'قبل از دوره' AS Description, null AS GSanadId, Srad.GCurrencyTypeID, CurrencyTypeName, 0 AS TikStatus, '' AS TikRahgiri, NULL AS GSanadradId
FROM [dbo].[fun_Sanadrad](@GuCode, @FromSanadDate, @ToSanadDate, @IsErP) AS Srad INNER JOIN
	#Cdng ON Srad.GAccID = #Cdng.GAccID INNER JOIN
	dbo.tblSanad AS Snd ON Snd.GSanadID = Srad.GSanadID LEFT OUTER JOIN
	#Sdtl AS Sdtl4 ON Srad.GSubDetailID  = Sdtl4.GSubDetailID LEFT OUTER JOIN
	#Sdtl AS Sdtl5 ON Srad.GSubDetailID5 = Sdtl5.GSubDetailID LEFT OUTER JOIN
	#Sdtl AS Sdtl6 ON Srad.GSubDetailID6 = Sdtl6.GSubDetailID LEFT OUTER JOIN
	dbo.CurrencyType AS CT ON Srad.GCurrencyTypeID = CT.GCurrencyTypeID
WHERE Snd.FinancialYear = @FinancialYear AND Snd.Status <> 9 AND ISNULL(Snd.CreatedBy, '00000000-0000-0000-0000-000000000000') IN (SELECT GuCode FROM #Childs) AND
    " + SanadConds + @" AND 
    (
        (@LevelCode < 4)
        OR (@LevelCode = 4 AND Sdtl4.SubDetailCode = @SubDetailCode)
	    OR (@LevelCode = 5 AND Sdtl5.SubDetailCode = @SubDetailCode)
	    OR (@LevelCode = 6 AND Sdtl6.SubDetailCode = @SubDetailCode)
    )
GROUP BY Srad.GCurrencyTypeID, CurrencyTypeName
UNION ALL";
            }
 
            // Detail rows are numbered from 1, ordered by date, document number, Credit and line
            // id. Within one document, lines with a smaller Credit, such as pure debit lines with
            // Credit 0, come first. Sorting the union by RowNo puts the opening rows, numbered 0,
            // ahead of all detail rows.
            cmdTxt += @"
SELECT ROW_NUMBER() OVER (ORDER BY Snd.SanadDate, Snd.SanadNo, Srad.Credit, Srad.SanadradId) AS RowNo, 
	#Cdng.AccCode, Srad.Debit, Srad.Credit, 0 AS FirstDebit, 0 AS FirstCredit, Snd.SanadNo, 
	Snd.SanadDate, CASE WHEN Srad.Debit > 0 THEN ISNULL(Srad.CurrencyPrice, 0) ELSE 0 END AS DebitCurrencyPrice, 
    CASE WHEN Srad.Credit > 0 THEN ISNULL(Srad.CurrencyPrice, 0) ELSE 0 END AS CreditCurrencyPrice, Srad.Description, Snd.GSanadID, 
    Srad.GCurrencyTypeID, CurrencyTypeName, TikStatus, TikRahgiri, GSanadradId
FROM [dbo].[fun_Sanadrad](@GuCode, @FromSanadDate, @ToSanadDate, @IsErP) AS Srad INNER JOIN
    #Cdng ON Srad.GAccID = #Cdng.GAccID INNER JOIN
    dbo.tblSanad AS Snd ON Snd.GSanadID = Srad.GSanadID LEFT OUTER JOIN
    #Sdtl AS Sdtl4 ON Srad.GSubDetailID = Sdtl4.GSubDetailID LEFT OUTER JOIN
    #Sdtl AS Sdtl5 ON Srad.GSubDetailID5 = Sdtl5.GSubDetailID LEFT OUTER JOIN
    #Sdtl AS Sdtl6 ON Srad.GSubDetailID6 = Sdtl6.GSubDetailID LEFT OUTER JOIN
    CurrencyType AS CT ON Srad.GCurrencyTypeID = CT.GCurrencyTypeID
WHERE Snd.FinancialYear = @FinancialYear AND Snd.Status <> 9 AND ISNULL(Snd.CreatedBy, '00000000-0000-0000-0000-000000000000') IN (SELECT GuCode FROM #Childs) ";

            // Range filters are appended only for the inputs that were given, and both can apply
            // at once.
            if (FromDate.Trim() != string.Empty)
                cmdTxt += " AND (Snd.SanadDate BETWEEN @FromSanadDate AND @ToSanadDate)";

            if (FromSanadNo.Trim() != string.Empty)
                cmdTxt += " AND (Snd.SanadNo BETWEEN @FromSanadNo AND @ToSanadNo)";

            // The level test is repeated here for the detail part so that it matches the opening
            // part. Below level 4 it passes every line; at level 4, 5 or 6 it needs the subdetail
            // code of that level to equal SubDetailCode.
            cmdTxt += @" AND 
    (
	    (@LevelCode < 4)
        OR (@LevelCode = 4 AND Sdtl4.SubDetailCode = @SubDetailCode)
	    OR (@LevelCode = 5 AND Sdtl5.SubDetailCode = @SubDetailCode)
	    OR (@LevelCode = 6 AND Sdtl6.SubDetailCode = @SubDetailCode)
    )) AS Dafater
ORDER BY RowNo";

            // SubDetailCode is bound even when LevelCode is below 4; it is then simply not
            // compared.
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = cmdTxt;
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            cmd.Parameters.AddWithValue("@LevelCode", LevelCode);
            cmd.Parameters.AddWithValue("@LenCode", LenCode);
            cmd.Parameters.AddWithValue("@AccCode", AccCode);
            cmd.Parameters.AddWithValue("@SubDetailCode", SubDetailCode);
            cmd.Parameters.AddWithValue("@FromSanadNo", FromSanadNo);
            cmd.Parameters.AddWithValue("@ToSanadNo", ToSanadNo);
            // Empty bounds are replaced with the whole year: for FinancialYear Y the strings are
            // 'Y/01/01' and 'Y/12/30'. fun_Sanadrad receives these date parameters in both modes,
            // so they always need a value, even when the range itself is given by document
            // numbers.
            cmd.Parameters.AddWithValue("@FromSanadDate", FromDate == string.Empty ? FinancialYear.ToString() + "/01/01" : FromDate);
            cmd.Parameters.AddWithValue("@ToSanadDate", ToDate == string.Empty ? FinancialYear.ToString() + "/12/30" : ToDate);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            // IsErP reaches the query only through fun_Sanadrad.
            cmd.Parameters.AddWithValue("@IsErP", IsErP);
            
            // The rows must arrive in RowNo order, because the running balance below depends on
            // that order.
            IDataReader reader = cmd.ExecuteReader();
            List<JalnovoAccModel.DafaterReportModel> moloaList = new List<JalnovoAccModel.DafaterReportModel>();
            // remain and remainCurrency carry the balance from each row to the next. firstDebit
            // and firstCredit keep the opening sums once the opening row has been read, and stay 0
            // when SumBefor is false.
            decimal remain, remainCurrency, firstDebit, firstCredit;
            remain = remainCurrency = firstDebit = firstCredit = 0;
            while (reader.Read())
            {
                JalnovoAccModel.DafaterReportModel md = new JalnovoAccModel.DafaterReportModel();
                // RowNo is read first because the opening-row check right below depends on it.
                md.RowNo = int.Parse(reader["RowNo"].ToString());
                // The FirstDebit and FirstCredit of the opening row (numbered 0) are kept and
                // copied onto every row after it.
                if (md.RowNo == 0)
                {
                    firstDebit = decimal.Parse(reader["FirstDebit"].ToString());
                    firstCredit = decimal.Parse(reader["FirstCredit"].ToString());
                }
                // The caller's account and subdetail labels are copied onto every row instead of
                // being read back from the query.
                md.AccCode = AccCode;
                md.AccName = AccName;
                md.SubDetailCode4 = SubDetailCode;
                md.SubDetailName4 = SubDetailName;
                md.FirstDebitPrice = firstDebit;
                md.FirstCreditPrice = firstCredit;
                // A NULL CreditCurrencyPrice leaves the field at the model's default.
                if (reader["CreditCurrencyPrice"] != DBNull.Value)
                    md.CreditCurrencyPrice = decimal.Parse(reader["CreditCurrencyPrice"].ToString());
                // Credit and Debit are parsed without a NULL check; each branch of the query
                // produces them through SUM with ISNULL or straight from the line.
                md.CreditPrice = decimal.Parse(reader["Credit"].ToString());
                md.DebitCurrencyPrice = decimal.Parse(reader["DebitCurrencyPrice"].ToString());
                md.DebitPrice = decimal.Parse(reader["Debit"].ToString());
                md.Description = reader["Description"].ToString();
                // Opening rows have NULL line and document ids, so those fields keep their
                // defaults.
                if (reader["GSanadradId"] != DBNull.Value)
                    md.GSanadradId = new Guid(reader["GSanadradId"].ToString());
                if (reader["TikStatus"] != DBNull.Value)
                    md.TikStatus = int.Parse(reader["TikStatus"].ToString());
                md.TikRahgiri = reader["TikRahgiri"].ToString();
                md.CurrencyTypeName = reader["CurrencyTypeName"].ToString();
                // PriceKind is 0 for the opening row, which is recognised by its fixed Description
                // text, 1 for a line with a debit, and 2 otherwise. The C# comparison must match
                // the SQL literal exactly. If only one side changed, opening rows would be classed
                // as 1 or 2.
                if (md.Description == "قبل از دوره")
                    md.PriceKind = 0;
                else
                    if (md.DebitPrice > 0)
                        md.PriceKind = 1;
                    else
                        md.PriceKind = 2;

                // The opening row returns '' for SanadDate and SanadNo, so those fields are empty
                // on it.
                md.SanadDate = reader["SanadDate"].ToString();
                if (reader["GSanadId"] != DBNull.Value)
                    md.GSanadId = new Guid(reader["GSanadId"].ToString());

                md.SanadNo = reader["SanadNo"].ToString();
                // Debit adds to the running balance and credit subtracts from it, starting from
                // the opening row's sums. Example: an opening row with Debit 1000 and Credit 400
                // gives remain 600; a next line with Credit 700 gives -100. RemainPrice is always
                // the absolute value, here 100. The sign survives only in Tashkhis, which gets one
                // label for a positive balance, the other for a negative one, and '--' at exactly
                // zero.
                remain += md.DebitPrice - md.CreditPrice;
                md.RemainPrice = Math.Abs(remain);
                md.Tashkhis = remain > 0 ? "بد" : "بس";
                if (remain == 0)
                    md.Tashkhis = "--";

                // The currency balance runs the same way and independently of the base balance. It
                // has its own label in TashkhisCurrency, which is also '--' at zero.
                remainCurrency += md.DebitCurrencyPrice - md.CreditCurrencyPrice;
                md.RemainCurrencyPrice = Math.Abs(remainCurrency);
                md.TashkhisCurrency = remainCurrency > 0 ? "بد" : "بس";
                if (remainCurrency == 0)
                    md.TashkhisCurrency = "--";

                moloaList.Add(md);
            }

            // The reader is closed before CloseConnection, in the same order as the other reading
            // methods.
            reader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return moloaList;
        }

        //-------------داده های دفتر سطر سند در حالت محاسبه جدید
        public static List<JalnovoAccModel.DafaterReportModel> SelectDafaterNSathi(Guid gAccID, Guid gTafzilID, Guid gTafzilID5, Guid gTafzilID6, string fromNo, string toNo, string fromDate, string toDate, int year, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Lists the lines of FinancialYear year dated fromDate to toDate, for an optional
            // account and up to three optional subdetail ids, after one opening row that sums all
            // earlier lines, and keeps a running balance. Unlike the other ledger builders, this
            // one has no creator filter and no document-number mode. The opening SELECT aggregates
            // without GROUP BY, so it always yields exactly one row, holding zeros when nothing
            // precedes fromDate. The returned list is therefore never empty.
            string cmdTxt = DPA.CommonLibrary.AHelper.SdtlCond + 
                @"SELECT * FROM (SELECT 0 AS RowNo, '' AS AccCode, ISNULL(SUM(ISNULL(dbo.tblSanadrad.Debit, 0)), 0) AS Debit, 
    ISNULL(SUM(ISNULL(dbo.tblSanadrad.Credit, 0)), 0) AS Credit, '' AS SanadNo,
	'' AS SanadDate, ISNULL(SUM(CASE WHEN tblSanadRad.Debit > 0 THEN tblSanadRad.CurrencyPrice ELSE 0 END), 0) AS DebitCurrencyPrice, 
	ISNULL(SUM(CASE WHEN tblSanadRad.Credit > 0 THEN tblSanadRad.CurrencyPrice ELSE 0 END), 0) AS CreditCurrencyPrice, N'قبل از دوره' AS Description, null AS GSanadId
FROM dbo.tblSanadrad INNER JOIN
	dbo.tblCoding ON dbo.tblSanadrad.GAccID = dbo.tblCoding.GAccID INNER JOIN
	dbo.tblSanad ON dbo.tblSanad.GSanadID = dbo.tblSanadrad.GSanadID LEFT OUTER JOIN
	#Sdtl AS Sdtl4 ON dbo.tblSanadrad.GSubDetailID = Sdtl4.GSubDetailID LEFT OUTER JOIN
	#Sdtl AS Sdtl5 ON dbo.tblSanadrad.GSubDetailID5 = Sdtl5.GSubDetailID LEFT OUTER JOIN
	#Sdtl AS Sdtl6 ON dbo.tblSanadrad.GSubDetailID6 = Sdtl6.GSubDetailID
WHERE dbo.tblSanad.FinancialYear = @FinancialYear AND tblSanad.Status <> 9 AND (dbo.tblSanad.SanadDate < @FromSanadDate) ";

            // A Guid.Empty id means no filter on that column. The same four checks appear again
            // for the detail part and for the parameters, and all three places must agree: a
            // condition whose parameter is missing makes the batch fail.
            if (gAccID != Guid.Empty)
            {
                cmdTxt = cmdTxt + " And (dbo.tblSanadrad.GAccID = @GAccID) ";
            }
            if (gTafzilID != Guid.Empty)
            {
                cmdTxt = cmdTxt + " And (dbo.tblSanadrad.GSubDetailID = @GTafzilID) ";
            }
            if (gTafzilID5 != Guid.Empty)
            {
                cmdTxt = cmdTxt + " And (dbo.tblSanadrad.GSubDetailID5 = @GTafzilID5) ";
            }
            if (gTafzilID6 != Guid.Empty)
            {
                cmdTxt = cmdTxt + " And (dbo.tblSanadrad.GSubDetailID6 = @GTafzilID6) ";
            }

            // Detail rows get RowNo from 1 in order of date, document number and line id. Their
            // AccCode is the first two characters of the account code. The outer ORDER BY
            // SanadDate puts the opening row first because its SanadDate is the empty string.
            cmdTxt += @" UNION ALL
SELECT ROW_NUMBER() OVER (ORDER BY tblSanad.SanadDate, tblSanad.SanadNo, tblSanadrad.GSanadradId) AS RowNo, SUBSTRING(dbo.tblCoding.AccCode, 1, 2) AS AccCode, 
    dbo.tblSanadrad.Debit, dbo.tblSanadrad.Credit, dbo.tblSanad.SanadNo, dbo.tblSanad.SanadDate, 
    CASE WHEN tblSanadRad.Debit > 0 THEN isnull(tblSanadRad.CurrencyPrice, 0) ELSE 0 END AS DebitCurrencyPrice, 
    CASE WHEN tblSanadRad.Credit > 0 THEN isnull(tblSanadRad.CurrencyPrice, 0) ELSE 0 END AS CreditCurrencyPrice, dbo.tblSanadrad.Description, 
    dbo.tblSanad.GSanadID
FROM dbo.tblSanadrad INNER JOIN
    dbo.tblCoding ON dbo.tblSanadrad.GAccID = dbo.tblCoding.GAccID INNER JOIN
    dbo.tblSanad ON dbo.tblSanad.GSanadID = dbo.tblSanadrad.GSanadID LEFT OUTER JOIN
    #Sdtl AS Sdtl4 ON dbo.tblSanadrad.GSubDetailID = Sdtl4.GSubDetailID LEFT OUTER JOIN
    #Sdtl AS Sdtl5 ON dbo.tblSanadrad.GSubDetailID5 = Sdtl5.GSubDetailID LEFT OUTER JOIN
    #Sdtl AS Sdtl6 ON dbo.tblSanadrad.GSubDetailID6 = Sdtl6.GSubDetailID
WHERE dbo.tblSanad.FinancialYear = @FinancialYear AND tblSanad.Status <> 9 AND dbo.tblSanad.SanadDate Between @FromSanadDate And @ToSanadDate ";

            // These four conditions are the same as the opening part's four, so both parts filter
            // on the same account and subdetails.
            if (gAccID != Guid.Empty)
            {
                cmdTxt = cmdTxt + " And (dbo.tblSanadrad.GAccID = @GAccID) ";
            }
            if (gTafzilID != Guid.Empty)
            {
                cmdTxt = cmdTxt + " And (dbo.tblSanadrad.GSubDetailID = @GTafzilID) ";
            }
            if (gTafzilID5 != Guid.Empty)
            {
                cmdTxt = cmdTxt + " And (dbo.tblSanadrad.GSubDetailID5 = @GTafzilID5) ";
            }
            if (gTafzilID6 != Guid.Empty)
            {
                cmdTxt = cmdTxt + " And (dbo.tblSanadrad.GSubDetailID6 = @GTafzilID6) ";
            }

            // The final ordering is by SanadDate only; RowNo is computed but the result is not
            // sorted by it.
            cmdTxt += @") t1
                              ORDER BY SanadDate";

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = cmdTxt;
            // The text built in this method never names @GuCode, so the value matters only if the
            // SdtlCond prefix reads it.
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            cmd.Parameters.AddWithValue("@FromSanadDate", fromDate);
            cmd.Parameters.AddWithValue("@ToSanadDate", toDate);
            cmd.Parameters.AddWithValue("@FinancialYear", year);
            // Each parameter is added under the same non-empty test that added its condition to
            // the text above.
            if (gAccID != Guid.Empty)
                cmd.Parameters.AddWithValue("@GAccID", gAccID);
            if (gTafzilID != Guid.Empty)
                cmd.Parameters.AddWithValue("@GTafzilID", gTafzilID);
            if (gTafzilID5 != Guid.Empty)
                cmd.Parameters.AddWithValue("@GTafzilID5", gTafzilID5);
            if (gTafzilID6 != Guid.Empty)
                cmd.Parameters.AddWithValue("@GTafzilID6", gTafzilID6);
            // RowNo is not read in this method, so every row keeps the model's default RowNo.
            IDataReader reader = cmd.ExecuteReader();
            List<JalnovoAccModel.DafaterReportModel> moloaList = new List<JalnovoAccModel.DafaterReportModel>();
            // Unlike SelectDafaterNew, this method keeps no opening sums; the opening row's
            // amounts only seed remain.
            decimal remain, remainCurrency;
            remain = remainCurrency = 0;
            while (reader.Read())
            {
                JalnovoAccModel.DafaterReportModel md = new JalnovoAccModel.DafaterReportModel();
                // Account labels are set to empty strings because this report is requested by ids
                // and no code or name is passed in.
                md.AccCode = "";
                md.AccName = "";
                if (reader["CreditCurrencyPrice"] != DBNull.Value)
                    md.CreditCurrencyPrice = decimal.Parse(reader["CreditCurrencyPrice"].ToString());
                md.CreditPrice = decimal.Parse(reader["Credit"].ToString());
                md.DebitCurrencyPrice = decimal.Parse(reader["DebitCurrencyPrice"].ToString());
                md.DebitPrice = decimal.Parse(reader["Debit"].ToString());
                md.Description = reader["Description"].ToString();

                md.SanadDate = reader["SanadDate"].ToString();
                // The opening row has a NULL GSanadId, so Guid.Empty marks it explicitly.
                if (reader["GSanadId"] != DBNull.Value)
                    md.GSanadId = new Guid(reader["GSanadId"].ToString());
                else md.GSanadId = Guid.Empty;

                md.SanadNo = reader["SanadNo"].ToString();
                // The running balance follows SelectDafaterNew, except that a zero balance leaves
                // Tashkhis empty and no currency label is set.
                remain += md.DebitPrice - md.CreditPrice;
                md.RemainPrice = Math.Abs(remain);
                md.Tashkhis = remain > 0 ? "بد" : "بس";
                if (remain == 0)
                    md.Tashkhis = "";

                // The currency balance is kept only as an absolute value; its sign is not recorded
                // anywhere.
                remainCurrency += md.DebitCurrencyPrice - md.CreditCurrencyPrice;
                md.RemainCurrencyPrice = Math.Abs(remainCurrency);

                moloaList.Add(md);
            }

            reader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return moloaList;
        }

        //-------------داده های دفتر معین در حالت محاسبه تفضیل دار
        public static List<JalnovoAccModel.DafaterReportModel> SelectDafaterPerfect(Guid AccId, Guid SubDetailId, Guid SubDetailId5, Guid SubDetailId6, string FromSanadNo, string ToSanadNo, string FromDate, string ToDate, int FinancialYear, bool HaveSumBefore, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Builds ledger rows for one account id, AccId, optionally narrowed by three subdetail
            // ids, with an optional opening row. Only documents of FinancialYear created by a user
            // in #Childs, or by no one, are included. The range is either by date or by document
            // number, never both: a non-empty FromDate selects dates and ignores the number
            // inputs. A running balance is computed in C# as in SelectDafaterNew.
            string DateConds = "";
            string DateConds2 = "";
            // DateConds limits the detail rows and DateConds2 limits the opening sum. In date mode
            // they are "between FromDate and ToDate" and "before FromDate"; otherwise they apply
            // the same two tests to SanadNo.
            if (FromDate.Trim() != string.Empty)
            {
                DateConds = " AND SanadDate BETWEEN @FromSanadDate AND @ToSanadDate ";
                DateConds2 = " AND SanadDate < @FromSanadDate ";
            }
            else
            {
                DateConds = " AND SanadNo BETWEEN @FromSanadNo AND @ToSanadNo ";
                DateConds2 = " AND SanadNo < @FromSanadNo ";
            }

            // #Childs gets GuCode's children plus @NG, so a NULL CreatedBy, folded to @NG, passes
            // the creator test.
            string CdTxt = DPA.CommonLibrary.AHelper.SdtlCond +
@"
DECLARE @NG uniqueidentifier = '00000000-0000-0000-0000-000000000000'
SELECT GuCode INTO #Childs FROM TUA_ChildUser WHERE ParentGuCode = @GuCode
INSERT INTO #Childs (GuCode) VALUES ('00000000-0000-0000-0000-000000000000')

SELECT * FROM (";

            // HaveSumBefore adds one opening row. It aggregates without GROUP BY, so the row is
            // there even when nothing precedes the range, holding zeros. It also carries NULL ids
            // and the fixed Description text.
            if (HaveSumBefore)
                CdTxt += @"SELECT null AS GSanadId, null AS GSanadradId, 0 AS RowNo, '' AS AccCode, ISNULL(SUM(ISNULL(dbo.tblSanadrad.Debit, 0)), 0) AS Debit, 
    ISNULL(SUM(ISNULL(dbo.tblSanadrad.Credit, 0)), 0) AS Credit, '' AS SanadNo, '' AS SanadDate, 0 AS TikStatus, '' AS TikRahgiri,
	ISNULL(SUM(CASE WHEN tblSanadRad.Debit > 0 THEN tblSanadRad.CurrencyPrice ELSE 0 END), 0) AS DebitCurrencyPrice, 
	ISNULL(SUM(CASE WHEN tblSanadRad.Credit > 0 THEN tblSanadRad.CurrencyPrice ELSE 0 END), 0) AS CreditCurrencyPrice, N'قبل از دوره' AS Description
FROM dbo.tblSanadrad INNER JOIN
	dbo.tblCoding ON dbo.tblSanadrad.GAccID = dbo.tblCoding.GAccID INNER JOIN
	dbo.tblSanad ON dbo.tblSanad.GSanadID = dbo.tblSanadrad.GSanadID LEFT OUTER JOIN
	#Sdtl AS Sdtl4 ON dbo.tblSanadrad.GSubDetailID = Sdtl4.GSubDetailID LEFT OUTER JOIN
	#Sdtl AS Sdtl5 ON dbo.tblSanadrad.GSubDetailID5 = Sdtl5.GSubDetailID LEFT OUTER JOIN
	#Sdtl AS Sdtl6 ON dbo.tblSanadrad.GSubDetailID6 = Sdtl6.GSubDetailID
WHERE dbo.tblSanad.FinancialYear = @FinancialYear AND tblSanad.Status <> 9 AND 
        ISNULL(tblSanad.CreatedBy, @NG) IN (SELECT GuCode FROM #Childs) AND 
        dbo.tblCoding.GAccID = @GAccId AND
        (Sdtl4.GSubDetailId = @GSubDetailId OR @GSubDetailId IS NULL)    AND
	    (Sdtl5.GSubDetailId = @GSubDetailId5 OR @GSubDetailId5 IS NULL) AND
	    (Sdtl6.GSubDetailId = @GSubDetailId6 OR @GSubDetailId6 IS NULL) 
    " + DateConds2 + @"
UNION ALL";

            // The subdetail filters compare against #Sdtl rows reached by LEFT JOIN. A NULL
            // parameter lets every line through. A given id keeps only lines whose subdetail at
            // that level equals the id and also exists in #Sdtl.
            CdTxt += @"
SELECT dbo.tblSanad.GSanadID, GSanadradId, ROW_NUMBER() OVER (ORDER BY tblSanad.SanadDate, tblSanad.SanadNo, tblSanadrad.GSanadradId) AS RowNo, 
    SUBSTRING(dbo.tblCoding.AccCode, 1, 2) AS AccCode, dbo.tblSanadrad.Debit, dbo.tblSanadrad.Credit, dbo.tblSanad.SanadNo, dbo.tblSanad.SanadDate, 
    TikStatus, TikRahgiri, CASE WHEN tblSanadRad.Debit > 0 THEN isnull(tblSanadRad.CurrencyPrice, 0) ELSE 0 END AS DebitCurrencyPrice, 
    CASE WHEN tblSanadRad.Credit > 0 THEN ISNULL(tblSanadRad.CurrencyPrice, 0) ELSE 0 END AS CreditCurrencyPrice, dbo.tblSanadrad.Description
FROM dbo.tblSanadrad INNER JOIN
    dbo.tblCoding ON dbo.tblSanadrad.GAccID = dbo.tblCoding.GAccID INNER JOIN
    dbo.tblSanad ON dbo.tblSanad.GSanadID = dbo.tblSanadrad.GSanadID LEFT OUTER JOIN
    #Sdtl AS Sdtl4 ON dbo.tblSanadrad.GSubDetailID = Sdtl4.GSubDetailID LEFT OUTER JOIN
    #Sdtl AS Sdtl5 ON dbo.tblSanadrad.GSubDetailID5 = Sdtl5.GSubDetailID LEFT OUTER JOIN
    #Sdtl AS Sdtl6 ON dbo.tblSanadrad.GSubDetailID6 = Sdtl6.GSubDetailID
WHERE dbo.tblSanad.FinancialYear = @FinancialYear AND tblSanad.Status <> 9 AND 
        ISNULL(tblSanad.CreatedBy, @NG) IN (SELECT GuCode FROM #Childs) AND 
        dbo.tblCoding.GAccID = @GAccId AND
        (Sdtl4.GSubDetailId = @GSubDetailId OR @GSubDetailId IS NULL)    AND
	    (Sdtl5.GSubDetailId = @GSubDetailId5 OR @GSubDetailId5 IS NULL) AND
	    (Sdtl6.GSubDetailId = @GSubDetailId6 OR @GSubDetailId6 IS NULL) 
    " + DateConds + ") AS Dafater \r\n" +
"ORDER BY RowNo";

            // The whole text, including both branches, goes out as one command.
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = CdTxt;
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            cmd.Parameters.AddWithValue("@GAccId", AccId);
            // Guid.Empty is sent as DBNull so that the SQL's IS NULL branch turns that filter off.
            // Sending the empty Guid itself would instead require lines to carry it.
            if (SubDetailId == Guid.Empty)
                cmd.Parameters.AddWithValue("@GSubDetailId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSubDetailId", SubDetailId);
            if (SubDetailId5 == Guid.Empty)
                cmd.Parameters.AddWithValue("@GSubDetailId5", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSubDetailId5", SubDetailId5);
            if (SubDetailId6 == Guid.Empty)
                cmd.Parameters.AddWithValue("@GSubDetailId6", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSubDetailId6", SubDetailId6);

            // Only the parameters of the chosen mode are added. They follow the same FromDate test
            // that chose DateConds and DateConds2 above, so the text and the parameters always
            // match.
            if (FromDate.Trim() == string.Empty)
            {
                cmd.Parameters.AddWithValue("@FromSanadNo", FromSanadNo);
                cmd.Parameters.AddWithValue("@ToSanadNo", ToSanadNo);
            }
            else
            {
                cmd.Parameters.AddWithValue("@FromSanadDate", FromDate);
                cmd.Parameters.AddWithValue("@ToSanadDate", ToDate);
            }
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // The rows arrive sorted by RowNo, with the opening row as 0 first, which the running
            // balance relies on.
            IDataReader reader = cmd.ExecuteReader();
            List<JalnovoAccModel.DafaterReportModel> moloaList = new List<JalnovoAccModel.DafaterReportModel>();
            // There are no opening-sum fields here; the opening row's Debit and Credit simply
            // start the running balance.
            decimal remain, remainCurrency;
            remain = remainCurrency = 0;
            while (reader.Read())
            {
                JalnovoAccModel.DafaterReportModel md = new JalnovoAccModel.DafaterReportModel();
                md.AccCode = "";
                md.AccName = "";
                if (reader["CreditCurrencyPrice"] != DBNull.Value)
                    md.CreditCurrencyPrice = decimal.Parse(reader["CreditCurrencyPrice"].ToString());
                md.CreditPrice = decimal.Parse(reader["Credit"].ToString());
                md.DebitCurrencyPrice = decimal.Parse(reader["DebitCurrencyPrice"].ToString());
                md.DebitPrice = decimal.Parse(reader["Debit"].ToString());
                md.Description = reader["Description"].ToString();

                md.SanadDate = reader["SanadDate"].ToString();
                // The opening row's NULL document and line ids leave those fields at their
                // defaults.
                if (reader["GSanadId"] != DBNull.Value)
                    md.GSanadId = new Guid(reader["GSanadId"].ToString());
                if (reader["GSanadradId"] != DBNull.Value)
                    md.GSanadradId = new Guid(reader["GSanadradId"].ToString());
                
                // The opening row's TikStatus is 0 and its TikRahgiri is '', which come from the
                // SQL literals.
                if (reader["TikStatus"] != DBNull.Value)
                    md.TikStatus = int.Parse(reader["TikStatus"].ToString());
                md.TikRahgiri = reader["TikRahgiri"].ToString();

                md.SanadNo = reader["SanadNo"].ToString();
                // The running balance and labels follow the same rules as SelectDafaterNew,
                // including '--' at zero for both the base and the currency balance.
                remain += md.DebitPrice - md.CreditPrice;
                md.RemainPrice = Math.Abs(remain);
                md.Tashkhis = remain > 0 ? "بد" : "بس";
                if (remain == 0)
                    md.Tashkhis = "--";

                remainCurrency += md.DebitCurrencyPrice - md.CreditCurrencyPrice;
                md.RemainCurrencyPrice = Math.Abs(remainCurrency);
                md.TashkhisCurrency = remainCurrency > 0 ? "بد" : "بس";
                if (remainCurrency == 0)
                    md.TashkhisCurrency = "--";

                moloaList.Add(md);
            }

            reader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return moloaList;
        }

        //----------داده های گزارش روزنامه روزانه
        public static DataSet SelectDaftarRoozname_tajmii(int FinancialYear, string FromDate, string ToDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {

            // Runs usp_PrintRoozTajmi for a year and a date range and returns its first table as
            // tblDafRooz. Unlike the other Roozname calls, it takes no GuCode or FirstPrice.
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_PrintRoozTajmi";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@DocDate1", FromDate);
            cmd.Parameters.AddWithValue("@DocDate2", ToDate);

            DataSet ds = DpaConnectionManager.ExecuteDataset(cmd);
            ds.Tables[0].TableName = "tblDafRooz";

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return ds;
        }

        /// <summary>
        /// Picks usp_PrintMonthTajmi_WithEdgham when Edgham is set and usp_PrintMonthTajmi
        /// otherwise. Both procedures get the same three parameters, and the first table is always
        /// renamed tblDafMonth.
        /// </summary>
        public static DataSet SelectDaftarMonthly_tajmii(int FinancialYear, string FromDate, string ToDate, bool Edgham, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Only the procedure name depends on Edgham. The parameters and the table name are the
            // same in both cases, so callers need no branch of their own.
            if (Edgham)
                cmd.CommandText = "usp_PrintMonthTajmi_WithEdgham";
            else
                cmd.CommandText = "usp_PrintMonthTajmi";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@DocDate1", FromDate);
            cmd.Parameters.AddWithValue("@DocDate2", ToDate);

            DataSet ds = DpaConnectionManager.ExecuteDataset(cmd);
            ds.Tables[0].TableName = "tblDafMonth";

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return ds;
        }

        /// <summary>
        /// Builds a condensed ledger for the accounts whose first LenCode code characters equal
        /// AccCode: opening rows first, then lines grouped by SanadDate and PriceKind, with a
        /// running balance added in C#. The line's PriceKind is negated when its CredKind is 2.
        /// Edgham decides how documents are grouped and numbered. In both branches the whole batch
        /// is assembled into the variable SanadConds, which then becomes the command text. There is
        /// no creator filter.
        /// </summary>
        public static List<JalnovoAccModel.DafaterReportModel> SelectDafaterTajmi(string AccCode, string AccName, string SubDetailCode, string SubDetailName, string FromSanadNo, string ToSanadNo, string FromSanadDate, string ToSanadDate, int FinancialYear, int LevelCode, int LenCode, bool Edgham, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // SanadConds starts empty and ends up holding the complete SQL batch rather than a
            // condition.
            string SanadConds = "";
            string SanadConds2 = "Snd.SanadDate < @FromSanadDate";
            string SanadConds3 = "Snd.SanadDate BETWEEN @FromSanadDate AND @ToSanadDate";
            // The mode is chosen by ToSanadDate alone. When it is empty the conditions use
            // document numbers, otherwise dates, and the parameters added further down follow the
            // same test. SanadConds2 bounds the opening sums and SanadConds3 bounds the grouped
            // lines.
            if (ToSanadDate == "")
            {
                SanadConds2 = "Snd.SanadNo < @FromSanadNo";
                SanadConds3 = "Snd.SanadNo BETWEEN @FromSanadNo AND @ToSanadNo";
            }

            // Edgham branch: #TmpSndNo gets one row per distinct SanadDate of the year, and its
            // IDENTITY column SndNo numbers these dates from 1 in date order. That number is
            // returned as SanadNo, so all documents of one date share one number. Example: dates
            // D1 < D2 < D3 give SanadNo 1, 2 and 3. The opening part is grouped by CredKind and
            // PriceKind, so it can give several rows, all with SanadDate ''. These match no date,
            // get a NULL SanadNo and sort first; the one with the lowest PriceKind becomes RowNo
            // 1.
            if (Edgham)
            {
                SanadConds = DPA.CommonLibrary.AHelper.SdtlCond +
@"

CREATE TABLE #TmpSndNo
	(
	SndNo int NOT NULL IDENTITY (1, 1),
	IdxLvl int NOT NULL,
	SndDate nvarchar(10) NOT NULL
	)  ON [PRIMARY]

INSERT INTO #TmpSndNo (IdxLvl, SndDate) 
SELECT ROW_NUMBER() OVER (ORDER BY SanadDate), SanadDate 
FROM (SELECT DISTINCT SanadDate FROM tblSanad 
WHERE FinancialYear = @FinancialYear) AS MMMD
ORDER BY SanadDate

SELECT ROW_NUMBER() OVER (ORDER BY SanadDate, #TmpSndNo.SndNo, PriceKind) AS RowNo, #TmpSndNo.SndNo AS SanadNo, SanadDate, SUM(Debit) AS Debit,
        Sum(Credit) AS Credit, PriceKind, SUM(DebitCurrencyPrice) AS DebitCurrencyPrice, SUM(CreditCurrencyPrice) AS CreditCurrencyPrice, 
        CASE WHEN ROW_NUMBER() OVER (ORDER BY SanadDate) % 26 <> 2 AND ROW_NUMBER() OVER (ORDER BY SanadDate) <> 1 THEN '   //		//' ELSE [Description] END AS [Description],
        SUM(FirstDebit) AS FirstDebit, Sum(FirstCredit) AS FirstCredit
FROM (SELECT SUM(SndRd.Debit) AS Debit, SUM(SndRd.Credit) AS Credit, SUM(SndRd.Debit) AS FirstDebit, SUM(SndRd.Credit) AS FirstCredit, 
            CASE CredKind WHEN 2 THEN -1 ELSE 1 END * PriceKind AS PriceKind,
            '' AS SanadDate, SUM(CASE WHEN SndRd.Debit > 0 THEN ISNULL(SndRd.CurrencyPrice, 0) ELSE 0 END) AS DebitCurrencyPrice, 
            SUM(CASE WHEN SndRd.Credit > 0 THEN SndRd.CurrencyPrice ELSE 0 END) AS CreditCurrencyPrice, N'قبل از دوره' AS [Description]
        FROM View_Sanadrad AS SndRd INNER JOIN
            dbo.tblCoding AS Cod ON SndRd.GAccID = Cod.GAccID INNER JOIN
            dbo.tblSanad AS Snd ON Snd.GSanadID = SndRd.GSanadID LEFT OUTER JOIN
            #Sdtl AS Sdtl4 ON SndRd.GSubDetailID = Sdtl4.GSubDetailID LEFT OUTER JOIN
            #Sdtl AS Sdtl5 ON SndRd.GSubDetailID5 = Sdtl5.GSubDetailID LEFT OUTER JOIN
            #Sdtl AS Sdtl6 ON SndRd.GSubDetailID6 = Sdtl6.GSubDetailID
        WHERE Snd.FinancialYear = @FinancialYear AND Snd.Status <> 9 AND 
            (" + SanadConds2 + @") AND 
            SUBSTRING(Cod.AccCode, 1, @LenCode) = @AccCode AND
            (
                (@LevelCode < 4)
                OR (@LevelCode = 4 AND Sdtl4.SubDetailCode = @SubDetailCode)
                OR (@LevelCode = 5 AND Sdtl5.SubDetailCode = @SubDetailCode)
                OR (@LevelCode = 6 AND Sdtl6.SubDetailCode = @SubDetailCode)
            )
		GROUP BY CredKind, PriceKind
        UNION ALL
        SELECT Sndrad.Debit, Sndrad.Credit, 0 AS FirstDebit, 0 AS FirstCredit, CASE CredKind WHEN 2 THEN -1 ELSE 1 END * PriceKind AS PriceKind, 
            Snd.SanadDate, CASE WHEN Sndrad.Debit > 0 THEN ISNULL(Sndrad.CurrencyPrice, 0) ELSE 0 END AS DebitCurrencyPrice,
            CASE WHEN Sndrad.Credit > 0 THEN ISNULL(Sndrad.CurrencyPrice, 0) ELSE 0 END AS CreditCurrencyPrice, N'به شرح دفتر روزنامه' AS [Description]
        FROM dbo.View_Sanadrad AS Sndrad INNER JOIN
            dbo.tblCoding AS Cod ON Sndrad.GAccID = Cod.GAccID INNER JOIN
            dbo.tblSanad AS Snd ON SNd.GSanadID = Sndrad.GSanadID LEFT OUTER JOIN
            #Sdtl AS Sdtl4 ON Sndrad.GSubDetailID = Sdtl4.GSubDetailID LEFT OUTER JOIN
            #Sdtl AS Sdtl5 ON Sndrad.GSubDetailID5 = Sdtl5.GSubDetailID LEFT OUTER JOIN
            #Sdtl AS Sdtl6 ON Sndrad.GSubDetailID6 = Sdtl6.GSubDetailID
        WHERE Snd.FinancialYear = @FinancialYear AND Snd.Status <> 9 AND 
                " + SanadConds3 + @" AND 
    SUBSTRING(Cod.AccCode, 1, @LenCode) = @AccCode AND
    (
        (@LevelCode < 4)
        OR (@LevelCode = 4 AND Sdtl4.SubDetailCode = @SubDetailCode)
        OR (@LevelCode = 5 AND Sdtl5.SubDetailCode = @SubDetailCode)
        OR (@LevelCode = 6 AND Sdtl6.SubDetailCode = @SubDetailCode)
    )) AS Dafater LEFT OUTER JOIN #TmpSndNo ON Dafater.SanadDate = #TmpSndNo.SndDate COLLATE Arabic_CI_AS
GROUP BY SanadDate, PriceKind, [Description], SanadDate, SndNo
ORDER BY RowNo

DROP TABLE #TmpSndNo
DROP TABLE #Sdtl";
            }
            else
            {
                // Non-Edgham branch: #TmpSndNo is filled in four steps so that SndNo follows a
                // fixed sequence. IdxLvl 0 marks the date of the GFirstSanadID document, IdxLvl 1
                // each distinct date of the other documents, 2 the GCloseTempSanadID date and 3
                // the GCloseYearSanadID date. The grouped rows carry a matching Idx and join on
                // both date and Idx, so these three documents keep their own numbers even when
                // ordinary documents share their date. Example: the GFirstSanadID document on D1
                // and ordinary documents on D1 and D2 give SndNo 1, 2 and 3.
                SanadConds = DPA.CommonLibrary.AHelper.SdtlCond +
@"
CREATE TABLE #TmpSndNo
	(
	SndNo int NOT NULL IDENTITY (1, 1),
	IdxLvl int NOT NULL,
	SndDate nvarchar(10) NOT NULL
	)  ON [PRIMARY]

INSERT INTO #TmpSndNo (IdxLvl, SndDate) 
SELECT TOP 1 0, SanadDate FROM tblSanad 
WHERE GSanadID IN (SELECT GFirstSanadID FROM tblGlobalValue WHERE GFirstSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear))

INSERT INTO #TmpSndNo (IdxLvl, SndDate) 
SELECT 1, SanadDate 
FROM (SELECT DISTINCT SanadDate FROM tblSanad 
WHERE FinancialYear = @FinancialYear AND GSanadID NOT IN 
	(SELECT GFirstSanadID FROM tblGlobalValue WHERE GFirstSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
	UNION ALL
	SELECT GCloseTempSanadID FROM tblGlobalValue WHERE GCloseTempSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
	UNION ALL
	SELECT GCloseYearSanadID FROM tblGlobalValue WHERE GCloseYearSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear))) AS MMMD
ORDER BY SanadDate

INSERT INTO #TmpSndNo (IdxLvl, SndDate) 
SELECT TOP 1 2, SanadDate FROM tblSanad 
WHERE GSanadID IN (SELECT GCloseTempSanadID FROM tblGlobalValue WHERE GCloseTempSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear))

INSERT INTO #TmpSndNo (IdxLvl, SndDate) 
SELECT TOP 1 3, SanadDate FROM tblSanad 
WHERE GSanadID IN (SELECT GCloseYearSanadID FROM tblGlobalValue WHERE GCloseYearSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear))

SELECT ROW_NUMBER() OVER (ORDER BY SanadDate, #TmpSndNo.SndNo, PriceKind) AS RowNo, #TmpSndNo.SndNo AS SanadNo, SanadDate, Debit, 
    Credit, PriceKind, DebitCurrencyPrice, CreditCurrencyPrice, FirstDebit, FirstCredit,
    CASE WHEN ROW_NUMBER() OVER (ORDER BY SanadDate) % 26 <> 1 THEN '   //		//' ELSE [Description] END AS [Description]
FROM (SELECT Idx, Snd.SanadDate, SUM(Debit) AS Debit, Sum(Sndrad.Credit) AS Credit, CASE CredKind WHEN 2 THEN -1 ELSE 1 END * PriceKind AS PriceKind, CASE WHEN Sum(Debit) > 0 THEN Sum(ISNULL(CurrencyPrice, 0)) ELSE 0 END AS DebitCurrencyPrice, 
	  CASE WHEN Sum(Sndrad.Credit) > 0 THEN Sum(ISNULL(CurrencyPrice, 0)) ELSE 0 END AS CreditCurrencyPrice, N'به شرح دفتر روزنامه' AS [Description], 0 AS FirstDebit, 0 AS FirstCredit
	  FROM View_Sanadrad AS Sndrad INNER JOIN dbo.tblCoding AS Cod ON Sndrad.GAccID = Cod.GAccID INNER JOIN
			dbo.tblSanad AS Snd ON Snd.GSanadID = Sndrad.GSanadID INNER JOIN
			(SELECT GFirstSanadID AS GSanadID, 0 AS Idx FROM tblGlobalValue WHERE GFirstSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
			UNION ALL
			SELECT GCloseTempSanadID AS GSanadID, 2 AS Idx FROM tblGlobalValue WHERE GCloseTempSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
			UNION ALL
			SELECT GCloseYearSanadID AS GSanadID, 3 AS Idx FROM tblGlobalValue WHERE GCloseYearSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)) AS CY
				ON CY.GSanadID = Snd.GSanadID LEFT OUTER JOIN
            #Sdtl AS Sdtl4 ON Sndrad.GSubDetailID = Sdtl4.GSubDetailID LEFT OUTER JOIN
            #Sdtl AS Sdtl5 ON Sndrad.GSubDetailID5 = Sdtl5.GSubDetailID LEFT OUTER JOIN
            #Sdtl AS Sdtl6 ON Sndrad.GSubDetailID6 = Sdtl6.GSubDetailID
      WHERE Snd.FinancialYear = @FinancialYear AND Snd.Status <> 9 AND 
                " + SanadConds3 + @" AND 
            SUBSTRING(Cod.AccCode, 1, @LenCode) = @AccCode AND
            (
                (@LevelCode < 4)
                OR (@LevelCode = 4 AND Sdtl4.SubDetailCode = @SubDetailCode)
                OR (@LevelCode = 5 AND Sdtl5.SubDetailCode = @SubDetailCode)
                OR (@LevelCode = 6 AND Sdtl6.SubDetailCode = @SubDetailCode)
            )
	GROUP BY Snd.SanadDate, CredKind, PriceKind, Snd.GSanadID, Idx
    UNION ALL
	SELECT 1 AS Idx, SanadDate, SUM(Debit) AS Debit, Sum(Credit) AS Credit, PriceKind, SUM(DebitCurrencyPrice) AS DebitCurrencyPrice, 
		SUM(CreditCurrencyPrice) AS CreditCurrencyPrice, [Description], SUM(FirstDebit) AS FirstDebit, Sum(FirstCredit) AS FirstCredit
    FROM (SELECT SUM(SndRad.Debit) AS Debit, SUM(SndRad.Credit) AS Credit, SUM(SndRad.Debit) AS FirstDebit, SUM(SndRad.Credit) AS FirstCredit, 
            CASE CredKind WHEN 2 THEN -1 ELSE 1 END * PriceKind AS PriceKind,
            '' AS SanadDate, SUM(CASE WHEN SndRad.Debit > 0 THEN ISNULL(SndRad.CurrencyPrice, 0) ELSE 0 END) AS DebitCurrencyPrice, 
            SUM(CASE WHEN SndRad.Credit > 0 THEN ISNULL(SndRad.CurrencyPrice, 0) ELSE 0 END) AS CreditCurrencyPrice, N'قبل از دوره' AS [Description]
        FROM View_Sanadrad AS SndRad INNER JOIN
            dbo.tblCoding AS Cod ON SndRad.GAccID = Cod.GAccID INNER JOIN
            dbo.tblSanad AS Snd ON Snd.GSanadID = SndRad.GSanadID LEFT OUTER JOIN
            #Sdtl AS Sdtl4 ON SndRad.GSubDetailID = Sdtl4.GSubDetailID LEFT OUTER JOIN
            #Sdtl AS Sdtl5 ON SndRad.GSubDetailID5 = Sdtl5.GSubDetailID LEFT OUTER JOIN
            #Sdtl AS Sdtl6 ON SndRad.GSubDetailID6 = Sdtl6.GSubDetailID
        WHERE Snd.FinancialYear = @FinancialYear AND Snd.Status <> 9 AND 
            (" + SanadConds2 + @") AND 
            SUBSTRING(Cod.AccCode, 1, @LenCode) = @AccCode AND
            (
                (@LevelCode < 4)
                OR (@LevelCode = 4 AND Sdtl4.SubDetailCode = @SubDetailCode)
                OR (@LevelCode = 5 AND Sdtl5.SubDetailCode = @SubDetailCode)
                OR (@LevelCode = 6 AND Sdtl6.SubDetailCode = @SubDetailCode)
            )
        GROUP BY CredKind, PriceKind
        UNION ALL
        SELECT Sndrad.Debit, Sndrad.Credit, 0 AS FirstDebit, 0 AS FirstCredit, CASE CredKind WHEN 2 THEN -1 ELSE 1 END * PriceKind AS PriceKind,
            Snd.SanadDate, CASE WHEN Sndrad.Debit > 0 THEN ISNULL(Sndrad.CurrencyPrice, 0) ELSE 0 END AS DebitCurrencyPrice,
            CASE WHEN Sndrad.Credit > 0 THEN ISNULL(Sndrad.CurrencyPrice, 0) ELSE 0 END AS CreditCurrencyPrice, N'به شرح دفتر روزنامه' AS [Description]
        FROM dbo.View_Sanadrad AS Sndrad INNER JOIN
            dbo.tblCoding AS Cod ON Sndrad.GAccID = Cod.GAccID INNER JOIN
            dbo.tblSanad AS Snd ON Snd.GSanadID = Sndrad.GSanadID LEFT OUTER JOIN
            #Sdtl AS Sdtl4 ON Sndrad.GSubDetailID = Sdtl4.GSubDetailID LEFT OUTER JOIN
            #Sdtl AS Sdtl5 ON Sndrad.GSubDetailID5 = Sdtl5.GSubDetailID LEFT OUTER JOIN
            #Sdtl AS Sdtl6 ON Sndrad.GSubDetailID6 = Sdtl6.GSubDetailID
        WHERE Snd.FinancialYear = @FinancialYear AND Snd.Status <> 9 AND 
                " + SanadConds3 + @" AND 
        SUBSTRING(Cod.AccCode, 1, @LenCode) = @AccCode AND
        (
            (@LevelCode < 4)
            OR (@LevelCode = 4 AND Sdtl4.SubDetailCode = @SubDetailCode)
            OR (@LevelCode = 5 AND Sdtl5.SubDetailCode = @SubDetailCode)
            OR (@LevelCode = 6 AND Sdtl6.SubDetailCode = @SubDetailCode)
        )
	    AND Snd.GSanadID NOT IN (SELECT GFirstSanadID FROM tblGlobalValue WHERE GFirstSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
	        UNION ALL
	        SELECT GCloseTempSanadID FROM tblGlobalValue WHERE GCloseTempSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
	        UNION ALL
	        SELECT GCloseYearSanadID FROM tblGlobalValue WHERE GCloseYearSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear))
	    ) AS SDU
		GROUP BY SanadDate, PriceKind, [Description]) AS Dafater LEFT OUTER JOIN 
    #TmpSndNo ON Dafater.SanadDate = #TmpSndNo.SndDate COLLATE Arabic_CI_AS 
            AND Dafater.Idx = #TmpSndNo.IdxLvl
ORDER BY RowNo

DROP TABLE #TmpSndNo
DROP TABLE #Sdtl";
            }

            // Whichever branch ran, the command text is the full batch, and it ends by dropping
            // #TmpSndNo and #Sdtl.
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // SanadConds at this point is the complete batch; its SanadConds2 and SanadConds3
            // pieces were spliced in while it was built.
            cmd.CommandText = SanadConds;
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            cmd.Parameters.AddWithValue("@LevelCode", LevelCode);
            cmd.Parameters.AddWithValue("@LenCode", LenCode);
            cmd.Parameters.AddWithValue("@AccCode", AccCode);
            cmd.Parameters.AddWithValue("@SubDetailCode", SubDetailCode);
            // Only the pair of range parameters used by the chosen mode is added, under the same
            // ToSanadDate test that chose the conditions.
            if (ToSanadDate == "")
            {
                cmd.Parameters.AddWithValue("@FromSanadNo", FromSanadNo);
                cmd.Parameters.AddWithValue("@ToSanadNo", ToSanadNo);
            }
            else
            {
                cmd.Parameters.AddWithValue("@FromSanadDate", FromSanadDate);
                cmd.Parameters.AddWithValue("@ToSanadDate", ToSanadDate);
            }
            // @FinancialYear is needed in both branches, for the year filters and for every
            // tblGlobalValue lookup.
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // The rows arrive sorted by RowNo, which the running balance relies on.
            IDataReader reader = cmd.ExecuteReader();
            List<JalnovoAccModel.DafaterReportModel> moloaList = new List<JalnovoAccModel.DafaterReportModel>();
            // firstDebit and firstCredit stay 0 until the row numbered 1 is read.
            decimal remain, remainCurrency, firstDebit, firstCredit;
            remain = remainCurrency = firstDebit = firstCredit = 0;
            while (reader.Read())
            {
                JalnovoAccModel.DafaterReportModel md = new JalnovoAccModel.DafaterReportModel();
                // Here the first row is RowNo 1, not 0 as in SelectDafaterNew, because the SQL
                // numbers every row from 1, the opening rows included.
                md.RowNo = int.Parse(reader["RowNo"].ToString());
                // Only one opening row is taken here. When the opening part produced several rows,
                // the others keep their own FirstDebit and FirstCredit in the data, but only this
                // row's values are copied onto every model.
                if (md.RowNo == 1)
                {
                    firstDebit = decimal.Parse(reader["FirstDebit"].ToString());
                    firstCredit = decimal.Parse(reader["FirstCredit"].ToString());
                }
                md.AccCode = AccCode;
                md.AccName = AccName;
                md.SubDetailCode4 = SubDetailCode;
                md.SubDetailName4 = SubDetailName;
                md.FirstDebitPrice = firstDebit;
                md.FirstCreditPrice = firstCredit;
                // PriceKind is parsed as an int because the SQL negates it when CredKind is 2.
                md.PriceKind = int.Parse(reader["PriceKind"].ToString());
                if (reader["CreditCurrencyPrice"] != DBNull.Value)
                    md.CreditCurrencyPrice = decimal.Parse(reader["CreditCurrencyPrice"].ToString());
                md.CreditPrice = decimal.Parse(reader["Credit"].ToString());
                // Currency sums can be NULL when every CurrencyPrice summed is NULL, so both are
                // guarded; a NULL leaves the field at its default.
                if (reader["DebitCurrencyPrice"] != DBNull.Value)
                    md.DebitCurrencyPrice = decimal.Parse(reader["DebitCurrencyPrice"].ToString());
                md.DebitPrice = decimal.Parse(reader["Debit"].ToString());
                md.Description = reader["Description"].ToString();
                md.SanadDate = reader["SanadDate"].ToString();
                // A grouped row covers many documents, so no document id is kept.
                md.GSanadId = Guid.Empty;

                // SanadNo is the SndNo from #TmpSndNo rather than a real document number, and it
                // is empty on opening rows.
                md.SanadNo = reader["SanadNo"].ToString();
                // The running balance works as in the other ledger methods. A zero balance leaves
                // Tashkhis empty, and no currency label is set.
                remain += md.DebitPrice - md.CreditPrice;
                md.RemainPrice = Math.Abs(remain);
                md.Tashkhis = remain > 0 ? "بد" : "بس";
                if (remain == 0)
                    md.Tashkhis = "";

                // The currency balance is kept only as an absolute value.
                remainCurrency += md.DebitCurrencyPrice - md.CreditCurrencyPrice;
                md.RemainCurrencyPrice = Math.Abs(remainCurrency);

                moloaList.Add(md);
            }

            reader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return moloaList;
        }

        //-------------داده های دفتر معین در حالت محاسبه ماهانه
        public static List<JalnovoAccModel.DafaterReportModel> SelectDafaterTajmiMonthly(string AccCode, string AccName, string SubDetailCode, string SubDetailName, string FromSanadNo, string ToSanadNo, string FromSanadDate, string ToSanadDate, int FinancialYear, int LevelCode, int LenCode, bool Edgham, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Works like SelectDafaterTajmi but groups by month. Detail lines are reduced to the
            // first seven characters of SanadDate and to PriceKind 0 for a line with a debit and 1
            // otherwise, so each month gives at most one debit row and one credit row. The opening
            // sum and the C# running balance work as in SelectDafaterTajmi. The mode again depends
            // on ToSanadDate alone.
            string SanadConds = "";
            // SanadConds2 and SanadConds3 name dbo.tblSanad directly, while SanadConds4 uses the
            // alias Snd, because the non-Edgham branch reads documents under both names.
            string SanadConds2 = "dbo.tblSanad.SanadDate < @FromSanadDate";
            string SanadConds3 = "dbo.tblSanad.SanadDate BETWEEN @FromSanadDate AND @ToSanadDate";
            string SanadConds4 = "Snd.SanadDate BETWEEN @FromSanadDate AND @ToSanadDate";
            // When ToSanadDate is empty, all three conditions switch to document numbers together.
            if (ToSanadDate == "")
            {
                SanadConds2 = "dbo.tblSanad.SanadNo < @FromSanadNo";
                SanadConds3 = "dbo.tblSanad.SanadNo BETWEEN @FromSanadNo AND @ToSanadNo";
                SanadConds4 = "Snd.SanadNo BETWEEN @FromSanadNo AND @ToSanadNo";
            }

            // Both branches end with PriceKind values of 0 or 1 only, which the C# loop depends on
            // when it parses PriceKind as a byte.
            if (Edgham)
            {
                // In the Edgham branch, SanadNo is the month number taken from the grouped
                // SanadDate. RIGHT('0000/00' + SanadDate, 7) keeps the last seven characters, and
                // characters 6 and 7 are the month: 'yyyy/05' gives '05', so 5, and the opening
                // row's '' gives '0000/00', so 0. The opening SELECT has no GROUP BY, so exactly
                // one opening row always exists. It sorts first on its empty SanadDate and becomes
                // RowNo 1.
                SanadConds = DPA.CommonLibrary.AHelper.SdtlCond +
@"SELECT ROW_NUMBER() OVER (ORDER BY SanadDate, PriceKind) AS RowNo, CAST(SUBSTRING(RIGHT('0000/00' + SanadDate, 7), 6, 2) AS INT) AS SanadNo, SanadDate, SUM(Debit) AS Debit, 
        Sum(Credit) AS Credit, PriceKind, SUM(DebitCurrencyPrice) AS DebitCurrencyPrice, SUM(CreditCurrencyPrice) AS CreditCurrencyPrice, 
        CASE WHEN ROW_NUMBER() OVER (ORDER BY SanadDate) % 26 <> 2 AND ROW_NUMBER() OVER (ORDER BY SanadDate) <> 1 THEN '   //		//' ELSE [Description] END AS [Description],
        SUM(FirstDebit) AS FirstDebit, Sum(FirstCredit) AS FirstCredit
FROM (SELECT ISNULL(SUM(ISNULL(dbo.tblSanadrad.Debit, 0)), 0) AS Debit, ISNULL(SUM(ISNULL(dbo.tblSanadrad.Credit, 0)), 0) AS Credit, 
            ISNULL(SUM(ISNULL(dbo.tblSanadrad.Debit, 0)), 0) AS FirstDebit, ISNULL(SUM(ISNULL(dbo.tblSanadrad.Credit, 0)), 0) AS FirstCredit, 0 AS PriceKind,
            '' AS SanadDate, ISNULL(SUM(CASE WHEN tblSanadRad.Debit > 0 THEN tblSanadRad.CurrencyPrice ELSE 0 END), 0) AS DebitCurrencyPrice, 
            ISNULL(SUM(CASE WHEN tblSanadRad.Credit > 0 THEN tblSanadRad.CurrencyPrice ELSE 0 END), 0) AS CreditCurrencyPrice, N'قبل از دوره' AS [Description]
        FROM dbo.tblSanadrad INNER JOIN
            dbo.tblCoding ON dbo.tblSanadrad.GAccID = dbo.tblCoding.GAccID INNER JOIN
            dbo.tblSanad ON dbo.tblSanad.GSanadID = dbo.tblSanadrad.GSanadID LEFT OUTER JOIN
            #Sdtl AS Sdtl ON dbo.tblSanadrad.GSubDetailID = Sdtl.GSubDetailID LEFT OUTER JOIN
            #Sdtl AS Sdtl_1 ON dbo.tblSanadrad.GSubDetailID5 = Sdtl_1.GSubDetailID LEFT OUTER JOIN
            #Sdtl AS Sdtl_2 ON dbo.tblSanadrad.GSubDetailID6 = Sdtl_2.GSubDetailID
        WHERE dbo.tblSanad.FinancialYear = @FinancialYear AND tblSanad.Status <> 9 AND 
            (" + SanadConds2 + @") AND 
            SUBSTRING(dbo.tblCoding.AccCode, 1, @LenCode) = @AccCode AND
            (
                (@LevelCode < 4)
                OR (@LevelCode = 4 AND Sdtl.SubDetailCode = @SubDetailCode)
                OR (@LevelCode = 5 AND Sdtl_1.SubDetailCode = @SubDetailCode)
                OR (@LevelCode = 6 AND Sdtl_2.SubDetailCode = @SubDetailCode)
            )
        UNION ALL
        SELECT dbo.tblSanadrad.Debit, dbo.tblSanadrad.Credit, 0 AS FirstDebit, 0 AS FirstCredit, CASE WHEN dbo.tblSanadrad.Debit > 0 THEN 0 ELSE 1 END AS PriceKind,
            SUBSTRING(dbo.tblSanad.SanadDate, 1, 7) AS SanadDate, CASE WHEN dbo.tblSanadrad.Debit > 0 THEN ISNULL(tblSanadRad.CurrencyPrice, 0) ELSE 0 END AS DebitCurrencyPrice,
            CASE WHEN dbo.tblSanadrad.Credit > 0 THEN ISNULL(tblSanadRad.CurrencyPrice, 0) ELSE 0 END AS CreditCurrencyPrice, N'به شرح دفتر روزنامه' AS [Description]
        FROM dbo.tblSanadrad INNER JOIN
            dbo.tblCoding ON dbo.tblSanadrad.GAccID = dbo.tblCoding.GAccID INNER JOIN
            dbo.tblSanad ON dbo.tblSanad.GSanadID = dbo.tblSanadrad.GSanadID LEFT OUTER JOIN
            #Sdtl AS Sdtl4 ON dbo.tblSanadrad.GSubDetailID = Sdtl4.GSubDetailID LEFT OUTER JOIN
            #Sdtl AS Sdtl_1 ON dbo.tblSanadrad.GSubDetailID5 = Sdtl_1.GSubDetailID LEFT OUTER JOIN
            #Sdtl AS Sdtl_2 ON dbo.tblSanadrad.GSubDetailID6 = Sdtl_2.GSubDetailID
        WHERE dbo.tblSanad.FinancialYear = @FinancialYear AND tblSanad.Status <> 9 AND 
                " + SanadConds3 + @" AND 
    SUBSTRING(dbo.tblCoding.AccCode, 1, @LenCode) = @AccCode AND
    (
        (@LevelCode < 4)
        OR (@LevelCode = 4 AND Sdtl4.SubDetailCode = @SubDetailCode)
        OR (@LevelCode = 5 AND Sdtl_1.SubDetailCode = @SubDetailCode)
        OR (@LevelCode = 6 AND Sdtl_2.SubDetailCode = @SubDetailCode)
    )) AS Dafater 
GROUP BY SanadDate, PriceKind, [Description], SanadDate
ORDER BY RowNo";
            }

            else
            {
                // Non-Edgham branch: #TmpSndNo starts its IDENTITY at 0 and stores month keys in
                // IdxLvl. In insert order these are -1 for the opening row, 0 for the
                // GFirstSanadID document, the two-digit month of every other document, 14 for
                // GCloseTempSanadID and 15 for GCloseYearSanadID. Grouped rows carry the same Idx
                // and join on Idx alone with an INNER JOIN, so a row whose Idx has no entry is
                // dropped. Example: the GFirstSanadID document plus documents in months 01 and 02
                // give SanadNo 0, 1, 2 and 3.
                SanadConds = 
@"CREATE TABLE #TmpSndNo
	(
	SndNo int NOT NULL IDENTITY (0, 1),
	IdxLvl int NOT NULL,
	SndDate nvarchar(10) NOT NULL
	)  ON [PRIMARY]

INSERT INTO #TmpSndNo (IdxLvl, SndDate) 
SELECT TOP 1 (-1), '' FROM tblSanad 

INSERT INTO #TmpSndNo (IdxLvl, SndDate) 
SELECT TOP 1 0, '' FROM tblSanad 
WHERE GSanadID IN (SELECT GFirstSanadID FROM tblGlobalValue WHERE GFirstSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear))

INSERT INTO #TmpSndNo (IdxLvl, SndDate) 
SELECT DISTINCT SubSTRING(SanadDate, 6, 2), SubSTRING(SanadDate, 1, 7) FROM tblSanad 
WHERE FinancialYear = @FinancialYear AND GSanadID NOT IN 
   (SELECT GFirstSanadID FROM tblGlobalValue WHERE GFirstSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
	UNION ALL
	SELECT GCloseTempSanadID FROM tblGlobalValue WHERE GCloseTempSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
	UNION ALL
	SELECT GCloseYearSanadID FROM tblGlobalValue WHERE GCloseYearSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear))
ORDER BY SubSTRING(SanadDate, 1, 7)

INSERT INTO #TmpSndNo (IdxLvl, SndDate) 
SELECT TOP 1 14, '' FROM tblSanad 
WHERE GSanadID IN (SELECT GCloseTempSanadID FROM tblGlobalValue WHERE GCloseTempSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear))

INSERT INTO #TmpSndNo (IdxLvl, SndDate) 
SELECT TOP 1 15, '' FROM tblSanad 
WHERE GSanadID IN (SELECT GCloseYearSanadID FROM tblGlobalValue WHERE GCloseYearSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear))

" + DPA.CommonLibrary.AHelper.SdtlCond + @"
SELECT ROW_NUMBER() OVER (ORDER BY SanadDate, #TmpSndNo.SndNo, PriceKind) AS RowNo, #TmpSndNo.SndNo AS SanadNo, SanadDate, Debit, 
        Credit, PriceKind, DebitCurrencyPrice, CreditCurrencyPrice, FirstDebit, FirstCredit, 
        CASE WHEN ROW_NUMBER() OVER (ORDER BY SanadDate) % 26 <> 2 AND ROW_NUMBER() OVER (ORDER BY SanadDate) <> 1 THEN '   //		//' ELSE [Description] END AS [Description]
FROM (SELECT SUBSTRING(SanadDate, 1, 7) AS SanadDate, SUM(Debit) AS Debit, Sum(Snd.Credit) AS Credit, PriceKind, 
		CASE WHEN Sum(Debit) > 0 THEN Sum(ISNULL(CurrencyPrice, 0)) ELSE 0 END AS DebitCurrencyPrice, 
		CASE WHEN Sum(Snd.Credit) > 0 THEN Sum(ISNULL(CurrencyPrice, 0)) ELSE 0 END AS CreditCurrencyPrice, 
		N'به شرح دفتر روزنامه' AS [Description], 0 AS FirstDebit, 0 AS FirstCredit, Idx
	FROM (	SELECT CASE WHEN Debit > 0 THEN 0 ELSE 1 END AS PriceKind, Srad.Debit, Srad.Credit, Srad.CurrencyPrice, S.SanadNo, S.SanadDate, S.FinancialYear, 
				Srad.GSubDetailID, Srad.GSubDetailID5, Srad.GSubDetailID6, Srad.GAccID, S.Status, Srad.GSanadID
		FROM  tblSanadrad AS Srad INNER JOIN dbo.tblSanad AS S ON S.GSanadID = Srad.GSanadID) AS Snd INNER JOIN
			dbo.tblCoding ON Snd.GAccID = dbo.tblCoding.GAccID INNER JOIN 
			(SELECT GFirstSanadID AS GSanadId, 0 AS Idx FROM tblGlobalValue WHERE GFirstSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
			 UNION ALL
			 SELECT GCloseTempSanadID AS GSanadId, 14 AS Idx FROM tblGlobalValue WHERE GCloseTempSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
			 UNION ALL
			 SELECT GCloseYearSanadID AS GSanadId, 15 AS Idx FROM tblGlobalValue WHERE GCloseYearSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)) AS TMPS
				ON TMPS.GSanadId = Snd.GSanadID LEFT OUTER JOIN
			#Sdtl AS Sdtl ON Snd.GSubDetailID = Sdtl.GSubDetailID LEFT OUTER JOIN
			#Sdtl AS Sdtl_1 ON Snd.GSubDetailID5 = Sdtl_1.GSubDetailID LEFT OUTER JOIN
			#Sdtl AS Sdtl_2 ON Snd.GSubDetailID6 = Sdtl_2.GSubDetailID
		WHERE Snd.FinancialYear = @FinancialYear AND Snd.Status <> 9 AND 
			" + SanadConds4 + @" AND  
			SUBSTRING(dbo.tblCoding.AccCode, 1, @LenCode) = @AccCode AND
			(
				(@LevelCode < 4)
				OR (@LevelCode = 4 AND Sdtl.SubDetailCode = @SubDetailCode)
				OR (@LevelCode = 5 AND Sdtl_1.SubDetailCode = @SubDetailCode)
				OR (@LevelCode = 6 AND Sdtl_2.SubDetailCode = @SubDetailCode)
			)
		GROUP BY SUBSTRING(SanadDate, 1, 7), PriceKind, Idx
		UNION ALL
		SELECT SanadDate, SUM(Debit) AS Debit, Sum(Credit) AS Credit, PriceKind, SUM(DebitCurrencyPrice) AS DebitCurrencyPrice, SUM(CreditCurrencyPrice) AS CreditCurrencyPrice, 
				[Description], SUM(FirstDebit) AS FirstDebit, Sum(FirstCredit) AS FirstCredit, Idx
		FROM (SELECT -1 AS Idx, ISNULL(SUM(ISNULL(dbo.tblSanadrad.Debit, 0)), 0) AS Debit, ISNULL(SUM(ISNULL(dbo.tblSanadrad.Credit, 0)), 0) AS Credit, 
				ISNULL(SUM(ISNULL(dbo.tblSanadrad.Debit, 0)), 0) AS FirstDebit, ISNULL(SUM(ISNULL(dbo.tblSanadrad.Credit, 0)), 0) AS FirstCredit, 0 AS PriceKind,
				'' AS SanadDate, ISNULL(SUM(CASE WHEN tblSanadRad.Debit > 0 THEN tblSanadRad.CurrencyPrice ELSE 0 END), 0) AS DebitCurrencyPrice, 
				ISNULL(SUM(CASE WHEN tblSanadRad.Credit > 0 THEN tblSanadRad.CurrencyPrice ELSE 0 END), 0) AS CreditCurrencyPrice, N'قبل از دوره' AS [Description]
			FROM dbo.tblSanadrad INNER JOIN
				dbo.tblCoding ON dbo.tblSanadrad.GAccID = dbo.tblCoding.GAccID INNER JOIN
				dbo.tblSanad ON dbo.tblSanad.GSanadID = dbo.tblSanadrad.GSanadID LEFT OUTER JOIN
				#Sdtl AS Sdtl ON dbo.tblSanadrad.GSubDetailID = Sdtl.GSubDetailID LEFT OUTER JOIN
				#Sdtl AS Sdtl_1 ON dbo.tblSanadrad.GSubDetailID5 = Sdtl_1.GSubDetailID LEFT OUTER JOIN
				#Sdtl AS Sdtl_2 ON dbo.tblSanadrad.GSubDetailID6 = Sdtl_2.GSubDetailID
			WHERE dbo.tblSanad.FinancialYear = @FinancialYear AND tblSanad.Status <> 9 AND 
				(" + SanadConds2 + @") AND 
				SUBSTRING(dbo.tblCoding.AccCode, 1, @LenCode) = @AccCode AND
				(
					(@LevelCode < 4)
					OR (@LevelCode = 4 AND Sdtl.SubDetailCode = @SubDetailCode)
					OR (@LevelCode = 5 AND Sdtl_1.SubDetailCode = @SubDetailCode)
					OR (@LevelCode = 6 AND Sdtl_2.SubDetailCode = @SubDetailCode)
				)
			UNION ALL
			SELECT SUBSTRING(dbo.tblSanad.SanadDate, 6, 2) AS Idx, dbo.tblSanadrad.Debit, dbo.tblSanadrad.Credit, 0 AS FirstDebit, 0 AS FirstCredit, CASE WHEN dbo.tblSanadrad.Debit > 0 THEN 0 ELSE 1 END AS PriceKind,
				SUBSTRING(dbo.tblSanad.SanadDate, 1, 7) AS SanadDate, CASE WHEN dbo.tblSanadrad.Debit > 0 THEN ISNULL(tblSanadRad.CurrencyPrice, 0) ELSE 0 END AS DebitCurrencyPrice,
				CASE WHEN dbo.tblSanadrad.Credit > 0 THEN ISNULL(tblSanadRad.CurrencyPrice, 0) ELSE 0 END AS CreditCurrencyPrice, N'به شرح دفتر روزنامه' AS [Description]
			FROM dbo.tblSanadrad INNER JOIN
				dbo.tblCoding ON dbo.tblSanadrad.GAccID = dbo.tblCoding.GAccID INNER JOIN
				dbo.tblSanad ON dbo.tblSanad.GSanadID = dbo.tblSanadrad.GSanadID LEFT OUTER JOIN
				#Sdtl AS Sdtl ON dbo.tblSanadrad.GSubDetailID = Sdtl.GSubDetailID LEFT OUTER JOIN
				#Sdtl AS Sdtl_1 ON dbo.tblSanadrad.GSubDetailID5 = Sdtl_1.GSubDetailID LEFT OUTER JOIN
				#Sdtl AS Sdtl_2 ON dbo.tblSanadrad.GSubDetailID6 = Sdtl_2.GSubDetailID
			WHERE dbo.tblSanad.FinancialYear = @FinancialYear AND tblSanad.Status <> 9 AND 
				  " + SanadConds3 + @" AND 
		SUBSTRING(dbo.tblCoding.AccCode, 1, @LenCode) = @AccCode AND
		(
			(@LevelCode < 4)
			OR (@LevelCode = 4 AND Sdtl.SubDetailCode = @SubDetailCode)
			OR (@LevelCode = 5 AND Sdtl_1.SubDetailCode = @SubDetailCode)
			OR (@LevelCode = 6 AND Sdtl_2.SubDetailCode = @SubDetailCode)
		)
		AND tblSanad.GSanadID NOT IN (	SELECT GFirstSanadID FROM tblGlobalValue WHERE GFirstSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
										UNION ALL
										SELECT GCloseTempSanadID FROM tblGlobalValue WHERE GCloseTempSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
										UNION ALL
										SELECT GCloseYearSanadID FROM tblGlobalValue WHERE GCloseYearSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear))
										) AS Dafater 
	GROUP BY SanadDate, PriceKind, [Description], Idx) AS MDaffater INNER JOIN #TmpSndNo ON MDaffater.Idx = #TmpSndNo.IdxLvl
ORDER BY RowNo

DROP TABLE #TmpSndNo
DROP TABLE #Sdtl";
            }

            // In this method the SdtlCond prefix sits inside the non-Edgham batch, after #TmpSndNo
            // has been built, but at the start of the Edgham batch.
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = SanadConds;
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            cmd.Parameters.AddWithValue("@LevelCode", LevelCode);
            cmd.Parameters.AddWithValue("@LenCode", LenCode);
            cmd.Parameters.AddWithValue("@AccCode", AccCode);
            cmd.Parameters.AddWithValue("@SubDetailCode", SubDetailCode);
            // As in SelectDafaterTajmi, the range parameters follow the ToSanadDate test.
            if (ToSanadDate == "")
            {
                cmd.Parameters.AddWithValue("@FromSanadNo", FromSanadNo);
                cmd.Parameters.AddWithValue("@ToSanadNo", ToSanadNo);
            }
            else
            {
                cmd.Parameters.AddWithValue("@FromSanadDate", FromSanadDate);
                cmd.Parameters.AddWithValue("@ToSanadDate", ToSanadDate);
            }
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            IDataReader reader = cmd.ExecuteReader();
            List<JalnovoAccModel.DafaterReportModel> moloaList = new List<JalnovoAccModel.DafaterReportModel>();
            decimal remain, remainCurrency, firstDebit, firstCredit;
            remain = remainCurrency = firstDebit = firstCredit = 0;
            // Rows come sorted by RowNo; the opening row is always RowNo 1 here.
            while (reader.Read())
            {
                JalnovoAccModel.DafaterReportModel md = new JalnovoAccModel.DafaterReportModel();
                md.RowNo = int.Parse(reader["RowNo"].ToString());
                // The opening row of either branch is RowNo 1, so the opening sums are taken from
                // it.
                if (md.RowNo == 1)
                {
                    firstDebit = decimal.Parse(reader["FirstDebit"].ToString());
                    firstCredit = decimal.Parse(reader["FirstCredit"].ToString());
                }
                md.AccCode = AccCode;
                md.AccName = AccName;
                md.SubDetailCode4 = SubDetailCode;
                md.SubDetailName4 = SubDetailName;
                md.FirstDebitPrice = firstDebit;
                md.FirstCreditPrice = firstCredit;
                // PriceKind is parsed as a byte; both monthly branches produce only 0 or 1 for it.
                md.PriceKind = byte.Parse(reader["PriceKind"].ToString());
                if (reader["CreditCurrencyPrice"] != DBNull.Value)
                    md.CreditCurrencyPrice = decimal.Parse(reader["CreditCurrencyPrice"].ToString());
                md.CreditPrice = decimal.Parse(reader["Credit"].ToString());
                if (reader["DebitCurrencyPrice"] != DBNull.Value)
                    md.DebitCurrencyPrice = decimal.Parse(reader["DebitCurrencyPrice"].ToString());
                md.DebitPrice = decimal.Parse(reader["Debit"].ToString());
                md.Description = reader["Description"].ToString();
                md.SanadDate = reader["SanadDate"].ToString();
                // A grouped month row has no single document, so the id is set to Guid.Empty.
                md.GSanadId = Guid.Empty;

                md.SanadNo = reader["SanadNo"].ToString();
                // The running balance works as in SelectDafaterTajmi; a zero balance leaves
                // Tashkhis empty.
                remain += md.DebitPrice - md.CreditPrice;
                md.RemainPrice = Math.Abs(remain);
                md.Tashkhis = remain > 0 ? "بد" : "بس";
                if (remain == 0)
                    md.Tashkhis = "";

                remainCurrency += md.DebitCurrencyPrice - md.CreditCurrencyPrice;
                md.RemainCurrencyPrice = Math.Abs(remainCurrency);

                moloaList.Add(md);
            }

            reader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return moloaList;
        }

        /// <summary>
        /// Builds balance rows like SelectTarazNew, but from temp copies. #Sanad holds the year's
        /// documents created by users in #Childs or by no one. #Sanadrad holds their lines whose
        /// every subdetail is either empty or present in #Sdtl. #Acc maps each account to its
        /// LenCode-character code and to the account that owns that code. CloseTempSanad and
        /// CloseYearSanad, when false, keep those documents out of the in-period part only. GAccId,
        /// GSubDetailId and GSubDetailId5 narrow the rows when they are not Guid.Empty.
        /// </summary>
        public static List<JalnovoAccModel.TarazModel> SelectTarazMoroor(Guid GAccId, Guid GSubDetailId, Guid GSubDetailId5, string FromSanadNo, string ToSanadNo, string FromDate, string ToDate, int LevelCode, int lenCode, int Status, Guid GFirstSanadID, int FinancialYear, bool FirstPrice, Guid GuCode, bool CloseTempSanad, bool CloseYearSanad, bool ReportYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // cmdTxt is built in stages: the temp tables, an optional before branch, the in-period
            // branch, its range filters, and finally the grouping and drops.
            string cmdTxt;
            string SanadConds;
            
            // The before-period test works as in SelectTarazNew: earlier than FromDate or the
            // GFirstSanadID document in date mode, numbered below FromSanadNo otherwise. It is
            // wrapped in parentheses where it is spliced in because it contains an OR.
            if (FromDate.Trim() != string.Empty)
                SanadConds = " #Sanad.SanadDate < @FromDate OR #Sanad.GSanadID = @GFirstSanadID";
            else
                SanadConds = " #Sanad.SanadNo < @FromSanadNo";

            // StndCondition goes into the in-period branch only, so an excluded year-end document
            // that falls before the range still counts in the before columns.
            string StndCondition = "";
            // These tblGlobalValue lookups take every closing document id, not only the ids of
            // FinancialYear.
            if(!CloseTempSanad)
                StndCondition = @"
        AND #Sanad.GSanadId NOT IN (SELECT GCloseTempSanadID FROM tblGlobalValue WHERE GCloseTempSanadID IS NOT NULL) ";
            if(!CloseYearSanad)
                StndCondition += @" 
        AND #Sanad.GSanadId NOT IN (SELECT GCloseYearSanadID FROM tblGlobalValue WHERE GCloseYearSanadID IS NOT NULL) ";

            // #Acc comes from an INNER self-join that keeps only accounts whose truncated code is
            // itself an account code. KolAccId is the id of that prefix account and becomes the
            // GAccID of the result; KolParentId is its parent. Example: with LenCode 4, account
            // '110101' maps to the '1101' account.
            string TmpAccTable = @"SELECT tblCoding.GAccID, SUBSTRING(tblCoding.AccCode, 1, @LenCode) AS AccCode, tblCoding.GParentID,
	   KolCoding.GAccID AS KolAccId, KolCoding.GParentID AS KolParentId
INTO #Acc
FROM tblCoding INNER JOIN tblCoding AS KolCoding ON SUBSTRING(tblCoding.AccCode, 1, @LenCode) = KolCoding.AccCode
";
            // A blank #Sdtl row keyed by @NG lets lines without a subdetail join to it and pass
            // the IN tests below. FinancialYear 0 disables the year test in #Sanad and in both
            // branches.
            cmdTxt = DPA.CommonLibrary.AHelper.SdtlCond + TmpAccTable + "DECLARE @NG uniqueidentifier = '00000000-0000-0000-0000-000000000000'\r\n" +
@"
SELECT GuCode INTO #Childs FROM TUA_ChildUser WHERE ParentGuCode = @GuCode
INSERT INTO #Childs (GuCode) VALUES (@NG)

INSERT INTO #Sdtl (SubDetailCode, SubDetailName, GDetailID, GSubDetailID, SubDetailID)
VALUES ('', '', @NG, @NG, 0)

SELECT * INTO #Sanad FROM tblSanad WHERE ISNULL(CreatedBy, @NG) IN (SELECT GuCode FROM #Childs) AND (FinancialYear = @FinancialYear OR @FinancialYear = 0)

SELECT tblSanadrad.* INTO #Sanadrad FROM tblSanadrad INNER JOIN #Sanad ON tblSanadrad.GSanadID = #Sanad.GSanadID
WHERE
    (
        ISNULL(GSubDetailID, @NG) = @NG
        OR ISNULL(GSubDetailID, @NG) IN (SELECT GSubDetailID FROM #Sdtl)
    )
    AND
    (
        ISNULL(GSubDetailID5, @NG) = @NG
        OR ISNULL(GSubDetailID5, @NG) IN (SELECT GSubDetailID FROM #Sdtl)
    )
    AND
    (
        ISNULL(GSubDetailID6, @NG) = @NG
        OR ISNULL(GSubDetailID6, @NG) IN (SELECT GSubDetailID FROM #Sdtl)
    )

SELECT Taraz.GAccID, KolCoding.AccCode AS KolAccCode, KolCoding.AccName AS KolAccName, GroupCoding.AccCode AS GroupAccCode, GroupCoding.AccName AS GroupAccName, 
	Taraz.AccCode, SUM(Taraz.SumDebitBefore) AS SumDebitBefore, SUM(Taraz.SumCreditBefore) AS SumCreditBefore, SUM(Taraz.SumDebitDuring) AS SumDebitDuring, 
	SUM(Taraz.SumCreditDuring) AS SumCreditDuring, ISNULL(Taraz.GSubDetailID, @NG) AS GSubDetailID, ISNULL(Taraz.GSubDetailID5, @NG) AS GSubDetailID5, 
	ISNULL(Taraz.GSubDetailID6, @NG) AS GSubDetailID6, tblCoding_1.AccName, dbo.TempKind.Title TempTitle, Sdtl.SubDetailCode   AS SubDetailCode4, Sdtl.SubDetailName AS SubDetailName4, 
	Sdtl_1.SubDetailCode AS SubDetailCode5, Sdtl_1.SubDetailName AS SubDetailName5, Sdtl_2.SubDetailCode AS SubDetailCode6, Sdtl_2.SubDetailName AS SubDetailName6, 
    SUM(Taraz.SumDebitBefore_Arzi) AS SumDebitBefore_Arzi, SUM(Taraz.SumCreditBefore_Arzi) AS SumCreditBefore_Arzi, SUM(Taraz.SumDebitDuring_Arzi) AS SumDebitDuring_Arzi, 
    SUM(Taraz.SumCreditDuring_Arzi) AS SumCreditDuring_Arzi
FROM 
(";

            // The before branch uses LevelCode thresholds 4, 5 and 6, one higher than
            // SelectTarazNew, and turns missing ids into @NG instead of leaving them NULL. There
            // is no filter parameter for the sixth-level subdetail.
            if (FirstPrice)
                cmdTxt += @"
	SELECT #Acc.KolAccId AS GAccID, #Acc.AccCode, Srad.Debit AS SumDebitBefore, 
        Srad.Credit AS SumCreditBefore, 0 AS SumDebitDuring, 0 AS SumCreditDuring,
		CASE WHEN @LevelCode < 4 THEN NULL ELSE ISNULL(Srad.GSubDetailID,  @NG) END AS GSubDetailID, 
		CASE WHEN @LevelCode < 5 THEN NULL ELSE ISNULL(Srad.GSubDetailID5, @NG) END AS GSubDetailID5, 
		CASE WHEN @LevelCode < 6 THEN NULL ELSE ISNULL(Srad.GSubDetailID6, @NG) END AS GSubDetailID6,
		CASE Srad.Debit  WHEN 0 THEN 0 ELSE Srad.CurrencyPrice END AS SumDebitBefore_Arzi, 
		CASE Srad.Credit WHEN 0 THEN 0 ELSE Srad.CurrencyPrice END AS SumCreditBefore_Arzi, 
		0 AS SumDebitDuring_Arzi, 0 AS SumCreditDuring_Arzi
	FROM #Sanadrad AS Srad INNER JOIN #Sanad ON Srad.GSanadID = #Sanad.GSanadID INNER JOIN 
		#Acc ON Srad.GAccID = #Acc.GAccID
	WHERE (#Sanad.FinancialYear = @FinancialYear OR @FinancialYear = 0) 
        AND (" + SanadConds + @") 
        AND (#Sanad.Status = @Status OR @Status = -1) 
        AND (#Acc.KolParentId = @GAccID OR #Acc.GParentID = @GAccID OR #Acc.GAccID = @GAccID OR @GAccID IS NULL) 
        AND #Sanad.Status <> 9
        AND (Srad.GSubDetailID = @GSubDetailID OR @GSubDetailID IS NULL)
        AND (Srad.GSubDetailID5 = @GSubDetailID5 OR @GSubDetailID5 IS NULL)
	UNION ALL";

            // The in-period branch repeats the account and subdetail filters. Its range filters
            // are appended next, only for the inputs that were given.
            cmdTxt += @"
	SELECT  #Acc.KolAccId AS GAccID, #Acc.AccCode, 0 AS SumDebitBefore, 0 AS SumCreditBefore, 
            Srad.Debit AS SumDebitDuring, Srad.Credit AS SumCreditDuring, 
            CASE WHEN @LevelCode < 4 THEN NULL ELSE ISNULL(Srad.GSubDetailID,  @NG) END AS GSubDetailID, 
		    CASE WHEN @LevelCode < 5 THEN NULL ELSE ISNULL(Srad.GSubDetailID5, @NG) END AS GSubDetailID5, 
		    CASE WHEN @LevelCode < 6 THEN NULL ELSE ISNULL(Srad.GSubDetailID6, @NG) END AS GSubDetailID6,
			0 AS SumDebitBefore_Arzi, 0 AS SumCreditBefore_Arzi, 
			CASE Srad.Debit  WHEN 0 THEN 0 ELSE Srad.CurrencyPrice END AS SumDebitDuring_Arzi, 
			CASE Srad.Credit WHEN 0 THEN 0 ELSE Srad.CurrencyPrice END AS SumCreditDuring_Arzi
	FROM  #Sanadrad AS Srad INNER JOIN 
			#Sanad ON Srad.GSanadID = #Sanad.GSanadID INNER JOIN
			#Acc ON Srad.GAccID = #Acc.GAccID
	WHERE   (#Sanad.FinancialYear = @FinancialYear OR @FinancialYear = 0) " + StndCondition + @"
        AND #Sanad.Status <> 9  
        AND (#Acc.KolParentId = @GAccID OR #Acc.GParentID = @GAccID OR #Acc.GAccID = @GAccID OR @GAccID IS NULL)";

            // In date mode the GFirstSanadID document is left out here because the before branch
            // already counts it.
            if (FromDate.Trim() != string.Empty)
                cmdTxt += @"
        AND (#Sanad.SanadDate BETWEEN @FromDate AND @ToDate)
        AND #Sanad.GSanadID <> @GFirstSanadID";

            // Both ranges apply when both are given; with neither, the whole year, or every year
            // when FinancialYear is 0, counts as in-period.
            if (FromSanadNo.Trim() != string.Empty)
                cmdTxt += @"
        AND (#Sanad.SanadNo BETWEEN @FromSanadNo AND @ToSanadNo)";

            // This closes the union and joins the sums back. tblCoding by truncated code and
            // TempKind are INNER joins. The parent (KolCoding), the grandparent (GroupCoding) and
            // the #Sdtl rows are LEFT joins, so missing ones give empty labels. The batch then
            // drops every temp table it used, #Sdtl included.
            cmdTxt += @"
        AND (#Sanad.Status = @Status OR @Status = -1) 
        AND (Srad.GSubDetailID = @GSubDetailID OR @GSubDetailID IS NULL)
        AND (Srad.GSubDetailID5 = @GSubDetailID5 OR @GSubDetailID5 IS NULL)) AS Taraz INNER JOIN
	dbo.tblCoding AS tblCoding_1 ON Taraz.AccCode = tblCoding_1.AccCode INNER JOIN
    dbo.TempKind ON tblCoding_1.TempKind = dbo.TempKind.Code  LEFT OUTER JOIN
    dbo.tblCoding AS KolCoding ON tblCoding_1.GParentID = KolCoding.GAccID LEFT OUTER JOIN
    dbo.tblCoding AS GroupCoding ON KolCoding.GParentID = GroupCoding.GAccID LEFT OUTER JOIN
	#Sdtl AS Sdtl ON Taraz.GSubDetailID = Sdtl.GSubDetailID LEFT OUTER JOIN
	#Sdtl AS Sdtl_1 ON Taraz.GSubDetailID5 = Sdtl_1.GSubDetailID LEFT OUTER JOIN
	#Sdtl AS Sdtl_2 ON Sdtl_2.GSubDetailID = Taraz.GSubDetailID6
GROUP BY Taraz.GAccID, Taraz.AccCode, ISNULL(Taraz.GSubDetailID, @NG), ISNULL(Taraz.GSubDetailID5, @NG), ISNULL(Taraz.GSubDetailID6, @NG), tblCoding_1.AccName, Sdtl.SubDetailCode, 
	Sdtl.SubDetailName, Sdtl_1.SubDetailCode, Sdtl_1.SubDetailName, Sdtl_2.SubDetailCode, Sdtl_2.SubDetailName, dbo.TempKind.Title, KolCoding.AccCode, KolCoding.AccName, GroupCoding.AccCode, GroupCoding.AccName
ORDER BY Taraz.AccCode, Sdtl.SubDetailCode, Sdtl_1.SubDetailCode, Sdtl_2.SubDetailCode

DROP TABLE #Sdtl
DROP TABLE #Acc
DROP TABLE #Childs
DROP TABLE #Sanad
DROP TABLE #Sanadrad";

            // A single command carries the temp-table setup, the report query and the drops
            // together.
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = cmdTxt;

            // @GFirstSanadID is bound only in date mode, the only mode whose text names it.
            if (FromDate.Trim() != string.Empty)
                cmd.Parameters.AddWithValue("@GFirstSanadID", GFirstSanadID);
            
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            cmd.Parameters.AddWithValue("@LevelCode", LevelCode);
            cmd.Parameters.AddWithValue("@lenCode", lenCode);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@Status", Status);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@FromSanadNo", FromSanadNo);
            cmd.Parameters.AddWithValue("@ToSanadNo", ToSanadNo);
            // When ReportYear is false, 0 is sent, and every "= @FinancialYear OR @FinancialYear =
            // 0" test then passes for all years.
            if (ReportYear)
                cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            else
                cmd.Parameters.AddWithValue("@FinancialYear", 0);
            // A NULL @GAccId keeps all accounts. Otherwise a line passes when the prefix account's
            // parent, the line account's parent, or the line account itself equals the id.
            if (GAccId == Guid.Empty)
                cmd.Parameters.AddWithValue("@GAccId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GAccId", GAccId);
            // Guid.Empty becomes DBNull so that the IS NULL escape in the SQL turns the filter
            // off.
            if (GSubDetailId == Guid.Empty)
                cmd.Parameters.AddWithValue("@GSubDetailId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSubDetailId", GSubDetailId);
            if (GSubDetailId5 == Guid.Empty)
                cmd.Parameters.AddWithValue("@GSubDetailId5", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSubDetailId5", GSubDetailId5);
            // Rows arrive ordered by code and subdetail codes.
            IDataReader reader = cmd.ExecuteReader();
            List<JalnovoAccModel.TarazModel> moloaList = new List<JalnovoAccModel.TarazModel>();
            while (reader.Read())
            {
                JalnovoAccModel.TarazModel md = new JalnovoAccModel.TarazModel();
                // GAccID is the prefix account's id, KolAccId in #Acc, not the id of a posted
                // line's account.
                if (reader["GAccID"] != DBNull.Value)
                    md.GAccID = new Guid(reader["GAccID"].ToString());

                if (reader["GSubDetailID"] != DBNull.Value)
                    md.GSubDetailID = new Guid(reader["GSubDetailID"].ToString());

                if (reader["GSubDetailID5"] != DBNull.Value)
                    md.GSubDetailID5 = new Guid(reader["GSubDetailID5"].ToString());

                if (reader["GSubDetailID6"] != DBNull.Value)
                    md.GSubDetailID6 = new Guid(reader["GSubDetailID6"].ToString());

                md.AccCode = reader["AccCode"].ToString();
                md.AccName = reader["AccName"].ToString();
                md.KolAccCode = reader["KolAccCode"].ToString();
                md.KolAccName = reader["KolAccName"].ToString();

                md.GroupAccCode = reader["GroupAccCode"].ToString();
                md.GroupAccName = reader["GroupAccName"].ToString();

                // At LevelCode 1 the labels shift one step up: the row's own code and name become
                // the Kol labels, and the returned Kol labels become the Group labels.
                if(LevelCode == 1)
                {
                    md.GroupAccCode = reader["KolAccCode"].ToString();
                    md.GroupAccName = reader["KolAccName"].ToString();
                    md.KolAccCode = reader["AccCode"].ToString();
                    md.KolAccName = reader["AccName"].ToString();
                }

                // At LevelCode 0 the row's own code and name are used as the Group labels, while
                // the Kol labels keep what the query returned.
                if (LevelCode == 0)
                {
                    md.GroupAccCode = reader["AccCode"].ToString();
                    md.GroupAccName = reader["AccName"].ToString();
                }
                
                // NULL subdetail labels become empty strings through DBNull.ToString().
                md.SubDetailCode4 = reader["SubDetailCode4"].ToString();
                md.SubDetailCode5 = reader["SubDetailCode5"].ToString();
                md.SubDetailCode6 = reader["SubDetailCode6"].ToString();
                md.SubDetailname4 = reader["SubDetailname4"].ToString();
                md.SubDetailname5 = reader["SubDetailname5"].ToString();
                md.SubDetailname6 = reader["SubDetailname6"].ToString();
                md.TempTitle = reader["TempTitle"].ToString();
                // The sums are parsed the same way as in SelectTarazNew, with the same exception
                // on a NULL sum.
                md.SumCreditBefore = decimal.Parse(reader["SumCreditBefore"].ToString());
                md.SumCreditDuring = decimal.Parse(reader["SumCreditDuring"].ToString());
                md.SumDebitBefore = decimal.Parse(reader["SumDebitBefore"].ToString());
                md.SumDebitDuring = decimal.Parse(reader["SumDebitDuring"].ToString());
                // The totals, the one-sided netting and the status flags follow the same rules and
                // examples as SelectTarazNew.
                md.SumCredit = md.SumCreditBefore + md.SumCreditDuring;
                md.SumDebit = md.SumDebitBefore + md.SumDebitDuring;
                md.Debitrem = (md.SumDebit - md.SumCredit) > 0 ? (md.SumDebit - md.SumCredit) : 0;
                md.Creditrem = (md.SumCredit - md.SumDebit) > 0 ? (md.SumCredit - md.SumDebit) : 0;
                md.GardeshStatus = md.SumDebitDuring + md.SumCreditDuring > 0 ? 1 : 0;
                md.MandeStatus = md.Creditrem + md.Debitrem > 0 ? 1 : 0;

                // The currency fields are netted the same way and get no status flags.
                md.SumCreditBefore_Arzi = decimal.Parse(reader["SumCreditBefore_Arzi"].ToString());
                md.SumCreditDuring_Arzi = decimal.Parse(reader["SumCreditDuring_Arzi"].ToString());
                md.SumDebitBefore_Arzi = decimal.Parse(reader["SumDebitBefore_Arzi"].ToString());
                md.SumDebitDuring_Arzi = decimal.Parse(reader["SumDebitDuring_Arzi"].ToString());
                md.SumCredit_Arzi = md.SumCreditBefore_Arzi + md.SumCreditDuring_Arzi;
                md.SumDebit_Arzi = md.SumDebitBefore_Arzi + md.SumDebitDuring_Arzi;
                md.Debitrem_Arzi = (md.SumDebit_Arzi - md.SumCredit_Arzi) > 0 ? (md.SumDebit_Arzi - md.SumCredit_Arzi) : 0;
                md.Creditrem_Arzi = (md.SumCredit_Arzi - md.SumDebit_Arzi) > 0 ? (md.SumCredit_Arzi - md.SumDebit_Arzi) : 0;
                
                moloaList.Add(md);
            }

            // The reader is closed before CloseConnection, and then the list is returned.
            reader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return moloaList;
        }

        /// <summary>
        /// Lists the lines posted to AccId, or to any account whose parent or grandparent is AccId,
        /// optionally narrowed by three subdetail ids, with optional opening rows, and keeps a
        /// running balance. #Sndd flattens each line together with its document's date, number,
        /// year, kind, status and operation id. It is already limited to creators in #Childs and to
        /// the allowed subdetails. When ReportYear is false, FinancialYear 0 is sent, which
        /// disables every year test.
        /// </summary>
        public static List<JalnovoAccModel.DafaterReportModel> SelectMororRizGardesh(Guid AccId, Guid SubDetailId, Guid SubDetailId5, Guid SubDetailId6, string FromSanadNo, string ToSanadNo, string FromDate, string ToDate, int FinancialYear, bool FirstPrice, Guid GuCode, bool ReportYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // DateConds limits the detail rows and DateConds2 the opening sums; the unqualified
            // SanadDate and SanadNo here resolve to #Sndd's columns.
            string DateConds = "";
            string DateConds2 = "";
            // As in SelectDafaterPerfect, a non-empty FromDate selects dates and ignores the
            // number inputs.
            if (FromDate.Trim() != string.Empty)
            {
                DateConds = " AND SanadDate BETWEEN @FromSanadDate AND @ToSanadDate ";
                DateConds2 = " AND SanadDate < @FromSanadDate ";
            }
            else
            {
                DateConds = " AND SanadNo BETWEEN @FromSanadNo AND @ToSanadNo ";
                DateConds2 = " AND SanadNo < @FromSanadNo ";
            }

            // The blank @NG row goes into #Sdtl first. A line then passes if it has no subdetail
            // at all, or if each of its three ids, with empty ones mapped to @NG, is found in
            // #Sdtl. #Codd is a copy of tblCoding, joined three times for the account, its parent
            // (KolCode) and its grandparent (GroupCode).
            string CdTxt =
DPA.CommonLibrary.AHelper.SdtlCond +
@"DECLARE @NG uniqueidentifier = '00000000-0000-0000-0000-000000000000'

INSERT INTO #Sdtl (SubDetailCode, SubDetailName, GDetailID, GSubDetailID, SubDetailID)
VALUES ('', '', @NG, @NG, 0)

SELECT * INTO #Codd FROM tblCoding

SELECT GuCode INTO #Childs FROM TUA_ChildUser WHERE ParentGuCode = @GuCode
INSERT INTO #Childs (GuCode) VALUES (@NG)

SELECT SanadDate, OperKind, SanadNo, FinancialYear, GOperId, [Status], tblSanadrad.* INTO #Sndd 
FROM dbo.tblSanadrad INNER JOIN dbo.tblSanad ON dbo.tblSanad.GSanadID = dbo.tblSanadrad.GSanadID
WHERE (dbo.tblSanad.FinancialYear = @FinancialYear OR @FinancialYear = 0) AND ISNULL(tblSanad.CreatedBy, @NG) IN (SELECT GuCode FROM #Childs)
    AND (
            (ISNULL(GSubDetailID, @NG) = @NG AND ISNULL(GSubDetailID5, @NG) = @NG AND ISNULL(GSubDetailID6, @NG) = @NG)
	    OR 
            (
			    ISNULL(GSubDetailID, @NG)  IN (SELECT GSubDetailID FROM #Sdtl) AND
			    ISNULL(GSubDetailID5, @NG) IN (SELECT GSubDetailID FROM #Sdtl) AND
			    ISNULL(GSubDetailID6, @NG) IN (SELECT GSubDetailID FROM #Sdtl)
		    )
        )

SELECT * FROM 
(";

            // FirstPrice adds opening rows numbered 0, one per CurrencyTypeName found among the
            // earlier lines, and none when there are no earlier lines. They carry NULL ids, empty
            // labels and the fixed Description text.
            if (FirstPrice)
                CdTxt += @"SELECT 0 AS RowNo, '' AS AccCode, N'' AS AccName, 0 AS CurrencyRate, ISNULL(SUM(ISNULL(#Sndd.Debit, 0)), 0) AS Debit, 
        ISNULL(SUM(ISNULL(#Sndd.Credit, 0)), 0) AS Credit, '' AS SanadNo, '' AS SanadDate, 0 AS OperKind, N'' AS OperName, NULL AS GOperId,
	    ISNULL(SUM(CASE WHEN #Sndd.Debit > 0 THEN #Sndd.CurrencyPrice ELSE 0 END), 0) AS DebitCurrencyPrice, 
	    ISNULL(SUM(CASE WHEN #Sndd.Credit > 0 THEN #Sndd.CurrencyPrice ELSE 0 END), 0) AS CreditCurrencyPrice, 
        N'قبل از دوره' AS Description, NULL AS GSanadId, CurrencyTypeName, N'' AS SubDetailCode4, N'' AS SubDetailName4,
        N'' AS SubDetailCode5, N'' AS SubDetailName5, N'' AS SubDetailCode6, N'' AS SubDetailName6
    FROM  #Sndd LEFT OUTER JOIN
            #Sdtl AS Sdtl ON #Sndd.GSubDetailID = Sdtl.GSubDetailID LEFT OUTER JOIN
            #Sdtl AS Sdtl_1 ON #Sndd.GSubDetailID5 = Sdtl_1.GSubDetailID LEFT OUTER JOIN
            #Sdtl AS Sdtl_2 ON #Sndd.GSubDetailID6 = Sdtl_2.GSubDetailID LEFT OUTER JOIN
            #Codd ON #Sndd.GAccID = #Codd.GAccID LEFT OUTER JOIN
            #Codd AS KolCode ON KolCode.GAccID = #Codd.GParentID LEFT OUTER JOIN
            #Codd AS GroupCode ON GroupCode.GAccID = KolCode.GParentID LEFT OUTER JOIN
            dbo.CurrencyType ON CurrencyType.GCurrencyTypeID = #Sndd.GCurrencyTypeID
    WHERE (#Sndd.FinancialYear = @FinancialYear OR @FinancialYear = 0) AND 
            #Sndd.Status <> 9 AND 
            (#Codd.GAccID = @GAccId OR KolCode.GAccID = @GAccId OR GroupCode.GAccID = @GAccId) AND
            (Sdtl.GSubDetailId   = @GSubDetailId  OR @GSubDetailId IS NULL)  AND
	        (Sdtl_1.GSubDetailId = @GSubDetailId5 OR @GSubDetailId5 IS NULL) AND
	        (Sdtl_2.GSubDetailId = @GSubDetailId6 OR @GSubDetailId6 IS NULL) 
        " + DateConds2 + @"
    GROUP BY CurrencyTypeName
    UNION ALL";

            // Detail rows are numbered in order of date, OperKind, document number and line id.
            // The outer ORDER BY RowNo puts the opening rows first.
            CdTxt += @"
    SELECT ROW_NUMBER() OVER (ORDER BY #Sndd.SanadDate, #Sndd.OperKind, #Sndd.SanadNo, #Sndd.GSanadradId) AS RowNo, 
         #Codd.AccCode, #Codd.AccName, #Sndd.CurrencyRate, #Sndd.Debit, #Sndd.Credit, #Sndd.SanadNo, 
        #Sndd.SanadDate, #Sndd.OperKind, dbo.OperKind.Title AS OperName, #Sndd.GOperId, 
        CASE WHEN #Sndd.Debit > 0 THEN ISNULL(#Sndd.CurrencyPrice, 0) ELSE 0 END AS DebitCurrencyPrice, 
        CASE WHEN #Sndd.Credit > 0 THEN ISNULL(#Sndd.CurrencyPrice, 0) ELSE 0 END AS CreditCurrencyPrice, 
		#Sndd.Description, #Sndd.GSanadID, CurrencyTypeName, Sdtl.SubDetailCode AS SubDetailCode4, Sdtl.SubDetailName AS SubDetailName4,
	    Sdtl_1.SubDetailCode AS SubDetailCode5, Sdtl_1.SubDetailName AS SubDetailName5, Sdtl_2.SubDetailCode AS SubDetailCode6, Sdtl_2.SubDetailName AS SubDetailName6
    FROM #Sndd LEFT OUTER JOIN
        dbo.OperKind ON #Sndd.OperKind = dbo.OperKind.Code LEFT OUTER JOIN
        #Sdtl AS Sdtl ON #Sndd.GSubDetailID = Sdtl.GSubDetailID LEFT OUTER JOIN
        #Sdtl AS Sdtl_1 ON #Sndd.GSubDetailID5 = Sdtl_1.GSubDetailID LEFT OUTER JOIN
        #Sdtl AS Sdtl_2 ON #Sndd.GSubDetailID6 = Sdtl_2.GSubDetailID LEFT OUTER JOIN
        #Codd ON #Sndd.GAccID = #Codd.GAccID LEFT OUTER JOIN
        #Codd AS KolCode ON KolCode.GAccID = #Codd.GParentID LEFT OUTER JOIN
        #Codd AS GroupCode ON GroupCode.GAccID = KolCode.GParentID LEFT OUTER JOIN
        dbo.CurrencyType ON CurrencyType.GCurrencyTypeID = #Sndd.GCurrencyTypeID
    WHERE (#Sndd.FinancialYear = @FinancialYear OR @FinancialYear = 0) AND 
        #Sndd.Status <> 9 AND 
        (#Codd.GAccID = @GAccId OR KolCode.GAccID = @GAccId OR GroupCode.GAccID = @GAccId) AND
        (Sdtl.GSubDetailId = @GSubDetailId OR @GSubDetailId IS NULL)    AND
	    (Sdtl_1.GSubDetailId = @GSubDetailId5 OR @GSubDetailId5 IS NULL) AND
	    (Sdtl_2.GSubDetailId = @GSubDetailId6 OR @GSubDetailId6 IS NULL) 
        " + DateConds + @") AS Dafater 
ORDER BY RowNo";

            // The command text holds the #Sndd setup and the report query together.
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = CdTxt;
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            // @GAccId has no NULL escape in this SQL, so AccId is always compared with the
            // account, its parent and its grandparent.
            cmd.Parameters.AddWithValue("@GAccId", AccId);
            // Subdetail ids equal to Guid.Empty become DBNull, which turns their filters off.
            if (SubDetailId == Guid.Empty)
                cmd.Parameters.AddWithValue("@GSubDetailId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSubDetailId", SubDetailId);
            if (SubDetailId5 == Guid.Empty)
                cmd.Parameters.AddWithValue("@GSubDetailId5", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSubDetailId5", SubDetailId5);
            if (SubDetailId6 == Guid.Empty)
                cmd.Parameters.AddWithValue("@GSubDetailId6", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSubDetailId6", SubDetailId6);

            // Only the parameters of the chosen mode are bound, under the same FromDate test as
            // the conditions.
            if (FromDate.Trim() == string.Empty)
            {
                cmd.Parameters.AddWithValue("@FromSanadNo", FromSanadNo);
                cmd.Parameters.AddWithValue("@ToSanadNo", ToSanadNo);
            }
            else
            {
                cmd.Parameters.AddWithValue("@FromSanadDate", FromDate);
                cmd.Parameters.AddWithValue("@ToSanadDate", ToDate);
            }
            // Sending 0 when ReportYear is false opens every year test.
            if (ReportYear)
                cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            else
                cmd.Parameters.AddWithValue("@FinancialYear", 0);
            IDataReader reader = cmd.ExecuteReader();
            List<JalnovoAccModel.DafaterReportModel> moloaList = new List<JalnovoAccModel.DafaterReportModel>();
            decimal remain, remainCurrency;
            remain = remainCurrency = 0;
            // The rows arrive sorted by RowNo, which the running balance relies on.
            while (reader.Read())
            {
                JalnovoAccModel.DafaterReportModel md = new JalnovoAccModel.DafaterReportModel();
                // On detail rows, AccCode and AccName are the actual line account's values, so one
                // report can mix the children of AccId.
                md.AccCode = reader["AccCode"].ToString();
                md.AccName = reader["AccName"].ToString();
                md.SubDetailCode4 = reader["SubDetailCode4"].ToString();
                md.SubDetailCode5 = reader["SubDetailCode5"].ToString();
                md.SubDetailCode6 = reader["SubDetailCode6"].ToString();
                md.SubDetailName4 = reader["SubDetailName4"].ToString();
                md.SubDetailName5 = reader["SubDetailName5"].ToString();
                md.SubDetailName6 = reader["SubDetailName6"].ToString();
                // CreditCurrencyPrice and CurrencyRate are NULL-guarded; opening rows carry a
                // CurrencyRate of 0.
                if (reader["CreditCurrencyPrice"] != DBNull.Value)
                    md.CreditCurrencyPrice = decimal.Parse(reader["CreditCurrencyPrice"].ToString());
                if (reader["CurrencyRate"] != DBNull.Value)
                    md.CurrencyRate = decimal.Parse(reader["CurrencyRate"].ToString());
                md.CreditPrice = decimal.Parse(reader["Credit"].ToString());
                md.DebitCurrencyPrice = decimal.Parse(reader["DebitCurrencyPrice"].ToString());
                md.DebitPrice = decimal.Parse(reader["Debit"].ToString());
                md.Description = reader["Description"].ToString();

                md.SanadDate = reader["SanadDate"].ToString();
                // Opening rows have NULL document and operation ids and an OperKind of 0.
                if (reader["GSanadId"] != DBNull.Value)
                    md.GSanadId = new Guid(reader["GSanadId"].ToString());
                if (reader["GOperId"] != DBNull.Value)
                    md.GOperId = new Guid(reader["GOperId"].ToString());
                if (reader["OperKind"] != DBNull.Value)
                    md.OperKind = byte.Parse(reader["OperKind"].ToString());
                // OperName comes from the LEFT join to OperKind, so an unknown kind gives an empty
                // string.
                md.OperKindName = reader["OperName"].ToString();
                md.SanadNo = reader["SanadNo"].ToString();
                md.CurrencyTypeName = reader["CurrencyTypeName"].ToString();
                // The running balance starts from the opening rows' sums. A zero balance leaves
                // Tashkhis empty, and the currency balance keeps only its absolute value.
                remain += md.DebitPrice - md.CreditPrice;
                md.RemainPrice = Math.Abs(remain);
                md.Tashkhis = remain > 0 ? "بد" : "بس";
                if (remain == 0)
                    md.Tashkhis = "";

                remainCurrency += md.DebitCurrencyPrice - md.CreditCurrencyPrice;
                md.RemainCurrencyPrice = Math.Abs(remainCurrency);

                moloaList.Add(md);
            }

            reader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return moloaList;
        }

        public static List<JalnovoAccModel.TarazModel> SelectGardesh1Hesab(string FromSanadNo, string ToSanadNo, string FromDate, string ToDate, Guid GSubDetailId, Guid GSubDetailId5, Guid GFirstSanadID, int FinancialYear, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The before test is earlier than FromDate in date mode, or numbered below FromSanadNo
            // otherwise; the text below adds "OR the GFirstSanadID document" to it.
            string SanadConds;
            if (FromDate.Trim() != string.Empty)
                SanadConds = " tblSanad.SanadDate < @FromDate";
            else
                SanadConds = " tblSanad.SanadNo < @FromSanadNo";


            // Each branch already groups by the id pair, and the outer query groups again after
            // the LEFT joins to #Sdtl for codes and names. Rows are ordered by the two subdetail
            // codes.
            string cmdTxt = DPA.CommonLibrary.AHelper.SdtlCond +
@"SELECT Taraz.GSubDetailID, Sdtl.SubDetailCode AS SubDetailCode4, Sdtl.SubDetailName AS SubDetailName4,
    Taraz.GSubDetailID5, Sdtl_1.SubDetailCode AS SubDetailCode5, Sdtl_1.SubDetailName AS SubDetailName5,
    SUM(Taraz.SumDebitBefore) AS SumDebitBefore, SUM(Taraz.SumCreditBefore) AS SumCreditBefore, SUM(Taraz.SumDebitDuring) AS SumDebitDuring, SUM(Taraz.SumCreditDuring) AS SumCreditDuring 
FROM (
	SELECT ISNULL(@GSubDetailID, dbo.tblSanadrad.GSubDetailID) AS GSubDetailID, ISNULL(@GSubDetailID5, dbo.tblSanadrad.GSubDetailID5) AS GSubDetailID5, 
            SUM(tblSanadrad.Debit) AS SumDebitBefore, SUM(tblSanadrad.Credit) AS SumCreditBefore, 0 AS SumDebitDuring, 0 AS SumCreditDuring 
	FROM tblSanadrad INNER JOIN tblSanad ON tblSanadrad.GSanadID = tblSanad.GSanadID
	WHERE (tblSanad.FinancialYear = @FinancialYear) AND (" + SanadConds + @" OR tblSanad.GSanadID = @GFirstSanadID) AND  tblSanad.Status <> 9 AND 
          (dbo.tblSanadrad.GSubDetailID = @GSubDetailID OR @GSubDetailID IS NULL) AND
          (dbo.tblSanadrad.GSubDetailID5 = @GSubDetailID5 OR @GSubDetailID5 IS NULL)
	GROUP BY ISNULL(@GSubDetailID, dbo.tblSanadrad.GSubDetailID), ISNULL(@GSubDetailID5, dbo.tblSanadrad.GSubDetailID5)
	UNION ALL
	SELECT  ISNULL(@GSubDetailID, dbo.tblSanadrad.GSubDetailID) AS GSubDetailID, ISNULL(@GSubDetailID5, dbo.tblSanadrad.GSubDetailID5) AS GSubDetailID5, 
            0 AS SumDebitBefore, 0 AS SumCreditBefore, SUM(dbo.tblSanadrad.Debit) AS SumDebitDuring, SUM(dbo.tblSanadrad.Credit) AS SumCreditDuring
	FROM  dbo.tblSanadrad INNER JOIN dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID
	WHERE (tblSanad.FinancialYear = @FinancialYear) AND tblSanad.Status <> 9 AND 
          (dbo.tblSanadrad.GSubDetailID = @GSubDetailID OR @GSubDetailID IS NULL) AND
          (dbo.tblSanadrad.GSubDetailID5 = @GSubDetailID5 OR @GSubDetailID5 IS NULL)";

            // Both ranges apply when both are given; with neither, the in-period part covers the
            // whole year except the GFirstSanadID document.
            if (FromDate.Trim() != string.Empty)
                cmdTxt += @" AND
    (tblSanad.SanadDate BETWEEN @FromDate AND @ToDate)";

            if (FromSanadNo.Trim() != string.Empty)
                cmdTxt += @" AND
    (tblSanad.SanadNo BETWEEN @FromSanadNo AND @ToSanadNo)";
                    
            // This closes the in-period branch by leaving out the GFirstSanadID document.
            cmdTxt += @" AND tblSanad.GSanadID <> @GFirstSanadID
	GROUP BY ISNULL(@GSubDetailID, dbo.tblSanadrad.GSubDetailID), ISNULL(@GSubDetailID5, dbo.tblSanadrad.GSubDetailID5)
)  AS Taraz LEFT OUTER JOIN
	#Sdtl AS Sdtl ON Taraz.GSubDetailID = Sdtl.GSubDetailID LEFT OUTER JOIN
	#Sdtl AS Sdtl_1 ON Taraz.GSubDetailID5 = Sdtl_1.GSubDetailID
GROUP BY Taraz.GSubDetailID, Sdtl.SubDetailCode, Sdtl.SubDetailName, Taraz.GSubDetailID5, Sdtl_1.SubDetailCode, Sdtl_1.SubDetailName
ORDER BY SubDetailCode4, SubDetailCode5";

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = cmdTxt;
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            // @GFirstSanadID is always bound because both branches name it in every mode.
            cmd.Parameters.AddWithValue("@GFirstSanadID", GFirstSanadID);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@FromSanadNo", FromSanadNo);
            cmd.Parameters.AddWithValue("@ToSanadNo", ToSanadNo);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // Guid.Empty is sent as DBNull, which turns off both the filter and the ISNULL
            // replacement.
            if (GSubDetailId == Guid.Empty)
                cmd.Parameters.AddWithValue("@GSubDetailId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSubDetailId", GSubDetailId);
            if (GSubDetailId5 == Guid.Empty)
                cmd.Parameters.AddWithValue("@GSubDetailId5", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSubDetailId5", GSubDetailId5);
            IDataReader reader = cmd.ExecuteReader();
            List<JalnovoAccModel.TarazModel> moloaList = new List<JalnovoAccModel.TarazModel>();
            // One model is created per subdetail pair, in the order of the subdetail codes.
            while (reader.Read())
            {
                JalnovoAccModel.TarazModel md = new JalnovoAccModel.TarazModel();
                // A NULL subdetail id, which a line without one gives when there is no id filter,
                // leaves the model's id at its default.
                if (reader["GSubDetailId"] != DBNull.Value)
                    md.GSubDetailID = new Guid(reader["GSubDetailId"].ToString());
                // The fifth-level id follows the same NULL rule as the first-level one.
                if (reader["GSubDetailID5"] != DBNull.Value)
                    md.GSubDetailID5 = new Guid(reader["GSubDetailID5"].ToString());
                // Labels come from the LEFT joins, so unknown ids give empty strings.
                md.SubDetailCode4 = reader["SubDetailCode4"].ToString();
                md.SubDetailCode5 = reader["SubDetailCode5"].ToString();
                md.SubDetailname4 = reader["SubDetailname4"].ToString();
                md.SubDetailname5 = reader["SubDetailname5"].ToString();
                // The sums are parsed from text, and a NULL sum would throw.
                md.SumCreditBefore = decimal.Parse(reader["SumCreditBefore"].ToString());
                md.SumCreditDuring = decimal.Parse(reader["SumCreditDuring"].ToString());
                md.SumDebitBefore = decimal.Parse(reader["SumDebitBefore"].ToString());
                md.SumDebitDuring = decimal.Parse(reader["SumDebitDuring"].ToString());
                // The netting and status flags follow the rules and examples in SelectTarazNew.
                md.SumCredit = md.SumCreditBefore + md.SumCreditDuring;
                md.SumDebit = md.SumDebitBefore + md.SumDebitDuring;
                md.Debitrem = (md.SumDebit - md.SumCredit) > 0 ? (md.SumDebit - md.SumCredit) : 0;
                md.Creditrem = (md.SumCredit - md.SumDebit) > 0 ? (md.SumCredit - md.SumDebit) : 0;
                // GardeshStatus and MandeStatus are the last fields set before the model is added.
                md.GardeshStatus = md.SumDebitDuring + md.SumCreditDuring > 0 ? 1 : 0;
                md.MandeStatus = md.Creditrem + md.Debitrem > 0 ? 1 : 0;
                moloaList.Add(md);
            }

            reader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return moloaList;
        }

        /// <summary>
        /// Produces the same sums as SelectGardesh1Hesab, further split per account, with each row
        /// labelled by its parent account (KolCoding). The batch has no SdtlCond prefix and returns
        /// subdetail ids instead of subdetail names.
        /// </summary>
        public static List<JalnovoAccModel.TarazModel> SelectGardesh1Hesab_Detail(string FromSanadNo, string ToSanadNo, string FromDate, string ToDate, Guid GSubDetailId, Guid GSubDetailId5, Guid GFirstSanadID, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The before-period test is chosen exactly as in SelectGardesh1Hesab.
            string SanadConds;
            if (FromDate.Trim() != string.Empty)
                SanadConds = " tblSanad.SanadDate < @FromDate";
            else
                SanadConds = " tblSanad.SanadNo < @FromSanadNo";


            // Each branch groups by the id pair and the account. The LEFT join to KolCoding keeps
            // accounts that have no parent, with empty Kol labels. Rows are ordered by account
            // code.
            string cmdTxt = "SELECT KolCoding.AccCode AS KolAccCode, KolCoding.AccName AS KolAccName, Taraz.AccCode, Taraz.AccName, SUM(Taraz.SumDebitBefore) AS SumDebitBefore, \r\n" +
"    SUM(Taraz.SumCreditBefore) AS SumCreditBefore, SUM(Taraz.SumDebitDuring) AS SumDebitDuring, SUM(Taraz.SumCreditDuring) AS SumCreditDuring, GSubDetailID, GSubDetailID5\r\n" +
"FROM (SELECT ISNULL(@GSubDetailID, dbo.tblSanadrad.GSubDetailID) AS GSubDetailID, ISNULL(@GSubDetailID5, dbo.tblSanadrad.GSubDetailID5) AS GSubDetailID5,\r\n" +
"            tblSanadrad.GAccId, dbo.tblCoding.AccCode, tblCoding.AccName, tblCoding.GParentID, SUM(tblSanadrad.Debit) AS SumDebitBefore, \r\n" +
"            SUM(tblSanadrad.Credit) AS SumCreditBefore, 0 AS SumDebitDuring, 0 AS SumCreditDuring\r\n" +
"	FROM dbo.tblSanadrad INNER JOIN dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID INNER JOIN\r\n" +
"			dbo.tblCoding ON dbo.tblSanadrad.GAccID = dbo.tblCoding.GAccID\r\n" +
"	WHERE (tblSanad.FinancialYear = @FinancialYear) AND (" + SanadConds + @" OR tblSanad.GSanadID = @GFirstSanadID) AND  tblSanad.Status <> 9 AND 
          (dbo.tblSanadrad.GSubDetailID = @GSubDetailID OR @GSubDetailID IS NULL) AND
          (dbo.tblSanadrad.GSubDetailID5 = @GSubDetailID5 OR @GSubDetailID5 IS NULL)
	GROUP BY ISNULL(@GSubDetailID, dbo.tblSanadrad.GSubDetailID), ISNULL(@GSubDetailID5, dbo.tblSanadrad.GSubDetailID5), tblSanadrad.GAccId, tblCoding.AccCode, tblCoding.AccName, tblCoding.GParentID
	UNION ALL
	SELECT  ISNULL(@GSubDetailID, dbo.tblSanadrad.GSubDetailID) AS GSubDetailID, ISNULL(@GSubDetailID5, dbo.tblSanadrad.GSubDetailID5) AS GSubDetailID5,
            tblSanadrad.GAccId, dbo.tblCoding.AccCode, tblCoding.AccName, tblCoding.GParentID, 0 AS SumDebitBefore, 0 AS SumCreditBefore, 
            SUM(dbo.tblSanadrad.Debit) AS SumDebitDuring, SUM(dbo.tblSanadrad.Credit) AS SumCreditDuring
	FROM  dbo.tblSanadrad INNER JOIN dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID INNER JOIN
			dbo.tblCoding ON dbo.tblSanadrad.GAccID = dbo.tblCoding.GAccID
	WHERE (tblSanad.FinancialYear = @FinancialYear) AND tblSanad.Status <> 9 AND 
          (dbo.tblSanadrad.GSubDetailID = @GSubDetailID OR @GSubDetailID IS NULL) AND
          (dbo.tblSanadrad.GSubDetailID5 = @GSubDetailID5 OR @GSubDetailID5 IS NULL)";

            if (FromDate.Trim() != string.Empty)
                cmdTxt += @" AND
    (tblSanad.SanadDate BETWEEN @FromDate AND @ToDate)";

            if (FromSanadNo.Trim() != string.Empty)
                cmdTxt += @" AND
    (tblSanad.SanadNo BETWEEN @FromSanadNo AND @ToSanadNo)";
                    
            // The GFirstSanadID exclusion and the final grouping close the batch in the same way
            // as SelectGardesh1Hesab.
            cmdTxt += @" AND tblSanad.GSanadID <> @GFirstSanadID
	GROUP BY ISNULL(@GSubDetailID, dbo.tblSanadrad.GSubDetailID), ISNULL(@GSubDetailID5, dbo.tblSanadrad.GSubDetailID5), tblSanadrad.GAccId, tblCoding.AccCode, tblCoding.AccName, tblCoding.GParentID) AS Taraz LEFT OUTER JOIN
	dbo.tblCoding AS KolCoding ON Taraz.GParentID = KolCoding.GAccId 
GROUP BY KolCoding.AccCode, KolCoding.AccName, Taraz.AccCode, Taraz.AccName, GSubDetailID, GSubDetailID5
ORDER BY Taraz.AccCode";

            // This method binds no @GuCode, because its text has no prefix that could read it.
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = cmdTxt;
            // @GFirstSanadID is bound in every mode.
            cmd.Parameters.AddWithValue("@GFirstSanadID", GFirstSanadID);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@FromSanadNo", FromSanadNo);
            cmd.Parameters.AddWithValue("@ToSanadNo", ToSanadNo);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            if (GSubDetailId == Guid.Empty)
                cmd.Parameters.AddWithValue("@GSubDetailId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSubDetailId", GSubDetailId);
            if (GSubDetailId5 == Guid.Empty)
                cmd.Parameters.AddWithValue("@GSubDetailId5", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSubDetailId5", GSubDetailId5);
            IDataReader reader = cmd.ExecuteReader();
            List<JalnovoAccModel.TarazModel> moloaList = new List<JalnovoAccModel.TarazModel>();
            while (reader.Read())
            {
                JalnovoAccModel.TarazModel md = new JalnovoAccModel.TarazModel();
                // NULL ids leave the model's ids at their defaults.
                if (reader["GSubDetailId"] != DBNull.Value)
                    md.GSubDetailID = new Guid(reader["GSubDetailId"].ToString());
                if (reader["GSubDetailID5"] != DBNull.Value)
                    md.GSubDetailID5 = new Guid(reader["GSubDetailID5"].ToString());
                // The Kol labels are empty strings for accounts that have no parent.
                md.AccCode = reader["AccCode"].ToString();
                md.AccName = reader["AccName"].ToString();
                md.KolAccCode = reader["KolAccCode"].ToString();
                md.KolAccName = reader["KolAccName"].ToString();
                // The sums are parsed from text, and a NULL sum would throw.
                md.SumCreditBefore = decimal.Parse(reader["SumCreditBefore"].ToString());
                md.SumCreditDuring = decimal.Parse(reader["SumCreditDuring"].ToString());
                md.SumDebitBefore = decimal.Parse(reader["SumDebitBefore"].ToString());
                md.SumDebitDuring = decimal.Parse(reader["SumDebitDuring"].ToString());
                // The netting and flags work as in SelectTarazNew.
                md.SumCredit = md.SumCreditBefore + md.SumCreditDuring;
                md.SumDebit = md.SumDebitBefore + md.SumDebitDuring;
                md.Debitrem = (md.SumDebit - md.SumCredit) > 0 ? (md.SumDebit - md.SumCredit) : 0;
                md.Creditrem = (md.SumCredit - md.SumDebit) > 0 ? (md.SumCredit - md.SumDebit) : 0;
                md.GardeshStatus = md.SumDebitDuring + md.SumCreditDuring > 0 ? 1 : 0;
                md.MandeStatus = md.Creditrem + md.Debitrem > 0 ? 1 : 0;
                moloaList.Add(md);
            }

            reader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return moloaList;
        }

        /// <summary>
        /// Compares two periods per truncated account code. The Before columns sum OldYear's range
        /// from the Old inputs, and the During columns sum CurrentYear's range. Each range is by
        /// date when its own From date is non-empty and by document number otherwise, so the two
        /// periods can use different modes. Status -1 means any status, Status 9 is always
        /// excluded, and an empty FromCode disables the code range.
        /// </summary>
        public static List<JalnovoAccModel.TarazModel> SelectTarazCompare(string FromSanadNo, string ToSanadNo, string FromDate, string ToDate, int OldYear, string FromSanadNoOld, string ToSanadNoOld, string FromDateOld, string ToDateOld, string FromCode, string ToCode, int LevelCode, int LenCode, int Status, int CurrentYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // SanadConds is the old period's range test and SanadConds2 the current period's.
            string SanadConds = "";
            string SanadConds2 = "";
            // The old period's mode depends only on FromDateOld.
            if(FromDateOld.Trim() != string.Empty)
                SanadConds = " tblSanad.SanadDate BETWEEN @FromDateOld AND @ToDateOld";
            else
                SanadConds = " tblSanad.SanadNo BETWEEN @FromSanadNoOld AND @ToSanadNoOld";

            // The current period's mode depends only on FromDate.
            if (FromDate.Trim() != string.Empty)
                SanadConds2 = " tblSanad.SanadDate BETWEEN @FromDate AND @ToDate";
            else
                SanadConds2 = " tblSanad.SanadNo BETWEEN @FromSanadNo AND @ToSanadNo";

            // Each branch sums per truncated code, and the outer query joins tblCoding and
            // TempKind with INNER joins. A truncated code that is not itself an account, or has no
            // TempKind, therefore yields no row. The parent account is LEFT joined for the Kol
            // labels.
            string cmdTxt = "SELECT KolCoding.AccCode AS KolAccCode, KolCoding.AccName AS KolAccName, Taraz.AccCode, tblCoding.AccName, SUM(Taraz.SumDebitBefore) AS SumDebitBefore, SUM(Taraz.SumCreditBefore) AS SumCreditBefore, \r\n" +
"    SUM(Taraz.SumDebitDuring) AS SumDebitDuring, SUM(Taraz.SumCreditDuring) AS SumCreditDuring, dbo.TempKind.Title TempTitle\r\n" +
"FROM (\r\n" +
"	SELECT SUBSTRING(tblCoding.AccCode, 1, @LenCode) AS AccCode, SUM(tblSanadrad.Debit) AS SumDebitBefore, \r\n" +
"           SUM(tblSanadrad.Credit) AS SumCreditBefore, 0 AS SumDebitDuring, 0 AS SumCreditDuring\r\n" +
"	FROM tblSanadrad INNER JOIN tblSanad ON tblSanadrad.GSanadID = tblSanad.GSanadID INNER JOIN \r\n" +
"		tblCoding ON tblSanadrad.GAccID = tblCoding.GAccID\r\n" +
"	WHERE tblSanad.FinancialYear = @OldYear AND (tblSanad.Status = @Status OR @Status = -1) \r\n" +
"          AND (SUBSTRING(tblCoding.AccCode, 1, @LenCode) BETWEEN @FromCode AND @ToCode OR @FromCode = '') AND tblSanad.Status <> 9\r\n" +
"          AND " + SanadConds + " \r\n" +
"	GROUP BY SUBSTRING(tblCoding.AccCode, 1, @LenCode)\r\n" +
"	UNION ALL\r\n" +
"	SELECT SUBSTRING(dbo.tblCoding.AccCode, 1, @LenCode) AS AccCode, 0 AS SumDebitBefore, 0 AS SumCreditBefore, \r\n" +
"           SUM(dbo.tblSanadrad.Debit) AS SumDebitDuring, SUM(dbo.tblSanadrad.Credit) AS SumCreditDuring\r\n" +
"	FROM   dbo.tblSanadrad INNER JOIN dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID INNER JOIN\r\n" +
"		   dbo.tblCoding ON dbo.tblSanadrad.GAccID = dbo.tblCoding.GAccID\r\n" +
"	WHERE tblSanad.FinancialYear = @FinancialYear AND tblSanad.Status <> 9 AND \r\n" +
"          (SUBSTRING(tblCoding.AccCode, 1, @LenCode) BETWEEN @FromCode AND @ToCode OR @FromCode = '') \r\n" +
"          AND " + SanadConds2 + " AND (tblSanad.Status = @Status OR @Status = -1) \r\n" +
"    GROUP BY SUBSTRING(dbo.tblCoding.AccCode, 1, @LenCode))  AS Taraz INNER JOIN\r\n" +
"	dbo.tblCoding ON Taraz.AccCode = tblCoding.AccCode INNER JOIN\r\n" +
"    dbo.TempKind ON tblCoding.TempKind = dbo.TempKind.Code  LEFT OUTER JOIN\r\n" +
"        dbo.tblCoding AS KolCoding ON tblCoding.GParentID = KolCoding.GAccID\r\n" +
"GROUP BY Taraz.AccCode, tblCoding.AccName, dbo.TempKind.Title, KolCoding.AccCode, KolCoding.AccName\r\n" +
"ORDER BY Taraz.AccCode";
            // All range parameters for both modes and both years are bound, whichever mode each
            // period uses.
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = cmdTxt;
            cmd.Parameters.AddWithValue("@LevelCode", LevelCode);
            cmd.Parameters.AddWithValue("@LenCode", LenCode);
            cmd.Parameters.AddWithValue("@Status", Status);
            cmd.Parameters.AddWithValue("@FromCode", FromCode);
            cmd.Parameters.AddWithValue("@ToCode", ToCode);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@FromSanadNo", FromSanadNo);
            cmd.Parameters.AddWithValue("@ToSanadNo", ToSanadNo);
            // @FinancialYear carries CurrentYear; OldYear is bound separately below as @OldYear.
            cmd.Parameters.AddWithValue("@FinancialYear", CurrentYear);
            cmd.Parameters.AddWithValue("@FromDateOld", FromDateOld);
            cmd.Parameters.AddWithValue("@ToDateOld", ToDateOld);
            cmd.Parameters.AddWithValue("@FromSanadNoOld", FromSanadNoOld);
            cmd.Parameters.AddWithValue("@ToSanadNoOld", ToSanadNoOld);
            cmd.Parameters.AddWithValue("@OldYear", OldYear);
            // There is one row per account code that had lines in either period, sorted by code.
            IDataReader reader = cmd.ExecuteReader();
            List<JalnovoAccModel.TarazModel> moloaList = new List<JalnovoAccModel.TarazModel>();
            while (reader.Read())
            {
                JalnovoAccModel.TarazModel md = new JalnovoAccModel.TarazModel();
                md.AccCode = reader["AccCode"].ToString();
                md.AccName = reader["AccName"].ToString();
                md.KolAccCode = reader["KolAccCode"].ToString();
                md.KolAccName = reader["KolAccName"].ToString();
                md.TempTitle = reader["TempTitle"].ToString();
                // Before and During here mean the old and the current period, not the part before
                // and within one range.
                md.SumDebitBefore = decimal.Parse(reader["SumDebitBefore"].ToString());
                md.SumCreditBefore = decimal.Parse(reader["SumCreditBefore"].ToString());
                
                // Each pair is netted to one side. Example: an old debit of 900 and credit of 400
                // become SumDebitBefore 500 and SumCreditBefore 0. Equal sums fall to the else
                // branch and give zero on both sides.
                if (md.SumDebitBefore > md.SumCreditBefore)
                {
                    md.SumDebitBefore -= md.SumCreditBefore;
                    md.SumCreditBefore = decimal.Zero;
                }
                else
                {
                    md.SumCreditBefore -= md.SumDebitBefore;
                    md.SumDebitBefore = decimal.Zero;
                }

                // The current period's pair is read and netted the same way.
                md.SumDebitDuring = decimal.Parse(reader["SumDebitDuring"].ToString());
                md.SumCreditDuring = decimal.Parse(reader["SumCreditDuring"].ToString());

                // The same rule applies, so equal sums leave both current columns at zero.
                if (md.SumDebitDuring > md.SumCreditDuring)
                {
                    md.SumDebitDuring -= md.SumCreditDuring;
                    md.SumCreditDuring = decimal.Zero;
                }
                else
                {
                    md.SumCreditDuring -= md.SumDebitDuring;
                    md.SumDebitDuring = decimal.Zero;
                }

                // Debitrem and Creditrem are the current net minus the old net on each side, and
                // they can be negative. Example: an old net debit of 500 and a current net debit
                // of 800 give Debitrem 300 and Creditrem 0. An old net credit of 200 and a current
                // net debit of 800 give Debitrem 800 and Creditrem -200.
                md.Debitrem = md.SumDebitDuring - md.SumDebitBefore;
                md.Creditrem = md.SumCreditDuring - md.SumCreditBefore;
                moloaList.Add(md);
            }

            reader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return moloaList;
        }

        /// <summary>
        /// Runs usp_FillTalilHesab with the account, the optional subdetail ids, both range pairs
        /// and the year, and maps each returned row to a RahgiriHesabModel. FillTahlilHesab calls
        /// the same procedure with the same parameters but does not read its rows.
        /// </summary>
        public static List<JalnovoAccModel.RahgiriHesabModel> FillTalilHesab(Guid GAccId, Guid GSubDetailId, Guid GSubDetailId5, Guid GSubDetailId6, string FromSanadNo, string ToSanadNo, string FromDate, string ToDate, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The procedure's range handling is its own; all four bounds are passed through
            // unchanged.
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "[dbo].[usp_FillTalilHesab]";
            cmd.CommandType = CommandType.StoredProcedure;
            // GAccId has no empty check and is always sent as given.
            cmd.Parameters.AddWithValue("@GAccId", GAccId);
            // Subdetail ids equal to Guid.Empty are sent as NULL, the same rule the built queries
            // use.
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
            cmd.Parameters.AddWithValue("@FromSanadNo", FromSanadNo);
            cmd.Parameters.AddWithValue("@ToSanadNo", ToSanadNo);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // Each row becomes one model, in the order the procedure returns them.
            IDataReader reader = cmd.ExecuteReader();
            List<JalnovoAccModel.RahgiriHesabModel> moloaList = new List<JalnovoAccModel.RahgiriHesabModel>();
            while (reader.Read())
            {
                JalnovoAccModel.RahgiriHesabModel md = new JalnovoAccModel.RahgiriHesabModel();
                // NULL ids leave the model's defaults in place.
                if (reader["GSanadId"] != DBNull.Value)
                    md.GSanadId = new Guid(reader["GSanadId"].ToString());
                if (reader["GSanadradId"] != DBNull.Value)
                    md.GSanadradId = new Guid(reader["GSanadradId"].ToString());
                if (reader["OperKind"] != DBNull.Value)
                    md.OperKind = byte.Parse(reader["OperKind"].ToString());
                if (reader["GOperId"] != DBNull.Value)
                    md.GOperId = new Guid(reader["GOperId"].ToString());
                // RowNo is parsed without a NULL check, so the procedure must return it on every
                // row.
                md.RowNo = int.Parse(reader["RowNo"].ToString());
                md.SanadDate = reader["SanadDate"].ToString();
                md.SanadNo = reader["SanadNo"].ToString();
                md.AccCode = reader["AccCode"].ToString();
                md.AccName = reader["AccName"].ToString();
                // The procedure's SubDetailCode and SubDetailName columns land in the fourth-level
                // fields.
                md.SubDetailCode4 = reader["SubDetailCode"].ToString();
                md.SubDetailName4 = reader["SubDetailName"].ToString();
                md.SubDetailCode5 = reader["SubDetailCode5"].ToString();
                md.SubDetailName5 = reader["SubDetailName5"].ToString();
                md.SubDetailCode6 = reader["SubDetailCode6"].ToString();
                md.SubDetailName6 = reader["SubDetailName6"].ToString();
                // Credit and Debit must be non-null, because decimal.Parse throws on the empty
                // string a NULL would give.
                md.CreditPrice = decimal.Parse(reader["Credit"].ToString());
                md.DebitPrice = decimal.Parse(reader["Debit"].ToString());
                md.Description = reader["Description"].ToString();
                moloaList.Add(md);
            }

            reader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return moloaList;
        }

        /// <summary>
        /// Calls usp_SelectRahgiriHesab with the same parameters as FillTalilHesab and maps rows
        /// the same way, except that RowNo is not read.
        /// </summary>
        public static List<JalnovoAccModel.RahgiriHesabModel> SelectRahgiriHesab(Guid GAccId, Guid GSubDetailId, Guid GSubDetailId5, Guid GSubDetailId6, string FromSanadNo, string ToSanadNo, string FromDate, string ToDate, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The same Guid.Empty-to-NULL rule applies to the three subdetail parameters.
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "[dbo].[usp_SelectRahgiriHesab]";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GAccId", GAccId);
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
            cmd.Parameters.AddWithValue("@FromSanadNo", FromSanadNo);
            cmd.Parameters.AddWithValue("@ToSanadNo", ToSanadNo);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // The rows are mapped in the order the procedure returns them.
            IDataReader reader = cmd.ExecuteReader();
            List<JalnovoAccModel.RahgiriHesabModel> moloaList = new List<JalnovoAccModel.RahgiriHesabModel>();
            while (reader.Read())
            {

                JalnovoAccModel.RahgiriHesabModel md = new JalnovoAccModel.RahgiriHesabModel();
                if (reader["GSanadId"] != DBNull.Value)
                    md.GSanadId = new Guid(reader["GSanadId"].ToString());
                if (reader["GSanadradId"] != DBNull.Value)
                    md.GSanadradId = new Guid(reader["GSanadradId"].ToString());
                if (reader["OperKind"] != DBNull.Value)
                    md.OperKind = byte.Parse(reader["OperKind"].ToString());
                if (reader["GOperId"] != DBNull.Value)
                    md.GOperId = new Guid(reader["GOperId"].ToString());
                // SanadDate and SanadNo are kept as text.
                md.SanadDate = reader["SanadDate"].ToString();
                md.SanadNo = reader["SanadNo"].ToString();
                md.AccCode = reader["AccCode"].ToString();
                md.AccName = reader["AccName"].ToString();
                // SubDetailCode and SubDetailName again fill the fourth-level fields.
                md.SubDetailCode4 = reader["SubDetailCode"].ToString();
                md.SubDetailName4 = reader["SubDetailName"].ToString();
                md.SubDetailCode5 = reader["SubDetailCode5"].ToString();
                md.SubDetailName5 = reader["SubDetailName5"].ToString();
                md.SubDetailCode6 = reader["SubDetailCode6"].ToString();
                md.SubDetailName6 = reader["SubDetailName6"].ToString();
                md.CreditPrice = decimal.Parse(reader["Credit"].ToString());
                md.DebitPrice = decimal.Parse(reader["Debit"].ToString());
                md.Description = reader["Description"].ToString();
                moloaList.Add(md);
            }

            reader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return moloaList;
        }

        /// <summary>
        /// Calls usp_SelectRahgiriHesab_Old and maps its rows to DafaterReportModel, including the
        /// per-row FirstCreditPrice and FirstDebitPrice. Unlike the ledger builders above, it
        /// computes no running balance.
        /// </summary>
        public static List<JalnovoAccModel.DafaterReportModel> SelectRahgiriHesab_Old(Guid GAccId, Guid GSubDetailId, Guid GSubDetailId5, Guid GSubDetailId6, string FromSanadNo, string ToSanadNo, string FromDate, string ToDate, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The parameters are the same as for the other Rahgiri calls.
            cmd.CommandText = "[dbo].[usp_SelectRahgiriHesab_Old]";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GAccId", GAccId);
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
            cmd.Parameters.AddWithValue("@FromSanadNo", FromSanadNo);
            cmd.Parameters.AddWithValue("@ToSanadNo", ToSanadNo);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // Rows are mapped directly, with no running state kept between them.
            IDataReader reader = cmd.ExecuteReader();
            List<JalnovoAccModel.DafaterReportModel> moloaList = new List<JalnovoAccModel.DafaterReportModel>();
            while (reader.Read())
            {

                JalnovoAccModel.DafaterReportModel md = new JalnovoAccModel.DafaterReportModel();
                md.AccCode = reader["AccCode"].ToString();
                md.AccName = reader["AccName"].ToString();
                md.SubDetailCode4 = reader["SubDetailCode"].ToString();
                md.SubDetailName4 = reader["SubDetailName"].ToString();
                md.SubDetailCode5 = reader["SubDetailCode5"].ToString();
                md.SubDetailName5 = reader["SubDetailName5"].ToString();
                md.SubDetailCode6 = reader["SubDetailCode6"].ToString();
                md.SubDetailName6 = reader["SubDetailName6"].ToString();
                md.CreditPrice = decimal.Parse(reader["Credit"].ToString());
                md.DebitPrice = decimal.Parse(reader["Debit"].ToString());
                // The opening amounts come from the procedure on every row and must be non-null.
                md.FirstCreditPrice = decimal.Parse(reader["FirstCreditPrice"].ToString());
                md.FirstDebitPrice = decimal.Parse(reader["FirstDebitPrice"].ToString());
                md.Description = reader["Description"].ToString();
                md.SanadDate = reader["SanadDate"].ToString();
                if (reader["GSanadId"] != DBNull.Value)
                    md.GSanadId = new Guid(reader["GSanadId"].ToString());
                if (reader["OperKind"] != DBNull.Value)
                    md.OperKind = byte.Parse(reader["OperKind"].ToString());
                // RowNo is parsed without a NULL check.
                md.RowNo = int.Parse(reader["RowNo"].ToString());
                md.SanadNo = reader["SanadNo"].ToString();
                moloaList.Add(md);
            }

            reader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return moloaList;
        }

        /// <summary>
        /// Calls usp_TahlilHesabSelectReport and maps each row to a TahlilHesabModel. Besides
        /// amounts and labels, each model carries the master line id, the creator GuCode, uName and
        /// CreateByUser. These are the ids that InsertTahlilHesab and DeleteTahlilHesab take back.
        /// </summary>
        public static List<JalnovoAccModel.TahlilHesabModel> SelectTahlilHesab(Guid GAccId, Guid GSubDetailId, Guid GSubDetailId5, Guid GSubDetailId6, string FromSanadNo, string ToSanadNo, string FromDate, string ToDate, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The same account, subdetail, range and year parameters are sent as for the Rahgiri
            // procedures.
            cmd.CommandText = "[dbo].[usp_TahlilHesabSelectReport]";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GAccId", GAccId);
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
            cmd.Parameters.AddWithValue("@FromSanadNo", FromSanadNo);
            cmd.Parameters.AddWithValue("@ToSanadNo", ToSanadNo);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // One model is created per returned row.
            IDataReader reader = cmd.ExecuteReader();
            List<JalnovoAccModel.TahlilHesabModel> moloaList = new List<JalnovoAccModel.TahlilHesabModel>();
            while (reader.Read())
            {

                JalnovoAccModel.TahlilHesabModel md = new JalnovoAccModel.TahlilHesabModel();
                md.AccCode = reader["AccCode"].ToString();
                md.AccName = reader["AccName"].ToString();
                md.SubDetailCode4 = reader["SubDetailCode"].ToString();
                md.SubDetailName4 = reader["SubDetailName"].ToString();
                md.SubDetailCode5 = reader["SubDetailCode5"].ToString();
                md.SubDetailName5 = reader["SubDetailName5"].ToString();
                md.SubDetailCode6 = reader["SubDetailCode6"].ToString();
                md.SubDetailName6 = reader["SubDetailName6"].ToString();
                md.CreditPrice = decimal.Parse(reader["Credit"].ToString());
                md.DebitPrice = decimal.Parse(reader["Debit"].ToString());
                md.Description = reader["Description"].ToString();
                md.SanadDate = reader["SanadDate"].ToString();
                if (reader["GSanadId"] != DBNull.Value)
                    md.GSanadId = new Guid(reader["GSanadId"].ToString());
                // GMasterSanadradId is the key that DeleteTahlilHesab removes rows by.
                if (reader["GMasterSanadradId"] != DBNull.Value)
                    md.GMasterSanadradId = new Guid(reader["GMasterSanadradId"].ToString());
                if (reader["GSanadradId"] != DBNull.Value)
                    md.GSanadradId = new Guid(reader["GSanadradId"].ToString());
                if (reader["OperKind"] != DBNull.Value)
                    md.OperKind = byte.Parse(reader["OperKind"].ToString());
                md.SanadNo = reader["SanadNo"].ToString();
                // A NULL creator leaves GuCode at its default.
                if (reader["GuCode"] != DBNull.Value)
                    md.GuCode = new Guid(reader["GuCode"].ToString());
                md.uName = reader["uName"].ToString();
                // bool.Parse accepts the 'True' or 'False' text that a bit value gives through
                // ToString(); a NULL leaves the default.
                if (reader["CreateByUser"] != DBNull.Value)
                    md.CreateByUser = bool.Parse(reader["CreateByUser"].ToString());
                moloaList.Add(md);
            }

            reader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return moloaList;
        }

        /// <summary>
        /// Runs the same usp_FillTalilHesab as FillTalilHesab, but with ExecuteNonQuery, so any
        /// rows the procedure returns are discarded.
        /// </summary>
        public static void FillTahlilHesab(Guid GAccId, Guid GSubDetailId, Guid GSubDetailId5, Guid GSubDetailId6, string FromSanadNo, string ToSanadNo, string FromDate, string ToDate, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The procedure name and every parameter match FillTalilHesab.
            cmd.CommandText = "[dbo].[usp_FillTalilHesab]";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GAccId", GAccId);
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
            cmd.Parameters.AddWithValue("@FromSanadNo", FromSanadNo);
            cmd.Parameters.AddWithValue("@ToSanadNo", ToSanadNo);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // Only the execution itself counts here; nothing comes back to the caller.
            cmd.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        
        /// <summary>
        /// Sends each item of LstTahlil to usp_TalilSanadInsert, one call per item, under a fresh
        /// GTahlilSanadID. If a call fails, the items before it have already been sent, and the
        /// rest are not. An empty list sends nothing. A null list throws at the foreach.
        /// </summary>
        public static void InsertTahlilHesab(List<JalnovoAccModel.TahlilHesabModel> LstTahlil, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The command object is reused for every item; only its parameters change.
            cmd.CommandText = "[dbo].[usp_TalilSanadInsert]";
            cmd.CommandType = CommandType.StoredProcedure;
            
            // The items are sent in list order.
            foreach(JalnovoAccModel.TahlilHesabModel item in LstTahlil)
            {
                // Clear drops the previous item's values so that each parameter name appears once
                // per call.
                cmd.Parameters.Clear();
                // A new id is made for every row here, not taken from the item.
                cmd.Parameters.AddWithValue("@GTahlilSanadID", Guid.NewGuid());
                cmd.Parameters.AddWithValue("@GSanadID", item.GSanadId);
                cmd.Parameters.AddWithValue("@GMasterSanadradID", item.GMasterSanadradId);
                cmd.Parameters.AddWithValue("@GSanadradID", item.GSanadradId);
                cmd.Parameters.AddWithValue("@Debit", item.DebitPrice);
                cmd.Parameters.AddWithValue("@Credit", item.CreditPrice);
                // AccKind is always 1, and the company and currency type ids are always Guid.Empty
                // for these rows.
                cmd.Parameters.AddWithValue("@AccKind", 1);
                cmd.Parameters.AddWithValue("@Description", item.Description);
                // CurrencyPrice is the sum of the item's two currency amounts, since only one side
                // is normally set.
                cmd.Parameters.AddWithValue("@CurrencyPrice", item.CreditCurrencyPrice + item.DebitCurrencyPrice);
                // CurrencyRate divides the currency amount by the base amount, with a guard for
                // zero. Example: DebitPrice 0, CreditPrice 500 and CreditCurrencyPrice 10 give
                // CurrencyPrice 10 and CurrencyRate 10 / 500 = 0.02. Zero amounts give a rate of 0
                // instead of a division by zero.
                cmd.Parameters.AddWithValue("@CurrencyRate", (item.DebitPrice + item.CreditPrice == 0) ? 0 : (item.CreditCurrencyPrice + item.DebitCurrencyPrice) / (item.DebitPrice + item.CreditPrice));
                // GCompanyID is fixed to Guid.Empty rather than taken from the item.
                cmd.Parameters.AddWithValue("@GCompanyID", Guid.Empty);
                cmd.Parameters.AddWithValue("@GAccID", item.GAccID);
                cmd.Parameters.AddWithValue("@GSubDetailID", item.GSubdetailId4);
                cmd.Parameters.AddWithValue("@GSubDetailID5", item.GSubdetailId5);
                cmd.Parameters.AddWithValue("@GSubDetailID6", item.GSubdetailId6);
                cmd.Parameters.AddWithValue("@GCurrencyTypeID", Guid.Empty);
                cmd.Parameters.AddWithValue("@CreateByUser", item.CreateByUser);
                cmd.Parameters.AddWithValue("@GuCode", item.GuCode);
                // Each item is its own round trip.
                cmd.ExecuteNonQuery();
            }

            // The connection is handed back only after every item has been sent.
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Removes, through usp_TalilSanadDeleteByGMasterSanadradID, the rows stored under one
        /// master line id. This is the GMasterSanadradId that InsertTahlilHesab writes and
        /// SelectTahlilHesab reads back.
        /// </summary>
        public static void DeleteTahlilHesab(Guid GMasterSanadradID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The procedure takes only the master line id.
            cmd.CommandText = "[dbo].[usp_TalilSanadDeleteByGMasterSanadradID]";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@GMasterSanadradID", GMasterSanadradID);                
            // The number of rows affected is not returned to the caller.
            cmd.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

    }
}
