/*
 * Links a visitor to an area by int ids only, with no Guid keys, unlike the route link.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class VizitorToAreaGeographyModel
    {
        public int VizitorToAreaGeographyID { get; set; }
        public int VisitorID { get; set; }
        public int AreaGeographyID { get; set; }
    }
}
