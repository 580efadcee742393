/*
 * Ties a line (GSanadradId) to its sanad (GSanadId) and to a master line (GMasterSanadradId). It
 * carries account and sub-detail slots numbered 4 to 6 as code, name and Guid, and debit and
 * credit amounts in both base and currency form.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class TahlilHesabModel
    {
        public string AccCode { get; set; }
        public string AccName { get; set; }
        public string SubDetailCode4 { get; set; }
        public string SubDetailName4 { get; set; }
        public string SubDetailCode5 { get; set; }
        public string SubDetailName5 { get; set; }
        public string SubDetailCode6 { get; set; }
        public string SubDetailName6 { get; set; }
        public decimal CreditPrice { get; set; }
        public decimal DebitPrice { get; set; }
        public string Description { get; set; }
        public string SanadDate { get; set; }
        public Guid GSanadId { get; set; }
        public Guid GMasterSanadradId { get; set; }
        public Guid GSanadradId { get; set; }
        public byte OperKind { get; set; }
        public string SanadNo { get; set; }
        /// <summary>
        /// GuCode and uName identify a user, as they do on UserToBabatModel and WorkHistoryModel;
        /// CreateByUser is a separate flag and is not derived from them.
        /// </summary>
        public Guid GuCode { get; set; }
        public string uName { get; set; }
        public bool CreateByUser { get; set; }
        public decimal CreditCurrencyPrice { get; set; }
        public decimal DebitCurrencyPrice { get; set; }
        public Guid GAccID { get; set; }
        public Guid GSubdetailId4 { get; set; }
        public Guid GSubdetailId5 { get; set; }
        public Guid GSubdetailId6 { get; set; }
    }
}
