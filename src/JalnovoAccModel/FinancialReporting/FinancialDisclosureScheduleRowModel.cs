/*
 * One row of a disclosure schedule: a key, an optional account Guid and code, a title and sort
 * order, a current amount, and optional comparative and change amounts.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialDisclosureScheduleRowModel
    {
        public string RowKey { get; set; }
        public Guid? GAccID { get; set; }
        public string AccCode { get; set; }
        public string RowTitleFa { get; set; }
        public int SortOrder { get; set; }
        public decimal CurrentAmount { get; set; }
        public decimal? ComparativeAmount { get; set; }
        public decimal? ChangeAmount { get; set; }
        /// <summary>
        /// IsReconciliationRow and IsTotalRow are separate bools, and nothing stops both from being
        /// true.
        /// </summary>
        public bool IsReconciliationRow { get; set; }
        public bool IsTotalRow { get; set; }
    }
}
