/*
 * Finds, for one financial year, mismatches between tblSanad rows and the operation tables that
 * point at them, and breaks in the numbering of stock, sale and legal-number documents. Every
 * method takes the same path: DpaConnectionManager.ConfigureCommand builds a command from the
 * optional connection, transaction and database name, fixed SQL with @FinancialYear (plus @GuCode
 * where needed) runs through ExecuteDataset, and CloseConnection gets the command's connection and
 * the transaction before the DataSet is returned. The four Tartib methods then walk the first
 * result table in query order and set STS to 0 on rows whose number does not follow the previous
 * one. The receipt and order-stock checks join #Sdtl without creating it, so they rely on the
 * AHelper.SdtlCond text placed in front of their SELECT.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DPA.CommonLibrary;

namespace CaldaNia
{
    /// <summary>
    /// Every member is static and keeps no state between calls. The optional sqlcon, sqlTran and
    /// DatabaseName are only passed to ConfigureCommand and CloseConnection and are never used
    /// directly.
    /// </summary>
    public sealed class ControlAsnadDAL
    {

        /// <summary>
        /// Lists the year's tblSanad rows whose GOperID has no match in View_OperNo, skipping the
        /// OperKind values in the fixed list. The INNER JOIN to OperKind drops rows whose OperKind
        /// has no Code there, while the LEFT JOIN to TUA_User keeps rows with an unknown creator
        /// and leaves that column null. A row with a NULL GOperID is not returned, because NOT IN
        /// yields unknown for it rather than true.
        /// </summary>
        public static DataSet GetSanadWithoutOperation(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            command.CommandText =
            @"SELECT dbo.tblSanad.GSanadID, dbo.OperKind.Title AS [نوع عملیات], dbo.tblSanad.SanadID AS مسلسل, dbo.tblSanad.SanadMosalsal AS [مسلسل جدید], dbo.tblSanad.SanadNo AS [شماره سند], 
    dbo.tblSanad.SanadDate AS [تاریخ سند], dbo.tblSanad.SanadDesc AS [شرح سند], dbo.TUA_User.uName AS [ایجاد کننده], dbo.tblSanad.CreatedDate AS [تاریخ ایجاد]
FROM    dbo.tblSanad INNER JOIN dbo.OperKind ON dbo.tblSanad.OperKind = dbo.OperKind.Code LEFT OUTER JOIN
        dbo.TUA_User ON dbo.tblSanad.CreatedBy = dbo.TUA_User.GuCode
WHERE  dbo.tblSanad.FinancialYear = @FinancialYear 
	AND dbo.tblSanad.GOperID NOT IN (SELECT GOperID FROM View_OperNo)
	AND OperKind NOT IN (11, 12, 110, 112, 113, 200, 201, 202, 155, 250, 251, 252)";

            command.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // The findings are in Tables[0]; the Tartib methods below index that table directly.
            DataSet ds = DpaConnectionManager.ExecuteDataset(command);

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            return ds;
        }

        /// <summary>
        /// Lists operations that have no usable sanad, with one UNION ALL branch per source table.
        /// Every branch yields the same six columns in the same order, and a new branch must keep
        /// that count and order or the UNION fails. Most branches take the year's rows whose
        /// GSanadID is NULL or names no tblSanad row. The tblChkpPass, tblChkpEbtal and
        /// tblBankToCashChkp branches have no year filter. Instead they check that the operation's
        /// own GUID never appears as tblSanad.GOperID, and they reuse their single date for both
        /// date columns.
        /// </summary>
        public static DataSet GetWithoutSanad(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // SaleFactorMaster, SaleReturnFactorMaster and CRMFactorService filter on AccYear
            // instead of FinancialYear. TankhahCost supplies a constant description.
            // TransChkdMaster gets its type label from OperKind through an INNER JOIN, so its rows
            // with an unmatched OperKind are not listed. BuyFacture's date goes through
            // dbo.MiladiTOShamsi, while the other branches return their date column as stored.
            // There is no ORDER BY.
            command.CommandText =
            @"SELECT N'دریافت وجه' AS [نوع عملیات], DaryaftNo AS [شماره عملیات], GDaryaftID AS GOperID, DaryaftDate AS [تاریخ عملیات], [Description] AS [شرح عملیات], RegDate AS [تاریخ ایجاد]
FROM tblDaryaft 
WHERE FinancialYear = @FinancialYear AND (GSanadID IS NULL OR GSanadID NOT IN (SELECT GSanadID FROM tblSanad))
UNION ALL
SELECT N'پرداخت وجه' AS [نوع عملیات], PardakhtNo AS [شماره عملیات], GPardakhtID AS GOperID, PardakhtDate AS [تاریخ عملیات], [Description] AS [شرح عملیات], RegDate AS [تاریخ ایجاد]  
FROM tblPardakht  
WHERE FinancialYear = @FinancialYear AND (GSanadID IS NULL OR GSanadID NOT IN (SELECT GSanadID FROM tblSanad))
UNION ALL
SELECT N'هزینه های تنخواه' AS [نوع عملیات], TankhahCostNo AS [شماره عملیات], GTankhahCostID AS GOperID, FromDate AS [تاریخ عملیات], N'ثبت هزینه های تنخواه' AS [شرح عملیات], CreatedDate AS [تاریخ ایجاد]  
FROM TankhahCost  
WHERE FinancialYear = @FinancialYear AND (GSanadID IS NULL OR GSanadID NOT IN (SELECT GSanadID FROM tblSanad))
UNION ALL
SELECT N'وصول چک پرداختی' AS [نوع عملیات], PassID AS [شماره عملیات], GPassID AS GOperID, PassDate AS [تاریخ عملیات], [Description] AS [شرح عملیات], PassDate AS [تاریخ ایجاد]  
FROM tblChkpPass  
WHERE GPassID NOT IN (SELECT GOperID FROM tblSanad)
UNION ALL
SELECT N'ابطال چک پرداختی' AS [نوع عملیات], EbtalID AS [شماره عملیات], GEbtalID AS GOperID, EbtalDate AS [تاریخ عملیات], [Description] AS [شرح عملیات], EbtalDate AS [تاریخ ایجاد]  
FROM tblChkpEbtal  
WHERE GEbtalID NOT IN (SELECT GOperID FROM tblSanad)
UNION ALL
SELECT OperKind.Title AS [نوع عملیات], TransChkdNo AS [شماره عملیات], GTransChkdMasterId AS GOperID, TransDate AS [تاریخ عملیات], [Description] AS [شرح عملیات], TransDate AS [تاریخ ایجاد]  
FROM TransChkdMaster INNER JOIN OperKind ON OperKind.Code = TransChkdMaster.OperKind
WHERE FinancialYear = @FinancialYear AND (GSanadID IS NULL OR GSanadID NOT IN (SELECT GSanadID FROM tblSanad))
UNION ALL
SELECT N'انتقال وجه از بانک به صندوق' AS [نوع عملیات], BankToCashID AS [شماره عملیات], GBankToCashID AS GOperID, BankToCashDate AS [تاریخ عملیات], [Description] AS [شرح عملیات], BankToCashDate AS [تاریخ ایجاد]  
FROM tblBankToCashChkp  
WHERE GBankToCashID NOT IN (SELECT GOperID FROM tblSanad)
UNION ALL
SELECT N'فاکتور خرید' AS [نوع عملیات], BuyFactureNo AS [شماره عملیات], GBuyFactureID AS GOperID, dbo.MiladiTOShamsi(BuyFactureDate) AS [تاریخ عملیات], [BuyFactureDesc] AS [شرح عملیات], CreatedDate AS [تاریخ ایجاد]  
FROM BuyFacture  
WHERE FinancialYear = @FinancialYear AND (GSanadID IS NULL OR GSanadID NOT IN (SELECT GSanadID FROM tblSanad))
UNION ALL
SELECT N'فاکتور فروش' AS [نوع عملیات], SaleFactorNo AS [شماره عملیات], GSaleFactorMasterID AS GOperID, SaleFactorDate AS [تاریخ عملیات], [SaleFactorDesc] AS [شرح عملیات], CreatedDate AS [تاریخ ایجاد]  
FROM SaleFactorMaster  
WHERE AccYear = @FinancialYear AND (GSanadID IS NULL OR GSanadID NOT IN (SELECT GSanadID FROM tblSanad))
UNION ALL
SELECT N'رسید انبار' AS [نوع عملیات], ReceiptStockNo AS [شماره عملیات], GReceiptStockID AS GOperID, ReceiptStockDate AS [تاریخ عملیات], [ReceiptStockDesc] AS [شرح عملیات], RegDate AS [تاریخ ایجاد]  
FROM tblReceiptStock  
WHERE FinancialYear = @FinancialYear AND (GSanadID IS NULL OR GSanadID NOT IN (SELECT GSanadID FROM tblSanad))
UNION ALL
--SELECT N'حواله انبار' AS [نوع عملیات], OrderStockNo AS [شماره عملیات], GOrderStockID AS GOperID, OrderStockDate AS [تاریخ عملیات], [Description] AS [شرح عملیات], RegDate AS [تاریخ ایجاد]  
--FROM tblOrderStock  
--WHERE FinancialYear = @FinancialYear AND (GSanadID IS NULL OR GSanadID NOT IN (SELECT GSanadID FROM tblSanad))
--UNION ALL
--SELECT N'انتقال کالا بین انبارها' AS [نوع عملیات], TransferNo AS [شماره عملیات], GTransferID AS GOperID, TransferDate AS [تاریخ عملیات], [Description] AS [شرح عملیات], RegDate AS [تاریخ ایجاد]  
--FROM tblTransfer  
--WHERE FinancialYear = @FinancialYear AND (GSanadID IS NULL OR GSanadID NOT IN (SELECT GSanadID FROM tblSanad))
--UNION ALL
SELECT N'فاکتور برگشت از فروش' AS [نوع عملیات], SaleReturnFactorNo AS [شماره عملیات], GSaleReturnFactorMasterID AS GOperID, SaleReturnFactorDate AS [تاریخ عملیات], [SaleReturnFactorDesc] AS [شرح عملیات], CreatedDate AS [تاریخ ایجاد]  
FROM SaleReturnFactorMaster  
WHERE AccYear = @FinancialYear AND (GSanadID IS NULL OR GSanadID NOT IN (SELECT GSanadID FROM tblSanad))
UNION ALL
SELECT N'فاکتور سرویس' AS [نوع عملیات], CRMFactorServiceNo AS [شماره عملیات], GCRMFactorServiceID AS GOperID, CRMFactorServiceDate AS [تاریخ عملیات], [CRMFactorServiceDesc] AS [شرح عملیات], CreatedDate AS [تاریخ ایجاد]  
FROM CRMFactorService  
WHERE AccYear = @FinancialYear AND (GSanadID IS NULL OR GSanadID NOT IN (SELECT GSanadID FROM tblSanad))
UNION ALL 
SELECT N'انتقال وجوه' AS [نوع عملیات], TreasuryAutoNumber AS [شماره عملیات], GTreasuryAutoID AS GOperID, TreasuryAutoDate AS [تاریخ عملیات], [TreasuryAutoDesc] AS [شرح عملیات], CreatedDate AS [تاریخ ایجاد]  
FROM [TreasuryAuto] 
WHERE FinancialYear = @FinancialYear AND (GSanadID IS NULL OR GSanadID NOT IN (SELECT GSanadID FROM tblSanad))";
            // One parameter serves every branch because they all use the same name; the three
            // branches without a year filter ignore it.
            command.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            DataSet ds = DpaConnectionManager.ExecuteDataset(command);

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            return ds;
        }

        /// <summary>
        /// Finds operations that have more than one sanad in the year and lists each of those sanad
        /// rows. MultiSnd groups the year's tblSanad rows by OperKind title, OperNo and GOperID and
        /// keeps groups with COUNT(*) &gt; 1. The outer query joins back to tblSanad on GOperID
        /// alone, so it repeats the year filter to keep other years' sanads out. Example: an
        /// operation with three sanads in the year gives three rows, each showing a count of 3,
        /// kept adjacent by ORDER BY GOperID.
        /// </summary>
        public static DataSet GetMultiSanad(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Both INNER JOINs inside MultiSnd decide what is counted. A sanad whose GOperID is
            // missing from View_OperNo, or whose OperKind has no OperKind.Code, never counts
            // toward a group.
            command.CommandText =
            @"SELECT MultiSnd.[نوع عملیات], MultiSnd.[شماره عملیات], MultiSnd.[تعداد سند], tblSanad_1.GSanadID, tblSanad_1.SanadID AS [مسلسل قدیم], 
       tblSanad_1.SanadMosalsal AS [مسلسل جدید], tblSanad_1.SanadNo AS [شماره سند], tblSanad_1.SanadDate AS [تاریخ سند], tblSanad_1.SanadDesc AS [شرح سند], 
       dbo.TUA_User.uName AS [ایجاد کننده], tblSanad_1.CreatedDate AS [تاریخ ایجاد]
FROM   (SELECT dbo.OperKind.Title AS [نوع عملیات], dbo.View_OperNo.OperNo AS [شماره عملیات], dbo.tblSanad.GOperID, COUNT(*) AS [تعداد سند]
        FROM   dbo.tblSanad INNER JOIN dbo.OperKind ON dbo.tblSanad.OperKind = dbo.OperKind.Code INNER JOIN
               dbo.View_OperNo ON dbo.tblSanad.GOperID = dbo.View_OperNo.GOperID
        WHERE  dbo.tblSanad.FinancialYear = @FinancialYear
        GROUP BY dbo.OperKind.Title, dbo.View_OperNo.OperNo, dbo.tblSanad.GOperID
        HAVING COUNT(*) > 1) AS MultiSnd INNER JOIN
        dbo.tblSanad AS tblSanad_1 ON MultiSnd.GOperID = tblSanad_1.GOperID LEFT OUTER JOIN
        dbo.TUA_User ON tblSanad_1.CreatedBy = dbo.TUA_User.GuCode
WHERE  tblSanad_1.FinancialYear = @FinancialYear
ORDER BY MultiSnd.GOperID";

            command.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            DataSet ds = DpaConnectionManager.ExecuteDataset(command);

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            return ds;
        }

        /// <summary>
        /// The reverse of GetMultiSanad: finds sanads that more than one operation points at. Snd
        /// counts GSanadID references across ten operation tables for the year and keeps the IDs
        /// that appear more than once. OperSnd unions the same ten tables with display columns and
        /// is joined on GSanadID to list each referencing operation, and tblSanad supplies the
        /// sanad number. Example: a tblDaryaft row and a tblPardakht row sharing sanad S give two
        /// adjacent rows, each with a count of 2.
        /// </summary>
        public static DataSet GetMultiOperation(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Both unions must list the same tables with the same year column, or the counts and
            // the listed rows diverge. A NULL GSanadID fails the <> test, so NULL and the all-zero
            // GUID literal are both left out of the count. The INNER JOIN to tblSanad drops shared
            // IDs that have no sanad row. tblChkpPass, tblChkpEbtal and tblBankToCashChkp take no
            // part here.
            command.CommandText =
            @"SELECT [تعداد عملیات], [نوع عملیات], [شماره عملیات], OperSnd.GOperID, [تاریخ عملیات], [شرح عملیات], [تاریخ ایجاد], Snd.GSanadID, tblSanad.SanadNo AS [شماره سند]
FROM (
	SELECT COUNT(*) AS [تعداد عملیات], GSanadID FROM (
		SELECT GSanadID FROM tblDaryaft WHERE FinancialYear = @FinancialYear 
		UNION ALL
		SELECT GSanadID FROM tblPardakht WHERE FinancialYear = @FinancialYear 
		UNION ALL
		SELECT GSanadID FROM TankhahCost WHERE FinancialYear = @FinancialYear 
		UNION ALL
		SELECT GSanadID FROM TransChkdMaster WHERE FinancialYear = @FinancialYear 
		UNION ALL
		SELECT GSanadID FROM BuyFacture WHERE FinancialYear = @FinancialYear 
		UNION ALL
		SELECT GSanadID FROM SaleFactorMaster WHERE AccYear = @FinancialYear 
		UNION ALL
		SELECT GSanadID FROM tblReceiptStock WHERE FinancialYear = @FinancialYear 
		UNION ALL
		SELECT GSanadID FROM SaleReturnFactorMaster WHERE AccYear = @FinancialYear 
		UNION ALL
		SELECT GSanadID FROM CRMFactorService WHERE AccYear = @FinancialYear 
		UNION ALL 
		SELECT GSanadID FROM [TreasuryAuto] WHERE FinancialYear = @FinancialYear) AS MultiOper
	WHERE GSanadID <> '00000000-0000-0000-0000-000000000000'
	GROUP BY GSanadID
	HAVING COUNT(*) > 1) AS Snd INNER JOIN (
		SELECT N'دریافت وجه' AS [نوع عملیات], DaryaftNo AS [شماره عملیات], GDaryaftID AS GOperID, DaryaftDate AS [تاریخ عملیات], [Description] AS [شرح عملیات], RegDate AS [تاریخ ایجاد], GSanadID
		FROM tblDaryaft 
		WHERE FinancialYear = @FinancialYear 
		UNION ALL
		SELECT N'پرداخت وجه' AS [نوع عملیات], PardakhtNo AS [شماره عملیات], GPardakhtID AS GOperID, PardakhtDate AS [تاریخ عملیات], [Description] AS [شرح عملیات], RegDate AS [تاریخ ایجاد], GSanadID  
		FROM tblPardakht  
		WHERE FinancialYear = @FinancialYear 
		UNION ALL
		SELECT N'هزینه های تنخواه' AS [نوع عملیات], TankhahCostNo AS [شماره عملیات], GTankhahCostID AS GOperID, FromDate AS [تاریخ عملیات], N'ثبت هزینه های تنخواه' AS [شرح عملیات], CreatedDate AS [تاریخ ایجاد], GSanadID  
		FROM TankhahCost  
		WHERE FinancialYear = @FinancialYear 
		UNION ALL
		SELECT OperKind.Title AS [نوع عملیات], TransChkdNo AS [شماره عملیات], GTransChkdMasterId AS GOperID, TransDate AS [تاریخ عملیات], [Description] AS [شرح عملیات], TransDate AS [تاریخ ایجاد], GSanadID  
		FROM TransChkdMaster INNER JOIN OperKind ON OperKind.Code = TransChkdMaster.OperKind
		WHERE FinancialYear = @FinancialYear 
		UNION ALL
		SELECT N'فاکتور خرید' AS [نوع عملیات], BuyFactureNo AS [شماره عملیات], GBuyFactureID AS GOperID, dbo.MiladiTOShamsi(BuyFactureDate) AS [تاریخ عملیات], [BuyFactureDesc] AS [شرح عملیات], CreatedDate AS [تاریخ ایجاد], GSanadID  
		FROM BuyFacture  
		WHERE FinancialYear = @FinancialYear 
		UNION ALL
		SELECT N'فاکتور فروش' AS [نوع عملیات], SaleFactorNo AS [شماره عملیات], GSaleFactorMasterID AS GOperID, SaleFactorDate AS [تاریخ عملیات], [SaleFactorDesc] AS [شرح عملیات], CreatedDate AS [تاریخ ایجاد], GSanadID  
		FROM SaleFactorMaster  
		WHERE AccYear = @FinancialYear 
		UNION ALL
		SELECT N'رسید انبار' AS [نوع عملیات], ReceiptStockNo AS [شماره عملیات], GReceiptStockID AS GOperID, ReceiptStockDate AS [تاریخ عملیات], [ReceiptStockDesc] AS [شرح عملیات], RegDate AS [تاریخ ایجاد], GSanadID  
		FROM tblReceiptStock  
		WHERE FinancialYear = @FinancialYear 
		UNION ALL
		SELECT N'فاکتور برگشت از فروش' AS [نوع عملیات], SaleReturnFactorNo AS [شماره عملیات], GSaleReturnFactorMasterID AS GOperID, SaleReturnFactorDate AS [تاریخ عملیات], [SaleReturnFactorDesc] AS [شرح عملیات], CreatedDate AS [تاریخ ایجاد], GSanadID  
		FROM SaleReturnFactorMaster  
		WHERE AccYear = @FinancialYear 
		UNION ALL
		SELECT N'فاکتور سرویس' AS [نوع عملیات], CRMFactorServiceNo AS [شماره عملیات], GCRMFactorServiceID AS GOperID, CRMFactorServiceDate AS [تاریخ عملیات], [CRMFactorServiceDesc] AS [شرح عملیات], CreatedDate AS [تاریخ ایجاد], GSanadID  
		FROM CRMFactorService  
		WHERE AccYear = @FinancialYear 
		UNION ALL 
		SELECT N'انتقال وجوه' AS [نوع عملیات], TreasuryAutoNumber AS [شماره عملیات], GTreasuryAutoID AS GOperID, TreasuryAutoDate AS [تاریخ عملیات], [TreasuryAutoDesc] AS [شرح عملیات], CreatedDate AS [تاریخ ایجاد], GSanadID  
		FROM [TreasuryAuto] 
		WHERE FinancialYear = @FinancialYear) AS OperSnd ON Snd.GSanadId = OperSnd.GSanadID INNER JOIN tblSanad ON Snd.GSanadID = tblSanad.GSanadID
ORDER BY Snd.GSanadID";

            command.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            DataSet ds = DpaConnectionManager.ExecuteDataset(command);

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            return ds;
        }

        public static DataSet GetResidAnbarTartib(int FinancialYear, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            command.CommandText = AHelper.SdtlCond +
            @"SELECT  dbo.StockReciveKind.ReciveKindName AS [نوع رسید], dbo.tblReceiptStock.ReceiptStockNo AS [شماره رسید], dbo.tblReceiptStock.AtfNo AS عطف, 
    dbo.tblReceiptStock.ReceiptStockDate AS تاریخ, dbo.tblReceiptStock.ReceiptStockTime AS ساعت, Sdtl.SubDetailCode AS [کد طرف حساب], 
    Sdtl.SubDetailName AS [نام طرف حساب], dbo.tblInv.InvName AS انبار, dbo.tblReceiptStock.ReceiptStockDesc AS شرح, '1' AS STS, 
    dbo.tblReceiptStock.RegDate AS [تاریخ ثبت], dbo.FinalStatus.Title AS وضعیت, dbo.TUA_User.uName AS [ایجاد کننده], dbo.tblReceiptStock.CreatedDate AS [تاریخ ایجاد]
FROM   dbo.tblReceiptStock INNER JOIN
    dbo.StockReciveKind ON dbo.tblReceiptStock.ReciveKindCode = dbo.StockReciveKind.ReciveKindCode INNER JOIN
    dbo.tblInv ON dbo.tblReceiptStock.GInvID = dbo.tblInv.GInvID INNER JOIN
    dbo.FinalStatus ON dbo.tblReceiptStock.FinalStatusCode = dbo.FinalStatus.Code INNER JOIN
    #Sdtl AS Sdtl ON dbo.tblReceiptStock.GCustID = Sdtl.GSubDetailID LEFT OUTER JOIN
    dbo.TUA_User ON dbo.tblReceiptStock.GCreatedBy = dbo.TUA_User.GuCode
WHERE  dbo.tblReceiptStock.FinancialYear = @FinancialYear
ORDER BY dbo.tblReceiptStock.ReceiptStockDate, dbo.tblReceiptStock.ReceiptStockNo";

            command.Parameters.AddWithValue("@GuCode", GuCode);
            command.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            DataSet ds = DpaConnectionManager.ExecuteDataset(command);

            // old holds the number the next row should carry, so a first row numbered anything but
            // 000001 is flagged. The comparison is by string, so stored numbers must be six digits
            // with leading zeros to match.
            string old = "000001";

            foreach (DataRow r in ds.Tables[0].Rows)
            {
                // On a mismatch the row gets STS = 0 and old resyncs to that row's number, so only
                // the first row after each jump is flagged. Trace: for 000001, 000002, 000004,
                // 000005, only 000004 is flagged. A repeated 000002 is also flagged, because old
                // has already moved to 000003.
                if (old != r["شماره رسید"].ToString().Trim()) { r.BeginEdit(); r["STS"] = 0; r.EndEdit(); old = r["شماره رسید"].ToString().Trim(); }
                // Example: 000009 becomes 10 and then 000010. int.Parse throws FormatException for
                // a non-numeric number, and the exception leaves this method.
                old = (int.Parse(old) + 1).ToString().PadLeft(6, '0');
            }

            // The STS marks exist only in the returned DataSet; nothing here writes them to the
            // database.
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            return ds;
        }

        /// <summary>
        /// The same numbering check as GetResidAnbarTartib, over tblOrderStock. It joins #Sdtl
        /// through GTafzilID and likewise relies on the AHelper.SdtlCond prefix.
        /// </summary>
        public static DataSet GetHavaleTartib(int FinancialYear, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            command.CommandText = AHelper.SdtlCond +
            @"SELECT dbo.StockOrderKind.OrderKindName AS [نوع حواله], dbo.tblOrderStock.OrderStockNo AS [شماره حواله], dbo.tblOrderStock.AtfNo AS عطف, 
    dbo.tblOrderStock.OrderStockDate AS تاریخ, dbo.tblOrderStock.OrderStockTime AS ساعت, Sdtl.SubDetailCode AS [کد طرف حساب], 
    Sdtl.SubDetailName AS [نام طرف حساب], dbo.tblInv.InvName AS انبار, dbo.tblOrderStock.OrderStockDesc AS شرح, '1' AS STS, 
    dbo.tblOrderStock.RegDate AS [تاریخ ثبت], dbo.FinalStatus.Title AS وضعیت, dbo.TUA_User.uName AS [ایجاد کننده], dbo.tblOrderStock.CreatedDate AS [تاریخ ایجاد]
FROM  dbo.tblOrderStock INNER JOIN
    dbo.StockOrderKind ON dbo.tblOrderStock.OrderKindCode = dbo.StockOrderKind.OrderKindCode INNER JOIN
    dbo.tblInv ON dbo.tblOrderStock.GInvID = dbo.tblInv.GInvID INNER JOIN
    #Sdtl AS Sdtl ON dbo.tblOrderStock.GTafzilID = Sdtl.GSubDetailID INNER JOIN
    dbo.FinalStatus ON dbo.tblOrderStock.FinalStatusCode = dbo.FinalStatus.Code LEFT OUTER JOIN
    dbo.TUA_User ON dbo.tblOrderStock.GCreatedBy = dbo.TUA_User.GuCode
WHERE dbo.tblOrderStock.FinancialYear = @FinancialYear
ORDER BY dbo.tblOrderStock.OrderStockDate, dbo.tblOrderStock.OrderStockNo";
            command.Parameters.AddWithValue("@GuCode", GuCode);
            command.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            DataSet ds = DpaConnectionManager.ExecuteDataset(command);

            string old = "000001";
            foreach (DataRow r in ds.Tables[0].Rows)
            {
                // The number is compared without Trim, so a stored value with trailing spaces
                // never equals old and is flagged. int.Parse still accepts that value, since its
                // default style allows surrounding white space.
                if (old != r["شماره حواله"].ToString()) { r.BeginEdit(); r["STS"] = 0; r.EndEdit(); old = r["شماره حواله"].ToString(); }
                old = (int.Parse(old) + 1).ToString().PadLeft(6, '0');
            }

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
            return ds;
        }

        /// <summary>
        /// Checks SaleFactorNo order in View_SaleFactorMaster, sorted by date then number. The LEFT
        /// JOIN to tblSanad keeps factors that have no sanad, with a null sanad number. The INNER
        /// JOIN to Branches drops factors whose GBranchID has no Branches row.
        /// </summary>
        public static DataSet GetSaleFactorTartib(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            command.CommandText =
            @"SELECT dbo.View_SaleFactorMaster.GSaleFactorMasterID, dbo.View_SaleFactorMaster.SaleFactorNo AS [شماره فاکتور], dbo.View_SaleFactorMaster.AtfNo AS عطف, 
        dbo.View_SaleFactorMaster.SaleFactorDate AS تاریخ, dbo.View_SaleFactorMaster.SaleFactorDesc AS [شرح فاکتور], dbo.View_SaleFactorMaster.IsPersonal AS پرسنل, 
        dbo.tblSanad.SanadNo AS [شماره سند], dbo.Branches.BranchName AS [نام شعبه], dbo.View_SaleFactorMaster.CustNo AS [کد مشتری], 
        dbo.View_SaleFactorMaster.CustName AS [نام مشتری], dbo.View_SaleFactorMaster.EshterakNo AS [شماره اشتراک], dbo.View_SaleFactorMaster.Phone AS تلفن, 
        dbo.View_SaleFactorMaster.CompanyName AS [نام شخص], dbo.View_SaleFactorMaster.IsLegal AS [فاکتور رسمی], dbo.View_SaleFactorMaster.LegalNo AS [شماره رسمی], 
        dbo.View_SaleFactorMaster.uName AS [ایجاد کننده], dbo.View_SaleFactorMaster.CreatedDate AS [تاریخ ایجاد], '1' AS STS
FROM  dbo.View_SaleFactorMaster INNER JOIN
        dbo.Branches ON dbo.View_SaleFactorMaster.GBranchID = dbo.Branches.GBranchId LEFT OUTER JOIN
        dbo.tblSanad ON dbo.View_SaleFactorMaster.GSanadID = dbo.tblSanad.GSanadID
WHERE  (dbo.View_SaleFactorMaster.AccYear = @FinancialYear)
ORDER BY dbo.View_SaleFactorMaster.SaleFactorDate, dbo.View_SaleFactorMaster.SaleFactorNo";

            command.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            DataSet ds = DpaConnectionManager.ExecuteDataset(command);

            // Six-digit expectation. Numbers stored unpadded, such as 1 and 2, never equal 000001
            // and 000002, so every such row is flagged.
            string old = "000001";

            foreach (DataRow r in ds.Tables[0].Rows)
            {
                if (old != r["شماره فاکتور"].ToString()) { r.BeginEdit(); r["STS"] = 0; r.EndEdit(); old = r["شماره فاکتور"].ToString(); }
                old = (int.Parse(old) + 1).ToString().PadLeft(6, '0');
            }

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            return ds;
        }

        /// <summary>
        /// Checks the separate LegalNo sequence of factors with IsLegal = 1, ordered by date then
        /// LegalNo, against a five-digit expectation starting at 00001.
        /// </summary>
        public static DataSet GetSaleRasmiTartib(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            command.CommandText =
            @"SELECT dbo.View_SaleFactorMaster.GSaleFactorMasterID, dbo.View_SaleFactorMaster.IsLegal AS [فاکتور رسمی], dbo.View_SaleFactorMaster.LegalNo AS [شماره رسمی], 
        dbo.View_SaleFactorMaster.SaleFactorNo AS [شماره فاکتور], dbo.View_SaleFactorMaster.AtfNo AS عطف, dbo.View_SaleFactorMaster.SaleFactorDate AS تاریخ, 
        dbo.View_SaleFactorMaster.SaleFactorDesc AS [شرح فاکتور], dbo.View_SaleFactorMaster.IsPersonal AS پرسنل, dbo.tblSanad.SanadNo AS [شماره سند], dbo.Branches.BranchName AS [نام شعبه], 
        dbo.View_SaleFactorMaster.CustNo AS [کد مشتری], dbo.View_SaleFactorMaster.CustName AS [نام مشتری], dbo.View_SaleFactorMaster.EshterakNo AS [شماره اشتراک], dbo.View_SaleFactorMaster.Phone AS تلفن, 
        dbo.View_SaleFactorMaster.CompanyName AS [نام شخص], dbo.View_SaleFactorMaster.uName AS [ایجاد کننده], dbo.View_SaleFactorMaster.CreatedDate AS [تاریخ ایجاد], '1' AS STS
FROM  dbo.View_SaleFactorMaster INNER JOIN
        dbo.Branches ON dbo.View_SaleFactorMaster.GBranchID = dbo.Branches.GBranchId LEFT OUTER JOIN
        dbo.tblSanad ON dbo.View_SaleFactorMaster.GSanadID = dbo.tblSanad.GSanadID
WHERE  dbo.View_SaleFactorMaster.AccYear = @FinancialYear AND dbo.View_SaleFactorMaster.IsLegal = 1
ORDER BY dbo.View_SaleFactorMaster.SaleFactorDate, dbo.View_SaleFactorMaster.LegalNo";

            command.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            DataSet ds = DpaConnectionManager.ExecuteDataset(command);

            string old = "00001";

            foreach (DataRow r in ds.Tables[0].Rows)
            {
                // A NULL LegalNo reads as an empty string, which is flagged and then makes
                // int.Parse on the next line throw FormatException. Trace: 00007 followed by 00009
                // flags 00009 and moves the expectation to 00010.
                if (old != r["شماره رسمی"].ToString()) { r.BeginEdit(); r["STS"] = 0; r.EndEdit(); old = r["شماره رسمی"].ToString(); }
                old = (int.Parse(old) + 1).ToString().PadLeft(5, '0');
            }

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
            return ds;
        }

        /// <summary>
        /// Lists the year's sanads where, in the tblSanadrad/tblSanad join, GSubDetailID,
        /// GSubDetailID5 or GSubDetailID6 holds an ID absent from tblSubDetailGroup. There is no
        /// DISTINCT, so a sanad appears once per matching joined row.
        /// </summary>
        public static DataSet GetSanadTafzilDeleted(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The batch builds its own #Sdtl from DISTINCT tblSubDetailGroup IDs and drops it at
            // the end. A temporary table lasts for the session, so a later SELECT INTO #Sdtl on
            // the same connection would otherwise fail. ISNULL maps NULL to @NG, so a column that
            // is NULL or equal to @NG never matches. The INNER JOIN to View_OperNo drops sanads
            // whose GOperID is not in that view.
            command.CommandText =
            @"BEGIN 
	DECLARE @NG uniqueidentifier
	SET @NG = '00000000-0000-0000-0000-000000000000'

	SELECT DISTINCT GSubDetailID INTO #Sdtl FROM tblSubDetailGroup

	SELECT Title AS [نوع عملیات], OperNo AS [شماره عملیات], tblSanad.GSanadID, SanadID AS [مسلسل قدیم], SanadMosalsal AS [مسلسل جدید], 
		SanadNo AS [شماره سند], SanadDate AS [تاریخ سند], SanadDesc AS [شرح سند], TUA_User.uName AS [ایجاد کننده], tblSanad.CreatedDate AS [تاریخ ایجاد] 
	FROM tblSanadrad INNER JOIN tblSanad ON tblSanadrad.GSanadID = tblSanad.GSanadID INNER JOIN 
		dbo.OperKind ON dbo.tblSanad.OperKind = dbo.OperKind.Code INNER JOIN
		dbo.View_OperNo ON dbo.tblSanad.GOperID = dbo.View_OperNo.GOperID LEFT OUTER JOIN
		dbo.TUA_User ON tblSanad.CreatedBy = dbo.TUA_User.GuCode
	WHERE tblSanad.FinancialYear = @FinancialYear
		AND ((ISNULL(GSubDetailID,  @NG) <> @NG AND GSubDetailID  NOT IN (SELECT GSubDetailID FROM #Sdtl))
		OR  (ISNULL(GSubDetailID5, @NG) <> @NG AND GSubDetailID5 NOT IN (SELECT GSubDetailID FROM #Sdtl))
		OR  (ISNULL(GSubDetailID6, @NG) <> @NG AND GSubDetailID6 NOT IN (SELECT GSubDetailID FROM #Sdtl)))

	DROP TABLE #Sdtl
END";

            command.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            DataSet ds = DpaConnectionManager.ExecuteDataset(command);

            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            return ds;
        }
    }
}
