/*
 * One related-party movement for a period. It holds the party and sub-detail keys and names, the
 * Sanad number and date, the account, a description, the debit, credit and net amounts, and a byte
 * MatchLevel.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialRelatedPartyDetailRowModel
    {
        public byte PeriodRoleCode { get; set; }
        public string PeriodTitle { get; set; }
        /// <summary>
        /// RelatedPartyID and GSubDetailID are non-nullable here but nullable in the summary rows,
        /// so detail rows always carry both keys.
        /// </summary>
        public Guid RelatedPartyID { get; set; }
        public string RelationTitleFa { get; set; }
        public Guid GSubDetailID { get; set; }
        public string SubDetailCode { get; set; }
        public string PartyName { get; set; }
        public string SanadNo { get; set; }
        public string SanadDate { get; set; }
        public Guid? GAccID { get; set; }
        public string AccCode { get; set; }
        public string AccName { get; set; }
        public string ArticleDescription { get; set; }
        public decimal Debit { get; set; }
        public decimal Credit { get; set; }
        /// <summary>
        /// NetAmount is stored alongside Debit and Credit rather than computed from them in this
        /// class.
        /// </summary>
        public decimal NetAmount { get; set; }
        /// <summary>
        /// MatchLevel is a byte, and its values are given no meaning here.
        /// </summary>
        public byte MatchLevel { get; set; }
    }
}
