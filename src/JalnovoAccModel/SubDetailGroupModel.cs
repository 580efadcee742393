/*
 * Holds one sub-detail row under a GDetailID, with its code, name, status text and cost-kind
 * reference. GSubDetailID and GDetailID match the same-named fields on TblCustomerModel.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class SubDetailGroupModel
    {
        public int SubDetailID { get; set; }
        public Guid GSubDetailID { get; set; }
        public Guid GDetailID { get; set; }
        public string SubDetailName { get; set; }
        public string Description { get; set; }
        public string Status { get; set; }
        public string SubDetailCode { get; set; }
        /// <summary>
        /// The cost kind is referenced twice, as the int CostKindID and the Guid GCostKindID, and
        /// nothing keeps the two in step.
        /// </summary>
        public int CostKindID { get; set; }
        public string DetailName { get; set; }
        public int GroupTypeCode { get; set; }
        public Guid GCostKindID { get; set; }
        public Guid GCompanyID { get; set; }
    }
}
