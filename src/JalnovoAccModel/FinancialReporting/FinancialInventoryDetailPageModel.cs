/*
 * Wraps one page of inventory detail rows with the page number, page size and four row counts.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialInventoryDetailPageModel
    {
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
        public long AllRows { get; set; }
        public long CurrentRows { get; set; }
        public long ComparativeRows { get; set; }
        /// <summary>
        /// No page count is stored; with FilteredRows 120 and PageSize 50, rounding 120/50 up gives
        /// 3 pages.
        /// </summary>
        public long FilteredRows { get; set; }
        public List<FinancialInventoryDetailRowModel> Rows { get; set; } = new List<FinancialInventoryDetailRowModel>();
    }
}
