/*
 * Carries CheckFor, CheckNo, CheckSubject and SarDate as strings beside a decimal CheckPrice, with
 * nothing parsed or checked.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class ChequeModel
    {
        public string CheckFor { get; set; }
        public string CheckNo { get; set; }
        public string CheckSubject { get; set; }
        public decimal CheckPrice { get; set; }
        public string SarDate { get; set; }
    }
}
