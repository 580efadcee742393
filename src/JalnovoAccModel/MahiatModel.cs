/*
 * Holds an int MahiatId with a sub-detail Guid, its code and name, and a detail name.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class MahiatModel
    {
        public int MahiatId { get; set; }
        public Guid GSubdetailID { get; set; }
        public string SubdetailName { get; set; }
        public string DetailName { get; set; }
        public string SubdetailCode { get; set; }
    }
}
