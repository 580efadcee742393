/*
 * Reads and writes payment request records in SQL Server through ADO.NET, mostly by calling stored
 * procedures and in a few places by running inline SQL. Every public method follows the same
 * order: it gets a command from DpaConnectionManager.ConfigureCommand with the caller's optional
 * connection and transaction, fills the parameters, executes, and then passes the connection and
 * transaction to DpaConnectionManager.CloseConnection. Methods that read rows send each row
 * through ConvertDataRowToObject. The two inline queries that take comma separated id lists build
 * their IN lists with AddIdParameters, so each id reaches the server as a parameter. The class is
 * sealed, cannot be instantiated and holds no state between calls.
 */
#region Using

using System;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;
using System.Collections.Generic;


#endregion

namespace CaldaNia
{
	/// <summary>
    /// DataAccess for RequestPardakht entity
	/// </summary>
    public sealed class RequestPardakhtDAL
	{
		#region Constructors

		/// <summary>
        /// Constructor for RequestPardakhtDAL
		/// </summary>
        private RequestPardakhtDAL()
		{
		}

        #endregion

        #region Private Static Methods

        /// <summary>
        /// Converts DataRow to RequestPardakhtModel
        /// </summary>
        /// <param name="iDataReader">DataRow to be converted to RequestPardakhtModel object</param>
        /// <returns>the resulting RequestPardakhtModel object</returns>
        private static RequestPardakhtModel ConvertDataRowToObject(IDataReader iDataReader)
        {
		// Builds one model from the reader's current row, so the caller must already have called
		// Read and got true. Every column named below must exist in the result set, including
		// joined names such as BranchName and OkByName. Otherwise the reader's indexer throws.
		// Each stored procedure that feeds this method therefore has to return the full column
		// list.
		RequestPardakhtModel requestPardakhtModel = new RequestPardakhtModel();
		
			// Id columns are copied only when they are not DBNull. On a NULL, the property keeps
			// whatever a new RequestPardakhtModel holds. The value is turned into text and parsed
			// back, so a uniqueidentifier column round-trips through its standard string form.
			if (iDataReader["RequestPardakhtId"] != DBNull.Value)
                    requestPardakhtModel.RequestPardakhtId = new Guid(iDataReader["RequestPardakhtId"].ToString());
			// Text columns are copied without a null check, because DBNull.Value.ToString()
			// returns an empty string. A NULL number, name or date therefore arrives as "" rather
			// than null.
			requestPardakhtModel.RequestPardakhtNo = iDataReader["RequestPardakhtNo"].ToString();
			// The date and time are kept as the database's text and are not parsed into DateTime,
			// so their format is whatever the column stores.
			requestPardakhtModel.RequestPardakhtDate = iDataReader["RequestPardakhtDate"].ToString();
			requestPardakhtModel.RequestPardakhtTime = iDataReader["RequestPardakhtTime"].ToString();
			requestPardakhtModel.RequestPardakhtDesc = iDataReader["RequestPardakhtDesc"].ToString();
			// Byte.Parse throws OverflowException for values outside 0 to 255 and FormatException
			// for non-integer text. Status and kind codes must fit in a byte for a row to load.
			if (iDataReader["RequestPardakhtStatusCode"] != DBNull.Value)
                requestPardakhtModel.RequestPardakhtStatusCode = Byte.Parse(iDataReader["RequestPardakhtStatusCode"].ToString());
			requestPardakhtModel.RequestPardakhtStatusName = iDataReader["RequestPardakhtStatusName"].ToString();
			if (iDataReader["GBranchId"] != DBNull.Value)
                    requestPardakhtModel.GBranchId = new Guid(iDataReader["GBranchId"].ToString());
			requestPardakhtModel.BranchCode = iDataReader["BranchCode"].ToString();
			requestPardakhtModel.BranchName = iDataReader["BranchName"].ToString();
			if (iDataReader["OperKindCode"] != DBNull.Value)
                requestPardakhtModel.OperKindCode = Byte.Parse(iDataReader["OperKindCode"].ToString());
			requestPardakhtModel.OperKindName = iDataReader["OperKindName"].ToString();
			if (iDataReader["GRequestBuyId"] != DBNull.Value)
                    requestPardakhtModel.GRequestBuyId = new Guid(iDataReader["GRequestBuyId"].ToString());
			requestPardakhtModel.RequestBuyNo = iDataReader["RequestBuyNo"].ToString();
			requestPardakhtModel.RequestBuyCustName = iDataReader["RequestBuyCustName"].ToString();
            if (iDataReader["GPreFactorMasterId"] != DBNull.Value)
                requestPardakhtModel.GPreFactorMasterId = new Guid(iDataReader["GPreFactorMasterId"].ToString());
            // The model's PreFactorMasterNo is filled from the column named PreFactorNo, not
            // PreFactorMasterNo. A procedure that returns the column under the other name makes
            // this line throw.
            requestPardakhtModel.PreFactorMasterNo = iDataReader["PreFactorNo"].ToString();
            requestPardakhtModel.PreFactorCustName = iDataReader["PreFactorCustName"].ToString();
            if (iDataReader["GTankhahCostId"] != DBNull.Value)
                    requestPardakhtModel.GTankhahCostId = new Guid(iDataReader["GTankhahCostId"].ToString());
            requestPardakhtModel.TankhahCostNo = iDataReader["TankhahCostNo"].ToString();
            requestPardakhtModel.TankhahName = iDataReader["TankhahName"].ToString();
            if (iDataReader["MasrafUnitId"] != DBNull.Value)
                    requestPardakhtModel.MasrafUnitId = new Guid(iDataReader["MasrafUnitId"].ToString());
            requestPardakhtModel.MasrafUnitCode = iDataReader["MasrafUnitCode"].ToString();
            requestPardakhtModel.MasrafUnitName = iDataReader["MasrafUnitName"].ToString();
            if (iDataReader["GSaleRequestId"] != DBNull.Value)
                requestPardakhtModel.GSaleRequestId = new Guid(iDataReader["GSaleRequestId"].ToString());
            requestPardakhtModel.SaleRequestNo = iDataReader["SaleRequestNo"].ToString();
            requestPardakhtModel.SaleRequestName = iDataReader["SaleRequestName"].ToString();
			if (iDataReader["CenterProjectId1"] != DBNull.Value)
                    requestPardakhtModel.CenterProjectId1 = new Guid(iDataReader["CenterProjectId1"].ToString());
			requestPardakhtModel.VcpCode1 = iDataReader["VcpCode1"].ToString();
			requestPardakhtModel.VcpName1 = iDataReader["VcpName1"].ToString();
			if (iDataReader["CenterProjectId2"] != DBNull.Value)
                    requestPardakhtModel.CenterProjectId2 = new Guid(iDataReader["CenterProjectId2"].ToString());
			requestPardakhtModel.VcpCode2 = iDataReader["VcpCode2"].ToString();
			requestPardakhtModel.VcpName2 = iDataReader["VcpName2"].ToString();
			// The creator, last updater and approver each follow the same pattern. The id is set
			// only when present, and the name and date are text that becomes "" when NULL.
			if (iDataReader["GCreatedBy"] != DBNull.Value)
                    requestPardakhtModel.GCreatedBy = new Guid(iDataReader["GCreatedBy"].ToString());
			requestPardakhtModel.CreatedByName = iDataReader["CreatedByName"].ToString();
			requestPardakhtModel.CreatedDate = iDataReader["CreatedDate"].ToString();
			if (iDataReader["GLastUpdatedBy"] != DBNull.Value)
                    requestPardakhtModel.GLastUpdatedBy = new Guid(iDataReader["GLastUpdatedBy"].ToString());
			requestPardakhtModel.LastUpdatedByName = iDataReader["LastUpdatedByName"].ToString();
			requestPardakhtModel.LastUpdatedDate = iDataReader["LastUpdatedDate"].ToString();
			if (iDataReader["GOkBy"] != DBNull.Value)
                    requestPardakhtModel.GOkBy = new Guid(iDataReader["GOkBy"].ToString());
			requestPardakhtModel.OkByName = iDataReader["OkByName"].ToString();
			requestPardakhtModel.OkDate = iDataReader["OkDate"].ToString();
			// The payment fields load the same way: the id only when present, and the payment and
			// payment order numbers and dates as plain text.
			if (iDataReader["GPardakhtId"] != DBNull.Value)
                    requestPardakhtModel.GPardakhtId = new Guid(iDataReader["GPardakhtId"].ToString());
			requestPardakhtModel.PardakhtNo = iDataReader["PardakhtNo"].ToString();
			requestPardakhtModel.PardakhtDate = iDataReader["PardakhtDate"].ToString();
			requestPardakhtModel.ReqPardakhtNo = iDataReader["ReqPardakhtNo"].ToString();
			requestPardakhtModel.ReqPardakhtDate = iDataReader["ReqPardakhtDate"].ToString();
			if (iDataReader["PardakhtStatusCode"] != DBNull.Value)
                requestPardakhtModel.PardakhtStatusCode = Byte.Parse(iDataReader["PardakhtStatusCode"].ToString());
			requestPardakhtModel.PardakhtStatusName = iDataReader["PardakhtStatusName"].ToString();
			// Each sum is rendered and parsed in the current culture, so the parsed decimal equals
			// the column value. A NULL sum leaves the model's value as constructed.
			if (iDataReader["SumCashPrice"] != DBNull.Value)
                requestPardakhtModel.SumCashPrice = Decimal.Parse(iDataReader["SumCashPrice"].ToString());
			if (iDataReader["SumChequePrice"] != DBNull.Value)
                requestPardakhtModel.SumChequePrice = Decimal.Parse(iDataReader["SumChequePrice"].ToString());
			if (iDataReader["SumBankPrice"] != DBNull.Value)
                requestPardakhtModel.SumBankPrice = Decimal.Parse(iDataReader["SumBankPrice"].ToString());
			if (iDataReader["SumPrice"] != DBNull.Value)
                requestPardakhtModel.SumPrice = Decimal.Parse(iDataReader["SumPrice"].ToString());
			return requestPardakhtModel;
        }

