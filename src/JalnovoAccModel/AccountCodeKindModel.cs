/*
 * Account code and name with the kind held as a byte, so kind values range from 0 to 255.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class AccountCodeKindModel
    {
        public string AccCode { get; set; }
        public string AccName { get; set; }
        public byte AccKind { get; set; }
    }
}
