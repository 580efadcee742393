/*
 * Pairs a form Guid with a Babat Guid and carries the Babat group name, code and name next to
 * them, with no logic.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class FormsToBabatModel
    {
        public Guid GFormsToBabatID { get; set; }
        public Guid GFormsID { get; set; }
        public Guid GBabatID { get; set; }
        public string BabatGroupName { get; set; }
        public string BabatCode { get; set; }
        public string BabatName { get; set; }
    }
}
