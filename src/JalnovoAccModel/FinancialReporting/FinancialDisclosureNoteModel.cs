/*
 * Describes one note in a disclosure package. It holds the keys of the note, its package and its
 * definition, plus numbering and titles, byte codes for type, source and content status, and
 * counts together with schedule availability.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialDisclosureNoteModel
    {
        public Guid DisclosurePackageNoteID { get; set; }
        public Guid DisclosurePackageID { get; set; }
        public Guid DisclosureDefinitionID { get; set; }
        public int NoteNo { get; set; }
        public string DisclosureCode { get; set; }
        public string TitleFa { get; set; }
        public byte NoteTypeCode { get; set; }
        public byte SourceModeCode { get; set; }
        public bool ManualContentRequired { get; set; }
        public byte ContentStatusCode { get; set; }
        public int LinkedLineCount { get; set; }
        /// <summary>
        /// SourceArticleCount is long while LinkedLineCount is int, so copying the article count
        /// into an int needs a range check.
        /// </summary>
        public long SourceArticleCount { get; set; }
        public bool ScheduleAvailable { get; set; }
        public string ScheduleTitleFa { get; set; }
    }
}
