-- Area 1 (chart of accounts, detail ledgers, users, currencies, settings): the stored procedures
-- that the area-1 DAL classes call. Each developer appends a section headed by its classes.

-- ===== AccountsDAL =====
-- An account row with its detail entry's code and name, as AccountsDAL's mapper reads it.
CREATE PROCEDURE usp_AccountsInsert
    @GSubDetailId uniqueidentifier,
    @AccountName nvarchar(200),
    @OwnerName nvarchar(200),
    @ShebaNo nvarchar(50),
    @AccountNo nvarchar(50),
    @CardNo nvarchar(50),
    @Active bit,
    @ADefualt bit,
    @Address nvarchar(500),
    @EqtesadNo nvarchar(50),
    @MeliCode nvarchar(20),
    @Mobile nvarchar(20),
    @SabtNo nvarchar(50),
    @Phone nvarchar(50),
    @PostCode nvarchar(20)
AS
BEGIN
    DECLARE @AccountsId uniqueidentifier
    SET @AccountsId = NEWID()
    INSERT INTO Accounts (AccountsId, GSubDetailId, AccountName, OwnerName, ShebaNo, AccountNo, CardNo, Active, ADefualt,
        [Address], EqtesadNo, MeliCode, Mobile, SabtNo, Phone, PostCode)
    VALUES (@AccountsId, @GSubDetailId, @AccountName, @OwnerName, @ShebaNo, @AccountNo, @CardNo, @Active, @ADefualt,
        @Address, @EqtesadNo, @MeliCode, @Mobile, @SabtNo, @Phone, @PostCode)
    SELECT @AccountsId AS AccountsId
END
GO
CREATE PROCEDURE usp_AccountsSelect
    @AccountsId uniqueidentifier
AS
BEGIN
    SELECT Acc.*, Sdtl.SubDetailCode, Sdtl.SubDetailName
    FROM Accounts AS Acc LEFT OUTER JOIN tblSubDetailGroup AS Sdtl ON Acc.GSubDetailId = Sdtl.GSubDetailID
    WHERE Acc.AccountsId = @AccountsId
END
GO
-- The default account of a detail entry: an active account marked ADefualt.
CREATE PROCEDURE usp_AccountsSelectDefualt
    @GSubDetailId uniqueidentifier
AS
BEGIN
    SELECT Acc.*, Sdtl.SubDetailCode, Sdtl.SubDetailName
    FROM Accounts AS Acc LEFT OUTER JOIN tblSubDetailGroup AS Sdtl ON Acc.GSubDetailId = Sdtl.GSubDetailID
    WHERE Acc.GSubDetailId = @GSubDetailId AND Acc.ADefualt = 1 AND Acc.Active = 1
END
GO
CREATE PROCEDURE usp_AccountsSelectAll
AS
BEGIN
    SELECT Acc.*, Sdtl.SubDetailCode, Sdtl.SubDetailName
    FROM Accounts AS Acc LEFT OUTER JOIN tblSubDetailGroup AS Sdtl ON Acc.GSubDetailId = Sdtl.GSubDetailID
    ORDER BY Sdtl.SubDetailCode, Acc.AccountName
END
GO
CREATE PROCEDURE usp_AccountsUpdate
    @AccountsId uniqueidentifier,
    @GSubDetailId uniqueidentifier,
    @AccountName nvarchar(200),
    @OwnerName nvarchar(200),
    @ShebaNo nvarchar(50),
    @AccountNo nvarchar(50),
    @CardNo nvarchar(50),
    @Active bit,
    @ADefualt bit,
    @Address nvarchar(500),
    @EqtesadNo nvarchar(50),
    @MeliCode nvarchar(20),
    @Mobile nvarchar(20),
    @SabtNo nvarchar(50),
    @Phone nvarchar(50),
    @PostCode nvarchar(20)
AS
BEGIN
    UPDATE Accounts SET
        GSubDetailId = @GSubDetailId, AccountName = @AccountName, OwnerName = @OwnerName, ShebaNo = @ShebaNo,
        AccountNo = @AccountNo, CardNo = @CardNo, Active = @Active, ADefualt = @ADefualt, [Address] = @Address,
        EqtesadNo = @EqtesadNo, MeliCode = @MeliCode, Mobile = @Mobile, SabtNo = @SabtNo, Phone = @Phone, PostCode = @PostCode
    WHERE AccountsId = @AccountsId
END
GO
CREATE PROCEDURE usp_AccountsDelete
    @AccountsId uniqueidentifier
AS
BEGIN
    DELETE FROM Accounts WHERE AccountsId = @AccountsId
END
GO
