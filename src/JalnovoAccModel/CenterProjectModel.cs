/*
 * Int Kind and Guid GID paired with one sub-detail's Guid, code and name.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class CenterProjectModel
    {
        public int Kind { get; set; }
        public Guid GID { get; set; }
        public Guid GSubDetailID { get; set; }
        public string SubDetailCode { get; set; }
        public string SubDetailName { get; set; }
    }
}
