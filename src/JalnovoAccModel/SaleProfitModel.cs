/*
 * Holds one numbered row of a sale profit report with SalePrice, RetSalePrice, SumSalePrice and
 * SumSalePrice_LastYear, all stored decimals the caller sets.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class SaleProfitModel
    {
        public int Radif { get; set; }
        public string ProfitTitle { get; set; }
        public decimal SalePrice { get; set; }
        public decimal RetSalePrice { get; set; }
        public decimal SumSalePrice { get; set; }
        public decimal SumSalePrice_LastYear { get; set; }
    }
}
