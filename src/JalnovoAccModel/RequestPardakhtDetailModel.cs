/*
 * Holds one detail line of a RequestPardakht, repeating the header's number, date, time and
 * description beside the line's own amount, currency and SubDetail. It carries optional links to
 * other documents, CardNo, OwnerName, ShebaNo and AccountNo strings, and the Pardakht tied to the
 * line. Three review steps (Ok, Approve, Ebtal) each appear as a Guid, a name and a string date.
 * There is no logic, so every value keeps its default until set.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class RequestPardakhtDetailModel
    {
        public Guid RequestPardakhtDetailId { get; set; }
        public Guid RequestPardakhtId { get; set; }
        public string RequestPardakhtNo { get; set; }
        public string RequestPardakhtDate { get; set; }
        public string RequestPardakhtTime { get; set; }
        public string RequestPardakhtDesc { get; set; }
        public string BranchName { get; set; }
        public string RpdDate { get; set; }
        public string Babat { get; set; }
        /// <summary>
        /// Price and CurrencyPrice are both stored. CurrencyRate is not applied here, so this class
        /// never computes Price from CurrencyPrice and CurrencyRate.
        /// </summary>
        public decimal Price { get; set; }
        public decimal CurrencyPrice { get; set; }
        public Guid GCurrencyTypeId { get; set; }
        public string CurrencyTypeName { get; set; }
        public decimal CurrencyRate { get; set; }
        public Guid GSubDetailId { get; set; }
        public string SubDetailCode { get; set; }
        public string SubDetailName { get; set; }
        /// <summary>
        /// Each linked document (RequestBuy, PreFactor, TankhahCost, SaleRequest) is a Guid plus
        /// display strings, and the Guid stays Guid.Empty when no link is set.
        /// </summary>
        public Guid GRequestBuyId { get; set; }
        public string RequestBuyNo { get; set; }
        public string RequestBuyCustName { get; set; }
        public Guid GPreFactorMasterId { get; set; }
        public string PreFactorMasterNo { get; set; }
        public string PreFactorCustName { get; set; }
        public Guid GTankhahCostId { get; set; }
        public string TankhahCostNo { get; set; }
        public string TankhahName { get; set; }
        /// <summary>
        /// MasrafUnitId, CenterProjectId1 and CenterProjectId2 lack the G prefix used elsewhere but
        /// are Guids like the other keys.
        /// </summary>
        public Guid MasrafUnitId { get; set; }
        public string MasrafUnitCode { get; set; }
        public string MasrafUnitName { get; set; }
        public Guid CenterProjectId1 { get; set; }
        public string VcpCode1 { get; set; }
        public string VcpName1 { get; set; }
        public Guid CenterProjectId2 { get; set; }
        public string VcpCode2 { get; set; }
        public string VcpName2 { get; set; }
        public string RequestPardakhtDetailDesc { get; set; }
        /// <summary>
        /// The status is a byte, as in RequestPardakhtStatusModel and RequestPardakhtModel, so
        /// codes copy across without a cast and fit in 0 to 255.
        /// </summary>
        public byte RequestPardakhtStatusCode { get; set; }
        public string RequestPardakhtStatusName { get; set; }
        public Guid GPardakhtId { get; set; }
        public string PardakhtNo { get; set; }
        public string PardakhtDate { get; set; }
        /// <summary>
        /// CashPrice, ChequePrice and BankPrice are kept apart from Price, and this class does not
        /// sum them.
        /// </summary>
        public decimal CashPrice { get; set; }
        public decimal ChequePrice { get; set; }
        public decimal BankPrice { get; set; }
        public Guid GSaleRequestId { get; set; }
        public string SaleRequestNo { get; set; }
        public string SaleRequestName { get; set; }
        public string OkMgrDesc { get; set; }
        public string ApproveMgrDesc { get; set; }
        public string CardNo { get; set; }
        public string OwnerName { get; set; }
        public string ShebaNo { get; set; }
        public string AccountNo { get; set; }
        /// <summary>
        /// Each review step stores who (Guid and name) and when (string date); an unset step keeps
        /// Guid.Empty and null strings.
        /// </summary>
        public Guid GOkBy { get; set; }
        public string OkByName { get; set; }
        public string OkDate { get; set; }
        public Guid GApproveBy { get; set; }
        public string ApproveByName { get; set; }
        public string ApproveDate { get; set; }
        public Guid GEbtalBy { get; set; }
        public string EbtalByName { get; set; }
        public string EbtalDate { get; set; }
    }
}
