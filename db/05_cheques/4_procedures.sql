-- Area 5 (cheques): the stored procedures of ChkdDAL, TransChkdDAL, TransChkdMasterDAL,
-- CheckDetailDAL, CheckTypeDAL, DastehCheckDAL, ChkpPassDAL, ChkpEbtalDAL, BankToCashChkpDAL,
-- KasrDetailDAL. Insert procedures whose result the DAL reads as a Guid select the new row's key.

-- ChkdDAL.InsertorUpdate: the caller gives the key; an existing cheque is overwritten.
CREATE PROCEDURE stp_tblChkdInsert
    @GChkdID uniqueidentifier, @CheckNo nvarchar(50), @SarDate nvarchar(10), @CheckPrice decimal(18, 2),
    @CheckFor nvarchar(200), @CheckSubject nvarchar(500), @DaryaftDate nvarchar(10), @CashDate nvarchar(10),
    @LockDate nvarchar(10), @GOperID uniqueidentifier, @OperKind tinyint, @CheckStatus nvarchar(50),
    @HesabNo nvarchar(50), @BranchName nvarchar(200), @GCashID uniqueidentifier, @GParID uniqueidentifier,
    @GDarJarID uniqueidentifier, @DarJarDate nvarchar(10), @BackNumber nvarchar(50), @GAccountID uniqueidentifier,
    @VosolDate nvarchar(10), @GSubDetailId_Dar uniqueidentifier, @GSubDetailId5_Dar uniqueidentifier,
    @GSubDetailId6_Dar uniqueidentifier, @GSubDetailId_Par uniqueidentifier, @GCompanyID uniqueidentifier,
    @DaryaftTypeCode tinyint, @OwnerNationalId nvarchar(20), @OwnerChkdType nvarchar(50), @ChkdBabat nvarchar(200),
    @OwnerMantaghe nvarchar(50), @IsRegSayad bit, @SayadDate nvarchar(10), @SayadDesc nvarchar(500),
    @SayadPeygiriNo nvarchar(50)
AS
BEGIN
    IF EXISTS (SELECT 1 FROM tblChkd WHERE GChkdID = @GChkdID)
        UPDATE tblChkd SET CheckNo = @CheckNo, SarDate = @SarDate, CheckPrice = @CheckPrice, CheckFor = @CheckFor,
            CheckSubject = @CheckSubject, DaryaftDate = @DaryaftDate, CashDate = @CashDate, LockDate = @LockDate,
            GOperID = @GOperID, OperKind = @OperKind, CheckStatus = @CheckStatus, HesabNo = @HesabNo,
            BranchName = @BranchName, GCashID = @GCashID, GParID = @GParID, GDarJarID = @GDarJarID,
            DarJarDate = @DarJarDate, BackNumber = @BackNumber, GAccountId = @GAccountID, VosolDate = @VosolDate,
            GSubDetailId_Dar = @GSubDetailId_Dar, GSubDetailId5_Dar = @GSubDetailId5_Dar,
            GSubDetailId6_Dar = @GSubDetailId6_Dar, GSubDetailId_Par = @GSubDetailId_Par, GCompanyID = @GCompanyID,
            DaryaftTypeCode = @DaryaftTypeCode, OwnerNationalId = @OwnerNationalId, OwnerChkdType = @OwnerChkdType,
            ChkdBabat = @ChkdBabat, OwnerMantaghe = @OwnerMantaghe, IsRegSayad = @IsRegSayad, SayadDate = @SayadDate,
            SayadDesc = @SayadDesc, SayadPeygiriNo = @SayadPeygiriNo
        WHERE GChkdID = @GChkdID
    ELSE
        INSERT INTO tblChkd (GChkdID, CheckNo, SarDate, OrginalSarDate, CheckPrice, CheckFor, CheckSubject, DaryaftDate,
            CashDate, LockDate, GOperID, OperKind, CheckStatus, HesabNo, BranchName, GCashID, GParID, GDarJarID, DarJarDate,
            BackNumber, GAccountId, VosolDate, GSubDetailId_Dar, GSubDetailId5_Dar, GSubDetailId6_Dar, GSubDetailId_Par,
            GCompanyID, DaryaftTypeCode, OwnerNationalId, OwnerChkdType, ChkdBabat, OwnerMantaghe, IsRegSayad, SayadDate,
            SayadDesc, SayadPeygiriNo)
        VALUES (@GChkdID, @CheckNo, @SarDate, @SarDate, @CheckPrice, @CheckFor, @CheckSubject, @DaryaftDate,
            @CashDate, @LockDate, @GOperID, @OperKind, @CheckStatus, @HesabNo, @BranchName, @GCashID, @GParID, @GDarJarID,
            @DarJarDate, @BackNumber, @GAccountID, @VosolDate, @GSubDetailId_Dar, @GSubDetailId5_Dar, @GSubDetailId6_Dar,
            @GSubDetailId_Par, @GCompanyID, @DaryaftTypeCode, @OwnerNationalId, @OwnerChkdType, @ChkdBabat, @OwnerMantaghe,
            @IsRegSayad, @SayadDate, @SayadDesc, @SayadPeygiriNo)
