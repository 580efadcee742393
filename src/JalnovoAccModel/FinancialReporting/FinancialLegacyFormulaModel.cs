/*
 * Pairs a legacy code, title and FormulaEng text with a taxonomy line's key, code and title.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialLegacyFormulaModel
    {
        public string LegacyCode { get; set; }
        public string LegacyTitle { get; set; }
        /// <summary>
        /// FormulaEng is kept as raw text and is not parsed or checked here.
        /// </summary>
        public string FormulaEng { get; set; }
        public Guid TaxonomyLineID { get; set; }
        public string LineCode { get; set; }
        public string LineTitleFa { get; set; }
    }
}
