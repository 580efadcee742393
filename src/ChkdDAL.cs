/*
 * Loads and updates check records in SQL Server and turns reader rows into ChkdModel objects. Each
 * public method gets a command from DpaConnectionManager.ConfigureCommand, using the optional
 * connection, transaction and database name it was given. It runs its SQL, then passes the
 * command's connection and the same transaction to DpaConnectionManager.CloseConnection. Select
 * and SelectAll_Kharj read rows and map each one through ConvertDataRowToObject, while UpdateSayad
 * writes four columns of one row. The two private mappers only read the reader's current row, so
 * the caller must already have called Read and got true.
 */
#region

using System;
using System.Collections.Generic;
using JalnovoAccModel;
using UserAccessModel;
using System.Data;
using System.Data.SqlClient;
using DPA.CommonLibrary;


#endregion

namespace CaldaNia
{
    public sealed partial class ChkdDAL
    {
        #region Private Methods

        /// <summary>
        /// Builds one ChkdModel from the current row by reading columns by name, so the result set
        /// must contain every column named here or the reader's indexer fails. Nullable columns are
        /// handled in two ways. Some are compared with DBNull.Value and others by whether ToString
        /// gives an empty string, and since DBNull.Value.ToString() is empty, both ways skip NULLs.
        /// The empty-string test also skips a text column that holds an empty string. Columns
        /// copied with plain ToString turn NULL into an empty string, so string properties are
        /// never null from this method.
        /// </summary>
        private static ChkdModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            ChkdModel objInfo = new ChkdModel();
            // GChkdID is read without a null check: a NULL id becomes an empty string, and new
            // Guid("") throws FormatException, so every row must carry an id.
            objInfo.GChkdID = new Guid(iDataReader["GChkdID"].ToString());
            objInfo.CheckNo = iDataReader["CheckNo"].ToString();
            objInfo.SarDate = iDataReader["SarDate"].ToString();
            objInfo.OrginalSarDate = iDataReader["OrginalSarDate"].ToString();
            // Integers go through their text form; for example, a MaxRowId of 7 becomes "7" and
            // parses back to 7. When the column is NULL the property keeps the value the model's
            // constructor gave it.
            if (iDataReader["MaxRowId"] != DBNull.Value)
                objInfo.MaxRowId = Int32.Parse(iDataReader["MaxRowId"].ToString());
            if (iDataReader["RowId"] != DBNull.Value)
                objInfo.RowId = Int32.Parse(iDataReader["RowId"].ToString());
            // The decimal is formatted with ToString and read back with Decimal.Parse, both under
            // the current culture, so they use the same separators. A price of 1500.25 round-trips
            // as 1500.25.
            if (iDataReader["CheckPrice"].ToString() != string.Empty)
                objInfo.CheckPrice = Decimal.Parse(iDataReader["CheckPrice"].ToString());

