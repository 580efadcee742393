/*
 * Reads and writes rows of tblSubDetailGroup and the small Mahiat table, and turns reader rows
 * into SubDetailGroupModel objects through one shared mapper. Nearly every method follows the same
 * pattern: it gets a command from DpaConnectionManager.ConfigureCommand using the optional
 * connection, transaction and database name. It then sets parameterised SQL, runs it, closes any
 * reader, and hands the command's connection and the transaction back to CloseConnection.
 * InsertToOtherDB is the exception: it opens its own connection from a connection string. Lookups
 * return an empty model, an empty list, Guid.Empty or an empty string when nothing matches, rather
 * than null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data;
using System.Data.SqlClient;

using JalnovoAccModel;
using DPA.CommonLibrary;

namespace CaldaNia
{
    /// <summary>
    /// Holds only static methods and no fields, so calls share no state beyond the connection and
    /// transaction a caller passes in.
    /// </summary>
    public sealed class SubDetailGroupDAL 
    {
        /// <summary>
        /// Maps the current reader row by column name, so any query passed here must return every
        /// column read below. Extra columns are ignored.
        /// </summary>
        private static SubDetailGroupModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            SubDetailGroupModel em = new SubDetailGroupModel();
            // int.Parse and the Guid constructor throw if the column is NULL, because DBNull
            // converts to an empty string.
            em.SubDetailID = int.Parse(iDataReader["SubDetailID"].ToString());
            em.GSubDetailID = new Guid(iDataReader["GSubDetailID"].ToString());
            em.GDetailID = new Guid(iDataReader["GDetailID"].ToString());
            // String columns go through ToString, so a NULL name, description, status or code
            // becomes an empty string rather than null.
            em.SubDetailName = iDataReader["SubDetailName"].ToString();
            em.Description = iDataReader["Description"].ToString();
            em.Status = iDataReader["Status"].ToString();
            em.SubDetailCode = iDataReader["SubDetailCode"].ToString();
            // A NULL CostKindID leaves the model's default value in place instead of failing in
            // int.Parse.
            if (iDataReader["CostKindID"] != DBNull.Value)
                em.CostKindID = int.Parse(iDataReader["CostKindID"].ToString());
            return em;
        }

        /// <summary>
        /// Creates a new row whose key is generated on the server, and returns that key. The
        /// caller's transaction, if any, covers the insert.
        /// </summary>
        public static Guid Insert(Guid GdetailID, string subDetailName, string description, string status, string subDetailCode, int CostKindID, Guid gCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // NEWID is set inside the batch and selected back as the single result, so
            // ExecuteScalar receives the new key without a second query.
            string SQLQuery = @"DECLARE @GSubDetailID uniqueidentifier
SET @GSubDetailID = NEWID()
INSERT INTO tblSubDetailGroup ([GDetailID], [GSubDetailID], [SubDetailName], [Description], [Status], [SubDetailCode], GCompanyID, CostKindID)
        VALUES (@GDetailId, @GSubDetailID, @SubDetailName, @Description, @Status, @SubDetailCode, @GCompanyID, @CostKindID) 
SELECT @GSubDetailID as ID ";

            sqlCommand.CommandText = SQLQuery;

            sqlCommand.Parameters.AddWithValue("@GDetailID", GdetailID);
            sqlCommand.Parameters.AddWithValue("@SubDetailName", subDetailName);
            sqlCommand.Parameters.AddWithValue("@Description", description);
            sqlCommand.Parameters.AddWithValue("@Status", status);
            sqlCommand.Parameters.AddWithValue("@SubDetailCode", subDetailCode);
            sqlCommand.Parameters.AddWithValue("@CostKindID", CostKindID);
            sqlCommand.Parameters.AddWithValue("@GCompanyID", gCompanyID);

            // ExecuteScalar returns the first column of the first row, which is the ID selected at
            // the end of the batch.
            Guid GSubDetailID = new Guid(sqlCommand.ExecuteScalar().ToString());

            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return GSubDetailID;
        }

        /// <summary>
        /// Stamps the row's LastTicDate with the database server's clock, not the client's. A
        /// missing key updates nothing and raises no error.
        /// </summary>
        public static void UpdateTic(Guid GSubDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            string SQLQuery = @"update tblSubDetailGroup SET [LastTicDate] =  GETDATE()
             WHERE [GSubDetailID] = @GSubDetailID ";

            sqlCommand.CommandText = SQLQuery;

            sqlCommand.Parameters.AddWithValue("@GSubDetailID", GSubDetailID);
            sqlCommand.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

        }

        /// <summary>
        /// Loads one row together with its parent group's DetailName and GroupTypeCode. If the key
        /// is not found, it returns a fresh, unfilled model rather than null, so callers cannot
        /// test for null.
        /// </summary>
        public static SubDetailGroupModel Select(Guid GsubDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The INNER JOIN drops a row whose GDetailID has no match in tblDetailGroup, which
            // then reads as not found.
            string SQLQuery = @"SELECT Sdtl.*, Dtl.DetailName, Dtl.GroupTypeCode
FROM [tblSubDetailGroup] AS Sdtl INNER JOIN 
	tblDetailGroup AS Dtl ON Sdtl.GDetailID = Dtl.GDetailID
WHERE [GSubDetailID] = @GSubDetailID";

            sqlCommand.CommandText = SQLQuery;

            sqlCommand.Parameters.AddWithValue("@GSubDetailID", GsubDetailID);

            IDataReader iDataReader = sqlCommand.ExecuteReader();
            SubDetailGroupModel em = new SubDetailGroupModel();

            if (iDataReader.Read())
            {
                em = ConvertDataRowToObject(iDataReader);
                em.DetailName = iDataReader["DetailName"].ToString();
                // GroupTypeCode is parsed as an int, so a NULL in the parent row throws here.
                em.GroupTypeCode = int.Parse(iDataReader["GroupTypeCode"].ToString());
            }
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return em;
        }

        /// <summary>
        /// Lists the rows under one detail group. A non-empty GuCode switches the source from the
        /// base table to the SubDetailGroup table function with that code as its argument.
        /// </summary>
        public static List<SubDetailGroupModel> SelectByDetailID(Guid GDetailId, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            string SQLQuery = @"SELECT * FROM dbo.tblSubDetailGroup WHERE [GDetailID] = @GDetailID";
            // Guid.Empty means no code was given. Only in that case does the plain table query
            // stay, and the @GuCode parameter is not added.
            if (GuCode != new Guid())
            {
                SQLQuery = @"SELECT * FROM dbo.SubDetailGroup(@GuCode) WHERE [GDetailID] = @GDetailID";
                sqlCommand.Parameters.AddWithValue("@GuCode", GuCode);
            }

            sqlCommand.CommandText = SQLQuery;

            // The parameter is named @GDetailId while the SQL says @GDetailID. SQL Server matches
            // them because of its usual case-insensitive collation.
            sqlCommand.Parameters.AddWithValue("@GDetailId", GDetailId);

            IDataReader iDataReader = sqlCommand.ExecuteReader();
            List<SubDetailGroupModel> lstEM = new List<SubDetailGroupModel>();

            while (iDataReader.Read())
                lstEM.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return lstEM;
        }

        /// <summary>
        /// Changes name, description, status, code and cost kind of the row with GsubDetailID. The
        /// parent group of the row is left as it is.
        /// </summary>
        public static void Update(Guid GdetailID, Guid GsubDetailID, string subDetailName,
            string description, string status, string subDetailCode, int CostKindID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string modQuery = @"UPDATE tblSubDetailGroup SET [SubDetailName] = @SubDetailName, [Description] = @Description , [Status] = @Status, 
                              [SubDetailCode] = @SubDetailCode, CostKindID = @CostKindID WHERE [GSubDetailID] = @GSubDetailID";

            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = modQuery;

            sqlCommand.Parameters.AddWithValue("@GSubDetailID", GsubDetailID);
            sqlCommand.Parameters.AddWithValue("@SubDetailName", subDetailName);
            sqlCommand.Parameters.AddWithValue("@Description", description);
            sqlCommand.Parameters.AddWithValue("@Status", status);
            sqlCommand.Parameters.AddWithValue("@SubDetailCode", subDetailCode);
            sqlCommand.Parameters.AddWithValue("@CostKindID", CostKindID);

            sqlCommand.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
        }

        /// <summary>
        /// Deletes one row by key. This method makes no check that the row is still referenced.
        /// DarayeGardesh and HaveRecOrd are the methods here that look for such references.
        /// </summary>
        public static void Delete(Guid GsubDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string SQLQuery = @"DELETE FROM tblSubDetailGroup Where GSubDetailID = @GSubDetailID ";

            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = SQLQuery;
            sqlCommand.Parameters.AddWithValue("@GSubDetailID", GsubDetailID);

            sqlCommand.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
        }

        /// <summary>
        /// Returns true when some other row, with a different GSubDetailID, already has the model's
        /// SubDetailCode. The code is checked across all groups, not only the model's own group.
        /// </summary>
        public static bool SelectBySubDetailID(SubDetailGroupModel subDetailM, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            string SQLQuery = @"SELECT * FROM tblSubDetailGroup WHERE SubDetailCode = @SubDetailCode AND GSubDetailID != @GSubDetailID";

            sqlCommand.CommandText = SQLQuery;

            sqlCommand.Parameters.AddWithValue("@SubDetailCode", subDetailM.SubDetailCode);
            sqlCommand.Parameters.AddWithValue("@GSubDetailID", subDetailM.GSubDetailID);

            IDataReader iDataReader = sqlCommand.ExecuteReader();

            bool retorna = false;

            // Only the existence of a first row matters. Its columns are never read.
            if (iDataReader.Read())
                retorna = true;
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return retorna;
        }


        /// <summary>
        /// Reports where a sub-detail key is still referenced, returning one ErrorEntity per kind
        /// of place found. An empty list means none of the tables below mention the key.
        /// </summary>
        public static List<ErrorEntity> DarayeGardesh(Guid GSubDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Each branch takes at most one row and carries only a fixed Persian label. UNION then
            // removes duplicate labels, so the Cash and tblAccountNo branches that share a label
            // yield one entry. For example, a key used both as GDarTafzilID and as GTafzilID5 in
            // Cash produces a single entry.
            string SQLQuery = @"SELECT Top 1 N'سند حسابداری' AS OperName FROM tblSanadRad WHERE GSubDetailID = @GSubDetailID Or GSubDetailID5 = @GSubDetailID Or GSubDetailID6 = @GSubDetailID UNION 
SELECT Top 1 N'رسید انبار' AS OperName FROM tblReceiptStock WHERE GCustID = @GSubDetailID Or GTafzil5Id = @GSubDetailID Or GTafzil6Id = @GSubDetailID UNION 
SELECT Top 1 N'حواله انبار' AS OperName FROM tblOrderStock WHERE GTafzilID = @GSubDetailID Or GTafzilID5 = @GSubDetailID Or GTafzilID6 = @GSubDetailID UNION 
SELECT Top 1 N'تنخواه دار' AS OperName FROM TanKhah WHERE GTafzilID = @GSubDetailID Or GTafzilID5 = @GSubDetailID Or GTafzilID6 = @GSubDetailID UNION 
SELECT Top 1 N'صندوق' AS OperName FROM Cash WHERE GDarTafzilID = @GSubDetailID Or GDarTafzilID5 = @GSubDetailID Or GDarTafzilID6 = @GSubDetailID UNION 
SELECT Top 1 N'صندوق' AS OperName FROM Cash WHERE GTafzilID = @GSubDetailID Or GTafzilID5 = @GSubDetailID Or GTafzilID6 = @GSubDetailID UNION 
SELECT Top 1 N'حساب بانکی' AS OperName FROM tblAccountNo WHERE GAccSubDetailID4 = @GSubDetailID Or GAccSubDetailID5 = @GSubDetailID Or GAccSubDetailID6 = @GSubDetailID UNION 
SELECT Top 1 N'حساب بانکی' AS OperName FROM tblAccountNo WHERE GDarjSubDetailID4 = @GSubDetailID Or GDarjSubDetailID5 = @GSubDetailID Or GDarjSubDetailID6 = @GSubDetailID UNION 
SELECT Top 1 N'حساب بانکی' AS OperName FROM tblAccountNo WHERE GBankSubDetailID4 = @GSubDetailID Or GBankSubDetailID5 = @GSubDetailID Or GBankSubDetailID6 = @GSubDetailID UNION 
SELECT Top 1 N'انبار' AS OperName FROM tblInv WHERE GTafzilID = @GSubDetailID Or GTafzilID5 = @GSubDetailID Or GTafzilID6 = @GSubDetailID UNION 
SELECT Top 1 N'چک دریافتی' AS OperName FROM tblChkd WHERE GSubDetailId_Dar = @GSubDetailID Or GSubDetailId_Par = @GSubDetailID UNION 
SELECT Top 1 N'فاکتور فروش' AS OperName FROM SaleFactorMaster WHERE GSubDetailID4 = @GSubDetailID Or GSubDetailID5 = @GSubDetailID";

            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = SQLQuery;

            sqlCommand.Parameters.AddWithValue("@GSubDetailID", GSubDetailID);

            IDataReader iDataReader = sqlCommand.ExecuteReader();
            List<ErrorEntity> lstEM = new List<ErrorEntity>();
            while (iDataReader.Read())
            {
                ErrorEntity em = new ErrorEntity();
                em.EName = iDataReader["OperName"].ToString();
                // Every entry gets the same fixed Persian description. Only EName tells the
                // entries apart.
                em.EDesc = "تفصیلی انتخاب شده استفاده شده است.";
                lstEM.Add(em);
            }
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return lstEM;
        }

        /// <summary>
        /// Proposes the next numeric code for a detail group, as one more than the highest existing
        /// code, zero-padded to the length of the group's MaxSubDetailCode. It returns an empty
        /// string when the result falls outside the group's range or the query fails.
        /// </summary>
        public static string MaxSubDetailCode(DetailGroupModel DetailGroup, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Without GROUP BY the aggregate always yields one row, and ISNULL falls back to the
            // minimum when the group has no rows. HAVING then removes that row when the candidate
            // is outside the min..max range. Example: codes 0001 and 0007 with min 0001 and max
            // 9999 give 7+1=8, which is in range, and PadLeft(4) makes it "0008".
            string SQLQuery = @"SELECT ISNULL(MAX(CAST(SubDetailCode AS Bigint)) + 1, @MinSubDetailCode) AS SubDetailCode
                               FROM  dbo.tblSubDetailGroup  WHERE GDetailID = @GDetailID
                               HAVING ISNULL(MAX(CAST(SubDetailCode AS BIGINT)) + 1, @MinSubDetailCode) BETWEEN @MinSubDetailCode AND @MaxSubDetailCode";

            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = SQLQuery;

            sqlCommand.Parameters.AddWithValue("@GDetailID", DetailGroup.GDetailID);
            sqlCommand.Parameters.AddWithValue("@MaxSubDetailCode", DetailGroup.MaxSubDetailCode);
            sqlCommand.Parameters.AddWithValue("@MinSubDetailCode", DetailGroup.MinSubDetailCode);

            string SubDetailCode = "";
            try
            {
                object result = sqlCommand.ExecuteScalar();
                // A null result means HAVING filtered the row out, which is the range-exceeded
                // case, and the method returns an empty string.
                if (result != null)
                    SubDetailCode = result.ToString().PadLeft(DetailGroup.MaxSubDetailCode.Length, '0');

            }
            catch
            {
            }

            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return SubDetailCode;
        }


        /// <summary>
        /// Updates the row if GSubDetailID exists, otherwise inserts a new one, and returns the key
        /// of the affected row. On insert the passed key is discarded and replaced by a new NEWID,
        /// so the return value must be used as the row's key.
        /// </summary>
        public static Guid UpdateOrInsert(Guid GDetailID, Guid GSubDetailID, string SubDetailCode, string SubDetailName, string Description, Guid gCompanyID,
            string Status = "1", SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The update branch changes only code, name and status. Description, group and company
            // are set only when a row is inserted.
            string SQLQuery = @"IF EXISTS (SELECT TOP 1 1 FROM tblSubDetailGroup WHERE GSubDetailID = @GSubDetailID) 
BEGIN 
    UPDATE tblSubDetailGroup SET SubDetailCode = @SubDetailCode, SubDetailName = @SubDetailName, [Status] = @Status
    WHERE GSubDetailID = @GSubDetailID
    SELECT @GSubDetailID AS ID 
    END ELSE BEGIN
        --Declare @GSubDetailID uniqueidentifier
        SET @GSubDetailID = NEWID()
        INSERT INTO tblSubDetailGroup ([GDetailID], [GSubDetailID], [SubDetailName], [Description], [Status], [SubDetailCode], GCompanyID)
        VALUES (@GDetailId, @GSubDetailID, @SubDetailName, @Description, @Status, @SubDetailCode, @GCompanyID) 
    SELECT @GSubDetailID AS ID 
END";

            sqlCommand.CommandText = SQLQuery;

            sqlCommand.Parameters.AddWithValue("@GDetailId", GDetailID);
            sqlCommand.Parameters.AddWithValue("@GSubDetailID", GSubDetailID);
            sqlCommand.Parameters.AddWithValue("@SubDetailCode", SubDetailCode);
            sqlCommand.Parameters.AddWithValue("@SubDetailName", SubDetailName);
            sqlCommand.Parameters.AddWithValue("@Description", Description);
            sqlCommand.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            sqlCommand.Parameters.AddWithValue("@Status", Status);

            // Both branches end with SELECT of the key, so ExecuteScalar always has a value to
            // convert here.
            Guid GSubDetailId = new Guid(sqlCommand.ExecuteScalar().ToString());

            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return GSubDetailId;
        }

        /// <summary>
        /// Returns true if any other row, excluding the one with GSubdetailID, already uses the
        /// code. This duplicates the test in SelectBySubDetailID but takes plain values, and TOP 1
        /// 1 fetches no columns.
        /// </summary>
        public static bool SelectTekrarCode(string subDetailCode, Guid GSubdetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string SQLQuery = @"SELECT TOP 1 1 FROM tblSubDetailGroup WHERE subDetailCode = @subDetailCode AND GSubdetailID != @GSubdetailID";

            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = SQLQuery;

            sqlCommand.Parameters.AddWithValue("@subDetailCode", subDetailCode);
            sqlCommand.Parameters.AddWithValue("@GSubdetailID", GSubdetailID);

            IDataReader iDataReader = sqlCommand.ExecuteReader();

            bool retorna = iDataReader.Read();

            iDataReader.Close();

            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return retorna;
        }

        /// <summary>
        /// Finds an active row (Status '1') with the given code whose group is linked to account
        /// GAccID in Coding2DetailGroup. Rows come from the fun_SubDetailGroup function filtered by
        /// GuCode. It returns an empty model when nothing matches.
        /// </summary>
        public static SubDetailGroupModel SelectByCodeRecord(string subDetailCode, Guid GAccID, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            string SQLQuery = @"SELECT Sdtl.*
FROM  dbo.Coding2DetailGroup INNER JOIN dbo.fun_SubDetailGroup(@GuCode) AS Sdtl ON dbo.Coding2DetailGroup.GDetailID = Sdtl.GDetailID
WHERE dbo.Coding2DetailGroup.GAccID = @GAccID AND SubDetailCode = @SubDetailCode AND Sdtl.Status = '1'";

            sqlCommand.CommandText = SQLQuery;

            sqlCommand.Parameters.AddWithValue("@SubDetailCode", subDetailCode);
            sqlCommand.Parameters.AddWithValue("@GAccID", GAccID);
            sqlCommand.Parameters.AddWithValue("@GuCode", GuCode);

            IDataReader iDataReader = sqlCommand.ExecuteReader();

            SubDetailGroupModel em = new SubDetailGroupModel();
            // If several rows match, only the first one the server returns is mapped.
            if (iDataReader.Read())
                em = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return em;
        }

        /// <summary>
        /// Looks up a code across the whole table, with no status, group or account filter. It
        /// returns the first match or an empty model.
        /// </summary>
        public static SubDetailGroupModel SelectByCodeRecord(string subDetailCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            string SQLQuery = @"SELECT * FROM tblSubDetailGroup WHERE SubDetailCode = @SubDetailCode";

            sqlCommand.CommandText = SQLQuery;

            sqlCommand.Parameters.AddWithValue("@SubDetailCode", subDetailCode);

            IDataReader iDataReader = sqlCommand.ExecuteReader();

            SubDetailGroupModel em = new SubDetailGroupModel();
            if (iDataReader.Read())
                em = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return em;
        }

        /// <summary>
        /// Reads GYearMonthDetailID from the first row of tblOrganDesc, or returns Guid.Empty when
        /// the table is empty.
        /// </summary>
        public static Guid SelectOrganDesYearMonth(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            string SQLQuery = @"SELECT GYearMonthDetailID FROM tblOrganDesc";

            sqlCommand.CommandText = SQLQuery;

            IDataReader iDataReader = sqlCommand.ExecuteReader();
            Guid GyearMonthDetailID = new Guid();

            if (iDataReader.Read())
                GyearMonthDetailID = new Guid(iDataReader["GYearMonthDetailID"].ToString());

            iDataReader.Dispose();
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return GyearMonthDetailID;
        }

        /// <summary>
        /// Resolves a code within one detail group to its key, or Guid.Empty when no row matches.
        /// </summary>
        public static Guid SelectByDetailID_SubDetailCode(Guid GDetailID, string SubDetailCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            Guid returnValue = Guid.Empty;

            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            string SQLQuery = @"select GSubDetailID from tblSubDetailGroup Where SubDetailCode=@SubDetailCode AND GDetailID = @GDetailID";

            sqlCommand.CommandText = SQLQuery;

            sqlCommand.Parameters.AddWithValue("@SubDetailCode", SubDetailCode);
            sqlCommand.Parameters.AddWithValue("@GDetailID", GDetailID);

            IDataReader iDataReader = sqlCommand.ExecuteReader();

            if (iDataReader.Read())
                returnValue = new Guid(iDataReader["GSubdetailID"].ToString());
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return returnValue;
        }

        /// <summary>
        /// Copies models into another database given by a full connection string, outside any
        /// caller transaction. Each model is inserted if its key is missing, otherwise only its
        /// code and name are updated.
        /// </summary>
        public static void InsertToOtherDB(List<SubDetailGroupModel> LstSubDtlGroup, string DestinationSqlConnectionString)
        {
            string InsertQuery = @"IF NOT EXISTS (SELECT TOP 1 1 FROM tblSubDetailGroup WHERE GSubDetailID = @GSubDetailID)
BEGIN
    INSERT INTO tblSubDetailGroup (SubDetailName, Description, Status, SubDetailCode, CostKindID, GSubDetailID, GDetailID, GCostKindID) 
    VALUES (@SubDetailName, @Description, @Status, @SubDetailCode, @CostKindID, @GSubDetailID, @GDetailID, @GCostKindID)
END
ELSE
BEGIN
	UPDATE tblSubDetailGroup SET 
		SubDetailCode = @SubDetailCode, SubDetailName = @SubDetailName
	WHERE GSubDetailID = @GSubDetailID
END";

            // This connection is private to the method and closed at the end. It is never shared
            // with DpaConnectionManager.
            SqlConnection SqlConnectionMy = new SqlConnection(DestinationSqlConnectionString);
            SqlCommand sqlCommand = SqlConnectionMy.CreateCommand();
            sqlCommand.CommandText = InsertQuery;

            SqlConnectionMy.Open();

            foreach (SubDetailGroupModel SubDetailGroup in LstSubDtlGroup)
            {
                // One command is reused for every model, so the previous model's parameters must
                // be cleared before adding the next set.
                sqlCommand.Parameters.Clear();

                // The names have no @ prefix. SqlClient adds it when binding, so they still match
                // @SubDetailName and the rest in the SQL.
                sqlCommand.Parameters.AddWithValue("SubDetailName", SubDetailGroup.SubDetailName);
                sqlCommand.Parameters.AddWithValue("Description", SubDetailGroup.Description);
                sqlCommand.Parameters.AddWithValue("Status", SubDetailGroup.Status);
                sqlCommand.Parameters.AddWithValue("SubDetailCode", SubDetailGroup.SubDetailCode);
                sqlCommand.Parameters.AddWithValue("CostKindID", SubDetailGroup.CostKindID);

                sqlCommand.Parameters.AddWithValue("GSubDetailID", SubDetailGroup.GSubDetailID);
                sqlCommand.Parameters.AddWithValue("GDetailID", SubDetailGroup.GDetailID);
                sqlCommand.Parameters.AddWithValue("GCostKindID", SubDetailGroup.GCostKindID);

                sqlCommand.ExecuteNonQuery();
            }

            SqlConnectionMy.Close();
        }

        /// <summary>
        /// Upserts the model under its own key. Unlike UpdateOrInsert, the caller's GSubDetailID is
        /// kept on insert. The update changes only code and name, and an inserted row always gets
        /// status '1'.
        /// </summary>
        public static void InsertUpdate(SubDetailGroupModel SubDtlGroup, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string InsertQuery = @"IF EXISTS (SELECT TOP 1 1 FROM tblSubDetailGroup WHERE GSubDetailID = @GSubDetailID) 
                                BEGIN 
                                UPDATE tblSubDetailGroup SET SubDetailCode = @SubDetailCode, SubDetailName = @SubDetailName WHERE GSubDetailID = @GSubDetailID
                                END ELSE BEGIN
                                    INSERT INTO tblSubDetailGroup ([GDetailID], [GSubDetailID], [SubDetailName], [Description], [Status], [SubDetailCode], GCompanyID)
                                    VALUES (@GDetailId, @GSubDetailID, @SubDetailName, @Description, '1', @SubDetailCode, @GCompanyID) 
                                END";

            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = InsertQuery;

            sqlCommand.Parameters.Clear();

            sqlCommand.Parameters.AddWithValue("@GSubDetailID", SubDtlGroup.GSubDetailID);
            sqlCommand.Parameters.AddWithValue("@GDetailID", SubDtlGroup.GDetailID);
            sqlCommand.Parameters.AddWithValue("@SubDetailName", SubDtlGroup.SubDetailName);

            sqlCommand.Parameters.AddWithValue("@Description", SubDtlGroup.Description);
            sqlCommand.Parameters.AddWithValue("@Status", SubDtlGroup.Status);
            sqlCommand.Parameters.AddWithValue("@SubDetailCode", SubDtlGroup.SubDetailCode);
            sqlCommand.Parameters.AddWithValue("@GCompanyID", SubDtlGroup.GCompanyID);

            sqlCommand.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
        }

        /// <summary>
        /// Returns one page of 100 changed rows for syncing, ordered by code. A row counts as
        /// changed when SyncLastUpdate lists its key with a date at or after LastUpdatedDate.
        /// </summary>
        public static List<SubDetailGroupModel> SelectByPartition(int i, string LastUpdatedDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The first branch takes rows that have a tblCustomer record. The second takes rows
            // whose group's GroupTypeCode is not 1. ROW_NUMBER then numbers the combined set so
            // the outer WHERE can cut out one page.
            string SQLQuery = @"SELECT * FROM (
	SELECT ROW_NUMBER() OVER (ORDER BY SubDetailCode) AS RowNumer, *
	FROM (	SELECT tblSubDetailGroup.*
			FROM   tblSubDetailGroup INNER JOIN tblCustomer ON dbo.tblSubDetailGroup.GSubDetailID = dbo.tblCustomer.GSubDetailID
			WHERE tblSubDetailGroup.GSubDetailID IN (SELECT GOperId FROM SyncLastUpdate WHERE LastUpdatedDate >= @LastUpdatedDate)
			UNION ALL
			SELECT tblSubDetailGroup.*
			FROM   tblSubDetailGroup INNER JOIN tblDetailGroup ON dbo.tblSubDetailGroup.GDetailID = dbo.tblDetailGroup.GDetailID
			WHERE  dbo.tblDetailGroup.GroupTypeCode <> 1 
                AND GSubDetailID IN (SELECT GOperId FROM SyncLastUpdate WHERE LastUpdatedDate >= @LastUpdatedDate)) AS SbDtlGroup) AS KKala
WHERE RowNumer BETWEEN @FromCode AND @ToCode";

            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = SQLQuery;
            // Page i covers row numbers i*100+1 through (i+1)*100. For example, i=0 gives 1..100
            // and i=2 gives 201..300. An index past the end returns an empty list.
            sqlCommand.Parameters.AddWithValue("@FromCode", (i * 100) + 1);
            sqlCommand.Parameters.AddWithValue("@ToCode", (i + 1) * 100);
            sqlCommand.Parameters.AddWithValue("@LastUpdatedDate", LastUpdatedDate);

            IDataReader iDataReader = sqlCommand.ExecuteReader();
            List<SubDetailGroupModel> lstEM = new List<SubDetailGroupModel>();

            while (iDataReader.Read())
                lstEM.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();

            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return lstEM;
        }

        /// <summary>
        /// Returns rows whose key appears in the GSubDetailID5 or GSubDetailID6 column of any
        /// tblChange row.
        /// </summary>
        public static List<SubDetailGroupModel> SelectAllByTblChange(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string SQLQuery = @"SELECT * FROM tblSubDetailGroup 
WHERE GSubDetailId IN (SELECT ISNULL(GSubDetailID5, '00000000-0000-0000-0000-000000000000') FROM tblChange)
   OR GSubDetailId IN (SELECT ISNULL(GSubDetailID6, '00000000-0000-0000-0000-000000000000') FROM tblChange)";

            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = SQLQuery;

            IDataReader iDataReader = sqlCommand.ExecuteReader();
            List<SubDetailGroupModel> LstSubDetailGroup = new List<SubDetailGroupModel>();

            while (iDataReader.Read())
                LstSubDetailGroup.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();

            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return LstSubDetailGroup;
        }

        /// <summary>
        /// Moves the listed rows to detail group GDetailID. GSubDetailIDs is a comma-separated list
        /// whose items may carry spaces and single quotes.
        /// </summary>
        public static void ChangeDetailGroupID(Guid GDetailID, string GSubDetailIDs, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            List<string> idParameters = new List<string>();
            // A null list is treated as empty. Each item is trimmed of spaces, then quotes, then
            // spaces again, so " 'abc…' " parses the same as "abc…".
            foreach (string part in (GSubDetailIDs ?? string.Empty).Split(','))
            {
                Guid gSubDetailID;
                // Items that do not parse as a Guid are silently skipped. Each valid one gets its
                // own numbered parameter, @GSubDetailID0, @GSubDetailID1 and so on, instead of
                // being pasted into the SQL.
                if (Guid.TryParse(part.Trim().Trim('\'').Trim(), out gSubDetailID))
                {
                    string parameterName = "@GSubDetailID" + idParameters.Count;
                    sqlCommand.Parameters.AddWithValue(parameterName, gSubDetailID);
                    idParameters.Add(parameterName);
                }
            }

            // With no valid IDs the list becomes IN (NULL), which matches no row, so the statement
            // runs and changes nothing.
            string SQLQuery = @"UPDATE tblSubDetailGroup SET [GDetailID] = @GDetailID WHERE [GSubDetailID] IN (" + (idParameters.Count > 0 ? string.Join(", ", idParameters) : "NULL") + ")";

            sqlCommand.CommandText = SQLQuery;

            sqlCommand.Parameters.AddWithValue("@GDetailID", GDetailID);

            sqlCommand.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
        }

        /// <summary>
        /// Counts warehouse receipts, orders and FOKalaOrder rows that use the key. It returns an
        /// empty string when all three are zero, otherwise a three-line text with a Persian label
        /// per count.
        /// </summary>
        public static string HaveRecOrd(Guid GSubdetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Plain UNION would merge identical rows, but two branch rows can only be equal when
            // both are (0,0,0), so the sums are unaffected. Without GROUP BY the outer SUM always
            // returns one row, which the unchecked Read below relies on.
            string SQLQuery = @"SELECT SUM(RCount) AS RCount, SUM(OCount) AS OCount, SUM(FCount) AS FCount
FROM (
	SELECT COUNT(*) AS RCount, 0 AS OCount, 0 AS FCount
	FROM   dbo.tblReceiptStock
	WHERE  GCustID = @GSubdetailID
	UNION 
	SELECT 0, COUNT(*), 0
	FROM   dbo.tblOrderStock
	WHERE  GTafzilID = @GSubdetailID
	UNION 
	SELECT 0, 0, COUNT(*)
	FROM   dbo.FOKalaOrder
	WHERE  GSubDetailID = @GSubdetailID) AS Anbar";

            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = SQLQuery;

            sqlCommand.Parameters.AddWithValue("@GSubdetailID", GSubdetailID);

            IDataReader iDataReader = sqlCommand.ExecuteReader();
            iDataReader.Read();

            int Rcount = int.Parse(iDataReader["RCount"].ToString());
            int Ocount = int.Parse(iDataReader["OCount"].ToString());
            int Fcount = int.Parse(iDataReader["FCount"].ToString());

            iDataReader.Close();

            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            string retVal = "";
            // Example: 2 receipts, 0 orders and 1 FOKalaOrder give a total of 3, so the text lists
            // 2, 0 and 1 on separate lines joined by CRLF.
            if (Rcount + Ocount + Fcount > 0)
                retVal = "رسید انبار: " + Rcount.ToString() + "\r\nحواله انبار: " + Ocount.ToString() + "\r\nسفارشات خارجی: " + Fcount.ToString();

            return retVal;
        }

        /// <summary>
        /// Lists active rows for lookups with their group name, ordered by code. Each optional
        /// filter is switched off by its default: 0 for GroupTypeCode and LevelCode, Guid.Empty for
        /// GDetailID and GAccID.
        /// </summary>
        public static List<SubDetailGroupModel> SelectAllForLookup(Guid GuCode = new Guid(),
            Aplus SystemType = Aplus.Kharid, Guid GDetailID = new Guid(), Guid GAccID = new Guid(),
            int LevelCode = 0, int GroupTypeCode = 0, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // DISTINCT collapses the copies produced when the LEFT JOIN finds several
            // Coding2DetailGroup links for one group. The GDetailID filter excludes that group
            // rather than selecting it.
            string SQLQuery = @"SELECT DISTINCT dtlg.DetailName, Sdtl.* 
FROM tblSubDetailGroup AS Sdtl INNER JOIN 
	tblDetailGroup AS dtlg ON Sdtl.GDetailID = dtlg.GDetailID LEFT OUTER JOIN 
	Coding2DetailGroup AS C2DG ON C2DG.GDetailID = dtlg.GDetailID
WHERE Sdtl.[Status] = '1'
  AND (GroupTypeCode = @GroupTypeCode OR @GroupTypeCode = 0)
  AND (Sdtl.GDetailID <> @GDetailID OR @GDetailID IS NULL)
  AND (LevelCode = @LevelCode OR @LevelCode = 0)
  AND (GAccID = @GAccID OR @GAccID IS NULL)
ORDER BY SubDetailCode";

            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // With a code, the Forosh system type reads rows through the SubDetailGroup function.
            // Every other system type keeps the base table and restricts the groups through the
            // fun_DetailGroup function instead.
            if (GuCode != new Guid())
            {
                if (SystemType == Aplus.Forosh)
                    SQLQuery = @"SELECT DISTINCT dtlg.DetailName, Sdtl.* 
FROM dbo.SubDetailGroup(@GuCode) AS Sdtl INNER JOIN 
	tblDetailGroup AS dtlg ON Sdtl.GDetailID = dtlg.GDetailID LEFT OUTER JOIN 
	Coding2DetailGroup AS C2DG ON C2DG.GDetailID = dtlg.GDetailID
WHERE Sdtl.[Status] = '1'
  AND (GroupTypeCode = @GroupTypeCode OR @GroupTypeCode = 0)
  AND (Sdtl.GDetailID <> @GDetailID OR @GDetailID IS NULL)
  AND (LevelCode = @LevelCode OR @LevelCode = 0)
  AND (GAccID = @GAccID OR @GAccID IS NULL)
ORDER BY SubDetailCode";
                else
                    SQLQuery = @"SELECT DISTINCT DetailName, Sdtl.* 
FROM dbo.tblSubDetailGroup AS Sdtl INNER JOIN 
    dbo.fun_DetailGroup(@GuCode) AS dtlg ON Sdtl.GDetailID = dtlg.GDetailID LEFT OUTER JOIN 
	Coding2DetailGroup AS C2DG ON C2DG.GDetailID = dtlg.GDetailID
WHERE Sdtl.[Status] = '1'
  AND (GroupTypeCode = @GroupTypeCode OR @GroupTypeCode = 0)
  AND (Sdtl.GDetailID <> @GDetailID OR @GDetailID IS NULL)
  AND (LevelCode = @LevelCode OR @LevelCode = 0)
  AND (GAccID = @GAccID OR @GAccID IS NULL)
ORDER BY SubDetailCode";

                sqlCommand.Parameters.AddWithValue("@GuCode", GuCode);
            }

            sqlCommand.CommandText = SQLQuery;
            // Guid.Empty is sent as DBNull so that the "@GDetailID IS NULL" branch in the SQL
            // turns the filter off. The same mapping applies to GAccID below.
            if (GDetailID != new Guid())
                sqlCommand.Parameters.AddWithValue("@GDetailID", GDetailID);
            else
                sqlCommand.Parameters.AddWithValue("@GDetailID", DBNull.Value);
            sqlCommand.Parameters.AddWithValue("@GroupTypeCode", GroupTypeCode);
            sqlCommand.Parameters.AddWithValue("@LevelCode", LevelCode);
            if (GAccID != new Guid())
                sqlCommand.Parameters.AddWithValue("@GAccID", GAccID);
            else
                sqlCommand.Parameters.AddWithValue("@GAccID", DBNull.Value);

            IDataReader iDataReader = sqlCommand.ExecuteReader();
            List<SubDetailGroupModel> lstEM = new List<SubDetailGroupModel>();

            while (iDataReader.Read())
            {
                SubDetailGroupModel em = ConvertDataRowToObject(iDataReader);
                em.DetailName = iDataReader["DetailName"].ToString();
                lstEM.Add(em);
            }
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return lstEM;
        }

        /// <summary>
        /// Lists every row whose group is returned by fun_DetailGroup for the given code, adding
        /// each row's group name and type code.
        /// </summary>
        public static List<SubDetailGroupModel> SelectAll(Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string SQLQuery = @"SELECT DISTINCT dtlg.DetailName, dtlg.GroupTypeCode, dtlg.MaxSubDetailCode, dtlg.MinSubDetailCode, Sdtl.* 
FROM dbo.tblSubDetailGroup AS Sdtl INNER JOIN dbo.fun_DetailGroup(@GuCode) AS dtlg ON Sdtl.GDetailID = dtlg.GDetailID
ORDER BY SubDetailCode";

            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = SQLQuery;
            sqlCommand.Parameters.AddWithValue("@GuCode", GuCode);
            IDataReader iDataReader = sqlCommand.ExecuteReader();
            List<SubDetailGroupModel> lstEM = new List<SubDetailGroupModel>();

            while (iDataReader.Read())
            {
                SubDetailGroupModel em = ConvertDataRowToObject(iDataReader);
                em.GroupTypeCode = int.Parse(iDataReader["GroupTypeCode"].ToString());
                em.DetailName = iDataReader["DetailName"].ToString();
                lstEM.Add(em);
            }
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return lstEM;
        }

        #region Mahiat

        /// <summary>
        /// Lists the Mahiat entries joined to their sub-detail rows and group names. An entry whose
        /// key has no row in tblSubDetailGroup or whose group is missing is left out by the inner
        /// joins.
        /// </summary>
        public static List<MahiatModel> SelectAll_Mahiat(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string SQLQuery = @"SELECT dbo.Mahiat.MahiatId, dbo.Mahiat.GSubdetailId, Sdtl.SubDetailCode, Sdtl.SubDetailName, Dtlg.DetailName
FROM dbo.tblSubDetailGroup AS Sdtl INNER JOIN
     dbo.tblDetailGroup AS Dtlg ON Sdtl.GDetailID = Dtlg.GDetailID INNER JOIN
     dbo.Mahiat ON Sdtl.GSubDetailID = dbo.Mahiat.GSubdetailId";

            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = SQLQuery;
            IDataReader iDataReader = sqlCommand.ExecuteReader();
            List<MahiatModel> lstEM = new List<MahiatModel>();

            while (iDataReader.Read())
            {
                MahiatModel em = new MahiatModel();
                em.MahiatId = int.Parse(iDataReader["MahiatId"].ToString());
                // The column is selected as GSubdetailId and read here as GSubDetailID. The
                // reader's case-insensitive fallback finds it.
                em.GSubdetailID = new Guid(iDataReader["GSubDetailID"].ToString());
                em.SubdetailName = iDataReader["SubDetailName"].ToString();
                em.DetailName = iDataReader["DetailName"].ToString();
                em.SubdetailCode = iDataReader["SubDetailCode"].ToString();

                lstEM.Add(em);
            }
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return lstEM;

        }

        /// <summary>
        /// Adds a Mahiat entry for each model unless one already exists for its key. Repeated calls
        /// with the same list therefore add no duplicates, and all inserts run on the caller's
        /// connection and transaction.
        /// </summary>
        public static void Insert_Mahiat(List<SubDetailGroupModel> LstSubDetailGroup, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string InsertQuery = @"IF NOT EXISTS (SELECT TOP 1 1 FROM [dbo].[Mahiat] WHERE [GSubdetailId] = @GSubdetailId)
    INSERT INTO [dbo].[Mahiat] ([GSubdetailId]) VALUES (@GSubdetailId)";

            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = InsertQuery;

            foreach (SubDetailGroupModel SubDetailGroup in LstSubDetailGroup)
            {
                // The command is reused across the loop, so the previous key's parameter is
                // cleared before the next one is added.
                sqlCommand.Parameters.Clear();
                sqlCommand.Parameters.AddWithValue("@GSubDetailID", SubDetailGroup.GSubDetailID);
                sqlCommand.ExecuteNonQuery();
            }

            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
        }

        /// <summary>
        /// Removes the Mahiat entries for each given key. The sub-detail rows themselves stay in
        /// tblSubDetailGroup.
        /// </summary>
        public static void Delete_Mahiat(List<MahiatModel> lstMahiat, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string DeleteQuery = @"DELETE FROM [dbo].[Mahiat] WHERE [GSubdetailId] = @GSubdetailId";

            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = DeleteQuery;

            foreach (MahiatModel Mahiat in lstMahiat)
            {
                sqlCommand.Parameters.Clear();
                sqlCommand.Parameters.AddWithValue("@GSubdetailId", Mahiat.GSubdetailID);
                sqlCommand.ExecuteNonQuery();
            }

            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
        }

        #endregion
    }
}
