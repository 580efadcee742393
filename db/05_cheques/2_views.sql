-- Area 5 (cheques): ChkdDAL, CheckDetailDAL, DastehCheckDAL, ChkpPassDAL, ChkpEbtalDAL,
-- TransChkdMasterDAL, KasrDetailDAL.

-- A cheque received with its cash box, bank account and detail-ledger codes and names. GAccID is
-- the cash box's account (the mapper reads it for the cash box and the bank account alike).
CREATE VIEW View_Chkd AS
SELECT Ck.ChkdID, Ck.GChkdID, Ck.CheckNo, Ck.SarDate, Ck.OrginalSarDate, Ck.CheckPrice, Ck.CheckFor, Ck.CheckSubject,
    Ck.DaryaftDate, Ck.GOperID, Ck.OperKind, Ck.DaryaftTypeCode, Ck.CheckStatus, Ck.HesabNo, Ck.BackNumber, Ck.BranchName,
    Ck.DarJarDate, Ck.VosolDate, Ck.NaghdDate, Ck.VakhastFromBankDate, Ck.VakhastFromCustomerDate, Ck.ReturnToCustomerDate,
    Ck.ReturnFromCustomerDate, Ck.CashDate, Ck.LockDate,
    Ck.GSubDetailId_Dar, SdtlD4.SubDetailCode AS SubDetailCode_Dar, SdtlD4.SubDetailName AS SubDetailName_Dar,
    Ck.GSubDetailId5_Dar, SdtlD5.SubDetailCode AS SubDetailCode5_Dar, SdtlD5.SubDetailName AS SubDetailName5_Dar,
    Ck.GSubDetailId6_Dar, SdtlD6.SubDetailCode AS SubDetailCode6_Dar, SdtlD6.SubDetailName AS SubDetailName6_Dar,
    Ck.GSubDetailId_Par, SdtlP.SubDetailCode AS SubDetailCode_Par, SdtlP.SubDetailName AS SubDetailName_Par,
    Ck.GCashID, Csh.CashName, Csh.GAccID, Csh.GAccDarID, Csh.GTafzilID, Csh.GTafzilID5, Csh.GTafzilID6,
    Csh.GDarTafzilID, Csh.GDarTafzilID5, Csh.GDarTafzilID6, Csh.GAccVakhId, Csh.GVakhTafzilId, Csh.GVakhTafzilId5, Csh.GVakhTafzilId6,
    Ck.GParID, Ck.GDarJarID, Ck.GAccountId, Acn.AccountNo, Acn.AccountName, Acn.GAccID AS GAccountNoAccID,
    Acn.GAccSubDetailID4, Acn.GAccSubDetailID5, Acn.GAccSubDetailID6, Acn.GBankID, Acn.GBankSubDetailID4,
    Acn.GBankSubDetailID5, Acn.GBankSubDetailID6, Acn.GDarjID, Acn.GDarjSubDetailID4, Acn.GDarjSubDetailID5,
    Acn.GDarjSubDetailID6, Acn.BankTypeId,
    Ck.IsRegSayad, Ck.SayadDate, Ck.SayadPeygiriNo, Ck.SayadDesc, Ck.OwnerNationalId, Ck.OwnerMantaghe, Ck.OwnerChkdType,
    Ck.ChkdBabat, Ck.ReturnToCustomerTasvie, Ck.GCompanyID
FROM tblChkd AS Ck
    LEFT OUTER JOIN Cash AS Csh ON Ck.GCashID = Csh.GCashID
    LEFT OUTER JOIN tblAccountNo AS Acn ON Ck.GAccountId = Acn.GAccountId
    LEFT OUTER JOIN tblSubDetailGroup AS SdtlD4 ON Ck.GSubDetailId_Dar = SdtlD4.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS SdtlD5 ON Ck.GSubDetailId5_Dar = SdtlD5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS SdtlD6 ON Ck.GSubDetailId6_Dar = SdtlD6.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS SdtlP ON Ck.GSubDetailId_Par = SdtlP.GSubDetailID
