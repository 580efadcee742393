/*
 * Static data-access methods for sanad records, each of which gets a command from
 * DorsanexConnectionManager.ConfigureCommand, runs parameterized SQL, maps the rows into model
 * objects and then hands the connection and transaction to CloseConnection. One group reads rows
 * for a filtered search report, a per-year control list with a debit/credit balance flag, and a
 * per-year check for any sanad whose Status is not '1'. A second group copies tblSanad headers
 * into a database reached by a separate connection string and returns the ids it inserted as a
 * quoted, comma-separated string, the same form SelectAllByListID parses. The rest choose sanads
 * for tblSanad2 headers, number those headers, and link source sanads to them through
 * tblSanadrad2, whose GSanadID points at the header id that Insert_Sanad2 returns.
 */
using JalnovoAccModel;
using DORSANEX.CommonLibrary;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace CaldaNia
{
    public partial class SanadData
    {
        /// <summary>
        /// Returns one RadyabiReportModel per sanad row (tblSanadrad joined to its tblSanad header
        /// and tblCoding account) that passes every filter. Ranges are inclusive BETWEEN tests, and
        /// account code and description are substring matches.
        /// </summary>
        public static List<RadyabiReportModel> SearchByData(string AccCode, string FromSanadNo, string ToSanadNo,
            string FromDate, string ToDate, decimal FromPrice, decimal ToPrice, string Description, Guid GuCode,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The batch reads the temporary table #Sdtl three times, once for each sub-detail
            // column (GSubDetailID, GSubDetailID5, GSubDetailID6). The text from AHelper.SdtlCond
            // comes first in the same batch. Price is Debit plus Credit, so a row with Debit 0 and
            // Credit 250 has Price 250 and passes a 100 to 500 range. isnull turns a NULL code or
            // description into '', which gives the pattern '%%', so the LIKE matches any non-null
            // value.
            string strViewStyle = AHelper.SdtlCond + @"SELECT dbo.tblSanad.SanadID, dbo.tblSanad.GSanadID, dbo.tblSanad.SanadNo, dbo.tblSanad.SanadDate, 
    dbo.tblSanad.SanadTime, dbo.tblSanadrad.Debit + dbo.tblSanadrad.Credit AS Price, dbo.tblSanadrad.Description, 
    Sdtl.SubDetailCode AS SubDetailCode4, Sdtl.SubDetailName AS SubDetailName4, dbo.tblCoding.AccCode, 
    dbo.tblCoding.AccName, dbo.tblSanadrad.GAccId, dbo.tblSanadrad.GSubDetailID AS GSubDetailID4, dbo.tblSanadrad.GSubDetailID5, 
    dbo.tblSanadrad.GSubDetailID6, Sdtl_1.SubDetailCode AS SubDetailCode5, Sdtl_1.SubDetailName AS SubDetailName5, 
    Sdtl_2.SubDetailCode AS SubDetailCode6, Sdtl_2.SubDetailName AS SubDetailName6
FROM dbo.tblSanad INNER JOIN
    dbo.tblSanadrad ON dbo.tblSanad.GSanadID = dbo.tblSanadrad.GSanadID INNER JOIN
    dbo.tblCoding ON dbo.tblSanadrad.GAccID = dbo.tblCoding.GAccID LEFT OUTER JOIN
    #Sdtl AS Sdtl_2 ON dbo.tblSanadrad.GSubDetailID6 = Sdtl_2.GSubDetailID LEFT OUTER JOIN
    #Sdtl AS Sdtl_1 ON dbo.tblSanadrad.GSubDetailID5 = Sdtl_1.GSubDetailID LEFT OUTER JOIN
    #Sdtl AS Sdtl ON dbo.tblSanadrad.GSubDetailID = Sdtl.GSubDetailID
WHERE  (tblSanad.SanadNo BETWEEN @FromSanadNo AND @ToSanadNo) AND (tblSanad.SanadDate BETWEEN @FromSanadDate AND @ToSanadDate) AND
        (tblSanadrad.Debit + tblSanadrad.Credit BETWEEN @FromPrice AND @ToPrice) 
    AND tblCoding.AccCode Like '%' + isnull(@AccCode,'') + '%'
    AND tblSanadrad.Description Like '%' + isnull(@Desc,'') + '%'";

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = strViewStyle;

            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            cmd.Parameters.AddWithValue("@AccCode", AccCode);
            cmd.Parameters.AddWithValue("@FromSanadDate", FromDate);
            cmd.Parameters.AddWithValue("@FromPrice", FromPrice);
            cmd.Parameters.AddWithValue("@FromSanadNo", FromSanadNo);
            cmd.Parameters.AddWithValue("@ToSanadDate", ToDate);
            cmd.Parameters.AddWithValue("@ToPrice", ToPrice);
            cmd.Parameters.AddWithValue("@ToSanadNo", ToSanadNo);
            cmd.Parameters.AddWithValue("@Desc", Description);

            // The reader uses the connection set up by ConfigureCommand and is closed before
            // CloseConnection is called.
            IDataReader reader = cmd.ExecuteReader();
            List<RadyabiReportModel> lstSearch = new List<RadyabiReportModel>();

            while (reader.Read())
            {
                RadyabiReportModel data = new RadyabiReportModel();

                data.AccCode = reader["AccCode"].ToString();
                data.AccName = reader["AccName"].ToString();
                data.Description = reader["Description"].ToString();
                data.SanadDate = reader["SanadDate"].ToString();
                data.SanadTime = reader["SanadTime"].ToString();
                // SanadId and GSanadId are parsed without a DBNull check because both come from
                // the inner-joined tblSanad header. A value that cannot be parsed throws and ends
                // the whole search.
                data.SanadId = int.Parse(reader["SanadId"].ToString());
                data.GSanadId = new Guid(reader["GSanadId"].ToString());
                data.SanadNo = reader["SanadNo"].ToString();
                // Price stays at the model's default when the sum is NULL.
                if (reader["Price"] != DBNull.Value)
                    data.SanadPrice = decimal.Parse(reader["Price"].ToString());
                // The sub-detail codes and names come from LEFT joins. When nothing matches they
                // are DBNull, and DBNull.ToString() gives an empty string, so these lines need no
                // check.
                data.SubDetailCode4 = reader["SubDetailCode4"].ToString();
                data.SubDetailCode5 = reader["SubDetailCode5"].ToString();
                data.SubDetailCode6 = reader["SubDetailCode6"].ToString();
                // The sub-detail ids come straight from tblSanadrad and may be NULL. When they
                // are, the Guid properties keep their defaults.
                if (reader["GSubdetailId4"] != DBNull.Value)
                    data.GSubdetailId4 = new Guid(reader["GSubdetailId4"].ToString());
                if (reader["GSubdetailId5"] != DBNull.Value)
                    data.GSubdetailId5 = new Guid(reader["GSubdetailId5"].ToString());
                if (reader["GSubdetailId6"] != DBNull.Value)
                    data.GSubdetailId6 = new Guid(reader["GSubdetailId6"].ToString());
                data.SubDetailName4 = reader["SubDetailName4"].ToString();
                data.SubDetailName5 = reader["SubDetailName5"].ToString();
                data.SubDetailName6 = reader["SubDetailName6"].ToString();
                lstSearch.Add(data);
            }

            reader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstSearch;
        }

        #region Control

        /// <summary>
        /// Builds the control list for one FinancialYear. Each row is one tblSanad header with its
        /// debit and credit totals, the names of the creating, updating and approving users, and a
        /// balance flag.
        /// </summary>
        public static List<SanadControlModel> SelectControlSanad(int FinancialYear, Guid gCompanyID,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Debit and credit are summed from View_Sanadrad for each header. SanadLastStatus is 1
            // when the two sums differ and 0 when they are equal, so totals of 500/500 give 0 and
            // 500/450 give 1. The year filter sits in HAVING, which works because FinancialYear is
            // one of the GROUP BY columns. A header with no OperKind match gets the fixed ISNULL
            // title.
            cmd.CommandText =
                @"SELECT Snd.SanadID, Snd.GSanadID, Snd.SanadNo, Snd.SanadDate, Snd.SanadDesc, Snd.Status, Snd.GOperID, Snd.OperKind, SUM(SanR.Debit) AS Debit, 
	SUM(SanR.Credit) AS Credit, Snd.FinancialYear, CASE WHEN SUM(SanR.Debit) <> SUM(SanR.Credit) THEN 1 ELSE 0 END AS SanadLastStatus, 
	ISNULL(dbo.OperKind.Title, N'سند دستی') AS OperKindName, Snd.CreatedBy, Snd.CreatedDate, Snd.LastUpdatedBy, Snd.LastUpdatedDate, Snd.OkBy, 
	Snd.OkDate, Cr.uName AS CreatedByName, Lu.uName AS LastUpdatedByName, Ob.uName AS OkByName, SanadTime
FROM  dbo.View_Sanadrad AS SanR INNER JOIN
    dbo.tblSanad AS Snd ON SanR.GSanadID = Snd.GSanadID LEFT OUTER JOIN
    dbo.OperKind ON Snd.OperKind = dbo.OperKind.Code LEFT OUTER JOIN
    dbo.TUA_User AS Cr ON Snd.CreatedBy = Cr.GuCode LEFT OUTER JOIN
    dbo.TUA_User AS Lu ON Snd.LastUpdatedBy = Lu.GuCode LEFT OUTER JOIN
    dbo.TUA_User AS Ob ON Snd.OkBy = Ob.GuCode
GROUP BY Snd.SanadID, Snd.GSanadID, Snd.SanadNo, Snd.SanadDate, Snd.SanadDesc, Snd.[Status], Snd.OperID, Snd.GOperID, Snd.OperKind, 
	Snd.FinancialYear, dbo.OperKind.Title, Snd.CreatedBy, Snd.CreatedDate, Snd.LastUpdatedBy, Snd.LastUpdatedDate, Snd.OkBy, 
	Snd.OkDate, Cr.uName, Lu.uName, Ob.uName, SanadTime
HAVING Snd.FinancialYear = @FinancialYear
ORDER BY Snd.SanadNo";

            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            IDataReader reader = cmd.ExecuteReader();
            List<SanadControlModel> lstSanadControl = new List<SanadControlModel>();

            while (reader.Read())
            {
                SanadControlModel data = new SanadControlModel();

                // The user columns are optional. When the audit values are missing, the Guid and
                // numeric properties keep their defaults.
                if (reader["CreatedBy"] != DBNull.Value)
                    data.CreatedBy = new Guid(reader["CreatedBy"].ToString());
                data.CreatedByName = reader["CreatedByName"].ToString();
                data.CreatedDate = reader["CreatedDate"].ToString();
                if (reader["Credit"] != DBNull.Value)
                    data.Credit = decimal.Parse(reader["Credit"].ToString());
                if (reader["Debit"] != DBNull.Value)
                    data.Debit = decimal.Parse(reader["Debit"].ToString());
                if (reader["FinancialYear"] != DBNull.Value)
                    data.FinancialYear = int.Parse(reader["FinancialYear"].ToString());
                if (reader["LastUpdatedBy"] != DBNull.Value)
                    data.LastUpdatedBy = new Guid(reader["LastUpdatedBy"].ToString());
                data.LastUpdatedByName = reader["LastUpdatedByName"].ToString();
                data.LastUpdatedDate = reader["LastUpdatedDate"].ToString();
                if (reader["OkBy"] != DBNull.Value)
                    data.OkBy = new Guid(reader["OkBy"].ToString());
                data.OkDate = reader["OkDate"].ToString();
                data.OkName = reader["OkByName"].ToString();
                if (reader["OperKind"] != DBNull.Value)
                    data.OperKind = byte.Parse(reader["OperKind"].ToString());
                data.OperKindName = reader["OperKindName"].ToString();
                data.SanadDate = reader["SanadDate"].ToString();
                data.SanadTime = reader["SanadTime"].ToString();
                if (reader["SanadID"] != DBNull.Value)
                    data.SanadID = int.Parse(reader["SanadID"].ToString());
                if (reader["GSanadID"] != DBNull.Value)
                    data.GSanadID = new Guid(reader["GSanadID"].ToString());
                data.SanadDesc = reader["SanadDesc"].ToString();
                // LastStatus gets the first fixed label only when SanadLastStatus is "0", meaning
                // equal totals. Any other value gets the second label.
                data.SanadLastStatus = reader["SanadLastStatus"].ToString();
                data.LastStatus = data.SanadLastStatus == "0" ? "تراز" : "غیر تراز";
                data.SanadNo = reader["SanadNo"].ToString();
                data.Status = reader["Status"].ToString();

                lstSanadControl.Add(data);
            }

            reader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstSanadControl;
        }

        /// <summary>
        /// Looks for any sanad in the year whose Status is not '1'. ExecuteScalar returns the boxed
        /// 1 when at least one exists and null when none do, so callers test the result for null
        /// rather than for a value.
        /// </summary>
        public static object SelectbyFinancialYear_Status(int FinancialYear,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText =
                "SELECT Top 1 1 From tblSanad Where FinancialYear = @FinancialYear and Status <> '1' ";
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            object Status = cmd.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Status;
        }

        #endregion

        /// <summary>
        /// Maps a numeric SanadID to its GSanadID. When no row matches, ExecuteScalar returns null
        /// and the method returns the empty Guid.
        /// </summary>
        public static Guid SelectGIDByID(int m_SanadID,
           SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            Guid m_GSanadID = new Guid();
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText =
                "SELECT GSanadID From tblSanad Where SanadID = @SanadID ";
            cmd.Parameters.AddWithValue("@SanadID", m_SanadID);

            object objGuid = cmd.ExecuteScalar();
            if (objGuid != null)
                m_GSanadID = new Guid(objGuid.ToString());
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return m_GSanadID;
        }

        /// <summary>
        /// Loads View_Sanad rows for a list of ids given as one comma-separated string. That is the
        /// same quoted form InsertToOtherDB returns.
        /// </summary>
        public static List<SanadModel> SelectAllByListID(string GSanadIDs,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            List<string> paramNames = new List<string>();
            // A null input is treated as empty. Splitting an empty string yields one empty item,
            // which fails TryParse and adds no parameter.
            foreach (string id in (GSanadIDs ?? string.Empty).Split(','))
            {
                Guid gid;
                // Each item is trimmed of spaces and then of single quotes. For example, "
                // 'id1','id2' " becomes two Guid parameters, @GSanadID0 and @GSanadID1. Items that
                // do not parse are skipped without an error.
                if (Guid.TryParse(id.Trim().Trim('\''), out gid))
                {
                    string paramName = "@GSanadID" + paramNames.Count;
                    paramNames.Add(paramName);
                    cmd.Parameters.AddWithValue(paramName, gid);
                }
            }
            // When no item parsed, the clause becomes IN (NULL), which matches no row, so the
            // method returns an empty list instead of building an invalid empty IN ().
            cmd.CommandText = "SELECT * From View_Sanad Where GSanadID IN (" + (paramNames.Count > 0 ? string.Join(",", paramNames) : "NULL") + ")";

            IDataReader reader = cmd.ExecuteReader();
            List<SanadModel> lstSanad = new List<SanadModel>();
            while (reader.Read())
                lstSanad.Add(ConvertDataRowToObject(reader));

            reader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstSanad;
        }

        /// <summary>
        /// Copies each SanadModel header into tblSanad of the database named by
        /// DestinationSqlConnectionString. It returns the GSanadIDs that were actually inserted,
        /// each in single quotes and separated by commas, for example 'g1','g2'. Ids already
        /// present there are left out.
        /// </summary>
        public static string InsertToOtherDB(List<SanadModel> ListSanad, string DestinationSqlConnectionString,
           SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string m_ErrGSanadID = "";
            // The IF NOT EXISTS guard makes a repeat copy insert nothing. ExecuteNonQuery then
            // reports no affected rows, so that id is not added to the result.
            const string tsql = @"IF NOT EXISTS (SELECT TOP 1 1 FROM tblSanad WHERE GSanadID = @GSanadID)
BEGIN
    INSERT INTO tblSanad (SanadNo, SanadMosalsal, SanadDate, SanadTime, SanadDesc, OperKind, Status, CreatedDate, LastUpdatedDate, OkDate, FinancialYear, GSanadID, GOperID, CreatedBy, LastUpdatedBy, OkBy) 
        VALUES (@SanadNo, @SanadMosalsal, @SanadDate, @SanadTime,  @SanadDesc, @OperKind, @Status, @CreatedDate, @LastUpdatedDate, @OkDate, @FinancialYear, @GSanadID, @GOperID, @CreatedBy, @LastUpdatedBy, @OkBy)
END";
            // The sqlcon argument is replaced by a new connection to the destination. The inserts
            // therefore run on that connection without sqlTran.
            sqlcon = new SqlConnection(DestinationSqlConnectionString);
            SqlCommand cmd = sqlcon.CreateCommand();
            cmd.CommandText = tsql;
            sqlcon.Open();

            foreach (SanadModel Sanad in ListSanad)
            {
                // One command is reused for the whole list, so the previous sanad's parameters
                // must be cleared before adding the next set, or the names would be duplicated.
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("GSanadID", Sanad.GSanadID);
                cmd.Parameters.AddWithValue("SanadNo", Sanad.SanadNo);
                cmd.Parameters.AddWithValue("SanadDate", Sanad.SanadDate);
                cmd.Parameters.AddWithValue("SanadTime", Sanad.SanadTime);
                cmd.Parameters.AddWithValue("SanadDesc", Sanad.SanadDesc);
                // Every copied header gets the fixed OperKind 110, not the source model's
                // OperKind.
                cmd.Parameters.AddWithValue("OperKind", 110);
                cmd.Parameters.AddWithValue("Status", Sanad.Status);
                cmd.Parameters.AddWithValue("CreatedDate", Sanad.CreatedDate);
                cmd.Parameters.AddWithValue("LastUpdatedDate", Sanad.LastUpdatedDate);
                cmd.Parameters.AddWithValue("OkDate", Sanad.OkDate);
                cmd.Parameters.AddWithValue("FinancialYear", Sanad.FinancialYear);
                cmd.Parameters.AddWithValue("GOperID", Sanad.GOperID);
                cmd.Parameters.AddWithValue("CreatedBy", Sanad.CreatedBy);
                cmd.Parameters.AddWithValue("LastUpdatedBy", Sanad.LastUpdatedBy);
                cmd.Parameters.AddWithValue("OkBy", Sanad.OkBy);
                cmd.Parameters.AddWithValue("SanadMosalsal", Sanad.SanadMosalsal);

                if (cmd.ExecuteNonQuery() > 0)
                {
                    // Each id is appended with a leading comma, for example ",'g1','g2'", and the
                    // first comma is removed after the loop.
                    m_ErrGSanadID = m_ErrGSanadID + ",'" + Sanad.GSanadID.ToString() + "'";
                }
            }
            sqlcon.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            // With no inserts the string stays empty and is returned as "".
            if (m_ErrGSanadID.Length > 1)
                m_ErrGSanadID = m_ErrGSanadID.Substring(1);
            return m_ErrGSanadID;
        }

        /// <summary>
        /// Opens its own connection to the destination database and sets OperKind on the tblSanad
        /// row with the same GSanadID. When no row matches, the update changes nothing and raises
        /// no error.
        /// </summary>
        public static void UpdateOperKindInOtherDB(SanadModel Sanad, string DestinationSqlConnectionString,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            const string tsql = @"UPDATE tblSanad SET OperKind = @OperKind WHERE GSanadID = @GSanadID";
            sqlcon = new SqlConnection(DestinationSqlConnectionString);
            SqlCommand cmd = sqlcon.CreateCommand();
            cmd.CommandText = tsql;
            sqlcon.Open();
            cmd.Parameters.AddWithValue("@GSanadID", Sanad.GSanadID);
            cmd.Parameters.AddWithValue("@OperKind", Sanad.OperKind);

            cmd.ExecuteNonQuery();
            sqlcon.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Runs the stored procedure usp_ConvertTajmieSanadByGuid for one GSanadID on the
        /// configured connection and ignores the affected-row count.
        /// </summary>
        public static void ConvertTajmieSanadByGuid(Guid GSanadID,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_ConvertTajmieSanadByGuid";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GSanadID", GSanadID);
            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Runs usp_ConvertTajmieSanad for one GSanadID in the same way as
        /// ConvertTajmieSanadByGuid, differing only in the procedure name.
        /// </summary>
        public static void ConvertTajmieSanad(Guid GSanadID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_ConvertTajmieSanad";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GSanadID", GSanadID);
            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        
        /// <summary>
        /// Lists the year's View_Sanad rows that are still free to be linked, newest SanadID first.
        /// </summary>
        public static List<SanadModel> SelectAllForTajmi(int year, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // A sanad is left out once its GSanadID appears as a GSerialID in tblSanadrad2,
            // meaning it has already been linked under a tblSanad2 header by Insert_Sanadrad2.
            const string tsql = @"SELECT * FROM View_Sanad 
WHERE FinancialYear = @FinancialYear
AND GSanadID NOT IN (SELECT GSerialID FROM TblSanadrad2)
ORDER BY SanadID DESC";
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = tsql;
            cmd.Parameters.AddWithValue("@FinancialYear", year);
            IDataReader reader = cmd.ExecuteReader();
            List<SanadModel> lstSanad = new List<SanadModel>();
            while (reader.Read())
                lstSanad.Add(ConvertDataRowToObject(reader));

            reader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstSanad;
        }
        
        /// <summary>
        /// Same query as SelectAllForTajmi but without the tblSanadrad2 exclusion, so sanads that
        /// are already linked are also returned.
        /// </summary>
        public static List<SanadModel> SelectAllForEdgham(int year, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            const string tsql = @"SELECT * FROM View_Sanad 
WHERE FinancialYear = @FinancialYear
ORDER BY SanadID DESC";
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = tsql;
            cmd.Parameters.AddWithValue("@FinancialYear", year);
            IDataReader reader = cmd.ExecuteReader();
            List<SanadModel> lstSanad = new List<SanadModel>();
            while (reader.Read())
                lstSanad.Add(ConvertDataRowToObject(reader));

            reader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstSanad;
        }

        /// <summary>
        /// Reads the year's tblSanad2 headers, oldest SanadDate first, with creator and
        /// last-updater names and the Edghami flag.
        /// </summary>
        public static List<SanadModel> SelectAllSanad2(int year, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The OUTER APPLY counts the tblSanadrad2 links for each header. Edghami is false only
            // when exactly one sanad is linked. Two or more links give true, and so does a header
            // with no links, because the count is then NULL and falls to the ELSE branch.
            const string tsql = @"SELECT     dbo.tblSanad2.GSanadID, dbo.tblSanad2.SanadID, dbo.tblSanad2.SanadNo, dbo.tblSanad2.SanadDate, dbo.tblSanad2.SanadDesc, dbo.tblSanad2.Status, 
       dbo.tblSanad2.CreatedDate, dbo.tblSanad2.LastUpdatedDate, dbo.tblSanad2.FinancialYear, dbo.tblSanad2.GCompanyID, dbo.tblSanad2.CreatedBy, dbo.tblSanad2.LastUpdatedBy, 
       dbo.TUA_User.uName AS CreatedByName, TUA_User_1.uName AS UpdatedByName, CASE Sanadrad2.SanadCount WHEN 1 THEN CAST(0 AS BIT) ELSE CAST(1 AS BIT) END AS Edghami
FROM   dbo.TUA_User AS TUA_User_1 RIGHT OUTER JOIN dbo.tblSanad2 ON TUA_User_1.GuCode = dbo.tblSanad2.LastUpdatedBy LEFT OUTER JOIN
       dbo.TUA_User ON dbo.tblSanad2.CreatedBy = dbo.TUA_User.GuCode OUTER APPLY 
       (SELECT GSanadID, COUNT(GSerialID) AS SanadCount FROM tblSanadrad2 WHERE GSanadID = tblSanad2.GSanadID GROUP BY GSanadID) AS Sanadrad2
WHERE FinancialYear = @FinancialYear
ORDER BY SanadDate";
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = tsql;
            cmd.Parameters.AddWithValue("@FinancialYear", year);
            List<SanadModel> lstSanad = new List<SanadModel>();
            IDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                SanadModel Sanad = new SanadModel();
                if (reader["SanadID"] != DBNull.Value)
                    Sanad.SanadID = int.Parse(reader["SanadID"].ToString());
                // The BIT column reads back as a bool whose text is "True" or "False", which
                // bool.Parse accepts. There is no DBNull check because the CASE always yields 0 or
                // 1.
                Sanad.Edghami = bool.Parse(reader["Edghami"].ToString());
                if (reader["GSanadID"] != DBNull.Value)
                    Sanad.GSanadID = new Guid(reader["GSanadID"].ToString());
                Sanad.SanadNo = reader["SanadNo"].ToString();

                Sanad.SanadDate = reader["SanadDate"].ToString();
                Sanad.SanadDesc = reader["SanadDesc"].ToString();
                Sanad.Status = reader["Status"].ToString();
                if (reader["CreatedBy"] != DBNull.Value)
                    Sanad.CreatedBy = new Guid(reader["CreatedBy"].ToString());
                Sanad.CreatedByName = reader["CreatedByName"].ToString();
                Sanad.CreatedDate = reader["CreatedDate"].ToString();
                // Unlike the other mappers here, the missing values are written back explicitly:
                // an empty Guid, an empty string and year 0.
                if (reader["LastUpdatedBy"] != DBNull.Value)
                    Sanad.LastUpdatedBy = new Guid(reader["LastUpdatedBy"].ToString());
                else
                    Sanad.LastUpdatedBy = new Guid();
                if (reader["UpdatedByName"] != DBNull.Value)
                    Sanad.LastUpdatedByName = reader["UpdatedByName"].ToString();
                else
                    Sanad.LastUpdatedByName = String.Empty;

                if (reader["LastUpdatedDate"] != DBNull.Value)
                    Sanad.LastUpdatedDate = reader["LastUpdatedDate"].ToString();
                else
                    Sanad.LastUpdatedDate = String.Empty;
                if (reader["FinancialYear"] != DBNull.Value)
                    Sanad.FinancialYear = int.Parse(reader["FinancialYear"].ToString());
                else
                    Sanad.FinancialYear = 0;


                lstSanad.Add(Sanad);
            }
            reader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstSanad;
        }

        /// <summary>
        /// Inserts one tblSanad2 header and returns its new GSanadID. The id is generated by the
        /// server with NEWID() and selected back in the same batch, so any GSanadID already set on
        /// the model is ignored.
        /// </summary>
        public static Guid Insert_Sanad2(SanadModel sanad, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            const string tsql = @"DECLARE @GSanadID uniqueidentifier
SET @GSanadID = NEWID()
INSERT INTO tblSanad2 (GSanadID, SanadNo, SanadDate, SanadDesc, Status, CreatedDate, FinancialYear, CreatedBy) 
VALUES (@GSanadID, @SanadNo, @SanadDate, @SanadDesc, @Status, @CreatedDate, @FinancialYear, @CreatedBy)
SELECT @GSanadID AS GSanadID";

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = tsql;
            cmd.Parameters.AddWithValue("@SanadNo", sanad.SanadNo);
            cmd.Parameters.AddWithValue("@SanadDate", sanad.SanadDate);
            cmd.Parameters.AddWithValue("@SanadDesc", sanad.SanadDesc);
            cmd.Parameters.AddWithValue("@Status", sanad.Status);
            cmd.Parameters.AddWithValue("@FinancialYear", sanad.FinancialYear);
            cmd.Parameters.AddWithValue("@CreatedBy", sanad.CreatedBy);
            cmd.Parameters.AddWithValue("@CreatedDate", sanad.CreatedDate);

            // The final SELECT makes the new id the first column of the first row, which is what
            // ExecuteScalar returns. The id is then parsed from its text form.
            Guid GSanadID = new Guid(cmd.ExecuteScalar().ToString());
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return GSanadID;
        }

        /// <summary>
        /// Inserts one tblSanadrad2 link for each model, each with a fresh NEWID() key. An empty
        /// list runs no insert but still closes through CloseConnection.
        /// </summary>
        public static void Insert_Sanadrad2(List<SanadradModel> LstSanadrad, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            const string tsql = @"INSERT INTO tblSanadrad2 (GSanadradID, GSanadID, GSerialId) VALUES (NEWID(), @GSanadID, @GSerialId)";
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = tsql;
            foreach (SanadradModel SanadModel in LstSanadrad)
            {
                // Parameters are cleared on each pass because the same command object is reused
                // for every row.
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@GSanadID", SanadModel.GSanadID);
                cmd.Parameters.AddWithValue("@GSerialID", SanadModel.GSerialID);
                cmd.ExecuteNonQuery();
            }
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Returns the next tblSanad2 number for the year as text. It is one more than the largest
        /// number found, or "1" when the year has no headers.
        /// </summary>
        public static string GetNewSanad2No(int Year, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // SanadNo is cast to INT before MAX, so existing numbers "3", "9" and "10" give 11
            // rather than the text maximum "9" plus one. A SanadNo that cannot convert to INT
            // makes the query fail.
            const string tsql =
                    @"SELECT ISNULL(MAX(CAST(SanadNo AS INT)), 0) + 1 AS NewSanadNo FROM tblSanad2 
WHERE FinancialYear = @FinancialYear";

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = tsql;
            cmd.Parameters.AddWithValue("@FinancialYear", Year);
            string strSanadNo = cmd.ExecuteScalar().ToString();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return strSanadNo;
        }
    }
}
