/*
 * Holds CompanyID, yYear and DBName with FromDate and ToDate, the dates kept as plain strings.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class YearModel
    {
        public int CompanyID { get; set; }
        public int yYear { get; set; }
        public string DBName { get; set; }
        public string FromDate { get; set; }
        public string ToDate { get; set; }
    }
}
