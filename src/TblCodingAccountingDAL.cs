/*
 * Reads chart-of-accounts rows from tblCoding, joined with the TempKind and CredKind lookup tables
 * to get their titles, and answers whether a row has child rows. Each public method builds its
 * command with DpaConnectionManager.ConfigureCommand from the optional connection, transaction and
 * database name. It then sets parameterized SQL, runs it, and passes the command's connection and
 * the transaction to CloseConnection before returning. Select and SelectAll turn each reader row
 * into a model through ConvertDataRowToObject. SelectDataSet returns the raw result as a DataSet,
 * and the two HavingSubGroup overloads only test whether one matching row exists.
 */
namespace CaldaNia
{
    #region Using Directives

    using System;
    using System.Data;
    using System.Data.SqlClient;

    using DPA.CommonLibrary;
    using ArgessAccModel;
    using System.Collections.Generic;

    #endregion

    /// <summary>
    /// Class that represent the Data Access Layer for the tblCoding object.
    /// </summary>
    public sealed class TblCodingAccountingDAL
    {
        /// <summary>
        /// Maps the current reader row to a model by column name, so it needs the columns that
        /// Select and SelectAll return. The SelectDataSet query returns GDetailID and has no AccID
        /// or DetailID, so its rows cannot be mapped here. Nullable numeric and Guid columns are
        /// checked against DBNull and keep the model's defaults when null. Text columns use
        /// ToString, which gives an empty string for DBNull.
        /// </summary>
        private static TblCodingAccountingModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            TblCodingAccountingModel objTblCoding = new TblCodingAccountingModel();

            objTblCoding.AccCode = iDataReader["AccCode"].ToString();
            if (iDataReader["AccID"] != DBNull.Value)
                objTblCoding.AccID = int.Parse(iDataReader["AccID"].ToString());
            if (iDataReader["GAccID"] != DBNull.Value)
                objTblCoding.GAccID = new Guid(iDataReader["GAccID"].ToString());
            if (iDataReader["AccKind"] != DBNull.Value)
                objTblCoding.AccKind = int.Parse(iDataReader["AccKind"].ToString());
            // char.Parse accepts only a string of exactly one character, so AccLevel, CredKind,
            // Status and TempKind must each hold a single character; a NULL (empty string) or a
            // longer value throws FormatException.
            objTblCoding.AccLevel = char.Parse(iDataReader["AccLevel"].ToString());
            objTblCoding.AccName = iDataReader["AccName"].ToString();
            if (iDataReader["Credit"] != DBNull.Value)
                objTblCoding.Credit = int.Parse(iDataReader["Credit"].ToString());
            objTblCoding.CredKind = char.Parse(iDataReader["CredKind"].ToString());
            objTblCoding.CredKindTitle = iDataReader["CredKindTitle"].ToString();
            if (iDataReader["DetailID"] != DBNull.Value)
                objTblCoding.DetailID = int.Parse(iDataReader["DetailID"].ToString());
            if (iDataReader["GParentID"] != DBNull.Value)
                objTblCoding.GParentID = new Guid(iDataReader["GParentID"].ToString());
            objTblCoding.Status = char.Parse(iDataReader["Status"].ToString());
            objTblCoding.TempKind = char.Parse(iDataReader["TempKind"].ToString());
            objTblCoding.TempTitle = iDataReader["TempTitle"].ToString();            
            return objTblCoding;
        }

        /// <summary>
        /// Returns active accounts (Status '1') whose trimmed code is at most lenCode characters
        /// long and lies between FromCode and ToCode inclusive, sorted by code.
        /// </summary>
        public static List<TblCodingAccountingModel> Select(
            int lenCode,
            string FromCode,
            string ToCode,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // BETWEEN compares AccCode as text, not as numbers. With FromCode "1", ToCode "2" and
            // lenCode 2, the codes "1", "11", "19" and "2" are returned, "21" sorts after "2" and
            // is left out, and "111" is dropped by the length test. The INNER JOINs also drop any
            // row whose TempKind or CredKind has no matching Code.
            sqlCmd.CommandText = @"SELECT  dbo.TempKind.Code AS TempKindCode, dbo.CredKind.Code AS CredKindCode, dbo.tblCoding.AccID, dbo.tblCoding.GAccID, dbo.tblCoding.AccCode, 
                                                              dbo.tblCoding.AccName, dbo.tblCoding.Credit, dbo.tblCoding.TempKind, dbo.tblCoding.CredKind, dbo.tblCoding.AccKind, dbo.tblCoding.GParentID, 
                                                              dbo.tblCoding.AccLevel, dbo.tblCoding.DetailID, dbo.tblCoding.Status, dbo.CredKind.Title AS CredKindTitle, dbo.TempKind.Title AS TempTitle
                                                            FROM   dbo.tblCoding INNER JOIN dbo.TempKind ON dbo.tblCoding.TempKind = dbo.TempKind.Code INNER JOIN dbo.CredKind ON dbo.tblCoding.CredKind = dbo.CredKind.Code
                                                            WHERE  (dbo.tblCoding.Status = '1') AND (LEN(RTRIM(LTRIM(dbo.tblCoding.AccCode))) <= @lenCode) AND (dbo.tblCoding.AccCode BETWEEN @FromCode AND @ToCode)
                                                            ORDER BY dbo.tblCoding.AccCode";

            sqlCmd.Parameters.AddWithValue("@lenCode", lenCode);
            sqlCmd.Parameters.AddWithValue("@FromCode", FromCode);
            sqlCmd.Parameters.AddWithValue("@ToCode", ToCode);

            // All rows are copied into the list before the reader is closed, so the returned list
            // holds plain models.
            IDataReader iDataReader = sqlCmd.ExecuteReader();
            List<TblCodingAccountingModel> tblCoding = new List<TblCodingAccountingModel>();
            while (iDataReader.Read())
            {
                tblCoding.Add(ConvertDataRowToObject(iDataReader));
            }
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return tblCoding;
        }

