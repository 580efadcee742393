using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using DPA.CommonLibrary;
using JalnovoAccModel;
using Xunit;

namespace CaldaNia.Tests
{
    /// <summary>Area 1: detail groups, sub-details, cost centers, projects and the user-access functions.</summary>
    [Collection("db")]
    public class DetailLedgerTests
    {
        private static readonly Random random = new Random();

        private static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>A code range of 1000 codes, nine digits wide, that no other test uses.</summary>
        private static long NewRangeStart()
        {
            lock (random)
                return (random.Next(100000, 999999)) * 1000L;
        }

        private static DetailGroupModel NewGroup(int groupTypeCode = 2)
        {
            long min = NewRangeStart();
            string name = Unique("Group ");
            Guid id = DetailGroupData.Insert(name, min.ToString(), (min + 999).ToString(), "desc", groupTypeCode, Guid.Empty);
            return DetailGroupData.Select(id);
        }

        private static Guid NewUser(bool isAdmin)
        {
            Guid user = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO TUA_User (GuCode, uName, isAdmin) VALUES (@GuCode, @uName, @isAdmin)",
                ("@GuCode", user), ("@uName", Unique("User ")), ("@isAdmin", isAdmin));
            return user;
        }

        private static void Grant(Guid user, Guid gDetailID)
        {
            StandInFixture.Execute("INSERT INTO TUA_UserDetailGroup (GuCode, GDetailID) VALUES (@GuCode, @GDetailID)",
                ("@GuCode", user), ("@GDetailID", gDetailID));
        }

