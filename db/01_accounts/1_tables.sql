-- Area 1 (chart of accounts, detail ledgers, users, currencies, settings): tables.

-- DetailGroupData, SubDetailGroupDAL, CenterBaseDAL, ProjectInfoDAL and the user-access
-- functions (tblDetailGroup itself is in db/00_base).

-- Sub-details (detail ledgers) of a detail group. Status '1' is an active sub-detail.
CREATE TABLE tblSubDetailGroup (
    SubDetailID int IDENTITY(1,1) NOT NULL,
    GSubDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GDetailID uniqueidentifier NOT NULL,
    SubDetailName nvarchar(200) NULL,
    Description nvarchar(500) NULL,
    Status nvarchar(1) NULL,
    SubDetailCode nvarchar(20) NULL,
    CostKindID int NULL,
    GCompanyID uniqueidentifier NULL,
    LastTicDate datetime NULL,
    GCostKindID uniqueidentifier NULL
)
GO
-- The detail groups that a user who is not an admin may see (fun_DetailGroup).
CREATE TABLE TUA_UserDetailGroup (
    GuCode uniqueidentifier NOT NULL,
    GDetailID uniqueidentifier NOT NULL,
    PRIMARY KEY (GuCode, GDetailID)
)
GO
-- Which detail groups may take the sub-details of an account, at which level (4, 5 or 6).
CREATE TABLE Coding2DetailGroup (
    GCoding2DetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    LevelCode int NULL,
    GAccID uniqueidentifier NULL,
    GDetailID uniqueidentifier NULL
)
GO
-- Cost centers; each is also a sub-detail (GSubDetailID).
CREATE TABLE tblCenterBase (
    cbID int IDENTITY(1,1) NOT NULL,
    GcbID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    cbCode nvarchar(20) NULL,
    cbName nvarchar(200) NULL,
    cbDesc nvarchar(500) NULL,
    CenterBaseTypeCode tinyint NULL,
    OverheadRate decimal(18, 4) NULL,
    GroundLevel decimal(18, 4) NULL,
    Power int NULL,
    SharingBaseCode tinyint NOT NULL,
    GSubDetailID uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL,
    OverheadPercent decimal(18, 4) NULL
)
GO
-- Projects; each is also a sub-detail (GSubDetailID). Dates are Persian yyyy/MM/dd text.
CREATE TABLE ProjectInfo (
    ProjectInfoID int IDENTITY(1,1) NOT NULL,
    GProjectInfoID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    ProjectInfoCode nvarchar(20) NULL,
    ProjectInfoName nvarchar(200) NULL,
    GSubDetailID uniqueidentifier NULL,
    KarfarmaName nvarchar(200) NULL,
    NazerTarh nvarchar(200) NULL,
    Moshaver nvarchar(200) NULL,
    FromDate nvarchar(10) NULL,
    ToDate nvarchar(10) NULL,
    ProjectPrice money NULL,
    GharardadNo nvarchar(50) NULL,
    pDescription nvarchar(500) NULL,
    GCompanyID uniqueidentifier NULL
)
GO
-- Sub-details whose balance nature (debit/credit) is checked.
CREATE TABLE Mahiat (
    MahiatId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    GSubdetailId uniqueidentifier NOT NULL
)
GO
-- Ids of rows changed at a moment, read by the sync methods (GOperId: the changed row's key).
CREATE TABLE SyncLastUpdate (
    GOperId uniqueidentifier NOT NULL,
    LastUpdatedDate datetime NOT NULL
)
GO
-- Cost allocation orders of a fiscal period and their centers (CenterBaseDAL).
CREATE TABLE ABCTashimOrderMaster (
    GTashimOrderMasterID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GDoreMaliID uniqueidentifier NULL
)
GO
CREATE TABLE ABCTashimOrderDetail (
    GTashimOrderMasterID uniqueidentifier NOT NULL,
    GcbID uniqueidentifier NULL
)
GO

-- Tables of later areas that area 1 checks (SubDetailGroupDAL.DarayeGardesh, HaveRecOrd,
-- SelectAllByTblChange): only the columns that name a sub-detail.
CREATE TABLE tblSanadRad (
    GSubDetailID uniqueidentifier NULL,
    GSubDetailID5 uniqueidentifier NULL,
    GSubDetailID6 uniqueidentifier NULL
)
GO
CREATE TABLE tblReceiptStock (
    GCustID uniqueidentifier NULL,
    GTafzil5Id uniqueidentifier NULL,
    GTafzil6Id uniqueidentifier NULL
)
GO
CREATE TABLE tblOrderStock (
    GTafzilID uniqueidentifier NULL,
    GTafzilID5 uniqueidentifier NULL,
    GTafzilID6 uniqueidentifier NULL
)
GO
CREATE TABLE TanKhah (
    GTafzilID uniqueidentifier NULL,
    GTafzilID5 uniqueidentifier NULL,
    GTafzilID6 uniqueidentifier NULL
)
GO
CREATE TABLE Cash (
    GTafzilID uniqueidentifier NULL,
    GTafzilID5 uniqueidentifier NULL,
    GTafzilID6 uniqueidentifier NULL,
    GDarTafzilID uniqueidentifier NULL,
    GDarTafzilID5 uniqueidentifier NULL,
    GDarTafzilID6 uniqueidentifier NULL
)
GO
CREATE TABLE tblInv (
    GTafzilID uniqueidentifier NULL,
    GTafzilID5 uniqueidentifier NULL,
    GTafzilID6 uniqueidentifier NULL
)
GO
CREATE TABLE tblChkd (
    GSubDetailId_Dar uniqueidentifier NULL,
    GSubDetailId_Par uniqueidentifier NULL
)
GO
CREATE TABLE SaleFactorMaster (
    GSubDetailID4 uniqueidentifier NULL,
    GSubDetailID5 uniqueidentifier NULL
)
GO
CREATE TABLE FOKalaOrder (
    GSubDetailID uniqueidentifier NULL
)
GO
CREATE TABLE tblChange (
    GSubDetailID5 uniqueidentifier NULL,
    GSubDetailID6 uniqueidentifier NULL
)
GO
