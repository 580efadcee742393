/*
 * Holds one record with its account and three Tafzil slots (unnumbered, 5 and 6) as Guid and code,
 * a decimal FirstPrice and a GCompanyID. TankhahCostModel embeds one of these in its Tankhah
 * property.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class TanKhahModel
    {
        public int TankhahID { get; set; }
        public Guid GTankhahID { get; set; }
        public string TankhahName { get; set; }
        public string AccCode { get; set; }
        public string AccName { get; set; }
        public string TafzilCode { get; set; }
        public string TafzilCode5 { get; set; }
        public string TafzilCode6 { get; set; }
        public decimal FirstPrice { get; set; }
        public Guid GAccID { get; set; }
        public Guid GTafzilID { get; set; }
        public Guid GTafzilID5 { get; set; }
        public Guid GTafzilID6 { get; set; }
        public Guid GCompanyID { get; set; }
    }
}
