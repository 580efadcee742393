/*
 * One Babat with its group's Guid and name, its code and name, and an IsActiv flag. The creator
 * and last updater are each held as Guid, display name and string date. Unlike BaseEntity,
 * CreatedBy and LastUpdatedBy are Guids here.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class BabatModel
    {
        public Guid GBabatID { get; set; }
        public Guid GBabatGroupID { get; set; }
        public string BabatGroupName { get; set; }
        public string BabatCode { get; set; }
        public string BabatName { get; set; }
        public bool IsActiv { get; set; }
        public Guid CreatedBy { get; set; }
        public string CreatedByName { get; set; }
        public string CreatedDate { get; set; }
        public Guid LastUpdatedBy { get; set; }
        public string LastUpdatedByName { get; set; }
        public string LastUpdatedDate { get; set; }
    }
}
