/*
 * Reads and writes bank transaction records. Writes go through the usp_BankTransUpsert stored
 * procedure. Reads come from View_BankTrans, and the private ConvertDataRowToObject turns each row
 * into a BankTransModel. Deletes hit the BankTrans table directly, and GetBankTransAtfNo proposes
 * the next AtfNo. Every public method takes an optional connection, transaction and database name,
 * gets its command from DorsanexConnectionManager.ConfigureCommand, sets the SQL and any
 * parameters, executes, then calls CloseConnection with the command's connection and the same
 * transaction; no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using JalnovoAccModel;

namespace CaldaNia
{ 
  #region Class "BankTransDAL"
  public sealed class BankTransDAL
  {

    /// <summary>
    ///  This method ConvertDataRowToObject
    /// </summary>
    static BankTransModel ConvertDataRowToObject(IDataReader iDataReader)
    {
      // Maps the current reader row to a BankTransModel by column name, so the row must carry
      // every column read here. Guid columns are set only when not DBNull and are parsed from
      // their string form. Text and date columns are copied as strings, and a DBNull column
      // becomes an empty string through ToString.
      BankTransModel banktransmodel = new BankTransModel();
      if(iDataReader["GBankTransID"] != DBNull.Value){banktransmodel.GBankTransID = new Guid(iDataReader["GBankTransID"].ToString());}
      if(iDataReader["GAccountID"] != DBNull.Value){banktransmodel.GAccountID = new Guid(iDataReader["GAccountID"].ToString());}
      banktransmodel.AccountNo = iDataReader["AccountNo"].ToString();
      banktransmodel.AccountName = iDataReader["AccountName"].ToString();
      banktransmodel.BankTransNo = iDataReader["BankTransNo"].ToString();
      banktransmodel.BankTransDesc = iDataReader["BankTransDesc"].ToString();
      banktransmodel.AtfNo = iDataReader["AtfNo"].ToString();
      banktransmodel.BankTransDate = iDataReader["BankTransDate"].ToString();
      banktransmodel.BankTransCreatedDate = iDataReader["BankTransCreatedDate"].ToString();
      if(iDataReader["BankTransCreatedBy"] != DBNull.Value){banktransmodel.BankTransCreatedBy = new Guid(iDataReader["BankTransCreatedBy"].ToString());}
      banktransmodel.BankTransCreatedByName = iDataReader["BankTransCreatedByName"].ToString();
      banktransmodel.BankTransCreatedDate = iDataReader["BankTransCreatedDate"].ToString();
      if (iDataReader["BankTransUpdatedBy"] != DBNull.Value) { banktransmodel.BankTransUpdatedBy = new Guid(iDataReader["BankTransUpdatedBy"].ToString()); }
      banktransmodel.BankTransUpdatedByName = iDataReader["BankTransUpdatedByName"].ToString();
      banktransmodel.BankTransUpdatedDate = iDataReader["BankTransUpdatedDate"].ToString();
      // FinancialYear has no DBNull check, and int.Parse throws on empty or non-numeric text, so
      // the view must always supply a whole number here.
      banktransmodel.FinancialYear = int.Parse(iDataReader["FinancialYear"].ToString());
      return banktransmodel;
    }

    #region NonQuery methods

    /// <summary>
    /// This method Upserts a record into the BankTrans
    /// </summary>
    public static Guid Upsert(BankTransModel BankTrans, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
    {
      // Every model field is bound as a procedure parameter, and dates travel as the model's
      // strings.
      SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
      sqlcmd.CommandText = "usp_BankTransUpsert";
      sqlcmd.CommandType = CommandType.StoredProcedure;
      sqlcmd.Parameters.AddWithValue("@GBankTransID", BankTrans.GBankTransID);
      sqlcmd.Parameters.AddWithValue("@BankTransNo", BankTrans.BankTransNo);
      sqlcmd.Parameters.AddWithValue("@GAccountID", BankTrans.GAccountID);
      sqlcmd.Parameters.AddWithValue("@BankTransDate", BankTrans.BankTransDate);
      sqlcmd.Parameters.AddWithValue("@BankTransDesc", BankTrans.BankTransDesc);
      sqlcmd.Parameters.AddWithValue("@BankTransCreatedBy", BankTrans.BankTransCreatedBy);
      sqlcmd.Parameters.AddWithValue("@BankTransCreatedDate", BankTrans.BankTransCreatedDate);
      sqlcmd.Parameters.AddWithValue("@AtfNo", BankTrans.AtfNo);
      sqlcmd.Parameters.AddWithValue("@BankTransUpdatedBy", BankTrans.BankTransUpdatedBy);
      sqlcmd.Parameters.AddWithValue("@BankTransUpdatedDate", BankTrans.BankTransUpdatedDate);
      sqlcmd.Parameters.AddWithValue("@FinancialYear", BankTrans.FinancialYear);

      // The first column of the first row the procedure returns is parsed as a Guid and handed
      // back; if the procedure returns no row, ExecuteScalar yields null and the ToString call
      // throws.
      Guid result = new Guid(sqlcmd.ExecuteScalar().ToString());
      DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);

      return result;
    }

    #endregion

    #region Reader single methods

    /// <summary>
    /// This method gets a BankTrans info
    /// </summary>
    public static BankTransModel Select(Guid GBankTransID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
    {
      SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
      // The view must expose every column ConvertDataRowToObject reads, including the name columns
      // that the Upsert parameters do not carry.
      sqlcmd.CommandText = "SELECT * FROM View_BankTrans WHERE GBankTransID = @GBankTransID";
      sqlcmd.Parameters.AddWithValue("@GBankTransID", GBankTransID);

      IDataReader iDataReader = sqlcmd.ExecuteReader();
      BankTransModel banktransmodel = null;

      // Only the first matching row is used; with no match the method returns null.
      if (iDataReader.Read())
        banktransmodel = ConvertDataRowToObject(iDataReader);

      iDataReader.Close();
      DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);

      return banktransmodel;
    }

    #endregion

    #region Reader all methods

    /// <summary>
    /// This method gets all BankTranss info
    /// </summary>
    /// <returns>List of BankTransModel</returns>

    public static List<BankTransModel> SelectAll(int FinancialYear, Guid GuCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
    {
      SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
      // Keeps the rows of the given financial year that were created by a user listed in
      // TUA_ChildUser under the parent code GuCode, plus rows with no creator, highest BankTransNo
      // first.
      sqlcmd.CommandText = @"SELECT * FROM View_BankTrans 
WHERE FinancialYear = @FinancialYear 
    AND (BankTransCreatedBy IN (SELECT GuCode FROM TUA_ChildUser WHERE ParentGuCode = @ParentGuCode) OR BankTransCreatedBy IS NULL)
ORDER BY BankTransNo DESC";
      sqlcmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
      sqlcmd.Parameters.AddWithValue("@ParentGuCode", GuCode);

      IDataReader iDataReader = sqlcmd.ExecuteReader();

      List<BankTransModel> listBankTrans = new List<BankTransModel>();

      while (iDataReader.Read())
        listBankTrans.Add(ConvertDataRowToObject(iDataReader));

      iDataReader.Close();
      DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);

      return listBankTrans;
    }


    #endregion

    #region Delete methods

    /// <summary>
    /// This method delete a record from the BankTrans
    /// </summary>
    public static void Delete(Guid GBankTransID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
    {
      SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
      // Deletes from the BankTrans table itself rather than the view; an unknown id affects no
      // rows and raises no error.
      sqlcmd.CommandText = "DELETE FROM BankTrans WHERE GBankTransID = @GBankTransID";
      sqlcmd.Parameters.AddWithValue("@GBankTransID", GBankTransID);
      sqlcmd.ExecuteNonQuery();
      DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
    }

    #endregion
    
    /// <summary>
    /// Proposes the next AtfNo as the largest numeric AtfNo plus one, left-padded with zeros to six
    /// characters: a maximum of 42 gives 43, returned as "000043", and an empty table gives ISNULL
    /// 0 + 1, returned as "000001". PadLeft never shortens, so 1234567 stays seven digits.
    /// </summary>
    public static string GetBankTransAtfNo(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
    {
      SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
      cmd.CommandText = "SELECT ISNULL(MAX(CAST(AtfNo AS BIGINT)), 0) + 1 AS AtfNo FROM BankTrans";
      string AtfNo = "000001";
      // Any exception here, such as an AtfNo that cannot be cast to BIGINT, is swallowed, and the
      // initial "000001" is returned.
      try
      {
        IDataReader reader = cmd.ExecuteReader();
        if (reader.Read())
          AtfNo = reader["AtfNo"].ToString().PadLeft(6, '0');

        reader.Dispose();
        reader.Close();
      }
      catch { }
      DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
      return AtfNo;
    }
  }
  #endregion
}
