/*
 * Flat row for one BankToCash operation on a cheque. It holds int and Guid keys, the operation
 * date, the cheque's serial, date, price and status, and the cash and bank Guids with bank
 * sub-detail slots 4 to 6. It also holds the linked Sanad and the audit fields. Every date is a
 * string.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class BankToCashChkpModel
    {
        public int BankToCashID { get; set; }
        public Guid GBankToCashID { get; set; }
        public string BankToCashDate { get; set; }
        public Guid GSerialID { get; set; }
        public string Description { get; set; }
        public Guid GCashID { get; set; }
        public string CheckDate { get; set; }
        /// <summary>
        /// CheckPrice is a double, while most amounts in these models are decimals, so mixing it
        /// with them needs an explicit cast.
        /// </summary>
        public double CheckPrice { get; set; }
        public string CheckFor { get; set; }
        public string CheckStatus { get; set; }
        /// <summary>
        /// OperKind and CheckSerial are ints here, whereas CheckDetailModel uses a byte and a long
        /// for them. A serial copied from there above 2147483647 would overflow an int.
        /// </summary>
        public int OperKind { get; set; }
        public int CheckSerial { get; set; }
        public Guid GSanadID { get; set; }
        public string SanadNo { get; set; }
        public Guid GBankID { get; set; }
        public string CheckSubject { get; set; }
        public Guid GBankSubDetailID4 { get; set; }
        public Guid GBankSubDetailID5 { get; set; }
        public Guid GBankSubDetailID6 { get; set; }
        public Guid GCompanyID { get; set; }
        public Guid CreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public Guid LastUpdatedBy { get; set; }
        public string LastUpdatedDate { get; set; }
    }
}
