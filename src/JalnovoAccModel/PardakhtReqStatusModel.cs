/*
 * Pairs an int status code with its name, three independent bool flags (PrExecutable, Printable,
 * Payed) and a PrintCode string, all plain settable fields.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class PardakhtReqStatusModel
    {
        public int PardakhtReqStatusCode { get; set; }
        public string PardakhtReqStatusName { get; set; }
        public bool PrExecutable { get; set; }
        public bool Printable { get; set; }
        public bool Payed { get; set; }
        public string PrintCode { get; set; }
    }
}
