/*
 * Holds a group type's int code and name, plus the int code of its system type.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class GroupTypeModel
    {
        public int GroupTypeCode { get; set; }
        public string GroupTypeName { get; set; }
        public int SystemTypeCode { get; set; }
    }
}
