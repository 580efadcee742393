using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialCashFlowClassificationSetModel
    {
        public System.Guid CashFlowClassificationSetID { get; set; }
        public int FinancialYear { get; set; }
        public System.Guid TaxonomyVersionID { get; set; }
        public System.Guid? BasedOnCashFlowClassificationSetID { get; set; }
        public int VersionNo { get; set; }
        public string SetNameFa { get; set; }
        public byte StatusCode { get; set; }
        public bool IsLocked { get; set; }
        public string Description { get; set; }
        public System.DateTime CreatedAt { get; set; }
        public System.DateTime? ActivatedAt { get; set; }
        public System.DateTime? UpdatedAt { get; set; }
    }
}
