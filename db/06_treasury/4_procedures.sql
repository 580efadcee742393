-- Area 6: petty cash, treasury automation, promissory notes, card readers, budget, LC, reasons.
-- Insert procedures whose result the DAL reads as a Guid select the new row's Guid key. An
-- optional Guid that the DAL sends as Guid.Empty is stored as NULL, so views' joins and the
-- mappers' DBNull checks see "none".

-- TanKhahDAL: a fund's account and detail-ledger items are stored as sent, the empty Guid for
-- none, as TanKhahDAL.DuplicateCode compares them.
CREATE PROCEDURE usp_TanKhahInsert
    @TankhahName nvarchar(200),
    @FirstPrice decimal(18, 2),
    @GAccID uniqueidentifier,
    @GTafzilID uniqueidentifier,
    @GTafzilID5 uniqueidentifier,
    @GTafzilID6 uniqueidentifier,
    @GCompanyID uniqueidentifier
AS
BEGIN
    DECLARE @GTankhahID uniqueidentifier
    SET @GTankhahID = NEWID()
    INSERT INTO TanKhah (GTankhahID, TankhahName, FirstPrice, GAccID, GTafzilID, GTafzilID5, GTafzilID6, GCompanyID)
    VALUES (@GTankhahID, @TankhahName, @FirstPrice, @GAccID, @GTafzilID, @GTafzilID5, @GTafzilID6, @GCompanyID)
    SELECT @GTankhahID AS GTankhahID
END
GO
CREATE PROCEDURE usp_TanKhahUpdate
    @GTankhahID uniqueidentifier,
    @TankhahName nvarchar(200),
    @FirstPrice decimal(18, 2),
    @GAccID uniqueidentifier,
    @GTafzilID uniqueidentifier,
    @GTafzilID5 uniqueidentifier,
    @GTafzilID6 uniqueidentifier
AS
BEGIN
    UPDATE TanKhah SET TankhahName = @TankhahName, FirstPrice = @FirstPrice,
        GAccID = @GAccID, GTafzilID = @GTafzilID, GTafzilID5 = @GTafzilID5, GTafzilID6 = @GTafzilID6
    WHERE GTankhahID = @GTankhahID
END
GO

-- TankhahCostDAL
CREATE PROCEDURE usp_TankhahCostInsert
    @GTankhahID uniqueidentifier,
    @IsLegal bit,
    @IsDetail bit,
    @TankhahDesc nvarchar(500),
    @FromDate nvarchar(10),
    @ToDate nvarchar(10),
    @CreateDate nvarchar(10),
    @Atf int,
    @CreatedBy uniqueidentifier,
    @CreatedDate nvarchar(20),
    @LastUpdatedBy uniqueidentifier,
    @LastUpdatedDate nvarchar(20),
    @OkBy uniqueidentifier,
    @OkDate nvarchar(20),
    @FinancialYear int,
    @TankhahCostNo nvarchar(20),
    @GSanadId uniqueidentifier,
    @GCompanyID uniqueidentifier
AS
BEGIN
    DECLARE @GTankhahCostID uniqueidentifier
    SET @GTankhahCostID = NEWID()
    INSERT INTO TankhahCost (GTankhahCostID, GTankhahID, IsLegal, IsDetail, TankhahDesc, FromDate, ToDate, CreateDate, Atf, CreatedBy, CreatedDate,
        LastUpdatedBy, LastUpdatedDate, OkBy, OkDate, FinancialYear, TankhahCostNo, GSanadId, GCompanyID)
    VALUES (@GTankhahCostID, @GTankhahID, @IsLegal, @IsDetail, @TankhahDesc, @FromDate, @ToDate, @CreateDate, @Atf,
        NULLIF(@CreatedBy, '00000000-0000-0000-0000-000000000000'), @CreatedDate,
        NULLIF(@LastUpdatedBy, '00000000-0000-0000-0000-000000000000'), @LastUpdatedDate,
        NULLIF(@OkBy, '00000000-0000-0000-0000-000000000000'), @OkDate, @FinancialYear, @TankhahCostNo,
        NULLIF(@GSanadId, '00000000-0000-0000-0000-000000000000'), @GCompanyID)
    SELECT @GTankhahCostID AS GTankhahCostID
END
GO
-- The company stays as inserted.
CREATE PROCEDURE usp_TankhahCostUpdate
    @GTankhahCostID uniqueidentifier,
    @GTankhahID uniqueidentifier,
    @IsLegal bit,
    @IsDetail bit,
    @TankhahDesc nvarchar(500),
    @FromDate nvarchar(10),
    @ToDate nvarchar(10),
    @CreateDate nvarchar(10),
    @Atf int,
    @CreatedBy uniqueidentifier,
    @CreatedDate nvarchar(20),
    @LastUpdatedBy uniqueidentifier,
    @LastUpdatedDate nvarchar(20),
    @OkBy uniqueidentifier,
    @OkDate nvarchar(20),
    @FinancialYear int,
    @TankhahCostNo nvarchar(20),
    @GSanadId uniqueidentifier
AS
BEGIN
    UPDATE TankhahCost SET GTankhahID = @GTankhahID, IsLegal = @IsLegal, IsDetail = @IsDetail, TankhahDesc = @TankhahDesc,
        FromDate = @FromDate, ToDate = @ToDate, CreateDate = @CreateDate, Atf = @Atf,
        CreatedBy = NULLIF(@CreatedBy, '00000000-0000-0000-0000-000000000000'), CreatedDate = @CreatedDate,
        LastUpdatedBy = NULLIF(@LastUpdatedBy, '00000000-0000-0000-0000-000000000000'), LastUpdatedDate = @LastUpdatedDate,
        OkBy = NULLIF(@OkBy, '00000000-0000-0000-0000-000000000000'), OkDate = @OkDate, FinancialYear = @FinancialYear,
        TankhahCostNo = @TankhahCostNo, GSanadId = NULLIF(@GSanadId, '00000000-0000-0000-0000-000000000000')
    WHERE GTankhahCostID = @GTankhahCostID
