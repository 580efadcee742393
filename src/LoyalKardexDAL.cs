/*
 * Reads and writes loyalty kardex rows as LoyalKardexModel objects, using stored procedures for
 * most calls and inline SQL for status updates, one lookup and one delete. Every method gets its
 * command from DpaConnectionManager.ConfigureCommand with the optional connection, transaction and
 * database name, runs one statement or procedure, and then passes the command's connection and the
 * transaction to CloseConnection. Rows coming back go through ConvertDataRowToObject, which maps
 * one reader row to a model. Rows going in are sent field by field as procedure parameters, with
 * empty strings standing in for some null text fields. Each read method closes its reader before
 * CloseConnection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;


namespace CaldaNia
{
    /// <summary>
    /// Holds no fields and only static members, so calls share no state beyond the connection and
    /// transaction the caller passes in.
    /// </summary>
    public sealed class LoyalKardexDAL
    {

        /// <summary>
        /// Maps the reader's current row to a new model. Value-type columns are parsed from their
        /// string form only when they are not DBNull, so a NULL LoyalCount leaves that property as
        /// the new model set it. Text columns are read with ToString and no check, and
        /// DBNull.ToString gives an empty string, so a NULL LkDesc becomes "". The reader must
        /// already be on a row and must carry every column named here, or the indexer throws. Extra
        /// columns such as LoyalCardNo are ignored.
        /// </summary>
        static LoyalKardexModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            LoyalKardexModel objLoyalKardex = new LoyalKardexModel();
            if (iDataReader["LoyalKardexID"] != DBNull.Value) objLoyalKardex.LoyalKardexID = int.Parse(iDataReader["LoyalKardexID"].ToString());
            if (iDataReader["GLoyalKardexID"] != DBNull.Value) objLoyalKardex.GLoyalKardexID = Guid.Parse(iDataReader["GLoyalKardexID"].ToString());
            if (iDataReader["CustomerLoyalCardID"] != DBNull.Value) objLoyalKardex.CustomerLoyalCardID = Guid.Parse(iDataReader["CustomerLoyalCardID"].ToString());
            if (iDataReader["GEshterakTypeId"] != DBNull.Value) objLoyalKardex.GEshterakTypeId = Guid.Parse(iDataReader["GEshterakTypeId"].ToString());
            objLoyalKardex.EshterakTypeCode = iDataReader["EshterakTypeCode"].ToString();
            objLoyalKardex.EshterakTypeName = iDataReader["EshterakTypeName"].ToString();
            if (iDataReader["FinancialYear"] != DBNull.Value) objLoyalKardex.FinancialYear = int.Parse(iDataReader["FinancialYear"].ToString());
            objLoyalKardex.FromDate = iDataReader["FromDate"].ToString();
            objLoyalKardex.ToDate = iDataReader["ToDate"].ToString();
            objLoyalKardex.CalcDate = iDataReader["CalcDate"].ToString();
            objLoyalKardex.OperDate = iDataReader["OperDate"].ToString();
            objLoyalKardex.OperTime = iDataReader["OperTime"].ToString();
            objLoyalKardex.ExpireDate = iDataReader["ExpireDate"].ToString();
            objLoyalKardex.ExpireTime = iDataReader["ExpireTime"].ToString();
            // OperKindCode and KalaBonusTypeCode go through byte.Parse, so a stored value above
            // 255, such as 300, throws OverflowException rather than wrapping.
            if (iDataReader["OperKindCode"] != DBNull.Value) objLoyalKardex.OperKindCode = byte.Parse(iDataReader["OperKindCode"].ToString());
            if (iDataReader["GOperID"] != DBNull.Value) objLoyalKardex.GOperID = Guid.Parse(iDataReader["GOperID"].ToString());
            if (iDataReader["LoyalCount"] != DBNull.Value) objLoyalKardex.LoyalCount = int.Parse(iDataReader["LoyalCount"].ToString());
            if (iDataReader["LoyalPriceVarede"] != DBNull.Value) objLoyalKardex.LoyalPriceVarede = decimal.Parse(iDataReader["LoyalPriceVarede"].ToString());
            if (iDataReader["LoyalPriceSadere"] != DBNull.Value) objLoyalKardex.LoyalPriceSadere = decimal.Parse(iDataReader["LoyalPriceSadere"].ToString());
            if (iDataReader["WalletPriceVarede"] != DBNull.Value) objLoyalKardex.WalletPriceVarede = decimal.Parse(iDataReader["WalletPriceVarede"].ToString());
            if (iDataReader["WalletPriceSadere"] != DBNull.Value) objLoyalKardex.WalletPriceSadere = decimal.Parse(iDataReader["WalletPriceSadere"].ToString());
            if (iDataReader["TotalPrice"] != DBNull.Value) objLoyalKardex.TotalPrice = decimal.Parse(iDataReader["TotalPrice"].ToString());
            if (iDataReader["LoyalKardexStatusCode"] != DBNull.Value) objLoyalKardex.LoyalKardexStatusCode = int.Parse(iDataReader["LoyalKardexStatusCode"].ToString());
            objLoyalKardex.LoyalKardexStatusName = iDataReader["LoyalKardexStatusName"].ToString();
            if (iDataReader["KalaBonusTypeCode"] != DBNull.Value) objLoyalKardex.KalaBonusTypeCode = byte.Parse(iDataReader["KalaBonusTypeCode"].ToString());
            objLoyalKardex.KalaBonusTypeName = iDataReader["KalaBonusTypeName"].ToString();
            objLoyalKardex.LkDesc = iDataReader["LkDesc"].ToString();

            return objLoyalKardex;
        }
        
        
        /// <summary>
        /// Runs usp_LoyalKardexInsert with one parameter per model field and returns the Guid the
        /// procedure gives back in the first column of its first row. LoyalKardexID and
        /// GLoyalKardexID are not sent, so the new key comes only from that scalar result.
        /// </summary>
        public static Guid Insert(LoyalKardexModel LoyalKardex, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "usp_LoyalKardexInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@CustomerLoyalCardID", LoyalKardex.CustomerLoyalCardID);
            cmd.Parameters.AddWithValue("@GEshterakTypeId", LoyalKardex.GEshterakTypeId);
            cmd.Parameters.AddWithValue("@FinancialYear", LoyalKardex.FinancialYear);
            cmd.Parameters.AddWithValue("@LoyalKardexStatusCode", LoyalKardex.LoyalKardexStatusCode);
            cmd.Parameters.AddWithValue("@KalaBonusTypeCode", LoyalKardex.KalaBonusTypeCode);
            cmd.Parameters.AddWithValue("@FromDate", LoyalKardex.FromDate);
            cmd.Parameters.AddWithValue("@ToDate", LoyalKardex.ToDate);
            cmd.Parameters.AddWithValue("@OperDate", LoyalKardex.OperDate);
            // CalcDate is replaced on the caller's model itself, so after the call a null CalcDate
            // reads as "". ExpireDate, ExpireTime and LkDesc below get their empty string only in
            // the parameter and stay null on the model. FromDate, ToDate, OperDate and OperTime
            // get no such substitute.
            if (LoyalKardex.CalcDate == null) LoyalKardex.CalcDate = "";
            cmd.Parameters.AddWithValue("@CalcDate", LoyalKardex.CalcDate);
            cmd.Parameters.AddWithValue("@OperTime", LoyalKardex.OperTime);
            if (LoyalKardex.ExpireDate == null) cmd.Parameters.AddWithValue("@ExpireDate", "");
            else cmd.Parameters.AddWithValue("@ExpireDate", LoyalKardex.ExpireDate);
            if (LoyalKardex.ExpireTime == null) cmd.Parameters.AddWithValue("@ExpireTime", "");
            else cmd.Parameters.AddWithValue("@ExpireTime", LoyalKardex.ExpireTime);
            if (LoyalKardex.LkDesc == null) cmd.Parameters.AddWithValue("@LkDesc", "");
            else cmd.Parameters.AddWithValue("@LkDesc", LoyalKardex.LkDesc);
            cmd.Parameters.AddWithValue("@OperKindCode", LoyalKardex.OperKindCode);
            cmd.Parameters.AddWithValue("@GOperID", LoyalKardex.GOperID);
            cmd.Parameters.AddWithValue("@LoyalCount", LoyalKardex.LoyalCount);
            cmd.Parameters.AddWithValue("@LoyalPriceVarede", LoyalKardex.LoyalPriceVarede);
            cmd.Parameters.AddWithValue("@LoyalPriceSadere", LoyalKardex.LoyalPriceSadere);
            cmd.Parameters.AddWithValue("@WalletPriceVarede", LoyalKardex.WalletPriceVarede);
            cmd.Parameters.AddWithValue("@WalletPriceSadere", LoyalKardex.WalletPriceSadere);
            cmd.Parameters.AddWithValue("@TotalPrice", LoyalKardex.TotalPrice);

            // Convert.ToString turns a null or DBNull scalar into an empty string, which new Guid
            // rejects with FormatException. A procedure that returns nothing therefore makes
            // Insert throw instead of returning a Guid.
            Guid SubjectID = new Guid(Convert.ToString(cmd.ExecuteScalar()));

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return SubjectID;
        }
        /// <summary>
        /// Inserts each model with the same procedure and parameter mapping as Insert, reusing one
        /// command. The keys the procedure returns are discarded because ExecuteNonQuery is used.
        /// It returns true whenever the loop finishes, including for an empty list, where no
        /// statement runs. An exception on one item stops the loop, and the items before it have
        /// already been executed.
        /// </summary>
        public static bool InsertList(List<LoyalKardexModel> LstLoyalKardex, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "usp_LoyalKardexInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            foreach (LoyalKardexModel LoyalKardex in LstLoyalKardex)
            {
                // Without this, each pass would append a second full set of the same parameter
                // names to the one command.
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@CustomerLoyalCardID", LoyalKardex.CustomerLoyalCardID);
                cmd.Parameters.AddWithValue("@GEshterakTypeId", LoyalKardex.GEshterakTypeId);
                cmd.Parameters.AddWithValue("@FinancialYear", LoyalKardex.FinancialYear);
                cmd.Parameters.AddWithValue("@LoyalKardexStatusCode", LoyalKardex.LoyalKardexStatusCode);
                cmd.Parameters.AddWithValue("@KalaBonusTypeCode", LoyalKardex.KalaBonusTypeCode);
                cmd.Parameters.AddWithValue("@FromDate", LoyalKardex.FromDate);
                cmd.Parameters.AddWithValue("@ToDate", LoyalKardex.ToDate);
                cmd.Parameters.AddWithValue("@OperDate", LoyalKardex.OperDate);
                // As in Insert, a null CalcDate is written back as "" onto the list item itself.
                if (LoyalKardex.CalcDate == null) LoyalKardex.CalcDate = "";
                cmd.Parameters.AddWithValue("@CalcDate", LoyalKardex.CalcDate);
                cmd.Parameters.AddWithValue("@OperTime", LoyalKardex.OperTime);
                if (LoyalKardex.ExpireDate == null) cmd.Parameters.AddWithValue("@ExpireDate", "");
                else cmd.Parameters.AddWithValue("@ExpireDate", LoyalKardex.ExpireDate);
                if (LoyalKardex.ExpireTime == null) cmd.Parameters.AddWithValue("@ExpireTime", "");
                else cmd.Parameters.AddWithValue("@ExpireTime", LoyalKardex.ExpireTime);
                if (LoyalKardex.LkDesc == null) cmd.Parameters.AddWithValue("@LkDesc", "");
                else cmd.Parameters.AddWithValue("@LkDesc", LoyalKardex.LkDesc);
                cmd.Parameters.AddWithValue("@OperKindCode", LoyalKardex.OperKindCode);
                cmd.Parameters.AddWithValue("@GOperID", LoyalKardex.GOperID);
                cmd.Parameters.AddWithValue("@LoyalCount", LoyalKardex.LoyalCount);
                cmd.Parameters.AddWithValue("@LoyalPriceVarede", LoyalKardex.LoyalPriceVarede);
                cmd.Parameters.AddWithValue("@LoyalPriceSadere", LoyalKardex.LoyalPriceSadere);
                cmd.Parameters.AddWithValue("@WalletPriceVarede", LoyalKardex.WalletPriceVarede);
                cmd.Parameters.AddWithValue("@WalletPriceSadere", LoyalKardex.WalletPriceSadere);
                cmd.Parameters.AddWithValue("@TotalPrice", LoyalKardex.TotalPrice);

                cmd.ExecuteNonQuery();
            }

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return true;
        }

        /// <summary>
        /// Looks up one row by its GLoyalKardexID through usp_LoyalKardexSelect and returns null
        /// when the procedure yields no row. If it yields several, only the first is mapped.
        /// </summary>
        public static LoyalKardexModel Select(Guid gLoyalKardexID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            LoyalKardexModel LoyalKardex = null;
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_LoyalKardexSelect";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GLoyalKardexID", gLoyalKardexID);

            IDataReader result = cmd.ExecuteReader();
            if (result.Read())
            {
                LoyalKardex = ConvertDataRowToObject(result);
            }
            result.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return LoyalKardex;
        }
        
        /// <summary>
        /// Returns every row usp_LoyalKardexSelectByGCustomerID yields for the customer and
        /// financial year, in the procedure's order. No match gives an empty list, not null.
        /// </summary>
        public static List<LoyalKardexModel> SelectAll(Guid GCustomerID, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            List<LoyalKardexModel> LstLoyalKardex = new List<LoyalKardexModel>();

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_LoyalKardexSelectByGCustomerID";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GCustomerID", GCustomerID);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            IDataReader result = cmd.ExecuteReader();
            while (result.Read())
            {
                LstLoyalKardex.Add(ConvertDataRowToObject(result));
            }
            result.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return LstLoyalKardex;
        }
        
        /// <summary>
        /// Loads the whole result of usp_LoyalKardexSelectAll, which takes no parameters, into a
        /// DataSet through DpaConnectionManager.ExecuteDataset. Unlike the other reads, its rows
        /// are not mapped to models.
        /// </summary>
        public static DataSet SelectAllByDataSet(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_LoyalKardexSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;

            DataSet dstLoyalKardex = DpaConnectionManager.ExecuteDataset(cmd);
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return dstLoyalKardex;
        }
        
        /// <summary>
        /// Writes only LoyalKardexStatusCode, for the row whose GLoyalKardexID matches the model's;
        /// every other field on the model is ignored. This is inline SQL rather than a procedure,
        /// and CommandType is left as ConfigureCommand set it. No matching row means nothing
        /// changes and no error is raised.
        /// </summary>
        public static void UpdateStatus(LoyalKardexModel LoyalKardex, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "UPDATE LoyalKardex SET LoyalKardexStatusCode = @LoyalKardexStatusCode WHERE GLoyalKardexID = @GLoyalKardexID";
            cmd.Parameters.AddWithValue("@GLoyalKardexID", LoyalKardex.GLoyalKardexID);
            cmd.Parameters.AddWithValue("@LoyalKardexStatusCode", LoyalKardex.LoyalKardexStatusCode);

            cmd.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Removes kardex rows through usp_LoyalKardexDelete, keyed by the operation id, its kind
        /// code, the financial year and the card id together. Which rows match is decided by the
        /// procedure.
        /// </summary>
        public static void DeleteByGOperID(Guid GOperID, byte OperKindCode, int FinancialYear, Guid CustomerLoyalCardID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "usp_LoyalKardexDelete";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@GOperID", GOperID);
            cmd.Parameters.AddWithValue("@OperKindCode", OperKindCode);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@CustomerLoyalCardID", CustomerLoyalCardID);

            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Finds the kardex row written for one operation, matched on GOperID, OperKindCode and
        /// FinancialYear, together with its subscription type, card number, status and bonus type
        /// names. All four joins are INNER, so a row whose key has no match in any one of those
        /// tables is not returned. Only the first matching row is mapped.
        /// </summary>
        public static LoyalKardexModel SelectByGOperID(Guid GOperID, byte OperKindCode, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            LoyalKardexModel LoyalKardex = null;

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT LK.LoyalKardexID, LK.GLoyalKardexID, LK.CustomerLoyalCardID, LK.GEshterakTypeId, LK.OperDate, LK.CalcDate, LK.OperTime, LK.[ExpireDate], 
    LK.ExpireTime, LK.OperKindCode, LK.GOperID, LK.LoyalCount, LK.LoyalPriceVarede, LK.LoyalPriceSadere, LK.WalletPriceVarede, LK.WalletPriceSadere, 
	LK.TotalPrice, ET.EshterakTypeCode, ET.EshterakTypeName, CLC.LoyalCardNo, LK.FinancialYear, LK.KalaBonusTypeCode, LK.LoyalKardexStatusCode, 
	LKS.LoyalKardexStatusName, KBT.KalaBonusTypeName, LK.FromDate, LK.ToDate, LK.LkDesc
FROM dbo.LoyalKardex AS LK INNER JOIN
    dbo.EshterakType AS ET ON LK.GEshterakTypeId = ET.GEshterakTypeId INNER JOIN
    dbo.CustomerLoyalCard AS CLC ON LK.CustomerLoyalCardID = CLC.CustomerLoyalCardID INNER JOIN
    dbo.LoyalKardexStatus AS LKS ON LK.LoyalKardexStatusCode = LKS.LoyalKardexStatusCode INNER JOIN
    dbo.KalaBonusType AS KBT ON LK.KalaBonusTypeCode = KBT.KalaBonusTypeCode
WHERE LK.GOperID = @GOperID AND LK.OperKindCode = @OperKindCode AND FinancialYear = @FinancialYear";
            cmd.Parameters.AddWithValue("@GOperID", GOperID);
            cmd.Parameters.AddWithValue("@OperKindCode", OperKindCode);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            IDataReader result = cmd.ExecuteReader();
            // Unlike Select, a miss returns a new empty model rather than null, so callers must
            // recognise a miss by its unset fields, not by a null check.
            LoyalKardex = new LoyalKardexModel();
            if (result.Read())
            {
                LoyalKardex = ConvertDataRowToObject(result);
                // LoyalCardNo comes from the CustomerLoyalCard join and is not read by
                // ConvertDataRowToObject, so it is set here separately.
                LoyalKardex.LoyalCardNo = result["LoyalCardNo"].ToString();
            }
            result.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return LoyalKardex;

        }



        /// <summary>
        /// Deletes every LoyalKardex row whose CalcDate string equals the argument exactly, which
        /// may be many rows or none. Insert and InsertList send a null CalcDate as an empty string,
        /// so passing "" targets rows that were sent that way.
        /// </summary>
        public static void DeleteByCalcDate(string CalcDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "DELETE FROM LoyalKardex WHERE CalcDate = @CalcDate";

            cmd.Parameters.AddWithValue("@CalcDate", CalcDate);

            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
    }
}