GO
-- One row per operation on a cheque: the cheque as in View_Chkd with the operation's kind,
-- document and RowId (OperKind is the operation's, not the receipt's).
CREATE VIEW View_Chkd2 AS
SELECT V.ChkdID, V.GChkdID, V.CheckNo, V.SarDate, V.OrginalSarDate, V.CheckPrice, V.CheckFor, V.CheckSubject,
    V.DaryaftDate, V.GOperID, Ts.OperKind, V.DaryaftTypeCode, V.CheckStatus, V.HesabNo, V.BackNumber, V.BranchName,
    V.DarJarDate, V.VosolDate, V.NaghdDate, V.VakhastFromBankDate, V.VakhastFromCustomerDate, V.ReturnToCustomerDate,
    V.ReturnFromCustomerDate, V.CashDate, V.LockDate,
    V.GSubDetailId_Dar, V.SubDetailCode_Dar, V.SubDetailName_Dar, V.GSubDetailId5_Dar, V.SubDetailCode5_Dar, V.SubDetailName5_Dar,
    V.GSubDetailId6_Dar, V.SubDetailCode6_Dar, V.SubDetailName6_Dar, V.GSubDetailId_Par, V.SubDetailCode_Par, V.SubDetailName_Par,
    V.GCashID, V.CashName, V.GAccID, V.GAccDarID, V.GTafzilID, V.GTafzilID5, V.GTafzilID6,
    V.GDarTafzilID, V.GDarTafzilID5, V.GDarTafzilID6, V.GAccVakhId, V.GVakhTafzilId, V.GVakhTafzilId5, V.GVakhTafzilId6,
    V.GParID, V.GDarJarID, V.GAccountId, V.AccountNo, V.AccountName, V.GAccountNoAccID,
    V.GAccSubDetailID4, V.GAccSubDetailID5, V.GAccSubDetailID6, V.GBankID, V.GBankSubDetailID4,
    V.GBankSubDetailID5, V.GBankSubDetailID6, V.GDarjID, V.GDarjSubDetailID4, V.GDarjSubDetailID5,
    V.GDarjSubDetailID6, V.BankTypeId,
    V.IsRegSayad, V.SayadDate, V.SayadPeygiriNo, V.SayadDesc, V.OwnerNationalId, V.OwnerMantaghe, V.OwnerChkdType,
    V.ChkdBabat, V.ReturnToCustomerTasvie, V.GCompanyID,
    Ts.GTransID, Ts.GTransChkdMasterId, Ts.RowId, Ts.TransDate
FROM View_Chkd AS V
    INNER JOIN tblTransChkd AS Ts ON V.GChkdID = Ts.GChkdID
GO
-- A cheque book with its bank account's number and name.
CREATE VIEW View_DastehCheck AS
SELECT D.CheckId, D.GCheckId, D.GAccountId, D.CreateDate, D.DasteCheckType, D.CheckType, D.SerialFrom, D.SerialTo,
    D.Description, A.AccountNo, A.AccountName, D.GCompanyID
FROM tblDastehCheck AS D
    LEFT OUTER JOIN tblAccountNo AS A ON D.GAccountId = A.GAccountId
GO
-- A cheque issued with its book, bank account and the payee's account and detail ledgers
-- (Par_* and the level columns name the same payee columns of the leaf), and the detail
-- ledgers of its pass.
CREATE VIEW View_CheckDetail AS
SELECT Cd.SerialId, Cd.GSerialId, Cd.GCheckId, D.CheckId, Cd.CheckSerial, Cd.GAccountId, A.AccountName, A.AccountNo,
    Cd.CheckDate, Cd.CheckPrice, Cd.CheckFor, Cd.CheckSubject, Cd.CheckStatus, Cd.NationalId, Cd.SayadNo, Cd.GSanadradID,
    Cd.GOperID, Cd.OperKind, Cd.GPassID, Cd.GEbtalID, Cd.GCurrencyTypeID, Cd.CurrencyRate, Cd.CurrencyPrice, Cd.GCompanyID,
    Cd.GAccID, Cd.PardakhtTypeCode, Cd.CreateManualy,
    Cd.GAccID AS Par_GAccID, C.AccCode AS Par_AccCode, C.AccName AS Par_AccName,
    Cd.GSubDetailID AS Par_GSubDetailID, S4.SubDetailCode AS Par_SubDetailCode, S4.SubDetailName AS Par_SubDetailName,
    Cd.GSubDetailID5 AS Par_GSubDetailID5, S5.SubDetailCode AS Par_SubDetailCode5, S5.SubDetailName AS Par_SubDetailName5,
    Cd.GSubDetailID6 AS Par_GSubDetailID6, S6.SubDetailCode AS Par_SubDetailCode6, S6.SubDetailName AS Par_SubDetailName6,
    Cd.GSubDetailID, S4.SubDetailCode AS SubDetailCode4, S4.SubDetailName AS SubDetailName4,
    Cd.GSubDetailID5, S5.SubDetailCode AS SubDetailCode5, S5.SubDetailName AS SubDetailName5,
    Cd.GSubDetailID6, S6.SubDetailCode AS SubDetailCode6, S6.SubDetailName AS SubDetailName6,
    Cd.GPassSubDetailID5, P5.SubDetailCode AS PassSubDetailCode5, P5.SubDetailName AS PassSubDetailName5,
    Cd.GPassSubDetailID6, P6.SubDetailCode AS PassSubDetailCode6, P6.SubDetailName AS PassSubDetailName6
