/*
 * Holds one history row as display strings, with OperNo and OperDate kept as text; RowId is its
 * only numeric field.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class ChequeHistory
    {
        public string CustomerName { get; set; }
        public string Description { get; set; }
        public string OperNo { get; set; }
        public string OperDate { get; set; }
        public string OperKindName { get; set; }
        public int RowId { get; set; }
    }
}
