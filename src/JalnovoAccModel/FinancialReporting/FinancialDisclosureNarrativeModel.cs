/*
 * Carries the narrative text of one disclosure note, together with its key, code, number, title,
 * two byte codes and a last-update stamp.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialDisclosureNarrativeModel
    {
        public Guid DisclosurePackageNoteID { get; set; }
        public string DisclosureCode { get; set; }
        public int NoteNo { get; set; }
        public string TitleFa { get; set; }
        public bool ManualContentRequired { get; set; }
        public byte SourceModeCode { get; set; }
        public byte ContentStatusCode { get; set; }
        public string NarrativeText { get; set; }
        /// <summary>
        /// LastUpdatedAt and LastUpdatedBy are non-nullable, so an instance cannot use null to mean
        /// that it was never updated.
        /// </summary>
        public DateTime LastUpdatedAt { get; set; }
        public Guid LastUpdatedBy { get; set; }
    }
}
