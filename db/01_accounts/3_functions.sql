-- minimal, from area 2 (merge with area 1's)
-- The detail-ledger accounts user @GuCode may see (AHelper.SdtlCond reads it into #Sdtl); in
-- this minimal form every user sees all of them.
CREATE FUNCTION fun_SubDetailGroup (@GuCode uniqueidentifier)
RETURNS TABLE
AS
RETURN (
    SELECT GSubDetailID, GDetailID, SubDetailCode, SubDetailName FROM tblSubDetailGroup
)
GO
