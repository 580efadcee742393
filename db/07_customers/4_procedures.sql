-- Area 7 (customers, visitors, customer club, form settings): the stored procedures that the
-- area-7 DAL classes call.

-- FormsDAL
-- Selects the new form's FormsID.
CREATE PROCEDURE usp_FormsInsert
    @FormCode nvarchar(50),
    @FormName nvarchar(200),
    @FirstNo nvarchar(50),
    @ResetCounter bit,
    @OperKind int
AS
BEGIN
    INSERT INTO Forms (FormCode, FormName, FirstNo, ResetCounter, OperKind)
    VALUES (@FormCode, @FormName, @FirstNo, @ResetCounter, @OperKind)
    SELECT CAST(SCOPE_IDENTITY() AS int) AS FormsID
END
GO
CREATE PROCEDURE usp_FormsUpdate
    @FormsID int,
    @FormCode nvarchar(50),
    @FormName nvarchar(200),
    @FirstNo nvarchar(50),
    @ResetCounter bit,
    @OperKind int
AS
BEGIN
    UPDATE Forms SET FormCode = @FormCode, FormName = @FormName, FirstNo = @FirstNo,
        ResetCounter = @ResetCounter, OperKind = @OperKind
    WHERE FormsID = @FormsID
END
GO

-- FormsPropertiesDAL
-- Selects the new row's Guid key.
CREATE PROCEDURE usp_FormsPropertiesInsert
    @FormName nvarchar(200),
    @Text nvarchar(500),
    @Width int,
    @Height int,
    @LanguageID int
AS
BEGIN
    DECLARE @GFormsPropertiesID uniqueidentifier
    SET @GFormsPropertiesID = NEWID()
    INSERT INTO FormsProperties (GFormsPropertiesID, FormName, Text, Width, Height, LanguageID)
    VALUES (@GFormsPropertiesID, @FormName, @Text, @Width, @Height, @LanguageID)
    SELECT @GFormsPropertiesID AS GFormsPropertiesID
END
GO
CREATE PROCEDURE usp_FormsPropertiesSelect
    @FormsPropertiesID int
AS
BEGIN
    SELECT FormsPropertiesID, FormName, Text, Width, Height, LanguageID
    FROM FormsProperties WHERE FormsPropertiesID = @FormsPropertiesID
END
GO
CREATE PROCEDURE usp_FormsPropertiesSelectAll
AS
BEGIN
    SELECT FormsPropertiesID, FormName, Text, Width, Height, LanguageID
    FROM FormsProperties ORDER BY FormsPropertiesID
END
GO
CREATE PROCEDURE usp_FormsPropertiesUpdate
    @FormsPropertiesID int,
    @FormName nvarchar(200),
    @Text nvarchar(500),
    @Width int,
    @Height int,
    @LanguageID int
AS
BEGIN
    UPDATE FormsProperties SET FormName = @FormName, Text = @Text, Width = @Width, Height = @Height, LanguageID = @LanguageID
    WHERE FormsPropertiesID = @FormsPropertiesID
END
GO
CREATE PROCEDURE usp_FormsPropertiesDelete
    @FormsPropertiesID int
AS
BEGIN
    DELETE FROM FormsProperties WHERE FormsPropertiesID = @FormsPropertiesID
END
GO
-- Updates the row of @FormsPropertiesID, or else the row of the same form and language, or
-- else inserts one; selects the FormsPropertiesID of the row written.
CREATE PROCEDURE usp_FormsPropertiesInsertUpdate
    @FormsPropertiesID int,
    @FormName nvarchar(200),
    @Text nvarchar(500),
    @Width int,
    @Height int,
    @LanguageID int
AS
BEGIN
    DECLARE @ID int
    SELECT @ID = FormsPropertiesID FROM FormsProperties WHERE FormsPropertiesID = @FormsPropertiesID
    IF @ID IS NULL
        SELECT @ID = FormsPropertiesID FROM FormsProperties WHERE FormName = @FormName AND LanguageID = @LanguageID
    IF @ID IS NULL
    BEGIN
        INSERT INTO FormsProperties (FormName, Text, Width, Height, LanguageID)
        VALUES (@FormName, @Text, @Width, @Height, @LanguageID)
        SET @ID = SCOPE_IDENTITY()
    END
    ELSE
        UPDATE FormsProperties SET FormName = @FormName, Text = @Text, Width = @Width, Height = @Height, LanguageID = @LanguageID
        WHERE FormsPropertiesID = @ID
    SELECT @ID AS FormsPropertiesID
