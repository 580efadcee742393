/*
 * One source entry behind a disclosure figure. It records the period, the line, the Sanad number
 * and date, the account, the description, three sub-detail names, and the debit, credit and
 * applied amounts.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialDisclosureTraceModel
    {
        /// <summary>
        /// PeriodRoleCode is an int here, while the inventory, PPE, related-party detail and print
        /// equity rows in this namespace declare a field of the same name as byte.
        /// </summary>
        public int PeriodRoleCode { get; set; }
        public string PeriodTitle { get; set; }
        public string LineCode { get; set; }
        public string LineTitleFa { get; set; }
        public long ReportingRunSourceID { get; set; }
        public string SanadNo { get; set; }
        public string SanadDate { get; set; }
        public string AccCode { get; set; }
        public string AccName { get; set; }
        public string ArticleDescription { get; set; }
        public string SubDetailName { get; set; }
        public string SubDetailName5 { get; set; }
        public string SubDetailName6 { get; set; }
        public decimal Debit { get; set; }
        public decimal Credit { get; set; }
        /// <summary>
        /// AppliedAmount is stored separately from Debit and Credit, and no code here derives it
        /// from them.
        /// </summary>
        public decimal AppliedAmount { get; set; }
    }
}
