/*
 * Holds one numbered row (Radif) of a sale cost report with a title, SalePrice_In, SalePrice_Out
 * and SumSalePrice; the sum is stored, not computed here.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class SaleCostModel
    {
        public int Radif { get; set; }
        public string ProfitTitle { get; set; }
        public decimal SalePrice_In { get; set; }
        public decimal SalePrice_Out { get; set; }
        public decimal SumSalePrice { get; set; }
    }
}
