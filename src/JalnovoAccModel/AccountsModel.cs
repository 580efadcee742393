/*
 * One account tied to a sub-detail by Guid, with owner, contact and registration fields and the
 * flags Active and ADefualt. ShebaNo, AccountNo, CardNo and the other numbers are strings, so
 * leading zeros are kept and no digit checks happen here.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class AccountsModel
    {
        public Guid AccountsId { get; set; }
        public Guid GSubDetailId { get; set; }
        public string SubDetailCode { get; set; }
        public string SubDetailName { get; set; }
        public string AccountName { get; set; }
        public string OwnerName { get; set; }
        public string ShebaNo { get; set; }
        public string AccountNo { get; set; }
        public string CardNo { get; set; }
        public bool Active { get; set; }
        public bool ADefualt { get; set; }
        public string MeliCode { get; set; }
        public string Mobile { get; set; }
        public string Phone { get; set; }
        public string PostCode { get; set; }
        public string SabtNo { get; set; }
        public string Address { get; set; }
        public string EqtesadNo { get; set; }
    }
}
