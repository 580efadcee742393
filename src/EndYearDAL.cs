/// This DAL is for Selecting Debit and Credit from DB 
/// So We use a datareader to fill values of a Model straightly from Database

using System;
using System.Data.SqlClient;
using System.Data;

using JalnovoAccModel;
using System.Collections.Generic;


namespace CaldaNia
{
    /// <summary>
    /// Static data-access class for the year-end and month-end closing steps. Reads return either
    /// the stored ID of a closing, opening or temporary-closing voucher, yes/no checks, or lists of
    /// per-account totals still out of balance. Writes either store such an ID in tblGlobalValue or
    /// CloseAccSanadNo, or delete a voucher and clear the stored ID. Each method takes an optional
    /// connection, transaction and database name, builds its command through
    /// DorsanexConnectionManager.ConfigureCommand, and passes the connection and transaction to
    /// CloseConnection before returning.
    /// </summary>
    public sealed class EndYearDAL
    {
        /// <summary>
        /// The constructor is private and every member is static, so the class is only used through
        /// its static methods.
        /// </summary>
        private EndYearDAL()
        { }
        #region SelectCloseAccount
        /// <summary>
        /// Returns the GSanadIDTemp stored in CloseAccSanadNo for one year and month. The caller
        /// gets null when no row exists for that pair, DBNull.Value when a row exists but the
        /// column is NULL, and the stored value otherwise. UpdateCloseTempAcc writes this column
        /// and the monthly DeleteCloseTempSanad overload clears it.
        /// </summary>
        public static object SelectCloseAccountSanadTemp(int FinancialYear, int AccMonth, 
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The same connection, transaction and database name are passed to both
            // ConfigureCommand and CloseConnection. A caller that wants several of these calls in
            // one unit of work passes the same sqlcon and sqlTran to each.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT TOP 1 [GSanadIDTemp] From [CloseAccSanadNo] Where AccYear = @AccYear And [AccMonth] = @AccMonth";

            cmd.Parameters.AddWithValue("@AccYear", FinancialYear);
            cmd.Parameters.AddWithValue("@AccMonth", AccMonth);

            // ExecuteScalar reads only the first column of the first row. With no matching row it
            // returns null rather than DBNull, which is why the result stays an object.
            object res = cmd.ExecuteScalar();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return res;
        }
        /// <summary>
        /// Same lookup as SelectCloseAccountSanadTemp, but it returns the GSanadIDOk column that
        /// UpdateCloseOkAcc writes. The result is null for a missing year/month row and
        /// DBNull.Value when the column is empty.
        /// </summary>
        public static object SelectCloseAccountSanadOk(int FinancialYear, int AccMonth, 
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT TOP 1 [GSanadIDOk] From [CloseAccSanadNo] Where AccYear = @AccYear And [AccMonth] = @AccMonth";

            cmd.Parameters.AddWithValue("@AccYear", FinancialYear);
            cmd.Parameters.AddWithValue("@AccMonth", AccMonth);

            object res = cmd.ExecuteScalar();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return res;
        }
        /// <summary>
        /// Reports whether SelectSanadForCloseAccount(FinancialYear) would return at least one row.
        /// Both queries use the same joins, filter, grouping and HAVING test, so this is a cheap
        /// existence check before building the full list.
        /// </summary>
        public static bool HaveSanadForCloseAccount(int FinancialYear, 
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            
            #region Command Text
            // Lines of TempKind '2' accounts in the year are grouped by account, kind, the three
            // sub-detail IDs and currency type. A NULL in any of these is folded into a fixed
            // placeholder GUID, so NULL and that placeholder land in one group. A group is
            // reported when its total debit differs from its total credit. Example: one group with
            // Debit 300 and Credit 300 is skipped, while a group with Debit 300 and Credit 120
            // yields a row. TOP 1 is applied after HAVING, so the scalar is the literal 1 from the
            // first such group.
            cmd.CommandText =
@"SELECT TOP 1 1 
FROM dbo.tblCoding INNER JOIN dbo.tblSanadrad ON dbo.tblCoding.GAccID = dbo.tblSanadrad.GAccID INNER JOIN 
	dbo.tblSanad On tblSanad.GSanadID = tblSanadrad.GSanadID 
WHERE  (dbo.tblCoding.TempKind = '2') And (tblSanad.FinancialYear = @FinancialYear ) 
GROUP BY dbo.tblSanadrad.GAccID, dbo.tblCoding.AccKind, 
    ISNULL(dbo.tblSanadrad.GSubDetailID, '00000000-0000-0000-0000-000000000000'), 
	ISNULL(dbo.tblSanadrad.GSubDetailID5, '00000000-0000-0000-0000-000000000000'), 
    ISNULL(dbo.tblSanadrad.GSubDetailID6, '00000000-0000-0000-0000-000000000000'), 
	ISNULL(dbo.tblSanadrad.GCurrencyTypeID, '00000000-0000-0000-0000-000000000000')
HAVING ISNULL(SUM(dbo.tblSanadrad.Debit), 0) <> ISNULL(SUM(dbo.tblSanadrad.Credit), 0)";
            #endregion
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            
            bool haveSanad = false;

            // No unbalanced group gives a null scalar. The literal 1 turns into the string "1",
            // which is the only value treated as true.
            object obj = cmd.ExecuteScalar();
            if (obj != null && obj.ToString() == "1")
                haveSanad = true;
            

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return haveSanad;
        }
        /// <summary>
        /// Returns GCloseTempSanadID from tblGlobalValue for the year. It is null when the year has
        /// no row and DBNull.Value after DeleteCloseTempSanad has cleared it.
        /// UpdateTblGlobalValue_CloseSanad is the writer.
        /// </summary>
        public static object SelectCloseAccountSanad(int FinancialYear, 
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT TOP 1 GCloseTempSanadID From tblGlobalValue Where FinancialYear = @FinancialYear";

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            object res = cmd.ExecuteScalar();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return res;
        }
        #endregion

        #region SelectCloseYear
        /// <summary>
        /// Returns GCloseYearSanadID for the year from tblGlobalValue.
        /// UpdateTblGlobalValue_CloseYear sets it and DeleteCloseYearSanad clears it. Results
        /// follow the same null/DBNull rules as the other scalar lookups.
        /// </summary>
        public static object SelectCloseYearSanad(int FinancialYear, 
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT TOP 1 GCloseYearSanadID FROM tblGlobalValue Where FinancialYear = @FinancialYear";

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            object res = cmd.ExecuteScalar();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return res;
        }
        /// <summary>
        /// This overload reads CloseAccSanadNo rather than tblGlobalValue and returns the same
        /// GSanadIDOk column as SelectCloseAccountSanadOk, keyed by year and month.
        /// </summary>
        public static object SelectCloseYearSanad(int FinancialYear, int AccMonth, 
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT TOP 1 GSanadIDOk FROM CloseAccSanadNo Where AccYear = @FinancialYear And [AccMonth] = @AccMonth";

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@AccMonth", AccMonth);

            object res = cmd.ExecuteScalar();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return res;
        }
        #endregion

