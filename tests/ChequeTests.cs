/*
 * Exercises the cheque data classes against a database: cheques received (ChkdDAL), books and
 * leaves of cheques issued (DastehCheckDAL, CheckDetailDAL), operation documents
 * (TransChkdMasterDAL, TransChkdDAL), settlements, passes, voidings and copies into another
 * catalog. Helpers build the surrounding rows: cash boxes and bank accounts by plain SQL,
 * sub-details, receipts and payments through their DAL classes, a received cheque through Receive,
 * and operations through Operate, which writes one master document and one operation per cheque.
 * Operate has to follow Receive, since it reads each cheque to number its next row. Unique names,
 * random serials and random years keep the tests' rows apart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalnovoAccModel;
using Xunit;
using static CaldaNia.Tests.StandInFixture;

namespace CaldaNia.Tests
{
    /// <summary>Area 5: cheques received and issued, their operations, passing and voiding.</summary>
    [Collection("db")]
    public class ChequeTests
    {
        // Test data that no DAL method of this area writes.
        private static Guid NewCash(string name)
        {
            // Both account columns of the cash box point at one new Guid that has no tblCoding row
            // behind it.
            Guid gCash = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO Cash (GCashID, CashName, GAccID, GAccDarID) VALUES (@G, @Name, @Acc, @Acc)", ("@G", gCash), ("@Name", name), ("@Acc", Guid.NewGuid()));
            return gCash;
        }

        private static Guid NewAccount(string no)
        {
            Guid gAccount = Guid.NewGuid();
            // Every bank account gets the same fixed account name, which several assertions
            // compare against, and a new GBankID.
            StandInFixture.Execute("INSERT INTO tblAccountNo (GAccountId, AccountNo, AccountName, GBankID) VALUES (@G, @No, N'Melli', NEWID())", ("@G", gAccount), ("@No", no));
            return gAccount;
        }

        // A sub-detail is seen through its detail group (area 1's DetailGroupData, SubDetailGroupDAL).
        private static Guid NewSubDetail(string code, string name)
        {
            // The detail group only holds the sub-detail; the sub-detail's id is what tests use as
            // customer, payee or level-5 entry.
            Guid gDetail = DetailGroupData.Insert(name, "", "", "", 1, Guid.Empty);
            return SubDetailGroupDAL.Insert(gDetail, name, "", "1", code, 0, Guid.Empty);
        }

        // Receipts and payments are area 4's: written through their DAL classes.
        private static Guid NewDaryaft(string no, string date, int financialYear, Guid payer, decimal price)
        {
            // The header is written first so that its id can key the detail line.
            Guid gDaryaft = DaryaftDAL.Insert(new DaryaftModel
            {
                RegDate = date, DaryaftNo = no, DaryaftDate = date, FinancialYear = financialYear, TotPrice = price, Description = "", FishNo = "",
                DaryaftKind = "1", AtfNo = "", CreatedDate = date
            });
            // One detail line carries the payer and the whole price.
            DaryaftDetailDAL.Insert(gDaryaft, Guid.Empty, payer, Guid.Empty, Guid.Empty, price, Guid.Empty, 0, 1, "", Guid.Empty);
            return gDaryaft;
        }

        private static Guid NewPardakht(string no, string date, int financialYear, string description, Guid payee)
        {
            Guid gPardakht = PardakhtDAL.Insert(new PardakhtModel
            {
                RegDate = date, PardakhtNo = no, PardakhtDate = date, FinancialYear = financialYear, Description = description, PardakhtKind = "1",
                PeygiriNo = "", AtfNo = "", CreatedDate = date
            });
            // A payment may have no detail line; the history test writes one that way by passing
            // Guid.Empty.
            if (payee != Guid.Empty)
                PardakhtDetailDAL.Insert(new PardakhtDetailModel { GPardakhtID = gPardakht, GTafzilID = payee, Price = 1, pDescription = "" });
            return gPardakht;
        }

        // A cheque received on a receipt: status '' (in the cash box), due date sarDate.
        private static Guid Receive(string checkNo, string sarDate, decimal price, Guid gCash, Guid gOper, Guid gCustomer, string status = "", string backNumber = "", string daryaftDate = "1403/01/10")
        {
            // Guid.Empty as the first argument makes InsertorUpdate insert and return a new id;
            // the copy test passes an existing id instead. gOper ties the cheque to its receipt,
            // which SelectByOperID and DeleteByOperID use.
            return ChkdDAL.InsertorUpdate(Guid.Empty, checkNo, sarDate, price, "Pay to", "Sale", daryaftDate, gOper, 100, status, "1234", "Branch",
                gCash, Guid.Empty, Guid.Empty, backNumber, "", Guid.Empty, "", gCustomer, Guid.Empty, "0012345678", "1", "Kala", "Tehran", Guid.Empty);
        }

        // An operation document and one operation per cheque, as the cheque forms record them.
        private static Guid Operate(byte operKind, string date, Guid gBank, Guid gPar, string status, params Guid[] cheques)
        {
            // The master's number is the next one for the kind in the fixed financial year passed
            // here.
            Guid gMaster = TransChkdMasterDAL.Insert(new TransChkdMasterModel
            {
                TransChkdNo = TransChkdMasterDAL.GetNewCodeByKind(operKind, 1403), TransDate = date, OperKind = operKind, Description = "op",
                GBankId = gBank, FinancialYear = 1403, GParID = gPar
            });
            foreach (Guid gChkd in cheques)
            {
                // The cheque is read again on each pass, so MaxRowId counts operations already
                // written; plus one numbers the first operation 1, the next 2, and so on.
                ChkdModel chkd = ChkdDAL.Select(gChkd);
                // Only the model changes here; after TransChkdDAL.Insert receives it, reads of the
                // cheque show the bank account.
                chkd.GAccountId = gBank;
                // The status passed here becomes the cheque's status, as the tests read back after
                // each call; Insert_WithOut_Update, used in another test, leaves the cheque
                // untouched.
                TransChkdDAL.Insert(gChkd, date, operKind, "op", gBank, chkd.GCashID, Guid.Empty, TransChkdDAL.GetNewCodeByKind(operKind), 1403, status,
                    gMaster, chkd, Guid.Empty, Guid.Empty, chkd.MaxRowId + 1, gMaster);
            }
            return gMaster;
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
            // OrginalSarDate holds the due date given on insert.
            Assert.Equal("1403/02/01", read.OrginalSarDate);
            Assert.Equal(cashName, read.Cash.CashName);
            Assert.Equal("Customer", read.SubDetailName_Dar);
            Assert.Equal(gOper, read.GOperID);
            Assert.Equal((byte)1, read.DaryaftTypeCode);

            // The last argument sets DaryaftTypeCode, which read 1 after the insert.
            ChkdDAL.Update(gChkd, checkNo, "1403/03/01", 2000000m, "Pay to", "Sale", "1403/01/10", gOper, 100, "", "1234", "Branch 2",
                gCash, Guid.Empty, Guid.Empty, "", "", Guid.Empty, "", gCustomer, null, null, null, null, Guid.Empty, 3);
            read = ChkdDAL.Select(gChkd);
            Assert.Equal("1403/03/01", read.SarDate);
            // The due date changes while OrginalSarDate keeps the first one.
            Assert.Equal("1403/02/01", read.OrginalSarDate);
            Assert.Equal((byte)3, read.DaryaftTypeCode);
            Assert.Equal("Branch 2", read.BranchName);

            // Marks the cheque as registered and stores the tracking number.
            ChkdDAL.UpdateSayad(gChkd, true, "1403/01/11", "P-77", "registered");
            read = ChkdDAL.Select(gChkd);
            Assert.True(read.IsRegSayad);
            Assert.Equal("P-77", read.SayadPeygiriNo);

            ChkdDAL.Delete(gChkd);
            // Select of a deleted cheque gives an empty model, not null.
            Assert.Equal(Guid.Empty, ChkdDAL.Select(gChkd).GChkdID);
        }

        [Fact]
        public void Chkd_duplicates_are_found_under_other_cheques_and_operations_only()
        {
            Guid gCash = NewCash(Unique("Cash ")), gOper = Guid.NewGuid();
            string checkNo = Unique("D"), back = Unique("B");
            Guid gChkd = Receive(checkNo, "1403/02/01", 10m, gCash, gOper, Guid.Empty, backNumber: back);

            // The cheque's own id is excluded from the duplicate search; Guid.Empty excludes
            // nothing.
            Assert.Equal(Guid.Empty, ChkdDAL.SelectForDuplicateChequeNo(checkNo, gChkd).GChkdID);
            Assert.Equal(gChkd, ChkdDAL.SelectForDuplicateChequeNo(checkNo, Guid.Empty).GChkdID);
            // The back number is looked up within a financial year: the year of Receive's default
            // receipt date finds the cheque, the year after does not.
            Assert.Equal(gChkd, ChkdDAL.SelectByBackNumber(back, Guid.Empty, 1403).GChkdID);
            Assert.Equal(Guid.Empty, ChkdDAL.SelectByBackNumber(back, Guid.Empty, 1404).GChkdID);

            List<ChkdModel> entered = new List<ChkdModel> { new ChkdModel { CheckNo = checkNo, SarDate = "1403/02/01" }, new ChkdModel { CheckNo = Unique("N") } };
            // Checked against the cheque's own operation the result has one entry; against any
            // other operation it has two, the second carrying the duplicate check number.
            Assert.Single(ChkdDAL.GetDuplicateCheck(gOper, entered));
            List<DORSANEX.CommonLibrary.ErrorEntity> errors = ChkdDAL.GetDuplicateCheck(Guid.NewGuid(), entered);
            Assert.Equal(2, errors.Count);
            Assert.Equal(checkNo, errors[1].ECode);

            ChkdModel byOper = ChkdDAL.SelectByOperID(gOper).Single();
            // The single cheque of this receipt reports RowId 1.
            Assert.Equal(1, byOper.RowId);
            // SelectAllByChkds takes the ids as one text of quoted, comma-separated values; an
            // empty text ends in a SqlException.
            Assert.Single(ChkdDAL.SelectAllByChkds("'" + gChkd + "'"));
            Assert.Throws<System.Data.SqlClient.SqlException>(() => ChkdDAL.SelectAllByChkds(""));
            // SelectByCash is true while any cheque uses the cash box and false once
            // DeleteByOperID has removed the receipt's cheques.
            Assert.True(ChkdDAL.SelectByCash(gCash));
            ChkdDAL.DeleteByOperID(gOper);
            Assert.Empty(ChkdDAL.SelectByOperID(gOper));
            Assert.False(ChkdDAL.SelectByCash(gCash));
        }

        [Fact]
        public void Chkd_back_numbers_count_numerically_within_the_receipt_dates()
        {
            Guid gCash = NewCash(Unique("Cash "));
            // With no back number in the range the answer is "1".
            Assert.Equal("1", ChkdDAL.SelectMaxBackNumber("1391/01/01", "1391/12/29"));
            Receive(Unique("M"), "1391/05/01", 1m, gCash, Guid.NewGuid(), Guid.Empty, backNumber: "9", daryaftDate: "1391/02/01");
            Receive(Unique("M"), "1391/05/01", 1m, gCash, Guid.NewGuid(), Guid.Empty, backNumber: "10", daryaftDate: "1391/02/02");
            Receive(Unique("M"), "1391/05/01", 1m, gCash, Guid.NewGuid(), Guid.Empty, backNumber: "50", daryaftDate: "1392/01/01");
            // The range holds back numbers 9 and 10, while 50 falls outside by its receipt date;
            // the result 11 is the numeric largest plus one, although as text "9" would sort above
            // "10".
            Assert.Equal("11", ChkdDAL.SelectMaxBackNumber("1391/01/01", "1391/12/29"));
            // A back number that is not a number makes the query fail, and the caller gets "".
            Receive(Unique("M"), "1390/05/01", 1m, gCash, Guid.NewGuid(), Guid.Empty, backNumber: "A7", daryaftDate: "1390/02/01");
            Assert.Equal("", ChkdDAL.SelectMaxBackNumber("1390/01/01", "1390/12/29"));

            // These take a due-date range: the cheques due on that one day are found, and none in
            // the days after it.
            Assert.True(ChkdDAL.ExistChkdCash("1391/05/01", "1391/05/01"));
            Assert.False(ChkdDAL.ExistChkdCash("1391/05/02", "1391/12/29"));
            Receive(Unique("M"), "1391/07/01", 1m, gCash, Guid.NewGuid(), Guid.Empty, status: "5");
            // ExistChkd also filters on status: the status "5" cheque matches 5, not 1.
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
            // The deposit set the cheque's status to "1", gave it its first operation row and
            // linked the bank account.
            Assert.Equal("1", read.CheckStatus);
            Assert.Equal(1, read.MaxRowId);
            Assert.Equal(gBank, read.AccountNo.GAccountId);
            Assert.True(ChkdDAL.SelectByAccountNo(gBank));
            // For the deposit document the check answers true for "2" and false for "1", the
            // status the deposit just set.
            Assert.True(TransChkdDAL.SelectChkdStatusByTransChkdMasterId(gDeposit, "2"));
            Assert.False(TransChkdDAL.SelectChkdStatusByTransChkdMasterId(gDeposit, "1"));

            Assert.Equal(read.CheckNo, ChkdDAL.SelectAllByTransChkdMasterId(gDeposit, 0).Single().CheckNo);
            // The price must match exactly: 701 finds nothing.
            Assert.Equal(gChkd, ChkdDAL.SelectByChkdPrice(gDeposit, 120, 700m).GChkdID);
            Assert.Equal(Guid.Empty, ChkdDAL.SelectByChkdPrice(gDeposit, 120, 701m).GChkdID);
            // Each cheque of the document comes back with its cash box id.
            Assert.Equal(gCash, ChkdDAL.SelectAllByTransChkdMasterId_WithOldCash(gDeposit, 120).Single().GCashID);

            Operate(125, "1403/02/20", gBank, Guid.Empty, "6", gChkd);
            // A second operation, kind 125, changes the status to "6".
            Assert.Equal("6", ChkdDAL.Select(gChkd).CheckStatus);
            // GetFirstVakhastFromBank returns the date of the kind-125 operation;
            // GetFirstVakhastFromCustomer finds none and returns an empty string.
            Assert.Equal("1403/02/20", ChkdDAL.GetFirstVakhastFromBank(read));
            Assert.Equal("", ChkdDAL.GetFirstVakhastFromCustomer(read));
            // HaveVakhastBefore is true for a date after the kind-125 operation and false on its
            // own date; a third argument of 3 makes that same date count, 2 does not.
            Assert.True(ChkdDAL.HaveVakhastBefore(gChkd, "1403/02/21"));
            Assert.False(ChkdDAL.HaveVakhastBefore(gChkd, "1403/02/20"));
            Assert.True(ChkdDAL.HaveVakhastBefore(gChkd, "1403/02/20", 3));
            Assert.False(ChkdDAL.HaveVakhastBefore(gChkd, "1403/02/20", 2));
            // SelectOperChkdByDate is true for a day between the two operations and false on the
            // day of the later one.
            Assert.True(TransChkdDAL.SelectOperChkdByDate(gChkd, "1403/02/15"));
            Assert.False(TransChkdDAL.SelectOperChkdByDate(gChkd, "1403/02/20"));

            List<TransChkdModel> trans = TransChkdDAL.SelectAllByChkdID(gChkd);
            // Operations come newest first by RowId.
            Assert.Equal(new[] { 2, 1 }, trans.Select(t => t.RowId));
            Assert.Equal("6", TransChkdDAL.SelectByRowId(gChkd, 2).CheckStatus);
            // There is no row 0, giving null.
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
            // UpdateSarDate gives the cheque a new due date while OrginalSarDate keeps the old
            // one.
            ChkdDAL.UpdateSarDate(new List<ChkdModel> { chkd });
            // This operation is written last but dated before the deposit.
            Operate(13, "1403/02/01", Guid.Empty, Guid.Empty, "1", gChkd);

            List<ChequeHistory> history = ChkdDAL.SelectHistoryByChkdID(gChkd);
            // Two entries, one per operation, ordered by date, so the kind-13 operation comes
            // first; its description ends with the original due date, a Persian word and the new
            // due date.
            Assert.Equal(2, history.Count);
            Assert.Equal("1403/02/01", history[0].OperDate);
            Assert.EndsWith("1403/04/01 به 1403/05/01", history[0].Description);
            Assert.Equal("1403/02/10", history[1].OperDate);
            // For the deposit the party name begins with the bank account number.
            Assert.StartsWith(chkd.AccountNo.AccountNo, history[1].CustomerName);
        }

        // A cheque book of a new bank account with blank leaves serial..serial+count-1.
        private static (Guid Account, Guid Book, List<Guid> Leaves) NewBook(long serial, int count)
        {
            Guid gAccount = NewAccount(Unique("AC"));
            // The count is cast to byte, so a book holds at most 255 leaves; the last serial is
            // serial plus count minus one, so three leaves from 100 end at 102.
            Guid gBook = DastehCheckDAL.Insert(gAccount, 1, "1403/01/01", (byte)count, serial, serial + count - 1, "book", Guid.Empty);
            List<Guid> leaves = new List<Guid>();
            // Each leaf starts with status "0", which reads back under the Persian title for a
            // blank leaf.
            for (long s = serial; s < serial + count; s++)
                leaves.Add(CheckDetailDAL.Insert(gBook, s, gAccount, "", 0, "", "", "0", Guid.Empty, Guid.Empty, 0, Guid.Empty, Guid.Empty, Guid.Empty, 0, 0, Guid.Empty));
            return (gAccount, gBook, leaves);
        }

        private static long NewSerial()
        {
            // Serials fall from 100000001 to 899999999, all nine digits, drawn at random so that
            // books from different tests are unlikely to share serials.
            return 100000000L + new Random().Next(1, 800000000);
        }

        // A leaf written on a payment: status '1', the payee's account and detail ledger.
        private static void Issue(Guid gSerial, Guid gPardakht, string date, double price, Guid payee = default(Guid))
        {
            // The leaf is read first so that its book, serial and bank account are written back
            // unchanged.
            CheckDetailModel leaf = CheckDetailDAL.Select(gSerial);
            // The payment id, kind 101, status "1", price, payee and Sayad number written here are
            // what lookups such as SelectByPardakhtID(gPardakht, 101) find the leaf by.
            CheckDetailDAL.Update(gSerial, leaf.GCheckId, leaf.CheckSerial, leaf.GAccountId, date, price, "Pay to", "Rent", "1", Guid.Empty, gPardakht, 101,
                Guid.Empty, Guid.Empty, Guid.Empty, 0, 0, 1, payee, SayadNo: "S1", NationalId: "N1");
        }

        [Fact]
        public void CheckDetail_leaves_of_a_book_are_issued_read_and_freed()
        {
            long serial = NewSerial();
            var book = NewBook(serial, 3);
            // serial+2 is the last leaf of the three-leaf book, and serial+3 lies just beyond it.
            Assert.True(CheckDetailDAL.IsDuplicate(serial + 2));
            Assert.False(CheckDetailDAL.IsDuplicate(serial + 3));
            Assert.Equal(3, CheckDetailDAL.SelectAllByCheckID(book.Book).Count);
            int checkId = DastehCheckDAL.Select(book.Book).CheckId;
            // The book can be found by its Guid or by its numeric CheckId.
            Assert.Equal(3, CheckDetailDAL.SelectAllByCheckID(checkId).Count);
            Assert.Equal("سفید", CheckDetailDAL.Fetch_CheckStatusName(book.Leaves[0]));

            Guid gPardakht = Guid.NewGuid(), payee = NewSubDetail("2001", "Landlord");
            Issue(book.Leaves[0], gPardakht, "1403/03/01", 2500.5, payee);
            // The issued leaf comes back with the payee's name and the bank account's name joined
            // in.
            CheckDetailModel issued = CheckDetailDAL.SelectByPardakhtID(gPardakht, 101).Single();
            Assert.Equal(2500.5, issued.CheckPrice);
            Assert.Equal("Landlord", issued.Par_SubDetailName);
            Assert.Equal("S1", issued.SayadNo);
            Assert.Equal("Melli", issued.AccountName);
            Assert.Single(CheckDetailDAL.SelectAll(101, gPardakht));
            // The serial lookup also filters on status: "1" finds the issued leaf, while "0" finds
            // nothing, as the leaf is no longer blank.
            Assert.Equal(book.Leaves[0], CheckDetailDAL.SelectByCheckSerial("1", serial).GSerialId);
            Assert.Null(CheckDetailDAL.SelectByCheckSerial("0", serial));
            Assert.Contains(CheckDetailDAL.SelectAll(), c => c.GSerialId == book.Leaves[0]);
            // SelectAllByChkps takes ids separated by commas without quotes, unlike the quoted
            // list of ChkdDAL.SelectAllByChkps; the unknown id matches nothing.
            Assert.Single(CheckDetailDAL.SelectAllByChkps(book.Leaves[0] + "," + Guid.NewGuid()));

            // The lookup offers the blank leaves of the account that the form has not taken yet.
            List<CheckDetailModel> blank = CheckDetailDAL.SelectCheckDetailForLookUpChkP(book.Account, "0", new List<CheckDetailModel> { new CheckDetailModel { GSerialId = book.Leaves[1] } });
            // Leaf 0 is issued and leaf 1 is passed in as already taken, so only leaf 2 is
            // offered.
            Assert.Equal(book.Leaves[2], blank.Single().GSerialId);

            Guid gOther = Guid.NewGuid();
            // Moves every leaf of the old payment id onto the new one.
            CheckDetailDAL.Update_PardakhtId(gOther, gPardakht);
            Assert.Single(CheckDetailDAL.SelectByPardakhtID(gOther, 101));

            CheckDetailDAL.FreeCheck(book.Leaves[0]);
            CheckDetailModel freed = CheckDetailDAL.Select(book.Leaves[0]);
            Assert.Equal("0", freed.CheckStatus);
            // FreeCheck puts the leaf back to status "0" and clears its price to null.
            Assert.Null(freed.CheckPrice);

            Issue(book.Leaves[1], gPardakht, "1403/03/02", 10);
            CheckDetailDAL.ReturnToBaseStatus(book.Leaves[1]);
            freed = CheckDetailDAL.Select(book.Leaves[1]);
            Assert.Equal("0", freed.CheckStatus);
            // ReturnToBaseStatus also returns to "0" and clears the operation id.
            Assert.Equal(Guid.Empty, freed.GOperID);

            CheckDetailDAL.Delete(book.Leaves[2]);
            Assert.Null(CheckDetailDAL.Select(book.Leaves[2]));
            // Removes the book's remaining leaves.
            CheckDetailDAL.DeleteByCheckID(book.Book);
            Assert.Empty(CheckDetailDAL.SelectAllByCheckID(book.Book));
        }

        [Fact]
        public void CheckDetail_pass_void_and_their_returns()
        {
            long serial = NewSerial();
            var book = NewBook(serial, 2);
            Guid gPardakht = Guid.NewGuid();
            Issue(book.Leaves[0], gPardakht, "1403/03/01", 100);
            Issue(book.Leaves[1], gPardakht, "1403/03/01", 200);

            // Pass at the bank.
            ChkpPassModel pass = new ChkpPassModel { PassDate = "1403/03/05", GSerialID = book.Leaves[0], Description = "passed", ChkpTamin = 1, Chkp56 = true };
            pass.GPassID = ChkpPassDAL.Insert(pass);
            Guid level5 = NewSubDetail("5001", "Project");
            // ChkpPass sets the leaf's pass id, status "2" and level-5 sub-detail, whose name the
            // join returns.
            CheckDetailDAL.ChkpPass(pass.GPassID, book.Leaves[0], level5, Guid.Empty);
            CheckDetailModel passed = CheckDetailDAL.SelectByPassID(pass.GPassID).Single();
            Assert.Equal("2", passed.CheckStatus);
            Assert.Equal("Project", passed.PassSubDetailName5);
            Assert.True(ChkpPassDAL.Select(pass.GPassID).Chkp56);
            Assert.Contains(ChkpPassDAL.SelectAll(1403), p => p.GPassID == pass.GPassID);
            pass.Description = "passed 2";
            pass.ChkpTamin = 2;
            ChkpPassDAL.Update(pass);
            Assert.Equal(2, ChkpPassDAL.Select(pass.GPassID).ChkpTamin);

            // Undoing the pass puts the leaf back to issued status "1" and clears its pass id.
            CheckDetailDAL.ReturnBaseFromChkpPass(pass.GPassID);
            passed = CheckDetailDAL.Select(book.Leaves[0]);
            Assert.Equal("1", passed.CheckStatus);
            Assert.Equal(Guid.Empty, passed.GPassID);
            CheckDetailDAL.ChkpPass(pass.GPassID, book.Leaves[0], Guid.Empty, Guid.Empty);
            // After a second pass, the delete variant also detaches the leaf, so nothing is listed
            // under the pass.
            CheckDetailDAL.ReturnBaseFromChkpPassWhenDelete(pass.GPassID);
            Assert.Empty(CheckDetailDAL.SelectByPassID(pass.GPassID));
            ChkpPassDAL.Delete(pass.GPassID);
            Assert.Null(ChkpPassDAL.Select(pass.GPassID));

            // Voiding: the procedure links the leaf, a second call edits the same voiding.
            Guid gAcc = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO tblCoding (GAccID, AccCode, AccName) VALUES (@G, N'7001', N'Other income')", ("@G", gAcc));
            ChkpEbtalModel ebtal = new ChkpEbtalModel { EbtalDate = "1403/03/06", GSerialID = book.Leaves[1], Description = "void", GParAccID = gAcc };
            // With no GEbtalID yet the call inserts the voiding and returns its new id.
            ebtal.GEbtalID = ChkpEbtalDAL.EbtalChkp(ebtal);
            Assert.NotEqual(Guid.Empty, ebtal.GEbtalID);
            // EbtalCheck sets the leaf's status to "3".
            CheckDetailDAL.EbtalCheck(book.Leaves[1], "3");
            ebtal.Description = "void 2";
            // With GEbtalID set the call edits the same row and returns the same id.
            Assert.Equal(ebtal.GEbtalID, ChkpEbtalDAL.EbtalChkp(ebtal));
            ChkpEbtalModel voided = ChkpEbtalDAL.Select(ebtal.GEbtalID);
            Assert.Equal("void 2", voided.Description);
            // ParAccName comes from the tblCoding row written above; ParKind reads 1, and
            // CheckPrice 200 is the price the leaf was issued with.
            Assert.Equal("Other income", voided.ParAccName);
            Assert.Equal(1, voided.ParKind);
            Assert.Equal(200, voided.CheckPrice);
            Assert.Contains(ChkpEbtalDAL.SelectAll(101), e => e.GEbtalID == ebtal.GEbtalID);
            CheckDetailModel leaf = CheckDetailDAL.Select(book.Leaves[1]);
            Assert.Equal(ebtal.GEbtalID, leaf.GEbtalID);
            Assert.Equal("3", leaf.CheckStatus);

            // Undoing the voiding puts the leaf back to "1" and clears its voiding id.
            CheckDetailDAL.ReturnEbtalChkp(ebtal.GEbtalID);
            leaf = CheckDetailDAL.Select(book.Leaves[1]);
            Assert.Equal("1", leaf.CheckStatus);
            Assert.Equal(Guid.Empty, leaf.GEbtalID);
            ChkpEbtalDAL.Delete(ebtal.GEbtalID);
            Assert.Null(ChkpEbtalDAL.Select(ebtal.GEbtalID));
        }

        [Fact]
        public void CheckDetail_first_check_and_collection_of_a_deposit_cheque()
        {
            var book = NewBook(NewSerial(), 1);
            Guid payee = NewSubDetail("3001", "Opening payee");
            CheckDetailModel first = CheckDetailDAL.Select(book.Leaves[0]);
            first.CheckStatus = "1"; first.CheckPrice = 900; first.CheckFor = "X"; first.CheckSubject = "Opening"; first.CheckDate = "1403/01/20";
            first.PardakhtTypeCode = 3; first.Par_GSubDetailID = payee;
            // FirstCheck writes the leaf from the whole model: status, price, dates, type and
            // payee.
            CheckDetailDAL.FirstCheck(first);
            CheckDetailModel read = CheckDetailDAL.Select(book.Leaves[0]);
            Assert.Equal((byte)3, read.PardakhtTypeCode);
            // The payee set as Par_GSubDetailID reads back as SubDetailName4.
            Assert.Equal("Opening payee", read.SubDetailName4);

            // PrevVosol sets the status to "7".
            CheckDetailDAL.PrevVosol(book.Leaves[0]);
            Assert.Equal("7", CheckDetailDAL.Select(book.Leaves[0]).CheckStatus);

            read.CheckStatus = "1"; read.CheckPrice = 50; read.CheckDate = "1403/01/21";
            // The model's price of 50 replaces the 900 written by FirstCheck.
            CheckDetailDAL.VosuleCheckForVariz(read);
            Assert.Equal(50, CheckDetailDAL.Select(book.Leaves[0]).CheckPrice);
            CheckDetailDAL.ReturnVosuleCheckForVariz(book.Leaves[0]);
            read = CheckDetailDAL.Select(book.Leaves[0]);
            Assert.Equal("0", read.CheckStatus);
            // ReturnVosuleCheckForVariz sets status "0" and a price of 0, whereas FreeCheck leaves
            // the price null.
            Assert.Equal(0, read.CheckPrice);
        }

        [Fact]
        public void DastehCheck_books_of_an_account()
        {
            long serial = NewSerial();
            var book = NewBook(serial, 2);
            // With two leaves, serial and serial+1, the value is the book's last serial; it comes
            // back as an object, hence Convert, and is null for an account with no book.
            Assert.Equal(serial + 1, Convert.ToInt64(DastehCheckDAL.SelectByAccountIdTop(book.Account)));
            Assert.Null(DastehCheckDAL.SelectByAccountIdTop(Guid.NewGuid()));
            // True because the account has a book.
            Assert.True(DastehCheckDAL.SelectByAccountIdBool(book.Account));
            DastehCheckModel read = DastehCheckDAL.SelectAllByAccountId(book.Account).Single();
            Assert.Equal(serial, read.SerialFrom);
            // DasteCheckType is the 1 that NewBook passes to Insert.
            Assert.Equal(1, read.DasteCheckType);
            Assert.Contains(DastehCheckDAL.SelectAll(), d => d.GCheckId == book.Book);
            Assert.Equal(book.Book, DastehCheckDAL.SelectAllByChkps("'" + book.Leaves[1] + "'").Single().GCheckId);
            // An empty list gives an empty result here, whereas ChkdDAL.SelectAllByChkps throws on
            // it.
            Assert.Empty(DastehCheckDAL.SelectAllByChkps(""));
            // The DataSet form uses Persian column names and spells the book type out in Persian.
            Assert.Equal("دسته چک فیزیکی", DastehCheckDAL.SelectByDataSet(book.Book).Tables[0].Rows[0]["نوع دسته چک"]);

            Guid other = NewAccount(Unique("AC"));
            // UpdateAccountNo moves the book and its leaves to the other account.
            DastehCheckDAL.UpdateAccountNo(book.Book, other);
            Assert.Equal(other, DastehCheckDAL.Select(book.Book).GAccountId);
            Assert.Equal(other, CheckDetailDAL.Select(book.Leaves[0]).GAccountId);
            DastehCheckDAL.Delete(book.Book);
            Assert.Null(DastehCheckDAL.Select(book.Book));
        }

        [Fact]
        public void CheckType_insert_select_update_delete()
        {
            string name = Unique("Type ");
            Assert.NotEqual(Guid.Empty, CheckTypeDAL.Insert(name, 25, "25 leaves", Guid.Empty));
            CheckTypeModel type = CheckTypeDAL.SelectAll().Single(t => t.CheckName == name);
            // CheckNo is the byte leaf count given on insert.
            Assert.Equal((byte)25, CheckTypeDAL.Select(type.CheckType).CheckNo);
            CheckTypeDAL.Update(type.CheckType, name, 50, "50 leaves");
            Assert.Equal("50 leaves", CheckTypeDAL.Select(type.CheckType).Description);
            CheckTypeDAL.Delete(type.CheckType);
            Assert.Null(CheckTypeDAL.Select(type.CheckType));
        }

        [Fact]
        public void ChkdExtraDesc_titles_by_type()
        {
            // A random type code keeps SelectAll to this test's two titles.
            int type = new Random().Next(1000, 1000000);
            int id = ChkdExtraDescDAL.Insert("Branch note", type);
            ChkdExtraDescDAL.Insert("Other", type);
            Assert.Equal(2, ChkdExtraDescDAL.SelectAll(type).Count);
            ChkdExtraDescDAL.Update(id, "Branch note 2");
            Assert.Equal("Branch note 2", ChkdExtraDescDAL.Select(id).ChkdExtraTitle);
            Assert.Equal(type, ChkdExtraDescDAL.Select(id).ChkdExtraTypeCode);
            ChkdExtraDescDAL.Delete(id);
            Assert.Null(ChkdExtraDescDAL.Select(id));
            // After the delete one title of the type remains.
            Assert.Single(ChkdExtraDescDAL.SelectAll(type));
        }

        [Fact]
        public void KasrDetail_lines_of_a_payment()
        {
            Guid gPardakht = Guid.NewGuid(), gAcc = Guid.NewGuid(), gTafzil = NewSubDetail("6001", "Bank fee"), gCurrency = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO tblCoding (GAccID, AccCode, AccName) VALUES (@G, N'8001', N'Fees')", ("@G", gAcc));
            StandInFixture.Execute("INSERT INTO CurrencyType (GCurrencyTypeID, CurrencyTypeName) VALUES (@G, N'Rial')", ("@G", gCurrency));
            // The second argument is the kind that SelectByParDarID filters on: this line is kind
            // 2, the next one kind 3.
            Guid gKasr = KasrDetailDAL.Insert(gPardakht, 2, gAcc, gTafzil, Guid.Empty, Guid.Empty, 1200m, gCurrency, 1200m, 1m, "fee", Guid.Empty);
            KasrDetailDAL.Insert(gPardakht, 3, gAcc, gTafzil, Guid.Empty, Guid.Empty, 50m, gCurrency, 50m, 1m, "tax", Guid.Empty);

            // The account, sub-detail and currency names are joined from tblCoding, the sub-detail
            // and CurrencyType rows.
            KasrDetailModel line = KasrDetailDAL.SelectByParDarID(gPardakht, 2).Single();
            Assert.Equal("Fees", line.AccName);
            Assert.Equal("Bank fee", line.TafzilName);
            Assert.Equal("Rial", line.CurrencyTypeName);
            Assert.Equal(1200m, KasrDetailDAL.Select(gKasr).Price);
            Assert.Contains(KasrDetailDAL.SelectAll(), k => k.GKasrDetailID == gKasr);

            KasrDetailDAL.Update(gKasr, gPardakht, 2, gAcc, gTafzil, Guid.Empty, Guid.Empty, 1300m, gCurrency, 1300m, 1m, "fee 2");
            Assert.Equal("fee 2", KasrDetailDAL.Select(gKasr).Description);

            Guid gNew = Guid.NewGuid();
            // Both lines move to gNew whatever their kind, so nothing stays under gPardakht.
            KasrDetailDAL.Update_PardakhtId(gNew, gPardakht);
            Assert.Empty(KasrDetailDAL.SelectByParDarID(gPardakht, 2));
            // Only the kind-2 line is deleted; the kind-3 line stays under gNew.
            KasrDetailDAL.DeleteByOperKind_ParDarID(gNew, 2);
            Assert.Empty(KasrDetailDAL.SelectByParDarID(gNew, 2));
            Assert.Single(KasrDetailDAL.SelectByParDarID(gNew, 3));
        }

        [Fact]
        public void PassChkd_settlement_of_an_operation()
        {
            Guid gCash = NewCash(Unique("Cash ")), gBank = NewAccount(Unique("AC")), gFeeAcc = Guid.NewGuid(), gTankhah = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO tblCoding (GAccID, AccCode, AccName) VALUES (@G, N'8101', N'Bank fees')", ("@G", gFeeAcc));
            StandInFixture.Execute("INSERT INTO TanKhah (GTankhahID, TankhahName) VALUES (@G, N'Petty')", ("@G", gTankhah));
            Guid gMaster = Guid.NewGuid(), gBankOnly = Guid.NewGuid();

            // One settlement can split across a cash box, a bank account, a Tankhah and a fee
            // account, each with its own amount.
            Guid gPass = PassChkdDAL.Insert(new PassChkdModel
            {
                GTransChkdMasterID = gMaster, GCashId = gCash, CashPrice = 100m, GAccountID = gBank, BankPrice = 200m, FishNo = "F1",
                GTankhahId = gTankhah, TankhahPrice = 50m, GKarmozdAccID = gFeeAcc, KarmozdPrice = 7m
            });
            // The settlement is found by its operation document, with the Tankhah and fee account
            // names joined in.
            PassChkdModel read = PassChkdDAL.SelectByTransChkdMasterId(gMaster);
            Assert.Equal(gPass, read.GPassChkdID);
            Assert.Equal(200m, read.BankPrice);
            Assert.Equal("F1", read.FishNo);
            Assert.Equal("Petty", read.Tankhah.TankhahName);
            Assert.Equal("Bank fees", read.KarmozdAccName);
            Assert.Equal(7m, read.KarmozdPrice);

            // An unused payment method is stored as NULL and read back as not used.
            PassChkdDAL.Insert(new PassChkdModel { GTransChkdMasterID = gBankOnly, GAccountID = gBank, BankPrice = 300m, FishNo = "F2" });
            read = PassChkdDAL.SelectByTransChkdMasterId(gBankOnly);
            Assert.Equal(Guid.Empty, read.GCashId);
            Assert.Equal(Guid.Empty, read.GTankhahId);
            Assert.Equal(300m, read.BankPrice);

            PassChkdDAL.DeleteByTransChkdMasterId(gMaster);
            // No settlement is left for the document, giving null.
            Assert.Null(PassChkdDAL.SelectByTransChkdMasterId(gMaster));

            // A cash settlement has no deposit slip number; it is stored as NULL, in a copy too.
            PassChkdModel cashOnly = new PassChkdModel { GTransChkdMasterID = Guid.NewGuid(), GCashId = gCash, CashPrice = 40m };
            cashOnly.GPassChkdID = PassChkdDAL.Insert(cashOnly);
            Assert.Equal(40m, PassChkdDAL.SelectByTransChkdMasterId(cashOnly.GTransChkdMasterID).CashPrice);
            // InsertInOtherDB takes a connection string from Catalog, while the read takes the
            // bare catalog name.
            PassChkdDAL.InsertInOtherDB(cashOnly, Catalog("cheque_copy"));
            Assert.Equal(40m, PassChkdDAL.SelectByTransChkdMasterId(cashOnly.GTransChkdMasterID, DatabaseName: "cheque_copy").CashPrice);
        }

        [Fact]
        public void PassChkd_fee_is_read_without_petty_cash()
        {
            Guid gCash = NewCash(Unique("Cash ")), gBank = NewAccount(Unique("AC")), gFeeAcc = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO tblCoding (GAccID, AccCode, AccName) VALUES (@G, N'8102', N'Collection fees')", ("@G", gFeeAcc));
            Guid gChkd = Receive(Unique("V"), "1403/05/01", 5000000m, gCash, Guid.NewGuid(), Guid.Empty);
            Operate(120, "1403/04/01", gBank, Guid.Empty, "1", gChkd);
            Guid gCollect = Operate(122, "1403/05/01", gBank, Guid.Empty, "3", gChkd);
            // The bank amount and the fee together make the cheque's price: 4,990,000 plus 10,000
            // is 5,000,000.
            PassChkdDAL.Insert(new PassChkdModel { GTransChkdMasterID = gCollect, GAccountID = gBank, BankPrice = 4990000m, FishNo = "F3", GKarmozdAccID = gFeeAcc, KarmozdPrice = 10000m });

            PassChkdModel read = PassChkdDAL.SelectByTransChkdMasterId(gCollect);
            Assert.Equal(4990000m, read.BankPrice);
            Assert.Equal(10000m, read.KarmozdPrice);
            Assert.Equal(gFeeAcc, read.GKarmozdAccID);
            Assert.Equal("Collection fees", read.KarmozdAccName);
        }

        [Fact]
        public void BankToCashChkp_transfer_of_a_cheque_issued()
        {
            var book = NewBook(NewSerial(), 1);
            Issue(book.Leaves[0], Guid.NewGuid(), "1403/03/01", 400);
            Guid gCash = NewCash(Unique("Cash ")), gCash2 = NewCash(Unique("Cash "));
            Guid gTransfer = BankToCashChkpDAL.Insert("1403/03/10", book.Leaves[0], "to cash", gCash, Guid.Empty);
            // Before its voucher is posted the transfer reads with the voucher fields empty.
            Assert.Equal(("", 0), (BankToCashChkpDAL.Select(gTransfer).SanadNo, BankToCashChkpDAL.Select(gTransfer).OperKind));
            // The voucher names the transfer as its GOperID, and its financial year is the one
            // passed to SelectAll below.
            StandInFixture.Execute("INSERT INTO tblSanad (GSanadID, SanadNo, GOperID, OperKind, FinancialYear) VALUES (@S, N'77', @G, 124, 1398)", ("@S", Guid.NewGuid()), ("@G", gTransfer));

            BankToCashChkpModel read = BankToCashChkpDAL.Select(gTransfer);
            Assert.Equal("77", read.SanadNo);
            // CheckPrice is the leaf's issued price of 400.
            Assert.Equal(400, read.CheckPrice);
            Assert.Equal(gCash, read.GCashID);
            Assert.Contains(BankToCashChkpDAL.SelectAll(1398), t => t.GBankToCashID == gTransfer);


            // Update changes the date and the cash box.
            BankToCashChkpDAL.Update(gTransfer, "1403/03/11", book.Leaves[0], "to cash 2", gCash2);
            read = BankToCashChkpDAL.Select(gTransfer);
            Assert.Equal("1403/03/11", read.BankToCashDate);
            Assert.Equal(gCash2, read.GCashID);
            BankToCashChkpDAL.Delete(gTransfer);
            Assert.Null(BankToCashChkpDAL.Select(gTransfer));
        }

        [Fact]
        public void Chkp_issued_cheques_by_date_status_and_history()
        {
            var book = NewBook(NewSerial(), 2);
            Guid payee = NewSubDetail("2101", "Supplier");
            Issue(book.Leaves[0], Guid.NewGuid(), "1392/06/01", 100, payee);
            Issue(book.Leaves[1], Guid.NewGuid(), "1392/06/02", 200, payee);
            // The second leaf is voided, leaving one live issued leaf.
            CheckDetailDAL.EbtalCheck(book.Leaves[1], "3");

            // Only the first leaf is listed for the month; the voided one is not.
            Assert.Single(ChkpDAL.SelectAllByDataSetByDate("1392/06/01", "1392/06/30").Tables[0].Rows);
            Assert.True(ChkpDAL.ExistChkp("1392/06/01", "1392/06/01"));
            // A range that starts at the voided leaf's date finds nothing.
            Assert.False(ChkpDAL.ExistChkp("1392/06/02", "1392/06/30"));
            // The payee's single cheque is the first leaf; the voided one is left out again.
            Assert.Single(ChkpDAL.SelectByGSubDetailID(payee));

            Guid user = Guid.NewGuid();
            ChkpDAL.SaveUserStatus(new List<ChkdStatusModel> { new ChkdStatusModel { ChkdStatusCode = "1" }, new ChkdStatusModel { ChkdStatusCode = "2" } }, user);
            // The second save replaces the first, leaving only "2"; unlike
            // ChkdDAL.SelectAll_Status, this returns just the saved codes.
            ChkpDAL.SaveUserStatus(new List<ChkdStatusModel> { new ChkdStatusModel { ChkdStatusCode = "2" } }, user);
            Assert.Equal("2", ChkpDAL.SelectAll_Status(user).Single().ChkdStatusCode);

            // The pass shows in the history once its voucher is booked.
            Guid gPass = ChkpPassDAL.Insert(new ChkpPassModel { PassDate = "1392/07/01", GSerialID = book.Leaves[0], Description = "pass" });
            CheckDetailDAL.ChkpPass(gPass, book.Leaves[0], Guid.Empty, Guid.Empty);
            StandInFixture.Execute("INSERT INTO tblSanad (GSanadID, SanadNo, GOperID, OperKind) VALUES (NEWID(), N'88', @G, 103)", ("@G", gPass));
            // One history entry, carrying the voucher number and the pass date.
            ChequeHistory passed = ChkpDAL.SelectHistoryByChkdID(book.Leaves[0]).Single();
            Assert.Equal("88", passed.OperNo);
            Assert.Equal("1392/07/01", passed.OperDate);
        }

        [Fact]
        public void TransChkdMaster_documents_are_numbered_listed_and_sent()
        {
            Guid gCash = NewCash(Unique("Cash ")), gBank = NewAccount(Unique("AC")), gAcc = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO tblCoding (GAccID, AccCode, AccName) VALUES (@G, N'1301', N'Protested')", ("@G", gAcc));
            const byte kind = 126;
            int year = new Random().Next(2000, 100000);
            // Numbers are six digits, zero-padded; kind 126 in a random year has no document yet.
            Assert.Equal("000001", TransChkdMasterDAL.GetNewCodeByKind(kind, year));
            TransChkdMasterModel master = new TransChkdMasterModel
            {
                TransChkdNo = "000009", TransDate = "1403/05/01", OperKind = kind, Description = "protest", GBankId = gBank, GCashId = gCash,
                FinancialYear = year, GVakhastCustomerAccId = gAcc
            };
            master.GTransChkdMasterId = TransChkdMasterDAL.Insert(master);
            TransChkdMasterDAL.Insert(new TransChkdMasterModel { TransChkdNo = "000010", TransDate = "1403/05/02", OperKind = kind, FinancialYear = year, Description = "" });
            // 000009 and 000010 exist, so the next is 000011: the largest plus one, not the count
            // plus one, which would be 000003.
            Assert.Equal("000011", TransChkdMasterDAL.GetNewCodeByKind(kind, year));

            TransChkdMasterModel read = TransChkdMasterDAL.Select(master.GTransChkdMasterId);
            // The account names are joined from tblCoding and the bank account.
            Assert.Equal("Protested", read.VakhastCustomerAccName);
            Assert.Equal("Melli", read.AccountName);
            // An account id never set reads as Guid.Empty.
            Assert.Equal(Guid.Empty, read.GReturnToCustomerAccId);
            // Listed with the highest number first.
            Assert.Equal(new[] { "000010", "000009" }, TransChkdMasterDAL.SelectAllByOperKind(kind, year).Select(m => m.TransChkdNo));
            Assert.Contains(TransChkdMasterDAL.SelectAll(), m => m.GTransChkdMasterId == master.GTransChkdMasterId);

            master.Description = "protest 2";
            master.GParID = Guid.NewGuid();
            TransChkdMasterDAL.Update(master);
            // The document is found again by the GParID written through Update.
            Assert.Equal("protest 2", TransChkdMasterDAL.SelectByGParID(master.GParID).Description);
            // An unknown GParID gives an empty model, not null.
            Assert.Equal(Guid.Empty, TransChkdMasterDAL.SelectByGParID(Guid.NewGuid()).GTransChkdMasterId);

            Guid gSanad = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO tblSanad (GSanadID, SanadNo) VALUES (@G, N'501')", ("@G", gSanad));
            master.GSanadId = gSanad;
            TransChkdMasterDAL.UpdateSanadID(master);
            // SanadNo is joined from the voucher the document now points to.
            Assert.Equal("501", TransChkdMasterDAL.Select(master.GTransChkdMasterId).SanadNo);

            // A document is offered for transfer until UpdateSentStatus marks it with 1.
            Assert.Contains(TransChkdMasterDAL.SelectForTransfer(), m => m.GTransChkdMasterId == master.GTransChkdMasterId);
            TransChkdMasterDAL.UpdateSentStatus(master.GTransChkdMasterId, 1);
            Assert.DoesNotContain(TransChkdMasterDAL.SelectForTransfer(), m => m.GTransChkdMasterId == master.GTransChkdMasterId);
            // TransChkdDAL.UpdateTransMasterStatus makes the master offered again.
            TransChkdDAL.UpdateTransMasterStatus(master.GTransChkdMasterId);
            Assert.Contains(TransChkdMasterDAL.SelectForTransfer(), m => m.GTransChkdMasterId == master.GTransChkdMasterId);

            // InsertUpdate edits an existing document and inserts one under the caller's key.
            master.TransChkdNo = "000012";
            TransChkdMasterDAL.InsertUpdate(master);
            Assert.Equal("000012", TransChkdMasterDAL.Select(master.GTransChkdMasterId).TransChkdNo);
            TransChkdMasterModel copy = new TransChkdMasterModel { GTransChkdMasterId = Guid.NewGuid(), TransChkdNo = "000013", TransDate = "1403/05/03", OperKind = kind, FinancialYear = year, Description = "" };
            TransChkdMasterDAL.InsertUpdate(copy);
            Assert.Equal("000013", TransChkdMasterDAL.Select(copy.GTransChkdMasterId).TransChkdNo);

            TransChkdMasterDAL.Delete(master.GTransChkdMasterId);
            Assert.Null(TransChkdMasterDAL.Select(master.GTransChkdMasterId));
        }

        [Fact]
        public void TransChkd_a_later_operation_blocks_editing_and_dates_clash()
        {
            Guid gCash = NewCash(Unique("Cash ")), gBank = NewAccount(Unique("AC"));
            string checkNo = Unique("E");
            Guid gChkd = Receive(checkNo, "1403/09/01", 9m, gCash, Guid.NewGuid(), Guid.Empty);
            Guid gDeposit = Operate(120, "1403/06/10", gBank, Guid.Empty, "1", gChkd);
            // With only the deposit, one entry comes back.
            Assert.Single(TransChkdMasterDAL.CanEditCashChkd(gDeposit));
            Guid gCollect = Operate(122, "1403/06/20", gBank, Guid.Empty, "3", gChkd);
            List<DORSANEX.CommonLibrary.ErrorEntity> blocked = TransChkdMasterDAL.CanEditCashChkd(gDeposit);
            // After a later operation on the same cheque the deposit gives two entries, the second
            // naming the cheque number; the later document itself still gives one.
            Assert.Equal(2, blocked.Count);
            Assert.Equal(checkNo, blocked[1].ECode);
            Assert.Single(TransChkdMasterDAL.CanEditCashChkd(gCollect));

            // The collection is dated by the cheque's VosolDate.
            ChkdModel chkd = ChkdDAL.Select(gChkd);
            chkd.VosolDate = "1403/06/20"; chkd.DarJarDate = "1403/06/10";
            chkd.GDarJarID = Guid.NewGuid();
            // UpdateStatus writes VosolDate, DarJarDate, GDarJarID and GAccountId from the model.
            ChkdDAL.UpdateStatus(new List<ChkdModel> { chkd });
            ChkdModel updated = ChkdDAL.Select(gChkd);
            Assert.Equal((chkd.GDarJarID, chkd.GAccountId), (updated.GDarJarID, updated.GAccountId));
            List<ChkdModel> asked = new List<ChkdModel> { new ChkdModel { CheckNo = checkNo, TransDate = "1403/06/15" } };
            // A date asked inside the deposit's range clashes with the cheque's later operation,
            // and OkDate reports that operation's date; against the collection document nothing
            // clashes.
            ChkdModel clash = TransChkdDAL.CheckCurrentDate(asked, gDeposit, "1403/06/01", "1403/06/30").Single();
            Assert.Equal("1403/06/20", clash.OkDate);
            Assert.Empty(TransChkdDAL.CheckCurrentDate(asked, gCollect, "1403/06/01", "1403/06/30"));

            Assert.Single(TransChkdDAL.SelectAllForTransfer(gCollect));
            TransChkdDAL.DeleteByTransChkdMasterId(gCollect);
            // With the collection document's operations deleted, the deposit can be edited again.
            Assert.Empty(TransChkdDAL.SelectAllForTransfer(gCollect));
            Assert.Single(TransChkdMasterDAL.CanEditCashChkd(gDeposit));
        }

        [Fact]
        public void TransChkd_numbers_opening_entries_and_upserts()
        {
            Guid gCash = NewCash(Unique("Cash "));
            Guid gDaryaft = Guid.NewGuid();
            Guid gChkd = Receive(Unique("O"), "1403/09/01", 9m, gCash, gDaryaft, Guid.Empty);
            // Read before the insert so that the step of one can be checked.
            int rowId = TransChkdDAL.GetNewRowId(129);
            string no = TransChkdDAL.GetNewCodeByKind(129);
            // Codes are six characters long.
            Assert.Equal(6, no.Length);

            // A cash-box change (129) written without touching the cheque.
            Guid gMaster = TransChkdMasterDAL.Insert(new TransChkdMasterModel { TransChkdNo = no, TransDate = "1403/02/01", OperKind = 129, FinancialYear = 1403, Description = "" });
            ChkdModel chkd = ChkdDAL.Select(gChkd);
            chkd.RowId = 1;
            // Insert_WithOut_Update writes the operation but leaves the cheque alone, so its
            // status stays blank.
            Guid gTrans = TransChkdDAL.Insert_WithOut_Update(gChkd, "1403/02/01", 129, "move", Guid.Empty, gCash, gCash, no, 1403, "x", gMaster, chkd, Guid.Empty);
            Assert.Equal("", ChkdDAL.Select(gChkd).CheckStatus);
            // gDaryaft is the cheque's operation id given to Receive, and the kind-129 row makes
            // it count as changed.
            Assert.True(TransChkdDAL.HaveAChangedCashCheque(gDaryaft));
            Assert.False(TransChkdDAL.HaveAChangedCashCheque(Guid.NewGuid()));
            Assert.Equal(rowId + 1, TransChkdDAL.GetNewRowId(129));
            // Both counters move up by one, the code kept at six zero-padded digits, so 000041
            // would become 000042.
            Assert.Equal((int.Parse(no) + 1).ToString().PadLeft(6, '0'), TransChkdDAL.GetNewCodeByKind(129));

            TransChkdModel trans = TransChkdDAL.SelectAllByChkdID(gChkd).Single();
            Assert.Equal(gTrans, trans.GTransID);
            trans.Description = "moved";
            // An existing GTransID is updated in place and the call reports true.
            Assert.True(TransChkdDAL.InsertUpdate(trans));
            Assert.Equal("moved", TransChkdDAL.SelectAllByChkdID(gChkd).Single().Description);
            trans.GTransID = Guid.NewGuid();
            // A new GTransID inserts a second row.
            Assert.True(TransChkdDAL.InsertUpdate(trans));
            Assert.Equal(2, TransChkdDAL.SelectAllByChkdID(gChkd).Count);
            trans.GTransID = Guid.NewGuid();
            trans.GChkdID = Guid.Empty;
            trans.TransDate = null;
            // With no cheque id and no date the call reports false instead of throwing.
            Assert.False(TransChkdDAL.InsertUpdate(trans));

            TransChkdMasterDAL.Insert(new TransChkdMasterModel { TransChkdNo = "000001", TransDate = "1403/01/01", OperKind = 99, FinancialYear = 1403, Description = "" });
            // A kind-99 master exists now, so GetMasterIdForFirst returns an id.
            Assert.NotEqual(Guid.Empty, TransChkdDAL.GetMasterIdForFirst());
        }

        [Fact]
        public void Chkd_spent_on_a_payment_and_returned_to_the_cash_box()
        {
            Guid gCash = NewCash(Unique("Cash ")), gCash2 = NewCash(Unique("Cash ")), gPardakht = Guid.NewGuid();
            Guid supplier = NewSubDetail("2201", "Supplier");
            Guid gChkd = Receive(Unique("K"), "1403/09/01", 30m, gCash, Guid.NewGuid(), Guid.Empty);
            Guid gOther = Receive(Unique("K"), "1403/09/01", 40m, gCash, Guid.NewGuid(), Guid.Empty);
            Operate(119, "1403/03/01", Guid.Empty, gPardakht, "0", gChkd);
            // SelectAll_Kharj lists the cheques spent with kind 119 on this payment; kind 120
            // finds none.
            ChkdModel spent = ChkdDAL.SelectAll_Kharj(119, gPardakht).Single();
            Assert.Equal(gChkd, spent.GChkdID);
            Assert.Equal(1, spent.RowId);
            Assert.Empty(ChkdDAL.SelectAll_Kharj(120, gPardakht));

            spent.CheckStatus = "";
            // The payment and supplier are set on the cheque by plain SQL, giving
            // ReturnToBaseStatus something to clear.
            StandInFixture.Execute("UPDATE tblChkd SET GParID = @P, GSubDetailId_Par = @S WHERE GChkdID = @G", ("@P", gPardakht), ("@S", supplier), ("@G", gChkd));
            // The status comes from the model, set to "" above, while the payment and supplier ids
            // are cleared.
            ChkdDAL.ReturnToBaseStatus(spent);
            ChkdModel read = ChkdDAL.Select(gChkd);
            Assert.Equal("", read.CheckStatus);
            Assert.Equal(Guid.Empty, read.GParID);
            Assert.Equal(Guid.Empty, read.GSubDetailId_Par);

            read.GCashID = gCash2; read.CashDate = "1403/04/01"; read.LockDate = "1403/04/02";
            // Only the listed cheque changes cash box and dates; the other cheque keeps its price.
            ChkdDAL.UpdateCashDate(new List<ChkdModel> { read });
            read = ChkdDAL.Select(gChkd);
            Assert.Equal(gCash2, read.Cash.GCashID);
            Assert.Equal("1403/04/02", read.LockDate);
            Assert.Equal(40m, ChkdDAL.Select(gOther).CheckPrice);

            read.ReturnToCustomerTasvie = true;
            ChkdDAL.UpdateReturnToCustomerTasvie(read);
            // The flag is read straight from tblChkd.
            Assert.Equal(true, StandInFixture.Execute("SELECT ReturnToCustomerTasvie FROM tblChkd WHERE GChkdID = @G", ("@G", gChkd)));
        }

        [Fact]
        public void Chkd_customer_totals_count_open_and_protested_cheques()
        {
            Guid gCash = NewCash(Unique("Cash ")), customer = NewSubDetail("1101", "Buyer");
            Receive(Unique("P"), "1403/05/01", 100m, gCash, Guid.NewGuid(), customer);
            Receive(Unique("P"), "1403/05/01", 200m, gCash, Guid.NewGuid(), customer, status: "6");
            Receive(Unique("P"), "1403/05/10", 400m, gCash, Guid.NewGuid(), customer, status: "0");
            Guid cashed = Receive(Unique("P"), "1403/05/01", 800m, gCash, Guid.NewGuid(), customer, status: "2");

            // Four cheques of 100, 200, 400 and 800 have statuses "", "6", "0" and "2": all four
            // make ChequePrice 1500, all but the status "2" one make 700, and the status "6" one
            // alone makes 200.
            CustomerChequeStatusModel totals = ChkdDAL.SelectCustomerChequeStatus(customer, "1403/05/05");
            Assert.Equal(1500m, totals.ChequePrice);
            Assert.Equal(700m, totals.VosoolNashodePrice);
            Assert.Equal(200m, totals.VakhastPrice);
            // For the later date only 100 and 200 count, giving 300; an unknown customer gives 0.
            Assert.Equal(300m, ChkdDAL.SelectChequePriceByDate(customer, "1403/05/10"));
            Assert.Equal(0m, ChkdDAL.SelectChequePriceByDate(Guid.NewGuid(), "1403/05/10"));
            // A cheque whose status is set back to blank is outstanding again.
            ChkdModel back = ChkdDAL.Select(cashed);
            back.CheckStatus = "";
            ChkdDAL.UpdateStatus(new List<ChkdModel> { back });
            // With the 800 cheque back to blank it counts too: 300 plus 800 is 1100.
            Assert.Equal(1100m, ChkdDAL.SelectChequePriceByDate(customer, "1403/05/10"));
            // The status "0" cheque of 400 is the one left out of the customer's list.
            Assert.Equal(new[] { 100m, 200m, 800m }, ChkdDAL.SelectByGSubDetailID(customer).Select(c => c.CheckPrice).OrderBy(p => p));

            Guid invoice = Guid.NewGuid();
            // An invoice of the customer lets the print query find the customer's cheques.
            StandInFixture.Execute("INSERT INTO SaleFactorMaster (GSaleFactorMasterID, GSubDetailID4, SaleFactorDate) VALUES (@G, @S, N'1403/05/05')", ("@G", invoice), ("@S", customer));
            System.Data.DataRow printed = ChkdDAL.SelectCustomerChequeStatusForPrint("'" + invoice + "'").Tables[0].Rows[0];
            // The column read here holds 1500: the earlier 700 plus the 800 cheque now blank.
            Assert.Equal(1500m, Convert.ToDecimal(printed["چک وصول نشده"]));
            // An empty id list still yields a row, its total 0.
            Assert.Equal(0m, Convert.ToDecimal(ChkdDAL.SelectCustomerChequeStatusForPrint("").Tables[0].Rows[0]["جمع چک"]));
        }

        [Fact]
        public void Chkd_status_choices_of_a_user()
        {
            Guid user = Guid.NewGuid();
            List<ChkdStatusModel> statuses = ChkdDAL.SelectAll_Status(user);
            // Eight statuses come back; ChsU "9" marks those the user has not chosen.
            Assert.Equal(8, statuses.Count);
            Assert.All(statuses, s => Assert.Equal("9", s.ChsU));
            ChkdDAL.SaveUserStatus(new List<ChkdStatusModel> { new ChkdStatusModel { ChkdStatusCode = "1" }, new ChkdStatusModel { ChkdStatusCode = "5" } }, user);
            // The second save replaces the first, so "1" is unchosen again while "5" carries its
            // own code in ChsU.
            ChkdDAL.SaveUserStatus(new List<ChkdStatusModel> { new ChkdStatusModel { ChkdStatusCode = "5" } }, user);
            statuses = ChkdDAL.SelectAll_Status(user);
            Assert.Equal("5", statuses.Single(s => s.ChkdStatusCode == "5").ChsU);
            Assert.Equal("9", statuses.Single(s => s.ChkdStatusCode == "1").ChsU);
            // Another user's choices are untouched.
            Assert.Equal("9", ChkdDAL.SelectAll_Status(Guid.NewGuid()).Single(s => s.ChkdStatusCode == "5").ChsU);
        }

        [Fact]
        public void Chkd_lists_of_cash_boxes_accounts_and_date_range()
        {
            string cashName = Unique("Cash ");
            Guid gCash = NewCash(cashName), gBank = NewAccount(Unique("AC"));
            Receive(Unique("L"), "1403/05/01", 1m, gCash, Guid.NewGuid(), Guid.Empty);
            Assert.Contains(ChkdDAL.SelectAllCash(), c => c.CashName == cashName);
            Assert.Contains(ChkdDAL.SelectAllAccountNo(), a => a.GAccountId == gBank && a.AccountName == "Melli");
            SanadCriteria dates = ChkdDAL.SelectDates();
            // The dates are fixed-width text, so ordinal comparison follows calendar order; the
            // cheque's due date must lie between the minimum and maximum.
            Assert.True(string.CompareOrdinal(dates.MinDate, "1403/05/01") <= 0 && string.CompareOrdinal(dates.MaxDate, "1403/05/01") >= 0);
        }

        [Fact]
        public void Chkd_opening_cheques_are_listed_apart()
        {
            Guid gCash = NewCash(Unique("Cash ")), customer = NewSubDetail("1201", "Old customer");
            string checkNo = Unique("F");
            // This opening cheque of kind 99 stores a Persian status title instead of a status
            // code.
            Guid gFirst = ChkdDAL.InsertorUpdate(Guid.Empty, checkNo, "1403/01/20", 60m, "", "opening", "1402/12/29", Guid.Empty, 99, "نزد صندوق", "", "",
                gCash, Guid.Empty, Guid.Empty, "", "", Guid.Empty, "", customer, Guid.Empty, "", "", "", "", Guid.Empty);
            Operate(99, "1402/12/29", Guid.Empty, Guid.Empty, "نزد صندوق", gFirst);
            // SelectAll_First takes a user id, here from NewAdmin; it names the customer and
            // counts the one operation as MaxRowId 1.
            ChkdModel first = ChkdDAL.SelectAll_First(NewAdmin()).Single(c => c.GChkdID == gFirst);
            Assert.Equal("Old customer", first.SubDetailName_Dar);
            Assert.Equal(1, first.MaxRowId);
            Assert.Contains(ChkdDAL.SelectAll_FirstByDataSet().Tables[0].Rows.Cast<System.Data.DataRow>(), r => (string)r["CheckNo"] == checkNo) ;
        }

        [Fact]
        public void Chkd_open_cheques_by_due_date_and_by_status()
        {
            Guid gCash = NewCash(Unique("Cash ")), customer = NewSubDetail("1301", "Due customer");
            Guid gDaryaft = NewDaryaft("5", "1393/01/05", 1393, customer, 10m);
            Guid open = Receive(Unique("S"), "1393/02/01", 10m, gCash, gDaryaft, customer);
            Receive(Unique("S"), "1393/02/02", 20m, gCash, Guid.NewGuid(), customer, status: "2");
            Receive(Unique("S"), "1393/02/03", 30m, gCash, Guid.NewGuid(), customer, status: "5");

            List<ChkdModel> due = ChkdDAL.SelectAllBySarDate("1393/02/01", "1393/02/30", Guid.Empty, 0);
            // Cheques due in the range with status "" and "5" are listed; the status "2" one is
            // not.
            Assert.Equal(new[] { 10m, 30m }, due.Select(c => c.CheckPrice).OrderBy(p => p));
            Assert.Equal("5", due.Single(c => c.CheckPrice == 30m).CheckStatus);

            // The first argument is raw SQL placed into the query, here blank status and a
            // due-date pattern.
            List<ChkdModel> inBox = ChkdDAL.SelectAllByStatus("ISNULL(tblChkd.CheckStatus, '') = '' AND tblChkd.SarDate LIKE '1393/02/%'", Guid.NewGuid(), gCash);
            ChkdModel listed = inBox.Single();
            Assert.Equal(open, listed.GChkdID);
            // The listed cheque reports RowId 1.
            Assert.Equal(1, listed.RowId);
            // An unknown cash box lists nothing.
            Assert.Empty(ChkdDAL.SelectAllByStatus("ISNULL(tblChkd.CheckStatus, '') = ''", Guid.NewGuid(), Guid.NewGuid()));
        }

        [Fact]
        public void Chkd_reports_by_status_on_a_date()
        {
            Guid gCash = NewCash(Unique("Cash ")), gBank = NewAccount(Unique("AC")), customer = NewSubDetail("1401", "Report customer");
            Guid gCustomer = Guid.NewGuid(), gBranch = Guid.NewGuid();
            // The cash box's GDarTafzilID, the tblCustomer row and its branch give the report the
            // customer, EconomNo and branch it shows.
            StandInFixture.Execute(@"UPDATE Cash SET GDarTafzilID = @S WHERE GCashID = @C
INSERT INTO tblCustomer (GCustomerId, CustName, GSubDetailID, EconomNo, NationalID) VALUES (@Cu, N'Report customer', @S, N'E1', N'N1')
INSERT INTO Branches (GBranchId, BranchName) VALUES (@B, N'North')
INSERT INTO Customer2Branch (GCustomerID, GBranchID) VALUES (@Cu, @B)", ("@S", customer), ("@C", gCash), ("@Cu", gCustomer), ("@B", gBranch));
            Guid deposited = Receive(Unique("R"), "1394/03/01", 10m, gCash, Guid.NewGuid(), customer);
            Guid returned = Receive(Unique("R"), "1394/03/02", 20m, gCash, Guid.NewGuid(), customer);
            Operate(120, "1394/03/05", gBank, Guid.Empty, "1", deposited);
            Operate(127, "1394/03/06", Guid.Empty, Guid.Empty, "4", returned);

            // The status on 1394/03/05 is taken from the operations up to that date.
            List<ChkdModel> report = ChkdDAL.SelectReport("1394/03/05", "1394/03/01", "1394/03/30", "", "9999/99/99", NewAdmin(), "", customer, false);
            Assert.Equal(2, report.Count);
            Assert.Equal("1", report.Single(c => c.GChkdID == deposited).CheckStatus);
            // The returned cheque's operation is dated after the report date, so its status there
            // is still blank, while EndStatusCode shows its final "4".
            Assert.Equal("", report.Single(c => c.GChkdID == returned).CheckStatus);
            Assert.Equal("4", report.Single(c => c.GChkdID == returned).EndStatusCode);
            // Branch name and EconomNo come through the customer rows written above.
            Assert.Equal("North", report[0].BranchesName);
            Assert.Equal("E1", report[0].EconomNo_Dar);
            // A GuCode that is no user sees no cash box's detail, so no cheque.
            Assert.Empty(ChkdDAL.SelectReport("1394/03/05", "1394/03/01", "1394/03/30", "", "9999/99/99", Guid.NewGuid(), "", customer, false));

            // Branch ids go in as a quoted list; only the returned cheque is listed, with its
            // branch name.
            ChkdModel bargashti = ChkdDAL.SelectReport_BargashtiByBranches("'" + gBranch + "'", "1394/03/01", "1394/03/30").Single();
            Assert.Equal(returned, bargashti.GChkdID);
            Assert.Equal("North", bargashti.BranchesName);
            Assert.Empty(ChkdDAL.SelectReport_BargashtiByBranches("'" + Guid.NewGuid() + "'", "1394/03/01", "1394/03/30"));

            // This overload lists cheques by operation kind within the range, and a random GuCode
            // still gets rows here.
            ChkdModel inBank = ChkdDAL.SelectReport("1394/03/01", "1394/03/30", 120, Guid.NewGuid()).Single(c => c.GChkdID == deposited);
            Assert.Equal("1", inBank.CheckStatus);
            // The deposit's operation row stores StPriority 3.
            Assert.Equal(3, Convert.ToInt32(StandInFixture.Execute("SELECT StPriority FROM tblTransChkd WHERE GChkdID = @G", ("@G", deposited))));
            // Kind 127 finds the returned cheque with status "4".
            ChkdModel back = ChkdDAL.SelectReport("1394/03/01", "1394/03/30", 127, Guid.NewGuid()).Single(c => c.GSubDetailId_Dar == customer);
            Assert.Equal(returned, back.GChkdID);
            Assert.Equal("4", back.CheckStatus);

            // Each cheque's own last operation up to the end date decides: one bounced in the period
            // and deposited again after it is listed as bounced too.
            Guid bouncedThenDeposited = Receive(Unique("R"), "1394/03/03", 30m, gCash, Guid.NewGuid(), customer);
            Operate(127, "1394/03/07", Guid.Empty, Guid.Empty, "4", bouncedThenDeposited);
            Operate(120, "1394/04/10", gBank, Guid.Empty, "1", bouncedThenDeposited);
            Assert.Equal(new[] { returned, bouncedThenDeposited }.OrderBy(g => g),
                ChkdDAL.SelectReport_BargashtiByBranches("'" + gBranch + "'", "1394/03/01", "1394/03/30").Select(c => c.GChkdID).OrderBy(g => g));
        }

        [Fact]
        public void Chkd_monthly_report_of_cheques_received_and_issued()
        {
            Guid gCash = NewCash(Unique("Cash "));
            Receive(Unique("Y"), "1395/04/10", 500m, gCash, Guid.NewGuid(), Guid.Empty);
            Receive(Unique("Y"), "1395/04/11", 300m, gCash, Guid.NewGuid(), Guid.Empty, status: "1");
            var book = NewBook(NewSerial(), 1);
            Issue(book.Leaves[0], Guid.NewGuid(), "1395/04/12", 600);
            // The three cheques fall in one month, so a single row comes back, labelled by a
            // Persian month-and-year title.
            System.Data.DataRow row = ChkdDAL.SelectReportInMonth("1395/01/01", "1395/12/29").Tables[0].Rows.Cast<System.Data.DataRow>().Single();
            Assert.Equal("تیر 1395", row["سال و ماه"]);
            // Received 500 plus 300 make 800; the issued leaf of 600 leaves a difference of 200.
            Assert.Equal(800m, Convert.ToDecimal(row["جمع چکهای دریافتی"]));
            Assert.Equal(200m, Convert.ToDecimal(row["اختلاف مبلغ چکهای دریافتی و پرداختی"]));
        }

        [Fact]
        public void Chkd_next_operation_follows_the_cheques_largest_RowId()
        {
            Guid gCash = NewCash(Unique("Cash ")), gBank = NewAccount(Unique("AC"));
            Guid gChkd = Receive(Unique("N"), "1403/05/01", 5000000m, gCash, Guid.NewGuid(), Guid.Empty);
            Operate(120, "1403/02/10", gBank, Guid.Empty, "1", gChkd);
            Operate(125, "1403/02/20", gBank, Guid.Empty, "6", gChkd);
            // After two operations MaxRowId is 2, so the next is numbered 3.
            Assert.Equal(2, ChkdDAL.Select(gChkd).MaxRowId);
            Operate(127, "1403/02/25", Guid.Empty, Guid.Empty, "4", gChkd);
            // Rows come newest first: 3, 2, 1.
            Assert.Equal(new[] { 3, 2, 1 }, TransChkdDAL.SelectAllByChkdID(gChkd).Select(t => t.RowId));
        }

        [Fact]
        public void Chkd_due_cheques_carry_the_payer_of_their_own_receipt()
        {
            Guid gCash = NewCash(Unique("Cash ")), customerA = NewSubDetail("1601", "Customer A"), customerB = NewSubDetail("1602", "Customer B");
            Guid gA = NewDaryaft("61", "1403/03/01", 1403, customerA, 8000000m), gB = NewDaryaft("62", "1403/03/02", 1403, customerB, 3000000m);
            Guid a1 = Receive(Unique("G"), "1403/04/10", 5000000m, gCash, gA, customerA);
            Receive(Unique("G"), "1403/05/10", 3000000m, gCash, gA, customerA);
            Receive(Unique("G"), "1403/05/20", 2000000m, gCash, gB, customerB);
            Receive(Unique("G"), "1403/06/20", 1000000m, gCash, gB, customerB);

            List<ChkdModel> ofB = ChkdDAL.SelectAllBySarDate("1403/04/01", "1403/06/31", customerB, 0);
            // Filtering on customer B keeps its two cheques of 1,000,000 and 2,000,000, both due
            // in the range.
            Assert.Equal(new[] { 1000000m, 2000000m }, ofB.Select(c => c.CheckPrice).OrderBy(p => p));
            Assert.All(ofB, c => Assert.Equal("Customer B", c.SubDetailName));
            // Without a customer filter, a cheque of receipt A is named after customer A.
            Assert.Equal("Customer A", ChkdDAL.SelectAllBySarDate("1403/04/01", "1403/06/31", Guid.Empty, 0).Single(c => c.GChkdID == a1).SubDetailName);
        }

        [Fact]
        public void Chkd_monthly_report_leaves_out_opening_cheques_with_a_title_status()
        {
            Guid gCash = NewCash(Unique("Cash "));
            Receive(Unique("Y"), "1398/04/10", 500m, gCash, Guid.NewGuid(), Guid.Empty);
            Receive(Unique("Y"), "1398/04/11", 300m, gCash, Guid.NewGuid(), Guid.Empty, status: "1");
            ChkdDAL.InsertorUpdate(Guid.Empty, Unique("F"), "1398/04/12", 60m, "", "opening", "1397/12/29", Guid.Empty, 99, "نزد صندوق", "", "",
                gCash, Guid.Empty, Guid.Empty, "", "", Guid.Empty, "", Guid.Empty, Guid.Empty, "", "", "", "", Guid.Empty);
            // The opening cheque of 60 with a title status is not counted: 500 plus 300 is 800,
            // not 860, and 300 is the status "1" cheque alone.
            System.Data.DataRow row = ChkdDAL.SelectReportInMonth("1398/01/01", "1398/12/29").Tables[0].Rows.Cast<System.Data.DataRow>().Single();
            Assert.Equal(300m, Convert.ToDecimal(row["جمع چکهای درجریان وصول"]));
            Assert.Equal(800m, Convert.ToDecimal(row["جمع چکهای دریافتی"]));
        }

        [Fact]
        public void Chkd_report_by_status_takes_each_cheques_last_operation_up_to_the_date()
        {
            Guid gCash = NewCash(Unique("Cash ")), gBank = NewAccount(Unique("AC"));
            Guid collected = Receive(Unique("Q"), "1403/04/10", 5000000m, gCash, Guid.NewGuid(), Guid.Empty);
            Guid protested = Receive(Unique("Q"), "1403/04/20", 2000000m, gCash, Guid.NewGuid(), Guid.Empty);
            Guid deposited = Receive(Unique("Q"), "1403/04/25", 1000000m, gCash, Guid.NewGuid(), Guid.Empty);
            // All three are deposited together, then one is collected and one protested later in
            // the month.
            Operate(120, "1403/04/01", gBank, Guid.Empty, "1", collected, protested, deposited);
            Operate(122, "1403/04/15", gBank, Guid.Empty, "3", collected);
            Operate(125, "1403/04/22", gBank, Guid.Empty, "6", protested);

            Guid admin = NewAdmin();
            Guid[] ours = { collected, protested, deposited };
            // Each cheque appears only under the kind of its last operation in the range, so the
            // deposit report keeps just the one never operated on again.
            Assert.Equal(new[] { deposited }, ChkdDAL.SelectReport("1403/04/01", "1403/04/31", 120, admin).Select(c => c.GChkdID).Where(ours.Contains));
            Assert.Equal(new[] { collected }, ChkdDAL.SelectReport("1403/04/01", "1403/04/31", 122, admin).Select(c => c.GChkdID).Where(ours.Contains));
            Assert.Equal(new[] { protested }, ChkdDAL.SelectReport("1403/04/01", "1403/04/31", 125, admin).Select(c => c.GChkdID).Where(ours.Contains));
        }

        [Fact]
        public void CheckDetail_reports_of_cheques_issued()
        {
            var book = NewBook(NewSerial(), 3);
            Guid payee = NewSubDetail("2301", "Report payee"), admin = NewAdmin();
            Guid gPardakht = NewPardakht("31", "1396/02/01", 1396, "rent", payee);
            Issue(book.Leaves[0], gPardakht, "1396/03/01", 100, payee);
            Issue(book.Leaves[1], gPardakht, "1396/03/02", 200, payee);
            Guid gPass = ChkpPassDAL.Insert(new ChkpPassModel { PassDate = "1396/03/05", GSerialID = book.Leaves[1], Description = "" });
            CheckDetailDAL.ChkpPass(gPass, book.Leaves[1], Guid.Empty, Guid.Empty);

            // Status filter 1 lists the issued leaf and leaves out the passed one.
            System.Data.DataTable issued = CheckDetailDAL.SelectReport("1396/03/01", "1396/03/31", "1396/01/01", "1396/12/29", 0m, 1000000m, 1, false, admin, false).Tables[0];
            System.Data.DataRow row = issued.Rows.Cast<System.Data.DataRow>().Single(r => (Guid)r["GSerialId"] == book.Leaves[0]);
            Assert.Equal("Report payee", row["PardakhtName"]);
            // The payee's name and the payment number are joined from the leaf's payment.
            Assert.Equal("31", row["PardakhtNo"]);
            Assert.DoesNotContain(issued.Rows.Cast<System.Data.DataRow>(), r => (Guid)r["GSerialId"] == book.Leaves[1]);

            System.Data.DataTable all = CheckDetailDAL.SelectReport("1396/03/01", "1396/03/31", "1396/01/01", "1396/12/29", 0m, 1000000m, 0, false, admin, false).Tables[0];
            row = all.Rows.Cast<System.Data.DataRow>().Single(r => (Guid)r["GSerialId"] == book.Leaves[1]);
            // With filter 0 the passed leaf is listed with its pass date and the Persian
            // passed-status name; the blank leaf is not listed.
            Assert.Equal("1396/03/05", row["PassDate"]);
            Assert.Equal("پاس شده", row["EndStatusName"]);
            Assert.DoesNotContain(all.Rows.Cast<System.Data.DataRow>(), r => (Guid)r["GSerialId"] == book.Leaves[2]);

            // The filter may also be a raw SQL fragment; with a minimum price of 150 only the 200
            // leaf of this book remains.
            System.Data.DataTable byCodes = CheckDetailDAL.SelectReport("1396/03/01", "1396/03/31", "1396/01/01", "1396/12/29", 150m, 1000000m,
                " OR tblCheckDetail.CheckStatus IN ('1', '2')", false, admin, false).Tables[0];
            Assert.Equal(book.Leaves[1], (Guid)byCodes.Rows.Cast<System.Data.DataRow>().Single(r => (Guid)r["GCheckId"] == book.Book)["GSerialId"]);

            System.Data.DataTable printed = CheckDetailDAL.SelectForReport(book.Book).Tables[0];
            // The print form lists all three leaves, the blank one included, under Persian column
            // names.
            Assert.Equal(3, printed.Rows.Count);
            Assert.Equal("سفید", printed.Rows[2]["وضعیت چک"]);
            Assert.Equal("Report payee", printed.Rows[0]["نام دریافت کننده"]);
            Assert.Equal("31", printed.Rows[1]["شماره پرداخت"]);
        }

        [Fact]
        public void Chkd_history_names_the_party_of_each_operation()
        {
            string cash2Name = Unique("Cash ");
            Guid gCash = NewCash(Unique("Cash ")), gCash2 = NewCash(cash2Name), customer = NewSubDetail("1501", "Drawer"), supplier = NewSubDetail("2501", "Payee");
            Guid gChkd = Receive(Unique("W"), "1397/06/01", 5m, gCash, Guid.NewGuid(), customer);
            Guid gPardakht = NewPardakht("41", "1397/02/01", 1397, "", Guid.Empty);

            Guid gMove = Operate(129, "1397/01/15", Guid.Empty, Guid.Empty, "", gChkd);
            // The row's cash box is changed by plain SQL, so the history names the second cash
            // box.
            StandInFixture.Execute("UPDATE tblTransChkd SET GCashId = @C WHERE GTransChkdMasterId = @M", ("@C", gCash2), ("@M", gMove));
            Guid gSpend = Operate(119, "1397/02/01", Guid.Empty, gPardakht, "0", gChkd);
            // The spend row gets the supplier by plain SQL.
            StandInFixture.Execute("UPDATE tblTransChkd SET GSubDetailID_Par = @S WHERE GTransChkdMasterId = @M", ("@S", supplier), ("@M", gSpend));
            Guid gBack = Operate(128, "1397/03/01", Guid.Empty, Guid.Empty, "", gChkd);
            Guid gReturn = Operate(127, "1397/04/01", Guid.Empty, Guid.Empty, "4", gChkd);
            // Vouchers are booked for the kind-128 and kind-127 operations only.
            foreach ((Guid m, int k) in new[] { (gBack, 128), (gReturn, 127) })
                StandInFixture.Execute("INSERT INTO tblSanad (GSanadID, GOperID, OperKind) VALUES (NEWID(), @M, @K)", ("@M", m), ("@K", k));

            List<ChequeHistory> history = ChkdDAL.SelectHistoryByChkdID(gChkd);
            Assert.Equal(new[] { "1397/01/15", "1397/02/01", "1397/03/01", "1397/04/01" }, history.Select(h => h.OperDate));
            // The move names the second cash box, the spend names the payee and ends its
            // description with payment number 41, and both the kind-128 and kind-127 entries name
            // the cheque's drawer.
            Assert.Equal(cash2Name, history[0].CustomerName);
            Assert.Equal("Drawer", history[3].CustomerName);
            Assert.Equal("Payee", history[1].CustomerName);
            Assert.EndsWith("41", history[1].Description);
            Assert.Equal("Drawer", history[2].CustomerName);
        }

        [Fact]
        public void Cheques_and_their_operations_are_copied_into_another_database()
        {
            const string copyDb = "cheque_copy";
            string destination = Catalog(copyDb);

            // Cheques issued: the book, its leaves, a pass and a voiding.
            var book = NewBook(NewSerial(), 2);
            Guid gPardakht = Guid.NewGuid();
            Issue(book.Leaves[0], gPardakht, "1403/03/01", 100);
            Issue(book.Leaves[1], gPardakht, "1403/03/02", 200);
            DastehCheckModel dasteh = DastehCheckDAL.Select(book.Book);
            DastehCheckDAL.InsertInOtherDB(new List<DastehCheckModel> { dasteh }, destination);
            // Copying the book twice, once by each method, still leaves one row in the copy.
            DastehCheckDAL.InsertToOtherDB(new List<DastehCheckModel> { dasteh }, destination);
            Assert.Single(DastehCheckDAL.SelectAll(DatabaseName: copyDb), d => d.GCheckId == book.Book);
            List<CheckDetailModel> leaves = CheckDetailDAL.SelectAllByCheckID(book.Book);
            CheckDetailDAL.InsertInOtherDB(leaves.Take(1).ToList(), destination);
            // One leaf is copied first, then both: the copy ends with two, not three.
            CheckDetailDAL.InsertToOtherDB(leaves, destination);
            Assert.Equal(2, CheckDetailDAL.SelectAllByCheckID(book.Book, DatabaseName: copyDb).Count);

            ChkpPassModel pass = new ChkpPassModel { PassDate = "1403/03/05", GSerialID = book.Leaves[0], Description = "pass", Chkp56 = true };
            pass.GPassID = ChkpPassDAL.Insert(pass);
            ChkpPassDAL.InsertInOtherDB(ChkpPassDAL.Select(pass.GPassID), destination);
            // The Chkp56 flag survives the copy.
            Assert.True(ChkpPassDAL.Select(pass.GPassID, DatabaseName: copyDb).Chkp56);
            ChkpEbtalModel ebtal = new ChkpEbtalModel { EbtalDate = "1403/03/06", GSerialID = book.Leaves[1], Description = "void" };
            ebtal.GEbtalID = ChkpEbtalDAL.EbtalChkp(ebtal);
            ChkpEbtalDAL.InsertInOtherDB(ebtal, destination);
            ebtal.Description = "void 2";
            // Copying again after a change updates the copied voiding.
            ChkpEbtalDAL.InsertInOtherDB(ebtal, destination);
            Assert.Equal("void 2", ChkpEbtalDAL.Select(ebtal.GEbtalID, DatabaseName: copyDb).Description);

            // A cheque received and its deposit: the copy updates a cheque already there.
            Guid gCash = NewCash(Unique("Cash ")), gBank = NewAccount(Unique("AC"));
            Guid gChkd = Receive(Unique("Z"), "1403/07/01", 70m, gCash, Guid.NewGuid(), Guid.Empty);
            ChkdModel chkd = ChkdDAL.Select(gChkd);
            // Writes the cheque under its own id straight into the copy catalog named by
            // DatabaseName.
            ChkdDAL.InsertorUpdate(gChkd, chkd.CheckNo, chkd.SarDate, chkd.CheckPrice, "", "", chkd.DaryaftDate, chkd.GOperID, 100, "", "", "", gCash,
                Guid.Empty, Guid.Empty, "", "", Guid.Empty, "", Guid.Empty, Guid.Empty, "", "", "", "", Guid.Empty, DatabaseName: copyDb);
            Guid gDeposit = Operate(120, "1403/03/10", gBank, Guid.Empty, "1", gChkd);
            chkd = ChkdDAL.Select(gChkd);
            chkd.GCompanyID = Guid.Empty;
            // InsertInOtherDB updates the copied cheque, which now shows the deposit's status "1".
            ChkdDAL.InsertInOtherDB(new List<ChkdModel> { chkd }, destination);
            Assert.Equal("1", ChkdDAL.Select(gChkd, DatabaseName: copyDb).CheckStatus);
            ChkdModel absent = ChkdDAL.Select(Receive(Unique("Z"), "1403/07/01", 1m, gCash, Guid.NewGuid(), Guid.Empty));
            // A cheque missing from the copy is not created by InsertInOtherDB.
            ChkdDAL.InsertInOtherDB(new List<ChkdModel> { absent }, destination);
            Assert.Equal(Guid.Empty, ChkdDAL.Select(absent.GChkdID, DatabaseName: copyDb).GChkdID);

            TransChkdMasterModel master = TransChkdMasterDAL.Select(gDeposit);
            TransChkdMasterDAL.InsertInOtherDB(master, destination);
            chkd.RowId = 1;
            TransChkdDAL.InsertInOtherDB(new List<ChkdModel> { chkd }, master, destination);
            // The repeated chkd adds no second row, and absent gets an operation row although the
            // cheque is not in the copy.
            TransChkdDAL.InsertInOtherDB(new List<ChkdModel> { chkd, absent }, master, destination);
            Assert.Equal(120, TransChkdDAL.SelectAllByChkdID(gChkd, DatabaseName: copyDb).Single().OperKind);
            Assert.Single(TransChkdDAL.SelectAllByChkdID(absent.GChkdID, DatabaseName: copyDb));
            Assert.Equal(master.TransChkdNo, TransChkdMasterDAL.Select(gDeposit, DatabaseName: copyDb).TransChkdNo);

            PassChkdDAL.Insert(new PassChkdModel { GTransChkdMasterID = gDeposit, GAccountID = gBank, BankPrice = 70m, FishNo = "F" });
            PassChkdModel settlement = PassChkdDAL.SelectByTransChkdMasterId(gDeposit);
            PassChkdDAL.InsertInOtherDB(settlement, destination);
            // The settlement keeps its id in the copy.
            Assert.Equal(settlement.GPassChkdID, PassChkdDAL.SelectByTransChkdMasterId(gDeposit, DatabaseName: copyDb).GPassChkdID);

            Guid gKasr = KasrDetailDAL.Insert(gPardakht, 2, Guid.NewGuid(), Guid.Empty, Guid.Empty, Guid.Empty, 5m, Guid.Empty, 5m, 1m, "fee", Guid.Empty);
            KasrDetailDAL.InsertInOtherDB(KasrDetailDAL.SelectByParDarID(gPardakht, 2), destination);
            // The copied payment line keeps its price.
            Assert.Equal(5m, KasrDetailDAL.Select(gKasr, DatabaseName: copyDb).Price);
        }
    }
}
