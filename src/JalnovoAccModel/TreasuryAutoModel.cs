/*
 * Holds one header record with its number, Atf and date as text, the year, a description, a sanad
 * link and a byte status code with its name. It also has G-prefixed audit keys with names and text
 * dates. TreasuryAutoIncomeModel and TreasuryAutoOutgoModel rows point to it through
 * GTreasuryAutoID.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class TreasuryAutoModel
    {
        public int TreasuryAutoID { get; set; }
        public Guid GTreasuryAutoID { get; set; }
        public string TreasuryAutoNumber { get; set; }
        public string TreasuryAutoAtf { get; set; }
        public string TreasuryAutoDate { get; set; }
        public int FinancialYear { get; set; }
        public string TreasuryAutoDesc { get; set; }
        public Guid GSanadID { get; set; }
        public string SanadNo { get; set; }
        public byte TreasuryAutoStatusCode { get; set; }
        public string TreasuryAutoStatusName { get; set; }
        public Guid GCreatedBy { get; set; }
        public string CreatedByName { get; set; }
        public string CreatedDate { get; set; }
        public Guid GLastUpdateBy { get; set; }
        public string LastUpdateByName { get; set; }
        public string LastUpdateDate { get; set; }
    }
}
