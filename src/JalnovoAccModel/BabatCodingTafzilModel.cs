/*
 * Int tafzil type code with its name under an int SysID, the same shape as each Tafzil pair in
 * BabatCodingModel.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class BabatCodingTafzilModel
    {
        public int SysID { get; set; }
        public int TafzilTypeCode { get; set; }
        public string TafzilTypeName { get; set; }
    }
}
