/*
 * Carries one flat row that combines header fields also found on SanadModel (GSanadID, SanadNo,
 * SanadDate, SanadDesc, FinancialYear) with line fields also found on SanadradModel (account,
 * three sub-detail slots, amounts, currency). It has no behavior, so any checks on the row, or
 * grouping of rows under a header, happen in the code that fills it.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class SanadForImportExcelModel
    {
        public Guid GSanadID { get; set; }
        public Guid GSanadCheckID { get; set; }
        public int Id { get; set; }
        public string SanadNo { get; set; }
        /// <summary>
        /// Held as text rather than DateTime, so no date format is enforced here.
        /// </summary>
        public string SanadDate { get; set; }
        public string SanadDesc { get; set; }
        public int FinancialYear { get; set; }
        public string AccCode { get; set; }
        public string AccName { get; set; }
        public Guid GSubDetailID { get; set; }
        public string SubDetailCode { get; set; }
        public string SubDetailName { get; set; }
        public Guid GSubDetailID5 { get; set; }
        public string SubDetailCode5 { get; set; }
        public string SubDetailName5 { get; set; }
        public Guid GSubDetailID6 { get; set; }
        public string SubDetailCode6 { get; set; }
        public string SubDetailName6 { get; set; }
        public decimal Debit { get; set; }
        public decimal Credit { get; set; }
        public string Description { get; set; }
        public string CurrencyTypeName { get; set; }
        public Guid GCurrencyTypeID { get; set; }
        public decimal CurrencyPrice { get; set; }
        public decimal CurrencyRate { get; set; }
    }
}
