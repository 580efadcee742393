/*
 * Holds how one PassChkd amount is split across cash, bank account and Tankhah sources, plus a
 * Karmozd posting. It is keyed by GPassChkdID and tied to GTransChkdMasterID.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class PassChkdModel
    {
        public int PassChkdID { get; set; }
        public Guid GPassChkdID { get; set; }
        public Guid GTransChkdMasterID { get; set; }
        public Guid GCashId { get; set; }
        public decimal CashPrice { get; set; }
        /// <summary>
        /// Cash, AccountNo and Tankhah are built at construction with parameterless constructors,
        /// so a fresh instance returns objects rather than null. They are not kept in step with
        /// GCashId, GAccountID or GTankhahId.
        /// </summary>
        public CashModel Cash { get; set; } = new CashModel();
        public Guid GAccountID { get; set; }
        public decimal BankPrice { get; set; }
        public string FishNo { get; set; }
        public AccountNoModel AccountNo { get; set; } = new AccountNoModel();
        public Guid GTankhahId { get; set; }
        public decimal TankhahPrice { get; set; }
        public TanKhahModel Tankhah { get; set; } = new TanKhahModel();
        /// <summary>
        /// Karmozd carries one account plus three Tafzil groups (unsuffixed, 5 and 6), each with an
        /// id, code and name, and takes its amount from KarmozdPrice.
        /// </summary>
        public Guid GKarmozdAccID { get; set; }
        public string KarmozdAccCode { get; set; }
        public string KarmozdAccName { get; set; }
        public Guid GKarmozdTafzilID { get; set; }
        public string KarmozdTafzilCode { get; set; }
        public string KarmozdTafzilName { get; set; }
        public Guid GKarmozdTafzilID5 { get; set; }
        public string KarmozdTafzilCode5 { get; set; }
        public string KarmozdTafzilName5 { get; set; }
        public Guid GKarmozdTafzilID6 { get; set; }
        public string KarmozdTafzilCode6 { get; set; }
        public string KarmozdTafzilName6 { get; set; }
        public decimal KarmozdPrice { get; set; }
        public Guid GCompanyID { get; set; }
    }
}
