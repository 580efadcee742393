/*
 * Links a visitor to a route by Guid ids only, with no int keys.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class VizitorToRouteModel
    {
        public Guid GVizitorToRouteID { get; set; }
        public Guid GRouteID { get; set; }
        public Guid GVisitorID { get; set; }
    }
}
