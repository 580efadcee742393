// *************** Generated on 17/12/2018 2:30:35 PM ***************  
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using JalnovoAccModel;
using DPA.CommonLibrary;

namespace CaldaNia
{
    /// <summary>
    /// Reads and writes LC rows in SQL Server, using stored procedures for insert, update, delete
    /// and the plain selects, and inline SQL for the duplicate-code check, the next-code lookup,
    /// the detail-group listing and the report. Each public method gets its command from
    /// DpaConnectionManager.ConfigureCommand with the caller's optional connection, transaction and
    /// database name, and passes the command's connection and the transaction to CloseConnection
    /// when its work is done. Rows become LCModel through ConvertDataRowToObject, while
    /// SelectReport uses ConvertDataRowToObjectReport, which derives the remaining amount and
    /// percentage from two sums the report query computes for each LC.
    /// </summary>
    public sealed class LCDAL
    {

        /// <summary>
        /// Loads a LCModel from a IDataReader object.
        /// </summary>
        private static LCModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            // Guid and numeric columns are tested for DBNull and otherwise parsed from their text
            // form; string columns, including every date column, are copied with ToString, which
            // turns DBNull into "".
            LCModel LC = new LCModel();
            if (iDataReader["GLcID"] != DBNull.Value)
                LC.GLcID = new Guid(iDataReader["GLcID"].ToString());
            if (iDataReader["LcID"] != DBNull.Value)
                LC.LcID = int.Parse(iDataReader["LcID"].ToString());
            LC.LcCode = iDataReader["LcCode"].ToString();
            LC.LcNo = iDataReader["LcNo"].ToString();
            if (iDataReader["GSubDetailID"] != DBNull.Value)
                LC.GSubDetailID = new Guid(iDataReader["GSubDetailID"].ToString());
            LC.LcDate = iDataReader["LcDate"].ToString();
            LC.LcType = iDataReader["LcType"].ToString();
            if (iDataReader["LcPrice"] != DBNull.Value)
                LC.LcPrice = decimal.Parse(iDataReader["LcPrice"].ToString());
            if (iDataReader["LcPrePrice"] != DBNull.Value)
                LC.LcPrePrice = decimal.Parse(iDataReader["LcPrePrice"].ToString());
            if (iDataReader["LcPrePercent"] != DBNull.Value)
                LC.LcPrePercent = decimal.Parse(iDataReader["LcPrePercent"].ToString());
            LC.LcCustName = iDataReader["LcCustName"].ToString();
            LC.LcOpenBank = iDataReader["LcOpenBank"].ToString();
            LC.LcOpenDate = iDataReader["LcOpenDate"].ToString();
            LC.LcSarDate = iDataReader["LcSarDate"].ToString();
            LC.TasvieCondition = iDataReader["TasvieCondition"].ToString();
            LC.ConditionDate = iDataReader["ConditionDate"].ToString();
            LC.TasvieDate = iDataReader["TasvieDate"].ToString();
            LC.LcDesc = iDataReader["LcDesc"].ToString();
            LC.KalaDesc = iDataReader["KalaDesc"].ToString();
            if (iDataReader["KalaAmount"] != DBNull.Value)
                LC.KalaAmount = decimal.Parse(iDataReader["KalaAmount"].ToString());
            LC.PreFactorNo = iDataReader["PreFactorNo"].ToString();
            LC.PreFactorDate = iDataReader["PreFactorDate"].ToString();
            return LC;
        }

