/*
 * City row keyed by both an int CitiesID and a Guid GCitiesID, tied to a province by GProvinceID
 * with ProvinceName copied in as text and scoped by GCompanyID.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class CitiesModel
    {
        public int CitiesID { get; set; }
        public Guid GCitiesID { get; set; }
        public Guid GProvinceID { get; set; }
        public string ProvinceName { get; set; }
        public string CityNameFarsi { get; set; }
        public string CityNameLatin { get; set; }
        public string CityTelCode { get; set; }
        public Guid GCompanyID { get; set; }
    }
}
