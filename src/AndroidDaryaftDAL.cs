/*
 * Reads and updates master records in AndroidDaryaftMaster, each with cash, FishPrice and discount
 * amounts, along with their cheque rows in AndroidDaryaftChequeDetail. Each public method gets a
 * command from DpaConnectionManager.ConfigureCommand using the caller's optional connection,
 * transaction and database name, and runs one SQL statement. It then passes the connection and
 * transaction to DpaConnectionManager.CloseConnection before returning. The list readers map each
 * row through the two private converters, and SelectAllByUser adds its extra joined columns after
 * the shared mapping. SelectByUser returns a DataSet of totals instead of models, and the two
 * update methods write model fields back by their key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using JalnovoAccModel;
using DPA.CommonLibrary;

namespace CaldaNia
{
    /// <summary>
    /// Every member is static and the class holds no fields, so calls share nothing but the
    /// connection and transaction the caller passes in.
    /// </summary>
    public sealed class AndroidDaryaftDAL
    {
        /// <summary>
        /// Maps the current reader row to a model, so any query using it must return every column
        /// read here, including GSubDetailID, or the reader throws on the missing name. Numeric and
        /// Guid columns are skipped when NULL and keep the model's defaults. Text columns become
        /// empty strings, because DBNull.ToString() returns an empty string.
        /// </summary>
        static AndroidDaryaftModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            AndroidDaryaftModel item = new AndroidDaryaftModel();

            if (iDataReader["FishPrice"] != DBNull.Value) item.FishPrice = Decimal.Parse(iDataReader["FishPrice"].ToString());
            if (iDataReader["CashPrice"] != DBNull.Value) item.CashPrice = Decimal.Parse(iDataReader["CashPrice"].ToString());
            if (iDataReader["Discount"] != DBNull.Value) item.Discount = Decimal.Parse(iDataReader["Discount"].ToString());
            if (iDataReader["GCreatedBy"] != DBNull.Value) item.GCreatedBy = new Guid(iDataReader["GCreatedBy"].ToString());
            if (iDataReader["GLastUpdatedBy"] != DBNull.Value) item.GLastUpdatedBy = new Guid(iDataReader["GLastUpdatedBy"].ToString());
            if (iDataReader["GCustomerId"] != DBNull.Value) item.GCustomerId = new Guid(iDataReader["GCustomerId"].ToString());
            if (iDataReader["GDaryaftID"] != DBNull.Value) item.GDaryaftID = new Guid(iDataReader["GDaryaftID"].ToString());
            if (iDataReader["GSanadID"] != DBNull.Value) item.GSanadID = new Guid(iDataReader["GSanadID"].ToString());
            if (iDataReader["GSubDetailID"] != DBNull.Value) item.GSubDetailID = new Guid(iDataReader["GSubDetailID"].ToString());
            if (iDataReader["GSubDetailID5"] != DBNull.Value) item.GSubDetailID5 = new Guid(iDataReader["GSubDetailID5"].ToString());
            if (iDataReader["GSubDetailID6"] != DBNull.Value) item.GSubDetailID6 = new Guid(iDataReader["GSubDetailID6"].ToString());
            // GSaleFactorID is also skipped when it reads as an empty string, since new Guid("")
            // would throw a FormatException.
            if (iDataReader["GSaleFactorID"] != DBNull.Value && iDataReader["GSaleFactorID"].ToString() != "") item.GSaleFactorID = new Guid(iDataReader["GSaleFactorID"].ToString());
            // StatusCode and FinancialYear have no NULL check, and a NULL reads as an empty string
            // that Int32.Parse rejects, so every query feeding this method must return values in
            // both columns.
            item.StatusCode = Int32.Parse(iDataReader["StatusCode"].ToString());

            item.SubDetailName5 = iDataReader["SubDetailName5"].ToString();
            item.SubDetailName6 = iDataReader["SubDetailName6"].ToString();
            item.CreatedByName = iDataReader["CreatedByName"].ToString();
            item.CustName = iDataReader["CustName"].ToString();
            item.CustNo = iDataReader["CustNo"].ToString();
            item.DaryaftDate = iDataReader["DaryaftDate"].ToString();
            item.FinancialYear = Int32.Parse(iDataReader["FinancialYear"].ToString());
            item.FishNo = iDataReader["FishNo"].ToString();
            item.DaryaftDesc = iDataReader["DaryaftDesc"].ToString();
            item.LastUpdatedByName = iDataReader["LastUpdatedByName"].ToString();
            item.LastUpdatedDate = iDataReader["LastUpdatedDate"].ToString();

            return item;
        }

        /// <summary>
        /// Maps one cheque row: the text columns fall back to empty strings on NULL, while the
        /// price and the two ids keep their defaults.
        /// </summary>
        static AndroidDaryaftChequeModel ConvertChequeDataRowToObject(IDataReader iDataReader)
        {
            AndroidDaryaftChequeModel item = new AndroidDaryaftChequeModel();

            item.BranchName = iDataReader["BranchName"].ToString();
            item.CheckFor = iDataReader["CheckFor"].ToString();
            item.CheckSubject = iDataReader["CheckSubject"].ToString();
            item.ChequeDate = iDataReader["ChequeDate"].ToString();
            item.ChequeNo = iDataReader["ChequeNo"].ToString();
            item.HesabNo = iDataReader["HesabNo"].ToString();
            if (iDataReader["ChequePrice"] != DBNull.Value) item.ChequePrice = Decimal.Parse(iDataReader["ChequePrice"].ToString());
            if (iDataReader["GChequeID"] != DBNull.Value) item.GChequeID = new Guid(iDataReader["GChequeID"].ToString());
            if (iDataReader["GDaryaftID"] != DBNull.Value) item.GDaryaftID = new Guid(iDataReader["GDaryaftID"].ToString());

            return item;
        }

        /// <summary>
        /// Returns every master row of one financial year, whatever its status or creator, joined
        /// to the customer, creator, last updater and the two sub-detail lookups. The INNER JOINs
        /// drop any row whose customer or creator has no match in tblCustomer or TUA_User.
        /// </summary>
        public static List<AndroidDaryaftModel> SelectAll(Int32 FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // StatusCode is reported as 2 whenever tblDaryaft has a row with the same GDaryaftID,
            // and otherwise the stored value is returned. For example, a stored 1 with a matching
            // tblDaryaft row comes back as 2. GSanadID comes from that tblDaryaft row, so it is
            // NULL, and left unset, when there is no match.
            cmd.CommandText = @"SELECT ANDR.GDaryaftID, ANDR.GCustomerId, ANDR.DaryaftDate, ANDR.CashPrice, ANDR.FishPrice, ANDR.FishNo, ANDR.Discount, ANDR.GCreatedBy, 
        ANDR.GSubDetailID5, ANDR.GSubDetailID6, ANDR.FinancialYear, CASE WHEN tblDaryaft.GDaryaftID IS NULL THEN ANDR.StatusCode ELSE 2 END AS StatusCode, 
        dbo.tblDaryaft.GSanadID, dbo.tblCustomer.CustNo, dbo.tblCustomer.CustName, dbo.tblCustomer.Address, dbo.tblCustomer.Phone, dbo.tblCustomer.Mobile, 
        dbo.tblCustomer.GSubDetailID, dbo.TUA_User.uName AS CreatedByName, SubDetailGroup5.VizitorName AS SubDetailName5, 
        SubDetailGroup6.SubDetailName AS SubDetailName6, ANDR.DaryaftDesc, ANDR.GLastUpdatedBy, ANDR.LastUpdatedDate, TUA_User_1.uName AS LastUpdatedByName, ANDR.GSaleFactorID
FROM  dbo.AndroidDaryaftMaster AS ANDR INNER JOIN
        dbo.tblCustomer ON ANDR.GCustomerId = dbo.tblCustomer.GCustomerID INNER JOIN
        dbo.TUA_User ON ANDR.GCreatedBy = dbo.TUA_User.GuCode LEFT OUTER JOIN
        dbo.TUA_User AS TUA_User_1 ON ANDR.GLastUpdatedBy = TUA_User_1.GuCode LEFT OUTER JOIN
        dbo.View_AllVisitors AS SubDetailGroup5 ON ANDR.GSubDetailID5 = SubDetailGroup5.GSubDetailID LEFT OUTER JOIN
        dbo.tblSubDetailGroup AS SubDetailGroup6 ON ANDR.GSubDetailID6 = SubDetailGroup6.GSubDetailID LEFT OUTER JOIN
        dbo.tblDaryaft ON ANDR.GDaryaftID = dbo.tblDaryaft.GDaryaftID
WHERE ANDR.FinancialYear = @FinancialYear";

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            List<AndroidDaryaftModel> list = new List<AndroidDaryaftModel>();
            IDataReader iDataReader = cmd.ExecuteReader();
            while (iDataReader.Read())
            {
                list.Add(ConvertDataRowToObject(iDataReader));
            }
            // The reader is closed before CloseConnection, because a connection with an open
            // reader cannot run another command.
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return list;
        }

        /// <summary>
        /// Returns the cheque rows of one master record in no set order, since the query has no
        /// ORDER BY. An unknown id yields an empty list.
        /// </summary>
        public static List<AndroidDaryaftChequeModel> SelectChequeByGDaryaftID(Guid GDaryaftID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT GDaryaftID, GChequeID, ChequeNo, ChequeDate, ChequePrice, CheckFor, CheckSubject, HesabNo, BranchName
FROM   dbo.AndroidDaryaftChequeDetail
WHERE  (GDaryaftID = @GDaryaftID)";

            cmd.Parameters.AddWithValue("@GDaryaftID", GDaryaftID);

            List<AndroidDaryaftChequeModel> list = new List<AndroidDaryaftChequeModel>();
            IDataReader iDataReader = cmd.ExecuteReader();
            while (iDataReader.Read())
            {
                list.Add(ConvertChequeDataRowToObject(iDataReader));
            }
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return list;
        }

        /// <summary>
        /// Returns the master rows of one year created by users listed in TUA_ChildUser under
        /// GuCode with CanView = 1, newest DaryaftDate first. Rows already matched in tblDaryaft
        /// and rows with StatusCode 3 are left out, so the CASE in the select list always yields
        /// the stored status here.
        /// </summary>
        public static List<AndroidDaryaftModel> SelectAllByUser(int FinancialYear, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // GSubDetailID5 is taken from the visitor's sub-detail row, reached through
            // View_AllVisitors.GVisitorID. The OUTER APPLY adds each record's cheque total, and
            // since SUM over no cheques gives NULL, ISNULL turns it into 0.
            cmd.CommandText = @"SELECT  ANDR.GDaryaftID, ANDR.GCustomerId, ANDR.DaryaftDate, ANDR.CashPrice, ANDR.FishPrice, ANDR.FishNo, ANDR.Discount, ANDR.GCreatedBy, Branches.BranchName, 
    SubDetailGroup5.GSubDetailID AS GSubDetailID5, ANDR.GSubDetailID6, ANDR.FinancialYear, CASE WHEN tblDaryaft.GDaryaftID IS NULL THEN ANDR.StatusCode ELSE 2 END AS StatusCode, Branches.CloseOperationDate,
	dbo.tblDaryaft.GSanadID, Branches.GBranchId, dbo.tblCustomer.CustNo, dbo.tblCustomer.CustName, dbo.tblCustomer.Address, dbo.tblCustomer.Phone, dbo.tblCustomer.Mobile, dbo.tblCustomer.GSubDetailID, 
	ISNULL(Cheque.ChequePrice, 0) AS ChequePrice, dbo.TUA_User.uName AS CreatedByName, SubDetailGroup5.SubDetailName AS SubDetailName5, SubDetailGroup6.SubDetailName AS SubDetailName6, 
	ANDR.GSaleFactorID, ANDR.DaryaftDesc, ANDR.GLastUpdatedBy, ANDR.LastUpdatedDate, TUA_User_Update.uName AS LastUpdatedByName, View_AllVisitors.GVisitorID, View_AllVisitors.VizitorName
FROM  dbo.AndroidDaryaftMaster AS ANDR INNER JOIN
    dbo.tblCustomer ON ANDR.GCustomerId = dbo.tblCustomer.GCustomerID INNER JOIN
    dbo.TUA_User ON ANDR.GCreatedBy = dbo.TUA_User.GuCode LEFT OUTER JOIN
    dbo.TUA_User AS TUA_User_Update ON ANDR.GLastUpdatedBy = TUA_User_Update.GuCode LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS SubDetailGroup6 ON ANDR.GSubDetailID6 = SubDetailGroup6.GSubDetailID LEFT OUTER JOIN
    dbo.tblDaryaft ON ANDR.GDaryaftID = dbo.tblDaryaft.GDaryaftID LEFT OUTER JOIN
    dbo.View_AllVisitors ON ANDR.GSubDetailID5 = dbo.View_AllVisitors.GVisitorID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS SubDetailGroup5 ON dbo.View_AllVisitors.GSubDetailID = SubDetailGroup5.GSubDetailID LEFT OUTER JOIN
    dbo.Customer2Branch ON ANDR.GCustomerId = dbo.Customer2Branch.GCustomerID LEFT OUTER JOIN
    dbo.Branches ON dbo.Customer2Branch.GBranchID = dbo.Branches.GBranchId OUTER APPLY 
	(SELECT SUM(ChequePrice) AS ChequePrice FROM AndroidDaryaftChequeDetail ANDRCH WHERE ANDR.GDaryaftID = ANDRCH.GDaryaftID) AS Cheque
WHERE ANDR.FinancialYear = @FinancialYear AND
      ANDR.GCreatedBy IN (SELECT GuCode FROM dbo.TUA_ChildUser WHERE ParentGuCode = @ParentGuCode AND CanView = 1) 
      AND tblDaryaft.GDaryaftID IS NULL AND ANDR.StatusCode <> 3
ORDER BY DaryaftDate DESC";

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@ParentGuCode", GuCode);

            IDataReader iDataReader = cmd.ExecuteReader();
            List<AndroidDaryaftModel> list = new List<AndroidDaryaftModel>();
            while (iDataReader.Read())
            {
                // The shared converter fills the common columns, and then the branch, cheque total
                // and visitor columns that only this query returns are read here.
                AndroidDaryaftModel item = ConvertDataRowToObject(iDataReader);
                if (iDataReader["GBranchID"] != DBNull.Value) item.GBranchID = new Guid(iDataReader["GBranchID"].ToString());
                item.BranchName = iDataReader["BranchName"].ToString();
                item.CloseOperationDate = iDataReader["CloseOperationDate"].ToString();
                // ChequePrice needs no NULL check here, because the query wraps it in ISNULL(...,
                // 0).
                item.ChequePrice = Decimal.Parse(iDataReader["ChequePrice"].ToString());
                if (iDataReader["GVisitorID"] != DBNull.Value) item.GVisitorID = new Guid(iDataReader["GVisitorID"].ToString());
                item.VizitorName = iDataReader["VizitorName"].ToString();

                list.Add(item);
            }
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return list;
        }

        /// <summary>
        /// Builds a summary for the users in GuCodes within one financial year: one total of cash,
        /// FishPrice, discount and cheques before FromDate, followed by the cash, FishPrice, cheque
        /// and discount sums from FromDate to ToDate. Records with StatusCode 3 are excluded from
        /// every row.
        /// </summary>
        public static System.Data.DataSet SelectByUser(int FinancialYear, string GuCodes,
            string FromDate, string ToDate,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            List<string> guCodeParams = new List<string>();
            // GuCodes is a comma-separated list whose entries may be quoted SQL literals. Each
            // entry is trimmed, stripped of a leading N and of single quotes, and kept only if it
            // parses as a Guid. For example, "N'<guid1>', x, <guid2>" binds @GuCode0 and @GuCode1
            // and drops x. A parsable Guid never begins with N, so stripping leading N characters
            // cannot cut into a valid value.
            foreach (string code in (GuCodes ?? "").Split(','))
            {
                Guid guCode;
                if (Guid.TryParse(code.Trim().TrimStart('N').Trim('\'').Trim(), out guCode))
                {
                    // Names are numbered from the count of accepted entries, so they stay
                    // consecutive even when entries are skipped.
                    string paramName = "@GuCode" + guCodeParams.Count;
                    cmd.Parameters.AddWithValue(paramName, guCode);
                    guCodeParams.Add(paramName);
                }
            }
            // With no valid entry the list becomes NULL, and IN (NULL) matches no row, so all five
            // sums come back as 0 instead of the statement failing on an empty IN ().
            string guCodeList = guCodeParams.Count > 0 ? string.Join(", ", guCodeParams) : "NULL";

            // Each SELECT aggregates without GROUP BY, so it returns exactly one row even when
            // nothing matches, and the result always holds five rows in this order. The first row
            // uses DaryaftDate < @FromDate while the others use BETWEEN, which includes both ends,
            // so a record dated FromDate counts only in the period rows. Each row holds a fixed
            // label followed by its amount.
            cmd.CommandText = @"SELECT  N'دریافتی قبل از دوره' AS [شرح دریافت], ISNULL(SUM(ISNULL(CashPrice, 0)), 0) + ISNULL(SUM(ISNULL(FishPrice, 0)), 0) + ISNULL(SUM(ISNULL(Discount, 0)), 0) + ISNULL(SUM(ISNULL(ChequePrice, 0)), 0) AS [مبلغ]
FROM   dbo.AndroidDaryaftMaster OUTER APPLY
	(SELECT  ISNULL(SUM(ISNULL(ChequePrice, 0)), 0) AS ChequePrice
	 FROM   AndroidDaryaftChequeDetail 
	 WHERE AndroidDaryaftMaster.GDaryaftID = AndroidDaryaftChequeDetail.GDaryaftID AND 
			FinancialYear = @FinancialYear AND GCreatedBy IN (" + guCodeList + @") AND DaryaftDate < @FromDate) AS T1
WHERE FinancialYear = @FinancialYear AND
    StatusCode <> 3 AND 
	GCreatedBy IN (" + guCodeList + @") AND 
	DaryaftDate < @FromDate
UNION ALL
SELECT  N'دریافت نقد' AS [شرح دریافت], ISNULL(SUM(ISNULL(CashPrice, 0)), 0) AS [مبلغ]
FROM   dbo.AndroidDaryaftMaster
WHERE FinancialYear = @FinancialYear AND
    StatusCode <> 3 AND 
	GCreatedBy IN (" + guCodeList + @") AND 
	DaryaftDate BETWEEN @FromDate AND @ToDate
UNION ALL
SELECT  N'دریافت POS' AS [شرح دریافت], ISNULL(SUM(ISNULL(FishPrice, 0)), 0) AS [مبلغ]
FROM   dbo.AndroidDaryaftMaster
WHERE FinancialYear = @FinancialYear AND
    StatusCode <> 3 AND 
	GCreatedBy IN (" + guCodeList + @") AND 
	DaryaftDate BETWEEN @FromDate AND @ToDate
UNION ALL
SELECT  N'جمع چک' AS [شرح دریافت], ISNULL(SUM(ISNULL(ChequePrice, 0)), 0) AS [مبلغ]
FROM   dbo.AndroidDaryaftMaster AS ANDR INNER JOIN 
	AndroidDaryaftChequeDetail ON ANDR.GDaryaftID = AndroidDaryaftChequeDetail.GDaryaftID
WHERE FinancialYear = @FinancialYear AND
    StatusCode <> 3 AND 
	GCreatedBy IN (" + guCodeList + @") AND 
	DaryaftDate BETWEEN @FromDate AND @ToDate
UNION ALL
SELECT  N'تخفیفات دریافت' AS [شرح دریافت], ISNULL(SUM(ISNULL(Discount, 0)), 0) AS [مبلغ]
FROM   dbo.AndroidDaryaftMaster AS ANDR
WHERE FinancialYear = @FinancialYear AND
    StatusCode <> 3 AND 
	GCreatedBy IN (" + guCodeList + @") AND 
	DaryaftDate BETWEEN @FromDate AND @ToDate";

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);

            // The UNION ALL chain is a single statement, so it produces one result set.
            DataSet ds = DpaConnectionManager.ExecuteDataset(cmd);
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return ds;
        }

        /// <summary>
        /// Overwrites every editable column of one cheque row, matched by GChequeID. GDaryaftID is
        /// not changed, and an unmatched id updates nothing without raising an error, since the
        /// affected-row count is ignored.
        /// </summary>
        public static void UpdateCheque(AndroidDaryaftChequeModel item, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = @"UPDATE [AndroidDaryaftChequeDetail] SET
	 [ChequeNo] = @ChequeNo
	,[ChequeDate] = @ChequeDate
	,[ChequePrice] = @ChequePrice
	,[CheckFor] = @CheckFor
	,[CheckSubject] = @CheckSubject
	,[HesabNo] = @HesabNo
	,[BranchName] = @BranchName
WHERE [GChequeID] = @GChequeID";

            cmd.Parameters.AddWithValue("@BranchName", item.BranchName);
            cmd.Parameters.AddWithValue("@CheckFor", item.CheckFor);
            cmd.Parameters.AddWithValue("@CheckSubject", item.CheckSubject);
            cmd.Parameters.AddWithValue("@ChequeDate", item.ChequeDate);
            cmd.Parameters.AddWithValue("@ChequeNo", item.ChequeNo);
            cmd.Parameters.AddWithValue("@ChequePrice", item.ChequePrice);
            cmd.Parameters.AddWithValue("@HesabNo", item.HesabNo);
            cmd.Parameters.AddWithValue("@GChequeID", item.GChequeID);

            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Writes the editable fields of one master row back by GDaryaftID, leaving GCustomerId,
        /// FinancialYear, GCreatedBy and GSaleFactorID as stored.
        /// </summary>
        public static void Update(AndroidDaryaftModel item, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = @"UPDATE [AndroidDaryaftMaster] SET 
	 [DaryaftDate] = @DaryaftDate
	,[CashPrice] = @CashPrice
	,[Discount] = @Discount
	,[FishPrice] = @FishPrice
	,[FishNo] = @FishNo
	,[StatusCode] = @StatusCode
	,[DaryaftDesc] = @DaryaftDesc
	,[GSubDetailID5] = @GSubDetailID5
	,[GSubDetailID6] = @GSubDetailID6
    ,[GLastUpdatedBy] = @GLastUpdatedBy
    ,[LastUpdatedDate] = @LastUpdatedDate
WHERE GDaryaftID = @GDaryaftID";

            cmd.Parameters.AddWithValue("@CashPrice", item.CashPrice);
            cmd.Parameters.AddWithValue("@DaryaftDate", item.DaryaftDate);
            cmd.Parameters.AddWithValue("@Discount", item.Discount);
            cmd.Parameters.AddWithValue("@FishNo", item.FishNo);
            cmd.Parameters.AddWithValue("@FishPrice", item.FishPrice);
            cmd.Parameters.AddWithValue("@StatusCode", item.StatusCode);
            cmd.Parameters.AddWithValue("@DaryaftDesc", item.DaryaftDesc);
            cmd.Parameters.AddWithValue("@GDaryaftID", item.GDaryaftID);
            // The GSubDetailID5 column is filled from GVisitorID, the same key that
            // SelectAllByUser joins GSubDetailID5 against in View_AllVisitors.
            cmd.Parameters.AddWithValue("@GSubDetailID5", item.GVisitorID);
            cmd.Parameters.AddWithValue("@GSubDetailID6", item.GSubDetailID6);
            cmd.Parameters.AddWithValue("@GLastUpdatedBy", item.GLastUpdatedBy);
            cmd.Parameters.AddWithValue("@LastUpdatedDate", item.LastUpdatedDate);

            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
    }
}
