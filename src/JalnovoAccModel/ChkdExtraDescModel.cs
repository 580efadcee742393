/*
 * Pairs an int id and an int type code with a title string, and holds no logic.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class ChkdExtraDescModel
    {
        public int ChkdExtraID { get; set; }
        public string ChkdExtraTitle { get; set; }
        public int ChkdExtraTypeCode { get; set; }
    }
}
