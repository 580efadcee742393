/*
 * Reads and writes rows of the Notes table and of a side table, BatizUsersManual, through static
 * methods. Each method builds one SqlCommand with DorsanexConnectionManager.ConfigureCommand,
 * binds named parameters and executes it. It then passes the command's connection and the optional
 * transaction to DorsanexConnectionManager.CloseConnection. The note reads all run the same
 * four-table join, so ConvertDataRowToObject always finds the three user-name aliases it asks for.
 * SelectRahandazi works differently: it makes sure BatizUsersManual exists and returns an open
 * reader that the caller must close.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;
namespace CaldaNia
{
    /// <summary>
    /// Holds no fields, so calls share nothing but the connection and transaction a caller passes
    /// in.
    /// </summary>
    public sealed class NoteDAL
    {

        /// <summary>
        /// Maps the reader's current row to a NoteModel. Only NoteId and the three user GUID
        /// columns are checked for DBNull. The text columns go through ToString, so a null date or
        /// name arrives as an empty string. The reader must expose every named column, including
        /// the CreatedByName, LastUpdatedByName and OKByName aliases, or the name indexer throws.
        /// </summary>
        private static NoteModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            NoteModel Note = new NoteModel();
            if (iDataReader["NoteId"] != DBNull.Value) Note.NoteId = int.Parse(iDataReader["NoteId"].ToString());
            Note.NoteDesc = iDataReader["NoteDesc"].ToString();
            Note.NoteDate = iDataReader["NoteDate"].ToString();
            Note.NoteTitle = iDataReader["NoteTitle"].ToString();

            // The Guid constructor parses the column's string form; a null column leaves CreatedBy
            // unassigned here, and the same holds for LastUpdatedBy and OKBy below.
            if (iDataReader["CreatedBy"] != DBNull.Value) Note.CreatedBy = new Guid(iDataReader["CreatedBy"].ToString());
            Note.CreatedByName = iDataReader["CreatedByName"].ToString();
            Note.CreatedDate = iDataReader["CreatedDate"].ToString();

            if (iDataReader["LastUpdatedBy"] != DBNull.Value) Note.LastUpdatedBy = new Guid(iDataReader["LastUpdatedBy"].ToString());
            Note.LastUpdatedByName = iDataReader["LastUpdatedByName"].ToString();
            Note.LastUpdatedDate = iDataReader["LastUpdatedDate"].ToString();

            if (iDataReader["OKBy"] != DBNull.Value) Note.OKBy = new Guid(iDataReader["OKBy"].ToString());
            Note.OKByName = iDataReader["OKByName"].ToString();
            Note.OKDate = iDataReader["OKDate"].ToString();
            return Note;
        }
        /// <summary>
        /// Sends only the date, title, text and creator fields. NoteId is not sent, and the
        /// last-updated and OK columns are filled later by Update and OK.
        /// </summary>
        public static void Insert(NoteModel Note, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            command.CommandText =
                "INSERT INTO [Notes] ([NoteDate], [NoteTitle], [NoteDesc], [CreatedBy], [CreatedDate])\r\n" +
                "\t\tVALUES (@NoteDate, @NoteTitle, @NoteDesc, @CreatedBy, @CreatedDate)";
            // SqlClient binds parameters by name, so the order of these calls need not match the
            // column order in the SQL text.
            command.Parameters.AddWithValue("@NoteDate", Note.NoteDate);
            command.Parameters.AddWithValue("@NoteDesc", Note.NoteDesc);
            command.Parameters.AddWithValue("@NoteTitle", Note.NoteTitle);

            command.Parameters.AddWithValue("@CreatedDate", Note.CreatedDate);
            command.Parameters.AddWithValue("@CreatedBy", Note.CreatedBy);
            command.ExecuteNonQuery();
            // This runs only after ExecuteNonQuery returns; if the statement throws, it is not
            // reached.
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
        }
        /// <summary>
        /// Returns the note with the given id along with the display names for CreatedBy,
        /// LastUpdatedBy and OKBy. The LEFT OUTER JOINs keep the note when a user GUID is null or
        /// matches no TUA_User row, and that name then comes back empty. Returns null when no row
        /// matches.
        /// </summary>
        public static NoteModel Select(int NoteId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            command.CommandText =
                "SELECT Nt.*, Cr.uName AS CreatedByName, Lu.uName AS LastUpdatedByName, OOK.uName AS OKByName\r\n" +
                "FROM  dbo.Notes AS Nt LEFT OUTER JOIN dbo.TUA_User AS Lu ON Nt.LastUpdatedBy = Lu.GuCode LEFT OUTER JOIN\r\n" +
                "      dbo.TUA_User AS Cr ON Nt.CreatedBy = Cr.GuCode LEFT OUTER JOIN\r\n" +
                "      dbo.TUA_User AS OOK ON Nt.OKBy = OOK.GuCode\r\n" +
                "WHERE Nt.NoteId = @NoteId";
            command.Parameters.AddWithValue("@NoteId", NoteId);
            IDataReader iDataReader = command.ExecuteReader();
            NoteModel Note = null;
            // Only the first row is read, so any further matching rows are ignored.
            if (iDataReader.Read()) Note = ConvertDataRowToObject(iDataReader);
            // The reader is closed before the connection is released, because an open reader
            // blocks further commands on the same connection unless MARS is enabled.
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return Note;
        }
        /// <summary>
        /// Overwrites the date, title, text and last-updated fields of the row whose id is
        /// Note.NoteId, and leaves the creator and OK columns alone. An id with no row updates
        /// nothing and raises no error, because the affected-row count is discarded.
        /// </summary>
        public static void Update(NoteModel Note, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            command.CommandText =
                "UPDATE [Notes] SET [NoteDate] = @NoteDate , [NoteTitle] = @NoteTitle, \r\n" +
                "\t[NoteDesc] = @NoteDesc, [LastUpdatedBy] = @LastUpdatedBy, [LastUpdatedDate] = @LastUpdatedDate\r\n" +
                "WHERE [NoteId] = @NoteId";
            command.Parameters.AddWithValue("@NoteId", Note.NoteId);
            command.Parameters.AddWithValue("@NoteDate", Note.NoteDate);
            command.Parameters.AddWithValue("@NoteDesc", Note.NoteDesc);
            command.Parameters.AddWithValue("@NoteTitle", Note.NoteTitle);

            command.Parameters.AddWithValue("@LastUpdatedDate", Note.LastUpdatedDate);
            command.Parameters.AddWithValue("@LastUpdatedBy", Note.LastUpdatedBy);

            command.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
        }
        /// <summary>
        /// Deleting an id that has no row is a silent no-op.
        /// </summary>
        public static void Delete(int NoteId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            command.CommandText = "DELETE FROM Notes WHERE NoteId = @NoteId";
            command.Parameters.AddWithValue("@NoteId", NoteId);
            command.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
        }

        /// <summary>
        /// Returns notes whose NoteDate lies between FromDate and ToDate, with both ends included
        /// by BETWEEN, ordered by highest NoteId first. The dates are bound as strings, so how they
        /// compare depends on the NoteDate column's type. An empty range yields an empty list,
        /// never null.
        /// </summary>
        public static List<NoteModel> SelectAll(string FromDate, string ToDate, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null)
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            command.CommandText =
                "SELECT Nt.*, Cr.uName AS CreatedByName, Lu.uName AS LastUpdatedByName, OOK.uName AS OKByName\r\n" +
                "FROM  dbo.Notes AS Nt LEFT OUTER JOIN dbo.TUA_User AS Lu ON Nt.LastUpdatedBy = Lu.GuCode LEFT OUTER JOIN\r\n" +
                "      dbo.TUA_User AS Cr ON Nt.CreatedBy = Cr.GuCode LEFT OUTER JOIN\r\n" +
                "      dbo.TUA_User AS OOK ON Nt.OKBy = OOK.GuCode\r\n" +
                "WHERE Nt.NoteDate BETWEEN @FromDate AND @ToDate\r\n" +
                "ORDER BY NoteId DESC";
            command.Parameters.AddWithValue("@FromDate", FromDate);
            command.Parameters.AddWithValue("@ToDate", ToDate);
            IDataReader iDataReader = command.ExecuteReader();
            List<NoteModel> ListNote = new List<NoteModel>();
            while (iDataReader.Read()) ListNote.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return ListNote;
        }
        /// <summary>
        /// Works like SelectAll, narrowed to notes created by GuCode whose OKBy is either null or
        /// the fixed GUID literal. ISNULL maps a null OKBy onto that literal, so one equality
        /// covers both cases. A note that OK has stamped with any other GUID drops out of this
        /// list.
        /// </summary>
        public static List<NoteModel> SelectAllWithUser(Guid GuCode, string FromDate, string ToDate,
            SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            command.CommandText =
                "SELECT Nt.*, Cr.uName AS CreatedByName, Lu.uName AS LastUpdatedByName, OOK.uName AS OKByName\r\n" +
                "FROM  dbo.Notes AS Nt LEFT OUTER JOIN dbo.TUA_User AS Lu ON Nt.LastUpdatedBy = Lu.GuCode LEFT OUTER JOIN\r\n" +
                "      dbo.TUA_User AS Cr ON Nt.CreatedBy = Cr.GuCode LEFT OUTER JOIN\r\n" +
                "      dbo.TUA_User AS OOK ON Nt.OKBy = OOK.GuCode\r\n" +
                "WHERE Nt.NoteDate BETWEEN @FromDate AND @ToDate AND Nt.CreatedBy = @GuCode AND ISNULL(Nt.[OKBy], '00000000-0000-0000-0000-000000000000') = '00000000-0000-0000-0000-000000000000'\r\n" +
                "ORDER BY NoteId DESC";
            command.Parameters.AddWithValue("@GuCode", GuCode);
            command.Parameters.AddWithValue("@FromDate", FromDate);
            command.Parameters.AddWithValue("@ToDate", ToDate);
            IDataReader iDataReader = command.ExecuteReader();
            List<NoteModel> ListNote = new List<NoteModel>();
            while (iDataReader.Read()) ListNote.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            return ListNote;
        }
        /// <summary>
        /// Writes only OKDate and OKBy for Note.NoteId and leaves the rest of the row as it is; it
        /// is the one method here that sets OKBy.
        /// </summary>
        public static void OK(NoteModel Note, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            command.CommandText =
                "UPDATE [Notes] SET [OKDate] = @OKDate , [OKBy] = @OKBy\r\n" +
                "WHERE [NoteId] = @NoteId";
            command.Parameters.AddWithValue("@NoteId", Note.NoteId);

            command.Parameters.AddWithValue("@OKDate", Note.OKDate);
            command.Parameters.AddWithValue("@OKBy", Note.OKBy);

            command.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
        }


        /// <summary>
        /// Inserts a BatizUsersManual row for the pair (GuCode, mCode) when none exists, and
        /// otherwise updates that row's status, date and time. The trailing WHERE belongs to the
        /// UPDATE branch only, so uID is written on insert and never changed afterwards. This
        /// method does not create the table; SelectRahandazi does.
        /// </summary>
        public static void UpSertBatizUsersManual(string uID, Guid GuCode, bool mStatus, int mCode,
            string mStatusDate, string mStatusTime, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            command.CommandText =
                "IF NOT EXISTS (SELECT TOP 1 1  FROM BatizUsersManual WHERE mCode = @mCode AND GuCode = @GuCode)\r\n" +
                "    INSERT INTO BatizUsersManual (uID, GuCode, mCode, mStatus, mStatusDate, mStatusTime)\r\n" +
                "        VALUES (@uID, @GuCode, @mCode, @mStatus, @mStatusDate, @mStatusTime)\r\n" +
                "ELSE \r\n" +
                "    UPDATE BatizUsersManual SET mStatus = @mStatus, mStatusDate = @mStatusDate, mStatusTime = @mStatusTime\r\n" +
                "WHERE GuCode = @GuCode And mCode = @mCode ";
            command.Parameters.Clear();
            command.Parameters.AddWithValue("@uID", uID);
            command.Parameters.AddWithValue("@GuCode", GuCode);
            command.Parameters.AddWithValue("@mCode", mCode);
            command.Parameters.AddWithValue("@mStatus", mStatus);
            command.Parameters.AddWithValue("@mStatusDate", mStatusDate);
            command.Parameters.AddWithValue("@mStatusTime", mStatusTime);
            command.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
        }
        /// <summary>
        /// First creates BatizUsersManual if sys.objects has no user table of that name. It then
        /// reuses the same command to select the rows for GuCode, so the table exists before the
        /// SELECT runs.
        /// </summary>
        public static IDataReader SelectRahandazi(Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            command.CommandText =
                "IF Not Exists (Select top 1 1  From Sys.objects WHERE name = 'BatizUsersManual' AND type = 'u')\r\n" +
                "    BEGIN\r\n" +
                "        CREATE TABLE BatizUsersManual (uID nvarchar(50), GuCode uniqueidentifier, mCode int, mStatus int, mStatusDate nvarchar(10), mStatusTime nchar(5))\r\n" +
                "    END ";
            command.ExecuteNonQuery();

            command.CommandText =
                "Select * From BatizUsersManual Where GuCode = @GuCode";
            // Clears parameters before the second statement; the CREATE TABLE batch bound none, so
            // only @GuCode is sent.
            command.Parameters.Clear();
            command.Parameters.AddWithValue("@GuCode", GuCode);
            // When neither sqlcon nor sqlTran is given, CommandBehavior.CloseConnection makes
            // closing the returned reader also close its connection; otherwise the connection
            // stays open after the reader closes. CloseConnection is not called here, so the
            // caller owns the reader and must close it.
            return command.ExecuteReader(sqlcon == null && sqlTran == null ? CommandBehavior.CloseConnection : CommandBehavior.Default);

        }
    }
}
