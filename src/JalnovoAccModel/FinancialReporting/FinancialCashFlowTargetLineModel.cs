/*
 * Describes one target line with a Guid line key, a LineCode, a TitleFa text and an int
 * DisplayOrder.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialCashFlowTargetLineModel
    {
        public Guid TaxonomyLineID { get; set; }
        public string LineCode { get; set; }
        public string TitleFa { get; set; }
        public int DisplayOrder { get; set; }
    }
}
