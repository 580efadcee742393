/*
 * Reads check rows from tblChkd and related tables into ChkdModel lists, single models, a DataSet
 * or a yes/no flag, and has one update that resets a check's status. Each method takes the same
 * steps. It gets a command from DpaConnectionManager.ConfigureCommand using the optional
 * connection, transaction and database name. It then sets the SQL and parameters, executes, maps
 * the rows and closes the reader. Last, it passes the connection and transaction to
 * CloseConnection. Most readers leave row mapping to ConvertDataRowToObject or its _Report variant
 * and then adjust RowId per query, while SelectAll_First maps its columns inline.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using JalnovoAccModel;
using DPA.CommonLibrary;
using System.Data;

namespace CaldaNia
{
    public sealed partial class ChkdDAL
    {
        #region SelectAll
        /// <summary>
        /// Returns checks whose OperKind is '99', taken from the joined transition row or, when a
        /// check has no transition row, from the check itself. Account and party sub-detail names
        /// come attached. tblTransChkd is left-joined with nothing narrowing it, so a check with
        /// several transition rows yields one model per row, each with that row's RowId and status
        /// name.
        /// </summary>
        public static List<ChkdModel> SelectAll_First(Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The batch is the SdtlCond text followed by the select, and the select joins #Sdtl
            // twice, so that temp table has to exist within this same batch. The level 5 and 6
            // sub-detail code and name columns are selected as empty literals, so those model
            // fields always come back empty from this method.
            sqlcom.CommandText = DPA.CommonLibrary.AHelper.SdtlCond +
            @"SELECT dbo.tblChkd.ChkdID, dbo.tblChkd.GChkdID, dbo.tblChkd.CheckNo, dbo.tblChkd.SarDate, dbo.tblChkd.CheckPrice, dbo.tblChkd.CheckFor, 
	dbo.tblChkd.CheckSubject, dbo.tblChkd.DaryaftDate, dbo.tblChkd.GOperID, dbo.tblChkd.OperKind, dbo.tblChkd.CheckStatus, dbo.tblChkd.HesabNo,
    dbo.tblChkd.BranchName, dbo.tblChkd.GCashID, dbo.tblChkd.GParID, dbo.tblChkd.GDarJarID, dbo.tblChkd.DarJarDate, dbo.tblChkd.BackNumber, DaryaftTypeCode, 
    dbo.tblTransChkd.CheckStatus AS CheckStatusName, dbo.tblTransChkd.GTransID, dbo.tblChkd.VosolDate, dbo.tblChkd.GAccountId, dbo.tblAccountNo.AccountNo, 
    dbo.tblAccountNo.AccountName, dbo.tblChkd.NaghdDate, dbo.tblChkd.VakhastFromBankDate, dbo.tblChkd.VakhastFromCustomerDate, dbo.tblChkd.ReturnFromCustomerDate, 
    dbo.tblChkd.ReturnToCustomerDate, dbo.tblChkd.GSubDetailId_Par, dbo.tblChkd.GSubDetailId_Dar, GSubDetailId5_Dar, GSubDetailId6_Dar, 
	Sdtl_D.SubDetailCode AS SubDetailCode_Dar, '' AS SubDetailCode5_Dar, '' AS SubDetailName5_Dar, '' AS SubDetailCode6_Dar, '' AS SubDetailName6_Dar,
    Sdtl_D.SubDetailName AS SubDetailName_Dar, Sdtl_P.SubDetailCode AS SubDetailCode_Par, Sdtl_P.SubDetailName AS SubDetailName_Par, tblChkd.GCompanyID,
	tblTransChkd.RowId, ISNULL(MaxRowId, 1) AS MaxRowId, OwnerNationalId, OwnerMantaghe, OwnerChkdType, ChkdBabat
FROM  dbo.tblChkd LEFT OUTER JOIN
    dbo.tblTransChkd ON dbo.tblChkd.GChkdID = dbo.tblTransChkd.GChkdID LEFT OUTER JOIN 
	dbo.TransChkdMaster ON dbo.TransChkdMaster.GTransChkdMasterId = dbo.tblTransChkd.GTransChkdMasterId LEFT OUTER JOIN
    dbo.tblAccountNo ON dbo.tblAccountNo.GAccountId = dbo.tblChkd.GAccountId LEFT OUTER JOIN
    #Sdtl AS Sdtl_P ON dbo.tblChkd.GSubDetailId_Par = Sdtl_P.GSubDetailID LEFT OUTER JOIN
    #Sdtl AS Sdtl_D ON dbo.tblChkd.GSubDetailId_Dar = Sdtl_D.GSubDetailID OUTER APPLY
	(SELECT MAX(RowId) AS MaxRowId FROM dbo.tblTransChkd AS Trns WHERE Trns.GChkdID = dbo.tblChkd.GChkdID) AS Trn
WHERE ISNULL(dbo.tblTransChkd.OperKind, dbo.tblChkd.OperKind) = '99'";

            // The select text never names @GuCode, so only the prepended SdtlCond part of the
            // batch can make use of it.
            sqlcom.Parameters.AddWithValue("@GuCode", GuCode);
            IDataReader result = sqlcom.ExecuteReader();

            List<ChkdModel> lstOwner = new List<ChkdModel>();
            while (result.Read())
            {
                ChkdModel ow = new ChkdModel();
                // DBNull.ToString() yields an empty string, so each guarded parse skips NULL
                // columns and leaves the model's default in place. A non-null value that isn't
                // numeric would still throw from int.Parse.
                if (result["ChkdID"].ToString() != string.Empty) ow.ChkdID = int.Parse(result["ChkdID"].ToString());
                if (result["RowId"].ToString() != string.Empty) ow.RowId = int.Parse(result["RowId"].ToString());
                // This query applies ISNULL(MaxRowId, 1), so a check with no transition rows
                // reports 1 here rather than 0 as in the other selects.
                if (result["MaxRowId"].ToString() != string.Empty) ow.MaxRowId = int.Parse(result["MaxRowId"].ToString());
                if (result["GChkdID"].ToString() != string.Empty) ow.GChkdID = new Guid(result["GChkdID"].ToString());
                ow.CheckNo = result["CheckNo"].ToString();
                ow.SarDate = result["SarDate"].ToString();
                ow.BackNumber = result["BackNumber"].ToString();
                if (result["CheckPrice"].ToString() != string.Empty) ow.CheckPrice = decimal.Parse(result["CheckPrice"].ToString());
                ow.CheckFor = result["CheckFor"].ToString();
                ow.CheckSubject = result["CheckSubject"].ToString();
                ow.DaryaftDate = result["DaryaftDate"].ToString();
                ow.DarJarDate = result["DarJarDate"].ToString();
                ow.VosolDate = result["VosolDate"].ToString();
                if (result["GOperID"].ToString() != string.Empty) ow.GOperID = new Guid(result["GOperID"].ToString());
                if (result["OperKind"].ToString() != string.Empty) ow.OperKind = byte.Parse(result["OperKind"].ToString());

                // The default of 1 stays when DaryaftTypeCode is NULL: a NULL column gives 1,
                // while a stored 3 gives 3.
                ow.DaryaftTypeCode = 1;
                if (result["DaryaftTypeCode"].ToString() != string.Empty) ow.DaryaftTypeCode = byte.Parse(result["DaryaftTypeCode"].ToString());

                ow.CheckStatus = result["CheckStatus"].ToString();
                ow.CheckStatusName = result["CheckStatusName"].ToString();
                ow.HesabNo = result["HesabNo"].ToString();
                ow.BranchName = result["BranchName"].ToString();

                // These guid columns are tested against DBNull.Value directly instead of through
                // ToString; both forms skip NULLs.
                if (result["GSubDetailId_Dar"] != DBNull.Value) ow.GSubDetailId_Dar = new Guid(result["GSubDetailId_Dar"].ToString());
                ow.SubDetailCode_Dar = result["SubDetailCode_Dar"].ToString();
                ow.SubDetailName_Dar = result["SubDetailName_Dar"].ToString();

                if (result["GSubDetailId5_Dar"] != DBNull.Value) ow.GSubDetailId5_Dar = new Guid(result["GSubDetailId5_Dar"].ToString());
                ow.SubDetailCode5_Dar = result["SubDetailCode5_Dar"].ToString();
                ow.SubDetailName5_Dar = result["SubDetailName5_Dar"].ToString();

                if (result["GSubDetailId6_Dar"] != DBNull.Value) ow.GSubDetailId6_Dar = new Guid(result["GSubDetailId6_Dar"].ToString());
                ow.SubDetailCode6_Dar = result["SubDetailCode6_Dar"].ToString();
                ow.SubDetailName6_Dar = result["SubDetailName6_Dar"].ToString();

                if (result["GSubDetailId_Par"] != DBNull.Value) ow.GSubDetailId_Par = new Guid(result["GSubDetailId_Par"].ToString());
                ow.SubDetailCode_Par = result["SubDetailCode_Par"].ToString();
                ow.SubDetailName_Par = result["SubDetailName_Par"].ToString();

                ow.AccountName = result["AccountName"].ToString();

                if (result["GCashID"].ToString() != string.Empty) ow.GCashID = new Guid(result["GCashID"].ToString());
                if (result["GParID"].ToString() != string.Empty) ow.GParID = new Guid(result["GParID"].ToString());
                if (result["GDarJarID"].ToString() != string.Empty) ow.GDarJarID = new Guid(result["GDarJarID"].ToString());

                ow.OwnerNationalId = result["OwnerNationalId"].ToString();
                ow.OwnerMantaghe = result["OwnerMantaghe"].ToString();
                ow.OwnerChkdType = result["OwnerChkdType"].ToString();
                ow.ChkdBabat = result["ChkdBabat"].ToString();

                lstOwner.Add(ow);
            }
            // The reader is closed before the connection is handed on, because by default a
            // SqlConnection can't run another command while a reader on it is open.
            result.Close();
            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return lstOwner;
        }

        /// <summary>
        /// Returns a DataSet of check rows with fewer columns and no #Sdtl join. The filter here is
        /// on tblTransChkd.OperKind alone, so a check with no transition row has NULL there and
        /// drops out, unlike in SelectAll_First.
        /// </summary>
        public static DataSet SelectAll_FirstByDataSet(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "") 
        {
            string strSQL = @"SELECT dbo.tblChkd.ChkdID, dbo.tblChkd.GChkdID, dbo.tblChkd.CheckNo, dbo.tblChkd.SarDate, dbo.tblChkd.CheckPrice, dbo.tblChkd.CheckFor, dbo.tblChkd.CheckSubject, dbo.tblChkd.DaryaftDate, 
                      dbo.tblChkd.GOperID, dbo.tblChkd.OperKind, dbo.tblChkd.CheckStatus, dbo.tblChkd.HesabNo, dbo.tblChkd.BranchName, dbo.tblChkd.GCashID, dbo.tblChkd.GParID, 
                      dbo.tblChkd.GDarJarID, dbo.tblChkd.DarJarDate, dbo.tblChkd.BackNumber, dbo.tblTransChkd.CheckStatus AS CheckStatusName, dbo.tblTransChkd.GTransID, tblChkd.GCompanyID
                    FROM   dbo.tblChkd LEFT OUTER JOIN dbo.tblTransChkd ON dbo.tblChkd.GChkdID = dbo.tblTransChkd.GChkdID LEFT OUTER JOIN
                           dbo.TransChkdMaster ON dbo.tblTransChkd.GTransChkdMasterId = dbo.TransChkdMaster.GTransChkdMasterId
                    WHERE  tblTransChkd.OperKind= '99'";

            SqlCommand sqlComm = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlComm.CommandText = strSQL;

            DataSet DS = DpaConnectionManager.ExecuteDataset(sqlComm);
            DpaConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);

            return DS;
        }
        #endregion

        #region SelectAllByTransChkdMasterId
        public static List<ChkdModel> SelectAllByTransChkdMasterId(Guid GTransMasterID, byte OperKind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // MaxRowId falls back to 0 here when the check has no transition rows.
            sqlcom.CommandText = @"SELECT View_Chkd2.*, ISNULL(MaxRowId, 0) AS MaxRowId, tblDaryaft.[Description] AS DaryaftDesc
FROM View_Chkd2 LEFT OUTER JOIN 
	tblDaryaft ON View_Chkd2.GOperID = tblDaryaft.GDaryaftID OUTER APPLY
	(SELECT MAX(RowId) AS MaxRowId FROM tblTransChkd WHERE GChkdID = View_Chkd2.GChkdID) AS Trns
WHERE GTransChkdMasterId = @GTransMasterID AND (OperKind = @OperKind OR @OperKind = 0)";

            sqlcom.Parameters.AddWithValue("@GTransMasterID", GTransMasterID);
            sqlcom.Parameters.AddWithValue("@OperKind", OperKind);
            IDataReader result = sqlcom.ExecuteReader();

            List<ChkdModel> lstOwner = new List<ChkdModel>();
            while (result.Read())
            {
                // ConvertDataRowToObject maps the shared columns; DaryaftDesc exists only in this
                // query's result, so it is set separately.
                ChkdModel ow = ConvertDataRowToObject(result);

                ow.DaryaftDesc = result["DaryaftDesc"].ToString();

                lstOwner.Add(ow);
            }
            result.Close();
            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return lstOwner;
        }
        #endregion

        #region SelectByChkdPrice
        /// <summary>
        /// Finds a check in one transition master with exactly the given OperKind and CheckPrice.
        /// Unlike SelectAllByTransChkdMasterId, 0 is not a wildcard here and matches only rows
        /// stored with 0.
        /// </summary>
        public static ChkdModel SelectByChkdPrice(Guid GTransMasterID, byte OperKind, decimal ChkdPrice, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = @"SELECT View_Chkd2.*, ISNULL(MaxRowId, 0) AS MaxRowId
FROM View_Chkd2 OUTER APPLY
	(SELECT MAX(RowId) AS MaxRowId FROM tblTransChkd WHERE GChkdID = View_Chkd2.GChkdID) AS Trns
WHERE GTransChkdMasterId = @GTransMasterID AND OperKind = @OperKind AND CheckPrice = @ChkdPrice";

            sqlcom.Parameters.AddWithValue("@GTransMasterID", GTransMasterID);
            sqlcom.Parameters.AddWithValue("@OperKind", OperKind);
            sqlcom.Parameters.AddWithValue("@ChkdPrice", ChkdPrice);
            IDataReader result = sqlcom.ExecuteReader();

            // With no match the caller gets a fresh default ChkdModel, not null. With several
            // matches only the first row read is used, and since the query has no ORDER BY, which
            // row that is isn't fixed.
            ChkdModel ow = new ChkdModel();
            if (result.Read())
                ow = ConvertDataRowToObject(result);

            result.Close();
            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return ow;
        }
        #endregion

        #region SelectAllByStatus
        /// <summary>
        /// Lists checks that match a caller-supplied SQL condition, optionally limited to one cash
        /// box, joined to cash box, bank account, sub-detail and first receipt-detail data.
        /// Condition is pasted verbatim inside parentheses in the WHERE clause, so it must be a
        /// complete boolean expression over the joined tables' columns. The INNER JOIN to Cash
        /// keeps only checks whose GCashID matches a Cash row.
        /// </summary>
        public static List<ChkdModel> SelectAllByStatus(string Condition, Guid GuCode, Guid GCashId = new Guid(), SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The nested join attaches, per receipt, only the DaryaftDetail row with the smallest
            // DaryaftDetailID and that row's #Sdtl name; when no such chain matches, SubDetailName
            // falls back to a fixed label. DISTINCT merges the copies the tblTransChkd join would
            // produce, since none of that table's columns are selected and RowId is the constant
            // 0.
            sqlcom.CommandText = DPA.CommonLibrary.AHelper.SdtlCond + 
            @"SELECT DISTINCT 
    dbo.tblChkd.ChkdID, dbo.tblChkd.GChkdID, dbo.tblChkd.CheckNo, dbo.tblChkd.SarDate, dbo.tblChkd.CheckPrice, dbo.tblChkd.CheckFor, dbo.tblChkd.CheckSubject, dbo.tblChkd.DaryaftDate, 
    dbo.tblChkd.GOperID, dbo.tblChkd.OperKind, dbo.tblChkd.CheckStatus, dbo.Cash.GAccID, dbo.Cash.GTafzilID, dbo.Cash.GTafzilID5, dbo.Cash.GTafzilID6, dbo.Cash.GAccDarID, 
    dbo.Cash.GDarTafzilID, dbo.Cash.GDarTafzilID5, dbo.Cash.GDarTafzilID6, dbo.tblChkd.GCashID, ISNULL(Sdtl.SubDetailName, N'اول دوره') AS SubDetailName, 
    dbo.tblChkd.BackNumber, dbo.tblChkd.HesabNo, dbo.tblChkd.BranchName, dbo.tblChkd.GParID, dbo.tblChkd.GDarJarID, dbo.tblChkd.DarJarDate, 
    dbo.tblChkd.VosolDate, dbo.tblChkd.GAccountId, dbo.Cash.CashName, dbo.tblAccountNo.AccountNo, dbo.tblAccountNo.AccountName, dbo.tblAccountNo.Description, 
    dbo.tblAccountNo.GAccID AS GAccountNoAccID, dbo.tblAccountNo.GBankID, dbo.tblAccountNo.GDarjID, dbo.tblAccountNo.GAccSubDetailID4, dbo.tblAccountNo.GAccSubDetailID5, 
	dbo.tblAccountNo.GAccSubDetailID6, dbo.tblAccountNo.GBankSubDetailID4, dbo.tblAccountNo.GBankSubDetailID5, dbo.tblAccountNo.GBankSubDetailID6, dbo.tblAccountNo.GDarjSubDetailID4, 
	dbo.tblAccountNo.GDarjSubDetailID5, dbo.tblAccountNo.GDarjSubDetailID6, dbo.tblAccountNo.BankTypeId, dbo.tblChkd.NaghdDate, dbo.tblChkd.VakhastFromBankDate, 
	dbo.tblChkd.ReturnFromCustomerDate, dbo.tblChkd.VakhastFromCustomerDate,  dbo.tblChkd.ReturnToCustomerDate, dbo.tblChkd.GSubDetailId_Dar, dbo.tblChkd.GSubDetailId5_Dar, 
	dbo.tblChkd.GSubDetailId6_Dar, dbo.tblChkd.GSubDetailId_Par, SdtlD4.SubDetailCode AS SubDetailCode_Dar, SdtlD4.SubDetailName AS SubDetailName_Dar, 
	SdtlD5.SubDetailCode AS SubDetailCode5_Dar, SdtlD5.SubDetailName AS SubDetailName5_Dar, SdtlD6.SubDetailCode AS SubDetailCode6_Dar, SdtlD6.SubDetailName AS SubDetailName6_Dar, 
	Sdtl_2.SubDetailCode AS SubDetailCode_Par, Sdtl_2.SubDetailName AS SubDetailName_Par, dbo.Cash.GAccVakhId, dbo.Cash.GVakhTafzilId, dbo.Cash.GVakhTafzilId5, 
	dbo.Cash.GVakhTafzilId6, tblChkd.GCompanyID, dbo.tblChkd.DaryaftTypeCode, dbo.tblChkd.IsRegSayad, dbo.tblChkd.SayadDate, dbo.tblChkd.SayadPeygiriNo, dbo.tblChkd.SayadDesc, 
    OwnerNationalId, OwnerChkdType, ChkdBabat, OwnerMantaghe, 0 AS RowId, ISNULL(MaxRowId, 0) AS MaxRowId, dbo.tblChkd.LockDate, dbo.tblChkd.CashDate, dbo.tblChkd.OrginalSarDate
FROM  dbo.tblChkd INNER JOIN
    dbo.Cash ON dbo.tblChkd.GCashID = dbo.Cash.GCashID LEFT OUTER JOIN 
	dbo.tblSubDetailGroup AS SdtlD4 ON SdtlD4.GSubDetailID = dbo.tblChkd.GSubDetailId_Dar LEFT OUTER JOIN
	dbo.tblSubDetailGroup AS SdtlD5 ON SdtlD5.GSubDetailID = dbo.tblChkd.GSubDetailId5_Dar LEFT OUTER JOIN
	dbo.tblSubDetailGroup AS SdtlD6 ON SdtlD6.GSubDetailID = dbo.tblChkd.GSubDetailId6_Dar LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS Sdtl_2 ON dbo.tblChkd.GSubDetailId_Par = Sdtl_2.GSubDetailID LEFT OUTER JOIN
    dbo.tblAccountNo ON dbo.tblChkd.GAccountId = dbo.tblAccountNo.GAccountId LEFT OUTER JOIN
        (SELECT GDaryaftID, GTafzilID FROM dbo.DaryaftDetail AS DaryaftDetail_1 WHERE DaryaftDetailID = (SELECT MIN(DaryaftDetailID) FROM dbo.DaryaftDetail WHERE GDaryaftID = DaryaftDetail_1.GDaryaftID)) AS DaryaftDetail INNER JOIN
    dbo.tblDaryaft ON DaryaftDetail.GDaryaftID = dbo.tblDaryaft.GDaryaftID INNER JOIN
    #Sdtl AS Sdtl ON DaryaftDetail.GTafzilID = Sdtl.GSubDetailID ON 
    dbo.tblChkd.GOperID = dbo.tblDaryaft.GDaryaftID LEFT OUTER JOIN
    dbo.tblTransChkd ON dbo.tblChkd.GChkdID = dbo.tblTransChkd.GChkdID OUTER APPLY
    (SELECT MAX(RowId) AS MaxRowId FROM dbo.tblTransChkd WHERE GChkdID = dbo.tblChkd.GChkdID) AS Trn 
WHERE (" + Condition + @")
    AND (dbo.tblChkd.GCashId = @GCashId OR @GCashId IS NULL)";
            // As in SelectAll_First, @GuCode isn't named in the select text and can only be used
            // by the prepended SdtlCond part.
            sqlcom.Parameters.AddWithValue("@GuCode", GuCode);
            // An empty Guid, which is the default, is sent as NULL. That makes '@GCashId IS NULL'
            // true, so checks of every cash box are returned; any other value restricts the result
            // to that cash box.
            if (GCashId != new Guid()) sqlcom.Parameters.AddWithValue("@GCashId", GCashId);
            else sqlcom.Parameters.AddWithValue("@GCashId", DBNull.Value);

            IDataReader result = sqlcom.ExecuteReader();

            List<ChkdModel> lstOwner = new List<ChkdModel>();
            while (result.Read())
            {
                ChkdModel ow = ConvertDataRowToObject(result);

                // RowId becomes the next transition number after the MaxRowId the converter read.
                // MaxRowId 3 gives RowId 4, and a check with no transitions (0 through ISNULL)
                // gives 1.
                ow.RowId = ow.MaxRowId + 1;

                lstOwner.Add(ow);
            }
            result.Close();
            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return lstOwner;
        }
        #endregion

        #region GetCheckReport
        /// <summary>
        /// Builds the check report for a SarDate range. It returns only checks whose status is
        /// blank, '1', '5' or '6'. Each row gets a status label from the CASE over blank and codes
        /// '0' to '6', plus a party name taken from the first receipt detail.
        /// </summary>
        public static List<ChkdModel> SelectAllBySarDate(string fromDate, string toDate, System.Guid GTafzilID, int nextRooz, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // BETWEEN compares SarDate with the two string parameters as text and includes both
            // ends, so the stored and passed dates must share one fixed format for the range to
            // hold. The RIGHT OUTER JOIN keeps checks that have no receipt, and for those the name
            // falls back to CheckSubject. Names A, B and C join to "A / B / C", and a missing
            // level-6 name gives "A / B". GCashID and GAccountId are selected as empty literals.
            string strSQL =
              @"SELECT CASE ISNULL(LTRIM(RTRIM(CheckStatus)), '') 
    WHEN '' THEN N'نزد صندوق' WHEN '0' THEN N'خرج شده' WHEN '1' THEN N'درجریان وصول' WHEN '2' THEN N'وصول شده' WHEN '3' THEN N'وصول شده کلر' WHEN '4' THEN
    N'برگشت به مشتری' WHEN '5' THEN N'واخواست از مشتری' WHEN '6' THEN N'واخواست از بانک' END AS EndStatusName, dbo.tblChkd.GChkdID, dbo.tblChkd.CheckNo, dbo.tblChkd.SarDate, dbo.tblChkd.CheckPrice, dbo.tblChkd.CheckFor, 
    dbo.tblChkd.CheckSubject, dbo.tblChkd.DaryaftDate, dbo.tblChkd.GOperID, dbo.tblChkd.OperKind, dbo.tblChkd.CheckStatus, dbo.tblChkd.HesabNo, 
    dbo.tblChkd.BranchName, '' AS GCashID, dbo.tblChkd.GParID, dbo.tblChkd.GDarJarID, dbo.tblChkd.DarJarDate, dbo.tblChkd.BackNumber, dbo.tblChkd.VosolDate, 
    '' AS GAccountId, DaryaftDetail.GTafzilID, ISNULL(dbo.tblSubDetailGroup.SubDetailName, dbo.tblChkd.CheckSubject) + 
    ISNULL(' / ' + Sdtl_1.SubDetailName, '') + ISNULL(' / ' + Sdtl_2.SubDetailName, '') AS SubDetailName, tblChkd.DaryaftTypeCode,
    IsRegSayad, SayadDate, SayadPeygiriNo, SayadDesc, OwnerNationalId, OwnerChkdType, ChkdBabat, OwnerMantaghe
FROM  (SELECT GDaryaftID, GTafzilID, GTafzilID5, GTafzilID6 FROM dbo.DaryaftDetail AS DaryaftDetail_1 WHERE DaryaftDetailID = (SELECT MIN(DaryaftDetailID) FROM dbo.DaryaftDetail WHERE GDaryaftID = DaryaftDetail_1.GDaryaftID)) AS DaryaftDetail INNER JOIN
    dbo.tblDaryaft ON DaryaftDetail.GDaryaftID = dbo.tblDaryaft.GDaryaftID INNER JOIN
    dbo.tblSubDetailGroup ON DaryaftDetail.GTafzilID = dbo.tblSubDetailGroup.GSubDetailID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS Sdtl_2 ON DaryaftDetail.GTafzilID6 = Sdtl_2.GSubDetailID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS Sdtl_1 ON DaryaftDetail.GTafzilID5 = Sdtl_1.GSubDetailID RIGHT OUTER JOIN
    dbo.tblChkd ON dbo.tblDaryaft.GDaryaftID = dbo.tblChkd.GOperID
WHERE  (ISNULL(RTRIM(LTRIM(dbo.tblChkd.CheckStatus)), '') = '' OR dbo.tblChkd.CheckStatus = '1'  OR dbo.tblChkd.CheckStatus = '5' OR dbo.tblChkd.CheckStatus = '6') 
        AND tblChkd.SarDate BETWEEN @FromDate AND @ToDate ";
            // The party filter is appended only for a non-empty Guid and tests all three detail
            // levels. Checks without a receipt have NULL in these columns, so they drop out
            // whenever the filter is on.
            if (GTafzilID != new System.Guid()) strSQL += " AND (GTafzilID = @GTafzilID OR GTafzilID5 = @GTafzilID OR GTafzilID6 = @GTafzilID) ";

            SqlCommand sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = strSQL;
            sqlcom.Parameters.AddWithValue("@FromDate", fromDate);
            sqlcom.Parameters.AddWithValue("@ToDate", toDate);
            // The parameter is added under the same test as the SQL text, so the text and its
            // parameters stay in step.
            if (GTafzilID != new System.Guid()) sqlcom.Parameters.AddWithValue("@GTafzilID", GTafzilID);
            IDataReader result = sqlcom.ExecuteReader();

            List<ChkdModel> lstOwner = new List<ChkdModel>();
            while (result.Read())
                lstOwner.Add(ConvertDataRowToObject_Report(result));

            result.Close();
            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);

            return lstOwner;
        }
        #endregion

        #region ReturnToBaseStatus_RemoveCheckKarmozd
        /// <summary>
        /// Writes the model's CheckStatus back to the check with the given GChkdID and clears its
        /// GParID and GSubDetailId_Par; every other column is left unchanged. A GChkdID that
        /// matches no row updates nothing and raises no error.
        /// </summary>
        public static void ReturnToBaseStatus(ChkdModel ChkD, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlcom.CommandText = "UPDATE tblChkd SET CheckStatus = @CheckStatus, GParID = NULL, GSubDetailId_Par = NULL Where GChkdID = @GChkdID ";
            sqlcom.Parameters.AddWithValue("@CheckStatus", ChkD.CheckStatus);
            sqlcom.Parameters.AddWithValue("@GChkdID", ChkD.GChkdID);
            sqlcom.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
        }
        #endregion

        #region Select
        /// <summary>
        /// Lists the checks of one operation from View_Chkd, each with the highest transition
        /// number recorded for it.
        /// </summary>
        public static List<ChkdModel> SelectByOperID(Guid GOperID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = @"SELECT View_Chkd.*, 0 AS RowId, ISNULL(MaxRowId, 0) AS MaxRowId
FROM View_Chkd OUTER APPLY 
	(SELECT MAX(RowId) AS MaxRowId FROM tblTransChkd WHERE GChkdID = View_Chkd.GChkdID) AS Trns
WHERE GOperID = @GOperID";
            sqlcom.Parameters.AddWithValue("@GOperID", GOperID);
            IDataReader result = sqlcom.ExecuteReader();
            List<ChkdModel> lstOwner = new List<ChkdModel>();
            while (result.Read()) {
                ChkdModel ow = ConvertDataRowToObject(result);
                // The SQL returns 0 as RowId, and this line replaces it with 1 on every model read
                // here.
                ow.RowId= 1;
                lstOwner.Add(ow);
            }

            result.Close();
            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return lstOwner;
        }

        /// <summary>
        /// Looks for another check with the same BackNumber in the same financial year, skipping
        /// the check given by GChkdID so that the check being edited doesn't match itself. The year
        /// test compares the first four characters of DaryaftDate with the int parameter. SQL
        /// Server converts that text to int for the comparison, so a non-numeric prefix raises a
        /// conversion error.
        /// </summary>
        public static ChkdModel SelectByBackNumber(string BackNumber, Guid GChkdID, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = @"SELECT *, 0 AS RowId, 0 AS MaxRowId FROM View_Chkd
WHERE BackNumber = @BackNumber AND GChkdId <> @GChkdID AND SUBSTRING(DaryaftDate, 1, 4) = @FinancialYear";
            sqlcom.Parameters.AddWithValue("@BackNumber", BackNumber);
            sqlcom.Parameters.AddWithValue("@GChkdId", GChkdID);
            sqlcom.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            IDataReader result = sqlcom.ExecuteReader();
            // When nothing matches, the result is a default ChkdModel, not null, so callers can
            // tell "none found" only from the model's contents.
            ChkdModel ow = new ChkdModel();
            if (result.Read()) ow = ConvertDataRowToObject(result);

            result.Close();
            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return ow;
        }

        /// <summary>
        /// Reports whether any check with a blank or NULL status has a SarDate within the inclusive
        /// text range.
        /// </summary>
        public static bool ExistChkdCash(string fromDate, string toDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = @"SELECT TOP 1 1 FROM tblChkd WHERE LTRIM(RTRIM(ISNULL(CheckStatus, ''))) = '' AND SarDate BETWEEN @FromDate And @ToDate";
            sqlcom.Parameters.AddWithValue("@FromDate", fromDate);
            sqlcom.Parameters.AddWithValue("@ToDate", toDate);
            object result = sqlcom.ExecuteScalar();
            bool exist = false;
            // ExecuteScalar returns null when no row matches, so only a returned 1 sets the flag.
            if (result != null && result.ToString() == "1") exist = true;

            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return exist;
        }
        #endregion
    }
}
