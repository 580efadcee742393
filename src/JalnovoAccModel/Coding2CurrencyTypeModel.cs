/*
 * Link row joining an account GAccID to a currency type GCurrencyTypeID under GCompanyID, with the
 * currency type name copied in for display.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class Coding2CurrencyTypeModel
    {
        public int Coding2CurrencyTypelID { get; set; }
        public Guid GCoding2CurrencyTypelID { get; set; }
        public Guid GCurrencyTypeID { get; set; }
        public Guid GAccID { get; set; }
        public string CurrencyTypeName { get; set; }
        public Guid GCompanyID { get; set; }
    }
}
