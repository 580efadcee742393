/*
 * Numbered classification set for one financial year and taxonomy version, which can name an
 * earlier set it is based on through a nullable id. It carries a byte StatusCode, an IsLocked flag
 * and timestamps, where CreatedAt is a non-nullable DateTime and ActivatedAt and UpdatedAt may be
 * null.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialCashFlowClassificationSetModel
    {
        public Guid CashFlowClassificationSetID { get; set; }
        public int FinancialYear { get; set; }
        public Guid TaxonomyVersionID { get; set; }
        public Guid? BasedOnCashFlowClassificationSetID { get; set; }
        public int VersionNo { get; set; }
        public string SetNameFa { get; set; }
        public byte StatusCode { get; set; }
        public bool IsLocked { get; set; }
        public string Description { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime? ActivatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
    }
}