        #region DeleteSanad
        /// <summary>
        /// Removes a yearly temporary-closing voucher and clears its pointer in tblGlobalValue. The
        /// three statements run one after another with no rollback here. If a later statement
        /// fails, the earlier deletes stand unless the caller's transaction undoes them. A GUID
        /// that matches nothing deletes no rows, but the pointer for the year is still cleared.
        /// </summary>
        public static void DeleteCloseTempSanad(Guid GClosesanadID, int FinancialYear, 
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            SqlCommand cmd1 = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            SqlCommand cmd2 = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The voucher's lines in tblSanadRad are deleted before its header in tblSanad, so no
            // line keyed to the removed GSanadID is left behind.
            cmd.CommandText = "Delete From tblSanadRad Where GSanadID = @GSanadID";
            cmd.Parameters.AddWithValue("@GSanadID", GClosesanadID);
            cmd.ExecuteNonQuery();

            cmd1.CommandText = "Delete From tblSanad Where GSanadID = @GSanadID";
            cmd1.Parameters.AddWithValue("@GSanadID", GClosesanadID);
            cmd1.ExecuteNonQuery();

            // After this, SelectCloseAccountSanad for the year returns DBNull.Value.
            cmd2.CommandText = "Update tblGlobalValue Set GCloseTempSanadID = null Where FinancialYear = @FinancialYear";
            cmd2.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd2.ExecuteNonQuery();

            // Each command was configured separately, so each command's connection is handed to
            // CloseConnection, always with the same transaction.
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            DorsanexConnectionManager.CloseConnection(cmd1.Connection, sqlTran);
            DorsanexConnectionManager.CloseConnection(cmd2.Connection, sqlTran);

        }
        /// <summary>
        /// Monthly form of the delete. Lines and header are removed the same way, then only
        /// GSanadIDTemp of the matching CloseAccSanadNo row is cleared. GSanadIDOk for that month
        /// is not touched.
        /// </summary>
        public static void DeleteCloseTempSanad(Guid GClosesanadID, int FinancialYear, int AccMonth, 
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            SqlCommand cmd1 = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            SqlCommand cmd2 = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "Delete From tblSanadRad Where GSanadID = @GSanadID";
            cmd.Parameters.AddWithValue("@GSanadID", GClosesanadID);
            cmd.ExecuteNonQuery();

            cmd1.CommandText = "Delete From tblSanad Where GSanadID = @GSanadID";
            cmd1.Parameters.AddWithValue("@GSanadID", GClosesanadID);
            cmd1.ExecuteNonQuery();

            // If no CloseAccSanadNo row exists for the year and month, this update changes zero
            // rows and raises no error.
            cmd2.CommandText = "Update [CloseAccSanadNo] Set [GSanadIDTemp] = null Where AccYear = @FinancialYear And [AccMonth] = @AccMonth ";
            cmd2.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd2.Parameters.AddWithValue("@AccMonth", AccMonth);
            cmd2.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            DorsanexConnectionManager.CloseConnection(cmd1.Connection, sqlTran);
            DorsanexConnectionManager.CloseConnection(cmd2.Connection, sqlTran);


        }
        /// <summary>
        /// Removes the year-end closing voucher and clears GCloseYearSanadID for the year, in the
        /// same lines-then-header-then-pointer order as the temporary-close delete.
        /// </summary>
        public static void DeleteCloseYearSanad(Guid GClosesanadID, int FinancialYear, 
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            SqlCommand cmd1 = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            SqlCommand cmd2 = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "Delete From tblSanadRad Where GSanadID = @GSanadID";
            cmd.Parameters.AddWithValue("@GSanadID", GClosesanadID);
            cmd.ExecuteNonQuery();

            cmd1.CommandText = "Delete From tblSanad Where GSanadID = @GSanadID";
            cmd1.Parameters.AddWithValue("@GSanadID", GClosesanadID);
            cmd1.ExecuteNonQuery();

            // Only the year-close pointer is cleared. GCloseTempSanadID and GFirstSanadID in the
            // same tblGlobalValue row keep their values.
            cmd2.CommandText = "Update tblGlobalValue Set GCloseYearSanadID = null Where FinancialYear = @FinancialYear";
            cmd2.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd2.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            DorsanexConnectionManager.CloseConnection(cmd1.Connection, sqlTran);
            DorsanexConnectionManager.CloseConnection(cmd2.Connection, sqlTran);
        }
        /// <summary>
        /// Removes the opening voucher whose ID SelectFirstSanad returns, using the same three-step
        /// order, and clears GFirstSanadID.
        /// </summary>
        public static void DeleteFirstSanad(Guid GFirstsanadID, int FinancialYear, 
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            SqlCommand cmd1 = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            SqlCommand cmd2 = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "DELETE FROM tblSanadRad Where GSanadID = @GSanadID";
            cmd.Parameters.AddWithValue("@GSanadID", GFirstsanadID);
            cmd.ExecuteNonQuery();

            cmd1.CommandText = "DELETE FROM tblSanad Where GSanadID = @GSanadID";
            cmd1.Parameters.AddWithValue("@GSanadID", GFirstsanadID);
            cmd1.ExecuteNonQuery();

            // After this, UpdateTblGlobalValue_FirstSanad can store a new opening voucher ID. That
            // method updates the existing row for the year rather than inserting a second one.
            cmd2.CommandText = "UPDATE tblGlobalValue SET GFirstSanadID = NULL Where FinancialYear = @FinancialYear";
            cmd2.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd2.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            DorsanexConnectionManager.CloseConnection(cmd1.Connection, sqlTran);
            DorsanexConnectionManager.CloseConnection(cmd2.Connection, sqlTran);
        }
        #endregion

