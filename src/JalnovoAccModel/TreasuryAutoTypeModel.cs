/*
 * Pairs a byte type code, as used by the TreasuryAuto lines, with its name.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class TreasuryAutoTypeModel
    {
        public byte TreasuryAutoTypeCode { get; set; }
        public string TreasuryAutoTypeName { get; set; }
    }
}