        /// <summary>
        /// Applies the same filter as Select but returns the rows as a DataSet from
        /// DpaConnectionManager.ExecuteDataset instead of models. Its columns differ from Select's
        /// (GDetailID instead of DetailID, and no AccID), so callers must read them by these names.
        /// </summary>
        public static DataSet SelectDataSet(
            int lenCode,
            string FromCode,
            string ToCode,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // TOP (100) PERCENT keeps every row, and the ORDER BY still sorts the result by
            // AccCode.
            sqlCmd.CommandText = @"SELECT     TOP (100) PERCENT dbo.TempKind.Code AS TempKindCode, dbo.CredKind.Code AS CredKindCode, dbo.tblCoding.GAccID, dbo.tblCoding.AccCode, 
                                dbo.tblCoding.AccName, dbo.tblCoding.Credit, dbo.tblCoding.TempKind, dbo.tblCoding.CredKind, dbo.tblCoding.AccKind, dbo.tblCoding.GParentID, 
                                dbo.tblCoding.AccLevel, dbo.tblCoding.GDetailID, dbo.tblCoding.Status, dbo.CredKind.Title AS CredKindTitle, dbo.TempKind.Title AS TempTitle
                        FROM         dbo.tblCoding INNER JOIN
                                dbo.TempKind ON dbo.tblCoding.TempKind = dbo.TempKind.Code INNER JOIN
                                dbo.CredKind ON dbo.tblCoding.CredKind = dbo.CredKind.Code
                        WHERE     (dbo.tblCoding.Status = '1') AND (LEN(RTRIM(LTRIM(dbo.tblCoding.AccCode))) <= @lenCode) AND (dbo.tblCoding.AccCode BETWEEN @FromCode AND @ToCode)
                        ORDER BY dbo.tblCoding.AccCode";

            sqlCmd.Parameters.AddWithValue("@lenCode", lenCode);
            sqlCmd.Parameters.AddWithValue("@FromCode", FromCode);
            sqlCmd.Parameters.AddWithValue("@ToCode", ToCode);

            DataSet iDataset = DpaConnectionManager.ExecuteDataset(sqlCmd);
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return iDataset;
        }

        /// <summary>
        /// Returns the accounts of one level with their kind titles. Passing 0 for AccLevel makes
        /// the second WHERE term true for every row, so all levels come back. There is no Status
        /// filter and no ORDER BY here, so inactive rows are included and the row order is whatever
        /// the server returns.
        /// </summary>
        public static List<TblCodingAccountingModel> SelectAll(
            int AccLevel,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCmd.CommandText = @"SELECT dbo.TempKind.Code AS TempKindCode, dbo.CredKind.Code AS CredKindCode, dbo.tblCoding.GAccID, dbo.tblCoding.AccID, dbo.tblCoding.AccCode, 
    dbo.tblCoding.AccName, dbo.tblCoding.Credit, dbo.tblCoding.TempKind, dbo.tblCoding.CredKind, dbo.tblCoding.AccKind, dbo.tblCoding.GParentID, 
    dbo.tblCoding.AccLevel, dbo.tblCoding.DetailID, dbo.tblCoding.Status, dbo.CredKind.Title AS CredKindTitle, dbo.TempKind.Title AS TempTitle
FROM dbo.tblCoding INNER JOIN dbo.TempKind ON dbo.tblCoding.TempKind = dbo.TempKind.Code INNER JOIN dbo.CredKind ON dbo.tblCoding.CredKind = dbo.CredKind.Code
WHERE AccLevel = @AccLevel OR @AccLevel = 0";

            sqlCmd.Parameters.AddWithValue("@AccLevel", AccLevel);

            IDataReader iDataReader = sqlCmd.ExecuteReader();
            List<TblCodingAccountingModel> tblCoding = new List<TblCodingAccountingModel>();
            while (iDataReader.Read())
            {
                tblCoding.Add(ConvertDataRowToObject(iDataReader));
            }
            iDataReader.Close();
            // As in Select, the transaction decides whether a shared connection stays open.
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return tblCoding;
        }
        /// <summary>
        /// Reports whether any tblCoding row has ParentID as its integer parent. Top 1 1 fetches at
        /// most one constant row, so Read returns true when at least one child exists and false
        /// when there is none.
        /// </summary>
        public static bool HavingSubGroup(
            int ParentID,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCmd.CommandText = "select Top 1 1 from tblcoding where parentID = @ParentID";

            sqlCmd.Parameters.AddWithValue("@ParentID", ParentID);

            IDataReader iDataReader = sqlCmd.ExecuteReader();
            bool result = iDataReader.Read();
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return result;
        }
        /// <summary>
        /// Same existence test as the integer overload, but matched on the GParentID Guid column
        /// instead of parentID.
        /// </summary>
        public static bool HavingSubGroup(
            Guid GParentID,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCmd.CommandText = "select Top 1 1 from tblcoding where GparentID = @GParentID";

            sqlCmd.Parameters.AddWithValue("@GParentID", GParentID);

            IDataReader iDataReader = sqlCmd.ExecuteReader();
            bool result = iDataReader.Read();
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return result;
        }
    }
}
