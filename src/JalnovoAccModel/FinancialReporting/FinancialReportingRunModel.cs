/*
 * Describes one reporting run. It holds the year, period bounds, the taxonomy, mapping set,
 * optional profile and optional comparative run keys, a revision, three byte mode and status
 * codes, and a trace flag. It also holds four hashes, a description, a creator and creation time,
 * four optional stage timestamps and version bytes.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialReportingRunModel
    {
        public Guid ReportingRunID { get; set; }
        public int FinancialYear { get; set; }
        /// <summary>
        /// PeriodStart and PeriodEnd are strings, so they are compared as text and are not parsed
        /// here.
        /// </summary>
        public string PeriodStart { get; set; }
        public string PeriodEnd { get; set; }
        public Guid TaxonomyVersionID { get; set; }
        public Guid MappingSetID { get; set; }
        public Guid? PresentationProfileID { get; set; }
        /// <summary>
        /// ComparativeRunID is nullable, so a run may stand alone with no comparative run.
        /// </summary>
        public Guid? ComparativeRunID { get; set; }
        public int RevisionNo { get; set; }
        public byte StatusCode { get; set; }
        public byte CalculationModeCode { get; set; }
        public byte TraceModeCode { get; set; }
        public bool TraceMaterialized { get; set; }
        /// <summary>
        /// The four hashes are byte arrays that may be null and compare by reference with ==.
        /// </summary>
        public byte[] TaxonomyHash { get; set; }
        public byte[] MappingHash { get; set; }
        public byte[] BookSourceHash { get; set; }
        public byte[] ResultHash { get; set; }
        public string Description { get; set; }
        public Guid? CreatedBy { get; set; }
        public DateTime CreatedAt { get; set; }
        /// <summary>
        /// CalculatedAt, SubmittedAt, ApprovedAt and LockedAt are nullable, while CreatedAt is not,
        /// so only the creation time is guaranteed to hold a value.
        /// </summary>
        public DateTime? CalculatedAt { get; set; }
        public DateTime? SubmittedAt { get; set; }
        public DateTime? ApprovedAt { get; set; }
        public DateTime? LockedAt { get; set; }
        /// <summary>
        /// RowVer is a byte array, so checking whether it has changed requires comparing its
        /// contents.
        /// </summary>
        public byte[] RowVer { get; set; }
    }
}
