using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialReportingRunModel
    {
        public System.Guid ReportingRunID { get; set; }
        public int FinancialYear { get; set; }
        public string PeriodStart { get; set; }
        public string PeriodEnd { get; set; }
        public System.Guid TaxonomyVersionID { get; set; }
        public System.Guid MappingSetID { get; set; }
        public System.Guid? PresentationProfileID { get; set; }
        public System.Guid? ComparativeRunID { get; set; }
        public int RevisionNo { get; set; }
        public byte StatusCode { get; set; }
        public byte CalculationModeCode { get; set; }
        public byte TraceModeCode { get; set; }
        public bool TraceMaterialized { get; set; }
        public byte[] TaxonomyHash { get; set; }
        public byte[] MappingHash { get; set; }
        public byte[] BookSourceHash { get; set; }
        public byte[] ResultHash { get; set; }
        public string Description { get; set; }
        public System.Guid? CreatedBy { get; set; }
        public System.DateTime CreatedAt { get; set; }
        public System.DateTime? CalculatedAt { get; set; }
        public System.DateTime? SubmittedAt { get; set; }
        public System.DateTime? ApprovedAt { get; set; }
        public System.DateTime? LockedAt { get; set; }
        public byte[] RowVer { get; set; }
    }
}
