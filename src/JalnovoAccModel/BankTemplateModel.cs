/*
 * Named bank template with a Guid key and the flags Active and BtDefualt. Nothing in this record
 * keeps the default unique.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class BankTemplateModel
    {
        public Guid BankTemplateId { get; set; }
        public string BtName { get; set; }
        public bool Active { get; set; }
        public bool BtDefualt { get; set; }
    }
}
