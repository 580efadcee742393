/*
 * Moves customer kardex rows between SQL Server and JalnovoAccModel objects. Insert copies the
 * fields of a TblCustomerModel into a new CustomerKardex row with a parameterised batch and
 * returns the key the database generated. SelectAll reads one customer's rows from
 * View_CustomerKardex, and the private ConvertDataRowToObject turns each one into a
 * CustomerKardexModel. Both public methods take an optional connection, transaction and database
 * name, build their command through DorsanexConnectionManager.ConfigureCommand and finish with
 * CloseConnection, passing the same transaction along. The class holds no state between calls.
 */
using System;
using System.Collections.Generic;
using JalnovoAccModel;
using System.Data;
using System.Data.SqlClient;

namespace CaldaNia
{ 
  #region Class "CustomerKardexDAL"
  public sealed class CustomerKardexDAL
  {
    /// <summary>
    ///  This method ConvertDataRowToObject
    /// </summary>
    static CustomerKardexModel ConvertDataRowToObject(IDataReader iDataReader)
    {
      // Fills a CustomerKardexModel from the current reader row by column name, so the row must
      // carry every column read below. Nullable columns are guarded in two ways: a comparison with
      // DBNull, or a comparison of the ToString text with the empty string. Because
      // DBNull.ToString() returns an empty string, both tests skip a NULL column and leave the
      // model's default value; the string test also skips a column whose text is empty.
      CustomerKardexModel customerkardexmodel = new CustomerKardexModel();  // create the object

		  // Numeric ids are parsed from text with int.Parse, so a non-numeric value throws
		  // FormatException.
		  if(iDataReader["CustomerKardexID"] != DBNull.Value){customerkardexmodel.CustomerKardexID = int.Parse(iDataReader["CustomerKardexID"].ToString());} 
		  if(iDataReader["GCustomerKardexID"] != DBNull.Value){customerkardexmodel.GCustomerKardexID = new Guid(iDataReader["GCustomerKardexID"].ToString());} 
		  // Column names and model names differ in places: CustID feeds CustomerID, Code feeds
		  // CustNo, Name feeds CustName, GSDID feeds GSubDetailID, and uName feeds UserName.
		  if(iDataReader["CustID"] != DBNull.Value){customerkardexmodel.CustomerID = int.Parse(iDataReader["CustID"].ToString());} 
		  if(iDataReader["GCustomerID"] != DBNull.Value){customerkardexmodel.GCustomerID = new Guid(iDataReader["GCustomerID"].ToString());} 

      // Plain string columns have no guard; a NULL column becomes an empty string.
      customerkardexmodel.CustNo = iDataReader["Code"].ToString();
      customerkardexmodel.PreName = iDataReader["PreName"].ToString();
      customerkardexmodel.CustName = iDataReader["Name"].ToString();
      customerkardexmodel.CustomerName = iDataReader["CustomerName"].ToString();
      customerkardexmodel.BirthDate = iDataReader["BirthDate"].ToString();
      // byte.Parse accepts only 0 to 255, so a larger code throws OverflowException.
      if(iDataReader["CustomerTypeCode"] != DBNull.Value){customerkardexmodel.CustomerTypeCode = byte.Parse(iDataReader["CustomerTypeCode"].ToString());} 
      if(iDataReader["CustomerTaxType"] != DBNull.Value){customerkardexmodel.CustomerTaxType = byte.Parse(iDataReader["CustomerTaxType"].ToString());} 
      customerkardexmodel.CardNo = iDataReader["CardNo"].ToString();

      //this tow columns get value when view_CustomerKardex is using
      customerkardexmodel.CityName = iDataReader["CityNameFarsi"].ToString();
      customerkardexmodel.ProvinceName = iDataReader["ProvinceName"].ToString();

      customerkardexmodel.Address = iDataReader["Address"].ToString();
      customerkardexmodel.Phone = iDataReader["Phone"].ToString();
      customerkardexmodel.Phone2 = iDataReader["Phone2"].ToString();
      customerkardexmodel.Phone3 = iDataReader["Phone3"].ToString();
      customerkardexmodel.Mobile = iDataReader["Mobile"].ToString();
      customerkardexmodel.Mobile2 = iDataReader["Mobile2"].ToString();
      customerkardexmodel.Mobile3 = iDataReader["Mobile3"].ToString();
      customerkardexmodel.Mobile4 = iDataReader["Mobile4"].ToString();
      customerkardexmodel.FaxNo = iDataReader["FaxNo"].ToString();
		  if(iDataReader["GSDID"] != DBNull.Value){customerkardexmodel.GSubDetailID = new Guid(iDataReader["GSDID"].ToString());} 
		  if(iDataReader["GDetailID"] != DBNull.Value){customerkardexmodel.GDetailID = new Guid(iDataReader["GDetailID"].ToString());} 
      // RegisterDate is turned into text and parsed back with DateTime.Parse, both under the
      // current culture.
      if(iDataReader["RegisterDate"] != DBNull.Value){customerkardexmodel.RegisterDate = DateTime.Parse(iDataReader["RegisterDate"].ToString());}
      customerkardexmodel.Status = iDataReader["Status"].ToString();
      // From here most nullable columns use the empty-string test instead of the DBNull test, with
      // the same effect for NULL.
      if(iDataReader["SaleStatus"].ToString() != string.Empty){customerkardexmodel.SaleStatus = byte.Parse(iDataReader["SaleStatus"].ToString());} 
      customerkardexmodel.EshterakNo = iDataReader["EshterakNo"].ToString();
      // Credit and Debit go through decimal.Parse under the current culture, the same culture
      // ToString used to produce the text.
      if(iDataReader["Credit"].ToString() != string.Empty){customerkardexmodel.Credit = decimal.Parse(iDataReader["Credit"].ToString());} 
      if(iDataReader["Debit"].ToString() != string.Empty){customerkardexmodel.Debit = decimal.Parse(iDataReader["Debit"].ToString());} 
      customerkardexmodel.CompanyName = iDataReader["CompanyName"].ToString();
      customerkardexmodel.EconomNo = iDataReader["EconomNo"].ToString();
      customerkardexmodel.RegistNo = iDataReader["RegistNo"].ToString();
      customerkardexmodel.PostCode = iDataReader["PostCode"].ToString();
      if(iDataReader["GProvinceID"].ToString() != string.Empty){customerkardexmodel.GProvinceID = new Guid(iDataReader["GProvinceID"].ToString());} 
      if(iDataReader["GCityID"].ToString() != string.Empty){customerkardexmodel.GCityID = new Guid(iDataReader["GCityID"].ToString());} 
      // CityNameFarsi is read a second time into its own property, so CityName and CityNameFarsi
      // always hold the same text.
      customerkardexmodel.CityNameFarsi = iDataReader["CityNameFarsi"].ToString();
      if(iDataReader["GEshterakTypeID"].ToString() != string.Empty){customerkardexmodel.GEshterakTypeID = new Guid(iDataReader["GEshterakTypeID"].ToString());} 
      customerkardexmodel.EshterakTypeName = iDataReader["EshterakTypeName"].ToString();
      customerkardexmodel.Email = iDataReader["Email"].ToString();
      customerkardexmodel.WebSite = iDataReader["WebSite"].ToString();
      customerkardexmodel.CustDesc = iDataReader["CustDesc"].ToString();
      customerkardexmodel.CityTelCode = iDataReader["CityTelCode"].ToString();
      if(iDataReader["CitiesCode"].ToString() != string.Empty){customerkardexmodel.CitiesCode = int.Parse(iDataReader["CitiesCode"].ToString());} 
      if(iDataReader["ProvinceCode"].ToString() != string.Empty){customerkardexmodel.ProvinceCode = int.Parse(iDataReader["ProvinceCode"].ToString());} 
      if(iDataReader["CreditChkd"].ToString() != string.Empty){customerkardexmodel.CreditChkd = decimal.Parse(iDataReader["CreditChkd"].ToString());} 
      customerkardexmodel.Semat = iDataReader["Semat"].ToString();
      if(iDataReader["UserCount"].ToString() != string.Empty){customerkardexmodel.UserCount = int.Parse(iDataReader["UserCount"].ToString());} 
      if(iDataReader["CallStatus"].ToString() != string.Empty){customerkardexmodel.CallStatus = byte.Parse(iDataReader["CallStatus"].ToString());} 
      if(iDataReader["Ranking"].ToString() != string.Empty){customerkardexmodel.Ranking = byte.Parse(iDataReader["Ranking"].ToString());} 
      // bool.Parse accepts only "True" or "False" text. That is what a bit column's boolean value
      // gives through ToString, but a value of "1" or "0" would throw FormatException.
      if(iDataReader["CallWithEmailSend"].ToString() != string.Empty){customerkardexmodel.CallWithEmailSend = bool.Parse(iDataReader["CallWithEmailSend"].ToString());} 
      if(iDataReader["CallWithTel"].ToString() != string.Empty){customerkardexmodel.CallWithTel = bool.Parse(iDataReader["CallWithTel"].ToString());} 
      if(iDataReader["CallWithFax"].ToString() != string.Empty){customerkardexmodel.CallWithFax = bool.Parse(iDataReader["CallWithFax"].ToString());} 
      if(iDataReader["CallWithLetter"].ToString() != string.Empty){customerkardexmodel.CallWithLetter = bool.Parse(iDataReader["CallWithLetter"].ToString());} 
      if(iDataReader["GCrmIndustryID"].ToString() != string.Empty){customerkardexmodel.GCrmIndustryID = new Guid(iDataReader["GCrmIndustryID"].ToString());} 
      customerkardexmodel.CrmIndustryTitle = iDataReader["CrmIndustryTitle"].ToString();
      if(iDataReader["CustTypeCode"].ToString() != string.Empty){customerkardexmodel.CustTypeCode = byte.Parse(iDataReader["CustTypeCode"].ToString());} 
      // Audit fields stay as strings, exactly as the view returns them.
      customerkardexmodel.CreatedBy = iDataReader["CreatedBy"].ToString();
      customerkardexmodel.CreatedDate = iDataReader["CreatedDate"].ToString();
      customerkardexmodel.LastUpdatedBy = iDataReader["LastUpdatedBy"].ToString();
      customerkardexmodel.LastUpdatedDate = iDataReader["LastUpdatedDate"].ToString();
      customerkardexmodel.uID = iDataReader["uID"].ToString();

		  customerkardexmodel.CampainName = iDataReader["CampainName"].ToString();
		  customerkardexmodel.KnowModeTitle = iDataReader["KnowModeTitle"].ToString();
      customerkardexmodel.UserName = iDataReader["uName"].ToString();

      if(iDataReader["GCampainID"].ToString() != string.Empty){customerkardexmodel.GCampainID = new Guid(iDataReader["GCampainID"].ToString());} 
      if(iDataReader["GKnowModeID"].ToString() != string.Empty){customerkardexmodel.GKnowModeID = new Guid(iDataReader["GKnowModeID"].ToString());} 
      // GAreaGeoghrafiID and GRouteID use the DBNull test while the neighbouring Guids use the
      // empty-string test; both skip a NULL column.
      if(iDataReader["GAreaGeoghrafiID"] != DBNull.Value){customerkardexmodel.GAreaGeoghrafiID = new Guid(iDataReader["GAreaGeoghrafiID"].ToString());} 

      customerkardexmodel.AreaGeoghrafiName = iDataReader["AreaGeoghrafiName"].ToString();
      if(iDataReader["GRouteID"] != DBNull.Value){customerkardexmodel.GRouteID = new Guid(iDataReader["GRouteID"].ToString());} 

      customerkardexmodel.RouteName = iDataReader["RouteName"].ToString();
      customerkardexmodel.NationalID = iDataReader["NationalID"].ToString();
      // SentStatusCode and VisitPriod must be whole numbers within int range, or int.Parse throws.
      if(iDataReader["SentStatusCode"].ToString() != string.Empty){customerkardexmodel.SentStatusCode = int.Parse(iDataReader["SentStatusCode"].ToString());} 
      if(iDataReader["VisitPriod"].ToString() != string.Empty){customerkardexmodel.VisitPriod = int.Parse(iDataReader["VisitPriod"].ToString());} 

      return customerkardexmodel;
	  }
    