        #region Other
        /// <summary>
        /// True when the year holds at least one tblSanad header whose Status is not '1' or '2'.
        /// </summary>
        public static bool SanadHaveTemp(int FinancialYear, 
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Under NOT IN, a row with a NULL Status is not counted, because comparing NULL gives
            // unknown rather than true.
            cmd.CommandText = "SELECT TOP 1 1 FROM tblSanad WHERE FinancialYear = @FinancialYear AND Status NOT IN ('1', '2')";

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            bool haveTemp = false;

            object obj = cmd.ExecuteScalar();
            // The query yields either no row, giving null and false, or the literal 1, giving "1"
            // and true.
            if (obj != null && obj.ToString() == "1")
                haveTemp = true;
            

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return haveTemp;
        }
        /// <summary>
        /// Same check, limited to headers dated on or before toDate.
        /// </summary>
        public static bool SanadHaveTemp(int FinancialYear, string toDate, 
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // toDate is sent as a string parameter. It must be in a form that compares correctly
            // with SanadDate, otherwise headers are wrongly included or left out.
            cmd.CommandText = "SELECT TOP 1 1 FROM tblSanad WHERE FinancialYear = @FinancialYear  And SanadDate <= @SanadDate AND Status NOT IN ('1', '2')";

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@SanadDate", toDate);

            bool haveTemp = false;

            object obj = cmd.ExecuteScalar();
            if (obj != null && obj.ToString() == "1")
                haveTemp = true;


            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return haveTemp;
        }
        /// <summary>
        /// True when the year has at least one voucher whose lines do not balance. Lines are joined
        /// to their header and summed per GSanadID.
        /// </summary>
        public static bool SanadHaventAlign(int FinancialYear, 
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // SUM skips NULLs. If every Debit of a voucher is NULL, SUM(Debit) is NULL, the <>
            // test is unknown and that voucher is not reported. Example: lines with Debit
            // 100/Credit 0 and Debit 0/Credit 90 give 100 against 90, so the voucher is reported.
            cmd.CommandText = @"SELECT tblSanad.GSanadID FROM tblSanad INNER JOIN tblSanadrad ON tblSanad.GSanadID = tblSanadrad.GSanadID
WHERE FinancialYear = @FinancialYear 
GROUP BY tblSanad.GSanadID
HAVING SUM(Debit) <> SUM(Credit)";
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            bool haveSanad = false;

            // Only whether a first row exists matters. Each unbalanced voucher produces a row, but
            // reading stops after one.
            IDataReader dr = cmd.ExecuteReader();

            if (dr.Read())
                haveSanad = true;

            // The reader is closed before the connection is handed to CloseConnection.
            dr.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return haveSanad;
        }

        /// <summary>
        /// Date-limited form of the same check. It uses TOP 1 1 with ExecuteScalar instead of a
        /// reader, so true means the scalar came back as the literal 1.
        /// </summary>
        public static bool SanadHaventAlign(int FinancialYear, string toDate,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Only headers dated on or before @SanadDate are summed. The NULL-sum rule of the
            // undated form applies here as well.
            cmd.CommandText = @"SELECT TOP 1 1 FROM tblSanad INNER JOIN tblSanadrad ON tblSanad.GSanadID = tblSanadrad.GSanadID
 WHERE FinancialYear = @FinancialYear And SanadDate <= @SanadDate 
GROUP BY tblSanad.GSanadID
HAVING SUM(Debit) <> SUM(Credit)";
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@SanadDate", toDate);

            bool haveSanad = false;
            object obj = cmd.ExecuteScalar();
            if (obj != null && obj.ToString() == "1")
                haveSanad = true;

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return haveSanad;
        }
        #endregion

