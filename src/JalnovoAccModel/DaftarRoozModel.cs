/*
 * Report row that pairs a Sanad header, made of GSanadID, DocNo, DocDate, SanadDesc and DocNote,
 * with one line's account, debit and credit and its Tafzil code and name for levels 4 to 6. Apart
 * from the two Guids, only DocDebit and DocCredit are not strings, so dates, numbers and Status
 * all arrive as text.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class DaftarRoozModel
    {
        public Guid GSanadID { get; set; }
        public Guid GSanadradId { get; set; }
        public string DocNo { get; set; }
        public string DocDate { get; set; }
        public string SanadDesc { get; set; }
        public string DocNote { get; set; }
        public string OperNo { get; set; }
        public string OperKindName { get; set; }
        public string AccountCode { get; set; }
        public string AccountName { get; set; }
        public decimal DocDebit { get; set; }
        public decimal DocCredit { get; set; }
        public string TafzilCode4 { get; set; }
        public string TafzilName4 { get; set; }
        public string TafzilCode5 { get; set; }
        public string TafzilName5 { get; set; }
        public string TafzilCode6 { get; set; }
        public string TafzilName6 { get; set; }
        public string Status { get; set; }
    }
}
