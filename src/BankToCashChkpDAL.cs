/*
 * Reads and writes bank-to-cash records kept in tblBankToCashChkp. Each public method gets its
 * command from DorsanexConnectionManager.ConfigureCommand, passing the optional connection,
 * transaction and database name through unchanged, and hands the connection back through
 * CloseConnection with the same transaction once the command succeeds. Insert and Update call
 * stored procedures, while Delete uses inline SQL. SelectAll and Select run the same multi-table
 * join and differ only in their WHERE clause, and both pass each row they read to
 * ConvertDataRowToObject.
 */
using JalnovoAccModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace CaldaNia
{
    public sealed class BankToCashChkpDAL
    {
        #region Constructors

        /// <summary>
        /// Private and empty so the class cannot be instantiated; every member is static and is
        /// reached through the type name.
        /// </summary>
        private BankToCashChkpDAL()
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Maps one joined row; the cheque, account and voucher values are read only when the
        /// outer joins found those rows, and are otherwise left at their defaults.
        /// </summary>
        private static BankToCashChkpModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            BankToCashChkpModel objectReturn = new BankToCashChkpModel();
            // BankToCashID, GBankToCashID and GSerialID come from tblBankToCashChkp, the table
            // every joined row is built around, so they are parsed without a DBNull check; a NULL
            // in any of them makes the parse throw and aborts the whole read.
            objectReturn.BankToCashID = int.Parse(iDataReader["BankToCashID"].ToString());
            objectReturn.GBankToCashID = new Guid(iDataReader["GBankToCashID"].ToString());
            // Dates are carried as text rather than parsed. Calling ToString on a NULL column does
            // not throw, which is why the text fields from the joined tables need no DBNull check.
            objectReturn.BankToCashDate = iDataReader["BankToCashDate"].ToString();
            objectReturn.GSerialID = new Guid(iDataReader["GSerialID"].ToString());
            objectReturn.Description = iDataReader["Description"].ToString();
            if (iDataReader["GCashID"] != DBNull.Value) objectReturn.GCashID = new Guid(iDataReader["GCashID"].ToString());
            objectReturn.CheckDate = iDataReader["CheckDate"].ToString();
            // CheckPrice is parsed from its text form with double.Parse, so the parse follows the
            // current culture's number format.
            if (iDataReader["CheckPrice"] != DBNull.Value) objectReturn.CheckPrice = double.Parse(iDataReader["CheckPrice"].ToString());
            objectReturn.CheckFor = iDataReader["CheckFor"].ToString();
            objectReturn.CheckStatus = iDataReader["CheckStatus"].ToString();

            // OperKind and the sanad fields below come from tblSanad, which is matched on GOperID
            // = GBankToCashID. CheckSerial comes from tblCheckDetail, which is matched on
            // GSerialId.
            if (iDataReader["OperKind"] != DBNull.Value) objectReturn.OperKind = int.Parse(iDataReader["OperKind"].ToString());
            if (iDataReader["CheckSerial"] != DBNull.Value) objectReturn.CheckSerial = int.Parse(iDataReader["CheckSerial"].ToString());
            objectReturn.GSerialID = new Guid(iDataReader["GSerialId"].ToString());

            if (iDataReader["GSanadID"] != DBNull.Value) objectReturn.GSanadID = new Guid(iDataReader["GSanadID"].ToString());
            objectReturn.SanadNo = iDataReader["SanadNo"].ToString();
            // GBankID and the three sub-detail IDs come from tblAccountNo, which is reached
            // through the cheque detail's GAccountId, so they are present only when both the
            // cheque row and its account row matched.
            if (iDataReader["GBankID"] != DBNull.Value) objectReturn.GBankID = new Guid(iDataReader["GBankID"].ToString());
            objectReturn.CheckSubject = iDataReader["CheckSubject"].ToString();
            if (iDataReader["GBankSubDetailID4"] != DBNull.Value) objectReturn.GBankSubDetailID4 = new Guid(iDataReader["GBankSubDetailID4"].ToString());
            if (iDataReader["GBankSubDetailID5"] != DBNull.Value) objectReturn.GBankSubDetailID5 = new Guid(iDataReader["GBankSubDetailID5"].ToString());
            if (iDataReader["GBankSubDetailID6"] != DBNull.Value) objectReturn.GBankSubDetailID6 = new Guid(iDataReader["GBankSubDetailID6"].ToString());

            if (iDataReader["GCompanyID"] != DBNull.Value) objectReturn.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            // The audit columns (CreatedBy, CreatedDate, LastUpdatedBy, LastUpdatedDate) are taken
            // from tblSanad, not from tblBankToCashChkp, so they describe the linked sanad row and
            // are missing when no sanad matched.
            if (iDataReader["CreatedBy"] != DBNull.Value) objectReturn.CreatedBy = new Guid(iDataReader["CreatedBy"].ToString());
            objectReturn.CreatedDate = iDataReader["CreatedDate"].ToString();
            if (iDataReader["LastUpdatedBy"] != DBNull.Value) objectReturn.LastUpdatedBy = new Guid(iDataReader["LastUpdatedBy"].ToString());
            objectReturn.LastUpdatedDate = iDataReader["LastUpdatedDate"].ToString();

            return objectReturn;
        }

        /// <summary>
        /// Runs usp_tblBankToCashChkpInsert and returns the GUID that the procedure yields as the
        /// first column of its first result row. If the procedure returns no row, ExecuteScalar
        /// gives null and the ToString call throws before the connection is handed back.
        /// </summary>
        public static Guid Insert(string bankToCashDate, Guid GserialID, string description, Guid GcashID, Guid gCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "usp_tblBankToCashChkpInsert";
            sqlcmd.CommandType = CommandType.StoredProcedure;
            sqlcmd.Parameters.AddWithValue("@BankToCashDate", bankToCashDate);
            sqlcmd.Parameters.AddWithValue("@GSerialID", GserialID);
            sqlcmd.Parameters.AddWithValue("@Description", description);
            sqlcmd.Parameters.AddWithValue("@GCashID", GcashID);
            sqlcmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            Guid gBankToCashID = new Guid(sqlcmd.ExecuteScalar().ToString());
            // This line is reached only when the command succeeds; an exception thrown by
            // ExecuteScalar skips it.
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return gBankToCashID;
        }

        /// <summary>
        /// Every editable field is sent on each call, so a caller changing one field must still
        /// supply the current values of the others. GCompanyID is not among the parameters.
        /// </summary>
        public static void Update(Guid GbankToCashID, string bankToCashDate, Guid GserialID, string description, Guid GcashID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "usp_tblBankToCashChkpUpdate";
            sqlcmd.CommandType = CommandType.StoredProcedure;
            sqlcmd.Parameters.AddWithValue("@GBankToCashID", GbankToCashID);
            sqlcmd.Parameters.AddWithValue("@BankToCashDate", bankToCashDate);
            sqlcmd.Parameters.AddWithValue("@GSerialID", GserialID);
            sqlcmd.Parameters.AddWithValue("@Description", description);
            sqlcmd.Parameters.AddWithValue("@GCashID", GcashID);
            sqlcmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
        }

        public static void Delete(Guid GbankToCashID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Inline parameterized SQL with no CommandType set. An ID that matches no row deletes
            // nothing and raises no error.
            string sqlStr = "Delete From tblBankToCashChkp Where GBankToCashID = @GBankToCashID";
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = sqlStr;
            sqlcmd.Parameters.AddWithValue("@GBankToCashID", GbankToCashID);
            sqlcmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
        }

        public static List<BankToCashChkpModel> SelectAll(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The join is built around tblBankToCashChkp. Cash is left-joined on GCashID, and
            // cheque details are matched on GSerialID with their account rows attached through
            // GAccountId. tblSanad is left-joined on GOperID. A record with several matching
            // cheque details or sanad rows produces one result row per combination.
            sqlcmd.CommandText = @"SELECT     dbo.tblSanad.OperKind, dbo.tblCheckDetail.CheckSerial, dbo.tblCheckDetail.CheckDate, dbo.tblCheckDetail.CheckPrice, dbo.tblCheckDetail.CheckFor, 
        dbo.tblCheckDetail.CheckStatus, dbo.tblSanad.GSanadID, dbo.tblSanad.SanadNo, dbo.tblBankToCashChkp.BankToCashDate, dbo.tblBankToCashChkp.BankToCashID, 
        dbo.tblBankToCashChkp.GBankToCashID, dbo.tblBankToCashChkp.GSerialID, dbo.tblBankToCashChkp.Description, dbo.tblBankToCashChkp.GCashID, 
        dbo.tblAccountNo.AccountName, dbo.Cash.CashName, dbo.tblBankToCashChkp.GCompanyID, dbo.tblSanad.FinancialYear, dbo.tblAccountNo.GBankID, 
        dbo.tblAccountNo.GBankSubDetailID4, dbo.tblAccountNo.GBankSubDetailID5, dbo.tblAccountNo.GBankSubDetailID6, dbo.tblCheckDetail.CheckSubject,
		dbo.tblSanad.CreatedBy, dbo.tblSanad.CreatedDate, dbo.tblSanad.LastUpdatedBy, dbo.tblSanad.LastUpdatedDate
FROM  dbo.tblAccountNo RIGHT OUTER JOIN
        dbo.tblCheckDetail ON dbo.tblAccountNo.GAccountId = dbo.tblCheckDetail.GAccountId RIGHT OUTER JOIN
        dbo.tblBankToCashChkp LEFT OUTER JOIN
        dbo.Cash ON dbo.tblBankToCashChkp.GCashID = dbo.Cash.GCashID ON dbo.tblCheckDetail.GSerialId = dbo.tblBankToCashChkp.GSerialID LEFT OUTER JOIN
        dbo.tblSanad ON dbo.tblBankToCashChkp.GBankToCashID = dbo.tblSanad.GOperID
WHERE  FinancialYear = @FinancialYear";
            // FinancialYear belongs to the left-joined tblSanad, so a record with no sanad row has
            // a NULL there, fails the equality test and is left out of the list.
            sqlcmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            List<BankToCashChkpModel> lstReturn = new List<BankToCashChkpModel>();
            IDataReader iDataReader = sqlcmd.ExecuteReader();
            // Each result row becomes its own model with no merging, so the list can hold the same
            // GBankToCashID more than once when the join multiplies rows.
            while (iDataReader.Read())
                lstReturn.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return lstReturn;
        }

        /// <summary>
        /// Returns null when no row matches. When the join yields several rows for the ID, only the
        /// first one read is mapped and the rest are discarded.
        /// </summary>
        public static BankToCashChkpModel Select(Guid GBankToCashID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            BankToCashChkpModel objReturn = null;
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = @"SELECT     dbo.tblSanad.OperKind, dbo.tblCheckDetail.CheckSerial, dbo.tblCheckDetail.CheckDate, dbo.tblCheckDetail.CheckPrice, dbo.tblCheckDetail.CheckFor, 
        dbo.tblCheckDetail.CheckStatus, dbo.tblSanad.GSanadID, dbo.tblSanad.SanadNo, dbo.tblBankToCashChkp.BankToCashDate, dbo.tblBankToCashChkp.BankToCashID, 
        dbo.tblBankToCashChkp.GBankToCashID, dbo.tblBankToCashChkp.GSerialID, dbo.tblBankToCashChkp.Description, dbo.tblBankToCashChkp.GCashID, 
        dbo.tblAccountNo.AccountName, dbo.Cash.CashName, dbo.tblBankToCashChkp.GCompanyID, dbo.tblSanad.FinancialYear, dbo.tblAccountNo.GBankID, 
        dbo.tblAccountNo.GBankSubDetailID4, dbo.tblAccountNo.GBankSubDetailID5, dbo.tblAccountNo.GBankSubDetailID6, dbo.tblCheckDetail.CheckSubject,
		dbo.tblSanad.CreatedBy, dbo.tblSanad.CreatedDate, dbo.tblSanad.LastUpdatedBy, dbo.tblSanad.LastUpdatedDate
FROM  dbo.tblAccountNo RIGHT OUTER JOIN
        dbo.tblCheckDetail ON dbo.tblAccountNo.GAccountId = dbo.tblCheckDetail.GAccountId RIGHT OUTER JOIN
        dbo.tblBankToCashChkp LEFT OUTER JOIN
        dbo.Cash ON dbo.tblBankToCashChkp.GCashID = dbo.Cash.GCashID ON dbo.tblCheckDetail.GSerialId = dbo.tblBankToCashChkp.GSerialID LEFT OUTER JOIN
        dbo.tblSanad ON dbo.tblBankToCashChkp.GBankToCashID = dbo.tblSanad.GOperID
WHERE     (GBankToCashID = @GBankToCashID)";
            sqlcmd.Parameters.AddWithValue("@GBankToCashID", GBankToCashID);

            IDataReader iDataReader = sqlcmd.ExecuteReader();
            if (iDataReader.Read())
                objReturn = ConvertDataRowToObject(iDataReader);
            // The reader is closed before the connection is handed back; both steps are skipped if
            // reading or mapping throws.
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return objReturn;
        }

        #endregion Methods
    }
}
