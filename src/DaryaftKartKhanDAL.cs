/*
 * Stores and reads DaryaftKartKhan rows, each tied to one GDaryaftId and one GKartKhanID. Insert
 * lets SQL Server create the new ID and returns it. SelectAll joins each row with View_Kartkhan to
 * fill TerminalNo and KartKhanName, mapping rows through ConvertDataRowToObject. DeleteByDaryaftID
 * removes every row of one GDaryaftID, and HasGardesh tells whether any row points at a given
 * GKartKhanID. InsertInOtherDB copies rows into another database by connection string, keeping
 * their IDs. The other methods take an optional connection, transaction and database name, and
 * pass the connection to DpaConnectionManager.CloseConnection after use.
 */
using JalnovoAccModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace CaldaNia
{
    public sealed class DaryaftKartKhanDAL
    {


        /// <summary>
        /// Maps the current reader row to a model. The three IDs are set only when their text is
        /// non-empty, and the price only when it is not DBNull, so missing values keep the model's
        /// defaults. The reader must supply the columns SelectAll selects, including TerminalNo and
        /// KartKhanName from the view.
        /// </summary>
        private static DaryaftKartKhanModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            DaryaftKartKhanModel DaryaftKartKhan = new DaryaftKartKhanModel();
            if (iDataReader["DaryaftKartKhanId"].ToString() != string.Empty)
                DaryaftKartKhan.DaryaftKartKhanId = new Guid(iDataReader["DaryaftKartKhanID"].ToString());
            if (iDataReader["GDaryaftId"].ToString() != string.Empty)
                DaryaftKartKhan.GDaryaftId = new Guid(iDataReader["GDaryaftId"].ToString());
            if (iDataReader["GKartKhanID"].ToString() != string.Empty)
                DaryaftKartKhan.GKartKhanID = new Guid(iDataReader["GKartKhanID"].ToString());
            DaryaftKartKhan.KartKhanName = iDataReader["KartKhanName"].ToString();
            DaryaftKartKhan.TerminalNo = iDataReader["TerminalNo"].ToString();
            DaryaftKartKhan.TransDate = iDataReader["TransDate"].ToString();
            DaryaftKartKhan.TransNo = iDataReader["TransNo"].ToString();
            DaryaftKartKhan.CardNo = iDataReader["CardNo"].ToString();
            if (iDataReader["KartkhanPrice"] != DBNull.Value)
                DaryaftKartKhan.KartkhanPrice = decimal.Parse(iDataReader["KartkhanPrice"].ToString());
            return DaryaftKartKhan;
        }

        /// <summary>
        /// The new key is made by newid() inside the batch and read back through the final SELECT,
        /// so any DaryaftKartKhanId already on the model is ignored. KartKhanName and TerminalNo
        /// are not stored here; they come from the view when reading.
        /// </summary>
        public static Guid Insert(DaryaftKartKhanModel DaryaftKartKhan, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"DECLARE @DaryaftKartKhanId uniqueidentifier
SET @DaryaftKartKhanId = newid()
INSERT INTO [DaryaftKartKhan] ([DaryaftKartKhanId], [GDaryaftID], [GKartKhanID], [TransNo], [CardNo], [TransDate], [KartkhanPrice])
                        VALUES (@DaryaftKartKhanId, @GDaryaftID,  @GKartKhanID,  @TransNo,  @CardNo,  @TransDate,  @KartkhanPrice)
SELECT @DaryaftKartKhanId AS DaryaftKartKhanID";
            cmd.Parameters.AddWithValue("@GDaryaftId", DaryaftKartKhan.GDaryaftId);
            cmd.Parameters.AddWithValue("@GKartKhanID", DaryaftKartKhan.GKartKhanID);
            cmd.Parameters.AddWithValue("@TransNo", DaryaftKartKhan.TransNo);
            cmd.Parameters.AddWithValue("@CardNo", DaryaftKartKhan.CardNo);
            cmd.Parameters.AddWithValue("@TransDate", DaryaftKartKhan.TransDate);
            cmd.Parameters.AddWithValue("@KartkhanPrice", DaryaftKartKhan.KartkhanPrice);
            // ExecuteScalar returns the first column of the first row, which here is the ID from
            // the final SELECT.
            Guid IdentityValue = new Guid(cmd.ExecuteScalar().ToString());
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return IdentityValue;
        }

        /// <summary>
        /// Rows whose GKartKhanID has no match in View_Kartkhan are dropped by the inner join. An
        /// unknown GDaryaftID gives an empty list.
        /// </summary>
        public static List<DaryaftKartKhanModel> SelectAll(Guid GDaryaftID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT DKK.DaryaftKartKhanId, DKK.GDaryaftId, DKK.GKartKhanID, DKK.CardNo, DKK.TransNo, DKK.TransDate, DKK.KartkhanPrice, VK.TerminalNo, VK.KartKhanName, VK.GAccountID
FROM dbo.DaryaftKartKhan AS DKK INNER JOIN dbo.View_Kartkhan AS VK ON DKK.GKartKhanID = VK.GKartKhanID
WHERE DKK.GDaryaftId = @GDaryaftID";
            cmd.Parameters.AddWithValue("@GDaryaftID", GDaryaftID);
            IDataReader iDataReader = cmd.ExecuteReader();
            List<DaryaftKartKhanModel> DaryaftKartKhanList = new List<DaryaftKartKhanModel>();
            while (iDataReader.Read())
            {
                DaryaftKartKhanList.Add(ConvertDataRowToObject(iDataReader));
            }
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return DaryaftKartKhanList;
        }

        /// <summary>
        /// Zero matching rows is not an error; the command simply affects nothing.
        /// </summary>
        public static void DeleteByDaryaftID(Guid GDaryaftID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "DELETE DaryaftKartKhan WHERE GDaryaftID = @GDaryaftID";
            cmd.Parameters.AddWithValue("@GDaryaftID", GDaryaftID);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Copies the given models into the database at DestinationSqlConnectionString on its own
        /// connection, outside any caller transaction.
        /// </summary>
        public static void InsertInOtherDB(List<DaryaftKartKhanModel> LstDaryaftKartKhan, string DestinationSqlConnectionString)
        {
            // An empty list returns before any connection is opened.
            if (LstDaryaftKartKhan.Count == 0)
                return;

            // The IF NOT EXISTS check makes the copy repeatable. A row whose DaryaftKartKhanId is
            // already in the target is skipped, not duplicated or updated.
            string strSql = @"IF NOT EXISTS (SELECT TOP 1 1 FROM DaryaftKartKhan WHERE DaryaftKartKhanId = @DaryaftKartKhanId)
BEGIN
    INSERT INTO [DaryaftKartKhan] ([DaryaftKartKhanId], [GDaryaftID], [GKartKhanID], [TransNo], [CardNo], [TransDate], [KartkhanPrice])
                            VALUES (@DaryaftKartKhanId, @GDaryaftID,  @GKartKhanID,  @TransNo,  @CardNo,  @TransDate,  @KartkhanPrice)
END";

            SqlConnection sqlcon = new SqlConnection(DestinationSqlConnectionString);
            // One command is reused for every model: its text stays fixed and only the parameter
            // values change per pass.
            SqlCommand cmd = sqlcon.CreateCommand();
            cmd.CommandText = strSql;
            sqlcon.Open();
            foreach (DaryaftKartKhanModel DaryaftKartKhan in LstDaryaftKartKhan)
            {
                // AddWithValue appends, so without clearing first, the second pass would carry the
                // previous model's parameters as well.
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@DaryaftKartKhanId", DaryaftKartKhan.DaryaftKartKhanId);
                cmd.Parameters.AddWithValue("@GDaryaftId", DaryaftKartKhan.GDaryaftId);
                cmd.Parameters.AddWithValue("@GKartKhanID", DaryaftKartKhan.GKartKhanID);
                cmd.Parameters.AddWithValue("@TransNo", DaryaftKartKhan.TransNo);
                cmd.Parameters.AddWithValue("@CardNo", DaryaftKartKhan.CardNo);
                cmd.Parameters.AddWithValue("@TransDate", DaryaftKartKhan.TransDate);
                cmd.Parameters.AddWithValue("@KartkhanPrice", DaryaftKartKhan.KartkhanPrice);
                cmd.ExecuteNonQuery();
            }
            sqlcon.Close();
        }

        /// <summary>
        /// Returns true when at least one DaryaftKartKhan row references GKartkhanID.
        /// </summary>
        public static bool HasGardesh(Guid GKartkhanID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT TOP 1 1 FROM DaryaftKartKhan WHERE GKartkhanID = @GKartkhanID";
            cmd.Parameters.AddWithValue("@GKartkhanID", GKartkhanID);
            var res = cmd.ExecuteScalar();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            // ExecuteScalar yields null when TOP 1 finds no row, so null ends up as false.
            if (res != null && res.ToString() == "1")
                return true;
            else
                return false;
        }
    }
}
