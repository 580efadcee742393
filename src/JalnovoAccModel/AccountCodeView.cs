/*
 * Full account row built on AccountCodeModel, which supplies GAccID. Unlike
 * TblCodingAccountingModel, Credit here is a decimal, AccKind is a byte, and AccLevel, Status,
 * TempKind and CredKind are strings rather than chars. Code that copies values between the two
 * classes therefore has to convert each of these fields.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class AccountCodeView : AccountCodeModel
    {
        public int AccID { get; set; }
        public string AccCode { get; set; }
        public string AccName { get; set; }
        public decimal Credit { get; set; }
        public string TempKind { get; set; }
        public string CredKind { get; set; }
        public byte AccKind { get; set; }
        public int TaraznameId { get; set; }
        public Guid GParentID { get; set; }
        public string AccLevel { get; set; }
        public string Status { get; set; }
        public Guid GCompanyID { get; set; }
        public bool UseBabat { get; set; }
        public bool UseMaliat { get; set; }
    }
}
