/*
 * Links a form by int FormsID to an account by Guid GAccID. The account code and name, the form
 * name and a description ride along as display text.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class FormsToTblCodingModel
    {
        /// <summary>
        /// An int property named like the class; GFormsToTblCoding is its Guid counterpart.
        /// </summary>
        public int FormsToTblCoding { get; set; }
        public Guid GFormsToTblCoding { get; set; }
        public int FormsID { get; set; }
        public Guid GAccID { get; set; }
        public string AccCode { get; set; }
        public string AccName { get; set; }
        public string FormName { get; set; }
        public string Description { get; set; }
    }
}
