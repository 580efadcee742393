/*
 * Reads account and cash summary rows from two stored procedures, and cheque rows for one
 * reference ID from inline queries on tblChkd and tblCheckDetail. Each method gets its command
 * from DorsanexConnectionManager.ConfigureCommand and reads every row into a JalnovoAccModel
 * object by converting column text with ToString, the Guid constructor or decimal.Parse. It then
 * closes the reader and passes the connection and transaction to CloseConnection. The two report
 * methods do this closing in a finally block. The three cheque methods share the same row mapping
 * and differ only in the table, the CheckStatus value and the column matched against GRefrenceId.
 */
using System;
using System.Collections.Generic;

using System.Data.SqlClient;
using System.Data; 
using JalnovoAccModel;


namespace CaldaNia
{
    public class LiquidityDAL
    {
        // Used to prevent creating instances of this class
        private LiquidityDAL() { }

        /// <summary>
        /// Calls usp_CurrentAccountSelectReport with ToDate passed as a plain string, so the
        /// procedure decides how to interpret it, and FinancialYear passed as an int. Each row
        /// becomes one LiquidityChequeModel, with the Mojodi, Paid and Transfer columns stored in
        /// MojodiPrice, PaidChequePrice and TransferChequePrice. A NULL in GAccountId or in any of
        /// those three numeric columns makes the parse throw.
        /// </summary>
        public static List<LiquidityChequeModel> GetCurrentAccountInfo(string ToDate, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_CurrentAccountSelectReport";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // ExecuteReader runs before the try block, so the finally block below covers only
            // failures while reading and mapping rows.
            IDataReader Reader = cmd.ExecuteReader();
            List<LiquidityChequeModel> LiquidityList = new List<LiquidityChequeModel>();
            try
            {
                while (Reader.Read())
                {
                    LiquidityChequeModel Model = new LiquidityChequeModel();
                    Model.GAccountId = new Guid(Reader["GAccountId"].ToString());
                    Model.AccountName = Reader["AccountName"].ToString();
                    Model.AccountNo = Reader["AccountNo"].ToString();
                    Model.MojodiPrice = decimal.Parse(Reader["Mojodi"].ToString());
                    Model.PaidChequePrice = decimal.Parse(Reader["Paid"].ToString());
                    Model.TransferChequePrice = decimal.Parse(Reader["Transfer"].ToString());
                    LiquidityList.Add(Model);
                }
            }
            finally
            {
                // Runs after a parse failure as well; the exception still reaches the caller once
                // the reader and connection have been handed back.
                Reader.Close();
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return LiquidityList;
        }

        /// <summary>
        /// Follows the same steps as GetCurrentAccountInfo but calls usp_CashSelectReport. The
        /// CashMojodi column is stored in MojoodiCash, and CashCheque is parsed as a decimal, so a
        /// NULL in either throws.
        /// </summary>
        public static List<LiquidityCashModel> GetCashInfo(string ToDate, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_CashSelectReport";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            IDataReader Reader = cmd.ExecuteReader();
            List<LiquidityCashModel> CashList = new List<LiquidityCashModel>();
            try
            {
                while (Reader.Read())
                {
                    LiquidityCashModel Model = new LiquidityCashModel();
                    Model.GCashId = new Guid(Reader["GCashId"].ToString());
                    Model.CashCheque = decimal.Parse(Reader["CashCheque"].ToString());
                    Model.CashName = Reader["CashName"].ToString();
                    Model.MojoodiCash = decimal.Parse(Reader["CashMojodi"].ToString());
                    CashList.Add(Model);
                }
            }
            finally
            {
                Reader.Close();
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
            return CashList;
        }

        /// <summary>
        /// Returns the tblChkd cheques with CheckStatus 1 whose GDarJarID equals GRefrenceId. An
        /// empty list means no cheque matched.
        /// </summary>
        public static List<ChequeModel> GetTransferChequeList(Guid GRefrenceId, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Selects only the five columns that the row mapping below reads by name.
            string SqlQuery = @"SELECT CheckNo, SarDate, CheckPrice, CheckFor, CheckSubject
FROM   dbo.tblChkd
WHERE  (CheckStatus = 1) AND (GDarJarID = @GRefrenceId)";
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = SqlQuery;
            cmd.Parameters.AddWithValue("@GRefrenceId", GRefrenceId);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            IDataReader Reader = cmd.ExecuteReader();
            List<ChequeModel> ChequeList = new List<ChequeModel>();
            while (Reader.Read())
            {
                ChequeModel Model = new ChequeModel();
                Model.CheckFor = Reader["CheckFor"].ToString();
                Model.CheckNo = Reader["CheckNo"].ToString();
                Model.CheckSubject = Reader["CheckSubject"].ToString();
                // CheckPrice is the only parsed field, so a NULL price throws. CheckNo, SarDate
                // and the other fields are kept as text, and a NULL becomes an empty string.
                Model.CheckPrice = decimal.Parse(Reader["CheckPrice"].ToString());
                Model.SarDate = Reader["SarDate"].ToString();

                ChequeList.Add(Model);
            }
            Reader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return ChequeList;
        }

        /// <summary>
        /// Uses the same mapping as GetTransferChequeList, but selects tblChkd rows with
        /// CheckStatus 0 and matches GRefrenceId against GCashID instead of GDarJarID.
        /// </summary>
        public static List<ChequeModel> GetNearCashChequeList(Guid GRefrenceId, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string SqlQuery = @"SELECT     CheckNo, SarDate, CheckPrice, CheckFor, CheckSubject
FROM         dbo.tblChkd
WHERE     (CheckStatus = 0) AND (GCashID = @GRefrenceId)";
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = SqlQuery;
            cmd.Parameters.AddWithValue("@GRefrenceId", GRefrenceId);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            IDataReader Reader = cmd.ExecuteReader();
            List<ChequeModel> ChequeList = new List<ChequeModel>();
            while (Reader.Read())
            {
                ChequeModel Model = new ChequeModel();
                Model.CheckFor = Reader["CheckFor"].ToString();
                Model.CheckNo = Reader["CheckNo"].ToString();
                Model.CheckSubject = Reader["CheckSubject"].ToString();
                Model.CheckPrice = decimal.Parse(Reader["CheckPrice"].ToString());
                Model.SarDate = Reader["SarDate"].ToString();

                ChequeList.Add(Model);
            }
            Reader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return ChequeList;
        }

        /// <summary>
        /// Reads tblCheckDetail instead of tblChkd, taking rows with CheckStatus 1 whose GAccountId
        /// equals GRefrenceId.
        /// </summary>
        public static List<ChequeModel> GetPaidChequeList(Guid GRefrenceId, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // CheckSerial and CheckDate are aliased to CheckNo and SarDate so the mapping below
            // can use the same column names as the two tblChkd queries.
            string SqlQuery = @"SELECT     CheckSerial AS CheckNo, CheckDate AS SarDate, CheckPrice, CheckFor, CheckSubject
FROM         dbo.tblCheckDetail
WHERE     (CheckStatus = 1) AND (GAccountId = @GRefrenceId)";
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = SqlQuery;
            cmd.Parameters.AddWithValue("@GRefrenceId", GRefrenceId);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            IDataReader Reader = cmd.ExecuteReader();
            List<ChequeModel> ChequeList = new List<ChequeModel>();
            while (Reader.Read())
            {
                ChequeModel Model = new ChequeModel();
                Model.CheckFor = Reader["CheckFor"].ToString();
                Model.CheckNo = Reader["CheckNo"].ToString();
                Model.CheckSubject = Reader["CheckSubject"].ToString();
                Model.CheckPrice = decimal.Parse(Reader["CheckPrice"].ToString());
                Model.SarDate = Reader["SarDate"].ToString();

                ChequeList.Add(Model);
            }
            Reader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return ChequeList;
        }
    }
}
