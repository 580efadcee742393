/*
 * Ties a GKalaId to a GLoyalKardexId by Guid and carries a percent and a price decimal for that
 * pair.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class LoyalKalaBonusModel
    {
        public Guid LoyalKalaBonusId { get; set; }
        public Guid GLoyalKardexId { get; set; }
        public Guid GKalaId { get; set; }
        public decimal KalaPercent { get; set; }
        public decimal KalaPrice { get; set; }
    }
}
