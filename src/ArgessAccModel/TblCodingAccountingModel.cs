/*
 * Plain record for one account in the coding table, with both an int AccID and a Guid GAccID, a
 * code, a name and the Guid GParentID. AccLevel, CredKind, Status and TempKind are single chars.
 * Only CredKind and TempKind have a title string beside them.
 */
using System;
using System.Collections.Generic;

namespace ArgessAccModel
{
    public class TblCodingAccountingModel
    {
        public string AccCode { get; set; }
        public int AccID { get; set; }
        public Guid GAccID { get; set; }
        public int AccKind { get; set; }
        public char AccLevel { get; set; }
        public string AccName { get; set; }
        public int Credit { get; set; }
        public char CredKind { get; set; }
        public string CredKindTitle { get; set; }
        public int DetailID { get; set; }
        public Guid GParentID { get; set; }
        public char Status { get; set; }
        public char TempKind { get; set; }
        public string TempTitle { get; set; }
    }
}
