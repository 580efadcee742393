/*
 * Data access for tblSanadrad lines. Each line holds Debit and Credit for an account (GAccID)
 * under a parent document (GSanadID), with up to three sub-detail levels. The class also covers
 * reports, consistency checks, bulk re-coding and a small TickStatus table. Every method is static
 * and takes an optional connection, transaction and database name:
 * DpaConnectionManager.ConfigureCommand builds the command, the SQL runs, and CloseConnection
 * receives the command's connection with the same transaction. Rows are mapped through
 * ConvertDataRowToObject, through ConvertDataRowToObjectNew for aggregate profit rows, or inline.
 * Several queries send Guid.Empty as DBNull to mean no value or no filter.
 */
#pragma warning restore 1591

namespace CaldaNia
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Text.RegularExpressions;
    using DPA.CommonLibrary;
    using JalnovoAccModel;
    using System.Globalization;

    /// <summary>
    /// A class which represents the tblSanadrad table.
    /// </summary>
    public class SanadradData
    {
        /// <summary>
        /// Maps the reader's current row to a SanadradModel by column name. Every column named here
        /// must be in the result set, or the indexer throws IndexOutOfRangeException; this is why
        /// queries on View_Sanadrad_Deleted select ArticleTypeCode and ArticleTypeName themselves.
        /// GUID, numeric and date columns are set only when not DBNull, otherwise the model default
        /// stays. Plain text columns are assigned unconditionally, and DBNull.ToString() yields an
        /// empty string, so a NULL AccName becomes "" rather than null.
        /// </summary>
        private static SanadradModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            SanadradModel sanadrad = new SanadradModel();

            if (iDataReader["GSanadID"] != DBNull.Value) sanadrad.GSanadID = new Guid(iDataReader["GSanadID"].ToString());
            if (iDataReader["SanadradID"] != DBNull.Value) sanadrad.SanadradID = int.Parse(iDataReader["SanadradID"].ToString());
            if (iDataReader["GSanadradID"] != DBNull.Value) sanadrad.GSanadradID = new Guid(iDataReader["GSanadradID"].ToString());
            if (iDataReader["GAccID"] != DBNull.Value) sanadrad.GAccID = new Guid(iDataReader["GAccID"].ToString());
            sanadrad.AccCode = iDataReader["AccCode"].ToString();
            sanadrad.AccName = iDataReader["AccName"].ToString();
            if (iDataReader["Debit"] != DBNull.Value) sanadrad.Debit = decimal.Parse(iDataReader["Debit"].ToString());
            if (iDataReader["Credit"] != DBNull.Value) sanadrad.Credit = decimal.Parse(iDataReader["Credit"].ToString());
            if (iDataReader["AccKind"] != DBNull.Value) sanadrad.AccKind = byte.Parse(iDataReader["AccKind"].ToString());
            if (iDataReader["SerialId"] != DBNull.Value) sanadrad.SerialId = int.Parse(iDataReader["SerialId"].ToString());
            // Description is guarded, unlike the other text columns, so a NULL description stays
            // null here. Insert, Update and InsertToOtherDB turn a null Description back into an
            // empty string when writing.
            if (iDataReader["Description"] != DBNull.Value) sanadrad.Description = iDataReader["Description"].ToString();
            if (iDataReader["GSubDetailID"] != DBNull.Value) sanadrad.GSubDetailID = new Guid(iDataReader["GSubDetailID"].ToString());
            sanadrad.SubDetailCode = iDataReader["SubDetailCode"].ToString();
            sanadrad.SubDetailName = iDataReader["SubDetailName"].ToString();
            if (iDataReader["GSubDetailID5"] != DBNull.Value) sanadrad.GSubDetailID5 = new Guid(iDataReader["GSubDetailID5"].ToString());
            sanadrad.SubDetailCode5 = iDataReader["SubDetailCode5"].ToString();
            sanadrad.SubDetailName5 = iDataReader["SubDetailName5"].ToString();
            if (iDataReader["GSubDetailID6"] != DBNull.Value) sanadrad.GSubDetailID6 = new Guid(iDataReader["GSubDetailID6"].ToString());
            sanadrad.SubDetailCode6 = iDataReader["SubDetailCode6"].ToString();
            sanadrad.SubDetailName6 = iDataReader["SubDetailName6"].ToString();
            if (iDataReader["GCurrencyTypeID"] != DBNull.Value) sanadrad.GCurrencyTypeID = new Guid(iDataReader["GCurrencyTypeID"].ToString());
            sanadrad.CurrencyTypeName = iDataReader["CurrencyTypeName"].ToString();
            if (iDataReader["CurrencyPrice"] != DBNull.Value) sanadrad.CurrencyPrice = decimal.Parse(iDataReader["CurrencyPrice"].ToString());
            if (iDataReader["CurrencyRate"] != DBNull.Value) sanadrad.CurrencyRate = decimal.Parse(iDataReader["CurrencyRate"].ToString());
            if (iDataReader["GCompanyID"] != DBNull.Value) sanadrad.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            if (iDataReader["GKolAccID"] != DBNull.Value) sanadrad.GKolAccID = new Guid(iDataReader["GKolAccID"].ToString());
            sanadrad.KolCode = iDataReader["KolCode"].ToString();
            sanadrad.KolName = iDataReader["KolName"].ToString();
            if (iDataReader["VatKind"] != DBNull.Value) sanadrad.VatKind = int.Parse(iDataReader["VatKind"].ToString());
            if (iDataReader["MashmolKind"] != DBNull.Value) sanadrad.MashmolKind = int.Parse(iDataReader["MashmolKind"].ToString());
            if (iDataReader["GSubDetailIDVAT"] != DBNull.Value) sanadrad.GSubDetailIDVAT = new Guid(iDataReader["GSubDetailIDVAT"].ToString());
            if (iDataReader["CreatedBy"] != DBNull.Value) sanadrad.CreatedBy = new Guid(iDataReader["CreatedBy"].ToString());
            // The date columns are parsed from their string form. A NULL TaxIdDateTime leaves
            // DateTime.MinValue, which Insert writes back as DBNull, so a NULL timestamp survives
            // a read-then-insert round trip.
            if (iDataReader["CreatedDate"] != DBNull.Value) sanadrad.CreatedDate = DateTime.Parse(iDataReader["CreatedDate"].ToString());
            if (iDataReader["ArticleTypeCode"] != DBNull.Value) sanadrad.ArticleTypeCode = int.Parse(iDataReader["ArticleTypeCode"].ToString());
            sanadrad.ArticleTypeName = iDataReader["ArticleTypeName"].ToString();
            sanadrad.TaxId = iDataReader["TaxId"].ToString();
            if (iDataReader["TaxIdUserId"] != DBNull.Value) sanadrad.TaxIdUserId = new Guid(iDataReader["TaxIdUserId"].ToString());
            if (iDataReader["TaxIdDateTime"] != DBNull.Value) sanadrad.TaxIdDateTime = DateTime.Parse(iDataReader["TaxIdDateTime"].ToString());

            return sanadrad;
        }

        /// <summary>
        /// Adds one line through the stp_tblSanadrad stored procedure. GSanadradID is not sent, so
        /// the key is left to the procedure; InsertToOtherDB is the method that writes an explicit
        /// GSanadradID. Null strings are turned into "" and unset sentinel values (Guid.Empty
        /// currency, DateTime.MinValue tax time) into DBNull before sending.
        /// </summary>
        public static void Insert(SanadradModel sanadrad, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "stp_tblSanadrad";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GSanadID", sanadrad.GSanadID);
            cmd.Parameters.AddWithValue("@GAccID", sanadrad.GAccID);
            cmd.Parameters.AddWithValue("@Debit", sanadrad.Debit);
            cmd.Parameters.AddWithValue("@Credit", sanadrad.Credit);
            cmd.Parameters.AddWithValue("@AccKind", sanadrad.AccKind);
            cmd.Parameters.AddWithValue("@SerialId", sanadrad.SerialId);
            // A null Description is sent as an empty string. AddWithValue with a null value would
            // leave the parameter without a value, and SqlClient then treats it as not supplied.
            if (sanadrad.Description == null) cmd.Parameters.AddWithValue("@Description", ""); else cmd.Parameters.AddWithValue("@Description", sanadrad.Description);
            cmd.Parameters.AddWithValue("@GSubDetailID", sanadrad.GSubDetailID);
            cmd.Parameters.AddWithValue("@GSubDetailID5", sanadrad.GSubDetailID5);
            cmd.Parameters.AddWithValue("@GSubDetailID6", sanadrad.GSubDetailID6);
            // Guid.Empty means no currency type and is stored as NULL. A model whose
            // GCurrencyTypeID was never set is written with NULL there, while CurrencyPrice and
            // CurrencyRate are still sent as they are.
            if (sanadrad.GCurrencyTypeID != Guid.Empty) cmd.Parameters.AddWithValue("@GCurrencyTypeID", sanadrad.GCurrencyTypeID); else cmd.Parameters.AddWithValue("@GCurrencyTypeID", DBNull.Value);
            cmd.Parameters.AddWithValue("@CurrencyPrice", sanadrad.CurrencyPrice);
            cmd.Parameters.AddWithValue("@CurrencyRate", sanadrad.CurrencyRate);
            cmd.Parameters.AddWithValue("@GCompanyID", sanadrad.GCompanyID);
            cmd.Parameters.AddWithValue("@VatKind", sanadrad.VatKind);
            cmd.Parameters.AddWithValue("@MashmolKind", sanadrad.MashmolKind);
            cmd.Parameters.AddWithValue("@GSubDetailIDVAT", sanadrad.GSubDetailIDVAT);
            cmd.Parameters.AddWithValue("@CreatedBy", sanadrad.CreatedBy);
            cmd.Parameters.AddWithValue("@CreatedDate", sanadrad.CreatedDate);
            cmd.Parameters.AddWithValue("@ArticleTypeCode", sanadrad.ArticleTypeCode);
            // A null TaxId is written as "", and a TaxIdDateTime still at DateTime.MinValue is
            // written as NULL, matching how ConvertDataRowToObject reads these back.
            if (sanadrad.TaxId != null) cmd.Parameters.AddWithValue("@TaxId", sanadrad.TaxId); else cmd.Parameters.AddWithValue("@TaxId", "");
            cmd.Parameters.AddWithValue("@TaxIdUserId", sanadrad.TaxIdUserId);
            if (sanadrad.TaxIdDateTime != DateTime.MinValue) cmd.Parameters.AddWithValue("@TaxIdDateTime", sanadrad.TaxIdDateTime); else cmd.Parameters.AddWithValue("@TaxIdDateTime", DBNull.Value);

            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Rewrites 17 columns of the line whose GSanadradID matches, using the model's values.
        /// CreatedBy, CreatedDate, ArticleTypeCode and the three TaxId columns are not in the SET
        /// list, so they keep their stored values; UpdateArticleType changes the article type. If
        /// no line has that GSanadradID, nothing changes and no error is raised.
        /// </summary>
        public static void Update(SanadradModel sanadrad, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"Update tblSanadrad SET GSanadID         = @GSanadID,
                                                       GAccID           = @GAccID,
                                                       Debit            = @Debit,
                                                       Credit           = @Credit,
                                                       AccKind          = @AccKind,
                                                       SerialId         = @SerialId,
                                                       Description      = @Description,
                                                       GSubDetailID     = @GSubDetailID,
                                                       GSubDetailID5    = @GSubDetailID5,
                                                       GSubDetailID6    = @GSubDetailID6,
                                                       GCurrencyTypeID  = @GCurrencyTypeID,
                                                       CurrencyPrice    = @CurrencyPrice,
                                                       CurrencyRate     = @CurrencyRate,
                                                       GCompanyID       = @GCompanyID,
                                                       VatKind          = @VatKind,
                                                       MashmolKind      = @MashmolKind,
                                                       GSubDetailIDVAT  = @GSubDetailIDVAT 
                                WHERE GSanadradID = @GSanadradID";
            cmd.Parameters.AddWithValue("@GSanadradID", sanadrad.GSanadradID);
            cmd.Parameters.AddWithValue("@GSanadID", sanadrad.GSanadID);
            cmd.Parameters.AddWithValue("@GAccID", sanadrad.GAccID);
            cmd.Parameters.AddWithValue("@Debit", sanadrad.Debit);
            cmd.Parameters.AddWithValue("@Credit", sanadrad.Credit);
            cmd.Parameters.AddWithValue("@AccKind", sanadrad.AccKind);
            cmd.Parameters.AddWithValue("@SerialId", sanadrad.SerialId);
            // Description and GCurrencyTypeID get the same null and Guid.Empty handling as in
            // Insert, so a line stores them the same way whether it was inserted or updated.
            if (sanadrad.Description == null) cmd.Parameters.AddWithValue("@Description", ""); else cmd.Parameters.AddWithValue("@Description", sanadrad.Description);
            cmd.Parameters.AddWithValue("@GSubDetailID", sanadrad.GSubDetailID);
            cmd.Parameters.AddWithValue("@GSubDetailID5", sanadrad.GSubDetailID5);
            cmd.Parameters.AddWithValue("@GSubDetailID6", sanadrad.GSubDetailID6);
            if (sanadrad.GCurrencyTypeID != Guid.Empty) cmd.Parameters.AddWithValue("@GCurrencyTypeID", sanadrad.GCurrencyTypeID); else cmd.Parameters.AddWithValue("@GCurrencyTypeID", DBNull.Value);
            cmd.Parameters.AddWithValue("@CurrencyPrice", sanadrad.CurrencyPrice);
            cmd.Parameters.AddWithValue("@CurrencyRate", sanadrad.CurrencyRate);
            cmd.Parameters.AddWithValue("@GCompanyID", sanadrad.GCompanyID);
            cmd.Parameters.AddWithValue("@VatKind", sanadrad.VatKind);
            cmd.Parameters.AddWithValue("@MashmolKind", sanadrad.MashmolKind);
            cmd.Parameters.AddWithValue("@GSubDetailIDVAT", sanadrad.GSubDetailIDVAT);

            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Returns every View_Sanadrad line of one GSanadID, with no Status filter, sorted by a
        /// caller-chosen ORDER BY list. Column names cannot be passed as SQL parameters, so OrderBy
        /// is concatenated into the text. It is therefore checked against a character whitelist
        /// first.
        /// </summary>
        public static List<SanadradModel> SelectAll(Guid GsanadID, string OrderBy = "PriceKind, SanadradId", SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The whitelist allows letters, digits, underscore, whitespace, commas, dots and
            // square brackets. "AccCode DESC, SanadradId" and "[AccCode]" pass unchanged.
            // "AccCode;" or "AccCode-1" contain a character outside the set and are replaced by
            // the default "PriceKind, SanadradId".
            if (OrderBy != null && !Regex.IsMatch(OrderBy, @"^[\w\s,\.\[\]]*$")) OrderBy = "PriceKind, SanadradId";
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM View_Sanadrad WHERE (GSanadID = @GSanadID) ORDER BY " + OrderBy;
            cmd.Parameters.AddWithValue("@GSanadID", GsanadID);

            IDataReader iDataReader = cmd.ExecuteReader();

            List<SanadradModel> items = new List<SanadradModel>();
            while (iDataReader.Read())
                items.Add(ConvertDataRowToObject(iDataReader));

            // The reader is closed before the connection is handed back. Without MARS, a caller
            // that passed its own connection could not run another command on it while a reader is
            // still open.
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return items;
        }

        /// <summary>
        /// Reads the lines of one GSanadID from View_Sanadrad_Deleted, ordered by PriceKind then
        /// SanadradId. ConvertDataRowToObject reads ArticleTypeCode and ArticleTypeName by name, so
        /// the query adds them as constants: 0 and a fixed text literal. Every deleted line
        /// therefore comes back with ArticleTypeCode 0.
        /// </summary>
        public static List<SanadradModel> SelectAllDeleted(Guid GsanadID, string constr = "", SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT *, 0 AS ArticleTypeCode, N'سایر' AS ArticleTypeName FROM View_Sanadrad_Deleted WHERE (GSanadID = @GSanadID) ORDER BY PriceKind, SanadradId";
            cmd.Parameters.AddWithValue("@GSanadID", GsanadID);

            IDataReader iDataReader = cmd.ExecuteReader();

            List<SanadradModel> items = new List<SanadradModel>();
            while (iDataReader.Read())
                items.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return items;
        }

        /// <summary>
        /// Returns the lines of one GSanadID in plain SanadradId order, without PriceKind first,
        /// and with no Status filter. The query text is the same as in SelectBySanadID.
        /// </summary>
        public static List<SanadradModel> SelectAllOriginal(Guid GsanadID, string constr = "", SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM View_Sanadrad WHERE (GSanadID = @GSanadID) ORDER BY SanadradId";
            cmd.Parameters.AddWithValue("@GSanadID", GsanadID);

            IDataReader iDataReader = cmd.ExecuteReader();

            List<SanadradModel> items = new List<SanadradModel>();
            while (iDataReader.Read())
                items.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return items;
        }

        /// <summary>
        /// Loads every View_Sanadrad line whose Status is not 9, across all documents and years.
        /// There is no ORDER BY, so row order is whatever SQL Server produces, and the list grows
        /// with the whole table.
        /// </summary>
        public static List<SanadradModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM View_Sanadrad WHERE View_Sanadrad.Status <> 9";

            IDataReader iDataReader = cmd.ExecuteReader();

            List<SanadradModel> items = new List<SanadradModel>();
            while (iDataReader.Read())
                items.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return items;
        }

        /// <summary>
        /// Removes a single line by its GSanadradID. SqlClient accepts the parameter name without
        /// the leading '@'. An unknown id deletes zero rows and raises no error.
        /// </summary>
        public static void DeleteByGSanadradID(Guid GSanadradID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "DELETE FROM tblSanadrad WHERE GSanadradID = @GSanadradID";
            cmd.CommandType = CommandType.Text;
            cmd.Parameters.AddWithValue("GSanadradID", GSanadradID);

            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Removes every line of one GSanadID in one statement; DeleteByGSanadID runs the identical
        /// DELETE. Links in TblSanadrad2 are not touched here; DeleteSanadrad2 removes those.
        /// </summary>
        public static void DeleteBySanadID(Guid GSanadID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "DELETE FROM tblSanadrad WHERE GSanadID = @GSanadID";
            cmd.Parameters.AddWithValue("@GSanadID", GSanadID);

            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Same source and constant ArticleTypeCode and ArticleTypeName columns as
        /// SelectAllDeleted, but ordered only by SanadradId, without PriceKind first.
        /// </summary>
        public static List<SanadradModel> SelectDeletedBySanadID(Guid GsanadID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT *, 0 AS ArticleTypeCode, N'سایر' AS ArticleTypeName FROM View_Sanadrad_Deleted WHERE (GSanadID = @GSanadID) ORDER BY SanadradId";
            cmd.Parameters.AddWithValue("@GsanadID", GsanadID);

            IDataReader iDataReader = cmd.ExecuteReader();

            List<SanadradModel> items = new List<SanadradModel>();
            while (iDataReader.Read())
                items.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return items;
        }

        /// <summary>
        /// Returns the lines of one GSanadID from View_Sanadrad in SanadradId order, without
        /// filtering on Status, mapped through ConvertDataRowToObject.
        /// </summary>
        public static List<SanadradModel> SelectBySanadID(Guid GsanadID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM View_Sanadrad WHERE (GSanadID = @GSanadID) ORDER BY SanadradId";
            cmd.Parameters.AddWithValue("@GsanadID", GsanadID);

            IDataReader iDataReader = cmd.ExecuteReader();

            List<SanadradModel> items = new List<SanadradModel>();
            while (iDataReader.Read())
                items.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return items;
        }


        #region
        /// <summary>
        /// Loads the lines of every document dated exactly SanadDate whose Status is not 9,
        /// optionally limited to one OperKind, ordered by PriceKind then AccCode. Rows are mapped
        /// inline rather than through ConvertDataRowToObject. SerialId, GCompanyID and the
        /// creation, article-type and tax columns are not read, so those properties keep their
        /// defaults.
        /// </summary>
        public static List<SanadradModel> SelectByDate_OperKind(int OperKind, string SanadDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // OperKind 0 makes "@OperKind = 0" true for every row, so all kinds are returned; any
            // other value, e.g. 5, keeps only lines whose document has OperKind 5.
            string sqlText = @"SELECT * FROM View_Sanadrad WHERE (SanadDate = @SanadDate) AND (OperKind = @OperKind OR @OperKind = 0) AND View_Sanadrad.Status <> 9
                                ORDER BY PriceKind, AccCode";
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = sqlText;
            cmd.Parameters.AddWithValue("@OperKind", OperKind);
            cmd.Parameters.AddWithValue("@SanadDate", SanadDate);
            List<SanadradModel> lst = new List<SanadradModel>();
            IDataReader iDataReader = cmd.ExecuteReader();
            while (iDataReader.Read())
            {
                SanadradModel sanadradmodel = new SanadradModel();
                if (iDataReader["GSanadID"] != DBNull.Value) sanadradmodel.GSanadID = new Guid(iDataReader["GSanadID"].ToString());
                if (iDataReader["SanadradID"] != DBNull.Value) sanadradmodel.SanadradID = int.Parse(iDataReader["SanadradID"].ToString());
                if (iDataReader["GSanadradID"] != DBNull.Value) sanadradmodel.GSanadradID = new Guid(iDataReader["GSanadradID"].ToString());
                if (iDataReader["GAccID"] != DBNull.Value) sanadradmodel.GAccID = new Guid(iDataReader["GAccID"].ToString());
                sanadradmodel.AccCode = iDataReader["AccCode"].ToString();
                sanadradmodel.AccName = iDataReader["AccName"].ToString();
                if (iDataReader["Debit"] != DBNull.Value) sanadradmodel.Debit = decimal.Parse(iDataReader["Debit"].ToString());
                if (iDataReader["Credit"] != DBNull.Value) sanadradmodel.Credit = decimal.Parse(iDataReader["Credit"].ToString());
                if (iDataReader["AccKind"] != DBNull.Value) sanadradmodel.AccKind = byte.Parse(iDataReader["AccKind"].ToString());
                // Description is read without a DBNull check here, so a NULL becomes "", whereas
                // ConvertDataRowToObject leaves it null.
                sanadradmodel.Description = iDataReader["Description"].ToString();
                if (iDataReader["GSubDetailID"] != DBNull.Value) sanadradmodel.GSubDetailID = new Guid(iDataReader["GSubDetailID"].ToString());
                sanadradmodel.SubDetailCode = iDataReader["SubDetailCode"].ToString();
                sanadradmodel.SubDetailName = iDataReader["SubDetailName"].ToString();
                if (iDataReader["GSubDetailID5"] != DBNull.Value) sanadradmodel.GSubDetailID5 = new Guid(iDataReader["GSubDetailID5"].ToString());
                sanadradmodel.SubDetailCode5 = iDataReader["SubDetailCode5"].ToString();
                sanadradmodel.SubDetailName5 = iDataReader["SubDetailName5"].ToString();
                if (iDataReader["GSubDetailID6"] != DBNull.Value) sanadradmodel.GSubDetailID6 = new Guid(iDataReader["GSubDetailID6"].ToString());
                sanadradmodel.SubDetailCode6 = iDataReader["SubDetailCode6"].ToString();
                sanadradmodel.SubDetailName6 = iDataReader["SubDetailName6"].ToString();
                if (iDataReader["GCurrencyTypeID"] != DBNull.Value) sanadradmodel.GCurrencyTypeID = new Guid(iDataReader["GCurrencyTypeID"].ToString());
                if (iDataReader["CurrencyTypeName"] != DBNull.Value) sanadradmodel.CurrencyTypeName = iDataReader["CurrencyTypeName"].ToString();
                if (iDataReader["CurrencyPrice"] != DBNull.Value) sanadradmodel.CurrencyPrice = decimal.Parse(iDataReader["CurrencyPrice"].ToString());
                if (iDataReader["CurrencyRate"] != DBNull.Value) sanadradmodel.CurrencyRate = decimal.Parse(iDataReader["CurrencyRate"].ToString());
                if (iDataReader["GKolAccID"] != DBNull.Value) sanadradmodel.GKolAccID = new Guid(iDataReader["GKolAccID"].ToString());
                sanadradmodel.KolCode = iDataReader["KolCode"].ToString();
                sanadradmodel.KolName = iDataReader["KolName"].ToString();
                // VatKind, MashmolKind and GSubDetailIDVAT are parsed inside empty catch blocks. A
                // NULL column becomes "" via ToString(), int.Parse or new Guid throws
                // FormatException, and the property quietly keeps its default (0 or Guid.Empty).
                // Any other parse failure is swallowed the same way.
                try { sanadradmodel.VatKind = int.Parse(iDataReader["VatKind"].ToString()); }
                catch { }
                try { sanadradmodel.MashmolKind = int.Parse(iDataReader["MashmolKind"].ToString()); }
                catch { }
                try { sanadradmodel.GSubDetailIDVAT = new Guid(iDataReader["GSubDetailIDVAT"].ToString()); }
                catch { }
                lst.Add(sanadradmodel);
            }
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lst;
        }
        /// <summary>
        /// Counts, per FinancialYear, the View_Sanadrad lines of account GAccId whose sub-detail at
        /// the chosen level belongs to detail group GDetailID in tblSubDetailGroup. The list starts
        /// with a header entry and then has one entry per year found. An account with no such lines
        /// returns a list of length one.
        /// </summary>
        public static List<ErrorEntity> BadArticleOccur(Guid GAccId, Guid GDetailID, int Kind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Kind picks the column. Kind 4 keeps the suffix empty, giving GSubDetailID; any other
            // value is appended, so Kind 5 gives GSubDetailID5 and Kind 6 gives GSubDetailID6.
            // Only the digits of an int reach the SQL text.
            string subDetail = "";
            if (Kind != 4) subDetail = Kind.ToString();
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT COUNT(*) AS BadCount, FinancialYear
FROM View_Sanadrad
WHERE GAccID = @GAccId AND GSubDetailID" + subDetail + @" IN (SELECT GSubDetailID FROM tblSubDetailGroup WHERE GDetailID = @GDetailID)
GROUP BY FinancialYear
ORDER BY FinancialYear";
            cmd.Parameters.AddWithValue("@GAccId", GAccId);
            cmd.Parameters.AddWithValue("@GDetailID", GDetailID);
            IDataReader iDataReader = cmd.ExecuteReader();

            List<ErrorEntity> lst = new List<ErrorEntity>();
            // The first entry holds fixed column labels in ECode, EName and EDesc; data entries
            // follow from index 1.
            ErrorEntity errors = new ErrorEntity();
            errors.ECode = "سال مالی";
            errors.EName = "تعداد";
            errors.EDesc = "شرح";
            lst.Add(errors);

            while (iDataReader.Read())
            {
                errors = new ErrorEntity();
                // ECode receives the year and EName the count as text. A FinancialYear of 1401
                // with 7 matching lines gives ECode "1401" and EName "7". EDesc is the same fixed
                // label on every data entry.
                errors.ECode = iDataReader["FinancialYear"].ToString();
                errors.EName = iDataReader["BadCount"].ToString();
                errors.EDesc = "تعداد آرتیکل های مشکل دار";
                lst.Add(errors);
            }
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lst;
        }
        /// <summary>
        /// Returns true when at least one tblSanadrad line uses GSubdetailID at level 4, 5 or 6.
        /// "SELECT TOP 1 1" stops at the first match, and whether Read() finds a row is the whole
        /// answer, so no column is read.
        /// </summary>
        public static bool SelectBySubDetailIDs(Guid GSubdetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT TOP 1 1 FROM tblSanadrad WHERE GsubdetailID = @GSubdetailID OR GsubDetailID5 = @GSubdetailID OR GSubDetailID6 = @GSubdetailID";
            cmd.Parameters.AddWithValue("@GSubdetailID", GSubdetailID);
            IDataReader iDataReader = cmd.ExecuteReader();
            bool result = iDataReader.Read();
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }

        /// <summary>
        /// Returns every View_Sanadrad line of one FinancialYear, with no Status filter, ordered by
        /// PriceKind then AccCode. SanadNo is copied in after the common mapping because
        /// ConvertDataRowToObject does not read it; a NULL SanadNo becomes "".
        /// </summary>
        public static List<SanadradModel> AllSanadrad(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sqlText = @"SELECT * FROM View_Sanadrad WHERE (FinancialYear = @FinancialYear) ORDER BY PriceKind, AccCode";

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = sqlText;
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            IDataReader iDataReader = cmd.ExecuteReader();

            List<SanadradModel> items = new List<SanadradModel>();
            while (iDataReader.Read())
            {
                SanadradModel sanadradModel = ConvertDataRowToObject(iDataReader);
                sanadradModel.SanadNo = iDataReader["SanadNo"].ToString();
                items.Add(sanadradModel);
            }
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return items;
        }

        /// <summary>
        /// Lists the lines of one year whose detail groups disagree with the account's
        /// Coding2DetailGroup setup at level 4, 5 or 6. At each level a line is returned in two
        /// cases: the account has groups at that level but none equal to the line's group, or the
        /// line has a group there while the account defines none. ExistArtiklMoshkeldar runs the
        /// same WHERE text as a yes/no test, so both must be edited together for the flag and the
        /// list to agree.
        /// </summary>
        public static List<SanadradModel> AllSanadrad_MoshkelDar(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Worked case at level 5: account A defines groups G1 and G2. A line of A with
            // GDetailID5 = G3 satisfies the NOT EXISTS and the EXISTS, so it is listed. A line of
            // A with GDetailID5 NULL is listed too, because CDG.GDetailID = NULL is never true, so
            // the NOT EXISTS holds. If A had no level-5 groups, only lines with a non-NULL
            // GDetailID5 would be listed.
            cmd.CommandText = @"SELECT * 
FROM dbo.View_Sanadrad
WHERE FinancialYear = @FinancialYear AND
(
    (
	    NOT EXISTS (SELECT TOP 1 1 FROM Coding2DetailGroup AS CDG WHERE LevelCode = 4 AND CDG.GAccID = View_Sanadrad.GAccID AND CDG.GDetailID = View_Sanadrad.GDetailID)
	    AND EXISTS (SELECT TOP 1 1 FROM Coding2DetailGroup AS CDG WHERE LevelCode = 4 AND CDG.GAccID = View_Sanadrad.GAccID)
    )
    OR
    ( 
	    NOT EXISTS (SELECT TOP 1 1 FROM Coding2DetailGroup AS CDG WHERE LevelCode = 5 AND GAccID = View_Sanadrad.GAccID AND CDG.GDetailID = View_Sanadrad.GDetailID5)
	    AND EXISTS (SELECT TOP 1 1 FROM Coding2DetailGroup AS CDG WHERE LevelCode = 5 AND CDG.GAccID = View_Sanadrad.GAccID)
    )
    OR
    (
	    NOT EXISTS (SELECT TOP 1 1 FROM Coding2DetailGroup AS CDG WHERE LevelCode = 6 AND GAccID = View_Sanadrad.GAccID AND CDG.GDetailID = View_Sanadrad.GDetailID6)
	    AND EXISTS (SELECT TOP 1 1 FROM Coding2DetailGroup AS CDG WHERE LevelCode = 6 AND CDG.GAccID = View_Sanadrad.GAccID)
    )
    OR
    (
	    View_Sanadrad.GDetailID IS NOT NULL
	    AND NOT EXISTS (SELECT TOP 1 1 FROM Coding2DetailGroup AS CDG WHERE LevelCode = 4 AND CDG.GAccID = View_Sanadrad.GAccID)
    )
    OR
    ( 
	    View_Sanadrad.GDetailID5 IS NOT NULL
	    AND NOT EXISTS (SELECT TOP 1 1 FROM Coding2DetailGroup AS CDG WHERE LevelCode = 5 AND CDG.GAccID = View_Sanadrad.GAccID)
    )
    OR
    (
	    View_Sanadrad.GDetailID6 IS NOT NULL
	    AND NOT EXISTS (SELECT TOP 1 1 FROM Coding2DetailGroup AS CDG WHERE LevelCode = 6 AND CDG.GAccID = View_Sanadrad.GAccID)
    )
)";
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            IDataReader iDataReader = cmd.ExecuteReader();

            List<SanadradModel> items = new List<SanadradModel>();
            while (iDataReader.Read())
            {
                SanadradModel sanadradModel = ConvertDataRowToObject(iDataReader);
                // Beyond the common mapping, SanadNo, GOperID, OperKind, the creator and updater
                // names and two date strings are copied in. GOperID and OperKind are parsed
                // without a DBNull check, so a NULL in either makes the whole call throw.
                sanadradModel.SanadNo = iDataReader["SanadNo"].ToString();
                sanadradModel.GOperID = new Guid(iDataReader["GOperID"].ToString());
                sanadradModel.OperKind = byte.Parse(iDataReader["OperKind"].ToString());
                sanadradModel.CreatedByName = iDataReader["CreatedByName"].ToString();
                sanadradModel.MCreatedDate = iDataReader["MCreatedDate"].ToString();
                sanadradModel.LastUpdatedByName = iDataReader["LastUpdatedByName"].ToString();
                sanadradModel.LastUpdatedDate = iDataReader["LastUpdatedDate"].ToString();
                items.Add(sanadradModel);
            }
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return items;
        }

        /// <summary>
        /// Returns the lines of one year whose View_Sanadrad HasDuplicate column is 1. The flag is
        /// read from the view, not computed here. Rows are mapped with the same extra columns as
        /// AllSanadrad_MoshkelDar.
        /// </summary>
        public static List<SanadradModel> AllSanadrad_MoshkelTekrar(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT * 
FROM dbo.View_Sanadrad
WHERE FinancialYear = @FinancialYear AND HasDuplicate = 1";
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            IDataReader iDataReader = cmd.ExecuteReader();

            List<SanadradModel> items = new List<SanadradModel>();
            while (iDataReader.Read())
            {
                SanadradModel sanadradModel = ConvertDataRowToObject(iDataReader);
                sanadradModel.SanadNo = iDataReader["SanadNo"].ToString();
                sanadradModel.GOperID = new Guid(iDataReader["GOperID"].ToString());
                sanadradModel.OperKind = byte.Parse(iDataReader["OperKind"].ToString());
                sanadradModel.CreatedByName = iDataReader["CreatedByName"].ToString();
                sanadradModel.MCreatedDate = iDataReader["MCreatedDate"].ToString();
                sanadradModel.LastUpdatedByName = iDataReader["LastUpdatedByName"].ToString();
                sanadradModel.LastUpdatedDate = iDataReader["LastUpdatedDate"].ToString();
                items.Add(sanadradModel);
            }
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return items;
        }

        /// <summary>
        /// Answers whether AllSanadrad_MoshkelDar would return any row for FinancialYear, without
        /// loading the rows. ExecuteScalar yields null when the TOP 1 query finds nothing and 1
        /// otherwise.
        /// </summary>
        public static bool ExistArtiklMoshkeldar(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT TOP 1 1 FROM dbo.View_Sanadrad
WHERE FinancialYear = @FinancialYear AND
(
    (
	    NOT EXISTS (SELECT TOP 1 1 FROM Coding2DetailGroup AS CDG WHERE LevelCode = 4 AND CDG.GAccID = View_Sanadrad.GAccID AND CDG.GDetailID = View_Sanadrad.GDetailID)
	    AND EXISTS (SELECT TOP 1 1 FROM Coding2DetailGroup AS CDG WHERE LevelCode = 4 AND CDG.GAccID = View_Sanadrad.GAccID)
    )
    OR
    ( 
	    NOT EXISTS (SELECT TOP 1 1 FROM Coding2DetailGroup AS CDG WHERE LevelCode = 5 AND GAccID = View_Sanadrad.GAccID AND CDG.GDetailID = View_Sanadrad.GDetailID5)
	    AND EXISTS (SELECT TOP 1 1 FROM Coding2DetailGroup AS CDG WHERE LevelCode = 5 AND CDG.GAccID = View_Sanadrad.GAccID)
    )
    OR
    (
	    NOT EXISTS (SELECT TOP 1 1 FROM Coding2DetailGroup AS CDG WHERE LevelCode = 6 AND GAccID = View_Sanadrad.GAccID AND CDG.GDetailID = View_Sanadrad.GDetailID6)
	    AND EXISTS (SELECT TOP 1 1 FROM Coding2DetailGroup AS CDG WHERE LevelCode = 6 AND CDG.GAccID = View_Sanadrad.GAccID)
    )
    OR
    (
	    View_Sanadrad.GDetailID IS NOT NULL
	    AND NOT EXISTS (SELECT TOP 1 1 FROM Coding2DetailGroup AS CDG WHERE LevelCode = 4 AND CDG.GAccID = View_Sanadrad.GAccID)
    )
    OR
    ( 
	    View_Sanadrad.GDetailID5 IS NOT NULL
	    AND NOT EXISTS (SELECT TOP 1 1 FROM Coding2DetailGroup AS CDG WHERE LevelCode = 5 AND CDG.GAccID = View_Sanadrad.GAccID)
    )
    OR
    (
	    View_Sanadrad.GDetailID6 IS NOT NULL
	    AND NOT EXISTS (SELECT TOP 1 1 FROM Coding2DetailGroup AS CDG WHERE LevelCode = 6 AND CDG.GAccID = View_Sanadrad.GAccID)
    )
)";
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            object result = cmd.ExecuteScalar();
            bool output = false;
            // Comparing the scalar's text with "1" covers both outcomes without casting the boxed
            // value: null stays false.
            if (result != null && result.ToString() == "1") output = true;
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return output;
        }

        /// <summary>
        /// Sets one sub-detail level to GSubDetailID on lines of GAccID in every financial year,
        /// since no year filter is applied. Level 4, 5 or 6 picks GSubDetailID, GSubDetailID5 or
        /// GSubDetailID6. The WHERE keeps only lines whose subdetailid, subdetailid5 or
        /// subdetailid6 column is NULL or 0, so lines where that column is non-zero are left alone.
        /// Any other Level leaves the command text empty, and ExecuteNonQuery then throws
        /// InvalidOperationException.
        /// </summary>
        public static void UpdateForFixArticle(Guid GAccID, Guid GSubDetailID, int Level, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string SubDetail = "";
            if (Level == 4) SubDetail = "UPDATE tblSanadrad SET GSubDetailID = @GSubDetailID WHERE GAccID = @GAccID AND ISNULL(subdetailid,0)=0";
            else if (Level == 5) SubDetail = "UPDATE tblSanadrad SET GSubDetailID5 = @GSubDetailID WHERE GAccID = @GAccID AND ISNULL(subdetailid5,0)=0";
            else if (Level == 6) SubDetail = "UPDATE tblSanadrad SET GSubDetailID6 = @GSubDetailID WHERE GAccID = @GAccID AND ISNULL(subdetailid6,0)=0";
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = SubDetail;
            cmd.Parameters.AddWithValue("@GAccID", GAccID);
            cmd.Parameters.AddWithValue("@GSubDetailID", GSubDetailID);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        /// <summary>
        /// Sets one sub-detail level to NULL on every line of GAccID in all years. The
        /// Level-to-column choice is the same as in UpdateForFixArticle. A Level other than 4, 5 or
        /// 6 leaves the text empty and the execute throws.
        /// </summary>
        public static void UpdateForFixArticleNull(Guid GAccID, int Level, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string SubDetail = "";
            if (Level == 4) SubDetail = "UPDATE tblSanadrad SET GSubDetailID = NULL WHERE GAccID = @GAccID";
            else if (Level == 5) SubDetail = "UPDATE tblSanadrad SET GSubDetailID5 = NULL WHERE GAccID = @GAccID";
            else if (Level == 6) SubDetail = "UPDATE tblSanadrad SET GSubDetailID6 = NULL WHERE GAccID = @GAccID";
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = SubDetail;
            cmd.Parameters.AddWithValue("@GAccID", GAccID);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Totals Debit and Credit per account for documents of one FinancialYear dated between
        /// FromDate and ToDate, both ends included. Only tblCoding accounts with TempKind '2' and
        /// documents whose Status is not 9 count. Each group becomes a SanadradModel through
        /// ConvertDataRowToObjectNew, with the account name carried in the Description column.
        /// </summary>
        public static List<SanadradModel> SelectForProfitSanad(int FinancialYear, string FromDate, string ToDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // ISNULL(SUM(...), 0) turns a group whose amounts are all NULL into 0 before
            // ConvertDataRowToObjectNew parses it. ORDER BY Credit, Debit sorts by the summed
            // aliases, not the raw columns.
            cmd.CommandText = @"SELECT     TOP (100) PERCENT ISNULL(SUM(dbo.tblSanadrad.Debit), 0) AS Debit, ISNULL(SUM(dbo.tblSanadrad.Credit), 0) AS Credit, dbo.tblSanadrad.GAccID, 
        dbo.tblCoding.AccKind, dbo.tblCoding.AccCode, dbo.tblCoding.AccName AS Description
FROM  dbo.tblCoding INNER JOIN
        dbo.tblSanadrad ON dbo.tblCoding.GAccID = dbo.tblSanadrad.GAccID INNER JOIN
        dbo.tblSanad ON dbo.tblSanad.GSanadID = dbo.tblSanadrad.GSanadID
WHERE     (dbo.tblSanad.FinancialYear = @FinancialYear) AND (dbo.tblSanad.SanadDate BETWEEN @FromDate AND @ToDate) AND (dbo.tblCoding.TempKind = '2') AND (tblSanad.Status <> 9)
GROUP BY dbo.tblSanadrad.GAccID, dbo.tblCoding.AccKind, dbo.tblCoding.AccCode, dbo.tblCoding.AccName
ORDER BY Credit, Debit";
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            IDataReader iDataReader = cmd.ExecuteReader();

            List<SanadradModel> items = new List<SanadradModel>();
            while (iDataReader.Read())
                items.Add(ConvertDataRowToObjectNew(iDataReader));

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return items;
        }
        /// <summary>
        /// Gives the same per-account totals with no FinancialYear filter, so the date range alone
        /// bounds the documents. Documents whose GSanadID appears as GCloseTempSanadID in
        /// tblGlobalValue are excluded, which keeps their amounts out of the totals.
        /// </summary>
        public static List<SanadradModel> SelectForProfitSanad(string FromDate, string ToDate, Guid GSubDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT ISNULL(SUM(dbo.tblSanadrad.Debit), 0) AS Debit, ISNULL(SUM(dbo.tblSanadrad.Credit), 0) AS Credit, dbo.tblSanadrad.GAccID, 
        dbo.tblCoding.AccKind, dbo.tblCoding.AccCode, dbo.tblCoding.AccName AS Description
FROM  dbo.tblCoding INNER JOIN
        dbo.tblSanadrad ON dbo.tblCoding.GAccID = dbo.tblSanadrad.GAccID INNER JOIN
        dbo.tblSanad ON dbo.tblSanad.GSanadID = dbo.tblSanadrad.GSanadID
WHERE   (dbo.tblSanad.SanadDate BETWEEN @FromDate AND @ToDate) AND (dbo.tblCoding.TempKind = '2') AND (tblSanad.Status <> 9)
    AND dbo.tblSanad.GSanadID NOT IN (SELECT GCloseTempSanadID FROM [tblGlobalValue] WHERE GCloseTempSanadID IS NOT NULL)
    AND (@GSubDetailID IS NULL OR GSubDetailID = @GSubDetailID OR GSubDetailID5 = @GSubDetailID OR GSubDetailID6 = @GSubDetailID)
GROUP BY dbo.tblSanadrad.GAccID, dbo.tblCoding.AccKind, dbo.tblCoding.AccCode, dbo.tblCoding.AccName
ORDER BY Credit, Debit";
            // Guid.Empty is sent as DBNull, so "@GSubDetailID IS NULL" is true and no sub-detail
            // filter applies. A real id keeps lines that carry it at level 4, 5 or 6; a line with
            // a matching GSubDetailID5 counts even when its level-4 value differs.
            if (GSubDetailID == Guid.Empty) cmd.Parameters.AddWithValue("@GSubDetailID", DBNull.Value); else cmd.Parameters.AddWithValue("@GSubDetailID", GSubDetailID);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            IDataReader iDataReader = cmd.ExecuteReader();

            List<SanadradModel> items = new List<SanadradModel>();
            while (iDataReader.Read())
                items.Add(ConvertDataRowToObjectNew(iDataReader));

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return items;
        }
        /// <summary>
        /// Builds the per-account totals of the previous overload, limited to FinancialYear, into
        /// temp table #tmp, then selects from it in the same batch, which keeps #tmp alive for the
        /// second statement. kind 2 returns the per-account rows. kind 1 rolls them up to the first
        /// lenCode characters of AccCode. Any other kind appends no SELECT, so no rows are read and
        /// the list comes back empty.
        /// </summary>
        public static List<SanadradModel> SelectForProfitSanad(int FinancialYear, int kind, int lenCode, string FromDate, string ToDate, Guid GSubDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT ISNULL(SUM(dbo.tblSanadrad.Debit), 0) AS Debit, ISNULL(SUM(dbo.tblSanadrad.Credit), 0) AS Credit, dbo.tblSanadrad.GAccID, 
    dbo.tblCoding.AccKind, dbo.tblCoding.AccCode, dbo.tblCoding.AccName AS Description Into #tmp
FROM  dbo.tblCoding INNER JOIN
    dbo.tblSanadrad ON dbo.tblCoding.GAccID = dbo.tblSanadrad.GAccID INNER JOIN
    dbo.tblSanad ON dbo.tblSanad.GSanadID = dbo.tblSanadrad.GSanadID
WHERE tblSanad.FinancialYear = @FinancialYear AND (dbo.tblSanad.SanadDate BETWEEN @FromDate AND @ToDate) AND (dbo.tblCoding.TempKind = '2') AND (tblSanad.Status <> 9)
    AND dbo.tblSanad.GSanadID NOT IN (SELECT GCloseTempSanadID FROM [tblGlobalValue] WHERE GCloseTempSanadID IS NOT NULL)
    AND (@GSubDetailID IS NULL OR GSubDetailID = @GSubDetailID OR GSubDetailID5 = @GSubDetailID OR GSubDetailID6 = @GSubDetailID)
GROUP BY dbo.tblSanadrad.GAccID, dbo.tblCoding.AccKind, dbo.tblCoding.AccCode, dbo.tblCoding.AccName ";
            // With lenCode 3, accounts "101001" (Debit 500) and "101007" (Debit 200) share the
            // prefix "101" and return one row with Debit 700. That row's name, id and kind come
            // from the tblCoding row whose AccCode is "101". A prefix with no such tblCoding row
            // is dropped by the inner join.
            if (kind == 2) cmd.CommandText += "Select * From #tmp ORDER BY Credit, Debit";
            else if (kind == 1) cmd.CommandText += "Select c.AccKind, c.GAccID, Sum(#tmp.Debit) as Debit, Sum(#tmp.Credit) as Credit, Substring(#tmp.AccCode, 1, @LenKol) as AccCode, c.AccName as Description  From #tmp Inner Join tblCoding c On Substring(#tmp.AccCode,1, @LenKol) = c.AccCode  GROUP BY Substring(#tmp.AccCode, 1, @LenKol) , c.AccName, c.GAccID, c.AccKind ORDER BY Credit, Debit ";
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            if (GSubDetailID == Guid.Empty) cmd.Parameters.AddWithValue("@GSubDetailID", DBNull.Value); else cmd.Parameters.AddWithValue("@GSubDetailID", GSubDetailID);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            // @LenKol is added only for kind 1 because only that SELECT refers to it.
            if (kind == 1) cmd.Parameters.AddWithValue("@LenKol", lenCode);
            IDataReader iDataReader = cmd.ExecuteReader();

            List<SanadradModel> items = new List<SanadradModel>();
            while (iDataReader.Read())
                items.Add(ConvertDataRowToObjectNew(iDataReader));

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return items;
        }
        public static List<SanadradModel> SelectProfitSanad(int FinancialYear, int kind, int lenCode, string FromDate, string ToDate, Guid GSubDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_ProfitSanadSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@LenKol", lenCode);
            if (GSubDetailID == Guid.Empty) cmd.Parameters.AddWithValue("@GSubDetailID", DBNull.Value); else cmd.Parameters.AddWithValue("@GSubDetailID", GSubDetailID);

            IDataReader iDataReader = cmd.ExecuteReader();

            List<SanadradModel> items = new List<SanadradModel>();
            while (iDataReader.Read())
            {
                SanadradModel s = ConvertDataRowToObjectNew(iDataReader);
                s.RowId = int.Parse(iDataReader["RowId"].ToString());
                items.Add(s);
            }

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return items;
        }
        /// <summary>
        /// Sums only Debit for lines of GAccId whose three sub-detail columns equal the given ids,
        /// within one year, a date range and TempKind '2'. SUM without GROUP BY always returns one
        /// row, and ISNULL turns an empty sum into 0, so decimal.Parse always gets a number.
        /// Equality never matches a NULL column, so lines lacking a level are excluded whatever id
        /// is passed for it.
        /// </summary>
        public static decimal SelectProfitSanad(Guid GAccId, Guid GSubDetailId4, Guid GSubDetailId5, Guid GSubDetailId6, string FromDate, string ToDate, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT ISNULL(SUM(dbo.tblSanadrad.Debit), 0) AS Debit
                        FROM    dbo.tblSanadrad INNER JOIN dbo.tblSanad ON dbo.tblSanad.GSanadID = dbo.tblSanadrad.GSanadID INNER JOIN 
                                dbo.tblCoding ON dbo.tblSanadrad.GAccID = dbo.tblCoding.GAccID
                        WHERE (dbo.tblSanad.FinancialYear = @FinancialYear) AND (dbo.tblSanad.SanadDate BETWEEN @FromDate AND @ToDate) AND (dbo.tblCoding.TempKind = '2')
                              AND dbo.tblSanadrad.GAccID = @GAccID AND GSubDetailId = @GSubDetailId AND GSubDetailId5 = @GSubDetailId5 AND GSubDetailId6 = @GSubDetailId6";
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@GAccId", GAccId);
            cmd.Parameters.AddWithValue("@GSubDetailId", GSubDetailId4);
            cmd.Parameters.AddWithValue("@GSubDetailId5", GSubDetailId5);
            cmd.Parameters.AddWithValue("@GSubDetailId6", GSubDetailId6);
            object result = cmd.ExecuteScalar();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return decimal.Parse(result.ToString());
        }
        #endregion


        /// <summary>
        /// Maps an aggregated row (GAccID, AccCode, Debit, Credit, AccKind, Description) and
        /// derives two balances before any zeroing: Remain = Debit - Credit and RemainSood = Credit
        /// - Debit. For example, Debit 500 and Credit 200 give Remain 300 and RemainSood -300.
        /// </summary>
        private static SanadradModel ConvertDataRowToObjectNew(IDataReader iDataReader)
        {
            SanadradModel sanadrad = new SanadradModel();

            if (iDataReader["GAccID"] != DBNull.Value) sanadrad.GAccID = new Guid(iDataReader["GAccID"].ToString());
            if (iDataReader["AccCode"] != DBNull.Value) sanadrad.AccCode = iDataReader["AccCode"].ToString();
            if (iDataReader["Debit"] != DBNull.Value) sanadrad.Debit = decimal.Parse(iDataReader["Debit"].ToString());
            if (iDataReader["Credit"] != DBNull.Value) sanadrad.Credit = decimal.Parse(iDataReader["Credit"].ToString());
            if (iDataReader["AccKind"] != DBNull.Value) sanadrad.AccKind = byte.Parse(iDataReader["AccKind"].ToString());
            if (iDataReader["Description"] != DBNull.Value) sanadrad.Description = iDataReader["Description"].ToString();
            sanadrad.Remain = sanadrad.Debit - sanadrad.Credit;
            sanadrad.RemainSood = sanadrad.Credit - sanadrad.Debit;
            // An AccCode whose integer value is 0, such as "0" or "000", keeps its Remain and
            // RemainSood but has Debit and Credit reset to 0. AccCode must parse as an int. A NULL
            // AccCode stays null and int.Parse throws; a non-numeric code or one above 2147483647
            // also throws.
            if (int.Parse(sanadrad.AccCode) == 0)
            {
                sanadrad.Debit = 0;
                sanadrad.Credit = 0;
            }
            return sanadrad;
        }
        /// <summary>
        /// Deletes all lines of one GSanadID with the same statement as DeleteBySanadID, so the two
        /// are interchangeable.
        /// </summary>
        public static void DeleteByGSanadID(Guid GSanadID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "DELETE FROM tblSanadrad WHERE GSanadID = @GSanadID";
            cmd.Parameters.AddWithValue("@GSanadID", GSanadID);

            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Returns the lines of one GSanadID ordered by PriceKind then AccCode, with no Status
        /// filter, through ConvertDataRowToObject.
        /// </summary>
        public static List<SanadradModel> SelectByGSanadID(Guid gSanadID, int SanadID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sqlText = @"SELECT * FROM View_Sanadrad 
WHERE GSanadID = @GSanadID
ORDER BY PriceKind, AccCode";

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = sqlText;
            cmd.Parameters.AddWithValue("@GsanadID", gSanadID);

            List<SanadradModel> items = new List<SanadradModel>();
            IDataReader iDataReader = cmd.ExecuteReader();
            while (iDataReader.Read())
                items.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return items;
        }
        /// <summary>
        /// Returns the lines of several documents at once, ordered by SanadradId. The caller builds
        /// the list, which is spliced into IN (...) as text. It must already be valid SQL: each
        /// GUID in single quotes, separated by commas, e.g.
        /// "'3f2504e0-4f89-11d3-9a0c-0305e82c3301'".
        /// </summary>
        public static List<SanadradModel> SelectAllByListID(string GSanadIDs, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Only whitespace, commas, single quotes, hex digits, hyphens and braces may appear. A
            // null list, or one with any other character such as 'g' or ';', returns an empty list
            // without touching the database.
            if (GSanadIDs == null || !Regex.IsMatch(GSanadIDs, @"^[\s,'0-9a-fA-F\-{}]*$")) return new List<SanadradModel>();
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM View_Sanadrad WHERE GSanadID IN (" + GSanadIDs + ") ORDER BY SanadradId";

            IDataReader iDataReader = cmd.ExecuteReader();

            List<SanadradModel> items = new List<SanadradModel>();
            while (iDataReader.Read())
                items.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return items;
        }

        /// <summary>
        /// Copies lines into tblSanadrad of another database opened from
        /// DestinationSqlConnectionString. Each row keeps its GSanadradID, so the copy has the same
        /// keys. The sqlcon argument is overwritten with the new connection, so the caller's
        /// connection, transaction and DatabaseName take no part. An empty list returns before any
        /// connection is opened.
        /// </summary>
        public static void InsertToOtherDB(List<SanadradModel> ListSanadrad, string DestinationSqlConnectionString, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            if (ListSanadrad.Count == 0) return;
            string SqlSanadrad = @"INSERT INTO [dbo].[tblSanadrad] ([GSanadradID], [GSanadID], [GAccID], [GSubDetailID], [GSubDetailID5], [GSubDetailID6], [Debit], [Credit], [AccKind], 
    [SerialId], [Description], [CurrencyPrice], [CurrencyRate], [GCompanyID], [GCurrencyTypeID], [GSubDetailIDVAT], [MashmolKind], [VATKind], [CreatedBy], [CreatedDate], [ArticleTypeCode])
VALUES (@GSanadradID, @GSanadID, @GAccID, @GSubDetailID, @GSubDetailID5, @GSubDetailID6, @Debit, @Credit, @AccKind, 
    @SerialId, @Description, @CurrencyPrice, @CurrencyRate, @GCompanyID, @GCurrencyTypeID, @GSubDetailIDVAT, @MashmolKind, @VATKind, @CreatedBy, @CreatedDate, @ArticleTypeCode)";
            sqlcon = new SqlConnection(DestinationSqlConnectionString);
            SqlCommand cmdSanadrad = sqlcon.CreateCommand();
            cmdSanadrad.CommandText = SqlSanadrad;
            sqlcon.Open();
            // One command is reused for every row, and Parameters.Clear() drops the previous row's
            // values before new ones are added. Each INSERT runs on its own with no transaction
            // around the loop, so if the third row fails, the first two stay in the destination.
            foreach (SanadradModel sanadrad in ListSanadrad)
            {
                cmdSanadrad.Parameters.Clear();
                cmdSanadrad.Parameters.AddWithValue("GSanadradID", sanadrad.GSanadradID);
                cmdSanadrad.Parameters.AddWithValue("GSanadID", sanadrad.GSanadID);
                cmdSanadrad.Parameters.AddWithValue("GAccID", sanadrad.GAccID);
                cmdSanadrad.Parameters.AddWithValue("GSubDetailID", sanadrad.GSubDetailID);
                cmdSanadrad.Parameters.AddWithValue("GSubDetailID5", sanadrad.GSubDetailID5);
                cmdSanadrad.Parameters.AddWithValue("GSubDetailID6", sanadrad.GSubDetailID6);
                cmdSanadrad.Parameters.AddWithValue("Debit", sanadrad.Debit);
                cmdSanadrad.Parameters.AddWithValue("Credit", sanadrad.Credit);
                cmdSanadrad.Parameters.AddWithValue("AccKind", sanadrad.AccKind);
                cmdSanadrad.Parameters.AddWithValue("SerialId", sanadrad.SerialId);
                if (sanadrad.Description == null) cmdSanadrad.Parameters.AddWithValue("Description", ""); else cmdSanadrad.Parameters.AddWithValue("Description", sanadrad.Description);
                cmdSanadrad.Parameters.AddWithValue("CurrencyPrice", sanadrad.CurrencyPrice);
                cmdSanadrad.Parameters.AddWithValue("CurrencyRate", sanadrad.CurrencyRate);
                cmdSanadrad.Parameters.AddWithValue("GCompanyID", sanadrad.GCompanyID);
                if (sanadrad.GCurrencyTypeID != Guid.Empty) cmdSanadrad.Parameters.AddWithValue("GCurrencyTypeID", sanadrad.GCurrencyTypeID); else cmdSanadrad.Parameters.AddWithValue("GCurrencyTypeID", DBNull.Value);
                cmdSanadrad.Parameters.AddWithValue("VatKind", sanadrad.VatKind);
                cmdSanadrad.Parameters.AddWithValue("MashmolKind", sanadrad.MashmolKind);
                cmdSanadrad.Parameters.AddWithValue("GSubDetailIDVAT", sanadrad.GSubDetailIDVAT);
                cmdSanadrad.Parameters.AddWithValue("CreatedBy", sanadrad.CreatedBy);
                // A CreatedDate still at DateTime.MinValue is written as NULL. Description and
                // GCurrencyTypeID follow the same rules as Insert. Unlike Insert, this INSERT has
                // no TaxId columns.
                if (sanadrad.CreatedDate == DateTime.MinValue) cmdSanadrad.Parameters.AddWithValue("CreatedDate", DBNull.Value); else cmdSanadrad.Parameters.AddWithValue("CreatedDate", sanadrad.CreatedDate);
                cmdSanadrad.Parameters.AddWithValue("ArticleTypeCode", sanadrad.ArticleTypeCode);
                cmdSanadrad.ExecuteNonQuery();
            }
            sqlcon.Close();
        }

        #region

        /// <summary>
        /// Summarises the lines of every document linked to GSanadID through TblSanadrad2,
        /// excluding Status 9. The linked documents are the GSerialID values of TblSanadrad2 rows
        /// whose GSanadID is the given id. Lines are summed per account and sub-detail combination,
        /// separately for debit and credit lines. Only codes, names and totals are mapped into each
        /// model.
        /// </summary>
        public static List<SanadradModel> SelectSanadradTajmiBySanad2(Guid GSanadID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // SanadKind is 1 when Debit is non-zero and 2 otherwise. It is in the GROUP BY without
            // being selected, so debit and credit lines of one account never merge. Debit lines of
            // 100 and 50 plus a credit line of 80 on the same account and sub-details give two
            // rows: Debit 150/Credit 0, then Debit 0/Credit 80, debit rows first.
            string sqlText = @"SELECT     AccCode, AccName, SUM(Debit) AS Debit, SUM(Credit) AS Credit, SubDetailCode, SubDetailName, SubDetailCode5, SubDetailName5, SubDetailCode6, SubDetailName6
FROM  (SELECT GSanadID, AccCode, AccName, Debit, Credit, CASE Debit WHEN 0 THEN 2 ELSE 1 END AS SanadKind, SubDetailCode, SubDetailName, SubDetailCode5, 
                SubDetailName5, SubDetailCode6, SubDetailName6, Status
        FROM   dbo.View_Sanadrad) AS Snd
WHERE GSanadID IN (SELECT GSerialID FROM TblSanadrad2 WHERE GSanadID = @GSanadID) AND (Status <> 9)
GROUP BY AccCode, AccName, SanadKind, SubDetailCode, SubDetailName, SubDetailCode5, SubDetailName5, SubDetailCode6, SubDetailName6
ORDER BY SanadKind, AccCode";

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = sqlText;
            cmd.Parameters.AddWithValue("@GSanadID", GSanadID);

            List<SanadradModel> items = new List<SanadradModel>();
            IDataReader iDataReader = cmd.ExecuteReader();
            while (iDataReader.Read())
            {
                SanadradModel sanadrad = new SanadradModel();
                sanadrad.AccCode = iDataReader["AccCode"].ToString();
                sanadrad.AccName = iDataReader["AccName"].ToString();
                if (iDataReader["Debit"] != DBNull.Value) sanadrad.Debit = decimal.Parse(iDataReader["Debit"].ToString());
                if (iDataReader["Credit"] != DBNull.Value) sanadrad.Credit = decimal.Parse(iDataReader["Credit"].ToString());
                sanadrad.SubDetailCode = iDataReader["SubDetailCode"].ToString();
                sanadrad.SubDetailName = iDataReader["SubDetailName"].ToString();
                sanadrad.SubDetailCode5 = iDataReader["SubDetailCode5"].ToString();
                sanadrad.SubDetailName5 = iDataReader["SubDetailName5"].ToString();
                sanadrad.SubDetailCode6 = iDataReader["SubDetailCode6"].ToString();
                sanadrad.SubDetailName6 = iDataReader["SubDetailName6"].ToString();
                items.Add(sanadrad);
            }
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return items;
        }

        /// <summary>
        /// Returns the full lines of all documents linked to GSanadID through TblSanadrad2, with
        /// Status 9 excluded. Rows come debit lines first by the computed SanadKind, then by
        /// AccCode. The extra SanadKind column is not read by ConvertDataRowToObject.
        /// </summary>
        public static List<SanadradModel> SelectSanadradBySanad2(Guid GSanadID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sqlText = @"SELECT *, CASE Debit WHEN 0 THEN 2 ELSE 1 END AS SanadKind FROM View_Sanadrad 
WHERE GSanadID IN (SELECT GSerialID FROM TblSanadrad2 WHERE GSanadID = @GSanadID) AND (View_Sanadrad.Status <> 9)
ORDER BY SanadKind, AccCode";

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = sqlText;
            cmd.Parameters.AddWithValue("@GSanadID", GSanadID);

            List<SanadradModel> items = new List<SanadradModel>();
            IDataReader iDataReader = cmd.ExecuteReader();
            while (iDataReader.Read())
                items.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return items;
        }

        /// <summary>
        /// Removes the TblSanadrad2 rows whose GSerialID equals Sanad.GSanadID, unlinking that
        /// document from whatever it was grouped under. The parameter carries the passed document's
        /// id but is compared with the GSerialID column.
        /// </summary>
        public static void DeleteSanadrad2(SanadModel Sanad, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sqlText = "DELETE FROM TblSanadrad2 WHERE GSerialID = @GSanadID";
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = sqlText;
            cmd.Parameters.AddWithValue("@GSanadID", Sanad.GSanadID);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Groups one level above SelectSanadradTajmiMoinBySanad2. KolCode and KolName are renamed
        /// AccCode and AccName inside the derived table, so totals are per KolCode and debit/credit
        /// kind, and each model's AccCode holds a KolCode.
        /// </summary>
        public static List<SanadradModel> SelectSanadradTajmiKolBySanad2(Guid GSanadID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sqlText = @"SELECT     AccCode, AccName, SUM(Debit) AS Debit, SUM(Credit) AS Credit
                        FROM         (SELECT     GSanadID, KolCode AS AccCode, KolName AS AccName, Debit, Credit, CASE Debit WHEN 0 THEN 2 ELSE 1 END AS SanadKind, Status
                                                FROM         dbo.View_Sanadrad) AS Snd
                        WHERE GSanadID IN (SELECT GSerialID FROM TblSanadrad2 WHERE GSanadID = @GSanadID) AND (Status <> 9)
                        GROUP BY AccCode, AccName, SanadKind
                        ORDER BY SanadKind, AccCode";

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = sqlText;
            cmd.Parameters.AddWithValue("@GSanadID", GSanadID);

            List<SanadradModel> items = new List<SanadradModel>();
            IDataReader iDataReader = cmd.ExecuteReader();
            while (iDataReader.Read())
            {
                SanadradModel sanadrad = new SanadradModel();
                sanadrad.AccCode = iDataReader["AccCode"].ToString();
                sanadrad.AccName = iDataReader["AccName"].ToString();
                if (iDataReader["Debit"] != DBNull.Value) sanadrad.Debit = decimal.Parse(iDataReader["Debit"].ToString());
                if (iDataReader["Credit"] != DBNull.Value) sanadrad.Credit = decimal.Parse(iDataReader["Credit"].ToString());
                items.Add(sanadrad);
            }
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return items;
        }

        /// <summary>
        /// Totals the linked documents' lines per AccCode and debit/credit kind, ignoring
        /// sub-details. Two debit lines of 300 on one AccCode with different sub-details give a
        /// single row with Debit 600.
        /// </summary>
        public static List<SanadradModel> SelectSanadradTajmiMoinBySanad2(Guid GSanadID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sqlText = @"SELECT     AccCode, AccName, SUM(Debit) AS Debit, SUM(Credit) AS Credit
                    FROM         (SELECT     GSanadID, AccCode, AccName, Debit, Credit, CASE Debit WHEN 0 THEN 2 ELSE 1 END AS SanadKind, Status
                                            FROM         dbo.View_Sanadrad) AS Snd
                    WHERE GSanadID IN (SELECT GSerialID FROM TblSanadrad2 WHERE GSanadID = @GSanadID) AND (Status <> 9)
                    GROUP BY AccCode, AccName, SanadKind
                    ORDER BY SanadKind, AccCode";

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = sqlText;
            cmd.Parameters.AddWithValue("@GSanadID", GSanadID);

            List<SanadradModel> items = new List<SanadradModel>();
            IDataReader iDataReader = cmd.ExecuteReader();
            while (iDataReader.Read())
            {
                SanadradModel sanadrad = new SanadradModel();
                sanadrad.AccCode = iDataReader["AccCode"].ToString();
                sanadrad.AccName = iDataReader["AccName"].ToString();
                if (iDataReader["Debit"] != DBNull.Value) sanadrad.Debit = decimal.Parse(iDataReader["Debit"].ToString());
                if (iDataReader["Credit"] != DBNull.Value) sanadrad.Credit = decimal.Parse(iDataReader["Credit"].ToString());
                items.Add(sanadrad);
            }
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return items;
        }
        /// <summary>
        /// Returns a DataSet of lines for documents numbered SanadNo1 through SanadNo2 inclusive in
        /// one FinancialYear. Columns are aliased to fixed localized headings, and the VAT
        /// sub-detail's code and name are joined in. Operkind 0 includes every OperKind; any other
        /// value keeps only that kind.
        /// </summary>
        public static DataSet SelectForPrintClassic(int FinancialYear, string SanadNo1, string SanadNo2, byte Operkind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sqlText = @"SELECT VS.KolCode AS [کد کل], VS.KolName AS [نام حساب کل], VS.AccCode AS [کد معین], VS.AccName AS [نام معین], VS.SubDetailCode AS [کد تفصیل], 
	VS.SubDetailName AS [نام تفصیل], VS.SubDetailCode5 AS [کد سطح 5], VS.SubDetailName5 AS [نام سطح 5], VS.SubDetailCode6 AS [کد سطح 6], 
	VS.SubDetailName6 AS [نام سطح 6], VS.Description AS شرح, VS.Debit AS بدهکار, VS.Credit AS بستانکار, VS.GSanadID, VS.SanadradID, VS.PriceKind, 
    VS.CurrencyTypeName AS [نوع ارز], VS.CurrencyRate AS [نرخ ارز], VS.CurrencyPrice AS [مبلغ ارز], Sdt.SubDetailCode AS [کد تفصیل VAT], 
	Sdt.SubDetailName AS [نام تفصیل VAT], VS.DetailName, VS.DetailName5, VS.DetailName6
FROM  dbo.View_Sanadrad AS VS LEFT OUTER JOIN dbo.tblSubDetailGroup AS Sdt ON VS.GSubDetailIDVAT = Sdt.GSubDetailID
WHERE (SanadNo BETWEEN @FromNo AND @ToNo) AND (FinancialYear = @FinancialYear) AND (OperKind = @OperKind OR @OperKind = 0)";
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = sqlText;
            cmd.Parameters.AddWithValue("@FromNo", SanadNo1);
            cmd.Parameters.AddWithValue("@ToNo", SanadNo2);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@Operkind", Operkind);
            // DpaConnectionManager.ExecuteDataset fills the result. The LEFT OUTER JOIN keeps
            // lines without a GSubDetailIDVAT and leaves their two VAT columns NULL.
            DataSet dt = DpaConnectionManager.ExecuteDataset(cmd);
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return dt;
        }
        /// <summary>
        /// Builds a row-numbered print layout from View_SanadInfo for the documents linked to
        /// GSanadID through tblSanadrad2. KindRadPrint sets the depth. Per-KolAccCode totals and
        /// the individual lines are always included; a value above 1 adds per-account subtotal
        /// rows, and above 2 adds a sub-detail row per line. Every part yields the same 19 columns
        /// in the same order so UNION ALL can stack them.
        /// </summary>
        public static DataSet SelectSanadradPrintBySanad2(Guid GSanadID, byte KindRadPrint, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Top-level rows sum Debit and Credit per KolAccCode and PriceKind and leave the code
            // columns empty. '' sorts before any real AccCode, so each total lands ahead of its
            // accounts within the same PriceKind and KolAccCode.
            string SQL1 = @"SELECT     KolAccCode, '' AS AccCode, '' AS SubDetailCode, '' AS SubDetailCode5, '' AS SubDetailCode6, SUM(Debit) AS Debit, SUM(Credit) AS Credit, 0 AS JozPrice, 
                         PriceKind, KolAccName AS Description, 0 AS SanadID, SanadNo, SanadDate, 0 AS SanadradId, CreatorName, UpdaterName, ConfirmName, NULL AS GSanadID, NULL AS GSanadradId
                    FROM         dbo.View_SanadInfo
                    WHERE  GSanadId IN (SELECT GSerialId FROM tblSanadrad2 WHERE GSanadID = @GSanadID)
                    GROUP BY KolAccCode, PriceKind, KolAccName, SanadNo, SanadDate, CreatorName, UpdaterName, ConfirmName";

            string SQL2 = "";
            // Account rows carry zero Debit and Credit and put SUM(Debit) + SUM(Credit) in
            // JozPrice. Lines of 100 debit and 40 credit on one AccCode give JozPrice 140, while
            // only the top-level rows feed the Debit and Credit columns.
            if (KindRadPrint > 1) SQL2 = @"
                    UNION ALL
                    SELECT     KolAccCode, AccCode, '' AS SubDetailCode, '' AS SubDetailCode5, '' AS SubDetailCode6, 0 AS Debit, 0 AS Credit, SUM(Debit) + SUM(Credit) AS JozPrice, 
                                            PriceKind, AccName AS Description, 0 AS SanadID, SanadNo, SanadDate, 0 AS SanadradId, CreatorName, UpdaterName, ConfirmName, NULL AS GSanadID, NULL AS GSanadradId
                    FROM         dbo.View_SanadInfo AS View_SanadInfo_3
                    WHERE  GSanadId IN (SELECT GSerialId FROM tblSanadrad2 WHERE GSanadID = @GSanadID)
                    GROUP BY KolAccCode, AccCode, PriceKind, AccName, SanadNo, SanadDate, CreatorName, UpdaterName, ConfirmName";

            string SQL3 = "";
            // Sub-detail rows join the three sub-detail names with '/' and replace NULL names with
            // '', so a line with only level 4 shows "Name//". They keep SanadradId and
            // GSanadradId, with SanadID 0 and JozPrice 0.
            if (KindRadPrint > 2) SQL3 = @"
                    UNION ALL
                    SELECT     KolAccCode, AccCode, ISNULL(SubDetailCode, '') AS SubDetailCode, ISNULL(SubDetailCode5, '') AS SubDetailCode5, ISNULL(SubDetailCode6, '') 
                                            AS SubDetailCode6, 0 AS Debit, 0 AS Credit, 0 AS JozPrice, PriceKind, ISNULL(SubDetailName, '') + '/' + ISNULL(SubDetailName5, '') 
                                            + '/' + ISNULL(SubDetailName6, '') AS Description, 0 AS SanadID, SanadNo, SanadDate, SanadradId, CreatorName, UpdaterName, ConfirmName, NULL AS GSanadID, GSanadradId
                    FROM         dbo.View_SanadInfo AS View_SanadInfo_2
                    WHERE  GSanadId IN (SELECT GSerialId FROM tblSanadrad2 WHERE GSanadID = @GSanadID)";

            // Line rows are always included, with the line's own Description and SanadID and
            // JozPrice = Debit + Credit.
            string SqlText4 = @"
                    UNION ALL
                    SELECT     KolAccCode, AccCode, ISNULL(SubDetailCode, '') AS SubDetailCode, ISNULL(SubDetailCode5, '') AS SubDetailCode5, ISNULL(SubDetailCode6, '') 
                                            AS SubDetailCode6, 0 AS Debit, 0 AS Credit, Debit + Credit AS JozPrice, PriceKind, Description, 
                                            SanadID, SanadNo, SanadDate, SanadradId, CreatorName, UpdaterName, ConfirmName, GSanadID, GSanadradId
                    FROM         dbo.View_SanadInfo AS View_SanadInfo_4
                    WHERE     GSanadId IN (SELECT GSerialId FROM tblSanadrad2 WHERE GSanadID = @GSanadID)";

            // The outer GROUP BY merges rows equal in every key column. ROW_NUMBER gives RowNo in
            // the same order as the final ORDER BY: PriceKind, KolAccCode descending, AccCode,
            // sub-detail codes from level 6 down to 4, then SanadradId and SanadId.
            string sqlText = @"SELECT TOP 100 PERCENT ROW_NUMBER() Over (ORDER BY PriceKind, KolAccCode DESC, AccCode, SubDetailCode6, SubDetailCode5, SubDetailCode, SanadradId, SanadId, SUM(JozPrice) DESC) AS RowNo
                 ,KolAccCode, AccCode, SubDetailCode, SubDetailCode5, SubDetailCode6, SUM(Debit) AS Debit, SUM(Credit) AS Credit, SUM(JozPrice) AS JozPrice, PriceKind, Description, SanadDate, SanadId, SanadradId, GSanadId, GSanadradId
                FROM         (" + SQL1 + SQL2 + SQL3 + SqlText4 + @"
                ) AS Sanads
                GROUP BY KolAccCode, AccCode, SubDetailCode, SubDetailCode5, SubDetailCode6, PriceKind, Description, SanadId, SanadDate, SanadradId, GSanadID, GSanadradId
                ORDER BY PriceKind, KolAccCode DESC, AccCode, SubDetailCode6, SubDetailCode5, SubDetailCode, SanadradId, SanadId, JozPrice DESC";

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = sqlText;
            cmd.Parameters.AddWithValue("@GSanadID", GSanadID);

            DataSet ds = DpaConnectionManager.ExecuteDataset(cmd);
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return ds;
        }

        /// <summary>
        /// Returns SUM(Debit) - SUM(Credit) over one year's lines whose level-4 GSubDetailID
        /// matches, across all accounts and with no Status filter. Debits of 1000 and credits of
        /// 400 give 600. With no matching lines the sums are NULL, ExecuteScalar returns DBNull,
        /// and the method returns 0.
        /// </summary>
        public static decimal GetRemainTafzil(Guid GSubDetailID, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT SUM(Debit) - SUM(Credit) FROM tblSanadrad INNER JOIN tblSanad ON tblSanadrad.GSanadID = tblSanad.GSanadID WHERE GSubDetailID = @GSubDetailID AND FinancialYear = @FinancialYear";
            cmd.Parameters.AddWithValue("@GSubDetailID", GSubDetailID);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            object result = cmd.ExecuteScalar();
            decimal output = 0;
            if (result != DBNull.Value) output = decimal.Parse(result.ToString());

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return output;
        }
        /// <summary>
        /// Returns SUM(Debit) - SUM(Credit) of one year's lines that match a TanKhah row on both
        /// GAccID and level-4 GSubDetailID (GTafzilID), for the listed GTankhahID values. Only
        /// documents with Status below 9 count. The list is spliced into IN (...) and checked
        /// against the same whitelist as SelectAllByListID. A null or rejected list returns 0
        /// without a query, and no matching lines also give 0.
        /// </summary>
        public static decimal GetRemainTankhah(string GTankhahIDs, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            if (GTankhahIDs == null || !Regex.IsMatch(GTankhahIDs, @"^[\s,'0-9a-fA-F\-{}]*$")) return 0;
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT SUM(Debit) - SUM(Credit) AS RemainPrice
FROM tblSanadrad INNER JOIN 
	tblSanad ON tblSanadrad.GSanadID = tblSanad.GSanadID INNER JOIN 
	TanKhah ON tblSanadrad.GAccID = TanKhah.GAccID AND tblSanadrad.GSubDetailID = TanKhah.GTafzilID
WHERE FinancialYear = @FinancialYear AND tblSanad.Status < 9 AND
    GTankhahID IN (" + GTankhahIDs + ")";
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            object result = cmd.ExecuteScalar();
            decimal output = 0;
            if (result != DBNull.Value) output = decimal.Parse(result.ToString());

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return output;
        }
        /// <summary>
        /// Moves every line of one FinancialYear from account GSrcID to GDestID. The join to
        /// tblSanad only supplies the document's year for the filter, so lines of other years keep
        /// GSrcID.
        /// </summary>
        public static void ChangeAccountCode(Guid GSrcID, Guid GDestID, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"UPDATE tblSanadrad SET GAccID = @GDestID 
                                FROM tblSanadrad INNER JOIN tblSanad ON tblSanadrad.GSanadID = tblSanad.GSanadID
                                WHERE GAccID = @GSrcID AND FinancialYear = @FinancialYear";
            cmd.Parameters.AddWithValue("@GSrcID", GSrcID);
            cmd.Parameters.AddWithValue("@GDestID", GDestID);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Replaces GSrcID with GDestID at one sub-detail level for all lines of one year, across
        /// every account. Level 4 targets GSubDetailID, and any other level is appended as a
        /// suffix, so 6 targets GSubDetailID6. ISNULL compares NULL columns as Guid.Empty, so
        /// passing Guid.Empty as GSrcID gives GDestID to every line of that year with no value at
        /// that level.
        /// </summary>
        public static void ChangeTafzilCode(Guid GSrcID, Guid GDestID, int Level, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string SubDetail = Level == 4 ? "" : Level.ToString();
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"UPDATE tblSanadrad SET GSubDetailID" + SubDetail + @" = @GDestID 
                                    FROM tblSanadrad INNER JOIN tblSanad ON tblSanadrad.GSanadID = tblSanad.GSanadID
                                    WHERE ISNULL(GSubDetailID" + SubDetail + @", '00000000-0000-0000-0000-000000000000') = @GSrcID AND FinancialYear = @FinancialYear";
            cmd.Parameters.AddWithValue("@GSrcID", GSrcID);
            cmd.Parameters.AddWithValue("@GDestID", GDestID);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Checks a set of lines through the usp_Sanad_CheckCredKind procedure in two steps. First
        /// the lines are written into the table TmpSrad under the key GuCode; then the procedure
        /// reads them by that key and returns one row per finding. TmpSrad is a regular table, not
        /// a #temp table, so the second command sees the rows even though each command is
        /// configured separately. An empty input returns an empty list without writing anything.
        /// </summary>
        public static List<ErrorEntity> CheckCredKind(List<SanadradModel> LstSanadrad, Guid GSanadId, int FinancialYear, Guid GuCode, string SanadDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            if (LstSanadrad.Count == 0) return new List<ErrorEntity>();
            string Values = "";
            foreach (SanadradModel sanadrad in LstSanadrad)
            {
                // Each line appends a line break, "UNION ALL" and a SELECT of literal values.
                // Debit and Credit use InvariantCulture, so 1234.5 is written with a dot; a comma
                // decimal separator would split one value into two columns in the SQL.
                Values += @"
UNION ALL
SELECT " + sanadrad.AccKind + ", @GuCode, @SanadDate, '" + sanadrad.GAccID + "', '" + sanadrad.GSubDetailID + "', '" + sanadrad.GSubDetailID5 + "', '" + sanadrad.GSubDetailID6 + "', " + sanadrad.Debit.ToString(CultureInfo.InvariantCulture) + ", " + sanadrad.Credit.ToString(CultureInfo.InvariantCulture);
            }

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The DELETE first removes rows left under the same GuCode, so earlier calls do not
            // mix into this check. Values.Substring(11) strips the first entry's leading line
            // break and "UNION ALL": with CRLF endings that is 2 + 9 = 11 characters, and with LF
            // alone it also takes the next line break. The INSERT therefore reads from "SELECT ...
            // UNION ALL SELECT ...".
            cmd.CommandText = @"DELETE FROM [dbo].[TmpSrad] WHERE [GuCode] = @GuCode
INSERT INTO [dbo].[TmpSrad] ([AccKind], [GuCode], [SanadDate], [GAccId], [GSubDetailID], [GSubDetailID5], [GSubDetailID6], [Debit], [Credit])" + Values.Substring(11);
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            cmd.Parameters.AddWithValue("@SanadDate", SanadDate ?? "");

            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_Sanad_CheckCredKind";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            // Guid.Empty for GSanadId is passed as DBNull; any other id is passed unchanged.
            if (GSanadId != Guid.Empty) cmd.Parameters.AddWithValue("@GSanadID", GSanadId); else cmd.Parameters.AddWithValue("@GSanadID", DBNull.Value);

            IDataReader iDataReader = cmd.ExecuteReader();

            List<ErrorEntity> lst = new List<ErrorEntity>();
            // The list starts with a header entry of six fixed labels, one per ErrorEntity field,
            // so a check with no findings still returns one entry.
            ErrorEntity errors = new ErrorEntity();
            errors.ECode = "کد حساب";
            errors.ECode1 = "کد تفصیل";
            errors.EName = "عنوان تفصیل";
            errors.EName1 = "تاریخ";
            errors.EDesc = "مبلغ";
            errors.EDesc1 = "ماهیت";
            lst.Add(errors);

            while (iDataReader.Read())
            {
                errors = new ErrorEntity();
                errors.ECode = iDataReader["AccCode"].ToString();
                errors.ECode1 = iDataReader["SubDetailCode"].ToString();
                errors.EName = iDataReader["SubDetailName"].ToString();
                errors.EName1 = iDataReader["SanadDate"].ToString();
                // Remain is reformatted as "N1" in InvariantCulture, one decimal place with comma
                // grouping, so 1234567.89 becomes "1,234,567.9".
                errors.EDesc = decimal.Parse(iDataReader["Remain"].ToString()).ToString("N1", CultureInfo.InvariantCulture);
                errors.EDesc1 = iDataReader["Title"].ToString();
                lst.Add(errors);
            }
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lst;
        }

        /// <summary>
        /// Lists the lines, between two dates, of the account described by the AccountNoModel that
        /// AccountNoDAL.Select loads, together with any MoghayeratResolve link. That lookup gets
        /// null connection, transaction and database name, not this method's arguments. With
        /// hasResulve false, lines already in MoghayeratResolve are left out, so every returned
        /// GResolveID is Guid.Empty. With hasResulve true, all lines are returned and resolved ones
        /// carry their GResolveID.
        /// </summary>
        public static List<MoghayeratSanadradModel> SelectForMoghayerat(Guid gAccountID, string fromDate, string toDate, bool hasResulve = false, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            AccountNoModel acc = AccountNoDAL.Select(gAccountID, null, null, "");
            List<MoghayeratSanadradModel> sader = new List<MoghayeratSanadradModel>();

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT     dbo.tblSanad.SanadDate AS RegDate,  dbo.tblSanadrad.Debit, dbo.tblSanadrad.Credit, dbo.tblSanadrad.GSanadradID, dbo.tblSanadrad.Description,mr.GResolveID
FROM            dbo.tblSanadrad INNER JOIN
                         dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID LEFT OUTER JOIN MoghayeratResolve mr ON dbo.tblSanadrad.GSanadradID = mr.GSanadRadID
WHERE (SanadDate BETWEEN @fromDate AND @toDate)
		AND dbo.tblSanadrad.GAccID = @GAccID 
		AND (dbo.tblSanadrad.GSubDetailID  = @GSubDetailID   OR @GSubDetailID  is null OR @GSubDetailID  = '00000000-0000-0000-0000-000000000000')
		AND (dbo.tblSanadrad.GSubDetailID5 = @GSubDetailID5  OR @GSubDetailID5 is null OR @GSubDetailID5 = '00000000-0000-0000-0000-000000000000')
		AND (dbo.tblSanadrad.GSubDetailID6 = @GSubDetailID6  OR @GSubDetailID6 is null OR @GSubDetailID6 = '00000000-0000-0000-0000-000000000000') ";

            if (!hasResulve)  //--صادرها(بدهکار و بستانکار ) ثبت نشده به تاریخ سند
                cmd.CommandText += " AND tblSanadrad.GSanadradID not in (SELECT GSanadRadID FROM dbo.MoghayeratResolve ) ORDER BY dbo.tblSanad.SanadDate";
            else
                cmd.CommandText += " ORDER BY dbo.tblSanad.SanadDate";

            // The account's GBankID becomes the GAccID filter, and its three sub-detail ids become
            // the level filters. A level is unfiltered when its parameter is NULL or equals
            // Guid.Empty, so an account set only down to level 4 matches lines with any level-5
            // and level-6 values.
            cmd.Parameters.AddWithValue("@GAccID", acc.GBankID);
            cmd.Parameters.AddWithValue("@GSubDetailID", acc.GAccSubDetailID4);
            cmd.Parameters.AddWithValue("@GSubDetailID5", acc.GAccSubDetailID5);
            cmd.Parameters.AddWithValue("@GSubDetailID6", acc.GAccSubDetailID6);
            cmd.Parameters.AddWithValue("@fromDate", fromDate);
            cmd.Parameters.AddWithValue("@toDate", toDate);

            IDataReader iDataReader = cmd.ExecuteReader();

            while (iDataReader.Read())
            {
                MoghayeratSanadradModel mog = new MoghayeratSanadradModel();
                mog.RegDate = iDataReader["RegDate"].ToString();
                // Debit, Credit and GSanadradID are parsed without DBNull checks. GResolveID is
                // NULL when the left join finds no MoghayeratResolve row and is then stored as
                // Guid.Empty.
                mog.Debit = decimal.Parse(iDataReader["Debit"].ToString());
                mog.Credit = decimal.Parse(iDataReader["Credit"].ToString());
                mog.GSanadradID = new Guid(iDataReader["GSanadradID"].ToString());
                mog.Description = iDataReader["Description"].ToString();
                if (iDataReader["GResolveID"] != DBNull.Value)
                    mog.GResolveID = new Guid(iDataReader["GResolveID"].ToString());
                else
                    mog.GResolveID = Guid.Empty;
                sader.Add(mog);
            }

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return sader;
        }


        /// <summary>
        /// Uses the same account lookup and filters as SelectForMoghayerat. The added INNER JOIN to
        /// MoghayeratResolve keeps only lines that have a resolve record, so every returned
        /// GResolveID is set.
        /// </summary>
        public static List<MoghayeratSanadradModel> SelectForMoghayeratResolve(Guid gAccountID, string fromDate, string toDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            AccountNoModel acc = AccountNoDAL.Select(gAccountID, null, null, "");
            List<MoghayeratSanadradModel> sader = new List<MoghayeratSanadradModel>();

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT dbo.tblSanad.SanadDate AS RegDate, dbo.tblSanadrad.Debit, dbo.tblSanadrad.Credit, dbo.tblSanadrad.GSanadradID, dbo.tblSanadrad.Description,mr.GResolveID
FROM  dbo.tblSanadrad INNER JOIN dbo.tblSanad ON dbo.tblSanadrad.GSanadID = dbo.tblSanad.GSanadID LEFT OUTER JOIN MoghayeratResolve mr ON dbo.tblSanadrad.GSanadradID = mr.GSanadRadID
INNER JOIN dbo.MoghayeratResolve ON dbo.MoghayeratResolve.GSanadRadID = tblSanadrad.GSanadradID
WHERE (SanadDate BETWEEN @fromDate AND @toDate)
		AND dbo.tblSanadrad.GAccID = @GAccID 
		AND (dbo.tblSanadrad.GSubDetailID  = @GSubDetailID   OR @GSubDetailID  is null OR @GSubDetailID  = '00000000-0000-0000-0000-000000000000')
		AND (dbo.tblSanadrad.GSubDetailID5 = @GSubDetailID5  OR @GSubDetailID5 is null OR @GSubDetailID5 = '00000000-0000-0000-0000-000000000000')
		AND (dbo.tblSanadrad.GSubDetailID6 = @GSubDetailID6  OR @GSubDetailID6 is null OR @GSubDetailID6 = '00000000-0000-0000-0000-000000000000') ORDER BY dbo.tblSanad.SanadDate";

            cmd.Parameters.AddWithValue("@GAccID", acc.GBankID);
            cmd.Parameters.AddWithValue("@GSubDetailID", acc.GAccSubDetailID4);
            cmd.Parameters.AddWithValue("@GSubDetailID5", acc.GAccSubDetailID5);
            cmd.Parameters.AddWithValue("@GSubDetailID6", acc.GAccSubDetailID6);
            cmd.Parameters.AddWithValue("@fromDate", fromDate);
            cmd.Parameters.AddWithValue("@toDate", toDate);

            IDataReader iDataReader = cmd.ExecuteReader();

            while (iDataReader.Read())
            {
                MoghayeratSanadradModel mog = new MoghayeratSanadradModel();
                mog.RegDate = iDataReader["RegDate"].ToString();
                mog.Debit = decimal.Parse(iDataReader["Debit"].ToString());
                mog.Credit = decimal.Parse(iDataReader["Credit"].ToString());
                mog.GSanadradID = new Guid(iDataReader["GSanadradID"].ToString());
                mog.Description = iDataReader["Description"].ToString();
                if (iDataReader["GResolveID"] != DBNull.Value)
                    mog.GResolveID = new Guid(iDataReader["GResolveID"].ToString());
                else
                    mog.GResolveID = Guid.Empty;
                sader.Add(mog);
            }

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return sader;
        }

        #region Tick
        /// <summary>
        /// Returns the scalar computed by usp_GetSumDebitCredit for a year and the account and
        /// sub-detail codes (codes, not GUIDs). A DBNull result is returned as 0.
        /// </summary>
        public static decimal GetSumDebitCredit(int FinancialYear, string AccCode, string SubdetailCode, string SubdetailCode5, string SubdetailCode6, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "[dbo].[usp_GetSumDebitCredit]";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@AccCode", AccCode);
            cmd.Parameters.AddWithValue("@SubdetailCode", SubdetailCode);
            cmd.Parameters.AddWithValue("@SubdetailCode5", SubdetailCode5);
            cmd.Parameters.AddWithValue("@SubdetailCode6", SubdetailCode6);

            object result = cmd.ExecuteScalar();
            decimal output = 0;
            if (result != DBNull.Value) output = decimal.Parse(result.ToString());

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return output;
        }
        /// <summary>
        /// Inserts the caller's TikStatusCode and title as given; no code is generated here.
        /// </summary>
        public static void Insert_TickStatus(TickStatusModel TickStatus, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"INSERT INTO [TickStatus] ([TikStatusCode], [TikStatusTitle]) VALUES (@TikStatusCode, @TikStatusTitle)";
            cmd.Parameters.AddWithValue("@TikStatusCode", TickStatus.TikStatusCode);
            cmd.Parameters.AddWithValue("@TikStatusTitle", TickStatus.TikStatusTitle);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        /// <summary>
        /// Changes only the title of the status with the given TikStatusCode; the code itself
        /// cannot be changed through this method.
        /// </summary>
        public static void Update_TickStatus(TickStatusModel TickStatus, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"UPDATE [TickStatus] SET [TikStatusTitle] = @TikStatusTitle WHERE [TikStatusCode] = @TikStatusCode";
            cmd.Parameters.AddWithValue("@TikStatusCode", TickStatus.TikStatusCode);
            cmd.Parameters.AddWithValue("@TikStatusTitle", TickStatus.TikStatusTitle);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        /// <summary>
        /// Deletes a status by code without looking at tblSanadrad. Call CanDelete_TickStatus first
        /// when lines may still refer to the code.
        /// </summary>
        public static void Delete_TickStatus(int TikStatusCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"DELETE FROM TickStatus WHERE TikStatusCode = @TikStatusCode";
            cmd.Parameters.AddWithValue("@TikStatusCode", TikStatusCode);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        /// <summary>
        /// Returns all statuses ordered by code. TikStatusCode is parsed without a DBNull check, so
        /// every row needs a numeric code.
        /// </summary>
        public static List<TickStatusModel> SelectAll_TickStatus(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM [TickStatus] ORDER BY [TikStatusCode]";

            IDataReader iDataReader = cmd.ExecuteReader();

            List<TickStatusModel> items = new List<TickStatusModel>();
            while (iDataReader.Read())
            {
                TickStatusModel TickStatus = new TickStatusModel();
                TickStatus.TikStatusCode = int.Parse(iDataReader["TikStatusCode"].ToString());
                TickStatus.TikStatusTitle = iDataReader["TikStatusTitle"].ToString();
                items.Add(TickStatus);
            }

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return items;
        }
        /// <summary>
        /// Returns false if any tblSanadrad line has TikStatus equal to the code, true otherwise.
        /// ExecuteScalar gives null when no line matches, which keeps the result true.
        /// </summary>
        public static bool CanDelete_TickStatus(TickStatusModel TickStatus, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT TOP 1 1 FROM [tblSanadrad] WHERE TikStatus = @TikStatusCode";
            cmd.Parameters.AddWithValue("@TikStatusCode", TickStatus.TikStatusCode);
            object result = cmd.ExecuteScalar();
            bool output = true;
            if (result != null && result.ToString() == "1") output = false;
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return output;
        }
        /// <summary>
        /// Sets the status and TikRahgiri text of one line and stamps TikDate with GETDATE(), so
        /// the time comes from the database server's clock, not the client's.
        /// </summary>
        public static void UpdateTik(Guid GSanadradID, int TikStatus, string TikRahgiri, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"UPDATE [tblsanadrad] SET 
    TikStatus = @TikStatus,
    TikDate = GETDATE(),
    TikRahgiri = @TikRahgiri
WHERE GSanadradID = @GSanadradID";
            cmd.Parameters.AddWithValue("@GSanadradID", GSanadradID);
            cmd.Parameters.AddWithValue("@TikStatus", TikStatus);
            cmd.Parameters.AddWithValue("@TikRahgiri", TikRahgiri);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        #endregion

        /// <summary>
        /// Returns one DataSet table with localized column headings, built from two sources. The
        /// first is detail rows of TankhahCost entries with TankhahCostTypeCode 1 in the date
        /// range. The second is document lines with ArticleTypeCode 1 from documents of OperKind
        /// 101 or 110. Each such line is paired with every ArticleTypeCode 0 line of the same
        /// document, which fills the counterpart columns. A document with 2 type-1 lines and 3
        /// type-0 lines therefore yields 6 rows.
        /// </summary>
        public static DataSet SelectReportCostPayed(string FromDate, string ToDate, int FinancialYear, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // #tmpSnd first collects the distinct documents in range that have at least one type-1
            // line, narrowing the View_Sanadrad subquery. It is dropped at the end of the same
            // batch, so it does not outlive the command.
            string strSqlText = @"BEGIN
	SELECT DISTINCT Snd.GSanadId INTO #tmpSnd
	FROM tblSanad AS Snd INNER JOIN tblSanadrad AS Srd ON Snd.GSanadID = Srd.GSanadID
	WHERE FinancialYear = @FinancialYear AND Snd.SanadDate BETWEEN @FromDate AND @ToDate AND OperKind IN (101, 110) AND Srd.ArticleTypeCode = 1

	SELECT GTankhahCostDetailID AS GOperId, N'هزینه های تنخواه' AS نوع, Tc.TankhahCostNo AS شماره, Tc.Atf AS عطف, Tc.CreateDate AS تاریخ, Cd.AccCode AS [کد حساب], 
		Cd.AccName AS [نام حساب], Sdtl.SubDetailCode AS [کد تفصیل], Sdtl.SubDetailName AS [نام تفصیل], Sdtl_1.SubDetailCode AS [کد سطح 5], 
		Sdtl_1.SubDetailName AS [نام سطح 5], Sdtl_2.SubDetailCode AS [کد سطح 6], Sdtl_2.SubDetailName AS [نام سطح 6], Tcd.Price AS [مبلغ پرداخت شده], 
		Tcd.[Description] AS شرح, Tn.AccCode AS [کد معین طرف مقابل], Tn.AccName AS [نام حساب معین طرف مقابل], Tn.TafzilCode AS [کد تفصیل طرف مقابل], 
		Tn.TafzilName AS [نام تفصیل طرف مقابل], Tn.TafzilCode5 AS [کد سطح5 طرف مقابل], Tn.TafzilName5 AS [نام سطح5 طرف مقابل], 
		Tn.TafzilCode6 AS [کد سطح6 طرف مقابل], Tn.TafzilName6 AS [نام سطح6 طرف مقابل], Tcd.Price AS [مبلغ طرف مقابل]
	FROM dbo.TankhahCostDetail AS Tcd INNER JOIN
		 dbo.TankhahCost AS Tc ON Tcd.GTankhahCostID = Tc.GTankhahCostID INNER JOIN
		 dbo.View_Tankhah AS Tn ON Tn.GTankhahID = Tc.GTankhahID LEFT OUTER JOIN
		 dbo.tblCoding AS Cd ON Tcd.GAccID = Cd.GAccID LEFT OUTER JOIN
		 tblSubDetailGroup AS Sdtl ON Tcd.GSubDetailID = Sdtl.GSubDetailID LEFT OUTER JOIN
		 tblSubDetailGroup AS Sdtl_1 ON Tcd.GSubDetailID5 = Sdtl_1.GSubDetailID LEFT OUTER JOIN
		 tblSubDetailGroup AS Sdtl_2 ON Tcd.GSubDetailID6 = Sdtl_2.GSubDetailID
	WHERE FinancialYear = @FinancialYear AND Tc.CreateDate BETWEEN @FromDate AND @ToDate AND TankhahCostTypeCode = 1
	UNION ALL
	SELECT Snd.GSanadID AS GOperId, Opr.Title AS نوع, Snd.SanadNo AS شماره, Snd.SanadID AS عطف, Snd.SanadDate AS تاریخ, Cd.AccCode AS [کد حساب], 
		Cd.AccName AS [نام حساب], Sdtl.SubDetailCode AS [کد تفصیل], Sdtl.SubDetailName AS [نام تفصیل], Sdtl_1.SubDetailCode AS [کد سطح 5], 
		Sdtl_1.SubDetailName AS [نام سطح 5], Sdtl_2.SubDetailCode AS [کد سطح 6], Sdtl_2.SubDetailName AS [نام سطح 6], Srd.Debit + Srd.Credit AS [مبلغ پرداخت شده], 
		Srd.[Description] AS شرح, VC.AccCode AS [کد معین طرف مقابل], VC.AccName AS [نام حساب معین طرف مقابل], VC.SubDetailCode AS [کد تفصیل طرف مقابل], 
		VC.SubDetailName AS [نام تفصیل طرف مقابل], VC.SubDetailCode5 AS [کد سطح5 طرف مقابل], VC.SubDetailName5 AS [نام سطح5 طرف مقابل], 
		VC.SubDetailCode6 AS [کد سطح6 طرف مقابل], VC.SubDetailName6 AS [نام سطح6 طرف مقابل], VC.Debit + VC.Credit AS [مبلغ طرف مقابل]
	FROM dbo.tblSanad AS Snd INNER JOIN
		 dbo.tblSanadrad AS Srd ON Snd.GSanadID = Srd.GSanadID INNER JOIN
		 OperKind AS Opr ON Snd.OperKind = Opr.Code LEFT OUTER JOIN
		 dbo.tblCoding AS Cd ON Srd.GAccID = Cd.GAccID LEFT OUTER JOIN
		 tblSubDetailGroup AS Sdtl ON Srd.GSubDetailID = Sdtl.GSubDetailID LEFT OUTER JOIN
		 tblSubDetailGroup AS Sdtl_1 ON Srd.GSubDetailID5 = Sdtl_1.GSubDetailID LEFT OUTER JOIN
		 tblSubDetailGroup AS Sdtl_2 ON Srd.GSubDetailID6 = Sdtl_2.GSubDetailID INNER JOIN 
			 (SELECT * FROM [View_Sanadrad] WHERE ArticleTypeCode = 0 AND GSanadID IN (SELECT GSanadID FROM #tmpSnd)) AS VC ON VC.GSanadID = Srd.GSanadID
	WHERE Snd.FinancialYear = @FinancialYear AND Snd.SanadDate BETWEEN @FromDate AND @ToDate AND Snd.OperKind IN (101, 110) AND Srd.ArticleTypeCode = 1

	DROP TABLE #tmpSnd
END";

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = strSqlText;
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            DataSet ds = DpaConnectionManager.ExecuteDataset(cmd);
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return ds;
        }

        /// <summary>
        /// Finds lines dated exactly SanadDate for one account and an exact sub-detail triple.
        /// ISNULL compares NULL sub-detail columns as Guid.Empty, so Guid.Empty for GTafzilID5
        /// matches lines with no level-5 value, while a real id matches only that id. Only account,
        /// sub-detail, description and amount fields are mapped.
        /// </summary>
        public static List<SanadradModel> SelectByData(string SanadDate, Guid GAccID, Guid GTafzilID, Guid GTafzilID5, Guid GTafzilID6, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT * FROM View_Sanadrad
WHERE SanadDate = @SanadDate
	AND GAccID = @GAccID 
	AND ISNULL(GSubDetailID , '00000000-0000-0000-0000-000000000000') = @GSubDetailID  
	AND ISNULL(GSubDetailID5, '00000000-0000-0000-0000-000000000000') = @GSubDetailID5 
	AND ISNULL(GSubDetailID6, '00000000-0000-0000-0000-000000000000') = @GSubDetailID6";
            cmd.Parameters.AddWithValue("@SanadDate", SanadDate);
            cmd.Parameters.AddWithValue("@GAccID", GAccID);
            cmd.Parameters.AddWithValue("@GSubDetailID", GTafzilID);
            cmd.Parameters.AddWithValue("@GSubDetailID5", GTafzilID5);
            cmd.Parameters.AddWithValue("@GSubDetailID6", GTafzilID6);
            IDataReader iDataReader = cmd.ExecuteReader();
            List<SanadradModel> lst = new List<SanadradModel>();
            while (iDataReader.Read())
            {
                SanadradModel sanadradmodel = new SanadradModel();
                #region
                if (iDataReader["GAccID"] != DBNull.Value) sanadradmodel.GAccID = new Guid(iDataReader["GAccID"].ToString());
                sanadradmodel.AccCode = iDataReader["AccCode"].ToString();
                sanadradmodel.AccName = iDataReader["AccName"].ToString();
                if (iDataReader["GSubDetailID"] != DBNull.Value) sanadradmodel.GSubDetailID = new Guid(iDataReader["GSubDetailID"].ToString());
                sanadradmodel.SubDetailCode = iDataReader["SubDetailCode"].ToString();
                sanadradmodel.SubDetailName = iDataReader["SubDetailName"].ToString();
                if (iDataReader["GSubDetailID5"] != DBNull.Value) sanadradmodel.GSubDetailID5 = new Guid(iDataReader["GSubDetailID5"].ToString());
                sanadradmodel.SubDetailCode5 = iDataReader["SubDetailCode5"].ToString();
                sanadradmodel.SubDetailName5 = iDataReader["SubDetailName5"].ToString();
                if (iDataReader["GSubDetailID6"] != DBNull.Value) sanadradmodel.GSubDetailID6 = new Guid(iDataReader["GSubDetailID6"].ToString());
                sanadradmodel.SubDetailCode6 = iDataReader["SubDetailCode6"].ToString();
                sanadradmodel.SubDetailName6 = iDataReader["SubDetailName6"].ToString();
                sanadradmodel.Description = iDataReader["Description"].ToString();
                if (iDataReader["Debit"] != DBNull.Value) sanadradmodel.Debit = decimal.Parse(iDataReader["Debit"].ToString());
                if (iDataReader["Credit"] != DBNull.Value) sanadradmodel.Credit = decimal.Parse(iDataReader["Credit"].ToString());
                #endregion
                lst.Add(sanadradmodel);
            }
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lst;
        }

        public static List<SanadradModel> SelectAllForLookup(int FinancialYear, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT DISTINCT GAccID, AccCode, AccName, GSubDetailID, SubDetailCode, SubDetailName, GSubDetailID5, SubDetailCode5, SubDetailName5, GSubDetailID6, SubDetailCode6, SubDetailName6
FROM View_Sanadrad 
WHERE FinancialYear = @FinancialYear 
    AND (GSubDetailID IS NULL OR GSubDetailID IN (SELECT GSubDetailID FROM dbo.fun_DetailGroup(@GuCode)))
ORDER BY AccCode, SubDetailCode, SubDetailCode5, SubDetailCode6";
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            IDataReader iDataReader = cmd.ExecuteReader();
            List<SanadradModel> lst = new List<SanadradModel>();
            while (iDataReader.Read())
            {
                SanadradModel sanadradmodel = new SanadradModel();
                #region
                if (iDataReader["GAccID"] != DBNull.Value) sanadradmodel.GAccID = new Guid(iDataReader["GAccID"].ToString());
                sanadradmodel.AccCode = iDataReader["AccCode"].ToString();
                sanadradmodel.AccName = iDataReader["AccName"].ToString();
                if (iDataReader["GSubDetailID"] != DBNull.Value) sanadradmodel.GSubDetailID = new Guid(iDataReader["GSubDetailID"].ToString());
                sanadradmodel.SubDetailCode = iDataReader["SubDetailCode"].ToString();
                sanadradmodel.SubDetailName = iDataReader["SubDetailName"].ToString();
                if (iDataReader["GSubDetailID5"] != DBNull.Value) sanadradmodel.GSubDetailID5 = new Guid(iDataReader["GSubDetailID5"].ToString());
                sanadradmodel.SubDetailCode5 = iDataReader["SubDetailCode5"].ToString();
                sanadradmodel.SubDetailName5 = iDataReader["SubDetailName5"].ToString();
                if (iDataReader["GSubDetailID6"] != DBNull.Value) sanadradmodel.GSubDetailID6 = new Guid(iDataReader["GSubDetailID6"].ToString());
                sanadradmodel.SubDetailCode6 = iDataReader["SubDetailCode6"].ToString();
                sanadradmodel.SubDetailName6 = iDataReader["SubDetailName6"].ToString();
                #endregion
                lst.Add(sanadradmodel);
            }
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lst;
        }
        /// <summary>
        /// Sets ArticleTypeCode on one line by GSanadradID. It is the only method here that changes
        /// that column after insertion, since Update leaves it out of its SET list.
        /// </summary>
        public static void UpdateArticleType(Guid GSanadradID, int ArticleTypeCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "UPDATE [tblSanadrad] SET ArticleTypeCode = @ArticleTypeCode WHERE GSanadradID = @GSanadradID";
            cmd.Parameters.AddWithValue("@GSanadradID", GSanadradID);
            cmd.Parameters.AddWithValue("@ArticleTypeCode", ArticleTypeCode);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        #endregion
    }
}
