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
