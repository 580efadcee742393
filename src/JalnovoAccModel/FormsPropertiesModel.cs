/*
 * Holds per-language settings for a form: its name, caption text, size, language id and language
 * direction string.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class FormsPropertiesModel
    {
        public int FormsPropertiesID { get; set; }
        public string FormName { get; set; }
        public string Text { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int LanguageID { get; set; }
        /// <summary>
        /// The same kind of field that LanguageModel carries, held here next to LanguageID.
        /// </summary>
        public string LanguageDirection { get; set; }
    }
}