END
GO

-- FormControlsPropertiesDAL
-- Selects the new row's FormControlsPropertiesID.
CREATE PROCEDURE usp_FormControlsPropertiesInsert
    @ControlName nvarchar(200),
    @Text nvarchar(500),
    @LocationLeft int,
    @LocationTop int,
    @LanguageID int,
    @FormsPropertiesID int,
    @Width int,
    @Height int,
    @ControlType nvarchar(200)
AS
BEGIN
    INSERT INTO FormControlsProperties (ControlName, Text, LocationLeft, LocationTop, LanguageID, FormsPropertiesID, Width, Height, ControlType)
    VALUES (@ControlName, @Text, @LocationLeft, @LocationTop, @LanguageID, @FormsPropertiesID, @Width, @Height, @ControlType)
    SELECT CAST(SCOPE_IDENTITY() AS int) AS FormControlsPropertiesID
END
GO
CREATE PROCEDURE usp_FormControlsPropertiesSelect
    @FormControlsPropertiesID int
AS
BEGIN
    SELECT FormControlsPropertiesID, ControlName, Text, LocationLeft, LocationTop, LanguageID, FormsPropertiesID, Width, Height, ControlType
    FROM FormControlsProperties WHERE FormControlsPropertiesID = @FormControlsPropertiesID
END
GO
CREATE PROCEDURE usp_FormControlsPropertiesSelectByFormsPropertiesID
    @FormsPropertiesID int
AS
BEGIN
    SELECT FormControlsPropertiesID, ControlName, Text, LocationLeft, LocationTop, LanguageID, FormsPropertiesID, Width, Height, ControlType
    FROM FormControlsProperties WHERE FormsPropertiesID = @FormsPropertiesID
    ORDER BY FormControlsPropertiesID
END
GO
-- The first control of the form, as its FormControlsPropertiesID; no row when the form has none.
CREATE PROCEDURE usp_FormControlsPropertiesSelectByFormsPropertiesIDTop
    @FormsPropertiesID int
AS
BEGIN
    SELECT TOP 1 FormControlsPropertiesID, ControlName, Text, LocationLeft, LocationTop, LanguageID, FormsPropertiesID, Width, Height, ControlType
    FROM FormControlsProperties WHERE FormsPropertiesID = @FormsPropertiesID
    ORDER BY FormControlsPropertiesID
END
GO
CREATE PROCEDURE usp_FormControlsPropertiesSelectAll
AS
BEGIN
    SELECT FormControlsPropertiesID, ControlName, Text, LocationLeft, LocationTop, LanguageID, FormsPropertiesID, Width, Height, ControlType
    FROM FormControlsProperties ORDER BY FormControlsPropertiesID
END
GO
CREATE PROCEDURE usp_FormControlsPropertiesUpdate
    @FormControlsPropertiesID int,
    @ControlName nvarchar(200),
    @Text nvarchar(500),
    @LocationLeft int,
    @LocationTop int,
    @LanguageID int,
    @FormsPropertiesID int,
    @Width int,
    @Height int,
    @ControlType nvarchar(200)
AS
BEGIN
    UPDATE FormControlsProperties SET ControlName = @ControlName, Text = @Text, LocationLeft = @LocationLeft,
        LocationTop = @LocationTop, LanguageID = @LanguageID, FormsPropertiesID = @FormsPropertiesID,
        Width = @Width, Height = @Height, ControlType = @ControlType
    WHERE FormControlsPropertiesID = @FormControlsPropertiesID
END
GO
CREATE PROCEDURE usp_FormControlsPropertiesDelete
    @FormControlsPropertiesID int
AS
BEGIN
    DELETE FROM FormControlsProperties WHERE FormControlsPropertiesID = @FormControlsPropertiesID
END
GO
CREATE PROCEDURE usp_FormControlsPropertiesDeleteByFormsPropertiesID
    @FormsPropertiesID int
AS
BEGIN
    DELETE FROM FormControlsProperties WHERE FormsPropertiesID = @FormsPropertiesID
