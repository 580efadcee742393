/*
 * Holds one manually entered row of a tax statement for a reporting run. It carries section and
 * row codes and titles, a sort position, two decimal amounts, notes and flags, and has no logic of
 * its own.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialTaxManualRowModel
    {
        public Guid TaxManualRowID { get; set; }
        public Guid ReportingRunID { get; set; }
        public string SectionCode { get; set; }
        public string SectionTitleFa { get; set; }
        public string RowCode { get; set; }
        public string RowTitleFa { get; set; }
        public int SortOrder { get; set; }
        /// <summary>
        /// This is only a flag: the amounts stay plain decimals, and nothing here scales them or
        /// checks them against it.
        /// </summary>
        public bool IsPercent { get; set; }
        public decimal CurrentAmount { get; set; }
        public decimal ComparativeAmount { get; set; }
        public string Notes { get; set; }
        public bool IsSystemRow { get; set; }
        public bool IsActive { get; set; }
    }
}
