using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using JalnovoAccModel;
using Xunit;

namespace CaldaNia.Tests
{
    /// <summary>Area 4: receipts, payments, cash boxes and bank accounts.</summary>
    [Collection("db")]
    public class ReceiptPaymentTests
    {
        private static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        // tblCoding and tblSubDetailGroup rows are written by area 1's classes.
        private static Guid Coding(string code, string name)
        {
            Guid id = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO tblCoding (GAccID, AccCode, AccName) VALUES (@Id, @Code, @Name)", ("@Id", id), ("@Code", code), ("@Name", name));
            return id;
        }

        private static Guid SubDetail(string code, string name)
        {
            Guid id = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO tblSubDetailGroup (GSubDetailID, SubDetailCode, SubDetailName) VALUES (@Id, @Code, @Name)", ("@Id", id), ("@Code", code), ("@Name", name));
            return id;
        }

        private static Guid NewCash(string name, Guid acc, Guid tafzil)
        {
            return CashDAL.Insert(name, 100, 250, acc, tafzil, Guid.Empty, Guid.Empty, Guid.NewGuid(), Guid.Empty, Guid.Empty, Guid.Empty,
                Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty);
        }

        private static Guid NewAccount(string name, Guid acc, Guid sub4, Guid bank = default(Guid), Guid bankSub4 = default(Guid))
        {
            return AccountNoDAL.Insert(Unique("No"), name, 1000, 300, "desc", acc, bank, Guid.NewGuid(), sub4, Guid.Empty, Guid.Empty,
                bankSub4, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, 0, true, false, Guid.Empty);
        }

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
            Assert.Equal(0, CashDAL.SelectAllForLookUp()[0].CashID);

            Guid vakh = Coding(Unique("V"), "Vosul");
            CashDAL.Update(gCash, name + "2", 1, 2, acc, tafzil, Guid.Empty, Guid.Empty, cash.GAccDarID, Guid.Empty, Guid.Empty, Guid.Empty,
                vakh, Guid.Empty, Guid.Empty);
            cash = CashDAL.SelectNew(gCash);
            Assert.Equal(name + "2", cash.CashName);
            Assert.Equal("Vosul", cash.AccVakhName);

            CashDAL.Delete(gCash);
            Assert.Null(CashDAL.Select(gCash));
        }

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

