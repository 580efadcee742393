/*
 * Reads and writes cash records, mapping rows of the View_Cash view into CashModel objects and
 * writing to the Cash table through stored procedures or inline SQL. Most methods follow the same
 * path: they get a command from DorsanexConnectionManager.ConfigureCommand using the caller's
 * optional connection, transaction and database name, run it, and map each row through
 * ConvertDataRowToObject. They then close the reader and hand the connection and transaction to
 * CloseConnection. The duplicate checks look for other cash rows with the same account and
 * sub-ledger ids. The copy methods push a list of models into another database, either over a
 * fresh connection built from a connection string or over the configured command.
 */
using JalnovoAccModel;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

namespace CaldaNia
{
  /// <summary>
  /// Holds no fields and no state; every member is static, so all context comes from the
  /// connection, transaction and database name each caller passes in.
  /// </summary>
  public sealed class CashDAL
    {
        #region Attribute
        /// <summary>
        /// Maps the reader's current row into a new CashModel by column name, so any query passed
        /// in must expose every column read here; a missing column makes the indexer throw. CashID,
        /// GCashID, GAccID and GAccDarID are parsed without a null check, so a database null in any
        /// of them makes the parse throw.
        /// </summary>
        static CashModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            CashModel mdl = new CashModel();
            // Values go through ToString and back through Parse. For a decimal such as 1500.25,
            // the text produced and the text parsed both use the current culture, so the value
            // round-trips.
            mdl.CashID = int.Parse(iDataReader["CashID"].ToString());
            mdl.GCashID = new Guid(iDataReader["GCashID"].ToString());
            mdl.CashName = iDataReader["CashName"].ToString();
            // Nullable columns are guarded with a DBNull test; when the column is null the model
            // property is simply not assigned.
            if (!(iDataReader["FirstPrice"] == DBNull.Value)) mdl.FirstPrice = decimal.Parse(iDataReader["FirstPrice"].ToString());
            if (!(iDataReader["CurrentPrice"] == DBNull.Value)) mdl.CurrentPrice = decimal.Parse(iDataReader["CurrentPrice"].ToString());

            mdl.GAccID = new Guid(iDataReader["GAccID"].ToString());
            if (!(iDataReader["GTafzilID"] == DBNull.Value)) mdl.GTafzilID = new Guid(iDataReader["GTafzilID"].ToString());
            if (!(iDataReader["GTafzilID5"] == DBNull.Value)) mdl.GTafzilID5 = new Guid(iDataReader["GTafzilID5"].ToString());
            if (!(iDataReader["GTafzilID6"] == DBNull.Value)) mdl.GTafzilID6 = new Guid(iDataReader["GTafzilID6"].ToString());


            mdl.GAccDarID = new Guid(iDataReader["GAccDarID"].ToString());
            if (!(iDataReader["GDarTafzilID"] == DBNull.Value)) mdl.GDarTafzilID = new Guid(iDataReader["GDarTafzilID"].ToString());
            if (!(iDataReader["GDarTafzilID5"] == DBNull.Value)) mdl.GDarTafzilID5 = new Guid(iDataReader["GDarTafzilID5"].ToString());
            if (!(iDataReader["GDarTafzilID6"] == DBNull.Value)) mdl.GDarTafzilID6 = new Guid(iDataReader["GDarTafzilID6"].ToString());


            // Code and name columns are copied without a null check, so a database null here
            // yields DBNull's ToString result rather than an exception.
            mdl.AccCode = iDataReader["AccCode"].ToString();
            mdl.AccDarCode = iDataReader["AccDarCode"].ToString();

            mdl.DarTafzilCode = iDataReader["DarTafzilCode"].ToString();
            mdl.DarTafzilCode5 = iDataReader["DarTafzilCode5"].ToString();
            mdl.DarTafzilCode6 = iDataReader["DarTafzilCode6"].ToString();

            mdl.TafzilCode = iDataReader["TafzilCode"].ToString();
            mdl.TafzilCode5 = iDataReader["TafzilCode5"].ToString();
            mdl.TafzilCode6 = iDataReader["TafzilCode6"].ToString();
            mdl.AccName = iDataReader["AccName"].ToString();
            mdl.AccDarName = iDataReader["AccDarName"].ToString();

            // The Vakh groups follow the same pattern: only the id is null-checked, while the code
            // and name are copied as text.
            if (!(iDataReader["GAccVakhId"] == DBNull.Value)) mdl.GAccVakhId = new Guid(iDataReader["GAccVakhId"].ToString());
            mdl.AccVakhCode = iDataReader["AccVakhCode"].ToString();
            mdl.AccVakhName = iDataReader["AccVakhName"].ToString();

