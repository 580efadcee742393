/*
 * Guid key, code and name of a Babat group, which BabatModel and BabatCodingModel reference
 * through GBabatGroupID.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class BabatGroupModel
    {
        public Guid GBabatGroupID { get; set; }
        public string BGCode { get; set; }
        public string BGName { get; set; }
    }
}