END
GO
-- Updates the row of @FormControlsPropertiesID, or else the control of the same name on the same
-- form and language, or else inserts one; selects the FormControlsPropertiesID of the row written.
CREATE PROCEDURE usp_FormControlsPropertiesInsertUpdate
    @FormControlsPropertiesID int,
    @ControlName nvarchar(200),
    @Text nvarchar(500),
    @LocationLeft int,
    @LocationTop int,
    @LanguageID int,
    @FormsPropertiesID int,
    @Width int,
    @Height int,
    @ControlType nvarchar(200)
AS
BEGIN
    DECLARE @ID int
    SELECT @ID = FormControlsPropertiesID FROM FormControlsProperties WHERE FormControlsPropertiesID = @FormControlsPropertiesID
    IF @ID IS NULL
        SELECT @ID = FormControlsPropertiesID FROM FormControlsProperties
        WHERE FormsPropertiesID = @FormsPropertiesID AND ControlName = @ControlName AND LanguageID = @LanguageID
    IF @ID IS NULL
    BEGIN
        INSERT INTO FormControlsProperties (ControlName, Text, LocationLeft, LocationTop, LanguageID, FormsPropertiesID, Width, Height, ControlType)
        VALUES (@ControlName, @Text, @LocationLeft, @LocationTop, @LanguageID, @FormsPropertiesID, @Width, @Height, @ControlType)
        SET @ID = SCOPE_IDENTITY()
    END
    ELSE
        UPDATE FormControlsProperties SET ControlName = @ControlName, Text = @Text, LocationLeft = @LocationLeft,
            LocationTop = @LocationTop, LanguageID = @LanguageID, FormsPropertiesID = @FormsPropertiesID,
            Width = @Width, Height = @Height, ControlType = @ControlType
        WHERE FormControlsPropertiesID = @ID
    SELECT @ID AS FormControlsPropertiesID
END
GO

-- FormGridPropertiesDAL
-- Selects the new row's FormGridPropertiesID.
CREATE PROCEDURE usp_FormGridPropertiesInsert
    @FormControlsPropertiesID int,
    @ColumnName nvarchar(200),
    @ColumnText nvarchar(500),
    @LanguageID int
AS
BEGIN
    INSERT INTO FormGridProperties (FormControlsPropertiesID, ColumnName, ColumnText, LanguageID)
    VALUES (@FormControlsPropertiesID, @ColumnName, @ColumnText, @LanguageID)
    SELECT CAST(SCOPE_IDENTITY() AS int) AS FormGridPropertiesID
END
GO
CREATE PROCEDURE usp_FormGridPropertiesSelect
    @FormGridPropertiesID int
AS
BEGIN
    SELECT FormGridPropertiesID, FormControlsPropertiesID, ColumnName, ColumnText, LanguageID
    FROM FormGridProperties WHERE FormGridPropertiesID = @FormGridPropertiesID
END
GO
CREATE PROCEDURE usp_FormGridPropertiesSelectAll
AS
BEGIN
    SELECT FormGridPropertiesID, FormControlsPropertiesID, ColumnName, ColumnText, LanguageID
    FROM FormGridProperties ORDER BY FormGridPropertiesID
END
GO
CREATE PROCEDURE usp_FormGridPropertiesUpdate
    @FormGridPropertiesID int,
    @FormControlsPropertiesID int,
    @ColumnName nvarchar(200),
    @ColumnText nvarchar(500),
    @LanguageID int
AS
BEGIN
    UPDATE FormGridProperties SET FormControlsPropertiesID = @FormControlsPropertiesID, ColumnName = @ColumnName,
        ColumnText = @ColumnText, LanguageID = @LanguageID
    WHERE FormGridPropertiesID = @FormGridPropertiesID
END
GO
CREATE PROCEDURE usp_FormGridPropertiesDelete
    @FormGridPropertiesID int
AS
BEGIN
    DELETE FROM FormGridProperties WHERE FormGridPropertiesID = @FormGridPropertiesID
END
GO
-- Updates the row of @FormGridPropertiesID, or else the same column of the same grid and
-- language, or else inserts one; selects the FormGridPropertiesID of the row written.
CREATE PROCEDURE usp_FormGridPropertiesInsertUpdate
    @FormGridPropertiesID int,
    @FormControlsPropertiesID int,
    @ColumnName nvarchar(200),
    @ColumnText nvarchar(500),
    @LanguageID int
