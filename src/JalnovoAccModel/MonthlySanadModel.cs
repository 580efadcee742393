/*
 * Holds a Sanad header for a financial year: its date, description and number, all as strings.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class MonthlySanadModel
    {
        public int FinancialYear { get; set; }
        public string SanadDate { get; set; }
        public string SanadDesc { get; set; }
        public string SanadNo { get; set; }
    }
}
