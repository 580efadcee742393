/*
 * Holds one visitor with int and Guid ids, a code, a name, a sub-detail link, contact fields and
 * an Active flag.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class VizitorModel
    {
        public int VisitorID { get; set; }
        public Guid GVisitorID { get; set; }
        public string VizitorCode { get; set; }
        public string VizitorName { get; set; }
        public Guid GSubDetailID { get; set; }
        public string Vasighe { get; set; }
        public string Mobile { get; set; }
        public string Fax { get; set; }
        public string Phone { get; set; }
        public string Address { get; set; }
        /// <summary>
        /// Defaults to false, so a new instance is inactive until this is set.
        /// </summary>
        public bool Active { get; set; }
    }
}
