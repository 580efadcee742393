/*
 * Holds one printable Sanad row. Document-level fields (DocType, DocDate, DocNo, DocNote,
 * GSanadId) repeat on each row instance next to the row's own codes and amounts.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class PrintSanadRadModel
    {
        public string Gen { get; set; }
        public string Aux { get; set; }
        public string DocType { get; set; }
        public string DocDate { get; set; }
        public string DocNo { get; set; }
        public string DocNote { get; set; }
        public string SubDetailCode { get; set; }
        public string SubDetailCode5 { get; set; }
        public string SubDetailCode6 { get; set; }
        public int RowNo { get; set; }
        /// <summary>
        /// Credit, Debit and Price are independent decimals, and PriceType and Star are free
        /// strings; nothing here ties Price to Credit or Debit.
        /// </summary>
        public decimal Credit { get; set; }
        public decimal Debit { get; set; }
        public decimal Price { get; set; }
        public string PriceType { get; set; }
        public string Star { get; set; }
        public Guid GSanadId { get; set; }
    }
}