            CashModel dar = new CashModel { GCashID = Guid.NewGuid(), GAccID = mine.GAccDarID };
            Assert.True(CashDAL.DuplicateDarCode(dar));
        }

        [Fact]
        public void Cash_by_config_cheques_and_sync()
        {
            Guid gCash = NewCash(Unique("Cash "), Guid.NewGuid(), Guid.NewGuid());
            Guid config = Guid.NewGuid(), chkd = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO ConfigCash (GConfigID, GCashID, IsDefualt) VALUES (@Config, @Cash, 1)", ("@Config", config), ("@Cash", gCash));
            StandInFixture.Execute("INSERT INTO tblChkd (GChkdID, GCashID) VALUES (@Chkd, @Cash)", ("@Chkd", chkd), ("@Cash", gCash));

            List<CashModel> byConfig = CashDAL.SelectAllByConfig(config);
            Assert.Equal(2, byConfig.Count);
            Assert.True(byConfig[1].IsDefualt);
            Assert.Equal(gCash, CashDAL.SelectAllByChkds("'" + chkd + "', ," + Guid.NewGuid()).Single().GCashID);
            Assert.Empty(CashDAL.SelectAllByChkds(null));

            StandInFixture.Execute("INSERT INTO SyncLastUpdate (GOperId, LastUpdatedDate) VALUES (@Id, '2030-01-02')", ("@Id", gCash));
            Assert.Equal(gCash, CashDAL.SelectAll("2030-01-01").Single().GCashID);
            Assert.Contains(CashDAL.SelectAllWithAccountNo(), c => c.GCashID == gCash && c.CashID == 1);
        }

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

            string connection = ConfigurationManager.ConnectionStrings["SQLCOM"].ConnectionString;
            cash.CashName = "not copied";
            CashModel copy = new CashModel { GCashID = Guid.NewGuid(), CashName = Unique("Copy "), GAccID = Guid.NewGuid(), GAccDarID = Guid.NewGuid() };
            CashDAL.InsertToOtherDB(new List<CashModel> { cash, copy }, connection);
            CashDAL.InsertInOtherDB(new List<CashModel> { copy }, connection);
            Assert.Equal(stored.CashName, CashDAL.Select(cash.GCashID).CashName);
            Assert.Equal(copy.CashName, CashDAL.Select(copy.GCashID).CashName);

            Guid acc = Guid.NewGuid();
            Assert.False(CashDAL.SelectByAccID(acc));
            StandInFixture.Execute("INSERT INTO tblSanadrad (GAccID) VALUES (@Acc)", ("@Acc", acc));
            Assert.True(CashDAL.SelectByAccID(acc));
        }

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

            AccountNoDAL.Update(gAccount, "123", name, 5, 6, "d2", acc, Guid.Empty, Guid.Empty, sub4, Guid.Empty, Guid.Empty,
                Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, 2, false, true);
            account = AccountNoDAL.SelectNew(gAccount);
            Assert.Equal("123", account.AccountNo);
            Assert.Equal("Pardakhtani", account.AccName);
            Assert.True(account.Ask56);
            Assert.Equal(2, account.BankTypeId);

            Assert.Contains(AccountNoDAL.SelectAllForLookUp(), a => a.GAccountId == gAccount);
            AccountNoDAL.SetActive(gAccount, false);
            Assert.DoesNotContain(AccountNoDAL.SelectAllForLookUp(), a => a.GAccountId == gAccount);

            AccountNoDAL.Delete(gAccount);
            Assert.Null(AccountNoDAL.Select(gAccount));
        }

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
            StandInFixture.Execute("UPDATE tblOrganDesc SET GEntezamAccID = NULL");
            Assert.Null(AccountNoDAL.SelectForEbtalChkp(serial3));
            Guid entezam = Guid.NewGuid();
            StandInFixture.Execute("UPDATE tblOrganDesc SET GEntezamAccID = @E", ("@E", entezam));
            AccountNoModel ebtal3 = AccountNoDAL.SelectForEbtalChkp(serial3);
            Assert.Equal(entezam, ebtal3.GAccID);
            Assert.Equal(chequeSub, ebtal3.GAccSubDetailID4);
            Assert.False(ebtal3.YearMonth);

            Assert.Equal(gAccount, AccountNoDAL.SelectByChkp(serial).GAccountId);
            Assert.Equal(gAccount, AccountNoDAL.SelectForVosulChkp(serial3).GAccountId);
            Assert.Equal(gAccount, AccountNoDAL.SelectAllByChkps(serial + "," + serial3).Single().GAccountId);
            Assert.Contains(AccountNoDAL.SelectByGuCodeForLookUpChkP(Guid.NewGuid()), x => x.GAccountId == gAccount);
        }

        [Fact]
        public void AccountNo_by_config_sync_and_copies()
        {
            Guid gAccount = NewAccount(Unique("Account "), Guid.NewGuid(), Guid.NewGuid());
            Guid config = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO ConfigBank (GConfigID, GAccountNoID, IsDefualt) VALUES (@Config, @Account, 1)", ("@Config", config), ("@Account", gAccount));
            Assert.Contains(AccountNoDAL.SelectAllByConfig(config), a => a.GAccountId == gAccount);
            StandInFixture.Execute("INSERT INTO SyncLastUpdate (GOperId, LastUpdatedDate) VALUES (@Id, '2030-01-02')", ("@Id", gAccount));
            Assert.Equal(gAccount, AccountNoDAL.SelectAll("2030-01-01").Single().GAccountId);

            AccountNoModel model = AccountNoDAL.Select(gAccount);
            model.AccountName = Unique("Renamed ");
            AccountNoModel copy = new AccountNoModel { GAccountId = Guid.NewGuid(), AccountName = Unique("Copy "), AccountNo = "1", Description = "" };
            AccountNoDAL.InsertUpdate(new List<AccountNoModel> { model });
            Assert.Equal(model.AccountName, AccountNoDAL.Select(gAccount).AccountName);
            string connection = ConfigurationManager.ConnectionStrings["SQLCOM"].ConnectionString;
            AccountNoDAL.InsertToOtherDB(new List<AccountNoModel> { copy }, connection);
            AccountNoDAL.InsertInOtherDB(new List<AccountNoModel> { new AccountNoModel { GAccountId = Guid.NewGuid() } }, connection);
            Assert.Equal(copy.AccountName, AccountNoDAL.Select(copy.GAccountId).AccountName);
        }
    }
}
