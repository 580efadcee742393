/*
 * Reads and writes payment-request detail rows in SQL Server through DpaConnectionManager. That
 * helper builds each command from an optional caller connection and transaction, and each method
 * calls it again at the end with the command's connection and that same transaction. Inserts, the
 * parent-id select and delete, and the status query go through stored procedures, while status
 * changes and payment-link changes use inline UPDATE text. Every reading method passes its rows
 * through ConvertDataRowToObject, so each of those procedures must return the full set of columns
 * that method names. The three payment-link methods set, clear or move the GPardakhtId column on
 * all matching detail rows in one statement.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;
using System.Collections.Generic;
using System.Data.OleDb;
using DPA.CommonLibrary;

namespace CaldaNia
{
    /// <summary>
    /// Has only static members and no fields, so no state is kept between calls; each call builds
    /// and finishes its own command.
    /// </summary>
    public sealed class RequestPardakhtDetailDAL
    {
        /// <summary>
        /// Maps the reader's current row by column name, so the caller must already have called
        /// Read and the result set must contain every column named below, or the indexer throws.
        /// Guid, decimal and byte fields are set only when the column is not DBNull and otherwise
        /// keep the model's defaults. String fields are always assigned, and a DBNull becomes an
        /// empty string through ToString.
        /// </summary>
        private static RequestPardakhtDetailModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            RequestPardakhtDetailModel RequestPardakhtDetail = new RequestPardakhtDetailModel();

            // Guid columns are read through their text form and rebuilt with the Guid constructor,
            // which accepts the hyphenated text that a uniqueidentifier value produces.
            if (iDataReader["RequestPardakhtDetailId"] != DBNull.Value) RequestPardakhtDetail.RequestPardakhtDetailId = new Guid(iDataReader["RequestPardakhtDetailId"].ToString());
            if (iDataReader["RequestPardakhtId"] != DBNull.Value) RequestPardakhtDetail.RequestPardakhtId = new Guid(iDataReader["RequestPardakhtId"].ToString());
            // Number, date and time columns of this kind are kept as strings exactly as the
            // database formats them; nothing here parses or validates dates.
            RequestPardakhtDetail.RequestPardakhtNo = iDataReader["RequestPardakhtNo"].ToString();
            RequestPardakhtDetail.RequestPardakhtDate = iDataReader["RequestPardakhtDate"].ToString();
            RequestPardakhtDetail.RequestPardakhtTime = iDataReader["RequestPardakhtTime"].ToString();
            RequestPardakhtDetail.RequestPardakhtDesc = iDataReader["RequestPardakhtDesc"].ToString();
            RequestPardakhtDetail.BranchName = iDataReader["BranchName"].ToString();

            RequestPardakhtDetail.RpdDate = iDataReader["RpdDate"].ToString();
            RequestPardakhtDetail.Babat = iDataReader["Babat"].ToString();
            // Decimals are formatted with ToString and parsed back with decimal.Parse, and both
            // steps use the current culture, so the decimal separator matches and the value
            // survives the round trip.
            if (iDataReader["Price"] != DBNull.Value) RequestPardakhtDetail.Price = decimal.Parse(iDataReader["Price"].ToString());
            if (iDataReader["CurrencyPrice"] != DBNull.Value) RequestPardakhtDetail.CurrencyPrice = decimal.Parse(iDataReader["CurrencyPrice"].ToString());
            if (iDataReader["GCurrencyTypeId"] != DBNull.Value) RequestPardakhtDetail.GCurrencyTypeId = new Guid(iDataReader["GCurrencyTypeId"].ToString());
            RequestPardakhtDetail.CurrencyTypeName = iDataReader["CurrencyTypeName"].ToString();

            if (iDataReader["CurrencyRate"] != DBNull.Value) RequestPardakhtDetail.CurrencyRate = decimal.Parse(iDataReader["CurrencyRate"].ToString());
            if (iDataReader["GSubDetailId"] != DBNull.Value) RequestPardakhtDetail.GSubDetailId = new Guid(iDataReader["GSubDetailId"].ToString());
            RequestPardakhtDetail.SubDetailCode = iDataReader["SubDetailCode"].ToString();
            RequestPardakhtDetail.SubDetailName = iDataReader["SubDetailName"].ToString();

            if (iDataReader["GRequestBuyId"] != DBNull.Value) RequestPardakhtDetail.GRequestBuyId = new Guid(iDataReader["GRequestBuyId"].ToString());
            RequestPardakhtDetail.RequestBuyNo = iDataReader["RequestBuyNo"].ToString();
            RequestPardakhtDetail.RequestBuyCustName = iDataReader["RequestBuyCustName"].ToString();
            if (iDataReader["GPreFactorMasterId"] != DBNull.Value) RequestPardakhtDetail.GPreFactorMasterId = new Guid(iDataReader["GPreFactorMasterId"].ToString());
            // The PreFactorMasterNo property is filled from the column named PreFactorNo, so a
            // rename on either side must keep this pairing.
            RequestPardakhtDetail.PreFactorMasterNo = iDataReader["PreFactorNo"].ToString();
            RequestPardakhtDetail.PreFactorCustName = iDataReader["PreFactorCustName"].ToString();
            if (iDataReader["GTankhahCostId"] != DBNull.Value) RequestPardakhtDetail.GTankhahCostId = new Guid(iDataReader["GTankhahCostId"].ToString());
            RequestPardakhtDetail.TankhahCostNo = iDataReader["TankhahCostNo"].ToString();
            RequestPardakhtDetail.TankhahName = iDataReader["TankhahName"].ToString();

            if (iDataReader["MasrafUnitId"] != DBNull.Value) RequestPardakhtDetail.MasrafUnitId = new Guid(iDataReader["MasrafUnitId"].ToString());
            RequestPardakhtDetail.MasrafUnitCode = iDataReader["MasrafUnitCode"].ToString();
            RequestPardakhtDetail.MasrafUnitName = iDataReader["MasrafUnitName"].ToString();

            if (iDataReader["CenterProjectId1"] != DBNull.Value) RequestPardakhtDetail.CenterProjectId1 = new Guid(iDataReader["CenterProjectId1"].ToString());
            RequestPardakhtDetail.VcpCode1 = iDataReader["VcpCode1"].ToString();
            RequestPardakhtDetail.VcpName1 = iDataReader["VcpName1"].ToString();
            if (iDataReader["CenterProjectId2"] != DBNull.Value) RequestPardakhtDetail.CenterProjectId2 = new Guid(iDataReader["CenterProjectId2"].ToString());
            RequestPardakhtDetail.VcpCode2 = iDataReader["VcpCode2"].ToString();
            RequestPardakhtDetail.VcpName2 = iDataReader["VcpName2"].ToString();

            RequestPardakhtDetail.RequestPardakhtDetailDesc = iDataReader["RequestPardakhtDetailDesc"].ToString();
            // byte.Parse throws OverflowException if the status column holds a value below 0 or
            // above 255.
            if (iDataReader["RequestPardakhtStatusCode"] != DBNull.Value) RequestPardakhtDetail.RequestPardakhtStatusCode = byte.Parse(iDataReader["RequestPardakhtStatusCode"].ToString());
            RequestPardakhtDetail.RequestPardakhtStatusName = iDataReader["RequestPardakhtStatusName"].ToString();

            if (iDataReader["GPardakhtId"] != DBNull.Value) RequestPardakhtDetail.GPardakhtId = new Guid(iDataReader["GPardakhtId"].ToString());
            RequestPardakhtDetail.PardakhtNo = iDataReader["PardakhtNo"].ToString();
            RequestPardakhtDetail.PardakhtDate = iDataReader["PardakhtDate"].ToString();
            if (iDataReader["CashPrice"] != DBNull.Value) RequestPardakhtDetail.CashPrice = decimal.Parse(iDataReader["CashPrice"].ToString());
            if (iDataReader["ChequePrice"] != DBNull.Value) RequestPardakhtDetail.ChequePrice = decimal.Parse(iDataReader["ChequePrice"].ToString());
            if (iDataReader["BankPrice"] != DBNull.Value) RequestPardakhtDetail.BankPrice = decimal.Parse(iDataReader["BankPrice"].ToString());

            if (iDataReader["GSaleRequestId"] != DBNull.Value) RequestPardakhtDetail.GSaleRequestId = new Guid(iDataReader["GSaleRequestId"].ToString());
            RequestPardakhtDetail.SaleRequestNo = iDataReader["SaleRequestNo"].ToString();
            RequestPardakhtDetail.SaleRequestName = iDataReader["SaleRequestName"].ToString();

            RequestPardakhtDetail.OkMgrDesc = iDataReader["OkMgrDesc"].ToString();
            RequestPardakhtDetail.ApproveMgrDesc = iDataReader["ApproveMgrDesc"].ToString();
            RequestPardakhtDetail.CardNo = iDataReader["CardNo"].ToString();
            RequestPardakhtDetail.OwnerName = iDataReader["OwnerName"].ToString();
            RequestPardakhtDetail.ShebaNo = iDataReader["ShebaNo"].ToString();
            RequestPardakhtDetail.AccountNo = iDataReader["AccountNo"].ToString();

            if (iDataReader["GOkBy"] != DBNull.Value) RequestPardakhtDetail.GOkBy = new Guid(iDataReader["GOkBy"].ToString());
            RequestPardakhtDetail.OkByName = iDataReader["OkByName"].ToString();
            RequestPardakhtDetail.OkDate = iDataReader["OkDate"].ToString();
            if (iDataReader["GApproveBy"] != DBNull.Value) RequestPardakhtDetail.GApproveBy = new Guid(iDataReader["GApproveBy"].ToString());
            RequestPardakhtDetail.ApproveByName = iDataReader["ApproveByName"].ToString();
            RequestPardakhtDetail.ApproveDate = iDataReader["ApproveDate"].ToString();
            if (iDataReader["GEbtalBy"] != DBNull.Value) RequestPardakhtDetail.GEbtalBy = new Guid(iDataReader["GEbtalBy"].ToString());
            RequestPardakhtDetail.EbtalByName = iDataReader["EbtalByName"].ToString();
            RequestPardakhtDetail.EbtalDate = iDataReader["EbtalDate"].ToString();
            return RequestPardakhtDetail;
        }

        /// <summary>
        /// Adds one detail row through usp_RequestPardakhtDetailInsert and returns the Guid that
        /// the procedure yields as its scalar result. The detail's own id is never sent, so that id
        /// comes from the procedure. Default Guids become SQL NULL and null strings become empty
        /// strings, while the decimals and the status code are passed unchanged with no NULL
        /// mapping.
        /// </summary>
        public static Guid Insert(RequestPardakhtDetailModel RequestPardakhtDetail, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_RequestPardakhtDetailInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            // Comparing with new Guid() treats the default value as unset, so a detail with no
            // parent id is sent with a NULL parent rather than a key that refers to nothing.
            if (RequestPardakhtDetail.RequestPardakhtId == new Guid()) cmd.Parameters.AddWithValue("@RequestPardakhtId", DBNull.Value); else cmd.Parameters.AddWithValue("@RequestPardakhtId", RequestPardakhtDetail.RequestPardakhtId);
            // Null text is sent as an empty string because a stored-procedure parameter whose
            // value is null counts as not supplied, and the call would be rejected.
            if (RequestPardakhtDetail.RpdDate == null) cmd.Parameters.AddWithValue("@RpdDate", ""); else cmd.Parameters.AddWithValue("@RpdDate", RequestPardakhtDetail.RpdDate);
            if (RequestPardakhtDetail.Babat == null) cmd.Parameters.AddWithValue("@Babat", ""); else cmd.Parameters.AddWithValue("@Babat", RequestPardakhtDetail.Babat);

            cmd.Parameters.AddWithValue("@Price", RequestPardakhtDetail.Price);
            cmd.Parameters.AddWithValue("@CurrencyPrice", RequestPardakhtDetail.CurrencyPrice);
            if (RequestPardakhtDetail.GCurrencyTypeId == new Guid()) cmd.Parameters.AddWithValue("@GCurrencyTypeId", DBNull.Value); else cmd.Parameters.AddWithValue("@GCurrencyTypeId", RequestPardakhtDetail.GCurrencyTypeId);
            cmd.Parameters.AddWithValue("@CurrencyRate", RequestPardakhtDetail.CurrencyRate);

            if (RequestPardakhtDetail.GSubDetailId == new Guid()) cmd.Parameters.AddWithValue("@GSubDetailId", DBNull.Value); else cmd.Parameters.AddWithValue("@GSubDetailId", RequestPardakhtDetail.GSubDetailId);

            if (RequestPardakhtDetail.GRequestBuyId == new Guid()) cmd.Parameters.AddWithValue("@GRequestBuyId", DBNull.Value); else cmd.Parameters.AddWithValue("@GRequestBuyId", RequestPardakhtDetail.GRequestBuyId);
            if (RequestPardakhtDetail.GPreFactorMasterId == new Guid()) cmd.Parameters.AddWithValue("@GPreFactorMasterId", DBNull.Value); else cmd.Parameters.AddWithValue("@GPreFactorMasterId", RequestPardakhtDetail.GPreFactorMasterId);
            if (RequestPardakhtDetail.GTankhahCostId == new Guid()) cmd.Parameters.AddWithValue("@GTankhahCostId", DBNull.Value); else cmd.Parameters.AddWithValue("@GTankhahCostId", RequestPardakhtDetail.GTankhahCostId);

            if (RequestPardakhtDetail.CenterProjectId1 == new Guid()) cmd.Parameters.AddWithValue("@CenterProjectId1", DBNull.Value); else cmd.Parameters.AddWithValue("@CenterProjectId1", RequestPardakhtDetail.CenterProjectId1);
            if (RequestPardakhtDetail.CenterProjectId2 == new Guid()) cmd.Parameters.AddWithValue("@CenterProjectId2", DBNull.Value); else cmd.Parameters.AddWithValue("@CenterProjectId2", RequestPardakhtDetail.CenterProjectId2);

            if (RequestPardakhtDetail.MasrafUnitId == new Guid()) cmd.Parameters.AddWithValue("@MasrafUnitId", DBNull.Value); else cmd.Parameters.AddWithValue("@MasrafUnitId", RequestPardakhtDetail.MasrafUnitId);

            if (RequestPardakhtDetail.RequestPardakhtDetailDesc == null) cmd.Parameters.AddWithValue("@RequestPardakhtDetailDesc", ""); else cmd.Parameters.AddWithValue("@RequestPardakhtDetailDesc", RequestPardakhtDetail.RequestPardakhtDetailDesc);
            cmd.Parameters.AddWithValue("@RequestPardakhtStatusCode", RequestPardakhtDetail.RequestPardakhtStatusCode);

            if (RequestPardakhtDetail.PardakhtDate == null) cmd.Parameters.AddWithValue("@PardakhtDate", ""); else cmd.Parameters.AddWithValue("@PardakhtDate", RequestPardakhtDetail.PardakhtDate);
            cmd.Parameters.AddWithValue("@CashPrice", RequestPardakhtDetail.CashPrice);
            cmd.Parameters.AddWithValue("@ChequePrice", RequestPardakhtDetail.ChequePrice);
            cmd.Parameters.AddWithValue("@BankPrice", RequestPardakhtDetail.BankPrice);

            if (RequestPardakhtDetail.OwnerName == null) cmd.Parameters.AddWithValue("@OwnerName", ""); else cmd.Parameters.AddWithValue("@OwnerName", RequestPardakhtDetail.OwnerName);
            if (RequestPardakhtDetail.ShebaNo == null) cmd.Parameters.AddWithValue("@ShebaNo", ""); else cmd.Parameters.AddWithValue("@ShebaNo", RequestPardakhtDetail.ShebaNo);
            if (RequestPardakhtDetail.AccountNo == null) cmd.Parameters.AddWithValue("@AccountNo", ""); else cmd.Parameters.AddWithValue("@AccountNo", RequestPardakhtDetail.AccountNo);
            if (RequestPardakhtDetail.CardNo == null) cmd.Parameters.AddWithValue("@CardNo", ""); else cmd.Parameters.AddWithValue("@CardNo", RequestPardakhtDetail.CardNo);

            if (RequestPardakhtDetail.GSaleRequestId == new Guid()) cmd.Parameters.AddWithValue("@GSaleRequestId", DBNull.Value); else cmd.Parameters.AddWithValue("@GSaleRequestId", RequestPardakhtDetail.GSaleRequestId);

            // ExecuteScalar returns the first column of the first row; that value must be a
            // uniqueidentifier or its text form, or the Guid constructor throws FormatException.
            Guid Result = new Guid(Convert.ToString(cmd.ExecuteScalar()));
            // The result is already held in Result before CloseConnection runs, so whatever the
            // helper does with the connection cannot affect the returned id.
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Result;
        }

        /// <summary>
        /// Returns every detail row the procedure finds for one parent id, in the order the
        /// procedure returns them; no match gives an empty list, never null.
        /// </summary>
        public static List<RequestPardakhtDetailModel> SelectByRequestPardakhtId(Guid RequestPardakhtId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_RequestPardakhtDetailSelectByRequestPardakhtId";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@RequestPardakhtId", RequestPardakhtId);
            IDataReader iDataReader = cmd.ExecuteReader();
            List<RequestPardakhtDetailModel> lst = new List<RequestPardakhtDetailModel>();
            while (iDataReader.Read()) lst.Add(ConvertDataRowToObject(iDataReader));
            // The reader is closed before CloseConnection because a SqlConnection without MARS
            // allows only one open reader, and a caller sharing the connection and transaction
            // would otherwise fail on its next command.
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lst;
        }

        /// <summary>
        /// Deletes the detail rows that the procedure matches for the given parent id; the row
        /// count is not returned, and a parent with no details is not an error.
        /// </summary>
        public static void DeleteByRequestPardakhtId(Guid RequestPardakhtId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_RequestPardakhtDetailDeleteByRequestPardakhtId";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@RequestPardakhtId", RequestPardakhtId);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Writes the status code and the three who-and-when pairs (GOkBy/OkDate,
        /// GApproveBy/ApproveDate, GEbtalBy/EbtalDate) for each given detail, one UPDATE per item,
        /// reusing a single command. An empty list executes nothing but still reaches
        /// CloseConnection.
        /// </summary>
        public static void UpdateStatus(List<RequestPardakhtDetailModel> LstReqPardakhtDetail, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // Plain SQL text, so CommandType keeps its Text default; rows are matched only by
            // RequestPardakhtDetailId.
            cmd.CommandText = "UPDATE RequestPardakhtDetail SET \r\n" +
                "    RequestPardakhtStatusCode = @RequestPardakhtStatusCode,\r\n" +
                "    GOkBy = @GOkBy, \r\n" +
                "    OkDate = @OkDate, \r\n" +
                "    GApproveBy = @GApproveBy, \r\n" +
                "    ApproveDate = @ApproveDate, \r\n" +
                "    GEbtalBy = @GEbtalBy, \r\n" +
                "    EbtalDate = @EbtalDate \r\n" +
                "WHERE RequestPardakhtDetailId = @RequestPardakhtDetailId";

            foreach (RequestPardakhtDetailModel ReqPardakhtDetail in LstReqPardakhtDetail)
            {
                // Clearing is required because the same command runs once per item; adding the
                // parameters again without it would declare each name twice, and SQL Server would
                // reject the batch.
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@RequestPardakhtDetailId", ReqPardakhtDetail.RequestPardakhtDetailId);
                cmd.Parameters.AddWithValue("@RequestPardakhtStatusCode", ReqPardakhtDetail.RequestPardakhtStatusCode);
                // Empty Guids are sent as NULL, as in Insert; null dates are not mapped to NULL
                // here. The other model values are written exactly as given, so the caller has to
                // fill all six approval fields, not only the ones that changed.
                if (ReqPardakhtDetail.GOkBy == new Guid()) cmd.Parameters.AddWithValue("@GOkBy", DBNull.Value); else cmd.Parameters.AddWithValue("@GOkBy", ReqPardakhtDetail.GOkBy);
                cmd.Parameters.AddWithValue("@OkDate", ReqPardakhtDetail.OkDate);
                if (ReqPardakhtDetail.GApproveBy == new Guid()) cmd.Parameters.AddWithValue("@GApproveBy", DBNull.Value); else cmd.Parameters.AddWithValue("@GApproveBy", ReqPardakhtDetail.GApproveBy);
                cmd.Parameters.AddWithValue("@ApproveDate", ReqPardakhtDetail.ApproveDate);
                if (ReqPardakhtDetail.GEbtalBy == new Guid()) cmd.Parameters.AddWithValue("@GEbtalBy", DBNull.Value); else cmd.Parameters.AddWithValue("@GEbtalBy", ReqPardakhtDetail.GEbtalBy);
                cmd.Parameters.AddWithValue("@EbtalDate", ReqPardakhtDetail.EbtalDate);
                // An item whose id matches no row updates nothing and raises no error, and the
                // loop goes on to the next item.
                cmd.ExecuteNonQuery();
            }

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Returns the details the procedure selects for a status code, a parent GU code and a
        /// payment id. None of the three arguments is mapped to NULL, so default Guids reach the
        /// procedure as ordinary values, unlike in Insert.
        /// </summary>
        public static List<RequestPardakhtDetailModel> SelectAllByStatus(byte RequestPardakhtStatusCode, Guid ParentGuCode, Guid GPardakhtId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "usp_RequestPardakhtDetailSelectByRequestPardakhtStatusCode";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@RequestPardakhtStatusCode", RequestPardakhtStatusCode);
            cmd.Parameters.AddWithValue("@ParentGuCode", ParentGuCode);
            cmd.Parameters.AddWithValue("@GPardakhtId", GPardakhtId);
            IDataReader iDataReader = cmd.ExecuteReader();

            List<RequestPardakhtDetailModel> lst = new List<RequestPardakhtDetailModel>();
            while (iDataReader.Read())
            {
                RequestPardakhtDetailModel RequestPardakhtDetail = ConvertDataRowToObject(iDataReader);

                lst.Add(RequestPardakhtDetail);
            }

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lst;
        }

        /// <summary>
        /// Copies a payment id onto every detail row that PardakhtToRequest links to it, using an
        /// UPDATE with a FROM join. Example: if PardakhtToRequest holds (detail A, P) and (detail
        /// B, P), a call with P sets GPardakhtId to P on A and B and leaves all other details
        /// untouched. A detail listed several times for P still receives the single value P.
        /// </summary>
        public static void UpdatePardakhtId(Guid GPardakhtId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "UPDATE RequestPardakhtDetail SET GPardakhtId = Ptr.GPardakhtId \r\n" +
                "FROM RequestPardakhtDetail AS Rpd INNER JOIN PardakhtToRequest AS Ptr ON Rpd.RequestPardakhtDetailId =  Ptr.RequestPardakhtDetailId\r\n" +
                "WHERE Ptr.GPardakhtId = @GPardakhtId";

            cmd.Parameters.AddWithValue("@GPardakhtId", GPardakhtId);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Unlinks rather than deletes: every detail pointing at the given payment gets GPardakhtId
        /// set to NULL, and the detail rows themselves stay in the table.
        /// </summary>
        public static void DeletePardakhtId(Guid GPardakhtId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            cmd.CommandText = "UPDATE RequestPardakhtDetail SET GPardakhtId = NULL WHERE GPardakhtId = @GPardakhtId";
            cmd.Parameters.AddWithValue("@GPardakhtId", GPardakhtId);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Moves every detail from one payment id to another in one statement. With old id O and
        /// new id N, each row whose GPardakhtID is O becomes N, and a call with N equal to O
        /// changes nothing. This is the only method here that passes DatabaseName on to
        /// ConfigureCommand.
        /// </summary>
        public static void Update_PardakhtId(Guid GPardakhtID,Guid GPardakhtID_Old, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "UPDATE RequestPardakhtDetail SET GPardakhtID = @GPardakhtID WHERE GPardakhtID = @GPardakhtID_Old ";
            cmd.Parameters.AddWithValue("@GPardakhtID", GPardakhtID);
            cmd.Parameters.AddWithValue("@GPardakhtID_Old", GPardakhtID_Old);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
    }
}
