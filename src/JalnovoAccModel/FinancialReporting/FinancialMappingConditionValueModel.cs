/*
 * One value for a mapping condition, with one nullable slot for each type (Guid, int, decimal,
 * string, bool) and a ValueOrder position.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialMappingConditionValueModel
    {
        public long MappingConditionValueID { get; set; }
        public long MappingConditionID { get; set; }
        public short ValueOrder { get; set; }
        /// <summary>
        /// Nothing here forces exactly one slot to be filled, so all five may be null or several
        /// may be set at once.
        /// </summary>
        public Guid? GuidValue { get; set; }
        public int? IntValue { get; set; }
        public decimal? DecimalValue { get; set; }
        public string StringValue { get; set; }
        public bool? BitValue { get; set; }
    }
}
