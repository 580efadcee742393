/*
 * Holds one text entry with an int key, a Guid key and a GCompanyID.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class SharhModel
    {
        public int sharhID { get; set; }
        public Guid GsharhID { get; set; }
        public string sharh { get; set; }
        public Guid GCompanyID { get; set; }
    }
}
