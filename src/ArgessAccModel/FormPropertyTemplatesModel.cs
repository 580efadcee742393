/*
 * Extends the grid-column record with a template's identity: Guid key, name, form and namespace,
 * and a default flag. GuCode is a string here, while AHelper.GuCode is a Guid, so comparing the
 * two needs a conversion.
 */
using System;
using System.Collections.Generic;

namespace ArgessAccModel
{
    public class FormPropertyTemplatesModel : FormGridExPropertiesModel
    {
        public Guid TemplateID { get; set; }
        public string TemplateName { get; set; }
        public string GuCode { get; set; }
        public string NameSpaceName { get; set; }
        public string FormName { get; set; }
        public bool IsDefualt { get; set; }
    }
}