            objInfo.CheckFor = iDataReader["CheckFor"].ToString();
            objInfo.CheckSubject = iDataReader["CheckSubject"].ToString();
            objInfo.DaryaftDate = iDataReader["DaryaftDate"].ToString();
            if (iDataReader["GOperID"].ToString() != string.Empty)
                objInfo.GOperID = new Guid(iDataReader["GOperID"].ToString());
            if (iDataReader["OperKind"].ToString() != string.Empty)
                objInfo.OperKind = Byte.Parse(iDataReader["OperKind"].ToString());
            // DaryaftTypeCode starts at 1 so that a NULL or empty column still leaves 1. A present
            // value replaces it through Byte.Parse, which throws OverflowException above 255.
            objInfo.DaryaftTypeCode = 1;
            if (iDataReader["DaryaftTypeCode"].ToString() != string.Empty)
                objInfo.DaryaftTypeCode = Byte.Parse(iDataReader["DaryaftTypeCode"].ToString());
            objInfo.CheckStatus = iDataReader["CheckStatus"].ToString();
            // EndStatusCode is always set to an empty string here and is never read from the row.
            objInfo.EndStatusCode = "";
            objInfo.HesabNo = (iDataReader["HesabNo"].ToString());
            objInfo.BackNumber = (iDataReader["BackNumber"].ToString());
            objInfo.BranchName = (iDataReader["BranchName"].ToString());
            objInfo.DarJarDate = (iDataReader["DarJarDate"].ToString());
            objInfo.VosolDate = (iDataReader["VosolDate"].ToString());
            objInfo.NaghdDate = (iDataReader["NaghdDate"].ToString());
            objInfo.VakhastFromBankDate = (iDataReader["VakhastFromBankDate"].ToString());
            objInfo.VakhastFromCustomerDate = (iDataReader["VakhastFromCustomerDate"].ToString());
            objInfo.ReturnToCustomerDate = (iDataReader["ReturnToCustomerDate"].ToString());
            objInfo.ReturnFromCustomerDate = (iDataReader["ReturnFromCustomerDate"].ToString());
            objInfo.CashDate = (iDataReader["CashDate"].ToString());
            objInfo.LockDate = (iDataReader["LockDate"].ToString());
            // Each sub-detail group is read as an optional Guid plus a code and a name in text. A
            // NULL id leaves the Guid property unset, while its code and name still become empty
            // strings.
            if (iDataReader["GSubDetailId_Dar"] != DBNull.Value)
                objInfo.GSubDetailId_Dar = new Guid(iDataReader["GSubDetailId_Dar"].ToString());
            objInfo.SubDetailCode_Dar = iDataReader["SubDetailCode_Dar"].ToString();
            objInfo.SubDetailName_Dar = iDataReader["SubDetailName_Dar"].ToString();
            if (iDataReader["GSubDetailId5_Dar"] != DBNull.Value)
                objInfo.GSubDetailId5_Dar = new Guid(iDataReader["GSubDetailId5_Dar"].ToString());
            objInfo.SubDetailCode5_Dar = iDataReader["SubDetailCode5_Dar"].ToString();
            objInfo.SubDetailName5_Dar = iDataReader["SubDetailName5_Dar"].ToString();
            if (iDataReader["GSubDetailId6_Dar"] != DBNull.Value)
                objInfo.GSubDetailId6_Dar = new Guid(iDataReader["GSubDetailId6_Dar"].ToString());
            objInfo.SubDetailCode6_Dar = iDataReader["SubDetailCode6_Dar"].ToString();
            objInfo.SubDetailName6_Dar = iDataReader["SubDetailName6_Dar"].ToString();
            if (iDataReader["GSubDetailId_Par"] != DBNull.Value)
                objInfo.GSubDetailId_Par = new Guid(iDataReader["GSubDetailId_Par"].ToString());
            objInfo.SubDetailCode_Par = iDataReader["SubDetailCode_Par"].ToString();
            objInfo.SubDetailName_Par = iDataReader["SubDetailName_Par"].ToString();
            //cash
            if (iDataReader["GCashID"].ToString() != string.Empty)
            {
                // The cash block runs only when GCashID is present. It fills both the flat GCashID
                // and CashName properties and the nested Cash object, so both views of the cash
                // hold the same values.
                objInfo.GCashID = new Guid(iDataReader["GCashID"].ToString());
                if (iDataReader["GAccDarID"] != DBNull.Value)
                    objInfo.Cash.GAccDarID = new Guid(iDataReader["GAccDarID"].ToString());
                // The GAccID column is read here into Cash.GAccID and again in the account block
                // into AccountNo.GAccID. When a row has both a cash and an account, both
                // properties get the same Guid.
                if (iDataReader["GAccID"] != DBNull.Value)
                    objInfo.Cash.GAccID = new Guid(iDataReader["GAccID"].ToString());
                objInfo.Cash.GCashID = new Guid(iDataReader["GCashID"].ToString());
                objInfo.Cash.CashName = iDataReader["CashName"].ToString();
                objInfo.CashName = iDataReader["CashName"].ToString();

                if (iDataReader["GDarTafzilID"] != DBNull.Value)
                    objInfo.Cash.GDarTafzilID = new Guid(iDataReader["GDarTafzilID"].ToString());

                if (iDataReader["GDarTafzilID5"] != DBNull.Value)
                    objInfo.Cash.GDarTafzilID5 = new Guid(iDataReader["GDarTafzilID5"].ToString());

                if (iDataReader["GDarTafzilID6"] != DBNull.Value)
                    objInfo.Cash.GDarTafzilID6 = new Guid(iDataReader["GDarTafzilID6"].ToString());

                if (iDataReader["GTafzilID"] != DBNull.Value)
                    objInfo.Cash.GTafzilID = new Guid(iDataReader["GTafzilID"].ToString());

                if (iDataReader["GTafzilID5"] != DBNull.Value)
                    objInfo.Cash.GTafzilID5 = new Guid(iDataReader["GTafzilID5"].ToString());

                if (iDataReader["GTafzilID6"] != DBNull.Value)
                    objInfo.Cash.GTafzilID6 = new Guid(iDataReader["GTafzilID6"].ToString());

                // The Vakh columns are read only by this mapper; the report mapper does not read
                // them.
                if (iDataReader["GAccVakhId"] != DBNull.Value)
                    objInfo.Cash.GAccVakhId = new Guid(iDataReader["GAccVakhId"].ToString());

                if (iDataReader["GVakhTafzilId"] != DBNull.Value)
                    objInfo.Cash.GVakhTafzilId = new Guid(iDataReader["GVakhTafzilId"].ToString());

                if (iDataReader["GVakhTafzilId6"] != DBNull.Value)
                    objInfo.Cash.GVakhTafzilId6 = new Guid(iDataReader["GVakhTafzilId6"].ToString());
            }



