-- Area 8 (financial reporting): FinancialReportingTaxonomyDAL, FinancialReportingMappingDAL,
-- FinancialReportingMappingCommandDAL, FinancialReportingRunDAL, FinancialReportingCalculationDAL.
-- RowVer stands for the row version the DAL carries back (read as bytes, never NULL).

-- The taxonomy: a family (IR-GPFS), its versions by financial year, their statement lines,
-- formulas, validation rules and presentation profiles (StatusCode 10 = active).
CREATE TABLE FR_TaxonomyFamily (
    TaxonomyFamilyID uniqueidentifier NOT NULL PRIMARY KEY,
    FamilyCode varchar(30) NOT NULL,
    FamilyNameFa nvarchar(250) NULL,
    IsActive bit NOT NULL DEFAULT 1
)
GO
CREATE TABLE FR_TaxonomyVersion (
    TaxonomyVersionID uniqueidentifier NOT NULL PRIMARY KEY,
    TaxonomyFamilyID uniqueidentifier NOT NULL,
    VersionCode varchar(30) NOT NULL,
    EffectiveFromYear int NOT NULL,
    EffectiveToYear int NULL,
    StatusCode tinyint NOT NULL DEFAULT 0,
    IsLocked bit NOT NULL DEFAULT 0,
    ContentHash varbinary(32) NULL,
    Description nvarchar(1000) NULL,
    CreatedBy uniqueidentifier NULL,
    CreatedAt datetime NOT NULL DEFAULT GETDATE(),
    ActivatedBy uniqueidentifier NULL,
    ActivatedAt datetime NULL,
    RetiredBy uniqueidentifier NULL,
    RetiredAt datetime NULL,
    RowVer varbinary(8) NOT NULL DEFAULT 0x0000000000000001
)
GO
-- NodeTypeCode: 1 heading, 2 line item, 3 total. CalculationTypeCode: 1 mapped from the books,
-- 2 sum of the children, 3 formula (FR_Formula). NormalBalanceCode: 1 debit, 2 credit, 3 either.
CREATE TABLE FR_TaxonomyLine (
    TaxonomyLineID uniqueidentifier NOT NULL PRIMARY KEY,
    TaxonomyVersionID uniqueidentifier NOT NULL,
    ParentTaxonomyLineID uniqueidentifier NULL,
    LineCode varchar(120) NOT NULL,
    StatementCode varchar(10) NOT NULL,
    DisplayOrder int NOT NULL DEFAULT 0,
    TitleFa nvarchar(300) NOT NULL,
    TitleEn nvarchar(300) NULL,
    NodeTypeCode tinyint NOT NULL DEFAULT 2,
    CalculationTypeCode tinyint NOT NULL DEFAULT 1,
    NormalBalanceCode tinyint NOT NULL DEFAULT 1,
    CurrentNonCurrentCode tinyint NOT NULL DEFAULT 0,
    DisclosureCode varchar(30) NULL,
    IsCore bit NOT NULL DEFAULT 1,
    IsActive bit NOT NULL DEFAULT 1,
    AllowMapping bit NOT NULL DEFAULT 1,
    AllowAdjustment bit NOT NULL DEFAULT 1,
    ZeroDisplayPolicyCode tinyint NOT NULL DEFAULT 1,
    PrintPolicyCode tinyint NOT NULL DEFAULT 1,
    RowVer varbinary(8) NOT NULL DEFAULT 0x0000000000000001
)
GO
-- A formula of an owner line (purpose 1: its amount): a root node whose children add the final
-- amount of a line (node type 2) or a constant (node type 3), each times MultiplyBy.
CREATE TABLE FR_Formula (
    FormulaID uniqueidentifier NOT NULL PRIMARY KEY,
    TaxonomyVersionID uniqueidentifier NOT NULL,
    OwnerTaxonomyLineID uniqueidentifier NOT NULL,
    FormulaPurposeCode tinyint NOT NULL DEFAULT 1,
    IsActive bit NOT NULL DEFAULT 1
)
GO
CREATE TABLE FR_FormulaNode (
    FormulaNodeID uniqueidentifier NOT NULL PRIMARY KEY,
    FormulaID uniqueidentifier NOT NULL,
    ParentFormulaNodeID uniqueidentifier NULL,
    NodeOrder int NOT NULL DEFAULT 0,
    NodeTypeCode tinyint NOT NULL,
    RefTaxonomyLineID uniqueidentifier NULL,
    ConstantValue decimal(28, 6) NULL,
    MultiplyBy decimal(18, 8) NOT NULL DEFAULT 1
)
GO
-- RuleTypeCode 1: the two lines named in ParameterJson must be equal within ToleranceAmount.
CREATE TABLE FR_ValidationRule (
    ValidationRuleID uniqueidentifier NOT NULL PRIMARY KEY,
    TaxonomyVersionID uniqueidentifier NULL,
    RuleCode varchar(50) NOT NULL,
    RuleTitleFa nvarchar(300) NULL,
    RuleTypeCode tinyint NOT NULL DEFAULT 1,
    SeverityCode tinyint NOT NULL DEFAULT 1,
    IsBlocking bit NOT NULL DEFAULT 0,
    ToleranceAmount decimal(28, 2) NOT NULL DEFAULT 0,
    ParameterJson nvarchar(max) NULL,
    IsActive bit NOT NULL DEFAULT 1,
    RowVer varbinary(8) NOT NULL DEFAULT 0x0000000000000001
)
GO
CREATE TABLE FR_PresentationProfile (
    PresentationProfileID uniqueidentifier NOT NULL PRIMARY KEY,
    TaxonomyVersionID uniqueidentifier NOT NULL,
    ProfileCode varchar(50) NOT NULL,
    VersionNo int NOT NULL DEFAULT 1,
    ProfileNameFa nvarchar(250) NULL,
    ProfileNameEn nvarchar(250) NULL,
    StatusCode tinyint NOT NULL DEFAULT 0,
    IsDefault bit NOT NULL DEFAULT 0,
    Description nvarchar(1000) NULL,
    RowVer varbinary(8) NOT NULL DEFAULT 0x0000000000000001
)
GO
-- Mapping: a set of rules (StatusCode 0 draft, 10 active) assigned to a financial year; each rule
-- maps the voucher lines its conditions match to one taxonomy line.
CREATE TABLE FR_MappingSet (
    MappingSetID uniqueidentifier NOT NULL PRIMARY KEY,
    TaxonomyVersionID uniqueidentifier NOT NULL,
    BasedOnMappingSetID uniqueidentifier NULL,
    SetCode varchar(50) NOT NULL,
    VersionNo int NOT NULL,
    SetNameFa nvarchar(250) NULL,
    StatusCode tinyint NOT NULL DEFAULT 0,
    IsLocked bit NOT NULL DEFAULT 0,
    ContentHash varbinary(32) NULL,
    Description nvarchar(1000) NULL,
    CreatedAt datetime NOT NULL DEFAULT GETDATE(),
    ActivatedAt datetime NULL,
    UpdatedAt datetime NULL,
    RowVer varbinary(8) NOT NULL DEFAULT 0x0000000000000001
)
GO
CREATE TABLE FR_MappingAssignment (
    FinancialYear int NOT NULL PRIMARY KEY,
    MappingSetID uniqueidentifier NOT NULL,
    PresentationProfileID uniqueidentifier NULL,
    ChangedBy uniqueidentifier NULL,
    ChangedAt datetime NOT NULL DEFAULT SYSUTCDATETIME()
)
GO
-- AmountBasisCode: 1 movement of the period, 2 balance at the period end, 6 cash flow of the
-- period. IncludeOpening counts opening vouchers (OperKind 1).
CREATE TABLE FR_MappingRule (
    MappingRuleID uniqueidentifier NOT NULL PRIMARY KEY,
    MappingSetID uniqueidentifier NOT NULL,
    TaxonomyLineID uniqueidentifier NOT NULL,
    RuleCode varchar(80) NOT NULL,
    Priority int NOT NULL DEFAULT 100,
    AmountBasisCode tinyint NOT NULL DEFAULT 1,
    NormalBalanceOverrideCode tinyint NULL,
    Multiplier decimal(18, 8) NOT NULL DEFAULT 1,
    PeriodFrom char(10) NULL,
    PeriodTo char(10) NULL,
    IncludeOpening bit NOT NULL DEFAULT 0,
    IncludeTempClose bit NOT NULL DEFAULT 0,
    IncludeYearClose bit NOT NULL DEFAULT 0,
    MatchModeCode tinyint NOT NULL DEFAULT 1,
    StopProcessing bit NOT NULL DEFAULT 0,
    IsActive bit NOT NULL DEFAULT 1,
    Description nvarchar(1000) NULL,
    RowVer varbinary(8) NOT NULL DEFAULT 0x0000000000000001
)
GO
-- Conditions of a group must all hold; a rule matches when one of its groups holds. A condition
-- holds when the field equals one of its values (EQ, IN), negated by Negate.
CREATE TABLE FR_MappingCondition (
    MappingConditionID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    MappingRuleID uniqueidentifier NOT NULL,
    ConditionGroupNo smallint NOT NULL DEFAULT 1,
    ConditionOrder smallint NOT NULL DEFAULT 1,
    FieldCode varchar(40) NOT NULL,
    OperatorCode varchar(20) NOT NULL,
    Negate bit NOT NULL DEFAULT 0
)
GO
CREATE TABLE FR_MappingConditionValue (
    MappingConditionValueID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    MappingConditionID bigint NOT NULL,
    ValueOrder smallint NOT NULL DEFAULT 1,
    GuidValue uniqueidentifier NULL,
    IntValue int NULL,
    DecimalValue decimal(28, 6) NULL,
    StringValue nvarchar(250) NULL,
    BitValue bit NULL
)
GO
CREATE TABLE FR_MappingExclusion (
    MappingSetID uniqueidentifier NOT NULL,
    GAccID uniqueidentifier NOT NULL,
    Reason nvarchar(500) NULL,
    CreatedAt datetime NOT NULL DEFAULT SYSUTCDATETIME(),
    UpdatedAt datetime NULL
)
GO
-- Old SMTaraz report lines (by TCode) and the taxonomy line each stands for.
CREATE TABLE FR_LegacyLineMap (
    LegacyCode nvarchar(30) NOT NULL,
    TaxonomyLineID uniqueidentifier NOT NULL
)
GO
-- A calculation of a period: StatusCode 10 calculated, 99 cancelled.
CREATE TABLE FR_ReportingRun (
    ReportingRunID uniqueidentifier NOT NULL PRIMARY KEY,
    FinancialYear int NOT NULL,
    PeriodStart char(10) NOT NULL,
    PeriodEnd char(10) NOT NULL,
    TaxonomyVersionID uniqueidentifier NOT NULL,
    MappingSetID uniqueidentifier NOT NULL,
    PresentationProfileID uniqueidentifier NULL,
    ComparativeRunID uniqueidentifier NULL,
    RevisionNo int NOT NULL DEFAULT 1,
    StatusCode tinyint NOT NULL DEFAULT 0,
    CalculationModeCode tinyint NOT NULL DEFAULT 1,
    TraceModeCode tinyint NOT NULL DEFAULT 1,
    TraceMaterialized bit NOT NULL DEFAULT 1,
    TaxonomyHash varbinary(32) NULL,
    MappingHash varbinary(32) NULL,
    BookSourceHash varbinary(32) NULL,
    ResultHash varbinary(32) NULL,
    Description nvarchar(1000) NULL,
    CreatedBy uniqueidentifier NULL,
    CreatedAt datetime NOT NULL DEFAULT GETDATE(),
    CalculatedAt datetime NULL,
    SubmittedAt datetime NULL,
    ApprovedAt datetime NULL,
    LockedAt datetime NULL,
    RowVer varbinary(8) NOT NULL DEFAULT 0x0000000000000001
)
GO
CREATE TABLE FR_ReportingRunLine (
    ReportingRunLineID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ReportingRunID uniqueidentifier NOT NULL,
    TaxonomyLineID uniqueidentifier NOT NULL,
    BookAmount decimal(28, 2) NOT NULL DEFAULT 0,
    AdjustmentAmount decimal(28, 2) NOT NULL DEFAULT 0,
    FormulaAmount decimal(28, 2) NOT NULL DEFAULT 0,
    FinalAmount decimal(28, 2) NOT NULL DEFAULT 0,
    MatchedArticleCount bigint NOT NULL DEFAULT 0,
    CalculationStatusCode tinyint NOT NULL DEFAULT 0,
    TraceHash varbinary(32) NULL,
    CalculatedAt datetime NOT NULL DEFAULT GETDATE()
)
GO
-- The voucher lines a run's rules matched, with the amount each gave its taxonomy line.
CREATE TABLE FR_ReportingRunSource (
    ReportingRunSourceID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ReportingRunID uniqueidentifier NOT NULL,
    TaxonomyLineID uniqueidentifier NOT NULL,
    MappingRuleID uniqueidentifier NULL,
    GSanadradID uniqueidentifier NULL,
    GSanadID uniqueidentifier NULL,
    GAccID uniqueidentifier NULL,
    Debit decimal(28, 2) NOT NULL DEFAULT 0,
    Credit decimal(28, 2) NOT NULL DEFAULT 0,
    AppliedAmount decimal(28, 2) NOT NULL DEFAULT 0,
    MatchPriority int NULL
)
GO
CREATE TABLE FR_ValidationResult (
    ValidationResultID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ReportingRunID uniqueidentifier NOT NULL,
    ValidationRuleID uniqueidentifier NULL,
    RuleCode varchar(50) NOT NULL,
    SeverityCode tinyint NOT NULL DEFAULT 1,
    IsPassed bit NOT NULL,
    IsBlocking bit NOT NULL DEFAULT 0,
    DifferenceAmount decimal(28, 2) NULL,
    TaxonomyLineID uniqueidentifier NULL,
    TaxonomyLineID2 uniqueidentifier NULL,
    GSanadradID uniqueidentifier NULL,
    ReportingAdjustmentID uniqueidentifier NULL,
    ResultMessage nvarchar(1000) NULL,
    CreatedAt datetime NOT NULL DEFAULT GETDATE()
)
GO

