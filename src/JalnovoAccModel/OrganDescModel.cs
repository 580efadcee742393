/*
 * Holds a company's organisation settings. It carries length fields, name and contact details,
 * linked account and tax Guids with their codes, identity numbers and location. It also holds
 * flags such as watermark printing and admin-only design. The class has no logic, so each flag
 * only takes effect where other code reads it.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class OrganDescModel
    {
        public int OrganID { get; set; }
        /// <summary>
        /// LenKol, LenMoein, LenJoz and LenGroup are plain ints; nothing here checks their range.
        /// </summary>
        public int LenKol { get; set; }
        public int LenMoein { get; set; }
        public int LenJoz { get; set; }
        public string OrganName { get; set; }
        public string Phone { get; set; }
        public string Fax { get; set; }
        public string Address { get; set; }
        public int LenGroup { get; set; }
        /// <summary>
        /// These two links are ints, while the other account links in this class are Guids.
        /// </summary>
        public int DaryaftAccId { get; set; }
        public int PardakhtAccId { get; set; }
        public Guid GYearMonthDetailID { get; set; }
        public Guid GOrganID { get; set; }
        public Guid GCompanyID { get; set; }
        public string CompStaf { get; set; }
        public Guid GEntezamAccID { get; set; }
        public Guid GBenefitAccID { get; set; }
        public Guid GResponseAccID { get; set; }
        public bool PrintWaterMark { get; set; }
        public bool DesignOnlyAdmin { get; set; }
        public Guid GTaxID { get; set; }
        public Guid GAvarezID { get; set; }
        public string EconomNo { get; set; }
        public string MeliNo { get; set; }
        public string RegisterNo { get; set; }
        public string ProvinceName { get; set; }
        public string CityName { get; set; }
        public string PostCode { get; set; }
        public bool SanadInject { get; set; }
        public Guid InternalControlSaleId { get; set; }
        public Guid InternalControlBuyId { get; set; }
        public string DetailName { get; set; }
        /// <summary>
        /// These codes repeat display values for GEntezamAccID, GBenefitAccID, GResponseAccID and
        /// the internal control ids, so they can go stale if only the Guids change.
        /// </summary>
        public string EntezamCode { get; set; }
        public string BenefitCode { get; set; }
        public string ResponseCode { get; set; }
        public string InSaleCode { get; set; }
        public string InBuyCode { get; set; }
        /// <summary>
        /// An int rather than a flag; its allowed values are not fixed in this class.
        /// </summary>
        public int UserMenuStatus { get; set; }
        public bool CustomerMobile { get; set; }
        public bool ForceDaryaftPrice { get; set; }
        public Guid GCustomerID { get; set; }
        public string CustNo { get; set; }
        public string CustName { get; set; }
        public bool ReportYear { get; set; }
    }
}
