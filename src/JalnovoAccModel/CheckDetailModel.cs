/*
 * Flat row for one cheque. It holds the serial, date, price, status and identity, the Guids of the
 * oper, pass and Ebtal records it is tied to, and currency data. It also holds three sets of
 * sub-detail slots. The Par_ set names an account and then slots unsuffixed, 5 and 6. The plain
 * set has GSubDetailID with code and name suffixed 4, then slots 5 and 6. The Pass set has slots 5
 * and 6 only.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class CheckDetailModel
    {
        /// <summary>
        /// A long here, while BankToCashChkpModel keeps CheckSerial as an int. Values above
        /// 2147483647 overflow when copied there.
        /// </summary>
        public long CheckSerial { get; set; }
        public string CheckDate { get; set; }
        /// <summary>
        /// Nullable double, so null (no price) stays distinct from 0. Reading .Value when it is
        /// null throws InvalidOperationException; check HasValue or use GetValueOrDefault.
        /// </summary>
        public double? CheckPrice { get; set; }
        public string CheckStatus { get; set; }
        public int SerialId { get; set; }
        public Guid GSerialId { get; set; }
        public Guid GCheckId { get; set; }
        public Guid GAccountId { get; set; }
        public string CheckFor { get; set; }
        public string CheckSubject { get; set; }
        public string AccountName { get; set; }
        public string NationalId { get; set; }
        public string SayadNo { get; set; }
        public Guid GSanadradID { get; set; }
        public Guid GOperID { get; set; }
        public byte OperKind { get; set; }
        public Guid GPassID { get; set; }
        public Guid GEbtalID { get; set; }
        public Guid GCurrencyTypeID { get; set; }
        /// <summary>
        /// CurrencyRate and CurrencyPrice are separate decimals, and nothing in this record
        /// computes one from the other.
        /// </summary>
        public decimal CurrencyRate { get; set; }
        public decimal CurrencyPrice { get; set; }
        public Guid GCompanyID { get; set; }
        public Guid GAccID { get; set; }
        /// <summary>
        /// A byte, like OperKind, so codes range from 0 to 255.
        /// </summary>
        public byte PardakhtTypeCode { get; set; }
        public Guid Par_GAccID { get; set; }
        public string Par_AccCode { get; set; }
        public string Par_AccName { get; set; }
        public Guid Par_GSubDetailID { get; set; }
        public string Par_SubDetailCode { get; set; }
        public string Par_SubDetailName { get; set; }
        public Guid Par_GSubDetailID5 { get; set; }
        public string Par_SubDetailCode5 { get; set; }
        public string Par_SubDetailName5 { get; set; }
        public Guid Par_GSubDetailID6 { get; set; }
        public string Par_SubDetailCode6 { get; set; }
        public string Par_SubDetailName6 { get; set; }
        /// <summary>
        /// GSubDetailID has no suffix, but its code and name carry 4.
        /// </summary>
        public Guid GSubDetailID { get; set; }
        public string SubDetailCode4 { get; set; }
        public string SubDetailName4 { get; set; }
        public Guid GSubDetailID5 { get; set; }
        public string SubDetailCode5 { get; set; }
        public string SubDetailName5 { get; set; }
        public Guid GSubDetailID6 { get; set; }
        public string SubDetailCode6 { get; set; }
        public string SubDetailName6 { get; set; }
        /// <summary>
        /// Pass slots start at 5. There is no Pass slot 4.
        /// </summary>
        public Guid GPassSubDetailID5 { get; set; }
        public string PassSubDetailCode5 { get; set; }
        public string PassSubDetailName5 { get; set; }
        public Guid GPassSubDetailID6 { get; set; }
        public string PassSubDetailCode6 { get; set; }
        public string PassSubDetailName6 { get; set; }
        /// <summary>
        /// False unless set.
        /// </summary>
        public bool CreateManualy { get; set; }
        public string PardakhtDate { get; set; }
    }
}
