-- Area 3: ledgers, reports and year-end.

-- DaftarDAL's ledgers: the voucher lines dated up to @ToDate (the ledgers take the opening
-- balance from the lines before @FromDate and the period from @FromDate on) whose details, at
-- each level, are none or visible to user @GuCode (fun_SubDetailGroup). @IsErP = 1 keeps only
-- the lines of vouchers posted by an operation (OperKind not 0).
CREATE FUNCTION fun_Sanadrad (@GuCode uniqueidentifier, @FromDate nvarchar(10), @ToDate nvarchar(10), @IsErP bit)
RETURNS TABLE
AS
RETURN (
    SELECT Srad.*
    FROM tblSanadrad AS Srad
        INNER JOIN tblSanad AS Snd ON Snd.GSanadID = Srad.GSanadID
    WHERE Snd.SanadDate <= @ToDate
        AND (@IsErP = 0 OR ISNULL(Snd.OperKind, 0) <> 0)
        AND (Srad.GSubDetailID IS NULL OR Srad.GSubDetailID = '00000000-0000-0000-0000-000000000000'
            OR Srad.GSubDetailID IN (SELECT GSubDetailID FROM dbo.fun_SubDetailGroup(@GuCode)))
        AND (Srad.GSubDetailID5 IS NULL OR Srad.GSubDetailID5 = '00000000-0000-0000-0000-000000000000'
            OR Srad.GSubDetailID5 IN (SELECT GSubDetailID FROM dbo.fun_SubDetailGroup(@GuCode)))
        AND (Srad.GSubDetailID6 IS NULL OR Srad.GSubDetailID6 = '00000000-0000-0000-0000-000000000000'
            OR Srad.GSubDetailID6 IN (SELECT GSubDetailID FROM dbo.fun_SubDetailGroup(@GuCode)))
)
GO
-- DaftarDAL's journals (Stp_PrintRooz, usp_PrintRooz and their _Kol forms): every line of the
-- vouchers dated @DocDate1 to @DocDate2 (status 9 left out) that @GuCode may see (created by its
-- child users or by no one), with its account and the kol account above it; the opening vouchers
-- (tblGlobalValue.GFirstSanadID) only with @FirstPrice = 1.
CREATE FUNCTION fun_PrintRoozLines (@GuCode uniqueidentifier, @DocDate1 nvarchar(10), @DocDate2 nvarchar(10), @FirstPrice bit)
RETURNS TABLE
AS
RETURN (
    SELECT S.SanadDate, S.SanadNo, S.GSanadID, S.FinancialYear, R.SanadradID, R.GAccID, C.GParentID, C.AccCode, C.AccName,
        K.AccCode AS KolCode, K.AccName AS KolName, R.Description, R.Debit, R.Credit
    FROM tblSanadrad AS R
        INNER JOIN tblSanad AS S ON S.GSanadID = R.GSanadID
        INNER JOIN tblCoding AS C ON C.GAccID = R.GAccID
        LEFT OUTER JOIN tblCoding AS K ON K.GAccID = C.GParentID
    WHERE S.SanadDate BETWEEN @DocDate1 AND @DocDate2 AND S.Status <> 9
        AND (S.CreatedBy IS NULL OR S.CreatedBy = '00000000-0000-0000-0000-000000000000'
            OR S.CreatedBy IN (SELECT GuCode FROM TUA_ChildUser WHERE ParentGuCode = @GuCode))
        AND (@FirstPrice = 1 OR S.GSanadID NOT IN (SELECT GFirstSanadID FROM tblGlobalValue WHERE GFirstSanadID IS NOT NULL))
)
GO
-- DaftarDAL.SelectOperDaily: the number of the operation (receipt, payment, ...) a voucher was
-- posted from (View_OperNo), else its older integer id when one is given.
CREATE FUNCTION GetOperNoByOperKind (@OperKind tinyint, @OperID int, @GOperID uniqueidentifier)
RETURNS nvarchar(50)
AS
BEGIN
    DECLARE @OperNo nvarchar(50)
    SELECT TOP 1 @OperNo = OperNo FROM View_OperNo WHERE GOperID = @GOperID
    IF @OperNo IS NULL AND ISNULL(@OperID, 0) <> 0
        SET @OperNo = CAST(@OperID AS nvarchar(50))
    RETURN @OperNo
END
GO
