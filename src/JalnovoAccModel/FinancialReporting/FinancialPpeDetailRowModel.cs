/*
 * One Chattels row for a period. It holds the Chattels key, an optional kind, the numbers and
 * name, the acquisition and disposal dates, the opening net, four movement amounts, the closing
 * gross, accumulated depreciation and net, and a status title.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialPpeDetailRowModel
    {
        public byte PeriodRoleCode { get; set; }
        public string PeriodTitle { get; set; }
        public Guid GChattelsID { get; set; }
        /// <summary>
        /// GChattelsKindID is nullable while GChattelsID is not, so every row has a Chattels key
        /// but may have no kind.
        /// </summary>
        public Guid? GChattelsKindID { get; set; }
        public string ChattelsKindName { get; set; }
        public string ChattelsNo { get; set; }
        public string PlaqueNo { get; set; }
        public string ChattelsName { get; set; }
        public string AcquisitionDate { get; set; }
        /// <summary>
        /// AcquisitionDate and DisposalDate are strings, so an empty or null DisposalDate carries
        /// no built-in meaning and ordering is textual.
        /// </summary>
        public string DisposalDate { get; set; }
        public decimal OpeningNet { get; set; }
        public decimal Additions { get; set; }
        public decimal Revaluation { get; set; }
        public decimal Depreciation { get; set; }
        public decimal Disposals { get; set; }
        public decimal ClosingGross { get; set; }
        public decimal ClosingAccumDep { get; set; }
        /// <summary>
        /// ClosingNet is stored, not computed. Setting OpeningNet 500, Additions 100 and
        /// Depreciation 50 does not by itself change ClosingNet.
        /// </summary>
        public decimal ClosingNet { get; set; }
        public string StatusTitle { get; set; }
    }
}
