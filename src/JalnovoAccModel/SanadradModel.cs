/*
 * Holds one line of a SanadModel, tied to it through GSanadID. It carries account and sub-detail
 * ids, decimal Debit and Credit with currency counterparts, VAT fields, tax-id stamps and display
 * names. It is a plain property bag, so values such as Remain and RemainSood are only stored here
 * and are never computed.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class SanadradModel
    {
        public Guid GSanadID { get; set; }
        /// <summary>
        /// A DateTime, unlike the text MCreatedDate below; when it is not set it stays
        /// DateTime.MinValue.
        /// </summary>
        public DateTime CreatedDate { get; set; }
        public Guid CreatedBy { get; set; }
        public Guid GSerialID { get; set; }
        public decimal Debit { get; set; }
        public decimal Credit { get; set; }
        public string SubDetailName2 { get; set; }
        public Guid GAccID { get; set; }
        public Guid GSubDetailID { get; set; }
        public Guid GSubDetailID5 { get; set; }
        public Guid GSubDetailID6 { get; set; }
        /// <summary>
        /// A byte, so only values from 0 to 255 fit.
        /// </summary>
        public byte AccKind { get; set; }
        public int SanadradID { get; set; }
        public Guid GSanadradID { get; set; }
        public string AccCode { get; set; }
        public string AccName { get; set; }
        public int SerialId { get; set; }
        public string Description { get; set; }
        public string SubDetailCode { get; set; }
        public string SubDetailName { get; set; }
        public string SubDetailCode5 { get; set; }
        public string SubDetailName5 { get; set; }
        public string SubDetailCode6 { get; set; }
        public string SubDetailName6 { get; set; }
        /// <summary>
        /// The currency id, name, price and rate are independent setters, so nothing here keeps
        /// them consistent with Debit, Credit, DebitCurrency or CreditCurrency.
        /// </summary>
        public Guid GCurrencyTypeID { get; set; }
        public string CurrencyTypeName { get; set; }
        public decimal CurrencyPrice { get; set; }
        public decimal CurrencyRate { get; set; }
        public Guid GCompanyID { get; set; }
        public Guid GKolAccID { get; set; }
        public string KolCode { get; set; }
        public string KolName { get; set; }
        public int VatKind { get; set; }
        public int MashmolKind { get; set; }
        public Guid GSubDetailIDVAT { get; set; }
        public int ArticleTypeCode { get; set; }
        public string ArticleTypeName { get; set; }
        public string TaxId { get; set; }
        public Guid TaxIdUserId { get; set; }
        /// <summary>
        /// Stays DateTime.MinValue when it is not set.
        /// </summary>
        public DateTime TaxIdDateTime { get; set; }
        public string SanadNo { get; set; }
        public Guid GOperID { get; set; }
        /// <summary>
        /// A byte here but an int on SanadModel.OperKind, so a value copied from the header must
        /// fall between 0 and 255.
        /// </summary>
        public byte OperKind { get; set; }
        public string CreatedByName { get; set; }
        public string MCreatedDate { get; set; }
        public string LastUpdatedByName { get; set; }
        public string LastUpdatedDate { get; set; }
        public int RowId { get; set; }
        public decimal Remain { get; set; }
        public decimal RemainSood { get; set; }
        public decimal CreditCurrency { get; set; }
        public decimal DebitCurrency { get; set; }
    }
}
