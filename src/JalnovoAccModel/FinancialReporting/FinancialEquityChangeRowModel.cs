/*
 * One equity-change row for a reporting run. It holds the run, year and revision, the row's
 * taxonomy line, code, title and order, then ten decimal component columns and a Total.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialEquityChangeRowModel
    {
        public Guid ReportingRunID { get; set; }
        public int FinancialYear { get; set; }
        public int RevisionNo { get; set; }
        public Guid RowTaxonomyLineID { get; set; }
        public string RowCode { get; set; }
        public string RowTitleFa { get; set; }
        public int DisplayOrder { get; set; }
        public decimal Capital { get; set; }
        public decimal SharePremium { get; set; }
        public decimal Treasury { get; set; }
        public decimal LegalReserve { get; set; }
        public decimal OtherReserve { get; set; }
        public decimal Revaluation { get; set; }
        public decimal FxReserve { get; set; }
        public decimal OciReserve { get; set; }
        public decimal RetainedEarnings { get; set; }
        public decimal OtherEquity { get; set; }
        /// <summary>
        /// Total is stored, not computed from the ten columns above. For example, setting Capital
        /// 100 and RetainedEarnings 20 with the rest at 0 leaves Total at 0 until it is set to 120
        /// explicitly.
        /// </summary>
        public decimal Total { get; set; }
    }
}
