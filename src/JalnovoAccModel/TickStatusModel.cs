/*
 * Pairs an int status code with its title.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class TickStatusModel
    {
        public int TikStatusCode { get; set; }
        public string TikStatusTitle { get; set; }
    }
}
