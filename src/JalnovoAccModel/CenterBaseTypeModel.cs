/*
 * Byte code and title of a center type, the pair that CenterBaseModel repeats.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class CenterBaseTypeModel
    {
        public byte CenterBaseTypeCode { get; set; }
        public string CenterBaseTypeTitle { get; set; }
    }
}