		/// <summary>
        /// Loads a LCReportModel from a IDataReader object.
        /// </summary>
        private static LCReportModel ConvertDataRowToObjectReport(IDataReader iDataReader)
        {
            // Mirrors ConvertDataRowToObject for the report query, but takes the prepaid amount
            // from the computed PreLcPrice column, reads LcEtebarCost, and derives LcRemain and
            // LcPrePercent here instead of reading them.
            LCReportModel LC = new LCReportModel();
            if (iDataReader["GLcID"] != DBNull.Value)
                LC.GLcID = new Guid(iDataReader["GLcID"].ToString());
            if (iDataReader["LcID"] != DBNull.Value)
                LC.LcID = int.Parse(iDataReader["LcID"].ToString());
            LC.LcCode = iDataReader["LcCode"].ToString();
            LC.LcNo = iDataReader["LcNo"].ToString();
            if (iDataReader["GSubDetailID"] != DBNull.Value)
                LC.GSubDetailID = new Guid(iDataReader["GSubDetailID"].ToString());
            LC.LcDate = iDataReader["LcDate"].ToString();
            LC.LcType = iDataReader["LcType"].ToString();
            if (iDataReader["LcPrice"] != DBNull.Value)
                LC.LcPrice = decimal.Parse(iDataReader["LcPrice"].ToString());
            if (iDataReader["PreLcPrice"] != DBNull.Value)
                LC.LcPrePrice = decimal.Parse(iDataReader["PreLcPrice"].ToString());
            // Worked example: LcPrice 1000 and PreLcPrice 250 give LcRemain 750 and LcPrePercent
            // 100 * (250 / 1000) = 25.
            LC.LcRemain = LC.LcPrice - LC.LcPrePrice;
            // The zero test keeps decimal division from throwing DivideByZeroException when
            // LcPrice is 0; the percentage is then reported as 0.
            LC.LcPrePercent = LC.LcPrice == 0 ? 0 : 100 * (LC.LcPrePrice / LC.LcPrice);
            // The query wraps this sum in ISNULL(…, 0), so an LC with no matching tblSanadrad
            // lines reports 0 rather than DBNull.
            if (iDataReader["LcEtebarCost"] != DBNull.Value)
                LC.LcEtebarCost = decimal.Parse(iDataReader["LcEtebarCost"].ToString());
            LC.LcCustName = iDataReader["LcCustName"].ToString();
            LC.LcOpenBank = iDataReader["LcOpenBank"].ToString();
            LC.LcOpenDate = iDataReader["LcOpenDate"].ToString();
            LC.LcSarDate = iDataReader["LcSarDate"].ToString();
            LC.TasvieCondition = iDataReader["TasvieCondition"].ToString();
            LC.ConditionDate = iDataReader["ConditionDate"].ToString();
            LC.TasvieDate = iDataReader["TasvieDate"].ToString();
            LC.LcDesc = iDataReader["LcDesc"].ToString();
            LC.KalaDesc = iDataReader["KalaDesc"].ToString();
            if (iDataReader["KalaAmount"] != DBNull.Value)
                LC.KalaAmount = decimal.Parse(iDataReader["KalaAmount"].ToString());
            LC.PreFactorNo = iDataReader["PreFactorNo"].ToString();
            LC.PreFactorDate = iDataReader["PreFactorDate"].ToString();
            return LC;
        }
		
