/*
 * Reads debit and credit totals from SQL Server voucher tables and returns them as TarazModel
 * lists with opening figures, period figures and a net remainder; the class also holds a
 * row-to-CashModel mapper and a stored-procedure call. Each public method gets its SqlCommand from
 * DpaConnectionManager.ConfigureCommand, passing along the optional connection, transaction and
 * database name. It then sets the SQL text and parameters, reads the rows into new models and
 * closes each reader before the command runs again. Opening figures cover lines dated before the
 * start date plus the voucher named by CGolobalValueModel.FirstSanadID or GFirstSanadID. Period
 * figures cover lines between the two dates with that voucher left out. Code-segment lengths and
 * those voucher identifiers are read from CGolobalValueModel, so they must hold their values
 * before the queries that use them run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;

namespace CaldaNia
{
    public sealed class TarazDAL
    {
        #region Constructors
        /// <summary>
        /// Every member is static, so the private constructor keeps the class from being
        /// instantiated and callers use TarazDAL.Method(...).
        /// </summary>
        private TarazDAL() { }
        #endregion

        #region Private Method
        /// <summary>
        /// Copies one CashModel from the reader's current row, so the caller must already have
        /// moved the reader onto a row. CashID, GCashID, GAccID and GAccDarID are parsed without a
        /// DBNull check, so those columns must hold values: a DBNull becomes an empty string, which
        /// int.Parse and new Guid reject with a FormatException. The other guarded columns leave
        /// the model property at CashModel's own default when they are DBNull.
        /// </summary>
        private static CashModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            CashModel oCashModel = new CashModel();
            oCashModel.CashID = int.Parse(iDataReader["CashID"].ToString());
            oCashModel.GCashID = new Guid(iDataReader["GCashID"].ToString());
            oCashModel.CashName = iDataReader["CashName"].ToString();
            if (iDataReader["FirstPrice"] != System.DBNull.Value) oCashModel.FirstPrice = decimal.Parse(iDataReader["FirstPrice"].ToString());
            if (iDataReader["CurrentPrice"] != System.DBNull.Value) oCashModel.CurrentPrice = decimal.Parse(iDataReader["CurrentPrice"].ToString());
            oCashModel.GAccID = new Guid(iDataReader["GAccID"].ToString());
            if (iDataReader["GTafzilID"] != System.DBNull.Value) oCashModel.GTafzilID = new Guid(iDataReader["GTafzilID"].ToString());
            if (iDataReader["GTafzilID5"] != System.DBNull.Value) oCashModel.GTafzilID5 = new Guid(iDataReader["GTafzilID5"].ToString());
            if (iDataReader["GTafzilID6"] != System.DBNull.Value) oCashModel.GTafzilID6 = new Guid(iDataReader["GTafzilID6"].ToString());
            oCashModel.GAccDarID = new Guid(iDataReader["GAccDarID"].ToString());
            if (iDataReader["GDarTafzilID"] != System.DBNull.Value) oCashModel.GDarTafzilID = new Guid(iDataReader["GDarTafzilID"].ToString());
            if (iDataReader["GDarTafzilID5"] != System.DBNull.Value) oCashModel.GDarTafzilID5 = new Guid(iDataReader["GDarTafzilID5"].ToString());
            if (iDataReader["GDarTafzilID6"] != System.DBNull.Value) oCashModel.GDarTafzilID6 = new Guid(iDataReader["GDarTafzilID6"].ToString());
            if (iDataReader["GAccVakhId"] != System.DBNull.Value) oCashModel.GAccVakhId = new Guid(iDataReader["GAccVakhId"].ToString());
            if (iDataReader["GVakhTafzilId"] != System.DBNull.Value) oCashModel.GVakhTafzilId = new Guid(iDataReader["GVakhTafzilId"].ToString());
            if (iDataReader["GVakhTafzilId6"] != System.DBNull.Value) oCashModel.GVakhTafzilId6 = new Guid(iDataReader["GVakhTafzilId6"].ToString());
            if (iDataReader["GCompanyID"] != System.DBNull.Value) oCashModel.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());

            return oCashModel;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Returns one TarazModel per chart code of the chosen level, filled with an opening net
        /// balance and gross period totals. It does this by running three queries in order on one
        /// command. The level picks a prefix length: 1 uses lenGroup, 2 adds lenKol, 3 adds lenMoe.
        /// For example, lengths 1, 2 and 2 give prefixes of 1, 3 and 5 characters. A levelCode of 4
        /// or more skips every query and returns an empty list.
        /// </summary>
        public static List<TarazModel> SelectAll(int levelCode, string fromDate, string toDate
            , int year, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            List<TarazModel> _list = new List<TarazModel>();
            if (levelCode < 4)
            {
                // For a levelCode below 1, slen stays "0", so the first query only matches codes
                // of length zero.
                string slen = "0";
                string glen = CGolobalValueModel.lenGroup.ToString();
                string kollen = Convert.ToString(CGolobalValueModel.lenGroup + CGolobalValueModel.lenKol);
                string moelen = Convert.ToString(CGolobalValueModel.lenGroup + CGolobalValueModel.lenKol + CGolobalValueModel.lenMoe);
                string jozlen = Convert.ToString(CGolobalValueModel.lenGroup + CGolobalValueModel.lenKol + CGolobalValueModel.lenMoe + CGolobalValueModel.lenJoz);

                if (levelCode == 1) slen = glen;
                if (levelCode == 2) slen = kollen;
                if (levelCode == 3) slen = moelen;
                if (levelCode == 4) slen = jozlen;

                // slen is built only from integer lengths, so concatenating it adds nothing but
                // digits to the SQL. Because LEN(AccCode) already equals slen, the SUBSTRING
                // returns the whole code. The ORDER BY fixes the order of the returned list.
                string sql = " SELECT SUBSTRING(AccCode, 1, " + slen + " ) AS AccCode, AccName  FROM tblCoding WHERE LEN(AccCode) = " + slen + " Order By AccCode ";
                // The same command object serves all three queries, so its parameters and readers
                // have to be managed between them.
                SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
                cmd.CommandText = sql;
                IDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    TarazModel oTarazModel = new TarazModel();
                    oTarazModel.AccCode = dr["AccCode"].ToString();
                    oTarazModel.AccName = dr["AccName"].ToString();

                    _list.Add(oTarazModel);
                }
                // The reader must be closed before the next ExecuteReader, because a SqlConnection
                // allows only one open reader unless multiple active result sets are enabled.
                dr.Close();

                // This is the opening query. For the financial year, it sums debit and credit of
                // lines dated before fromDate, plus every line of the voucher whose SanadID equals
                // FirstSanadID whatever its date. Grouping by the slen-character prefix rolls
                // every deeper code up into its parent at this level.
                sql = "SELECT SUM(tblSanadrad.Debit) AS Debit, SUM(tblSanadrad.Credit) AS Credit, ";
                sql = sql + " SUBSTRING(tblCoding.AccCode, 1, " + slen + ") AS AccCode ";
                sql += " FROM tblSanadrad INNER JOIN ";
                sql += " tblSanad ON tblSanadrad.GSanadID = tblSanad.GSanadID INNER JOIN ";
                sql += " tblCoding ON tblSanadrad.GAccID = tblCoding.GAccID ";
                sql = sql + " WHERE    (tblSanad.FinancialYear = @AccYear) And ((tblSanad.SanadDate < @FDate) Or (tblSanad.SanadID = " + CGolobalValueModel.FirstSanadID.ToString() + "))";
                sql = sql + " GROUP BY SUBSTRING(tblCoding.AccCode, 1, " + slen + ")";

                cmd.CommandText = sql;
                // The first query had no parameters, so these are the first ones on the command.
                cmd.Parameters.AddWithValue("@FDate", fromDate);
                cmd.Parameters.AddWithValue("@AccYear", year);

                IDataReader dr1;
                dr1 = cmd.ExecuteReader();
                while (dr1.Read())
                {
                    // Each grouped row is matched against the list by the exact trimmed prefix. A
                    // prefix with no tblCoding row of that length is dropped. Each match is a
                    // linear scan, so the cost grows with list size times row count.
                    foreach (TarazModel oTarazModel in _list)
                    {
                        if (oTarazModel.AccCode == dr1["AccCode"].ToString().Trim())
                        {
                            // The "0" prefix makes a NULL sum, which ToString turns into an empty
                            // string, parse as 0; "250" becomes "0250", which is still 250. Debit
                            // minus credit is then put on one side only. Debit 800 and credit 300
                            // give 500 in SumDebitBefore and 0 in SumCreditBefore; debit 300 and
                            // credit 800 give 0 and 500. A zero difference sets both to 0.
                            decimal value = (Convert.ToDecimal("0" + dr1["Debit"].ToString()) - Convert.ToDecimal("0" + dr1["Credit"].ToString()));
                            oTarazModel.SumDebitBefore = (value > 0 ? value : 0);
                            oTarazModel.SumCreditBefore = (value > 0 ? 0 : -1 * value);
                        }
                    }
                }
                dr1.Close();

                // This is the period query. It sums lines from fromDate through toDate (BETWEEN
                // includes both ends) in the same year. It leaves out the FirstSanadID voucher,
                // since that voucher's lines are already in the opening figures.
                sql = "SELECT SUM(tblSanadrad.Debit) AS Debit, SUM(tblSanadrad.Credit) AS Credit, ";
                sql = sql + " SUBSTRING(tblCoding.AccCode, 1, " + slen + ") AS AccCode ";
                sql += " FROM tblSanadrad INNER JOIN ";
                sql += " tblSanad ON tblSanadrad.GSanadID = tblSanad.GSanadID INNER JOIN ";
                sql += " tblCoding ON tblSanadrad.GAccID = tblCoding.GAccID ";
                sql += " WHERE     (tblSanad.SanadDate BETWEEN @FDate AND @TDate) And (tblSanad.FinancialYear = @AccYear) ";
                sql = sql + " And tblSanad.SanadID <> " + CGolobalValueModel.FirstSanadID.ToString();
                sql = sql + " GROUP BY SUBSTRING(tblCoding.AccCode, 1, " + slen + ")";

                cmd.CommandText = sql;
                // Clearing is required because @FDate and @AccYear are still attached from the
                // opening query, and adding them again would send duplicate parameter names.
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@FDate", fromDate);
                cmd.Parameters.AddWithValue("@TDate", toDate);
                cmd.Parameters.AddWithValue("@AccYear", year);

                IDataReader dr2;
                dr2 = cmd.ExecuteReader();
                while (dr2.Read())
                {
                    foreach (TarazModel oTarazModel in _list)
                    {
                        if (oTarazModel.AccCode == dr2["AccCode"].ToString().Trim())
                        {
                            // Unlike the opening figures, period debit and credit are stored
                            // gross, not netted. They are parsed without the "0" prefix, so a
                            // group's summed Debit and Credit must not be NULL. Codes with no
                            // lines in the period keep the model's default values.
                            oTarazModel.SumDebitDuring = decimal.Parse(dr2["Debit"].ToString());
                            oTarazModel.SumCreditDuring = decimal.Parse(dr2["Credit"].ToString());
                        }
                    }
                }
                dr2.Close();
            }
            return _list;
        }

        /// <summary>
        /// Returns one row per account code and name with the debit and credit totals of lines
        /// dated fromDate through toDate, with no financial-year condition. Each sub-detail ID
        /// filters its own column unless it is Guid.Empty. Three empty GUIDs therefore total every
        /// line in the range, and several non-empty ones narrow the result to lines matching all of
        /// them.
        /// </summary>
        public static List<TarazModel> SelectAll(string fromDate, string toDate, Guid subDetailID, Guid subDetailID5, Guid subDetailID6
            , SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            List<TarazModel> _list = new List<TarazModel>();
            string slen = "0";
            string moelen = Convert.ToString(CGolobalValueModel.lenGroup + CGolobalValueModel.lenKol + CGolobalValueModel.lenMoe);
            slen = moelen;
            string sql = @" SELECT     dbo.tblCoding.AccCode, dbo.tblCoding.AccName, SUM(dbo.tblSanadrad.Debit) AS Debit, SUM(dbo.tblSanadrad.Credit) AS Credit
                                    FROM         dbo.tblCoding INNER JOIN
                                                          dbo.tblSanadrad ON dbo.tblCoding.GAccID = dbo.tblSanadrad.GAccID INNER JOIN
                                                          dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID
                                    Where    dbo.tblSanad.SanadDate Between @FromDate And @ToDate ";
            // Each condition and its parameter are added under the same test, so the two groups of
            // checks must stay paired. A placeholder without a parameter, or a parameter without
            // its placeholder, would break the query.
            if (subDetailID != Guid.Empty) sql += " And dbo.tblSanadrad.GSubDetailID = @gSubDetailID ";
            if (subDetailID5 != Guid.Empty) sql += " And dbo.tblSanadrad.GSubDetailID5 = @gSubDetailID5 ";
            if (subDetailID6 != Guid.Empty) sql += " And dbo.tblSanadrad.GSubDetailID6 = @gSubDetailID6 ";

            sql += " GROUP BY dbo.tblCoding.AccCode, dbo.tblCoding.AccName ";

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = sql;
            cmd.Parameters.AddWithValue("@FromDate", fromDate);
            cmd.Parameters.AddWithValue("@ToDate", toDate);

            if (subDetailID != Guid.Empty) cmd.Parameters.AddWithValue("@gSubDetailID", subDetailID);
            if (subDetailID5 != Guid.Empty) cmd.Parameters.AddWithValue("@gSubDetailID5", subDetailID5);
            if (subDetailID6 != Guid.Empty) cmd.Parameters.AddWithValue("@gSubDetailID6", subDetailID6);

            // The SQL has no ORDER BY, so the list order is whatever SQL Server returns.
            IDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                TarazModel oTarazModel = new TarazModel();

                oTarazModel.AccCode = dr["AccCode"].ToString();
                oTarazModel.AccName = dr["AccName"].ToString();
                // These sums are parsed without the "0" prefix, so each grouped Debit and Credit
                // must come back non-NULL.
                oTarazModel.SumDebit = decimal.Parse(dr["Debit"].ToString());
                oTarazModel.SumCredit = decimal.Parse(dr["Credit"].ToString());
                // Only one remainder is set per row. Debit 100 and credit 250 give value -150, so
                // Creditrem becomes 150 and Debitrem keeps the TarazModel default. A zero
                // difference falls to the else branch and sets Creditrem to 0.
                decimal value = oTarazModel.SumDebit - oTarazModel.SumCredit;
                if (value > 0)
                    oTarazModel.Debitrem = value;
                else
                    oTarazModel.Creditrem = -1 * value;

                _list.Add(oTarazModel);
            }
            dr.Close();
            return _list;
        }

        /// <summary>
        /// Builds balance rows keyed either by account (levelCode below 4) or by one sub-detail
        /// level (4, 5 or 6), optionally split further by more levels. ComboNo sets how many levels
        /// are combined: above 1 adds levelCode1, above 2 adds levelCode2, above 3 adds levelCode3.
        /// Each branch runs one query over View_Sanadrad that joins an opening part and a period
        /// part with UNION ALL, limited to FinancialYear and skipping lines whose Status is 9. A
        /// levelCode of 7 or more matches neither branch and returns an empty list.
        /// </summary>
        public static List<TarazModel> SelectAll_WithComboNo(int levelCode, string fromDate, string toDate, int ComboNo
            , int levelCode1, int levelCode2, int levelCode3, int levelCode4, int FinancialYear
            , SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            List<TarazModel> _list = new List<TarazModel>();
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Every levelCode below 4 builds the same query: rows are keyed on the full AccCode,
            // AccName and GAccID, with no prefix cut.
            if (levelCode < 4)
            {
                string slen = "0";
                string glen = CGolobalValueModel.lenGroup.ToString();
                string kollen = Convert.ToString(CGolobalValueModel.lenGroup + CGolobalValueModel.lenKol);
                string moelen = Convert.ToString(CGolobalValueModel.lenGroup + CGolobalValueModel.lenKol + CGolobalValueModel.lenMoe);

                if (levelCode == 3) slen = moelen;

                // sel is used verbatim as the select list of both inner parts, as both inner GROUP
                // BYs and as the outer GROUP BY, so any column added here is grouped at every
                // stage. The chosen extra levels should differ from one another. A repeated level
                // repeats its columns in the derived table t1, which SQL Server rejects.
                string sel = "AccCode, AccName, GAccID ";
                string wheresel = "";
                // With ComboNo 3, levelCode1 5 and levelCode2 4, sel becomes "AccCode, AccName,
                // GAccID , SubDetailCode5, GSubDetailID5, SubDetailName5 , SubDetailCode,
                // GSubDetailID, SubDetailName ", and wheresel holds two AND clauses.
                if (ComboNo > 1)
                {
                    if (levelCode1 == 4)
                    {
                        sel += ", SubDetailCode, GSubDetailID, SubDetailName ";
                        wheresel += " AND SubDetailCode IS NOT NULL";
                    }
                    if (levelCode1 == 5)
                    {
                        sel += ", SubDetailCode5, GSubDetailID5, SubDetailName5 ";
                        wheresel += " AND SubDetailCode5 IS NOT NULL";
                    }
                    if (levelCode1 == 6)
                    {
                        sel += ", SubDetailCode6, GSubDetailID6, SubDetailName6 ";
                        wheresel += " AND SubDetailCode6 IS NOT NULL";
                    }
                }
                if (ComboNo > 2)
                {
                    if (levelCode2 == 4)
                    {
                        sel += ", SubDetailCode, GSubDetailID, SubDetailName ";
                        wheresel += " AND SubDetailCode IS NOT NULL";
                    }
                    if (levelCode2 == 5)
                    {
                        sel += ", SubDetailCode5, GSubDetailID5, SubDetailName5 ";
                        wheresel += " AND SubDetailCode5 IS NOT NULL";
                    }
                    if (levelCode2 == 6)
                    {
                        sel += ", SubDetailCode6, GSubDetailID6, SubDetailName6 ";
                        wheresel += " AND SubDetailCode6 IS NOT NULL";
                    }
                }
                if (ComboNo > 3)
                {
                    if (levelCode3 == 4)
                    {
                        sel += ", SubDetailCode, GSubDetailID, SubDetailName ";
                        wheresel += " AND SubDetailCode IS NOT NULL";
                    }
                    if (levelCode3 == 5)
                    {
                        sel += ", SubDetailCode5, GSubDetailID5, SubDetailName5 ";
                        wheresel += " AND SubDetailCode5 IS NOT NULL";
                    }
                    if (levelCode3 == 6)
                    {
                        sel += ", SubDetailCode6, GSubDetailID6, SubDetailName6 ";
                        wheresel += " AND SubDetailCode6 IS NOT NULL";
                    }
                }

                // The opening part puts its sums in DebitBefore and CreditBefore with zeros for
                // the period columns, and the period part does the reverse. UNION ALL keeps both
                // rows for a key even when they are identical, and the outer SUM merges them into
                // one row per key.
                string sql = "SELECT SUM(DebitBefore) AS DebitBefore, SUM(CreditBefore) AS CreditBefore, SUM(Debit) AS Debit, SUM(Credit) AS Credit, ";
                sql += sel + @" From (
                SELECT SUM(Debit) AS DebitBefore, SUM(Credit) AS CreditBefore, 0 as Debit, 0 as Credit, " + sel;
                sql += " FROM View_Sanadrad ";
                // The opening part takes lines of the year dated before fromDate, or lines of the
                // voucher whose GSanadID equals GFirstSanadID. That GUID is written into the SQL
                // as a quoted literal.
                sql += " WHERE  (FinancialYear = @FinancialYear) AND View_Sanadrad.Status <> 9 And (SanadDate < @FDate Or GSanadID = '" + CGolobalValueModel.GFirstSanadID.ToString() + "')";
                sql += " GROUP BY " + sel;
                sql += " UNION ALL" + @"
                SELECT 0 as DebitBefore, 0 as CreditBefore, SUM(Debit) AS Debit, SUM(Credit) AS Credit, " + sel;
                sql += " FROM View_Sanadrad ";
                // The period part takes lines from fromDate through toDate of the same year and
                // leaves out that voucher, so its lines count only in the opening columns.
                sql += " WHERE (SanadDate BETWEEN @FDate AND @TDate) AND View_Sanadrad.Status <> 9 And (FinancialYear = @FinancialYear) AND GSanadID <> '" + CGolobalValueModel.GFirstSanadID.ToString() + "' ";
                sql += " And GSanadID <> '" + CGolobalValueModel.GFirstSanadID.ToString() + "'";
                sql += " GROUP BY " + sel;
                sql += ") t1 Group By " + sel;
                // wheresel always starts with " AND", so Substring(4) drops those four characters.
                // For example, " AND SubDetailCode IS NOT NULL AND SubDetailCode5 IS NOT NULL"
                // becomes " SubDetailCode IS NOT NULL AND SubDetailCode5 IS NOT NULL". The HAVING
                // then drops key combinations with no code at an added level. When no extra level
                // is chosen, wheresel stays empty and no HAVING is added.
                if (wheresel != string.Empty) sql += " HAVING " + wheresel.Substring(4);

                cmd.CommandText = sql;
                // The two branches exclude each other, so these parameters are added to the
                // command only once.
                cmd.Parameters.AddWithValue("@FDate", fromDate);
                cmd.Parameters.AddWithValue("@TDate", toDate);
                cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

                IDataReader dr;
                dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    TarazModel oTarazModel = new TarazModel();
                    // In this branch Code and Name carry the same account values as AccCode and
                    // AccName, so either pair gives the account.
                    oTarazModel.Code = dr["AccCode"].ToString();
                    oTarazModel.Name = dr["AccName"].ToString();
                    // The "0" prefix turns a NULL sum into 0. Opening and period sides are then
                    // added. Opening 500/200 and period 100/600 give SumDebit 600 and SumCredit
                    // 800. The value is then -200, so Debitrem is 0 and Creditrem is 200; here
                    // both remainders are always assigned.
                    oTarazModel.SumDebitBefore = decimal.Parse("0" + dr["DebitBefore"].ToString());
                    oTarazModel.SumCreditBefore = decimal.Parse("0" + dr["CreditBefore"].ToString());
                    oTarazModel.SumDebitDuring = decimal.Parse("0" + dr["Debit"].ToString());
                    oTarazModel.SumCreditDuring = decimal.Parse("0" + dr["Credit"].ToString());
                    oTarazModel.SumDebit = oTarazModel.SumDebitBefore + oTarazModel.SumDebitDuring;
                    oTarazModel.SumCredit = oTarazModel.SumCreditBefore + oTarazModel.SumCreditDuring;
                    oTarazModel.GAccID = new Guid(dr["GAccID"].ToString());
                    oTarazModel.AccCode = dr["AccCode"].ToString();
                    oTarazModel.AccName = dr["AccName"].ToString();
                    decimal value = oTarazModel.SumDebit - oTarazModel.SumCredit;
                    oTarazModel.Debitrem = (value > 0 ? value : 0);
                    oTarazModel.Creditrem = (value < 0 ? -1 * value : 0);
                    // These blocks read exactly the columns that sel added for the same ComboNo
                    // and level values, so the two sets of conditions must change together. Asking
                    // the reader for a column that is not in the select list throws
                    // IndexOutOfRangeException.
                    if (ComboNo > 1)
                    {
                        if (levelCode1 == 4)
                        {
                            // The ID is guarded against DBNull. The code and name are not, and a
                            // DBNull there simply becomes an empty string through ToString.
                            if (dr["GSubDetailID"] != System.DBNull.Value) oTarazModel.GSubDetailID = new Guid(dr["GSubDetailID"].ToString());
                            oTarazModel.SubDetailCode4 = dr["SubDetailCode"].ToString();
                            oTarazModel.SubDetailname4 = dr["SubDetailName"].ToString();
                        }
                        if (levelCode1 == 5)
                        {
                            if (dr["GSubDetailID5"] != System.DBNull.Value) oTarazModel.GSubDetailID5 = new Guid(dr["GSubDetailID5"].ToString());
                            oTarazModel.SubDetailCode5 = dr["SubDetailCode5"].ToString();
                            oTarazModel.SubDetailname5 = dr["SubDetailName5"].ToString();
                        }
                        if (levelCode1 == 6)
                        {
                            if (dr["GSubDetailID6"] != System.DBNull.Value) oTarazModel.GSubDetailID6 = new Guid(dr["GSubDetailID6"].ToString());
                            oTarazModel.SubDetailCode6 = dr["SubDetailCode6"].ToString();
                            oTarazModel.SubDetailname6 = dr["SubDetailName6"].ToString();
                        }
                    }
                    if (ComboNo > 2)
                    {
                        if (levelCode2 == 4)
                        {
                            if (dr["GSubDetailID"] != System.DBNull.Value) oTarazModel.GSubDetailID = new Guid(dr["GSubDetailID"].ToString());
                            oTarazModel.SubDetailCode4 = dr["SubDetailCode"].ToString();
                            oTarazModel.SubDetailname4 = dr["SubDetailName"].ToString();
                        }
                        if (levelCode2 == 5)
                        {
                            if (dr["GSubDetailID5"] != System.DBNull.Value) oTarazModel.GSubDetailID5 = new Guid(dr["GSubDetailID5"].ToString());
                            oTarazModel.SubDetailCode5 = dr["SubDetailCode5"].ToString();
                            oTarazModel.SubDetailname5 = dr["SubDetailName5"].ToString();
                        }
                        if (levelCode2 == 6)
                        {
                            if (dr["GSubDetailID6"] != System.DBNull.Value) oTarazModel.GSubDetailID6 = new Guid(dr["GSubDetailID6"].ToString());
                            oTarazModel.SubDetailCode6 = dr["SubDetailCode6"].ToString();
                            oTarazModel.SubDetailname6 = dr["SubDetailName6"].ToString();
                        }
                    }
                    if (ComboNo > 3)
                    {
                        if (levelCode3 == 4)
                        {
                            if (dr["GSubDetailID"] != System.DBNull.Value) oTarazModel.GSubDetailID = new Guid(dr["GSubDetailID"].ToString());
                            oTarazModel.SubDetailCode4 = dr["SubDetailCode"].ToString();
                            oTarazModel.SubDetailname4 = dr["SubDetailName"].ToString();
                        }
                        if (levelCode3 == 5)
                        {
                            if (dr["GSubDetailID5"] != System.DBNull.Value) oTarazModel.GSubDetailID5 = new Guid(dr["GSubDetailID5"].ToString());
                            oTarazModel.SubDetailCode5 = dr["SubDetailCode5"].ToString();
                            oTarazModel.SubDetailname5 = dr["SubDetailName5"].ToString();
                        }
                        if (levelCode3 == 6)
                        {
                            if (dr["GSubDetailID6"] != System.DBNull.Value) oTarazModel.GSubDetailID6 = new Guid(dr["GSubDetailID6"].ToString());
                            oTarazModel.SubDetailCode6 = dr["SubDetailCode6"].ToString();
                            oTarazModel.SubDetailname6 = dr["SubDetailName6"].ToString();
                        }
                    }

                    _list.Add(oTarazModel);
                }
                dr.Close();
            }


            // In this sub-detail branch, sel1 first holds the primary level's code, name and ID
            // under the aliases Code, Name and GSubID, and that part is saved in selct. Extra
            // levels may also be 3, which adds the account columns. For example, levelCode 5,
            // ComboNo 2 and levelCode1 3 give " SubDetailCode5 AS Code, SubDetailName5 AS Name,
            // GSubDetailID5 AS GSubID, AccCode, GAccID, AccName ".
            if (levelCode >= 4 && levelCode < 7)
            {
                string sel1 = "";
                if (levelCode == 4) sel1 += " SubDetailCode AS Code, SubDetailName AS Name, GSubDetailID AS GSubID";
                if (levelCode == 5) sel1 += " SubDetailCode5 AS Code, SubDetailName5 AS Name, GSubDetailID5 AS GSubID";
                if (levelCode == 6) sel1 += " SubDetailCode6 AS Code, SubDetailName6 AS Name, GSubDetailID6 AS GSubID";

                string selct = sel1;
                if (ComboNo > 1)
                {
                    if (levelCode1 == 3) sel1 += ", AccCode, GAccID, AccName ";
                    if (levelCode1 == 4) sel1 += ", SubDetailCode, GSubDetailID, SubDetailName ";
                    if (levelCode1 == 5) sel1 += ", SubDetailCode5, GSubDetailID5, SubDetailName5 ";
                    if (levelCode1 == 6) sel1 += ", SubDetailCode6, GSubDetailID6, SubDetailName6 ";
                }
                if (ComboNo > 2)
                {
                    if (levelCode2 == 3) sel1 += ", AccCode, GAccID, AccName ";
                    if (levelCode2 == 4) sel1 += ", SubDetailCode, GSubDetailID, SubDetailName ";
                    if (levelCode2 == 5) sel1 += ", SubDetailCode5, GSubDetailID5, SubDetailName5 ";
                    if (levelCode2 == 6) sel1 += ", SubDetailCode6, GSubDetailID6, SubDetailName6 ";
                }
                if (ComboNo > 3)
                {
                    if (levelCode3 == 3) sel1 += ", AccCode, GAccID, AccName ";
                    if (levelCode3 == 4) sel1 += ", SubDetailCode, GSubDetailID, SubDetailName ";
                    if (levelCode3 == 5) sel1 += ", SubDetailCode5, GSubDetailID5, SubDetailName5 ";
                    if (levelCode3 == 6) sel1 += ", SubDetailCode6, GSubDetailID6, SubDetailName6 ";
                }

                // sel1.Replace(selct, "") leaves only the extra columns, here ", AccCode, GAccID,
                // AccName ". The outer select and outer GROUP BY append these after the aliased
                // primary columns. With ComboNo 1 the result is an empty string.
                string sql = "SELECT SUM(DebitBefore) AS DebitBefore, SUM(CreditBefore) AS CreditBefore, SUM(Debit) AS Debit, SUM(Credit) AS Credit, Code, Name, GSubID " + sel1.Replace(selct, "");
                sql += @" FROM (
                        SELECT SUM(Debit) AS DebitBefore, SUM(Credit) AS CreditBefore, 0 AS Debit, 0 AS Credit, " + sel1;
                sql += " FROM View_Sanadrad ";
                sql += " WHERE (FinancialYear = @FinancialYear) AND View_Sanadrad.Status <> 9 And (SanadDate < @FDate Or GSanadID = '" + CGolobalValueModel.GFirstSanadID.ToString() + "')";
                // SQL Server does not accept select aliases in GROUP BY, so the aliases are
                // removed by text replacement. This turns the example into " SubDetailCode5 ,
                // SubDetailName5 , GSubDetailID5 , AccCode, GAccID, AccName ".
                sql += " Group BY " + sel1.Replace("AS Name", "").Replace("AS Code", "").Replace("AS GSubID", "");
                sql += @" UNION ALL
                                    SELECT 0 AS DebitBefore, 0 AS CreditBefore, SUM(Debit) AS Debit, SUM(Credit) AS Credit, " + sel1;
                sql += " FROM View_Sanadrad ";
                // The period part leaves out the GFirstSanadID voucher just as the account branch
                // does, and the derived table is named Tafzil.
                sql += " WHERE (SanadDate BETWEEN @FDate AND @TDate) AND View_Sanadrad.Status <> 9 And (FinancialYear = @FinancialYear) AND GSanadID <> '" + CGolobalValueModel.GFirstSanadID.ToString() + "' ";
                sql += " Group BY " + sel1.Replace("AS Name", "").Replace("AS Code", "").Replace("AS GSubID", "") + ") AS Tafzil Group BY Code, Name, GSubID" + sel1.Replace(selct, "");
                // HAVING Code IS NOT NULL drops the group of lines with no code at the primary
                // level. Extra levels are not filtered here, so their fields may come back empty.
                sql += " HAVING Code IS NOT NULL";

                cmd.CommandText = sql;
                cmd.Parameters.AddWithValue("@FDate", fromDate);
                cmd.Parameters.AddWithValue("@TDate", toDate);
                cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

                IDataReader dr5;
                dr5 = cmd.ExecuteReader();
                while (dr5.Read())
                {
                    TarazModel oTarazModel = new TarazModel();
                    // GSubID is parsed without a DBNull check, so every row that has a code must
                    // also carry an ID. AccCode and the other sub-detail fields are filled only
                    // for the extra levels chosen.
                    oTarazModel.GSubID = new Guid(dr5["GSubID"].ToString());
                    oTarazModel.Code = dr5["Code"].ToString();
                    oTarazModel.Name = dr5["Name"].ToString();
                    oTarazModel.SumDebitBefore = decimal.Parse("0" + dr5["DebitBefore"].ToString());
                    oTarazModel.SumCreditBefore = decimal.Parse("0" + dr5["CreditBefore"].ToString());
                    oTarazModel.SumDebitDuring = decimal.Parse("0" + dr5["Debit"].ToString());
                    oTarazModel.SumCreditDuring = decimal.Parse("0" + dr5["Credit"].ToString());
                    oTarazModel.SumDebit = oTarazModel.SumDebitBefore + oTarazModel.SumDebitDuring;
                    oTarazModel.SumCredit = oTarazModel.SumCreditBefore + oTarazModel.SumCreditDuring;
                    decimal value = oTarazModel.SumDebit - oTarazModel.SumCredit;
                    oTarazModel.Debitrem = (value > 0 ? value : 0);
                    oTarazModel.Creditrem = (value < 0 ? -1 * value : 0);
                    if (ComboNo > 1)
                    {
                        // Level 3 is accepted as an extra level only in this branch; here the
                        // account columns split the sub-detail rows, while in the account branch
                        // they are the key.
                        if (levelCode1 == 3)
                        {
                            if (dr5["GAccID"] != System.DBNull.Value) oTarazModel.GAccID = new Guid(dr5["GAccID"].ToString());
                            oTarazModel.AccCode = dr5["AccCode"].ToString();
                            oTarazModel.AccName = dr5["AccName"].ToString();
                        }
                        if (levelCode1 == 4)
                        {
                            if (dr5["GSubDetailID"] != System.DBNull.Value) oTarazModel.GSubDetailID = new Guid(dr5["GSubDetailID"].ToString());
                            oTarazModel.SubDetailCode4 = dr5["SubDetailCode"].ToString();
                            oTarazModel.SubDetailname4 = dr5["SubDetailName"].ToString();
                        }
                        if (levelCode1 == 5)
                        {
                            if (dr5["GSubDetailID5"] != System.DBNull.Value) oTarazModel.GSubDetailID5 = new Guid(dr5["GSubDetailID5"].ToString());
                            oTarazModel.SubDetailCode5 = dr5["SubDetailCode5"].ToString();
                            oTarazModel.SubDetailname5 = dr5["SubDetailName5"].ToString();
                        }
                        if (levelCode1 == 6)
                        {
                            if (dr5["GSubDetailID6"] != System.DBNull.Value) oTarazModel.GSubDetailID6 = new Guid(dr5["GSubDetailID6"].ToString());
                            oTarazModel.SubDetailCode6 = dr5["SubDetailCode6"].ToString();
                            oTarazModel.SubDetailname6 = dr5["SubDetailName6"].ToString();
                        }
                    }
                    if (ComboNo > 2)
                    {
                        if (levelCode2 == 3)
                        {
                            if (dr5["GAccID"] != System.DBNull.Value) oTarazModel.GAccID = new Guid(dr5["GAccID"].ToString());
                            oTarazModel.AccCode = dr5["AccCode"].ToString();
                            oTarazModel.AccName = dr5["AccName"].ToString();
                        }
                        if (levelCode2 == 4)
                        {
                            if (dr5["GSubDetailID"] != System.DBNull.Value) oTarazModel.GSubDetailID = new Guid(dr5["GSubDetailID"].ToString());
                            oTarazModel.SubDetailCode4 = dr5["SubDetailCode"].ToString();
                            oTarazModel.SubDetailname4 = dr5["SubDetailName"].ToString();
                        }
                        if (levelCode2 == 5)
                        {
                            if (dr5["GSubDetailID5"] != System.DBNull.Value) oTarazModel.GSubDetailID5 = new Guid(dr5["GSubDetailID5"].ToString());
                            oTarazModel.SubDetailCode5 = dr5["SubDetailCode5"].ToString();
                            oTarazModel.SubDetailname5 = dr5["SubDetailName5"].ToString();
                        }
                        if (levelCode2 == 6)
                        {
                            if (dr5["GSubDetailID6"] != System.DBNull.Value) oTarazModel.GSubDetailID6 = new Guid(dr5["GSubDetailID6"].ToString());
                            oTarazModel.SubDetailCode6 = dr5["SubDetailCode6"].ToString();
                            oTarazModel.SubDetailname6 = dr5["SubDetailName6"].ToString();
                        }
                    }
                    if (ComboNo > 3)
                    {
                        if (levelCode3 == 3)
                        {
                            if (dr5["GAccID"] != System.DBNull.Value) oTarazModel.GAccID = new Guid(dr5["GAccID"].ToString());
                            oTarazModel.AccCode = dr5["AccCode"].ToString();
                            oTarazModel.AccName = dr5["AccName"].ToString();
                        }
                        if (levelCode3 == 4)
                        {
                            if (dr5["GSubDetailID"] != System.DBNull.Value) oTarazModel.GSubDetailID = new Guid(dr5["GSubDetailID"].ToString());
                            oTarazModel.SubDetailCode4 = dr5["SubDetailCode"].ToString();
                            oTarazModel.SubDetailname4 = dr5["SubDetailName"].ToString();
                        }
                        if (levelCode3 == 5)
                        {
                            if (dr5["GSubDetailID5"] != System.DBNull.Value) oTarazModel.GSubDetailID5 = new Guid(dr5["GSubDetailID5"].ToString());
                            oTarazModel.SubDetailCode5 = dr5["SubDetailCode5"].ToString();
                            oTarazModel.SubDetailname5 = dr5["SubDetailName5"].ToString();
                        }
                        if (levelCode3 == 6)
                        {
                            if (dr5["GSubDetailID6"] != System.DBNull.Value) oTarazModel.GSubDetailID6 = new Guid(dr5["GSubDetailID6"].ToString());
                            oTarazModel.SubDetailCode6 = dr5["SubDetailCode6"].ToString();
                            oTarazModel.SubDetailname6 = dr5["SubDetailName6"].ToString();
                        }
                    }
                    _list.Add(oTarazModel);
                }
                dr5.Close();
            }
            return _list;
        }

        public static DataTable SelectTolidReportNSathi(string kalano, int year, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_TolidReportNSathi";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@kalano", kalano);
            DataSet ds = DpaConnectionManager.ExecuteDataset(cmd);
            return ds.Tables[0];
        }
        #endregion
    }
}
