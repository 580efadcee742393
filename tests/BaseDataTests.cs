/*
 * Drives the base-data access classes against a live database: each test makes rows under unique
 * names or new Guids, finds them again among any other rows, then updates and deletes them and
 * checks what the reads return. Joins on user names need users in the database, so the helpers
 * copy users there through the same routine the user-copy jobs use. StandInFixture supplies Unique
 * for distinct text and Execute for raw SQL setup and checks. The listing tests at the end assert
 * exact counts and codes of rows the base data already holds. The "db" collection keeps these
 * tests from running in parallel with one another.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using JalnovoAccModel;
using UserAccessModel;
using Xunit;
using static CaldaNia.Tests.StandInFixture;

namespace CaldaNia.Tests
{
    /// <summary>Area 0: base data.</summary>
    [Collection("db")]
    public class BaseDataTests
    {
        /// <summary>The program's own database, as the user-copy jobs name their destination.</summary>
        private static string DatabaseConnectionString()
        {
            // Emptying InitialCatalog leaves the login with no Initial Catalog, which IEngine.Open
            // takes as its default database.
            return new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["SQLCOM"].ConnectionString) { InitialCatalog = "" }.ConnectionString;
        }

        /// <summary>Users as AccountCodeData copies them into a database.</summary>
        private static void AddUsers(params (Guid GuCode, string Name)[] users)
        {
            // Each tuple becomes one user; only GuCode, passed as its string form, and Name, which
            // fills both uName and uTitle, are read back by the tests, so the other fields get
            // empty or fixed values.
            AccountCodeData.InsertToOtherDB_TUA_User(users.Select(u => new TUA_UserModel
            {
                uID = 0, uPW = "", uName = u.Name, uTitle = u.Name, uActive = "True", uDate = "", isAdmin = "False", PerSheet = "",
                HasMessage = false, MessageKind = "", AlarmTypeCode = "", GuCode = u.GuCode.ToString(), uEmailAdrs = "", uEmailPass = ""
            }).ToList(), DatabaseConnectionString());
        }

        [Fact]
        public void Bank_insert_select_update_delete()
        {
            string name = Unique("Bank ");
            // Insert returns a non-empty Guid, but the test looks the bank up again by its name
            // below.
            Assert.NotEqual(Guid.Empty, BankDAL.Insert(name, new byte[] { 1, 2, 3 }, "cheque.rpt"));

            // Single fails the test if no row or more than one row carries the name.
            BankModel bank = BankDAL.SelectAll().Single(b => b.BankName == name);
            // xUnit compares the arrays element by element, so the image must come back byte for
            // byte.
            Assert.Equal(new byte[] { 1, 2, 3 }, bank.ChequeImage);
            Assert.Equal("cheque.rpt", BankDAL.Select(bank.BankId).ReportFileName);

            BankDAL.Update(bank.BankId, name + " 2", new byte[] { 9 }, "other.rpt");
            Assert.Equal(name + " 2", BankDAL.Select(bank.BankId).BankName);

            BankDAL.Delete(bank.BankId);
            // After Delete, Select returns null for the key rather than throwing.
            Assert.Null(BankDAL.Select(bank.BankId));
        }

        [Fact]
        public void Bank_without_image_keeps_it_unset_and_unknown_account_has_no_print_name()
        {
            string name = Unique("Bank ");
            BankDAL.Insert(name, null, null);
            BankModel bank = BankDAL.SelectAll().Single(b => b.BankName == name);
            // A null image reads back as null.
            Assert.Null(bank.ChequeImage);
            BankDAL.Update(bank.BankId, name, null, null);
            // A null report file name, unlike the image, reads back as string.Empty.
            Assert.Equal(string.Empty, BankDAL.Select(bank.BankId).ReportFileName);
            // An account Guid that no bank has gives string.Empty, while an unknown account id
            // such as -1 gives null on the next line.
            Assert.Equal(string.Empty, BankDAL.GetChequePrintNameByAccountId(Guid.NewGuid()));
            Assert.Null(BankDAL.SelectByAccountId(-1));
        }

        [Fact]
        public void Province_and_cities()
        {
            string province = Unique("Province ");
            // Insert returns the province's new Guid, which is the key for every later call here.
            Guid gProvince = ProvinceDAL.Insert(province, "Latin", Guid.Empty);
            ProvinceDAL.Update(gProvince, province, "Latin 2");
            Assert.Equal("Latin 2", ProvinceDAL.Select(gProvince).ProvinceNameLatin);
            Assert.Contains(ProvinceDAL.SelectAll(), p => p.GProvinceID == gProvince);

            Guid gCity = CitiesDAL.Insert(gProvince, "Shahr", "City", "021", Guid.Empty);
            CitiesModel city = CitiesDAL.Select(gCity);
            // Selecting a city joins in the name of its province.
            Assert.Equal(province, city.ProvinceName);
            CitiesDAL.Update(gCity, gProvince, "Shahr 2", "City 2", "026");
            // This province holds only one city at this point, so Single holds; the second city is
            // added below.
            Assert.Equal("026", CitiesDAL.SelectAllByProvince(gProvince).Single().CityTelCode);
            Assert.Contains(CitiesDAL.SelectAll(), c => c.GCitiesID == gCity);

            Guid gOther = CitiesDAL.Insert(gProvince, "Shahr 3", "City 3", "031", Guid.Empty);
            // Deleting one city must leave its sibling in place.
            CitiesDAL.Delete(gOther);
            Assert.Null(CitiesDAL.Select(gOther));
            Assert.NotNull(CitiesDAL.Select(gCity));

            // Insert always stores country 1, whose Guid the base data gives.
            CitiesDAL.DeleteByCountryID(new Guid("00000000-0000-0000-0000-000000000001"));
            Assert.Null(CitiesDAL.Select(gCity));

            // The province is deleted only after its cities are gone.
            ProvinceDAL.Delete(gProvince);
            Assert.Null(ProvinceDAL.Select(gProvince));
        }

        [Fact]
        public void Language_insert_update_delete()
        {
            string name = Unique("Lang ");
            LanguageDAL.Insert(name, "rtl");
            LanguageModel language = LanguageDAL.SelectAll().Single(l => l.LanguageName == name);
            LanguageDAL.Update(language.LanguageID, name, "ltr");
            Assert.Equal("ltr", LanguageDAL.Select(language.LanguageID).LanguageDirection);
            LanguageDAL.Delete(language.LanguageID);
            Assert.Null(LanguageDAL.Select(language.LanguageID));
        }

        [Fact]
        public void Holiday_request_is_answered_and_found_by_date_time_and_status()
        {
            Guid owner = Guid.NewGuid(), creator = Guid.NewGuid();
            // Both Guids are copied in as users so that the select can fill CreatedByName and
            // uName from them.
            AddUsers((owner, "Owner"), (creator, "Creator"));

            HolidaysModel request = new HolidaysModel
            {
                FinancialYear = 1403, HoliDate = "1403/05/10", HoliCode = "1", HoliDesc = "Leave", IsHoliday = false,
                GCompanyID = Guid.Empty, CreatedDate = "1403/05/01", GCreatedBy = creator, GuCode = owner, FromTime = "08:00", ToTime = "12:00"
            };
            // The returned key is stored on the model so that UpdateStatus, Update and the Selects
            // reach this row.
            request.HolidaysID = HolidaysDAL.Insert(request);

            HolidaysModel stored = HolidaysDAL.Select(request.HolidaysID);
            // A new request starts at status code 1.
            Assert.Equal(1, stored.HoliStatusCode);
            Assert.Equal("Creator", stored.CreatedByName);
            Assert.Equal("Owner", stored.uName);

            request.HoliRespond = "OK";
            // UpdateStatus writes both status 2 and the model's HoliRespond, which SelectByStatus
            // then finds for the owner.
            HolidaysDAL.UpdateStatus(request, 2);
            Assert.Equal("OK", HolidaysDAL.SelectByStatus("1403/05/10", 2, owner).Single().HoliRespond);
            // SelectByTime matches the request's ToTime: "12:00" finds it, while "12:01" finds
            // nothing and returns null.
            Assert.Equal(request.HolidaysID, HolidaysDAL.SelectByTime("1403/05/10", "12:00", owner).HolidaysID);
            Assert.Null(HolidaysDAL.SelectByTime("1403/05/10", "12:01", owner));
            // The range from 1403/05/01 to 1403/05/31 holds both the request's date and its
            // creation date, and the filter is the creator's Guid; exactly one row must match.
            Assert.Single(HolidaysDAL.SelectAllByDate("1403/05/01", "1403/05/31", creator));

            request.FromTime = "09:00";
            HolidaysDAL.Update(request);
            Assert.Equal("09:00", HolidaysDAL.Select(request.HolidaysID).FromTime);
            HolidaysDAL.Delete(request.HolidaysID);
            Assert.Null(HolidaysDAL.Select(request.HolidaysID));

            // DeleteByDate takes the days from one date to another, both included.
            request.HoliDate = "1499/07/07";
            // Each Insert of the same model makes a separate row with its own key, so the two rows
            // can be told apart.
            Guid inRange = HolidaysDAL.Insert(request);
            request.HoliDate = "1499/07/09";
            Guid after = HolidaysDAL.Insert(request);
            // With the range 1499/07/01 to 1499/07/08, the row on 07/07 goes and the row on 07/09
            // stays.
            HolidaysDAL.DeleteByDate("1499/07/01", "1499/07/08");
            Assert.Null(HolidaysDAL.Select(inRange));
            Assert.NotNull(HolidaysDAL.Select(after));
            // The surviving row is removed so that the date it used holds nothing left behind.
            HolidaysDAL.Delete(after);
        }

        [Fact]
        public void Contact_request_is_stored_with_a_new_key()
        {
            string company = Unique("Co ");
            ContactUsModel contact = new ContactUsModel
            {
                CompanyName = company, ManagerName = "M", ManagerMobile = "0912", CompanyPhone = "021", Registerby = "web", RegisterDate = "9999/12/29"
            };
            // Each insert gets a fresh key, so the second insert below makes a second row for the
            // same company.
            Guid id = ContactUsDAL.Insert(contact);
            Assert.NotEqual(Guid.Empty, id);
            contact.RegisterDate = "9999/12/30";
            ContactUsDAL.Insert(contact);
            contact.GContactusID = id;
            ContactUsModel found = ContactUsDAL.Select(contact);
            // The model now carries 9999/12/30, yet Select must return the first row's 9999/12/29
            // with its key, so the lookup goes by GContactusID and not by date.
            Assert.Equal(("9999/12/29", id), (found.RegisterDate, found.GContactusID));
            Assert.Contains(ContactUsDAL.SelectAll(), c => c.CompanyName == company);
        }

        [Fact]
        public void Work_history_is_listed_for_users_a_parent_may_view()
        {
            Guid parent = Guid.NewGuid(), child = Guid.NewGuid();
            string form = Unique("frm");
            AddUsers((child, "Child"));
            // The parent is never added as a user; only this link, with CanView "True", ties it to
            // the child.
            AccountCodeData.InsertToOtherDB_TUA_ChildUser(new List<TUA_ChildUserModel>
            {
                new TUA_ChildUserModel { ParentGuCode = parent.ToString(), GuCode = child.ToString(), CanView = "True", CanEdit = "False", CanDelete = "False" }
            }, DatabaseConnectionString());
            // The menu row gives the form its title "Vouchers", which the work-history reads join
            // in.
            StandInFixture.Execute("INSERT INTO Tua_Menu (mCode, mTitle) VALUES (@Form, N'Vouchers')", ("@Form", form));

            WorkHistoryDAL.Insert(new WorkHistoryModel { FormTag = form, GuCode = child, WorkDesc = "saved" });
            WorkHistoryDAL.Insert(new WorkHistoryModel { FormTag = form, GuCode = parent, WorkDesc = "own" });

            // For the parent, only the child's entry is listed; the parent's own "own" entry is
            // left out, so Single holds.
            WorkHistoryModel work = WorkHistoryDAL.SelectAll(parent, form).Single();
            Assert.Equal("saved", work.WorkDesc);
            Assert.Equal("Vouchers", work.FormTitle);
            Assert.Equal("Child", work.UserName);
            // WorkDate is not set on the model, so the insert itself must stamp it with today's
            // date.
            Assert.Equal(DateTime.Today, work.WorkDate.Date);
            Assert.Equal("saved", WorkHistoryDAL.Select(work.WorkId).WorkDesc);
            Assert.Equal("Vouchers", WorkHistoryDAL.SelectFormTitle(form));
            // A form with no menu row gives an empty title, not null.
            Assert.Equal("", WorkHistoryDAL.SelectFormTitle(Unique("frm")));
        }

        [Fact]
        public void Organ_settings_start_with_a_default_row_and_are_updated()
        {
            OrganDescModel organ = OrganDescDAL.Select();
            // The default row starts with LenKol 2 and ReportYear true.
            Assert.Equal(2, organ.LenKol);
            Assert.True(organ.ReportYear);

            organ.OrganName = "Company";
            organ.LenJoz = 5;
            OrganDescDAL.Update(organ);
            organ = OrganDescDAL.Select();
            Assert.Equal("Company", organ.OrganName);
            Assert.Equal(5, organ.LenJoz);
            // GYearMonthDetailID reads Guid.Empty after the update.
            Assert.Equal(Guid.Empty, organ.GYearMonthDetailID);

            Guid firstSanad = Guid.NewGuid();
            // UpdateGlobalFirstSanad writes an existing row for year 1390, so the row is made
            // first.
            StandInFixture.Execute("INSERT INTO tblGlobalValue (FinancialYear, AccYear) VALUES (1390, 1390)");
            OrganDescDAL.UpdateGlobalFirstSanad(firstSanad, 1390, true);
            // The check needs both the new Guid and CheckMahiat 1, which comes from the true
            // argument.
            Assert.Equal(firstSanad, StandInFixture.Execute("SELECT GFirstSanadID FROM tblGlobalValue WHERE AccYear = @Year AND CheckMahiat = 1", ("@Year", 1390)));

            // UpdateConfig writes the company's row in the database its connection string names.
            Guid company = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO Company (GCompanyID, CompName) VALUES (@Company, N'Old')", ("@Company", company));
            // OrganName must land in CompName and Fax in CompFax of the company's row, as the
            // check below reads them.
            OrganDescDAL.UpdateConfig(new OrganDescModel { GCompanyID = company, OrganName = "New", Phone = "021", Address = "Street", CompStaf = "Staff", Fax = "022" },
                System.Configuration.ConfigurationManager.ConnectionStrings["SQLCOM"].ConnectionString);
            Assert.Equal("New", StandInFixture.Execute("SELECT CompName FROM Company WHERE GCompanyID = @Company AND CompFax = N'022'", ("@Company", company)));
        }

        [Fact]
        public void Article_type_insert_returns_the_identity()
        {
            string name = Unique("Article ");
            // Insert returns the int identity, which is the key for Select, Update and Delete.
            int code = ArticleTypeDAL.Insert(name);
            Assert.Equal(name, ArticleTypeDAL.Select(code).ArticleTypeName);
            ArticleTypeDAL.Update(code, name + "2");
            Assert.Contains(ArticleTypeDAL.SelectAll(), a => a.ArticleTypeName == name + "2");
            ArticleTypeDAL.Delete(code);
            Assert.Null(ArticleTypeDAL.Select(code));
        }

        [Fact]
        public void Calendar_events_are_listed()
        {
            // The base data must hold a holiday on day 1 of month 1.
            Assert.Contains(CalendarEventsDAL.SelectAll(), e => e.CMonthCode == 1 && e.CDay == 1 && e.IsHoliday);
        }

        [Fact]
        public void Person_types_are_listed()
        {
            // Sorting the ids first lets the check ignore the order SelectAll returns them in.
            Assert.Equal(new[] { 1, 2 }, PersonTypeDAL.SelectAll().Select(p => p.PersonTypeID).OrderBy(i => i));
        }

        [Fact]
        public void Cost_kinds_are_listed()
        {
            // The base data must hold exactly two cost kinds.
            Assert.Equal(2, CostKindDAL.SelectAll().Count);
        }

        [Fact]
        public void Kala_bonus_types_are_listed()
        {
            // The codes are not sorted, so they must come back as 1 then 2.
            Assert.Equal(new byte[] { 1, 2 }, KalaBonusTypeDAL.SelectAll().Select(k => k.KalaBonusTypeCode));
        }

        [Fact]
        public void Loyal_kardex_states_are_listed()
        {
            Assert.Equal(3, LoyalKardexStatusDAL.SelectAll().Count);
        }

        [Fact]
        public void Treasury_auto_types_are_listed()
        {
            Assert.Equal(2, TreasuryAutoTypeDAL.SelectAll().Count);
        }

        [Fact]
        public void Center_base_types_are_listed()
        {
            Assert.Equal(3, CenterBaseTypeDAL.SelectAll().Count);
        }

        [Fact]
        public void Payment_request_states_are_listed()
        {
            Assert.Equal(3, RequestPardakhtStatusDAL.SelectAll().Count);
        }

        [Fact]
        public void Sharing_bases_are_listed()
        {
            Assert.Equal(4, SharingBaseDAL.SelectAll().Count);
        }

        [Fact]
        public void Group_types_are_listed_for_their_system()
        {
            // System 1 has two group types, while system 9 has none and gives an empty list rather
            // than null.
            Assert.Equal(2, GroupTypeDAL.SelectAll(1).Count);
            Assert.Empty(GroupTypeDAL.SelectAll(9));
        }
    }
}
