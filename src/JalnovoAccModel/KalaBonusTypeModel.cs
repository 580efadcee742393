/*
 * Pairs a byte code with a name; LoyalKardexModel carries the same code and name fields.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class KalaBonusTypeModel
    {
        public byte KalaBonusTypeCode { get; set; }
        public string KalaBonusTypeName { get; set; }
    }
}