        /// <summary>
        /// Returns the collection of LCReportModels retrieved from the database.
        /// </summary>
        public static List<LCReportModel> SelectReport(string FromDate, string ToDate, string FromSanadNo, string ToSanadNo,
            string PreCoding, string CostCoding, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // A null or empty FromDate switches the filter from a date range to a SanadNo range;
            // the same fragment goes into both subqueries, so the cost sum and the PreCoding sum
            // are taken over one range.
            string DateCondition = string.IsNullOrEmpty(FromDate) ? "AND SanadNo BETWEEN @FromSanadNo AND @ToSanadNo" : "AND SanadDate BETWEEN @FromDate AND @ToDate";

            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // AddListParameters returns the placeholder list that goes into each IN clause, so
            // both calls have to run before the interpolated CommandText is assembled; the
            // different prefixes keep the parameter names on this one command from colliding.
            string CostCodingList = AddListParameters(sqlCmd, "CostCoding", CostCoding);
            string PreCodingList = AddListParameters(sqlCmd, "PreCoding", PreCoding);
            // For each LC row, the ET subquery sums Debit - Credit over tblSanadrad lines of the
            // given financial year whose account is in the CostCoding list and whose GSubDetailID,
            // GSubDetailID5 or GSubDetailID6 equals the LC's GSubDetailID; PP does the same over
            // the PreCoding list. Each OUTER APPLY yields one sum per LC, NULL when no lines
            // match, which ISNULL turns into 0.
            sqlCmd.CommandText = $@"SELECT GLcID, LcID, LcCode, LcNo, GSubDetailID, LcDate, LcType, LcPrice, ISNULL(EtebarCost, 0) AS LcEtebarCost, ISNULL(PreLcPrice, 0) AS PreLcPrice,
	LcCustName, LcOpenBank, LcOpenDate, LcSarDate, TasvieCondition, ConditionDate, TasvieDate, LcDesc, KalaDesc, KalaAmount, PreFactorNo, PreFactorDate
FROM dbo.LC OUTER APPLY 
	(SELECT SUM(Debit - Credit) AS EtebarCost
	 FROM tblSanadrad INNER JOIN tblSanad ON tblSanadrad.GSanadID = tblSanad.GSanadID
	 WHERE FinancialYear = @FinancialYear {DateCondition}
		AND GAccID IN ({CostCodingList})
		AND (GSubDetailID = LC.GSubDetailID OR GSubDetailID5 = LC.GSubDetailID OR GSubDetailID6 = LC.GSubDetailID)) AS ET OUTER APPLY 
	(SELECT SUM(Debit - Credit) AS PreLcPrice
	 FROM tblSanadrad INNER JOIN tblSanad ON tblSanadrad.GSanadID = tblSanad.GSanadID
	 WHERE FinancialYear = @FinancialYear {DateCondition}
		AND GAccID IN ({PreCodingList})
		AND (GSubDetailID = LC.GSubDetailID OR GSubDetailID5 = LC.GSubDetailID OR GSubDetailID6 = LC.GSubDetailID)) AS PP";
            sqlCmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // All four range parameters are added whichever branch DateCondition chose, and the
            // query text uses only one pair; a null argument becomes "" so each parameter carries
            // a value.
            sqlCmd.Parameters.AddWithValue("@FromDate", (object)FromDate ?? "");
            sqlCmd.Parameters.AddWithValue("@ToDate", (object)ToDate ?? "");
            sqlCmd.Parameters.AddWithValue("@FromSanadNo", (object)FromSanadNo ?? "");
            sqlCmd.Parameters.AddWithValue("@ToSanadNo", (object)ToSanadNo ?? "");
            IDataReader iDataReader = sqlCmd.ExecuteReader();
            List<LCReportModel> lstLC = new List<LCReportModel>();
            while (iDataReader.Read())
                lstLC.Add(ConvertDataRowToObjectReport(iDataReader));
            // The reader is closed before CloseConnection so the connection is no longer held by
            // it.
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return lstLC;
        }

        private static string AddListParameters(SqlCommand sqlCmd, string prefix, string list)
        {
            List<string> names = new List<string>();
            if (!string.IsNullOrEmpty(list))
            {
                foreach (string item in list.Split(','))
                {
                    string value = item.Trim().Trim('\'').Trim();
                    if (value.Length == 0)
                        continue;
                    // Numbering by names.Count rather than by position in the split keeps the
                    // suffixes consecutive when entries are skipped.
                    string name = "@" + prefix + names.Count;
                    sqlCmd.Parameters.AddWithValue(name, value);
                    names.Add(name);
                }
            }
            // With no usable entries the result is "NULL", giving IN (NULL), which matches no
            // account, so the matching sum comes back NULL and the report shows 0 through ISNULL.
            return names.Count == 0 ? "NULL" : string.Join(", ", names);
        }

