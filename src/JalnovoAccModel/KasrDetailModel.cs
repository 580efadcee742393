/*
 * Holds one detail line of a record identified by GPardakhtDaryaftID. It carries an account and
 * three Tafzil Guids, an amount, currency type, amount and rate, a description and company, then
 * display codes and names for the same accounts.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class KasrDetailModel
    {
        public int KasrDetailID { get; set; }
        public Guid GKasrDetailID { get; set; }
        public Guid GPardakhtDaryaftID { get; set; }
        public int OperKindID { get; set; }
        public Guid GAccID { get; set; }
        public Guid GTafzilID { get; set; }
        public Guid GTafzilID5 { get; set; }
        public Guid GTafzilID6 { get; set; }
        /// <summary>
        /// Price, CurrencyPrice and CurrencyRate are separate settable decimals; nothing here
        /// checks that one equals the product of the others.
        /// </summary>
        public decimal Price { get; set; }
        public Guid GCurrencyTypeID { get; set; }
        public decimal CurrencyPrice { get; set; }
        public decimal CurrencyRate { get; set; }
        public string Description { get; set; }
        public Guid GCompanyID { get; set; }
        public string CurrencyTypeName { get; set; }
        public string TafzilCode { get; set; }
        public string TafzilCode5 { get; set; }
        public string TafzilCode6 { get; set; }
        public string TafzilName { get; set; }
        public string TafzilName5 { get; set; }
        public string TafzilName6 { get; set; }
        public string AccCode { get; set; }
        public string AccName { get; set; }
    }
}
