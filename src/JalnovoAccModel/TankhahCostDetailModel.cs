/*
 * Holds one line that belongs to a TankhahCostModel through GTankhahCostID. It carries an account
 * with three sub-detail slots, a second Cust-prefixed account block with its own slots, a decimal
 * Price with currency fields, VAT fields, a receipt-stock link and ModirOk/ModirDesc. Everything
 * is plainly settable, so no link or total is checked here.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class TankhahCostDetailModel
    {
        public int TankhahCostDetailID { get; set; }
        public Guid GTankhahCostDetailID { get; set; }
        public Guid GTankhahCostID { get; set; }
        public Guid GAccID { get; set; }
        public string Description { get; set; }
        public Guid GSubDetailID { get; set; }
        public Guid GSubDetailID5 { get; set; }
        public Guid GSubDetailID6 { get; set; }
        /// <summary>
        /// The currency id, price and rate sit beside Price, but nothing here relates them, so
        /// Price is not recomputed when they change.
        /// </summary>
        public Guid GCurrencyTypeID { get; set; }
        public decimal CurrencyPrice { get; set; }
        public decimal CurrencyRate { get; set; }
        public string FactorNo { get; set; }
        public decimal Price { get; set; }
        public string AccCode { get; set; }
        public string AccName { get; set; }
        public string SubDetailCode { get; set; }
        public string SubDetailCode5 { get; set; }
        public string SubDetailCode6 { get; set; }
        public string SubDetailName { get; set; }
        public string SubDetailName5 { get; set; }
        public string SubDetailName6 { get; set; }
        public string CurrencyTypeName { get; set; }
        public Guid GCompanyID { get; set; }
        public Guid GReceiptStockID { get; set; }
        public string ReceiptStockNo { get; set; }
        /// <summary>
        /// A byte, so codes range from 0 to 255.
        /// </summary>
        public byte TankhahCostTypeCode { get; set; }
        public int VatKind { get; set; }
        public int MashmolKind { get; set; }
        public Guid GSubDetailIDVAT { get; set; }
        /// <summary>
        /// The Cust* block repeats the shape of the main account block (Guid, code and name per
        /// slot), using suffixes 4, 5 and 6 where the main block uses unnumbered, 5 and 6.
        /// </summary>
        public Guid GCustomerId { get; set; }
        public string CustNo { get; set; }
        public string CustName { get; set; }
        public Guid GCustAccId { get; set; }
        public string CustAccCode { get; set; }
        public string CustAccName { get; set; }
        public Guid GCustSubDetailId4 { get; set; }
        public string CustSubDetailCode4 { get; set; }
        public string CustSubDetailName4 { get; set; }
        public Guid GCustSubDetailId5 { get; set; }
        public string CustSubDetailCode5 { get; set; }
        public string CustSubDetailName5 { get; set; }
        public Guid GCustSubDetailId6 { get; set; }
        public string CustSubDetailCode6 { get; set; }
        public string CustSubDetailName6 { get; set; }
        /// <summary>
        /// A DateTime here, while OperDate below is text.
        /// </summary>
        public DateTime CreatedDate { get; set; }
        public Guid CreatedBy { get; set; }
        public bool ModirOk { get; set; }
        public string OperDate { get; set; }
        public string TarafHesabName { get; set; }
        public string ManbaKharj { get; set; }
        public string ModirDesc { get; set; }
    }
}
