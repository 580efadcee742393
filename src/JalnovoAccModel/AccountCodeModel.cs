/*
 * Carries only an account's Guid. AccountCodeView builds on it.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class AccountCodeModel
    {
        public Guid GAccID { get; set; }
    }
}
