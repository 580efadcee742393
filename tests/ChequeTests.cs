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

        // An operation document and one operation per cheque, as the cheque forms record them.
        private static Guid Operate(byte operKind, string date, Guid gBank, Guid gPar, string status, params Guid[] cheques)
        {
            Guid gMaster = TransChkdMasterDAL.Insert(new TransChkdMasterModel
            {
                TransChkdNo = TransChkdMasterDAL.GetNewCodeByKind(operKind, 1403), TransDate = date, OperKind = operKind, Description = "op",
                GBankId = gBank, FinancialYear = 1403, GParID = gPar
            });
            foreach (Guid gChkd in cheques)
            {
                ChkdModel chkd = ChkdDAL.Select(gChkd);
                chkd.GAccountId = gBank;
                TransChkdDAL.Insert(gChkd, date, operKind, "op", gBank, chkd.GCashID, Guid.Empty, TransChkdDAL.GetNewCodeByKind(operKind), 1403, status,
                    gMaster, chkd, Guid.Empty, Guid.Empty, chkd.MaxRowId + 1, gMaster);
            }
            return gMaster;
        }

        [Fact]
        public void Chkd_duplicates_are_found_under_other_cheques_and_operations_only()
        {
            Guid gCash = NewCash(Unique("Cash ")), gOper = Guid.NewGuid();
            string checkNo = Unique("D"), back = Unique("B");
            Guid gChkd = Receive(checkNo, "1403/02/01", 10m, gCash, gOper, Guid.Empty, backNumber: back);

            Assert.Equal(Guid.Empty, ChkdDAL.SelectForDuplicateChequeNo(checkNo, gChkd).GChkdID);
            Assert.Equal(gChkd, ChkdDAL.SelectForDuplicateChequeNo(checkNo, Guid.Empty).GChkdID);
            Assert.Equal(gChkd, ChkdDAL.SelectByBackNumber(back, Guid.Empty, 1403).GChkdID);
            Assert.Equal(Guid.Empty, ChkdDAL.SelectByBackNumber(back, Guid.Empty, 1404).GChkdID);

            List<ChkdModel> entered = new List<ChkdModel> { new ChkdModel { CheckNo = checkNo, SarDate = "1403/02/01" }, new ChkdModel { CheckNo = Unique("N") } };
            Assert.Single(ChkdDAL.GetDuplicateCheck(gOper, entered));
            List<DORSANEX.CommonLibrary.ErrorEntity> errors = ChkdDAL.GetDuplicateCheck(Guid.NewGuid(), entered);
            Assert.Equal(2, errors.Count);
            Assert.Equal(checkNo, errors[1].ECode);

            ChkdModel byOper = ChkdDAL.SelectByOperID(gOper).Single();
            Assert.Equal(1, byOper.RowId);
            Assert.Single(ChkdDAL.SelectAllByChkds("'" + gChkd + "'"));
            Assert.True(ChkdDAL.SelectByCash(gCash));
            ChkdDAL.DeleteByOperID(gOper);
            Assert.Empty(ChkdDAL.SelectByOperID(gOper));
            Assert.False(ChkdDAL.SelectByCash(gCash));
        }

        [Fact]
        public void Chkd_back_numbers_count_numerically_within_the_receipt_dates()
        {
            Guid gCash = NewCash(Unique("Cash "));
            Assert.Equal("1", ChkdDAL.SelectMaxBackNumber("1391/01/01", "1391/12/29"));
            Receive(Unique("M"), "1391/05/01", 1m, gCash, Guid.NewGuid(), Guid.Empty, backNumber: "9", daryaftDate: "1391/02/01");
            Receive(Unique("M"), "1391/05/01", 1m, gCash, Guid.NewGuid(), Guid.Empty, backNumber: "10", daryaftDate: "1391/02/02");
            Receive(Unique("M"), "1391/05/01", 1m, gCash, Guid.NewGuid(), Guid.Empty, backNumber: "50", daryaftDate: "1392/01/01");
            Assert.Equal("11", ChkdDAL.SelectMaxBackNumber("1391/01/01", "1391/12/29"));

            Assert.True(ChkdDAL.ExistChkdCash("1391/05/01", "1391/05/01"));
            Assert.False(ChkdDAL.ExistChkdCash("1391/05/02", "1391/12/29"));
            Receive(Unique("M"), "1391/07/01", 1m, gCash, Guid.NewGuid(), Guid.Empty, status: "5");
            Assert.True(ChkdDAL.ExistChkd("1391/07/01", "1391/07/30", 5));
            Assert.False(ChkdDAL.ExistChkd("1391/07/01", "1391/07/30", 1));
        }

        [Fact]
        public void Chkd_operations_carry_status_history_and_order()
        {
            Guid gCash = NewCash(Unique("Cash ")), gBank = NewAccount(Unique("AC"));
            Guid gChkd = Receive(Unique("T"), "1403/04/01", 700m, gCash, Guid.NewGuid(), Guid.Empty);

            Guid gDeposit = Operate(120, "1403/02/10", gBank, Guid.Empty, "1", gChkd);
            ChkdModel read = ChkdDAL.Select(gChkd);
            Assert.Equal("1", read.CheckStatus);
            Assert.Equal(1, read.MaxRowId);
            Assert.Equal(gBank, read.AccountNo.GAccountId);
            Assert.True(ChkdDAL.SelectByAccountNo(gBank));
            Assert.True(TransChkdDAL.SelectChkdStatusByTransChkdMasterId(gDeposit, "2"));
            Assert.False(TransChkdDAL.SelectChkdStatusByTransChkdMasterId(gDeposit, "1"));

            Assert.Equal(read.CheckNo, ChkdDAL.SelectAllByTransChkdMasterId(gDeposit, 0).Single().CheckNo);
            Assert.Equal(gChkd, ChkdDAL.SelectByChkdPrice(gDeposit, 120, 700m).GChkdID);
            Assert.Equal(Guid.Empty, ChkdDAL.SelectByChkdPrice(gDeposit, 120, 701m).GChkdID);
            Assert.Equal(gCash, ChkdDAL.SelectAllByTransChkdMasterId_WithOldCash(gDeposit, 120).Single().GCashID);

            Operate(125, "1403/02/20", gBank, Guid.Empty, "6", gChkd);
            Assert.Equal("6", ChkdDAL.Select(gChkd).CheckStatus);
            Assert.Equal("1403/02/20", ChkdDAL.GetFirstVakhastFromBank(read));
            Assert.Equal("", ChkdDAL.GetFirstVakhastFromCustomer(read));
            Assert.True(ChkdDAL.HaveVakhastBefore(gChkd, "1403/02/21"));
            Assert.False(ChkdDAL.HaveVakhastBefore(gChkd, "1403/02/20"));
            Assert.True(ChkdDAL.HaveVakhastBefore(gChkd, "1403/02/20", 3));
            Assert.False(ChkdDAL.HaveVakhastBefore(gChkd, "1403/02/20", 2));
            Assert.True(TransChkdDAL.SelectOperChkdByDate(gChkd, "1403/02/15"));
            Assert.False(TransChkdDAL.SelectOperChkdByDate(gChkd, "1403/02/20"));

            List<TransChkdModel> trans = TransChkdDAL.SelectAllByChkdID(gChkd);
            Assert.Equal(new[] { 2, 1 }, trans.Select(t => t.RowId));
            Assert.Equal("6", TransChkdDAL.SelectByRowId(gChkd, 2).CheckStatus);
            Assert.Null(TransChkdDAL.SelectByRowId(gChkd, 0));

            // Without the protest the cheque's status goes back to the deposit's.
            TransChkdDAL.DeleteByChkdId(gChkd, 125);
            ChkdDAL.UpdateLastStatus(new List<ChkdModel> { read });
            Assert.Equal("1", ChkdDAL.Select(gChkd).CheckStatus);
        }

        [Fact]
        public void Chkd_history_lists_operations_by_date()
        {
            Guid gCash = NewCash(Unique("Cash ")), gBank = NewAccount(Unique("AC"));
            Guid gChkd = Receive(Unique("H"), "1403/04/01", 5m, gCash, Guid.NewGuid(), Guid.Empty);
            Guid gDeposit = Operate(120, "1403/02/10", gBank, Guid.Empty, "1", gChkd);
            StandInFixture.Execute("INSERT INTO tblSanad (GSanadID, SanadNo, GOperID, OperKind) VALUES (NEWID(), N'12', @G, 120)", ("@G", gDeposit));
            ChkdModel chkd = ChkdDAL.Select(gChkd);
            chkd.SarDate = "1403/05/01";
            ChkdDAL.UpdateSarDate(new List<ChkdModel> { chkd });
            Operate(13, "1403/02/01", Guid.Empty, Guid.Empty, "1", gChkd);

            List<ChequeHistory> history = ChkdDAL.SelectHistoryByChkdID(gChkd);
            Assert.Equal(2, history.Count);
            Assert.Equal("1403/02/01", history[0].OperDate);
            Assert.EndsWith("1403/04/01 به 1403/05/01", history[0].Description);
            Assert.Equal("1403/02/10", history[1].OperDate);
            Assert.StartsWith(chkd.AccountNo.AccountNo, history[1].CustomerName);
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