AS
BEGIN
    DECLARE @ID int
    SELECT @ID = FormGridPropertiesID FROM FormGridProperties WHERE FormGridPropertiesID = @FormGridPropertiesID
    IF @ID IS NULL
        SELECT @ID = FormGridPropertiesID FROM FormGridProperties
        WHERE FormControlsPropertiesID = @FormControlsPropertiesID AND ColumnName = @ColumnName AND LanguageID = @LanguageID
    IF @ID IS NULL
    BEGIN
        INSERT INTO FormGridProperties (FormControlsPropertiesID, ColumnName, ColumnText, LanguageID)
        VALUES (@FormControlsPropertiesID, @ColumnName, @ColumnText, @LanguageID)
        SET @ID = SCOPE_IDENTITY()
    END
    ELSE
        UPDATE FormGridProperties SET FormControlsPropertiesID = @FormControlsPropertiesID, ColumnName = @ColumnName,
            ColumnText = @ColumnText, LanguageID = @LanguageID
        WHERE FormGridPropertiesID = @ID
    SELECT @ID AS FormGridPropertiesID
END
GO

-- TblCustomerDAL
-- Gives a customer a customer-club card, numbered by its card number or else its customer
-- number, unless it has one already.
CREATE PROCEDURE usp_NewCustomerToClub
    @GCustomerID uniqueidentifier
AS
BEGIN
    IF NOT EXISTS (SELECT TOP 1 1 FROM CustomerLoyalCard WHERE GCustomerID = @GCustomerID)
        INSERT INTO CustomerLoyalCard (CustomerLoyalCardID, GCustomerID, LoyalCardNo)
        SELECT NEWID(), GCustomerID, ISNULL(CardNo, CustNo) FROM tblCustomer WHERE GCustomerID = @GCustomerID
END
GO
CREATE PROCEDURE usp_tblCustomerDeleteBySubDetailID
    @GSubDetailID uniqueidentifier
AS
BEGIN
    DELETE FROM tblCustomer WHERE GSubDetailID = @GSubDetailID
END
GO
-- Turns each spreadsheet row whose number is not a customer's yet into a sub-detail of the
-- ledger group @GDetailID and a customer on it (status 1), then empties the spreadsheet.
CREATE PROCEDURE usp_CustomerExcel
    @GDetailID uniqueidentifier
AS
BEGIN
    SELECT NEWID() AS GSubDetailID, NEWID() AS GCustomerID, X.CustNo, X.CustName, X.Address, X.Phone, X.Mobile, X.NationalID, X.EconomNo
    INTO #New
    FROM CustomerExcel AS X
    WHERE X.CustNo IS NOT NULL AND NOT EXISTS (SELECT TOP 1 1 FROM tblCustomer AS C WHERE C.CustNo = X.CustNo)
    INSERT INTO tblSubDetailGroup (GSubDetailID, GDetailID, SubDetailCode, SubDetailName)
    SELECT GSubDetailID, @GDetailID, CustNo, CustName FROM #New
    INSERT INTO tblCustomer (GCustomerID, CustNo, CustName, Address, Phone, Mobile, NationalID, EconomNo, GSubDetailID, Status)
    SELECT GCustomerID, CustNo, CustName, Address, Phone, Mobile, NationalID, EconomNo, GSubDetailID, N'1' FROM #New
    DELETE FROM CustomerExcel
    DROP TABLE #New
END
GO

-- VizitorDAL
-- Selects the new visitor's GVisitorID.
CREATE PROCEDURE usp_VizitorInsert
    @VizitorCode nvarchar(50),
    @VizitorName nvarchar(200),
    @GSubDetailID uniqueidentifier,
    @Vasighe nvarchar(200),
    @Mobile nvarchar(50),
    @Fax nvarchar(50),
    @Phone nvarchar(50),
    @Address nvarchar(500),
    @Active bit = 1
