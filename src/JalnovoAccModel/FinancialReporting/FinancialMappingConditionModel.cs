/*
 * One condition of a mapping rule: its long key, the parent rule key, group and order numbers,
 * field and operator codes, a Negate flag and the list of values.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialMappingConditionModel
    {
        public long MappingConditionID { get; set; }
        public Guid MappingRuleID { get; set; }
        public short ConditionGroupNo { get; set; }
        public short ConditionOrder { get; set; }
        public string FieldCode { get; set; }
        public string OperatorCode { get; set; }
        public bool Negate { get; set; }
        /// <summary>
        /// Values starts as an empty list, so a condition without values has an empty list rather
        /// than null unless a caller assigns null.
        /// </summary>
        public List<FinancialMappingConditionValueModel> Values { get; set; } = new List<FinancialMappingConditionValueModel>();
    }
}
