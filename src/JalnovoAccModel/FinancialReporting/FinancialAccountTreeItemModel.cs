/*
 * Account tree node with a nullable parent, nullable int kind codes and debit, credit and net
 * movement totals. The nullable kinds let an unset value stay null instead of 0, and NetMovement
 * is stored as given rather than computed from Debit and Credit.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialAccountTreeItemModel
    {
        public Guid GAccID { get; set; }
        public Guid? GParentID { get; set; }
        public string AccCode { get; set; }
        public string AccName { get; set; }
        public int AccLevel { get; set; }
        public int? TempKind { get; set; }
        public int? CredKind { get; set; }
        public int? AccKind { get; set; }
        public bool HasMovement { get; set; }
        public decimal Debit { get; set; }
        public decimal Credit { get; set; }
        public decimal NetMovement { get; set; }
    }
}