-- FinancialReportingCashFlowClassificationDAL: versioned sets per financial year (StatusCode 0
-- draft, 10 active, 90 retired) that send the cash movements of an account, by direction (1 cash
-- received, 2 cash paid), to a cash-flow (CF) taxonomy line.
CREATE TABLE FR_CashFlowClassificationSet (
    CashFlowClassificationSetID uniqueidentifier NOT NULL PRIMARY KEY,
    FinancialYear int NOT NULL,
    TaxonomyVersionID uniqueidentifier NOT NULL,
    BasedOnCashFlowClassificationSetID uniqueidentifier NULL,
    VersionNo int NOT NULL,
    SetNameFa nvarchar(250) NULL,
    StatusCode tinyint NOT NULL DEFAULT 0,
    IsLocked bit NOT NULL DEFAULT 0,
    Description nvarchar(1000) NULL,
    CreatedAt datetime NOT NULL DEFAULT GETDATE(),
    ActivatedAt datetime NULL,
    UpdatedAt datetime NULL
)
GO
CREATE TABLE FR_CashFlowAccountClassification (
    CashFlowAccountClassificationID uniqueidentifier NOT NULL PRIMARY KEY,
    CashFlowClassificationSetID uniqueidentifier NOT NULL,
    GAccID uniqueidentifier NOT NULL,
    DirectionCode tinyint NOT NULL,
    TargetTaxonomyLineID uniqueidentifier NOT NULL,
    Reason nvarchar(500) NULL,
    CreatedAt datetime NOT NULL DEFAULT GETDATE(),
    UpdatedAt datetime NULL
)
GO

