/*
 * Holds one validation rule definition: code, title, type and severity codes, a blocking flag, a
 * decimal tolerance and a parameter string kept as raw text.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialValidationRuleModel
    {
        public Guid ValidationRuleID { get; set; }
        /// <summary>
        /// Nullable, so a rule need not belong to a single taxonomy version.
        /// </summary>
        public Guid? TaxonomyVersionID { get; set; }
        public string RuleCode { get; set; }
        public string RuleTitleFa { get; set; }
        public byte RuleTypeCode { get; set; }
        public byte SeverityCode { get; set; }
        public bool IsBlocking { get; set; }
        public decimal ToleranceAmount { get; set; }
        /// <summary>
        /// Kept as a string; nothing in this class parses it.
        /// </summary>
        public string ParameterJson { get; set; }
        public bool IsActive { get; set; }
        public byte[] RowVer { get; set; }
    }
}
