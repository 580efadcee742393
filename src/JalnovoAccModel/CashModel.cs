/*
 * One cash box with int and Guid keys, opening and current decimal amounts, and three linked
 * accounts: plain, Dar and Vakh. Each account has three Tafzil slots, unsuffixed, 5 and 6. Only
 * the Vakh account carries Tafzil names; the other two have Guids and codes only.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class CashModel
    {
        public int CashID { get; set; }
        public Guid GCashID { get; set; }
        public string CashName { get; set; }
        /// <summary>
        /// FirstPrice and CurrentPrice are stored separately, and nothing in this record derives
        /// one from the other.
        /// </summary>
        public decimal FirstPrice { get; set; }
        public decimal CurrentPrice { get; set; }
        public Guid GAccID { get; set; }
        public Guid GTafzilID { get; set; }
        public Guid GTafzilID5 { get; set; }
        public Guid GTafzilID6 { get; set; }
        public Guid GAccDarID { get; set; }
        public Guid GDarTafzilID { get; set; }
        public Guid GDarTafzilID5 { get; set; }
        public Guid GDarTafzilID6 { get; set; }
        /// <summary>
        /// The codes of the plain and Dar accounts come after all of their Guids. The Vakh account
        /// below keeps each Guid, code and name together.
        /// </summary>
        public string AccCode { get; set; }
        public string AccDarCode { get; set; }
        public string DarTafzilCode { get; set; }
        public string DarTafzilCode5 { get; set; }
        public string DarTafzilCode6 { get; set; }
        public string TafzilCode { get; set; }
        public string TafzilCode5 { get; set; }
        public string TafzilCode6 { get; set; }
        public string AccName { get; set; }
        public string AccDarName { get; set; }
        /// <summary>
        /// Vakh account: the account first, then each Tafzil slot as Guid, code and name.
        /// </summary>
        public Guid GAccVakhId { get; set; }
        public string AccVakhCode { get; set; }
        public string AccVakhName { get; set; }
        public Guid GVakhTafzilId { get; set; }
        public string VakhTafzilCode { get; set; }
        public string VakhTafzilName { get; set; }
        public Guid GVakhTafzilId5 { get; set; }
        public string VakhTafzilCode5 { get; set; }
        public string VakhTafzilName5 { get; set; }
        public Guid GVakhTafzilId6 { get; set; }
        public string VakhTafzilCode6 { get; set; }
        public string VakhTafzilName6 { get; set; }
        public Guid GCompanyID { get; set; }
        /// <summary>
        /// Same IsDefualt spelling as AccountNoModel.
        /// </summary>
        public bool IsDefualt { get; set; }
    }
}
