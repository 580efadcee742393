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
