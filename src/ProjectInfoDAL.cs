/*
 * Reads and writes ProjectInfo rows in SQL Server through static methods. Each method gets a
 * SqlCommand from DpaConnectionManager.ConfigureCommand with the caller's optional connection,
 * transaction and database name, runs one statement, and hands the connection to
 * DpaConnectionManager.CloseConnection with the same transaction. Every reading method maps rows
 * through ConvertDataRowToObject, so all of them depend on the column set it reads. Rows are
 * addressed by the GUID GProjectInfoID rather than the integer ProjectInfoID. InsertToOtherDB
 * alone bypasses the connection manager and copies models into another database over its own
 * connection.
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
    /// Holds no fields, so calls share nothing except a connection or transaction the caller passes
    /// in.
    /// </summary>
    public sealed class ProjectInfoDAL
    {
        #region Converters

        /// <summary>
        /// Maps the reader's current row, so the caller must already have called Read and got true.
        /// ProjectInfoID and GProjectInfoID go through ToString and a parse, so a NULL in either
        /// throws. The three columns checked against DBNull keep the model's default when NULL.
        /// Text columns need no check because DBNull.ToString() yields an empty string.
        /// </summary>
        static private ProjectInfoModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            ProjectInfoModel projectInfo = new ProjectInfoModel();

            projectInfo.ProjectInfoID = int.Parse( iDataReader["ProjectInfoID"].ToString() );
            projectInfo.GProjectInfoID = new Guid (iDataReader["GProjectInfoID"].ToString() );
            projectInfo.ProjectInfoCode = iDataReader["ProjectInfoCode"].ToString();
            projectInfo.ProjectInfoName = iDataReader["ProjectInfoName"].ToString();
            if (iDataReader["GSubDetailID"] != System.DBNull.Value)
                projectInfo.GSubDetailID = new Guid (iDataReader["GSubDetailID"].ToString() );
            projectInfo.KarfarmaName = iDataReader["KarfarmaName"].ToString();
            projectInfo.NazerTarh = iDataReader["NazerTarh"].ToString();
            projectInfo.Moshaver = iDataReader["Moshaver"].ToString();
            // The dates stay as the text the column yields; no date parsing or validation happens
            // here.
            projectInfo.FromDate = iDataReader["FromDate"].ToString();
            projectInfo.ToDate = iDataReader["ToDate"].ToString();
            if (iDataReader["ProjectPrice"] != System.DBNull.Value)
                projectInfo.ProjectPrice = decimal.Parse( iDataReader["ProjectPrice"].ToString() );
            projectInfo.GharardadNo = iDataReader["GharardadNo"].ToString();
            projectInfo.pDescription = iDataReader["pDescription"].ToString();
            if (iDataReader["GCompanyID"] != System.DBNull.Value)
                projectInfo.GCompanyID = new Guid (iDataReader["GCompanyID"].ToString() );

            return projectInfo;
        }

        #endregion

        #region Functions

        /// <summary>
        /// Inserts one row and returns its GUID key. The key is generated on the server by newid(),
        /// so the caller learns it only from this return value.
        /// </summary>
        static public Guid Insert (string projectInfoCode, string projectInfoName, Guid GsubDetailID, string karfarmaName, string nazerTarh, string moshaver, string fromDate, string toDate,
                    decimal projectPrice, string gharardadNo, string pDescription, Guid gCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The batch declares the key, inserts it, then selects it back under the alias
            // ProjectInfoID. Despite the alias, the value is the GUID, which is why the scalar is
            // parsed as a Guid below.
            string selectCommandText = @"DECLARE @id uniqueidentifier
                                SET @id = newid()
                        INSERT INTO [ProjectInfo] ([GProjectInfoID], [ProjectInfoCode], [ProjectInfoName], [GSubDetailID], [KarfarmaName], [NazerTarh],
	                        [Moshaver],[FromDate], [ToDate], [ProjectPrice], [GharardadNo], [pDescription], [GCompanyID] ) VALUES ( @id, @ProjectInfoCode, @ProjectInfoName,
	                        @GSubDetailID, @KarfarmaName, @NazerTarh, @Moshaver, @FromDate, @ToDate, @ProjectPrice, @GharardadNo, @pDescription, @GCompanyID)

                        SELECT @id AS ProjectInfoID";
            SqlCommand sqlComm = DpaConnectionManager.ConfigureCommand( sqlcon, sqlTran, DatabaseName );
            sqlComm.CommandText = selectCommandText;

            sqlComm.Parameters.AddWithValue("@ProjectInfoCode",projectInfoCode);
            sqlComm.Parameters.AddWithValue("@ProjectInfoName",projectInfoName);
            sqlComm.Parameters.AddWithValue("@GSubDetailID",GsubDetailID);
            sqlComm.Parameters.AddWithValue("@KarfarmaName",karfarmaName);
            sqlComm.Parameters.AddWithValue("@NazerTarh",nazerTarh);
            sqlComm.Parameters.AddWithValue("@Moshaver",moshaver);
            sqlComm.Parameters.AddWithValue("@FromDate",fromDate);
            sqlComm.Parameters.AddWithValue("@ToDate",toDate);
            sqlComm.Parameters.AddWithValue("@ProjectPrice",projectPrice);
            sqlComm.Parameters.AddWithValue("@GharardadNo",gharardadNo);
            sqlComm.Parameters.AddWithValue("@pDescription",pDescription);
            sqlComm.Parameters.AddWithValue("@GCompanyID",gCompanyID);

            // ExecuteScalar returns the first column of the first row, here the selected @id;
            // ToString plus the Guid constructor turn it into the return value.
            Guid result = new Guid(sqlComm.ExecuteScalar().ToString());
            DpaConnectionManager.CloseConnection( sqlComm.Connection, sqlTran );

            return result;
        }

        /// <summary>
        /// Returns null when no row has the GUID; otherwise only the first row read is mapped.
        /// </summary>
        static public ProjectInfoModel Select(Guid GprojectInfoID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            ProjectInfoModel projectInfo = null;

            string selectCommandText = @"SELECT dbo.ProjectInfo.* FROM dbo.ProjectInfo WHERE GProjectInfoID = @GProjectInfoID";
            SqlCommand sqlComm = DpaConnectionManager.ConfigureCommand( sqlcon, sqlTran, DatabaseName );
            sqlComm.CommandText = selectCommandText;
            sqlComm.Parameters.AddWithValue("@GProjectInfoID",GprojectInfoID);

            IDataReader iDataReader = sqlComm.ExecuteReader();
            if( iDataReader.Read() )
                projectInfo = ConvertDataRowToObject( iDataReader );
            // Closing the reader first matters when the caller passed a shared connection, because
            // another command cannot run on a SqlConnection while a reader is open on it.
            iDataReader.Close();

            DpaConnectionManager.CloseConnection( sqlComm.Connection, sqlTran );

            return projectInfo;
        }

        /// <summary>
        /// Returns every project whose sub-detail belongs to GDetailID. With GuCode left at
        /// default(Guid), the join is against the tblSubDetailGroup table. Any other GuCode swaps
        /// in the SubDetailGroup table-valued function called with that code. For example,
        /// SelectAll(d, default(Guid)) reads tblSubDetailGroup, while SelectAll(d, g) reads
        /// SubDetailGroup(g).
        /// </summary>
        static public List<ProjectInfoModel> SelectAll (Guid GDetailID, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string selectCommandText = @"SELECT dbo.ProjectInfo.* FROM dbo.ProjectInfo INNER JOIN dbo.tblSubDetailGroup AS Sdtl
        ON dbo.ProjectInfo.GSubDetailID = Sdtl.GSubDetailID
WHERE (Sdtl.GDetailID = @GDetailID)";
            SqlCommand sqlComm = DpaConnectionManager.ConfigureCommand( sqlcon, sqlTran, DatabaseName );
            sqlComm.CommandText = selectCommandText;

            // Replacing CommandText here discards the first query. @GuCode is added only in this
            // branch because only the function form uses it.
            if (GuCode != default(Guid))
            {
                selectCommandText = @"SELECT dbo.ProjectInfo.* FROM dbo.ProjectInfo INNER JOIN dbo.SubDetailGroup(@GuCode) AS Sdtl
        ON dbo.ProjectInfo.GSubDetailID = Sdtl.GSubDetailID
WHERE (Sdtl.GDetailID = @GDetailID)";
                sqlComm.CommandText = selectCommandText;
                sqlComm.Parameters.AddWithValue("@GuCode", GuCode);
            }
            // Added after the branch because both query texts filter on @GDetailID.
            sqlComm.Parameters.AddWithValue("@GDetailID",GDetailID);

            IDataReader iDataReader = sqlComm.ExecuteReader();

            List<ProjectInfoModel> list = new List<ProjectInfoModel>();
            // When nothing matches, an empty list is returned, not null.
            while( iDataReader.Read() )
                list.Add( ConvertDataRowToObject( iDataReader ) );
            iDataReader.Close();

            DpaConnectionManager.CloseConnection( sqlComm.Connection, sqlTran );

            return list;
        }

        /// <summary>
        /// Overwrites every editable column of the row with the given GUID. GCompanyID is not in
        /// the SET list, so a project keeps the company it was inserted with. A GUID that matches
        /// no row changes nothing and raises no error.
        /// </summary>
        static public void Update(Guid GprojectInfoID, string projectInfoCode, string projectInfoName, Guid GsubDetailID, string karfarmaName, string nazerTarh, string moshaver, string fromDate, string toDate,
                    decimal projectPrice, string gharardadNo, string pDescription, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string selectCommandText = @"UPDATE [ProjectInfo] SET
	[ProjectInfoCode] = @ProjectInfoCode, [ProjectInfoName] = @ProjectInfoName, [GSubDetailID] = @GSubDetailID,
	[KarfarmaName] = @KarfarmaName, [NazerTarh] = @NazerTarh, [Moshaver] = @Moshaver, [FromDate] = @FromDate,
	[ToDate] = @ToDate, [ProjectPrice] = @ProjectPrice, [GharardadNo] = @GharardadNo, [pDescription] = @pDescription
WHERE [GProjectInfoID] = @GProjectInfoID";
            SqlCommand sqlComm = DpaConnectionManager.ConfigureCommand( sqlcon, sqlTran, DatabaseName );
            sqlComm.CommandText = selectCommandText;

            sqlComm.Parameters.AddWithValue("@GProjectInfoID",GprojectInfoID);
            sqlComm.Parameters.AddWithValue("@ProjectInfoCode",projectInfoCode);
            sqlComm.Parameters.AddWithValue("@ProjectInfoName",projectInfoName);
            sqlComm.Parameters.AddWithValue("@GSubDetailID",GsubDetailID);
            sqlComm.Parameters.AddWithValue("@KarfarmaName",karfarmaName);
            sqlComm.Parameters.AddWithValue("@NazerTarh",nazerTarh);
            sqlComm.Parameters.AddWithValue("@Moshaver",moshaver);
            sqlComm.Parameters.AddWithValue("@FromDate",fromDate);
            sqlComm.Parameters.AddWithValue("@ToDate",toDate);
            sqlComm.Parameters.AddWithValue("@ProjectPrice",projectPrice);
            sqlComm.Parameters.AddWithValue("@GharardadNo",gharardadNo);
            sqlComm.Parameters.AddWithValue("@pDescription",pDescription);

            sqlComm.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection( sqlComm.Connection, sqlTran );
        }

        /// <summary>
        /// Returns the first project linked to the sub-detail, or null if there is none. The query
        /// has no ORDER BY, so when several projects share a sub-detail, the server decides which
        /// comes first.
        /// </summary>
        static public ProjectInfoModel SelectBySubDetailID (Guid GSubDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlComm = DpaConnectionManager.ConfigureCommand( sqlcon, sqlTran, DatabaseName );
            sqlComm.CommandText = @"SELECT * FROM dbo.ProjectInfo WHERE GSubDetailID = @GSubDetailID";
            sqlComm.Parameters.AddWithValue("@GSubDetailID",GSubDetailID);

            IDataReader iDataReader = sqlComm.ExecuteReader();
            ProjectInfoModel pInfo = null;
            if(iDataReader.Read())
                pInfo = ConvertDataRowToObject( iDataReader );
            iDataReader.Close();

            DpaConnectionManager.CloseConnection( sqlComm.Connection, sqlTran );

            return pInfo;
        }

        /// <summary>
        /// Removes the row with the given GUID. A GUID that matches no row deletes nothing, since
        /// ExecuteNonQuery does not fail on zero affected rows.
        /// </summary>
        static public void Delete(Guid GprojectInfoID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string deleteCommandText = @"DELETE FROM [ProjectInfo] WHERE [GprojectInfoID] = @GprojectInfoID";
            SqlCommand sqlComm = DpaConnectionManager.ConfigureCommand( sqlcon, sqlTran, DatabaseName );
            sqlComm.CommandText = deleteCommandText;

            sqlComm.Parameters.AddWithValue("@GProjectInfoID",GprojectInfoID);

            sqlComm.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection( sqlComm.Connection, sqlTran );
        }

        /// <summary>
        /// Returns true when some other project already uses ProjectInfoCode. Rows whose
        /// GProjectInfoID equals the argument are excluded, so a record being edited does not count
        /// as its own duplicate. Only the existence of a first row is tested; its columns are never
        /// read.
        /// </summary>
        static public bool TekrarProjectInfoCode(Guid GProjectInfoID, string ProjectInfoCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlComm = DpaConnectionManager.ConfigureCommand( sqlcon, sqlTran, DatabaseName );
            sqlComm.CommandText = @"SELECT * FROM ProjectInfo WHERE GProjectInfoID <> @GProjectInfoID AND ProjectInfoCode = @ProjectInfoCode";

            sqlComm.Parameters.AddWithValue("@GProjectInfoID",GProjectInfoID);
            sqlComm.Parameters.AddWithValue("@ProjectInfoCode",ProjectInfoCode);

            IDataReader iDataReader = sqlComm.ExecuteReader();

            bool result = false;

            if( iDataReader.Read() )
                result = true;
            iDataReader.Close();

            DpaConnectionManager.CloseConnection( sqlComm.Connection, sqlTran );

            return result;
        }

        /// <summary>
        /// Proposes the next free numeric project code within the detail group's range, as text
        /// padded to the width of MaxSubDetailCode. It returns an empty string when no code is left
        /// in the range.
        /// </summary>
        static public string MaxSubDetailCode (DetailGroupModel DetailGroup, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string result = string.Empty;

            // Codes are compared as BIGINT, so only their numeric value counts. Example with range
            // 100 to 199: if 100 to 104 are used, the query gives 105. If none are in range, MAX
            // over no rows is NULL and ISNULL falls back to the minimum, 100. If 199 is used, 200
            // fails the HAVING test, the single aggregate row is dropped and the reader has no
            // row.
            string selectCommandText = @"SELECT ISNULL(MAX(CAST(projectInfoCode AS BIGINT)) + 1, @MinSubDetailCode) AS projectInfoCode FROM 
                                    (SELECT * FROM dbo.ProjectInfo WHERE CAST(ProjectInfoCode AS BIGINT) BETWEEN @MinSubDetailCode AND @MaxSubDetailCode) AS MMM
                                HAVING  ISNULL(MAX(CAST(projectInfoCode AS BIGINT)) + 1, @MinSubDetailCode) BETWEEN @MinSubDetailCode AND @MaxSubDetailCode";

            SqlCommand sqlComm = DpaConnectionManager.ConfigureCommand( sqlcon, sqlTran, DatabaseName );
            sqlComm.CommandText = selectCommandText;

            sqlComm.Parameters.AddWithValue("@MinSubDetailCode",DetailGroup.MinSubDetailCode);
            sqlComm.Parameters.AddWithValue("@MaxSubDetailCode",DetailGroup.MaxSubDetailCode);

            IDataReader iDataReader = sqlComm.ExecuteReader ();
            try
            {
                if (iDataReader.Read())
                    result = iDataReader["projectInfoCode"].ToString().PadLeft(DetailGroup.MaxSubDetailCode.Length, '0');

            }
            catch  { }

            iDataReader.Close();
            DpaConnectionManager.CloseConnection (sqlComm.Connection, sqlTran);

            return result;
        }
        static public List <ProjectInfoModel> SelectAllProjectInfo(Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlComm = DpaConnectionManager.ConfigureCommand( sqlcon, sqlTran, DatabaseName );
            sqlComm.CommandText = @"SELECT dbo.ProjectInfo.* FROM dbo.ProjectInfo 
INNER JOIN dbo.fun_SubDetailGroup(@GuCode) AS Sdtl ON dbo.ProjectInfo.GSubDetailID = Sdtl.GSubDetailID";
            sqlComm.Parameters.AddWithValue("@GuCode", GuCode);

            IDataReader iDataReader = sqlComm.ExecuteReader();

            List<ProjectInfoModel> list = new List<ProjectInfoModel>();
            while( iDataReader.Read() )
                list.Add( ConvertDataRowToObject( iDataReader ) );
            iDataReader.Close();

            DpaConnectionManager.CloseConnection( sqlComm.Connection, sqlTran );

            return list;
        }

        /// <summary>
        /// Copies the given models into the database at DestinationSqlConnectionString, keeping
        /// each GProjectInfoID so the copies share keys with the source. Rows whose GUID already
        /// exists there are skipped by the IF NOT EXISTS guard, so a second run with the same list
        /// inserts nothing new. The integer ProjectInfoID is not in the column list.
        /// </summary>
        static public void InsertToOtherDB(List<ProjectInfoModel> LstProject, string DestinationSqlConnectionString)
        {
            string insertCommandText = @"IF NOT EXISTS (SELECT TOP 1 1 FROM [ProjectInfo] WHERE [GProjectInfoID] = @GProjectInfoID) 
BEGIN 
	INSERT INTO [ProjectInfo] ([GProjectInfoID], [ProjectInfoCode], [ProjectInfoName], [GSubDetailID], [KarfarmaName], [NazerTarh],
	                        [Moshaver],[FromDate], [ToDate], [ProjectPrice], [GharardadNo], [pDescription], [GCompanyID]) VALUES (
                            @GProjectInfoID, @ProjectInfoCode, @ProjectInfoName, @GSubDetailID, @KarfarmaName, @NazerTarh, @Moshaver, 
                            @FromDate, @ToDate, @ProjectPrice, @GharardadNo, @pDescription, @GCompanyID)
END";
            SqlConnection newSQLconn = new SqlConnection(DestinationSqlConnectionString);
            // A single command serves every model. Creating it before Open is allowed because
            // nothing runs until ExecuteNonQuery.
            SqlCommand insCom = newSQLconn.CreateCommand();
            insCom.CommandText = insertCommandText;

            newSQLconn.Open();

            // An empty list opens and closes the connection without running any statement.
            foreach (ProjectInfoModel proj in LstProject)
            {
                // AddWithValue appends, so without this clear the command would also carry every
                // earlier model's parameters.
                insCom.Parameters.Clear();
                insCom.Parameters.AddWithValue("@GProjectInfoID", proj.GProjectInfoID);
                insCom.Parameters.AddWithValue("@ProjectInfoCode", proj.ProjectInfoCode);
                insCom.Parameters.AddWithValue("@ProjectInfoName", proj.ProjectInfoName);
                insCom.Parameters.AddWithValue("@GSubDetailID", proj.GSubDetailID);
                insCom.Parameters.AddWithValue("@KarfarmaName", proj.KarfarmaName);
                insCom.Parameters.AddWithValue("@NazerTarh", proj.NazerTarh);
                insCom.Parameters.AddWithValue("@Moshaver", proj.Moshaver);
                insCom.Parameters.AddWithValue("@FromDate", proj.FromDate);
                insCom.Parameters.AddWithValue("@ToDate", proj.ToDate);
                insCom.Parameters.AddWithValue("@ProjectPrice", proj.ProjectPrice);
                insCom.Parameters.AddWithValue("@GharardadNo", proj.GharardadNo);
                insCom.Parameters.AddWithValue("@pDescription", proj.pDescription);
                insCom.Parameters.AddWithValue("@GCompanyID", proj.GCompanyID);

                insCom.ExecuteNonQuery ();
                
            }
            newSQLconn.Close ();
        }
        #endregion
    }
}
