/*
 * Holds one line under a TreasuryAutoModel through GTreasuryAutoID. It has a byte type code
 * matching TreasuryAutoTypeModel.TreasuryAutoTypeCode, a decimal price and text fields.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class TreasuryAutoIncomeModel
    {
        public int TreasuryAutoIncomeID { get; set; }
        public Guid GTreasuryAutoIncomeID { get; set; }
        public Guid GTreasuryAutoID { get; set; }
        public byte TreasuryAutoTypeCode { get; set; }
        public string TreasuryAutoTypeName { get; set; }
        public string CashBankName { get; set; }
        /// <summary>
        /// A Guid even though it has no G prefix.
        /// </summary>
        public Guid TreasuryAutoTypeID { get; set; }
        public string RahgiriCode { get; set; }
        public decimal TreasuryAutoIncomePrice { get; set; }
        public string TreasuryAutoIncomeDesc { get; set; }
    }
}