END
GO
-- Deletes a sheet together with its lines.
CREATE PROCEDURE usp_TankhahCostDelete
    @GTankhahCostID uniqueidentifier
AS
BEGIN
    DELETE FROM TankhahCostDetail WHERE GTankhahCostID = @GTankhahCostID
    DELETE FROM TankhahCost WHERE GTankhahCostID = @GTankhahCostID
END
GO
-- Deletes the sheet row by its key; its lines are TankhahCostDetailDAL's to delete.
CREATE PROCEDURE usp_TankhahCostDeleteByTankhahCostID
    @GTankhahCostID uniqueidentifier
AS
BEGIN
    DELETE FROM TankhahCost WHERE GTankhahCostID = @GTankhahCostID
END
GO

-- TankhahCostDetailDAL
CREATE PROCEDURE usp_TankhahCostDetailInsert
    @GTankhahCostID uniqueidentifier,
    @GAccID uniqueidentifier,
    @Description nvarchar(500),
    @GSubDetailID uniqueidentifier,
    @GSubDetailID5 uniqueidentifier,
    @GSubDetailID6 uniqueidentifier,
    @GCurrencyTypeID uniqueidentifier,
    @CurrencyPrice decimal(18, 4),
    @CurrencyRate decimal(18, 4),
    @FactorNo nvarchar(50),
    @Price decimal(18, 2),
    @GCompanyID uniqueidentifier,
    @GReceiptStockID uniqueidentifier,
    @TankhahCostTypeCode tinyint,
    @VatKind int,
    @MashmolKind int,
    @GSubDetailIDVAT uniqueidentifier,
    @GCustomerId uniqueidentifier,
    @GCustAccId uniqueidentifier,
    @GCustSubDetailId4 uniqueidentifier,
    @GCustSubDetailId5 uniqueidentifier,
    @GCustSubDetailId6 uniqueidentifier,
    @CreatedBy uniqueidentifier,
    @CreatedDate datetime,
    @OperDate nvarchar(10),
    @TarafHesabName nvarchar(200),
    @ManbaKharj nvarchar(200),
    @ModirOk bit,
    @ModirDesc nvarchar(500)
AS
BEGIN
    DECLARE @GTankhahCostDetailID uniqueidentifier
    SET @GTankhahCostDetailID = NEWID()
    INSERT INTO TankhahCostDetail (GTankhahCostDetailID, GTankhahCostID, GAccID, Description, GSubDetailID, GSubDetailID5, GSubDetailID6,
        GCurrencyTypeID, CurrencyPrice, CurrencyRate, FactorNo, Price, GCompanyID, GReceiptStockID, TankhahCostTypeCode, VatKind, MashmolKind,
        GSubDetailIDVAT, GCustomerId, GCustAccId, GCustSubDetailId4, GCustSubDetailId5, GCustSubDetailId6, CreatedBy, CreatedDate,
        OperDate, TarafHesabName, ManbaKharj, ModirOk, ModirDesc)
    VALUES (@GTankhahCostDetailID, @GTankhahCostID, NULLIF(@GAccID, '00000000-0000-0000-0000-000000000000'), @Description,
        NULLIF(@GSubDetailID, '00000000-0000-0000-0000-000000000000'), NULLIF(@GSubDetailID5, '00000000-0000-0000-0000-000000000000'),
        NULLIF(@GSubDetailID6, '00000000-0000-0000-0000-000000000000'), NULLIF(@GCurrencyTypeID, '00000000-0000-0000-0000-000000000000'),
        @CurrencyPrice, @CurrencyRate, @FactorNo, @Price, @GCompanyID, NULLIF(@GReceiptStockID, '00000000-0000-0000-0000-000000000000'),
        @TankhahCostTypeCode, @VatKind, @MashmolKind, NULLIF(@GSubDetailIDVAT, '00000000-0000-0000-0000-000000000000'),
        NULLIF(@GCustomerId, '00000000-0000-0000-0000-000000000000'), NULLIF(@GCustAccId, '00000000-0000-0000-0000-000000000000'),
        NULLIF(@GCustSubDetailId4, '00000000-0000-0000-0000-000000000000'), NULLIF(@GCustSubDetailId5, '00000000-0000-0000-0000-000000000000'),
        NULLIF(@GCustSubDetailId6, '00000000-0000-0000-0000-000000000000'), NULLIF(@CreatedBy, '00000000-0000-0000-0000-000000000000'),
        @CreatedDate, @OperDate, @TarafHesabName, @ManbaKharj, @ModirOk, @ModirDesc)
    SELECT @GTankhahCostDetailID AS GTankhahCostDetailID
END
GO
CREATE PROCEDURE usp_TankhahCostDetailDelete
    @GTankhahCostDetailID uniqueidentifier
AS
BEGIN
    DELETE FROM TankhahCostDetail WHERE GTankhahCostDetailID = @GTankhahCostDetailID
END
GO

-- TreasuryAutoDAL: a document with its status name, voucher number and users' names.
CREATE PROCEDURE usp_TreasuryAutoInsert
    @TreasuryAutoNumber nvarchar(20),
    @TreasuryAutoAtf nvarchar(20),
    @TreasuryAutoDate nvarchar(10),
    @FinancialYear int,
    @TreasuryAutoDesc nvarchar(500),
    @GSanadID uniqueidentifier,
    @TreasuryAutoStatusCode tinyint,
    @GCreatedBy uniqueidentifier,
    @CreatedDate nvarchar(20),
    @GLastUpdateBy uniqueidentifier,
    @LastUpdateDate nvarchar(20)
