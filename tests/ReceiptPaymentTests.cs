/*
 * Integration tests for the data-access classes behind cash boxes, bank accounts, Daryaft and
 * Pardakht documents, payment requests, bank templates and transactions, Moghayerat sheets,
 * liquidity figures, inquiry costs and VAT marks, run through xUnit against the database. Each
 * test seeds rows either through a DAL Insert or with raw SQL via StandInFixture.Execute, then
 * reads them back through the DAL select methods and asserts joined names, sums, filters and
 * deletions. Small private helpers create the coding, sub-detail, user, cash box, account and
 * document rows that the tests share. Financial years come from one shared counter, so per-year
 * counts see only a test's own rows. Several tests point the copy methods at the SQLCOM connection
 * string.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using JalnovoAccModel;
using Xunit;
using static CaldaNia.Tests.StandInFixture;

namespace CaldaNia.Tests
{
    /// <summary>Area 4: receipts, payments, cash boxes and bank accounts.</summary>
    [Collection("db")]
    public class ReceiptPaymentTests
    {
        // tblCoding, tblDetailGroup and tblSubDetailGroup rows are written by area 1's classes.
        private static Guid Coding(string code, string name)
        {
            // Writes a bare tblCoding row with a fresh GAccID, so a test can hang a cash box,
            // account or detail line on it and later check that the joined AccName comes back as
            // the name given here.
            Guid id = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO tblCoding (GAccID, AccCode, AccName) VALUES (@Id, @Code, @Name)", ("@Id", id), ("@Code", code), ("@Name", name));
            return id;
        }

        /// <summary>
        /// Builds a two-level detail: a tblDetailGroup row, then a tblSubDetailGroup row pointing
        /// at it through the shared group id. The group row is written first so the child's
        /// GDetailID names a row that already exists. Only the sub-detail id is returned, and tests
        /// pass it wherever a tafzil, payer, payee or sub4 id is expected before asserting the
        /// joined SubDetailName.
        /// </summary>
        private static Guid SubDetail(string code, string name)
        {
            Guid id = Guid.NewGuid(), group = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO tblDetailGroup (GDetailID, DetailName) VALUES (@Group, @Name)", ("@Group", group), ("@Name", name));
            StandInFixture.Execute("INSERT INTO tblSubDetailGroup (GSubDetailID, GDetailID, SubDetailCode, SubDetailName) VALUES (@Id, @Group, @Code, @Name)",
                ("@Id", id), ("@Group", group), ("@Code", code), ("@Name", name));
            return id;
        }

        /// <summary>
        /// Creates a cash box with 250 in the slot read back as CurrentPrice. A fresh Guid goes
        /// into the slot that CashDAL.Update later fills from GAccDarID, so each box gets its own
        /// Dar account id for DuplicateDarCode to match. The remaining ids are left as Guid.Empty.
        /// </summary>
        private static Guid NewCash(string name, Guid acc, Guid tafzil)
        {
            return CashDAL.Insert(name, 100, 250, acc, tafzil, Guid.Empty, Guid.Empty, Guid.NewGuid(), Guid.Empty, Guid.Empty, Guid.Empty,
                Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty);
        }

        /// <summary>
        /// Creates a bank account with 300 in the slot read back as AccPrice and an account number
        /// built by Unique. The bank and bankSub ids default to Guid.Empty through default(Guid),
        /// so only tests that sum the bank ledger or look accounts up by bank pass them.
        /// </summary>
        private static Guid NewAccount(string name, Guid acc, Guid sub4, Guid bank = default(Guid), Guid bankSub4 = default(Guid))
        {
            return AccountNoDAL.Insert(Unique("No"), name, 1000, 300, "desc", acc, bank, Guid.NewGuid(), sub4, Guid.Empty, Guid.Empty,
                bankSub4, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, 0, true, false, Guid.Empty);
        }

        /// <summary>
        /// Full cash-box cycle: the box is found by id, by name, by sub-detail and in the full
        /// list. AccName comes from the tblCoding row that Coding wrote.
        /// </summary>
        [Fact]
        public void Cash_insert_select_update_delete()
        {
            string name = Unique("Cash ");
            Guid acc = Coding(Unique("A"), "Sandogh");
            Guid tafzil = SubDetail(Unique("T"), "Tafzil");
            Guid gCash = NewCash(name, acc, tafzil);

            CashModel cash = CashDAL.Select(gCash);
            Assert.Equal(name, cash.CashName);
            Assert.Equal(250, cash.CurrentPrice);
            Assert.Equal("Sandogh", cash.AccName);
            Assert.Equal(gCash, CashDAL.SelectByName(name).GCashID);
            Assert.Equal(gCash, CashDAL.SelectByGSubDetailID(tafzil).GCashID);
            Assert.Contains(CashDAL.SelectAll(), c => c.GCashID == gCash);
            // Index 0 of the lookup list is expected to carry CashID 0 whatever boxes other tests
            // have created, so the list opens with an entry of that id ahead of the stored boxes.
            Assert.Equal(0, CashDAL.SelectAllForLookUp()[0].CashID);

            Guid vakh = Coding(Unique("V"), "Vosul");
            // The Dar account id is passed back from the row just read so the update keeps it, and
            // vakh goes into the slot that SelectNew reports as AccVakhName.
            CashDAL.Update(gCash, name + "2", 1, 2, acc, tafzil, Guid.Empty, Guid.Empty, cash.GAccDarID, Guid.Empty, Guid.Empty, Guid.Empty,
                vakh, Guid.Empty, Guid.Empty);
            // SelectNew is the read that brings AccVakhName with it, which is why it replaces
            // Select here.
            cash = CashDAL.SelectNew(gCash);
            Assert.Equal(name + "2", cash.CashName);
            Assert.Equal("Vosul", cash.AccVakhName);

            CashDAL.Delete(gCash);
            // Once a box is deleted, Select returns null rather than an empty model. Later tests
            // use the same null check after their deletes.
            Assert.Null(CashDAL.Select(gCash));
        }

        /// <summary>
        /// The ids here are raw Guids with no tblCoding rows, so the duplicate checks compare ids
        /// only. A box is not a duplicate of itself. Another box id with the same GAccID and
        /// GTafzilID is a duplicate, and changing only the tafzil clears the match, so both ids
        /// must agree.
        /// </summary>
        [Fact]
        public void Cash_duplicate_needs_same_account_and_details_on_another_box()
        {
            Guid acc = Guid.NewGuid(), tafzil = Guid.NewGuid();
            Guid gCash = NewCash(Unique("Cash "), acc, tafzil);
            CashModel mine = CashDAL.Select(gCash);
            Assert.False(CashDAL.DuplicateCode(mine));

            CashModel other = new CashModel { GCashID = Guid.NewGuid(), GAccID = acc, GTafzilID = tafzil };
            Assert.True(CashDAL.DuplicateCode(other));
            other.GTafzilID = Guid.NewGuid();
            Assert.False(CashDAL.DuplicateCode(other));

            // DuplicateDarCode needs only the Dar account id: a model with a new box id and mine's
            // GAccDarID counts as a duplicate even though its other ids are empty.
            CashModel dar = new CashModel { GCashID = Guid.NewGuid(), GAccDarID = mine.GAccDarID };
            Assert.True(CashDAL.DuplicateDarCode(dar));
        }

        /// <summary>
        /// Covers the config, cheque and sync selectors of cash boxes. The box is linked to one
        /// ConfigCash row marked as default and to one tblChkd cheque.
        /// </summary>
        [Fact]
        public void Cash_by_config_cheques_and_sync()
        {
            Guid gCash = NewCash(Unique("Cash "), Guid.NewGuid(), Guid.NewGuid());
            Guid config = Guid.NewGuid(), chkd = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO ConfigCash (GConfigID, GCashID, IsDefualt) VALUES (@Config, @Cash, 1)", ("@Config", config), ("@Cash", gCash));
            StandInFixture.Execute("INSERT INTO tblChkd (GChkdID, GCashID) VALUES (@Chkd, @Cash)", ("@Chkd", chkd), ("@Cash", gCash));

            List<CashModel> byConfig = CashDAL.SelectAllByConfig(config);
            // Only one box is linked to the config, yet two rows come back and the linked box sits
            // at index 1. The list therefore starts with an extra entry before the configured
            // boxes, and IsDefualt reflects the ConfigCash flag.
            Assert.Equal(2, byConfig.Count);
            Assert.True(byConfig[1].IsDefualt);
            // The id list is one string holding a quoted cheque id, a blank entry and an unknown
            // id. The blank and unknown entries match nothing, so exactly one box is returned. A
            // null list gives an empty result rather than an exception.
            Assert.Equal(gCash, CashDAL.SelectAllByChkds("'" + chkd + "', ," + Guid.NewGuid()).Single().GCashID);
            Assert.Empty(CashDAL.SelectAllByChkds(null));

            // SelectAll with a date string returns the boxes whose SyncLastUpdate row is later
            // than that date. The row here is one day after the argument, and Single shows that no
            // other box has a later sync mark.
            StandInFixture.Execute("INSERT INTO SyncLastUpdate (GOperId, LastUpdatedDate) VALUES (@Id, '2030-01-02')", ("@Id", gCash));
            Assert.Equal(gCash, CashDAL.SelectAll("2030-01-01").Single().GCashID);
            // SelectAllWithAccountNo lists this box with CashID 1.
            Assert.Contains(CashDAL.SelectAllWithAccountNo(), c => c.GCashID == gCash && c.CashID == 1);
        }

        /// <summary>
        /// InsertUpdate inserts a box whose id is new and updates it when the id already exists. On
        /// the second call the name change is stored but GCompanyID keeps its first value, so the
        /// update path leaves the company untouched.
        /// </summary>
        [Fact]
        public void Cash_upsert_and_copy_keep_existing_rows()
        {
            CashModel cash = new CashModel { GCashID = Guid.NewGuid(), CashName = Unique("Cash "), GAccID = Guid.NewGuid(), GAccDarID = Guid.NewGuid(), GCompanyID = Guid.NewGuid() };
            CashDAL.InsertUpdate(new List<CashModel> { cash });
            Guid company = cash.GCompanyID;
            cash.CashName += "2";
            cash.GCompanyID = Guid.NewGuid();
            CashDAL.InsertUpdate(new List<CashModel> { cash });
            CashModel stored = CashDAL.Select(cash.GCashID);
            Assert.Equal(cash.CashName, stored.CashName);
            Assert.Equal(company, stored.GCompanyID);

            // SQLCOM is read from the configuration so the copy methods write into the same
            // database the tests read, and copied rows can be checked with the ordinary Select.
            string connection = ConfigurationManager.ConnectionStrings["SQLCOM"].ConnectionString;
            cash.CashName = "not copied";
            CashModel copy = new CashModel { GCashID = Guid.NewGuid(), CashName = Unique("Copy "), GAccID = Guid.NewGuid(), GAccDarID = Guid.NewGuid() };
            // The list mixes the existing box, renamed only in memory, with a new one. The stored
            // name survives while the new box is inserted, so InsertToOtherDB adds missing ids and
            // leaves present ones alone. InsertInOtherDB on the copied box then runs without
            // disturbing it, and the box still reads back with its name.
            CashDAL.InsertToOtherDB(new List<CashModel> { cash, copy }, connection);
            CashDAL.InsertInOtherDB(new List<CashModel> { copy }, connection);
            Assert.Equal(stored.CashName, CashDAL.Select(cash.GCashID).CashName);
            Assert.Equal(copy.CashName, CashDAL.Select(copy.GCashID).CashName);

            // SelectByAccID turns true as soon as any tblSanadrad line uses the account id. Before
            // the insert no voucher line references the fresh Guid.
            Guid acc = Guid.NewGuid();
            Assert.False(CashDAL.SelectByAccID(acc));
            StandInFixture.Execute("INSERT INTO tblSanadrad (GAccID) VALUES (@Acc)", ("@Acc", acc));
            Assert.True(CashDAL.SelectByAccID(acc));
        }

        /// <summary>
        /// Full account cycle, including the lookup by sub-detail and the lookup that passes the
        /// account's own id to SelectByBankID.
        /// </summary>
        [Fact]
        public void AccountNo_insert_select_update_activate_delete()
        {
            string name = Unique("Account ");
            Guid acc = Coding(Unique("A"), "Pardakhtani");
            Guid sub4 = SubDetail(Unique("S"), "Sub");
            Guid gAccount = NewAccount(name, acc, sub4);

            AccountNoModel account = AccountNoDAL.Select(gAccount);
            Assert.Equal(name, account.AccountName);
            Assert.Equal(300, account.AccPrice);
            Assert.True(account.YearMonth && account.IsActive);
            Assert.Equal(gAccount, AccountNoDAL.SelectByGSubDetailID(sub4).GAccountId);
            Assert.Equal(gAccount, AccountNoDAL.SelectByBankID(gAccount).GAccountId);

            // The update sets a fixed account number and passes 2, false, true as its last three
            // arguments. They read back as BankTypeId 2 and Ask56 true, and AccName still joins
            // through the same tblCoding row.
            AccountNoDAL.Update(gAccount, "123", name, 5, 6, "d2", acc, Guid.Empty, Guid.Empty, sub4, Guid.Empty, Guid.Empty,
                Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, 2, false, true);
            account = AccountNoDAL.SelectNew(gAccount);
            Assert.Equal("123", account.AccountNo);
            Assert.Equal("Pardakhtani", account.AccName);
            Assert.True(account.Ask56);
            Assert.Equal(2, account.BankTypeId);

            // SetActive(false) is enough to drop the account from SelectAllForLookUp with nothing
            // else changed, so the lookup lists active accounts.
            Assert.Contains(AccountNoDAL.SelectAllForLookUp(), a => a.GAccountId == gAccount);
            AccountNoDAL.SetActive(gAccount, false);
            Assert.DoesNotContain(AccountNoDAL.SelectAllForLookUp(), a => a.GAccountId == gAccount);

            AccountNoDAL.Delete(gAccount);
            Assert.Null(AccountNoDAL.Select(gAccount));
        }

        /// <summary>
        /// Only voucher lines of the requested year on both the bank account and the bank
        /// sub-detail count toward AccPrice, taken as debit minus credit. In the first voucher's
        /// year: (500 − 0) + (200 − 300) = 400. The 1000 line without a sub-detail and the 50 line
        /// of the other year are left out. A year with no lines gives 0, and the account is still
        /// listed.
        /// </summary>
        [Fact]
        public void AccountNo_remain_sums_the_year_on_the_bank_ledger()
        {
            Guid bank = Guid.NewGuid(), bankSub = Guid.NewGuid();
            Guid gAccount = NewAccount(Unique("Account "), Guid.NewGuid(), Guid.NewGuid(), bank, bankSub);
            Guid sanad = Guid.NewGuid(), other = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO tblSanad (GSanadID, FinancialYear) VALUES (@S, 1401), (@O, 1402)", ("@S", sanad), ("@O", other));
            StandInFixture.Execute(@"INSERT INTO tblSanadrad (GSanadID, GAccID, GSubDetailID, Debit, Credit) VALUES
                (@S, @Bank, @Sub, 500, 0), (@S, @Bank, @Sub, 200, 300), (@S, @Bank, NULL, 1000, 0), (@O, @Bank, @Sub, 50, 0)",
                ("@S", sanad), ("@O", other), ("@Bank", bank), ("@Sub", bankSub));

            Assert.Equal(400, AccountNoDAL.SelectAll(1401).Single(a => a.GAccountId == gAccount).AccPrice);
            Assert.Equal(0, AccountNoDAL.SelectAll(1399).Single(a => a.GAccountId == gAccount).AccPrice);
        }

        /// <summary>
        /// Each Duplic method takes the id to exclude as its last argument. The same account and
        /// sub4 under another id count as a duplicate, the account itself does not, and a different
        /// sub4 clears the match. The bank check and the GDarjID check behave the same way.
        /// </summary>
        [Fact]
        public void AccountNo_duplicates_exclude_the_account_itself()
        {
            Guid acc = Guid.NewGuid(), sub4 = Guid.NewGuid(), bank = Guid.NewGuid();
            Guid gAccount = NewAccount(Unique("Account "), acc, sub4, bank, Guid.Empty);
            AccountNoModel a = AccountNoDAL.Select(gAccount);
            Assert.True(AccountNoDAL.DuplicPardakhtani(acc, sub4, Guid.Empty, Guid.Empty, Guid.NewGuid()));
            Assert.False(AccountNoDAL.DuplicPardakhtani(acc, sub4, Guid.Empty, Guid.Empty, gAccount));
            Assert.False(AccountNoDAL.DuplicPardakhtani(acc, Guid.NewGuid(), Guid.Empty, Guid.Empty, Guid.NewGuid()));
            Assert.True(AccountNoDAL.DuplicBank(bank, Guid.Empty, Guid.Empty, Guid.Empty, Guid.NewGuid()));
            Assert.True(AccountNoDAL.DuplicVusul(a.GDarjID, Guid.Empty, Guid.Empty, Guid.Empty, Guid.NewGuid()));
            Assert.False(AccountNoDAL.DuplicVusul(a.GDarjID, Guid.Empty, Guid.Empty, Guid.Empty, gAccount));
        }

        /// <summary>
        /// Two cheques are written for the account: one with PardakhtTypeCode 1 and no sub-detail,
        /// one with code 3 and its own sub-detail. For type 1, SelectForEbtalChkp takes the
        /// account's GAccID and sub4 name and reports the cheque's GOperID as GBankID.
        /// </summary>
        [Fact]
        public void AccountNo_of_issued_cheques()
        {
            Guid acc = Guid.NewGuid(), sub4 = SubDetail(Unique("S"), "Sub4");
            Guid gAccount = NewAccount(Unique("Account "), acc, sub4);
            Guid serial = Guid.NewGuid(), oper = Guid.NewGuid(), serial3 = Guid.NewGuid(), chequeSub = Guid.NewGuid();
            StandInFixture.Execute(@"INSERT INTO tblCheckDetail (GSerialId, GOperID, GAccountId, PardakhtTypeCode, GSubDetailID) VALUES
                (@Serial, @Oper, @Account, 1, NULL), (@Serial3, @Oper, @Account, 3, @Sub)",
                ("@Serial", serial), ("@Oper", oper), ("@Account", gAccount), ("@Serial3", serial3), ("@Sub", chequeSub));

            AccountNoModel ebtal = AccountNoDAL.SelectForEbtalChkp(serial);
            Assert.Equal(acc, ebtal.GAccID);
            Assert.Equal("Sub4", ebtal.AccSubDetailName4);
            Assert.Equal(oper, ebtal.GBankID);
            // Type 3 takes the organisation's GEntezamAccID, and no account while it is not set.
            OrganDescDAL.Select();
            // These UPDATEs have no WHERE clause, so they change every tblOrganDesc row and the
            // setting holds for the whole database while this test runs.
            StandInFixture.Execute("UPDATE tblOrganDesc SET GEntezamAccID = NULL");
            Assert.Null(AccountNoDAL.SelectForEbtalChkp(serial3));
            Guid entezam = Guid.NewGuid();
            StandInFixture.Execute("UPDATE tblOrganDesc SET GEntezamAccID = @E", ("@E", entezam));
            AccountNoModel ebtal3 = AccountNoDAL.SelectForEbtalChkp(serial3);
            Assert.Equal(entezam, ebtal3.GAccID);
            Assert.Equal(chequeSub, ebtal3.GAccSubDetailID4);
            // For type 3 the sub-detail comes from the cheque row itself rather than the account's
            // sub4, and YearMonth is false.
            Assert.False(ebtal3.YearMonth);

            // The three cheque lookups resolve to the same account. The comma list names both
            // serials yet yields one row, so an account appears once however many of its cheques
            // are listed.
            Assert.Equal(gAccount, AccountNoDAL.SelectByChkp(serial).GAccountId);
            Assert.Equal(gAccount, AccountNoDAL.SelectForVosulChkp(serial3).GAccountId);
            Assert.Equal(gAccount, AccountNoDAL.SelectAllByChkps(serial + "," + serial3).Single().GAccountId);
            // An admin user sees the account in the cheque lookup. A plain user with nothing else
            // set up does not.
            Assert.Contains(AccountNoDAL.SelectByGuCodeForLookUpChkP(User("Admin", true)), x => x.GAccountId == gAccount);
            Assert.DoesNotContain(AccountNoDAL.SelectByGuCodeForLookUpChkP(User("Clerk")), x => x.GAccountId == gAccount);
        }

        [Fact]
        public void AccountNo_of_a_cheque_issued_through_CheckDetailDAL()
        {
            Guid acc = Guid.NewGuid();
            Guid gAccount = NewAccount(Unique("Account "), acc, Guid.Empty);
            // CheckDetailDAL.Insert returns the cheque serial, which is the key SelectForEbtalChkp
            // looks up. Type 1 with no sub-detail makes it report the account's GAccID.
            Guid serial = CheckDetailDAL.Insert(Guid.NewGuid(), 1, gAccount, "1403/03/01", 100, "", "", "0", Guid.Empty, Guid.NewGuid(), 0, Guid.Empty, Guid.Empty, Guid.Empty, 0, 0, Guid.Empty);
            Assert.Equal(acc, AccountNoDAL.SelectForEbtalChkp(serial).GAccID);
            // Blank entries of the list are skipped.
            Assert.Equal(gAccount, AccountNoDAL.SelectAllByChkps("'" + serial + "', ,").Single().GAccountId);
        }

        [Fact]
        public void AccountNo_by_config_sync_and_copies()
        {
            Guid gAccount = NewAccount(Unique("Account "), Guid.NewGuid(), Guid.NewGuid());
            Guid config = Guid.NewGuid();
            // ConfigBank and SyncLastUpdate link the account for SelectAllByConfig and for the
            // dated SelectAll, as the cash-box test does for boxes.
            StandInFixture.Execute("INSERT INTO ConfigBank (GConfigID, GAccountNoID, IsDefualt) VALUES (@Config, @Account, 1)", ("@Config", config), ("@Account", gAccount));
            Assert.Contains(AccountNoDAL.SelectAllByConfig(config), a => a.GAccountId == gAccount);
            StandInFixture.Execute("INSERT INTO SyncLastUpdate (GOperId, LastUpdatedDate) VALUES (@Id, '2030-01-02')", ("@Id", gAccount));
            Assert.Equal(gAccount, AccountNoDAL.SelectAll("2030-01-01").Single().GAccountId);

            AccountNoModel model = AccountNoDAL.Select(gAccount);
            model.AccountName = Unique("Renamed ");
            AccountNoModel copy = new AccountNoModel { GAccountId = Guid.NewGuid(), AccountName = Unique("Copy "), AccountNo = "1", Description = "" };
            // InsertUpdate on a known id stores the new name.
            AccountNoDAL.InsertUpdate(new List<AccountNoModel> { model });
            Assert.Equal(model.AccountName, AccountNoDAL.Select(gAccount).AccountName);
            string connection = ConfigurationManager.ConnectionStrings["SQLCOM"].ConnectionString;
            // InsertToOtherDB stores the new account, which Select then finds by its id. The
            // InsertInOtherDB call gets a model carrying only an id, and nothing is asserted about
            // that row.
            AccountNoDAL.InsertToOtherDB(new List<AccountNoModel> { copy }, connection);
            AccountNoDAL.InsertInOtherDB(new List<AccountNoModel> { new AccountNoModel { GAccountId = Guid.NewGuid() } }, connection);
            Assert.Equal(copy.AccountName, AccountNoDAL.Select(copy.GAccountId).AccountName);
        }
    
        /// <summary>
        /// Shared source of financial years for the Daryaft, Pardakht, request and bank-transaction
        /// tests. Starting far above the years written elsewhere in this class keeps per-year
        /// counts away from those rows.
        /// </summary>
        private static int year = 5000;

        /// <summary>
        /// Interlocked.Increment makes each call return a distinct year even if calls overlap; the
        /// first call returns 5001. Tests assert exact counts per year, such as two receipts in
        /// SelectAll(fy), and that holds only if no other test writes that year.
        /// </summary>
        private static int NewYear()
        {
            return System.Threading.Interlocked.Increment(ref year);
        }

        /// <summary>
        /// Builds an unsaved Daryaft model whose TotPrice is cash + fish, so (100, 50) gives 150.
        /// CanChangePrice is false and the texts are fixed, and the given financial year keeps the
        /// row among the calling test's own.
        /// </summary>
        private static DaryaftModel NewDaryaft(int financialYear, string no, string date, decimal cash, decimal fish)
        {
            return new DaryaftModel
            {
                RegDate = date, DaryaftNo = no, DaryaftDate = date, FinancialYear = financialYear, TotPrice = cash + fish,
                CashPrice = cash, FishPrice = fish, FishNo = "F1", Description = "receipt", DaryaftKind = "1", AtfNo = "",
                CreatedDate = date, CanChangePrice = false
            };
        }

        /// <summary>
        /// Writes a TUA_User row and returns its GuCode. Names given here come back as
        /// CreatedByName, LastUpdatedByName and similar fields, and isAdmin decides what the cheque
        /// lookup shows.
        /// </summary>
        private static Guid User(string name, bool isAdmin = false)
        {
            Guid id = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO TUA_User (GuCode, uName, isAdmin) VALUES (@Id, @Name, @Admin)", ("@Id", id), ("@Name", name), ("@Admin", isAdmin));
            return id;
        }

        /// <summary>
        /// Full Daryaft cycle with one detail line and one card payment on a terminal row in
        /// DefineKartKhan.
        /// </summary>
        [Fact]
        public void Daryaft_insert_select_update_delete_with_lines_and_card_payments()
        {
            int fy = NewYear();
            Guid creator = User(Unique("U"));
            DaryaftModel d = NewDaryaft(fy, "7", "1402/01/10", 100, 50);
            d.CreatedBy = creator;
            // Insert returns the new id and also writes it into the model, which is why
            // d.GDaryaftID matches.
            Guid gDaryaft = DaryaftDAL.Insert(d);
            Assert.Equal(d.GDaryaftID, gDaryaft);

            Guid acc = Coding(Unique("A"), "Bedehkaran");
            Guid payer = SubDetail(Unique("P"), "Payer");
            // A detail line of 400 on the coded account and payer. The master's AccName and
            // SubDetailName are read from it.
            Guid line = DaryaftDetailDAL.Insert(gDaryaft, acc, payer, Guid.Empty, Guid.Empty, 400, Guid.Empty, 0, 1, "line", Guid.Empty);
            Guid kartkhan = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO DefineKartKhan (GKartKhanID, KartKhanName, TerminalNo) VALUES (@K, N'POS 1', N'T-1')", ("@K", kartkhan));
            DaryaftKartKhanDAL.Insert(new DaryaftKartKhanModel { GDaryaftId = gDaryaft, GKartKhanID = kartkhan, TransNo = "9", CardNo = "6037", TransDate = "1402/01/10", KartkhanPrice = 250 });

            DaryaftModel read = DaryaftDAL.Select(gDaryaft);
            // The asserted totals match CashPrice + FishPrice + card amount: 100 + 50 + 250 = 400.
            // After CashPrice becomes 300 below, they match 300 + 50 + 250 = 600.
            Assert.Equal(400, read.TotalPrice);
            Assert.Equal("Bedehkaran", read.AccName);
            Assert.Equal("Payer", read.SubDetailName);
            Assert.False(read.CanChangePrice);
            // The line's Description joins the account name, the sub-detail name and two further
            // empty parts with " // ", which is why it ends in "//  // ".
            Assert.Equal("Bedehkaran // Payer //  // ", DaryaftDetailDAL.SelectAll(gDaryaft).Single().Description);
            Assert.Equal(line, DaryaftDetailDAL.Selectd(gDaryaft).Single().GDaryaftDetailID);
            DaryaftKartKhanModel card = DaryaftKartKhanDAL.SelectAll(gDaryaft).Single();
            Assert.Equal("T-1", card.TerminalNo);
            // HasGardesh reports whether any card payment uses the terminal. It turns false below
            // once this receipt's card rows are deleted.
            Assert.True(DaryaftKartKhanDAL.HasGardesh(kartkhan));

            Guid editor = User("Editor");
            read.CashPrice = 300;
            read.LastUpdatedBy = editor;
            read.LastUpdatedDate = "1402/01/11";
            // Update takes LastUpdatedBy from the model and leaves CreatedBy as inserted. The
            // editor's name is read back through TUA_User.
            DaryaftDAL.Update(read);
            read = DaryaftDAL.Select(gDaryaft);
            Assert.Equal(600, read.TotalPrice);
            Assert.Equal("Editor", read.LastUpdatedByName);
            Assert.Equal(creator, read.CreatedBy);

            // Lines and card payments are removed with their own DeleteByDaryaftID calls before
            // the master is deleted. Delete also receives the user who deletes it.
            DaryaftDetailDAL.DeleteByDaryaftID(gDaryaft);
            DaryaftKartKhanDAL.DeleteByDaryaftID(gDaryaft);
            Assert.Empty(DaryaftDetailDAL.SelectAll(gDaryaft));
            Assert.False(DaryaftKartKhanDAL.HasGardesh(kartkhan));
            DaryaftDAL.Delete(gDaryaft, editor);
            Assert.Null(DaryaftDAL.Select(gDaryaft));
        }

        /// <summary>
        /// SelectMaxNo gives the next number of the year padded to six digits, or first + 1 when
        /// the year has none: "0" gives 000001 and "500" gives 000501. With 41 and 9 stored the
        /// next is 000042, so numbers compare as numbers (as text, "9" would win). The 99 of
        /// another year is ignored.
        /// </summary>
        [Fact]
        public void Daryaft_numbers_follow_the_highest_of_the_year_or_the_first_number()
        {
            int fy = NewYear();
            Assert.Equal("000001", DaryaftDAL.SelectMaxNo("0", fy));
            Assert.Equal("000501", DaryaftDAL.SelectMaxNo("500", fy));
            DaryaftDAL.Insert(NewDaryaft(fy, "41", "1402/01/01", 1, 0));
            DaryaftDAL.Insert(NewDaryaft(fy, "9", "1402/01/01", 1, 0));
            DaryaftDAL.Insert(NewDaryaft(fy + 1000, "99", "1402/01/01", 1, 0));
            Assert.Equal("000042", DaryaftDAL.SelectMaxNo("0", fy));
        }

        /// <summary>
        /// UpdateSentStatus with 2 hides a receipt from SelectAll(fy, 0), while SelectAll(fy) lists
        /// both. Setting it back to 0 restores it, so the second argument filters on the sent
        /// status.
        /// </summary>
        [Fact]
        public void Daryaft_sent_status_filters_and_sanad_link()
        {
            int fy = NewYear();
            Guid sent = DaryaftDAL.Insert(NewDaryaft(fy, "1", "1402/02/01", 10, 0));
            Guid kept = DaryaftDAL.Insert(NewDaryaft(fy, "2", "1402/02/01", 20, 0));
            DaryaftDAL.UpdateSentStatus(sent, 2);
            Assert.Equal(new[] { kept }, DaryaftDAL.SelectAll(fy, 0).Select(x => x.GDaryaftID));
            Assert.Equal(2, DaryaftDAL.SelectAll(fy).Count);
            DaryaftDAL.UpdateSentStatus(sent, 0);
            Assert.Equal(2, DaryaftDAL.SelectAll(fy, 0).Count);

            Guid sanad = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO tblSanad (GSanadID, FinancialYear, SanadNo, ZamimeCount) VALUES (@S, @Y, N'77', 3)", ("@S", sanad), ("@Y", fy));
            // InsertSanadID links the voucher to the receipt, and Select then reports the
            // voucher's SanadNo.
            DaryaftDAL.InsertSanadID(sanad, kept);
            Assert.Equal("77", DaryaftDAL.Select(kept).SanadNo);

            // SelectCashPosByDate takes only a date, with no year, so receipts of other tests on
            // the same date may add to the 10 + 20 written here; hence ">= 30". A date with no
            // receipts gives a model with 0 rather than null.
            DaryaftModel cashPos = DaryaftDAL.SelectCashPosByDate("1402/02/01");
            Assert.True(cashPos.CashPrice >= 30);
            Assert.Equal(0, DaryaftDAL.SelectCashPosByDate("1300/01/01").CashPrice);
        }

        /// <summary>
        /// SelectAllForGrid(fy, parent) lists receipts created by users that the parent may view
        /// through TUA_ChildUser, so the stranger's receipt is left out. ZamimeCount comes from the
        /// linked voucher and the creator's name from TUA_User.
        /// </summary>
        [Fact]
        public void Daryaft_grid_shows_the_receipts_of_child_users()
        {
            int fy = NewYear();
            Guid parent = User("Parent"), child = User("Child"), stranger = User("Stranger");
            StandInFixture.Execute("INSERT INTO TUA_ChildUser (ParentGuCode, GuCode, CanView) VALUES (@P, @C, 1)", ("@P", parent), ("@C", child));
            DaryaftModel mine = NewDaryaft(fy, "1", "1402/03/01", 5, 0);
            mine.CreatedBy = child;
            DaryaftModel other = NewDaryaft(fy, "2", "1402/03/01", 5, 0);
            other.CreatedBy = stranger;
            Guid gMine = DaryaftDAL.Insert(mine);
            DaryaftDAL.Insert(other);
            Guid sanad = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO tblSanad (GSanadID, SanadNo, ZamimeCount) VALUES (@S, N'1', 2)", ("@S", sanad));
            DaryaftDAL.InsertSanadID(sanad, gMine);

            DaryaftModel row = DaryaftDAL.SelectAllForGrid(fy, parent).Single();
            Assert.Equal(gMine, row.GDaryaftID);
            Assert.Equal(2, row.ZamimeCount);
            Assert.Equal("Child", row.CreatedByName);
            Assert.Equal(gMine, DaryaftDAL.SelectByDaryaftIDForGrid(gMine, 100).GDaryaftID);
            // With 101 as the second argument no row matches, and an empty model carrying
            // Guid.Empty is returned rather than null.
            Assert.Equal(Guid.Empty, DaryaftDAL.SelectByDaryaftIDForGrid(gMine, 101).GDaryaftID);
        }

        /// <summary>
        /// Two receipts point at one pre-invoice, whose PreFactorNo is reported.
        /// SelectSumPishDaryaft adds their totals, 100 + (30 + 20) = 150, and leaves out the
        /// receipt passed as the second argument (150 − 100 = 50). It gives 0 for Guid.Empty, and
        /// an unknown pre-invoice makes SelectByGPreFactorId return null.
        /// </summary>
        [Fact]
        public void Daryaft_of_pre_invoices_and_sale_instalments()
        {
            int fy = NewYear();
            Guid preFactor = Guid.NewGuid(), saleFactor = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO PreFactorMaster (GPreFactorMasterID, PreFactorNo) VALUES (@P, N'PF-1')", ("@P", preFactor));
            DaryaftModel first = NewDaryaft(fy, "1", "1402/04/01", 100, 0);
            first.GPreFactorMasterId = preFactor;
            DaryaftModel second = NewDaryaft(fy, "2", "1402/04/02", 30, 20);
            second.GPreFactorMasterId = preFactor;
            Guid gFirst = DaryaftDAL.Insert(first), gSecond = DaryaftDAL.Insert(second);

            Assert.Equal("PF-1", DaryaftDAL.SelectByGPreFactorId(preFactor).PreFactorNo);
            Assert.Equal(150, DaryaftDAL.SelectSumPishDaryaft(preFactor, Guid.Empty));
            Assert.Equal(50, DaryaftDAL.SelectSumPishDaryaft(preFactor, gFirst));
            Assert.Equal(0, DaryaftDAL.SelectSumPishDaryaft(Guid.Empty, Guid.Empty));
            Assert.Null(DaryaftDAL.SelectByGPreFactorId(Guid.NewGuid()));

            // Three instalment rows: the first receipt gets 30 + 70 = 100, its whole total, and
            // the second gets 10. SelectAllBySaleFactor counts receipts rather than rows, giving
            // 2. SelectForTasvie reports the second receipt with 50 − 10 = 40 remaining.
            StandInFixture.Execute(@"INSERT INTO SaleFactorGhest (GSaleFactorMasterID, GDaryaftID, PayPrice) VALUES
                (@F, @D1, 30), (@F, @D1, 70), (@F, @D2, 10)", ("@F", saleFactor), ("@D1", gFirst), ("@D2", gSecond));
            Assert.Equal(2, DaryaftDAL.SelectAllBySaleFactor(saleFactor).Count);
            // The first receipt is paid off; the second (50) has 40 left.
            DaryaftModel open = DaryaftDAL.SelectForTasvie(fy).Single();
            Assert.Equal(gSecond, open.GDaryaftID);
            Assert.Equal(40, open.RemainPrice);
            Assert.Equal(10, open.PaidPrice);
        }

        /// <summary>
        /// InsertWithGDaryaftID keeps the caller's id and stores CanChangePrice as true although
        /// the model says false.
        /// </summary>
        [Fact]
        public void Daryaft_copies_keep_the_given_ids()
        {
            int fy = NewYear();
            DaryaftModel d = NewDaryaft(fy, "1", "1402/05/01", 10, 0);
            d.GDaryaftID = Guid.NewGuid();
            Assert.Equal(d.GDaryaftID, DaryaftDAL.InsertWithGDaryaftID(d));
            Assert.True(DaryaftDAL.Select(d.GDaryaftID).CanChangePrice);

            string connection = ConfigurationManager.ConnectionStrings["SQLCOM"].ConnectionString;
            DaryaftModel copy = NewDaryaft(fy, "2", "1402/05/01", 10, 0);
            copy.GDaryaftID = Guid.NewGuid();
            // Calling InsertInOtherDB twice with the same receipt adds it once: the year then
            // holds the first receipt and the copy, two in all.
            DaryaftDAL.InsertInOtherDB(copy, connection);
            DaryaftDAL.InsertInOtherDB(copy, connection);
            Assert.Equal(2, DaryaftDAL.SelectAll(fy).Count);

            DaryaftDetailModel line = new DaryaftDetailModel { GDaryaftDetailID = Guid.NewGuid(), GDaryaftID = copy.GDaryaftID, Price = 10, pDescription = "" };
            // Each list holds the same item twice, and SelectAll finds a single detail row. The
            // card copy is stored too, since its terminal then has a card payment.
            DaryaftDetailDAL.InsertInOtherDB(new List<DaryaftDetailModel> { line, line }, connection);
            DaryaftKartKhanModel card = new DaryaftKartKhanModel { DaryaftKartKhanId = Guid.NewGuid(), GDaryaftId = copy.GDaryaftID, GKartKhanID = Guid.NewGuid(), TransNo = "", CardNo = "", TransDate = "" };
            DaryaftKartKhanDAL.InsertInOtherDB(new List<DaryaftKartKhanModel> { card, card }, connection);
            Assert.Single(DaryaftDetailDAL.SelectAll(copy.GDaryaftID));
            Assert.True(DaryaftKartKhanDAL.HasGardesh(card.GKartKhanID));
        }

        /// <summary>
        /// One receipt with a line on payer, a card payment of 7, and two tblChkd cheques of 4 and
        /// 5 whose GOperID is the receipt. The report sums them per receipt (4 + 5 = 9, and 7) and
        /// filters by detail and date range.
        /// </summary>
        [Fact]
        public void Daryaft_report_filters_by_detail_and_dates()
        {
            int fy = NewYear();
            Guid payer = SubDetail(Unique("P"), "Payer"), other = SubDetail(Unique("P"), "Other");
            DaryaftModel d = NewDaryaft(fy, "1", "1390/06/01", 10, 0);
            Guid gDaryaft = DaryaftDAL.Insert(d);
            DaryaftDetailDAL.Insert(gDaryaft, Guid.NewGuid(), payer, Guid.Empty, Guid.Empty, 10, Guid.Empty, 0, 0, "", Guid.Empty);
            Guid kartkhan = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO DefineKartKhan (GKartKhanID, KartKhanName, TerminalNo) VALUES (@K, N'POS', N'T')", ("@K", kartkhan));
            DaryaftKartKhanDAL.Insert(new DaryaftKartKhanModel { GDaryaftId = gDaryaft, GKartKhanID = kartkhan, TransNo = "", CardNo = "", TransDate = "", KartkhanPrice = 7 });
            StandInFixture.Execute("INSERT INTO tblChkd (GOperID, CheckPrice) VALUES (@D, 4), (@D, 5)", ("@D", gDaryaft));

            System.Data.DataTable report = DaryaftDAL.SelectReport(payer, "1390/06/01", "1390/06/30", Guid.NewGuid(), false).Tables[0];
            Assert.Equal(1, report.Rows.Count);
            Assert.Equal(9m, report.Rows[0]["جمع چک"]);
            Assert.Equal(7m, report.Rows[0]["جمع کارتخوان"]);
            // With the last argument true and Guid.Empty as the detail, the receipt is still
            // reported, and a terminal-number column carries "T".
            Assert.Equal("T", DaryaftDAL.SelectReport(Guid.Empty, "1390/06/01", "1390/06/30", Guid.NewGuid(), true).Tables[0].Rows[0]["شماره ترمینال"]);
            // Another detail, or a range after the receipt's date, returns no rows.
            Assert.Equal(0, DaryaftDAL.SelectReport(other, "1390/06/01", "1390/06/30", Guid.NewGuid(), false).Tables[0].Rows.Count);
            Assert.Equal(0, DaryaftDAL.SelectReport(payer, "1390/07/01", "1390/07/30", Guid.NewGuid(), false).Tables[0].Rows.Count);

            // SelectReport_WEB takes just the detail and the range, and reports the line's
            // SubDetailName.
            System.Data.DataTable web = DaryaftDAL.SelectReport_WEB(payer, "1390/06/01", "1390/06/30").Tables[0];
            Assert.Equal("Payer", web.Rows.Cast<System.Data.DataRow>().Single()["SubDetailName"]);
        }

        /// <summary>
        /// Posted Daryaft rows are compared with AndroidDaryaftMaster rows of the same user and
        /// period. In the cash row, column 1 holds the posted cash (100), column 2 the app cash
        /// (90) and column 3 the difference, 100 − 90 = 10. The status-3 app row of 1000 is not
        /// counted.
        /// </summary>
        [Fact]
        public void Daryaft_by_app_users_compares_posted_and_app_amounts()
        {
            int fy = NewYear();
            Guid user = User("Seller"), customer = Guid.NewGuid();
            DaryaftModel posted = NewDaryaft(fy, "1", "1402/07/10", 100, 20);
            Guid gPosted = DaryaftDAL.Insert(posted);
            DaryaftModel before = NewDaryaft(fy, "2", "1402/07/01", 5, 0);
            Guid gBefore = DaryaftDAL.Insert(before);
            StandInFixture.Execute(@"INSERT INTO AndroidDaryaftMaster (GDaryaftID, GCustomerId, DaryaftDate, CashPrice, FishPrice, Discount, GCreatedBy, FinancialYear, StatusCode) VALUES
                (@P, @C, N'1402/07/10', 90, 20, 3, @U, @Y, 1), (@B, @C, N'1402/07/01', 5, 0, 0, @U, @Y, 1), (NEWID(), @C, N'1402/07/10', 1000, 0, 0, @U, @Y, 3)",
                ("@P", gPosted), ("@B", gBefore), ("@C", customer), ("@U", user), ("@Y", fy));

            // The user list is passed as a string with spaces, quotes and a trailing comma around
            // the id.
            System.Data.DataTable t = DaryaftDAL.SelectByUsers(fy, " '" + user + "' ,", "1402/07/05", "1402/07/30").Tables[0];
            System.Data.DataRow cash = t.Rows.Cast<System.Data.DataRow>().Single(r => (string)r[0] == "دریافت نقد");
            Assert.Equal(100m, Convert.ToDecimal(cash[1]));
            Assert.Equal(90m, Convert.ToDecimal(cash[2]));
            Assert.Equal(10m, Convert.ToDecimal(cash[3]));
            // SelectBeforDaryaftByUsers sums the receipts dated before the start date, and only
            // the 5 receipt lies before it. An empty user list gives 0.
            Assert.Equal(5m, DaryaftDAL.SelectBeforDaryaftByUsers(fy, user.ToString(), "1402/07/05"));
            Assert.Equal(0m, DaryaftDAL.SelectBeforDaryaftByUsers(fy, "", "1402/07/05"));
        }

        /// <summary>
        /// Three app receipts for one customer and seller: an open one with a visitor and two
        /// cheques, one that also exists as a Daryaft row, and one with StatusCode 3.
        /// </summary>
        [Fact]
        public void AndroidDaryaft_lists_update_and_summary()
        {
            int fy = NewYear();
            Guid parent = User("Parent"), seller = User("Seller"), customer = Guid.NewGuid(), branch = Guid.NewGuid(), visitor = Guid.NewGuid();
            Guid visitorSub = SubDetail(Unique("V"), "Visitor sub");
            StandInFixture.Execute("INSERT INTO TUA_ChildUser (ParentGuCode, GuCode, CanView) VALUES (@P, @C, 1)", ("@P", parent), ("@C", seller));
            StandInFixture.Execute("INSERT INTO tblCustomer (GCustomerId, CustNo, CustName) VALUES (@C, N'C1', N'Customer')", ("@C", customer));
            StandInFixture.Execute("INSERT INTO Branches (GBranchId, BranchName) VALUES (@B, N'Branch')", ("@B", branch));
            StandInFixture.Execute("INSERT INTO Customer2Branch (GCustomerID, GBranchID) VALUES (@C, @B)", ("@C", customer), ("@B", branch));
            StandInFixture.Execute("INSERT INTO Vizitor (GVisitorID, VizitorName, GSubDetailID) VALUES (@V, N'Visitor', @S)", ("@V", visitor), ("@S", visitorSub));
            Guid open = Guid.NewGuid(), posted = Guid.NewGuid(), rejected = Guid.NewGuid();
            StandInFixture.Execute(@"INSERT INTO AndroidDaryaftMaster (GDaryaftID, GCustomerId, DaryaftDate, CashPrice, FishPrice, Discount, GCreatedBy, GSubDetailID5, FinancialYear, StatusCode) VALUES
                (@O, @C, N'1402/08/10', 10, 0, 1, @U, @V, @Y, 1), (@P, @C, N'1402/08/01', 20, 0, 0, @U, NULL, @Y, 1), (@R, @C, N'1402/08/10', 40, 0, 0, @U, NULL, @Y, 3)",
                ("@O", open), ("@P", posted), ("@R", rejected), ("@C", customer), ("@U", seller), ("@V", visitor), ("@Y", fy));
            StandInFixture.Execute("INSERT INTO AndroidDaryaftChequeDetail (GChequeID, GDaryaftID, ChequeNo, ChequePrice) VALUES (NEWID(), @O, N'1', 3), (NEWID(), @O, N'2', 4)", ("@O", open));
            DaryaftModel d = NewDaryaft(fy, "1", "1402/08/01", 20, 0);
            d.GDaryaftID = posted;
            DaryaftDAL.Insert(d);

            List<AndroidDaryaftModel> all = AndroidDaryaftDAL.SelectAll(fy);
            Assert.Equal(3, all.Count);
            // SelectAll reports StatusCode 2 for the app receipt that has a matching Daryaft row,
            // though its stored code is 1.
            Assert.Equal(2, all.Single(a => a.GDaryaftID == posted).StatusCode);
            Assert.Equal("Customer", all[0].CustName);

            // The parent, as viewer of the seller's rows, gets only the open receipt; the posted
            // and status-3 ones drop out. ChequePrice is 3 + 4 = 7, the branch comes through
            // Customer2Branch, and the visitor and its sub-detail name come through the id stored
            // in GSubDetailID5.
            AndroidDaryaftModel mine = AndroidDaryaftDAL.SelectAllByUser(fy, parent).Single();
            Assert.Equal(open, mine.GDaryaftID);
            Assert.Equal(7, mine.ChequePrice);
            Assert.Equal("Branch", mine.BranchName);
            Assert.Equal("Visitor", mine.VizitorName);
            Assert.Equal("Visitor sub", mine.SubDetailName5);
            // The seller has no TUA_ChildUser row of its own, so its own query returns nothing.
            Assert.Empty(AndroidDaryaftDAL.SelectAllByUser(fy, seller));

            mine.CashPrice = 15;
            mine.DaryaftDesc = "edited";
            mine.FishNo = "";
            mine.LastUpdatedDate = "1402/08/11";
            mine.GLastUpdatedBy = parent;
            // Update stores the new cash, text and editor, while the visitor link stays as read.
            AndroidDaryaftDAL.Update(mine);
            mine = AndroidDaryaftDAL.SelectAllByUser(fy, parent).Single();
            Assert.Equal(15, mine.CashPrice);
            Assert.Equal("Parent", mine.LastUpdatedByName);
            Assert.Equal(visitor, mine.GVisitorID);

            AndroidDaryaftChequeModel cheque = AndroidDaryaftDAL.SelectChequeByGDaryaftID(open).Single(c => c.ChequeNo == "1");
            cheque.ChequePrice = 30;
            cheque.BranchName = cheque.CheckFor = cheque.CheckSubject = cheque.ChequeDate = cheque.HesabNo = "";
            // UpdateCheque changes one cheque from 3 to 30, so the pair now sums to 30 + 4 = 34.
            AndroidDaryaftDAL.UpdateCheque(cheque);
            Assert.Equal(34, AndroidDaryaftDAL.SelectChequeByGDaryaftID(open).Sum(c => c.ChequePrice));

            // Before the period: the posted 20; in it: cash 15, cheques 34, discount 1; the rejected one is left out.
            System.Data.DataRowCollection rows = AndroidDaryaftDAL.SelectByUser(fy, "N'" + seller + "'", "1402/08/05", "1402/08/30").Tables[0].Rows;
            // The seller id is passed as an N-prefixed quoted literal, and column 1 of the five
            // rows is read in the order listed.
            Assert.Equal(new[] { 20m, 15m, 0m, 34m, 1m }, rows.Cast<System.Data.DataRow>().Select(r => Convert.ToDecimal(r[1])));
        }

        /// <summary>
        /// Builds an unsaved Pardakht model whose TotPrice is cash + bank. With isRequest true it
        /// is a payment order, which PardakhtDAL.Select no longer returns but SelectRequest does.
        /// </summary>
        private static PardakhtModel NewPardakht(int financialYear, string no, decimal cash, decimal bank, bool isRequest = false)
        {
            return new PardakhtModel
            {
                RegDate = "1402/01/01", PardakhtNo = no, PardakhtDate = "1402/01/01", FinancialYear = financialYear, TotPrice = cash + bank,
                CashPrice = cash, BankPrice = bank, Description = "payment", PardakhtKind = "1", PeygiriNo = "P", AtfNo = "",
                CreatedDate = "1402/01/01", IsRequest = isRequest
            };
        }

        /// <summary>
        /// Full Pardakht cycle with one detail line and one tblCheckDetail cheque whose GOperID is
        /// the payment.
        /// </summary>
        [Fact]
        public void Pardakht_insert_select_update_delete_with_lines()
        {
            int fy = NewYear();
            Guid creator = User("Creator");
            PardakhtModel p = NewPardakht(fy, "5", 100, 200);
            p.CreatedBy = creator;
            Guid gPardakht = PardakhtDAL.Insert(p);
            Assert.Equal(p.GPardakhtID, gPardakht);

            Guid acc = Coding(Unique("A"), "Bestankaran");
            Guid payee = SubDetail(Unique("P"), "Payee");
            Guid line = PardakhtDetailDAL.Insert(new PardakhtDetailModel { GPardakhtID = gPardakht, GAccID = acc, GTafzilID = payee, Price = 300, pDescription = "rent", ArticleTypeCode = 2, ShebaNo = "IR120170000000123456789012", OwnerName = "Owner" });
            StandInFixture.Execute("INSERT INTO tblCheckDetail (GOperID, CheckPrice) VALUES (@P, 50)", ("@P", gPardakht));

            PardakhtModel read = PardakhtDAL.Select(gPardakht);
            // 350 is 300 plus the 50 cheque. Cash + bank and the detail line both come to 300
            // here, so either could supply that part.
            Assert.Equal(350, read.TotalPrice);
            Assert.Equal("Bestankaran", read.AccName);
            Assert.Equal("Payee", read.SubDetailName);
            Assert.Equal(2, read.ArticleTypeCode);
            Assert.Equal("Creator", read.CreatedByName);
            Assert.Contains(PardakhtDAL.SelectAll(), x => x.GPardakhtID == gPardakht);
            Assert.Equal(gPardakht, PardakhtDAL.SelectByPardakhtIDForGrid(gPardakht).GPardakhtID);
            // SelectRequest finds payment orders, and this payment is not one.
            Assert.Null(PardakhtDAL.SelectRequest(gPardakht));

            PardakhtDetailModel detail = PardakhtDetailDAL.SelectAll(gPardakht, fy).Single();
            Assert.Equal(line, detail.GPardakhtDetailID);
            // The line's Description uses the same " // " join as Daryaft lines.
            Assert.Equal("Bestankaran // Payee //  // ", detail.Description);
            // SelectForEbtalChkp takes a payment id and returns its line with the payee; an
            // unknown id gives null.
            Assert.Equal(payee, PardakhtDetailDAL.SelectForEbtalChkp(gPardakht).GTafzilID);
            Assert.Null(PardakhtDetailDAL.SelectForEbtalChkp(Guid.NewGuid()));
            // SelectAllByDataSetForBank takes quoted payment ids with a trailing comma, plus a
            // date that is echoed into the date column.
            System.Data.DataRow bank = PardakhtDetailDAL.SelectAllByDataSetForBank("'" + gPardakht + "',", "1402/01/02").Tables[0].Rows[0];
            Assert.Equal("17", bank["کد بانک"]);
            Assert.Equal("1402/01/02", bank["تاريخ"]);

            read.PardakhtNo = "6";
            read.LastUpdatedBy = User("Editor");
            read.LastUpdatedDate = "1402/01/03";
            PardakhtDAL.Update(read);
            read = PardakhtDAL.Select(gPardakht);
            Assert.Equal("6", read.PardakhtNo);
            Assert.Equal("Editor", read.LastUpdatedByName);

            read.BankPrice = 10;
            // UpdateRenge stores the changed BankPrice and keeps both the last editor and the
            // creator.
            PardakhtDAL.UpdateRenge(new List<PardakhtModel> { read });
            read = PardakhtDAL.Select(gPardakht);
            Assert.Equal(10, read.BankPrice);
            Assert.Equal("Editor", read.LastUpdatedByName);
            Assert.Equal(creator, read.CreatedBy);

            Guid moved = Guid.NewGuid();
            // Update_PardakhtId(new, old) moves the lines to another payment id, which need not
            // exist as a payment. The old payment is left with none, and the lines are then
            // deleted under the new id.
            PardakhtDetailDAL.Update_PardakhtId(moved, gPardakht);
            Assert.Empty(PardakhtDetailDAL.SelectAll(gPardakht, fy));
            PardakhtDetailDAL.DeleteByPardakhtID(moved);
            Assert.Empty(PardakhtDetailDAL.SelectAll(moved, fy));
            PardakhtDAL.Delete(gPardakht, creator);
            Assert.Null(PardakhtDAL.Select(gPardakht));
        }

        /// <summary>
        /// RemainPrice depends on the account's CredKind: kind 1 gives debit − credit, 500 − 100 =
        /// 400; kind 2 gives credit − debit, 700 − 100 = 600. The line of the status-9 voucher is
        /// left out, and a year with no voucher gives 0 on every line.
        /// </summary>
        [Fact]
        public void PardakhtDetail_remain_follows_the_nature_of_the_account()
        {
            int fy = NewYear();
            Guid gPardakht = PardakhtDAL.Insert(NewPardakht(fy, "1", 1, 0));
            Guid debtor = Guid.NewGuid(), creditor = Guid.NewGuid(), payee = Guid.NewGuid(), sanad = Guid.NewGuid(), voided = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO tblCoding (GAccID, AccCode, CredKind) VALUES (@D, N'D', 1), (@C, N'C', 2)", ("@D", debtor), ("@C", creditor));
            StandInFixture.Execute("INSERT INTO tblSanad (GSanadID, FinancialYear, Status) VALUES (@S, @Y, 1), (@V, @Y, 9)", ("@S", sanad), ("@V", voided), ("@Y", fy));
            StandInFixture.Execute(@"INSERT INTO tblSanadrad (GSanadID, GAccID, GSubDetailID, Debit, Credit) VALUES
                (@S, @D, @P, 500, 100), (@S, @C, @P, 100, 700), (@V, @D, @P, 1000, 0)", ("@S", sanad), ("@V", voided), ("@D", debtor), ("@C", creditor), ("@P", payee));
            PardakhtDetailDAL.Insert(new PardakhtDetailModel { GPardakhtID = gPardakht, GAccID = debtor, GTafzilID = payee, Price = 1 });
            PardakhtDetailDAL.Insert(new PardakhtDetailModel { GPardakhtID = gPardakht, GAccID = creditor, GTafzilID = payee, Price = 1 });

            List<PardakhtDetailModel> lines = PardakhtDetailDAL.SelectAll(gPardakht, fy);
            Assert.Equal(400, lines.Single(l => l.GAccID == debtor).RemainPrice);
            Assert.Equal(600, lines.Single(l => l.GAccID == creditor).RemainPrice);
            Assert.All(PardakhtDetailDAL.SelectAll(gPardakht, fy + 1), l => Assert.Equal(0, l.RemainPrice));
        }

        /// <summary>
        /// SelectMaxNo works as for Daryaft: with 41 and 7 stored, the next number is 000042.
        /// </summary>
        [Fact]
        public void Pardakht_numbers_sent_status_sanad_and_grid()
        {
            int fy = NewYear();
            Assert.Equal("000001", PardakhtDAL.SelectMaxNo("0", fy));
            Guid parent = User("Parent"), child = User("Child");
            StandInFixture.Execute("INSERT INTO TUA_ChildUser (ParentGuCode, GuCode, CanView) VALUES (@P, @C, 1)", ("@P", parent), ("@C", child));
            PardakhtModel mine = NewPardakht(fy, "41", 5, 0);
            mine.CreatedBy = child;
            PardakhtModel other = NewPardakht(fy, "7", 5, 0);
            other.CreatedBy = User("Stranger");
            Guid gMine = PardakhtDAL.Insert(mine), gOther = PardakhtDAL.Insert(other);
            Assert.Equal("000042", PardakhtDAL.SelectMaxNo("0", fy));

            Guid account = NewAccount(Unique("Bank "), Guid.NewGuid(), Guid.NewGuid());
            PardakhtDetailDAL.Insert(new PardakhtDetailModel { GPardakhtID = gMine, Price = 5, CardNo = "6037" });
            Guid sanad = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO tblSanad (GSanadID, SanadNo, ZamimeCount) VALUES (@S, N'12', 4)", ("@S", sanad));
            PardakhtDAL.InsertSanadID(sanad, gMine);
            StandInFixture.Execute("UPDATE tblPardakht SET GBankID = @A WHERE GPardakhtID = @P", ("@A", account), ("@P", gMine));

            // Only the child's payment appears for the parent. It carries its voucher number and
            // ZamimeCount, the line's CardNo, and the name of the account set as GBankID by the
            // raw UPDATE.
            PardakhtModel row = PardakhtDAL.SelectAllByOperKind_FinancialYear(fy, parent).Single();
            Assert.Equal(gMine, row.GPardakhtID);
            Assert.Equal(4, row.ZamimeCount);
            Assert.Equal("12", row.SanadNo);
            Assert.Equal("6037", row.CardNo);
            Assert.Equal(AccountNoDAL.Select(account).AccountName, row.BankName);
            // With 0 as the first argument, the DataSet variant lists both payments of the year.
            Assert.Equal(2, PardakhtDAL.SelectAllByOperKind_FinancialYearDataSet(0, fy).Tables[0].Rows.Count);

            // SelectAllForTransfer filters on the sent status: 3 finds gOther, and 0 finds the
            // untouched gMine.
            PardakhtDAL.UpdateSentStatus(gOther, 3);
            Assert.Equal(gOther, PardakhtDAL.SelectAllForTransfer(fy, 3).Single().GPardakhtID);
            Assert.Equal(gMine, PardakhtDAL.SelectAllForTransfer(fy, 0).Single().GPardakhtID);
        }

        [Fact]
        public void Pardakht_orders_statuses_and_print()
        {
            int fy = NewYear();
            // SelectLastCode gives the next free status code, so a status inserted under it moves
            // the next value on by one.
            int code = PardakhtReqStatusDAL.SelectLastCode();
            PardakhtReqStatusDAL.Insert(new PardakhtReqStatusModel { PardakhtReqStatusCode = code, PardakhtReqStatusName = "Approved", PrintCode = "A", Printable = true });
            // Update overwrites the whole row: Printable, which the update model leaves unset,
            // turns false.
            PardakhtReqStatusDAL.Update(new PardakhtReqStatusModel { PardakhtReqStatusCode = code, PardakhtReqStatusName = "Paid", PrintCode = "P", Payed = true });
            PardakhtReqStatusModel status = PardakhtReqStatusDAL.Select(code);
            Assert.True(status.Payed && !status.Printable);
            Assert.Equal(code + 1, PardakhtReqStatusDAL.SelectLastCode());
            Assert.Contains(PardakhtReqStatusDAL.SelectAll(), s => s.PardakhtReqStatusCode == code);

            Guid first = PardakhtDAL.Insert(NewPardakht(fy, "1", 10, 20, true));
            Guid second = PardakhtDAL.Insert(NewPardakht(fy, "2", 30, 0, true));
            // The list starts with a comma, quotes one id and ends with a non-Guid token. The
            // results fit a check that all listed orders share one status: true while neither is
            // set, false once only the first is updated, true again after both are, and true for
            // an empty list.
            string list = "," + first + ",'" + second + "', bad";
            Assert.True(PardakhtDAL.CheckAllReqStatus(list));
            PardakhtDAL.UpdateReqStatus("," + first, code);
            Assert.False(PardakhtDAL.CheckAllReqStatus(list));
            PardakhtDAL.UpdateReqStatus(list, code);
            Assert.True(PardakhtDAL.CheckAllReqStatus(list));
            Assert.True(PardakhtDAL.CheckAllReqStatus(""));
            Assert.Equal("Paid", PardakhtDAL.SelectRequest(first).PardakhtReqStatusName);
            // Orders are payments with IsRequest set, and Select does not return them.
            Assert.Null(PardakhtDAL.Select(first));

            Guid account = NewAccount(Unique("Bank "), Guid.NewGuid(), Guid.NewGuid());
            StandInFixture.Execute("INSERT INTO tblCheckDetail (GOperID, GAccountId, CheckSerial, CheckPrice) VALUES (@P, @A, 100001, 15)", ("@P", first), ("@A", account));
            // The print of one order gives two rows once a cheque is recorded against it. The
            // request-amount column adds up to the order's 10 + 20 = 30.
            System.Data.DataTable print = PardakhtDAL.SelectRequestPrint("," + first).Tables[0];
            Assert.Equal(2, print.Rows.Count);
            Assert.Equal(30m, print.Rows.Cast<System.Data.DataRow>().Sum(r => Convert.ToDecimal(r["جمع مبلغ درخواست"])));

            Guid request = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO RequestPardakht (RequestPardakhtId, RequestPardakhtNo) VALUES (@R, N'900009')", ("@R", request));
            // The first order is linked twice to one request, yet SelectAllRequest lists it once
            // with the request number. The unlinked order gets an empty string rather than null.
            StandInFixture.Execute("INSERT INTO RequestPardakhtDetail (RequestPardakhtId, GPardakhtId) VALUES (@R, @P), (@R, @P)", ("@R", request), ("@P", first));
            List<PardakhtModel> requests = PardakhtDAL.SelectAllRequest(fy);
            Assert.Equal(2, requests.Count);
            Assert.Equal("900009", requests.Single(r => r.GPardakhtID == first).ReqPardakhtNo);
            Assert.Equal("", requests.Single(r => r.GPardakhtID == second).ReqPardakhtNo);

            PardakhtReqStatusDAL.Delete(code);
            Assert.Null(PardakhtReqStatusDAL.Select(code));
        }

        [Fact]
        public void Pardakht_copies_and_sale_returns()
        {
            int fy = NewYear();
            string connection = ConfigurationManager.ConnectionStrings["SQLCOM"].ConnectionString;
            PardakhtModel p = NewPardakht(fy, "1", 10, 0);
            p.GPardakhtID = Guid.NewGuid();
            p.GSaleReturnFactorMasterID = Guid.NewGuid();
            // Calling InsertInOtherDB twice still leaves one payment to find through its
            // sale-return id; an unknown id gives null.
            PardakhtDAL.InsertInOtherDB(p, connection);
            PardakhtDAL.InsertInOtherDB(p, connection);
            Assert.Equal(p.GPardakhtID, PardakhtDAL.SelectByGSaleReturnFactorMasterID(p.GSaleReturnFactorMasterID).GPardakhtID);
            Assert.Null(PardakhtDAL.SelectByGSaleReturnFactorMasterID(Guid.NewGuid()));

            PardakhtDetailModel line = new PardakhtDetailModel { GPardakhtDetailID = Guid.NewGuid(), GPardakhtID = p.GPardakhtID, Price = 10, pDescription = "" };
            PardakhtDetailModel second = new PardakhtDetailModel { GPardakhtDetailID = Guid.NewGuid(), GPardakhtID = p.GPardakhtID, Price = 5, pDescription = "" };
            // Every line not yet in the destination is copied, the payment's second line too.
            PardakhtDetailDAL.InsertInOtherDB(new List<PardakhtDetailModel> { line, second }, connection);
            // Copying an already present line again adds nothing, so the prices stay 5 and 10.
            PardakhtDetailDAL.InsertInOtherDB(new List<PardakhtDetailModel> { line }, connection);
            Assert.Equal(new[] { 5m, 10m }, PardakhtDetailDAL.SelectAll(p.GPardakhtID, fy).Select(d => d.Price).OrderBy(x => x));
        }

        private static RequestPardakhtModel NewRequest(int financialYear, string no, Guid createdBy)
        {
            // The request date and creation date are both built from the financial year, so year
            // filters see the request in that year.
            return new RequestPardakhtModel
            {
                RequestPardakhtNo = no, RequestPardakhtDate = financialYear + "/01/15", RequestPardakhtTime = "10:00",
                RequestPardakhtDesc = "request", RequestPardakhtStatusCode = 1, GCreatedBy = createdBy, CreatedDate = financialYear + "/01/15"
            };
        }

        private static Guid NewRequestLine(Guid request, decimal cash, decimal bank, Guid payee = default(Guid))
        {
            // Saves a request line whose Price is cash + bank and returns its id. The payee
            // defaults to Guid.Empty.
            return RequestPardakhtDetailDAL.Insert(new RequestPardakhtDetailModel
            {
                RequestPardakhtId = request, RpdDate = "1402/02/01", Babat = "rent", Price = cash + bank, CashPrice = cash, BankPrice = bank,
                RequestPardakhtStatusCode = 1, GSubDetailId = payee
            });
        }

        [Fact]
        public void RequestPardakht_insert_select_update_list_delete()
        {
            int fy = NewYear();
            Guid parent = User("Parent"), child = User("Child");
            StandInFixture.Execute("INSERT INTO TUA_ChildUser (ParentGuCode, GuCode, CanView) VALUES (@P, @C, 1)", ("@P", parent), ("@C", child));
            Guid tankhahCost = Guid.NewGuid(), tankhah = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO TanKhah (GTankhahID, TankhahName) VALUES (@T, N'Holder')", ("@T", tankhah));
            StandInFixture.Execute("INSERT INTO TankhahCost (GTankhahCostID, GTankhahID, TankhahCostNo) VALUES (@C, @T, N'TC-1')", ("@C", tankhahCost), ("@T", tankhah));

            // SelectNextNo gives the highest request number plus one, padded to six digits, and
            // storing that number moves it on by one. The 999999 request is written only after
            // this check and belongs to a stranger that the parent may not view.
            string no = RequestPardakhtDAL.SelectNextNo();
            RequestPardakhtModel model = NewRequest(fy, no, child);
            model.GTankhahCostId = tankhahCost;
            Guid request = RequestPardakhtDAL.Insert(model);
            Assert.Equal((int.Parse(no) + 1).ToString().PadLeft(6, '0'), RequestPardakhtDAL.SelectNextNo());
            RequestPardakhtDAL.Insert(NewRequest(fy, "999999", User("Stranger")));

            // Select joins in the creator's name, the tankhah cost number and the holder's name.
            RequestPardakhtModel read = RequestPardakhtDAL.Select(request);
            Assert.Equal("Child", read.CreatedByName);
            Assert.Equal("TC-1", read.TankhahCostNo);
            Assert.Equal("Holder", read.TankhahName);
            Assert.Equal(request, RequestPardakhtDAL.SelectByGTankhahCostId(tankhahCost).RequestPardakhtId);
            Assert.Null(RequestPardakhtDAL.SelectByGPreFactorMasterId(Guid.NewGuid()));
            Assert.Null(RequestPardakhtDAL.SelectByGRequestBuyId(Guid.NewGuid()));
            // SelectAll(parent, fy) lists requests of viewable users in that year, and the next
            // year gives nothing.
            Assert.Equal(request, RequestPardakhtDAL.SelectAll(parent, fy).Single().RequestPardakhtId);
            Assert.Empty(RequestPardakhtDAL.SelectAll(parent, fy + 1));

            read.RequestPardakhtDesc = "changed";
            read.GLastUpdatedBy = parent;
            // Clearing GTankhahCostId in the update removes the link, so the lookup by that cost
            // returns null.
            read.GTankhahCostId = Guid.Empty;
            RequestPardakhtDAL.Update(read);
            read = RequestPardakhtDAL.Select(request);
            Assert.Equal("changed", read.RequestPardakhtDesc);
            Assert.Equal("Parent", read.LastUpdatedByName);
            Assert.Null(RequestPardakhtDAL.SelectByGTankhahCostId(tankhahCost));

            read.RequestPardakhtStatusCode = 2;
            // UpdateStatus moves the request from status list 1 to list 2 for the same viewer.
            RequestPardakhtDAL.UpdateStatus(read);
            Assert.Contains(RequestPardakhtDAL.SelectAllByStatus(2, parent), r => r.RequestPardakhtId == request);
            Assert.DoesNotContain(RequestPardakhtDAL.SelectAllByStatus(1, parent), r => r.RequestPardakhtId == request);

            RequestPardakhtDAL.Delete(request);
            Assert.Null(RequestPardakhtDAL.Select(request));
        }

        [Fact]
        public void RequestPardakhtDetail_lines_sums_and_approval()
        {
            int fy = NewYear();
            Guid creator = User("Creator"), approver = User("Approver");
            // The creator is made its own child so that the status lists, queried with the creator
            // as viewer, include its own lines.
            StandInFixture.Execute("INSERT INTO TUA_ChildUser (ParentGuCode, GuCode, CanView) VALUES (@C, @C, 1)", ("@C", creator));
            Guid request = RequestPardakhtDAL.Insert(NewRequest(fy, "1", creator));
            Guid payee = SubDetail(Unique("S"), "Payee");
            Guid first = NewRequestLine(request, 100, 50, payee);
            NewRequestLine(request, 20, 0);

            RequestPardakhtModel master = RequestPardakhtDAL.Select(request);
            // The master's sums come from its lines: 100 + 50 + 20 = 170, with a bank part of 50.
            Assert.Equal(170, master.SumPrice);
            Assert.Equal(50, master.SumBankPrice);
            List<RequestPardakhtDetailModel> lines = RequestPardakhtDetailDAL.SelectByRequestPardakhtId(request);
            Assert.Equal(2, lines.Count);
            RequestPardakhtDetailModel line = lines.Single(l => l.RequestPardakhtDetailId == first);
            Assert.Equal("Payee", line.SubDetailName);
            // Each line carries its master's request number.
            Assert.Equal("1", line.RequestPardakhtNo);

            line.RequestPardakhtStatusCode = 2;
            line.GApproveBy = approver;
            line.ApproveDate = "1402/02/02";
            line.OkDate = line.EbtalDate = "";
            // UpdateStatus takes a list and stores the status, approver and dates, and the
            // approver's name is read back.
            RequestPardakhtDetailDAL.UpdateStatus(new List<RequestPardakhtDetailModel> { line });
            line = RequestPardakhtDetailDAL.SelectAllByStatus(2, creator, Guid.Empty).Single(l => l.RequestPardakhtId == request);
            Assert.Equal("Approver", line.ApproveByName);
            Assert.Equal(first, line.RequestPardakhtDetailId);

            // DeleteByRequestPardakhtId removes every line of the request.
            RequestPardakhtDetailDAL.DeleteByRequestPardakhtId(request);
            Assert.Empty(RequestPardakhtDetailDAL.SelectByRequestPardakhtId(request));
        }

        [Fact]
        public void RequestPardakht_lines_settled_by_payment_orders_and_payments()
        {
            int fy = NewYear();
            Guid creator = User("Creator");
            StandInFixture.Execute("INSERT INTO TUA_ChildUser (ParentGuCode, GuCode, CanView) VALUES (@C, @C, 1)", ("@C", creator));
            Guid request = RequestPardakhtDAL.Insert(NewRequest(fy, "1", creator));
            // Two request lines of 100 and 30 are settled by one order of 130, linked line by line
            // through PardakhtToRequest.
            Guid first = NewRequestLine(request, 100, 0), second = NewRequestLine(request, 30, 0);
            Guid order = PardakhtDAL.Insert(NewPardakht(fy, "7", 130, 0, true));

            PardakhtToRequestDAL.Insert(new PardakhtToRequestModel { RequestPardakhtDetailId = first, GPardakhtId = order });
            PardakhtToRequestDAL.Insert(new PardakhtToRequestModel { RequestPardakhtDetailId = second, GPardakhtId = order });
            RequestPardakhtDetailDAL.UpdatePardakhtId(order);
            List<PardakhtToRequestModel> settled = PardakhtToRequestDAL.SelectByGPardakhtId(order);
            Assert.Equal(2, settled.Count);
            Assert.All(settled, s => Assert.Equal("7", s.PardakhtNo));
            // The third argument of SelectAllByStatus filters lines by the payment they are
            // attached to: an unrelated id finds none of this request's lines, and the order finds
            // both.
            Assert.Empty(RequestPardakhtDetailDAL.SelectAllByStatus(1, creator, Guid.NewGuid()).Where(l => l.RequestPardakhtId == request));
            Assert.Equal(2, RequestPardakhtDetailDAL.SelectAllByStatus(1, creator, order).Count(l => l.RequestPardakhtId == request));

            // UpdateReqStatus over the order list gives the request PardakhtStatusCode 1 and
            // reports the order's number.
            RequestPardakhtDAL.UpdateReqStatus("," + order, 1);
            Assert.Equal(1, RequestPardakhtDAL.Select(request).PardakhtStatusCode);
            Assert.Equal("7", RequestPardakhtDAL.Select(request).ReqPardakhtNo);

            // The order is carried out as a payment: the lines move to it and the request is paid.
            Guid payment = PardakhtDAL.Insert(NewPardakht(fy, "8", 130, 0));
            RequestPardakhtDetailDAL.Update_PardakhtId(payment, order);
            PardakhtToRequestDAL.Update_PardakhtId(payment, order);
            // UpdatePardakhtStatus recomputes the requests of a year. With the lines moved to an
            // actual payment the status is 2 with that payment's number, and after
            // DeletePardakhtId below it drops to 0.
            RequestPardakhtDAL.UpdatePardakhtStatus(fy);
            RequestPardakhtModel paid = RequestPardakhtDAL.Select(request);
            Assert.Equal(2, paid.PardakhtStatusCode);
            Assert.Equal("8", paid.PardakhtNo);
            Assert.Equal(2, PardakhtToRequestDAL.SelectByGPardakhtId(payment).Count);

            System.Data.DataTable print = RequestPardakhtDAL.SelectAllByDataSet("N'" + request + "'").Tables[0];
            Assert.Equal(2, print.Rows.Count);
            // The DataSet overload is called again on a connection from DpaConnectionManager
            // inside a transaction, which is rolled back so nothing it does stays behind.
            using (System.Data.SqlClient.SqlConnection connection = DpaConnectionManager.GetConnection())
            {
                System.Data.SqlClient.SqlTransaction transaction = connection.BeginTransaction();
                // Without a request id the batch runs unparameterised, in the connection's own scope.
                RequestPardakhtDAL.SelectAllByDataSet("", connection, transaction);
                Assert.Equal(0, RequestPardakhtDAL.SelectAllByDataSet("", connection, transaction).Tables[0].Rows.Count);
                transaction.Rollback();
            }
            // The payment-number column of the first print row carries the text shown in the test
            // once the lines are paid.
            Assert.Equal("پرداخت شده", print.Rows[0]["شماره پرداخت"]);

            RequestPardakhtDetailDAL.DeletePardakhtId(payment);
            RequestPardakhtDAL.UpdatePardakhtStatus(fy);
            Assert.Equal(0, RequestPardakhtDAL.Select(request).PardakhtStatusCode);
            PardakhtToRequestDAL.DeleteByGPardakhtId(payment);
            Assert.Empty(PardakhtToRequestDAL.SelectByGPardakhtId(payment));
        }

        /// <summary>
        /// Only one template stays marked default: inserting a second default clears the first.
        /// </summary>
        [Fact]
        public void BankTemplate_has_one_default()
        {
            string name = Unique("Template ");
            Guid first = BankTemplateDAL.Insert(new BankTemplateModel { BtName = name, Active = true, BtDefualt = true });
            Guid second = BankTemplateDAL.Insert(new BankTemplateModel { BtName = name + "2", Active = true, BtDefualt = true });
            Assert.False(BankTemplateDAL.Select(first).BtDefualt);
            Assert.True(BankTemplateDAL.Select(second).BtDefualt);

            // Update stores a null name as "" and makes the first template default again, which
            // clears the second.
            BankTemplateDAL.Update(new BankTemplateModel { BankTemplateId = first, BtName = null, Active = false, BtDefualt = true });
            BankTemplateModel read = BankTemplateDAL.Select(first);
            Assert.True(read.BtDefualt && !read.Active);
            Assert.Equal("", read.BtName);
            Assert.False(BankTemplateDAL.Select(second).BtDefualt);
            Assert.Single(BankTemplateDAL.SelectAll(), t => t.BtDefualt);
            Assert.Contains(BankTemplateDAL.SelectAllByDataSet().Tables[0].Rows.Cast<System.Data.DataRow>(), r => (Guid)r["BankTemplateId"] == second);

            BankTemplateDAL.Delete(first);
            Assert.Null(BankTemplateDAL.Select(first));
        }

        [Fact]
        public void BankTrans_upsert_lines_list_and_delete()
        {
            int fy = NewYear();
            Guid parent = User("Parent"), child = User("Child");
            StandInFixture.Execute("INSERT INTO TUA_ChildUser (ParentGuCode, GuCode, CanView) VALUES (@P, @C, 1)", ("@P", parent), ("@C", child));
            Guid account = NewAccount(Unique("Bank "), Guid.NewGuid(), Guid.NewGuid());
            // GetBankTransAtfNo gives the next number, and storing a transaction moves it on by
            // one, padded to six digits.
            string atf = BankTransDAL.GetBankTransAtfNo();
            BankTransModel trans = new BankTransModel
            {
                BankTransNo = "3", GAccountID = account, BankTransDate = "1402/03/01", BankTransDesc = "monthly fees", BankTransCreatedBy = child,
                BankTransCreatedDate = "1402/03/01", AtfNo = atf, FinancialYear = fy, BankTransUpdatedDate = ""
            };
            // Upsert inserts when GBankTransID is empty and returns the new id.
            Guid gTrans = BankTransDAL.Upsert(trans);
            Assert.NotEqual(Guid.Empty, gTrans);
            Assert.Equal((long.Parse(atf) + 1).ToString().PadLeft(6, '0'), BankTransDAL.GetBankTransAtfNo());

            BankTransModel read = BankTransDAL.Select(gTrans);
            Assert.Equal("Child", read.BankTransCreatedByName);
            Assert.Equal(AccountNoDAL.Select(account).AccountNo, read.AccountNo);
            Assert.Equal((atf, "monthly fees"), (read.AtfNo, read.BankTransDesc));

            trans.GBankTransID = gTrans;
            trans.BankTransNo = "4";
            trans.BankTransUpdatedBy = parent;
            trans.BankTransCreatedBy = parent;
            // With the id set, Upsert updates and returns the same id. Number and updater change,
            // but the creator stays the child although the model now names the parent.
            Assert.Equal(gTrans, BankTransDAL.Upsert(trans));
            read = BankTransDAL.Select(gTrans);
            Assert.Equal("4", read.BankTransNo);
            Assert.Equal("Parent", read.BankTransUpdatedByName);
            Assert.Equal(child, read.BankTransCreatedBy);
            // The parent sees the child's transaction, while the child, who has no children of its
            // own, sees none.
            Assert.Equal(gTrans, BankTransDAL.SelectAll(fy, parent).Single().GBankTransID);
            Assert.Empty(BankTransDAL.SelectAll(fy, child));

            Guid acc = Coding(Unique("A"), "Karmozd");
            Guid line = BankTransDetailDAL.Insert(new BankTransDetailModel { GBankTransID = gTrans, BankTransDate = "1402/03/01", GAccID = acc, Description = "fee", Debit = 12, ArticleTypeCode = 3 });
            BankTransDetailDAL.Insert(new BankTransDetailModel { GBankTransID = gTrans, BankTransDate = "1402/03/01", Description = "bank", Credit = 12 });
            // The lines come back in the order inserted here, the second without an account, and
            // the first joins AccName from tblCoding.
            List<BankTransDetailModel> lines = BankTransDetailDAL.SelectByBankTransId(gTrans);
            Assert.Equal(line, lines[0].GBankTransDetailID);
            Assert.Equal("Karmozd", lines[0].AccName);
            Assert.Equal(3, lines[0].ArticleTypeCode);
            Assert.Equal(12, lines[1].Credit);

            string connection = ConfigurationManager.ConnectionStrings["SQLCOM"].ConnectionString;
            BankTransDetailModel copy = new BankTransDetailModel { GBankTransDetailID = Guid.NewGuid(), GBankTransID = gTrans, BankTransDate = "", Description = "copy" };
            // The copy method adds missing lines only: lines[0] is already stored, the new copy is
            // added, and three lines result.
            BankTransDetailDAL.InsertInOtherDB(new List<BankTransDetailModel> { copy, lines[0] }, connection);
            Assert.Equal(3, BankTransDetailDAL.SelectByBankTransId(gTrans).Count);

            // The lines are removed with DeleteByBankTransID before the master.
            BankTransDetailDAL.DeleteByBankTransID(gTrans);
            Assert.Empty(BankTransDetailDAL.SelectByBankTransId(gTrans));
            BankTransDAL.Delete(gTrans);
            Assert.Null(BankTransDAL.Select(gTrans));
        }

        private static MoghayeratBankiDetailModel Difference(decimal debit, decimal credit, string date)
        {
            // Builds a sheet line in which only debit, credit and date vary; the texts and
            // currency values are fixed and IsMogheyarat is true.
            return new MoghayeratBankiDetailModel { Debit = debit, Credit = credit, RegDate = date, PegiryNo = "1", Description = "diff", CurrencyPrice = "0", CurrencyRate = "1", IsMogheyarat = true };
        }

        [Fact]
        public void Moghayerat_sheet_keeps_only_lines_with_amounts()
        {
            Guid creator = User("Creator"), approver = User("Approver");
            Guid account = NewAccount(Unique("Bank "), Guid.NewGuid(), Guid.NewGuid());
            // Mosalsal gives the next sheet serial and is read before any insert.
            int mosalsal = MoghayeratBankiMasterDAL.Mosalsal();
            MoghayeratBankiMasterModel sheet = new MoghayeratBankiMasterModel
            {
                MoghayeratMosalsal = mosalsal, MoghayeratDate = "1402/05/31", MoghayeratTime = "12:00", MoghayeratDesc = "Mordad", FinancialYear = 1402,
                FinancialMonth = 5, Status = "1", CreatedBy = creator, MoghayeratNote1 = "", MoghayeratNote2 = "", MoghayeratNote3 = "", GAccountID = account,
                lstMoghayeratDetail = new List<MoghayeratBankiDetailModel> { Difference(0, 0, "1402/05/01") }
            };
            // A sheet whose only line is all zero is not saved, and Insert returns Guid.Empty.
            Assert.Equal(Guid.Empty, MoghayeratBankiMasterDAL.Insert(sheet));

            sheet.lstMoghayeratDetail.Add(Difference(500, 0, "1402/05/10"));
            sheet.lstMoghayeratDetail.Add(Difference(0, 70, "1402/05/02"));
            Guid currency = Guid.NewGuid();
            sheet.lstMoghayeratDetail[2].CurrencyPrice = "2";
            sheet.lstMoghayeratDetail[2].CurrencyRate = "35";
            sheet.lstMoghayeratDetail[2].GCurrencyTypeID = currency;
            Guid gSheet = MoghayeratBankiMasterDAL.Insert(sheet);
            // After the one successful save the serial is mosalsal + 1, so the rejected insert did
            // not use up a serial.
            Assert.Equal(mosalsal + 1, MoghayeratBankiMasterDAL.Mosalsal());
            MoghayeratBankiMasterModel read = MoghayeratBankiMasterDAL.Select(gSheet);
            Assert.Equal("Creator", read.CreatedByName);
            Assert.Equal(AccountNoDAL.Select(account).AccountName, read.AccountName);
            Assert.Equal(gSheet, MoghayeratBankiMasterDAL.SelectByAccountYearMonth(account, 1402, 5).GMoghayeratID);
            Assert.Equal(gSheet, MoghayeratBankiMasterDAL.SelectByAccountYearMonth(account).GMoghayeratID);
            Assert.Equal(Guid.Empty, MoghayeratBankiMasterDAL.SelectByAccountYearMonth(account, 1402, 6).GMoghayeratID);
            Assert.Contains(MoghayeratBankiMasterDAL.SelectAll(), m => m.GMoghayeratID == gSheet);

            List<MoghayeratBankiDetailModel> lines = MoghayeratBankiDetailDAL.SelectForMoghayerat(gSheet);
            // The all-zero line is dropped and the rest come back by date: the 70-credit line
            // dated earlier comes first, ahead of the 500-debit line.
            Assert.Equal(new[] { 70m, 0m }, lines.Select(l => l.Credit));
            Assert.Equal(("2", "35", currency), (lines[0].CurrencyPrice, lines[0].CurrencyRate, lines[0].GCurrencyTypeID));
            Assert.Equal(2, MoghayeratBankiDetailDAL.SelectByMoghayeratID(gSheet).Count);
            Assert.Equal(2, MoghayeratBankiDetailDAL.SelectAll(gSheet).Count);
            Assert.Contains(MoghayeratBankiDetailDAL.SelectAll(), l => l.GMoghayeratID == gSheet);

            read.MoghayeratDesc = "changed";
            read.LastUpdatedBy = approver;
            // Update and ChangeStatus each return the affected-row count of 1. ChangeStatus
            // records the approver, read back as OkName.
            Assert.Equal(1, MoghayeratBankiMasterDAL.Update(read));
            Assert.Equal("Approver", MoghayeratBankiMasterDAL.Select(gSheet).LastUpdatedByName);
            Assert.Equal(1, MoghayeratBankiMasterDAL.ChangeStatus(gSheet, "2", approver));
            Assert.Equal("Approver", MoghayeratBankiMasterDAL.Select(gSheet).OkName);

            // All-zero lines leave the stored ones; others replace them.
            read.lstMoghayeratDetail = new List<MoghayeratBankiDetailModel> { Difference(0, 0, "1402/05/03") };
            MoghayeratBankiMasterDAL.UpdateDetail(read);
            Assert.Equal(2, MoghayeratBankiDetailDAL.SelectAll(gSheet).Count);
            read.lstMoghayeratDetail = new List<MoghayeratBankiDetailModel> { Difference(9, 0, "1402/05/03") };
            MoghayeratBankiMasterDAL.UpdateDetail(read);
            Assert.Equal(9, MoghayeratBankiDetailDAL.SelectAll(gSheet).Single().Debit);

            // Deleted inside a transaction that is rolled back, the sheet keeps its lines.
            using (System.Data.SqlClient.SqlConnection connection = DpaConnectionManager.GetConnection())
            {
                System.Data.SqlClient.SqlTransaction transaction = connection.BeginTransaction();
                Assert.Equal(1, MoghayeratBankiMasterDAL.Delete(gSheet, connection, transaction));
                transaction.Rollback();
            }
            Assert.Single(MoghayeratBankiDetailDAL.SelectAll(gSheet));
            // Delete returns 1 and removes the sheet's lines along with it. A second Delete finds
            // nothing and returns 0.
            Assert.Equal(1, MoghayeratBankiMasterDAL.Delete(gSheet));
            Assert.Null(MoghayeratBankiMasterDAL.Select(gSheet));
            Assert.Empty(MoghayeratBankiDetailDAL.SelectAll(gSheet));
            Assert.Equal(0, MoghayeratBankiMasterDAL.Delete(gSheet));
        }

        [Fact]
        public void MoghayeratResolve_links_lines_to_voucher_lines()
        {
            MoghayeratBankiMasterModel sheet = new MoghayeratBankiMasterModel
            {
                MoghayeratDate = "1402/06/31", MoghayeratTime = "", MoghayeratDesc = "", FinancialYear = 1402, FinancialMonth = 6, Status = "1",
                MoghayeratNote1 = "", MoghayeratNote2 = "", MoghayeratNote3 = "", GAccountID = Guid.NewGuid(),
                lstMoghayeratDetail = new List<MoghayeratBankiDetailModel> { Difference(5, 0, "1402/06/01"), Difference(0, 6, "1402/06/02") }
            };
            // A sheet with two lines, 5 debit and 6 credit, for linking to voucher lines.
            Guid gSheet = MoghayeratBankiMasterDAL.Insert(sheet);
            List<MoghayeratBankiDetailModel> lines = MoghayeratBankiDetailDAL.SelectForMoghayerat(gSheet);
            Guid sanadRad = Guid.NewGuid(), resolve = Guid.NewGuid(), user = Guid.NewGuid();
            MoghayeratResolveDAL.Insert(new MoghayeratResolveModel { GMoghayeratDetailID = lines[0].GMoghayeratDetailID, GSanadRadID = sanadRad, GResolveID = resolve, Description = "fee", GuCode = user, isSystem = true });

            // Once a resolve link exists, that line drops out of SelectForMoghayerat. Passing true
            // lists it again with its GResolveID, and SelectForMoghayeratResolve lists just the
            // resolved line.
            Assert.Equal(lines[1].GMoghayeratDetailID, MoghayeratBankiDetailDAL.SelectForMoghayerat(gSheet).Single().GMoghayeratDetailID);
            Assert.Equal(resolve, MoghayeratBankiDetailDAL.SelectForMoghayerat(gSheet, true).Single(l => l.GMoghayeratDetailID == lines[0].GMoghayeratDetailID).GResolveID);
            Assert.Equal(resolve, MoghayeratBankiDetailDAL.SelectForMoghayeratResolve(gSheet).Single().GResolveID);

            MoghayeratResolveModel link = MoghayeratResolveDAL.SelectByGSanadRadID(sanadRad).Single();
            Assert.True(link.isSystem);
            // RegDate is set to the current time when the link is inserted, not taken from the
            // model.
            Assert.True(link.RegDate > DateTime.Now.AddDays(-1));
            // The parameterless SelectByGSanadRadID and SelectByGMoghayeratDetailID overloads list
            // every link.
            Assert.Contains(MoghayeratResolveDAL.SelectByGSanadRadID(), r => r.GID == link.GID);
            link.Description = "changed";
            link.isSystem = false;
            MoghayeratResolveDAL.Update(link);
            Assert.Equal("changed", MoghayeratResolveDAL.SelectByGMoghayeratDetailID(lines[0].GMoghayeratDetailID).Single().Description);
            Assert.Contains(MoghayeratResolveDAL.SelectByGMoghayeratDetailID(), r => r.GID == link.GID);

            // Links can be removed by resolve id, by voucher-line id, by sheet-line id or by their
            // own GID, and each delete is checked through a fresh insert.
            MoghayeratResolveDAL.DeleteByGResolveID(resolve);
            Assert.Empty(MoghayeratResolveDAL.SelectByGSanadRadID(sanadRad));
            MoghayeratResolveDAL.Insert(new MoghayeratResolveModel { GMoghayeratDetailID = lines[1].GMoghayeratDetailID, GSanadRadID = sanadRad, Description = "" });
            MoghayeratResolveDAL.DeleteByGSanadRadID(sanadRad);
            Assert.Empty(MoghayeratResolveDAL.SelectByGMoghayeratDetailID(lines[1].GMoghayeratDetailID));
            MoghayeratResolveDAL.Insert(new MoghayeratResolveModel { GMoghayeratDetailID = lines[1].GMoghayeratDetailID, Description = "" });
            MoghayeratResolveDAL.DeleteByGMoghayeratDetailID(lines[1].GMoghayeratDetailID);
            MoghayeratResolveDAL.Insert(new MoghayeratResolveModel { GMoghayeratDetailID = lines[1].GMoghayeratDetailID, Description = "" });
            MoghayeratResolveDAL.Delete(MoghayeratResolveDAL.SelectByGMoghayeratDetailID(lines[1].GMoghayeratDetailID).Single().GID);
            Assert.Empty(MoghayeratResolveDAL.SelectByGMoghayeratDetailID(lines[1].GMoghayeratDetailID));
        }

        [Fact]
        public void Liquidity_balances_and_cheques_of_accounts_and_cash_boxes()
        {
            int fy = NewYear();
            Guid bank = Guid.NewGuid(), bankSub = Guid.NewGuid(), cashAcc = Guid.NewGuid(), cashSub = Guid.NewGuid();
            Guid account = NewAccount(Unique("Bank "), Guid.NewGuid(), Guid.NewGuid(), bank, bankSub);
            Guid cash = NewCash(Unique("Cash "), cashAcc, cashSub);
            Guid early = Guid.NewGuid(), late = Guid.NewGuid(), voided = Guid.NewGuid();
            // Three vouchers: one early, one after the cutoff date and one with status 9. The bank
            // and cash ledgers, account cheques and received cheques are seeded around them.
            StandInFixture.Execute("INSERT INTO tblSanad (GSanadID, FinancialYear, SanadDate, Status) VALUES (@E, @Y, N'1402/02/01', 1), (@L, @Y, N'1402/09/01', 1), (@V, @Y, N'1402/02/01', 9)",
                ("@E", early), ("@L", late), ("@V", voided), ("@Y", fy));
            StandInFixture.Execute(@"INSERT INTO tblSanadrad (GSanadID, GAccID, GSubDetailID, Debit, Credit) VALUES
                (@E, @B, @BS, 1000, 100), (@L, @B, @BS, 50, 0), (@V, @B, @BS, 7, 0), (@E, @C, @CS, 300, 0)",
                ("@E", early), ("@L", late), ("@V", voided), ("@B", bank), ("@BS", bankSub), ("@C", cashAcc), ("@CS", cashSub));
            StandInFixture.Execute(@"INSERT INTO tblCheckDetail (GAccountId, CheckSerial, CheckDate, CheckPrice, CheckStatus, CheckFor, CheckSubject) VALUES
                (@A, 11, N'1402/03/01', 40, 1, N'To', N'For'), (@A, 12, N'1402/03/01', 99, 2, N'', N'')", ("@A", account));
            StandInFixture.Execute(@"INSERT INTO tblChkd (CheckNo, SarDate, CheckPrice, CheckStatus, GDarJarID, GCashID) VALUES
                (N'21', N'1402/04/01', 60, 1, @A, NULL), (N'22', N'1402/04/01', 25, 0, NULL, @C), (N'23', N'1402/04/01', 8, 2, NULL, @C)", ("@A", account), ("@C", cash));

            // The bank balance counts voucher lines up to the cutoff, outside status 9: 1000 − 100
            // = 900, with the later 50 and the status-9 7 left out. Paid cheques count status 1
            // only (40, not the 99), and transferred cheques are the status-1 tblChkd rows on the
            // account (60).
            LiquidityChequeModel bankRow = LiquidityDAL.GetCurrentAccountInfo("1402/06/31", fy).Single(a => a.GAccountId == account);
            Assert.Equal(900, bankRow.MojodiPrice);
            Assert.Equal(40, bankRow.PaidChequePrice);
            Assert.Equal(60, bankRow.TransferChequePrice);
            LiquidityCashModel cashRow = LiquidityDAL.GetCashInfo("1402/06/31", fy).Single(c => c.GCashId == cash);
            // The cash balance is 300 from the early voucher. CashCheque counts the status-0
            // cheque of 25 and not the status-2 one of 8, and a cutoff before the early voucher
            // gives 0.
            Assert.Equal(300, cashRow.MojoodiCash);
            Assert.Equal(25, cashRow.CashCheque);
            Assert.Equal(0, LiquidityDAL.GetCashInfo("1402/01/01", fy).Single(c => c.GCashId == cash).MojoodiCash);

            // Each cheque list returns the single cheque counted in the matching total above.
            Assert.Equal("11", LiquidityDAL.GetPaidChequeList(account, fy).Single().CheckNo);
            Assert.Equal("21", LiquidityDAL.GetTransferChequeList(account, fy).Single().CheckNo);
            Assert.Equal(25, LiquidityDAL.GetNearCashChequeList(cash, fy).Single().CheckPrice);
        }

        [Fact]
        public void InquiryTransaction_and_vat_marks()
        {
            // Cost is given as the string "1500" and read back from the table as the decimal 1500.
            InquiryTransactionModel inquiry = new InquiryTransactionModel { TransactionId = Guid.NewGuid(), CompanyId = 3, InquiryType = "Sheba", Cost = "1500", InquiryDate = "1402/01/01", ResponseData = "{}" };
            Assert.Equal(inquiry.TransactionId, InquiryTransactionsDAL.Insert(inquiry));
            Assert.Equal(1500m, StandInFixture.Execute("SELECT Cost FROM InquiryTransactions WHERE TransactionId = @Id", ("@Id", inquiry.TransactionId)));

            Guid oper = Guid.NewGuid();
            Assert.False(VatOperationDAL.Select(oper, 1));
            // Inserting the same operation and kind twice returns the first mark's id. Select
            // checks the operation and kind together, and Delete removes that mark.
            Guid mark = VatOperationDAL.Insert(oper, 1);
            Assert.Equal(mark, VatOperationDAL.Insert(oper, 1));
            Assert.True(VatOperationDAL.Select(oper, 1));
            Assert.False(VatOperationDAL.Select(oper, 2));
            VatOperationDAL.Delete(oper, 1);
            Assert.False(VatOperationDAL.Select(oper, 1));
        }

        [Fact]
        public void Receipts_and_payments_without_optional_texts_are_saved()
        {
            int fy = NewYear();
            // Models without description, PeygiriNo or cash name save those texts as "" rather
            // than null.
            Guid gDaryaft = DaryaftDAL.Insert(new DaryaftModel { FinancialYear = fy, DaryaftNo = "1", DaryaftDate = "1402/01/01", CashPrice = 5 });
            Assert.Equal("", DaryaftDAL.Select(gDaryaft).Description);
            Guid gPardakht = PardakhtDAL.Insert(new PardakhtModel { FinancialYear = fy, PardakhtNo = "1", PardakhtDate = "1402/01/01", CashPrice = 5 });
            Assert.Equal("", PardakhtDAL.Select(gPardakht).PeygiriNo);
            Guid gCash = CashDAL.Insert(null, 0, 0, Guid.NewGuid(), Guid.Empty, Guid.Empty, Guid.Empty, Guid.NewGuid(), Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty);
            Assert.Equal("", CashDAL.Select(gCash).CashName);
        }
    }
}
