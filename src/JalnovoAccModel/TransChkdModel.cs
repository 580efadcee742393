/*
 * Holds one row that links a GChkdID to a TransChkdMasterModel through GTransChkdMasterId. It
 * repeats the master's date, kind, bank and cash sources and year, and adds CheckStatus text and
 * GSubDetailId_Par.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class TransChkdModel
    {
        /// <summary>
        /// RowId is separate from TransID and GTransID, and this class does not set it.
        /// </summary>
        public int RowId { get; set; }
        public int TransID { get; set; }
        public Guid GTransID { get; set; }
        public Guid GChkdID { get; set; }
        public string TransDate { get; set; }
        public byte OperKind { get; set; }
        public string Description { get; set; }
        public Guid GBankId { get; set; }
        public Guid GCashId { get; set; }
        public Guid GSrcCashId { get; set; }
        public Guid GOperId { get; set; }
        public string TransNo { get; set; }
        public int FinancialYear { get; set; }
        public string CheckStatus { get; set; }
        public Guid GTransChkdMasterId { get; set; }
        public Guid GCompanyID { get; set; }
        public Guid GSubDetailId_Par { get; set; }
    }
}