END
GO
-- ChkdDAL.Update: every column the form edits; GCompanyID, the registry and status dates stay.
CREATE PROCEDURE usp_tblChkdUpdate
    @GChkdID uniqueidentifier, @CheckNo nvarchar(50), @SarDate nvarchar(10), @CheckPrice decimal(18, 2),
    @CheckFor nvarchar(200), @CheckSubject nvarchar(500), @DaryaftDate nvarchar(10), @GOperID uniqueidentifier,
    @OperKind tinyint, @CheckStatus nvarchar(50), @HesabNo nvarchar(50), @BranchName nvarchar(200),
    @GCashID uniqueidentifier, @GParID uniqueidentifier, @GDarJarID uniqueidentifier, @DarJarDate nvarchar(10),
    @BackNumber nvarchar(50), @GAccountID uniqueidentifier, @VosolDate nvarchar(10), @GSubDetailId_Dar uniqueidentifier,
    @GSubDetailID5_Dar uniqueidentifier, @GSubDetailID6_Dar uniqueidentifier, @GSubDetailId_Par uniqueidentifier,
    @DaryaftTypeCode tinyint, @OwnerNationalId nvarchar(20), @OwnerChkdType nvarchar(50), @ChkdBabat nvarchar(200),
    @OwnerMantaghe nvarchar(50)
AS
BEGIN
    UPDATE tblChkd SET CheckNo = @CheckNo, SarDate = @SarDate, CheckPrice = @CheckPrice, CheckFor = @CheckFor,
        CheckSubject = @CheckSubject, DaryaftDate = @DaryaftDate, GOperID = @GOperID, OperKind = @OperKind,
        CheckStatus = @CheckStatus, HesabNo = @HesabNo, BranchName = @BranchName, GCashID = @GCashID, GParID = @GParID,
        GDarJarID = @GDarJarID, DarJarDate = @DarJarDate, BackNumber = @BackNumber, GAccountId = @GAccountID,
        VosolDate = @VosolDate, GSubDetailId_Dar = @GSubDetailId_Dar, GSubDetailId5_Dar = @GSubDetailID5_Dar,
        GSubDetailId6_Dar = @GSubDetailID6_Dar, GSubDetailId_Par = @GSubDetailId_Par, DaryaftTypeCode = @DaryaftTypeCode,
        OwnerNationalId = @OwnerNationalId, OwnerChkdType = @OwnerChkdType, ChkdBabat = @ChkdBabat,
        OwnerMantaghe = @OwnerMantaghe
    WHERE GChkdID = @GChkdID
END
GO
-- ChkdDAL.SelectAll_Kharj: the cheques spent by one payment document (its operation documents
-- carry GParID) in operations of the given kind, with each operation's RowId.
CREATE PROCEDURE usp_tblChkdSelectAll_Kharj
    @GParId uniqueidentifier,
    @OperKind tinyint
AS
BEGIN
    SELECT V.*, ISNULL(Trns.MaxRowId, 0) AS MaxRowId, Ts.RowId
    FROM View_Chkd AS V
        INNER JOIN tblTransChkd AS Ts ON V.GChkdID = Ts.GChkdID
        INNER JOIN TransChkdMaster AS M ON Ts.GTransChkdMasterId = M.GTransChkdMasterId
        OUTER APPLY (SELECT MAX(RowId) AS MaxRowId FROM tblTransChkd WHERE GChkdID = V.GChkdID) AS Trns
    WHERE M.GParID = @GParId AND Ts.OperKind = @OperKind
    ORDER BY V.SarDate
