-- Area 2 (vouchers): functions.

-- SanadData's account reviews (the usp_Moroor... procedures): the balanced voucher lines of
-- @FinancialYear up to @TDate that user @GuCode may see (those its child users created, or of
-- no creator), without the temporary-accounts and the year's closing vouchers unless asked
-- for. IsBefore marks the opening balance: lines dated before @FDate and the opening voucher
-- @GFirstSanadID. DebitArzi/CreditArzi are the currency amounts of debit and credit lines.
CREATE FUNCTION fun_MoroorLines (@FinancialYear int, @FDate nvarchar(10), @TDate nvarchar(10), @GuCode uniqueidentifier,
    @GFirstSanadID uniqueidentifier, @CloseTempSanad bit, @CloseYearSanad bit)
RETURNS TABLE
AS
RETURN (
    SELECT VM.GSanadID, VM.GAccID, VM.AccCode, VM.GSubDetailID, VM.GSubDetailID5, VM.GSubDetailID6, VM.GCurrencyTypeID, VM.CurrencyTypeName,
        CASE WHEN VM.SanadDate < @FDate OR VM.GSanadID = @GFirstSanadID THEN 1 ELSE 0 END AS IsBefore,
        VM.Debit, VM.Credit,
        CASE WHEN VM.Debit > 0 THEN ISNULL(VM.CurrencyPrice, 0) ELSE 0 END AS DebitArzi,
        CASE WHEN VM.Credit > 0 THEN ISNULL(VM.CurrencyPrice, 0) ELSE 0 END AS CreditArzi
    FROM View_Moroor AS VM
    WHERE VM.FinancialYear = @FinancialYear AND VM.Status <> 9 AND VM.SanadDate <= @TDate
        AND (VM.CreatedBy IS NULL OR VM.CreatedBy IN (SELECT GuCode FROM TUA_ChildUser WHERE ParentGuCode = @GuCode))
        AND (@CloseTempSanad = 1 OR VM.GSanadID NOT IN (SELECT GCloseTempSanadID FROM tblGlobalValue WHERE GCloseTempSanadID IS NOT NULL))
        AND (@CloseYearSanad = 1 OR VM.GSanadID NOT IN (SELECT GCloseYearSanadID FROM tblGlobalValue WHERE GCloseYearSanadID IS NOT NULL))
)
GO
