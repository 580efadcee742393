/*
 * One trace entry that explains an amount in an equity-change cell. It is keyed by a long ID and
 * points at the run, the row line and a column code. It also carries a byte trace type and its
 * title, the Sanad and account details, a source line, the amount and a description.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialEquityChangeTraceModel
    {
        public long EquityChangeTraceID { get; set; }
        public Guid ReportingRunID { get; set; }
        public Guid RowTaxonomyLineID { get; set; }
        /// <summary>
        /// RowTaxonomyLineID has the same name and type as the row key in
        /// FinancialEquityChangeRowModel, but ColumnCode is free text and is not checked against
        /// that model's property names.
        /// </summary>
        public string ColumnCode { get; set; }
        public string ColumnTitleFa { get; set; }
        public byte TraceTypeCode { get; set; }
        public string TraceTypeTitleFa { get; set; }
        public string SanadNo { get; set; }
        public string SanadDate { get; set; }
        public string AccCode { get; set; }
        public string AccName { get; set; }
        public string ArticleDescription { get; set; }
        public string SourceLineCode { get; set; }
        public string SourceLineTitleFa { get; set; }
        public decimal Amount { get; set; }
        public string TraceDescription { get; set; }
    }
}
