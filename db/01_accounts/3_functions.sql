-- Area 1 (chart of accounts, detail ledgers, users, currencies, settings): functions.

-- The user-access functions that every area joins (DetailGroupData, SubDetailGroupDAL,
-- CenterBaseDAL, ProjectInfoDAL, AHelper.SdtlCond and the batches of later areas).
-- A user may see every detail group when TUA_User marks them as an admin; otherwise the groups
-- that TUA_UserDetailGroup grants to them or to a user under them whose work they may view
-- (TUA_ChildUser with CanView = 1). A GuCode that is no user sees nothing. The sub-details a
-- user may see are those of the detail groups they may see.

-- The detail groups (all tblDetailGroup columns) that @GuCode may see.
CREATE FUNCTION fun_DetailGroup (@GuCode uniqueidentifier)
RETURNS TABLE
AS
RETURN (
    SELECT Dtl.*
    FROM tblDetailGroup AS Dtl
    WHERE EXISTS (SELECT 1 FROM TUA_User AS Usr WHERE Usr.GuCode = @GuCode AND Usr.isAdmin = 1)
       OR Dtl.GDetailID IN (SELECT Udg.GDetailID FROM TUA_UserDetailGroup AS Udg
                            WHERE Udg.GuCode = @GuCode
                               OR Udg.GuCode IN (SELECT Chu.GuCode FROM TUA_ChildUser AS Chu WHERE Chu.ParentGuCode = @GuCode AND Chu.CanView = 1))
)
GO
-- The sub-details (all tblSubDetailGroup columns) that @GuCode may see.
CREATE FUNCTION fun_SubDetailGroup (@GuCode uniqueidentifier)
RETURNS TABLE
AS
RETURN (
    SELECT Sdtl.*
    FROM tblSubDetailGroup AS Sdtl
    WHERE Sdtl.GDetailID IN (SELECT Dtl.GDetailID FROM dbo.fun_DetailGroup(@GuCode) AS Dtl)
)
GO
-- The same rows as fun_SubDetailGroup, under the name that the lookups and lists call.
CREATE FUNCTION SubDetailGroup (@GuCode uniqueidentifier)
RETURNS TABLE
AS
RETURN (
    SELECT Sdtl.*
    FROM dbo.fun_SubDetailGroup(@GuCode) AS Sdtl
)
GO