AS
BEGIN
    DECLARE @GTreasuryAutoID uniqueidentifier
    SET @GTreasuryAutoID = NEWID()
    INSERT INTO TreasuryAuto (GTreasuryAutoID, TreasuryAutoNumber, TreasuryAutoAtf, TreasuryAutoDate, FinancialYear, TreasuryAutoDesc, GSanadID,
        TreasuryAutoStatusCode, GCreatedBy, CreatedDate, GLastUpdateBy, LastUpdateDate)
    VALUES (@GTreasuryAutoID, @TreasuryAutoNumber, @TreasuryAutoAtf, @TreasuryAutoDate, @FinancialYear, @TreasuryAutoDesc, @GSanadID,
        @TreasuryAutoStatusCode, @GCreatedBy, @CreatedDate, @GLastUpdateBy, @LastUpdateDate)
    SELECT @GTreasuryAutoID AS GTreasuryAutoID
END
GO
CREATE PROCEDURE usp_TreasuryAutoSelect
    @GTreasuryAutoID uniqueidentifier
AS
BEGIN
    SELECT TA.*, TAS.TreasuryAutoStatusName, Snd.SanadNo, Cr.uName AS CreatedByName, Lu.uName AS LastUpdateByName
    FROM TreasuryAuto AS TA
        LEFT OUTER JOIN TreasuryAutoStatus AS TAS ON TA.TreasuryAutoStatusCode = TAS.TreasuryAutoStatusCode
        LEFT OUTER JOIN tblSanad AS Snd ON TA.GSanadID = Snd.GSanadID
        LEFT OUTER JOIN TUA_User AS Cr ON TA.GCreatedBy = Cr.GuCode
        LEFT OUTER JOIN TUA_User AS Lu ON TA.GLastUpdateBy = Lu.GuCode
    WHERE TA.GTreasuryAutoID = @GTreasuryAutoID
END
GO
CREATE PROCEDURE usp_TreasuryAutoSelectAll
    @FinancialYear int
AS
BEGIN
    SELECT TA.*, TAS.TreasuryAutoStatusName, Snd.SanadNo, Cr.uName AS CreatedByName, Lu.uName AS LastUpdateByName
    FROM TreasuryAuto AS TA
        LEFT OUTER JOIN TreasuryAutoStatus AS TAS ON TA.TreasuryAutoStatusCode = TAS.TreasuryAutoStatusCode
        LEFT OUTER JOIN tblSanad AS Snd ON TA.GSanadID = Snd.GSanadID
        LEFT OUTER JOIN TUA_User AS Cr ON TA.GCreatedBy = Cr.GuCode
        LEFT OUTER JOIN TUA_User AS Lu ON TA.GLastUpdateBy = Lu.GuCode
    WHERE TA.FinancialYear = @FinancialYear
    ORDER BY TA.TreasuryAutoID
END
GO
CREATE PROCEDURE usp_TreasuryAutoUpdate
    @GTreasuryAutoID uniqueidentifier,
    @TreasuryAutoNumber nvarchar(20),
    @TreasuryAutoAtf nvarchar(20),
    @TreasuryAutoDate nvarchar(10),
    @FinancialYear int,
    @TreasuryAutoDesc nvarchar(500),
    @GSanadID uniqueidentifier,
    @TreasuryAutoStatusCode tinyint,
    @GCreatedBy uniqueidentifier,
    @CreatedDate nvarchar(20),
    @GLastUpdateBy uniqueidentifier,
    @LastUpdateDate nvarchar(20)
AS
BEGIN
    UPDATE TreasuryAuto SET TreasuryAutoNumber = @TreasuryAutoNumber, TreasuryAutoAtf = @TreasuryAutoAtf, TreasuryAutoDate = @TreasuryAutoDate,
        FinancialYear = @FinancialYear, TreasuryAutoDesc = @TreasuryAutoDesc, GSanadID = @GSanadID, TreasuryAutoStatusCode = @TreasuryAutoStatusCode,
        GCreatedBy = @GCreatedBy, CreatedDate = @CreatedDate, GLastUpdateBy = @GLastUpdateBy, LastUpdateDate = @LastUpdateDate
    WHERE GTreasuryAutoID = @GTreasuryAutoID
END
GO
-- Deletes a document together with its income and outgo lines.
CREATE PROCEDURE usp_TreasuryAutoDelete
    @GTreasuryAutoID uniqueidentifier
AS
BEGIN
    DELETE FROM TreasuryAutoIncome WHERE GTreasuryAutoID = @GTreasuryAutoID
    DELETE FROM TreasuryAutoOutgo WHERE GTreasuryAutoID = @GTreasuryAutoID
    DELETE FROM TreasuryAuto WHERE GTreasuryAutoID = @GTreasuryAutoID
END
GO

-- TreasuryAutoIncomeDAL, TreasuryAutoOutgoDAL: a line with its type's name and the name of the
-- bank account or cash box it points to.
CREATE PROCEDURE usp_TreasuryAutoIncomeInsert
    @GTreasuryAutoID uniqueidentifier,
    @TreasuryAutoTypeCode tinyint,
    @TreasuryAutoTypeID uniqueidentifier,
    @RahgiriCode nvarchar(50),
    @TreasuryAutoIncomePrice decimal(18, 2),
    @TreasuryAutoIncomeDesc nvarchar(500)
