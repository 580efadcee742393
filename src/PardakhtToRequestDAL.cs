/*
 * Maintains PardakhtToRequest rows, each tying a GPardakhtId to a RequestPardakhtDetailId. Insert,
 * SelectByGPardakhtId and DeleteByGPardakhtId call stored procedures. Update_PardakhtId runs
 * inline SQL that moves links from one GPardakhtId to another. Reads pass through
 * ConvertDataRowToObject, which expects the procedure's result set to carry request, branch,
 * sub-detail and payment columns beyond the link's own keys. Every method takes an optional
 * connection, transaction and database name and ends with
 * DorsanexConnectionManager.CloseConnection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;
namespace CaldaNia
{
    public sealed class PardakhtToRequestDAL
    {
        /// <summary>
        /// The private constructor blocks instantiation; every member is static.
        /// </summary>
        private PardakhtToRequestDAL() { }
        /// <summary>
        /// Guid and decimal columns are copied only when they are not DBNull, and null text columns
        /// become empty strings. decimal.Parse reads the same current culture that ToString wrote,
        /// so a value such as 1250.75 comes back unchanged within one process.
        /// </summary>
        private static PardakhtToRequestModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            PardakhtToRequestModel Prr = new PardakhtToRequestModel();
            if (iDataReader["PardakhtToRequestId"] != DBNull.Value) Prr.PardakhtToRequestId = new Guid(iDataReader["PardakhtToRequestId"].ToString());
            if (iDataReader["RequestPardakhtId"] != DBNull.Value) Prr.RequestPardakhtId = new Guid(iDataReader["RequestPardakhtId"].ToString());
            if (iDataReader["RequestPardakhtDetailId"] != DBNull.Value) Prr.RequestPardakhtDetailId = new Guid(iDataReader["RequestPardakhtDetailId"].ToString());
            Prr.RequestPardakhtNo = iDataReader["RequestPardakhtNo"].ToString();
            Prr.RequestPardakhtDate = iDataReader["RequestPardakhtDate"].ToString();
            Prr.RequestPardakhtTime = iDataReader["RequestPardakhtTime"].ToString();
            Prr.RequestPardakhtDesc = iDataReader["RequestPardakhtDesc"].ToString();
            Prr.BranchName = iDataReader["BranchName"].ToString();
            Prr.RpdDate = iDataReader["RpdDate"].ToString();
            Prr.Babat = iDataReader["Babat"].ToString();
            if (iDataReader["Price"] != DBNull.Value) Prr.Price = decimal.Parse(iDataReader["Price"].ToString());
            if (iDataReader["CurrencyPrice"] != DBNull.Value) Prr.CurrencyPrice = decimal.Parse(iDataReader["CurrencyPrice"].ToString());
            if (iDataReader["GSubDetailId"] != DBNull.Value) Prr.GSubDetailId = new Guid(iDataReader["GSubDetailId"].ToString());
            Prr.SubDetailName = iDataReader["SubDetailName"].ToString();
            if (iDataReader["GPardakhtId"] != DBNull.Value) Prr.GPardakhtId = new Guid(iDataReader["GPardakhtId"].ToString());
            Prr.PardakhtNo = iDataReader["PardakhtNo"].ToString();
            Prr.PardakhtDate = iDataReader["PardakhtDate"].ToString();
            if (iDataReader["CashPrice"] != DBNull.Value) Prr.CashPrice = decimal.Parse(iDataReader["CashPrice"].ToString());
            if (iDataReader["ChequePrice"] != DBNull.Value) Prr.ChequePrice = decimal.Parse(iDataReader["ChequePrice"].ToString());
            if (iDataReader["BankPrice"] != DBNull.Value) Prr.BankPrice = decimal.Parse(iDataReader["BankPrice"].ToString());
            return Prr;
        }

        /// <summary>
        /// Sends only the detail id and GPardakhtId. The first column of the procedure's first row
        /// is converted through its string form and returned as a Guid. If the procedure returns
        /// nothing, the empty string reaches the Guid constructor, which throws FormatException
        /// before CloseConnection runs.
        /// </summary>
        public static Guid Insert(PardakhtToRequestModel PardakhtToRequest, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_PardakhtToRequestInsert";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@RequestPardakhtDetailId", PardakhtToRequest.RequestPardakhtDetailId);
            command.Parameters.AddWithValue("@GPardakhtId", PardakhtToRequest.GPardakhtId);
            Guid GCode = new Guid(Convert.ToString(command.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return GCode;
        }
        /// <summary>
        /// Returns every row the procedure yields for the given id, in the procedure's order; no
        /// match gives an empty list, never null.
        /// </summary>
        public static List<PardakhtToRequestModel> SelectByGPardakhtId(Guid GPardakhtId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_PardakhtToRequestSelectByGPardakhtId";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@GPardakhtId", GPardakhtId);
            IDataReader iDataReader = command.ExecuteReader();
            List<PardakhtToRequestModel> Rs = new List<PardakhtToRequestModel>();
            while (iDataReader.Read()) Rs.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return Rs;
        }
        /// <summary>
        /// The named stored procedure carries out the removal for the given GPardakhtId; its row
        /// count is not checked.
        /// </summary>
        public static void DeleteByGPardakhtId(Guid GPardakhtId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "usp_PardakhtToRequestDeleteByGPardakhtId";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@GPardakhtId", GPardakhtId);
            command.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
        }
        /// <summary>
        /// Moves every link row from GPardakhtID_Old to GPardakhtID in one statement. With no
        /// matching rows nothing changes, and passing the same GUID twice rewrites rows to their
        /// current value.
        /// </summary>
        public static void Update_PardakhtId(Guid GPardakhtID, Guid GPardakhtID_Old, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "UPDATE PardakhtToRequest SET GPardakhtID = @GPardakhtID WHERE GPardakhtID = @GPardakhtID_Old ";
            command.Parameters.AddWithValue("@GPardakhtID", GPardakhtID);
            command.Parameters.AddWithValue("@GPardakhtID_Old", GPardakhtID_Old);
            command.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
        }

    }
}
