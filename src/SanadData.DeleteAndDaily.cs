/*
 * Static data-access methods for accounting vouchers: rows in tblSanad with their detail lines in
 * tblSanadrad. Each method gets a command from DpaConnectionManager.ConfigureCommand using the
 * caller's optional connection, transaction and database name, runs parameterized SQL, and hands
 * the connection and transaction back to DpaConnectionManager.CloseConnection. Deletes stamp the
 * header with user and date where a user is passed, then remove detail lines before headers. The
 * read methods build models row by row. The two daily-voucher methods number their rows in C# from
 * a caller-supplied start instead of using stored numbers.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using JalnovoAccModel;


namespace CaldaNia
{
    public partial class SanadData
    {
        /// <summary>
        /// Lists vouchers of one financial year whose SanadDate lies between the two date strings,
        /// bounds included. Only rows created by a child user of GuCode in TUA_ChildUser, or with
        /// no creator, are returned. SanadNo is cast to BIGINT for sorting so that 10 comes before
        /// 9 in the descending order; a plain text sort would reverse them. Any SanadNo that cannot
        /// be cast makes the query fail.
        /// </summary>
        public static List<SanadModel> SelectAllWithOperKindNameAndFasl(int year, string fromDate, string toDate, Guid GuCode,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = @"SELECT * FROM View_Sanad WHERE FinancialYear = @FinancialYear AND SanadDate BETWEEN @FromDate And @ToDate 
     AND (CreatedBy IN (SELECT GuCode FROM TUA_ChildUser WHERE ParentGuCode = @ParentGuCode) OR CreatedBy IS NULL)
ORDER BY CAST(SanadNo AS BIGINT) DESC";
            command.Parameters.AddWithValue("@FinancialYear", year);
            command.Parameters.AddWithValue("@FromDate", fromDate);
            command.Parameters.AddWithValue("@ToDate", toDate);
            command.Parameters.AddWithValue("@ParentGuCode", GuCode);
            IDataReader dataRowReader = command.ExecuteReader();
            List<SanadModel> mdls = new List<SanadModel>();
            while (dataRowReader.Read())
            {
                // ConvertDataRowToObject fills the common fields. The three note columns are set
                // after it from the same reader row, and a NULL note becomes an empty string
                // through DBNull.ToString().
                SanadModel mdl = ConvertDataRowToObject(dataRowReader);
                mdl.SanadNote1 = dataRowReader["SanadNote1"].ToString();
                mdl.SanadNote2 = dataRowReader["SanadNote2"].ToString();
                mdl.SanadNote3 = dataRowReader["SanadNote3"].ToString();
                mdls.Add(mdl);
            }
            // The reader is closed before CloseConnection so the connection is not handed back
            // with a reader still open on it.
            dataRowReader.Close();
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
            return mdls;
        }

        /// <summary>
        /// Overwrites only the three note columns of one voucher, matched by GSanadID, and leaves
        /// every other column alone.
        /// </summary>
        public static void UpdateNote(SanadModel sanad, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = @"UPDATE tblSanad SET 
    SanadNote1 = @SanadNote1, 
    SanadNote2 = @SanadNote2, 
    SanadNote3 = @SanadNote3 
WHERE GSanadID = @GSanadID";
            command.Parameters.AddWithValue("@GSanadID", sanad.GSanadID);
            // AddWithValue with a null value leaves the parameter without a value and the UPDATE
            // would fail. Null notes are therefore stored as empty strings, so this method never
            // writes NULL into a note.
            if (sanad.SanadNote1 == null)
                command.Parameters.AddWithValue("@SanadNote1", "");
            else
                command.Parameters.AddWithValue("@SanadNote1", sanad.SanadNote1);
            if (sanad.SanadNote2 == null)
                command.Parameters.AddWithValue("@SanadNote2", "");
            else
                command.Parameters.AddWithValue("@SanadNote2", sanad.SanadNote2);
            if (sanad.SanadNote3 == null)
                command.Parameters.AddWithValue("@SanadNote3", "");
            else
                command.Parameters.AddWithValue("@SanadNote3", sanad.SanadNote3);
            command.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
        }

        /// <summary>
        /// Removes one voucher and all its detail lines in a single batch. First the header is
        /// stamped with the deleting user in DeletedBy and a Shamsi date in DeletedDate. Then the
        /// lines in tblSanadrad are deleted, then the header.
        /// </summary>
        public static void Delete(Guid GSanadID, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = @"UPDATE tblSanad SET DeletedBy = @GuCode, DeletedDate = @DeletedDate WHERE GSanadID = @GSanadID;
DELETE FROM tblSanadrad WHERE GSanadID = @GSanadID;
DELETE FROM tblSanad    WHERE GSanadID = @GSanadID";
            command.Parameters.AddWithValue("@GSanadID", GSanadID);
            command.Parameters.AddWithValue("@GuCode", GuCode);
            command.Parameters.AddWithValue("@DeletedDate", DPA.CommonLibrary.AHelper.ToShamsi(DateTime.Now));
            command.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
        }

        /// <summary>
        /// Removes every voucher tied to one operation id and operation kind, together with their
        /// lines. An empty GOperId returns before any command is built, so nothing is queried or
        /// changed.
        /// </summary>
        public static void DeleteByGOperId(Guid GOperId, byte OperKind, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            if (GOperId == default(Guid)) return;
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The order inside the batch matters. The tblSanadrad delete finds its lines through a
            // subquery on tblSanad, so it must run before the headers are deleted; otherwise the
            // subquery would match nothing and the lines would be left behind.
            command.CommandText = @"UPDATE tblSanad SET DeletedBy = @GuCode, DeletedDate = @DeletedDate WHERE GOperId = @GOperId AND OperKind = @OperKind;
DELETE FROM tblSanadrad WHERE GSanadID IN (SELECT GSanadID FROM tblSanad WHERE GOperId = @GOperId AND OperKind = @OperKind);
DELETE FROM tblSanad    WHERE GOperId = @GOperId AND OperKind = @OperKind";
            command.Parameters.AddWithValue("@GOperId", GOperId);
            command.Parameters.AddWithValue("@OperKind", OperKind);
            command.Parameters.AddWithValue("@GuCode", GuCode);
            command.Parameters.AddWithValue("@DeletedDate", DPA.CommonLibrary.AHelper.ToShamsi(DateTime.Now));
            command.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
        }

        /// <summary>
        /// Keeps the voucher GSanadId and deletes every other voucher that shares its GOperId and
        /// OperKind, stamping them first like Delete does. It returns without a query when either
        /// id is empty or OperKind is 110.
        /// </summary>
        public static void DeleteExtraByGOperId(Guid GSanadId, Guid GOperId, byte OperKind, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            if (GOperId == default(Guid) || GSanadId == default(Guid) || OperKind == 110)
                return;
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The same three-step order as DeleteByGOperId. The extra GSanadId <> @GSanadId
            // condition appears in all three statements, so the kept voucher is neither stamped
            // nor stripped of its lines.
            command.CommandText = @"UPDATE tblSanad SET DeletedBy = @GuCode, DeletedDate = @DeletedDate WHERE GSanadId <> @GSanadId AND GOperId = @GOperId AND OperKind = @OperKind;
DELETE FROM tblSanadrad WHERE GSanadID IN (SELECT GSanadID FROM tblSanad WHERE GSanadId <> @GSanadId AND GOperId = @GOperId AND OperKind = @OperKind);
DELETE FROM tblSanad    WHERE GSanadId <> @GSanadId AND GOperId = @GOperId AND OperKind = @OperKind";
            command.Parameters.AddWithValue("@GSanadId", GSanadId);
            command.Parameters.AddWithValue("@GOperId", GOperId);
            command.Parameters.AddWithValue("@OperKind", OperKind);
            command.Parameters.AddWithValue("@GuCode", GuCode);
            command.Parameters.AddWithValue("@DeletedDate", DPA.CommonLibrary.AHelper.ToShamsi(DateTime.Now));
            command.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
        }

        /// <summary>
        /// Hard-deletes all vouchers of one OperKind in one financial year whose SanadDate falls in
        /// the inclusive string range, with their lines. Unlike the other deletes, nothing is
        /// stamped with a user or date. Detail lines go first because their subquery reads
        /// tblSanad.
        /// </summary>
        public static void DeleteSanadByDate(byte OperKind, string FromDate, string ToDate, int FinancialYear, 
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = @"DELETE FROM tblSanadrad WHERE GSanadID IN (SELECT GSanadID FROM tblSanad WHERE OperKind = @OperKind AND FinancialYear = @FinancialYear AND SanadDate BETWEEN @FromDate AND @ToDate);
                                                           DELETE FROM tblSanad    WHERE OperKind = @OperKind AND FinancialYear = @FinancialYear AND SanadDate BETWEEN @FromDate AND @ToDate";
            command.Parameters.AddWithValue("@OperKind", OperKind);
            command.Parameters.AddWithValue("@FromDate", FromDate);
            command.Parameters.AddWithValue("@ToDate", ToDate);
            command.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            command.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
        }

        /// <summary>
        /// Returns one balance line per account and sub-detail combination for a single currency,
        /// summed over all vouchers dated on or before mdl.EffectiveDate, across any financial
        /// year. lstCodes must hold at least one account: with none the IN clause becomes empty.
        /// The rows are new lines with SanadradID 0, and each carries mdl.Price as its
        /// CurrencyRate.
        /// </summary>
        public static List<SanadradModel> GetListRemainOfCurrency(CurrencyPriceModel mdl, List<AccountCodeModel> lstCodes,
             SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string qry = @"SELECT dbo.tblCoding.AccCode, dbo.tblCoding.AccName, dbo.tblSanadrad.GAccID, SUM(dbo.tblSanadrad.Debit) AS Debit, 
                            SUM(dbo.tblSanadrad.Credit) AS Credit, 
                            dbo.tblSanadrad.GSubDetailID, dbo.tblSanadrad.GSubDetailID5, dbo.tblSanadrad.GSubDetailID6, 
                           Sum(case when dbo.tblSanadrad.Debit > 0 then dbo.tblSanadrad.CurrencyPrice else 0 end) as DebitCurrencyPrice,
                           Sum(case when dbo.tblSanadrad.Credit > 0 then dbo.tblSanadrad.CurrencyPrice else 0 end) as CreditCurrencyPrice
                FROM       dbo.tblSanad INNER JOIN
                           dbo.tblSanadrad ON dbo.tblSanad.GSanadID = dbo.tblSanadrad.GSanadID INNER JOIN
                           dbo.tblCoding ON dbo.tblSanadrad.GAccID = dbo.tblCoding.GAccID
                WHERE     (dbo.tblSanadrad.GCurrencyTypeID = @GCurrencyTypeID)  and (dbo.tblSanad.SanadDate <= @SanadDate ) ";
            // One named parameter per account, @GAccID0 to @GAccIDn-1, is written into the IN
            // list. The values are bound further down under the same index, so both loops must
            // walk lstCodes in the same order.
            qry += " And  dbo.tblSanadrad.GAccID In ( ";
            for (int i = 0; i < lstCodes.Count; i++)
            {
                qry += "@GAccID" + i + ",";
            }
            // TrimEnd removes the comma after the last parameter name. For three accounts the
            // clause reads In ( @GAccID0,@GAccID1,@GAccID2).
            qry = qry.TrimEnd(',') + ") ";
            qry += " GROUP BY dbo.tblCoding.AccCode, dbo.tblCoding.AccName, dbo.tblSanadrad.GAccID, ";
            qry += " dbo.tblSanadrad.GSubDetailID, dbo.tblSanadrad.GSubDetailID5, dbo.tblSanadrad.GSubDetailID6";
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = qry;
            // A SqlDataAdapter fills a DataTable here, so no reader stays open while the rows are
            // converted.
            SqlDataAdapter da = new SqlDataAdapter(command);
            da.SelectCommand.Parameters.AddWithValue("@SanadDate", mdl.EffectiveDate);
            da.SelectCommand.Parameters.AddWithValue("@GCurrencyTypeID", mdl.GCurrencyTypeID);
            for (int i = 0; i < lstCodes.Count; i++)
            {
                da.SelectCommand.Parameters.AddWithValue("@GAccID" + i, lstCodes[i].GAccID);
            }
            DataTable dtbl = new DataTable();
            da.Fill(dtbl);
            List<SanadradModel> lst = new List<SanadradModel>();
            foreach (DataRow dr in dtbl.Rows)
            {
                SanadradModel mdlSndr = new SanadradModel();
                mdlSndr.SanadradID = 0;
                mdlSndr.GAccID = new Guid(dr["GAccID"].ToString());
                decimal debit = decimal.Parse(dr["Debit"].ToString());
                decimal credit = decimal.Parse(dr["Credit"].ToString());
                // Debit and credit are netted into one side. For example, Debit 500 and Credit 200
                // give Debit 300 and Credit 0; equal sums give 0 on both sides.
                mdlSndr.Debit = debit - credit > 0 ? debit - credit : 0;
                mdlSndr.Credit = credit - debit > 0 ? credit - debit : 0;
                // The sub-detail ids are set only when the group's value is not NULL. Otherwise
                // the model keeps whatever default it starts with.
                if (dr["GSubDetailID"] != DBNull.Value) mdlSndr.GSubDetailID = new Guid(dr["GSubDetailID"].ToString());
                if (dr["GSubDetailID5"] != DBNull.Value) mdlSndr.GSubDetailID5 = new Guid(dr["GSubDetailID5"].ToString());
                if (dr["GSubDetailID6"] != DBNull.Value) mdlSndr.GSubDetailID6 = new Guid(dr["GSubDetailID6"].ToString());
                mdlSndr.GCurrencyTypeID = mdl.GCurrencyTypeID;
                // The currency amount is the debit-side sum minus the credit-side sum, and it can
                // be negative. For example, 40 on the debit side and 15 on the credit side give
                // 25.
                mdlSndr.CurrencyPrice = decimal.Parse(dr["DebitCurrencyPrice"].ToString()) - decimal.Parse(dr["CreditCurrencyPrice"].ToString());
                mdlSndr.CurrencyRate = mdl.Price;
                lst.Add(mdlSndr);
            }
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
            return lst;

        }

        /// <summary>
        /// Writes the given status text to one voucher, matched by GSanadID. No other column
        /// changes.
        /// </summary>
        public static void UpdateStatus(SanadModel mdl, string status,
        SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "UPDATE dbo.tblSanad SET Status = @Status WHERE GSanadID = @GSanadID";
            command.Parameters.AddWithValue("@GSanadID", mdl.GSanadID);
            command.Parameters.AddWithValue("@Status", status);
            command.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
        }

        /// <summary>
        /// Builds a daily-voucher list for one financial year, skipping vouchers with Status 9.
        /// When Edgham is true, the default query returns one row per distinct SanadDate, all with
        /// the same literal id.
        /// </summary>
        public static List<DailySanadModel> SelectAllDailySanad(int year, string FirstDailySanadNo, bool Edgham,
        SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {

            string qry = @"SELECT Distinct SanadDate, '" + Guid.Empty.ToString() + @"' AS GSanadId
FROM dbo.tblSanad 
WHERE FinancialYear = @FinancialYear AND Status <> 9
ORDER BY SanadDate";

            // When Edgham is false, the rows come from three parts. Vouchers listed as
            // GFirstSanadID get their own row and sort key 000001. All other vouchers collapse to
            // one row per date with sort key 000002. Vouchers listed as GCloseTempSanadID or
            // GCloseYearSanadID keep their own row and their stored SanadNo. Sorting by date and
            // then this key puts an opening voucher before the grouped row of the same date. The
            // key is only used for sorting and is never read back.
            if (!Edgham)
            {
                qry = @"SELECT SanadDate, GSanadId, SanadNo FROM
(
    SELECT Distinct SanadDate, GSanadId, '000001' AS SanadNo
    FROM dbo.tblSanad 
    WHERE FinancialYear = @FinancialYear AND Status <> 9 AND
          GSanadId IN (SELECT GFirstSanadID FROM tblGlobalValue WHERE GFirstSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear))
    UNION ALL
    SELECT Distinct SanadDate, '" + Guid.Empty.ToString() + @"' AS GSanadId, '000002' AS SanadNo
    FROM dbo.tblSanad 
    WHERE FinancialYear = @FinancialYear AND Status <> 9 AND
          GSanadId NOT IN (SELECT GFirstSanadID FROM tblGlobalValue WHERE GFirstSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
					       UNION ALL
					       SELECT GCloseTempSanadID FROM tblGlobalValue WHERE GCloseTempSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
					       UNION ALL
					       SELECT GCloseYearSanadID FROM tblGlobalValue WHERE GCloseYearSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear))
    UNION ALL
    SELECT Distinct SanadDate, GSanadId, SanadNo
    FROM dbo.tblSanad 
    WHERE FinancialYear = @FinancialYear AND Status <> 9 AND
          GSanadId IN (SELECT GCloseTempSanadID FROM tblGlobalValue WHERE GCloseTempSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
					   UNION ALL
					   SELECT GCloseYearSanadID FROM tblGlobalValue WHERE GCloseYearSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear))
) AS Snd
ORDER BY SanadDate, SanadNo";
            }


            // A "0" is put in front so that an empty FirstDailySanadNo parses as 0, which then
            // becomes 1. For example, "12" becomes "012", which parses to 12. Text that is not all
            // digits, including a minus sign, makes int.Parse throw.
            int SanadNo = int.Parse("0" + FirstDailySanadNo);
            if (SanadNo == 0)
                SanadNo = 1;
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = qry;
            command.Parameters.AddWithValue("@FinancialYear", year);
            IDataReader dataRowReader = command.ExecuteReader();
            List<DailySanadModel> lst = new List<DailySanadModel>();
            while (dataRowReader.Read())
            {
                DailySanadModel mdl = new DailySanadModel();
                mdl.FinancialYear = year;
                mdl.SanadDate = dataRowReader["SanadDate"].ToString();
                // Every row has a GSanadID that parses as a Guid: either a real voucher id or the
                // literal written into the query.
                mdl.GSanadID = new Guid(dataRowReader["GSanadID"].ToString());
                mdl.SanadDesc = "";
                // Numbers are given out in reader order, starting at the parsed start value and
                // padded to at least three digits. With a start of 7 the rows get 007, 008 and so
                // on; 1234 stays 1234.
                mdl.SanadNo = SanadNo.ToString().PadLeft(3, '0');
                lst.Add(mdl);
                SanadNo++;
            }
            dataRowReader.Close();
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
            return lst;
        }


        /// <summary>
        /// Like SelectAllDailySanad with Edgham false, but grouped by operation kind. Opening
        /// vouchers get kind 1, temporary-closing vouchers kind 300 and year-closing vouchers kind
        /// 310, each with a fixed name. All other vouchers form one row per date and OperKind,
        /// named from the OperKind table.
        /// </summary>
        public static List<DailySanadModel> SelectAllDailySanadType(int year, string FirstDailySanadNo,
        SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string qry = @"SELECT SanadDate, GSanadId, OperKind, OperKindName
FROM (
	SELECT Distinct SanadDate, GSanadId, 1 AS OperKind, N'افتتاحیه' AS OperKindName
	FROM dbo.tblSanad 
	WHERE FinancialYear = @FinancialYear AND Status <> 9 AND
			GSanadId IN (SELECT GFirstSanadID FROM tblGlobalValue WHERE GFirstSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear))
	UNION ALL
	SELECT Distinct SanadDate, '00000000-0000-0000-0000-000000000000' AS GSanadId, OperKind, OperKind.Title AS OperKindName
	FROM dbo.tblSanad INNER JOIN OperKind ON tblSanad.OperKind = OperKind.Code
	WHERE FinancialYear = @FinancialYear AND Status <> 9 AND
			GSanadId NOT IN (SELECT GFirstSanadID FROM tblGlobalValue WHERE GFirstSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
							UNION ALL
							SELECT GCloseTempSanadID FROM tblGlobalValue WHERE GCloseTempSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear)
							UNION ALL
							SELECT GCloseYearSanadID FROM tblGlobalValue WHERE GCloseYearSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear))
	UNION ALL
	SELECT Distinct SanadDate, GSanadId, 300 AS OperKind, N'بستن حساب موقت' AS OperKindName
	FROM dbo.tblSanad 
	WHERE FinancialYear = @FinancialYear AND Status <> 9 AND
			GSanadId IN (SELECT GCloseTempSanadID FROM tblGlobalValue WHERE GCloseTempSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear))
	UNION ALL
	SELECT Distinct SanadDate, GSanadId, 310 AS OperKind, N'اختتامیه' AS OperKindName
	FROM dbo.tblSanad 
	WHERE FinancialYear = @FinancialYear AND Status <> 9 AND
			GSanadId IN (SELECT GCloseYearSanadID FROM tblGlobalValue WHERE GCloseYearSanadID IS NOT NULL AND (FinancialYear = @FinancialYear OR AccYear = @FinancialYear))
	) AS SndDaily
ORDER BY SanadDate, OperKind";

            // Same start rule as in SelectAllDailySanad: an empty value or "0" starts at 1, and
            // non-digit text throws.
            int SanadNo = int.Parse("0" + FirstDailySanadNo);
            if (SanadNo == 0)
                SanadNo = 1;
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = qry;
            command.Parameters.AddWithValue("@FinancialYear", year);
            IDataReader dataRowReader = command.ExecuteReader();
            List<DailySanadModel> lst = new List<DailySanadModel>();
            while (dataRowReader.Read())
            {
                DailySanadModel mdl = new DailySanadModel();
                mdl.FinancialYear = year;
                mdl.SanadDate = dataRowReader["SanadDate"].ToString();
                // OperKind comes back as a numeric column or literal, and it is read as text and
                // parsed to int.
                mdl.OperKind = int.Parse(dataRowReader["OperKind"].ToString());
                mdl.OperKindNameFromTable = dataRowReader["OperKindName"].ToString();
                mdl.GSanadID = new Guid(dataRowReader["GSanadID"].ToString());
                mdl.SanadDesc = "";
                // Padded to at least four digits here, unlike the three digits in
                // SelectAllDailySanad. A start of 7 gives 0007.
                mdl.SanadNo = SanadNo.ToString().PadLeft(4, '0');
                lst.Add(mdl);
                SanadNo++;
            }
            dataRowReader.Close();
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
            return lst;
        }
    }
}
