/*
 * Reads and writes rows of the Accounts table, through stored procedures for most operations and
 * inline SQL for the per-group list and the group delete. Every method builds its command with
 * DpaConnectionManager.ConfigureCommand from the optional connection and transaction. It then runs
 * the command and passes the command's connection, together with that same transaction, to
 * CloseConnection. Callers that share a connection and transaction pass both to each call. Every
 * reader method maps rows through ConvertDataRowToObject, which fixes the set of columns each
 * query must return.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using WebsitePanel.EnterpriseServer;
using DPA.Utility;
using JalnovoAccModel;

namespace CaldaNia
{
    /// <summary>
    /// Holds no fields, and every member is static, so calls share nothing but the connection and
    /// transaction the caller passes in.
    /// </summary>
    public sealed class AccountsDAL
    {
        /// <summary>
        /// Maps the current reader row to a new AccountsModel. The Guid and bool columns are
        /// checked for DBNull; when NULL they are left as the new model sets them. Text columns are
        /// read without that check, so a NULL there becomes an empty string rather than null. Every
        /// named column must exist in the result set or the reader's indexer throws, so any query
        /// feeding this method has to return all eighteen of these columns.
        /// </summary>
        private static AccountsModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            AccountsModel Accounts = new AccountsModel();
            if (iDataReader["AccountsId"] != DBNull.Value) Accounts.AccountsId = new Guid(iDataReader["AccountsId"].ToString());
            if (iDataReader["GSubDetailId"] != DBNull.Value) Accounts.GSubDetailId = new Guid(iDataReader["GSubDetailId"].ToString());
            Accounts.SubDetailCode = iDataReader["SubDetailCode"].ToString();
            Accounts.SubDetailName = iDataReader["SubDetailName"].ToString();
            Accounts.AccountName = iDataReader["AccountName"].ToString();
            Accounts.OwnerName = iDataReader["OwnerName"].ToString();
            Accounts.ShebaNo = iDataReader["ShebaNo"].ToString();
            Accounts.AccountNo = iDataReader["AccountNo"].ToString();
            Accounts.CardNo = iDataReader["CardNo"].ToString();
            // A bit column reads as a boolean whose text form is True or False, which bool.Parse
            // accepts.
            if (iDataReader["Active"] != DBNull.Value) Accounts.Active = bool.Parse(iDataReader["Active"].ToString());
            if (iDataReader["ADefualt"] != DBNull.Value) Accounts.ADefualt = bool.Parse(iDataReader["ADefualt"].ToString());
            Accounts.MeliCode = iDataReader["MeliCode"].ToString();
            Accounts.Mobile = iDataReader["Mobile"].ToString();
            Accounts.Phone = iDataReader["Phone"].ToString();
            Accounts.PostCode = iDataReader["PostCode"].ToString();
            Accounts.SabtNo = iDataReader["SabtNo"].ToString();
            Accounts.Address = iDataReader["Address"].ToString();
            Accounts.EqtesadNo = iDataReader["EqtesadNo"].ToString();
            return Accounts;
        }

        /// <summary>
        /// Inserts a new account and returns its id. AccountsId is not sent, so the returned id
        /// comes from the procedure and any value already in the model is ignored.
        /// </summary>
        public static Guid Insert(AccountsModel Accounts, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand com = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            com.CommandText = "usp_AccountsInsert";
            com.CommandType = CommandType.StoredProcedure;
            // Update sends these same fifteen fields plus AccountsId, so a field added to the
            // model has to be added to both methods.
            com.Parameters.AddWithValue("@GSubDetailId", Accounts.GSubDetailId);
            com.Parameters.AddWithValue("@AccountName", Accounts.AccountName);
            com.Parameters.AddWithValue("@OwnerName", Accounts.OwnerName);
            com.Parameters.AddWithValue("@ShebaNo", Accounts.ShebaNo);
            com.Parameters.AddWithValue("@AccountNo", Accounts.AccountNo);
            com.Parameters.AddWithValue("@CardNo", Accounts.CardNo);
            com.Parameters.AddWithValue("@Active", Accounts.Active);
            com.Parameters.AddWithValue("@ADefualt", Accounts.ADefualt);
            com.Parameters.AddWithValue("@Address", Accounts.Address);
            com.Parameters.AddWithValue("@EqtesadNo", Accounts.EqtesadNo);
            com.Parameters.AddWithValue("@MeliCode", Accounts.MeliCode);
            com.Parameters.AddWithValue("@Mobile", Accounts.Mobile);
            com.Parameters.AddWithValue("@SabtNo", Accounts.SabtNo);
            com.Parameters.AddWithValue("@Phone", Accounts.Phone);
            com.Parameters.AddWithValue("@PostCode", Accounts.PostCode);
            // ExecuteScalar yields the first column of the first row, which is turned into text
            // and parsed. If no row comes back, or the value is not a GUID, the Guid constructor
            // throws a FormatException.
            var id = new Guid(Convert.ToString(com.ExecuteScalar()));
            DpaConnectionManager.CloseConnection(com.Connection, sqlTran);
            return id;
        }

        /// <summary>
        /// Returns the account with the given id, or null when the procedure yields no row. If more
        /// than one row comes back, only the first is mapped.
        /// </summary>
        public static AccountsModel Select(Guid accountsId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand com = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            com.CommandText = "usp_AccountsSelect";
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@AccountsId", accountsId);
            IDataReader reader = com.ExecuteReader();
            AccountsModel Accounts = null;
            if (reader.Read()) Accounts = ConvertDataRowToObject(reader);
            // The reader is closed before the connection is handed to CloseConnection, because an
            // open reader keeps the connection busy.
            reader.Close();
            DpaConnectionManager.CloseConnection(com.Connection, sqlTran);
            return Accounts;
        }

        /// <summary>
        /// Fetches the default account of a group. Unlike Select, it starts from a new empty
        /// AccountsModel. When no row matches, the caller gets that empty model, never null.
        /// </summary>
        public static AccountsModel SelectDefualt(Guid GSubDetailId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand com = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            com.CommandText = "usp_AccountsSelectDefualt";
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@GSubDetailId", GSubDetailId);
            IDataReader reader = com.ExecuteReader();
            AccountsModel Accounts = new AccountsModel();
            if (reader.Read()) Accounts = ConvertDataRowToObject(reader);
            reader.Close();
            DpaConnectionManager.CloseConnection(com.Connection, sqlTran);
            return Accounts;
        }

        /// <summary>
        /// Returns every row the procedure yields, in the order it sends them. An empty result
        /// gives an empty list, not null.
        /// </summary>
        public static List<AccountsModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand com = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            com.CommandText = "usp_AccountsSelectAll";
            com.CommandType = CommandType.StoredProcedure;
            IDataReader reader = com.ExecuteReader();
            List<AccountsModel> AccountsCollection = new List<AccountsModel>();
            while (reader.Read())
                AccountsCollection.Add(ConvertDataRowToObject(reader));
            reader.Close();
            DpaConnectionManager.CloseConnection(com.Connection, sqlTran);
            return AccountsCollection;
        }

        /// <summary>
        /// Lists the accounts of one group with inline SQL instead of a procedure. The SELECT names
        /// exactly the eighteen columns the converter reads, taking SubDetailCode and SubDetailName
        /// from tblSubDetailGroup. Because the join is INNER, an account whose GSubDetailId has no
        /// row in tblSubDetailGroup is left out.
        /// </summary>
        public static List<AccountsModel> SelectAllByGSubDetailId(Guid GSubDetailId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand com = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // No CommandType is set, so the command keeps SqlCommand's default of Text. The group
            // id goes in as a parameter rather than being built into the string.
            com.CommandText = @"SELECT Acc.AccountsId, Acc.GSubDetailId, Acc.AccountName, Acc.ShebaNo, Acc.OwnerName, 
    Acc.AccountNo, Acc.CardNo, Acc.Active, Acc.ADefualt, Sdtl.SubDetailCode, Sdtl.SubDetailName,
	Acc.MeliCode, Acc.Phone, Acc.Mobile, Acc.[Address], Acc.SabtNo, Acc.EqtesadNo, Acc.PostCode
FROM   dbo.Accounts AS Acc INNER JOIN dbo.tblSubDetailGroup AS Sdtl ON Acc.GSubDetailId = Sdtl.GSubDetailID
WHERE Acc.GSubDetailId = @GSubDetailId";
            com.Parameters.AddWithValue("@GSubDetailId", GSubDetailId);
            IDataReader reader = com.ExecuteReader();
            List<AccountsModel> AccountsCollection = new List<AccountsModel>();
            while (reader.Read())
                AccountsCollection.Add(ConvertDataRowToObject(reader));
            reader.Close();
            DpaConnectionManager.CloseConnection(com.Connection, sqlTran);
            return AccountsCollection;
        }

        /// <summary>
        /// Runs the same procedure as SelectAll but fills a DataSet through
        /// DpaConnectionManager.ExecuteDataset. The converter is not involved, so the DataSet
        /// carries whatever columns the procedure returns.
        /// </summary>
        public static DataSet SelectAllByDataSet(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand com = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            com.CommandText = "usp_AccountsSelectAll";
            com.CommandType = CommandType.StoredProcedure;
            var ds = DpaConnectionManager.ExecuteDataset(com);
            DpaConnectionManager.CloseConnection(com.Connection, sqlTran);
            return ds;
        }

        /// <summary>
        /// Sends all fifteen data fields along with AccountsId, changed or not, so the model should
        /// be fully loaded before the call.
        /// </summary>
        public static void Update(AccountsModel Accounts, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand com = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            com.CommandText = "usp_AccountsUpdate";
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@AccountsId", Accounts.AccountsId);
            com.Parameters.AddWithValue("@GSubDetailId", Accounts.GSubDetailId);
            com.Parameters.AddWithValue("@AccountName", Accounts.AccountName);
            com.Parameters.AddWithValue("@OwnerName", Accounts.OwnerName);
            com.Parameters.AddWithValue("@ShebaNo", Accounts.ShebaNo);
            com.Parameters.AddWithValue("@AccountNo", Accounts.AccountNo);
            com.Parameters.AddWithValue("@CardNo", Accounts.CardNo);
            com.Parameters.AddWithValue("@Active", Accounts.Active);
            com.Parameters.AddWithValue("@ADefualt", Accounts.ADefualt);
            com.Parameters.AddWithValue("@Address", Accounts.Address);
            com.Parameters.AddWithValue("@EqtesadNo", Accounts.EqtesadNo);
            com.Parameters.AddWithValue("@MeliCode", Accounts.MeliCode);
            com.Parameters.AddWithValue("@Mobile", Accounts.Mobile);
            com.Parameters.AddWithValue("@SabtNo", Accounts.SabtNo);
            com.Parameters.AddWithValue("@Phone", Accounts.Phone);
            com.Parameters.AddWithValue("@PostCode", Accounts.PostCode);
            // The affected-row count returned by ExecuteNonQuery is discarded.
            com.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(com.Connection, sqlTran);
        }


        public static void Delete(Guid accountsId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand com = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            com.CommandText = "usp_AccountsDelete";
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@AccountsId", accountsId);
            com.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(com.Connection, sqlTran);
        }
        /// <summary>
        /// Removes every account of a group in one inline statement that uses the default Text
        /// command type. A group with no accounts deletes nothing and raises no error.
        /// </summary>
        public static void DeleteByGSubDetailId(Guid GSubDetailId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand com = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            com.CommandText = "DELETE FROM Accounts WHERE GSubDetailId = @GSubDetailId";
            com.Parameters.AddWithValue("@GSubDetailId", GSubDetailId);
            com.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(com.Connection, sqlTran);
        }
    }
}
