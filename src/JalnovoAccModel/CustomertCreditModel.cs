/*
 * Customer credit entry holding decimal CashCredit and ChkdCredit amounts, a description and the
 * creator as both a Guid and a name. CreditDate and CreatedDate are DateTime values, each paired
 * with a Shamsi string that the class does not compute, so both forms must be set to match.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class CustomertCreditModel
    {
        public Guid GCustomerID { get; set; }
        public Guid GCCreditID { get; set; }
        public Guid CreatedBy { get; set; }
        public decimal CashCredit { get; set; }
        public decimal ChkdCredit { get; set; }
        public DateTime CreditDate { get; set; }
        public string ShamsiCreditDate { get; set; }
        public DateTime CreatedDate { get; set; }
        public string ShamsiCreatedDate { get; set; }
        public string CreatedByName { get; set; }
        public string CreditDesc { get; set; }
    }
}
