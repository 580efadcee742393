/*
 * Holds one row keyed by an account and up to three sub-detail slots. It carries before, during
 * and total debit and credit sums, remaining balances and status ints, and every amount is
 * repeated in an _Arzi twin. It also has group and Kol account columns and generic Code, Name and
 * GSubID fields.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class TarazModel
    {
        public string AccCode { get; set; }
        public string AccName { get; set; }
        public string KolAccCode { get; set; }
        public string KolAccName { get; set; }
        public string SubDetailCode4 { get; set; }
        public string SubDetailCode5 { get; set; }
        public string SubDetailCode6 { get; set; }
        public string SubDetailname4 { get; set; }
        public string SubDetailname5 { get; set; }
        public string SubDetailname6 { get; set; }
        public string TempTitle { get; set; }
        public decimal SumCreditBefore { get; set; }
        public decimal SumCreditDuring { get; set; }
        public decimal SumDebitBefore { get; set; }
        public decimal SumDebitDuring { get; set; }
        /// <summary>
        /// SumCredit and SumDebit are independent setters, and nothing here adds Before and During.
        /// For example, a SumCreditBefore of 100 and a SumCreditDuring of 50 do not make SumCredit
        /// 150 unless the filler sets it.
        /// </summary>
        public decimal SumCredit { get; set; }
        public decimal SumDebit { get; set; }
        public decimal Debitrem { get; set; }
        public decimal Creditrem { get; set; }
        /// <summary>
        /// The status values are plain ints with no range check here.
        /// </summary>
        public int GardeshStatus { get; set; }
        public int MandeStatus { get; set; }
        public decimal SumCreditBefore_Arzi { get; set; }
        public decimal SumCreditDuring_Arzi { get; set; }
        public decimal SumDebitBefore_Arzi { get; set; }
        public decimal SumDebitDuring_Arzi { get; set; }
        public decimal SumCredit_Arzi { get; set; }
        public decimal SumDebit_Arzi { get; set; }
        public decimal Debitrem_Arzi { get; set; }
        public decimal Creditrem_Arzi { get; set; }
        public string TaraznameTitle { get; set; }
        public int TaraznameId { get; set; }
        /// <summary>
        /// A byte, so only values from 0 to 255 fit.
        /// </summary>
        public byte TarazKind { get; set; }
        public Guid GAccID { get; set; }
        public Guid GSubDetailID { get; set; }
        public Guid GSubDetailID5 { get; set; }
        public Guid GSubDetailID6 { get; set; }
        public string GroupAccCode { get; set; }
        public string GroupAccName { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public Guid GSubID { get; set; }
    }
}
