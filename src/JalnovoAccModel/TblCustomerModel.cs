/*
 * Holds one customer record and adds its own fields to whatever BaseEntity supplies. These cover
 * identity keys, names, phone numbers and addresses, location by both Guid and int codes, decimal
 * balances, and tax and registration numbers. It also holds contact preferences and links to an
 * industry, campaign, area, route and branch.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class TblCustomerModel : BaseEntity
    {
        public int CustomerID { get; set; }
        public Guid GCustomerID { get; set; }
        /// <summary>
        /// CustNo is text, separate from the int CustomerID and Guid GCustomerID keys, so it may
        /// hold non-numeric values.
        /// </summary>
        public string CustNo { get; set; }
        public string PreName { get; set; }
        /// <summary>
        /// CustName and CustomerName are separate fields, and nothing keeps them in sync.
        /// </summary>
        public string CustName { get; set; }
        public string CustomerName { get; set; }
        /// <summary>
        /// BirthDate is text, while RegisterDate below is a DateTime; an unset RegisterDate stays
        /// DateTime.MinValue.
        /// </summary>
        public string BirthDate { get; set; }
        /// <summary>
        /// The byte codes (CustomerTypeCode, CustomerTaxType, SaleStatus, CallStatus, Ranking and
        /// CustTypeCode) each hold 0 to 255 and are not checked here.
        /// </summary>
        public byte CustomerTypeCode { get; set; }
        public byte CustomerTaxType { get; set; }
        public string CardNo { get; set; }
        public string CityName { get; set; }
        public string ProvinceName { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string Phone2 { get; set; }
        public string Phone3 { get; set; }
        public string Mobile { get; set; }
        public string Mobile2 { get; set; }
        public string Mobile3 { get; set; }
        public string Mobile4 { get; set; }
        public string FaxNo { get; set; }
        /// <summary>
        /// These use the same field names as GSubDetailID and GDetailID on SubDetailGroupModel.
        /// </summary>
        public Guid GSubDetailID { get; set; }
        public Guid GDetailID { get; set; }
        public DateTime RegisterDate { get; set; }
        public string Status { get; set; }
        public byte SaleStatus { get; set; }
        public string EshterakNo { get; set; }
        /// <summary>
        /// Credit, Debit and CreditChkd are independent decimals, and this class derives no balance
        /// from them.
        /// </summary>
        public decimal Credit { get; set; }
        public decimal Debit { get; set; }
        public string CompanyName { get; set; }
        public string EconomNo { get; set; }
        public string RegistNo { get; set; }
        public string PostCode { get; set; }
        /// <summary>
        /// Location is held twice, as Guid keys here and as the int CitiesCode and ProvinceCode
        /// below, plus display names; nothing keeps the two in step.
        /// </summary>
        public Guid GProvinceID { get; set; }
        public Guid GCityID { get; set; }
        public string CityNameFarsi { get; set; }
        public Guid GEshterakTypeID { get; set; }
        public string EshterakTypeName { get; set; }
        public string Email { get; set; }
        public string WebSite { get; set; }
        public string CustDesc { get; set; }
        public string CityTelCode { get; set; }
        public string CustomerGroupName { get; set; }
        public int CitiesCode { get; set; }
        public int ProvinceCode { get; set; }
        public decimal CreditChkd { get; set; }
        public string Semat { get; set; }
        public int UserCount { get; set; }
        public byte CallStatus { get; set; }
        public byte Ranking { get; set; }
        /// <summary>
        /// The four CallWith flags are independent and all default to false, so any combination,
        /// including none, is allowed here.
        /// </summary>
        public bool CallWithEmailSend { get; set; }
        public bool CallWithTel { get; set; }
        public bool CallWithFax { get; set; }
        public bool CallWithLetter { get; set; }
        public Guid GCrmIndustryID { get; set; }
        public string CrmIndustryTitle { get; set; }
        public byte CustTypeCode { get; set; }
        /// <summary>
        /// These are text fields, not Guids.
        /// </summary>
        public string CreatedBy_1 { get; set; }
        public string LastUpdatedBy_1 { get; set; }
        public string uID { get; set; }
        public string CampainName { get; set; }
        public string KnowModeTitle { get; set; }
        public string UserName { get; set; }
        public Guid GCampainID { get; set; }
        public Guid GKnowModeID { get; set; }
        public Guid GAreaGeoghrafiID { get; set; }
        public string AreaGeoghrafiName { get; set; }
        public Guid GRouteID { get; set; }
        public string RouteName { get; set; }
        public string NationalID { get; set; }
        public int SentStatusCode { get; set; }
        public int VisitPriod { get; set; }
        public string VisitorName { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string Address4 { get; set; }
        public string Address5 { get; set; }
        public Guid GBranchID { get; set; }
    }
}
