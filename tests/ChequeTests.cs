using System;
using System.Collections.Generic;
using System.Linq;
using JalnovoAccModel;
using Xunit;

namespace CaldaNia.Tests
{
    /// <summary>Area 5: cheques received and issued, their operations, passing and voiding.</summary>
    [Collection("db")]
    public class ChequeTests
    {
        private static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        // Test data that no DAL method of this area writes.
        private static Guid NewCash(string name)
        {
            Guid gCash = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO Cash (GCashID, CashName, GAccID) VALUES (@G, @Name, @Acc)", ("@G", gCash), ("@Name", name), ("@Acc", Guid.NewGuid()));
            return gCash;
        }

        private static Guid NewAccount(string no)
        {
            Guid gAccount = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO tblAccountNo (GAccountId, AccountNo, AccountName) VALUES (@G, @No, N'Melli')", ("@G", gAccount), ("@No", no));
            return gAccount;
        }

        private static Guid NewSubDetail(string code, string name)
        {
            Guid g = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO tblSubDetailGroup (GSubDetailID, SubDetailCode, SubDetailName) VALUES (@G, @Code, @Name)", ("@G", g), ("@Code", code), ("@Name", name));
            return g;
        }

        // A cheque received on a receipt: status '' (in the cash box), due date sarDate.
        private static Guid Receive(string checkNo, string sarDate, decimal price, Guid gCash, Guid gOper, Guid gCustomer, string status = "", string backNumber = "", string daryaftDate = "1403/01/10")
        {
            return ChkdDAL.InsertorUpdate(Guid.Empty, checkNo, sarDate, price, "Pay to", "Sale", daryaftDate, gOper, 100, status, "1234", "Branch",
                gCash, Guid.Empty, Guid.Empty, backNumber, "", Guid.Empty, "", gCustomer, Guid.Empty, "0012345678", "1", "Kala", "Tehran", Guid.Empty);
        }

        [Fact]
        public void Chkd_received_cheque_is_inserted_read_updated_and_deleted()
        {
            string cashName = Unique("Cash ");
            Guid gCash = NewCash(cashName), gCustomer = NewSubDetail("1001", "Customer"), gOper = Guid.NewGuid();
            string checkNo = Unique("C");
            Guid gChkd = Receive(checkNo, "1403/02/01", 1500000m, gCash, gOper, gCustomer);

            ChkdModel read = ChkdDAL.Select(gChkd);
            Assert.Equal(checkNo, read.CheckNo);
            Assert.Equal(1500000m, read.CheckPrice);
            Assert.Equal("1403/02/01", read.OrginalSarDate);
            Assert.Equal(cashName, read.Cash.CashName);
            Assert.Equal("Customer", read.SubDetailName_Dar);
            Assert.Equal(gOper, read.GOperID);
            Assert.Equal((byte)1, read.DaryaftTypeCode);

            ChkdDAL.Update(gChkd, checkNo, "1403/03/01", 2000000m, "Pay to", "Sale", "1403/01/10", gOper, 100, "", "1234", "Branch 2",
                gCash, Guid.Empty, Guid.Empty, "", "", Guid.Empty, "", gCustomer, null, null, null, null, Guid.Empty, 3);
            read = ChkdDAL.Select(gChkd);
            Assert.Equal("1403/03/01", read.SarDate);
            Assert.Equal("1403/02/01", read.OrginalSarDate);
            Assert.Equal((byte)3, read.DaryaftTypeCode);
            Assert.Equal("Branch 2", read.BranchName);

            ChkdDAL.UpdateSayad(gChkd, true, "1403/01/11", "P-77", "registered");
            read = ChkdDAL.Select(gChkd);
            Assert.True(read.IsRegSayad);
            Assert.Equal("P-77", read.SayadPeygiriNo);

            ChkdDAL.Delete(gChkd);
            Assert.Equal(Guid.Empty, ChkdDAL.Select(gChkd).GChkdID);
        }
    }
}
