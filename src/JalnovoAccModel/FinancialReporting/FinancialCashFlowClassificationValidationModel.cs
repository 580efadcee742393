/*
 * Carries three candidate counts and an activation flag; nothing here keeps the counts consistent
 * with each other.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialCashFlowClassificationValidationModel
    {
        public int TotalCandidateCount { get; set; }
        public int ResolvedCandidateCount { get; set; }
        public int UnresolvedCandidateCount { get; set; }
        public bool CanActivate { get; set; }
    }
}