        #region SelectSanadradForClose
        /// <summary>
        /// Builds the per-account totals that a temporary-accounts close has to zero out, for
        /// TempKind '2' accounts in the year. The Tafzil flags and GUIDs for sub-detail levels 4 to
        /// 6 decide, level by level, whether rows keep their own sub-detail ID or are forced to one
        /// value before grouping. Only groups whose debit and credit totals differ are returned,
        /// mapped by ConvertDataRowToObject.
        /// </summary>
        public static List<SanadradModel> SelectSanadForCloseAccount(int FinancialYear, bool Tafzil4, Guid GSubDetailID, 
            bool Tafzil5, Guid GSubDetailID5, bool Tafzil6, Guid GSubDetailID6, 
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The inner query replaces NULL amounts with 0 and, for each sub-detail level, uses
            // the parameter if it is not NULL. Otherwise it uses the line's own ID, with NULL
            // folded into the placeholder GUID. The outer query sums per group and drops balanced
            // groups. ORDER BY Credit, Debit sorts on the summed aliases in ascending order.
            cmd.CommandText = @"SELECT SUM(Debit) AS Debit, SUM(Credit) AS Credit, GAccID, AccKind, GSubDetailID, GSubDetailID5, GSubDetailID6, GCurrencyTypeID 
FROM (  SELECT ISNULL(dbo.tblSanadrad.Debit, 0) AS Debit, ISNULL(dbo.tblSanadrad.Credit, 0) AS Credit, dbo.tblSanadrad.GAccID, dbo.tblCoding.AccKind, 
			ISNULL(@GSubDetailID4, ISNULL(dbo.tblSanadrad.GSubDetailID, '00000000-0000-0000-0000-000000000000')) AS GSubDetailID, 
			ISNULL(@GSubDetailID5, ISNULL(dbo.tblSanadrad.GSubDetailID5, '00000000-0000-0000-0000-000000000000')) AS GSubDetailID5, 
			ISNULL(@GSubDetailID6, ISNULL(dbo.tblSanadrad.GSubDetailID6, '00000000-0000-0000-0000-000000000000')) AS GSubDetailID6, 
			ISNULL(dbo.tblSanadrad.GCurrencyTypeID , '00000000-0000-0000-0000-000000000000') AS GCurrencyTypeID
		FROM dbo.tblCoding INNER JOIN dbo.tblSanadrad ON dbo.tblCoding.GAccID = dbo.tblSanadrad.GAccID INNER JOIN 
			 dbo.tblSanad On tblSanad.GSanadID = tblSanadrad.GSanadID 
		WHERE dbo.tblCoding.TempKind = '2' AND tblSanad.FinancialYear = @FinancialYear) AS Snd
GROUP BY GAccID, AccKind, GSubDetailID, GSubDetailID5, GSubDetailID6, GCurrencyTypeID
HAVING ISNULL(SUM(Debit), 0) <> ISNULL(SUM(Credit), 0)
ORDER BY Credit, Debit";

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            // A non-NULL @GSubDetailID4 is sent when a GUID is given or Tafzil4 is false, and it
            // overwrites every row's level-4 ID. Example: Tafzil4 false with Guid.Empty merges all
            // level-4 IDs into one group per account. Tafzil4 true with Guid.Empty sends DBNull,
            // so each line keeps its own ID. Tafzil4 true with a GUID G makes every row carry G.
            if (GSubDetailID != Guid.Empty || !Tafzil4)
                cmd.Parameters.AddWithValue("@GSubDetailID4", GSubDetailID);
            else
                cmd.Parameters.AddWithValue("@GSubDetailID4", DBNull.Value);
            if (GSubDetailID5 != Guid.Empty || !Tafzil5)
                cmd.Parameters.AddWithValue("@GSubDetailID5", GSubDetailID5);
            else
                cmd.Parameters.AddWithValue("@GSubDetailID5", DBNull.Value);
            if (GSubDetailID6 != Guid.Empty || !Tafzil6)
                cmd.Parameters.AddWithValue("@GSubDetailID6", GSubDetailID6);
            else
                cmd.Parameters.AddWithValue("@GSubDetailID6", DBNull.Value);

            // One SanadradModel is added per returned group. Columns not present in the result,
            // such as the currency sums, are left at their model defaults.
            IDataReader dr = cmd.ExecuteReader();
            List<SanadradModel> lstCloseAccount = new List<SanadradModel>();
            while (dr.Read())
                lstCloseAccount.Add(ConvertDataRowToObject(dr));
            dr.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstCloseAccount;
        }
        /// <summary>
        /// Builds the totals for the year-end close by combining TempKind 1 lines, whose sub-detail
        /// levels can be overridden as in SelectSanadForCloseAccount, with TempKind 3 lines, which
        /// always keep their own sub-detail IDs. UNION ALL keeps duplicate rows, so identical lines
        /// from the two parts are both summed.
        /// </summary>
        public static List<SanadradModel> SelectSanadForCloseYear(int FinancialYear, bool Tafzil4, Guid GSubDetailID, 
            bool Tafzil5, Guid GSubDetailID5, bool Tafzil6, Guid GSubDetailID6, bool Currency, 
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            #region Command Text
            // With Currency true, each line adds its CurrencyPrice to DebitCurrency when Debit > 0
            // and to CreditCurrency when Credit > 0, and groups are also split by currency type.
            // Example: Debit 500 with CurrencyPrice 20 adds 20 to DebitCurrency and 0 to
            // CreditCurrency. The HAVING test compares only Debit and Credit, so a group balanced
            // in those but not in currency amounts is dropped.
            if (Currency)
                cmd.CommandText = @"SELECT SUM(Debit) AS Debit, SUM(Credit) AS Credit, SUM(DebitCurrency) AS DebitCurrency, SUM(CreditCurrency) AS CreditCurrency, 
		GAccID, AccKind, GSubDetailID, GSubDetailID5, GSubDetailID6, GCurrencyTypeID 
FROM (  SELECT ISNULL(sndr.Debit, 0) AS Debit, ISNULL(sndr.Credit, 0) AS Credit, sndr.GAccID, cod.AccKind, 
			CASE WHEN sndr.Debit > 0 THEN ISNULL(CurrencyPrice,0) ELSE 0 END AS DebitCurrency, 
			CASE WHEN sndr.Credit > 0 THEN ISNULL(CurrencyPrice,0) ELSE 0 END AS CreditCurrency, 
			ISNULL(@GSubDetailID4, ISNULL(sndr.GSubDetailID, '00000000-0000-0000-0000-000000000000')) AS GSubDetailID, 
			ISNULL(@GSubDetailID5, ISNULL(sndr.GSubDetailID5, '00000000-0000-0000-0000-000000000000')) AS GSubDetailID5, 
			ISNULL(@GSubDetailID6, ISNULL(sndr.GSubDetailID6, '00000000-0000-0000-0000-000000000000')) AS GSubDetailID6, 
			ISNULL(sndr.GCurrencyTypeID, '00000000-0000-0000-0000-000000000000') AS GCurrencyTypeID
		FROM dbo.tblSanadrad AS sndr INNER JOIN 
			 dbo.tblCoding   AS cod ON cod.GAccID = sndr.GAccID INNER JOIN 
			 dbo.tblSanad    AS snd ON sndr.GSanadID = snd.GSanadID
		WHERE TempKind = 1 AND FinancialYear = @FinancialYear
		UNION ALL
		SELECT ISNULL(sndr.Debit, 0) AS Debit, ISNULL(sndr.Credit, 0) AS Credit, sndr.GAccID, cod.AccKind, 
			CASE WHEN sndr.Debit > 0 THEN ISNULL(CurrencyPrice,0) ELSE 0 END AS DebitCurrency, 
			CASE WHEN sndr.Credit > 0 THEN ISNULL(CurrencyPrice,0) ELSE 0 END AS CreditCurrency, 
			ISNULL(sndr.GSubDetailID, '00000000-0000-0000-0000-000000000000') AS GSubDetailID, 
			ISNULL(sndr.GSubDetailID5, '00000000-0000-0000-0000-000000000000') AS GSubDetailID5, 
			ISNULL(sndr.GSubDetailID6, '00000000-0000-0000-0000-000000000000') AS GSubDetailID6, 
			ISNULL(sndr.GCurrencyTypeID, '00000000-0000-0000-0000-000000000000') AS GCurrencyTypeID
		FROM dbo.tblSanadrad AS sndr INNER JOIN 
			 dbo.tblCoding   AS cod ON cod.GAccID = sndr.GAccID INNER JOIN 
			 dbo.tblSanad    AS snd ON sndr.GSanadID = snd.GSanadID
		WHERE TempKind = 3 AND FinancialYear = @FinancialYear
		) AS Snd
GROUP BY GAccID, AccKind, GSubDetailID, GSubDetailID5, GSubDetailID6, GCurrencyTypeID
HAVING ISNULL(SUM(Debit), 0) <> ISNULL(SUM(Credit), 0)
ORDER BY Credit, Debit";
            else
                cmd.CommandText = @"SELECT SUM(Debit) AS Debit, SUM(Credit) AS Credit, 0 AS DebitCurrency, 0 AS CreditCurrency, 
		GAccID, AccKind, GSubDetailID, GSubDetailID5, GSubDetailID6, NULL AS GCurrencyTypeID 
FROM (  SELECT ISNULL(sndr.Debit, 0) AS Debit, ISNULL(sndr.Credit, 0) AS Credit, sndr.GAccID, cod.AccKind, 
			ISNULL(@GSubDetailID4, ISNULL(sndr.GSubDetailID, '00000000-0000-0000-0000-000000000000')) AS GSubDetailID, 
			ISNULL(@GSubDetailID5, ISNULL(sndr.GSubDetailID5, '00000000-0000-0000-0000-000000000000')) AS GSubDetailID5, 
			ISNULL(@GSubDetailID6, ISNULL(sndr.GSubDetailID6, '00000000-0000-0000-0000-000000000000')) AS GSubDetailID6
		FROM dbo.tblSanadrad AS sndr INNER JOIN 
			 dbo.tblCoding   AS cod ON cod.GAccID = sndr.GAccID INNER JOIN 
			 dbo.tblSanad    AS snd ON sndr.GSanadID = snd.GSanadID
		WHERE TempKind = 1 AND FinancialYear = @FinancialYear
		UNION ALL
		SELECT ISNULL(sndr.Debit, 0) AS Debit, ISNULL(sndr.Credit, 0) AS Credit, sndr.GAccID, cod.AccKind,
			ISNULL(sndr.GSubDetailID, '00000000-0000-0000-0000-000000000000') AS GSubDetailID, 
			ISNULL(sndr.GSubDetailID5, '00000000-0000-0000-0000-000000000000') AS GSubDetailID5, 
			ISNULL(sndr.GSubDetailID6, '00000000-0000-0000-0000-000000000000') AS GSubDetailID6
		FROM dbo.tblSanadrad AS sndr INNER JOIN 
			 dbo.tblCoding   AS cod ON cod.GAccID = sndr.GAccID INNER JOIN 
			 dbo.tblSanad    AS snd ON sndr.GSanadID = snd.GSanadID
		WHERE TempKind = 3 AND FinancialYear = @FinancialYear
		) AS Snd
GROUP BY GAccID, AccKind, GSubDetailID, GSubDetailID5, GSubDetailID6
HAVING ISNULL(SUM(Debit), 0) <> ISNULL(SUM(Credit), 0)
ORDER BY Credit, Debit"; 
            #endregion
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            // Same override rule as in SelectSanadForCloseAccount. Without the Currency flag the
            // query still uses all three sub-detail parameters, so they are always supplied.
            if (GSubDetailID != Guid.Empty || !Tafzil4)
                cmd.Parameters.AddWithValue("@GSubDetailID4", GSubDetailID);
            else
                cmd.Parameters.AddWithValue("@GSubDetailID4", DBNull.Value);
            if (GSubDetailID5 != Guid.Empty || !Tafzil5)
                cmd.Parameters.AddWithValue("@GSubDetailID5", GSubDetailID5);
            else
                cmd.Parameters.AddWithValue("@GSubDetailID5", DBNull.Value);
            if (GSubDetailID6 != Guid.Empty || !Tafzil6)
                cmd.Parameters.AddWithValue("@GSubDetailID6", GSubDetailID6);
            else
                cmd.Parameters.AddWithValue("@GSubDetailID6", DBNull.Value);

            // ConvertDataRowToObject_Year is used because both query forms return DebitCurrency
            // and CreditCurrency. With Currency false those are 0 and GCurrencyTypeID is NULL, so
            // the model's currency type stays unset.
            IDataReader dr = cmd.ExecuteReader();
            List<SanadradModel> lstCloseYear = new List<SanadradModel>();
            while (dr.Read())
                lstCloseYear.Add(ConvertDataRowToObject_Year(dr));
            dr.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstCloseYear;
        }

