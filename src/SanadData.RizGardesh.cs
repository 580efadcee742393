/*
 * Builds a ledger-detail DataTable for one selection from View_Moroor: an account-code prefix, one
 * or two sub-detail columns, or a currency type id. The columns come from a clone of the first
 * table returned by GetEmptyRizGardeshTable. SelectRizGardesh picks one of nine mutually exclusive
 * branches from CurrentLevelCode (below 4, 4 to 6, or 7) and SourceControlName ("GrdMoroor";
 * "GrdRizKol" or "GrdRizMoin"; "GrdRizTafzil", "GrdRizPanjom" or "GrdRizShishom"). Each branch
 * prepends a shared SQL prefix that narrows rows by sub-detail group and by creating user. It then
 * runs a grouped opening-balance query for lines dated before FromDate, followed by a line query
 * from FromDate to ToDate. Carried-forward rows and ordered lines are appended with a running
 * Remain, a running RemainOfCurrency and a sign marker, and any other input combination returns
 * the empty schema.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DPA.CommonLibrary;
using JalnovoAccModel;

namespace CaldaNia
{
    public partial class SanadData
    { 
        /// <summary>
        /// تابع فراخوانی ریز گردش حساب
        /// </summary>
        public static DataTable SelectRizGardesh(MorrorModel MainMorror, MorrorModel DetailMorror, Int32 CurrentLevelCode, String SourceControlName, String LnCode, Boolean FirstPrice, String FromDate, String ToDate, Int32 FinancialYear, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String  DatabaseName = "")
        {
            // Only the schema of Ds.Tables[0] is used. sqlcon, sqlTran and DatabaseName are passed
            // through unchanged, both here and to every ConfigureCommand call below, so the schema
            // lookup and the data queries run under the same connection arguments.
            DataSet Ds = GetEmptyRizGardeshTable(sqlcon, sqlTran, DatabaseName);

            // Rows are built in a fresh DataSet whose only table is a structure-only Clone of the
            // schema table, so it starts with no rows from Ds. Every branch appends to
            // DsTemp.Tables[0], and that table is what the method returns.
            DataSet DsTemp = new DataSet();
            DsTemp.Tables.Add(Ds.Tables[0].Clone());            

            // Shared SQL prefix for every command. It declares @NG and creates #SubDetail with the
            // column shape of dbo.SubDetailGroup's result; the SELECT INTO copies no rows because
            // of WHERE 1 = 2. It then inserts one @NG row followed by the rows of
            // dbo.SubDetailGroup(@GuCode). Later filters test the GSubDetailID, GSubDetailID5 and
            // GSubDetailID6 values of each line against this table.
            string Query = @"DECLARE @NG uniqueidentifier = '00000000-0000-0000-0000-000000000000'
SELECT GSubDetailID, SubDetailCode, SubDetailName, GDetailID INTO #SubDetail FROM dbo.SubDetailGroup(@GuCode) WHERE 1 = 2
INSERT INTO #SubDetail (GSubDetailID, SubDetailCode, SubDetailName, GDetailID) VALUES (@NG, '', '', @NG)
INSERT INTO #SubDetail (GSubDetailID, SubDetailCode, SubDetailName, GDetailID) SELECT GSubDetailID, SubDetailCode, SubDetailName, GDetailID FROM dbo.SubDetailGroup(@GuCode)
";
            // When AHelper.SystemType is not Aplus.Kharid, this prefix replaces the one above.
            // #SubDetail is still shaped from dbo.SubDetailGroup and seeded with the @NG row. Its
            // remaining rows come from dbo.fun_DetailGroup(@GuCode) inner-joined to
            // tblSubDetailGroup on GDetailID, so a group without a matching tblSubDetailGroup row
            // adds nothing. GDetailID is taken from the function side.
            if (AHelper.SystemType != Aplus.Kharid)
                Query = @"DECLARE @NG uniqueidentifier = '00000000-0000-0000-0000-000000000000'
SELECT GSubDetailID, SubDetailCode, SubDetailName, GDetailID INTO #SubDetail FROM dbo.SubDetailGroup(@GuCode) WHERE 1 = 2
INSERT INTO #SubDetail (GSubDetailID, SubDetailCode, SubDetailName, GDetailID) VALUES (@NG, '', '', @NG)
INSERT INTO #SubDetail (GSubDetailID, SubDetailCode, SubDetailName, GDetailID) SELECT GSubDetailID, SubDetailCode, SubDetailName, dtl.GDetailID FROM dbo.fun_DetailGroup(@GuCode) AS dtl INNER JOIN tblSubDetailGroup AS Sdtl ON dtl.GDetailID = Sdtl.GDetailID
";

            // Appended to either prefix. #Childs receives the GuCode of every TUA_ChildUser row
            // whose ParentGuCode is @GuCode, plus the all-zero id. #View_Moroor then copies the
            // year's View_Moroor rows whose CreatedBy is in #Childs, with a NULL CreatedBy read as
            // @NG. Every later SELECT reads #View_Moroor, so a line created by a user not listed
            // under @GuCode never reaches the result.
            Query += @"
SELECT GuCode INTO #Childs FROM TUA_ChildUser WHERE ParentGuCode = @GuCode
INSERT INTO #Childs (GuCode) VALUES ('00000000-0000-0000-0000-000000000000')

SELECT * INTO #View_Moroor FROM View_Moroor WHERE FinancialYear = @FinancialYear AND ISNULL(CreatedBy, @NG) IN (SELECT GuCode FROM #Childs)
";

#region کل کل
             // Branch for levels below 4 reached from "GrdMoroor". Lines are chosen by an account
             // prefix: the first LnCode characters of the account code must equal
             // MainMorror.AccCode. Each branch condition excludes the others, so at most one
             // branch fills the table. A level above 7, or a SourceControlName outside the three
             // listed groups, adds no rows.
             if  (CurrentLevelCode < 4 && SourceControlName == "GrdMoroor") 
             { 
                // Running balances for this branch. prevSumdebit is in the main amount and
                // prevSumdebitCurrency is in currency price, each as debit minus credit. Both
                // start at zero and carry on from the carried-forward rows into the line loop
                // without being reset.
                decimal prevSumdebit;
                decimal prevSumdebitCurrency;
                prevSumdebit = 0;
                prevSumdebitCurrency = 0;

                // LnCode is a string but is bound as the SUBSTRING length in SQL, so SQL Server
                // must convert it to an integer. For example, LnCode "4" with AccCode "1102" keeps
                // a line coded "110215", whose first four characters are "1102", and drops one
                // coded "110315".
                string mainAccCode = LnCode;
                // ConfigureCommand supplies the command for the opening query. Its Connection is
                // later passed to CloseConnection together with sqlTran.
                SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon,sqlTran, DatabaseName);
                // Opening-balance query: it sums every line dated strictly before FromDate. One
                // row comes back for each CurrencyTypeName group, and every row is read
                // below.
                cmd.CommandText = Query + @"SELECT SUM(ISNULL(VM.Debit,0)) AS sumDebit, SUM(ISNULL(VM.Credit,0)) AS sumCredit,
    SUM(CASE WHEN VM.Debit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END) AS DebitCurrencyPrice, 
    SUM(CASE WHEN VM.Credit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END) AS CreditCurrencyPrice, CurrencyTypeName
FROM #View_Moroor AS VM INNER JOIN tblCoding On VM.GAccID = tblCoding.GAccID
WHERE VM.FinancialYear = @FinancialYear AND VM.Status <> 9 AND VM.SanadDate < @SanadDate
    AND (ISNULL(GSubDetailID , @NG) = @NG OR ISNULL(GSubDetailID , @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID5, @NG) = @NG OR ISNULL(GSubDetailID5, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID6, @NG) = @NG OR ISNULL(GSubDetailID6, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
        ";
                        // The prefix test is appended after the shared sub-detail conditions. In
                        // this query it reads VM.AccCode from the #View_Moroor copy, with @LnCode
                        // as the length.
                        cmd.CommandText = cmd.CommandText + " AND Substring(VM.AccCode,1, @LnCode) = @AccCode";
                 // GROUP BY comes last, after every WHERE condition. The aggregate therefore
                 // returns one row for each currency name among the matched lines, and lines with
                 // a NULL CurrencyTypeName form one group of their own.
                 cmd.CommandText+="\r\n GROUP BY CurrencyTypeName";
                 // The prefix value comes from MainMorror and the length from LnCode. A code
                 // matches only when its first LnCode characters equal this AccCode.
                 string AccCode = MainMorror.AccCode;
                cmd.Parameters.AddWithValue("@AccCode", AccCode);
                cmd.Parameters.AddWithValue("@LnCode", mainAccCode);
                // @SanadDate carries FromDate. The opening query takes lines strictly before it,
                // and the line query takes FromDate through ToDate inclusive. A line dated exactly
                // FromDate is therefore counted once, as a period line and not inside a
                // carried-forward row.
                cmd.Parameters.AddWithValue("@SanadDate", FromDate);
                cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
                // @GuCode is needed by the shared prefix in every command, for the sub-detail
                // function and for #Childs. @FinancialYear is used both in the prefix and in each
                // main WHERE.
                cmd.Parameters.AddWithValue("@GuCode", GuCode);


                
                // cmd1 will run the line query. It is configured only after the opening reader has
                // been closed and the connection handed back.
                SqlCommand cmd1;
                // In this branch the opening query is executed only when FirstPrice is true.
                // Otherwise no reader is opened, both balances enter the line loop at zero, and
                // Remain then reflects movement within the period alone.
                if (FirstPrice)
                {
                    // ExecuteReader runs the whole batch, prefix included. The grouped SELECT is
                    // the only statement in it that returns a result set, so the reader sits on
                    // its rows.
                    SqlDataReader sqlReader = cmd.ExecuteReader();
                    // SUM over no rows groups into nothing, so Read returns false and no
                    // carried-forward row is added. Each currency group adds its own row, and
                    // the balances accumulate across the groups.
                    while (sqlReader.Read())
                    {
                        // The "0" prefix turns a NULL sum, whose ToString is empty, into "0" and
                        // so into 0, and it leaves a figure such as "250.00" at the same value as
                        // "0250.00". With two groups, A (debit 100, credit 0) and B (debit 0,
                        // credit 30), the carried-forward rows show Remain 100 and then 70.
                        prevSumdebit += Convert.ToDecimal("0" + sqlReader["SumDebit"].ToString()) - Convert.ToDecimal("0" + sqlReader["SumCredit"].ToString());
                        // Same accumulation in currency price. The SQL CASE has already split each
                        // line's CurrencyPrice, counting it as debit when Debit > 0 and as credit
                        // when Credit > 0. A line with neither adds nothing to either side.
                        prevSumdebitCurrency += Convert.ToDecimal("0" + sqlReader["DebitCurrencyPrice"].ToString()) - Convert.ToDecimal("0" + sqlReader["CreditCurrencyPrice"].ToString());
                        // Synthetic carried-forward row. SanadDate "-" and SanadNo "0" mark it as
                        // a carried-forward row. Its Guid and id columns are left at their defaults.
                        DataRow row = DsTemp.Tables[0].NewRow();
                        // These fixed values are all this row gets for date and number.
                        // SanadMosalsal, SanadID, OperKind and the Guid columns stay unset, so
                        // their values are whatever the cloned schema gives a new row.
                        row["SanadDate"] = "-";
                        row["SanadNo"] = "0";
                        row["description"] = "نقل از قبل";
                        // Debit and Credit on a carried-forward row are the group's totals before
                        // FromDate, not the running balance.
                        row["Debit"] = Convert.ToDecimal("0" + sqlReader["SumDebit"].ToString());
                        row["Credit"] = Convert.ToDecimal("0" + sqlReader["SumCredit"].ToString());
                        // Remain is the running total after this group has been added, so in a
                        // multi-currency result it is not the group's own net figure.
                        row["Remain"] = prevSumdebit;
                        row["DebitCurrency"] = Convert.ToDecimal("0" + sqlReader["DebitCurrencyPrice"].ToString());
                        row["CreditCurrency"] = Convert.ToDecimal("0" + sqlReader["CreditCurrencyPrice"].ToString());
                        row["RemainOfCurrency"] = prevSumdebitCurrency;
                        // Sign marker for the running balance: "بد" when positive, "بس" when
                        // negative or zero, with the zero case overwritten by "--" just below. For
                        // example, Remain 70 gives "بد" and Remain -15 gives "بس".
                        row["Tash"] = prevSumdebit>0?"بد":"بس";
                        row["TashCurrency"] = prevSumdebitCurrency>0?"بد":"بس";
                        row["CurrencyTypeName"] = sqlReader["CurrencyTypeName"].ToString();
                        // The zero checks run after the ternaries because x > 0 is false for 0,
                        // which would otherwise leave "بس" on a zero balance.
                        if(prevSumdebit == 0) row["Tash"] = "--";
                        if(prevSumdebitCurrency == 0) row["TashCurrency"] = "--";
                        // Rows are added in read order, so each currency's carried-forward row
                        // comes before any period line.
                        DsTemp.Tables[0].Rows.Add(row);
                        // AcceptChanges right after each Add marks the row Unchanged. The returned
                        // table therefore holds no pending Added rows, and GetChanges on it finds
                        // nothing.
                        DsTemp.Tables[0].AcceptChanges();
                    }
                    // The reader is closed before cmd1 runs. Without multiple active result sets,
                    // a second reader on the same connection cannot open while this one is still
                    // open.
                    sqlReader.Close();
                }

                // Hands cmd's connection and sqlTran to DpaConnectionManager.CloseConnection
                // before the next command is configured. Every branch makes the same call after
                // each of its two queries.
                DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
                // ConfigureCommand is called again with the same arguments, so the line query gets
                // a new command object with its own parameter collection.
                cmd1 = DpaConnectionManager.ConfigureCommand(sqlcon,sqlTran, DatabaseName);
                cmd1.Parameters.Clear();
                // Line query for the period. It returns only the first two characters of
                // tblCoding.AccCode as AccCode, so "110215" comes back as "11", together with the
                // same CASE split of CurrencyPrice as the opening query. BETWEEN includes both
                // FromDate and ToDate. The ORDER BY on SanadDate, SanadNo and SanadradId fixes the
                // order in which the running balance is built.
                cmd1.CommandText = Query + @" SELECT SUBSTRING(tblCoding.AccCode, 1, 2) AS AccCode, VM.Debit, VM.Credit, VM.SanadNo, VM.SanadDate, 
    CASE WHEN VM.Debit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END AS DebitCurrencyPrice, 
    CASE WHEN VM.Credit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END AS CreditCurrencyPrice, 
    VM.Description, VM.GSanadID, VM.GOperID, VM.OperKind, VM.SanadID, VM.GSanadradID, EdghamSanadNo, 
    CurrencyTypeName, Title AS OperName, OperNo, CreatedByName, VM.SanadMosalsal, CurrencyRate, 
    tblCoding.AccName, SubDetailCode, SubDetailName, SubDetailCode5, SubDetailName5, SubDetailCode6, SubDetailName6
FROM #View_Moroor AS VM INNER JOIN tblCoding 
    ON VM.GAccID = tblCoding.GAccID
WHERE VM.FinancialYear = @FinancialYear AND VM.Status <> 9 AND (SUBSTRING(tblCoding.AccCode, 1, @LnCode) = @AccCode) AND (VM.SanadDate BETWEEN @FromDate AND @ToDate) 
    AND (ISNULL(GSubDetailID , @NG) = @NG OR ISNULL(GSubDetailID , @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID5, @NG) = @NG OR ISNULL(GSubDetailID5, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID6, @NG) = @NG OR ISNULL(GSubDetailID6, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
ORDER BY VM.SanadDate, VM.SanadNo, VM.SanadradId ";
                // cmd1 gets the same values as cmd, except that the single @SanadDate becomes the
                // pair @FromDate and @ToDate.
                cmd1.Parameters.AddWithValue("@AccCode", AccCode);
                cmd1.Parameters.AddWithValue("@LnCode", mainAccCode);
                // FromDate and ToDate are bound as strings, and SQL Server compares them with
                // SanadDate by its own rules for that column's type.
                cmd1.Parameters.AddWithValue("@FromDate", FromDate);
                cmd1.Parameters.AddWithValue("@ToDate", ToDate);
                cmd1.Parameters.AddWithValue("@FinancialYear", FinancialYear);
                cmd1.Parameters.AddWithValue("@GuCode", GuCode);

                // sqlReader1 is closed after the loop, so the connection is free again when the
                // method returns.
                SqlDataReader sqlReader1 = cmd1.ExecuteReader();
                // Each line updates the balances before its row is written, so a row's Remain
                // already includes its own Debit minus Credit. Example: opening Remain 600, then a
                // line with Credit 250 shows 350; a next line with Credit 500 shows -150 and the
                // marker "بس".
                while (sqlReader1.Read())
                {
                    // Debit and Credit are converted without the "0" prefix. A NULL in either
                    // gives an empty string and Convert.ToDecimal throws, so this loop depends on
                    // both columns being present on every line.
                    prevSumdebit = prevSumdebit + Convert.ToDecimal(sqlReader1["Debit"].ToString()) -Convert.ToDecimal(sqlReader1["Credit"].ToString());
                    prevSumdebitCurrency = prevSumdebitCurrency + Convert.ToDecimal(sqlReader1["DebitCurrencyPrice"].ToString()) - Convert.ToDecimal(sqlReader1["CreditCurrencyPrice"].ToString());
                    DataRow row = DsTemp.Tables[0].NewRow();
                    // SanadMosalsal, the three Guid columns and OperKind are parsed strictly. A
                    // NULL or malformed value throws, and the exception leaves the method without
                    // a table.
                    row["SanadMosalsal"] = int.Parse(sqlReader1["SanadMosalsal"].ToString());
                    row["SanadDate"] = sqlReader1["SanadDate"].ToString();
                    row["SanadNo"] = sqlReader1["SanadNo"].ToString();
                    // new Guid parses the text form that ToString gives for a uniqueidentifier
                    // value. An empty string from a NULL column cannot be parsed.
                    row["GSanadID"] = new Guid(sqlReader1["GSanadID"].ToString());
                    row["GOperID"] = new Guid(sqlReader1["GOperID"].ToString());
                    // OperKind must parse as a byte, from 0 to 255.
                    row["OperKind"] = byte.Parse(sqlReader1["OperKind"].ToString());
                    row["GSanadradID"] = new Guid(sqlReader1["GSanadradID"].ToString());
                    // In this branch SanadID is parsed without the "0" prefix, so it must be
                    // non-NULL. The other eight branches prefix "0", which stores a NULL SanadID
                    // as 0.
                    row["SanadID"] = int.Parse(sqlReader1["SanadID"].ToString());
                    row["Description"] = sqlReader1["Description"].ToString();
                    row["EdghamSanadNo"] = sqlReader1["EdghamSanadNo"].ToString();
                    row["Debit"] = Convert.ToDecimal(sqlReader1["Debit"].ToString());
                    row["Credit"] = Convert.ToDecimal(sqlReader1["Credit"].ToString());
                    row["CurrencyTypeName"] = sqlReader1["CurrencyTypeName"].ToString();
                    row["OperName"] = sqlReader1["OperName"].ToString();
                    row["OperNo"] = sqlReader1["OperNo"].ToString();
                    row["CreatedByName"] = sqlReader1["CreatedByName"].ToString();
                    // The currency columns and CurrencyRate keep the "0" prefix, so a NULL there
                    // becomes 0 instead of raising an error.
                    row["DebitCurrency"] = Convert.ToDecimal("0" + sqlReader1["DebitCurrencyPrice"].ToString());
                    row["CreditCurrency"] = Convert.ToDecimal("0" + sqlReader1["CreditCurrencyPrice"].ToString());
                    // CurrencyRate is copied for display only and takes no part in either running
                    // balance.
                    row["CurrencyRate"] = Convert.ToDecimal("0" + sqlReader1["CurrencyRate"].ToString());
                    // This is the two-character code from the SELECT, not the full account code
                    // used in the filter.
                    row["AccCode"] = sqlReader1["AccCode"].ToString();
                    row["AccName"] = sqlReader1["AccName"].ToString();
                    row["SubDetailCode"] = sqlReader1["SubDetailCode"].ToString();
                    row["SubDetailName"] = sqlReader1["SubDetailName"].ToString();
                    row["SubDetailCode5"] = sqlReader1["SubDetailCode5"].ToString();
                    row["SubDetailName5"] = sqlReader1["SubDetailName5"].ToString();
                    row["SubDetailCode6"] = sqlReader1["SubDetailCode6"].ToString();
                    row["SubDetailName6"] = sqlReader1["SubDetailName6"].ToString();
                    // Both balance columns take the values already updated for this line, in the
                    // same way as the carried-forward rows.
                    row["RemainOfCurrency"] = prevSumdebitCurrency;
                    row["Remain"] = prevSumdebit;
                    // Same sign rule as for the carried-forward rows, applied after the running
                    // totals have been updated.
                    row["Tash"] = prevSumdebit>0?"بد":"بس";
                    row["TashCurrency"] = prevSumdebitCurrency>0?"بد":"بس";
                    if(prevSumdebit == 0) row["Tash"] = "--";
                    if(prevSumdebitCurrency == 0) row["TashCurrency"] = "--";
                    DsTemp.Tables[0].Rows.Add(row);
                    DsTemp.Tables[0].AcceptChanges();
                }
                sqlReader1.Close();
                // With this call the branch is done with the connection; the method goes on to the
                // remaining region checks, none of which can match.
                DpaConnectionManager.CloseConnection(cmd1.Connection, sqlTran);
            }
#endregion
#region کل معین
             // Branch for levels 4 to 6 reached from "GrdMoroor". There is no account prefix here.
             // Lines are chosen by one sub-detail column, picked by level, which must equal
             // MainMorror.GAccId.
             if (CurrentLevelCode > 3 && CurrentLevelCode <7   && SourceControlName == "GrdMoroor") 
            {
                              
                // These balances are local to this branch and start at zero.
                decimal prevSumdebit;
                decimal prevSumdebitCurrency;
                prevSumdebit = 0;
                prevSumdebitCurrency = 0;

                // The opening query repeats the shared text of the first branch up to the end of
                // the sub-detail conditions. The branch filter is appended after the switch below.
                SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon,sqlTran, DatabaseName);
                // Opening-balance query: lines strictly before @SanadDate, summed per
                // CurrencyTypeName once the GROUP BY is appended.
                cmd.CommandText = Query + @"Select SUM(ISNULL(VM.Debit,0)) AS sumDebit, SUM(ISNULL(VM.Credit,0)) AS sumCredit, 
    SUM(CASE WHEN VM.Debit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END) AS DebitCurrencyPrice, 
    SUM(CASE WHEN VM.Credit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END) AS CreditCurrencyPrice, CurrencyTypeName
FROM #View_Moroor AS VM INNER JOIN tblCoding On VM.GAccID = tblCoding.GAccID
WHERE VM.FinancialYear = @FinancialYear AND VM.Status <> 9 AND VM.SanadDate < @SanadDate 
    AND (ISNULL(GSubDetailID , @NG) = @NG OR ISNULL(GSubDetailID , @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID5, @NG) = @NG OR ISNULL(GSubDetailID5, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID6, @NG) = @NG OR ISNULL(GSubDetailID6, @NG) IN (SELECT GSubDetailID FROM #SubDetail)) 
    ";
                // detailID becomes the end of a column name in the SQL text. The switch sets it
                // only to "", "5" or "6".
                string detailID="";
                string filterAccCode="";
                string mainAccCode= "";
                // Level 4 targets GSubDetailID, level 5 GSubDetailID5 and level 6 GSubDetailID6.
                // The branch admits only 4, 5 and 6, so exactly one case runs.
                switch (CurrentLevelCode)
                {
                    case 4:
                        detailID ="";
                        mainAccCode= MainMorror.AccCode;
                        break;
                    case 5:
                        detailID = "5";
                        mainAccCode = MainMorror.AccCode;
                        break;
                    case 6:
                        detailID = "6";
                        mainAccCode = MainMorror.AccCode;
                        break;
                }
                // The compared value is MainMorror.GAccId in string form, sent as a string
                // parameter.
                filterAccCode = MainMorror.GAccId.ToString();
                // Level 5, for example, appends " AND VM.GSubDetailID5 = @AccCode". The column
                // name is fixed when the text is built, and only the id is bound as a parameter.
                cmd.CommandText = cmd.CommandText + " AND VM.GSubDetailID" + detailID + " = @AccCode";
                cmd.CommandText += "\r\n GROUP BY CurrencyTypeName";
                // @AccCode holds the id string here, not an account code; the line query below
                // binds the same value.
                cmd.Parameters.AddWithValue("@AccCode", filterAccCode);
                // FromDate is the strict upper bound for the opening query, as in every branch.
                cmd.Parameters.AddWithValue("@SanadDate", FromDate);
                cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
                cmd.Parameters.AddWithValue("@GuCode", GuCode);
                // In this region the opening-balance query runs even when FirstPrice is false, but
                // its reader is then closed unread.
                SqlDataReader sqlReader = cmd.ExecuteReader();
                SqlCommand cmd1;
                // From here on the flow matches the first branch, except that the reader already
                // exists whatever FirstPrice is.
                if (FirstPrice)
                {
                    // With FirstPrice true, every group row is read and adds one carried-forward
                    // row named after its CurrencyTypeName.
                    while (sqlReader.Read())
                    {
                        // The same "0"-prefixed conversions as in the first branch, so NULL sums
                        // count as 0.
                        prevSumdebit += Convert.ToDecimal("0" + sqlReader["SumDebit"].ToString()) - Convert.ToDecimal("0" + sqlReader["SumCredit"].ToString());
                        prevSumdebitCurrency += Convert.ToDecimal("0" + sqlReader["DebitCurrencyPrice"].ToString()) - Convert.ToDecimal("0" + sqlReader["CreditCurrencyPrice"].ToString());
                        DataRow row = DsTemp.Tables[0].NewRow();
                        row["SanadDate"] = "-";
                        row["SanadNo"] = "0";
                        row["description"] = "نقل از قبل";
                        row["Debit"] = Convert.ToDecimal("0" + sqlReader["SumDebit"].ToString());
                        row["Credit"] = Convert.ToDecimal("0" + sqlReader["SumCredit"].ToString());
                        row["Remain"] = prevSumdebit;
                        row["CurrencyTypeName"] = sqlReader["CurrencyTypeName"].ToString();
                        row["DebitCurrency"] = Convert.ToDecimal("0" + sqlReader["DebitCurrencyPrice"].ToString());
                        row["CreditCurrency"] = Convert.ToDecimal("0" + sqlReader["CreditCurrencyPrice"].ToString());
                        row["RemainOfCurrency"] = prevSumdebitCurrency;
                        row["Tash"] = prevSumdebit>0?"بد":"بس";
                        row["TashCurrency"] = prevSumdebitCurrency>0?"بد":"بس";
                        if(prevSumdebit == 0) row["Tash"] = "--";
                        if(prevSumdebitCurrency == 0) row["TashCurrency"] = "--";
                        DsTemp.Tables[0].Rows.Add(row);
                        DsTemp.Tables[0].AcceptChanges();                       
                    }
                }
                // Closing the reader here covers both cases: read to the end when FirstPrice is
                // true, never read when it is false.
                sqlReader.Close();

                // The opening reader is closed before this hand-off, so no open reader remains on
                // the connection.
                DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
                cmd1 = DpaConnectionManager.ConfigureCommand(sqlcon,sqlTran, DatabaseName);
                cmd1.Parameters.Clear();
                // Same columns and ordering as the first branch. The branch filter is the
                // level-chosen column spliced into the WHERE with detailID, so the line query and
                // the opening query test the same column.
                cmd1.CommandText = Query + @" SELECT SUBSTRING(tblCoding.AccCode, 1, 2) AS AccCode, VM.Debit, VM.Credit, VM.SanadNo, VM.SanadDate, 
    CASE WHEN VM.Debit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END AS DebitCurrencyPrice, 
    CASE WHEN VM.Credit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END AS CreditCurrencyPrice, 
    VM.Description, VM.GSanadID, VM.GOperID, VM.OperKind, VM.SanadID, VM.GSanadradID, EdghamSanadNo, CurrencyTypeName, 
    Title AS OperName, OperNo, CreatedByName, SanadMosalsal, 
    CurrencyRate, tblCoding.AccName, SubDetailCode, SubDetailName, SubDetailCode5, SubDetailName5, SubDetailCode6, SubDetailName6
FROM #View_Moroor AS VM INNER JOIN 
        tblCoding ON VM.GAccID = tblCoding.GAccID
WHERE VM.FinancialYear = @FinancialYear AND VM.Status <> 9 AND VM.GSubDetailID" + detailID + @" = @AccCode AND (VM.SanadDate BETWEEN @FromDate AND @ToDate) 
    AND (ISNULL(GSubDetailID , @NG) = @NG OR ISNULL(GSubDetailID , @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID5, @NG) = @NG OR ISNULL(GSubDetailID5, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID6, @NG) = @NG OR ISNULL(GSubDetailID6, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
ORDER BY VM.SanadDate, VM.SanadNo, VM.SanadradId  ";
                // No @LnCode is bound because neither query in this branch has a prefix test.
                cmd1.Parameters.AddWithValue("@AccCode", filterAccCode);
                cmd1.Parameters.AddWithValue("@FromDate", FromDate);
                cmd1.Parameters.AddWithValue("@ToDate", ToDate);
                cmd1.Parameters.AddWithValue("@FinancialYear", FinancialYear);
                cmd1.Parameters.AddWithValue("@GuCode", GuCode);


                // Rows stream in date, number and SanadradId order, and each one extends the
                // balance carried from the opening rows.
                SqlDataReader sqlReader1 = cmd1.ExecuteReader();
                while (sqlReader1.Read())
                {
                    // Running totals carry on from the opening rows, or from zero when FirstPrice
                    // is false.
                    prevSumdebit = prevSumdebit + Convert.ToDecimal(sqlReader1["Debit"].ToString()) - Convert.ToDecimal(sqlReader1["Credit"].ToString());
                    prevSumdebitCurrency = prevSumdebitCurrency + Convert.ToDecimal(sqlReader1["DebitCurrencyPrice"].ToString()) - Convert.ToDecimal(sqlReader1["CreditCurrencyPrice"].ToString());
                    DataRow row = DsTemp.Tables[0].NewRow();
                    // SanadMosalsal is still parsed strictly and must be a non-NULL integer.
                    row["SanadMosalsal"] = int.Parse(sqlReader1["SanadMosalsal"].ToString());
                    row["SanadDate"] = sqlReader1["SanadDate"].ToString();
                    row["SanadNo"] = sqlReader1["SanadNo"].ToString();
                    // Here the "0" prefix lets a NULL SanadID become 0 instead of throwing.
                    row["SanadID"] = int.Parse("0" + sqlReader1["SanadID"].ToString());
                    row["GSanadID"] = new Guid(sqlReader1["GSanadID"].ToString());
                    row["GOperID"] = new Guid(sqlReader1["GOperID"].ToString());
                    row["OperKind"] = byte.Parse(sqlReader1["OperKind"].ToString());
                    row["GSanadradID"] = new Guid(sqlReader1["GSanadradID"].ToString());
                    row["EdghamSanadNo"] = sqlReader1["EdghamSanadNo"].ToString();
                    row["Description"] = sqlReader1["Description"].ToString();
                    row["Debit"] = Convert.ToDecimal(sqlReader1["Debit"].ToString());
                    row["Credit"] = Convert.ToDecimal(sqlReader1["Credit"].ToString());
                    row["CurrencyTypeName"] = sqlReader1["CurrencyTypeName"].ToString();
                    row["OperName"] = sqlReader1["OperName"].ToString();
                    row["OperNo"] = sqlReader1["OperNo"].ToString();
                    row["CreatedByName"] = sqlReader1["CreatedByName"].ToString();
                    row["DebitCurrency"] = Convert.ToDecimal("0" + sqlReader1["DebitCurrencyPrice"].ToString());
                    row["CreditCurrency"] = Convert.ToDecimal("0" + sqlReader1["CreditCurrencyPrice"].ToString());
                    row["CurrencyRate"] = Convert.ToDecimal("0" + sqlReader1["CurrencyRate"].ToString());
                    // AccCode is again the two-character code from the SELECT.
                    row["AccCode"] = sqlReader1["AccCode"].ToString();
                    row["AccName"] = sqlReader1["AccName"].ToString();
                    row["SubDetailCode"] = sqlReader1["SubDetailCode"].ToString();
                    row["SubDetailName"] = sqlReader1["SubDetailName"].ToString();
                    row["SubDetailCode5"] = sqlReader1["SubDetailCode5"].ToString();
                    row["SubDetailName5"] = sqlReader1["SubDetailName5"].ToString();
                    row["SubDetailCode6"] = sqlReader1["SubDetailCode6"].ToString();
                    row["SubDetailName6"] = sqlReader1["SubDetailName6"].ToString();
                    row["RemainOfCurrency"] = prevSumdebitCurrency;
                    row["Remain"] = prevSumdebit;
                    // The marker follows the balance after this line, in the same way as in every
                    // branch.
                    row["Tash"] = prevSumdebit>0?"بد":"بس";
                    row["TashCurrency"] = prevSumdebitCurrency>0?"بد":"بس";
                    if(prevSumdebit == 0) row["Tash"] = "--";
                    if(prevSumdebitCurrency == 0) row["TashCurrency"] = "--";
                    DsTemp.Tables[0].Rows.Add(row);
                    DsTemp.Tables[0].AcceptChanges();
                }
                // This reader is the second and last one in the branch.
                sqlReader1.Close();
                DpaConnectionManager.CloseConnection(cmd1.Connection, sqlTran);
            }
#endregion
#region کل تفصیل
             // Branch for level 7 reached from "GrdMoroor". Lines are chosen only by
             // VM.GCurrencyTypeID equal to MainMorror.GAccId, plus the shared sub-detail and user
             // conditions.
             if (CurrentLevelCode == 7 && SourceControlName == "GrdMoroor") 
             {                 
                // Balances start at zero. Without FirstPrice they remain the period's own movement
                // only.
                decimal prevSumdebit;
                decimal prevSumdebitCurrency;
                prevSumdebit = 0;
                prevSumdebitCurrency = 0;

                SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon,sqlTran, DatabaseName);
                // Opening-balance text shared with the other branches. The currency-type test and
                // the GROUP BY are appended below.
                cmd.CommandText = Query + @"SELECT SUM(ISNULL(VM.Debit,0)) AS sumDebit, SUM(ISNULL(VM.Credit,0)) AS sumCredit, 
    SUM(CASE WHEN VM.Debit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END) AS DebitCurrencyPrice, 
    SUM(CASE WHEN VM.Credit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END) AS CreditCurrencyPrice, CurrencyTypeName
FROM #View_Moroor AS VM INNER JOIN tblCoding On VM.GAccID = tblCoding.GAccID
WHERE VM.FinancialYear = @FinancialYear AND VM.Status <> 9 AND VM.SanadDate < @SanadDate  
    AND (ISNULL(GSubDetailID , @NG) = @NG OR ISNULL(GSubDetailID , @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID5, @NG) = @NG OR ISNULL(GSubDetailID5, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID6, @NG) = @NG OR ISNULL(GSubDetailID6, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    ";
                // filterId starts as a new Guid and is replaced in the switch. Its only case is 7,
                // which the branch condition guarantees, so MainMorror.GAccId is always used.
                Guid filterId=new Guid();
                switch (CurrentLevelCode)
                    {
                        case 7:
                            filterId = MainMorror.GAccId;
                            break;
                    }
                 // The filter reuses the @AccCode name, but what it holds is compared with
                 // VM.GCurrencyTypeID.
                 cmd.CommandText = cmd.CommandText +  " AND VM.GCurrencyTypeID = @AccCode";
                 cmd.CommandText += "\r\n GROUP BY CurrencyTypeName";
                // Unlike the level 4 to 6 branches, the id is bound as a Guid, not as its string
                // form.
                cmd.Parameters.AddWithValue("@AccCode", filterId);
                cmd.Parameters.AddWithValue("@SanadDate", FromDate);
                cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
                cmd.Parameters.AddWithValue("@GuCode", GuCode);
                // As in the level 4 to 6 "GrdMoroor" branch, the opening query runs whatever
                // FirstPrice is; only the reading of its rows depends on FirstPrice.
                SqlDataReader sqlReader = cmd.ExecuteReader();
                SqlCommand cmd1;
                // When FirstPrice is false the reader is opened but never read, and it is closed
                // below.
                if (FirstPrice)
                {
                    // Because the filter fixes one currency type id, the groups are split by
                    // CurrencyTypeName among the lines with that id.
                    while (sqlReader.Read())
                    {
                        prevSumdebit += Convert.ToDecimal("0" + sqlReader["SumDebit"].ToString()) - Convert.ToDecimal("0" + sqlReader["SumCredit"].ToString());
                        prevSumdebitCurrency += Convert.ToDecimal("0" + sqlReader["DebitCurrencyPrice"].ToString()) - Convert.ToDecimal("0" + sqlReader["CreditCurrencyPrice"].ToString());
                        DataRow row = DsTemp.Tables[0].NewRow();
                        row["SanadDate"] = "-";
                        row["SanadNo"] = "0";
                        row["description"] = "نقل از قبل";
                        row["Debit"] = Convert.ToDecimal("0" + sqlReader["SumDebit"].ToString());
                        row["Credit"] = Convert.ToDecimal("0" + sqlReader["SumCredit"].ToString());
                        row["Remain"] = prevSumdebit;
                        row["CurrencyTypeName"] = sqlReader["CurrencyTypeName"].ToString();
                        row["DebitCurrency"] = Convert.ToDecimal("0" + sqlReader["DebitCurrencyPrice"].ToString());
                        row["CreditCurrency"] = Convert.ToDecimal("0" + sqlReader["CreditCurrencyPrice"].ToString());
                        row["RemainOfCurrency"] = prevSumdebitCurrency;
                        row["Tash"] = prevSumdebit>0?"بد":"بس";
                        row["TashCurrency"] = prevSumdebitCurrency>0?"بد":"بس";
                        if(prevSumdebit == 0) row["Tash"] = "--";
                        if(prevSumdebitCurrency == 0) row["TashCurrency"] = "--";
                        DsTemp.Tables[0].Rows.Add(row);
                        DsTemp.Tables[0].AcceptChanges();
                    }
                }
                // Closed in both the FirstPrice and the non-FirstPrice case before the connection
                // is handed back.
                sqlReader.Close();

                DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
                cmd1 = DpaConnectionManager.ConfigureCommand(sqlcon,sqlTran, DatabaseName);
                cmd1.Parameters.Clear();
                // Line query for the period filtered by VM.GCurrencyTypeID. The row mapping below
                // is the same as in the other branches.
                cmd1.CommandText = Query + @" SELECT SUBSTRING(tblCoding.AccCode, 1, 2) AS AccCode, VM.Debit, VM.Credit, VM.SanadNo, VM.SanadDate, 
    CASE WHEN VM.Debit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END AS DebitCurrencyPrice, 
    CASE WHEN VM.Credit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END AS CreditCurrencyPrice, 
    VM.Description, VM.GSanadID, VM.GOperID, VM.OperKind, VM.SanadID, VM.GSanadradID, EdghamSanadNo, CurrencyTypeName, Title AS OperName, OperNo, CreatedByName, SanadMosalsal, 
    CurrencyRate, tblCoding.AccName, SubDetailCode, SubDetailName, SubDetailCode5, SubDetailName5, SubDetailCode6, SubDetailName6
FROM #View_Moroor AS VM INNER JOIN tblCoding ON VM.GAccID = tblCoding.GAccID
WHERE VM.FinancialYear = @FinancialYear AND VM.Status <> 9 AND VM.GCurrencyTypeID = @AccCode AND (VM.SanadDate BETWEEN @FromDate AND @ToDate) 
    AND (ISNULL(GSubDetailID , @NG) = @NG OR ISNULL(GSubDetailID , @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID5, @NG) = @NG OR ISNULL(GSubDetailID5, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID6, @NG) = @NG OR ISNULL(GSubDetailID6, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
ORDER BY VM.SanadDate, VM.SanadNo, VM.SanadradId  ";
                // The same Guid is bound to both queries, so the period lines and the opening sums
                // use one filter.
                cmd1.Parameters.AddWithValue("@AccCode", filterId);
                cmd1.Parameters.AddWithValue("@FromDate", FromDate);
                cmd1.Parameters.AddWithValue("@ToDate", ToDate);
                cmd1.Parameters.AddWithValue("@FinancialYear", FinancialYear);
                cmd1.Parameters.AddWithValue("@GuCode", GuCode);

                // The line reader opens only after the opening reader has been closed, which
                // matters when both use one connection.
                SqlDataReader sqlReader1 = cmd1.ExecuteReader();
                while (sqlReader1.Read())
                {
                    // Debit and Credit must be non-NULL here as well, since they have no "0"
                    // prefix.
                    prevSumdebit = prevSumdebit + Convert.ToDecimal(sqlReader1["Debit"].ToString()) - Convert.ToDecimal(sqlReader1["Credit"].ToString());
                    prevSumdebitCurrency = prevSumdebitCurrency + Convert.ToDecimal(sqlReader1["DebitCurrencyPrice"].ToString()) - Convert.ToDecimal(sqlReader1["CreditCurrencyPrice"].ToString());
                    DataRow row = DsTemp.Tables[0].NewRow();
                    row["SanadMosalsal"] = int.Parse(sqlReader1["SanadMosalsal"].ToString());
                    row["SanadDate"] = sqlReader1["SanadDate"].ToString();
                    row["SanadNo"] = sqlReader1["SanadNo"].ToString();
                    // A NULL SanadID becomes 0 through the "0" prefix.
                    row["SanadID"] = int.Parse("0" + sqlReader1["SanadID"].ToString());
                    row["GSanadID"] = new Guid(sqlReader1["GSanadID"].ToString());
                    row["GOperID"] = new Guid(sqlReader1["GOperID"].ToString());
                    row["OperKind"] = byte.Parse(sqlReader1["OperKind"].ToString());
                    row["GSanadradID"] = new Guid(sqlReader1["GSanadradID"].ToString());
                    row["EdghamSanadNo"] = sqlReader1["EdghamSanadNo"].ToString();
                    row["Description"] = sqlReader1["Description"].ToString();
                    row["Debit"] = Convert.ToDecimal(sqlReader1["Debit"].ToString());
                    row["Credit"] = Convert.ToDecimal(sqlReader1["Credit"].ToString());
                    row["CurrencyTypeName"] = sqlReader1["CurrencyTypeName"].ToString();
                    row["OperName"] = sqlReader1["OperName"].ToString();
                    row["OperNo"] = sqlReader1["OperNo"].ToString();
                    row["CreatedByName"] = sqlReader1["CreatedByName"].ToString();
                    row["DebitCurrency"] = Convert.ToDecimal("0" + sqlReader1["DebitCurrencyPrice"].ToString());
                    row["CreditCurrency"] = Convert.ToDecimal("0" + sqlReader1["CreditCurrencyPrice"].ToString());
                    row["CurrencyRate"] = Convert.ToDecimal("0" + sqlReader1["CurrencyRate"].ToString());
                    row["AccCode"] = sqlReader1["AccCode"].ToString();
                    row["AccName"] = sqlReader1["AccName"].ToString();
                    row["SubDetailCode"] = sqlReader1["SubDetailCode"].ToString();
                    row["SubDetailName"] = sqlReader1["SubDetailName"].ToString();
                    row["SubDetailCode5"] = sqlReader1["SubDetailCode5"].ToString();
                    row["SubDetailName5"] = sqlReader1["SubDetailName5"].ToString();
                    row["SubDetailCode6"] = sqlReader1["SubDetailCode6"].ToString();
                    row["SubDetailName6"] = sqlReader1["SubDetailName6"].ToString();
                    // The currency balance combines every line's currency price regardless of its
                    // CurrencyTypeName.
                    row["RemainOfCurrency"] = prevSumdebitCurrency;
                    row["Remain"] = prevSumdebit;
                    row["Tash"] = prevSumdebit>0?"بد":"بس";
                    row["TashCurrency"] = prevSumdebitCurrency>0?"بد":"بس";
                    if(prevSumdebit == 0) row["Tash"] = "--";
                    if(prevSumdebitCurrency == 0) row["TashCurrency"] = "--";
                    DsTemp.Tables[0].Rows.Add(row);
                    DsTemp.Tables[0].AcceptChanges();
                }
                sqlReader1.Close();
                DpaConnectionManager.CloseConnection(cmd1.Connection, sqlTran);
            }
                #endregion
#region معین ها
             // Branch for levels below 4 reached from "GrdRizKol" or "GrdRizMoin". Lines are
             // chosen by an account prefix taken from DetailMorror, not MainMorror, over the first
             // LnCode characters of tblCoding.AccCode.
             if (CurrentLevelCode < 4 && (SourceControlName == "GrdRizKol" || SourceControlName == "GrdRizMoin")) 
             { 
               
                string detailAccCode = "";
                // Both cases assign the same value, so in this branch the two grid names give the
                // same result.
                switch (SourceControlName)
                {
                    case "GrdRizKol":
                        detailAccCode = DetailMorror.AccCode;
                        break;
                    case "GrdRizMoin":
                        detailAccCode = DetailMorror.AccCode;
                        break;
                }
                // Balances for this branch start at zero, like all the others.
                decimal prevSumdebit;
                decimal prevSumdebitCurrency;
                prevSumdebit = 0;
                prevSumdebitCurrency = 0;
                SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon,sqlTran, DatabaseName);
                // Shared opening-balance text. The prefix test and the GROUP BY are appended
                // below.
                cmd.CommandText = Query + @"SELECT SUM(ISNULL(VM.Debit,0)) AS sumDebit, SUM(ISNULL(VM.Credit,0)) AS sumCredit, 
    SUM(CASE WHEN VM.Debit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END) AS DebitCurrencyPrice, 
    SUM(CASE WHEN VM.Credit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END) AS CreditCurrencyPrice, CurrencyTypeName
FROM #View_Moroor AS VM INNER JOIN tblCoding On VM.GAccID = tblCoding.GAccID
WHERE VM.FinancialYear = @FinancialYear AND VM.Status <> 9 AND VM.SanadDate < @SanadDate  
    AND (ISNULL(GSubDetailID , @NG) = @NG OR ISNULL(GSubDetailID , @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID5, @NG) = @NG OR ISNULL(GSubDetailID5, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID6, @NG) = @NG OR ISNULL(GSubDetailID6, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    ";
                // LnCode again supplies the SUBSTRING length. With DetailMorror.AccCode "110215"
                // and LnCode "6", only lines whose code begins with "110215" are kept.
                string LnCodeFilter = LnCode;
                 // This branch tests tblCoding.AccCode in both queries.
                 cmd.CommandText = cmd.CommandText +  " AND Substring(tblCoding.AccCode,1, @LnCode) = @AccCode";
                 cmd.CommandText += "\r\n GROUP BY CurrencyTypeName";
                // The prefix value is bound as @AccCode, the same name the line query uses.
                cmd.Parameters.AddWithValue("@AccCode", detailAccCode);
                cmd.Parameters.AddWithValue("@LnCode", LnCodeFilter);
                cmd.Parameters.AddWithValue("@SanadDate", FromDate);
                cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
                cmd.Parameters.AddWithValue("@GuCode", GuCode);
                // The opening query runs whatever FirstPrice is; FirstPrice decides only whether
                // its rows are read.
                SqlDataReader sqlReader = cmd.ExecuteReader();
                SqlCommand cmd1;
                // Carried-forward rows are added only with FirstPrice; otherwise the reader is
                // closed unread.
                if (FirstPrice)
                {
                    while (sqlReader.Read())
                    {
                        prevSumdebit += Convert.ToDecimal("0" + sqlReader["SumDebit"].ToString()) - Convert.ToDecimal("0" + sqlReader["SumCredit"].ToString());
                        prevSumdebitCurrency += Convert.ToDecimal("0" + sqlReader["DebitCurrencyPrice"].ToString()) - Convert.ToDecimal("0" + sqlReader["CreditCurrencyPrice"].ToString());
                        DataRow row = DsTemp.Tables[0].NewRow();
                        row["SanadDate"] = "-";
                        row["SanadNo"] = "0";
                        row["description"] = "نقل از قبل";
                        row["Debit"] = Convert.ToDecimal("0" + sqlReader["SumDebit"].ToString());
                        row["Credit"] = Convert.ToDecimal("0" + sqlReader["SumCredit"].ToString());
                        row["Remain"] = prevSumdebit;
                        row["CurrencyTypeName"] = sqlReader["CurrencyTypeName"].ToString();
                        row["DebitCurrency"] = Convert.ToDecimal("0" + sqlReader["DebitCurrencyPrice"].ToString());
                        row["CreditCurrency"] = Convert.ToDecimal("0" + sqlReader["CreditCurrencyPrice"].ToString());
                        row["RemainOfCurrency"] = prevSumdebitCurrency;
                        row["Tash"] = prevSumdebit>0?"بد":"بس";
                        row["TashCurrency"] = prevSumdebitCurrency>0?"بد":"بس";
                        if(prevSumdebit == 0) row["Tash"] = "--";
                        if(prevSumdebitCurrency == 0) row["TashCurrency"] = "--";
                        DsTemp.Tables[0].Rows.Add(row);
                        DsTemp.Tables[0].AcceptChanges();
                    }
                }
                // Closed before the hand-off, as in the other branches.
                sqlReader.Close();

                DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
                cmd1 = DpaConnectionManager.ConfigureCommand(sqlcon,sqlTran, DatabaseName);
                cmd1.Parameters.Clear();
                // Line query with the same DetailMorror prefix over the period, ordered as in
                // every branch.
                cmd1.CommandText = Query + @" SELECT SUBSTRING(tblCoding.AccCode, 1, 2) AS AccCode, VM.Debit, VM.Credit, VM.SanadNo, VM.SanadDate, 
    CASE WHEN VM.Debit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END AS DebitCurrencyPrice, 
    CASE WHEN VM.Credit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END AS CreditCurrencyPrice, 
    VM.Description, VM.GSanadID, VM.GOperID, VM.OperKind, VM.SanadID, VM.GSanadradID, EdghamSanadNo, CurrencyTypeName, 
    Title AS OperName, OperNo, CreatedByName, SanadMosalsal, 
    CurrencyRate, tblCoding.AccName, SubDetailCode, SubDetailName, SubDetailCode5, SubDetailName5, SubDetailCode6, SubDetailName6
FROM #View_Moroor AS VM INNER JOIN tblCoding ON VM.GAccID = tblCoding.GAccID
WHERE VM.FinancialYear = @FinancialYear AND VM.Status <> 9 AND (SUBSTRING(tblCoding.AccCode, 1, @LnCode) = @AccCode) AND (VM.SanadDate BETWEEN @FromDate AND @ToDate) 
    AND (ISNULL(GSubDetailID , @NG) = @NG OR ISNULL(GSubDetailID , @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID5, @NG) = @NG OR ISNULL(GSubDetailID5, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID6, @NG) = @NG OR ISNULL(GSubDetailID6, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
ORDER BY VM.SanadDate, VM.SanadNo, VM.SanadradId  ";
                // Both the prefix value and the length are bound again for cmd1.
                cmd1.Parameters.AddWithValue("@AccCode", detailAccCode);
                cmd1.Parameters.AddWithValue("@LnCode", LnCodeFilter);
                cmd1.Parameters.AddWithValue("@FromDate", FromDate);
                cmd1.Parameters.AddWithValue("@ToDate", ToDate);
                cmd1.Parameters.AddWithValue("@FinancialYear", FinancialYear);
                cmd1.Parameters.AddWithValue("@GuCode", GuCode);

                // Period lines follow any carried-forward rows in the table.
                SqlDataReader sqlReader1 = cmd1.ExecuteReader();
                while (sqlReader1.Read())
                {
                    // Each line extends the balance; a NULL Debit or Credit would throw here.
                    prevSumdebit = prevSumdebit + Convert.ToDecimal(sqlReader1["Debit"].ToString()) - Convert.ToDecimal(sqlReader1["Credit"].ToString());
                    prevSumdebitCurrency = prevSumdebitCurrency + Convert.ToDecimal(sqlReader1["DebitCurrencyPrice"].ToString()) - Convert.ToDecimal(sqlReader1["CreditCurrencyPrice"].ToString());
                    DataRow row = DsTemp.Tables[0].NewRow();
                    row["SanadMosalsal"] = int.Parse(sqlReader1["SanadMosalsal"].ToString());
                    row["SanadDate"] = sqlReader1["SanadDate"].ToString();
                    row["SanadNo"] = sqlReader1["SanadNo"].ToString();
                    // SanadID with the "0" prefix, so a NULL gives 0.
                    row["SanadID"] = int.Parse("0" + sqlReader1["SanadID"].ToString());
                    row["GSanadID"] = new Guid(sqlReader1["GSanadID"].ToString());
                    row["GOperID"] = new Guid(sqlReader1["GOperID"].ToString());
                    row["OperKind"] = byte.Parse(sqlReader1["OperKind"].ToString());
                    row["GSanadradID"] = new Guid(sqlReader1["GSanadradID"].ToString());
                    row["EdghamSanadNo"] = sqlReader1["EdghamSanadNo"].ToString();
                    row["Description"] = sqlReader1["Description"].ToString();
                    row["Debit"] = Convert.ToDecimal(sqlReader1["Debit"].ToString());
                    row["Credit"] = Convert.ToDecimal(sqlReader1["Credit"].ToString());
                    row["CurrencyTypeName"] = sqlReader1["CurrencyTypeName"].ToString();
                    row["OperName"] = sqlReader1["OperName"].ToString();
                    row["OperNo"] = sqlReader1["OperNo"].ToString();
                    row["CreatedByName"] = sqlReader1["CreatedByName"].ToString();
                    row["DebitCurrency"] = Convert.ToDecimal("0" + sqlReader1["DebitCurrencyPrice"].ToString());
                    row["CreditCurrency"] = Convert.ToDecimal("0" + sqlReader1["CreditCurrencyPrice"].ToString());
                    row["CurrencyRate"] = Convert.ToDecimal("0" + sqlReader1["CurrencyRate"].ToString());
                    row["AccCode"] = sqlReader1["AccCode"].ToString();
                    row["AccName"] = sqlReader1["AccName"].ToString();
                    row["SubDetailCode"] = sqlReader1["SubDetailCode"].ToString();
                    row["SubDetailName"] = sqlReader1["SubDetailName"].ToString();
                    row["SubDetailCode5"] = sqlReader1["SubDetailCode5"].ToString();
                    row["SubDetailName5"] = sqlReader1["SubDetailName5"].ToString();
                    row["SubDetailCode6"] = sqlReader1["SubDetailCode6"].ToString();
                    row["SubDetailName6"] = sqlReader1["SubDetailName6"].ToString();
                    // Both running balances are written after this line's amounts have been added.
                    row["RemainOfCurrency"] = prevSumdebitCurrency;
                    row["Remain"] = prevSumdebit;
                    row["Tash"] = prevSumdebit>0?"بد":"بس";
                    row["TashCurrency"] = prevSumdebitCurrency>0?"بد":"بس";
                    if(prevSumdebit == 0) row["Tash"] = "--";
                    if(prevSumdebitCurrency == 0) row["TashCurrency"] = "--";
                    DsTemp.Tables[0].Rows.Add(row);
                    DsTemp.Tables[0].AcceptChanges();
                }
                sqlReader1.Close();
                DpaConnectionManager.CloseConnection(cmd1.Connection, sqlTran);
            }
#endregion
#region تفاصیل و پنجم و شیشم
             // Branch for levels 4 to 6 reached from "GrdRizKol" or "GrdRizMoin". Two filters
             // combine: the DetailMorror account prefix over LnCode characters, and the
             // level-chosen sub-detail column equal to MainMorror.GAccId.
             if (CurrentLevelCode > 3 && CurrentLevelCode < 7 && (SourceControlName == "GrdRizKol" || SourceControlName == "GrdRizMoin")) 
            {
                                               
                decimal prevSumdebit;
                decimal prevSumdebitCurrency;
                prevSumdebit = 0;
                prevSumdebitCurrency = 0;


                // LnCode is the SUBSTRING length here, bound as @LnCode for both queries.
                string LnCodeFilter = LnCode;

                string detailAccCode = "";
                // subDetailTafzilId holds the MainMorror id and is bound as @TafzilID, while the
                // account prefix comes from DetailMorror.
                string subDetailTafzilId = MainMorror.GAccId.ToString();
                string subDetailID = "";
                // Both grid names set the same prefix, so the switch does not change the result
                // between them.
                switch (SourceControlName)
                {
                    case "GrdRizKol":
                        detailAccCode = DetailMorror.AccCode;
                        break;
                    case "GrdRizMoin":
                        detailAccCode = DetailMorror.AccCode;
                        break;
                }
                SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon,sqlTran, DatabaseName);
                // Shared opening-balance text. The prefix test, the sub-detail column test and the
                // GROUP BY follow.
                cmd.CommandText = Query + @"Select SUM(ISNULL(VM.Debit,0)) AS sumDebit, SUM(ISNULL(VM.Credit,0)) AS sumCredit, 
    SUM(CASE WHEN VM.Debit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END) AS DebitCurrencyPrice, 
    SUM(CASE WHEN VM.Credit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END) AS CreditCurrencyPrice, CurrencyTypeName
FROM #View_Moroor AS VM INNER JOIN tblCoding On VM.GAccID = tblCoding.GAccID
WHERE VM.FinancialYear = @FinancialYear AND VM.Status <> 9 AND VM.SanadDate < @SanadDate  
    AND (ISNULL(GSubDetailID , @NG) = @NG OR ISNULL(GSubDetailID , @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID5, @NG) = @NG OR ISNULL(GSubDetailID5, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID6, @NG) = @NG OR ISNULL(GSubDetailID6, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    ";
                
                // Same level-to-column mapping as the "GrdMoroor" level 4 to 6 branch: 4 gives
                // GSubDetailID, 5 gives GSubDetailID5 and 6 gives GSubDetailID6.
                switch (CurrentLevelCode)
                {
                    case 4:
                        subDetailID = "";
                        break;
                    case 5:
                        subDetailID = "5";
                        break;
                    case 6:
                        subDetailID = "6";
                        break;
                }
                 // The prefix test goes first, then the column test. Because both are joined with
                 // AND, a line must pass both.
                 cmd.CommandText = cmd.CommandText +  " AND Substring(tblCoding.AccCode,1,@LnCode) = @AccCode ";
                 // At level 6, for example, this appends " AND VM.GSubDetailID6 = @TafzilID".
                 cmd.CommandText += " AND VM.GSubDetailID" + subDetailID + " = @TafzilID";
                 cmd.CommandText += "\r\n GROUP BY CurrencyTypeName";
                cmd.Parameters.AddWithValue("@AccCode", detailAccCode);
                cmd.Parameters.AddWithValue("@LnCode", LnCodeFilter);
                // The id is bound as a string, as in the "GrdMoroor" level 4 to 6 branch.
                cmd.Parameters.AddWithValue("@TafzilID", subDetailTafzilId);
                cmd.Parameters.AddWithValue("@SanadDate", FromDate);
                cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
                cmd.Parameters.AddWithValue("@GuCode", GuCode);
                // The opening reader runs whatever FirstPrice is.
                SqlDataReader sqlReader = cmd.ExecuteReader();
                SqlCommand cmd1;
                // Only with FirstPrice are the grouped rows turned into carried-forward rows.
                if (FirstPrice)
                {
                    while (sqlReader.Read())
                    {
                        prevSumdebit += Convert.ToDecimal("0" + sqlReader["SumDebit"].ToString()) - Convert.ToDecimal("0" + sqlReader["SumCredit"].ToString());
                        prevSumdebitCurrency += Convert.ToDecimal("0" + sqlReader["DebitCurrencyPrice"].ToString()) - Convert.ToDecimal("0" + sqlReader["CreditCurrencyPrice"].ToString());
                        DataRow row = DsTemp.Tables[0].NewRow();
                        row["SanadDate"] = "-";
                        row["SanadNo"] = "0";
                        row["description"] = "نقل از قبل";
                        row["Debit"] = Convert.ToDecimal("0" + sqlReader["SumDebit"].ToString());
                        row["Credit"] = Convert.ToDecimal("0" + sqlReader["SumCredit"].ToString());
                        row["Remain"] = prevSumdebit;
                        row["CurrencyTypeName"] = sqlReader["CurrencyTypeName"].ToString();
                        row["DebitCurrency"] = Convert.ToDecimal("0" + sqlReader["DebitCurrencyPrice"].ToString());
                        row["CreditCurrency"] = Convert.ToDecimal("0" + sqlReader["CreditCurrencyPrice"].ToString());
                        row["RemainOfCurrency"] = prevSumdebitCurrency;
                        row["Tash"] = prevSumdebit>0?"بد":"بس";
                        row["TashCurrency"] = prevSumdebitCurrency>0?"بد":"بس";
                        if(prevSumdebit == 0) row["Tash"] = "--";
                        if(prevSumdebitCurrency == 0) row["TashCurrency"] = "--";
                        DsTemp.Tables[0].Rows.Add(row);
                        DsTemp.Tables[0].AcceptChanges();                        
                    }
                }
                sqlReader.Close();

                DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
                cmd1 = DpaConnectionManager.ConfigureCommand(sqlcon,sqlTran, DatabaseName);
                cmd1.Parameters.Clear();
                // The line query has the same two conditions in a different order. AND order does
                // not change which rows match.
                cmd1.CommandText = Query + @" SELECT SUBSTRING(tblCoding.AccCode, 1, 2) AS AccCode, VM.Debit, VM.Credit, VM.SanadNo, VM.SanadDate, 
    CASE WHEN VM.Debit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END AS DebitCurrencyPrice, 
    CASE WHEN VM.Credit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END AS CreditCurrencyPrice, 
    VM.Description, VM.GSanadID, VM.GOperID, VM.OperKind, VM.SanadID, VM.GSanadradID, EdghamSanadNo, CurrencyTypeName, 
    Title AS OperName, OperNo, CreatedByName, SanadMosalsal, 
    CurrencyRate, tblCoding.AccName, SubDetailCode, SubDetailName, SubDetailCode5, SubDetailName5, SubDetailCode6, SubDetailName6
FROM #View_Moroor AS VM INNER JOIN tblCoding ON VM.GAccID = tblCoding.GAccID
WHERE VM.FinancialYear = @FinancialYear AND VM.Status <> 9 AND VM.GSubDetailID" + subDetailID + @" = @TafzilID AND (VM.SanadDate BETWEEN @FromDate AND @ToDate) AND Substring(tblCoding.AccCode, 1, @LnCode) = @AccCode 
    AND (ISNULL(GSubDetailID , @NG) = @NG OR ISNULL(GSubDetailID , @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID5, @NG) = @NG OR ISNULL(GSubDetailID5, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID6, @NG) = @NG OR ISNULL(GSubDetailID6, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
ORDER BY VM.SanadDate, VM.SanadNo, VM.SanadradId  ";
                // cmd1 needs @AccCode, @LnCode and @TafzilID, matching the three placeholders in
                // its WHERE.
                cmd1.Parameters.AddWithValue("@AccCode", detailAccCode);
                cmd1.Parameters.AddWithValue("@LnCode", LnCodeFilter);
                cmd1.Parameters.AddWithValue("@TafzilID", subDetailTafzilId);
                cmd1.Parameters.AddWithValue("@FromDate", FromDate);
                cmd1.Parameters.AddWithValue("@ToDate", ToDate);
                cmd1.Parameters.AddWithValue("@FinancialYear", FinancialYear);
                cmd1.Parameters.AddWithValue("@GuCode", GuCode);
                // Line rows are read in the ORDER BY sequence, and that sequence fixes each
                // Remain.
                SqlDataReader sqlReader1 = cmd1.ExecuteReader();
                while (sqlReader1.Read())
                {
                    // The balance carries on from the opening total, or from zero.
                    prevSumdebit = prevSumdebit + Convert.ToDecimal(sqlReader1["Debit"].ToString()) - Convert.ToDecimal(sqlReader1["Credit"].ToString());
                    prevSumdebitCurrency = prevSumdebitCurrency + Convert.ToDecimal(sqlReader1["DebitCurrencyPrice"].ToString()) - Convert.ToDecimal(sqlReader1["CreditCurrencyPrice"].ToString());
                    DataRow row = DsTemp.Tables[0].NewRow();
                    row["SanadMosalsal"] = int.Parse(sqlReader1["SanadMosalsal"].ToString());
                    row["SanadDate"] = sqlReader1["SanadDate"].ToString();
                    row["SanadNo"] = sqlReader1["SanadNo"].ToString();
                    row["SanadID"] = int.Parse("0" + sqlReader1["SanadID"].ToString());
                    row["GSanadID"] = new Guid(sqlReader1["GSanadID"].ToString());
                    row["GOperID"] = new Guid(sqlReader1["GOperID"].ToString());
                    row["OperKind"] = byte.Parse(sqlReader1["OperKind"].ToString());
                    row["GSanadradID"] = new Guid(sqlReader1["GSanadradID"].ToString());
                    row["EdghamSanadNo"] = sqlReader1["EdghamSanadNo"].ToString();
                    row["Description"] = sqlReader1["Description"].ToString();
                    row["Debit"] = Convert.ToDecimal(sqlReader1["Debit"].ToString());
                    row["Credit"] = Convert.ToDecimal(sqlReader1["Credit"].ToString());
                    row["CurrencyTypeName"] = sqlReader1["CurrencyTypeName"].ToString();
                    row["OperName"] = sqlReader1["OperName"].ToString();
                    row["OperNo"] = sqlReader1["OperNo"].ToString();
                    row["CreatedByName"] = sqlReader1["CreatedByName"].ToString();
                    row["DebitCurrency"] = Convert.ToDecimal("0" + sqlReader1["DebitCurrencyPrice"].ToString());
                    row["CreditCurrency"] = Convert.ToDecimal("0" + sqlReader1["CreditCurrencyPrice"].ToString());
                    row["CurrencyRate"] = Convert.ToDecimal("0" + sqlReader1["CurrencyRate"].ToString());
                    row["AccCode"] = sqlReader1["AccCode"].ToString();
                    row["AccName"] = sqlReader1["AccName"].ToString();
                    row["SubDetailCode"] = sqlReader1["SubDetailCode"].ToString();
                    row["SubDetailName"] = sqlReader1["SubDetailName"].ToString();
                    row["SubDetailCode5"] = sqlReader1["SubDetailCode5"].ToString();
                    row["SubDetailName5"] = sqlReader1["SubDetailName5"].ToString();
                    row["SubDetailCode6"] = sqlReader1["SubDetailCode6"].ToString();
                    row["SubDetailName6"] = sqlReader1["SubDetailName6"].ToString();
                    // RemainOfCurrency sums currency prices across every currency type in the
                    // selection.
                    row["RemainOfCurrency"] = prevSumdebitCurrency;
                    row["Remain"] = prevSumdebit;
                    row["Tash"] = prevSumdebit>0?"بد":"بس";
                    row["TashCurrency"] = prevSumdebitCurrency>0?"بد":"بس";
                    if(prevSumdebit == 0) row["Tash"] = "--";
                    if(prevSumdebitCurrency == 0) row["TashCurrency"] = "--";
                    DsTemp.Tables[0].Rows.Add(row);
                    DsTemp.Tables[0].AcceptChanges();
                }
                sqlReader1.Close();
                DpaConnectionManager.CloseConnection(cmd1.Connection, sqlTran);
            }
#endregion
#region تفاصیل هفتم
             // Branch for level 7 reached from "GrdRizKol" or "GrdRizMoin". It combines the
             // DetailMorror prefix over LnCode characters with VM.GCurrencyTypeID equal to
             // MainMorror.GAccId.
             if (CurrentLevelCode == 7 && (SourceControlName == "GrdRizKol" || SourceControlName == "GrdRizMoin")) 
             {                 
                decimal prevSumdebit;
                decimal prevSumdebitCurrency;
                prevSumdebit = 0;
                prevSumdebitCurrency = 0;

                SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon,sqlTran, DatabaseName);
                cmd.CommandText = Query + @"Select SUM(ISNULL(VM.Debit,0)) AS sumDebit, SUM(ISNULL(VM.Credit,0)) AS sumCredit, 
    SUM(CASE WHEN VM.Debit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END) AS DebitCurrencyPrice, 
    SUM(CASE WHEN VM.Credit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END) AS CreditCurrencyPrice, CurrencyTypeName
FROM #View_Moroor AS VM INNER JOIN tblCoding On VM.GAccID = tblCoding.GAccID 
WHERE VM.FinancialYear = @FinancialYear AND VM.Status <> 9 AND VM.SanadDate < @SanadDate 
    AND (ISNULL(GSubDetailID , @NG) = @NG OR ISNULL(GSubDetailID , @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID5, @NG) = @NG OR ISNULL(GSubDetailID5, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID6, @NG) = @NG OR ISNULL(GSubDetailID6, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    ";
                 // LnCode is again the SUBSTRING length.
                 string LnCodeFilter = LnCode;
                 // The prefix comes straight from DetailMorror, with no switch.
                 string detailAccCode = DetailMorror.AccCode;
                 
                 // The id is held as text. new Guid parses it back for the opening query, while
                 // the line query binds the text itself.
                 string detailTafzilID = MainMorror.GAccId.ToString();
                 // The prefix test is appended first.
                 cmd.CommandText = cmd.CommandText +  " AND Substring(tblCoding.AccCode,1,@LnCode) = @AccCode ";
                  // Then the currency type test, with the id bound as @TafzilID.
                  cmd.CommandText += " AND VM.GCurrencyTypeID = @TafzilID";
                  cmd.CommandText += "\r\n GROUP BY CurrencyTypeName";
                cmd.Parameters.AddWithValue("@AccCode", detailAccCode);
                cmd.Parameters.AddWithValue("@LnCode", LnCodeFilter);
                // Bound as a Guid for the opening query only.
                cmd.Parameters.AddWithValue("@TafzilID", new Guid(detailTafzilID));
                cmd.Parameters.AddWithValue("@SanadDate", FromDate);
                cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
                cmd.Parameters.AddWithValue("@GuCode", GuCode);
                // Executed whatever FirstPrice is, as in the other level 7 branch for "GrdMoroor".
                SqlDataReader sqlReader = cmd.ExecuteReader();
                SqlCommand cmd1;
                if (FirstPrice)
                {
                    while (sqlReader.Read())
                    {
                        prevSumdebit += Convert.ToDecimal("0" + sqlReader["SumDebit"].ToString()) - Convert.ToDecimal("0" + sqlReader["SumCredit"].ToString());
                        prevSumdebitCurrency += Convert.ToDecimal("0" + sqlReader["DebitCurrencyPrice"].ToString()) - Convert.ToDecimal("0" + sqlReader["CreditCurrencyPrice"].ToString());
                        DataRow row = DsTemp.Tables[0].NewRow();
                        row["SanadDate"] = "-";
                        row["SanadNo"] = "0";
                        row["description"] = "نقل از قبل";
                        row["Debit"] = Convert.ToDecimal("0" + sqlReader["SumDebit"].ToString());
                        row["Credit"] = Convert.ToDecimal("0" + sqlReader["SumCredit"].ToString());
                        row["Remain"] = prevSumdebit;
                        row["CurrencyTypeName"] = sqlReader["CurrencyTypeName"].ToString();
                        row["DebitCurrency"] = Convert.ToDecimal("0" + sqlReader["DebitCurrencyPrice"].ToString());
                        row["CreditCurrency"] = Convert.ToDecimal("0" + sqlReader["CreditCurrencyPrice"].ToString());
                        row["RemainOfCurrency"] = prevSumdebitCurrency;
                        row["Tash"] = prevSumdebit>0?"بد":"بس";
                        row["TashCurrency"] = prevSumdebitCurrency>0?"بد":"بس";
                        if(prevSumdebit == 0) row["Tash"] = "--";
                        if(prevSumdebitCurrency == 0) row["TashCurrency"] = "--";
                        DsTemp.Tables[0].Rows.Add(row);
                        DsTemp.Tables[0].AcceptChanges();
                       
                    }
                }
                sqlReader.Close();

                DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
                cmd1 = DpaConnectionManager.ConfigureCommand(sqlcon,sqlTran, DatabaseName);
                cmd1.Parameters.Clear();
                // Line query with the prefix and currency-type tests, ordered as in every branch.
                cmd1.CommandText = Query + @" SELECT SUBSTRING(tblCoding.AccCode, 1, 2) AS AccCode, VM.Debit, VM.Credit, VM.SanadNo, VM.SanadDate, 
    CASE WHEN VM.Debit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END AS DebitCurrencyPrice, 
    CASE WHEN VM.Credit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END AS CreditCurrencyPrice, 
    VM.Description, VM.GSanadID, VM.GOperID, VM.OperKind, VM.SanadID, VM.GSanadradID, EdghamSanadNo, CurrencyTypeName, 
    Title AS OperName, OperNo, CreatedByName, SanadMosalsal, 
    CurrencyRate, tblCoding.AccName, SubDetailCode, SubDetailName, SubDetailCode5, SubDetailName5, SubDetailCode6, SubDetailName6
FROM #View_Moroor AS VM INNER JOIN tblCoding ON VM.GAccID = tblCoding.GAccID
WHERE VM.FinancialYear = @FinancialYear AND VM.Status <> 9 AND VM.GCurrencyTypeID = @TafzilID AND (VM.SanadDate BETWEEN @FromDate AND @ToDate) 
    AND Substring(tblCoding.AccCode, 1, @LnCode) = @AccCode 
    AND (ISNULL(GSubDetailID , @NG) = @NG OR ISNULL(GSubDetailID , @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID5, @NG) = @NG OR ISNULL(GSubDetailID5, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID6, @NG) = @NG OR ISNULL(GSubDetailID6, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
ORDER BY VM.SanadDate, VM.SanadNo, VM.SanadradId  ";
                // The prefix and length are bound again for the line query.
                cmd1.Parameters.AddWithValue("@AccCode", detailAccCode);
                cmd1.Parameters.AddWithValue("@LnCode", LnCodeFilter);
                // Here @TafzilID is bound as the string form of the id.
                cmd1.Parameters.AddWithValue("@TafzilID", detailTafzilID);
                cmd1.Parameters.AddWithValue("@FromDate", FromDate);
                cmd1.Parameters.AddWithValue("@ToDate", ToDate);
                cmd1.Parameters.AddWithValue("@FinancialYear", FinancialYear);
                cmd1.Parameters.AddWithValue("@GuCode", GuCode);

                // Period lines follow any carried-forward rows.
                SqlDataReader sqlReader1 = cmd1.ExecuteReader();
                while (sqlReader1.Read())
                {
                    // Running totals include every line of the selected currency type.
                    prevSumdebit = prevSumdebit + Convert.ToDecimal(sqlReader1["Debit"].ToString()) - Convert.ToDecimal(sqlReader1["Credit"].ToString());
                    prevSumdebitCurrency = prevSumdebitCurrency + Convert.ToDecimal(sqlReader1["DebitCurrencyPrice"].ToString()) - Convert.ToDecimal(sqlReader1["CreditCurrencyPrice"].ToString());
                    DataRow row = DsTemp.Tables[0].NewRow();
                    row["SanadMosalsal"] = int.Parse(sqlReader1["SanadMosalsal"].ToString());
                    row["SanadDate"] = sqlReader1["SanadDate"].ToString();
                    row["SanadNo"] = sqlReader1["SanadNo"].ToString();
                    row["SanadID"] = int.Parse("0" + sqlReader1["SanadID"].ToString());
                    row["GSanadID"] = new Guid(sqlReader1["GSanadID"].ToString());
                    row["GOperID"] = new Guid(sqlReader1["GOperID"].ToString());
                    row["OperKind"] = byte.Parse(sqlReader1["OperKind"].ToString());
                    row["GSanadradID"] = new Guid(sqlReader1["GSanadradID"].ToString());
                    row["EdghamSanadNo"] = sqlReader1["EdghamSanadNo"].ToString();
                    row["Description"] = sqlReader1["Description"].ToString();
                    row["Debit"] = Convert.ToDecimal(sqlReader1["Debit"].ToString());
                    row["Credit"] = Convert.ToDecimal(sqlReader1["Credit"].ToString());
                    row["CurrencyTypeName"] = sqlReader1["CurrencyTypeName"].ToString();
                    row["OperName"] = sqlReader1["OperName"].ToString();
                    row["OperNo"] = sqlReader1["OperNo"].ToString();
                    row["CreatedByName"] = sqlReader1["CreatedByName"].ToString();
                    row["DebitCurrency"] = Convert.ToDecimal("0" + sqlReader1["DebitCurrencyPrice"].ToString());
                    row["CreditCurrency"] = Convert.ToDecimal("0" + sqlReader1["CreditCurrencyPrice"].ToString());
                    row["CurrencyRate"] = Convert.ToDecimal("0" + sqlReader1["CurrencyRate"].ToString());
                    row["AccCode"] = sqlReader1["AccCode"].ToString();
                    row["AccName"] = sqlReader1["AccName"].ToString();
                    row["SubDetailCode"] = sqlReader1["SubDetailCode"].ToString();
                    row["SubDetailName"] = sqlReader1["SubDetailName"].ToString();
                    row["SubDetailCode5"] = sqlReader1["SubDetailCode5"].ToString();
                    row["SubDetailName5"] = sqlReader1["SubDetailName5"].ToString();
                    row["SubDetailCode6"] = sqlReader1["SubDetailCode6"].ToString();
                    row["SubDetailName6"] = sqlReader1["SubDetailName6"].ToString();
                    // The balance written is the total after this line.
                    row["RemainOfCurrency"] = prevSumdebitCurrency;
                    row["Remain"] = prevSumdebit;
                    row["Tash"] = prevSumdebit>0?"بد":"بس";
                    row["TashCurrency"] = prevSumdebitCurrency>0?"بد":"بس";
                    if(prevSumdebit == 0) row["Tash"] = "--";
                    if(prevSumdebitCurrency == 0) row["TashCurrency"] = "--";
                    DsTemp.Tables[0].Rows.Add(row);
                    DsTemp.Tables[0].AcceptChanges();
                }
                sqlReader1.Close();
                DpaConnectionManager.CloseConnection(cmd1.Connection, sqlTran);
            }
#endregion
#region جزئیات ها
             // Branch for levels below 4 reached from "GrdRizTafzil", "GrdRizPanjom" or
             // "GrdRizShishom". It combines an account prefix over LnCode characters with a
             // sub-detail column, chosen by grid name, equal to DetailMorror.GAccId.
             if (CurrentLevelCode < 4 && (SourceControlName == "GrdRizTafzil" || SourceControlName == "GrdRizPanjom" || SourceControlName == "GrdRizShishom")) 
             {              
               
                decimal prevSumdebit;
                decimal prevSumdebitCurrency;
                prevSumdebit = 0;
                prevSumdebitCurrency = 0;

                // LnCodeShow is the column suffix that the grid name selects, not a length.
                string LnCodeShow = "";
                string detailAccCode = "";
                string detailTafzilID = "";
                // "GrdRizTafzil" selects GSubDetailID, "GrdRizPanjom" GSubDetailID5 and
                // "GrdRizShishom" GSubDetailID6. In every case the id comes from DetailMorror.
                switch (SourceControlName)
                {
                    case "GrdRizTafzil":
                        detailAccCode = DetailMorror.AccCode;
                        detailTafzilID = DetailMorror.GAccId.ToString();
                        LnCodeShow = "";
                        break;
                    case "GrdRizPanjom":
                        detailAccCode = DetailMorror.AccCode;
                        detailTafzilID = DetailMorror.GAccId.ToString();
                        LnCodeShow = "5";
                        break;
                    // This case sets only the id and the suffix, not detailAccCode.
                    case "GrdRizShishom":                        
                        detailTafzilID = DetailMorror.GAccId.ToString();
                        LnCodeShow = "6";
                        break;
                }
                // This assignment replaces whatever the switch put in detailAccCode. The account
                // prefix in this branch is therefore always MainMorror.AccCode, for every grid
                // name.
                detailAccCode = MainMorror.AccCode;
                

                SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon,sqlTran, DatabaseName);
                cmd.CommandText = Query + @"Select SUM(ISNULL(VM.Debit,0)) AS sumDebit, SUM(ISNULL(VM.Credit,0)) AS sumCredit, 
    SUM(CASE WHEN VM.Debit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END) AS DebitCurrencyPrice, 
    SUM(CASE WHEN VM.Credit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END) AS CreditCurrencyPrice, CurrencyTypeName
FROM #View_Moroor AS VM INNER JOIN tblCoding On VM.GAccID = tblCoding.GAccID
WHERE VM.FinancialYear = @FinancialYear AND VM.Status <> 9 AND VM.SanadDate < @SanadDate  
    AND (ISNULL(GSubDetailID , @NG) = @NG OR ISNULL(GSubDetailID , @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID5, @NG) = @NG OR ISNULL(GSubDetailID5, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID6, @NG) = @NG OR ISNULL(GSubDetailID6, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    ";
                // LnCode supplies the SUBSTRING length for the prefix test.
                string LnCodeFilter = LnCode;
                 // The prefix test runs against tblCoding.AccCode.
                 cmd.CommandText = cmd.CommandText +  " AND Substring(tblCoding.AccCode,1,@LnCode) = @AccCode ";
                 // For "GrdRizPanjom", for example, this appends " AND VM.GSubDetailID5 =
                 // @TafzilID".
                 cmd.CommandText = cmd.CommandText +  " AND VM.GSubDetailID" + LnCodeShow + " = @TafzilID";
                 cmd.CommandText += "\r\n GROUP BY CurrencyTypeName";
                cmd.Parameters.AddWithValue("@AccCode", detailAccCode);
                cmd.Parameters.AddWithValue("@LnCode", LnCodeFilter);
                cmd.Parameters.AddWithValue("@TafzilID", detailTafzilID);
                cmd.Parameters.AddWithValue("@SanadDate", FromDate);
                cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
                cmd.Parameters.AddWithValue("@GuCode", GuCode);
                // The opening query runs whatever FirstPrice is.
                SqlDataReader sqlReader = cmd.ExecuteReader();
                SqlCommand cmd1;
                if (FirstPrice)
                {
                    while (sqlReader.Read())
                    {
                        prevSumdebit += Convert.ToDecimal("0" + sqlReader["SumDebit"].ToString()) - Convert.ToDecimal("0" + sqlReader["SumCredit"].ToString());
                        prevSumdebitCurrency += Convert.ToDecimal("0" + sqlReader["DebitCurrencyPrice"].ToString()) - Convert.ToDecimal("0" + sqlReader["CreditCurrencyPrice"].ToString());
                        DataRow row = DsTemp.Tables[0].NewRow();
                        row["SanadDate"] = "-";
                        row["SanadNo"] = "0";
                        row["description"] = "نقل از قبل";
                        row["Debit"] = Convert.ToDecimal("0" + sqlReader["SumDebit"].ToString());
                        row["Credit"] = Convert.ToDecimal("0" + sqlReader["SumCredit"].ToString());
                        row["Remain"] = prevSumdebit;
                        row["CurrencyTypeName"] = sqlReader["CurrencyTypeName"].ToString();
                        row["DebitCurrency"] = Convert.ToDecimal("0" + sqlReader["DebitCurrencyPrice"].ToString());
                        row["CreditCurrency"] = Convert.ToDecimal("0" + sqlReader["CreditCurrencyPrice"].ToString());
                        row["RemainOfCurrency"] = prevSumdebitCurrency;
                        row["Tash"] = prevSumdebit>0?"بد":"بس";
                        row["TashCurrency"] = prevSumdebitCurrency>0?"بد":"بس";
                        if(prevSumdebit == 0) row["Tash"] = "--";
                        if(prevSumdebitCurrency == 0) row["TashCurrency"] = "--";
                        DsTemp.Tables[0].Rows.Add(row);
                        DsTemp.Tables[0].AcceptChanges();
                        
                    }
                }
                sqlReader.Close();

                DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
                cmd1 = DpaConnectionManager.ConfigureCommand(sqlcon,sqlTran, DatabaseName);
                cmd1.Parameters.Clear();
                // The WHERE is split into two string pieces around LnCodeShow so that the suffix
                // becomes part of the column name, and the spaces in " = @TafzilID AND " keep the
                // clauses apart.
                cmd1.CommandText = Query + @" SELECT SUBSTRING(tblCoding.AccCode, 1, 2) AS AccCode, VM.Debit, VM.Credit, VM.SanadNo, VM.SanadDate, 
    CASE WHEN VM.Debit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END AS DebitCurrencyPrice, 
    CASE WHEN VM.Credit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END AS CreditCurrencyPrice, 
    VM.Description, VM.GSanadID, VM.GOperID, VM.OperKind, VM.SanadID, VM.GSanadradID, EdghamSanadNo, CurrencyTypeName, 
    Title AS OperName, OperNo, CreatedByName, SanadMosalsal, 
    CurrencyRate, tblCoding.AccName, SubDetailCode, SubDetailName, SubDetailCode5, SubDetailName5, SubDetailCode6, SubDetailName6
FROM #View_Moroor AS VM INNER JOIN tblCoding ON VM.GAccID = tblCoding.GAccID
WHERE VM.FinancialYear = @FinancialYear AND VM.Status <> 9 AND VM.GSubDetailID" + LnCodeShow + " = @TafzilID AND " +
@"(VM.SanadDate BETWEEN @FromDate AND @ToDate) AND Substring(tblCoding.AccCode, 1, @LnCode) = @AccCode 
    AND (ISNULL(GSubDetailID , @NG) = @NG OR ISNULL(GSubDetailID , @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID5, @NG) = @NG OR ISNULL(GSubDetailID5, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID6, @NG) = @NG OR ISNULL(GSubDetailID6, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
ORDER BY VM.SanadDate, VM.SanadNo, VM.SanadradId  ";
                // The same three values are bound as for the opening query.
                cmd1.Parameters.AddWithValue("@AccCode", detailAccCode);
                cmd1.Parameters.AddWithValue("@LnCode", LnCodeFilter);
                cmd1.Parameters.AddWithValue("@TafzilID", detailTafzilID);
                cmd1.Parameters.AddWithValue("@FromDate", FromDate);
                cmd1.Parameters.AddWithValue("@ToDate", ToDate);
                cmd1.Parameters.AddWithValue("@FinancialYear", FinancialYear);
                cmd1.Parameters.AddWithValue("@GuCode", GuCode);
                // Period lines are read in the fixed order.
                SqlDataReader sqlReader1 = cmd1.ExecuteReader();
                while (sqlReader1.Read())
                {
                    // Each line extends the balance; Debit and Credit must be non-NULL.
                    prevSumdebit = prevSumdebit + Convert.ToDecimal(sqlReader1["Debit"].ToString()) - Convert.ToDecimal(sqlReader1["Credit"].ToString());
                    prevSumdebitCurrency = prevSumdebitCurrency + Convert.ToDecimal(sqlReader1["DebitCurrencyPrice"].ToString()) - Convert.ToDecimal(sqlReader1["CreditCurrencyPrice"].ToString());
                    DataRow row = DsTemp.Tables[0].NewRow();
                    row["SanadMosalsal"] = int.Parse(sqlReader1["SanadMosalsal"].ToString());
                    row["SanadDate"] = sqlReader1["SanadDate"].ToString();
                    row["SanadNo"] = sqlReader1["SanadNo"].ToString();
                    row["SanadID"] = int.Parse("0" + sqlReader1["SanadID"].ToString());
                    row["GSanadID"] = new Guid(sqlReader1["GSanadID"].ToString());
                    row["GOperID"] = new Guid(sqlReader1["GOperID"].ToString());
                    row["OperKind"] = byte.Parse(sqlReader1["OperKind"].ToString());
                    row["GSanadradID"] = new Guid(sqlReader1["GSanadradID"].ToString());
                    row["EdghamSanadNo"] = sqlReader1["EdghamSanadNo"].ToString();
                    row["Description"] = sqlReader1["Description"].ToString();
                    row["Debit"] = Convert.ToDecimal(sqlReader1["Debit"].ToString());
                    row["Credit"] = Convert.ToDecimal(sqlReader1["Credit"].ToString());
                    row["CurrencyTypeName"] = sqlReader1["CurrencyTypeName"].ToString();
                    row["OperName"] = sqlReader1["OperName"].ToString();
                    row["OperNo"] = sqlReader1["OperNo"].ToString();
                    row["CreatedByName"] = sqlReader1["CreatedByName"].ToString();
                    row["DebitCurrency"] = Convert.ToDecimal("0" + sqlReader1["DebitCurrencyPrice"].ToString());
                    row["CreditCurrency"] = Convert.ToDecimal("0" + sqlReader1["CreditCurrencyPrice"].ToString());
                    row["CurrencyRate"] = Convert.ToDecimal("0" + sqlReader1["CurrencyRate"].ToString());
                    row["AccCode"] = sqlReader1["AccCode"].ToString();
                    row["AccName"] = sqlReader1["AccName"].ToString();
                    row["SubDetailCode"] = sqlReader1["SubDetailCode"].ToString();
                    row["SubDetailName"] = sqlReader1["SubDetailName"].ToString();
                    row["SubDetailCode5"] = sqlReader1["SubDetailCode5"].ToString();
                    row["SubDetailName5"] = sqlReader1["SubDetailName5"].ToString();
                    row["SubDetailCode6"] = sqlReader1["SubDetailCode6"].ToString();
                    row["SubDetailName6"] = sqlReader1["SubDetailName6"].ToString();
                    // Both balances are written after this line's amounts.
                    row["RemainOfCurrency"] = prevSumdebitCurrency;
                    row["Remain"] = prevSumdebit;
                    row["Tash"] = prevSumdebit>0?"بد":"بس";
                    row["TashCurrency"] = prevSumdebitCurrency>0?"بد":"بس";
                    if(prevSumdebit == 0) row["Tash"] = "--";
                    if(prevSumdebitCurrency == 0) row["TashCurrency"] = "--";
                    DsTemp.Tables[0].Rows.Add(row);
                    DsTemp.Tables[0].AcceptChanges();
                }
                sqlReader1.Close();
                DpaConnectionManager.CloseConnection(cmd1.Connection, sqlTran);
            }
#endregion
#region جزئیات پنجم و شیشم
             // Branch for levels 4 to 6 reached from the three detail grids. There is no account
             // prefix. Two sub-detail columns are tested: one chosen by grid name and compared
             // with DetailMorror.GAccId as @TafzilIDD, the other chosen by level and compared with
             // MainMorror.GAccId as @TafzilID.
             if (CurrentLevelCode > 3 && CurrentLevelCode < 7 && (SourceControlName == "GrdRizTafzil" || SourceControlName == "GrdRizPanjom" || SourceControlName == "GrdRizShishom")) 
             {                      
                decimal prevSumdebit;
                decimal prevSumdebitCurrency;
                prevSumdebit = 0;
                prevSumdebitCurrency = 0;

                string detailAccCode = "";
                // detailTafzilID comes from MainMorror and goes to the level-chosen column.
                string detailTafzilID = MainMorror.GAccId.ToString();
                string subDetailTafzilId = "";
                string subDetailID = "";
                // Grid name to suffix for the @TafzilIDD column: "GrdRizTafzil" gives "",
                // "GrdRizPanjom" "5" and "GrdRizShishom" "6". The id comes from DetailMorror.
                switch (SourceControlName)
                {
                    case "GrdRizTafzil":
                        detailAccCode = DetailMorror.AccCode;
                        subDetailTafzilId = DetailMorror.GAccId.ToString();
                        subDetailID = "";
                        break;
                    case "GrdRizPanjom":
                        detailAccCode = DetailMorror.AccCode;
                        subDetailTafzilId = DetailMorror.GAccId.ToString();
                        subDetailID = "5";
                        break;
                    case "GrdRizShishom":
                        detailAccCode = DetailMorror.AccCode;
                        subDetailTafzilId = DetailMorror.GAccId.ToString();
                        subDetailID = "6";
                        break;
                }


                SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon,sqlTran, DatabaseName);
                cmd.CommandText = Query + @"Select SUM(ISNULL(VM.Debit,0)) AS sumDebit, SUM(ISNULL(VM.Credit,0)) AS sumCredit, 
    SUM(CASE WHEN VM.Debit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END) AS DebitCurrencyPrice, 
    SUM(CASE WHEN VM.Credit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END) AS CreditCurrencyPrice, CurrencyTypeName
FROM #View_Moroor AS VM INNER JOIN tblCoding On VM.GAccID = tblCoding.GAccID
WHERE VM.FinancialYear = @FinancialYear AND VM.Status <> 9 AND VM.SanadDate < @SanadDate  
    AND (ISNULL(GSubDetailID , @NG) = @NG OR ISNULL(GSubDetailID , @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID5, @NG) = @NG OR ISNULL(GSubDetailID5, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID6, @NG) = @NG OR ISNULL(GSubDetailID6, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    ";
                // LnCodeFilter here holds a column suffix chosen by level (4 gives "", 5 "5", 6
                // "6"), not a SUBSTRING length.
                string LnCodeFilter = "";
                switch (CurrentLevelCode)
                {
                    case 4:
                        LnCodeFilter = "";
                        break;
                    case 5:
                        LnCodeFilter = "5";
                        break;
                    case 6:
                        LnCodeFilter = "6";
                        break;
                }
                 // With "GrdRizPanjom" at level 4, the two appends give "GSubDetailID5 =
                 // @TafzilIDD" and "GSubDetailID = @TafzilID". When both suffixes coincide, as for
                 // "GrdRizPanjom" at level 5, both tests apply to one column, and a line passes
                 // only if the two ids are equal.
                 cmd.CommandText = cmd.CommandText +  " AND VM.GSubDetailID" + subDetailID + " = @TafzilIDD ";
                 // The level-chosen column test is appended second.
                 cmd.CommandText = cmd.CommandText +  " AND VM.GSubDetailID" + LnCodeFilter + " = @TafzilID";
                 cmd.CommandText += "\r\n GROUP BY CurrencyTypeName";
                // @TafzilIDD and @TafzilID are separate parameters; the doubled D is part of the
                // name in the SQL text.
                cmd.Parameters.AddWithValue("@TafzilIDD", subDetailTafzilId);
                cmd.Parameters.AddWithValue("@TafzilID", detailTafzilID);
                cmd.Parameters.AddWithValue("@SanadDate", FromDate);
                cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
                cmd.Parameters.AddWithValue("@GuCode", GuCode);
                // The opening query runs whatever FirstPrice is.
                SqlDataReader sqlReader = cmd.ExecuteReader();
                SqlCommand cmd1;
                if (FirstPrice)
                {
                    while (sqlReader.Read())
                    {
                        prevSumdebit += Convert.ToDecimal("0" + sqlReader["SumDebit"].ToString()) - Convert.ToDecimal("0" + sqlReader["SumCredit"].ToString());
                        prevSumdebitCurrency += Convert.ToDecimal("0" + sqlReader["DebitCurrencyPrice"].ToString()) - Convert.ToDecimal("0" + sqlReader["CreditCurrencyPrice"].ToString());
                        DataRow row = DsTemp.Tables[0].NewRow();
                        row["SanadDate"] = "-";
                        row["SanadNo"] = "0";
                        row["description"] = "نقل از قبل";
                        row["Debit"] = Convert.ToDecimal("0" + sqlReader["SumDebit"].ToString());
                        row["Credit"] = Convert.ToDecimal("0" + sqlReader["SumCredit"].ToString());
                        row["Remain"] = prevSumdebit;
                        row["CurrencyTypeName"] = sqlReader["CurrencyTypeName"].ToString();
                        row["DebitCurrency"] = Convert.ToDecimal("0" + sqlReader["DebitCurrencyPrice"].ToString());
                        row["CreditCurrency"] = Convert.ToDecimal("0" + sqlReader["CreditCurrencyPrice"].ToString());
                        row["RemainOfCurrency"] = prevSumdebitCurrency;
                        row["Tash"] = prevSumdebit>0?"بد":"بس";
                        row["TashCurrency"] = prevSumdebitCurrency>0?"بد":"بس";
                        if(prevSumdebit == 0) row["Tash"] = "--";
                        if(prevSumdebitCurrency == 0) row["TashCurrency"] = "--";
                        DsTemp.Tables[0].Rows.Add(row);
                        DsTemp.Tables[0].AcceptChanges();                        
                    }
                }
                sqlReader.Close();

                DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
                cmd1 = DpaConnectionManager.ConfigureCommand(sqlcon,sqlTran, DatabaseName);
                cmd1.Parameters.Clear();
                // The line query applies both column tests in the opposite order, with the same
                // suffixes.
                cmd1.CommandText = Query + @" SELECT SUBSTRING(tblCoding.AccCode, 1, 2) AS AccCode, VM.Debit, VM.Credit, VM.SanadNo, VM.SanadDate, 
    CASE WHEN VM.Debit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END AS DebitCurrencyPrice, 
    CASE WHEN VM.Credit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END AS CreditCurrencyPrice, 
    VM.Description, VM.GSanadID, VM.GOperID, VM.OperKind, VM.SanadID, VM.GSanadradID, EdghamSanadNo, CurrencyTypeName, 
    Title AS OperName, OperNo, CreatedByName, SanadMosalsal, 
    CurrencyRate, tblCoding.AccName, SubDetailCode, SubDetailName, SubDetailCode5, SubDetailName5, SubDetailCode6, SubDetailName6
FROM #View_Moroor AS VM INNER JOIN tblCoding ON VM.GAccID = tblCoding.GAccID
WHERE VM.FinancialYear = @FinancialYear AND VM.Status <> 9 
    AND VM.GSubDetailID" + LnCodeFilter + @" = @TafzilID AND (VM.SanadDate BETWEEN @FromDate AND @ToDate) 
    AND VM.GSubDetailID" + subDetailID + @" = @TafzilIDD  
    AND (ISNULL(GSubDetailID , @NG) = @NG OR ISNULL(GSubDetailID , @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID5, @NG) = @NG OR ISNULL(GSubDetailID5, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID6, @NG) = @NG OR ISNULL(GSubDetailID6, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
ORDER BY VM.SanadDate, VM.SanadNo, VM.SanadradId";
                // Both ids are bound again for cmd1.
                cmd1.Parameters.AddWithValue("@TafzilIDD", subDetailTafzilId);
                cmd1.Parameters.AddWithValue("@TafzilID", detailTafzilID);
                cmd1.Parameters.AddWithValue("@FromDate", FromDate);
                cmd1.Parameters.AddWithValue("@ToDate", ToDate);
                cmd1.Parameters.AddWithValue("@FinancialYear", FinancialYear);
                cmd1.Parameters.AddWithValue("@GuCode", GuCode);
                // Period lines follow any carried-forward rows.
                SqlDataReader sqlReader1 = cmd1.ExecuteReader();
                while (sqlReader1.Read())
                {
                    // The balance carries on from the opening total, or from zero.
                    prevSumdebit = prevSumdebit + Convert.ToDecimal(sqlReader1["Debit"].ToString()) - Convert.ToDecimal(sqlReader1["Credit"].ToString());
                    prevSumdebitCurrency = prevSumdebitCurrency + Convert.ToDecimal(sqlReader1["DebitCurrencyPrice"].ToString()) - Convert.ToDecimal(sqlReader1["CreditCurrencyPrice"].ToString());
                    DataRow row = DsTemp.Tables[0].NewRow();
                    row["SanadMosalsal"] = int.Parse(sqlReader1["SanadMosalsal"].ToString());
                    row["SanadDate"] = sqlReader1["SanadDate"].ToString();
                    row["SanadNo"] = sqlReader1["SanadNo"].ToString();
                    row["SanadID"] = int.Parse("0" + sqlReader1["SanadID"].ToString());
                    row["GSanadID"] = new Guid(sqlReader1["GSanadID"].ToString());
                    row["GOperID"] = new Guid(sqlReader1["GOperID"].ToString());
                    row["OperKind"] = byte.Parse(sqlReader1["OperKind"].ToString());
                    row["GSanadradID"] = new Guid(sqlReader1["GSanadradID"].ToString());
                    row["EdghamSanadNo"] = sqlReader1["EdghamSanadNo"].ToString();
                    row["Description"] = sqlReader1["Description"].ToString();
                    row["Debit"] = Convert.ToDecimal(sqlReader1["Debit"].ToString());
                    row["Credit"] = Convert.ToDecimal(sqlReader1["Credit"].ToString());
                    row["CurrencyTypeName"] = sqlReader1["CurrencyTypeName"].ToString();
                    row["OperName"] = sqlReader1["OperName"].ToString();
                    row["OperNo"] = sqlReader1["OperNo"].ToString();
                    row["CreatedByName"] = sqlReader1["CreatedByName"].ToString();
                    row["DebitCurrency"] = Convert.ToDecimal("0" + sqlReader1["DebitCurrencyPrice"].ToString());
                    row["CreditCurrency"] = Convert.ToDecimal("0" + sqlReader1["CreditCurrencyPrice"].ToString());
                    row["CurrencyRate"] = Convert.ToDecimal("0" + sqlReader1["CurrencyRate"].ToString());
                    row["AccCode"] = sqlReader1["AccCode"].ToString();
                    row["AccName"] = sqlReader1["AccName"].ToString();
                    row["SubDetailCode"] = sqlReader1["SubDetailCode"].ToString();
                    row["SubDetailName"] = sqlReader1["SubDetailName"].ToString();
                    row["SubDetailCode5"] = sqlReader1["SubDetailCode5"].ToString();
                    row["SubDetailName5"] = sqlReader1["SubDetailName5"].ToString();
                    row["SubDetailCode6"] = sqlReader1["SubDetailCode6"].ToString();
                    row["SubDetailName6"] = sqlReader1["SubDetailName6"].ToString();
                    row["RemainOfCurrency"] = prevSumdebitCurrency;
                    // Remain holds the cumulative figure after this line.
                    row["Remain"] = prevSumdebit;
                    row["Tash"] = prevSumdebit>0?"بد":"بس";
                    row["TashCurrency"] = prevSumdebitCurrency>0?"بد":"بس";
                    if(prevSumdebit == 0) row["Tash"] = "--";
                    if(prevSumdebitCurrency == 0) row["TashCurrency"] = "--";
                    DsTemp.Tables[0].Rows.Add(row);
                    DsTemp.Tables[0].AcceptChanges();
                }
                sqlReader1.Close();
                DpaConnectionManager.CloseConnection(cmd1.Connection, sqlTran);
            }
#endregion
#region جزئیات هفتم
             // Branch for level 7 reached from the three detail grids. A sub-detail column chosen
             // by grid name must equal DetailMorror.GAccId, and VM.GCurrencyTypeID must equal
             // MainMorror.GAccId. There is no account prefix.
             if (CurrentLevelCode == 7 && (SourceControlName == "GrdRizTafzil" || SourceControlName == "GrdRizPanjom" || SourceControlName == "GrdRizShishom")) 
             {                                 
                decimal prevSumdebit;
                decimal prevSumdebitCurrency;
                prevSumdebit = 0;
                prevSumdebitCurrency = 0;

                SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon,sqlTran, DatabaseName);
                cmd.CommandText = Query + @"Select SUM(ISNULL(VM.Debit,0)) AS sumDebit, SUM(ISNULL(VM.Credit,0)) AS sumCredit, 
    SUM(CASE WHEN VM.Debit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END) AS DebitCurrencyPrice, 
    SUM(CASE WHEN VM.Credit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END) AS CreditCurrencyPrice, CurrencyTypeName
FROM #View_Moroor AS VM INNER JOIN tblCoding On VM.GAccID = tblCoding.GAccID
WHERE VM.FinancialYear = @FinancialYear AND VM.Status <> 9 AND VM.SanadDate < @SanadDate 
    AND (ISNULL(GSubDetailID , @NG) = @NG OR ISNULL(GSubDetailID , @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID5, @NG) = @NG OR ISNULL(GSubDetailID5, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID6, @NG) = @NG OR ISNULL(GSubDetailID6, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    ";
                 // currencyTypeID is MainMorror.GAccId as text, and both commands bind it as a
                 // string.
                 string currencyTypeID = MainMorror.GAccId.ToString();
                string LnCodeFilter = "";
                 string subDetailTafzilId = "";
                 string detailAccCode = "";
                // Grid name to suffix: "GrdRizTafzil" gives "", "GrdRizPanjom" "5" and
                // "GrdRizShishom" "6". The id always comes from DetailMorror.
                switch (SourceControlName)
                {
                    case "GrdRizTafzil":
                        detailAccCode = DetailMorror.AccCode;
                        subDetailTafzilId = DetailMorror.GAccId.ToString();
                        LnCodeFilter = "";
                        break;
                    case "GrdRizPanjom":
                        detailAccCode = DetailMorror.AccCode;
                        subDetailTafzilId = DetailMorror.GAccId.ToString();
                        LnCodeFilter = "5";
                        break;
                    case "GrdRizShishom":
                        detailAccCode = DetailMorror.AccCode;
                        subDetailTafzilId = DetailMorror.GAccId.ToString();
                        LnCodeFilter = "6";
                        break;
                }

                 // For "GrdRizShishom", for example, this appends " AND VM.GSubDetailID6 =
                 // @TafzilIDD".
                 cmd.CommandText = cmd.CommandText +  " AND VM.GSubDetailID" + LnCodeFilter + " = @TafzilIDD";
                  // The currency-type test is appended after the sub-detail column test.
                  cmd.CommandText = cmd.CommandText +  " AND VM.GCurrencyTypeID = @CurrencyTypeID";
                  cmd.CommandText += "\r\n GROUP BY CurrencyTypeName";
                cmd.Parameters.AddWithValue("@TafzilIDD", subDetailTafzilId);
                cmd.Parameters.AddWithValue("@CurrencyTypeID", currencyTypeID);
                cmd.Parameters.AddWithValue("@SanadDate", FromDate);
                cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
                cmd.Parameters.AddWithValue("@GuCode", GuCode);
                // cmd1 is configured after the optional opening read, as in every branch.
                SqlCommand cmd1;
                // Unlike most branches, the opening reader is opened only when FirstPrice is true,
                // as in the first branch.
                if (FirstPrice)
                {
                    // Without FirstPrice, cmd is built but never executed.
                    SqlDataReader sqlReader = cmd.ExecuteReader();
                    // An if rather than a while: only the first group row returned is read. If
                    // lines before FromDate span more than one CurrencyTypeName, later groups add
                    // no row.
                    if (sqlReader.Read())
                    {
                        // The balances are set with = from that single row rather than
                        // accumulated.
                        prevSumdebit = Convert.ToDecimal("0" + sqlReader["SumDebit"].ToString()) - Convert.ToDecimal("0" + sqlReader["SumCredit"].ToString());
                        prevSumdebitCurrency = Convert.ToDecimal("0" + sqlReader["DebitCurrencyPrice"].ToString()) - Convert.ToDecimal("0" + sqlReader["CreditCurrencyPrice"].ToString());
                        DataRow row = DsTemp.Tables[0].NewRow();
                        row["SanadDate"] = "-";
                        row["SanadNo"] = "0";
                        row["description"] = "نقل از قبل";
                        row["Debit"] = Convert.ToDecimal("0" + sqlReader["SumDebit"].ToString());
                        row["Credit"] = Convert.ToDecimal("0" + sqlReader["SumCredit"].ToString());
                        row["Remain"] = prevSumdebit;
                        row["CurrencyTypeName"] = sqlReader["CurrencyTypeName"].ToString();
                        row["DebitCurrency"] = Convert.ToDecimal("0" + sqlReader["DebitCurrencyPrice"].ToString());
                        row["CreditCurrency"] = Convert.ToDecimal("0" + sqlReader["CreditCurrencyPrice"].ToString());
                        row["RemainOfCurrency"] = prevSumdebitCurrency;
                        row["Tash"] = prevSumdebit>0?"بد":"بس";
                        row["TashCurrency"] = prevSumdebitCurrency>0?"بد":"بس";
                        if(prevSumdebit == 0) row["Tash"] = "--";
                        if(prevSumdebitCurrency == 0) row["TashCurrency"] = "--";
                        DsTemp.Tables[0].Rows.Add(row);
                        DsTemp.Tables[0].AcceptChanges();                        

                    }
                    // Closed inside the if because the reader exists only there.
                    sqlReader.Close();
                }

                // CloseConnection runs even when cmd was never executed.
                DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
                cmd1 = DpaConnectionManager.ConfigureCommand(sqlcon,sqlTran, DatabaseName);
                cmd1.Parameters.Clear();
                // Line query filtered by currency type and by the grid-chosen sub-detail column,
                // ordered as in every branch.
                cmd1.CommandText = Query + @" SELECT SUBSTRING(tblCoding.AccCode, 1, 2) AS AccCode, VM.Debit, VM.Credit, VM.SanadNo, VM.SanadDate, 
    CASE WHEN VM.Debit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END AS DebitCurrencyPrice, 
    CASE WHEN VM.Credit > 0 THEN ISNULL(VM.CurrencyPrice,0) ELSE 0 END AS CreditCurrencyPrice, 
    VM.Description, VM.GSanadID, VM.GOperID, VM.OperKind, VM.SanadID, VM.GSanadradID, EdghamSanadNo, CurrencyTypeName, 
    Title AS OperName, OperNo, CreatedByName, SanadMosalsal, 
    CurrencyRate, tblCoding.AccName, SubDetailCode, SubDetailName, SubDetailCode5, SubDetailName5, SubDetailCode6, SubDetailName6
FROM #View_Moroor AS VM INNER JOIN tblCoding ON VM.GAccID = tblCoding.GAccID 
WHERE VM.FinancialYear = @FinancialYear AND VM.Status <> 9 AND VM.GCurrencyTypeID = @CurrencyTypeID AND (VM.SanadDate BETWEEN @FromDate AND @ToDate) 
    AND VM.GSubDetailID" + LnCodeFilter + @" = @TafzilIDD 
    AND (ISNULL(GSubDetailID , @NG) = @NG OR ISNULL(GSubDetailID , @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID5, @NG) = @NG OR ISNULL(GSubDetailID5, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
    AND (ISNULL(GSubDetailID6, @NG) = @NG OR ISNULL(GSubDetailID6, @NG) IN (SELECT GSubDetailID FROM #SubDetail))
ORDER BY VM.SanadDate, VM.SanadNo, VM.SanadradId  ";
                // Both ids are bound as strings for the line query.
                cmd1.Parameters.AddWithValue("@TafzilIDD", subDetailTafzilId);
                cmd1.Parameters.AddWithValue("@CurrencyTypeID", currencyTypeID);
                cmd1.Parameters.AddWithValue("@FromDate", FromDate);
                cmd1.Parameters.AddWithValue("@ToDate", ToDate);
                cmd1.Parameters.AddWithValue("@FinancialYear", FinancialYear);
                cmd1.Parameters.AddWithValue("@GuCode", GuCode);
                // Period lines follow the single optional carried-forward row.
                SqlDataReader sqlReader1 = cmd1.ExecuteReader();
                while (sqlReader1.Read())
                {
                    // The balance starts from that row's net, or from zero.
                    prevSumdebit = prevSumdebit + Convert.ToDecimal(sqlReader1["Debit"].ToString()) - Convert.ToDecimal(sqlReader1["Credit"].ToString());
                    prevSumdebitCurrency = prevSumdebitCurrency + Convert.ToDecimal(sqlReader1["DebitCurrencyPrice"].ToString()) - Convert.ToDecimal(sqlReader1["CreditCurrencyPrice"].ToString());
                    DataRow row = DsTemp.Tables[0].NewRow();
                    row["SanadMosalsal"] = int.Parse(sqlReader1["SanadMosalsal"].ToString());
                    row["SanadDate"] = sqlReader1["SanadDate"].ToString();
                    row["SanadNo"] = sqlReader1["SanadNo"].ToString();
                    row["SanadID"] = int.Parse("0" + sqlReader1["SanadID"].ToString());
                    row["GSanadID"] = new Guid(sqlReader1["GSanadID"].ToString());
                    row["GOperID"] = new Guid(sqlReader1["GOperID"].ToString());
                    row["OperKind"] = byte.Parse(sqlReader1["OperKind"].ToString());
                    row["GSanadradID"] = new Guid(sqlReader1["GSanadradID"].ToString());
                    row["EdghamSanadNo"] = sqlReader1["EdghamSanadNo"].ToString();
                    row["Description"] = sqlReader1["Description"].ToString();
                    row["Debit"] = Convert.ToDecimal(sqlReader1["Debit"].ToString());
                    row["Credit"] = Convert.ToDecimal(sqlReader1["Credit"].ToString());
                    row["CurrencyTypeName"] = sqlReader1["CurrencyTypeName"].ToString();
                    row["OperName"] = sqlReader1["OperName"].ToString();
                    row["OperNo"] = sqlReader1["OperNo"].ToString();
                    row["CreatedByName"] = sqlReader1["CreatedByName"].ToString();
                    row["DebitCurrency"] = Convert.ToDecimal("0" + sqlReader1["DebitCurrencyPrice"].ToString());
                    row["CreditCurrency"] = Convert.ToDecimal("0" + sqlReader1["CreditCurrencyPrice"].ToString());
                    row["CurrencyRate"] = Convert.ToDecimal("0" + sqlReader1["CurrencyRate"].ToString());
                    row["AccCode"] = sqlReader1["AccCode"].ToString();
                    row["AccName"] = sqlReader1["AccName"].ToString();
                    row["SubDetailCode"] = sqlReader1["SubDetailCode"].ToString();
                    row["SubDetailName"] = sqlReader1["SubDetailName"].ToString();
                    row["SubDetailCode5"] = sqlReader1["SubDetailCode5"].ToString();
                    row["SubDetailName5"] = sqlReader1["SubDetailName5"].ToString();
                    row["SubDetailCode6"] = sqlReader1["SubDetailCode6"].ToString();
                    row["SubDetailName6"] = sqlReader1["SubDetailName6"].ToString();
                    // Both balances are written after this line's amounts.
                    row["RemainOfCurrency"] = prevSumdebitCurrency;
                    row["Remain"] = prevSumdebit;
                    row["Tash"] = prevSumdebit>0?"بد":"بس";
                    row["TashCurrency"] = prevSumdebitCurrency>0?"بد":"بس";
                    if(prevSumdebit == 0) row["Tash"] = "--";
                    if(prevSumdebitCurrency == 0) row["TashCurrency"] = "--";
                    DsTemp.Tables[0].Rows.Add(row);
                    DsTemp.Tables[0].AcceptChanges();
                }
                // Last reader of the branch; the method then returns the filled table.
                sqlReader1.Close();
                DpaConnectionManager.CloseConnection(cmd1.Connection, sqlTran);
            }
#endregion
            // The return contains the optional carried-forward rows first, then the ordered lines,
            // each holding its cumulative Remain and RemainOfCurrency. If no region matched, it is
            // empty but has the full schema.
            return DsTemp.Tables[0];
        }
    }
}
