/*
 * Exercises the data-access classes for detail groups, sub-details, cost centers and projects
 * against a database shared by the "db" test collection. Every test creates its own rows through
 * the helpers at the top: a random 1000-code range per group, names passed through Unique, and
 * users, grants and parent–child links inserted straight into the TUA_ tables with the fixture's
 * Execute. Most tests never delete what they create, so assertions check for their own ids with
 * Contains, Single or DoesNotContain rather than counting whole tables. Copy tests write to a
 * second catalog whose connection string is derived from the SQLCOM entry.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using DPA.CommonLibrary;
using JalnovoAccModel;
using Xunit;
using static CaldaNia.Tests.StandInFixture;

namespace CaldaNia.Tests
{
    /// <summary>Area 1: detail groups, sub-details, cost centers, projects and the user-access functions.</summary>
    [Collection("db")]
    public class DetailLedgerTests
    {
        /// <summary>
        /// Shared by all tests through NewRangeStart; instance methods of Random are not
        /// thread-safe, so every draw takes a lock on this object.
        /// </summary>
        private static readonly Random random = new Random();

        /// <summary>A code range of 1000 codes, nine digits wide, that no other test uses.</summary>
        private static long NewRangeStart()
        {
            // Next(100000, 999999) returns 100000 to 999998, so the start runs from 100000000 to
            // 999998000 and start + 999 stays nine digits; a draw of 123456 gives codes 123456000
            // to 123456999.
            lock (random)
                return (random.Next(100000, 999999)) * 1000L;
        }

        /// <summary>
        /// Inserts a group spanning start to start + 999 with description "desc" and the given
        /// type, then reads it back by the returned id so callers get the values as stored,
        /// including the generated DetailID.
        /// </summary>
        private static DetailGroupModel NewGroup(int groupTypeCode = 2)
        {
            long min = NewRangeStart();
            string name = Unique("Group ");
            Guid id = DetailGroupData.Insert(name, min.ToString(), (min + 999).ToString(), "desc", groupTypeCode, Guid.Empty);
            return DetailGroupData.Select(id);
        }

        private static Guid NewUser(bool isAdmin)
        {
            // A fresh Guid per call, so each user exists only for the test that asked for it.
            Guid user = Guid.NewGuid();
            // Only the user row is written; whether the user is admin is the single flag the
            // access functions below are tested against.
            StandInFixture.Execute("INSERT INTO TUA_User (GuCode, uName, isAdmin) VALUES (@GuCode, @uName, @isAdmin)",
                ("@GuCode", user), ("@uName", Unique("User ")), ("@isAdmin", isAdmin));
            return user;
        }

        private static void Grant(Guid user, Guid gDetailID)
        {
            // One grant row lets the user see that group and, through it, its sub-details, centers
            // and projects in the user-filtered queries.
            StandInFixture.Execute("INSERT INTO TUA_UserDetailGroup (GuCode, GDetailID) VALUES (@GuCode, @GDetailID)",
                ("@GuCode", user), ("@GDetailID", gDetailID));
        }

        private static string OtherDatabase()
        {
            // Only InitialCatalog changes, so server and credentials stay those of SQLCOM; the
            // same catalog name is later passed as DatabaseName to read the copies back.
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["SQLCOM"].ConnectionString);
            builder.InitialCatalog = "area1copy";
            return builder.ConnectionString;
        }

        // ---------- DetailGroupData ----------

        [Fact]
        public void DetailGroup_insert_select_update_delete()
        {
            // The fresh group must round-trip its description and type and receive a positive
            // generated DetailID.
            DetailGroupModel group = NewGroup();
            Assert.Equal("desc", group.Description);
            Assert.Equal(2, group.GroupTypeCode);
            Assert.True(group.DetailID > 0);
            Assert.Contains(DetailGroupData.SelectAll(), g => g.GDetailID == group.GDetailID);
            // Guid.Empty as the user brings back rows without a user filter here, so the only
            // difference between these two calls is the group type, 2 against 3.
            Assert.Contains(DetailGroupData.SelectAllByGroupType(Guid.Empty, 2), g => g.GDetailID == group.GDetailID);
            Assert.DoesNotContain(DetailGroupData.SelectAllByGroupType(Guid.Empty, 3), g => g.GDetailID == group.GDetailID);

            // Keeps the code range, changes the name, description and type, so the re-read must
            // show the new name and type 3.
            DetailGroupData.Update(group.GDetailID, group.DetailName + "x", group.MinSubDetailCode, group.MaxSubDetailCode, "d2", 3);
            DetailGroupModel updated = DetailGroupData.Select(group.GDetailID);
            Assert.Equal(group.DetailName + "x", updated.DetailName);
            Assert.Equal(3, updated.GroupTypeCode);

            DetailGroupData.Delete(group.GDetailID);
            // Select yields null for an id with no row, which is how the delete is confirmed.
            Assert.Null(DetailGroupData.Select(group.GDetailID));
        }

        [Fact]
        public void DetailGroups_are_listed_in_numeric_order_of_their_first_code()
        {
            // Codes "5" to "8" are one digit long while NewGroup's are nine; sorted as text "5"
            // would follow "100000000", so the order check only passes when SelectAll sorts by
            // numeric value.
            Guid shortCodes = DetailGroupData.Insert(Unique("Short "), "5", "8", "", 2, Guid.Empty);
            NewGroup();
            // Groups whose first code is empty are skipped because long.Parse would throw on them.
            List<long> mins = DetailGroupData.SelectAll().Where(g => !string.IsNullOrEmpty(g.MinSubDetailCode)).Select(g => long.Parse(g.MinSubDetailCode)).ToList();
            Assert.Equal(mins.OrderBy(m => m), mins);
            // Removed only when the assertion passes; a failing run leaves the short-code group
            // behind.
            DetailGroupData.Delete(shortCodes);
        }

        [Fact]
        public void DetailGroup_overlapping_code_ranges_are_listed_after_a_header_row()
        {
            // With the group at, say, 123456000 to 123456999, the calls below test ranges against
            // those bounds.
            DetailGroupModel group = NewGroup();
            long min = long.Parse(group.MinSubDetailCode);

            // The new range's minimum lies inside the group; the group's range lies inside the new one.
            List<ErrorEntity> byMin = DetailGroupData.CheckTadakholeCode((min + 500).ToString(), (min + 1500).ToString(), Guid.NewGuid());
            // The first entry is a header row with a fixed ECode, so overlapping groups start at
            // index 1, which is why the checks skip it.
            Assert.Equal("از کد", byMin[0].ECode);
            // An overlap entry carries the group name in EName and its first and last codes in
            // ECode and ECode1; here 123456500 to 123457500 starts inside the group.
            Assert.Contains(byMin.Skip(1), e => e.EName == group.DetailName && e.ECode == group.MinSubDetailCode && e.ECode1 == group.MaxSubDetailCode);
            // 123455990 to 123458000 encloses the whole group without either end falling inside
            // it, and still reports the overlap.
            List<ErrorEntity> around = DetailGroupData.CheckTadakholeCode((min - 10).ToString(), (min + 2000).ToString(), Guid.NewGuid());
            Assert.Contains(around.Skip(1), e => e.EName == group.DetailName);

            // The group being edited does not overlap itself, and a range beside it overlaps nothing of it.
            Assert.DoesNotContain(DetailGroupData.CheckTadakholeCode(group.MinSubDetailCode, group.MaxSubDetailCode, group.GDetailID), e => e.EName == group.DetailName);
            // 123457000 to 123457999 begins one code after the group's last code, so ranges that
            // only touch are not counted as overlapping.
            Assert.DoesNotContain(DetailGroupData.CheckTadakholeCode((min + 1000).ToString(), (min + 1999).ToString(), Guid.NewGuid()), e => e.EName == group.DetailName);
        }

        [Fact]
        public void DetailGroup_upserts_keep_the_id_and_sync_lists_changed_groups()
        {
            long min = NewRangeStart();
            // Built in memory with a caller-chosen GDetailID and a ten-code range; InsertUpdate
            // must store that id rather than generate one.
            DetailGroupModel group = new DetailGroupModel { GDetailID = Guid.NewGuid(), DetailName = Unique("Copied "), MinSubDetailCode = min.ToString(), MaxSubDetailCode = (min + 9).ToString(), Description = "d", GroupTypeCode = 2 };
            DetailGroupData.InsertUpdate(new List<DetailGroupModel> { group });
            group.DetailName += "x";
            // The second call with the same id updates instead of inserting, which Single confirms
            // by finding exactly one row for the id.
            DetailGroupData.InsertUpdate(new List<DetailGroupModel> { group });
            Assert.Equal(group.DetailName, DetailGroupData.Select(group.GDetailID).DetailName);
            Assert.Single(DetailGroupData.SelectAll(), g => g.GDetailID == group.GDetailID);

            DetailGroupData.InsertToOtherDB(new List<DetailGroupModel> { group }, OtherDatabase());
            // Copying the same group twice does not fail, and the copy read from area1copy carries
            // the current name.
            DetailGroupData.InsertToOtherDB(new List<DetailGroupModel> { group }, OtherDatabase());
            Assert.Equal(group.DetailName, DetailGroupData.Select(group.GDetailID, DatabaseName: "area1copy").DetailName);

            // SelectAll with a text timestamp lists groups by their SyncLastUpdate row; the row is
            // keyed by GOperId, here the group's id.
            StandInFixture.Execute("INSERT INTO SyncLastUpdate (GOperId, LastUpdatedDate) VALUES (@GOperId, @LastUpdatedDate)",
                ("@GOperId", group.GDetailID), ("@LastUpdatedDate", new DateTime(2030, 5, 1, 10, 0, 0)));
            // A timestamp equal to the recorded one includes the group and one second later
            // excludes it, so the comparison is at-or-after.
            Assert.Contains(DetailGroupData.SelectAll("2030-05-01 10:00:00"), g => g.GDetailID == group.GDetailID);
            Assert.DoesNotContain(DetailGroupData.SelectAll("2030-05-01 10:00:01"), g => g.GDetailID == group.GDetailID);
        }

        // ---------- user access: fun_DetailGroup, fun_SubDetailGroup, SubDetailGroup, AHelper.SdtlCond ----------

        [Fact]
        public void Users_see_all_groups_as_admin_else_their_own_and_viewable_childrens_grants()
        {
            // Four groups and four users so each access path has a group of its own to be seen
            // through or hidden from.
            DetailGroupModel granted = NewGroup(), childs = NewGroup(), hidden = NewGroup(), other = NewGroup();
            Guid admin = NewUser(true), user = NewUser(false), child = NewUser(false), notViewed = NewUser(false);
            Grant(user, granted.GDetailID);
            Grant(child, childs.GDetailID);
            Grant(notViewed, hidden.GDetailID);
            // The user is parent of child with CanView 1 and of notViewed with CanView 0; only the
            // first link should pass the child's grant to the parent.
            StandInFixture.Execute("INSERT INTO TUA_ChildUser (ParentGuCode, GuCode, CanView) VALUES (@P, @C1, 1), (@P, @C2, 0)",
                ("@P", user), ("@C1", child), ("@C2", notViewed));

            // The user sees the own grant and the viewable child's grant, but neither the
            // non-viewable child's grant nor the ungranted group.
            List<Guid> seen = DetailGroupData.SelectAll(user).Select(g => g.GDetailID).ToList();
            Assert.Contains(granted.GDetailID, seen);
            Assert.Contains(childs.GDetailID, seen);
            Assert.DoesNotContain(hidden.GDetailID, seen);
            Assert.DoesNotContain(other.GDetailID, seen);
            // A grant passes up to the parent, not down to the child.
            Assert.DoesNotContain(DetailGroupData.SelectAll(child), g => g.GDetailID == granted.GDetailID);
            // The admin flag alone makes an ungranted group visible, with no grant row for that
            // user.
            Assert.Contains(DetailGroupData.SelectAllByGroupType(admin, 2), g => g.GDetailID == other.GDetailID);
            // An id with no user row sees no groups at all.
            Assert.Empty(DetailGroupData.SelectAll(Guid.NewGuid()));
        }

        [Fact]
        public void Sub_details_of_the_groups_a_user_sees_reach_every_access_function()
        {
            DetailGroupModel granted = NewGroup(), other = NewGroup();
            Guid user = NewUser(false);
            Grant(user, granted.GDetailID);
            // Arguments run group, name, description, status, code, cost kind, Guid.Empty; status
            // "1" keeps the row active, and the code is the group's first code.
            Guid seen = SubDetailGroupDAL.Insert(granted.GDetailID, Unique("Seen "), "", "1", granted.MinSubDetailCode, 0, Guid.Empty);
            Guid unseen = SubDetailGroupDAL.Insert(other.GDetailID, Unique("Unseen "), "", "1", other.MinSubDetailCode, 0, Guid.Empty);

            // With a user, SelectByDetailID returns the group's sub-details only when the group is
            // visible; otherwise the list is empty, while Guid.Empty returns them unfiltered.
            Assert.Single(SubDetailGroupDAL.SelectByDetailID(granted.GDetailID, user), s => s.GSubDetailID == seen);
            Assert.Empty(SubDetailGroupDAL.SelectByDetailID(other.GDetailID, user));
            Assert.Single(SubDetailGroupDAL.SelectByDetailID(other.GDetailID, Guid.Empty), s => s.GSubDetailID == unseen);

            List<SubDetailGroupModel> all = SubDetailGroupDAL.SelectAll(user);
            // The user-filtered list also carries the owning group's name and type on each
            // sub-detail.
            SubDetailGroupModel listed = Assert.Single(all, s => s.GSubDetailID == seen);
            Assert.Equal(granted.DetailName, listed.DetailName);
            Assert.Equal(2, listed.GroupTypeCode);
            Assert.DoesNotContain(all, s => s.GSubDetailID == unseen);

            // The #Sdtl prelude that batches of other areas start with.
            Assert.Equal(1, Convert.ToInt32(StandInFixture.Execute(AHelper.SdtlCond + "SELECT COUNT(*) FROM #Sdtl WHERE GSubDetailID = @S AND GDetailID = @D AND SubDetailCode = @C",
                ("@GuCode", user), ("@S", seen), ("@D", granted.GDetailID), ("@C", granted.MinSubDetailCode))));
            // The sub-detail of the ungranted group must be absent from #Sdtl, so the count is
            // zero.
            Assert.Equal(0, Convert.ToInt32(StandInFixture.Execute(AHelper.SdtlCond + "SELECT COUNT(*) FROM #Sdtl WHERE GSubDetailID = @S",
                ("@GuCode", user), ("@S", unseen))));
        }

        // ---------- SubDetailGroupDAL ----------

        [Fact]
        public void SubDetail_insert_select_update_delete()
        {
            DetailGroupModel group = NewGroup();
            string name = Unique("Sub ");
            // Cost kind 2 is passed so the read-back can check CostKindID separately from
            // GroupTypeCode, which comes from the group.
            Guid id = SubDetailGroupDAL.Insert(group.GDetailID, name, "d", "1", group.MinSubDetailCode, 2, Guid.Empty);
            SubDetailGroupModel sub = SubDetailGroupDAL.Select(id);
            Assert.Equal(name, sub.SubDetailName);
            Assert.Equal(group.DetailName, sub.DetailName);
            Assert.Equal(2, sub.GroupTypeCode);
            Assert.Equal(2, sub.CostKindID);
            Assert.True(sub.SubDetailID > 0);
            // The group, the sub-detail id and the full record can each be found from the code
            // alone or from group plus code.
            Assert.Equal(group.GDetailID, DetailGroupData.SelectBySubDetailId(id).GDetailID);
            Assert.Equal(id, DetailGroupData.SelectGSubDetailIdByCode(group.MinSubDetailCode));
            Assert.Equal(id, SubDetailGroupDAL.SelectByCodeRecord(group.MinSubDetailCode).GSubDetailID);
            Assert.Equal(id, SubDetailGroupDAL.SelectByDetailID_SubDetailCode(group.GDetailID, group.MinSubDetailCode));

            // Argument order differs from Insert: group, id, name, description, status "0", code,
            // cost kind; the code moves to the group's last code.
            SubDetailGroupDAL.Update(group.GDetailID, id, name + "x", "d2", "0", group.MaxSubDetailCode, 1);
            sub = SubDetailGroupDAL.Select(id);
            Assert.Equal(name + "x", sub.SubDetailName);
            Assert.Equal("0", sub.Status);
            Assert.Equal(group.MaxSubDetailCode, sub.SubDetailCode);

            // UpdateTic only stamps LastTicDate, checked directly in the table since the model
            // read is not used for it.
            SubDetailGroupDAL.UpdateTic(id);
            Assert.NotNull(StandInFixture.Execute("SELECT LastTicDate FROM tblSubDetailGroup WHERE GSubDetailID = @G AND LastTicDate IS NOT NULL", ("@G", id)));

            SubDetailGroupDAL.Delete(id);
            // Unlike DetailGroupData.Select, a missing sub-detail comes back as a model with
            // GSubDetailID Guid.Empty instead of null.
            Assert.Equal(Guid.Empty, SubDetailGroupDAL.Select(id).GSubDetailID);
            Assert.Null(DetailGroupData.SelectBySubDetailId(id));
            // Code lookups for a deleted sub-detail return Guid.Empty.
            Assert.Equal(Guid.Empty, DetailGroupData.SelectGSubDetailIdByCode(group.MaxSubDetailCode));
            Assert.Equal(Guid.Empty, SubDetailGroupDAL.SelectByDetailID_SubDetailCode(group.GDetailID, group.MaxSubDetailCode));
        }

        [Fact]
        public void SubDetail_code_repeats_only_for_another_row_and_moves_between_groups()
        {
            DetailGroupModel group = NewGroup(), target = NewGroup();
            // Two sub-details in one group at its first and last codes.
            Guid first = SubDetailGroupDAL.Insert(group.GDetailID, Unique("A "), "", "1", group.MinSubDetailCode, 0, Guid.Empty);
            Guid second = SubDetailGroupDAL.Insert(group.GDetailID, Unique("B "), "", "1", group.MaxSubDetailCode, 0, Guid.Empty);

            // SelectTekrarCode is true only when a row other than the given id holds the code: the
            // owner of the code gets false, the second row true.
            Assert.False(SubDetailGroupDAL.SelectTekrarCode(group.MinSubDetailCode, first));
            Assert.True(SubDetailGroupDAL.SelectTekrarCode(group.MinSubDetailCode, second));
            // Same rule through a model: the row that owns the code gets false, and Guid.Empty as
            // id, meaning a new row, gets true.
            Assert.False(SubDetailGroupDAL.SelectBySubDetailID(new SubDetailGroupModel { SubDetailCode = group.MaxSubDetailCode, GSubDetailID = second }));
            Assert.True(SubDetailGroupDAL.SelectBySubDetailID(new SubDetailGroupModel { SubDetailCode = group.MaxSubDetailCode, GSubDetailID = Guid.Empty }));

            // Ids go in as one text of quoted values; the unknown 'x' matches no row, and both
            // real sub-details move to the target group.
            SubDetailGroupDAL.ChangeDetailGroupID(target.GDetailID, "'" + first + "', '" + second + "', 'x'");
            Assert.Equal(2, SubDetailGroupDAL.SelectByDetailID(target.GDetailID, Guid.Empty).Count);
            // A list that names no sub-detail moves nothing and does not throw; the old group is
            // already empty after the move above.
            SubDetailGroupDAL.ChangeDetailGroupID(group.GDetailID, "nothing");
            Assert.Empty(SubDetailGroupDAL.SelectByDetailID(group.GDetailID, Guid.Empty));
        }

        [Fact]
        public void SubDetail_next_code_starts_at_the_minimum_and_stops_at_the_maximum()
        {
            long min = NewRangeStart();
            // Only two codes, written ten digits wide with a leading zero, for example 0123456000
            // and 0123456001, so the range fills after two inserts.
            Guid gDetail = DetailGroupData.Insert(Unique("Small "), min.ToString("0000000000"), (min + 1).ToString("0000000000"), "", 2, Guid.Empty);
            DetailGroupModel group = DetailGroupData.Select(gDetail);

            // MaxSubDetailCode gives the next free code: the first code while the group is empty,
            // matching the stored text.
            Assert.Equal(group.MinSubDetailCode, SubDetailGroupDAL.MaxSubDetailCode(group));
            SubDetailGroupDAL.Insert(gDetail, Unique("S "), "", "1", group.MinSubDetailCode, 0, Guid.Empty);
            Assert.Equal(group.MaxSubDetailCode, SubDetailGroupDAL.MaxSubDetailCode(group));
            SubDetailGroupDAL.Insert(gDetail, Unique("S "), "", "1", group.MaxSubDetailCode, 0, Guid.Empty);
            // Once the last code is taken the result is an empty string rather than a code past
            // the maximum.
            Assert.Equal("", SubDetailGroupDAL.MaxSubDetailCode(group));
        }

        [Fact]
        public void SubDetail_update_or_insert_and_insert_update()
        {
            DetailGroupModel group = NewGroup();
            Guid asked = Guid.NewGuid();
            // An id with no row makes UpdateOrInsert insert and return a new id, not the one asked
            // for, with the status passed, here "0".
            Guid created = SubDetailGroupDAL.UpdateOrInsert(group.GDetailID, asked, group.MinSubDetailCode, Unique("U "), "d", Guid.Empty, "0");
            Assert.NotEqual(asked, created);
            Assert.Equal("0", SubDetailGroupDAL.Select(created).Status);
            // With an existing id it updates and returns the same id; leaving out the status
            // argument stores "1".
            Assert.Equal(created, SubDetailGroupDAL.UpdateOrInsert(group.GDetailID, created, group.MinSubDetailCode, "renamed", "d", Guid.Empty));
            SubDetailGroupModel updated = SubDetailGroupDAL.Select(created);
            Assert.Equal("renamed", updated.SubDetailName);
            Assert.Equal("1", updated.Status);

            SubDetailGroupModel given = new SubDetailGroupModel { GSubDetailID = Guid.NewGuid(), GDetailID = group.GDetailID, SubDetailName = Unique("I "), Description = "d", Status = "0", SubDetailCode = group.MaxSubDetailCode };
            // InsertUpdate inserts under the model's own id but stores status "1" even though the
            // model says "0".
            SubDetailGroupDAL.InsertUpdate(given);
            Assert.Equal("1", SubDetailGroupDAL.Select(given.GSubDetailID).Status);
            given.SubDetailName = "second";
            given.Description = "not kept";
            // On the second call with the same id it updates the name but keeps the description
            // stored by the insert.
            SubDetailGroupDAL.InsertUpdate(given);
            SubDetailGroupModel again = SubDetailGroupDAL.Select(given.GSubDetailID);
            Assert.Equal("second", again.SubDetailName);
            Assert.Equal("d", again.Description);
        }

        [Fact]
        public void SubDetail_in_use_is_reported_by_kind_of_document()
        {
            DetailGroupModel group = NewGroup();
            Guid id = SubDetailGroupDAL.Insert(group.GDetailID, Unique("Used "), "", "1", group.MinSubDetailCode, 0, Guid.Empty);
            // A sub-detail with no referencing rows gives an empty DarayeGardesh list and an empty
            // HaveRecOrd text.
            Assert.Empty(SubDetailGroupDAL.DarayeGardesh(id));
            Assert.Equal("", SubDetailGroupDAL.HaveRecOrd(id));

            // One reference each from tblSanadRad, tblAccountNo and tblChkd, and two from Cash
            // through different columns.
            StandInFixture.Execute("INSERT INTO tblSanadRad (GSanadID, GSubDetailID5) VALUES (@Sanad, @G)", ("@Sanad", Guid.NewGuid()), ("@G", id));
            StandInFixture.Execute("INSERT INTO Cash (GAccID, GAccDarID, GDarTafzilID) VALUES (@A, @A, @G)", ("@A", Guid.NewGuid()), ("@G", id));
            StandInFixture.Execute("INSERT INTO Cash (GAccID, GAccDarID, GTafzilID6) VALUES (@A, @A, @G)", ("@A", Guid.NewGuid()), ("@G", id));
            StandInFixture.Execute("INSERT INTO tblAccountNo (GBankSubDetailID4) VALUES (@G)", ("@G", id));
            StandInFixture.Execute("INSERT INTO tblChkd (GSubDetailId_Par) VALUES (@G)", ("@G", id));
            // Names are sorted before comparing because the order of entries is not fixed; the two
            // Cash rows give one entry, so each kind appears once.
            List<string> kinds = SubDetailGroupDAL.DarayeGardesh(id).Select(e => e.EName).OrderBy(n => n).ToList();
            Assert.Equal(new[] { "چک دریافتی", "حساب بانکی", "سند حسابداری", "صندوق" }.OrderBy(n => n), kinds);

            StandInFixture.Execute("INSERT INTO tblReceiptStock (GCustID) VALUES (@G), (@G)", ("@G", id));
            StandInFixture.Execute("INSERT INTO FOKalaOrder (GSubDetailID) VALUES (@G)", ("@G", id));
            // HaveRecOrd gives three labelled counts in a fixed order joined by CR LF; two receipt
            // rows, no rows of the second kind and one order row give 2, 0 and 1.
            Assert.Equal("رسید انبار: 2\r\nحواله انبار: 0\r\nسفارشات خارجی: 1", SubDetailGroupDAL.HaveRecOrd(id));
        }

        [Fact]
        public void SubDetail_lookup_filters_and_the_access_side_of_each_system()
        {
            // Both groups have type 5 so the type filter alone cannot separate them; only the
            // first is linked to an account.
            DetailGroupModel group = NewGroup(5), excluded = NewGroup(5);
            Guid acc = Guid.NewGuid();
            // Links the account to the first group at level 4, which the GAccID and LevelCode
            // filters below depend on.
            StandInFixture.Execute("INSERT INTO Coding2DetailGroup (LevelCode, GAccID, GDetailID) VALUES (4, @A, @D)", ("@A", acc), ("@D", group.GDetailID));
            Guid active = SubDetailGroupDAL.Insert(group.GDetailID, Unique("L "), "", "1", group.MinSubDetailCode, 0, Guid.Empty);
            Guid inactive = SubDetailGroupDAL.Insert(group.GDetailID, Unique("L "), "", "0", group.MaxSubDetailCode, 0, Guid.Empty);
            Guid other = SubDetailGroupDAL.Insert(excluded.GDetailID, Unique("L "), "", "1", excluded.MinSubDetailCode, 0, Guid.Empty);

            // Type 5 lists active sub-details of both groups, with each one's group name, and
            // leaves out the one with status "0".
            List<SubDetailGroupModel> all = SubDetailGroupDAL.SelectAllForLookup(GroupTypeCode: 5);
            Assert.Equal(group.DetailName, Assert.Single(all, s => s.GSubDetailID == active).DetailName);
            Assert.DoesNotContain(all, s => s.GSubDetailID == inactive);
            Assert.Contains(all, s => s.GSubDetailID == other);
            Assert.DoesNotContain(SubDetailGroupDAL.SelectAllForLookup(GroupTypeCode: 6), s => s.GSubDetailID == active);
            // Passing this group's id leaves its sub-details out of the list.
            Assert.DoesNotContain(SubDetailGroupDAL.SelectAllForLookup(GDetailID: group.GDetailID), s => s.GSubDetailID == active);
            // Account plus level 4 finds only the linked group's active sub-detail; the same
            // account at level 5 finds nothing.
            Assert.Single(SubDetailGroupDAL.SelectAllForLookup(GAccID: acc, LevelCode: 4), s => s.GSubDetailID == active);
            Assert.Empty(SubDetailGroupDAL.SelectAllForLookup(GAccID: acc, LevelCode: 5));

            Guid user = NewUser(false);
            Grant(user, group.GDetailID);
            // Both systems must apply the user's grants, so the sub-detail of the ungranted group
            // stays hidden in each.
            foreach (Aplus system in new[] { Aplus.Forosh, Aplus.Kharid })
            {
                List<SubDetailGroupModel> seen = SubDetailGroupDAL.SelectAllForLookup(user, system, GroupTypeCode: 5);
                Assert.Equal(group.DetailName, Assert.Single(seen, s => s.GSubDetailID == active).DetailName);
                Assert.DoesNotContain(seen, s => s.GSubDetailID == other);
            }

            // By code within an account's groups: active sub-details the user sees only.
            Assert.Equal(active, SubDetailGroupDAL.SelectByCodeRecord(group.MinSubDetailCode, acc, user).GSubDetailID);
            // The inactive sub-detail's code yields Guid.Empty, as does a user without the grant.
            Assert.Equal(Guid.Empty, SubDetailGroupDAL.SelectByCodeRecord(group.MaxSubDetailCode, acc, user).GSubDetailID);
            Assert.Equal(Guid.Empty, SubDetailGroupDAL.SelectByCodeRecord(group.MinSubDetailCode, acc, NewUser(false)).GSubDetailID);
        }

        [Fact]
        public void SubDetail_sync_pages_changes_nature_list_and_copy()
        {
            DetailGroupModel group = NewGroup();
            Guid changed = SubDetailGroupDAL.Insert(group.GDetailID, Unique("P "), "", "1", group.MinSubDetailCode, 0, Guid.Empty);
            StandInFixture.Execute("INSERT INTO SyncLastUpdate (GOperId, LastUpdatedDate) VALUES (@G, @D)", ("@G", changed), ("@D", new DateTime(2031, 1, 1)));
            List<SubDetailGroupModel> page = new List<SubDetailGroupModel>();
            // Pages are requested by index until one comes back empty, with at most 100 pages; the
            // changed row must appear exactly once across them.
            for (int i = 0; i < 100; i++)
            {
                List<SubDetailGroupModel> next = SubDetailGroupDAL.SelectByPartition(i, "2031-01-01");
                if (next.Count == 0) break;
                page.AddRange(next);
            }
            Assert.Single(page, s => s.GSubDetailID == changed);

            // A tblChange row pointing at the sub-detail through GSubDetailID5 is enough for
            // SelectAllByTblChange to list it.
            StandInFixture.Execute("INSERT INTO tblChange (GSubDetailID5) VALUES (@G)", ("@G", changed));
            Assert.Contains(SubDetailGroupDAL.SelectAllByTblChange(), s => s.GSubDetailID == changed);

            SubDetailGroupModel sub = SubDetailGroupDAL.Select(changed);
            SubDetailGroupDAL.Insert_Mahiat(new List<SubDetailGroupModel> { sub });
            // Inserting the same sub-detail twice leaves one Mahiat row, which also carries the
            // group name.
            SubDetailGroupDAL.Insert_Mahiat(new List<SubDetailGroupModel> { sub });
            MahiatModel mahiat = Assert.Single(SubDetailGroupDAL.SelectAll_Mahiat(), m => m.GSubdetailID == changed);
            Assert.Equal(group.DetailName, mahiat.DetailName);
            // Deleting by the Mahiat model removes that row.
            SubDetailGroupDAL.Delete_Mahiat(new List<MahiatModel> { mahiat });
            Assert.DoesNotContain(SubDetailGroupDAL.SelectAll_Mahiat(), m => m.GSubdetailID == changed);

            SubDetailGroupDAL.InsertToOtherDB(new List<SubDetailGroupModel> { sub }, OtherDatabase());
            sub.SubDetailName = "renamed";
            sub.Status = "0";
            // A second copy updates the name in area1copy, but the copy keeps status "1" though
            // the model says "0".
            SubDetailGroupDAL.InsertToOtherDB(new List<SubDetailGroupModel> { sub }, OtherDatabase());
            SubDetailGroupModel copy = SubDetailGroupDAL.SelectByCodeRecord(sub.SubDetailCode, DatabaseName: "area1copy");
            Assert.Equal("renamed", copy.SubDetailName);
            Assert.Equal("1", copy.Status);
        }

        [Fact]
        public void SubDetail_year_month_group_of_the_organization_settings()
        {
            // A database of its own, so that the settings row of the other tests stays as it is.
            const string database = "area1organ";
            // Guid.Empty until the settings row of this database has a year-month group set.
            Assert.Equal(Guid.Empty, SubDetailGroupDAL.SelectOrganDesYearMonth(DatabaseName: database));
            OrganDescModel organ = OrganDescDAL.Select(DatabaseName: database);
            organ.GYearMonthDetailID = Guid.NewGuid();
            // Only GYearMonthDetailID changes; the rest of the settings row is written back as
            // read.
            OrganDescDAL.Update(organ, DatabaseName: database);
            Assert.Equal(organ.GYearMonthDetailID, SubDetailGroupDAL.SelectOrganDesYearMonth(DatabaseName: database));
        }

        // ---------- CenterBaseDAL ----------

        private static Guid NewCenter(string code, byte type, Guid gSubDetail)
        {
            // Arguments include type, two decimals, power 7, sharing base 2, the sub-detail and an
            // overhead percent of 12.25 that the CenterBase tests check.
            return CenterBaseDAL.Insert(code, Unique("Center "), "desc", type, 1.5m, 20m, 7, 2, gSubDetail, Guid.Empty, 12.25m);
        }

        [Fact]
        public void CenterBase_insert_select_update_delete()
        {
            DetailGroupModel group = NewGroup();
            Guid sub = SubDetailGroupDAL.Insert(group.GDetailID, Unique("C "), "", "1", group.MinSubDetailCode, 0, Guid.Empty);
            Guid id = NewCenter(group.MinSubDetailCode, 1, sub);
            CenterBaseModel center = CenterBaseDAL.Select(id);
            // The type title is derived from the type byte: 1 and 3 give two different fixed
            // titles.
            Assert.Equal("تولیدی", center.CenterBaseTypeTitle);
            Assert.Equal(12.25m, center.OverheadPercent);
            Assert.Equal(7, center.Power);
            Assert.Equal(2, center.SharingBaseCode);
            Assert.True(center.cbID > 0);
            Assert.Equal(id, CenterBaseDAL.SelectBySubDetailID(sub).GcbID);

            // The last argument, 50, replaces the overhead percent; UpdateOverhead then writes
            // only OverheadRate from the model.
            CenterBaseDAL.Update(id, center.cbCode, center.cbName + "x", "d2", 3, 2m, 30m, 8, 4, sub, 50m);
            center.OverheadRate = 9.75m;
            CenterBaseDAL.UpdateOverhead(center);
            CenterBaseModel updated = CenterBaseDAL.Select(id);
            Assert.Equal(center.cbName + "x", updated.cbName);
            Assert.Equal("اداری", updated.CenterBaseTypeTitle);
            Assert.Equal(9.75m, updated.OverheadRate);
            Assert.Equal(50m, updated.OverheadPercent);

            CenterBaseDAL.Delete(id);
            // A deleted center reads back as null, by id and by sub-detail.
            Assert.Null(CenterBaseDAL.Select(id));
            Assert.Null(CenterBaseDAL.SelectBySubDetailID(sub));
        }

        [Fact]
        public void CenterBase_codes_repeat_and_next_code_in_table_and_range()
        {
            DetailGroupModel group = NewGroup();
            Guid id = NewCenter(group.MinSubDetailCode, 1, Guid.Empty);
            // Same rule as for sub-details: the center's own id gets false for its code,
            // Guid.Empty gets true.
            Assert.False(CenterBaseDAL.TekrarCenterBaseCode(id, group.MinSubDetailCode));
            Assert.True(CenterBaseDAL.TekrarCenterBaseCode(Guid.Empty, group.MinSubDetailCode));

            // The next number is one past the highest code used in the group's range, not the
            // first free one: with 123456000 taken it gives 123456001.
            Assert.Equal((long.Parse(group.MinSubDetailCode) + 1).ToString(), CenterBaseDAL.MaxCenterBaseNo(group));
            NewCenter(group.MaxSubDetailCode, 1, Guid.Empty);
            // After 123456999 is taken the result is empty even though codes in between are still
            // free.
            Assert.Equal("", CenterBaseDAL.MaxCenterBaseNo(group));

            string next = CenterBaseDAL.MaxCenterBaseID("1");
            NewCenter(next, 1, Guid.Empty);
            // After a center takes the returned code, asking with a twelve-digit argument gives
            // one more, zero-padded to twelve characters.
            Assert.Equal((long.Parse(next) + 1).ToString().PadLeft(12, '0'), CenterBaseDAL.MaxCenterBaseID("000000000001"));
        }

        [Fact]
        public void CenterBase_and_project_lists_by_detail_type_and_user()
        {
            DetailGroupModel group = NewGroup(), hidden = NewGroup();
            Guid user = NewUser(false);
            Grant(user, group.GDetailID);
            long code = long.Parse(group.MinSubDetailCode);
            // Two consecutive codes: the first carries a center, the second a project, so both
            // kinds can be seen under one grant.
            Guid subA = SubDetailGroupDAL.Insert(group.GDetailID, Unique("A "), "", "1", code.ToString(), 0, Guid.Empty);
            Guid subB = SubDetailGroupDAL.Insert(group.GDetailID, Unique("B "), "", "1", (code + 1).ToString(), 0, Guid.Empty);
            Guid subH = SubDetailGroupDAL.Insert(hidden.GDetailID, Unique("H "), "", "1", hidden.MinSubDetailCode, 0, Guid.Empty);
            Guid centerA = NewCenter(code.ToString(), 1, subA);
            Guid centerH = NewCenter(hidden.MinSubDetailCode, 2, subH);
            Guid project = ProjectInfoDAL.Insert((code + 1).ToString(), Unique("Prj "), subB, "k", "n", "m", "1405/01/01", "1405/12/29", 1000m, "g", "d", Guid.Empty);

            // Centers whose sub-details belong to the group, unfiltered with Guid.Empty and
            // filtered by the grant for the user.
            Assert.Single(CenterBaseDAL.SelectAllWithSubDetail(group.GDetailID, Guid.Empty), c => c.GcbID == centerA);
            Assert.Single(CenterBaseDAL.SelectAllWithSubDetail(group.GDetailID, user), c => c.GcbID == centerA);
            Assert.Empty(CenterBaseDAL.SelectAllWithSubDetail(hidden.GDetailID, user));

            // The second argument filters by center type: the type 2 center appears for 2 and not
            // for 1.
            Assert.Contains(CenterBaseDAL.SelectAll(Guid.Empty, 2), c => c.GcbID == centerH);
            Assert.DoesNotContain(CenterBaseDAL.SelectAll(Guid.Empty, 1), c => c.GcbID == centerH);
            List<CenterBaseModel> seen = CenterBaseDAL.SelectAll(user);
            Assert.Contains(seen, c => c.GcbID == centerA);
            Assert.DoesNotContain(seen, c => c.GcbID == centerH);

            List<CenterProjectModel> both = CenterBaseDAL.SelectAllCenterProject(user);
            // The combined list tags centers with Kind 1 and projects with Kind 2, and projects
            // carry their sub-detail's code.
            Assert.Equal(1, Assert.Single(both, c => c.GID == centerA).Kind);
            CenterProjectModel prj = Assert.Single(both, c => c.GID == project);
            Assert.Equal(2, prj.Kind);
            Assert.Equal((code + 1).ToString(), prj.SubDetailCode);
            Assert.DoesNotContain(both, c => c.GID == centerH);
            // Without a user the combined list also contains the hidden group's center.
            Assert.Contains(CenterBaseDAL.SelectAllCenterProject(Guid.Empty), c => c.GID == centerH);

            // Centers of one fiscal period's allocation orders.
            Guid period = Guid.NewGuid(), order = Guid.NewGuid();
            // One allocation order of a fiscal period naming both centers, one visible to the user
            // and one not.
            StandInFixture.Execute("INSERT INTO ABCTashimOrderMaster (GTashimOrderMasterID, GDoreMaliID) VALUES (@O, @P)", ("@O", order), ("@P", period));
            StandInFixture.Execute("INSERT INTO ABCTashimOrderDetail (GTashimOrderMasterID, GcbID) VALUES (@O, @A), (@O, @H)", ("@O", order), ("@A", centerA), ("@H", centerH));
            // With a period the list holds only the visible center named in that period's orders,
            // and no projects.
            Assert.Equal(new[] { centerA }, CenterBaseDAL.SelectAllCenterProject(user, period).Select(c => c.GID));
            Assert.Empty(CenterBaseDAL.SelectAllCenterProject(user, Guid.NewGuid()));

            // Projects of the group, for every user or as the user sees them.
            Assert.Single(ProjectInfoDAL.SelectAll(group.GDetailID, Guid.Empty), p => p.GProjectInfoID == project);
            // Projects of the group are found both unfiltered and for the granted user; a user
            // without grants sees none.
            Assert.Single(ProjectInfoDAL.SelectAll(group.GDetailID, user), p => p.GProjectInfoID == project);
            Assert.Contains(ProjectInfoDAL.SelectAllProjectInfo(user), p => p.GProjectInfoID == project);
            Assert.DoesNotContain(ProjectInfoDAL.SelectAllProjectInfo(NewUser(false)), p => p.GProjectInfoID == project);
        }

        [Fact]
        public void CenterBase_and_project_copies_keep_ids_and_skip_existing_rows()
        {
            DetailGroupModel group = NewGroup();
            CenterBaseModel center = CenterBaseDAL.Select(NewCenter(group.MinSubDetailCode, 2, Guid.Empty));
            // The first copy writes the center with its id, and the second copy of a changed model
            // leaves it untouched, so existing rows are skipped, not updated.
            CenterBaseDAL.InsertToOtherDB(new List<CenterBaseModel> { center }, OtherDatabase());
            string name = center.cbName;
            center.cbName = "changed";
            CenterBaseDAL.InsertToOtherDB(new List<CenterBaseModel> { center }, OtherDatabase());
            CenterBaseModel copy = CenterBaseDAL.Select(center.GcbID, DatabaseName: "area1copy");
            Assert.Equal(name, copy.cbName);
            Assert.Equal(center.OverheadPercent, copy.OverheadPercent);

            // The project is written with no sub-detail and a price of 5, which the copy must
            // keep.
            ProjectInfoModel project = ProjectInfoDAL.Select(ProjectInfoDAL.Insert(group.MinSubDetailCode, Unique("Prj "), Guid.Empty, "k", "n", "m", "1405/01/01", "1405/02/01", 5m, "g", "d", Guid.Empty));
            ProjectInfoDAL.InsertToOtherDB(new List<ProjectInfoModel> { project }, OtherDatabase());
            project.ProjectInfoName = "changed";
            ProjectInfoDAL.InsertToOtherDB(new List<ProjectInfoModel> { project }, OtherDatabase());
            ProjectInfoModel projectCopy = ProjectInfoDAL.Select(project.GProjectInfoID, DatabaseName: "area1copy");
            // As with centers, the second copy does not overwrite the name stored by the first.
            Assert.NotEqual("changed", projectCopy.ProjectInfoName);
            Assert.Equal(5m, projectCopy.ProjectPrice);
        }

        // ---------- ProjectInfoDAL ----------

        [Fact]
        public void ProjectInfo_insert_select_update_delete_and_codes()
        {
            DetailGroupModel group = NewGroup();
            Guid sub = SubDetailGroupDAL.Insert(group.GDetailID, Unique("P "), "", "1", group.MinSubDetailCode, 0, Guid.Empty);
            // Project codes are counted separately from sub-details: a sub-detail at the first
            // code still leaves that code as the next project code.
            Assert.Equal(group.MinSubDetailCode, ProjectInfoDAL.MaxSubDetailCode(group));
            Guid id = ProjectInfoDAL.Insert(group.MinSubDetailCode, Unique("Prj "), sub, "karfarma", "nazer", "moshaver", "1405/01/01", "1405/06/31", 123.45m, "G-1", "desc", Guid.Empty);
            ProjectInfoModel project = ProjectInfoDAL.Select(id);
            Assert.Equal("karfarma", project.KarfarmaName);
            Assert.Equal(123.45m, project.ProjectPrice);
            Assert.Equal("1405/06/31", project.ToDate);
            Assert.True(project.ProjectInfoID > 0);
            Assert.Equal(id, ProjectInfoDAL.SelectBySubDetailID(sub).GProjectInfoID);

            // The duplicate-code check returns false for the project's own id and true for
            // Guid.Empty.
            Assert.False(ProjectInfoDAL.TekrarProjectInfoCode(id, group.MinSubDetailCode));
            Assert.True(ProjectInfoDAL.TekrarProjectInfoCode(Guid.Empty, group.MinSubDetailCode));
            Assert.Equal((long.Parse(group.MinSubDetailCode) + 1).ToString(), ProjectInfoDAL.MaxSubDetailCode(group));

            ProjectInfoDAL.Update(id, group.MaxSubDetailCode, "renamed", sub, "k2", "n2", "m2", "1405/02/01", "1405/03/01", 7m, "G-2", "d2");
            project = ProjectInfoDAL.Select(id);
            Assert.Equal("renamed", project.ProjectInfoName);
            Assert.Equal(7m, project.ProjectPrice);
            // With the only project moved to the last code, the next project code is empty, as for
            // centers.
            Assert.Equal("", ProjectInfoDAL.MaxSubDetailCode(group));

            ProjectInfoDAL.Delete(id);
            Assert.Null(ProjectInfoDAL.Select(id));
            // After deletion the project cannot be found by id or by its sub-detail.
            Assert.Null(ProjectInfoDAL.SelectBySubDetailID(sub));
        }
    }
}
