/*
 * Holds one account row with three debit sums and three credit sums numbered 1 to 3. The meaning
 * of each index comes from the code that fills the row; all six are stored, never computed.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class ProfitReport
    {
        public string AccCode { get; set; }
        public string AccName { get; set; }
        public decimal SumDebit1 { get; set; }
        public decimal SumDebit2 { get; set; }
        public decimal SumDebit3 { get; set; }
        public decimal SumCredit1 { get; set; }
        public decimal SumCredit2 { get; set; }
        public decimal SumCredit3 { get; set; }
    }
}
