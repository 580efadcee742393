/*
 * Holds one line of a SaftehDar document. GSaftehDarID ties it to its header and GSaftehCheckID to
 * a check. It has an amount, a status, and a full debit side and credit side for posting.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class SaftehDarDetailModel
    {
        public Guid GSaftehDarDetailID { get; set; }
        public Guid GSaftehDarID { get; set; }
        public Guid GSaftehCheckID { get; set; }
        /// <summary>
        /// SanadKind and SaftehCheckStatus are plain ints with no enum or range check, so their
        /// codes are whatever the filling code writes.
        /// </summary>
        public int SanadKind { get; set; }
        public string SarDate { get; set; }
        public decimal SaftehCheckPrice { get; set; }
        public string SaftehCheckDarDesc { get; set; }
        public int SaftehCheckStatus { get; set; }
        /// <summary>
        /// The debit side mirrors the credit side below: an account (id, code, name) plus three
        /// Tafzil groups. The first group's id is unsuffixed while its code and name end in 4.
        /// </summary>
        public Guid GDebitAccID { get; set; }
        public string DebitAccCode { get; set; }
        public string DebitAccName { get; set; }
        public Guid GDebitTafzilID { get; set; }
        public string DebitTafzilCode4 { get; set; }
        public string DebitTafzilName4 { get; set; }
        public Guid GDebitTafzilID5 { get; set; }
        public string DebitTafzilCode5 { get; set; }
        public string DebitTafzilName5 { get; set; }
        public Guid GDebitTafzilID6 { get; set; }
        public string DebitTafzilCode6 { get; set; }
        public string DebitTafzilName6 { get; set; }
        public Guid GCreditAccID { get; set; }
        public string CreditAccCode { get; set; }
        public string CreditAccName { get; set; }
        public Guid GCreditTafzilID { get; set; }
        public string CreditTafzilCode4 { get; set; }
        public string CreditTafzilName4 { get; set; }
        public Guid GCreditTafzilID5 { get; set; }
        public string CreditTafzilCode5 { get; set; }
        public string CreditTafzilName5 { get; set; }
        public Guid GCreditTafzilID6 { get; set; }
        public string CreditTafzilCode6 { get; set; }
        public string CreditTafzilName6 { get; set; }
        /// <summary>
        /// CreatedBy and LastUpdatedBy are Guids here, but SaftehDarModel stores them as strings,
        /// so moving them between header and line needs a conversion.
        /// </summary>
        public Guid CreatedBy { get; set; }
        public string CreatedByName { get; set; }
        public string CreatedDate { get; set; }
        public Guid LastUpdatedBy { get; set; }
        public string LastUpdatedByName { get; set; }
        public string LastUpdatedDate { get; set; }
    }
}