        /// <summary>
        /// Unbalanced per-group totals of TempKind '2' accounts for the year, with every line
        /// keeping its own sub-detail and currency IDs and no override. An empty list here
        /// corresponds to HaveSanadForCloseAccount returning false.
        /// </summary>
        public static List<SanadradModel> SelectSanadForCloseAccount(int FinancialYear,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // ISNULL around each SUM turns an all-NULL group into 0. That value then goes through
            // the same <> test in HAVING.
            cmd.CommandText = @"SELECT ISNULL(SUM(dbo.tblSanadrad.Debit), 0) AS Debit, ISNULL(SUM(dbo.tblSanadrad.Credit), 0) AS Credit, dbo.tblSanadrad.GAccID, dbo.tblCoding.AccKind , 
	ISNULL(dbo.tblSanadrad.GSubDetailID, '00000000-0000-0000-0000-000000000000') AS GSubDetailID, 
	ISNULL(dbo.tblSanadrad.GSubDetailID5, '00000000-0000-0000-0000-000000000000') AS GSubDetailID5, 
	ISNULL(dbo.tblSanadrad.GSubDetailID6, '00000000-0000-0000-0000-000000000000') AS GSubDetailID6, 
	ISNULL(dbo.tblSanadrad.GCurrencyTypeID , '00000000-0000-0000-0000-000000000000') AS GCurrencyTypeID 
FROM dbo.tblCoding INNER JOIN dbo.tblSanadrad ON dbo.tblCoding.GAccID = dbo.tblSanadrad.GAccID INNER JOIN 
	dbo.tblSanad On tblSanad.GSanadID = tblSanadrad.GSanadID 
WHERE  (dbo.tblCoding.TempKind = '2') And (tblSanad.FinancialYear = @FinancialYear ) 
GROUP BY dbo.tblSanadrad.GAccID, dbo.tblCoding.AccKind, 
    ISNULL(dbo.tblSanadrad.GSubDetailID, '00000000-0000-0000-0000-000000000000'), 
	ISNULL(dbo.tblSanadrad.GSubDetailID5, '00000000-0000-0000-0000-000000000000'), 
    ISNULL(dbo.tblSanadrad.GSubDetailID6, '00000000-0000-0000-0000-000000000000'), 
	ISNULL(dbo.tblSanadrad.GCurrencyTypeID, '00000000-0000-0000-0000-000000000000')
HAVING ISNULL(SUM(dbo.tblSanadrad.Debit), 0) <> ISNULL(SUM(dbo.tblSanadrad.Credit), 0)
ORDER BY Credit, Debit";

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            IDataReader dr = cmd.ExecuteReader();
            List<SanadradModel> lstCloseAccount = new List<SanadradModel>();
            while (dr.Read())
                lstCloseAccount.Add(ConvertDataRowToObject(dr));
            dr.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstCloseAccount;
        }

        /// <summary>
        /// Same grouping as the one-argument overload, counting only vouchers dated on or before
        /// toDate. The string form of toDate must compare correctly with SanadDate.
        /// </summary>
        public static List<SanadradModel> SelectSanadForCloseAccount(int FinancialYear, string toDate,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT ISNULL(SUM(dbo.tblSanadrad.Debit), 0) AS Debit, ISNULL(SUM(dbo.tblSanadrad.Credit), 0) AS Credit, dbo.tblSanadrad.GAccID, dbo.tblCoding.AccKind , 
	ISNULL(dbo.tblSanadrad.GSubDetailID, '00000000-0000-0000-0000-000000000000') AS GSubDetailID, 
	    ISNULL(dbo.tblSanadrad.GSubDetailID5, '00000000-0000-0000-0000-000000000000') AS GSubDetailID5, 
	    ISNULL(dbo.tblSanadrad.GSubDetailID6, '00000000-0000-0000-0000-000000000000') AS GSubDetailID6, 
	    ISNULL(dbo.tblSanadrad.GCurrencyTypeID , '00000000-0000-0000-0000-000000000000') AS GCurrencyTypeID 
FROM dbo.tblCoding INNER JOIN dbo.tblSanadrad ON dbo.tblCoding.GAccID = dbo.tblSanadrad.GAccID INNER JOIN 
	dbo.tblSanad On tblSanad.GSanadID = tblSanadrad.GSanadID 
WHERE  (dbo.tblCoding.TempKind = '2') And (tblSanad.FinancialYear = @FinancialYear ) And (tblSanad.SanadDate <= @SanadDate ) 
GROUP BY dbo.tblSanadrad.GAccID, dbo.tblCoding.AccKind, ISNULL(dbo.tblSanadrad.GSubDetailID, '00000000-0000-0000-0000-000000000000'), 
	    ISNULL(dbo.tblSanadrad.GSubDetailID5, '00000000-0000-0000-0000-000000000000'), ISNULL(dbo.tblSanadrad.GSubDetailID6, '00000000-0000-0000-0000-000000000000'), 
	    ISNULL(dbo.tblSanadrad.GCurrencyTypeID , '00000000-0000-0000-0000-000000000000')
HAVING ISNULL(SUM(dbo.tblSanadrad.Debit), 0) <> ISNULL(SUM(dbo.tblSanadrad.Credit), 0)
ORDER BY Credit, Debit";
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@SanadDate", toDate);

            IDataReader dr = cmd.ExecuteReader();
            List<SanadradModel> lstCloseAccount = new List<SanadradModel>();
            while (dr.Read())
                lstCloseAccount.Add(ConvertDataRowToObject(dr));
            dr.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstCloseAccount;
        }

