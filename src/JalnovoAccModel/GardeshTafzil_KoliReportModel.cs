/*
 * Holds a shorter form of the same per-detail report row: sums, remainders, names and codes, plus
 * the account Guid.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class GardeshTafzil_KoliReportModel
    {
        public Guid GDetailID { get; set; }
        public Guid GSubDetailID { get; set; }
        public decimal SumCredit { get; set; }
        public decimal SumDebit { get; set; }
        public decimal CreditRem { get; set; }
        public decimal DebitRem { get; set; }
        public string DetailName { get; set; }
        public string SubDetailCode { get; set; }
        public string SubDetailName { get; set; }
        /// <summary>
        /// The one field not found in GardeshTafzilReportModel, so rows can also be keyed by
        /// account.
        /// </summary>
        public Guid GAccID { get; set; }
    }
}
