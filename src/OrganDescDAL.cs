/*
 * Reads and writes the organization settings kept in tblOrganDesc, plus two related stores: the
 * Company table in a separate configuration database and the per-year rows of tblGlobalValue.
 * Select adds a default settings row when the table is empty. It then returns the row joined with
 * account codes, a detail name and a customer, so the model carries readable codes next to its
 * Guid keys. Update writes the model back, and UpdateConfig copies the name, phone, address, fax
 * and CompStaf into Company; these are separate calls, so both must be made for the two stores to
 * agree. Apart from UpdateConfig, each method builds its command through DpaConnectionManager from
 * the optional connection, transaction and database name, and passes them back to CloseConnection
 * when done.
 */
using System;
using JalnovoAccModel;
using System.Data.SqlClient;
using System.Data;

namespace CaldaNia
{
    /// <summary>
    /// Holds only static methods and keeps no state between calls; each call builds its own
    /// command.
    /// </summary>
    public sealed class OrganDescDAL
    {

        /// <summary>
        /// Returns the first settings row as an OrganDescModel. The batch inserts a row before
        /// selecting whenever the table is empty, so a fresh database yields a model with LenGroup
        /// 2, LenKol 2, LenMoein 2 and LenJoz 4, and with an empty name, phone and address. The
        /// result stays null only if the reader yields no row.
        /// </summary>
        public static OrganDescModel Select(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Every join is LEFT OUTER, so the settings row comes back even when a referenced
            // account, detail or customer is missing or its key is NULL. In that case the joined
            // columns (DetailName, the five codes, CustNo and CustName) are NULL.
            cmd.CommandText = @"IF NOT EXISTS (SELECT TOP 1 1 FROM tblOrganDesc)
BEGIN
	INSERT INTO tblOrganDesc (LenGroup, LenKol, LenMoein, LenJoz, OrganName, Phone, Address) Values (2, 2, 2, 4, '', '', '')
END

SELECT dbo.tblOrganDesc.*,  
    dbo.tblDetailGroup.DetailName, tblCoding_1.AccCode AS EntezamCode, 
    dbo.tblCoding.AccCode AS BenefitCode, tblCoding_2.AccCode AS ResponseCode, 
    InSale.AccCode AS InSaleCode, InBuy.AccCode AS InBuyCode, Cst.CustNo, Cst.CustName
FROM  dbo.tblOrganDesc LEFT OUTER JOIN
    dbo.tblCoding AS tblCoding_2 ON dbo.tblOrganDesc.GResponseAccID = tblCoding_2.GAccID LEFT OUTER JOIN
    dbo.tblCoding ON dbo.tblOrganDesc.GBenefitAccID = dbo.tblCoding.GAccID LEFT OUTER JOIN
    dbo.tblDetailGroup ON dbo.tblOrganDesc.GYearMonthDetailID = dbo.tblDetailGroup.GDetailID LEFT OUTER JOIN
    dbo.tblCoding AS tblCoding_1 ON dbo.tblOrganDesc.GEntezamAccID = tblCoding_1.GAccID LEFT OUTER JOIN
    dbo.tblCoding AS InSale ON dbo.tblOrganDesc.InternalControlSaleId = InSale.GAccID LEFT OUTER JOIN
    dbo.tblCoding AS InBuy ON dbo.tblOrganDesc.InternalControlBuyId = InBuy.GAccID LEFT OUTER JOIN
    dbo.tblCustomer AS Cst ON dbo.tblOrganDesc.GCustomerId = Cst.GCustomerId";
            IDataReader iDataReader = cmd.ExecuteReader();
            OrganDescModel entity = null;
            // Only the first row is read, and any further rows in tblOrganDesc are ignored.
            if (iDataReader.Read())
            {
                entity = new OrganDescModel();
                // Numeric, Guid and bool columns are parsed only when they are not NULL, so a NULL
                // leaves the property at the model's own default. Each value is turned into text
                // and parsed back; for example, an int column holding 4 becomes "4" and then 4.
                if (iDataReader["OrganID"] != DBNull.Value) entity.OrganID = Int32.Parse(iDataReader["OrganID"].ToString());
                if (iDataReader["LenKol"] != DBNull.Value) entity.LenKol = Int32.Parse(iDataReader["LenKol"].ToString());
                if (iDataReader["LenMoein"] != DBNull.Value) entity.LenMoein = Int32.Parse(iDataReader["LenMoein"].ToString());
                if (iDataReader["LenJoz"] != DBNull.Value) entity.LenJoz = Int32.Parse(iDataReader["LenJoz"].ToString());

                // Text columns are read without a NULL check, and DBNull.ToString gives an empty
                // string. A NULL Phone or Fax therefore becomes "" rather than null.
                entity.OrganName = iDataReader["OrganName"].ToString();
                entity.Phone = iDataReader["Phone"].ToString();
                entity.Fax = iDataReader["Fax"].ToString();
                entity.Address = iDataReader["Address"].ToString();
                if (iDataReader["LenGroup"] != DBNull.Value) entity.LenGroup = Int32.Parse(iDataReader["LenGroup"].ToString());

                if (iDataReader["DaryaftAccId"] != DBNull.Value) entity.DaryaftAccId = Int32.Parse(iDataReader["DaryaftAccId"].ToString());
                if (iDataReader["PardakhtAccId"] != DBNull.Value) entity.PardakhtAccId = Int32.Parse(iDataReader["PardakhtAccId"].ToString());
                // The Guid is rebuilt from its string form, which the Guid constructor accepts.
                if (iDataReader["GYearMonthDetailID"] != DBNull.Value) entity.GYearMonthDetailID = new Guid(iDataReader["GYearMonthDetailID"].ToString());
                if (iDataReader["GOrganID"] != DBNull.Value) entity.GOrganID = new Guid(iDataReader["GOrganID"].ToString());
                if (iDataReader["GCompanyID"] != DBNull.Value) entity.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
                entity.CompStaf = iDataReader["CompStaf"].ToString();
                if (iDataReader["GEntezamAccID"] != DBNull.Value) entity.GEntezamAccID = new Guid(iDataReader["GEntezamAccID"].ToString());
                if (iDataReader["GBenefitAccID"] != DBNull.Value) entity.GBenefitAccID = new Guid(iDataReader["GBenefitAccID"].ToString());
                if (iDataReader["GResponseAccID"] != DBNull.Value) entity.GResponseAccID = new Guid(iDataReader["GResponseAccID"].ToString());

                // Bit columns turn into "True" or "False" as text, and Boolean.Parse accepts both.
                if (iDataReader["PrintWaterMark"] != DBNull.Value) entity.PrintWaterMark = Boolean.Parse(iDataReader["PrintWaterMark"].ToString());
                if (iDataReader["DesignOnlyAdmin"] != DBNull.Value) entity.DesignOnlyAdmin = Boolean.Parse(iDataReader["DesignOnlyAdmin"].ToString());

                if (iDataReader["GTaxID"] != DBNull.Value) entity.GTaxID = new Guid(iDataReader["GTaxID"].ToString());
                if (iDataReader["GAvarezID"] != DBNull.Value) entity.GAvarezID = new Guid(iDataReader["GAvarezID"].ToString());

                entity.EconomNo = iDataReader["EconomNo"].ToString();
                entity.MeliNo = iDataReader["MeliNo"].ToString();
                entity.RegisterNo = iDataReader["RegisterNo"].ToString();
                entity.ProvinceName = iDataReader["ProvinceName"].ToString();
                entity.CityName = iDataReader["CityName"].ToString();
                entity.PostCode = iDataReader["PostCode"].ToString();
                if (iDataReader["SanadInject"] != DBNull.Value) entity.SanadInject = Boolean.Parse(iDataReader["SanadInject"].ToString());
                if (iDataReader["InternalControlSaleId"] != DBNull.Value) entity.InternalControlSaleId = new Guid(iDataReader["InternalControlSaleId"].ToString());
                if (iDataReader["InternalControlBuyId"] != DBNull.Value) entity.InternalControlBuyId = new Guid(iDataReader["InternalControlBuyId"].ToString());
                // These values come from the joined tables. When a join found no match they are
                // NULL and become empty strings; for example, an unmatched GEntezamAccID leaves
                // EntezamCode as "".
                entity.DetailName = iDataReader["DetailName"].ToString();
                entity.EntezamCode = iDataReader["EntezamCode"].ToString();
                entity.BenefitCode = iDataReader["BenefitCode"].ToString();
                entity.ResponseCode = iDataReader["ResponseCode"].ToString();
                entity.InSaleCode = iDataReader["InSaleCode"].ToString();
                entity.InBuyCode = iDataReader["InBuyCode"].ToString();
                if (iDataReader["UserMenuStatus"] != DBNull.Value) entity.UserMenuStatus = Int32.Parse(iDataReader["UserMenuStatus"].ToString());
                if (iDataReader["CustomerMobile"] != DBNull.Value) entity.CustomerMobile = Boolean.Parse(iDataReader["CustomerMobile"].ToString());

                // Unlike the other flags, a NULL ForceDaryaftPrice is set to false explicitly.
                if (iDataReader["ForceDaryaftPrice"] != DBNull.Value)
                    entity.ForceDaryaftPrice = Boolean.Parse(iDataReader["ForceDaryaftPrice"].ToString());
                else
                    entity.ForceDaryaftPrice = false;

                if (iDataReader["GCustomerID"] != DBNull.Value) entity.GCustomerID = new Guid(iDataReader["GCustomerID"].ToString());
                entity.CustNo = iDataReader["CustNo"].ToString();
                entity.CustName = iDataReader["CustName"].ToString();

                // A NULL ReportYear reads as true, the opposite default from ForceDaryaftPrice.
                if (iDataReader["ReportYear"] != DBNull.Value)
                    entity.ReportYear = Boolean.Parse(iDataReader["ReportYear"].ToString());
                else
                    entity.ReportYear = true;

            }
            // The reader is closed before the connection is passed back, because by default no
            // other command can run on a connection while a SqlDataReader on it is open.
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return entity;
        }
        /// <summary>
        /// Writes the model's editable columns back to tblOrganDesc. Select reads OrganID,
        /// GOrganID, GCompanyID, DaryaftAccId, PardakhtAccId, GTaxID and GAvarezID, but this method
        /// does not write them, so they keep their stored values.
        /// </summary>
        public static void Update(OrganDescModel OrganDesc, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The UPDATE has no WHERE clause, so it sets these columns on every row of
            // tblOrganDesc. On an empty table it changes nothing; Select is what creates the row.
            cmd.CommandText = @"UPDATE tblOrganDesc SET LenGroup = @LenGroup, LenKol = @LenKol, LenMoein = @LenMoein, GEntezamAccID = @GEntezamAccID,
    LenJoz = @LenJoz, OrganName = @OrganName, Phone = @Phone, Address = @Address, Fax = @Fax, CompStaf = @CompStaf, SanadInject = @SanadInject,
    GBenefitAccId = @GBenefitAccId, GResponseAccId = @GResponseAccId, PrintWaterMark = @PrintWaterMark, DesignOnlyAdmin = @DesignOnlyAdmin ,
    EconomNo = @EconomNo, MeliNo = @MeliNo, RegisterNo = @RegisterNo, ProvinceName = @ProvinceName, CityName = @CityName, PostCode = @PostCode, 
    InternalControlSaleId = @InternalControlSaleId, InternalControlBuyId = @InternalControlBuyId, GYearMonthDetailID = @GYearMonthDetailID, 
    UserMenuStatus = @UserMenuStatus, CustomerMobile = @CustomerMobile, ForceDaryaftPrice = @ForceDaryaftPrice, GCustomerID = @GCustomerID, ReportYear = @ReportYear";

            cmd.Parameters.AddWithValue("@LenGroup", OrganDesc.LenGroup);
            cmd.Parameters.AddWithValue("@LenKol", OrganDesc.LenKol);
            cmd.Parameters.AddWithValue("@LenMoein", OrganDesc.LenMoein);
            // LenJoz is stored as the model holds it.
            cmd.Parameters.AddWithValue("@LenJoz", OrganDesc.LenJoz);
            cmd.Parameters.AddWithValue("@OrganName", OrganDesc.OrganName);
            cmd.Parameters.AddWithValue("@Phone", OrganDesc.Phone);
            cmd.Parameters.AddWithValue("@Address", OrganDesc.Address);
            cmd.Parameters.AddWithValue("@Fax", OrganDesc.Fax);
            cmd.Parameters.AddWithValue("@CompStaf", OrganDesc.CompStaf);
            // Guid keys other than GYearMonthDetailID are passed as they are, so an unset Guid is
            // stored as a value and not as NULL.
            cmd.Parameters.AddWithValue("@GEntezamAccID", OrganDesc.GEntezamAccID);

            cmd.Parameters.AddWithValue("@GBenefitAccId", OrganDesc.GBenefitAccID);
            cmd.Parameters.AddWithValue("@GResponseAccId", OrganDesc.GResponseAccID);
            cmd.Parameters.AddWithValue("@PrintWaterMark", OrganDesc.PrintWaterMark);
            cmd.Parameters.AddWithValue("@DesignOnlyAdmin", OrganDesc.DesignOnlyAdmin);
            cmd.Parameters.AddWithValue("@EconomNo", OrganDesc.EconomNo);
            cmd.Parameters.AddWithValue("@MeliNo", OrganDesc.MeliNo);
            cmd.Parameters.AddWithValue("@RegisterNo", OrganDesc.RegisterNo);
            cmd.Parameters.AddWithValue("@ProvinceName", OrganDesc.ProvinceName);
            cmd.Parameters.AddWithValue("@CityName", OrganDesc.CityName);
            cmd.Parameters.AddWithValue("@PostCode", OrganDesc.PostCode);
            cmd.Parameters.AddWithValue("@SanadInject", OrganDesc.SanadInject);
            cmd.Parameters.AddWithValue("@InternalControlSaleId", OrganDesc.InternalControlSaleId);
            cmd.Parameters.AddWithValue("@InternalControlBuyId", OrganDesc.InternalControlBuyId);
            cmd.Parameters.AddWithValue("@UserMenuStatus", OrganDesc.UserMenuStatus);
            cmd.Parameters.AddWithValue("@CustomerMobile", OrganDesc.CustomerMobile);
            cmd.Parameters.AddWithValue("@ForceDaryaftPrice", OrganDesc.ForceDaryaftPrice);
            cmd.Parameters.AddWithValue("@GCustomerID", OrganDesc.GCustomerID);
            cmd.Parameters.AddWithValue("@ReportYear", OrganDesc.ReportYear);

            // An unset GYearMonthDetailID is written as NULL. On the next Select, the LEFT JOIN to
            // tblDetailGroup then finds no match and DetailName reads as empty.
            if (OrganDesc.GYearMonthDetailID == default(Guid))
                cmd.Parameters.AddWithValue("@GYearMonthDetailID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GYearMonthDetailID", OrganDesc.GYearMonthDetailID);

            // The number of affected rows is not checked, so an empty table gives no error.
            cmd.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        /// <summary>
        /// Copies the organization's name, phone, address, fax and CompStaf into the Company row
        /// whose GCompanyID matches the model. It opens its own connection from ConfigConStr,
        /// outside DpaConnectionManager and outside any transaction the caller holds, so this
        /// change is not rolled back together with Update. If no Company row matches, nothing
        /// changes and no error is raised.
        /// </summary>
        public static void UpdateConfig(OrganDescModel OrganDesc, string ConfigConStr)
        {
            SqlConnection cnn = new SqlConnection(ConfigConStr);
            // A newly built SqlConnection starts closed, so this check always leads to Open.
            if (cnn.State != ConnectionState.Open) cnn.Open();

            SqlCommand cmd = cnn.CreateCommand();
            // Model fields go to differently named columns: OrganName to CompName, Phone to
            // CompTel, Address to CompAddress and Fax to CompFax.
            cmd.CommandText = "UPDATE Company SET CompName = @CompName, CompTel = @CompTel, CompAddress = @CompAddress, CompFax = @CompFax, CompStaf = @CompStaf WHERE GCompanyID = @GCompanyID";
            cmd.Parameters.AddWithValue("@GCompanyID", OrganDesc.GCompanyID);
            cmd.Parameters.AddWithValue("@CompName", OrganDesc.OrganName);
            cmd.Parameters.AddWithValue("@CompTel", OrganDesc.Phone);
            cmd.Parameters.AddWithValue("@CompAddress", OrganDesc.Address);
            cmd.Parameters.AddWithValue("@CompStaf", OrganDesc.CompStaf);
            cmd.Parameters.AddWithValue("@CompFax", OrganDesc.Fax);
            cmd.ExecuteNonQuery();

            if (cnn.State != ConnectionState.Closed) cnn.Close();
        }
        /// <summary>
        /// Stores the opening voucher id and the CheckMahiat flag for one year in tblGlobalValue. A
        /// row matches when either AccYear or FinancialYear equals the given year, and every
        /// matching row is updated. The balance queries in SMData look up GFirstSanadID by
        /// FinancialYear to find the opening-period entries.
        /// </summary>
        public static void UpdateGlobalFirstSanad(Guid GFirstSanadID, int FinancialYear, bool CheckMahiat, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "UPDATE tblGlobalValue SET GFirstSanadID = @GFirstSanadID, CheckMahiat = @CheckMahiat WHERE AccYear = @FinancialYear OR FinancialYear = @FinancialYear";
            cmd.Parameters.AddWithValue("@GFirstSanadID", GFirstSanadID);
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@CheckMahiat", CheckMahiat);
            // No row is inserted when none matches; the update simply affects zero rows.
            cmd.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
    }
}
