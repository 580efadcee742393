/*
 * Reads and writes the chart of accounts in tblCoding, along with its links to detail groups in
 * Coding2DetailGroup, and copies accounts, links and user rows into another database. Most methods
 * follow one pattern. They get a command from DpaConnectionManager.ConfigureCommand using the
 * optional connection, transaction and database name, set parameterized SQL on it, run it, and
 * then pass the connection and transaction to DpaConnectionManager.CloseConnection. Every method
 * that reads whole tblCoding rows maps them through ConvertDataRowToObject, so a column change
 * there reaches all of those queries. The InsertToOtherDB methods instead open and close their own
 * SqlConnection from a connection string. Account codes are hierarchical strings: a child's code
 * begins with its parent's code, and a level is picked out by the length of the trimmed code.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Data;
using JalnovoAccModel;
using DPA;
using UserAccessModel;

namespace CaldaNia
{
    /// <summary>
    /// Holds no fields, so each static method's outcome depends only on its arguments and the
    /// database it reaches.
    /// </summary>
    public sealed class AccountCodeData
    {
        /// <summary>
        /// Maps the reader's current row to an AccountCodeView. Credit, AccKind, TaraznameId,
        /// GParentID, GCompanyID, UseBabat and UseMaliat are tested for DBNull and keep the view's
        /// default when NULL. AccID and GAccID are parsed unconditionally, so a NULL in either
        /// makes int.Parse or the Guid constructor throw on an empty string. Values go through
        /// ToString and back; bit columns come out as "True" or "False", which bool.Parse accepts.
        /// </summary>
        private static AccountCodeView ConvertDataRowToObject(IDataReader iDataReader)
        {
            AccountCodeView accountCodeView = new AccountCodeView();
            accountCodeView.AccID = int.Parse(iDataReader["AccID"].ToString());
            accountCodeView.GAccID = new Guid(iDataReader["GAccID"].ToString());
            // Only AccCode is trimmed, so callers never see spaces stored around a code; AccName
            // and the other text fields keep theirs.
            accountCodeView.AccCode = iDataReader["AccCode"].ToString().Trim();
            accountCodeView.AccName = iDataReader["AccName"].ToString();
            if (iDataReader["Credit"] != DBNull.Value) accountCodeView.Credit = decimal.Parse(iDataReader["Credit"].ToString());
            accountCodeView.TempKind = iDataReader["TempKind"].ToString();
            accountCodeView.CredKind = iDataReader["CredKind"].ToString();
            if (iDataReader["AccKind"] != DBNull.Value) accountCodeView.AccKind = byte.Parse(iDataReader["AccKind"].ToString());
            if (iDataReader["TaraznameId"] != DBNull.Value) accountCodeView.TaraznameId = int.Parse(iDataReader["TaraznameId"].ToString());
            if (iDataReader["GParentID"] != DBNull.Value) accountCodeView.GParentID = new Guid(iDataReader["GParentID"].ToString());
            accountCodeView.AccLevel = iDataReader["AccLevel"].ToString();
            accountCodeView.Status = iDataReader["Status"].ToString();
            if (iDataReader["GCompanyID"] != DBNull.Value) accountCodeView.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            if (iDataReader["UseBabat"] != DBNull.Value) accountCodeView.UseBabat = bool.Parse(iDataReader["UseBabat"].ToString());
            if (iDataReader["UseMaliat"] != DBNull.Value) accountCodeView.UseMaliat = bool.Parse(iDataReader["UseMaliat"].ToString());
            return accountCodeView;
        }

        /// <summary>
        /// Adds one account and returns its new GAccID. The id is generated inside the batch with
        /// NEWID, stored with the row, and then selected as the batch's only result set. AccID is
        /// not supplied, so its value is left to the table.
        /// </summary>
        public static Guid Insert(string accCode, string accName, decimal? credit, string tempKind, string credKind, byte accKind,
                                                 Guid? GparentID, string accLevel, string status, Guid gCompanyID, int TaraznameId, bool UseBabat, bool UseMaliat,
                                                 SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName);

            command.CommandText = "DECLARE @GAccID UNIQUEIDENTIFIER\r\n" +
                                  "SET @GAccID = NEWID()\r\n" +
                                  "INSERT INTO [tblCoding] ([AccCode], [AccName], [Credit], [TempKind], [CredKind], [AccKind], [Status], [GAccID], [GCompanyID], [GParentID], [AccLevel], [TaraznameId], [UseBabat], [UseMaliat])\r\n" +
                                  "VALUES (@AccCode, @AccName, @Credit, @TempKind, @CredKind, @AccKind, @Status, @GAccID, @GCompanyID, @GParentID, @AccLevel, @TaraznameId, @UseBabat, @UseMaliat)\r\n" +
                                  "SELECT @GAccID AS GAccID ";

            command.Parameters.AddWithValue("@AccCode", accCode);
            command.Parameters.AddWithValue("@AccName", accName);
            // A null credit is stored as 0 rather than NULL; Update and InsertUpdate follow the
            // same rule.
            if (credit != null) command.Parameters.AddWithValue("@Credit", credit); else command.Parameters.AddWithValue("@Credit", 0);
            command.Parameters.AddWithValue("@TempKind", tempKind);
            command.Parameters.AddWithValue("@CredKind", credKind);
            command.Parameters.AddWithValue("@AccKind", accKind);
            // Both null and Guid.Empty become a NULL GParentID, which marks a top-level account;
            // GetNextAccCode searches for root codes with GParentID IS NULL, so this mapping keeps
            // the two in step.
            if (GparentID != null && GparentID != new Guid()) command.Parameters.AddWithValue("@GParentID", GparentID); else command.Parameters.AddWithValue("@GParentID", DBNull.Value);
            command.Parameters.AddWithValue("@AccLevel", accLevel);
            command.Parameters.AddWithValue("@Status", status);
            command.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            command.Parameters.AddWithValue("@TaraznameId", TaraznameId);
            command.Parameters.AddWithValue("@UseBabat", UseBabat);
            command.Parameters.AddWithValue("@UseMaliat", UseMaliat);

            // The INSERT returns no result set, so the first value ExecuteScalar sees is the
            // @GAccID from the final SELECT; it arrives as a Guid and is rebuilt from its string
            // form.
            Guid result = new Guid(command.ExecuteScalar().ToString());

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            return result;
        }
        /// <summary>
        /// Fetches one account by GAccID and maps only the first row; null comes back when nothing
        /// matches.
        /// </summary>
        public static AccountCodeView Select(Guid GAccID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName);

            command.CommandText = "SELECT * FROM tblCoding WHERE GAccID = @GAccID";

            command.Parameters.AddWithValue("@GAccID", GAccID);

            IDataReader iDataReader = command.ExecuteReader();
            AccountCodeView result = null;
            if (iDataReader.Read())
                result = ConvertDataRowToObject(iDataReader);
            // The reader is closed before the connection is handed back, because a SqlConnection
            // without MARS allows only one open reader, and any later command on a shared
            // connection would fail while this one stays open.
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            return result;
        }

        /// <summary>
        /// Returns active accounts (Status '1') at one level of the code tree, ordered by code. The
        /// level is matched by the length of the trimmed AccCode, which is the sum of the segment
        /// lengths up to AccLevel. Acckind 0 and FormsType 0 each mean no filter on that column.
        /// </summary>
        public static List<AccountCodeView> SelectForLov(int AccLevel, int lenGroup, int lenKol, int lenMoe, int lenJoz, bool ShowLowLevel = false, int Acckind = 0,byte FormsType=0,
                                                SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName);

            command.CommandText = @"SELECT * FROM tblCoding WHERE (Status = '1')";
                                    
            // Each optional filter is appended with a leading "and", so the base WHERE clause must
            // stay in place for the text to remain valid SQL.
            if (Acckind != 0)
                command.CommandText += " and (tblCoding.Acckind = " + Acckind.ToString() + ") ";

            // With ShowLowLevel the test becomes "at most" instead of "equal", which also takes in
            // every shorter code, that is, every higher level.
            string compareMode = "=";
            int lenght = lenGroup;
            if (ShowLowLevel) compareMode = "<=";
            // Worked example: lenGroup 1, lenKol 2, lenMoe 2, lenJoz 3 with AccLevel 3 gives 1 + 2
            // + 2 = 5. AccLevel 1, or any value outside 2 to 4, leaves the length at lenGroup
            // alone.
            switch (AccLevel)
            {
                case 2: lenght += lenKol; break;
                case 3: lenght += lenKol + lenMoe; break;
                case 4: lenght += lenKol + lenMoe + lenJoz; break;
            }
            string TmpStr = string.Empty;
            // Any nonzero FormsType limits rows to that FormsID on tblCoding itself, unlike
            // SelectTafzili4ForPardakht, which checks forms through FormsToTblCoding.
            switch (FormsType)
            { 
                case 0:
                    TmpStr = string.Empty;
                    break;
                default:
                    TmpStr = " AND FormsID = " + FormsType.ToString(); 
                    break;
            }
            // LTRIM and RTRIM make the length test ignore spaces, matching the Trim applied in
            // ConvertDataRowToObject. TmpStr goes after the closing parenthesis but is still part
            // of the WHERE clause, because ORDER BY is only appended afterwards.
            command.CommandText += " AND (LEN(RTRIM(LTRIM(tblCoding.AccCode))) " + compareMode + lenght.ToString() + ") " + TmpStr;
            command.CommandText += " ORDER BY tblCoding.AccCode ";

            IDataReader iDataReader = command.ExecuteReader();
            List<AccountCodeView> lAccountCodeView = new List<AccountCodeView>();
            while (iDataReader.Read())
                lAccountCodeView.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            return lAccountCodeView;
        }
        /// <summary>
        /// Returns every account, sorted by AccLevel and then AccCode, so each level forms one
        /// block with its codes in order.
        /// </summary>
        public static List<AccountCodeView> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName);

            command.CommandText = "SELECT * FROM tblCoding ORDER BY AccLevel, AccCode";

            IDataReader iDataReader = command.ExecuteReader();
            List<AccountCodeView> lAccountCodeView = new List<AccountCodeView>();
            while (iDataReader.Read())
                lAccountCodeView.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            return lAccountCodeView;
        }
        /// <summary>
        /// Returns only accounts whose AccLevel is 3, ordered by code; SelectAccountLevel ties
        /// level 3 to the LenMoein segment length.
        /// </summary>
        public static List<AccountCodeView> SelectAllMoinCode(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName);
            command.CommandText = "SELECT * FROM tblCoding Where AccLevel = 3 Order By AccCode";
            IDataReader iDataReader = command.ExecuteReader();
            List<AccountCodeView> lAccountCodeView = new List<AccountCodeView>();
            while (iDataReader.Read())
                lAccountCodeView.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
            return lAccountCodeView;
        }
        /// <summary>
        /// Overwrites every editable column of the account keyed by GaccID, with the same null
        /// rules for credit and parent as Insert. GCompanyID is not in the SET list, so the account
        /// stays with its company. If GaccID matches no row, nothing changes and no error is
        /// raised.
        /// </summary>
        public static void Update(Guid GaccID, string accCode, string accName, decimal? credit, string tempKind, string credKind, byte accKind,
                                                 Guid? GparentID, string accLevel, string status, int TaraznameId, bool UseBabat, bool UseMaliat,
                                                 SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            command.CommandText = "UPDATE [tblCoding] SET \r\n" +
                                  "    [AccCode] = @AccCode, [AccName] = @AccName, [Credit] = @Credit, [TempKind] = @TempKind, [CredKind] = @CredKind, [AccKind] = @AccKind, \r\n" +
                                  "    [GParentID] = @GParentID, [AccLevel] = @AccLevel, [Status] = @Status, TaraznameId = @TaraznameId, UseBabat = @UseBabat, UseMaliat = @UseMaliat\r\n" +
                                  "WHERE [GAccID] = @GAccID ";

            command.Parameters.AddWithValue("@GAccID", GaccID);
            command.Parameters.AddWithValue("@AccCode", accCode);
            command.Parameters.AddWithValue("@AccName", accName);
            if (credit != null) command.Parameters.AddWithValue("@Credit", credit); else command.Parameters.AddWithValue("@Credit", 0);
            command.Parameters.AddWithValue("@TempKind", tempKind);
            command.Parameters.AddWithValue("@CredKind", credKind);
            command.Parameters.AddWithValue("@AccKind", accKind);
            command.Parameters.AddWithValue("@TaraznameId", TaraznameId);
            if (GparentID != null && GparentID != new Guid()) command.Parameters.AddWithValue("@GParentID", GparentID); else command.Parameters.AddWithValue("@GParentID", DBNull.Value);
            command.Parameters.AddWithValue("@AccLevel", accLevel);
            command.Parameters.AddWithValue("@Status", status);
            command.Parameters.AddWithValue("@UseBabat", UseBabat);
            command.Parameters.AddWithValue("@UseMaliat", UseMaliat);

            command.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
        }
        /// <summary>
        /// Removes an account together with its rows in Coding2CurrencyType and Coding2DetailGroup.
        /// The link rows are deleted first in the same batch, so when tblCoding's row goes, nothing
        /// in those two tables still refers to it. Child accounts whose GParentID points here are
        /// not touched.
        /// </summary>
        public static void Delete(Guid GAccID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName);
            command.CommandText = "DELETE FROM Coding2CurrencyType WHERE GAccID = @GAccID\r\n" +
                                  "DELETE FROM Coding2DetailGroup  WHERE GAccID = @GAccID\r\n" +
                                  "DELETE FROM tblCoding           WHERE GAccID = @GAccID";

            command.Parameters.AddWithValue("@GAccID", GAccID);

            command.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
        }
        
        /// <summary>
        /// Returns the name of an account with exactly this code; if several accounts share the
        /// code, TOP 1 without ORDER BY picks any one of them.
        /// </summary>
        public static string SelectNameByCode(string accCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string result = "";

            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName);

            command.CommandText = "Select Top 1 AccName From tblCoding Where AccCode = @AccCode";

            command.Parameters.AddWithValue("@AccCode", accCode);
            // When no account has this code, ExecuteScalar returns null, which gives an empty name.
            result = Convert.ToString(command.ExecuteScalar());
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            return result;
        }

        /// <summary>
        /// Reads every row of tblConstCode into AccountCodeKindModel items. AccKind is parsed as a
        /// byte, so a NULL or a value above 255 in that column throws; codes are not trimmed here,
        /// unlike in ConvertDataRowToObject.
        /// </summary>
        public static List<AccountCodeKindModel> GetListAccountCodeKind(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName);

            command.CommandText = "SELECT * FROM tblConstCode";

            IDataReader iDataReader = command.ExecuteReader();
            List<AccountCodeKindModel> lst = new List<AccountCodeKindModel>();
            while (iDataReader.Read())
            {
                AccountCodeKindModel acokm = new AccountCodeKindModel();
                acokm.AccCode = iDataReader["AccCode"].ToString();
                acokm.AccName = iDataReader["AccName"].ToString();
                acokm.AccKind = byte.Parse(iDataReader["AccKind"].ToString());
                lst.Add(acokm);
            }
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            return lst;
        }

        /// <summary>
        /// Proposes the next code segment under a parent, or at the top level when GparentId is
        /// null. It takes the largest sibling code, strips the parent's code from its front, and
        /// adds one. Example: parent "11" with children up to "1105" gives "05", then 5, then "6".
        /// The returned value carries neither the parent prefix nor leading zeros.
        /// </summary>
        public static string GetNextAccCode(Guid? GparentId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName);

            command.CommandText = "";

            // A null parent matches rows stored with a NULL GParentID. A GparentId of Guid.Empty
            // takes the else branch instead and compares against the empty Guid, which Insert and
            // Update never store.
            if (GparentId == null)
                command.CommandText = "SELECT Max(AccCode) FROM tblCoding WHERE GParentID IS NULL";
            else
            {
                command.CommandText = "SELECT Max(AccCode) FROM tblCoding WHERE GParentID = @GParentId";
                command.Parameters.AddWithValue("@GParentId", GparentId.Value);
            }

            // MAX over no rows yields NULL, which arrives as DBNull and becomes an empty string,
            // so the first code proposed is "1". MAX compares strings, so it finds the numerically
            // largest code only while sibling codes all have the same length.
            string result = command.ExecuteScalar().ToString().Trim();

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            if (result == string.Empty) return "1";

            if (GparentId != null)
            {
                // The parent is re-read with null connection and transaction, so this lookup runs
                // outside the caller's sqlcon and sqlTran. The parent row must exist, because the
                // length of its code decides how much prefix to cut.
                AccountCodeView acv = AccountCodeData.Select(GparentId.Value, null, null, DatabaseName);
                result = result.Substring(acv.AccCode.Length);
            }
            // Convert.ToInt64 throws when the remaining segment is empty or not all digits.
            return Convert.ToString(Convert.ToInt64(result) + 1);
        }

        /// <summary>
        /// Describes the four segments of an account code from the first row of tblOrganDesc.
        /// LenGroup, LenKol, LenMoein and LenJoz become levels 1 to 4, each with its length in
        /// LevelLen and a fixed display name. An empty tblOrganDesc gives an empty list rather than
        /// an error, and each length must fit in a byte.
        /// </summary>
        public static List<AccountLevelModel> SelectAccountLevel(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName);
            command.CommandText = "SELECT TOP 1 * FROM tblOrganDesc";

            List<AccountLevelModel> lst = new List<AccountLevelModel>();

            IDataReader iDataReader = command.ExecuteReader();
            if (iDataReader.Read())
            {
                AccountLevelModel at = new AccountLevelModel();
                at.LevelID = 1;
                // LevelCode is just the string form of LevelID, so the two always agree for these
                // four entries.
                at.LevelCode = 1.ToString();
                at.LevelLen = byte.Parse(iDataReader["LenGroup"].ToString());
                at.LevelName = "گروه";
                lst.Add(at);

                at = new AccountLevelModel();
                at.LevelID = 2;
                at.LevelCode = 2.ToString();
                at.LevelLen = byte.Parse(iDataReader["LenKol"].ToString());
                at.LevelName = "كل";
                lst.Add(at);

                at = new AccountLevelModel();
                at.LevelID = 3;
                at.LevelCode = 3.ToString();
                at.LevelLen = byte.Parse(iDataReader["LenMoein"].ToString());
                at.LevelName = "معين";
                lst.Add(at);

                at = new AccountLevelModel();
                at.LevelID = 4;
                at.LevelCode = 4.ToString();
                at.LevelLen = byte.Parse(iDataReader["LenJoz"].ToString());
                at.LevelName = "جزء";
                lst.Add(at);

            }

            iDataReader.Close();

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            return lst;
        }

        /// <summary>
        /// Returns the highest LevelCode at which the account with this code is linked to the
        /// detail group that owns the given sub-detail code. The joins run from account to link to
        /// detail group to sub-detail group. ISNULL turns the no-match case into 0, so the
        /// aggregate always yields one number for int.Parse.
        /// </summary>
        public static int SelectLevelCode(string AccCode, string SubDetailCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName);
            command.CommandText = "SELECT ISNULL(MAX(LevelCode), 0) AS LevelCode\r\n" +
                                  "FROM Coding2DetailGroup INNER JOIN tblDetailGroup On Coding2DetailGroup.GDetailID = tblDetailGroup.GDetailID \r\n" +
                                  "	INNER JOIN tblCoding On tblCoding.GAccID = Coding2DetailGroup.GAccID\r\n" +
                                  "	INNER JOIN tblSubDetailGroup On tblDetailGroup.GDetailID = tblSubDetailGroup.GDetailID\r\n" +
                                  "WHERE tblSubDetailGroup.SubDetailCode = @SubDetailCode AND tblCoding.AccCode = @AccCode";

            command.Parameters.AddWithValue("@AccCode", AccCode);
            command.Parameters.AddWithValue("@SubDetailCode", SubDetailCode);
            var result = command.ExecuteScalar();

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            return int.Parse(result.ToString());
        }
        /// <summary>
        /// Lists one account's detail-group links, each with the group's DetailName from the inner
        /// join, so a link whose GDetailID has no tblDetailGroup row is left out. LevelCode must
        /// fit a byte, and GDetailID, GCoding2DetailID and Coding2DetailID must be non-null,
        /// because they are parsed without a DBNull test.
        /// </summary>
        public static List<Coding2DetailGroupModel> SelectCoding2DetailGroup(Guid GAccID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName);
            command.CommandText = "SELECT Coding2DetailGroup.*, tblDetailGroup.DetailName FROM Coding2DetailGroup \r\n" +
                                  "            INNER JOIN tblDetailGroup On Coding2DetailGroup.GDetailID = tblDetailGroup.GDetailID \r\n" +
                                  "            WHERE Coding2DetailGroup.GAccID = @GAccID";
            command.Parameters.AddWithValue("@GAccID", GAccID);

            IDataReader iDataReader = command.ExecuteReader();
            List<Coding2DetailGroupModel> lst = new List<Coding2DetailGroupModel>();
            while (iDataReader.Read())
            {
                Coding2DetailGroupModel co2dgm = new Coding2DetailGroupModel();
                co2dgm.GDetailID = new Guid(iDataReader["GDetailID"].ToString());
                co2dgm.LevelCode = byte.Parse(iDataReader["LevelCode"].ToString());
                if (iDataReader["GAccID"] != DBNull.Value) co2dgm.GAccID = new Guid(iDataReader["GAccID"].ToString());
                co2dgm.DetailName = iDataReader["DetailName"].ToString();
                co2dgm.GCoding2DetailID = new Guid(iDataReader["GCoding2DetailID"].ToString());
                co2dgm.Coding2DetailID = int.Parse(iDataReader["Coding2DetailID"].ToString());
                lst.Add(co2dgm);
            }
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            return lst;
        }
        /// <summary>
        /// Uses the same mapping as SelectCoding2DetailGroup but covers every link in the table,
        /// with no filter and no ordering. GCoding2DetailID is filled here, which
        /// InsertToOtherDB_Coding2Detail uses as its key.
        /// </summary>
        public static List<Coding2DetailGroupModel> SelectAllCoding2DetailGroup(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string commandstr = "SELECT Coding2DetailGroup.*, tblDetailGroup.DetailName From Coding2DetailGroup \r\n" +
                                "            INNER JOIN tblDetailGroup On Coding2DetailGroup.GDetailID = tblDetailGroup.GDetailID ";

            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName);
            command.CommandText = commandstr;

            List<Coding2DetailGroupModel> lst = new List<Coding2DetailGroupModel>();

            IDataReader iDataReader = command.ExecuteReader();
            while (iDataReader.Read())
            {
                Coding2DetailGroupModel co2dgm = new Coding2DetailGroupModel();
                co2dgm.GDetailID = new Guid(iDataReader["GDetailID"].ToString());
                co2dgm.LevelCode = byte.Parse(iDataReader["LevelCode"].ToString());
                if (iDataReader["GAccID"] != DBNull.Value) co2dgm.GAccID = new Guid(iDataReader["GAccID"].ToString());
                co2dgm.DetailName = iDataReader["DetailName"].ToString();
                co2dgm.Coding2DetailID = int.Parse(iDataReader["Coding2DetailID"].ToString());
                co2dgm.GCoding2DetailID = new Guid(iDataReader["GCoding2DetailID"].ToString());
                lst.Add(co2dgm);
            }
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            return lst;
        }
        /// <summary>
        /// Removes every link the account has at the given level, whichever detail group it points
        /// to; if several links share that level, all of them go.
        /// </summary>
        public static void DeSelectCoding2DetailGroup(Guid GaccID, int levelCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName);
            command.CommandText = "DELETE FROM Coding2DetailGroup WHERE GAccID = @GAccID " +
                                  " AND LevelCode = @LevelCode ";
            command.Parameters.AddWithValue("@GAccID", GaccID);
            command.Parameters.AddWithValue("@LevelCode", levelCode);

            command.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
        }
        /// <summary>
        /// Links an account to a detail group at a level, with a fresh GCoding2DetailID from NEWID.
        /// The SQL does not check whether the link already exists, so calling it twice with the
        /// same arguments stores two rows; DeSelectCoding2DetailGroup for that account and level
        /// then removes both.
        /// </summary>
        public static void AddCoding2DetailGroup(Guid GdetailID, Guid GaccID, int levelCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName);
            command.CommandText = "INSERT INTO Coding2DetailGroup ([GCoding2DetailID], GAccID, GDetailID, LevelCode)" +
                                  " VALUES (NEWID(), @GAccID, @GDetailID, @LevelCode) ";

            command.Parameters.AddWithValue("@GAccID", GaccID);
            command.Parameters.AddWithValue("@GDetailID", GdetailID);
            command.Parameters.AddWithValue("@LevelCode", levelCode);

            command.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
        }
        public static string GetDetailName(Guid GdetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = "SELECT Top 1 DetailName FROM tblDetailGroup WHERE GDetailID = @GDetailID";
            command.Parameters.AddWithValue("@GDetailID", GdetailID);

            // When GdetailID matches no row, ExecuteScalar returns null, which gives an empty name.
            string result = Convert.ToString(command.ExecuteScalar());
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            return result;
        }

        /// <summary>
        /// Finds an account by exact code that is also tied to a form through FormsToTblCoding.
        /// FormsID 0 makes the OR true for every row, so the form filter drops out, but the inner
        /// join still excludes accounts with no FormsToTblCoding row. Only the first row is mapped,
        /// and null comes back when none matches.
        /// </summary>
        public static AccountCodeView SelectTafzili4ForPardakht(string accCode, byte FormsID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var query = "SELECT dbo.tblCoding.*\r\n" +
                        "FROM   dbo.tblCoding INNER JOIN dbo.FormsToTblCoding ON dbo.tblCoding.GAccID = dbo.FormsToTblCoding.GAccID\r\n" +
                        "WHERE  (dbo.FormsToTblCoding.FormsID = @FormsID OR @FormsID = 0) AND (dbo.tblCoding.AccCode = @AccCode)";

            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = query;

            command.Parameters.AddWithValue("@AccCode", accCode);
            command.Parameters.AddWithValue("@FormsID", FormsID);

            AccountCodeView result = null;
            IDataReader iDataReader = command.ExecuteReader();
            if (iDataReader.Read())
                result = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            return result;
        }

        /// <summary>
        /// Returns every account whose trimmed code has exactly Length characters, ordered by code.
        /// A cumulative segment length, as SelectForLov computes it, therefore selects one level of
        /// the tree.
        /// </summary>
        public static List<AccountCodeView> SelectAllByCodeLenth(int Length, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var query = "SELECT * FROM tblCoding WHERE LEN(LTRIM(RTRIM(AccCode))) = " + Length.ToString() + " ORDER BY AccCode";

            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName);
            command.CommandText = query;

            IDataReader iDataReader = command.ExecuteReader();
            List<AccountCodeView> lAccountCodeView = new List<AccountCodeView>();
            while (iDataReader.Read())
                lAccountCodeView.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            return lAccountCodeView;
        }

        /// <summary>
        /// Like the overload above, but limited to accounts linked in Coding2DetailGroup to one
        /// detail group. DISTINCT is needed because an account linked to that group at several
        /// levels would otherwise appear once per link.
        /// </summary>
        public static List<AccountCodeView> SelectAllByCodeLenth(int Length, Guid GDetailId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var query = "SELECT DISTINCT dbo.tblCoding.* \r\n" +
                        "FROM  dbo.tblCoding INNER JOIN dbo.Coding2DetailGroup ON dbo.tblCoding.GAccID = dbo.Coding2DetailGroup.GAccID\r\n" +
                        "WHERE LEN(LTRIM(RTRIM(AccCode))) = " + Length.ToString() + " \r\n" +
                        "    AND Coding2DetailGroup.GDetailId = @GDetailId \r\n" +
                        "ORDER BY AccCode";

            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName);
            command.CommandText = query;
            command.Parameters.AddWithValue("@GDetailId", GDetailId);

            IDataReader iDataReader = command.ExecuteReader();
            List<AccountCodeView> lAccountCodeView = new List<AccountCodeView>();
            while (iDataReader.Read())
                lAccountCodeView.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            return lAccountCodeView;
        }

        /// <summary>
        /// Returns the accounts on tblSanadrad rows whose sub-detail, held in GSubDetailID,
        /// GSubDetailID5 or GSubDetailID6, belongs to a detail group with the given GroupTypeCode.
        /// The three matches are stacked with UNION ALL and deduplicated into #Tmp, and then the
        /// matching tblCoding rows are selected. The reader sees that last SELECT because SELECT
        /// INTO sends no rows to the client, and the result has no ORDER BY.
        /// </summary>
        public static List<AccountCodeView> SelectAllBySanadGroupTypeCode(int GroupTypeCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var query = "SELECT DISTINCT GAccID INTO #Tmp FROM (\r\n" +
                        "SELECT DISTINCT GAccID FROM tblSanadrad AS Srad INNER JOIN tblSubDetailGroup AS Sdtl ON Srad.GSubDetailID = Sdtl.GSubDetailID INNER JOIN \r\n" +
                        "					tblDetailGroup AS DT ON Sdtl.GDetailID = DT.GDetailID WHERE GroupTypeCode = @GroupTypeCode\r\n" +
                        "UNION ALL\r\n" +
                        "SELECT DISTINCT GAccID FROM tblSanadrad AS Srad INNER JOIN tblSubDetailGroup AS Sdtl ON Srad.GSubDetailID5 = Sdtl.GSubDetailID INNER JOIN \r\n" +
                        "					tblDetailGroup AS DT ON Sdtl.GDetailID = DT.GDetailID WHERE GroupTypeCode = @GroupTypeCode\r\n" +
                        "UNION ALL\r\n" +
                        "SELECT DISTINCT GAccID FROM tblSanadrad AS Srad INNER JOIN tblSubDetailGroup AS Sdtl ON Srad.GSubDetailID6 = Sdtl.GSubDetailID INNER JOIN \r\n" +
                        "					tblDetailGroup AS DT ON Sdtl.GDetailID = DT.GDetailID WHERE GroupTypeCode = @GroupTypeCode) AS PTP\r\n\r\n" +
                        "SELECT * FROM  dbo.tblCoding WHERE GAccID IN (SELECT GAccID FROM #Tmp)";

            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName);
            command.CommandText = query;

            command.Parameters.AddWithValue("@GroupTypeCode", GroupTypeCode);

            IDataReader iDataReader = command.ExecuteReader();
            List<AccountCodeView> lAccountCodeView = new List<AccountCodeView>();
            while (iDataReader.Read())
                lAccountCodeView.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            return lAccountCodeView;
        }
        /// <summary>
        /// Returns each account linked to any detail group with this GroupTypeCode once, through
        /// DISTINCT, ordered by code. Unlike SelectAllBySanadGroupTypeCode, it reads the links in
        /// Coding2DetailGroup rather than tblSanadrad rows.
        /// </summary>
        public static List<AccountCodeView> SelectAllByGroupTypeCode(byte GroupTypeCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var query = "SELECT DISTINCT dbo.tblCoding.*\r\n" +
                        "FROM  dbo.tblCoding INNER JOIN dbo.Coding2DetailGroup ON dbo.tblCoding.GAccID = dbo.Coding2DetailGroup.GAccID INNER JOIN\r\n" +
                        "      dbo.tblDetailGroup ON dbo.Coding2DetailGroup.GDetailID = dbo.tblDetailGroup.GDetailID\r\n" +
                        "WHERE (dbo.tblDetailGroup.GroupTypeCode = @GroupTypeCode)\r\n" +
                        "ORDER BY AccCode";

            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName);
            command.CommandText = query;

            command.Parameters.AddWithValue("@GroupTypeCode", GroupTypeCode);

            IDataReader iDataReader = command.ExecuteReader();
            List<AccountCodeView> lAccountCodeView = new List<AccountCodeView>();
            while (iDataReader.Read())
                lAccountCodeView.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            return lAccountCodeView;
        }

        /// <summary>
        /// Returns the first account whose AccCode equals accCode, or null. With no ORDER BY, which
        /// of several accounts sharing a code comes back depends on the order the server returns
        /// rows.
        /// </summary>
        public static AccountCodeView SelectByCode(string accCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName);

            command.CommandText = "SELECT * FROM tblCoding WHERE AccCode = @AccCode";

            command.Parameters.AddWithValue("@AccCode", accCode);

            IDataReader iDataReader = command.ExecuteReader();
            AccountCodeView result = null;
            if (iDataReader.Read())
                result = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            return result;
        }

        /// <summary>
        /// Copies accounts into the database reached through DestinationSqlConnectionString,
        /// running one statement per item on a single connection opened here. A GAccID missing from
        /// the destination is inserted. An existing one only gets AccCode, AccName, Credit and
        /// TempKind, so its CredKind, AccKind, AccLevel, Status, GParentID and TaraznameId stay as
        /// they were. GCompanyID, UseBabat and UseMaliat are never copied.
        /// </summary>
        public static void InsertToOtherDB(List<AccountCodeView> LstCoding, string DestinationSqlConnectionString)
        {
            string query = "IF NOT EXISTS (SELECT TOP 1 1 FROM tblCoding WHERE GAccID = @GAccID)\r\n" +
                    "BEGIN\r\n" +
                    "    INSERT INTO tblCoding (AccCode, AccName, Credit, TempKind, CredKind, AccKind, AccLevel, [Status], GAccID, GParentID, TaraznameId) \r\n" +
                    "    VALUES (@AccCode, @AccName, @Credit, @TempKind, @CredKind, @AccKind, @AccLevel, @Status, @GAccID, @GParentID, @TaraznameId)\r\n" +
                    "END\r\n" +
                    "ELSE\r\n" +
                    "BEGIN\r\n" +
                    "	UPDATE tblCoding SET \r\n" +
                    "		AccCode = @AccCode, AccName = @AccName, Credit = @Credit, TempKind = @TempKind\r\n" +
                    "	WHERE GAccID = @GAccID\r\n" +
                    "END";

            SqlConnection DestinationAccountsConnection = new SqlConnection(DestinationSqlConnectionString);
            SqlCommand Dcommand = DestinationAccountsConnection.CreateCommand();
            Dcommand.CommandText = query;

            DestinationAccountsConnection.Open();
            foreach (AccountCodeView item in LstCoding)
            {
                // The same command object and SQL text serve every item, so each pass starts from
                // an empty parameter set before adding that item's values.
                Dcommand.Parameters.Clear();
                Dcommand.Parameters.AddWithValue("GAccID", item.GAccID);
                Dcommand.Parameters.AddWithValue("AccCode", item.AccCode);
                Dcommand.Parameters.AddWithValue("AccKind", item.AccKind);
                Dcommand.Parameters.AddWithValue("TaraznameId", item.TaraznameId);
                Dcommand.Parameters.AddWithValue("AccLevel", item.AccLevel);
                Dcommand.Parameters.AddWithValue("AccName", item.AccName);
                Dcommand.Parameters.AddWithValue("Credit", item.Credit);
                Dcommand.Parameters.AddWithValue("CredKind", item.CredKind);
                // An empty GParentID is written as NULL, so top-level accounts keep the same NULL
                // marker in the destination that Insert uses locally.
                if (item.GParentID != new Guid()) Dcommand.Parameters.AddWithValue("GParentID", item.GParentID); else Dcommand.Parameters.AddWithValue("GParentID", DBNull.Value);
                Dcommand.Parameters.AddWithValue("Status", item.Status);
                Dcommand.Parameters.AddWithValue("TempKind", item.TempKind);

                Dcommand.ExecuteNonQuery();
            }
            DestinationAccountsConnection.Close();
        }
        /// <summary>
        /// Copies detail-group links into another database, inserting only those whose
        /// GCoding2DetailID is absent there. An existing link is left as it is, even if its level,
        /// account or detail group differ.
        /// </summary>
        public static void InsertToOtherDB_Coding2Detail(List<Coding2DetailGroupModel> LstCod2DtlGroup, string DestinationSqlConnectionString)
        {
            string query = "IF NOT EXISTS (SELECT TOP 1 1 FROM Coding2DetailGroup WHERE GCoding2DetailID = @GCoding2DetailID)\r\n" +
                    "                    INSERT INTO Coding2DetailGroup (LevelCode, GCoding2DetailID, GAccID, GDetailID) \r\n" +
                    "                    VALUES (@LevelCode, @GCoding2DetailID, @GAccID, @GDetailID)";

            SqlConnection DestinationAccountsConnection = new SqlConnection(DestinationSqlConnectionString);
            SqlCommand Dcommand = DestinationAccountsConnection.CreateCommand();
            Dcommand.CommandText = query;

            DestinationAccountsConnection.Open();
            foreach (Coding2DetailGroupModel item in LstCod2DtlGroup)
            {
                Dcommand.Parameters.Clear();
                Dcommand.Parameters.AddWithValue("GCoding2DetailID", item.GCoding2DetailID);
                Dcommand.Parameters.AddWithValue("LevelCode", item.LevelCode);
                Dcommand.Parameters.AddWithValue("GAccID", item.GAccID);
                Dcommand.Parameters.AddWithValue("GDetailID", item.GDetailID);

                Dcommand.ExecuteNonQuery();
            }
            DestinationAccountsConnection.Close();
        }
        /// <summary>
        /// Copies user rows keyed by GuCode into another database, inserting only users absent
        /// there; existing users are never updated. The model's uEmailAdrs and uEmailPass fill the
        /// EmailAddress and EmailPass columns.
        /// </summary>
        public static void InsertToOtherDB_TUA_User(List<TUA_UserModel> LstUser, string DestinationSqlConnectionString)
        {
            string query = "IF NOT EXISTS (SELECT TOP 1 1 FROM TUA_User WHERE GuCode = @GuCode)\r\n" +
                "                INSERT INTO TUA_User (uID,uPW,uName,uTitle,uActive,uDate,isAdmin,PerSheet,HasMessage,MessageKind,AlarmTypeCode,GuCode,EmailAddress,EmailPass) \r\n" +
                "                VALUES (@uID, @uPW, @uName, @uTitle, @uActive, @uDate, @isAdmin, @PerSheet, @HasMessage, @MessageKind, @AlarmTypeCode, @GuCode, @EmailAddress, @EmailPass)";

            SqlConnection DestinationAccountsConnection = new SqlConnection(DestinationSqlConnectionString);
            SqlCommand Dcommand = DestinationAccountsConnection.CreateCommand();
            Dcommand.CommandText = query;

            DestinationAccountsConnection.Open();
            foreach (TUA_UserModel item in LstUser)
            {
                Dcommand.Parameters.Clear();
                Dcommand.Parameters.AddWithValue("uID", item.uID);
                Dcommand.Parameters.AddWithValue("uPW", item.uPW);
                Dcommand.Parameters.AddWithValue("uName", item.uName);
                Dcommand.Parameters.AddWithValue("uTitle", item.uTitle);
                Dcommand.Parameters.AddWithValue("uActive", item.uActive);
                Dcommand.Parameters.AddWithValue("uDate", item.uDate);
                Dcommand.Parameters.AddWithValue("isAdmin", item.isAdmin);
                Dcommand.Parameters.AddWithValue("PerSheet", item.PerSheet);
                Dcommand.Parameters.AddWithValue("HasMessage", item.HasMessage);
                Dcommand.Parameters.AddWithValue("MessageKind", item.MessageKind);
                Dcommand.Parameters.AddWithValue("AlarmTypeCode", item.AlarmTypeCode);
                Dcommand.Parameters.AddWithValue("GuCode", item.GuCode);
                Dcommand.Parameters.AddWithValue("EmailAddress", item.uEmailAdrs);
                Dcommand.Parameters.AddWithValue("EmailPass", item.uEmailPass);
                Dcommand.ExecuteNonQuery();
            }
            DestinationAccountsConnection.Close();
        }

        public static void UpdateAccCodeByParent(AccountCodeView item, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName);
            command.CommandText = "UPDATE [tblCoding] SET " +
                                                        "AccCode = @NewpCode + SUBSTRING(AccCode, LEN(@NewpCode) + 1, LEN(AccCode) - LEN(@NewpCode))" +
                                                        " WHERE GParentID = @GParentID";

            command.Parameters.AddWithValue("@NewpCode", item.AccCode);
            command.Parameters.AddWithValue("@GParentID", item.GAccID);
            command.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
        }

        /// <summary>
        /// Upserts child-user rights keyed by the pair ParentGuCode and GuCode. A missing pair is
        /// inserted, and an existing pair has CanView, CanEdit and CanDelete overwritten with the
        /// item's values.
        /// </summary>
        public static void InsertToOtherDB_TUA_ChildUser(List<TUA_ChildUserModel> LstChildUser, string DestinationSqlConnectionString)
        {
            string query = "IF NOT EXISTS (SELECT TOP 1 * FROM TUA_ChildUser WHERE ParentGuCode = @ParentGuCode AND GuCode = @GuCode)\r\n" +
                "                INSERT INTO TUA_ChildUser (ParentGuCode, GuCode, CanView, CanEdit, CanDelete) VALUES (@ParentGuCode, @GuCode, @CanView, @CanEdit, @CanDelete)\r\n" +
                "                ELSE UPDATE TUA_ChildUser SET CanView = @CanView, CanEdit = @CanEdit, CanDelete = @CanDelete WHERE ParentGuCode = @ParentGuCode AND GuCode = @GuCode";

            SqlConnection DestinationAccountsConnection = new SqlConnection(DestinationSqlConnectionString);
            SqlCommand Dcommand = DestinationAccountsConnection.CreateCommand();
            Dcommand.CommandText = query;

            DestinationAccountsConnection.Open();
            foreach (TUA_ChildUserModel item in LstChildUser)
            {
                Dcommand.Parameters.Clear();
                Dcommand.Parameters.AddWithValue("ParentGuCode", item.ParentGuCode);
                Dcommand.Parameters.AddWithValue("GuCode", item.GuCode);
                Dcommand.Parameters.AddWithValue("CanView", item.CanView);
                Dcommand.Parameters.AddWithValue("CanEdit", item.CanEdit);
                Dcommand.Parameters.AddWithValue("CanDelete", item.CanDelete);

                Dcommand.ExecuteNonQuery();
            }
            DestinationAccountsConnection.Close();
        }

        /// <summary>
        /// Collects account ids from SaleElement rows with IsVat = 1, plus the GVATAccID and
        /// GAvarezAccID columns of tblGlobalValue for the given year. UNION ALL keeps duplicates,
        /// and an id that is NULL yields an item whose GAccID stays at its default.
        /// </summary>
        public static List<AccountCodeModel> SelectAllEVATCode(int accYear ,SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = @"Select GAccID, GSubDetailID4 From SaleElement Where IsVat = 1 
                                UNION All 
                              Select GVATAccID as GAccID, GVATSubDetailID4 as GSubDetailID4 From tblGlobalValue Where AccYear = @AccYear
                               Union All
                              Select GAvarezAccID as GAccID, GAvarezSubDetailID4 as GSubDetailID4 From tblGlobalValue Where AccYear = @AccYear ";

            command.Parameters.AddWithValue("AccYear", accYear);
            IDataReader iDataReader = command.ExecuteReader();
            List<AccountCodeModel> items = new List<AccountCodeModel>();
            while (iDataReader.Read())
            {
                AccountCodeModel Item = new AccountCodeModel();
                if (iDataReader["GAccID"] != DBNull.Value) Item.GAccID = new Guid(iDataReader["GAccID"].ToString());
                items.Add(Item);
            }
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            return items;

        }

        /// <summary>
        /// Tells whether any account other than GAccID already uses AccCode. Leaving out the
        /// account's own id lets an update keep its unchanged code. An id that matches no row
        /// checks the code against every account, and ExecuteScalar returns null when nothing
        /// matches, giving false.
        /// </summary>
        public static bool IsDuplicate(string AccCode, Guid GAccID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName);
            command.CommandText = "SELECT TOP 1 1 FROM tblCoding WHERE GAccID <> @GAccID AND AccCode = @AccCode";

            command.Parameters.AddWithValue("@GAccID", GAccID);
            command.Parameters.AddWithValue("@AccCode", AccCode);

            object result = command.ExecuteScalar();
            bool retu = false;
            if (result != null && result.ToString() == "1")
                retu = true;

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            return retu;
        }

        /// <summary>
        /// Copies TempKind, CredKind, Status and TaraznameId from an account to its children and
        /// grandchildren. The WHERE clause takes rows whose parent is the account, or whose parent
        /// is one of those children; deeper descendants are not reached by this statement.
        /// </summary>
        public static void UpdateAllChild(AccountCodeView item, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName);
            command.CommandText = "UPDATE [tblCoding] SET [TempKind] = @TempKind, [CredKind] = @CredKind, [Status] = @Status, TaraznameId = @TaraznameId\r\n" +
"WHERE [GParentID] = @GAccID OR \r\n" +
"	[GParentID] IN (SELECT GAccID FROM tblCoding WHERE [GParentID] = @GAccID)";

            command.Parameters.AddWithValue("@GAccID", item.GAccID);
            command.Parameters.AddWithValue("@TempKind", item.TempKind);
            command.Parameters.AddWithValue("@CredKind", item.CredKind);
            command.Parameters.AddWithValue("@TaraznameId", item.TaraznameId);
            command.Parameters.AddWithValue("@Status", item.Status);
            command.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
        }

        /// <summary>
        /// Selects the same accounts as SelectAllByGroupTypeCode, but takes an int code, applies no
        /// ORDER BY, and returns the list typed as AccountCodeModel.
        /// </summary>
        public static List<AccountCodeModel> SelectByGroupTypeCode(int GroupTypeCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = @"Select Distinct dbo.tblCoding.* 
                                    FROM   dbo.tblDetailGroup INNER JOIN 
                                            dbo.Coding2DetailGroup ON dbo.tblDetailGroup.GDetailID = dbo.Coding2DetailGroup.GDetailID 
                                    INNER JOIN dbo.tblCoding ON dbo.Coding2DetailGroup.GAccID = dbo.tblCoding.GAccID
                                        Where tblDetailGroup.GroupTypeCode = @GroupTypeCode";

            command.Parameters.AddWithValue("@GroupTypeCode", GroupTypeCode);

            IDataReader iDataReader = command.ExecuteReader();
            List<AccountCodeModel> lst = new List<AccountCodeModel>();
            while (iDataReader.Read())
                lst.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            return lst;
        }

        /// <summary>
        /// Inserts or updates each account by GAccID, reusing one command, and marks every row
        /// written with IsOffline. The update branch sets every column the insert sets except
        /// GAccID and GCompanyID, so an existing account keeps its company. DeleteNotOffline
        /// removes only rows whose IsOffline is 0, so rows written here survive it.
        /// </summary>
        public static void InsertUpdate(List<AccountCodeView> LstAccountCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName);
            command.CommandText = "IF NOT EXISTS (SELECT TOP 1 1 FROM [tblCoding] WHERE [GAccID] = @GAccID)\r\n" +
                "BEGIN\r\n" +
                "	INSERT INTO [tblCoding] (AccCode, AccName, Credit, TempKind, CredKind, AccKind, Status, GAccID, GCompanyID, GParentID, AccLevel, TaraznameId, UseBabat, UseMaliat, IsOffline)\r\n" +
                "	VALUES (@AccCode, @AccName, @Credit, @TempKind, @CredKind, @AccKind, @Status, @GAccID, @GCompanyID, @GParentID, @AccLevel, @TaraznameId, @UseBabat, @UseMaliat, @IsOffline)\r\n" +
                "END\r\n" +
                "ELSE\r\n" +
                "BEGIN\r\n" +
                "	UPDATE [tblCoding] SET \r\n" +
                "		[AccCode] = @AccCode, [AccName] = @AccName, [Credit] = @Credit, [TempKind] = @TempKind, [CredKind] = @CredKind, [AccKind] = @AccKind, [GParentID] = @GParentID, \r\n" +
                "		[AccLevel] = @AccLevel, [Status] = @Status, [TaraznameId] = @TaraznameId, [UseBabat] = @UseBabat, [UseMaliat] = @UseMaliat, [IsOffline] = @IsOffline\r\n" +
                "	WHERE [GAccID] = @GAccID\r\n" +
                "END";

            foreach (var item in LstAccountCode)
            {
                command.Parameters.Clear();
                command.Parameters.AddWithValue("@GAccID", item.GAccID);
                command.Parameters.AddWithValue("@AccCode", item.AccCode);
                command.Parameters.AddWithValue("@AccName", item.AccName);
                if (item.Credit != null) command.Parameters.AddWithValue("@Credit", item.Credit); else command.Parameters.AddWithValue("@Credit", 0);
                command.Parameters.AddWithValue("@TempKind", item.TempKind);
                command.Parameters.AddWithValue("@CredKind", item.CredKind);
                command.Parameters.AddWithValue("@AccKind", item.AccKind);
                command.Parameters.AddWithValue("@TaraznameId", item.TaraznameId);
                if (item.GParentID != new Guid()) command.Parameters.AddWithValue("@GParentID", item.GParentID); else command.Parameters.AddWithValue("@GParentID", DBNull.Value);
                command.Parameters.AddWithValue("@AccLevel", item.AccLevel);
                command.Parameters.AddWithValue("@Status", item.Status);
                command.Parameters.AddWithValue("@UseBabat", item.UseBabat);
                command.Parameters.AddWithValue("@UseMaliat", item.UseMaliat);
                command.Parameters.AddWithValue("@GCompanyID", item.GCompanyID);
                // IsOffline is always sent as true, whatever the item holds.
                command.Parameters.AddWithValue("@IsOffline", true);
                command.ExecuteNonQuery();
            }
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
        }

        /// <summary>
        /// Deletes every account whose IsOffline is 0, together with its Coding2DetailGroup links,
        /// removing the links first so none refers to a deleted account. A NULL IsOffline does not
        /// equal 0, so such rows stay. Unlike Delete, this leaves Coding2CurrencyType rows in
        /// place.
        /// </summary>
        public static void DeleteNotOffline(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName);
            command.CommandText = "DELETE FROM Coding2DetailGroup WHERE GAccID IN (SELECT GAccID FROM [tblCoding] WHERE [IsOffline] = 0)\r\n" +
                "DELETE FROM [tblCoding] WHERE [IsOffline] = 0";
            command.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
        }

        /// <summary>
        /// Returns one page of at most 100 accounts changed since LastGetDate, numbered in AccCode
        /// order. An account counts as changed when its GAccID appears as GOperId in SyncLastUpdate
        /// with LastUpdatedDate on or after that date. The i parameter selects which block of 100
        /// to return.
        /// </summary>
        public static List<AccountCodeView> SelectAll(int i, string LastGetDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText = @"SELECT * FROM (
	SELECT ROW_NUMBER() OVER (ORDER BY AccCode) AS RowNumer, *
	FROM (	SELECT tblCoding.*
			FROM   tblCoding 
			WHERE tblCoding.GAccID IN (SELECT GOperId FROM SyncLastUpdate WHERE LastUpdatedDate >= @LastUpdatedDate)) AS Coding) AS KKala
WHERE RowNumer BETWEEN @FromCode AND @ToCode";
            // Page i covers row numbers i*100+1 through (i+1)*100: i = 0 gives rows 1 to 100, and
            // i = 2 gives rows 201 to 300.
            command.Parameters.AddWithValue("@FromCode", (i * 100 + 1));
            command.Parameters.AddWithValue("@ToCode", (i + 1) * 100);
            // LastGetDate is sent as a string, so the server converts it for the comparison with
            // LastUpdatedDate, and the text must be in a date format the server accepts.
            command.Parameters.AddWithValue("@LastUpdatedDate", LastGetDate);

            IDataReader iDataReader = command.ExecuteReader();
            List<AccountCodeView> lst = new List<AccountCodeView>();
            while (iDataReader.Read())
                lst.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            return lst;
        }
    }
}
