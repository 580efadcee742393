/*
 * Stores one project's codes, names of the involved parties, date range, ProjectPrice and
 * GharardadNo, scoped by GCompanyID and linked to a SubDetail by GSubDetailID.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class ProjectInfoModel
    {
        public int ProjectInfoID { get; set; }
        public Guid GProjectInfoID { get; set; }
        public string ProjectInfoCode { get; set; }
        public string ProjectInfoName { get; set; }
        public Guid GSubDetailID { get; set; }
        public string KarfarmaName { get; set; }
        public string NazerTarh { get; set; }
        public string Moshaver { get; set; }
        /// <summary>
        /// FromDate and ToDate are strings, so this class does not enforce that one comes before
        /// the other.
        /// </summary>
        public string FromDate { get; set; }
        public string ToDate { get; set; }
        public decimal ProjectPrice { get; set; }
        public string GharardadNo { get; set; }
        public string pDescription { get; set; }
        public Guid GCompanyID { get; set; }
    }
}
