/*
 * Holds one line of a MoghayeratBanki entry. It carries debit and credit, Guids for the master and
 * for this line, a PegiryNo string, a date and description, a flag, currency fields and a resolve
 * Guid.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class MoghayeratBankiDetailModel
    {
        public decimal Debit { get; set; }
        public decimal Credit { get; set; }
        public Guid GMoghayeratID { get; set; }
        public Guid GMoghayeratDetailID { get; set; }
        public string PegiryNo { get; set; }
        public string RegDate { get; set; }
        public string Description { get; set; }
        public bool IsMogheyarat { get; set; }
        /// <summary>
        /// Currency price and rate are strings here, unlike the decimals in other models, so they
        /// need parsing before any arithmetic.
        /// </summary>
        public string CurrencyPrice { get; set; }
        public string CurrencyRate { get; set; }
        public Guid GCurrencyTypeID { get; set; }
        public Guid GResolveID { get; set; }
    }
}
