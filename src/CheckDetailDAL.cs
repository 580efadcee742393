/*
 * Reads and writes check-detail rows in a SQL Server database through ADO.NET commands that each
 * method builds for itself. Every public method except the two cross-database copy methods gets
 * its command from DorsanexConnectionManager.ConfigureCommand with the optional connection,
 * transaction and database name, runs its statement, and hands the connection and transaction to
 * CloseConnection, so callers can run several of these calls inside one transaction. Row readers
 * go through ConvertDataRowToObject, which needs the full column set of View_CheckDetail; the
 * lookup query has its own smaller mapper. Status methods change CheckStatus together with the
 * link columns GOperID, GPassID and GEbtalID, and their reverse methods clear those links again.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using JalnovoAccModel;
using UserAccessModel;
using DORSANEX.CommonLibrary;

namespace CaldaNia
{
    /// <summary>
    /// Declares no fields, so all state lives in the database and in the connection and transaction
    /// objects the caller passes to each static method.
    /// </summary>
    public sealed class CheckDetailDAL
    {
        #region Private Method

        /// <summary>
        /// Builds a new model from the reader's current row. It reads each column by name, so the
        /// reader must expose every column listed here, as SELECT * over View_CheckDetail does. A
        /// narrower query makes the lookup by name fail, which is why
        /// SelectCheckDetailForLookUpChkP uses ConvertDataRowToObjectCheckDetail instead.
        /// </summary>
        private static CheckDetailModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var mdl = new CheckDetailModel();
            // Two null tests are used in this method. Earlier columns compare ToString() with an
            // empty string, which catches DBNull because DBNull.ToString() returns an empty
            // string; later columns compare with DBNull.Value directly. Either way a NULL column
            // skips the assignment and the model keeps its default value.
            if (iDataReader["SerialId"].ToString() != string.Empty) { mdl.SerialId = int.Parse(iDataReader["SerialId"].ToString()); }
            if (iDataReader["GSerialId"].ToString() != string.Empty) { mdl.GSerialId = new Guid(iDataReader["GSerialId"].ToString()); }
            if (iDataReader["GCheckId"].ToString() != string.Empty) { mdl.GCheckId = new Guid(iDataReader["GCheckId"].ToString()); }
            if (iDataReader["CheckSerial"].ToString() != string.Empty) { mdl.CheckSerial = long.Parse(iDataReader["CheckSerial"].ToString()); }
            if (iDataReader["GAccountId"].ToString() != string.Empty) { mdl.GAccountId = new Guid(iDataReader["GAccountId"].ToString()); }
            // String columns are copied with no null test, so a NULL CheckDate arrives as an empty
            // string rather than null; the same holds for every plain string assignment below.
            mdl.CheckDate = iDataReader["CheckDate"].ToString();
            // The value is turned into text with the current culture and parsed back with the same
            // culture, so the decimal separator matches on both sides of the round trip.
            if (iDataReader["CheckPrice"].ToString() != string.Empty) { mdl.CheckPrice = double.Parse(iDataReader["CheckPrice"].ToString()); }
            mdl.CheckFor = iDataReader["CheckFor"].ToString();
            mdl.CheckSubject = iDataReader["CheckSubject"].ToString();
            mdl.AccountName = iDataReader["AccountName"].ToString();
            mdl.CheckStatus = iDataReader["CheckStatus"].ToString();
            mdl.NationalId = iDataReader["NationalId"].ToString();
            mdl.SayadNo = iDataReader["SayadNo"].ToString();
            if (iDataReader["GSanadradID"].ToString() != string.Empty) { mdl.GSanadradID = new Guid(iDataReader["GSanadradID"].ToString()); }
            if (iDataReader["GOperID"].ToString() != string.Empty) { mdl.GOperID = new Guid(iDataReader["GOperID"].ToString()); }
            // byte.Parse throws OverflowException for text outside 0 to 255 and FormatException
            // for text that is not a whole number.
            if (iDataReader["OperKind"].ToString() != string.Empty) { mdl.OperKind = byte.Parse(iDataReader["OperKind"].ToString()); }
            if (iDataReader["GPassID"].ToString() != string.Empty) { mdl.GPassID = new Guid(iDataReader["GPassID"].ToString()); }
            if (iDataReader["GEbtalID"].ToString() != string.Empty) { mdl.GEbtalID = new Guid(iDataReader["GEbtalID"].ToString()); }
            if (iDataReader["GCurrencyTypeID"].ToString() != string.Empty) { mdl.GCurrencyTypeID = new Guid(iDataReader["GCurrencyTypeID"].ToString()); }
            if (iDataReader["CurrencyRate"] != DBNull.Value) { mdl.CurrencyRate = decimal.Parse(iDataReader["CurrencyRate"].ToString()); }
            if (iDataReader["CurrencyPrice"].ToString() != string.Empty) { mdl.CurrencyPrice = decimal.Parse(iDataReader["CurrencyPrice"].ToString()); }
            if (iDataReader["GCompanyID"] != DBNull.Value) { mdl.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString()); }
            if (iDataReader["GAccID"] != DBNull.Value) { mdl.GAccID = new Guid(iDataReader["GAccID"].ToString()); }
            if (iDataReader["PardakhtTypeCode"] != DBNull.Value) { mdl.PardakhtTypeCode = byte.Parse(iDataReader["PardakhtTypeCode"].ToString()); }

            // Reads the Par_ group of account and sub-detail columns. FirstCheck later writes
            // Par_GAccID and Par_GSubDetailID back into the table's GAccID and GSubDetailID
            // columns.
            if (iDataReader["Par_GAccID"] != DBNull.Value) { mdl.Par_GAccID = new Guid(iDataReader["Par_GAccID"].ToString()); }
            mdl.Par_AccCode = iDataReader["Par_AccCode"].ToString();
            mdl.Par_AccName = iDataReader["Par_AccName"].ToString();
            if (iDataReader["Par_GSubDetailID"] != DBNull.Value) { mdl.Par_GSubDetailID = new Guid(iDataReader["Par_GSubDetailID"].ToString()); }
            mdl.Par_SubDetailCode = iDataReader["Par_SubDetailCode"].ToString();
            mdl.Par_SubDetailName = iDataReader["Par_SubDetailName"].ToString();
            
            if (iDataReader["Par_GSubDetailID5"] != DBNull.Value) { mdl.Par_GSubDetailID5 = new Guid(iDataReader["Par_GSubDetailID5"].ToString()); }
            mdl.Par_SubDetailCode5 = iDataReader["Par_SubDetailCode5"].ToString();
            mdl.Par_SubDetailName5 = iDataReader["Par_SubDetailName5"].ToString();
            if (iDataReader["Par_GSubDetailID6"] != DBNull.Value) { mdl.Par_GSubDetailID6 = new Guid(iDataReader["Par_GSubDetailID6"].ToString()); }
            mdl.Par_SubDetailCode6 = iDataReader["Par_SubDetailCode6"].ToString();
            mdl.Par_SubDetailName6 = iDataReader["Par_SubDetailName6"].ToString();

            // GSubDetailID is stored next to the SubDetailCode4 and SubDetailName4 columns; Update
            // and FirstCheck are the shown methods that write it.
            if (iDataReader["GSubDetailID"] != DBNull.Value) { mdl.GSubDetailID = new Guid(iDataReader["GSubDetailID"].ToString()); }
            mdl.SubDetailCode4 = iDataReader["SubDetailCode4"].ToString();
            mdl.SubDetailName4 = iDataReader["SubDetailName4"].ToString();

            if (iDataReader["GSubDetailID5"] != DBNull.Value) { mdl.GSubDetailID5 = new Guid(iDataReader["GSubDetailID5"].ToString()); }
            mdl.SubDetailCode5 = iDataReader["SubDetailCode5"].ToString();
            mdl.SubDetailName5 = iDataReader["SubDetailName5"].ToString();
            if (iDataReader["GSubDetailID6"] != DBNull.Value) { mdl.GSubDetailID6 = new Guid(iDataReader["GSubDetailID6"].ToString()); }
            mdl.SubDetailCode6 = iDataReader["SubDetailCode6"].ToString();
            mdl.SubDetailName6 = iDataReader["SubDetailName6"].ToString();

            // The pass sub-detail columns are set by ChkpPass and cleared by
            // ReturnBaseFromChkpPass, ReturnBaseFromChkpPassWhenDelete and ReturnToBaseStatus.
            if (iDataReader["GPassSubDetailID5"] != DBNull.Value) { mdl.GPassSubDetailID5 = new Guid(iDataReader["GPassSubDetailID5"].ToString()); }
            mdl.PassSubDetailCode5 = iDataReader["PassSubDetailCode5"].ToString();
            mdl.PassSubDetailName5 = iDataReader["PassSubDetailName5"].ToString();
            if (iDataReader["GPassSubDetailID6"] != DBNull.Value) { mdl.GPassSubDetailID6 = new Guid(iDataReader["GPassSubDetailID6"].ToString()); }
            mdl.PassSubDetailCode6 = iDataReader["PassSubDetailCode6"].ToString();
            mdl.PassSubDetailName6 = iDataReader["PassSubDetailName6"].ToString();

            // A SQL bit read through ToString() gives "True" or "False", which bool.Parse accepts.
            if (iDataReader["CreateManualy"] != DBNull.Value) { mdl.CreateManualy = bool.Parse(iDataReader["CreateManualy"].ToString()); }

            return mdl;
        }

        #endregion

        /// <summary>
        /// Reports whether any row in tblCheckDetail already uses this CheckSerial, whatever its
        /// check book, account or status.
        /// </summary>
        public static bool IsDuplicate(long CheckSerial, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand objSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // TOP 1 1 returns the literal 1 for the first match. With no match ExecuteScalar
            // returns null, which is why the test below checks for null before comparing the text.
            objSqlCommand.CommandText = "SELECT TOP 1 1 FROM tblCheckDetail WHERE CheckSerial = @CheckSerial";
            objSqlCommand.Parameters.AddWithValue("@CheckSerial", CheckSerial);
            var chk = objSqlCommand.ExecuteScalar();
            bool isDuplicate = false;
            if (chk != null && chk.ToString() == "1")
                isDuplicate = true;

            DorsanexConnectionManager.CloseConnection(objSqlCommand.Connection, sqlTran);
            return isDuplicate;
        }

        /// <summary>
        /// Adds one row through the stored procedure usp_tblcheckDetailInsert and returns the Guid
        /// that the procedure gives back as its first column. This signature takes CurrencyRate
        /// before CurrencyPrice, while Update takes them the other way round, so positional callers
        /// must follow each signature separately.
        /// </summary>
        public static Guid Insert(Guid GcheckId, long checkSerial, Guid GaccountId, string checkDate, double checkPrice, string checkFor, string checkSubject,
                                            string checkStatus, Guid GsanadradID, Guid GoperID, byte operKind, Guid GpassID, Guid GebtalID, Guid GCurrencyTypeID,
                                            decimal CurrencyRate, decimal CurrencyPrice,Guid gCompanyID, bool CreateManualy = false, string SayadNo = "", string NationalId = "", SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {

            // For a stored procedure, SqlClient binds parameters by name, so the order of the
            // AddWithValue calls below does not have to match the procedure's parameter order.
            SqlCommand objSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            objSqlCommand.CommandText = "usp_tblcheckDetailInsert";
            objSqlCommand.CommandType = CommandType.StoredProcedure;
            objSqlCommand.Parameters.AddWithValue("@GCheckId", GcheckId);
            objSqlCommand.Parameters.AddWithValue("@CheckSerial", checkSerial);
            objSqlCommand.Parameters.AddWithValue("@GAccountId", GaccountId);
            objSqlCommand.Parameters.AddWithValue("@CheckDate", checkDate);
            objSqlCommand.Parameters.AddWithValue("@CheckPrice", checkPrice);
            objSqlCommand.Parameters.AddWithValue("@CheckFor", checkFor);
            objSqlCommand.Parameters.AddWithValue("@CheckSubject", checkSubject);
            objSqlCommand.Parameters.AddWithValue("@CheckStatus", checkStatus);
            objSqlCommand.Parameters.AddWithValue("@GSanadradID", GsanadradID);
            objSqlCommand.Parameters.AddWithValue("@GOperID", GoperID);
            objSqlCommand.Parameters.AddWithValue("@OperKind", operKind);
            objSqlCommand.Parameters.AddWithValue("@GPassID", GpassID);
            objSqlCommand.Parameters.AddWithValue("@GEbtalID", GebtalID);
            objSqlCommand.Parameters.AddWithValue("@GCurrencyTypeID", GCurrencyTypeID);
            objSqlCommand.Parameters.AddWithValue("@CurrencyPrice", CurrencyPrice);
            objSqlCommand.Parameters.AddWithValue("@CurrencyRate", CurrencyRate);
            objSqlCommand.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            // The optional CreateManualy, NationalId and SayadNo arguments default to false and
            // empty strings, and those defaults are sent as real values, not as SQL NULL.
            objSqlCommand.Parameters.AddWithValue("@CreateManualy", CreateManualy);
            objSqlCommand.Parameters.AddWithValue("@NationalId", NationalId);
            objSqlCommand.Parameters.AddWithValue("@SayadNo", SayadNo);

            // ExecuteScalar's value is turned into text and parsed as a Guid. If the procedure
            // returns no row, calling ToString on null throws NullReferenceException, and text
            // that is not a Guid throws FormatException.
            var gId = new Guid(objSqlCommand.ExecuteScalar().ToString());
            
            DorsanexConnectionManager.CloseConnection(objSqlCommand.Connection, sqlTran);
            return gId;
        }
        
        /// <summary>
        /// Returns the mapped View_CheckDetail row with this GSerialId, or null when no row
        /// matches.
        /// </summary>
        public static CheckDetailModel Select(Guid GserialId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand objSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            objSqlCommand.CommandText = "SELECT * FROM View_CheckDetail WHERE GSerialId = @GSerialId";
            objSqlCommand.Parameters.AddWithValue("@GSerialId", GserialId);
            IDataReader objIdataReader = objSqlCommand.ExecuteReader();
            CheckDetailModel mdl = null;
            if (objIdataReader.Read())
                mdl = ConvertDataRowToObject(objIdataReader);

            // Closing the reader first frees a shared caller connection. Without MARS, a
            // SqlConnection cannot run a new command while a reader is still open on it.
            objIdataReader.Close();
            DorsanexConnectionManager.CloseConnection(objSqlCommand.Connection, sqlTran);
            return mdl;
        }

        /// <summary>
        /// Lists every view row tied to one operation Guid and OperKind, or an empty list when none
        /// match. SelectByPardakhtID runs the same filter but takes its arguments in the order
        /// (Guid, byte).
        /// </summary>
        public static List<CheckDetailModel> SelectAll(byte OperKind,Guid GOperId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand objSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            objSqlCommand.CommandText = "SELECT * FROM View_CheckDetail Where GOperId = @GOperId And OperKind = @OperKind";
            objSqlCommand.Parameters.AddWithValue("@GOperId", GOperId);
            objSqlCommand.Parameters.AddWithValue("@OperKind", OperKind);
            IDataReader objIdataReader = objSqlCommand.ExecuteReader();
            List<CheckDetailModel> lstMdl = new List<CheckDetailModel>();
            while (objIdataReader.Read())
                lstMdl.Add(ConvertDataRowToObject(objIdataReader));

            objIdataReader.Close();
            DorsanexConnectionManager.CloseConnection(objSqlCommand.Connection, sqlTran);
            return lstMdl;
        }

        /// <summary>
        /// Overwrites one row, keyed by GSerialId, through the stored procedure
        /// usp_checkDetailUpdate. Unlike Insert, this signature takes CurrencyPrice before
        /// CurrencyRate, and it also carries PardakhtTypeCode and the sub-detail Guids.
        /// </summary>
        public static void Update(Guid GserialId, Guid GcheckId, long checkSerial, Guid GaccountId, string checkDate, double checkPrice, string checkFor, string checkSubject,
                                            string checkStatus, Guid GsanadradID, Guid GoperID, byte operKind, Guid GpassID, Guid GebtalID, Guid GCurrencyTypeID,
                                            decimal CurrencyPrice, decimal CurrencyRate, byte PardakhtTypeCode, Guid GSubDetailID = default(Guid),
                                            Guid GSubDetailID5 = default(Guid), Guid GSubDetailID6 = default(Guid), Guid GPassSubDetailID5 = default(Guid), Guid GPassSubDetailID6 = default(Guid), string SayadNo = "", string NationalId = "", SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {

            SqlCommand objSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            objSqlCommand.CommandText = "usp_checkDetailUpdate";
            objSqlCommand.CommandType = CommandType.StoredProcedure;
            
            objSqlCommand.Parameters.AddWithValue("@GSerialId", GserialId);
            objSqlCommand.Parameters.AddWithValue("@GCheckId", GcheckId);
            objSqlCommand.Parameters.AddWithValue("@CheckSerial", checkSerial);
            objSqlCommand.Parameters.AddWithValue("@GAccountId", GaccountId);
            objSqlCommand.Parameters.AddWithValue("@CheckDate", checkDate);
            objSqlCommand.Parameters.AddWithValue("@CheckPrice", checkPrice);
            objSqlCommand.Parameters.AddWithValue("@CheckFor", checkFor);
            objSqlCommand.Parameters.AddWithValue("@CheckSubject", checkSubject);
            objSqlCommand.Parameters.AddWithValue("@CheckStatus", checkStatus);
            objSqlCommand.Parameters.AddWithValue("@GSanadradID", GsanadradID);
            objSqlCommand.Parameters.AddWithValue("@GOperID", GoperID);
            objSqlCommand.Parameters.AddWithValue("@OperKind", operKind);
            objSqlCommand.Parameters.AddWithValue("@GPassID", GpassID);
            objSqlCommand.Parameters.AddWithValue("@GEbtalID", GebtalID);
            objSqlCommand.Parameters.AddWithValue("@GCurrencyTypeID", GCurrencyTypeID);
            objSqlCommand.Parameters.AddWithValue("@CurrencyPrice", CurrencyPrice);
            objSqlCommand.Parameters.AddWithValue("@CurrencyRate", CurrencyRate);

            objSqlCommand.Parameters.AddWithValue("@PardakhtTypeCode", PardakhtTypeCode);

            // The optional sub-detail Guids default to default(Guid). That is an ordinary Guid
            // value, so an omitted argument is sent as that value rather than as SQL NULL.
            objSqlCommand.Parameters.AddWithValue("@GSubDetailID", GSubDetailID);
            objSqlCommand.Parameters.AddWithValue("@GSubDetailID5", GSubDetailID5);
            objSqlCommand.Parameters.AddWithValue("@GSubDetailID6", GSubDetailID6);
            
            objSqlCommand.Parameters.AddWithValue("@GPassSubDetailID5", GPassSubDetailID5);
            objSqlCommand.Parameters.AddWithValue("@GPassSubDetailID6", GPassSubDetailID6);

            // The optional NationalId and SayadNo default to empty strings, which the procedure
            // receives as values.
            objSqlCommand.Parameters.AddWithValue("@NationalId", NationalId);
            objSqlCommand.Parameters.AddWithValue("@SayadNo", SayadNo);

            objSqlCommand.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(objSqlCommand.Connection, sqlTran);
        }

        /// <summary>
        /// Deletes the row with this GSerialId. ExecuteNonQuery's row count is discarded, so
        /// deleting an id that does not exist completes without error.
        /// </summary>
        public static void Delete(Guid GserialId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sqlStr = "Delete From tblCheckDetail Where GSerialId = @GSerialId";
            SqlCommand objSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            objSqlCommand.CommandText = sqlStr;
            objSqlCommand.Parameters.AddWithValue("@GSerialId", GserialId);
            objSqlCommand.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(objSqlCommand.Connection, sqlTran);
        }

        /// <summary>
        /// Returns the rows of one bank account that have the given status, leaving out rows whose
        /// GSerialId is already in lstCheckDetailM. Only the GSerialId of each list item is used,
        /// and the list must not be null because its Count is read.
        /// </summary>
        public static List<CheckDetailModel> SelectCheckDetailForLookUpChkP(Guid GAccountId, string CheckStatus, List<CheckDetailModel> lstCheckDetailM, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand objSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            
            // The column list is narrower than View_CheckDetail's, so the rows are mapped with
            // ConvertDataRowToObjectCheckDetail, which reads only four of these columns.
            objSqlCommand.CommandText = @"SELECT  tblCheckDetail.SerialId, tblCheckDetail.GSerialId, tblCheckDetail.GCheckId, tblCheckDetail.CheckSerial, CAST(tblCheckDetail.CheckSerial AS Varchar(10)) AS cSerial, tblCheckDetail.GAccountId, tblCheckDetail.CheckDate, 
                         tblCheckDetail.CheckPrice, tblCheckDetail.CheckFor, tblCheckDetail.CheckSubject, tblCheckDetail.CheckStatus, tblCheckDetail.GSanadradID, tblAccountNo.GAccID
                    FROM            tblCheckDetail INNER JOIN
                         tblAccountNo ON tblCheckDetail.GAccountId = tblAccountNo.GAccountId";

            // The base text ends with the join, so the WHERE clause is added here, and the
            // optional NOT IN clause is appended after it.
            objSqlCommand.CommandText += " Where  tblAccountNo.GAccountId = @GAccountId AND CheckStatus = @CheckStatus";
            var strGSerialIds = "";
            // Builds a quoted, comma-led list. For two items with ids A and B the loop gives
            // ",'A','B'", and the Substring(1) below drops the leading comma to give "'A','B'".
            foreach (var item in lstCheckDetailM)
            {
                strGSerialIds += (",'" + item.GSerialId.ToString() + "'");
            }

            // With an empty list the NOT IN clause is left out entirely, because NOT IN() with
            // nothing inside is not valid T-SQL.
            if (lstCheckDetailM.Count > 0)
            {
                strGSerialIds = strGSerialIds.Trim().Substring(1);
                objSqlCommand.CommandText += " AND GSerialId NOT IN(" + strGSerialIds.Trim() + ")";
            }

            objSqlCommand.Parameters.AddWithValue("GAccountId", GAccountId);
            // A null CheckStatus would leave the parameter with no value and the command would
            // fail, so null is sent as an empty string instead.
            objSqlCommand.Parameters.AddWithValue("@CheckStatus", CheckStatus ?? string.Empty);

            IDataReader objIdataReader = objSqlCommand.ExecuteReader();
            List<CheckDetailModel> lstMdl = new List<CheckDetailModel>();

            while (objIdataReader.Read())
                lstMdl.Add(ConvertDataRowToObjectCheckDetail(objIdataReader));

            objIdataReader.Close();
            DorsanexConnectionManager.CloseConnection(objSqlCommand.Connection, sqlTran);
            return lstMdl;

        }
        /// <summary>
        /// Fills only GSerialId, CheckSerial, GAccountId and GCheckId. There is no null test, so a
        /// NULL in any of these columns becomes an empty string and makes Guid.Parse or Int64.Parse
        /// throw FormatException.
        /// </summary>
        private static CheckDetailModel ConvertDataRowToObjectCheckDetail(IDataReader dr)
        {
            var mdl = new CheckDetailModel();
            mdl.GSerialId = Guid.Parse(dr["GSerialId"].ToString());
            mdl.CheckSerial = Int64.Parse(dr["CheckSerial"].ToString());
            mdl.GAccountId = Guid.Parse(dr["GAccountId"].ToString());
            mdl.GCheckId = Guid.Parse(dr["GCheckId"].ToString());
            return mdl;
        }

        /// <summary>
        /// Returns the first view row with both this serial and this status, or null. No ORDER BY
        /// is given, so if several rows match, which one is returned depends on how the server
        /// reads the view.
        /// </summary>
        public static CheckDetailModel SelectByCheckSerial(string CheckStatus, long CheckSerial, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand objSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            objSqlCommand.CommandText = @"Select * From View_CheckDetail 
                        WHERE     (CheckSerial = @CheckSerial) AND CheckStatus= @CheckStatus";
            objSqlCommand.Parameters.AddWithValue("@CheckSerial", CheckSerial);
            objSqlCommand.Parameters.AddWithValue("@CheckStatus", CheckStatus);
            IDataReader objIdataReader = objSqlCommand.ExecuteReader();
            CheckDetailModel mdl = null;
            if (objIdataReader.Read())
                mdl = ConvertDataRowToObject(objIdataReader);

            objIdataReader.Close();
            DorsanexConnectionManager.CloseConnection(objSqlCommand.Connection, sqlTran);
            return mdl;
        }

        /// <summary>
        /// Resets one row to status 0 and sets its date, price, text fields, operation, pass and
        /// cancellation links, currency fields and all sub-detail ids to NULL. CheckSerial,
        /// GCheckId and GAccountId are kept, so the row stays in its check book. FreeCheck resets
        /// fewer columns.
        /// </summary>
        public static void ReturnToBaseStatus(Guid GserialID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand objSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The embedded \r\n only breaks the SQL text across lines and does not change the
            // statement.
            objSqlCommand.CommandText = "UPDATE tblCheckDetail SET CheckDate = null, CheckPrice = null, CheckFor = null, CheckSubject = null, CheckStatus = 0, GOperID = null, OperKind = null, GsanadradID = null, GPassID = null, GEbtalID = null, GCurrencyTypeID = null, CurrencyPrice = null, CurrencyRate = null, \r\n" +
                                        "GSubDetailID = NULL, GSubDetailID5 = NULL, GSubDetailID6 = NULL, GPassSubDetailID5 = NULL, GPassSubDetailID6 = NULL WHERE GSerialID = @GSerialID";
            objSqlCommand.Parameters.AddWithValue("@GSerialID", GserialID);
            objSqlCommand.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(objSqlCommand.Connection, sqlTran);
        }
        
        /// <summary>
        /// Same filter as SelectAll(byte, Guid): GOperID must equal the given payment id and
        /// OperKind must match, and the result is an empty list when none match.
        /// </summary>
        public static List<CheckDetailModel> SelectByPardakhtID(Guid GPardakhtID, byte OperKind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand objSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            objSqlCommand.CommandText = "SELECT * FROM View_CheckDetail WHERE GOperID = @GPardakhtID AND OperKind = @OperKind";
            objSqlCommand.Parameters.AddWithValue("@GPardakhtID", GPardakhtID);
            objSqlCommand.Parameters.AddWithValue("@OperKind", OperKind);
            IDataReader objIdataReader = objSqlCommand.ExecuteReader();
            List<CheckDetailModel> lstMdl = new List<CheckDetailModel>();
            while (objIdataReader.Read())
                lstMdl.Add(ConvertDataRowToObject(objIdataReader));

            objIdataReader.Close();
            DorsanexConnectionManager.CloseConnection(objSqlCommand.Connection, sqlTran);
            return lstMdl;
        }

        /// <summary>
        /// Returns the status name joined from ChkpStatus for one row. Because the join is INNER, a
        /// missing row or a status code with no ChkpStatus entry gives no result. ExecuteScalar
        /// then returns null and ToString throws NullReferenceException. A NULL name comes back as
        /// DBNull and turns into an empty string.
        /// </summary>
        public static string Fetch_CheckStatusName(Guid GserialId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand objSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            objSqlCommand.CommandText = @"SELECT     dbo.ChkpStatus.ChkpStatusName
            FROM         dbo.tblCheckDetail INNER JOIN dbo.ChkpStatus ON dbo.tblCheckDetail.CheckStatus = dbo.ChkpStatus.ChkpStatusCode
            WHERE     (dbo.tblCheckDetail.GSerialId = @GSerialId)";

            objSqlCommand.Parameters.AddWithValue("@GSerialId", GserialId);
            string obj = objSqlCommand.ExecuteScalar().ToString();

            DorsanexConnectionManager.CloseConnection(objSqlCommand.Connection, sqlTran);
            return obj;
        }
         
        /// <summary>
        /// Returns every View_CheckDetail row with no filter.
        /// </summary>
        public static List<CheckDetailModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand objSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            objSqlCommand.CommandText = "SELECT * FROM View_CheckDetail";
            IDataReader objIdataReader = objSqlCommand.ExecuteReader();
            List<CheckDetailModel> lstMdl = new List<CheckDetailModel>();
            while (objIdataReader.Read())
                lstMdl.Add(ConvertDataRowToObject(objIdataReader));

            objIdataReader.Close();
            DorsanexConnectionManager.CloseConnection(objSqlCommand.Connection, sqlTran);
            return lstMdl;
        }

        /// <summary>
        /// Filters on the view's integer CheckId. The Guid overload below filters on GCheckId
        /// instead, and the type of the argument decides which overload runs.
        /// </summary>
        public static List<CheckDetailModel> SelectAllByCheckID(int CheckId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand objSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            objSqlCommand.CommandText = @"SELECT * FROM View_CheckDetail WHERE (CheckId = @CheckId)";
            objSqlCommand.Parameters.AddWithValue("@CheckId", CheckId);
            List<CheckDetailModel> lstMdl = new List<CheckDetailModel>();
            IDataReader objIdataReader = objSqlCommand.ExecuteReader();
            while (objIdataReader.Read())
                lstMdl.Add(ConvertDataRowToObject(objIdataReader));

            objIdataReader.Close();
            DorsanexConnectionManager.CloseConnection(objSqlCommand.Connection, sqlTran);
            return lstMdl;
        }

        /// <summary>
        ///چون برای حذف چک ها ضرورتی ندارد که لند ضبط شده مورد استفاده قرار نگیرد ولی برای دلایل نمایش گزارش باید از لندی که برای چک ها تعریف شد استفاده گردد لذا به صورت اصولی این 
        /// متهد ایجاد گردید
        /// </summary>
        public static List<CheckDetailModel> SelectAllByCheckID(Guid GCheckId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Returns every view row of one check book by GCheckId. DeleteByCheckID removes the
            // same set of rows from tblCheckDetail.
            SqlCommand objSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            objSqlCommand.CommandText = @"SELECT * FROM View_CheckDetail 
                    WHERE     (GCheckId = @GCheckId)";
            objSqlCommand.Parameters.AddWithValue("@GCheckId", GCheckId);
            IDataReader objIdataReader = objSqlCommand.ExecuteReader();
            List<CheckDetailModel> lstMdl = new List<CheckDetailModel>();
            while (objIdataReader.Read())
                lstMdl.Add(ConvertDataRowToObject(objIdataReader));

            objIdataReader.Close();
            DorsanexConnectionManager.CloseConnection(objSqlCommand.Connection, sqlTran);
            return lstMdl;
        }

        /// <summary>
        /// Deletes all rows of one check book in a single statement; T-SQL allows DELETE without
        /// FROM.
        /// </summary>
        public static void DeleteByCheckID(Guid GCheckId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand objSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            objSqlCommand.CommandText = "DELETE tblCheckDetail WHERE GCheckId = @GCheckId";
            objSqlCommand.Parameters.AddWithValue("@GCheckId", GCheckId);
            objSqlCommand.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(objSqlCommand.Connection, sqlTran);
        }

        /// <summary>
        /// Clears only date, price, CheckFor and CheckSubject and sets status '0'. Unlike
        /// ReturnToBaseStatus it leaves GOperID, OperKind, the pass, cancellation, currency and
        /// sub-detail columns as they were.
        /// </summary>
        public static void FreeCheck(Guid GserialId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand objSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            objSqlCommand.CommandText = "UPDATE tblCheckDetail SET CheckDate = null,CheckPrice = null,CheckFor = null,CheckSubject = null, CheckStatus = '0' WHERE GSerialId = @GSerialId";
            objSqlCommand.Parameters.AddWithValue("@GSerialId", GserialId);
            objSqlCommand.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(objSqlCommand.Connection, sqlTran);
        }

        /// <summary>
        /// Sets only CheckStatus to the caller's value. GEbtalID is not written here; among the
        /// shown methods, Insert and Update write it, and ReturnEbtalChkp finds rows by it.
        /// </summary>
        public static void EbtalCheck(Guid GserialId, string CheckStatus, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand objSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            objSqlCommand.CommandText = "UPDATE tblCheckDetail SET CheckStatus = @CheckStatus WHERE GSerialId = @GSerialId";
            objSqlCommand.Parameters.AddWithValue("@GSerialId", GserialId);
            objSqlCommand.Parameters.AddWithValue("@CheckStatus", CheckStatus);
            objSqlCommand.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(objSqlCommand.Connection, sqlTran);
        }

        /// <summary>
        ///چون چک های جاری به حالت وصولی برنمیگردد لذا فیلد تاریخ چک نیز نباید صفر گردد
        /// و می بایست قبل از اصلاح مهلت تسویه چک چک  چک جاری را به حالت پیشین بازگشت داد و سپس مهلت تسویه مربوطه را اصلاح کرد
        /// مگر در برگشت قطعی که ما در آن مرحله باشیم
        /// </summary>
        public static void PrevVosol(Guid GserialId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Sets status '7' and changes no other column, so CheckDate and every link column keep
            // their values.
            SqlCommand objSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            objSqlCommand.CommandText = "UPDATE tblCheckDetail SET CheckStatus = '7' WHERE GSerialId = @GSerialId";
            objSqlCommand.Parameters.AddWithValue("@GSerialId", GserialId);
            objSqlCommand.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(objSqlCommand.Connection, sqlTran);
        }

        /// <summary>
        /// Writes the model's editable fields to the row with mdl.GSerialId. GAccID and
        /// GSubDetailID take the model's Par_ values, while GSubDetailID5 and GSubDetailID6 take
        /// the plain fields. String fields filled by ConvertDataRowToObject hold empty strings, not
        /// null, so they always give their parameters a value.
        /// </summary>
        public static void FirstCheck(CheckDetailModel mdl, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand objSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            objSqlCommand.CommandText = @"UPDATE tblCheckDetail SET 
        CheckStatus = @CheckStatus, CheckSerial = @CheckSerial, CheckPrice = @CheckPrice, CheckFor = @CheckFor, CheckSubject = @CheckSubject, CheckDate = @CheckDate, 
        PardakhtTypeCode = @PardakhtTypeCode, GAccID = @GAccID, GSubDetailID = @GSubDetailID, GSubDetailID5 = @GSubDetailID5, GSubDetailID6 = @GSubDetailID6
WHERE GSerialId = @GSerialId";

            objSqlCommand.Parameters.AddWithValue("@GSerialId", mdl.GSerialId);
            objSqlCommand.Parameters.AddWithValue("@CheckSerial", mdl.CheckSerial);
            objSqlCommand.Parameters.AddWithValue("@CheckPrice", mdl.CheckPrice);
            objSqlCommand.Parameters.AddWithValue("@CheckFor", mdl.CheckFor);
            objSqlCommand.Parameters.AddWithValue("@CheckSubject", mdl.CheckSubject);
            objSqlCommand.Parameters.AddWithValue("@CheckStatus", mdl.CheckStatus);
            objSqlCommand.Parameters.AddWithValue("@CheckDate", mdl.CheckDate);
            objSqlCommand.Parameters.AddWithValue("@PardakhtTypeCode", mdl.PardakhtTypeCode);
            // This is the point where the Par_ account and sub-detail ids read from the view
            // become the row's own GAccID and GSubDetailID.
            objSqlCommand.Parameters.AddWithValue("@GAccID", mdl.Par_GAccID);
            objSqlCommand.Parameters.AddWithValue("@GSubDetailID", mdl.Par_GSubDetailID);
            objSqlCommand.Parameters.AddWithValue("@GSubDetailID5", mdl.GSubDetailID5);
            objSqlCommand.Parameters.AddWithValue("@GSubDetailID6", mdl.GSubDetailID6);
            objSqlCommand.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(objSqlCommand.Connection, sqlTran);
        }
        
        public static void VosuleCheckForVariz(CheckDetailModel mdl, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Updates five columns of one row: date, price, CheckFor, CheckSubject and status.
            // Operation, pass and cancellation links are not touched.
            SqlCommand objSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            objSqlCommand.CommandText = @" UPDATE    tblCheckDetail
                    SET   CheckDate = @CheckDate, CheckPrice = @CheckPrice, CheckFor = @CheckFor, CheckSubject = @CheckSubject, CheckStatus = @CheckStatus
                    WHERE (GSerialId = @GSerialId)";

            objSqlCommand.Parameters.AddWithValue("@GSerialId", mdl.GSerialId);
            objSqlCommand.Parameters.AddWithValue("@CheckPrice", mdl.CheckPrice);
            objSqlCommand.Parameters.AddWithValue("@CheckFor", mdl.CheckFor);
            objSqlCommand.Parameters.AddWithValue("@CheckSubject", mdl.CheckSubject);
            objSqlCommand.Parameters.AddWithValue("@CheckDate", mdl.CheckDate);
            objSqlCommand.Parameters.AddWithValue("@CheckStatus", mdl.CheckStatus);

            objSqlCommand.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(objSqlCommand.Connection, sqlTran);
        }
        /// <summary>
        /// مرتبط با برگردان وصولی چکهای دریافتی که قبلا به حساب واریز شده اند
        /// و در حال حاضر در ماژول حسابداری فعال میباشد
        /// </summary>
        public static void ReturnVosuleCheckForVariz(Guid GSerialId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Resets one row to status 0. It writes zero and empty text rather than NULL for
            // price, CheckFor, CheckSubject and OperKind, and clears GOperID, GPassID and
            // GEbtalID. GSanadradID, currency and sub-detail columns stay, unlike in
            // ReturnToBaseStatus.
            SqlCommand objSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            objSqlCommand.CommandText = @" UPDATE tblCheckDetail SET CheckDate = NULL, CheckPrice = 0, CheckFor = '', CheckSubject = '', CheckStatus = 0, 
                                            GOperID = NULL, OperKind = '', GPassID = NULL , GEbtalID = NULL  WHERE GSerialId = @GSerialId";
            objSqlCommand.Parameters.AddWithValue("@GSerialId", GSerialId);
            objSqlCommand.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(objSqlCommand.Connection, sqlTran);
        }

        public static void ReturnEbtalChkp(Guid GebtalID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Keyed by GEbtalID rather than GSerialId, so every row linked to this cancellation
            // goes back to status '1' at once and loses the link.
            SqlCommand objSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            objSqlCommand.CommandText = @"UPDATE tblCheckDetail Set GEbtalID = null, CheckStatus = '1' WHERE GEbtalID = @GEbtalID";
            objSqlCommand.Parameters.AddWithValue("@GEbtalID", GebtalID);
            objSqlCommand.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(objSqlCommand.Connection, sqlTran);
        }

        /// <summary>
        /// Returns the rows linked to one pass, each with its payment date. The LEFT OUTER JOIN
        /// keeps rows whose GOperID has no tblPardakht row; their PardakhtDate is DBNull and ends
        /// up as an empty string.
        /// </summary>
        public static List<CheckDetailModel> SelectByPassID(Guid GpassID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand objSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            objSqlCommand.CommandText = @"SELECT PardakhtDate, View_CheckDetail.* 
FROM View_CheckDetail LEFT OUTER JOIN tblPardakht ON View_CheckDetail.GOperID = tblPardakht.GPardakhtID 
WHERE GPassID = @GPassID";
            objSqlCommand.Parameters.AddWithValue("@GPassID", GpassID);
            IDataReader objIdataReader = objSqlCommand.ExecuteReader();
            List<CheckDetailModel> lstMdl = new List<CheckDetailModel>();
            while (objIdataReader.Read())
            {
                CheckDetailModel mdl = ConvertDataRowToObject(objIdataReader);
                // ConvertDataRowToObject does not read PardakhtDate, so this extra column from the
                // join is copied here.
                mdl.PardakhtDate = objIdataReader["PardakhtDate"].ToString();
                lstMdl.Add(mdl);
            }

            objIdataReader.Close();
            DorsanexConnectionManager.CloseConnection(objSqlCommand.Connection, sqlTran);
            return lstMdl;
        }

        /// <summary>
        /// مرتبط با برگردان وصولی چکهای پاس شده قبلی در بانک در پرداخت
        /// </summary>
        public static void ReturnBaseFromChkpPass(Guid GpassID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Reverts only the rows under this pass whose status is '2': it clears GPassID and
            // both pass sub-detail ids and sets status 1. Rows under the same pass in any other
            // status keep their link. The IF EXISTS checks the same condition as the UPDATE's
            // WHERE.
            SqlCommand objSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            objSqlCommand.CommandText = @"IF EXISTS(Select 1 From tblCheckDetail where GPassID = @GPassID And CheckStatus = '2')
                                Begin
	                                Update tblCheckDetail set GPassID = null, CheckStatus = 1, GPassSubDetailID5 = NULL, GPassSubDetailID6 = NULL Where GPassID = @GPassID And CheckStatus = '2'
                                End";

            objSqlCommand.Parameters.AddWithValue("@GPassID", GpassID);

            objSqlCommand.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(objSqlCommand.Connection, sqlTran);
        }


        public static void ReturnBaseFromChkpPassWhenDelete(Guid GpassID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Like ReturnBaseFromChkpPass, but with no status filter: every row linked to the pass
            // goes back to status '1' whatever its current status.
            SqlCommand objSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            objSqlCommand.CommandText = @"UPDATE tblCheckDetail SET GPassID = NULL, CheckStatus = '1', GPassSubDetailID5 = NULL, GPassSubDetailID6 = NULL WHERE GPassID = @GPassID";

            objSqlCommand.Parameters.AddWithValue("@GPassID", GpassID);
 
            objSqlCommand.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(objSqlCommand.Connection, sqlTran);
        }
        

        /// <summary>
        /// مرتبط با پاس چکهای در دست اقدام که در بانک پاس شده
        /// </summary>
        public static void ChkpPass(Guid GPassID, Guid GSerialID,Guid GPassSubDetailID5,Guid GPassSubDetailID6, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Links one row to a pass, stores the two pass sub-detail ids and sets status '2'.
            // That status is the one ReturnBaseFromChkpPass looks for when reverting.
            SqlCommand objSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            objSqlCommand.CommandText = "Update tblCheckDetail Set GPassID = @GPassID, CheckStatus = '2', GPassSubDetailID5 = @GPassSubDetailID5, GPassSubDetailID6 = @GPassSubDetailID6 WHERE GSerialID = @GSerialID";
       
            objSqlCommand.Parameters.AddWithValue("@GPassID", GPassID);
            objSqlCommand.Parameters.AddWithValue("@GSerialID", GSerialID);
            objSqlCommand.Parameters.AddWithValue("@GPassSubDetailID5", GPassSubDetailID5);
            objSqlCommand.Parameters.AddWithValue("@GPassSubDetailID6", GPassSubDetailID6);
            
            objSqlCommand.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(objSqlCommand.Connection, sqlTran);
        }

        /// <summary>
        /// Returns a report DataSet. The SQL text starts with AHelper.SdtlCond and reads the temp
        /// table #Sdtl, which has to exist within the same batch. The inner query CHK joins each
        /// row to its status name, pass, cancellation and payment, and the outer query adds
        /// account, coding, sub-detail and payee names. Rows are sorted by CheckDate.
        /// </summary>
        public static DataSet SelectReport(string FromDate, string ToDate, string FromParDate, string ToParDate, decimal FromPrice, decimal ToPrice
            , int CheckStatus, bool ShowEntezam, Guid GuCode, bool ShowAllCheck, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // NowStatusName compares dates with @ToDate. With PardakhtDate after ToDate it gives
            // the first label; with PardakhtDate before ToDate and OpDate after it, the second.
            // Anything else, including PardakhtDate equal to ToDate, gives EndStatusName. OpDate
            // is PassDate when present, else EbtalDate, else ''. A NULL PardakhtTypeCode counts as
            // 1.
            string Cmdtxt = AHelper.SdtlCond + @"SELECT  CHK.SerialId, CHK.GSerialId, CHK.GCheckId, CHK.CheckSerial, CHK.GAccountId, PardakhtNo, GSanadID, CHK.CheckDate, CHK.CheckPrice, CHK.CheckFor, 
    CHK.CheckSubject, CHK.CheckStatus, CHK.GSanadradID, CHK.EndStatusName, CHK.GOperID, CHK.GPassID, CHK.GEbtalID, CHK.SubDetailName, 
    CASE WHEN PardakhtDate > @ToDate THEN N'آماده ثبت' WHEN PardakhtDate < @ToDate AND OpDate > @ToDate THEN N'ثبت شده' 
    ELSE EndStatusName END AS NowStatusName, CHK.OpDate, CHK.PardakhtDate, tblAccountNo.AccountNo, CHK.PassDate, CHK.EbtalDate, 
    tblAccountNo.AccountName, tblCoding.AccCode, tblCoding.AccName, Sdtl.SubDetailCode AS TafzilCode4, ISNULL(T1.PardakhtName, '') AS PardakhtName,
    Sdtl5.SubDetailCode AS TafzilCode5, Sdtl6.SubDetailCode AS TafzilCode6, Sdtl.SubDetailName AS TafzilName4, 
    Sdtl5.SubDetailName AS TafzilName5, Sdtl6.SubDetailName AS TafzilName6, CHK.PardakhtTypeCode, CHK.PardakhtTypeName
FROM #Sdtl AS Sdtl RIGHT OUTER JOIN
    (SELECT tblCheckDetail.SerialId, tblCheckDetail.GSerialId, tblCheckDetail.GCheckId, tblCheckDetail.CheckSerial, tblCheckDetail.GAccountId, 
            tblCheckDetail.CheckDate, tblCheckDetail.CheckPrice, tblCheckDetail.CheckFor, tblCheckDetail.CheckSubject, tblCheckDetail.CheckStatus, 
            tblCheckDetail.GSanadradID, tblCheckDetail.GOperID, tblCheckDetail.GPassID, tblCheckDetail.GEbtalID, '' AS SubDetailName, 
            CASE ISNULL(dbo.tblChkpPass.PassDate, '') WHEN '' THEN ISNULL(dbo.tblChkpEbtal.EbtalDate, '') ELSE dbo.tblChkpPass.PassDate END AS OpDate, 
            tblPardakht.PardakhtDate, ISNULL(ChkpStatus.ChkpStatusName, '') AS EndStatusName, ISNULL(tblCheckDetail.PardakhtTypeCode, 1) AS PardakhtTypeCode, 
            CASE ISNULL(dbo.tblCheckDetail.PardakhtTypeCode, 1) WHEN 2 THEN N'نقدی' WHEN 3 THEN N'اسناد تضمینی' ELSE N'اسناد پرداختنی' END AS PardakhtTypeName, 
            dbo.tblChkpPass.PassDate, dbo.tblChkpEbtal.EbtalDate, tblPardakht.PardakhtNo, tblPardakht.GSanadID
    FROM   ChkpStatus RIGHT OUTER JOIN
            tblCheckDetail ON ChkpStatus.ChkpStatusCode = tblCheckDetail.CheckStatus LEFT OUTER JOIN
            tblChkpPass ON tblCheckDetail.GPassID = tblChkpPass.GPassID LEFT OUTER JOIN
            tblChkpEbtal ON tblCheckDetail.GEbtalID = tblChkpEbtal.GEbtalID LEFT OUTER JOIN
            tblPardakht ON tblCheckDetail.GOperID = tblPardakht.GPardakhtID
    WHERE @ShowAllCheck = 1
		OR ((tblCheckDetail.CheckStatus = @CheckStatus OR @CheckStatus = 0 OR (ISNULL(tblCheckDetail.PardakhtTypeCode, 1) = 3 AND @Entezam = 1)) AND 
			(tblPardakht.PardakhtDate BETWEEN @FromParDate AND @ToParDate OR tblPardakht.PardakhtDate IS NULL) AND
            (   (tblCheckDetail.CheckDate BETWEEN @FromDate AND @ToDate AND ISNULL(tblCheckDetail.PardakhtTypeCode, 1) IN (1, 2)) OR 
                (ISNULL(tblCheckDetail.PardakhtTypeCode, 1) = 3 AND @Entezam = 1)) AND 
            (tblCheckDetail.CheckPrice BETWEEN @FromPrice AND @ToPrice))) AS CHK LEFT OUTER JOIN
    tblAccountNo ON CHK.GAccountId = tblAccountNo.GAccountId LEFT OUTER JOIN
    tblCoding ON tblAccountNo.GAccID = tblCoding.GAccID ON Sdtl.GSubDetailID = tblAccountNo.GAccSubDetailID4 LEFT OUTER JOIN
    #Sdtl AS Sdtl5 ON tblAccountNo.GAccSubDetailID5 = Sdtl5.GSubDetailID LEFT OUTER JOIN
    #Sdtl AS Sdtl6 ON tblAccountNo.GAccSubDetailID6 = Sdtl6.GSubDetailID OUTER APPLY
    (SELECT TOP 1 Cdtl.SubDetailName AS PardakhtName, dbo.PardakhtDetail.GPardakhtID
     FROM    dbo.PardakhtDetail INNER JOIN #Sdtl AS Cdtl ON dbo.PardakhtDetail.GTafzilID = Cdtl.GSubDetailID
     WHERE dbo.PardakhtDetail.GPardakhtID = CHK.GOperID) AS T1
ORDER BY CHK.CheckDate";

            // Filter rules inside CHK: @ShowAllCheck = 1 returns every row and ignores the other
            // filters. Otherwise a row passes when its status equals @CheckStatus, @CheckStatus is
            // 0, or it is type 3 with @Entezam = 1. It also needs its payment date in range or no
            // payment, its check date in range for types 1 and 2, and its price in range.
            SqlCommand objSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            objSqlCommand.CommandText = Cmdtxt;

            // Example: with ShowAllCheck false, CheckStatus 0 and ShowEntezam false, a type 3 row
            // passes the status test but fails the date test, because type 3 is outside (1, 2) and
            // @Entezam is 0. Type 3 rows only appear when ShowEntezam is true.
            objSqlCommand.Parameters.AddWithValue("@ShowAllCheck", ShowAllCheck);
            objSqlCommand.Parameters.AddWithValue("@GuCode", GuCode);
            objSqlCommand.Parameters.AddWithValue("@FromDate", FromDate);
            objSqlCommand.Parameters.AddWithValue("@ToDate", ToDate);
            objSqlCommand.Parameters.AddWithValue("@FromParDate", FromParDate);
            objSqlCommand.Parameters.AddWithValue("@ToParDate", ToParDate);
            objSqlCommand.Parameters.AddWithValue("@FromPrice", FromPrice);
            objSqlCommand.Parameters.AddWithValue("@ToPrice", ToPrice);
            objSqlCommand.Parameters.AddWithValue("@CheckStatus", CheckStatus);
            // The flag is sent as the integer 1 or 0 because the SQL compares @Entezam = 1.
            if (ShowEntezam)
            { objSqlCommand.Parameters.AddWithValue("@Entezam", 1); }
            else
            { objSqlCommand.Parameters.AddWithValue("@Entezam", 0); }
            // #Sdtl is joined as Sdtl, Sdtl5, Sdtl6 and Cdtl. The RIGHT OUTER JOIN keeps each CHK
            // row even when its account has no level-4 sub-detail match. OUTER APPLY TOP 1 has no
            // ORDER BY, so when a payment has several detail rows, which PardakhtName is shown is
            // not fixed.
            DataSet dstRslt = DorsanexConnectionManager.ExecuteDataset(objSqlCommand);
            DorsanexConnectionManager.CloseConnection(objSqlCommand.Connection, sqlTran);

            return dstRslt;
        }

        public static DataSet SelectReport(string FromDate, string ToDate, string FromParDate, string ToParDate, decimal FromPrice, decimal ToPrice
            , string CheckStatusCodes, bool ShowEntezam, Guid GuCode, bool ShowAllCheck, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string Cmdtxt = AHelper.SdtlCond + @"SELECT  CHK.SerialId, CHK.GSerialId, CHK.GCheckId, CHK.CheckSerial, CHK.GAccountId, PardakhtNo, GSanadID, CHK.CheckDate, CHK.CheckPrice, CHK.CheckFor, 
    CHK.CheckSubject, CHK.CheckStatus, CHK.GSanadradID, CHK.EndStatusName, CHK.GOperID, CHK.GPassID, CHK.GEbtalID, CHK.SubDetailName, 
    CASE WHEN PardakhtDate > @ToDate THEN N'آماده ثبت' WHEN PardakhtDate < @ToDate AND OpDate > @ToDate THEN N'ثبت شده' 
    ELSE EndStatusName END AS NowStatusName, CHK.OpDate, CHK.PardakhtDate, tblAccountNo.AccountNo, CHK.PassDate, CHK.EbtalDate, 
    tblAccountNo.AccountName, tblCoding.AccCode, tblCoding.AccName, Sdtl.SubDetailCode AS TafzilCode4, ISNULL(T1.PardakhtName, '') AS PardakhtName,
    Sdtl5.SubDetailCode AS TafzilCode5, Sdtl6.SubDetailCode AS TafzilCode6, Sdtl.SubDetailName AS TafzilName4, 
    Sdtl5.SubDetailName AS TafzilName5, Sdtl6.SubDetailName AS TafzilName6, CHK.PardakhtTypeCode, CHK.PardakhtTypeName
FROM #Sdtl AS Sdtl RIGHT OUTER JOIN
    (SELECT tblCheckDetail.SerialId, tblCheckDetail.GSerialId, tblCheckDetail.GCheckId, tblCheckDetail.CheckSerial, tblCheckDetail.GAccountId, 
            tblCheckDetail.CheckDate, tblCheckDetail.CheckPrice, tblCheckDetail.CheckFor, tblCheckDetail.CheckSubject, tblCheckDetail.CheckStatus, 
            tblCheckDetail.GSanadradID, tblCheckDetail.GOperID, tblCheckDetail.GPassID, tblCheckDetail.GEbtalID, '' AS SubDetailName, 
            CASE ISNULL(dbo.tblChkpPass.PassDate, '') WHEN '' THEN ISNULL(dbo.tblChkpEbtal.EbtalDate, '') ELSE dbo.tblChkpPass.PassDate END AS OpDate, 
            tblPardakht.PardakhtDate, ISNULL(ChkpStatus.ChkpStatusName, '') AS EndStatusName, ISNULL(tblCheckDetail.PardakhtTypeCode, 1) AS PardakhtTypeCode, 
            CASE ISNULL(dbo.tblCheckDetail.PardakhtTypeCode, 1) WHEN 2 THEN N'نقدی' WHEN 3 THEN N'اسناد تضمینی' ELSE N'اسناد پرداختنی' END AS PardakhtTypeName, 
            dbo.tblChkpPass.PassDate, dbo.tblChkpEbtal.EbtalDate, tblPardakht.PardakhtNo, tblPardakht.GSanadID
    FROM   ChkpStatus RIGHT OUTER JOIN
            tblCheckDetail ON ChkpStatus.ChkpStatusCode = tblCheckDetail.CheckStatus LEFT OUTER JOIN
            tblChkpPass ON tblCheckDetail.GPassID = tblChkpPass.GPassID LEFT OUTER JOIN
            tblChkpEbtal ON tblCheckDetail.GEbtalID = tblChkpEbtal.GEbtalID LEFT OUTER JOIN
            tblPardakht ON tblCheckDetail.GOperID = tblPardakht.GPardakhtID
    WHERE  @ShowAllCheck = 1
		OR  (((ISNULL(tblCheckDetail.PardakhtTypeCode, 1) = 3 AND @Entezam = 1) " + CheckStatusCodes + @") AND 
			(tblPardakht.PardakhtDate BETWEEN @FromParDate AND @ToParDate OR tblPardakht.PardakhtDate IS NULL) AND
            (   (tblCheckDetail.CheckDate BETWEEN @FromDate AND @ToDate AND ISNULL(tblCheckDetail.PardakhtTypeCode, 1) IN (1, 2)) OR 
                (ISNULL(tblCheckDetail.PardakhtTypeCode, 1) = 3 AND @Entezam = 1)) AND 
            (tblCheckDetail.CheckPrice BETWEEN @FromPrice AND @ToPrice))) AS CHK LEFT OUTER JOIN
    tblAccountNo ON CHK.GAccountId = tblAccountNo.GAccountId LEFT OUTER JOIN
    tblCoding ON tblAccountNo.GAccID = tblCoding.GAccID ON Sdtl.GSubDetailID = tblAccountNo.GAccSubDetailID4 LEFT OUTER JOIN
    #Sdtl AS Sdtl5 ON tblAccountNo.GAccSubDetailID5 = Sdtl5.GSubDetailID LEFT OUTER JOIN
    #Sdtl AS Sdtl6 ON tblAccountNo.GAccSubDetailID6 = Sdtl6.GSubDetailID OUTER APPLY
    (SELECT TOP 1 Cdtl.SubDetailName AS PardakhtName, dbo.PardakhtDetail.GPardakhtID
     FROM    dbo.PardakhtDetail INNER JOIN #Sdtl AS Cdtl ON dbo.PardakhtDetail.GTafzilID = Cdtl.GSubDetailID
     WHERE dbo.PardakhtDetail.GPardakhtID = CHK.GOperID) AS T1
ORDER BY CHK.CheckDate";


            // Example: with CheckStatusCodes empty and ShowAllCheck false, the status group
            // reduces to type 3 with @Entezam = 1, so only type 3 rows can be returned, and only
            // when ShowEntezam is true.
            SqlCommand objSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            objSqlCommand.CommandText = Cmdtxt;

            objSqlCommand.Parameters.AddWithValue("@ShowAllCheck", ShowAllCheck);
            objSqlCommand.Parameters.AddWithValue("@GuCode", GuCode);
            objSqlCommand.Parameters.AddWithValue("@FromDate", FromDate);
            objSqlCommand.Parameters.AddWithValue("@ToDate", ToDate);
            objSqlCommand.Parameters.AddWithValue("@FromParDate", FromParDate);
            objSqlCommand.Parameters.AddWithValue("@ToParDate", ToParDate);
            objSqlCommand.Parameters.AddWithValue("@FromPrice", FromPrice);
            objSqlCommand.Parameters.AddWithValue("@ToPrice", ToPrice);

            // As in the other overload, the flag is sent as the integer 1 or 0 for the @Entezam =
            // 1 comparisons.
            if (ShowEntezam)
            { objSqlCommand.Parameters.AddWithValue("@Entezam", 1); }
            else
            { objSqlCommand.Parameters.AddWithValue("@Entezam", 0); }
            DataSet dstRslt = DorsanexConnectionManager.ExecuteDataset(objSqlCommand);
            DorsanexConnectionManager.CloseConnection(objSqlCommand.Connection, sqlTran);

            return dstRslt;
        }

        /// <summary>
        /// Copies models into tblCheckDetail of another database, using a new connection built from
        /// the given connection string. A row is inserted only when its GSerialId is not already
        /// there; existing rows are left unchanged, so running it again adds only the missing ids.
        /// Columns such as SayadNo, NationalId, PardakhtTypeCode and the sub-detail ids are not
        /// copied.
        /// </summary>
        public static void InsertToOtherDB(List<CheckDetailModel> LstCheckDetail, string DestinationSqlConnectionString)
        {
            string sqlStr = "IF NOT EXISTS (SELECT TOP 1 1 FROM [tblCheckDetail] WHERE [GSerialId] = @GSerialId) " +
        "BEGIN " +
        	"INSERT INTO [tblCheckDetail] (GSerialId,[GCheckId],[CheckSerial],[GAccountId],[CheckDate],[CheckPrice],[CheckFor],"
                          + @"[CheckSubject],[CheckStatus],[GSanadradID],[GOperID],[OperKind],[GPassID],[GEbtalID],
								GCurrencyTypeID,CurrencyPrice,CurrencyRate,GCompanyID) VALUES (" +
                                @"@GSerialId,@GCheckId,@CheckSerial,@GAccountId,@CheckDate,@CheckPrice,@CheckFor,
								@CheckSubject,@CheckStatus,@GSanadradID,@GOperID,@OperKind,@GPassID,@GEbtalID,
								@GCurrencyTypeID ,@CurrencyPrice ,@CurrencyRate,@GCompanyID)
END";

            // No transaction is used, so each row's insert commits on its own. If a later row
            // fails, the rows before it stay in the destination.
            SqlConnection sqlcon = new SqlConnection(DestinationSqlConnectionString);
            SqlCommand cmd = sqlcon.CreateCommand();
            cmd.CommandText = sqlStr;
            sqlcon.Open();
            foreach (CheckDetailModel mdl in LstCheckDetail)
            {
                // One command is reused for every model. Clearing the parameters first stops
                // AddWithValue from adding a second set with the same names on the next pass.
                cmd.Parameters.Clear();
   
                cmd.Parameters.AddWithValue("@GSerialId", mdl.GSerialId);
                cmd.Parameters.AddWithValue("@GCheckId", mdl.GCheckId);
                cmd.Parameters.AddWithValue("@CheckSerial", mdl.CheckSerial);
                cmd.Parameters.AddWithValue("@GAccountId", mdl.GAccountId);
                cmd.Parameters.AddWithValue("@CheckDate", mdl.CheckDate);
                cmd.Parameters.AddWithValue("@CheckPrice", mdl.CheckPrice);
                cmd.Parameters.AddWithValue("@CheckFor", mdl.CheckFor);
                cmd.Parameters.AddWithValue("@CheckSubject", mdl.CheckSubject);
                cmd.Parameters.AddWithValue("@CheckStatus", mdl.CheckStatus);
                cmd.Parameters.AddWithValue("@GSanadradID", mdl.GSanadradID);
                cmd.Parameters.AddWithValue("@GOperID", mdl.GOperID);
                cmd.Parameters.AddWithValue("@OperKind", mdl.OperKind);
                cmd.Parameters.AddWithValue("@GPassID", mdl.GPassID);
                cmd.Parameters.AddWithValue("@GEbtalID", mdl.GEbtalID);
                cmd.Parameters.AddWithValue("@GCurrencyTypeID", mdl.GCurrencyTypeID);
                cmd.Parameters.AddWithValue("@CurrencyPrice", mdl.CurrencyPrice);
                cmd.Parameters.AddWithValue("@CurrencyRate", mdl.CurrencyRate);
                cmd.Parameters.AddWithValue("@GCompanyID", mdl.GCompanyID);

                cmd.ExecuteNonQuery();
            }

            sqlcon.Close();
        }

        public static List<CheckDetailModel> SelectAllByChkps(string GChkpIDs, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand objSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // A null or empty input becomes one empty piece, and Guid.Parse then throws
            // FormatException. SQL Server allows at most 2100 parameters per request, which caps
            // the number of ids per call.
            var chkpIds = (GChkpIDs ?? string.Empty).Split(',');
            var paramNames = new List<string>();
            for (int i = 0; i < chkpIds.Length; i++)
            {
                string paramName = "@GChkpID" + i;
                objSqlCommand.Parameters.AddWithValue(paramName, Guid.Parse(chkpIds[i].Trim(' ', '\t', '\r', '\n', '\'', '"')));
                paramNames.Add(paramName);
            }
            // The command text is set after the parameters are added; this is fine because
            // parameters are bound only when the command runs. A repeated id only repeats in the
            // IN list and does not repeat rows.
            objSqlCommand.CommandText = "SELECT * FROM View_CheckDetail WHERE GSerialId IN (" + string.Join(",", paramNames) + ")";

            IDataReader objIdataReader = objSqlCommand.ExecuteReader();
            List<CheckDetailModel> lstMdl = new List<CheckDetailModel>();
            while (objIdataReader.Read())
                lstMdl.Add(ConvertDataRowToObject(objIdataReader));

            objIdataReader.Close();
            DorsanexConnectionManager.CloseConnection(objSqlCommand.Connection, sqlTran);
            return lstMdl;
        }
        
        /// <summary>
        /// Does the same as InsertToOtherDB: rows whose GSerialId already exists in the destination
        /// are skipped and never updated. The only difference is the line layout of the SQL text.
        /// </summary>
        public static void InsertInOtherDB(List<CheckDetailModel> LstCheckDetail, string DestinationSqlConnectionString)
        {
            string sqlStr = "IF NOT EXISTS (SELECT TOP 1 1 FROM [tblCheckDetail] WHERE [GSerialId] = @GSerialId) \r\n" +
	                        "BEGIN \r\n" +
	                        "\tINSERT INTO [tblCheckDetail] (GSerialId,[GCheckId],[CheckSerial],[GAccountId],[CheckDate],[CheckPrice],[CheckFor],\r\n" +
			                        "\t\t\t[CheckSubject],[CheckStatus],[GSanadradID],[GOperID],[OperKind],[GPassID],[GEbtalID],\r\n" +
			                        "\t\t\tGCurrencyTypeID,CurrencyPrice,CurrencyRate,GCompanyID) VALUES (\r\n" +
			                        "\t\t\t@GSerialId, @GCheckId, @CheckSerial, @GAccountId, @CheckDate, @CheckPrice, @CheckFor,\r\n" +
			                        "\t\t\t@CheckSubject, @CheckStatus, @GSanadradID, @GOperID, @OperKind, @GPassID, @GEbtalID,\r\n" +
			                        "\t\t\t@GCurrencyTypeID, @CurrencyPrice, @CurrencyRate, @GCompanyID)\r\n" +
                            "END\r\n" +
                            "--ELSE \r\n" +
                            "--BEGIN \r\n" +
                            "--\tUPDATE [tblCheckDetail] SET \r\n" +
                            "--        [GCheckId] = @GCheckId, [CheckSerial] = @CheckSerial, [GAccountId] = @GAccountId, [CheckDate] = @CheckDate, [CheckPrice] = @CheckPrice, [CheckFor] = @CheckFor, \r\n" +
                            "--\t\t[CheckSubject] = @CheckSubject, [CheckStatus] = @CheckStatus, [GSanadradID] = @GSanadradID, [GOperID] = @GOperID, [OperKind] = @OperKind, [GPassID] = @GPassID, \r\n" +
                            "--        [GEbtalID] = @GEbtalID, [GCurrencyTypeID] = @GCurrencyTypeID, [CurrencyPrice] = @CurrencyPrice, [CurrencyRate] = @CurrencyRate, [GCompanyID] = @GCompanyID\r\n" +
                            "--    WHERE GSerialId = @GSerialId\r\n" +
                            "--END";

            // Rows are committed one at a time with no transaction, so a failure partway through
            // leaves the earlier inserts in place.
            SqlConnection sqlcon = new SqlConnection(DestinationSqlConnectionString);
            SqlCommand cmd = sqlcon.CreateCommand();
            cmd.CommandText = sqlStr;
            sqlcon.Open();
            foreach (CheckDetailModel mdl in LstCheckDetail)
            {
                // Clearing keeps exactly one set of parameters on the reused command for each
                // model.
                cmd.Parameters.Clear();

                cmd.Parameters.AddWithValue("@GSerialId", mdl.GSerialId);
                cmd.Parameters.AddWithValue("@GCheckId", mdl.GCheckId);
                cmd.Parameters.AddWithValue("@CheckSerial", mdl.CheckSerial);
                cmd.Parameters.AddWithValue("@GAccountId", mdl.GAccountId);
                cmd.Parameters.AddWithValue("@CheckDate", mdl.CheckDate);
                cmd.Parameters.AddWithValue("@CheckPrice", mdl.CheckPrice);
                cmd.Parameters.AddWithValue("@CheckFor", mdl.CheckFor);
                cmd.Parameters.AddWithValue("@CheckSubject", mdl.CheckSubject);
                cmd.Parameters.AddWithValue("@CheckStatus", mdl.CheckStatus);
                cmd.Parameters.AddWithValue("@GSanadradID", mdl.GSanadradID);
                cmd.Parameters.AddWithValue("@GOperID", mdl.GOperID);
                cmd.Parameters.AddWithValue("@OperKind", mdl.OperKind);
                cmd.Parameters.AddWithValue("@GPassID", mdl.GPassID);
                cmd.Parameters.AddWithValue("@GEbtalID", mdl.GEbtalID);
                cmd.Parameters.AddWithValue("@GCurrencyTypeID", mdl.GCurrencyTypeID);
                cmd.Parameters.AddWithValue("@CurrencyPrice", mdl.CurrencyPrice);
                cmd.Parameters.AddWithValue("@CurrencyRate", mdl.CurrencyRate);
                cmd.Parameters.AddWithValue("@GCompanyID", mdl.GCompanyID);

                cmd.ExecuteNonQuery();
            }

            sqlcon.Close();
        }

        /// <summary>
        /// Moves every row from the old operation id to the new one. OperKind is not checked, so
        /// rows of any kind with that GOperID are moved.
        /// </summary>
        public static void Update_PardakhtId(Guid GPardakhtID, Guid GPardakhtID_Old, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand objSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            objSqlCommand.CommandText = "UPDATE tblCheckDetail SET GOperID = @GPardakhtID WHERE GOperID = @GPardakhtID_Old ";
            objSqlCommand.Parameters.AddWithValue("@GPardakhtID", GPardakhtID);
            objSqlCommand.Parameters.AddWithValue("@GPardakhtID_Old", GPardakhtID_Old);
            objSqlCommand.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(objSqlCommand.Connection, sqlTran);
        }

        /// <summary>
        /// Returns one check book's rows for display. Columns are renamed with localized headings,
        /// so consumers must look them up by those exact texts. The LEFT OUTER JOINs keep rows that
        /// have no payment, status or OperKind match. Unlike SelectReport, a NULL PardakhtTypeCode
        /// falls to the empty ELSE label here instead of being treated as 1.
        /// </summary>
        public static DataSet SelectForReport(Guid GCheckId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {

            SqlCommand objSqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            objSqlCommand.CommandText = @"SELECT  Chkp.CheckSerial AS [سریال چک], Chkp.CheckDate AS [تاریخ چک], Chkp.CheckPrice AS [مبلغ چک], Chkp.CheckFor AS [در وجه], 
	Chkp.CheckSubject AS بابت, Chkp.CheckStatus, dbo.ChkpStatus.ChkpStatusName AS [وضعیت چک], dbo.OperKind.Title AS [نوع عملیات], 
	CASE Chkp.PardakhtTypeCode WHEN 1 THEN N'اسناد پرداختنی' WHEN 2 THEN N'نقدی' WHEN 3 THEN N'اسناد تضمینی' ELSE N'' END AS [نوع پرداخت],
    Chkp.Par_AccCode AS [کد حساب], Chkp.Par_AccName AS [عنوان حساب], Chkp.Par_SubDetailCode AS [کد دریافت کننده], 
	Chkp.Par_SubDetailName AS [نام دریافت کننده], Chkp.SubDetailCode5 AS [کد سطح 5], Chkp.SubDetailName5 AS [عنوان سطح 5], 
	Chkp.SubDetailCode6 AS [کد سطح 6], Chkp.SubDetailName6 AS [عنوان سطح 6], Par.PardakhtNo AS [شماره پرداخت], Par.PardakhtDate AS [تاریخ پرداخت], 
	Par.[Description] AS [شرح برگه پرداخت], Par.AtfNo AS [عطف پرداخت]
FROM dbo.View_CheckDetail AS Chkp LEFT OUTER JOIN
	dbo.tblPardakht AS Par ON Chkp.GOperID = Par.GPardakhtID LEFT OUTER JOIN
    dbo.ChkpStatus ON Chkp.CheckStatus = dbo.ChkpStatus.ChkpStatusCode LEFT OUTER JOIN
    dbo.OperKind ON Chkp.OperKind = dbo.OperKind.Code
WHERE GCheckId = @GCheckId
ORDER BY [سریال چک]";

            // Only @GCheckId is needed; the result is sorted by the aliased serial column.
            objSqlCommand.Parameters.AddWithValue("@GCheckId", GCheckId);

            DataSet dstRslt = DorsanexConnectionManager.ExecuteDataset(objSqlCommand);
            DorsanexConnectionManager.CloseConnection(objSqlCommand.Connection, sqlTran);


            return dstRslt;


        }

    }
}