END
GO
-- TransChkdDAL.Insert: records one operation on a cheque and carries its status, deposit and
-- collection dates and bank account onto the cheque; returns the operation's key.
CREATE PROCEDURE stp_tblTransChkd
    @GTransID uniqueidentifier = NULL, @RowId int, @GOperId uniqueidentifier, @GChkdID uniqueidentifier,
    @TransDate nvarchar(10), @OperKind tinyint, @Description nvarchar(500), @GBankId uniqueidentifier,
    @GCashId uniqueidentifier, @GSrcCashId uniqueidentifier, @TransNo nvarchar(20), @FinancialYear int,
    @CheckStatus nvarchar(50), @GTransChkdMasterId uniqueidentifier, @DarJarDate nvarchar(10), @VosolDate nvarchar(10),
    @GAccountId uniqueidentifier, @GCompanyID uniqueidentifier, @GSubDetailID_Par uniqueidentifier
AS
BEGIN
    IF @GTransID IS NULL
        SET @GTransID = NEWID()
    INSERT INTO tblTransChkd (GTransID, RowId, GOperId, GChkdID, TransDate, OperKind, Description, GBankId, GCashId,
        GSrcCashId, TransNo, FinancialYear, CheckStatus, TransChkdMasterId, GTransChkdMasterId, GCompanyID, GSubDetailID_Par)
    VALUES (@GTransID, @RowId, @GOperId, @GChkdID, @TransDate, @OperKind, @Description, @GBankId, @GCashId,
        @GSrcCashId, @TransNo, @FinancialYear, @CheckStatus,
        (SELECT TransChkdMasterId FROM TransChkdMaster WHERE GTransChkdMasterId = @GTransChkdMasterId),
        @GTransChkdMasterId, @GCompanyID, @GSubDetailID_Par)
    UPDATE tblChkd SET CheckStatus = @CheckStatus, DarJarDate = @DarJarDate, VosolDate = @VosolDate, GAccountId = @GAccountId
    WHERE GChkdID = @GChkdID
    SELECT @GTransID AS GTransID
END
GO
-- TransChkdMasterDAL
CREATE PROCEDURE usp_TransChkdMasterInsert
    @TransChkdNo nvarchar(20), @TransDate nvarchar(10), @OperKind tinyint, @Description nvarchar(500),
    @GBankId uniqueidentifier, @GCashId uniqueidentifier, @GSrcCashId uniqueidentifier, @FinancialYear int,
    @GCompanyID uniqueidentifier, @GReturnToCustomerAccId uniqueidentifier, @GReturnToCustomerTafzilId5 uniqueidentifier,
    @GReturnToCustomerTafzilId6 uniqueidentifier, @GVakhastCustomerAccId uniqueidentifier,
    @GVakhastCustomerTafzilId5 uniqueidentifier, @GVakhastCustomerTafzilId6 uniqueidentifier, @GParID uniqueidentifier
AS
BEGIN
    DECLARE @GTransChkdMasterId uniqueidentifier
    SET @GTransChkdMasterId = NEWID()
    INSERT INTO TransChkdMaster (GTransChkdMasterId, TransChkdNo, TransDate, OperKind, Description, GBankId, GCashId,
        GSrcCashId, FinancialYear, GCompanyID, GReturnToCustomerAccId, GReturnToCustomerTafzilId5, GReturnToCustomerTafzilId6,
        GVakhastCustomerAccId, GVakhastCustomerTafzilId5, GVakhastCustomerTafzilId6, GParID)
    VALUES (@GTransChkdMasterId, @TransChkdNo, @TransDate, @OperKind, @Description, @GBankId, @GCashId,
        @GSrcCashId, @FinancialYear, @GCompanyID, @GReturnToCustomerAccId, @GReturnToCustomerTafzilId5, @GReturnToCustomerTafzilId6,
        @GVakhastCustomerAccId, @GVakhastCustomerTafzilId5, @GVakhastCustomerTafzilId6, @GParID)
    SELECT @GTransChkdMasterId AS GTransChkdMasterId
