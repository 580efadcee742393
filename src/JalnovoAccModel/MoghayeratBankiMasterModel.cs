/*
 * Holds a MoghayeratBanki header: a serial number, Guid id, date, time and description, financial
 * month and year, a status, audit and approval stamps, three notes and the bank account. Its
 * detail lines sit in lstMoghayeratDetail, and each line also carries GMoghayeratID, which this
 * class does not set on them.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class MoghayeratBankiMasterModel
    {
        public int MoghayeratMosalsal { get; set; }
        public Guid GMoghayeratID { get; set; }
        public string MoghayeratDate { get; set; }
        public string MoghayeratTime { get; set; }
        public string MoghayeratDesc { get; set; }
        public int FinancialMonth { get; set; }
        public int FinancialYear { get; set; }
        /// <summary>
        /// Status is free text here, unlike the byte status codes in other models.
        /// </summary>
        public string Status { get; set; }
        public Guid CreatedBy { get; set; }
        public string CreatedByName { get; set; }
        public string CreatedDate { get; set; }
        public Guid LastUpdatedBy { get; set; }
        public string LastUpdatedByName { get; set; }
        public string LastUpdatedDate { get; set; }
        public Guid OkBy { get; set; }
        public string OkName { get; set; }
        public string OkDate { get; set; }
        public string MoghayeratNote1 { get; set; }
        public string MoghayeratNote2 { get; set; }
        public string MoghayeratNote3 { get; set; }
        public Guid GAccountID { get; set; }
        public string AccountName { get; set; }
        public string AccountNo { get; set; }
        /// <summary>
        /// Has no initializer, so it is null until assigned; check for null before iterating it.
        /// </summary>
        public List<MoghayeratBankiDetailModel> lstMoghayeratDetail { get; set; }
    }
}
