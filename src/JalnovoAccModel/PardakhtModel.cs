/*
 * Holds one Pardakht record as a flat bag of settable properties with no behavior: Guid keys,
 * names carried beside them, decimal amounts and string dates. Nothing here validates or links
 * fields. A new instance has Guid.Empty, 0, false and null throughout until a caller fills it.
 * Amounts such as CashPrice, BankPrice and TotPrice are never summed or checked against each other
 * by this class.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class PardakhtModel
    {
        /// <summary>
        /// The Guid key and the int PardakhtID below are separate properties, so setting one leaves
        /// the other unchanged.
        /// </summary>
        public Guid GPardakhtID { get; set; }
        public bool IsRequest { get; set; }
        public bool IsOffline { get; set; }
        public int PardakhtID { get; set; }
        public int ArticleTypeCode { get; set; }
        /// <summary>
        /// Dates are plain strings, so their format is whatever the filling code supplies; nothing
        /// here parses or checks them.
        /// </summary>
        public string RegDate { get; set; }
        public string PardakhtNo { get; set; }
        public string PardakhtDate { get; set; }
        public decimal TotPrice { get; set; }
        /// <summary>
        /// TotalPrice is independent of TotPrice, and this class does not derive one from the
        /// other.
        /// </summary>
        public decimal TotalPrice { get; set; }
        public Guid GBranchId { get; set; }
        public string BranchName { get; set; }
        public decimal CashPrice { get; set; }
        public Guid GCashID { get; set; }
        public string Description { get; set; }
        public string PardakhtKind { get; set; }
        public Guid GBankID { get; set; }
        public decimal BankPrice { get; set; }
        public string PeygiriNo { get; set; }
        public int FinancialYear { get; set; }
        /// <summary>
        /// Currency data comes in three parallel groups suffixed Naghd, Bank and Other. The Other
        /// group has a type id, name and rate but no price property.
        /// </summary>
        public Guid GCurrencyTypeIDNaghd { get; set; }
        public string CurrencyTypeNameNaghd { get; set; }
        public decimal CurrencyPriceNaghd { get; set; }
        public decimal CurrencyRateNaghd { get; set; }
        public Guid GCurrencyTypeIDBank { get; set; }
        public string CurrencyTypeNameBank { get; set; }
        public decimal CurrencyPriceBank { get; set; }
        public decimal CurrencyRateBank { get; set; }
        public Guid GCurrencyTypeIDOther { get; set; }
        public string CurrencyTypeNameOther { get; set; }
        public decimal CurrencyRateOther { get; set; }
        public string AtfNo { get; set; }
        public Guid GSanadID { get; set; }
        public Guid CreatedBy { get; set; }
        public string CreatedByName { get; set; }
        public string CreatedDate { get; set; }
        public Guid LastUpdatedBy { get; set; }
        public string LastUpdatedByName { get; set; }
        public string LastUpdatedDate { get; set; }
        public Guid GCompanyID { get; set; }
        public string SanadNo { get; set; }
        public string AccName { get; set; }
        public string SubDetailCode { get; set; }
        public string SubDetailName { get; set; }
        public string SubDetailCode5 { get; set; }
        public string SubDetailName5 { get; set; }
        public string SubDetailCode6 { get; set; }
        public string SubDetailName6 { get; set; }
        /// <summary>
        /// The Other* group holds an account id and three Tafzil ids (unsuffixed, 5 and 6). It has
        /// one account name and one Tafzil name, and codes only for the 5 and 6 ids.
        /// </summary>
        public Guid OtherGAccID { get; set; }
        public Guid OtherGTafzilID { get; set; }
        public Guid OtherGTafzilID5 { get; set; }
        public Guid OtherGTafzilID6 { get; set; }
        public string OtherAccName { get; set; }
        public string OtherTafzilName { get; set; }
        public string OtherTafzilCode5 { get; set; }
        public string OtherTafzilCode6 { get; set; }
        /// <summary>
        /// The code is an int, like PardakhtReqStatusModel.PardakhtReqStatusCode, so values compare
        /// or copy across without conversion; the name travels beside it rather than being looked
        /// up.
        /// </summary>
        public int PardakhtReqStatusCode { get; set; }
        public string PardakhtReqStatusName { get; set; }
        public Guid GSaleReturnFactorMasterID { get; set; }
        public string ReqPardakhtNo { get; set; }
        public int ZamimeCount { get; set; }
        public string BankName { get; set; }
        public string AccounttNo { get; set; }
        public string CardNo { get; set; }
        public string ShebaNo { get; set; }
        public string OwnerName { get; set; }
    }
}