            // Like the ids above, GParID and GDarJarID are set only when their columns are
            // non-empty, and they are independent of the cash and account blocks.
            if (iDataReader["GParID"].ToString() != string.Empty)
                objInfo.GParID = new Guid(iDataReader["GParID"].ToString());
            if (iDataReader["GDarJarID"].ToString() != string.Empty)
                objInfo.GDarJarID = new Guid(iDataReader["GDarJarID"].ToString());


            // The account block runs only when GAccountId is present. It mirrors the cash block:
            // the flat GAccountId and AccountName are filled together with the nested AccountNo
            // object.
            if (iDataReader["GAccountId"].ToString() != string.Empty)
            {
                objInfo.GAccountId = new Guid(iDataReader["GAccountId"].ToString());
                if (iDataReader["GAccID"] != DBNull.Value)
                    objInfo.AccountNo.GAccID = new Guid(iDataReader["GAccID"].ToString());

                if (iDataReader["GAccountId"] != DBNull.Value)
                    objInfo.AccountNo.GAccountId = new Guid(iDataReader["GAccountId"].ToString());

                objInfo.AccountNo.AccountName = iDataReader["AccountName"].ToString();
                objInfo.AccountName = iDataReader["AccountName"].ToString();
                objInfo.AccountNo.AccountNo = iDataReader["AccountNo"].ToString();
                if (iDataReader["GAccSubDetailID4"] != DBNull.Value)
                    objInfo.AccountNo.GAccSubDetailID4 = new Guid(iDataReader["GAccSubDetailID4"].ToString());

                if (iDataReader["GAccSubDetailID5"] != DBNull.Value)
                    objInfo.AccountNo.GAccSubDetailID5 = new Guid(iDataReader["GAccSubDetailID5"].ToString());

                if (iDataReader["GAccSubDetailID6"] != DBNull.Value)
                    objInfo.AccountNo.GAccSubDetailID6 = new Guid(iDataReader["GAccSubDetailID6"].ToString());

                // The bank and Darj ids and their sub-detail levels 4 to 6 are each set only when
                // their own column is not NULL, so any subset of them may be filled.
                if (iDataReader["GBankID"] != DBNull.Value)
                    objInfo.AccountNo.GBankID = new Guid(iDataReader["GBankID"].ToString());

                if (iDataReader["GBankSubDetailID4"] != DBNull.Value)
                    objInfo.AccountNo.GBankSubDetailID4 = new Guid(iDataReader["GBankSubDetailID4"].ToString());

                if (iDataReader["GBankSubDetailID5"] != DBNull.Value)
                    objInfo.AccountNo.GBankSubDetailID5 = new Guid(iDataReader["GBankSubDetailID5"].ToString());

                if (iDataReader["GBankSubDetailID6"] != DBNull.Value)
                    objInfo.AccountNo.GBankSubDetailID6 = new Guid(iDataReader["GBankSubDetailID6"].ToString());

                if (iDataReader["GDarjID"] != DBNull.Value)
                    objInfo.AccountNo.GDarjID = new Guid(iDataReader["GDarjID"].ToString());

                if (iDataReader["GDarjSubDetailID4"] != DBNull.Value)
                    objInfo.AccountNo.GDarjSubDetailID4 = new Guid(iDataReader["GDarjSubDetailID4"].ToString());

                if (iDataReader["GDarjSubDetailID5"] != DBNull.Value)
                    objInfo.AccountNo.GDarjSubDetailID5 = new Guid(iDataReader["GDarjSubDetailID5"].ToString());

                if (iDataReader["GDarjSubDetailID6"] != DBNull.Value)
                    objInfo.AccountNo.GDarjSubDetailID6 = new Guid(iDataReader["GDarjSubDetailID6"].ToString());
            }