        /// <summary>
        /// Inserts through usp_LCInsert and returns the Guid key the procedure gives back as its
        /// scalar result; GLcID itself is not sent. Null string properties are sent as "".
        /// </summary>
        public static Guid Insert(LCModel LC, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_LCInsert";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            if (LC.LcCode == null)
                sqlCmd.Parameters.AddWithValue("@LcCode", "");
            else
                sqlCmd.Parameters.AddWithValue("@LcCode", LC.LcCode);
            if (LC.LcNo == null)
                sqlCmd.Parameters.AddWithValue("@LcNo", "");
            else
                sqlCmd.Parameters.AddWithValue("@LcNo", LC.LcNo);
            // Guid.Empty marks an unset sub-detail and is stored as NULL instead of as a Guid
            // value.
            if (LC.GSubDetailID == default(Guid))
                sqlCmd.Parameters.AddWithValue("@GSubDetailID", DBNull.Value);
            else
                sqlCmd.Parameters.AddWithValue("@GSubDetailID", LC.GSubDetailID);
            if (LC.LcDate == null)
                sqlCmd.Parameters.AddWithValue("@LcDate", "");
            else
                sqlCmd.Parameters.AddWithValue("@LcDate", LC.LcDate);
            if (LC.LcType == null)
                sqlCmd.Parameters.AddWithValue("@LcType", "");
            else
                sqlCmd.Parameters.AddWithValue("@LcType", LC.LcType);
            // LcPrePercent is stored as the caller supplies it, whereas the report recomputes the
            // percentage from the summed amounts.
            sqlCmd.Parameters.AddWithValue("@LcPrice", LC.LcPrice);
            sqlCmd.Parameters.AddWithValue("@LcPrePrice", LC.LcPrePrice);
            sqlCmd.Parameters.AddWithValue("@LcPrePercent", LC.LcPrePercent);
            if (LC.LcCustName == null)
                sqlCmd.Parameters.AddWithValue("@LcCustName", "");
            else
                sqlCmd.Parameters.AddWithValue("@LcCustName", LC.LcCustName);
            if (LC.LcOpenBank == null)
                sqlCmd.Parameters.AddWithValue("@LcOpenBank", "");
            else
                sqlCmd.Parameters.AddWithValue("@LcOpenBank", LC.LcOpenBank);
            if (LC.LcOpenDate == null)
                sqlCmd.Parameters.AddWithValue("@LcOpenDate", "");
            else
                sqlCmd.Parameters.AddWithValue("@LcOpenDate", LC.LcOpenDate);
            if (LC.LcSarDate == null)
                sqlCmd.Parameters.AddWithValue("@LcSarDate", "");
            else
                sqlCmd.Parameters.AddWithValue("@LcSarDate", LC.LcSarDate);
            if (LC.TasvieCondition == null)
                sqlCmd.Parameters.AddWithValue("@TasvieCondition", "");
            else
                sqlCmd.Parameters.AddWithValue("@TasvieCondition", LC.TasvieCondition);
            if (LC.ConditionDate == null)
                sqlCmd.Parameters.AddWithValue("@ConditionDate", "");
            else
                sqlCmd.Parameters.AddWithValue("@ConditionDate", LC.ConditionDate);
            if (LC.TasvieDate == null)
                sqlCmd.Parameters.AddWithValue("@TasvieDate", "");
            else
                sqlCmd.Parameters.AddWithValue("@TasvieDate", LC.TasvieDate);
            if (LC.LcDesc == null)
                sqlCmd.Parameters.AddWithValue("@LcDesc", "");
            else
                sqlCmd.Parameters.AddWithValue("@LcDesc", LC.LcDesc);
            if (LC.KalaDesc == null)
                sqlCmd.Parameters.AddWithValue("@KalaDesc", "");
            else
                sqlCmd.Parameters.AddWithValue("@KalaDesc", LC.KalaDesc);
            sqlCmd.Parameters.AddWithValue("@KalaAmount", LC.KalaAmount);
            if (LC.PreFactorNo == null)
                sqlCmd.Parameters.AddWithValue("@PreFactorNo", "");
            else
                sqlCmd.Parameters.AddWithValue("@PreFactorNo", LC.PreFactorNo);
            if (LC.PreFactorDate == null)
                sqlCmd.Parameters.AddWithValue("@PreFactorDate", "");
            else
                sqlCmd.Parameters.AddWithValue("@PreFactorDate", LC.PreFactorDate);
            // The scalar goes through Convert.ToString into the Guid constructor; if the procedure
            // returns no value, Convert.ToString yields "" and the constructor throws
            // FormatException.
            Guid pkvalue = new Guid(Convert.ToString(sqlCmd.ExecuteScalar()));
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return pkvalue;
        }

		
		/// <summary>
		/// Reports whether LcCode is already used by another LC: a row with the same code counts
		/// only when its GLcID differs from the one given, so re-saving a record does not match it
		/// against itself. Only the presence of a first row is tested.
		/// </summary>
		public static bool SelectTekrarCode(string LcCode, Guid GLcID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "SELECT * FROM LC WHERE GLcID <> @GLcID AND LcCode = @LcCode";
            sqlCmd.Parameters.AddWithValue("@LcCode", LcCode);
            sqlCmd.Parameters.AddWithValue("@GLcID", GLcID);
            IDataReader iDataReader = sqlCmd.ExecuteReader();
            bool result = false;
            if (iDataReader.Read())
                result = true;
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return result;
        }
		
