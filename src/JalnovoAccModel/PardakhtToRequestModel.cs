/*
 * Links one RequestPardakht detail row to a Pardakht by carrying keys, numbers and dates from both
 * sides in a single flat object.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class PardakhtToRequestModel
    {
        /// <summary>
        /// Three Guid keys identify the link row, the RequestPardakht header and the detail row.
        /// None is generated here, so each is Guid.Empty until set.
        /// </summary>
        public Guid PardakhtToRequestId { get; set; }
        public Guid RequestPardakhtId { get; set; }
        public Guid RequestPardakhtDetailId { get; set; }
        public string RequestPardakhtNo { get; set; }
        public string RequestPardakhtDate { get; set; }
        public string RequestPardakhtTime { get; set; }
        public string RequestPardakhtDesc { get; set; }
        public string BranchName { get; set; }
        public string RpdDate { get; set; }
        public string Babat { get; set; }
        public decimal Price { get; set; }
        public decimal CurrencyPrice { get; set; }
        public Guid GSubDetailId { get; set; }
        public string SubDetailName { get; set; }
        public Guid GPardakhtId { get; set; }
        public string PardakhtNo { get; set; }
        public string PardakhtDate { get; set; }
        /// <summary>
        /// CashPrice, ChequePrice and BankPrice are stored apart from Price, and this class neither
        /// totals nor compares them.
        /// </summary>
        public decimal CashPrice { get; set; }
        public decimal ChequePrice { get; set; }
        public decimal BankPrice { get; set; }
    }
}
