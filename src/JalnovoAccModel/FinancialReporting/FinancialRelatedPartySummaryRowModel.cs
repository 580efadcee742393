/*
 * One related-party summary row: optional party and sub-detail keys, a relation title, party name
 * and code, six decimal figures and a long movement count for each of the current and comparative
 * periods, and a total flag.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialRelatedPartySummaryRowModel
    {
        public string RowKey { get; set; }
        public Guid? RelatedPartyID { get; set; }
        /// <summary>
        /// Both keys are nullable, so a row, for example one with IsTotalRow set, may carry neither
        /// key.
        /// </summary>
        public Guid? GSubDetailID { get; set; }
        public string RelationTitleFa { get; set; }
        public string PartyName { get; set; }
        public string SubDetailCode { get; set; }
        /// <summary>
        /// The current figures run opening balance, debit, credit, closing balance, receivable,
        /// payable, and the comparative block repeats that order.
        /// </summary>
        public decimal CurrentOpeningBalance { get; set; }
        public decimal CurrentDebit { get; set; }
        public decimal CurrentCredit { get; set; }
        public decimal CurrentClosingBalance { get; set; }
        public decimal CurrentReceivable { get; set; }
        public decimal CurrentPayable { get; set; }
        public long CurrentMovementCount { get; set; }
        /// <summary>
        /// The comparative figures are non-nullable, so a missing comparative period can only
        /// appear as 0.
        /// </summary>
        public decimal ComparativeOpeningBalance { get; set; }
        public decimal ComparativeDebit { get; set; }
        public decimal ComparativeCredit { get; set; }
        public decimal ComparativeClosingBalance { get; set; }
        public decimal ComparativeReceivable { get; set; }
        public decimal ComparativePayable { get; set; }
        /// <summary>
        /// The movement counts are long and default to 0.
        /// </summary>
        public long ComparativeMovementCount { get; set; }
        public bool IsTotalRow { get; set; }
    }
}
