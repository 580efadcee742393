/*
 * One Boudject row: int key, account name, date as a string, the decimals CalcPrice and MainPrice,
 * and a bank number, name and decimal amount.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class BoudjectModel
    {
        public int BoudjectId { get; set; }
        public string AccountName { get; set; }
        public string bDate { get; set; }
        public decimal CalcPrice { get; set; }
        public decimal MainPrice { get; set; }
        public string BankNo { get; set; }
        public string BankName { get; set; }
        public decimal BankPrice { get; set; }
    }
}
