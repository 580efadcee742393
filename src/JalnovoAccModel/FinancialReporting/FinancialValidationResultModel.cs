using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialValidationResultModel
    {
        public long ValidationResultID { get; set; }
        public System.Guid ReportingRunID { get; set; }
        public System.Guid? ValidationRuleID { get; set; }
        public string RuleCode { get; set; }
        public byte SeverityCode { get; set; }
        public bool IsPassed { get; set; }
        public bool IsBlocking { get; set; }
        public decimal? DifferenceAmount { get; set; }
        public System.Guid? TaxonomyLineID { get; set; }
        public System.Guid? TaxonomyLineID2 { get; set; }
        public System.Guid? GSanadradID { get; set; }
        public System.Guid? ReportingAdjustmentID { get; set; }
        public string ResultMessage { get; set; }
        public System.DateTime CreatedAt { get; set; }
    }
}
