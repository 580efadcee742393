using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialTaxonomyVersionModel
    {
        public System.Guid TaxonomyVersionID { get; set; }
        public System.Guid TaxonomyFamilyID { get; set; }
        public string FamilyCode { get; set; }
        public string VersionCode { get; set; }
        public int EffectiveFromYear { get; set; }
        public int? EffectiveToYear { get; set; }
        public byte StatusCode { get; set; }
        public bool IsLocked { get; set; }
        public byte[] ContentHash { get; set; }
        public string Description { get; set; }
        public System.Guid? CreatedBy { get; set; }
        public System.DateTime CreatedAt { get; set; }
        public System.Guid? ActivatedBy { get; set; }
        public System.DateTime? ActivatedAt { get; set; }
        public System.Guid? RetiredBy { get; set; }
        public System.DateTime? RetiredAt { get; set; }
        public byte[] RowVer { get; set; }
    }
}
