/*
 * Holds one province with an int id, a Guid id, a name, a Latin name and its GCompanyID.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class ProvinceModel
    {
        public int ProvinceID { get; set; }
        public Guid GProvinceID { get; set; }
        public string ProvinceName { get; set; }
        public string ProvinceNameLatin { get; set; }
        public Guid GCompanyID { get; set; }
    }
}
