/*
 * Holds one cash row: a Guid id, a name and two decimal figures.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class LiquidityCashModel
    {
        public Guid GCashId { get; set; }
        public decimal CashCheque { get; set; }
        public string CashName { get; set; }
        public decimal MojoodiCash { get; set; }
    }
}
