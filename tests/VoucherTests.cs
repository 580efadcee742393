using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using JalnovoAccModel;
using Xunit;

namespace CaldaNia.Tests
{
    /// <summary>Area 2: vouchers (SanadData).</summary>
    [Collection("db")]
    public class VoucherTests
    {
        static int lastYear = new Random().Next(100000, 900000);

        /// <summary>A financial year no other test uses, so numbering starts afresh.</summary>
        static int NewYear()
        {
            return System.Threading.Interlocked.Add(ref lastYear, 1);
        }

        static SanadradModel Line(Guid gAcc, decimal debit, decimal credit, Guid gSubDetail = default(Guid))
        {
            return new SanadradModel { GAccID = gAcc, Debit = debit, Credit = credit, Description = "line", GSubDetailID = gSubDetail };
        }

        /// <summary>A balanced voucher of two lines (debit gDebit, credit gCredit) saved through SanadData.Insert.</summary>
        static Guid NewSanad(int year, string date, decimal amount = 100, Guid createdBy = default(Guid), string sanadNo = null,
            int operKind = 0, Guid gOper = default(Guid), Guid gDebit = default(Guid), Guid gCredit = default(Guid))
        {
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
            return SanadData.Insert(sanad);
        }

        static int LineCount(Guid gSanad)
        {
            return Convert.ToInt32(StandInFixture.Execute("SELECT COUNT(*) FROM tblSanadrad WHERE GSanadID = @G", ("@G", gSanad)));
        }

        static Guid NewUser(Guid parent)
        {
            Guid user = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO TUA_User (GuCode, uName) VALUES (@G, @N)", ("@G", user), ("@N", "user " + user.ToString("N").Substring(0, 6)));
            StandInFixture.Execute("INSERT INTO TUA_ChildUser (ParentGuCode, GuCode, CanView) VALUES (@P, @G, 1)", ("@P", parent), ("@G", user));
            return user;
        }

        [Fact]
        public void Insert_numbers_saves_lines_and_updates_in_place()
        {
            int year = NewYear();
            Guid user = NewUser(Guid.NewGuid());
            Guid first = NewSanad(year, "1403/01/05", createdBy: user);
            Guid second = NewSanad(year, "1403/01/06", createdBy: user);

            SanadModel sanad = SanadData.Select(first);
            Assert.Equal("000001", sanad.SanadNo);
            Assert.Equal("0", sanad.Status);
            Assert.Equal(1, sanad.SanadMosalsal);
            Assert.StartsWith("user ", sanad.CreatedByName);
            Assert.Equal("000002", SanadData.Select(second).SanadNo);
            Assert.Equal(2, LineCount(first));

            // Saving again under the same id updates the voucher and replaces its lines.
            sanad.SanadDesc = "changed";
            sanad.SanadNo = null;
            sanad.lstSanadrad = new List<SanadradModel> { Line(Guid.NewGuid(), 5, 0), Line(Guid.NewGuid(), 0, 5), Line(Guid.NewGuid(), 0, 0) };
            Assert.Equal(first, SanadData.Insert(sanad));
            Assert.Equal("changed", SanadData.Select(first).SanadDesc);
            Assert.Equal("000001", SanadData.Select(first).SanadNo);
            Assert.Equal(2, LineCount(first));
        }

        [Fact]
        public void Insert_marks_unbalanced_skips_empty_and_refuses_a_taken_number()
        {
            int year = NewYear();
            SanadModel unbalanced = new SanadModel
            {
                SanadDate = "1403/02/01", FinancialYear = year,
                lstSanadrad = new List<SanadradModel> { Line(Guid.NewGuid(), 100, 0), Line(Guid.NewGuid(), 0, 40) },
            };
            Guid g = SanadData.Insert(unbalanced);
            Assert.Equal("9", SanadData.Select(g).Status);

            SanadModel empty = new SanadModel { SanadDate = "1403/02/01", FinancialYear = year, lstSanadrad = new List<SanadradModel> { Line(Guid.NewGuid(), 0, 0) } };
            Assert.Equal(Guid.Empty, SanadData.Insert(empty));
            // A transferred voucher (kind 110) is saved without lines.
            empty.OperKind = 110;
            Assert.NotEqual(Guid.Empty, SanadData.Insert(empty));

            Exception ex = Assert.Throws<Exception>(() => NewSanad(year, "1403/02/02", sanadNo: "000001"));
            Assert.Contains("تکراری", ex.Message);
        }
    }
}
