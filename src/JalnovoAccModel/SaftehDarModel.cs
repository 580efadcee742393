/*
 * Holds the header of one SaftehDar document for the GCashID it names, with number, date,
 * financial year, description, int status and int form type.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class SaftehDarModel
    {
        public Guid GSaftehDarID { get; set; }
        public Guid GCashID { get; set; }
        public string CashName { get; set; }
        public string SaftehDarNo { get; set; }
        public string SaftehDarDate { get; set; }
        public int FinancialYear { get; set; }
        public string SaftehDarDesc { get; set; }
        public int SaftehDarStatus { get; set; }
        public int FormTypeCode { get; set; }
        public string CreatedDate { get; set; }
        public string LastUpdatedDate { get; set; }
        /// <summary>
        /// CreatedBy and LastUpdatedBy are strings here, not Guids. The header has no list of
        /// lines; lines are SaftehDarDetailModel objects that point back through GSaftehDarID.
        /// </summary>
        public string CreatedBy { get; set; }
        public string LastUpdatedBy { get; set; }
    }
}
