/*
 * One sub-detail candidate for a related party, with an optional party key, sub-detail code and
 * name, relation title, title override and two flags.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialRelatedPartyCandidateModel
    {
        /// <summary>
        /// RelatedPartyID is nullable while GSubDetailID is not, so every candidate has a
        /// sub-detail key. IsRegistered is a separate flag and is not derived from RelatedPartyID
        /// being set.
        /// </summary>
        public Guid? RelatedPartyID { get; set; }
        public Guid GSubDetailID { get; set; }
        public string SubDetailCode { get; set; }
        public string SubDetailName { get; set; }
        public string RelationTitleFa { get; set; }
        public string PartyTitleOverride { get; set; }
        public bool IsActive { get; set; }
        public bool IsRegistered { get; set; }
    }
}
