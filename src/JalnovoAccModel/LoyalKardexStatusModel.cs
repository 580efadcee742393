/*
 * Holds a LoyalKardex status int code and name, the same pair that LoyalKardexModel carries.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class LoyalKardexStatusModel
    {
        public int LoyalKardexStatusCode { get; set; }
        public string LoyalKardexStatusName { get; set; }
    }
}
