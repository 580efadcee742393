/*
 * Holds one summary row keyed by a sub-detail: three decimal sums (SumDaryaft, SumPardakht,
 * SumRemain), each paired with a Tash* string. Nothing here derives SumRemain from the other two,
 * so it is whatever the filler assigns.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class SanadMahiatModel
    {
        public Guid GSubDetailId { get; set; }
        public string SubdetailCode { get; set; }
        public string SubDetailName { get; set; }
        public decimal SumDaryaft { get; set; }
        public decimal SumPardakht { get; set; }
        public decimal SumRemain { get; set; }
        public string TashRemain { get; set; }
        public string TashDaryaft { get; set; }
        public string TashPardakht { get; set; }
    }
}
