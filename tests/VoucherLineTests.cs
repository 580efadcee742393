/*
 * Runs the voucher-line data layer (SanadradData) and the DAL classes around it against a real
 * database, shared through the "db" collection fixture. Each test seeds its own rows with small
 * helpers. These insert accounts, detail-ledger items, voucher headers and users through the
 * fixture's Execute. The test then calls the DAL methods and checks what they read back. Isolation
 * rests on fresh keys: a random financial year per test, new GUIDs and Unique codes. Per-year and
 * per-code queries therefore see only that test's rows, even though every test writes to one
 * database. Some tests reach other catalogs by changing InitialCatalog in the SQLCOM connection
 * string.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using JalnovoAccModel;
using Xunit;
using static CaldaNia.Tests.StandInFixture;

namespace CaldaNia.Tests
{
    /// <summary>Area 2: voucher lines and the classes beside them.</summary>
    [Collection("db")]
    public class VoucherLineTests
    {
        /// <summary>
        /// Shared by the helpers and tests. Year and two other draws lock on it, because concurrent
        /// calls can corrupt Random's state.
        /// </summary>
        private static readonly Random random = new Random();

        /// <summary>A financial year no other test uses, so per-year queries see only this test's rows.</summary>
        private static int Year()
        {
            // The range 100000 to int.MaxValue keeps the year far above any real year. Seeded data
            // is never hit, and another test's data only on a rare repeat draw.
            lock (random) return random.Next(100000, int.MaxValue);
        }

        /// <summary>An account (tblCoding, area 1) under a new parent; returns its GAccID.</summary>
        private static Guid Account(string code, string tempKind = "1", string credKind = "0")
        {
            // Two tblCoding rows are written. The parent holds the first three characters of the
            // code, which the selects report as KolCode. The account sits under it with kind 1 and
            // the given TempKind and CredKind. For example, code "11" plus eight hex characters
            // gets a parent coded "11" plus the first hex character.
            Guid parent = Guid.NewGuid(), account = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO tblCoding (AccLevel, Status, GAccID, AccCode, AccName) VALUES (N'3', N'1', @G, @C, @N)",
                ("@G", parent), ("@C", code.Substring(0, 3)), ("@N", "Kol " + code));
            StandInFixture.Execute("INSERT INTO tblCoding (AccLevel, Status, GAccID, AccCode, AccName, GParentID, AccKind, TempKind, CredKind) VALUES (N'3', N'1', @G, @C, @N, @P, 1, @T, @K)",
                ("@G", account), ("@C", code), ("@N", "Acc " + code), ("@P", parent), ("@T", tempKind), ("@K", credKind));
            return account;
        }

        /// <summary>A detail-ledger item (tblSubDetailGroup, area 1) in the given group, which is added when new.</summary>
        private static Guid SubDetail(string code, Guid group)
        {
            Guid id = Guid.NewGuid();
            // IF NOT EXISTS lets several items share one group. The first call for a group adds
            // the tblDetailGroup row, and later calls add only the item. The item is named "Name "
            // plus its code, which later assertions rebuild.
            StandInFixture.Execute(@"IF NOT EXISTS (SELECT 1 FROM tblDetailGroup WHERE GDetailID = @D) INSERT INTO tblDetailGroup (GDetailID, DetailName) VALUES (@D, N'Group')
INSERT INTO tblSubDetailGroup (GSubDetailID, GDetailID, SubDetailCode, SubDetailName) VALUES (@G, @D, @C, @N)",
                ("@G", id), ("@D", group), ("@C", code), ("@N", "Name " + code));
            return id;
        }

        /// <summary>A voucher header (tblSanad, written by SanadData).</summary>
        private static Guid Voucher(int year, string no, string date, int operKind = 1, int status = 0, Guid operation = default(Guid))
        {
            Guid id = Guid.NewGuid();
            // A default (empty) operation is replaced by a new GUID, so each voucher has its own
            // GOperID. Tests that need vouchers to share one operation pass it in.
            if (operation == Guid.Empty) operation = Guid.NewGuid();
            // @D fills both SanadDate and CreatedDate. Status defaults to 0, and the tests pass 9
            // for vouchers that the reading queries are expected to leave out.
            StandInFixture.Execute("INSERT INTO tblSanad (GSanadID, SanadNo, SanadDate, SanadDesc, FinancialYear, OperKind, GOperID, Status, CreatedDate) VALUES (@G, @No, @D, @Desc, @Y, @K, @O, @S, @D)",
                ("@G", id), ("@No", no), ("@D", date), ("@Desc", "Voucher " + no), ("@Y", year), ("@K", operKind), ("@O", operation), ("@S", status));
            return id;
        }

        /// <summary>
        /// Builds a line model with only the fields the tests check. An omitted subDetail stays
        /// Guid.Empty, and the selects return Guid.Empty for lines without an item.
        /// </summary>
        private static SanadradModel Line(Guid sanad, Guid account, decimal debit, decimal credit, Guid subDetail = default(Guid))
        {
            SanadradModel line = new SanadradModel();
            line.GSanadID = sanad;
            line.GAccID = account;
            line.Debit = debit;
            line.Credit = credit;
            line.GSubDetailID = subDetail;
            line.Description = "Line " + debit + "/" + credit;
            // A fixed CreatedDate so it can be compared exactly after a round trip through the
            // database.
            line.CreatedDate = new DateTime(2024, 3, 1, 10, 30, 0);
            return line;
        }

        [Fact]
        public void Sanadrad_insert_select_update_delete()
        {
            int year = Year();
            string code = Unique("11");
            Guid account = Account(code);
            Guid group = Guid.NewGuid();
            Guid item = SubDetail(Unique("S"), group);
            Guid sanad = Voucher(year, "1", "1403/01/05");

            // The credit line with an item goes in first, then the debit line without one. This
            // checks that read-back order comes from the query, not insertion order. It also
            // checks that a missing item maps to Guid.Empty.
            SanadradData.Insert(Line(sanad, account, 0, 700, item));
            SanadradData.Insert(Line(sanad, account, 700, 0));

            List<SanadradModel> lines = SanadradData.SelectAll(sanad);
            Assert.Equal(2, lines.Count);
            Assert.Equal(700m, lines[0].Debit);              // debit lines first (PriceKind)
            SanadradModel credit = lines[1];
            Assert.Equal(code, credit.AccCode);
            Assert.Equal(code.Substring(0, 3), credit.KolCode);
            Assert.Equal(item, credit.GSubDetailID);
            // No currency was set on the line, so GCurrencyTypeID reads back as Guid.Empty rather
            // than failing on a null column.
            Assert.Equal(Guid.Empty, credit.GCurrencyTypeID);
            Assert.Equal(new DateTime(2024, 3, 1, 10, 30, 0), credit.CreatedDate);
            Assert.Equal(Guid.Empty, lines[0].GSubDetailID);

            // The description is set to null and must read back as an empty string after Update.
            credit.Credit = 650;
            credit.Description = null;
            SanadradData.Update(credit);
            SanadradModel updated = SanadradData.SelectBySanadID(sanad).Single(l => l.GSanadradID == credit.GSanadradID);
            Assert.Equal(650m, updated.Credit);
            Assert.Equal("", updated.Description);

            // Removing one line by its id leaves one line for SelectAllOriginal. Deleting by
            // voucher id then leaves none for SelectByGSanadID, which is called with 0 as its
            // second argument.
            SanadradData.DeleteByGSanadradID(credit.GSanadradID);
            Assert.Single(SanadradData.SelectAllOriginal(sanad));
            SanadradData.DeleteBySanadID(sanad);
            Assert.Empty(SanadradData.SelectByGSanadID(sanad, 0));
        }

        /// <summary>
        /// A bare TUA_User row with an id and a name only, so CreatedByName and similar joins have
        /// a name to show.
        /// </summary>
        private static Guid User(string name)
        {
            Guid id = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO TUA_User (GuCode, uName) VALUES (@G, @N)", ("@G", id), ("@N", name));
            return id;
        }

        [Fact]
        public void Note_insert_update_ok_and_the_users_open_notes()
        {
            // Separate writer and checker users let the joined names tell CreatedByName,
            // LastUpdatedByName and OKByName apart. Every note date is Shamsi text.
            string writer = Unique("Writer "), checker = Unique("Checker ");
            Guid gWriter = User(writer), gChecker = User(checker);
            string title = Unique("Note ");
            NoteDAL.Insert(new NoteModel { NoteDate = "1403/02/10", NoteTitle = title, NoteDesc = "Call the bank", CreatedBy = gWriter, CreatedDate = "1403/02/09" });

            // SelectAllWithUser filters by writer and by NoteDate within the range. A note dated
            // 1403/02/10 is found for month 02 and not for month 03.
            NoteModel note = NoteDAL.SelectAllWithUser(gWriter, "1403/02/01", "1403/02/31").Single();
            Assert.Equal(title, note.NoteTitle);
            Assert.Equal(writer, note.CreatedByName);
            Assert.Empty(NoteDAL.SelectAllWithUser(gWriter, "1403/03/01", "1403/03/31"));

            note.NoteDesc = "Call the bank again";
            note.LastUpdatedBy = gChecker;
            note.LastUpdatedDate = "1403/02/11";
            NoteDAL.Update(note);
            Assert.Equal(checker, NoteDAL.Select(note.NoteId).LastUpdatedByName);

            // OK takes the confirming user and date from the model. Select then returns that
            // user's name as OKByName.
            note.OKBy = gChecker;
            note.OKDate = "1403/02/12";
            NoteDAL.OK(note);
            Assert.Equal(checker, NoteDAL.Select(note.NoteId).OKByName);
            // A confirmed note is no longer among its writer's open notes, but still in the period's list.
            Assert.Empty(NoteDAL.SelectAllWithUser(gWriter, "1403/02/01", "1403/02/31"));
            // A range whose start and end are both 1403/02/10 still finds the note, so both ends
            // of the range are inclusive.
            Assert.Contains(NoteDAL.SelectAll("1403/02/10", "1403/02/10"), n => n.NoteId == note.NoteId);

            NoteDAL.Delete(note.NoteId);
            // After Delete, Select returns null rather than throwing.
            Assert.Null(NoteDAL.Select(note.NoteId));
        }

        [Fact]
        public void Note_manual_status_is_upserted_before_any_read()
        {
            Guid user = Guid.NewGuid();
            // A fresh catalog, where SelectRahandazi has never run.
            using SqlConnection connection = new SqlConnection(new SqlConnectionStringBuilder(System.Configuration.ConfigurationManager.ConnectionStrings["SQLCOM"].ConnectionString) { InitialCatalog = Unique("Notes") }.ConnectionString);
            // Two upserts use the same key, and the second sets status false and date 1403/01/02.
            // The read returns exactly one row with mStatus 0, so the second call updated the
            // first row instead of adding one. Both calls run on a catalog that SelectRahandazi
            // has never read.
            NoteDAL.UpSertBatizUsersManual("u1", user, true, 7, "1403/01/01", "10:00", connection);
            NoteDAL.UpSertBatizUsersManual("u1", user, false, 7, "1403/01/02", "11:00", connection);
            using (System.Data.IDataReader reader = NoteDAL.SelectRahandazi(user, connection))
            {
                Assert.True(reader.Read());
                Assert.Equal(0, Convert.ToInt32(reader["mStatus"]));
                Assert.Equal("1403/01/02", reader["mStatusDate"]);
                Assert.False(reader.Read());
            }
        }

        [Fact]
        public void Sharh_insert_select_update_delete()
        {
            string text = Unique("Sharh ");
            Guid company = Guid.NewGuid();
            // Insert returns the new GUID while the row also gets a numeric sharhID.
            Guid id = SharhDAL.Insert(text, company);

            SharhModel sharh = SharhDAL.Select(id);
            Assert.Equal(text, sharh.sharh);
            Assert.Equal(company, sharh.GCompanyID);
            // The byte overload of Select must find the same row as the GUID overload.
            Assert.Equal(id, SharhDAL.Select((byte)sharh.sharhID).GsharhID);
            Assert.Contains(SharhDAL.SelectAll(), s => s.GsharhID == id);

            SharhDAL.Update(id, text + " 2");
            Assert.Equal(text + " 2", SharhDAL.Select(id).sharh);
            // After Delete, Select by GUID returns null.
            SharhDAL.Delete(id);
            Assert.Null(SharhDAL.Select(id));
        }

        [Fact]
        public void Sharh_report_log_shows_shamsi_date_and_hour_newest_first()
        {
            string file = Unique("Report ");
            // The log row is stamped 2024-03-20 14:05:30. The file name is unique, so the report
            // can pick this row out among rows from other tests.
            StandInFixture.Execute("INSERT INTO RptLog (UserCode, EnterDate, RptFileName, GuCode) VALUES (@U, @D, @F, @G)",
                ("@U", "admin"), ("@D", new DateTime(2024, 3, 20, 14, 5, 30)), ("@F", file), ("@G", "PC-1"));
            System.Data.DataTable log = SharhDAL.Select_RptLog().Tables[0];
            System.Data.DataRow row = log.Rows.Cast<System.Data.DataRow>().Single(r => (string)r[4] == file);
            // Select_RptLog gives the date as Shamsi text in column 2 and hours and minutes in
            // column 3, with the seconds dropped.
            Assert.Equal("1403/01/01", row[2]);
            Assert.Equal("14:05", row[3]);
            // The first row's column-0 value equals that column's maximum, so rows come newest
            // first by it.
            Assert.Equal(log.Rows[0][0], log.Compute("MAX([" + log.Columns[0].ColumnName + "])", ""));
        }

        [Fact]
        public void OkNokDesc_insert_update_kinds_delete_and_next_code()
        {
            string creator = Unique("Creator "), editor = Unique("Editor ");
            Guid gCreator = User(creator), gEditor = User(editor);
            // SelectNextCode gives a three-digit string. After an insert with it, the next call
            // returns it plus one, padded again: "004" is followed by "005".
            string next = OkNokDescDAL.SelectNextCode();
            Assert.Equal(3, next.Length);

            Guid id = OkNokDescDAL.Insert(new OkNokDescModel { OkNokDescCode = next, OkNokDescTitle = "Wrong amount", CreatedBy = gCreator, CreatedDate = "1403/01/01" });
            OkNokDescModel model = OkNokDescDAL.Select(id);
            Assert.Equal(creator, model.CreatedByName);
            // A new record has no operation kinds, read back as an empty string, and no editor, so
            // LastUpdatedByName is null.
            Assert.Equal("", model.OperKindCodes);
            Assert.Null(model.LastUpdatedByName);
            Assert.Equal((int.Parse(next) + 1).ToString("000"), OkNokDescDAL.SelectNextCode());

            model.OkNokDescTitle = "Wrong date";
            model.LastUpdatedBy = gEditor;
            model.LastUpdatedDate = "1403/01/02";
            OkNokDescDAL.Update(model);
            // UpdateOperKindCodes stores the comma-separated kinds as given, here 1 and 101.
            // SelectAll returns them together with the edited title, date and editor name.
            OkNokDescDAL.UpdateOperKindCodes(model, "1,101");
            model = OkNokDescDAL.SelectAll().Single(o => o.OkNokDescID == id);
            Assert.Equal("Wrong date", model.OkNokDescTitle);
            Assert.Equal("1403/01/02", model.LastUpdatedDate);
            Assert.Equal(editor, model.LastUpdatedByName);
            Assert.Equal("1,101", model.OperKindCodes);

            // Kind 1, stored in the list above, must also appear in SelectAllOperKind.
            Assert.Contains(OkNokDescDAL.SelectAllOperKind(), k => k.OperKindCode == 1);
            OkNokDescDAL.Delete(id);
            Assert.Null(OkNokDescDAL.Select(id));
        }

        [Fact]
        public void Checkup_first_sanad_of_a_year()
        {
            int year = Year();
            Guid first = Guid.NewGuid();
            // SelectFirstSanad returns Guid.Empty in two cases: when the year has no
            // tblGlobalValue row, and when the row exists without a first voucher. After
            // UpdateGlobalFirstSanad sets it, the same call returns it.
            Assert.Equal(Guid.Empty, CheckupDAL.SelectFirstSanad(year));
            StandInFixture.Execute("INSERT INTO tblGlobalValue (FinancialYear, AccYear) VALUES (@Y, @Y)", ("@Y", year));
            Assert.Equal(Guid.Empty, CheckupDAL.SelectFirstSanad(year));
            OrganDescDAL.UpdateGlobalFirstSanad(first, year, true);
            Assert.Equal(first, CheckupDAL.SelectFirstSanad(year));
        }

        [Fact]
        public void TransferSanad_reads_companies_and_years_from_the_named_catalog()
        {
            // The catalog name is a fixed prefix plus six hex characters, so the Company and Years
            // rows go into a catalog no other test writes.
            string catalog = "transfer" + Guid.NewGuid().ToString("N").Substring(0, 6);
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(System.Configuration.ConfigurationManager.ConnectionStrings["SQLCOM"].ConnectionString);
            builder.InitialCatalog = catalog;
            using (SqlConnection connection = new SqlConnection(builder.ConnectionString))
            {
                connection.Open();
                SqlCommand command = new SqlCommand("INSERT INTO Company (GCompanyID, CompanyID, CompName, CompStaf) VALUES (@G, 7, N'Shahr Co', N'Staff');" +
                    "INSERT INTO Years (CompanyID, yYear, DBName, FromDate, ToDate) VALUES (7, 1403, N'Acc1403', N'1403/01/01', N'1403/12/29')", connection);
                command.Parameters.AddWithValue("@G", Guid.NewGuid());
                command.ExecuteNonQuery();
            }

            // Both methods take the connection string instead of the default connection, so they
            // read this catalog. SelectYear filters by CompanyID, so company 8 gives an empty
            // list.
            CompanyModel company = TransferSanadDAL.SelectCompany(builder.ConnectionString, 0).Single();
            Assert.Equal(7, company.CompanyID);
            Assert.Equal("Shahr Co", company.CompName);
            YearModel year = TransferSanadDAL.SelectYear(7, builder.ConnectionString).Single();
            Assert.Equal("Acc1403", year.DBName);
            Assert.Equal("1403/12/29", year.ToDate);
            Assert.Empty(TransferSanadDAL.SelectYear(8, builder.ConnectionString));
        }

        [Fact]
        public void SanadForExcel_export_selection_lists_the_chosen_vouchers_lines()
        {
            int year = Year();
            string code = Unique("12");
            Guid account = Account(code);
            Guid chosen = Voucher(year, "5", "1403/05/01"), other = Voucher(year, "6", "1403/05/02");
            SanadradData.Insert(Line(chosen, account, 300, 0));
            SanadradData.Insert(Line(other, account, 0, 300));

            // The export selection table is shared, so it is emptied first. Inserting only the
            // chosen voucher makes SelectForExportExcel return that voucher's line, with the
            // voucher's year and the account's name. The other voucher's credit line stays out.
            SanadForExcelDAL.DeleteImportExportExcel();
            SanadForExcelDAL.InsertToImportExportExcel(new SanadModel { GSanadID = chosen, SanadNo = "5" });
            SanadForExportExcelModel row = SanadForExcelDAL.SelectForExportExcel().Single(r => r.AccCode == code);
            Assert.Equal(chosen, row.GSanadID);
            Assert.Equal(300m, row.Debit);
            Assert.Equal(year, row.FinancialYear);
            Assert.Equal("Acc " + code, row.AccName);
        }

        /// <summary>
        /// One staged import row. Rows of one voucher share GSanadID, number, date and year. The
        /// account and item codes are resolved when read. Level-5 and level-6 codes are empty and
        /// currency values are zero.
        /// </summary>
        private static SanadForExportExcelModel ExcelRow(Guid sanad, string no, int year, string accCode, decimal debit, decimal credit, string subDetailCode = "")
        {
            return new SanadForExportExcelModel
            {
                GSanadID = sanad, SanadNo = no, SanadDate = "1403/06/01", SanadDesc = "Imported " + no, FinancialYear = year,
                AccCode = accCode, SubDetailCode = subDetailCode, SubDetailCode5 = "", SubDetailCode6 = "", Debit = debit, Credit = credit,
                Description = "Row", CurrencyPrice = 0, CurrencyRate = 0
            };
        }

        [Fact]
        public void SanadForExcel_staged_rows_resolve_codes_and_import_as_a_voucher()
        {
            int year = Year();
            string code = Unique("13"), itemCode = Unique("T");
            Guid account = Account(code);
            Guid item = SubDetail(itemCode, Guid.NewGuid());
            Guid sanad = Guid.NewGuid(), creator = Guid.NewGuid();

            // Three staged rows for one new voucher: a debit with a known item code, its balancing
            // credit, and a row whose account code no tblCoding row has.
            SanadForExcelDAL.InsertSanadradExcelTemp(ExcelRow(sanad, "90", year, code, 1000, 0, itemCode));
            SanadForExcelDAL.InsertSanadradExcelTemp(ExcelRow(sanad, "90", year, code, 0, 1000));
            SanadForExcelDAL.InsertSanadradExcelTemp(ExcelRow(sanad, "90", year, Unique("99"), 5, 0));

            // SelectAll resolves codes into ids and names. The item code becomes its GSubDetailID
            // and name, an unknown account code gives an empty AccName, and a row without a check
            // voucher gives Guid.Empty.
            List<SanadForImportExcelModel> staged = SanadForExcelDAL.SelectAll().Where(r => r.GSanadID == sanad).ToList();
            Assert.Equal(3, staged.Count);
            Assert.Equal(item, staged.Single(r => r.Debit == 1000).GSubDetailID);
            Assert.Equal("Name " + itemCode, staged.Single(r => r.Debit == 1000).SubDetailName);
            Assert.Equal("", staged.Single(r => r.Debit == 5).AccName);   // unknown account code
            Assert.Equal(Guid.Empty, staged[0].GSanadCheckID);

            // The unresolved row is removed before import. ImportSanadFromExcel then writes the
            // header and lines from what is staged, stamps the given user as creator, and removes
            // this voucher's staging rows.
            SanadForExcelDAL.DeleteByID(staged.Single(r => r.Debit == 5).Id);
            SanadForExcelDAL.ImportSanadFromExcel(creator);

            List<SanadradModel> lines = SanadradData.SelectAll(sanad);
            Assert.Equal(2, lines.Count);
            // This test's year has only the imported voucher, so every line AllSanadrad returns
            // carries its number 90.
            Assert.All(SanadradData.AllSanadrad(year), l => Assert.Equal("90", l.SanadNo));
            Assert.Equal(item, lines[0].GSubDetailID);
            Assert.Equal(creator, lines[1].CreatedBy);
            Assert.Equal(0, SanadData.Select(sanad).OperKind);    // entered by hand, not the opening voucher (1)
            Assert.DoesNotContain(SanadForExcelDAL.SelectAll(), r => r.GSanadID == sanad);
        }

        [Fact]
        public void SanadForExcel_imported_line_without_level_5_and_6_items_is_summed_under_its_level_4_item()
        {
            int year = Year();
            string code = Unique("36"), itemCode = Unique("T");
            // A temporary account (TempKind 2). The staged row names only a level-4 item.
            Guid cost = Account(code, "2");
            Guid item = SubDetail(itemCode, Guid.NewGuid());
            Guid sanad = Guid.NewGuid();
            SanadForExcelDAL.InsertSanadradExcelTemp(ExcelRow(sanad, "91", year, code, 1000, 0, itemCode));
            SanadForExcelDAL.ImportSanadFromExcel(Guid.NewGuid());
            // After import, the 1000 debit is found by SelectProfitSanad with empty level-5 and
            // level-6 ids, so the absent items were stored as empty.
            Assert.Equal(1000m, SanadradData.SelectProfitSanad(cost, item, Guid.Empty, Guid.Empty, "1403/01/01", "1403/12/29", year));
        }

        [Fact]
        public void SanadForExcel_delete_all_empties_the_staging_table_and_restarts_ids()
        {
            SanadForExcelDAL.InsertSanadradExcelTemp(ExcelRow(Guid.NewGuid(), "1", Year(), "1", 1, 0));
            SanadForExcelDAL.InsertSanadradExcelTemp(ExcelRow(Guid.NewGuid(), "2", Year(), "1", 1, 0));
            // DeleteAll empties the staging table and restarts its ids, so the next row gets Id 1.
            // Other tests stage rows in the same table, so the test clears it again at the end.
            SanadForExcelDAL.DeleteAll();
            Assert.Empty(SanadForExcelDAL.SelectAll());
            SanadForExcelDAL.InsertSanadradExcelTemp(ExcelRow(Guid.NewGuid(), "3", Year(), "1", 1, 0));
            Assert.Equal(1, SanadForExcelDAL.SelectAll().Single().Id);
            SanadForExcelDAL.DeleteAll();
        }

        [Fact]
        public void Sanadrad_selects_by_date_kind_and_status()
        {
            int year = Year();
            // A random day from 10 to 28 in month 07, so other tests' lines on the same date are
            // unlikely. Results are also filtered by this test's account.
            string date = "1403/07/" + random.Next(10, 29);
            Guid account = Account(Unique("14"));
            // Three vouchers on one date: kind 1, kind 101, and a status-9 voucher of kind 1.
            Guid manual = Voucher(year, "1", date, operKind: 1), cost = Voucher(year, "2", date, operKind: 101), voided = Voucher(year, "3", date, status: 9);
            SanadradData.Insert(Line(manual, account, 10, 0));
            SanadradData.Insert(Line(cost, account, 20, 0));
            SanadradData.Insert(Line(voided, account, 30, 0));

            // Kind 0 returns lines of any kind on the date, while 101 returns only that kind. The
            // status-9 voucher's line stays out.
            List<SanadradModel> onDate = SanadradData.SelectByDate_OperKind(0, date).Where(l => l.GAccID == account).ToList();
            Assert.Equal(new[] { 10m, 20m }, onDate.Select(l => l.Debit).OrderBy(d => d));   // status 9 left out
            Assert.Equal(20m, SanadradData.SelectByDate_OperKind(101, date).Single(l => l.GAccID == account).Debit);
            // Called with no arguments, SelectAll also leaves out the status-9 line and gives two.
            // AllSanadrad for the year still counts all three.
            Assert.Equal(2, SanadradData.SelectAll().Count(l => l.GAccID == account));
            Assert.Equal(3, SanadradData.AllSanadrad(year).Count);

            // An unsafe ORDER BY falls back to the default order; a plain one is used as given.
            Assert.Single(SanadradData.SelectAll(manual, "1; DROP TABLE tblSanadrad"));
            Assert.Single(SanadradData.SelectAll(manual, "AccCode DESC"));
            // SelectAllByListID takes a quoted, comma-separated id list as text. Two ids give both
            // vouchers' lines. Text that closes the list early and appends an always-true
            // condition returns nothing, not every line.
            Assert.Equal(2, SanadradData.SelectAllByListID("'" + manual + "', '" + cost + "'").Count);
            Assert.Empty(SanadradData.SelectAllByListID("'" + manual + "') OR (1=1"));
        }

        [Fact]
        public void Sanadrad_sub_detail_use_and_lines_in_the_wrong_detail_group()
        {
            int year = Year();
            Guid account = Account(Unique("15"));
            Guid required = Guid.NewGuid(), wrong = Guid.NewGuid();
            Guid good = SubDetail(Unique("G"), required), bad = SubDetail(Unique("B"), wrong);
            // Coding2DetailGroup ties the account to the required group at level 4. A line whose
            // level-4 item belongs to another group is what ExistArtiklMoshkeldar and
            // AllSanadrad_MoshkelDar report.
            StandInFixture.Execute("INSERT INTO Coding2DetailGroup (GAccID, GDetailID, LevelCode) VALUES (@A, @D, 4)", ("@A", account), ("@D", required));
            Guid sanad = Voucher(year, "1", "1403/02/02");
            SanadradData.Insert(Line(sanad, account, 100, 0, good));
            Assert.False(SanadradData.ExistArtiklMoshkeldar(year));
            // SelectBySubDetailIDs tells whether any line uses the item: true for the one just
            // written, false for the item not used yet.
            Assert.True(SanadradData.SelectBySubDetailIDs(good));
            Assert.False(SanadradData.SelectBySubDetailIDs(bad));

            SanadradModel line = Line(sanad, account, 0, 100, bad);
            SanadradData.Insert(line);
            Assert.True(SanadradData.ExistArtiklMoshkeldar(year));
            // The flagged line is read with its voucher's number and kind, here "1" and the
            // helper's default kind 1.
            SanadradModel flagged = SanadradData.AllSanadrad_MoshkelDar(year).Single();
            Assert.Equal(bad, flagged.GSubDetailID);
            Assert.Equal("1", flagged.SanadNo);
            Assert.Equal(1, flagged.OperKind);

            // BadArticleOccur starts with a caption row, then counts per year the account's lines
            // whose item at the given level is in the given group. Here that is one line in this
            // test's year. At level 5 no line matches, so only the caption remains.
            List<DPA.CommonLibrary.ErrorEntity> counts = SanadradData.BadArticleOccur(account, wrong, 4);
            Assert.Equal(2, counts.Count);                       // caption row, then one per year
            Assert.Equal(year.ToString(), counts[1].ECode);
            Assert.Equal("1", counts[1].EName);
            Assert.Single(SanadradData.BadArticleOccur(account, wrong, 5));
        }

        [Fact]
        public void Sanadrad_duplicate_lines_are_reported()
        {
            int year = Year();
            Guid account = Account(Unique("16"));
            Guid sanad = Voucher(year, "1", "1403/02/03");
            SanadradData.Insert(Line(sanad, account, 50, 0));
            SanadradData.Insert(Line(sanad, account, 0, 50));
            // A debit and a credit of 50 on one account are not duplicates. A second identical 50
            // credit makes both credit lines reported, hence two.
            Assert.Empty(SanadradData.AllSanadrad_MoshkelTekrar(year));
            SanadradData.Insert(Line(sanad, account, 0, 50));
            Assert.Equal(2, SanadradData.AllSanadrad_MoshkelTekrar(year).Count);
        }

        [Fact]
        public void Sanadrad_fix_article_fills_or_clears_a_level_of_one_account()
        {
            int year = Year();
            Guid account = Account(Unique("17")), other = Account(Unique("18"));
            Guid item = SubDetail(Unique("F"), Guid.NewGuid());
            Guid sanad = Voucher(year, "1", "1403/02/04");
            SanadradData.Insert(Line(sanad, account, 10, 0));
            SanadradData.Insert(Line(sanad, other, 0, 10));

            // UpdateForFixArticle writes the item into level 5 of the given account's lines only,
            // and the other account's line keeps Guid.Empty. UpdateForFixArticleNull then clears
            // that level again.
            SanadradData.UpdateForFixArticle(account, item, 5);
            Assert.Equal(item, SanadradData.SelectAll(sanad).Single(l => l.GAccID == account).GSubDetailID5);
            Assert.Equal(Guid.Empty, SanadradData.SelectAll(sanad).Single(l => l.GAccID == other).GSubDetailID5);

            SanadradData.UpdateForFixArticleNull(account, 5);
            Assert.Equal(Guid.Empty, SanadradData.SelectAll(sanad).Single(l => l.GAccID == account).GSubDetailID5);
        }

        [Fact]
        public void Sanadrad_fix_article_leaves_the_lines_that_have_an_item_at_the_level()
        {
            int year = Year();
            Guid cash = Account(Unique("37"));
            Guid ali = SubDetail(Unique("A"), Guid.NewGuid()), hasan = SubDetail(Unique("H"), Guid.NewGuid());
            Guid sanad = Voucher(year, "1", "1403/02/05");
            SanadradData.Insert(Line(sanad, cash, 10, 0));
            SanadradData.Insert(Line(sanad, cash, 20, 0, hasan));

            // At level 4 only the line without an item receives ali, and the line holding hasan
            // keeps it. The second call with hasan changes nothing, because by then both lines
            // have an item.
            SanadradData.UpdateForFixArticle(cash, ali, 4);
            Assert.Equal(new[] { (10m, ali), (20m, hasan) }, SanadradData.SelectAll(sanad).OrderBy(l => l.Debit).Select(l => (l.Debit, l.GSubDetailID)));
            SanadradData.UpdateForFixArticle(cash, hasan, 4);     // the line it filled has an item now
            Assert.Equal(ali, SanadradData.SelectAll(sanad).Single(l => l.Debit == 10).GSubDetailID);
        }

        [Fact]
        public void Sanadrad_change_account_and_detail_code_within_one_year()
        {
            int year = Year();
            Guid source = Account(Unique("19")), dest = Account(Unique("20"));
            Guid oldItem = SubDetail(Unique("O"), Guid.NewGuid()), newItem = SubDetail(Unique("N"), Guid.NewGuid());
            // Same number and date in two years, so only the year argument tells the lines apart.
            Guid sanad = Voucher(year, "1", "1403/03/01"), otherYear = Voucher(year + 1, "1", "1403/03/01");
            SanadradData.Insert(Line(sanad, source, 40, 0, oldItem));
            SanadradData.Insert(Line(otherYear, source, 40, 0, oldItem));

            // ChangeAccountCode and ChangeTafzilCode rewrite only lines of vouchers in the given
            // year. The year+1 voucher's line keeps its account and item.
            SanadradData.ChangeAccountCode(source, dest, year);
            SanadradData.ChangeTafzilCode(oldItem, newItem, 4, year);
            SanadradModel changed = SanadradData.SelectAll(sanad).Single();
            Assert.Equal(dest, changed.GAccID);
            Assert.Equal(newItem, changed.GSubDetailID);
            SanadradModel kept = SanadradData.SelectAll(otherYear).Single();
            Assert.Equal(source, kept.GAccID);
            Assert.Equal(oldItem, kept.GSubDetailID);

            // GetRemainTafzil gives the item's balance for the year. The moved 40 debit now counts
            // under newItem, and oldItem has nothing left in this year.
            Assert.Equal(40m, SanadradData.GetRemainTafzil(newItem, year));
            Assert.Equal(0m, SanadradData.GetRemainTafzil(oldItem, year));
        }

        [Fact]
        public void Sanadrad_profit_totals_of_temporary_accounts()
        {
            int year = Year();
            string prefix;
            // A six-digit prefix is shared by a Kol row and its two temporary children: sales of
            // kind 2 and costs of kind 1, both TempKind 2. The cash account gets its own parent
            // and the default TempKind 1, so it is not temporary.
            lock (random) prefix = random.Next(100000, 999999).ToString();
            Guid kol = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO tblCoding (AccLevel, Status, GAccID, AccCode, AccName, AccKind) VALUES (N'3', N'1', @G, @C, N'Income', 2)", ("@G", kol), ("@C", prefix));
            Guid sale = Guid.NewGuid(), cost = Guid.NewGuid(), cash = Account(prefix + "9" + random.Next(1000, 9999));
            StandInFixture.Execute("INSERT INTO tblCoding (AccLevel, Status, GAccID, AccCode, AccName, GParentID, AccKind, TempKind) VALUES (N'3', N'1', @G, @C, N'Sales', @P, 2, '2')", ("@G", sale), ("@C", prefix + "01"), ("@P", kol));
            StandInFixture.Execute("INSERT INTO tblCoding (AccLevel, Status, GAccID, AccCode, AccName, GParentID, AccKind, TempKind) VALUES (N'3', N'1', @G, @C, N'Costs', @P, 1, '2')", ("@G", cost), ("@C", prefix + "02"), ("@P", kol));
            Guid item = SubDetail(Unique("P"), Guid.NewGuid());
            // late falls outside 1403/01/01–1403/06/31. closing is stored below as the year's
            // GCloseTempSanadID.
            Guid sanad = Voucher(year, "1", "1403/04/01"), late = Voucher(year, "2", "1403/09/01"), closing = Voucher(year, "3", "1403/04/02");
            SanadradData.Insert(Line(sanad, sale, 0, 500, item));
            SanadradData.Insert(Line(sanad, cost, 200, 0));
            SanadradData.Insert(Line(sanad, cash, 300, 0));
            SanadradData.Insert(Line(late, sale, 0, 70));
            SanadradData.Insert(Line(closing, sale, 999, 0));
            StandInFixture.Execute("INSERT INTO tblGlobalValue (FinancialYear, AccYear, GCloseTempSanadID) VALUES (@Y, @Y, @G)", ("@Y", year), ("@G", closing));

            // The year overload gives one row per temporary account in the period, sale and cost.
            // Cash is left out, and so is the late 70.
            List<SanadradModel> all = SanadradData.SelectForProfitSanad(year, "1403/01/01", "1403/06/31");
            Assert.Equal(2, all.Count);                        // only temporary accounts, in the period
            Assert.Equal(999m, all.Single(l => l.GAccID == sale).Debit);   // this overload keeps the closing voucher
            // The item overload sums only lines carrying that item: the 500 sale credit. Remain is
            // debit minus credit (0 − 500 = −500), and RemainSood is its opposite.
            SanadradModel sales = SanadradData.SelectForProfitSanad("1403/01/01", "1403/06/31", item).Single();
            Assert.Equal(500m, sales.Credit);
            Assert.Equal(-500m, sales.Remain);
            Assert.Equal(500m, sales.RemainSood);

            // With 2 and 0 the rows stay per account. Sale's debit reads 0 instead of the closing
            // voucher's 999, and cost has 200.
            List<SanadradModel> perAccount = SanadradData.SelectForProfitSanad(year, 2, 0, "1403/01/01", "1403/06/31", Guid.Empty);
            Assert.Equal(new[] { 0m, 200m }, perAccount.Select(l => l.Debit).OrderBy(d => d));
            // With 1 and 6 the rows roll up to the six-character Kol code, the prefix. The 500
            // credit minus the 200 debit gives RemainSood 300. With 3 and 6 nothing comes back.
            SanadradModel rolled = SanadradData.SelectForProfitSanad(year, 1, 6, "1403/01/01", "1403/06/31", Guid.Empty).Single();
            Assert.Equal(prefix, rolled.AccCode);
            Assert.Equal(500m - 200m, rolled.RemainSood);
            Assert.Empty(SanadradData.SelectForProfitSanad(year, 3, 6, "1403/01/01", "1403/06/31", Guid.Empty));

            // Over the whole year the late 70 joins the credit (500 + 70 = 570). The debit stays
            // 200, so the closing voucher's 999 is still left out, and the single row has RowId 1.
            SanadradModel viaProcedure = SanadradData.SelectProfitSanad(year, 1, 6, "1403/01/01", "1403/12/29", Guid.Empty).Single();
            Assert.Equal(1, viaProcedure.RowId);
            Assert.Equal(570m, viaProcedure.Credit);
            Assert.Equal(200m, viaProcedure.Debit);

            // Summed only over lines that carry exactly the three given items; empty ones match the lines without items.
            Guid i5 = SubDetail(Unique("P"), Guid.NewGuid()), i6 = SubDetail(Unique("P"), Guid.NewGuid());
            // The 45 line carries items at levels 4, 5 and 6 and matches only when all three are
            // passed. Three empty ids match the itemless 200 debit and not this line.
            SanadradModel full = Line(sanad, cost, 45, 0, item);
            full.GSubDetailID5 = i5;
            full.GSubDetailID6 = i6;
            SanadradData.Insert(full);
            Assert.Equal(45m, SanadradData.SelectProfitSanad(cost, item, i5, i6, "1403/01/01", "1403/06/31", year));
            Assert.Equal(200m, SanadradData.SelectProfitSanad(cost, Guid.Empty, Guid.Empty, Guid.Empty, "1403/01/01", "1403/06/31", year));
        }

        [Fact]
        public void Sanadrad_merged_vouchers_lines_totals_and_print()
        {
            int year = Year();
            string code = Unique("21");
            Guid account = Account(code), other = Account(Unique("22"));
            Guid merged = Voucher(year, "10", "1403/05/05"), first = Voucher(year, "11", "1403/05/01"), second = Voucher(year, "12", "1403/05/02");
            SanadradData.Insert(Line(first, account, 100, 0));
            SanadradData.Insert(Line(first, other, 0, 100));
            SanadradData.Insert(Line(second, account, 50, 0));
            SanadradData.Insert(Line(second, other, 0, 50));
            // tblSanadrad2 links the merged voucher to its two source vouchers. The merged voucher
            // has no lines of its own, and the Sanad2 queries read the sources' lines through
            // these links.
            StandInFixture.Execute("INSERT INTO tblSanadrad2 (GSanadID, GSerialID) VALUES (@M, @A); INSERT INTO tblSanadrad2 (GSanadID, GSerialID) VALUES (@M, @B)",
                ("@M", merged), ("@A", first), ("@B", second));

            Assert.Equal(4, SanadradData.SelectSanadradBySanad2(merged).Count);
            // The Tajmi query sums per account. Its first row is the test's account with 100 + 50
            // = 150 debit. The Moin and Kol variants give the same 150, the Kol one under the
            // three-character code.
            SanadradModel total = SanadradData.SelectSanadradTajmiBySanad2(merged).First();
            Assert.Equal(code, total.AccCode);
            Assert.Equal(150m, total.Debit);
            Assert.Equal(150m, SanadradData.SelectSanadradTajmiMoinBySanad2(merged).First().Debit);
            SanadradModel kol = SanadradData.SelectSanadradTajmiKolBySanad2(merged).First();
            Assert.Equal(code.Substring(0, 3), kol.AccCode);
            Assert.Equal(150m, kol.Debit);

            System.Data.DataTable print = SanadradData.SelectSanadradPrintBySanad2(merged, 1).Tables[0];
            // One total row per Kol, side and source voucher, then one row per line with its amount as JozPrice.
            Assert.Equal(4 + 4, print.Rows.Count);
            // The JozPrice values add up to the four line amounts, 100 + 100 + 50 + 50 = 300, so
            // the total rows add nothing to the sum.
            Assert.Equal(300m, print.Rows.Cast<System.Data.DataRow>().Sum(r => Convert.ToDecimal(r["JozPrice"])));
            Assert.Equal(4 + 4 + 4 + 4, SanadradData.SelectSanadradPrintBySanad2(merged, 3).Tables[0].Rows.Count);

            // DeleteSanadrad2 takes a source voucher and drops its link. The merged voucher keeps
            // only the other source's two lines.
            SanadradData.DeleteSanadrad2(new SanadModel { GSanadID = first });
            Assert.Equal(2, SanadradData.SelectSanadradBySanad2(merged).Count);
        }

        [Fact]
        public void Sanadrad_print_classic_by_number_range_and_kind()
        {
            int year = Year();
            Guid account = Account(Unique("23"));
            Guid vat = SubDetail(Unique("V"), Guid.NewGuid());
            // Six-digit zero-padded numbers select the range. Kind 0 over 000001–000002 gives a's
            // and b's lines. Kind 101 over all three leaves only b's 20.
            Guid a = Voucher(year, "000001", "1403/01/10", operKind: 1), b = Voucher(year, "000002", "1403/01/11", operKind: 101), c = Voucher(year, "000003", "1403/01/12");
            SanadradModel line = Line(a, account, 10, 0);
            line.GSubDetailIDVAT = vat;
            SanadradData.Insert(line);
            SanadradData.Insert(Line(b, account, 20, 0));
            SanadradData.Insert(Line(c, account, 30, 0));

            System.Data.DataTable rows = SanadradData.SelectForPrintClassic(year, "000001", "000002", 0).Tables[0];
            Assert.Equal(2, rows.Rows.Count);
            Assert.Equal(20m, Convert.ToDecimal(SanadradData.SelectForPrintClassic(year, "000001", "000003", 101).Tables[0].Rows.Cast<System.Data.DataRow>().Single()[11]));
            // Column 11 holds the line amount and column 20 the VAT item's name. The expected name
            // is rebuilt from the item's code the way the SubDetail helper names it.
            System.Data.DataRow first = rows.Rows.Cast<System.Data.DataRow>().Single(r => Convert.ToDecimal(r[11]) == 10m);
            Assert.Equal("Name " + StandInFixture.Execute("SELECT SubDetailCode FROM tblSubDetailGroup WHERE GSubDetailID = @G", ("@G", vat)), first[20]);
        }

        [Fact]
        public void Sanadrad_check_cred_kind_reports_balances_against_the_accounts_nature()
        {
            int year = Year();
            Guid gu = Guid.NewGuid();
            string debitCode = Unique("24");
            Guid debitNatured = Account(debitCode, credKind: "1"), creditNatured = Account(Unique("25"), credKind: "2"), free = Account(Unique("26"));
            Guid saved = Voucher(year, "1", "1403/01/01");
            SanadradData.Insert(Line(saved, debitNatured, 100, 0));

            // An empty list with no voucher gives an empty result, not even a header. Otherwise
            // the first entry is a header, and each account whose balance goes against its nature
            // adds one entry.
            Assert.Empty(SanadradData.CheckCredKind(new List<SanadradModel>(), Guid.Empty, year, gu, "1403/02/01"));

            Guid editing = Guid.NewGuid();
            List<SanadradModel> ok = new List<SanadradModel> { Line(editing, debitNatured, 0, 80), Line(editing, free, 80, 0) };
            // The saved 100 debit less an 80 credit leaves 20 debit on the debit-natured account,
            // so only the header comes back. The free account has no nature to check.
            Assert.Single(SanadradData.CheckCredKind(ok, editing, year, gu, "1403/02/01"));       // header row only

            // 100 − 130 = −30 on the debit-natured account, and a 130 debit on the credit-natured
            // one. Both follow the header. EDesc holds the balance with one decimal, and EName1
            // holds the date passed in.
            List<SanadradModel> bad = new List<SanadradModel> { Line(editing, debitNatured, 0, 130), Line(editing, creditNatured, 130, 0) };
            List<DPA.CommonLibrary.ErrorEntity> errors = SanadradData.CheckCredKind(bad, editing, year, gu, "1403/02/01");
            Assert.Equal(3, errors.Count);
            DPA.CommonLibrary.ErrorEntity debitError = errors.Single(e => e.ECode == debitCode);
            Assert.Equal("-30.0", debitError.EDesc);
            Assert.Equal("1403/02/01", debitError.EName1);

            // Editing the saved voucher itself: its stored lines are replaced by the new ones.
            List<SanadradModel> replaced = new List<SanadradModel> { Line(saved, debitNatured, 0, 50) };
            // The saved 100 debit is replaced by a 50 credit, which leaves −50, so one error
            // follows the header.
            Assert.Equal(2, SanadradData.CheckCredKind(replaced, saved, year, gu, "1403/01/01").Count);
            // The same lines before the saved voucher's date would also be checked without it.
            Assert.Equal(2, SanadradData.CheckCredKind(replaced, Guid.Empty, year, gu, "1402/12/29").Count);
            // Without the voucher id and dated 1402/12/29, before the saved voucher's 1403/01/01,
            // only the new 50 credit counts: −50 and an error. Dated 1403/01/01, the saved 100
            // debit joins it: 100 − 50 = 50, and only the header remains.
            Assert.Single(SanadradData.CheckCredKind(replaced, Guid.Empty, year, gu, "1403/01/01"));
        }

        [Fact]
        public void Sanadrad_tick_statuses_and_ticking_a_line()
        {
            int code;
            // A random code from 1000 upward, drawn under the lock, so the tick status is unlikely
            // to meet another test's code.
            lock (random) code = random.Next(1000, int.MaxValue);
            TickStatusModel status = new TickStatusModel { TikStatusCode = code, TikStatusTitle = "Checked" };
            SanadradData.Insert_TickStatus(status);
            status.TikStatusTitle = "Checked twice";
            SanadradData.Update_TickStatus(status);
            Assert.Equal("Checked twice", SanadradData.SelectAll_TickStatus().Single(t => t.TikStatusCode == code).TikStatusTitle);
            // CanDelete_TickStatus is true while no line uses the code. It turns false once
            // UpdateTik puts the code on a line, and true again after the voucher's lines are
            // deleted.
            Assert.True(SanadradData.CanDelete_TickStatus(status));

            int year = Year();
            Guid sanad = Voucher(year, "1", "1403/08/01");
            SanadradData.Insert(Line(sanad, Account(Unique("27")), 10, 0));
            Guid line = SanadradData.SelectAll(sanad).Single().GSanadradID;
            SanadradData.UpdateTik(line, code, "R-17");
            // The TikDate IS NOT NULL condition shows that UpdateTik also stamps a date, beside
            // the tracking text.
            Assert.Equal("R-17", StandInFixture.Execute("SELECT TikRahgiri FROM tblSanadrad WHERE GSanadradID = @G AND TikDate IS NOT NULL", ("@G", line)));
            Assert.False(SanadradData.CanDelete_TickStatus(status));

            SanadradData.DeleteByGSanadID(sanad);
            Assert.True(SanadradData.CanDelete_TickStatus(status));
            SanadradData.Delete_TickStatus(code);
            Assert.DoesNotContain(SanadradData.SelectAll_TickStatus(), t => t.TikStatusCode == code);
        }

        [Fact]
        public void Sanadrad_sum_by_codes_lines_by_data_and_lookup()
        {
            int year = Year();
            string code = Unique("28"), itemCode = Unique("L");
            Guid account = Account(code);
            Guid item = SubDetail(itemCode, Guid.NewGuid());
            Guid sanad = Voucher(year, "1", "1403/10/01"), voided = Voucher(year, "2", "1403/10/01", status: 9);
            SanadradData.Insert(Line(sanad, account, 100, 0, item));
            SanadradData.Insert(Line(sanad, account, 0, 30));
            SanadradData.Insert(Line(voided, account, 0, 1000, item));

            // GetSumDebitCredit gives debit minus credit over the year, and an empty code matches
            // any. The account alone gives 100 − 30 = 70. With the item code it gives 100, because
            // the 30 credit has no item. The status-9 voucher's 1000 is left out, and another year
            // gives 0.
            Assert.Equal(70m, SanadradData.GetSumDebitCredit(year, code, "", "", ""));
            Assert.Equal(100m, SanadradData.GetSumDebitCredit(year, code, itemCode, "", ""));
            Assert.Equal(0m, SanadradData.GetSumDebitCredit(year + 1, code, "", "", ""));

            // SelectByData matches the date, the account and three items. Passing the item finds
            // lines carrying its code. Passing empty ids gives only the 30 credit, so an empty id
            // matches only lines without an item.
            SanadradModel withItem = SanadradData.SelectByData("1403/10/01", account, item, Guid.Empty, Guid.Empty).OrderBy(l => l.Debit).First();
            Assert.Equal(itemCode, withItem.SubDetailCode);
            Assert.Equal(30m, SanadradData.SelectByData("1403/10/01", account, Guid.Empty, Guid.Empty, Guid.Empty).Single().Credit);

            // NewAdmin supplies a user allowed to see every detail group. The itemless combination
            // comes first in the result.
            List<SanadradModel> lookup = SanadradData.SelectAllForLookup(year, NewAdmin());
            Assert.Equal(2, lookup.Count);                        // distinct account and detail-ledger combinations
            Assert.Equal(new[] { "", itemCode }, lookup.Select(l => l.SubDetailCode));
        }

        [Fact]
        public void Sanadrad_article_type_and_deleted_lines()
        {
            int year = Year();
            Guid sanad = Voucher(year, "1", "1403/11/01");
            SanadradData.Insert(Line(sanad, Account(Unique("29")), 10, 0));
            SanadradModel line = SanadradData.SelectAll(sanad).Single();
            // A new line has article type 0. After UpdateArticleType with a code from
            // ArticleTypeDAL, SelectAll returns that type's name.
            Assert.Equal(0, line.ArticleTypeCode);
            string typeName = Unique("Type ");
            ArticleTypeDAL.Insert(typeName);
            int typeCode = ArticleTypeDAL.SelectAll().Single(t => t.ArticleTypeName == typeName).ArticleTypeCode;
            SanadradData.UpdateArticleType(line.GSanadradID, typeCode);
            Assert.Equal(typeName, SanadradData.SelectAll(sanad).Single().ArticleTypeName);

            // DeleteBySanadID leaves the removed lines readable through SelectDeletedBySanadID and
            // SelectAllDeleted. The deleted line keeps its id, but its type reads as the fixed
            // name asserted below.
            Assert.Empty(SanadradData.SelectAllDeleted(sanad));
            SanadradData.DeleteBySanadID(sanad);
            SanadradModel deleted = SanadradData.SelectDeletedBySanadID(sanad).Single();
            Assert.Equal(line.GSanadradID, deleted.GSanadradID);
            Assert.Equal("سایر", deleted.ArticleTypeName);
            Assert.Single(SanadradData.SelectAllDeleted(sanad));
        }

        [Fact]
        public void Sanadrad_insert_to_other_db_copies_lines_with_their_ids()
        {
            int year = Year();
            Guid sanad = Voucher(year, "1", "1403/12/01");
            SanadradData.Insert(Line(sanad, Account(Unique("30")), 10, 0));
            SanadradData.Insert(Line(sanad, Account(Unique("31")), 0, 10));
            List<SanadradModel> lines = SanadradData.SelectAll(sanad);

            string catalog = "otherdb" + Guid.NewGuid().ToString("N").Substring(0, 6);
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(System.Configuration.ConfigurationManager.ConnectionStrings["SQLCOM"].ConnectionString);
            builder.InitialCatalog = catalog;
            // An empty list returns without error even though the text is no connection string.
            SanadradData.InsertToOtherDB(new List<SanadradModel>(), "not a connection string");
            // The lines are copied into a fresh catalog with their own GSanadradID and
            // CreatedDate. Both lines share the helper's fixed CreatedDate, so one @D value covers
            // them.
            SanadradData.InsertToOtherDB(lines, builder.ConnectionString);

            using (SqlConnection connection = new SqlConnection(builder.ConnectionString))
            {
                connection.Open();
                SqlCommand command = new SqlCommand("SELECT COUNT(*) FROM tblSanadrad WHERE GSanadID = @G AND GSanadradID IN (@A, @B) AND CreatedDate = @D", connection);
                command.Parameters.AddWithValue("@G", sanad);
                command.Parameters.AddWithValue("@A", lines[0].GSanadradID);
                command.Parameters.AddWithValue("@B", lines[1].GSanadradID);
                command.Parameters.AddWithValue("@D", lines[0].CreatedDate);
                Assert.Equal(2, command.ExecuteScalar());
            }
            Assert.Equal(2, SanadradData.SelectAll(sanad).Count);    // the source is left as it was
        }

        /// <summary>
        /// Takes the first table's rows that pass the filter, as an array. Callers pass r =&gt;
        /// true to take them all.
        /// </summary>
        private static System.Data.DataRow[] Rows(System.Data.DataSet set, Func<System.Data.DataRow, bool> where)
        {
            return set.Tables[0].Rows.Cast<System.Data.DataRow>().Where(where).ToArray();
        }

        [Fact]
        public void ControlAsnad_vouchers_without_operation_with_shared_operation_and_deleted_detail_items()
        {
            int year = Year();
            Guid daryaft = Guid.NewGuid();
            // A receipt (tblDaryaft) in the year serves as the operation that two vouchers share
            // through GOperID.
            StandInFixture.Execute("INSERT INTO tblDaryaft (GDaryaftID, DaryaftNo, DaryaftDate, Description, RegDate, FinancialYear) VALUES (@G, '17', '1403/02/01', N'Receipt', '1403/02/01', @Y)", ("@G", daryaft), ("@Y", year));
            // orphan gets a random GOperID that matches no operation, so it is the one voucher
            // reported without one.
            Guid orphan = Voucher(year, "1", "1403/02/01");
            Voucher(year, "4", "1403/02/01", operKind: 110);     // kinds the check leaves out (110 among them) are not reported
            Guid first = Voucher(year, "2", "1403/02/01", operation: daryaft), second = Voucher(year, "3", "1403/02/02", operation: daryaft);
            Guid gone = Guid.NewGuid();
            // The line names an item id that has no tblSubDetailGroup row, so
            // GetSanadTafzilDeleted reports its voucher.
            SanadradData.Insert(Line(second, Account(Unique("32")), 10, 0, gone));

            System.Data.DataRow[] without = Rows(ControlAsnadDAL.GetSanadWithoutOperation(year), r => true);
            Assert.Equal(orphan, (Guid)without.Single()["GSanadID"]);

            // GetMultiSanad lists the vouchers whose operation is shared. Column 1 holds the
            // receipt number 17, and column 2 the count, 2.
            System.Data.DataRow[] multi = Rows(ControlAsnadDAL.GetMultiSanad(year), r => true);
            Assert.Equal(new[] { first, second }.OrderBy(g => g), multi.Select(r => (Guid)r["GSanadID"]).OrderBy(g => g));
            Assert.All(multi, r => Assert.Equal("17", r[1]));
            Assert.All(multi, r => Assert.Equal(2, Convert.ToInt32(r[2])));

            System.Data.DataRow deleted = Rows(ControlAsnadDAL.GetSanadTafzilDeleted(year), r => true).Single();
            Assert.Equal(second, (Guid)deleted["GSanadID"]);
        }

        [Fact]
        public void ControlAsnad_operations_without_voucher_and_sharing_one_voucher()
        {
            int year = Year();
            Guid sanad = Voucher(year, "1", "1403/03/01");
            // loose has no voucher, posted and shared point at the same voucher, pass is written
            // with no voucher link, and the purchase invoice has no GSanadID.
            Guid loose = Guid.NewGuid(), posted = Guid.NewGuid(), shared = Guid.NewGuid(), pass = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO tblDaryaft (GDaryaftID, DaryaftNo, DaryaftDate, Description, RegDate, FinancialYear) VALUES (@G, '21', '1403/03/01', N'Loose', '1403/03/01', @Y)", ("@G", loose), ("@Y", year));
            StandInFixture.Execute("INSERT INTO tblDaryaft (GDaryaftID, DaryaftNo, DaryaftDate, Description, RegDate, FinancialYear, GSanadID) VALUES (@G, '22', '1403/03/01', N'Posted', '1403/03/01', @Y, @S)", ("@G", posted), ("@Y", year), ("@S", sanad));
            StandInFixture.Execute("INSERT INTO tblPardakht (GPardakhtID, PardakhtNo, PardakhtDate, Description, RegDate, FinancialYear, GSanadID) VALUES (@G, '23', '1403/03/01', N'Shared', '1403/03/01', @Y, @S)", ("@G", shared), ("@Y", year), ("@S", sanad));
            StandInFixture.Execute("INSERT INTO tblChkpPass (GPassID, PassDate, Description) VALUES (@G, '1403/03/02', N'Pass')", ("@G", pass));
            StandInFixture.Execute("INSERT INTO BuyFacture (BuyFactureNo, BuyFactureDate, BuyFactureDesc, CreatedDate, FinancialYear) VALUES ('24', @D, N'Buy', '1403/03/03', @Y)", ("@D", new DateTime(2024, 3, 20)), ("@Y", year));

            // GetWithoutSanad gathers operations from several tables that lack a voucher. loose
            // and pass appear, posted does not, and the purchase's DateTime 2024-03-20 shows as
            // 1403/01/01 in column 3.
            System.Data.DataSet without = ControlAsnadDAL.GetWithoutSanad(year);
            Assert.Single(Rows(without, r => (Guid)r["GOperID"] == loose));
            Assert.Empty(Rows(without, r => (Guid)r["GOperID"] == posted));
            Assert.Single(Rows(without, r => (Guid)r["GOperID"] == pass));
            Assert.Single(Rows(without, r => r[3].ToString() == "1403/01/01"));     // the purchase's date, as Shamsi

            // GetMultiOperation reports operations sharing one voucher: receipt 22 and payment 23.
            // Each carries the count 2 in column 0 and the shared voucher's id.
            System.Data.DataRow[] multi = Rows(ControlAsnadDAL.GetMultiOperation(year), r => true);
            Assert.Equal(new[] { "22", "23" }, multi.Select(r => r[2].ToString()).OrderBy(n => n));
            Assert.Equal(new[] { posted, shared }.OrderBy(g => g), multi.Select(r => (Guid)r["GOperID"]).OrderBy(g => g));
            Assert.All(multi, r => Assert.Equal(2, Convert.ToInt32(r[0])));
            Assert.All(multi, r => Assert.Equal(sanad, (Guid)r["GSanadID"]));
        }

        [Fact]
        public void ControlAsnad_stock_numbering_gaps_are_flagged()
        {
            int year = Year();
            Guid inv = Guid.NewGuid(), customer = SubDetail(Unique("C"), Guid.NewGuid());
            StandInFixture.Execute("INSERT INTO tblInv (GInvID, InvName) VALUES (@G, N'Main')", ("@G", inv));
            // Receipts are numbered 1, 2, 5 and 6; issues are 3, 2, 5 and 6, since 000001 is
            // swapped for 000003. STS is 1 when a number follows the one before it and 0 at a gap.
            foreach (string no in new[] { "000001", "000002", "000005", "000006" })
            {
                StandInFixture.Execute("INSERT INTO tblReceiptStock (ReceiptStockNo, ReceiptStockDate, ReciveKindCode, GInvID, GCustID, FinalStatusCode, FinancialYear) VALUES (@N, '1403/04/01', 1, @I, @C, 1, @Y)",
                    ("@N", no), ("@I", inv), ("@C", customer), ("@Y", year));
                StandInFixture.Execute("INSERT INTO tblOrderStock (OrderStockNo, OrderStockDate, OrderKindCode, GInvID, GTafzilID, FinalStatusCode, FinancialYear) VALUES (@N, '1403/04/01', 1, @I, @C, 1, @Y)",
                    ("@N", no == "000001" ? "000003" : no), ("@I", inv), ("@C", customer), ("@Y", year));
            }

            // Receipts read 1, 1, 0, 1 because 5 follows 2. Column 7 holds the inventory name.
            // NewAdmin supplies a user who may see every detail group.
            System.Data.DataRow[] receipts = Rows(ControlAsnadDAL.GetResidAnbarTartib(year, NewAdmin()), r => true);
            Assert.Equal(new[] { "1", "1", "0", "1" }, receipts.Select(r => r["STS"].ToString()));
            Assert.Equal("Main", receipts[0][7]);
            // The issues start at 000002, so the first is flagged as well.
            System.Data.DataRow[] issues = Rows(ControlAsnadDAL.GetHavaleTartib(year, NewAdmin()), r => true);
            Assert.Equal(new[] { "0", "1", "0", "1" }, issues.Select(r => r["STS"].ToString()));
        }

        [Fact]
        public void ControlAsnad_sale_invoice_and_official_numbering_gaps_are_flagged()
        {
            int year = Year();
            Guid branch = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO Branches (GBranchId, BranchName) VALUES (@G, N'Center')", ("@G", branch));
            // Invoices 1, 2 and 4; numbers 1 and 4 are official, numbered 00001 and 00003. The
            // invoice check flags the gap before 4. The official check reads only official
            // invoices, so it flags 00003 after 00001. Column 7 holds the branch name.
            string[][] invoices = { new[] { "000001", "1", "00001" }, new[] { "000002", "0", "" }, new[] { "000004", "1", "00003" } };
            foreach (string[] f in invoices)
                StandInFixture.Execute("INSERT INTO SaleFactorMaster (SaleFactorNo, SaleFactorDate, GBranchID, IsLegal, LegalNo, AccYear) VALUES (@N, '1403/05/01', @B, @L, @R, @Y)",
                    ("@N", f[0]), ("@B", branch), ("@L", f[1] == "1"), ("@R", f[2]), ("@Y", year));

            System.Data.DataRow[] sales = Rows(ControlAsnadDAL.GetSaleFactorTartib(year), r => true);
            Assert.Equal(new[] { "1", "1", "0" }, sales.Select(r => r["STS"].ToString()));
            Assert.Equal("Center", sales[0][7]);
            System.Data.DataRow[] official = Rows(ControlAsnadDAL.GetSaleRasmiTartib(year), r => true);
            Assert.Equal(new[] { "1", "0" }, official.Select(r => r["STS"].ToString()));
        }

        [Fact]
        public void Sanadrad_petty_cash_remain_and_costs_paid_report()
        {
            int year = Year();
            string cashCode = Unique("33"), costCode = Unique("34");
            Guid cashAccount = Account(cashCode), costAccount = Account(costCode);
            Guid holder = SubDetail(Unique("H"), Guid.NewGuid());
            Guid fund = Guid.NewGuid(), otherFund = Guid.NewGuid();
            // Two funds share one cash account and differ by their holder item. Only lines
            // carrying a fund's item count toward its remain.
            StandInFixture.Execute("INSERT INTO TanKhah (GTankhahID, TankhahName, GAccID, GTafzilID) VALUES (@G, N'Fund', @A, @T)", ("@G", fund), ("@A", cashAccount), ("@T", holder));
            StandInFixture.Execute("INSERT INTO TanKhah (GTankhahID, TankhahName, GAccID, GTafzilID) VALUES (@G, N'Other', @A, @T)", ("@G", otherFund), ("@A", cashAccount), ("@T", SubDetail(Unique("H"), Guid.NewGuid())));

            Guid charge = Voucher(year, "1", "1403/06/01"), voided = Voucher(year, "2", "1403/06/01", status: 9);
            SanadradData.Insert(Line(charge, cashAccount, 900, 0, holder));
            SanadradData.Insert(Line(voided, cashAccount, 5000, 0, holder));
            Guid paid = Voucher(year, "3", "1403/06/05", operKind: 101);
            SanadradModel cost = Line(paid, costAccount, 250, 0);
            cost.ArticleTypeCode = 1;
            SanadradData.Insert(cost);
            SanadradData.Insert(Line(paid, cashAccount, 0, 250, holder));

            // 900 charged minus 250 paid gives 650, with the status-9 voucher's 5000 left out. The
            // other fund's item has no lines, so it gives 0. Text that closes the quoted list and
            // appends a statement gives 0 and leaves the lines in place.
            Assert.Equal(650m, SanadradData.GetRemainTankhah("'" + fund + "'", year));
            Assert.Equal(0m, SanadradData.GetRemainTankhah("'" + otherFund + "'", year));
            Assert.Equal(0m, SanadradData.GetRemainTankhah("'" + fund + "'); DELETE FROM tblSanadrad; --", year));

            Guid tankhahCost = Guid.NewGuid(), detail = Guid.NewGuid();
            // A fund cost dated within the period, with one 120 detail on the cost account. It
            // adds its own report row beside the 250 voucher line of ArticleTypeCode 1.
            StandInFixture.Execute("INSERT INTO TankhahCost (GTankhahCostID, TankhahCostNo, Atf, CreateDate, GTankhahID, FinancialYear) VALUES (@G, '7', 7, '1403/06/03', @T, @Y)", ("@G", tankhahCost), ("@T", fund), ("@Y", year));
            StandInFixture.Execute("INSERT INTO TankhahCostDetail (GTankhahCostDetailID, GTankhahCostID, GAccID, Price, Description, TankhahCostTypeCode) VALUES (@G, @C, @A, 120, N'Taxi', 1)", ("@G", detail), ("@C", tankhahCost), ("@A", costAccount));

            // Column 13 holds the fund cost's amount, column 5 the cost account and column 23 the
            // voucher line's amount. Column 15 holds the cash account, which is the other side in
            // both rows.
            System.Data.DataRow[] report = Rows(SanadradData.SelectReportCostPayed("1403/06/01", "1403/06/31", year, NewAdmin()), r => true);
            Assert.Equal(2, report.Length);
            System.Data.DataRow fromFund = report.Single(r => (Guid)r["GOperId"] == detail);
            Assert.Equal(120m, Convert.ToDecimal(fromFund[13]));
            Assert.Equal(cashCode, fromFund[15]);                 // the fund's own account is the other side
            System.Data.DataRow fromVoucher = report.Single(r => (Guid)r["GOperId"] == paid);
            Assert.Equal(costCode, fromVoucher[5]);
            Assert.Equal(cashCode, fromVoucher[15]);
            Assert.Equal(250m, Convert.ToDecimal(fromVoucher[23]));
        }

        [Fact]
        public void Sanadrad_lines_of_a_bank_account_for_statement_differences()
        {
            int year = Year();
            Guid bank = Account(Unique("35")), item = SubDetail(Unique("K"), Guid.NewGuid());
            Guid account = Guid.NewGuid();
            // The bank account row ties the bank ledger account to its level-4 item.
            // SelectForMoghayerat reads the lines carrying that pair within the period.
            StandInFixture.Execute("INSERT INTO tblAccountNo (GAccountId, AccountName, AccountNo, GBankID, GAccSubDetailID4) VALUES (@G, N'Current', '123', @B, @I)", ("@G", account), ("@B", bank), ("@I", item));
            Guid sanad = Voucher(year, "1", "1403/07/01"), late = Voucher(year, "2", "1403/09/01");
            SanadradData.Insert(Line(sanad, bank, 300, 0, item));
            SanadradData.Insert(Line(sanad, bank, 0, 40, item));
            SanadradData.Insert(Line(sanad, bank, 0, 99, SubDetail(Unique("K"), Guid.NewGuid())));   // another detail-ledger item
            SanadradData.Insert(Line(late, bank, 0, 7, item));
            // The 40 credit gets a resolve record. By default only the unresolved 300 debit comes
            // back, and with true both lines do. The 99 with another item and the late 7 stay out.
            // Over the longer period, SelectForMoghayeratResolve returns only the resolved line,
            // with the voucher's date as RegDate.
            Guid resolvedLine = SanadradData.SelectAll(sanad).Single(l => l.Credit == 40).GSanadradID, resolve = Guid.NewGuid();
            MoghayeratResolveDAL.Insert(new MoghayeratResolveModel { GResolveID = resolve, GSanadRadID = resolvedLine, Description = "" });

            MoghayeratSanadradModel open = SanadradData.SelectForMoghayerat(account, "1403/07/01", "1403/07/31").Single();
            Assert.Equal(300m, open.Debit);
            Assert.Equal(Guid.Empty, open.GResolveID);
            List<MoghayeratSanadradModel> all = SanadradData.SelectForMoghayerat(account, "1403/07/01", "1403/07/31", true);
            Assert.Equal(2, all.Count);
            Assert.Equal(resolve, all.Single(m => m.Credit == 40).GResolveID);
            MoghayeratSanadradModel resolved = SanadradData.SelectForMoghayeratResolve(account, "1403/07/01", "1403/12/29").Single();
            Assert.Equal(resolvedLine, resolved.GSanadradID);
            Assert.Equal("1403/07/01", resolved.RegDate);
        }
    }
}
