/*
 * Reads and writes representative rows of the Vizitor table. Stored procedures handle the basic
 * insert, select, update and delete, and inline SQL handles the sub-detail join, next-code
 * generation, duplicate and reference checks, sync export and upserts. Apart from InsertToOtherDB,
 * which opens its own connection from a connection string, each method gets its command from
 * DorsanexConnectionManager.ConfigureCommand. Each such method ends by passing the command's
 * connection and sqlTran to CloseConnection. Every method that returns VizitorModel objects builds
 * them through ConvertDataRowToObject, so each of those queries must return all the columns that
 * mapper reads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using JalnovoAccModel;
using System.Data.SqlClient;

namespace CaldaNia
{
    /// <summary>
    /// Data access for representative records. Every method takes an optional connection,
    /// transaction and database name and passes them to DorsanexConnectionManager.ConfigureCommand,
    /// so a caller can enlist several calls in one transaction.
    /// </summary>
    public sealed class VizitorDAL
    {
        #region Methods
        /// <summary>
        /// Maps the current reader row to a VizitorModel by column name, so column order in the
        /// result set does not matter but every named column must be present. VisitorID goes
        /// through int.Parse and the two GUID columns through the Guid constructor, so a DBNull in
        /// any of them becomes an empty string and throws a FormatException. DBNull in a text
        /// column simply becomes an empty string.
        /// </summary>
        private static VizitorModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            VizitorModel obj = new VizitorModel();
            obj.VisitorID =
                int.Parse(iDataReader["VisitorID"].ToString());
            obj.GVisitorID =
                new Guid(iDataReader["GVisitorID"].ToString());
            obj.VizitorCode =
                iDataReader["VizitorCode"].ToString();

            obj.VizitorName =
                iDataReader["VizitorName"].ToString();
            obj.GSubDetailID =
                new Guid(iDataReader["GSubDetailID"].ToString());
            obj.Vasighe =
                iDataReader["Vasighe"].ToString();
            obj.Mobile =
                iDataReader["Mobile"].ToString();
            obj.Fax =
                iDataReader["Fax"].ToString();
            obj.Phone =
                iDataReader["Phone"].ToString();
            obj.Address =
                iDataReader["Address"].ToString();
            // Active is the only guarded column; when it is DBNull the model keeps whatever
            // default VizitorModel gives it.
            if (iDataReader["Active"] != null && iDataReader["Active"] != DBNull.Value)
                obj.Active =
                    bool.Parse(iDataReader["Active"].ToString());

            return obj;
        }

        /// <summary>
        /// Creates a record through usp_VizitorInsert and returns the key the procedure produces.
        /// Active defaults to true when the caller omits it.
        /// </summary>
        public static Guid Insert(string vizitorCode, string vizitorName, Guid GsubDetailID, string vasighe, string mobile, string fax, string phone, string address, Guid gCompanyID, bool Active = true, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_VizitorInsert";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@VizitorCode", vizitorCode);
            cmd.Parameters.AddWithValue("@VizitorName", vizitorName);
            cmd.Parameters.AddWithValue("@GSubDetailID", GsubDetailID);
            cmd.Parameters.AddWithValue("@Vasighe", vasighe);
            cmd.Parameters.AddWithValue("@Mobile", mobile);
            cmd.Parameters.AddWithValue("@Fax", fax);
            cmd.Parameters.AddWithValue("@Phone", phone);
            cmd.Parameters.AddWithValue("@Address", address);
            cmd.Parameters.AddWithValue("@Active", Active);
            // The scalar is converted via ToString and the Guid constructor, so the procedure's
            // first column must be a uniqueidentifier or GUID-formatted text. If no row comes
            // back, ExecuteScalar yields null and the ToString call throws.
            Guid GVisitorID = new Guid(cmd.ExecuteScalar().ToString());
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return GVisitorID;
        }

        /// <summary>
        /// Fetches one record by GUID through usp_VizitorSelectByGuid. Only the first row read is
        /// mapped, any further rows are ignored, and null is returned when the procedure yields no
        /// rows.
        /// </summary>
        public static VizitorModel Select(Guid gvisitorID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_VizitorSelectByGuid";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GVisitorID", gvisitorID);
            IDataReader iDataReader = cmd.ExecuteReader();
            VizitorModel vizitor = null;
            if (iDataReader.Read()) vizitor = ConvertDataRowToObject(iDataReader);
            // Closing the reader here matters when the caller supplied its own connection: without
            // MARS a SqlConnection allows one open reader at a time, so a later command on it
            // would fail.
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return vizitor;
        }

        /// <summary>
        /// Lists records through usp_VizitorSelectAllByGuid and returns an empty list when no rows
        /// come back.
        /// </summary>
        public static List<VizitorModel> SelectAll(Guid gDetailID = new Guid(), SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_VizitorSelectAllByGuid";
            cmd.CommandType = CommandType.StoredProcedure;
            // Guid.Empty, which is also the default, is sent as SQL NULL, so the procedure
            // receives NULL rather than an all-zero uniqueidentifier; any other value is passed
            // through unchanged.
            if (gDetailID == new Guid())
                cmd.Parameters.AddWithValue("@GDetailID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GDetailID", gDetailID);
            List<VizitorModel> vizitorModelCollection = new List<VizitorModel>();
            IDataReader iDataReader = cmd.ExecuteReader();
            while (iDataReader.Read())
                vizitorModelCollection.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return vizitorModelCollection;
        }

        /// <summary>
        /// Overwrites every stored field of the record keyed by gvisitorID through
        /// usp_VizitorUpdate. It binds the same fields as Insert plus the key, and Active must be
        /// given explicitly here.
        /// </summary>
        public static void Update(Guid gvisitorID, string vizitorCode, string vizitorName, Guid GsubDetailID, string vasighe, string mobile, string fax, string phone, string address, bool Active, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_VizitorUpdate";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GVisitorID", gvisitorID);
            cmd.Parameters.AddWithValue("@VizitorCode", vizitorCode);
            cmd.Parameters.AddWithValue("@VizitorName", vizitorName);
            cmd.Parameters.AddWithValue("@GSubDetailID", GsubDetailID);
            cmd.Parameters.AddWithValue("@Vasighe", vasighe);
            cmd.Parameters.AddWithValue("@Mobile", mobile);
            cmd.Parameters.AddWithValue("@Fax", fax);
            cmd.Parameters.AddWithValue("@Phone", phone);
            cmd.Parameters.AddWithValue("@Address", address);
            cmd.Parameters.AddWithValue("@Active", Active);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        public static void Delete(Guid gvisitorID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_VizitorDelete";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GVisitorID", gvisitorID);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Returns the records whose sub-detail row has the given GDetailID. The INNER JOIN on
        /// GSubDetailID drops any record without a matching sub-detail row. Poorsant and GDetailID
        /// are selected but not read by ConvertDataRowToObject.
        /// </summary>
        public static List<VizitorModel> SelectAllWithSubDetail(Guid GDetailID, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT Vzi.GVisitorID, Vzi.VisitorID, Vzi.VizitorCode, Vzi.VizitorName, Vzi.GSubDetailID, Vzi.Vasighe, Vzi.Mobile, Vzi.Fax, 
    Vzi.Phone, Vzi.Address, Vzi.Poorsant, Sdtl.GDetailID, Vzi.Active
FROM   dbo.Vizitor AS Vzi INNER JOIN dbo.tblSubDetailGroup AS Sdtl ON Vzi.GSubDetailID = Sdtl.GSubDetailID
WHERE  Sdtl.GDetailID = @GDetailID";
            // A non-empty GuCode replaces the whole command text with the same query joined to the
            // table-valued source dbo.SubDetailGroup(@GuCode), and @GuCode is bound only in that
            // branch. Both texts must keep the same column list for the mapper.
            if (GuCode != new Guid())
            {
                cmd.CommandText = @"SELECT Vzi.GVisitorID, Vzi.VisitorID, Vzi.VizitorCode, Vzi.VizitorName, Vzi.GSubDetailID, Vzi.Vasighe, Vzi.Mobile, Vzi.Fax, 
    Vzi.Phone, Vzi.Address, Vzi.Poorsant, Sdtl.GDetailID, Vzi.Active
FROM   dbo.Vizitor AS Vzi INNER JOIN dbo.SubDetailGroup(@GuCode) AS Sdtl ON Vzi.GSubDetailID = Sdtl.GSubDetailID
WHERE  Sdtl.GDetailID = @GDetailID";
                cmd.Parameters.AddWithValue("@GuCode", GuCode);
            }
            cmd.Parameters.AddWithValue("@GDetailID", GDetailID);
            IDataReader iDataReader = cmd.ExecuteReader();
            List<VizitorModel> vizitorModelCollection = new List<VizitorModel>();
            while (iDataReader.Read())
                vizitorModelCollection.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return vizitorModelCollection;
        }

        public static string SelectNewCode(DetailGroupModel DetailGroup, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string str = string.Empty;
            String selStmt = @"SELECT ISNULL(MAX(CAST(VizitorCode AS BIGINT)) + 1, @MinCode) AS VizitorCode
FROM   (SELECT VizitorCode
        FROM   dbo.Vizitor
        WHERE  VizitorCode BETWEEN @MinCode AND @MaxCode
        UNION ALL
        SELECT SubDetailCode AS VizitorCode
        FROM   dbo.tblSubDetailGroup
        WHERE  SubDetailCode BETWEEN @MinCode AND @MaxCode) AS MMM
HAVING ISNULL(MAX(CAST(VizitorCode AS BIGINT)) + 1, @MinCode) BETWEEN @MinCode AND @MaxCode";

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = selStmt;
            cmd.Parameters.AddWithValue("@MinCode", DetailGroup.MinSubDetailCode);
            cmd.Parameters.AddWithValue("@MaxCode", DetailGroup.MaxSubDetailCode);
            IDataReader iDataReader = cmd.ExecuteReader();
            // Any exception while reading or formatting is caught and discarded, so str stays
            // empty in that case as well.
            try
            {
                if (iDataReader.Read())
                    str = iDataReader["VizitorCode"].ToString().PadLeft(DetailGroup.MaxSubDetailCode.Length, '0');
            }
            catch { }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return str;
        }

        /// <summary>
        /// Same shape as Select: null when not found.
        /// </summary>
        public static VizitorModel SelectBySubDetailID(Guid GSubDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Looks up by the linked sub-detail GUID through usp_VizitorSelectByGSubDetailID. If
            // several records share that GUID, only the first row returned is mapped.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_VizitorSelectByGSubDetailID";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GSubDetailID", GSubDetailID);
            IDataReader iDataReader = cmd.ExecuteReader();
            VizitorModel vizitor = null;
            if (iDataReader.Read()) vizitor = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return vizitor;
        }

        /// <summary>
        /// Returns false when at least one row of table tname has column fname equal to fval, and
        /// true otherwise.
        /// </summary>
        public static bool RecordCanDelete(string tname, string fname, Guid fval, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            bool ret = true;

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Table and column names are trimmed and spliced into the text; the GUID goes in as a
            // quoted braced literal, which SQL Server converts to a uniqueidentifier. TOP 1 1
            // makes ExecuteScalar return 1 on a match and null otherwise.
            cmd.CommandText = "SELECT TOP 1 1 FROM " + tname.Trim() + " WHERE " + fname.Trim() + " = '{" + fval.ToString() + "}'";
            object objExists = cmd.ExecuteScalar();
            if (objExists != null && int.Parse(objExists.ToString()) == 1)
                ret = false;
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return ret;
        }

        /// <summary>
        /// Returns true when some other record already uses VizitorCode. Records whose GVisitorID
        /// equals GVizitorId are excluded, so checking an existing record against its own unchanged
        /// code reports no repeat.
        /// </summary>
        public static bool TekrarVisitor(Guid GVizitorId, string VizitorCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            bool isRepeated = false;

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT TOP 1 1 FROM Vizitor WHERE GVisitorId <> @GVizitorId And VizitorCode = @VizitorCode";
            cmd.Parameters.AddWithValue("@GVizitorId", GVizitorId);
            cmd.Parameters.AddWithValue("@VizitorCode", VizitorCode);
            object objExists = cmd.ExecuteScalar();
            if (objExists != null && int.Parse(objExists.ToString()) == 1)
                isRepeated = true;
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return isRepeated;
        }

        /// <summary>
        /// Returns active records whose GVisitorID appears in SyncLastUpdate with a LastUpdatedDate
        /// at or after the argument, ordered by code. Vizitor.* supplies every column the mapper
        /// reads.
        /// </summary>
        public static List<VizitorModel> SelectAllForSync(string LastUpdatedDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT dbo.Vizitor.*, dbo.tblSubDetailGroup.GDetailID
FROM   dbo.Vizitor INNER JOIN dbo.tblSubDetailGroup ON dbo.Vizitor.GSubDetailID = dbo.tblSubDetailGroup.GSubDetailID
WHERE Active = 1 AND GVisitorID IN (SELECT GOperId FROM SyncLastUpdate WHERE LastUpdatedDate >= @LastUpdatedDate)
ORDER BY VizitorCode";
            // A null argument is sent as an empty string rather than NULL, because comparing
            // against NULL would match no rows.
            if (LastUpdatedDate == null)
                cmd.Parameters.AddWithValue("@LastUpdatedDate", "");
            else
                cmd.Parameters.AddWithValue("@LastUpdatedDate", LastUpdatedDate);
            IDataReader iDataReader = cmd.ExecuteReader();
            List<VizitorModel> vizitorModelCollection = new List<VizitorModel>();
            while (iDataReader.Read()) vizitorModelCollection.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return vizitorModelCollection;
        }

        /// <summary>
        /// Upserts one record keyed by GvisitorID in a single batch. It inserts with the caller's
        /// GUID when the key is absent and otherwise overwrites every field.
        /// </summary>
        public static void Insert_Update(Guid GvisitorID, string vizitorCode, string vizitorName, Guid GsubDetailID, string vasighe, string mobile, string fax, string phone, string address, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"IF NOT EXISTS (SELECT TOP 1 1 FROM [Vizitor] WHERE [GVisitorID] = @GVisitorID)
	INSERT INTO [Vizitor] ([GVisitorID], [VizitorCode], [VizitorName], [GSubDetailID], [Vasighe], [Mobile], [Fax], [Phone], [Address], [Active])
		 VALUES (@GVisitorID, @VizitorCode, @VizitorName, @GSubDetailID, @Vasighe, @Mobile, @Fax, @Phone, @Address, @Active)
ELSE 
	UPDATE [Vizitor] SET [VizitorCode] = @VizitorCode, [VizitorName] = @VizitorName, [GSubDetailID] = @GSubDetailID, [Vasighe] = @Vasighe, 
		[Mobile] = @Mobile, [Fax] = @Fax, [Phone] = @Phone, [Address] = @Address, Active = @Active
	WHERE [GVisitorID] = @GVisitorID";
            cmd.Parameters.AddWithValue("@GVisitorID", GvisitorID);
            cmd.Parameters.AddWithValue("@VizitorCode", vizitorCode);
            cmd.Parameters.AddWithValue("@VizitorName", vizitorName);
            cmd.Parameters.AddWithValue("@GSubDetailID", GsubDetailID);
            cmd.Parameters.AddWithValue("@Vasighe", vasighe);
            cmd.Parameters.AddWithValue("@Mobile", mobile);
            cmd.Parameters.AddWithValue("@Fax", fax);
            cmd.Parameters.AddWithValue("@Phone", phone);
            cmd.Parameters.AddWithValue("@Address", address);
            // Active is forced to true in both branches, so this call also reactivates a record
            // that was inactive.
            cmd.Parameters.AddWithValue("@Active", true);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Copies records into the database named by DestinationSqlConnectionString, on a
        /// connection this method opens and disposes. Each record is inserted only when its
        /// GVisitorID is absent, and existing rows are left as they are. Rows run one by one
        /// without a transaction, so an exception part-way leaves the earlier rows inserted.
        /// </summary>
        public static void InsertToOtherDB(List<VizitorModel> LstVizitor, string DestinationSqlConnectionString)
        {
            String insStmt =
                @"IF NOT EXISTS (SELECT TOP 1 1 FROM [Vizitor] WHERE [GVisitorID] = @GVisitorID ) 
BEGIN 
	INSERT INTO [Vizitor] ([GVisitorID],[VizitorCode],[VizitorName],[GSubDetailID],[Vasighe],[Mobile],[Fax],[Phone],[Address],[Active])
			VALUES (@GVisitorID, @VizitorCode, @VizitorName, @GSubDetailID, @Vasighe, @Mobile, @Fax, @Phone, @Address,@Active)
END";

            using (SqlConnection con = new SqlConnection(DestinationSqlConnectionString))
            {
                SqlCommand cmd = con.CreateCommand();
                cmd.CommandText = insStmt;
                con.Open();
                foreach (VizitorModel obj in LstVizitor)
                {
                    // AddWithValue appends to the collection, so without this clear the second
                    // pass would declare @GVisitorID twice and SQL Server would reject the batch.
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddWithValue("@GVisitorID", obj.GVisitorID);
                    cmd.Parameters.AddWithValue("@VizitorCode", obj.VizitorCode);
                    cmd.Parameters.AddWithValue("@VizitorName", obj.VizitorName);
                    cmd.Parameters.AddWithValue("@GSubDetailID", obj.GSubDetailID);
                    cmd.Parameters.AddWithValue("@Vasighe", obj.Vasighe);
                    cmd.Parameters.AddWithValue("@Mobile", obj.Mobile);
                    cmd.Parameters.AddWithValue("@Fax", obj.Fax);
                    cmd.Parameters.AddWithValue("@Phone", obj.Phone);
                    cmd.Parameters.AddWithValue("@Address", obj.Address);
                    cmd.Parameters.AddWithValue("@Active", obj.Active);
                    cmd.ExecuteNonQuery();
                }
                con.Close();
            }
        }

        /// <summary>
        /// Upserts each model in LstVizitor with one reused command, keeping each model's own
        /// Active value, unlike Insert_Update. A caller-supplied transaction lets the whole list
        /// commit or roll back together. An empty list executes nothing, but CloseConnection is
        /// still called.
        /// </summary>
        public static void InsertUpdate(List<VizitorModel> LstVizitor, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            String insStmt =
                @"IF NOT EXISTS (SELECT TOP 1 1 FROM [Vizitor] WHERE [GVisitorID] = @GVisitorID ) 
BEGIN 
	INSERT INTO [Vizitor] ([GVisitorID],[VizitorCode],[VizitorName],[GSubDetailID],[Vasighe],[Mobile],[Fax],[Phone],[Address],[Active])
			VALUES (@GVisitorID, @VizitorCode, @VizitorName, @GSubDetailID, @Vasighe, @Mobile, @Fax, @Phone, @Address, @Active)
END
ELSE
UPDATE [Vizitor]
SET
	[VizitorCode] = @VizitorCode,
	[VizitorName] = @VizitorName,
	[GSubDetailID] = @GSubDetailID,
	[Vasighe] = @Vasighe,
	[Mobile] = @Mobile,
	[Fax] = @Fax,
	[Phone] = @Phone,
	[Address] = @Address,
	[Active] = @Active
WHERE [GVisitorID] = @GVisitorID";

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = insStmt;
            foreach (VizitorModel obj in LstVizitor)
            {
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@GVisitorID", obj.GVisitorID);
                cmd.Parameters.AddWithValue("@VizitorCode", obj.VizitorCode);
                cmd.Parameters.AddWithValue("@VizitorName", obj.VizitorName);
                cmd.Parameters.AddWithValue("@GSubDetailID", obj.GSubDetailID);
                cmd.Parameters.AddWithValue("@Vasighe", obj.Vasighe);
                cmd.Parameters.AddWithValue("@Mobile", obj.Mobile);
                cmd.Parameters.AddWithValue("@Fax", obj.Fax);
                cmd.Parameters.AddWithValue("@Phone", obj.Phone);
                cmd.Parameters.AddWithValue("@Address", obj.Address);
                cmd.Parameters.AddWithValue("@Active", obj.Active);
                cmd.ExecuteNonQuery();
            }
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        #endregion
    }
}