AS
BEGIN
    DECLARE @GVisitorID uniqueidentifier
    SET @GVisitorID = NEWID()
    INSERT INTO Vizitor (GVisitorID, VizitorCode, VizitorName, GSubDetailID, Vasighe, Mobile, Fax, Phone, Address, Active)
    VALUES (@GVisitorID, @VizitorCode, @VizitorName, @GSubDetailID, @Vasighe, @Mobile, @Fax, @Phone, @Address, @Active)
    SELECT @GVisitorID AS GVisitorID
END
GO
CREATE PROCEDURE usp_VizitorSelectByGuid
    @GVisitorID uniqueidentifier
AS
BEGIN
    SELECT * FROM Vizitor WHERE GVisitorID = @GVisitorID
END
GO
-- Every visitor, or (with @GDetailID) those whose sub-detail is in that ledger group.
CREATE PROCEDURE usp_VizitorSelectAllByGuid
    @GDetailID uniqueidentifier = NULL
AS
BEGIN
    SELECT * FROM Vizitor
    WHERE @GDetailID IS NULL OR GSubDetailID IN (SELECT GSubDetailID FROM tblSubDetailGroup WHERE GDetailID = @GDetailID)
    ORDER BY VizitorCode
END
GO
CREATE PROCEDURE usp_VizitorSelectByGSubDetailID
    @GSubDetailID uniqueidentifier
AS
BEGIN
    SELECT * FROM Vizitor WHERE GSubDetailID = @GSubDetailID
END
GO
CREATE PROCEDURE usp_VizitorUpdate
    @GVisitorID uniqueidentifier,
    @VizitorCode nvarchar(50),
    @VizitorName nvarchar(200),
    @GSubDetailID uniqueidentifier,
    @Vasighe nvarchar(200),
    @Mobile nvarchar(50),
    @Fax nvarchar(50),
    @Phone nvarchar(50),
    @Address nvarchar(500),
    @Active bit
AS
BEGIN
    UPDATE Vizitor SET VizitorCode = @VizitorCode, VizitorName = @VizitorName, GSubDetailID = @GSubDetailID, Vasighe = @Vasighe,
        Mobile = @Mobile, Fax = @Fax, Phone = @Phone, Address = @Address, Active = @Active
    WHERE GVisitorID = @GVisitorID
END
GO
CREATE PROCEDURE usp_VizitorDelete
    @GVisitorID uniqueidentifier
AS
BEGIN
    DELETE FROM Vizitor WHERE GVisitorID = @GVisitorID
END
GO

-- VizitorPursantDetailDAL
-- Selects the new row's GVizitorPursantDetailID.
CREATE PROCEDURE usp_VizitorPursantDetailInsert
    @GVisitorID uniqueidentifier,
    @StartDate nvarchar(10),
    @DarsadPursant decimal(18, 4)
AS
BEGIN
    DECLARE @GVizitorPursantDetailID uniqueidentifier
    SET @GVizitorPursantDetailID = NEWID()
    INSERT INTO VizitorPursantDetail (GVizitorPursantDetailID, GVisitorID, StartDate, DarsadPursant)
    VALUES (@GVizitorPursantDetailID, @GVisitorID, @StartDate, @DarsadPursant)
    SELECT @GVizitorPursantDetailID AS GVizitorPursantDetailID
END
GO
CREATE PROCEDURE usp_VizitorPursantDetailSelect
    @VizitorPursantDetailID int
AS
BEGIN
    SELECT * FROM VizitorPursantDetail WHERE VizitorPursantDetailID = @VizitorPursantDetailID
END
GO
CREATE PROCEDURE usp_VizitorPursantDetailSelectAll
AS
BEGIN
    SELECT * FROM VizitorPursantDetail ORDER BY StartDate
END
GO
-- @VisitorID is the visitor's int key; the row keeps the visitor's Guid.
CREATE PROCEDURE usp_VizitorPursantDetailUpdate
    @VizitorPursantDetailID int,
    @VisitorID int,
    @StartDate nvarchar(10),
    @DarsadPursant decimal(18, 4)
AS
BEGIN
    UPDATE VizitorPursantDetail SET GVisitorID = (SELECT GVisitorID FROM Vizitor WHERE VisitorID = @VisitorID),
        StartDate = @StartDate, DarsadPursant = @DarsadPursant
    WHERE VizitorPursantDetailID = @VizitorPursantDetailID
END
GO
CREATE PROCEDURE usp_VizitorPursantDetailDelete
    @VizitorPursantDetailID int
