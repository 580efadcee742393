/*
 * Reads and writes bank account records stored in tblAccountNo and exposed through View_AccountNo,
 * mapping each result row into an AccountNoModel. Most public methods build a command through
 * DpaConnectionManager.ConfigureCommand from the caller's optional connection, transaction and
 * database name. They then run one SQL statement or stored procedure, map the rows with one of
 * three private converters, and pass the connection and transaction to CloseConnection. The two
 * copy methods that take a destination connection string open and close their own SqlConnection
 * instead. The class holds no state, so calls depend on one another only through the database and
 * through whatever connection or transaction the caller shares between them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;
using DPA.CommonUtitlity;

namespace CaldaNia
{
    /// <summary>
    /// Static data-access class whose public methods each run one query or one batch of statements
    /// per call. Any query whose rows go to ConvertDataRowToObject must return every column that
    /// converter reads by name. Otherwise the reader's name indexer throws for the first column it
    /// cannot find.
    /// </summary>
    public sealed class AccountNoDAL
    {
        #region Privat Methods

        /// <summary>
        /// Builds an AccountNoModel from the reader's current row, which the caller must already
        /// have advanced with Read. It fills the bank codes and name, the account, bank and Darj
        /// ids with their three sub-detail levels, the amounts, the flags and IsActive. It does not
        /// read AccCode, AccName, the Acc/Darj sub-detail codes or GCompanyID, so those keep the
        /// model's defaults. Used by Select, both SelectAll overloads, SelectAllForLookUp,
        /// SelectByBankID, the check lookups, SelectByGSubDetailID, SelectAllByConfig and
        /// SelectAllByChkps.
        /// </summary>
        private static AccountNoModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            AccountNoModel _objToReturn = new AccountNoModel();
            // Typed columns are guarded against DBNull, so a NULL in the database leaves the
            // property at its default value, for example Guid.Empty or 0. Each value goes through
            // ToString and is parsed back into its type.
            if (iDataReader["GAccID"] != DBNull.Value)
                _objToReturn.GAccID = new Guid(iDataReader["GAccID"].ToString());
            // String columns are not guarded: DBNull.ToString() returns an empty string, so a NULL
            // BankCode becomes "" and never null. Because of this, models built here never carry
            // null text into the insert methods below.
            _objToReturn.BankCode = iDataReader["BankCode"].ToString();
            _objToReturn.BankName = iDataReader["BankName"].ToString();
            _objToReturn.BankSubDetailCode4 = iDataReader["BankSubDetailCode4"].ToString();
            _objToReturn.BankSubDetailCode5 = iDataReader["BankSubDetailCode5"].ToString();
            _objToReturn.BankSubDetailCode6 = iDataReader["BankSubDetailCode6"].ToString();
            if (iDataReader["GAccountId"] != DBNull.Value)
                _objToReturn.GAccountId = new Guid(iDataReader["GAccountId"].ToString());
            if (iDataReader["AccountId"] != DBNull.Value)
                _objToReturn.AccountId = int.Parse (iDataReader["AccountId"].ToString());
            _objToReturn.AccountName = iDataReader["AccountName"].ToString(); ;
            _objToReturn.AccountNo = iDataReader["AccountNo"].ToString();
            if (iDataReader["AccPrice"] != DBNull.Value)
                _objToReturn.AccPrice = decimal.Parse(iDataReader["AccPrice"].ToString());
            if (iDataReader["GAccSubDetailID4"] != DBNull.Value)
                _objToReturn.GAccSubDetailID4 =  new Guid(iDataReader["GAccSubDetailID4"].ToString());
            if (iDataReader["GAccSubDetailID5"] != DBNull.Value)
                _objToReturn.GAccSubDetailID5 = new Guid(iDataReader["GAccSubDetailID5"].ToString());
            if (iDataReader["GAccSubDetailID6"] != DBNull.Value)
                _objToReturn.GAccSubDetailID6 = new Guid(iDataReader["GAccSubDetailID6"].ToString());
            if (iDataReader["GBankID"] != DBNull.Value)
                _objToReturn.GBankID = new Guid(iDataReader["GBankID"].ToString());
            if (iDataReader["GBankSubDetailID4"] != DBNull.Value)
                _objToReturn.GBankSubDetailID4 = new Guid(iDataReader["GBankSubDetailID4"].ToString());
            if (iDataReader["GBankSubDetailID5"] != DBNull.Value)
                _objToReturn.GBankSubDetailID5 = new Guid(iDataReader["GBankSubDetailID5"].ToString());
            if (iDataReader["GBankSubDetailID6"] != DBNull.Value)
                _objToReturn.GBankSubDetailID6 = new Guid(iDataReader["GBankSubDetailID6"].ToString());
            if (iDataReader["BankTypeId"] != DBNull.Value)
                _objToReturn.BankTypeId = int.Parse(iDataReader["BankTypeId"].ToString());
            if (iDataReader["GDarjID"] != DBNull.Value)
                _objToReturn.GDarjID = new Guid(iDataReader["GDarjID"].ToString());
            if (iDataReader["GDarjSubDetailID4"] != DBNull.Value)
                _objToReturn.GDarjSubDetailID4 = new Guid(iDataReader["GDarjSubDetailID4"].ToString());
            if (iDataReader["GDarjSubDetailID5"] != DBNull.Value)
                _objToReturn.GDarjSubDetailID5 = new Guid(iDataReader["GDarjSubDetailID5"].ToString());
            if (iDataReader["GDarjSubDetailID6"] != DBNull.Value)
                _objToReturn.GDarjSubDetailID6 = new Guid(iDataReader["GDarjSubDetailID6"].ToString());
            _objToReturn.Description = iDataReader["Description"].ToString();
            if (iDataReader["YearMonth"] != DBNull.Value)
                _objToReturn.YearMonth = bool.Parse(iDataReader["YearMonth"].ToString());
            if (iDataReader["Ask56"] != DBNull.Value)
                _objToReturn.Ask56 = bool.Parse(iDataReader["Ask56"].ToString());
            if (iDataReader["IsActive"] != DBNull.Value)
                _objToReturn.IsActive = bool.Parse(iDataReader["IsActive"].ToString());
            if (iDataReader["AccFirstPrice"] != DBNull.Value)
                _objToReturn.AccFirstPrice = decimal.Parse(iDataReader["AccFirstPrice"].ToString());

            return _objToReturn;
        }

        #endregion
        /// <summary>
        /// Adds one account through the stored procedure usp_tblAccountNoInsert and returns the key
        /// the procedure hands back. Every value, including each Guid.Empty sub-detail id, is
        /// passed as given, and no duplicate check runs here. Callers that need the
        /// DuplicPardakhtani, DuplicBank or DuplicVusul checks run them first, on the same
        /// transaction if the two steps must be atomic.
        /// </summary>
        public static Guid Insert(string accountNo, string accountName,decimal accFirstPrice,
            decimal accPrice,string description,Guid GaccID,Guid GbankID,Guid GdarjID,
            Guid GaccSubDetailID4, Guid GaccSubDetailID5, Guid GaccSubDetailID6,
            Guid GbankSubDetailID4, Guid GbankSubDetailID5, Guid GbankSubDetailID6,
            Guid GdarjSubDetailID4, Guid GdarjSubDetailID5, Guid GdarjSubDetailID6,
            int bankTypeId, bool YearMonth, bool Ask56, Guid gCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string _sqlCmd =
                @"usp_tblAccountNoInsert";
            // The command comes from the caller's connection, transaction and database name. Every
            // method that uses ConfigureCommand passes the same transaction to CloseConnection
            // afterwards.
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = _sqlCmd;
            // With CommandType.StoredProcedure, CommandText holds only the procedure name. The
            // parameters are matched to the procedure by name, so each "@" name must equal a
            // procedure parameter.
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@AccountNo", accountNo);
            cmd.Parameters.AddWithValue("@AccountName", accountName);
            cmd.Parameters.AddWithValue("@AccFirstPrice", accFirstPrice);
            cmd.Parameters.AddWithValue("@AccPrice", accPrice);
            cmd.Parameters.AddWithValue("@Description", description);
            cmd.Parameters.AddWithValue("@GAccID", GaccID);
            cmd.Parameters.AddWithValue("@GBankID", GbankID);
            cmd.Parameters.AddWithValue("@GDarjID", GdarjID);
            cmd.Parameters.AddWithValue("@GAccSubDetailID4", GaccSubDetailID4);
            cmd.Parameters.AddWithValue("@GAccSubDetailID5", GaccSubDetailID5);
            cmd.Parameters.AddWithValue("@GAccSubDetailID6", GaccSubDetailID6);
            cmd.Parameters.AddWithValue("@GBankSubDetailID4", GbankSubDetailID4);
            cmd.Parameters.AddWithValue("@GBankSubDetailID5", GbankSubDetailID5);
            cmd.Parameters.AddWithValue("@GBankSubDetailID6", GbankSubDetailID6);
            cmd.Parameters.AddWithValue("@GDarjSubDetailID4", GdarjSubDetailID4);
            cmd.Parameters.AddWithValue("@GDarjSubDetailID5", GdarjSubDetailID5);
            cmd.Parameters.AddWithValue("@GDarjSubDetailID6", GdarjSubDetailID6);
            cmd.Parameters.AddWithValue("@BankTypeId", bankTypeId);
            cmd.Parameters.AddWithValue("@YearMonth", YearMonth);
            cmd.Parameters.AddWithValue("@Ask56", Ask56);
            // GCompanyID is set only on insert. Update and the UPDATE branch of InsertUpdate do
            // not send it, so an account keeps the company it was created with.
            cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            
            // ExecuteScalar returns the first column of the first row. The procedure must select
            // the new GAccountId as that value: its text is parsed into a Guid, and the call
            // throws if nothing or a non-Guid is returned.
            Guid _guid = new Guid(cmd.ExecuteScalar().ToString());
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return _guid;
        }
        /// <summary>
        /// Loads one account by its GAccountId from View_AccountNo and returns null when no row
        /// matches.
        /// </summary>
        public static AccountNoModel Select(Guid GaccountId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string _sqlCmd =
                @"SELECT * FROM View_AccountNo WHERE GAccountId = @GAccountId";
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = _sqlCmd;
            cmd.Parameters.AddWithValue("@GAccountId", GaccountId);
            IDataReader _idatareader= cmd.ExecuteReader();
            AccountNoModel _objToReturn = null;
            // Only the first row is read. GAccountId is the lookup key here, so at most one row is
            // expected.
            if (_idatareader.Read())
                _objToReturn = ConvertDataRowToObject(_idatareader);
            // The reader is closed before the connection is handed back. While a data reader is
            // open on a SqlConnection, no other command can run on that connection.
            _idatareader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return _objToReturn;
        }
        /// <summary>
        /// Turns one account on or off by writing IsActive directly on tblAccountNo.
        /// SelectAllForLookUp and SelectAllByConfig filter on IsActive = 1, so an inactive account
        /// disappears from those lists but can still be reached by Select.
        /// </summary>
        public static void SetActive(Guid GAccountId, bool IsActive, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string _sqlCmd =
                @"UPDATE tblAccountNo SET IsActive = @IsActive WHERE GAccountId = @GAccountId";
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = _sqlCmd;
            cmd.Parameters.AddWithValue("@GAccountId", GAccountId);
            cmd.Parameters.AddWithValue("@IsActive", IsActive);
            // An unknown GAccountId updates zero rows and raises no error.
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        /// <summary>
        /// Returns every account in View_AccountNo with AccPrice replaced by its running balance
        /// for one financial year. Calling SelectAll() with no arguments binds to this overload
        /// with year 0, because the string overload has no default for its first parameter.
        /// </summary>
        public static List<AccountNoModel> SelectAll(int yyear = 0, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // OUTER APPLY runs the balance subquery once per account and keeps accounts that have
            // no postings. The subquery sums Debit - Credit over tblSanadrad rows whose GAccID
            // equals the account's GBankID and whose GSubDetailID equals its GBankSubDetailID4,
            // limited to documents of @FinancialYear. ISNULL turns an empty sum into 0. Example:
            // postings of debit 500, credit 200 and debit 100 give remain = 400.
            string _sqlCmd =
                @"SELECT accno.*,  snd.remain 
                                    FROM View_AccountNo accno outer apply 
                                    (Select isnull(Sum(Debit - Credit),0) as remain 
	                                    From tblSanad s inner Join 
	                                    tblSanadrad sr on s.GSanadID = sr.GSanadID 
	                                    Where sr.GAccID = accno.GBankID And sr.GSubDetailID = accno.GBankSubDetailID4 
		                                    And s.FinancialYear = @FinancialYear) snd  ";
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = _sqlCmd;
            // The year is compared as given. The default 0 only matches documents whose
            // FinancialYear is 0.
            cmd.Parameters.AddWithValue("@FinancialYear", yyear);
            IDataReader _idatareader = cmd.ExecuteReader();
            List<AccountNoModel> _ObjectsList = new List<AccountNoModel>();
            while (_idatareader.Read())
            {

                AccountNoModel objToAdd = ConvertDataRowToObject(_idatareader);
                // The computed remain overwrites the AccPrice that ConvertDataRowToObject just
                // read from the view. In this list, AccPrice is therefore the year's balance, not
                // the stored value. remain is never NULL, because of ISNULL in the query.
                objToAdd.AccPrice = decimal.Parse(_idatareader["remain"].ToString()); ;
                _ObjectsList.Add(objToAdd);
            }
            _idatareader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return _ObjectsList;
        }
        /// <summary>
        /// Returns the accounts whose GAccountId appears in SyncLastUpdate with a LastUpdatedDate
        /// at or after the given value. Because the filter uses IN, an account listed several times
        /// in SyncLastUpdate is still returned once.
        /// </summary>
        public static List<AccountNoModel> SelectAll(string LastUpdatedDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string _sqlCmd =
                @"SELECT * FROM View_AccountNo WHERE GAccountId IN (SELECT GOperId FROM SyncLastUpdate WHERE LastUpdatedDate >= @LastUpdatedDate)";
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = _sqlCmd;
            // The date is sent as text, and SQL Server converts it when comparing with
            // LastUpdatedDate. The string must therefore be in a format the server can convert, or
            // the query fails.
            cmd.Parameters.AddWithValue("@LastUpdatedDate", LastUpdatedDate);
            IDataReader _idatareader = cmd.ExecuteReader();
            List<AccountNoModel> _ObjectsList = new List<AccountNoModel>();
            while (_idatareader.Read())
            {
                _ObjectsList.Add(ConvertDataRowToObject(_idatareader));
            }
            _idatareader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return _ObjectsList;
        }
        /// <summary>
        /// Rewrites one account through usp_tblAccountNoUpdate, using GaccountId as the key. All
        /// other fields are sent as given, so the caller must supply every value, including
        /// unchanged ones. There is no company parameter, so the stored company is not touched.
        /// </summary>
        public static void Update(Guid GaccountId,string accountNo, string accountName, decimal accFirstPrice,
            decimal accPrice, string description, Guid GaccID, Guid GbankID, Guid GdarjID,
            Guid GaccSubDetailID4, Guid GaccSubDetailID5, Guid GaccSubDetailID6,
            Guid GbankSubDetailID4, Guid GbankSubDetailID5, Guid GbankSubDetailID6,
            Guid GdarjSubDetailID4, Guid GdarjSubDetailID5, Guid GdarjSubDetailID6,
            int bankTypeId, bool YearMonth, bool Ask56, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string _sqlCmd =
                @"usp_tblAccountNoUpdate";
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = _sqlCmd;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GAccountId", GaccountId);
            cmd.Parameters.AddWithValue("@AccountNo", accountNo);
            cmd.Parameters.AddWithValue("@AccountName", accountName);
            cmd.Parameters.AddWithValue("@AccFirstPrice", accFirstPrice);
            cmd.Parameters.AddWithValue("@AccPrice", accPrice);
            cmd.Parameters.AddWithValue("@Description", description);
            cmd.Parameters.AddWithValue("@GAccID", GaccID);
            cmd.Parameters.AddWithValue("@GBankID", GbankID);
            cmd.Parameters.AddWithValue("@GDarjID", GdarjID);
            cmd.Parameters.AddWithValue("@GAccSubDetailID4", GaccSubDetailID4);
            cmd.Parameters.AddWithValue("@GAccSubDetailID5", GaccSubDetailID5);
            cmd.Parameters.AddWithValue("@GAccSubDetailID6", GaccSubDetailID6);
            cmd.Parameters.AddWithValue("@GBankSubDetailID4", GbankSubDetailID4);
            cmd.Parameters.AddWithValue("@GBankSubDetailID5", GbankSubDetailID5);
            cmd.Parameters.AddWithValue("@GBankSubDetailID6", GbankSubDetailID6);
            cmd.Parameters.AddWithValue("@GDarjSubDetailID4", GdarjSubDetailID4);
            cmd.Parameters.AddWithValue("@GDarjSubDetailID5", GdarjSubDetailID5);
            cmd.Parameters.AddWithValue("@GDarjSubDetailID6", GdarjSubDetailID6);
            cmd.Parameters.AddWithValue("@BankTypeId", bankTypeId);
            cmd.Parameters.AddWithValue("@YearMonth", YearMonth);
            cmd.Parameters.AddWithValue("@Ask56", Ask56);
            
            // ExecuteNonQuery runs the procedure. Whatever rows it affects are not checked, so an
            // unknown key passes silently.
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        /// <summary>
        /// Removes one account row by GAccountId from tblAccountNo. No error is raised when no row
        /// matches.
        /// </summary>
        public static void Delete(Guid GaccountId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string _sqlCmd = @"Delete From tblAccountNo Where GAccountId = @GAccountId";
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = _sqlCmd;
            cmd.Parameters.AddWithValue("@GAccountId", GaccountId);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        /// <summary>
        /// Returns all active accounts for a selection list, preceded by a placeholder entry. The
        /// list is never empty: with three active accounts it holds four items, and index 0 is the
        /// placeholder.
        /// </summary>
        public static List<AccountNoModel> SelectAllForLookUp(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            
            string _sqlCmd =
                @"SELECT * FROM View_AccountNo WHERE IsActive = 1";
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = _sqlCmd;
            IDataReader _idatareader = cmd.ExecuteReader();
            List<AccountNoModel> _ObjectsList = new List<AccountNoModel>();
            // The placeholder has AccountId 0, an empty GAccountId and a fixed display name.
            // Consumers can recognise "nothing chosen" by GAccountId == Guid.Empty.
            AccountNoModel _objtoadd = new AccountNoModel();
            _objtoadd.AccountId = 0;
            // new Guid() is Guid.Empty, all zeros.
            _objtoadd.GAccountId = new Guid();
            _objtoadd.AccountName = "انتخاب نشده";
            _ObjectsList.Add(_objtoadd);
            while (_idatareader.Read())
            {
                _ObjectsList.Add(ConvertDataRowToObject(_idatareader));
            }
            _idatareader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return _ObjectsList;
        }
        /// <summary>
        /// Loads the first View_AccountNo row whose GAccountID column equals the given value,
        /// mapped with ConvertDataRowToObject. Returns null when nothing matches.
        /// </summary>
        public static AccountNoModel SelectByBankID(Guid GbankID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string _sqlCmd =
                @"SELECT * FROM View_AccountNo WHERE GAccountID=@GBankID";
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = _sqlCmd;
            cmd.Parameters.AddWithValue("@GBankID", GbankID);
            IDataReader _idatareader = cmd.ExecuteReader();
            AccountNoModel _objToReturn = null;
            if (_idatareader.Read())
                _objToReturn = ConvertDataRowToObject(_idatareader);
            _idatareader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return _objToReturn;
        }

        /// <summary>
        /// Same lookup as Select, but mapped with ConvertDataRowToObjectNew. That converter also
        /// fills the Acc/Darj codes and names and GCompanyID, while IsActive is left at its
        /// default.
        /// </summary>
        public static AccountNoModel SelectNew(Guid GaccountId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string _sqlCmd =
    @"Select * FROM View_AccountNo
                    WHERE     (GAccountId = @GAccountId)";
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = _sqlCmd;
            cmd.Parameters.AddWithValue("@GAccountId", GaccountId);
            IDataReader _idatareader = cmd.ExecuteReader();
            AccountNoModel _objToReturn = null;
            if (_idatareader.Read())
                _objToReturn = ConvertDataRowToObjectNew(_idatareader);
            _idatareader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return _objToReturn;
        }
        #region Privat Methods

        /// <summary>
        /// Maps a View_AccountNo row for SelectNew. It reads the same id, amount and flag columns
        /// as ConvertDataRowToObject, except IsActive. It also reads the code and name columns for
        /// all three accounts and GCompanyID. Every column named here must be present in the row,
        /// or the name indexer throws.
        /// </summary>
        private static AccountNoModel ConvertDataRowToObjectNew(IDataReader iDataReader)
        {
            AccountNoModel _objToReturn = new AccountNoModel();
            if (iDataReader["GAccID"] != DBNull.Value)
                _objToReturn.GAccID = new Guid(iDataReader["GAccID"].ToString());
          
            if (iDataReader["AccountId"] != DBNull.Value)
                _objToReturn.AccountId = int.Parse(iDataReader["AccountId"].ToString());
            if (iDataReader["GAccountId"] != DBNull.Value)
                _objToReturn.GAccountId = new Guid(iDataReader["GAccountId"].ToString());
            _objToReturn.AccountName = iDataReader["AccountName"].ToString(); ;
            _objToReturn.AccountNo = iDataReader["AccountNo"].ToString();
            if (iDataReader["AccPrice"] != DBNull.Value)
                _objToReturn.AccPrice = decimal.Parse(iDataReader["AccPrice"].ToString());
            if (iDataReader["GAccSubDetailID4"] != DBNull.Value)
                _objToReturn.GAccSubDetailID4 = new Guid(iDataReader["GAccSubDetailID4"].ToString());
            if (iDataReader["GAccSubDetailID5"] != DBNull.Value)
                _objToReturn.GAccSubDetailID5 = new Guid(iDataReader["GAccSubDetailID5"].ToString());
            if (iDataReader["GAccSubDetailID6"] != DBNull.Value)
                _objToReturn.GAccSubDetailID6 = new Guid(iDataReader["GAccSubDetailID6"].ToString());
            if (iDataReader["GBankID"] != DBNull.Value)
                _objToReturn.GBankID = new Guid(iDataReader["GBankID"].ToString());
            if (iDataReader["GBankSubDetailID4"] != DBNull.Value)
                _objToReturn.GBankSubDetailID4 = new Guid(iDataReader["GBankSubDetailID4"].ToString());
            if (iDataReader["GBankSubDetailID5"] != DBNull.Value)
                _objToReturn.GBankSubDetailID5 = new Guid(iDataReader["GBankSubDetailID5"].ToString());
            if (iDataReader["GBankSubDetailID6"] != DBNull.Value)
                _objToReturn.GBankSubDetailID6 = new Guid(iDataReader["GBankSubDetailID6"].ToString());
            if (iDataReader["BankTypeId"] != DBNull.Value)
                _objToReturn.BankTypeId = int.Parse(iDataReader["BankTypeId"].ToString());
            if (iDataReader["GDarjID"] != DBNull.Value)
                _objToReturn.GDarjID = new Guid(iDataReader["GDarjID"].ToString());
            if (iDataReader["GDarjSubDetailID4"] != DBNull.Value)
                _objToReturn.GDarjSubDetailID4 = new Guid(iDataReader["GDarjSubDetailID4"].ToString());
            if (iDataReader["GDarjSubDetailID5"] != DBNull.Value)
                _objToReturn.GDarjSubDetailID5 = new Guid(iDataReader["GDarjSubDetailID5"].ToString());
            if (iDataReader["GDarjSubDetailID6"] != DBNull.Value)
                _objToReturn.GDarjSubDetailID6 = new Guid(iDataReader["GDarjSubDetailID6"].ToString());
            _objToReturn.Description = iDataReader["Description"].ToString();
            // These text columns use ToString without a DBNull check, so a missing code or name
            // from the view becomes "".
            _objToReturn.AccCode = iDataReader["AccCode"].ToString();
            _objToReturn.AccName = iDataReader["AccName"].ToString();
            _objToReturn.BankName = iDataReader["BankName"].ToString();
            _objToReturn.BankSubDetailCode4 = iDataReader["BankSubDetailCode4"].ToString();
            _objToReturn.BankSubDetailCode5 = iDataReader["BankSubDetailCode5"].ToString();
            _objToReturn.BankSubDetailCode6 = iDataReader["BankSubDetailCode6"].ToString();

            _objToReturn.AccSubDetailCode4 = iDataReader["AccSubDetailCode4"].ToString();
            _objToReturn.AccSubDetailCode5 = iDataReader["AccSubDetailCode5"].ToString();
            _objToReturn.AccSubDetailCode6 = iDataReader["AccSubDetailCode6"].ToString();

            _objToReturn.DarjSubDetailCode4 = iDataReader["DarjSubDetailCode4"].ToString();
            _objToReturn.DarjSubDetailCode5 = iDataReader["DarjSubDetailCode5"].ToString();
            _objToReturn.DarjSubDetailCode6 = iDataReader["DarjSubDetailCode6"].ToString();

            _objToReturn.DarjCode = iDataReader["DarjCode"].ToString();
            _objToReturn.DarjName = iDataReader["DarjName"].ToString();
            _objToReturn.BankCode = iDataReader["BankCode"].ToString();
            if (iDataReader["YearMonth"] != DBNull.Value)
                _objToReturn.YearMonth = bool.Parse(iDataReader["YearMonth"].ToString());
            if (iDataReader["Ask56"] != DBNull.Value)
                _objToReturn.Ask56 = bool.Parse(iDataReader["Ask56"].ToString());
            if (iDataReader["AccFirstPrice"] != DBNull.Value)
                _objToReturn.AccFirstPrice = decimal.Parse(iDataReader["AccFirstPrice"].ToString());
            // Only this converter fills GCompanyID. A model loaded by SelectNew therefore carries
            // the company, and passing it on to InsertUpdate or the copy methods keeps it.
            if (iDataReader["GCompanyID"] != DBNull.Value)
                _objToReturn.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());

            return _objToReturn;
        }

        #endregion

        public static bool DuplicPardakhtani(Guid GAccID,Guid GAccSubDetailID4,Guid GAccSubDetailID5,Guid GAccSubDetailID6, Guid GAccountID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Each column is compared with =, and a stored NULL never equals anything. A row whose
            // sub-detail column is NULL is therefore never reported as a duplicate, even when
            // Guid.Empty is passed.
            string _sqlCmd =
                @"SELECT TOP 1 1 FROM tblAccountNo WHERE GAccID = @GAccID AND GAccSubDetailID4 = @GAccSubDetailID4 AND GAccSubDetailID5 = @GAccSubDetailID5 AND GAccSubDetailID6 = @GAccSubDetailID6 AND GAccountID <> @GAccountID ";
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = _sqlCmd;
            cmd.Parameters.AddWithValue("@GAccID", GAccID);
            cmd.Parameters.AddWithValue("@GAccSubDetailID4", GAccSubDetailID4);
            cmd.Parameters.AddWithValue("@GAccSubDetailID5", GAccSubDetailID5);
            cmd.Parameters.AddWithValue("@GAccSubDetailID6", GAccSubDetailID6);
            cmd.Parameters.AddWithValue("@GAccountID", GAccountID);

            IDataReader _idatareader = cmd.ExecuteReader();
            // TOP 1 1 returns at most one row holding the constant 1. Whether Read finds a row is
            // the whole answer: true means a duplicate exists.
            bool returnValue = _idatareader.Read();
            _idatareader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return returnValue;
        }

        /// <summary>
        /// Same duplicate test as DuplicPardakhtani, applied to the bank id and the three bank
        /// sub-detail ids. It returns true when another GAccountID holds the same combination.
        /// </summary>
        public static bool DuplicBank(Guid GBankID, Guid GBankSubDetailID4, Guid GBankSubDetailID5, Guid GBankSubDetailID6, Guid GAccountID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string _sqlCmd =
                @"SELECT TOP 1 1 FROM tblAccountNo WHERE GBankID = @GBankID and GBankSubDetailID4 = @GBankSubDetailID4 and GBankSubDetailID5 = @GBankSubDetailID5 and GBankSubDetailID6 = @GBankSubDetailID6 and GAccountID != @GAccountID ";
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = _sqlCmd;
            cmd.Parameters.AddWithValue("@GBankID", GBankID);
            cmd.Parameters.AddWithValue("@GBankSubDetailID4", GBankSubDetailID4);
            cmd.Parameters.AddWithValue("@GBankSubDetailID5", GBankSubDetailID5);
            cmd.Parameters.AddWithValue("@GBankSubDetailID6", GBankSubDetailID6);
            cmd.Parameters.AddWithValue("@GAccountID", GAccountID);

            IDataReader _idatareader = cmd.ExecuteReader();
            bool returnValue = _idatareader.Read();
            _idatareader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return returnValue;
        }

        /// <summary>
        /// Same duplicate test, applied to the Darj id and its three sub-detail ids. NULL columns
        /// never match, and the account with the given GAccountID is excluded.
        /// </summary>
        public static bool DuplicVusul(Guid GDarjID, Guid GDarjSubDetailID4, Guid GDarjSubDetailID5, Guid GDarjSubDetailID6, Guid GAccountID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string _sqlCmd =
                @"SELECT TOP 1 1 FROM tblAccountNo WHERE GDarjID = @GDarjID and GDarjSubDetailID4 = @GDarjSubDetailID4 and GDarjSubDetailID5 = @GDarjSubDetailID5 and GDarjSubDetailID6 = @GDarjSubDetailID6 and GAccountID != @GAccountID ";
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = _sqlCmd;
            cmd.Parameters.AddWithValue("@GDarjID", GDarjID);
            cmd.Parameters.AddWithValue("@GDarjSubDetailID4", GDarjSubDetailID4);
            cmd.Parameters.AddWithValue("@GDarjSubDetailID5", GDarjSubDetailID5);
            cmd.Parameters.AddWithValue("@GDarjSubDetailID6", GDarjSubDetailID6);
            cmd.Parameters.AddWithValue("@GAccountID", GAccountID);

            IDataReader _idatareader = cmd.ExecuteReader();
            bool returnValue = _idatareader.Read();
            _idatareader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return returnValue;
        }
        /// <summary>
        /// Finds the accounting target for a check detail identified by GSerialId and returns a
        /// partly filled model. It holds GAccID, the three Acc sub-detail ids with their codes and
        /// names, YearMonth, Ask56, and GOperID stored in GBankID. Returns null when nothing is
        /// found or when the first row's GAccID is NULL.
        /// </summary>
        public static AccountNoModel SelectForEbtalChkp(Guid GserialId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The first branch handles check rows whose PardakhtTypeCode is not 3: it joins the
            // check to its account and looks up sub-detail codes and names with LEFT JOINs. The
            // second branch handles code 3: it takes GEntezamAccID from tblOrganDesc (comma join,
            // so every tblOrganDesc row pairs with the check) and the sub-details from the check
            // row itself, with both flags false and empty codes. A NULL PardakhtTypeCode passes
            // neither branch. Each branch keeps only one row.
            string _sqlCmd =
                @"SELECT TOP 1 Acn.GAccID, Acn.GAccSubDetailID4, Acn.GAccSubDetailID5, Acn.GAccSubDetailID6, Ckp.GSerialId, Ckp.GOperID, YearMonth, Ask56,
	Sdtl4.SubDetailCode AS SubDetailCode4, Sdtl4.SubDetailName AS SubDetailName4, Sdtl5.SubDetailCode AS SubDetailCode5, 
	Sdtl5.SubDetailName AS SubDetailName5, Sdtl6.SubDetailCode AS SubDetailCode6, Sdtl6.SubDetailName AS SubDetailName6
FROM  dbo.tblAccountNo AS Acn INNER JOIN dbo.tblCheckDetail AS Ckp ON Acn.GAccountId = Ckp.GAccountId LEFT OUTER JOIN 
    dbo.tblSubDetailGroup AS Sdtl4 ON Acn.GAccSubDetailID4 = Sdtl4.GSubDetailID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS Sdtl5 ON Sdtl5.GSubDetailID = Acn.GAccSubDetailID5 LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS Sdtl6 ON Sdtl6.GSubDetailID = Acn.GAccSubDetailID6 
WHERE Ckp.GSerialId = @GSerialId AND Ckp.PardakhtTypeCode <> 3
UNION ALL
SELECT TOP 1 GEntezamAccID AS GAccID, tblCheckDetail.GSubDetailID AS GAccSubDetailID4, tblCheckDetail.GSubDetailID5 AS GAccSubDetailID5, 
	tblCheckDetail.GSubDetailID6 AS GAccSubDetailID6, dbo.tblCheckDetail.GSerialId, dbo.tblCheckDetail.GOperID, CAST(0 AS BIT) AS YearMonth, 
	CAST(0 AS BIT) AS Ask56, '' AS SubDetailCode4, '' AS SubDetailName4, '' AS SubDetailCode5, '' AS SubDetailName5, '' AS SubDetailCode6, '' SubDetailName6
FROM  dbo.tblCheckDetail , tblOrganDesc 
WHERE tblCheckDetail.GSerialId = @GSerialId AND tblCheckDetail.PardakhtTypeCode = 3";

            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = _sqlCmd;
            cmd.Parameters.AddWithValue("@GSerialId", GserialId);
            IDataReader _idatareader = cmd.ExecuteReader();
            AccountNoModel _objToReturn = null;
            // Only the first row of the UNION is read. Its GAccID must be non-NULL for any model
            // to be built. Because of the LEFT JOINs, a sub-detail id can still be NULL, and its
            // code and name then become "".
            if (_idatareader.Read() && _idatareader["GAccID"] != DBNull.Value)
            {
                _objToReturn = new AccountNoModel();
                if (_idatareader["GAccID"] != DBNull.Value)
                    _objToReturn.GAccID = new Guid(_idatareader["GAccID"].ToString());
              
                if (_idatareader["GAccSubDetailID4"] != DBNull.Value)
                    _objToReturn.GAccSubDetailID4 = new Guid(_idatareader["GAccSubDetailID4"].ToString());
                _objToReturn.AccSubDetailCode4 = _idatareader["SubDetailCode4"].ToString();
                _objToReturn.AccSubDetailName4 = _idatareader["SubDetailName4"].ToString();

                if (_idatareader["GAccSubDetailID5"] != DBNull.Value)
                    _objToReturn.GAccSubDetailID5 = new Guid(_idatareader["GAccSubDetailID5"].ToString());
                _objToReturn.AccSubDetailCode5 = _idatareader["SubDetailCode5"].ToString();
                _objToReturn.AccSubDetailName5 = _idatareader["SubDetailName5"].ToString();

                if (_idatareader["GAccSubDetailID6"] != DBNull.Value)
                    _objToReturn.GAccSubDetailID6 = new Guid(_idatareader["GAccSubDetailID6"].ToString());
                _objToReturn.AccSubDetailCode6 = _idatareader["SubDetailCode6"].ToString();
                _objToReturn.AccSubDetailName6 = _idatareader["SubDetailName6"].ToString();

                if (_idatareader["YearMonth"] != DBNull.Value)
                    _objToReturn.YearMonth = bool.Parse(_idatareader["YearMonth"].ToString());
                if (_idatareader["Ask56"] != DBNull.Value)
                    _objToReturn.Ask56 = bool.Parse(_idatareader["Ask56"].ToString());
                // GOperID from the check row is returned in the GBankID property, not a bank id
                // from tblAccountNo. Callers of this method read it from there.
                if (_idatareader["GOperID"] != DBNull.Value)
                    _objToReturn.GBankID = new Guid(_idatareader["GOperID"].ToString());
            }
            _idatareader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return _objToReturn;

        }
        /// <summary>
        /// Returns the account attached to the check detail with the given GSerialId, as a full
        /// ConvertDataRowToObject model, or null when no check detail matches.
        /// </summary>
        public static AccountNoModel SelectForVosulChkp(Guid GserialId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The command is configured before the SQL text is set. Only CommandText and the
            // parameter are needed before execution, so the order of these steps does not matter.
            AccountNoModel _objToReturn = null; var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            string _sqlCmd =
                @"SELECT TOP 1 dbo.View_AccountNo.*, dbo.tblCheckDetail.GSerialId
                    FROM   dbo.View_AccountNo INNER JOIN dbo.tblCheckDetail ON dbo.View_AccountNo.GAccountId = dbo.tblCheckDetail.GAccountId
                    WHERE     (dbo.tblCheckDetail.GSerialId = @GSerialId)";

            cmd.CommandText = _sqlCmd;
            cmd.Parameters.AddWithValue("@GSerialId", GserialId);
            IDataReader _idatareader = cmd.ExecuteReader();

            if (_idatareader.Read())
                _objToReturn = ConvertDataRowToObject(_idatareader);
            _idatareader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return _objToReturn;

        }
        /// <summary>
        /// Runs the same join as SelectForVosulChkp: View_AccountNo joined to tblCheckDetail on
        /// GAccountId and filtered by GSerialId. The extra GSerialId column is ignored by the
        /// converter. Returns null when the serial is unknown.
        /// </summary>
        public static AccountNoModel SelectByChkp(Guid GSerialId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string _sqlCmd =
                @"SELECT TOP 1 dbo.View_AccountNo.*, dbo.tblCheckDetail.GSerialId
FROM   dbo.View_AccountNo INNER JOIN dbo.tblCheckDetail ON dbo.View_AccountNo.GAccountId = dbo.tblCheckDetail.GAccountId
WHERE  dbo.tblCheckDetail.GSerialId = @GSerialId";
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = _sqlCmd;
            cmd.Parameters.AddWithValue("@GSerialId", GSerialId);
            IDataReader _idatareader = cmd.ExecuteReader();
            AccountNoModel _objToReturn = null;
            if (_idatareader.Read())
                _objToReturn = ConvertDataRowToObject(_idatareader);
            _idatareader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return _objToReturn;
        }

        /// <summary>
        /// Returns the first account whose level-4 Acc sub-detail equals the given id, or null.
        /// There is no ORDER BY, so when several accounts share that sub-detail, which one comes
        /// back is not defined.
        /// </summary>
        public static AccountNoModel SelectByGSubDetailID(Guid GSubDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string _sqlCmd = "SELECT * FROM View_AccountNo WHERE GAccSubDetailID4 = @GSubDetailID";

            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = _sqlCmd;
            cmd.Parameters.AddWithValue("@GSubDetailID", GSubDetailID);
            IDataReader _idatareader = cmd.ExecuteReader();
            AccountNoModel _objToReturn = null;
            if (_idatareader.Read())
                _objToReturn = ConvertDataRowToObject(_idatareader);
            _idatareader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return _objToReturn;
        }

        /// <summary>
        /// Copies accounts into another database given by a connection string, inserting only those
        /// whose GAccountId is not already there. Existing rows in the destination are left
        /// unchanged. It uses its own connection, not ConfigureCommand, so it never joins a
        /// caller's transaction.
        /// </summary>
        public static void InsertToOtherDB(List<AccountNoModel> AccountNo, string DestinationSqlConnectionString)
        {

            #region SQl ScriptComment
            string _sqlCmd =
                @"IF NOT EXISTS (SELECT TOP 1 1 FROM [tblAccountNo] WHERE [GAccountId] = @GAccountId ) 
BEGIN 
	INSERT INTO [tblAccountNo] ([GAccountId],[AccountNo],[AccountName],[AccFirstPrice],[AccPrice],[Description],[GAccID],[GBankID],
                [GDarjID],[GAccSubDetailID4],[GAccSubDetailID5],[GAccSubDetailID6],[GBankSubDetailID4],[GBankSubDetailID5],[GBankSubDetailID6],
                [GDarjSubDetailID4],[GDarjSubDetailID5],[GDarjSubDetailID6],[BankTypeId],[YearMonth],[Ask56],[GCompanyID]) VALUES (
                @GAccountId,@AccountNo,@AccountName,@AccFirstPrice,@AccPrice,@Description,@GAccID,@GBankID,@GDarjID,@GAccSubDetailID4,
                @GAccSubDetailID5,@GAccSubDetailID6,@GBankSubDetailID4,@GBankSubDetailID5,@GBankSubDetailID6,@GDarjSubDetailID4,
                @GDarjSubDetailID5,@GDarjSubDetailID6,@BankTypeId,@YearMonth,@Ask56,@GCompanyID)
END";
            #endregion
            // One connection and one command serve the whole list, and the connection is opened
            // once before the loop. Each item is a separate statement, so items already inserted
            // stay when a later item fails.
            SqlConnection _SqlConnection = new SqlConnection(DestinationSqlConnectionString);
            SqlCommand cmd = _SqlConnection.CreateCommand();
            cmd.CommandText = _sqlCmd;
            _SqlConnection.Open();
            foreach (AccountNoModel _obj in AccountNo)
            {
                // Clearing is required because the same command is reused. Adding @GAccountId
                // again without clearing would leave two parameters of that name on the command.
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@GAccountId", _obj.GAccountId);
                cmd.Parameters.AddWithValue("@AccountNo", _obj.AccountNo);
                cmd.Parameters.AddWithValue("@AccountName", _obj.AccountName);
                cmd.Parameters.AddWithValue("@AccFirstPrice", _obj.AccFirstPrice);
                cmd.Parameters.AddWithValue("@AccPrice", _obj.AccPrice);
                cmd.Parameters.AddWithValue("@Description", _obj.Description);
                cmd.Parameters.AddWithValue("@GAccID", _obj.GAccID);
                cmd.Parameters.AddWithValue("@GBankID", _obj.GBankID);
                cmd.Parameters.AddWithValue("@GDarjID", _obj.GDarjID);
                cmd.Parameters.AddWithValue("@GAccSubDetailID4", _obj.GAccSubDetailID4);
                cmd.Parameters.AddWithValue("@GAccSubDetailID5", _obj.GAccSubDetailID5);
                cmd.Parameters.AddWithValue("@GAccSubDetailID6", _obj.GAccSubDetailID6);
                cmd.Parameters.AddWithValue("@GBankSubDetailID4", _obj.GBankSubDetailID4);
                cmd.Parameters.AddWithValue("@GBankSubDetailID5", _obj.GBankSubDetailID5);
                cmd.Parameters.AddWithValue("@GBankSubDetailID6", _obj.GBankSubDetailID6);
                cmd.Parameters.AddWithValue("@GDarjSubDetailID4", _obj.GDarjSubDetailID4);
                cmd.Parameters.AddWithValue("@GDarjSubDetailID5", _obj.GDarjSubDetailID5);
                cmd.Parameters.AddWithValue("@GDarjSubDetailID6", _obj.GDarjSubDetailID6);
                cmd.Parameters.AddWithValue("@BankTypeId", _obj.BankTypeId);
                cmd.Parameters.AddWithValue("@YearMonth", _obj.YearMonth);
                cmd.Parameters.AddWithValue("@Ask56", _obj.Ask56);
                cmd.Parameters.AddWithValue("@GCompanyID", _obj.GCompanyID);
                // IF NOT EXISTS and INSERT run in one batch per item. A GAccountId that appears
                // twice in the list is inserted only the first time.
                cmd.ExecuteNonQuery();
            }
            _SqlConnection.Close();
        }

        /// <summary>
        /// Upserts each account into tblAccountNo on the caller's connection and transaction: it
        /// inserts when GAccountId is new, otherwise updates it. Items are sent one statement at a
        /// time. When one fails, the earlier ones are already applied unless the caller rolls back
        /// its transaction.
        /// </summary>
        public static void InsertUpdate(List<AccountNoModel> AccountNo, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            #region SQLScriptComments
            // The UPDATE branch sets every column except GAccountId, which is the key, and
            // GCompanyID. An existing row therefore keeps its company while every other field
            // takes the model's value.
            string _sqlCmd =
                @"IF NOT EXISTS (SELECT TOP 1 1 FROM [tblAccountNo] WHERE [GAccountId] = @GAccountId ) 
BEGIN 
	INSERT INTO [tblAccountNo] ([GAccountId],[AccountNo],[AccountName],[AccFirstPrice],[AccPrice],[Description],[GAccID],[GBankID],
                [GDarjID],[GAccSubDetailID4],[GAccSubDetailID5],[GAccSubDetailID6],[GBankSubDetailID4],[GBankSubDetailID5],[GBankSubDetailID6],
                [GDarjSubDetailID4],[GDarjSubDetailID5],[GDarjSubDetailID6],[BankTypeId],[YearMonth],[Ask56],[GCompanyID]) VALUES (
                @GAccountId,@AccountNo,@AccountName,@AccFirstPrice,@AccPrice,@Description,@GAccID,@GBankID,@GDarjID,@GAccSubDetailID4,
                @GAccSubDetailID5,@GAccSubDetailID6,@GBankSubDetailID4,@GBankSubDetailID5,@GBankSubDetailID6,@GDarjSubDetailID4,
                @GDarjSubDetailID5,@GDarjSubDetailID6,@BankTypeId,@YearMonth,@Ask56,@GCompanyID)
END
ELSE
BEGIn
    UPDATE [tblAccountNo] SET 
	    [AccountNo] = @AccountNo,
	    [AccountName] = @AccountName,
	    [AccFirstPrice] = @AccFirstPrice,
	    [AccPrice] = @AccPrice,
	    [Description] = @Description,
	    [GAccID] = @GAccID,
	    [GBankID] = @GBankID,
	    [GDarjID] = @GDarjID,
	    [GAccSubDetailID4] = @GAccSubDetailID4,
	    [GAccSubDetailID5] = @GAccSubDetailID5,
	    [GAccSubDetailID6] = @GAccSubDetailID6,
	    [GBankSubDetailID4] = @GBankSubDetailID4,
	    [GBankSubDetailID5] = @GBankSubDetailID5,
	    [GBankSubDetailID6] = @GBankSubDetailID6,
	    [GDarjSubDetailID4] = @GDarjSubDetailID4,
	    [GDarjSubDetailID5] = @GDarjSubDetailID5,
	    [GDarjSubDetailID6] = @GDarjSubDetailID6,
	    [BankTypeId] = @BankTypeId,
        [YearMonth] = @YearMonth,
        [Ask56] = @Ask56
    WHERE [GAccountId] = @GAccountId
END";
            #endregion
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = _sqlCmd;
            foreach (AccountNoModel _obj in AccountNo)
            {
                // The parameter collection is cleared on every pass so the reused command always
                // carries exactly one value per name for the current item.
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@GAccountId", _obj.GAccountId);
                cmd.Parameters.AddWithValue("@AccountNo", _obj.AccountNo);
                cmd.Parameters.AddWithValue("@AccountName", _obj.AccountName);
                cmd.Parameters.AddWithValue("@AccFirstPrice", _obj.AccFirstPrice);
                cmd.Parameters.AddWithValue("@AccPrice", _obj.AccPrice);
                cmd.Parameters.AddWithValue("@Description", _obj.Description);
                cmd.Parameters.AddWithValue("@GAccID", _obj.GAccID);
                cmd.Parameters.AddWithValue("@GBankID", _obj.GBankID);
                cmd.Parameters.AddWithValue("@GDarjID", _obj.GDarjID);
                cmd.Parameters.AddWithValue("@GAccSubDetailID4", _obj.GAccSubDetailID4);
                cmd.Parameters.AddWithValue("@GAccSubDetailID5", _obj.GAccSubDetailID5);
                cmd.Parameters.AddWithValue("@GAccSubDetailID6", _obj.GAccSubDetailID6);
                cmd.Parameters.AddWithValue("@GBankSubDetailID4", _obj.GBankSubDetailID4);
                cmd.Parameters.AddWithValue("@GBankSubDetailID5", _obj.GBankSubDetailID5);
                cmd.Parameters.AddWithValue("@GBankSubDetailID6", _obj.GBankSubDetailID6);
                cmd.Parameters.AddWithValue("@GDarjSubDetailID4", _obj.GDarjSubDetailID4);
                cmd.Parameters.AddWithValue("@GDarjSubDetailID5", _obj.GDarjSubDetailID5);
                cmd.Parameters.AddWithValue("@GDarjSubDetailID6", _obj.GDarjSubDetailID6);
                cmd.Parameters.AddWithValue("@BankTypeId", _obj.BankTypeId);
                cmd.Parameters.AddWithValue("@YearMonth", _obj.YearMonth);
                cmd.Parameters.AddWithValue("@Ask56", _obj.Ask56);
                cmd.Parameters.AddWithValue("@GCompanyID", _obj.GCompanyID);
                cmd.ExecuteNonQuery();
            }
            // CloseConnection runs once after the whole list. An empty list sends no statement and
            // only passes the connection on.
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        /// <summary>
        /// Returns the active accounts linked to one configuration through ConfigBank, after the
        /// same placeholder entry that SelectAllForLookUp uses. Each real entry also carries
        /// ConfigBank's IsDefualt flag.
        /// </summary>
        public static List<AccountNoModel> SelectAllByConfig(Guid GConfigID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string _sqlCmd =
                @"SELECT * FROM View_AccountNo INNER JOIN ConfigBank ON View_AccountNo.GAccountId = ConfigBank.GAccountNoID WHERE GConfigID = @GConfigID AND IsActive = 1";
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = _sqlCmd;
            cmd.Parameters.AddWithValue("@GConfigID", GConfigID);
            IDataReader _idatareader = cmd.ExecuteReader();
            List<AccountNoModel> _ObjectsList = new List<AccountNoModel>();
            // The placeholder is index 0 with an empty GAccountId and IsDefualt false, so the list
            // has one more item than matching rows.
            AccountNoModel _objtoadd = new AccountNoModel();
            _objtoadd.AccountId = 0;
            _objtoadd.GAccountId = new Guid();
            _objtoadd.AccountName = "انتخاب نشده";
            _objtoadd.IsDefualt = false;
            _ObjectsList.Add(_objtoadd);
            while (_idatareader.Read())
            {
                // The variable that held the placeholder is reused for each row. The placeholder
                // already sits in the list, so reassigning it does not change that entry.
                _objtoadd = ConvertDataRowToObject(_idatareader);
                // IsDefualt comes from the joined ConfigBank columns. When it is NULL, the model
                // keeps its default value.
                if (_idatareader["IsDefualt"] != DBNull.Value)
                    _objtoadd.IsDefualt = bool.Parse(_idatareader["IsDefualt"].ToString());
                _ObjectsList.Add(_objtoadd);
            }
            _idatareader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return _ObjectsList;
        }

        /// <summary>
        /// Takes a comma-separated list of check serial ids and returns the accounts used by any of
        /// those check details. Each id is bound as its own parameter, so the text of the ids never
        /// becomes part of the SQL. An account used by several of the checks is returned once,
        /// because the filter is an IN subquery.
        /// </summary>
        public static List<AccountNoModel> SelectAllByChkps(string GChkpIDs, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Null becomes "", and empty pieces are dropped after trimming. Example: "'a', 'b',"
            // splits into "'a'" and "'b'", and the trailing empty piece is removed.
            string[] _ids = (GChkpIDs ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            List<string> _paramNames = new List<string>();
            for (int i = 0; i < _ids.Length; i++)
            {
                string _paramName = "@GChkpID" + i;
                _paramNames.Add(_paramName);
                // Each piece has its single quotes stripped and is trimmed again, so "' a '"
                // becomes "a". The value is sent as text, and SQL Server converts it when
                // comparing with GSerialId. The parameters are named @GChkpID0, @GChkpID1 and so
                // on, in input order.
                cmd.Parameters.AddWithValue(_paramName, _ids[i].Trim().Trim('\'').Trim());
            }
            // With no ids, the list becomes IN (NULL). Nothing equals NULL, so the query returns
            // no rows and the method returns an empty list instead of producing invalid SQL. With
            // two ids, the clause reads IN (@GChkpID0,@GChkpID1).
            string _inList = _paramNames.Count > 0 ? string.Join(",", _paramNames) : "NULL";
            string _sqlCmd =
                @"SELECT * FROM View_AccountNo WHERE GAccountId IN (SELECT GAccountId FROM tblCheckDetail WHERE GSerialId IN (" + _inList + "))";
            cmd.CommandText = _sqlCmd;
            IDataReader _idatareader = cmd.ExecuteReader();
            List<AccountNoModel> _ObjectsList = new List<AccountNoModel>();
            
            while (_idatareader.Read())
            {
                AccountNoModel _objtoadd = ConvertDataRowToObject(_idatareader);
                _ObjectsList.Add(_objtoadd);
            }
            _idatareader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return _ObjectsList;
        }
        /// <summary>
        /// Copies accounts into another database given by a connection string, inserting only
        /// GAccountIds the destination lacks, on a connection it opens itself. The ELSE branch of
        /// the batch is commented out with --, so existing destination rows are never updated.
        /// </summary>
        public static void InsertInOtherDB(List<AccountNoModel> LstAccountNo, string DestinationSqlConnectionString)
        {
            #region
            string _sqlCmd =
                @"IF NOT EXISTS (SELECT TOP 1 1 FROM [tblAccountNo] WHERE [GAccountId] = @GAccountId) 
BEGIN
    INSERT INTO [dbo].[tblAccountNo]
	    ([AccountNo],[AccountName],[AccFirstPrice],[AccPrice],[Description],[BankTypeId],[YearMonth],[GAccountId],
	    [GCompanyID],[GAccID],[GBankID],[GDarjID],[GAccSubDetailID4],[GAccSubDetailID5],[GAccSubDetailID6],[GBankSubDetailID4],
	    [GBankSubDetailID5],[GBankSubDetailID6],[GDarjSubDetailID4],[GDarjSubDetailID5],[GDarjSubDetailID6],[Ask56]) VALUES 
	    (@AccountNo, @AccountName, @AccFirstPrice, @AccPrice, @Description, @BankTypeId, @YearMonth, @GAccountId,
	    @GCompanyID, @GAccID, @GBankID, @GDarjID, @GAccSubDetailID4, @GAccSubDetailID5, @GAccSubDetailID6, @GBankSubDetailID4,
	    @GBankSubDetailID5, @GBankSubDetailID6, @GDarjSubDetailID4, @GDarjSubDetailID5, @GDarjSubDetailID6, @Ask56)
END
--ELSE
--BEGIN
--	UPDATE [dbo].[tblAccountNo] SET
--		[AccountNo] = @AccountNo, [AccountName] = @AccountName, [AccFirstPrice] = @AccFirstPrice, [AccPrice] = @AccPrice, [Description] = @Description, 
--        [BankTypeId] = @BankTypeId, [YearMonth] = @YearMonth, [GCompanyID] = @GCompanyID, [GAccID] = @GAccID, [GBankID] = @GBankID, [GDarjID] = @GDarjID, 
--        [GAccSubDetailID4] = @GAccSubDetailID4, [GAccSubDetailID5] = @GAccSubDetailID5, [GAccSubDetailID6] = @GAccSubDetailID6, [GBankSubDetailID4] = @GBankSubDetailID4, 
--		[GBankSubDetailID5] = @GBankSubDetailID5, [GBankSubDetailID6] = @GBankSubDetailID6, [GDarjSubDetailID4] = @GDarjSubDetailID4, 
--        [GDarjSubDetailID5] = @GDarjSubDetailID5, [GDarjSubDetailID6] = @GDarjSubDetailID6, [Ask56] = @Ask56
--	WHERE [GAccountId] = @GAccountId
--END";
            #endregion
            SqlConnection _SqlConnection = new SqlConnection(DestinationSqlConnectionString);
            SqlCommand cmd = _SqlConnection.CreateCommand();
            cmd.CommandText = _sqlCmd;
            _SqlConnection.Open();
            foreach (AccountNoModel _obj in LstAccountNo)
            {
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@GAccountId", _obj.GAccountId);
                // A parameter whose value is a C# null is not sent by SqlClient at all, and the
                // batch would then fail for a missing parameter. Null AccountNo, AccountName and
                // Description are therefore sent as empty text instead.
                if (_obj.AccountNo == null)
                    cmd.Parameters.AddWithValue("@AccountNo", "");
                else
                    cmd.Parameters.AddWithValue("@AccountNo", _obj.AccountNo);
                if (_obj.AccountName == null)
                    cmd.Parameters.AddWithValue("@AccountName", "");
                else
                    cmd.Parameters.AddWithValue("@AccountName", _obj.AccountName);
                if (_obj.Description == null)
                    cmd.Parameters.AddWithValue("@Description", "");
                else
                    cmd.Parameters.AddWithValue("@Description", _obj.Description);
                cmd.Parameters.AddWithValue("@AccFirstPrice", _obj.AccFirstPrice);
                cmd.Parameters.AddWithValue("@AccPrice", _obj.AccPrice);
                cmd.Parameters.AddWithValue("@GAccID", _obj.GAccID);
                cmd.Parameters.AddWithValue("@GBankID", _obj.GBankID);
                cmd.Parameters.AddWithValue("@GDarjID", _obj.GDarjID);
                cmd.Parameters.AddWithValue("@GAccSubDetailID4", _obj.GAccSubDetailID4);
                cmd.Parameters.AddWithValue("@GAccSubDetailID5", _obj.GAccSubDetailID5);
                cmd.Parameters.AddWithValue("@GAccSubDetailID6", _obj.GAccSubDetailID6);
                cmd.Parameters.AddWithValue("@GBankSubDetailID4", _obj.GBankSubDetailID4);
                cmd.Parameters.AddWithValue("@GBankSubDetailID5", _obj.GBankSubDetailID5);
                cmd.Parameters.AddWithValue("@GBankSubDetailID6", _obj.GBankSubDetailID6);
                cmd.Parameters.AddWithValue("@GDarjSubDetailID4", _obj.GDarjSubDetailID4);
                cmd.Parameters.AddWithValue("@GDarjSubDetailID5", _obj.GDarjSubDetailID5);
                cmd.Parameters.AddWithValue("@GDarjSubDetailID6", _obj.GDarjSubDetailID6);
                cmd.Parameters.AddWithValue("@BankTypeId", _obj.BankTypeId);
                cmd.Parameters.AddWithValue("@YearMonth", _obj.YearMonth);
                cmd.Parameters.AddWithValue("@Ask56", _obj.Ask56);
                cmd.Parameters.AddWithValue("@GCompanyID", _obj.GCompanyID);
                // Each item runs as its own statement on the one open connection. A failure stops
                // the loop, and items already inserted remain in the destination.
                cmd.ExecuteNonQuery();
            }
            _SqlConnection.Close();
        }
        #region Privat Methods

        /// <summary>
        /// Maps the reduced column set that SelectByGuCodeForLookUpChkP projects. It reads only
        /// those columns, because ConvertDataRowToObject would throw on columns the query leaves
        /// out, such as BankName or YearMonth. Any column read added here must also be added to
        /// that SELECT.
        /// </summary>
        private static AccountNoModel ConvertDataRowToObjectForLookUpChkP(IDataReader iDataReader)
        {
            AccountNoModel _objToReturn = new AccountNoModel();
            if (iDataReader["GAccID"] != DBNull.Value)
                _objToReturn.GAccID = new Guid(iDataReader["GAccID"].ToString());
            if (iDataReader["GAccountId"] != DBNull.Value)
                _objToReturn.GAccountId = new Guid(iDataReader["GAccountId"].ToString());
            if (iDataReader["AccountId"] != DBNull.Value)
                _objToReturn.AccountId = int.Parse(iDataReader["AccountId"].ToString());
            _objToReturn.AccountName = iDataReader["AccountName"].ToString(); ;
            _objToReturn.AccountNo = iDataReader["AccountNo"].ToString();
            if (iDataReader["AccPrice"] != DBNull.Value)
                _objToReturn.AccPrice = decimal.Parse(iDataReader["AccPrice"].ToString());
            if (iDataReader["GAccSubDetailID4"] != DBNull.Value)
                _objToReturn.GAccSubDetailID4 = new Guid(iDataReader["GAccSubDetailID4"].ToString());
            if (iDataReader["GAccSubDetailID5"] != DBNull.Value)
                _objToReturn.GAccSubDetailID5 = new Guid(iDataReader["GAccSubDetailID5"].ToString());
            if (iDataReader["GAccSubDetailID6"] != DBNull.Value)
                _objToReturn.GAccSubDetailID6 = new Guid(iDataReader["GAccSubDetailID6"].ToString());
            if (iDataReader["GBankID"] != DBNull.Value)
                _objToReturn.GBankID = new Guid(iDataReader["GBankID"].ToString());
            if (iDataReader["GBankSubDetailID4"] != DBNull.Value)
                _objToReturn.GBankSubDetailID4 = new Guid(iDataReader["GBankSubDetailID4"].ToString());
            if (iDataReader["GBankSubDetailID5"] != DBNull.Value)
                _objToReturn.GBankSubDetailID5 = new Guid(iDataReader["GBankSubDetailID5"].ToString());
            if (iDataReader["GBankSubDetailID6"] != DBNull.Value)
                _objToReturn.GBankSubDetailID6 = new Guid(iDataReader["GBankSubDetailID6"].ToString());
            if (iDataReader["AccFirstPrice"] != DBNull.Value)
                _objToReturn.AccFirstPrice = decimal.Parse(iDataReader["AccFirstPrice"].ToString());
            _objToReturn.Description = iDataReader["Description"].ToString();

            return _objToReturn;
        }

        #endregion
        /// <summary>
        /// Returns every tblAccountNo row whose level-4 Acc sub-detail appears in the rows of the
        /// table-valued function fun_SubDetailGroup for the given code. The rows are read straight
        /// from the table, so inactive accounts are included. An account comes back once for each
        /// matching function row.
        /// </summary>
        public static List<AccountNoModel> SelectByGuCodeForLookUpChkP(Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The column list must stay in step with ConvertDataRowToObjectForLookUpChkP. The Darj
            // columns, flags and bank codes are not selected, so those properties keep their
            // defaults in the result.
            string _sqlCmd =
                @"SELECT Acn.AccountId, Acn.GAccountId, Acn.AccountNo, Acn.AccountName, Acn.AccFirstPrice, Acn.AccPrice, Acn.Description, Acn.GAccID, 
	Acn.GAccSubDetailID4, Acn.GAccSubDetailID5, Acn.GAccSubDetailID6, Acn.GBankID, Acn.GBankSubDetailID4, Acn.GBankSubDetailID6, Acn.GBankSubDetailID5
FROM  tblAccountNo AS Acn INNER JOIN dbo.fun_SubDetailGroup(@GuCode) AS Sdtl ON Acn.GAccSubDetailID4 = Sdtl.GSubDetailID
";
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = _sqlCmd;
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            IDataReader _idatareader = cmd.ExecuteReader();
            List<AccountNoModel> _ObjectsList = new List<AccountNoModel>();

            // Each row becomes a new model. An empty function result yields an empty list, with no
            // placeholder entry.
            while (_idatareader.Read())
            {
                AccountNoModel _objtoadd = ConvertDataRowToObjectForLookUpChkP(_idatareader);
                _ObjectsList.Add(_objtoadd);
            }
            _idatareader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return _ObjectsList;
        }

    }
}