    /// <summary>
    /// Copies a TblCustomerModel into a new CustomerKardex row and returns that row's
    /// GCustomerKardexID.
    /// </summary>
    public static Guid Insert(TblCustomerModel Cust, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
    {
      // The key is generated inside the batch with NEWID() and returned by the final SELECT, so
      // the caller gets the id without a second query. RegisterDate takes the server clock through
      // GETDATE() and has no parameter.
      string sqlText =
                  @" DECLARE @GCustomerKardexID uniqueidentifier
SET @GCustomerKardexID = NEWID()
INSERT INTO [CustomerKardex] ([GCustomerKardexID], [GCustomerID], [CustomerID], [CustNo], [CustName], [CustomerName], [Address], [Phone], [Phone2], [Phone3], [Mobile], [Mobile2], [Mobile3], [Mobile4], 
    [FaxNo], [GSubDetailID], [Status], [SaleStatus], [EshterakNo], [Credit], [Debit], [CompanyName], [EconomNo], [RegistNo], [PostCode], [GProvinceID], [GCityID], 
    [Email], [WebSite], [CustDesc], [CityTelCode], [CreditChkd], [Semat], [UserCount], [CallStatus], [Ranking], [CallWithEmailSend], [CallWithTel], [CallWithFax], 
    [CallWithLetter], [GCrmIndustryID], [CustTypeCode], [CreatedBy], [CreatedDate], [LastUpdatedBy], [LastUpdatedDate], [GKnowModeID], [GCampainID], [uID], 
    [NationalID], [GCompanyID], [GEshterakTypeID], [GAreaGeoghrafiID], [GRouteID], [PreName], [BirthDate], [VisitPriod], [CardNo], [CustomerTypeCode], [CustomerTaxType], [RegisterDate]) 
VALUES (@GCustomerKardexID, @GCustomerID, @CustomerID, @CustNo, @CustName, @CustomerName, @Address, @Phone, @Phone2, @Phone3, @Mobile, @Mobile2, @Mobile3, @Mobile4, @FaxNo, @GSubDetailID, @Status, 
    @SaleStatus, @EshterakNo, @Credit, @Debit, @CompanyName, @EconomNo, @RegistNo, @PostCode, @GProvinceID, @GCityID, @Email, @WebSite, @CustDesc, @CityTelCode, 
    @CreditChkd, @Semat, @UserCount, @CallStatus, @Ranking, @CallWithEmailSend, @CallWithTel, @CallWithFax, @CallWithLetter, @GCrmIndustryID, @CustTypeCode, @CreatedBy, 
    @CreatedDate, @LastUpdatedBy, @LastUpdatedDate, @GKnowModeID, @GCampainID, @uID, @NationalID, @GCompanyID, @GEshterakTypeID, @GAreaGeoghrafiID, @GRouteID, @PreName, 
    @BirthDate, @VisitPriod, @CardNo, @CustomerTypeCode, @CustomerTaxType, GETDATE())

SELECT @GCustomerKardexID AS GCustomerKardexID"
      ;

      // Every @ placeholder in sqlText except @GCustomerKardexID, which the batch declares itself,
      // needs one matching parameter below.
      SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
      sqlcmd.CommandText = sqlText;
      sqlcmd.Parameters.AddWithValue("@GCustomerID", Cust.GCustomerID);
      sqlcmd.Parameters.AddWithValue("@CustomerID", Cust.CustomerID);
      sqlcmd.Parameters.AddWithValue("@CustNo", Cust.CustNo);
      sqlcmd.Parameters.AddWithValue("@PreName", Cust.PreName);
      sqlcmd.Parameters.AddWithValue("@CustName", Cust.CustName);
      sqlcmd.Parameters.AddWithValue("@Address", Cust.Address);
      // The optional name and phone fields turn null into an empty string. ADO.NET omits a
      // parameter whose Value is a C# null, so fields passed straight through, such as Phone or
      // Address, are expected to be set.
      sqlcmd.Parameters.AddWithValue("@CustomerName", Cust.CustomerName == null ? "" : Cust.CustomerName);
      sqlcmd.Parameters.AddWithValue("@Phone", Cust.Phone);
      sqlcmd.Parameters.AddWithValue("@Phone2", Cust.Phone2 == null ? "" : Cust.Phone2);
      sqlcmd.Parameters.AddWithValue("@Phone3", Cust.Phone3 == null ? "" : Cust.Phone3);
      sqlcmd.Parameters.AddWithValue("@Mobile", Cust.Mobile);
      sqlcmd.Parameters.AddWithValue("@Mobile2", Cust.Mobile2 == null ? "" : Cust.Mobile2);
      sqlcmd.Parameters.AddWithValue("@Mobile3", Cust.Mobile3 == null ? "" : Cust.Mobile3);
      sqlcmd.Parameters.AddWithValue("@Mobile4", Cust.Mobile4 == null ? "" : Cust.Mobile4);
      sqlcmd.Parameters.AddWithValue("@FaxNo", Cust.FaxNo);
      // A Guid left at its default value is sent as DBNull so the column stores NULL. The same
      // rule applies below to GCrmIndustryID, GEshterakTypeID, GRouteID and GAreaGeoghrafiID.
      if (Cust.GSubDetailID == default(Guid))
      { sqlcmd.Parameters.AddWithValue("@GSubDetailID", DBNull.Value); }
      else { sqlcmd.Parameters.AddWithValue("@GSubDetailID", Cust.GSubDetailID); }
      // Both a null and an empty BirthDate are stored as NULL.
      if (string.IsNullOrEmpty(Cust.BirthDate))
      { sqlcmd.Parameters.AddWithValue("@BirthDate", DBNull.Value); }
      else { sqlcmd.Parameters.AddWithValue("@BirthDate", Cust.BirthDate); }
      sqlcmd.Parameters.AddWithValue("@CustomerTypeCode", Cust.CustomerTypeCode);
      sqlcmd.Parameters.AddWithValue("@CustomerTaxType", Cust.CustomerTaxType);

      // CardNo follows the BirthDate rule: both null and empty text become NULL.
      if (string.IsNullOrEmpty(Cust.CardNo))
      { sqlcmd.Parameters.AddWithValue("@CardNo", DBNull.Value); }
      else { sqlcmd.Parameters.AddWithValue("@CardNo", Cust.CardNo); }      

      sqlcmd.Parameters.AddWithValue("@Status", Cust.Status);
      // Status, SaleStatus, Credit and the later numeric and flag fields are sent as they are,
      // with no NULL mapping.
      sqlcmd.Parameters.AddWithValue("@SaleStatus", Cust.SaleStatus);
      sqlcmd.Parameters.AddWithValue("@EshterakNo", Cust.EshterakNo);
      sqlcmd.Parameters.AddWithValue("@Credit", Cust.Credit);
      sqlcmd.Parameters.AddWithValue("@Debit", Cust.Debit);
      sqlcmd.Parameters.AddWithValue("@CompanyName", Cust.CompanyName);
      sqlcmd.Parameters.AddWithValue("@EconomNo", Cust.EconomNo);
      sqlcmd.Parameters.AddWithValue("@RegistNo", Cust.RegistNo);
      sqlcmd.Parameters.AddWithValue("@PostCode", Cust.PostCode);
      // GProvinceID and GCityID are passed with no default check, unlike GSubDetailID;
      // GKnowModeID, GCampainID and GCompanyID below are handled the same way.
      sqlcmd.Parameters.AddWithValue("@GProvinceID", Cust.GProvinceID);
      sqlcmd.Parameters.AddWithValue("@GCityID", Cust.GCityID);
      sqlcmd.Parameters.AddWithValue("@Email", Cust.Email);
      sqlcmd.Parameters.AddWithValue("@WebSite", Cust.WebSite);
      sqlcmd.Parameters.AddWithValue("@CustDesc", Cust.CustDesc);
      sqlcmd.Parameters.AddWithValue("@CityTelCode", Cust.CityTelCode);
      sqlcmd.Parameters.AddWithValue("@CreditChkd", Cust.CreditChkd);
      sqlcmd.Parameters.AddWithValue("@Semat", Cust.Semat);
      sqlcmd.Parameters.AddWithValue("@UserCount", Cust.UserCount);
      sqlcmd.Parameters.AddWithValue("@CallStatus", Cust.CallStatus);
      sqlcmd.Parameters.AddWithValue("@Ranking", Cust.Ranking);
      sqlcmd.Parameters.AddWithValue("@CallWithEmailSend", Cust.CallWithEmailSend);
      sqlcmd.Parameters.AddWithValue("@CallWithTel", Cust.CallWithTel);
      sqlcmd.Parameters.AddWithValue("@CallWithFax", Cust.CallWithFax);
      sqlcmd.Parameters.AddWithValue("@CallWithLetter", Cust.CallWithLetter);
      if (Cust.GCrmIndustryID == default(Guid))
      { sqlcmd.Parameters.AddWithValue("@GCrmIndustryID", DBNull.Value); }
      else { sqlcmd.Parameters.AddWithValue("@GCrmIndustryID", Cust.GCrmIndustryID); }
      sqlcmd.Parameters.AddWithValue("@CustTypeCode", Cust.CustTypeCode);
      // Created and LastUpdated values come from the caller's model; only RegisterDate is stamped
      // by the server.
      sqlcmd.Parameters.AddWithValue("@CreatedBy", Cust.CreatedBy);
      sqlcmd.Parameters.AddWithValue("@CreatedDate", Cust.CreatedDate);
      sqlcmd.Parameters.AddWithValue("@LastUpdatedBy", Cust.LastUpdatedBy);
      sqlcmd.Parameters.AddWithValue("@LastUpdatedDate", Cust.LastUpdatedDate);
      sqlcmd.Parameters.AddWithValue("@GKnowModeID", Cust.GKnowModeID);
      sqlcmd.Parameters.AddWithValue("@GCampainID", Cust.GCampainID);
      sqlcmd.Parameters.AddWithValue("@VisitPriod", Cust.VisitPriod);
      sqlcmd.Parameters.AddWithValue("@uID", Cust.uID);
      sqlcmd.Parameters.AddWithValue("@NationalID", Cust.NationalID);
      sqlcmd.Parameters.AddWithValue("@GCompanyID", Cust.GCompanyID);
      if (Cust.GEshterakTypeID == default(Guid))
      { sqlcmd.Parameters.AddWithValue("@GEshterakTypeID", DBNull.Value); }
      else { sqlcmd.Parameters.AddWithValue("@GEshterakTypeID", Cust.GEshterakTypeID); }
      if (Cust.GRouteID == default(Guid))
      { sqlcmd.Parameters.AddWithValue("@GRouteID", DBNull.Value); }
      else { sqlcmd.Parameters.AddWithValue("@GRouteID", Cust.GRouteID); }
      if (Cust.GAreaGeoghrafiID == default(Guid))
      { sqlcmd.Parameters.AddWithValue("@GAreaGeoghrafiID", DBNull.Value); }
      else { sqlcmd.Parameters.AddWithValue("@GAreaGeoghrafiID", Cust.GAreaGeoghrafiID); }

      // ExecuteScalar reads the single value of the final SELECT, and its text form is parsed back
      // into a Guid.
      Guid result = new Guid(sqlcmd.ExecuteScalar().ToString());
      DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);

      return result;
    }

