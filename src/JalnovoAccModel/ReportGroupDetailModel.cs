/*
 * Attaches one account, with up to three SubDetail groups (unsuffixed, 5 and 6), to the report
 * group named by GReportGroupID, scoped by GCompanyID.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class ReportGroupDetailModel
    {
        public int ReportGroupDetailID { get; set; }
        public Guid GReportGroupDetailID { get; set; }
        public Guid GReportGroupID { get; set; }
        public Guid GAccID { get; set; }
        public string AccName { get; set; }
        public string AccCode { get; set; }
        public Guid GSubDetailID { get; set; }
        public string SubDetailName { get; set; }
        public string SubDetailCode { get; set; }
        public Guid GSubDetailID5 { get; set; }
        public string SubDetailName5 { get; set; }
        public string SubDetailCode5 { get; set; }
        public Guid GSubDetailID6 { get; set; }
        public string SubDetailName6 { get; set; }
        public string SubDetailCode6 { get; set; }
        /// <summary>
        /// DebitKind is a byte code, and FDebit, FCredit, PDebit and PCredit are independent flags.
        /// Nothing here stops several of them being true at once.
        /// </summary>
        public byte DebitKind { get; set; }
        public bool FDebit { get; set; }
        public bool FCredit { get; set; }
        public bool PDebit { get; set; }
        public bool PCredit { get; set; }
        public Guid GCompanyID { get; set; }
    }
}