AS
BEGIN
    DELETE FROM VizitorPursantDetail WHERE VizitorPursantDetailID = @VizitorPursantDetailID
END
GO

-- VizitorToAreaGeographyDAL
-- Selects the new row's VizitorToAreaGeographyID.
CREATE PROCEDURE usp_VizitorToAreaGeographyInsert
    @VisitorID int,
    @AreaGeographyID int
AS
BEGIN
    INSERT INTO VizitorToAreaGeography (VisitorID, AreaGeographyID) VALUES (@VisitorID, @AreaGeographyID)
    SELECT CAST(SCOPE_IDENTITY() AS int) AS VizitorToAreaGeographyID
END
GO
CREATE PROCEDURE usp_VizitorToAreaGeographySelect
    @VizitorToAreaGeographyID int
AS
BEGIN
    SELECT VizitorToAreaGeographyID, VisitorID, AreaGeographyID FROM VizitorToAreaGeography
    WHERE VizitorToAreaGeographyID = @VizitorToAreaGeographyID
END
GO
CREATE PROCEDURE usp_VizitorToAreaGeographySelectAll
AS
BEGIN
    SELECT VizitorToAreaGeographyID, VisitorID, AreaGeographyID FROM VizitorToAreaGeography ORDER BY VizitorToAreaGeographyID
END
GO
CREATE PROCEDURE usp_VizitorToAreaGeographyUpdate
    @VizitorToAreaGeographyID int,
    @VisitorID int,
    @AreaGeographyID int
AS
BEGIN
    UPDATE VizitorToAreaGeography SET VisitorID = @VisitorID, AreaGeographyID = @AreaGeographyID
    WHERE VizitorToAreaGeographyID = @VizitorToAreaGeographyID
END
GO
CREATE PROCEDURE usp_VizitorToAreaGeographyDelete
    @VizitorToAreaGeographyID int
AS
BEGIN
    DELETE FROM VizitorToAreaGeography WHERE VizitorToAreaGeographyID = @VizitorToAreaGeographyID
END
GO

-- Visitor2KalaDAL
-- Selects the new link's GVisitor2KalaID.
CREATE PROCEDURE usp_Visitor2KalaInsert
    @GVisitorID uniqueidentifier,
    @GKalaID uniqueidentifier
AS
BEGIN
    DECLARE @GVisitor2KalaID uniqueidentifier
    SET @GVisitor2KalaID = NEWID()
    INSERT INTO Visitor2Kala (GVisitor2KalaID, GVisitorID, GKalaID) VALUES (@GVisitor2KalaID, @GVisitorID, @GKalaID)
    SELECT @GVisitor2KalaID AS GVisitor2KalaID
END
GO
-- Each link with the int keys of its visitor and its goods.
CREATE PROCEDURE usp_Visitor2KalaSelectAll
AS
BEGIN
    SELECT VK.Visitor2KalaID, V.VisitorID, K.KalaID, VK.GVisitor2KalaID, VK.GVisitorID, VK.GKalaID
    FROM Visitor2Kala AS VK
        INNER JOIN Vizitor AS V ON VK.GVisitorID = V.GVisitorID
        INNER JOIN tblKala AS K ON VK.GKalaID = K.GKalaID
    ORDER BY VK.Visitor2KalaID
END
GO

-- VisitorToCustomerDAL
-- Selects the new link's GVisitorToCustomerID.
CREATE PROCEDURE usp_VisitorToCustomerInsert
    @GVisitorID uniqueidentifier,
    @GCustomerID uniqueidentifier
AS
BEGIN
    DECLARE @GVisitorToCustomerID uniqueidentifier
    SET @GVisitorToCustomerID = NEWID()
    INSERT INTO VisitorToCustomer (GVisitorToCustomerID, GVisitorID, GCustomerID) VALUES (@GVisitorToCustomerID, @GVisitorID, @GCustomerID)
    SELECT @GVisitorToCustomerID AS GVisitorToCustomerID
