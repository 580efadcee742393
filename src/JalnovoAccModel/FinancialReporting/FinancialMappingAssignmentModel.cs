using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialMappingAssignmentModel
    {
        public int FinancialYear { get; set; }
        public System.Guid MappingSetID { get; set; }
        public System.Guid? PresentationProfileID { get; set; }
        public System.Guid? ChangedBy { get; set; }
        public System.DateTime ChangedAt { get; set; }
    }
}
