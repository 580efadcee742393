/*
 * Plain property classes that carry rows from the financial-reporting queries and procedures to
 * callers, with no logic of their own. The data-access methods fill them one reader row at a time.
 * Their nullable properties are the ones filled from columns that may hold DBNull.
 */
using System;

namespace JalnovoAccModel.FinancialReporting
{
    /// <summary>
    /// Summary of one calculation run. It is filled either from the calculation procedure's result
    /// row or from SelectLatestResult's query, which rebuilds the same columns from stored tables.
    /// </summary>
    public sealed class FinancialCalculationResultModel
    {
        public Guid ReportingRunID { get; set; }
        public int RevisionNo { get; set; }
        public int FinancialYear { get; set; }
        public string PeriodStart { get; set; }
        public string PeriodEnd { get; set; }
        public Guid MappingSetID { get; set; }
        public int MappingVersionNo { get; set; }
        public decimal AssetsTotal { get; set; }
        public decimal LiabilitiesTotal { get; set; }
        public decimal EquityTotal { get; set; }
        public decimal LiabilitiesEquityTotal { get; set; }
        /// <summary>
        /// Assets total minus LiabilitiesEquityTotal: zero means the two agree, and a positive
        /// value means assets are larger.
        /// </summary>
        public decimal BalanceDifference { get; set; }
        public long MaterializedSourceCount { get; set; }
        public int CalculatedLineCount { get; set; }
    }

    /// <summary>
    /// One stored line of a statement for a run, together with its position in the taxonomy tree.
    /// </summary>
    public sealed class FinancialStatementLineViewModel
    {
        public Guid ReportingRunID { get; set; }
        public Guid TaxonomyLineID { get; set; }
        public Guid? ParentTaxonomyLineID { get; set; }
        public string StatementCode { get; set; }
        public string LineCode { get; set; }
        public string TitleFa { get; set; }
        public int DisplayOrder { get; set; }
        /// <summary>
        /// 0 for root lines and also for lines the tree query cannot reach from an active root.
        /// </summary>
        public int Depth { get; set; }
        public byte NodeTypeCode { get; set; }
        public byte CalculationTypeCode { get; set; }
        public decimal BookAmount { get; set; }
        public decimal AdjustmentAmount { get; set; }
        public decimal FormulaAmount { get; set; }
        public decimal FinalAmount { get; set; }
        public long MatchedArticleCount { get; set; }
        public byte CalculationStatusCode { get; set; }
    }

    /// <summary>
    /// One source row behind a line's amount, as the drill-down procedure returns it. The nullable
    /// Guid, byte and int properties are null where that procedure returns DBNull.
    /// </summary>
    public sealed class FinancialRunSourceDetailModel
    {
        public long ReportingRunSourceID { get; set; }
        public Guid ReportingRunID { get; set; }
        public Guid TaxonomyLineID { get; set; }
        public Guid? MappingRuleID { get; set; }
        public Guid? GSanadradID { get; set; }
        public Guid? GSanadID { get; set; }
        public Guid? GAccID { get; set; }
        public string AccCode { get; set; }
        public string AccName { get; set; }
        public string SanadNo { get; set; }
        public string SanadDate { get; set; }
        public string SanadStatus { get; set; }
        public byte? OperKind { get; set; }
        public string ArticleDescription { get; set; }
        public string SubDetailName { get; set; }
        public string SubDetailName5 { get; set; }
        public string SubDetailName6 { get; set; }
        public decimal Debit { get; set; }
        public decimal Credit { get; set; }
        public decimal AppliedAmount { get; set; }
        public int? MatchPriority { get; set; }
    }


    /// <summary>
    /// One operand directly under the root node of a formula that belongs to an owner line.
    /// </summary>
    public sealed class FinancialFormulaDrilldownItemModel
    {
        public Guid OwnerTaxonomyLineID { get; set; }
        public int NodeOrder { get; set; }
        public byte NodeTypeCode { get; set; }
        public Guid? RefTaxonomyLineID { get; set; }
        public string RefStatementCode { get; set; }
        public string RefLineCode { get; set; }
        public string RefTitleFa { get; set; }
        public decimal? ConstantValue { get; set; }
        public decimal MultiplyBy { get; set; }
        public decimal RefBookAmount { get; set; }
        public decimal RefAdjustmentAmount { get; set; }
        public decimal RefFormulaAmount { get; set; }
        public decimal RefFinalAmount { get; set; }
        /// <summary>
        /// Already scaled in the query: the referenced FinalAmount or ConstantValue times
        /// MultiplyBy, for example 500 × -1 = -500.
        /// </summary>
        public decimal ContributionAmount { get; set; }
    }

    /// <summary>
    /// A presentation profile available for the taxonomy version of a run.
    /// </summary>
    public sealed class FinancialPresentationProfileModel
    {
        public Guid PresentationProfileID { get; set; }
        public Guid TaxonomyVersionID { get; set; }
        public string ProfileCode { get; set; }
        public int VersionNo { get; set; }
        public string ProfileNameFa { get; set; }
        public string ProfileNameEn { get; set; }
        public byte StatusCode { get; set; }
        public bool IsDefault { get; set; }
        public string Description { get; set; }
        public byte[] RowVer { get; set; }
    }

    /// <summary>
    /// A statement line laid out by a presentation profile, with the current run's amount and
    /// optional comparison values.
    /// </summary>
    public sealed class FinancialPresentationLineViewModel
    {
        public Guid PresentationLineID { get; set; }
        public Guid TaxonomyLineID { get; set; }
        public string StatementCode { get; set; }
        public string LineCode { get; set; }
        public string TitleFa { get; set; }
        public string NoteReference { get; set; }
        public int DisplayOrder { get; set; }
        public int IndentLevel { get; set; }
        public bool IsBold { get; set; }
        public byte NodeTypeCode { get; set; }
        public decimal CurrentAmount { get; set; }
        /// <summary>
        /// Null, along with ChangeAmount and ChangePercent, whenever the presentation procedure
        /// returns DBNull for it.
        /// </summary>
        public decimal? ComparativeAmount { get; set; }
        public decimal? ChangeAmount { get; set; }
        public decimal? ChangePercent { get; set; }
    }

    /// <summary>
    /// Header of a presentation snapshot. LineCount is counted from stored snapshot lines when read
    /// by SelectLatestPresentationSnapshot and is taken from the creation procedure's row
    /// otherwise.
    /// </summary>
    public sealed class FinancialPresentationSnapshotModel
    {
        public Guid PresentationSnapshotID { get; set; }
        public Guid ReportingRunID { get; set; }
        public Guid? ComparativeRunID { get; set; }
        public Guid PresentationProfileID { get; set; }
        public int SnapshotNo { get; set; }
        public byte StatusCode { get; set; }
        public byte ScaleCode { get; set; }
        public string SnapshotTitleFa { get; set; }
        public DateTime CreatedAt { get; set; }
        public int LineCount { get; set; }
    }
}
