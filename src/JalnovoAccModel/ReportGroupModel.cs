/*
 * Defines one report group with a number, a name and an int ReportGroupType, whose display name is
 * carried alongside in ReportGroupTypeName.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class ReportGroupModel
    {
        public int ReportGroupID { get; set; }
        public Guid GReportGroupID { get; set; }
        public string ReportGroupNo { get; set; }
        public string ReportGroupName { get; set; }
        public int ReportGroupType { get; set; }
        public string ReportGroupTypeName { get; set; }
        public Guid GCompanyID { get; set; }
    }
}
