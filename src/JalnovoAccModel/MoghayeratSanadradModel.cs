/*
 * Holds one Sanadrad row: a string date, debit, credit, row Guid, description, and the resolve
 * Guid it is tied to.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class MoghayeratSanadradModel
    {
        public string RegDate { get; set; }
        public decimal Debit { get; set; }
        public decimal Credit { get; set; }
        public Guid GSanadradID { get; set; }
        public string Description { get; set; }
        public Guid GResolveID { get; set; }
    }
}