        /// <summary>
        /// Four-level form. Groups only by account, kind and level-4 sub-detail, and returns
        /// placeholder GUIDs for levels 5, 6 and currency. There is no HAVING clause, so groups
        /// whose debit equals credit are returned too, unlike the other close-account lists.
        /// </summary>
        public static List<SanadradModel> SelectSanadForCloseAccount_4Lvl(int FinancialYear, 
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The placeholder columns exist so that ConvertDataRowToObject, which reads
            // GSubDetailID5, GSubDetailID6 and GCurrencyTypeID by name, finds every column it
            // needs.
            string commandText = @"SELECT ISNULL(SUM(dbo.tblSanadrad.Debit), 0) AS Debit, ISNULL(SUM(dbo.tblSanadrad.Credit), 0) AS Credit, dbo.tblSanadrad.GAccID, dbo.tblCoding.AccKind , 
	                ISNULL(dbo.tblSanadrad.GSubDetailID, '00000000-0000-0000-0000-000000000000') AS GSubDetailID, 
	                '00000000-0000-0000-0000-000000000000' AS GSubDetailID5, '00000000-0000-0000-0000-000000000000' AS GSubDetailID6, 
	                '00000000-0000-0000-0000-000000000000' AS GCurrencyTypeID 
                FROM dbo.tblCoding INNER JOIN dbo.tblSanadrad ON dbo.tblCoding.GAccID = dbo.tblSanadrad.GAccID INNER JOIN 
	                dbo.tblSanad On tblSanad.GSanadID = tblSanadrad.GSanadID 
                WHERE  (dbo.tblCoding.TempKind = '2') And (tblSanad.FinancialYear = @FinancialYear ) 
                GROUP BY dbo.tblSanadrad.GAccID, dbo.tblCoding.AccKind, ISNULL(dbo.tblSanadrad.GSubDetailID, '00000000-0000-0000-0000-000000000000')
                ORDER BY Credit, Debit";

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = commandText;
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            IDataReader dr = cmd.ExecuteReader();
            List<SanadradModel> lstCloseAccount = new List<SanadradModel>();
            while (dr.Read())
                lstCloseAccount.Add(ConvertDataRowToObject(dr));
            dr.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstCloseAccount;
        }

        /// <summary>
        /// Maps one grouped row to a SanadradModel. Every column it reads must be in the result
        /// set, because the reader's name indexer fails on a missing column. Each nullable column
        /// is copied only when it is not DBNull.
        /// </summary>
        private static SanadradModel ConvertDataRowToObject(IDataReader dr)
        {
            SanadradModel sanadrad = new SanadradModel();
            // GAccID is parsed without a DBNull check. Every query here takes it from an inner
            // join on GAccID, so it is never NULL.
            sanadrad.GAccID = new Guid(dr["GAccID"].ToString());
            // Values go through ToString and back through decimal.Parse and new Guid. This depends
            // on the text form produced by the reader's value.
            if (dr["Credit"] != DBNull.Value)
                sanadrad.Credit = decimal.Parse(dr["Credit"].ToString());
            if (dr["Debit"] != DBNull.Value)
                sanadrad.Debit = decimal.Parse(dr["Debit"].ToString());
            if (dr["GSubDetailID"] != DBNull.Value)
                sanadrad.GSubDetailID = new Guid(dr["GSubDetailID"].ToString());
            if (dr["GSubDetailID5"] != DBNull.Value)
                sanadrad.GSubDetailID5 = new Guid(dr["GSubDetailID5"].ToString());
            if (dr["GSubDetailID6"] != DBNull.Value)
                sanadrad.GSubDetailID6 = new Guid(dr["GSubDetailID6"].ToString());
            if (dr["GCurrencyTypeID"] != DBNull.Value)
                sanadrad.GCurrencyTypeID = new Guid(dr["GCurrencyTypeID"].ToString());
            // AccKind must be an integer text from 0 to 255 for byte.Parse to succeed.
            if (dr["AccKind"] != DBNull.Value)
                sanadrad.AccKind = byte.Parse(dr["AccKind"].ToString());

            return sanadrad;
        }
        #endregion