AS
BEGIN
    DECLARE @GTreasuryAutoIncomeID uniqueidentifier
    SET @GTreasuryAutoIncomeID = NEWID()
    INSERT INTO TreasuryAutoIncome (GTreasuryAutoIncomeID, GTreasuryAutoID, TreasuryAutoTypeCode, TreasuryAutoTypeID, RahgiriCode,
        TreasuryAutoIncomePrice, TreasuryAutoIncomeDesc)
    VALUES (@GTreasuryAutoIncomeID, @GTreasuryAutoID, @TreasuryAutoTypeCode, @TreasuryAutoTypeID, @RahgiriCode,
        @TreasuryAutoIncomePrice, @TreasuryAutoIncomeDesc)
    SELECT @GTreasuryAutoIncomeID AS GTreasuryAutoIncomeID
END
GO
CREATE PROCEDURE usp_TreasuryAutoIncomeSelectByGTreasuryAutoID
    @GTreasuryAutoID uniqueidentifier
AS
BEGIN
    SELECT TAI.*, TAT.TreasuryAutoTypeName, ISNULL(Acn.AccountName, Csh.CashName) AS CashBankName
    FROM TreasuryAutoIncome AS TAI
        LEFT OUTER JOIN TreasuryAutoType AS TAT ON TAI.TreasuryAutoTypeCode = TAT.TreasuryAutoTypeCode
        LEFT OUTER JOIN Cash AS Csh ON TAI.TreasuryAutoTypeID = Csh.GCashID
        LEFT OUTER JOIN tblAccountNo AS Acn ON TAI.TreasuryAutoTypeID = Acn.GAccountId
    WHERE TAI.GTreasuryAutoID = @GTreasuryAutoID
    ORDER BY TAI.TreasuryAutoIncomeID
END
GO
CREATE PROCEDURE usp_TreasuryAutoIncomeDeleteByGTreasuryAutoID
    @GTreasuryAutoID uniqueidentifier
AS
BEGIN
    DELETE FROM TreasuryAutoIncome WHERE GTreasuryAutoID = @GTreasuryAutoID
END
GO
CREATE PROCEDURE usp_TreasuryAutoOutgoInsert
    @GTreasuryAutoID uniqueidentifier,
    @TreasuryAutoTypeCode tinyint,
    @TreasuryAutoTypeID uniqueidentifier,
    @RahgiriCode nvarchar(50),
    @TreasuryAutoOutgoPrice decimal(18, 2),
    @TreasuryAutoOutgoDesc nvarchar(500)
AS
BEGIN
    DECLARE @GTreasuryAutoOutgoID uniqueidentifier
    SET @GTreasuryAutoOutgoID = NEWID()
    INSERT INTO TreasuryAutoOutgo (GTreasuryAutoOutgoID, GTreasuryAutoID, TreasuryAutoTypeCode, TreasuryAutoTypeID, RahgiriCode,
        TreasuryAutoOutgoPrice, TreasuryAutoOutgoDesc)
    VALUES (@GTreasuryAutoOutgoID, @GTreasuryAutoID, @TreasuryAutoTypeCode, @TreasuryAutoTypeID, @RahgiriCode,
        @TreasuryAutoOutgoPrice, @TreasuryAutoOutgoDesc)
    SELECT @GTreasuryAutoOutgoID AS GTreasuryAutoOutgoID
END
GO
CREATE PROCEDURE usp_TreasuryAutoOutgoSelectByGTreasuryAutoID
    @GTreasuryAutoID uniqueidentifier
AS
BEGIN
    SELECT TAO.*, TAT.TreasuryAutoTypeName, ISNULL(Acn.AccountName, Csh.CashName) AS CashBankName
    FROM TreasuryAutoOutgo AS TAO
        LEFT OUTER JOIN TreasuryAutoType AS TAT ON TAO.TreasuryAutoTypeCode = TAT.TreasuryAutoTypeCode
        LEFT OUTER JOIN Cash AS Csh ON TAO.TreasuryAutoTypeID = Csh.GCashID
        LEFT OUTER JOIN tblAccountNo AS Acn ON TAO.TreasuryAutoTypeID = Acn.GAccountId
    WHERE TAO.GTreasuryAutoID = @GTreasuryAutoID
    ORDER BY TAO.TreasuryAutoOutgoID
END
GO
CREATE PROCEDURE usp_TreasuryAutoOutgoDeleteByGTreasuryAutoID
    @GTreasuryAutoID uniqueidentifier
AS
BEGIN
    DELETE FROM TreasuryAutoOutgo WHERE GTreasuryAutoID = @GTreasuryAutoID
END
GO

-- SaftehParDAL: stores a payment document with the id and number it already has (an empty id gets
-- a new one) and selects its id; InsertFirst then adds its lines.
CREATE PROCEDURE usp_SaftehParInsertFirst
    @GSaftehParID uniqueidentifier,
    @GCashID uniqueidentifier,
    @SaftehParNo nvarchar(6),
    @SaftehParDate nvarchar(10),
    @FinancialYear int,
    @SaftehParDesc nvarchar(500),
    @SaftehParStatus int,
    @FormTypeCode int,
    @CreatedDate nvarchar(20),
    @LastUpdatedDate nvarchar(20),
    @CreatedBy uniqueidentifier,
    @LastUpdatedBy uniqueidentifier
AS
BEGIN
    IF @GSaftehParID = '00000000-0000-0000-0000-000000000000'
        SET @GSaftehParID = NEWID()
    INSERT INTO tblSaftehPar (GSaftehParID, GCashID, SaftehParNo, SaftehParDate, FinancialYear, SaftehParDesc, SaftehParStatus, FormTypeCode,
        CreatedDate, LastUpdatedDate, CreatedBy, LastUpdatedBy)
    VALUES (@GSaftehParID, @GCashID, @SaftehParNo, @SaftehParDate, @FinancialYear, @SaftehParDesc, @SaftehParStatus, @FormTypeCode,
        @CreatedDate, @LastUpdatedDate, @CreatedBy, @LastUpdatedBy)
    SELECT @GSaftehParID AS GSaftehParID
