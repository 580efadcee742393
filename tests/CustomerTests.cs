/*
 * Tests the customer-area data-access classes against a live SQL Server database: form and grid
 * display settings, visitors, customer club and gift kardexes, and customers. Each test builds its
 * own rows with fresh numeric codes from Code() or text from Unique, calls the DAL methods, and
 * checks what they read back. Rows the DAL does not create are seeded by raw SQL through the
 * fixture's Execute or the local Execute helper. Some tests work in a second database on the same
 * server, Area7Copy, either to check the copy methods or to run numbering jobs that need purely
 * numeric codes. The shared "db" collection keeps xUnit from running these tests in parallel with
 * others in that collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ArgessAccModel;
using JalnovoAccModel;
using Xunit;
using static CaldaNia.Tests.StandInFixture;

namespace CaldaNia.Tests
{
    /// <summary>Area 7: customers, visitors, customer club, form settings.</summary>
    [Collection("db")]
    public class CustomerTests
    {
        /// <summary>
        /// Starting point for Code(): 10^10 plus a random multiple of 1000, so each run begins in a
        /// different block and codes stay 11 digits long. For example, if Next returns 42, seq
        /// starts at 10000042000 and the first code is 10000042001. The largest start, 10999999000,
        /// is still 11 digits.
        /// </summary>
        private static long seq = 10000000000L + new Random().Next(0, 1000000) * 1000L;

        /// <summary>A new numeric code: customer and sub-detail codes are cast to numbers.</summary>
        private static string Code()
        {
            // Increment is atomic, so two callers never get the same value, and it returns the new
            // value. The result is all digits, so it survives the numeric casts that the numbering
            // jobs apply to customer numbers and sub-detail codes.
            return System.Threading.Interlocked.Increment(ref seq).ToString();
        }

        /// <summary>The connection string of another database of the same server.</summary>
        private static string OtherDatabase
        {
            get
            {
                // Copies every setting of the SQLCOM connection string, such as server and
                // credentials, and replaces only the catalog. The string is rebuilt on each read.
                return new System.Data.SqlClient.SqlConnectionStringBuilder(System.Configuration.ConfigurationManager.ConnectionStrings["SQLCOM"].ConnectionString) { InitialCatalog = "Area7Copy" }.ConnectionString;
            }
        }

        /// <summary>
        /// Adds a language with a unique name and direction ("rtl" or "ltr"). It then finds the new
        /// key by that name; Single throws if the name is not unique or is missing.
        /// </summary>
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
            // The arguments are code, name, first number, reset-counter flag and operation kind,
            // in the order that the tuple check below reads them back. FirstNo is text, so "0001"
            // keeps its zeros instead of becoming 1.
            int id = FormsDAL.Insert(code, "Receipt", "0001", true, 2);
            FormsModel form = FormsDAL.Select(id);
            Assert.Equal("0001", form.FirstNo);
            Assert.True(form.ResetCounter);
            // The insert gives the row a non-empty Guid besides its int key.
            Assert.NotEqual(Guid.Empty, form.GFormsID);

            FormsDAL.Update(id, code, "Payment", "0100", false, 3);
            form = FormsDAL.SelectAll().Single(f => f.FormCode == code);
            // The tuple compares all four updated fields in one assertion, so a field that Update
            // skips fails the test.
            Assert.Equal(("Payment", "0100", false, 3), (form.FormName, form.FirstNo, form.ResetCounter, form.OperKind));
            // A key that matches no row gives null, not an empty model.
            Assert.Null(FormsDAL.Select(-1));
        }

        [Fact]
        public void Form_properties_per_language()
        {
            // The two languages differ in direction, so the direction read back through each form
            // row shows which language row was joined.
            int fa = NewLanguage("rtl"), en = NewLanguage("ltr");
            string name = Unique("frm");
            // Insert returns a Guid here, while Insert_Update below returns the int key.
            Assert.NotEqual(Guid.Empty, FormsPropertiesDAL.Insert(name, "Farsi", 800, 600, fa));
            FormsPropertiesModel faForm = FormsPropertiesDAL.SelectByName(name);
            Assert.Equal("rtl", faForm.LanguageDirection);

            // Insert_Update with no ID finds the row of the same form and language, or adds one.
            int enId = FormsPropertiesDAL.Insert_Update(new FormsPropertiesModel { FormName = name, Text = "English", Width = 640, Height = 480, LanguageID = en });
            // The English row gets its own key because the match is on form name and language
            // together.
            Assert.NotEqual(faForm.FormsPropertiesID, enId);
            // A second save for the Farsi language returns the existing key, and the check on the
            // next line shows that the text and width were overwritten in place.
            Assert.Equal(faForm.FormsPropertiesID, FormsPropertiesDAL.Insert_Update(new FormsPropertiesModel { FormName = name, Text = "Farsi 2", Width = 900, Height = 700, LanguageID = fa }));
            Assert.Equal(("Farsi 2", 900), (FormsPropertiesDAL.Select(faForm.FormsPropertiesID).Text, FormsPropertiesDAL.Select(faForm.FormsPropertiesID).Width));
            Assert.Equal("ltr", FormsPropertiesDAL.SelectByName_LanguageID(name, en).LanguageDirection);
            // The English language is new to this test, so exactly one form row can belong to it.
            Assert.Equal("English", FormsPropertiesDAL.SelectAllByLanguageID(en).Single().Text);

            // The arguments are key, form name, text, width, height and language.
            FormsPropertiesDAL.Update(enId, name, "English 2", 1, 2, en);
            Assert.Contains(FormsPropertiesDAL.SelectAll(), f => f.FormsPropertiesID == enId && f.Text == "English 2");
            FormsPropertiesDAL.Delete(enId);
            Assert.Null(FormsPropertiesDAL.Select(enId));
            // Once the row is deleted, the lookup by name and language gives null instead of a
            // model.
            Assert.Null(FormsPropertiesDAL.SelectByName_LanguageID(name, en));
        }

        [Fact]
        public void Form_controls_belong_to_a_form()
        {
            int lang = NewLanguage("rtl");
            int formId = FormsPropertiesDAL.Insert_Update(new FormsPropertiesModel { FormName = Unique("frm"), Text = "T", Width = 1, Height = 1, LanguageID = lang });
            // A form with no controls gives null here. Later the method gives the key of the first
            // control added.
            Assert.Null(FormControlsPropertiesDAL.SelectByFormsPropertiesIDTop(formId));

            // The arguments are control name, text, left, top, language, form key, width, height
            // and control type. That order is confirmed by the tuple read back after Update.
            int first = FormControlsPropertiesDAL.Insert("btnSave", "Save", 10, 20, lang, formId, 75, 23, "Button");
            int second = FormControlsPropertiesDAL.Insert_Update(new FormControlsPropertiesModel { ControlName = "txtName", Text = "Name", LanguageID = lang, FormsPropertiesID = formId, ControlType = "TextBox" });
            Assert.Equal(first, FormControlsPropertiesDAL.SelectByFormsPropertiesIDTop(formId));
            // The same control of the same form and language is updated, not added again.
            Assert.Equal(second, FormControlsPropertiesDAL.Insert_Update(new FormControlsPropertiesModel { ControlName = "txtName", Text = "Full name", Width = 200, LanguageID = lang, FormsPropertiesID = formId, ControlType = "TextBox" }));
            // The texts come back in insertion order. The second control shows its updated text,
            // so the upsert above changed it rather than adding a third control.
            Assert.Equal(new[] { "Save", "Full name" }, FormControlsPropertiesDAL.SelectByFormsPropertiesID(formId).Select(c => c.Text));

            FormControlsPropertiesDAL.Update(first, "btnSave", "Store", 11, 21, lang, formId, 80, 25, "Button");
            FormControlsPropertiesModel control = FormControlsPropertiesDAL.Select(first);
            Assert.Equal(("Store", 11, 21, 80, 25), (control.Text, control.LocationLeft, control.LocationTop, control.Width, control.Height));
            Assert.Contains(FormControlsPropertiesDAL.SelectAll(), c => c.FormControlsPropertiesID == second);

            FormControlsPropertiesDAL.Delete(first);
            Assert.Null(FormControlsPropertiesDAL.Select(first));
            // Only the second control is left at this point, and deleting by form removes it, so
            // the form has no controls.
            FormControlsPropertiesDAL.DeleteByFormsPropertiesID(formId);
            Assert.Empty(FormControlsPropertiesDAL.SelectByFormsPropertiesID(formId));
        }

        [Fact]
        public void Grid_column_titles_per_grid_and_language()
        {
            int lang = NewLanguage("rtl");
            // A grid control with form key 0, so it belongs to no form. Column titles are keyed by
            // this control's int key.
            int grid = FormControlsPropertiesDAL.Insert(Unique("grd"), "", 0, 0, lang, 0, 0, 0, "Grid");
            int id = FormGridPropertiesDAL.Insert(grid, "AccCode", "Code", lang);
            // A repeated grid, column and language triple updates the row and returns its key. A
            // new column name below gets a new key.
            Assert.Equal(id, FormGridPropertiesDAL.Insert_Update(new FormGridPropertiesModel { FormControlsPropertiesID = grid, ColumnName = "AccCode", ColumnText = "Account code", LanguageID = lang }));
            int other = FormGridPropertiesDAL.Insert_Update(new FormGridPropertiesModel { FormControlsPropertiesID = grid, ColumnName = "AccName", ColumnText = "Name", LanguageID = lang });
            Assert.NotEqual(id, other);
            Assert.Equal("Account code", FormGridPropertiesDAL.Select(id).ColumnText);

            FormGridPropertiesDAL.Update(other, grid, "AccName", "Title", lang);
            // Ordering by key gives insertion order, so the first column keeps its upserted title
            // and the second shows the Update.
            Assert.Equal(new[] { "Account code", "Title" }, FormGridPropertiesDAL.SelectByFormControlsPropertiesID(grid).OrderBy(c => c.FormGridPropertiesID).Select(c => c.ColumnText));
            Assert.Contains(FormGridPropertiesDAL.SelectAll(), c => c.FormGridPropertiesID == other);
            FormGridPropertiesDAL.Delete(other);
            Assert.Null(FormGridPropertiesDAL.Select(other));
        }

        [Fact]
        public void Grid_templates_keep_one_default_and_their_column_settings()
        {
            // The user Guid is never inserted as a user row. Templates store it as text in GuCode
            // and are looked up by namespace, form and user.
            Guid user = Guid.NewGuid();
            string form = Unique("frm");
            FormPropertyTemplatesModel first = new FormPropertyTemplatesModel { TemplateID = Guid.NewGuid(), TemplateName = "A", GuCode = user.ToString(), NameSpaceName = "Acc", FormName = form, IsDefualt = true };
            FormPropertyTemplatesModel second = new FormPropertyTemplatesModel { TemplateID = Guid.NewGuid(), TemplateName = "B", GuCode = user.ToString(), NameSpaceName = "Acc", FormName = form };
            // Only the first template is flagged as default when saved, so it is the one returned
            // before the change.
            FormGridPropertiesDAL.InsertNewTemplate(first);
            FormGridPropertiesDAL.InsertNewTemplate(second);
            Assert.Equal("A", FormGridPropertiesDAL.SelectDefualtTemplate("Acc", form, user).TemplateName);
            // Moving the default to the second template also clears the flag on the first, as the
            // check that exactly one template is default shows.
            FormGridPropertiesDAL.UpdateDefualtTemplate(second.TemplateID, "Acc", form, user);
            Assert.Equal("B", FormGridPropertiesDAL.SelectDefualtTemplate("Acc", form, user).TemplateName);
            Assert.Equal(new[] { "B" }, FormGridPropertiesDAL.SelectAllTemplate("Acc", form, user).Where(t => t.IsDefualt).Select(t => t.TemplateName));
            // A user with no templates gets a model whose TemplateID is Guid.Empty, not null.
            Assert.Equal(Guid.Empty, FormGridPropertiesDAL.SelectDefualtTemplate("Acc", form, Guid.NewGuid()).TemplateID);

            // Saving the same column of a template twice updates it.
            first.GridExName = "grdMain"; first.ColumnName = "AccCode"; first.ColumnText = "Code"; first.ColumnWidth = 80; first.ColumnVisible = true; first.ColumnPosition = 1;
            // The column settings travel on the template model itself. The second save of the same
            // column changes width and visibility and leaves a single stored row.
            FormGridPropertiesDAL.Insert_UpdateGridEx(first, user);
            first.ColumnWidth = 120; first.ColumnVisible = false;
            FormGridPropertiesDAL.Insert_UpdateGridEx(first, user);
            // Columns are read by template ID here and by namespace, form and user on the next
            // check; both see the one column.
            FormGridExPropertiesModel column = FormGridPropertiesDAL.SelectGridExProperties(first.TemplateID).Single();
            Assert.Equal((120, false, 1), (column.ColumnWidth, column.ColumnVisible, column.ColumnPosition));
            Assert.Single(FormGridPropertiesDAL.SelectGridExProperties("Acc", form, user));

            // Deleting the first template removes its column settings too, and leaves the second
            // template in place.
            FormGridPropertiesDAL.DeleteTemplate(first);
            Assert.Empty(FormGridPropertiesDAL.SelectGridExProperties(first.TemplateID));
            Assert.Single(FormGridPropertiesDAL.SelectAllTemplate("Acc", form, user));
        }
    
        /// <summary>Test data in the database named, or in the test database when none is named.</summary>
        private static void Execute(string databaseName, string sql, params (string Name, object Value)[] parameters)
        {
            // A null name sends the SQL to the test database through the fixture. Any other name
            // opens a connection to that catalog on the SQLCOM server.
            if (databaseName == null)
            {
                StandInFixture.Execute(sql, parameters);
                return;
            }
            string connectionString = new System.Data.SqlClient.SqlConnectionStringBuilder(System.Configuration.ConfigurationManager.ConnectionStrings["SQLCOM"].ConnectionString) { InitialCatalog = databaseName }.ConnectionString;
            using (var connection = new System.Data.SqlClient.SqlConnection(connectionString))
            using (var command = new System.Data.SqlClient.SqlCommand(sql, connection))
            {
                connection.Open();
                // AddWithValue infers each parameter's SQL type from the runtime type of its
                // value, such as Guid, string or DateTime.
                foreach ((string name, object value) in parameters)
                    command.Parameters.AddWithValue(name, value);
                // The statement's result is discarded. Callers that need a value read it through
                // the fixture's Execute instead.
                command.ExecuteNonQuery();
            }
        }

        /// <summary>A sub-detail of the detail group, which is added when it does not exist (sub-details are seen through their group).</summary>
        private static Guid NewSubDetail(Guid detail, string code, string name, string databaseName = null)
        {
            Guid id = Guid.NewGuid();
            // The group row is added only when missing, so several sub-details can share one
            // group, which takes the name of the first sub-detail added to it. The group is what
            // user grants and customer or visitor lists filter on.
            Execute(databaseName, @"IF NOT EXISTS (SELECT 1 FROM tblDetailGroup WHERE GDetailID = @Detail)
    INSERT INTO tblDetailGroup (GDetailID, DetailName) VALUES (@Detail, @Name)
INSERT INTO tblSubDetailGroup (GSubDetailID, GDetailID, SubDetailCode, SubDetailName) VALUES (@Id, @Detail, @Code, @Name)",
                ("@Id", id), ("@Detail", detail), ("@Code", code), ("@Name", name));
            return id;
        }

        /// <summary>A user who is granted one detail group.</summary>
        private static Guid NewUser(Guid detail)
        {
            Guid user = Guid.NewGuid();
            // The user gets a grant row for exactly one group. Tests pass this user to the
            // user-filtered lists, where Guid.Empty means no user filter.
            StandInFixture.Execute("INSERT INTO TUA_User (GuCode, uName) VALUES (@User, N'Clerk') INSERT INTO TUA_UserDetailGroup (GuCode, GDetailID) VALUES (@User, @Detail)",
                ("@User", user), ("@Detail", detail));
            return user;
        }

        private static Guid NewCustomer(string custNo, string name, Guid subDetail = default, string mobile = "", string cardNo = "", string status = "1", byte custTypeCode = 1, string databaseName = "")
        {
            // The long list is positional, with CardNo and DatabaseName named. The values prefixed
            // with "E" and "N" vary with custNo, so customers do not collide on those fields. The
            // default empty databaseName writes to the test database, as later selects without a
            // name show. Status defaults to "1", which is the status that Select finds by default.
            return TblCustomerDAL.Insert(custNo, "Mr", name, name + " Co", "Street 1", "021", "", "", mobile, "", "", "", "", subDetail, status, 0, "0041.00", 10m, 0m,
                "", "E" + custNo, "", "", Guid.Empty, Guid.Empty, "", "", "", "", 0m, "", 0, 0, 0, false, false, false, false, Guid.Empty, custTypeCode,
                "creator", "1403/01/01", "", "", Guid.Empty, Guid.Empty, "", "N" + custNo, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, CardNo: cardNo, DatabaseName: databaseName);
        }

        [Fact]
        public void Customer_credits_are_listed_with_their_creator()
        {
            Guid user = Guid.NewGuid(), customer = NewCustomer(Code(), "Credit");
            // The user row is needed so that the credit's CreatedBy Guid resolves to the name read
            // back as CreatedByName.
            StandInFixture.Execute("INSERT INTO TUA_User (GuCode, uName) VALUES (@User, N'Clerk')", ("@User", user));
            CustomerCreditDAL.Insert(new CustomertCreditModel { GCustomerID = customer, CashCredit = 1000m, ChkdCredit = 250.5m, CreditDate = new DateTime(2024, 3, 20), CreatedBy = user, CreatedDate = DateTime.Now, CreditDesc = "limit" });
            CustomertCreditModel credit = CustomerCreditDAL.SelectByCustomerID(customer).Single();
            // ShamsiCreditDate is the stored CreditDate rendered as slash-separated text, and that
            // is what this tuple checks alongside the amounts and the creator's name.
            Assert.Equal((1000m, 250.5m, "Clerk", "1403/01/01"), (credit.CashCredit, credit.ChkdCredit, credit.CreatedByName, credit.ShamsiCreditDate));
            CustomerCreditDAL.DeleteByGCustomerID(customer);
            Assert.Empty(CustomerCreditDAL.SelectByCustomerID(customer));
        }

        [Fact]
        public void Customer_map_points_for_one_or_every_customer()
        {
            string name = Unique("Map ");
            // Both customers share one unique name, so counting the listed points by name isolates
            // this test's rows from other data.
            Guid first = NewCustomer(Code(), name), second = NewCustomer(Code(), name);
            CustomerToMapDAL.Insert(first, "35.7", "51.4");
            CustomerToMapDAL.Insert(second, "29.6", "52.5");
            // A model with only GCustomerID set limits the list to that customer.
            CustomerToMapModel point = CustomerToMapDAL.SelectAll(new TblCustomerModel { GCustomerID = first }).Single();
            Assert.Equal((name, "35.7", "51.4"), (point.CustName, point.Lat, point.Lng));
            // An empty customer lists every customer's points.
            Assert.Equal(2, CustomerToMapDAL.SelectAll(new TblCustomerModel()).Count(p => p.CustName == name));
            // Removing the first customer's point leaves the second one untouched.
            CustomerToMapDAL.DeleteByGCustomerID(first);
            Assert.Empty(CustomerToMapDAL.SelectAll(new TblCustomerModel { GCustomerID = first }));
        }

        [Fact]
        public void Customer_person_types_are_stored_and_read_back()
        {
            Guid customer = NewCustomer(Code(), "Person");
            // The first argument is the person type and the second is the customer. The returned
            // Guid is the link row's key.
            Guid link = CustomerToPersonDAL.Insert(2, customer);
            CustomerToPersoModel person = CustomerToPersonDAL.SelectByCustomerID(customer).Single();
            Assert.Equal((link, 2), (person.GCustomerToPersonTypeID, person.PersonTypeID));
            // Delete takes the customer Guid and removes that customer's links.
            CustomerToPersonDAL.Delete(customer);
            Assert.Empty(CustomerToPersonDAL.SelectByCustomerID(customer));
        }

        private static Guid NewVisitor(string code, Guid subDetail = default, bool active = true)
        {
            // With no sub-detail given, a fresh Guid that matches no sub-detail row is stored. The
            // name is "Visitor " plus the code, which a later test relies on when checking
            // VisitorName.
            return VizitorDAL.Insert(code, "Visitor " + code, subDetail == default ? Guid.NewGuid() : subDetail, "", "0912", "", "021", "Street", Guid.Empty, active);
        }

        [Fact]
        public void Visitor_routes_are_linked_and_removed()
        {
            Guid visitor = NewVisitor(Unique("V")), route = Guid.NewGuid();
            // The route Guid has no row behind it, so the link row is all this test needs.
            Guid link = VizitorToRouteDAL.Insert(route, visitor);
            Assert.Equal((link, route), VizitorToRouteDAL.SelectByVizitorID(visitor).Select(r => (r.GVizitorToRouteID, r.GRouteID)).Single());
            VizitorToRouteDAL.DeleteByVisitorID(visitor);
            Assert.Empty(VizitorToRouteDAL.SelectByVizitorID(visitor));
        }

        [Fact]
        public void Visitor_areas_insert_update_delete()
        {
            // Both arguments are plain ints with no rows behind them. The second is read back as
            // AreaGeographyID, and Update changes it from 11 to 12.
            int id = VizitorToAreaGeographyDAL.Insert(7, 11);
            Assert.Equal(11, VizitorToAreaGeographyDAL.Select(id).AreaGeographyID);
            VizitorToAreaGeographyDAL.Update(id, 7, 12);
            Assert.Contains(VizitorToAreaGeographyDAL.SelectAll(), a => a.VizitorToAreaGeographyID == id && a.AreaGeographyID == 12);
            VizitorToAreaGeographyDAL.Delete(id);
            Assert.Null(VizitorToAreaGeographyDAL.Select(id));
        }

        [Fact]
        public void Visitor_goods_are_listed_with_their_names()
        {
            Guid visitor = NewVisitor(Unique("V")), kala = Guid.NewGuid();
            // The goods row is seeded directly, so that the visitor's goods list can join its name
            // and unit.
            StandInFixture.Execute("INSERT INTO tblKala (GKalaID, KalaNo, KalaName, Vahed1) VALUES (@Kala, N'K1', N'Tea', N'Box')", ("@Kala", kala));
            Guid link = Visitor2KalaDAL.Insert(visitor, kala);
            Visitor2KalaModel goods = Visitor2KalaDAL.SelectByVizitorID(visitor).Single();
            Assert.Equal((link, "Tea", "Box"), (goods.GVisitor2KalaID, goods.KalaName, goods.Vahed1));
            int visitorId = VizitorDAL.Select(visitor).VisitorID;
            // SelectAll exposes int keys rather than Guids, so the visitor's int VisitorID is read
            // first to find this test's row.
            Assert.True(Visitor2KalaDAL.SelectAll().Single(v => v.VisitorID == visitorId).KalaID > 0);
            Visitor2KalaDAL.DeleteByVisitorID(visitor);
            Assert.Empty(Visitor2KalaDAL.SelectByVizitorID(visitor));
        }

        [Fact]
        public void Visitor_customers_and_a_customer_taken_by_a_visitor()
        {
            Guid visitor = NewVisitor(Unique("V"));
            string custNo = Code();
            Guid customer = NewCustomer(custNo, "Shop");
            // DuplicateCust is true only while the customer is linked to some visitor. Removing
            // the visitor's links makes it false again.
            Assert.False(VisitorToCustomerDAL.DuplicateCust(customer));
            VisitorToCustomerDAL.Insert(visitor, customer);
            Assert.True(VisitorToCustomerDAL.DuplicateCust(customer));
            Assert.Equal((custNo, "Shop"), VisitorToCustomerDAL.SelectByVizitorID(visitor).Select(c => (c.CustNo, c.CustName)).Single());
            int custId = TblCustomerDAL.Select(customer).CustomerID;
            // The int keys of both customer and visitor are read back so the row can be matched in
            // the full list.
            Assert.Contains(VisitorToCustomerDAL.SelectAll(), c => c.CustomerID == custId && c.VisitorID == VizitorDAL.Select(visitor).VisitorID);
            VisitorToCustomerDAL.DeleteByVisitorID(visitor);
            Assert.False(VisitorToCustomerDAL.DuplicateCust(customer));
        }

        [Fact]
        public void Visitor_commission_rates()
        {
            Guid visitor = NewVisitor(Unique("V"));
            VizitorPursantDetailDAL.Insert(visitor, "1403/01/01", 2.5m);
            VizitorPursantDetailModel rate = VizitorPursantDetailDAL.SelectByVizitorID(visitor).Single();
            Assert.Equal(2.5m, rate.DarsadPursant);
            Assert.Contains(VizitorPursantDetailDAL.SelectAll(), r => r.GVizitorPursantDetailID == rate.GVizitorPursantDetailID);

            // The fixture's Execute returns the query's value, which is cast to the int key that
            // Update, Select and Delete take.
            int id = (int)StandInFixture.Execute("SELECT VizitorPursantDetailID FROM VizitorPursantDetail WHERE GVizitorPursantDetailID = @Id", ("@Id", rate.GVizitorPursantDetailID));
            // Update names the visitor by its int key; the row keeps the visitor's Guid.
            Guid other = NewVisitor(Unique("V"));
            VizitorPursantDetailDAL.Update(id, VizitorDAL.Select(other).VisitorID, "1403/07/01", 3m);
            // Select reads the row three times so that visitor Guid, start date and rate are
            // compared in one tuple.
            Assert.Equal((other, "1403/07/01", 3m), (VizitorPursantDetailDAL.Select(id).GVisitorID, VizitorPursantDetailDAL.Select(id).StartDate, VizitorPursantDetailDAL.Select(id).DarsadPursant));
            VizitorPursantDetailDAL.Delete(id);
            Assert.Null(VizitorPursantDetailDAL.Select(id));

            VizitorPursantDetailDAL.Insert(visitor, "1404/01/01", 1m);
            // DeleteByVisitorID removes every rate row of the visitor; here that is the one added
            // just above.
            VizitorPursantDetailDAL.DeleteByVisitorID(visitor);
            Assert.Empty(VizitorPursantDetailDAL.SelectByVizitorID(visitor));
        }

        [Fact]
        public void Visitor_insert_select_update_delete()
        {
            Guid detail = Guid.NewGuid(), subDetail = NewSubDetail(detail, Code(), "Visitor ledger");
            string code = Unique("V");
            Guid visitor = NewVisitor(code, subDetail);
            VizitorModel model = VizitorDAL.Select(visitor);
            Assert.Equal((code, subDetail, true), (model.VizitorCode, model.GSubDetailID, model.Active));
            // The visitor is found through its sub-detail, and SelectAll(detail) reaches it
            // through that sub-detail's group.
            Assert.Equal(visitor, VizitorDAL.SelectBySubDetailID(subDetail).GVisitorID);
            Assert.Equal(visitor, VizitorDAL.SelectAll(detail).Single().GVisitorID);
            Assert.Contains(VizitorDAL.SelectAll(), v => v.GVisitorID == visitor);
            // Guid.Empty skips the user filter. A user granted this group sees the visitor, and a
            // user granted another group sees none.
            Assert.Equal(visitor, VizitorDAL.SelectAllWithSubDetail(detail, Guid.Empty).Single().GVisitorID);
            Assert.Equal(visitor, VizitorDAL.SelectAllWithSubDetail(detail, NewUser(detail)).Single().GVisitorID);
            Assert.Empty(VizitorDAL.SelectAllWithSubDetail(detail, NewUser(Guid.NewGuid())));

            // The arguments are key, code, name, sub-detail, five text fields, and the active
            // flag, which is set to false here.
            VizitorDAL.Update(visitor, code, "Renamed", subDetail, "", "", "", "", "", false);
            Assert.Equal(("Renamed", false), (VizitorDAL.Select(visitor).VizitorName, VizitorDAL.Select(visitor).Active));
            VizitorDAL.Delete(visitor);
            Assert.Null(VizitorDAL.Select(visitor));
            // After Delete, the lookup by sub-detail also gives null.
            Assert.Null(VizitorDAL.SelectBySubDetailID(subDetail));
        }

        [Fact]
        public void Visitor_code_rules()
        {
            string code = Unique("V");
            Guid visitor = NewVisitor(code);
            // With Guid.Empty excluded, the code counts as taken. Excluding the visitor that owns
            // the code makes it free.
            Assert.True(VizitorDAL.TekrarVisitor(Guid.Empty, code));
            Assert.False(VizitorDAL.TekrarVisitor(visitor, code));
            // RecordCanDelete is false when the named table and column hold the value, and true
            // for a Guid held by no row.
            Assert.False(VizitorDAL.RecordCanDelete("Vizitor", "GVisitorID", visitor));
            Assert.True(VizitorDAL.RecordCanDelete("Vizitor", "GVisitorID", Guid.NewGuid()));

            // The next code of a range counts visitor and sub-detail codes; a full range gives "".
            string min = "97" + new Random().Next(10000, 99999) + "00";
            // The range is the first seven characters with "00" to "99". For example, Next giving
            // 12345 yields min 971234500 and max 971234599.
            string max = min.Substring(0, 7) + "99";
            DetailGroupModel group = new DetailGroupModel { MinSubDetailCode = min, MaxSubDetailCode = max };
            // An unused range gives its minimum. After visitor ...41 and sub-detail ...07, the
            // next code is the larger plus one, ...42. Once max itself is used, the result is "".
            Assert.Equal(min, VizitorDAL.SelectNewCode(group));
            NewVisitor(min.Substring(0, 7) + "41");
            NewSubDetail(Guid.NewGuid(), min.Substring(0, 7) + "07", "S");
            Assert.Equal(min.Substring(0, 7) + "42", VizitorDAL.SelectNewCode(group));
            NewVisitor(max);
            Assert.Equal("", VizitorDAL.SelectNewCode(group));
        }

        [Fact]
        public void Visitors_are_upserted_and_copied_and_listed_for_sync()
        {
            Guid detail = Guid.NewGuid(), subDetail = NewSubDetail(detail, Code(), "S");
            Guid gVisitor = Guid.NewGuid();
            // Insert_Update with the same Guid twice leaves one visitor, carrying the second name.
            VizitorDAL.Insert_Update(gVisitor, "U1", "First", subDetail, "", "", "", "", "");
            VizitorDAL.Insert_Update(gVisitor, "U1", "Second", subDetail, "", "", "", "", "");
            Assert.Equal("Second", VizitorDAL.SelectAll(detail).Single().VizitorName);

            VizitorModel other = new VizitorModel { GVisitorID = Guid.NewGuid(), VizitorCode = "U2", VizitorName = "Other", GSubDetailID = subDetail, Vasighe = "", Mobile = "", Fax = "", Phone = "", Address = "", Active = false };
            VizitorModel renamed = VizitorDAL.Select(gVisitor);
            renamed.VizitorName = "Third";
            // The list call updates the existing visitor and adds the new one. SelectAll(detail)
            // returns them in insertion order.
            VizitorDAL.InsertUpdate(new List<VizitorModel> { renamed, other });
            Assert.Equal(new[] { "Third", "Other" }, VizitorDAL.SelectAll(detail).Select(v => v.VizitorName));

            // Copying to another database adds only visitors it lacks.
            VizitorDAL.InsertToOtherDB(new List<VizitorModel> { renamed }, OtherDatabase);
            // The first copy already put this visitor into the other database, so the second copy
            // keeps "Third" there and adds only the other visitor, with its inactive flag.
            renamed.VizitorName = "Changed";
            VizitorDAL.InsertToOtherDB(new List<VizitorModel> { renamed, other }, OtherDatabase);
            Assert.Equal(("Third", false), (VizitorDAL.Select(gVisitor, DatabaseName: "Area7Copy").VizitorName, VizitorDAL.Select(other.GVisitorID, DatabaseName: "Area7Copy").Active));

            // Only active visitors changed since the moment are synced.
            StandInFixture.Execute("INSERT INTO SyncLastUpdate (GOperId, LastUpdatedDate) VALUES (@A, @Now), (@B, @Now)", ("@A", gVisitor), ("@B", other.GVisitorID), ("@Now", DateTime.Now));
            // One minute earlier returns the active visitor but not the inactive one. One minute
            // ahead returns neither, and null returns all changes.
            List<VizitorModel> synced = VizitorDAL.SelectAllForSync(DateTime.Now.AddMinutes(-1).ToString("yyyy-MM-dd HH:mm:ss"));
            Assert.Contains(synced, v => v.GVisitorID == gVisitor);
            Assert.DoesNotContain(synced, v => v.GVisitorID == other.GVisitorID);
            Assert.DoesNotContain(VizitorDAL.SelectAllForSync(DateTime.Now.AddMinutes(1).ToString("yyyy-MM-dd HH:mm:ss")), v => v.GVisitorID == gVisitor);
            // No moment means every change.
            Assert.Contains(VizitorDAL.SelectAllForSync(null), v => v.GVisitorID == gVisitor);
        }

        private static LoyalKardexModel NewLoyalRow(Guid card, Guid eshterakType, Guid oper, int year, string calcDate = null)
        {
            // CalcDate is left null unless given. The amounts are consistent, with 1500 loyal plus
            // 200 wallet giving a total of 1700.
            return new LoyalKardexModel
            {
                CustomerLoyalCardID = card, GEshterakTypeId = eshterakType, FinancialYear = year, LoyalKardexStatusCode = 1, KalaBonusTypeCode = 1,
                FromDate = "1403/01/01", ToDate = "1403/12/29", OperDate = "1403/02/01", CalcDate = calcDate, OperTime = "10:00", OperKindCode = 1, GOperID = oper,
                LoyalCount = 3, LoyalPriceVarede = 1500m, WalletPriceVarede = 200m, TotalPrice = 1700m
            };
        }

        [Fact]
        public void Loyal_kardex_rows_of_a_customer_club_card()
        {
            // The card number must be unique. The second NewCustomerToClub call adds the same
            // customer again, and the card's Guid is then read by raw SQL.
            Guid customer = NewCustomer(Code(), "Club", cardNo: Unique("K"));
            TblCustomerDAL.NewCustomerToClub(customer);
            TblCustomerDAL.NewCustomerToClub(customer);
            Guid card = (Guid)StandInFixture.Execute("SELECT CustomerLoyalCardID FROM CustomerLoyalCard WHERE GCustomerID = @C", ("@C", customer));
            Guid type = Guid.NewGuid(), oper = Guid.NewGuid();
            // The subscription type row is seeded so its name can be joined onto kardex rows.
            StandInFixture.Execute("INSERT INTO EshterakType (GEshterakTypeId, EshterakTypeCode, EshterakTypeName) VALUES (@T, N'G', N'Gold')", ("@T", type));

            LoyalKardexModel row = NewLoyalRow(card, type, oper, 1403);
            Guid id = LoyalKardexDAL.Insert(row);
            // Insert writes "" into the passed model's null CalcDate, so the caller's object is
            // changed.
            Assert.Equal("", row.CalcDate);
            LoyalKardexModel stored = LoyalKardexDAL.Select(id);
            // Status and bonus-type codes of 1 come back as stored display names. ExpireDate,
            // never set, reads back as "".
            Assert.Equal(("Gold", "فعال", "کالا", 1700m, ""), (stored.EshterakTypeName, stored.LoyalKardexStatusName, stored.KalaBonusTypeName, stored.TotalPrice, stored.ExpireDate));
            // The second argument is compared with the operation kind. Kind 1 finds the row with
            // its card number filled in, while kind 2 gives a model with an empty key rather than
            // null.
            Assert.NotEmpty(LoyalKardexDAL.SelectByGOperID(oper, 1, 1403).LoyalCardNo);
            Assert.Equal(Guid.Empty, LoyalKardexDAL.SelectByGOperID(oper, 2, 1403).GLoyalKardexID);

            stored.LoyalKardexStatusCode = 2;
            // UpdateStatus writes only what the status code needs; the next check reads the code
            // back as 2.
            LoyalKardexDAL.UpdateStatus(stored);
            Assert.Equal(2, LoyalKardexDAL.Select(id).LoyalKardexStatusCode);

            string calc = Unique("D");
            // InsertList reports success with true. Both rows share one calc text but sit in
            // different years, so the first row plus one list row give two rows in the first year.
            Assert.True(LoyalKardexDAL.InsertList(new List<LoyalKardexModel> { NewLoyalRow(card, type, Guid.NewGuid(), 1403, calc), NewLoyalRow(card, type, Guid.NewGuid(), 1404, calc) }));
            Assert.Equal(2, LoyalKardexDAL.SelectAll(customer, 1403).Count);
            Assert.Single(LoyalKardexDAL.SelectAll(customer, 1404));
            Assert.Contains(LoyalKardexDAL.SelectAllByDataSet().Tables[0].Rows.Cast<System.Data.DataRow>(), r => (Guid)r["GLoyalKardexID"] == id);
            // Deleting by calc text removes both list rows and leaves only the first row in its
            // year.
            LoyalKardexDAL.DeleteByCalcDate(calc);
            Assert.Single(LoyalKardexDAL.SelectAll(customer, 1403));

            // Delete removes only the operation's rows on that card in that year.
            LoyalKardexDAL.DeleteByGOperID(oper, 1, 1403, Guid.NewGuid());
            // The year does not match here, and the card did not match in the call above, so the
            // row survives both; only the exact operation, kind, year and card remove it.
            LoyalKardexDAL.DeleteByGOperID(oper, 1, 1404, card);
            Assert.NotNull(LoyalKardexDAL.Select(id));
            LoyalKardexDAL.DeleteByGOperID(oper, 1, 1403, card);
            Assert.Null(LoyalKardexDAL.Select(id));
        }

        [Fact]
        public void Loyal_goods_bonus_insert_update_delete()
        {
            Guid kardex = Guid.NewGuid();
            // The kardex Guid has no row behind it. GKalaId is unset and reads back as Guid.Empty.
            Guid id = LoyalKalaBonusDAL.Insert(new LoyalKalaBonusModel { GLoyalKardexId = kardex, KalaPercent = 12.5m, KalaPrice = 3000m });
            LoyalKalaBonusModel bonus = LoyalKalaBonusDAL.Select(id);
            Assert.Equal((kardex, Guid.Empty, 12.5m), (bonus.GLoyalKardexId, bonus.GKalaId, bonus.KalaPercent));
            bonus.GKalaId = Guid.NewGuid();
            bonus.KalaPrice = 10m;
            LoyalKalaBonusDAL.Update(bonus);
            Assert.Equal(10m, LoyalKalaBonusDAL.Select(id).KalaPrice);
            Assert.Contains(LoyalKalaBonusDAL.SelectAll(), b => b.LoyalKalaBonusId == id && b.GKalaId == bonus.GKalaId);
            Assert.Contains(LoyalKalaBonusDAL.SelectAllByDataSet().Tables[0].Rows.Cast<System.Data.DataRow>(), r => (Guid)r["LoyalKalaBonusId"] == id);
            LoyalKalaBonusDAL.Delete(id);
            Assert.Null(LoyalKalaBonusDAL.Select(id));
        }

        [Fact]
        public void Gift_kardex_of_an_operation_and_later_use_of_its_cards()
        {
            Guid card = Guid.NewGuid(), issue = Guid.NewGuid(), use = Guid.NewGuid();
            string cardNo = Unique("G");
            // The card is seeded directly, so its number can be joined onto the kardex rows of the
            // issuing operation.
            StandInFixture.Execute("INSERT INTO CustomerGiftCard (CustomerGiftCardID, GiftCardNo, CreatedDate) VALUES (@Card, @No, N'1403/01/01')", ("@Card", card), ("@No", cardNo));
            Guid id = GiftKardexDAL.Insert(new GiftKardexModel { CustomerGiftCardID = card, OperDate = "1403/01/01", OperKindCode = 1, GOperID = issue, Varede = 5, GiftUnitPrice = 100000m });
            GiftKardexModel row = GiftKardexDAL.Select(id);
            // OperTime and GEshterakTypeId were not set, and read back as "" and Guid.Empty.
            Assert.Equal((5, 100000m, "", Guid.Empty), (row.Varede, row.GiftUnitPrice, row.OperTime, row.GEshterakTypeId));
            Assert.Equal(cardNo, GiftKardexDAL.SelectAllByGOperID(issue, 1).Single().GiftCardNo);
            // With only the issuing row on the card, there is no next operation. A kind-2 row from
            // another operation on the same card makes it true.
            Assert.False(GiftKardexDAL.HaveNextOperation(issue, 1));

            GiftKardexDAL.Insert(new GiftKardexModel { CustomerGiftCardID = card, OperKindCode = 2, GOperID = use, Sadere = 1, GiftUnitPrice = 100000m });
            Assert.True(GiftKardexDAL.HaveNextOperation(issue, 1));
            Assert.Equal(2, GiftKardexDAL.SelectAll(card).Count);
            Assert.Contains(GiftKardexDAL.SelectAllByDataSet().Tables[0].Rows.Cast<System.Data.DataRow>(), r => (Guid)r["GGiftKardexID"] == id);

            // Deleting by the later operation's Guid removes only its row, leaving the issuing row
            // on the card.
            GiftKardexDAL.DeleteByGOperID(use);
            Assert.Single(GiftKardexDAL.SelectAll(card));
            // After this call, nothing is listed for the issuing operation.
            GiftKardexDAL.DeleteCustomerGiftCardByGOperID(issue);
            Assert.Empty(GiftKardexDAL.SelectAllByGOperID(issue, 1));
        }

        [Fact]
        public void Customer_kardex_keeps_each_saved_state()
        {
            string custNo = Code();
            Guid customer = NewCustomer(custNo, "Before");
            TblCustomerModel model = TblCustomerDAL.Select(customer);
            model.CreatedBy = "creator";
            model.LastUpdatedBy = "editor";
            // Each Insert appends a snapshot of the model as it stands, including the creator and
            // editor set just above.
            CustomerKardexDAL.Insert(model);
            model.CustName = "After";
            model.CardNo = "";
            // The second snapshot does not overwrite the first. Sorting by key gives the names in
            // save order.
            CustomerKardexDAL.Insert(model);
            List<CustomerKardexModel> history = CustomerKardexDAL.SelectAll(customer);
            Assert.Equal(new[] { "Before", "After" }, history.OrderBy(k => k.CustomerKardexID).Select(k => k.CustName));
            // Every snapshot keeps the customer's number and int key, and carries today's date as
            // its RegisterDate.
            Assert.All(history, k => Assert.Equal((custNo, model.CustomerID, DateTime.Today), (k.CustNo, k.CustomerID, k.RegisterDate.Date)));
        }

        [Fact]
        public void Customer_insert_select_update_delete()
        {
            // Province, city and subscription type are created first so that Select can return
            // their names through joins.
            Guid province = ProvinceDAL.Insert(Unique("Province "), "", Guid.Empty);
            Guid city = CitiesDAL.Insert(province, "Shahr", "City", "021", Guid.Empty);
            Guid type = Guid.NewGuid(), detail = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO EshterakType (GEshterakTypeId, EshterakTypeCode, EshterakTypeName) VALUES (@T, N'S', N'Silver')", ("@T", type));
            Guid subDetail = NewSubDetail(detail, Code(), "Ledger");
            string custNo = Code(), mobile = Unique("09"), card = Unique("K");
            Guid user = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO TUA_User (GuCode, uName) VALUES (@User, N'Owner')", ("@User", user));
            // This overload adds the trailing arguments that NewCustomer leaves out; the tuples
            // below read back the birth date, visit period, card number and the two type codes.
            Guid customer = TblCustomerDAL.Insert(custNo, "Mr", "Ali", null, "Street", "021", null, null, "0912", mobile, null, null, "", subDetail, "1", 2, "0001.00",
                5m, 1m, "Co", "E1", "R1", "P1", province, city, "a@b.c", "", "", "021", 7m, "", 1, 0, 3, true, false, true, false, Guid.Empty, 1,
                "creator", "1403/01/02", "", "", Guid.Empty, Guid.Empty, user.ToString(), "N1", Guid.Empty, type, Guid.Empty, Guid.Empty, "1370/05/06", 14, card, 1, 2);

            TblCustomerModel model = TblCustomerDAL.Select(customer);
            // GDetailID is the group of the sub-detail passed, and CustomerName reads back as
            // empty text.
            Assert.Equal((custNo, "Ali", "", "Shahr", "Silver", detail, subDetail, (byte)3, true, 14), (model.CustNo, model.CustName, model.CustomerName, model.CityName, model.EshterakTypeName, model.GDetailID, model.GSubDetailID, model.Ranking, model.CallWithFax, model.VisitPriod));
            // UserName is resolved from the user row whose Guid was passed as text, and
            // RegisterDate is today.
            Assert.Equal(("1370/05/06", (byte)1, (byte)2, 7m, DateTime.Today, "Owner"), (model.BirthDate, model.CustomerTypeCode, model.CustomerTaxType, model.CreditChkd, model.RegisterDate.Date, model.UserName));
            // Status "1" is the default filter of Select; "3" matches any status.
            Assert.Null(TblCustomerDAL.Select(customer, "2"));
            // The mobile number is looked up with status "1" by default, and a status of "2" does
            // not find it.
            Assert.NotNull(TblCustomerDAL.Select(customer, "3"));
            Assert.Equal(customer, TblCustomerDAL.SelectByCustNo(custNo).GCustomerID);
            Assert.Equal(customer, TblCustomerDAL.SelectByMobile(mobile).GCustomerID);
            Assert.Null(TblCustomerDAL.SelectByMobile(mobile, "2"));
            Assert.Equal(customer, TblCustomerDAL.SelectByCardNo(card).GCustomerID);
            Assert.Equal(customer, TblCustomerDAL.SelectByGSubDetailID(subDetail).GCustomerID);
            Assert.Equal(customer, TblCustomerDAL.SelectAllBySubDetailID(subDetail).Single().GCustomerID);
            // The data set names the customer number column "Code".
            Assert.Equal(custNo, TblCustomerDAL.SelectDataSetByGSubDetailID(subDetail).Tables[0].Rows[0]["Code"]);

            // Update sets status "2", so the next Select must ask for "2". Update takes no birth
            // date or card number, and after it they read back empty.
            TblCustomerDAL.Update(customer, custNo, "Ms", "Sara", "Shop", "Street 2", "021", "", "", mobile, "", "", "", "", subDetail, "2", 1, "0001.00", 5m, 1m, "Co",
                "E1", "R1", "P1", province, city, "", "", "", "021", 0m, "", 1, 0, 0, false, false, false, false, Guid.Empty, 1, "creator", "1403/01/02", "editor",
                "1403/02/02", Guid.Empty, Guid.Empty, "", "N1", Guid.Empty, Guid.Empty, Guid.Empty);
            model = TblCustomerDAL.Select(customer, "2");
            Assert.Equal(("Sara", "Shop", "", "", Guid.Empty), (model.CustName, model.CustomerName, model.BirthDate, model.CardNo, model.GEshterakTypeID));

            // With status "3", the null result shows the row is gone in every status.
            TblCustomerDAL.Delete(customer, Guid.NewGuid());
            Assert.Null(TblCustomerDAL.Select(customer, "3"));
            Guid other = NewCustomer(Code(), "Other", subDetail);
            // Deleting by sub-detail removes a customer added on the same ledger.
            TblCustomerDAL.DeleteBySubDetailID(subDetail);
            Assert.Null(TblCustomerDAL.Select(other, "3"));
        }

        [Fact]
        public void Customer_duplicate_checks_exclude_the_customer_itself()
        {
            string custNo = Code(), name = Unique("Ali Reza ");
            Guid customer = NewCustomer(custNo, name);
            TblCustomerModel model = TblCustomerDAL.Select(customer);
            // Each duplicate check is true when another customer holds the value and false when
            // the only holder is the customer excluded.
            Assert.True(TblCustomerDAL.TekrarCustomerCode(Guid.NewGuid(), custNo));
            Assert.False(TblCustomerDAL.TekrarCustomerCode(customer, custNo));
            Assert.True(TblCustomerDAL.SelectByNationalId(Guid.NewGuid(), model.NationalID));
            Assert.False(TblCustomerDAL.SelectByNationalId(customer, model.NationalID));
            Assert.True(TblCustomerDAL.SelectByEconomNo(Guid.NewGuid(), model.EconomNo));
            Assert.False(TblCustomerDAL.SelectByEconomNo(customer, model.EconomNo));
            Assert.False(TblCustomerDAL.recordCanDelete("tblCustomer", "CustNo", custNo));
            // recordCanDelete is false for an existing number and true for a null value.
            Assert.True(TblCustomerDAL.recordCanDelete("tblCustomer", "CustNo", null));

            // Names match with spaces removed, against customers and against sub-details without a customer.
            Guid subDetail = NewSubDetail(Guid.NewGuid(), Code(), name + "x");
            // The sub-detail's name has no customer. The spaceless name plus "x" still matches it,
            // and excluding that sub-detail makes the check false.
            Assert.True(TblCustomerDAL.SelectByName(name.Replace(" ", "") + "x", Guid.NewGuid()));
            Assert.False(TblCustomerDAL.SelectByName(name + "x", subDetail));
            Guid customerLedger = NewSubDetail(Guid.NewGuid(), Code(), "ledger");
            // Moving the customer onto its own ledger lets the next checks exclude the customer
            // through that sub-detail.
            StandInFixture.Execute("UPDATE tblCustomer SET GSubDetailID = @S WHERE GCustomerID = @C", ("@S", customerLedger), ("@C", customer));
            // A leading space still matches the customer's name, since spaces are removed before
            // comparing.
            Assert.True(TblCustomerDAL.SelectByName(" " + name, Guid.NewGuid()));
            Assert.False(TblCustomerDAL.SelectByName(name, customerLedger));
        }

        [Fact]
        public void Customer_numbers_follow_the_largest_used()
        {
            // These jobs cast every customer number and sub-detail code to a number, as the program makes them; other
            // areas' tests keep text codes in the test database, so the numbers are taken in a database of their own.
            const string db = "Area7Copy";
            // The largest number in Area7Copy plus one, padded to at least four digits. For
            // example, "0041" would be followed by "0042", while 11-digit codes are not changed by
            // the padding.
            string next = TblCustomerDAL.SelectNewCode(DatabaseName: db);
            NewCustomer(next, "Numbered", databaseName: db);
            Assert.Equal((long.Parse(next) + 1).ToString().PadLeft(4, '0'), TblCustomerDAL.SelectNewCode(DatabaseName: db));

            // The prefix is "8" and six digits, so the range runs from prefix plus "000" to prefix
            // plus "999".
            string prefix = "8" + new Random().Next(100000, 999999);
            DetailGroupModel group = new DetailGroupModel { MinSubDetailCode = prefix + "000", MaxSubDetailCode = prefix + "999" };
            // An unused range gives its minimum. Customer 005 and sub-detail 010 make the next
            // 011, and once 999 is used the result is "".
            Assert.Equal(prefix + "000", TblCustomerDAL.MaxCustomerNo(group, DatabaseName: db));
            NewCustomer(prefix + "005", "In range", databaseName: db);
            NewSubDetail(Guid.NewGuid(), prefix + "010", "In range", db);
            Assert.Equal(prefix + "011", TblCustomerDAL.MaxCustomerNo(group, DatabaseName: db));
            NewCustomer(prefix + "999", "Last", databaseName: db);
            Assert.Equal("", TblCustomerDAL.MaxCustomerNo(group, DatabaseName: db));

            // Subscription numbers: digits without the dot, and the largest four-digit prefix.
            string eshterak = TblCustomerDAL.GetNextEshterakNo(DatabaseName: db);
            // The next subscription number is all digits; it is stored on a fresh customer in
            // Area7Copy.
            Guid customer = NewCustomer(Code(), "Subscriber", databaseName: db);
            Execute(db, "UPDATE tblCustomer SET EshterakNo = @E WHERE GCustomerID = @C", ("@E", eshterak), ("@C", customer));
            // An empty number counts as 0.
            Execute(db, "UPDATE tblCustomer SET EshterakNo = N'' WHERE GCustomerID = @C", ("@C", NewCustomer(Code(), "No subscription", databaseName: db)));
            // An empty number counts as 0, so the next value is the stored one plus one, padded to
            // six digits. For example, "000123" leads to "000124".
            Assert.Equal((long.Parse(eshterak) + 1).ToString().PadLeft(6, '0'), TblCustomerDAL.GetNextEshterakNo(DatabaseName: db));
            // A stored "9999.50" has the four-digit prefix 9999, so the next is 10000. By default
            // it is shown with ".00"; with "lead" it is shown without.
            Execute(db, "UPDATE tblCustomer SET EshterakNo = N'9999.50' WHERE GCustomerID = @C", ("@C", customer));
            Assert.Equal("10000.00", TblCustomerDAL.SelectNextCustomer(DatabaseName: db).EshterakNo);
            Assert.Equal("10000", TblCustomerDAL.SelectNextCustomer("lead", DatabaseName: db).EshterakNo);
            // Clears the number again, because Area7Copy keeps its rows and 9999.50 would
            // otherwise drive later runs.
            Execute(db, "UPDATE tblCustomer SET EshterakNo = NULL WHERE GCustomerID = @C", ("@C", customer));
        }

        [Fact]
        public void Customer_groups_and_sale_documents()
        {
            Guid customer = NewCustomer(Code(), "Grouped"), group = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO CustomerGroup (GCustomerGroupID, CustomerGroupName) VALUES (@G, N'Wholesale')", ("@G", group));
            // The group check is false until a link exists. While linked, Select shows the group's
            // name, and deleting the link makes the check false again.
            Assert.False(TblCustomerDAL.SelectCustomerGroupByCustomerID(customer));
            TblCustomerDAL.InsertCustomerGroup(customer, group);
            Assert.True(TblCustomerDAL.SelectCustomerGroupByCustomerID(customer));
            Assert.Equal("Wholesale", TblCustomerDAL.Select(customer).CustomerGroupName);
            TblCustomerDAL.DeleteCustomerGroup(customer);
            Assert.False(TblCustomerDAL.SelectCustomerGroupByCustomerID(customer));

            // The flag must match IsPersonal of a PreFactorMaster row for the customer. The seeded
            // row has IsPersonal 1, so true finds it and false does not.
            Assert.False(TblCustomerDAL.SelectSaleFactor(customer, false));
            StandInFixture.Execute("INSERT INTO PreFactorMaster (GCustomerID, IsPersonal) VALUES (@C, 1)", ("@C", customer));
            Assert.True(TblCustomerDAL.SelectSaleFactor(customer, true));
            Assert.False(TblCustomerDAL.SelectSaleFactor(customer, false));
        }

        [Fact]
        public void Customers_of_a_ledger_group_with_visitor_and_addresses()
        {
            Guid detail = Guid.NewGuid();
            // Both sub-details share one new group. The shop has type 1 and the person type 2.
            Guid shop = NewCustomer(Code(), "Shop", NewSubDetail(detail, Code(), "Shop"), custTypeCode: 1);
            Guid person = NewCustomer(Code(), "Person", NewSubDetail(detail, Code(), "Person"), custTypeCode: 2);
            Guid visitor = NewVisitor(Code());
            VisitorToCustomerDAL.Insert(visitor, shop);
            // The extra address row shows up on the shop as Address2 and Address3, and Address4 is
            // empty.
            StandInFixture.Execute("INSERT INTO CustomerAddress (GCustomerID, Address1, Address2) VALUES (@C, N'Second', N'Third')", ("@C", shop));

            Guid clerk = NewUser(detail);
            // Guid.Empty (no user filter) and a user granted the group must give the same two
            // customers.
            foreach (Guid user in new[] { Guid.Empty, clerk })
            {
                List<TblCustomerModel> all = TblCustomerDAL.SelectAllWithSubDetail(detail, user);
                TblCustomerModel model = all.Single(c => c.GCustomerID == shop);
                // VisitorName is the linked visitor's name, which NewVisitor builds from its code.
                Assert.Equal((2, "Visitor " + VizitorDAL.Select(visitor).VizitorCode, "Second", "Third", ""), (all.Count, model.VisitorName, model.Address2, model.Address3, model.Address4));
            }
            // Type 2 returns the person and leaves out the shop. Type 3 still returns the type-1
            // shop with its extra address.
            List<TblCustomerModel> byType = TblCustomerDAL.SelectAllByCustTypeCode(clerk, 2);
            Assert.Contains(byType, c => c.GCustomerID == person);
            Assert.DoesNotContain(byType, c => c.GCustomerID == shop);
            Assert.Equal("Second", TblCustomerDAL.SelectAllByCustTypeCode(clerk, 3).Single(c => c.GCustomerID == shop).Address2);
        }

        [Fact]
        public void Customer_balances_select_debtors_and_creditors()
        {
            Guid detail = Guid.NewGuid(), user = NewUser(detail), account = Guid.NewGuid(), entezam = Guid.NewGuid();
            OrganDescModel organ = OrganDescDAL.Select();
            // All three organ accounts are set to one fresh account, so the 900 credit on it is
            // kept apart from the customer balances below.
            organ.GEntezamAccID = organ.GBenefitAccID = organ.GResponseAccID = entezam;
            OrganDescDAL.Update(organ);
            Guid debtorLedger = NewSubDetail(detail, Code(), "D"), creditorLedger = NewSubDetail(detail, Code(), "C");
            Guid debtor = NewCustomer(Code(), "Debtor", debtorLedger), creditor = NewCustomer(Code(), "Creditor", creditorLedger);
            Guid sanad = Guid.NewGuid();
            int year = 1300 + new Random().Next(0, 50);
            // The year is random between 1300 and 1349, which keeps this test's document lines
            // apart. The debtor has 500 debit on the plain account, and the creditor has 800 and
            // 100 credit, the 100 held through GSubDetailID5.
            StandInFixture.Execute(@"INSERT INTO tblSanad (GSanadID, FinancialYear) VALUES (@S, @Y)
INSERT INTO tblSanadrad (GSanadID, GAccID, Debit, Credit, GSubDetailID) VALUES (@S, @A, 500, 0, @D), (@S, @A, 0, 800, @C), (@S, @E, 0, 900, @D)
INSERT INTO tblSanadrad (GSanadID, GAccID, Debit, Credit, GSubDetailID5) VALUES (@S, @A, 0, 100, @C)",
                ("@S", sanad), ("@Y", year), ("@A", account), ("@E", entezam), ("@D", debtorLedger), ("@C", creditorLedger));

            // Without a year, the list shows the debtor's Debit as 0.
            Assert.Equal(0m, TblCustomerDAL.SelectAll(user).Single(c => c.GCustomerID == debtor).Debit);
            // Kind 1 lists only the debtor, with 500. The 900 credit on the organ account does not
            // reduce it.
            TblCustomerModel due = TblCustomerDAL.SelectAll(user, "3", 1, year).Single();
            Assert.Equal((debtor, 500m), (due.GCustomerID, due.Debit));
            // Kind 2 lists the creditor once per ledger column, with 800 and 100, and the amount
            // is carried in Debit.
            List<TblCustomerModel> owed = TblCustomerDAL.SelectAll(user, "3", 2, year);
            Assert.Equal(new[] { 800m, 100m }.OrderBy(d => d), owed.Where(c => c.GCustomerID == creditor).Select(c => c.Debit).OrderBy(d => d));
            // The customers have status "1", so status "2" lists no one.
            Assert.Empty(TblCustomerDAL.SelectAll(user, "2", 1, year));
        }

        [Fact]
        public void Customers_are_marked_for_transfer_and_copied()
        {
            Guid branch = Guid.NewGuid();
            TblCustomerModel customer = TblCustomerDAL.Select(NewCustomer(Code(), "Transfer"));
            // The branch link makes the customer eligible for transfer and supplies its GBranchID.
            StandInFixture.Execute("INSERT INTO Customer2Branch (GCustomerID, GBranchID) VALUES (@C, @B)", ("@C", customer.GCustomerID), ("@B", branch));
            Assert.Equal(branch, TblCustomerDAL.SelectAllForTransfer().Single(c => c.GCustomerID == customer.GCustomerID).GBranchID);
            // A sent status of 1 removes the customer from the transfer list, and 0 puts it back.
            TblCustomerDAL.UpdateSentStatus(customer, 1);
            Assert.DoesNotContain(TblCustomerDAL.SelectAllForTransfer(), c => c.GCustomerID == customer.GCustomerID);
            TblCustomerDAL.UpdateSentStatus(customer, 0);
            Assert.Contains(TblCustomerDAL.SelectAllForTransfer(), c => c.GCustomerID == customer.GCustomerID);

            // Insert_Update marks a new row 4 and an updated row 5, so neither is listed for transfer.
            customer.LastUpdatedBy = customer.CreatedBy = "";
            // Insert_Update on an existing Guid updates it with status 5. A new Guid and number
            // below insert a row with status 4.
            customer.CustName = "Updated";
            TblCustomerDAL.Insert_Update(customer);
            TblCustomerModel copy = TblCustomerDAL.Select(customer.GCustomerID);
            Assert.Equal(("Updated", 5), (copy.CustName, copy.SentStatusCode));
            // The new Guid and new number make Insert_Update add a row.
            copy.GCustomerID = Guid.NewGuid();
            copy.CustNo = Code();
            copy.LastUpdatedBy = copy.CreatedBy = "";
            TblCustomerDAL.Insert_Update(copy);
            Assert.Equal(4, TblCustomerDAL.Select(copy.GCustomerID).SentStatusCode);
            Assert.DoesNotContain(TblCustomerDAL.SelectAllForTransfer(), c => c.GCustomerID == copy.GCustomerID);

            // Copying to another database updates only the number and name of a customer it has.
            copy = TblCustomerDAL.Select(copy.GCustomerID);
            // The row is read back first so that its stored values are copied.
            copy.LastUpdatedBy = copy.CreatedBy = "";
            TblCustomerDAL.InsertToOtherDB(new List<TblCustomerModel> { copy }, OtherDatabase);
            copy.CustName = "Copied";
            copy.Address = "Not copied";
            TblCustomerDAL.InsertToOtherDB(new List<TblCustomerModel> { copy }, OtherDatabase);
            TblCustomerModel copied = TblCustomerDAL.Select(copy.GCustomerID, DatabaseName: "Area7Copy");
            // The second copy changed the name but kept the address from NewCustomer, and the
            // number is unchanged.
            Assert.Equal(("Copied", "Street 1", copy.CustNo), (copied.CustName, copied.Address, copied.CustNo));
        }

        [Fact]
        public void Customers_changed_since_a_moment_come_in_pages_of_a_hundred()
        {
            // A random minute in a far future year, so only this test's 101 customers carry this
            // sync moment.
            DateTime since = new DateTime(2090, 1, 1).AddMinutes(new Random().Next(0, 100000));
            for (int i = 0; i < 101; i++)
                StandInFixture.Execute("INSERT INTO SyncLastUpdate (GOperId, LastUpdatedDate) VALUES (@C, @D)", ("@C", NewCustomer(Code(), "Sync")), ("@D", since));
            string moment = since.ToString("yyyy-MM-dd HH:mm:ss");
            // Page 0 holds 100 rows and page 1 holds the 101st. A moment one second later matches
            // none of them.
            Assert.Equal(100, TblCustomerDAL.SelectByPartition(0, moment).Count);
            Assert.Single(TblCustomerDAL.SelectByPartition(1, moment));
            Assert.Empty(TblCustomerDAL.SelectByPartition(0, since.AddSeconds(1).ToString("yyyy-MM-dd HH:mm:ss")));
        }

        [Fact]
        public void Created_customers_report_by_date_creator_and_type()
        {
            string creator = Unique("U");
            // A type-2 customer with a unique creator. The arguments after the type are creator
            // and creation date.
            Guid customer = TblCustomerDAL.Insert(Code(), "", "Reported", "", "", "", "", "", "", "", "", "", "", Guid.Empty, "1", 0, "0000.00", 0m, 0m, "", "", "", "",
                Guid.Empty, Guid.Empty, "", "", "", "", 0m, "", 0, 0, 0, false, false, false, false, Guid.Empty, 2, creator, "1399/06/15", "", "",
                Guid.Empty, Guid.Empty, "", "", Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty);
            // The range, creator and type 3 find the customer. An empty creator with type 2 also
            // finds it, while type 1 or another month does not.
            Assert.Equal(customer, TblCustomerDAL.SelectCreatedReport("1399/06/01", "1399/06/31", creator, 3).Single().GCustomerID);
            Assert.Contains(TblCustomerDAL.SelectCreatedReport("1399/06/15", "1399/06/15", "", 2), c => c.GCustomerID == customer);
            Assert.Empty(TblCustomerDAL.SelectCreatedReport("1399/06/01", "1399/06/31", creator, 1));
            Assert.Empty(TblCustomerDAL.SelectCreatedReport("1399/07/01", "1399/07/31", creator, 3));
        }

        [Fact]
        public void Spreadsheet_rows_become_customers_of_a_ledger_group()
        {
            // The staging table is emptied first, so only this test's two rows are imported.
            TblCustomerDAL.EmptyCustomerExcel();
            string existing = Code(), fresh = Code();
            NewCustomer(existing, "Existing");
            StandInFixture.Execute("INSERT INTO CustomerExcel (CustNo, CustName, Mobile) VALUES (@A, N'Again', N'1'), (@B, N'Fresh', N'0912')", ("@A", existing), ("@B", fresh));
            Guid detail = Guid.NewGuid();
            // The fill returns a non-zero value and places new customers in the given group.
            Assert.NotEqual(0, TblCustomerDAL.FillDataFromCustomerExcel(detail));
            TblCustomerModel imported = TblCustomerDAL.SelectByCustNo(fresh);
            Assert.Equal(("Fresh", "0912", detail), (imported.CustName, imported.Mobile, imported.GDetailID));
            // The row whose number already exists does not overwrite the existing customer's name.
            Assert.Equal("Existing", TblCustomerDAL.SelectByCustNo(existing).CustName);
            // The fill leaves the staging table empty.
            Assert.Equal(0L, Convert.ToInt64(StandInFixture.Execute("SELECT COUNT(*) FROM CustomerExcel")));
        }
}
}
