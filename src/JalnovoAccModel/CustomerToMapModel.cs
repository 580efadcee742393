/*
 * Customer map point with Lat and Lng held as strings, so any numeric use has to parse them first.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class CustomerToMapModel
    {
        public Guid GCustomerToMapId { get; set; }
        public Guid GCustomerID { get; set; }
        public string CustName { get; set; }
        public string Lat { get; set; }
        public string Lng { get; set; }
    }
}
