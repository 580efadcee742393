/*
 * A bag of settable properties: uID is an int and HasMessage the only bool, while all others,
 * including uActive, isAdmin and uDate, are strings that nothing here parses or checks.
 */
using System;
using System.Collections.Generic;

namespace UserAccessModel
{
    public class TUA_UserModel
    {
        public int uID { get; set; }
        public string uPW { get; set; }
        public string uName { get; set; }
        public string uTitle { get; set; }
        public string uActive { get; set; }
        public string uDate { get; set; }
        public string isAdmin { get; set; }
        public string PerSheet { get; set; }
        public bool HasMessage { get; set; }
        public string MessageKind { get; set; }
        public string AlarmTypeCode { get; set; }
        public string GuCode { get; set; }
        public string uEmailAdrs { get; set; }
        public string uEmailPass { get; set; }
    }
}
