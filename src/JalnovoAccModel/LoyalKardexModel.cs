/*
 * Holds one LoyalKardex entry. It carries ids, the card and subscription type, the financial year,
 * a from-to period, and calculation, operation and expiry dates as strings. It also holds an
 * operation kind, a count, Varede and Sadere amounts for loyalty and for wallet, a total, status
 * and bonus type codes with names, a description and a card number.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class LoyalKardexModel
    {
        public int LoyalKardexID { get; set; }
        public Guid GLoyalKardexID { get; set; }
        public Guid CustomerLoyalCardID { get; set; }
        public Guid GEshterakTypeId { get; set; }
        public string EshterakTypeCode { get; set; }
        public string EshterakTypeName { get; set; }
        public int FinancialYear { get; set; }
        public string FromDate { get; set; }
        public string ToDate { get; set; }
        public string CalcDate { get; set; }
        public string OperDate { get; set; }
        public string OperTime { get; set; }
        public string ExpireDate { get; set; }
        public string ExpireTime { get; set; }
        public byte OperKindCode { get; set; }
        public Guid GOperID { get; set; }
        public int LoyalCount { get; set; }
        public decimal LoyalPriceVarede { get; set; }
        public decimal LoyalPriceSadere { get; set; }
        public decimal WalletPriceVarede { get; set; }
        public decimal WalletPriceSadere { get; set; }
        /// <summary>
        /// Set on its own; nothing here adds it up from the Varede and Sadere fields.
        /// </summary>
        public decimal TotalPrice { get; set; }
        /// <summary>
        /// This code and name pair, like the bonus type pair below, repeats LoyalKardexStatusModel
        /// and KalaBonusTypeModel, so a row can show names without a lookup.
        /// </summary>
        public int LoyalKardexStatusCode { get; set; }
        public string LoyalKardexStatusName { get; set; }
        public byte KalaBonusTypeCode { get; set; }
        public string KalaBonusTypeName { get; set; }
        public string LkDesc { get; set; }
        public string LoyalCardNo { get; set; }
    }
}