END
GO
-- Each link with the int keys of its visitor and its customer.
CREATE PROCEDURE usp_VisitorToCustomerSelectAll
AS
BEGIN
    SELECT VC.VisitorToCustomerID, V.VisitorID, C.CustID AS CustomerID, VC.GVisitorToCustomerID, VC.GVisitorID, VC.GCustomerID
    FROM VisitorToCustomer AS VC
        INNER JOIN Vizitor AS V ON VC.GVisitorID = V.GVisitorID
        INNER JOIN tblCustomer AS C ON VC.GCustomerID = C.GCustomerID
    ORDER BY VC.VisitorToCustomerID
END
GO

-- LoyalKardexDAL
-- Selects the new row's GLoyalKardexID.
CREATE PROCEDURE usp_LoyalKardexInsert
    @CustomerLoyalCardID uniqueidentifier,
    @GEshterakTypeId uniqueidentifier,
    @FinancialYear int,
    @LoyalKardexStatusCode int,
    @KalaBonusTypeCode tinyint,
    @FromDate nvarchar(10),
    @ToDate nvarchar(10),
    @OperDate nvarchar(10),
    @CalcDate nvarchar(10),
    @OperTime nvarchar(8),
    @ExpireDate nvarchar(10),
    @ExpireTime nvarchar(8),
    @LkDesc nvarchar(500),
    @OperKindCode tinyint,
    @GOperID uniqueidentifier,
    @LoyalCount int,
    @LoyalPriceVarede money,
    @LoyalPriceSadere money,
    @WalletPriceVarede money,
    @WalletPriceSadere money,
    @TotalPrice money
AS
BEGIN
    DECLARE @GLoyalKardexID uniqueidentifier
    SET @GLoyalKardexID = NEWID()
    INSERT INTO LoyalKardex (GLoyalKardexID, CustomerLoyalCardID, GEshterakTypeId, FinancialYear, LoyalKardexStatusCode, KalaBonusTypeCode,
        FromDate, ToDate, OperDate, CalcDate, OperTime, ExpireDate, ExpireTime, LkDesc, OperKindCode, GOperID, LoyalCount,
        LoyalPriceVarede, LoyalPriceSadere, WalletPriceVarede, WalletPriceSadere, TotalPrice)
    VALUES (@GLoyalKardexID, @CustomerLoyalCardID, @GEshterakTypeId, @FinancialYear, @LoyalKardexStatusCode, @KalaBonusTypeCode,
        @FromDate, @ToDate, @OperDate, @CalcDate, @OperTime, @ExpireDate, @ExpireTime, @LkDesc, @OperKindCode, @GOperID, @LoyalCount,
        @LoyalPriceVarede, @LoyalPriceSadere, @WalletPriceVarede, @WalletPriceSadere, @TotalPrice)
    SELECT @GLoyalKardexID AS GLoyalKardexID
END
GO
CREATE PROCEDURE usp_LoyalKardexSelect
    @GLoyalKardexID uniqueidentifier
AS
BEGIN
    SELECT * FROM View_LoyalKardex WHERE GLoyalKardexID = @GLoyalKardexID
END
GO
-- The ledger rows of the customer's club cards in one financial year, in the order written.
CREATE PROCEDURE usp_LoyalKardexSelectByGCustomerID
    @GCustomerID uniqueidentifier,
    @FinancialYear int
AS
BEGIN
    SELECT * FROM View_LoyalKardex WHERE GCustomerID = @GCustomerID AND FinancialYear = @FinancialYear
    ORDER BY LoyalKardexID
END
GO
CREATE PROCEDURE usp_LoyalKardexSelectAll
AS
BEGIN
    SELECT * FROM View_LoyalKardex ORDER BY LoyalKardexID
END
GO
-- Removes the rows that one operation wrote on one card in one financial year.
CREATE PROCEDURE usp_LoyalKardexDelete
    @GOperID uniqueidentifier,
    @OperKindCode tinyint,
    @FinancialYear int,
    @CustomerLoyalCardID uniqueidentifier
AS
BEGIN
    DELETE FROM LoyalKardex
    WHERE GOperID = @GOperID AND OperKindCode = @OperKindCode AND FinancialYear = @FinancialYear
        AND CustomerLoyalCardID = @CustomerLoyalCardID
END
GO

-- LoyalKalaBonusDAL
-- Selects the new row's LoyalKalaBonusId.
CREATE PROCEDURE usp_LoyalKalaBonusInsert
    @GLoyalKardexId uniqueidentifier,
    @GKalaId uniqueidentifier,
    @KalaPercent decimal(18, 2),
    @KalaPrice money
