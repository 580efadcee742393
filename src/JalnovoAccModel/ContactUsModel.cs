/*
 * Contact entry keyed by a Guid, holding company, manager and phone text plus who registered it
 * and the registration date as a string.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class ContactUsModel
    {
        public Guid GContactusID { get; set; }
        public string CompanyName { get; set; }
        public string ManagerName { get; set; }
        public string ManagerMobile { get; set; }
        public string CompanyPhone { get; set; }
        public string Registerby { get; set; }
        public string RegisterDate { get; set; }
    }
}
