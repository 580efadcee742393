/*
 * Holds one Taraz row with a code and name, FirstPrice and EndPrice, two formula strings
 * (TFormulaFar, TFormulaEng) and an AccCode.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class SMTarazModel
    {
        public string TCode { get; set; }
        public string TName { get; set; }
        public decimal FirstPrice { get; set; }
        public decimal EndPrice { get; set; }
        public string TFormulaFar { get; set; }
        public string TFormulaEng { get; set; }
        public string AccCode { get; set; }
        /// <summary>
        /// Debit, Credit, DebitAvaldore and CreditAvaldore are four independent sums, and none is
        /// derived from the others here.
        /// </summary>
        public decimal Debit { get; set; }
        public decimal Credit { get; set; }
        public decimal DebitAvaldore { get; set; }
        public decimal CreditAvaldore { get; set; }
    }
}
