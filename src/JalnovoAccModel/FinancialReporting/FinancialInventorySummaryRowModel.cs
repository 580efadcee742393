/*
 * One inventory summary row: an optional Kala type, a title and sort order, current, comparative
 * and change amounts, current and comparative counts of items, warehouses, positions and negative
 * positions, and reconciliation and total flags.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialInventorySummaryRowModel
    {
        public string RowKey { get; set; }
        /// <summary>
        /// InvKalaTypeID is nullable, so a row may carry no type number at all.
        /// </summary>
        public int? InvKalaTypeID { get; set; }
        public string RowTitleFa { get; set; }
        public int SortOrder { get; set; }
        public decimal CurrentAmount { get; set; }
        public decimal? ComparativeAmount { get; set; }
        /// <summary>
        /// ChangeAmount is stored, not computed. When ComparativeAmount is null there is no
        /// comparative figure here from which to derive it.
        /// </summary>
        public decimal? ChangeAmount { get; set; }
        public int CurrentItemCount { get; set; }
        public int ComparativeItemCount { get; set; }
        public int CurrentWarehouseCount { get; set; }
        public int ComparativeWarehouseCount { get; set; }
        public int CurrentPositionCount { get; set; }
        public int ComparativePositionCount { get; set; }
        public int CurrentNegativePositionCount { get; set; }
        public int ComparativeNegativePositionCount { get; set; }
        /// <summary>
        /// IsReconciliationRow and IsTotalRow are separate flags, and nothing stops both from being
        /// set.
        /// </summary>
        public bool IsReconciliationRow { get; set; }
        public bool IsTotalRow { get; set; }
    }
}
