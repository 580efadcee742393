/*
 * Pairs a byte operation kind code with its title.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class OperKindModel
    {
        public byte OperKindCode { get; set; }
        public string OperKindTitle { get; set; }
    }
}
