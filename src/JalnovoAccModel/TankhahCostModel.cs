/*
 * Holds one header record tied to a TanKhahModel, with its period, audit fields and a sanad link
 * (GSanadId, SanadNo). Its TankhahCostDetailModel lines point back to it through GTankhahCostID.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class TankhahCostModel
    {
        public int TankhahCostID { get; set; }
        public Guid GTankhahCostID { get; set; }
        public Guid GTankhahID { get; set; }
        public bool IsLegal { get; set; }
        public bool IsDetail { get; set; }
        public string TankhahDesc { get; set; }
        /// <summary>
        /// The from and to dates are strings, so no ordering between them is enforced.
        /// </summary>
        public string FromDate { get; set; }
        public string ToDate { get; set; }
        public string CreateDate { get; set; }
        public int Atf { get; set; }
        public Guid CreatedBy { get; set; }
        public string CreatedByName { get; set; }
        public string CreatedDate { get; set; }
        public Guid LastUpdatedBy { get; set; }
        public string LastUpdatedByName { get; set; }
        public string LastUpdatedDate { get; set; }
        public Guid OkBy { get; set; }
        public string OkName { get; set; }
        public string OkDate { get; set; }
        public int FinancialYear { get; set; }
        public string TankhahName { get; set; }
        /// <summary>
        /// Initialized to an empty TanKhahModel, so it is non-null on construction. GTankhahID and
        /// TankhahName above are separate copies and are not kept in sync with it.
        /// </summary>
        public TanKhahModel Tankhah { get; set; } = new TanKhahModel();
        public string TankhahCostNo { get; set; }
        public string SanadNo { get; set; }
        public Guid GSanadId { get; set; }
        public Guid GCompanyID { get; set; }
    }
}
