/*
 * One calendar event, identified by month and day ints, with a type code, a holiday flag and a
 * description. Program prints the month and day padded to two digits.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class CalendarEventsModel
    {
        public int CalendarEventsId { get; set; }
        public int CDay { get; set; }
        public int CMonthCode { get; set; }
        public int EventTypeCode { get; set; }
        public bool IsHoliday { get; set; }
        public string EventDesc { get; set; }
    }
}
