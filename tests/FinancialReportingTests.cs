/*
 * Runs the financial-reporting data layer end to end against a shared database. The taxonomy that
 * the first test counts must already exist. Every other test builds its own accounts, vouchers,
 * goods and assets under a new financial year from NewYear, so its runs see none of another test's
 * data. Most tests call MappedYear to create and activate a mapping set, post vouchers, calculate
 * runs with CalculateCore or CalculateWithMapping, and then read the statements, notes and
 * snapshots built on those runs. The snapshot tests show that a snapshot keeps what the run held
 * when it was taken, while live reads follow later changes. All tests share the static line cache
 * and the year counter.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using CaldaNia.FinancialReporting;
using JalnovoAccModel;
using JalnovoAccModel.FinancialReporting;
using Xunit;

namespace CaldaNia.Tests
{
    /// <summary>Area 8: financial reporting (taxonomy, mapping, runs and their calculation).</summary>
    [Collection("db")]
    public class FinancialReportingTests
    {
        /// <summary>
        /// The ids of the two taxonomy versions the taxonomy test expects. CurrentVersion has no
        /// end year. OldVersion is the one chosen for year 1397.
        /// </summary>
        static readonly Guid CurrentVersion = new Guid("F8000000-0000-0000-0000-000000000011");
        static readonly Guid OldVersion = new Guid("F8000000-0000-0000-0000-000000000010");
        /// <summary>
        /// The year counter starts at a random value between 100000 and 899999, once per test run.
        /// The years handed out therefore lie far from ordinary year numbers and are unlikely to
        /// repeat from one run to the next.
        /// </summary>
        static int lastYear = new Random().Next(100000, 900000);

        /// <summary>
        /// The DAL's reads leave the connections they open for the pool to reclaim once they are
        /// collected; collect them before each test so these many calls do not run the pool dry.
        /// </summary>
        public FinancialReportingTests()
        {
            // xUnit creates a new class instance for each test, so this runs before every test.
            // Waiting for pending finalizers lets the collected connections finish closing before
            // the test opens new ones.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>A financial year no other test uses (the current taxonomy version is open-ended).</summary>
        static int NewYear()
        {
            // Interlocked.Add makes the increment atomic, so two callers never get the same year.
            // Each call returns the counter's new value, which is one above the last year handed
            // out.
            return System.Threading.Interlocked.Add(ref lastYear, 1);
        }

        /// <summary>
        /// Maps each LineCode of the current version to its line id. Line fills it on first use,
        /// and it is static, so every test in the class shares it for the whole run.
        /// </summary>
        static Dictionary<string, Guid> lines;

        /// <summary>A line of the current taxonomy version by its code (the lines are read once).</summary>
        static Guid Line(string lineCode)
        {
            // The false argument adds lines that a default read leaves out: the taxonomy test
            // counts four PL lines this way against three by default. Those codes can therefore be
            // looked up too. ToDictionary throws if two lines share a code.
            if (lines == null)
                lines = FinancialReportingTaxonomyDAL.SelectLines(CurrentVersion, "", false).ToDictionary(l => l.LineCode, l => l.TaxonomyLineID);
            // An unknown code throws KeyNotFoundException here, before any DAL call is made.
            return lines[lineCode];
        }

        /// <summary>
        /// The code is ten random hex characters, so account codes do not clash between tests. With
        /// a parent the new account is that account's child. The argument after the parent is "1"
        /// for a root and "2" for a child, which matches the AccLevel of 1 that the tree test reads
        /// for a root.
        /// </summary>
        static Guid Account(Guid? parent = null)
        {
            string code = Guid.NewGuid().ToString("N").Substring(0, 10);
            return AccountCodeData.Insert(code, "Acc " + code, 0, "1", "2", 1, parent, parent == null ? "1" : "2", "1", Guid.Empty, 7, false, false);
        }

        /// <summary>
        /// Posts a two-line voucher: the same amount on the debit side of one account and the
        /// credit side of the other, so every voucher here balances. The tests pass operKind 1 for
        /// opening vouchers, which the equity tests count as opening and the cash-flow test leaves
        /// out of the candidates. Sub-details stay Guid.Empty unless a test ties a line to a party
        /// or an asset.
        /// </summary>
        static Guid Voucher(int year, string date, Guid debit, Guid credit, decimal amount, int operKind = 0,
            Guid debitSubDetail = default(Guid), Guid creditSubDetail = default(Guid))
        {
            // The date is also used as the creation date and inside the description. Drilldowns
            // that return SanadDate therefore show the date the test passed.
            return SanadData.Insert(new SanadModel
            {
                SanadDate = date, SanadDesc = "fr " + date, FinancialYear = year, OperKind = operKind, CreatedDate = date,
                lstSanadrad = new List<SanadradModel>
                {
                    new SanadradModel { GAccID = debit, Debit = amount, Credit = 0, Description = "dr", GSubDetailID = debitSubDetail },
                    new SanadradModel { GAccID = credit, Debit = 0, Credit = amount, Description = "cr", GSubDetailID = creditSubDetail },
                },
            });
        }

        /// <summary>
        /// Saves a batch holding exactly one simple rule for the account. The tree flag sets
        /// IncludeDescendants; the mapping test shows its effect when a child account is reported
        /// on its parent's line. The line id comes from the cached Line lookup, so a bad code fails
        /// before the save.
        /// </summary>
        static void Map(Guid set, Guid account, string lineCode, bool tree = false)
        {
            FinancialReportingMappingCommandDAL.SaveSimpleAccountMappings(set, new List<FinancialSimpleAccountMappingModel>
            {
                new FinancialSimpleAccountMappingModel { GAccID = account, TaxonomyLineID = Line(lineCode), IncludeDescendants = tree },
            });
        }

        /// <summary>
        /// Checks the fixed taxonomy data: one ready family with 22 lines, 2 formulas, 1 validation
        /// rule and 1 profile counted by status. Then checks how a year picks a version and how the
        /// line and profile reads filter.
        /// </summary>
        [Fact]
        public void Taxonomy_foundation_versions_lines_and_profiles()
        {
            FinancialFoundationStatusModel status = FinancialReportingTaxonomyDAL.GetFoundationStatus();
            Assert.True(status.IsReady);
            Assert.Equal("IR-GPFS", status.FamilyCode);
            Assert.Equal(CurrentVersion, status.TaxonomyVersionID);
            Assert.Equal(22, status.TaxonomyLineCount);
            Assert.Equal(2, status.FormulaCount);
            Assert.Equal(1, status.ValidationRuleCount);
            Assert.Equal(1, status.PresentationProfileCount);

            // The year picks the version whose range covers it; an open end covers every later year.
            Assert.Equal(OldVersion, FinancialReportingTaxonomyDAL.SelectActiveVersion(1397).TaxonomyVersionID);
            // 1405 falls inside the current version's open-ended range, so it resolves to that
            // version, whose code is "1400". No version covers 1390, so the read returns null.
            Assert.Equal("1400", FinancialReportingTaxonomyDAL.SelectActiveVersion(1405).VersionCode);
            Assert.Null(FinancialReportingTaxonomyDAL.SelectActiveVersion(1390));

            List<FinancialTaxonomyLineModel> pl = FinancialReportingTaxonomyDAL.SelectLines(CurrentVersion, "PL");
            // By default SelectLines returns these three PL lines in this order. With false it
            // returns four, so the default read applies a filter that false lifts.
            Assert.Equal(new[] { "FS.PL.REV", "FS.PL.EXP", "FS.PL.NET" }, pl.Select(l => l.LineCode));
            Assert.Equal(4, FinancialReportingTaxonomyDAL.SelectLines(CurrentVersion, "PL", false).Count);

            // SelectLineTree returns only the statement's top lines and nests the lower lines in
            // Children. Here the liabilities-and-equity total holds the liabilities total and the
            // equity total.
            List<FinancialTaxonomyLineModel> tree = FinancialReportingTaxonomyDAL.SelectLineTree(CurrentVersion, "SFP");
            Assert.Equal(new[] { "FS.SFP.A.TOTAL", "FS.SFP.LE.TOTAL" }, tree.Select(l => l.LineCode));
            Assert.Equal(new[] { "FS.SFP.L.TOTAL", "FS.SFP.E.TOTAL" }, tree[1].Children.Select(l => l.LineCode));

            // Profiles follow the same rule: one by default, two when false lifts the filter.
            Assert.Equal("STANDARD", FinancialReportingTaxonomyDAL.SelectPresentationProfiles(CurrentVersion).Single().ProfileCode);
            Assert.Equal(2, FinancialReportingTaxonomyDAL.SelectPresentationProfiles(CurrentVersion, false).Count);
        }

        /// <summary>
        /// Takes a mapping set through its whole life: draft creation and reuse, rule replacement,
        /// tree rules and exclusions, refusal of a line that takes no mappings, activation and
        /// locking, cloning into version 2, and seeding another year from a set.
        /// </summary>
        [Fact]
        public void Mapping_draft_rules_exclusions_and_activation()
        {
            int year = NewYear();
            Guid profile = new Guid("F8000000-0000-0000-0000-000000000501");
            // The first call for a new year creates version 1 with status 0 and code "BATIZ-FY"
            // plus the year, and records the given profile in the year's assignment.
            FinancialMappingSetModel draft = FinancialReportingMappingCommandDAL.EnsureEditableMappingSet(year, CurrentVersion, profile);
            Assert.Equal("BATIZ-FY" + year, draft.SetCode);
            Assert.Equal(1, draft.VersionNo);
            Assert.Equal(0, draft.StatusCode);
            // A draft already assigned to the year is reused.
            Assert.Equal(draft.MappingSetID, FinancialReportingMappingCommandDAL.EnsureEditableMappingSet(year, CurrentVersion, null).MappingSetID);
            // The reuse call passed null as the profile, yet the assignment still holds the first
            // profile. Reusing a draft therefore leaves the assignment's profile alone.
            Assert.Equal(profile, FinancialReportingMappingDAL.SelectAssignment(year).PresentationProfileID);

            // kol is the parent of moin. other has no rule at first and serves for the exclusion
            // checks.
            Guid cash = Account(), kol = Account(), moin = Account(kol), other = Account();
            Map(draft.MappingSetID, cash, "FS.SFP.A.CASH");
            Map(draft.MappingSetID, kol, "FS.SFP.L.PAY", tree: true);
            Map(draft.MappingSetID, cash, "FS.SFP.A.RECV");   // replaces the first rule of the account

            // Two rules remain: the cash rule, now on FS.SFP.A.RECV after the replacement, and
            // kol's tree rule. Simple mappings add no complex rules, so that count stays 0.
            List<FinancialMappingRuleModel> rules = FinancialReportingMappingDAL.SelectRules(draft.MappingSetID);
            Assert.Equal(2, rules.Count);
            FinancialMappingRuleModel cashRule = rules.Single(r => r.LineCode == "FS.SFP.A.RECV");
            // A simple mapping to this balance-sheet line gets amount basis 2, opening included
            // and normal-balance override 1 without the caller asking for them. A plain rule's
            // single condition holds the account's own id; a tree rule matches on the field
            // GAccAncestorID.
            Assert.Equal(2, cashRule.AmountBasisCode);
            Assert.True(cashRule.IncludeOpening);
            Assert.Equal((byte)1, cashRule.NormalBalanceOverrideCode);
            Assert.Equal(cash, cashRule.Conditions.Single().Values.Single().GuidValue);
            Assert.Equal("GAccAncestorID", rules.Single(r => r.LineCode == "FS.SFP.L.PAY").Conditions.Single().FieldCode);
            Assert.Equal(0, FinancialReportingMappingDAL.SelectComplexRuleCount(draft.MappingSetID));

            // The reason is saved trimmed, as the overview read below shows.
            FinancialReportingMappingCommandDAL.ExcludeAccount(draft.MappingSetID, other, "  not reported ");
            // moin has no rule of its own, yet the overview reports FS.SFP.L.PAY for it, reached
            // through kol's tree rule. The replaced cash rule leaves cash with one mapping, not
            // two.
            List<FinancialAccountMappingViewModel> overview = FinancialReportingMappingDAL.SelectAccountMappingOverview(draft.MappingSetID, year, "1403/01/01", "1403/12/29");
            Assert.Equal("FS.SFP.L.PAY", overview.Single(a => a.GAccID == moin).MappingLineCode);
            Assert.Equal(1, overview.Single(a => a.GAccID == cash).MappingCount);
            Assert.Equal("not reported", overview.Single(a => a.GAccID == other).ExclusionReason);
            // Mapping an excluded account lifts its exclusion; removing the mapping leaves it unmapped.
            Map(draft.MappingSetID, other, "FS.SFP.E.CAP");
            // Mapping other lifted its exclusion. Removing that mapping then leaves other neither
            // excluded nor mapped, with MappingCount 0.
            FinancialReportingMappingCommandDAL.RemoveSimpleAccountMapping(draft.MappingSetID, other);
            FinancialAccountMappingViewModel otherRow = FinancialReportingMappingDAL.SelectAccountMappingOverview(draft.MappingSetID, year, "1403/01/01", "1403/12/29").Single(a => a.GAccID == other);
            Assert.False(otherRow.IsExcluded);
            Assert.Equal(0, otherRow.MappingCount);

            // A line that does not take mappings is refused, and nothing of the batch is kept.
            Assert.Throws<InvalidOperationException>(() => Map(draft.MappingSetID, other, "FS.SFP.A.TOTAL"));

            // Activation sets status 10 and locks the set. After that, an edit fails with
            // SqlException 51231 and a second activation fails with 51230; both errors come from
            // the database.
            FinancialReportingMappingCommandDAL.ActivateMappingSet(draft.MappingSetID);
            FinancialMappingSetModel active = FinancialReportingMappingDAL.SelectMappingSet(draft.MappingSetID);
            Assert.Equal(10, active.StatusCode);
            Assert.True(active.IsLocked);
            SqlException notDraft = Assert.Throws<SqlException>(() => FinancialReportingMappingCommandDAL.ExcludeAccount(draft.MappingSetID, other, null));
            Assert.Equal(51231, notDraft.Number);
            Assert.Equal(51230, Assert.Throws<SqlException>(() => FinancialReportingMappingCommandDAL.ActivateMappingSet(draft.MappingSetID)).Number);

            // The next draft of the year clones the active set's rules and exclusions as version 2.
            FinancialMappingSetModel next = FinancialReportingMappingCommandDAL.EnsureEditableMappingSet(year, CurrentVersion, null);
            // Because the year has an active set, EnsureEditableMappingSet opens a new draft:
            // version 2, based on the active set, with copies of its two rules. This call passed
            // null, and the year's assignment now has a null profile.
            Assert.Equal(2, next.VersionNo);
            Assert.Equal(draft.MappingSetID, next.BasedOnMappingSetID);
            Assert.Equal(2, FinancialReportingMappingDAL.SelectRules(next.MappingSetID).Count);
            Assert.Null(FinancialReportingMappingDAL.SelectAssignment(year).PresentationProfileID);
            // For one set code, sets are listed with the newest version first.
            Assert.Equal(new[] { 2, 1 }, FinancialReportingMappingDAL.SelectMappingSets(CurrentVersion).Where(s => s.SetCode == "BATIZ-FY" + year).Select(s => s.VersionNo));

            // Another year starts from an active, locked set of the same taxonomy.
            FinancialMappingSetModel comparative = FinancialReportingMappingCommandDAL.EnsureEditableMappingSetFromSource(year + 500000, draft.MappingSetID, CurrentVersion, null);
            // Seeding year+500000 from the active, locked set copies both rules. Seeding from
            // next, which is still a draft, throws InvalidOperationException before anything is
            // created.
            Assert.Equal(2, FinancialReportingMappingDAL.SelectRules(comparative.MappingSetID).Count);
            Assert.Throws<InvalidOperationException>(() => FinancialReportingMappingCommandDAL.EnsureEditableMappingSetFromSource(year + 600000, next.MappingSetID, CurrentVersion, null));
            // other had no exclusion on the active set when next was cloned. Removing the
            // exclusion therefore raises nothing, and the calculation overview still reports other
            // as not excluded.
            FinancialReportingMappingCommandDAL.RemoveAccountExclusion(next.MappingSetID, other);
            Assert.False(FinancialReportingMappingDAL.SelectAccountMappingOverviewForCalculation(next.MappingSetID, year, "1403/12/29").Single(a => a.GAccID == other).IsExcluded);
        }

        /// <summary>
        /// Account a gets a 1500 debit and a 400 credit inside months 1 to 6, and a 99 debit later
        /// in the year.
        /// </summary>
        [Fact]
        public void Account_tree_with_movement_sums_the_range()
        {
            int year = NewYear();
            Guid a = Account(), b = Account();
            Voucher(year, "1403/02/01", a, b, 1500);
            Voucher(year, "1403/03/01", b, a, 400);
            Voucher(year, "1403/09/01", a, b, 99);

            // Only the first two vouchers fall in the range: debit 1500, credit 400, net 1100 =
            // 1500 - 400. The 99 debit after the range end is left out.
            List<FinancialAccountTreeItemModel> tree = FinancialReportingMappingDAL.SelectAccountTreeWithMovement(year, "1403/01/01", "1403/06/31");
            FinancialAccountTreeItemModel row = tree.Single(x => x.GAccID == a);
            Assert.True(row.HasMovement);
            Assert.Equal(1500, row.Debit);
            Assert.Equal(400, row.Credit);
            Assert.Equal(1100, row.NetMovement);
            Assert.Equal(1, row.AccLevel);
            Assert.False(tree.Single(x => x.GAccID == a).GParentID.HasValue);
            // The same account and range under year+1 show no movement, so the year filters as
            // well as the dates. The account is still listed, with HasMovement false.
            Assert.False(FinancialReportingMappingDAL.SelectAccountTreeWithMovement(year + 1, "1403/01/01", "1403/06/31").Single(x => x.GAccID == a).HasMovement);
            // The current version has no legacy formula mappings.
            Assert.Empty(FinancialReportingMappingDAL.SelectLegacyFormulaMappings(CurrentVersion));
        }
    
        /// <summary>A year with an active mapping: cash and capital (balance), revenue and expenses (period), payables by tree.</summary>
        static (int Year, Guid Set, Guid Cash, Guid Capital, Guid Revenue, Guid Expense, Guid PayKol, Guid PayMoin) MappedYear()
        {
            int year = NewYear();
            // The set is created with a null profile, so the year gets no presentation profile.
            // Tests that need one pass a profile id directly.
            FinancialMappingSetModel set = FinancialReportingMappingCommandDAL.EnsureEditableMappingSet(year, CurrentVersion, null);
            // payMoin is a child of payKol and has no rule of its own. Amounts posted to it reach
            // FS.SFP.L.PAY only through payKol's tree rule.
            Guid cash = Account(), capital = Account(), revenue = Account(), expense = Account(), payKol = Account(), payMoin = Account(payKol);
            Map(set.MappingSetID, cash, "FS.SFP.A.CASH");
            Map(set.MappingSetID, capital, "FS.SFP.E.CAP");
            Map(set.MappingSetID, revenue, "FS.PL.REV");
            Map(set.MappingSetID, expense, "FS.PL.EXP");
            Map(set.MappingSetID, payKol, "FS.SFP.L.PAY", tree: true);
            // Activating here makes every later draft for this year version 2, cloned from these
            // five rules.
            FinancialReportingMappingCommandDAL.ActivateMappingSet(set.MappingSetID);
            return (year, set.MappingSetID, cash, capital, revenue, expense, payKol, payMoin);
        }

        [Fact]
        public void Calculation_maps_voucher_lines_to_a_balanced_statement()
        {
            var y = MappedYear();
            // Period from month 2 to month 6. Vouchers: an opening cash/capital voucher of 1000, a
            // 200 expense owed to PayMoin, 500 revenue inside the period, 70 revenue before the
            // period and 999 after it.
            Voucher(y.Year, "1403/01/01", y.Cash, y.Capital, 1000, operKind: 1);   // opening
            Voucher(y.Year, "1403/02/10", y.Expense, y.PayMoin, 200);
            Voucher(y.Year, "1403/04/15", y.Cash, y.Revenue, 500);
            Voucher(y.Year, "1403/01/20", y.Cash, y.Revenue, 70);                  // before the period
            Voucher(y.Year, "1403/09/01", y.Cash, y.Revenue, 999);                 // after the period

            // CalculateCore finds the year's active mapping set by itself. This is the first run
            // for the year and range, so it is revision 1.
            FinancialCalculationResultModel result = FinancialReportingCalculationDAL.CalculateCore(y.Year, "1403/02/01", "1403/06/31");
            Assert.Equal(1, result.RevisionNo);
            Assert.Equal(y.Set, result.MappingSetID);
            // Cash is a balance from the year's start, revenue only the period's movement.
            Assert.Equal(1570, result.AssetsTotal);
            Assert.Equal(200, result.LiabilitiesTotal);
            Assert.Equal(1300, result.EquityTotal);
            Assert.Equal(70, result.BalanceDifference);
            // All 22 lines of the version get a result, mapped or not.
            Assert.Equal(22, result.CalculatedLineCount);

            List<FinancialStatementLineViewModel> pl = FinancialReportingCalculationDAL.SelectStatementLines(result.ReportingRunID, "PL");
            // The PL lines come in the order revenue, expense, net. Net is 300 = 500 - 200, both
            // as the final amount and as the formula amount.
            Assert.Equal(new decimal[] { 500, 200, 300 }, pl.Select(l => l.FinalAmount));
            Assert.Equal(300, pl.Single(l => l.LineCode == "FS.PL.NET").FormulaAmount);
            List<FinancialStatementLineViewModel> sfp = FinancialReportingCalculationDAL.SelectStatementLines(result.ReportingRunID, "SFP");
            // FS.SFP.L.PAY is reported at depth 2. Cash matched three voucher lines: the opening
            // 1000, the 70 and the 500. The 999 after the period is not counted.
            Assert.Equal(2, sfp.Single(l => l.LineCode == "FS.SFP.L.PAY").Depth);
            Assert.Equal(3, sfp.Single(l => l.LineCode == "FS.SFP.A.CASH").MatchedArticleCount);

            // The payables drilldown lists one source line: PayMoin's credit of 200, which
            // payKol's tree rule brought to the line.
            List<FinancialRunSourceDetailModel> pay = FinancialReportingCalculationDAL.SelectDrilldown(result.ReportingRunID, Line("FS.SFP.L.PAY"));
            Assert.Equal(y.PayMoin, pay.Single().GAccID);
            Assert.Equal(200, pay.Single().AppliedAmount);
            Assert.Equal("1403/02/10", pay.Single().SanadDate);
            List<FinancialFormulaDrilldownItemModel> net = FinancialReportingCalculationDAL.SelectFormulaDrilldown(result.ReportingRunID, Line("FS.PL.NET"));
            // The net line's formula drilldown shows revenue as +500 and expense as -200, which
            // sum to the 300 above.
            Assert.Equal(new decimal[] { 500, -200 }, net.Select(n => n.ContributionAmount));

            // The balance check fails by the revenue outside the period; the run's rules and results are listed.
            FinancialValidationResultModel check = FinancialReportingRunDAL.SelectValidationResults(result.ReportingRunID).Single();
            // The only validation rule, FR-V-SFP-BAL, fails by 70, the same amount as
            // BalanceDifference. The run stores 22 lines, 3 of them on PL.
            Assert.False(check.IsPassed);
            Assert.Equal(70, check.DifferenceAmount);
            Assert.Equal("FR-V-SFP-BAL", FinancialReportingRunDAL.SelectValidationRules(CurrentVersion).Single().RuleCode);
            Assert.Equal(22, FinancialReportingRunDAL.SelectRunLines(result.ReportingRunID).Count);
            Assert.Equal(3, FinancialReportingRunDAL.SelectRunLines(result.ReportingRunID, "PL").Count);
        }

        [Fact]
        public void Recalculation_revises_the_run_and_the_latest_is_found()
        {
            var y = MappedYear();
            Voucher(y.Year, "1403/03/01", y.Cash, y.Capital, 800);
            // Cash and capital both hold 800, so the difference is 0 and the balance check passes.
            FinancialCalculationResultModel first = FinancialReportingCalculationDAL.CalculateCore(y.Year, "1403/01/01", "1403/12/29");
            Assert.Equal(0, first.BalanceDifference);
            Assert.True(FinancialReportingRunDAL.SelectValidationResults(first.ReportingRunID).Single().IsPassed);

            Voucher(y.Year, "1403/05/01", y.Cash, y.Capital, 200);
            // Calculating again for the same year and range with the set given explicitly gives
            // revision 2. Cash is now 1000 = 800 + 200.
            FinancialCalculationResultModel second = FinancialReportingCalculationDAL.CalculateWithMapping(y.Year, "1403/01/01", "1403/12/29", y.Set, null);
            Assert.Equal(2, second.RevisionNo);
            Assert.Equal(1000, second.AssetsTotal);

            // The latest result for this exact year and range is the second run, with liabilities
            // and equity of 1000 from capital. No run covers months 1 to 6 alone, so that range
            // gives null. Runs are listed with the newest revision first.
            FinancialCalculationResultModel latest = FinancialReportingCalculationDAL.SelectLatestResult(y.Year, "1403/01/01", "1403/12/29");
            Assert.Equal(second.ReportingRunID, latest.ReportingRunID);
            Assert.Equal(1000, latest.LiabilitiesEquityTotal);
            Assert.Null(FinancialReportingCalculationDAL.SelectLatestResult(y.Year, "1403/01/01", "1403/06/31"));
            Assert.Equal(new[] { 2, 1 }, FinancialReportingRunDAL.SelectRuns(y.Year).Select(r => r.RevisionNo));
            Assert.Equal("STANDARD", FinancialReportingCalculationDAL.SelectPresentationProfiles(second.ReportingRunID).Single().ProfileCode);

            // Excluded accounts and cancelled vouchers give nothing; a year without mapping is refused.
            FinancialMappingSetModel draft = FinancialReportingMappingCommandDAL.EnsureEditableMappingSet(y.Year, CurrentVersion, null);
            // Because the year's set is active, this opens a version 2 draft, and cash is excluded
            // there. CalculateCore then reports 0 assets where the last run had 1000, so this
            // calculation applies the draft's exclusion. A fresh year from NewYear has no mapping
            // set and fails with SqlException 51242.
            FinancialReportingMappingCommandDAL.ExcludeAccount(draft.MappingSetID, y.Cash, null);
            Assert.Equal(0, FinancialReportingCalculationDAL.CalculateCore(y.Year, "1403/01/01", "1403/12/29").AssetsTotal);
            Assert.Equal(51242, Assert.Throws<SqlException>(() => FinancialReportingCalculationDAL.CalculateCore(NewYear(), "1403/01/01", "1403/12/29")).Number);
        }

        [Fact]
        public void Stop_processing_keeps_later_rules_off_a_voucher_line()
        {
            var y = MappedYear();
            // PayMoin is debited 40 against revenue. By default only payKol's tree rule covers
            // PayMoin.
            Voucher(y.Year, "1403/03/01", y.PayMoin, y.Revenue, 40);
            // The tree rule on the parent account (priority 100, stops) wins over a later rule on the child.
            FinancialMappingSetModel draft = FinancialReportingMappingCommandDAL.EnsureEditableMappingSet(y.Year, CurrentVersion, null);
            // On the version 2 draft, PayMoin gets its own rule to FS.SFP.A.RECV with priority
            // 200, beside the cloned tree rule.
            FinancialReportingMappingCommandDAL.SaveSimpleAccountMappings(draft.MappingSetID, new List<FinancialSimpleAccountMappingModel>
            {
                new FinancialSimpleAccountMappingModel { GAccID = y.PayMoin, TaxonomyLineID = Line("FS.SFP.A.RECV"), Priority = 200 },
            });
            // This run uses the draft's id, not the active set's. The 40 debit shows as -40 on the
            // payables line and RECV stays 0, so PayMoin's own rule never took the voucher line.
            FinancialCalculationResultModel run = FinancialReportingCalculationDAL.CalculateWithMapping(y.Year, "1403/01/01", "1403/12/29", draft.MappingSetID, null);
            List<FinancialReportingRunLineModel> lines = FinancialReportingRunDAL.SelectRunLines(run.ReportingRunID, "SFP");
            Assert.Equal(-40, lines.Single(l => l.LineCode == "FS.SFP.L.PAY").FinalAmount);
            Assert.Equal(0, lines.Single(l => l.LineCode == "FS.SFP.A.RECV").FinalAmount);
        }

        [Fact]
        public void Cash_flow_classification_covers_the_cash_movements_before_activation()
        {
            var y = MappedYear();
            Voucher(y.Year, "1403/01/01", y.Cash, y.Capital, 1000, operKind: 1);   // opening: no cash flow
            Voucher(y.Year, "1403/02/01", y.Cash, y.Revenue, 500);
            Voucher(y.Year, "1403/03/01", y.Expense, y.Cash, 120);
            Voucher(y.Year, "1403/04/01", y.Expense, y.PayMoin, 200);               // no cash
            // A run for the whole year is calculated before the classification draft is made.
            FinancialReportingCalculationDAL.CalculateCore(y.Year, "1403/01/01", "1403/12/29");

            // The first draft for the year is version 1 and is at once the year's current set. Its
            // targets are the four cash-flow lines in this order.
            FinancialCashFlowClassificationSetModel draft = FinancialReportingCashFlowClassificationDAL.CreateDraft(y.Year);
            Assert.Equal(1, draft.VersionNo);
            Assert.Equal(draft.CashFlowClassificationSetID, FinancialReportingCashFlowClassificationDAL.SelectCurrentSet(y.Year).CashFlowClassificationSetID);
            Assert.Equal(new[] { "FS.CF.OP.IN", "FS.CF.OP.OUT", "FS.CF.INV", "FS.CF.FIN" },
                FinancialReportingCashFlowClassificationDAL.SelectTargets(draft.CashFlowClassificationSetID).Select(t => t.LineCode));

            // Only vouchers that move cash become candidates: the 500 revenue received (direction
            // 1) and the 120 expense paid (direction 2, net -120, absolute 120). The opening
            // voucher and the expense owed to PayMoin are not candidates, so there are 2.
            // Revenue's counterpart line is FS.PL.REV, and expense has no classification yet.
            List<FinancialCashFlowAccountCandidateModel> candidates = FinancialReportingCashFlowClassificationDAL.SelectCandidates(y.Year, draft.CashFlowClassificationSetID);
            Assert.Equal(2, candidates.Count);
            FinancialCashFlowAccountCandidateModel sales = candidates.Single(c => c.GAccID == y.Revenue);
            Assert.Equal(1, sales.DirectionCode);
            Assert.Equal(500, sales.NetAmount);
            Assert.Equal("FS.PL.REV", sales.CounterpartLineCode);
            FinancialCashFlowAccountCandidateModel costs = candidates.Single(c => c.GAccID == y.Expense);
            Assert.Equal(2, costs.DirectionCode);
            Assert.Equal(-120, costs.NetAmount);
            Assert.Equal(120, costs.AbsoluteAmount);
            Assert.Null(costs.CashFlowAccountClassificationID);

            Guid id = draft.CashFlowClassificationSetID;
            // While a candidate has no classification, Validate reports CanActivate false and
            // Activate throws 51253. A target outside the set's cash-flow lines, here FS.PL.REV,
            // is refused with 51252.
            Assert.False(FinancialReportingCashFlowClassificationDAL.Validate(y.Year, id).CanActivate);
            Assert.Equal(51253, Assert.Throws<SqlException>(() => FinancialReportingCashFlowClassificationDAL.Activate(y.Year, id)).Number);
            Assert.Equal(51252, Assert.Throws<SqlException>(() => FinancialReportingCashFlowClassificationDAL.SaveClassification(id, y.Revenue, 1, Line("FS.PL.REV"), null)).Number);
            // Saving twice for the same account and direction keeps the later save: INV is
            // replaced by OP.IN, and the reason is stored trimmed.
            FinancialReportingCashFlowClassificationDAL.SaveClassification(id, y.Revenue, 1, Line("FS.CF.INV"), null);
            FinancialReportingCashFlowClassificationDAL.SaveClassification(id, y.Revenue, 1, Line("FS.CF.OP.IN"), "  sales ");
            FinancialReportingCashFlowClassificationDAL.SaveClassification(id, y.Expense, 2, Line("FS.CF.OP.OUT"), null);
            sales = FinancialReportingCashFlowClassificationDAL.SelectCandidates(y.Year, id).Single(c => c.GAccID == y.Revenue);
            Assert.Equal("FS.CF.OP.IN", sales.CurrentTargetLineCode);
            Assert.Equal("sales", sales.CurrentReason);

            // With both candidates resolved the set can be activated. Once active it has status 10
            // and is locked, and deleting one of its classifications fails with 51250.
            FinancialCashFlowClassificationValidationModel check = FinancialReportingCashFlowClassificationDAL.Validate(y.Year, id);
            Assert.Equal(2, check.ResolvedCandidateCount);
            Assert.True(check.CanActivate);
            FinancialReportingCashFlowClassificationDAL.Activate(y.Year, id);
            FinancialCashFlowClassificationSetModel active = FinancialReportingCashFlowClassificationDAL.SelectCurrentSet(y.Year);
            Assert.Equal(10, active.StatusCode);
            Assert.True(active.IsLocked);
            Assert.Equal(51250, Assert.Throws<SqlException>(() => FinancialReportingCashFlowClassificationDAL.DeleteClassification(id, y.Expense, 2)).Number);

            // A new draft copies the active classifications; removing one leaves a movement unclassified.
            FinancialCashFlowClassificationSetModel next = FinancialReportingCashFlowClassificationDAL.CreateDraft(y.Year);
            // The new draft is version 2, based on the active set. After its expense
            // classification is deleted, that cash movement is the one unresolved candidate.
            Assert.Equal(2, next.VersionNo);
            Assert.Equal(id, next.BasedOnCashFlowClassificationSetID);
            FinancialReportingCashFlowClassificationDAL.DeleteClassification(next.CashFlowClassificationSetID, y.Expense, 2);
            Assert.Equal(1, FinancialReportingCashFlowClassificationDAL.Validate(y.Year, next.CashFlowClassificationSetID).UnresolvedCandidateCount);
        }

        [Fact]
        public void Changes_in_equity_split_opening_profit_other_changes_and_closing()
        {
            var y = MappedYear();
            Voucher(y.Year, "1403/01/01", y.Cash, y.Capital, 1000, operKind: 1);
            Voucher(y.Year, "1403/03/01", y.Cash, y.Capital, 400);
            Voucher(y.Year, "1403/04/01", y.Cash, y.Revenue, 500);
            Voucher(y.Year, "1403/05/01", y.Expense, y.PayMoin, 200);
            // Period from month 2. Opening capital is 1000, from the opening voucher before the
            // period. Profit of 300 (500 - 200) goes to retained earnings. The 400 capital voucher
            // inside the period is other movement, which leaves retained earnings at 0. Closing
            // capital is 1400 and the closing total is 1700 = 1400 + 300, equal to the run's
            // EquityTotal.
            FinancialCalculationResultModel run = FinancialReportingCalculationDAL.CalculateCore(y.Year, "1403/02/01", "1403/12/29");

            List<FinancialEquityChangeRowModel> matrix = FinancialReportingEquityChangesDAL.SelectMatrix(run.ReportingRunID);
            Assert.Equal(new[] { "FS.SOCE.OPEN", "FS.SOCE.PROFIT", "FS.SOCE.MOVE", "FS.SOCE.CLOSE" }, matrix.Select(m => m.RowCode));
            Assert.Equal(1000, matrix[0].Capital);
            Assert.Equal(300, matrix[1].RetainedEarnings);
            Assert.Equal(400, matrix[2].Capital);
            Assert.Equal(0, matrix[2].RetainedEarnings);
            Assert.Equal(1400, matrix[3].Capital);
            Assert.Equal(1700, matrix[3].Total);
            Assert.Equal(run.EquityTotal, matrix[3].Total);

            // The closing row's trace lists both capital vouchers under CAPITAL. Retained earnings
            // has a single trace of type 2 that takes 300 from FS.PL.NET. An unknown run id gives
            // an empty trace.
            List<FinancialEquityChangeTraceModel> trace = FinancialReportingEquityChangesDAL.SelectTrace(run.ReportingRunID, matrix[3].RowTaxonomyLineID);
            Assert.Equal(new[] { "1403/01/01", "1403/03/01" }, trace.Where(t => t.ColumnCode == "CAPITAL").Select(t => t.SanadDate));
            FinancialEquityChangeTraceModel profit = trace.Single(t => t.ColumnCode == "RETAINED_EARNINGS");
            Assert.Equal(2, profit.TraceTypeCode);
            Assert.Equal("FS.PL.NET", profit.SourceLineCode);
            Assert.Equal(300, profit.Amount);
            Assert.Empty(FinancialReportingEquityChangesDAL.SelectTrace(Guid.NewGuid(), matrix[3].RowTaxonomyLineID));
        }

        [Fact]
        public void Changes_in_equity_count_the_year_opening_voucher_as_opening()
        {
            var y = MappedYear();
            Voucher(y.Year, "1403/01/01", y.Cash, y.Capital, 5000, operKind: 1);
            Voucher(y.Year, "1403/03/01", y.Cash, y.Capital, 700);
            // Here the period starts on the opening voucher's own date. The voucher still counts
            // as opening (5000), not as movement, so movement holds only 700 and closing capital
            // is 5700.
            FinancialCalculationResultModel run = FinancialReportingCalculationDAL.CalculateCore(y.Year, "1403/01/01", "1403/12/29");

            List<FinancialEquityChangeRowModel> matrix = FinancialReportingEquityChangesDAL.SelectMatrix(run.ReportingRunID);
            Assert.Equal(5000, matrix[0].Capital);
            Assert.Equal(700, matrix[2].Capital);
            Assert.Equal(5700, matrix[3].Capital);
        }

        [Fact]
        public void Without_a_comparative_run_comparatives_are_empty_rather_than_zero()
        {
            var y = MappedYear();
            Guid profile = new Guid("F8000000-0000-0000-0000-000000000501");
            Voucher(y.Year, "1403/02/01", y.Cash, y.Revenue, 500);
            FinancialCalculationResultModel run = FinancialReportingCalculationDAL.CalculateCore(y.Year, "1403/01/01", "1403/12/29");
            // The package gets no comparative run. Comparative and change values therefore come
            // back null rather than 0 in the note lines and in the cash schedule.
            FinancialDisclosurePackageModel package = FinancialReportingDisclosureDAL.EnsurePackage(run.ReportingRunID, null, profile, false);
            List<FinancialDisclosureNoteModel> notes = FinancialReportingDisclosureDAL.SelectNotes(package.DisclosurePackageID);

            FinancialDisclosureLineModel revenue = FinancialReportingDisclosureDAL.SelectNoteLines(notes.Single(n => n.DisclosureCode == "N-REV").DisclosurePackageNoteID).Single();
            Assert.Equal(500, revenue.CurrentAmount);
            Assert.Null(revenue.ComparativeAmount);
            FinancialDisclosureScheduleRowModel cash = FinancialReportingDisclosureDAL.SelectNoteSchedule(notes.Single(n => n.DisclosureCode == "N-CASH").DisclosurePackageNoteID).Single(r => r.GAccID == y.Cash);
            Assert.Null(cash.ComparativeAmount);
            Assert.Null(cash.ChangeAmount);

            // The snapshot also has no comparative run. The printed line's change percent is null
            // too, and so are the printed schedule's comparative and change.
            FinancialPresentationSnapshotModel snapshot = FinancialReportingCalculationDAL.CreatePresentationSnapshot(run.ReportingRunID, null, profile, 1, null);
            FinancialPresentationPrintLineModel printed = FinancialReportingPrintDAL.SelectLines(snapshot.PresentationSnapshotID, "PL").Single(l => l.LineCode == "FS.PL.REV");
            Assert.Null(printed.ComparativeAmount);
            Assert.Null(printed.ChangeAmount);
            Assert.Null(printed.ChangePercent);
            FinancialPresentationPrintDisclosureScheduleRowModel row = FinancialReportingPrintDAL.SelectDisclosureSchedule(snapshot.PresentationSnapshotID, "N-CASH").First(r => r.GAccID == y.Cash);
            Assert.Null(row.ComparativeAmount);
            Assert.Null(row.ChangeAmount);
        }

        [Fact]
        public void Presentation_snapshot_freezes_statements_and_manual_disclosures_for_print()
        {
            var y = MappedYear();
            Guid profile = new Guid("F8000000-0000-0000-0000-000000000501");
            Voucher(y.Year, "1403/02/01", y.Cash, y.Revenue, 400);
            // The half run covers months 1 to 6 and sees the 400. The full run sees 400 + 100 =
            // 500.
            FinancialCalculationResultModel half = FinancialReportingCalculationDAL.CalculateCore(y.Year, "1403/01/01", "1403/06/31");
            Voucher(y.Year, "1403/08/01", y.Cash, y.Revenue, 100);
            FinancialCalculationResultModel full = FinancialReportingCalculationDAL.CalculateCore(y.Year, "1403/01/01", "1403/12/29");

            // Current 500 against comparative 400 gives a change percent of 25 = (500 - 400) / 400
            // × 100. The same read with no comparative run gives a null comparative on its first
            // line.
            List<FinancialPresentationLineViewModel> pl = FinancialReportingCalculationDAL.SelectPresentationLines(full.ReportingRunID, half.ReportingRunID, profile, "PL");
            FinancialPresentationLineViewModel revenue = pl.Single(l => l.LineCode == "FS.PL.REV");
            Assert.Equal(500, revenue.CurrentAmount);
            Assert.Equal(400, revenue.ComparativeAmount);
            Assert.Equal(25, revenue.ChangePercent);
            Assert.True(pl.Single(l => l.LineCode == "FS.PL.NET").IsBold);
            Assert.Null(FinancialReportingCalculationDAL.SelectPresentationLines(full.ReportingRunID, null, profile, "PL")[0].ComparativeAmount);

            // A row saved without an id gets a new, non-empty id. Saving the same object again
            // after setting ContractNo updates that row rather than adding one, as the single row
            // read shows.
            FinancialBorrowingManualRowModel loan = FinancialReportingDisclosureDAL.SaveBorrowingManualRow(new FinancialBorrowingManualRowModel
            {
                ReportingRunID = full.ReportingRunID, SortOrder = 1, LenderName = "Bank", CurrentClosingBalance = 900, IsActive = true,
            });
            Assert.NotEqual(Guid.Empty, loan.BorrowingRowID);
            loan.ContractNo = "C-1";
            FinancialReportingDisclosureDAL.SaveBorrowingManualRow(loan);
            Assert.Equal("C-1", FinancialReportingDisclosureDAL.SelectBorrowingManualRows(full.ReportingRunID).Single().ContractNo);
            FinancialTaxManualRowModel tax = FinancialReportingDisclosureDAL.SaveTaxManualRow(new FinancialTaxManualRowModel
            {
                ReportingRunID = full.ReportingRunID, SectionCode = "CURRENT", RowTitleFa = "Income tax", CurrentAmount = 75, ComparativeAmount = 60, IsActive = true,
            });
            Assert.Equal("CURRENT", FinancialReportingDisclosureDAL.SelectTaxManualRows(full.ReportingRunID).Single().SectionCode);

            // The title is stored trimmed, the snapshot holds all 22 lines, and it is number 1 for
            // the run. The latest snapshot is looked up by the current run; half is only the
            // comparative here, so it has none.
            FinancialPresentationSnapshotModel snapshot = FinancialReportingCalculationDAL.CreatePresentationSnapshot(full.ReportingRunID, half.ReportingRunID, profile, 1, "  Annual ");
            Assert.Equal(1, snapshot.SnapshotNo);
            Assert.Equal("Annual", snapshot.SnapshotTitleFa);
            Assert.Equal(22, snapshot.LineCount);
            Assert.Equal(snapshot.PresentationSnapshotID, FinancialReportingCalculationDAL.SelectLatestPresentationSnapshot(full.ReportingRunID).PresentationSnapshotID);
            Assert.Null(FinancialReportingCalculationDAL.SelectLatestPresentationSnapshot(half.ReportingRunID));

            // The run's manual rows can change afterwards; the snapshot keeps them as they were.
            FinancialReportingDisclosureDAL.DeleteBorrowingManualRow(loan.BorrowingRowID, full.ReportingRunID);
            FinancialReportingDisclosureDAL.DeleteTaxManualRow(tax.TaxManualRowID, full.ReportingRunID);
            Assert.Empty(FinancialReportingDisclosureDAL.SelectBorrowingManualRows(full.ReportingRunID));
            Assert.Empty(FinancialReportingDisclosureDAL.SelectTaxManualRows(full.ReportingRunID));

            // The header keeps both period ends. The printed revenue change is 100 = 500 - 400.
            // The deleted borrowing row (900) and tax row (comparative 60) still print from the
            // snapshot. An unknown snapshot id gives a null header.
            FinancialPresentationPrintSnapshotModel header = FinancialReportingPrintDAL.SelectSnapshot(snapshot.PresentationSnapshotID);
            Assert.Equal("1403/06/31", header.ComparativePeriodEnd);
            Assert.Equal("1403/12/29", header.PeriodEnd);
            Assert.Contains(FinancialReportingPrintDAL.SelectSnapshots(y.Year), h => h.PresentationSnapshotID == snapshot.PresentationSnapshotID);
            Assert.Null(FinancialReportingPrintDAL.SelectSnapshot(Guid.NewGuid()));
            FinancialPresentationPrintLineModel printed = FinancialReportingPrintDAL.SelectLines(snapshot.PresentationSnapshotID, "PL").Single(l => l.LineCode == "FS.PL.REV");
            Assert.Equal(100, printed.ChangeAmount);
            Assert.Equal(900, FinancialReportingPrintDAL.SelectBorrowingSchedule(snapshot.PresentationSnapshotID).Single().CurrentClosingBalance);
            Assert.Equal(60, FinancialReportingPrintDAL.SelectTaxSchedule(snapshot.PresentationSnapshotID).Single().ComparativeAmount);
        }

        [Fact]
        public void Snapshot_freezes_related_party_balances_and_prints_equity_by_period_role()
        {
            var y = MappedYear();
            Guid profile = new Guid("F8000000-0000-0000-0000-000000000501");
            string code = Guid.NewGuid().ToString("N").Substring(0, 12);
            // A new detail group and one sub-detail under it serve as the party. The random
            // 12-character code also serves as the search term for candidates.
            Guid group = DetailGroupData.Insert("FR group " + code, "1", "999", "", 2, Guid.Empty);
            Guid party = SubDetailGroupDAL.Insert(group, "Party " + code, "", "1", code, 0, Guid.Empty);
            // Saving with active set to true registers the party with its relation title, and the
            // candidate search by code finds it registered.
            FinancialReportingDisclosureDAL.SaveRelatedParty(party, "Shareholder", null, null, true);
            FinancialRelatedPartyCandidateModel candidate = FinancialReportingDisclosureDAL.SelectRelatedPartyCandidates(code).Single();
            Assert.True(candidate.IsRegistered);
            Assert.Equal("Shareholder", candidate.RelationTitleFa);

            // All party lines are on PayMoin: a 300 debit in month 1, a 200 debit in month 3 and a
            // 50 credit in month 4. The month-5 capital voucher has no party.
            Voucher(y.Year, "1403/01/10", y.PayMoin, y.Cash, 300, debitSubDetail: party);
            Voucher(y.Year, "1403/03/01", y.PayMoin, y.Cash, 200, debitSubDetail: party);
            Voucher(y.Year, "1403/04/01", y.Cash, y.PayMoin, 50, creditSubDetail: party);
            Voucher(y.Year, "1403/05/01", y.Cash, y.Capital, 1000);
            FinancialCalculationResultModel january = FinancialReportingCalculationDAL.CalculateCore(y.Year, "1403/01/01", "1403/01/31");
            FinancialCalculationResultModel rest = FinancialReportingCalculationDAL.CalculateCore(y.Year, "1403/02/01", "1403/12/29");
            // The current run covers months 2 to 12 and the first-month run is the comparative. A
            // null title stays null.
            FinancialPresentationSnapshotModel snapshot = FinancialReportingCalculationDAL.CreatePresentationSnapshot(rest.ReportingRunID, january.ReportingRunID, profile, 1, null);
            Assert.Null(snapshot.SnapshotTitleFa);

            // Opening 300 is the month-1 debit, which falls before the current period. Current
            // debit 200 and credit 50 give a receivable of 450 = 300 + 200 - 50, from 2 movements.
            // The comparative closing balance is the same 300. The total row comes last.
            List<FinancialPresentationPrintRelatedPartyRowModel> parties = FinancialReportingPrintDAL.SelectRelatedPartySchedule(snapshot.PresentationSnapshotID);
            FinancialPresentationPrintRelatedPartyRowModel row = parties.Single(p => p.GSubDetailID == party);
            Assert.Equal("Party " + code, row.PartyName);
            Assert.Equal(300, row.CurrentOpeningBalance);
            Assert.Equal(200, row.CurrentDebit);
            Assert.Equal(50, row.CurrentCredit);
            Assert.Equal(450, row.CurrentReceivable);
            Assert.Equal(2, row.CurrentMovementCount);
            Assert.Equal(300, row.ComparativeClosingBalance);
            Assert.True(parties.Last().IsTotalRow);

            // Role 1 reads the current run's equity, with capital movement of 1000. Role 2 reads
            // the first-month run, whose closing total is 0 because no equity voucher falls in
            // month 1.
            List<FinancialPresentationPrintEquityRowModel> current = FinancialReportingPrintDAL.SelectEquityMatrix(snapshot.PresentationSnapshotID, 1);
            Assert.Equal(1000, current.Single(r => r.RowCode == "FS.SOCE.MOVE").Capital);
            Assert.Equal(0, FinancialReportingPrintDAL.SelectEquityMatrix(snapshot.PresentationSnapshotID, 2).Single(r => r.RowCode == "FS.SOCE.CLOSE").Total);

            // A party made inactive is left out of the next snapshot.
            FinancialReportingDisclosureDAL.SaveRelatedParty(party, "Shareholder", null, null, false);
            // Snapshot numbers count per run, so the run's second snapshot gets 2. The now
            // inactive party is left out of it.
            FinancialPresentationSnapshotModel second = FinancialReportingCalculationDAL.CreatePresentationSnapshot(rest.ReportingRunID, null, profile, 1, "again");
            Assert.Equal(2, second.SnapshotNo);
            Assert.DoesNotContain(FinancialReportingPrintDAL.SelectRelatedPartySchedule(second.PresentationSnapshotID), p => p.GSubDetailID == party);
        }

        [Fact]
        public void Disclosure_package_notes_keep_their_content_across_rebuilds_and_snapshots()
        {
            var y = MappedYear();
            Guid profile = new Guid("F8000000-0000-0000-0000-000000000501");
            Voucher(y.Year, "1403/02/01", y.Cash, y.Revenue, 500);
            Voucher(y.Year, "1403/03/01", y.Cash, y.Revenue, 250);
            FinancialCalculationResultModel run = FinancialReportingCalculationDAL.CalculateCore(y.Year, "1403/01/01", "1403/12/29");

            // Without rebuild, a second Ensure returns the same package. The notes come in a fixed
            // order. N-CASH is note 2 and has 2 source articles, the two cash vouchers, and a
            // schedule. The first audit row reports CONTENT_MISSING.
            FinancialDisclosurePackageModel package = FinancialReportingDisclosureDAL.EnsurePackage(run.ReportingRunID, null, profile, false);
            Assert.Equal(run.ReportingRunID, package.ReportingRunID);
            Assert.Equal(package.DisclosurePackageID, FinancialReportingDisclosureDAL.EnsurePackage(run.ReportingRunID, null, profile, false).DisclosurePackageID);
            List<FinancialDisclosureNoteModel> notes = FinancialReportingDisclosureDAL.SelectNotes(package.DisclosurePackageID);
            Assert.Equal(new[] { "N-POLICY", "N-CASH", "N-REV", "N-INV", "N-PPE" }, notes.Select(n => n.DisclosureCode));
            Assert.Equal(2, notes[1].NoteNo);
            Assert.Equal(2, notes[1].SourceArticleCount);
            Assert.True(notes[1].ScheduleAvailable);
            FinancialDisclosureCoverageAuditRowModel missing = FinancialReportingDisclosureDAL.SelectCoverageAudit(package.DisclosurePackageID)[0];
            Assert.Equal("CONTENT_MISSING", missing.CompletionState);
            Assert.False(missing.IsComplete);

            FinancialDisclosureLineModel revenue = FinancialReportingDisclosureDAL.SelectNoteLines(notes[2].DisclosurePackageNoteID).Single();
            Assert.Equal("FS.PL.REV", revenue.LineCode);
            // Revenue is 750 = 500 + 250. The tax statement line shows the same amount, and its
            // comparative is null because the package has no comparative run.
            Assert.Equal(750, revenue.CurrentAmount);
            FinancialTaxStatementLineModel taxLine = FinancialReportingDisclosureDAL.SelectTaxStatementLines(notes[2].DisclosurePackageNoteID).Single();
            Assert.Equal(750, taxLine.CurrentAmount);
            Assert.Null(taxLine.ComparativeAmount);

            Guid user = Guid.NewGuid();
            // The content is saved with status 2 and the user's id. The save returns the text, its
            // author and ManualContentRequired true.
            FinancialDisclosureNarrativeModel policy = FinancialReportingDisclosureDAL.SaveNoteContent(notes[0].DisclosurePackageNoteID, "Historical cost.", 2, user);
            Assert.Equal("Historical cost.", policy.NarrativeText);
            Assert.Equal(user, policy.LastUpdatedBy);
            Assert.True(policy.ManualContentRequired);

            // A rebuilt package has new notes that get the content written for the run's notes back.
            FinancialDisclosurePackageModel rebuilt = FinancialReportingDisclosureDAL.EnsurePackage(run.ReportingRunID, null, profile, true);
            // Rebuilding makes a new package, version 2 with 5 notes, and the old package is gone
            // (SelectPackage gives null). The policy note's content is copied back with status 2,
            // and every note is printable.
            Assert.NotEqual(package.DisclosurePackageID, rebuilt.DisclosurePackageID);
            Assert.Equal(2, rebuilt.VersionNo);
            Assert.Equal(5, rebuilt.NoteCount);
            Assert.Null(FinancialReportingDisclosureDAL.SelectPackage(package.DisclosurePackageID));
            FinancialDisclosureNoteModel rebuiltPolicy = FinancialReportingDisclosureDAL.SelectNotes(rebuilt.DisclosurePackageID)[0];
            Assert.Equal(2, rebuiltPolicy.ContentStatusCode);
            Assert.Equal("Historical cost.", FinancialReportingDisclosureDAL.SelectNoteContent(rebuiltPolicy.DisclosurePackageNoteID).NarrativeText);
            Assert.All(FinancialReportingDisclosureDAL.SelectCoverageAudit(rebuilt.DisclosurePackageID), a => Assert.Equal("PRINTABLE", a.PrintState));

            // The snapshot copies the policy narrative into FR_PresentationSnapshotNote, read here
            // by a direct query.
            FinancialPresentationSnapshotModel snapshot = FinancialReportingCalculationDAL.CreatePresentationSnapshot(run.ReportingRunID, null, profile, 1, null);
            Assert.Equal("Historical cost.", StandInFixture.Execute("SELECT NarrativeText FROM FR_PresentationSnapshotNote WHERE PresentationSnapshotID = @S AND NoteCode = 'N-POLICY'",
                ("@S", snapshot.PresentationSnapshotID)));
        }

        [Fact]
        public void Disclosure_note_schedule_and_traces_by_account_and_period()
        {
            var y = MappedYear();
            Guid profile = new Guid("F8000000-0000-0000-0000-000000000501");
            // The version 2 draft maps a second account, till, to the cash line. The totals below
            // include till, so the runs use it.
            FinancialMappingSetModel draft = FinancialReportingMappingCommandDAL.EnsureEditableMappingSet(y.Year, CurrentVersion, null);
            Guid till = Account();
            Map(draft.MappingSetID, till, "FS.SFP.A.CASH");
            Voucher(y.Year, "1403/01/15", y.Cash, y.Capital, 100);
            // The first-month run sees only the 100. The full-year run sees cash of 300 = 100 +
            // 200 and till's 50.
            FinancialCalculationResultModel january = FinancialReportingCalculationDAL.CalculateCore(y.Year, "1403/01/01", "1403/01/31");
            Voucher(y.Year, "1403/02/15", y.Cash, y.Capital, 200);
            Voucher(y.Year, "1403/03/15", till, y.Capital, 50);
            FinancialCalculationResultModel year = FinancialReportingCalculationDAL.CalculateCore(y.Year, "1403/01/01", "1403/12/29");

            FinancialDisclosurePackageModel package = FinancialReportingDisclosureDAL.EnsurePackage(year.ReportingRunID, january.ReportingRunID, profile, false);
            Guid cashNote = FinancialReportingDisclosureDAL.SelectNotes(package.DisclosurePackageID).Single(n => n.DisclosureCode == "N-CASH").DisclosurePackageNoteID;

            // The cash row shows 300 current, 100 comparative and a change of 200. The total row
            // is 350 = 300 + 50.
            List<FinancialDisclosureScheduleRowModel> schedule = FinancialReportingDisclosureDAL.SelectNoteSchedule(cashNote);
            FinancialDisclosureScheduleRowModel cash = schedule.Single(r => r.GAccID == y.Cash);
            Assert.Equal(300, cash.CurrentAmount);
            Assert.Equal(100, cash.ComparativeAmount);
            Assert.Equal(200, cash.ChangeAmount);
            Assert.Equal(350, schedule.Single(r => r.IsTotalRow).CurrentAmount);

            // The cash account's trace lists the two current-run lines (role 1) first, then the
            // first-month line (role 2).
            Assert.Equal(2, FinancialReportingDisclosureDAL.SelectNoteTrace(cashNote, 2).Count);
            List<FinancialDisclosureTraceModel> cashTrace = FinancialReportingDisclosureDAL.SelectNoteScheduleTrace(cashNote, y.Cash, 10);
            Assert.Equal(new[] { 1, 1, 2 }, cashTrace.Select(t => t.PeriodRoleCode));

            // Of four trace rows (three current, one comparative), the page asked for with 0, 2
            // and 3 holds a single row. Filtering on till with 1, 1 and 10 leaves only the till
            // voucher.
            FinancialDisclosureTracePageModel page = FinancialReportingDisclosureDAL.SelectNoteTracePage(cashNote, null, 0, 2, 3);
            Assert.Equal(4, page.AllRows);
            Assert.Equal(3, page.CurrentRows);
            Assert.Equal(1, page.ComparativeRows);
            Assert.Single(page.Rows);
            FinancialDisclosureTracePageModel tillPage = FinancialReportingDisclosureDAL.SelectNoteTracePage(cashNote, till, 1, 1, 10);
            Assert.Equal(1, tillPage.FilteredRows);
            Assert.Equal("1403/03/15", tillPage.Rows.Single().SanadDate);

            // A snapshot freezes the note's schedule with the statement lines that carry it.
            FinancialPresentationSnapshotModel snapshot = FinancialReportingCalculationDAL.CreatePresentationSnapshot(year.ReportingRunID, january.ReportingRunID, profile, 1, null);
            // The frozen schedule has three rows: cash, till and the total. The total is 350
            // current against 100 comparative. FS.SFP.A.CASH, the statement line behind the note,
            // changes by 250 = 350 - 100.
            Assert.Equal(3, FinancialReportingPrintDAL.SelectDisclosureNotes(snapshot.PresentationSnapshotID).Single(n => n.DisclosureCode == "N-CASH").ScheduleRowCount);
            FinancialPresentationPrintDisclosureScheduleRowModel total = FinancialReportingPrintDAL.SelectDisclosureSchedule(snapshot.PresentationSnapshotID, "N-CASH").Last();
            Assert.True(total.IsTotalRow);
            Assert.Equal(350, total.CurrentAmount);
            Assert.Equal(100, total.ComparativeAmount);
            FinancialPresentationPrintDisclosureScheduleRowModel line = FinancialReportingPrintDAL.SelectDisclosureStatementLines(snapshot.PresentationSnapshotID, "N-CASH").Single();
            Assert.Equal("FS.SFP.A.CASH", line.RowKey);
            Assert.Equal(250, line.ChangeAmount);
        }

        [Fact]
        public void Related_party_note_summarises_and_pages_the_party_lines_of_both_periods()
        {
            var y = MappedYear();
            Guid profile = new Guid("F8000000-0000-0000-0000-000000000501");
            string code = Guid.NewGuid().ToString("N").Substring(0, 12);
            Guid group = DetailGroupData.Insert("FR group " + code, "1", "999", "", 2, Guid.Empty);
            Guid party = SubDetailGroupDAL.Insert(group, "Party " + code, "", "1", code, 0, Guid.Empty);
            // The display name given here is what the summary returns as PartyName.
            FinancialReportingDisclosureDAL.SaveRelatedParty(party, "Director", "Mr. Party", null, true);
            Guid partyID = FinancialReportingDisclosureDAL.SelectRelatedPartyCandidates(code).Single().RelatedPartyID.Value;

            // The month-1 debit of 300 falls in the comparative run. The 200 debit and 600 credit
            // fall in the current run (months 2 to 12).
            Voucher(y.Year, "1403/01/10", y.PayMoin, y.Cash, 300, debitSubDetail: party);
            FinancialCalculationResultModel january = FinancialReportingCalculationDAL.CalculateCore(y.Year, "1403/01/01", "1403/01/31");
            Voucher(y.Year, "1403/03/01", y.PayMoin, y.Cash, 200, debitSubDetail: party);
            Voucher(y.Year, "1403/04/01", y.Cash, y.PayMoin, 600, creditSubDetail: party);
            FinancialCalculationResultModel rest = FinancialReportingCalculationDAL.CalculateCore(y.Year, "1403/02/01", "1403/12/29");
            FinancialDisclosurePackageModel package = FinancialReportingDisclosureDAL.EnsurePackage(rest.ReportingRunID, january.ReportingRunID, profile, false);
            Guid note = FinancialReportingDisclosureDAL.SelectNotes(package.DisclosurePackageID)[0].DisclosurePackageNoteID;

            // Opening 300 and closing -100 = 300 + 200 - 600, shown as a payable of 100. The
            // comparative receivable is 300.
            FinancialRelatedPartySummaryRowModel row = FinancialReportingDisclosureDAL.SelectRelatedPartySummary(note).Single(r => r.RelatedPartyID == partyID);
            Assert.Equal("Mr. Party", row.PartyName);
            Assert.Equal(300, row.CurrentOpeningBalance);
            Assert.Equal(-100, row.CurrentClosingBalance);
            Assert.Equal(100, row.CurrentPayable);
            Assert.Equal(300, row.ComparativeReceivable);

            // The party's detail has three lines: two current, then one comparative. The credit
            // nets to -600. Asking with 2 leaves the one comparative row.
            FinancialRelatedPartyDetailPageModel page = FinancialReportingDisclosureDAL.SelectRelatedPartyDetailPage(note, partyID, 0, 1, 10);
            Assert.Equal(3, page.FilteredRows);
            Assert.Equal(new[] { 1, 1, 2 }, page.Rows.Select(r => (int)r.PeriodRoleCode));
            Assert.Equal(-600, page.Rows[1].NetAmount);
            Assert.Equal(1, FinancialReportingDisclosureDAL.SelectRelatedPartyDetailPage(note, partyID, 2, 1, 10).FilteredRows);
        }

        /// <summary>
        /// Writes the warehouse row by direct SQL. Name and code come from the argument.
        /// </summary>
        static Guid Warehouse(string code)
        {
            Guid id = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO tblInv (GInvID, InvName, InvCode) VALUES (@ID, @Name, @Code)",
                ("@ID", id), ("@Name", "Store " + code), ("@Code", code));
            return id;
        }

        /// <summary>
        /// Writes the goods row by direct SQL with unit kg and the given kind. The inventory note
        /// groups its rows by this kind.
        /// </summary>
        static Guid Goods(string code, int kalaType)
        {
            Guid id = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO tblKala (GKalaID, KalaNo, KalaName, Vahed1, InvKalaTypeID, GroupName) VALUES (@ID, @No, @Name, N'kg', @Type, N'FR')",
                ("@ID", id), ("@No", code), ("@Name", "Goods " + code), ("@Type", kalaType));
            return id;
        }

        /// <summary>A stock receipt (positive quantity) or issue (negative) of one goods line.</summary>
        static void Stock(int year, string date, Guid warehouse, Guid goods, decimal quantity, decimal amount)
        {
            Guid id = Guid.NewGuid();
            // Receipts and issues go to separate header and item tables. An issue's item stores
            // the quantity negated back to positive and the amount as passed. The financial year
            // is stored on the header, and the last test shows inventory filtering on it.
            if (quantity > 0)
            {
                StandInFixture.Execute("INSERT INTO tblReceiptStock (GReceiptStockID, ReceiptStockDate, GInvID, FinancialYear) VALUES (@ID, @Date, @Inv, @Year)",
                    ("@ID", id), ("@Date", date), ("@Inv", warehouse), ("@Year", year));
                StandInFixture.Execute("INSERT INTO tblReceiptStockItems (GReceiptStockID, GKalaID, Quantity, Amount) VALUES (@ID, @Kala, @Qty, @Amount)",
                    ("@ID", id), ("@Kala", goods), ("@Qty", quantity), ("@Amount", amount));
            }
            else
            {
                StandInFixture.Execute("INSERT INTO tblOrderStock (GOrderStockID, OrderStockDate, GInvID, FinancialYear) VALUES (@ID, @Date, @Inv, @Year)",
                    ("@ID", id), ("@Date", date), ("@Inv", warehouse), ("@Year", year));
                StandInFixture.Execute("INSERT INTO tblOrderStockItems (GOrderStockID, GKalaID, Quantity, Amount) VALUES (@ID, @Kala, @Qty, @Amount)",
                    ("@ID", id), ("@Kala", goods), ("@Qty", -quantity), ("@Amount", amount));
            }
        }

        /// <summary>A note (the inventory note unless named) of a package over a run from @from to the year's end and the January run.</summary>
        static (Guid Note, Guid Run, Guid January) NoteOfYearAndJanuary(int year, string from = "1403/01/01", string code = "N-INV")
        {
            // The comparative run always covers month 1. The current run runs from the from
            // argument to the year end.
            FinancialCalculationResultModel january = FinancialReportingCalculationDAL.CalculateCore(year, "1403/01/01", "1403/01/31");
            FinancialCalculationResultModel rest = FinancialReportingCalculationDAL.CalculateCore(year, from, "1403/12/29");
            // The package takes the current run, the first-month run as comparative, and the
            // profile id the other tests use.
            FinancialDisclosurePackageModel package = FinancialReportingDisclosureDAL.EnsurePackage(rest.ReportingRunID, january.ReportingRunID,
                new Guid("F8000000-0000-0000-0000-000000000501"), false);
            return (FinancialReportingDisclosureDAL.SelectNotes(package.DisclosurePackageID).Single(n => n.DisclosureCode == code).DisclosurePackageNoteID,
                    rest.ReportingRunID, january.ReportingRunID);
        }

        [Fact]
        public void Inventory_note_sums_stock_positions_by_kind_of_goods_at_each_period_end()
        {
            var y = MappedYear();
            string code = Guid.NewGuid().ToString("N").Substring(0, 10);
            Guid w1 = Warehouse("1" + code), w2 = Warehouse("2" + code);
            Guid raw = Goods("A" + code, 1), made = Goods("B" + code, 3);
            Stock(y.Year, "1403/01/10", w1, raw, 10, 1000);
            Stock(y.Year, "1403/02/10", w1, raw, -4, 400);
            Stock(y.Year, "1403/03/01", w2, made, 5, 500);
            Stock(y.Year, "1403/03/05", w1, made, -2, 200);
            Guid note = NoteOfYearAndJanuary(y.Year).Note;

            // Raw goods: 10 in for 1000, then 4 out for 400, so 600 now against 1000 at the end of
            // month 1, a change of -400. Made goods: 5 in at w2 (500) and 2 out at w1 (200), so
            // 300 over 2 warehouses, with w1 negative. The total is 900 = 600 + 300, over 2 items
            // and 3 positions. At the end of month 1 there is only the raw position at w1.
            List<FinancialInventorySummaryRowModel> summary = FinancialReportingDisclosureDAL.SelectInventorySummary(note);
            FinancialInventorySummaryRowModel rawRow = summary.Single(r => r.InvKalaTypeID == 1);
            Assert.Equal(600, rawRow.CurrentAmount);
            Assert.Equal(1000, rawRow.ComparativeAmount);
            Assert.Equal(-400, rawRow.ChangeAmount);
            FinancialInventorySummaryRowModel madeRow = summary.Single(r => r.InvKalaTypeID == 3);
            Assert.Equal(300, madeRow.CurrentAmount);
            Assert.Equal(2, madeRow.CurrentWarehouseCount);
            Assert.Equal(1, madeRow.CurrentNegativePositionCount);
            Assert.Equal(0, madeRow.ComparativePositionCount);
            FinancialInventorySummaryRowModel total = summary.Last();
            Assert.True(total.IsTotalRow);
            Assert.Null(total.InvKalaTypeID);
            Assert.Equal(900, total.CurrentAmount);
            Assert.Equal(2, total.CurrentItemCount);
            Assert.Equal(3, total.CurrentPositionCount);
            Assert.Equal(1, total.ComparativePositionCount);
        }

        [Fact]
        public void Inventory_note_pages_the_positions_by_kind_and_period()
        {
            var y = MappedYear();
            string code = Guid.NewGuid().ToString("N").Substring(0, 10);
            Guid w1 = Warehouse("1" + code), w2 = Warehouse("2" + code);
            Guid raw = Goods("A" + code, 1), made = Goods("B" + code, 3);
            Stock(y.Year, "1403/01/10", w1, raw, 10, 1000);
            Stock(y.Year, "1403/02/10", w1, raw, -10, 1000);   // used up: no position left
            Stock(y.Year, "1403/03/01", w2, made, 5, 500);
            Stock(y.Year, "1403/03/05", w1, made, -2, 200);
            Stock(y.Year, "1403/03/09", w2, made, -1, 100);
            Guid note = NoteOfYearAndJanuary(y.Year).Note;

            // Three positions exist in all: two current made-goods positions and one comparative
            // raw position. Two of them match the call with 3, 1 and page 1 of size 1, and the
            // first page holds w1's -2.
            FinancialInventoryDetailPageModel page = FinancialReportingDisclosureDAL.SelectInventoryDetailPage(note, 3, 1, 1, 1);
            Assert.Equal(3, page.AllRows);
            Assert.Equal(2, page.CurrentRows);
            Assert.Equal(1, page.ComparativeRows);
            Assert.Equal(2, page.FilteredRows);
            FinancialInventoryDetailRowModel first = page.Rows.Single();
            Assert.Equal("1" + code, first.InvCode);
            Assert.Equal(-2, first.ClosingQuantity);
            Assert.Equal("kg", first.UnitName);
            // Page 2 holds w2: 5 - 1 = 4, worth 400 = 500 - 100, from two movements, the later
            // being the issue. Asked with null and 2, the one row is raw's 1000.
            FinancialInventoryDetailRowModel second = FinancialReportingDisclosureDAL.SelectInventoryDetailPage(note, 3, 1, 2, 1).Rows.Single();
            Assert.Equal(4, second.ClosingQuantity);
            Assert.Equal(400, second.ClosingValue);
            Assert.Equal("1403/03/09", second.LastMovementDate);
            Assert.Equal(2, second.MovementCount);
            FinancialInventoryDetailRowModel january = FinancialReportingDisclosureDAL.SelectInventoryDetailPage(note, null, 2, 1, 10).Rows.Single();
            Assert.Equal(raw, january.GKalaID);
            Assert.Equal(1000, january.ClosingValue);
        }

        /// <summary>
        /// A year that maps a fixed asset's cost and accumulated-depreciation accounts to the
        /// fixed-asset line, and that line's note; the asset (of a new kind) is bought for 1000 and depreciated by 100 in
        /// January, then depreciated by 50, added to by 300 and partly disposed of for 200.
        /// </summary>
        static ((Guid Note, Guid Run, Guid January) Package, Guid Kind, Guid Asset, string Code) AssetYear()
        {
            var y = MappedYear();
            string code = Guid.NewGuid().ToString("N").Substring(0, 10);
            FinancialMappingSetModel draft = FinancialReportingMappingCommandDAL.EnsureEditableMappingSet(y.Year, CurrentVersion, null);
            Guid cost = Account(), dep = Account();
            // The cost and depreciation accounts both go to the PPE line, so the line carries cost
            // less depreciation.
            Map(draft.MappingSetID, cost, "FS.SFP.A.PPE");
            Map(draft.MappingSetID, dep, "FS.SFP.A.PPE");
            Guid group = DetailGroupData.Insert("FR assets " + code, "1", "999", "", 2, Guid.Empty);
            Guid detail = SubDetailGroupDAL.Insert(group, "Asset " + code, "", "1", code, 0, Guid.Empty);
            Guid kind = Guid.NewGuid(), asset = Guid.NewGuid();
            // The kind row names the depreciation account. The asset row carries acquisition and
            // disposal dates and the sub-detail that the vouchers below also carry.
            StandInFixture.Execute("INSERT INTO tblChattelsKind (GChattelsKindID, ChattelsKindName, GDepreciationAccID) VALUES (@ID, @Name, @Dep)",
                ("@ID", kind), ("@Name", "Kind " + code), ("@Dep", dep));
            StandInFixture.Execute("INSERT INTO tblChattels (GChattelsID, GChattelsKindID, ChattelsNo, PlaqueNo, ChattelsName, AcquisitionDate, DisposalDate, GSubDetailID) " +
                "VALUES (@ID, @Kind, @No, N'P1', N'Truck', N'1403/01/05', N'1403/05/01', @Detail)",
                ("@ID", asset), ("@Kind", kind), ("@No", code), ("@Detail", detail));

            Voucher(y.Year, "1403/01/05", cost, y.Capital, 1000, debitSubDetail: detail);
            Voucher(y.Year, "1403/01/20", y.Expense, dep, 100, creditSubDetail: detail);
            Voucher(y.Year, "1403/02/10", y.Expense, dep, 50, creditSubDetail: detail);
            Voucher(y.Year, "1403/03/01", cost, y.Capital, 300, debitSubDetail: detail);
            Voucher(y.Year, "1403/05/01", y.Cash, cost, 200, creditSubDetail: detail);
            // The note's current run starts in month 2, and month 1 is the comparative.
            return (NoteOfYearAndJanuary(y.Year, "1403/02/01", "N-PPE"), kind, asset, code);
        }

        [Fact]
        public void Fixed_asset_note_moves_each_kind_from_opening_to_closing_net()
        {
            var a = AssetYear();
            // Comparative: 0 opening + 1000 additions - 100 depreciation = 900 closing. Current:
            // 900 opening + 300 - 50 - 200 = 950, with one disposal. The total row repeats 950.
            List<FinancialPpeSummaryRowModel> summary = FinancialReportingDisclosureDAL.SelectPpeSummary(a.Package.Note);
            FinancialPpeSummaryRowModel row = summary.Single(r => r.GChattelsKindID == a.Kind);
            Assert.Equal(900, row.CurrentOpeningNet);
            Assert.Equal(300, row.CurrentAdditions);
            Assert.Equal(50, row.CurrentDepreciation);
            Assert.Equal(200, row.CurrentDisposals);
            Assert.Equal(950, row.CurrentClosingNet);
            Assert.Equal(0, row.ComparativeOpeningNet);
            Assert.Equal(1000, row.ComparativeAdditions);
            Assert.Equal(900, row.ComparativeClosingNet);
            Assert.Equal(1, row.CurrentDisposalCount);
            Assert.Equal(0, row.ComparativeDisposalCount);
            Assert.True(summary.Last().IsTotalRow);
            Assert.Equal(950, summary.Last().CurrentClosingNet);
        }

        [Fact]
        public void Fixed_asset_note_pages_each_asset_per_period_with_gross_depreciation_and_status()
        {
            var a = AssetYear();
            // There is one row per period for the asset, with the current row first. Gross is 1100
            // = 1000 + 300 - 200, accumulated depreciation 150 = 100 + 50, and net 950.
            FinancialPpeDetailPageModel page = FinancialReportingDisclosureDAL.SelectPpeDetailPage(a.Package.Note, a.Kind, 0, 1, 10);
            Assert.Equal(2, page.AllRows);
            Assert.Equal(1, page.CurrentRows);
            Assert.Equal(2, page.FilteredRows);
            FinancialPpeDetailRowModel current = page.Rows[0], january = page.Rows[1];
            Assert.Equal(a.Asset, current.GChattelsID);
            Assert.Equal(a.Code, current.ChattelsNo);
            Assert.Equal(1100, current.ClosingGross);
            Assert.Equal(150, current.ClosingAccumDep);
            Assert.Equal(950, current.ClosingNet);
            // Asked with 2, only the comparative row is left. An unknown kind gives no rows.
            Assert.NotEqual(current.StatusTitle, january.StatusTitle);   // disposed of in 1403/05, after January
            Assert.Equal(100, january.Depreciation);
            Assert.Single(FinancialReportingDisclosureDAL.SelectPpeDetailPage(a.Package.Note, a.Kind, 2, 1, 10).Rows);
            Assert.Empty(FinancialReportingDisclosureDAL.SelectPpeDetailPage(a.Package.Note, Guid.NewGuid(), 0, 1, 10).Rows);
        }

        [Fact]
        public void Snapshot_freezes_the_fixed_asset_schedule_for_print()
        {
            var a = AssetYear();
            FinancialPresentationSnapshotModel snapshot = FinancialReportingCalculationDAL.CreatePresentationSnapshot(a.Package.Run, a.Package.January,
                new Guid("F8000000-0000-0000-0000-000000000501"), 1, null);
            List<FinancialPresentationPrintPPERowModel> schedule = FinancialReportingPrintDAL.SelectPPESchedule(snapshot.PresentationSnapshotID);
            FinancialPresentationPrintPPERowModel row = schedule.Single(r => r.GChattelsKindID == a.Kind);
            // The frozen schedule keeps the same 950 and 900.
            Assert.Equal(950, row.CurrentClosingNet);
            Assert.Equal(900, row.ComparativeClosingNet);
            Assert.True(schedule.Last().IsTotalRow);
        }

        [Fact]
        public void Snapshot_freezes_the_inventory_schedule_as_it_stood()
        {
            var y = MappedYear();
            string code = Guid.NewGuid().ToString("N").Substring(0, 10);
            // Goods of kind 4 in a new warehouse, received 5 for 500.
            Guid w = Warehouse(code), goods = Goods(code, 4);
            Stock(y.Year, "1403/03/01", w, goods, 5, 500);
            var p = NoteOfYearAndJanuary(y.Year);
            // The snapshot has no comparative run, so its comparative stays null even though the
            // package has one.
            FinancialPresentationSnapshotModel snapshot = FinancialReportingCalculationDAL.CreatePresentationSnapshot(p.Run, null,
                new Guid("F8000000-0000-0000-0000-000000000501"), 1, null);
            Stock(y.Year, "1403/03/02", w, goods, -1, 100);   // after the snapshot

            // The printed schedule has the kind-4 row and the total, with 500 as at the snapshot.
            // The live summary already shows 400 = 500 - 100 after the later issue.
            List<FinancialInventorySummaryRowModel> schedule = FinancialReportingPrintDAL.SelectInventorySchedule(snapshot.PresentationSnapshotID);
            Assert.Equal(new int?[] { 4, null }, schedule.Select(r => r.InvKalaTypeID));
            Assert.Equal(500, schedule[0].CurrentAmount);
            Assert.Null(schedule[0].ComparativeAmount);
            Assert.Equal(400, FinancialReportingDisclosureDAL.SelectInventorySummary(p.Note)[0].CurrentAmount);
        }

        [Fact]
        public void Inventory_counts_only_the_run_year_up_to_each_period_end_and_puts_goods_without_a_kind_under_other()
        {
            var y = MappedYear();
            string code = Guid.NewGuid().ToString("N").Substring(0, 10);
            Guid w = Warehouse(code), goods = Goods(code, 2);
            Guid untyped = Guid.NewGuid();
            // This goods row has no kind, unit or group.
            StandInFixture.Execute("INSERT INTO tblKala (GKalaID, KalaNo, KalaName) VALUES (@ID, @No, N'loose')", ("@ID", untyped), ("@No", "U" + code));
            Stock(y.Year, "1403/01/10", w, goods, 5, 500);
            Stock(-y.Year, "1403/01/10", w, goods, 7, 700);       // another year (one no test uses)
            Stock(y.Year, "1403/02/10", w, untyped, 1, 30);        // after January
            var p = NoteOfYearAndJanuary(y.Year);

            List<FinancialInventorySummaryRowModel> summary = FinancialReportingDisclosureDAL.SelectInventorySummary(p.Note);
            // Goods without a kind are reported under kind 0, ahead of kind 2 and the total. Their
            // 30 comes after month 1, so the comparative is 0; it is not null because the package
            // has a comparative run. Kind 2 shows 500 at the end of month 1. The total is 530 =
            // 500 + 30, and the 700 of the other year is left out.
            Assert.Equal(new int?[] { 0, 2, null }, summary.Select(r => r.InvKalaTypeID));
            Assert.Equal(30, summary[0].CurrentAmount);
            Assert.Equal(0, summary[0].ComparativeAmount);
            Assert.Equal(500, summary[1].ComparativeAmount);
            Assert.Equal(530, summary[2].CurrentAmount);
        }
}
}
