/*
 * Holds one detail line of a record identified by GPardakhtID. It carries an account and three
 * Tafzil Guids, an amount, currency fields and an article type code, then an owner name with
 * Sheba, account and card numbers. A remaining amount, ids, and display codes and names complete
 * the line.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class PardakhtDetailModel
    {
        public Guid GPardakhtID { get; set; }
        public Guid GAccID { get; set; }
        public Guid GTafzilID { get; set; }
        public Guid GTafzilID5 { get; set; }
        public Guid GTafzilID6 { get; set; }
        public decimal Price { get; set; }
        public Guid GCurrencyTypeID { get; set; }
        public decimal CurrencyPrice { get; set; }
        public decimal CurrencyRate { get; set; }
        /// <summary>
        /// pDescription and Description are two separate strings, and setting one does not set the
        /// other.
        /// </summary>
        public string pDescription { get; set; }
        public Guid GCompanyID { get; set; }
        public int ArticleTypeCode { get; set; }
        public string OwnerName { get; set; }
        public string ShebaNo { get; set; }
        public string AccountNo { get; set; }
        public string CardNo { get; set; }
        /// <summary>
        /// Stored apart from Price; the class does not compute it.
        /// </summary>
        public decimal RemainPrice { get; set; }
        public int PardakhtDetailID { get; set; }
        public Guid GPardakhtDetailID { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// The sub-detail codes and names are display values beside GTafzilID, GTafzilID5 and
        /// GTafzilID6.
        /// </summary>
        public string SubDetailCode { get; set; }
        public string SubDetailCode5 { get; set; }
        public string SubDetailCode6 { get; set; }
        public string SubDetailName { get; set; }
        public string SubDetailName5 { get; set; }
        public string SubDetailName6 { get; set; }
        public string AccCode { get; set; }
        public string AccName { get; set; }
        public string CurrencyTypeName { get; set; }
    }
}
