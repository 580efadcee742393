/*
 * Holds one OkNok description with a Guid id, code, title, an OperKindCodes string and audit
 * stamps.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class OkNokDescModel
    {
        public Guid OkNokDescID { get; set; }
        public string OkNokDescCode { get; set; }
        public string OkNokDescTitle { get; set; }
        /// <summary>
        /// A single string despite the plural name; nothing here splits it into separate codes.
        /// </summary>
        public string OperKindCodes { get; set; }
        public Guid CreatedBy { get; set; }
        public string CreatedByName { get; set; }
        public string CreatedDate { get; set; }
        public Guid LastUpdatedBy { get; set; }
        public string LastUpdatedByName { get; set; }
        public string LastUpdatedDate { get; set; }
    }
}