END
GO

-- TasvKartkhanDAL: updates the settlement when its id is stored (its creator and creation date
-- stay), else inserts it under that id (a new one when empty), numbering it next in its
-- financial year when no number is given; selects the settlement's id.
CREATE PROCEDURE usp_TasvKartkhanUpsert
    @GTasvID uniqueidentifier,
    @TasvNo nvarchar(20) = NULL,
    @GKartkhanID uniqueidentifier,
    @TasvDate nvarchar(10),
    @TasvDescription nvarchar(500) = NULL,
    @TasvCreatedBy uniqueidentifier,
    @TasvCreatedDate nvarchar(20) = NULL,
    @AtfNo nvarchar(20) = NULL,
    @TasvUpdatedBy uniqueidentifier,
    @TasvUpdatedDate nvarchar(20) = NULL,
    @FinancialYear int,
    @TasvPrice decimal(18, 2)
AS
BEGIN
    IF EXISTS (SELECT 1 FROM TasvKartkhan WHERE GTasvID = @GTasvID)
    BEGIN
        UPDATE TasvKartkhan SET TasvNo = ISNULL(NULLIF(@TasvNo, ''), TasvNo), GKartkhanID = @GKartkhanID, TasvDate = @TasvDate,
            TasvDescription = @TasvDescription, AtfNo = @AtfNo, TasvUpdatedBy = NULLIF(@TasvUpdatedBy, '00000000-0000-0000-0000-000000000000'),
            TasvUpdatedDate = @TasvUpdatedDate, FinancialYear = @FinancialYear, TasvPrice = @TasvPrice
        WHERE GTasvID = @GTasvID
    END
    ELSE
    BEGIN
        IF @GTasvID = '00000000-0000-0000-0000-000000000000'
            SET @GTasvID = NEWID()
        IF ISNULL(@TasvNo, '') = ''
            SELECT @TasvNo = CAST(ISNULL(MAX(CAST(TasvNo AS int)), 0) + 1 AS nvarchar(20)) FROM TasvKartkhan WHERE FinancialYear = @FinancialYear
        INSERT INTO TasvKartkhan (GTasvID, GKartkhanID, TasvNo, AtfNo, TasvDate, TasvDescription, TasvPrice, TasvCreatedBy, TasvCreatedDate,
            TasvUpdatedBy, TasvUpdatedDate, FinancialYear)
        VALUES (@GTasvID, @GKartkhanID, @TasvNo, @AtfNo, @TasvDate, @TasvDescription, @TasvPrice,
            NULLIF(@TasvCreatedBy, '00000000-0000-0000-0000-000000000000'), @TasvCreatedDate,
            NULLIF(@TasvUpdatedBy, '00000000-0000-0000-0000-000000000000'), @TasvUpdatedDate, @FinancialYear)
    END
    SELECT @GTasvID AS GTasvID
END
GO
-- TasvKartkhanDetailDAL
CREATE PROCEDURE usp_TasvKartkhanDetailInsert
    @TasvKartkhanID uniqueidentifier,
    @GAccID uniqueidentifier,
    @Description nvarchar(500) = NULL,
    @GSubDetailID uniqueidentifier,
    @GSubDetailID5 uniqueidentifier,
    @GSubDetailID6 uniqueidentifier,
    @Price decimal(18, 2)
AS
BEGIN
    DECLARE @GTasvKartkhanDetailID uniqueidentifier
    SET @GTasvKartkhanDetailID = NEWID()
    INSERT INTO TasvKartkhanDetail (GTasvKartkhanDetailID, TasvKartkhanID, GAccID, Description, GSubDetailID, GSubDetailID5, GSubDetailID6, Price)
    VALUES (@GTasvKartkhanDetailID, @TasvKartkhanID, NULLIF(@GAccID, '00000000-0000-0000-0000-000000000000'), @Description,
        NULLIF(@GSubDetailID, '00000000-0000-0000-0000-000000000000'), NULLIF(@GSubDetailID5, '00000000-0000-0000-0000-000000000000'),
        NULLIF(@GSubDetailID6, '00000000-0000-0000-0000-000000000000'), @Price)
    SELECT @GTasvKartkhanDetailID AS GTasvKartkhanDetailID
END
GO

-- BoudjectDAL: the parties (level-4 detail ledgers) of a payable account, of a receivable and a
-- payable account, and one party's voucher lines. A party's row number (BoudjectId) follows its
-- name, the same in the summary and in the detail; amounts are those of the vouchers of the
-- financial year dated FromDate to ToDate, bDate the party's last voucher date.
CREATE PROCEDURE usp_BudjectPardakht
    @GAccId uniqueidentifier,
    @FromDate nvarchar(10),
    @ToDate nvarchar(10),
    @FinancialYear int
AS
BEGIN
    SELECT ROW_NUMBER() OVER (ORDER BY Sd.SubDetailName, Sd.GSubDetailID) AS BoudjectId, Sd.SubDetailName AS AccountName,
        MAX(Ts.SanadDate) AS bDate, SUM(Sr.Credit) - SUM(Sr.Debit) AS CalcPrice
    FROM tblSanadrad AS Sr
        INNER JOIN tblSanad AS Ts ON Sr.GSanadID = Ts.GSanadID
        INNER JOIN tblSubDetailGroup AS Sd ON Sr.GSubDetailID = Sd.GSubDetailID
    WHERE Sr.GAccID = @GAccId AND Ts.FinancialYear = @FinancialYear AND Ts.SanadDate BETWEEN @FromDate AND @ToDate
    GROUP BY Sd.GSubDetailID, Sd.SubDetailName
    HAVING SUM(Sr.Credit) - SUM(Sr.Debit) <> 0