        /// <summary>
        /// Adds each identifier of a comma separated list as a command parameter
        /// </summary>
        /// <returns>the parameter names joined by commas</returns>
        private static string AddIdParameters(SqlCommand cmd, string ids, string prefix)
        {
            // Holds the names of the parameters actually added. Its count also numbers the next
            // name, so names stay consecutive (@ParId0, @ParId1, …) even when some items are
            // skipped.
            List<string> names = new List<string>();
            // A null list adds nothing and falls through to the "NULL" result below.
            if (ids != null)
            {
                foreach (string item in ids.Split(','))
                {
                    Guid id;
                    // Each item is trimmed of spaces, then of any leading run of N and quote
                    // characters and any trailing quotes, so items written as SQL literals still
                    // parse. For example, a list starting with a comma splits into an empty first
                    // item, which fails TryParse and is skipped, followed by the real ids. Any
                    // item that is not a Guid is dropped without error.
                    if (Guid.TryParse(item.Trim().TrimStart('N', '\'').TrimEnd('\''), out id))
                    {
                        // The prefix starts each name. For example, prefix "RpId" with three valid
                        // ids gives @RpId0, @RpId1 and @RpId2, each bound as a uniqueidentifier
                        // value.
                        string name = "@" + prefix + names.Count;
                        cmd.Parameters.AddWithValue(name, id);
                        names.Add(name);
                    }
                }
            }
            // With no valid id the text is "NULL", so the caller's IN (NULL) is never true and the
            // statement matches no rows instead of failing on an empty IN list. Otherwise it
            // returns text such as "@ParId0,@ParId1", ready to go inside the IN parentheses.
            return names.Count == 0 ? "NULL" : string.Join(",", names);
        }

