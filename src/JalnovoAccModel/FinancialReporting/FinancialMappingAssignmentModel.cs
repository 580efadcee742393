/*
 * Records a mapping set, and optionally a presentation profile, for a financial year, along with
 * who changed it and when.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialMappingAssignmentModel
    {
        public int FinancialYear { get; set; }
        public Guid MappingSetID { get; set; }
        public Guid? PresentationProfileID { get; set; }
        /// <summary>
        /// ChangedBy is nullable but ChangedAt is not, so a change time always exists even when no
        /// changer is recorded.
        /// </summary>
        public Guid? ChangedBy { get; set; }
        public DateTime ChangedAt { get; set; }
    }
}
