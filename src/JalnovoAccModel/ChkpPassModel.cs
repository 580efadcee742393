/*
 * Record for one Pass entry, holding int and Guid ids, a string PassDate, the linked serial and
 * Sanad, an int ChkpTamin, a bool Chkp56, and Guid references for the Tamin account and its levels
 * 4 to 6.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class ChkpPassModel
    {
        public int PassID { get; set; }
        public Guid GPassID { get; set; }
        public string PassDate { get; set; }
        public Guid GSerialID { get; set; }
        public string Description { get; set; }
        public Guid GSanadID { get; set; }
        public string SanadNo { get; set; }
        public int ChkpTamin { get; set; }
        public bool Chkp56 { get; set; }
        public Guid GTaminAccId { get; set; }
        public Guid GTaminSubDetailId4 { get; set; }
        public Guid GTaminSubDetailId5 { get; set; }
        public Guid GTaminSubDetailId6 { get; set; }
        public Guid GCompanyID { get; set; }
    }
}
