/*
 * Maps rows of a cost-detail view to TankhahCostDetailModel objects and writes such objects back,
 * through static methods that each get a command from DpaConnectionManager.ConfigureCommand, run
 * one query or stored procedure, and then pass the command's connection to
 * DpaConnectionManager.CloseConnection along with the caller's transaction. Every read path goes
 * through ConvertDataRowToObject, so any query feeding it must return every column that method
 * reads. Callers can pass their own connection and transaction so that several calls share one
 * unit of work. If they leave these null, ConfigureCommand decides which connection is used.
 * InsertInOtherDB works differently: it opens its own connection from a connection string and
 * copies rows into another database, skipping rows that are already there.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;
using JalnovoAccModel;

namespace CaldaNia
{
public sealed class TankhahCostDetailDAL
{
    /// <summary>
    /// Builds one model from the reader's current row, so the caller must already have called Read
    /// and got true. Value-type columns are copied only when they are not DBNull, so a NULL leaves
    /// that property at the model's default. String columns are read with ToString without a check,
    /// and DBNull.ToString gives an empty string, so a NULL text column becomes "" rather than
    /// null. Each column is found by name, so a result set without any one of these columns makes
    /// the indexer throw.
    /// </summary>
    private static TankhahCostDetailModel ConvertDataRowToObject(IDataReader iDataReader)
    {
        TankhahCostDetailModel TankhahCostDetail = new TankhahCostDetailModel();
        // Numbers, Guids, dates and bools are not read with typed getters. Each value is turned
        // into its string form and parsed back, so the string form and the parse have to agree for
        // every row.
        if (iDataReader["TankhahCostDetailID"] != DBNull.Value) TankhahCostDetail.TankhahCostDetailID = int.Parse(iDataReader["TankhahCostDetailID"].ToString());
        if (iDataReader["GTankhahCostDetailID"] != DBNull.Value) TankhahCostDetail.GTankhahCostDetailID = new Guid(iDataReader["GTankhahCostDetailID"].ToString());
        if (iDataReader["GTankhahCostID"] != DBNull.Value) TankhahCostDetail.GTankhahCostID = new Guid(iDataReader["GTankhahCostID"].ToString());
        if (iDataReader["GAccID"] != DBNull.Value) TankhahCostDetail.GAccID = new Guid(iDataReader["GAccID"].ToString());
        TankhahCostDetail.Description = iDataReader["Description"].ToString();
        if (iDataReader["GSubDetailID"] != DBNull.Value) TankhahCostDetail.GSubDetailID = new Guid(iDataReader["GSubDetailID"].ToString());
        if (iDataReader["GSubDetailID5"] != DBNull.Value) TankhahCostDetail.GSubDetailID5 = new Guid(iDataReader["GSubDetailID5"].ToString());
        if (iDataReader["GSubDetailID6"] != DBNull.Value) TankhahCostDetail.GSubDetailID6 = new Guid(iDataReader["GSubDetailID6"].ToString());
        if (iDataReader["GCurrencyTypeID"] != DBNull.Value) TankhahCostDetail.GCurrencyTypeID = new Guid(iDataReader["GCurrencyTypeID"].ToString());
        if (iDataReader["CurrencyPrice"] != DBNull.Value) TankhahCostDetail.CurrencyPrice = decimal.Parse(iDataReader["CurrencyPrice"].ToString());
        if (iDataReader["CurrencyRate"] != DBNull.Value) TankhahCostDetail.CurrencyRate = decimal.Parse(iDataReader["CurrencyRate"].ToString());
        TankhahCostDetail.FactorNo = iDataReader["FactorNo"].ToString();
        if (iDataReader["Price"] != DBNull.Value) TankhahCostDetail.Price = decimal.Parse(iDataReader["Price"].ToString());
        TankhahCostDetail.FactorNo = iDataReader["FactorNo"].ToString();
        TankhahCostDetail.AccCode = iDataReader["AccCode"].ToString();
        TankhahCostDetail.AccName = iDataReader["AccName"].ToString();
        TankhahCostDetail.SubDetailCode = iDataReader["SubDetailCode"].ToString();
        TankhahCostDetail.SubDetailCode5 = iDataReader["SubDetailCode5"].ToString();
        TankhahCostDetail.SubDetailCode6 = iDataReader["SubDetailCode6"].ToString();
        TankhahCostDetail.SubDetailName = iDataReader["SubDetailName"].ToString();
        TankhahCostDetail.SubDetailName5 = iDataReader["SubDetailName5"].ToString();
        TankhahCostDetail.SubDetailName6 = iDataReader["SubDetailName6"].ToString();
        TankhahCostDetail.CurrencyTypeName = iDataReader["CurrencyTypeName"].ToString();
        if (iDataReader["GCompanyID"] != DBNull.Value) TankhahCostDetail.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
        if (iDataReader["GReceiptStockID"] != DBNull.Value) TankhahCostDetail.GReceiptStockID = new Guid(iDataReader["GReceiptStockID"].ToString());
        TankhahCostDetail.ReceiptStockNo = iDataReader["ReceiptStockNo"].ToString();
        // The value is parsed as a byte, so a stored code outside 0–255 throws OverflowException
        // here.
        if (iDataReader["TankhahCostTypeCode"] != DBNull.Value) TankhahCostDetail.TankhahCostTypeCode = byte.Parse(iDataReader["TankhahCostTypeCode"].ToString());
        if (iDataReader["VatKind"] != DBNull.Value) TankhahCostDetail.VatKind = int.Parse(iDataReader["VatKind"].ToString());
        if (iDataReader["MashmolKind"] != DBNull.Value) TankhahCostDetail.MashmolKind = int.Parse(iDataReader["MashmolKind"].ToString());
        if (iDataReader["GSubDetailIDVAT"] != DBNull.Value) TankhahCostDetail.GSubDetailIDVAT = new Guid(iDataReader["GSubDetailIDVAT"].ToString());
        if (iDataReader["GCustomerId"] != DBNull.Value) TankhahCostDetail.GCustomerId = new Guid(iDataReader["GCustomerId"].ToString());
        TankhahCostDetail.CustNo = iDataReader["CustNo"].ToString();
        TankhahCostDetail.CustName = iDataReader["CustName"].ToString();
        if (iDataReader["GCustAccId"] != DBNull.Value) TankhahCostDetail.GCustAccId = new Guid(iDataReader["GCustAccId"].ToString());
        TankhahCostDetail.CustAccCode = iDataReader["CustAccCode"].ToString();
        TankhahCostDetail.CustAccName = iDataReader["CustAccName"].ToString();
        if (iDataReader["GCustSubDetailId4"] != DBNull.Value) TankhahCostDetail.GCustSubDetailId4 = new Guid(iDataReader["GCustSubDetailId4"].ToString());
        TankhahCostDetail.CustSubDetailCode4 = iDataReader["CustSubDetailCode4"].ToString();
        TankhahCostDetail.CustSubDetailName4 = iDataReader["CustSubDetailName4"].ToString();
        if (iDataReader["GCustSubDetailId5"] != DBNull.Value) TankhahCostDetail.GCustSubDetailId5 = new Guid(iDataReader["GCustSubDetailId5"].ToString());
        TankhahCostDetail.CustSubDetailCode5 = iDataReader["CustSubDetailCode5"].ToString();
        TankhahCostDetail.CustSubDetailName5 = iDataReader["CustSubDetailName5"].ToString();
        if (iDataReader["GCustSubDetailId6"] != DBNull.Value) TankhahCostDetail.GCustSubDetailId6 = new Guid(iDataReader["GCustSubDetailId6"].ToString());
        TankhahCostDetail.CustSubDetailCode6 = iDataReader["CustSubDetailCode6"].ToString();
        TankhahCostDetail.CustSubDetailName6 = iDataReader["CustSubDetailName6"].ToString();
        if (iDataReader["CreatedDate"] != DBNull.Value) TankhahCostDetail.CreatedDate = DateTime.Parse(iDataReader["CreatedDate"].ToString());
        if (iDataReader["CreatedBy"] != DBNull.Value) TankhahCostDetail.CreatedBy = new Guid(iDataReader["CreatedBy"].ToString());
        // A bit column comes back as a bool whose string form is "True" or "False", and bool.Parse
        // accepts both of these.
        if (iDataReader["ModirOk"] != DBNull.Value) TankhahCostDetail.ModirOk = bool.Parse(iDataReader["ModirOk"].ToString());
        TankhahCostDetail.OperDate = iDataReader["OperDate"].ToString();
        TankhahCostDetail.TarafHesabName = iDataReader["TarafHesabName"].ToString();
        TankhahCostDetail.ManbaKharj = iDataReader["ManbaKharj"].ToString();
        TankhahCostDetail.ModirDesc = iDataReader["ModirDesc"].ToString();
        return TankhahCostDetail;
    }

    /// <summary>
    /// Neither GTankhahCostDetailID nor TankhahCostDetailID is sent, so the
    /// usp_TankhahCostDetailInsert procedure is what produces the new row's identity. The result is
    /// the Guid read from the first column of the first row the procedure returns.
    /// </summary>
    public static Guid Insert(TankhahCostDetailModel TankhahCostDetail, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
    {
        SqlCommand oSqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

        oSqlCommand.CommandText = "usp_TankhahCostDetailInsert";
        oSqlCommand.CommandType = CommandType.StoredProcedure;
        // Each parameter name here must match a parameter of the stored procedure. Adding a field
        // to the model has no effect on the insert until a matching line is added here.
        oSqlCommand.Parameters.AddWithValue("@GTankhahCostID", TankhahCostDetail.GTankhahCostID);
        oSqlCommand.Parameters.AddWithValue("@GAccID", TankhahCostDetail.GAccID);
        oSqlCommand.Parameters.AddWithValue("@Description", TankhahCostDetail.Description);
        oSqlCommand.Parameters.AddWithValue("@GSubDetailID", TankhahCostDetail.GSubDetailID);
        oSqlCommand.Parameters.AddWithValue("@GSubDetailID5", TankhahCostDetail.GSubDetailID5);
        oSqlCommand.Parameters.AddWithValue("@GSubDetailID6", TankhahCostDetail.GSubDetailID6);
        oSqlCommand.Parameters.AddWithValue("@GCurrencyTypeID", TankhahCostDetail.GCurrencyTypeID);
        oSqlCommand.Parameters.AddWithValue("@CurrencyPrice", TankhahCostDetail.CurrencyPrice);
        oSqlCommand.Parameters.AddWithValue("@CurrencyRate", TankhahCostDetail.CurrencyRate);
        oSqlCommand.Parameters.AddWithValue("@FactorNo", TankhahCostDetail.FactorNo);
        oSqlCommand.Parameters.AddWithValue("@Price", TankhahCostDetail.Price);
        oSqlCommand.Parameters.AddWithValue("@GCompanyID", TankhahCostDetail.GCompanyID);
        oSqlCommand.Parameters.AddWithValue("@GReceiptStockID", TankhahCostDetail.GReceiptStockID);
        oSqlCommand.Parameters.AddWithValue("@TankhahCostTypeCode", TankhahCostDetail.TankhahCostTypeCode);
        oSqlCommand.Parameters.AddWithValue("@VatKind", TankhahCostDetail.VatKind);
        oSqlCommand.Parameters.AddWithValue("@MashmolKind", TankhahCostDetail.MashmolKind);
        oSqlCommand.Parameters.AddWithValue("@GSubDetailIDVAT", TankhahCostDetail.GSubDetailIDVAT);
        oSqlCommand.Parameters.AddWithValue("@GCustomerId", TankhahCostDetail.GCustomerId);
        oSqlCommand.Parameters.AddWithValue("@GCustAccId", TankhahCostDetail.GCustAccId);
        oSqlCommand.Parameters.AddWithValue("@GCustSubDetailId4", TankhahCostDetail.GCustSubDetailId4);
        oSqlCommand.Parameters.AddWithValue("@GCustSubDetailId5", TankhahCostDetail.GCustSubDetailId5);
        oSqlCommand.Parameters.AddWithValue("@GCustSubDetailId6", TankhahCostDetail.GCustSubDetailId6);
        oSqlCommand.Parameters.AddWithValue("@CreatedBy", TankhahCostDetail.CreatedBy);
        oSqlCommand.Parameters.AddWithValue("@CreatedDate", TankhahCostDetail.CreatedDate);
        oSqlCommand.Parameters.AddWithValue("@OperDate", TankhahCostDetail.OperDate);
        oSqlCommand.Parameters.AddWithValue("@TarafHesabName", TankhahCostDetail.TarafHesabName);
        oSqlCommand.Parameters.AddWithValue("@ManbaKharj", TankhahCostDetail.ManbaKharj);
        oSqlCommand.Parameters.AddWithValue("@ModirOk", TankhahCostDetail.ModirOk);
        oSqlCommand.Parameters.AddWithValue("@ModirDesc", TankhahCostDetail.ModirDesc);
        // ExecuteScalar returns the first column of the first row. Its string form is parsed as a
        // Guid, so the procedure has to select the new GTankhahCostDetailID. If it returns no row,
        // ExecuteScalar gives null and this line throws.
        Guid ident = new Guid(oSqlCommand.ExecuteScalar().ToString());
        // This runs only after the scalar result has been read. The same transaction object the
        // caller passed in is handed on.
        DpaConnectionManager.CloseConnection(oSqlCommand.Connection, sqlTran);
        return ident;
    }
    /// <summary>
    /// Looks up one detail in View_TankhahCostDetail by its Guid key. It returns null when no row
    /// matches, so callers must check for null. If the view ever held more than one row with that
    /// key, only the first would be read.
    /// </summary>
    public static TankhahCostDetailModel Select(Guid GtankhahCostDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
    {
        SqlCommand oSqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

        oSqlCommand.CommandText = "SELECT * FROM View_TankhahCostDetail WHERE GTankhahCostDetailID = @GTankhahCostDetailID";
        oSqlCommand.Parameters.AddWithValue("@GTankhahCostDetailID", GtankhahCostDetailID);
        IDataReader iDataReader = oSqlCommand.ExecuteReader();
        TankhahCostDetailModel TankhahCostDetail = null;

        // This single Read decides between the two outcomes: on false, TankhahCostDetail stays
        // null.
        if (iDataReader.Read()) TankhahCostDetail = ConvertDataRowToObject(iDataReader);
        // The reader is closed before the connection is handed back, because a connection with an
        // open reader cannot run another command in the same transaction.
        iDataReader.Close();

        DpaConnectionManager.CloseConnection(oSqlCommand.Connection, sqlTran);
        return TankhahCostDetail;
    }
    /// <summary>
    /// Returns every row of the view with no filter and no ORDER BY, so the order of the list is
    /// whatever the server returns. An empty view gives an empty list, never null.
    /// </summary>
    public static List<TankhahCostDetailModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
    {
        SqlCommand oSqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

        oSqlCommand.CommandText = "SELECT * FROM View_TankhahCostDetail";
        IDataReader iDataReader = oSqlCommand.ExecuteReader();
        List<TankhahCostDetailModel> ResultList = new List<TankhahCostDetailModel>();

        while (iDataReader.Read())
            ResultList.Add(ConvertDataRowToObject(iDataReader));
        iDataReader.Close();

        DpaConnectionManager.CloseConnection(oSqlCommand.Connection, sqlTran);
        return ResultList;
    }

    /// <summary>
    /// Removes one detail through the usp_TankhahCostDetailDelete procedure. What happens when the
    /// key does not exist is up to that procedure, because ExecuteNonQuery's affected-row count is
    /// ignored here.
    /// </summary>
    public static void Delete(Guid GtankhahCostDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
    {
        SqlCommand oSqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

        oSqlCommand.CommandText = "usp_TankhahCostDetailDelete";
        oSqlCommand.CommandType = CommandType.StoredProcedure;
        oSqlCommand.Parameters.AddWithValue("@GTankhahCostDetailID", GtankhahCostDetailID);
        oSqlCommand.ExecuteNonQuery();

        DpaConnectionManager.CloseConnection(oSqlCommand.Connection, sqlTran);
    }

    /// <summary>
    /// Removes every detail belonging to one parent cost with a direct DELETE on the
    /// TankhahCostDetail table, bypassing the delete procedure. A parent with no details deletes
    /// nothing and raises no error. Passing the caller's transaction lets this run together with
    /// the parent's own delete or rewrite.
    /// </summary>
    public static void DeleteByTankhahCostID(Guid GtankhahCostID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
    {
        SqlCommand oSqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

        oSqlCommand.CommandText = "DELETE FROM TankhahCostDetail WHERE GTankhahCostID = @GTankhahCostID";
        oSqlCommand.Parameters.AddWithValue("@GTankhahCostID", GtankhahCostID);
        oSqlCommand.ExecuteNonQuery();

        DpaConnectionManager.CloseConnection(oSqlCommand.Connection, sqlTran);
    }

    /// <summary>
    /// Returns all details of one parent cost from the view, sorted ascending by the integer
    /// TankhahCostDetailID, so repeated calls list lines in the same order. For example, details
    /// with IDs 12, 7 and 9 come back as 7, 9, 12. A parent with no details gives an empty list.
    /// </summary>
    public static List<TankhahCostDetailModel> SelectByTankhahCostId(Guid GTankhahCostID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
    {
        SqlCommand oSqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

        oSqlCommand.CommandText = @"SELECT * FROM View_TankhahCostDetail
WHERE     (GTankhahCostID = @GTankhahCostID)
ORDER BY TankhahCostDetailID";
        oSqlCommand.Parameters.AddWithValue("@GTankhahCostID", GTankhahCostID);
        IDataReader iDataReader = oSqlCommand.ExecuteReader();

        List<TankhahCostDetailModel> ResultList = new List<TankhahCostDetailModel>();


        while (iDataReader.Read())
        {
            ResultList.Add(ConvertDataRowToObject(iDataReader));

        }
        iDataReader.Close();
        DpaConnectionManager.CloseConnection(oSqlCommand.Connection, sqlTran);
        return ResultList;
    }

    /// <summary>
    /// Copies the given details into the database named by DestinationSqlConnectionString. It does
    /// not take part in any caller connection or transaction. Each row is inserted only if its
    /// GTankhahCostDetailID is not already there, so rerunning the copy adds only missing rows and
    /// never updates existing ones. For example, if the list has three details and the second
    /// already exists, two rows are inserted.
    /// </summary>
    public static void InsertInOtherDB(List<TankhahCostDetailModel> LstTankhahCostDetail, string DestinationSqlConnectionString)
    {
        // Returning on an empty list means no connection is created or opened. A null list is not
        // handled and throws at Count.
        if (LstTankhahCostDetail.Count == 0) { return; }  
        SqlConnection Conn = new SqlConnection(DestinationSqlConnectionString);
        SqlCommand oSqlCommand = Conn.CreateCommand();

        // Only the 23 columns listed here are copied. CreatedBy, CreatedDate, OperDate,
        // TarafHesabName, ManbaKharj, ModirOk, ModirDesc and the integer TankhahCostDetailID are
        // not sent, so the destination fills them with its own defaults. Unlike Insert, this
        // statement supplies GTankhahCostDetailID itself, which keeps the same key in both
        // databases.
        oSqlCommand.CommandText = @"IF NOT EXISTS (SELECT TOP 1 1 FROM TankhahCostDetail WHERE GTankhahCostDetailID = @GTankhahCostDetailID)
BEGIN
    INSERT INTO [TankhahCostDetail] (
	    [GTankhahCostDetailID], [GTankhahCostID], [GAccID], [Description], [GSubDetailID], [GSubDetailID5], [GSubDetailID6], [GCurrencyTypeID], [CurrencyPrice], 
	    [CurrencyRate], [FactorNo], [Price], [GCompanyID], [GReceiptStockID], [tankhahCostTypeCode], [VATKind],  [MashmolKind], [GSubDetailIDVAT], [GCustomerId],
        [GCustAccId], [GCustSubDetailId4], [GCustSubDetailId5], [GCustSubDetailId6]) VALUES (
	    @GTankhahCostDetailID, @GTankhahCostID, @GAccID, @Description, @GSubDetailID, @GSubDetailID5, @GSubDetailID6, @GCurrencyTypeID, @CurrencyPrice, 
	    @CurrencyRate, @FactorNo, @Price, @GCompanyID, @GReceiptStockID, @tankhahCostTypeCode, @VATKind, @MashmolKind, @GSubDetailIDVAT, @GCustomerId,
        @GCustAccId, @GCustSubDetailId4, @GCustSubDetailId5, @GCustSubDetailId6)
END";
        // The connection is opened once and reused for the whole loop. No transaction wraps the
        // loop, so if one row fails, the rows already inserted stay in the destination.
        Conn.Open();

        foreach (TankhahCostDetailModel TankhChDetail in LstTankhahCostDetail)
        {
            // One command object is reused for every row, so its parameters are cleared first.
            // Without this, the second AddWithValue for the same name would leave duplicate
            // parameters on the command.
            oSqlCommand.Parameters.Clear();
            // The existence check and the insert both use this value, so it must be the detail's
            // real Guid. If two list entries share a Guid, only the first is inserted.
            oSqlCommand.Parameters.AddWithValue("@GTankhahCostDetailID", TankhChDetail.GTankhahCostDetailID);
            oSqlCommand.Parameters.AddWithValue("@GTankhahCostID", TankhChDetail.GTankhahCostID);
            oSqlCommand.Parameters.AddWithValue("@GAccID", TankhChDetail.GAccID);
            oSqlCommand.Parameters.AddWithValue("@Description", TankhChDetail.Description);
            oSqlCommand.Parameters.AddWithValue("@GSubDetailID", TankhChDetail.GSubDetailID);
            oSqlCommand.Parameters.AddWithValue("@GSubDetailID5", TankhChDetail.GSubDetailID5);
            oSqlCommand.Parameters.AddWithValue("@GSubDetailID6", TankhChDetail.GSubDetailID6);
            oSqlCommand.Parameters.AddWithValue("@GCurrencyTypeID", TankhChDetail.GCurrencyTypeID);
            oSqlCommand.Parameters.AddWithValue("@CurrencyPrice", TankhChDetail.CurrencyPrice);
            oSqlCommand.Parameters.AddWithValue("@CurrencyRate", TankhChDetail.CurrencyRate);
            oSqlCommand.Parameters.AddWithValue("@FactorNo", TankhChDetail.FactorNo);
            oSqlCommand.Parameters.AddWithValue("@Price", TankhChDetail.Price);
            oSqlCommand.Parameters.AddWithValue("@GCompanyID", TankhChDetail.GCompanyID);
            oSqlCommand.Parameters.AddWithValue("@GReceiptStockID", TankhChDetail.GReceiptStockID);
            oSqlCommand.Parameters.AddWithValue("@TankhahCostTypeCode", TankhChDetail.TankhahCostTypeCode);
            oSqlCommand.Parameters.AddWithValue("@VatKind", TankhChDetail.VatKind);
            oSqlCommand.Parameters.AddWithValue("@MashmolKind", TankhChDetail.MashmolKind);
            oSqlCommand.Parameters.AddWithValue("@GSubDetailIDVAT", TankhChDetail.GSubDetailIDVAT);
            oSqlCommand.Parameters.AddWithValue("@GCustomerId", TankhChDetail.GCustomerId);
            oSqlCommand.Parameters.AddWithValue("@GCustAccId", TankhChDetail.GCustAccId);
            oSqlCommand.Parameters.AddWithValue("@GCustSubDetailId4", TankhChDetail.GCustSubDetailId4);
            oSqlCommand.Parameters.AddWithValue("@GCustSubDetailId5", TankhChDetail.GCustSubDetailId5);
            oSqlCommand.Parameters.AddWithValue("@GCustSubDetailId6", TankhChDetail.GCustSubDetailId6);
            // Each row is its own round trip. The NOT EXISTS check and the INSERT run as one batch
            // for this row.
            oSqlCommand.ExecuteNonQuery();
        }
        Conn.Close();
    }
}
}
