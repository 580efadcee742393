/*
 * Holds one holiday entry for a financial year and company. It carries a date and a time range as
 * strings, a description and code, a holiday flag, a status code and title, a response text and
 * creator details.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class HolidaysModel
    {
        public Guid HolidaysID { get; set; }
        public int FinancialYear { get; set; }
        public string HoliDate { get; set; }
        public string HoliDesc { get; set; }
        public string HoliCode { get; set; }
        /// <summary>
        /// Kept as a field of the entry, so an entry can exist with this flag false.
        /// </summary>
        public bool IsHoliday { get; set; }
        public Guid GCreatedBy { get; set; }
        public string CreatedByName { get; set; }
        public string CreatedDate { get; set; }
        public Guid GCompanyID { get; set; }
        public string FromTime { get; set; }
        public string ToTime { get; set; }
        public Guid GuCode { get; set; }
        public string uName { get; set; }
        public int HoliStatusCode { get; set; }
        public string HoliStatusTitle { get; set; }
        public string HoliRespond { get; set; }
    }
}
