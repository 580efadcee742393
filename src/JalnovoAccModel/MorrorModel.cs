/*
 * Holds one account row of a report: Before fields, sums and rem fields for credit and debit, each
 * with an _Arzi twin, all as settable decimals.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class MorrorModel
    {
        public Guid GAccId { get; set; }
        public string AccCode { get; set; }
        public string AccName { get; set; }
        public decimal CreditBefore { get; set; }
        public decimal CreditBefore_Arzi { get; set; }
        public decimal DebitBefore { get; set; }
        public decimal DebitBefore_Arzi { get; set; }
        public decimal SumCredit { get; set; }
        public decimal SumDebit { get; set; }
        public decimal Debit_Arzi { get; set; }
        public decimal Credit_Arzi { get; set; }
        /// <summary>
        /// Debitrem and Creditrem are stored values; nothing here derives them from the Before and
        /// Sum fields.
        /// </summary>
        public decimal Debitrem { get; set; }
        public decimal Creditrem { get; set; }
        public decimal Debitrem_Arzi { get; set; }
        public decimal Creditrem_Arzi { get; set; }
    }
}