END
GO
CREATE PROCEDURE usp_TransChkdMasterUpdate
    @GTransChkdMasterId uniqueidentifier, @TransChkdNo nvarchar(20), @TransDate nvarchar(10), @OperKind tinyint,
    @Description nvarchar(500), @GBankId uniqueidentifier, @GCashId uniqueidentifier, @GSrcCashId uniqueidentifier,
    @FinancialYear int, @GReturnToCustomerAccId uniqueidentifier, @GReturnToCustomerTafzilId5 uniqueidentifier,
    @GReturnToCustomerTafzilId6 uniqueidentifier, @GVakhastCustomerAccId uniqueidentifier,
    @GVakhastCustomerTafzilId5 uniqueidentifier, @GVakhastCustomerTafzilId6 uniqueidentifier, @GParID uniqueidentifier
AS
BEGIN
    UPDATE TransChkdMaster SET TransChkdNo = @TransChkdNo, TransDate = @TransDate, OperKind = @OperKind,
        Description = @Description, GBankId = @GBankId, GCashId = @GCashId, GSrcCashId = @GSrcCashId,
        FinancialYear = @FinancialYear, GReturnToCustomerAccId = @GReturnToCustomerAccId,
        GReturnToCustomerTafzilId5 = @GReturnToCustomerTafzilId5, GReturnToCustomerTafzilId6 = @GReturnToCustomerTafzilId6,
        GVakhastCustomerAccId = @GVakhastCustomerAccId, GVakhastCustomerTafzilId5 = @GVakhastCustomerTafzilId5,
        GVakhastCustomerTafzilId6 = @GVakhastCustomerTafzilId6, GParID = @GParID
    WHERE GTransChkdMasterId = @GTransChkdMasterId
END
GO
-- CheckDetailDAL
CREATE PROCEDURE usp_tblcheckDetailInsert
    @GCheckId uniqueidentifier, @CheckSerial bigint, @GAccountId uniqueidentifier, @CheckDate nvarchar(10),
    @CheckPrice decimal(18, 2), @CheckFor nvarchar(200), @CheckSubject nvarchar(500), @CheckStatus nvarchar(2),
    @GSanadradID uniqueidentifier, @GOperID uniqueidentifier, @OperKind tinyint, @GPassID uniqueidentifier,
    @GEbtalID uniqueidentifier, @GCurrencyTypeID uniqueidentifier, @CurrencyPrice decimal(18, 4),
    @CurrencyRate decimal(18, 4), @GCompanyID uniqueidentifier, @CreateManualy bit = 0,
    @NationalId nvarchar(20) = '', @SayadNo nvarchar(50) = ''
AS
BEGIN
    DECLARE @GSerialId uniqueidentifier
    SET @GSerialId = NEWID()
    INSERT INTO tblCheckDetail (GSerialId, GCheckId, CheckSerial, GAccountId, CheckDate, CheckPrice, CheckFor, CheckSubject,
        CheckStatus, GSanadradID, GOperID, OperKind, GPassID, GEbtalID, GCurrencyTypeID, CurrencyPrice, CurrencyRate,
        GCompanyID, CreateManualy, NationalId, SayadNo)
    VALUES (@GSerialId, @GCheckId, @CheckSerial, @GAccountId, @CheckDate, @CheckPrice, @CheckFor, @CheckSubject,
        @CheckStatus, @GSanadradID, @GOperID, @OperKind, @GPassID, @GEbtalID, @GCurrencyTypeID, @CurrencyPrice, @CurrencyRate,
        @GCompanyID, @CreateManualy, @NationalId, @SayadNo)
    SELECT @GSerialId AS GSerialId
END
GO
CREATE PROCEDURE usp_checkDetailUpdate
    @GSerialId uniqueidentifier, @GCheckId uniqueidentifier, @CheckSerial bigint, @GAccountId uniqueidentifier,
    @CheckDate nvarchar(10), @CheckPrice decimal(18, 2), @CheckFor nvarchar(200), @CheckSubject nvarchar(500),
    @CheckStatus nvarchar(2), @GSanadradID uniqueidentifier, @GOperID uniqueidentifier, @OperKind tinyint,
    @GPassID uniqueidentifier, @GEbtalID uniqueidentifier, @GCurrencyTypeID uniqueidentifier,
    @CurrencyPrice decimal(18, 4), @CurrencyRate decimal(18, 4), @PardakhtTypeCode tinyint,
    @GSubDetailID uniqueidentifier, @GSubDetailID5 uniqueidentifier, @GSubDetailID6 uniqueidentifier,
    @GPassSubDetailID5 uniqueidentifier, @GPassSubDetailID6 uniqueidentifier, @NationalId nvarchar(20),
    @SayadNo nvarchar(50)
