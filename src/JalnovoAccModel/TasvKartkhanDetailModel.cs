/*
 * Holds one detail line with an account, three sub-detail slots (unnumbered, 5 and 6) as Guid,
 * code and name, a description and a decimal Price.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class TasvKartkhanDetailModel
    {
        public int TasvKartkhanDetailID { get; set; }
        public Guid GTasvKartkhanDetailID { get; set; }
        /// <summary>
        /// Typed as a Guid even though it lacks the G prefix that the other Guid keys carry, so an
        /// int id cannot be assigned to it.
        /// </summary>
        public Guid TasvKartkhanID { get; set; }
        public Guid GAccID { get; set; }
        public string Description { get; set; }
        public Guid GSubDetailID { get; set; }
        public Guid GSubDetailID5 { get; set; }
        public Guid GSubDetailID6 { get; set; }
        public decimal Price { get; set; }
        public string AccCode { get; set; }
        public string AccName { get; set; }
        public string SubDetailCode { get; set; }
        public string SubDetailCode5 { get; set; }
        public string SubDetailCode6 { get; set; }
        public string SubDetailName { get; set; }
        public string SubDetailName5 { get; set; }
        public string SubDetailName6 { get; set; }
    }
}
