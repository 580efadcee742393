/*
 * Static data-access methods for TankhahCost rows in SQL Server. Each method gets a command from
 * DpaConnectionManager.ConfigureCommand, passing the caller's optional connection, transaction and
 * database name. It then runs one stored procedure or SQL text and passes the command's connection
 * and the transaction to CloseConnection before returning. Single-sheet and list reads come from
 * View_TankhahCost and are mapped by ConvertDataRowToObject, so any query feeding that mapper must
 * return every column it reads. MaxTankhahCostNo and GetTankhahCostAtfNo compute the next
 * six-digit sheet and Atf numbers, which callers can put on a model before Insert. The report
 * methods return DataSets joined with detail lines, and InsertInOtherDB copies one sheet to
 * another database over its own connection.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using JalnovoAccModel;
using UserAccessModel;

namespace CaldaNia
{
    /// <summary>
    /// Holds no state; every member is static, so the methods can be called in any order and share
    /// only what the caller passes in (connection, transaction, database name).
    /// </summary>
    public sealed class TankhahCostDAL
    {
        /// <summary>
        /// Builds one TankhahCostModel from the reader's current row; the caller must have called
        /// Read() and got true. A missing column name throws rather than being skipped, so the
        /// query must expose every column read here.
        /// </summary>
        private static TankhahCostModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var TankhahCost = new TankhahCostModel();

            // Numeric, Guid and bool columns are converted through their string form and guarded
            // against DBNull, so a NULL leaves the model's default value in place.
            if (iDataReader["TankhahCostID"] != DBNull.Value) TankhahCost.TankhahCostID = int.Parse(iDataReader["TankhahCostID"].ToString());
            if (iDataReader["GTankhahCostID"] != DBNull.Value) TankhahCost.GTankhahCostID = new Guid(iDataReader["GTankhahCostID"].ToString());
            if (iDataReader["GTankhahID"] != DBNull.Value) TankhahCost.GTankhahID = new Guid(iDataReader["GTankhahID"].ToString());
            // A SQL bit reads back as a bool whose ToString() is "True" or "False", which
            // bool.Parse accepts.
            if (iDataReader["IsLegal"] != DBNull.Value) TankhahCost.IsLegal = bool.Parse(iDataReader["IsLegal"].ToString());
            if (iDataReader["IsDetail"] != DBNull.Value)
                TankhahCost.IsDetail = bool.Parse(iDataReader["IsDetail"].ToString());

            // Text columns have no DBNull guard because DBNull.ToString() returns an empty string,
            // so a NULL description or date arrives as "" rather than null.
            TankhahCost.TankhahDesc = iDataReader["TankhahDesc"].ToString();

            TankhahCost.FromDate = iDataReader["FromDate"].ToString();

            TankhahCost.ToDate = iDataReader["ToDate"].ToString();

            TankhahCost.CreateDate = iDataReader["CreateDate"].ToString();

            if (iDataReader["Atf"] != DBNull.Value) TankhahCost.Atf = int.Parse(iDataReader["Atf"].ToString());

            if (iDataReader["CreatedBy"] != DBNull.Value) TankhahCost.CreatedBy = new Guid(iDataReader["CreatedBy"].ToString());

            TankhahCost.CreatedByName = iDataReader["CreatedByName"].ToString();

            TankhahCost.CreatedDate = iDataReader["CreatedDate"].ToString();

            if (iDataReader["LastUpdatedBy"] != DBNull.Value) TankhahCost.LastUpdatedBy = new Guid(iDataReader["LastUpdatedBy"].ToString());

            TankhahCost.LastUpdatedByName = iDataReader["LastUpdatedByName"].ToString();

            TankhahCost.LastUpdatedDate = iDataReader["LastUpdatedDate"].ToString();

            if (iDataReader["OkBy"] != DBNull.Value) TankhahCost.OkBy = new Guid(iDataReader["OkBy"].ToString());

            TankhahCost.OkName = iDataReader["OkByName"].ToString();

            TankhahCost.OkDate = iDataReader["OkDate"].ToString();

            // FinancialYear is parsed without a DBNull check, so the view must never return NULL
            // here: int.Parse("") throws FormatException.
            TankhahCost.FinancialYear = int.Parse(iDataReader["FinancialYear"].ToString());

            TankhahCost.TankhahName = iDataReader["TankhahName"].ToString();

            // These lines write into the nested Tankhah object, so TankhahCostModel must create
            // that object itself; otherwise this line throws NullReferenceException.
            if (iDataReader["TankhahCostID"] != DBNull.Value) TankhahCost.Tankhah.GTankhahID = new Guid(iDataReader["GTankhahID"].ToString());
            if (iDataReader["GAccID"] != DBNull.Value) TankhahCost.Tankhah.GAccID = new Guid(iDataReader["GAccID"].ToString());

            if (iDataReader["GTafzilID"] != DBNull.Value) TankhahCost.Tankhah.GTafzilID = new Guid(iDataReader["GTafzilID"].ToString());
            if (iDataReader["GTafzilID5"] != DBNull.Value) TankhahCost.Tankhah.GTafzilID5 = new Guid(iDataReader["GTafzilID5"].ToString());
            if (iDataReader["GTafzilID6"] != DBNull.Value) TankhahCost.Tankhah.GTafzilID6 = new Guid(iDataReader["GTafzilID6"].ToString());
            TankhahCost.Tankhah.TankhahName = iDataReader["TankhahName"].ToString();
            TankhahCost.OkDate = iDataReader["OkDate"].ToString();

            TankhahCost.TankhahCostNo = iDataReader["TankhahCostNo"].ToString();

            TankhahCost.SanadNo = iDataReader["SanadNo"].ToString();

            if (iDataReader["GSanadId"] != DBNull.Value) TankhahCost.GSanadId = new Guid(iDataReader["GSanadId"].ToString());

            return TankhahCost;
        }

        /// <summary>
        /// Inserts a sheet through usp_TankhahCostInsert and returns the new GTankhahCostID. The
        /// key is not taken from the model; it is generated on the database side and read back.
        /// </summary>
        public static Guid Insert(TankhahCostModel TankhahCost, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "usp_TankhahCostInsert";

            sqlcom.CommandType = CommandType.StoredProcedure;
            sqlcom.Parameters.AddWithValue("@GTankhahID", TankhahCost.GTankhahID);
            sqlcom.Parameters.AddWithValue("@IsLegal", TankhahCost.IsLegal);
            sqlcom.Parameters.AddWithValue("@IsDetail", TankhahCost.IsDetail);
            sqlcom.Parameters.AddWithValue("@TankhahDesc", TankhahCost.TankhahDesc);
            sqlcom.Parameters.AddWithValue("@FromDate", TankhahCost.FromDate);
            sqlcom.Parameters.AddWithValue("@ToDate", TankhahCost.ToDate);
            sqlcom.Parameters.AddWithValue("@CreateDate", TankhahCost.CreateDate);
            sqlcom.Parameters.AddWithValue("@Atf", TankhahCost.Atf);
            sqlcom.Parameters.AddWithValue("@CreatedBy", TankhahCost.CreatedBy);
            sqlcom.Parameters.AddWithValue("@CreatedDate", TankhahCost.CreatedDate);
            sqlcom.Parameters.AddWithValue("@LastUpdatedBy", TankhahCost.LastUpdatedBy);
            sqlcom.Parameters.AddWithValue("@LastUpdatedDate", TankhahCost.LastUpdatedDate);
            sqlcom.Parameters.AddWithValue("@OkBy", TankhahCost.OkBy);
            sqlcom.Parameters.AddWithValue("@OkDate", TankhahCost.OkDate);
            sqlcom.Parameters.AddWithValue("@FinancialYear", TankhahCost.FinancialYear);
            sqlcom.Parameters.AddWithValue("@TankhahCostNo", TankhahCost.TankhahCostNo);
            sqlcom.Parameters.AddWithValue("@GSanadId", TankhahCost.GSanadId);
            sqlcom.Parameters.AddWithValue("@gCompanyID", TankhahCost.GCompanyID);
            
            // ExecuteScalar returns the first column of the first row, so the procedure must
            // select the new key. If it returns no row, ToString() on null throws before the
            // connection is closed, and the exception reaches the caller.
            var GTankhahCostID = new Guid(sqlcom.ExecuteScalar().ToString());
            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return GTankhahCostID;
        }

        /// <summary>
        /// Loads one sheet by its Guid key from View_TankhahCost.
        /// </summary>
        public static TankhahCostModel Select(Guid GtankhahCostID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "SELECT * FROM View_TankhahCost WHERE GTankhahCostID = @GTankhahCostID";

            sqlcom.Parameters.AddWithValue("@GTankhahCostID", GtankhahCostID);
            var iDataReader = sqlcom.ExecuteReader();
            // Returns null when no row matches, so callers must check for null before using the
            // result.
            TankhahCostModel TankhahCost = null;

            if (iDataReader.Read())  //only executed if record is found.
                TankhahCost = ConvertDataRowToObject(iDataReader);

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return TankhahCost;
        }

        /// <summary>
        /// Finds the sheet that owns a detail line linked to the given receipt-stock id.
        /// </summary>
        public static TankhahCostModel SelectByGReceiptStockID(Guid GReceiptStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // If several sheets have detail lines with this receipt id, the IN can match more than
            // one row. Only the first row read is mapped, and without ORDER BY which row comes
            // first is not fixed.
            sqlcom.CommandText = "SELECT * FROM View_TankhahCost WHERE GTankhahCostID IN (SELECT GTankhahCostID FROM TankhahCostDetail WHERE GReceiptStockID = @GReceiptStockID)";

            sqlcom.Parameters.AddWithValue("@GReceiptStockID", GReceiptStockID);
            var iDataReader = sqlcom.ExecuteReader();
            // Unlike Select, a miss returns an empty new model rather than null, so callers must
            // test a field such as GTankhahCostID against Guid.Empty to detect "not found".
            var TankhahCost = new TankhahCostModel();

            if (iDataReader.Read())  //only executed if record is found.
                TankhahCost = ConvertDataRowToObject(iDataReader);

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return TankhahCost;
        }

        /// <summary>
        /// Lists the sheets of one financial year that were created by a child user of GuCode or
        /// have no creator, newest sheet number first.
        /// </summary>
        public static List<TankhahCostModel> SelectAll(int FinancialYear, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = @"SELECT * FROM View_TankhahCost WHERE FinancialYear = @FinancialYear 
AND (CreatedBy IN (SELECT GuCode FROM TUA_ChildUser WHERE ParentGuCode = @ParentGuCode) OR CreatedBy IS NULL)
ORDER BY TankhahCostNo DESC";

            // Under JalnovoDpa the query is swapped for a stricter one. It still applies the year
            // and child-user filters, and it also drops any sheet that has a detail line whose
            // sub-detail in any of the three levels falls outside the set returned by
            // SubDetailGroup for this user.
            if (DPA.CommonLibrary.AHelper.SystemType == DPA.CommonLibrary.Aplus.JalnovoDpa)
                sqlcom.CommandText = @"SELECT GSubDetailId INTO #TmpSubDetail FROM dbo.SubDetailGroup(@ParentGuCode)
INSERT INTO #TmpSubDetail (GSubDetailId) VALUES ('00000000-0000-0000-0000-000000000000')

SELECT * FROM View_TankhahCost 
WHERE FinancialYear = @FinancialYear AND (CreatedBy IN (SELECT GuCode FROM TUA_ChildUser WHERE ParentGuCode = @ParentGuCode) OR CreatedBy IS NULL)
        AND GTankhahCostID NOT IN (SELECT DISTINCT GTankhahCostID FROM TankhahCostDetail 
						   WHERE (GSubDetailID IS NOT NULL AND GSubDetailID NOT IN (SELECT GSubDetailID FROM #TmpSubDetail))
  						 OR (GSubDetailID5 IS NOT NULL AND GSubDetailID5 NOT IN (SELECT GSubDetailID FROM #TmpSubDetail))
  						 OR (GSubDetailID6 IS NOT NULL AND GSubDetailID6 NOT IN (SELECT GSubDetailID FROM #TmpSubDetail)))
ORDER BY TankhahCostNo DESC";

            // Both query texts share these two parameters; @ParentGuCode appears more than once in
            // the SQL but is bound once, because SqlClient substitutes a named parameter
            // everywhere it occurs.
            sqlcom.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlcom.Parameters.AddWithValue("@ParentGuCode", GuCode);
            var iDataReader = sqlcom.ExecuteReader();
            var TankhahCostList = new List<TankhahCostModel>();

            // Each row read becomes one model; with no matching rows the method returns an empty
            // list, never null.
            while (iDataReader.Read())  //only executed if record is found.
                TankhahCostList.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return TankhahCostList;
        }

        /// <summary>
        /// Rewrites every listed field of an existing sheet via usp_TankhahCostUpdate, keyed by
        /// GTankhahCostID. Callers should pass a fully populated model, since fields left at
        /// defaults are sent as those defaults.
        /// </summary>
        public static void Update(TankhahCostModel TankhahCost, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "usp_TankhahCostUpdate";

            sqlcom.CommandType = CommandType.StoredProcedure;
            sqlcom.Parameters.AddWithValue("@GTankhahCostID", TankhahCost.GTankhahCostID);
            sqlcom.Parameters.AddWithValue("@GTankhahID", TankhahCost.GTankhahID);
            sqlcom.Parameters.AddWithValue("@IsLegal", TankhahCost.IsLegal);
            sqlcom.Parameters.AddWithValue("@IsDetail", TankhahCost.IsDetail);
            sqlcom.Parameters.AddWithValue("@TankhahDesc", TankhahCost.TankhahDesc);
            sqlcom.Parameters.AddWithValue("@FromDate", TankhahCost.FromDate);
            sqlcom.Parameters.AddWithValue("@ToDate", TankhahCost.ToDate);
            sqlcom.Parameters.AddWithValue("@CreateDate", TankhahCost.CreateDate);
            sqlcom.Parameters.AddWithValue("@Atf", TankhahCost.Atf);
            sqlcom.Parameters.AddWithValue("@CreatedBy", TankhahCost.CreatedBy);
            sqlcom.Parameters.AddWithValue("@CreatedDate", TankhahCost.CreatedDate);
            sqlcom.Parameters.AddWithValue("@LastUpdatedBy", TankhahCost.LastUpdatedBy);
            sqlcom.Parameters.AddWithValue("@LastUpdatedDate", TankhahCost.LastUpdatedDate);
            sqlcom.Parameters.AddWithValue("@OkBy", TankhahCost.OkBy);
            sqlcom.Parameters.AddWithValue("@OkDate", TankhahCost.OkDate);
            sqlcom.Parameters.AddWithValue("@FinancialYear", TankhahCost.FinancialYear);
            sqlcom.Parameters.AddWithValue("@TankhahCostNo", TankhahCost.TankhahCostNo);
            sqlcom.Parameters.AddWithValue("@GSanadId", TankhahCost.GSanadId);
            sqlcom.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
        }

        /// <summary>
        /// Runs usp_TankhahCostDelete for one sheet key.
        /// </summary>
        public static void Delete(Guid GtankhahCostID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "usp_TankhahCostDelete";

            sqlcom.CommandType = CommandType.StoredProcedure;
            sqlcom.Parameters.AddWithValue("@GTankhahCostID", GtankhahCostID);
            sqlcom.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
        }

        /// <summary>
        /// Runs usp_TankhahCostDeleteByTankhahCostID with the same key parameter as Delete; which
        /// rows each procedure removes is decided in the database.
        /// </summary>
        public static void DeleteByTankhahCostID(Guid GtankhahCostID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "usp_TankhahCostDeleteByTankhahCostID";

            sqlcom.CommandType = CommandType.StoredProcedure;
            sqlcom.Parameters.AddWithValue("@GTankhahCostID", GtankhahCostID);
            sqlcom.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
        }

        /// <summary>
        /// Returns only the sheet number for a key, reading the TankhahCost table directly rather
        /// than the view. It returns "" when the key is not found.
        /// </summary>
        public static string SelectByID(Guid GtankhahCostID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "SELECT tankhahcostno from TankhahCost WHERE GtankhahcostID = @GTankhahCostID";

            sqlcom.Parameters.AddWithValue("@GTankhahCostID", GtankhahCostID);
            var iDataReader = sqlcom.ExecuteReader();
            var TankhahCostNo = "";
            if (iDataReader.Read())  //only executed if record is found.
                TankhahCostNo = iDataReader["TankhahCostNo"].ToString();

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return TankhahCostNo;
        }

        /// <summary>
        /// Computes the next sheet number as the numeric maximum plus one, left-padded to six
        /// digits. This is only a suggestion: nothing reserves the number, so two callers reading
        /// before either inserts get the same value.
        /// </summary>
        public static string MaxTankhahCostNo(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Casting to BIGINT makes "000099" and "99" compare as the number 99. Example: max 41
            // gives 42, so "000042"; an empty table gives ISNULL(NULL,0)+1 = 1, so "000001". Any
            // stored value that is not numeric makes the CAST fail.
            sqlcom.CommandText = "SELECT ISNULL(MAX(CAST(TankhahCostNo AS BIGINT)),0) + 1 AS TankhahCostNo FROM TankhahCost";

            var iDataReader = sqlcom.ExecuteReader();
            var TankhahCostNo = "";
            if (iDataReader.Read())  //only executed if record is found.
                TankhahCostNo = iDataReader["TankhahCostNo"].ToString().PadLeft(6, '0');

            iDataReader.Dispose();
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return TankhahCostNo;
        }

        /// <summary>
        /// Same next-number rule as MaxTankhahCostNo but over the Atf column, and any error is
        /// absorbed.
        /// </summary>
        public static string GetTankhahCostAtfNo(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // This default is what the caller gets when the query fails or returns nothing.
            var AtfNo = "000001";
            var sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "SELECT ISNULL(MAX(CAST(Atf AS BIGINT)), 0) + 1 AS AtfNo FROM TankhahCost";

            // The empty catch swallows every exception from the query. For example, a non-numeric
            // Atf value makes the CAST throw, and the method then quietly returns "000001", while
            // CloseConnection below still runs.
            try
            {
                using (var iDataReader = sqlcom.ExecuteReader())
                {
                    if (iDataReader.Read()) AtfNo = iDataReader["AtfNo"].ToString().PadLeft(6, '0');
                }
            }
            catch
            {
            }

            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return AtfNo;
        }

        /// <summary>
        /// Links a sheet to an accounting document by setting only GSanadId; an unknown
        /// GTankhahCostID updates zero rows and raises no error.
        /// </summary>
        public static void UpdateSanadID(Guid GtankhahCostID, Guid GSanadId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "UPDATE TankhahCost SET GSanadId = @GSanadId WHERE GTankhahCostID = @GTankhahCostID";
            sqlcom.Parameters.AddWithValue("@GTankhahCostID", GtankhahCostID);
            sqlcom.Parameters.AddWithValue("@GSanadId", GSanadId);
            sqlcom.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
        }

        /// <summary>
        /// Returns report rows (one per detail line) for a single GTankhahID, filtered either by
        /// creation date range or by sheet number range.
        /// </summary>
        public static DataSet SelectReport_WEB(Guid GTankhahID, string FromDate, string ToDate, string FromTankhahNo,
            string ToTankhahNo, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The condition text is chosen before the SQL is built, and the matching parameter
            // pair is bound further down. Both must follow the same FromDate == "" test, or the
            // query names a parameter that was never supplied.
            var MyCond = "dbo.TankhahCost.CreateDate BETWEEN @FromDate AND @ToDate";
            // An empty FromDate switches to the number range; both ends are cast to bigint so
            // "000010" falls BETWEEN 9 and 12 numerically. BETWEEN includes both ends.
            if (FromDate == "") MyCond = "CAST(dbo.TankhahCost.TankhahCostNo AS bigint) BETWEEN CAST(@FromNo AS bigint) AND CAST(@ToNo AS bigint)";
            // Detail code 1 gets the first fixed label and every other code the second. LEFT joins
            // keep detail lines whose account or sub-detail ids have no match, with NULL names.
            var SQL = @"SELECT  dbo.TankhahCost.TankhahCostNo , dbo.TankhahCost.CreateDate , dbo.TankhahCost.FromDate , dbo.TankhahCost.ToDate , 
    dbo.TankhahCost.Atf , CASE dbo.TankhahCostDetail.TankhahCostTypeCode WHEN 1 THEN N'هزینه متفرقه' ELSE N'رسید انبار' END AS TankhahCostTypeName, 
    dbo.tblCoding.AccCode , dbo.tblCoding.AccName , dbo.tblSubDetailGroup.SubDetailCode , 
    dbo.tblSubDetailGroup.SubDetailName , Sdtl_1.SubDetailCode , Sdtl_1.SubDetailName , 
    Sdtl_2.SubDetailCode, Sdtl_2.SubDetailName , dbo.TankhahCostDetail.Price, 
    dbo.TankhahCostDetail.Description , dbo.TankhahCostDetail.FactorNo
FROM    dbo.TankhahCostDetail INNER JOIN
    dbo.TankhahCost ON dbo.TankhahCostDetail.GTankhahCostID = dbo.TankhahCost.GTankhahCostID LEFT OUTER JOIN
    dbo.tblSubDetailGroup ON dbo.TankhahCostDetail.GSubDetailID = dbo.tblSubDetailGroup.GSubDetailID LEFT OUTER JOIN
    dbo.tblCoding ON dbo.TankhahCostDetail.GAccID = dbo.tblCoding.GAccID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS Sdtl_1 ON dbo.TankhahCostDetail.GSubDetailID5 = Sdtl_1.GSubDetailID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS Sdtl_2 ON dbo.TankhahCostDetail.GSubDetailID6 = Sdtl_2.GSubDetailID
WHERE dbo.TankhahCost.GTankhahID = @GTankhahID AND " +
                       MyCond;

            var sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = SQL;

            sqlcom.Parameters.AddWithValue("@GTankhahID", GTankhahID);
            if (FromDate != "")
            {
                sqlcom.Parameters.AddWithValue("@FromDate", FromDate);
                sqlcom.Parameters.AddWithValue("@ToDate", ToDate);
            }
            else
            {
                sqlcom.Parameters.AddWithValue("@FromNo", FromTankhahNo);
                sqlcom.Parameters.AddWithValue("@ToNo", ToTankhahNo);
            }

            // ExecuteDataset fills a DataSet from the configured command; only the connection
            // closing is handled here.
            var ds = DpaConnectionManager.ExecuteDataset(sqlcom);
            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return ds;
        }
        

            /// <summary>
            /// Multi-sheet report over a comma-separated list of GTankhahID values, one financial
            /// year, and either a date range or a sheet-number range. Result columns get the
            /// aliases written in the SQL.
            /// </summary>
            public static DataSet SelectReport(string GTankhahIDs, string FromDate, string ToDate,
            string FromTankhahNo, string ToTankhahNo, int FinancialYear, Guid GuCode,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The two lists grow in step, so index i in TankhahIDParams always names the parameter
            // carrying TankhahIDValues[i].
            var TankhahIDValues = new List<Guid>();
            var TankhahIDParams = new List<string>();
            if (!string.IsNullOrEmpty(GTankhahIDs))
                foreach (var IDText in GTankhahIDs.Split(','))
                {
                    Guid TankhahID;
                    // Each piece is trimmed of spaces, then single quotes, then spaces again, so "
                    // 'x' " parses as x. Pieces that are not Guids are skipped without error, and
                    // no list text reaches the SQL itself.
                    if (!Guid.TryParse(IDText.Trim().Trim('\'').Trim(), out TankhahID)) continue;
                    // Parameter names use the count of ids accepted so far, so "a,bad,b" yields
                    // @GTankhahID0 for a and @GTankhahID1 for b with no gap.
                    TankhahIDParams.Add("@GTankhahID" + TankhahIDValues.Count);
                    TankhahIDValues.Add(TankhahID);
                }
            // With no valid ids the filter becomes IN (NULL), which no row satisfies, so the
            // report comes back empty rather than unfiltered.
            var TankhahIDList = TankhahIDParams.Count == 0 ? "NULL" : string.Join(", ", TankhahIDParams);

            // An empty FromDate switches the filter from the date range to the sheet number range,
            // and only the pair of parameters for the chosen filter is bound. Both ranges are
            // inclusive BETWEEN comparisons; sheet numbers are compared as numbers.
            var MyCond = "Tc.CreateDate BETWEEN @FromDate AND @ToDate";
            if (FromDate == "") MyCond = "CAST(Tc.TankhahCostNo AS bigint) BETWEEN CAST(@FromNo AS bigint) AND CAST(@ToNo AS bigint)";
            // AHelper.SdtlCond is prepended to the same batch. The joins read the #Sdtl temp
            // table, so that prefix must provide it for the query to run.
            var SQL = DPA.CommonLibrary.AHelper.SdtlCond + @"SELECT  Tc.TankhahCostNo AS شماره, Tc.CreateDate AS تاریخ, Tc.FromDate AS [از تاریخ], Tc.ToDate AS [تا تاریخ], Tc.Atf AS عطف, TankhahName AS [تنخواه دار], 
	CASE Tcd.TankhahCostTypeCode WHEN 1 THEN N'هزینه متفرقه' WHEN 2 THEN N'رسید انبار' WHEN 3 THEN N'پرداخت' ELSE N'نامشخص' END AS [نوع هزینه], Cd.AccCode AS [کد حساب], 
	Cd.AccName AS [عنوان حساب], Sdtl.SubDetailCode AS [کد تفصیل], Sdtl.SubDetailName AS [عنوان تفصیل], Sdtl_1.SubDetailCode AS [کد سطح 5], 
	Sdtl_1.SubDetailName AS [عنوان سطح 5], Sdtl_2.SubDetailCode AS [کد سطح 6], Sdtl_2.SubDetailName AS [عنوان سطح 6], Tcd.Price AS مبلغ, Tcd.Description AS شرح, 
	Tcd.FactorNo AS [شماره فاکتور], Tcd.OperDate AS [تاریخ دستی], Tcd.TarafHesabName AS [طرف حساب], Tcd.ManbaKharj AS [منبع خرجکرد], Tcd.ModirDesc AS [توضیحات مدیریت]
FROM  dbo.TankhahCostDetail AS Tcd INNER JOIN
    dbo.TankhahCost AS Tc ON Tcd.GTankhahCostID = Tc.GTankhahCostID INNER JOIN
    dbo.Tankhah ON dbo.Tankhah.GTankhahID = Tc.GTankhahID LEFT OUTER JOIN
    dbo.tblCoding AS Cd ON Tcd.GAccID = Cd.GAccID LEFT OUTER JOIN
    #Sdtl AS Sdtl ON Tcd.GSubDetailID = Sdtl.GSubDetailID LEFT OUTER JOIN
    #Sdtl AS Sdtl_1 ON Tcd.GSubDetailID5 = Sdtl_1.GSubDetailID LEFT OUTER JOIN
    #Sdtl AS Sdtl_2 ON Tcd.GSubDetailID6 = Sdtl_2.GSubDetailID
WHERE FinancialYear = @FinancialYear AND Tc.GTankhahID IN (" + TankhahIDList +
                       @")
    AND " + MyCond;

            var sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = SQL;

            // @GuCode is bound although the text after the prefix does not use it; removing it
            // would affect only SQL in the SdtlCond prefix.
            sqlcom.Parameters.AddWithValue("@GuCode", GuCode);
            sqlcom.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            for (var i = 0; i < TankhahIDValues.Count; i++)
                sqlcom.Parameters.AddWithValue(TankhahIDParams[i], TankhahIDValues[i]);
            // Binds the same pair of parameters that the FromDate test above put into MyCond.
            if (FromDate != "")
            {
                sqlcom.Parameters.AddWithValue("@FromDate", FromDate);
                sqlcom.Parameters.AddWithValue("@ToDate", ToDate);
            }
            else
            {
                sqlcom.Parameters.AddWithValue("@FromNo", FromTankhahNo);
                sqlcom.Parameters.AddWithValue("@ToNo", ToTankhahNo);
            }

            var ds = DpaConnectionManager.ExecuteDataset(sqlcom);
            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return ds;
        }

        /// <summary>
        /// Copies one sheet into the database named by DestinationSqlConnectionString, bypassing
        /// DpaConnectionManager and any caller transaction.
        /// </summary>
        public static void InsertInOtherDB(TankhahCostModel TankhahCost, string DestinationSqlConnectionString)
        {
            // The IF NOT EXISTS guard makes the copy insert-only. When a row with that
            // GTankhahCostID is already in the destination, nothing is written, so repeated calls
            // with the same sheet leave the first copy as it was.
            var sqlCommand = @"IF NOT EXISTS (SELECT TOP 1 1 FROM TankhahCost WHERE GTankhahCostID = @GTankhahCostID)
BEGIN
    INSERT INTO [TankhahCost] ([GTankhahCostID], [GTankhahID], [TankhahDesc], [FromDate], [ToDate], [CreateDate], [Atf], [CreatedBy], [CreatedDate],
	    [LastUpdatedBy], [LastUpdatedDate], [OkBy], [OkDate], [FinancialYear], [TankhahCostNo], [GSanadId], [GCompanyID], [IsLegal], [IsDetail]) VALUES (
	    @GTankhahCostID, @GTankhahID, @TankhahDesc, @FromDate, @ToDate, @CreateDate, @Atf, @CreatedBy, @CreatedDate, @LastUpdatedBy, 
	    @LastUpdatedDate, @OkBy, @OkDate, @FinancialYear, @TankhahCostNo, @GSanadId, @GCompanyID, @IsLegal, @IsDetail)
END
--ELSE
--BEGIN
--    UPDATE [TankhahCost] SET
--	    [GTankhahID] = @GTankhahID, [TankhahDesc] = @TankhahDesc, [FromDate] = @FromDate, [ToDate] = @ToDate, [CreateDate] = @CreateDate, [Atf] = @Atf,
--	    [CreatedBy] = @CreatedBy, [CreatedDate] = @CreatedDate, [LastUpdatedBy] = @LastUpdatedBy, [LastUpdatedDate] = @LastUpdatedDate, [OkBy] = @OkBy,
--	    [OkDate] = @OkDate, [FinancialYear] = @FinancialYear, [TankhahCostNo] = @TankhahCostNo, [GSanadId] = @GSanadId, GCompanyID = @GCompanyID, [IsLegal] = @IsLegal
--    WHERE [GTankhahCostID] = @GTankhahCostID
--END";

            // The connection is opened here and closed after the insert. If ExecuteNonQuery
            // throws, the exception propagates before Close runs.
            var destinationConnection = new SqlConnection(DestinationSqlConnectionString);
            var destinationCommand = destinationConnection.CreateCommand();
            destinationCommand.CommandText = sqlCommand;
            destinationConnection.Open();
            // Parameters are bound by name, so their order here need not match the column order in
            // the INSERT.
            destinationCommand.Parameters.AddWithValue("@GTankhahCostID", TankhahCost.GTankhahCostID);
            destinationCommand.Parameters.AddWithValue("@GTankhahID", TankhahCost.GTankhahID);
            destinationCommand.Parameters.AddWithValue("@TankhahDesc", TankhahCost.TankhahDesc);
            destinationCommand.Parameters.AddWithValue("@IsLegal", TankhahCost.IsLegal);
            destinationCommand.Parameters.AddWithValue("@IsDetail", TankhahCost.IsDetail);
            destinationCommand.Parameters.AddWithValue("@FromDate", TankhahCost.FromDate);
            destinationCommand.Parameters.AddWithValue("@ToDate", TankhahCost.ToDate);
            destinationCommand.Parameters.AddWithValue("@CreateDate", TankhahCost.CreateDate);
            destinationCommand.Parameters.AddWithValue("@Atf", TankhahCost.Atf);
            destinationCommand.Parameters.AddWithValue("@CreatedBy", TankhahCost.CreatedBy);
            destinationCommand.Parameters.AddWithValue("@CreatedDate", TankhahCost.CreatedDate);
            destinationCommand.Parameters.AddWithValue("@LastUpdatedBy", TankhahCost.LastUpdatedBy);
            destinationCommand.Parameters.AddWithValue("@LastUpdatedDate", TankhahCost.LastUpdatedDate);
            destinationCommand.Parameters.AddWithValue("@OkBy", TankhahCost.OkBy);
            destinationCommand.Parameters.AddWithValue("@OkDate", TankhahCost.OkDate);
            destinationCommand.Parameters.AddWithValue("@FinancialYear", TankhahCost.FinancialYear);
            destinationCommand.Parameters.AddWithValue("@TankhahCostNo", TankhahCost.TankhahCostNo);
            destinationCommand.Parameters.AddWithValue("@GSanadId", TankhahCost.GSanadId);
            destinationCommand.Parameters.AddWithValue("@gCompanyID", TankhahCost.GCompanyID);
                destinationCommand.ExecuteNonQuery();
            destinationConnection.Close();
        }
    }
}
