/*
 * Holds the header of one RequestPardakht: number, date, time, status, branch and operation kind.
 * It also carries the same optional document links as its detail lines, audit fields, the Pardakht
 * tied to it, and stored totals. All fields are plain settable values with no checks.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class RequestPardakhtModel
    {
        public Guid RequestPardakhtId { get; set; }
        public string RequestPardakhtNo { get; set; }
        public string RequestPardakhtDate { get; set; }
        public string RequestPardakhtTime { get; set; }
        public string RequestPardakhtDesc { get; set; }
        /// <summary>
        /// The request status here and PardakhtStatusCode further down are separate byte codes,
        /// each with its own name string, and neither is derived from the other.
        /// </summary>
        public byte RequestPardakhtStatusCode { get; set; }
        public string RequestPardakhtStatusName { get; set; }
        public Guid GBranchId { get; set; }
        public string BranchCode { get; set; }
        public string BranchName { get; set; }
        /// <summary>
        /// OperKindCode is a byte, so its codes fit in 0 to 255, with the name carried beside it.
        /// </summary>
        public byte OperKindCode { get; set; }
        public string OperKindName { get; set; }
        public Guid GRequestBuyId { get; set; }
        public string RequestBuyNo { get; set; }
        public string RequestBuyCustName { get; set; }
        public Guid GPreFactorMasterId { get; set; }
        public string PreFactorMasterNo { get; set; }
        public string PreFactorCustName { get; set; }
        public Guid GTankhahCostId { get; set; }
        public string TankhahCostNo { get; set; }
        public string TankhahName { get; set; }
        public Guid MasrafUnitId { get; set; }
        public string MasrafUnitCode { get; set; }
        public string MasrafUnitName { get; set; }
        public Guid GSaleRequestId { get; set; }
        public string SaleRequestNo { get; set; }
        public string SaleRequestName { get; set; }
        public Guid CenterProjectId1 { get; set; }
        public string VcpCode1 { get; set; }
        public string VcpName1 { get; set; }
        public Guid CenterProjectId2 { get; set; }
        public string VcpCode2 { get; set; }
        public string VcpName2 { get; set; }
        public Guid GCreatedBy { get; set; }
        public string CreatedByName { get; set; }
        public string CreatedDate { get; set; }
        public Guid GLastUpdatedBy { get; set; }
        public string LastUpdatedByName { get; set; }
        public string LastUpdatedDate { get; set; }
        public Guid GOkBy { get; set; }
        public string OkByName { get; set; }
        public string OkDate { get; set; }
        public Guid GPardakhtId { get; set; }
        public string PardakhtNo { get; set; }
        public string PardakhtDate { get; set; }
        /// <summary>
        /// ReqPardakhtNo and ReqPardakhtDate are separate from RequestPardakhtNo and
        /// RequestPardakhtDate, and nothing here copies one into the other.
        /// </summary>
        public string ReqPardakhtNo { get; set; }
        public string ReqPardakhtDate { get; set; }
        public byte PardakhtStatusCode { get; set; }
        public string PardakhtStatusName { get; set; }
        /// <summary>
        /// SumPrice is stored next to SumCashPrice, SumChequePrice and SumBankPrice. This class
        /// does not add them, so the filling code decides whether SumPrice equals their total.
        /// </summary>
        public decimal SumCashPrice { get; set; }
        public decimal SumChequePrice { get; set; }
        public decimal SumBankPrice { get; set; }
        public decimal SumPrice { get; set; }
    }
}
