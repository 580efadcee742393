/*
 * Holds one note with an int id, title, text and date. Creator, last updater and approver are each
 * kept as a Guid, a name and a date string.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class NoteModel
    {
        public int NoteId { get; set; }
        public string NoteDesc { get; set; }
        public string NoteDate { get; set; }
        public string NoteTitle { get; set; }
        public Guid CreatedBy { get; set; }
        public string CreatedByName { get; set; }
        public string CreatedDate { get; set; }
        public Guid LastUpdatedBy { get; set; }
        public string LastUpdatedByName { get; set; }
        public string LastUpdatedDate { get; set; }
        /// <summary>
        /// A non-nullable Guid, so an unset approver reads as Guid.Empty.
        /// </summary>
        public Guid OKBy { get; set; }
        public string OKByName { get; set; }
        public string OKDate { get; set; }
    }
}
