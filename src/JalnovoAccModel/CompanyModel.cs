/*
 * Minimal company record with an int id and two name strings, and no Guid key.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class CompanyModel
    {
        public int CompanyID { get; set; }
        public string CompName { get; set; }
        public string CompStaf { get; set; }
    }
}
