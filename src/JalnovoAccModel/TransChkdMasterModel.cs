/*
 * Holds one master record for TransChkdModel rows, which point to it through GTransChkdMasterId.
 * It carries a number, date, kind and description, bank and cash sources, and a sanad link. It
 * also has two account blocks, ReturnToCustomer and Vakhast, each with an account and Tafzil slots
 * 5 and 6.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class TransChkdMasterModel
    {
        public int TransChkdMasterId { get; set; }
        public Guid GTransChkdMasterId { get; set; }
        public string TransChkdNo { get; set; }
        public string TransDate { get; set; }
        /// <summary>
        /// A byte, so only values from 0 to 255 fit; TransChkdModel.OperKind is a byte too.
        /// </summary>
        public byte OperKind { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// GBankId, GCashId and GSrcCashId stay Guid.Empty when they are not set, so an unused
        /// source cannot be told apart from one explicitly set to Guid.Empty.
        /// </summary>
        public Guid GBankId { get; set; }
        public Guid GCashId { get; set; }
        public Guid GSrcCashId { get; set; }
        public int FinancialYear { get; set; }
        public Guid GSanadId { get; set; }
        public string SanadNo { get; set; }
        public Guid GCompanyID { get; set; }
        public Guid GReturnToCustomerAccId { get; set; }
        public Guid GReturnToCustomerTafzilId5 { get; set; }
        public Guid GReturnToCustomerTafzilId6 { get; set; }
        public Guid GVakhastCustomerAccId { get; set; }
        public Guid GVakhastCustomerTafzilId5 { get; set; }
        public Guid GVakhastCustomerTafzilId6 { get; set; }
        public Guid GParID { get; set; }
        /// <summary>
        /// Each Guid above has its code and name text here; these are set independently, so
        /// changing a Guid does not refresh them.
        /// </summary>
        public string ReturnToCustomerAccCode { get; set; }
        public string ReturnToCustomerAccName { get; set; }
        public string ReturnToCustomerTafzilCode5 { get; set; }
        public string ReturnToCustomerTafzilName5 { get; set; }
        public string ReturnToCustomerTafzilCode6 { get; set; }
        public string ReturnToCustomerTafzilName6 { get; set; }
        public string VakhastCustomerAccCode { get; set; }
        public string VakhastCustomerAccName { get; set; }
        public string VakhastCustomerTafzilCode5 { get; set; }
        public string VakhastCustomerTafzilCode6 { get; set; }
        public string VakhastCustomerTafzilName5 { get; set; }
        public string VakhastCustomerTafzilName6 { get; set; }
        public string AccountName { get; set; }
        public string AccountNo { get; set; }
        public string CashName { get; set; }
        public string SrcCashName { get; set; }
    }
}
