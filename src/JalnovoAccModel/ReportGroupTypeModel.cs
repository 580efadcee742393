/*
 * Pairs an int ReportGroupTypeCode with its display name.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class ReportGroupTypeModel
    {
        public int ReportGroupTypeCode { get; set; }
        public string ReportGroupTypeName { get; set; }
    }
}
