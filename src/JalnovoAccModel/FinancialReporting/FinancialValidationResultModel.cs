/*
 * Holds one outcome of a validation rule within a reporting run. It has optional links to the
 * rule, to up to two taxonomy lines, a document row and an adjustment, and it has no logic.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialValidationResultModel
    {
        /// <summary>
        /// A long key, unlike the Guid ids used by the other records in this namespace.
        /// </summary>
        public long ValidationResultID { get; set; }
        public Guid ReportingRunID { get; set; }
        public Guid? ValidationRuleID { get; set; }
        public string RuleCode { get; set; }
        public byte SeverityCode { get; set; }
        public bool IsPassed { get; set; }
        public bool IsBlocking { get; set; }
        /// <summary>
        /// Nullable, so a result may carry no amount at all.
        /// </summary>
        public decimal? DifferenceAmount { get; set; }
        public Guid? TaxonomyLineID { get; set; }
        public Guid? TaxonomyLineID2 { get; set; }
        public Guid? GSanadradID { get; set; }
        public Guid? ReportingAdjustmentID { get; set; }
        public string ResultMessage { get; set; }
        public DateTime CreatedAt { get; set; }
    }
}
