/*
 * Reads budget figures from the accounting database and turns each result row into a
 * BoudjectModel, or returns a raw DataSet for two detail views. Each list method builds a command
 * with DpaConnectionManager.ConfigureCommand and binds its parameters. It then streams rows
 * through the shared ConvertDataRowToObject, adds any extra columns, and disposes the reader and
 * calls CloseConnection in a finally block. The inline queries are prefixed with AHelper.SdtlCond
 * and join the #Sdtl temporary table, which the SELECT text itself never creates. Callers may pass
 * their own connection, transaction and database name, and each method passes sqlTran on to
 * CloseConnection.
 */
using JalnovoAccModel;
using DPA.CommonLibrary;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace CaldaNia
{
    public sealed class BoudjectDAL
    {
        /// <summary>
        /// Maps the columns that every budget query returns: BoudjectId, AccountName, bDate and
        /// CalcPrice. BoudjectId is parsed from its string form, so a ROW_NUMBER value of 3 becomes
        /// the int 3, and a NULL or non-numeric value throws. A NULL bDate becomes an empty string.
        /// Callers read any extra columns such as BankNo themselves.
        /// </summary>
        private static BoudjectModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            BoudjectModel BoudjectModel = new BoudjectModel();
            BoudjectModel.BoudjectId = int.Parse(iDataReader["BoudjectId"].ToString());
            BoudjectModel.AccountName = iDataReader["AccountName"].ToString();
            BoudjectModel.bDate = iDataReader["bDate"].ToString();
            // A NULL CalcPrice is skipped, so the model keeps whatever default it starts with
            // instead of failing in decimal.Parse.
            if (iDataReader["CalcPrice"] != System.DBNull.Value) BoudjectModel.CalcPrice = decimal.Parse(iDataReader["CalcPrice"].ToString());
            // MainPrice starts out equal to the computed amount, so both fields hold the same
            // value when the row is returned.
            BoudjectModel.MainPrice = BoudjectModel.CalcPrice;
            return BoudjectModel;
        }

        /// <summary>
        /// Returns one row per bank account whose ledger balance up to ToDate in the given
        /// financial year is not zero, with bank number and name filled in.
        /// </summary>
        public static List<BoudjectModel> Select_Naghd(string ToDate, int FinancialYear, System.Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The balance is debits minus credits per account, so debits of 500 and credits of 200
            // give a CalcPrice of 300. HAVING drops accounts that net to exactly zero. The ledger
            // row must match the account on GAccID and on all three sub-detail columns. ROW_NUMBER
            // numbers the results 1..n in account-name order, and that number becomes BoudjectId.
            sqlcmd.CommandText = AHelper.SdtlCond + @"SELECT ROW_NUMBER() OVER (Order BY Ac.AccountName) AS BoudjectId, Ac.AccountNo AS BankNo, Ac.AccountName AS BankName,
	Ac.AccountName, N'' AS bDate, SUM(Sr.Debit) - SUM(Sr.Credit) AS CalcPrice
FROM   dbo.tblSanadrad Sr INNER JOIN dbo.tblSanad Ts ON Sr.GSanadID = Ts.GSanadID INNER JOIN
      dbo.tblAccountNo Ac ON Sr.GAccID = Ac.GBankID AND Sr.GSubDetailID = Ac.GBankSubDetailID4 AND 
      Sr.GSubDetailID5 = Ac.GBankSubDetailID5 AND Sr.GSubDetailID6 = Ac.GBankSubDetailID6 INNER JOIN
	  #Sdtl AS Sdtl ON Ac.GAccSubDetailID4 = Sdtl.GSubDetailID
WHERE Ts.FinancialYear = @FinancialYear AND Ts.SanadDate <= @ToDate
GROUP BY Ac.AccountName, Ac.AccountNo
HAVING SUM(Sr.Debit) - SUM(Sr.Credit) <> 0";
            // GuCode does not appear in the SELECT text, so only the prepended AHelper.SdtlCond
            // text can use it.
            sqlcmd.Parameters.AddWithValue("GuCode", GuCode);
            sqlcmd.Parameters.AddWithValue("ToDate", ToDate);
            sqlcmd.Parameters.AddWithValue("FinancialYear", FinancialYear);

            IDataReader iDataReader = sqlcmd.ExecuteReader();
            List<BoudjectModel> BoudjectModelCollection = new List<BoudjectModel>();
            try
            {
                while (iDataReader.Read())
                {
                    BoudjectModel BoudjectModel = ConvertDataRowToObject(iDataReader);
                    BoudjectModel.BankNo = iDataReader["BankNo"].ToString();
                    BoudjectModel.BankName = iDataReader["BankName"].ToString();
                    // BankPrice copies the balance, so for this query it equals both CalcPrice and
                    // MainPrice.
                    BoudjectModel.BankPrice = BoudjectModel.CalcPrice;
                    BoudjectModelCollection.Add(BoudjectModel);
                }
            }
            finally
            {
                // Runs even when a row fails to parse, so the reader is disposed before the
                // connection is closed.
                iDataReader.Dispose();
                DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            }
            return BoudjectModelCollection;
        }

        /// <summary>
        /// Runs the usp_BudjectPardakht procedure for one account and date range. Its result set
        /// has to supply the four columns that ConvertDataRowToObject reads, or the mapping throws.
        /// </summary>
        public static List<BoudjectModel> Select_Pardakhti(System.Guid GAccId, string FromDate, string ToDate, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "usp_BudjectPardakht";
            sqlcmd.CommandType = CommandType.StoredProcedure;
            sqlcmd.Parameters.AddWithValue("GAccId", GAccId);
            sqlcmd.Parameters.AddWithValue("FromDate", FromDate);
            sqlcmd.Parameters.AddWithValue("ToDate", ToDate);
            sqlcmd.Parameters.AddWithValue("FinancialYear", FinancialYear);

            IDataReader iDataReader = sqlcmd.ExecuteReader();
            List<BoudjectModel> BoudjectModelCollection = new List<BoudjectModel>();
            try
            {
                while (iDataReader.Read())
                {
                    BoudjectModel BoudjectModel = ConvertDataRowToObject(iDataReader);
                    BoudjectModelCollection.Add(BoudjectModel);
                }
            }
            finally
            {
                iDataReader.Dispose();
                DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            }
            return BoudjectModelCollection;
        }

        /// <summary>
        /// Same pattern as Select_Pardakhti, but the procedure takes both a receipt-side and a
        /// payment-side account id.
        /// </summary>
        public static List<BoudjectModel> Select_Daryafti(System.Guid GDaryaftAccId, System.Guid GPardakhtAccId, string FromDate, string ToDate, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "usp_BudjectDaryaftPardakht";
            sqlcmd.CommandType = CommandType.StoredProcedure;
            sqlcmd.Parameters.AddWithValue("GDaryaftAccId", GDaryaftAccId);
            sqlcmd.Parameters.AddWithValue("GPardakhtAccId", GPardakhtAccId);
            sqlcmd.Parameters.AddWithValue("FromDate", FromDate);
            sqlcmd.Parameters.AddWithValue("ToDate", ToDate);
            sqlcmd.Parameters.AddWithValue("FinancialYear", FinancialYear);

            IDataReader iDataReader = sqlcmd.ExecuteReader();
            List<BoudjectModel> BoudjectModelCollection = new List<BoudjectModel>();
            try
            {
                while (iDataReader.Read())
                {
                    BoudjectModel BoudjectModel = ConvertDataRowToObject(iDataReader);
                    BoudjectModelCollection.Add(BoudjectModel);
                }
            }
            finally
            {
                iDataReader.Dispose();
                DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            }
            return BoudjectModelCollection;
        }

        /// <summary>
        /// Unlike the list methods, this hands back the whole DataSet unmapped, so callers read the
        /// procedure's columns directly. BoudjectId picks the row of the summary whose details are
        /// wanted.
        /// </summary>
        public static DataSet Select_DaryaftPardakhtDetail(System.Guid GDaryaftAccId, System.Guid GPardakhtAccId, string FromDate, string ToDate, int FinancialYear, int BoudjectId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "usp_BudjectDaryaftPardakhtDetail";
            sqlcmd.CommandType = CommandType.StoredProcedure;
            sqlcmd.Parameters.AddWithValue("GDaryaftAccId", GDaryaftAccId);
            sqlcmd.Parameters.AddWithValue("GPardakhtAccId", GPardakhtAccId);
            sqlcmd.Parameters.AddWithValue("FromDate", FromDate);
            sqlcmd.Parameters.AddWithValue("ToDate", ToDate);
            sqlcmd.Parameters.AddWithValue("FinancialYear", FinancialYear);
            sqlcmd.Parameters.AddWithValue("BoudjectId", BoudjectId);
            // ExecuteDataset fills the set before the connection is closed on the next line.
            DataSet dsMain = DpaConnectionManager.ExecuteDataset(sqlcmd);
            DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return dsMain;
        }

        /// <summary>
        /// Lists the rows of tblChkd (joined to their transfers and bank accounts) up to ToDate,
        /// mapped to the model with the bank number and name.
        /// </summary>
        public static List<BoudjectModel> Select_Chkd(string ToDate, System.Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // CheckNo fills AccountName and SarDate fills bDate, so the shared converter can map
            // these rows. ISNULL turns a NULL status into an empty string, which fails the = '1'
            // test. Only transfer rows with OperKind 120 are kept, and rows with a zero CheckPrice
            // are dropped. Unlike the ledger queries, there is no financial-year filter, only the
            // ToDate bound.
            sqlcmd.CommandText = AHelper.SdtlCond + @"SELECT ROW_NUMBER() OVER (Order BY CheckNo) AS BoudjectId, 
    CheckNo AS AccountName, SarDate AS bDate, CheckPrice AS CalcPrice, AccountNo AS BankNo, AccountName AS BankName
FROM tblChkd INNER JOIN #Sdtl AS Sdtl ON tblChkd.GSubDetailId_Dar = Sdtl.GSubDetailID  INNER JOIN 
	tblTransChkd ON tblTransChkd.GChkdID = tblchkd.GChkdID INNER JOIN
	tblAccountNo ON tblTransChkd.GBankId = tblAccountNo.GAccountId
WHERE ISNULL(tblchkd.CheckStatus, '') = '1' 
    AND tblTransChkd.OperKind = 120
	AND SarDate <= @ToDate
	AND CheckPrice <> 0";
            sqlcmd.Parameters.AddWithValue("GuCode", GuCode);
            sqlcmd.Parameters.AddWithValue("ToDate", ToDate);

            IDataReader iDataReader = sqlcmd.ExecuteReader();
            List<BoudjectModel> BoudjectModelCollection = new List<BoudjectModel>();
            try
            {
                while (iDataReader.Read())
                {
                    BoudjectModel BoudjectModel = ConvertDataRowToObject(iDataReader);
                    BoudjectModel.BankNo = iDataReader["BankNo"].ToString();
                    BoudjectModel.BankName = iDataReader["BankName"].ToString();
                    BoudjectModelCollection.Add(BoudjectModel);
                }
            }
            finally
            {
                iDataReader.Dispose();
                DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            }
            return BoudjectModelCollection;
        }

        /// <summary>
        /// Returns one row per sub-detail name whose balance on the account referenced by
        /// GMDaryaftAccCodeID is not zero. The balance covers ledger rows up to ToDate in the
        /// financial year.
        /// </summary>
        public static List<BoudjectModel> Select_Debit(string ToDate, int FinancialYear, System.Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The tblGlobalValue row is chosen by AccYear, so the same year selects both the
            // account setting and the ledger rows. SD4 is an inner join, so only ledger rows whose
            // sub-detail is in #Sdtl count. SD5 and SD6 are left joins and do not filter rows. The
            // amount is debit minus credit.
            sqlcmd.CommandText = AHelper.SdtlCond + @"SELECT ROW_NUMBER() OVER (Order BY SD4.SubDetailName) AS BoudjectId, 
	SD4.SubDetailName AS AccountName, N'' AS bDate, SUM(Sr.Debit) - SUM(Sr.Credit) AS CalcPrice
FROM   dbo.tblSanadrad Sr INNER JOIN dbo.tblSanad Ts ON Sr.GSanadID = Ts.GSanadID INNER JOIN
      dbo.tblGlobalValue Ac ON Sr.GAccID = Ac.GMDaryaftAccCodeID INNER JOIN 
      #Sdtl SD4 ON Sr.GSubDetailID = SD4.GSubDetailID LEFT OUTER JOIN 
      #Sdtl SD5 ON Sr.GSubDetailID5 = SD5.GSubDetailID LEFT OUTER JOIN 
      #Sdtl SD6 ON Sr.GSubDetailID6 = SD6.GSubDetailID
WHERE ac.AccYear = @FinancialYear AND Ts.FinancialYear = @FinancialYear AND Ts.SanadDate <= @ToDate
GROUP BY SD4.SubDetailName
HAVING SUM(Sr.Debit) - SUM(Sr.Credit) <> 0";
            sqlcmd.Parameters.AddWithValue("GuCode", GuCode);
            sqlcmd.Parameters.AddWithValue("ToDate", ToDate);
            sqlcmd.Parameters.AddWithValue("FinancialYear", FinancialYear);

            IDataReader iDataReader = sqlcmd.ExecuteReader();
            List<BoudjectModel> BoudjectModelCollection = new List<BoudjectModel>();
            try
            {
                while (iDataReader.Read())
                {
                    BoudjectModel BoudjectModel = ConvertDataRowToObject(iDataReader);
                    BoudjectModelCollection.Add(BoudjectModel);
                }
            }
            finally
            {
                iDataReader.Dispose();
                DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            }
            return BoudjectModelCollection;
        }

        /// <summary>
        /// Lists rows of tblCheckDetail with status '1', dated up to ToDate, whose account's
        /// sub-detail is in #Sdtl, with the bank number and name attached.
        /// </summary>
        public static List<BoudjectModel> Select_Chkp(string ToDate, System.Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // CheckSerial fills AccountName and CheckDate fills bDate. Here the #Sdtl filter goes
            // through the account's GAccSubDetailID4, whereas Select_Chkd filters on the check's
            // own sub-detail.
            sqlcmd.CommandText = AHelper.SdtlCond + @"SELECT ROW_NUMBER() OVER (Order BY CheckSerial) AS BoudjectId, 
    CheckSerial AS AccountName, CheckDate AS bDate, CheckPrice AS CalcPrice, AccountNo AS BankNo, AccountName AS BankName
FROM tblCheckDetail INNER JOIN dbo.tblAccountNo AS Ac ON tblCheckDetail.GAccountId = Ac.GAccountId INNER JOIN 
	#Sdtl AS Sdtl ON Ac.GAccSubDetailID4 = Sdtl.GSubDetailID
WHERE ISNULL(CheckStatus, '') = '1'
	AND CheckDate <= @ToDate
    AND CheckPrice <> 0";
            sqlcmd.Parameters.AddWithValue("GuCode", GuCode);
            sqlcmd.Parameters.AddWithValue("ToDate", ToDate);

            IDataReader iDataReader = sqlcmd.ExecuteReader();
            List<BoudjectModel> BoudjectModelCollection = new List<BoudjectModel>();
            try
            {
                while (iDataReader.Read())
                {
                    BoudjectModel BoudjectModel = ConvertDataRowToObject(iDataReader);
                    BoudjectModel.BankNo = iDataReader["BankNo"].ToString();
                    BoudjectModel.BankName = iDataReader["BankName"].ToString();
                    BoudjectModelCollection.Add(BoudjectModel);
                }
            }
            finally
            {
                iDataReader.Dispose();
                DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            }
            return BoudjectModelCollection;
        }

        /// <summary>
        /// Mirror of Select_Debit on the account referenced by GMPardakhtAccCodeID. The sign is
        /// reversed so that a credit balance comes out positive.
        /// </summary>
        public static List<BoudjectModel> Select_Credit(string ToDate, int FinancialYear, System.Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Credit minus debit: credits of 800 and debits of 300 give 500, and an account that
            // nets to zero is left out by HAVING.
            sqlcmd.CommandText = AHelper.SdtlCond + @"SELECT ROW_NUMBER() OVER (Order BY SD4.SubDetailName) AS BoudjectId, 
	SD4.SubDetailName AS AccountName, N'' AS bDate, SUM(Sr.Credit) - SUM(Sr.Debit) AS CalcPrice
FROM   dbo.tblSanadrad Sr INNER JOIN dbo.tblSanad Ts ON Sr.GSanadID = Ts.GSanadID INNER JOIN
      dbo.tblGlobalValue Ac ON Sr.GAccID = Ac.GMPardakhtAccCodeID INNER JOIN 
      #Sdtl SD4 ON Sr.GSubDetailID = SD4.GSubDetailID LEFT OUTER JOIN 
      #Sdtl SD5 ON Sr.GSubDetailID5 = SD5.GSubDetailID LEFT OUTER JOIN 
      #Sdtl SD6 ON Sr.GSubDetailID6 = SD6.GSubDetailID
WHERE ac.AccYear = @FinancialYear AND Ts.FinancialYear = @FinancialYear AND Ts.SanadDate <= @ToDate
GROUP BY SD4.SubDetailName
HAVING SUM(Sr.Credit) - SUM(Sr.Debit) <> 0";
            sqlcmd.Parameters.AddWithValue("GuCode", GuCode);
            sqlcmd.Parameters.AddWithValue("ToDate", ToDate);
            sqlcmd.Parameters.AddWithValue("FinancialYear", FinancialYear);

            IDataReader iDataReader = sqlcmd.ExecuteReader();
            List<BoudjectModel> BoudjectModelCollection = new List<BoudjectModel>();
            try
            {
                while (iDataReader.Read())
                {
                    BoudjectModel BoudjectModel = ConvertDataRowToObject(iDataReader);
                    BoudjectModelCollection.Add(BoudjectModel);
                }
            }
            finally
            {
                iDataReader.Dispose();
                DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            }
            return BoudjectModelCollection;
        }

        /// <summary>
        /// Projects payroll costs for the rest of the year from the latest salary month on record,
        /// as up to five labelled rows.
        /// </summary>
        public static List<BoudjectModel> Select_Payrol(int Month, int FinancialYear, System.Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // @sMonth is the highest month stored for the year, and @Zarib is how many months
            // remain up to the requested Month. With Month 12 and a latest month of 9, @Zarib is
            // 3, so a net salary total of 1000 becomes 3000. Each UNION ALL branch has HAVING with
            // no GROUP BY, so it yields one row only when its unmultiplied sum is non-zero. If
            // Month equals the latest month, rows still appear but with a CalcPrice of 0. With no
            // salary rows for the year, @sMonth is NULL and nothing matches.
            sqlcmd.CommandText = AHelper.SdtlCond + @"DECLARE @sMonth int
DECLARE @Zarib int

SELECT @sMonth = MAX(CAST(sMonth AS INT)) FROM tblSalary WHERE sYear = @FinancialYear
SET @Zarib = @Month - @sMonth 

SELECT 1 AS BoudjectId, N'حقوق پرداختنی' AS AccountName, '' AS bDate, @Zarib * (SUM(sTotalPrice) - SUM(sSumKosor)) AS CalcPrice
FROM   tblSalary AS Ts INNER JOIN tblEmploy AS Te ON Ts.GEmpID = Te.GEmpId INNER JOIN #Sdtl AS Sdtl ON Te.GSubDetailID = Sdtl.GSubDetailID
WHERE  sYear = @FinancialYear AND sMonth = @sMonth
HAVING SUM(sTotalPrice) - SUM(sSumKosor) <> 0
UNION ALL
SELECT 1 AS BoudjectId, N'بیمه سهم کارفرما' AS AccountName, '' AS bDate, @Zarib * SUM(sKarfarInsurance) AS CalcPrice
FROM   tblSalary AS Ts INNER JOIN tblEmploy AS Te ON Ts.GEmpID = Te.GEmpId INNER JOIN #Sdtl AS Sdtl ON Te.GSubDetailID = Sdtl.GSubDetailID
WHERE  sYear = @FinancialYear AND sMonth = @sMonth
HAVING SUM(sKarfarInsurance) <> 0
UNION ALL
SELECT 1 AS BoudjectId, N'بیمه بیکاری' AS AccountName, '' AS bDate, @Zarib * SUM(sBikaryInsurance) AS CalcPrice
FROM   tblSalary AS Ts INNER JOIN tblEmploy AS Te ON Ts.GEmpID = Te.GEmpId INNER JOIN #Sdtl AS Sdtl ON Te.GSubDetailID = Sdtl.GSubDetailID
WHERE  sYear = @FinancialYear AND sMonth = @sMonth
HAVING SUM(sBikaryInsurance) <> 0
UNION ALL
SELECT 1 AS BoudjectId, N'بیمه سهم کارگر' AS AccountName, '' AS bDate, @Zarib * SUM(sKargarInsurance) AS CalcPrice
FROM   tblSalary AS Ts INNER JOIN tblEmploy AS Te ON Ts.GEmpID = Te.GEmpId INNER JOIN #Sdtl AS Sdtl ON Te.GSubDetailID = Sdtl.GSubDetailID
WHERE  sYear = @FinancialYear AND sMonth = @sMonth
HAVING SUM(sKargarInsurance) <> 0
UNION ALL
SELECT 1 AS BoudjectId, N'مالیات حقوق' AS AccountName, '' AS bDate, @Zarib * SUM(sTax) AS CalcPrice
FROM   tblSalary AS Ts INNER JOIN tblEmploy AS Te ON Ts.GEmpID = Te.GEmpId INNER JOIN #Sdtl AS Sdtl ON Te.GSubDetailID = Sdtl.GSubDetailID
WHERE  sYear = @FinancialYear AND sMonth = @sMonth
HAVING SUM(sTax) <> 0";

            sqlcmd.Parameters.AddWithValue("GuCode", GuCode);
            sqlcmd.Parameters.AddWithValue("Month", Month);
            sqlcmd.Parameters.AddWithValue("FinancialYear", FinancialYear);

            IDataReader iDataReader = sqlcmd.ExecuteReader();
            List<BoudjectModel> BoudjectModelCollection = new List<BoudjectModel>();
            try
            {
                while (iDataReader.Read())
                {
                    // Every row carries BoudjectId 1, so callers cannot tell the rows apart by
                    // that field.
                    BoudjectModel BoudjectModel = ConvertDataRowToObject(iDataReader);
                    BoudjectModelCollection.Add(BoudjectModel);
                }
            }
            finally
            {
                iDataReader.Dispose();
                DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            }
            return BoudjectModelCollection;
        }

        /// <summary>
        /// Runs the same projection as Select_Payrol. It returns only a name column and an amount
        /// column, with the Persian headers written in the SQL, as a DataSet that callers can show
        /// directly.
        /// </summary>
        public static DataSet Select_Payrol_Dataset(int Month, int FinancialYear, System.Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = AHelper.SdtlCond + @"DECLARE @sMonth int
DECLARE @Zarib int

SELECT @sMonth = MAX(CAST(sMonth AS INT)) FROM tblSalary WHERE sYear = @FinancialYear
SET @Zarib = @Month - @sMonth 

SELECT N'حقوق پرداختنی' AS [نام هزینه], @Zarib * (SUM(sTotalPrice) - SUM(sSumKosor)) AS [مبلغ]
FROM   tblSalary AS Ts INNER JOIN tblEmploy AS Te ON Ts.GEmpID = Te.GEmpId INNER JOIN #Sdtl AS Sdtl ON Te.GSubDetailID = Sdtl.GSubDetailID
WHERE  sYear = @FinancialYear AND sMonth = @sMonth
HAVING SUM(sTotalPrice) - SUM(sSumKosor) <> 0
UNION ALL
SELECT N'بیمه سهم کارفرما' AS [نام هزینه], @Zarib * SUM(sKarfarInsurance) AS [مبلغ]
FROM   tblSalary AS Ts INNER JOIN tblEmploy AS Te ON Ts.GEmpID = Te.GEmpId INNER JOIN #Sdtl AS Sdtl ON Te.GSubDetailID = Sdtl.GSubDetailID
WHERE  sYear = @FinancialYear AND sMonth = @sMonth
HAVING SUM(sKarfarInsurance) <> 0
UNION ALL
SELECT N'بیمه بیکاری' AS [نام هزینه], @Zarib * SUM(sBikaryInsurance) AS [مبلغ]
FROM   tblSalary AS Ts INNER JOIN tblEmploy AS Te ON Ts.GEmpID = Te.GEmpId INNER JOIN #Sdtl AS Sdtl ON Te.GSubDetailID = Sdtl.GSubDetailID
WHERE  sYear = @FinancialYear AND sMonth = @sMonth
HAVING SUM(sBikaryInsurance) <> 0
UNION ALL
SELECT N'بیمه سهم کارگر' AS [نام هزینه], @Zarib * SUM(sKargarInsurance) AS [مبلغ]
FROM   tblSalary AS Ts INNER JOIN tblEmploy AS Te ON Ts.GEmpID = Te.GEmpId INNER JOIN #Sdtl AS Sdtl ON Te.GSubDetailID = Sdtl.GSubDetailID
WHERE  sYear = @FinancialYear AND sMonth = @sMonth
HAVING SUM(sKargarInsurance) <> 0
UNION ALL
SELECT N'مالیات حقوق' AS [نام هزینه], @Zarib * SUM(sTax) AS [مبلغ]
FROM   tblSalary AS Ts INNER JOIN tblEmploy AS Te ON Ts.GEmpID = Te.GEmpId INNER JOIN #Sdtl AS Sdtl ON Te.GSubDetailID = Sdtl.GSubDetailID
WHERE  sYear = @FinancialYear AND sMonth = @sMonth
HAVING SUM(sTax) <> 0";

            sqlcmd.Parameters.AddWithValue("GuCode", GuCode);
            sqlcmd.Parameters.AddWithValue("Month", Month);
            sqlcmd.Parameters.AddWithValue("FinancialYear", FinancialYear);
            DataSet dsMain = DpaConnectionManager.ExecuteDataset(sqlcmd);
            DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return dsMain;
        }
    }
}