END
GO
-- A party's net: its debit balance on the receivable account less its credit balance on the
-- payable account.
CREATE PROCEDURE usp_BudjectDaryaftPardakht
    @GDaryaftAccId uniqueidentifier,
    @GPardakhtAccId uniqueidentifier,
    @FromDate nvarchar(10),
    @ToDate nvarchar(10),
    @FinancialYear int
AS
BEGIN
    SELECT ROW_NUMBER() OVER (ORDER BY Sd.SubDetailName, Sd.GSubDetailID) AS BoudjectId, Sd.SubDetailName AS AccountName,
        MAX(Ts.SanadDate) AS bDate, SUM(Sr.Debit) - SUM(Sr.Credit) AS CalcPrice
    FROM tblSanadrad AS Sr
        INNER JOIN tblSanad AS Ts ON Sr.GSanadID = Ts.GSanadID
        INNER JOIN tblSubDetailGroup AS Sd ON Sr.GSubDetailID = Sd.GSubDetailID
    WHERE Sr.GAccID IN (@GDaryaftAccId, @GPardakhtAccId) AND Ts.FinancialYear = @FinancialYear AND Ts.SanadDate BETWEEN @FromDate AND @ToDate
    GROUP BY Sd.GSubDetailID, Sd.SubDetailName
    HAVING SUM(Sr.Debit) - SUM(Sr.Credit) <> 0
END
GO
-- The voucher lines, on either account, of the party that usp_BudjectDaryaftPardakht numbers
-- BoudjectId.
CREATE PROCEDURE usp_BudjectDaryaftPardakhtDetail
    @GDaryaftAccId uniqueidentifier,
    @GPardakhtAccId uniqueidentifier,
    @FromDate nvarchar(10),
    @ToDate nvarchar(10),
    @FinancialYear int,
    @BoudjectId int
AS
BEGIN
    SELECT ROW_NUMBER() OVER (ORDER BY Sd.SubDetailName, Sd.GSubDetailID) AS BoudjectId, Sd.GSubDetailID
    INTO #Party
    FROM tblSanadrad AS Sr
        INNER JOIN tblSanad AS Ts ON Sr.GSanadID = Ts.GSanadID
        INNER JOIN tblSubDetailGroup AS Sd ON Sr.GSubDetailID = Sd.GSubDetailID
    WHERE Sr.GAccID IN (@GDaryaftAccId, @GPardakhtAccId) AND Ts.FinancialYear = @FinancialYear AND Ts.SanadDate BETWEEN @FromDate AND @ToDate
    GROUP BY Sd.GSubDetailID, Sd.SubDetailName
    HAVING SUM(Sr.Debit) - SUM(Sr.Credit) <> 0

    SELECT Ts.SanadNo AS [شماره سند], Ts.SanadDate AS [تاریخ], Cd.AccCode AS [کد حساب], Cd.AccName AS [عنوان حساب],
        Sr.Debit AS [بدهکار], Sr.Credit AS [بستانکار]
    FROM tblSanadrad AS Sr
        INNER JOIN tblSanad AS Ts ON Sr.GSanadID = Ts.GSanadID
        INNER JOIN #Party AS P ON Sr.GSubDetailID = P.GSubDetailID
        LEFT OUTER JOIN tblCoding AS Cd ON Sr.GAccID = Cd.GAccID
    WHERE P.BoudjectId = @BoudjectId AND Sr.GAccID IN (@GDaryaftAccId, @GPardakhtAccId)
        AND Ts.FinancialYear = @FinancialYear AND Ts.SanadDate BETWEEN @FromDate AND @ToDate
    ORDER BY Ts.SanadDate, Ts.SanadNo
END
GO

-- LCDAL
CREATE PROCEDURE usp_LCInsert
    @LcCode nvarchar(50),
    @LcNo nvarchar(50),
    @GSubDetailID uniqueidentifier,
    @LcDate nvarchar(10),
    @LcType nvarchar(50),
    @LcPrice decimal(18, 2),
    @LcPrePrice decimal(18, 2),
    @LcPrePercent decimal(18, 4),
    @LcCustName nvarchar(200),
    @LcOpenBank nvarchar(200),
    @LcOpenDate nvarchar(10),
    @LcSarDate nvarchar(10),
    @TasvieCondition nvarchar(500),
    @ConditionDate nvarchar(10),
    @TasvieDate nvarchar(10),
    @LcDesc nvarchar(500),
    @KalaDesc nvarchar(500),
    @KalaAmount decimal(18, 4),
    @PreFactorNo nvarchar(50),
    @PreFactorDate nvarchar(10)
AS
BEGIN
    DECLARE @GLcID uniqueidentifier
    SET @GLcID = NEWID()
    INSERT INTO LC (GLcID, LcCode, LcNo, GSubDetailID, LcDate, LcType, LcPrice, LcPrePrice, LcPrePercent, LcCustName, LcOpenBank, LcOpenDate,
        LcSarDate, TasvieCondition, ConditionDate, TasvieDate, LcDesc, KalaDesc, KalaAmount, PreFactorNo, PreFactorDate)
    VALUES (@GLcID, @LcCode, @LcNo, @GSubDetailID, @LcDate, @LcType, @LcPrice, @LcPrePrice, @LcPrePercent, @LcCustName, @LcOpenBank, @LcOpenDate,
        @LcSarDate, @TasvieCondition, @ConditionDate, @TasvieDate, @LcDesc, @KalaDesc, @KalaAmount, @PreFactorNo, @PreFactorDate)
    SELECT @GLcID AS GLcID
