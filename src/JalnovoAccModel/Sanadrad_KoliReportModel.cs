/*
 * Holds one row keyed by GSanadID with Debit, Credit, Remain, Tashkhis and the header's date,
 * number and description. It has SanadradReportModel's columns without the account, sub-detail or
 * currency ones.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class Sanadrad_KoliReportModel
    {
        public Guid GSanadID { get; set; }
        public decimal Debit { get; set; }
        public decimal Credit { get; set; }
        public string SanadDate { get; set; }
        public string SanadDesc { get; set; }
        public string SanadNo { get; set; }
        public decimal Remain { get; set; }
        public string Tashkhis { get; set; }
    }
}
