/*
 * Reads and writes tblDaryaft rows and builds reports over them with ADO.NET. Most public methods
 * build one SqlCommand through DpaConnectionManager.ConfigureCommand, execute it, then pass the
 * connection and the optional transaction to DpaConnectionManager.CloseConnection. Row-returning
 * queries read View_Daryaft or usp_DaryaftSelectAll and map each row through
 * ConvertDataRowToObject, so every such source must expose all the columns that mapper reads.
 * Writes go through the usp_tblDaryaftInsert and usp_tblDaryaftUpdate procedures or inline SQL,
 * and InsertInOtherDB alone opens its own connection from a connection string. SentStatusCode
 * links UpdateSentStatus, which stores 0 as NULL, to the NULL-status filter in SelectAll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalnovoAccModel;
using System.Data.SqlClient;
using System.Data;
using DPA.CommonLibrary;
using AccessModel;


namespace CaldaNia
{
    /// <summary>
    /// Holds no fields and every member is static, so each call gets all connection, transaction
    /// and database choice from its own optional sqlcon, sqlTran and DatabaseName arguments.
    /// </summary>
    public sealed class DaryaftDAL
    {
        /// <summary>
        /// پرکردن هسته مدل از ردیف داده
        /// </summary>
        /// <param name="iDataReader">ردیف داده</param>
        private static DaryaftModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            // Builds a fresh model from the reader's current row, so the caller must have called
            // Read() and got true first. Every column named below must be present in the result
            // set; a missing name makes the reader's indexer throw.
            DaryaftModel objDaryaft = new DaryaftModel();

            // DaryaftID, GDaryaftID and FinancialYear are parsed without a null check, so a NULL
            // in any of them throws (a FormatException for the ints) instead of leaving a default.
            objDaryaft.DaryaftID = int.Parse(iDataReader["DaryaftID"].ToString());
            objDaryaft.GDaryaftID = new Guid(iDataReader["GDaryaftID"].ToString());

            objDaryaft.RegDate = iDataReader["RegDate"].ToString();
            objDaryaft.DaryaftNo = iDataReader["DaryaftNo"].ToString();
            objDaryaft.DaryaftDate = iDataReader["DaryaftDate"].ToString();
            objDaryaft.FinancialYear = int.Parse(iDataReader["FinancialYear"].ToString());

            // A DBNull value's ToString() is the empty string, so this test has the same effect as
            // the DBNull checks used further down: the price stays at the model's default when the
            // column is NULL.
            if (iDataReader["TotPrice"].ToString() != string.Empty)
                objDaryaft.TotPrice = Decimal.Parse(iDataReader["TotPrice"].ToString());

            if (iDataReader["TotalPrice"].ToString() != string.Empty)
                objDaryaft.TotalPrice = Decimal.Parse(iDataReader["TotalPrice"].ToString());

            if (iDataReader["CashPrice"].ToString() != string.Empty)
                objDaryaft.CashPrice = Decimal.Parse(iDataReader["CashPrice"].ToString());

            // Nullable Guid and decimal columns are only assigned when not DBNull, so a NULL
            // leaves the model property at whatever the model initialises it to. Plain string
            // columns such as Description are assigned directly and turn a NULL into "".
            if (iDataReader["GCashID"] != DBNull.Value)
                objDaryaft.GCashID = new Guid(iDataReader["GCashID"].ToString());

            objDaryaft.Description = iDataReader["Description"].ToString();

            if (iDataReader["GBankID"] != DBNull.Value)
                objDaryaft.GBankID = new Guid(iDataReader["GBankID"].ToString());

            if (iDataReader["FishPrice"] != DBNull.Value)
                objDaryaft.FishPrice = Decimal.Parse(iDataReader["FishPrice"].ToString());

            if (iDataReader["FishNo"] != DBNull.Value)
                objDaryaft.FishNo = iDataReader["FishNo"].ToString();

            objDaryaft.DaryaftKind = iDataReader["DaryaftKind"].ToString();

            if (iDataReader["GCurrencyTypeIDNaghd"] != DBNull.Value)
                objDaryaft.GCurrencyTypeIDNaghd = new Guid(iDataReader["GCurrencyTypeIDNaghd"].ToString());

            objDaryaft.CurrencyTypeNameNaghd = iDataReader["CurrencyTypeNameNaghd"].ToString();

            if (iDataReader["CurrencyPriceNaghd"] != DBNull.Value)
                objDaryaft.CurrencyPriceNaghd = Decimal.Parse(iDataReader["CurrencyPriceNaghd"].ToString());

            if (iDataReader["CurrencyRateNaghd"] != DBNull.Value)
                objDaryaft.CurrencyRateNaghd = Decimal.Parse(iDataReader["CurrencyRateNaghd"].ToString());

            if (iDataReader["GCurrencyTypeIDBank"] != DBNull.Value)
                objDaryaft.GCurrencyTypeIDBank = new Guid(iDataReader["GCurrencyTypeIDBank"].ToString());

            objDaryaft.CurrencyTypeNameBank = iDataReader["CurrencyTypeNameBank"].ToString();

            if (iDataReader["CurrencyPriceBank"] != DBNull.Value)
                objDaryaft.CurrencyPriceBank = Decimal.Parse(iDataReader["CurrencyPriceBank"].ToString());

            if (iDataReader["CurrencyRateBank"] != DBNull.Value)
                objDaryaft.CurrencyRateBank = Decimal.Parse(iDataReader["CurrencyRateBank"].ToString());

            objDaryaft.AtfNo = iDataReader["AtfNo"].ToString();

            if (iDataReader["GSanadID"] != DBNull.Value)
                objDaryaft.GSanadID = new Guid(iDataReader["GSanadID"].ToString());

            objDaryaft.SanadNo = iDataReader["SanadNo"].ToString();

            if (iDataReader["GCompanyID"] != DBNull.Value)
                objDaryaft.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());

            if (iDataReader["CreatedBy"] != DBNull.Value)
                objDaryaft.CreatedBy = new Guid(iDataReader["CreatedBy"].ToString());

            objDaryaft.CreatedByName = iDataReader["CreatedByName"].ToString();
            objDaryaft.CreatedDate = iDataReader["CreatedDate"].ToString();

            if (iDataReader["LastUpdatedBy"] != DBNull.Value)
                objDaryaft.LastUpdatedBy = new Guid(iDataReader["LastUpdatedBy"].ToString());

            objDaryaft.LastUpdatedByName = iDataReader["LastUpdatedByName"].ToString();
            objDaryaft.LastUpdatedDate = iDataReader["LastUpdatedDate"].ToString();

            objDaryaft.AccName = iDataReader["AccName"].ToString();
            objDaryaft.SubDetailCode = iDataReader["SubDetailCode"].ToString();
            objDaryaft.SubDetailName = iDataReader["SubDetailName"].ToString();
            objDaryaft.SubDetailCode5 = iDataReader["SubDetailCode5"].ToString();
            objDaryaft.SubDetailName5 = iDataReader["SubDetailName5"].ToString();
            objDaryaft.SubDetailCode6 = iDataReader["SubDetailCode6"].ToString();
            objDaryaft.SubDetailName6 = iDataReader["SubDetailName6"].ToString();

            if (iDataReader["OtherGAccID"] != DBNull.Value)
                objDaryaft.OtherGAccID = new Guid(iDataReader["OtherGAccID"].ToString());

            if (iDataReader["OtherGTafzilID"] != DBNull.Value)
                objDaryaft.OtherGTafzilID = new Guid(iDataReader["OtherGTafzilID"].ToString());

            if (iDataReader["OtherGTafzilID5"] != DBNull.Value)
                objDaryaft.OtherGTafzilID5 = new Guid(iDataReader["OtherGTafzilID5"].ToString());

            if (iDataReader["OtherGTafzilID6"] != DBNull.Value)
                objDaryaft.OtherGTafzilID6 = new Guid(iDataReader["OtherGTafzilID6"].ToString());

            if (iDataReader["GCurrencyTypeIDOther"] != DBNull.Value)
                objDaryaft.GCurrencyTypeIDOther = new Guid(iDataReader["GCurrencyTypeIDOther"].ToString());

            objDaryaft.CurrencyTypeNameOther = iDataReader["CurrencyTypeNameOther"].ToString();

            if (iDataReader["CurrencyRateOther"] != DBNull.Value)
                objDaryaft.CurrencyRateOther = Decimal.Parse(iDataReader["CurrencyRateOther"].ToString());

            // A NULL CanChangePrice is read as true, so rows written before the column held a
            // value are treated as editable. A bit column comes back as bool, whose "True"/"False"
            // text is what Boolean.Parse accepts.
            if (iDataReader["CanChangePrice"] != DBNull.Value)
                objDaryaft.CanChangePrice = Boolean.Parse(iDataReader["CanChangePrice"].ToString());
            else
                objDaryaft.CanChangePrice = true;

            if (iDataReader["GPreFactorMasterId"] != DBNull.Value)
                objDaryaft.GPreFactorMasterId = new Guid(iDataReader["GPreFactorMasterId"].ToString());

            objDaryaft.PreFactorNo = iDataReader["PreFactorNo"].ToString();


            objDaryaft.OtherAccName = iDataReader["OtherAccName"].ToString();
            objDaryaft.OtherTafzilName = iDataReader["OtherTafzilName"].ToString();
            objDaryaft.OtherTafzilCode5 = iDataReader["OtherTafzilCode5"].ToString();
            objDaryaft.OtherTafzilCode6 = iDataReader["OtherTafzilCode6"].ToString();

            return objDaryaft;
        }

        /// <summary>
        /// Turns a comma-separated list of codes into one bound parameter per non-empty entry and
        /// returns the parameter names joined for use inside an SQL IN (...) list. The parameters
        /// are added to the given command, so the returned text is only valid in that same
        /// command's CommandText.
        /// </summary>
        private static string AddGuCodeParameters(SqlCommand cmd, string GuCodes)
        {
            List<string> names = new List<string>();
            if (!string.IsNullOrEmpty(GuCodes))
            {
                foreach (string item in GuCodes.Split(','))
                {
                    // Strips spaces, then surrounding single quotes, then spaces again, so " 'abc'
                    // " and "abc" give the same value. An item that is empty after this is skipped
                    // and does not use up a parameter number.
                    string value = item.Trim().Trim('\'').Trim();
                    if (value == string.Empty)
                        continue;

                    // Names come from the running count of accepted items, so they are always
                    // consecutive. Example: "'x', ,{guid}" yields @GuCode0 = "x" and @GuCode1 =
                    // the parsed Guid, and the method returns "@GuCode0, @GuCode1".
                    string name = "@GuCode" + names.Count;
                    Guid guCode;
                    // Items that parse as a Guid are bound as uniqueidentifier and anything else
                    // as a string, so a Guid column is compared with its native type whenever
                    // possible.
                    if (Guid.TryParse(value, out guCode))
                        cmd.Parameters.AddWithValue(name, guCode);
                    else
                        cmd.Parameters.AddWithValue(name, value);
                    names.Add(name);
                }
            }
            // With no usable item the list becomes "NULL", and "x IN (NULL)" is never true in SQL,
            // so the per-user queries then match no rows instead of failing with an empty IN ().
            return names.Count > 0 ? string.Join(", ", names) : "NULL";
        }

        /// <summary>
        /// Inserts through usp_tblDaryaftInsert and returns the id that the procedure returns.
        /// Unlike Update it sends GCompanyID, CreatedBy, CreatedDate, CanChangePrice and IsOffline,
        /// and it sends no LastUpdated fields.
        /// </summary>
        public static Guid Insert(DaryaftModel Daryaft,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_tblDaryaftInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            // Gives the model a new Guid only when it still holds the all-zero value. The caller's
            // object is changed in place, so after the call Daryaft.GDaryaftID already equals the
            // key that was sent.
            if (Daryaft.GDaryaftID == new Guid())
                Daryaft.GDaryaftID = Guid.NewGuid();

            cmd.Parameters.AddWithValue("@GDaryaftID", Daryaft.GDaryaftID);
            cmd.Parameters.AddWithValue("@RegDate", Daryaft.RegDate);
            cmd.Parameters.AddWithValue("@DaryaftNo", Daryaft.DaryaftNo);
            cmd.Parameters.AddWithValue("@DaryaftDate", Daryaft.DaryaftDate);
            cmd.Parameters.AddWithValue("@TotPrice", Daryaft.TotPrice);
            cmd.Parameters.AddWithValue("@CashPrice", Daryaft.CashPrice);
            cmd.Parameters.AddWithValue("@GCashID", Daryaft.GCashID);
            cmd.Parameters.AddWithValue("@Description", Daryaft.Description);
            cmd.Parameters.AddWithValue("@GBankID", Daryaft.GBankID);

            cmd.Parameters.AddWithValue("@FishPrice", Daryaft.FishPrice);
            cmd.Parameters.AddWithValue("@FishNo", Daryaft.FishNo);


            cmd.Parameters.AddWithValue("@DaryaftKind", Daryaft.DaryaftKind);
            cmd.Parameters.AddWithValue("@FinancialYear", Daryaft.FinancialYear);
            cmd.Parameters.AddWithValue("@GCurrencyTypeIDNaghd", Daryaft.GCurrencyTypeIDNaghd);
            cmd.Parameters.AddWithValue("@CurrencyPriceNaghd", Daryaft.CurrencyPriceNaghd);
            cmd.Parameters.AddWithValue("@CurrencyRateNaghd", Daryaft.CurrencyRateNaghd);
            cmd.Parameters.AddWithValue("@GCurrencyTypeIDBank", Daryaft.GCurrencyTypeIDBank);
            cmd.Parameters.AddWithValue("@CurrencyPriceBank", Daryaft.CurrencyPriceBank);
            cmd.Parameters.AddWithValue("@CurrencyRateBank", Daryaft.CurrencyRateBank);
            cmd.Parameters.AddWithValue("@AtfNo", Daryaft.AtfNo);
            cmd.Parameters.AddWithValue("@GSanadID", Daryaft.GSanadID);
            cmd.Parameters.AddWithValue("@GCompanyID", Daryaft.GCompanyID);
            cmd.Parameters.AddWithValue("@OtherGAccID", Daryaft.OtherGAccID);
            cmd.Parameters.AddWithValue("@OtherGTafzilID", Daryaft.OtherGTafzilID);
            cmd.Parameters.AddWithValue("@OtherGTafzilID5", Daryaft.OtherGTafzilID5);
            cmd.Parameters.AddWithValue("@OtherGTafzilID6", Daryaft.OtherGTafzilID6);
            cmd.Parameters.AddWithValue("@GCurrencyTypeIDOther", Daryaft.GCurrencyTypeIDOther);
            cmd.Parameters.AddWithValue("@CurrencyRateOther", Daryaft.CurrencyRateOther);
            cmd.Parameters.AddWithValue("@GPreFactorMasterId", Daryaft.GPreFactorMasterId);


            cmd.Parameters.AddWithValue("@CreatedBy", Daryaft.CreatedBy);
            cmd.Parameters.AddWithValue("@CreatedDate", Daryaft.CreatedDate);
            cmd.Parameters.AddWithValue("@CanChangePrice", Daryaft.CanChangePrice);
            cmd.Parameters.AddWithValue("@IsOffline", Daryaft.IsOffline);
            // ExecuteScalar yields the first column of the first row the procedure selects, and
            // that value must read as a Guid. If the procedure returns no row, ExecuteScalar gives
            // null and the ToString() call throws.
            Guid ID = new Guid(cmd.ExecuteScalar().ToString());

            // The connection is handed back only after the scalar has been read, since the id
            // comes from this same command.
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return ID;
        }

        /// <summary>
        /// Inserts with plain SQL and keeps the caller's GDaryaftID as it is, with no new Guid
        /// generated even when it is all zero. It returns that same id instead of reading one back
        /// from the server.
        /// </summary>
        public static Guid InsertWithGDaryaftID(DaryaftModel Daryaft,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // CanChangePrice is written as the literal 1 instead of from the model, and IsOffline
            // and SentStatusCode are not in the column list, so those columns take whatever the
            // table gives them.
            cmd.CommandText = "INSERT INTO [tblDaryaft] " +
            "([GDaryaftID], [RegDate], [DaryaftNo], [DaryaftDate], [TotPrice], [CashPrice], [GCashID], [Description], \r\n" +
            "    [GBankID], [FishPrice],\t[FishNo], [DaryaftKind], [FinancialYear], [GCurrencyTypeIDNaghd], [CurrencyPriceNaghd], [CurrencyRateNaghd], [GCurrencyTypeIDBank], \r\n" +
            "    [CurrencyPriceBank], [CurrencyRateBank], [AtfNo], [GSanadID], [GCompanyID], [OtherGAccID], [OtherGTafzilID], [OtherGTafzilID5], [OtherGTafzilID6], \r\n" +
            "    [GCurrencyTypeIDOther], [CurrencyRateOther], [GPreFactorMasterId], [CreatedBy], [CreatedDate], [CanChangePrice]) VALUES (\r\n" +
            "\t@GDaryaftID, @RegDate, @DaryaftNo, @DaryaftDate, @TotPrice, @CashPrice, @GCashID, @Description, @GBankID, @FishPrice, @FishNo, @DaryaftKind, @FinancialYear,\r\n" +
            "\t@GCurrencyTypeIDNaghd, @CurrencyPriceNaghd, @CurrencyRateNaghd, @GCurrencyTypeIDBank, @CurrencyPriceBank, @CurrencyRateBank, @AtfNo, @GSanadID, @GCompanyID,\r\n" +
            "\t@OtherGAccID, @OtherGTafzilID, @OtherGTafzilID5, @OtherGTafzilID6, @GCurrencyTypeIDOther, @CurrencyRateOther, @GPreFactorMasterId, @CreatedBy, @CreatedDate, 1)";

            cmd.Parameters.AddWithValue("@GDaryaftID", Daryaft.GDaryaftID);
            cmd.Parameters.AddWithValue("@RegDate", Daryaft.RegDate);
            cmd.Parameters.AddWithValue("@DaryaftNo", Daryaft.DaryaftNo);
            cmd.Parameters.AddWithValue("@DaryaftDate", Daryaft.DaryaftDate);
            cmd.Parameters.AddWithValue("@TotPrice", Daryaft.TotPrice);
            cmd.Parameters.AddWithValue("@CashPrice", Daryaft.CashPrice);
            cmd.Parameters.AddWithValue("@GCashID", Daryaft.GCashID);
            cmd.Parameters.AddWithValue("@Description", Daryaft.Description);
            cmd.Parameters.AddWithValue("@GBankID", Daryaft.GBankID);
            cmd.Parameters.AddWithValue("@FishPrice", Daryaft.FishPrice);
            cmd.Parameters.AddWithValue("@FishNo", Daryaft.FishNo);
            cmd.Parameters.AddWithValue("@DaryaftKind", Daryaft.DaryaftKind);
            cmd.Parameters.AddWithValue("@FinancialYear", Daryaft.FinancialYear);
            cmd.Parameters.AddWithValue("@GCurrencyTypeIDNaghd", Daryaft.GCurrencyTypeIDNaghd);
            cmd.Parameters.AddWithValue("@CurrencyPriceNaghd", Daryaft.CurrencyPriceNaghd);
            cmd.Parameters.AddWithValue("@CurrencyRateNaghd", Daryaft.CurrencyRateNaghd);
            cmd.Parameters.AddWithValue("@GCurrencyTypeIDBank", Daryaft.GCurrencyTypeIDBank);
            cmd.Parameters.AddWithValue("@CurrencyPriceBank", Daryaft.CurrencyPriceBank);
            cmd.Parameters.AddWithValue("@CurrencyRateBank", Daryaft.CurrencyRateBank);
            cmd.Parameters.AddWithValue("@AtfNo", Daryaft.AtfNo);
            cmd.Parameters.AddWithValue("@GSanadID", Daryaft.GSanadID);
            cmd.Parameters.AddWithValue("@GCompanyID", Daryaft.GCompanyID);
            cmd.Parameters.AddWithValue("@OtherGAccID", Daryaft.OtherGAccID);
            cmd.Parameters.AddWithValue("@OtherGTafzilID", Daryaft.OtherGTafzilID);
            cmd.Parameters.AddWithValue("@OtherGTafzilID5", Daryaft.OtherGTafzilID5);
            cmd.Parameters.AddWithValue("@OtherGTafzilID6", Daryaft.OtherGTafzilID6);
            cmd.Parameters.AddWithValue("@GCurrencyTypeIDOther", Daryaft.GCurrencyTypeIDOther);
            cmd.Parameters.AddWithValue("@CurrencyRateOther", Daryaft.CurrencyRateOther);
            cmd.Parameters.AddWithValue("@GPreFactorMasterId", Daryaft.GPreFactorMasterId);
            cmd.Parameters.AddWithValue("@CreatedBy", Daryaft.CreatedBy);
            cmd.Parameters.AddWithValue("@CreatedDate", Daryaft.CreatedDate);

            cmd.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Daryaft.GDaryaftID;
        }

        /// <summary>
        /// Returns the first View_Daryaft row with the given key mapped to a model, or null when no
        /// row matches. Callers must check for null, unlike SelectByDaryaftIDForGrid, which returns
        /// an empty model instead.
        /// </summary>
        public static DaryaftModel Select(Guid GdaryaftID,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM View_Daryaft WHERE GDaryaftID = @GDaryaftID";
            cmd.Parameters.AddWithValue("@GDaryaftID", GdaryaftID);
            IDataReader iDataReader = cmd.ExecuteReader();
            DaryaftModel Daryaft = null;
            // Only one Read() is done; the reader is closed before the connection is handed back
            // so the connection is no longer busy with an open reader.
            if (iDataReader.Read())
            {
                Daryaft = ConvertDataRowToObject(iDataReader);
            }
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Daryaft;
        }



        /// <summary>
        /// Looks a receipt up by GPreFactorMasterId and returns null when none is linked. With
        /// several linked receipts only the first row is used, and without ORDER BY the server
        /// decides which row that is.
        /// </summary>
        public static DaryaftModel SelectByGPreFactorId(
            Guid GPreFactorId,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM View_Daryaft WHERE GPreFactorMasterId = @GPreFactorId";
            cmd.Parameters.AddWithValue("@GPreFactorId", GPreFactorId);
            IDataReader iDataReader = cmd.ExecuteReader();
            DaryaftModel Daryaft = null;
            if (iDataReader.Read())
            {
                Daryaft = ConvertDataRowToObject(iDataReader);
            }
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Daryaft;
        }

        /// <summary>
        /// Sums TotalPrice of every other receipt tied to the same GPreFactorMasterId, leaving out
        /// GDaryaftId so that a receipt being edited does not count itself. Example: linked
        /// receipts of 300 and 200, with the 200 one passed as GDaryaftId, give 300.
        /// </summary>
        public static decimal SelectSumPishDaryaft(Guid GPreFactorId, Guid GDaryaftId,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            // An all-zero pre-factor id returns 0 at once, before any command is configured, so in
            // that case the given connection is never passed to CloseConnection.
            if (GPreFactorId == new Guid())
                return 0;

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // ISNULL(SUM(...), 0) makes the scalar 0 rather than NULL when no other receipt
            // matches, which keeps the decimal.Parse below from failing on an empty string.
            cmd.CommandText = "SELECT ISNULL(SUM(TotalPrice), 0) AS SPrice FROM View_Daryaft WHERE GPreFactorMasterId = @GPreFactorId AND GDaryaftId <> @GDaryaftId";
            cmd.Parameters.AddWithValue("@GPreFactorId", GPreFactorId);
            cmd.Parameters.AddWithValue("@GDaryaftId", GDaryaftId);
            decimal SumPrice = decimal.Parse(cmd.ExecuteScalar().ToString());
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return SumPrice;
        }

        /// <summary>
        /// Loads every View_Daryaft row of one FinancialYear, filtered on SentStatusCode as
        /// described at the query.
        /// </summary>
        public static List<DaryaftModel> SelectAll(int FinancialYear, int SentStatusCode = 2,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            // @SentStatusCode only switches the filter on or off. Any value above 0 (the default
            // 2) returns the whole year, while 0 or less returns only rows whose SentStatusCode is
            // NULL, which is what UpdateSentStatus writes for 0.
            string cmdStr = "SELECT * FROM View_Daryaft " +
                "WHERE FinancialYear = @FinancialYear AND (SentStatusCode IS NULL OR @SentStatusCode > 0)";

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = cmdStr;
            cmd.Parameters.AddWithValue("@SentStatusCode", SentStatusCode);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            IDataReader iDataReader = cmd.ExecuteReader();
            List<DaryaftModel> Daryafts = new List<DaryaftModel>();
            while (iDataReader.Read())
                Daryafts.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Daryafts;
        }

        /// <summary>
        /// Returns the receipts whose GDaryaftID appears in SaleFactorGhest for the given sale
        /// factor. An IN subquery is used instead of a join so that a receipt referenced by several
        /// instalment rows still comes back once.
        /// </summary>
        public static List<DaryaftModel> SelectAllBySaleFactor(Guid GSaleFactorMasterID,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM View_Daryaft WHERE GDaryaftID IN " +
                "(SELECT GDaryaftID FROM SaleFactorGhest WHERE GSaleFactorMasterID = @GSaleFactorMasterID)";
            cmd.Parameters.AddWithValue("@GSaleFactorMasterID", GSaleFactorMasterID);
            IDataReader iDataReader = cmd.ExecuteReader();
            List<DaryaftModel> Daryafts = new List<DaryaftModel>();
            while (iDataReader.Read())
                Daryafts.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Daryafts;
        }

        /// <summary>
        /// Updates through usp_tblDaryaftUpdate keyed by GDaryaftID. GCompanyID, CreatedBy,
        /// CreatedDate, CanChangePrice and IsOffline are not sent, so those columns can only be
        /// changed by the procedure itself, and LastUpdatedBy and LastUpdatedDate must be filled in
        /// by the caller.
        /// </summary>
        public static void Update(DaryaftModel Daryaft,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_tblDaryaftUpdate";
            cmd.CommandType = CommandType.StoredProcedure;


            cmd.Parameters.AddWithValue("@GDaryaftID", Daryaft.GDaryaftID);
            cmd.Parameters.AddWithValue("@RegDate", Daryaft.RegDate);
            cmd.Parameters.AddWithValue("@DaryaftNo", Daryaft.DaryaftNo);
            cmd.Parameters.AddWithValue("@DaryaftDate", Daryaft.DaryaftDate);
            cmd.Parameters.AddWithValue("@TotPrice", Daryaft.TotPrice);
            cmd.Parameters.AddWithValue("@CashPrice", Daryaft.CashPrice);
            cmd.Parameters.AddWithValue("@GCashID", Daryaft.GCashID);
            cmd.Parameters.AddWithValue("@Description", Daryaft.Description);
            cmd.Parameters.AddWithValue("@GBankID", Daryaft.GBankID);

            cmd.Parameters.AddWithValue("@FishPrice", Daryaft.FishPrice);
            cmd.Parameters.AddWithValue("@FishNo", Daryaft.FishNo);

            cmd.Parameters.AddWithValue("@DaryaftKind", Daryaft.DaryaftKind);
            cmd.Parameters.AddWithValue("@FinancialYear", Daryaft.FinancialYear);
            cmd.Parameters.AddWithValue("@GCurrencyTypeIDNaghd", Daryaft.GCurrencyTypeIDNaghd);
            cmd.Parameters.AddWithValue("@CurrencyPriceNaghd", Daryaft.CurrencyPriceNaghd);
            cmd.Parameters.AddWithValue("@CurrencyRateNaghd", Daryaft.CurrencyRateNaghd);
            cmd.Parameters.AddWithValue("@GCurrencyTypeIDBank", Daryaft.GCurrencyTypeIDBank);
            cmd.Parameters.AddWithValue("@CurrencyPriceBank", Daryaft.CurrencyPriceBank);
            cmd.Parameters.AddWithValue("@CurrencyRateBank", Daryaft.CurrencyRateBank);
            cmd.Parameters.AddWithValue("@AtfNo", Daryaft.AtfNo);
            cmd.Parameters.AddWithValue("@GSanadID", Daryaft.GSanadID);
            cmd.Parameters.AddWithValue("@OtherGAccID", Daryaft.OtherGAccID);
            cmd.Parameters.AddWithValue("@OtherGTafzilID", Daryaft.OtherGTafzilID);
            cmd.Parameters.AddWithValue("@OtherGTafzilID5", Daryaft.OtherGTafzilID5);
            cmd.Parameters.AddWithValue("@OtherGTafzilID6", Daryaft.OtherGTafzilID6);
            cmd.Parameters.AddWithValue("@GCurrencyTypeIDOther", Daryaft.GCurrencyTypeIDOther);
            cmd.Parameters.AddWithValue("@CurrencyRateOther", Daryaft.CurrencyRateOther);
            cmd.Parameters.AddWithValue("@GPreFactorMasterId", Daryaft.GPreFactorMasterId);

            cmd.Parameters.AddWithValue("@LastUpdatedBy", Daryaft.LastUpdatedBy);
            cmd.Parameters.AddWithValue("@LastUpdatedDate", Daryaft.LastUpdatedDate);

            cmd.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Removes one receipt row. GuCode is recorded as DeletedBy, and the current time passed
        /// through AHelper.ToShamsi becomes DeletedDate.
        /// </summary>
        public static void Delete(Guid GdaryaftID, Guid GuCode,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Both statements run in one batch on the same key: the row is first stamped with who
            // and when, then deleted, so the stamp is already on the row at the moment the DELETE
            // runs.
            cmd.CommandText = "UPDATE tblDaryaft SET DeletedBy = @GuCode, DeletedDate = @DeletedDate WHERE GDaryaftID = @GDaryaftID\r\n" +
                "DELETE FROM tblDaryaft WHERE GDaryaftID = @GDaryaftID";
            cmd.Parameters.AddWithValue("@GDaryaftID", GdaryaftID);
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            cmd.Parameters.AddWithValue("@DeletedDate", AHelper.ToShamsi(DateTime.Now));
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        public static List<DaryaftModel> SelectAllForGrid(int FinancialYear, Guid GuCode,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_DaryaftSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@ParentGuCode", GuCode);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            IDataReader iDataReader = cmd.ExecuteReader();
            List<DaryaftModel> Daryafts = new List<DaryaftModel>();
            while (iDataReader.Read())
            {
                DaryaftModel Daryaft = ConvertDataRowToObject(iDataReader);
                // ZamimeCount is set only when the column is not NULL (DBNull's text is empty),
                // otherwise the model keeps its default.
                if (iDataReader["ZamimeCount"].ToString() != string.Empty)
                    Daryaft.ZamimeCount = int.Parse(iDataReader["ZamimeCount"].ToString());

                Daryafts.Add(Daryaft);
            }

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Daryafts;
        }
        /// <summary>
        /// Looks up a receipt by key and OperKind in View_Daryaft. It never returns null: with no
        /// match the caller gets a newly built empty model, and with several matches the loop keeps
        /// the last row read.
        /// </summary>
        public static DaryaftModel SelectByDaryaftIDForGrid(Guid GDaryaftID, byte OperKind,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM View_Daryaft \r\n" +
            "WHERE (GDaryaftID = @GDaryaftID) AND (OperKind = @OperKind)";
            cmd.Parameters.AddWithValue("@GDaryaftID", GDaryaftID);
            cmd.Parameters.AddWithValue("@OperKind", OperKind);
            IDataReader iDataReader = cmd.ExecuteReader();
            DaryaftModel Daryaft = new DaryaftModel();

            while (iDataReader.Read())
            {
                Daryaft = ConvertDataRowToObject(iDataReader);
            }
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Daryaft;
        }

        /// <summary>
        /// Computes the next receipt number for a financial year as text padded to at least six
        /// digits.
        /// </summary>
        public static string SelectMaxNo(string FirstNo, int year,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The cast requires every DaryaftNo in that year to be numeric, or the server raises a
            // conversion error. ISNULL takes the bigint type of MAX, so @FirstNo is converted to
            // bigint, and it is used only when the year has no rows yet. Example: a highest
            // existing number of 41 gives 42; an empty year with FirstNo "100" gives 101.
            cmd.CommandText = "SELECT ISNULL(MAX(cast(DaryaftNo as bigint)),@FirstNo)+1 AS MaxDaryaftNo FROM tblDaryaft Where FinancialYear = @FinancialYear";
            cmd.Parameters.AddWithValue("@FirstNo", FirstNo);
            cmd.Parameters.AddWithValue("@FinancialYear", year);
            // PadLeft only adds zeros: 42 becomes "000042", while a seven-digit result is returned
            // unchanged and is never shortened.
            string MaxMaxDaryaftNo = cmd.ExecuteScalar().ToString().PadLeft(6, '0');

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return MaxMaxDaryaftNo;
        }

        /// <summary>
        /// Sets only GSanadID on an existing receipt and touches no other column. An unknown
        /// GDaryaftID updates nothing and raises no error.
        /// </summary>
        public static void InsertSanadID(Guid GSanadID, Guid GDaryaftID,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "UPDATE tblDaryaft SET GSanadID = @GSanadID WHERE GDaryaftID = @GDaryaftID";
            cmd.Parameters.AddWithValue("@GSanadID", GSanadID);
            cmd.Parameters.AddWithValue("@GDaryaftID", GDaryaftID);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Builds a report DataSet of receipts dated from FromDate to ToDate inclusive, with one
        /// row per detail line. Results can be limited to one sub-detail id found on any of the
        /// three detail levels, and card-reader columns are shown either summed or line by line.
        /// </summary>
        public static DataSet SelectReport(Guid GSubDetailId, string FromDate, string ToDate, Guid GuCode, bool ShowKartkhan,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            string JoinKartkhan = "SELECT SUM(KartkhanPrice) AS KartkhanPrice FROM DaryaftKartKhan WHERE GDaryaftId = tblDaryaft.GDaryaftID";
            string SelectKartkhan = "ISNULL(Krtkhn.KartkhanPrice, 0) AS [جمع کارتخوان]";

            // When ShowKartkhan is false the OUTER APPLY sums all card-reader amounts into one row
            // per receipt. When it is true it lists each DaryaftKartKhan row with its terminal and
            // name, so a receipt with two card rows repeats its detail lines twice and each repeat
            // shows one card amount instead of the total.
            if (ShowKartkhan)
            {
                JoinKartkhan = "SELECT KartkhanPrice, TerminalNo, KartKhanName FROM DaryaftKartKhan INNER JOIN DefineKartKhan ON DaryaftKartKhan.GKartKhanID = DefineKartKhan.GKartKhanID\r\n" +
                        "\t\tWHERE GDaryaftId = dbo.tblDaryaft.GDaryaftID";
                SelectKartkhan = "ISNULL(Krtkhn.KartkhanPrice, 0) AS [جمع کارتخوان], TerminalNo AS [شماره ترمینال], KartKhanName AS [عنوان کارتخوان]";
            }

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // AHelper.SdtlCond is sent in the same batch ahead of the SELECT. The SELECT itself
            // never mentions @GuCode and joins the temporary table #Sdtl three times, so it relies
            // on whatever that prefix sets up. The INNER JOIN to the detail subquery drops
            // receipts that have no DaryaftDetail row.
            cmd.CommandText = AHelper.SdtlCond + "\r\n" +
                "SELECT dbo.tblDaryaft.DaryaftNo AS [شماره دریافت], dbo.tblDaryaft.DaryaftDate AS تاریخ, dbo.tblDaryaft.AtfNo AS عطف, dbo.tblDaryaft.[Description] AS شرح, \r\n" +
                "    dbo.tblDaryaft.CashPrice AS نقد, dbo.Cash.CashName AS صندوق, dbo.tblDaryaft.FishPrice AS [فیش/حواله], dbo.tblDaryaft.FishNo AS [شماره فیش], \r\n" +
                "    dbo.tblAccountNo.AccountNo AS [شماره حساب], dbo.tblAccountNo.AccountName AS [نام حساب], ISNULL(Chkd.CheckPrice, 0) AS [جمع چک], \r\n"+
				"\t" + SelectKartkhan + ", \r\n" +
                "    VW_DD.BranchName AS [شعبه فروش], VW_DD.AccName AS معین, VW_DD.SubDetailName AS تفضیل, VW_DD.SubDetailName5 AS [سطح 5], VW_DD.SubDetailName6 AS [سطح 6], VW_DD.Price AS [سهم مبلغ]\r\n" +
                "FROM dbo.tblDaryaft INNER JOIN\r\n" +
                "        (SELECT dbo.DaryaftDetail.GDaryaftID, dbo.tblCoding.AccName, Sdtl.SubDetailName, Sdtl_1.SubDetailName AS SubDetailName5, BranchName,\r\n" +
				"\t\t\tSdtl_2.SubDetailName AS SubDetailName6, dbo.DaryaftDetail.Price, dbo.DaryaftDetail.GTafzilID, dbo.DaryaftDetail.GTafzilID5, dbo.DaryaftDetail.GTafzilID6\r\n" +
				"\t\tFROM dbo.DaryaftDetail LEFT OUTER JOIN \r\n" +
				"\t\t\t dbo.tblCoding ON dbo.DaryaftDetail.GAccID = dbo.tblCoding.GAccID LEFT OUTER JOIN\r\n" +
				"\t\t\t #Sdtl AS Sdtl_2 ON Sdtl_2.GSubDetailID = dbo.DaryaftDetail.GTafzilID6 LEFT OUTER JOIN\r\n" +
				"\t\t\t #Sdtl AS Sdtl_1 ON dbo.DaryaftDetail.GTafzilID5 = Sdtl_1.GSubDetailID LEFT OUTER JOIN \r\n" +
				"\t\t\t #Sdtl AS Sdtl ON Sdtl.GSubDetailID = dbo.DaryaftDetail.GTafzilID LEFT OUTER JOIN \r\n" +
				"\t\t\t tblCustomer ON Sdtl.GSubDetailID = tblCustomer.GSubDetailID LEFT OUTER JOIN \r\n" +
				"\t\t\t Customer2Branch ON tblCustomer.GCustomerID = Customer2Branch.GCustomerID LEFT OUTER JOIN \r\n" +
				"\t\t\t Branches ON Branches.GBranchId = Customer2Branch.GBranchId) AS VW_DD ON dbo.tblDaryaft.GDaryaftID = VW_DD.GDaryaftID LEFT OUTER JOIN\r\n" +
                "    dbo.tblAccountNo ON dbo.tblDaryaft.GBankID = dbo.tblAccountNo.GAccountId LEFT OUTER JOIN\r\n" +
                "    dbo.Cash ON dbo.tblDaryaft.GCashID = dbo.Cash.GCashID OUTER APPLY\r\n" +
                "    (SELECT SUM(CheckPrice) AS CheckPrice FROM dbo.tblChkd WHERE dbo.tblDaryaft.GDaryaftID = dbo.tblChkd.GOperID) AS Chkd OUTER APPLY\r\n" +
				"\t(" + JoinKartkhan + ") AS Krtkhn\r\n" +
                "WHERE ((VW_DD.GTafzilID = @GSubDetailID) OR (VW_DD.GTafzilID5 = @GSubDetailID) OR (VW_DD.GTafzilID6 = @GSubDetailID) OR (@GSubDetailID IS NULL))\r\n" +
                "    AND  dbo.tblDaryaft.DaryaftDate BETWEEN @FromDate AND @ToDate";

            // @GuCode is bound even though the visible SELECT does not use it, because only the
            // SdtlCond prefix can read it.
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            // The all-zero Guid means no filter: it is sent as DBNull so "@GSubDetailID IS NULL"
            // is true and every detail line passes. Any other id must equal GTafzilID, GTafzilID5
            // or GTafzilID6 of the line.
            if (GSubDetailId == new Guid())
                cmd.Parameters.AddWithValue("@GSubDetailId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSubDetailId", GSubDetailId);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);

            DataSet ds = DpaConnectionManager.ExecuteDataset(cmd);
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return ds;
        }

        /// <summary>
        /// Gives a report like SelectReport but reads sub-detail names straight from
        /// tblSubDetailGroup instead of #Sdtl, uses no GuCode and no card-reader columns, and keeps
        /// the database column names instead of display aliases.
        /// </summary>
        public static DataSet SelectReport_WEB(Guid GSubDetailId, string FromDate, string ToDate,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            // Cheques come in through a LEFT JOIN and SUM with GROUP BY, so one detail line with
            // three cheques collapses back to one row carrying the cheque total. The SUM has no
            // alias, so the resulting DataTable gives that column a generated name. Because
            // DaryaftDate is a grouped column, the HAVING date test filters the same rows a WHERE
            // would.
            string Sql = "SELECT dbo.tblDaryaft.DaryaftNo , dbo.tblDaryaft.DaryaftDate , dbo.tblDaryaft.AtfNo , dbo.tblDaryaft.[Description] , \r\n" +
                "    dbo.tblDaryaft.CashPrice , dbo.Cash.CashName , dbo.tblDaryaft.FishPrice , dbo.tblDaryaft.FishNo , \r\n" +
                "    dbo.tblAccountNo.AccountNo , dbo.tblAccountNo.AccountName , SUM(dbo.tblChkd.CheckPrice), VW_DD.AccName, \r\n" +
                "    VW_DD.BranchName , VW_DD.SubDetailName, VW_DD.SubDetailName5 , VW_DD.SubDetailName6, VW_DD.Price \r\n" +
                "FROM dbo.tblDaryaft INNER JOIN\r\n" +
                "        (SELECT dbo.DaryaftDetail.GDaryaftID, dbo.tblCoding.AccName, dbo.tblSubDetailGroup.SubDetailName, Sdtl_1.SubDetailName AS SubDetailName5, BranchName,\r\n" +
				"\t\t\tSdtl_2.SubDetailName AS SubDetailName6, dbo.DaryaftDetail.Price, dbo.DaryaftDetail.GTafzilID, dbo.DaryaftDetail.GTafzilID5, dbo.DaryaftDetail.GTafzilID6\r\n" +
				"\t\tFROM dbo.DaryaftDetail LEFT OUTER JOIN \r\n" +
				"\t\t\t dbo.tblCoding ON dbo.DaryaftDetail.GAccID = dbo.tblCoding.GAccID LEFT OUTER JOIN\r\n" +
				"\t\t\t dbo.tblSubDetailGroup AS Sdtl_2 ON Sdtl_2.GSubDetailID = dbo.DaryaftDetail.GTafzilID6 LEFT OUTER JOIN\r\n" +
				"\t\t\t dbo.tblSubDetailGroup AS Sdtl_1 ON dbo.DaryaftDetail.GTafzilID5 = Sdtl_1.GSubDetailID LEFT OUTER JOIN \r\n" +
				"\t\t\t dbo.tblSubDetailGroup ON dbo.tblSubDetailGroup.GSubDetailID = dbo.DaryaftDetail.GTafzilID LEFT OUTER JOIN \r\n" +
				"\t\t\t tblCustomer ON tblSubDetailGroup.GSubDetailID = tblCustomer.GSubDetailID LEFT OUTER JOIN \r\n" +
				"\t\t\t Customer2Branch ON tblCustomer.GCustomerID = Customer2Branch.GCustomerID LEFT OUTER JOIN \r\n" +
				"\t\t\t Branches ON Branches.GBranchId = Customer2Branch.GBranchId) AS VW_DD ON dbo.tblDaryaft.GDaryaftID = VW_DD.GDaryaftID LEFT OUTER JOIN\r\n" +
                "    dbo.tblAccountNo ON dbo.tblDaryaft.GBankID = dbo.tblAccountNo.GAccountId LEFT OUTER JOIN\r\n" +
                "    dbo.Cash ON dbo.tblDaryaft.GCashID = dbo.Cash.GCashID LEFT OUTER JOIN\r\n" +
                "    dbo.tblChkd ON dbo.tblDaryaft.GDaryaftID = dbo.tblChkd.GOperID\r\n" +
                "WHERE     (VW_DD.GTafzilID = @GSubDetailID) OR (VW_DD.GTafzilID5 = @GSubDetailID) OR (VW_DD.GTafzilID6 = @GSubDetailID) OR (@GSubDetailID IS NULL)\r\n" +
                "GROUP BY dbo.tblDaryaft.DaryaftNo, dbo.tblDaryaft.DaryaftDate, dbo.tblDaryaft.AtfNo, dbo.tblDaryaft.Description, dbo.tblDaryaft.CashPrice, dbo.Cash.CashName, dbo.tblDaryaft.FishPrice, \r\n" +
                "     dbo.tblDaryaft.FishNo, dbo.tblAccountNo.AccountNo, dbo.tblAccountNo.AccountName, VW_DD.AccName, VW_DD.SubDetailName, VW_DD.SubDetailName5, VW_DD.SubDetailName6, VW_DD.Price, VW_DD.BranchName\r\n" +
                "HAVING      (dbo.tblDaryaft.DaryaftDate BETWEEN @FromDate AND @ToDate)";

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = Sql;

            // As in SelectReport, an all-zero Guid is sent as DBNull to turn the sub-detail filter
            // off.
            if (GSubDetailId == new Guid())
                cmd.Parameters.AddWithValue("@GSubDetailId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSubDetailId", GSubDetailId);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);

            DataSet ds = DpaConnectionManager.ExecuteDataset(cmd);
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return ds;
        }

        /// <summary>
        /// Returns the receipts of a year that still have an amount left to settle against
        /// sale-factor instalments, with RemainPrice and PaidPrice filled in on each model.
        /// </summary>
        public static List<DaryaftModel> SelectForTasvie(int FinancialYear,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            // PaidPrice is the sum of PayPrice in SaleFactorGhest for the receipt; when no
            // instalment references it, SUM gives NULL, which ISNULL turns into 0. Example:
            // TotPrice 1000 with payments of 300 and 200 gives PaidPrice 500 and RemainPrice 500,
            // so the row is returned; payments of 1000 leave 0 and the row is dropped. A NULL
            // TotPrice makes the difference NULL, so that row is dropped too.
            string cmdStr = "SELECT TotPrice - ISNULL(PayGhest.PaidPrice, 0) AS RemainPrice, ISNULL(PayGhest.PaidPrice, 0) AS PaidPrice, View_Daryaft.*\r\n" +
                "FROM View_Daryaft OUTER APPLY \r\n" +
                "\t (SELECT SUM(ISNULL(PayPrice, 0)) AS PaidPrice FROM SaleFactorGhest WHERE GDaryaftID = View_Daryaft.GDaryaftID) AS PayGhest\r\n" +
                "WHERE FinancialYear = @FinancialYear AND TotPrice - ISNULL(PayGhest.PaidPrice, 0) > 0";

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = cmdStr;
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            IDataReader iDataReader = cmd.ExecuteReader();
            List<DaryaftModel> Daryafts = new List<DaryaftModel>();
            while (iDataReader.Read())
            {
                DaryaftModel df = ConvertDataRowToObject(iDataReader);
                if (iDataReader["RemainPrice"].ToString() != string.Empty)
                    df.RemainPrice = decimal.Parse(iDataReader["RemainPrice"].ToString());
                if (iDataReader["PaidPrice"].ToString() != string.Empty)
                    df.PaidPrice = decimal.Parse(iDataReader["PaidPrice"].ToString());

                Daryafts.Add(df);
            }
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Daryafts;
        }

        /// <summary>
        /// Totals CashPrice and FishPrice over all receipts on one exact DaryaftDate and returns
        /// them in a new model whose other properties are left unset.
        /// </summary>
        public static DaryaftModel SelectCashPosByDate(string DaryaftDate,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // An aggregate without GROUP BY always returns exactly one row, so Read() succeeds
            // even for a date with no receipts. The SUMs are then NULL, and the DBNull checks
            // below leave both prices at the model's default.
            cmd.CommandText = "SELECT SUM(CashPrice) AS CashPrice, SUM(FishPrice) AS FishPrice From View_Daryaft WHERE DaryaftDate = @DaryaftDate";
            cmd.Parameters.AddWithValue("@DaryaftDate", DaryaftDate);
            IDataReader iDataReader = cmd.ExecuteReader();

            DaryaftModel Daryaft = new DaryaftModel();
            if (iDataReader.Read())
            {
                if (iDataReader["CashPrice"] != DBNull.Value)
                    Daryaft.CashPrice = decimal.Parse(iDataReader["CashPrice"].ToString());

                if (iDataReader["FishPrice"] != DBNull.Value)
                    Daryaft.FishPrice = decimal.Parse(iDataReader["FishPrice"].ToString());
            }
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Daryaft;
        }

        /// <summary>
        /// Compares, for the users in GuCodes and a date range, amounts recorded in tblDaryaft for
        /// receipts linked to AndroidDaryaftMaster with the amounts held in AndroidDaryaftMaster
        /// itself. It returns one row per label with the first amount, the second amount and their
        /// difference.
        /// </summary>
        public static DataSet SelectByUsers(int FinancialYear,  string GuCodes, string FromDate, string ToDate,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The parameters must be added to this same command before it runs, since the returned
            // name list is spliced into the IN clauses of all eight branches below and refers to
            // those parameters.
            string GuCodeList = AddGuCodeParameters(cmd, GuCodes);
            // The first four branches fill only the first amount column and the last four only the
            // second, each with 0 in the other, and the outer GROUP BY pairs them by label.
            // Example: 500 from tblDaryaft and 520 from AndroidDaryaftMaster under one label give
            // a row of 500, 520 and -20. The AndroidDaryaftMaster branches skip rows whose
            // StatusCode is 3, and the discount branch takes only View_KasrDetail rows with
            // OperKindID 100.
            cmd.CommandText = "SELECT [شرح دریافت], SUM([مبلغ]) AS [مبلغ دریافت], SUM([مبلغ 2]) AS [مبلغ تبلت], SUM([مبلغ]) - SUM([مبلغ 2]) AS [اختلاف مبلغ] FROM\r\n" +
            "(\r\n" +
            "    SELECT  N'دریافت نقد' AS [شرح دریافت], ISNULL(SUM(ISNULL(tblDaryaft.CashPrice, 0)), 0) AS [مبلغ], 0 AS  [مبلغ 2]\r\n" +
            "    FROM   dbo.tblDaryaft INNER JOIN AndroidDaryaftMaster AS ANDR ON tblDaryaft.GDaryaftID = ANDR.GDaryaftID\r\n" +
            "    WHERE tblDaryaft.FinancialYear = @FinancialYear AND\r\n" +
			"\t    ANDR.GCreatedBy IN (" + GuCodeList + ") AND \r\n" +
			"\t    tblDaryaft.DaryaftDate BETWEEN @FromDate AND @ToDate\r\n" +
            "    UNION ALL\r\n" +
            "    SELECT  N'دریافت POS' AS [شرح دریافت], ISNULL(SUM(ISNULL(tblDaryaft.FishPrice, 0)), 0) AS [مبلغ], 0 AS  [مبلغ 2]\r\n" +
            "    FROM   dbo.tblDaryaft INNER JOIN AndroidDaryaftMaster AS ANDR ON tblDaryaft.GDaryaftID = ANDR.GDaryaftID\r\n" +
            "    WHERE tblDaryaft.FinancialYear = @FinancialYear AND\r\n" +
			"\t    ANDR.GCreatedBy IN (" + GuCodeList + ") AND \r\n" +
			"\t    tblDaryaft.DaryaftDate BETWEEN @FromDate AND @ToDate\r\n" +
            "    UNION ALL\r\n" +
            "    SELECT  N'جمع چک' AS [شرح دریافت], ISNULL(SUM(ISNULL(CheckPrice, 0)), 0) AS [مبلغ], 0 AS  [مبلغ 2]\r\n" +
            "    FROM   dbo.tblDaryaft INNER JOIN AndroidDaryaftMaster AS ANDR ON tblDaryaft.GDaryaftID = ANDR.GDaryaftID INNER JOIN \r\n" +
			"\t    tblChkd ON tblDaryaft.GDaryaftID = tblChkd.GOperID\r\n" +
            "    WHERE tblDaryaft.FinancialYear = @FinancialYear AND\r\n" +
			"\t    ANDR.GCreatedBy IN (" + GuCodeList + ") AND \r\n" +
			"\t    tblDaryaft.DaryaftDate BETWEEN @FromDate AND @ToDate\r\n" +
            "    UNION ALL\r\n" +
            "    SELECT  N'تخفیفات دریافت' AS [شرح دریافت], ISNULL(SUM(ISNULL(Price, 0)), 0) AS [مبلغ], 0 AS  [مبلغ 2]\r\n" +
            "    FROM   dbo.tblDaryaft INNER JOIN AndroidDaryaftMaster AS ANDR ON tblDaryaft.GDaryaftID = ANDR.GDaryaftID INNER JOIN\r\n" +
			"\t    View_KasrDetail ON GPardakhtDaryaftID = tblDaryaft.GDaryaftID AND OperKindID = 100\r\n" +
            "    WHERE tblDaryaft.FinancialYear = @FinancialYear AND\r\n" +
			"\t    ANDR.GCreatedBy IN (" + GuCodeList + ") AND \r\n" +
			"\t    tblDaryaft.DaryaftDate BETWEEN @FromDate AND @ToDate\r\n" +
            "    UNION ALL\r\n" +
            "    SELECT  N'دریافت نقد' AS [شرح دریافت], 0 AS  [مبلغ], SUM(ISNULL(CashPrice, 0)) AS [مبلغ 2]\r\n" +
            "    FROM   dbo.AndroidDaryaftMaster\r\n" +
            "    WHERE FinancialYear = @FinancialYear AND\r\n" +
			"\t    GCreatedBy IN (" + GuCodeList + ") AND \r\n" +
			"\t    DaryaftDate BETWEEN @FromDate AND @ToDate AND\r\n" +
            "        StatusCode <> 3\r\n" +
            "    UNION ALL\r\n" +
            "    SELECT  N'دریافت POS' AS [شرح دریافت], 0 AS  [مبلغ], SUM(ISNULL(FishPrice, 0)) AS [مبلغ 2]\r\n" +
            "    FROM   dbo.AndroidDaryaftMaster\r\n" +
            "    WHERE FinancialYear = @FinancialYear AND\r\n" +
			"\t    GCreatedBy IN (" + GuCodeList + ") AND \r\n" +
			"\t    DaryaftDate BETWEEN @FromDate AND @ToDate AND\r\n" +
            "        StatusCode <> 3\r\n" +
            "    UNION ALL\r\n" +
            "    SELECT  N'جمع چک' AS [شرح دریافت], 0 AS  [مبلغ], ISNULL(SUM(ISNULL(ChequePrice, 0)), 0) AS [مبلغ 2]\r\n" +
            "    FROM   dbo.AndroidDaryaftMaster AS ANDR INNER JOIN \r\n" +
			"\t    AndroidDaryaftChequeDetail ON ANDR.GDaryaftID = AndroidDaryaftChequeDetail.GDaryaftID\r\n" +
            "    WHERE FinancialYear = @FinancialYear AND\r\n" +
			"\t    GCreatedBy IN (" + GuCodeList + ") AND \r\n" +
			"\t    DaryaftDate BETWEEN @FromDate AND @ToDate AND\r\n" +
            "        StatusCode <> 3\r\n" +
            "    UNION ALL\r\n" +
            "    SELECT  N'تخفیفات دریافت' AS [شرح دریافت], 0 AS  [مبلغ], ISNULL(SUM(ISNULL(Discount, 0)), 0) AS [مبلغ 2]\r\n" +
            "    FROM   dbo.AndroidDaryaftMaster AS ANDR\r\n" +
            "    WHERE FinancialYear = @FinancialYear AND\r\n" +
			"\t    GCreatedBy IN (" + GuCodeList + ") AND \r\n" +
			"\t    DaryaftDate BETWEEN @FromDate AND @ToDate AND\r\n" +
            "        StatusCode <> 3) AS T1\r\n" +
            "GROUP BY [شرح دریافت]";

            // Only the year and the date bounds are added here; the user codes were bound earlier
            // by AddGuCodeParameters.
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);

            DataSet ds = DpaConnectionManager.ExecuteDataset(cmd);
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return ds;
        }

        /// <summary>
        /// Adds up, as one decimal, what the first four branches of SelectByUsers count for the
        /// same users but with DaryaftDate strictly before FromDate. Cash, POS, cheques and
        /// discounts are all summed into one figure.
        /// </summary>
        public static decimal SelectBeforDaryaftByUsers(int FinancialYear,  string GuCodes, string FromDate,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            string GuCodeList = AddGuCodeParameters(cmd, GuCodes);
            // Each branch is an aggregate without GROUP BY wrapped in ISNULL(..., 0), so the union
            // always has four non-NULL rows and the outer SUM is never NULL. Example: 100 cash, 50
            // POS, no cheques and 10 discount give 160.
            cmd.CommandText = "SELECT SUM(ISNULL([مبلغ], 0)) AS [مبلغ دریافت] FROM\r\n" +
            "(\r\n" +
            "    SELECT  N'دریافت نقد' AS [شرح دریافت], ISNULL(SUM(ISNULL(tblDaryaft.CashPrice, 0)), 0) AS [مبلغ]\r\n" +
            "    FROM   dbo.tblDaryaft INNER JOIN AndroidDaryaftMaster AS ANDR ON tblDaryaft.GDaryaftID = ANDR.GDaryaftID\r\n" +
            "    WHERE tblDaryaft.FinancialYear = @FinancialYear AND\r\n" +
			"\t    ANDR.GCreatedBy IN (" + GuCodeList + ") AND \r\n" +
			"\t    tblDaryaft.DaryaftDate < @FromDate\r\n" +
            "    UNION ALL\r\n" +
            "    SELECT  N'دریافت POS' AS [شرح دریافت], ISNULL(SUM(ISNULL(tblDaryaft.FishPrice, 0)), 0) AS [مبلغ]\r\n" +
            "    FROM   dbo.tblDaryaft INNER JOIN AndroidDaryaftMaster AS ANDR ON tblDaryaft.GDaryaftID = ANDR.GDaryaftID\r\n" +
            "    WHERE tblDaryaft.FinancialYear = @FinancialYear AND\r\n" +
			"\t    ANDR.GCreatedBy IN (" + GuCodeList + ") AND \r\n" +
			"\t    tblDaryaft.DaryaftDate < @FromDate\r\n" +
            "    UNION ALL\r\n" +
            "    SELECT  N'جمع چک' AS [شرح دریافت], ISNULL(SUM(ISNULL(CheckPrice, 0)), 0) AS [مبلغ]\r\n" +
            "    FROM   dbo.tblDaryaft INNER JOIN AndroidDaryaftMaster AS ANDR ON tblDaryaft.GDaryaftID = ANDR.GDaryaftID INNER JOIN \r\n" +
			"\t    tblChkd ON tblDaryaft.GDaryaftID = tblChkd.GOperID\r\n" +
            "    WHERE tblDaryaft.FinancialYear = @FinancialYear AND\r\n" +
			"\t    ANDR.GCreatedBy IN (" + GuCodeList + ") AND \r\n" +
			"\t    tblDaryaft.DaryaftDate < @FromDate\r\n" +
            "    UNION ALL\r\n" +
            "    SELECT  N'تخفیفات دریافت' AS [شرح دریافت], ISNULL(SUM(ISNULL(Price, 0)), 0) AS [مبلغ]\r\n" +
            "    FROM   dbo.tblDaryaft INNER JOIN AndroidDaryaftMaster AS ANDR ON tblDaryaft.GDaryaftID = ANDR.GDaryaftID INNER JOIN\r\n" +
			"\t    View_KasrDetail ON GPardakhtDaryaftID = tblDaryaft.GDaryaftID AND OperKindID = 100\r\n" +
            "    WHERE tblDaryaft.FinancialYear = @FinancialYear AND\r\n" +
			"\t    ANDR.GCreatedBy IN (" + GuCodeList + ") AND \r\n" +
			"\t    tblDaryaft.DaryaftDate < @FromDate) AS T1";

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            // The scalar's text is parsed back to decimal. This works because the outer SUM above
            // always yields a value.
            decimal Var = decimal.Parse(cmd.ExecuteScalar().ToString());

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Var;
        }

        /// <summary>
        /// Sets SentStatusCode on one receipt, which is what SelectAll filters on.
        /// </summary>
        public static void UpdateSentStatus(Guid GDaryaftID, int SentStatusCode,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "UPDATE TblDaryaft SET SentStatusCode = @SentStatusCode WHERE GDaryaftID = @GDaryaftID";
            cmd.Parameters.AddWithValue("@GDaryaftID", GDaryaftID);
            // 0 is stored as NULL instead of 0, so rows reset this way match SelectAll's
            // "SentStatusCode IS NULL" branch again.
            if (SentStatusCode == 0)
                cmd.Parameters.AddWithValue("@SentStatusCode", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@SentStatusCode", SentStatusCode);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Copies one receipt into another database reached by the given connection string, using
        /// its own connection and neither DpaConnectionManager nor any transaction.
        /// </summary>
        public static void InsertInOtherDB(DaryaftModel Daryaft,
            string DestinationSqlConnectionString)
        {
            // The IF NOT EXISTS guard on GDaryaftID makes a repeated call for the same receipt do
            // nothing, so the copy can be retried. SentStatusCode is written as NULL in the
            // destination, and CanChangePrice and IsOffline are left to the destination table.
            string cmdStr = "IF NOT EXISTS (SELECT TOP 1 1 FROM tblDaryaft WHERE GDaryaftID = @GDaryaftID)\r\n" +
            "BEGIN\r\n" +
            "    INSERT INTO [tblDaryaft] ([GDaryaftID], [RegDate], [DaryaftNo], [DaryaftDate], [TotPrice], [CashPrice], [GCashID], [Description], [GBankID], \r\n" +
            "        [FishPrice], [FishNo], [DaryaftKind], [FinancialYear], [GCurrencyTypeIDNaghd], [CurrencyPriceNaghd], [CurrencyRateNaghd], [GCurrencyTypeIDBank], \r\n" +
            "        [CurrencyPriceBank], [CurrencyRateBank], [AtfNo], [GSanadID], [GCompanyID], [OtherGAccID], [OtherGTafzilID], [OtherGTafzilID5], \r\n" +
            "        [OtherGTafzilID6], [GCurrencyTypeIDOther], [CurrencyRateOther], [SentStatusCode], [GPreFactorMasterId], [CreatedBy], [CreatedDate]) VALUES(\r\n" +
            "        @GDaryaftID, @RegDate, @DaryaftNo, @DaryaftDate, @TotPrice, @CashPrice, @GCashID, @Description, @GBankID, @FishPrice, @FishNo, @DaryaftKind, \r\n" +
            "        @FinancialYear, @GCurrencyTypeIDNaghd, @CurrencyPriceNaghd, @CurrencyRateNaghd, @GCurrencyTypeIDBank, @CurrencyPriceBank, @CurrencyRateBank, \r\n" +
            "        @AtfNo, @GSanadID, @GCompanyID, @OtherGAccID, @OtherGTafzilID, @OtherGTafzilID5, @OtherGTafzilID6, @GCurrencyTypeIDOther, @CurrencyRateOther, \r\n" +
            "        NULL, @GPreFactorMasterId, @CreatedBy, @CreatedDate)\r\n" +
            "END\r\n";

            // The connection is opened before the parameters are added; that order does not
            // matter, because nothing is sent until ExecuteNonQuery.
            SqlConnection cn = new SqlConnection(DestinationSqlConnectionString);
            SqlCommand cmd = cn.CreateCommand();
            cmd.CommandText = cmdStr;
            cn.Open();

            cmd.Parameters.AddWithValue("@GDaryaftID", Daryaft.GDaryaftID);
            cmd.Parameters.AddWithValue("@RegDate", Daryaft.RegDate);
            cmd.Parameters.AddWithValue("@DaryaftNo", Daryaft.DaryaftNo);
            cmd.Parameters.AddWithValue("@DaryaftDate", Daryaft.DaryaftDate);
            cmd.Parameters.AddWithValue("@TotPrice", Daryaft.TotPrice);
            cmd.Parameters.AddWithValue("@CashPrice", Daryaft.CashPrice);
            cmd.Parameters.AddWithValue("@GCashID", Daryaft.GCashID);
            cmd.Parameters.AddWithValue("@Description", Daryaft.Description);
            cmd.Parameters.AddWithValue("@GBankID", Daryaft.GBankID);
            cmd.Parameters.AddWithValue("@FishPrice", Daryaft.FishPrice);
            cmd.Parameters.AddWithValue("@FishNo", Daryaft.FishNo);
            cmd.Parameters.AddWithValue("@DaryaftKind", Daryaft.DaryaftKind);
            cmd.Parameters.AddWithValue("@FinancialYear", Daryaft.FinancialYear);
            cmd.Parameters.AddWithValue("@GCurrencyTypeIDNaghd", Daryaft.GCurrencyTypeIDNaghd);
            cmd.Parameters.AddWithValue("@CurrencyPriceNaghd", Daryaft.CurrencyPriceNaghd);
            cmd.Parameters.AddWithValue("@CurrencyRateNaghd", Daryaft.CurrencyRateNaghd);
            cmd.Parameters.AddWithValue("@GCurrencyTypeIDBank", Daryaft.GCurrencyTypeIDBank);
            cmd.Parameters.AddWithValue("@CurrencyPriceBank", Daryaft.CurrencyPriceBank);
            cmd.Parameters.AddWithValue("@CurrencyRateBank", Daryaft.CurrencyRateBank);
            cmd.Parameters.AddWithValue("@AtfNo", Daryaft.AtfNo);
            cmd.Parameters.AddWithValue("@GSanadID", Daryaft.GSanadID);
            cmd.Parameters.AddWithValue("@GCompanyID", Daryaft.GCompanyID);
            cmd.Parameters.AddWithValue("@OtherGAccID", Daryaft.OtherGAccID);
            cmd.Parameters.AddWithValue("@OtherGTafzilID", Daryaft.OtherGTafzilID);
            cmd.Parameters.AddWithValue("@OtherGTafzilID5", Daryaft.OtherGTafzilID5);
            cmd.Parameters.AddWithValue("@OtherGTafzilID6", Daryaft.OtherGTafzilID6);
            cmd.Parameters.AddWithValue("@GCurrencyTypeIDOther", Daryaft.GCurrencyTypeIDOther);
            cmd.Parameters.AddWithValue("@CurrencyRateOther", Daryaft.CurrencyRateOther);
            cmd.Parameters.AddWithValue("@GPreFactorMasterId", Daryaft.GPreFactorMasterId);
            cmd.Parameters.AddWithValue("@CreatedBy", Daryaft.CreatedBy);
            cmd.Parameters.AddWithValue("@CreatedDate", Daryaft.CreatedDate);
            cmd.ExecuteNonQuery();
            cn.Close();
        }
    }
}