            if (!(iDataReader["GVakhTafzilId"] == DBNull.Value)) mdl.GVakhTafzilId = new Guid(iDataReader["GVakhTafzilId"].ToString());
            mdl.VakhTafzilCode = iDataReader["VakhTafzilCode"].ToString();
            mdl.VakhTafzilName = iDataReader["VakhTafzilName"].ToString();

            if (!(iDataReader["GVakhTafzilId5"] == DBNull.Value)) mdl.GVakhTafzilId5 = new Guid(iDataReader["GVakhTafzilId5"].ToString());
            mdl.VakhTafzilCode5 = iDataReader["VakhTafzilCode5"].ToString();
            mdl.VakhTafzilName5 = iDataReader["VakhTafzilName5"].ToString();



            if (!(iDataReader["GVakhTafzilId6"] == DBNull.Value)) mdl.GVakhTafzilId6 = new Guid(iDataReader["GVakhTafzilId6"].ToString());
            mdl.VakhTafzilCode6 = iDataReader["VakhTafzilCode6"].ToString();
            mdl.VakhTafzilName6 = iDataReader["VakhTafzilName6"].ToString();
            // GCompanyID is optional on read, unlike the two required account ids above.
            if (!(iDataReader["GCompanyID"] == DBNull.Value)) mdl.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());

