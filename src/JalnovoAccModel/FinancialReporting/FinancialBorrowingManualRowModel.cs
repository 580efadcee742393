/*
 * Manually entered borrowing row in a reporting run, placed by SortOrder, holding lender,
 * facility, contract and interest text, string dates, collateral notes and an IsActive flag. The
 * decimal amounts come in a current block and a comparative block, which have the same seven
 * fields in the same order.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialBorrowingManualRowModel
    {
        public Guid BorrowingRowID { get; set; }
        public Guid ReportingRunID { get; set; }
        public int SortOrder { get; set; }
        public string LenderName { get; set; }
        public string FacilityTypeTitle { get; set; }
        public string ContractNo { get; set; }
        public string ReceiveDate { get; set; }
        public string MaturityDate { get; set; }
        public string InterestRateTitle { get; set; }
        public decimal CurrentOpeningBalance { get; set; }
        public decimal CurrentDrawdownAmount { get; set; }
        public decimal CurrentPrincipalRepayment { get; set; }
        /// <summary>
        /// CurrentClosingBalance is stored as given, and the class does not derive it from the
        /// opening, drawdown and repayment fields.
        /// </summary>
        public decimal CurrentClosingBalance { get; set; }
        public decimal CurrentFinanceCost { get; set; }
        public decimal CurrentPortion { get; set; }
        public decimal CurrentNonCurrentPortion { get; set; }
        /// <summary>
        /// This comparative block matches the current block field for field, and its two portion
        /// fields are named ComparativeCurrentPortion and ComparativeNonCurrentPortion.
        /// </summary>
        public decimal ComparativeOpeningBalance { get; set; }
        public decimal ComparativeDrawdownAmount { get; set; }
        public decimal ComparativePrincipalRepayment { get; set; }
        public decimal ComparativeClosingBalance { get; set; }
        public decimal ComparativeFinanceCost { get; set; }
        public decimal ComparativeCurrentPortion { get; set; }
        public decimal ComparativeNonCurrentPortion { get; set; }
        public string CollateralDescription { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// IsActive reads as false on a row built without setting it.
        /// </summary>
        public bool IsActive { get; set; }
    }
}
