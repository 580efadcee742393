/*
 * Maps the tblDetailGroup table to DetailGroupModel objects through static methods that each run
 * one SQL command and return the result. Every method but InsertToOtherDB gets its command from
 * DpaConnectionManager.ConfigureCommand, using the caller's optional connection, transaction and
 * database name. Each method then hands the command's connection and the transaction to
 * CloseConnection before returning. Readers go through ConvertDataRowToObject, which turns the
 * current row into a model. Writes either let the server create the GDetailID (Insert) or reuse
 * the GUID already on each model in upserts that copy lists between databases.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using JalnovoAccModel;
using DPA.CommonLibrary;

namespace CaldaNia
{
    /// <summary>
    /// Holds no state; every member is static, so calls can share a caller's connection and
    /// transaction only by passing them explicitly.
    /// </summary>
    public sealed class DetailGroupData
    {
        #region Utility Methods

        /// <summary>
        /// Builds a model from the reader's current row, so the caller must already have called
        /// Read and got true. DetailID and GDetailID are parsed from text and must be present; a
        /// null there throws. The text columns come through ToString, so a DBNull turns into an
        /// empty string rather than null. GroupTypeCode and GCompanyID are set only when not
        /// DBNull; otherwise they keep the model's default values.
        /// </summary>
        private static DetailGroupModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            DetailGroupModel objDetailGroupModel = new DetailGroupModel();
            objDetailGroupModel.DetailID = int.Parse(iDataReader["DetailID"].ToString());
            objDetailGroupModel.GDetailID = new Guid(iDataReader["GDetailID"].ToString());
            objDetailGroupModel.DetailName = iDataReader["DetailName"].ToString();
            objDetailGroupModel.MinSubDetailCode = iDataReader["MinSubDetailCode"].ToString();
            objDetailGroupModel.MaxSubDetailCode = iDataReader["MaxSubDetailCode"].ToString();
            objDetailGroupModel.Description = iDataReader["Description"].ToString();
            if (iDataReader["GroupTypeCode"] != DBNull.Value)
                objDetailGroupModel.GroupTypeCode = int.Parse(iDataReader["GroupTypeCode"].ToString());
            if (iDataReader["GCompanyID"] != DBNull.Value)
                objDetailGroupModel.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());

            return objDetailGroupModel;
        }
        #endregion


        /// <summary>
        /// Inserts a record into the tblDetailGroup table
        /// </summary>
        public static Guid Insert(string detailName, string minSubDetailCode, string maxSubDetailCode, string description, int GroupTypeCode, Guid gCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // NEWID runs on the server inside the same batch, and the final SELECT returns it, so
            // the caller gets the new key without a second query. DetailID is not written by this
            // statement.
            const string strSql = @"DECLARE @GDetailID uniqueidentifier
SET @GDetailID = NEWID()
INSERT INTO [tblDetailGroup] (
    [GDetailID],
	[DetailName],
	[MinSubDetailCode],
	[MaxSubDetailCode],
	[Description],
	GroupTypeCode,
    [GCompanyID]
) VALUES (
	@GDetailID,
    @DetailName,
	@MinSubDetailCode,
	@MaxSubDetailCode,
	@Description,
	@GroupTypeCode,
    @GCompanyID
)

SELECT @GDetailID AS GDetailID";

            // Passing a connection and a transaction lets this insert join work the caller is
            // doing; with the defaults, ConfigureCommand supplies the connection.
            SqlCommand sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = strSql;
            sqlcom.Parameters.AddWithValue("@DetailName", detailName);
            sqlcom.Parameters.AddWithValue("@MinSubDetailCode", minSubDetailCode);
            sqlcom.Parameters.AddWithValue("@MaxSubDetailCode", maxSubDetailCode);
            sqlcom.Parameters.AddWithValue("@Description", description);
            sqlcom.Parameters.AddWithValue("@GroupTypeCode", GroupTypeCode);
            sqlcom.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            // ExecuteScalar reads the first column of the first row, which is the GDetailID
            // selected at the end of the batch.
            Guid gDetailId = new Guid(sqlcom.ExecuteScalar().ToString());
            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return gDetailId;
        }

        /// <summary>
        /// Selects a single record from the tblDetailGroup table.
        /// </summary>
        public static DetailGroupModel Select(Guid gdetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // GDetailID is matched exactly. When no row matches, the method returns null, so
            // callers must check for it.
            const string strSql = "SELECT * FROM tblDetailGroup WHERE GDetailID = @GDetailID";

            SqlCommand sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = strSql;
            sqlcom.Parameters.AddWithValue("@GDetailID", gdetailID);
            IDataReader iDataReader = sqlcom.ExecuteReader();
            DetailGroupModel detailGroupModel = null;

            // Only the first row is read; if several rows somehow matched, the rest are ignored.
            if (iDataReader.Read())
                detailGroupModel = ConvertDataRowToObject(iDataReader);

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);

            return detailGroupModel;
        }

        /// <summary>
        /// Selects a single record from the tblDetailGroup table.
        /// </summary>
        public static DetailGroupModel SelectBySubDetailId(Guid GSubDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Finds the group that owns a sub-detail by looking up that sub-detail's GDetailID in
            // tblSubDetailGroup. If the sub-detail does not exist, the result is null.
            const string strSql = "SELECT * FROM tblDetailGroup WHERE GDetailID IN (SELECT GDetailID FROM tblSubDetailGroup WHERE GSubDetailID = @GSubDetailID)";

            SqlCommand sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = strSql;
            sqlcom.Parameters.AddWithValue("@GSubDetailID", GSubDetailID);
            IDataReader iDataReader = sqlcom.ExecuteReader();
            DetailGroupModel detailGroupModel = null;

            if (iDataReader.Read())
                detailGroupModel = ConvertDataRowToObject(iDataReader);

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);

            return detailGroupModel;
        }

        /// <summary>
        /// Selects all records from the tblDetailGroup table.
        /// </summary>
        public static List<DetailGroupModel> SelectAll(Guid GuCode = new Guid(), SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Guid.Empty, the parameter's default, means "no filter": every group is returned. Any
            // other value limits the result to the GDetailIDs returned by fun_DetailGroup for that
            // code.
            if (GuCode == new Guid())
                sqlcom.CommandText = "SELECT * FROM tblDetailGroup ORDER BY CAST(MinSubDetailCode AS BIGINT)";
            else
            {
                sqlcom.CommandText = @"SELECT *
                                        FROM [tblDetailGroup] 
                                        WHERE  GDetailID IN (SELECT DISTINCT GDetailID FROM dbo.fun_DetailGroup(@GuCode))
                                        ORDER BY CAST(MinSubDetailCode AS BIGINT)";
                sqlcom.Parameters.AddWithValue("@GuCode", GuCode);
            }
            IDataReader iDataReader = sqlcom.ExecuteReader();
            List<DetailGroupModel> detailGroupModelList = new List<DetailGroupModel>();

            // Returns an empty list, never null, when nothing matches.
            while (iDataReader.Read())
                detailGroupModelList.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);

            return detailGroupModelList;
        }

        /// <summary>
        /// Selects all records of a group type from the tblDetailGroup table.
        /// </summary>
        public static List<DetailGroupModel> SelectAllByGroupType(Guid GuCode, int GroupTypeCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Same Guid.Empty rule as SelectAll, with GroupTypeCode as an extra filter in both
            // branches.
            if (GuCode == new Guid())
                sqlcom.CommandText = "SELECT * FROM tblDetailGroup Where GroupTypeCode = @GroupTypeCode ORDER BY CAST(MinSubDetailCode AS BIGINT) ";
            else
            {
                sqlcom.CommandText = @"SELECT *
                                        FROM [tblDetailGroup] 
                                        WHERE  GroupTypeCode = @GroupTypeCode And GDetailID IN (SELECT DISTINCT GDetailID FROM dbo.fun_DetailGroup(@GuCode))
                                        ORDER BY CAST(MinSubDetailCode AS BIGINT)";
                sqlcom.Parameters.AddWithValue("@GuCode", GuCode);
            }
            // Added after the branch because both SQL texts use @GroupTypeCode.
            sqlcom.Parameters.AddWithValue("@GroupTypeCode", GroupTypeCode);
            IDataReader iDataReader = sqlcom.ExecuteReader();
            List<DetailGroupModel> detailGroupModelList = new List<DetailGroupModel>();

            while (iDataReader.Read())
                detailGroupModelList.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);

            return detailGroupModelList;
        }

        /// <summary>
        /// Returns the groups whose GDetailID appears as GOperId in SyncLastUpdate with
        /// LastUpdatedDate on or after the given value. The date goes in as a string, so SQL Server
        /// converts it when comparing, and the text must be in a form the server accepts.
        /// </summary>
        public static List<DetailGroupModel> SelectAll(string LastGetDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = @"SELECT * FROM tblDetailGroup WHERE GDetailID IN (SELECT GOperId FROM SyncLastUpdate WHERE LastUpdatedDate >= @LastUpdatedDate)";
            sqlcom.Parameters.AddWithValue("@LastUpdatedDate", LastGetDate);
            IDataReader iDataReader = sqlcom.ExecuteReader();
            List<DetailGroupModel> detailGroupModelList = new List<DetailGroupModel>();

            while (iDataReader.Read())
                detailGroupModelList.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);

            return detailGroupModelList;
        }

        /// <summary>
        /// Updates a record in the tblDetailGroup table.
        /// </summary>
        public static void Update(Guid gdetailID, string detailName, string minSubDetailCode, string maxSubDetailCode, string description, int GroupTypeCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Changes every editable column of the row with the given GDetailID. GCompanyID and
            // DetailID are left as they are. If no row matches, nothing changes and no error is
            // raised.
            const string strSql = @"UPDATE
	                            [tblDetailGroup]
                            SET
	                            [DetailName] = @DetailName,
	                            [MinSubDetailCode] = @MinSubDetailCode,
	                            [MaxSubDetailCode] = @MaxSubDetailCode,
	                            [Description] = @Description,
	                            GroupTypeCode=@GroupTypeCode
                            WHERE
	                            [GDetailID] = @GDetailID";

            SqlCommand sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = strSql;
            sqlcom.Parameters.AddWithValue("@GDetailID", gdetailID);
            sqlcom.Parameters.AddWithValue("@DetailName", detailName);
            sqlcom.Parameters.AddWithValue("@MinSubDetailCode", minSubDetailCode);
            sqlcom.Parameters.AddWithValue("@MaxSubDetailCode", maxSubDetailCode);
            sqlcom.Parameters.AddWithValue("@Description", description);
            sqlcom.Parameters.AddWithValue("@GroupTypeCode", GroupTypeCode);
            sqlcom.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
        }

        /// <summary>
        /// Deletes a record from the tblDetailGroup table by GDetailID.
        /// </summary>
        public static void Delete(Guid gdetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Removes at most the row whose GDetailID matches; an unknown GUID simply deletes
            // nothing.
            const string strSql = "DELETE FROM [tblDetailGroup] WHERE [GDetailID] = @GDetailID";

            SqlCommand sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = strSql;
            sqlcom.Parameters.AddWithValue("@GDetailID", gdetailID);
            sqlcom.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
        }

        /// <summary>
        /// Selects the GSubDetailID of a tblSubDetailGroup record by its code.
        /// </summary>
        public static Guid SelectGSubDetailIdByCode(string lcCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Reads tblSubDetailGroup, not tblDetailGroup, to turn a sub-detail code into its
            // GUID.
            const string strSql = "SELECT GSubDetailID FROM tblSubDetailGroup WHERE SubDetailCode = @Code";

            SqlCommand sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = strSql;
            sqlcom.Parameters.AddWithValue("@Code", lcCode);
            object objReturn = sqlcom.ExecuteScalar();
            Guid GuId = Guid.Empty;

            // ExecuteScalar returns null when no row matches, so Guid.Empty means "code not
            // found". If several rows share the code, the first row's GUID is used.
            if (objReturn != null)
                GuId = new Guid(objReturn.ToString());

            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);

            return GuId;
        }
        /// <summary>
        /// Finds other groups whose code range overlaps the given Min to Max range and returns them
        /// as rows of an error table. Passing the edited group's own GDetailID keeps it from
        /// clashing with itself; passing a GUID that matches no row checks the range against every
        /// group.
        /// </summary>
        public static List<ErrorEntity> CheckTadakholeCode(string MinSubDetailCode, string MaxSubDetailCode, Guid GDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The four BETWEEN tests cover each way two ranges can overlap. For example, with a
            // new range of 100 to 199, an existing range of 150 to 250 matches the second test,
            // because 199 lies inside it. An existing range of 120 to 130 matches the third test,
            // because it lies wholly inside the new one. The ranges are inclusive, so a shared
            // endpoint like 199 against 199 to 300 also counts.
            const string strSql = @"SELECT * FROM tblDetailGroup 
WHERE 
(
	(CAST(@MinSubDetailCode AS BIGINT) BETWEEN MinsubDetailCode and MaxSubDetailCode) 
	OR 
	(CAST(@MaxSubDetailCode AS BIGINT) BETWEEN MinsubDetailCode and MaxSubDetailCode)
	OR
	(CAST(MinSubDetailCode AS BIGINT) BETWEEN @MinsubDetailCode and @MaxSubDetailCode) 
	OR 
	(CAST(MaxSubDetailCode AS BIGINT) BETWEEN @MinsubDetailCode and @MaxSubDetailCode)
)
AND GDetailID <> @GDetailID";

            SqlCommand sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = strSql;
            sqlcom.Parameters.AddWithValue("@MinSubDetailCode", MinSubDetailCode);
            sqlcom.Parameters.AddWithValue("@MaxSubDetailCode", MaxSubDetailCode);
            sqlcom.Parameters.AddWithValue("@GDetailID", GDetailID);
            IDataReader iDataReader = sqlcom.ExecuteReader();
            List<DetailGroupModel> lstDetailGroup = new List<DetailGroupModel>();
            while (iDataReader.Read())
                lstDetailGroup.Add(ConvertDataRowToObject(iDataReader));            

            // An empty list means no overlap. When there is an overlap, the first entry is a
            // header row of fixed labels, followed by one entry for each conflicting group.
            List<ErrorEntity> Err = new List<ErrorEntity>();
            if (lstDetailGroup.Count > 0)
            {
                ErrorEntity ent = new ErrorEntity();
                ent.ECode = "از کد";
                ent.ECode1 = "تا کد";
                ent.EName = "نام گروه";
                ent.EName1 = "نوع گروه";
                Err.Add(ent);
                foreach (DetailGroupModel lst in lstDetailGroup)
                {
                    ent = new ErrorEntity();
                    ent.ECode = lst.MinSubDetailCode;
                    ent.ECode1 = lst.MaxSubDetailCode;
                    ent.EName = lst.DetailName;
                    // GroupTypeName is read from the model; ConvertDataRowToObject does not assign
                    // it from this query.
                    ent.EName1 = lst.GroupTypeName;
                    Err.Add(ent);
                }
            }
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return Err;
        }
        /// <summary>
        /// Upserts every model in the list into another database, reached through its own
        /// connection string. Each GDetailID keeps its value, so the same group has the same key in
        /// both databases. GCompanyID is not among the columns written.
        /// </summary>
        public static void InsertToOtherDB(List<DetailGroupModel> LstDtlGroup, string DestinationSqlConnectionString, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The IF NOT EXISTS branch inserts a missing row using the model's own GDetailID;
            // otherwise it updates the row in place. Running the same list again therefore updates
            // rows rather than adding duplicates.
            string strSql = @"IF NOT EXISTS (SELECT TOP 1 1 FROM tblDetailGroup WHERE GDetailID = @GDetailID)
BEGIN
	INSERT INTO tblDetailGroup (DetailName, MinSubDetailCode, MaxSubDetailCode, Description, GroupTypeCode, GDetailID) 
	VALUES (@DetailName, @MinSubDetailCode, @MaxSubDetailCode, @Description, @GroupTypeCode, @GDetailID)
END
ELSE
BEGIN
	UPDATE tblDetailGroup SET 
		DetailName = @DetailName, MinSubDetailCode = @MinSubDetailCode, MaxSubDetailCode = @MaxSubDetailCode, [Description] = @Description, GroupTypeCode = @GroupTypeCode
	WHERE GDetailID = @GDetailID
END";

            // The sqlcon argument is replaced by a new connection to the destination, so the
            // caller's connection is not used here.
            sqlcon = new SqlConnection(DestinationSqlConnectionString);
            SqlCommand sqlcom = sqlcon.CreateCommand();
            sqlcom.CommandText = strSql;
            // No transaction is attached to this command, so each row's statement commits on its
            // own. If a later row fails, the earlier rows stay written.
            sqlcon.Open();
            foreach (DetailGroupModel DtlGrp in LstDtlGroup)
            {
                // Clearing the parameters lets one command be reused for every row without
                // parameters piling up from earlier iterations.
                sqlcom.Parameters.Clear();
                sqlcom.Parameters.AddWithValue("GDetailID", DtlGrp.GDetailID);
                sqlcom.Parameters.AddWithValue("DetailName", DtlGrp.DetailName);
                sqlcom.Parameters.AddWithValue("MinSubDetailCode", DtlGrp.MinSubDetailCode);
                sqlcom.Parameters.AddWithValue("MaxSubDetailCode", DtlGrp.MaxSubDetailCode);
                sqlcom.Parameters.AddWithValue("Description", DtlGrp.Description);
                sqlcom.Parameters.AddWithValue("GroupTypeCode", DtlGrp.GroupTypeCode);
                sqlcom.ExecuteNonQuery();
            }
            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
        }

        /// <summary>
        /// Runs the same keyed upsert as InsertToOtherDB, but on the caller's connection and
        /// transaction through ConfigureCommand. It passes an empty database name. GCompanyID is
        /// not written here either.
        /// </summary>
        public static void InsertUpdate(List<DetailGroupModel> LstDtlGroup, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            string strSql = @"IF NOT EXISTS (SELECT TOP 1 1 FROM tblDetailGroup WHERE GDetailID = @GDetailID)
                    INSERT INTO tblDetailGroup (DetailName, MinSubDetailCode, MaxSubDetailCode, Description, GroupTypeCode, GDetailID) 
                    VALUES (@DetailName, @MinSubDetailCode, @MaxSubDetailCode, @Description, @GroupTypeCode, @GDetailID)
ELSE 
UPDATE tblDetailGroup SET DetailName = @DetailName, MinSubDetailCode = @MinSubDetailCode, MaxSubDetailCode = @MaxSubDetailCode,
	                      [Description] = @Description, GroupTypeCode = @GroupTypeCode
WHERE [GDetailID] = @GDetailID";

            SqlCommand sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            sqlcom.CommandText = strSql;
            // An empty list sends no statements; the method then only passes the connection to
            // CloseConnection.
            foreach (DetailGroupModel DtlGrp in LstDtlGroup)
            {
                sqlcom.Parameters.Clear();
                sqlcom.Parameters.AddWithValue("GDetailID", DtlGrp.GDetailID);
                sqlcom.Parameters.AddWithValue("DetailName", DtlGrp.DetailName);
                sqlcom.Parameters.AddWithValue("MinSubDetailCode", DtlGrp.MinSubDetailCode);
                sqlcom.Parameters.AddWithValue("MaxSubDetailCode", DtlGrp.MaxSubDetailCode);
                sqlcom.Parameters.AddWithValue("Description", DtlGrp.Description);
                sqlcom.Parameters.AddWithValue("GroupTypeCode", DtlGrp.GroupTypeCode);
                sqlcom.ExecuteNonQuery();
            }
            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
        }
    }
}
