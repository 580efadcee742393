/*
 * One statement line prepared for printing: the statement and line codes, the order, a byte indent
 * level and a bold flag, a title, a note reference, and current, comparative and change figures.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialPresentationPrintLineModel
    {
        public string StatementCode { get; set; }
        public string LineCode { get; set; }
        public int DisplayOrder { get; set; }
        /// <summary>
        /// IndentLevel is a byte, so it holds 0 to 255 and cannot be negative.
        /// </summary>
        public byte IndentLevel { get; set; }
        public bool IsBold { get; set; }
        public string TitleFa { get; set; }
        public string NoteReference { get; set; }
        public decimal CurrentAmount { get; set; }
        public decimal? ComparativeAmount { get; set; }
        public decimal? ChangeAmount { get; set; }
        /// <summary>
        /// ChangeAmount and ChangePercent are nullable and stored rather than computed here, so
        /// they can stay null, for example when ComparativeAmount is null.
        /// </summary>
        public decimal? ChangePercent { get; set; }
    }
}
