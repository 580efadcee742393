/*
 * Links a visitor to a customer by both int and Guid ids, and carries the customer's name and
 * number with it. Nothing keeps the int and Guid pairs consistent.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class VisitorToCustomerModel
    {
        public int VisitorToCustomerID { get; set; }
        public int VisitorID { get; set; }
        public int CustomerID { get; set; }
        public Guid GVisitorToCustomerID { get; set; }
        public Guid GVisitorID { get; set; }
        public Guid GCustomerID { get; set; }
        public string CustName { get; set; }
        public string CustNo { get; set; }
    }
}
