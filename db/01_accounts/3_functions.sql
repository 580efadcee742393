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
-- The detail groups user @GuCode may see; in this minimal form all of them.
CREATE FUNCTION fun_DetailGroup (@GuCode uniqueidentifier)
RETURNS TABLE
AS
RETURN (
    SELECT GDetailID, DetailName FROM tblDetailGroup
)
GO
-- The same detail-ledger accounts as fun_SubDetailGroup, under the name SanadData's reviews use.
CREATE FUNCTION SubDetailGroup (@GuCode uniqueidentifier)
RETURNS TABLE
AS
RETURN (
    SELECT GSubDetailID, GDetailID, SubDetailCode, SubDetailName FROM tblSubDetailGroup
)
GO
