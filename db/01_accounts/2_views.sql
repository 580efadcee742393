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
