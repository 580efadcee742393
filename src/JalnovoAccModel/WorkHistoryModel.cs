/*
 * Holds one entry under a Guid WorkId: a user (GuCode, UserName), a form (FormTag, FormTitle), a
 * DateTime WorkDate and a text description.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class WorkHistoryModel
    {
        public Guid WorkId { get; set; }
        public string FormTag { get; set; }
        public string FormTitle { get; set; }
        public Guid GuCode { get; set; }
        public string UserName { get; set; }
        public DateTime WorkDate { get; set; }
        public string WorkDesc { get; set; }
    }
}
