/*
 * Flat row for one account number, joined to three linked entries: Acc, Bank and Darj. Each entry
 * has a Guid, a code, a name, and sub-detail Guids and codes numbered 4, 5 and 6. The account
 * itself carries both an int AccountId and a Guid GAccountId. Only the Acc entry also carries
 * sub-detail names.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class AccountNoModel
    {
        /// <summary>
        /// AccFirstPrice and AccPrice are two separate decimals, and nothing in this record derives
        /// one from the other.
        /// </summary>
        public decimal AccFirstPrice { get; set; }
        public Guid GAccID { get; set; }
        public Guid GAccountId { get; set; }
        public string AccountName { get; set; }
        public string AccountNo { get; set; }
        public decimal AccPrice { get; set; }
        /// <summary>
        /// Acc sub-detail slots 4 to 6. Each Guid has a matching AccSubDetailCode and
        /// AccSubDetailName further down.
        /// </summary>
        public Guid GAccSubDetailID4 { get; set; }
        public Guid GAccSubDetailID5 { get; set; }
        public Guid GAccSubDetailID6 { get; set; }
        public Guid GBankID { get; set; }
        /// <summary>
        /// Bank sub-detail Guids, matched by BankSubDetailCode4 to 6. No name fields exist for
        /// them.
        /// </summary>
        public Guid GBankSubDetailID4 { get; set; }
        public Guid GBankSubDetailID5 { get; set; }
        public Guid GBankSubDetailID6 { get; set; }
        public Guid GDarjID { get; set; }
        /// <summary>
        /// Darj sub-detail Guids, matched by DarjSubDetailCode4 to 6. They also have no names.
        /// </summary>
        public Guid GDarjSubDetailID4 { get; set; }
        public Guid GDarjSubDetailID5 { get; set; }
        public Guid GDarjSubDetailID6 { get; set; }
        public string Description { get; set; }
        public string BankCode { get; set; }
        public string BankName { get; set; }
        public string BankSubDetailCode4 { get; set; }
        public string BankSubDetailCode5 { get; set; }
        public string BankSubDetailCode6 { get; set; }
        public int AccountId { get; set; }
        public int BankTypeId { get; set; }
        /// <summary>
        /// YearMonth and Ask56 are plain bools, false until set.
        /// </summary>
        public bool YearMonth { get; set; }
        public bool Ask56 { get; set; }
        public bool IsActive { get; set; }
        public string AccCode { get; set; }
        public string AccName { get; set; }
        public string AccSubDetailCode4 { get; set; }
        public string AccSubDetailCode5 { get; set; }
        public string AccSubDetailCode6 { get; set; }
        public string DarjSubDetailCode4 { get; set; }
        public string DarjSubDetailCode5 { get; set; }
        public string DarjSubDetailCode6 { get; set; }
        public string DarjCode { get; set; }
        public string DarjName { get; set; }
        public Guid GCompanyID { get; set; }
        /// <summary>
        /// Sub-detail names exist for the Acc slots only.
        /// </summary>
        public string AccSubDetailName4 { get; set; }
        public string AccSubDetailName5 { get; set; }
        public string AccSubDetailName6 { get; set; }
        /// <summary>
        /// The IsDefualt spelling also appears in CashModel and FormPropertyTemplatesModel, so code
        /// that refers to the property by name has to keep it.
        /// </summary>
        public bool IsDefualt { get; set; }
    }
}
