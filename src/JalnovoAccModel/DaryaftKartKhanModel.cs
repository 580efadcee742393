/*
 * Line tying a parent GDaryaftId to a KartKhan by GKartKhanID, recording terminal, transaction
 * date and number and card number as strings beside a decimal amount; its own key
 * DaryaftKartKhanId is a Guid.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class DaryaftKartKhanModel
    {
        public Guid DaryaftKartKhanId { get; set; }
        public Guid GDaryaftId { get; set; }
        public Guid GKartKhanID { get; set; }
        public string KartKhanName { get; set; }
        public string TerminalNo { get; set; }
        public string TransDate { get; set; }
        public string TransNo { get; set; }
        public string CardNo { get; set; }
        public decimal KartkhanPrice { get; set; }
    }
}
