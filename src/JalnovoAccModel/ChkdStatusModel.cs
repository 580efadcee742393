/*
 * Holds three strings, a status code, a ChsU value and a status name, with no validation.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class ChkdStatusModel
    {
        public string ChkdStatusCode { get; set; }
        public string ChsU { get; set; }
        public string ChkdStatusName { get; set; }
    }
}
