/*
 * Mutable record for one Ebtal entry, holding its int and Guid ids, a string EbtalDate, the serial
 * it points to through GSerialID and the linked Sanad. It carries two parallel account blocks, the
 * GAcc one and the Par one, each with Guid, code and name for levels 4, 5 and 6. It also carries
 * the check's amount, date, payee, serial and subject, along with kind codes.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class ChkpEbtalModel
    {
        public int EbtalID { get; set; }
        public Guid GEbtalID { get; set; }
        public Guid GSerialID { get; set; }
        public string EbtalDate { get; set; }
        public string Description { get; set; }
        public Guid GCompanyID { get; set; }
        public Guid GAccID { get; set; }
        public Guid GAccSubDetailID4 { get; set; }
        public string SubDetailCode4 { get; set; }
        public string SubDetailName4 { get; set; }
        public Guid GAccSubDetailID5 { get; set; }
        public string SubDetailCode5 { get; set; }
        public string SubDetailName5 { get; set; }
        public Guid GAccSubDetailID6 { get; set; }
        public string SubDetailCode6 { get; set; }
        public string SubDetailName6 { get; set; }
        /// <summary>
        /// The Par block mirrors the GAcc block above, but its level-4 Guid is named
        /// GParSubDetailId with no 4, while its code and name carry the suffix.
        /// </summary>
        public Guid GParAccID { get; set; }
        public string ParAccCode { get; set; }
        public string ParAccName { get; set; }
        public Guid GParSubDetailId { get; set; }
        public string ParSubDetailCode4 { get; set; }
        public string ParSubDetailName4 { get; set; }
        public Guid GParSubDetailId5 { get; set; }
        public string ParSubDetailCode5 { get; set; }
        public string ParSubDetailName5 { get; set; }
        public Guid GParSubDetailId6 { get; set; }
        public string ParSubDetailCode6 { get; set; }
        public string ParSubDetailName6 { get; set; }
        public Guid GSanadID { get; set; }
        public string SanadNo { get; set; }
        /// <summary>
        /// CheckPrice is a double here, while other models in this namespace hold CheckPrice as
        /// decimal, so copying between them needs an explicit conversion.
        /// </summary>
        public double CheckPrice { get; set; }
        public string CheckDate { get; set; }
        public string CheckFor { get; set; }
        /// <summary>
        /// CheckSerial is an int and GSerialID a Guid; they are separate fields, with no link kept
        /// between them here.
        /// </summary>
        public int CheckSerial { get; set; }
        public string CheckSubject { get; set; }
        /// <summary>
        /// OperKind and ParKind are ints while PardakhtTypeCode is a byte, and all three read as 0
        /// when unset.
        /// </summary>
        public int OperKind { get; set; }
        public byte PardakhtTypeCode { get; set; }
        public int ParKind { get; set; }
    }
}
