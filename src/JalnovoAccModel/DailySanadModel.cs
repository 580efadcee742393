/*
 * Sanad header row holding a financial year, a string date and number, a description, and an int
 * OperKind with OperKindNameFromTable text beside it.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class DailySanadModel
    {
        public int FinancialYear { get; set; }
        public string SanadDate { get; set; }
        public Guid GSanadID { get; set; }
        public string SanadDesc { get; set; }
        public string SanadNo { get; set; }
        public int OperKind { get; set; }
        public string OperKindNameFromTable { get; set; }
    }
}
