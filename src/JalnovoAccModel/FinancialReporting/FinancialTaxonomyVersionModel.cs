/*
 * Holds one taxonomy version record: family and version codes, an effective year range whose end
 * may be open, a status, a lock flag and a content hash. It also keeps who and when for creation,
 * activation and retirement, and has no logic.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialTaxonomyVersionModel
    {
        public Guid TaxonomyVersionID { get; set; }
        public Guid TaxonomyFamilyID { get; set; }
        public string FamilyCode { get; set; }
        public string VersionCode { get; set; }
        public int EffectiveFromYear { get; set; }
        /// <summary>
        /// Nullable, so the range can have no end year, while EffectiveFromYear is a plain int that
        /// defaults to zero.
        /// </summary>
        public int? EffectiveToYear { get; set; }
        public byte StatusCode { get; set; }
        public bool IsLocked { get; set; }
        public byte[] ContentHash { get; set; }
        public string Description { get; set; }
        public Guid? CreatedBy { get; set; }
        /// <summary>
        /// CreatedAt is a required DateTime, while the activation and retirement stamps are
        /// nullable, so an unset stamp reads as null.
        /// </summary>
        public DateTime CreatedAt { get; set; }
        public Guid? ActivatedBy { get; set; }
        public DateTime? ActivatedAt { get; set; }
        public Guid? RetiredBy { get; set; }
        public DateTime? RetiredAt { get; set; }
        public byte[] RowVer { get; set; }
    }
}
