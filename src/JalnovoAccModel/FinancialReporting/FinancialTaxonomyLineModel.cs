/*
 * Holds one node of a taxonomy tree for a version: its own Guid, an optional parent Guid, a child
 * list, and display, coding and policy fields. The tree can be read two ways, through
 * ParentTaxonomyLineID and through Children. Nothing here keeps the two in step, so whoever builds
 * the tree must fill both.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialTaxonomyLineModel
    {
        public Guid TaxonomyLineID { get; set; }
        /// <summary>
        /// Nullable, so a line may carry no parent id.
        /// </summary>
        public Guid? ParentTaxonomyLineID { get; set; }
        /// <summary>
        /// Starts as an empty list, so code can add children or iterate without a null check,
        /// unless a caller assigns null.
        /// </summary>
        public List<FinancialTaxonomyLineModel> Children { get; set; } = new List<FinancialTaxonomyLineModel>();
        public Guid TaxonomyVersionID { get; set; }
        public string LineCode { get; set; }
        public string StatementCode { get; set; }
        public int DisplayOrder { get; set; }
        public string TitleFa { get; set; }
        public string TitleEn { get; set; }
        public byte NodeTypeCode { get; set; }
        public byte CalculationTypeCode { get; set; }
        public byte NormalBalanceCode { get; set; }
        public byte CurrentNonCurrentCode { get; set; }
        public string DisclosureCode { get; set; }
        public bool IsCore { get; set; }
        public bool IsActive { get; set; }
        public bool AllowMapping { get; set; }
        public bool AllowAdjustment { get; set; }
        public byte ZeroDisplayPolicyCode { get; set; }
        public byte PrintPolicyCode { get; set; }
        /// <summary>
        /// A byte array held as is; the class neither fills it nor compares it.
        /// </summary>
        public byte[] RowVer { get; set; }
    }
}
