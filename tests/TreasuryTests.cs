/*
 * Integration tests that run the area-6 data-access classes against the database that
 * StandInFixture starts once for the "db" collection and shares with every class in it. Each test
 * first seeds, through StandInFixture.Execute, the rows that no area-6 method writes: users,
 * vouchers, accounts, sub-details, cash boxes and bank accounts. It then calls the DAL's insert,
 * select, update and delete methods in order and asserts the joined names, derived numbers and
 * report sums that come back. Rows stay in the database from one test to the next, so each test
 * keys its data by fresh Guids, Unique codes or a random financial year, and uses Single, Contains
 * or filters on those keys.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using JalnovoAccModel;
using Xunit;
using static CaldaNia.Tests.StandInFixture;

namespace CaldaNia.Tests
{
    /// <summary>Area 6: petty cash, treasury automation, promissory notes, card readers, budget, LC, reasons.</summary>
    [Collection("db")]
    public class TreasuryTests
    {
        /// <summary>An account and a sub-detail (detail ledger row) that no area-6 DAL method writes.</summary>
        private static (Guid Acc, Guid Sdtl) AccountAndSubDetail(string accCode, string sdtlCode)
        {
            // Both ids are new on every call, so a test that calls this helper several times gets
            // distinct accounts and sub-details to use as its level-4, 5 and 6 details.
            Guid acc = Guid.NewGuid(), sdtl = Guid.NewGuid();
            // One batch inserts the account and the sub-detail. The sub-detail's group comes from
            // Group(), which runs first when the tuple is built, so each call also adds one detail
            // group row.
            StandInFixture.Execute(@"INSERT INTO tblCoding (AccLevel, Status, GAccID, AccCode, AccName) VALUES (N'3', N'1', @Acc, @AccCode, N'Petty cash')
INSERT INTO tblSubDetailGroup (GSubDetailID, GDetailID, SubDetailCode, SubDetailName) VALUES (@Sdtl, @Group, @SdtlCode, N'Holder')",
                ("@Acc", acc), ("@AccCode", accCode), ("@Sdtl", sdtl), ("@Group", Group()), ("@SdtlCode", sdtlCode));
            // Callers pass Unique codes, so a later AccCode or SubDetailCode assertion can match
            // only these rows.
            return (acc, sdtl);
        }

        /// <summary>A detail group, which a sub-detail belongs to.</summary>
        private static Guid Group()
        {
            Guid group = Guid.NewGuid();
            // The group row holds only an id and a name; it exists so the sub-detail has a
            // GDetailID to point at.
            StandInFixture.Execute("INSERT INTO tblDetailGroup (GDetailID, DetailName) VALUES (@Group, N'Group')", ("@Group", group));
            return group;
        }

        /// <summary>
        /// The same connection string the DAL uses. Passing it to an InsertInOtherDB method makes
        /// the "other" database this one, so a test can insert a copy twice and read back which
        /// version is stored.
        /// </summary>
        private static string SqlCom => ConfigurationManager.ConnectionStrings["SQLCOM"].ConnectionString;

        /// <summary>An expense sheet of a fund with every text set (a null string is not sent).</summary>
        private static TankhahCostModel Sheet(Guid gTankhahID, string no)
        {
            // TankhahCostNo is the caller's number and FinancialYear is fixed, which the listing
            // test relies on when it filters by year. CreateDate is the date the report test uses
            // for both ends of its range. LastUpdatedDate and OkDate are empty strings, not null,
            // so every text parameter has a value.
            return new TankhahCostModel
            {
                GTankhahID = gTankhahID, TankhahCostNo = no, FinancialYear = 1403, TankhahDesc = "Sheet " + no, FromDate = "1403/01/01", ToDate = "1403/01/31",
                CreateDate = "1403/02/01", CreatedDate = "1403/02/01", LastUpdatedDate = "", OkDate = ""
            };
        }

        // ---------- TanKhahDAL ----------

        [Fact]
        public void Tankhah_insert_select_update_delete()
        {
            // Unique codes keep the AccCode and TafzilCode assertions from matching another test's
            // account.
            string accCode = Unique("A"), sdtlCode = Unique("S"), name = Unique("Fund ");
            var (acc, sdtl) = AccountAndSubDetail(accCode, sdtlCode);
            Guid company = Guid.NewGuid();
            // The arguments are the name, the first price, the account, the level-4 sub-detail,
            // the level-5 and level-6 sub-details (empty here) and the company. Insert returns the
            // new fund's id.
            Guid id = TanKhahDAL.Insert(name, 1500.25m, acc, sdtl, Guid.Empty, Guid.Empty, company);

            // Select joins the account and the sub-detail, so AccCode and TafzilCode are the
            // Unique codes given above. An empty level-5 id comes back as Guid.Empty.
            TanKhahModel fund = TanKhahDAL.Select(id);
            Assert.Equal(1500.25m, fund.FirstPrice);
            Assert.Equal(accCode, fund.AccCode);
            Assert.Equal(sdtlCode, fund.TafzilCode);
            Assert.Equal(Guid.Empty, fund.GTafzilID5);
            // The company is read back through SelectNew; the Select model is not checked for it.
            Assert.Equal(company, TanKhahDAL.SelectNew(id).GCompanyID);
            Assert.Contains(TanKhahDAL.SelectAll(), t => t.GTankhahID == id);

            // The update clears the level-4 sub-detail by passing Guid.Empty.
            TanKhahDAL.Update(id, name + "2", 10m, acc, Guid.Empty, Guid.Empty, Guid.Empty);
            fund = TanKhahDAL.Select(id);
            Assert.Equal(name + "2", fund.TankhahName);
            // With no sub-detail left to join, TafzilCode reads as string.Empty, not null.
            Assert.Equal(Guid.Empty, fund.GTafzilID);
            Assert.Equal(string.Empty, fund.TafzilCode);

            TanKhahDAL.Delete(id);
            // Once the row is gone, Select returns null rather than an empty model.
            Assert.Null(TanKhahDAL.Select(id));
        }

        [Fact]
        public void Tankhah_duplicate_account_and_use_by_expense_sheets()
        {
            var (acc, sdtl) = AccountAndSubDetail(Unique("A"), Unique("S"));
            // Three different sub-details, used as the fund's level-4, 5 and 6 details.
            Guid sdtl5 = AccountAndSubDetail(Unique("A"), Unique("S")).Sdtl, sdtl6 = AccountAndSubDetail(Unique("A"), Unique("S")).Sdtl;
            Guid id = TanKhahDAL.Insert(Unique("Fund "), 0m, acc, sdtl, sdtl5, sdtl6, Guid.Empty);

            // A new fund id with the same account and all three details as the stored fund.
            TanKhahModel other = new TanKhahModel { GTankhahID = Guid.NewGuid(), GAccID = acc, GTafzilID = sdtl, GTafzilID5 = sdtl5, GTafzilID6 = sdtl6 };
            // DuplicateCode is true when another fund already has this account and detail set.
            Assert.True(TanKhahDAL.DuplicateCode(other));
            // The stored fund itself is not its own duplicate: its own id is left out of the
            // match.
            Assert.False(TanKhahDAL.DuplicateCode(TanKhahDAL.Select(id)));
            // Changing only the level-6 detail makes the set differ, so DuplicateCode turns false;
            // the level-6 detail takes part in the match.
            other.GTafzilID6 = Guid.NewGuid();
            Assert.False(TanKhahDAL.DuplicateCode(other));
            // Funds without level-5/6 details, as inserted and as updated.
            Guid plain = TanKhahDAL.Insert(Unique("Fund "), 0m, acc, sdtl, Guid.Empty, Guid.Empty, Guid.Empty);
            // Account plus level-4 detail with empty level 5 and 6. This matches the fund named
            // plain, not the first fund, whose level-5 and 6 details are set.
            TanKhahModel same = new TanKhahModel { GTankhahID = Guid.NewGuid(), GAccID = acc, GTafzilID = sdtl };
            Assert.True(TanKhahDAL.DuplicateCode(same));
            // Update stores a different level-4 detail on plain; the next check shows the updated
            // row still counts as a fund with empty level 5 and 6.
            TanKhahDAL.Update(plain, Unique("Fund "), 0m, acc, sdtl5, Guid.Empty, Guid.Empty);
            same.GTafzilID = sdtl5;
            Assert.True(TanKhahDAL.DuplicateCode(same));

            // SelectByGTankhahID answers whether any expense sheet uses the fund. It is false here
            // and turns true once one sheet points at it.
            Assert.False(TanKhahDAL.SelectByGTankhahID(id));
            TankhahCostDAL.Insert(Sheet(id, "1"));
            Assert.True(TanKhahDAL.SelectByGTankhahID(id));
        }

        [Fact]
        public void Tankhah_copy_to_other_database_inserts_once()
        {
            // The fund carries its own id, so InsertInOtherDB writes that id instead of generating
            // one.
            TanKhahModel fund = new TanKhahModel { GTankhahID = Guid.NewGuid(), TankhahName = Unique("Fund "), FirstPrice = 7m, GCompanyID = Guid.NewGuid() };
            TanKhahDAL.InsertInOtherDB(fund, SqlCom);
            fund.TankhahName = "changed";
            // The second copy has the same id and a new name.
            TanKhahDAL.InsertInOtherDB(fund, SqlCom);
            TanKhahModel copy = TanKhahDAL.SelectNew(fund.GTankhahID);
            // The stored name is still the first one, so a copy whose id is already present is
            // skipped, not written over.
            Assert.NotEqual("changed", copy.TankhahName);
            Assert.Equal(fund.GCompanyID, copy.GCompanyID);
        }

        // ---------- TankhahCostDAL ----------

        [Fact]
        public void Tankhah_cost_insert_select_update_voucher_and_delete_with_lines()
        {
            // A fund with every account field empty, used only as the parent of the sheets.
            Guid fund = TanKhahDAL.Insert(Unique("Fund "), 0m, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty);
            Guid user = Guid.NewGuid(), sanad = Guid.NewGuid();
            // The user and the voucher give CreatedByName, OkName and SanadNo something to join
            // to; voucher number 77 is checked later as the string "77".
            StandInFixture.Execute(@"INSERT INTO TUA_User (GuCode, uName) VALUES (@User, N'Clerk')
INSERT INTO tblSanad (GSanadID, SanadNo) VALUES (@Sanad, 77)", ("@User", user), ("@Sanad", sanad));

            TankhahCostModel sheet = Sheet(fund, "12");
            sheet.CreatedBy = user;
            sheet.IsLegal = true;
            sheet.Atf = 3;
            // The new id is written back onto the model so that Update and the later calls target
            // this row.
            sheet.GTankhahCostID = TankhahCostDAL.Insert(sheet);

            TankhahCostModel stored = TankhahCostDAL.Select(sheet.GTankhahCostID);
            // The creator's name is joined from the user row.
            Assert.Equal("Clerk", stored.CreatedByName);
            // Select also fills a nested fund model.
            Assert.Equal(fund, stored.Tankhah.GTankhahID);
            Assert.True(stored.IsLegal);
            // OkBy was never set, so it reads back as Guid.Empty.
            Assert.Equal(Guid.Empty, stored.OkBy);
            // SelectByID returns only the sheet number as a string; an unknown id gives "" rather
            // than null.
            Assert.Equal("12", TankhahCostDAL.SelectByID(sheet.GTankhahCostID));
            Assert.Equal("", TankhahCostDAL.SelectByID(Guid.NewGuid()));

            sheet.OkBy = user;
            sheet.TankhahDesc = "approved";
            // Update writes OkBy as well as the description, and OkName then resolves to the same
            // user.
            TankhahCostDAL.Update(sheet);
            stored = TankhahCostDAL.Select(sheet.GTankhahCostID);
            Assert.Equal("Clerk", stored.OkName);
            Assert.Equal("approved", stored.TankhahDesc);

            // UpdateSanadID links the voucher, and SanadNo comes back as the voucher's number in
            // text form.
            TankhahCostDAL.UpdateSanadID(sheet.GTankhahCostID, sanad);
            Assert.Equal("77", TankhahCostDAL.Select(sheet.GTankhahCostID).SanadNo);

            // One line is added before Delete so the next check can show that deleting the sheet
            // also removes its lines.
            TankhahCostDetailDAL.Insert(Line(sheet.GTankhahCostID, 5m));
            TankhahCostDAL.Delete(sheet.GTankhahCostID);
            Assert.Null(TankhahCostDAL.Select(sheet.GTankhahCostID));
            Assert.Empty(TankhahCostDetailDAL.SelectByTankhahCostId(sheet.GTankhahCostID));

            Guid other = TankhahCostDAL.Insert(Sheet(fund, "13"));
            // DeleteByTankhahCostID also removes the sheet row.
            TankhahCostDAL.DeleteByTankhahCostID(other);
            Assert.Null(TankhahCostDAL.Select(other));
        }

        [Fact]
        public void Tankhah_cost_list_shows_sheets_of_child_users_and_of_no_user()
        {
            Guid fund = TanKhahDAL.Insert(Unique("Fund "), 0m, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty);
            // Only child is linked to parent below; stranger has no link.
            Guid parent = Guid.NewGuid(), child = Guid.NewGuid(), stranger = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO TUA_ChildUser (ParentGuCode, GuCode, CanView) VALUES (@Parent, @Child, 1)", ("@Parent", parent), ("@Child", child));
            // Four sheets of one fund: one by the child, one by the stranger, one with no creator
            // (CreatedBy left at Guid.Empty) and one by the child in another year.
            TankhahCostModel byChild = Sheet(fund, "21"), byStranger = Sheet(fund, "22"), byNobody = Sheet(fund, "23"), otherYear = Sheet(fund, "24");
            byChild.CreatedBy = child;
            byStranger.CreatedBy = stranger;
            otherYear.FinancialYear = 1402;
            otherYear.CreatedBy = child;
            foreach (TankhahCostModel s in new[] { byChild, byStranger, byNobody, otherYear }) TankhahCostDAL.Insert(s);

            // Filtering by this fund leaves out sheets that other tests inserted in the same year.
            List<string> listed = TankhahCostDAL.SelectAll(1403, parent).Where(s => s.GTankhahID == fund).Select(s => s.TankhahCostNo).ToList();
            // The list holds the sheet with no creator and the child's sheet of the asked year, in
            // that order, and drops the stranger's sheet and the other year's sheet.
            Assert.Equal(new[] { "23", "21" }, listed);

            // JalnovoDpa also drops sheets with a line whose sub-detail the user may not see.
            DPA.CommonLibrary.Aplus system = DPA.CommonLibrary.AHelper.SystemType;
            // SystemType is static and shared by every test, so the finally block puts back the
            // value read above even when the assertion fails.
            try
            {
                DPA.CommonLibrary.AHelper.SystemType = DPA.CommonLibrary.Aplus.JalnovoDpa;
                // Under JalnovoDpa the same two sheets are still listed, because neither has a
                // line with a sub-detail to hide.
                Assert.Equal(2, TankhahCostDAL.SelectAll(1403, parent).Count(s => s.GTankhahID == fund));
            }
            finally
            {
                DPA.CommonLibrary.AHelper.SystemType = system;
            }
        }

        [Fact]
        public void Tankhah_cost_next_number_and_atf_follow_the_largest()
        {
            Guid fund = TanKhahDAL.Insert(Unique("Fund "), 0m, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty);
            // A zero-padded number with six characters, together with an atf of 9.
            TankhahCostModel sheet = Sheet(fund, "000041");
            sheet.Atf = 9;
            TankhahCostDAL.Insert(sheet);
            // The next number is at least one more than 41. It is checked with >= because sheets
            // from other tests may hold larger numbers.
            Assert.True(long.Parse(TankhahCostDAL.MaxTankhahCostNo()) >= 42);
            // The next number keeps six characters, zero-padded like the stored one.
            Assert.Equal(6, TankhahCostDAL.MaxTankhahCostNo().Length);
            // The next atf follows the same rule: at least 9 + 1.
            Assert.True(long.Parse(TankhahCostDAL.GetTankhahCostAtfNo()) >= 10);
        }

        [Fact]
        public void Tankhah_cost_reports_by_date_or_number_and_the_copy_to_other_database()
        {
            string accCode = Unique("A"), sdtlCode = Unique("S");
            var (acc, sdtl) = AccountAndSubDetail(accCode, sdtlCode);
            // Only the fund's account is set; the report's sub-detail code comes from the line.
            Guid fund = TanKhahDAL.Insert(Unique("Fund "), 0m, acc, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty);
            TankhahCostModel sheet = Sheet(fund, "31");
            sheet.GTankhahCostID = TankhahCostDAL.Insert(sheet);
            // One line of 250 with an account and a level-4 sub-detail.
            TankhahCostDetailModel line = Line(sheet.GTankhahCostID, 250m);
            line.GAccID = acc;
            line.GSubDetailID = sdtl;
            TankhahCostDetailDAL.Insert(line);

            // A date range whose two ends both equal the sheet's CreateDate returns the sheet's
            // one line, with the line's sub-detail code.
            DataTable web = TankhahCostDAL.SelectReport_WEB(fund, "1403/02/01", "1403/02/01", "", "", 1403).Tables[0];
            Assert.Equal(sdtlCode, web.Rows.Cast<DataRow>().Single()["SubDetailCode"]);
            // The number range "32" to "39" leaves out sheet "31", so no row comes back.
            Assert.Equal(0, TankhahCostDAL.SelectReport_WEB(fund, "", "", "32", "39", 1403).Tables[0].Rows.Count);
            // The range "4" to "39" takes in "31": 4 <= 31 <= 39 as numbers, while as text "31"
            // would sort before "4". The numbers are compared as numbers.
            Assert.Single(TankhahCostDAL.SelectReport_WEB(fund, "", "", "4", "39", 1403).Tables[0].Rows);

            // The first argument is a comma-separated list of quoted fund ids that becomes part of
            // the SQL text; the 'junk' entry matches no fund and does no harm. The last argument
            // is a fresh user id.
            DataTable report = TankhahCostDAL.SelectReport("'" + fund + "', 'junk'", "", "", "30", "31", 1403, Guid.NewGuid()).Tables[0];
            DataRow row = report.Rows.Cast<DataRow>().Single();
            Assert.Equal(accCode, row["کد حساب"]);
            // The amount column holds the line's price of 250, and the account code column holds
            // the line's account.
            Assert.Equal(250m, row["مبلغ"]);
            Assert.Single(TankhahCostDAL.SelectReport("'" + fund + "'", "", "", "4", "39", 1403, Guid.NewGuid()).Tables[0].Rows);
            // A list that names no real fund returns no rows, even across the whole year.
            Assert.Equal(0, TankhahCostDAL.SelectReport("junk", "1403/01/01", "1403/12/29", "", "", 1403, Guid.NewGuid()).Tables[0].Rows.Count);

            TankhahCostModel copy = Sheet(fund, "33");
            // A preset id, so both InsertInOtherDB calls write the same sheet.
            copy.GTankhahCostID = Guid.NewGuid();
            TankhahCostDAL.InsertInOtherDB(copy, SqlCom);
            TankhahCostDAL.InsertInOtherDB(copy, SqlCom);
            // Select finds the copy with its number, after two calls with the same id.
            Assert.Equal("33", TankhahCostDAL.Select(copy.GTankhahCostID).TankhahCostNo);
        }

        // ---------- TankhahCostDetailDAL ----------

        /// <summary>An expense line of a sheet with every text set.</summary>
        private static TankhahCostDetailModel Line(Guid gTankhahCostID, decimal price)
        {
            // CreatedDate is a DateTime here, unlike the sheets' string dates, and it is checked
            // for an exact round trip. ModirDesc is "" so no text parameter is null.
            return new TankhahCostDetailModel
            {
                GTankhahCostID = gTankhahCostID, Price = price, Description = "Taxi", FactorNo = "F1", TankhahCostTypeCode = 1, CreatedDate = new DateTime(2024, 5, 1),
                OperDate = "1403/02/11", TarafHesabName = "Driver", ManbaKharj = "Office", ModirDesc = ""
            };
        }

        [Fact]
        public void Tankhah_cost_detail_lines_with_their_names()
        {
            Guid fund = TanKhahDAL.Insert(Unique("Fund "), 0m, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty);
            Guid sheet = TankhahCostDAL.Insert(Sheet(fund, "41"));
            string custAcc = Unique("A"), custSdtl = Unique("S"), custNo = Unique("C");
            var (acc, sdtl) = AccountAndSubDetail(custAcc, custSdtl);
            Guid customer = Guid.NewGuid(), currency = Guid.NewGuid(), stock = Guid.NewGuid();
            // The customer and the currency give the line's CustNo and CurrencyTypeName something
            // to join to.
            StandInFixture.Execute(@"INSERT INTO tblCustomer (GCustomerId, CustNo, CustName) VALUES (@Cust, @CustNo, N'Buyer')
INSERT INTO CurrencyType (GCurrencyTypeID, CurrencyTypeName) VALUES (@Cur, N'Euro')", ("@Cust", customer), ("@CustNo", custNo), ("@Cur", currency));

            // The first line fills the customer, its account, its level-5 detail, the currency,
            // the stock receipt id and type code 2; the second line leaves all of them unset.
            TankhahCostDetailModel first = Line(sheet, 100m);
            first.GCustomerId = customer;
            first.GCustAccId = acc;
            first.GCustSubDetailId5 = sdtl;
            first.GCurrencyTypeID = currency;
            first.CurrencyRate = 1.5m;
            first.ModirOk = true;
            first.GReceiptStockID = stock;
            first.TankhahCostTypeCode = 2;
            // Insert returns the new line id, which is written back so that Select reads this
            // line.
            first.GTankhahCostDetailID = TankhahCostDetailDAL.Insert(first);
            Guid second = TankhahCostDetailDAL.Insert(Line(sheet, 200m));

            TankhahCostDetailModel stored = TankhahCostDetailDAL.Select(first.GTankhahCostDetailID);
            // Customer number, customer account code and level-5 code come from joins on the ids
            // set above.
            Assert.Equal(custNo, stored.CustNo);
            Assert.Equal(custAcc, stored.CustAccCode);
            Assert.Equal(custSdtl, stored.CustSubDetailCode5);
            // The level-4 customer detail was not set, so its code reads "" rather than null.
            Assert.Equal("", stored.CustSubDetailCode4);
            Assert.Equal("Euro", stored.CurrencyTypeName);
            Assert.Equal(new DateTime(2024, 5, 1), stored.CreatedDate);
            Assert.True(stored.ModirOk);
            // The type code comes back as a byte, so the expected value is cast to compare equal.
            Assert.Equal((byte)2, stored.TankhahCostTypeCode);
            Assert.Equal(Guid.Empty, stored.GSubDetailID);
            // SelectByTankhahCostId returns both lines of the sheet, with prices 100 then 200.
            Assert.Equal(new[] { 100m, 200m }, TankhahCostDetailDAL.SelectByTankhahCostId(sheet).Select(l => l.Price));
            Assert.Contains(TankhahCostDetailDAL.SelectAll(), l => l.GTankhahCostDetailID == second);
            // SelectByGReceiptStockID finds the sheet through a line's stock receipt id.
            Assert.Equal("41", TankhahCostDAL.SelectByGReceiptStockID(stock).TankhahCostNo);
            // An unknown stock id gives a model whose id is Guid.Empty, not null, unlike Select.
            Assert.Equal(Guid.Empty, TankhahCostDAL.SelectByGReceiptStockID(Guid.NewGuid()).GTankhahCostID);

            TankhahCostDetailDAL.Delete(second);
            Assert.Null(TankhahCostDetailDAL.Select(second));
            // DeleteByTankhahCostID removes every line left on the sheet.
            TankhahCostDetailDAL.DeleteByTankhahCostID(sheet);
            Assert.Empty(TankhahCostDetailDAL.SelectByTankhahCostId(sheet));

            TankhahCostDetailModel copy = Line(sheet, 300m);
            // A new id for the copied line, so the two InsertInOtherDB calls below write the same
            // id.
            copy.GTankhahCostDetailID = Guid.NewGuid();
            TankhahCostDetailDAL.InsertInOtherDB(new List<TankhahCostDetailModel> { copy }, SqlCom);
            TankhahCostDetailDAL.InsertInOtherDB(new List<TankhahCostDetailModel> { copy }, SqlCom);
            // The copied line is stored once, so the sheet again has exactly one line.
            Assert.Equal(300m, TankhahCostDetailDAL.SelectByTankhahCostId(sheet).Single().Price);
        }

        // ---------- TreasuryAutoDAL, TreasuryAutoIncomeDAL, TreasuryAutoOutgoDAL ----------

        private static TreasuryAutoModel TreasuryDocument(string number, int year)
        {
            // The atf is derived from the number: document "7" gets atf "A7". Status code 1 is the
            // state that Select names before any voucher is issued.
            return new TreasuryAutoModel
            {
                TreasuryAutoNumber = number, TreasuryAutoAtf = "A" + number, TreasuryAutoDate = "1403/03/01", FinancialYear = year, TreasuryAutoDesc = "Transfer",
                TreasuryAutoStatusCode = 1, CreatedDate = "1403/03/01", LastUpdateDate = ""
            };
        }

        [Fact]
        public void Treasury_auto_insert_select_update_status_voucher_and_delete()
        {
            // Next(100000) gives 0 to 99999, so the year falls from 1500 to 101499 and is almost
            // surely shared with no other test. GetNewNumber(year) and SelectAll(year) then see
            // only this document.
            int year = 1500 + new Random().Next(100000);
            Guid user = Guid.NewGuid(), sanad = Guid.NewGuid();
            // The user supplies the creator and updater names; voucher number 15 is checked later
            // as "15".
            StandInFixture.Execute(@"INSERT INTO TUA_User (GuCode, uName) VALUES (@User, N'Treasurer')
INSERT INTO tblSanad (GSanadID, SanadNo) VALUES (@Sanad, 15)", ("@User", user), ("@Sanad", sanad));

            TreasuryAutoModel document = TreasuryDocument("1", year);
            document.GCreatedBy = user;
            document.GTreasuryAutoID = TreasuryAutoDAL.Insert(document);
            TreasuryAutoModel stored = TreasuryAutoDAL.Select(document.GTreasuryAutoID);
            Assert.Equal("Treasurer", stored.CreatedByName);
            // No voucher was given, so GSanadID reads back as Guid.Empty.
            Assert.Equal(Guid.Empty, stored.GSanadID);
            // The status name is derived from status code 1.
            Assert.Equal("ثبت شده", stored.TreasuryAutoStatusName);
            // Guid.Empty matches no document, so Select returns null.
            Assert.Null(TreasuryAutoDAL.Select(Guid.Empty));
            // The only document of this year is numbered "1", so the next number is "2".
            Assert.Equal("2", TreasuryAutoDAL.GetNewNumber(year));

            document.TreasuryAutoDesc = "Changed";
            document.GLastUpdateBy = user;
            // Update, UpdateSanad and UpdateStatus are separate calls. The checks below show that
            // each leaves the other two calls' columns in place.
            TreasuryAutoDAL.Update(document);
            TreasuryAutoDAL.UpdateSanad(document, sanad);
            document.TreasuryAutoStatusCode = 2;
            TreasuryAutoDAL.UpdateStatus(document);
            // Single works because the random year holds only this document.
            stored = TreasuryAutoDAL.SelectAll(year).Single();
            Assert.Equal("Changed", stored.TreasuryAutoDesc);
            Assert.Equal("Treasurer", stored.LastUpdateByName);
            // The voucher number joined through UpdateSanad's link comes back as text.
            Assert.Equal("15", stored.SanadNo);
            // The status code reads back as a byte.
            Assert.Equal((byte)2, stored.TreasuryAutoStatusCode);
            // The DataSet version of one document shows the status text for code 2 and the voucher
            // number in its named columns.
            DataRow row = TreasuryAutoDAL.SelectAllByDataSet(document.GTreasuryAutoID).Tables[0].Rows[0];
            Assert.Equal("سند صادر شده", row["وضعیت"]);
            Assert.Equal("15", row["شماره سند"]);

            // An income line is added before Delete, to show that deleting the document also
            // removes its lines.
            TreasuryAutoIncomeDAL.Insert(new TreasuryAutoIncomeModel { GTreasuryAutoID = document.GTreasuryAutoID, TreasuryAutoTypeCode = 1, RahgiriCode = "R", TreasuryAutoIncomeDesc = "" });
            TreasuryAutoDAL.Delete(document.GTreasuryAutoID);
            Assert.Null(TreasuryAutoDAL.Select(document.GTreasuryAutoID));
            Assert.Empty(TreasuryAutoIncomeDAL.SelectByGTreasuryAutoID(document.GTreasuryAutoID));
        }

        [Fact]
        public void Treasury_auto_lines_name_their_cash_box_or_bank_account_and_feed_the_report()
        {
            int year = 1500 + new Random().Next(100000);
            Guid user = Guid.NewGuid(), sanad = Guid.NewGuid(), cash = Guid.NewGuid(), account = Guid.NewGuid();
            // Two Cash ids are made with NEWID() only to fill required columns; the income line
            // points at @Cash and the outgo line at @Account.
            StandInFixture.Execute(@"INSERT INTO TUA_User (GuCode, uName) VALUES (@User, N'Treasurer')
INSERT INTO tblSanad (GSanadID, SanadNo) VALUES (@Sanad, 16)
INSERT INTO Cash (GAccID, GAccDarID, GCashID, CashName) VALUES (NEWID(), NEWID(), @Cash, N'Main box')
INSERT INTO tblAccountNo (GAccountId, AccountName) VALUES (@Account, N'Current account')",
                ("@User", user), ("@Sanad", sanad), ("@Cash", cash), ("@Account", account));
            TreasuryAutoModel document = TreasuryDocument("7", year);
            document.GCreatedBy = user;
            document.GSanadID = sanad;
            Guid id = TreasuryAutoDAL.Insert(document);

            // Type code 1 makes TreasuryAutoTypeID a cash box id.
            TreasuryAutoIncomeDAL.Insert(new TreasuryAutoIncomeModel { GTreasuryAutoID = id, TreasuryAutoTypeCode = 1, TreasuryAutoTypeID = cash, RahgiriCode = "R1", TreasuryAutoIncomePrice = 50m, TreasuryAutoIncomeDesc = "in" });
            // Type code 2 makes TreasuryAutoTypeID a bank account id.
            TreasuryAutoOutgoDAL.Insert(new TreasuryAutoOutgoModel { GTreasuryAutoID = id, TreasuryAutoTypeCode = 2, TreasuryAutoTypeID = account, RahgiriCode = "R2", TreasuryAutoOutgoPrice = 50m, TreasuryAutoOutgoDesc = "out" });

            TreasuryAutoIncomeModel income = TreasuryAutoIncomeDAL.SelectByGTreasuryAutoID(id).Single();
            // CashBankName comes from the Cash row for type 1 and from tblAccountNo for type 2.
            Assert.Equal("Main box", income.CashBankName);
            Assert.Equal("صندوق", income.TreasuryAutoTypeName);
            TreasuryAutoOutgoModel outgo = TreasuryAutoOutgoDAL.SelectByGTreasuryAutoID(id).Single();
            Assert.Equal("Current account", outgo.CashBankName);
            Assert.Equal(50m, outgo.TreasuryAutoOutgoPrice);
            // The DataSet versions show the same name in their combined bank/cash column.
            Assert.Equal("Main box", TreasuryAutoIncomeDAL.SelectAllByDataSet(id).Tables[0].Rows[0]["بانک/صندوق"]);
            Assert.Equal("Current account", TreasuryAutoOutgoDAL.SelectAllByDataSet(id).Tables[0].Rows[0]["بانک/صندوق"]);

            // The number range "7" to "7" returns one row per line, two in all.
            DataTable report = TreasuryAutoDAL.SelectReport("", "", "7", "7", year).Tables[0];
            // Ordered by tracking code, R1 is the income line with 50 and R2 the outgo line, whose
            // income column reads 0.
            Assert.Equal(new[] { 50m, 0m }, report.Rows.Cast<DataRow>().OrderBy(r => (string)r["رهگیری"]).Select(r => (decimal)r["مبلغ ورودی"]));
            // A date range equal to the document date returns the same two rows.
            Assert.Equal(2, TreasuryAutoDAL.SelectReport("1403/03/01", "1403/03/01", "", "", year).Tables[0].Rows.Count);
            // "2" to "10" takes in "7" only as numbers, since "7" sorts after "10" as text, so the
            // numbers are compared as numbers.
            Assert.Equal(2, TreasuryAutoDAL.SelectReport("", "", "2", "10", year).Tables[0].Rows.Count);

            // Income and outgo lines are deleted by document id, one call each; the document row
            // stays.
            TreasuryAutoIncomeDAL.DeleteByGTreasuryAutoID(id);
            TreasuryAutoOutgoDAL.DeleteByGTreasuryAutoID(id);
            Assert.Empty(TreasuryAutoIncomeDAL.SelectByGTreasuryAutoID(id));
            Assert.Empty(TreasuryAutoOutgoDAL.SelectByGTreasuryAutoID(id));
        }

        // ---------- SaftehMainDAL, SaftehDAL ----------

        [Fact]
        public void Safteh_main_is_numbered_in_sequence_and_shows_its_accounts()
        {
            string debitCode = Unique("A"), tafzilCode = Unique("S");
            var (acc, sdtl) = AccountAndSubDetail(debitCode, tafzilCode);
            Guid user = Guid.NewGuid(), cash = Guid.NewGuid();
            StandInFixture.Execute(@"INSERT INTO TUA_User (GuCode, uName) VALUES (@User, N'Cashier')
INSERT INTO Cash (GAccID, GAccDarID, GCashID, CashName) VALUES (NEWID(), NEWID(), @Cash, N'Notes box')", ("@User", user), ("@Cash", cash));

            // GDebitTafzilID5 takes a level-5 detail, which DebitTafzilCode5 joins below.
            SaftehMainModel main = new SaftehMainModel
            {
                GCashID = cash, SeriNo = "B", SaftehMainDate = "1403/04/01", HazinehPrice = 12.5m, GDebitAccID = acc, GDebitTafzilID5 = sdtl,
                SanadDesc = "Notes", CreatedDate = "1403/04/01", LastUpdatedDate = "", GCreatedBy = user
            };
            main.GSaftehMainID = SaftehMainDAL.Insert(main);
            // The same model is inserted again. Insert returns a new id each time and assigns a
            // new number.
            Guid next = SaftehMainDAL.Insert(main);

            SaftehMainModel stored = SaftehMainDAL.Select(main.GSaftehMainID);
            // The second row's number is the first row's number plus one.
            Assert.Equal(int.Parse(stored.SaftehMainNo) + 1, int.Parse(SaftehMainDAL.Select(next).SaftehMainNo));
            // Numbers are zero-padded to six characters.
            Assert.Equal(6, stored.SaftehMainNo.Length);
            Assert.Equal(debitCode, stored.DebitAccCode);
            Assert.Equal(tafzilCode, stored.DebitTafzilCode5);
            Assert.Equal("Notes box", stored.CashName);
            Assert.Equal("Cashier", stored.CreatedByName);
            Assert.Equal(12.5m, stored.HazinehPrice);

            stored.SanadDesc = "Changed";
            // Update takes the read model back, so the joined fields do not have to be set again.
            SaftehMainDAL.Update(stored);
            Assert.Contains(SaftehMainDAL.SelectAll(), m => m.GSaftehMainID == main.GSaftehMainID && m.SanadDesc == "Changed");
            // Delete removes only the second row; the first is still listed above.
            SaftehMainDAL.Delete(next);
            Assert.Null(SaftehMainDAL.Select(next));
        }

        [Fact]
        public void Safteh_notes_of_a_batch_and_by_status()
        {
            // No main row is inserted; notes point at a bare Guid, and that is enough to group
            // them.
            Guid main = Guid.NewGuid(), other = Guid.NewGuid();
            // Two notes: status 1 with price 100, and status 2 with price 200.
            foreach (int status in new[] { 1, 2 })
                SaftehDAL.Insert(new SaftehModel { GSaftehMainID = main, SerialNo = "N" + status, SaftehPrice = 100m * status, SarDate = "1403/06/01", LastStatus = status });

            List<SaftehModel> notes = SaftehDAL.SelectAllByMainID(main);
            // Prices are sorted before the check, so the result does not depend on the order the
            // list comes back in.
            Assert.Equal(new[] { 100m, 200m }, notes.Select(n => n.SaftehPrice).OrderBy(p => p));
            SaftehModel first = notes.Single(n => n.LastStatus == 1);
            Assert.Equal("N1", SaftehDAL.Select(first.GSaftehID).SerialNo);
            // SelectAllByStatus(1) holds the status-1 note and SelectAllByStatus(2) leaves it out.
            Assert.Contains(SaftehDAL.SelectAllByStatus(1), n => n.GSaftehID == first.GSaftehID);
            Assert.DoesNotContain(SaftehDAL.SelectAllByStatus(2), n => n.GSaftehID == first.GSaftehID);
            // Status 3 returns both notes of this batch, the status-1 one and the status-2 one.
            Assert.Equal(2, SaftehDAL.SelectAllByStatus(3).Count(n => n.GSaftehMainID == main));

            first.GSaftehMainID = other;
            first.LastStatus = 2;
            // Update moves the note to another batch and changes its status in one call.
            SaftehDAL.Update(first);
            Assert.Equal(2, SaftehDAL.SelectAllByMainID(other).Single().LastStatus);

            SaftehDAL.Delete(first.GSaftehID);
            Assert.Null(SaftehDAL.Select(first.GSaftehID));
            // DeleteByMainID removes the note that is still left in the first batch.
            SaftehDAL.DeleteByMainID(main);
            Assert.Empty(SaftehDAL.SelectAllByMainID(main));
        }

        // ---------- SaftehDarDAL, SaftehDarDetailDAL, SaftehParDAL, SaftehParDetailDAL ----------

        [Fact]
        public void Safteh_receipt_document_and_its_lines()
        {
            // A random year, so that SelectAll(year) sees only this test's documents.
            int year = 1500 + new Random().Next(100000);
            Guid user = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO TUA_User (GuCode, uName) VALUES (@User, N'Receiver')", ("@User", user));
            // CreatedBy and LastUpdatedBy are strings holding a Guid in this model.
            SaftehDarModel document = new SaftehDarModel
            {
                SaftehDarDate = "1403/05/01", FinancialYear = year, SaftehDarDesc = "In", SaftehDarStatus = 1, FormTypeCode = 4,
                CreatedDate = "1403/05/01", LastUpdatedDate = "", CreatedBy = user.ToString(), LastUpdatedBy = user.ToString()
            };
            document.GSaftehDarID = SaftehDarDAL.Insert(document);
            // The same model is inserted a second time and gets its own number.
            Guid second = SaftehDarDAL.Insert(document);
            SaftehDarModel stored = SaftehDarDAL.Select(document.GSaftehDarID);
            // As with SaftehMain, the second number is the first plus one.
            Assert.Equal(int.Parse(stored.SaftehDarNo) + 1, int.Parse(SaftehDarDAL.Select(second).SaftehDarNo));
            Assert.Equal(4, stored.FormTypeCode);

            stored.SaftehDarDesc = "Changed";
            // The mapper leaves the audit columns unread; Update writes them all.
            stored.CreatedBy = stored.LastUpdatedBy = user.ToString();
            stored.CreatedDate = stored.LastUpdatedDate = "1403/09/01";
            SaftehDarDAL.Update(stored);
            // The first document's row carries the new description.
            Assert.Equal("Changed", SaftehDarDAL.SelectAll(year).Single(d => d.GSaftehDarID == document.GSaftehDarID).SaftehDarDesc);
            SaftehDarDAL.Delete(second);
            // Once the second document is deleted, the year holds only the first one.
            Assert.Single(SaftehDarDAL.SelectAll(year));

            string creditCode = Unique("A");
            Guid acc = AccountAndSubDetail(creditCode, Unique("S")).Acc;
            // The line carries its own GSaftehDarDetailID; the next assertion shows Insert does
            // not use it.
            SaftehDarDetailModel line = new SaftehDarDetailModel
            {
                GSaftehDarDetailID = Guid.NewGuid(), GSaftehDarID = document.GSaftehDarID, SanadKind = 1, GSaftehCheckID = Guid.NewGuid(), SarDate = "1403/07/01",
                SaftehCheckPrice = 300m, SaftehCheckDarDesc = "Note", SaftehCheckStatus = 1, GCreditAccID = acc
            };
            // Insert returns a new id, different from the one on the model.
            Guid lineId = SaftehDarDetailDAL.Insert(line);
            Assert.NotEqual(line.GSaftehDarDetailID, lineId);
            SaftehDarDetailModel storedLine = SaftehDarDetailDAL.Select(lineId);
            // The credit account code is joined from GCreditAccID.
            Assert.Equal(creditCode, storedLine.CreditAccCode);
            // The creator's name comes back as the receiving user although the line model sets no
            // creator.
            Assert.Equal("Receiver", storedLine.CreatedByName);
            Assert.Equal(300m, storedLine.SaftehCheckPrice);

            storedLine.SaftehCheckPrice = 350m;
            SaftehDarDetailDAL.Update(storedLine);
            // SelectAll takes the document id and returns this line with the new price.
            Assert.Equal(350m, SaftehDarDetailDAL.SelectAll(document.GSaftehDarID).Single().SaftehCheckPrice);
            SaftehDarDetailDAL.Delete(lineId);
            Assert.Null(SaftehDarDetailDAL.Select(lineId));
        }

        [Fact]
        public void Safteh_payment_lines_mark_their_note_as_paid()
        {
            int year = 1500 + new Random().Next(100000);
            Guid main = Guid.NewGuid(), user = Guid.NewGuid();
            // A single note with status 1, which the payment line below changes.
            SaftehDAL.Insert(new SaftehModel { GSaftehMainID = main, SerialNo = "P1", SaftehPrice = 80m, SarDate = "1403/06/01", LastStatus = 1 });
            Guid note = SaftehDAL.SelectAllByMainID(main).Single().GSaftehID;

            SaftehParModel document = new SaftehParModel
            {
                SaftehParDate = "1403/08/01", FinancialYear = year, SaftehParDesc = "Out", SaftehParStatus = 1, FormTypeCode = 5,
                CreatedDate = "1403/08/01", LastUpdatedDate = "", CreatedBy = user.ToString(), LastUpdatedBy = user.ToString(),
                lstSaftehParDetail = new List<SaftehParDetailModel>()
            };
            document.GSaftehParID = SaftehParDAL.Insert(document);
            // The payment line refers to the note through GSaftehCheckID, with status 2 and its
            // own due date.
            Guid lineId = SaftehParDetailDAL.Insert(new SaftehParDetailModel
            {
                GSaftehParID = document.GSaftehParID, SanadKind = 1, GSaftehCheckID = note, SarDate = "1403/09/09", SaftehCheckPrice = 80m, SaftehCheckParDesc = "Pay", SaftehCheckStatus = 2
            });
            // Inserting the line also writes to the note: its LastStatus becomes 2 and its SarDate
            // becomes the line's date.
            SaftehModel paid = SaftehDAL.Select(note);
            Assert.Equal(2, paid.LastStatus);
            Assert.Equal("1403/09/09", paid.SarDate);

            SaftehParDetailModel line = SaftehParDetailDAL.Select(lineId);
            // The line's CreatedBy is a Guid equal to the user whose id the document holds as a
            // string.
            Assert.Equal(user, line.CreatedBy);
            line.SaftehCheckParDesc = "Changed";
            SaftehParDetailDAL.Update(line);
            Assert.Equal("Changed", SaftehParDetailDAL.SelectAll(document.GSaftehParID).Single().SaftehCheckParDesc);
            SaftehParDetailDAL.Delete(lineId);
            Assert.Empty(SaftehParDetailDAL.SelectAll(document.GSaftehParID));
            // Deleting the payment line leaves the note's status at 2.
            Assert.Equal(2, SaftehDAL.Select(note).LastStatus);

            SaftehParModel stored = SaftehParDAL.Select(document.GSaftehParID);
            stored.SaftehParDesc = "Edited";
            // The mapper leaves the audit columns unread; Update writes them all.
            stored.CreatedBy = stored.LastUpdatedBy = user.ToString();
            stored.CreatedDate = stored.LastUpdatedDate = "1403/09/01";
            SaftehParDAL.Update(stored);
            // The random year holds only this document, so Single finds it.
            Assert.Equal("Edited", SaftehParDAL.SelectAll(year).Single().SaftehParDesc);
            SaftehParDAL.Delete(document.GSaftehParID);
            Assert.Null(SaftehParDAL.Select(document.GSaftehParID));
        }

        [Fact]
        public void Safteh_payment_first_keeps_its_id_and_number_and_adds_its_lines()
        {
            int year = 1500 + new Random().Next(100000);
            Guid main = Guid.NewGuid(), user = Guid.NewGuid();
            SaftehDAL.Insert(new SaftehModel { GSaftehMainID = main, SerialNo = "F1", SaftehPrice = 40m, SarDate = "1403/06/01", LastStatus = 1 });
            Guid note = SaftehDAL.SelectAllByMainID(main).Single().GSaftehID;
            // The document carries its own id and number, and one detail line in
            // lstSaftehParDetail.
            SaftehParModel document = new SaftehParModel
            {
                GSaftehParID = Guid.NewGuid(), SaftehParNo = "000900", SaftehParDate = "1403/01/01", FinancialYear = year, SaftehParDesc = "First", FormTypeCode = 5,
                CreatedDate = "1403/01/01", LastUpdatedDate = "", CreatedBy = user.ToString(), LastUpdatedBy = user.ToString(),
                lstSaftehParDetail = new List<SaftehParDetailModel>
                {
                    new SaftehParDetailModel { SanadKind = 1, GSaftehCheckID = note, SarDate = "1403/01/01", SaftehCheckPrice = 40m, SaftehCheckParDesc = "" }
                }
            };
            // InsertFirst returns the id the document already had.
            Assert.Equal(document.GSaftehParID, SaftehParDAL.InsertFirst(document));
            // The given number is kept rather than replaced by the next one in sequence.
            Assert.Equal("000900", SaftehParDAL.Select(document.GSaftehParID).SaftehParNo);
            // The line from lstSaftehParDetail is written together with the header.
            Assert.Equal(40m, SaftehParDetailDAL.SelectAll(document.GSaftehParID).Single().SaftehCheckPrice);
            // As with SaftehParDetailDAL.Insert, the note's status becomes 2, although the line
            // leaves SaftehCheckStatus unset.
            Assert.Equal(2, SaftehDAL.Select(note).LastStatus);
        }

        // ---------- KartkhanDAL, TasvKartkhanDAL, TasvKartkhanDetailDAL ----------

        private static KartkhanModel Terminal(string terminalNo)
        {
            // The caller gives the id, because the tests read terminals back by GKartkhanID after
            // Insert. TCPPort is 1024 and PosBankId is 2; the empty strings keep every text
            // parameter set.
            return new KartkhanModel
            {
                GKartkhanID = Guid.NewGuid(), TerminalNo = terminalNo, KartkhanName = "POS " + terminalNo, IsActive = true, CommunicationType = "TCP", SwitchData = "",
                SerialPortName = "", TCPPosIP = "10.0.0.5", TCPPort = 1024, PosBankId = 2, CreatedBy = Guid.NewGuid().ToString(), CreatedDate = "1403/01/01"
            };
        }

        [Fact]
        public void Kartkhan_insert_select_update_and_soft_delete()
        {
            string accCode = Unique("A"), sdtlCode = Unique("S"), accountNo = Unique("N");
            var (acc, sdtl) = AccountAndSubDetail(accCode, sdtlCode);
            Guid account = Guid.NewGuid();
            // The bank account row gives AccountCode and AccountName something to join to.
            StandInFixture.Execute("INSERT INTO tblAccountNo (GAccountId, AccountNo, AccountName) VALUES (@Account, @No, N'POS account')", ("@Account", account), ("@No", accountNo));

            KartkhanModel terminal = Terminal(Unique("T"));
            terminal.GAccID = acc;
            terminal.GTafzilID = sdtl;
            terminal.GAccountID = account;
            KartkhanDAL.Insert(terminal);

            KartkhanModel stored = KartkhanDAL.Select(terminal.GKartkhanID);
            Assert.Equal(accCode, stored.AccCode);
            Assert.Equal(sdtlCode, stored.TafzilCode);
            // AccountCode is the bank account's AccountNo.
            Assert.Equal(accountNo, stored.AccountCode);
            Assert.Equal("POS account", stored.AccountName);
            Assert.Equal(1024, stored.TCPPort);
            // A terminal can be found by its terminal number and by its level-4 sub-detail.
            Assert.Equal(terminal.GKartkhanID, KartkhanDAL.SelectByTerminalNo(terminal.TerminalNo).GKartkhanID);
            Assert.Equal(terminal.GKartkhanID, KartkhanDAL.SelectByGSubDetailID(sdtl).GKartkhanID);
            // An unknown sub-detail returns null.
            Assert.Null(KartkhanDAL.SelectByGSubDetailID(Guid.NewGuid()));

            stored.KartkhanName = "Renamed";
            // LastUpdatedBy is a string holding a Guid here.
            stored.LastUpdatedBy = Guid.NewGuid().ToString();
            stored.LastUpdatedDate = "1403/02/02";
            KartkhanDAL.Update(stored);
            Assert.Equal("Renamed", KartkhanDAL.Select(terminal.GKartkhanID).KartkhanName);

            List<KartkhanModel> lookUp = KartkhanDAL.SelectAllForLookUp();
            // The lookup list starts with an entry whose id is Guid.Empty, ahead of the real
            // terminals.
            Assert.Equal(Guid.Empty, lookUp[0].GKartkhanID);
            Assert.Contains(lookUp, k => k.GKartkhanID == terminal.GKartkhanID);
            // Delete takes the id, the deleting user and a date. It flags the row instead of
            // removing it.
            KartkhanDAL.Delete(terminal.GKartkhanID, Guid.NewGuid(), "1403/03/03");
            // A flagged terminal can still be read, with IsDeleted set.
            Assert.True(KartkhanDAL.Select(terminal.GKartkhanID).IsDeleted);
            // The lookup list leaves out flagged terminals, while SelectAll keeps them.
            Assert.DoesNotContain(KartkhanDAL.SelectAllForLookUp(), k => k.GKartkhanID == terminal.GKartkhanID);
            Assert.Contains(KartkhanDAL.SelectAll(), k => k.GKartkhanID == terminal.GKartkhanID);
        }

        [Fact]
        public void Kartkhan_duplicate_account_and_unset_bank()
        {
            var (acc, sdtl) = AccountAndSubDetail(Unique("A"), Unique("S"));
            KartkhanModel terminal = Terminal(Unique("T"));
            terminal.GAccID = acc;
            terminal.GTafzilID = sdtl;
            KartkhanDAL.Insert(terminal);
            // The bank id is set to NULL directly, since the DAL writes a value.
            StandInFixture.Execute("UPDATE DefineKartKhan SET PosBankId = NULL WHERE GKartkhanID = @Id", ("@Id", terminal.GKartkhanID));
            // A NULL PosBankId reads back as 6.
            Assert.Equal(6, KartkhanDAL.Select(terminal.GKartkhanID).PosBankId);

            KartkhanModel other = Terminal(Unique("T"));
            other.GAccID = acc;
            other.GTafzilID = sdtl;
            // Another terminal with the same account and level-4 detail is a duplicate.
            Assert.True(KartkhanDAL.DuplicateCode(other));
            // The stored terminal is not its own duplicate.
            Assert.False(KartkhanDAL.DuplicateCode(terminal));
            // Once the level-5 detail is set too, the sets differ, so level 5 is part of the
            // match.
            other.GTafzilID5 = sdtl;
            Assert.False(KartkhanDAL.DuplicateCode(other));
        }

        [Fact]
        public void Tasv_kartkhan_upsert_lines_voucher_and_listing()
        {
            int year = 1500 + new Random().Next(100000);
            Guid parent = Guid.NewGuid(), child = Guid.NewGuid(), sanad = Guid.NewGuid();
            // The settlement's creator is a child of parent, which SelectAll(year, parent) relies
            // on; voucher number 88 is checked later as text.
            StandInFixture.Execute(@"INSERT INTO TUA_User (GuCode, uName) VALUES (@Child, N'Settler')
INSERT INTO TUA_ChildUser (ParentGuCode, GuCode, CanView) VALUES (@Parent, @Child, 1)
INSERT INTO tblSanad (GSanadID, SanadNo) VALUES (@Sanad, 88)", ("@Parent", parent), ("@Child", child), ("@Sanad", sanad));
            KartkhanModel terminal = Terminal(Unique("T"));
            KartkhanDAL.Insert(terminal);
            // HasGardesh is false until a settlement points at the terminal.
            Assert.False(TasvKartkhanDAL.HasGardesh(terminal.GKartkhanID));

            TasvKartkhanModel tasv = new TasvKartkhanModel
            {
                GKartkhanID = terminal.GKartkhanID, TasvDate = "1403/04/04", TasvDescription = "Day", TasvCreatedBy = child, TasvCreatedDate = "1403/04/04",
                AtfNo = "41", TasvUpdatedDate = "", FinancialYear = year, TasvPrice = 900m, TasvNo = ""
            };
            // The model has no id, so Upsert inserts it and returns the new id. An empty TasvNo is
            // filled in with the next number.
            tasv.GTasvID = TasvKartkhanDAL.Upsert(tasv);
            // The second settlement has no creator and no price; it is numbered next in this year.
            Guid second = TasvKartkhanDAL.Upsert(new TasvKartkhanModel { GKartkhanID = terminal.GKartkhanID, TasvDate = "1403/04/05", TasvDescription = "", AtfNo = "42", FinancialYear = year, TasvNo = "", TasvCreatedDate = "", TasvUpdatedDate = "" });

            TasvKartkhanModel stored = TasvKartkhanDAL.Select(tasv.GTasvID);
            // The first settlement of a fresh year is numbered "1"; the atf is kept as given.
            Assert.Equal(("1", "41"), (stored.TasvNo, stored.AtfNo));
            Assert.Equal("Settler", stored.TasvCreatedByName);
            Assert.Equal(terminal.TerminalNo, stored.TerminalNo);
            Assert.True(TasvKartkhanDAL.HasGardesh(terminal.GKartkhanID));
            // SelectByData is true for a terminal and a date that have a settlement, and false for
            // a date without one.
            Assert.True(TasvKartkhanDAL.SelectByData(terminal.GKartkhanID, "1403/04/04"));
            Assert.False(TasvKartkhanDAL.SelectByData(terminal.GKartkhanID, "1403/04/06"));
            // The next atf is at least the largest given, 42, plus one. It is checked with >=
            // because other tests may add larger ones.
            Assert.True(long.Parse(TasvKartkhanDAL.GetTasvKartkhanAtfNo()) >= 43);

            tasv.TasvPrice = 950m;
            tasv.TasvNo = "1";
            // Upsert on a model with a stored id updates that row and returns the same id.
            Assert.Equal(tasv.GTasvID, TasvKartkhanDAL.Upsert(tasv));
            TasvKartkhanDAL.UpdateSanadID(tasv.GTasvID, sanad);
            stored = TasvKartkhanDAL.Select(tasv.GTasvID);
            Assert.Equal(950m, stored.TasvPrice);
            Assert.Equal("88", stored.SanadNo);
            // Both settlements are listed, "2" before "1": the child's one and the one with no
            // creator.
            Assert.Equal(new[] { "2", "1" }, TasvKartkhanDAL.SelectAll(year, parent).Select(t => t.TasvNo));

            var (acc, sdtl) = AccountAndSubDetail(Unique("A"), Unique("S"));
            // The first line sets only the level-5 detail; the second sets no detail.
            TasvKartkhanDetailDAL.Insert(new TasvKartkhanDetailModel { TasvKartkhanID = tasv.GTasvID, GAccID = acc, GSubDetailID5 = sdtl, Description = "Fee", Price = 10m });
            TasvKartkhanDetailDAL.Insert(new TasvKartkhanDetailModel { TasvKartkhanID = tasv.GTasvID, GAccID = acc, Description = "Net", Price = 940m });
            List<TasvKartkhanDetailModel> lines = TasvKartkhanDetailDAL.SelectByTasvKartkhanId(tasv.GTasvID);
            Assert.Equal(new[] { 10m, 940m }, lines.Select(l => l.Price));
            // On the first line the level-4 id reads as Guid.Empty, and the level-5 id and code
            // come back from the join.
            Assert.Equal(Guid.Empty, lines[0].GSubDetailID);
            Assert.Equal(sdtl, lines[0].GSubDetailID5);
            Assert.NotEqual("", lines[0].SubDetailCode5);

            TasvKartkhanDetailDAL.DeleteByTasvKartkhanID(tasv.GTasvID);
            Assert.Empty(TasvKartkhanDetailDAL.SelectByTasvKartkhanId(tasv.GTasvID));
            // A new id on the copied line, so the two calls below write the same id.
            lines[1].GTasvKartkhanDetailID = Guid.NewGuid();
            TasvKartkhanDetailDAL.InsertInOtherDB(new List<TasvKartkhanDetailModel> { lines[1] }, SqlCom);
            TasvKartkhanDetailDAL.InsertInOtherDB(new List<TasvKartkhanDetailModel> { lines[1] }, SqlCom);
            // The copy is stored once, so the settlement has exactly one line again.
            Assert.Equal(940m, TasvKartkhanDetailDAL.SelectByTasvKartkhanId(tasv.GTasvID).Single().Price);

            // Deleting the second settlement leaves the first in place.
            TasvKartkhanDAL.Delete(second);
            Assert.Null(TasvKartkhanDAL.Select(second));
        }

        // ---------- BoudjectDAL ----------

        /// <summary>A voucher with one line (area 2's header, which no area-6 method writes; the line through SanadradData).</summary>
        private static void VoucherLine(int year, string date, Guid acc, Guid sdtl, Guid sdtl5, Guid sdtl6, decimal debit, decimal credit)
        {
            Guid sanad = Guid.NewGuid();
            // Every header gets voucher number 1. LCDAL's voucher-number range "1" to "1"
            // therefore takes in all of them.
            StandInFixture.Execute("INSERT INTO tblSanad (GSanadID, SanadNo, FinancialYear, SanadDate) VALUES (@Sanad, 1, @Year, @Date)", ("@Sanad", sanad), ("@Year", year), ("@Date", date));
            // The line's debit and credit are what the balance and report methods below add up.
            SanadradData.Insert(new SanadradModel { GSanadID = sanad, GAccID = acc, GSubDetailID = sdtl, GSubDetailID5 = sdtl5, GSubDetailID6 = sdtl6, Debit = debit, Credit = credit, CreatedDate = DateTime.Now });
        }

        [Fact]
        public void Boudject_cash_and_bank_balances_and_debtors_and_creditors()
        {
            int year = 1500 + new Random().Next(100000);
            // The level-4 sub-detail also serves as the bank account's own detail.
            var (bankAcc, s4) = AccountAndSubDetail(Unique("A"), Unique("S"));
            Guid s5 = AccountAndSubDetail(Unique("A"), Unique("S")).Sdtl, s6 = AccountAndSubDetail(Unique("A"), Unique("S")).Sdtl;
            string accountName = Unique("Bank account ");
            // The bank account row ties its bank account and three sub-details to the voucher
            // lines below.
            StandInFixture.Execute(@"INSERT INTO tblAccountNo (GAccountId, AccountNo, AccountName, GAccSubDetailID4, GBankID, GBankSubDetailID4, GBankSubDetailID5, GBankSubDetailID6)
VALUES (NEWID(), N'123', @Name, @S4, @Acc, @S4, @S5, @S6)", ("@Name", accountName), ("@S4", s4), ("@Acc", bankAcc), ("@S5", s5), ("@S6", s6));
            // The lines are a debit of 1500, then credits of 400 and 100. Only the last is dated
            // after the cut-off.
            VoucherLine(year, "1403/01/10", bankAcc, s4, s5, s6, 1500m, 0m);
            VoucherLine(year, "1403/02/10", bankAcc, s4, s5, s6, 0m, 400m);
            VoucherLine(year, "1403/05/10", bankAcc, s4, s5, s6, 0m, 100m);

            // A fresh admin can see every detail group, so no line is hidden. The random year
            // leaves only this bank account in the result.
            BoudjectModel bank = BoudjectDAL.Select_Naghd("1403/03/01", year, NewAdmin()).Single();
            Assert.Equal(accountName, bank.AccountName);
            // Up to the cut-off the balance is 1500 - 400 = 1100; the later 100 credit is left
            // out. BankPrice comes out the same.
            Assert.Equal(1100m, bank.CalcPrice);
            Assert.Equal(1100m, bank.BankPrice);
            Assert.Equal("123", bank.BankNo);

            string debtorName = Unique("Debtor "), creditorName = Unique("Creditor ");
            Guid receivable = AccountAndSubDetail(Unique("A"), Unique("S")).Acc, payable = AccountAndSubDetail(Unique("A"), Unique("S")).Acc;
            Guid debtor = Guid.NewGuid(), creditor = Guid.NewGuid();
            // The global values row names the receivable and payable accounts for this year. The
            // debtor and the creditor are sub-details in a new group.
            StandInFixture.Execute(@"INSERT INTO tblSubDetailGroup (GSubDetailID, GDetailID, SubDetailCode, SubDetailName) VALUES (@D, @Group, N'D', @DName), (@C, @Group, N'C', @CName)
INSERT INTO tblGlobalValue (FinancialYear, AccYear, GMDaryaftAccCodeID, GMPardakhtAccCodeID) VALUES (@Year, @Year, @Rec, @Pay)",
                ("@D", debtor), ("@Group", Group()), ("@DName", debtorName), ("@C", creditor), ("@CName", creditorName), ("@Year", year), ("@Rec", receivable), ("@Pay", payable));
            // The debtor has a debit of 1000 and a credit of 300 on the receivable account; the
            // creditor has a debit of 200 and a credit of 900 on the payable account.
            VoucherLine(year, "1403/01/01", receivable, debtor, Guid.Empty, Guid.Empty, 1000m, 300m);
            VoucherLine(year, "1403/01/01", payable, creditor, Guid.Empty, Guid.Empty, 200m, 900m);

            // The debtor's balance is 1000 - 300 = 700.
            Assert.Equal(700m, BoudjectDAL.Select_Debit("1403/12/29", year, NewAdmin()).Single().CalcPrice);
            BoudjectModel credit = BoudjectDAL.Select_Credit("1403/12/29", year, NewAdmin()).Single();
            Assert.Equal(creditorName, credit.AccountName);
            // The creditor's balance is 900 - 200 = 700, shown as a positive amount.
            Assert.Equal(700m, credit.CalcPrice);
            // A cut-off before the lines' date returns no debtors.
            Assert.Empty(BoudjectDAL.Select_Debit("1402/12/29", year, NewAdmin()));
        }

        [Fact]
        public void Boudject_bank_balance_of_an_account_without_level_5_and_6_details()
        {
            int year = 1500 + new Random().Next(100000);
            var (bankAcc, s4) = AccountAndSubDetail(Unique("A"), Unique("S"));
            // The bank account is added through AccountNoDAL with empty level-5 and 6 details.
            AccountNoDAL.Insert("456", Unique("Bank account "), 0, 0, "", Guid.Empty, bankAcc, Guid.Empty, s4, Guid.Empty, Guid.Empty,
                s4, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, 0, true, false, Guid.Empty);
            // A debit of 1,500,000 and a credit of 400,000 on the level-4 detail only.
            VoucherLine(year, "1403/01/10", bankAcc, s4, Guid.Empty, Guid.Empty, 1500000m, 0m);
            VoucherLine(year, "1403/02/10", bankAcc, s4, Guid.Empty, Guid.Empty, 0m, 400000m);

            // With empty level-5 and 6 details the balance is 1,500,000 - 400,000 = 1,100,000, and
            // the account is still found.
            Assert.Equal(1100000m, BoudjectDAL.Select_Naghd("1403/03/01", year, NewAdmin()).Single().CalcPrice);
        }

        [Fact]
        public void Boudject_payments_receipts_and_a_partys_lines()
        {
            int year = 1500 + new Random().Next(100000);
            string accCode = Unique("A");
            var (receivable, first) = AccountAndSubDetail(accCode, Unique("S"));
            Guid payable = AccountAndSubDetail(Unique("A"), Unique("S")).Acc, second = Guid.NewGuid();
            // The first sub-detail is renamed so its name can be checked in the results.
            StandInFixture.Execute("UPDATE tblSubDetailGroup SET SubDetailName = N'Alpha' WHERE GSubDetailID = @First", ("@First", first));
            StandInFixture.Execute("INSERT INTO tblSubDetailGroup (GSubDetailID, GDetailID, SubDetailCode, SubDetailName) VALUES (@Second, @Group, N'B', N'Beta')", ("@Second", second), ("@Group", Group()));
            // Receivable: a 500 debit for Alpha. Payable: a 200 credit for Alpha, then 50 and 999
            // credits for Beta, and the 999 falls after the range.
            VoucherLine(year, "1403/02/01", receivable, first, Guid.Empty, Guid.Empty, 500m, 0m);
            VoucherLine(year, "1403/02/05", payable, first, Guid.Empty, Guid.Empty, 0m, 200m);
            VoucherLine(year, "1403/03/01", payable, second, Guid.Empty, Guid.Empty, 0m, 50m);
            VoucherLine(year, "1403/09/01", payable, second, Guid.Empty, Guid.Empty, 0m, 999m);

            List<BoudjectModel> payments = BoudjectDAL.Select_Pardakhti(payable, "1403/01/01", "1403/06/31", year);
            // Payments on the payable account are grouped by sub-detail and come back as Alpha,
            // then Beta.
            Assert.Equal(new[] { "Alpha", "Beta" }, payments.Select(b => b.AccountName));
            // Alpha has 200 and Beta 50; the out-of-range 999 is left out.
            Assert.Equal(new[] { 200m, 50m }, payments.Select(b => b.CalcPrice));
            // bDate carries the date of Beta's in-range line.
            Assert.Equal("1403/03/01", payments[1].bDate);

            List<BoudjectModel> both = BoudjectDAL.Select_Daryafti(receivable, payable, "1403/01/01", "1403/06/31", year);
            // Alpha nets 500 debit against the 200 credit to 300, and Beta has only the 50 credit,
            // so -50.
            Assert.Equal(new[] { 300m, -50m }, both.Select(b => b.CalcPrice));
            // The rows are numbered 1 and 2 in BoudjectId.
            Assert.Equal(new[] { 1, 2 }, both.Select(b => b.BoudjectId));

            // With 1 as the last argument the table holds exactly the two lines of Alpha: the
            // receivable one first, then the payable 200 credit.
            DataTable lines = BoudjectDAL.Select_DaryaftPardakhtDetail(receivable, payable, "1403/01/01", "1403/06/31", year, 1).Tables[0];
            Assert.Equal(2, lines.Rows.Count);
            Assert.Equal(accCode, lines.Rows[0]["کد حساب"]);
            Assert.Equal(200m, lines.Rows[1]["بستانکار"]);
        }

        [Fact]
        public void Boudject_cheques_due_and_payroll_projection()
        {
            Guid sdtl = AccountAndSubDetail(Unique("A"), Unique("S")).Sdtl, account = Guid.NewGuid(), chkd = Guid.NewGuid(), other = Guid.NewGuid();
            string checkNo = Unique("C"), accountName = Unique("Bank ");
            // The serial is a multiple of ten, so serial + 1 below stays clear of another test's
            // serial.
            long serial = new Random().Next(1, int.MaxValue) * 10L;
            // Two received cheques on the same bank, with status 1 and status 2, and two issued
            // cheques, one due before the cut-off and one after.
            StandInFixture.Execute(@"INSERT INTO tblAccountNo (GAccountId, AccountNo, AccountName, GAccSubDetailID4) VALUES (@Account, N'77', @Name, @Sdtl)
INSERT INTO tblChkd (GChkdID, CheckNo, SarDate, CheckPrice, CheckStatus, GSubDetailId_Dar) VALUES (@Chkd, @No, N'1403/04/01', 250, N'1', @Sdtl), (@Other, @No2, N'1403/04/01', 90, N'2', @Sdtl)
INSERT INTO tblTransChkd (GChkdID, OperKind, GBankId) VALUES (@Chkd, 120, @Account), (@Other, 120, @Account)
INSERT INTO tblCheckDetail (CheckSerial, CheckDate, CheckPrice, CheckStatus, GAccountId) VALUES (@Serial, N'1403/04/02', 75, N'1', @Account), (@Serial + 1, N'1403/09/02', 75, N'1', @Account)",
                ("@Account", account), ("@Name", accountName), ("@Sdtl", sdtl), ("@Chkd", chkd), ("@Other", other), ("@No", checkNo), ("@No2", checkNo + "x"), ("@Serial", serial));

            // Only the status-1 cheque is returned for this bank; Single fails if the status-2 one
            // is also there. AccountName carries the cheque number.
            BoudjectModel received = BoudjectDAL.Select_Chkd("1403/05/01", NewAdmin()).Single(b => b.BankName == accountName);
            Assert.Equal(checkNo, received.AccountName);
            Assert.Equal(250m, received.CalcPrice);
            // Only the issued cheque due before the cut-off is returned. AccountName carries its
            // serial and bDate its date.
            BoudjectModel issued = BoudjectDAL.Select_Chkp("1403/05/01", NewAdmin()).Single(b => b.BankName == accountName);
            Assert.Equal(serial.ToString(), issued.AccountName);
            Assert.Equal("1403/04/02", issued.bDate);

            int year = 1500 + new Random().Next(100000);
            Guid employee = Guid.NewGuid();
            // Salary rows for month 2 (net of 900 - 900 = 0, nothing more) and month 3 (1000
            // total, 200 deductions, 70 employer insurance, 30 tax).
            StandInFixture.Execute(@"INSERT INTO tblEmploy (GEmpId, GSubDetailID) VALUES (@Emp, @Sdtl)
INSERT INTO tblSalary (GEmpID, sYear, sMonth, sTotalPrice, sSumKosor, sKarfarInsurance, sTax) VALUES (@Emp, @Year, N'2', 900, 900, 0, 0), (@Emp, @Year, N'3', 1000, 200, 70, 30)",
                ("@Emp", employee), ("@Sdtl", sdtl), ("@Year", year));
            List<BoudjectModel> payroll = BoudjectDAL.Select_Payrol(6, year, NewAdmin());
            // The expected values are month 3's figures times three, the months after it up to 6:
            // (1000 - 200) * 3 = 2400, 70 * 3 = 210 and 30 * 3 = 90.
            Assert.Equal(new[] { 2400m, 210m, 90m }, payroll.Select(b => b.CalcPrice));
            DataTable table = BoudjectDAL.Select_Payrol_Dataset(6, year, NewAdmin()).Tables[0];
            // The DataSet version shows the same first amount.
            Assert.Equal(2400m, table.Rows[0]["مبلغ"]);
        }

        // ---------- LCDAL ----------

        [Fact]
        public void Lc_insert_select_update_delete_and_code_checks()
        {
            Guid detail = Group(), sdtl = Guid.NewGuid();
            // A numeric code, which doubles as the sub-detail's code.
            string lcCode = (new Random().Next(100000, 999999)).ToString();
            StandInFixture.Execute("INSERT INTO tblSubDetailGroup (GSubDetailID, GDetailID, SubDetailCode, SubDetailName) VALUES (@Sdtl, @Detail, @Code, N'LC')",
                ("@Sdtl", sdtl), ("@Detail", detail), ("@Code", lcCode));
            LCModel lc = new LCModel { LcCode = lcCode, LcNo = "L-1", GSubDetailID = sdtl, LcPrice = 1000m, KalaAmount = 2.5m, LcCustName = "Seller" };
            // Insert returns the new LC id, which is written back for Update and Delete.
            lc.GLcID = LCDAL.Insert(lc);

            LCModel stored = LCDAL.SelectBySubDetailID(sdtl);
            Assert.Equal(lc.GLcID, stored.GLcID);
            // The date was not set, so it reads "".
            Assert.Equal("", stored.LcDate);
            Assert.Equal(2.5m, stored.KalaAmount);
            // SelectAll filters by detail group. Both an empty user and an admin find this LC.
            Assert.Equal(lc.GLcID, LCDAL.SelectAll(detail, Guid.Empty).Single().GLcID);
            Assert.Equal(lc.GLcID, LCDAL.SelectAll(detail, NewAdmin()).Single().GLcID);
            Assert.Contains(LCDAL.SelectAllByDataSet().Tables[0].Rows.Cast<DataRow>(), r => (Guid)r["GLcID"] == lc.GLcID && (string)r["کد تفصیل"] == lcCode);

            // SelectTekrarCode is true when another LC already holds the code. The LC's own id is
            // left out of the match, so the next check is false.
            Assert.True(LCDAL.SelectTekrarCode(lcCode, Guid.Empty));
            Assert.False(LCDAL.SelectTekrarCode(lcCode, lc.GLcID));

            stored.LcNo = "L-2";
            // Clearing the sub-detail takes the LC out of the lookups by sub-detail and by detail
            // group.
            stored.GSubDetailID = Guid.Empty;
            LCDAL.Update(stored);
            Assert.Null(LCDAL.SelectBySubDetailID(sdtl));
            Assert.Empty(LCDAL.SelectAll(detail, Guid.Empty));
            LCDAL.Delete(lc.GLcID);
            // After Delete the code is free again.
            Assert.False(LCDAL.SelectTekrarCode(lcCode, Guid.Empty));
        }

        [Fact]
        public void Lc_next_code_in_a_group_range()
        {
            // A random numeric range three wide, from min to max = min + 2.
            string min = "7" + new Random().Next(100000, 999999) + "00";
            string max = (long.Parse(min) + 2).ToString();
            DetailGroupModel group = new DetailGroupModel { MinSubDetailCode = min, MaxSubDetailCode = max };
            // With no LC in the range, the first free code is min.
            Assert.Equal(min, LCDAL.MaxSubDetailCode(group));
            LCDAL.Insert(new LCModel { LcCode = min });
            // After min is taken, the next code is min + 1.
            Assert.Equal((long.Parse(min) + 1).ToString(), LCDAL.MaxSubDetailCode(group));
            LCDAL.Insert(new LCModel { LcCode = max });
            // Once max is taken, the range gives "" instead of a code past max.
            Assert.Equal("", LCDAL.MaxSubDetailCode(group));
        }

        [Fact]
        public void Lc_report_sums_costs_and_prepayments_of_its_detail_ledger()
        {
            int year = 1500 + new Random().Next(100000);
            Guid sdtl = AccountAndSubDetail(Unique("A"), Unique("S")).Sdtl;
            // One account for costs and one for prepayments.
            Guid cost = AccountAndSubDetail(Unique("A"), Unique("S")).Acc, pre = AccountAndSubDetail(Unique("A"), Unique("S")).Acc;
            // LC codes stay numeric: MaxSubDetailCode casts every code.
            Guid lc = LCDAL.Insert(new LCModel { LcCode = new Random().Next(100000, 999999).ToString(), GSubDetailID = sdtl, LcPrice = 1000m });
            // The cost line holds the LC's sub-detail at level 5, and the prepayment lines hold it
            // at level 4. The 999 line is dated after the range.
            VoucherLine(year, "1403/02/01", cost, Guid.Empty, sdtl, Guid.Empty, 120m, 0m);
            VoucherLine(year, "1403/02/01", pre, sdtl, Guid.Empty, Guid.Empty, 300m, 50m);
            VoucherLine(year, "1403/11/01", pre, sdtl, Guid.Empty, Guid.Empty, 999m, 0m);

            // The prepayment list is quoted ids and the cost list ends with a comma; either way
            // each names one account.
            LCReportModel row = LCDAL.SelectReport("1403/01/01", "1403/06/31", null, null, "'" + pre + "'", cost + ",", year).Single(r => r.GLcID == lc);
            // The cost is the 120 debit.
            Assert.Equal(120m, row.LcEtebarCost);
            // The prepayment is 300 - 50 = 250.
            Assert.Equal(250m, row.LcPrePrice);
            // The remainder is the price minus the prepayment: 1000 - 250 = 750.
            Assert.Equal(750m, row.LcRemain);
            // The percent is 250 / 1000 = 25.
            Assert.Equal(25m, row.LcPrePercent);
            // Without a from-date the voucher numbers bound the sums; an empty account list sums nothing.
            row = LCDAL.SelectReport("", "1403/06/31", "1", "1", pre.ToString(), "", year).Single(r => r.GLcID == lc);
            Assert.Equal(0m, row.LcEtebarCost);
            // The cost sum is 0, and every voucher is numbered 1, so all three prepayment lines
            // count: 300 - 50 + 999 = 1249.
            Assert.Equal(1249m, row.LcPrePrice);
        }

        // ---------- BabatGroupDAL, BabatDAL, BabatCodingDAL, BabatCodingTafzilDAL, FormsToBabatDAL, UserToBabatDAL ----------

        private static BabatModel Reason(Guid group, string code, Guid user)
        {
            // The reason's code is the caller's, and its name is built from it.
            return new BabatModel { GBabatGroupID = group, BabatCode = code, BabatName = "Rent " + code, IsActiv = true, CreatedBy = user, CreatedDate = "1403/01/01", LastUpdatedBy = user };
        }

        [Fact]
        public void Babat_group_codes_and_a_group_with_reasons_stays()
        {
            // The next group code has three characters.
            string code = BabatGroupDAL.SelectBGCode();
            Assert.Equal(3, code.Length);
            Guid group = BabatGroupDAL.Insert(new BabatGroupModel { BGCode = code, BGName = Unique("Group ") });
            // Once a group takes that code, the next code is one higher.
            Assert.Equal(int.Parse(code) + 1, int.Parse(BabatGroupDAL.SelectBGCode()));
            Assert.Equal(code, BabatGroupDAL.Select(group).BGCode);
            Assert.Contains(BabatGroupDAL.SelectAll(), g => g.GBabatGroupID == group);
            Assert.Contains(BabatGroupDAL.SelectAllByDataSet().Tables[0].Rows.Cast<DataRow>(), r => (Guid)r["GBabatGroupID"] == group);

            BabatGroupDAL.Update(new BabatGroupModel { GBabatGroupID = group, BGCode = code, BGName = "Renamed" });
            Assert.Equal("Renamed", BabatGroupDAL.Select(group).BGName);

            BabatDAL.Insert(Reason(group, code + "0001", Guid.NewGuid()));
            // A group that still has reasons cannot be deleted; the database raises a
            // SqlException.
            Assert.Throws<System.Data.SqlClient.SqlException>(() => BabatGroupDAL.Delete(group));
            // The failed delete leaves the group in place.
            Assert.NotNull(BabatGroupDAL.Select(group));

            Guid empty = BabatGroupDAL.Insert(new BabatGroupModel { BGCode = "0", BGName = "Empty" });
            // A group with no reasons is deleted.
            BabatGroupDAL.Delete(empty);
            Assert.Null(BabatGroupDAL.Select(empty));
        }

        [Fact]
        public void Babat_insert_select_update_and_next_code_of_its_group()
        {
            Guid user = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO TUA_User (GuCode, uName) VALUES (@User, N'Accountant')", ("@User", user));
            Guid group = BabatGroupDAL.Insert(new BabatGroupModel { BGCode = "9", BGName = Unique("Group ") });
            // A group with no reasons starts its reasons at "0001".
            Assert.Equal("0001", BabatDAL.SelectGroupCode(group));

            BabatModel reason = Reason(group, "0090011", user);
            reason.GBabatID = BabatDAL.Insert(reason);
            BabatModel stored = BabatDAL.Select(reason.GBabatID);
            Assert.Equal("Accountant", stored.CreatedByName);
            // An unset LastUpdatedDate reads "".
            Assert.Equal("", stored.LastUpdatedDate);
            Assert.True(stored.IsActiv);
            // After "0090011", the last four digits 0011 plus one give "0012".
            Assert.Equal("0012", BabatDAL.SelectGroupCode(group));

            stored.IsActiv = false;
            // Update with a null date stores a value that still reads back as "".
            stored.LastUpdatedDate = null;
            BabatDAL.Update(stored);
            Assert.Equal("", BabatDAL.Select(reason.GBabatID).LastUpdatedDate);
            stored.LastUpdatedDate = "1403/02/02";
            BabatDAL.Update(stored);
            Assert.False(BabatDAL.SelectAll().Single(b => b.GBabatID == reason.GBabatID).IsActiv);

            BabatDAL.Delete(reason.GBabatID);
            Assert.Null(BabatDAL.Select(reason.GBabatID));
            // The reasons of a group are removed together; the group stays.
            Guid another = BabatDAL.Insert(Reason(group, "0090012", user));
            // DeleteByGBabatID takes the group's id.
            BabatDAL.DeleteByGBabatID(group);
            Assert.Null(BabatDAL.Select(another));
            Assert.NotNull(BabatGroupDAL.Select(group));
        }

        [Fact]
        public void Babat_coding_shows_its_reason_form_account_and_detail_kinds()
        {
            Guid group = BabatGroupDAL.Insert(new BabatGroupModel { BGCode = "8", BGName = "Costs" });
            Guid reason = BabatDAL.Insert(Reason(group, "0080001", Guid.NewGuid()));
            string accCode = Unique("A"), sdtlCode = Unique("S");
            var (acc, sdtl) = AccountAndSubDetail(accCode, sdtlCode);
            Guid form = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO Forms (GFormsID, FormCode, FormName) VALUES (@Form, N'F10', N'Payment')", ("@Form", form));

            // Tafzil4 and Tafzil5 are detail kind codes, and only the level-4 sub-detail is set.
            BabatCodingModel coding = new BabatCodingModel { GBabatID = reason, GFormsID = form, StartDate = "1403/01/01", GAccID = acc, Tafzil4 = 1, Tafzil5 = 2, GSubDetailID4 = sdtl };
            coding.GBabatCodingID = BabatCodingDAL.Insert(coding);
            BabatCodingModel stored = BabatCodingDAL.Select(coding.GBabatCodingID);
            // Select joins the reason's code, its group's name, the form's name, the account code
            // and the level-4 code.
            Assert.Equal("0080001", stored.BabatCode);
            Assert.Equal("Costs", stored.BabatGroupName);
            Assert.Equal("Payment", stored.FormsName);
            Assert.Equal(accCode, stored.AccCode);
            Assert.Equal(sdtlCode, stored.SubDetailCode4);
            // The level-5 sub-detail is unset and reads as Guid.Empty.
            Assert.Equal(Guid.Empty, stored.GSubDetailID5);
            // The level-5 kind name is the BabatCodingTafzil name for kind code 2.
            Assert.Equal(BabatCodingTafzilDAL.SelectAll().Single(t => t.TafzilTypeCode == 2).TafzilTypeName, stored.Tafzil5TypeName);

            stored.Tafzil6 = 3;
            stored.StartDate = "1403/07/01";
            BabatCodingDAL.Update(stored);
            // Update stores the new level-6 kind and start date.
            Assert.Equal(3, BabatCodingDAL.SelectAll().Single(c => c.GBabatCodingID == coding.GBabatCodingID).Tafzil6);
            Assert.Contains(BabatCodingDAL.SelectAllByDataSet().Tables[0].Rows.Cast<DataRow>(), r => (Guid)r["GBabatCodingID"] == coding.GBabatCodingID && (string)r["StartDate"] == "1403/07/01");
            BabatCodingDAL.Delete(coding.GBabatCodingID);
            Assert.Null(BabatCodingDAL.Select(coding.GBabatCodingID));
        }

        [Fact]
        public void Babat_forms_and_users()
        {
            Guid group = BabatGroupDAL.Insert(new BabatGroupModel { BGCode = "7", BGName = "Income" });
            Guid reason = BabatDAL.Insert(Reason(group, "0070001", Guid.NewGuid()));
            Guid form = Guid.NewGuid(), linked = Guid.NewGuid(), other = Guid.NewGuid();

            // The form id has no Forms row behind it; the link is still stored and listed.
            Guid link = FormsToBabatDAL.Insert(new FormsToBabatModel { GFormsID = form, GBabatID = reason });
            FormsToBabatModel formLink = FormsToBabatDAL.SelectAll().Single(f => f.GFormsToBabatID == link);
            Assert.Equal("Income", formLink.BabatGroupName);
            Assert.Equal("0070001", formLink.BabatCode);
            // DeleteAll clears every form link, so the list is empty afterwards, whatever other
            // tests had added.
            FormsToBabatDAL.DeleteAll();
            Assert.Empty(FormsToBabatDAL.SelectAll());

            // Two users, only one of which is linked below. uTitle is what the link list shows.
            StandInFixture.Execute("INSERT INTO TUA_User (GuCode, uName, uTitle) VALUES (@Linked, N'Linked', N'Cashier'), (@Other, N'Other', N'Clerk')", ("@Linked", linked), ("@Other", other));
            Guid userLink = UserToBabatDAL.Insert(new UserToBabatModel { GBabatID = reason, GuCode = linked });
            // SelectAll(reason) lists users together with their link to the reason, whether linked
            // or not.
            List<UserToBabatModel> users = UserToBabatDAL.SelectAll(reason);
            Assert.Equal(userLink, users.Single(u => u.GuCode == linked).GUserToBabatID);
            Assert.Equal("Cashier", users.Single(u => u.GuCode == linked).uTitle);
            // An unlinked user appears with an empty GUserToBabatID.
            Assert.Equal(Guid.Empty, users.Single(u => u.GuCode == other).GUserToBabatID);
            // The type pattern is needed because the id column may hold DBNull for unlinked users.
            Assert.Contains(UserToBabatDAL.SelectAllByDataSet().Tables[0].Rows.Cast<DataRow>(), r => r["GUserToBabatID"] is Guid g && g == userLink);

            UserToBabatDAL.Delete(userLink);
            // After the link is deleted, the user is still listed, with an empty link id.
            Assert.Equal(Guid.Empty, UserToBabatDAL.SelectAll(reason).Single(u => u.GuCode == linked).GUserToBabatID);
            UserToBabatDAL.Insert(new UserToBabatModel { GBabatID = reason, GuCode = other });
            // DeleteByGBabatId removes every link of the reason, leaving all users unlinked.
            UserToBabatDAL.DeleteByGBabatId(reason);
            Assert.All(UserToBabatDAL.SelectAll(reason), u => Assert.Equal(Guid.Empty, u.GUserToBabatID));
        }
    }
}
