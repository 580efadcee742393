/*
 * Reads, for one financial year, the balances still left on the accounts whose coding has TempKind
 * '2'. It groups them per account, its three sub-detail IDs and currency, and turns each balance
 * into a CloseTempAccountGridRow. SelectSanadForCloseAccountGrid runs one query and maps each
 * reader row, using ToGuid for the ID columns that may be null or not parsable. The caller may
 * pass a connection and transaction to run inside. The method closes its reader and hands the
 * connection to DpaConnectionManager.CloseConnection before it returns.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace CaldaNia
{
    public sealed class CloseTempAccountsGridDAL
    {
        /// <summary>
        /// Returns rows ordered by account code, then the three sub-detail codes, then credit and
        /// debit. The list is empty when no group in the year has unequal totals.
        /// </summary>
        public static List<CloseTempAccountGridRow> SelectSanadForCloseAccountGrid(
            int financialYear, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string databaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, databaseName);

            // The inner query sums debit and credit per account, kind, sub-detail IDs and
            // currency. Null IDs become one constant GUID, so all rows lacking an ID share a
            // group. HAVING drops groups that net to zero: 500 debit against 500 credit is left
            // out, while 700 against 200 is kept. The outer LEFT JOINs keep rows whose sub-detail
            // IDs match nothing, giving them an empty code and name.
            cmd.CommandText = @"
SELECT  Q.Debit, Q.Credit, Q.GAccID, Q.AccKind,
        Q.GSubDetailID, Q.GSubDetailID5, Q.GSubDetailID6, Q.GCurrencyTypeID,
        C.AccCode, C.AccName,
        ISNULL(T4.SubDetailCode, '') AS SubDetailCode,
        ISNULL(T4.SubDetailName, '') AS SubDetailName,
        ISNULL(T5.SubDetailCode, '') AS SubDetailCode5,
        ISNULL(T5.SubDetailName, '') AS SubDetailName5,
        ISNULL(T6.SubDetailCode, '') AS SubDetailCode6,
        ISNULL(T6.SubDetailName, '') AS SubDetailName6
FROM
(
    SELECT  SUM(ISNULL(R.Debit, 0)) AS Debit,
            SUM(ISNULL(R.Credit, 0)) AS Credit,
            R.GAccID,
            C0.AccKind,
            ISNULL(R.GSubDetailID,  '00000000-0000-0000-0000-000000000000') AS GSubDetailID,
            ISNULL(R.GSubDetailID5, '00000000-0000-0000-0000-000000000000') AS GSubDetailID5,
            ISNULL(R.GSubDetailID6, '00000000-0000-0000-0000-000000000000') AS GSubDetailID6,
            ISNULL(R.GCurrencyTypeID, '00000000-0000-0000-0000-000000000000') AS GCurrencyTypeID
    FROM dbo.tblCoding AS C0
        INNER JOIN dbo.tblSanadrad AS R ON C0.GAccID = R.GAccID
        INNER JOIN dbo.tblSanad AS S ON S.GSanadID = R.GSanadID
    WHERE C0.TempKind = '2'
      AND S.FinancialYear = @FinancialYear
    GROUP BY R.GAccID, C0.AccKind,
             ISNULL(R.GSubDetailID,  '00000000-0000-0000-0000-000000000000'),
             ISNULL(R.GSubDetailID5, '00000000-0000-0000-0000-000000000000'),
             ISNULL(R.GSubDetailID6, '00000000-0000-0000-0000-000000000000'),
             ISNULL(R.GCurrencyTypeID, '00000000-0000-0000-0000-000000000000')
    HAVING ISNULL(SUM(R.Debit), 0) <> ISNULL(SUM(R.Credit), 0)
) AS Q
    INNER JOIN dbo.tblCoding AS C ON C.GAccID = Q.GAccID
    LEFT JOIN dbo.tblSubDetailGroup AS T4 ON T4.GSubDetailID = Q.GSubDetailID
    LEFT JOIN dbo.tblSubDetailGroup AS T5 ON T5.GSubDetailID = Q.GSubDetailID5
    LEFT JOIN dbo.tblSubDetailGroup AS T6 ON T6.GSubDetailID = Q.GSubDetailID6
ORDER BY C.AccCode, T4.SubDetailCode, T5.SubDetailCode, T6.SubDetailCode, Q.Credit, Q.Debit";

            // The financial year is the only parameter; the TempKind filter is fixed in the SQL
            // text.
            cmd.Parameters.AddWithValue("@FinancialYear", financialYear);

            var iDataReader = cmd.ExecuteReader();
            var result = new List<CloseTempAccountGridRow>();

            while (iDataReader.Read())
            {
                var row = new CloseTempAccountGridRow();
                // GAccID is parsed directly because the inner join on it rules out null.
                row.GAccID = new Guid(iDataReader["GAccID"].ToString());
                // The sums go through ToString and decimal.Parse, and DBNull maps to zero.
                row.Debit = iDataReader["Debit"] == DBNull.Value ? 0m : decimal.Parse(iDataReader["Debit"].ToString());
                row.Credit = iDataReader["Credit"] == DBNull.Value ? 0m : decimal.Parse(iDataReader["Credit"].ToString());
                row.AccKind = iDataReader["AccKind"] == DBNull.Value ? (byte)0 : byte.Parse(iDataReader["AccKind"].ToString());
                // ToGuid turns a missing or non-GUID value into Guid.Empty instead of throwing.
                row.GSubDetailID = ToGuid(iDataReader["GSubDetailID"]);
                row.GSubDetailID5 = ToGuid(iDataReader["GSubDetailID5"]);
                row.GSubDetailID6 = ToGuid(iDataReader["GSubDetailID6"]);
                row.GCurrencyTypeID = ToGuid(iDataReader["GCurrencyTypeID"]);
                row.AccCode = iDataReader["AccCode"].ToString();
                row.AccName = iDataReader["AccName"].ToString();
                row.SubDetailCode = iDataReader["SubDetailCode"].ToString();
                row.SubDetailName = iDataReader["SubDetailName"].ToString();
                row.SubDetailCode5 = iDataReader["SubDetailCode5"].ToString();
                row.SubDetailName5 = iDataReader["SubDetailName5"].ToString();
                row.SubDetailCode6 = iDataReader["SubDetailCode6"].ToString();
                row.SubDetailName6 = iDataReader["SubDetailName6"].ToString();
                result.Add(row);
            }

            // The reader is closed before the connection is handed back, because a connection
            // cannot run other commands while a reader on it is open.
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }

        /// <summary>
        /// Null, DBNull and text that is not a GUID all give Guid.Empty, so one bad ID does not
        /// stop the read loop.
        /// </summary>
        private static Guid ToGuid(object value)
        {
            if (value == null || value == DBNull.Value) return Guid.Empty;
            Guid result;
            return Guid.TryParse(value.ToString(), out result) ? result : Guid.Empty;
        }
    }
}