AS
BEGIN
    UPDATE tblCheckDetail SET GCheckId = @GCheckId, CheckSerial = @CheckSerial, GAccountId = @GAccountId,
        CheckDate = @CheckDate, CheckPrice = @CheckPrice, CheckFor = @CheckFor, CheckSubject = @CheckSubject,
        CheckStatus = @CheckStatus, GSanadradID = @GSanadradID, GOperID = @GOperID, OperKind = @OperKind,
        GPassID = @GPassID, GEbtalID = @GEbtalID, GCurrencyTypeID = @GCurrencyTypeID, CurrencyPrice = @CurrencyPrice,
        CurrencyRate = @CurrencyRate, PardakhtTypeCode = @PardakhtTypeCode, GSubDetailID = @GSubDetailID,
        GSubDetailID5 = @GSubDetailID5, GSubDetailID6 = @GSubDetailID6, GPassSubDetailID5 = @GPassSubDetailID5,
        GPassSubDetailID6 = @GPassSubDetailID6, NationalId = @NationalId, SayadNo = @SayadNo
    WHERE GSerialId = @GSerialId
END
GO
-- CheckTypeDAL
CREATE PROCEDURE usp_tblCheckTypeInsert
    @CheckName nvarchar(100), @CheckNo tinyint, @Description nvarchar(500), @GCompanyID uniqueidentifier
AS
BEGIN
    DECLARE @GCheckType uniqueidentifier
    SET @GCheckType = NEWID()
    INSERT INTO tblCheckType (GCheckType, CheckName, CheckNo, Description, GCompanyID)
    VALUES (@GCheckType, @CheckName, @CheckNo, @Description, @GCompanyID)
    SELECT @GCheckType AS GCheckType
END
GO
CREATE PROCEDURE usp_tblCheckTypeSelect
    @CheckType tinyint
AS
BEGIN
    SELECT CheckType, CheckName, CheckNo, Description FROM tblCheckType WHERE CheckType = @CheckType
END
GO
CREATE PROCEDURE usp_tblCheckTypeSelectAll
AS
BEGIN
    SELECT CheckType, CheckName, CheckNo, Description FROM tblCheckType ORDER BY CheckType
END
GO
CREATE PROCEDURE usp_tblCheckTypeUpdate
    @CheckType tinyint, @CheckName nvarchar(100), @CheckNo tinyint, @Description nvarchar(500)
AS
BEGIN
    UPDATE tblCheckType SET CheckName = @CheckName, CheckNo = @CheckNo, Description = @Description
    WHERE CheckType = @CheckType
END
GO
CREATE PROCEDURE usp_tblCheckTypeDelete
    @CheckType tinyint
AS
BEGIN
    DELETE FROM tblCheckType WHERE CheckType = @CheckType
END
GO
-- DastehCheckDAL
CREATE PROCEDURE usp_tblDastehCheckInsert
    @GAccountId uniqueidentifier, @DasteCheckType tinyint, @CreateDate nvarchar(10), @CheckType tinyint,
    @SerialFrom bigint, @SerialTo bigint, @Description nvarchar(500), @GCompanyID uniqueidentifier
AS
BEGIN
    DECLARE @GCheckId uniqueidentifier
    SET @GCheckId = NEWID()
    INSERT INTO tblDastehCheck (GCheckId, GAccountId, CreateDate, DasteCheckType, CheckType, SerialFrom, SerialTo, Description, GCompanyID)
    VALUES (@GCheckId, @GAccountId, @CreateDate, @DasteCheckType, @CheckType, @SerialFrom, @SerialTo, @Description, @GCompanyID)
    SELECT @GCheckId AS GCheckId
