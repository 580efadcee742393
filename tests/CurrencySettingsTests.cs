/*
 * Runs the currency and settings DAL classes end to end. Each test inserts its own rows, reads
 * them back by key, name or list, then updates and deletes them and checks the reads that follow.
 * Names and codes go through Unique, and the assertions rely on its results differing from call to
 * call. Accounts, forms and detail groups come from other areas, so they are written here with
 * direct SQL through StandInFixture.Execute. Several checks expect null, Guid.Empty or
 * string.Empty where no row or link exists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ArgessAccModel;
using JalnovoAccModel;
using Xunit;
using static CaldaNia.Tests.StandInFixture;

namespace CaldaNia.Tests
{
    /// <summary>Area 1: currencies and settings.</summary>
    [Collection("db")]
    public class CurrencySettingsTests
    {
        // Accounts and forms are written by other areas' jobs; here they are test data.
        private static Guid Account(string code, string name)
        {
            // Writes a tblCoding row with AccLevel '3', Status '1' and a new GAccID, and returns
            // that id so tests can link forms and settings to it.
            Guid gAccID = Guid.NewGuid();
            StandInFixture.Execute("INSERT INTO tblCoding (AccLevel, Status, GAccID, AccCode, AccName) VALUES (N'3', N'1', @GAccID, @AccCode, @AccName)",
                ("@GAccID", gAccID), ("@AccCode", code), ("@AccName", name));
            return gAccID;
        }

        private static int Form(string name)
        {
            // SCOPE_IDENTITY() returns a numeric value rather than an int, hence Convert.ToInt32
            // on the batch's result.
            return Convert.ToInt32(StandInFixture.Execute("INSERT INTO Forms (FormName) VALUES (@FormName) SELECT SCOPE_IDENTITY()", ("@FormName", name)));
        }

        [Fact]
        public void CurrencyType_insert_select_update_delete()
        {
            string name = Unique("Dollar ");
            Guid gType = CurrencyTypeDAL.Insert(name, "USD", Guid.Empty);
            CurrencyTypeModel type = CurrencyTypeDAL.Select(gType);
            Assert.Equal(name, type.CurrencyTypeName);
            Assert.Equal("USD", type.CurrencyTypeEName);
            Assert.Equal(gType, CurrencyTypeDAL.SelectByName(name).GCurrencyTypeID);
            // Names compare as SQL Server's default collation does: whatever their case.
            Assert.Equal(gType, CurrencyTypeDAL.SelectByName(name.ToUpperInvariant()).GCurrencyTypeID);
            Assert.Contains(CurrencyTypeDAL.SelectAll(), t => t.GCurrencyTypeID == gType && t.CurrencyTypeID == type.CurrencyTypeID);

            List<CurrencyTypeModel> lookUp = CurrencyTypeDAL.SelectAllForLookUp();
            // The look-up list begins with an entry whose id is Guid.Empty, ahead of the stored
            // types.
            Assert.Equal(Guid.Empty, lookUp[0].GCurrencyTypeID);
            Assert.Contains(lookUp, t => t.GCurrencyTypeID == gType);

            CurrencyTypeDAL.Update(gType, name + " 2", "US$");
            Assert.Equal("US$", CurrencyTypeDAL.Select(gType).CurrencyTypeEName);
            // After the rename the old name no longer matches, so SelectByName gives null.
            Assert.Null(CurrencyTypeDAL.SelectByName(name));

            CurrencyTypeDAL.Delete(gType);
            Assert.Null(CurrencyTypeDAL.Select(gType));
        }

        [Fact]
        public void CurrencyType_account_links_list_names_and_are_removed_together()
        {
            // No tblCoding row is written for gAcc; the links store only its id.
            Guid gAcc = Guid.NewGuid();
            string euro = Unique("Euro ");
            Guid gEuro = CurrencyTypeDAL.Insert(euro, "EUR", Guid.Empty);
            Guid gPound = CurrencyTypeDAL.Insert(Unique("Pound "), "GBP", Guid.Empty);
            CurrencyTypeDAL.AddCoding2CurrencyType(gEuro, gAcc);
            CurrencyTypeDAL.AddCoding2CurrencyType(gPound, gAcc);
            // This link is for another account, so gAcc's list below must hold exactly the two
            // links above.
            CurrencyTypeDAL.AddCoding2CurrencyType(gPound, Guid.NewGuid());

            List<Coding2CurrencyTypeModel> links = CurrencyTypeDAL.SelectCoding2CurrencyTpye(gAcc);
            Assert.Equal(2, links.Count);
            Assert.Equal(euro, links.Single(l => l.GCurrencyTypeID == gEuro).CurrencyTypeName);
            Assert.All(links, l => Assert.NotEqual(Guid.Empty, l.GCoding2CurrencyTypelID));

            // One call removes every link of the account.
            CurrencyTypeDAL.DeSelectCoding2CurrencyType(gAcc);
            Assert.Empty(CurrencyTypeDAL.SelectCoding2CurrencyTpye(gAcc));
        }

        [Fact]
        public void Coding2CurrencyType_insert_select_update_delete()
        {
            Guid gLink = Guid.NewGuid(), gAcc = Guid.NewGuid(), gCompany = Guid.NewGuid();
            Guid gType = CurrencyTypeDAL.Insert(Unique("Lira "), "TRY", Guid.Empty);
            // Insert returns the id the caller passed in.
            Assert.Equal(gLink, Coding2CurrencyTypeDAL.Insert(gLink, gAcc, gType, gCompany));

            Coding2CurrencyTypeModel link = Coding2CurrencyTypeDAL.Select(gLink);
            Assert.Equal(gAcc, link.GAccID);
            Assert.Equal(gCompany, link.GCompanyID);
            Assert.Contains(Coding2CurrencyTypeDAL.SelectAll(), l => l.GCoding2CurrencyTypelID == gLink);

            Guid gOtherAcc = Guid.NewGuid();
            // Update takes no company argument, and the checks below show GCompanyID is left as
            // inserted.
            Coding2CurrencyTypeDAL.Update(gLink, gOtherAcc, gType);
            link = Coding2CurrencyTypeDAL.Select(gLink);
            Assert.Equal(gOtherAcc, link.GAccID);
            Assert.Equal(gCompany, link.GCompanyID);

            Coding2CurrencyTypeDAL.Delete(gLink);
            Assert.Null(Coding2CurrencyTypeDAL.Select(gLink));
        }

        [Fact]
        public void CurrencyPrice_insert_select_update_delete()
        {
            Guid gType = CurrencyTypeDAL.Insert(Unique("Yen "), "JPY", Guid.Empty);
            // The effective date is a string and reads back unchanged.
            Guid gPrice = CurrencyPriceDAL.Insert(gType, "1402/01/01", 1234.5m, Guid.Empty);
            CurrencyPriceModel price = CurrencyPriceDAL.Select(gPrice);
            Assert.Equal(1234.5m, price.Price);
            Assert.Equal("1402/01/01", price.EffectiveDate);
            Assert.Contains(CurrencyPriceDAL.SelectAll(), p => p.GCurrencyPriceID == gPrice);

            CurrencyPriceDAL.Update(gPrice, gType, "1402/02/01", 99.25m);
            // Single() shows that Update replaced the price rather than adding a second one.
            Assert.Equal(99.25m, CurrencyPriceDAL.SelectByCurrencyTypeID(gType).Single().Price);

            CurrencyPriceDAL.Delete(gPrice);
            Assert.Null(CurrencyPriceDAL.Select(gPrice));
            Assert.Empty(CurrencyPriceDAL.SelectByCurrencyTypeID(gType));
        }

        [Fact]
        public void CurrencyPrice_by_date_takes_the_latest_price_on_or_before_it()
        {
            string name = Unique("Dinar ");
            Guid gType = CurrencyTypeDAL.Insert(name, "KWD", Guid.Empty);
            Guid gLater = CurrencyTypeDAL.Insert(Unique("Riyal "), "SAR", Guid.Empty);
            // With no price stored yet, the Top query gives null.
            Assert.Null(CurrencyPriceDAL.SelectByCurrencyTypeIDTop(gType));

            CurrencyPriceDAL.Insert(gType, "1401/01/01", 100m, Guid.Empty);
            CurrencyPriceDAL.Insert(gType, "1401/03/01", 300m, Guid.Empty);
            CurrencyPriceDAL.Insert(gType, "1401/06/01", 600m, Guid.Empty);
            CurrencyPriceDAL.Insert(gLater, "1401/05/01", 5m, Guid.Empty);

            // 1401/02/15 lies between 1401/01/01 (100) and 1401/03/01 (300), so the latest price
            // on or before it is 100.
            Assert.Equal(100m, CurrencyPriceDAL.SelectPriceByDate(gType, "1401/02/15").Price);
            // A date equal to a price's date takes that price.
            Assert.Equal(300m, CurrencyPriceDAL.SelectPriceByDate(gType, "1401/03/01").Price);
            // A date before the first price gives a model with an empty id rather than null.
            Assert.Equal(Guid.Empty, CurrencyPriceDAL.SelectPriceByDate(gType, "1400/12/29").GCurrencyPriceID);
            // The Top query returns an object, hence Convert.ToDecimal. 600 is the price with the
            // latest date, which here is also the last one inserted.
            Assert.Equal(600m, Convert.ToDecimal(CurrencyPriceDAL.SelectByCurrencyTypeIDTop(gType)));

            // On 1401/04/01 this type's latest price is 300 from 1401/03/01. gLater's only price,
            // dated 1401/05/01, falls after that date, so gLater is absent. The list can hold
            // other tests' rows, hence the lookup by type.
            List<CurrencyPriceModel> top = CurrencyPriceDAL.SelectTopOfPricesUnderDate("1401/04/01");
            CurrencyPriceModel mine = top.Single(p => p.GCurrencyTypeID == gType);
            Assert.Equal(300m, mine.Price);
            Assert.Equal("1401/03/01", mine.EffectiveDate);
            Assert.Equal(name, mine.CurrencyTypeName);
            Assert.DoesNotContain(top, p => p.GCurrencyTypeID == gLater);

            // Only this type's prices go; gLater keeps its single price.
            CurrencyPriceDAL.DeleteByCurrencyTypeID(gType);
            Assert.Empty(CurrencyPriceDAL.SelectByCurrencyTypeID(gType));
            Assert.Single(CurrencyPriceDAL.SelectByCurrencyTypeID(gLater));
        }

        [Fact]
        public void FormsToTblCoding_insert_select_update_delete()
        {
            string form = Unique("Form ");
            int formsID = Form(form);
            string code = Unique("9");
            Guid gAcc = Account(code, "Cash");
            Guid gLink = FormsToTblCodingDAL.Insert(formsID, gAcc, "default");

            FormsToTblCodingModel link = FormsToTblCodingDAL.Select(gLink);
            Assert.Equal(form, link.FormName);
            Assert.Equal(code, link.AccCode);
            Assert.Equal("Cash", link.AccName);
            Assert.Equal("default", link.Description);
            Assert.Contains(FormsToTblCodingDAL.SelectAll(), l => l.GFormsToTblCoding == gLink && l.FormName == form);
            // SelectByAccID returns a DataSet, whose first table's GFormsToTblCodingID column
            // holds a Guid.
            DataTable byAcc = FormsToTblCodingDAL.SelectByAccID(gAcc).Tables[0];
            Assert.Equal(gLink, (Guid)byAcc.Rows.Cast<DataRow>().Single()["GFormsToTblCodingID"]);

            Guid gOtherAcc = Account(Unique("8"), "Bank");
            // An empty description is stored and read back as string.Empty, not null.
            FormsToTblCodingDAL.Update(gLink, formsID, gOtherAcc, "");
            link = FormsToTblCodingDAL.Select(gLink);
            Assert.Equal("Bank", link.AccName);
            Assert.Equal(string.Empty, link.Description);

            FormsToTblCodingDAL.Delete(gLink);
            Assert.Null(FormsToTblCodingDAL.Select(gLink));
        }

        [Fact]
        public void FormsToTblCoding_lists_by_form_in_code_order_and_deletes_by_form_or_account()
        {
            int formsID = Form(Unique("Form "));
            int otherForm = Form(Unique("Form "));
            Assert.Null(FormsToTblCodingDAL.SelectByFormsIDTop(formsID));

            string suffix = Unique("");
            // Both codes share one suffix. Compared as strings, "10…" sorts before "9…", which is
            // why the list below expects gTen ahead of gNine.
            Guid gNine = Account("9" + suffix, "Nine"), gTen = Account("10" + suffix, "Ten");
            FormsToTblCodingDAL.Insert(formsID, gNine, "");
            FormsToTblCodingDAL.Insert(formsID, gTen, "");
            FormsToTblCodingDAL.Insert(otherForm, gNine, "");

            Assert.Equal(new[] { gTen, gNine }, FormsToTblCodingDAL.SelectByFormsID(formsID).Select(l => l.GAccID));
            // The Top query for a form gives the account id of the first link in that order.
            Assert.Equal(gTen, FormsToTblCodingDAL.SelectByFormsIDTop(formsID));
            Assert.Equal(formsID, FormsToTblCodingDAL.SelectByAccIDTop(gNine));

            // Deleting by account removes gNine's links from both forms, leaving otherForm with
            // none.
            FormsToTblCodingDAL.DeleteByAccID(gNine);
            Assert.Equal(gTen, FormsToTblCodingDAL.SelectByFormsID(formsID).Single().GAccID);
            Assert.Empty(FormsToTblCodingDAL.SelectByFormsID(otherForm));
            Assert.Null(FormsToTblCodingDAL.SelectByAccIDTop(gNine));

            FormsToTblCodingDAL.DeleteByFormsID(formsID);
            Assert.Empty(FormsToTblCodingDAL.SelectByFormsID(formsID));
        }

        [Fact]
        public void BitSetting_insert_select_update_with_names_and_unset_accounts()
        {
            string cashCode = Unique("1");
            Guid gCash = Account(cashCode, "Sandogh");
            Guid gGroup = Guid.NewGuid(), gSubDetail = Guid.NewGuid();
            // The group and sub-detail rows exist only so Select can fill InvGroupName and
            // SubDetailName4.
            StandInFixture.Execute("INSERT INTO tblDetailGroup (GDetailID, DetailName) VALUES (@G, N'Anbar')", ("@G", gGroup));
            StandInFixture.Execute("INSERT INTO tblSubDetailGroup (GSubDetailID, GDetailID, SubDetailCode, SubDetailName) VALUES (@G, @GDetailID, N'4001', N'Markaz')", ("@G", gSubDetail), ("@GDetailID", gGroup));

            // Only these fields are set; the bank account and the other flags stay at their
            // defaults.
            BitSettingModel setting = new BitSettingModel
            {
                CashGAccID = gCash, InvGroupID = gGroup, SubDetail4 = 4, GSubDetailID4 = gSubDetail,
                SaveFactorOnly = 1, IsOffline = true
            };
            Guid id = BitSettingDAL.Insert(setting);
            BitSettingModel read = BitSettingDAL.Select(id);
            Assert.Equal(gCash, read.CashGAccID);
            Assert.Equal(cashCode, read.CashAccCode);
            Assert.Equal("Sandogh", read.CashAccName);
            Assert.Equal("Anbar", read.InvGroupName);
            Assert.Equal("Markaz", read.SubDetailName4);
            Assert.Equal(4, read.SubDetail4);
            Assert.Equal(1, read.SaveFactorOnly);
            Assert.True(read.IsOffline);
            Assert.False(read.IsConnectWinCoin);
            // An unset account reads back as Guid.Empty with an empty name rather than null.
            Assert.Equal(Guid.Empty, read.BankGAccID);
            Assert.Equal(string.Empty, read.BankAccName);

            // The update moves the account from cash to bank, and the names read back follow the
            // ids.
            read.BankGAccID = gCash;
            read.CashGAccID = Guid.Empty;
            read.IsOffline = false;
            BitSettingDAL.Update(read);
            read = BitSettingDAL.Select(id);
            Assert.Equal("Sandogh", read.BankAccName);
            Assert.Equal(Guid.Empty, read.CashGAccID);
            Assert.Equal(string.Empty, read.CashAccCode);
            Assert.False(read.IsOffline);

            // SelectAll returns a single model here, not a list.
            Assert.NotEqual(Guid.Empty, BitSettingDAL.SelectAll().BitSettingId);
            Assert.Null(BitSettingDAL.Select(Guid.NewGuid()));
        }

        [Fact]
        public void TblConstant_insert_select_update_delete()
        {
            string workname = Unique("Sherkat ");
            Guid gCompany = Guid.NewGuid();
            Guid gcID = TblConstantDAL.Insert("12", "34", workname, "Boss", "Addr", "Trade", "Tax", "Tehran", "1400/01/15", "Tehran", "021", gCompany);

            TblConstantModel constant = TblConstantDAL.Select(gcID);
            Assert.Equal(workname, constant.workname);
            Assert.Equal("1400/01/15", constant.gendate);
            Assert.Equal(gCompany, constant.GCompanyID);
            // Select also accepts the numeric cID, which leads back to the same GcID.
            Assert.Equal(gcID, TblConstantDAL.Select(constant.cID).GcID);
            Assert.Contains(TblConstantDAL.SelectAll(), c => c.GcID == gcID);

            // Update is keyed by cID and takes no company id; GCompanyID keeps its inserted value.
            TblConstantDAL.Update(constant.cID, "12", "34", workname, "New boss", "Addr", "Trade", "Tax", "Shiraz", "1400/01/15", "Tehran", "071");
            constant = TblConstantDAL.Select(gcID);
            Assert.Equal("New boss", constant.bossname);
            Assert.Equal("071", constant.tel);
            Assert.Equal(gCompany, constant.GCompanyID);

            TblConstantDAL.Delete(constant.cID);
            Assert.Null(TblConstantDAL.Select(gcID));
        }

        [Fact]
        public void EmpParam_insert_takes_the_next_code_select_update_delete()
        {
            string name = Unique("Param ");
            // Insert returns the code it assigned, and a later insert gets a larger one.
            int code = EmpParamDAL.Insert(name, 7m, 10m, 12.5m, 1.4m, 7m, 23m, 3m, 50000000m, "a+b", "c", 1000m);
            int next = EmpParamDAL.Insert(Unique("Param "), 0m, 0m, 0m, 0m, 0m, 0m, 0m, 0m, "", "", 0m);
            Assert.True(next > code);

            // Select, Update and Delete take the code as a byte, so the int returned by Insert is
            // cast.
            EmpParamModel param = EmpParamDAL.Select((byte)code);
            Assert.Equal(name, param.name);
            Assert.Equal(12.5m, param.md_dar);
            Assert.Equal(50000000m, param.maxbime);
            Assert.Equal("a+b", param.f_bime);
            Assert.NotEqual(Guid.Empty, param.GEmpParamID);
            Assert.Contains(EmpParamDAL.SelectAll(), p => p.code == code);

            EmpParamDAL.Update((byte)code, name, 8m, 10m, 12.5m, 1.4m, 7m, 23m, 3m, 60000000m, "a", "c", 2000m);
            param = EmpParamDAL.Select((byte)code);
            Assert.Equal(8m, param.bime);
            Assert.Equal(60000000m, param.maxbime);

            EmpParamDAL.Delete((byte)code);
            // Both inserted rows are deleted so neither is left for later runs.
            EmpParamDAL.Delete((byte)next);
            Assert.Null(EmpParamDAL.Select((byte)code));
        }
    }
}
