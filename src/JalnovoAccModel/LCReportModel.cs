/*
 * Holds one report row for an LC: the fields of LCModel plus LcRemain and LcEtebarCost, all as
 * plain settable values.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class LCReportModel
    {
        public Guid GLcID { get; set; }
        public int LcID { get; set; }
        public string LcCode { get; set; }
        public string LcNo { get; set; }
        public Guid GSubDetailID { get; set; }
        public string LcDate { get; set; }
        public string LcType { get; set; }
        public decimal LcPrice { get; set; }
        public decimal LcPrePrice { get; set; }
        /// <summary>
        /// Set by whoever fills the row; the class does not compute it from LcPrice or LcPrePrice.
        /// </summary>
        public decimal LcRemain { get; set; }
        public decimal LcPrePercent { get; set; }
        /// <summary>
        /// Another decimal that LCModel lacks, so copying an LCModel into this row leaves it zero
        /// unless it is set.
        /// </summary>
        public decimal LcEtebarCost { get; set; }
        public string LcCustName { get; set; }
        public string LcOpenBank { get; set; }
        public string LcOpenDate { get; set; }
        public string LcSarDate { get; set; }
        public string TasvieCondition { get; set; }
        public string ConditionDate { get; set; }
        public string TasvieDate { get; set; }
        public string LcDesc { get; set; }
        public string KalaDesc { get; set; }
        public decimal KalaAmount { get; set; }
        public string PreFactorNo { get; set; }
        public string PreFactorDate { get; set; }
    }
}
