/*
 * Carries the header fields of one Sanad for printing, with creator and OkBy names already
 * resolved to strings.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class PrintSanadModel
    {
        public string SanadDate { get; set; }
        public string SanadNo { get; set; }
        public string SanadDesc { get; set; }
        public Guid GSanadID { get; set; }
        /// <summary>
        /// ZamimeCount is a string here, unlike the int ZamimeCount on PardakhtModel, so copying
        /// between the two needs a conversion.
        /// </summary>
        public string ZamimeCount { get; set; }
        public int FinancialYear { get; set; }
        public string CreatedByName { get; set; }
        public string OkByName { get; set; }
        public string SanadMosalsal { get; set; }
    }
}
