/*
 * Holds one Sanad line for a Rahgiri listing: Sanad and line keys, the operation behind it, row
 * number, account, three SubDetail groups, and separate credit and debit amounts.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class RahgiriHesabModel
    {
        public Guid GSanadId { get; set; }
        public Guid GSanadradId { get; set; }
        /// <summary>
        /// OperKind is a byte, so its codes lie in 0 to 255. GOperId holds the key of that
        /// operation.
        /// </summary>
        public byte OperKind { get; set; }
        public Guid GOperId { get; set; }
        public int RowNo { get; set; }
        public string SanadDate { get; set; }
        public string SanadNo { get; set; }
        public string AccCode { get; set; }
        public string AccName { get; set; }
        public string SubDetailCode4 { get; set; }
        public string SubDetailName4 { get; set; }
        public string SubDetailCode5 { get; set; }
        public string SubDetailName5 { get; set; }
        public string SubDetailCode6 { get; set; }
        public string SubDetailName6 { get; set; }
        public decimal CreditPrice { get; set; }
        public decimal DebitPrice { get; set; }
        public string Description { get; set; }
    }
}