AS
BEGIN
    DECLARE @LoyalKalaBonusId uniqueidentifier
    SET @LoyalKalaBonusId = NEWID()
    INSERT INTO LoyalKalaBonus (LoyalKalaBonusId, GLoyalKardexId, GKalaId, KalaPercent, KalaPrice)
    VALUES (@LoyalKalaBonusId, @GLoyalKardexId, @GKalaId, @KalaPercent, @KalaPrice)
    SELECT @LoyalKalaBonusId AS LoyalKalaBonusId
END
GO
CREATE PROCEDURE usp_LoyalKalaBonusSelect
    @LoyalKalaBonusId uniqueidentifier
AS
BEGIN
    SELECT * FROM LoyalKalaBonus WHERE LoyalKalaBonusId = @LoyalKalaBonusId
END
GO
CREATE PROCEDURE usp_LoyalKalaBonusSelectAll
AS
BEGIN
    SELECT * FROM LoyalKalaBonus
END
GO
CREATE PROCEDURE usp_LoyalKalaBonusUpdate
    @LoyalKalaBonusId uniqueidentifier,
    @GLoyalKardexId uniqueidentifier,
    @GKalaId uniqueidentifier,
    @KalaPercent decimal(18, 2),
    @KalaPrice money
AS
BEGIN
    UPDATE LoyalKalaBonus SET GLoyalKardexId = @GLoyalKardexId, GKalaId = @GKalaId, KalaPercent = @KalaPercent, KalaPrice = @KalaPrice
    WHERE LoyalKalaBonusId = @LoyalKalaBonusId
END
GO
CREATE PROCEDURE usp_LoyalKalaBonusDelete
    @LoyalKalaBonusId uniqueidentifier
AS
BEGIN
    DELETE FROM LoyalKalaBonus WHERE LoyalKalaBonusId = @LoyalKalaBonusId
END
GO

-- GiftKardexDAL
-- Selects the new row's GGiftKardexID.
CREATE PROCEDURE usp_GiftKardexInsert
    @CustomerGiftCardID uniqueidentifier,
    @GEshterakTypeId uniqueidentifier,
    @OperDate nvarchar(10),
    @OperTime nvarchar(8),
    @ExpireDate nvarchar(10),
    @ExpireTime nvarchar(8),
    @OperKindCode tinyint,
    @GOperID uniqueidentifier,
    @Varede int,
    @Sadere int,
    @GiftUnitPrice money
AS
BEGIN
    DECLARE @GGiftKardexID uniqueidentifier
    SET @GGiftKardexID = NEWID()
    INSERT INTO GiftKardex (GGiftKardexID, CustomerGiftCardID, GEshterakTypeId, OperDate, OperTime, ExpireDate, ExpireTime,
        OperKindCode, GOperID, Varede, Sadere, GiftUnitPrice)
    VALUES (@GGiftKardexID, @CustomerGiftCardID, @GEshterakTypeId, @OperDate, @OperTime, @ExpireDate, @ExpireTime,
        @OperKindCode, @GOperID, @Varede, @Sadere, @GiftUnitPrice)
    SELECT @GGiftKardexID AS GGiftKardexID
END
GO
CREATE PROCEDURE usp_GiftKardexSelect
    @GGiftKardexID uniqueidentifier
AS
BEGIN
    SELECT * FROM GiftKardex WHERE GGiftKardexID = @GGiftKardexID
END
GO
CREATE PROCEDURE usp_GiftKardexSelectByCustomerGiftCardID
    @CustomerGiftCardID uniqueidentifier
AS
BEGIN
    SELECT * FROM GiftKardex WHERE CustomerGiftCardID = @CustomerGiftCardID ORDER BY GiftKardexID
END
GO
CREATE PROCEDURE usp_GiftKardexSelectAll
AS
BEGIN
    SELECT * FROM GiftKardex ORDER BY GiftKardexID
END
GO
-- Removes every ledger row of one operation.
CREATE PROCEDURE usp_GiftKardexDelete
    @GOperID uniqueidentifier
AS
BEGIN
    DELETE FROM GiftKardex WHERE GOperID = @GOperID
END
GO
