/*
 * Reads, writes and deletes the line rows that belong to one bank transaction, grouped by
 * GBankTransID. New lines in the current database go through a stored procedure. Reads come from
 * View_BankTransDetail, whose extra account and sub-detail code and name columns
 * ConvertDataRowToObject maps into the model. InsertInOtherDB copies models that are already
 * loaded into another database through a plain connection string. Every other method takes an
 * optional connection, transaction and database name, builds its command with
 * DpaConnectionManager.ConfigureCommand, and passes the command's connection and the same
 * transaction to CloseConnection when its work is done.
 */
using JalnovoAccModel;
using DPA.CommonLibrary;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace CaldaNia
{
    public sealed class BankTransDetailDAL
    {
        /// <summary>
        /// Maps the row the reader is positioned on (Read must already have returned true) to a
        /// model. The int, Guid, byte and decimal columns are set only when they are not DBNull, so
        /// a NULL column leaves whatever value BankTransDetailModel starts with. Text columns are
        /// always assigned through ToString, which turns DBNull into an empty string. Each typed
        /// value is converted by formatting it as text and parsing it back, so a Guid column
        /// becomes new Guid of its own string form.
        /// </summary>
        private static BankTransDetailModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var BankTransDetail = new BankTransDetailModel();

            if (iDataReader["BankTransDetailID"] != DBNull.Value)
                BankTransDetail.BankTransDetailID = int.Parse(iDataReader["BankTransDetailID"].ToString());
            if (iDataReader["GBankTransDetailID"] != DBNull.Value)
                BankTransDetail.GBankTransDetailID = new Guid(iDataReader["GBankTransDetailID"].ToString());
            if (iDataReader["GBankTransID"] != DBNull.Value)
                BankTransDetail.GBankTransID = new Guid(iDataReader["GBankTransID"].ToString());
            // BankTransDate is kept as text and not parsed, so its format is whatever the
            // provider's ToString gives for the column's type.
            BankTransDetail.BankTransDate = (iDataReader["BankTransDate"]).ToString();
            if (iDataReader["GAccID"] != DBNull.Value)
                BankTransDetail.GAccID = new Guid(iDataReader["GAccID"].ToString());
            BankTransDetail.Description = (iDataReader["Description"]).ToString();
            if (iDataReader["ArticleTypeCode"] != DBNull.Value)
                BankTransDetail.ArticleTypeCode = byte.Parse(iDataReader["ArticleTypeCode"].ToString());
            if (iDataReader["GSubDetailID"] != DBNull.Value)
                BankTransDetail.GSubDetailID = new Guid(iDataReader["GSubDetailID"].ToString());
            if (iDataReader["GSubDetailID5"] != DBNull.Value)
                BankTransDetail.GSubDetailID5 = new Guid(iDataReader["GSubDetailID5"].ToString());
            if (iDataReader["GSubDetailID6"] != DBNull.Value)
                BankTransDetail.GSubDetailID6 = new Guid(iDataReader["GSubDetailID6"].ToString());
            if (iDataReader["Debit"] != DBNull.Value)
                BankTransDetail.Debit = decimal.Parse(iDataReader["Debit"].ToString());
            if (iDataReader["Credit"] != DBNull.Value)
                BankTransDetail.Credit = decimal.Parse(iDataReader["Credit"].ToString());

            // These code and name columns come from the view only; neither Insert nor
            // InsertInOtherDB writes them back.
            BankTransDetail.AccCode = (iDataReader["AccCode"]).ToString();
            BankTransDetail.AccName = (iDataReader["AccName"]).ToString();
            BankTransDetail.SubDetailCode = (iDataReader["SubDetailCode"]).ToString();
            BankTransDetail.SubDetailCode5 = (iDataReader["SubDetailCode5"]).ToString();
            BankTransDetail.SubDetailCode6 = (iDataReader["SubDetailCode6"]).ToString();
            BankTransDetail.SubDetailName = (iDataReader["SubDetailName"]).ToString();
            BankTransDetail.SubDetailName5 = (iDataReader["SubDetailName5"]).ToString();
            BankTransDetail.SubDetailName6 = (iDataReader["SubDetailName6"]).ToString();

            return BankTransDetail;
        }

        /// <summary>
        /// Adds one line through usp_BankTransDetailInsert and returns the key the procedure gives
        /// back. GBankTransDetailID and BankTransDetailID are not sent, so the new row's keys come
        /// from the database side. The code and name fields that ConvertDataRowToObject fills are
        /// ignored here.
        /// </summary>
        public static Guid Insert(BankTransDetailModel BankTransDetail, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand Command1 = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            Command1.CommandText = "usp_BankTransDetailInsert";
            Command1.CommandType = CommandType.StoredProcedure;

            Command1.Parameters.AddWithValue("@GBankTransID", BankTransDetail.GBankTransID);
            Command1.Parameters.AddWithValue("@BankTransDate", BankTransDetail.BankTransDate);
            Command1.Parameters.AddWithValue("@GAccID", BankTransDetail.GAccID);
            Command1.Parameters.AddWithValue("@Description", BankTransDetail.Description);
            Command1.Parameters.AddWithValue("@GSubDetailID", BankTransDetail.GSubDetailID);
            Command1.Parameters.AddWithValue("@GSubDetailID5", BankTransDetail.GSubDetailID5);
            Command1.Parameters.AddWithValue("@GSubDetailID6", BankTransDetail.GSubDetailID6);
            Command1.Parameters.AddWithValue("@Debit", BankTransDetail.Debit);
            Command1.Parameters.AddWithValue("@Credit", BankTransDetail.Credit);
            Command1.Parameters.AddWithValue("@ArticleTypeCode", BankTransDetail.ArticleTypeCode);

            // ExecuteScalar reads the first column of the first row the procedure returns, and
            // that value is turned into a Guid through its string form.
            Guid InsertedId = new Guid(Command1.ExecuteScalar().ToString());
            DpaConnectionManager.CloseConnection(Command1.Connection, sqlTran);
            return InsertedId;
        }

        /// <summary>
        /// Removes every line of the given transaction in one statement; when no row matches,
        /// nothing is deleted and no error is raised.
        /// </summary>
        public static void DeleteByBankTransID(Guid GBankTransID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand Command1 = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            Command1.CommandText = "DELETE FROM BankTransDetail WHERE GBankTransID = @GBankTransID";

            Command1.Parameters.AddWithValue("@GBankTransID", GBankTransID);

            Command1.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(Command1.Connection, sqlTran);
        }

        /// <summary>
        /// Returns the transaction's lines as models ordered by the integer BankTransDetailID, or
        /// an empty list when none match. The reader is drained and closed before CloseConnection
        /// is called on the command's connection.
        /// </summary>
        public static List<BankTransDetailModel> SelectByBankTransId(Guid GBankTransID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand Command1 = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            Command1.CommandText = @"SELECT * FROM View_BankTransDetail
WHERE GBankTransID = @GBankTransID
ORDER BY BankTransDetailID";
            Command1.Parameters.AddWithValue("@GBankTransID", GBankTransID);
            IDataReader iDataReader = Command1.ExecuteReader();

            List<BankTransDetailModel> List = new List<BankTransDetailModel>();

            while (iDataReader.Read())
                List.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(Command1.Connection, sqlTran);

            return List;
        }

        /// <summary>
        /// Copies the given lines into the database named by DestinationSqlConnectionString,
        /// keeping each GBankTransDetailID so that a row can be recognised there on later runs. It
        /// opens its own connection and uses no transaction, so each row is committed on its own;
        /// if one insert fails, the rows sent before it stay in the destination.
        /// </summary>
        public static void InsertInOtherDB(List<BankTransDetailModel> LstBankTransDetail, string DestinationSqlConnectionString)
        {
            // An empty list returns before any connection is created or opened.
            if (LstBankTransDetail.Count == 0)
                return;

            SqlConnection con = new SqlConnection(DestinationSqlConnectionString);
            SqlCommand Command1 = con.CreateCommand();

            // The existence check on GBankTransDetailID makes the copy repeatable: a line already
            // in the destination, or repeated within the list, is skipped instead of being
            // inserted twice. BankTransDetailID is left out of the column list and is not copied.
            Command1.CommandText = @"IF NOT EXISTS (SELECT TOP 1 1 FROM BankTransDetail WHERE GBankTransDetailID = @GBankTransDetailID)
BEGIN
    INSERT INTO [BankTransDetail] (
	    [GBankTransDetailID], [GBankTransID], [BankTransDate], [GAccID], [Description], [GSubDetailID], [GSubDetailID5], [GSubDetailID6], [Debit], [Credit], [ArticleTypeCode]
    ) VALUES (
	    @GBankTransDetailID,  @GBankTransID,  @BankTransDate,  @GAccID,  @Description,  @GSubDetailID,  @GSubDetailID5,  @GSubDetailID6,  @Debit,  @Credit,  @ArticleTypeCode)
END";

            con.Open();

            foreach (BankTransDetailModel BankTransDetail in LstBankTransDetail)
            {
                // One command is reused for every row, so its parameters are cleared first;
                // without this, each pass would add a second set of the same parameter names.
                Command1.Parameters.Clear();

                Command1.Parameters.AddWithValue("@GBankTransDetailID", BankTransDetail.GBankTransDetailID);
                Command1.Parameters.AddWithValue("@GBankTransID", BankTransDetail.GBankTransID);
                Command1.Parameters.AddWithValue("@BankTransDate", BankTransDetail.BankTransDate);
                Command1.Parameters.AddWithValue("@GAccID", BankTransDetail.GAccID);
                Command1.Parameters.AddWithValue("@Description", BankTransDetail.Description);
                Command1.Parameters.AddWithValue("@GSubDetailID", BankTransDetail.GSubDetailID);
                Command1.Parameters.AddWithValue("@GSubDetailID5", BankTransDetail.GSubDetailID5);
                Command1.Parameters.AddWithValue("@GSubDetailID6", BankTransDetail.GSubDetailID6);
                Command1.Parameters.AddWithValue("@Debit", BankTransDetail.Debit);
                Command1.Parameters.AddWithValue("@Credit", BankTransDetail.Credit);
                Command1.Parameters.AddWithValue("@ArticleTypeCode", BankTransDetail.ArticleTypeCode);
                Command1.ExecuteNonQuery();
            }

            con.Close();
        }
    }
}
