using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class WorkHistoryModel
    {
        public System.Guid WorkId { get; set; }
        public string FormTag { get; set; }
        public string FormTitle { get; set; }
        public System.Guid GuCode { get; set; }
        public string UserName { get; set; }
        public System.DateTime WorkDate { get; set; }
        public string WorkDesc { get; set; }
    }
}