END
GO
CREATE PROCEDURE usp_LCUpdate
    @GLcID uniqueidentifier,
    @LcCode nvarchar(50),
    @LcNo nvarchar(50),
    @GSubDetailID uniqueidentifier,
    @LcDate nvarchar(10),
    @LcType nvarchar(50),
    @LcPrice decimal(18, 2),
    @LcPrePrice decimal(18, 2),
    @LcPrePercent decimal(18, 4),
    @LcCustName nvarchar(200),
    @LcOpenBank nvarchar(200),
    @LcOpenDate nvarchar(10),
    @LcSarDate nvarchar(10),
    @TasvieCondition nvarchar(500),
    @ConditionDate nvarchar(10),
    @TasvieDate nvarchar(10),
    @LcDesc nvarchar(500),
    @KalaDesc nvarchar(500),
    @KalaAmount decimal(18, 4),
    @PreFactorNo nvarchar(50),
    @PreFactorDate nvarchar(10)
AS
BEGIN
    UPDATE LC SET LcCode = @LcCode, LcNo = @LcNo, GSubDetailID = @GSubDetailID, LcDate = @LcDate, LcType = @LcType, LcPrice = @LcPrice,
        LcPrePrice = @LcPrePrice, LcPrePercent = @LcPrePercent, LcCustName = @LcCustName, LcOpenBank = @LcOpenBank, LcOpenDate = @LcOpenDate,
        LcSarDate = @LcSarDate, TasvieCondition = @TasvieCondition, ConditionDate = @ConditionDate, TasvieDate = @TasvieDate, LcDesc = @LcDesc,
        KalaDesc = @KalaDesc, KalaAmount = @KalaAmount, PreFactorNo = @PreFactorNo, PreFactorDate = @PreFactorDate
    WHERE GLcID = @GLcID
END
GO
CREATE PROCEDURE usp_LCDelete
    @GLcID uniqueidentifier
AS
BEGIN
    DELETE FROM LC WHERE GLcID = @GLcID
END
GO
CREATE PROCEDURE usp_LCSelectBySubDetailID
    @GSubDetailID uniqueidentifier
AS
BEGIN
    SELECT * FROM LC WHERE GSubDetailID = @GSubDetailID
END
GO
-- Every LC with its detail ledger's code and name, under display headers.
CREATE PROCEDURE usp_LCSelectAll
AS
BEGIN
    SELECT LC.GLcID, LC.LcID, LC.GSubDetailID, LC.LcCode AS [کد], LC.LcNo AS [شماره اعتبار], LC.LcDate AS [تاریخ], LC.LcType AS [نوع],
        LC.LcPrice AS [مبلغ], LC.LcCustName AS [فروشنده], LC.LcOpenBank AS [بانک گشایش کننده], LC.LcOpenDate AS [تاریخ گشایش],
        LC.LcSarDate AS [تاریخ سررسید], Sdtl.SubDetailCode AS [کد تفصیل], Sdtl.SubDetailName AS [عنوان تفصیل]
    FROM LC LEFT OUTER JOIN tblSubDetailGroup AS Sdtl ON LC.GSubDetailID = Sdtl.GSubDetailID
    ORDER BY LC.LcID
END
GO

-- BabatGroupDAL
CREATE PROCEDURE usp_BabatGroupInsert
    @BGCode nvarchar(10),
    @BGName nvarchar(200)
AS
BEGIN
    DECLARE @GBabatGroupID uniqueidentifier
    SET @GBabatGroupID = NEWID()
    INSERT INTO BabatGroup (GBabatGroupID, BGCode, BGName) VALUES (@GBabatGroupID, @BGCode, @BGName)
    SELECT @GBabatGroupID AS GBabatGroupID
END
GO
CREATE PROCEDURE usp_BabatGroupSelect
    @GBabatGroupID uniqueidentifier
AS
BEGIN
    SELECT GBabatGroupID, BGCode, BGName FROM BabatGroup WHERE GBabatGroupID = @GBabatGroupID
END
GO
CREATE PROCEDURE usp_BabatGroupSelectAll
AS
BEGIN
    SELECT GBabatGroupID, BGCode, BGName FROM BabatGroup ORDER BY BGCode
END
GO
CREATE PROCEDURE usp_BabatGroupUpdate
    @GBabatGroupID uniqueidentifier,
    @BGCode nvarchar(10),
    @BGName nvarchar(200)
AS
BEGIN
    UPDATE BabatGroup SET BGCode = @BGCode, BGName = @BGName WHERE GBabatGroupID = @GBabatGroupID
END
GO
-- A group that still has reasons stays.
CREATE PROCEDURE usp_BabatGroupDelete
    @GBabatGroupID uniqueidentifier
AS
BEGIN
    IF EXISTS (SELECT 1 FROM Babat WHERE GBabatGroupID = @GBabatGroupID)
        RAISERROR (N'این گروه دارای بابت است و حذف نمی شود', 16, 1)
    ELSE
        DELETE FROM BabatGroup WHERE GBabatGroupID = @GBabatGroupID
END
GO

-- BabatDAL
CREATE PROCEDURE usp_BabatInsert
    @GBabatGroupID uniqueidentifier,
    @BabatCode nvarchar(20),
    @BabatName nvarchar(200),
    @IsActiv bit,
    @CreatedBy uniqueidentifier,
    @CreatedDate nvarchar(20),
    @LastUpdatedBy uniqueidentifier,
    @LastUpdatedDate nvarchar(20)
AS
BEGIN
    DECLARE @GBabatID uniqueidentifier
    SET @GBabatID = NEWID()
    INSERT INTO Babat (GBabatID, GBabatGroupID, BabatCode, BabatName, IsActiv, CreatedBy, CreatedDate, LastUpdatedBy, LastUpdatedDate)
    VALUES (@GBabatID, @GBabatGroupID, @BabatCode, @BabatName, @IsActiv, @CreatedBy, @CreatedDate, @LastUpdatedBy, @LastUpdatedDate)
    SELECT @GBabatID AS GBabatID
