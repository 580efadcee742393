/*
 * Plain settable record for one column of a named grid: its width, visibility, caption and
 * position. FormPropertyTemplatesModel inherits every one of these fields.
 */
using System;
using System.Collections.Generic;

namespace ArgessAccModel
{
    public class FormGridExPropertiesModel
    {
        public string GridExName { get; set; }
        public string ColumnName { get; set; }
        public int ColumnWidth { get; set; }
        public bool ColumnVisible { get; set; }
        public string ColumnText { get; set; }
        public int ColumnPosition { get; set; }
    }
}
