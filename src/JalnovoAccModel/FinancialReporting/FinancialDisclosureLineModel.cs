/*
 * One statement line for a disclosure, with a current amount and an optional comparative amount.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialDisclosureLineModel
    {
        public string StatementCode { get; set; }
        public string StatementTitle { get; set; }
        public string LineCode { get; set; }
        public string TitleFa { get; set; }
        public decimal CurrentAmount { get; set; }
        /// <summary>
        /// ComparativeAmount is decimal?, so null can stand apart from zero, while CurrentAmount
        /// always holds a number.
        /// </summary>
        public decimal? ComparativeAmount { get; set; }
    }
}
