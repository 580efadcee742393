/*
 * Flat row that links a Babat to its group, a form, a start date and an account. Each link is held
 * as a Guid plus code and name. Slots 4, 5 and 6 each appear twice: once as an int Tafzil type
 * code with its type name, and once as a sub-detail Guid with code and name.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class BabatCodingModel
    {
        public Guid GBabatCodingID { get; set; }
        public Guid GBabatID { get; set; }
        public string BabatCode { get; set; }
        public string BabatName { get; set; }
        public Guid GBabatGroupID { get; set; }
        public string BabatGroupCode { get; set; }
        public string BabatGroupName { get; set; }
        public Guid GFormsID { get; set; }
        public string FormCode { get; set; }
        public string FormsName { get; set; }
        /// <summary>
        /// StartDate is a string, so ordering or comparing dates depends on its text form.
        /// </summary>
        public string StartDate { get; set; }
        public Guid GAccID { get; set; }
        public string AccCode { get; set; }
        public string AccName { get; set; }
        /// <summary>
        /// Tafzil4 pairs with Tafzil4TypeName, and also with the GSubDetailID4 group below. The
        /// same holds for slots 5 and 6.
        /// </summary>
        public int Tafzil4 { get; set; }
        public string Tafzil4TypeName { get; set; }
        public int Tafzil5 { get; set; }
        public string Tafzil5TypeName { get; set; }
        public int Tafzil6 { get; set; }
        public string Tafzil6TypeName { get; set; }
        public Guid GSubDetailID4 { get; set; }
        public string SubDetailCode4 { get; set; }
        public string SubDetailName4 { get; set; }
        public Guid GSubDetailID5 { get; set; }
        public string SubDetailCode5 { get; set; }
        public string SubDetailName5 { get; set; }
        public Guid GSubDetailID6 { get; set; }
        public string SubDetailCode6 { get; set; }
        public string SubDetailName6 { get; set; }
    }
}
