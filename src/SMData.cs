/*
 * Serves the SMTaraz definitions table and the per-account balance queries built on the voucher
 * tables. SelectTaraz and SelectSmSodZian run the same aggregation over tblSanadrad, tblSanad and
 * tblCoding for one financial year. They differ only in returning a DataTable or a list of
 * SMTarazModel. The remaining methods read or update SMTaraz rows and share ConvertDataRowToObject
 * to map TCode, TName and the two formula columns. The balance queries read the year's opening and
 * closing voucher ids from tblGlobalValue, and OrganDescDAL.UpdateGlobalFirstSanad writes the
 * opening one.
 */
using System;
using JalnovoAccModel;
using System.Data.SqlClient;
using System.Data;
using System.Collections.Generic;

namespace CaldaNia
{
    public sealed class SMData
    {

        /// <summary>
        /// Copies only the four definition columns and leaves AccCode and the amounts at the
        /// model's defaults, so it fits SMTaraz rows and not the balance query.
        /// </summary>
        private static SMTarazModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            SMTarazModel model = new SMTarazModel();
            model.TCode = iDataReader["TCode"].ToString();
            model.TName = iDataReader["TName"].ToString();
            model.TFormulaFar = iDataReader["TFormulaFar"].ToString();
            model.TFormulaEng = iDataReader["TFormulaEng"].ToString();
            return model;
        }


        /// <summary>
        /// Returns one row per AccCode: Debit and Credit hold the period's totals, while
        /// DebitAvalDore and CreditAvalDore come from the year's opening voucher. ISNULL keeps
        /// NULLs out of the voucher-id subqueries, because a NULL in its list would make NOT IN
        /// match no rows.
        /// </summary>
        public static DataTable SelectTaraz(string fromDate, string toDate, int year, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The first branch sums entries dated between fromDate and toDate and skips the year's
            // closing voucher. The second branch sums the opening voucher's entries with no date
            // filter. Both keep only vouchers whose Status is below '9'. UNION ALL stacks the two,
            // and the outer GROUP BY adds them per account. Example: account 1101 with period
            // Debit 500 and Credit 200 and an opening Debit of 1000 gives (500,200,0,0) and
            // (0,0,1000,0), which sum to (500,200,1000,0).
            cmd.CommandText = @"SELECT AccCode, Sum(Debit) AS Debit, Sum(Credit) AS Credit, Sum(DebitAvalDore) AS DebitAvalDore, Sum(CreditAvalDore) AS CreditAvalDore
From (Select C.AccCode, Sum(sr.Debit) AS Debit , Sum(sr.Credit) AS Credit, 0 AS DebitAvalDore, 0 AS CreditAvalDore
      From tblSanadrad sr INNER JOIN tblSanad s On sr.GSanadID = s.GSanadID INNER JOIN tblCoding c On sr.GAccID = c.GAccID
      Where s.FinancialYear = @FinancialYear
		AND s.SanadDate Between @FromDate AND @ToDate
		AND s.[Status] < '9'
	    AND s.GSanadID Not In 
			(Select ISNULL(GCloseYearSanadID, '00000000-0000-0000-0000-000000000000') AS GSanadID From tblGlobalValue Where FinancialYear = @FinancialYear)
     Group By c.AccCode
     UNION ALL 
     SELECT C.AccCode, 0 AS Debit , 0 AS Credit, Sum(sr.Debit) AS DebitAvalDore , Sum(sr.Credit) AS CreditAvalDore
     FROM tblSanadrad sr Inner Join tblSanad s On sr.GSanadID = s.GSanadID INNER JOIN tblCoding c On sr.GAccID = c.GAccID
     WHERE s.FinancialYear = @FinancialYear 
		AND s.[Status] < '9'
	    AND s.GSanadID In 
		    (SELECT ISNULL(GFirstSanadID, '00000000-0000-0000-0000-000000000000') AS GSanadID From tblGlobalValue Where FinancialYear = @FinancialYear)
	 Group By c.AccCode) t1
Group By AccCode
Order By AccCode";
            // The same year value fills both @FinancialYear uses in the query. The dates are sent
            // as strings and compared with SanadDate by SQL Server.
            cmd.Parameters.AddWithValue("@FinancialYear", year);
            cmd.Parameters.AddWithValue("@FromDate", fromDate);
            cmd.Parameters.AddWithValue("@ToDate", toDate);
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            DataTable dt = new DataTable();
            da.Fill(dt);
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return dt;
        }

