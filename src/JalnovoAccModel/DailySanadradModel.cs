/*
 * One Sanad line, holding an account as Guid, code and name, decimal Credit and Debit, and Guid,
 * code and name triples for the sub-detail at the base level and at levels 5 and 6. A level left
 * unused keeps its Guid at Guid.Empty and its strings null.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class DailySanadradModel
    {
        public Guid GAccID { get; set; }
        public string AccCode { get; set; }
        public string AccName { get; set; }
        public decimal Credit { get; set; }
        public decimal Debit { get; set; }
        public string SubDetailCode { get; set; }
        public string SubDetailName { get; set; }
        public Guid GSubDetailID { get; set; }
        public string SubDetailCode5 { get; set; }
        public string SubDetailName5 { get; set; }
        public Guid GSubDetailID5 { get; set; }
        public string SubDetailCode6 { get; set; }
        public string SubDetailName6 { get; set; }
        public Guid GSubDetailID6 { get; set; }
    }
}
