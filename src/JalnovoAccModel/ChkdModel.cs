/*
 * Flat, mutable record built around CheckNo, CheckPrice and SarDate, mixing int and Guid
 * identifiers, many date fields and denormalised code and name text for related entries. Every
 * date field, such as SarDate, DaryaftDate, VosolDate and NaghdDate, is a string, so ordering or
 * comparing them depends on the text the caller puts in. Only Cash and AccountNo are initialised,
 * so they start non-null while every other reference property starts null and every Guid starts as
 * Guid.Empty.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class ChkdModel
    {
        public int ChkdID { get; set; }
        public int RowId { get; set; }
        public int MaxRowId { get; set; }
        /// <summary>
        /// GChkdID is held apart from the int ChkdID and RowId, and nothing here keeps them in
        /// step, so each must be set on its own.
        /// </summary>
        public Guid GChkdID { get; set; }
        public string CheckNo { get; set; }
        public string SarDate { get; set; }
        public string BackNumber { get; set; }
        public decimal CheckPrice { get; set; }
        public string CheckFor { get; set; }
        public string CheckSubject { get; set; }
        public string DaryaftDate { get; set; }
        public string DarJarDate { get; set; }
        public string VosolDate { get; set; }
        public Guid GOperID { get; set; }
        public byte OperKind { get; set; }
        public byte DaryaftTypeCode { get; set; }
        public string CheckStatus { get; set; }
        public string CheckStatusName { get; set; }
        public string HesabNo { get; set; }
        public string BranchName { get; set; }
        /// <summary>
        /// The _Dar block repeats a Guid, code and name triple for the unsuffixed level and for
        /// levels 5 and 6, and a missing entry shows as Guid.Empty rather than null.
        /// </summary>
        public Guid GSubDetailId_Dar { get; set; }
        public string SubDetailCode_Dar { get; set; }
        public string SubDetailName_Dar { get; set; }
        public Guid GSubDetailId5_Dar { get; set; }
        public string SubDetailCode5_Dar { get; set; }
        public string SubDetailName5_Dar { get; set; }
        public Guid GSubDetailId6_Dar { get; set; }
        public string SubDetailCode6_Dar { get; set; }
        public string SubDetailName6_Dar { get; set; }
        /// <summary>
        /// The _Par block has only the unsuffixed triple, unlike the _Dar block above with its
        /// extra levels 5 and 6.
        /// </summary>
        public Guid GSubDetailId_Par { get; set; }
        public string SubDetailCode_Par { get; set; }
        public string SubDetailName_Par { get; set; }
        public string AccountName { get; set; }
        public Guid GCashID { get; set; }
        public Guid GParID { get; set; }
        public Guid GDarJarID { get; set; }
        public string OwnerNationalId { get; set; }
        public string OwnerMantaghe { get; set; }
        public string OwnerChkdType { get; set; }
        public string ChkdBabat { get; set; }
        public string DaryaftDesc { get; set; }
        public Guid GAccountId { get; set; }
        public Guid GCompanyID { get; set; }
        public string TransDate { get; set; }
        public string OkDate { get; set; }
        public string DaryaftType { get; set; }
        public string BranchesName { get; set; }
        /// <summary>
        /// A plain bool, so it reads as false unless set.
        /// </summary>
        public bool ReturnToCustomerTasvie { get; set; }
        public string EndStatusCode { get; set; }
        public string NaghdDate { get; set; }
        public string VakhastFromBankDate { get; set; }
        public string VakhastFromCustomerDate { get; set; }
        public string ReturnToCustomerDate { get; set; }
        public string ReturnFromCustomerDate { get; set; }
        /// <summary>
        /// Initialised to a new instance, so reading Cash right after construction never yields
        /// null; assigning null replaces it.
        /// </summary>
        public CashModel Cash { get; set; } = new CashModel();
        public string CashName { get; set; }
        /// <summary>
        /// Initialised the same way as Cash, so AccountNo is non-null on a freshly constructed
        /// object.
        /// </summary>
        public AccountNoModel AccountNo { get; set; } = new AccountNoModel();
        public string CashDate { get; set; }
        public string LockDate { get; set; }
        public string PardakhtDate { get; set; }
        /// <summary>
        /// IsRegSayad defaults to false, while SayadDate, SayadDesc and SayadPeygiriNo beside it
        /// stay null unless set.
        /// </summary>
        public bool IsRegSayad { get; set; }
        public string SayadDate { get; set; }
        public string SayadDesc { get; set; }
        public string SayadPeygiriNo { get; set; }
        public Guid GSanadId { get; set; }
        public string DaryaftNo { get; set; }
        public string EconomNo_Dar { get; set; }
        public string NationalID_Dar { get; set; }
        /// <summary>
        /// OrginalSarDate is a second string alongside SarDate, and the class copies nothing
        /// between them.
        /// </summary>
        public string OrginalSarDate { get; set; }
        public string SubDetailName { get; set; }
    }
}
