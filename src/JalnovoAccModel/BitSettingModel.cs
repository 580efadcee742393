/*
 * One settings record that names the accounts to use for each area: Cash, Bank, Inv, Tankhah,
 * Daryaft and Pardakht. Each account is held as a Guid plus a code and a name. Cash has three such
 * entries. Bank has an account, a bank and a Darj entry, and Inv has an account, a Kasr account
 * and a group. Two int-tagged sub-detail slots and a set of switches and flags close the record.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class BitSettingModel
    {
        public Guid BitSettingId { get; set; }
        /// <summary>
        /// Cash entries: account, Dar account and Vakh account. These are the same three links that
        /// CashModel holds as GAccID, GAccDarID and GAccVakhId.
        /// </summary>
        public Guid CashGAccID { get; set; }
        public string CashAccCode { get; set; }
        public string CashAccName { get; set; }
        public Guid CashGAccDarID { get; set; }
        public string CashAccDarCode { get; set; }
        public string CashAccDarName { get; set; }
        public Guid CashGAccVakhId { get; set; }
        public string CashAccVakhCode { get; set; }
        public string CashAccVakhName { get; set; }
        public Guid BankGAccID { get; set; }
        public string BankAccCode { get; set; }
        public string BankAccName { get; set; }
        /// <summary>
        /// The bank entry names a bank by Guid, as AccountNoModel does with GBankID.
        /// </summary>
        public Guid BankGBankID { get; set; }
        public string BankBankCode { get; set; }
        public string BankBankName { get; set; }
        public Guid BankGDarjID { get; set; }
        public string BankDarjCode { get; set; }
        public string BankDarjName { get; set; }
        public Guid InvGAccID { get; set; }
        public string InvAccCode { get; set; }
        public string InvAccName { get; set; }
        public Guid InvGKasrAccID { get; set; }
        public string InvKasrAccCode { get; set; }
        public string InvKasrAccName { get; set; }
        /// <summary>
        /// The Inv group has a Guid and a name but no code.
        /// </summary>
        public Guid InvGroupID { get; set; }
        public string InvGroupName { get; set; }
        public Guid TankhahGAccID { get; set; }
        public string TankhahAccCode { get; set; }
        public string TankhahAccName { get; set; }
        public Guid DaryaftGAccID { get; set; }
        public string DaryaftAccCode { get; set; }
        public string DaryaftAccName { get; set; }
        public Guid PardakhtGAccID { get; set; }
        public string PardakhtAccCode { get; set; }
        public string PardakhtAccName { get; set; }
        /// <summary>
        /// SubDetail4 is an int kept beside the GSubDetailID4 group. Slot 5 follows the same
        /// pattern.
        /// </summary>
        public int SubDetail4 { get; set; }
        public Guid GSubDetailID4 { get; set; }
        public string SubDetailCode4 { get; set; }
        public string SubDetailName4 { get; set; }
        public int SubDetail5 { get; set; }
        public Guid GSubDetailID5 { get; set; }
        public string SubDetailCode5 { get; set; }
        public string SubDetailName5 { get; set; }
        /// <summary>
        /// These three are ints, not bools, so they can hold more than two states. Nothing in this
        /// record limits their range.
        /// </summary>
        public int SaveFactorWithoutClub { get; set; }
        public int SaveCustomerWithoutClub { get; set; }
        public int SaveFactorOnly { get; set; }
        /// <summary>
        /// Plain bools, false until set.
        /// </summary>
        public bool IsOffline { get; set; }
        public bool IsConnectWinCoin { get; set; }
    }
}
