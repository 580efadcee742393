/*
 * Holds one report row for a Sanad entry: account code and name, Sanad keys, number, date and
 * time, amount, and three SubDetail groups.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class RadyabiReportModel
    {
        public string AccCode { get; set; }
        public string AccName { get; set; }
        public string Description { get; set; }
        public string SanadDate { get; set; }
        public string SanadTime { get; set; }
        /// <summary>
        /// SanadId (int) and GSanadId (Guid) are separate properties, and each is set
        /// independently.
        /// </summary>
        public int SanadId { get; set; }
        public Guid GSanadId { get; set; }
        public string SanadNo { get; set; }
        public decimal SanadPrice { get; set; }
        /// <summary>
        /// SubDetail data comes in ids, codes and names suffixed 4, 5 and 6, one group per suffix.
        /// </summary>
        public string SubDetailCode4 { get; set; }
        public string SubDetailCode5 { get; set; }
        public string SubDetailCode6 { get; set; }
        public Guid GSubdetailId4 { get; set; }
        public Guid GSubdetailId5 { get; set; }
        public Guid GSubdetailId6 { get; set; }
        public string SubDetailName4 { get; set; }
        public string SubDetailName5 { get; set; }
        public string SubDetailName6 { get; set; }
    }
}
