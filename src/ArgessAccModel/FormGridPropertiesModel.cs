/*
 * Plain record that pairs a column name with its caption text for one integer language ID, tied to
 * a form-controls entry by integer ID.
 */
using System;
using System.Collections.Generic;

namespace ArgessAccModel
{
    public class FormGridPropertiesModel
    {
        public int FormGridPropertiesID { get; set; }
        public int FormControlsPropertiesID { get; set; }
        public string ColumnName { get; set; }
        public string ColumnText { get; set; }
        public int LanguageID { get; set; }
    }
}
