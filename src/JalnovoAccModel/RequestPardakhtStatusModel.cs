/*
 * Pairs a byte RequestPardakhtStatusCode, in the range 0 to 255, with its display name.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class RequestPardakhtStatusModel
    {
        public byte RequestPardakhtStatusCode { get; set; }
        public string RequestPardakhtStatusName { get; set; }
    }
}
