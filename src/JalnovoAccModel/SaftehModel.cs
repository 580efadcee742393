/*
 * Holds one Safteh linked to its SaftehMain by GSaftehMainID, with cash id and name, serial
 * number, amount, SarDate and an int LastStatus.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class SaftehModel
    {
        public Guid GSaftehMainID { get; set; }
        public Guid GSaftehID { get; set; }
        public Guid GCashID { get; set; }
        public string CashName { get; set; }
        public string SerialNo { get; set; }
        public decimal SaftehPrice { get; set; }
        public string SarDate { get; set; }
        public int LastStatus { get; set; }
    }
}