            // A SQL bit arrives as a bool whose ToString is "True" or "False", which Boolean.Parse
            // accepts. A NULL leaves IsRegSayad as the constructor set it.
            if (iDataReader["IsRegSayad"] != DBNull.Value)
                objInfo.IsRegSayad = Boolean.Parse(iDataReader["IsRegSayad"].ToString());
            objInfo.SayadDate = (iDataReader["SayadDate"].ToString());
            objInfo.SayadPeygiriNo = (iDataReader["SayadPeygiriNo"].ToString());
            objInfo.SayadDesc = (iDataReader["SayadDesc"].ToString());

            // The owner fields and ChkdBabat are plain text copies, with NULL read as an empty
            // string.
            objInfo.OwnerNationalId = iDataReader["OwnerNationalId"].ToString();
            objInfo.OwnerMantaghe = iDataReader["OwnerMantaghe"].ToString();
            objInfo.OwnerChkdType = iDataReader["OwnerChkdType"].ToString();
            objInfo.ChkdBabat = iDataReader["ChkdBabat"].ToString();
            
            // The caller gets a new model for each row, so mapped rows share no state with one
            // another.
            return objInfo;

        }


        /// <summary>
        /// Maps a row from a narrower result set. It reads SarDate but not OrginalSarDate,
        /// MaxRowId, RowId, the later status dates, the Dar and Par sub-detail groups or the Vakh
        /// cash columns. It also reads SubDetailName, which the full mapper does not. Properties it
        /// does not read keep whatever the ChkdModel constructor sets, so a model from this method
        /// is not the same as one from ConvertDataRowToObject.
        /// </summary>
        private static ChkdModel ConvertDataRowToObject_Report(IDataReader iDataReader)
        {
            ChkdModel objInfo = new ChkdModel();

            objInfo.GChkdID = new Guid(iDataReader["GChkdID"].ToString());
            objInfo.CheckNo = iDataReader["CheckNo"].ToString();
            objInfo.SarDate = iDataReader["SarDate"].ToString();
            if (iDataReader["CheckPrice"].ToString() != string.Empty)
                objInfo.CheckPrice = Decimal.Parse(iDataReader["CheckPrice"].ToString());

            objInfo.CheckFor = iDataReader["CheckFor"].ToString();
            objInfo.CheckSubject = iDataReader["CheckSubject"].ToString();
            objInfo.DaryaftDate = iDataReader["DaryaftDate"].ToString();
            if (iDataReader["GOperID"].ToString() != string.Empty)
                objInfo.GOperID = new Guid(iDataReader["GOperID"].ToString());
            if (iDataReader["OperKind"].ToString() != string.Empty)
                objInfo.OperKind = Byte.Parse(iDataReader["OperKind"].ToString());
            // The same default as the full mapper applies: 1 unless the row supplies a type code.
            objInfo.DaryaftTypeCode = 1;
            if (iDataReader["DaryaftTypeCode"].ToString() != string.Empty)
                objInfo.DaryaftTypeCode = Byte.Parse(iDataReader["DaryaftTypeCode"].ToString());
            objInfo.EndStatusCode = "";
            objInfo.CheckStatus = iDataReader["CheckStatus"].ToString();
            objInfo.HesabNo = (iDataReader["HesabNo"].ToString());
            objInfo.BackNumber = (iDataReader["BackNumber"].ToString());
            objInfo.BranchName = (iDataReader["BranchName"].ToString());
            objInfo.DarJarDate = (iDataReader["DarJarDate"].ToString());
            objInfo.VosolDate = (iDataReader["VosolDate"].ToString());
            // SubDetailName is a single text column here, in place of the separate Dar and Par
            // sub-detail columns that the full mapper reads.
            objInfo.SubDetailName = (iDataReader["SubDetailName"].ToString());
            // The cash block matches the full mapper's, except that it stops after the Tafzil ids.
            if (iDataReader["GCashID"].ToString() != string.Empty)
            {
                objInfo.GCashID = new Guid(iDataReader["GCashID"].ToString());
                if (iDataReader["GAccDarID"] != DBNull.Value)
                    objInfo.Cash.GAccDarID = new Guid(iDataReader["GAccDarID"].ToString());
                if (iDataReader["GAccID"] != DBNull.Value)
                    objInfo.Cash.GAccID = new Guid(iDataReader["GAccID"].ToString());
                objInfo.Cash.GCashID = new Guid(iDataReader["GCashID"].ToString());
                objInfo.Cash.CashName = iDataReader["CashName"].ToString();
                objInfo.CashName = iDataReader["CashName"].ToString();

                if (iDataReader["GDarTafzilID"] != DBNull.Value)
                    objInfo.Cash.GDarTafzilID = new Guid(iDataReader["GDarTafzilID"].ToString());

                if (iDataReader["GDarTafzilID5"] != DBNull.Value)
                    objInfo.Cash.GDarTafzilID5 = new Guid(iDataReader["GDarTafzilID5"].ToString());

                if (iDataReader["GDarTafzilID6"] != DBNull.Value)
                    objInfo.Cash.GDarTafzilID6 = new Guid(iDataReader["GDarTafzilID6"].ToString());

                if (iDataReader["GTafzilID"] != DBNull.Value)
                    objInfo.Cash.GTafzilID = new Guid(iDataReader["GTafzilID"].ToString());

                if (iDataReader["GTafzilID5"] != DBNull.Value)
                    objInfo.Cash.GTafzilID5 = new Guid(iDataReader["GTafzilID5"].ToString());

                if (iDataReader["GTafzilID6"] != DBNull.Value)
                    objInfo.Cash.GTafzilID6 = new Guid(iDataReader["GTafzilID6"].ToString());


            }
            if (iDataReader["GParID"].ToString() != string.Empty)
                objInfo.GParID = new Guid(iDataReader["GParID"].ToString());
            if (iDataReader["GDarJarID"].ToString() != string.Empty)
                objInfo.GDarJarID = new Guid(iDataReader["GDarJarID"].ToString());
            if (iDataReader["GAccountId"].ToString() != string.Empty)
            {
                objInfo.GAccountId = new Guid(iDataReader["GAccountId"].ToString());
                // Unlike the full mapper, AccountNo.GAccID comes from GAccountNoAccID, so the
                // account's Guid does not depend on the cash's GAccID column.
                if (iDataReader["GAccountNoAccID"] != DBNull.Value)
                    objInfo.AccountNo.GAccID = new Guid(iDataReader["GAccountNoAccID"].ToString());

                if (iDataReader["GAccountId"] != DBNull.Value)
                    objInfo.AccountNo.GAccountId = new Guid(iDataReader["GAccountId"].ToString());

                objInfo.AccountNo.AccountName = iDataReader["AccountName"].ToString();
                objInfo.AccountName = iDataReader["AccountName"].ToString();
                objInfo.AccountNo.AccountNo = iDataReader["AccountNo"].ToString();
                if (iDataReader["GAccSubDetailID4"] != DBNull.Value)
                    objInfo.AccountNo.GAccSubDetailID4 = new Guid(iDataReader["GAccSubDetailID4"].ToString());

                if (iDataReader["GAccSubDetailID5"] != DBNull.Value)
                    objInfo.AccountNo.GAccSubDetailID5 = new Guid(iDataReader["GAccSubDetailID5"].ToString());

                if (iDataReader["GAccSubDetailID6"] != DBNull.Value)
                    objInfo.AccountNo.GAccSubDetailID6 = new Guid(iDataReader["GAccSubDetailID6"].ToString());

                if (iDataReader["GBankID"] != DBNull.Value)
                    objInfo.AccountNo.GBankID = new Guid(iDataReader["GBankID"].ToString());

                if (iDataReader["GBankSubDetailID4"] != DBNull.Value)
                    objInfo.AccountNo.GBankSubDetailID4 = new Guid(iDataReader["GBankSubDetailID4"].ToString());

                if (iDataReader["GBankSubDetailID5"] != DBNull.Value)
                    objInfo.AccountNo.GBankSubDetailID5 = new Guid(iDataReader["GBankSubDetailID5"].ToString());

                if (iDataReader["GBankSubDetailID6"] != DBNull.Value)
                    objInfo.AccountNo.GBankSubDetailID6 = new Guid(iDataReader["GBankSubDetailID6"].ToString());

                if (iDataReader["GDarjID"] != DBNull.Value)
                    objInfo.AccountNo.GDarjID = new Guid(iDataReader["GDarjID"].ToString());

                if (iDataReader["GDarjSubDetailID4"] != DBNull.Value)
                    objInfo.AccountNo.GDarjSubDetailID4 = new Guid(iDataReader["GDarjSubDetailID4"].ToString());

                if (iDataReader["GDarjSubDetailID5"] != DBNull.Value)
                    objInfo.AccountNo.GDarjSubDetailID5 = new Guid(iDataReader["GDarjSubDetailID5"].ToString());

                if (iDataReader["GDarjSubDetailID6"] != DBNull.Value)
                    objInfo.AccountNo.GDarjSubDetailID6 = new Guid(iDataReader["GDarjSubDetailID6"].ToString());
            }



            // The Sayad and owner columns are read the same way as in the full mapper, so these
            // fields are filled by both mappers.
            if (iDataReader["IsRegSayad"] != DBNull.Value)
                objInfo.IsRegSayad = Boolean.Parse(iDataReader["IsRegSayad"].ToString());
            objInfo.SayadDate = (iDataReader["SayadDate"].ToString());
            objInfo.SayadPeygiriNo = (iDataReader["SayadPeygiriNo"].ToString());
            objInfo.SayadDesc = (iDataReader["SayadDesc"].ToString());

            objInfo.OwnerNationalId = iDataReader["OwnerNationalId"].ToString();
            objInfo.OwnerMantaghe = iDataReader["OwnerMantaghe"].ToString();
            objInfo.OwnerChkdType = iDataReader["OwnerChkdType"].ToString();
            objInfo.ChkdBabat = iDataReader["ChkdBabat"].ToString();

            return objInfo;

        }


