/*
 * Stores, changes and loads master rows of MoghayeratBankiMaster, and drives
 * MoghayeratBankiDetailDAL to write or remove each master's detail lines. Writes go to the table
 * itself. Reads go through View_MoghayeratMaster, which also supplies the name and account columns
 * the mapper expects. Insert and UpdateDetail first drop detail lines whose Debit plus Credit is
 * zero, and do nothing at all when no lines remain. Mosalsal gives the next serial number, and
 * Delete removes the master before its lines. Every method takes the same optional connection,
 * transaction and database name and passes them on, so master and detail commands can share one
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using JalnovoAccModel;

namespace CaldaNia
{
   [Serializable]
    public class MoghayeratBankiMasterDAL
    {
       /// <summary>
       /// Maps one row of View_MoghayeratMaster. Date, time, description, month, year, status and
       /// the notes are read without a DBNull check. A NULL FinancialMonth or FinancialYear becomes
       /// an empty string, which int.Parse rejects with a FormatException. Each audit group
       /// (created, updated, ok) and the account group is read only when its Guid column is
       /// non-NULL, so their name and date fields stay at default otherwise.
       /// </summary>
       private static MoghayeratBankiMasterModel ConvertDataRowToObject(IDataReader iDataReader)
       {
           MoghayeratBankiMasterModel obj = new MoghayeratBankiMasterModel();
           if (iDataReader["MoghayeratMosalsal"] != DBNull.Value) obj.MoghayeratMosalsal =int.Parse(iDataReader["MoghayeratMosalsal"].ToString());
           if (iDataReader["GMoghayeratID"] != DBNull.Value) obj.GMoghayeratID = new Guid(iDataReader["GMoghayeratID"].ToString());
           obj.MoghayeratDate = iDataReader["MoghayeratDate"].ToString();
           obj.MoghayeratTime = iDataReader["MoghayeratTime"].ToString();
           obj.MoghayeratDesc = iDataReader["MoghayeratDesc"].ToString();
           obj.FinancialMonth = int.Parse(iDataReader["FinancialMonth"].ToString());
           obj.FinancialYear = int.Parse(iDataReader["FinancialYear"].ToString());
           obj.Status = iDataReader["Status"].ToString();
           if (iDataReader["CreatedBy"] != DBNull.Value)
           {
               obj.CreatedBy = new Guid(iDataReader["CreatedBy"].ToString());
               obj.CreatedByName = iDataReader["CreatedByName"].ToString();
               obj.CreatedDate = iDataReader["CreatedDate"].ToString();
           }
           if (iDataReader["LastUpdatedBy"] != DBNull.Value)
           {
               obj.LastUpdatedBy = new Guid(iDataReader["LastUpdatedBy"].ToString());
               // The view's column here is named UpdatedByName, not LastUpdatedByName.
               obj.LastUpdatedByName = iDataReader["UpdatedByName"].ToString();
               obj.LastUpdatedDate = iDataReader["LastUpdatedDate"].ToString();
           }
           if (iDataReader["OkBy"] != DBNull.Value)
           {
               obj.OkBy = new Guid(iDataReader["OkBy"].ToString());
               obj.OkName = iDataReader["OkName"].ToString();
               obj.OkDate = iDataReader["OkDate"].ToString();
           }
           obj.MoghayeratNote1 = iDataReader["MoghayeratNote1"].ToString();
           obj.MoghayeratNote2 = iDataReader["MoghayeratNote2"].ToString();
           obj.MoghayeratNote3 = iDataReader["MoghayeratNote3"].ToString();
           if (iDataReader["GAccountID"] != DBNull.Value)
           {
               obj.GAccountID = new Guid(iDataReader["GAccountID"].ToString());
               obj.AccountName = iDataReader["AccountName"].ToString();
               obj.AccountNo = iDataReader["AccountNo"].ToString();
           }
               return obj;
       }
       /// <summary>
       /// Inserts a master and its non-zero lines, and returns the new GMoghayeratID. For example,
       /// lines with (Debit 0, Credit 0) and (Debit 0, Credit 500) keep only the second. A line
       /// with Debit 100 and Credit -100 also sums to zero and is dropped. When nothing remains, no
       /// row is written and an empty Guid is returned.
       /// </summary>
       public static Guid Insert(MoghayeratBankiMasterModel Moghayerat, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
       {
           Guid GMoghayeratID = new Guid();
           List<MoghayeratBankiDetailModel> lstMoghayerat = new List<MoghayeratBankiDetailModel>();
           foreach (MoghayeratBankiDetailModel item in Moghayerat.lstMoghayeratDetail)
               if ((item.Debit+ item.Credit) != 0)
                   lstMoghayerat.Add(item);

           if (lstMoghayerat.Count == 0)
               return GMoghayeratID;
           SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
           // The key is made on the server with NEWID() and sent back by the trailing SELECT,
           // which ExecuteScalar reads as its first column. CreatedDate is the server's GETDATE(),
           // while Update and ChangeStatus store dates from AHelper.ToShamsi.
           cmd.CommandText = @"DECLARE @GMoghayeratID UNIQUEIDENTIFIER = NEWID()
                                INSERT INTO [dbo].[MoghayeratBankiMaster]
                                           ([MoghayeratDate]
                                           ,[MoghayeratDesc]
                                           ,[Status]
                                           ,[CreatedDate]
                                           ,[FinancialYear]
                                           ,[FinancialMonth]
                                           ,[GMoghayeratID]
                                           ,[CreatedBy]
                                           ,[MoghayeratMosalsal]
                                           ,[MoghayeratNote1]
                                           ,[MoghayeratNote2]
                                           ,[MoghayeratNote3]
                                           ,[MoghayeratTime]
                                           ,[GAccountID])
                                     VALUES
                                           (@MoghayeratDate
                                           ,@MoghayeratDesc
                                           ,@Status
                                           ,GETDATE()
                                           ,@FinancialYear
                                           ,@FinancialMonth
                                           ,@GMoghayeratID
                                           ,@CreatedBy
                                           ,@MoghayeratMosalsal
                                           ,@MoghayeratNote1
                                           ,@MoghayeratNote2
                                           ,@MoghayeratNote3
                                           ,@MoghayeratTime
                                           ,@GAccountID)
                                		   SELECT @GMoghayeratID AS GMoghayeratID";
           cmd.Parameters.AddWithValue("@MoghayeratDate", Moghayerat.MoghayeratDate);
           cmd.Parameters.AddWithValue("@MoghayeratDesc", Moghayerat.MoghayeratDesc);
           cmd.Parameters.AddWithValue("@Status", Moghayerat.Status);
           cmd.Parameters.AddWithValue("@FinancialYear", Moghayerat.FinancialYear);
           cmd.Parameters.AddWithValue("@FinancialMonth", Moghayerat.FinancialMonth);
           cmd.Parameters.AddWithValue("@CreatedBy", Moghayerat.CreatedBy);
           cmd.Parameters.AddWithValue("@MoghayeratMosalsal", Moghayerat.MoghayeratMosalsal);
           cmd.Parameters.AddWithValue("@MoghayeratNote1", Moghayerat.MoghayeratNote1);
           cmd.Parameters.AddWithValue("@MoghayeratNote2", Moghayerat.MoghayeratNote2);
           cmd.Parameters.AddWithValue("@MoghayeratNote3", Moghayerat.MoghayeratNote3);
           cmd.Parameters.AddWithValue("@MoghayeratTime", Moghayerat.MoghayeratTime);
           cmd.Parameters.AddWithValue("@GAccountID", Moghayerat.GAccountID);
           // The returned key is needed before any line can be written, because each line is
           // stamped with it in the loop below.
           GMoghayeratID = new Guid(cmd.ExecuteScalar().ToString());
           foreach (MoghayeratBankiDetailModel item in lstMoghayerat)
           {
               item.GMoghayeratID = GMoghayeratID;
               // The master and its lines are written by separate commands. They commit or roll
               // back together only when the caller supplies sqlTran.
               MoghayeratBankiDetailDAL.Insert(item, sqlcon, sqlTran, DatabaseName);
           }

           DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
           return GMoghayeratID;
       }

        /// <summary>
        /// Returns the highest MoghayeratMosalsal plus one, or 1 for an empty table. For example, a
        /// maximum of 41 gives 42. Any failure is swallowed and the result is 0. The connection is
        /// handed back in finally, so it happens on both paths.
        /// </summary>
        public static int Mosalsal(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
       {
           int Mosalsal = 0;
           SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
           cmd.CommandText = "SELECT ISNULL(MAX(MoghayeratMosalsal) , 0) + 1 as mosalsal from MoghayeratBankiMaster";
           try
           {
               Mosalsal = int.Parse(cmd.ExecuteScalar().ToString());
           }
           catch
           {
           }
           finally
           {
               DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
           }
           return Mosalsal;
       }

       /// <summary>
       /// Replaces a master's lines: it deletes all of them, then inserts the non-zero ones stamped
       /// with the master's key. If every line sums to zero, it returns before the delete, so the
       /// stored lines stay unchanged. The command from ConfigureCommand is never executed; it
       /// exists only to hand its connection to CloseConnection at the end.
       /// </summary>
       public static void UpdateDetail(MoghayeratBankiMasterModel Moghayerat, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
       {
           List<MoghayeratBankiDetailModel> lstMoghayerat = new List<MoghayeratBankiDetailModel>();
           foreach (MoghayeratBankiDetailModel item in Moghayerat.lstMoghayeratDetail)
               if ((item.Debit + item.Credit) != 0)
                   lstMoghayerat.Add(item);

           if (lstMoghayerat.Count == 0)
               return ;

           SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
           MoghayeratBankiDetailDAL.DeleteByMoghayeratID( Moghayerat.GMoghayeratID, sqlcon, sqlTran, DatabaseName);
        
           foreach (MoghayeratBankiDetailModel item in lstMoghayerat)
           {
               item.GMoghayeratID = Moghayerat.GMoghayeratID;
               MoghayeratBankiDetailDAL.Insert(item, sqlcon, sqlTran, DatabaseName);
           }

           DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
           
       }

       /// <summary>
       /// Rewrites only the description, the last-updated user and date, the year, the month and
       /// the account. Status, the notes, the date, the time and the serial keep their stored
       /// values. Returns the affected row count, which is 0 when GMoghayeratID matches no row.
       /// </summary>
       public static int Update(MoghayeratBankiMasterModel Moghayerat, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
       {
           int result = 0;

           SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
           cmd.CommandText = @"Update [dbo].[MoghayeratBankiMaster] SET 
                                        
                                            [MoghayeratDesc] = @MoghayeratDesc
                                           ,[LastUpdatedBy] = @LastUpdatedBy
                                           ,[LastUpdatedDate] = @LastUpdatedDate
                                           ,[FinancialYear] = @FinancialYear
                                           ,[FinancialMonth] = @FinancialMonth
                                           ,[GAccountID] = @GAccountID
                                          
                                		   WHERE  [GMoghayeratID] = @GMoghayeratID";
           cmd.Parameters.AddWithValue("@MoghayeratDesc", Moghayerat.MoghayeratDesc);
           cmd.Parameters.AddWithValue("@FinancialYear", Moghayerat.FinancialYear);
           cmd.Parameters.AddWithValue("@FinancialMonth", Moghayerat.FinancialMonth);
           cmd.Parameters.AddWithValue("@LastUpdatedBy", Moghayerat.LastUpdatedBy);
           cmd.Parameters.AddWithValue("@LastUpdatedDate", DPA.CommonLibrary.AHelper.ToShamsi(System.DateTime.Now));
           cmd.Parameters.AddWithValue("@GAccountID", Moghayerat.GAccountID);
           cmd.Parameters.AddWithValue("@GMoghayeratID", Moghayerat.GMoghayeratID);
           result = cmd.ExecuteNonQuery();
           DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

           return result;
       }

       /// <summary>
       /// Returns null when no row in the view has this key.
       /// </summary>
       public static MoghayeratBankiMasterModel Select(Guid GMoghayeratID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
       {
           SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
           cmd.CommandText = @"SELECT * FROM View_MoghayeratMaster WHERE GMoghayeratID = @GMoghayeratID";
           cmd.Parameters.AddWithValue("@GMoghayeratID", GMoghayeratID);
           IDataReader iDataReader = cmd.ExecuteReader();
           MoghayeratBankiMasterModel Moghayerat = null;
           {
               if (iDataReader.Read())
               {
                   Moghayerat = ConvertDataRowToObject(iDataReader);
               }
           }
           iDataReader.Close();
           DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
           return Moghayerat;
       }
       /// <summary>
       /// A year or month of 0 matches any value, so year 0 with month 0 finds any master for the
       /// account. TOP 1 with no ORDER BY returns whichever match the server yields first. When
       /// nothing matches, a new empty model is returned rather than null, unlike Select.
       /// </summary>
       public static MoghayeratBankiMasterModel SelectByAccountYearMonth(Guid gAccountID, int year = 0, int month = 0, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
       {
           string s = @"SELECT top 1 * FROM View_MoghayeratMaster WHERE (FinancialYear = @FinancialYear OR @FinancialYear = 0) AND (FinancialMonth = @FinancialMonth OR @FinancialMonth = 0) AND GAccountID = @GAccountID";
           SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
           cmd.CommandText = s;
           cmd.Parameters.AddWithValue("@FinancialYear", year);
           cmd.Parameters.AddWithValue("@FinancialMonth", month);
           cmd.Parameters.AddWithValue("@GAccountID", gAccountID);
           IDataReader iDataReader = cmd.ExecuteReader();
           MoghayeratBankiMasterModel Moghayerat = new MoghayeratBankiMasterModel();
           {
               if (iDataReader.Read())
                   Moghayerat = ConvertDataRowToObject(iDataReader);
           }
           iDataReader.Close();
           DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
           return Moghayerat;
       }
       public static List<MoghayeratBankiMasterModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
       {
           string s = @"SELECT * FROM View_MoghayeratMaster ";
           SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
           cmd.CommandText = s;
           IDataReader iDataReader = cmd.ExecuteReader();
           List<MoghayeratBankiMasterModel> list = new List<MoghayeratBankiMasterModel>();
           while (iDataReader.Read())
               list.Add(ConvertDataRowToObject(iDataReader));
           iDataReader.Close();
           DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
           return list;
       }
       /// <summary>
       /// Sets the status and, whatever that status is, records uCode as OkBy and the current time
       /// as OkDate. Returns the number of rows changed.
       /// </summary>
       public static int ChangeStatus(Guid gMoghayeratID, string status, Guid uCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
       {
           SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
           cmd.CommandText = @"UPDATE [dbo].[MoghayeratBankiMaster]
                                       SET [Status] = @Status
                                          ,[OkDate] = @OkDate
                                          ,[OkBy] = @OkBy
                                     WHERE [GMoghayeratID] = @GMoghayeratID ";
           int result = 0;
           cmd.Parameters.AddWithValue("@GMoghayeratID", gMoghayeratID);
           cmd.Parameters.AddWithValue("@Status", status);
           cmd.Parameters.AddWithValue("@OkBy", uCode);
           cmd.Parameters.AddWithValue("@OkDate", DPA.CommonLibrary.AHelper.ToShamsi(System.DateTime.Now));
           result = cmd.ExecuteNonQuery();
           DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
           return result;
       }
       /// <summary>
       /// Deletes the master first. Its lines are removed only when a master row was actually
       /// deleted, so an unknown key leaves any lines with that GMoghayeratID in place. Returns the
       /// master row count.
       /// </summary>
       public static int Delete(Guid gMoghayeratID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
       {
           int result = 0;
           string q = @"Delete from [dbo].[MoghayeratBankiMaster]  WHERE [GMoghayeratID] = @GMoghayeratID ";
           SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
           cmd.CommandText = q;
           cmd.Parameters.AddWithValue("@GMoghayeratID", gMoghayeratID);
           result = cmd.ExecuteNonQuery();
           
           if (result > 0)
               MoghayeratBankiDetailDAL.DeleteByMoghayeratID(gMoghayeratID, sqlcon, sqlTran, DatabaseName);

           DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
           return result;
       }

    }
}
