/*
 * Carries MaxDate, MinDate, MaxNo and MinNo as plain strings; nothing here parses them.
 */
using System;
using System.Collections.Generic;

namespace CaldaNia
{
    public class SanadCriteria
    {
        public string MaxDate { get; set; }
        public string MinDate { get; set; }
        public string MaxNo { get; set; }
        public string MinNo { get; set; }
    }
}