        #endregion

        #region Public Methods

        /// <summary>
        /// Loads one check by id. When no row matches, it returns a new, unfilled ChkdModel rather
        /// than null. Callers must therefore tell "not found" apart by the model's contents, not by
        /// a null test.
        /// </summary>
        public static ChkdModel Select(Guid GChkdID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // OUTER APPLY keeps the check even when tblTransChkd has no rows for it. In that case
            // MaxRowId is NULL and the mapper leaves it unset. With transaction rows whose RowId
            // values are 1, 2 and 3, MaxRowId is 3. RowId is fixed at 0 so the full mapper, which
            // requires that column, finds it.
            cmd.CommandText = @"SELECT View_Chkd.*, MaxRowId, 0 AS RowId
FROM View_Chkd OUTER APPLY (SELECT MAX(RowId) AS MaxRowId FROM tblTransChkd WHERE GChkdID = View_Chkd.GChkdID) AS Trns
WHERE GChkdId = @GChkdID";

            // AddWithValue infers the SQL type from the argument, so a Guid is sent as a
            // uniqueidentifier.
            cmd.Parameters.AddWithValue("@GChkdId", GChkdID);
            IDataReader objSqlDataReader = cmd.ExecuteReader();
            ChkdModel objInfo = new ChkdModel();
            // Only the first row is mapped; any further rows are left unread when the reader is
            // closed.
            if (objSqlDataReader.Read())
                objInfo = ConvertDataRowToObject(objSqlDataReader);
            // Closing the reader before handing back the connection lets a caller's open
            // connection run another command, in the same way as in SelectAll_Kharj.
            objSqlDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return objInfo;
        }


