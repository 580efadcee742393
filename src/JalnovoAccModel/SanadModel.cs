/*
 * Holds one header together with its lines in lstSanadrad, as plain settable properties only.
 * Keeping header and line fields consistent, such as GSanadID on each SanadradModel, is left to
 * callers.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class SanadModel
    {
        public int SanadID { get; set; }
        public int SanadMosalsal { get; set; }
        public Guid GSanadID { get; set; }
        public string SanadNo { get; set; }
        public string TaxID { get; set; }
        public string EdghamSanadNo { get; set; }
        public string SanadDate { get; set; }
        public string SanadTime { get; set; }
        public string SanadDesc { get; set; }
        /// <summary>
        /// This is an int here but a byte on SanadradModel.OperKind, so copying a value to a line
        /// needs a narrowing cast and only values from 0 to 255 fit.
        /// </summary>
        public int OperKind { get; set; }
        public Guid GOperID { get; set; }
        public string Status { get; set; }
        public Guid CreatedBy { get; set; }
        public string CreatedByName { get; set; }
        /// <summary>
        /// Audit dates on the header are text, while SanadradModel.CreatedDate is a DateTime, so
        /// mapping between them needs an explicit conversion.
        /// </summary>
        public string CreatedDate { get; set; }
        public Guid LastUpdatedBy { get; set; }
        public string LastUpdatedByName { get; set; }
        public string LastUpdatedDate { get; set; }
        public Guid OkBy { get; set; }
        public string OkName { get; set; }
        public string OkDate { get; set; }
        public int FinancialYear { get; set; }
        public string OperNo { get; set; }
        public string OperKindNameFromTable { get; set; }
        public string SanadNote1 { get; set; }
        public string SanadNote2 { get; set; }
        public string SanadNote3 { get; set; }
        public bool IsLegal { get; set; }
        /// <summary>
        /// Has no initializer, so it is null on a new instance; check it before iterating or
        /// adding.
        /// </summary>
        public List<SanadradModel> lstSanadrad { get; set; }
        public Guid GCompanyID { get; set; }
        public bool IsMerge { get; set; }
        public int ZamimeCount { get; set; }
        public bool Edghami { get; set; }
        public int Count { get; set; }
    }
}
