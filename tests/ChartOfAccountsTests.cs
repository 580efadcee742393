/*
 * Runs the chart-of-accounts data classes, the bank accounts of detail entries and the user copy
 * against a database under xUnit, each test writing its own rows and reading them back. Accounts
 * are written through AccountCodeData.Insert in the Account helper. Detail groups and sub-details
 * are written by plain SQL, so tests can link accounts to them. Every test draws its codes from
 * one shared Random. The "db" collection keeps these tests from running in parallel with other
 * classes of that collection, and random codes keep one test's rows apart from another's. Some
 * tests pass a catalog name to reach a separate database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ArgessAccModel;
using JalnovoAccModel;
using UserAccessModel;
using Xunit;

namespace CaldaNia.Tests
{
    /// <summary>Area 1: chart of accounts (AccountCodeData, TblCodingAccountingDAL), bank accounts of a
    /// detail entry (AccountsDAL), and the users that every area joins.</summary>
    [Collection("db")]
    public class ChartOfAccountsTests
    {
        /// <summary>
        /// Shared by the whole class; Code takes a lock on it because System.Random is not safe for
        /// concurrent use.
        /// </summary>
        private static readonly Random random = new Random();

        /// <summary>A numeric code of the given length that no other test uses.</summary>
        private static string Code(int length = 7)
        {
            // The first digit comes from 1 to 9 and the rest from 0 to 9, so the code never starts
            // with 0; at the default length of 7 it lies between 1000000 and 9999999, and codes
            // built by appending suffixes keep it as their prefix.
            lock (random)
                return random.Next(1, 10).ToString() + string.Concat(Enumerable.Range(1, length - 1).Select(_ => random.Next(0, 10).ToString()));
        }

        private static Guid Account(string code, Guid? parent, string level, byte kind = 1, string status = "1", string database = "")
        {
            // Every account gets the name "Acc " plus its code and a credit of 10, which the copy
            // and coding tests compare against; a catalog name writes the account there instead of
            // the default database.
            return AccountCodeData.Insert(code, "Acc " + code, 10, "1", "2", kind, parent, level, status, Guid.Empty, 7, true, false, null, null, database);
        }

        // Detail groups and detail entries are written by DetailGroupData and SubDetailGroupDAL.
        private static Guid DetailGroup(string name, int groupType, string database = "", Guid? group = null)
        {
            // A caller may pass an existing group id so that the same group can be recreated in
            // another catalog, as the copy test does to make a copied link visible.
            Guid id = group ?? Guid.NewGuid();
            // Catalog returns the connection string opened here, so this helper, unlike SubDetail,
            // can write into the catalog named by database.
            using (SqlConnection connection = new SqlConnection(StandInFixture.Catalog(database)))
            using (SqlCommand command = new SqlCommand("INSERT INTO tblDetailGroup (GDetailID, DetailName, GroupTypeCode) VALUES (@Id, @Name, @Type)", connection))
            {
                command.Parameters.AddWithValue("@Id", id);
                command.Parameters.AddWithValue("@Name", name);
                command.Parameters.AddWithValue("@Type", groupType);
                connection.Open();
                command.ExecuteNonQuery();
            }
            return id;
        }

        private static Guid SubDetail(Guid detailGroup, string code)
        {
            Guid id = Guid.NewGuid();
            // The sub-detail is named "Sub " plus its code; the bank account test reads that name
            // back through AccountsDAL.
            StandInFixture.Execute("INSERT INTO tblSubDetailGroup (GSubDetailID, GDetailID, SubDetailCode, SubDetailName) VALUES (@Id, @Group, @Code, @Name)",
                ("@Id", id), ("@Group", detailGroup), ("@Code", code), ("@Name", "Sub " + code));
            return id;
        }

        [Fact]
        public void Account_insert_select_update_delete()
        {
            string code = Code();
            // The credit is passed as null and the parent as Guid.Empty; the checks below show
            // that a null credit reads back as 0, and that the last two flags land in UseBabat and
            // UseMaliat, which Update then swaps.
            Guid id = AccountCodeData.Insert(code, "Cash", null, "2", "1", 1, Guid.Empty, "1", "1", Guid.Empty, 3, false, true);

            AccountCodeView account = AccountCodeData.Select(id);
            Assert.Equal(code, account.AccCode);
            Assert.Equal(0, account.Credit);
            Assert.Equal(Guid.Empty, account.GParentID);
            Assert.True(account.UseMaliat);
            // AccID is a numeric key that the insert fills alongside the Guid; only that it is
            // positive is checked.
            Assert.True(account.AccID > 0);
            Assert.Equal(id, AccountCodeData.SelectByCode(code).GAccID);
            Assert.Equal("Cash", AccountCodeData.SelectNameByCode(code));

            AccountCodeData.Update(id, code, "Cash 2", 500, "1", "2", 2, null, "1", "0", 4, true, false);
            account = AccountCodeData.Select(id);
            // One tuple compares all six fields that Update changed, so a failure shows them side
            // by side.
            Assert.Equal(("Cash 2", 500m, (byte)2, "0", 4, true), (account.AccName, account.Credit, account.AccKind, account.Status, account.TaraznameId, account.UseBabat));
            Assert.Contains(AccountCodeData.SelectAll(), a => a.GAccID == id);

            AccountCodeData.Delete(id);
            // After Delete both lookups return null, whereas AccountsDAL.SelectDefualt gives an
            // empty model when nothing matches.
            Assert.Null(AccountCodeData.Select(id));
            Assert.Null(AccountCodeData.SelectByCode(code));
        }

        [Fact]
        public void Unknown_code_or_detail_group_gives_an_empty_name_and_duplicate_check_skips_the_account_itself()
        {
            string code = Code();
            Guid id = Account(code, null, "1");
            // IsDuplicate leaves out the account whose id it is given, so an account never clashes
            // with its own code; with Guid.Empty nothing is left out and the code counts as taken.
            Assert.False(AccountCodeData.IsDuplicate(code, id));
            Assert.True(AccountCodeData.IsDuplicate(code, Guid.Empty));
            Assert.False(AccountCodeData.IsDuplicate(Code(), Guid.Empty));

            // An unknown code gives an empty string, not null, and so does an unknown detail group
            // id.
            Assert.Equal("", AccountCodeData.SelectNameByCode(Code(9)));
            Assert.Equal("", AccountCodeData.GetDetailName(Guid.NewGuid()));
        }

        [Fact]
        public void Next_code_counts_on_from_the_largest_child_suffix()
        {
            string code = Code();
            Guid parent = Account(code, null, "1");
            // With no children the next suffix is "1".
            Assert.Equal("1", AccountCodeData.GetNextAccCode(parent));

            Account(code + "01", parent, "2");
            Account(code + "05", parent, "2");
            // The children's suffixes after the parent's code are "01" and "05"; the largest, 5,
            // plus one gives "6", returned without a leading zero.
            Assert.Equal("6", AccountCodeData.GetNextAccCode(parent));
        }

        [Fact]
        public void Parent_code_and_kinds_are_passed_down_the_tree()
        {
            string code = Code();
            Guid root = Account(code, null, "1");
            Guid kol = Account(code + "1", root, "2");
            Guid moin = Account(code + "12", kol, "3");
            Guid joz = Account(code + "123", moin, "4");

            AccountCodeView item = AccountCodeData.Select(root);
            // Only these four fields are set on the root's model before UpdateAllChild passes them
            // down.
            item.TempKind = "3";
            item.CredKind = "1";
            item.Status = "0";
            item.TaraznameId = 9;
            AccountCodeData.UpdateAllChild(item);
            // kol and moin, at levels 2 and 3 under the root, pick up the root's values.
            Assert.Equal(("3", "1", "0", 9), (AccountCodeData.Select(moin).TempKind, AccountCodeData.Select(kol).CredKind, AccountCodeData.Select(moin).Status, AccountCodeData.Select(kol).TaraznameId));
            // The level-4 account keeps its own temp kind, so in this tree the update does not
            // reach level 4.
            Assert.Equal("1", AccountCodeData.Select(joz).TempKind);

            // A new parent code of the same length replaces the leading characters of its direct children.
            string newCode = Code();
            // Traced: kol had code plus "1", 8 characters, and gets newCode plus "7", also 8;
            // moin, code plus "12", keeps its last character and becomes newCode plus "72".
            AccountCodeData.UpdateAccCodeByParent(new AccountCodeView { GAccID = kol, AccCode = newCode + "7" });
            Assert.Equal(newCode + "72", AccountCodeData.Select(moin).AccCode);
            // SelectAllMoinCode returns level-3 accounts such as moin and leaves out the level-2
            // kol.
            Assert.Contains(AccountCodeData.SelectAllMoinCode(), a => a.GAccID == moin);
            Assert.DoesNotContain(AccountCodeData.SelectAllMoinCode(), a => a.GAccID == kol);

            List<Guid> all = AccountCodeData.SelectAll().Select(a => a.GAccID).ToList();
            // SelectAll lists each parent before its children, as the index comparison checks
            // across three levels.
            Assert.True(all.IndexOf(root) < all.IndexOf(kol) && all.IndexOf(kol) < all.IndexOf(moin));
        }

        [Fact]
        public void Lov_matches_the_code_length_of_a_level_and_the_account_kind()
        {
            string code = Code(5);
            // Code(5) plus these suffixes gives codes of 6, 7, 8 and 8 characters, matching levels
            // 1 to 3 under the level lengths used below; the last two differ only in status.
            Account(code + "1", null, "1", 4);
            Guid kol = Account(code + "12", null, "2", 4);
            Guid moin = Account(code + "123", null, "3", 5);
            Guid inactive = Account(code + "124", null, "3", 5, "0");

            // Levels of 6, 1 and 1 characters: level 2 is 7 characters long, level 3 is 8.
            List<AccountCodeView> level3 = AccountCodeData.SelectForLov(3, 6, 1, 1, 2);
            Assert.Contains(level3, a => a.GAccID == moin);
            // The 7-character kol is not a level-3 code, and the status "0" account is left out
            // although its code has the right length.
            Assert.DoesNotContain(level3, a => a.GAccID == kol || a.GAccID == inactive);
            // With the sixth argument true the level-2 kol is offered as well; adding kind 4 as
            // the seventh leaves out moin, whose kind is 5.
            Assert.Contains(AccountCodeData.SelectForLov(3, 6, 1, 1, 2, true), a => a.GAccID == kol);
            Assert.DoesNotContain(AccountCodeData.SelectForLov(3, 6, 1, 1, 2, true, 4), a => a.GAccID == moin);

            // SelectAllByCodeLenth filters on length alone: moin's 8 characters match, kol's 7 do
            // not.
            Assert.Contains(AccountCodeData.SelectAllByCodeLenth(8), a => a.GAccID == moin);
            Assert.DoesNotContain(AccountCodeData.SelectAllByCodeLenth(8), a => a.GAccID == kol);
        }

        [Fact]
        public void Account_levels_follow_the_organ_settings()
        {
            OrganDescModel organ = OrganDescDAL.Select();
            List<AccountLevelModel> levels = AccountCodeData.SelectAccountLevel();
            // Exactly four levels, numbered 1 to 4, come back, and the second one's length is the
            // organ's LenKol setting.
            Assert.Equal(new[] { 1, 2, 3, 4 }, levels.Select(l => l.LevelID));
            Assert.Equal(organ.LenKol, levels[1].LevelLen);
        }

        [Fact]
        public void Account_kinds_are_listed()
        {
            Assert.Contains(AccountCodeData.GetListAccountCodeKind(), k => k.AccKind == 2 && k.AccName != "");
        }

        [Fact]
        public void Detail_groups_are_linked_per_level_and_found_by_group_type()
        {
            string code = Code();
            // The account and the sub-detail under group get the same code, and that one string is
            // passed twice to SelectLevelCode below.
            Guid account = Account(code, null, "3");
            string name = "Group " + code;
            Guid group = DetailGroup(name, 2);
            Guid other = DetailGroup("Other " + code, 1);
            SubDetail(group, code);

            // group is linked at levels 4 and 5 and other once at level 6.
            AccountCodeData.AddCoding2DetailGroup(group, account, 4);
            AccountCodeData.AddCoding2DetailGroup(group, account, 5);
            AccountCodeData.AddCoding2DetailGroup(other, account, 6);

            List<Coding2DetailGroupModel> links = AccountCodeData.SelectCoding2DetailGroup(account);
            // The levels are sorted before comparing, so the order in which the query returns the
            // links does not matter.
            Assert.Equal(new byte[] { 4, 5, 6 }, links.Select(l => l.LevelCode).OrderBy(l => l));
            Assert.Equal(name, links.First(l => l.LevelCode == 4).DetailName);
            Assert.Equal(3, AccountCodeData.SelectAllCoding2DetailGroup().Count(l => l.GAccID == account));
            Assert.Equal(name, AccountCodeData.GetDetailName(group));

            // For the account's code paired with the sub-detail's code the result is 5; for
            // another random code in the second place it is 0.
            Assert.Equal(5, AccountCodeData.SelectLevelCode(code, code));
            Assert.Equal(0, AccountCodeData.SelectLevelCode(code, Code()));
            // Single holds although group is linked to the account at two levels, so these lookups
            // return the account once, not once per link.
            Assert.Single(AccountCodeData.SelectAllByCodeLenth(code.Length, group), a => a.GAccID == account);
            // Type 2 reaches the account through group, type 1 through other.
            Assert.Single(AccountCodeData.SelectByGroupTypeCode(2), a => a.GAccID == account);
            Assert.Single(AccountCodeData.SelectAllByGroupTypeCode(1), a => a.GAccID == account);

            // Only the level-5 link is removed; the level-4 link to the same group stays.
            AccountCodeData.DeSelectCoding2DetailGroup(account, 5);
            Assert.Equal(new byte[] { 4, 6 }, AccountCodeData.SelectCoding2DetailGroup(account).Select(l => l.LevelCode).OrderBy(l => l));

            AccountCodeData.Delete(account);
            // Deleting the account also removes its detail-group links.
            Assert.DoesNotContain(AccountCodeData.SelectAllCoding2DetailGroup(), l => l.GAccID == account);
        }

        [Fact]
        public void Tafzili4_account_is_found_only_through_its_form()
        {
            string code = Code();
            Guid account = Account(code, null, "3");
            // With no form link the account is not found, even with form 0.
            Assert.Null(AccountCodeData.SelectTafzili4ForPardakht(code, 0));

            // Form links are written by FormsToTblCodingDAL.
            StandInFixture.Execute("INSERT INTO FormsToTblCoding (FormsID, GAccID) VALUES (3, @Acc)", ("@Acc", account));
            Assert.Equal(account, AccountCodeData.SelectTafzili4ForPardakht(code, 3).GAccID);
            // Once the account is linked to form 3, forms 3 and 0 both find it, while form 4 does
            // not.
            Assert.Equal(account, AccountCodeData.SelectTafzili4ForPardakht(code, 0).GAccID);
            Assert.Null(AccountCodeData.SelectTafzili4ForPardakht(code, 4));
        }

        [Fact]
        public void Vat_accounts_come_from_sale_elements_and_the_year_settings()
        {
            Guid vat = Guid.NewGuid(), avarez = Guid.NewGuid(), element = Guid.NewGuid(), plain = Guid.NewGuid();
            // A random year from 3000 to 8999 gives this test a tblGlobalValue row of its own.
            int year = random.Next(3000, 9000);
            // Sale elements and the year's tax accounts are written by no DAL class.
            StandInFixture.Execute("INSERT INTO SaleElement (GAccID, IsVat) VALUES (@Vat, 1), (@Plain, 0)", ("@Vat", element), ("@Plain", plain));
            StandInFixture.Execute("INSERT INTO tblGlobalValue (AccYear, GVATAccID, GAvarezAccID) VALUES (@Year, @Vat, @Avarez)", ("@Year", year), ("@Vat", vat), ("@Avarez", avarez));

            // The result holds the year's VAT and Avarez accounts from tblGlobalValue plus the
            // sale-element accounts flagged IsVat; the element flagged 0 is absent.
            List<Guid> accounts = AccountCodeData.SelectAllEVATCode(year).Select(a => a.GAccID).ToList();
            Assert.Contains(vat, accounts);
            Assert.Contains(avarez, accounts);
            Assert.Contains(element, accounts);
            Assert.DoesNotContain(plain, accounts);
            // The following year has no row from this test, so the year's VAT account is not
            // listed for it.
            Assert.DoesNotContain(vat, AccountCodeData.SelectAllEVATCode(year + 1).Select(a => a.GAccID));
        }

        [Fact]
        public void Changed_accounts_are_paged_by_code()
        {
            string code = Code();
            Guid before = Account(code + "1", null, "1"), after = Account(code + "2", null, "1");
            // SyncLastUpdate is filled by the program's synchronisation, not by a DAL method.
            StandInFixture.Execute("INSERT INTO SyncLastUpdate (GOperId, LastUpdatedDate) VALUES (@Old, '2020-01-01'), (@New, '2999-01-02')", ("@Old", before), ("@New", after));

            List<AccountCodeView> changed = AccountCodeData.SelectAll(0, "2999-01-01");
            // Page 0 holds only the account changed after the cutoff; page 1 is empty.
            Assert.Equal(new[] { after }, changed.Select(a => a.GAccID));
            Assert.Empty(AccountCodeData.SelectAll(1, "2999-01-01"));
        }

        [Fact]
        public void Accounts_are_copied_to_another_catalog_and_refreshed_there()
        {
            string code = Code();
            Guid parent = Account(code, null, "1");
            Guid child = Account(code + "1", parent, "2");
            Guid group = DetailGroup("Copy " + code, 1);
            AccountCodeData.AddCoding2DetailGroup(group, child, 4);
            // destination is a connection string for InsertToOtherDB, while the Select calls below
            // take the bare catalog name "AccCopy".
            string destination = StandInFixture.Catalog("AccCopy");

            List<AccountCodeView> accounts = new List<AccountCodeView> { AccountCodeData.Select(parent), AccountCodeData.Select(child) };
            // Both accounts are copied with their ids, so the child's parent id still points at
            // the copied parent.
            AccountCodeData.InsertToOtherDB(accounts, destination);
            // The links are read from the source catalog and written to the destination as they
            // are.
            AccountCodeData.InsertToOtherDB_Coding2Detail(AccountCodeData.SelectCoding2DetailGroup(child), destination);
            Assert.Equal(parent, AccountCodeData.Select(child, null, null, "AccCopy").GParentID);
            Assert.Empty(AccountCodeData.SelectCoding2DetailGroup(child, null, null, "AccCopy"));
            // Once the detail group is there too (DetailGroupData copies it), the link shows.
            DetailGroup("Copy " + code, 1, "AccCopy", group);
            Assert.Equal((byte)4, AccountCodeData.SelectCoding2DetailGroup(child, null, null, "AccCopy").Single().LevelCode);

            // An existing account gets its code, name, credit and temp kind refreshed, not its level.
            accounts[1].AccName = "Renamed";
            accounts[1].AccLevel = "3";
            // Only the child is sent again; as it already exists in the copy it is refreshed, not
            // added a second time.
            AccountCodeData.InsertToOtherDB(accounts.Skip(1).ToList(), destination);
            AccountCodeView copy = AccountCodeData.Select(child, null, null, "AccCopy");
            Assert.Equal(("Renamed", "2"), (copy.AccName, copy.AccLevel));
            // The source still has the helper's name, since the rename was only on the model and
            // the copy call writes to the destination.
            Assert.Equal("Acc " + code + "1", AccountCodeData.Select(child).AccName);
        }

        [Fact]
        public void A_root_copied_to_another_catalog_is_a_root_there()
        {
            // A fresh catalog name keeps any other test's roots out of GetNextAccCode.
            string database = StandInFixture.Unique("AccRoots");
            // GParentID is not set on root, so it is Guid.Empty.
            AccountCodeView root = new AccountCodeView { GAccID = Guid.NewGuid(), AccCode = "1", AccName = "Root", TempKind = "1", CredKind = "1", AccLevel = "1", Status = "1" };
            AccountCodeView kol = new AccountCodeView { GAccID = Guid.NewGuid(), GParentID = root.GAccID, AccCode = "11", AccName = "Kol", TempKind = "1", CredKind = "1", AccLevel = "2", Status = "1" };
            AccountCodeView moein = new AccountCodeView { GAccID = Guid.NewGuid(), GParentID = kol.GAccID, AccCode = "1101", AccName = "Moein", TempKind = "1", CredKind = "1", AccLevel = "3", Status = "1" };

            AccountCodeData.InsertToOtherDB(new List<AccountCodeView> { root, kol, moein }, StandInFixture.Catalog(database));
            // With no parent GetNextAccCode looks at roots only: "2" shows that the copied "1"
            // counts as a root, while "11" and "1101" do not.
            Assert.Equal("2", AccountCodeData.GetNextAccCode(null, null, null, database));
        }

        [Fact]
        public void Offline_accounts_are_upserted_and_survive_the_cleanup()
        {
            const string database = "AccOffline";
            string code = Code();
            Guid online = Account(code, null, "1", 1, "1", database);
            AccountCodeView offline = new AccountCodeView
            {
                GAccID = Guid.NewGuid(), AccCode = code + "1", AccName = "Offline", TempKind = "1", CredKind = "1", AccLevel = "1", Status = "1"
            };
            // The same model goes through InsertUpdate twice; the second call changes the name
            // instead of adding a row.
            AccountCodeData.InsertUpdate(new List<AccountCodeView> { offline }, null, null, database);
            offline.AccName = "Offline 2";
            AccountCodeData.InsertUpdate(new List<AccountCodeView> { offline }, null, null, database);
            Assert.Equal("Offline 2", AccountCodeData.Select(offline.GAccID, null, null, database).AccName);
            // GParentID was never set on the model and reads back as Guid.Empty.
            Assert.Equal(Guid.Empty, AccountCodeData.Select(offline.GAccID, null, null, database).GParentID);

            // DeleteNotOffline removes the account written by Insert and keeps the one written by
            // InsertUpdate.
            AccountCodeData.DeleteNotOffline(null, null, database);
            Assert.Null(AccountCodeData.Select(online, null, null, database));
            Assert.NotNull(AccountCodeData.Select(offline.GAccID, null, null, database));
        }

        [Fact]
        public void Accounts_on_voucher_lines_are_found_by_the_group_type_of_any_of_their_details()
        {
            int groupType;
            // The lock matches the one in Code; a type this large is unlikely to belong to any
            // other test's group.
            lock (random)
                groupType = random.Next(1000, int.MaxValue - 1);
            Guid used = Account(Code(), null, "1"), elsewhere = Account(Code(), null, "1");
            // Each detail group gets its own type: detail's is groupType, other's is groupType
            // plus one.
            Guid detail = SubDetail(DetailGroup(Code(), groupType), Code()), other = SubDetail(DetailGroup(Code(), groupType + 1), Code());
            // Voucher lines are area 2's; here they are test data. The detail stands at level 5 on both lines.
            StandInFixture.Execute("INSERT INTO tblSanadrad (GSanadID, GAccID, GSubDetailID5) VALUES (@Sanad, @Used, @Detail), (@Sanad, @Used, @Detail), (@Sanad, @Elsewhere, @Other)",
                ("@Sanad", Guid.NewGuid()), ("@Used", used), ("@Detail", detail), ("@Elsewhere", elsewhere), ("@Other", other));

            // used sits on two voucher lines but is listed once; elsewhere is left out because its
            // detail's group has the other type.
            Assert.Equal(new[] { used }, AccountCodeData.SelectAllBySanadGroupTypeCode(groupType).Select(a => a.GAccID));
        }

        [Fact]
        public void Accounting_coding_is_listed_with_kind_titles_by_range_level_and_parent()
        {
            string code = Code();
            Guid root = Account(code, null, "1");
            Guid kol = Account(code + "1", root, "2");
            Account(code + "12", kol, "3");
            // This second level-2 account has status "0".
            Account(code + "2", root, "2", 1, "0");

            // The first argument, one more than the root code's length, caps codes at 8 characters
            // and so drops the 9-character code plus "12"; the status "0" account, code plus "2",
            // is absent too.
            List<TblCodingAccountingModel> rows = TblCodingAccountingDAL.Select(code.Length + 1, code, code + "9");
            Assert.Equal(new[] { code, code + "1" }, rows.Select(r => r.AccCode));
            // The two Persian titles belong to the kind strings that the Account helper passes,
            // and 10 is its fixed credit.
            Assert.Equal(("دائم", "بستانکار", 10), (rows[0].TempTitle, rows[0].CredKindTitle, rows[0].Credit));
            // AccLevel is a char in this model, not a string.
            Assert.Equal('2', rows[1].AccLevel);

            DataTable table = TblCodingAccountingDAL.SelectDataSet(code.Length + 2, code, code + "99").Tables[0];
            // One more character and a wider range bring in the 9-character account: root, kol and
            // the level-3 account make three rows, the status "0" account again absent.
            Assert.Equal(3, table.Rows.Count);
            Assert.Contains(TblCodingAccountingDAL.SelectAll(2), r => r.GAccID == kol);
            Assert.DoesNotContain(TblCodingAccountingDAL.SelectAll(3), r => r.GAccID == kol);
            // Level 0 applies no level filter.
            Assert.Contains(TblCodingAccountingDAL.SelectAll(0), r => r.GAccID == kol);

            Assert.True(TblCodingAccountingDAL.HavingSubGroup(kol));
            Assert.False(TblCodingAccountingDAL.HavingSubGroup(Guid.NewGuid()));
            // HavingSubGroup also takes an int; -1 matches no account.
            Assert.False(TblCodingAccountingDAL.HavingSubGroup(-1));
        }

        private static AccountsModel BankAccount(Guid subDetail, string name, bool active, bool byDefault)
        {
            return new AccountsModel
            {
                GSubDetailId = subDetail, AccountName = name, OwnerName = "Owner", ShebaNo = "IR01", AccountNo = "123", CardNo = "6037",
                Active = active, ADefualt = byDefault, MeliCode = "001", Mobile = "0912", Phone = "021", PostCode = "11", SabtNo = "5",
                Address = "Street", EqtesadNo = "77"
            };
        }

        [Fact]
        public void Bank_account_of_a_detail_entry_insert_select_update_delete()
        {
            string code = Code();
            Guid sub = SubDetail(DetailGroup("Persons " + code, 1), code);
            AccountsModel account = BankAccount(sub, "Main", true, false);
            // The new id is kept on the model, so Update and Delete below work on the same row.
            account.AccountsId = AccountsDAL.Insert(account);

            AccountsModel stored = AccountsDAL.Select(account.AccountsId);
            // SubDetailCode and SubDetailName come from the sub-detail that the bank account
            // belongs to.
            Assert.Equal(("Main", "IR01", code, "Sub " + code, true), (stored.AccountName, stored.ShebaNo, stored.SubDetailCode, stored.SubDetailName, stored.Active));
            Assert.Contains(AccountsDAL.SelectAll(), a => a.AccountsId == account.AccountsId);
            // The DataSet form returns AccountsId as a Guid column.
            Assert.Contains(AccountsDAL.SelectAllByDataSet().Tables[0].Rows.Cast<DataRow>(), r => (Guid)r["AccountsId"] == account.AccountsId);

            account.AccountName = "Main 2";
            account.Active = false;
            AccountsDAL.Update(account);
            Assert.Equal(("Main 2", false), (AccountsDAL.Select(account.AccountsId).AccountName, AccountsDAL.Select(account.AccountsId).Active));

            AccountsDAL.Delete(account.AccountsId);
            Assert.Null(AccountsDAL.Select(account.AccountsId));
        }

        [Fact]
        public void Default_bank_account_is_the_active_one_marked_default()
        {
            string code = Code();
            Guid sub = SubDetail(DetailGroup("Persons " + code, 1), code);
            // With no bank accounts the result is an empty model, not null, so AccountsId is
            // Guid.Empty.
            Assert.Equal(Guid.Empty, AccountsDAL.SelectDefualt(sub).AccountsId);

            AccountsDAL.Insert(BankAccount(sub, "Old default", false, true));
            Guid chosen = AccountsDAL.Insert(BankAccount(sub, "Default", true, true));
            AccountsDAL.Insert(BankAccount(sub, "Other", true, false));
            // Of the three only one is both active and marked default; the inactive default and
            // the active plain one are passed over.
            Assert.Equal(chosen, AccountsDAL.SelectDefualt(sub).AccountsId);
            // The plain list holds all three, whatever their flags.
            Assert.Equal(3, AccountsDAL.SelectAllByGSubDetailId(sub).Count);

            // Removes every bank account of the sub-detail.
            AccountsDAL.DeleteByGSubDetailId(sub);
            Assert.Empty(AccountsDAL.SelectAllByGSubDetailId(sub));
        }

        private static TUA_UserModel User(Guid guCode, string name)
        {
            return new TUA_UserModel
            {
                uID = random.Next(1000, 1000000), uPW = "pw", uName = name, uTitle = "Title " + name, uActive = "True", uDate = "1403/01/01",
                isAdmin = "False", PerSheet = "1", HasMessage = true, MessageKind = "1", AlarmTypeCode = "1", GuCode = guCode.ToString(),
                uEmailAdrs = "user@example.com", uEmailPass = "secret"
            };
        }

        [Fact]
        public void User_copy_keeps_existing_users_and_child_copy_updates_permissions()
        {
            Guid parent = Guid.NewGuid(), seen = Guid.NewGuid(), hidden = Guid.NewGuid();
            AccountCodeData.InsertToOtherDB_TUA_User(new List<TUA_UserModel> { User(seen, "Seen"), User(hidden, "Hidden") }, StandInFixture.Catalog(""));
            // The same GuCode is copied again under another name; the history read below still
            // shows "Seen", so the existing user was kept as it was.
            AccountCodeData.InsertToOtherDB_TUA_User(new List<TUA_UserModel> { User(seen, "Renamed") }, StandInFixture.Catalog(""));
            List<TUA_ChildUserModel> children = new List<TUA_ChildUserModel>
            {
                new TUA_ChildUserModel { ParentGuCode = parent.ToString(), GuCode = seen.ToString(), CanView = "True", CanEdit = "False", CanDelete = "False" },
                new TUA_ChildUserModel { ParentGuCode = parent.ToString(), GuCode = hidden.ToString(), CanView = "True", CanEdit = "True", CanDelete = "False" }
            };
            AccountCodeData.InsertToOtherDB_TUA_ChildUser(children, StandInFixture.Catalog(""));
            children[1].CanView = "False";
            // Only the second child row is sent again, now with CanView "False", and the single
            // history entry below shows the existing row took that change.
            AccountCodeData.InsertToOtherDB_TUA_ChildUser(children.Skip(1).ToList(), StandInFixture.Catalog(""));

            WorkHistoryDAL.Insert(new WorkHistoryModel { FormTag = "frmSanad", GuCode = seen, WorkDesc = "seen " + parent });
            WorkHistoryDAL.Insert(new WorkHistoryModel { FormTag = "frmSanad", GuCode = hidden, WorkDesc = "hidden " + parent });

            // Only work by child users of parent that may view is listed, so just seen's entry
            // comes back, with the user's name and the Persian title of the form joined in.
            WorkHistoryModel work = WorkHistoryDAL.SelectAll(parent, "frmSanad").Single();
            Assert.Equal(("seen " + parent, "Seen", "سند حسابداری"), (work.WorkDesc, work.UserName, work.FormTitle));
        }

        [Fact]
        public void Next_root_code_follows_the_largest_root()
        {
            // A catalog of its own, so that no other test's root accounts count.
            const string database = "AccRoots";
            // The catalog holds no root yet, giving "1".
            Assert.Equal("1", AccountCodeData.GetNextAccCode(null, null, null, database));
            Account("1", null, "1", 1, "1", database);
            Guid parent = Account("3", null, "1", 1, "1", database);
            Account("37", parent, "2", 1, "1", database);
            // Roots "1" and "3" and the child "37" exist; the answer is the largest root plus one,
            // not the count of roots plus one, which would be "3", and the child is not counted.
            Assert.Equal("4", AccountCodeData.GetNextAccCode(null, null, null, database));
        }

        [Fact]
        public void Menu_titles_of_the_program_forms_are_shipped()
        {
            // Both titles are read without the test writing any row, so they must already be in
            // the database.
            Assert.Equal("کدینگ حسابها", WorkHistoryDAL.SelectFormTitle("frmCoding"));
            Assert.Equal("چک دریافتی", WorkHistoryDAL.SelectFormTitle("frmChkd"));
        }
    }
}
