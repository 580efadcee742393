/*
 * Stores and queries TasvKartkhan records, each tied to a GKartkhanID and a financial year and,
 * optionally, to a GSanadID. Saves go through usp_TasvKartkhanUpsert. Single and list reads come
 * from View_TasvKartkhan and are mapped by ConvertDataRowToObject. Separate statements delete a
 * record, attach a GSanadID, compute the next AtfNo and answer existence checks. Each method
 * builds its command with DpaConnectionManager.ConfigureCommand from the optional connection,
 * transaction and database name, and passes that connection and the same transaction to
 * CloseConnection at the end.
 */
using JalnovoAccModel;
using DPA.CommonLibrary;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace CaldaNia
{
    public sealed class TasvKartkhanDAL
    {
        /// <summary>
        /// Maps the current reader row to a model. Guid and decimal columns are set only when they
        /// are not DBNull. Text and date columns are always assigned through ToString, so a NULL
        /// becomes an empty string, and dates stay as text.
        /// </summary>
        private static TasvKartkhanModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var TasvKartkhan = new TasvKartkhanModel();

            if (iDataReader["GTasvID"] != DBNull.Value)
                TasvKartkhan.GTasvID = new Guid(iDataReader["GTasvID"].ToString());
            if (iDataReader["GKartkhanID"] != DBNull.Value)
                TasvKartkhan.GKartkhanID = new Guid(iDataReader["GKartkhanID"].ToString());
            TasvKartkhan.TerminalNo = (iDataReader["TerminalNo"]).ToString();
            TasvKartkhan.KartkhanName = (iDataReader["KartkhanName"]).ToString();
            TasvKartkhan.TasvNo = (iDataReader["TasvNo"]).ToString();
            TasvKartkhan.AtfNo = (iDataReader["AtfNo"]).ToString();
            TasvKartkhan.TasvDate = (iDataReader["TasvDate"]).ToString();
            if (iDataReader["TasvPrice"] != DBNull.Value)
                TasvKartkhan.TasvPrice = decimal.Parse(iDataReader["TasvPrice"].ToString());
            TasvKartkhan.TasvCreatedDate = (iDataReader["TasvCreatedDate"]).ToString();
            if (iDataReader["TasvCreatedBy"] != DBNull.Value)
                TasvKartkhan.TasvCreatedBy = new Guid(iDataReader["TasvCreatedBy"].ToString());
            TasvKartkhan.TasvCreatedByName = (iDataReader["TasvCreatedByName"]).ToString();
            TasvKartkhan.TasvCreatedDate = (iDataReader["TasvCreatedDate"]).ToString();
            if (iDataReader["TasvUpdatedBy"] != DBNull.Value)
                TasvKartkhan.TasvUpdatedBy = new Guid( iDataReader["TasvUpdatedBy"].ToString());
            TasvKartkhan.TasvUpdatedByName = (iDataReader["TasvUpdatedByName"]).ToString();
            TasvKartkhan.TasvUpdatedDate = (iDataReader["TasvUpdatedDate"]).ToString();
            // FinancialYear has no DBNull check, so the view must return a value for every row; a
            // NULL would reach int.Parse as an empty string and throw a FormatException.
            TasvKartkhan.FinancialYear = int.Parse(iDataReader["FinancialYear"].ToString());
            if (iDataReader["GSanadID"] != DBNull.Value)
                TasvKartkhan.GSanadID = new Guid(iDataReader["GSanadID"].ToString());
            TasvKartkhan.SanadNo = (iDataReader["SanadNo"]).ToString();

            return TasvKartkhan;
        }

        /// <summary>
        /// Sends the model to usp_TasvKartkhanUpsert with GTasvID included, so the procedure
        /// decides whether a row is added or changed. The key it returns as the first column of its
        /// first row is parsed back into a Guid. GSanadID is not sent here; UpdateSanadID sets it
        /// separately.
        /// </summary>
        public static Guid Upsert(TasvKartkhanModel TasvKartkhan, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand Command1 = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            Command1.CommandText = "usp_TasvKartkhanUpsert";
            Command1.CommandType = CommandType.StoredProcedure;

            Command1.Parameters.AddWithValue("@GTasvID", TasvKartkhan.GTasvID);
            Command1.Parameters.AddWithValue("@TasvNo", TasvKartkhan.TasvNo);
            Command1.Parameters.AddWithValue("@GKartkhanID", TasvKartkhan.GKartkhanID);
            Command1.Parameters.AddWithValue("@TasvDate", TasvKartkhan.TasvDate);
            Command1.Parameters.AddWithValue("@TasvDescription", TasvKartkhan.TasvDescription);
            Command1.Parameters.AddWithValue("@TasvCreatedBy", TasvKartkhan.TasvCreatedBy);
            Command1.Parameters.AddWithValue("@TasvCreatedDate", TasvKartkhan.TasvCreatedDate);
            Command1.Parameters.AddWithValue("@AtfNo", TasvKartkhan.AtfNo);
            Command1.Parameters.AddWithValue("@TasvUpdatedBy", TasvKartkhan.TasvUpdatedBy);
            Command1.Parameters.AddWithValue("@TasvUpdatedDate", TasvKartkhan.TasvUpdatedDate);
            Command1.Parameters.AddWithValue("@FinancialYear", TasvKartkhan.FinancialYear);
            Command1.Parameters.AddWithValue("@TasvPrice", TasvKartkhan.TasvPrice);

            Guid InsertedId = new Guid(Command1.ExecuteScalar().ToString());
            DpaConnectionManager.CloseConnection(Command1.Connection, sqlTran);
            return InsertedId;
        }

        /// <summary>
        /// Returns the model for one GTasvID, or null when the view has no such row; only the first
        /// row read is used.
        /// </summary>
        public static TasvKartkhanModel Select(Guid GTasvID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand Command1 = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            Command1.CommandText = "SELECT * FROM View_TasvKartkhan WHERE GTasvID = @GTasvID";

            Command1.Parameters.AddWithValue("@GTasvID", GTasvID);

            IDataReader iDataReader = Command1.ExecuteReader();

            TasvKartkhanModel item = null;
            if (iDataReader.Read())
                item = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(Command1.Connection, sqlTran);
            return item;
        }

        /// <summary>
        /// Lists one financial year's records, highest TasvNo first. A record is included when its
        /// TasvCreatedBy is one of the GuCode values that TUA_ChildUser lists under the given
        /// GuCode as ParentGuCode, or when TasvCreatedBy is NULL. Example: with FinancialYear 3 and
        /// a parent whose child rows name users A and B, the records from year 3 made by A, by B or
        /// by no one are returned. A record made by the parent itself appears only if TUA_ChildUser
        /// lists the parent under itself.
        /// </summary>
        public static List<TasvKartkhanModel> SelectAll(int FinancialYear, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand Command1 = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            Command1.CommandText = @"SELECT * FROM View_TasvKartkhan 
WHERE FinancialYear = @FinancialYear 
    AND (TasvCreatedBy IN (SELECT GuCode FROM TUA_ChildUser WHERE ParentGuCode = @ParentGuCode) OR TasvCreatedBy IS NULL)
ORDER BY TasvNo DESC";

            Command1.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            Command1.Parameters.AddWithValue("@ParentGuCode", GuCode);

            IDataReader iDataReader = Command1.ExecuteReader();

            List<TasvKartkhanModel> Items = new List<TasvKartkhanModel>();
            while (iDataReader.Read())
                Items.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(Command1.Connection, sqlTran);
            return Items;
        }

        /// <summary>
        /// This statement touches only TasvKartkhan; rows in TasvKartkhanDetail are deleted by
        /// TasvKartkhanDetailDAL.DeleteByTasvKartkhanID, not here.
        /// </summary>
        public static void Delete(Guid GTasvID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand Command1 = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            Command1.CommandText = "DELETE FROM TasvKartkhan WHERE GTasvID = @GTasvID";

            Command1.Parameters.AddWithValue("@GTasvID", GTasvID);

            Command1.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(Command1.Connection, sqlTran);
        }

        /// <summary>
        /// Writes GSanadID onto the record; an unknown GTasvID updates no row and raises no error.
        /// </summary>
        public static void UpdateSanadID(Guid GTasvID, Guid GSanadID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand Command1 = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            Command1.CommandText = "UPDATE TasvKartkhan SET GSanadID = @GSanadID WHERE GTasvID = @GTasvID";

            Command1.Parameters.AddWithValue("@GTasvID", GTasvID);
            Command1.Parameters.AddWithValue("@GSanadID", GSanadID);

            Command1.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(Command1.Connection, sqlTran);
        }

        /// <summary>
        /// Proposes the next AtfNo: the largest existing AtfNo read as a number, plus one,
        /// left-padded with zeros to six characters. Examples: a highest value of 000041 gives 42
        /// and returns 000042. An empty table makes MAX NULL, ISNULL turns it into 0, and the
        /// result is 000001. A highest value of 1234567 gives 1234568, because PadLeft only pads
        /// and never cuts.
        /// </summary>
        public static string GetTasvKartkhanAtfNo(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand Command1 = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            Command1.CommandText = @"SELECT ISNULL(MAX(CAST(AtfNo AS BIGINT)), 0) + 1 AS AtfNo FROM TasvKartkhan";

            // Default returned when the query yields no row or throws.
            string retVal = "000001";
            // Any exception, for instance an AtfNo that cannot be cast to BIGINT, is swallowed,
            // and the default is returned instead.
            try
            {
                IDataReader iDataReader = Command1.ExecuteReader();

                if (iDataReader.Read())
                    retVal = iDataReader["AtfNo"].ToString().PadLeft(6, '0');

                iDataReader.Dispose();
                iDataReader.Close();
            }
            catch
            {
            }

            DpaConnectionManager.CloseConnection(Command1.Connection, sqlTran);
            return retVal;
        }

        /// <summary>
        /// Tells whether a record already exists for this GKartkhanID on exactly this TasvDate
        /// text. ExecuteScalar gives null when no row matches and 1 otherwise, so the string
        /// comparison yields true only for a match.
        /// </summary>
        public static bool SelectByData(Guid GKartkhanID, string TasvDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand Command1 = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            Command1.CommandText = "SELECT TOP 1 1 FROM TasvKartkhan WHERE GKartkhanID = @GKartkhanID AND TasvDate = @TasvDate";

            Command1.Parameters.AddWithValue("@GKartkhanID", GKartkhanID);
            Command1.Parameters.AddWithValue("@TasvDate", TasvDate);

            object retData = Command1.ExecuteScalar();
            DpaConnectionManager.CloseConnection(Command1.Connection, sqlTran);
            if (retData != null && retData.ToString() == "1")
                return true;
            else
                return false;
        }

        /// <summary>
        /// Same existence check as SelectByData, but on GKartkhanID alone: it returns true once any
        /// record refers to it, whatever its date or year.
        /// </summary>
        public static bool HasGardesh(Guid GKartkhanID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand Command1 = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            Command1.CommandText = "SELECT TOP 1 1 FROM TasvKartkhan WHERE GKartkhanID = @GKartkhanID";

            Command1.Parameters.AddWithValue("@GKartkhanID", GKartkhanID);

            object retData = Command1.ExecuteScalar();
            DpaConnectionManager.CloseConnection(Command1.Connection, sqlTran);
            if (retData != null && retData.ToString() == "1")
                return true;
            else
                return false;
        }
    }
}
