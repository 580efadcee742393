/*
 * Bank row with an int key, a name and a report file name; Program prints all three.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class BankModel
    {
        public int BankId { get; set; }
        public string BankName { get; set; }
        /// <summary>
        /// Raw image bytes. This is a reference type, so it can be null.
        /// </summary>
        public byte[] ChequeImage { get; set; }
        public string ReportFileName { get; set; }
    }
}
