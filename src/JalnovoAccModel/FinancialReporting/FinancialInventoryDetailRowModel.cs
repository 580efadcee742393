/*
 * One inventory position for a period. It holds the period role, the Kala type, the Inv and Kala
 * keys with their codes and names, the unit and group, the closing quantity and value, the last
 * movement date and the movement count.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialInventoryDetailRowModel
    {
        public byte PeriodRoleCode { get; set; }
        public string PeriodTitle { get; set; }
        public int InvKalaTypeID { get; set; }
        public string InvKalaTypeName { get; set; }
        /// <summary>
        /// GInvID and GKalaID are nullable while InvKalaTypeID is a plain int, so a row can lack an
        /// Inv or Kala key but always has a type number.
        /// </summary>
        public Guid? GInvID { get; set; }
        public string InvCode { get; set; }
        public string InvName { get; set; }
        public Guid? GKalaID { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public string UnitName { get; set; }
        public string GroupName { get; set; }
        public decimal ClosingQuantity { get; set; }
        public decimal ClosingValue { get; set; }
        /// <summary>
        /// LastMovementDate is a string, so sorting or comparing by it is textual.
        /// </summary>
        public string LastMovementDate { get; set; }
        public long MovementCount { get; set; }
    }
}
