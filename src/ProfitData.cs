/*
 * Static SQL Server data-access methods for profit and sale-cost reports. Each method gets a
 * command from DpaConnectionManager.ConfigureCommand, runs inline SQL or a stored procedure, maps
 * the rows onto model objects, and then hands the connection and transaction back to
 * DpaConnectionManager.CloseConnection. The ProfitReport, SmSodZian and SaleCost tables each have
 * a delete-all, insert-list and select-all method, so a report can be cleared, refilled and read
 * back as one stored snapshot. SelectForProfitSanadIn3Year returns rows shaped like ProfitReport
 * table rows, and SelectSaleCost returns SaleCostModel rows shaped like SaleCost table rows.
 */
using JalnovoAccModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;


namespace CaldaNia
{
    /// <summary>
    /// Holds no fields, so every call depends only on its arguments and the database, and each
    /// method opens and closes its own command.
    /// </summary>
    public class ProfitData
    {

        #region SelectForProfit
        //نمایش سند ها به صورت سال مالی بندی شده
        public static List<ProfitReport> SelectForProfitSanadIn3Year(string FromDate1, string FromDate2, string FromDate3, string ToDate1, string ToDate2, string ToDate3, Guid GSubDetailId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The optional connection, transaction and database name go straight to the manager,
            // so a caller can run this query inside its own connection and transaction.
            SqlCommand SqlComm = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Three UNION ALL branches apply the same joins and filters, each with its own date
            // window, and each puts Debit and Credit into its own column pair with zeros in the
            // other two pairs. The outer GROUP BY then gives one row per account with three period
            // totals. For example, an account with a 100 debit in window 1 and a 40 credit in
            // window 3 yields SumDebit1 100, SumCredit3 40 and zeros elsewhere. Only TempKind '2'
            // accounts count, Status 9 documents are skipped, and documents listed as
            // GCloseTempSanadID in tblGlobalValue are left out.
            SqlComm.CommandText = "SELECT AccCode, AccName, ISNULL(SUM(Debit1), 0) AS SumDebit1, ISNULL(SUM(Credit1), 0) AS SumCredit1, ISNULL(SUM(Debit2), 0) AS SumDebit2, \r\n" +
                "\tISNULL(SUM(Credit2), 0) AS SumCredit2, ISNULL(SUM(Debit3), 0) AS SumDebit3, ISNULL(SUM(Credit3), 0) AS SumCredit3\r\n" +
                "FROM (SELECT AccCode, AccName, Debit AS Debit1, Snd.Credit AS Credit1, 0 AS Debit2, 0 AS Credit2, 0 AS Debit3, 0 AS Credit3\r\n" +
                "\t  FROM tblCoding INNER JOIN dbo.tblSanadrad AS Snd ON dbo.tblCoding.GAccID = Snd.GAccID INNER JOIN\r\n" +
                "\t\t\tdbo.tblSanad ON dbo.tblSanad.GSanadID = Snd.GSanadID\r\n" +
                "\t  WHERE dbo.tblSanad.SanadDate BETWEEN @FromDate1 AND @ToDate1 AND dbo.tblCoding.TempKind = '2' AND tblSanad.Status <> 9\r\n" +
                "\t\t  AND dbo.tblSanad.GSanadID NOT IN (SELECT GCloseTempSanadID FROM [tblGlobalValue] WHERE GCloseTempSanadID IS NOT NULL)\r\n" +
                "\t\t  AND (@GSubDetailID IS NULL OR GSubDetailID = @GSubDetailID OR GSubDetailID5 = @GSubDetailID OR GSubDetailID6 = @GSubDetailID)\r\n" +
                "\t  UNION ALL \r\n" +
                "\t  SELECT AccCode, AccName, 0 AS Debit1, 0 AS Credit1, Debit AS Debit2, Snd.Credit AS Credit2, 0 AS Debit3, 0 AS Credit3\r\n" +
                "\t  FROM tblCoding INNER JOIN dbo.tblSanadrad AS Snd ON dbo.tblCoding.GAccID = Snd.GAccID INNER JOIN\r\n" +
                "\t\t\tdbo.tblSanad ON dbo.tblSanad.GSanadID = Snd.GSanadID\r\n" +
                "\t  WHERE dbo.tblSanad.SanadDate BETWEEN @FromDate2 AND @ToDate2 AND dbo.tblCoding.TempKind = '2' AND tblSanad.Status <> 9\r\n" +
                "\t\t  AND dbo.tblSanad.GSanadID NOT IN (SELECT GCloseTempSanadID FROM [tblGlobalValue] WHERE GCloseTempSanadID IS NOT NULL)\r\n" +
                "\t\t  AND (@GSubDetailID IS NULL OR GSubDetailID = @GSubDetailID OR GSubDetailID5 = @GSubDetailID OR GSubDetailID6 = @GSubDetailID)\r\n" +
                "\t  UNION ALL\r\n" +
                "\t  SELECT AccCode, AccName, 0 AS Debit1, 0 AS Credit1, 0 AS Debit2, 0 AS Credit2, Debit AS Debit3, Snd.Credit AS Credit3\r\n" +
                "\t  FROM tblCoding INNER JOIN dbo.tblSanadrad AS Snd ON dbo.tblCoding.GAccID = Snd.GAccID INNER JOIN\r\n" +
                "\t\t\tdbo.tblSanad ON dbo.tblSanad.GSanadID = Snd.GSanadID\r\n" +
                "\t  WHERE dbo.tblSanad.SanadDate BETWEEN @FromDate3 AND @ToDate3 AND dbo.tblCoding.TempKind = '2' AND tblSanad.Status <> 9\r\n" +
                "\t\t  AND dbo.tblSanad.GSanadID NOT IN (SELECT GCloseTempSanadID FROM [tblGlobalValue] WHERE GCloseTempSanadID IS NOT NULL)\r\n" +
                "\t\t  AND (@GSubDetailID IS NULL OR GSubDetailID = @GSubDetailID OR GSubDetailID5 = @GSubDetailID OR GSubDetailID6 = @GSubDetailID)\r\n" +
                "\t ) AS SPR\r\n" +
                "GROUP BY AccCode, AccName\r\n" +
                "ORDER BY SumDebit1 DESC, SumCredit1 DESC";
            // An empty Guid is sent as NULL, which makes "@GSubDetailID IS NULL" true in every
            // branch, so no detail filter applies. Any other value keeps only lines where
            // GSubDetailID, GSubDetailID5 or GSubDetailID6 equals it.
            if (GSubDetailId == default(Guid))
                SqlComm.Parameters.AddWithValue("@GSubDetailID", DBNull.Value);
            else
                SqlComm.Parameters.AddWithValue("@GSubDetailID", GSubDetailId);

            // The dates are passed as strings and compared with BETWEEN, which includes both ends.
            // If two windows overlap, a line in the overlap is counted in each of them.
            SqlComm.Parameters.AddWithValue("@FromDate1", FromDate1);
            SqlComm.Parameters.AddWithValue("@ToDate1", ToDate1);

            SqlComm.Parameters.AddWithValue("@FromDate2", FromDate2);
            SqlComm.Parameters.AddWithValue("@ToDate2", ToDate2);

            SqlComm.Parameters.AddWithValue("@FromDate3", FromDate3);
            SqlComm.Parameters.AddWithValue("@ToDate3", ToDate3);

            // Rows arrive sorted by SumDebit1 and then SumCredit1, both descending, so the list
            // keeps the order of the first window.
            IDataReader Dr = SqlComm.ExecuteReader();
            List<ProfitReport> lst = new List<ProfitReport>();
            while (Dr.Read())
            {
                ProfitReport item = new ProfitReport();
                item.AccCode = Dr["AccCode"].ToString();
                item.AccName = Dr["AccName"].ToString();

                // The SQL already turns empty sums into 0 with ISNULL, so this DBNull check only
                // guards against a NULL that the query itself cannot produce.
                if (Dr["SumDebit1"] != DBNull.Value) item.SumDebit1 = decimal.Parse(Dr["SumDebit1"].ToString());
                if (Dr["SumDebit2"] != DBNull.Value) item.SumDebit2 = decimal.Parse(Dr["SumDebit2"].ToString());
                if (Dr["SumDebit3"] != DBNull.Value) item.SumDebit3 = decimal.Parse(Dr["SumDebit3"].ToString());

                if (Dr["SumCredit1"] != DBNull.Value) item.SumCredit1 = decimal.Parse(Dr["SumCredit1"].ToString());
                if (Dr["SumCredit2"] != DBNull.Value) item.SumCredit2 = decimal.Parse(Dr["SumCredit2"].ToString());
                if (Dr["SumCredit3"] != DBNull.Value) item.SumCredit3 = decimal.Parse(Dr["SumCredit3"].ToString());

                lst.Add(item);
            }
            // The reader must be closed before the connection is released, because a command's
            // connection cannot be reused while a reader is still open on it.
            Dr.Close();
            DpaConnectionManager.CloseConnection(SqlComm.Connection, sqlTran);
            return lst;
        }

