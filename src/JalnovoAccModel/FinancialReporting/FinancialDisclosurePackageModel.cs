/*
 * Heads a disclosure package: its key, the reporting run and optional comparative run it refers
 * to, the profile, version, status and lock flag, the year and revision pairs, the note count and
 * the creation time.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialDisclosurePackageModel
    {
        public Guid DisclosurePackageID { get; set; }
        public Guid ReportingRunID { get; set; }
        public Guid? ComparativeRunID { get; set; }
        public Guid PresentationProfileID { get; set; }
        public int VersionNo { get; set; }
        public byte StatusCode { get; set; }
        public bool IsLocked { get; set; }
        public int FinancialYear { get; set; }
        public int RevisionNo { get; set; }
        /// <summary>
        /// ComparativeRunID is nullable, but ComparativeFinancialYear and ComparativeRevisionNo are
        /// plain ints, so without a comparative run they hold whatever was set, which is 0 by
        /// default.
        /// </summary>
        public int ComparativeFinancialYear { get; set; }
        public int ComparativeRevisionNo { get; set; }
        public int NoteCount { get; set; }
        public DateTime CreatedAt { get; set; }
    }
}
