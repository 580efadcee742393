/*
 * Lookup pair of an int CostKindID and its title string.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class CostKindModel
    {
        public int CostKindID { get; set; }
        public string CostKindTitle { get; set; }
    }
}
