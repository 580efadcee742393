/*
 * Holds one Kardex movement for a gift card. It carries card and type Guids, operation date and
 * time, expiry, an operation kind code with its Guid, int Varede and Sadere counts, a unit price
 * and audit fields.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class GiftKardexModel
    {
        public int GiftKardexID { get; set; }
        public Guid GGiftKardexID { get; set; }
        public Guid CustomerGiftCardID { get; set; }
        public Guid GEshterakTypeId { get; set; }
        /// <summary>
        /// Dates and times are separate strings, so comparing or ordering them is left to the
        /// caller.
        /// </summary>
        public string OperDate { get; set; }
        public string OperTime { get; set; }
        public string ExpireDate { get; set; }
        public string ExpireTime { get; set; }
        public byte OperKindCode { get; set; }
        public Guid GOperID { get; set; }
        public int Varede { get; set; }
        public int Sadere { get; set; }
        /// <summary>
        /// A per-unit decimal with no stored total, so any total must be computed from it and the
        /// counts.
        /// </summary>
        public decimal GiftUnitPrice { get; set; }
        public string GiftCardNo { get; set; }
        public Guid GCreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public Guid GLastUpdatedBy { get; set; }
        public string LastUpdatedDate { get; set; }
    }
}
