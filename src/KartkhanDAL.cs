/*
 * Stores and looks up records that tie a terminal number to accounting IDs and to serial or TCP
 * connection settings. Writes go to the DefineKartKhan table, while every read goes through
 * View_Kartkhan, which also supplies account and tafzil codes and names that the writes never set.
 * Each static method gets a command from DpaConnectionManager.ConfigureCommand with the caller's
 * optional connection, transaction and database name. It runs one parameterized statement and
 * passes the connection and transaction to DpaConnectionManager.CloseConnection. Delete only flags
 * a row; SelectAll and the single-row lookups add no IsDeleted filter of their own, while
 * SelectAllForLookUp keeps only active, unflagged rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;

namespace CaldaNia
{
    public sealed class KartkhanDAL
    {
        /// <summary>
        /// Maps the current reader row, which the caller has already advanced, onto a new model.
        /// Guid, integer and bool columns are parsed from their string form and set only when not
        /// NULL, so a NULL leaves the model's default. String columns go through ToString, so a
        /// NULL becomes an empty string. Every column named here must exist in the result, or the
        /// indexer throws.
        /// </summary>
        private static KartkhanModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            KartkhanModel Kartkhan = new KartkhanModel();
            if (iDataReader["KartkhanID"] != DBNull.Value) Kartkhan.KartkhanID = int.Parse(iDataReader["KartkhanID"].ToString());
            // new Guid(string) parses the hyphenated text that a uniqueidentifier value gives from
            // ToString.
            if (iDataReader["GKartkhanID"] != DBNull.Value) Kartkhan.GKartkhanID = new Guid(iDataReader["GKartkhanID"].ToString());
            Kartkhan.TerminalNo = iDataReader["TerminalNo"].ToString();
            Kartkhan.KartkhanName = iDataReader["KartkhanName"].ToString();
            if (iDataReader["GAccID"] != DBNull.Value) Kartkhan.GAccID = new Guid(iDataReader["GAccID"].ToString());
            Kartkhan.AccCode = iDataReader["AccCode"].ToString();
            Kartkhan.AccName = iDataReader["AccName"].ToString();

            if (iDataReader["GTafzilID"] != DBNull.Value) Kartkhan.GTafzilID = new Guid(iDataReader["GTafzilID"].ToString());
            Kartkhan.TafzilCode = iDataReader["TafzilCode"].ToString();
            Kartkhan.TafzilName = iDataReader["TafzilName"].ToString();
            if (iDataReader["GTafzilID5"] != DBNull.Value) Kartkhan.GTafzilID5 = new Guid(iDataReader["GTafzilID5"].ToString());
            Kartkhan.TafzilCode5 = iDataReader["TafzilCode5"].ToString();
            Kartkhan.TafzilName5 = iDataReader["TafzilName5"].ToString();
            if (iDataReader["GTafzilID6"] != DBNull.Value) Kartkhan.GTafzilID6 = new Guid(iDataReader["GTafzilID6"].ToString());
            Kartkhan.TafzilCode6 = iDataReader["TafzilCode6"].ToString();
            Kartkhan.TafzilName6 = iDataReader["TafzilName6"].ToString();
            if (iDataReader["GAccountID"] != DBNull.Value) Kartkhan.GAccountID = new Guid(iDataReader["GAccountID"].ToString());
            // AccountCode is filled from the AccountNo column; the model and view use different
            // names.
            Kartkhan.AccountCode = iDataReader["AccountNo"].ToString();
            Kartkhan.AccountName = iDataReader["AccountName"].ToString();

            if (iDataReader["GCompanyID"] != DBNull.Value) Kartkhan.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            // A bit column reads back as a bool whose ToString is "True" or "False", which
            // bool.Parse accepts.
            if (iDataReader["IsActive"] != DBNull.Value) Kartkhan.IsActive = bool.Parse(iDataReader["IsActive"].ToString());
            if (iDataReader["IsDeleted"] != DBNull.Value) Kartkhan.IsDeleted = bool.Parse(iDataReader["IsDeleted"].ToString());

            Kartkhan.CommunicationType = iDataReader["CommunicationType"].ToString();
            Kartkhan.SwitchData = iDataReader["SwitchData"].ToString();
            Kartkhan.SerialPortName = iDataReader["SerialPortName"].ToString();
            if (iDataReader["Baudrate"] != DBNull.Value) Kartkhan.Baudrate = int.Parse(iDataReader["Baudrate"].ToString());

            // A NULL PosBankId is mapped to 6 rather than left at the model default, so callers
            // see 6 for rows where that column is NULL.
            if (iDataReader["PosBankId"] != DBNull.Value) Kartkhan.PosBankId = int.Parse(iDataReader["PosBankId"].ToString());
            else Kartkhan.PosBankId = 6;
            Kartkhan.TCPPosIP = iDataReader["TCPPosIP"].ToString();
            if (iDataReader["TCPPort"] != DBNull.Value) Kartkhan.TCPPort = int.Parse(iDataReader["TCPPort"].ToString());

            return Kartkhan;
        }

        /// <summary>
        /// Adds one row to DefineKartKhan from the model. GKartkhanID is taken from the model
        /// rather than generated here, so the caller supplies it. IsDeleted and the update and
        /// delete columns are not written.
        /// </summary>
        public static void Insert(KartkhanModel Kartkhan, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = @"INSERT INTO [dbo].[DefineKartKhan] 
    ([TerminalNo], [KartKhanName], [GKartKhanID], [GCompanyID], [GAccID], [GTafzilID], [GTafzilID5], [GTafzilID6], [GAccountID], [CreatedDate], 
     [CreatedBy], [IsActive], [CommunicationType], [SwitchData], [SerialPortName], [Baudrate], [TCPPosIP], [TCPPort], [PosBankId]) 
VALUES (@TerminalNo,@KartKhanName, @GKartKhanID, @GCompanyID, @GAccID, @GTafzilID, @GTafzilID5, @GTafzilID6, @GAccountID, @CreatedDate, 
        @CreatedBy, @IsActive, @CommunicationType, @SwitchData, @SerialPortName, @Baudrate, @TCPPosIP, @TCPPort, @PosBankId)";
            command.Parameters.AddWithValue("@TerminalNo", Kartkhan.TerminalNo);
            command.Parameters.AddWithValue("@KartkhanName", Kartkhan.KartkhanName);
            command.Parameters.AddWithValue("@GKartKhanID", Kartkhan.GKartkhanID);
            command.Parameters.AddWithValue("@GAccID", Kartkhan.GAccID);
            command.Parameters.AddWithValue("@GTafzilID", Kartkhan.GTafzilID);
            command.Parameters.AddWithValue("@GTafzilID5", Kartkhan.GTafzilID5);
            command.Parameters.AddWithValue("@GTafzilID6", Kartkhan.GTafzilID6);
            command.Parameters.AddWithValue("@GAccountID", Kartkhan.GAccountID);
            command.Parameters.AddWithValue("@GCompanyID", Kartkhan.GCompanyID);
            command.Parameters.AddWithValue("@CreatedBy", Kartkhan.CreatedBy);
            // CreatedDate and CreatedBy are stored exactly as the model holds them; nothing here
            // stamps the current time or user.
            command.Parameters.AddWithValue("@CreatedDate", Kartkhan.CreatedDate);
            command.Parameters.AddWithValue("@IsActive", Kartkhan.IsActive);
            command.Parameters.AddWithValue("@PosBankId", Kartkhan.PosBankId);
            command.Parameters.AddWithValue("@CommunicationType", Kartkhan.CommunicationType);
            command.Parameters.AddWithValue("@SwitchData", Kartkhan.SwitchData);
            command.Parameters.AddWithValue("@SerialPortName", Kartkhan.SerialPortName);
            command.Parameters.AddWithValue("@Baudrate", Kartkhan.Baudrate);
            command.Parameters.AddWithValue("@TCPPosIP", Kartkhan.TCPPosIP);
            command.Parameters.AddWithValue("@TCPPort", Kartkhan.TCPPort);
            command.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
        }

        /// <summary>
        /// Returns the view row whose GKartkhanID matches, or null if none; no IsActive or
        /// IsDeleted filter is applied here.
        /// </summary>
        public static KartkhanModel Select(Guid GKartkhanID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = @"SELECT * FROM View_Kartkhan WHERE GKartkhanID = @GKartkhanID ";
            command.Parameters.AddWithValue("@GKartkhanID", GKartkhanID);
            IDataReader iDataReader = command.ExecuteReader();
            KartkhanModel Kartkhan = null;
            if (iDataReader.Read()) Kartkhan = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
            return Kartkhan;
        }

        /// <summary>
        /// Looks up by TerminalNo without any IsActive or IsDeleted filter; when several rows share
        /// the number, only the first one the reader yields is returned.
        /// </summary>
        public static KartkhanModel SelectByTerminalNo(string TerminalNo, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = @"SELECT * FROM View_Kartkhan Where TerminalNo = @TerminalNo ";
            command.Parameters.AddWithValue("@TerminalNo", TerminalNo);
            IDataReader iDataReader = command.ExecuteReader();
            KartkhanModel Kartkhan = null;
            if (iDataReader.Read()) Kartkhan = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
            return Kartkhan;
        }

        /// <summary>
        /// Returns all rows the view yields, with no IsActive or IsDeleted filter of its own; an
        /// empty view gives an empty list.
        /// </summary>
        public static List<KartkhanModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = @"SELECT * FROM View_Kartkhan ";
            // This reader is closed before CloseConnection, so a shared connection stays usable
            // for the next command.
            IDataReader iDataReader = command.ExecuteReader();
            List<KartkhanModel> Kartkhans = new List<KartkhanModel>();
            while (iDataReader.Read())
                Kartkhans.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
            return Kartkhans;
        }

        /// <summary>
        /// Overwrites every editable column of the row matched by GKartkhanID with the model's
        /// values, so the model must be fully filled, not just the changed fields. CreatedDate,
        /// CreatedBy and the delete columns keep their stored values, and a GKartkhanID with no row
        /// updates nothing.
        /// </summary>
        public static void Update(KartkhanModel Kartkhan, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = @"UPDATE [dbo].[DefineKartKhan] SET 
    [TerminalNo] = @TerminalNo, [KartKhanName] = @KartKhanName, [GCompanyID] = @GCompanyID, [GAccID] = @GAccID, [GTafzilID] = @GTafzilID, [GTafzilID5] = @GTafzilID5, 
    [GTafzilID6] = @GTafzilID6, [GAccountID] = @GAccountID, [LastUpdatedDate] = @LastUpdatedDate, [LastUpdatedBy] = @LastUpdatedBy, [IsActive] = @IsActive, 
    [CommunicationType] = @CommunicationType, [SwitchData] = @SwitchData, [SerialPortName] = @SerialPortName, [Baudrate] = @Baudrate, [TCPPosIP] = @TCPPosIP, [TCPPort] = @TCPPort, PosBankId = @PosBankId
WHERE GKartKhanID = @GKartKhanID ";
            command.Parameters.AddWithValue("@TerminalNo", Kartkhan.TerminalNo);
            command.Parameters.AddWithValue("@KartkhanName", Kartkhan.KartkhanName);
            command.Parameters.AddWithValue("@GKartKhanID", Kartkhan.GKartkhanID);
            command.Parameters.AddWithValue("@GAccID", Kartkhan.GAccID);
            command.Parameters.AddWithValue("@GTafzilID", Kartkhan.GTafzilID);
            command.Parameters.AddWithValue("@GTafzilID5", Kartkhan.GTafzilID5);
            command.Parameters.AddWithValue("@GTafzilID6", Kartkhan.GTafzilID6);
            command.Parameters.AddWithValue("@GAccountID", Kartkhan.GAccountID);
            command.Parameters.AddWithValue("@GCompanyID", Kartkhan.GCompanyID);
            // LastUpdatedBy and LastUpdatedDate come from the model as given; the caller is
            // responsible for setting them.
            command.Parameters.AddWithValue("@LastUpdatedBy", Kartkhan.LastUpdatedBy);
            command.Parameters.AddWithValue("@LastUpdatedDate", Kartkhan.LastUpdatedDate);
            command.Parameters.AddWithValue("@IsActive", Kartkhan.IsActive);
            command.Parameters.AddWithValue("@PosBankId", Kartkhan.PosBankId);
            command.Parameters.AddWithValue("@CommunicationType", Kartkhan.CommunicationType);
            command.Parameters.AddWithValue("@SwitchData", Kartkhan.SwitchData);
            command.Parameters.AddWithValue("@SerialPortName", Kartkhan.SerialPortName);
            command.Parameters.AddWithValue("@Baudrate", Kartkhan.Baudrate);
            command.Parameters.AddWithValue("@TCPPosIP", Kartkhan.TCPPosIP);
            command.Parameters.AddWithValue("@TCPPort", Kartkhan.TCPPort);

            command.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
        }

        /// <summary>
        /// Soft-deletes: the row stays in DefineKartKhan with IsDeleted set to 1 and the deleting
        /// user and date recorded. deletedDate is bound as a string, so its text must convert to
        /// the DeletedDate column's type.
        /// </summary>
        public static void Delete(Guid GKartkhanID, Guid deletedBy, string deletedDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = @"UPDATE [DefineKartKhan] SET IsDeleted = 1, DeletedBy = @DeletedBy, DeletedDate = @DeletedDate WHERE GKartkhanID = @GKartkhanID";
            command.Parameters.AddWithValue("@GKartkhanID", GKartkhanID);
            command.Parameters.AddWithValue("@DeletedBy", deletedBy);
            command.Parameters.AddWithValue("@DeletedDate", deletedDate);
            command.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
        }

        /// <summary>
        /// Builds a list for a picker: first a placeholder entry with KartkhanID 0 and an empty
        /// Guid, then the filtered view rows. The list therefore always has at least one element,
        /// and callers that want only real rows must skip index 0.
        /// </summary>
        public static List<KartkhanModel> SelectAllForLookUp(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // ISNULL treats a NULL IsDeleted as not deleted, while a NULL IsActive fails IsActive
            // = 1 and drops the row.
            command.CommandText = @"SELECT * FROM View_Kartkhan WHERE IsActive = 1 AND ISNULL(IsDeleted, 0) = 0";
            IDataReader iDataReader = command.ExecuteReader();
            List<KartkhanModel> Kartkhans = new List<KartkhanModel>();
            KartkhanModel dm = new KartkhanModel();
            dm.KartkhanID = 0;
            dm.GKartkhanID = new Guid();
            dm.KartkhanName = "انتخاب نشده";
            Kartkhans.Add(dm);

            while (iDataReader.Read())
                Kartkhans.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
            return Kartkhans;
        }

        /// <summary>
        /// Returns true when some other DefineKartKhan row already carries the same four account
        /// and tafzil IDs as the model, so a caller can reject an Insert or Update that would
        /// repeat an assignment.
        /// </summary>
        public static bool DuplicateCode(KartkhanModel mdl, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Each NULL is swapped for a fresh NEWID(), so a NULL on either side makes that
            // comparison false. A row counts only when all four IDs are non-NULL and equal.
            // Example: model and row share GAccID and GTafzilID but both have NULL GTafzilID5 and
            // GTafzilID6, giving no match and false. The model's own row is excluded by the first
            // condition; a NULL @GKartkhanId excludes none.
            command.CommandText = @"SELECT TOP 1 1 FROM DefineKartKhan WHERE GKartkhanId <> ISNULL(@GKartkhanId, newid()) AND ISNULL(GAccID, newid()) = ISNULL(@GAccId, newid()) AND ISNULL(GTafzilID, newid())
                                = ISNULL(@GTafzilID, newid()) AND ISNULL(GTafzilID5, newid()) = ISNULL(@GTafzilID5, newid()) AND ISNULL(GTafzilID6, newid()) = ISNULL(@GTafzilID6, newid())";

            command.Parameters.AddWithValue("@GKartkhanId", mdl.GKartkhanID);
            command.Parameters.AddWithValue("@GAccId", mdl.GAccID);
            command.Parameters.AddWithValue("@GTafzilID", mdl.GTafzilID);
            command.Parameters.AddWithValue("@GTafzilID5", mdl.GTafzilID5);
            command.Parameters.AddWithValue("@GTafzilID6", mdl.GTafzilID6);

            // Only whether a row exists is used. The reader is then closed.
            IDataReader iDataReader = command.ExecuteReader();
            var result = iDataReader.Read();
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
            return result;
        }

        /// <summary>
        /// Finds the view row whose GTafzilID equals the given id. With several matches only the
        /// first read is returned, and with none the result is null.
        /// </summary>
        public static KartkhanModel SelectByGSubDetailID(Guid GSubDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = @"SELECT * FROM View_Kartkhan Where GTafzilID = @GSubDetailID";
            command.Parameters.AddWithValue("@GSubDetailID", GSubDetailID);
            IDataReader iDataReader = command.ExecuteReader();
            KartkhanModel Kartkhan = null;
            if (iDataReader.Read())
                Kartkhan = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
            return Kartkhan;
        }
    }
}
