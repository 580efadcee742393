/*
 * Link row joining an account GAccID to a detail group GDetailID at a byte LevelCode, with the
 * detail name copied in and its own int and Guid ids.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class Coding2DetailGroupModel
    {
        public Guid GDetailID { get; set; }
        public byte LevelCode { get; set; }
        public Guid GAccID { get; set; }
        public string DetailName { get; set; }
        public Guid GCoding2DetailID { get; set; }
        public int Coding2DetailID { get; set; }
    }
}
