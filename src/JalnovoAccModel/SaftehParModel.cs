/*
 * Holds the header of one SaftehPar document under a GCashID, with number, date, financial year,
 * description, status, form type and its detail lines.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class SaftehParModel
    {
        public Guid GSaftehParID { get; set; }
        public Guid GCashID { get; set; }
        public string CashName { get; set; }
        public string SaftehParNo { get; set; }
        public string SaftehParDate { get; set; }
        public int FinancialYear { get; set; }
        public string SaftehParDesc { get; set; }
        public int SaftehParStatus { get; set; }
        public int FormTypeCode { get; set; }
        public string CreatedDate { get; set; }
        public string LastUpdatedDate { get; set; }
        /// <summary>
        /// CreatedBy and LastUpdatedBy are strings, unlike the Guids on SaftehParDetailModel.
        /// </summary>
        public string CreatedBy { get; set; }
        public string LastUpdatedBy { get; set; }
        /// <summary>
        /// The line list has no initializer, so it is null on a new instance; code that adds lines
        /// must assign a list first.
        /// </summary>
        public List<SaftehParDetailModel> lstSaftehParDetail { get; set; }
    }
}
