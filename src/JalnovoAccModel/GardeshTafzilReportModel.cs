/*
 * Holds one report row for a GDetailID and GSubDetailID pair. It carries credit and debit sums and
 * remainders, their _Arzi counterparts, further sums suffixed 5 and 6, overall remainders, and
 * customer contact, status and credit fields. Every value is a plain settable property filled by
 * whatever loads the report. The class computes nothing, so totals such as RemainWithNoVosool are
 * only as consistent as the source that sets them.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class GardeshTafzilReportModel
    {
        public Guid GDetailID { get; set; }
        public Guid GSubDetailID { get; set; }
        public decimal SumCredit { get; set; }
        public decimal SumDebit { get; set; }
        /// <summary>
        /// CreditRem and DebitRem are separate fields rather than one signed balance, so a reader
        /// must check both.
        /// </summary>
        public decimal CreditRem { get; set; }
        public decimal DebitRem { get; set; }
        public string DetailName { get; set; }
        public string SubDetailCode { get; set; }
        public string SubDetailName { get; set; }
        /// <summary>
        /// These _Arzi fields mirror the sum and remainder fields above as a second set of
        /// decimals.
        /// </summary>
        public decimal SumCredit_Arzi { get; set; }
        public decimal SumDebit_Arzi { get; set; }
        public decimal CreditRem_Arzi { get; set; }
        public decimal DebitRem_Arzi { get; set; }
        public decimal SumCredit5 { get; set; }
        public decimal SumDebit5 { get; set; }
        public decimal SumCredit6 { get; set; }
        public decimal SumDebit6 { get; set; }
        public decimal CreditRemAll { get; set; }
        public decimal DebitRemAll { get; set; }
        public string CustomerGroupName { get; set; }
        /// <summary>
        /// Dates here are strings, so this class does no date parsing or checking.
        /// </summary>
        public string LastBuyDate { get; set; }
        public string LastFactDate { get; set; }
        public string LastFactSent { get; set; }
        public string CityTelCode { get; set; }
        public string CustPhone { get; set; }
        public string CustMobile { get; set; }
        public string CustAddress { get; set; }
        public decimal CustomerCredit { get; set; }
        public decimal CustomerCreditChkd { get; set; }
        public string CustomerStatusName { get; set; }
        public string EshterakTypeName { get; set; }
        public string VisitorName { get; set; }
        public decimal NoVosool { get; set; }
        public decimal VosolNashodePrice { get; set; }
        /// <summary>
        /// Set on its own; it is not derived here from NoVosool or VosolNashodePrice.
        /// </summary>
        public decimal RemainWithNoVosool { get; set; }
    }
}
