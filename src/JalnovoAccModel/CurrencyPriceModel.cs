/*
 * Holds one decimal Price for a currency type at a string EffectiveDate, with the currency type
 * name copied in for display.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class CurrencyPriceModel
    {
        public int CurrencyPriceID { get; set; }
        public Guid GCurrencyPriceID { get; set; }
        public Guid GCurrencyTypeID { get; set; }
        public string EffectiveDate { get; set; }
        public decimal Price { get; set; }
        public string CurrencyTypeName { get; set; }
    }
}
