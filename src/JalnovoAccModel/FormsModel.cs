/*
 * Holds one form record with both an int and a Guid id, a code and name, a FirstNo string, a
 * ResetCounter flag and an int OperKind.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class FormsModel
    {
        public int FormsID { get; set; }
        public Guid GFormsID { get; set; }
        public string FormCode { get; set; }
        public string FormName { get; set; }
        /// <summary>
        /// A string, so any leading zeros in it survive.
        /// </summary>
        public string FirstNo { get; set; }
        public bool ResetCounter { get; set; }
        public int OperKind { get; set; }
    }
}
