/*
 * One PPE summary row. It holds an optional kind, a title and sort order, six current and six
 * comparative amounts, three pairs of asset, addition and disposal counts, and reconciliation and
 * total flags.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialPpeSummaryRowModel
    {
        public string RowKey { get; set; }
        /// <summary>
        /// GChattelsKindID is nullable, so a row may carry no kind key.
        /// </summary>
        public Guid? GChattelsKindID { get; set; }
        public string RowTitleFa { get; set; }
        public int SortOrder { get; set; }
        /// <summary>
        /// The Current and Comparative amounts form six matched pairs: opening net, additions,
        /// revaluation, depreciation, disposals and closing net.
        /// </summary>
        public decimal CurrentOpeningNet { get; set; }
        public decimal CurrentAdditions { get; set; }
        public decimal CurrentRevaluation { get; set; }
        public decimal CurrentDepreciation { get; set; }
        public decimal CurrentDisposals { get; set; }
        public decimal CurrentClosingNet { get; set; }
        /// <summary>
        /// The comparative amounts are non-nullable decimals, unlike the decimal? comparative
        /// fields of the inventory and disclosure rows, so a missing comparative period can only
        /// appear as 0.
        /// </summary>
        public decimal ComparativeOpeningNet { get; set; }
        public decimal ComparativeAdditions { get; set; }
        public decimal ComparativeRevaluation { get; set; }
        public decimal ComparativeDepreciation { get; set; }
        public decimal ComparativeDisposals { get; set; }
        public decimal ComparativeClosingNet { get; set; }
        public int CurrentAssetCount { get; set; }
        public int ComparativeAssetCount { get; set; }
        public int CurrentAdditionCount { get; set; }
        public int ComparativeAdditionCount { get; set; }
        public int CurrentDisposalCount { get; set; }
        public int ComparativeDisposalCount { get; set; }
        public bool IsReconciliationRow { get; set; }
        /// <summary>
        /// IsReconciliationRow and IsTotalRow are independent, and nothing prevents both from being
        /// true.
        /// </summary>
        public bool IsTotalRow { get; set; }
    }
}
