/*
 * Currency type row with int and Guid ids, two name strings, CurrencyTypeName and
 * CurrencyTypeEName, and a company scope.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class CurrencyTypeModel
    {
        public int CurrencyTypeID { get; set; }
        public Guid GCurrencyTypeID { get; set; }
        public string CurrencyTypeName { get; set; }
        public string CurrencyTypeEName { get; set; }
        public Guid GCompanyID { get; set; }
    }
}
