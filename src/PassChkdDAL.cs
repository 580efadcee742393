/*
 * Maps rows of the PassChkd table to PassChkdModel objects and back. Insert and InsertInOtherDB
 * turn a model into command parameters, sending NULL for every empty optional Guid.
 * SelectByTransChkdMasterId joins PassChkd to its Cash, TanKhah, tblAccountNo, tblCoding and
 * tblSubDetailGroup lookups and hands the first row to ConvertDataRowToObject. Every method except
 * InsertInOtherDB takes an optional connection, transaction and database name, builds its command
 * through DpaConnectionManager.ConfigureCommand and passes the connection and transaction to
 * DpaConnectionManager.CloseConnection afterwards. InsertInOtherDB opens its own connection from a
 * connection string, and reading and deleting are keyed by GTransChkdMasterID.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;

namespace CaldaNia
{
    public sealed class PassChkdDAL
    {
        /// <summary>
        /// Builds a model from the reader's current row, so the column names must match the aliases
        /// in SelectByTransChkdMasterId. Each of the Cash, account and Tankhah sections is filled
        /// only when its own ID column is not NULL. An absent section therefore leaves its Guid at
        /// Guid.Empty and its price at the model's default. Inside a present section the price is
        /// parsed without a NULL check, so decimal.Parse throws a FormatException if that price
        /// column is NULL while the ID is set.
        /// </summary>
        private static PassChkdModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            PassChkdModel PassChkd = new PassChkdModel();
            // These three columns are parsed unconditionally: a NULL turns into an empty string
            // through ToString, and int.Parse or the Guid constructor then throws.
            PassChkd.PassChkdID = int.Parse(iDataReader["PassChkdID"].ToString());
            PassChkd.GPassChkdID = new Guid(iDataReader["GPassChkdID"].ToString());
            PassChkd.GTransChkdMasterID = new Guid(iDataReader["GTransChkdMasterID"].ToString());

            if (iDataReader["GCashId"] != DBNull.Value)
            {
                PassChkd.GCashId = new Guid(iDataReader["GCashId"].ToString());
                PassChkd.CashPrice = decimal.Parse(iDataReader["CashPrice"].ToString());
                // The Cash sub-IDs come from the joined Cash row. If the LEFT JOIN found no Cash
                // row they are NULL and stay unset even though GCashId itself is set.
                if (iDataReader["GCashAccID"] != DBNull.Value)
                    PassChkd.Cash.GAccID = new Guid(iDataReader["GCashAccID"].ToString());
                if (iDataReader["GCashTafzilID"] != DBNull.Value)
                    PassChkd.Cash.GTafzilID = new Guid(iDataReader["GCashTafzilID"].ToString());
                if (iDataReader["GCashTafzilID5"] != DBNull.Value)
                    PassChkd.Cash.GTafzilID5 = new Guid(iDataReader["GCashTafzilID5"].ToString());
                if (iDataReader["GCashTafzilID6"] != DBNull.Value)
                    PassChkd.Cash.GTafzilID6 = new Guid(iDataReader["GCashTafzilID6"].ToString());
                // CashName has no NULL check, so a missing Cash row gives an empty string rather
                // than null.
                PassChkd.Cash.CashName = iDataReader["CashName"].ToString();
            }

            if (iDataReader["GAccountID"] != DBNull.Value)
            {
                PassChkd.GAccountID = new Guid(iDataReader["GAccountID"].ToString());
                PassChkd.BankPrice = decimal.Parse(iDataReader["BankPrice"].ToString());
                PassChkd.FishNo = iDataReader["FishNo"].ToString();
                // AccountNo.GAccountId is filled from the same GAccountID column as the line
                // above, so both always hold the same value.
                PassChkd.AccountNo.GAccountId = new Guid(iDataReader["GAccountID"].ToString());
                if (iDataReader["GAccountAccID"] != DBNull.Value)
                    PassChkd.AccountNo.GAccID = new Guid(iDataReader["GAccountAccID"].ToString());
                if (iDataReader["GAccSubDetailID4"] != DBNull.Value)
                    PassChkd.AccountNo.GAccSubDetailID4 = new Guid(iDataReader["GAccSubDetailID4"].ToString());
                if (iDataReader["GAccSubDetailID5"] != DBNull.Value)
                    PassChkd.AccountNo.GAccSubDetailID5 = new Guid(iDataReader["GAccSubDetailID5"].ToString());
                if (iDataReader["GAccSubDetailID6"] != DBNull.Value)
                    PassChkd.AccountNo.GAccSubDetailID6 = new Guid(iDataReader["GAccSubDetailID6"].ToString());
                // AccountNo and AccountName likewise become empty strings when no tblAccountNo row
                // matched.
                PassChkd.AccountNo.AccountNo = iDataReader["AccountNo"].ToString();
                PassChkd.AccountNo.AccountName = iDataReader["AccountName"].ToString();
            }

            if (iDataReader["GTankhahId"] != DBNull.Value)
            {
                PassChkd.GTankhahId = new Guid(iDataReader["GTankhahId"].ToString());
                PassChkd.TankhahPrice = decimal.Parse(iDataReader["TankhahPrice"].ToString());

                // The query returns only the PassChkd GTankhahId column. SqlDataReader falls back
                // to a case-insensitive name match, so this lookup gives the same value as
                // GTankhahId above.
                PassChkd.Tankhah.GTankhahID = new Guid(iDataReader["GTankhahID"].ToString());
                if (iDataReader["GTankhahAccID"] != DBNull.Value)
                    PassChkd.Tankhah.GAccID = new Guid(iDataReader["GTankhahAccID"].ToString());
                if (iDataReader["GTankhahTafzilID"] != DBNull.Value)
                    PassChkd.Tankhah.GTafzilID = new Guid(iDataReader["GTankhahTafzilID"].ToString());
                if (iDataReader["GTankhahTafzilID5"] != DBNull.Value)
                    PassChkd.Tankhah.GTafzilID5 = new Guid(iDataReader["GTankhahTafzilID5"].ToString());
                if (iDataReader["GTankhahTafzilID6"] != DBNull.Value)
                    PassChkd.Tankhah.GTafzilID6 = new Guid(iDataReader["GTankhahTafzilID6"].ToString());
                PassChkd.Tankhah.TankhahName = iDataReader["TankhahName"].ToString();
            }

                // The fee (Karmozd) fields are read whether or not petty cash was used.
                if (iDataReader["GKarmozdAccID"] != DBNull.Value)
                 PassChkd.GKarmozdAccID =new Guid(iDataReader["GKarmozdAccID"].ToString());
                // The Karmozd code and name columns come from LEFT JOINs on tblCoding and
                // tblSubDetailGroup. When the matching Guid is NULL or unmatched, they read as
                // empty strings, not null.
                PassChkd.KarmozdAccCode = iDataReader["KarmozdAccCode"].ToString();
                PassChkd.KarmozdAccName = iDataReader["KarmozdAccName"].ToString();

                if (iDataReader["GKarmozdTafzilID"] != DBNull.Value)
                    PassChkd.GKarmozdTafzilID = new Guid(iDataReader["GKarmozdTafzilID"].ToString());
                PassChkd.KarmozdTafzilCode = iDataReader["KarmozdTafzilCode"].ToString();
                PassChkd.KarmozdTafzilName = iDataReader["KarmozdTafzilName"].ToString();

                if (iDataReader["GKarmozdTafzilID5"] != DBNull.Value)
                    PassChkd.GKarmozdTafzilID5 = new Guid(iDataReader["GKarmozdTafzilID5"].ToString());
                PassChkd.KarmozdTafzilCode5 = iDataReader["KarmozdTafzilCode5"].ToString();
                PassChkd.KarmozdTafzilName5 = iDataReader["KarmozdTafzilName5"].ToString();

                if (iDataReader["GKarmozdTafzilID6"] != DBNull.Value)
                    PassChkd.GKarmozdTafzilID6 = new Guid(iDataReader["GKarmozdTafzilID6"].ToString());
                PassChkd.KarmozdTafzilCode6 = iDataReader["KarmozdTafzilCode6"].ToString();
                PassChkd.KarmozdTafzilName6 = iDataReader["KarmozdTafzilName6"].ToString();
                // KarmozdPrice is the only price guarded against NULL; a NULL leaves the model's
                // default value.
                if (iDataReader["KarmozdPrice"] != DBNull.Value)
                    PassChkd.KarmozdPrice = decimal.Parse(iDataReader["KarmozdPrice"].ToString());

            return PassChkd;
        }

        /// <summary>
        /// Inserts one PassChkd row and returns its GPassChkdID. The key is generated on the server
        /// by newid() inside the batch and read back by the final SELECT, so any GPassChkdID
        /// already on the model is ignored; InsertInOtherDB is the path that keeps an existing key.
        /// PassChkdID is not in the column list and is not set here.
        /// </summary>
        public static Guid Insert(PassChkdModel PassChkd, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sql = "DECLARE @GPassChkdID uniqueidentifier\r\n" +
                                "                                Set @GPassChkdID = newid()\r\n" +
                                "                                INSERT INTO PassChkd (GPassChkdID, GTransChkdMasterID, GCashId, CashPrice, GAccountID, BankPrice, FishNo, GTankhahId, TankhahPrice, GCompanyID, GKarmozdAccID, GKarmozdTafzilID, GKarmozdTafzilID5, GKarmozdTafzilID6, KarmozdPrice) VALUES\r\n" +
                                "                                    (@GPassChkdID, @GTransChkdMasterID, @GCashId, @CashPrice, @GAccountID, @BankPrice, @FishNo, @GTankhahId, @TankhahPrice, @GCompanyID, @GKarmozdAccID, @GKarmozdTafzilID, @GKarmozdTafzilID5, @GKarmozdTafzilID6, @KarmozdPrice)\r\n" +
                                "                                SELECT @GPassChkdID AS GPassChkdID";
            SqlCommand sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = sql;

            // GTransChkdMasterID and GCompanyID are sent as they are, even when they equal
            // Guid.Empty, unlike the optional references below.
            sqlcom.Parameters.AddWithValue("@GTransChkdMasterID", PassChkd.GTransChkdMasterID);
            // Guid.Empty means the reference is not used and is sent as NULL, so on reload the
            // LEFT JOINs find no row and ConvertDataRowToObject leaves that section empty. For
            // example, a model with only GCashId set and CashPrice 500 stores GCashId and 500,
            // NULL for GAccountID and GTankhahId, and whatever values the model holds for
            // BankPrice and TankhahPrice.
            if (PassChkd.GCashId != Guid.Empty)
                sqlcom.Parameters.AddWithValue("@GCashId", PassChkd.GCashId);
            else
                sqlcom.Parameters.AddWithValue("@GCashId", DBNull.Value);
            // Prices are always sent as values, even when their reference is NULL.
            sqlcom.Parameters.AddWithValue("@CashPrice", PassChkd.CashPrice);
            if (PassChkd.GAccountID != Guid.Empty)
                sqlcom.Parameters.AddWithValue("@GAccountID", PassChkd.GAccountID);
            else
                sqlcom.Parameters.AddWithValue("@GAccountID", DBNull.Value);
            sqlcom.Parameters.AddWithValue("@BankPrice", PassChkd.BankPrice);
            // A settlement without a deposit slip has no FishNo; it is stored as NULL.
            sqlcom.Parameters.AddWithValue("@FishNo", (object)PassChkd.FishNo ?? DBNull.Value);
            if (PassChkd.GTankhahId != Guid.Empty)
                sqlcom.Parameters.AddWithValue("@GTankhahId", PassChkd.GTankhahId);
            else
                sqlcom.Parameters.AddWithValue("@GTankhahId", DBNull.Value);
            sqlcom.Parameters.AddWithValue("@TankhahPrice", PassChkd.TankhahPrice);
            sqlcom.Parameters.AddWithValue("@GCompanyID", PassChkd.GCompanyID);
            if (PassChkd.GKarmozdAccID != Guid.Empty)
                sqlcom.Parameters.AddWithValue("@GKarmozdAccID", PassChkd.GKarmozdAccID);
            else
                sqlcom.Parameters.AddWithValue("@GKarmozdAccID", DBNull.Value);
            if (PassChkd.GKarmozdTafzilID != Guid.Empty)
                sqlcom.Parameters.AddWithValue("@GKarmozdTafzilID", PassChkd.GKarmozdTafzilID);
            else
                sqlcom.Parameters.AddWithValue("@GKarmozdTafzilID", DBNull.Value);
            if (PassChkd.GKarmozdTafzilID5 != Guid.Empty)
                sqlcom.Parameters.AddWithValue("@GKarmozdTafzilID5", PassChkd.GKarmozdTafzilID5);
            else
                sqlcom.Parameters.AddWithValue("@GKarmozdTafzilID5", DBNull.Value);
            if (PassChkd.GKarmozdTafzilID6 != Guid.Empty)
                sqlcom.Parameters.AddWithValue("@GKarmozdTafzilID6", PassChkd.GKarmozdTafzilID6);
            else
                sqlcom.Parameters.AddWithValue("@GKarmozdTafzilID6", DBNull.Value);
            sqlcom.Parameters.AddWithValue("@KarmozdPrice", PassChkd.KarmozdPrice);

            // ExecuteScalar returns the first column of the first row, which is the GPassChkdID
            // from the final SELECT; it is turned into a string and parsed back into a Guid.
            Guid GPassChkdID = new Guid(sqlcom.ExecuteScalar().ToString());
            // The command's connection is passed back together with the transaction. This call is
            // reached only when ExecuteScalar succeeds, because nothing here wraps it in
            // try/finally.
            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return GPassChkdID;
        }
        /// <summary>
        /// Returns the PassChkd row for a master ID with its joined lookup columns, or null when no
        /// row matches. Only the first row is read, and the query has no ORDER BY. If several rows
        /// share the master ID, which one comes back is not fixed.
        /// </summary>
        public static PassChkdModel SelectByTransChkdMasterId(Guid GTransChkdMasterId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            PassChkdModel PassChkd = null;
            SqlCommand sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Every join is a LEFT OUTER JOIN, so the PassChkd row is returned even when its Cash,
            // TanKhah, account or Karmozd references are NULL or point to missing rows; those
            // columns then come back NULL. The aliases, such as GCashAccID and KarmozdTafzilCode5,
            // are the names ConvertDataRowToObject looks up, so a renamed alias must be renamed
            // there too. tblSubDetailGroup is joined three times under different aliases, once for
            // each Karmozd Tafzil ID.
            sqlcom.CommandText = "SELECT        dbo.PassChkd.PassChkdID, dbo.PassChkd.GPassChkdID, dbo.PassChkd.GTransChkdMasterID, dbo.PassChkd.GCashId, dbo.PassChkd.CashPrice, \r\n" +
                                 "        dbo.PassChkd.GAccountID, dbo.PassChkd.BankPrice, dbo.PassChkd.FishNo, dbo.PassChkd.GTankhahId, dbo.PassChkd.TankhahPrice, dbo.Cash.CashName, \r\n" +
                                 "        dbo.Cash.GAccID AS GCashAccID, dbo.Cash.GTafzilID AS GCashTafzilID, dbo.Cash.GTafzilID5 AS GCashTafzilID5, dbo.Cash.GTafzilID6 AS GCashTafzilID6, \r\n" +
                                 "        dbo.tblAccountNo.GAccID AS GAccountAccID, dbo.tblAccountNo.GAccSubDetailID4, dbo.tblAccountNo.GAccSubDetailID5, dbo.tblAccountNo.GAccSubDetailID6, \r\n" +
                                 "        dbo.TanKhah.GAccID AS GTankhahAccID, dbo.TanKhah.GTafzilID AS GTankhahTafzilID, dbo.TanKhah.GTafzilID5 AS GTankhahTafzilID5, \r\n" +
                                 "        dbo.TanKhah.GTafzilID6 AS GTankhahTafzilID6, dbo.tblAccountNo.AccountNo, dbo.tblAccountNo.AccountName, dbo.TanKhah.TankhahName, \r\n" +
                                 "        dbo.PassChkd.KarmozdPrice, dbo.PassChkd.GKarmozdAccID, dbo.PassChkd.GKarmozdTafzilID, dbo.PassChkd.GKarmozdTafzilID5, \r\n" +
                                 "        dbo.PassChkd.GKarmozdTafzilID6, dbo.tblCoding.AccCode AS KarmozdAccCode, dbo.tblCoding.AccName AS KarmozdAccName, \r\n" +
                                 "        dbo.tblSubDetailGroup.SubDetailCode AS KarmozdTafzilCode, dbo.tblSubDetailGroup.SubDetailName AS KarmozdTafzilName, \r\n" +
                                 "        Sdtl_1.SubDetailCode AS KarmozdTafzilCode5, Sdtl_1.SubDetailName AS KarmozdTafzilName5, \r\n" +
                                 "        Sdtl_2.SubDetailCode AS KarmozdTafzilCode6, Sdtl_2.SubDetailName AS KarmozdTafzilName6\r\n" +
                                 "FROM dbo.PassChkd LEFT OUTER JOIN\r\n" +
                                 "        dbo.TanKhah ON dbo.TanKhah.GTankhahID = dbo.PassChkd.GTankhahId LEFT OUTER JOIN\r\n" +
                                 "        dbo.Cash ON dbo.Cash.GCashID = dbo.PassChkd.GCashId LEFT OUTER JOIN\r\n" +
                                 "        dbo.tblAccountNo ON dbo.PassChkd.GAccountID = dbo.tblAccountNo.GAccountId LEFT OUTER JOIN\r\n" +
                                 "        dbo.tblCoding ON dbo.PassChkd.GKarmozdAccID = dbo.tblCoding.GAccID LEFT OUTER JOIN\r\n" +
                                 "        dbo.tblSubDetailGroup ON dbo.tblSubDetailGroup.GSubDetailID = dbo.PassChkd.GKarmozdTafzilID LEFT OUTER JOIN\r\n" +
                                 "        dbo.tblSubDetailGroup AS Sdtl_1 ON dbo.PassChkd.GKarmozdTafzilID5 = Sdtl_1.GSubDetailID LEFT OUTER JOIN\r\n" +
                                 "        dbo.tblSubDetailGroup AS Sdtl_2 ON dbo.PassChkd.GKarmozdTafzilID6 = Sdtl_2.GSubDetailID\r\n" +
                                 "WHERE GTransChkdMasterId = @GTransChkdMasterId";
            sqlcom.Parameters.AddWithValue("@GTransChkdMasterId", GTransChkdMasterId);
            IDataReader iDataReader = sqlcom.ExecuteReader();
            if (iDataReader.Read())
                PassChkd = ConvertDataRowToObject(iDataReader);
            // The reader is closed before the connection is handed back.
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
            return PassChkd;
        }
        /// <summary>
        /// Deletes every PassChkd row for the master ID. Zero matches is not an error, and no row
        /// count is reported.
        /// </summary>
        public static void DeleteByTransChkdMasterId(Guid GTransChkdMasterId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcom.CommandText = "DELETE FROM PassChkd WHERE GTransChkdMasterId = @GTransChkdMasterId";
            sqlcom.Parameters.AddWithValue("@GTransChkdMasterId", GTransChkdMasterId);
            sqlcom.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlcom.Connection, sqlTran);
        }
        /// <summary>
        /// Copies one model into another database and keeps its GPassChkdID, so the row has the
        /// same key in both places. A null model does nothing.
        /// </summary>
        public static void InsertInOtherDB(PassChkdModel PassChkd, string DestinationSqlConnectionString)
        {
            if (PassChkd == null) return;

            // The IF NOT EXISTS check on GPassChkdID turns a repeat call for the same record into
            // a no-op instead of a duplicate insert.
            string sql = "IF NOT EXISTS (SELECT TOP 1 1 FROM PassChkd WHERE GPassChkdID = @GPassChkdID)\r\n" +
            "BEGIN\r\n" +
            "    INSERT INTO PassChkd (GPassChkdID, GTransChkdMasterID, GCashId, CashPrice, GAccountID, BankPrice, FishNo, GTankhahId, \r\n" +
            "            TankhahPrice, GCompanyID, GKarmozdAccID, GKarmozdTafzilID, GKarmozdTafzilID5, GKarmozdTafzilID6, KarmozdPrice) VALUES\r\n" +
            "            (@GPassChkdID, @GTransChkdMasterID, @GCashId, @CashPrice, @GAccountID, @BankPrice, @FishNo, @GTankhahId, @TankhahPrice, \r\n" +
            "             @GCompanyID, @GKarmozdAccID, @GKarmozdTafzilID, @GKarmozdTafzilID5, @GKarmozdTafzilID6, @KarmozdPrice)\r\n" +
            "END";

            // Uses a connection opened from the given string rather than DpaConnectionManager, so
            // it takes part in no caller transaction.
            SqlConnection sqlcon = new SqlConnection(DestinationSqlConnectionString);
            SqlCommand sqlcom = sqlcon.CreateCommand();
            sqlcom.CommandText = sql;
            sqlcon.Open();

            // Uses the same Guid.Empty-to-NULL mapping as Insert, plus the model's own
            // GPassChkdID.
            sqlcom.Parameters.AddWithValue("@GPassChkdID", PassChkd.GPassChkdID);
            sqlcom.Parameters.AddWithValue("@GTransChkdMasterID", PassChkd.GTransChkdMasterID);
            if (PassChkd.GCashId != Guid.Empty)
                sqlcom.Parameters.AddWithValue("@GCashId", PassChkd.GCashId);
            else
                sqlcom.Parameters.AddWithValue("@GCashId", DBNull.Value);
            sqlcom.Parameters.AddWithValue("@CashPrice", PassChkd.CashPrice);
            if (PassChkd.GAccountID != Guid.Empty)
                sqlcom.Parameters.AddWithValue("@GAccountID", PassChkd.GAccountID);
            else
                sqlcom.Parameters.AddWithValue("@GAccountID", DBNull.Value);
            sqlcom.Parameters.AddWithValue("@BankPrice", PassChkd.BankPrice);
            sqlcom.Parameters.AddWithValue("@FishNo", (object)PassChkd.FishNo ?? DBNull.Value);
            if (PassChkd.GTankhahId != Guid.Empty)
                sqlcom.Parameters.AddWithValue("@GTankhahId", PassChkd.GTankhahId);
            else
                sqlcom.Parameters.AddWithValue("@GTankhahId", DBNull.Value);
            sqlcom.Parameters.AddWithValue("@TankhahPrice", PassChkd.TankhahPrice);
            sqlcom.Parameters.AddWithValue("@GCompanyID", PassChkd.GCompanyID);
            if (PassChkd.GKarmozdAccID != Guid.Empty)
                sqlcom.Parameters.AddWithValue("@GKarmozdAccID", PassChkd.GKarmozdAccID);
            else
                sqlcom.Parameters.AddWithValue("@GKarmozdAccID", DBNull.Value);
            if (PassChkd.GKarmozdTafzilID != Guid.Empty)
                sqlcom.Parameters.AddWithValue("@GKarmozdTafzilID", PassChkd.GKarmozdTafzilID);
            else
                sqlcom.Parameters.AddWithValue("@GKarmozdTafzilID", DBNull.Value);
            if (PassChkd.GKarmozdTafzilID5 != Guid.Empty)
                sqlcom.Parameters.AddWithValue("@GKarmozdTafzilID5", PassChkd.GKarmozdTafzilID5);
            else
                sqlcom.Parameters.AddWithValue("@GKarmozdTafzilID5", DBNull.Value);
            if (PassChkd.GKarmozdTafzilID6 != Guid.Empty)
                sqlcom.Parameters.AddWithValue("@GKarmozdTafzilID6", PassChkd.GKarmozdTafzilID6);
            else
                sqlcom.Parameters.AddWithValue("@GKarmozdTafzilID6", DBNull.Value);
            sqlcom.Parameters.AddWithValue("@KarmozdPrice", PassChkd.KarmozdPrice);

            sqlcom.ExecuteNonQuery();
            // This is reached only when ExecuteNonQuery returns without throwing.
            sqlcon.Close();
        }
    }
}
