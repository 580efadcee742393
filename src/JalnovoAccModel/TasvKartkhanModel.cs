/*
 * Holds one header record: a Guid id, the GKartkhanID it refers to with that item's terminal and
 * name, a number, a date and a decimal TasvPrice. It also has Tasv-prefixed audit fields, the
 * financial year and a sanad link through GSanadID and SanadNo.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class TasvKartkhanModel
    {
        public Guid GTasvID { get; set; }
        public Guid GKartkhanID { get; set; }
        public string TerminalNo { get; set; }
        public string KartkhanName { get; set; }
        public string TasvNo { get; set; }
        public string AtfNo { get; set; }
        /// <summary>
        /// All the dates here are strings, including the audit dates, so no format is enforced.
        /// </summary>
        public string TasvDate { get; set; }
        public decimal TasvPrice { get; set; }
        public string TasvCreatedDate { get; set; }
        public Guid TasvCreatedBy { get; set; }
        public string TasvCreatedByName { get; set; }
        public Guid TasvUpdatedBy { get; set; }
        public string TasvUpdatedByName { get; set; }
        public string TasvUpdatedDate { get; set; }
        public int FinancialYear { get; set; }
        public Guid GSanadID { get; set; }
        public string SanadNo { get; set; }
        public string TasvDescription { get; set; }
    }
}
