/*
 * Reads and writes check-related rows through ADO.NET commands built by
 * DorsanexConnectionManager.ConfigureCommand. Each static method takes an optional connection,
 * transaction and database name and passes them through to that helper. Every method sets its SQL
 * text, binds parameters with AddWithValue and runs the command. It then closes any reader it
 * opened and hands the command's connection and the transaction to CloseConnection before
 * returning. Two methods query status-1 checks in tblCheckDetail by date range, one builds a
 * check's history from three operation tables, one lists the status-1 checks of a sub-detail, and
 * a pair reads and replaces the status codes kept for a GuCode in ChkpStatusUser.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using JalnovoAccModel;

namespace CaldaNia
{
    public sealed class ChkpDAL
    {
        /// <summary>
        /// Returns every column of the matching tblCheckDetail rows in a DataSet. BETWEEN includes
        /// both ends, so a check dated exactly toDate is part of the result. Both dates are bound
        /// as string parameters rather than date values.
        /// </summary>
        public static DataSet SelectAllByDataSetByDate(string fromDate, string toDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlcmd.CommandText =
@"SELECT * FROM tblCheckDetail Where CheckStatus = 1 And CheckDate Between @FromDate And @ToDate";

            sqlcmd.Parameters.AddWithValue("@FromDate", fromDate);
            sqlcmd.Parameters.AddWithValue("@ToDate", toDate);

            DataSet DTS_Result = DorsanexConnectionManager.ExecuteDataset(sqlcmd);
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return DTS_Result;
        }

        /// <summary>
        /// Answers whether at least one status-1 check falls in the date range. It uses the same
        /// filter as SelectAllByDataSetByDate but asks for at most one row, so no check data is
        /// transferred.
        /// </summary>
        public static bool ExistChkp(string fromDate, string toDate,SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            bool result = false;

            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlcmd.CommandText = @"Select Top 1 1 From tblCheckDetail Where CheckStatus = 1 And CheckDate Between @FromDate And @ToDate";

            sqlcmd.Parameters.AddWithValue("@FromDate", fromDate);
            sqlcmd.Parameters.AddWithValue("@ToDate", toDate);

            // With no matching row ExecuteScalar returns null, so result stays false; with a match
            // the query's constant 1 converts to the string "1" and result becomes true.
            object Obj_result = sqlcmd.ExecuteScalar();

            if (Obj_result != null && Obj_result.ToString() == "1") result = true;

            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return result;
        }

        /// <summary>
        /// Lists the status codes stored for one GuCode, and an unknown GuCode yields an empty
        /// list. DISTINCT collapses duplicates, so a code that SaveUserStatus stored twice appears
        /// once here.
        /// </summary>
        public static List<ChkdStatusModel> SelectAll_Status(Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlcmd.CommandText =
@"SELECT DISTINCT ChkpStatusCode
FROM   dbo.ChkpStatusUser
WHERE  GuCode = @GuCode";

            sqlcmd.Parameters.AddWithValue("@GuCode", GuCode);
            var reader = sqlcmd.ExecuteReader();

            List<ChkdStatusModel> chkdStatus = new List<ChkdStatusModel>();

            while (reader.Read())
            {
                var chk = new ChkdStatusModel();
                chk.ChkdStatusCode = reader["ChkpStatusCode"].ToString();
                chkdStatus.Add(chk);
            }

            // The reader is closed first so it does not stay open on the connection that is handed
            // to CloseConnection.
            reader.Close();
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return chkdStatus;
        }

        /// <summary>
        /// Replaces the whole set of status codes for GuCode: every existing row for it is deleted,
        /// then one row is inserted per list item. An empty list therefore leaves the GuCode with
        /// no codes, and duplicates in the list become duplicate rows.
        /// </summary>
        public static void SaveUserStatus(List<ChkdStatusModel> LstChkdStatus, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlcmd.CommandText = "DELETE FROM ChkpStatusUser WHERE GuCode = @GuCode";
            sqlcmd.Parameters.AddWithValue("@GuCode", GuCode);
            sqlcmd.ExecuteNonQuery();

            // The same command object is reused for every insert, which is why its parameters are
            // rebuilt on each pass.
            sqlcmd.CommandText = "INSERT INTO ChkpStatusUser (ChkpStatusCode, GuCode) VALUES (@ChkpStatusCode, @GuCode)";

            foreach (var item in LstChkdStatus)
            {
                // Clearing drops the @GuCode added for the delete and the previous item's values.
                // Adding the same name again without clearing would leave the command with two
                // parameters named @GuCode.
                sqlcmd.Parameters.Clear();
                sqlcmd.Parameters.AddWithValue("@GuCode", GuCode);
                sqlcmd.Parameters.AddWithValue("@ChkpStatusCode", item.ChkdStatusCode);
                sqlcmd.ExecuteNonQuery();
            }

            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
        }

        /// <summary>
        /// Builds one check's history from three operation kinds, each tagged with a fixed OperKind
        /// number and label. tblBankToCashChkp rows (124) are matched on their own GSerialID, while
        /// tblChkpPass (103) and tblChkpEbtal (104) rows are reached through tblCheckDetail's
        /// GPassID and GEbtalID. Inner joins drop any operation that lacks its tblSanad or
        /// tblAccountNo row, and UNION ALL keeps repeated rows.
        /// </summary>
        public static List<ChequeHistory> SelectHistoryByChkdID(Guid GSerialId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlcmd.CommandText =
@"SELECT * FROM (
	SELECT tblBankToCashChkp.BankToCashDate AS OperDate, 124 AS OperKind, N'انتقال وجه از بانک به صندوق' AS OperKindName, 
           tblBankToCashChkp.[Description], dbo.tblAccountNo.AccountNo + ' - ' + dbo.tblAccountNo.AccountName AS CustName, tblSanad.SanadNo AS OperNo
    FROM   tblBankToCashChkp INNER JOIN
            dbo.tblCheckDetail ON tblBankToCashChkp.GSerialID = dbo.tblCheckDetail.GSerialId INNER JOIN
            dbo.tblSanad ON tblBankToCashChkp.GSerialID = dbo.tblSanad.GSanadID INNER JOIN
            dbo.tblAccountNo ON tblCheckDetail.GAccountId = dbo.tblAccountNo.GAccountId
	WHERE tblBankToCashChkp.GSerialID = @GSerialID
    
    UNION ALL

	SELECT tblChkpPass.PassDate AS OperDate, 103 AS OperKind, N'وصول چک پرداختی' AS OperKindName, tblChkpPass.[Description], 
           dbo.tblAccountNo.AccountNo + ' - ' + dbo.tblAccountNo.AccountName AS CustName, tblSanad.SanadNo AS OperNo
    FROM   tblChkpPass INNER JOIN
        dbo.tblCheckDetail ON tblChkpPass.GPassID = dbo.tblCheckDetail.GPassID INNER JOIN
        dbo.tblSanad ON tblChkpPass.GPassID = dbo.tblSanad.GOperID INNER JOIN
        dbo.tblAccountNo ON tblCheckDetail.GAccountId = dbo.tblAccountNo.GAccountId
	WHERE tblCheckDetail.GSerialID = @GSerialID

	UNION ALL

	SELECT tblChkpEbtal.EbtalDate AS OperDate, 104 AS OperKind, N'ابطال چک پرداختی' AS OperKindName, tblChkpEbtal.[Description], 
           dbo.tblAccountNo.AccountNo + ' - ' + dbo.tblAccountNo.AccountName AS CustName, tblSanad.SanadNo AS OperNo
    FROM  tblChkpEbtal INNER JOIN
        dbo.tblCheckDetail ON tblChkpEbtal.GEbtalID = dbo.tblCheckDetail.GEbtalID INNER JOIN
        dbo.tblSanad ON tblChkpEbtal.GEbtalID = dbo.tblSanad.GOperID INNER JOIN
        dbo.tblAccountNo ON tblCheckDetail.GAccountId = dbo.tblAccountNo.GAccountId
	WHERE tblCheckDetail.GSerialID = @GSerialID
) MMM
ORDER BY OperDate";

            sqlcmd.Parameters.AddWithValue("@GSerialId", GSerialId);

            var reader = sqlcmd.ExecuteReader();

            List<ChequeHistory> lstHistory = new List<ChequeHistory>();

            while (reader.Read())
            {
                // OperKind is selected but not copied into the model. OperDate is kept only as its
                // string form, after the query has already sorted on the database value.
                var history = new ChequeHistory
                                  {
                                      CustomerName = reader["CustName"].ToString(),
                                      Description = reader["Description"].ToString(),
                                      OperNo = reader["OperNo"].ToString(),
                                      OperDate = reader["OperDate"].ToString(),
                                      OperKindName = reader["OperKindName"].ToString()
                                  };

                lstHistory.Add(history);
            }

            reader.Close();
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return lstHistory;
        }

        /// <summary>
        /// Returns the status-1 checks of one sub-detail, ordered by date. Rows are first copied
        /// into the temp table #Chkp and filtered there, and the temp table is dropped in the same
        /// batch. Only the middle SELECT produces a result set.
        /// </summary>
        public static List<CheckDetailModel> SelectByGSubDetailID(Guid GSubDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            
            // ISNULL turns a null CheckStatus into '0', so checks without a status are left out
            // instead of being compared as null.
            sqlcmd.CommandText = @"SELECT * INTO #Chkp FROM tblCheckDetail WHERE GSubDetailID = @GSubDetailId

SELECT CheckSerial, Chd.CheckDate, Chd.CheckPrice, Chd.CheckStatus 
FROM #Chkp AS Chd 
WHERE ISNULL(Chd.CheckStatus, '0') = '1'
ORDER BY CheckDate

DROP TABLE #Chkp";

            sqlcmd.Parameters.AddWithValue("@GSubDetailId", GSubDetailID);
            IDataReader iDataReader = sqlcmd.ExecuteReader();

            List<CheckDetailModel> result = new List<CheckDetailModel>();

            while (iDataReader.Read())
            {
                // A null CheckPrice reads as an empty string and becomes null. Otherwise it is
                // parsed as a decimal with the current culture and converted, so "1250.50" yields
                // 1250.5. CheckSerial must hold an integer, since Int32.Parse throws on an empty
                // or non-numeric value.
                CheckDetailModel model = new CheckDetailModel
                {
                    CheckSerial = Int32.Parse(iDataReader["CheckSerial"].ToString()),
                    CheckDate = iDataReader["CheckDate"].ToString(),
                    CheckPrice = (iDataReader["CheckPrice"].ToString() != string.Empty) ? Convert.ToDouble(decimal.Parse(iDataReader["CheckPrice"].ToString())) : (double?)null,
                    CheckStatus = iDataReader["CheckStatus"].ToString()

                };

                result.Add(model);

            }

            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return result;
        }

    }
}
