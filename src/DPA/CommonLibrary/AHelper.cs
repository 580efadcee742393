using System;
using System.Data.SqlClient;
using System.Globalization;

namespace DPA.CommonLibrary
{
    /// <summary>
    /// Values the program sets for the library (shared connection, product variant, current year
    /// and user) and the helpers the DAL shares.
    /// </summary>
    public class AHelper
    {
        /// <summary>
        /// The connection DpaConnectionManager falls back to when no connection string is configured.
        /// </summary>
        public static SqlConnection SqlCon { get; set; }

        public static Aplus SystemType { get; set; }

        public static int FinancialYear { get; set; }

        public static Guid GuCode { get; set; }

        /// <summary>
        /// Prefix of a batch that takes @GuCode: fills #Sdtl with the sub-detail rows that the user
        /// may see, with the columns the batches join on and read.
        /// </summary>
        public const string SdtlCond = "SELECT DISTINCT GSubDetailID, GDetailID, SubDetailCode, SubDetailName, SubDetailID INTO #Sdtl FROM dbo.fun_SubDetailGroup(@GuCode)\r\n";

        /// <summary>
        /// The Persian-calendar date as yyyy/MM/dd, the form dates are stored and compared in.
        /// </summary>
        public static string ToShamsi(DateTime date)
        {
            PersianCalendar calendar = new PersianCalendar();
            return string.Format("{0:0000}/{1:00}/{2:00}", calendar.GetYear(date), calendar.GetMonth(date), calendar.GetDayOfMonth(date));
        }
    }
}