FROM tblCheckDetail AS Cd
    LEFT OUTER JOIN tblDastehCheck AS D ON Cd.GCheckId = D.GCheckId
    LEFT OUTER JOIN tblAccountNo AS A ON Cd.GAccountId = A.GAccountId
    LEFT OUTER JOIN tblCoding AS C ON Cd.GAccID = C.GAccID
    LEFT OUTER JOIN tblSubDetailGroup AS S4 ON Cd.GSubDetailID = S4.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS S5 ON Cd.GSubDetailID5 = S5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS S6 ON Cd.GSubDetailID6 = S6.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS P5 ON Cd.GPassSubDetailID5 = P5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS P6 ON Cd.GPassSubDetailID6 = P6.GSubDetailID
GO
-- A pass of a cheque issued with the voucher booked for it (tblSanad.GOperID = GPassID).
CREATE VIEW View_ChkpPass AS
SELECT P.PassID, P.GPassID, P.PassDate, P.GSerialID, P.Description, P.GCompanyID, P.ChkpTamin, P.GTaminAccId,
    P.GTaminSubDetailId4, P.GTaminSubDetailId5, P.GTaminSubDetailId6, P.Chkp56, S.GSanadID, S.SanadNo
FROM tblChkpPass AS P
    LEFT OUTER JOIN tblSanad AS S ON P.GPassID = S.GOperID
GO
-- A voided cheque issued: the cheque, its bank account (GAccID, level 4), the levels 5 and 6 and
-- the other side's account and levels, and the voucher booked for it (GOperID = GEbtalID).
-- OperKind is the cheque's operation kind; ParKind is 1 when another account was chosen.
CREATE VIEW View_ChkpEbtal AS
SELECT E.EbtalID, E.GEbtalID, E.GSerialID, E.EbtalDate, E.Description, E.GCompanyID,
    A.GAccID, A.GAccSubDetailID4, S4.SubDetailCode AS SubDetailCode4, S4.SubDetailName AS SubDetailName4,
    E.GSubDetailID5, S5.SubDetailCode AS SubDetailCode5, S5.SubDetailName AS SubDetailName5,
    E.GSubDetailID6, S6.SubDetailCode AS SubDetailCode6, S6.SubDetailName AS SubDetailName6,
    E.GParAccId AS GParAccID, PC.AccCode AS ParAccCode, PC.AccName AS ParAccName,
    E.GParSubdetail4 AS GParSubDetailId4, P4.SubDetailCode AS ParSubDetailCode4, P4.SubDetailName AS ParSubDetailName4,
    E.GParSubdetail5 AS GParSubDetailId5, P5.SubDetailCode AS ParSubDetailCode5, P5.SubDetailName AS ParSubDetailName5,
    E.GParSubdetail6 AS GParSubDetailId6, P6.SubDetailCode AS ParSubDetailCode6, P6.SubDetailName AS ParSubDetailName6,
    S.GSanadID, S.SanadNo, Cd.CheckPrice, Cd.CheckDate, Cd.CheckFor, Cd.CheckSerial, Cd.CheckSubject,
    ISNULL(Cd.OperKind, 0) AS OperKind, ISNULL(Cd.PardakhtTypeCode, 1) AS PardakhtTypeCode,
    CASE WHEN E.GParAccId IS NULL THEN 0 ELSE 1 END AS ParKind
FROM tblChkpEbtal AS E
    INNER JOIN tblCheckDetail AS Cd ON E.GSerialID = Cd.GSerialId
    LEFT OUTER JOIN tblAccountNo AS A ON Cd.GAccountId = A.GAccountId
    LEFT OUTER JOIN tblSubDetailGroup AS S4 ON A.GAccSubDetailID4 = S4.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS S5 ON E.GSubDetailID5 = S5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS S6 ON E.GSubDetailID6 = S6.GSubDetailID
    LEFT OUTER JOIN tblCoding AS PC ON E.GParAccId = PC.GAccID
    LEFT OUTER JOIN tblSubDetailGroup AS P4 ON E.GParSubdetail4 = P4.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS P5 ON E.GParSubdetail5 = P5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS P6 ON E.GParSubdetail6 = P6.GSubDetailID
    LEFT OUTER JOIN tblSanad AS S ON E.GEbtalID = S.GOperID
