/*
 * Flat record of one Daryaft entry. It holds decimal amounts, the creator and the last updater
 * (each as Guid plus display name), and customer, branch and visitor identities. It also has three
 * sub-detail Guids. Dates are strings.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class AndroidDaryaftModel
    {
        /// <summary>
        /// FishPrice, CashPrice, Discount and ChequePrice are independent decimals, and nothing in
        /// this record totals them.
        /// </summary>
        public decimal FishPrice { get; set; }
        public decimal CashPrice { get; set; }
        public decimal Discount { get; set; }
        public Guid GCreatedBy { get; set; }
        public Guid GLastUpdatedBy { get; set; }
        public Guid GCustomerId { get; set; }
        public Guid GDaryaftID { get; set; }
        public Guid GSanadID { get; set; }
        /// <summary>
        /// The first sub-detail slot has no number suffix. Only slots 5 and 6 have names.
        /// </summary>
        public Guid GSubDetailID { get; set; }
        public Guid GSubDetailID5 { get; set; }
        public Guid GSubDetailID6 { get; set; }
        public Guid GSaleFactorID { get; set; }
        public int StatusCode { get; set; }
        public string SubDetailName5 { get; set; }
        public string SubDetailName6 { get; set; }
        public string CreatedByName { get; set; }
        public string CustName { get; set; }
        public string CustNo { get; set; }
        public string DaryaftDate { get; set; }
        /// <summary>
        /// Int, the same type as AHelper.FinancialYear.
        /// </summary>
        public int FinancialYear { get; set; }
        public string FishNo { get; set; }
        public string DaryaftDesc { get; set; }
        public string LastUpdatedByName { get; set; }
        public string LastUpdatedDate { get; set; }
        public Guid GBranchID { get; set; }
        public string BranchName { get; set; }
        public string CloseOperationDate { get; set; }
        public decimal ChequePrice { get; set; }
        public Guid GVisitorID { get; set; }
        /// <summary>
        /// VizitorName is spelled differently from GVisitorID, so code that binds by name has to
        /// use this spelling.
        /// </summary>
        public string VizitorName { get; set; }
    }
}
