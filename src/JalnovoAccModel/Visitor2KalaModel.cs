/*
 * Links a visitor to a Kala by both int and Guid ids, and carries the Kala's Vahed1, name and
 * number with it. Nothing keeps the int and Guid pairs consistent.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class Visitor2KalaModel
    {
        public int Visitor2KalaID { get; set; }
        public int VisitorID { get; set; }
        public int KalaID { get; set; }
        public Guid GVisitor2KalaID { get; set; }
        public Guid GVisitorID { get; set; }
        public Guid GKalaID { get; set; }
        public string Vahed1 { get; set; }
        public string KalaName { get; set; }
        public string KalaNo { get; set; }
    }
}
