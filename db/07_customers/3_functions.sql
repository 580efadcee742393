-- Area 7 (customers, visitors, customer club, form settings): functions.

-- ChkdDAL: the names of the branches of the customer whose detail-ledger item is @GSubDetailID,
-- separated by commas; NULL when it has none.
CREATE FUNCTION GetBranchesNameByCustomer (@GSubDetailID uniqueidentifier)
RETURNS nvarchar(1000)
AS
BEGIN
    DECLARE @Names nvarchar(1000)
    SELECT @Names = STRING_AGG(B.BranchName, N', ')
    FROM tblCustomer AS C
        INNER JOIN Customer2Branch AS CB ON C.GCustomerId = CB.GCustomerID
        INNER JOIN Branches AS B ON CB.GBranchID = B.GBranchId
    WHERE C.GSubDetailID = @GSubDetailID
    RETURN @Names
END
GO