        #endregion

        #region ProfitReport

        //ProfitReport
        public static void DeleteProfitReport(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand SqlComm = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // With no WHERE clause this removes every row, so the table holds only the latest
            // snapshot written by InsertProfitReport.
            SqlComm.CommandText = "DELETE FROM [ProfitReport]";

            SqlComm.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(SqlComm.Connection, sqlTran);
        }

        public static void InsertProfitReport(List<ProfitReport> LstProfitReport, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand SqlComm = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            SqlComm.CommandText = "INSERT INTO [ProfitReport] ([AccCode], [AccName], [SumDebit1], [SumCredit1], [SumDebit2], [SumCredit2], [SumDebit3], [SumCredit3])\r\n" +
                "\tVALUES (@AccCode, @AccName, @SumDebit1, @SumCredit1, @SumDebit2, @SumCredit2, @SumDebit3, @SumCredit3)";

            // One command is reused for the whole list, and each item is a separate INSERT round
            // trip. An empty list inserts nothing, and a failure partway through leaves the rows
            // already inserted unless the caller's transaction is rolled back.
            foreach (ProfitReport item in LstProfitReport)
            {
                // AddWithValue appends to the collection, so clearing first keeps one set of
                // parameters per row instead of repeating names from earlier rows.
                SqlComm.Parameters.Clear();
                SqlComm.Parameters.AddWithValue("@AccCode", item.AccCode);
                SqlComm.Parameters.AddWithValue("@AccName", item.AccName);
                // The credit parameters are added before the debit ones, unlike the column list.
                // This is harmless because SqlClient binds the parameters by name, not by
                // position.
                SqlComm.Parameters.AddWithValue("@SumCredit1", item.SumCredit1);
                SqlComm.Parameters.AddWithValue("@SumCredit2", item.SumCredit2);
                SqlComm.Parameters.AddWithValue("@SumCredit3", item.SumCredit3);
                SqlComm.Parameters.AddWithValue("@SumDebit1", item.SumDebit1);
                SqlComm.Parameters.AddWithValue("@SumDebit2", item.SumDebit2);
                SqlComm.Parameters.AddWithValue("@SumDebit3", item.SumDebit3);

                SqlComm.ExecuteNonQuery();

            }
            DpaConnectionManager.CloseConnection(SqlComm.Connection, sqlTran);

        }

