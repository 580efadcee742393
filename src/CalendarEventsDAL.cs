/*
 * Reads every CalendarEvents row into a model holding a day, a month code, an event type, a
 * holiday flag and a description. SelectAll is the only entry point. Unlike the other readers, it
 * passes its DatabaseName argument to ConfigureCommand, and it closes the reader and releases the
 * connection in a finally block.
 */
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using WebsitePanel.EnterpriseServer;
using DPA.Utility;
using JalnovoAccModel;

namespace CaldaNia
{
    public sealed class CalendarEventsDAL
    {

        private static CalendarEventsModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            CalendarEventsModel CalendarEvents = new CalendarEventsModel();
            // No column is checked for DBNull here, so a NULL in any numeric or bool column makes
            // its parse throw a FormatException and ends the read.
            CalendarEvents.CalendarEventsId = int.Parse(iDataReader["CalendarEventsId"].ToString());
            CalendarEvents.CDay = int.Parse(iDataReader["CDay"].ToString());
            CalendarEvents.CMonthCode = int.Parse(iDataReader["CMonthCode"].ToString());
            CalendarEvents.EventTypeCode = int.Parse(iDataReader["EventTypeCode"].ToString());
            CalendarEvents.IsHoliday = bool.Parse(iDataReader["IsHoliday"].ToString());
            CalendarEvents.EventDesc = iDataReader["EventDesc"].ToString();
            return CalendarEvents;
        }
        public static List<CalendarEventsModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand com = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            com.CommandText = "SELECT * FROM CalendarEvents";
            IDataReader reader = null;
            List<CalendarEventsModel> CalendarEventsCollection = new List<CalendarEventsModel>();
            try
            {
                reader = com.ExecuteReader();
                while (reader.Read())
                    CalendarEventsCollection.Add(ConvertDataRowToObject(reader));
            }
            finally
            {
                // Runs whether or not reading throws. The null check covers the case where
                // ExecuteReader fails before a reader exists.
                if (reader != null)
                    reader.Close();
                DpaConnectionManager.CloseConnection(com.Connection, sqlTran);
            }
            return CalendarEventsCollection;
        }
    }
}