        /// <summary>
        /// Overwrites the four Sayad columns of one tblChkd row with the given values. The row
        /// count from ExecuteNonQuery is discarded, so an id that matches no row changes nothing
        /// and is not reported.
        /// </summary>
        public static void UpdateSayad(Guid GChkdID, bool IsRegSayad, string SayadDate, string SayadPeygiriNo, string SayadDesc, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"UPDATE tblChkd SET IsRegSayad = @IsRegSayad, SayadDate = @SayadDate, 
   SayadPeygiriNo = @SayadPeygiriNo, SayadDesc = @SayadDesc 
WHERE GChkdId = @GChkdID";

            cmd.Parameters.AddWithValue("@GChkdId", GChkdID);
            // The bool is sent as a bit, which the mappers later read back through Boolean.Parse.
            cmd.Parameters.AddWithValue("@IsRegSayad", IsRegSayad);
            cmd.Parameters.AddWithValue("@SayadDate", SayadDate);
            cmd.Parameters.AddWithValue("@SayadPeygiriNo", SayadPeygiriNo);
            cmd.Parameters.AddWithValue("@SayadDesc", SayadDesc);
            // When a transaction is passed in, the update is part of it, and committing it is left
            // to whoever owns that transaction.
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }


        /// <summary>
        /// Lists checks through a stored procedure filtered by GParId and OperKind. No matching
        /// rows gives an empty list, never null. Each row goes through the full mapper, so the
        /// procedure must return every column that mapper reads, including MaxRowId and RowId.
        /// </summary>
        public static List<ChkdModel> SelectAll_Kharj(byte OperKind, Guid GParId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_tblChkdSelectAll_Kharj";
            // With CommandType.StoredProcedure the CommandText is the procedure name, and the
            // parameters are bound by their names.
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GParId", GParId);
            cmd.Parameters.AddWithValue("@OperKind", OperKind);
            IDataReader objSqlDataReader = cmd.ExecuteReader();
            var list = new List<ChkdModel>();

            // Rows are mapped one at a time while the reader stays open. The whole result is
            // therefore held in memory before the connection is released.
            while (objSqlDataReader.Read())
                list.Add(ConvertDataRowToObject(objSqlDataReader));

            // The reader is closed before the connection is released, so a caller's connection
            // that stays open can run another command.
            objSqlDataReader.Close();
            // The transaction is passed along with the connection so that CloseConnection receives
            // the same arguments as in the other methods.
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return list;
        }

        #endregion
    }

}