        public static List<ProfitReport> SelectProfitReport(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand SqlComm = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Columns are read by name, so the column order of SELECT * does not matter. The
            // mapping matches the mapping in SelectForProfitSanadIn3Year.
            SqlComm.CommandText = "SELECT * FROM ProfitReport";

            IDataReader Dr = SqlComm.ExecuteReader();
            List<ProfitReport> lst = new List<ProfitReport>();
            while (Dr.Read())
            {
                ProfitReport item = new ProfitReport();
                item.AccCode = Dr["AccCode"].ToString();
                item.AccName = Dr["AccName"].ToString();

                if (Dr["SumDebit1"] != DBNull.Value) item.SumDebit1 = decimal.Parse(Dr["SumDebit1"].ToString());
                if (Dr["SumDebit2"] != DBNull.Value) item.SumDebit2 = decimal.Parse(Dr["SumDebit2"].ToString());
                if (Dr["SumDebit3"] != DBNull.Value) item.SumDebit3 = decimal.Parse(Dr["SumDebit3"].ToString());

                if (Dr["SumCredit1"] != DBNull.Value) item.SumCredit1 = decimal.Parse(Dr["SumCredit1"].ToString());
                if (Dr["SumCredit2"] != DBNull.Value) item.SumCredit2 = decimal.Parse(Dr["SumCredit2"].ToString());
                if (Dr["SumCredit3"] != DBNull.Value) item.SumCredit3 = decimal.Parse(Dr["SumCredit3"].ToString());

                lst.Add(item);
            }
            Dr.Close();
            DpaConnectionManager.CloseConnection(SqlComm.Connection, sqlTran);
            return lst;
        }

