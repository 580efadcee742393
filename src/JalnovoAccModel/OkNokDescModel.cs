using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class OkNokDescModel
    {
        public System.Guid OkNokDescID { get; set; }
        public string OkNokDescCode { get; set; }
        public string OkNokDescTitle { get; set; }
        public string OperKindCodes { get; set; }
        public System.Guid CreatedBy { get; set; }
        public string CreatedByName { get; set; }
        public string CreatedDate { get; set; }
        public System.Guid LastUpdatedBy { get; set; }
        public string LastUpdatedByName { get; set; }
        public string LastUpdatedDate { get; set; }
    }
}
