/*
 * Runs xUnit facts in the shared "db" collection against a live database to check the voucher data
 * layer, SanadData. Each fact takes an unused financial year from NewYear, so numbering, year
 * settings and summaries start empty. It then seeds data through helpers that save vouchers with
 * SanadData.Insert or write rows with the fixture's Execute, calls the method under test, and
 * asserts on the result or on rows read back with SQL. NewAccount, NewSubDetail, NewUser and
 * NewClosedYear build the accounts, detail accounts, users with a parent, and a year whose opening
 * and closing vouchers are named in tblGlobalValue. Facts that change process-wide settings on
 * AHelper or CGolobalValueModel save them first and restore them in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using JalnovoAccModel;
using Xunit;
using static CaldaNia.Tests.StandInFixture;

namespace CaldaNia.Tests
{
    /// <summary>Area 2: vouchers (SanadData).</summary>
    [Collection("db")]
    public class VoucherTests
    {
        /// <summary>
        /// Seed shared by every fact: a random start in [100000, 900000), since the upper bound of
        /// Random.Next is exclusive, so year numbers are unlikely to meet rows that earlier runs
        /// left in the same database.
        /// </summary>
        static int lastYear = new Random().Next(100000, 900000);

        /// <summary>A financial year no other test uses, so numbering starts afresh.</summary>
        static int NewYear()
        {
            // Interlocked.Add returns the value after adding, so facts running at the same time
            // each get their own year; the first call returns seed + 1.
            return System.Threading.Interlocked.Add(ref lastYear, 1);
        }

        /// <summary>
        /// Builds an unsaved line; leaving gSubDetail at its default stores Guid.Empty, meaning the
        /// line carries no detail account.
        /// </summary>
        static SanadradModel Line(Guid gAcc, decimal debit, decimal credit, Guid gSubDetail = default(Guid))
        {
            return new SanadradModel { GAccID = gAcc, Debit = debit, Credit = credit, Description = "line", GSubDetailID = gSubDetail };
        }

        /// <summary>A balanced voucher of two lines (debit gDebit, credit gCredit) saved through SanadData.Insert.</summary>
        static Guid NewSanad(int year, string date, decimal amount = 100, Guid createdBy = default(Guid), string sanadNo = null,
            int operKind = 0, Guid gOper = default(Guid), Guid gDebit = default(Guid), Guid gCredit = default(Guid))
        {
            // Both lines carry the same amount, so debits equal credits and Insert treats the
            // voucher as balanced; a side with no account gets a fresh Guid that matches no
            // tblCoding row. A null SanadNo lets Insert assign the next number of the year, which
            // is how the first voucher of a fresh year becomes "000001".
            SanadModel sanad = new SanadModel
            {
                SanadNo = sanadNo, SanadDate = date, SanadDesc = "voucher " + date, FinancialYear = year, OperKind = operKind, GOperID = gOper,
                CreatedBy = createdBy, CreatedDate = date,
                lstSanadrad = new List<SanadradModel>
                {
                    Line(gDebit == default(Guid) ? Guid.NewGuid() : gDebit, amount, 0),
                    Line(gCredit == default(Guid) ? Guid.NewGuid() : gCredit, 0, amount),
                },
            };
            // Returns the id that Insert gives the saved voucher; later facts look the voucher up
            // by this id.
            return SanadData.Insert(sanad);
        }

        static int LineCount(Guid gSanad)
        {
            // Counts saved lines straight from tblSanadrad; Convert.ToInt32 turns the scalar
            // object returned by Execute into an int.
            return Convert.ToInt32(StandInFixture.Execute("SELECT COUNT(*) FROM tblSanadrad WHERE GSanadID = @G", ("@G", gSanad)));
        }

        static Guid NewUser(Guid parent)
        {
            // The name is "user " plus the first six hex digits of the id; facts only check the
            // "user " prefix through CreatedByName and OkName.
            Guid user = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO TUA_User (GuCode, uName) VALUES (@G, @N)", ("@G", user), ("@N", "user " + user.ToString("N").Substring(0, 6)));
            // The TUA_ChildUser row with CanView 1 puts the user under parent; facts that pass
            // parent to the list methods expect to see vouchers created by this user.
            StandInFixture.Execute("INSERT INTO TUA_ChildUser (ParentGuCode, GuCode, CanView) VALUES (@P, @G, 1)", ("@P", parent), ("@G", user));
            return user;
        }


        /// <summary>A Kol account and a Moin account under it (tblCoding is written by area 1's classes).</summary>
        static (Guid Kol, Guid Moin) NewAccount(string code)
        {
            // The Kol row has no GParentID. Its Moin gets code + "01" and points to it, so the
            // Moin code is always two characters longer than the Kol code, which the review facts
            // rely on when they pass len + 2.
            Guid kol = Guid.NewGuid(), moin = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO tblCoding (GAccID, AccCode, AccName) VALUES (@G, @C, @N)", ("@G", kol), ("@C", code), ("@N", "Kol " + code));
            StandInFixture.Execute("INSERT INTO tblCoding (GAccID, AccCode, AccName, GParentID) VALUES (@G, @C, @N, @P)",
                ("@G", moin), ("@C", code + "01"), ("@N", "Moin " + code), ("@P", kol));
            return (kol, moin);
        }

        /// <summary>A detail account in a detail group of its own (sub-details are seen through their group).</summary>
        static Guid NewSubDetail(string code)
        {
            // Each call makes a new detail group, so the sub-detail is never in a group shared
            // with another fact.
            Guid g = Guid.NewGuid(), group = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO tblDetailGroup (GDetailID, DetailName) VALUES (@D, @N)", ("@D", group), ("@N", "Group " + code));
            StandInFixture.Execute("INSERT INTO tblSubDetailGroup (GSubDetailID, GDetailID, SubDetailCode, SubDetailName) VALUES (@G, @D, @C, @N)",
                ("@G", g), ("@D", group), ("@C", code), ("@N", "Tafzil " + code));
            return g;
        }

        static string Code()
        {
            // Eight hex digits of a new Guid keep codes apart between facts. Callers usually add a
            // leading digit, giving a nine-character Kol code and an eleven-character Moin code.
            return Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        [Fact]
        public void Insert_numbers_saves_lines_and_updates_in_place()
        {
            // Both vouchers are saved by the same user, so the first gets "000001" and the second
            // "000002" in insert order.
            int year = NewYear();
            Guid user = NewUser(Guid.NewGuid());
            Guid first = NewSanad(year, "1403/01/05", createdBy: user);
            Guid second = NewSanad(year, "1403/01/06", createdBy: user);

            SanadModel sanad = SanadData.Select(first);
            Assert.Equal("000001", sanad.SanadNo);
            // A balanced new voucher is expected in status "0"; the next fact shows that an
            // unbalanced one gets "9".
            Assert.Equal("0", sanad.Status);
            // SanadMosalsal is expected to be 1 for the first voucher of the year.
            Assert.Equal(1, sanad.SanadMosalsal);
            Assert.StartsWith("user ", sanad.CreatedByName);
            Assert.Equal("000002", SanadData.Select(second).SanadNo);
            Assert.Equal(2, LineCount(first));

            // Saving again under the same id updates the voucher and replaces its lines.
            sanad.SanadDesc = "changed";
            // Clearing SanadNo before saving again checks that an update keeps the stored number
            // "000001" and does not draw a new one.
            sanad.SanadNo = null;
            // Of these three lines the last has no debit and no credit; the line count of 2
            // afterwards shows the all-zero line is left out and the old two lines are replaced,
            // not added to.
            sanad.lstSanadrad = new List<SanadradModel> { Line(Guid.NewGuid(), 5, 0), Line(Guid.NewGuid(), 0, 5), Line(Guid.NewGuid(), 0, 0) };
            // Insert returns the same id, so a model that carries an existing GSanadID updates
            // that voucher in place.
            Assert.Equal(first, SanadData.Insert(sanad));
            Assert.Equal("changed", SanadData.Select(first).SanadDesc);
            Assert.Equal("000001", SanadData.Select(first).SanadNo);
            Assert.Equal(2, LineCount(first));
        }

        [Fact]
        public void Insert_marks_unbalanced_skips_empty_and_refuses_a_taken_number()
        {
            int year = NewYear();
            // Debit 100 against credit 40 leaves a difference of 60, so the voucher is saved but
            // marked unbalanced.
            SanadModel unbalanced = new SanadModel
            {
                SanadDate = "1403/02/01", FinancialYear = year,
                lstSanadrad = new List<SanadradModel> { Line(Guid.NewGuid(), 100, 0), Line(Guid.NewGuid(), 0, 40) },
            };
            Guid g = SanadData.Insert(unbalanced);
            Assert.Equal("9", SanadData.Select(g).Status);

            // The voucher's only line is all zero; after that line is dropped nothing remains, so
            // Insert saves nothing and returns Guid.Empty.
            SanadModel empty = new SanadModel { SanadDate = "1403/02/01", FinancialYear = year, lstSanadrad = new List<SanadradModel> { Line(Guid.NewGuid(), 0, 0) } };
            Assert.Equal(Guid.Empty, SanadData.Insert(empty));
            // A transferred voucher (kind 110) is saved without lines.
            empty.OperKind = 110;
            // The same model with OperKind 110 is saved and gets a real id even though it has no
            // usable line.
            Assert.NotEqual(Guid.Empty, SanadData.Insert(empty));

            // "000001" is already held by the unbalanced voucher of this year. Assert.Throws
            // checks the exact type, so Insert must throw System.Exception itself and not a
            // subclass; the message must contain the fixed text checked on the next line.
            Exception ex = Assert.Throws<Exception>(() => NewSanad(year, "1403/02/02", sanadNo: "000001"));
            Assert.Contains("تکراری", ex.Message);
        }
    

        [Fact]
        public void Delete_keeps_a_stamped_copy_listed_among_deleted_vouchers()
        {
            int year = NewYear();
            // parent has no user row of its own and only links user beneath it. other hangs under
            // a different random parent, so nothing created by other is visible to parent.
            Guid parent = Guid.NewGuid(), user = NewUser(parent), other = NewUser(Guid.NewGuid());
            Guid gone = NewSanad(year, "1403/03/01", createdBy: user);
            Guid kept = NewSanad(year, "1403/03/02", createdBy: user);
            Guid foreign = NewSanad(year, "1403/03/03", createdBy: other);

            // The second argument is recorded as the deleter: the query on View_Sanad_Deleted
            // below expects DeletedBy to equal parent.
            SanadData.Delete(gone, parent);
            // After Delete the voucher and its lines are gone from the live tables, but
            // SelectDeleted still returns a copy that keeps the original number.
            Assert.Null(SanadData.Select(gone));
            Assert.Equal(0, LineCount(gone));
            SanadModel deleted = SanadData.SelectDeleted(gone);
            Assert.Equal("000001", deleted.SanadNo);
            Assert.Equal(parent, (Guid)StandInFixture.Execute("SELECT DeletedBy FROM View_Sanad_Deleted WHERE GSanadID = @G", ("@G", gone)));

            // The foreign voucher is deleted too, to show that the deleted list below is filtered
            // by who may see it: only gone comes back for parent.
            SanadData.Delete(foreign, other);
            Assert.Equal(new[] { gone }, SanadData.SelectAllDeleted(year, parent).Select(s => s.GSanadID));
            // All three active lists, including the Fasl form limited to a date range over the
            // month, return only kept: gone is deleted and foreign belongs to another parent.
            Assert.Equal(new[] { kept }, SanadData.SelectAll(year, parent).Select(s => s.GSanadID));
            Assert.Equal(new[] { kept }, SanadData.SelectAllWithOperKindName(year, parent).Select(s => s.GSanadID));
            Assert.Equal(new[] { kept }, SanadData.SelectAllWithOperKindNameAndFasl(year, "1403/03/01", "1403/03/31", parent).Select(s => s.GSanadID));
        }

        [Fact]
        public void Delete_by_operation_and_by_date()
        {
            int year = NewYear();
            Guid oper = Guid.NewGuid();
            // The three vouchers share one operation id: a and b are kind 10, c is kind 20.
            Guid a = NewSanad(year, "1403/04/01", operKind: 10, gOper: oper);
            Guid b = NewSanad(year, "1403/04/02", operKind: 10, gOper: oper);
            Guid c = NewSanad(year, "1403/04/03", operKind: 20, gOper: oper);
            // The lookup by operation and kind 10 must name the kind with the fixed text read from
            // the kind table.
            Assert.Equal("دریافت", SanadData.SelectByOperID_OperKind(oper, 10).OperKindNameFromTable);

            // Keeps a and removes the other kind-10 vouchers of the same operation, here b; the
            // last argument is a fresh user id.
            SanadData.DeleteExtraByGOperId(a, oper, 10, Guid.NewGuid());
            Assert.NotNull(SanadData.Select(a));
            Assert.Null(SanadData.Select(b));
            // Removes what is left of kind 10 for the operation, here a, and leaves the kind-20
            // voucher c alone.
            SanadData.DeleteByGOperId(oper, 10, Guid.NewGuid());
            Assert.Null(SanadData.Select(a));
            Assert.NotNull(SanadData.Select(c));

            // This range ends the day before c's date, so c stays. The next call's range ends on
            // c's date and removes c and its lines, so the end date is inclusive.
            SanadData.DeleteSanadByDate(20, "1403/04/01", "1403/04/02", year);
            Assert.NotNull(SanadData.Select(c));
            SanadData.DeleteSanadByDate(20, "1403/04/01", "1403/04/03", year);
            Assert.Null(SanadData.Select(c));
            Assert.Equal(0, LineCount(c));
        }

        [Fact]
        public void Renumbering_and_number_lookups()
        {
            int year = NewYear();
            Guid parent = Guid.NewGuid(), user = NewUser(parent);
            // Inserted in the order third day, first day, second day, so numbers 1, 2 and 3 follow
            // insert order and not date order.
            Guid a = NewSanad(year, "1403/05/03", createdBy: user);
            Guid b = NewSanad(year, "1403/05/01", createdBy: user);
            Guid c = NewSanad(year, "1403/05/02", createdBy: user);

            // MaxSanadNo returns the highest number without zero padding; Guid.Empty is passed as
            // the second argument.
            Assert.Equal("3", SanadData.MaxSanadNo(year, Guid.Empty));
            SanadCriteria criteria = SanadData.GetCriteria(year);
            // GetCriteria returns the padded lowest and highest numbers and the earliest and
            // latest dates of the year.
            Assert.Equal(("000001", "000003", "1403/05/01", "1403/05/03"), (criteria.MinNo, criteria.MaxNo, criteria.MinDate, criteria.MaxDate));
            // Navigation is by number: after 2 (b) comes c (3), before it comes a (1), and after
            // the last number there is nothing, so Guid.Empty.
            Assert.Equal(c, SanadData.GetNextSanadId(year, 2, parent));
            Assert.Equal(a, SanadData.GetPreSanadId(year, 2, parent));
            Assert.Equal(Guid.Empty, SanadData.GetNextSanadId(year, 3, parent));

            // Renumbered by date: b, c, a.
            SanadData.ReSanadNo("10", year);
            Assert.Equal(new[] { "000010", "000011", "000012" }, new[] { b, c, a }.Select(g => SanadData.Select(g).SanadNo));
            // SelectbyFinancialYearList is expected to return the vouchers in their new number
            // order.
            Assert.Equal(new[] { b, c, a }, SanadData.SelectbyFinancialYearList(year).Select(s => s.GSanadID));

            // Make room for a voucher at 11: 11 and 12 move up by one.
            SanadData.IncreaseSanadNo("000011", "999999", year);
            Assert.Equal(new[] { "000010", "000012", "000013" }, new[] { b, c, a }.Select(g => SanadData.Select(g).SanadNo));
            Assert.Null(SanadData.Exists("000011", year));

            // The old number is passed with spaces around it and b is still found, so the number
            // is compared after trimming. b moves to 000011 and its date changes to the given one.
            SanadData.UpdateSanadNo(" 000010 ", "000011", year, "1403/05/09");
            SanadModel moved = SanadData.Exists("000011", year);
            Assert.Equal((b, "1403/05/09"), (moved.GSanadID, moved.SanadDate));
            // Without the date argument only the number changes.
            SanadData.UpdateSanadNo("000011", "000020", year);
            Assert.Equal("000020", SanadData.Select(b).SanadNo);
        }

        [Fact]
        public void Status_notes_and_kind_updates()
        {
            int year = NewYear();
            Guid g = NewSanad(year, "1403/06/01");
            SanadModel sanad = SanadData.Select(g);
            // With one voucher in status "0" the year's status query returns 1; after UpdateStatus
            // moves the voucher to "1" it returns null.
            Assert.Equal(1, SanadData.SelectbyFinancialYear_Status(year));
            // A voucher is not yet approved right after Insert.
            Assert.False(SanadData.IsOk(g));

            Guid approver = NewUser(Guid.NewGuid());
            // OkSanad stores the status "2", the approver and the approval date; IsOk is then true
            // and OkName is read from the approver's user row.
            sanad.Status = "2"; sanad.OkBy = approver; sanad.OkDate = "1403/06/02";
            SanadData.OkSanad(sanad);
            Assert.True(SanadData.IsOk(g));
            // SanadID is the numeric id assigned on save; SelectGIDByID maps it back to the
            // voucher's Guid.
            Assert.Equal(g, SanadData.SelectGIDByID(sanad.SanadID));
            Assert.StartsWith("user ", SanadData.Select(g).OkName);

            SanadData.UpdateStatus(sanad, "1");
            Assert.Null(SanadData.SelectbyFinancialYear_Status(year));

            // A null note is stored and read back as an empty string, while the other two notes
            // keep their text.
            sanad.SanadNote1 = "n1"; sanad.SanadNote2 = null; sanad.SanadNote3 = "n3";
            SanadData.UpdateNote(sanad);
            SanadModel noted = SanadData.Select(g);
            Assert.Equal(("n1", "", "n3"), (noted.SanadNote1, noted.SanadNote2, noted.SanadNote3));

            sanad.OperKind = 20;
            SanadData.UpdateOperKind(sanad);
            Assert.Equal(20, SanadData.Select(g).OperKind);
            // SelectbyFinancialYear returns a DataSet whose first table has a FinancialYear column
            // holding this year.
            Assert.Equal(year, (int)SanadData.SelectbyFinancialYear(year).Tables[0].Rows[0]["FinancialYear"]);
            Assert.Contains(SanadData.SelectDistinctYear(), s => s.FinancialYear == year);
        }

        [Fact]
        public void Edgham_moves_lines_into_the_main_voucher_and_archives_the_merged()
        {
            int year = NewYear();
            Guid main = NewSanad(year, "1403/07/01");
            // Two vouchers on the same day; the merged one has lines of 40 against the main one's
            // 100.
            Guid merged = NewSanad(year, "1403/07/01", amount: 40);
            SanadModel mainSanad = SanadData.Select(main);
            // The main model's CreatedBy is set to a real user before merging.
            mainSanad.CreatedBy = NewUser(Guid.NewGuid());

            // Merging removes the merged voucher and moves its two lines under the main one,
            // giving 2 + 2 = 4 lines. It writes one tblEdgham row, keeps the merged voucher's
            // number "000002" in tblEdghamSanad, and archives its two lines in tblEdghamSanadrad
            // under both ids.
            SanadData.InsertEdgham(mainSanad, new List<SanadModel> { SanadData.Select(merged) });
            Assert.Null(SanadData.Select(merged));
            Assert.Equal(4, LineCount(main));
            Assert.Equal(1, Convert.ToInt32(StandInFixture.Execute("SELECT COUNT(*) FROM tblEdgham WHERE GMainSanadID = @G", ("@G", main))));
            Assert.Equal("000002", StandInFixture.Execute("SELECT SanadNo FROM tblEdghamSanad WHERE GMainSanadID = @G", ("@G", main)));
            Assert.Equal(2, Convert.ToInt32(StandInFixture.Execute("SELECT COUNT(*) FROM tblEdghamSanadrad WHERE GMainSanadID = @G AND GSanadID = @M", ("@G", main), ("@M", merged))));
        }

        [Fact]
        public void Tajmi_summaries_cover_vouchers_and_convert_into_one()
        {
            int year = NewYear();
            Guid a = NewSanad(year, "1403/08/01");
            Guid b = NewSanad(year, "1403/08/01", amount: 30);
            Guid c = NewSanad(year, "1403/08/02");
            // All three vouchers of the year are open for Tajmi before any summary exists.
            Assert.Equal(3, SanadData.SelectAllForTajmi(year).Count);
            // With no summary in the year the next summary number is "1".
            Assert.Equal("1", SanadData.GetNewSanad2No(year));

            // A summary of a and b.
            Guid summary = SanadData.Insert_Sanad2(new SanadModel { SanadNo = "1", SanadDate = "1403/08/01", SanadDesc = "sum", Status = "0", FinancialYear = year, CreatedDate = "1403/08/03" });
            // In a summary link GSanadID holds the summary's id and GSerialID the linked voucher's
            // id.
            SanadData.Insert_Sanadrad2(new List<SanadradModel> { new SanadradModel { GSanadID = summary, GSerialID = a }, new SanadradModel { GSanadID = summary, GSerialID = b } });
            // IsDuplicate looks at summary numbers of the year: "1" is now taken and "2" is not.
            Assert.True(SanadData.IsDuplicate(year, "1"));
            Assert.False(SanadData.IsDuplicate(year, "2"));
            // a and b are linked, so only c is still open for Tajmi.
            Assert.Equal(new[] { c }, SanadData.SelectAllForTajmi(year).Select(s => s.GSanadID));
            // OrderBy(g => g == b) puts a (false) before b (true), so the check does not depend on
            // the order in which the links come back.
            Assert.Equal(new[] { a, b }, SanadData.SelectActualSanadBySanad2(summary).Select(s => s.GSanadID).OrderBy(g => g == b));

            // The rest of the year, each voucher its own summary.
            SanadData.SaveAllSanadInTajmi(year);
            List<SanadModel> summaries = SanadData.SelectAllSanad2(year);
            Assert.Equal(new[] { (summary, true), (c, false) }, summaries.Select(s => (s.GSanadID, s.Edghami)));
            // c came in under its own number 000003.
            Assert.Equal("4", SanadData.GetNewSanad2No(year));
            // ReSanad2No takes the summary's id and the new number; c's summary becomes "7".
            SanadData.ReSanad2No(c, "7");
            Assert.True(SanadData.IsDuplicate(year, "7"));

            // Converting the a+b summary deletes a and b and turns the summary into a real voucher
            // under the summary's id, with the summary's number and description and the 2 + 2
            // lines of both vouchers.
            SanadData.ConvertTajmieSanadByGuid(summary);
            Assert.Null(SanadData.Select(a));
            Assert.Null(SanadData.Select(b));
            SanadModel converted = SanadData.Select(summary);
            Assert.Equal(("1", "sum"), (converted.SanadNo, converted.SanadDesc));
            Assert.Equal(4, LineCount(summary));

            // c's own summary, converted through c: it stays one voucher.
            SanadData.ConvertTajmieSanad(c);
            Assert.Equal(2, LineCount(c));
            // Removing c's summary links makes c open for Tajmi again; the header stays until
            // DeleteSanad2.
            SanadData.DeleteSanadrad2(new SanadModel { GSanadID = c });
            Assert.Equal(new[] { c }, SanadData.SelectAllForTajmi(year).Select(s => s.GSanadID));
            SanadData.DeleteSanad2(new SanadModel { GSanadID = c });
            Assert.Equal(new[] { summary }, SanadData.SelectAllSanad2(year).Select(s => s.GSanadID));
            // DeleteSanad2ByID takes a text list of quoted ids, here one id in single quotes.
            SanadData.DeleteSanad2ByID("'" + summary + "'");
            Assert.Empty(SanadData.SelectAllSanad2(year));
        }

        [Fact]
        public void Copy_to_another_database_skips_vouchers_already_there()
        {
            int year = NewYear();
            Guid a = NewSanad(year, "1403/09/01"), b = NewSanad(year, "1403/09/02");
            string catalog = "vouchers_copy";
            // Same server and settings as the main connection string, with only the catalog
            // switched, so a database named vouchers_copy must exist there.
            SqlConnectionStringBuilder destination = new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["SQLCOM"].ConnectionString) { InitialCatalog = catalog };
            // SelectAllByListID takes the ids as one text of quoted, comma-separated values.
            List<SanadModel> sanads = SanadData.SelectAllByListID("'" + a + "','" + b + "'");
            Assert.Equal(2, sanads.Count);

            // Copying only a returns the quoted list of ids that were copied.
            Assert.Equal("'" + a + "'", SanadData.InsertToOtherDB(sanads.Where(s => s.GSanadID == a).ToList(), destination.ConnectionString));
            // Both are passed, but a is already in the destination, so only b is copied and only
            // b's quoted id comes back.
            Assert.Equal("'" + b + "'", SanadData.InsertToOtherDB(sanads, destination.ConnectionString));
            SanadModel copy = SanadData.Select(b, DatabaseName: catalog);
            // The copy is stored with OperKind 110 and keeps its number "000002".
            Assert.Equal((110, "000002"), (copy.OperKind, copy.SanadNo));
            // Select with DatabaseName reads from that catalog; an id not there gives null.
            Assert.Null(SanadData.Select(Guid.NewGuid(), DatabaseName: catalog));

            copy.OperKind = 20;
            // The kind change goes only to the destination database; the source voucher keeps kind
            // 0.
            SanadData.UpdateOperKindInOtherDB(copy, destination.ConnectionString);
            Assert.Equal(20, SanadData.Select(b, DatabaseName: catalog).OperKind);
            Assert.Equal(0, SanadData.Select(b).OperKind);
        }

        [Fact]
        public void Prints_list_lines_and_totals_per_account()
        {
            int year = NewYear();
            // cashCode is kept so the Kol print can be checked against it.
            string cashCode = "1" + Code();
            var cash = NewAccount(cashCode);
            var bank = NewAccount("2" + Code());
            Guid tafzil = NewSubDetail(Code());
            // Voucher 000001, kind 20: cash Moin debit 70 with the detail account, cash Moin debit
            // 30 without one, and bank Moin credit 100.
            SanadModel sanad = new SanadModel
            {
                SanadDate = "1403/10/01", SanadDesc = "print", FinancialYear = year, OperKind = 20,
                lstSanadrad = new List<SanadradModel> { Line(cash.Moin, 70, 0, tafzil), Line(cash.Moin, 30, 0), Line(bank.Moin, 0, 100) },
            };
            Guid g = SanadData.Insert(sanad);
            // Voucher 000002, kind 0: cash debit 100 and bank credit 100 through the helper.
            NewSanad(year, "1403/10/02", gDebit: cash.Moin, gCredit: bank.Moin);

            // The last argument filters by kind: voucher 000001 is kind 20, so kind 10 finds
            // nothing even across numbers 1 to 2.
            Assert.Equal(new[] { "000001" }, SanadData.SelectForPrintList(year, "000001", "000001", "", "", 20).Select(p => p.SanadNo));
            Assert.Empty(SanadData.SelectForPrintList(year, "000001", "000002", "", "", 10));
            // A date range narrows the numbers: voucher 000001 is dated 1403/10/01.
            Assert.Empty(SanadData.SelectForPrintList(year, "000001", "000001", "1403/10/02", "1403/10/31", 20));
            Assert.Single(SanadData.SelectForPrintList(year, "000001", "000001", "1403/10/01", "1403/10/31", 20));
            // The printed lines of the voucher are its three saved lines; the only credit line is
            // the bank's 100.
            List<PrintSanadRadModel> rad = SanadData.SelectForPrintRad(g);
            Assert.Equal(3, rad.Count);
            Assert.Equal(100, rad.Single(r => r.Credit > 0).Credit);

            // With kind 20 only voucher 000001 qualifies, so the three rows are its lines; the
            // first row's PriceKind must be the fixed text checked next.
            DataTable lines = SanadData.SelectForPrint(year, "000001", "000002", 20).Tables[0];
            Assert.Equal(3, lines.Rows.Count);
            Assert.Equal("بدهکار", lines.Rows[0]["PriceKind"]);
            // Per account and detail account: the cash lines with and without a detail account stay apart.
            Assert.Equal(3, SanadData.SelectForPrint21(year, "000001", "000001", 0).Tables[0].Rows.Count);
            // Over both numbers the Moin form is expected to give four rows, the first with a
            // debit of 100.
            DataTable moin = SanadData.SelectForPrintMoin(year, "000001", "000002", 0).Tables[0];
            Assert.Equal(4, moin.Rows.Count);
            Assert.Equal(100m, moin.Rows[0]["Debit"]);
            // Rolled up to Kol for voucher 000001, the first row is the cash Kol code with 70 + 30
            // = 100 debit.
            DataTable kol = SanadData.SelectForPrintKol(year, "000001", "000001", 0).Tables[0];
            Assert.Equal((cashCode, 100m), ((string)kol.Rows[0]["KolAccCode"], (decimal)kol.Rows[0]["Debit"]));
            // The classic form over both numbers is expected to give two rows.
            DataTable classic = SanadData.SelectForPrintClassic(year, "000001", "000002", 0).Tables[0];
            Assert.Equal(2, classic.Rows.Count);
        }

        [Fact]
        public void Control_lists_balanced_and_unbalanced_vouchers()
        {
            int year = NewYear();
            Guid ok = NewSanad(year, "1403/10/05");
            // Debit 10 against credit 4, so this voucher is not balanced.
            Guid bad = SanadData.Insert(new SanadModel
            {
                SanadDate = "1403/10/06", FinancialYear = year,
                lstSanadrad = new List<SanadradModel> { Line(Guid.NewGuid(), 10, 0), Line(Guid.NewGuid(), 0, 4) },
            });
            // The list is expected in the order ok, bad: each row carries the status text the test
            // names and the debit total, 100 and 10.
            List<SanadControlModel> control = SanadData.SelectControlSanad(year, Guid.Empty);
            Assert.Equal(new[] { (ok, "تراز", 100m), (bad, "غیر تراز", 10m) }, control.Select(c => (c.GSanadID, c.LastStatus, c.Debit)));
            // Vouchers saved with kind 0 are named with the fixed text checked here.
            Assert.Equal("سند دستی", control[0].OperKindName);
        }

        /// <summary>A year whose opening voucher (1403/01/01) and closing vouchers (1403/12/29) tblGlobalValue names, with two ordinary vouchers on 1403/02/10 (kinds 10 and 20) and one on 1403/03/05.</summary>
        static (int Year, Guid Open, Guid CloseTemp, Guid CloseYear, Guid A, Guid B, Guid C, (Guid Kol, Guid Moin) Cash, (Guid Kol, Guid Moin) Bank) NewClosedYear()
        {
            // Numbers follow insert order: opening 000001, a 000002, b 000003, c 000004, temporary
            // closing 000005, year closing 000006. Cash balance after c is 500 + 100 − 40 + 7 =
            // 567.
            int year = NewYear();
            var cash = NewAccount("1" + Code());
            var bank = NewAccount("2" + Code());
            Guid open = NewSanad(year, "1403/01/01", 500, gDebit: cash.Moin, gCredit: bank.Moin);
            Guid a = NewSanad(year, "1403/02/10", 100, operKind: 10, gDebit: cash.Moin, gCredit: bank.Moin);
            Guid b = NewSanad(year, "1403/02/10", 40, operKind: 20, gDebit: bank.Moin, gCredit: cash.Moin);
            Guid c = NewSanad(year, "1403/03/05", 7, operKind: 10, gDebit: cash.Moin, gCredit: bank.Moin);
            // The temporary closing debits cash by 1 and the year closing credits it by 2; the
            // review facts count these once they are included.
            Guid closeTemp = NewSanad(year, "1403/12/29", 1, gDebit: cash.Moin, gCredit: bank.Moin);
            Guid closeYear = NewSanad(year, "1403/12/29", 2, gDebit: bank.Moin, gCredit: cash.Moin);
            // AccYear is set to the same year as FinancialYear; the three columns name the
            // vouchers that the daily and monthly summaries treat as opening and closing.
            StandInFixture.Execute("INSERT INTO tblGlobalValue (FinancialYear, AccYear, GFirstSanadID, GCloseTempSanadID, GCloseYearSanadID) VALUES (@Y, @Y, @O, @T, @C)",
                ("@Y", year), ("@O", open), ("@T", closeTemp), ("@C", closeYear));
            return (year, open, closeTemp, closeYear, a, b, c, cash, bank);
        }

        [Fact]
        public void Daily_summary_numbers_opening_days_and_closings()
        {
            var y = NewClosedYear();
            // Starting from "7" with three-digit padding: the opening gets 007; the day with a and
            // b shares one entry, 008, with Guid.Empty as id; then 009; the two closings get 010
            // and 011 under their own ids.
            List<DailySanadModel> daily = SanadData.SelectAllDailySanad(y.Year, "7", false);
            Assert.Equal(new[] { ("1403/01/01", y.Open, "007"), ("1403/02/10", Guid.Empty, "008"), ("1403/03/05", Guid.Empty, "009"), ("1403/12/29", y.CloseTemp, "010"), ("1403/12/29", y.CloseYear, "011") },
                daily.Select(d => (d.SanadDate, d.GSanadID, d.SanadNo)));
            // With an empty start and the last argument true, the summary is expected to have four
            // entries.
            Assert.Equal(4, SanadData.SelectAllDailySanad(y.Year, "", true).Count);
            // A start number that is not a number fails before the caller's connection is used.
            using (SqlConnection connection = DpaConnectionManager.GetConnection())
            {
                // BeginTransaction needs an open connection, so GetConnection must hand the
                // connection back already open.
                SqlTransaction transaction = connection.BeginTransaction();
                Assert.Throws<FormatException>(() => SanadData.SelectAllDailySanad(y.Year, "x", false, connection, transaction));
                Assert.Throws<FormatException>(() => SanadData.SelectAllDailySanadType(y.Year, "x", connection, transaction));
                // With a valid start the summary also runs on the caller's connection and
                // transaction, and gives the same five entries as without them.
                Assert.Equal(5, SanadData.SelectAllDailySanad(y.Year, "7", false, connection, transaction).Count);
                // Rolling back leaves the database as it was before the transaction.
                transaction.Rollback();
            }


            // The ordinary vouchers of a day, and its lines summed per account.
            Assert.Equal(new[] { y.A, y.B }.OrderBy(g => g), SanadData.SelectAllByDate(y.Year, "1403/02/10", Guid.Empty, false).Select(s => s.GSanadID).OrderBy(g => g));
            // Without the opening voucher's id the opening day is not listed; with it, its one
            // voucher is.
            Assert.Empty(SanadData.SelectAllByDate(y.Year, "1403/01/01", Guid.Empty, false));
            Assert.Single(SanadData.SelectAllByDate(y.Year, "1403/01/01", y.Open, false));
            // Passing a with true is expected to return a single voucher for the day.
            Assert.Single(SanadData.SelectAllByDate(y.Year, "1403/02/10", y.A, true));
            // Mode 1 returns the four lines of a and b: cash debit 100, bank debit 40, cash credit
            // 40, bank credit 100. Each side is sorted by its text form so they are compared as
            // sets.
            List<DailySanadradModel> lines = SanadData.SelectDailySanadrad(1, "1403/02/10", y.Year, Guid.Empty, false, Guid.Empty);
            Assert.Equal(new[] { (y.Cash.Moin, 100m, 0m), (y.Bank.Moin, 40m, 0m), (y.Cash.Moin, 0m, 40m), (y.Bank.Moin, 0m, 100m) }.OrderBy(l => l.ToString()),
                lines.Select(l => (l.GAccID, l.Debit, l.Credit)).OrderBy(l => l.ToString()));
            // By account and detail account; this form reads every voucher of the day.
            List<DailySanadradModel> detailed = SanadData.SelectDailySanadrad(0, "1403/02/10", y.Year, Guid.Empty, false, Guid.Empty);
            // Mode 0 gives four rows for the cash and bank Moins, whose debits add up to 100 + 40
            // = 140.
            Assert.Equal(4, detailed.Count(l => l.GAccID == y.Cash.Moin || l.GAccID == y.Bank.Moin));
            Assert.Equal(140m, detailed.Where(l => l.GAccID == y.Cash.Moin || l.GAccID == y.Bank.Moin).Sum(l => l.Debit));
            // Kind 10 on this day is voucher a only, so its two lines come back.
            Assert.Equal(2, SanadData.SelectDailySanadradByType("1403/02/10", y.Year, Guid.Empty, 10).Count);
            Assert.Single(SanadData.SelectAllByDateType(y.Year, "1403/02/10", Guid.Empty, 20));
        }

        [Fact]
        public void Monthly_summary_and_month_lines()
        {
            var y = NewClosedYear();
            // Opening, months 2 and 3, and the two closings: ordinary months are dated at the day
            // the test expects as month end and carry "2" in SanadDesc, while the opening and
            // closings carry "1", "3" and "4".
            List<MonthlySanadModel> monthly = SanadData.SelectAllMonthlySanad(y.Year);
            Assert.Equal(new[] { ("1403/01/01", "1"), ("1403/02/31", "2"), ("1403/03/31", "2"), ("1403/12/29", "3"), ("1403/12/29", "4") },
                monthly.Select(m => (m.SanadDate, m.SanadDesc)));
            // Monthly numbers are padded to four digits; the fifth entry is "0005".
            Assert.Equal("0005", monthly[4].SanadNo);

            // The third argument is the entry type from SanadDesc: "2" picks the ordinary vouchers
            // of month 02, here a and b, and "4" in month 12 picks the year closing.
            Assert.Equal(new[] { y.A, y.B }.OrderBy(g => g), SanadData.SelectAllByMonth("02", y.Year, "2").Select(s => s.GSanadID).OrderBy(g => g));
            Assert.Equal(new[] { y.CloseYear }, SanadData.SelectAllByMonth("12", y.Year, "4").Select(s => s.GSanadID));
            // Month 2 rolled up to the Kol accounts.
            List<MonthlySanadradModel> kol = SanadData.SelectMonthlySanadrad(1, "02", "2", y.Year, Guid.Empty);
            Assert.Equal(100m, kol.Single(l => l.GAccID == y.Cash.Kol && l.Debit > 0).Debit);
            Assert.Equal(40m, kol.Single(l => l.GAccID == y.Cash.Kol && l.Credit > 0).Credit);
            // Month 2 by account and detail account: one debit and one credit row per account.
            string code = Code(), code5 = Code(), code6 = Code();
            Guid tafzil = NewSubDetail(code);
            // a's cash line gets a detail account in the first and fifth slots; b's cash line gets
            // one only in the sixth slot.
            StandInFixture.Execute("UPDATE tblSanadrad SET GSubDetailID = @T, GSubDetailID5 = @T5 WHERE GSanadID = @A AND GAccID = @M", ("@T", tafzil), ("@T5", NewSubDetail(code5)), ("@A", y.A), ("@M", y.Cash.Moin));
            StandInFixture.Execute("UPDATE tblSanadrad SET GSubDetailID6 = @T6 WHERE GSanadID = @B AND GAccID = @M", ("@T6", NewSubDetail(code6)), ("@B", y.B), ("@M", y.Cash.Moin));
            // The user id comes from NewAdmin; the result has four rows, a debit and a credit for
            // each of cash and bank.
            List<MonthlySanadradModel> moin = SanadData.SelectMonthlySanadrad(0, "02", "2", y.Year, NewAdmin());
            Assert.Equal(4, moin.Count);
            Assert.Equal((100m, tafzil), moin.Where(l => l.GAccID == y.Cash.Moin && l.Debit > 0).Select(l => (l.Debit, l.GSubDetailID)).Single());
            // Each detail level is named from its own detail ledger.
            Assert.Equal((code, code5), moin.Where(l => l.GAccID == y.Cash.Moin && l.Debit > 0).Select(l => (l.SubDetailCode, l.SubDetailCode5)).Single());
            // b's cash credit line has nothing in the first slot, so its code is "" while the
            // sixth slot's code is filled.
            Assert.Equal(("", code6), moin.Where(l => l.GAccID == y.Cash.Moin && l.Credit > 0).Select(l => (l.SubDetailCode, l.SubDetailCode6)).Single());
            // SelectByDate counts vouchers per date: 1 opening, 2 on the ordinary day, 1 more, and
            // 2 closings.
            Assert.Equal(new[] { ("1403/01/01", 1), ("1403/02/10", 2), ("1403/03/05", 1), ("1403/12/29", 2) },
                SanadData.SelectByDate(y.Year).OrderBy(s => s.SanadDate).Select(s => (s.SanadDate, s.Count)));
        }

        [Fact]
        public void Daily_summary_prints_by_level()
        {
            var y = NewClosedYear();
            // The Tajmi print methods take their vouchers as a text list of quoted ids.
            string ids = "'" + y.A + "','" + y.B + "'";
            DataTable all = SanadData.SelectForDailyTajmiiPrint(ids).Tables[0];
            // Null debit cells are skipped before summing; a's 100 and b's 40 give 140.
            Assert.Equal(140m, all.Rows.Cast<DataRow>().Where(r => r["Debit"] != DBNull.Value).Sum(r => (decimal)r["Debit"]));
            Assert.NotEmpty(SanadData.SelectForDailyTajmiiPrint2(ids).Tables[0].Rows);
            DataTable moin = SanadData.SelectForDailyTajmiiPrint_Moin(ids, y.Year).Tables[0];
            // Kol rows (cash and bank, each debit and credit) and the Moin rows under them.
            Assert.Equal(4 + 4, moin.Rows.Count);
            // With the opening voucher added, the Kol form is expected to return 2 + 4 = 6 rows.
            DataTable kolOnly = SanadData.SelectForDailyTajmiiPrint_Kol("'" + y.Open + "'," + ids, y.Year).Tables[0];
            Assert.Equal(2 + 4, kolOnly.Rows.Count);

            // By date: without Edgham the opening voucher and the ordinary days get their own numbers.
            DataTable byDate = SanadData.SelectForDailyTajmiiPrint_Kol("1403/01/01", "1403/02/10", y.Year, false).Tables[0];
            Assert.Equal(new[] { "001", "002" }, byDate.Rows.Cast<DataRow>().Select(r => (string)r[1]).Distinct());
            Assert.NotEmpty(SanadData.SelectForDailyTajmiiPrint_Moin("1403/01/01", "1403/02/10", y.Year, true).Tables[0].Rows);
            Assert.NotEmpty(SanadData.SelectForDailyTajmiiPrint("1403/02/10", "1403/02/10", y.Year, true).Tables[0].Rows);
            Assert.NotEmpty(SanadData.SelectForDailyTajmiiPrint_KolByType("1403/02/10", "1403/02/10", y.Year).Tables[0].Rows);
            Assert.NotEmpty(SanadData.SelectForDailyTajmiiPrint_MoinByType("1403/02/10", "1403/02/10", y.Year).Tables[0].Rows);
            Assert.NotEmpty(SanadData.SelectForDailyTajmiiPrintByType("1403/02/10", "1403/02/10", y.Year).Tables[0].Rows);
        }

        [Fact]
        public void Daily_summary_by_kind_numbers_each_kind_of_a_day_apart()
        {
            int year = NewYear();
            // The opening voucher and the closing voucher are the only ones named in
            // tblGlobalValue; this year has no temporary closing.
            Guid open = NewSanad(year, "1403/01/01");
            NewSanad(year, "1403/02/10", operKind: 10);
            NewSanad(year, "1403/02/10", operKind: 20);
            NewSanad(year, "1403/02/10", operKind: 20);
            NewSanad(year, "1403/03/05", operKind: 10);
            Guid closing = NewSanad(year, "1403/12/29");
            StandInFixture.Execute("INSERT INTO tblGlobalValue (FinancialYear, AccYear, GFirstSanadID, GCloseYearSanadID) VALUES (@Y, @Y, @O, @C)", ("@Y", year), ("@O", open), ("@C", closing));

            // The closing voucher's kind (310) is past a byte.
            List<DailySanadModel> byType = SanadData.SelectAllDailySanadType(year, "");
            // Expected entries: the opening as kind 1; on the day with three vouchers, kind 10 and
            // kind 20 apart (the two kind-20 vouchers share "0003"); kind 10 on the later day; the
            // closing as kind 310. All were saved as kind 0, so kinds 1 and 310 come from the
            // method itself.
            Assert.Equal(new[] { (1, "0001", open), (10, "0002", Guid.Empty), (20, "0003", Guid.Empty), (10, "0004", Guid.Empty), (310, "0005", closing) },
                byType.Select(d => (d.OperKind, d.SanadNo, d.GSanadID)));
            // The kind-10 entry is named with the fixed text read from the kind table.
            Assert.Equal("دریافت", byType[1].OperKindNameFromTable);
        }

        [Fact]
        public void Searches_by_account_detail_amount_and_text()
        {
            int year = NewYear();
            string code = "3" + Code();
            var acc = NewAccount(code);
            Guid tafzil = NewSubDetail("T" + code);
            // The search methods take the viewing user; here it is an admin from NewAdmin, and the
            // voucher's creator is a child of it.
            Guid parent = NewAdmin();
            SanadModel sanad = new SanadModel
            {
                SanadDate = "1403/04/04", FinancialYear = year, CreatedBy = NewUser(parent),
                lstSanadrad = new List<SanadradModel> { Line(acc.Moin, 250, 0, tafzil), Line(Guid.NewGuid(), 0, 250) },
            };
            // The debit line's description carries "rent" plus the code, which the text filter
            // below matches.
            sanad.lstSanadrad[0].Description = "rent " + code;
            Guid g = SanadData.Insert(sanad);
            // A second voucher debits the same Moin by 250, but without the detail account and
            // without "rent" in its text.
            NewSanad(year, "1403/04/05", 250, gDebit: acc.Moin);

            // Account code, numbers 1 to 9, the month's dates, amounts 200 to 300 and the text
            // "rent" leave only g; SubDetailCode4 carries the detail account's code.
            List<RadyabiReportModel> found = SanadData.SearchByData(code, "000001", "000009", "1403/04/01", "1403/04/30", 200, 300, "rent", parent);
            Assert.Equal((g, "T" + code, 250m), (found.Single().GSanadId, found.Single().SubDetailCode4, found.Single().SanadPrice));
            // 250 lies outside 300 to 400, so nothing is found.
            Assert.Empty(SanadData.SearchByData(code, "000001", "000009", "1403/04/01", "1403/04/30", 300, 400, "", parent));

            // With the detail code and debit only, only g matches.
            Assert.Equal(new[] { g }, SanadData.SearchByDataKoli(code, "T" + code, "", "", "000001", "000009", "1403/04/01", "1403/04/30", 0, 1000, true, false, "", parent).Select(s => s.GSanadID));
            // Only credit lines from 1 up: the Moin has no credit line, so nothing comes back.
            Assert.Empty(SanadData.SearchByDataKoli(code, "", "", "", "000001", "000009", "1403/04/01", "1403/04/30", 1, 1000, false, true, "", parent));
            // Both sides and no detail code: the two 250 debits of both vouchers.
            Assert.Equal(2, SanadData.SearchByDataKoli(code, "", "", "", "000001", "000009", "1403/04/01", "1403/04/30", 0, 1000, true, true, "", parent).Count);

            // By Moin and detail account: only g's line, 000001, with the detail code, debit 250
            // and the kind-0 name.
            List<DaftarRoozModel> rows = SanadData.SelectSanadByData(year, "1403/04/01", "1403/04/30", 0, 1000, true, false, acc.Moin, tafzil, Guid.Empty, Guid.Empty);
            Assert.Equal(("000001", "T" + code, 250m, "سند دستی"), (rows.Single().DocNo, rows.Single().TafzilCode4, rows.Single().DocDebit, rows.Single().OperKindName));
            Assert.Equal(2, SanadData.SelectSanadByDataSet(year, "1403/04/01", "1403/04/30", 0, 1000, true, true, acc.Moin, Guid.Empty, Guid.Empty, Guid.Empty).Tables[0].Rows.Count);

            // The first overload takes a quoted account list; the second excludes one voucher. A
            // random id excludes nothing and gives 250, and excluding g gives 0 because the other
            // voucher has no detail account.
            Assert.Equal(250m, SanadData.GetDebitSum("'" + acc.Moin + "'", year, tafzil));
            Assert.Equal(250m, SanadData.GetDebitSum(year, acc.Moin, tafzil, Guid.Empty, Guid.Empty, Guid.NewGuid()));
            Assert.Equal(0m, SanadData.GetDebitSum(year, acc.Moin, tafzil, Guid.Empty, Guid.Empty, g));
            // Looks up the code and name that NewAccount stored for the Moin.
            Assert.Equal((code + "01", "Moin " + code), (SanadData.SelectAccCodeByAccID(acc.Moin).AccCode, SanadData.SelectAccCodeByAccID(acc.Moin).AccName));
        }

        [Fact]
        public void Currency_remains_and_customer_remains()
        {
            int year = NewYear();
            var acc = NewAccount("4" + Code());
            Guid currency = Guid.NewGuid();
            Guid tafzil = NewSubDetail(Code());
            SanadModel sanad = new SanadModel
            {
                SanadDate = "1403/05/05", FinancialYear = year,
                lstSanadrad = new List<SanadradModel> { Line(acc.Moin, 500, 0, tafzil), Line(acc.Moin, 0, 200, tafzil), Line(Guid.NewGuid(), 0, 300) },
            };
            // Only the two detail-account lines get the currency, with CurrencyPrice one tenth of
            // their amount: 500 → 50, 200 → 20.
            foreach (var l in sanad.lstSanadrad.Take(2)) { l.GCurrencyTypeID = currency; l.CurrencyPrice = l.Debit / 10 + l.Credit / 10; }
            SanadData.Insert(sanad);

            // Remaining in the currency at the given date: debit 500 − 200 = 300, credit 0,
            // currency amount 50 − 20 = 30, and the rate 12 taken from the price passed in.
            List<SanadradModel> remain = SanadData.GetListRemainOfCurrency(new CurrencyPriceModel { GCurrencyTypeID = currency, EffectiveDate = "1403/06/01", Price = 12 },
                new List<AccountCodeModel> { new AccountCodeModel { GAccID = acc.Moin } });
            Assert.Equal((300m, 0m, 30m, 12m, tafzil), (remain.Single().Debit, remain.Single().Credit, remain.Single().CurrencyPrice, remain.Single().CurrencyRate, remain.Single().GSubDetailID));
            // An effective date before the voucher's date finds nothing.
            Assert.Empty(SanadData.GetListRemainOfCurrency(new CurrencyPriceModel { GCurrencyTypeID = currency, EffectiveDate = "1403/05/01" },
                new List<AccountCodeModel> { new AccountCodeModel { GAccID = acc.Moin } }));

            // Customers are the detail accounts of a group of type 1.
            Guid group = Guid.NewGuid();
            // The group gets GroupTypeCode 1, and the detail account is moved into it.
            StandInFixture.Execute("INSERT INTO tblDetailGroup (GDetailID, DetailName, GroupTypeCode) VALUES (@G, 'customers', 1)", ("@G", group));
            StandInFixture.Execute("UPDATE tblSubDetailGroup SET GDetailID = @D WHERE GSubDetailID = @G", ("@D", group), ("@G", tafzil));
            // Sum 300, the side text the test checks, and a remain of 300: 500 debit − 200 credit
            // on the detail account.
            SanadMahiatModel customer = SanadData.SelectCustomerRemain(year, "1403/01/01", "1403/12/29", acc.Moin, Guid.NewGuid()).Single();
            Assert.Equal((300m, "بد", 300m), (customer.SumDaryaft, customer.TashDaryaft, customer.SumRemain));
        }

        [Fact]
        public void Year_settings_scratch_list_and_summary_checks()
        {
            var y = NewClosedYear();
            // A year with vouchers is expected to give "6", and an empty year "".
            Assert.Equal("6", SanadData.CheckTempSanad(y.Year));
            Assert.Equal("", SanadData.CheckTempSanad(NewYear()));
            // The first daily number is read back padded to three digits: "001" before the update
            // and "005" after storing "5".
            Assert.Equal("001", SanadData.Select_tblGlobalValue_FirstDailySanadNo(y.Year));
            SanadData.Update_tblGlobalValue_FirstDailySanadNo("5", y.Year);
            Assert.Equal("005", SanadData.Select_tblGlobalValue_FirstDailySanadNo(y.Year));

            // Clearing Tmp_Snd first keeps rows from other facts out of the read below.
            SanadData.DeleteTmp_Snd();
            SanadData.InsertTmp_Snd(new List<DaftarRoozModel> { new DaftarRoozModel { GSanadID = y.A, GSanadradId = Guid.NewGuid() } });
            Assert.Equal(y.A, StandInFixture.Execute("SELECT GSanadID FROM Tmp_Snd"));
            SanadData.DeleteTmp_Snd();
            Assert.Null(StandInFixture.Execute("SELECT GSanadID FROM Tmp_Snd"));

            Assert.Equal(6, SanadData.SelectAllForEdgham(y.Year).Count);
            // GetSumCountSanad takes no year, so it counts across years and is at least this
            // year's six.
            Assert.True(SanadData.GetSumCountSanad() >= 6);
            // The list text here is a's id without quotes, then 'x', then b's id in quotes, and a
            // and b are expected back.
            Assert.Equal(new[] { y.A, y.B }.OrderBy(g => g), SanadData.SelectByListSanadID(y.A + ", 'x', '" + y.B + "'").Select(s => s.GSanadID).OrderBy(g => g));
            int count;
            // count gets the year's total of 6; the page that comes back holds 000005 then 000004
            // under descending number order.
            List<SanadModel> page = SanadData.SelectAllWithFilterForWeb(y.Year, 2, 1, out count, "SanadNo DESC");
            Assert.Equal(6, count);
            Assert.Equal(new[] { "000005", "000004" }, page.Select(s => s.SanadNo));
            // The extra text is added to the filter, and count reflects it: two vouchers numbered
            // up to 000002.
            Assert.Equal(2, SanadData.SelectAllWithFilterForWeb(y.Year, 0, 10, out count, "SanadNo", " AND SanadID > 0 AND SanadNo <= N'000002'").Count);
            Assert.Equal(2, count);
            Assert.Equal(1, SanadData.SelectVersionInfo(ConfigurationManager.ConnectionStrings["SQLCOM"].ConnectionString));

            // A summary dated apart from its voucher loses its links and, with no voucher of its own, its header.
            SanadData.SaveAllSanadInTajmi(y.Year);
            // Summary "90" is dated the day after a and b and linked to c.
            Guid summary = SanadData.Insert_Sanad2(new SanadModel { SanadNo = "90", SanadDate = "1403/02/11", SanadDesc = "", Status = "0", FinancialYear = y.Year, CreatedDate = "1403/02/11" });
            SanadData.Insert_Sanadrad2(new List<SanadradModel> { new SanadradModel { GSanadID = summary, GSerialID = y.C } });
            // This overload takes a model with an id and a date; for a with the date given here
            // one voucher is expected.
            Assert.Single(SanadData.SelectActualSanadBySanad2(new SanadModel { GSanadID = y.A, SanadDate = "1403/03/05" }));
            // b's summary is moved to a date other than b's own date.
            StandInFixture.Execute("UPDATE tblSanad2 SET SanadDate = '1403/02/11' WHERE GSanadID = @G", ("@G", y.B));
            SanadData.DeleteConflictDate(y.Year);
            // b's summary is gone, so six vouchers leave five summaries, and summary "90" has lost
            // its link to c.
            Assert.Equal(new[] { y.Open, y.A, y.C, y.CloseTemp, y.CloseYear }.OrderBy(g => g), SanadData.SelectAllSanad2(y.Year).Select(s => s.GSanadID).OrderBy(g => g));
            Assert.Empty(SanadData.SelectActualSanadBySanad2(summary));
        }

        [Fact]
        public void Account_review_by_level_with_opening_balance_and_drill_down()
        {
            var y = NewClosedYear();
            Guid parent = Guid.NewGuid();
            // The Kol code length is the level length passed to the review; the Moin level uses
            // len + 2.
            int len = ((string)StandInFixture.Execute("SELECT AccCode FROM tblCoding WHERE GAccID = @G", ("@G", y.Cash.Kol))).Length;
            Guid currency = Guid.NewGuid();
            Guid tafzil = NewSubDetail(Code());
            StandInFixture.Execute("INSERT INTO CurrencyType (GCurrencyTypeID, CurrencyTypeName) VALUES (@G, 'USD')", ("@G", currency));
            // Only c's debit line, cash 7, gets the currency with price 3 and the detail account.
            StandInFixture.Execute("UPDATE tblSanadrad SET GCurrencyTypeID = @C, CurrencyPrice = 3, GSubDetailID = @T WHERE GSanadID = @S AND Debit > 0", ("@C", currency), ("@T", tafzil), ("@S", y.C));

            // From 1403/02/01: the opening voucher is the balance before; the closing vouchers are left out.
            List<MorrorModel> kol = SanadData.SelectAccMoroor(2, y.Year, "1403/02/01", "1403/12/29", parent, false, y.Open, len, true, true, Guid.Empty, false, false);
            MorrorModel cash = kol.Single(m => m.GAccId == y.Cash.Kol);
            // Before the start date only the opening counts: debit 500. In range a +100 and c +7
            // give 107 debit and b gives 40 credit, leaving 500 + 107 − 40 = 567. Cash and bank
            // give the two rows.
            Assert.Equal((500m, 0m, 107m, 40m, 567m), (cash.DebitBefore, cash.CreditBefore, cash.SumDebit, cash.SumCredit, cash.Debitrem));
            Assert.Equal(2, kol.Count);
            // With the closing vouchers: 1 more debit and 2 more credit.
            cash = SanadData.SelectAccMoroor(2, y.Year, "1403/02/01", "1403/12/29", parent, false, y.Open, len, false, true, Guid.Empty).Single(m => m.GAccId == y.Cash.Kol);
            // The opening voucher is no longer a balance before: 0 + 108 − 42 = 66.
            Assert.Equal((0m, 108m, 42m, 66m), (cash.DebitBefore, cash.SumDebit, cash.SumCredit, cash.Debitrem));
            // Level 3 with the Moin code length, filtered under the cash Kol, returns only the
            // cash Moin.
            Assert.Equal(new[] { y.Cash.Moin }, SanadData.SelectAccMoroor(3, y.Year, "1403/01/01", "1403/12/29", parent, false, y.Open, len + 2, true, true, y.Cash.Kol).Select(m => m.GAccId));

            // Level 4 groups by detail account: only c's 7 carries it.
            MorrorModel byTafzil = SanadData.SelectTafzilMoroor(4, y.Year, "1403/01/01", "1403/12/29", parent, false, y.Open, 0, true, true, Guid.Empty).Single(m => m.GAccId == tafzil);
            Assert.Equal(7m, byTafzil.SumDebit);
            MorrorModel usd = SanadData.SelectArziMoroor(7, y.Year, "1403/01/01", "1403/12/29", parent, false, y.Open, 0, true, true).Single(m => m.GAccId == currency);
            // Level 7 groups by currency: 7 in amount, 3 in currency, and 3 left in currency.
            Assert.Equal((7m, 3m, 3m), (usd.SumDebit, usd.Debit_Arzi, usd.Debitrem_Arzi));
            // A row with nothing left is dropped unless ShowZero.
            Assert.Empty(SanadData.SelectArziMoroor(7, y.Year, "1403/01/01", "1403/01/01", parent, false, Guid.Empty, 0, true, false));

            // Drill-downs of the cash Kol account and of the detail account.
            Assert.Equal(new[] { y.Cash.Moin }, SanadData.SelectMoroorAccRiz(2, y.Cash.Kol, y.Year, "1403/01/01", "1403/12/29", parent, false, y.Open, len + 2, true, true).Select(m => m.GAccId));
            Assert.Equal(new[] { tafzil }, SanadData.SelectMoroorTafzilRiz(4, 2, y.Cash.Kol, y.Year, "1403/01/01", "1403/12/29", parent, false, y.Open, 0, true, true).Select(m => m.GAccId));
            Assert.Equal(new[] { currency }, SanadData.SelectMoroorArziRiz(7, 4, tafzil, y.Year, "1403/01/01", "1403/12/29", parent, false, y.Open, 0, true, true).Select(m => m.GAccId));
            // The bank Kol has no currency line, so its currency drill-down is empty.
            Assert.Empty(SanadData.SelectMoroorArziRiz(7, 2, y.Bank.Kol, y.Year, "1403/01/01", "1403/12/29", parent, false, y.Open, 0, true, true));
        }

        [Fact]
        public void Account_turnover_runs_a_balance_from_the_opening()
        {
            var y = NewClosedYear();
            Guid admin = NewAdmin();
            string kolCode = (string)StandInFixture.Execute("SELECT AccCode FROM tblCoding WHERE GAccID = @G", ("@G", y.Cash.Kol));
            MorrorModel main = new MorrorModel { GAccId = y.Cash.Kol, AccCode = kolCode };
            // Level 2 over the cash Kol with its code length, from month 2 to month 3's end; the
            // text argument names the grid.
            DataTable rows = SanadData.SelectRizGardesh(main, null, 2, "GrdMoroor", kolCode.Length.ToString(), true, "1403/02/01", "1403/03/31", y.Year, admin);
            // Brought forward 500, then +100, -40, +7.
            Assert.Equal(new[] { ("0", 500m), ("000002", 600m), ("000003", 560m), ("000004", 567m) },
                rows.Rows.Cast<DataRow>().Select(r => ((string)r["SanadNo"], (decimal)r["Remain"])));
            // A positive remain is marked with the side text checked here.
            Assert.Equal("بد", rows.Rows[3]["Tash"]);

            // The cash account's lines of one detail account (level 4) and of one currency (level 7).
            Guid currency = Guid.NewGuid(), tafzil = NewSubDetail(Code());
            StandInFixture.Execute("INSERT INTO CurrencyType (GCurrencyTypeID, CurrencyTypeName) VALUES (@G, 'EUR')", ("@G", currency));
            // a's and c's cash lines get the same detail account and the currency at 2 each.
            StandInFixture.Execute("UPDATE tblSanadrad SET GCurrencyTypeID = @C, CurrencyPrice = 2, GSubDetailID = @T WHERE GSanadID IN (@A, @S) AND GAccID = @M",
                ("@C", currency), ("@T", tafzil), ("@A", y.A), ("@S", y.C), ("@M", y.Cash.Moin));
            DataTable byTafzil = SanadData.SelectRizGardesh(new MorrorModel { GAccId = tafzil }, null, 4, "GrdMoroor", "", false, "1403/01/01", "1403/12/29", y.Year, admin);
            // The detail account's running remain: 100 after a, 107 after c.
            Assert.Equal(new[] { 100m, 107m }, byTafzil.Rows.Cast<DataRow>().Select(r => (decimal)r["Remain"]));
            DataTable byCurrency = SanadData.SelectRizGardesh(new MorrorModel { GAccId = currency }, null, 7, "GrdMoroor", "", false, "1403/01/01", "1403/12/29", y.Year, admin);
            // The currency's running remain: 2 after a, 4 after c.
            Assert.Equal(new[] { 2m, 4m }, byCurrency.Rows.Cast<DataRow>().Select(r => (decimal)r["RemainOfCurrency"]));
            // Brought forward in two currencies (460 without, 100 in EUR): both groups count.
            DataTable twoCurrencies = SanadData.SelectRizGardesh(main, null, 2, "GrdMoroor", kolCode.Length.ToString(), true, "1403/03/01", "1403/03/31", y.Year, admin);
            // Two brought-forward rows, one per currency group, then c's row; since 460 + 100 + 7
            // = 567, the final remain is 567.
            Assert.Equal(new[] { "0", "0", "000004" }, twoCurrencies.Rows.Cast<DataRow>().Select(r => (string)r["SanadNo"]));
            Assert.Equal(567m, (decimal)twoCurrencies.Rows[2]["Remain"]);
            // Drill-down rows: the Moin account under the Kol account, and the cash lines of one currency.
            DataTable riz = SanadData.SelectRizGardesh(main, new MorrorModel { GAccId = y.Cash.Moin, AccCode = kolCode + "01" }, 3, "GrdRizMoin", (kolCode.Length + 2).ToString(), false, "1403/02/01", "1403/02/30", y.Year, admin);
            // The Moin drill-down in month 2 runs 100 after a and 60 after b's 40 credit.
            Assert.Equal(new[] { 100m, 60m }, riz.Rows.Cast<DataRow>().Select(r => (decimal)r["Remain"]));
            // The currency's lines under the cash Kol code: the two lines of a and c.
            DataTable rizCurrency = SanadData.SelectRizGardesh(new MorrorModel { GAccId = currency }, new MorrorModel { AccCode = kolCode }, 7, "GrdRizKol", kolCode.Length.ToString(), false, "1403/01/01", "1403/12/29", y.Year, admin);
            Assert.Equal(2, rizCurrency.Rows.Count);
        }

        [Fact]
        public void Cash_check_reports_boxes_that_would_go_negative()
        {
            int year = NewYear();
            var acc = NewAccount("5" + Code());
            string boxCode = Code();
            Guid box = NewSubDetail(boxCode);
            // The Cash row ties the Moin, in both account columns, to the box detail account.
            StandInFixture.Execute("INSERT INTO Cash (GAccID, GAccDarID, GTafzilID) VALUES (@A, @A, @T)", ("@A", acc.Moin), ("@T", box));
            SanadModel sanad = new SanadModel
            {
                SanadDate = "1403/06/06", FinancialYear = year,
                lstSanadrad = new List<SanadradModel> { Line(acc.Moin, 300, 0, box), Line(Guid.NewGuid(), 0, 300) },
            };
            // The box holds 300 after this saved voucher.
            Guid g = SanadData.Insert(sanad);

            // Paying 250 out of the 300 in the box is fine, 450 is not; the voucher being edited does not count twice.
            SanadradModel pay = Line(acc.Moin, 0, 250, box);
            // The box's detail name is set on the line being checked.
            pay.SubDetailName2 = "Tafzil " + boxCode;
            Assert.Empty(SanadData.CheckCashBalance(Guid.NewGuid(), new List<SanadradModel> { pay }, year));
            pay.Credit = 450;
            // The returned row shows the box's saved balance, 300, as Debit and the requested 450
            // as Credit.
            SanadradModel over = SanadData.CheckCashBalance(Guid.NewGuid(), new List<SanadradModel> { pay }, year).Single();
            Assert.Equal((300m, 450m), (over.Debit, over.Credit));
            SanadradModel receive = Line(acc.Moin, 300, 0, box);
            receive.SubDetailName2 = pay.SubDetailName2;
            // With g as the voucher being edited, its saved 300 is left out, so the new lines give
            // 300 − 450 < 0 and one row comes back.
            Assert.Single(SanadData.CheckCashBalance(g, new List<SanadradModel> { receive, pay }, year));
            receive.Debit = 500;
            // 500 − 450 ≥ 0, so nothing is reported.
            Assert.Empty(SanadData.CheckCashBalance(g, new List<SanadradModel> { receive, pay }, year));
        }

        [Fact]
        public void Erp_edition_lists_and_reviews_the_same_vouchers()
        {
            var y = NewClosedYear();
            Guid group = Guid.NewGuid(), tafzil = NewSubDetail(Code());
            StandInFixture.Execute("INSERT INTO tblDetailGroup (GDetailID, DetailName) VALUES (@G, 'group')", ("@G", group));
            StandInFixture.Execute("UPDATE tblSubDetailGroup SET GDetailID = @D WHERE GSubDetailID = @G", ("@D", group), ("@G", tafzil));
            StandInFixture.Execute("UPDATE tblSanadrad SET GSubDetailID = @T WHERE GSanadID = @A AND GAccID = @M", ("@T", tafzil), ("@A", y.A), ("@M", y.Cash.Moin));
            // The system type is process-wide, so the old value is kept and put back in finally.
            DPA.CommonLibrary.Aplus saved = DPA.CommonLibrary.AHelper.SystemType;
            DPA.CommonLibrary.AHelper.SystemType = DPA.CommonLibrary.Aplus.ERP;
            try
            {
                // In ERP mode a random user id still lists all six vouchers of the year.
                Assert.Equal(6, SanadData.SelectAllWithOperKindName(y.Year, Guid.NewGuid()).Count);
                DataTable byTafzil = SanadData.SelectRizGardesh(new MorrorModel { GAccId = tafzil }, null, 4, "GrdMoroor", "", false, "1403/01/01", "1403/12/29", y.Year, NewAdmin());
                // Only a's cash line carries the detail account, so a single row with remain 100.
                Assert.Equal(new[] { 100m }, byTafzil.Rows.Cast<DataRow>().Select(r => (decimal)r["Remain"]));
            }
            finally
            {
                DPA.CommonLibrary.AHelper.SystemType = saved;
            }
        }

        // ---------- ExchangeCodingSanadByData, CheckCredSanad ----------

        /// <summary>A saved voucher of the given lines, whose lines are put in Tmp_Snd (the daily-journal selection).</summary>
        static Guid SelectedSanad(int year, string date, params SanadradModel[] lines)
        {
            // Saves the voucher, then writes each saved line into Tmp_Snd so the exchange facts
            // can select it.
            Guid g = SanadData.Insert(new SanadModel { SanadDate = date, FinancialYear = year, lstSanadrad = lines.ToList() });
            SanadData.InsertTmp_Snd(SanadradData.SelectAll(g).Select(l => new DaftarRoozModel { GSanadID = g, GSanadradId = l.GSanadradID }).ToList());
            return g;
        }

        static SanadradModel SavedLine(Guid gSanad, decimal debit, decimal credit = 0)
        {
            // Single throws if two lines of the voucher share the same debit and credit, so
            // callers keep the amounts distinct within a voucher.
            return SanadradData.SelectAll(gSanad).Single(l => l.Debit == debit && l.Credit == credit);
        }

        static object Cell(string sql, Guid g)
        {
            // Reads one cell with the id bound to @G.
            return StandInFixture.Execute(sql, ("@G", g));
        }

        [Fact]
        public void Exchange_coding_moves_the_debit_side_of_selected_lines_and_operations()
        {
            int year = NewYear();
            var src = NewAccount("6" + Code());
            var dest = NewAccount("6" + Code());
            Guid tafzil = NewSubDetail(Code()), destTafzil = NewSubDetail(Code()), customer = Guid.NewGuid();
            // Both lines are on the source account and detail account, and both are in Tmp_Snd.
            Guid g = SelectedSanad(year, "1403/03/10", Line(src.Moin, 500, 0, tafzil), Line(src.Moin, 0, 500, tafzil));
            Guid sale = Guid.NewGuid(), saleReturn = Guid.NewGuid(), order = Guid.NewGuid(), orderItem = Guid.NewGuid();
            // The sale and the sale return point at g; the stock order is tied to it only through
            // its date and year, with an item on the source account and detail account.
            StandInFixture.Execute(@"INSERT INTO SaleFactorMaster (GSaleFactorMasterID, SaleFactorDate, AccYear, GSanadID, GMDaryaftAccID, GSubDetailID4) VALUES (@F, N'1403/03/10', @Y, @S, @A, @T)
INSERT INTO SaleReturnFactorMaster (GSaleReturnFactorMasterID, SaleReturnFactorDate, AccYear, GSanadID, GMDaryaftAccID, GSubDetailID4) VALUES (@R, N'1403/03/10', @Y, @S, @A, @T)
INSERT INTO tblOrderStock (GOrderStockID, OrderStockDate, FinancialYear) VALUES (@O, N'1403/03/10', @Y)
INSERT INTO tblOrderStockItems (GOrderStockItemsID, GOrderStockID, GAccID, GSubDetailID) VALUES (@I, @O, @A, @T)",
                ("@F", sale), ("@R", saleReturn), ("@O", order), ("@I", orderItem), ("@Y", year), ("@S", g), ("@A", src.Moin), ("@T", tafzil));
            // This payment is linked to g through InsertSanadID.
            Guid payment = PardakhtDAL.Insert(new PardakhtModel { PardakhtNo = "1", PardakhtDate = "1403/03/10", FinancialYear = year, Description = "p", PardakhtKind = "1", PeygiriNo = "", AtfNo = "", RegDate = "", CreatedDate = "" });
            PardakhtDetailDAL.Insert(new PardakhtDetailModel { GPardakhtID = payment, GAccID = src.Moin, GTafzilID = tafzil, Price = 500, pDescription = "" });
            PardakhtDAL.InsertSanadID(g, payment);
            // A second payment on the same account has no link to a voucher.
            Guid otherPayment = PardakhtDAL.Insert(new PardakhtModel { PardakhtNo = "2", PardakhtDate = "1403/03/10", FinancialYear = year, Description = "p", PardakhtKind = "1", PeygiriNo = "", AtfNo = "", RegDate = "", CreatedDate = "" });
            PardakhtDetailDAL.Insert(new PardakhtDetailModel { GPardakhtID = otherPayment, GAccID = src.Moin, GTafzilID = tafzil, Price = 500, pDescription = "" });
            DaryaftModel receiptModel = new DaryaftModel { DaryaftNo = "1", DaryaftDate = "1403/03/10", FinancialYear = year, Description = "r", DaryaftKind = "1", FishNo = "", AtfNo = "", RegDate = "", CreatedDate = "", GSanadID = g };
            // The receipt carries g as its voucher.
            Guid receipt = DaryaftDAL.Insert(receiptModel);
            DaryaftDetailDAL.Insert(receipt, src.Moin, tafzil, Guid.Empty, Guid.Empty, 500, Guid.Empty, 500, 1, "", Guid.Empty);

            // Month 3, amounts 100 to 1000, debit side only; source is the Moin and detail
            // account, destination the new Moin and detail account; the three flags are on, and
            // the customer is passed.
            SanadData.ExchangeCodingSanadByData(year, "1403/03/01", "1403/03/31", 100, 1000, true, false,
                src.Moin, tafzil, Guid.Empty, Guid.Empty, dest.Moin, destTafzil, Guid.Empty, Guid.Empty, true, true, true, customer);

            // Only the debit line moves to the destination; the credit line keeps the source.
            SanadradModel debit = SavedLine(g, 500), credit = SavedLine(g, 0, 500);
            Assert.Equal((dest.Moin, destTafzil), (debit.GAccID, debit.GSubDetailID));
            Assert.Equal((src.Moin, tafzil), (credit.GAccID, credit.GSubDetailID));
            // The linked sale gets the new account and the customer; the order item gets the new
            // detail account; the linked payment gets the new account.
            Assert.Equal(dest.Moin, Cell("SELECT GMDaryaftAccID FROM SaleFactorMaster WHERE GSaleFactorMasterID = @G", sale));
            Assert.Equal(customer, Cell("SELECT GCustomerID FROM SaleFactorMaster WHERE GSaleFactorMasterID = @G", sale));
            Assert.Equal(destTafzil, Cell("SELECT GSubDetailID FROM tblOrderStockItems WHERE GOrderStockItemsID = @G", orderItem));
            Assert.Equal(dest.Moin, Cell("SELECT GAccID FROM PardakhtDetail WHERE GPardakhtID = @G", payment));
            // A payment whose voucher is not among the selected ones keeps its account.
            Assert.Equal(src.Moin, Cell("SELECT GAccID FROM PardakhtDetail WHERE GPardakhtID = @G", otherPayment));
            // Sale returns and receipts are the credit side, which was not chosen.
            Assert.Equal(src.Moin, Cell("SELECT GMDaryaftAccID FROM SaleReturnFactorMaster WHERE GSaleReturnFactorMasterID = @G", saleReturn));
            Assert.Equal(src.Moin, Cell("SELECT GAccID FROM DaryaftDetail WHERE GDaryaftID = @G", receipt));
        }

        [Fact]
        public void Exchange_coding_credit_side_keeps_or_clears_empty_destinations_by_the_tafzil_flag()
        {
            int year = NewYear();
            var src = NewAccount("6" + Code());
            var dest = NewAccount("6" + Code());
            Guid tafzil = NewSubDetail(Code()), customer = Guid.NewGuid(), saleReturn = Guid.NewGuid(), stock = Guid.NewGuid();
            // Same shape as before, in month 4; the sale return and the receipt stock point at g.
            Guid g = SelectedSanad(year, "1403/04/10", Line(src.Moin, 500, 0, tafzil), Line(src.Moin, 0, 500, tafzil));
            StandInFixture.Execute(@"INSERT INTO SaleReturnFactorMaster (GSaleReturnFactorMasterID, SaleReturnFactorDate, AccYear, GSanadID, GMDaryaftAccID, GSubDetailID4, GCustomerID) VALUES (@R, N'1403/04/10', @Y, @S, @A, @T, @C)
INSERT INTO tblReceiptStock (GReceiptStockID, ReceiptStockDate, FinancialYear, GSanadID, GMoinId, GCustID) VALUES (@K, N'1403/04/10', @Y, @S, @A, @T)",
                ("@R", saleReturn), ("@K", stock), ("@Y", year), ("@S", g), ("@A", src.Moin), ("@T", tafzil), ("@C", customer));

            // Tafzil set and the destinations empty: only the account changes.
            SanadData.ExchangeCodingSanadByData(year, "1403/04/01", "1403/04/31", 100, 1000, false, true,
                src.Moin, tafzil, Guid.Empty, Guid.Empty, dest.Moin, Guid.Empty, Guid.Empty, Guid.Empty, true, true, true, Guid.Empty);
            // The credit line takes the new account and keeps its detail account; the debit line
            // keeps the source.
            SanadradModel credit = SavedLine(g, 0, 500);
            Assert.Equal((dest.Moin, tafzil), (credit.GAccID, credit.GSubDetailID));
            Assert.Equal(src.Moin, SavedLine(g, 500).GAccID);
            // The sale return keeps its customer, while the receipt stock takes the new Moin and
            // keeps its detail account.
            Assert.Equal(customer, Cell("SELECT GCustomerID FROM SaleReturnFactorMaster WHERE GSaleReturnFactorMasterID = @G", saleReturn));
            Assert.Equal(dest.Moin, Cell("SELECT GMoinId FROM tblReceiptStock WHERE GReceiptStockID = @G", stock));
            Assert.Equal(tafzil, Cell("SELECT GCustID FROM tblReceiptStock WHERE GReceiptStockID = @G", stock));

            // Tafzil not set: the empty destination and customer are written as they are.
            SanadData.ExchangeCodingSanadByData(year, "1403/04/01", "1403/04/31", 100, 1000, false, true,
                dest.Moin, tafzil, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, false, true, true, Guid.Empty);
            Assert.Equal(Guid.Empty, Cell("SELECT GCustomerID FROM SaleReturnFactorMaster WHERE GSaleReturnFactorMasterID = @G", saleReturn));
            Assert.Equal(Guid.Empty, Cell("SELECT GCustID FROM tblReceiptStock WHERE GReceiptStockID = @G", stock));
            // The credit line's detail account is cleared to Guid.Empty.
            Assert.Equal(Guid.Empty, SavedLine(g, 0, 500).GSubDetailID);
        }

        [Fact]
        public void Exchange_coding_only_touches_selected_lines_in_the_dates_and_price_range()
        {
            int year = NewYear();
            var src = NewAccount("6" + Code());
            var dest = NewAccount("6" + Code());
            Guid t1 = NewSubDetail(Code()), t2 = NewSubDetail(Code());
            // Lines of 300 and 900 on the source account; only the 300 ones fall in 100 to 400.
            Guid inRange = SelectedSanad(year, "1403/05/10", Line(src.Moin, 300, 0, t1), Line(src.Moin, 0, 300, t2), Line(src.Moin, 900, 0, t1), Line(Guid.NewGuid(), 0, 900));
            // later lies outside month 5 and notSelected was never put in Tmp_Snd, so neither
            // should change.
            Guid later = SelectedSanad(year, "1403/06/10", Line(src.Moin, 300, 0, t1), Line(Guid.NewGuid(), 0, 300));
            Guid notSelected = SanadData.Insert(new SanadModel { SanadDate = "1403/05/10", FinancialYear = year, lstSanadrad = new List<SanadradModel> { Line(src.Moin, 300, 0, t1), Line(Guid.NewGuid(), 0, 300) } });

            // Both sides chosen: Debit + Credit is checked; an empty source sub-detail matches any.
            SanadData.ExchangeCodingSanadByData(year, "1403/05/01", "1403/05/31", 100, 400, true, true,
                src.Moin, Guid.Empty, Guid.Empty, Guid.Empty, dest.Moin, Guid.Empty, Guid.Empty, Guid.Empty, true, true, true, Guid.Empty);

            SanadradModel debit = SavedLine(inRange, 300), credit = SavedLine(inRange, 0, 300);
            // Each moved line keeps its own detail account, because the empty destination detail
            // account leaves it unchanged.
            Assert.Equal(new[] { (dest.Moin, t1), (dest.Moin, t2) }, new[] { (debit.GAccID, debit.GSubDetailID), (credit.GAccID, credit.GSubDetailID) });
            // The 900 line is above 400, so it stays on the source.
            Assert.Equal(src.Moin, SavedLine(inRange, 900).GAccID);
            Assert.Equal(src.Moin, SavedLine(later, 300).GAccID);
            Assert.Equal(src.Moin, SavedLine(notSelected, 300).GAccID);
        }

        [Fact]
        public void Check_cred_sanad_refuses_lines_against_the_accounts_nature()
        {
            int year = NewYear();
            string code = "7" + Code();
            Guid debitNatured = Guid.NewGuid();
            // CredKind '1' on the coding row marks the account's nature, which CheckCredSanad
            // checks against.
            StandInFixture.Execute("INSERT INTO tblCoding (GAccID, AccCode, AccName, CredKind) VALUES (@G, @C, N'debit natured', N'1')", ("@G", debitNatured), ("@C", code));
            // The account starts with a saved debit of 100.
            NewSanad(year, "1403/02/01", 100, gDebit: debitNatured);
            // Process-wide values that the check reads are kept and restored in finally; GuCode
            // gets a fresh id.
            bool checkMahiat = CGolobalValueModel.CheckMahiat;
            int financialYear = DPA.CommonLibrary.AHelper.FinancialYear;
            Guid guCode = DPA.CommonLibrary.AHelper.GuCode;
            CGolobalValueModel.CheckMahiat = true;
            DPA.CommonLibrary.AHelper.FinancialYear = year;
            DPA.CommonLibrary.AHelper.GuCode = Guid.NewGuid();
            try
            {
                SanadModel sanad = new SanadModel { GSanadID = Guid.NewGuid(), SanadDate = "1403/03/01", lstSanadrad = new List<SanadradModel> { Line(debitNatured, 0, 80), Line(Guid.NewGuid(), 80, 0) } };
                // A credit of 80 against the saved 100 passes; the check also sets each line's
                // AccKind to the second argument, 3.
                SanadData.CheckCredSanad(sanad, 3);
                Assert.All(sanad.lstSanadrad, l => Assert.Equal((byte)3, l.AccKind));

                sanad.lstSanadrad[0].Credit = 130;
                // A credit of 130 leaves 100 − 130 = −30, so InvalidExpressionException is thrown
                // with the date, the account code followed by " - ", and the shortfall.
                var ex = Assert.Throws<InvalidExpressionException>(() => SanadData.CheckCredSanad(sanad, 3));
                Assert.Contains("1403/03/01", ex.Message);
                Assert.Contains(code + " - ", ex.Message);
                Assert.Contains("-30.0", ex.Message);

                CGolobalValueModel.CheckMahiat = false;
                // With CheckMahiat off the same lines pass.
                SanadData.CheckCredSanad(sanad, 3);
            }
            finally
            {
                CGolobalValueModel.CheckMahiat = checkMahiat;
                DPA.CommonLibrary.AHelper.FinancialYear = financialYear;
                DPA.CommonLibrary.AHelper.GuCode = guCode;
            }
        }

        [Fact]
        public void Check_cred_sanad_by_id_checks_the_saved_lines_at_the_given_date()
        {
            int year = NewYear();
            Guid debitNatured = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO tblCoding (GAccID, AccCode, AccName, CredKind) VALUES (@G, @C, N'debit natured', N'1')", ("@G", debitNatured), ("@C", "7" + Code()));
            NewSanad(year, "1403/02/01", 100, gDebit: debitNatured);
            // This saved voucher credits the account by 80.
            Guid g = NewSanad(year, "1403/03/01", 80, gCredit: debitNatured);
            bool checkMahiat = CGolobalValueModel.CheckMahiat;
            int financialYear = DPA.CommonLibrary.AHelper.FinancialYear;
            Guid guCode = DPA.CommonLibrary.AHelper.GuCode;
            CGolobalValueModel.CheckMahiat = true;
            DPA.CommonLibrary.AHelper.FinancialYear = year;
            DPA.CommonLibrary.AHelper.GuCode = Guid.NewGuid();
            try
            {
                // On g's own date the earlier 100 debit counts, so 100 − 80 leaves no shortfall.
                SanadData.CheckCredSanad(g, "1403/03/01", 0);
                // Before the debit of 1403/02/01 the same saved credit overdraws the account.
                Assert.Throws<InvalidExpressionException>(() => SanadData.CheckCredSanad(g, "1403/01/15", 0));
            }
            finally
            {
                CGolobalValueModel.CheckMahiat = checkMahiat;
                DPA.CommonLibrary.AHelper.FinancialYear = financialYear;
                DPA.CommonLibrary.AHelper.GuCode = guCode;
            }
        }
    }
}