    /// <summary>
    /// This method gets all CustomerKardexs info
    /// </summary>
    /// <returns>List of CustomerKardexModel</returns>
    public static List<CustomerKardexModel> SelectAll(Guid GCustomerID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
    {
      // Returns every kardex row of one customer, in whatever order the database returns them,
      // since the query has no ORDER BY. An unknown customer gives an empty list, never null.
      SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
      sqlcmd.CommandText = "SELECT * FROM View_CustomerKardex WHERE GCustomerID = @GCustomerID";
      
      sqlcmd.Parameters.AddWithValue("@GCustomerID", GCustomerID);
      
      // The reader is closed before CloseConnection runs, so it does not stay open on a
      // connection that a transaction keeps open.
      IDataReader iDataReader = sqlcmd.ExecuteReader();
      List<CustomerKardexModel> listCustomerKardex = new List<CustomerKardexModel>();

      // Each row goes through ConvertDataRowToObject, so View_CustomerKardex must expose all the
      // columns it reads; a missing name makes the reader's indexer throw
      // IndexOutOfRangeException.
      while (iDataReader.Read())
          listCustomerKardex.Add(ConvertDataRowToObject(iDataReader));
      iDataReader.Close();
      DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
      return listCustomerKardex;
    }
  }
  #endregion
}