        /// <summary>
        /// Runs the same query as SelectTaraz but returns SMTarazModel objects that carry only
        /// AccCode and the four amounts; the definition fields stay at their defaults.
        /// </summary>
        public static List<SMTarazModel> SelectSmSodZian(string fromDate, string toDate, int year, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = @"SELECT AccCode, Sum(Debit) AS Debit, Sum(Credit) AS Credit,
		Sum(DebitAvalDore) AS DebitAvalDore, Sum(CreditAvalDore) AS CreditAvalDore
From (  SELECT C.AccCode, Sum(sr.Debit) AS Debit, Sum(sr.Credit) AS Credit, 0 AS DebitAvalDore, 0 AS CreditAvalDore
        FROM tblSanadrad sr Inner Join tblSanad s ON sr.GSanadID = s.GSanadID
        INNER JOIN tblCoding c ON sr.GAccID = c.GAccID
        WHERE s.FinancialYear = @FinancialYear AND s.SanadDate Between @FromDate And @ToDate
		    AND s.[Status] < '9'
            AND s.GSanadID NOT IN 
                (SELECT ISNULL(GCloseYearSanadID, '00000000-0000-0000-0000-000000000000') AS GSanadID FROM tblGlobalValue WHERE FinancialYear = @FinancialYear)
        GROUP BY c.AccCode
        UNION ALL 
        SELECT C.AccCode, 0 AS Debit , 0 AS Credit , 
                            SUM(sr.Debit) AS DebitAvalDore , Sum(sr.Credit) AS CreditAvalDore
        FROM tblSanadrad sr Inner Join tblSanad s ON sr.GSanadID = s.GSanadID
        INNER JOIN tblCoding c On sr.GAccID = c.GAccID
        WHERE s.FinancialYear = @FinancialYear 
		    AND s.[Status] < '9'
            And s.GSanadID IN 
                (SELECT ISNULL(GFirstSanadID, '00000000-0000-0000-0000-000000000000') AS GSanadID FROM tblGlobalValue WHERE FinancialYear = @FinancialYear)
        GROUP BY c.AccCode) t1
GROUP BY AccCode
ORDER BY AccCode ";
            cmd.Parameters.AddWithValue("@FinancialYear", year);
            cmd.Parameters.AddWithValue("@FromDate", fromDate);
            cmd.Parameters.AddWithValue("@ToDate", toDate);
            IDataReader iDataReader = cmd.ExecuteReader();
            List<SMTarazModel> listModel = new List<SMTarazModel>();
            // Builds one model per account row; an empty result gives an empty list, not null.
            while (iDataReader.Read())
            {
                SMTarazModel model = new SMTarazModel();

                model.AccCode = iDataReader["AccCode"].ToString();

                // Amounts are parsed only when not NULL. A SUM over nothing but NULL values
                // returns NULL, which leaves the model's default in place.
                if (iDataReader["Debit"] != DBNull.Value) model.Debit = Decimal.Parse(iDataReader["Debit"].ToString());
                if (iDataReader["Credit"] != DBNull.Value) model.Credit = Decimal.Parse(iDataReader["Credit"].ToString());
                if (iDataReader["DebitAvaldore"] != DBNull.Value) model.DebitAvaldore = Decimal.Parse(iDataReader["DebitAvaldore"].ToString());
                if (iDataReader["CreditAvaldore"] != DBNull.Value) model.CreditAvaldore = Decimal.Parse(iDataReader["CreditAvaldore"].ToString());
                listModel.Add(model);
            }
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return listModel;
        }

        /// <summary>
        /// Returns every SMTaraz row ordered by TType, plus EndPrice and FirstPrice as decimal(18)
        /// columns set to 0 in every row. The DataTable therefore has decimal columns by those
        /// names.
        /// </summary>
        public static DataTable SelectSMTaraz(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"Select SMTaraz.*, cast(0 as decimal(18)) as EndPrice, cast(0 as decimal(18)) as FirstPrice
                                From SMTaraz
                                Order By TType ";
            DataTable dt = new DataTable();
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            da.Fill(dt);
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return dt;
        }
        /// <summary>
        /// Returns the definition with the given TCode. When none matches, it returns a freshly
        /// built model rather than null, unlike OrganDescDAL.Select.
        /// </summary>
        public static SMTarazModel Select(string TCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "Select SMTaraz.* From SMTaraz Where TCode = @TCode ";
            cmd.Parameters.AddWithValue("@TCode", TCode);
            IDataReader iDataReader = cmd.ExecuteReader();
            SMTarazModel SMTaraz = new SMTarazModel();
            if (iDataReader.Read())
                SMTaraz = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return SMTaraz;
        }
        /// <summary>
        /// Writes only TFormulaEng and TName for the row with model.TCode. TFormulaFar is left
        /// unchanged, and a TCode with no row changes nothing.
        /// </summary>
        public static void Update(SMTarazModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "UPDATE SMTaraz SET TFormulaEng = @TFormulaEng, TName = @TName WHERE TCode = @TCode ";
            cmd.Parameters.AddWithValue("@TCode", model.TCode);
            cmd.Parameters.AddWithValue("@TFormulaEng", model.TFormulaEng);
            cmd.Parameters.AddWithValue("@TName", model.TName);
            cmd.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        /// <summary>
        /// Returns the definitions whose TCode starts with 'SZ'. SQL Substring counts from 1, so
        /// Substring(TCode,1,2) is the first two characters.
        /// </summary>
        public static List<SMTarazModel> SelectSZ(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM SMTaraz WHERE Substring(TCode,1,2) = 'SZ' ORDER BY TCODE";
            IDataReader iDataReader = cmd.ExecuteReader();
            List<SMTarazModel> listModel = new List<SMTarazModel>();
            while (iDataReader.Read())
                listModel.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return listModel;
        }
        /// <summary>
        /// Returns every definition ordered by TCode; an empty table gives an empty list.
        /// </summary>
        public static List<SMTarazModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM SMTaraz ORDER BY TCODE";
            IDataReader iDataReader = cmd.ExecuteReader();
            List<SMTarazModel> listModel = new List<SMTarazModel>();
            while (iDataReader.Read())
                listModel.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return listModel;
        }
    }
}
