/*
 * Candidate row that ties an account in a reporting run to a cash-flow direction, an optional
 * counterpart taxonomy line and an optional current target line with its reason. It also holds
 * allocation and document counts and net and absolute amounts. Each optional link is a nullable
 * Guid, so null marks a missing link while its code and title strings stay null.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialCashFlowAccountCandidateModel
    {
        public Guid ReportingRunID { get; set; }
        public Guid GAccID { get; set; }
        public string AccCode { get; set; }
        public string AccName { get; set; }
        public byte DirectionCode { get; set; }
        public string DirectionTitle { get; set; }
        public Guid? CounterpartTaxonomyLineID { get; set; }
        public string CounterpartLineCode { get; set; }
        public string CounterpartLineTitle { get; set; }
        /// <summary>
        /// AllocationCount is a long while DocumentCount is an int, and AbsoluteAmount is stored as
        /// given rather than computed from NetAmount.
        /// </summary>
        public long AllocationCount { get; set; }
        public int DocumentCount { get; set; }
        public decimal NetAmount { get; set; }
        public decimal AbsoluteAmount { get; set; }
        public Guid? CashFlowAccountClassificationID { get; set; }
        public Guid? CurrentTargetTaxonomyLineID { get; set; }
        public string CurrentTargetLineCode { get; set; }
        public string CurrentTargetLineTitle { get; set; }
        public string CurrentReason { get; set; }
    }
}
