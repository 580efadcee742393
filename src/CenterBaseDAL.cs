/*
 * Reads and writes center base records in tblCenterBase on SQL Server, and reads them back through
 * View_CenterBase and View_CenterProjects. Every method except InsertToOtherDB follows the same
 * pattern. It gets its command from DpaConnectionManager.ConfigureCommand using the caller's
 * optional connection, transaction and database name, runs one statement, then passes that
 * connection and transaction to DpaConnectionManager.CloseConnection before returning. View rows
 * become CenterBaseModel objects through ConvertDataRowToObject, so any query that feeds it must
 * return every column it reads. Two helpers propose the next numeric cbCode, and InsertToOtherDB
 * copies models into another database over its own connection.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;
using UserAccessModel;

#endregion

namespace CaldaNia
{
    /// <summary>
    /// A stateless static class: each call builds its own SqlCommand, so calls share nothing except
    /// the connection and transaction the caller passes in.
    /// </summary>
    public sealed class CenterBaseDAL
    {
        #region Private Memebers

        /// <summary>
        /// Maps the current reader row to a CenterBaseModel by column name, with the view's
        /// CenterBaseID and GCenterBaseID feeding cbID and GcbID. Guarded columns that are NULL
        /// keep the model's defaults. The unguarded string columns become empty strings, because
        /// DBNull.ToString returns an empty string. SharingBaseCode has no NULL check, so a NULL
        /// there makes byte.Parse throw. The caller must have positioned the reader on a row with
        /// Read first.
        /// </summary>
        static CenterBaseModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            CenterBaseModel returnValue = new CenterBaseModel();
            if (iDataReader["CenterBaseID"] != DBNull.Value) returnValue.cbID = int.Parse(iDataReader["CenterBaseID"].ToString());
            if (iDataReader["GCenterBaseID"] != DBNull.Value) returnValue.GcbID = new Guid(iDataReader["GCenterBaseID"].ToString());
            returnValue.cbCode = iDataReader["cbCode"].ToString();
            returnValue.cbName = iDataReader["cbName"].ToString();
            returnValue.cbDesc = iDataReader["cbDesc"].ToString();
            if (iDataReader["CenterBaseTypeCode"] != DBNull.Value) returnValue.CenterBaseTypeCode = byte.Parse(iDataReader["CenterBaseTypeCode"].ToString());
            if (iDataReader["OverheadRate"] != DBNull.Value) returnValue.OverheadRate = decimal.Parse(iDataReader["OverheadRate"].ToString());
            if (iDataReader["OverheadPercent"] != DBNull.Value) returnValue.OverheadPercent = decimal.Parse(iDataReader["OverheadPercent"].ToString());
            if (iDataReader["GroundLevel"] != DBNull.Value) returnValue.GroundLevel = decimal.Parse(iDataReader["GroundLevel"].ToString());
            if (iDataReader["Power"] != DBNull.Value) returnValue.Power = int.Parse(iDataReader["Power"].ToString());
            returnValue.SharingBaseCode = byte.Parse(iDataReader["SharingBaseCode"].ToString());
            returnValue.CenterBaseTypeTitle = iDataReader["CenterBaseTypeTitle"].ToString();
            if (iDataReader["GSubDetailID"] != DBNull.Value) returnValue.GSubDetailID = new Guid(iDataReader["GSubDetailID"].ToString());
            if (iDataReader["GCompanyID"] != DBNull.Value) returnValue.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            return returnValue;
        }

        #endregion

        #region INSERT, UPDATE, DELETE, SELECT

        /// <summary>
        /// Creates a row and returns its new GUID. The SQL batch generates the GUID with newid(),
        /// uses it in the insert, and echoes it back through the final SELECT; cbID is not written
        /// here.
        /// </summary>
        public static Guid Insert(string cbCode, string cbName, string cbDesc, byte centerBaseTypeCode, decimal overheadRate, decimal groundLevel,
        int power, byte sharingBaseCode, Guid GSubDetailID, Guid gCompanyID, decimal OverheadPercent, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = @"DECLARE @GcbID uniqueidentifier
SET @GcbID = newid()
INSERT INTO [tblCenterBase] ([GcbID], [cbCode], [cbName], [cbDesc], [CenterBaseTypeCode], [OverheadRate], [GroundLevel],
    [Power], [SharingBaseCode], GSubDetailID, GCompanyID, OverheadPercent) VALUES (@GcbID, @cbCode, @cbName, @cbDesc, @CenterBaseTypeCode, @OverheadRate,
    @GroundLevel, @Power, @SharingBaseCode,	@GSubDetailID, @GCompanyID, @OverheadPercent) 

SELECT @GcbID AS cbID";

            sqlCommand.Parameters.AddWithValue("@cbCode", cbCode);
            sqlCommand.Parameters.AddWithValue("@cbName", cbName);
            sqlCommand.Parameters.AddWithValue("@cbDesc", cbDesc);
            sqlCommand.Parameters.AddWithValue("@CenterBaseTypeCode", centerBaseTypeCode);
            sqlCommand.Parameters.AddWithValue("@OverheadRate", overheadRate);
            sqlCommand.Parameters.AddWithValue("@OverheadPercent", OverheadPercent);
            sqlCommand.Parameters.AddWithValue("@GroundLevel", groundLevel);
            sqlCommand.Parameters.AddWithValue("@Power", power);
            sqlCommand.Parameters.AddWithValue("@SharingBaseCode", sharingBaseCode);
            sqlCommand.Parameters.AddWithValue("@GSubDetailID", GSubDetailID);
            sqlCommand.Parameters.AddWithValue("@GCompanyID", gCompanyID);

            // ExecuteScalar returns the first column of the first row, which is the @GcbID
            // selected at the end of the batch; its text form is parsed back into a Guid.
            Guid newID = new Guid(sqlCommand.ExecuteScalar().ToString());

            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return newID;
        }

        /// <summary>
        /// Looks up one record by GUID through View_CenterBase, matching the view's GCenterBaseID
        /// column. Returns null when no row matches, and maps only the first row read.
        /// </summary>
        public static CenterBaseModel Select(Guid GcbID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = "SELECT * FROM View_CenterBase WHERE GCenterBaseID = @GCbID";
            sqlCommand.Parameters.AddWithValue("@GcbID", GcbID);

            IDataReader iDataReader = sqlCommand.ExecuteReader();
            CenterBaseModel newCbModel = null;
            if (iDataReader.Read()) newCbModel = ConvertDataRowToObject(iDataReader);
            // The reader is closed before the connection is handed to CloseConnection, so the
            // connection has no open reader if the caller reuses it.
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return newCbModel;
        }

        /// <summary>
        /// Overwrites every editable column of the row whose GcbID matches; GCompanyID and the GUID
        /// itself are not changed. A GcbID with no row updates nothing and raises no error, since
        /// the row count from ExecuteNonQuery is ignored.
        /// </summary>
        public static void Update(Guid GcbID, string cbCode, string cbName, string cbDesc, byte centerBaseTypeCode, decimal overheadRate, decimal groundLevel,
        int power, byte sharingBaseCode, Guid GSubDetailID, decimal OverheadPercent, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sqlStr = @"UPDATE [tblCenterBase] SET
	[cbCode] = @cbCode, [cbName] = @cbName, [cbDesc] = @cbDesc, [CenterBaseTypeCode] = @CenterBaseTypeCode, [OverheadRate] = @OverheadRate,
	[GroundLevel] = @GroundLevel, [Power] = @Power, [SharingBaseCode] = @SharingBaseCode, GSubDetailID = @GSubDetailID, OverheadPercent = @OverheadPercent
WHERE [GcbID] = @GcbID";

            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = sqlStr;

            sqlCommand.Parameters.AddWithValue("@GcbID", GcbID);
            sqlCommand.Parameters.AddWithValue("@cbCode", cbCode);
            sqlCommand.Parameters.AddWithValue("@cbName", cbName);
            sqlCommand.Parameters.AddWithValue("@cbDesc", cbDesc);
            sqlCommand.Parameters.AddWithValue("@CenterBaseTypeCode", centerBaseTypeCode);
            sqlCommand.Parameters.AddWithValue("@OverheadPercent", OverheadPercent);
            sqlCommand.Parameters.AddWithValue("@OverheadRate", overheadRate);
            sqlCommand.Parameters.AddWithValue("@GroundLevel", groundLevel);
            sqlCommand.Parameters.AddWithValue("@Power", power);
            sqlCommand.Parameters.AddWithValue("@SharingBaseCode", sharingBaseCode);
            sqlCommand.Parameters.AddWithValue("@GSubDetailID", GSubDetailID);

            sqlCommand.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
        }

        /// <summary>
        /// Writes only OverheadRate from the model, keyed by the model's GcbID; OverheadPercent and
        /// all other columns stay as stored.
        /// </summary>
        public static void UpdateOverhead(CenterBaseModel CenterBase, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = "UPDATE [tblCenterBase] SET [OverheadRate] = @OverheadRate WHERE [GcbID] = @GcbID";

            sqlCommand.Parameters.AddWithValue("@GcbID", CenterBase.GcbID);
            sqlCommand.Parameters.AddWithValue("@OverheadRate", CenterBase.OverheadRate);
            sqlCommand.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
        }

        /// <summary>
        /// Removes the row with the given GcbID. Deleting a GUID that has no row affects no rows
        /// and is not reported.
        /// </summary>
        public static void Delete(Guid GcbID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = "DELETE FROM [tblCenterBase] WHERE [GcbID] = @GcbID";
            sqlCommand.Parameters.AddWithValue("@GcbID", GcbID);
            sqlCommand.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
        }

        /// <summary>
        /// Proposes the next cbCode across the whole table: the largest code read as a bigint plus
        /// one, or MinSubDetailCode when the table is empty, because MAX over no rows is NULL.
        /// Every cbCode in the table must cast to bigint, or the query fails.
        /// </summary>
        public static string MaxCenterBaseID(string MinSubDetailCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sqlStr = "SELECT ISNULL(MAX(CAST(cbCode as bigint)) + 1, @MinSubDetailCode) as MaxNo from tblCenterBase ";

            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = sqlStr;

            sqlCommand.Parameters.AddWithValue("@MinSubDetailCode", MinSubDetailCode);
            // ISNULL takes the bigint type of its first argument, so the result loses any leading
            // zeros and is padded back to the length of MinSubDetailCode. Example: codes 0041 and
            // 0042 with minimum 0001 give 43, padded to 0043, and an empty table gives 1, padded
            // to 0001. PadLeft never truncates, so a longer value is returned unchanged.
            string No = sqlCommand.ExecuteScalar().ToString().PadLeft(MinSubDetailCode.Length, '0');

            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return No;
        }

        /// <summary>
        /// Returns the record linked to the given sub-detail GUID, or null when there is none. If
        /// several rows match, only the first one the view yields is returned.
        /// </summary>
        public static CenterBaseModel SelectBySubDetailID(Guid GSubDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sqlStr = "SELECT * FROM View_CenterBase WHERE GSubDetailID = @GSubDetailID";

            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = sqlStr;
            sqlCommand.Parameters.AddWithValue("@GSubDetailID", GSubDetailID);
            IDataReader iDataReader = sqlCommand.ExecuteReader();
            CenterBaseModel returnValue = null;
            if (iDataReader.Read()) returnValue = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return returnValue;
        }

        /// <summary>
        /// Returns true when some other row, one with a different GcbID, already uses cbCode.
        /// Excluding the row's own GUID lets an update that keeps its existing code pass. Only
        /// whether a row exists is checked; its content is not read.
        /// </summary>
        public static bool TekrarCenterBaseCode(Guid GcbID, string cbCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sqlStr = "SELECT * FROM tblCenterBase Where GcbID <> @GcbID And cbCode = @cbCode";

            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = sqlStr;
            sqlCommand.Parameters.AddWithValue("@GcbID", GcbID);
            sqlCommand.Parameters.AddWithValue("@cbCode", cbCode);
            IDataReader iDataReader = sqlCommand.ExecuteReader();
            bool returnValue = iDataReader.Read();
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return returnValue;
        }

        /// <summary>
        /// Lists records under the given GDetailID that have a matching sub-detail group; the inner
        /// join drops view rows with no match.
        /// </summary>
        public static List<CenterBaseModel> SelectAllWithSubDetail(Guid GDetailID, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = @"SELECT Vcb.* FROM View_CenterBase AS Vcb INNER JOIN dbo.tblSubDetailGroup AS Sdtl ON Vcb.GSubDetailID = Sdtl.GSubDetailID
WHERE Vcb.GDetailID = @GDetailID";

            // A non-empty GuCode replaces the whole command text, joining the dbo.SubDetailGroup
            // function called with GuCode instead of the tblSubDetailGroup table. @GuCode is added
            // only in this branch because only this text uses it.
            if (GuCode != Guid.Empty)
            {
                sqlCommand.CommandText = @"SELECT Vcb.* FROM View_CenterBase AS Vcb INNER JOIN dbo.SubDetailGroup(@GuCode) AS Sdtl ON Vcb.GSubDetailID = Sdtl.GSubDetailID
WHERE Vcb.GDetailID = @GDetailID";

                sqlCommand.Parameters.AddWithValue("@GuCode", GuCode);
            }

            // @GDetailID is added after the branch because both command texts filter on it.
            sqlCommand.Parameters.AddWithValue("@GDetailID", GDetailID);
            IDataReader iDataReader = sqlCommand.ExecuteReader();
            List<CenterBaseModel> CbModelLst = new List<CenterBaseModel>();

            while (iDataReader.Read())
            {
                CbModelLst.Add(ConvertDataRowToObject(iDataReader));
            }

            iDataReader.Close();

            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return CbModelLst;
        }

        public static List<CenterBaseModel> SelectAll(Guid GuCode, int CenterBaseTypeCode = 0, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = @"SELECT Vcb.* FROM View_CenterBase AS Vcb INNER JOIN dbo.fun_SubDetailGroup(@GuCode) AS Sdtl ON Vcb.GSubDetailID = Sdtl.GSubDetailID
WHERE CenterBaseTypeCode = @CenterBaseTypeCode OR @CenterBaseTypeCode = 0";

            // For Guid.Empty the join becomes LEFT OUTER, so the function's result removes no rows
            // and every view row that passes the type filter is returned. Any other GuCode keeps
            // only rows whose GSubDetailID appears in dbo.fun_SubDetailGroup(@GuCode).
            if (GuCode == Guid.Empty)
                sqlCommand.CommandText = @"SELECT Vcb.* FROM View_CenterBase AS Vcb LEFT OUTER JOIN dbo.fun_SubDetailGroup(@GuCode) AS Sdtl ON Vcb.GSubDetailID = Sdtl.GSubDetailID
WHERE CenterBaseTypeCode = @CenterBaseTypeCode OR @CenterBaseTypeCode = 0";

            // @GuCode is added in both branches because both command texts call the function with
            // it.
            sqlCommand.Parameters.AddWithValue("@GuCode", GuCode);
            sqlCommand.Parameters.AddWithValue("@CenterBaseTypeCode", CenterBaseTypeCode);
            IDataReader iDataReader = sqlCommand.ExecuteReader();
            List<CenterBaseModel> CbModelLst = new List<CenterBaseModel>();

            while (iDataReader.Read())
            {
                CbModelLst.Add(ConvertDataRowToObject(iDataReader));
            }

            iDataReader.Close();

            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return CbModelLst;
        }

        /// <summary>
        /// Proposes the next cbCode inside DetailGroup's range, or returns an empty string when the
        /// range is used up. Only codes between MinSubDetailCode and MaxSubDetailCode count, so
        /// codes elsewhere in the table cannot push the number outside the range.
        /// </summary>
        public static string MaxCenterBaseNo(DetailGroupModel DetailGroup, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The aggregate always produces one row, holding MinSubDetailCode when no code lies in
            // the range, and HAVING removes that row when the next number would pass
            // MaxSubDetailCode. Example with range 1000 to 1999: a highest code of 1005 gives
            // 1006. If 1999 already exists, the next number is 2000, no row comes back and
            // NewCenterNo stays empty.
            string sqlStr = @"SELECT ISNULL(MAX(CAST(cbCode AS BIGINT)) + 1, @MinSubDetailCode) AS cbCode FROM
                    (SELECT * FROM dbo.tblCenterBase WHERE CAST(cbCode AS BIGINT) BETWEEN @MinSubDetailCode AND @MaxSubDetailCode) AS MMM
                    HAVING ISNULL(MAX(CAST(cbCode AS BIGINT)) + 1, @MinSubDetailCode) BETWEEN @MinSubDetailCode AND @MaxSubDetailCode";

            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = sqlStr;

            sqlCommand.Parameters.AddWithValue("@MinSubDetailCode", DetailGroup.MinSubDetailCode);
            sqlCommand.Parameters.AddWithValue("@MaxSubDetailCode", DetailGroup.MaxSubDetailCode);

            IDataReader iDataReader = sqlCommand.ExecuteReader();
            string NewCenterNo = string.Empty;
            try
            {
                // Padding here uses the length of MaxSubDetailCode, unlike MaxCenterBaseID, which
                // pads to MinSubDetailCode. Any exception while reading is caught, and the method
                // then also returns the empty string.
                if (iDataReader.Read()) NewCenterNo = iDataReader["cbCode"].ToString().PadLeft(DetailGroup.MaxSubDetailCode.Length, '0');
            }
            catch { }

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return NewCenterNo;
        }

        public static List<CenterProjectModel> SelectAllCenterProject(Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            if (GuCode == Guid.Empty)
                sqlCommand.CommandText = "SELECT Vcp.* FROM View_CenterProjects AS Vcp LEFT OUTER JOIN dbo.fun_SubDetailGroup(@GuCode) AS Sdtl ON Vcp.GSubDetailID = Sdtl.GSubDetailID";
            else
                sqlCommand.CommandText = "SELECT Vcp.* FROM View_CenterProjects AS Vcp INNER JOIN dbo.fun_SubDetailGroup(@GuCode) AS Sdtl ON Vcp.GSubDetailID = Sdtl.GSubDetailID";

            sqlCommand.Parameters.AddWithValue("@GuCode", GuCode);
            IDataReader iDataReader = sqlCommand.ExecuteReader();
            List<CenterProjectModel> CbProjectLst = new List<CenterProjectModel>();

            while (iDataReader.Read())
            {
                // Each row is mapped inline rather than through ConvertDataRowToObject. None of
                // these columns is NULL-checked, so a NULL Kind, GID or GSubDetailID makes the
                // parse throw.
                CenterProjectModel cpm = new CenterProjectModel();
                cpm.Kind = int.Parse(iDataReader["Kind"].ToString());
                cpm.GID = new Guid(iDataReader["GID"].ToString());
                cpm.GSubDetailID = new Guid(iDataReader["GSubDetailID"].ToString());
                cpm.SubDetailCode = iDataReader["SubDetailCode"].ToString();
                cpm.SubDetailName = iDataReader["SubDetailName"].ToString();

                CbProjectLst.Add(cpm);
            }

            iDataReader.Close();

            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return CbProjectLst;
        }

        /// <summary>
        /// Lists the project rows referenced by order details whose master has the given
        /// GDoreMaliID, further limited to the sub-detail groups returned for GuCode. All joins are
        /// inner and there is no Guid.Empty branch, so GuCode always filters. A project referenced
        /// by several detail rows appears once per row, since no DISTINCT is applied.
        /// </summary>
        public static List<CenterProjectModel> SelectAllCenterProject(Guid GuCode, Guid GDoreMaliID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = @"SELECT Vcp.* FROM ABCTashimOrderMaster AbcM INNER JOIN 
	View_ABCTashimOrderDetail AS AbcCb ON AbcM.GTashimOrderMasterID = AbcCb.GTashimOrderMasterID INNER JOIN 
	View_CenterProjects AS Vcp ON AbcCb.GcbID = Vcp.gID INNER JOIN 
	dbo.fun_SubDetailGroup(@GuCode) AS Sdtl ON Vcp.GSubDetailID = Sdtl.GSubDetailID
WHERE AbcM.GDoreMaliID = @GDoreMaliID";

            sqlCommand.Parameters.AddWithValue("@GuCode", GuCode);
            sqlCommand.Parameters.AddWithValue("@GDoreMaliID", GDoreMaliID);

            IDataReader iDataReader = sqlCommand.ExecuteReader();
            List<CenterProjectModel> CbProjectLst = new List<CenterProjectModel>();

            while (iDataReader.Read())
            {
                // Uses the same inline mapping and NULL behaviour as the other
                // SelectAllCenterProject overload.
                CenterProjectModel cpm = new CenterProjectModel();
                cpm.Kind = int.Parse(iDataReader["Kind"].ToString());
                cpm.GID = new Guid(iDataReader["GID"].ToString());
                cpm.GSubDetailID = new Guid(iDataReader["GSubDetailID"].ToString());
                cpm.SubDetailCode = iDataReader["SubDetailCode"].ToString();
                cpm.SubDetailName = iDataReader["SubDetailName"].ToString();

                CbProjectLst.Add(cpm);
            }

            iDataReader.Close();

            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);

            return CbProjectLst;
        }

        /// <summary>
        /// Copies the given models into tblCenterBase of another database, keeping each GcbID. IF
        /// NOT EXISTS skips rows whose GcbID is already there, so running it again inserts only the
        /// missing rows. It opens its own connection from the connection string and uses neither
        /// DpaConnectionManager nor a transaction, so rows inserted before a failing one remain. An
        /// empty list opens and closes the connection without writing anything.
        /// </summary>
        public static void InsertToOtherDB(List<CenterBaseModel> LstCenter, string DestinationSqlConnectionString)
        {
            string sqlStr = @"IF NOT EXISTS (SELECT TOP 1 1 FROM [tblCenterBase] WHERE [GcbID] = @GcbID) 
BEGIN 
	INSERT INTO [tblCenterBase] ([GcbID], [cbCode], [cbName], [cbDesc], [CenterBaseTypeCode], [OverheadRate], [GroundLevel],
	                            [Power], [SharingBaseCode], GSubDetailID, GCompanyID, [OverheadPercent]) VALUES (
                                @GcbID, @cbCode, @cbName, @cbDesc, @CenterBaseTypeCode, @OverheadRate, @GroundLevel, 
	                            @Power, @SharingBaseCode, @GSubDetailID, @GCompanyID, @OverheadPercent)
END";

            SqlConnection sqlcon = new SqlConnection(DestinationSqlConnectionString);
            SqlCommand sqlCommand = sqlcon.CreateCommand();
            sqlCommand.CommandText = sqlStr;

            sqlcon.Open();

            foreach (CenterBaseModel item in LstCenter)
            {
                // One command is reused for every item. Clearing the parameters first stops
                // AddWithValue from adding a second parameter with the same name on the next pass.
                sqlCommand.Parameters.Clear();

                sqlCommand.Parameters.AddWithValue("@GcbID", item.GcbID);
                sqlCommand.Parameters.AddWithValue("@cbCode", item.cbCode);
                sqlCommand.Parameters.AddWithValue("@cbName", item.cbName);
                sqlCommand.Parameters.AddWithValue("@cbDesc", item.cbDesc);
                sqlCommand.Parameters.AddWithValue("@CenterBaseTypeCode", item.CenterBaseTypeCode);
                sqlCommand.Parameters.AddWithValue("@OverheadRate", item.OverheadRate);
                sqlCommand.Parameters.AddWithValue("@OverheadPercent", item.OverheadPercent);
                sqlCommand.Parameters.AddWithValue("@GroundLevel", item.GroundLevel);
                sqlCommand.Parameters.AddWithValue("@Power", item.Power);
                sqlCommand.Parameters.AddWithValue("@SharingBaseCode", item.SharingBaseCode);
                sqlCommand.Parameters.AddWithValue("@GSubDetailID", item.GSubDetailID);
                sqlCommand.Parameters.AddWithValue("@GCompanyID", item.GCompanyID);
                sqlCommand.ExecuteNonQuery();
            }

            sqlcon.Close();
        }

        #endregion
    }
}
