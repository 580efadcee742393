/*
 * Header for a Dasteh of checks on one account, with a long SerialFrom and SerialTo bounding the
 * serials and an int DasteCheckType held apart from a byte CheckType. Nothing here checks that
 * SerialFrom does not exceed SerialTo.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class DastehCheckModel
    {
        public int CheckId { get; set; }
        public Guid GCheckId { get; set; }
        public Guid GAccountId { get; set; }
        public string CreateDate { get; set; }
        public int DasteCheckType { get; set; }
        public byte CheckType { get; set; }
        public long SerialFrom { get; set; }
        public long SerialTo { get; set; }
        public string Description { get; set; }
        public string AccountNo { get; set; }
        public string AccountName { get; set; }
        public Guid GCompanyID { get; set; }
    }
}
