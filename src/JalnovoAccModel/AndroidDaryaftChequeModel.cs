/*
 * One cheque row keyed by GChequeID. It shares the GDaryaftID property with AndroidDaryaftModel.
 * ChequeDate is a string and ChequePrice is a decimal.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class AndroidDaryaftChequeModel
    {
        public string BranchName { get; set; }
        public string CheckFor { get; set; }
        public string CheckSubject { get; set; }
        public string ChequeDate { get; set; }
        public string ChequeNo { get; set; }
        public string HesabNo { get; set; }
        public decimal ChequePrice { get; set; }
        public Guid GChequeID { get; set; }
        public Guid GDaryaftID { get; set; }
    }
}
