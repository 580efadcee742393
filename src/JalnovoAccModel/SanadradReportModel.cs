/*
 * Holds one report row for a line, along with its header's date, number and description. Debit,
 * Credit, Remain and Tashkhis each have an _Arzi twin. The class computes nothing, so every figure
 * comes from whatever fills it.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class SanadradReportModel
    {
        public string AccCode { get; set; }
        public string AccName { get; set; }
        public string SubDetailCode { get; set; }
        public string SubDetailCode5 { get; set; }
        public string SubDetailCode6 { get; set; }
        public string CurrencyTypeName { get; set; }
        public Guid GSanadID { get; set; }
        public decimal Debit { get; set; }
        public decimal Credit { get; set; }
        public string SanadDate { get; set; }
        public string SanadDesc { get; set; }
        public string SanadNo { get; set; }
        public decimal Debit_Arzi { get; set; }
        public decimal Credit_Arzi { get; set; }
        public decimal Remain { get; set; }
        public decimal Remain_Arzi { get; set; }
        /// <summary>
        /// Text rather than a number, paired with the decimal Remain; nothing here ties the two
        /// values together.
        /// </summary>
        public string Tashkhis { get; set; }
        public string Tashkhis_Arzi { get; set; }
        public Guid GOperId { get; set; }
        /// <summary>
        /// A byte code, with its name carried separately in OperKindName, so both must be set.
        /// </summary>
        public byte OperKind { get; set; }
        public string OperKindName { get; set; }
        public string SubDetailName { get; set; }
        public string SubDetailName5 { get; set; }
        public string SubDetailName6 { get; set; }
    }
}