GO
-- A cheque operation document with its voucher number, bank account, cash boxes and the codes and
-- names of its return-to-customer and protest accounts.
CREATE VIEW View_TransChkdMaster AS
SELECT M.TransChkdMasterId, M.GTransChkdMasterId, M.TransChkdNo, M.TransDate, M.OperKind, M.Description, M.GBankId,
    M.GCashId, M.GSrcCashId, M.FinancialYear, M.GSanadId, S.SanadNo, M.GCompanyID, M.GParID, M.SentStatusCode,
    M.GReturnToCustomerAccId, RC.AccCode AS ReturnToCustomerAccCode, RC.AccName AS ReturnToCustomerAccName,
    M.GReturnToCustomerTafzilId5, R5.SubDetailCode AS ReturnToCustomerTafzilCode5, R5.SubDetailName AS ReturnToCustomerTafzilName5,
    M.GReturnToCustomerTafzilId6, R6.SubDetailCode AS ReturnToCustomerTafzilCode6, R6.SubDetailName AS ReturnToCustomerTafzilName6,
    M.GVakhastCustomerAccId, VC.AccCode AS VakhastCustomerAccCode, VC.AccName AS VakhastCustomerAccName,
    M.GVakhastCustomerTafzilId5, V5.SubDetailCode AS VakhastCustomerTafzilCode5, V5.SubDetailName AS VakhastCustomerTafzilName5,
    M.GVakhastCustomerTafzilId6, V6.SubDetailCode AS VakhastCustomerTafzilCode6, V6.SubDetailName AS VakhastCustomerTafzilName6,
    A.AccountName, A.AccountNo, Csh.CashName, Src.CashName AS SrcCashName
FROM TransChkdMaster AS M
    LEFT OUTER JOIN tblSanad AS S ON M.GSanadId = S.GSanadID
    LEFT OUTER JOIN tblAccountNo AS A ON M.GBankId = A.GAccountId
    LEFT OUTER JOIN Cash AS Csh ON M.GCashId = Csh.GCashID
    LEFT OUTER JOIN Cash AS Src ON M.GSrcCashId = Src.GCashID
    LEFT OUTER JOIN tblCoding AS RC ON M.GReturnToCustomerAccId = RC.GAccID
    LEFT OUTER JOIN tblSubDetailGroup AS R5 ON M.GReturnToCustomerTafzilId5 = R5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS R6 ON M.GReturnToCustomerTafzilId6 = R6.GSubDetailID
    LEFT OUTER JOIN tblCoding AS VC ON M.GVakhastCustomerAccId = VC.GAccID
    LEFT OUTER JOIN tblSubDetailGroup AS V5 ON M.GVakhastCustomerTafzilId5 = V5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS V6 ON M.GVakhastCustomerTafzilId6 = V6.GSubDetailID
GO
-- A deduction line with its currency's name and its account's and detail ledgers' codes and names.
CREATE VIEW View_KasrDetail AS
SELECT K.KasrDetailID, K.GKasrDetailID, K.GPardakhtDaryaftID, K.OperKindID, K.GAccID, C.AccCode, C.AccName,
    K.GTafzilID, T4.SubDetailCode AS TafzilCode, T4.SubDetailName AS TafzilName,
    K.GTafzilID5, T5.SubDetailCode AS TafzilCode5, T5.SubDetailName AS TafzilName5,
    K.GTafzilID6, T6.SubDetailCode AS TafzilCode6, T6.SubDetailName AS TafzilName6,
    K.Price, K.GCurrencyTypeID, Cur.CurrencyTypeName, K.CurrencyPrice, K.CurrencyRate, K.Description, K.GCompanyID
FROM KasrDetail AS K
    LEFT OUTER JOIN tblCoding AS C ON K.GAccID = C.GAccID
    LEFT OUTER JOIN tblSubDetailGroup AS T4 ON K.GTafzilID = T4.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS T5 ON K.GTafzilID5 = T5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS T6 ON K.GTafzilID6 = T6.GSubDetailID
    LEFT OUTER JOIN CurrencyType AS Cur ON K.GCurrencyTypeID = Cur.GCurrencyTypeID
GO
