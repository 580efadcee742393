/*
 * View row for one account in a tree, built from a nullable GParentID and AccLevel, with its
 * debit, credit and net movement and its reporting-line mapping and exclusion details. GParentID
 * is nullable, so a missing parent can be stored as null rather than Guid.Empty.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialAccountMappingViewModel
    {
        public Guid GAccID { get; set; }
        public Guid? GParentID { get; set; }
        public string AccCode { get; set; }
        public string AccName { get; set; }
        public int AccLevel { get; set; }
        public bool HasMovement { get; set; }
        public decimal Debit { get; set; }
        public decimal Credit { get; set; }
        public decimal NetMovement { get; set; }
        /// <summary>
        /// MappingCount is an int held apart from the MappingLine strings, and nothing here ties
        /// the count to them.
        /// </summary>
        public int MappingCount { get; set; }
        public string MappingLineCode { get; set; }
        public string MappingLineTitle { get; set; }
        public string MappingLineList { get; set; }
        public bool IsExcluded { get; set; }
        public string ExclusionReason { get; set; }
    }
}
