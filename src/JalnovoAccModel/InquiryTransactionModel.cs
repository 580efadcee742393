/*
 * Holds one inquiry transaction: a Guid id, an int company id, and the type, cost, date and raw
 * response data as strings.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class InquiryTransactionModel
    {
        public Guid TransactionId { get; set; }
        public int CompanyId { get; set; }
        public string InquiryType { get; set; }
        /// <summary>
        /// A string rather than a number, so any arithmetic needs parsing first.
        /// </summary>
        public string Cost { get; set; }
        public string InquiryDate { get; set; }
        public string ResponseData { get; set; }
    }
}
