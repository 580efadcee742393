/*
 * One calculated line of a reporting run. It carries the line key, run and taxonomy keys, code and
 * title, four decimal amounts, a matched-article count, a status code, a trace hash and the
 * calculation time.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialReportingRunLineModel
    {
        public long ReportingRunLineID { get; set; }
        public Guid ReportingRunID { get; set; }
        public Guid TaxonomyLineID { get; set; }
        public string LineCode { get; set; }
        public string TitleFa { get; set; }
        public decimal BookAmount { get; set; }
        public decimal AdjustmentAmount { get; set; }
        public decimal FormulaAmount { get; set; }
        /// <summary>
        /// FinalAmount is stored rather than summed here. For example, BookAmount 100,
        /// AdjustmentAmount 10 and FormulaAmount 0 do not set FinalAmount by themselves.
        /// </summary>
        public decimal FinalAmount { get; set; }
        public long MatchedArticleCount { get; set; }
        /// <summary>
        /// CalculationStatusCode is a byte, and its values carry no meaning in this class.
        /// </summary>
        public byte CalculationStatusCode { get; set; }
        /// <summary>
        /// TraceHash is a byte array that may be null, and comparing it needs a byte-by-byte check
        /// because == compares references.
        /// </summary>
        public byte[] TraceHash { get; set; }
        public DateTime CalculatedAt { get; set; }
    }
}
