/*
 * Exercises the data layer: it adds two banks and lists every bank, adds a province and then two
 * cities under the Guid that the province insert returns, and lists that province's cities. It
 * then lists the calendar events. The bank and calendar steps stand alone. The city steps depend
 * on the province Guid, so the province insert has to run first.
 */
using System;
using CaldaNia;
using JalnovoAccModel;

namespace Example
{
    /// <summary>
    /// Calls a few jobs of the library the way a program does, through App.config's SQLCOM.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // Both bank inserts pass null as the second argument. The listing below prints only
            // each bank's int key, name and report file name.
            BankDAL.Insert("Bank Melli", null, "melli.rpt");
            BankDAL.Insert("Bank Saderat", null, "saderat.rpt");
            Console.WriteLine("Banks:");
            foreach (BankModel bank in BankDAL.SelectAll())
                Console.WriteLine("  {0} {1} ({2})", bank.BankId, bank.BankName, bank.ReportFileName);

            // This Guid is the only link between the province and the city inserts and filter
            // below, so it has to be captured before them.
            Guid province = ProvinceDAL.Insert("Tehran", "Tehran", Guid.Empty);
            // Both cities get the same province Guid and telephone code. The last argument is
            // Guid.Empty here, as in the province insert.
            CitiesDAL.Insert(province, "Tehran", "Tehran", "021", Guid.Empty);
            CitiesDAL.Insert(province, "Rey", "Rey", "021", Guid.Empty);
            Console.WriteLine("Cities of the province:");
            // Only cities filed under this province Guid are listed, each printed with its latin
            // name, ProvinceName and telephone code.
            foreach (CitiesModel city in CitiesDAL.SelectAllByProvince(province))
                Console.WriteLine("  {0}, {1} (tel. code {2})", city.CityNameLatin, city.ProvinceName, city.CityTelCode);

            Console.WriteLine("Calendar events:");
            // {0:00} and {1:00} pad the month and the day to two digits, so month 1, day 5 prints
            // as 01/05. IsHoliday adds " (holiday)" and otherwise adds nothing.
            foreach (CalendarEventsModel calendarEvent in CalendarEventsDAL.SelectAll())
                Console.WriteLine("  {0:00}/{1:00} {2}{3}", calendarEvent.CMonthCode, calendarEvent.CDay, calendarEvent.EventDesc, calendarEvent.IsHoliday ? " (holiday)" : "");
        }
    }
}
