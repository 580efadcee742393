/*
 * Describes one presentation snapshot prepared for printing. It carries the snapshot key, number,
 * scale code, title and creation time, the current run with its year, revision and period bounds,
 * an optional comparative run with its own year, revision and bounds, and the profile name.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialPresentationPrintSnapshotModel
    {
        public Guid PresentationSnapshotID { get; set; }
        public int SnapshotNo { get; set; }
        /// <summary>
        /// ScaleCode is a byte, and its values are given no meaning in this class.
        /// </summary>
        public byte ScaleCode { get; set; }
        public string SnapshotTitleFa { get; set; }
        public DateTime CreatedAt { get; set; }
        public Guid ReportingRunID { get; set; }
        public int FinancialYear { get; set; }
        public int RevisionNo { get; set; }
        /// <summary>
        /// The period bounds are strings and are not parsed as dates here.
        /// </summary>
        public string PeriodStart { get; set; }
        public string PeriodEnd { get; set; }
        /// <summary>
        /// ComparativeRunID is nullable, but the comparative year and revision are plain ints
        /// defaulting to 0, and the comparative period strings default to null.
        /// </summary>
        public Guid? ComparativeRunID { get; set; }
        public int ComparativeFinancialYear { get; set; }
        public int ComparativeRevisionNo { get; set; }
        public string ComparativePeriodStart { get; set; }
        public string ComparativePeriodEnd { get; set; }
        public string ProfileNameFa { get; set; }
    }
}