END
GO
CREATE PROCEDURE usp_BabatUpdate
    @GBabatID uniqueidentifier,
    @GBabatGroupID uniqueidentifier,
    @BabatCode nvarchar(20),
    @BabatName nvarchar(200),
    @IsActiv bit,
    @CreatedBy uniqueidentifier,
    @CreatedDate nvarchar(20),
    @LastUpdatedBy uniqueidentifier,
    @LastUpdatedDate nvarchar(20)
AS
BEGIN
    UPDATE Babat SET GBabatGroupID = @GBabatGroupID, BabatCode = @BabatCode, BabatName = @BabatName, IsActiv = @IsActiv, CreatedBy = @CreatedBy,
        CreatedDate = @CreatedDate, LastUpdatedBy = @LastUpdatedBy, LastUpdatedDate = @LastUpdatedDate
    WHERE GBabatID = @GBabatID
END
GO

-- BabatCodingDAL: an empty fixed detail ledger is stored as none.
CREATE PROCEDURE usp_BabatCodingInsert
    @GBabatID uniqueidentifier,
    @GFormsID uniqueidentifier,
    @StartDate nvarchar(10),
    @GAccID uniqueidentifier,
    @Tafzil4 int,
    @Tafzil5 int,
    @Tafzil6 int,
    @GSubDetailID4 uniqueidentifier,
    @GSubDetailID5 uniqueidentifier,
    @GSubDetailID6 uniqueidentifier
AS
BEGIN
    DECLARE @GBabatCodingID uniqueidentifier
    SET @GBabatCodingID = NEWID()
    INSERT INTO BabatCoding (GBabatCodingID, GBabatID, GFormsID, StartDate, GAccID, Tafzil4, Tafzil5, Tafzil6, GSubDetailID4, GSubDetailID5, GSubDetailID6)
    VALUES (@GBabatCodingID, @GBabatID, NULLIF(@GFormsID, '00000000-0000-0000-0000-000000000000'), @StartDate,
        NULLIF(@GAccID, '00000000-0000-0000-0000-000000000000'), @Tafzil4, @Tafzil5, @Tafzil6,
        NULLIF(@GSubDetailID4, '00000000-0000-0000-0000-000000000000'), NULLIF(@GSubDetailID5, '00000000-0000-0000-0000-000000000000'),
        NULLIF(@GSubDetailID6, '00000000-0000-0000-0000-000000000000'))
    SELECT @GBabatCodingID AS GBabatCodingID
END
GO
CREATE PROCEDURE usp_BabatCodingUpdate
    @GBabatCodingID uniqueidentifier,
    @GBabatID uniqueidentifier,
    @GFormsID uniqueidentifier,
    @StartDate nvarchar(10),
    @GAccID uniqueidentifier,
    @Tafzil4 int,
    @Tafzil5 int,
    @Tafzil6 int,
    @GSubDetailID4 uniqueidentifier,
    @GSubDetailID5 uniqueidentifier,
    @GSubDetailID6 uniqueidentifier
AS
BEGIN
    UPDATE BabatCoding SET GBabatID = @GBabatID, GFormsID = NULLIF(@GFormsID, '00000000-0000-0000-0000-000000000000'), StartDate = @StartDate,
        GAccID = NULLIF(@GAccID, '00000000-0000-0000-0000-000000000000'), Tafzil4 = @Tafzil4, Tafzil5 = @Tafzil5, Tafzil6 = @Tafzil6,
        GSubDetailID4 = NULLIF(@GSubDetailID4, '00000000-0000-0000-0000-000000000000'),
        GSubDetailID5 = NULLIF(@GSubDetailID5, '00000000-0000-0000-0000-000000000000'),
        GSubDetailID6 = NULLIF(@GSubDetailID6, '00000000-0000-0000-0000-000000000000')
    WHERE GBabatCodingID = @GBabatCodingID
END
GO

-- FormsToBabatDAL
CREATE PROCEDURE usp_FormsToBabatInsert
    @GFormsID uniqueidentifier,
    @GBabatID uniqueidentifier
AS
BEGIN
    DECLARE @GFormsToBabatID uniqueidentifier
    SET @GFormsToBabatID = NEWID()
    INSERT INTO FormsToBabat (GFormsToBabatID, GFormsID, GBabatID) VALUES (@GFormsToBabatID, @GFormsID, @GBabatID)
    SELECT @GFormsToBabatID AS GFormsToBabatID
END
GO

-- UserToBabatDAL: every user with their link to the reason (none when not linked); without a
-- reason, every user with each of their links.
CREATE PROCEDURE usp_UserToBabatInsert
    @GBabatID uniqueidentifier,
    @GuCode uniqueidentifier
AS
BEGIN
    DECLARE @GUserToBabatID uniqueidentifier
    SET @GUserToBabatID = NEWID()
    INSERT INTO UserToBabat (GUserToBabatID, GBabatID, GuCode) VALUES (@GUserToBabatID, @GBabatID, @GuCode)
    SELECT @GUserToBabatID AS GUserToBabatID
END
GO
CREATE PROCEDURE usp_UserToBabatSelectAll
    @GBabatID uniqueidentifier = NULL
AS
BEGIN
    SELECT UB.GUserToBabatID, UB.GBabatID, U.GuCode, U.uName, U.uTitle
    FROM TUA_User AS U
        LEFT OUTER JOIN UserToBabat AS UB ON UB.GuCode = U.GuCode AND (@GBabatID IS NULL OR UB.GBabatID = @GBabatID)
    ORDER BY U.uName
END
GO
CREATE PROCEDURE usp_UserToBabatDelete
    @GUserToBabatID uniqueidentifier
AS
BEGIN
    DELETE FROM UserToBabat WHERE GUserToBabatID = @GUserToBabatID
END
GO
