/*
 * Holds one Sanad row for a control listing: keys, number, date and time, description, financial
 * year, debit and credit totals, operation kind, and approval and audit fields with resolved
 * names.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class SanadControlModel
    {
        public Guid CreatedBy { get; set; }
        public string CreatedByName { get; set; }
        public string CreatedDate { get; set; }
        public decimal Credit { get; set; }
        public decimal Debit { get; set; }
        public int FinancialYear { get; set; }
        public Guid LastUpdatedBy { get; set; }
        public string LastUpdatedByName { get; set; }
        public string LastUpdatedDate { get; set; }
        public Guid OkBy { get; set; }
        public string OkDate { get; set; }
        public string OkName { get; set; }
        /// <summary>
        /// OperKind is a byte code in 0 to 255, with its display text in OperKindName.
        /// </summary>
        public byte OperKind { get; set; }
        public string OperKindName { get; set; }
        public string SanadDate { get; set; }
        public string SanadTime { get; set; }
        public int SanadID { get; set; }
        public Guid GSanadID { get; set; }
        public string SanadDesc { get; set; }
        /// <summary>
        /// SanadLastStatus, LastStatus and Status are three separate strings, and this class does
        /// not keep them in agreement.
        /// </summary>
        public string SanadLastStatus { get; set; }
        public string LastStatus { get; set; }
        public string SanadNo { get; set; }
        public string Status { get; set; }
    }
}
