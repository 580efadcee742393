/*
 * Link row assigning a customer GCustomerID to a person type by int PersonTypeID, with its own int
 * and Guid ids and a company scope.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class CustomerToPersoModel
    {
        public int PersonTypeID { get; set; }
        public Guid GCustomerID { get; set; }
        public Guid GCustomerToPersonTypeID { get; set; }
        public int CustomerToPersonTypeID { get; set; }
        public Guid GCompanyID { get; set; }
    }
}
