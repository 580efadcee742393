-- Area 1 (chart of accounts, detail ledgers, users, currencies, settings): views.

-- CenterBaseDAL, ProjectInfoDAL

-- One cost center with its type's title and the detail group of its sub-detail.
CREATE VIEW View_CenterBase AS
SELECT Cb.cbID AS CenterBaseID, Cb.GcbID AS GCenterBaseID, Cb.cbCode, Cb.cbName, Cb.cbDesc, Cb.CenterBaseTypeCode,
    Cb.OverheadRate, Cb.OverheadPercent, Cb.GroundLevel, Cb.Power, Cb.SharingBaseCode, Cbt.CenterBaseTypeTitle,
    Cb.GSubDetailID, Cb.GCompanyID, Sdtl.GDetailID
FROM tblCenterBase AS Cb
    LEFT OUTER JOIN CenterBaseType AS Cbt ON Cb.CenterBaseTypeCode = Cbt.CenterBaseTypeCode
    LEFT OUTER JOIN tblSubDetailGroup AS Sdtl ON Cb.GSubDetailID = Sdtl.GSubDetailID
GO
-- Cost centers (Kind 1) and projects (Kind 2) that have a sub-detail, with its code and name.
CREATE VIEW View_CenterProjects AS
SELECT 1 AS Kind, Cb.GcbID AS GID, Sdtl.GSubDetailID, Sdtl.SubDetailCode, Sdtl.SubDetailName
FROM tblCenterBase AS Cb INNER JOIN tblSubDetailGroup AS Sdtl ON Cb.GSubDetailID = Sdtl.GSubDetailID
UNION ALL
SELECT 2 AS Kind, Prj.GProjectInfoID AS GID, Sdtl.GSubDetailID, Sdtl.SubDetailCode, Sdtl.SubDetailName
FROM ProjectInfo AS Prj INNER JOIN tblSubDetailGroup AS Sdtl ON Prj.GSubDetailID = Sdtl.GSubDetailID
GO
-- The centers of each cost allocation order.
CREATE VIEW View_ABCTashimOrderDetail AS
SELECT AbcD.GTashimOrderMasterID, AbcD.GcbID
FROM ABCTashimOrderDetail AS AbcD
GO
-- Area 1 (currencies and settings): Coding2CurrencyTypeDAL, CurrencyTypeDAL, CurrencyPriceDAL,
-- FormsToTblCodingDAL, BitSettingDAL, TblConstantDAL, EmpParamDAL.

-- One form-to-account link with its form's name and its account's code and name
-- (FormsToTblCodingDAL); like FormsToTblCodingDAL.SelectAll, a link whose form or account is
-- missing is left out.
CREATE VIEW View_FormsToTblCoding AS
SELECT F2C.FormsToTblCodingID, F2C.GFormsToTblCodingID, F2C.FormsID, F2C.GAccID, F2C.Description,
    F.FormName, C.AccCode, C.AccName
FROM FormsToTblCoding AS F2C
    INNER JOIN Forms AS F ON F2C.FormsID = F.FormsID
    INNER JOIN tblCoding AS C ON F2C.GAccID = C.GAccID
GO
-- One BitSetting row with the code and name of each chosen account (tblCoding), of the
-- inventory detail group and of the two chosen detail-ledger items (BitSettingDAL).
CREATE VIEW View_BitSetting AS
SELECT B.BitSettingId,
    B.CashGAccID, Cash.AccCode AS CashAccCode, Cash.AccName AS CashAccName,
    B.CashGAccDarID, CashDar.AccCode AS CashAccDarCode, CashDar.AccName AS CashAccDarName,
    B.CashGAccVakhId, CashVakh.AccCode AS CashAccVakhCode, CashVakh.AccName AS CashAccVakhName,
    B.BankGAccID, Bank.AccCode AS BankAccCode, Bank.AccName AS BankAccName,
    B.BankGBankID, BankBank.AccCode AS BankBankCode, BankBank.AccName AS BankBankName,
    B.BankGDarjID, BankDarj.AccCode AS BankDarjCode, BankDarj.AccName AS BankDarjName,
    B.InvGAccID, Inv.AccCode AS InvAccCode, Inv.AccName AS InvAccName,
    B.InvGKasrAccID, InvKasr.AccCode AS InvKasrAccCode, InvKasr.AccName AS InvKasrAccName,
    B.InvGroupID, InvGroup.DetailName AS InvGroupName,
    B.TankhahGAccID, Tankhah.AccCode AS TankhahAccCode, Tankhah.AccName AS TankhahAccName,
    B.DaryaftGAccID, Daryaft.AccCode AS DaryaftAccCode, Daryaft.AccName AS DaryaftAccName,
    B.PardakhtGAccID, Pardakht.AccCode AS PardakhtAccCode, Pardakht.AccName AS PardakhtAccName,
    B.SubDetail4, B.GSubDetailID4, Sdtl4.SubDetailCode AS SubDetailCode4, Sdtl4.SubDetailName AS SubDetailName4,
    B.SubDetail5, B.GSubDetailID5, Sdtl5.SubDetailCode AS SubDetailCode5, Sdtl5.SubDetailName AS SubDetailName5,
    B.SaveFactorWithoutClub, B.SaveCustomerWithoutClub, B.SaveFactorOnly, B.IsOffline, B.IsConnectWinCoin
FROM BitSetting AS B
    LEFT OUTER JOIN tblCoding AS Cash ON B.CashGAccID = Cash.GAccID
    LEFT OUTER JOIN tblCoding AS CashDar ON B.CashGAccDarID = CashDar.GAccID
    LEFT OUTER JOIN tblCoding AS CashVakh ON B.CashGAccVakhId = CashVakh.GAccID
    LEFT OUTER JOIN tblCoding AS Bank ON B.BankGAccID = Bank.GAccID
    LEFT OUTER JOIN tblCoding AS BankBank ON B.BankGBankID = BankBank.GAccID
    LEFT OUTER JOIN tblCoding AS BankDarj ON B.BankGDarjID = BankDarj.GAccID
    LEFT OUTER JOIN tblCoding AS Inv ON B.InvGAccID = Inv.GAccID
    LEFT OUTER JOIN tblCoding AS InvKasr ON B.InvGKasrAccID = InvKasr.GAccID
    LEFT OUTER JOIN tblDetailGroup AS InvGroup ON B.InvGroupID = InvGroup.GDetailID
    LEFT OUTER JOIN tblCoding AS Tankhah ON B.TankhahGAccID = Tankhah.GAccID
    LEFT OUTER JOIN tblCoding AS Daryaft ON B.DaryaftGAccID = Daryaft.GAccID
    LEFT OUTER JOIN tblCoding AS Pardakht ON B.PardakhtGAccID = Pardakht.GAccID
    LEFT OUTER JOIN tblSubDetailGroup AS Sdtl4 ON B.GSubDetailID4 = Sdtl4.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS Sdtl5 ON B.GSubDetailID5 = Sdtl5.GSubDetailID
GO