		#endregion

        #region Public Static Methods

        /// <summary>
        /// Add RequestPardakht
        /// </summary>
        /// <param name="RequestPardakht">RequestPardakhtModel instance</param>
        /// <returns>RequestPardakht inserted record identifier</returns>
        public static Guid Insert(RequestPardakhtModel RequestPardakht, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {            
                // An empty database name is passed here, as in most methods; only UpdateReqStatus
                // and UpdatePardakhtStatus forward one from the caller.
                SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");                
                cmd.CommandText = "usp_RequestPardakhtInsert";
                cmd.CommandType = CommandType.StoredProcedure;
                // The text fields, codes, linked ids and creator are sent as they are. Unlike
                // Update, an unset id here is not turned into DBNull and goes as default(Guid).
                cmd.Parameters.AddWithValue("@RequestPardakhtNo", RequestPardakht.RequestPardakhtNo);
                cmd.Parameters.AddWithValue("@RequestPardakhtDate", RequestPardakht.RequestPardakhtDate);
                cmd.Parameters.AddWithValue("@RequestPardakhtTime", RequestPardakht.RequestPardakhtTime);
                cmd.Parameters.AddWithValue("@RequestPardakhtDesc", RequestPardakht.RequestPardakhtDesc);
                cmd.Parameters.AddWithValue("@RequestPardakhtStatusCode", RequestPardakht.RequestPardakhtStatusCode);
                cmd.Parameters.AddWithValue("@PardakhtStatusCode", RequestPardakht.PardakhtStatusCode);
			      cmd.Parameters.AddWithValue("@GBranchId", RequestPardakht.GBranchId);
                cmd.Parameters.AddWithValue("@OperKindCode", RequestPardakht.OperKindCode);
                cmd.Parameters.AddWithValue("@GRequestBuyId", RequestPardakht.GRequestBuyId);
			      cmd.Parameters.AddWithValue("@GPreFactorMasterId", RequestPardakht.GPreFactorMasterId);
                cmd.Parameters.AddWithValue("@GTankhahCostId", RequestPardakht.GTankhahCostId);
			      cmd.Parameters.AddWithValue("@CenterProjectId1", RequestPardakht.CenterProjectId1);
			      cmd.Parameters.AddWithValue("@CenterProjectId2", RequestPardakht.CenterProjectId2);
			      cmd.Parameters.AddWithValue("@MasrafUnitId", RequestPardakht.MasrafUnitId);
			      cmd.Parameters.AddWithValue("@GSaleRequestId", RequestPardakht.GSaleRequestId);
			      cmd.Parameters.AddWithValue("@GCreatedBy", RequestPardakht.GCreatedBy);
			      cmd.Parameters.AddWithValue("@CreatedDate", RequestPardakht.CreatedDate);
                // Only the updater and approver fields get the mapping here. An unset id becomes
                // DBNull and a null date becomes an empty string.
                if (RequestPardakht.GLastUpdatedBy == default(Guid))
                    cmd.Parameters.AddWithValue("@GLastUpdatedBy", DBNull.Value);
                else
                    cmd.Parameters.AddWithValue("@GLastUpdatedBy", RequestPardakht.GLastUpdatedBy);
                if (RequestPardakht.LastUpdatedDate == null)
                    cmd.Parameters.AddWithValue("@LastUpdatedDate", "");
                else
                    cmd.Parameters.AddWithValue("@LastUpdatedDate", RequestPardakht.LastUpdatedDate);
                if (RequestPardakht.GOkBy == default(Guid))
                    cmd.Parameters.AddWithValue("@GOkBy", DBNull.Value);
                else
                    cmd.Parameters.AddWithValue("@GOkBy", RequestPardakht.GOkBy);
                if (RequestPardakht.OkDate == null)
                    cmd.Parameters.AddWithValue("@OkDate", "");
                else
                    cmd.Parameters.AddWithValue("@OkDate", RequestPardakht.OkDate);
                // The procedure's first column of its first row is taken as the new id, through
                // its text form. If no row comes back, Convert.ToString(null) gives "" and the
                // Guid constructor throws FormatException.
                Guid result = new Guid(System.Convert.ToString(cmd.ExecuteScalar()));                
                DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }

        /// <summary>
        /// Resturns a new instance of RequestPardakhtModel that corresponds to the database record
        /// </summary>
        /// <param name="requestPardakhtId">Identifier of RequestPardakhtModel instance</param>
        /// <returns>RequestPardakhtModel object</returns>
        public static RequestPardakhtModel Select(Guid requestPardakhtId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {            
                // Loads one request by its id through the select procedure.
                SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");                
                cmd.CommandText = "usp_RequestPardakhtSelect";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@RequestPardakhtId", requestPardakhtId);

                // Only the first row is used. A missing record leaves the result null, so callers
                // must check for null.
                IDataReader iDataReader = cmd.ExecuteReader();
                RequestPardakhtModel requestPardakht = null;
                if (iDataReader.Read())
                    requestPardakht = ConvertDataRowToObject(iDataReader);
                // The reader is closed before the connection is handed back, because a connection
                // with an open SqlDataReader cannot run another command.
                iDataReader.Close();
                DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
                return requestPardakht;
        }

        /// <summary>
        /// Updates the payment status of the requests linked to the given payments
        /// </summary>
        /// <param name="LstParId">Payment identifiers, each preceded by a comma</param>
        /// <param name="PardakhtStatusCode">New payment status code</param>
        public static void UpdateReqStatus(string LstParId, int PardakhtStatusCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {            
                // DatabaseName is forwarded to ConfigureCommand here, while most other methods
                // pass "".
                SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
                // The IN list comes from AddIdParameters, which adds its parameters to cmd while
                // the format argument is evaluated, before CommandText is set. Order does not
                // matter for named parameters. Each request with a detail row, reached through
                // PardakhtToRequest, whose payment id is in the list gets the new
                // PardakhtStatusCode. For example, ",A,B" with two valid ids becomes IN
                // (@ParId0,@ParId1), and a list with no valid id updates nothing. CommandType
                // stays Text.
                cmd.CommandText = string.Format(@"UPDATE RequestPardakht SET PardakhtStatusCode = @PardakhtStatusCode
WHERE RequestPardakhtId IN (SELECT RequestPardakhtId FROM PardakhtToRequest AS Pr INNER JOIN RequestPardakhtDetail AS Rp ON Pr.RequestPardakhtDetailId = Rp.RequestPardakhtDetailId
	WHERE Rp.GPardakhtID IN ({0}))", AddIdParameters(cmd, LstParId, "ParId")); 
                cmd.Parameters.AddWithValue("@PardakhtStatusCode", PardakhtStatusCode); 

			    // The affected row count is not returned, so callers cannot tell whether any
			    // request matched.
			    cmd.ExecuteNonQuery();                
                DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Runs the status recalculation procedure for one financial year. This method only
        /// supplies the year and the optional database name; the procedure decides what changes.
        /// </summary>
        public static void UpdatePardakhtStatus(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {            
                SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName); 
                // The schema-qualified name is sent as it is, with CommandType.StoredProcedure.
                cmd.CommandText = "[dbo].[usp_RequestPardakhtUpdateStatus]";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

			    cmd.ExecuteNonQuery();                
                DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        /// <summary>
        /// Retrieves all RequestPardakhtModel objects
        /// </summary>
        /// <returns>List of RequestPardakhtModel objects</returns>
        public static List<RequestPardakhtModel> SelectAll(Guid ParentGuCode, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {            
                // Lists the requests of one financial year, with ParentGuCode passed on for the
                // procedure to filter by.
                SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");                
                cmd.CommandText = "usp_RequestPardakhtSelectAll";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
                cmd.Parameters.AddWithValue("@ParentGuCode", ParentGuCode);


                
                // The loop reads every row the procedure returns. With no rows the result is an
                // empty list, never null.
                IDataReader iDataReader = cmd.ExecuteReader();
                List<RequestPardakhtModel> requestPardakhtCollection = new List<RequestPardakhtModel>();                
                while (iDataReader.Read())
                {
                    // ConvertDataRowToObject copies the current row into a new model, so each list
                    // entry keeps its values after the reader moves on or closes.
                    requestPardakhtCollection.Add(ConvertDataRowToObject(iDataReader));
                }
                iDataReader.Close();
                DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
                return requestPardakhtCollection;
        }

        /// <summary>
        /// Builds a flat report of the given requests: one row per detail line, with columns
        /// renamed to display labels. It is returned as the DataSet produced by
        /// DpaConnectionManager.ExecuteDataset.
        /// </summary>
        public static DataSet SelectAllByDataSet(string RequestPardakhtIds, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // In #RpDetail, ReqCnt counts a request's detail lines. ParCnt sums the linked
            // tblPardakht rows with IsRequest = 0, and ReqParCnt sums those with IsRequest = 1.
            // With one line, the payment number or order number is shown only when exactly one is
            // linked. With several lines, a fixed label is shown instead. Example: ReqCnt 3,
            // ParCnt 3, ReqParCnt 0 gives the paid label in PardakhtNo and an empty ReqPardakhtNo.
            // Example: 3, 1, 1 gives the shared last label in both columns.
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // The batch first writes per-request totals for every request into #RpDetail. It then
            // selects the detail rows of the listed requests, joins those totals, and finally
            // drops the table. The drop matters because a local temp table made in a plain batch
            // lasts for the whole session, so a second call on the same session would otherwise
            // fail at SELECT INTO.
            cmd.CommandText = string.Format(@"SELECT RequestPardakhtId, SumPrice, SumCashPrice, SumChequePrice, SumBankPrice, PardakhtDate, ReqPardakhtDate, ParCnt, ReqCnt, 
	CASE ReqCnt WHEN 1 THEN (CASE ParCnt WHEN 1 THEN PardakhtNo ELSE N'' END)
	ELSE (CASE WHEN ParCnt + ReqParCnt = 0 THEN N'' WHEN ReqCnt - ParCnt = 0 THEN N'پرداخت شده' WHEN ReqCnt - ReqParCnt = 0 THEN '' ELSE N'در حال پیگیری' END) END AS PardakhtNo,
	CASE ReqCnt WHEN 1 THEN (CASE ReqParCnt WHEN 1 THEN ReqPardakhtNo ELSE N'' END)
	ELSE (CASE WHEN ParCnt + ReqParCnt = 0 THEN N'' WHEN ReqCnt - ParCnt = 0 THEN N'' WHEN ReqCnt - ReqParCnt = 0 THEN 'دستور پرداخت' ELSE N'در حال پیگیری' END) END AS ReqPardakhtNo
	INTO #RpDetail
	FROM (SELECT SUM(Rpd.Price) AS SumPrice, Rpd.RequestPardakhtId, SUM(Rpd.CashPrice) AS SumCashPrice, SUM(Rpd.ChequePrice) AS SumChequePrice, 
			SUM(Rpd.BankPrice) AS SumBankPrice, SUM(Pardakht.ParCnt) AS ParCnt, SUM(ReqPardakht.ReqParCnt) AS ReqParCnt, COUNT(Rpd.RequestPardakhtDetailId) AS ReqCnt, 
			MAX(Pardakht.PardakhtDate) AS PardakhtDate, MAX(ReqPardakht.ReqPardakhtDate) AS ReqPardakhtDate, MAX(Pardakht.PardakhtNo) AS PardakhtNo, MAX(ReqPardakht.ReqPardakhtNo) AS ReqPardakhtNo
		FROM   dbo.RequestPardakht AS Rp INNER JOIN dbo.RequestPardakhtDetail AS Rpd ON Rp.RequestPardakhtId = Rpd.RequestPardakhtId OUTER APPLY
		(SELECT COUNT(*) AS ParCnt, MAX(Prd.PardakhtDate) AS PardakhtDate, MAX(Prd.PardakhtNo) AS PardakhtNo FROM tblPardakht AS Prd INNER JOIN dbo.RequestPardakhtDetail AS Rpdd ON Rpdd.GPardakhtId = Prd.GPardakhtID
			WHERE Rpd.RequestPardakhtDetailId = Rpdd.RequestPardakhtDetailId AND IsRequest = 0) AS Pardakht OUTER APPLY
		(SELECT COUNT(*) AS ReqParCnt, MAX(Prd.PardakhtDate) AS ReqPardakhtDate, MAX(Prd.PardakhtNo) AS ReqPardakhtNo FROM tblPardakht AS Prd INNER JOIN dbo.RequestPardakhtDetail AS Rpdd ON Rpdd.GPardakhtId = Prd.GPardakhtID
			WHERE Rpd.RequestPardakhtDetailId = Rpdd.RequestPardakhtDetailId AND IsRequest = 1) AS ReqPardakht
		GROUP BY Rpd.RequestPardakhtId) AS VW_ReqPar

SELECT  Rp.RequestPardakhtNo AS شماره, Rp.RequestPardakhtDate AS تاریخ, Rp.RequestPardakhtTime AS ساعت, Rp.RequestPardakhtDesc AS شرح, Cr.uName AS [ایجاد کننده], 
	Rp.CreatedDate AS [تاریخ ایجاد], Lu.uName AS [تغییر دهنده], Rp.LastUpdatedDate AS [تاریخ تغییر], TuO.uName AS [تائید کننده], Rp.OkDate AS [تاریخ تائید], 
	Rpd.RpdDate AS [تاریخ درخواستی], Rpd.Babat AS بابت, Rpd.Price AS [کل مبلغ], Rpd.CurrencyPrice AS [مبلغ ارز], Rpd.CurrencyRate AS [نرخ ارز], Rpd.RequestPardakhtDetailDesc AS [شرح سطر], 
	Rpd.PardakhtDate AS [تاریخ دستور پرداخت], Rpd.CashPrice AS [مبلغ نقد], Rpd.ChequePrice AS [مبلغ چک], Rpd.BankPrice AS [مبلغ حواله], Rps.RequestPardakhtStatusName AS وضعیت, 
	Ct.CurrencyTypeName AS [نوع ارز], Pfm.PreFactorNo AS [شماره پیش فاکتور خرید], Pfm.CustName AS [مشتری پیش فاکتور خرید], Tk.TankhahName AS [تنخواه دار], Tkc.TankhahCostNo AS [شماره هزینه تنخواه], 
	TuO.uName AS [تصویب کننده], Br.RequestNumber AS [شماره درخواست خرید], SdtlBr.SubDetailName AS [تامین کننده درخواست خرید], Mu.MasrafUnitCode AS [واحد مصرف], 
	Mu.MasrafUnitName AS [نام واحد مصرف], Sdtl.SubDetailName AS [نام شخص], Vcp1.SubDetailCode AS [کد مرکز هزینه پروژه 1], Vcp1.SubDetailName AS [نام مرکز هزینه پروژه 1], 
	Vcp2.SubDetailCode AS [کد مرکز هزینه پروژه 2], Vcp2.SubDetailName AS [نام مرکز هزینه پروژه 2], #RpDetail.PardakhtDate AS [تاریخ پرداخت], #RpDetail.PardakhtNo AS [شماره پرداخت], 
	Rpd.CardNo AS [شماره کارت], Rpd.ShebaNo AS [شماره شبا], Rpd.AccountNo AS [شماره حساب], Rpd.OwnerName AS [نام صاحب حساب], #RpDetail.ReqPardakhtDate AS [تاریخ دستور پرداخت], 
	#RpDetail.ReqPardakhtNo AS [شماره دستور پرداخت], CASE PardakhtStatusCode WHEN 2 THEN N'پرداخت شده' ELSE N'' END AS [وضعیت پرداخت], Branches.BranchName AS [نام شعبه]
FROM  dbo.RequestPardakht AS Rp INNER JOIN dbo.RequestPardakhtDetail AS Rpd ON Rp.RequestPardakhtId = Rpd.RequestPardakhtId INNER JOIN
    dbo.RequestPardakhtStatus AS Rps ON Rpd.RequestPardakhtStatusCode = Rps.RequestPardakhtStatusCode LEFT OUTER JOIN
    dbo.View_PreFactorMaster AS Pfm ON Pfm.GPreFactorMasterID = Rpd.GPreFactorMasterId LEFT OUTER JOIN
    dbo.View_CenterProjects AS Vcp2 ON Rpd.CenterProjectId2 = Vcp2.gID LEFT OUTER JOIN
    dbo.View_CenterProjects AS Vcp1 ON Rpd.CenterProjectId1 = Vcp1.gID LEFT OUTER JOIN
    dbo.MasrafUnit AS Mu ON Rpd.MasrafUnitId = Mu.MasrafUnitId LEFT OUTER JOIN
    dbo.TankhahCost AS Tkc ON Rpd.GTankhahCostId = Tkc.GTankhahCostID LEFT OUTER JOIN
    dbo.TanKhah AS Tk ON Tk.GTankhahID = Tkc.GTankhahID LEFT OUTER JOIN
    dbo.BuyRequest AS Br ON Rpd.GRequestBuyId = Br.GBuyRequestId LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS SdtlBr ON SdtlBr.GSubDetailID = Br.GSubDetailId LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS Sdtl ON Rpd.GSubDetailId = Sdtl.GSubDetailID LEFT OUTER JOIN
    dbo.CurrencyType AS Ct ON Rpd.GCurrencyTypeId = Ct.GCurrencyTypeID LEFT OUTER JOIN
    dbo.TUA_User AS Cr ON Cr.GuCode = Rp.GCreatedBy LEFT OUTER JOIN
    dbo.TUA_User AS Lu ON Lu.GuCode = Rp.GLastUpdatedBy LEFT OUTER JOIN
    dbo.TUA_User AS TuO ON TuO.GuCode = Rp.GOkBy LEFT OUTER JOIN 
	#RpDetail ON Rp.RequestPardakhtId = #RpDetail.RequestPardakhtId LEFT OUTER JOIN 
	Branches ON Rp.GBranchId = Branches.GBranchId
WHERE Rp.RequestPardakhtId IN ({0})
DROP TABLE #RpDetail", AddIdParameters(cmd, RequestPardakhtIds, "RpId"));

            // Only the final SELECT returns rows, so the batch yields a single result set.
            // Requests are matched through inner joins to RequestPardakhtDetail and
            // RequestPardakhtStatus. A request without detail lines, or a line whose status has no
            // RequestPardakhtStatus row, is left out. The other lookups are left joins and give
            // NULL when missing.
            DataSet ds = DpaConnectionManager.ExecuteDataset(cmd);

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return ds;
        }

        /// <summary>
        /// Updates a record in the database based on the RequestPardakhtModel instance
        /// </summary>
        /// <param name="RequestPardakht">RequestPardakhtModel object for updating</param>
        public static void Update(RequestPardakhtModel RequestPardakht, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {            
                // Unlike Insert, every id and text field here is mapped. An unset Guid becomes
                // DBNull and a null string becomes "", so no parameter value is null. The byte
                // codes go as they are.
                SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");                
                cmd.CommandText = "usp_RequestPardakhtUpdate";
                cmd.CommandType = CommandType.StoredProcedure;
                // An unset RequestPardakhtId is sent as NULL, and the procedure decides which row,
                // if any, it then updates.
                if (RequestPardakht.RequestPardakhtId == default(Guid))
                    cmd.Parameters.AddWithValue("@RequestPardakhtId", DBNull.Value);
                else
                    cmd.Parameters.AddWithValue("@RequestPardakhtId", RequestPardakht.RequestPardakhtId);
                if (RequestPardakht.RequestPardakhtNo == null)
                    cmd.Parameters.AddWithValue("@RequestPardakhtNo", "");
                else
                    cmd.Parameters.AddWithValue("@RequestPardakhtNo", RequestPardakht.RequestPardakhtNo);
                if (RequestPardakht.RequestPardakhtDate == null)
                    cmd.Parameters.AddWithValue("@RequestPardakhtDate", "");
                else
                    cmd.Parameters.AddWithValue("@RequestPardakhtDate", RequestPardakht.RequestPardakhtDate);
                if (RequestPardakht.RequestPardakhtTime == null)
                    cmd.Parameters.AddWithValue("@RequestPardakhtTime", "");
                else
                    cmd.Parameters.AddWithValue("@RequestPardakhtTime", RequestPardakht.RequestPardakhtTime);
                if (RequestPardakht.RequestPardakhtDesc == null)
                    cmd.Parameters.AddWithValue("@RequestPardakhtDesc", "");
                else
                    cmd.Parameters.AddWithValue("@RequestPardakhtDesc", RequestPardakht.RequestPardakhtDesc);
                cmd.Parameters.AddWithValue("@RequestPardakhtStatusCode", RequestPardakht.RequestPardakhtStatusCode);
                cmd.Parameters.AddWithValue("@PardakhtStatusCode", RequestPardakht.PardakhtStatusCode);
                if (RequestPardakht.GBranchId == default(Guid))
                    cmd.Parameters.AddWithValue("@GBranchId", DBNull.Value);
                else
                    cmd.Parameters.AddWithValue("@GBranchId", RequestPardakht.GBranchId);
                cmd.Parameters.AddWithValue("@OperKindCode", RequestPardakht.OperKindCode);
                if (RequestPardakht.GRequestBuyId == default(Guid))
                    cmd.Parameters.AddWithValue("@GRequestBuyId", DBNull.Value);
                else
                    cmd.Parameters.AddWithValue("@GRequestBuyId", RequestPardakht.GRequestBuyId);
                if (RequestPardakht.GPreFactorMasterId == default(Guid))
                    cmd.Parameters.AddWithValue("@GPreFactorMasterId", DBNull.Value);
                else
                    cmd.Parameters.AddWithValue("@GPreFactorMasterId", RequestPardakht.GPreFactorMasterId);
                if (RequestPardakht.GTankhahCostId == default(Guid))
                    cmd.Parameters.AddWithValue("@GTankhahCostId", DBNull.Value);
                else
                    cmd.Parameters.AddWithValue("@GTankhahCostId", RequestPardakht.GTankhahCostId);
                if (RequestPardakht.CenterProjectId1 == default(Guid))
                    cmd.Parameters.AddWithValue("@CenterProjectId1", DBNull.Value);
                else
                    cmd.Parameters.AddWithValue("@CenterProjectId1", RequestPardakht.CenterProjectId1);
                if (RequestPardakht.CenterProjectId2 == default(Guid))
                    cmd.Parameters.AddWithValue("@CenterProjectId2", DBNull.Value);
                else
                    cmd.Parameters.AddWithValue("@CenterProjectId2", RequestPardakht.CenterProjectId2);
                if (RequestPardakht.MasrafUnitId == default(Guid))
                    cmd.Parameters.AddWithValue("@MasrafUnitId", DBNull.Value);
                else
                    cmd.Parameters.AddWithValue("@MasrafUnitId", RequestPardakht.MasrafUnitId);
                if (RequestPardakht.GSaleRequestId == default(Guid))
                    cmd.Parameters.AddWithValue("@GSaleRequestId", DBNull.Value);
                else
                    cmd.Parameters.AddWithValue("@GSaleRequestId", RequestPardakht.GSaleRequestId);
                if (RequestPardakht.GCreatedBy == default(Guid))
                    cmd.Parameters.AddWithValue("@GCreatedBy", DBNull.Value);
                else
                    cmd.Parameters.AddWithValue("@GCreatedBy", RequestPardakht.GCreatedBy);
                if (RequestPardakht.CreatedDate == null)
                    cmd.Parameters.AddWithValue("@CreatedDate", "");
                else
                    cmd.Parameters.AddWithValue("@CreatedDate", RequestPardakht.CreatedDate);
                if (RequestPardakht.GLastUpdatedBy == default(Guid))
                    cmd.Parameters.AddWithValue("@GLastUpdatedBy", DBNull.Value);
                else
                    cmd.Parameters.AddWithValue("@GLastUpdatedBy", RequestPardakht.GLastUpdatedBy);
                if (RequestPardakht.LastUpdatedDate == null)
                    cmd.Parameters.AddWithValue("@LastUpdatedDate", "");
                else
                    cmd.Parameters.AddWithValue("@LastUpdatedDate", RequestPardakht.LastUpdatedDate);
                if (RequestPardakht.GOkBy == default(Guid))
                    cmd.Parameters.AddWithValue("@GOkBy", DBNull.Value);
                else
                    cmd.Parameters.AddWithValue("@GOkBy", RequestPardakht.GOkBy);
                if (RequestPardakht.OkDate == null)
                    cmd.Parameters.AddWithValue("@OkDate", "");
                else
                    cmd.Parameters.AddWithValue("@OkDate", RequestPardakht.OkDate);

			    // Nothing is returned, so a caller cannot tell from here whether a row was
			    // changed.
			    cmd.ExecuteNonQuery();                
                DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Deletes a record from the database
        /// </summary>
        /// <param name="RequestPardakhtId">Identifier of RequestPardakhtModel instance</param>
        public static void Delete(Guid RequestPardakhtId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_RequestPardakhtDelete";            
            cmd.CommandType = CommandType.StoredProcedure;
            // The id is passed straight through, without the empty-to-NULL mapping that Update
            // uses.
            cmd.Parameters.AddWithValue("@RequestPardakhtId", RequestPardakhtId);
            cmd.ExecuteNonQuery();            
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Proposes the next request number: one more than the largest numeric RequestPardakhtNo,
        /// zero-padded to six characters.
        /// </summary>
        public static string SelectNextNo(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // CommandType stays Text. ISNULL turns the MAX of an empty table into 0, so the first
            // number is 1. Every stored number must cast to int, or the query fails.
            cmd.CommandText = "SELECT ISNULL(MAX(CAST(RequestPardakhtNo AS int)), 0) + 1 FROM RequestPardakht";            
            string result = cmd.ExecuteScalar().ToString();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            // PadLeft only lengthens. A result of 42 becomes "000042", while 1234567 stays
            // "1234567" because padding never truncates.
            return result.PadLeft(6,'0');
        }

        /// <summary>
        /// Changes only RequestPardakhtStatusCode of one row with inline SQL and leaves every other
        /// column as it is. Update, in contrast, rewrites every field.
        /// </summary>
        public static void UpdateStatus(RequestPardakhtModel RequestPardakht, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = @"UPDATE RequestPardakht SET RequestPardakhtStatusCode = @RequestPardakhtStatusCode WHERE RequestPardakhtId = @RequestPardakhtId";
            // An id with no matching row updates nothing and raises no error.
            cmd.Parameters.AddWithValue("@RequestPardakhtId", RequestPardakht.RequestPardakhtId);
            cmd.Parameters.AddWithValue("@RequestPardakhtStatusCode", RequestPardakht.RequestPardakhtStatusCode);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Returns a new instance of RequestPardakhtModel that corresponds to the database record
        /// </summary>
        /// <param name="GTankhahCostId">Identifier of RequestPardakhtModel instance</param>
        /// <returns>RequestPardakhtModel object</returns>
        public static RequestPardakhtModel SelectByGTankhahCostId(Guid GTankhahCostId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {            
                // Finds the request linked to one petty cash cost id. If several share it, only
                // the first row the procedure returns is used; with none, the result is null.
                SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");                
                cmd.CommandText = "usp_RequestPardakhtSelectByGTankhahCostId";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@GTankhahCostId", GTankhahCostId);

                IDataReader iDataReader = cmd.ExecuteReader();
                RequestPardakhtModel RequestPardakht = null;
                if (iDataReader.Read())
                    RequestPardakht = ConvertDataRowToObject(iDataReader);
                iDataReader.Close();
                DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
                return RequestPardakht;
        }

        /// <summary>
        /// Returns a new instance of RequestPardakhtModel that corresponds to the database record
        /// </summary>
        /// <param name="GPreFactorMasterId">Identifier of RequestPardakhtModel instance</param>
        /// <returns>RequestPardakhtModel object</returns>
        public static RequestPardakhtModel SelectByGPreFactorMasterId(Guid GPreFactorMasterId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // Finds the request linked to one pre-invoice id. Only the first row is read, and the
            // result is null when none matches.
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_RequestPardakhtSelectByGPreFactorMasterId";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GPreFactorMasterId", GPreFactorMasterId);

            IDataReader iDataReader = cmd.ExecuteReader();
            RequestPardakhtModel RequestPardakht = null;
            if (iDataReader.Read())
                RequestPardakht = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return RequestPardakht;
        }

        /// <summary>
        /// Returns a new instance of RequestPardakhtModel that corresponds to the database record
        /// </summary>
        /// <param name="GRequestBuyId">Identifier of RequestPardakhtModel instance</param>
        /// <returns>RequestPardakhtModel object</returns>
        public static RequestPardakhtModel SelectByGRequestBuyId(Guid GRequestBuyId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // Finds the request linked to one buy request id, with the same first-row and null
            // rules as the other lookups.
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_RequestPardakhtSelectByGRequestBuyId";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GRequestBuyId", GRequestBuyId);

            IDataReader iDataReader = cmd.ExecuteReader();
            RequestPardakhtModel RequestPardakht = null;
            if (iDataReader.Read())
                RequestPardakht = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return RequestPardakht;
        }

        /// <summary>
        /// Retrieves all RequestPardakhtModel objects
        /// </summary>
        /// <returns>List of RequestPardakhtModel objects</returns>
        public static List<RequestPardakhtModel> SelectAllByStatus(byte RequestPardakhtStatusCode, Guid ParentGuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            // Lists the requests with one status code, with ParentGuCode passed on to the
            // procedure. With no rows, the result is an empty list.
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_RequestPardakhtSelectByRequestPardakhtStatusCode";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@RequestPardakhtStatusCode", RequestPardakhtStatusCode);
            cmd.Parameters.AddWithValue("@ParentGuCode", ParentGuCode);

            IDataReader iDataReader = cmd.ExecuteReader();
            List<RequestPardakhtModel> requestPardakhtCollection = new List<RequestPardakhtModel>();
            while (iDataReader.Read())
            {
                requestPardakhtCollection.Add(ConvertDataRowToObject(iDataReader));
            }
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return requestPardakhtCollection;
        }

        #endregion
    }
}