		/// <summary>
		/// Proposes the next LcCode in the detail group's range. The query keeps LC rows whose code
		/// cast to BIGINT lies between the two bounds, takes the largest plus one, or the lower
		/// bound when none exist, and the HAVING clause drops the row when that value passes the
		/// upper bound, leaving result as "". Example with bounds "0100" and "0199": codes 100 and
		/// 105 give 106; with 199 taken, 200 is out of range and "" is returned.
		/// </summary>
		public static string MaxSubDetailCode(DetailGroupModel DetailGroup, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string result = string.Empty;
            string query = @"SELECT ISNULL(MAX(CAST(LcCode AS BIGINT)) + 1, @MinSubDetailCode) AS LcCode 
FROM (SELECT * FROM dbo.LC WHERE CAST(LcCode AS BIGINT) BETWEEN @MinSubDetailCode AND @MaxSubDetailCode) AS MMM
HAVING  ISNULL(MAX(CAST(LcCode AS BIGINT)) + 1, @MinSubDetailCode) BETWEEN @MinSubDetailCode AND @MaxSubDetailCode";
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = query;
            sqlCmd.Parameters.AddWithValue("@MinSubDetailCode", DetailGroup.MinSubDetailCode);
            sqlCmd.Parameters.AddWithValue("@MaxSubDetailCode", DetailGroup.MaxSubDetailCode);
            IDataReader iDataReader = sqlCmd.ExecuteReader();
            try
            {
                if (iDataReader.Read())
                    result = iDataReader["LcCode"].ToString().PadLeft(DetailGroup.MaxSubDetailCode.Length, '0');
            }
            catch
            {
            }
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return result;
        }
		
