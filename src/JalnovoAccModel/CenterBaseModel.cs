/*
 * One cost center with int and Guid keys, code, name and description. It holds a byte type code
 * whose title copies CenterBaseTypeModel's pair, decimal overhead and ground-level figures, an int
 * Power and a byte sharing-base code.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class CenterBaseModel
    {
        public int cbID { get; set; }
        public Guid GcbID { get; set; }
        public string cbCode { get; set; }
        public string cbName { get; set; }
        public string cbDesc { get; set; }
        public byte CenterBaseTypeCode { get; set; }
        public decimal OverheadRate { get; set; }
        /// <summary>
        /// Stored as its own decimal. Nothing in this record keeps it between 0 and 100 or ties it
        /// to OverheadRate.
        /// </summary>
        public decimal OverheadPercent { get; set; }
        public decimal GroundLevel { get; set; }
        public int Power { get; set; }
        public byte SharingBaseCode { get; set; }
        public string CenterBaseTypeTitle { get; set; }
        public Guid GSubDetailID { get; set; }
        public Guid GCompanyID { get; set; }
    }
}