END
GO
-- The last serial of the account's cheque books (the next book starts after it); no row when the
-- account has no book.
CREATE PROCEDURE usp_tblDastehCheckSelectByAccountIdTop
    @GAccountId uniqueidentifier
AS
BEGIN
    SELECT TOP 1 SerialTo FROM tblDastehCheck WHERE GAccountId = @GAccountId ORDER BY SerialTo DESC
END
GO
-- ChkpPassDAL
CREATE PROCEDURE usp_tblChkpPassInsert
    @PassDate nvarchar(10), @GSerialID uniqueidentifier, @Description nvarchar(500), @GCompanyID uniqueidentifier,
    @ChkpTamin int, @GTaminAccId uniqueidentifier, @GTaminSubDetailId4 uniqueidentifier,
    @GTaminSubDetailId5 uniqueidentifier, @GTaminSubDetailId6 uniqueidentifier, @Chkp56 bit
AS
BEGIN
    DECLARE @GPassID uniqueidentifier
    SET @GPassID = NEWID()
    INSERT INTO tblChkpPass (GPassID, PassDate, GSerialID, Description, GCompanyID, ChkpTamin, GTaminAccId,
        GTaminSubDetailId4, GTaminSubDetailId5, GTaminSubDetailId6, Chkp56)
    VALUES (@GPassID, @PassDate, @GSerialID, @Description, @GCompanyID, @ChkpTamin, @GTaminAccId,
        @GTaminSubDetailId4, @GTaminSubDetailId5, @GTaminSubDetailId6, @Chkp56)
    SELECT @GPassID AS GPassID
END
GO
CREATE PROCEDURE usp_tblChkpPassUpdate
    @GPassID uniqueidentifier, @PassDate nvarchar(10), @GSerialID uniqueidentifier, @Description nvarchar(500),
    @ChkpTamin int, @GTaminAccId uniqueidentifier, @GTaminSubDetailId4 uniqueidentifier,
    @GTaminSubDetailId5 uniqueidentifier, @GTaminSubDetailId6 uniqueidentifier, @Chkp56 bit
AS
BEGIN
    UPDATE tblChkpPass SET PassDate = @PassDate, GSerialID = @GSerialID, Description = @Description,
        ChkpTamin = @ChkpTamin, GTaminAccId = @GTaminAccId, GTaminSubDetailId4 = @GTaminSubDetailId4,
        GTaminSubDetailId5 = @GTaminSubDetailId5, GTaminSubDetailId6 = @GTaminSubDetailId6, Chkp56 = @Chkp56
    WHERE GPassID = @GPassID
END
GO
-- ChkpEbtalDAL.EbtalChkp: records the voiding of a cheque (a new key when GEbtalID is empty or
-- unknown, otherwise the existing voiding is edited), links the cheque to it and returns its key.
CREATE PROCEDURE usp_tblChkpEbtal
    @EbtalDate nvarchar(10), @GSerialID uniqueidentifier, @Description nvarchar(500), @GEbtalID uniqueidentifier,
    @GCompanyID uniqueidentifier, @GSubDetailID5 uniqueidentifier, @GSubDetailID6 uniqueidentifier,
    @GParAccID uniqueidentifier, @GParSubDetailId4 uniqueidentifier, @GParSubDetailId5 uniqueidentifier,
    @GParSubDetailId6 uniqueidentifier
AS
BEGIN
    IF @GEbtalID IS NOT NULL AND EXISTS (SELECT 1 FROM tblChkpEbtal WHERE GEbtalID = @GEbtalID)
        UPDATE tblChkpEbtal SET EbtalDate = @EbtalDate, GSerialID = @GSerialID, Description = @Description,
            GSubDetailID5 = @GSubDetailID5, GSubDetailID6 = @GSubDetailID6, GParAccId = @GParAccID,
            GParSubdetail4 = @GParSubDetailId4, GParSubdetail5 = @GParSubDetailId5, GParSubdetail6 = @GParSubDetailId6
        WHERE GEbtalID = @GEbtalID
    ELSE
    BEGIN
        SET @GEbtalID = NEWID()
        INSERT INTO tblChkpEbtal (GEbtalID, EbtalDate, GSerialID, Description, GCompanyID, GSubDetailID5, GSubDetailID6,
            GParAccId, GParSubdetail4, GParSubdetail5, GParSubdetail6)
        VALUES (@GEbtalID, @EbtalDate, @GSerialID, @Description, @GCompanyID, @GSubDetailID5, @GSubDetailID6,
            @GParAccID, @GParSubDetailId4, @GParSubDetailId5, @GParSubDetailId6)
    END
    UPDATE tblCheckDetail SET GEbtalID = @GEbtalID WHERE GSerialId = @GSerialID
    SELECT @GEbtalID AS GEbtalID
