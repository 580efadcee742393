/*
 * Holds one bank account row: the account Guid, name and number, a balance and two cheque totals
 * as decimals.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class LiquidityChequeModel
    {
        public Guid GAccountId { get; set; }
        public string AccountName { get; set; }
        public string AccountNo { get; set; }
        public decimal MojodiPrice { get; set; }
        public decimal PaidChequePrice { get; set; }
        public decimal TransferChequePrice { get; set; }
    }
}
