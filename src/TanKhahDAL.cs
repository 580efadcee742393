/*
 * Stores and reads TanKhah records, each holding a name, a FirstPrice and an account ID plus three
 * GTafzil IDs. Insert and Update call stored procedures, and the other queries are inline SQL over
 * the TanKhah table, View_Tankhah and TankhahCost. Two mappers turn view rows into TanKhahModel:
 * ConvertDataRowToObject serves Select and SelectAll, and ConvertDataRowToObjectNew, used by
 * SelectNew, also fills GCompanyID. DuplicateCode and SelectByGTankhahID are existence probes that
 * report whether their query returns any row. InsertInOtherDB bypasses DorsanexConnectionManager,
 * opening its own connection to another database and copying a record there.
 */
using JalnovoAccModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace CaldaNia
{
    public sealed class TanKhahDAL
    {
        #region Constructors

        /// <summary>
        /// Private and empty so the class cannot be instantiated; all of its members are static.
        /// </summary>
        private TanKhahDAL()
        {
        }

        #endregion Constructors

        #region Methods

        private static TanKhahModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            TanKhahModel objectReturn = new TanKhahModel();
            // TankhahID, GTankhahID and FirstPrice are parsed without a DBNull check, so a NULL in
            // any of them throws. FirstPrice goes through decimal.Parse on its text form, which
            // follows the current culture.
            objectReturn.TankhahID = int.Parse(iDataReader["TankhahID"].ToString());
            objectReturn.GTankhahID = new Guid(iDataReader["GTankhahID"].ToString());
            objectReturn.TankhahName = iDataReader["TankhahName"].ToString();
            objectReturn.AccCode = iDataReader["AccCode"].ToString();
            objectReturn.AccName = iDataReader["AccName"].ToString();
            objectReturn.TafzilCode = iDataReader["TafzilCode"].ToString();
            objectReturn.TafzilCode5 = iDataReader["TafzilCode5"].ToString();
            objectReturn.TafzilCode6 = iDataReader["TafzilCode6"].ToString();
            objectReturn.FirstPrice = decimal.Parse(iDataReader["FirstPrice"].ToString());

            // The account and GTafzil IDs are optional and keep the model's defaults when NULL.
            // GCompanyID is not read by this mapper.
            if (iDataReader["GAccID"] != DBNull.Value) objectReturn.GAccID = new Guid(iDataReader["GAccID"].ToString());
            if (iDataReader["GTafzilID"] != DBNull.Value) objectReturn.GTafzilID = new Guid(iDataReader["GTafzilID"].ToString());
            if (iDataReader["GTafzilID5"] != DBNull.Value) objectReturn.GTafzilID5 = new Guid(iDataReader["GTafzilID5"].ToString());
            if (iDataReader["GTafzilID6"] != DBNull.Value) objectReturn.GTafzilID6 = new Guid(iDataReader["GTafzilID6"].ToString());

            return objectReturn;
        }

        /// <summary>
        /// Returns the GUID that usp_TanKhahInsert yields as the first column of its first row. A
        /// procedure that returns no row makes ExecuteScalar give null, and the ToString call then
        /// throws.
        /// </summary>
        public static Guid Insert(string tankhahName, decimal firstPrice, Guid GaccID, Guid GtafzilID, Guid GtafzilID5, Guid GtafzilID6, Guid gCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "usp_TanKhahInsert";
            sqlcmd.CommandType = CommandType.StoredProcedure;
            sqlcmd.Parameters.AddWithValue("@TankhahName", tankhahName);
            sqlcmd.Parameters.AddWithValue("@FirstPrice", firstPrice);
            sqlcmd.Parameters.AddWithValue("@GAccID", GaccID);
            sqlcmd.Parameters.AddWithValue("@GTafzilID", GtafzilID);
            sqlcmd.Parameters.AddWithValue("@GTafzilID5", GtafzilID5);
            sqlcmd.Parameters.AddWithValue("@GTafzilID6", GtafzilID6);
            sqlcmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            Guid gTankhahID = new Guid(sqlcmd.ExecuteScalar().ToString());
            return gTankhahID;
        }

        /// <summary>
        /// The using block disposes the reader on both exits. The method returns the first matching
        /// row mapped without GCompanyID, or null when none matches.
        /// </summary>
        public static TanKhahModel Select(Guid GtankhahID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sqlStr = "Select * From View_Tankhah Where GTankhahID = @GTankhahID";
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = sqlStr;
            sqlcmd.Parameters.AddWithValue("@GTankhahID", GtankhahID);
            using (IDataReader iDataReader = sqlcmd.ExecuteReader())
            if (iDataReader.Read())
                return ConvertDataRowToObject(iDataReader);
            return null;
        }

        /// <summary>
        /// With no WHERE clause, every row of View_Tankhah is returned whatever its company. The
        /// reader is disposed once the loop ends.
        /// </summary>
        public static List<TanKhahModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sqlStr = "Select * From View_Tankhah";
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = sqlStr;
            List<TanKhahModel> lstReturn = new List<TanKhahModel>();
            using (IDataReader iDataReader = sqlcmd.ExecuteReader())
            while (iDataReader.Read())
                lstReturn.Add(ConvertDataRowToObject(iDataReader));
            return lstReturn;
        }

        /// <summary>
        /// Every editable field is sent together, so unchanged values must be passed as well.
        /// GCompanyID is not among the parameters.
        /// </summary>
        public static void Update(Guid GtankhahID, string tankhahName, decimal firstPrice, Guid GaccID, Guid GtafzilID, Guid GtafzilID5, Guid GtafzilID6, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "usp_TanKhahUpdate";
            sqlcmd.CommandType = CommandType.StoredProcedure;
            sqlcmd.Parameters.AddWithValue("@GTankhahID", GtankhahID);
            sqlcmd.Parameters.AddWithValue("@TankhahName", tankhahName);
            sqlcmd.Parameters.AddWithValue("@FirstPrice", firstPrice);
            sqlcmd.Parameters.AddWithValue("@GAccID", GaccID);
            sqlcmd.Parameters.AddWithValue("@GTafzilID", GtafzilID);
            sqlcmd.Parameters.AddWithValue("@GTafzilID5", GtafzilID5);
            sqlcmd.Parameters.AddWithValue("@GTafzilID6", GtafzilID6);

            sqlcmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Deletes straight from TanKhah by GUID; an ID that matches no row affects nothing and
        /// raises no error. SelectByGTankhahID reports whether TankhahCost rows still point to the
        /// record.
        /// </summary>
        public static void Delete(Guid GtankhahID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sqlStr = "Delete From TanKhah Where GTankhahID = @GTankhahID";
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = sqlStr;
            sqlcmd.Parameters.AddWithValue("@GTankhahID", GtankhahID);
            sqlcmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Runs the same lookup as Select but maps the row with ConvertDataRowToObjectNew, so the
        /// returned model also carries GCompanyID when the view supplies it. It returns null when
        /// no row matches.
        /// </summary>
        public static TanKhahModel SelectNew(Guid GtankhahID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "SELECT * From View_TanKhah WHERE (GTankhahID = @GTankhahID)";
            sqlcmd.Parameters.AddWithValue("@GTankhahID", GtankhahID);
            using (IDataReader iDataReader = sqlcmd.ExecuteReader())
            if (iDataReader.Read())
                return ConvertDataRowToObjectNew(iDataReader);
            return null;
        }

        /// <summary>
        /// Reads the same columns as ConvertDataRowToObject in a different order and adds a
        /// DBNull-guarded GCompanyID; the same three columns must be non-null.
        /// </summary>
        private static TanKhahModel ConvertDataRowToObjectNew(IDataReader iDataReader)
        {
            TanKhahModel objectReturn = new TanKhahModel();
            objectReturn.TankhahID = int.Parse(iDataReader["TankhahID"].ToString());
            objectReturn.GTankhahID = new Guid(iDataReader["GTankhahID"].ToString());
            objectReturn.TankhahName = iDataReader["TankhahName"].ToString();
            objectReturn.FirstPrice = decimal.Parse(iDataReader["FirstPrice"].ToString());
            if (iDataReader["GAccID"] != DBNull.Value) objectReturn.GAccID = new Guid(iDataReader["GAccID"].ToString());
            if (iDataReader["GTafzilID"] != DBNull.Value) objectReturn.GTafzilID = new Guid(iDataReader["GTafzilID"].ToString());
            if (iDataReader["GTafzilID5"] != DBNull.Value) objectReturn.GTafzilID5 = new Guid(iDataReader["GTafzilID5"].ToString());
            if (iDataReader["GTafzilID6"] != DBNull.Value) objectReturn.GTafzilID6 = new Guid(iDataReader["GTafzilID6"].ToString());
            objectReturn.AccName = iDataReader["AccName"].ToString();
            objectReturn.AccCode = iDataReader["AccCode"].ToString();
            objectReturn.TafzilCode = iDataReader["TafzilCode"].ToString();
            objectReturn.TafzilCode6 = iDataReader["TafzilCode6"].ToString();
            objectReturn.TafzilCode5 = iDataReader["TafzilCode5"].ToString();
            if (iDataReader["GCompanyID"] != DBNull.Value) objectReturn.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            return objectReturn;
        }

        /// <summary>
        /// Returns true when another TanKhah row carries the same account and all three GTafzil
        /// IDs. The row whose GTanKhahID equals the model's is excluded, so re-saving a record's
        /// own values does not count. ISNULL turns a NULL on either side into a fresh newid(),
        /// which never equals anything. For example, if the model has account A and GTafzil T, and
        /// another row holds A, T and NULL in GTafzilID5, that NULL becomes a new random GUID, the
        /// comparison fails and the row is not reported.
        /// </summary>
        public static bool DuplicateCode(TanKhahModel mdl, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = @"SELECT TOP 1 1 FROM TanKhah WHERE GTanKhahID <> ISNULL(@GTanKhahID, newid()) AND ISNULL(GAccId, newid()) = ISNULL(@GAccId, newid()) AND ISNULL(GTafzilID, newid())
                                = ISNULL(@GTafzilID, newid()) AND ISNULL(GTafzilID5, newid()) = ISNULL(@GTafzilID5, newid()) AND ISNULL(GTafzilID6, newid()) = ISNULL(@GTafzilID6, newid())";
            sqlcmd.Parameters.AddWithValue("@GTankhahID", mdl.GTankhahID);
            sqlcmd.Parameters.AddWithValue("@GAccId", mdl.GAccID);
            sqlcmd.Parameters.AddWithValue("@GTafzilID", mdl.GTafzilID);
            sqlcmd.Parameters.AddWithValue("@GTafzilID5", mdl.GTafzilID5);
            sqlcmd.Parameters.AddWithValue("@GTafzilID6", mdl.GTafzilID6);
            // TOP 1 1 stops at the first hit; Read returns true if a row came back. The using
            // block disposes the reader after the value is taken.
            using (IDataReader iDataReader = sqlcmd.ExecuteReader())
            return iDataReader.Read();
        }

        /// <summary>
        /// Despite its name, this method only reports whether at least one TankhahCost row
        /// references the given GTankhahID; it returns no model.
        /// </summary>
        public static bool SelectByGTankhahID(Guid GTankhahID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "SELECT TOP 1 1 FROM [TankhahCost] WHERE [GTankhahID] = @GTankhahID";
            sqlcmd.Parameters.AddWithValue("@GTankhahID", GTankhahID);
            using (IDataReader iDataReader = sqlcmd.ExecuteReader())
            return iDataReader.Read();
        }

        /// <summary>
        /// این متد برای سینک دیتابیس ها با هم نوشته شده است. این متد برای یک شرکت معینی کاربرد ندارد
        /// </summary>
        public static void InsertInOtherDB(TanKhahModel Tankhah, string DestinationSqlConnectionString)
        {
            // Inserts only when no TanKhah row with this GUID exists in the target database. With
            // the ELSE branch commented out, an existing row is left untouched, so calling this
            // repeatedly with the same record has no further effect. TankhahID is not in the
            // column list.
            string strQuerry = @"IF NOT EXISTS (SELECT TOP 1 1 FROM TanKhah WHERE GTanKhahID = @GTanKhahID)
BEGIN
    INSERT INTO [TanKhah] ([GTanKhahID], [TankhahName], [FirstPrice], [GAccID], [GTafzilID], [GTafzilID5], [GTafzilID6], [GCompanyID])
	               VALUES (@GTanKhahID, @TankhahName, @FirstPrice, @GAccID, @GTafzilID, @GTafzilID5, @GTafzilID6, @GCompanyID)
END
--ELSE
--BEGIN
--    UPDATE [TanKhah] SET
--	    [TankhahName] = @TankhahName, [FirstPrice] = @FirstPrice, [GAccID] = @GAccID, [GTafzilID] = @GTafzilID, 
--        [GTafzilID5] = @GTafzilID5, [GTafzilID6] = @GTafzilID6, [GCompanyID] = @GCompanyID
--WHERE [GTankhahID] = @GTankhahID
--END";
            // This connection is created from the destination string, not taken from
            // DorsanexConnectionManager, and no transaction is involved.
            SqlConnection sqlcon = new SqlConnection(DestinationSqlConnectionString);
            SqlCommand sqlcmd = sqlcon.CreateCommand();
            sqlcmd.CommandText = strQuerry;
            // The connection is opened before the parameters are added; the order does not matter
            // because nothing is sent to the server until ExecuteNonQuery runs.
            sqlcon.Open();
            sqlcmd.Parameters.AddWithValue("@GTankhahID", Tankhah.GTankhahID);
            sqlcmd.Parameters.AddWithValue("@TankhahName", Tankhah.TankhahName);
            sqlcmd.Parameters.AddWithValue("@FirstPrice", Tankhah.FirstPrice);
            sqlcmd.Parameters.AddWithValue("@GAccID", Tankhah.GAccID);
            sqlcmd.Parameters.AddWithValue("@GTafzilID", Tankhah.GTafzilID);
            sqlcmd.Parameters.AddWithValue("@GTafzilID5", Tankhah.GTafzilID5);
            sqlcmd.Parameters.AddWithValue("@GTafzilID6", Tankhah.GTafzilID6);
            sqlcmd.Parameters.AddWithValue("@gCompanyID", Tankhah.GCompanyID);
            sqlcmd.ExecuteNonQuery();
            // Close is reached only when ExecuteNonQuery succeeds.
            sqlcon.Close();
        }

        #endregion Methods
    }
}