END
GO
-- BankToCashChkpDAL
CREATE PROCEDURE usp_tblBankToCashChkpInsert
    @BankToCashDate nvarchar(10), @GSerialID uniqueidentifier, @Description nvarchar(500), @GCashID uniqueidentifier,
    @GCompanyID uniqueidentifier
AS
BEGIN
    DECLARE @GBankToCashID uniqueidentifier
    SET @GBankToCashID = NEWID()
    INSERT INTO tblBankToCashChkp (GBankToCashID, BankToCashDate, GSerialID, Description, GCashID, GCompanyID)
    VALUES (@GBankToCashID, @BankToCashDate, @GSerialID, @Description, @GCashID, @GCompanyID)
    SELECT @GBankToCashID AS GBankToCashID
END
GO
CREATE PROCEDURE usp_tblBankToCashChkpUpdate
    @GBankToCashID uniqueidentifier, @BankToCashDate nvarchar(10), @GSerialID uniqueidentifier,
    @Description nvarchar(500), @GCashID uniqueidentifier
AS
BEGIN
    UPDATE tblBankToCashChkp SET BankToCashDate = @BankToCashDate, GSerialID = @GSerialID, Description = @Description,
        GCashID = @GCashID
    WHERE GBankToCashID = @GBankToCashID
END
GO
-- KasrDetailDAL
CREATE PROCEDURE usp_KasrDetailInsert
    @GPardakhtDaryaftID uniqueidentifier, @OperKindID int, @GAccID uniqueidentifier, @GTafzilID uniqueidentifier,
    @GTafzilID5 uniqueidentifier, @GTafzilID6 uniqueidentifier, @Price decimal(18, 2), @GCurrencyTypeID uniqueidentifier,
    @CurrencyPrice decimal(18, 4), @CurrencyRate decimal(18, 4), @Description nvarchar(500), @GCompanyID uniqueidentifier
AS
BEGIN
    DECLARE @GKasrDetailID uniqueidentifier
    SET @GKasrDetailID = NEWID()
    INSERT INTO KasrDetail (GKasrDetailID, GPardakhtDaryaftID, OperKindID, GAccID, GTafzilID, GTafzilID5, GTafzilID6,
        Price, GCurrencyTypeID, CurrencyPrice, CurrencyRate, Description, GCompanyID)
    VALUES (@GKasrDetailID, @GPardakhtDaryaftID, @OperKindID, @GAccID, @GTafzilID, @GTafzilID5, @GTafzilID6,
        @Price, @GCurrencyTypeID, @CurrencyPrice, @CurrencyRate, @Description, @GCompanyID)
    SELECT @GKasrDetailID AS GKasrDetailID
END
GO
CREATE PROCEDURE usp_KasrDetailUpdate
    @GKasrDetailID uniqueidentifier, @GPardakhtDaryaftID uniqueidentifier, @OperKindID int, @GAccID uniqueidentifier,
    @GTafzilID uniqueidentifier, @GTafzilID5 uniqueidentifier, @GTafzilID6 uniqueidentifier, @Price decimal(18, 2),
    @GCurrencyTypeID uniqueidentifier, @CurrencyPrice decimal(18, 4), @CurrencyRate decimal(18, 4), @Description nvarchar(500)
AS
BEGIN
    UPDATE KasrDetail SET GPardakhtDaryaftID = @GPardakhtDaryaftID, OperKindID = @OperKindID, GAccID = @GAccID,
        GTafzilID = @GTafzilID, GTafzilID5 = @GTafzilID5, GTafzilID6 = @GTafzilID6, Price = @Price,
        GCurrencyTypeID = @GCurrencyTypeID, CurrencyPrice = @CurrencyPrice, CurrencyRate = @CurrencyRate,
        Description = @Description
    WHERE GKasrDetailID = @GKasrDetailID
END
GO
