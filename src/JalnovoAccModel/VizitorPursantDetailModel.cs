/*
 * Holds one entry for a visitor (GVisitorID): a decimal DarsadPursant and a StartDate held as
 * text.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class VizitorPursantDetailModel
    {
        public Guid GVizitorPursantDetailID { get; set; }
        public Guid GVisitorID { get; set; }
        public string StartDate { get; set; }
        public decimal DarsadPursant { get; set; }
    }
}
