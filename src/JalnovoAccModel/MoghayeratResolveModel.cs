/*
 * Records one resolution that ties a MoghayeratBanki detail line to a Sanadrad row by Guid, with a
 * date, description, user, system flag and resolve id.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class MoghayeratResolveModel
    {
        public Guid GID { get; set; }
        public Guid GSanadRadID { get; set; }
        public Guid GMoghayeratDetailID { get; set; }
        /// <summary>
        /// A DateTime here, while the detail and Sanadrad models keep RegDate as a string.
        /// </summary>
        public DateTime RegDate { get; set; }
        public string Description { get; set; }
        public Guid GuCode { get; set; }
        public bool isSystem { get; set; }
        public Guid GResolveID { get; set; }
    }
}
