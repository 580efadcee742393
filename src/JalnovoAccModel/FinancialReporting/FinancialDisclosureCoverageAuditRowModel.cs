/*
 * Holds one audit row per disclosure note: its number, code and title, three state strings, two
 * bool results and free-text Details.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialDisclosureCoverageAuditRowModel
    {
        public int NoteNo { get; set; }
        public string DisclosureCode { get; set; }
        public string TitleFa { get; set; }
        /// <summary>
        /// CoverageMode, CompletionState and PrintState are plain strings, so any text is accepted
        /// and matching depends on exact spelling and case.
        /// </summary>
        public string CoverageMode { get; set; }
        public string CompletionState { get; set; }
        public string PrintState { get; set; }
        public bool IsSupported { get; set; }
        public bool IsComplete { get; set; }
        public string Details { get; set; }
    }
}
