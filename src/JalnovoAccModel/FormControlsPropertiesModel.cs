/*
 * Holds stored layout and caption values for one control on a form in one language: its name,
 * text, position, size and type.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class FormControlsPropertiesModel
    {
        public int FormControlsPropertiesID { get; set; }
        public string ControlName { get; set; }
        public string Text { get; set; }
        public int LocationLeft { get; set; }
        public int LocationTop { get; set; }
        public int LanguageID { get; set; }
        /// <summary>
        /// Has the same name as the key of FormsPropertiesModel, which also carries a LanguageID.
        /// </summary>
        public int FormsPropertiesID { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string ControlType { get; set; }
    }
}
