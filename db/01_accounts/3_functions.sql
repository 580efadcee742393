-- minimal, from area 2 lines (merge with area 1's)
-- The detail-ledger items a user may see (AHelper.SdtlCond, SanadradData.SelectAllForLookup).
-- Simplest version: every item, whatever the user.
CREATE FUNCTION fun_SubDetailGroup (@GuCode uniqueidentifier)
RETURNS TABLE
AS
RETURN (
    SELECT S.GSubDetailID, S.GDetailID, S.SubDetailCode, S.SubDetailName
    FROM tblSubDetailGroup AS S
)
GO
CREATE FUNCTION fun_DetailGroup (@GuCode uniqueidentifier)
RETURNS TABLE
AS
RETURN (
    SELECT S.GSubDetailID, S.GDetailID, S.SubDetailCode, S.SubDetailName
    FROM tblSubDetailGroup AS S
)
GO