-- FinancialReportingEquityChangesDAL: the equity line of the statement of financial position
-- behind each column of the statement of changes in equity (ColumnCode CAPITAL, SHARE_PREMIUM,
-- TREASURY, LEGAL_RESERVE, OTHER_RESERVE, REVALUATION, FX_RESERVE, OCI_RESERVE,
-- RETAINED_EARNINGS, OTHER_EQUITY).
CREATE TABLE FR_EquityComponent (
    TaxonomyLineID uniqueidentifier NOT NULL PRIMARY KEY,
    ColumnCode varchar(30) NOT NULL,
    ColumnTitleFa nvarchar(200) NOT NULL
)
GO

-- FinancialReportingCalculationDAL (presentation) and FinancialReportingPrintDAL: the lines a
-- presentation profile shows (with indent, bold and note reference), and the snapshots that
-- freeze a run's presented statements (StatusCode 10 frozen, 90 withdrawn) with the manual
-- disclosure rows of the run at that time.
CREATE TABLE FR_PresentationLine (
    PresentationLineID uniqueidentifier NOT NULL PRIMARY KEY,
    PresentationProfileID uniqueidentifier NOT NULL,
    TaxonomyLineID uniqueidentifier NOT NULL,
    DisplayOrder int NOT NULL DEFAULT 0,
    IndentLevel tinyint NOT NULL DEFAULT 0,
    IsBold bit NOT NULL DEFAULT 0,
    NoteReference nvarchar(30) NULL,
    IsVisible bit NOT NULL DEFAULT 1
)
GO
CREATE TABLE FR_PresentationSnapshot (
    PresentationSnapshotID uniqueidentifier NOT NULL PRIMARY KEY,
    ReportingRunID uniqueidentifier NOT NULL,
    ComparativeRunID uniqueidentifier NULL,
    PresentationProfileID uniqueidentifier NOT NULL,
    SnapshotNo int NOT NULL,
    StatusCode tinyint NOT NULL DEFAULT 10,
    ScaleCode tinyint NOT NULL DEFAULT 1,
    SnapshotTitleFa nvarchar(300) NULL,
    CreatedAt datetime NOT NULL DEFAULT GETDATE()
)
GO
CREATE TABLE FR_PresentationSnapshotLine (
    PresentationSnapshotLineID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    PresentationSnapshotID uniqueidentifier NOT NULL,
    TaxonomyLineID uniqueidentifier NOT NULL,
    StatementCode varchar(10) NOT NULL,
    LineCode varchar(120) NOT NULL,
    TitleFa nvarchar(300) NULL,
    NoteReference nvarchar(30) NULL,
    DisplayOrder int NOT NULL,
    IndentLevel tinyint NOT NULL,
    IsBold bit NOT NULL,
    CurrentAmount decimal(28, 2) NOT NULL,
    ComparativeAmount decimal(28, 2) NULL
)
GO
-- FinancialReportingDisclosureDAL (manual borrowing and tax rows of a run) and their frozen copies.
CREATE TABLE FR_DisclosureBorrowingManual (
    BorrowingRowID uniqueidentifier NOT NULL PRIMARY KEY,
    ReportingRunID uniqueidentifier NOT NULL,
    SortOrder int NOT NULL DEFAULT 0,
    LenderName nvarchar(250) NOT NULL,
    FacilityTypeTitle nvarchar(150) NULL,
    ContractNo nvarchar(100) NULL,
    ReceiveDate char(10) NULL,
    MaturityDate char(10) NULL,
    InterestRateTitle nvarchar(100) NULL,
    CurrentOpeningBalance decimal(28, 2) NOT NULL DEFAULT 0,
    CurrentDrawdownAmount decimal(28, 2) NOT NULL DEFAULT 0,
    CurrentPrincipalRepayment decimal(28, 2) NOT NULL DEFAULT 0,
    CurrentClosingBalance decimal(28, 2) NOT NULL DEFAULT 0,
    CurrentFinanceCost decimal(28, 2) NOT NULL DEFAULT 0,
    CurrentPortion decimal(28, 2) NOT NULL DEFAULT 0,
    CurrentNonCurrentPortion decimal(28, 2) NOT NULL DEFAULT 0,
    ComparativeOpeningBalance decimal(28, 2) NOT NULL DEFAULT 0,
    ComparativeDrawdownAmount decimal(28, 2) NOT NULL DEFAULT 0,
    ComparativePrincipalRepayment decimal(28, 2) NOT NULL DEFAULT 0,
    ComparativeClosingBalance decimal(28, 2) NOT NULL DEFAULT 0,
    ComparativeFinanceCost decimal(28, 2) NOT NULL DEFAULT 0,
    ComparativeCurrentPortion decimal(28, 2) NOT NULL DEFAULT 0,
    ComparativeNonCurrentPortion decimal(28, 2) NOT NULL DEFAULT 0,
    CollateralDescription nvarchar(1000) NULL,
    Notes nvarchar(2000) NULL,
    IsActive bit NOT NULL DEFAULT 1,
    PresentationSnapshotID uniqueidentifier NULL
)
GO
CREATE TABLE FR_DisclosureTaxManual (
    TaxManualRowID uniqueidentifier NOT NULL PRIMARY KEY,
    ReportingRunID uniqueidentifier NOT NULL,
    SectionCode varchar(30) NOT NULL,
    RowCode varchar(80) NULL,
    RowTitleFa nvarchar(300) NOT NULL,
    SortOrder int NOT NULL DEFAULT 0,
    IsPercent bit NOT NULL DEFAULT 0,
    CurrentAmount decimal(28, 6) NOT NULL DEFAULT 0,
    ComparativeAmount decimal(28, 6) NOT NULL DEFAULT 0,
    Notes nvarchar(1000) NULL,
    IsSystemRow bit NOT NULL DEFAULT 0,
    IsActive bit NOT NULL DEFAULT 1,
    PresentationSnapshotID uniqueidentifier NULL
)
GO
-- Disclosure notes (FinancialReportingDisclosureDAL): the notes a taxonomy version defines (a
-- note's statement lines carry its DisclosureCode), a run's package of them (StatusCode 0 open),
-- the content written for a run's note (kept apart so a rebuilt package gets it back), and related
-- parties (detail accounts), as a snapshot freezes them.
CREATE TABLE FR_DisclosureDefinition (
    DisclosureDefinitionID uniqueidentifier NOT NULL PRIMARY KEY,
    TaxonomyVersionID uniqueidentifier NOT NULL,
    DisclosureCode varchar(30) NOT NULL,
    TitleFa nvarchar(300) NOT NULL,
    NoteTypeCode tinyint NOT NULL DEFAULT 1,
    SourceModeCode tinyint NOT NULL DEFAULT 1,
    ManualContentRequired bit NOT NULL DEFAULT 0,
    DisplayOrder int NOT NULL DEFAULT 0,
    ScheduleTitleFa nvarchar(300) NULL,
    IsActive bit NOT NULL DEFAULT 1
)
GO
CREATE TABLE FR_DisclosurePackage (
    DisclosurePackageID uniqueidentifier NOT NULL PRIMARY KEY,
    ReportingRunID uniqueidentifier NOT NULL,
    ComparativeRunID uniqueidentifier NULL,
    PresentationProfileID uniqueidentifier NOT NULL,
    VersionNo int NOT NULL DEFAULT 1,
    StatusCode tinyint NOT NULL DEFAULT 0,
    IsLocked bit NOT NULL DEFAULT 0,
    CreatedAt datetime NOT NULL DEFAULT GETDATE()
)
GO
CREATE TABLE FR_DisclosurePackageNote (
    DisclosurePackageNoteID uniqueidentifier NOT NULL PRIMARY KEY,
    DisclosurePackageID uniqueidentifier NOT NULL,
    DisclosureDefinitionID uniqueidentifier NOT NULL,
    NoteNo int NOT NULL,
    ContentStatusCode tinyint NOT NULL DEFAULT 0,
    NarrativeText nvarchar(max) NULL,
    LastUpdatedAt datetime NULL,
    LastUpdatedBy uniqueidentifier NULL
)
GO
CREATE TABLE FR_DisclosureNoteContent (
    ReportingRunID uniqueidentifier NOT NULL,
    DisclosureCode varchar(30) NOT NULL,
    NarrativeText nvarchar(max) NULL,
    ContentStatusCode tinyint NOT NULL DEFAULT 0,
    UpdatedAt datetime NOT NULL DEFAULT GETDATE(),
    UpdatedBy uniqueidentifier NULL
)
GO
CREATE TABLE FR_PresentationSnapshotNote (
    PresentationSnapshotNoteID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    PresentationSnapshotID uniqueidentifier NOT NULL,
    NoteCode varchar(30) NOT NULL,
    TitleFa nvarchar(300) NULL,
    DisplayOrder int NOT NULL,
    NarrativeText nvarchar(max) NULL,
    ContentStatusCode tinyint NOT NULL DEFAULT 0
)
GO
CREATE TABLE FR_RelatedParty (
    RelatedPartyID uniqueidentifier NOT NULL PRIMARY KEY,
    GSubDetailID uniqueidentifier NOT NULL,
    RelationTitleFa nvarchar(200) NULL,
    PartyTitleOverride nvarchar(250) NULL,
    Notes nvarchar(1000) NULL,
    IsActive bit NOT NULL DEFAULT 1
)
GO
-- Balances of each active related party's detail account over the run's year: before the
-- period (opening), in it (debit, credit, movements); the same over the comparative run.
CREATE TABLE FR_PresentationSnapshotRelatedParty (
    PresentationSnapshotID uniqueidentifier NOT NULL,
    RelatedPartyID uniqueidentifier NOT NULL,
    GSubDetailID uniqueidentifier NOT NULL,
    RelationTitleFa nvarchar(200) NULL,
    PartyName nvarchar(250) NULL,
    SubDetailCode nvarchar(50) NULL,
    CurrentOpeningBalance decimal(28, 2) NOT NULL,
    CurrentDebit decimal(28, 2) NOT NULL,
    CurrentCredit decimal(28, 2) NOT NULL,
    CurrentMovementCount bigint NOT NULL,
    ComparativeOpeningBalance decimal(28, 2) NULL,
    ComparativeDebit decimal(28, 2) NULL,
    ComparativeCredit decimal(28, 2) NULL,
    ComparativeMovementCount bigint NULL
)
GO
-- The schedule rows of each frozen note (one per account behind it, then the total row).
CREATE TABLE FR_PresentationSnapshotNoteRow (
    PresentationSnapshotID uniqueidentifier NOT NULL,
    NoteCode varchar(30) NOT NULL,
    RowKey nvarchar(36) NOT NULL,
    GAccID uniqueidentifier NULL,
    AccCode nvarchar(50) NULL,
    RowTitleFa nvarchar(300) NULL,
    SortOrder int NOT NULL,
    CurrentAmount decimal(28, 2) NOT NULL,
    ComparativeAmount decimal(28, 2) NULL,
    IsTotalRow bit NOT NULL
)
GO

-- FinancialReportingDisclosureDAL (inventory note): the kinds of goods the inventory schedule is
-- grouped by, and the goods lines of a stock receipt (tblReceiptStock).
CREATE TABLE FR_InvKalaType (
    InvKalaTypeID int NOT NULL PRIMARY KEY,
    InvKalaTypeName nvarchar(100) NOT NULL
)
GO
CREATE TABLE tblReceiptStockItems (
    GReceiptStockItemsID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GReceiptStockID uniqueidentifier NOT NULL,
    GKalaID uniqueidentifier NOT NULL,
    Quantity decimal(18, 3) NOT NULL,
    Amount decimal(28, 2) NOT NULL
)
GO

-- FinancialReportingDisclosureDAL (fixed-asset note): kinds of fixed assets, each with its
-- accumulated-depreciation account, and the assets, each carried on voucher lines by its detail
-- ledger item (GSubDetailID).
CREATE TABLE tblChattelsKind (
    GChattelsKindID uniqueidentifier NOT NULL PRIMARY KEY,
    ChattelsKindName nvarchar(100) NOT NULL,
    GDepreciationAccID uniqueidentifier NULL
)
GO
CREATE TABLE tblChattels (
    GChattelsID uniqueidentifier NOT NULL PRIMARY KEY,
    GChattelsKindID uniqueidentifier NULL,
    ChattelsNo nvarchar(20) NULL,
    PlaqueNo nvarchar(20) NULL,
    ChattelsName nvarchar(200) NULL,
    AcquisitionDate nvarchar(10) NULL,
    DisposalDate nvarchar(10) NULL,
    GSubDetailID uniqueidentifier NULL
)
GO

-- FinancialReportingPrintDAL (inventory and fixed-asset schedules): the inventory and fixed-asset
-- note summaries as a snapshot froze them.
CREATE TABLE FR_PresentationSnapshotInventoryRow (
    PresentationSnapshotID uniqueidentifier NOT NULL,
    RowKey nvarchar(36) NOT NULL,
    InvKalaTypeID int NULL,
    RowTitleFa nvarchar(300) NULL,
    SortOrder int NOT NULL,
    CurrentAmount decimal(28, 2) NOT NULL,
    ComparativeAmount decimal(28, 2) NULL,
    ChangeAmount decimal(28, 2) NULL,
    CurrentItemCount int NOT NULL,
    ComparativeItemCount int NOT NULL,
    CurrentWarehouseCount int NOT NULL,
    ComparativeWarehouseCount int NOT NULL,
    CurrentPositionCount int NOT NULL,
    ComparativePositionCount int NOT NULL,
    CurrentNegativePositionCount int NOT NULL,
    ComparativeNegativePositionCount int NOT NULL,
    IsReconciliationRow bit NOT NULL,
    IsTotalRow bit NOT NULL
)
GO
CREATE TABLE FR_PresentationSnapshotPPERow (
    PresentationSnapshotID uniqueidentifier NOT NULL,
    RowKey nvarchar(36) NOT NULL,
    GChattelsKindID uniqueidentifier NULL,
    RowTitleFa nvarchar(300) NULL,
    SortOrder int NOT NULL,
    CurrentOpeningNet decimal(28, 2) NOT NULL,
    CurrentAdditions decimal(28, 2) NOT NULL,
    CurrentRevaluation decimal(28, 2) NOT NULL,
    CurrentDepreciation decimal(28, 2) NOT NULL,
    CurrentDisposals decimal(28, 2) NOT NULL,
    CurrentClosingNet decimal(28, 2) NOT NULL,
    ComparativeOpeningNet decimal(28, 2) NULL,
    ComparativeAdditions decimal(28, 2) NULL,
    ComparativeRevaluation decimal(28, 2) NULL,
    ComparativeDepreciation decimal(28, 2) NULL,
    ComparativeDisposals decimal(28, 2) NULL,
    ComparativeClosingNet decimal(28, 2) NULL,
    CurrentAssetCount int NOT NULL,
    ComparativeAssetCount int NOT NULL,
    CurrentAdditionCount int NOT NULL,
    ComparativeAdditionCount int NOT NULL,
    CurrentDisposalCount int NOT NULL,
    ComparativeDisposalCount int NOT NULL,
    IsReconciliationRow bit NOT NULL,
    IsTotalRow bit NOT NULL
)
GO
