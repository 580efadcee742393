/*
 * Audit and company fields. Dates and users are strings here, whereas BabatModel and
 * BankTransModel hold their users as Guids.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class BaseEntity
    {
        public string CreatedDate { get; set; }
        public string LastUpdatedDate { get; set; }
        public string CreatedBy { get; set; }
        public string LastUpdatedBy { get; set; }
        public Guid GCompanyID { get; set; }
    }
}
