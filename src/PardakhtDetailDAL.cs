/*
 * Reads and writes payment detail lines in the PardakhtDetail table and View_PardakhtDetail. Every
 * method except InsertInOtherDB gets its SqlCommand from DpaConnectionManager.ConfigureCommand,
 * using an optional connection, transaction and database name. After running the command, it
 * passes the command's connection and the transaction to DpaConnectionManager.CloseConnection, so
 * callers can chain several of these calls inside one transaction. SelectAll reads rows through
 * the private ConvertDataRowToObject mapper and adds a remaining balance computed from the ledger
 * tables. SelectAllByDataSetForBank returns a flat dataset shaped for a bank transfer file.
 * InsertInOtherDB copies lines into a separate database over a connection it opens itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;
using DPA.CommonLibrary;
namespace CaldaNia
{
    /// <summary>
    /// Holds no fields and no state between calls; each static method builds, runs and releases its
    /// own command.
    /// </summary>
    public sealed class PardakhtDetailDAL
    {
        /// <summary>
        /// Runs the stored procedure usp_PardakhtDetailInsert and returns the Guid it reports. The
        /// scalar result is turned into text and parsed with new Guid, so the procedure must return
        /// one value whose text is a Guid, or the parse throws.
        /// </summary>
        public static Guid Insert(PardakhtDetailModel PardakhtDetail, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlComm = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlComm.CommandText = "usp_PardakhtDetailInsert";
            sqlComm.CommandType = CommandType.StoredProcedure;
            sqlComm.Parameters.AddWithValue("@GPardakhtID", PardakhtDetail.GPardakhtID);
            sqlComm.Parameters.AddWithValue("@GAccID", PardakhtDetail.GAccID);
            sqlComm.Parameters.AddWithValue("@GTafzilID", PardakhtDetail.GTafzilID);
            sqlComm.Parameters.AddWithValue("@GTafzilID5", PardakhtDetail.GTafzilID5);
            sqlComm.Parameters.AddWithValue("@GTafzilID6", PardakhtDetail.GTafzilID6);
            sqlComm.Parameters.AddWithValue("@Price", PardakhtDetail.Price);
            sqlComm.Parameters.AddWithValue("@GCurrencyTypeID", PardakhtDetail.GCurrencyTypeID);
            sqlComm.Parameters.AddWithValue("@CurrencyPrice", PardakhtDetail.CurrencyPrice);
            sqlComm.Parameters.AddWithValue("@CurrencyRate", PardakhtDetail.CurrencyRate);
            sqlComm.Parameters.AddWithValue("@pDescription", PardakhtDetail.pDescription);
            sqlComm.Parameters.AddWithValue("@GCompanyID", PardakhtDetail.GCompanyID);
            sqlComm.Parameters.AddWithValue("@ArticleTypeCode", PardakhtDetail.ArticleTypeCode);

            // OwnerName, ShebaNo, AccountNo and CardNo are sent as empty strings when null, so the
            // procedure receives a string value for these four rather than a null; the same
            // substitution is repeated in InsertInOtherDB.
            if (PardakhtDetail.OwnerName == null)
                sqlComm.Parameters.AddWithValue("@OwnerName", "");
            else
                sqlComm.Parameters.AddWithValue("@OwnerName", PardakhtDetail.OwnerName);

            if (PardakhtDetail.ShebaNo == null)
                sqlComm.Parameters.AddWithValue("@ShebaNo", "");
            else
                sqlComm.Parameters.AddWithValue("@ShebaNo", PardakhtDetail.ShebaNo);

            if (PardakhtDetail.AccountNo == null)
                sqlComm.Parameters.AddWithValue("@AccountNo", "");
            else
                sqlComm.Parameters.AddWithValue("@AccountNo", PardakhtDetail.AccountNo);
            
            if (PardakhtDetail.CardNo == null)
                sqlComm.Parameters.AddWithValue("@CardNo", "");
            else
                sqlComm.Parameters.AddWithValue("@CardNo", PardakhtDetail.CardNo);
     
            Guid ret = new Guid(sqlComm.ExecuteScalar().ToString());
            DpaConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            return ret;
        }

        /// <summary>
        /// Returns every line of one payment with RemainPrice filled in. The OUTER APPLY sums
        /// ledger rows (tblSanadrad joined to tblSanad and tblCoding) for the same account and
        /// sub-detail, in the given financial year, from documents with Status below 9, grouped by
        /// CredKind. With debits 500 and credits 200, CredKind 1 gives 300, CredKind 2 gives -300,
        /// and any other kind gives ABS(300) = 300.
        /// </summary>
        public static List<PardakhtDetailModel> SelectAll(Guid GPardakhtId, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlComm = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlComm.CommandText = @"SELECT *
FROM View_PardakhtDetail AS Vpd OUTER APPLY 
	(SELECT CASE CredKind WHEN 1 THEN SUM(Debit - Srad.Credit) WHEN 2 THEN SUM(Srad.Credit - Debit) ELSE ABS(SUM(Debit - Srad.Credit)) END AS RemainPrice
	 FROM tblSanad INNER JOIN tblSanadrad AS Srad ON tblSanad.GSanadID = Srad.GSanadID INNER JOIN 
		tblCoding ON Srad.GAccID = tblCoding.GAccID
	 WHERE FinancialYear = @FinancialYear AND Srad.GAccID = Vpd.GAccID AND Srad.GSubDetailID = Vpd.GTafzilID AND tblSanad.Status < 9 
     GROUP BY CredKind) AS Rmn
WHERE (GPardakhtID = @GPardakhtID)";

            sqlComm.Parameters.AddWithValue("@GPardakhtId", GPardakhtId);
            sqlComm.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            // The reader has to be closed before CloseConnection, because an open reader keeps the
            // connection busy.
            IDataReader iDataReader = sqlComm.ExecuteReader();
            List<PardakhtDetailModel> lstPardakhtDetail = new List<PardakhtDetailModel>();
            while(iDataReader .Read ())
            {
                PardakhtDetailModel pardakhtDetail = ConvertDataRowToObject(iDataReader);
                // OUTER APPLY keeps a detail line even when no ledger rows match. RemainPrice is
                // then NULL, which reads back as an empty string, so the property keeps its
                // default instead of failing in decimal.Parse.
                if (iDataReader["RemainPrice"].ToString() != String.Empty)
                    pardakhtDetail.RemainPrice = decimal.Parse(iDataReader["RemainPrice"].ToString());
                lstPardakhtDetail.Add(pardakhtDetail);
            }
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            return lstPardakhtDetail;
        }

        /// <summary>
        /// Removes all lines of the given payment in one statement; a payment with no lines simply
        /// affects zero rows.
        /// </summary>
        public static void DeleteByPardakhtID(Guid GpardakhtID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlComm = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlComm.CommandText = "DELETE FROM PardakhtDetail WHERE GPardakhtID = @GPardakhtID";
            sqlComm.Parameters.AddWithValue("@GPardakhtID", GpardakhtID);
            sqlComm.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
        }

        /// <summary>
        /// Maps the reader's current row only; the caller advances the reader. The reader must
        /// expose every column named here, because the reader indexer throws on an unknown column
        /// name, so this fits the SELECT * over View_PardakhtDetail in SelectAll. DBNull.ToString()
        /// is an empty string, so the empty-string checks skip NULL columns and leave those
        /// properties at their defaults.
        /// </summary>
        private static PardakhtDetailModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            PardakhtDetailModel PardakhtDetail = new PardakhtDetailModel();

            if (iDataReader["PardakhtDetailID"].ToString() != String.Empty)
                PardakhtDetail.PardakhtDetailID = int.Parse(iDataReader["PardakhtDetailID"].ToString());
            if (iDataReader["GPardakhtDetailID"].ToString() != String.Empty)
                PardakhtDetail.GPardakhtDetailID = new Guid(iDataReader["GPardakhtDetailID"].ToString());
            if (iDataReader["GPardakhtID"].ToString() != String.Empty)
                PardakhtDetail.GPardakhtID = new Guid(iDataReader["GPardakhtID"].ToString());
            if (iDataReader["GAccID"].ToString() != String.Empty)
                PardakhtDetail.GAccID = new Guid(iDataReader["GAccID"].ToString());
            if (iDataReader["GTafzilID"].ToString() != String.Empty)
                PardakhtDetail.GTafzilID = new Guid(iDataReader["GTafzilID"].ToString());
            if (iDataReader["GTafzilID5"].ToString() != String.Empty)
                PardakhtDetail.GTafzilID5 = new Guid(iDataReader["GTafzilID5"].ToString());
            if (iDataReader["GTafzilID6"].ToString() != String.Empty)
                PardakhtDetail.GTafzilID6 = new Guid(iDataReader["GTafzilID6"].ToString());
            if (iDataReader["Price"].ToString() != String.Empty)
                PardakhtDetail.Price = decimal.Parse(iDataReader["Price"].ToString());
            if (iDataReader["GCurrencyTypeID"].ToString() != String.Empty)
                PardakhtDetail.GCurrencyTypeID = new Guid(iDataReader["GCurrencyTypeID"].ToString());
            if (iDataReader["CurrencyPrice"].ToString() != String.Empty)
                PardakhtDetail.CurrencyPrice = decimal.Parse(iDataReader["CurrencyPrice"].ToString());
            if (iDataReader["CurrencyRate"].ToString() != String.Empty)
                PardakhtDetail.CurrencyRate = decimal.Parse(iDataReader["CurrencyRate"].ToString());
            if (iDataReader["ArticleTypeCode"].ToString() != String.Empty)
                PardakhtDetail.ArticleTypeCode = int.Parse(iDataReader["ArticleTypeCode"].ToString());

            // Text columns are copied without checks, so a NULL becomes an empty string. The
            // view's CustName column is stored in Description, while pDescription keeps the line's
            // own description.
            PardakhtDetail.pDescription = iDataReader["pDescription"].ToString();
            PardakhtDetail.Description = iDataReader["CustName"].ToString();
            PardakhtDetail.SubDetailCode = iDataReader["SubDetailCode"].ToString();
            PardakhtDetail.SubDetailCode5 = iDataReader["SubDetailCode5"].ToString();
            PardakhtDetail.SubDetailCode6 = iDataReader["SubDetailCode6"].ToString();
            PardakhtDetail.SubDetailName = iDataReader["SubDetailName"].ToString();
            PardakhtDetail.SubDetailName5 = iDataReader["SubDetailName5"].ToString();
            PardakhtDetail.SubDetailName6 = iDataReader["SubDetailName6"].ToString();
            PardakhtDetail.AccCode = iDataReader["AccCode"].ToString();
            PardakhtDetail.AccName = iDataReader["AccName"].ToString();
            PardakhtDetail.CurrencyTypeName = iDataReader["CurrencyTypeName"].ToString();
            PardakhtDetail.CardNo = iDataReader["CardNo"].ToString();
            PardakhtDetail.OwnerName = iDataReader["OwnerName"].ToString();
            PardakhtDetail.ShebaNo = iDataReader["ShebaNo"].ToString();
            PardakhtDetail.AccountNo = iDataReader["AccountNo"].ToString();

            return PardakhtDetail;
        }

        public static DataSet SelectAllByDataSetForBank(string PardakhtIds, string PardakhtDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlComm = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");

            string[] ids = PardakhtIds.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> idParameterNames = new List<string>();
            for (int i = 0; i < ids.Length; i++)
            {
                string parameterName = "@PardakhtId" + i;
                idParameterNames.Add(parameterName);
                sqlComm.Parameters.AddWithValue(parameterName, ids[i].Trim().Trim('\''));
            }

            // The column aliases are Persian header labels for the export. SQL SUBSTRING is
            // 1-based, so the bank code is characters 6 and 7 of ShebaNo. REPLACE swaps the
            // character ی for ي in owner name and description. The customer-number column is
            // always an empty string, and the supplied date is repeated on every row.
            sqlComm.CommandText = @"SELECT AccountNo AS [شماره حساب مشتري], N'' AS [شماره مشتري], Price AS مبلغ, SUBSTRING(ShebaNo, 6, 2) AS [کد بانک], 
	REPLACE(OwnerName, N'ی', N'ي') AS [نام ذي نفع], REPLACE(pDescription, N'ی', N'ي') AS شرح, ShebaNo AS [شماره شبا], @PardakhtDate AS تاريخ
FROM  dbo.View_PardakhtDetail 
WHERE GPardakhtID IN (" + string.Join(",", idParameterNames) + ")";

            // This parameter can be added after CommandText is set, because parameters are bound
            // by name only when the command runs.
            sqlComm.Parameters.AddWithValue("@PardakhtDate", PardakhtDate);

            // The dataset is filled before CloseConnection, so the caller gets detached tables
            // that stay readable after the connection is released.
            DataSet dataSet = DpaConnectionManager.ExecuteDataset(sqlComm);
            DpaConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            return dataSet;
        }

        /// <summary>
        /// Returns the account and the three sub-detail ids of one line of the payment, or null
        /// when the payment has no lines. TOP 1 has no ORDER BY, so when a payment has several
        /// lines, which one is returned is not fixed.
        /// </summary>
        public static PardakhtDetailModel SelectForEbtalChkp(Guid GPardakhtID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlComm = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlComm.CommandText = @"SELECT   Top 1 dbo.PardakhtDetail.GAccID, dbo.PardakhtDetail.GTafzilID, dbo.PardakhtDetail.GTafzilID5, dbo.PardakhtDetail.GTafzilID6 
FROM  dbo.PardakhtDetail
WHERE dbo.PardakhtDetail.GPardakhtID = @GPardakhtID";
            sqlComm.Parameters.AddWithValue("@GPardakhtID", GPardakhtID);
            IDataReader iDataReader = sqlComm.ExecuteReader();
            PardakhtDetailModel PardakhtDetail = null;
            if (iDataReader.Read())
            {
                PardakhtDetail = new PardakhtDetailModel();
                // Unlike ConvertDataRowToObject, this compares directly against DBNull.Value; the
                // effect is the same, and a NULL id leaves its property at its default.
                if (iDataReader["GAccID"] != DBNull.Value)
                    PardakhtDetail.GAccID = new Guid(iDataReader["GAccID"].ToString());
                if (iDataReader["GTafzilID"] != DBNull.Value)
                    PardakhtDetail.GTafzilID = new Guid(iDataReader["GTafzilID"].ToString());
                if (iDataReader["GTafzilID5"] != DBNull.Value)
                    PardakhtDetail.GTafzilID5 = new Guid(iDataReader["GTafzilID5"].ToString());
                if (iDataReader["GTafzilID6"] != DBNull.Value)
                    PardakhtDetail.GTafzilID6 = new Guid(iDataReader["GTafzilID6"].ToString());
            }
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
            return PardakhtDetail;
        }

        /// <summary>
        /// Does not use DpaConnectionManager and takes no transaction. Each line runs as its own
        /// statement, so a failure partway through leaves the earlier lines committed in the
        /// destination. An empty list returns before any connection is opened.
        /// </summary>
        public static void InsertInOtherDB(List<PardakhtDetailModel> LstPardakhtDetail, string DestinationSqlConnectionString)
        {
            if (LstPardakhtDetail.Count == 0) return;
            // The existence check is on the line id, so a line already in the destination is
            // skipped while the other lines of the same payment are still copied.
            string sql = @"IF NOT EXISTS (SELECT TOP 1 1 FROM [PardakhtDetail] WHERE [GPardakhtDetailID] = @GPardakhtDetailID) 
BEGIN 
	INSERT INTO [PardakhtDetail] ([GPardakhtDetailID],[GPardakhtID],[GAccID],[GTafzilID],[GTafzilID5],[GTafzilID6],[Price],
	    [GCurrencyTypeID],[CurrencyPrice],[CurrencyRate],pDescription,GCompanyID,AccountNo,CardNo,ShebaNo,OwnerName,ArticleTypeCode) VALUES (
	    @GPardakhtDetailID,@GPardakhtID,@GAccID,@GTafzilID,@GTafzilID5,@GTafzilID6,@Price,@GCurrencyTypeID,@CurrencyPrice,	@CurrencyRate,
        @pDescription,@GCompanyID,@AccountNo,@CardNo,@ShebaNo,@OwnerName, @ArticleTypeCode)
END";

            // One command object is created once and reused for every line; only its parameters
            // change between iterations.
            SqlConnection DestinationSqlConnection = new SqlConnection(DestinationSqlConnectionString);
            SqlCommand cmd = DestinationSqlConnection.CreateCommand();
            cmd.CommandText = sql;
            DestinationSqlConnection.Open();
            foreach (PardakhtDetailModel PardakhtDetail in LstPardakhtDetail)
            {
                // Clearing is needed because the command is reused; without it, the second line
                // would add a second @GPardakhtDetailID and the other parameters again beside the
                // first set.
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@GPardakhtDetailID", PardakhtDetail.GPardakhtDetailID);
                cmd.Parameters.AddWithValue("@GPardakhtID", PardakhtDetail.GPardakhtID);
                cmd.Parameters.AddWithValue("@GAccID", PardakhtDetail.GAccID);
                cmd.Parameters.AddWithValue("@GTafzilID", PardakhtDetail.GTafzilID);
                cmd.Parameters.AddWithValue("@GTafzilID5", PardakhtDetail.GTafzilID5);
                cmd.Parameters.AddWithValue("@GTafzilID6", PardakhtDetail.GTafzilID6);
                cmd.Parameters.AddWithValue("@Price", PardakhtDetail.Price);
                cmd.Parameters.AddWithValue("@GCurrencyTypeID", PardakhtDetail.GCurrencyTypeID);
                cmd.Parameters.AddWithValue("@CurrencyPrice", PardakhtDetail.CurrencyPrice);
                cmd.Parameters.AddWithValue("@CurrencyRate", PardakhtDetail.CurrencyRate);
                cmd.Parameters.AddWithValue("@pDescription", PardakhtDetail.pDescription);
                cmd.Parameters.AddWithValue("@GCompanyID", PardakhtDetail.GCompanyID);
                cmd.Parameters.AddWithValue("@ArticleTypeCode", PardakhtDetail.ArticleTypeCode);

                if (PardakhtDetail.OwnerName == null)
                    cmd.Parameters.AddWithValue("@OwnerName", "");
                else
                    cmd.Parameters.AddWithValue("@OwnerName", PardakhtDetail.OwnerName);

                if (PardakhtDetail.ShebaNo == null)
                    cmd.Parameters.AddWithValue("@ShebaNo", "");
                else
                    cmd.Parameters.AddWithValue("@ShebaNo", PardakhtDetail.ShebaNo);

                if (PardakhtDetail.AccountNo == null)
                    cmd.Parameters.AddWithValue("@AccountNo", "");
                else
                    cmd.Parameters.AddWithValue("@AccountNo", PardakhtDetail.AccountNo);

                if (PardakhtDetail.CardNo == null)
                    cmd.Parameters.AddWithValue("@CardNo", "");
                else
                    cmd.Parameters.AddWithValue("@CardNo", PardakhtDetail.CardNo);
                cmd.ExecuteNonQuery();
            }
            DestinationSqlConnection.Close();
        }

        /// <summary>
        /// Moves every line of the old payment id onto the new id in one statement. When nothing
        /// matches the old id, zero rows change and no error is raised.
        /// </summary>
        public static void Update_PardakhtId(Guid GPardakhtID, Guid GPardakhtID_Old, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlComm = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlComm.CommandText = "UPDATE PardakhtDetail SET GPardakhtID = @GPardakhtID WHERE GPardakhtID = @GPardakhtID_Old ";
            sqlComm.Parameters.AddWithValue("@GPardakhtID", GPardakhtID);
            sqlComm.Parameters.AddWithValue("@GPardakhtID_Old", GPardakhtID_Old);
            sqlComm.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlComm.Connection, sqlTran);
        }
    }
}