            return mdl;
        }
        #endregion

        #region Insert
        /// <summary>
        /// Runs usp_CashInsert and returns the Guid the procedure yields as its scalar result. The
        /// positional order puts gCompanyID before GVakhTafzilId6, so callers passing arguments by
        /// position must match that order.
        /// </summary>
        public static Guid Insert(
            string cashName, decimal firstPrice, decimal currentPrice,
            Guid GaccID, Guid GtafzilID, Guid GtafzilID5, Guid GtafzilID6, Guid GaccDarID, Guid GdarTafzilID, Guid GdarTafzilID5, Guid GdarTafzilID6,
            Guid GAccVakhId, Guid GVakhTafzilId, Guid gCompanyID, Guid GVakhTafzilId6,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_CashInsert";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@CashName", cashName);
            cmd.Parameters.AddWithValue("@FirstPrice", firstPrice);
            cmd.Parameters.AddWithValue("@CurrentPrice", currentPrice);
            cmd.Parameters.AddWithValue("@GAccID", GaccID);
            cmd.Parameters.AddWithValue("@GTafzilID", GtafzilID);
            cmd.Parameters.AddWithValue("@GTafzilID5", GtafzilID5);
            cmd.Parameters.AddWithValue("@GTafzilID6", GtafzilID6);
            cmd.Parameters.AddWithValue("@GAccDarID", GaccDarID);
            cmd.Parameters.AddWithValue("@GDarTafzilID", GdarTafzilID);
            cmd.Parameters.AddWithValue("@GDarTafzilID5", GdarTafzilID5);
            cmd.Parameters.AddWithValue("@GDarTafzilID6", GdarTafzilID6);

            cmd.Parameters.AddWithValue("@GAccVakhId", GAccVakhId);
            cmd.Parameters.AddWithValue("@GVakhTafzilId", GVakhTafzilId);
            cmd.Parameters.AddWithValue("@GVakhTafzilId6", GVakhTafzilId6);
            cmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            Guid ret;
            // ExecuteScalar returns the first column of the first row. If the procedure returns no
            // row, the result is null and the ToString call throws before the Guid is built.
            ret = new Guid(cmd.ExecuteScalar().ToString());
            // The transaction is passed along so CloseConnection can decide how to treat a
            // connection that belongs to a caller's transaction.
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return ret;
        }

        #endregion

        #region Select
        /// <summary>
        /// Returns the first View_Cash row for the id, or null when nothing matches.
        /// </summary>
        public static CashModel Select(Guid GcashID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM View_Cash Where GCashID = @GCashID ";
            cmd.Parameters.AddWithValue("@GCashID", GcashID);
            IDataReader iDataReader = cmd.ExecuteReader();

            CashModel cash = null;
            // Only the first row is mapped; any further rows with the same id are ignored.
            if (iDataReader.Read())
            {
                cash = ConvertDataRowToObject(iDataReader);
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return cash;
        }

        #endregion

        #region SelectAll
        /// <summary>
        /// Returns every View_Cash row in the order the database yields them; an empty view gives
        /// an empty list, not null.
        /// </summary>
        public static List<CashModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM View_Cash";
            IDataReader iDataReader = cmd.ExecuteReader();
            List<CashModel> applist = new List<CashModel>();
            while (iDataReader.Read())
            {
                applist.Add(ConvertDataRowToObject(iDataReader));
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return applist;
        }
        //replication
        public static List<CashModel> SelectAll(string LastUpdatedDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Replication overload: returns only cash rows whose id appears in SyncLastUpdate with
            // a LastUpdatedDate at or after the given value. The date is sent as a string, so SQL
            // Server must be able to convert its format. A cash with several sync rows still
            // appears once because of the IN filter.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM View_Cash WHERE GCashID IN (SELECT GOperId FROM SyncLastUpdate WHERE LastUpdatedDate >= @LastUpdatedDate)";
            cmd.Parameters.AddWithValue("@LastUpdatedDate", LastUpdatedDate);

            IDataReader iDataReader = cmd.ExecuteReader();
            List<CashModel> applist = new List<CashModel>();
            while (iDataReader.Read())
            {
                applist.Add(ConvertDataRowToObject(iDataReader));
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return applist;
        }
        #endregion

        #region Update
        /// <summary>
        /// Runs usp_CashUpdate for the given id. It takes no company parameter, so the company id
        /// can't be changed through this call.
        /// </summary>
        public static void Update(
            Guid GcashID, string cashName, decimal firstPrice, decimal currentPrice,
            Guid GaccID, Guid GtafzilID, Guid GtafzilID5, Guid GtafzilID6, Guid GaccDarID, Guid GdarTafzilID, Guid GdarTafzilID5, Guid GdarTafzilID6,
            Guid GAccVakhId, Guid GVakhTafzilId, Guid GVakhTafzilId6,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_CashUpdate";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@GCashID", GcashID);
            cmd.Parameters.AddWithValue("@CashName", cashName);
            cmd.Parameters.AddWithValue("@FirstPrice", firstPrice);
            cmd.Parameters.AddWithValue("@CurrentPrice", currentPrice);
            cmd.Parameters.AddWithValue("@GAccID", GaccID);
            cmd.Parameters.AddWithValue("@GTafzilID", GtafzilID);
            cmd.Parameters.AddWithValue("@GTafzilID5", GtafzilID5);
            cmd.Parameters.AddWithValue("@GTafzilID6", GtafzilID6);
            cmd.Parameters.AddWithValue("@GAccDarID", GaccDarID);
            cmd.Parameters.AddWithValue("@GDarTafzilID", GdarTafzilID);
            cmd.Parameters.AddWithValue("@GDarTafzilID5", GdarTafzilID5);
            cmd.Parameters.AddWithValue("@GDarTafzilID6", GdarTafzilID6);

            cmd.Parameters.AddWithValue("@GAccVakhId", GAccVakhId);
            cmd.Parameters.AddWithValue("@GVakhTafzilId", GVakhTafzilId);
            cmd.Parameters.AddWithValue("@GVakhTafzilId6", GVakhTafzilId6);
            // The affected-row count is discarded, so an unknown id raises no error here.
            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        #endregion

        #region Delete
        /// <summary>
        /// Deletes from the Cash table itself rather than the view; an id with no row is a silent
        /// no-op.
        /// </summary>
        public static void Delete(Guid GcashID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sqlText = "Delete From Cash Where GCashID = @GCashID";

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = sqlText;
            cmd.Parameters.AddWithValue("@GCashID", GcashID);
            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        #endregion

        #region LookUp
        /// <summary>
        /// Builds a list for selection controls: a placeholder entry comes first, and every
        /// View_Cash row follows it.
        /// </summary>
        public static List<CashModel> SelectAllForLookUp(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlComm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlComm.CommandText = "SELECT * FROM View_Cash ";
            IDataReader iDataReader = sqlComm.ExecuteReader();

            List<CashModel> lstCmbValue = new List<CashModel>();
            // The placeholder has CashID 0, a default Guid and a fixed display name, so index 0 of
            // the list is never a real cash.
            CashModel Obj = new CashModel();
            Obj.CashID = 0;
            Obj.GCashID = new Guid();
            Obj.CashName = "انتخاب نشده";
            lstCmbValue.Add(Obj);

            while (iDataReader.Read())
            {
                lstCmbValue.Add(ConvertDataRowToObject(iDataReader));
            }

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            return lstCmbValue;
        }
        #endregion

        #region SelectByName
        /// <summary>
        /// Returns the first View_Cash row whose name equals the argument, or null. Whether the
        /// match ignores case depends on the database collation.
        /// </summary>
        public static CashModel SelectByName(
            string cashName,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            CashModel cash = null;

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "SELECT * FROM View_Cash WHERE cashName=@CashName";
            cmd.Parameters.AddWithValue("@CashName", cashName);

            IDataReader iDataReader = cmd.ExecuteReader();

            if (iDataReader.Read())
            {
                cash = ConvertDataRowToObject(iDataReader);
            }

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return cash;
        }
        #endregion

        #region DuplicateCode
        /// <summary>
        /// Returns true when another Cash row shares the same account and all three sub-ledger ids.
        /// ISNULL with newid() produces a fresh value on each evaluation, so a null on either side
        /// never matches, not even another null. For example, if row A and the model both have
        /// GAccID X and GTafzilID Y but a null GTafzilID5, they are not reported as duplicates. The
        /// GCashId test excludes the record being edited.
        /// </summary>
        public static bool DuplicateCode(CashModel mdl, SqlConnection sqlcon = null,
              SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlComm = DorsanexConnectionManager.ConfigureCommand(sqlcon,
                    sqlTran, DatabaseName);
            sqlComm.CommandText = @"SELECT TOP 1 1 FROM Cash WHERE GCashId <> ISNULL(@GCashId, newid()) AND ISNULL(GAccId, newid()) = ISNULL(@GAccId, newid()) AND ISNULL(GTafzilID, newid())
                                = ISNULL(@GTafzilID, newid()) AND ISNULL(GTafzilID5, newid()) = ISNULL(@GTafzilID5, newid()) AND ISNULL(GTafzilID6, newid()) = ISNULL(@GTafzilID6, newid())";

            sqlComm.Parameters.AddWithValue("@GCashId", mdl.GCashID);
            sqlComm.Parameters.AddWithValue("@GAccId", mdl.GAccID);
            sqlComm.Parameters.AddWithValue("@GTafzilID", mdl.GTafzilID);
            sqlComm.Parameters.AddWithValue("@GTafzilID5", mdl.GTafzilID5);
            sqlComm.Parameters.AddWithValue("@GTafzilID6", mdl.GTafzilID6);

            IDataReader iDataReader = sqlComm.ExecuteReader();
            // TOP 1 1 returns at most one row, so Read returning true means a match exists.
            bool Answer = (iDataReader.Read());
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            return Answer;
        }

        //DuplicateDarCode
        public static bool DuplicateDarCode(CashModel mdl, SqlConnection sqlcon = null,
              SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Same check as DuplicateCode, but against the Dar account columns. The parameters
            // keep the names @GAccId and @GTafzilID* while carrying the model's Dar values.
            SqlCommand sqlComm = DorsanexConnectionManager.ConfigureCommand(sqlcon,
                    sqlTran, DatabaseName);
            sqlComm.CommandText = @"SELECT TOP 1 1 FROM Cash WHERE GCashId <> ISNULL(@GCashId, newid()) AND ISNULL(GAccDarId, newid()) = ISNULL(@GAccId, newid()) AND ISNULL(GDarTafzilID, newid())
                                = ISNULL(@GTafzilID, newid()) AND ISNULL(GDarTafzilID5, newid()) = ISNULL(@GTafzilID5, newid()) AND ISNULL(GDarTafzilID6, newid()) = ISNULL(@GTafzilID6, newid())";

            sqlComm.Parameters.AddWithValue("@GCashId", mdl.GCashID);
            sqlComm.Parameters.AddWithValue("@GAccId", mdl.GAccDarID);
            sqlComm.Parameters.AddWithValue("@GTafzilID", mdl.GDarTafzilID);
            sqlComm.Parameters.AddWithValue("@GTafzilID5", mdl.GDarTafzilID5);
            sqlComm.Parameters.AddWithValue("@GTafzilID6", mdl.GDarTafzilID6);

            IDataReader iDataReader = sqlComm.ExecuteReader();
            bool Answer = (iDataReader.Read());
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            return Answer;
        }
        #endregion
        #region DependancyOnAccId
        /// <summary>
        /// Despite the Select name, this returns a bool: true when tblSanadRad holds at least one
        /// row for the account. It only tests for existence.
        /// </summary>
        public static bool SelectByAccID(Guid GAccID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT Top 1 1 FROM tblSanadRad WHERE GAccID = @GAccID";
            cmd.Parameters.AddWithValue("@GAccID", GAccID);
            IDataReader iDataReader = cmd.ExecuteReader();
            bool result = iDataReader.Read();
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }
        #endregion
        #region SelectNew
        /// <summary>
        /// Returns the first View_Cash row for the id, or null when none matches.
        /// </summary>
        public static CashModel SelectNew(Guid GcashID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            CashModel cash = null;

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "SELECT * FROM View_Cash WHERE (View_Cash.GCashID = @GCashID)";
            cmd.Parameters.AddWithValue("@GCashID", GcashID);

            IDataReader iDataReader = cmd.ExecuteReader();

            if (iDataReader.Read())
            {
                cash = ConvertDataRowToObject(iDataReader);
            }

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return cash;
        }
        #endregion

        #region SelectAllWithAccountNo
        /// <summary>
        /// you can check cash type with CashID = 1 and for account no check CashID = 2
        /// </summary>
        public static List<CashModel> SelectAllWithAccountNo(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // In a UNION the column names come from the first SELECT, so account rows are read
            // through the GCashID and CashName aliases. Only the id, name and tag are filled;
            // every other model property keeps its default.
            string sqlText = @"SELECT GCashID, CashName, 1 AS CashID FROM Cash
                                UNION ALL
                                SELECT GAccountID, AccountName, 2 AS CashID FROM tblAccountNo";

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = sqlText;
            List<CashModel> result = new List<CashModel>();

            IDataReader iDataReader = cmd.ExecuteReader();
            while (iDataReader.Read())
            {
                CashModel mdl = new CashModel();
                mdl.GCashID = new Guid(iDataReader["GCashID"].ToString());
                mdl.CashName = iDataReader["CashName"].ToString();
                // CashID here holds the 1 or 2 source tag from the query, not the stored cash
                // number.
                mdl.CashID = int.Parse(iDataReader["CashID"].ToString());
                result.Add(mdl);
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return result;
        }
        #endregion

        #region SelectByGSubDetailID
        /// <summary>
        /// Matches on GTafzilID only; the 5 and 6 levels and the Dar columns are not searched. The
        /// first matching row wins, or null is returned when none matches.
        /// </summary>
        public static CashModel SelectByGSubDetailID(Guid GSubDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sqlText = "SELECT * FROM View_Cash Where GTafzilID = @GSubDetailID";
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = sqlText;
            cmd.Parameters.AddWithValue("@GSubDetailID", GSubDetailID);
            IDataReader iDataReader = cmd.ExecuteReader();
            CashModel cash = null;
            if (iDataReader.Read())
            {
                cash = ConvertDataRowToObject(iDataReader);
            }

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return cash;
        }
        #endregion

        #region InsertToOtherDB
        /// <summary>
        /// Copies models into another database over its own connection, with no transaction. A row
        /// is inserted only when its GCashID is absent there; existing rows are left unchanged.
        /// Each row is a separate statement, so a failure partway leaves the earlier rows inserted.
        /// </summary>
        public static void InsertToOtherDB(List<CashModel> LstCash, string DestinationSqlConnectionString)
        {
            string sqlText = @"IF NOT EXISTS (SELECT TOP 1 1 FROM [Cash] WHERE [GCashID] = @GCashID) 
BEGIN 
	INSERT INTO [Cash] ([GCashID],[CashName],[FirstPrice],[CurrentPrice],[GAccID],[GTafzilID],[GTafzilID5],[GTafzilID6],
			[GAccDarID],[GDarTafzilID],[GDarTafzilID5],[GDarTafzilID6],[GAccVakhId],[GVakhTafzilId],[GVakhTafzilId6],[GCompanyID]) 
    VALUES (@GCashID,@CashName,@FirstPrice,@CurrentPrice,@GAccID,@GTafzilID,@GTafzilID5,@GTafzilID6,@GAccDarID,@GDarTafzilID,
			@GDarTafzilID5,@GDarTafzilID6,@GAccVakhId,@GVakhTafzilId, @GVakhTafzilId6, @GCompanyID)
END";
            SqlConnection destSqlConn = new SqlConnection(DestinationSqlConnectionString);
            SqlCommand destSqlCmd = destSqlConn.CreateCommand();


            destSqlCmd.CommandText = sqlText;
            destSqlConn.Open();
            foreach (CashModel mdl in LstCash)
            {
                // The same command is reused for every row, so the previous row's parameters must
                // be cleared; otherwise each parameter name would be added again.
                destSqlCmd.Parameters.Clear();
                destSqlCmd.Parameters.AddWithValue("@GCashID", mdl.GCashID);
                destSqlCmd.Parameters.AddWithValue("@CashName", mdl.CashName);
                destSqlCmd.Parameters.AddWithValue("@FirstPrice", mdl.FirstPrice);
                destSqlCmd.Parameters.AddWithValue("@CurrentPrice", mdl.CurrentPrice);

                destSqlCmd.Parameters.AddWithValue("@GAccID", mdl.GAccID);
                destSqlCmd.Parameters.AddWithValue("@GTafzilID", mdl.GTafzilID);
                destSqlCmd.Parameters.AddWithValue("@GTafzilID5", mdl.GTafzilID5);
                destSqlCmd.Parameters.AddWithValue("@GTafzilID6", mdl.GTafzilID6);

                destSqlCmd.Parameters.AddWithValue("@GAccDarID", mdl.GAccDarID);
                destSqlCmd.Parameters.AddWithValue("@GDarTafzilID", mdl.GDarTafzilID);
                destSqlCmd.Parameters.AddWithValue("@GDarTafzilID5", mdl.GDarTafzilID5);
                destSqlCmd.Parameters.AddWithValue("@GDarTafzilID6", mdl.GDarTafzilID6);

                destSqlCmd.Parameters.AddWithValue("@GAccVakhId", mdl.GAccVakhId);
                destSqlCmd.Parameters.AddWithValue("@GVakhTafzilId", mdl.GVakhTafzilId);
                destSqlCmd.Parameters.AddWithValue("@GVakhTafzilId6", mdl.GVakhTafzilId6);
                destSqlCmd.Parameters.AddWithValue("@GCompanyID", mdl.GCompanyID);
                // Runs the conditional insert for this row alone; the EXISTS check inside the SQL
                // makes repeated runs with the same list harmless.
                destSqlCmd.ExecuteNonQuery();
            }
            // The connection opened above is closed only after the whole list has been sent.
            destSqlConn.Close();
        }

        //InsertUpdate
        public static void InsertUpdate(List<CashModel> LstCash, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Upsert over the configured command, so it can join a caller's transaction. A missing
            // GCashID is inserted with all columns; an existing one is updated. The update branch
            // leaves GCompanyID as stored.
            string sqlText = @"IF NOT EXISTS (SELECT TOP 1 1 FROM [Cash] WHERE [GCashID] = @GCashID) 
BEGIN 
	INSERT INTO [Cash] ([GCashID],[CashName],[FirstPrice],[CurrentPrice],[GAccID],[GTafzilID],[GTafzilID5],[GTafzilID6],
			[GAccDarID],[GDarTafzilID],[GDarTafzilID5],[GDarTafzilID6],[GAccVakhId],[GVakhTafzilId],[GVakhTafzilId6],[GCompanyID]) 
    VALUES (@GCashID,@CashName,@FirstPrice,@CurrentPrice,@GAccID,@GTafzilID,@GTafzilID5,@GTafzilID6,@GAccDarID,@GDarTafzilID,
			@GDarTafzilID5,@GDarTafzilID6,@GAccVakhId,@GVakhTafzilId,@GVakhTafzilId6,@GCompanyID)
END
ELSE
BEGIN
    UPDATE [Cash] SET
	    [CashName] = @CashName,
	    [FirstPrice] = @FirstPrice,
	    [CurrentPrice] = @CurrentPrice,
	    [GAccID] = @GAccID,
	    [GTafzilID] = @GTafzilID,
	    [GTafzilID5] = @GTafzilID5,
	    [GTafzilID6] = @GTafzilID6,
	    [GAccDarID] = @GAccDarID,
	    [GDarTafzilID] = @GDarTafzilID,
	    [GDarTafzilID5] = @GDarTafzilID5,
	    [GDarTafzilID6] = @GDarTafzilID6,
        [GAccVakhId] = @GAccVakhId,
        [GVakhTafzilId] = @GVakhTafzilId,
        [GVakhTafzilId6] = @GVakhTafzilId6
    WHERE [GCashID] = @GCashID
END";

            // One command serves the whole list; its parameters are reset per row inside the loop.
            SqlCommand destSqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            destSqlCmd.CommandText = sqlText;

            foreach (CashModel mdl in LstCash)
            {
                destSqlCmd.Parameters.Clear();
                destSqlCmd.Parameters.AddWithValue("@GCashID", mdl.GCashID);
                destSqlCmd.Parameters.AddWithValue("@CashName", mdl.CashName);
                destSqlCmd.Parameters.AddWithValue("@FirstPrice", mdl.FirstPrice);
                destSqlCmd.Parameters.AddWithValue("@CurrentPrice", mdl.CurrentPrice);

                destSqlCmd.Parameters.AddWithValue("@GAccID", mdl.GAccID);
                destSqlCmd.Parameters.AddWithValue("@GTafzilID", mdl.GTafzilID);
                destSqlCmd.Parameters.AddWithValue("@GTafzilID5", mdl.GTafzilID5);
                destSqlCmd.Parameters.AddWithValue("@GTafzilID6", mdl.GTafzilID6);

                destSqlCmd.Parameters.AddWithValue("@GAccDarID", mdl.GAccDarID);
                destSqlCmd.Parameters.AddWithValue("@GDarTafzilID", mdl.GDarTafzilID);
                destSqlCmd.Parameters.AddWithValue("@GDarTafzilID5", mdl.GDarTafzilID5);
                destSqlCmd.Parameters.AddWithValue("@GDarTafzilID6", mdl.GDarTafzilID6);

                destSqlCmd.Parameters.AddWithValue("@GAccVakhId", mdl.GAccVakhId);
                destSqlCmd.Parameters.AddWithValue("@GVakhTafzilId", mdl.GVakhTafzilId);
                destSqlCmd.Parameters.AddWithValue("@GVakhTafzilId6", mdl.GVakhTafzilId6);
                destSqlCmd.Parameters.AddWithValue("@GCompanyID", mdl.GCompanyID);

                destSqlCmd.ExecuteNonQuery();

            }
            // Closed once after the loop, so an empty list still gets and returns a connection.
            DorsanexConnectionManager.CloseConnection(destSqlCmd.Connection, sqlTran);
        }
        #endregion

        #region SelectAllByConfig
        /// <summary>
        /// Lists the cashes linked to a configuration through ConfigCash, preceded by a placeholder
        /// marked not default. The join yields GCashID twice, but the join condition makes both
        /// values equal, so it doesn't matter which one the name indexer returns.
        /// </summary>
        public static List<CashModel> SelectAllByConfig(Guid GConfigID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlComm = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlComm.CommandText = "SELECT * FROM View_Cash INNER JOIN ConfigCash ON View_Cash.GCashID = ConfigCash.GCashID WHERE GConfigID = @GConfigID";

            sqlComm.Parameters.AddWithValue("@GConfigID", GConfigID);
            IDataReader iDataReader = sqlComm.ExecuteReader();

            List<CashModel> lstCmbValue = new List<CashModel>();
            CashModel Obj = new CashModel();
            Obj.CashID = 0;
            Obj.GCashID = new Guid();
            Obj.IsDefualt = false;
            Obj.CashName = "انتخاب نشده";
            lstCmbValue.Add(Obj);

            while (iDataReader.Read())
            {
                Obj = ConvertDataRowToObject(iDataReader);
                // IsDefualt comes from the joined ConfigCash row. A bit column's text is True or
                // False, which bool.Parse accepts; a null leaves the property at the value set by
                // the mapper.
                if (!(iDataReader["IsDefualt"] == DBNull.Value)) Obj.IsDefualt = bool.Parse(iDataReader["IsDefualt"].ToString());
                lstCmbValue.Add(Obj);
            }

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            return lstCmbValue;
        }
        #endregion

        #region Cheque
        /// <summary>
        /// Takes a comma-separated list of cheque ids and returns the cashes referenced by those
        /// cheques in tblChkd.
        /// </summary>
        public static List<CashModel> SelectAllByChkds(string GChkdIDs, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            List<string> paramNames = new List<string>();
            // A null input is treated as empty. Each piece is stripped of spaces and single
            // quotes, and blanks are skipped. For example, "'a', ,'b'" gives a bound to @GChkdID0
            // and b bound to @GChkdID2, with index 1 skipped.
            string[] ids = (GChkdIDs ?? string.Empty).Split(',');
            for (int i = 0; i < ids.Length; i++)
            {
                string id = ids[i].Trim().Trim('\'').Trim();
                if (id.Length == 0) continue;
                // Names use the original split index, so gaps can appear after skipped pieces;
                // each name is still unique.
                string paramName = "@GChkdID" + i;
                paramNames.Add(paramName);
                cmd.Parameters.AddWithValue(paramName, id);
            }
            // With no usable ids, the list becomes IN (NULL), which matches nothing, so an empty
            // list is returned instead of invalid SQL.
            string inList = paramNames.Count > 0 ? string.Join(",", paramNames) : "NULL";

            // Only generated parameter names are placed in the SQL text; the id values themselves
            // travel as parameters.
            string sql = "SELECT * FROM View_Cash WHERE GCashID IN (SELECT GCashID FROM tblChkd WHERE GChkdID IN (" + inList + "))";

            cmd.CommandText = sql;
            IDataReader iDataReader = cmd.ExecuteReader();

            List<CashModel> lstCash = new List<CashModel>();
            while (iDataReader.Read())
            {
                lstCash.Add(ConvertDataRowToObject(iDataReader));
            }

            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstCash;
        }
        #endregion

        /// <summary>
        /// Copies models into another database over its own connection, inserting only rows whose
        /// GCashID is absent. Rows that already exist are not modified, since the only active
        /// branch is the insert.
        /// </summary>
        public static void InsertInOtherDB(List<CashModel> LstCashes, string DestinationSqlConnectionString)
        {
            string sqlText = @"IF NOT EXISTS (SELECT TOP 1 1 FROM [Cash] WHERE [GCashID] = @GCashID) 
BEGIN 
	INSERT INTO [Cash] ([GCashID],[CashName],[FirstPrice],[CurrentPrice],[GAccID],[GTafzilID],[GTafzilID5],[GTafzilID6],
			[GAccDarID],[GDarTafzilID],[GDarTafzilID5],[GDarTafzilID6],[GAccVakhId],[GVakhTafzilId],[GVakhTafzilId6], [GCompanyID]) 
    VALUES (@GCashID,@CashName,@FirstPrice,@CurrentPrice,@GAccID,@GTafzilID,@GTafzilID5,@GTafzilID6,@GAccDarID,@GDarTafzilID,
			@GDarTafzilID5,@GDarTafzilID6,@GAccVakhId,@GVakhTafzilId, @GVakhTafzilId6, @GCompanyID)
END
--ELSE
--BEGIN
--    UPDATE [Cash] SET 
--        [CashName] = @CashName, [FirstPrice] = @FirstPrice, [CurrentPrice] = @CurrentPrice, [GAccID] = @GAccID, 
--        [GTafzilID] = @GTafzilID, [GTafzilID5] = @GTafzilID5, [GTafzilID6] = @GTafzilID6, [GAccDarID] = @GAccDarID,
--        [GDarTafzilID] = @GDarTafzilID, [GDarTafzilID5] = @GDarTafzilID5, [GDarTafzilID6] = @GDarTafzilID6,
--        [GAccVakhId] = @GAccVakhId, [GVakhTafzilId] = @GVakhTafzilId, [GCompanyID] = @GCompanyID
--   WHERE [GCashID] = @GCashID
--END";


            // The connection is created from the given string and is independent of any connection
            // or transaction held by the caller.
            SqlConnection destSqlConn = new SqlConnection(DestinationSqlConnectionString);
            SqlCommand destSqlCmd = destSqlConn.CreateCommand();

            destSqlCmd.CommandText = sqlText;
            destSqlConn.Open();
            foreach (CashModel mdl in LstCashes)
            {
                // Cleared per row, because the single command is reused for the whole list.
                destSqlCmd.Parameters.Clear();
                destSqlCmd.Parameters.AddWithValue("@GCashID", mdl.GCashID);
                destSqlCmd.Parameters.AddWithValue("@CashName", mdl.CashName);
                destSqlCmd.Parameters.AddWithValue("@FirstPrice", mdl.FirstPrice);
                destSqlCmd.Parameters.AddWithValue("@CurrentPrice", mdl.CurrentPrice);

                destSqlCmd.Parameters.AddWithValue("@GAccID", mdl.GAccID);
                destSqlCmd.Parameters.AddWithValue("@GTafzilID", mdl.GTafzilID);
                destSqlCmd.Parameters.AddWithValue("@GTafzilID5", mdl.GTafzilID5);
                destSqlCmd.Parameters.AddWithValue("@GTafzilID6", mdl.GTafzilID6);

                destSqlCmd.Parameters.AddWithValue("@GAccDarID", mdl.GAccDarID);
                destSqlCmd.Parameters.AddWithValue("@GDarTafzilID", mdl.GDarTafzilID);
                destSqlCmd.Parameters.AddWithValue("@GDarTafzilID5", mdl.GDarTafzilID5);
                destSqlCmd.Parameters.AddWithValue("@GDarTafzilID6", mdl.GDarTafzilID6);

                destSqlCmd.Parameters.AddWithValue("@GAccVakhId", mdl.GAccVakhId);
                destSqlCmd.Parameters.AddWithValue("@GVakhTafzilId", mdl.GVakhTafzilId);
                destSqlCmd.Parameters.AddWithValue("@GVakhTafzilId6", mdl.GVakhTafzilId6);
                destSqlCmd.Parameters.AddWithValue("@GCompanyID", mdl.GCompanyID);
                destSqlCmd.ExecuteNonQuery();
            }
            // Closed only after every row has been sent; an exception in the loop skips this line.
            destSqlConn.Close();
        }
    }
}
