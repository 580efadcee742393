using System;
using System.Collections.Generic;
using System.Linq;
using ArgessAccModel;
using JalnovoAccModel;
using Xunit;

namespace CaldaNia.Tests
{
    /// <summary>Area 7: customers, visitors, customer club, form settings.</summary>
    [Collection("db")]
    public class CustomerTests
    {
        private static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        private static int NewLanguage(string direction)
        {
            string name = Unique("Lang ");
            LanguageDAL.Insert(name, direction);
            return LanguageDAL.SelectAll().Single(l => l.LanguageName == name).LanguageID;
        }

        [Fact]
        public void Form_numbering_settings_keep_leading_zeros()
        {
            string code = Unique("F");
            int id = FormsDAL.Insert(code, "Receipt", "0001", true, 2);
            FormsModel form = FormsDAL.Select(id);
            Assert.Equal("0001", form.FirstNo);
            Assert.True(form.ResetCounter);
            Assert.NotEqual(Guid.Empty, form.GFormsID);

            FormsDAL.Update(id, code, "Payment", "0100", false, 3);
            form = FormsDAL.SelectAll().Single(f => f.FormCode == code);
            Assert.Equal(("Payment", "0100", false, 3), (form.FormName, form.FirstNo, form.ResetCounter, form.OperKind));
            Assert.Null(FormsDAL.Select(-1));
        }

        [Fact]
        public void Form_properties_per_language()
        {
            int fa = NewLanguage("rtl"), en = NewLanguage("ltr");
            string name = Unique("frm");
            Assert.NotEqual(Guid.Empty, FormsPropertiesDAL.Insert(name, "Farsi", 800, 600, fa));
            FormsPropertiesModel faForm = FormsPropertiesDAL.SelectByName(name);
            Assert.Equal("rtl", faForm.LanguageDirection);

            // Insert_Update with no ID finds the row of the same form and language, or adds one.
            int enId = FormsPropertiesDAL.Insert_Update(new FormsPropertiesModel { FormName = name, Text = "English", Width = 640, Height = 480, LanguageID = en });
            Assert.NotEqual(faForm.FormsPropertiesID, enId);
            Assert.Equal(faForm.FormsPropertiesID, FormsPropertiesDAL.Insert_Update(new FormsPropertiesModel { FormName = name, Text = "Farsi 2", Width = 900, Height = 700, LanguageID = fa }));
            Assert.Equal(("Farsi 2", 900), (FormsPropertiesDAL.Select(faForm.FormsPropertiesID).Text, FormsPropertiesDAL.Select(faForm.FormsPropertiesID).Width));
            Assert.Equal("ltr", FormsPropertiesDAL.SelectByName_LanguageID(name, en).LanguageDirection);
            Assert.Equal("English", FormsPropertiesDAL.SelectAllByLanguageID(en).Single().Text);

            FormsPropertiesDAL.Update(enId, name, "English 2", 1, 2, en);
            Assert.Contains(FormsPropertiesDAL.SelectAll(), f => f.FormsPropertiesID == enId && f.Text == "English 2");
            FormsPropertiesDAL.Delete(enId);
            Assert.Null(FormsPropertiesDAL.Select(enId));
            Assert.Null(FormsPropertiesDAL.SelectByName_LanguageID(name, en));
        }

        [Fact]
        public void Form_controls_belong_to_a_form()
        {
            int lang = NewLanguage("rtl");
            int formId = FormsPropertiesDAL.Insert_Update(new FormsPropertiesModel { FormName = Unique("frm"), Text = "T", Width = 1, Height = 1, LanguageID = lang });
            Assert.Null(FormControlsPropertiesDAL.SelectByFormsPropertiesIDTop(formId));

            int first = FormControlsPropertiesDAL.Insert("btnSave", "Save", 10, 20, lang, formId, 75, 23, "Button");
            int second = FormControlsPropertiesDAL.Insert_Update(new FormControlsPropertiesModel { ControlName = "txtName", Text = "Name", LanguageID = lang, FormsPropertiesID = formId, ControlType = "TextBox" });
            Assert.Equal(first, FormControlsPropertiesDAL.SelectByFormsPropertiesIDTop(formId));
            // The same control of the same form and language is updated, not added again.
            Assert.Equal(second, FormControlsPropertiesDAL.Insert_Update(new FormControlsPropertiesModel { ControlName = "txtName", Text = "Full name", Width = 200, LanguageID = lang, FormsPropertiesID = formId, ControlType = "TextBox" }));
            Assert.Equal(new[] { "Save", "Full name" }, FormControlsPropertiesDAL.SelectByFormsPropertiesID(formId).Select(c => c.Text));

            FormControlsPropertiesDAL.Update(first, "btnSave", "Store", 11, 21, lang, formId, 80, 25, "Button");
            FormControlsPropertiesModel control = FormControlsPropertiesDAL.Select(first);
            Assert.Equal(("Store", 11, 21, 80, 25), (control.Text, control.LocationLeft, control.LocationTop, control.Width, control.Height));
            Assert.Contains(FormControlsPropertiesDAL.SelectAll(), c => c.FormControlsPropertiesID == second);

            FormControlsPropertiesDAL.Delete(first);
            Assert.Null(FormControlsPropertiesDAL.Select(first));
            FormControlsPropertiesDAL.DeleteByFormsPropertiesID(formId);
            Assert.Empty(FormControlsPropertiesDAL.SelectByFormsPropertiesID(formId));
        }

