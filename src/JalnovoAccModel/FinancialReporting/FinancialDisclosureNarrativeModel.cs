using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialDisclosureNarrativeModel
    {
        public System.Guid DisclosurePackageNoteID { get; set; }
        public string DisclosureCode { get; set; }
        public int NoteNo { get; set; }
        public string TitleFa { get; set; }
        public bool ManualContentRequired { get; set; }
        public byte SourceModeCode { get; set; }
        public byte ContentStatusCode { get; set; }
        public string NarrativeText { get; set; }
        public System.DateTime LastUpdatedAt { get; set; }
        public System.Guid LastUpdatedBy { get; set; }
    }
}
