/*
 * Links one user (GuCode, uName, uTitle) to a GBabatID through its own GUserToBabatID key.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class UserToBabatModel
    {
        public Guid GUserToBabatID { get; set; }
        public Guid GBabatID { get; set; }
        public Guid GuCode { get; set; }
        public string uName { get; set; }
        public string uTitle { get; set; }
    }
}
