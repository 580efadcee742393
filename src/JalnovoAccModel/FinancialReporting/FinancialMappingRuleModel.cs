/*
 * One rule in a mapping set that points at a taxonomy line. It carries identification and
 * priority, amount-basis and balance-override codes, a multiplier, period bounds and three
 * inclusion flags. It also holds a match mode, a stop flag, an active flag, a description, version
 * bytes and its conditions.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialMappingRuleModel
    {
        public Guid MappingRuleID { get; set; }
        /// <summary>
        /// Conditions starts empty, so code can iterate it without a null check unless null was
        /// assigned.
        /// </summary>
        public List<FinancialMappingConditionModel> Conditions { get; set; } = new List<FinancialMappingConditionModel>();
        public Guid MappingSetID { get; set; }
        public Guid TaxonomyLineID { get; set; }
        public string LineCode { get; set; }
        public string LineTitleFa { get; set; }
        public string RuleCode { get; set; }
        public int Priority { get; set; }
        public byte AmountBasisCode { get; set; }
        public byte? NormalBalanceOverrideCode { get; set; }
        /// <summary>
        /// Multiplier defaults to 0, so a rule built without setting it carries a multiplier of 0,
        /// not 1.
        /// </summary>
        public decimal Multiplier { get; set; }
        /// <summary>
        /// PeriodFrom and PeriodTo are strings, so any range test on them compares text.
        /// </summary>
        public string PeriodFrom { get; set; }
        public string PeriodTo { get; set; }
        public bool IncludeOpening { get; set; }
        public bool IncludeTempClose { get; set; }
        public bool IncludeYearClose { get; set; }
        public byte MatchModeCode { get; set; }
        public bool StopProcessing { get; set; }
        public bool IsActive { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// RowVer is a byte array, and == compares references, so comparing two versions needs a
        /// byte-by-byte comparison.
        /// </summary>
        public byte[] RowVer { get; set; }
    }
}