        #endregion

        #region SmSodZian

         public static void DeleteSmSoodZian(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand SqlComm = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Empties SmSodZian completely, so that InsertSmSoodZian can refill it from scratch.
            SqlComm.CommandText = "DELETE FROM [SmSodZian]";

            SqlComm.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(SqlComm.Connection, sqlTran);
        }

         public static void InsertSmSoodZian(List<SMTarazModel> LstSmSodzian, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
         {
             SqlCommand SqlComm = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
             // Each SMTarazModel becomes one row holding its code, name and first and end prices.
             SqlComm.CommandText = "INSERT INTO [SmSodZian] ([TCode], [TName], [FirstPrice], [EndPrice]) VALUES (@TCode, @TName, @FirstPrice, @EndPrice)";

             foreach (SMTarazModel item in LstSmSodzian)
             {
                 // Clearing the parameters is needed because the same command and parameter names
                 // are reused for every item.
                 SqlComm.Parameters.Clear();
                 SqlComm.Parameters.AddWithValue("@TCode", item.TCode);
                 SqlComm.Parameters.AddWithValue("@TName", item.TName);
                 SqlComm.Parameters.AddWithValue("@FirstPrice", item.FirstPrice);
                 SqlComm.Parameters.AddWithValue("@EndPrice", item.EndPrice);

                 SqlComm.ExecuteNonQuery();

             }
             DpaConnectionManager.CloseConnection(SqlComm.Connection, sqlTran);

         }

         public static List<SMTarazModel> SelectSmSoodZian(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
         {
             SqlCommand SqlComm = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
             SqlComm.CommandText = "SELECT * FROM SmSodZian";

             // Reads back whatever InsertSmSoodZian last stored. Columns are read by name.
             IDataReader Dr = SqlComm.ExecuteReader();
             List<SMTarazModel> lst = new List<SMTarazModel>();
             while (Dr.Read())
             {
                 SMTarazModel item = new SMTarazModel();
                 item.TCode = Dr["TCode"].ToString();
                 item.TName = Dr["TName"].ToString();

                 // A NULL price leaves the model's property at its default instead of failing in
                 // decimal.Parse.
                 if (Dr["FirstPrice"] != DBNull.Value) item.FirstPrice = decimal.Parse(Dr["FirstPrice"].ToString());
                 if (Dr["EndPrice"] != DBNull.Value) item.EndPrice = decimal.Parse(Dr["EndPrice"].ToString());
               
                 lst.Add(item);
             }
             Dr.Close();
             DpaConnectionManager.CloseConnection(SqlComm.Connection, sqlTran);
             return lst;
         }


        #endregion

        #region SaleCost

          public static List<SaleCostModel> SelectSaleCost(int FinancialYear, string FromDate, string ToDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
          {
              SqlCommand SqlComm = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
              // Setting CommandType to StoredProcedure makes the text run as the procedure name,
              // with the three parameters bound as procedure arguments.
              SqlComm.CommandText = "usp_SelectSaleCost";
              SqlComm.CommandType=CommandType.StoredProcedure;
              SqlComm.Parameters.AddWithValue("@FinancialYear", FinancialYear);
              SqlComm.Parameters.AddWithValue("@FromDate", FromDate);
              SqlComm.Parameters.AddWithValue("@ToDate", ToDate);
              
              IDataReader Dr = SqlComm.ExecuteReader();
              List<SaleCostModel> lst = new List<SaleCostModel>();
              while (Dr.Read())
              {
                  SaleCostModel item = new SaleCostModel();
                  
                  // Radif may be NULL here, and in that case it stays at the model's default.
                  if (Dr["Radif"] != DBNull.Value) item.Radif = int.Parse(Dr["Radif"].ToString());
                  item.ProfitTitle = Dr["ProfitTitle"].ToString();
                  

                  if (Dr["SalePrice_In"] != DBNull.Value) item.SalePrice_In = decimal.Parse(Dr["SalePrice_In"].ToString());
                  if (Dr["SalePrice_Out"] != DBNull.Value) item.SalePrice_Out = decimal.Parse(Dr["SalePrice_Out"].ToString());
                  // The total is computed on the client rather than read from the procedure. For
                  // example, SalePrice_In 500 and SalePrice_Out 200 give 700, and a NULL side
                  // counts as the property's unset value.
                  item.SumSalePrice = item.SalePrice_In + item.SalePrice_Out;

                  lst.Add(item);
              }
              Dr.Close();
              DpaConnectionManager.CloseConnection(SqlComm.Connection, sqlTran);
              return lst;
          }

          /// <summary>
          /// The parameter order is FromDate1, FromDate2, ToDate1, ToDate2, not from/to pairs, so
          /// callers must pass both start dates before both end dates.
          /// </summary>
          public static List<SaleProfitModel> SelectSaleProfit(string FromDate1, string FromDate2, string ToDate1, string ToDate2, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
          {
              SqlCommand SqlComm = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
              SqlComm.CommandText = "usp_SelectSaleProfit";
              SqlComm.CommandType = CommandType.StoredProcedure;
              SqlComm.Parameters.AddWithValue("@FromDate1", FromDate1);
              SqlComm.Parameters.AddWithValue("@ToDate1", ToDate1);
              SqlComm.Parameters.AddWithValue("@FromDate2", FromDate2);
              SqlComm.Parameters.AddWithValue("@ToDate2", ToDate2);

              IDataReader Dr = SqlComm.ExecuteReader();
              List<SaleProfitModel> lst = new List<SaleProfitModel>();
              while (Dr.Read())
              {
                  SaleProfitModel item = new SaleProfitModel();

                  if (Dr["Radif"] != DBNull.Value) item.Radif = int.Parse(Dr["Radif"].ToString());
                  // The procedure returns the title in a column named TName, which is stored in
                  // ProfitTitle.
                  item.ProfitTitle = Dr["TName"].ToString();
                  

                  if (Dr["SalePrice"] != DBNull.Value) item.SalePrice = decimal.Parse(Dr["SalePrice"].ToString());
                  if (Dr["RetSalePrice"] != DBNull.Value) item.RetSalePrice = decimal.Parse(Dr["RetSalePrice"].ToString());
                  // The net sale is the sale minus returns. For example, SalePrice 1000 and
                  // RetSalePrice 150 give 850. SumSalePrice_LastYear is taken from the procedure
                  // as it is and is not recomputed.
                  item.SumSalePrice = item.SalePrice - item.RetSalePrice;
                  if (Dr["SumSalePrice_LastYear"] != DBNull.Value) item.SumSalePrice_LastYear = decimal.Parse(Dr["SumSalePrice_LastYear"].ToString());
                  lst.Add(item);
              }
              Dr.Close();
              DpaConnectionManager.CloseConnection(SqlComm.Connection, sqlTran);
              return lst;
          }
 
        //SaleCost
        public static void DeleteSaleCost(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand SqlComm = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Clears every SaleCost row before a new snapshot is written.
            SqlComm.CommandText = "DELETE FROM [SaleCost]";

            SqlComm.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(SqlComm.Connection, sqlTran);
        }

        public static void InsertSaleCost(List<SaleCostModel> LstSaleCost, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand SqlComm = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // SumSalePrice is stored as already computed, such as the In plus Out value from
            // SelectSaleCost, so RetriveSaleCost reads it back instead of deriving it again.
            SqlComm.CommandText = "INSERT INTO [SaleCost] ([Radif], [ProfitTitle], [SalePrice_In], [SalePrice_Out], [SumSalePrice]) VALUES (@Radif, @ProfitTitle, @SalePrice_In, @SalePrice_Out, @SumSalePrice)";
            
            foreach (SaleCostModel item in LstSaleCost)
            {
                // Clearing the parameters keeps each INSERT bound to exactly one set of parameters
                // for the current item.
                SqlComm.Parameters.Clear();
                SqlComm.Parameters.AddWithValue("@Radif", item.Radif);
                SqlComm.Parameters.AddWithValue("@ProfitTitle", item.ProfitTitle);
                SqlComm.Parameters.AddWithValue("@SalePrice_In", item.SalePrice_In);
                SqlComm.Parameters.AddWithValue("@SalePrice_Out", item.SalePrice_Out);
                SqlComm.Parameters.AddWithValue("@SumSalePrice", item.SumSalePrice);

                SqlComm.ExecuteNonQuery();
            }
            DpaConnectionManager.CloseConnection(SqlComm.Connection, sqlTran);

        }

        public static List<SaleCostModel> RetriveSaleCost(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand SqlComm = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            SqlComm.CommandText = "SELECT * FROM SaleCost";

            IDataReader Dr = SqlComm.ExecuteReader();
            List<SaleCostModel> lst = new List<SaleCostModel>();
            // The finally block closes the reader and releases the connection even when parsing a
            // row throws.
            try
            {
                while (Dr.Read())
                {
                    SaleCostModel item = new SaleCostModel();
                    // Radif is parsed without a DBNull check, so a NULL Radif turns into an empty
                    // string here and int.Parse then throws a FormatException.
                    item.Radif = int.Parse(Dr["Radif"].ToString());
                    item.ProfitTitle = Dr["ProfitTitle"].ToString();

                    if (Dr["SalePrice_In"] != DBNull.Value) item.SalePrice_In = decimal.Parse(Dr["SalePrice_In"].ToString());
                    if (Dr["SalePrice_Out"] != DBNull.Value) item.SalePrice_Out = decimal.Parse(Dr["SalePrice_Out"].ToString());
                    // SumSalePrice is read from the stored column. A NULL value leaves the model's
                    // default rather than being recalculated from the two parts.
                    if (Dr["SumSalePrice"] != DBNull.Value) item.SumSalePrice = decimal.Parse(Dr["SumSalePrice"].ToString());

                    lst.Add(item);
                }
            }
            finally
            {
                Dr.Close();
                DpaConnectionManager.CloseConnection(SqlComm.Connection, sqlTran);
            }
            return lst;
        }

        #endregion
    }
}
