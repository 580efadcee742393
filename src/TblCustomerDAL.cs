/*
 * Reads and writes customer records in SQL Server through static methods that keep no state of
 * their own. Each method except InsertToOtherDB gets a command from
 * DpaConnectionManager.ConfigureCommand using the optional connection, transaction and database
 * name. It then runs one SQL batch or stored procedure and hands the command's connection and the
 * transaction to DpaConnectionManager.CloseConnection before returning; InsertToOtherDB opens its
 * own connection from a connection string. Methods that return customers read View_Customer rows
 * and turn them into TblCustomerModel objects with ConvertDataRowToObject, so every query feeding
 * it must return all the columns it reads. Writes go to tblCustomer and Customer2Group or to
 * stored procedures, and the SentStatusCode column links Update, Insert_Update, UpdateSentStatus
 * and SelectAllForTransfer.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using JalnovoAccModel;
using DPA.CommonLibrary;

namespace CaldaNia
{
    /// <summary>
    /// Holds only static members, so calls share nothing but what the caller passes in. A caller
    /// that wants several calls in one connection or transaction passes the same sqlcon and sqlTran
    /// to each; otherwise each call works with whatever ConfigureCommand supplies for the given
    /// DatabaseName.
    /// </summary>
    public sealed class TblCustomerDAL
    {
        /// <summary>
        /// Copies the reader's current row into a new model, so it must be called only after Read
        /// returned true. The reader must expose every column named below, or the indexer throws;
        /// the View_Customer queries in this class satisfy that. Nullable columns are skipped in
        /// one of two ways, by comparing with DBNull.Value or by testing ToString() for an empty
        /// string; DBNull.ToString() returns an empty string, so both leave the property at the
        /// model's default. Text columns are copied through ToString(), so a NULL becomes "".
        /// </summary>
        private static TblCustomerModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            TblCustomerModel Obj = new TblCustomerModel();
            // Numbers and ids are converted through their string form. For example, a CustID of 42
            // becomes "42" and then 42. For a NULL the check fails and CustomerID keeps its
            // default.
            if (iDataReader["CustID"] != DBNull.Value)
                Obj.CustomerID = int.Parse(iDataReader["CustID"].ToString());
            if (iDataReader["GCustomerID"] != DBNull.Value)
                Obj.GCustomerID = new Guid(iDataReader["GCustomerID"].ToString());
            // The view exposes the customer number as Code and the name as Name, while the model
            // uses CustNo and CustName. SelectByCustNo filters on the same Code column.
            Obj.CustNo = iDataReader["Code"].ToString();
            Obj.PreName = iDataReader["PreName"].ToString();
            Obj.CustName = iDataReader["Name"].ToString();
            Obj.CustomerName = iDataReader["CustomerName"].ToString();
            // BirthDate stays text in the model. A NULL becomes "", which Insert and Update turn
            // back into NULL.
            Obj.BirthDate = iDataReader["BirthDate"].ToString();
            if (iDataReader["CustomerTypeCode"] != DBNull.Value)
                Obj.CustomerTypeCode = byte.Parse(iDataReader["CustomerTypeCode"].ToString());
            if (iDataReader["CustomerTaxType"] != DBNull.Value)
                Obj.CustomerTaxType = byte.Parse(iDataReader["CustomerTaxType"].ToString());
            Obj.CardNo = iDataReader["CardNo"].ToString();
            // The view's CityNameFarsi column fills both CityName here and CityNameFarsi further
            // down.
            Obj.CityName = iDataReader["CityNameFarsi"].ToString();
            Obj.ProvinceName = iDataReader["ProvinceName"].ToString();
            Obj.Address = iDataReader["Address"].ToString();
            Obj.Phone = iDataReader["Phone"].ToString();
            Obj.Phone2 = iDataReader["Phone2"].ToString();
            Obj.Phone3 = iDataReader["Phone3"].ToString();
            Obj.Mobile = iDataReader["Mobile"].ToString();
            Obj.Mobile2 = iDataReader["Mobile2"].ToString();
            Obj.Mobile3 = iDataReader["Mobile3"].ToString();
            Obj.Mobile4 = iDataReader["Mobile4"].ToString();
            Obj.FaxNo = iDataReader["FaxNo"].ToString();
            // The view's GSDID column feeds GSubDetailID, the property that Insert_Update writes
            // back and tests against an empty Guid.
            if (iDataReader["GSDID"] != DBNull.Value)
                Obj.GSubDetailID = new Guid(iDataReader["GSDID"].ToString());
            if (iDataReader["GDetailID"] != DBNull.Value)
                Obj.GDetailID = new Guid(iDataReader["GDetailID"].ToString());
            // RegisterDate is rebuilt by DateTime.Parse from its string form, so the text produced
            // by ToString must parse under the current culture.
            if (iDataReader["RegisterDate"] != DBNull.Value)
                Obj.RegisterDate = DateTime.Parse(iDataReader["RegisterDate"].ToString());
            Obj.Status = iDataReader["Status"].ToString();
            // For example, a SaleStatus of 3 becomes "3" and then 3. An empty string skips the
            // assignment. byte.Parse throws for text that is not an integer from 0 to 255, and the
            // same holds for the other byte columns below.
            if (iDataReader["SaleStatus"].ToString() != string.Empty)
                Obj.SaleStatus = byte.Parse(iDataReader["SaleStatus"].ToString());
            Obj.EshterakNo = iDataReader["EshterakNo"].ToString();
            // decimal.Parse reads the text produced by ToString, and both use the current culture.
            // A Credit of 1250.5 round-trips to 1250.5.
            if (iDataReader["Credit"].ToString() != string.Empty)
                Obj.Credit = decimal.Parse(iDataReader["Credit"].ToString());
            if (iDataReader["Debit"].ToString() != string.Empty)
                Obj.Debit = decimal.Parse(iDataReader["Debit"].ToString());
            Obj.CompanyName = iDataReader["CompanyName"].ToString();
            Obj.EconomNo = iDataReader["EconomNo"].ToString();
            Obj.RegistNo = iDataReader["RegistNo"].ToString();
            Obj.PostCode = iDataReader["PostCode"].ToString();
            if (iDataReader["GProvinceID"].ToString() != string.Empty)
                Obj.GProvinceID = new Guid(iDataReader["GProvinceID"].ToString());
            if (iDataReader["GCityID"].ToString() != string.Empty)
                Obj.GCityID = new Guid(iDataReader["GCityID"].ToString());
            Obj.CityNameFarsi = iDataReader["CityNameFarsi"].ToString();
            if (iDataReader["GEshterakTypeID"].ToString() != string.Empty)
                Obj.GEshterakTypeID = new Guid(iDataReader["GEshterakTypeID"].ToString());
            Obj.EshterakTypeName = iDataReader["EshterakTypeName"].ToString();
            Obj.Email = iDataReader["Email"].ToString();
            Obj.WebSite = iDataReader["WebSite"].ToString();
            Obj.CustDesc = iDataReader["CustDesc"].ToString();
            Obj.CityTelCode = iDataReader["CityTelCode"].ToString();
            Obj.CustomerGroupName = iDataReader["CustomerGroupName"].ToString();
            if (iDataReader["CitiesCode"].ToString() != string.Empty)
                Obj.CitiesCode = int.Parse(iDataReader["CitiesCode"].ToString());
            if (iDataReader["ProvinceCode"].ToString() != string.Empty)
                Obj.ProvinceCode = int.Parse(iDataReader["ProvinceCode"].ToString());
            // CreditChkd follows the same empty-string rule as Credit and Debit above.
            if (iDataReader["CreditChkd"].ToString() != string.Empty)
                Obj.CreditChkd = decimal.Parse(iDataReader["CreditChkd"].ToString());
            Obj.Semat = iDataReader["Semat"].ToString();
            if (iDataReader["UserCount"].ToString() != string.Empty)
                Obj.UserCount = int.Parse(iDataReader["UserCount"].ToString());
            if (iDataReader["CallStatus"].ToString() != string.Empty)
                Obj.CallStatus = byte.Parse(iDataReader["CallStatus"].ToString());
            if (iDataReader["Ranking"].ToString() != string.Empty)
                Obj.Ranking = byte.Parse(iDataReader["Ranking"].ToString());
            // A bit column reaches ToString as a bool, which renders as "True" or "False", the
            // forms bool.Parse accepts.
            if (iDataReader["CallWithEmailSend"].ToString() != string.Empty)
                Obj.CallWithEmailSend = bool.Parse(iDataReader["CallWithEmailSend"].ToString());
            if (iDataReader["CallWithTel"].ToString() != string.Empty)
                Obj.CallWithTel = bool.Parse(iDataReader["CallWithTel"].ToString());
            if (iDataReader["CallWithFax"].ToString() != string.Empty)
                Obj.CallWithFax = bool.Parse(iDataReader["CallWithFax"].ToString());
            if (iDataReader["CallWithLetter"].ToString() != string.Empty)
                Obj.CallWithLetter = bool.Parse(iDataReader["CallWithLetter"].ToString());
            if (iDataReader["GCrmIndustryID"].ToString() != string.Empty)
                Obj.GCrmIndustryID = new Guid(iDataReader["GCrmIndustryID"].ToString());
            Obj.CrmIndustryTitle = iDataReader["CrmIndustryTitle"].ToString();
            // CustTypeCode and CustomerTypeCode are separate columns and properties. The filters
            // with value 3 in this class use CustTypeCode.
            if (iDataReader["CustTypeCode"].ToString() != string.Empty)
                Obj.CustTypeCode = byte.Parse(iDataReader["CustTypeCode"].ToString());
            // The view's CreatedBy and LastUpdatedBy go into the _1 properties, its dates into the
            // BaseEntity dates.
            Obj.CreatedBy_1 = iDataReader["CreatedBy"].ToString();
            Obj.CreatedDate = iDataReader["CreatedDate"].ToString();
            Obj.LastUpdatedBy_1 = iDataReader["LastUpdatedBy"].ToString();
            Obj.LastUpdatedDate = iDataReader["LastUpdatedDate"].ToString();
            // uID is copied as text. The view's uName column goes to UserName.
            Obj.uID = iDataReader["uID"].ToString();
            Obj.CampainName = iDataReader["CampainName"].ToString();
            Obj.KnowModeTitle = iDataReader["KnowModeTitle"].ToString();
            Obj.UserName = iDataReader["uName"].ToString();
            if (iDataReader["GCampainID"].ToString() != string.Empty)
                Obj.GCampainID = new Guid(iDataReader["GCampainID"].ToString());
            if (iDataReader["GKnowModeID"].ToString() != string.Empty)
                Obj.GKnowModeID = new Guid(iDataReader["GKnowModeID"].ToString());
            // GAreaGeoghrafiID and GRouteID are skipped when NULL and keep the model's default
            // Guid. Insert and Update turn that default back into NULL.
            if (iDataReader["GAreaGeoghrafiID"] != DBNull.Value)
                Obj.GAreaGeoghrafiID = new Guid(iDataReader["GAreaGeoghrafiID"].ToString());
            Obj.AreaGeoghrafiName = iDataReader["AreaGeoghrafiName"].ToString();
            if (iDataReader["GRouteID"] != DBNull.Value)
                Obj.GRouteID = new Guid(iDataReader["GRouteID"].ToString());
            Obj.RouteName = iDataReader["RouteName"].ToString();
            Obj.NationalID = iDataReader["NationalID"].ToString();
            // SentStatusCode stays at its default for a NULL. SelectAllForTransfer picks rows by
            // that NULL.
            if (iDataReader["SentStatusCode"].ToString() != string.Empty)
                Obj.SentStatusCode = int.Parse(iDataReader["SentStatusCode"].ToString());
            if (iDataReader["VisitPriod"].ToString() != string.Empty)
                Obj.VisitPriod = int.Parse(iDataReader["VisitPriod"].ToString());
            return Obj;
        }

        /// <summary>
        /// Inserts one tblCustomer row and returns the GCustomerID that the database generated for
        /// it, so the caller cannot choose the id (Insert_Update can). Parameters are bound by
        /// name, so their order in the SQL and in the code need not match. CustomerTypeCode
        /// defaults to 2 and CustomerTaxType to 4 when omitted.
        /// </summary>
        public static Guid Insert(string custNo, string PreName, string custName, string CustomerName, string address, string phone,
            string phone2, string phone3, string mobile, string mobile2, string mobile3, string mobile4, string faxNo, Guid GsubDetailID,
            string status, byte saleStatus, string eshterakNo, decimal credit, decimal Debit, string companyName, string economNo, string registNo,
            string postCode, Guid GprovinceID, Guid GcityID, string email, string webSite, string custDesc, string cityTelCode, decimal creditChkd,
            string semat, int userCount, byte callStatus, byte ranking, bool callWithEmailSend, bool callWithTel, bool callWithFax,
            bool callWithLetter, Guid GcrmIndustryID, byte custTypeCode, string createdBy, string createdDate, string lastUpdatedBy,
            string lastUpdatedDate, Guid GknowModeID, Guid GCampainID, string uID, string NationalID, Guid gCompanyID, Guid GEshterakTypeID,
            Guid GRouteID, Guid GAreaGeoghrafiID, string BirthDate = "", int VisitPriod = 0, string CardNo = "", byte CustomerTypeCode = 2,
            byte CustomerTaxType = 4, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Builds one batch that generates the id with NEWID, inserts the row with it and then
            // selects it back. That final SELECT is the single value ExecuteScalar returns.
            string cmdText = " DECLARE @GCustomerID uniqueidentifier\r\nSET @GCustomerID = NEWID()\r\nINSERT INTO [tblCustomer] ([GCustomerID], [CustNo], [CustName], [CustomerName], [Address], [Phone], [Phone2], [Phone3], [Mobile], [Mobile2], [Mobile3], [Mobile4], \r\n    [FaxNo], [GSubDetailID], [Status], [SaleStatus], [EshterakNo], [Credit], [Debit], [CompanyName], [EconomNo], [RegistNo], [PostCode], [GProvinceID], [GCityID], \r\n    [Email], [WebSite], [CustDesc], [CityTelCode], [CreditChkd], [Semat], [UserCount], [CallStatus], [Ranking], [CallWithEmailSend], [CallWithTel], [CallWithFax], \r\n    [CallWithLetter], [GCrmIndustryID], [CustTypeCode], [CreatedBy], [CreatedDate], [LastUpdatedBy], [LastUpdatedDate], [GKnowModeID], [GCampainID], [uID], \r\n    [NationalID], [GCompanyID], [GEshterakTypeID], [GAreaGeoghrafiID], [GRouteID], [PreName], [BirthDate], [VisitPriod], [CardNo], [CustomerTypeCode], [CustomerTaxType]) \r\nVALUES (@GCustomerID, @CustNo, @CustName, @CustomerName, @Address, @Phone, @Phone2, @Phone3, @Mobile, @Mobile2, @Mobile3, @Mobile4, @FaxNo, @GSubDetailID, @Status, \r\n    @SaleStatus, @EshterakNo, @Credit, @Debit, @CompanyName, @EconomNo, @RegistNo, @PostCode, @GProvinceID, @GCityID, @Email, @WebSite, @CustDesc, @CityTelCode, \r\n    @CreditChkd, @Semat, @UserCount, @CallStatus, @Ranking, @CallWithEmailSend, @CallWithTel, @CallWithFax, @CallWithLetter, @GCrmIndustryID, @CustTypeCode, @CreatedBy, \r\n    @CreatedDate, @LastUpdatedBy, @LastUpdatedDate, @GKnowModeID, @GCampainID, @uID, @NationalID, @GCompanyID, @GEshterakTypeID, @GAreaGeoghrafiID, @GRouteID, @PreName, \r\n    @BirthDate, @VisitPriod, @CardNo, @CustomerTypeCode, @CustomerTaxType)\r\n\r\nSELECT @GCustomerID AS CustomerID ";
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCmd.CommandText = cmdText;


            sqlCmd.Parameters.AddWithValue("@CustNo", custNo);
            sqlCmd.Parameters.AddWithValue("@PreName", PreName);
            sqlCmd.Parameters.AddWithValue("@CustName", custName);
            sqlCmd.Parameters.AddWithValue("@Address", address);
            // A null CustomerName, Phone2, Phone3, Mobile2, Mobile3 or Mobile4 is stored as "".
            // The other string arguments are bound as given.
            sqlCmd.Parameters.AddWithValue("@CustomerName", (CustomerName == null) ? "" : CustomerName);
            sqlCmd.Parameters.AddWithValue("@Phone", phone);
            sqlCmd.Parameters.AddWithValue("@Phone2", (phone2 == null) ? "" : phone2);
            sqlCmd.Parameters.AddWithValue("@Phone3", (phone3 == null) ? "" : phone3);
            sqlCmd.Parameters.AddWithValue("@Mobile", mobile);
            sqlCmd.Parameters.AddWithValue("@Mobile2", (mobile2 == null) ? "" : mobile2);
            sqlCmd.Parameters.AddWithValue("@Mobile3", (mobile3 == null) ? "" : mobile3);
            sqlCmd.Parameters.AddWithValue("@Mobile4", (mobile4 == null) ? "" : mobile4);
            sqlCmd.Parameters.AddWithValue("@FaxNo", faxNo);
            // An empty Guid is written as NULL for GSubDetailID, and likewise below for
            // GCrmIndustryID, GEshterakTypeID, GRouteID and GAreaGeoghrafiID. GProvinceID,
            // GCityID, GKnowModeID, GCampainID and GCompanyID are bound as given even when empty.
            if (GsubDetailID == new Guid()) sqlCmd.Parameters.AddWithValue("@GSubDetailID", DBNull.Value);
            else sqlCmd.Parameters.AddWithValue("@GSubDetailID", GsubDetailID);
            // Only the default "" becomes NULL. Any other BirthDate text, including null, is bound
            // as it is.
            if (BirthDate == "") sqlCmd.Parameters.AddWithValue("@BirthDate", DBNull.Value);
            else sqlCmd.Parameters.AddWithValue("@BirthDate", BirthDate);
            sqlCmd.Parameters.AddWithValue("@CustomerTypeCode", CustomerTypeCode);
            sqlCmd.Parameters.AddWithValue("@CustomerTaxType", CustomerTaxType);
            // CardNo becomes NULL for both null and "". Update maps only "" this way.
            if(string.IsNullOrEmpty(CardNo)) sqlCmd.Parameters.AddWithValue("@CardNo", DBNull.Value);
            else sqlCmd.Parameters.AddWithValue("@CardNo", CardNo);
            sqlCmd.Parameters.AddWithValue("@Status", status);
            sqlCmd.Parameters.AddWithValue("@SaleStatus", saleStatus);
            sqlCmd.Parameters.AddWithValue("@EshterakNo", eshterakNo);
            sqlCmd.Parameters.AddWithValue("@Credit", credit);
            sqlCmd.Parameters.AddWithValue("@Debit", Debit);
            sqlCmd.Parameters.AddWithValue("@CompanyName", companyName);
            sqlCmd.Parameters.AddWithValue("@EconomNo", economNo);
            sqlCmd.Parameters.AddWithValue("@RegistNo", registNo);
            sqlCmd.Parameters.AddWithValue("@PostCode", postCode);
            sqlCmd.Parameters.AddWithValue("@GProvinceID", GprovinceID);
            sqlCmd.Parameters.AddWithValue("@GCityID", GcityID);
            sqlCmd.Parameters.AddWithValue("@Email", email);
            sqlCmd.Parameters.AddWithValue("@WebSite", webSite);
            sqlCmd.Parameters.AddWithValue("@CustDesc", custDesc);
            sqlCmd.Parameters.AddWithValue("@CityTelCode", cityTelCode);
            sqlCmd.Parameters.AddWithValue("@CreditChkd", creditChkd);
            sqlCmd.Parameters.AddWithValue("@Semat", semat);
            sqlCmd.Parameters.AddWithValue("@UserCount", userCount);
            sqlCmd.Parameters.AddWithValue("@CallStatus", callStatus);
            sqlCmd.Parameters.AddWithValue("@Ranking", ranking);
            sqlCmd.Parameters.AddWithValue("@CallWithEmailSend", callWithEmailSend);
            sqlCmd.Parameters.AddWithValue("@CallWithTel", callWithTel);
            sqlCmd.Parameters.AddWithValue("@CallWithFax", callWithFax);
            sqlCmd.Parameters.AddWithValue("@CallWithLetter", callWithLetter);
            if (GcrmIndustryID == new Guid()) sqlCmd.Parameters.AddWithValue("@GCrmIndustryID", DBNull.Value);
            else sqlCmd.Parameters.AddWithValue("@GCrmIndustryID", GcrmIndustryID);
            sqlCmd.Parameters.AddWithValue("@CustTypeCode", custTypeCode);
            sqlCmd.Parameters.AddWithValue("@CreatedBy", createdBy);
            sqlCmd.Parameters.AddWithValue("@CreatedDate", createdDate);
            sqlCmd.Parameters.AddWithValue("@LastUpdatedBy", lastUpdatedBy);
            sqlCmd.Parameters.AddWithValue("@LastUpdatedDate", lastUpdatedDate);
            sqlCmd.Parameters.AddWithValue("@GKnowModeID", GknowModeID);
            sqlCmd.Parameters.AddWithValue("@GCampainID", GCampainID);
            sqlCmd.Parameters.AddWithValue("@VisitPriod", VisitPriod);
            sqlCmd.Parameters.AddWithValue("@uID", uID);
            sqlCmd.Parameters.AddWithValue("@NationalID", NationalID);
            sqlCmd.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            if (GEshterakTypeID == new Guid()) sqlCmd.Parameters.AddWithValue("@GEshterakTypeID", DBNull.Value);
            else sqlCmd.Parameters.AddWithValue("@GEshterakTypeID", GEshterakTypeID);
            if (GRouteID == new Guid()) sqlCmd.Parameters.AddWithValue("@GRouteID", DBNull.Value);
            else sqlCmd.Parameters.AddWithValue("@GRouteID", GRouteID);
            if (GAreaGeoghrafiID == new Guid()) sqlCmd.Parameters.AddWithValue("@GAreaGeoghrafiID", DBNull.Value);
            else sqlCmd.Parameters.AddWithValue("@GAreaGeoghrafiID", GAreaGeoghrafiID);
            
            // ExecuteScalar yields the selected uniqueidentifier, which is turned into a string
            // and parsed back into a Guid. The connection is handed to CloseConnection only after
            // this value has been read.
            Guid Result = new Guid(sqlCmd.ExecuteScalar().ToString());
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return Result;
        }

        /// <summary>
        /// Returns the customer with this id, or null when none matches. Status filters on the
        /// view's Status column, and "3" switches the filter off because the second OR term becomes
        /// true. With the default "1", a customer whose Status is anything else is not returned.
        /// </summary>
        public static TblCustomerModel Select(Guid GcustomerID, string Status = "1", SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "SELECT * FROM View_Customer WHERE GCustomerID = @GCustomerID AND (Status = @Status OR @Status = '3')";
            sqlCmd.Parameters.AddWithValue("@GCustomerID", GcustomerID);
            sqlCmd.Parameters.AddWithValue("@Status", Status);
            // The reader is closed before CloseConnection, and every reading method in this class
            // keeps that order.
            IDataReader dataReader = sqlCmd.ExecuteReader();
            TblCustomerModel Result = null;
            if (dataReader.Read())
                Result = ConvertDataRowToObject(dataReader);

            dataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return Result;
        }

        /// <summary>
        /// Lists the customers whose sub-detail is in the set that fun_SubDetailGroup returns for
        /// GuCode, along with visitor name and the four extra address columns. A custTypeCode of 3
        /// keeps every CustTypeCode. Visitors and addresses are joined with LEFT OUTER JOIN, so a
        /// customer without them still appears with empty values. A customer with several visitor
        /// or address rows appears once per combination.
        /// </summary>
        public static List<TblCustomerModel> SelectAllByCustTypeCode(Guid GuCode, byte custTypeCode, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The batch first stores each customer's visitor names in #VIS and the distinct
            // sub-detail ids in #Sdtl. The final SELECT then joins both to View_Customer, and its
            // rows are the ones the reader sees.
            sqlCmd.CommandText = @"SELECT [GCustomerID], VizitorName AS VisitorName INTO #VIS
FROM VisitorToCustomer INNER JOIN View_AllVisitors ON VisitorToCustomer.GVisitorID = View_AllVisitors.GVisitorID

SELECT DISTINCT GSubDetailID INTO #Sdtl FROM dbo.fun_SubDetailGroup(@GuCode)
SELECT Vc.*, VisitorName, CSA.Address1, CSA.Address2, CSA.Address3, CSA.Address4
FROM View_Customer AS Vc INNER JOIN #Sdtl AS Sdtl ON Vc.GSubDetailID = Sdtl.GSubDetailID LEFT OUTER JOIN 
	dbo.CustomerAddress AS CSA ON Vc.GCustomerID = CSA.GCustomerID LEFT OUTER JOIN
	#VIS ON Vc.GCustomerID = #VIS.GCustomerID
WHERE (CustTypeCode = @CustTypeCode Or @CustTypeCode = 3)";

            sqlCmd.Parameters.AddWithValue("@CustTypeCode", custTypeCode);
            sqlCmd.Parameters.AddWithValue("@GuCode", GuCode);
            IDataReader dataReader = sqlCmd.ExecuteReader();
            List<TblCustomerModel> Result = new List<TblCustomerModel>();
            while (dataReader.Read())
            {
                TblCustomerModel Customer = ConvertDataRowToObject(dataReader);
                // These columns are outside ConvertDataRowToObject, so they are read after it. The
                // view's Address stays in Address, and CustomerAddress's Address1 to Address4 fill
                // Address2 to Address5.
                Customer.VisitorName = dataReader["VisitorName"].ToString();
                Customer.Address2 = dataReader["Address1"].ToString();
                Customer.Address3 = dataReader["Address2"].ToString();
                Customer.Address4 = dataReader["Address3"].ToString();
                Customer.Address5 = dataReader["Address4"].ToString();
                Result.Add(Customer);
            }
            dataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return Result;
        }

        /// <summary>
        /// Returns the first View_Customer row for this sub-detail, or null. The query has no ORDER
        /// BY, so when several customers share the sub-detail, the one returned is not defined;
        /// SelectAllBySubDetailID returns all of them.
        /// </summary>
        public static TblCustomerModel SelectByGSubDetailID(Guid GSubDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            string cmdText = "SELECT * FROM View_Customer WHERE (GSubDetailID = @GSubDetailID)";
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = cmdText;

            sqlCmd.Parameters.AddWithValue("@GSubDetailID", GSubDetailID);
            IDataReader dataReader = sqlCmd.ExecuteReader();
            TblCustomerModel Result = null;
            if (dataReader.Read())
                Result = ConvertDataRowToObject(dataReader);
            dataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return Result;
        }

        /// <summary>
        /// Lists customers in the GuCode sub-detail group, filtered by Status with "3" meaning any
        /// status. CType picks the query: 1 keeps only positive balances for FinancialYear, 2 only
        /// negative ones, and any other value runs the plain query. Every returned Debit is then
        /// replaced by the absolute balance.
        /// </summary>
        public static List<TblCustomerModel> SelectAll(Guid GuCode, string Status = "3", int CType = 0, int FinancialYear = 0, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The plain query returns SumRem as the literal 0, so each customer's Debit ends up 0.
            string query = "SELECT Vc.*, 0 AS SumRem FROM View_Customer AS Vc INNER JOIN dbo.fun_SubDetailGroup(@GuCode) AS Sdtl ON Vc.GSubDetailID = Sdtl.GSubDetailID AND (Vc.Status = @Status OR @Status = '3')";

            // Sums Debit minus Credit per combination of the three sub-detail columns over
            // tblSanadrad lines whose tblSanad has the given FinancialYear. It skips accounts
            // listed in any of the three tblOrganDesc columns. A customer joins a sum when any of
            // the three columns equals its GSubDetailID, so one customer can appear once per
            // matching sum. For example, debits of 800 and credits of 500 give 300, which passes
            // SumRem > 0.
            if (CType == 1)
                query = @"SELECT SUM(Debit - Credit) AS SumRem, GSubDetailID, GSubDetailID5, GSubDetailID6 INTO #Snd
FROM tblSanad Sn INNER JOIN tblSanadrad Snr ON Sn.GSanadID = Snr.GSanadID
WHERE Sn.FinancialYear = @FinancialYear
	AND Snr.GAccID NOT IN (SELECT GEntezamAccID FROM tblOrganDesc UNION ALL
						SELECT GBenefitAccID FROM tblOrganDesc UNION ALL
						SELECT GResponseAccID FROM tblOrganDesc)
GROUP BY GSubDetailID, GSubDetailID5, GSubDetailID6

SELECT Vc.* INTO #Customer
FROM View_Customer AS Vc INNER JOIN 
	dbo.fun_SubDetailGroup(@GuCode) AS Sdtl ON Vc.GSubDetailID = Sdtl.GSubDetailID AND (Vc.Status = @Status OR @Status = '3')

DECLARE @NG uniqueidentifier = '00000000-0000-0000-0000-000000000000'
SELECT #Customer.*, CR.SumRem
FROM #Customer LEFT OUTER JOIN 
	(SELECT GSubDetailID, GSubDetailID5, GSubDetailID6, SumRem FROM #Snd) AS CR ON
		 ISNULL(CR.GSubDetailID, @NG) = #Customer.GSubDetailID OR ISNULL(CR.GSubDetailID5, @NG) = #Customer.GSubDetailID OR ISNULL(CR.GSubDetailID6, @NG) = #Customer.GSubDetailID
WHERE SumRem > 0

DROP TABLE #Snd
DROP TABLE #Customer";

            // Same batch as CType 1, but it keeps debtors with the opposite sign. For example,
            // debits of 500 and credits of 800 give -300, which passes SumRem < 0 and becomes a
            // Debit of 300.
            if (CType == 2)
                query = @"SELECT SUM(Debit - Credit) AS SumRem, GSubDetailID, GSubDetailID5, GSubDetailID6 INTO #Snd
FROM tblSanad Sn INNER JOIN tblSanadrad Snr ON Sn.GSanadID = Snr.GSanadID
WHERE Sn.FinancialYear = @FinancialYear
	AND Snr.GAccID NOT IN (SELECT GEntezamAccID FROM tblOrganDesc UNION ALL
						SELECT GBenefitAccID FROM tblOrganDesc UNION ALL
						SELECT GResponseAccID FROM tblOrganDesc)
GROUP BY GSubDetailID, GSubDetailID5, GSubDetailID6

SELECT Vc.* INTO #Customer
FROM View_Customer AS Vc INNER JOIN 
	dbo.fun_SubDetailGroup(@GuCode) AS Sdtl ON Vc.GSubDetailID = Sdtl.GSubDetailID AND (Vc.Status = @Status OR @Status = '3')

DECLARE @NG uniqueidentifier = '00000000-0000-0000-0000-000000000000'
SELECT #Customer.*, CR.SumRem
FROM #Customer LEFT OUTER JOIN 
	(SELECT GSubDetailID, GSubDetailID5, GSubDetailID6, SumRem FROM #Snd) AS CR ON
		 ISNULL(CR.GSubDetailID, @NG) = #Customer.GSubDetailID OR ISNULL(CR.GSubDetailID5, @NG) = #Customer.GSubDetailID OR ISNULL(CR.GSubDetailID6, @NG) = #Customer.GSubDetailID
WHERE SumRem < 0

DROP TABLE #Snd
DROP TABLE #Customer";

            sqlCmd.CommandText = query;
            // All three parameters are added whatever the CType. The plain query does not
            // reference @FinancialYear, and the unreferenced parameter does not stop it from
            // running.
            sqlCmd.Parameters.AddWithValue("@GuCode", GuCode);
            sqlCmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlCmd.Parameters.AddWithValue("@Status", Status);
            IDataReader dataReader = sqlCmd.ExecuteReader();
            List<TblCustomerModel> Result = new List<TblCustomerModel>();
            while (dataReader.Read())
            {
                TblCustomerModel Customer = ConvertDataRowToObject(dataReader);
                // Math.Abs folds both signs into a positive Debit, so callers cannot tell a CType
                // 1 row from a CType 2 row by this value.
                Customer.Debit = Math.Abs(decimal.Parse(dataReader["SumRem"].ToString()));
                Result.Add(Customer);
            }
            dataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return Result;
        }

        /// <summary>
        /// Returns page i of 100 customers, numbered by Code, among those whose GCustomerID appears
        /// in SyncLastUpdate with a LastUpdatedDate at or after the given value. A page past the
        /// end comes back as an empty list.
        /// </summary>
        public static List<TblCustomerModel> SelectByPartition(int i, string LastUpdatedDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "SELECT * FROM (\r\n\tSELECT  ROW_NUMBER() OVER (ORDER BY Code) AS RowNumer, *\r\n\tFROM View_Customer\r\n\tWHERE GCustomerID IN (SELECT GOperId FROM SyncLastUpdate WHERE LastUpdatedDate >= @LastUpdatedDate)) AS Customer\r\nWHERE RowNumer BETWEEN @FromCode AND @ToCode";

            // For example, i = 0 gives rows 1 to 100 and i = 3 gives rows 301 to 400.
            sqlCmd.Parameters.AddWithValue("@FromCode", (i * 100 + 1));
            sqlCmd.Parameters.AddWithValue("@ToCode", ((i + 1) * 100));
            sqlCmd.Parameters.AddWithValue("@LastUpdatedDate", LastUpdatedDate);
            IDataReader dataReader = sqlCmd.ExecuteReader();
            List<TblCustomerModel> ListOfResult = new List<TblCustomerModel>();
            while (dataReader.Read())
                ListOfResult.Add(ConvertDataRowToObject(dataReader));
            dataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return ListOfResult;
        }

        /// <summary>
        /// Overwrites the columns in the SET list of the row with GcustomerID. When no row has that
        /// id, nothing changes and no error is raised. GCompanyID is not in the list, so it keeps
        /// its stored value. Parameter defaults match Insert.
        /// </summary>
        public static void Update(Guid GcustomerID, string custNo, string PreName, string custName, string CustomerName, string address, string phone, string phone2, string phone3,
            string mobile, string mobile2, string mobile3, string mobile4, string faxNo, Guid GsubDetailID, string status, byte saleStatus, string eshterakNo, decimal credit, decimal Debit,
            string companyName, string economNo, string registNo, string postCode, Guid GprovinceID, Guid GcityID, string email, string webSite, string custDesc, string cityTelCode,
            decimal creditChkd, string semat, int userCount, byte callStatus, byte ranking, bool callWithEmailSend, bool callWithTel, bool callWithFax, bool callWithLetter,
            Guid GcrmIndustryID, byte custTypeCode, string createdBy, string createdDate, string lastUpdatedBy, string lastUpdatedDate, Guid GknowModeID, Guid GCampainID,
            string uID, string NationalID, Guid GEshterakTypeID, Guid GRouteID, Guid GAreaGeoghrafiID, string BirthDate = "", int VisitPriod = 0, string CardNo = "",
            byte CustomerTypeCode = 2, byte CustomerTaxType = 4, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The SET list forces SentStatusCode to NULL. Every update therefore puts the customer
            // back into the set that SelectAllForTransfer returns.
            string cmdText = "UPDATE [tblCustomer] SET\r\n\t[CustNo] = @CustNo, [PreName] = @PreName, [CustName] = @CustName, [CustomerName] = @CustomerName, [Address] = @Address, [Phone] = @Phone, [Phone2] = @Phone2, \r\n    [Phone3] = @Phone3, [Mobile] = @Mobile, [Mobile2] = @Mobile2, [Mobile3] = @Mobile3, [Mobile4] = @Mobile4, [FaxNo] = @FaxNo, [GSubDetailID] = @GSubDetailID, \r\n    [Status] = @Status, [SaleStatus] = @SaleStatus, [EshterakNo] = @EshterakNo, [Credit] = @Credit, [Debit] = @Debit, [RegistNo] = @RegistNo, \r\n    [CompanyName] = @CompanyName, [EconomNo] = @EconomNo, [PostCode] = @PostCode, [GProvinceID] = @GProvinceID, [GCityID] = @GCityID, [Email] = @Email, \r\n    [WebSite] = @WebSite, [CustDesc] = @CustDesc, [CityTelCode] = @CityTelCode, SentStatusCode = NULL, [CreditChkd] = @CreditChkd, [UserCount] = @UserCount, \r\n    [CallStatus] = @CallStatus, [Ranking] = @Ranking, VisitPriod = @VisitPriod, [CallWithEmailSend] = @CallWithEmailSend, [CallWithTel] = @CallWithTel, \r\n    [CallWithFax] = @CallWithFax, [CallWithLetter] = @CallWithLetter, [GCrmIndustryID] = @GCrmIndustryID, [Semat] = @Semat, [CustTypeCode] = @CustTypeCode, \r\n    [CreatedBy] = @CreatedBy, [CreatedDate] = @CreatedDate, [LastUpdatedBy] = @LastUpdatedBy, [LastUpdatedDate] = @LastUpdatedDate, [GKnowModeID] = @GKnowModeID, \r\n    GEshterakTypeID = @GEshterakTypeID, [GCampainID] = @GCampainID, uID = @uID, NationalID = @nationalID, GRouteID = @GRouteID, [GAreaGeoghrafiID] = @GAreaGeoghrafiID, \r\n    BirthDate = @BirthDate, CardNo = @CardNo, CustomerTypeCode = @CustomerTypeCode, CustomerTaxType = @CustomerTaxType\r\nWHERE [GCustomerID] = @GCustomerID";

            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = cmdText;


            sqlCmd.Parameters.AddWithValue("@GCustomerID", GcustomerID);
            sqlCmd.Parameters.AddWithValue("@CustNo", custNo);
            sqlCmd.Parameters.AddWithValue("@PreName", PreName);
            sqlCmd.Parameters.AddWithValue("@CustName", custName);
            sqlCmd.Parameters.AddWithValue("@Address", address);
            // The same null-to-empty rule as Insert applies to CustomerName and the extra phone
            // and mobile fields.
            sqlCmd.Parameters.AddWithValue("@CustomerName", (CustomerName == null) ? "" : CustomerName);
            sqlCmd.Parameters.AddWithValue("@Phone", phone);
            sqlCmd.Parameters.AddWithValue("@Phone2", (phone2 == null) ? "" : phone2);
            sqlCmd.Parameters.AddWithValue("@Phone3", (phone3 == null) ? "" : phone3);
            sqlCmd.Parameters.AddWithValue("@Mobile", mobile);
            sqlCmd.Parameters.AddWithValue("@Mobile2", (mobile2 == null) ? "" : mobile2);
            sqlCmd.Parameters.AddWithValue("@Mobile3", (mobile3 == null) ? "" : mobile3);
            sqlCmd.Parameters.AddWithValue("@Mobile4", (mobile4 == null) ? "" : mobile4);
            sqlCmd.Parameters.AddWithValue("@FaxNo", faxNo);
            // As in Insert, an empty Guid becomes NULL for the sub-detail, industry, subscription
            // type, route and area ids. The other Guids are bound as given.
            if (GsubDetailID == new Guid()) sqlCmd.Parameters.AddWithValue("@GSubDetailID", DBNull.Value);
            else sqlCmd.Parameters.AddWithValue("@GSubDetailID", GsubDetailID);
            if (BirthDate == "") sqlCmd.Parameters.AddWithValue("@BirthDate", DBNull.Value);
            else sqlCmd.Parameters.AddWithValue("@BirthDate", BirthDate);
            sqlCmd.Parameters.AddWithValue("@CustomerTypeCode", CustomerTypeCode);
            sqlCmd.Parameters.AddWithValue("@CustomerTaxType", CustomerTaxType);
            // Only "" becomes NULL here, so a null CardNo is bound as it is.
            if(CardNo == "") sqlCmd.Parameters.AddWithValue("@CardNo", DBNull.Value);
            else sqlCmd.Parameters.AddWithValue("@CardNo", CardNo);
            sqlCmd.Parameters.AddWithValue("@Status", status);
            sqlCmd.Parameters.AddWithValue("@SaleStatus", saleStatus);
            sqlCmd.Parameters.AddWithValue("@EshterakNo", eshterakNo);
            sqlCmd.Parameters.AddWithValue("@Credit", credit);
            sqlCmd.Parameters.AddWithValue("@Debit", Debit);
            sqlCmd.Parameters.AddWithValue("@CompanyName", companyName);
            sqlCmd.Parameters.AddWithValue("@EconomNo", economNo);
            sqlCmd.Parameters.AddWithValue("@RegistNo", registNo);
            sqlCmd.Parameters.AddWithValue("@PostCode", postCode);
            sqlCmd.Parameters.AddWithValue("@GProvinceID", GprovinceID);
            sqlCmd.Parameters.AddWithValue("@GCityID", GcityID);
            sqlCmd.Parameters.AddWithValue("@Email", email);
            sqlCmd.Parameters.AddWithValue("@WebSite", webSite);
            sqlCmd.Parameters.AddWithValue("@CustDesc", custDesc);
            sqlCmd.Parameters.AddWithValue("@CityTelCode", cityTelCode);
            sqlCmd.Parameters.AddWithValue("@CreditChkd", creditChkd);
            sqlCmd.Parameters.AddWithValue("@Semat", semat);
            sqlCmd.Parameters.AddWithValue("@UserCount", userCount);
            sqlCmd.Parameters.AddWithValue("@CallStatus", callStatus);
            sqlCmd.Parameters.AddWithValue("@Ranking", ranking);
            sqlCmd.Parameters.AddWithValue("@CallWithEmailSend", callWithEmailSend);
            sqlCmd.Parameters.AddWithValue("@CallWithTel", callWithTel);
            sqlCmd.Parameters.AddWithValue("@CallWithFax", callWithFax);
            sqlCmd.Parameters.AddWithValue("@CallWithLetter", callWithLetter);
            if (GcrmIndustryID == new Guid()) sqlCmd.Parameters.AddWithValue("@GCrmIndustryID", DBNull.Value);
            else sqlCmd.Parameters.AddWithValue("@GCrmIndustryID", GcrmIndustryID);
            sqlCmd.Parameters.AddWithValue("@CustTypeCode", custTypeCode);
            sqlCmd.Parameters.AddWithValue("@CreatedBy", createdBy);
            sqlCmd.Parameters.AddWithValue("@CreatedDate", createdDate);
            sqlCmd.Parameters.AddWithValue("@LastUpdatedBy", lastUpdatedBy);
            sqlCmd.Parameters.AddWithValue("@LastUpdatedDate", lastUpdatedDate);
            sqlCmd.Parameters.AddWithValue("@GknowModeID", GknowModeID);
            sqlCmd.Parameters.AddWithValue("@GCampainID", GCampainID);
            sqlCmd.Parameters.AddWithValue("@VisitPriod", VisitPriod);
            sqlCmd.Parameters.AddWithValue("@uID", uID);
            sqlCmd.Parameters.AddWithValue("@NationalID", NationalID);
            if (GEshterakTypeID == new Guid()) sqlCmd.Parameters.AddWithValue("@GEshterakTypeID", DBNull.Value);
            else sqlCmd.Parameters.AddWithValue("@GEshterakTypeID", GEshterakTypeID);
            if (GRouteID == new Guid()) sqlCmd.Parameters.AddWithValue("@GRouteID", DBNull.Value);
            else sqlCmd.Parameters.AddWithValue("@GRouteID", GRouteID);
            if (GAreaGeoghrafiID == new Guid()) sqlCmd.Parameters.AddWithValue("@GAreaGeoghrafiID", DBNull.Value);
            else sqlCmd.Parameters.AddWithValue("@GAreaGeoghrafiID", GAreaGeoghrafiID);
            // The count of affected rows that ExecuteNonQuery returns is discarded.
            sqlCmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }

        /// <summary>
        /// Runs the stored procedure dbo.usp_NewCustomerToClub for one customer id. What it changes
        /// is defined in the database.
        /// </summary>
        public static void NewCustomerToClub(Guid GcustomerID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "dbo.usp_NewCustomerToClub";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@GCustomerID", GcustomerID);
            sqlCmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }

        /// <summary>
        /// Writes GuCode into DeletedBy and the current date, converted by AHelper.ToShamsi, into
        /// DeletedDate, and then deletes the row, all in one batch. The row therefore carries both
        /// values at the moment it is deleted. An unknown id changes nothing.
        /// </summary>
        public static void Delete(Guid GcustomerID, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string cmdText = "UPDATE tblCustomer SET DeletedBy = @GuCode, DeletedDate = @DeletedDate WHERE GCustomerID = @GCustomerID\r\nDELETE FROM tblCustomer WHERE GCustomerID = @GCustomerID";
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = cmdText;
            sqlCmd.Parameters.AddWithValue("@GCustomerID", GcustomerID);
            sqlCmd.Parameters.AddWithValue("@GuCode", GuCode);
            // DateTime.Now is the local time of the machine running this code, not of the database
            // server.
            sqlCmd.Parameters.AddWithValue("@DeletedDate", AHelper.ToShamsi(DateTime.Now));
            sqlCmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }

        /// <summary>
        /// Runs the stored procedure usp_tblCustomerDeleteBySubDetailID for one sub-detail id.
        /// Which rows it removes is defined in the database.
        /// </summary>
        public static void DeleteBySubDetailID(Guid GsubDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_tblCustomerDeleteBySubDetailID";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@GSubDetailID", GsubDetailID);
            sqlCmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }

        /// <summary>
        /// Proposes the next customer number as the highest numeric CustNo plus one, padded to at
        /// least four digits. For example, a highest value of 57 gives "0058", and an empty table
        /// gives "0001". Every CustNo must convert to BIGINT, or the query fails.
        /// </summary>
        public static string SelectNewCode(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "SELECT ISNULL(MAX(CAST(CustNo AS BIGINT)), 0) + 1 FROM tblCustomer";
            // PadLeft only widens, so 12346 stays "12346".
            string code = sqlCmd.ExecuteScalar().ToString().PadLeft(4, '0');
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return code;
        }

        /// <summary>
        /// Returns every View_Customer row for the sub-detail, as an empty list when there is none.
        /// </summary>
        public static List<TblCustomerModel> SelectAllBySubDetailID(Guid GsubDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            string cmdText = "SELECT * FROM View_Customer WHERE GSubDetailID = @GSubDetailID";
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = cmdText;
            List<TblCustomerModel> Result = new List<TblCustomerModel>();
            sqlCmd.Parameters.AddWithValue("@GSubDetailID", GsubDetailID);
            IDataReader dataReader = sqlCmd.ExecuteReader();
            while (dataReader.Read())
                Result.Add(ConvertDataRowToObject(dataReader));
            dataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return Result;
        }

        /// <summary>
        /// Runs the same query as SelectAllBySubDetailID but returns the DataSet built by
        /// DpaConnectionManager.ExecuteDataset. Its columns are the raw view columns, without the
        /// renaming done by ConvertDataRowToObject.
        /// </summary>
        public static DataSet SelectDataSetByGSubDetailID(Guid GsubDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "SELECT * FROM View_Customer WHERE GSubDetailID = @GSubDetailID";
            sqlCmd.Parameters.AddWithValue("@GSubDetailID", GsubDetailID);
            DataSet Result = DpaConnectionManager.ExecuteDataset(sqlCmd);
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return Result;
        }

        /// <summary>
        /// Proposes the next EshterakNo from the largest four-character prefix in tblCustomer plus
        /// one, with ".00" appended. For example, a highest prefix "0041" gives "0042.00", and an
        /// empty table gives "0001.00". The returned model has only EshterakNo set.
        /// </summary>
        public static TblCustomerModel SelectNextCustomer(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // MAX works on text here, so prefixes compare as strings. Equal-width values such as
            // "0099" and "0100" order by number, but unpadded values do not.
            string cmdText = "SELECT ISNULL(MAX(SUBSTRING(EshterakNo,1,4)),'0') AS EshterakNo FROM tblCustomer ";

            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = cmdText;
            TblCustomerModel Result = new TblCustomerModel();
            IDataReader dataReader = sqlCmd.ExecuteReader();
            if (dataReader.Read())
            {
                string EshterakNo = dataReader["EshterakNo"].ToString();
                int yt = 0;
                // When the prefix is not an integer, TryParse fails and the text read is kept and
                // still receives the suffix.
                bool converted = int.TryParse(EshterakNo, out yt);
                if (converted)
                {
                    EshterakNo = (yt + 1).ToString().PadLeft(4, '0');
                }
                Result.EshterakNo = EshterakNo + ".00";
            }

            dataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return Result;
        }

        /// <summary>
        /// Returns true when a customer other than GCustID already uses CustNo. When editing, pass
        /// the customer's own id so that its own row is not counted. For a new customer, an id that
        /// is in no row lets every match count.
        /// </summary>
        public static bool TekrarCustomerCode(Guid GCustID, string CustNo, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            bool Result = false;
            string cmdText = "SELECT * FROM tblCustomer WHERE GCustomerID <> @GCustID AND CustNo = @CustNo";
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = cmdText;
            sqlCmd.Parameters.AddWithValue("@GCustID", GCustID);
            sqlCmd.Parameters.AddWithValue("@CustNo", CustNo);
            IDataReader dataReader = sqlCmd.ExecuteReader();
            if (dataReader.Read())
                Result = true;
            dataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return Result;
        }

        /// <summary>
        /// Returns true when a customer other than GCustID already has this NationalId. It follows
        /// the same exclusion rule as TekrarCustomerCode and returns a bool, not a customer.
        /// </summary>
        public static bool SelectByNationalId(Guid GCustID, string NationalId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string cmdText = "SELECT * FROM tblCustomer WHERE GCustomerID <> @GCustID AND NationalId = @NationalId";
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = cmdText;
            sqlCmd.Parameters.AddWithValue("@GCustID", GCustID);
            sqlCmd.Parameters.AddWithValue("@NationalId", NationalId);
            bool Result = false;
            IDataReader dataReader = sqlCmd.ExecuteReader();
            if (dataReader.Read())
                Result = true;
            dataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return Result;
        }
        /// <summary>
        /// Returns true when a customer other than GCustID already has this EconomNo, with the same
        /// exclusion rule as TekrarCustomerCode.
        /// </summary>
        public static bool SelectByEconomNo(Guid GCustID, string EconomNo, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string cmdText = "SELECT * FROM tblCustomer WHERE GCustomerID <> @GCustID AND EconomNo = @EconomNo";
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = cmdText;
            sqlCmd.Parameters.AddWithValue("@GCustID", GCustID);
            sqlCmd.Parameters.AddWithValue("@EconomNo", EconomNo);
            bool Result = false;
            IDataReader dataReader = sqlCmd.ExecuteReader();
            if (dataReader.Read())
                Result = true;
            dataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return Result;
        }

        /// <summary>
        /// Finds the next free number within the DetailGroup's code range. Customer numbers and
        /// sub-detail codes both count as used. The result is padded to the length of
        /// MaxSubDetailCode, or is "" when the range is full or the read fails.
        /// </summary>
        public static string MaxCustomerNo(DetailGroupModel DetailGroup, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            string Result = string.Empty;
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The UNION collects used codes from both tables that fall inside the range. The next
            // code is the highest plus one, or @MinCode when none is used. HAVING without GROUP BY
            // treats the whole set as one group, so the query returns a single row, or no row when
            // the next code would pass @MaxCode.
            sqlCmd.CommandText = @"SELECT ISNULL(MAX(CAST(CustNo AS BIGINT)) + 1, @MinCode) AS CustomerNo
FROM  (SELECT CustNo AS CustNo
        FROM  dbo.tblCustomer
        WHERE CAST(CustNo AS BIGINT) BETWEEN @MinCode AND @MaxCode
        UNION ALL
        SELECT SubDetailCode AS CustNo
        FROM   dbo.tblSubDetailGroup
        WHERE  CAST(SubDetailCode AS BIGINT) BETWEEN @MinCode AND @MaxCode) AS MMM
HAVING ISNULL(MAX(CAST(CustNo AS BIGINT)) + 1, @MinCode) BETWEEN @MinCode AND @MaxCode";

            sqlCmd.Parameters.AddWithValue("@MinCode", DetailGroup.MinSubDetailCode);
            sqlCmd.Parameters.AddWithValue("@MaxCode", DetailGroup.MaxSubDetailCode);
            IDataReader dataReader = sqlCmd.ExecuteReader();
            // Any exception raised while reading is swallowed, and Result stays "". For example,
            // with range 1000 to 1999 and 1005 as the highest used code the result is "1006"; when
            // 1999 is used, no row comes back and the result is "".
            try
            {
                if (dataReader.Read())
                    Result = dataReader["CustomerNo"].ToString().PadLeft(DetailGroup.MaxSubDetailCode.Length, '0');
            }
            catch { }
            dataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return Result;
        }
        /// <summary>
        /// Takes every EshterakNo with its dots removed as a number and returns the largest plus
        /// one, padded to six digits. For example, "0042.00" reads as 4200 and gives "004201", and
        /// an empty table gives "000001". On an error while reading, the result is "".
        /// </summary>
        public static string GetNextEshterakNo(SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            string Result = string.Empty;
            string cmdText = "SELECT ISNULL(MAX(CAST(REPLACE(EshterakNo, '.', '') AS BIGINT)), 0) + 1 AS EshterakNo FROM dbo.tblCustomer";
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = cmdText;
            IDataReader dataReader = sqlCmd.ExecuteReader();

            try
            {
                if (dataReader.Read())
                    Result = dataReader["EshterakNo"].ToString().PadLeft(6, '0');
            }
            catch { }
            dataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return Result;
        }
        /// <summary>
        /// Computes the same next four-character EshterakNo as the parameterless overload but
        /// without the ".00" suffix. For example, a highest prefix "0041" gives "0042".
        /// </summary>
        public static TblCustomerModel SelectNextCustomer(string lead, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string cmdText = "SELECT ISNULL(MAX(SUBSTRING(EshterakNo,1,4)),'0') AS EshterakNo FROM tblCustomer ";
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = cmdText;
            TblCustomerModel Result = new TblCustomerModel();
            IDataReader dataReader = sqlCmd.ExecuteReader();
            if (dataReader.Read())
            {
                string EshterakNo = dataReader["EshterakNo"].ToString();
                int yt = 0;
                bool converted = int.TryParse(EshterakNo, out yt);
                if (converted)
                {
                    EshterakNo = (yt + 1).ToString().PadLeft(4, '0');
                }
                Result.EshterakNo = EshterakNo;
            }

            dataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return Result;
        }
        #region کنترل حذف موجودیت
        /// <summary>
        /// Returns false when table tname has at least one row whose column fname equals fval, and
        /// true otherwise. Both names are trimmed and written into the SQL text, while the value
        /// goes through a parameter. A null fval is sent as NULL, which an = comparison does not
        /// match, so the result is true.
        /// </summary>
        public static bool recordCanDelete(string tname, string fname, string fval, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            bool result = true;
            SqlCommand sqlCmd2 = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd2.CommandText = "SELECT TOP 1 1 FROM " + tname.Trim() + " WHERE " + fname.Trim() + " = @field";
            sqlCmd2.Parameters.AddWithValue("@field", (object)fval ?? DBNull.Value);
            object obj = sqlCmd2.ExecuteScalar();
            // ExecuteScalar returns null when no row matches and the selected 1 when one does.
            if (obj != null && int.Parse(obj.ToString()) == 1)
                result = false;

            DpaConnectionManager.CloseConnection(sqlCmd2.Connection, sqlTran);
            return result;
        }
        #endregion

        /// <summary>
        /// Lists the customers of detail GDetailID with visitor name and extra address columns.
        /// With an empty GuCode it joins every tblSubDetailGroup row; otherwise it limits
        /// sub-details to the #Sdtl table. Rows repeat per visitor or address combination, as in
        /// SelectAllByCustTypeCode.
        /// </summary>
        public static List<TblCustomerModel> SelectAllWithSubDetail(Guid GDetailID, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = @"SELECT [GCustomerID], VizitorName AS VisitorName INTO #VIS
FROM VisitorToCustomer INNER JOIN View_AllVisitors ON VisitorToCustomer.GVisitorID = View_AllVisitors.GVisitorID

SELECT Vc.*, VisitorName, CSA.Address1, CSA.Address2, CSA.Address3, CSA.Address4
FROM View_Customer AS Vc INNER JOIN 
	dbo.tblSubDetailGroup AS Sdtl ON Vc.GSubDetailId = Sdtl.GSubDetailId LEFT OUTER JOIN 
	dbo.CustomerAddress AS CSA ON Vc.GCustomerID = CSA.GCustomerID LEFT OUTER JOIN
	#VIS ON Vc.GCustomerID = #VIS.GCustomerID
WHERE Vc.GDetailID = @GDetailID";

            if (GuCode != new Guid())
            {
                // The text prepended from AHelper.SdtlCond must leave a #Sdtl table with a
                // GSubDetailId column, because the query below joins it. @GuCode is added only in
                // this branch for that text to use.
                sqlCmd.CommandText = AHelper.SdtlCond + @"
SELECT [GCustomerID], VizitorName AS VisitorName INTO #VIS
FROM VisitorToCustomer INNER JOIN View_AllVisitors ON VisitorToCustomer.GVisitorID = View_AllVisitors.GVisitorID

SELECT Vc.*, VisitorName, CSA.Address1, CSA.Address2, CSA.Address3, CSA.Address4
FROM View_Customer AS Vc INNER JOIN #Sdtl AS Sdtl ON Vc.GSubDetailId = Sdtl.GSubDetailId LEFT OUTER JOIN 
	dbo.CustomerAddress AS CSA ON Vc.GCustomerID = CSA.GCustomerID LEFT OUTER JOIN
	#VIS ON Vc.GCustomerID = #VIS.GCustomerID
WHERE Vc.GDetailID = @GDetailID";
                sqlCmd.Parameters.AddWithValue("@GuCode", GuCode);
            }

            sqlCmd.Parameters.AddWithValue("@GDetailID", GDetailID);
            IDataReader dataReader = sqlCmd.ExecuteReader();
            List<TblCustomerModel> Result = new List<TblCustomerModel>();
            while (dataReader.Read())
            {
                // The extra columns are mapped as in SelectAllByCustTypeCode, with Address1 to
                // Address4 going to Address2 to Address5.
                TblCustomerModel Customer = ConvertDataRowToObject(dataReader);
                Customer.VisitorName = dataReader["VisitorName"].ToString();
                Customer.Address2 = dataReader["Address1"].ToString();
                Customer.Address3 = dataReader["Address2"].ToString();
                Customer.Address4 = dataReader["Address3"].ToString();
                Customer.Address5 = dataReader["Address4"].ToString();
                Result.Add(Customer);
            }
            dataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return Result;
        }
        /// <summary>
        /// Returns true when a name other than that of sub-detail GSubDetailID matches CustomerName
        /// once all spaces are removed. Each sub-detail is compared by its customer's CustName, or
        /// by its own SubDetailName when no customer is linked. For example, "AB C" and "A BC"
        /// match.
        /// </summary>
        public static bool SelectByName(string CustomerName, Guid GSubDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            bool Result = false;
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = @"SELECT ISNULL(tblCustomer.CustName, tblSubDetailGroup.SubDetailName) AS CustomerName FROM tblCustomer RIGHT OUTER JOIN
    tblSubDetailGroup ON tblCustomer.GSubDetailID = tblSubDetailGroup.GSubDetailID
WHERE REPLACE(ISNULL(tblCustomer.CustName, tblSubDetailGroup.SubDetailName), ' ', '') = REPLACE(@CustomerName, ' ', '') 
    AND tblSubDetailGroup.GSubDetailID <> @GSubDetailID";
            sqlCmd.Parameters.AddWithValue("@CustomerName", CustomerName);
            sqlCmd.Parameters.AddWithValue("@GSubDetailID", GSubDetailID);
            IDataReader dataReader = sqlCmd.ExecuteReader();
            if (dataReader.Read())
                Result = true;
            dataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return Result;
        }

        /// <summary>
        /// Returns true when the customer has at least one Customer2Group row.
        /// </summary>
        public static bool SelectCustomerGroupByCustomerID(Guid GCustomerID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            bool Result = false;
            string cmdText = "SELECT Top 1 * From [Customer2Group] WHERE GCustomerID = @GCustomerID";
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCmd.CommandText = cmdText;
            sqlCmd.Parameters.AddWithValue("@GCustomerID", GCustomerID);
            IDataReader dataReader = sqlCmd.ExecuteReader();
            if (dataReader.Read())
                Result = true;
            dataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return Result;
        }


        /// <summary>
        /// Returns true when the customer has a row with the given IsPersonal in any of four master
        /// tables. The UNION ALL returns at most one row per table, so a single successful Read is
        /// enough.
        /// </summary>
        public static bool SelectSaleFactor(Guid GCustomerID, bool IsPersonal, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = @"SELECT Top 1 1 From SaleFactorMaster WHERE GCustomerID = @GCustomerID AND IsPersonal = @IsPersonal
UNION ALL
SELECT Top 1 1 From SaleReturnFactorMaster WHERE GCustomerID = @GCustomerID AND IsPersonal = @IsPersonal
UNION ALL
SELECT Top 1 1 From SaleRequestMaster WHERE GCustomerID = @GCustomerID AND IsPersonal = @IsPersonal
UNION ALL
SELECT Top 1 1 From PreFactorMaster WHERE GCustomerID = @GCustomerID AND IsPersonal = @IsPersonal";
            sqlCmd.Parameters.AddWithValue("@GCustomerID", GCustomerID);
            sqlCmd.Parameters.AddWithValue("@IsPersonal", IsPersonal);
            bool Result = false;
            IDataReader dataReader = sqlCmd.ExecuteReader();
            if (dataReader.Read())
                Result = true;
            dataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return Result;
        }

        /// <summary>
        /// Removes every Customer2Group link of the customer. A customer with no links is not an
        /// error.
        /// </summary>
        public static void DeleteCustomerGroup(Guid GCustomerID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string cmdText = "DELETE FROM Customer2Group WHERE GCustomerID = @GCustomerID";
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = cmdText;
            sqlCmd.Parameters.AddWithValue("@GCustomerID", GCustomerID);
            sqlCmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }

        /// <summary>
        /// Adds one Customer2Group link per call.
        /// </summary>
        public static void InsertCustomerGroup(Guid GCustomerID, Guid GCustomerGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "INSERT INTO Customer2Group (GCustomerID, GCustomerGroupID) VALUES (@GCustomerID, @GCustomerGroupID)";
            sqlCmd.Parameters.AddWithValue("@GCustomerID", GCustomerID);
            sqlCmd.Parameters.AddWithValue("@GCustomerGroupID", GCustomerGroupID);
            sqlCmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }

        /// <summary>
        /// Copies customers into the database at DestinationSqlConnectionString. A GCustomerID that
        /// is not there yet is inserted in full, while one that exists only gets its CustNo and
        /// CustName updated. Values are bound exactly as the model holds them, so empty Guids are
        /// stored as they are and not turned into NULL.
        /// </summary>
        public static void InsertToOtherDB(List<TblCustomerModel> LstCustomer, string DestinationSqlConnectionString)
        {
            string cmdText = @"IF NOT EXISTS (SELECT TOP 1 1 FROM [tblCustomer] WHERE [GCustomerID] = @GCustomerID) 
BEGIN 
	INSERT INTO [tblCustomer] ([CustNo], [CustName], [Address], [Phone], [Mobile], [FaxNo], [Status], [SaleStatus], [EshterakNo], [Credit], [CompanyName], [EconomNo], [RegistNo], [PostCode], [Email],
		   [WebSite], [CustDesc], [CityTelCode], [CreditChkd], [Semat], [UserCount], [CallStatus], [Ranking], [CallWithEmailSend], [CallWithTel], [CallWithFax], [CallWithLetter], 
		   [CustTypeCode], [CreatedBy], [CreatedDate], [LastUpdatedBy], [LastUpdatedDate], [uID], [GCampainID], [GKnowModeID], [GCrmIndustryID], [GProvinceID], [GCityID], [GSubDetailID], 
		   [GCustomerID], [GCompanyID], [NationalID], [GEshterakTypeID], [PreName], [GRouteID], [GAreaGeoghrafiID], [BirthDate], [SentStatusCode], [RegisterDate], [VisitPriod], [CardNo], 
		   [CustomerTypeCode], [CustomerTaxType], [Debit], [CustomerName], [Mobile2], [Mobile3], [Mobile4], [Phone2], [Phone3]) 
    VALUES (@CustNo, @CustName, @Address, @Phone, @Mobile, @FaxNo, @Status, @SaleStatus, @EshterakNo, @Credit, @CompanyName, @EconomNo, @RegistNo, @PostCode, @Email,
		   @WebSite, @CustDesc, @CityTelCode, @CreditChkd, @Semat, @UserCount, @CallStatus, @Ranking, @CallWithEmailSend, @CallWithTel, @CallWithFax, @CallWithLetter, 
		   @CustTypeCode, @CreatedBy, @CreatedDate, @LastUpdatedBy, @LastUpdatedDate, @uID, @GCampainID, @GKnowModeID, @GCrmIndustryID, @GProvinceID, @GCityID, @GSubDetailID, 
		   @GCustomerID, @GCompanyID, @NationalID, @GEshterakTypeID, @PreName, @GRouteID, @GAreaGeoghrafiID, @BirthDate, @SentStatusCode, @RegisterDate, @VisitPriod, @CardNo, 
		   @CustomerTypeCode, @CustomerTaxType, @Debit, @CustomerName, @Mobile2, @Mobile3, @Mobile4, @Phone2, @Phone3)
END
ELSE
BEGIN
	UPDATE [tblCustomer] SET 
		[CustNo] = @CustNo, [CustName] = @CustName
	WHERE [GCustomerID] = @GCustomerID
END";
            // The connection is created here, not through DpaConnectionManager, and no transaction
            // is used. Each row is therefore written on its own, and rows already sent stay
            // written if a later one fails. An empty list just opens and closes the connection.
            SqlConnection sqlCon = new SqlConnection(DestinationSqlConnectionString);
            SqlCommand sqlCmd = sqlCon.CreateCommand();
            sqlCmd.CommandText = cmdText;
            sqlCon.Open();
            foreach (TblCustomerModel Customer in LstCustomer)
            {
                // One command is reused for every customer, so its parameters are cleared before
                // each row is bound again.
                sqlCmd.Parameters.Clear();
                #region parameters
                sqlCmd.Parameters.AddWithValue("@CustNo", Customer.CustNo);
                sqlCmd.Parameters.AddWithValue("@CustName", Customer.CustName);
                sqlCmd.Parameters.AddWithValue("@Address", Customer.Address);
                sqlCmd.Parameters.AddWithValue("@Phone", Customer.Phone);
                sqlCmd.Parameters.AddWithValue("@Mobile", Customer.Mobile);
                sqlCmd.Parameters.AddWithValue("@FaxNo", Customer.FaxNo);
                sqlCmd.Parameters.AddWithValue("@Status", Customer.Status);
                sqlCmd.Parameters.AddWithValue("@SaleStatus", Customer.SaleStatus);
                sqlCmd.Parameters.AddWithValue("@EshterakNo", Customer.EshterakNo);
                sqlCmd.Parameters.AddWithValue("@Credit", Customer.Credit);
                sqlCmd.Parameters.AddWithValue("@CompanyName", Customer.CompanyName);
                sqlCmd.Parameters.AddWithValue("@EconomNo", Customer.EconomNo);
                sqlCmd.Parameters.AddWithValue("@RegistNo", Customer.RegistNo);
                sqlCmd.Parameters.AddWithValue("@PostCode", Customer.PostCode);
                sqlCmd.Parameters.AddWithValue("@Email", Customer.Email);
                sqlCmd.Parameters.AddWithValue("@WebSite", Customer.WebSite);
                sqlCmd.Parameters.AddWithValue("@CustDesc", Customer.CustDesc);
                sqlCmd.Parameters.AddWithValue("@CityTelCode", Customer.CityTelCode);
                sqlCmd.Parameters.AddWithValue("@CreditChkd", Customer.CreditChkd);
                sqlCmd.Parameters.AddWithValue("@Semat", Customer.Semat);
                sqlCmd.Parameters.AddWithValue("@UserCount", Customer.UserCount);
                sqlCmd.Parameters.AddWithValue("@CallStatus", Customer.CallStatus);
                sqlCmd.Parameters.AddWithValue("@Ranking", Customer.Ranking);
                sqlCmd.Parameters.AddWithValue("@CallWithEmailSend", Customer.CallWithEmailSend);
                sqlCmd.Parameters.AddWithValue("@CallWithTel", Customer.CallWithTel);
                sqlCmd.Parameters.AddWithValue("@CallWithFax", Customer.CallWithFax);
                sqlCmd.Parameters.AddWithValue("@CallWithLetter", Customer.CallWithLetter);
                sqlCmd.Parameters.AddWithValue("@CustTypeCode", Customer.CustTypeCode);
                sqlCmd.Parameters.AddWithValue("@CreatedBy", Customer.CreatedBy);
                sqlCmd.Parameters.AddWithValue("@CreatedDate", Customer.CreatedDate);
                sqlCmd.Parameters.AddWithValue("@LastUpdatedBy", Customer.LastUpdatedBy);
                sqlCmd.Parameters.AddWithValue("@LastUpdatedDate", Customer.LastUpdatedDate);
                sqlCmd.Parameters.AddWithValue("@uID", Customer.uID);
                sqlCmd.Parameters.AddWithValue("@GCampainID", Customer.GCampainID);
                sqlCmd.Parameters.AddWithValue("@GKnowModeID", Customer.GKnowModeID);
                sqlCmd.Parameters.AddWithValue("@GCrmIndustryID", Customer.GCrmIndustryID);
                sqlCmd.Parameters.AddWithValue("@GProvinceID", Customer.GProvinceID);
                sqlCmd.Parameters.AddWithValue("@GCityID", Customer.GCityID);
                sqlCmd.Parameters.AddWithValue("@GSubDetailID", Customer.GSubDetailID);
                sqlCmd.Parameters.AddWithValue("@GCustomerID", Customer.GCustomerID);
                sqlCmd.Parameters.AddWithValue("@GCompanyID", Customer.GCompanyID);
                sqlCmd.Parameters.AddWithValue("@NationalID", Customer.NationalID);
                sqlCmd.Parameters.AddWithValue("@GEshterakTypeID", Customer.GEshterakTypeID);
                sqlCmd.Parameters.AddWithValue("@PreName", Customer.PreName);
                sqlCmd.Parameters.AddWithValue("@GRouteID", Customer.GRouteID);
                sqlCmd.Parameters.AddWithValue("@GAreaGeoghrafiID", Customer.GAreaGeoghrafiID);
                sqlCmd.Parameters.AddWithValue("@BirthDate", Customer.BirthDate);
                sqlCmd.Parameters.AddWithValue("@SentStatusCode", Customer.SentStatusCode);
                sqlCmd.Parameters.AddWithValue("@RegisterDate", Customer.RegisterDate);
                sqlCmd.Parameters.AddWithValue("@VisitPriod", Customer.VisitPriod);
                sqlCmd.Parameters.AddWithValue("@CardNo", Customer.CardNo);
                sqlCmd.Parameters.AddWithValue("@CustomerTypeCode", Customer.CustomerTypeCode);
                sqlCmd.Parameters.AddWithValue("@CustomerTaxType", Customer.CustomerTaxType);
                sqlCmd.Parameters.AddWithValue("@Debit", Customer.Debit);
                sqlCmd.Parameters.AddWithValue("@CustomerName", Customer.CustomerName);
                sqlCmd.Parameters.AddWithValue("@Mobile2", Customer.Mobile2);
                sqlCmd.Parameters.AddWithValue("@Mobile3", Customer.Mobile3);
                sqlCmd.Parameters.AddWithValue("@Mobile4", Customer.Mobile4);
                sqlCmd.Parameters.AddWithValue("@Phone2", Customer.Phone2);
                sqlCmd.Parameters.AddWithValue("@Phone3", Customer.Phone3);
                #endregion
                // Runs the IF EXISTS batch once per customer.
                sqlCmd.ExecuteNonQuery();
            }
            sqlCon.Close();
        }

        /// <summary>
        /// Returns the first customer with this number in any of its three phone or four mobile
        /// columns, or null. ISNULL compares a missing number as "", so an empty Mobile matches the
        /// first customer with any blank number. Status "3", the default, means any status.
        /// </summary>
        public static TblCustomerModel SelectByMobile(string Mobile, string Status = "3", SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "SELECT * FROM View_Customer \r\nWHERE (ISNULL(Mobile, '') = @Mobile OR ISNULL(Mobile2, '') = @Mobile OR ISNULL(Mobile3, '') = @Mobile OR ISNULL(Mobile4, '') = @Mobile OR ISNULL(Phone, '') = @Mobile OR ISNULL(Phone2, '') = @Mobile OR ISNULL(Phone3, '') = @Mobile) \r\n\tAND (Status = @Status OR @Status = '3')";
            sqlCmd.Parameters.AddWithValue("@Status", Status);
            sqlCmd.Parameters.AddWithValue("@Mobile", Mobile);
            IDataReader dataReader = sqlCmd.ExecuteReader();
            TblCustomerModel Result = null;
            if (dataReader.Read())
                Result = ConvertDataRowToObject(dataReader);

            dataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return Result;
        }
        /// <summary>
        /// Returns the first customer with this CardNo and matching Status, where "3" means any
        /// status, or null when none matches.
        /// </summary>
        public static TblCustomerModel SelectByCardNo(string CardNo, string Status = "3", SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
           string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "SELECT * FROM View_Customer WHERE CardNo = @CardNo AND (Status = @Status OR @Status = '3')";
            sqlCmd.Parameters.AddWithValue("@Status", Status);
            sqlCmd.Parameters.AddWithValue("@CardNo", CardNo);
            IDataReader dataReader = sqlCmd.ExecuteReader();
            TblCustomerModel Result = null;
            if (dataReader.Read())
                Result = ConvertDataRowToObject(dataReader);

            dataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return Result;
        }
        /// <summary>
        /// Looks up by the view's Code column, which ConvertDataRowToObject reads into CustNo. It
        /// returns the first match with the given Status, where "3" means any status, or null.
        /// </summary>
        public static TblCustomerModel SelectByCustNo(string CustNo, string Status = "3", SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
           string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "SELECT * FROM View_Customer WHERE Code = @Code AND (Status = @Status OR @Status = '3')";
            sqlCmd.Parameters.AddWithValue("@Status", Status);
            sqlCmd.Parameters.AddWithValue("@Code", CustNo);
            IDataReader dataReader = sqlCmd.ExecuteReader();
            TblCustomerModel Result = null;
            if (dataReader.Read())
                Result = ConvertDataRowToObject(dataReader);
            dataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return Result;
        }

        /// <summary>
        /// Deletes every row of the CustomerExcel table.
        /// </summary>
        public static void EmptyCustomerExcel(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "DELETE FROM CustomerExcel";
            sqlCmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }

        /// <summary>
        /// Runs usp_CustomerExcel for GDetailID and returns the affected-row count that
        /// ExecuteNonQuery reports. That count is -1 when the procedure sets NOCOUNT ON.
        /// </summary>
        public static int FillDataFromCustomerExcel(Guid GDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_CustomerExcel";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@GDetailID", GDetailID);
            int Result = sqlCmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return Result;
        }

        /// <summary>
        /// Inserts the customer under its own GCustomerID when that id is not in tblCustomer, and
        /// otherwise updates the existing row. Unlike Insert, the caller supplies the id.
        /// </summary>
        public static void Insert_Update(TblCustomerModel Customer, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The insert branch writes SentStatusCode 4 and the update branch 5. Neither is NULL,
            // so a customer saved here is left out of SelectAllForTransfer until Update or
            // UpdateSentStatus with 0 clears the code. CustomerName, Mobile2 to Mobile4, Phone2
            // and Phone3 are in neither branch: an insert leaves them to the table, and an update
            // keeps their stored values.
            string cmdText = @"IF NOT EXISTS (SELECT TOP 1 1 FROM [tblCustomer] WHERE [GCustomerID] = @GCustomerID) 
BEGIN 
	INSERT INTO [tblCustomer] ([GCustomerID], [CustNo], [CustName], [Address], [Phone], [Mobile], [FaxNo], [GSubDetailID], [Status], 
	[SaleStatus], [EshterakNo], [Credit], [CompanyName], [EconomNo], [RegistNo], [PostCode], [GProvinceID], [GCityID], [Email], 
	[WebSite], [CustDesc], [CityTelCode], [CreditChkd], [Semat], [UserCount], [CallStatus], [Ranking], [CallWithEmailSend], [CallWithTel], 
	[CallWithFax], [CallWithLetter], [GCrmIndustryID], [CustTypeCode], [CreatedBy], [CreatedDate], [LastUpdatedBy], [LastUpdatedDate], 
	[GKnowModeID], [GCampainID], [uID], [NationalID], [GCompanyID], [GEshterakTypeID], [GAreaGeoghrafiID], [GRouteID], [PreName], 
    [BirthDate], [SentStatusCode], [VisitPriod], [CardNo], [CustomerTypeCode], [CustomerTaxType], [Debit]) VALUES (
	@GCustomerID, @CustNo, @CustName, @Address, @Phone, @Mobile, @FaxNo, @GSubDetailID, @Status, @SaleStatus, @EshterakNo, @Credit, @CompanyName,
	@EconomNo, @RegistNo, @PostCode, @GProvinceID, @GCityID, @Email, @WebSite, @CustDesc, @CityTelCode, @CreditChkd, @Semat, @UserCount,
	@CallStatus, @Ranking, @CallWithEmailSend, @CallWithTel, @CallWithFax, @CallWithLetter, @GCrmIndustryID, @CustTypeCode, @CreatedBy,
	@CreatedDate, @LastUpdatedBy, @LastUpdatedDate, @GKnowModeID, @GCampainID, @uID, @NationalID, @GCompanyID, @GEshterakTypeID,
    @GAreaGeoghrafiID, @GRouteID, @PreName, @BirthDate, 4, @VisitPriod, @CardNo, @CustomerTypeCode, @CustomerTaxType, @Debit)
END
ELSE
BEGIN
    UPDATE [tblCustomer] SET
	    [CustNo] = @CustNo, [PreName] = @PreName, [CustName] = @CustName, [Address] = @Address, [Phone] = @Phone, [Mobile] = @Mobile, [FaxNo] = @FaxNo,
	    [GSubDetailID] = @GSubDetailID, [Status] = @Status, [SaleStatus] = @SaleStatus, [EshterakNo] = @EshterakNo, [Credit] = @Credit,
	    [CompanyName] = @CompanyName, [EconomNo] = @EconomNo, [RegistNo] = @RegistNo, [PostCode] = @PostCode, [GProvinceID] = @GProvinceID,
	    [GCityID] = @GCityID, [Email] = @Email, [WebSite] = @WebSite, [CustDesc] = @CustDesc, [CityTelCode] = @CityTelCode, [SentStatusCode] = 5,
	    [CreditChkd] = @CreditChkd, [Semat] = @Semat, [UserCount] = @UserCount, [CallStatus] = @CallStatus, [Ranking] = @Ranking, CardNo = @CardNo,
	    [CallWithEmailSend] = @CallWithEmailSend, [CallWithTel] = @CallWithTel, [CallWithFax] = @CallWithFax, [CallWithLetter] = @CallWithLetter,
	    [GCrmIndustryID] = @GCrmIndustryID, [CustTypeCode] = @CustTypeCode, [CreatedBy] = @CreatedBy, [CreatedDate] = @CreatedDate, [VisitPriod] = @VisitPriod,
	    [LastUpdatedBy] = @LastUpdatedBy, [LastUpdatedDate] = @LastUpdatedDate, [GKnowModeID] = @GKnowModeID, [GEshterakTypeID] = @GEshterakTypeID,
	    [GCampainID] = @GCampainID, [uID] = @uID, [NationalID] = @nationalID, [GRouteID] = @GRouteID, [GAreaGeoghrafiID] = @GAreaGeoghrafiID, 
        [BirthDate] = @BirthDate, [CustomerTypeCode] = @CustomerTypeCode, [CustomerTaxType] = @CustomerTaxType, [Debit] = @Debit
    WHERE [GCustomerID] = @GCustomerID
END";
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = cmdText;
            #region مشخصات مشتری
            sqlCmd.Parameters.AddWithValue("@GCustomerID", Customer.GCustomerID);
            sqlCmd.Parameters.AddWithValue("@CustNo", Customer.CustNo);
            sqlCmd.Parameters.AddWithValue("@PreName", Customer.PreName);
            sqlCmd.Parameters.AddWithValue("@CustName", Customer.CustName);
            sqlCmd.Parameters.AddWithValue("@Address", Customer.Address);
            sqlCmd.Parameters.AddWithValue("@Phone", Customer.Phone);
            sqlCmd.Parameters.AddWithValue("@Mobile", Customer.Mobile);
            sqlCmd.Parameters.AddWithValue("@FaxNo", Customer.FaxNo);
            // As in Insert, an empty Guid becomes NULL for sub-detail, industry, subscription
            // type, route and area, while the other Guids are bound as given.
            if (Customer.GSubDetailID == new Guid()) sqlCmd.Parameters.AddWithValue("@GSubDetailID", DBNull.Value);
            else sqlCmd.Parameters.AddWithValue("@GSubDetailID", Customer.GSubDetailID);
            // Only null becomes NULL for BirthDate and CardNo here, so "" is stored as an empty
            // string.
            if (Customer.BirthDate == null) sqlCmd.Parameters.AddWithValue("@BirthDate", DBNull.Value);
            else sqlCmd.Parameters.AddWithValue("@BirthDate", Customer.BirthDate);
            sqlCmd.Parameters.AddWithValue("@CustomerTypeCode", Customer.CustomerTypeCode);
            sqlCmd.Parameters.AddWithValue("@CustomerTaxType", Customer.CustomerTaxType);
            if (Customer.CardNo == null) sqlCmd.Parameters.AddWithValue("@CardNo", DBNull.Value);
            else sqlCmd.Parameters.AddWithValue("@CardNo", Customer.CardNo);
            sqlCmd.Parameters.AddWithValue("@Status", Customer.Status);
            sqlCmd.Parameters.AddWithValue("@SaleStatus", Customer.SaleStatus);
            sqlCmd.Parameters.AddWithValue("@EshterakNo", Customer.EshterakNo);
            sqlCmd.Parameters.AddWithValue("@Credit", Customer.Credit);
            sqlCmd.Parameters.AddWithValue("@Debit", Customer.Debit);
            sqlCmd.Parameters.AddWithValue("@CompanyName", Customer.CompanyName);
            sqlCmd.Parameters.AddWithValue("@EconomNo", Customer.EconomNo);
            sqlCmd.Parameters.AddWithValue("@RegistNo", Customer.RegistNo);
            sqlCmd.Parameters.AddWithValue("@PostCode", Customer.PostCode);
            sqlCmd.Parameters.AddWithValue("@GProvinceID", Customer.GProvinceID);
            sqlCmd.Parameters.AddWithValue("@GCityID", Customer.GCityID);
            sqlCmd.Parameters.AddWithValue("@Email", Customer.Email);
            sqlCmd.Parameters.AddWithValue("@WebSite", Customer.WebSite);
            sqlCmd.Parameters.AddWithValue("@CustDesc", Customer.CustDesc);
            sqlCmd.Parameters.AddWithValue("@CityTelCode", Customer.CityTelCode);
            sqlCmd.Parameters.AddWithValue("@CreditChkd", Customer.CreditChkd);
            sqlCmd.Parameters.AddWithValue("@Semat", Customer.Semat);
            sqlCmd.Parameters.AddWithValue("@UserCount", Customer.UserCount);
            sqlCmd.Parameters.AddWithValue("@CallStatus", Customer.CallStatus);
            sqlCmd.Parameters.AddWithValue("@Ranking", Customer.Ranking);
            sqlCmd.Parameters.AddWithValue("@CallWithEmailSend", Customer.CallWithEmailSend);
            sqlCmd.Parameters.AddWithValue("@CallWithTel", Customer.CallWithTel);
            sqlCmd.Parameters.AddWithValue("@CallWithFax", Customer.CallWithFax);
            sqlCmd.Parameters.AddWithValue("@CallWithLetter", Customer.CallWithLetter);
            if (Customer.GCrmIndustryID == new Guid()) sqlCmd.Parameters.AddWithValue("@GCrmIndustryID", DBNull.Value);
            else sqlCmd.Parameters.AddWithValue("@GCrmIndustryID", Customer.GCrmIndustryID);
            sqlCmd.Parameters.AddWithValue("@CustTypeCode", Customer.CustTypeCode);
            // The _1 properties are the ones ConvertDataRowToObject fills from the view, so a
            // model read through this class writes back the same creator and updater.
            sqlCmd.Parameters.AddWithValue("@CreatedBy", Customer.CreatedBy_1);
            sqlCmd.Parameters.AddWithValue("@CreatedDate", Customer.CreatedDate);
            sqlCmd.Parameters.AddWithValue("@LastUpdatedBy", Customer.LastUpdatedBy_1);
            sqlCmd.Parameters.AddWithValue("@LastUpdatedDate", Customer.LastUpdatedDate);
            sqlCmd.Parameters.AddWithValue("@GKnowModeID", Customer.GKnowModeID);
            sqlCmd.Parameters.AddWithValue("@GCampainID", Customer.GCampainID);
            sqlCmd.Parameters.AddWithValue("@uID", Customer.uID);
            sqlCmd.Parameters.AddWithValue("@NationalID", Customer.NationalID);
            sqlCmd.Parameters.AddWithValue("@GCompanyID", Customer.GCompanyID);
            if (Customer.GEshterakTypeID == new Guid()) sqlCmd.Parameters.AddWithValue("@GEshterakTypeID", DBNull.Value);
            else sqlCmd.Parameters.AddWithValue("@GEshterakTypeID", Customer.GEshterakTypeID);
            if (Customer.GRouteID == new Guid()) sqlCmd.Parameters.AddWithValue("@GRouteID", DBNull.Value);
            else sqlCmd.Parameters.AddWithValue("@GRouteID", Customer.GRouteID);
            if (Customer.GAreaGeoghrafiID == new Guid()) sqlCmd.Parameters.AddWithValue("@GAreaGeoghrafiID", DBNull.Value);
            else sqlCmd.Parameters.AddWithValue("@GAreaGeoghrafiID", Customer.GAreaGeoghrafiID);
            sqlCmd.Parameters.AddWithValue("@VisitPriod", Customer.VisitPriod);
            #endregion
            sqlCmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }

        /// <summary>
        /// Returns customers whose SentStatusCode is NULL, meaning rows never given a code or reset
        /// by Update or UpdateSentStatus. Customer2Branch is left-joined, so a customer appears
        /// once per branch, or once with GBranchID at its default when it has no branch.
        /// </summary>
        public static List<TblCustomerModel> SelectAllForTransfer(SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = @"SELECT View_Customer.*, GBranchID FROM dbo.View_Customer LEFT OUTER JOIN
                         dbo.Customer2Branch ON dbo.View_Customer.GCustomerID = dbo.Customer2Branch.GCustomerID  
                        WHERE SentStatusCode IS NULL";

            IDataReader dataReader = sqlCmd.ExecuteReader();
            List<TblCustomerModel> ListOfResult = new List<TblCustomerModel>();
            while (dataReader.Read())
            {
                TblCustomerModel Obj = ConvertDataRowToObject(dataReader);
                // GBranchID comes from the join and is set only when present.
                if (dataReader["GBranchID"] != DBNull.Value) Obj.GBranchID = new Guid(dataReader["GBranchID"].ToString());
                if (dataReader["GDetailID"] != DBNull.Value) Obj.GDetailID = new Guid(dataReader["GDetailID"].ToString());
                ListOfResult.Add(Obj);
            }
            dataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return ListOfResult;
        }

        /// <summary>
        /// Sets SentStatusCode for the customer's GCustomerID, the only model property read. A code
        /// of 0 is stored as NULL, which puts the customer back into the set that
        /// SelectAllForTransfer returns.
        /// </summary>
        public static void UpdateSentStatus(TblCustomerModel Customer, int SentStatusCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            string cmdText = "UPDATE [tblCustomer] SET SentStatusCode = @SentStatusCode WHERE GCustomerID = @GCustomerID";

            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = cmdText;
            sqlCmd.Parameters.AddWithValue("@GCustomerID", Customer.GCustomerID);
            if (SentStatusCode == 0) sqlCmd.Parameters.AddWithValue("@SentStatusCode", DBNull.Value);
            else sqlCmd.Parameters.AddWithValue("@SentStatusCode", SentStatusCode);
            sqlCmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }

        /// <summary>
        /// Lists customers created between FromDate and ToDate with both ends included, compared
        /// against the view's CreatedDate. An empty CreatedBy matches every creator, and a
        /// CustTypeCode of 3 matches every type. For example, "" and 3 return every customer
        /// created in the range.
        /// </summary>
        public static List<TblCustomerModel> SelectCreatedReport(string FromDate, string ToDate, string CreatedBy, int CustTypeCode, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string cmdText = @"SELECT * FROM View_Customer 
WHERE CreatedDate BETWEEN @FromDate AND @ToDate 
	AND (CreatedBy = @CreatedBy OR @CreatedBy = '')
    AND (CustTypeCode = @CustTypeCode OR @CustTypeCode = 3)";

            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = cmdText;

            sqlCmd.Parameters.AddWithValue("@FromDate", FromDate);
            sqlCmd.Parameters.AddWithValue("@ToDate", ToDate);
            sqlCmd.Parameters.AddWithValue("@CustTypeCode", CustTypeCode);
            sqlCmd.Parameters.AddWithValue("@CreatedBy", CreatedBy);
            IDataReader dataReader = sqlCmd.ExecuteReader();
            List<TblCustomerModel> ListOfResult = new List<TblCustomerModel>();
            while (dataReader.Read())
            {
                ListOfResult.Add(ConvertDataRowToObject(dataReader));
            }
            dataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return ListOfResult;
        }
    }
}
