/*
 * Detail group row with int and Guid ids, an int GroupTypeCode with its name text, and
 * MinSubDetailCode and MaxSubDetailCode held as strings, so comparing them is textual and "9"
 * sorts after "10".
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class DetailGroupModel
    {
        public string MinSubDetailCode { get; set; }
        public string MaxSubDetailCode { get; set; }
        public int DetailID { get; set; }
        public Guid GDetailID { get; set; }
        public string DetailName { get; set; }
        public string Description { get; set; }
        public int GroupTypeCode { get; set; }
        public Guid GCompanyID { get; set; }
        public string GroupTypeName { get; set; }
    }
}
