/*
 * One disclosure note prepared for printing, with its code, number, title, status code, schedule
 * row count and narrative text.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialPresentationPrintDisclosureNoteModel
    {
        public string DisclosureCode { get; set; }
        public int NoteNo { get; set; }
        public string TitleFa { get; set; }
        public byte ContentStatusCode { get; set; }
        /// <summary>
        /// ScheduleRowCount is a stored int and is not counted from any list in this class.
        /// </summary>
        public int ScheduleRowCount { get; set; }
        public string NarrativeText { get; set; }
    }
}
