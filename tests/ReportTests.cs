/*
 * Tests the ledger, trial-balance, profit, year-end and detail-turnover report classes against a
 * shared database. Each test posts its own vouchers and checks the sums the reports return. To
 * keep tests apart, each one builds fresh accounts from random eight-character codes through
 * Accounts and takes a fresh financial year from NewYear, then posts vouchers through Sanad and
 * Line before calling the report it covers. Goods, formulas, invoices and sale groups are inserted
 * with raw SQL through StandInFixture.Execute. Some tests change process-wide state
 * (CGolobalValueModel lengths, AHelper.FinancialYear, SM lines, ProfitData's print tables), and
 * the xUnit collection keeps this collection's tests from running in parallel with one another.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using JalnovoAccModel;
using Xunit;
using static CaldaNia.Tests.StandInFixture;

namespace CaldaNia.Tests
{
    /// <summary>Area 3: ledgers, reports and year-end.</summary>
    [Collection("db")]
    public class ReportTests
    {
        // Years from 150000 up: a ledger asked by voucher number falls back to the year's dates as
        // text ("<year>/01/01" to "<year>/12/30"), which take in the tests' 1403 dates only when the
        // year sorts after "1403/".
        static int lastYear = new Random().Next(150000, 900000);

        /// <summary>A financial year no other test uses (nor the years either side of it).</summary>
        static int NewYear()
        {
            // Interlocked.Add returns the value after the addition, so concurrent callers never
            // get the same year. The step of ten keeps year-1 and year+1, which several tests post
            // to, clear of the next caller's year. Starting from a random 200000, the first call
            // gives 200010 and the next 200020.
            return System.Threading.Interlocked.Add(ref lastYear, 10);
        }

        /// <summary>An 8-character code no other test uses (the group level of the trial balance).</summary>
        static string Code()
        {
            // The "N" format writes the Guid as 32 hex digits with no hyphens, and the first eight
            // are kept. That length matches CGolobalValueModel.lenGroup = 8 set by Lengths. Two
            // calls can in principle collide, but with eight hex digits that is very unlikely.
            return Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>An account written by AccountCodeData (temp kind "1" permanent, "2" temporary).</summary>
        static Guid Account(string code, Guid? parent, string level, string tempKind = "1", byte accKind = 1)
        {
            // The name is "Acc " plus the code. Several tests assert that exact name back, for
            // example as ProfitTitle in the sale reports or as KolAccName in the ledger. The
            // arguments not given by the caller are passed as fixed values.
            return AccountCodeData.Insert(code, "Acc " + code, null, tempKind, "1", accKind, parent, level, "1", Guid.Empty, 0, false, false);
        }

        /// <summary>A group, a kol under it and a moin under that: codes g, g+"01", g+"0101".</summary>
        static (Guid Group, Guid Kol, Guid Moin) Accounts(string g, string tempKind = "1")
        {
            // The group has no parent and level "1", and its code is the bare eight characters.
            Guid group = Account(g, null, "1", tempKind);
            // The kol is level "2" under the group, with the code grown by two characters to ten,
            // matching lenKol = 2.
            Guid kol = Account(g + "01", group, "2", tempKind);
            // The moin is level "3" under the kol, with a twelve-character code matching lenMoe =
            // 2. All three get the same temp kind, so passing "2" makes the whole chain temporary.
            Guid moin = Account(g + "0101", kol, "3", tempKind);
            // Tests post voucher lines only to the moin. Reports at level 1 or 2 reach the group
            // and kol through these parent links and codes.
            return (group, kol, moin);
        }

        /// <summary>A detail entry in a detail group of its own, written by DetailGroupData and SubDetailGroupDAL.</summary>
        static Guid SubDetail(string code)
        {
            // Each call creates a new detail group, so each detail entry sits alone in its group.
            // The group-filtered Gardesh test relies on this when it looks up the group through
            // SubDetailGroupDAL.Select(s).GDetailID.
            Guid group = DetailGroupData.Insert("Group " + code, "1", "9", "", 1, Guid.Empty);
            // The given code becomes the detail code and "Tafzil " plus the code becomes its name.
            // Tests assert both back as SubDetailCode and SubDetailName.
            return SubDetailGroupDAL.Insert(group, "Tafzil " + code, "", "1", code, 0, Guid.Empty);
        }

        /// <summary>
        /// Builds a voucher line on one account with its debit or credit. sub4, sub5 and sub6 fill
        /// the level-4, level-5 and level-6 detail fields, and default(Guid), which is Guid.Empty,
        /// leaves a level without a detail.
        /// </summary>
        static SanadradModel Line(Guid gAcc, decimal debit, decimal credit, Guid sub4 = default(Guid), Guid sub5 = default(Guid), Guid sub6 = default(Guid))
        {
            // The Description is a fixed "line". Amounts are copied as given, so an unbalanced
            // voucher is made just by passing lines whose debits and credits differ.
            return new SanadradModel { GAccID = gAcc, Debit = debit, Credit = credit, Description = "line", GSubDetailID = sub4, GSubDetailID5 = sub5, GSubDetailID6 = sub6 };
        }

        /// <summary>A voucher saved through SanadData.Insert.</summary>
        static Guid Sanad(int year, string date, params SanadradModel[] lines)
        {
            // The date is used both as the voucher date and as CreatedDate. The year is set
            // separately from the date, which lets a test post a "1403" date into a far-off test
            // year or into year+1.
            SanadModel sanad = new SanadModel { SanadDate = date, SanadDesc = "voucher " + date, FinancialYear = year, CreatedDate = date, lstSanadrad = lines.ToList() };
            // Returns the new voucher's id. The tests pass it to EndYearDAL to mark opening and
            // closing vouchers and to raw queries on tblSanadrad.
            return SanadData.Insert(sanad);
        }

        /// <summary>
        /// Sets the shared static code lengths and clears the opening-voucher fields of
        /// CGolobalValueModel. These are process-wide values, so whatever one test sets stays in
        /// place for the tests that run after it.
        /// </summary>
        static void Lengths()
        {
            // Eight characters for a group, matching the length returned by Code().
            CGolobalValueModel.lenGroup = 8;
            CGolobalValueModel.lenKol = 2;
            CGolobalValueModel.lenMoe = 2;
            // Zero length for the joz level: codes built by Accounts stop at the moin.
            CGolobalValueModel.lenJoz = 0;
            // Clears both the numeric and the Guid form of the first-voucher setting, so no
            // opening voucher is in force when the Taraz tests run.
            CGolobalValueModel.FirstSanadID = 0;
            CGolobalValueModel.GFirstSanadID = Guid.Empty;
        }

        // ---- TarazDAL ----

        [Fact]
        public void Taraz_sums_opening_and_period_by_level()
        {
            // The code lengths are set first because the trial-balance calls that follow run with
            // whatever values CGolobalValueModel holds.
            Lengths();
            int year = NewYear();
            string a = Code(), b = Code();
            var x = Accounts(a);
            var y = Accounts(b);
            // Month 1: x's moin is debited 1200 and y's moin credited 1200. For a report from
            // month 2 this is the opening ("before") amount.
            Sanad(year, "1403/01/10", Line(x.Moin, 1200, 0), Line(y.Moin, 0, 1200));
            // Month 2: x's moin is credited 500 and y's moin debited 500.
            Sanad(year, "1403/02/10", Line(x.Moin, 0, 500), Line(y.Moin, 500, 0));
            // Month 3: a further 900 credit to x and 900 debit to y. It falls outside the month-2
            // period and inside the months 2 to 3 period.
            Sanad(year, "1403/03/10", Line(x.Moin, 0, 900), Line(y.Moin, 900, 0));
            // Posted in year+1 with a date inside the period. It must not count, which shows the
            // report filters on the financial year as well as the date.
            Sanad(year + 1, "1403/02/15", Line(x.Moin, 77, 0), Line(y.Moin, 0, 77));

            // Level 2 for month 2 picks out x's kol by its ten-character code a+"01". Its moin's
            // lines roll up into it.
            TarazModel kol = TarazDAL.SelectAll(2, "1403/02/01", "1403/02/29", year).Single(t => t.AccCode == a + "01");
            Assert.Equal("Acc " + a + "01", kol.AccName);
            // Before the period only the month-1 debit of 1200 exists. During month 2 only the 500
            // credit falls in, so the tuple is (1200, 0, 0, 500).
            Assert.Equal((1200m, 0m, 0m, 500m), (kol.SumDebitBefore, kol.SumCreditBefore, kol.SumDebitDuring, kol.SumCreditDuring));
            // Level 1 over months 2 and 3 picks out y's group by its bare eight-character code b.
            TarazModel group = TarazDAL.SelectAll(1, "1403/02/01", "1403/03/29", year).Single(t => t.AccCode == b);
            // y's group has an opening credit of 1200 from month 1, and during the period 500 +
            // 900 = 1400 of debits.
            Assert.Equal((0m, 1200m, 1400m, 0m), (group.SumDebitBefore, group.SumCreditBefore, group.SumDebitDuring, group.SumCreditDuring));
            // The accounts only go down to level 3, so asking for level 4 gives no rows in this
            // year.
            Assert.Empty(TarazDAL.SelectAll(4, "1403/01/01", "1403/12/29", year));
        }

        /// <summary>
        /// The detail-filtered overload keeps only the lines that carry every non-empty detail it
        /// is given. Its result here shows no per-year filter.
        /// </summary>
        [Fact]
        public void Taraz_by_detail_filters_on_each_given_detail()
        {
            Lengths();
            int year = NewYear();
            string a = Code();
            var x = Accounts(a);
            var y = Accounts(Code());
            Guid s4 = SubDetail(Code()), s5 = SubDetail(Code());
            // This line carries both s4 (level 4) and s5 (level 5).
            Sanad(year, "1402/05/01", Line(x.Moin, 300, 0, s4, s5), Line(y.Moin, 0, 300));
            // This line carries only s4, so a filter that also needs s5 drops it.
            Sanad(year, "1402/05/02", Line(x.Moin, 0, 1000, s4), Line(y.Moin, 1000, 0));

            // With only s4 given, both of x's lines match: debit 300 and credit 1000. The net is
            // 1000 - 300 = 700 on the credit side.
            TarazModel both = TarazDAL.SelectAll("1402/05/01", "1402/05/02", s4, Guid.Empty, Guid.Empty).Single();
            Assert.Equal((a + "0101", 300m, 1000m, 700m), (both.AccCode, both.SumDebit, both.SumCredit, both.Creditrem));
            // Adding s5 leaves only the first line. That gives 300 debit, 0 credit and a debit
            // remainder of 300.
            TarazModel one = TarazDAL.SelectAll("1402/05/01", "1402/05/02", s4, s5, Guid.Empty).Single();
            Assert.Equal((300m, 0m, 300m), (one.SumDebit, one.SumCredit, one.Debitrem));
            // With all three filters empty, no detail is required, so x's moin appears among the
            // rows.
            Assert.Contains(TarazDAL.SelectAll("1402/05/01", "1402/05/02", Guid.Empty, Guid.Empty, Guid.Empty), t => t.AccCode == a + "0101");
        }

        /// <summary>
        /// SelectAll_WithComboNo reports one level and breaks each row down by another level. In
        /// these calls the first argument is the reported level and the fourth is the breakdown
        /// level, 0 meaning none.
        /// </summary>
        [Fact]
        public void Taraz_with_combo_levels_breaks_accounts_down_by_detail_and_details_by_account()
        {
            Lengths();
            int year = NewYear();
            var x = Accounts(Code());
            var y = Accounts(Code());
            string c4 = Code(), c5 = Code();
            Guid s4 = SubDetail(c4), s5 = SubDetail(c5);
            // Month 1 gives the opening amounts: x is debited 400 with s4, and y credited 400 with
            // s5 at level 5.
            Sanad(year, "1403/01/10", Line(x.Moin, 400, 0, s4), Line(y.Moin, 0, 400, sub5: s5));
            // Month 2 gives the period amounts: x gets 600 debit with s4 and 1500 credit with s4
            // and s5, and y gets 900 debit with s5.
            Sanad(year, "1403/02/10", Line(x.Moin, 600, 0, s4), Line(x.Moin, 0, 1500, s4, s5), Line(y.Moin, 900, 0, sub5: s5));
            // These lines carry no detail at all. They count only when no breakdown level is asked
            // for, which makes x's total debit 400 + 600 + 50 = 1050.
            Sanad(year, "1403/02/11", Line(x.Moin, 50, 0), Line(y.Moin, 0, 50));

            // Accounts (level 3) broken down by level-4 detail: lines without one drop out.
            List<TarazModel> accounts = TarazDAL.SelectAll_WithComboNo(3, "1403/02/01", "1403/02/29", 2, 4, 0, 0, 0, year);
            // Only lines with a level-4 detail stay, so x's row is for s4 alone.
            TarazModel row = accounts.Single(t => t.GAccID == x.Moin);
            // Opening debit 400 from month 1; during the period 600 debit and 1500 credit. The 50
            // line without a detail is not included.
            Assert.Equal((400m, 0m, 600m, 1500m), (row.SumDebitBefore, row.SumCreditBefore, row.SumDebitDuring, row.SumCreditDuring));
            // The net is 400 + 600 - 1500 = -500, shown as a credit remainder of 500. The row also
            // carries s4's id and code.
            Assert.Equal((0m, 500m, s4, c4), (row.Debitrem, row.Creditrem, row.GSubDetailID, row.SubDetailCode4));
            // y's lines carry only level-5 details, so a level-4 breakdown gives y no row.
            Assert.DoesNotContain(accounts, t => t.GAccID == y.Moin);
            // Without a combo level every line of the account counts.
            Assert.Equal(1050m, TarazDAL.SelectAll_WithComboNo(3, "1403/02/01", "1403/02/29", 1, 0, 0, 0, 0, year).Single(t => t.GAccID == x.Moin).SumDebit);

            // Level-5 details broken down by account.
            List<TarazModel> details = TarazDAL.SelectAll_WithComboNo(5, "1403/02/01", "1403/02/29", 2, 3, 0, 0, 0, year);
            // Level-5 details are broken down by account (level 3), so s5 gets one row for y's
            // moin and another for x's.
            TarazModel d = details.Single(t => t.GSubID == s5 && t.GAccID == y.Moin);
            // For s5 on y: opening credit 400 from month 1 and 900 debit during month 2. d.Code is
            // s5's own code.
            Assert.Equal((c5, 0m, 400m, 900m, 0m), (d.Code, d.SumDebitBefore, d.SumCreditBefore, d.SumDebitDuring, d.SumCreditDuring));
            // 900 - 400 = 500 net debit, so Debitrem is 500 and Creditrem is 0.
            Assert.Equal((500m, 0m), (d.Debitrem, d.Creditrem));
            // s5 appears on x only in the 1500 credit line of month 2, so that pair nets to a 1500
            // credit.
            Assert.Equal(1500m, details.Single(t => t.GSubID == s5 && t.GAccID == x.Moin).Creditrem);
            // From month 1 with no breakdown, every s4 line falls in the period: debits 400 + 600
            // = 1000 and the credit of 1500.
            TarazModel whole = TarazDAL.SelectAll_WithComboNo(4, "1403/01/01", "1403/02/29", 1, 0, 0, 0, 0, year).Single(t => t.GSubID == s4);
            // 1500 - 1000 leaves a credit remainder of 500.
            Assert.Equal((1000m, 1500m, 500m), (whole.SumDebitDuring, whole.SumCreditDuring, whole.Creditrem));
        }

        /// <summary>
        /// The formula tree goes table → top (4 each) → wood (2.5 each). The unrelated other → wood
        /// formula must not show up. The report walks down the tree from the goods whose number is
        /// given.
        /// </summary>
        [Fact]
        public void Production_report_explodes_the_formula_of_goods_level_by_level()
        {
            // A fresh code as goods number keeps the report's start goods unique. The other goods
            // numbers extend it with a suffix.
            string no = Code();
            Guid table = Goods(no), top = Goods(no + "T"), wood = Goods(no + "W"), other = Goods(no + "X");
            // One table needs 4 tops.
            Formula(table, top, 4m);
            // One top needs 2.5 wood, so one table needs 4 × 2.5 = 10 wood.
            Formula(top, wood, 2.5m);
            // other also uses wood, but other is not part of table's tree.
            Formula(other, wood, 9m);

            // The report comes back as a DataTable. It has one row per parent-part link, with the
            // depth in Sath and the running product in TotalQuantity.
            DataTable rows = TarazDAL.SelectTolidReportNSathi(no, NewYear());
            // Depth 1 is table→top with Quantity 4 and TotalQuantity 4. Depth 2 is top→wood with
            // Quantity 2.5 and TotalQuantity 4 × 2.5 = 10. No row comes from other's formula.
            Assert.Equal(new[] { (1, no, no + "T", 4m, 4m), (2, no + "T", no + "W", 2.5m, 10m) },
                rows.Rows.Cast<DataRow>().Select(r => (Convert.ToInt32(r["Sath"]), (string)r["ParentKalaNo"], (string)r["KalaNo"], (decimal)r["Quantity"], (decimal)r["TotalQuantity"])));
            // wood has no formula of its own, so starting from it gives no rows.
            Assert.Empty(TarazDAL.SelectTolidReportNSathi(no + "W", 0).Rows);
        }

        /// <summary>
        /// Inserts a goods row straight into tblKala with a new id and the number also used as its
        /// name.
        /// </summary>
        static Guid Goods(string no)
        {
            // The id is made here rather than by the database, so it can be returned and linked in
            // tblTolidFormula.
            Guid id = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO tblKala (GKalaID, KalaNo, KalaName) VALUES (@ID, @No, @No)", ("@ID", id), ("@No", no));
            return id;
        }

        /// <summary>
        /// Inserts one formula row saying that kala needs the given quantity of part.
        /// </summary>
        static void Formula(Guid kala, Guid part, decimal quantity)
        {
            StandInFixture.Execute("INSERT INTO tblTolidFormula (GKalaID, GPartKalaID, Quantity) VALUES (@Kala, @Part, @Quantity)", ("@Kala", kala), ("@Part", part), ("@Quantity", quantity));
        }

        // ---- CloseTempAccountsGridDAL ----

        [Fact]
        public void Close_temp_grid_lists_open_balances_of_temporary_accounts_by_detail()
        {
            // Only lines of temporary accounts in the year count, broken down by detail. A detail
            // whose lines net to zero is left out.
            int year = NewYear();
            // Temp kind "2" makes this group, kol and moin temporary. The permanent account is
            // there to balance the vouchers.
            var temp = Accounts(Code(), "2");
            var perm = Accounts(Code());
            string c4 = Code();
            Guid s4 = SubDetail(c4);
            // temp is credited 800 with s4 and 200 with no detail.
            Sanad(year, "1403/04/01", Line(temp.Moin, 0, 800, s4), Line(temp.Moin, 0, 200), Line(perm.Moin, 1000, 0));
            // temp is debited 300 with s4 and 200 with no detail, so the no-detail lines net to
            // zero.
            Sanad(year, "1403/04/02", Line(temp.Moin, 300, 0, s4), Line(temp.Moin, 200, 0), Line(perm.Moin, 0, 500));
            // year+1 lines must not count.
            Sanad(year + 1, "1403/04/02", Line(temp.Moin, 5, 0), Line(perm.Moin, 0, 5));

            // The line without a detail is settled (200 - 200) and the permanent account is not listed.
            CloseTempAccountGridRow row = CloseTempAccountsGridDAL.SelectSanadForCloseAccountGrid(year).Single();
            // The single row is temp's moin with s4, carrying s4's code and its "Tafzil " name.
            Assert.Equal((temp.Moin, s4, c4, "Tafzil " + c4), (row.GAccID, row.GSubDetailID, row.SubDetailCode, row.SubDetailName));
            // s4's lines sum to 300 debit and 800 credit. Balance is 300 - 800 = -500, debit minus
            // credit. No level-5 detail, so its id is empty and its code "".
            Assert.Equal((300m, 800m, -500m, Guid.Empty, ""), (row.Debit, row.Credit, row.Balance, row.GSubDetailID5, row.SubDetailCode5));
        }

        // ---- SMData ----

        [Fact]
        public void SM_statement_lines_are_read_and_their_formula_updated()
        {
            // SM lines are not made by the test. The assertion expects the database to already
            // hold exactly SZ01, SZ02 and SZ03 in that order, and an SM01 line.
            Assert.Equal(new[] { "SZ01", "SZ02", "SZ03" }, SMData.SelectSZ().Select(m => m.TCode).ToArray());
            Assert.Contains(SMData.SelectAll(), m => m.TCode == "SM01");
            // Expects the first row of the SM taraz table to start with EndPrice 0 and TType 1.
            DataTable table = SMData.SelectSMTaraz();
            Assert.Equal(0m, table.Rows[0]["EndPrice"]);
            Assert.Equal(1, table.Rows[0]["TType"]);

            // SZ02 is a shared row. The test saves its name, changes it and writes it back later,
            // so other tests see the same row afterwards.
            SMTarazModel line = SMData.Select("SZ02");
            string name = line.TName;
            line.TName = "Cost of sales";
            line.TFormulaEng = "[5101]+[5102]";
            // Update writes both the name and the formula, as the re-read right after shows.
            SMData.Update(line);
            // Select is called twice and each call reads the row again from the store.
            Assert.Equal(("Cost of sales", "[5101]+[5102]"), (SMData.Select("SZ02").TName, SMData.Select("SZ02").TFormulaEng));
            // Puts back the name saved before the change. The formula is set to "" rather than to
            // its earlier value.
            line.TName = name;
            line.TFormulaEng = "";
            SMData.Update(line);
            // An unknown code gives an empty model whose TCode is null, not a null model.
            Assert.Null(SMData.Select("none").TCode);
        }

        /// <summary>
        /// The period amounts leave out the year's closing voucher and the unbalanced voucher. The
        /// opening voucher's amounts are reported in separate columns even though it is dated
        /// before the period.
        /// </summary>
        [Fact]
        public void SM_taraz_sums_the_period_apart_from_the_opening_voucher()
        {
            int year = NewYear();
            var x = Accounts(Code());
            var y = Accounts(Code());
            // The 1403/01/01 voucher debits x 700 and is marked right away as the year's first
            // voucher.
            Guid first = Sanad(year, "1403/01/01", Line(x.Moin, 700, 0), Line(y.Moin, 0, 700));
            EndYearDAL.UpdateTblGlobalValue_FirstSanad(first, year);
            // The only period line on x: a 250 credit in month 5.
            Sanad(year, "1403/05/01", Line(x.Moin, 0, 250), Line(y.Moin, 250, 0));
            // This 450 credit to x is marked as the year's closing voucher, so it drops out of the
            // period sums.
            Guid close = Sanad(year, "1403/12/29", Line(x.Moin, 0, 450), Line(y.Moin, 450, 0));
            EndYearDAL.UpdateTblGlobalValue_CloseYear(close, year);
            // A one-line voucher, debits 0 and credit 90, so it does not balance. It must not
            // reach the sums either.
            Sanad(year, "1403/05/02", Line(x.Moin, 0, 90));   // unbalanced: status 9

            // x's row is found by its account code, read back through Code(Guid) because
            // Accounts(Code()) does not keep the code string.
            DataRow row = SMData.SelectTaraz("1403/02/01", "1403/12/29", year).Rows.Cast<DataRow>().Single(r => (string)r["AccCode"] == Code(x.Moin));
            // The period credit is only the 250, with 450 and 90 excluded. The opening debit of
            // 700 shows in DebitAvalDore, not in Debit.
            Assert.Equal((0m, 250m, 700m, 0m), ((decimal)row["Debit"], (decimal)row["Credit"], (decimal)row["DebitAvalDore"], (decimal)row["CreditAvalDore"]));
            // SelectSmSodZian returns models rather than a DataTable, but mirrors the same sums
            // for y.
            SMTarazModel y1 = SMData.SelectSmSodZian("1403/02/01", "1403/12/29", year).Single(m => m.AccCode == Code(y.Moin));
            // y is the other side of each balanced voucher: 250 debit in the period and 700
            // opening credit.
            Assert.Equal((250m, 0m, 0m, 700m), (y1.Debit, y1.Credit, y1.DebitAvaldore, y1.CreditAvaldore));
        }

        /// <summary>
        /// Reads an account's code back from the store by its id. Used where the code string was
        /// not kept when the account was made.
        /// </summary>
        static string Code(Guid gAcc)
        {
            return AccountCodeData.Select(gAcc).AccCode;
        }

        // ---- ProfitData ----

        [Fact]
        public void Profit_in_three_periods_sums_temporary_accounts_without_the_closing_voucher()
        {
            // Three separate months are reported side by side for temporary accounts only. The
            // year's closing voucher is not counted.
            int year = NewYear();
            // income is temporary (temp kind "2") and cash permanent, so only income's rows should
            // show up.
            var income = Accounts(Code(), "2");
            var cash = Accounts(Code());
            Guid s4 = SubDetail(Code());
            // Month 1: income credited 100 with detail s4.
            Sanad(year, "1301/01/10", Line(cash.Moin, 100, 0), Line(income.Moin, 0, 100, s4));
            // Month 2: income credited 40 with no detail.
            Sanad(year, "1301/02/10", Line(cash.Moin, 40, 0), Line(income.Moin, 0, 40));
            // Month 3: income debited 15.
            Sanad(year, "1301/03/10", Line(income.Moin, 15, 0), Line(cash.Moin, 0, 15));
            // The 125 debit to income clears its balance (100 + 40 - 15 = 125). It is marked below
            // as the closing voucher, so the report must leave it out.
            Guid close = Sanad(year, "1301/03/11", Line(income.Moin, 125, 0), Line(cash.Moin, 0, 125));
            EndYearDAL.UpdateTblGlobalValue_CloseSanad(close, year);

            // Periods 1, 2 and 3 run from the 1st to the 31st of months 1, 2 and 3. The last
            // argument is the detail to filter on, Guid.Empty meaning no filter.
            Func<Guid, ProfitReport> report = sub => ProfitData.SelectForProfitSanadIn3Year("1301/01/01", "1301/02/01", "1301/03/01",
                "1301/01/31", "1301/02/31", "1301/03/31", sub).Single(p => p.AccCode == Code(income.Moin));
            ProfitReport all = report(Guid.Empty);
            // Without a filter: 100 credit in month 1, 40 credit in month 2, 15 debit in month 3.
            // The 125 closing debit appears nowhere.
            Assert.Equal((0m, 100m, 0m, 40m, 15m, 0m), (all.SumDebit1, all.SumCredit1, all.SumDebit2, all.SumCredit2, all.SumDebit3, all.SumCredit3));
            // With s4 only the month-1 line is left: credit 100 in period 1 and nothing in period
            // 2.
            Assert.Equal((100m, 0m), (report(s4).SumCredit1, report(s4).SumCredit2));
            // cash is a permanent account, so it has no row even though it moved in all three
            // months.
            Assert.DoesNotContain(ProfitData.SelectForProfitSanadIn3Year("1301/01/01", "1301/02/01", "1301/03/01", "1301/01/31", "1301/02/31", "1301/03/31", Guid.Empty),
                p => p.AccCode == Code(cash.Moin));

            // The report's rows are kept for printing, each report replacing the last.
            ProfitData.DeleteProfitReport();
            // DeleteProfitReport has just cleared the table, so after this insert it holds exactly
            // one row and .Single() below can succeed.
            ProfitData.InsertProfitReport(new List<ProfitReport> { all });
            ProfitReport kept = ProfitData.SelectProfitReport().Single();
            // AccName and the stored amounts round-trip through the table.
            Assert.Equal((all.AccName, 40m, 15m), (kept.AccName, kept.SumCredit2, kept.SumDebit3));
            ProfitData.DeleteSmSoodZian();
            // The same delete-then-insert order applies to the SM profit table.
            ProfitData.InsertSmSoodZian(new List<SMTarazModel> { new SMTarazModel { TCode = "SZ01", TName = "Sales", FirstPrice = 10, EndPrice = 25 } });
            Assert.Equal(("Sales", 25m), (ProfitData.SelectSmSoodZian().Single().TName, ProfitData.SelectSmSoodZian().Single().EndPrice));
            ProfitData.DeleteSaleCost();
            // And to the sale-cost table, whose row keeps its Radif number and its total.
            ProfitData.InsertSaleCost(new List<SaleCostModel> { new SaleCostModel { Radif = 1, ProfitTitle = "Goods", SalePrice_In = 5, SalePrice_Out = 7, SumSalePrice = 12 } });
            Assert.Equal((1, 12m), (ProfitData.RetriveSaleCost().Single().Radif, ProfitData.RetriveSaleCost().Single().SumSalePrice));
        }

        /// <summary>A sale (or sale-return) invoice with its voucher; no DAL of this library writes invoices.</summary>
        static void Invoice(bool sale, string date, int year, Guid gSanad)
        {
            // sale chooses between the sale invoice table and the sale-return invoice table. Both
            // are inserted with a fresh number and linked to the voucher by GSanadID.
            if (sale)
                StandInFixture.Execute("INSERT INTO SaleFactorMaster (SaleFactorNo, SaleFactorDate, AccYear, GSanadID) VALUES (@N, @D, @Y, @S)",
                    ("@N", Code()), ("@D", date), ("@Y", year), ("@S", gSanad));
            else
                StandInFixture.Execute("INSERT INTO SaleReturnFactorMaster (SaleReturnFactorNo, SaleReturnFactorDate, AccYear, GSanadID) VALUES (@N, @D, @Y, @S)",
                    ("@N", Code()), ("@D", date), ("@Y", year), ("@S", gSanad));
        }

        /// <summary>
        /// Sales on sale invoices, returns on return invoices, and sales with no invoice are
        /// reported apart, and last year's invoice sales have a column of their own.
        /// </summary>
        [Fact]
        public void Sale_cost_and_sale_profit_split_invoice_sales_returns_and_last_year()
        {
            // sales is a temporary account and customer a permanent one.
            int year = NewYear();
            var sales = Accounts(Code(), "2");
            var customer = Accounts(Code());
            // A sale invoice this year, with a voucher crediting sales 500.
            Invoice(true, "1302/02/01", year, Sanad(year, "1302/02/01", Line(customer.Moin, 500, 0), Line(sales.Moin, 0, 500)));
            // A sale invoice in year-1, credited 300. It counts only as last year's figure.
            Invoice(true, "1301/02/01", year - 1, Sanad(year - 1, "1301/02/01", Line(customer.Moin, 300, 0), Line(sales.Moin, 0, 300)));
            // A sale-return invoice this year, with a voucher debiting sales 80.
            Invoice(false, "1302/02/05", year, Sanad(year, "1302/02/05", Line(sales.Moin, 80, 0), Line(customer.Moin, 0, 80)));
            // A voucher crediting sales 20 with no invoice linked to it.
            Sanad(year, "1302/02/06", Line(customer.Moin, 20, 0), Line(sales.Moin, 0, 20));

            // The sale-cost row is titled with the account's name, "Acc " plus its code.
            SaleCostModel cost = ProfitData.SelectSaleCost(year, "1302/01/01", "1302/12/29").Single(c => c.ProfitTitle == "Acc " + Code(sales.Moin));
            // SalePrice_In is the 500 from the sale invoice. The expected SalePrice_Out of -60
            // equals the 20 without an invoice less the 80 of the return, and 500 - 60 = 440.
            Assert.Equal((500m, -60m, 440m), (cost.SalePrice_In, cost.SalePrice_Out, cost.SumSalePrice));
            // The arguments give this year's start, last year's start, this year's end and last
            // year's end.
            SaleProfitModel profit = ProfitData.SelectSaleProfit("1302/01/01", "1301/01/01", "1302/12/29", "1301/12/29").Single(c => c.ProfitTitle == "Acc " + Code(sales.Moin));
            // Sales 500, returns 80, net 500 - 80 = 420, and 300 in last year's column. The 20
            // without an invoice is in none of these.
            Assert.Equal((500m, 80m, 420m, 300m), (profit.SalePrice, profit.RetSalePrice, profit.SumSalePrice, profit.SumSalePrice_LastYear));
            Assert.True(profit.Radif > 0);
        }

        // ---- Report12MahDAL ----

        [Fact]
        public void Twelve_month_report_nets_each_month_at_the_level_asked()
        {
            // Each month's column holds debits less credits for that month, and Total adds up the
            // twelve.
            int year = NewYear();
            string g = Code();
            var x = Accounts(g);
            // A second moin under the same kol, so kol-level rows add the two moins together.
            Guid moin2 = Account(g + "0102", x.Kol, "3");
            var other = Accounts(Code());
            Guid a = SubDetail(Code()), b = SubDetail(Code());
            // Month 1: x's moin debited 100 with detail a at level 4.
            Sanad(year, "1403/01/05", Line(x.Moin, 100, 0, a), Line(other.Moin, 0, 100));
            // Month 1: moin2 credited 30 with detail b at level 4.
            Sanad(year, "1403/01/20", Line(moin2, 0, 30, b), Line(other.Moin, 30, 0));
            // Month 3: moin2 debited 70 with a at level 4 and b at level 5.
            Sanad(year, "1403/03/01", Line(moin2, 70, 0, a, b), Line(other.Moin, 0, 70));

            // Picks the single row with the given AccCode from a report table.
            Func<DataTable, string, DataRow> row = (t, code) => t.Rows.Cast<DataRow>().Single(r => (string)r["AccCode"] == code);
            // The first argument is the level, 2 meaning the kol. The empty strings and zeros
            // leave the other filters unused.
            DataRow kol = row(Report12MahDAL.SelectByData(2, 0, 0, 0, "", "", "", year, 0, Guid.Empty), g + "01");
            // Month 1 nets 100 - 30 = 70, month 2 is empty, month 3 has 70, so Total is 70 + 0 +
            // 70 = 140.
            Assert.Equal((70m, 0m, 70m, 140m), ((decimal)kol["Mah01"], (decimal)kol["Mah02"], (decimal)kol["Mah03"], (decimal)kol["Total"]));
            DataTable moins = Report12MahDAL.SelectByData(3, 0, 0, 0, "", "", "", year, 0, Guid.Empty);
            // At level 3 the two moins are apart: 100 for x's moin and -30 for moin2.
            Assert.Equal((100m, -30m), ((decimal)row(moins, g + "0101")["Mah01"], (decimal)row(moins, g + "0102")["Mah01"]));

            // Limited to listed details (the caller gives the rows to insert), or to one detail of a level.
            DataTable listed = Report12MahDAL.SelectByData(1, 1, 0, 0, "VALUES ('" + a + "')", "", "", year, 0, Guid.Empty);
            // Limiting to detail a keeps month 1's 100 and month 3's 70 (a at level 4) and drops
            // the 30 posted with b.
            Assert.Equal((100m, 70m), ((decimal)row(listed, g)["Mah01"], (decimal)row(listed, g)["Mah03"]));
            // Two users' reports at once each keep their own list.
            Func<Guid, decimal[]> mah01 = d => Enumerable.Range(0, 10).Select(i => (decimal)row(Report12MahDAL.SelectByData(1, 1, 0, 0, "VALUES ('" + d + "')", "", "", year, 0, Guid.Empty), g)["Mah01"]).ToArray();
            // Each task runs ten reports with its own single-detail list, and the two tasks run at
            // the same time.
            var reports = new[] { a, b }.Select(d => System.Threading.Tasks.Task.Run(() => mah01(d))).ToArray();
            // For every run, a must give 100 and b must give -30 in month 1. Distinct().Single()
            // fails if any of the ten runs of one task saw the other task's list.
            Assert.Equal(new[] { 100m, -30m }, reports.Select(r => r.Result.Distinct().Single()));
            // Level 5 with detail b keeps only month 3's line, where b is the level-5 detail. The
            // month-1 line has b only at level 4.
            DataTable one = Report12MahDAL.SelectByData(1, 0, 0, 0, "", "", "", year, 5, b);
            // Month 1 is 0 and month 3 is 70, so Total is 70.
            Assert.Equal((0m, 70m, 70m), ((decimal)row(one, g)["Mah01"], (decimal)row(one, g)["Mah03"], (decimal)row(one, g)["Total"]));
            // other's group carries no details, so it has no row when a detail is required.
            Assert.DoesNotContain(one.Rows.Cast<DataRow>(), r => (string)r["AccCode"] == Code(other.Group));
        }

        // ---- ReportGroupDAL, ReportGroupDetailDAL ----

        static string NewGroupNo()
        {
            // NextCode is read just before each insert. This test relies on it giving a number not
            // yet used by a report group.
            return ReportGroupDAL.NextCode();
        }

        /// <summary>
        /// A report group keeps its number, name and type. The type's name comes back with it, and
        /// NextCode moves on past the numbers in use.
        /// </summary>
        [Fact]
        public void Report_groups_are_kept_with_their_type_and_numbered()
        {
            string no = NewGroupNo();
            Guid id = ReportGroupDAL.Insert(no, "Liquid", 1, Guid.Empty);
            ReportGroupModel group = ReportGroupDAL.Select(id);
            // Type 1 comes back with its fixed type name, which is not set by the test.
            Assert.Equal((no, "Liquid", 1, "دارایی"), (group.ReportGroupNo, group.ReportGroupName, group.ReportGroupType, group.ReportGroupTypeName));
            // After inserting number no, NextCode gives no + 1, compared as a whole number and
            // written back as text.
            Assert.Equal((long.Parse(no) + 1).ToString(), ReportGroupDAL.NextCode());
            // With Guid.Empty nothing is excluded from the check, so the number just used is a
            // duplicate.
            Assert.True(ReportGroupDAL.IsDuplicateCode(no, Guid.Empty));
            // Excluding the group's own id lets the group keep its own number when it is edited.
            Assert.False(ReportGroupDAL.IsDuplicateCode(no, id));

            ReportGroupDAL.Update(id, no, "Cash and banks", 4);
            // The type name follows the type changed to 4. It is checked both through Select and
            // in SelectAll's row for this group.
            Assert.Equal(("Cash and banks", "هزینه"), (ReportGroupDAL.Select(id).ReportGroupName, ReportGroupDAL.SelectAll().Single(g => g.GReportGroupID == id).ReportGroupTypeName));
            // The test expects exactly four types to be defined in the store.
            Assert.Equal(4, ReportGroupDAL.SelectAllType().Count);
            ReportGroupDAL.Delete(id);
            // After Delete, Select gives null rather than an empty model.
            Assert.Null(ReportGroupDAL.Select(id));
        }

        /// <summary>
        /// Each row of a report group names an account, optional details, a side in DebitKind, and
        /// flags saying which amounts it takes.
        /// </summary>
        [Fact]
        public void Report_group_rows_are_listed_by_side_and_deleted()
        {
            var x = Accounts(Code());
            string c5 = Code();
            Guid s5 = SubDetail(c5);
            Guid group = ReportGroupDAL.Insert(NewGroupNo(), "Rows", 2, Guid.Empty);
            // Side 1 with FDebit and PCredit set. It also carries a level-5 detail whose code
            // should come back.
            Guid debit = ReportGroupDetailDAL.Insert(group, new ReportGroupDetailModel { GAccID = x.Moin, GSubDetailID5 = s5, DebitKind = 1, FDebit = true, PCredit = true });
            // Side 2, on the kol, with no flags set.
            Guid credit = ReportGroupDetailDAL.Insert(group, new ReportGroupDetailModel { GAccID = x.Kol, DebitKind = 2 });

            // Asking for side 1 returns only the first row.
            ReportGroupDetailModel row = ReportGroupDetailDAL.SelectByReportGroupID(group, 1).Single();
            // The row comes back with its account's code and its level-5 detail's code filled in
            // from those records.
            Assert.Equal((debit, x.Moin, Code(x.Moin), s5, c5), (row.GReportGroupDetailID, row.GAccID, row.AccCode, row.GSubDetailID5, row.SubDetailCode5));
            // Only the two flags that were set are true, and DebitKind is kept as a byte.
            Assert.Equal((true, false, false, true, (byte)1), (row.FDebit, row.FCredit, row.PDebit, row.PCredit, row.DebitKind));
            // Without a side both rows are returned.
            Assert.Equal(2, ReportGroupDetailDAL.SelectByReportGroupID(group).Count);
            ReportGroupDetailDAL.Delete(debit);
            // Delete removes only the row given.
            Assert.Equal(credit, ReportGroupDetailDAL.SelectByReportGroupID(group).Single().GReportGroupDetailID);
            // DeleteByReportGroupID removes every row left in the group.
            ReportGroupDetailDAL.DeleteByReportGroupID(group);
            Assert.Empty(ReportGroupDetailDAL.SelectByReportGroupID(group));
        }

        /// <summary>
        /// From the order of the assertions, FDebit and FCredit come from before the period and
        /// PDebit and PCredit from inside it, and only the amounts whose flags are set are taken.
        /// </summary>
        [Fact]
        public void Report_group_report_counts_the_amounts_each_row_asks_for()
        {
            int year = NewYear();
            var x = Accounts(Code());
            var y = Accounts(Code());
            Guid s4 = SubDetail(Code());
            // Before the period, x is debited 1000 with s4 and 50 with no detail.
            Sanad(year, "1403/01/10", Line(x.Moin, 1000, 0, s4), Line(x.Moin, 50, 0), Line(y.Moin, 0, 1050));
            // Inside the period, x is credited 300 and debited 200 with s4, and y is debited 100.
            Sanad(year, "1403/02/10", Line(x.Moin, 0, 300, s4), Line(x.Moin, 200, 0, s4), Line(y.Moin, 100, 0));
            // The 999 falls after the period end of 1403/02/31 and must not count.
            Sanad(year, "1403/03/10", Line(x.Moin, 0, 999, s4), Line(y.Moin, 999, 0));
            Guid cash = ReportGroupDAL.Insert(NewGroupNo(), "Cash", 1, Guid.Empty);
            // Only lines on x that carry s4 count. FDebit, FCredit and PCredit are set, but PDebit
            // is not.
            ReportGroupDetailDAL.Insert(cash, new ReportGroupDetailModel { GAccID = x.Moin, GSubDetailID = s4, DebitKind = 1, FDebit = true, FCredit = true, PCredit = true });
            Guid other = ReportGroupDAL.Insert(NewGroupNo(), "Other", 2, Guid.Empty);
            // All of y's lines count, and only PDebit is set.
            ReportGroupDetailDAL.Insert(other, new ReportGroupDetailModel { GAccID = y.Moin, DebitKind = 2, PDebit = true });
            Guid user = Guid.NewGuid();

            // The user id ties the stored result rows to this caller. The first table of the
            // returned DataSet holds one row per group.
            DataTable result = ReportGroupDAL.SelectReport(new List<ReportGroupModel> { ReportGroupDAL.Select(cash), ReportGroupDAL.Select(other) }, year, "1403/02/01", "1403/02/31", user).Tables[0];
            DataRow c = result.Rows.Cast<DataRow>().Single(r => (Guid)r["GReportGroupID"] == cash);
            // FDebit is the 1000 (the 50 has no s4). FCredit is 0. PDebit is 0, because its flag
            // is off, even though 200 was debited. PCredit is 300. Remain is 1000 - 300 = 700.
            Assert.Equal((1000m, 0m, 0m, 300m, 700m), ((decimal)c["FDebit"], (decimal)c["FCredit"], (decimal)c["PDebit"], (decimal)c["PCredit"], (decimal)c["Remain"]));
            DataRow o = result.Rows.Cast<DataRow>().Single(r => (Guid)r["GReportGroupID"] == other);
            // y's 100 period debit is both PDebit and Remain.
            Assert.Equal((100m, 100m), ((decimal)o["PDebit"], (decimal)o["Remain"]));

            // A second run of the same user replaces the rows of the first.
            result = ReportGroupDAL.SelectReport(new List<ReportGroupModel> { ReportGroupDAL.Select(other) }, year, "1403/02/01", "1403/02/31", user).Tables[0];
            // After a second run with only other, the result holds just that group's row, not the
            // cash row of the first run.
            Assert.Equal(other, (Guid)result.Rows.Cast<DataRow>().Single()["GReportGroupID"]);
        }

        // ---- EndYearDAL ----

        [Fact]
        public void EndYear_keeps_the_closing_and_opening_vouchers_of_a_year_and_deletes_them()
        {
            // The year's row keeps the closing voucher of the temporary accounts, the closing
            // voucher of the year and the opening voucher. The delete calls clear each field and
            // remove the voucher itself.
            int year = NewYear();
            var x = Accounts(Code());
            var y = Accounts(Code());
            Guid close = Sanad(year, "1403/12/29", Line(x.Moin, 10, 0), Line(y.Moin, 0, 10));
            Guid closeYear = Sanad(year, "1403/12/30", Line(x.Moin, 0, 20), Line(y.Moin, 20, 0));
            Guid first = Sanad(year, "1403/01/01", Line(x.Moin, 30, 0), Line(y.Moin, 0, 30));
            // No row exists for a new year, so the read gives null. After a field is cleared it
            // gives DBNull.Value instead.
            Assert.Null(EndYearDAL.SelectFirstSanad(year));
            // The year's row is made by the first write; the closing voucher of the year only updates it.
            EndYearDAL.UpdateTblGlobalValue_CloseYear(closeYear, year);
            // Because no row existed yet, that CloseYear update stored nothing.
            Assert.Null(EndYearDAL.SelectCloseYearSanad(year));
            // This write and the next can store their fields before any row exists. The CloseYear
            // call after them then finds the row.
            EndYearDAL.UpdateTblGlobalValue_CloseSanad(close, year);
            EndYearDAL.UpdateTblGlobalValue_FirstSanad(first, year);
            EndYearDAL.UpdateTblGlobalValue_CloseYear(closeYear, year);
            // Each Select returns the voucher id that was stored in its field.
            Assert.Equal((close, closeYear, first), ((Guid)EndYearDAL.SelectCloseAccountSanad(year), (Guid)EndYearDAL.SelectCloseYearSanad(year), (Guid)EndYearDAL.SelectFirstSanad(year)));

            EndYearDAL.DeleteCloseTempSanad(close, year);
            EndYearDAL.DeleteCloseYearSanad(closeYear, year);
            EndYearDAL.DeleteFirstSanad(first, year);
            // After the deletes the fields hold DBNull.Value, so the year's row itself stays.
            Assert.Equal(DBNull.Value, EndYearDAL.SelectCloseAccountSanad(year));
            Assert.Equal(DBNull.Value, EndYearDAL.SelectCloseYearSanad(year));
            Assert.Equal(DBNull.Value, EndYearDAL.SelectFirstSanad(year));
            // The voucher itself is gone as well.
            Assert.Null(SanadData.Select(first));
            // The count goes straight to tblSanadrad, to show the deletes removed every line of
            // all three vouchers.
            Assert.Equal(0, Convert.ToInt32(StandInFixture.Execute("SELECT COUNT(*) FROM tblSanadrad WHERE GSanadID IN (@A, @B, @C)", ("@A", close), ("@B", closeYear), ("@C", first))));
        }

        /// <summary>
        /// Month 3 of the year keeps a temporary-closing voucher and a second id, which the
        /// assertions below show is also returned by the month overload of SelectCloseYearSanad.
        /// </summary>
        [Fact]
        public void EndYear_keeps_the_monthly_closing_vouchers()
        {
            int year = NewYear();
            var x = Accounts(Code());
            var y = Accounts(Code());
            Guid temp = Sanad(year, "1403/03/31", Line(x.Moin, 10, 0), Line(y.Moin, 0, 10));
            // A bare new Guid is stored, not a voucher. Only the id is written and read back.
            Guid ok = Guid.NewGuid();
            EndYearDAL.UpdateCloseOkAcc(ok, year, 3);
            // After the first write of month 3 the row exists, but its temp field is DBNull.Value.
            Assert.Equal(DBNull.Value, EndYearDAL.SelectCloseAccountSanadTemp(year, 3));
            EndYearDAL.UpdateCloseTempAcc(temp, year, 3);
            // The temp field holds the voucher. The Ok field and the month overload of
            // SelectCloseYearSanad both hold ok.
            Assert.Equal((temp, ok, ok), ((Guid)EndYearDAL.SelectCloseAccountSanadTemp(year, 3), (Guid)EndYearDAL.SelectCloseAccountSanadOk(year, 3), (Guid)EndYearDAL.SelectCloseYearSanad(year, 3)));
            // No month-4 row was written, so the read gives null.
            Assert.Null(EndYearDAL.SelectCloseAccountSanadOk(year, 4));

            EndYearDAL.DeleteCloseTempSanad(temp, year, 3);
            Assert.Equal(DBNull.Value, EndYearDAL.SelectCloseAccountSanadTemp(year, 3));
            // Deleting the temporary closing voucher leaves the Ok field as it was.
            Assert.Equal(ok, (Guid)EndYearDAL.SelectCloseAccountSanadOk(year, 3));
            Assert.Null(SanadData.Select(temp));
        }

        /// <summary>
        /// Before a year is closed, the code checks for unapproved vouchers, for unbalanced
        /// vouchers, and for whether any temporary account has a balance left to close. The checks
        /// can also stop at a given date.
        /// </summary>
        [Fact]
        public void EndYear_checks_for_pending_unbalanced_and_open_temporary_vouchers()
        {
            int year = NewYear();
            var temp = Accounts(Code(), "2");
            var perm = Accounts(Code());
            Guid a = Sanad(year, "1403/02/01", Line(temp.Moin, 100, 0), Line(perm.Moin, 0, 100));
            // Voucher a has not yet had its status set to "1", so the year has a pending voucher.
            Assert.True(EndYearDAL.SanadHaveTemp(year));
            SanadData.UpdateStatus(SanadData.Select(a), "1");
            // Once a has status "1", no pending voucher is left.
            Assert.False(EndYearDAL.SanadHaveTemp(year));
            // temp's moin has a 100 debit balance, so there is something to close.
            Assert.True(EndYearDAL.HaveSanadForCloseAccount(year));
            // Every voucher so far balances.
            Assert.False(EndYearDAL.SanadHaventAlign(year));

            // A credit of 100 against a debit of 70 leaves this voucher unbalanced and pending.
            Sanad(year, "1403/05/01", Line(temp.Moin, 0, 100), Line(perm.Moin, 70, 0));
            Assert.True(EndYearDAL.SanadHaveTemp(year));
            // With the 1403/04/31 limit the 1403/05/01 voucher is beyond it, so nothing pending is
            // found.
            Assert.False(EndYearDAL.SanadHaveTemp(year, "1403/04/31"));
            Assert.True(EndYearDAL.SanadHaventAlign(year));
            // The date limit includes its own day: 1403/05/01 still finds the unbalanced voucher.
            Assert.True(EndYearDAL.SanadHaventAlign(year, "1403/05/01"));
            Assert.False(EndYearDAL.SanadHaventAlign(year, "1403/04/31"));
            // temp's 100 debit and 100 credit now net to zero, so nothing is left to close.
            Assert.False(EndYearDAL.HaveSanadForCloseAccount(year));
            // year+1 has no vouchers at all.
            Assert.False(EndYearDAL.HaveSanadForCloseAccount(year + 1));
        }

        /// <summary>
        /// Temporary balances are grouped by account and detail, and groups whose lines net to zero
        /// are dropped. The overloads change which detail levels group the lines.
        /// </summary>
        [Fact]
        public void EndYear_lists_open_temporary_balances_to_close()
        {
            int year = NewYear();
            var temp = Accounts(Code(), "2");
            var perm = Accounts(Code());
            Guid s4 = SubDetail(Code()), s5 = SubDetail(Code()), other = SubDetail(Code());
            // Month 2: temp credited 700 with s4 and s5.
            Sanad(year, "1403/02/01", Line(temp.Moin, 0, 700, s4, s5), Line(perm.Moin, 700, 0));
            // Month 3: 300 in and out on detail other, which nets to zero, and a 50 debit with
            // only s4.
            Sanad(year, "1403/03/01", Line(temp.Moin, 0, 300, other), Line(temp.Moin, 300, 0, other), Line(temp.Moin, 50, 0, s4), Line(perm.Moin, 0, 50));
            // Month 6: another 40 credit with s4 and s5, so that pair's credits reach 740.
            Sanad(year, "1403/06/01", Line(temp.Moin, 0, 40, s4, s5), Line(perm.Moin, 40, 0));

            // Ordering by Credit and taking the last picks the s4-and-s5 group.
            SanadradModel row = EndYearDAL.SelectSanadForCloseAccount(year).Where(r => r.GAccID == temp.Moin).OrderBy(r => r.Credit).Last();
            // Its lines give 0 debit and 700 + 40 = 740 credit. The row has no currency and
            // AccKind 1.
            Assert.Equal((0m, 740m, s4, s5, Guid.Empty, (byte)1), (row.Debit, row.Credit, row.GSubDetailID, row.GSubDetailID5, row.GCurrencyTypeID, row.AccKind));
            // Two groups are left: s4+s5 with 740 credit, and s4 alone with 50 debit. other's
            // group nets to zero and drops out.
            Assert.Equal(2, EndYearDAL.SelectSanadForCloseAccount(year).Count);
            // With the 1403/05/31 limit, the month-6 40 is cut, leaving 700.
            Assert.Equal(700m, EndYearDAL.SelectSanadForCloseAccount(year, "1403/05/31").Single(r => r.GSubDetailID5 == s5).Credit);
            // By level-4 detail only, balanced groups included.
            List<SanadradModel> lvl4 = EndYearDAL.SelectSanadForCloseAccount_4Lvl(year);
            // Grouping by level 4 alone puts the 50 debit and the 740 credits of s4 into one row,
            // without netting them, and clears the level-5 detail.
            Assert.Equal((50m, 740m, Guid.Empty), (lvl4.Single(r => r.GSubDetailID == s4).Debit, lvl4.Single(r => r.GSubDetailID == s4).Credit, lvl4.Single(r => r.GSubDetailID == s4).GSubDetailID5));
            // other's group nets to zero but is kept here, with its 300 credit.
            Assert.Equal(300m, lvl4.Single(r => r.GSubDetailID == other).Credit);

            // A given detail folds every line of the level into it; an enabled level without one keeps each line's own.
            SanadradModel folded = EndYearDAL.SelectSanadForCloseAccount(year, true, other, false, Guid.Empty, false, Guid.Empty).Single();
            // All of temp's lines go to detail other: debits 300 + 50 = 350 and credits 700 + 300
            // + 40 = 1040. Level 5 is off, so its detail is empty.
            Assert.Equal((350m, 1040m, other, Guid.Empty), (folded.Debit, folded.Credit, folded.GSubDetailID, folded.GSubDetailID5));
            // With levels 4 and 5 on and no detail given, each line keeps its own details. That
            // yields the same two unbalanced groups as the plain overload.
            Assert.Equal(2, EndYearDAL.SelectSanadForCloseAccount(year, true, Guid.Empty, true, Guid.Empty, false, Guid.Empty).Count);
        }

        /// <summary>
        /// The year-closing list takes accounts of temp kind "1" and "3", here perm and bank (kind
        /// "1") and rest (kind "3").
        /// </summary>
        [Fact]
        public void EndYear_lists_permanent_balances_for_the_closing_and_opening_vouchers()
        {
            int year = NewYear();
            var perm = Accounts(Code());
            var bank = Accounts(Code());
            var rest = Accounts(Code(), "3");
            Guid s4 = SubDetail(Code()), s5 = SubDetail(Code()), s6 = SubDetail(Code());
            Guid currency = Guid.NewGuid();
            // A line in a foreign currency: 500 debit with currency price 5 and details s4 and s5.
            SanadradModel foreign = Line(bank.Moin, 500, 0, s4, s5);
            foreign.GCurrencyTypeID = currency;
            foreign.CurrencyPrice = 5;
            // perm is credited 500 with s4 at level 4 and s6 at level 6.
            Sanad(year, "1403/02/01", foreign, Line(perm.Moin, 0, 500, s4, sub6: s6));
            // Month 7: perm debited 200 with s4. rest, the kind-"3" account, is credited 200 with
            // s6.
            Sanad(year, "1403/07/01", Line(perm.Moin, 200, 0, s4), Line(rest.Moin, 0, 200, sub6: s6));
            // A 100 debit and 100 credit on perm with no detail, which nets to zero.
            Sanad(year, "1403/08/01", Line(perm.Moin, 100, 0), Line(perm.Moin, 0, 100));

            // With six levels bank has one row for its (s4, s5) pair.
            SanadradModel b6 = EndYearDAL.SelectSanadForCloseYear(year, 6).Single(r => r.GAccID == bank.Moin);
            // The currency price 5 comes back as DebitCurrency, along with the currency id and the
            // level-5 detail.
            Assert.Equal((500m, 5m, s5, currency), (b6.Debit, b6.DebitCurrency, b6.GSubDetailID5, b6.GCurrencyTypeID));
            // Below six levels only the level-4 detail groups, and balanced groups stay.
            List<SanadradModel> p4 = EndYearDAL.SelectSanadForCloseYear(year, 4).Where(r => r.GAccID == perm.Moin).ToList();
            // At level 4, perm's s4 lines become one row with debit 200 and credit 500, not
            // netted, and the level-6 detail is dropped.
            Assert.Equal((200m, 500m, Guid.Empty), (p4.Single(r => r.GSubDetailID == s4).Debit, p4.Single(r => r.GSubDetailID == s4).Credit, p4.Single(r => r.GSubDetailID == s4).GSubDetailID6));
            // The no-detail group of 100 and 100 is kept at level 4 even though it nets to zero.
            Assert.Equal((100m, 100m), (p4.Single(r => r.GSubDetailID == Guid.Empty).Debit, p4.Single(r => r.GSubDetailID == Guid.Empty).Credit));
            // By 1403/06/31 only the 500 credit has been posted on perm, so its six-level row has
            // 0 debit.
            Assert.Equal(0m, EndYearDAL.SelectSanadForCloseYear(year, 6, "1403/06/31").Single(r => r.GAccID == perm.Moin).Debit);
            // By that date perm has a single level-4 row, the s4 group.
            Assert.Single(EndYearDAL.SelectSanadForCloseYear(year, 4, "1403/06/31"), r => r.GAccID == perm.Moin);

            // With levels and currency: temp kind 1 and 3 accounts, unbalanced groups only.
            List<SanadradModel> all = EndYearDAL.SelectSanadForCloseYear(year, false, Guid.Empty, false, Guid.Empty, false, Guid.Empty, true);
            // bank's 500 debit comes with its currency amount of 5 and its currency id.
            Assert.Equal((500m, 5m, currency), (all.Single(r => r.GAccID == bank.Moin).Debit, all.Single(r => r.GAccID == bank.Moin).DebitCurrency, all.Single(r => r.GAccID == bank.Moin).GCurrencyTypeID));
            // rest, of temp kind "3", is included, with its 200 credit and its level-6 detail.
            Assert.Equal((200m, s6), (all.Single(r => r.GAccID == rest.Moin).Credit, all.Single(r => r.GAccID == rest.Moin).GSubDetailID6));
            // With every level off, all of perm's lines go into one row.
            SanadradModel p = all.Single(r => r.GAccID == perm.Moin);
            // Debits 200 + 100 = 300 and credits 500 + 100 = 600, with no detail.
            Assert.Equal((300m, 600m, Guid.Empty), (p.Debit, p.Credit, p.GSubDetailID));
            // Level 4 on with no detail given, and currency off.
            List<SanadradModel> kept = EndYearDAL.SelectSanadForCloseYear(year, true, Guid.Empty, false, Guid.Empty, false, Guid.Empty, false);
            // The no-detail group nets to zero and drops out, leaving only s4's 200 debit and 500
            // credit. No currency id is set.
            Assert.Equal((200m, 500m, Guid.Empty), (kept.Single(r => r.GAccID == perm.Moin).Debit, kept.Single(r => r.GAccID == perm.Moin).Credit, kept.Single(r => r.GAccID == perm.Moin).GCurrencyTypeID));
        }

        // ---- GardeshTafzilReportDAL ----

        [Fact]
        public void Gardesh_turnover_of_details_at_any_level_by_date_or_number()
        {
            // Detail turnover is reported by date or by voucher number, can include or leave out
            // the opening voucher, and leaves out unbalanced vouchers in its "New" forms.
            int year = NewYear();
            // The user passed to the reports. A random other user id, used further down, gets no
            // rows.
            Guid admin = NewAdmin();
            var x = Accounts(Code());
            var y = Accounts(Code());
            string c = Code();
            Guid s = SubDetail(c);
            SanadradModel foreign = Line(x.Moin, 100, 0, s);
            // CurrencyPrice 4 on the opening line comes back as the foreign-currency debit,
            // SumDebit_Arzi.
            foreign.CurrencyPrice = 4;
            Guid first = Sanad(year, "1403/01/01", foreign, Line(y.Moin, 0, 100));
            // The 1403/01/01 voucher is marked as the year's opening voucher.
            EndYearDAL.UpdateTblGlobalValue_FirstSanad(first, year);
            // s is on x's credit at level 5 and on y's debit at level 6. The detail counts at any
            // level.
            Sanad(year, "1403/02/01", Line(x.Moin, 0, 30, sub5: s), Line(y.Moin, 30, 0, sub6: s));
            // Unbalanced, so it is left out of the "New" reports below.
            Sanad(year, "1403/02/02", Line(x.Moin, 0, 9, s));   // unbalanced: status 9

            // s's debits are the opening 100 and the 30 on y, 130 in all. Its credit is the 30 on
            // x. The 9 is not counted.
            GardeshTafzilReportModel all = GardeshTafzilReportDAL.SelectSubDetailGardeshNew(year, "1403/01/01", "1403/12/29", "", "", admin, true, true, true).Single(g => g.GSubDetailID == s);
            Assert.Equal((130m, 30m, 4m, c, "Tafzil " + c), (all.SumDebit, all.SumCredit, all.SumDebit_Arzi, all.SubDetailCode, all.SubDetailName));
            // Voucher numbers 000001 to 000009 with the opening flag false. This call relies on
            // the opening voucher being number 000001 in this year.
            GardeshTafzilReportModel noOpening = GardeshTafzilReportDAL.SelectSubDetailGardeshNew(year, "", "", "000001", "000009", admin, false, true, true).Single(g => g.GSubDetailID == s);
            // Without the 100 opening debit, s has 30 debit and 30 credit.
            Assert.Equal((30m, 30m), (noOpening.SumDebit, noOpening.SumCredit));
            // The user id is random, and this user gets no row for s.
            Assert.DoesNotContain(GardeshTafzilReportDAL.SelectSubDetailGardeshNew(year, "1403/01/01", "1403/12/29", "", "", Guid.NewGuid(), true, true, true), g => g.GSubDetailID == s);

            // The accounts a detail moved on, and the lines themselves.
            AccountCodeReportModel acc = GardeshTafzilReportDAL.SelectAccountCodeGardeshNew(year, s, "", "", "1403/01/01", "1403/12/29", true, true, true).Single(a => a.GAccID == x.Moin);
            // Only x's lines with s count: the 100 opening debit with its currency amount of 4,
            // and the 30 credit.
            Assert.Equal((100m, 30m, 4m), (acc.SumDebit, acc.SumCredit, acc.SumDebit_Arzi));
            // By number without the opening voucher, x is still listed for s, with zero debit.
            Assert.Single(GardeshTafzilReportDAL.SelectAccountCodeGardeshNew(year, s, "000001", "000009", "", "", false, true, true), a => a.GAccID == x.Moin && a.SumDebit == 0);
            // The older SelectAccountCodeGardesh also counts the unbalanced 9, so the credit is 30
            // + 9 = 39.
            Assert.Equal(39m, GardeshTafzilReportDAL.SelectAccountCodeGardesh(s, "1403/01/01", "1403/12/29").Single(a => a.GAccID == x.Moin).SumCredit);

            // The balanced lines of x that carry s, in date order. The unbalanced one is not
            // included.
            List<SanadradReportModel> lines = GardeshTafzilReportDAL.SelectSanadGardesh(year, x.Moin, s, "1403/01/01", "1403/12/29", "", "", true, true, true, admin);
            Assert.Equal(new[] { "1403/01/01", "1403/02/01" }, lines.Select(l => l.SanadDate).ToArray());
            // The first line's AccName joins the account's name and the detail's name with " / ".
            // Its level-4 code and currency amount come back too.
            Assert.Equal(("Acc " + Code(x.Moin) + " / Tafzil " + c, c, 4m), (lines[0].AccName, lines[0].SubDetailCode, lines[0].Debit_Arzi));
            // On the second line s is at level 5, so the level-4 code is empty and the level-5
            // code is s's.
            Assert.Equal(("", c), (lines[1].SubDetailCode, lines[1].SubDetailCode5));
            // This overload, with no user or flag arguments, returns all three of x's lines with
            // s, the unbalanced one included.
            Assert.Equal(3, GardeshTafzilReportDAL.SelectSanadGardeshNew(x.Moin, s, "", "", "1403/01/01", "1403/12/29").Count);
            // Voucher numbers run per year: a range takes those of the program's current year.
            Sanad(year + 1, "1404/01/01", Line(x.Moin, 5, 0, s), Line(y.Moin, 0, 5));
            // The number range reads the static AHelper.FinancialYear. The test sets it to this
            // year and puts back the old value in finally, so later tests see it unchanged.
            int financialYear = DPA.CommonLibrary.AHelper.FinancialYear;
            DPA.CommonLibrary.AHelper.FinancialYear = year;
            try
            {
                // In this year, numbers 1 and 2 give the opening line and the month-2 line. The
                // year+1 voucher is numbered inside that range too but does not count.
                Assert.Equal(2, GardeshTafzilReportDAL.SelectSanadGardeshNew(x.Moin, s, "000001", "000002", "", "").Count);
            }
            finally
            {
                DPA.CommonLibrary.AHelper.FinancialYear = financialYear;
            }
        }

        /// <summary>
        /// Only lines on the chosen accounts, x and y, count. Each detail is reported with its sums
        /// and its remainder, and lines can be listed with a running remainder.
        /// </summary>
        [Fact]
        public void Gardesh_of_chosen_accounts_by_detail_group_with_running_remain()
        {
            int year = NewYear();
            Guid admin = NewAdmin();
            var x = Accounts(Code());
            var y = Accounts(Code());
            var z = Accounts(Code());
            string c = Code();
            Guid s = SubDetail(c), t = SubDetail(Code());
            // The detail group of s, which holds only s because SubDetail makes a group per
            // detail.
            Guid group = SubDetailGroupDAL.Select(s).GDetailID;
            // x is debited 100 with s. z is not chosen, so its line with t never counts.
            Sanad(year, "1403/01/10", Line(x.Moin, 100, 0, s), Line(z.Moin, 0, 100, t));
            // y is credited 250 with t at level 4 and s at level 5.
            Sanad(year, "1403/02/10", Line(y.Moin, 0, 250, t, s), Line(z.Moin, 250, 0));
            // x is credited 100 with s at level 6.
            Sanad(year, "1403/03/10", Line(x.Moin, 0, 100, sub6: s), Line(z.Moin, 100, 0));
            List<AccountCodeView> chosen = new List<AccountCodeView> { AccountCodeData.Select(x.Moin), AccountCodeData.Select(y.Moin) };

            // Guid.Empty as the first argument means no detail-group filter.
            List<GardeshTafzilReportModel> details = GardeshTafzilReportDAL.SelectAccountCodeGardeshNew(Guid.Empty, chosen, "", "", "1403/01/01", "1403/12/29", year, true, true, true, admin);
            GardeshTafzilReportModel d = details.Single(g => g.GSubDetailID == s);
            // s has debit 100 and credits 250 + 100 = 350. That nets to a credit remainder of 250.
            Assert.Equal((100m, 350m, 0m, 250m, c), (d.SumDebit, d.SumCredit, d.DebitRem, d.CreditRem, d.SubDetailCode));
            // t appears only on y's 250 credit within the chosen accounts.
            Assert.Equal(250m, details.Single(g => g.GSubDetailID == t).CreditRem);
            // Filtering by s's own group and numbers 1 and 2 leaves only s.
            Assert.Equal(s, GardeshTafzilReportDAL.SelectAccountCodeGardeshNew(group, chosen, "000001", "000002", "", "", year, true, true, true, admin).Single().GSubDetailID);
            // With no chosen accounts, nothing is reported.
            Assert.Empty(GardeshTafzilReportDAL.SelectAccountCodeGardeshNew(group, new List<AccountCodeView>(), "", "", "1403/01/01", "1403/12/29", year, true, true, true, admin));

            // s's lines on the chosen accounts, in date order, with a running remainder.
            List<SanadradReportModel> lines = GardeshTafzilReportDAL.SelectSanadGardesh(s, chosen, "1403/01/01", "1403/12/29", year);
            // 100 after the debit. Then 100 - 250 = -150, shown as 150. Then -150 - 100 = -250,
            // shown as 250.
            Assert.Equal(new[] { 100m, 150m, 250m }, lines.Select(l => l.Remain).ToArray());
            // The first mark goes with the debit remainder and the second with the two credit
            // remainders.
            Assert.Equal(new[] { "بد", "بس", "بس" }, lines.Select(l => l.Tashkhis).ToArray());
            List<SanadradReportModel> named = GardeshTafzilReportDAL.SelectSanadGardeshNew(s, chosen, "", "", "1403/01/01", "1403/12/29", year, true, true, true, admin);
            // The level-5 and level-6 codes come back on the lines where s is at those levels, and
            // the last remainder is the same 250.
            Assert.Equal(("Tafzil " + c, c, c, 250m), (named[0].SubDetailName, named[1].SubDetailCode5, named[2].SubDetailCode6, named[2].Remain));
            // Numbers 2 to 3 take the y line and the last x line.
            Assert.Equal(2, GardeshTafzilReportDAL.SelectSanadGardeshNew(s, chosen, "000002", "000003", "", "", year, true, true, true, admin).Count);
        }

        /// <summary>
        /// The Koli overloads give detail sums, account sums, lines with a running remainder, the
        /// other details posted with a detail, and a remainder over a list of details.
        /// </summary>
        [Fact]
        public void Gardesh_koli_turnover_of_details_accounts_lines_and_remain()
        {
            int year = NewYear();
            Guid admin = NewAdmin();
            var x = Accounts(Code());
            var y = Accounts(Code());
            Guid s = SubDetail(Code()), t = SubDetail(Code());
            // x is debited 100 with s at level 4 and t at level 5. y is credited 100 with s at
            // level 6.
            Sanad(year, "1403/01/10", Line(x.Moin, 100, 0, s, t), Line(y.Moin, 0, 100, sub6: s));
            // x is credited 40 with s. y is debited 40 with t.
            Sanad(year, "1403/02/10", Line(x.Moin, 0, 40, s), Line(y.Moin, 40, 0, t));
            // In year+1, which must not count.
            Sanad(year + 1, "1403/02/10", Line(x.Moin, 7, 0, s), Line(y.Moin, 0, 7));

            // s counts at every level: debit 100 on x, and credits 100 on y plus 40 on x, which
            // makes 140.
            GardeshTafzil_KoliReportModel d = GardeshTafzilReportDAL.SelectSubDetailGardesh_Koli(year, "1403/01/01", "1403/12/29", "", "", admin).Single(g => g.GSubDetailID == s);
            Assert.Equal((100m, 140m), (d.SumDebit, d.SumCredit));
            // By number 000001 only the first voucher counts: 100 debit and 100 credit.
            Assert.Equal((100m, 100m), (GardeshTafzilReportDAL.SelectSubDetailGardesh_Koli(year, "", "", "000001", "000001", admin).Single(g => g.GSubDetailID == s).SumDebit,
                GardeshTafzilReportDAL.SelectSubDetailGardesh_Koli(year, "", "", "000001", "000001", admin).Single(g => g.GSubDetailID == s).SumCredit));

            List<AccountCode_KoliReportModel> accounts = GardeshTafzilReportDAL.SelectAccountCodeGardesh_Koli(year, s, "", "", "1403/01/01", "1403/12/29");
            // For s, x has debit 100 and credit 40, and y has the credit 100.
            Assert.Equal((100m, 40m, 100m), (accounts.Single(a => a.GAccID == x.Moin).SumDebit, accounts.Single(a => a.GAccID == x.Moin).SumCredit, accounts.Single(a => a.GAccID == y.Moin).SumCredit));
            // t is on y only in voucher 2, with the 40 debit.
            Assert.Single(GardeshTafzilReportDAL.SelectAccountCodeGardesh_Koli(year, t, "000002", "000002", "", ""), a => a.GAccID == y.Moin);

            // s's lines on x only.
            List<Sanadrad_KoliReportModel> lines = GardeshTafzilReportDAL.SelectSanadGardesh_Koli(s, new List<AccountCodeView> { AccountCodeData.Select(x.Moin) }, "", "", "1403/01/01", "1403/12/29", year);
            // 100 after the debit, then 100 - 40 = 60. Both remainders are on the debit side, so
            // both get the same mark.
            Assert.Equal((100m, "بد", 60m, "بد"), (lines[0].Remain, lines[0].Tashkhis, lines[1].Remain, lines[1].Tashkhis));
            // Only voucher 2 falls in the number range.
            Assert.Single(GardeshTafzilReportDAL.SelectSanadGardesh_Koli(s, new List<AccountCodeView> { AccountCodeData.Select(x.Moin) }, "000002", "000002", "", "", year));

            // The other details that moved with a detail, by account.
            List<GardeshTafzil_KoliReportModel> others = GardeshTafzilReportDAL.SelectTafzilGardeshByAccountCode(year, s, "", "", "1403/01/01", "1403/12/29", admin);
            // t is the only other detail that shares a line with s. That line is x's first, so
            // there is one row.
            GardeshTafzil_KoliReportModel o = others.Single();
            // t on x has the 100 debit of that shared line and no credit.
            Assert.Equal((t, x.Moin, 100m, 0m), (o.GSubDetailID, o.GAccID, o.SumDebit, o.SumCredit));

            // The details are passed as a ready-made comma list of quoted ids.
            string ids = "'" + s + "', '" + t + "'";
            // Every line with s or t, over all accounts: 100 - 100 - 40 + 40 = 0.
            Assert.Equal(0m, GardeshTafzilReportDAL.SelectRemainByGSubDetailId("", ids, "1403/12/29", year));
            // The extra condition keeps x only: 100 - 40 = 60.
            Assert.Equal(60m, GardeshTafzilReportDAL.SelectRemainByGSubDetailId(" AND GAccID = '" + x.Moin + "'", ids, "1403/12/29", year));
            // Up to 1403/01/31 only the first voucher counts, so 100.
            Assert.Equal(100m, GardeshTafzilReportDAL.SelectRemainByGSubDetailId(" AND GAccID = '" + x.Moin + "'", ids, "1403/01/31", year));
        }

        /// <summary>
        /// The report takes details whose detail group has the given type code, 6 here. Each row
        /// adds customer data and the last invoice's date and sending date.
        /// </summary>
        [Fact]
        public void Gardesh_by_group_type_shows_each_customer_with_its_levels_and_last_invoice()
        {
            int year = NewYear();
            Guid admin = NewAdmin();
            var x = Accounts(Code());
            var y = Accounts(Code());
            string c = Code();
            // The group type 6 passed here is the code the report filters on below.
            Guid group = DetailGroupData.Insert("Customers " + c, "1", "9", "", 6, Guid.Empty);
            Guid s = SubDetailGroupDAL.Insert(group, "Tafzil " + c, "", "1", c, 0, Guid.Empty);
            // Links a customer record to detail s. The assertions check its mobile "0912" plus
            // four characters of c and its credit limit of 10.
            Guid customer = TblCustomerDAL.Insert(c, "Mr", "Cust", "Cust Co", "Street 1", "021", "", "", "0912" + c.Substring(0, 4), "", "", "", "", s, "1", 0, "0041.00", 10m, 0m,
                "", "E" + c, "", "", Guid.Empty, Guid.Empty, "", "", "", "", 0m, "", 0, 0, 0, false, false, false, false, Guid.Empty, 1,
                "creator", "1403/01/01", "", "", Guid.Empty, Guid.Empty, "", "N" + c, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty);
            Guid invoice = Guid.NewGuid(), sent = Guid.NewGuid();
            // A sale invoice dated 1403/02/20 for this customer.
            StandInFixture.Execute("INSERT INTO SaleFactorMaster (GSaleFactorMasterID, SaleFactorNo, SaleFactorDate, GCustomerID) VALUES (@G, @N, '1403/02/20', @C)", ("@G", invoice), ("@N", c), ("@C", customer));
            // A sale group dated 1403/02/22. It is tied to the invoice by the next insert and
            // comes back as LastFactSent.
            StandInFixture.Execute("INSERT INTO SaleGroup (GSaleGroupID, SaleGroupDate) VALUES (@G, '1403/02/22')", ("@G", sent));
            StandInFixture.Execute("INSERT INTO SaleGroupDetail (GSaleGroupID, GSaleFactorMasterID) VALUES (@G, @F)", ("@G", sent), ("@F", invoice));
            // x is debited 100 with s at level 4.
            Sanad(year, "1403/02/01", Line(x.Moin, 100, 0, s), Line(y.Moin, 0, 100));
            // x is credited 30 with s at level 5.
            Sanad(year, "1403/03/01", Line(x.Moin, 0, 30, sub5: s), Line(y.Moin, 30, 0));
            // This line is on y, which is not chosen, so the 5 credit never counts.
            Sanad(year, "1403/04/01", Line(y.Moin, 0, 5, s), Line(x.Moin, 5, 0));
            List<AccountCodeView> chosen = new List<AccountCodeView> { AccountCodeData.Select(x.Moin) };

            GardeshTafzilReportModel row = GardeshTafzilReportDAL.SelectAccountCodeGardeshNewByGroupTypeCode(6, chosen, "", "", "1403/01/01", "1403/12/29", year, admin).Single(r => r.GSubDetailID == s);
            // Level 4 gives 100 debit and 0 credit. Level 5 gives 30 credit. The remainder over
            // all levels is 100 - 30 = 70 on the debit side.
            Assert.Equal((100m, 0m, 0m, 30m, 70m, 0m), (row.SumDebit, row.SumCredit, row.SumDebit5, row.SumCredit5, row.DebitRemAll, row.CreditRemAll));
            // The customer status comes back as its fixed name string, and the invoice date and
            // sending date come from the rows inserted above.
            Assert.Equal(("0912" + c.Substring(0, 4), "فعال", "1403/02/20", "1403/02/22", 10m), (row.CustMobile, row.CustomerStatusName, row.LastFactDate, row.LastFactSent, row.CustomerCredit));
            // RemainWithNoVosool also comes to 70 in this data.
            Assert.Equal(70m, row.RemainWithNoVosool);
            // By number 000001 only the first voucher counts: 100 debit.
            Assert.Equal(100m, GardeshTafzilReportDAL.SelectAccountCodeGardeshNewByGroupTypeCode(6, chosen, "000001", "000001", "", "", year, admin).Single(r => r.GSubDetailID == s).SumDebit);
            // With no chosen accounts, nothing is reported.
            Assert.Empty(GardeshTafzilReportDAL.SelectAccountCodeGardeshNewByGroupTypeCode(6, new List<AccountCodeView>(), "", "", "1403/01/01", "1403/12/29", year, admin));
        }

        // ---- DaftarDAL ----

        [Fact]
        public void Daftar_taraz_by_level_with_opening_status_and_code_range()
        {
            // The trial balance is reported by level, with the opening taken from a given voucher,
            // filtered by voucher status, and limited to a code range.
            int year = NewYear();
            Guid admin = NewAdmin();
            string a = Code();
            var x = Accounts(a);
            var y = Accounts(Code());
            Guid s = SubDetail(Code());
            // This voucher is passed as the opening voucher to the first report below.
            Guid first = Sanad(year, "1403/01/01", Line(x.Moin, 500, 0, s), Line(y.Moin, 0, 500));
            // Two credits on x, 200 with s and 100 without a detail. The voucher then gets status
            // "1".
            Guid second = Sanad(year, "1403/02/01", Line(x.Moin, 0, 200, s), Line(x.Moin, 0, 100), Line(y.Moin, 300, 0));
            SanadData.UpdateStatus(SanadData.Select(second), "1");
            // x is debited another 40 in month 3. Its voucher keeps the status it was saved with.
            Sanad(year, "1403/03/01", Line(x.Moin, 40, 0), Line(y.Moin, 0, 40));
            // A moin code is the eight group characters plus 2 + 2, so len is the length of a moin
            // code.
            int len = a.Length + 4;

            // The arguments -1, first and true appear to take every status, the given opening
            // voucher, and the opening amounts.
            List<TarazModel> rows = DaftarDAL.SelectTarazNew("", "", "1403/02/01", "1403/12/29", "", "", 2, len, -1, first, year, true, admin);
            TarazModel moin = rows.Single(t => t.AccCode == a + "0101");
            // Opening debit 500. During the period, 40 debit and 200 + 100 = 300 credit. The
            // remainder is 500 + 40 - 300 = 240 debit.
            Assert.Equal((500m, 0m, 40m, 300m, 240m, 0m), (moin.SumDebitBefore, moin.SumCreditBefore, moin.SumDebitDuring, moin.SumCreditDuring, moin.Debitrem, moin.Creditrem));
            // The row carries its kol's code and name. The other fields come back as the fixed
            // values the report sets.
            Assert.Equal((a + "01", "Acc " + a + "01", "سایر", (byte)0, 1, 1), (moin.KolAccCode, moin.KolAccName, moin.TaraznameTitle, moin.TarazKind, moin.GardeshStatus, moin.MandeStatus));
            // Level 3 splits by level-4 detail; status 1 keeps only approved vouchers; no opening without FirstPrice.
            List<TarazModel> bySub = DaftarDAL.SelectTarazNew("", "", "1403/02/01", "1403/12/29", a, a + "9999", 3, len, 1, first, year, false, admin);
            // Only the approved voucher, split by level-4 detail. The no-detail row sorts first
            // with 100 credit, then s with 200. Neither has an opening amount.
            Assert.Equal(new[] { (0m, 100m), (0m, 200m) }, bySub.OrderBy(t => t.SubDetailCode4).Select(t => (t.SumDebitBefore, t.SumCreditDuring)).ToArray());
            // Every row is x's moin. y's code is outside the range a to a+"9999".
            Assert.DoesNotContain(bySub, t => t.AccCode != a + "0101");
            // A number period: the opening is every voucher numbered before it.
            TarazModel byNo = DaftarDAL.SelectTarazNew("000002", "000003", "", "", a, a + "9999", 2, a.Length + 2, -1, Guid.Empty, year, true, admin).Single();
            // Voucher 1 is before the number range, so opening 500. SumDebit 500 + 40 = 540
            // includes that opening. SumCredit is 300.
            Assert.Equal((a + "01", 500m, 540m, 300m), (byNo.AccCode, byNo.SumDebitBefore, byNo.SumDebit, byNo.SumCredit));
            // Neither period: the whole year falls in the period.
            TarazModel whole = DaftarDAL.SelectTarazNew("", "", "", "", a, a + "9999", 2, a.Length + 2, -1, Guid.Empty, year, true, admin).Single();
            // With no period given, nothing is before it: all 540 of debits and 300 of credits
            // fall inside.
            Assert.Equal((0m, 540m, 300m), (whole.SumDebitBefore, whole.SumDebitDuring, whole.SumCreditDuring));
        }

        /// <summary>
        /// The ledger lists an opening row, then each line with a running remainder. It can filter
        /// by detail, by voucher number or by the user's rights to detail groups.
        /// </summary>
        [Fact]
        public void Daftar_ledger_of_an_account_with_opening_row_and_running_remain()
        {
            int year = NewYear();
            Guid admin = NewAdmin();
            string a = Code();
            var x = Accounts(a);
            var y = Accounts(Code());
            string c = Code();
            Guid s = SubDetail(c);
            // Month 1: x debited 1000 with s, which becomes the opening for a month-2 ledger.
            Sanad(year, "1403/01/10", Line(x.Moin, 1000, 0, s), Line(y.Moin, 0, 1000));
            // x credited 1500 with s.
            Sanad(year, "1403/02/10", Line(x.Moin, 0, 1500, s), Line(y.Moin, 1500, 0));
            // x credited 200 with no detail.
            Sanad(year, "1403/02/11", Line(x.Moin, 0, 200), Line(y.Moin, 200, 0));

            // The kol ledger from 1403/02/01 with the opening row.
            List<DafaterReportModel> rows = DaftarDAL.SelectDafaterNew(a + "01", "Kol", "", "", "", "", "1403/02/01", "1403/12/29", year, 2, a.Length + 2, true, admin, false);
            // RowNo 0 is the opening row, then the two lines in order.
            Assert.Equal(new[] { 0, 1, 2 }, rows.Select(r => r.RowNo).ToArray());
            // The opening row has PriceKind 0, the 1000 debit, and a fixed description.
            Assert.Equal((0, 1000m, "قبل از دوره"), (rows[0].PriceKind, rows[0].DebitPrice, rows[0].Description));
            // 1000 - 1500 leaves 500 on the credit side. Line rows carry the kol's code.
            Assert.Equal((2, 500m, "بس", a + "01"), (rows[1].PriceKind, rows[1].RemainPrice, rows[1].Tashkhis, rows[1].AccCode));
            // Another 200 credit makes the remainder 500 + 200 = 700.
            Assert.Equal(700m, rows[2].RemainPrice);
            // Each row carries the opening debit of 1000.
            Assert.Equal((1000m, 0m), (rows[2].FirstDebitPrice, rows[2].FirstCreditPrice));
            // By a level-4 detail, without the opening row; by voucher number.
            List<DafaterReportModel> bySub = DaftarDAL.SelectDafaterNew(a + "0101", "Moin", c, "T", "", "", "1403/01/01", "1403/12/29", year, 4, a.Length + 4, false, admin, false);
            // Filtered by s from month 1 with no opening row: 1000 after the debit, then 1000 -
            // 1500 leaves 500. The 200 line has no s.
            Assert.Equal(new[] { 1000m, 500m }, bySub.Select(r => r.RemainPrice).ToArray());
            // Voucher 000003 holds a single line of x, the 200 credit.
            Assert.Single(DaftarDAL.SelectDafaterNew(a + "0101", "Moin", "", "", "000003", "000003", "", "", year, 3, a.Length + 4, false, admin, false));
            // Lines of another user's detail group are not shown to a user who may not see it.
            Assert.Single(DaftarDAL.SelectDafaterNew(a + "0101", "Moin", "", "", "", "", "1403/01/01", "1403/12/29", year, 3, a.Length + 4, false, Guid.NewGuid(), false));

            // The N-level ledger: by account and details, from the opening row on.
            List<DafaterReportModel> n = DaftarDAL.SelectDafaterNSathi(x.Moin, s, Guid.Empty, Guid.Empty, "", "", "1403/02/01", "1403/12/29", year, admin);
            // From 1403/02/01: first an opening row with an empty date and the month-1 1000 debit,
            // then the 1500 credit line.
            Assert.Equal(new[] { ("", 1000m, 0m), ("1403/02/10", 0m, 1500m) }, n.Select(r => (r.SanadDate, r.DebitPrice, r.CreditPrice)).ToArray());
            // 1000 - 1500 leaves 500 on the credit side.
            Assert.Equal(("بس", 500m), (n[1].Tashkhis, n[1].RemainPrice));
        }

        /// <summary>
        /// The daily report lists the debit line of each voucher that has an operation kind. It can
        /// be limited to a list of users.
        /// </summary>
        [Fact]
        public void Daftar_daily_operations_lists_debit_lines_of_operation_vouchers_by_user()
        {
            int year = NewYear();
            Guid admin = NewAdmin(), other = NewAdmin();
            var x = Accounts(Code());
            var y = Accounts(Code());
            string c = Code();
            Guid s = SubDetail(c);
            // post saves a voucher with an operation kind, an operation id and a creating user.
            // Its debit line on x carries detail s.
            Func<Guid, int, string, decimal, Guid> post = (user, kind, date, amount) => SanadData.Insert(new SanadModel
            {
                SanadDate = date, SanadDesc = "op", FinancialYear = year, OperKind = kind, GOperID = Guid.NewGuid(), CreatedBy = user, CreatedDate = date,
                lstSanadrad = new List<SanadradModel> { Line(x.Moin, amount, 0, s), Line(y.Moin, 0, amount) },
            });
            // Operation kind 10, by admin, on 1403/04/02.
            Guid receipt = post(admin, 10, "1403/04/02", 300);
            // Operation kind 20, by the other user, a day earlier.
            post(other, 20, "1403/04/01", 50);
            post(admin, 0, "1403/04/03", 70);   // entered by hand: no operation

            // An empty user list takes every user. The table is named tblDafRooz2 in the returned
            // DataSet.
            DataTable all = DaftarDAL.SelectOperDaily(year, "1403/04/01", "1403/04/30", "", admin).Tables["tblDafRooz2"];
            // Ordered by date, 50 (04/01) then 300 (04/02). DocPrice comes back as a double.
            Assert.Equal(new[] { 50.0, 300.0 }, all.Rows.Cast<DataRow>().Select(r => (double)r["DocPrice"]).ToArray());
            // Rows are numbered from 1.
            Assert.Equal(new[] { 1, 2 }, all.Rows.Cast<DataRow>().Select(r => (int)r["RowNo"]).ToArray());
            DataRow row = all.Rows.Cast<DataRow>().Last();
            // The last row is the receipt voucher, with its date, the name of its operation kind
            // and s's code.
            Assert.Equal((receipt, "1403/04/02", "دریافت", c), ((Guid)row["GSanadID"], (string)row["DocDate"], (string)row["OperKindName"], (string)row["TafzilCode4"]));
            // The user list is a quoted id, so only admin's voucher is left.
            DataTable mine = DaftarDAL.SelectOperDaily(year, "1403/04/01", "1403/04/30", "'" + admin + "'", admin).Tables[0];
            Assert.Equal(receipt, (Guid)mine.Rows.Cast<DataRow>().Single()["GSanadID"]);
            // A user list that matches no one gives no rows.
            Assert.Equal(0, DaftarDAL.SelectOperDaily(year, "1403/04/01", "1403/04/30", "nobody", admin).Tables[0].Rows.Count);
        }

        [Fact]
        public void Daftar_journals_list_lines_by_voucher_kol_day_and_month()
        {
            // Journals can be read line by line, by kol, by day and by month. Each can include or
            // leave out the year's opening voucher.
            int year = NewYear();
            Guid admin = NewAdmin();
            string a = Code(), b = Code();
            var x = Accounts(a);
            Guid moin2 = Account(a + "0102", x.Kol, "3");
            var y = Accounts(b);
            // Marked as the year's opening voucher.
            Guid first = Sanad(year, "1388/01/01", Line(x.Moin, 900, 0), Line(y.Moin, 0, 900));
            EndYearDAL.UpdateTblGlobalValue_FirstSanad(first, year);
            // In one voucher the two moins under a's kol are debited 100 and 50, and y credited
            // 150.
            Sanad(year, "1388/01/05", Line(x.Moin, 100, 0), Line(moin2, 50, 0), Line(y.Moin, 0, 150));
            // moin2 credited 20 in month 2.
            Sanad(year, "1388/02/07", Line(y.Moin, 20, 0), Line(moin2, 0, 20));
            // The database is shared, so rows are kept only if their account or kol code starts
            // with this test's a or b.
            Func<DataTable, List<DataRow>> mine = t => t.Rows.Cast<DataRow>().Where(r => r.Table.Columns.Contains("AccCode")
                ? ((string)r["AccCode"]).StartsWith(a) || ((string)r["AccCode"]).StartsWith(b) : ((string)r["KolCode"]).StartsWith(a) || ((string)r["KolCode"]).StartsWith(b)).ToList();

            DataSet journal = DaftarDAL.SelectDaftarRoozname("1388/01/01", "1388/01/31", true, admin);
            // The journal's table is named tblDafRooz.
            Assert.Equal("tblDafRooz", journal.Tables[0].TableName);
            // With the opening voucher: its 2 lines plus the 3 lines of 1388/01/05.
            Assert.Equal(5, mine(journal.Tables[0]).Count);
            // Without it, only the 3 lines of 1388/01/05.
            Assert.Equal(3, mine(DaftarDAL.SelectDaftarRoozname("1388/01/01", "1388/01/31", false, admin).Tables[0]).Count);
            List<DataRow> chosen = mine(DaftarDAL.SelectDaftarRoozname(new List<AccountCodeView> { AccountCodeData.Select(moin2) }, "1388/01/01", "1388/12/29", false, admin).Tables[0]);
            // For moin2 over the year: the 50 debit, then the 20 credit.
            Assert.Equal(new[] { (50m, 0m), (0m, 20m) }, chosen.Select(r => ((decimal)r["Debit"], (decimal)r["Credit"])).ToArray());

            // At kol level the two moin accounts of a voucher add up.
            DataRow kol = mine(DaftarDAL.SelectDaftarRoozname_Kol(year, "1388/01/02", "1388/01/31", false, admin).Tables[0]).Single(r => (string)r["KolCode"] == a + "01");
            // At kol level, 100 + 50 from the two moins become one 150 debit.
            Assert.Equal((150m, 0m), ((decimal)kol["Debit"], (decimal)kol["Credit"]));
            List<DataRow> kolChosen = mine(DaftarDAL.SelectDaftarRoozname_Kol(new List<AccountCodeView> { AccountCodeData.Select(x.Kol) }, year, "1388/01/01", "1388/12/29", true, admin).Tables[0]);
            // For a's kol with the opening: 900, then 150, then 0 for the month-2 voucher, where
            // the kol is only credited.
            Assert.Equal(new[] { 900m, 150m, 0m }, kolChosen.Select(r => (decimal)r["Debit"]).ToArray());

            // Summaries by day and by month.
            DataTable days = DaftarDAL.SelectDaftarRoozname_tajmii(year, "1388/01/01", "1388/12/29").Tables[0];
            // The day rows of a's kol are numbered 1, 2 and 3.
            Assert.Equal(new long[] { 1, 2, 3 }, days.Rows.Cast<DataRow>().Where(r => (string)r["KolCode"] == a + "01").Select(r => Convert.ToInt64(r["RowNo"])).ToArray());
            DataSet months = DaftarDAL.SelectDaftarMonthly_tajmii(year, "1388/01/01", "1388/12/29", false);
            // The monthly table is named tblDafMonth.
            Assert.Equal("tblDafMonth", months.Tables[0].TableName);
            DataRow farvardin = months.Tables[0].Rows.Cast<DataRow>().Single(r => (string)r["KolCode"] == a + "01" && (string)r["DocMonth"] == "1388/01");
            // In month 1 a's kol has 900 + 100 + 50 = 1050 debit.
            Assert.Equal((1050m, 0m), ((decimal)farvardin["Debit"], (decimal)farvardin["Credit"]));
            // In month 2 a's kol has the 20 credit from moin2.
            Assert.Equal(20m, (decimal)DaftarDAL.SelectDaftarMonthly_tajmii(year, "1388/01/01", "1388/12/29", true).Tables[0].Rows.Cast<DataRow>()
                .Single(r => (string)r["KolCode"] == a + "01" && (string)r["DocMonth"] == "1388/02")["Credit"]);
        }

        /// <summary>
        /// The full ledger of one account, optionally for a detail, with a running remainder and an
        /// opening row before a date period.
        /// </summary>
        [Fact]
        public void Daftar_perfect_ledger_of_an_account_and_its_details()
        {
            int year = NewYear();
            Guid admin = NewAdmin();
            var x = Accounts(Code());
            var y = Accounts(Code());
            Guid s = SubDetail(Code()), t = SubDetail(Code());
            Sanad(year, "1403/01/10", Line(x.Moin, 800, 0, s), Line(y.Moin, 0, 800));
            Sanad(year, "1403/02/10", Line(x.Moin, 0, 300, s), Line(x.Moin, 0, 600, t), Line(y.Moin, 900, 0));

            // For s from 1403/02/01: the opening 800, then the 300 credit, leaving 500.
            List<DafaterReportModel> rows = DaftarDAL.SelectDafaterPerfect(x.Moin, s, Guid.Empty, Guid.Empty, "", "", "1403/02/01", "1403/12/29", year, true, admin);
            Assert.Equal(new[] { (800m, 0m, 800m), (0m, 300m, 500m) }, rows.Select(r => (r.DebitPrice, r.CreditPrice, r.RemainPrice)).ToArray());
            // By number 000002 with no opening and no detail filter, both of x's credit lines in
            // that voucher come back.
            List<DafaterReportModel> all = DaftarDAL.SelectDafaterPerfect(x.Moin, Guid.Empty, Guid.Empty, Guid.Empty, "000002", "000002", "", "", year, false, admin);
            Assert.Equal(2, all.Count);
            // 300 + 600 = 900 on the credit side.
            Assert.Equal(("بس", 900m), (all[1].Tashkhis, all[1].RemainPrice));
        }

        /// <summary>
        /// Ledgers summed by day and by month, the review of an account, the turnover of a detail
        /// pair, and a comparison with last year's period.
        /// </summary>
        [Fact]
        public void Daftar_summary_ledgers_turnover_of_details_and_year_comparison()
        {
            int year = NewYear();
            Guid admin = NewAdmin();
            string a = Code();
            var x = Accounts(a);
            var y = Accounts(Code());
            Guid s = SubDetail(Code()), s5 = SubDetail(Code()), s6 = SubDetail(Code());
            // Both lines carry s, s5 and s6, so every detail filter below sees both sides of each
            // voucher.
            Sanad(year, "1403/01/10", Line(x.Moin, 800, 0, s, s5, s6), Line(y.Moin, 0, 800, s, s5, s6));
            Sanad(year, "1403/02/10", Line(x.Moin, 0, 300, s, s5, s6), Line(y.Moin, 300, 0, s, s5, s6));
            Sanad(year, "1403/02/12", Line(x.Moin, 0, 100, s, s5, s6), Line(y.Moin, 100, 0, s, s5, s6));

            // Lines summed by day, each day numbered in the year, after the balance before the period.
            List<DafaterReportModel> days = DaftarDAL.SelectDafaterTajmi(a + "0101", "M", "", "", "", "", "1403/02/01", "1403/12/29", year, 3, a.Length + 4, false, admin);
            // After the opening row (empty number, 800), each day gets its day number in the year:
            // 1403/02/10 is the second posting day and 1403/02/12 the third. Remainders are 800 -
            // 300 = 500 and then 400.
            Assert.Equal(new[] { ("", 0m, 800m), ("2", 300m, 500m), ("3", 100m, 400m) }, days.Select(d => (d.SanadNo, d.CreditPrice, d.RemainPrice)).ToArray());
            // Each row carries the opening debit of 800.
            Assert.Equal(800m, days[2].FirstDebitPrice);
            // With the last flag false, the day rows get this fixed description.
            Assert.Equal("   //\t\t//", days[1].Description);
            // With the flag true, the description is a fixed text instead.
            Assert.Equal("به شرح دفتر روزنامه", DaftarDAL.SelectDafaterTajmi(a + "0101", "M", "", "", "", "", "1403/02/01", "1403/12/29", year, 3, a.Length + 4, true, admin)[1].Description);
            // Summed by month instead: the balance before the period, then the two days of month 2 in one row.
            List<DafaterReportModel> months = DaftarDAL.SelectDafaterTajmiMonthly(a + "0101", "M", "", "", "", "", "1403/02/01", "1403/12/29", year, 3, a.Length + 4, false, admin);
            // The opening row of 800, then one row for month 2 with 300 + 100 = 400 credit,
            // leaving 400.
            Assert.Equal(new[] { (800m, 0m, 800m), (0m, 400m, 400m) }, months.Select(d => (d.DebitPrice, d.CreditPrice, d.RemainPrice)).ToArray());

            // The review of an account from its opening row on.
            List<DafaterReportModel> review = DaftarDAL.SelectMororRizGardesh(x.Moin, Guid.Empty, Guid.Empty, Guid.Empty, "", "", "1403/02/01", "1403/12/29", year, true, admin, false);
            // The opening row, then vouchers 000002 and 000003, with remainders 800, 500 and 400.
            Assert.Equal(new[] { ("", 800m, 800m), ("000002", 0m, 500m), ("000003", 0m, 400m) }, review.Select(r => (r.SanadNo, r.DebitPrice, r.RemainPrice)).ToArray());

            // Turnover of one detail pair, in total and by account.
            TarazModel pair = DaftarDAL.SelectGardesh1Hesab("", "", "1403/02/01", "1403/12/29", s, s5, Guid.Empty, year, admin).Single();
            // Opening 800 debit. Period credits 300 + 100 = 400.
            Assert.Equal((800m, 400m), (pair.SumDebitBefore, pair.SumCreditDuring));
            TarazModel byAcc = DaftarDAL.SelectGardesh1Hesab_Detail("", "", "1403/02/01", "1403/12/29", s, s5, Guid.Empty, year).Single(t => t.AccCode == a + "0101");
            // The same sums on x's moin, found among the per-account rows by its code.
            Assert.Equal((800m, 400m), (byAcc.SumDebitBefore, byAcc.SumCreditDuring));

            // This year's period against last year's, each netted to one side.
            TarazModel cmp = DaftarDAL.SelectTarazCompare("", "", "1403/02/01", "1403/12/29", year - 1, "", "", "1402/01/01", "1402/12/29", a, a + "9999", 3, a.Length + 4, -1, year).Single();
            // Year-1 has no lines, so only this year's figures show: 400 credit during the period,
            // netted to a credit remainder of 400.
            Assert.Equal((a + "0101", 0m, 400m, 400m), (cmp.AccCode, cmp.SumDebitBefore, cmp.SumCreditDuring, cmp.Creditrem));
        }

        /// <summary>
        /// The review and turnover of lines that carry only a level-4 detail, with the opening
        /// voucher passed in.
        /// </summary>
        [Fact]
        public void Daftar_review_and_detail_turnover_of_lines_without_level_5_and_6_details()
        {
            int year = NewYear();
            Guid admin = NewAdmin();
            var customers = Accounts(Code());
            var capital = Accounts(Code());
            Guid ali = SubDetail(Code());
            // This voucher is passed as the opening voucher to the turnover calls below.
            Guid opening = Sanad(year, "1403/01/01", Line(customers.Moin, 1200000, 0, ali), Line(capital.Moin, 0, 1200000));
            Sanad(year, "1403/03/01", Line(customers.Moin, 800000, 0, ali), Line(capital.Moin, 0, 800000));
            Sanad(year, "1403/04/01", Line(customers.Moin, 0, 700000, ali), Line(capital.Moin, 700000, 0));
            Sanad(year, "1403/05/01", Line(customers.Moin, 0, 250000, ali), Line(capital.Moin, 250000, 0));

            List<DafaterReportModel> review = DaftarDAL.SelectMororRizGardesh(customers.Group, Guid.Empty, Guid.Empty, Guid.Empty, "", "", "1403/02/01", "1403/12/30", year, true, admin, false);
            // At the customers' group level: opening 1200000, then +800000 = 2000000, -700000 =
            // 1300000, -250000 = 1050000.
            Assert.Equal(new[] { 1200000m, 2000000m, 1300000m, 1050000m }, review.Select(r => r.RemainPrice));
            // The capital side also gets its opening row plus three line rows.
            Assert.Equal(4, DaftarDAL.SelectMororRizGardesh(capital.Group, Guid.Empty, Guid.Empty, Guid.Empty, "", "", "1403/02/01", "1403/12/30", year, true, admin, false).Count);

            TarazModel turnover = DaftarDAL.SelectGardesh1Hesab("", "", "1403/02/01", "1403/12/30", ali, Guid.Empty, opening, year, admin).Single();
            // Opening debit 1200000. Period debit 800000. Period credits 700000 + 250000 = 950000.
            // No level-5 detail is set.
            Assert.Equal((1200000m, 800000m, 950000m, Guid.Empty), (turnover.SumDebitBefore, turnover.SumDebitDuring, turnover.SumCreditDuring, turnover.GSubDetailID5));
            TarazModel byAcc = DaftarDAL.SelectGardesh1Hesab_Detail("", "", "1403/02/01", "1403/12/30", ali, Guid.Empty, opening, year).Single();
            // The per-account form gives the same opening and period credit for the one account.
            Assert.Equal((1200000m, 950000m), (byAcc.SumDebitBefore, byAcc.SumCreditDuring));
        }

        /// <summary>
        /// Account analysis rows link a settling line to the master line it settles. They can be
        /// listed, traced and deleted by master line.
        /// </summary>
        [Fact]
        public void Daftar_account_analysis_lines_are_saved_listed_and_deleted_by_master_line()
        {
            int year = NewYear();
            Guid admin = NewAdmin();
            var x = Accounts(Code());
            var y = Accounts(Code());
            string c = Code();
            Guid s = SubDetail(c);
            Guid invoice = Sanad(year, "1403/03/01", Line(x.Moin, 1000, 0, s), Line(y.Moin, 0, 1000));
            Guid payment = Sanad(year, "1403/03/20", Line(x.Moin, 0, 400, s), Line(y.Moin, 400, 0));
            // The invoice voucher's line with Debit > 0 is x's 1000 line. That line is the master.
            Guid master = (Guid)StandInFixture.Execute("SELECT GSanadradID FROM tblSanadrad WHERE GSanadID = @S AND Debit > 0", ("@S", invoice));
            TahlilHesabModel settle = new TahlilHesabModel
            {
                GSanadId = payment, GMasterSanadradId = master, GSanadradId = Guid.NewGuid(), CreditPrice = 400, Description = "paid",
                CreditCurrencyPrice = 2, GAccID = x.Moin, GSubdetailId4 = s, CreateByUser = true, GuCode = admin,
            };
            // The row ties the payment voucher's 400 credit to the invoice's debit line.
            DaftarDAL.InsertTahlilHesab(new List<TahlilHesabModel> { settle });

            TahlilHesabModel row = DaftarDAL.SelectTahlilHesab(x.Moin, s, Guid.Empty, Guid.Empty, "", "", "1403/03/01", "1403/03/31", year).Single();
            // The date comes from the payment voucher, and s's code fills SubDetailCode4.
            Assert.Equal((master, 400m, "paid", "1403/03/20", c, true), (row.GMasterSanadradId, row.CreditPrice, row.Description, row.SanadDate, row.SubDetailCode4, row.CreateByUser));
            // The user's name starts with "admin ", as NewAdmin sets it up.
            Assert.StartsWith("admin ", row.uName);
            // By voucher number 000002, the payment's voucher.
            Assert.Single(DaftarDAL.SelectTahlilHesab(x.Moin, Guid.Empty, Guid.Empty, Guid.Empty, "000002", "000002", "", "", year));
            // Nothing in April.
            Assert.Empty(DaftarDAL.SelectTahlilHesab(x.Moin, Guid.Empty, Guid.Empty, Guid.Empty, "", "", "1403/04/01", "1403/04/31", year));
            // The rate stored with the row is 2 / 400 = 0.005, the currency price over the credit
            // price.
            Assert.Equal(0.005m, (decimal)StandInFixture.Execute("SELECT CurrencyRate FROM TalilSanad WHERE GMasterSanadradID = @M", ("@M", master)));

            // Tracing lists the account's lines that nothing settles yet; the older form lists them all with the opening.
            List<RahgiriHesabModel> open = DaftarDAL.SelectRahgiriHesab(x.Moin, s, Guid.Empty, Guid.Empty, "", "", "1403/03/01", "1403/03/31", year);
            // The trace for March returns a single row, with the 400 credit.
            Assert.Equal(new[] { 400m }, open.Select(r => r.CreditPrice).ToArray());
            List<DafaterReportModel> old = DaftarDAL.SelectRahgiriHesab_Old(x.Moin, Guid.Empty, Guid.Empty, Guid.Empty, "", "", "1403/03/15", "1403/03/31", year);
            // From 1403/03/15, the 1000 invoice line falls before the period and shows as
            // FirstDebitPrice. The 400 credit is the single line, numbered 1.
            Assert.Equal((1000m, 400m, 1), (old.Single().FirstDebitPrice, old.Single().CreditPrice, old.Single().RowNo));

            DaftarDAL.DeleteTahlilHesab(master);
            // After the delete, vouchers 1 and 2 both show up in the trace again, one line each.
            Assert.Equal(2, DaftarDAL.SelectRahgiriHesab(x.Moin, Guid.Empty, Guid.Empty, Guid.Empty, "000001", "000002", "", "", year).Count);
            // The analysis row is gone.
            Assert.Empty(DaftarDAL.SelectTahlilHesab(x.Moin, Guid.Empty, Guid.Empty, Guid.Empty, "", "", "1403/03/01", "1403/03/31", year));
        }

        /// <summary>
        /// FillTalilHesab matches credits to debits in date order, the oldest debit first. It
        /// stores the matches as rows not made by a user.
        /// </summary>
        [Fact]
        public void Daftar_account_analysis_is_filled_first_in_first_out()
        {
            int year = NewYear();
            var x = Accounts(Code());
            var y = Accounts(Code());
            Guid first = Sanad(year, "1403/05/01", Line(x.Moin, 300, 0), Line(y.Moin, 0, 300));
            Guid second = Sanad(year, "1403/05/02", Line(x.Moin, 500, 0), Line(y.Moin, 0, 500));
            Sanad(year, "1403/05/10", Line(x.Moin, 0, 300), Line(y.Moin, 300, 0));
            Sanad(year, "1403/05/11", Line(x.Moin, 0, 200), Line(y.Moin, 200, 0));
            // Finds the voucher's debit line, the line on x, by its id.
            Func<Guid, Guid> debitLine = g => (Guid)StandInFixture.Execute("SELECT GSanadradID FROM tblSanadrad WHERE GSanadID = @S AND Debit > 0", ("@S", g));

            // The 300 credit settles the whole 300 debit of 05/01. The 200 credit goes against the
            // 500 of 05/02.
            List<RahgiriHesabModel> matched = DaftarDAL.FillTalilHesab(x.Moin, Guid.Empty, Guid.Empty, Guid.Empty, "", "", "1403/05/01", "1403/05/31", year);
            Assert.Equal(new[] { (1, 300m), (2, 200m) }, matched.Select(m => (m.RowNo, m.CreditPrice)).ToArray());
            List<TahlilHesabModel> analysis = DaftarDAL.SelectTahlilHesab(x.Moin, Guid.Empty, Guid.Empty, Guid.Empty, "", "", "1403/05/01", "1403/05/31", year);
            // The stored rows' masters are the first and second debit lines, in that order.
            Assert.Equal(new[] { debitLine(first), debitLine(second) }, analysis.Select(a => a.GMasterSanadradId).ToArray());
            // Rows made by the fill are marked as not made by a user.
            Assert.All(analysis, a => Assert.False(a.CreateByUser));
            // A second fill finds nothing left to match.
            DaftarDAL.FillTahlilHesab(x.Moin, Guid.Empty, Guid.Empty, Guid.Empty, "", "", "1403/05/01", "1403/05/31", year);
            // FillTahlilHesab, run over the same range, adds nothing, so there are still two rows.
            Assert.Equal(2, DaftarDAL.SelectTahlilHesab(x.Moin, Guid.Empty, Guid.Empty, Guid.Empty, "", "", "1403/05/01", "1403/05/31", year).Count);
        }

        /// <summary>
        /// The trial balance review of one account: at level 3 it has one row, at level 4 a row per
        /// detail.
        /// </summary>
        [Fact]
        public void Daftar_taraz_review_of_an_account_by_level()
        {
            int year = NewYear();
            Guid admin = NewAdmin();
            string a = Code();
            var x = Accounts(a);
            var y = Accounts(Code());
            string c = Code();
            Guid s = SubDetail(c);
            Sanad(year, "1403/01/10", Line(x.Moin, 800, 0, s), Line(y.Moin, 0, 800));
            Sanad(year, "1403/02/10", Line(x.Moin, 0, 300, s), Line(x.Moin, 0, 100), Line(y.Moin, 400, 0));

            // Level 3: opening 800, then 300 + 100 = 400 credit, leaving 800 - 400 = 400 debit. No
            // detail code at this level.
            TarazModel moin = DaftarDAL.SelectTarazMoroor(x.Moin, Guid.Empty, Guid.Empty, "", "", "1403/02/01", "1403/12/29", 3, a.Length + 4, -1, Guid.Empty, year, true, admin, true, true, false).Single();
            Assert.Equal((a + "0101", 800m, 400m, 400m, ""), (moin.AccCode, moin.SumDebitBefore, moin.SumCreditDuring, moin.Debitrem, moin.SubDetailCode4));
            // Level 4 splits x's lines by level-4 detail. The no-detail row, with code "", sorts
            // first when ordered by code.
            List<TarazModel> bySub = DaftarDAL.SelectTarazMoroor(x.Moin, Guid.Empty, Guid.Empty, "", "", "1403/02/01", "1403/12/29", 4, a.Length + 4, -1, Guid.Empty, year, true, admin, true, true, false);
            // At level 4 each detail of the account is a row of its own.
            Assert.Equal(new[] { ("", 0m, 100m), (c, 800m, 300m) }, bySub.OrderBy(t => t.SubDetailCode4).Select(t => (t.SubDetailCode4, t.SumDebitBefore, t.SumCreditDuring)).ToArray());
        }
    }
}
