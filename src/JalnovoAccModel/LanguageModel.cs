/*
 * Holds a language's int id, name and direction string, the same fields the form models carry.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class LanguageModel
    {
        public int LanguageID { get; set; }
        public string LanguageName { get; set; }
        public string LanguageDirection { get; set; }
    }
}
