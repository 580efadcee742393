/*
 * Plain property bag pairing a byte CheckType and a byte CheckNo with free-text name and
 * description strings.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class CheckTypeModel
    {
        public byte CheckType { get; set; }
        public string CheckName { get; set; }
        public byte CheckNo { get; set; }
        public string Description { get; set; }
    }
}
