/*
 * Pairs GuCode with ParentGuCode and holds CanView, CanEdit and CanDelete as strings rather than
 * booleans.
 */
using System;
using System.Collections.Generic;

namespace UserAccessModel
{
    public class TUA_ChildUserModel
    {
        public string ParentGuCode { get; set; }
        public string GuCode { get; set; }
        public string CanView { get; set; }
        public string CanEdit { get; set; }
        public string CanDelete { get; set; }
    }
}
