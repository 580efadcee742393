/*
 * Reports whether the foundation is ready, with a message, family and version codes, an optional
 * taxonomy version key and four counts.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialFoundationStatusModel
    {
        public bool IsReady { get; set; }
        public string Message { get; set; }
        public string FamilyCode { get; set; }
        public string VersionCode { get; set; }
        /// <summary>
        /// TaxonomyVersionID can be null while the counts are still set, and IsReady is not derived
        /// from any of these fields here.
        /// </summary>
        public Guid? TaxonomyVersionID { get; set; }
        public int TaxonomyLineCount { get; set; }
        public int FormulaCount { get; set; }
        public int ValidationRuleCount { get; set; }
        public int PresentationProfileCount { get; set; }
    }
}