        #region Update Sanad For Global Value
        /// <summary>
        /// Stores the temporary-closing voucher ID for the year. It updates the year's
        /// tblGlobalValue row, or inserts one when none exists. On insert only GCloseTempSanadID
        /// and FinancialYear are given, and the other columns take their table defaults.
        /// </summary>
        public static void UpdateTblGlobalValue_CloseSanad(Guid GSanadID, int FinancialYear, 
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The existence test and the write run as one batch in a single command, so the caller
            // does not need to check for the row first.
            cmd.CommandText = @"IF EXISTS (SELECT TOP 1 1 FROM tblGlobalValue WHERE FinancialYear = @FinancialYear)
                                                        UPDATE tblGlobalValue SET GCloseTempSanadID = @GSanadID WHERE FinancialYear = @FinancialYear
                                                   ELSE
                                                        INSERT INTO tblGlobalValue (GCloseTempSanadID, FinancialYear) VALUES (@GSanadID, @FinancialYear)";
            cmd.Parameters.AddWithValue("@GSanadID", GSanadID);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            
            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        #endregion

        #region Close Year
        /// <summary>
        /// Year-end totals for TempKind '1' accounts. SathNo 6 groups by all three sub-detail
        /// levels and currency type. Any other value, for example 4, groups by account, kind and
        /// level-4 sub-detail only, and returns NULL for levels 5, 6 and currency. Neither form has
        /// a HAVING clause, so balanced groups are included.
        /// </summary>
        public static List<SanadradModel> SelectSanadForCloseYear(int FinancialYear, int SathNo,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            #region Command Text
            string commandText;
            // In both forms the currency sums add CurrencyPrice separately for debit lines and
            // credit lines. A line with both Debit and Credit above zero adds its price to both
            // sums.
            if (SathNo == 6)
                commandText = @"SELECT ISNULL(SUM(sndr.Debit), 0) AS Debit, ISNULL(SUM(sndr.Credit), 0) AS Credit, sndr.GAccID, cod.AccKind, 
	    Sum(CASE WHEN sndr.Debit > 0 THEN ISNULL(CurrencyPrice,0) ELSE 0 END) AS DebitCurrency, 
	    SUM(CASE WHEN sndr.Credit > 0 THEN ISNULL(CurrencyPrice,0) ELSE 0 END) AS CreditCurrency, 
	    ISNULL(sndr.GSubDetailID, '00000000-0000-0000-0000-000000000000') AS GSubDetailID, 
	    ISNULL(sndr.GSubDetailID5, '00000000-0000-0000-0000-000000000000') AS GSubDetailID5, 
	    ISNULL(sndr.GSubDetailID6, '00000000-0000-0000-0000-000000000000') AS GSubDetailID6, 
	    ISNULL(sndr.GCurrencyTypeID, '00000000-0000-0000-0000-000000000000') AS GCurrencyTypeID
FROM dbo.tblSanadrad AS sndr INNER JOIN 
	 dbo.tblCoding   AS cod ON cod.GAccID = sndr.GAccID INNER JOIN 
	 dbo.tblSanad    AS snd ON sndr.GSanadID = snd.GSanadID 
WHERE cod.TempKind = '1' AND snd.FinancialYear = @FinancialYear
GROUP BY sndr.GAccID, cod.AccKind, 
		ISNULL(sndr.GSubDetailID, '00000000-0000-0000-0000-000000000000'), 
	    ISNULL(sndr.GSubDetailID5, '00000000-0000-0000-0000-000000000000'), 
		ISNULL(sndr.GSubDetailID6, '00000000-0000-0000-0000-000000000000'),
		ISNULL(sndr.GCurrencyTypeID, '00000000-0000-0000-0000-000000000000')
ORDER BY Credit, Debit";
            else
                commandText = @"SELECT ISNULL(SUM(dbo.tblSanadrad.Debit), 0) AS Debit, ISNULL(SUM(dbo.tblSanadrad.Credit), 0) AS Credit, dbo.tblSanadrad.GAccID, dbo.tblCoding.AccKind, 
	    Sum(Case When dbo.tblSanadrad.Debit > 0 Then ISNULL(CurrencyPrice,0) Else 0 End) as DebitCurrency, 
	    SUM(Case When dbo.tblSanadrad.Credit > 0 THEN ISNULL(CurrencyPrice,0) Else 0 End) as CreditCurrency, 
	    ISNULL(dbo.tblSanadrad.GSubDetailID, '00000000-0000-0000-0000-000000000000') AS GSubDetailID, 
	    NULL AS GSubDetailID5, NULL AS GSubDetailID6,NULL AS GCurrencyTypeID
FROM dbo.tblSanadrad INNER JOIN 
	    dbo.tblCoding ON dbo.tblCoding.GAccID = dbo.tblSanadrad.GAccID INNER JOIN 
	    dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID 
WHERE (dbo.tblCoding.TempKind = '1') AND (tblSanad.FinancialYear = @FinancialYear) 
GROUP BY dbo.tblSanadrad.GAccID, dbo.tblCoding.AccKind, ISNULL(dbo.tblSanadrad.GSubDetailID, '00000000-0000-0000-0000-000000000000')
ORDER BY Credit, Debit"; 
            #endregion
            // The command is configured only after the text is chosen. The parameter list is the
            // same for both forms.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = commandText;
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            IDataReader dr = cmd.ExecuteReader();
            List<SanadradModel> lstCloseYear = new List<SanadradModel>();
            while (dr.Read())
                lstCloseYear.Add(ConvertDataRowToObject_Year(dr));
            dr.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstCloseYear;
        }

        /// <summary>
        /// Same as the SathNo overload, counting only vouchers dated on or before toDate, which is
        /// sent as a string for comparison with SanadDate.
        /// </summary>
        public static List<SanadradModel> SelectSanadForCloseYear(int FinancialYear, int SathNo, string toDate,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            #region Command Text
            string commandText;
            if (SathNo == 6)
                commandText = @"SELECT ISNULL(SUM(sndr.Debit), 0) AS Debit, ISNULL(SUM(sndr.Credit), 0) AS Credit, sndr.GAccID, cod.AccKind, 
	                                Sum(CASE WHEN sndr.Debit > 0 THEN ISNULL(CurrencyPrice,0) ELSE 0 END) AS DebitCurrency, 
	                                SUM(CASE WHEN sndr.Credit > 0 THEN ISNULL(CurrencyPrice,0) ELSE 0 END) AS CreditCurrency, 
	                                ISNULL(sndr.GSubDetailID, '00000000-0000-0000-0000-000000000000') AS GSubDetailID, 
	                                ISNULL(sndr.GSubDetailID5, '00000000-0000-0000-0000-000000000000') AS GSubDetailID5, 
	                                ISNULL(sndr.GSubDetailID6, '00000000-0000-0000-0000-000000000000') AS GSubDetailID6, 
	                                ISNULL(sndr.GCurrencyTypeID, '00000000-0000-0000-0000-000000000000') AS GCurrencyTypeID
                            FROM dbo.tblSanadrad AS sndr INNER JOIN 
	                             dbo.tblCoding   AS cod ON cod.GAccID = sndr.GAccID INNER JOIN 
	                             dbo.tblSanad    AS snd ON sndr.GSanadID = snd.GSanadID 
                            WHERE cod.TempKind = '1' AND snd.FinancialYear = @FinancialYear And snd.SanadDate <= @SanadDate 
                            GROUP BY sndr.GAccID, cod.AccKind, 
		                            ISNULL(sndr.GSubDetailID, '00000000-0000-0000-0000-000000000000'), 
	                                ISNULL(sndr.GSubDetailID5, '00000000-0000-0000-0000-000000000000'), 
		                            ISNULL(sndr.GSubDetailID6, '00000000-0000-0000-0000-000000000000'),
		                            ISNULL(sndr.GCurrencyTypeID, '00000000-0000-0000-0000-000000000000')
                            ORDER BY Credit, Debit";
            else
                commandText = @"SELECT ISNULL(SUM(dbo.tblSanadrad.Debit), 0) AS Debit, ISNULL(SUM(dbo.tblSanadrad.Credit), 0) AS Credit, dbo.tblSanadrad.GAccID, dbo.tblCoding.AccKind, 
	                                Sum(Case When dbo.tblSanadrad.Debit > 0 Then ISNULL(CurrencyPrice,0) Else 0 End) as DebitCurrency, 
	                                SUM(Case When dbo.tblSanadrad.Credit > 0 THEN ISNULL(CurrencyPrice,0) Else 0 End) as CreditCurrency, 
	                                ISNULL(dbo.tblSanadrad.GSubDetailID, '00000000-0000-0000-0000-000000000000') AS GSubDetailID, 
	                                NULL AS GSubDetailID5, NULL AS GSubDetailID6,NULL AS GCurrencyTypeID
                            FROM dbo.tblSanadrad INNER JOIN 
	                                dbo.tblCoding ON dbo.tblCoding.GAccID = dbo.tblSanadrad.GAccID INNER JOIN 
	                                dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID 
                            WHERE (dbo.tblCoding.TempKind = '1') AND (tblSanad.FinancialYear = @FinancialYear) And (tblSanad.SanadDate <= @SanadDate ) 
                            GROUP BY dbo.tblSanadrad.GAccID, dbo.tblCoding.AccKind, ISNULL(dbo.tblSanadrad.GSubDetailID, '00000000-0000-0000-0000-000000000000')
                            ORDER BY Credit, Debit";
            #endregion
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = commandText;
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@SanadDate", toDate);

            IDataReader dr = cmd.ExecuteReader();
            List<SanadradModel> lstCloseYear = new List<SanadradModel>();
            while (dr.Read())
                lstCloseYear.Add(ConvertDataRowToObject_Year(dr));
            dr.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstCloseYear;
        }

        /// <summary>
        /// Like ConvertDataRowToObject, but also reads CreditCurrency and DebitCurrency. It is only
        /// used for queries that return those two columns.
        /// </summary>
        private static SanadradModel ConvertDataRowToObject_Year(IDataReader dr)
        {
            SanadradModel sanadrad = new SanadradModel();
            // GAccID comes from an inner join on the account, so it is never NULL here.
            sanadrad.GAccID = new Guid(dr["GAccID"].ToString());
            if (dr["Credit"] != DBNull.Value)
                sanadrad.Credit = decimal.Parse(dr["Credit"].ToString());
            if (dr["Debit"] != DBNull.Value)
                sanadrad.Debit = decimal.Parse(dr["Debit"].ToString());
            // The NULL placeholders for GSubDetailID5, GSubDetailID6 and GCurrencyTypeID in the
            // non-6 close-year form are caught by the DBNull checks below, so those model fields
            // keep their defaults.
            if (dr["CreditCurrency"] != DBNull.Value)
                sanadrad.CreditCurrency = decimal.Parse(dr["CreditCurrency"].ToString());
            if (dr["DebitCurrency"] != DBNull.Value)
                sanadrad.DebitCurrency = decimal.Parse(dr["DebitCurrency"].ToString());
            if (dr["GSubDetailID"] != DBNull.Value)
                sanadrad.GSubDetailID = new Guid(dr["GSubDetailID"].ToString());
            if (dr["GSubDetailID5"] != DBNull.Value)
                sanadrad.GSubDetailID5 = new Guid(dr["GSubDetailID5"].ToString());
            if (dr["GSubDetailID6"] != DBNull.Value)
                sanadrad.GSubDetailID6 = new Guid(dr["GSubDetailID6"].ToString());
            if (dr["GCurrencyTypeID"] != DBNull.Value)
                sanadrad.GCurrencyTypeID = new Guid(dr["GCurrencyTypeID"].ToString());
            if (dr["AccKind"] != DBNull.Value)
                sanadrad.AccKind = byte.Parse(dr["AccKind"].ToString());

            return sanadrad;
        }
        /// <summary>
        /// Stores the year-end closing voucher ID. Unlike the temporary-close and opening-voucher
        /// writers, this has no insert branch.
        /// </summary>
        public static void UpdateTblGlobalValue_CloseYear(Guid GSanadID, int FinancialYear, 
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // If tblGlobalValue has no row for the year, zero rows change and nothing records the
            // ID. SelectCloseYearSanad then still returns null.
            cmd.CommandText = @"UPDATE tblGlobalValue Set GCloseYearSanadID = @GSanadID WHERE FinancialYear = @FinancialYear";
            cmd.Parameters.AddWithValue("@GSanadID", GSanadID);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        /// <summary>
        /// Stores the opening voucher ID for the year, updating the existing tblGlobalValue row or
        /// inserting one with only GFirstSanadID and FinancialYear set.
        /// </summary>
        public static void UpdateTblGlobalValue_FirstSanad(Guid GSanadID, int FinancialYear, 
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"IF EXISTS (SELECT TOP 1 1 FROM tblGlobalValue WHERE FinancialYear = @FinancialYear)
                                                       UPDATE tblGlobalValue SET GFirstSanadID = @GSanadID Where FinancialYear = @FinancialYear
                                                  ELSE
                                                       INSERT INTO tblGlobalValue (GFirstSanadID, FinancialYear) Values (@GSanadID, @FinancialYear)";
            cmd.Parameters.AddWithValue("@GSanadID", GSanadID);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        /// <summary>
        /// Reads GFirstSanadID for the year. The result is null when no row exists and DBNull.Value
        /// after DeleteFirstSanad has cleared the column.
        /// </summary>
        public static object SelectFirstSanad(int FinancialYear, 
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT TOP 1 GFirstSanadID FROM tblGlobalValue Where FinancialYear = @FinancialYear";

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            object res = cmd.ExecuteScalar();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return res;
        }
        #endregion

        #region Update TblCloseAccSanadNo
        /// <summary>
        /// Stores the monthly temporary-closing voucher ID in CloseAccSanadNo, keyed by AccYear and
        /// AccMonth. It updates the matching row or inserts one.
        /// </summary>
        public static void UpdateCloseTempAcc(Guid GSanadID, int AccYear, int AccMonth, 
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // On insert only the key pair and GSanadIDTemp are set, so a later UpdateCloseOkAcc
            // finds this row and fills GSanadIDOk in the same row.
            cmd.CommandText = @"IF EXISTS (SELECT TOP 1 1 FROM [CloseAccSanadNo] WHERE AccYear = @AccYear And AccMonth = @AccMonth)
                                                       UPDATE [CloseAccSanadNo] SET GSanadIDTemp = @GSanadID Where AccYear = @AccYear And AccMonth = @AccMonth
                                                  ELSE
                                                       INSERT INTO [CloseAccSanadNo] ([AccYear], [AccMonth], [GSanadIDTemp]) Values (@AccYear, @AccMonth, @GSanadID)
                                ";
            cmd.Parameters.AddWithValue("@GSanadID", GSanadID);
            cmd.Parameters.AddWithValue("@AccYear", AccYear);
            cmd.Parameters.AddWithValue("@AccMonth", AccMonth);

            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        /// <summary>
        /// Stores the monthly final closing voucher ID in GSanadIDOk, which
        /// SelectCloseAccountSanadOk and the two-argument SelectCloseYearSanad read back.
        /// </summary>
        public static void UpdateCloseOkAcc(Guid GSanadID, int AccYear, int AccMonth, 
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // As in UpdateCloseTempAcc, the IF EXISTS batch keeps one row per year and month for a
            // single caller. GSanadIDTemp in an existing row is left as it is.
            cmd.CommandText = @"IF EXISTS (SELECT TOP 1 1 FROM [CloseAccSanadNo] WHERE AccYear = @AccYear And AccMonth = @AccMonth)
                                                       UPDATE [CloseAccSanadNo] SET GSanadIDOk = @GSanadID Where AccYear = @AccYear And AccMonth = @AccMonth
                                                  ELSE
                                                       INSERT INTO [CloseAccSanadNo] ([AccYear], [AccMonth], [GSanadIDOk]) Values (@AccYear, @AccMonth, @GSanadID)
                                ";
            cmd.Parameters.AddWithValue("@GSanadID", GSanadID);
            cmd.Parameters.AddWithValue("@AccYear", AccYear);
            cmd.Parameters.AddWithValue("@AccMonth", AccMonth);

            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        #endregion
    }
}
