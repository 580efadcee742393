using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using JalnovoAccModel;
using Xunit;

namespace CaldaNia.Tests
{
    /// <summary>Area 2: voucher lines and the classes beside them.</summary>
    [Collection("db")]
    public class VoucherLineTests
    {
        private static readonly Random random = new Random();

        private static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>A financial year no other test uses, so per-year queries see only this test's rows.</summary>
        private static int Year()
        {
            lock (random) return random.Next(100000, int.MaxValue);
        }

        /// <summary>An account (tblCoding, area 1) under a new parent; returns its GAccID.</summary>
        private static Guid Account(string code, string tempKind = "1", string credKind = "0")
        {
            Guid parent = Guid.NewGuid(), account = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO tblCoding (GAccID, AccCode, AccName) VALUES (@G, @C, @N)",
                ("@G", parent), ("@C", code.Substring(0, 3)), ("@N", "Kol " + code));
            StandInFixture.Execute("INSERT INTO tblCoding (GAccID, AccCode, AccName, GParentID, AccKind, TempKind, CredKind) VALUES (@G, @C, @N, @P, 1, @T, @K)",
                ("@G", account), ("@C", code), ("@N", "Acc " + code), ("@P", parent), ("@T", tempKind), ("@K", credKind));
            return account;
        }

        /// <summary>A detail-ledger item (tblSubDetailGroup, area 1) in the given group.</summary>
        private static Guid SubDetail(string code, Guid group)
        {
            Guid id = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO tblSubDetailGroup (GSubDetailID, GDetailID, SubDetailCode, SubDetailName) VALUES (@G, @D, @C, @N)",
                ("@G", id), ("@D", group), ("@C", code), ("@N", "Name " + code));
            return id;
        }

        /// <summary>A voucher header (tblSanad, written by SanadData).</summary>
        private static Guid Voucher(int year, string no, string date, int operKind = 1, int status = 0)
        {
            Guid id = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO tblSanad (GSanadID, SanadNo, SanadDate, SanadDesc, FinancialYear, OperKind, GOperID, Status, CreatedDate) VALUES (@G, @No, @D, @Desc, @Y, @K, @O, @S, @D)",
                ("@G", id), ("@No", no), ("@D", date), ("@Desc", "Voucher " + no), ("@Y", year), ("@K", operKind), ("@O", Guid.NewGuid()), ("@S", status));
            return id;
        }

        private static SanadradModel Line(Guid sanad, Guid account, decimal debit, decimal credit, Guid subDetail = default(Guid))
        {
            SanadradModel line = new SanadradModel();
            line.GSanadID = sanad;
            line.GAccID = account;
            line.Debit = debit;
            line.Credit = credit;
            line.GSubDetailID = subDetail;
            line.Description = "Line " + debit + "/" + credit;
            line.CreatedDate = new DateTime(2024, 3, 1, 10, 30, 0);
            return line;
        }

        [Fact]
        public void Sanadrad_insert_select_update_delete()
        {
            int year = Year();
            string code = Unique("11");
            Guid account = Account(code);
            Guid group = Guid.NewGuid();
            Guid item = SubDetail(Unique("S"), group);
            Guid sanad = Voucher(year, "1", "1403/01/05");

            SanadradData.Insert(Line(sanad, account, 0, 700, item));
            SanadradData.Insert(Line(sanad, account, 700, 0));

            List<SanadradModel> lines = SanadradData.SelectAll(sanad);
            Assert.Equal(2, lines.Count);
            Assert.Equal(700m, lines[0].Debit);              // debit lines first (PriceKind)
            SanadradModel credit = lines[1];
            Assert.Equal(code, credit.AccCode);
            Assert.Equal(code.Substring(0, 3), credit.KolCode);
            Assert.Equal(item, credit.GSubDetailID);
            Assert.Equal(Guid.Empty, credit.GCurrencyTypeID);
            Assert.Equal(new DateTime(2024, 3, 1, 10, 30, 0), credit.CreatedDate);
            Assert.Equal(Guid.Empty, lines[0].GSubDetailID);

            credit.Credit = 650;
            credit.Description = null;
            SanadradData.Update(credit);
            SanadradModel updated = SanadradData.SelectBySanadID(sanad).Single(l => l.GSanadradID == credit.GSanadradID);
            Assert.Equal(650m, updated.Credit);
            Assert.Equal("", updated.Description);

            SanadradData.DeleteByGSanadradID(credit.GSanadradID);
            Assert.Single(SanadradData.SelectAllOriginal(sanad));
            SanadradData.DeleteBySanadID(sanad);
            Assert.Empty(SanadradData.SelectByGSanadID(sanad, 0));
        }
    }
}
