/*
 * Reads and writes treasury header rows in SQL Server using stored procedures and inline SQL.
 * Every public method follows the same steps: it gets a command from
 * DpaConnectionManager.ConfigureCommand with the optional connection, transaction and database
 * name, adds parameters, runs the command, then hands the command's connection and the transaction
 * to CloseConnection. Reader results are turned into TreasuryAutoModel objects by
 * ConvertDataRowToObject. The DataSet methods return joined rows with localized column captions
 * for display, and one of them builds a report that combines income and outgo lines.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DPA.CommonLibrary;
using JalnovoAccModel;
using UserAccessModel;

namespace CaldaNia
{
    /// <summary>
    /// Static data access for the TreasuryAuto table and its lookups; the key used throughout is
    /// the GUID GTreasuryAutoID, not the integer TreasuryAutoID.
    /// </summary>
    public sealed class TreasuryAutoDAL
    {
        #region Private Methods
        /// <summary>
        /// The private constructor stops instances from being created, since every member is
        /// static.
        /// </summary>
        private TreasuryAutoDAL() { }

        /// <summary>
        /// Maps the reader's current row to a new model, so the caller must already have called
        /// Read. Every column named here must be in the procedure's result set, including the
        /// joined names (status, sanad number, creator and updater names), or the indexer throws.
        /// Nullable numeric and GUID columns are checked for DBNull first and otherwise keep the
        /// model's default value. Each value is parsed from its ToString text rather than read with
        /// a typed getter.
        /// </summary>
        private static TreasuryAutoModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            TreasuryAutoModel TreasuryAutoModel = new TreasuryAutoModel();
            if (iDataReader["TreasuryAutoID"] != DBNull.Value)
                TreasuryAutoModel.TreasuryAutoID = int.Parse(iDataReader["TreasuryAutoID"].ToString());
            if (iDataReader["GTreasuryAutoID"] != DBNull.Value)
                TreasuryAutoModel.GTreasuryAutoID = new Guid(iDataReader["GTreasuryAutoID"].ToString());
            // Text columns skip the DBNull check because DBNull.ToString returns an empty string,
            // so a missing value arrives as "" and not as null.
            TreasuryAutoModel.TreasuryAutoNumber = iDataReader["TreasuryAutoNumber"].ToString();
            TreasuryAutoModel.TreasuryAutoAtf = iDataReader["TreasuryAutoAtf"].ToString();
            // Dates are kept as the text that ToString gives for the column value, so their format
            // depends on the column type and, for date types, on the current culture.
            TreasuryAutoModel.TreasuryAutoDate = iDataReader["TreasuryAutoDate"].ToString();
            if (iDataReader["FinancialYear"] != DBNull.Value)
                TreasuryAutoModel.FinancialYear = int.Parse(iDataReader["FinancialYear"].ToString());
            TreasuryAutoModel.TreasuryAutoDesc = iDataReader["TreasuryAutoDesc"].ToString();
            if (iDataReader["GSanadID"] != DBNull.Value)
                TreasuryAutoModel.GSanadID = new Guid(iDataReader["GSanadID"].ToString());
            TreasuryAutoModel.SanadNo = iDataReader["SanadNo"].ToString();
            // byte.Parse limits the status code to 0–255; a larger stored value throws
            // OverflowException.
            if (iDataReader["TreasuryAutoStatusCode"] != DBNull.Value)
                TreasuryAutoModel.TreasuryAutoStatusCode = byte.Parse(iDataReader["TreasuryAutoStatusCode"].ToString());
            TreasuryAutoModel.TreasuryAutoStatusName = iDataReader["TreasuryAutoStatusName"].ToString();
            if (iDataReader["GCreatedBy"] != DBNull.Value)
                TreasuryAutoModel.GCreatedBy = new Guid(iDataReader["GCreatedBy"].ToString());
            TreasuryAutoModel.CreatedByName = iDataReader["CreatedByName"].ToString();
            TreasuryAutoModel.CreatedDate = iDataReader["CreatedDate"].ToString();
            if (iDataReader["GLastUpdateBy"] != DBNull.Value)
                TreasuryAutoModel.GLastUpdateBy = new Guid(iDataReader["GLastUpdateBy"].ToString());
            TreasuryAutoModel.LastUpdateByName = iDataReader["LastUpdateByName"].ToString();
            TreasuryAutoModel.LastUpdateDate = iDataReader["LastUpdateDate"].ToString();

            return TreasuryAutoModel;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Inserts a header through usp_TreasuryAutoInsert and returns the GUID that the procedure
        /// yields as its scalar result. The model's GTreasuryAutoID and TreasuryAutoID are not
        /// sent, so the key comes from the database side.
        /// </summary>
        public static Guid Insert(TreasuryAutoModel TreasuryAutoModel, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "usp_TreasuryAutoInsert";
            sqlcmd.CommandType = CommandType.StoredProcedure;
            sqlcmd.Parameters.AddWithValue("@TreasuryAutoNumber", TreasuryAutoModel.TreasuryAutoNumber);
            sqlcmd.Parameters.AddWithValue("@TreasuryAutoAtf", TreasuryAutoModel.TreasuryAutoAtf);
            sqlcmd.Parameters.AddWithValue("@TreasuryAutoDate", TreasuryAutoModel.TreasuryAutoDate);
            sqlcmd.Parameters.AddWithValue("@FinancialYear", TreasuryAutoModel.FinancialYear);
            sqlcmd.Parameters.AddWithValue("@TreasuryAutoDesc", TreasuryAutoModel.TreasuryAutoDesc);
            // Guid.Empty means "not set" here and is sent as SQL NULL, so the optional references
            // (sanad, creator, last updater) are stored as NULL and not as an empty GUID.
            if (TreasuryAutoModel.GSanadID == Guid.Empty)
                sqlcmd.Parameters.AddWithValue("@GSanadID", DBNull.Value);
            else
                sqlcmd.Parameters.AddWithValue("@GSanadID", TreasuryAutoModel.GSanadID);
            sqlcmd.Parameters.AddWithValue("@TreasuryAutoStatusCode", TreasuryAutoModel.TreasuryAutoStatusCode);
            if (TreasuryAutoModel.GCreatedBy == Guid.Empty)
                sqlcmd.Parameters.AddWithValue("@GCreatedBy", DBNull.Value);
            else
                sqlcmd.Parameters.AddWithValue("@GCreatedBy", TreasuryAutoModel.GCreatedBy);
            sqlcmd.Parameters.AddWithValue("@CreatedDate", TreasuryAutoModel.CreatedDate);
            if (TreasuryAutoModel.GLastUpdateBy == Guid.Empty)
                sqlcmd.Parameters.AddWithValue("@GLastUpdateBy", DBNull.Value);
            else
                sqlcmd.Parameters.AddWithValue("@GLastUpdateBy", TreasuryAutoModel.GLastUpdateBy);
            sqlcmd.Parameters.AddWithValue("@LastUpdateDate", TreasuryAutoModel.LastUpdateDate);

            // The scalar result goes through Convert.ToString and is then parsed, so a string or
            // uniqueidentifier both work. A null or DBNull result becomes "", which the Guid
            // constructor rejects with a FormatException.
            Guid GTreasuryAutoID = new Guid(Convert.ToString(sqlcmd.ExecuteScalar()));
            DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return GTreasuryAutoID;
        }

        /// <summary>
        /// Loads one header by GUID through usp_TreasuryAutoSelect and returns null when no row
        /// comes back. Guid.Empty is passed as NULL, and what that matches depends on the
        /// procedure.
        /// </summary>
        public static TreasuryAutoModel Select(Guid gTreasuryAutoID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            TreasuryAutoModel TreasuryAutoModel = null;
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "usp_TreasuryAutoSelect";
            sqlcmd.CommandType = CommandType.StoredProcedure;
            if (gTreasuryAutoID == Guid.Empty)
                sqlcmd.Parameters.AddWithValue("@GTreasuryAutoID", DBNull.Value);
            else
                sqlcmd.Parameters.AddWithValue("@GTreasuryAutoID", gTreasuryAutoID);

            IDataReader iDataReader = sqlcmd.ExecuteReader();
            // Only the first row is mapped; any further rows are ignored.
            if (iDataReader.Read())
                TreasuryAutoModel = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return TreasuryAutoModel;
        }

        /// <summary>
        /// Returns every header that usp_TreasuryAutoSelectAll yields for the given financial year,
        /// in the procedure's order. It returns an empty list, not null, when there are no rows.
        /// </summary>
        public static List<TreasuryAutoModel> SelectAll(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "usp_TreasuryAutoSelectAll";
            sqlcmd.CommandType = CommandType.StoredProcedure;
            List<TreasuryAutoModel> CollTreasuryAuto = new List<TreasuryAutoModel>();
            sqlcmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            IDataReader iDataReader = sqlcmd.ExecuteReader();
            while (iDataReader.Read())
                CollTreasuryAuto.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);

            return CollTreasuryAuto;
        }

        /// <summary>
        /// Returns one header as a DataSet for display. The id, GUID and code columns keep their
        /// names, and the rest use localized captions.
        /// </summary>
        public static DataSet SelectAllByDataSet(Guid GTreasuryAutoID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Every join is a LEFT OUTER JOIN, so the header row is returned even when it has no
            // sanad, no status row, or no matching creator or updater. In that case those caption
            // columns are NULL. TUA_User is joined twice, once as creator and once (aliased
            // TUA_User_1) as last updater.
            sqlcmd.CommandText = @"SELECT     dbo.TreasuryAuto.TreasuryAutoID, dbo.TreasuryAuto.GTreasuryAutoID, dbo.TreasuryAuto.TreasuryAutoNumber AS شماره, dbo.TreasuryAuto.TreasuryAutoAtf AS عطف, 
                                              dbo.TreasuryAuto.TreasuryAutoDate AS تاریخ, dbo.TreasuryAuto.FinancialYear AS [سال مالی], dbo.TreasuryAuto.TreasuryAutoDesc AS شرح, 
                                              dbo.TreasuryAuto.GSanadID, dbo.TreasuryAuto.TreasuryAutoStatusCode, dbo.TreasuryAuto.GCreatedBy, dbo.TreasuryAuto.CreatedDate AS [تاریخ ایجاد], 
                                              dbo.TreasuryAuto.GLastUpdateBy, dbo.TreasuryAuto.LastUpdateDate AS [تاریخ تغییر], dbo.TreasuryAutoStatus.TreasuryAutoStatusName AS وضعیت, 
                                              dbo.tblSanad.SanadNo AS [شماره سند], dbo.TUA_User.uName AS [ثبت کننده], TUA_User_1.uName AS [تغییر دهنده]
                        FROM         dbo.TreasuryAuto LEFT OUTER JOIN
                                              dbo.TUA_User AS TUA_User_1 ON dbo.TreasuryAuto.GLastUpdateBy = TUA_User_1.GuCode LEFT OUTER JOIN
                                              dbo.tblSanad ON dbo.TreasuryAuto.GSanadID = dbo.tblSanad.GSanadID LEFT OUTER JOIN
                                              dbo.TreasuryAutoStatus ON dbo.TreasuryAuto.TreasuryAutoStatusCode = dbo.TreasuryAutoStatus.TreasuryAutoStatusCode LEFT OUTER JOIN
                                              dbo.TUA_User ON dbo.TreasuryAuto.GCreatedBy = dbo.TUA_User.GuCode
                        WHERE     (GTreasuryAutoID = @GTreasuryAutoID)";
            sqlcmd.Parameters.AddWithValue("@GTreasuryAutoID", GTreasuryAutoID);
            DataSet Dataset = DpaConnectionManager.ExecuteDataset(sqlcmd);
            DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return Dataset;
        }

        /// <summary>
        /// Rewrites every column of an existing header through usp_TreasuryAutoUpdate, so any model
        /// field the caller left unset overwrites the stored value.
        /// </summary>
        public static void Update(TreasuryAutoModel TreasuryAutoModel, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "usp_TreasuryAutoUpdate";
            sqlcmd.CommandType = CommandType.StoredProcedure;
            // The key is sent as it is, with no Guid.Empty-to-NULL mapping, unlike the optional
            // references below.
            sqlcmd.Parameters.AddWithValue("@GTreasuryAutoID", TreasuryAutoModel.GTreasuryAutoID);
            sqlcmd.Parameters.AddWithValue("@TreasuryAutoNumber", TreasuryAutoModel.TreasuryAutoNumber);
            sqlcmd.Parameters.AddWithValue("@TreasuryAutoAtf", TreasuryAutoModel.TreasuryAutoAtf);
            sqlcmd.Parameters.AddWithValue("@TreasuryAutoDate", TreasuryAutoModel.TreasuryAutoDate);
            sqlcmd.Parameters.AddWithValue("@FinancialYear", TreasuryAutoModel.FinancialYear);
            sqlcmd.Parameters.AddWithValue("@TreasuryAutoDesc", TreasuryAutoModel.TreasuryAutoDesc);
            if (TreasuryAutoModel.GSanadID == Guid.Empty)
                sqlcmd.Parameters.AddWithValue("@GSanadID", DBNull.Value);
            else
                sqlcmd.Parameters.AddWithValue("@GSanadID", TreasuryAutoModel.GSanadID);
            sqlcmd.Parameters.AddWithValue("@TreasuryAutoStatusCode", TreasuryAutoModel.TreasuryAutoStatusCode);
            if (TreasuryAutoModel.GCreatedBy == Guid.Empty)
                sqlcmd.Parameters.AddWithValue("@GCreatedBy", DBNull.Value);
            else
                sqlcmd.Parameters.AddWithValue("@GCreatedBy", TreasuryAutoModel.GCreatedBy);
            sqlcmd.Parameters.AddWithValue("@CreatedDate", TreasuryAutoModel.CreatedDate);
            if (TreasuryAutoModel.GLastUpdateBy == Guid.Empty)
                sqlcmd.Parameters.AddWithValue("@GLastUpdateBy", DBNull.Value);
            else
                sqlcmd.Parameters.AddWithValue("@GLastUpdateBy", TreasuryAutoModel.GLastUpdateBy);
            sqlcmd.Parameters.AddWithValue("@LastUpdateDate", TreasuryAutoModel.LastUpdateDate);

            sqlcmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
        }

        /// <summary>
        /// Deletes the header with the given GUID through usp_TreasuryAutoDelete; Guid.Empty is
        /// sent as NULL.
        /// </summary>
        public static void Delete(Guid gTreasuryAutoID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "usp_TreasuryAutoDelete";
            sqlcmd.CommandType = CommandType.StoredProcedure;
            if (gTreasuryAutoID == Guid.Empty)
                sqlcmd.Parameters.AddWithValue("@GTreasuryAutoID", DBNull.Value);
            else
                sqlcmd.Parameters.AddWithValue("@GTreasuryAutoID", gTreasuryAutoID);

            sqlcmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
        }

        /// <summary>
        /// Sets only the sanad reference of one header with inline SQL. The model supplies just its
        /// GTreasuryAutoID, and its own GSanadID property is left unchanged.
        /// </summary>
        public static void UpdateSanad(TreasuryAutoModel TreasuryAuto, Guid GSanadID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = @"UPDATE TreasuryAuto SET GSanadID = @GSanadID WHERE GTreasuryAutoID = @GTreasuryAutoID";
            sqlcmd.Parameters.AddWithValue("@GTreasuryAutoID", TreasuryAuto.GTreasuryAutoID);
            // GSanadID is sent as given, so Guid.Empty is stored as an empty GUID here and not as
            // NULL.
            sqlcmd.Parameters.AddWithValue("@GSanadID", GSanadID);
            sqlcmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
        }

        /// <summary>
        /// Changes only TreasuryAutoStatusCode of the header, taking both key and new code from the
        /// model; no other column is touched.
        /// </summary>
        public static void UpdateStatus(TreasuryAutoModel TreasuryAuto, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = @"UPDATE TreasuryAuto SET TreasuryAutoStatusCode = @TreasuryAutoStatusCode WHERE GTreasuryAutoID = @GTreasuryAutoID";
            sqlcmd.Parameters.AddWithValue("@GTreasuryAutoID", TreasuryAuto.GTreasuryAutoID);
            sqlcmd.Parameters.AddWithValue("@TreasuryAutoStatusCode", TreasuryAuto.TreasuryAutoStatusCode);
            sqlcmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);

        }

        public static string GetNewNumber(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Casting to int makes the maximum numeric: for stored numbers "7" and "12" the result
            // is 13, not 8 as a text maximum of "7" would give. With no rows for the year, ISNULL
            // turns the NULL maximum into 0 and the result is 1. Any TreasuryAutoNumber that is
            // not an integer in that year makes the cast fail.
            sqlcmd.CommandText = @"SELECT ISNULL(MAX(CAST(TreasuryAutoNumber AS int)), 0) + 1 AS NewNumber FROM TreasuryAuto WHERE FinancialYear = @FinancialYear";
            sqlcmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // The aggregate always yields exactly one row, so ExecuteScalar returns a value, which
            // is handed back as text.
            string TankhahNo = sqlcmd.ExecuteScalar().ToString();
            DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return TankhahNo;
        }

        /// <summary>
        /// Builds a report of income and outgo lines for one financial year, filtered either by
        /// date range or by number range. FromDate decides the mode: a non-empty FromDate filters
        /// by dates, and "" filters by numbers, in which case ToDate is ignored.
        /// </summary>
        public static DataSet SelectReport(string FromDate, string ToDate, string FromTankhahNo, string ToTankhahNo, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The filter text is fixed SQL chosen from two literals; the caller's values only
            // reach the query as parameters.
            string WhereForDate = "TreasuryAutoDate BETWEEN @FromDate AND @ToDate";

            // Both bounds and the column are cast to int, so the range is numeric: FromNo "3" and
            // ToNo "12" match 3 to 12, including 10 and 11, which a text comparison would not
            // order between them.
            if (FromDate == "")
                WhereForDate = "CAST(TreasuryAutoNumber AS int) BETWEEN CAST(@FromNo AS int) AND CAST(@ToNo AS int)";

            // #CashBank joins cash boxes and bank accounts into one id-to-name lookup, so a line's
            // TreasuryAutoTypeID can resolve against either. The union gives income lines an outgo
            // amount of 0 and outgo lines an income amount of 0, so each amount column holds one
            // side. The inner joins drop lines whose header has no sanad, status or creator, or
            // whose type or cash/bank id has no match. Only the last updater is a left join, so a
            // missing updater leaves the name NULL. The outer WHERE then applies the year and the
            // chosen range.
            string CmdText = @" SELECT * INTO #CashBank 
FROM 
(
	SELECT GCashID AS TATypeID, CashName TATypeName FROM Cash
	UNION ALL
	SELECT GAccountId, AccountName FROM tblAccountNo
) AS CashBank


SELECT TreasuryAutoNumber AS شماره, TreasuryAutoAtf AS عطف, TreasuryAutoDate AS تاریخ, TreasuryAutoDesc AS شرح, TreasuryAutoTypeName AS [نوع حساب],
	TATypeName AS [عنوان حساب], RahgiriCode AS [رهگیری], TreasuryAutoIncomePrice AS [مبلغ ورودی], TreasuryAutoOutgoPrice AS [مبلغ خروجی], 
	TreasuryAutoIncomeDesc AS [شرح آرتیکل], SanadNo AS [شماره سند], CName AS [ثبت کننده], CreatedDate AS [تاریخ ثبت], LName AS [تغییر دهنده], LastUpdateDate AS [تاریخ آخرین تغییر]
FROM (
	SELECT TA.TreasuryAutoNumber, TA.TreasuryAutoAtf, TA.TreasuryAutoDate, TA.FinancialYear, TA.TreasuryAutoDesc, TAT.TreasuryAutoTypeName, 
		CB.TATypeName, TAI.RahgiriCode, TAI.TreasuryAutoIncomePrice, 0 AS TreasuryAutoOutgoPrice, TAI.TreasuryAutoIncomeDesc, Snd.SanadNo, 
		Cr.uName AS CName, Lu.uName AS LName, TA.CreatedDate, LastUpdateDate
	FROM  dbo.TreasuryAuto AS TA INNER JOIN
		dbo.TreasuryAutoIncome AS TAI ON TA.GTreasuryAutoID = TAI.GTreasuryAutoID INNER JOIN
		dbo.TreasuryAutoStatus AS TAS ON TA.TreasuryAutoStatusCode = TAS.TreasuryAutoStatusCode INNER JOIN
		dbo.TreasuryAutoType AS TAT ON TAI.TreasuryAutoTypeCode = TAT.TreasuryAutoTypeCode INNER JOIN
		dbo.tblSanad AS Snd ON TA.GSanadID = Snd.GSanadID INNER JOIN 
		#CashBank AS CB ON CB.TATypeID = TAI.TreasuryAutoTypeID INNER JOIN 
		TUA_User AS Cr ON Cr.GuCode = TA.GCreatedBy LEFT OUTER JOIN 
		TUA_User AS Lu ON Lu.GuCode = TA.GLastUpdateBy
	UNION ALL
	SELECT TA.TreasuryAutoNumber, TA.TreasuryAutoAtf, TA.TreasuryAutoDate, TA.FinancialYear, TA.TreasuryAutoDesc, TAT.TreasuryAutoTypeName, 
		CB.TATypeName, TAO.RahgiriCode, 0 AS TreasuryAutoIncomePrice, TAO.TreasuryAutoOutgoPrice, TAO.TreasuryAutoOutgoDesc, Snd.SanadNo, 
		Cr.uName AS CName, Lu.uName AS LName, TA.CreatedDate, LastUpdateDate
	FROM  dbo.TreasuryAuto AS TA INNER JOIN
		dbo.TreasuryAutoOutgo AS TAO ON TA.GTreasuryAutoID = TAO.GTreasuryAutoID INNER JOIN
		dbo.TreasuryAutoStatus AS TAS ON TA.TreasuryAutoStatusCode = TAS.TreasuryAutoStatusCode INNER JOIN
		dbo.TreasuryAutoType AS TAT ON TAO.TreasuryAutoTypeCode = TAT.TreasuryAutoTypeCode INNER JOIN
		dbo.tblSanad AS Snd ON TA.GSanadID = Snd.GSanadID INNER JOIN 
		#CashBank AS CB ON CB.TATypeID = TAO.TreasuryAutoTypeID INNER JOIN 
		TUA_User AS Cr ON Cr.GuCode = TA.GCreatedBy LEFT OUTER JOIN 
		TUA_User AS Lu ON Lu.GuCode = TA.GLastUpdateBy) AS TreAuto
WHERE FinancialYear = @FinancialYear
    AND " + WhereForDate;

            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = CmdText;
            sqlcmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // The parameters added must match the filter chosen above: date parameters for the
            // date range, and number parameters otherwise.
            if (FromDate != "")
            {
                sqlcmd.Parameters.AddWithValue("@FromDate", FromDate);
                sqlcmd.Parameters.AddWithValue("@ToDate", ToDate);
            }
            else
            {
                sqlcmd.Parameters.AddWithValue("@FromNo", FromTankhahNo);
                sqlcmd.Parameters.AddWithValue("@ToNo", ToTankhahNo);
            }

            DataSet Dataset = DpaConnectionManager.ExecuteDataset(sqlcmd);
            DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return Dataset;
        }

        #endregion
    }
}