		/// <summary>
		/// Returns the LC linked to the given sub-detail through usp_LCSelectBySubDetailID, or null
		/// when the procedure returns no row; if several come back, only the first is mapped.
		/// </summary>
		public static LCModel SelectBySubDetailID(Guid GSubDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_LCSelectBySubDetailID";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@GSubDetailID", GSubDetailID);
            IDataReader iDataReader = sqlCmd.ExecuteReader();
            LCModel LC = null;
            if (iDataReader.Read())
                LC = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return LC;
        }

        /// <summary>
        /// Returns the collection of LCModels retrieved from the database.
        /// </summary>
        public static List<LCModel> SelectAll(Guid GDetailID, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = @"SELECT LC.* FROM LC INNER JOIN tblSubDetailGroup AS Sdtl ON LC.GSubDetailId = Sdtl.GSubDetailId
WHERE Sdtl.GDetailID = @GDetailID";
            // With GuCode left as Guid.Empty, LCs are listed by joining tblSubDetailGroup on
            // GSubDetailId and filtering by GDetailID. Otherwise AHelper.SdtlCond is placed in
            // front of a query that joins the temporary table #Sdtl instead, and @GuCode is added
            // with it, since the query text written here does not use that parameter.
            if (GuCode != default(Guid))
            {
                sqlCmd.CommandText = AHelper.SdtlCond + @"
SELECT LC.* FROM LC INNER JOIN #Sdtl AS Sdtl ON LC.GSubDetailId = Sdtl.GSubDetailId
WHERE Sdtl.GDetailID = @GDetailID";
                sqlCmd.Parameters.AddWithValue("@GuCode", GuCode);
            }
            sqlCmd.Parameters.AddWithValue("@GDetailID", GDetailID);
            IDataReader iDataReader = sqlCmd.ExecuteReader();
            List<LCModel> lstLC = new List<LCModel>();
            while (iDataReader.Read())
                lstLC.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return lstLC;
        }

        /// <summary>
        /// Returns the whole usp_LCSelectAll result as a DataSet through
        /// DpaConnectionManager.ExecuteDataset, without mapping it to models.
        /// </summary>
        public static DataSet SelectAllByDataSet(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_LCSelectAll";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            DataSet ds = DpaConnectionManager.ExecuteDataset(sqlCmd);
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return ds;
        }

        
		public static void Update(LCModel LC, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_LCUpdate";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            if (LC.GLcID == default(Guid))
                sqlCmd.Parameters.AddWithValue("@GLcID", DBNull.Value);
            else
                sqlCmd.Parameters.AddWithValue("@GLcID", LC.GLcID);
            // LcCode is passed as it stands, without the null-to-"" substitution applied to the
            // other strings here and in Insert.
            sqlCmd.Parameters.AddWithValue("@LcCode", LC.LcCode);
            if (LC.LcNo == null)
                sqlCmd.Parameters.AddWithValue("@LcNo", "");
            else
                sqlCmd.Parameters.AddWithValue("@LcNo", LC.LcNo);
            if (LC.GSubDetailID == default(Guid))
                sqlCmd.Parameters.AddWithValue("@GSubDetailID", DBNull.Value);
            else
                sqlCmd.Parameters.AddWithValue("@GSubDetailID", LC.GSubDetailID);
            if (LC.LcDate == null)
                sqlCmd.Parameters.AddWithValue("@LcDate", "");
            else
                sqlCmd.Parameters.AddWithValue("@LcDate", LC.LcDate);
            if (LC.LcType == null)
                sqlCmd.Parameters.AddWithValue("@LcType", "");
            else
                sqlCmd.Parameters.AddWithValue("@LcType", LC.LcType);
            sqlCmd.Parameters.AddWithValue("@LcPrice", LC.LcPrice);
            sqlCmd.Parameters.AddWithValue("@LcPrePrice", LC.LcPrePrice);
            sqlCmd.Parameters.AddWithValue("@LcPrePercent", LC.LcPrePercent);
            if (LC.LcCustName == null)
                sqlCmd.Parameters.AddWithValue("@LcCustName", "");
            else
                sqlCmd.Parameters.AddWithValue("@LcCustName", LC.LcCustName);
            if (LC.LcOpenBank == null)
                sqlCmd.Parameters.AddWithValue("@LcOpenBank", "");
            else
                sqlCmd.Parameters.AddWithValue("@LcOpenBank", LC.LcOpenBank);
            if (LC.LcOpenDate == null)
                sqlCmd.Parameters.AddWithValue("@LcOpenDate", "");
            else
                sqlCmd.Parameters.AddWithValue("@LcOpenDate", LC.LcOpenDate);
            if (LC.LcSarDate == null)
                sqlCmd.Parameters.AddWithValue("@LcSarDate", "");
            else
                sqlCmd.Parameters.AddWithValue("@LcSarDate", LC.LcSarDate);
            if (LC.TasvieCondition == null)
                sqlCmd.Parameters.AddWithValue("@TasvieCondition", "");
            else
                sqlCmd.Parameters.AddWithValue("@TasvieCondition", LC.TasvieCondition);
            if (LC.ConditionDate == null)
                sqlCmd.Parameters.AddWithValue("@ConditionDate", "");
            else
                sqlCmd.Parameters.AddWithValue("@ConditionDate", LC.ConditionDate);
            if (LC.TasvieDate == null)
                sqlCmd.Parameters.AddWithValue("@TasvieDate", "");
            else
                sqlCmd.Parameters.AddWithValue("@TasvieDate", LC.TasvieDate);
            if (LC.LcDesc == null)
                sqlCmd.Parameters.AddWithValue("@LcDesc", "");
            else
                sqlCmd.Parameters.AddWithValue("@LcDesc", LC.LcDesc);
            if (LC.KalaDesc == null)
                sqlCmd.Parameters.AddWithValue("@KalaDesc", "");
            else
                sqlCmd.Parameters.AddWithValue("@KalaDesc", LC.KalaDesc);
            sqlCmd.Parameters.AddWithValue("@KalaAmount", LC.KalaAmount);
            if (LC.PreFactorNo == null)
                sqlCmd.Parameters.AddWithValue("@PreFactorNo", "");
            else
                sqlCmd.Parameters.AddWithValue("@PreFactorNo", LC.PreFactorNo);
            if (LC.PreFactorDate == null)
                sqlCmd.Parameters.AddWithValue("@PreFactorDate", "");
            else
                sqlCmd.Parameters.AddWithValue("@PreFactorDate", LC.PreFactorDate);
            sqlCmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }

        
		/// <summary>
		/// Deletes the LC identified by GLcID through usp_LCDelete; nothing is returned to the
		/// caller.
		/// </summary>
		public static void Delete(Guid GLcID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_LCDelete";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@GLcID", GLcID);
            sqlCmd.ExecuteNonQuery();
			DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }
    }
}
