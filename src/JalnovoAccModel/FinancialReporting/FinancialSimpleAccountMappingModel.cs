/*
 * Carries one mapping from an account Guid to a taxonomy line Guid as settable properties, with no
 * logic.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialSimpleAccountMappingModel
    {
        public Guid GAccID { get; set; }
        public Guid TaxonomyLineID { get; set; }
        public bool IncludeDescendants { get; set; }
        /// <summary>
        /// A plain int that defaults to zero; nothing in this class orders or ranks mappings by it.
        /// </summary>
        public int Priority { get; set; }
    }
}
