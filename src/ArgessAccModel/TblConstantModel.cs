/*
 * Fixed details of one company, stored under an int cID and the Guids GcID and GCompanyID. Every
 * other field is a string, gendate included, so no date parsing or number checks happen in this
 * record.
 */
using System;
using System.Collections.Generic;

namespace ArgessAccModel
{
    public class TblConstantModel
    {
        public int cID { get; set; }
        public Guid GcID { get; set; }
        public string genno { get; set; }
        public string workno { get; set; }
        public string workname { get; set; }
        public string bossname { get; set; }
        public string addr { get; set; }
        public string actkind { get; set; }
        public string taxfield { get; set; }
        public string city { get; set; }
        public string gendate { get; set; }
        public string genplace { get; set; }
        public string tel { get; set; }
        public Guid GCompanyID { get; set; }
    }
}
