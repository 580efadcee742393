/*
 * Header of one bank transaction. It holds the Guid shared with its BankTransDetailModel lines and
 * the account it runs on. Its numbers and dates are strings, and the creator and updater are each
 * a Guid plus a name.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class BankTransModel
    {
        public Guid GBankTransID { get; set; }
        public Guid GAccountID { get; set; }
        public string AccountNo { get; set; }
        public string AccountName { get; set; }
        public string BankTransNo { get; set; }
        public string AtfNo { get; set; }
        public string BankTransDate { get; set; }
        public string BankTransCreatedDate { get; set; }
        public Guid BankTransCreatedBy { get; set; }
        public string BankTransCreatedByName { get; set; }
        public Guid BankTransUpdatedBy { get; set; }
        public string BankTransUpdatedByName { get; set; }
        public string BankTransUpdatedDate { get; set; }
        /// <summary>
        /// Int, the same type as AHelper.FinancialYear.
        /// </summary>
        public int FinancialYear { get; set; }
        public string BankTransDesc { get; set; }
    }
}
