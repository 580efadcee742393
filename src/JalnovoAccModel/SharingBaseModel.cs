/*
 * Pairs a byte code (0 to 255) with its title, scoped by GCompanyID.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class SharingBaseModel
    {
        public byte SharingBaseCode { get; set; }
        public string SharingBaseTitle { get; set; }
        public Guid GCompanyID { get; set; }
    }
}
