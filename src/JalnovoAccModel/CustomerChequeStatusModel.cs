/*
 * Cheque totals for one GSubDetailId at a string OperDate, held as three decimal amounts, none of
 * them computed here.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class CustomerChequeStatusModel
    {
        public Guid GSubDetailId { get; set; }
        public string OperDate { get; set; }
        public decimal ChequePrice { get; set; }
        public decimal VosoolNashodePrice { get; set; }
        public decimal VakhastPrice { get; set; }
    }
}