        private static string OtherDatabase()
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["SQLCOM"].ConnectionString);
            builder.InitialCatalog = "area1copy";
            return builder.ConnectionString;
        }

        // ---------- DetailGroupData ----------

        [Fact]
        public void DetailGroup_insert_select_update_delete()
        {
            DetailGroupModel group = NewGroup();
            Assert.Equal("desc", group.Description);
            Assert.Equal(2, group.GroupTypeCode);
            Assert.True(group.DetailID > 0);
            Assert.Contains(DetailGroupData.SelectAll(), g => g.GDetailID == group.GDetailID);
            Assert.Contains(DetailGroupData.SelectAllByGroupType(Guid.Empty, 2), g => g.GDetailID == group.GDetailID);
            Assert.DoesNotContain(DetailGroupData.SelectAllByGroupType(Guid.Empty, 3), g => g.GDetailID == group.GDetailID);

            DetailGroupData.Update(group.GDetailID, group.DetailName + "x", group.MinSubDetailCode, group.MaxSubDetailCode, "d2", 3);
            DetailGroupModel updated = DetailGroupData.Select(group.GDetailID);
            Assert.Equal(group.DetailName + "x", updated.DetailName);
            Assert.Equal(3, updated.GroupTypeCode);

            DetailGroupData.Delete(group.GDetailID);
            Assert.Null(DetailGroupData.Select(group.GDetailID));
        }

        [Fact]
        public void DetailGroup_overlapping_code_ranges_are_listed_after_a_header_row()
        {
            DetailGroupModel group = NewGroup();
            long min = long.Parse(group.MinSubDetailCode);

            // The new range's minimum lies inside the group; the group's range lies inside the new one.
            List<ErrorEntity> byMin = DetailGroupData.CheckTadakholeCode((min + 500).ToString(), (min + 1500).ToString(), Guid.NewGuid());
            Assert.Equal("از کد", byMin[0].ECode);
            Assert.Contains(byMin.Skip(1), e => e.EName == group.DetailName && e.ECode == group.MinSubDetailCode && e.ECode1 == group.MaxSubDetailCode);
            List<ErrorEntity> around = DetailGroupData.CheckTadakholeCode((min - 10).ToString(), (min + 2000).ToString(), Guid.NewGuid());
            Assert.Contains(around.Skip(1), e => e.EName == group.DetailName);

            // The group being edited does not overlap itself, and a range beside it overlaps nothing of it.
            Assert.DoesNotContain(DetailGroupData.CheckTadakholeCode(group.MinSubDetailCode, group.MaxSubDetailCode, group.GDetailID), e => e.EName == group.DetailName);
            Assert.DoesNotContain(DetailGroupData.CheckTadakholeCode((min + 1000).ToString(), (min + 1999).ToString(), Guid.NewGuid()), e => e.EName == group.DetailName);
        }

        [Fact]
        public void DetailGroup_upserts_keep_the_id_and_sync_lists_changed_groups()
        {
            long min = NewRangeStart();
            DetailGroupModel group = new DetailGroupModel { GDetailID = Guid.NewGuid(), DetailName = Unique("Copied "), MinSubDetailCode = min.ToString(), MaxSubDetailCode = (min + 9).ToString(), Description = "d", GroupTypeCode = 2 };
            DetailGroupData.InsertUpdate(new List<DetailGroupModel> { group });
            group.DetailName += "x";
            DetailGroupData.InsertUpdate(new List<DetailGroupModel> { group });
            Assert.Equal(group.DetailName, DetailGroupData.Select(group.GDetailID).DetailName);
            Assert.Single(DetailGroupData.SelectAll(), g => g.GDetailID == group.GDetailID);

            DetailGroupData.InsertToOtherDB(new List<DetailGroupModel> { group }, OtherDatabase());
            DetailGroupData.InsertToOtherDB(new List<DetailGroupModel> { group }, OtherDatabase());
            Assert.Equal(group.DetailName, DetailGroupData.Select(group.GDetailID, DatabaseName: "area1copy").DetailName);

            StandInFixture.Execute("INSERT INTO SyncLastUpdate (GOperId, LastUpdatedDate) VALUES (@GOperId, @LastUpdatedDate)",
                ("@GOperId", group.GDetailID), ("@LastUpdatedDate", new DateTime(2030, 5, 1, 10, 0, 0)));
            Assert.Contains(DetailGroupData.SelectAll("2030-05-01 10:00:00"), g => g.GDetailID == group.GDetailID);
            Assert.DoesNotContain(DetailGroupData.SelectAll("2030-05-01 10:00:01"), g => g.GDetailID == group.GDetailID);
        }

        // ---------- user access: fun_DetailGroup, fun_SubDetailGroup, SubDetailGroup, AHelper.SdtlCond ----------

        [Fact]
        public void Users_see_all_groups_as_admin_else_their_own_and_viewable_childrens_grants()
        {
            DetailGroupModel granted = NewGroup(), childs = NewGroup(), hidden = NewGroup(), other = NewGroup();
            Guid admin = NewUser(true), user = NewUser(false), child = NewUser(false), notViewed = NewUser(false);
            Grant(user, granted.GDetailID);
            Grant(child, childs.GDetailID);
            Grant(notViewed, hidden.GDetailID);
            StandInFixture.Execute("INSERT INTO TUA_ChildUser (ParentGuCode, GuCode, CanView) VALUES (@P, @C1, 1), (@P, @C2, 0)",
                ("@P", user), ("@C1", child), ("@C2", notViewed));

            List<Guid> seen = DetailGroupData.SelectAll(user).Select(g => g.GDetailID).ToList();
            Assert.Contains(granted.GDetailID, seen);
            Assert.Contains(childs.GDetailID, seen);
            Assert.DoesNotContain(hidden.GDetailID, seen);
            Assert.DoesNotContain(other.GDetailID, seen);
            // A grant passes up to the parent, not down to the child.
            Assert.DoesNotContain(DetailGroupData.SelectAll(child), g => g.GDetailID == granted.GDetailID);
            Assert.Contains(DetailGroupData.SelectAllByGroupType(admin, 2), g => g.GDetailID == other.GDetailID);
            Assert.Empty(DetailGroupData.SelectAll(Guid.NewGuid()));
        }
    }
}
