/*
 * Stores and queries Holidays rows, each tied to an owning user (GuCode), a creator, a date, a
 * time span and a status. Each method gets a command from DpaConnectionManager.ConfigureCommand
 * with the caller's optional connection and transaction, runs a stored procedure or inline SQL,
 * and hands the connection to CloseConnection. All four read methods share one SELECT that joins
 * Holidays to HoliStatus and twice to TUA_User, once for the creator (CreatedByName) and once for
 * the owner (uName). ConvertDataRowToObject relies on exactly those column names. Writes are
 * split: Update changes the row's content, UpdateStatus only its status and response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using JalnovoAccModel;
using System.Data.SqlClient;

namespace CaldaNia
{
    public sealed class HolidaysDAL
    {
        /// <summary>
        /// Maps the current reader row to a model using the column names of the shared joined
        /// SELECT, including CreatedByName, HoliStatusTitle and uName; a result lacking any of them
        /// makes the name lookup throw IndexOutOfRangeException.
        /// </summary>
        private static HolidaysModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            HolidaysModel obj = new HolidaysModel();

            if (iDataReader["HolidaysID"] != DBNull.Value)
                obj.HolidaysID = new Guid(iDataReader["HolidaysID"].ToString());
            // FinancialYear has no NULL check: DBNull.ToString() gives an empty string and
            // int.Parse("") throws FormatException, so the column must hold a value.
            obj.FinancialYear = int.Parse(iDataReader["FinancialYear"].ToString());
            obj.HoliDate = iDataReader["HoliDate"].ToString();
            obj.HoliDesc = iDataReader["HoliDesc"].ToString();
            obj.HoliCode = iDataReader["HoliCode"].ToString();
            // bool.Parse accepts the text a boxed Boolean prints, "True" or "False"; a NULL column
            // leaves IsHoliday at its default.
            if (iDataReader["IsHoliday"] != DBNull.Value)
                obj.IsHoliday = bool.Parse(iDataReader["IsHoliday"].ToString());
            if (iDataReader["GCreatedBy"] != DBNull.Value)
                obj.GCreatedBy = new Guid(iDataReader["GCreatedBy"].ToString());
            obj.CreatedByName = iDataReader["CreatedByName"].ToString();
            obj.CreatedDate = iDataReader["CreatedDate"].ToString();
            if (iDataReader["GCompanyID"] != DBNull.Value)
                obj.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            obj.FromTime = iDataReader["FromTime"].ToString();
            obj.ToTime = iDataReader["ToTime"].ToString();
            if (iDataReader["GuCode"] != DBNull.Value)
                obj.GuCode = new Guid(iDataReader["GuCode"].ToString());
            obj.uName = iDataReader["uName"].ToString();
            if (iDataReader["HoliStatusCode"] != DBNull.Value)
                obj.HoliStatusCode = int.Parse(iDataReader["HoliStatusCode"].ToString());
            obj.HoliStatusTitle = iDataReader["HoliStatusTitle"].ToString();
            obj.HoliRespond = iDataReader["HoliRespond"].ToString();

            return obj;
        }


        /// <summary>
        /// Inserts a row through usp_HolidaysInsert and parses the first column of the first
        /// returned row as a Guid. Unlike GiftKardexDAL.Insert, there is no Guid.Empty or null
        /// mapping, and HoliStatusCode and HoliRespond are not sent, so their starting values come
        /// from the procedure or the table.
        /// </summary>
        public static Guid Insert(HolidaysModel Holidays, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_HolidaysInsert";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@FinancialYear", Holidays.FinancialYear);
            cmd.Parameters.AddWithValue("@HoliDate", Holidays.HoliDate);
            cmd.Parameters.AddWithValue("@HoliCode", Holidays.HoliCode);
            cmd.Parameters.AddWithValue("@HoliDesc", Holidays.HoliDesc);
            cmd.Parameters.AddWithValue("@IsHoliday", Holidays.IsHoliday);
            cmd.Parameters.AddWithValue("@GCompanyID", Holidays.GCompanyID);
            cmd.Parameters.AddWithValue("@CreatedDate", Holidays.CreatedDate);
            cmd.Parameters.AddWithValue("@GCreatedBy", Holidays.GCreatedBy);
            cmd.Parameters.AddWithValue("@GuCode", Holidays.GuCode);
            cmd.Parameters.AddWithValue("@FromTime", Holidays.FromTime);
            cmd.Parameters.AddWithValue("@ToTime", Holidays.ToTime);

            Guid rowAffected = new Guid(Convert.ToString(cmd.ExecuteScalar()));
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return rowAffected;
        }


        /// <summary>
        /// Returns the row with this key plus creator name, owner name and status title, or null
        /// when none matches. All three joins are inner, so a row whose status or either user is
        /// missing from its lookup table is not found even though it exists.
        /// </summary>
        public static HolidaysModel Select(Guid HolidaysID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "SELECT hd.HolidaysID, hd.FinancialYear, hd.HoliDate, hd.IsHoliday, hd.HoliDesc, hd.GCreatedBy, hd.CreatedDate, hd.GCompanyID, hd.HoliCode, \r\n     hd.FromTime, hd.ToTime, hd.GuCode, hd.HoliStatusCode, hd.HoliRespond, tu.uName AS CreatedByName, hs.HoliStatusTitle, tuK.uName\r\nFROM dbo.Holidays AS hd INNER JOIN dbo.HoliStatus AS hs ON hd.HoliStatusCode = hs.HoliStatusCode INNER JOIN dbo.TUA_User AS tu ON hd.GCreatedBy = tu.GuCode \r\n        INNER JOIN dbo.TUA_User AS tuK ON hd.GuCode = tuK.GuCode\r\nWHERE HolidaysID = @HolidaysID";
            cmd.Parameters.AddWithValue("@HolidaysID", HolidaysID);

            IDataReader iDataReader = cmd.ExecuteReader();

            HolidaysModel holiday = null;
            if (iDataReader.Read())
                holiday = ConvertDataRowToObject(iDataReader);

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return holiday;
        }



        /// <summary>
        /// Sends only the editable fields; FinancialYear, GCompanyID, the creator fields, status
        /// and response are not passed, so this call cannot change them.
        /// </summary>
        public static void Update(HolidaysModel Holidays, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_HolidaysUpdate";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@HolidaysID", Holidays.HolidaysID);
            cmd.Parameters.AddWithValue("@FromTime", Holidays.FromTime);
            cmd.Parameters.AddWithValue("@GuCode", Holidays.GuCode);
            cmd.Parameters.AddWithValue("@HoliCode", Holidays.HoliCode);
            cmd.Parameters.AddWithValue("@HoliDate", Holidays.HoliDate);
            cmd.Parameters.AddWithValue("@HoliDesc", Holidays.HoliDesc);
            cmd.Parameters.AddWithValue("@IsHoliday", Holidays.IsHoliday);
            cmd.Parameters.AddWithValue("@ToTime", Holidays.ToTime);

            cmd.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }


        /// <summary>
        /// Sets status and response only. The status comes from the separate HoliStatusCode
        /// argument, not from the model, while the response text is read from the model.
        /// </summary>
        public static void UpdateStatus(HolidaysModel Holidays, int HoliStatusCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "UPDATE [Holidays] SET\r\n\t[HoliStatusCode] = @HoliStatusCode,\r\n\t[HoliRespond] = @HoliRespond\r\nWHERE [HolidaysID] = @HolidaysID";
            cmd.Parameters.AddWithValue("@HolidaysID", Holidays.HolidaysID);
            cmd.Parameters.AddWithValue("@HoliStatusCode", HoliStatusCode);
            cmd.Parameters.AddWithValue("@HoliRespond", Holidays.HoliRespond);

            cmd.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }


        /// <summary>
        /// Removes one row by key through usp_HolidaysDelete.
        /// </summary>
        public static void Delete(Guid HolidaysID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_HolidaysDelete";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@HolidaysID", HolidaysID);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }


        /// <summary>
        /// Returns rows dated from FromDate to ToDate, both ends included by BETWEEN, where the
        /// user is either the owner (GuCode) or the creator (GCreatedBy), ordered by date. Example:
        /// a row created by user A for user B appears in both A's and B's lists. The list is empty
        /// when nothing matches.
        /// </summary>
        public static List<HolidaysModel> SelectAllByDate(string FromDate, string ToDate, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "SELECT hd.HolidaysID, hd.FinancialYear, hd.HoliDate, hd.IsHoliday, hd.HoliDesc, hd.GCreatedBy, hd.CreatedDate, hd.GCompanyID, hd.HoliCode, \r\n     hd.FromTime, hd.ToTime, hd.GuCode, hd.HoliStatusCode, hd.HoliRespond, tu.uName AS CreatedByName, hs.HoliStatusTitle, tuK.uName\r\nFROM dbo.Holidays AS hd INNER JOIN dbo.HoliStatus AS hs ON hd.HoliStatusCode = hs.HoliStatusCode INNER JOIN dbo.TUA_User AS tu ON hd.GCreatedBy = tu.GuCode \r\n        INNER JOIN dbo.TUA_User AS tuK ON hd.GuCode = tuK.GuCode\r\nWHERE hd.HoliDate BETWEEN @FromDate AND @ToDate AND \r\n    (hd.GuCode = @GuCode OR hd.GCreatedBy = @GuCode)\r\nORDER BY hd.HoliDate";
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);
            cmd.Parameters.AddWithValue("@GuCode", GuCode);

            IDataReader iDataReader = cmd.ExecuteReader();

            List<HolidaysModel> lstHolidays = new List<HolidaysModel>();
            while (iDataReader.Read())
                lstHolidays.Add(ConvertDataRowToObject(iDataReader));


            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return lstHolidays;
        }


        /// <summary>
        /// Deletes every row in the date range, both ends included, with no user or company filter,
        /// so it also removes other users' rows in that range.
        /// </summary>
        public static void DeleteByDate(string FromDate, string ToDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "DELETE FROM Holidays WHERE HoliDate BETWEEN @FromDate AND @ToDate";
            cmd.Parameters.AddWithValue("@FromDate", FromDate);
            cmd.Parameters.AddWithValue("@ToDate", ToDate);

            cmd.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }


        /// <summary>
        /// Lists one owner's rows for an exact date and status; unlike SelectAllByDate, rows the
        /// user only created are left out.
        /// </summary>
        public static List<HolidaysModel> SelectByStatus(string HoliDate, int HoliStatusCode, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "SELECT hd.HolidaysID, hd.FinancialYear, hd.HoliDate, hd.IsHoliday, hd.HoliDesc, hd.GCreatedBy, hd.CreatedDate, hd.GCompanyID, hd.HoliCode, \r\n     hd.FromTime, hd.ToTime, hd.GuCode, hd.HoliStatusCode, hd.HoliRespond, tu.uName AS CreatedByName, hs.HoliStatusTitle, tuK.uName\r\nFROM dbo.Holidays AS hd INNER JOIN dbo.HoliStatus AS hs ON hd.HoliStatusCode = hs.HoliStatusCode INNER JOIN dbo.TUA_User AS tu ON hd.GCreatedBy = tu.GuCode \r\n        INNER JOIN dbo.TUA_User AS tuK ON hd.GuCode = tuK.GuCode\r\nWHERE HoliDate = @HoliDate AND hd.HoliStatusCode = @HoliStatusCode AND hd.GuCode = @GuCode";
            cmd.Parameters.AddWithValue("@HoliDate", HoliDate);
            cmd.Parameters.AddWithValue("@HoliStatusCode", HoliStatusCode);
            cmd.Parameters.AddWithValue("@GuCode", GuCode);

            IDataReader iDataReader = cmd.ExecuteReader();

            List<HolidaysModel> lstHolidays = new List<HolidaysModel>();
            while (iDataReader.Read())
                lstHolidays.Add(ConvertDataRowToObject(iDataReader));
                        
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return lstHolidays;
        }


        /// <summary>
        /// Finds one of the owner's rows on that date whose FromTime to ToTime span contains
        /// HoliTime, with both ends included. Example: a span from 08:00 to 12:00 matches 12:00 but
        /// not 12:01. Only the first row read is returned, and the query has no ORDER BY, so with
        /// overlapping spans which row comes first is not fixed.
        /// </summary>
        public static HolidaysModel SelectByTime(string HoliDate, string HoliTime, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "SELECT hd.HolidaysID, hd.FinancialYear, hd.HoliDate, hd.IsHoliday, hd.HoliDesc, hd.GCreatedBy, hd.CreatedDate, hd.GCompanyID, hd.HoliCode, \r\n     hd.FromTime, hd.ToTime, hd.GuCode, hd.HoliStatusCode, hd.HoliRespond, tu.uName AS CreatedByName, hs.HoliStatusTitle, tuK.uName\r\nFROM dbo.Holidays AS hd INNER JOIN dbo.HoliStatus AS hs ON hd.HoliStatusCode = hs.HoliStatusCode INNER JOIN dbo.TUA_User AS tu ON hd.GCreatedBy = tu.GuCode \r\n        INNER JOIN dbo.TUA_User AS tuK ON hd.GuCode = tuK.GuCode\r\nWHERE HoliDate = @HoliDate AND @HoliTime BETWEEN hd.FromTime AND hd.ToTime AND hd.GuCode = @GuCode";
            cmd.Parameters.AddWithValue("@HoliDate", HoliDate);
            cmd.Parameters.AddWithValue("@HoliTime", HoliTime);
            cmd.Parameters.AddWithValue("@GuCode", GuCode);

            IDataReader iDataReader = cmd.ExecuteReader();

            HolidaysModel holiday = null;
            if (iDataReader.Read())
                holiday = ConvertDataRowToObject(iDataReader);

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return holiday;
        }
                
    }
}
