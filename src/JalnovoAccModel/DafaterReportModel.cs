/*
 * One report row that combines an account and its level-4 to level-6 code and name pairs with
 * opening, debit, credit and remaining amounts, in both base and currency prices. It also records
 * the Sanad, Sanadrad line and operation the row came from, plus Tik status text. Every amount is
 * a plain decimal and nothing here sums them, so RemainPrice and RemainCurrencyPrice hold whatever
 * the producer computed.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class DafaterReportModel
    {
        public int RowNo { get; set; }
        public string AccCode { get; set; }
        public string AccName { get; set; }
        public string SubDetailCode4 { get; set; }
        public string SubDetailName4 { get; set; }
        public decimal FirstDebitPrice { get; set; }
        public decimal FirstCreditPrice { get; set; }
        public decimal CreditCurrencyPrice { get; set; }
        public decimal CreditPrice { get; set; }
        public decimal DebitCurrencyPrice { get; set; }
        public decimal DebitPrice { get; set; }
        public string Description { get; set; }
        public Guid GSanadradId { get; set; }
        public int TikStatus { get; set; }
        public string TikRahgiri { get; set; }
        public string CurrencyTypeName { get; set; }
        public int PriceKind { get; set; }
        public string SanadDate { get; set; }
        public Guid GSanadId { get; set; }
        public string SanadNo { get; set; }
        public decimal RemainPrice { get; set; }
        /// <summary>
        /// Tashkhis and TashkhisCurrency are strings set beside the two remaining amounts, and the
        /// class does not derive them from those amounts.
        /// </summary>
        public string Tashkhis { get; set; }
        public decimal RemainCurrencyPrice { get; set; }
        public string TashkhisCurrency { get; set; }
        public string SubDetailCode5 { get; set; }
        public string SubDetailCode6 { get; set; }
        public string SubDetailName5 { get; set; }
        public string SubDetailName6 { get; set; }
        public decimal CurrencyRate { get; set; }
        public Guid GOperId { get; set; }
        public byte OperKind { get; set; }
        public string OperKindName { get; set; }
    }
}
