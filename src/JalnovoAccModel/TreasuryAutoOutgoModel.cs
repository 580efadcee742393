/*
 * Holds one line under a TreasuryAutoModel through GTreasuryAutoID. It has the same fields and
 * types as TreasuryAutoIncomeModel, under Outgo names.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class TreasuryAutoOutgoModel
    {
        public int TreasuryAutoOutgoID { get; set; }
        public Guid GTreasuryAutoOutgoID { get; set; }
        public Guid GTreasuryAutoID { get; set; }
        public byte TreasuryAutoTypeCode { get; set; }
        public string TreasuryAutoTypeName { get; set; }
        /// <summary>
        /// A Guid even though it has no G prefix.
        /// </summary>
        public Guid TreasuryAutoTypeID { get; set; }
        public string CashBankName { get; set; }
        public string RahgiriCode { get; set; }
        public decimal TreasuryAutoOutgoPrice { get; set; }
        public string TreasuryAutoOutgoDesc { get; set; }
    }
}
