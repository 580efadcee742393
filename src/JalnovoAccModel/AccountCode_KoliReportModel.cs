/*
 * Report row whose seven fields match the first seven of AccountCodeReportModel in name and type.
 * It has no _Arzi sums.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class AccountCode_KoliReportModel
    {
        public Guid GAccID { get; set; }
        public string AccCode { get; set; }
        public string AccName { get; set; }
        public decimal CreditRem { get; set; }
        public decimal DebitRem { get; set; }
        public decimal SumCredit { get; set; }
        public decimal SumDebit { get; set; }
    }
}
