/*
 * Pairs an int PersonTypeID with its display title.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class PersonTypeModel
    {
        public int PersonTypeID { get; set; }
        public string PersonTypeTitle { get; set; }
    }
}