        [Fact]
        public void Grid_column_titles_per_grid_and_language()
        {
            int lang = NewLanguage("rtl");
            int grid = FormControlsPropertiesDAL.Insert(Unique("grd"), "", 0, 0, lang, 0, 0, 0, "Grid");
            int id = FormGridPropertiesDAL.Insert(grid, "AccCode", "Code", lang);
            Assert.Equal(id, FormGridPropertiesDAL.Insert_Update(new FormGridPropertiesModel { FormControlsPropertiesID = grid, ColumnName = "AccCode", ColumnText = "Account code", LanguageID = lang }));
            int other = FormGridPropertiesDAL.Insert_Update(new FormGridPropertiesModel { FormControlsPropertiesID = grid, ColumnName = "AccName", ColumnText = "Name", LanguageID = lang });
            Assert.NotEqual(id, other);
            Assert.Equal("Account code", FormGridPropertiesDAL.Select(id).ColumnText);

            FormGridPropertiesDAL.Update(other, grid, "AccName", "Title", lang);
            Assert.Equal(new[] { "Account code", "Title" }, FormGridPropertiesDAL.SelectByFormControlsPropertiesID(grid).OrderBy(c => c.FormGridPropertiesID).Select(c => c.ColumnText));
            Assert.Contains(FormGridPropertiesDAL.SelectAll(), c => c.FormGridPropertiesID == other);
            FormGridPropertiesDAL.Delete(other);
            Assert.Null(FormGridPropertiesDAL.Select(other));
        }

        [Fact]
        public void Grid_templates_keep_one_default_and_their_column_settings()
        {
            Guid user = Guid.NewGuid();
            string form = Unique("frm");
            FormPropertyTemplatesModel first = new FormPropertyTemplatesModel { TemplateID = Guid.NewGuid(), TemplateName = "A", GuCode = user.ToString(), NameSpaceName = "Acc", FormName = form, IsDefualt = true };
            FormPropertyTemplatesModel second = new FormPropertyTemplatesModel { TemplateID = Guid.NewGuid(), TemplateName = "B", GuCode = user.ToString(), NameSpaceName = "Acc", FormName = form };
            FormGridPropertiesDAL.InsertNewTemplate(first);
            FormGridPropertiesDAL.InsertNewTemplate(second);
            Assert.Equal("A", FormGridPropertiesDAL.SelectDefualtTemplate("Acc", form, user).TemplateName);
            FormGridPropertiesDAL.UpdateDefualtTemplate(second.TemplateID, "Acc", form, user);
            Assert.Equal("B", FormGridPropertiesDAL.SelectDefualtTemplate("Acc", form, user).TemplateName);
            Assert.Equal(new[] { "B" }, FormGridPropertiesDAL.SelectAllTemplate("Acc", form, user).Where(t => t.IsDefualt).Select(t => t.TemplateName));
            Assert.Equal(Guid.Empty, FormGridPropertiesDAL.SelectDefualtTemplate("Acc", form, Guid.NewGuid()).TemplateID);

            // Saving the same column of a template twice updates it.
            first.GridExName = "grdMain"; first.ColumnName = "AccCode"; first.ColumnText = "Code"; first.ColumnWidth = 80; first.ColumnVisible = true; first.ColumnPosition = 1;
            FormGridPropertiesDAL.Insert_UpdateGridEx(first, user);
            first.ColumnWidth = 120; first.ColumnVisible = false;
            FormGridPropertiesDAL.Insert_UpdateGridEx(first, user);
            FormGridExPropertiesModel column = FormGridPropertiesDAL.SelectGridExProperties(first.TemplateID).Single();
            Assert.Equal((120, false, 1), (column.ColumnWidth, column.ColumnVisible, column.ColumnPosition));
            Assert.Single(FormGridPropertiesDAL.SelectGridExProperties("Acc", form, user));

            FormGridPropertiesDAL.DeleteTemplate(first);
            Assert.Empty(FormGridPropertiesDAL.SelectGridExProperties(first.TemplateID));
            Assert.Single(FormGridPropertiesDAL.SelectAllTemplate("Acc", form, user));
        }
    }
}
