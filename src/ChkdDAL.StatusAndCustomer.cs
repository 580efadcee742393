/*
 * Reads and updates cheque records for the ChkdDAL partial class. It loads the cheques of a
 * transaction batch together with the cash box they previously sat in, lists cheque statuses
 * flagged for a user and stores that user's choices, reports a customer's open cheques and their
 * totals, checks for duplicate cheque numbers, and recomputes each cheque's status from its
 * transaction history. Every method builds its command through
 * DorsanexConnectionManager.ConfigureCommand with the caller's connection, transaction and
 * database name, runs SQL against it, maps the rows and ends with CloseConnection. SaveUserStatus
 * writes the ChkdStatusUser rows that SelectAll_Status later joins against.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;

namespace CaldaNia
{
    public sealed partial class ChkdDAL
    {
		#region Old

		/// <summary>
		/// Returns one ChkdModel per tblTransChkd row that belongs to the given master and has the
		/// given OperKind, so a cheque with two such rows appears twice. The cash columns come from
		/// the cheque's most recent transaction by TransDate whose GCashID differs from the
		/// cheque's own, and fall back to Ck.GCashID when there is none. Because Cash is joined
		/// with INNER JOIN, a row whose resolved cash box has no Cash record is dropped.
		/// </summary>
		public static List<ChkdModel> SelectAllByTransChkdMasterId_WithOldCash(Guid GTransMasterID, byte OperKind, SqlConnection sqlcon = null, System.Data.SqlClient.SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // MaxRowId is the largest RowId among all transactions of the cheque, not just the
            // matched one, and ISNULL turns a missing maximum into 0; comparing Ts.RowId with it
            // tells a caller whether the matched transaction is the cheque's latest.
            cmd.CommandText = @"SELECT Ck.ChkdID, Ck.GChkdID, Ck.CheckNo, Ck.SarDate, Ck.CheckPrice, Ck.CheckFor, Ck.CheckSubject, Ck.DaryaftDate, Ck.GOperID, 
    Ck.CheckStatus, Ck.HesabNo, Ck.BranchName, ISNULL(Tr.GCashID, Ck.GCashID) AS GCashID, Ck.GParID, Ck.GDarJarID, Ck.DarJarDate, Ck.BackNumber, Csh.GAccID, 
	Csh.GTafzilID, Csh.GTafzilID5, Csh.GTafzilID6, Csh.GAccDarID, Csh.GDarTafzilID, Csh.GDarTafzilID6, Csh.GDarTafzilID5, Csh.CashName, Ck.VosolDate, 
    Acn.AccountNo, Acn.AccountName, Acn.GAccID AS GAccountNoAccId, Acn.GBankID, Acn.GDarjID, Acn.GAccSubDetailID4, Acn.GAccSubDetailID5, Acn.GAccSubDetailID6, 
    Acn.GBankSubDetailID4, Acn.GBankSubDetailID5, Acn.GBankSubDetailID6, Acn.GDarjSubDetailID4, Acn.GDarjSubDetailID5, Ck.GAccountId, Acn.GDarjSubDetailID6, 
    Acn.BankTypeId, Ck.NaghdDate, Ck.VakhastFromBankDate, Ck.VakhastFromCustomerDate, Ck.ReturnToCustomerDate, Ck.GSubDetailId_Dar, 
	Ck.GSubDetailId5_Dar, Ck.GSubDetailId6_Dar, Ck.GSubDetailId_Par, Ck.ReturnToCustomerTasvie, SdtlD4.SubDetailCode AS SubDetailCode_Dar, 
	SdtlD4.SubDetailName AS SubDetailName_Dar, SdtlD5.SubDetailCode AS SubDetailCode5_Dar, SdtlD5.SubDetailName AS SubDetailName5_Dar, 
	SdtlD6.SubDetailCode AS SubDetailCode6_Dar, SdtlD6.SubDetailName AS SubDetailName6_Dar, Ck.GCompanyID, SdtlP.SubDetailCode AS SubDetailCode_Par, 
	SdtlP.SubDetailName AS SubDetailName_Par, Csh.GAccVakhId, Csh.GVakhTafzilId, Csh.GVakhTafzilId5, Csh.GVakhTafzilId6, Ts.GTransChkdMasterId, 
	Ts.OperKind, Ck.ReturnFromCustomerDate, CashDate, LockDate, Ck.DaryaftTypeCode, IsRegSayad, SayadDate, SayadPeygiriNo, SayadDesc, 
    OwnerNationalId, OwnerChkdType, ChkdBabat, OwnerMantaghe, Ts.RowId, ISNULL(MaxRowId, 0) AS MaxRowId, Ck.OrginalSarDate
FROM dbo.tblChkd AS Ck INNER JOIN dbo.tblTransChkd AS Ts ON Ck.GChkdID = Ts.GChkdID LEFT OUTER JOIN 
	dbo.tblSubDetailGroup AS SdtlD4 ON SdtlD4.GSubDetailID = Ck.GSubDetailId_Dar LEFT OUTER JOIN
	dbo.tblSubDetailGroup AS SdtlD5 ON SdtlD5.GSubDetailID = Ck.GSubDetailId5_Dar LEFT OUTER JOIN
	dbo.tblSubDetailGroup AS SdtlD6 ON SdtlD6.GSubDetailID = Ck.GSubDetailId6_Dar LEFT OUTER JOIN
	dbo.tblAccountNo AS Acn ON Acn.GAccountId = Ck.GAccountId LEFT OUTER JOIN 
    dbo.tblSubDetailGroup AS SdtlP ON Ck.GSubDetailId_Par = SdtlP.GSubDetailID OUTER APPLY 
	(SELECT TOP 1 GCashID FROM tblTransChkd 
	 WHERE tblTransChkd.GChkdID = Ck.GChkdID AND tblTransChkd.GCashID <> Ck.GCashID
	 ORDER BY TransDate DESC) AS Tr INNER JOIN dbo.Cash AS Csh ON ISNULL(Tr.GCashID, Ck.GCashID) = Csh.GCashID OUTER APPLY 
	(SELECT MAX(RowId) AS MaxRowId FROM tblTransChkd WHERE tblTransChkd.GChkdID = Ck.GChkdID) AS Trns
WHERE GTransChkdMasterId = @GTransMasterID AND Ts.OperKind = @OperKind";

            cmd.Parameters.AddWithValue("@GTransMasterID", GTransMasterID);
            cmd.Parameters.AddWithValue("@OperKind", OperKind);
            IDataReader iDataReader = cmd.ExecuteReader();

            List<ChkdModel> chkdRes = new List<ChkdModel>();
            while (iDataReader.Read())
            {
                ChkdModel chkdModel = ConvertDataRowToObject(iDataReader);
				chkdRes.Add(chkdModel);
			}
			// The reader is closed here, so the command's connection can be reused afterwards.
			iDataReader.Close();
			DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return chkdRes;
        }

		#endregion

		#region ChkdStatus

		/// <summary>
		/// Lists every cheque status with a flag column ChsU. ChsU holds the status code when the
		/// user has a ChkdStatusUser row for it, or when a row with a NULL GuCode exists for it,
		/// and holds '9' otherwise. DISTINCT collapses the duplicate rows that arise when several
		/// user rows match one code.
		/// </summary>
		public static List<ChkdStatusModel> SelectAll_Status(Guid GuCode, SqlConnection sqlcon = null, System.Data.SqlClient.SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			// ISNULL(GuCode, @GuCode) = @GuCode keeps the given user's rows and also rows with a
			// NULL GuCode, so those NULL rows apply to every user.
			cmd.CommandText = @"SELECT DISTINCT Chs.ChkdStatusCode, Chs.ChkdStatusName, ISNULL(ChsU.ChkdStatusCode, '9') AS ChsU
FROM   dbo.ChkdStatus AS Chs LEFT OUTER JOIN (SELECT * FROM dbo.ChkdStatusUser WHERE ISNULL(GuCode, @GuCode) = @GuCode) AS ChsU ON Chs.ChkdStatusCode = ChsU.ChkdStatusCode
WHERE  Chs.ChkdStatusCode IS NOT NULL";

			cmd.Parameters.AddWithValue("@GuCode", GuCode);

			IDataReader iDataReader = cmd.ExecuteReader();

			List<ChkdStatusModel> chkdStatusRes = new List<ChkdStatusModel>();
			while (iDataReader.Read())
			{
				ChkdStatusModel chkdStatusModel = new ChkdStatusModel();
				// ChsU always holds a code or '9', never an empty value from NULL, because of the
				// ISNULL in the query.
				chkdStatusModel.ChsU = iDataReader["ChsU"].ToString();
				chkdStatusModel.ChkdStatusCode = iDataReader["ChkdStatusCode"].ToString();
				chkdStatusModel.ChkdStatusName = iDataReader["ChkdStatusName"].ToString();

				chkdStatusRes.Add(chkdStatusModel);
			}
			iDataReader.Close();
			DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

			return chkdStatusRes;
		}

		/// <summary>
		/// Replaces a user's selected statuses. All ChkdStatusUser rows for GuCode are deleted
		/// first, then one row is inserted per list entry, so an empty list leaves the user with
		/// none and a duplicate entry is inserted twice. Without a sqlTran, the delete and each
		/// insert commit on their own.
		/// </summary>
		public static void SaveUserStatus(List<ChkdStatusModel> LstChkdStatus, Guid GuCode, SqlConnection sqlcon = null, System.Data.SqlClient.SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd.CommandText = "DELETE FROM ChkdStatusUser WHERE GuCode = @GuCode";
			cmd.Parameters.AddWithValue("@GuCode", GuCode);
			cmd.ExecuteNonQuery();

			// The same command object is reused after the delete has run; its parameters are
			// cleared and re-added for each item because the delete already added @GuCode.
			cmd.CommandText = "INSERT INTO ChkdStatusUser (ChkdStatusCode, GuCode) VALUES (@ChkdStatusCode, @GuCode)";
			foreach (ChkdStatusModel chkdStatusModel in LstChkdStatus)
			{
				cmd.Parameters.Clear();
				cmd.Parameters.AddWithValue("@GuCode", GuCode);
				cmd.Parameters.AddWithValue("@ChkdStatusCode", chkdStatusModel.ChkdStatusCode);

				cmd.ExecuteNonQuery();
			}

			DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
		}

		#endregion

		/// <summary>
		/// Returns the cheques whose GSubDetailId_Dar matches and whose status is NULL, blank, '1',
		/// '5' or '6', ordered by SarDate. Only CheckNo, SarDate, CheckPrice and CheckStatus are
		/// filled on each model.
		/// </summary>
		public static List<ChkdModel> SelectByGSubDetailID(Guid GSubDetailID, SqlConnection sqlcon = null, System.Data.SqlClient.SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

			// The temp table is created and dropped inside this one batch. ISNULL(..., '') lets a
			// NULL status match the empty-string entry of the IN list.
			cmd.CommandText = @"SELECT * INTO #Chkd FROM tblChkd WHERE GSubDetailId_Dar = @GSubDetailId

SELECT Chd.CheckNo, Chd.SarDate, Chd.CheckPrice, Chd.CheckStatus 
FROM #Chkd AS Chd 
WHERE ISNULL(Chd.CheckStatus, '') IN ('', ' ', '1', '5', '6')
ORDER BY SarDate

DROP TABLE #Chkd";
			cmd.Parameters.AddWithValue("@GSubDetailId", GSubDetailID);

			IDataReader iDataReader = cmd.ExecuteReader();
			List<ChkdModel> chkdRes = new List<ChkdModel>();
			while (iDataReader.Read())
			{
				ChkdModel chkdModel = new ChkdModel();
				chkdModel.CheckNo = iDataReader["CheckNo"].ToString();
				chkdModel.SarDate = iDataReader["SarDate"].ToString();
				// A NULL price reads as an empty string, so CheckPrice keeps its default instead
				// of reaching decimal.Parse.
				if (iDataReader["CheckPrice"].ToString() != string.Empty)
					chkdModel.CheckPrice = decimal.Parse(iDataReader["CheckPrice"].ToString());
				chkdModel.CheckStatus = iDataReader["CheckStatus"].ToString();

				chkdRes.Add(chkdModel);
			}
			iDataReader.Close();
			DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

			return chkdRes;
		}


		/// <summary>
		/// Checks each cheque number against View_Chkd rows that belong to any other GOperId. The
		/// returned list always starts with a header entry, so Count 1 means no duplicates; each
		/// hit adds the cheque number, its SarDate and a message. Example: three cheques, one of
		/// whose numbers is already used elsewhere, give a Count of 2.
		/// </summary>
		public static List<DORSANEX.CommonLibrary.ErrorEntity> GetDuplicateCheck(Guid GDaryaftID, List<ChkdModel> LstChkd, SqlConnection sqlcon = null, System.Data.SqlClient.SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

			// TOP 1 1 makes ExecuteScalar return 1 on a match and null when nothing matches.
			cmd.CommandText = "SELECT TOP 1 1 FROM View_Chkd WHERE GOperId <> @GOperId AND CheckNo = @CheckNo";
			
			List<DORSANEX.CommonLibrary.ErrorEntity> errorEntity = new List<DORSANEX.CommonLibrary.ErrorEntity>()
			{
				new DORSANEX.CommonLibrary.ErrorEntity() { ECode = "شماره چک", EName = "تاریخ", EDesc = "توضیحات" }
			};

			foreach (ChkdModel chkdModel in LstChkd)
			{
				cmd.Parameters.Clear();
				cmd.Parameters.AddWithValue("@GOperId", GDaryaftID);
				cmd.Parameters.AddWithValue("@CheckNo", chkdModel.CheckNo);

				Object obj = cmd.ExecuteScalar();
				if (obj != null && obj.ToString() == "1")
					errorEntity.Add(new DORSANEX.CommonLibrary.ErrorEntity() { ECode = chkdModel.CheckNo, EName = chkdModel.SarDate, EDesc = "شماره چک وجود دارد و تکراری است" });
			}


			DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

			return errorEntity;
		}


		#region Customer Chkd

		/// <summary>
		/// Returns three totals over one customer's cheques with DaryaftTypeCode 1. ChequePrice
		/// sums all of them. VosoolNashodePrice sums those with a blank, '1', '5' or '6' status,
		/// plus those with status '0' and a SarDate after OperDate. VakhastPrice sums those with
		/// status '5' or '6'.
		/// </summary>
		public static CustomerChequeStatusModel SelectCustomerChequeStatus(Guid GSubDetailId, String OperDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

			// Each UNION ALL branch yields one row with zeros in the other two columns, and the
			// outer SUM folds the three rows into one. Example: cheques of 100 with status '1',
			// 200 with status '0' and a later SarDate, and 50 with status '5' give 350, 350 and
			// 50.
			cmd.CommandText = @"SELECT SUM(ChequePrice) AS ChequePrice, SUM(VosoolNashodePrice) AS VosoolNashodePrice, SUM(VakhastPrice) AS VakhastPrice
FROM (SELECT ISNULL(SUM(CheckPrice), 0) AS ChequePrice, 0 AS VosoolNashodePrice, 0 AS VakhastPrice
        FROM dbo.tblChkd
        WHERE GSubDetailId_Dar = @GSubDetailID 
	        AND DaryaftTypeCode = 1
		UNION ALL
		SELECT 0 AS ChequePrice, ISNULL(SUM(CheckPrice), 0) AS VosoolNashodePrice, 0 AS VakhastPrice
        FROM dbo.tblChkd
        WHERE GSubDetailId_Dar = @GSubDetailID 
	        AND DaryaftTypeCode = 1
	        AND (ISNULL(CheckStatus, ' ') IN (' ', '1', '5', '6')
	        OR  (ISNULL(CheckStatus, ' ') = '0' AND SarDate > @OperDate))
		UNION ALL
		SELECT 0 AS ChequePrice, 0 AS VosoolNashodePrice, ISNULL(SUM(CheckPrice), 0) AS VakhastPrice
        FROM dbo.tblChkd
        WHERE GSubDetailId_Dar = @GSubDetailID 
	        AND DaryaftTypeCode = 1
	        AND (ISNULL(CheckStatus, ' ') IN ('5', '6'))) AS chk";

			cmd.Parameters.AddWithValue("@GSubDetailId", GSubDetailId);
			cmd.Parameters.AddWithValue("@OperDate", OperDate);



			IDataReader iDataReader = cmd.ExecuteReader();
			CustomerChequeStatusModel chequeStatusModel = new CustomerChequeStatusModel();

			// The outer aggregate always yields one row, and the inner ISNULLs keep every total
			// from being NULL, so each parse gets a number; with no matching cheques all three
			// totals are 0.
			if (iDataReader.Read())
			{
				chequeStatusModel.GSubDetailId = GSubDetailId;
				chequeStatusModel.OperDate = OperDate;

				chequeStatusModel.ChequePrice = decimal.Parse(iDataReader["ChequePrice"].ToString());
				chequeStatusModel.VosoolNashodePrice = decimal.Parse(iDataReader["VosoolNashodePrice"].ToString());
				chequeStatusModel.VakhastPrice = decimal.Parse(iDataReader["VakhastPrice"].ToString());
			}

			iDataReader.Close();
			DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);


			return chequeStatusModel;
		}

		/// <summary>
		/// Computes the same three totals as SelectCustomerChequeStatus, but for the customers of a
		/// comma-separated list of SaleFactorMaster IDs. Each invoice's own SaleFactorDate takes
		/// the place of OperDate. The result is a DataSet whose columns carry display headers.
		/// </summary>
		public static DataSet SelectCustomerChequeStatusForPrint(String SaleFactorMasterIDs, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

			// Example: the input "'id1', 'id2'" splits into two entries, each trimmed of spaces
			// and single quotes, and they are bound as @SaleFactorMasterID0 and
			// @SaleFactorMasterID1. An entry that parses as a Guid is bound as a Guid, and any
			// other is bound as a string.
			string[] saleFactorMasterIDs = (SaleFactorMasterIDs ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			List<string> parameterNames = new List<string>();
			for (int i = 0; i < saleFactorMasterIDs.Length; i++)
			{
				string saleFactorMasterID = saleFactorMasterIDs[i].Trim().Trim('\'').Trim();
				string parameterName = "@SaleFactorMasterID" + i;
				Guid gSaleFactorMasterID;
				if (Guid.TryParse(saleFactorMasterID, out gSaleFactorMasterID))
					cmd.Parameters.AddWithValue(parameterName, gSaleFactorMasterID);
				else
					cmd.Parameters.AddWithValue(parameterName, saleFactorMasterID);
				parameterNames.Add(parameterName);
			}
			// With no entries the list becomes IN (NULL), which matches no row, so all three
			// totals come out 0. Only the generated parameter names are placed into the SQL text;
			// the values travel as parameters.
			string inList = parameterNames.Count > 0 ? string.Join(", ", parameterNames) : "NULL";

			cmd.CommandText = "SELECT SUM(ChequePrice) AS [جمع چک], SUM(VosoolNashodePrice) AS [چک وصول نشده], SUM(VakhastPrice) AS [چک واخواست]" + Environment.NewLine +
@"FROM (SELECT ISNULL(SUM(CheckPrice), 0) AS ChequePrice, 0 AS VosoolNashodePrice, 0 AS VakhastPrice
        FROM dbo.tblChkd INNER JOIN SaleFactorMaster ON dbo.tblChkd.GSubDetailId_Dar = SaleFactorMaster.GSubDetailID4
        WHERE GSaleFactorMasterID IN (" + inList + @") 
	        AND DaryaftTypeCode = 1
		UNION ALL
		SELECT 0 AS ChequePrice, ISNULL(SUM(CheckPrice), 0) AS VosoolNashodePrice, 0 AS VakhastPrice
        FROM dbo.tblChkd INNER JOIN SaleFactorMaster ON dbo.tblChkd.GSubDetailId_Dar = SaleFactorMaster.GSubDetailID4
        WHERE GSaleFactorMasterID IN (" + inList + @") 
	        AND DaryaftTypeCode = 1
	        AND (ISNULL(CheckStatus, ' ') IN (' ', '1', '5', '6')
	        OR  (ISNULL(CheckStatus, ' ') = '0' AND SarDate > SaleFactorMaster.SaleFactorDate))
		UNION ALL
		SELECT 0 AS ChequePrice, 0 AS VosoolNashodePrice, ISNULL(SUM(CheckPrice), 0) AS VakhastPrice
        FROM dbo.tblChkd INNER JOIN SaleFactorMaster ON dbo.tblChkd.GSubDetailId_Dar = SaleFactorMaster.GSubDetailID4
        WHERE GSaleFactorMasterID IN (" + inList + @") 
	        AND DaryaftTypeCode = 1
	        AND (ISNULL(CheckStatus, ' ') IN ('5', '6'))) AS chk";

			DataSet dataSet = DorsanexConnectionManager.ExecuteDataset(cmd);
			DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

			return dataSet;
		}

		#endregion

		/// <summary>
		/// Sets each cheque's CheckStatus from its newest transaction, the one with the highest
		/// RowId, among OperKind 99 and 119 through 128 except 123 and 124, mapped through the CASE
		/// below. A null or empty list returns before any command is configured. Example: rows with
		/// RowId 10 and OperKind 120 and with RowId 12 and OperKind 126 give '5'.
		/// </summary>
		public static void UpdateLastStatus(List<ChkdModel> LstChkd, SqlConnection sqlcon = null, System.Data.SqlClient.SqlTransaction sqlTran = null, string DatabaseName = "")
		{

			if (LstChkd == null || LstChkd.Count == 0)
				return;

			SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			// When a cheque has no transaction of those kinds, the subquery yields NULL and
			// CheckStatus becomes NULL. For OperKind 99, the CASE maps a CheckStatus text value to
			// a code, and any other text gives ''.
			cmd.CommandText = @"
UPDATE dbo.tblChkd
SET CheckStatus =
(
    SELECT TOP 1
        CASE
            WHEN OperKind = 119 THEN '0'
            WHEN OperKind = 120 THEN '1'
            WHEN OperKind = 121 THEN '2'
            WHEN OperKind = 122 THEN '3'
            WHEN OperKind = 125 THEN '6'
            WHEN OperKind = 126 THEN '5'
            WHEN OperKind = 127 THEN '4'
            WHEN OperKind = 128 THEN ''

            WHEN OperKind = 99 THEN
                CASE LTRIM(RTRIM(ISNULL(CheckStatus, '')))
                    WHEN N'نزد صندوق' THEN ''
                    WHEN N'در جریان وصول' THEN '1'
                    WHEN N'خرج شده' THEN '0'
                    ELSE ''
                END
        END
    FROM dbo.tblTransChkd
    WHERE GChkdID = @GChkdID
      AND OperKind IN (99, 119, 120, 121, 122, 125, 126, 127, 128)
    ORDER BY RowId DESC
)
WHERE GChkdID = @GChkdID";

			// The parameter is declared once with its type, and only its Value changes for each
			// cheque in the loop.
			cmd.Parameters.Add("@GChkdID", SqlDbType.UniqueIdentifier);

			foreach (ChkdModel chkdModel in LstChkd)
			{

				cmd.Parameters["@GChkdID"].Value = chkdModel.GChkdID;
				cmd.ExecuteNonQuery();
			}

			DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
		}

	}
}
