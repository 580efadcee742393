/*
 * Maps rows of the detail table to SaftehDarDetailModel objects and back, with static methods to
 * insert, fetch one row, fetch all rows for a parent GSaftehDarID, update and delete. Writes go to
 * tblSaftehDarDetail, but reads come from View_SaftehDarDetail, which adds account, tafzil and
 * user codes and names next to the stored IDs. Every public method follows the same steps: get a
 * command from DpaConnectionManager.ConfigureCommand, run one parameterised statement, then call
 * DpaConnectionManager.CloseConnection with the same transaction. This lets a caller run several
 * calls on one shared connection and transaction, or pass nothing and let the manager supply the
 * connection.
 */
#region ClassMembers
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using JalnovoAccModel;
#endregion
namespace CaldaNia
{
    /// <summary>
    /// Holds no state. Every member is static, so nothing is shared between calls except the
    /// connection and transaction that the caller passes in.
    /// </summary>
    public sealed class SaftehDarDetailDAL
    {
        #region Constructeur

        /// <summary>
        /// The private constructor stops the class from being instantiated, so callers only use the
        /// static methods.
        /// </summary>
        private SaftehDarDetailDAL()
        {
        }

        #endregion

        #region Fonction Interne
        /// <summary>
        /// Builds a model from the reader's current row, so the caller must already have called
        /// Read and got true. It reads by column name, which means the view must expose every
        /// column named here, including the code and name columns of each optional group.
        /// </summary>
        private static SaftehDarDetailModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            SaftehDarDetailModel SaftehDarDetail = new SaftehDarDetailModel();
            // These columns are parsed without a null check. DBNull.ToString() gives an empty
            // string, and new Guid, int.Parse or decimal.Parse on an empty string throw
            // FormatException, so a null in any of these columns fails the whole read.
            SaftehDarDetail.GSaftehDarDetailID = new Guid(iDataReader["GSaftehDarDetailID"].ToString());
            SaftehDarDetail.GSaftehDarID = new Guid(iDataReader["GSaftehDarID"].ToString());
            SaftehDarDetail.GSaftehCheckID = new Guid(iDataReader["GSaftehCheckID"].ToString());
            SaftehDarDetail.SanadKind = int.Parse(iDataReader["SanadKind"].ToString());
            // SarDate is copied as text, not parsed into a date, so its format is whatever the
            // view returns.
            SaftehDarDetail.SarDate = iDataReader["SarDate"].ToString();
            SaftehDarDetail.SaftehCheckPrice = decimal.Parse(iDataReader["SaftehCheckPrice"].ToString());
            SaftehDarDetail.SaftehCheckDarDesc = iDataReader["SaftehCheckDarDesc"].ToString();
            SaftehDarDetail.SaftehCheckStatus = int.Parse(iDataReader["SaftehCheckStatus"].ToString());
            // Each optional group is keyed on its ID column: the code and name are read only when
            // the ID is not null, and otherwise all three model properties keep their defaults.
            // For example, a row with GDebitAccID set but GDebitTafzilID5 null fills DebitAccCode
            // and DebitAccName and leaves DebitTafzilCode5 and DebitTafzilName5 untouched.
            if (iDataReader["GDebitAccID"] != DBNull.Value)
            {
                SaftehDarDetail.GDebitAccID = new Guid(iDataReader["GDebitAccID"].ToString());
                SaftehDarDetail.DebitAccCode = iDataReader["DebitAccCode"].ToString();
                SaftehDarDetail.DebitAccName = iDataReader["DebitAccName"].ToString();
            }
            if (iDataReader["GDebitTafzilID"] != DBNull.Value)
            {
                SaftehDarDetail.GDebitTafzilID = new Guid(iDataReader["GDebitTafzilID"].ToString());
                SaftehDarDetail.DebitTafzilCode4 = iDataReader["DebitTafzilCode4"].ToString();
                SaftehDarDetail.DebitTafzilName4 = iDataReader["DebitTafzilName4"].ToString();
            }
            if (iDataReader["GDebitTafzilID5"] != DBNull.Value)
            {
                SaftehDarDetail.GDebitTafzilID5 = new Guid(iDataReader["GDebitTafzilID5"].ToString());
                SaftehDarDetail.DebitTafzilCode5 = iDataReader["DebitTafzilCode5"].ToString();
                SaftehDarDetail.DebitTafzilName5 = iDataReader["DebitTafzilName5"].ToString();
            }
            if (iDataReader["GDebitTafzilID6"] != DBNull.Value)
            {
                SaftehDarDetail.GDebitTafzilID6 = new Guid(iDataReader["GDebitTafzilID6"].ToString());
                SaftehDarDetail.DebitTafzilCode6 = iDataReader["DebitTafzilCode6"].ToString();
                SaftehDarDetail.DebitTafzilName6 = iDataReader["DebitTafzilName6"].ToString();
            }
            if (iDataReader["GCreditAccID"] != DBNull.Value)
            {
                SaftehDarDetail.GCreditAccID = new Guid(iDataReader["GCreditAccID"].ToString());
                SaftehDarDetail.CreditAccCode = iDataReader["CreditAccCode"].ToString();
                SaftehDarDetail.CreditAccName = iDataReader["CreditAccName"].ToString();
            }
            if (iDataReader["GCreditTafzilID"] != DBNull.Value)
            {
                SaftehDarDetail.GCreditTafzilID = new Guid(iDataReader["GCreditTafzilID"].ToString());
                SaftehDarDetail.CreditTafzilCode4 = iDataReader["CreditTafzilCode4"].ToString();
                SaftehDarDetail.CreditTafzilName4 = iDataReader["CreditTafzilName4"].ToString();
            }
            if (iDataReader["GCreditTafzilID5"] != DBNull.Value)
            {
                SaftehDarDetail.GCreditTafzilID5 = new Guid(iDataReader["GCreditTafzilID5"].ToString());
                SaftehDarDetail.CreditTafzilCode5 = iDataReader["CreditTafzilCode5"].ToString();
                SaftehDarDetail.CreditTafzilName5 = iDataReader["CreditTafzilName5"].ToString();
            }
            if (iDataReader["GCreditTafzilID6"] != DBNull.Value)
            {
                SaftehDarDetail.GCreditTafzilID6 = new Guid(iDataReader["GCreditTafzilID6"].ToString());
                SaftehDarDetail.CreditTafzilCode6 = iDataReader["CreditTafzilCode6"].ToString();
                SaftehDarDetail.CreditTafzilName6 = iDataReader["CreditTafzilName6"].ToString();
            }
		    // The audit fields follow the same rule. CreatedDate and LastUpdatedDate are read only
		    // when the matching user ID is present, even if the date column itself has a value.
		    if (iDataReader["CreatedBy"] != DBNull.Value)
            {
					SaftehDarDetail.CreatedBy = new Guid(iDataReader["CreatedBy"].ToString());
					SaftehDarDetail.CreatedByName = iDataReader["CreatedByName"].ToString();
					SaftehDarDetail.CreatedDate = iDataReader["CreatedDate"].ToString();
            }
		    if (iDataReader["LastUpdatedBy"] != DBNull.Value)
            {
					SaftehDarDetail.LastUpdatedBy = new Guid(iDataReader["LastUpdatedBy"].ToString());
					SaftehDarDetail.LastUpdatedByName = iDataReader["LastUpdatedByName"].ToString();
					SaftehDarDetail.LastUpdatedDate = iDataReader["LastUpdatedDate"].ToString();
            }
            return SaftehDarDetail;
        }

        #endregion

        #region Fonction Public

        /// <summary>
        /// Returns the ID that the database generated for the new row. Insert writes none of the
        /// audit columns that ConvertDataRowToObject reads, so those columns get whatever the table
        /// supplies for them.
        /// </summary>
        public static Guid Insert(SaftehDarDetailModel SaftehDarDetail, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The new ID is generated in SQL and returned by the final SELECT, so any ID set on
            // the model is ignored.
            cmd.CommandText = @"Declare @GSaftehDarDetailID uniqueidentifier = newid()

                                INSERT INTO [dbo].[tblSaftehDarDetail] ([GSaftehDarDetailID] ,[GSaftehDarID] ,[SanadKind]
                                       ,[GSaftehCheckID],[SarDate],[SaftehCheckPrice],[SaftehCheckDarDesc]
                                       ,[SaftehCheckStatus],[GDebitAccID],[GDebitTafzilID],[GDebitTafzilID5]
                                       ,[GDebitTafzilID6],[GCreditAccID],[GCreditTafzilID],[GCreditTafzilID5],[GCreditTafzilID6])
                                Values (@GSaftehDarDetailID ,@GSaftehDarID ,@SanadKind
                                       ,@GSaftehCheckID,@SarDate,@SaftehCheckPrice,@SaftehCheckDarDesc
                                       ,@SaftehCheckStatus,@GDebitAccID,@GDebitTafzilID,@GDebitTafzilID5
                                       ,@GDebitTafzilID6,@GCreditAccID,@GCreditTafzilID,@GCreditTafzilID5,@GCreditTafzilID6) 
                                Select @GSaftehDarDetailID as Id ";
            // No @GSaftehDarDetailID parameter is added, because that name is declared as a local
            // variable inside the SQL batch; adding it here as well would clash with the DECLARE.
            cmd.Parameters.AddWithValue("@GSaftehDarID",SaftehDarDetail.GSaftehDarID);
            cmd.Parameters.AddWithValue("@SanadKind", SaftehDarDetail.SanadKind);
            cmd.Parameters.AddWithValue("@GSaftehCheckID", SaftehDarDetail.GSaftehCheckID);
            cmd.Parameters.AddWithValue("@SarDate", SaftehDarDetail.SarDate);
            cmd.Parameters.AddWithValue("@SaftehCheckPrice", SaftehDarDetail.SaftehCheckPrice);
            cmd.Parameters.AddWithValue("@SaftehCheckDarDesc", SaftehDarDetail.SaftehCheckDarDesc);
            cmd.Parameters.AddWithValue("@SaftehCheckStatus", SaftehDarDetail.SaftehCheckStatus);
            cmd.Parameters.AddWithValue("@GDebitAccID", SaftehDarDetail.GDebitAccID);
            cmd.Parameters.AddWithValue("@GDebitTafzilID", SaftehDarDetail.GDebitTafzilID);
            cmd.Parameters.AddWithValue("@GDebitTafzilID5", SaftehDarDetail.GDebitTafzilID5);
            cmd.Parameters.AddWithValue("@GDebitTafzilID6", SaftehDarDetail.GDebitTafzilID6);
            cmd.Parameters.AddWithValue("@GCreditAccID", SaftehDarDetail.GCreditAccID);
            cmd.Parameters.AddWithValue("@GCreditTafzilID", SaftehDarDetail.GCreditTafzilID);
            cmd.Parameters.AddWithValue("@GCreditTafzilID5", SaftehDarDetail.GCreditTafzilID5);
            cmd.Parameters.AddWithValue("@GCreditTafzilID6", SaftehDarDetail.GCreditTafzilID6);
            // ExecuteScalar returns the first column of the first row of the result, and in this
            // batch that is the trailing SELECT of the new ID.
            Guid GSaftehDarDetailID = new Guid(cmd.ExecuteScalar().ToString());
            // The result is read before the connection is handed back, and with no try/finally an
            // exception above skips this call.
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return GSaftehDarDetailID;
        }

        /// <summary>
        /// Returns null when no row matches. If more than one row matched, only the first would be
        /// converted.
        /// </summary>
        public static SaftehDarDetailModel Select(Guid GSaftehDarDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM View_SaftehDarDetail WHERE GSaftehDarDetailID = @GSaftehDarDetailID";
            cmd.Parameters.AddWithValue("@GSaftehDarDetailID", GSaftehDarDetailID);
            // The reader is closed before CloseConnection runs, because a connection with an open
            // reader cannot be used for another command.
            IDataReader rows = cmd.ExecuteReader();
            SaftehDarDetailModel SaftehDarDetail = null;
            if(rows.Read()) SaftehDarDetail = ConvertDataRowToObject(rows);
            rows.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return SaftehDarDetail;
        }

        /// <summary>
        /// Returns every detail row whose parent is GSaftehDarID, in whatever order the view
        /// returns them. No match gives an empty list, not null.
        /// </summary>
        public static List<SaftehDarDetailModel> SelectAll(Guid GSaftehDarID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM View_SaftehDarDetail Where GSaftehDarID = @GSaftehDarID";
            cmd.Parameters.AddWithValue("@GSaftehDarID", GSaftehDarID);
            IDataReader rows = cmd.ExecuteReader();
            // Each call to Read moves to the next row, and ConvertDataRowToObject reads only that
            // current row.
            var list = new List<SaftehDarDetailModel>();
            while (rows.Read())list.Add(ConvertDataRowToObject(rows));
            rows.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return list;
        }

        /// <summary>
        /// Overwrites every listed column from the model, including the optional account and tafzil
        /// IDs, so a caller who changes one field must pass a fully loaded model. The row is found
        /// by GSaftehDarDetailID, which is not itself updated, and the audit columns are not
        /// touched.
        /// </summary>
        public static void Update(SaftehDarDetailModel SaftehDarDetail, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"UPDATE [dbo].[tblSaftehDarDetail]
                                   SET [GSaftehDarID] = @GSaftehDarID
                                      ,[SanadKind] = @SanadKind
                                      ,[GSaftehCheckID] = @GSaftehCheckID
                                      ,[SarDate] = @SarDate
                                      ,[SaftehCheckPrice] = @SaftehCheckPrice
                                      ,[SaftehCheckDarDesc] = @SaftehCheckDarDesc
                                      ,[SaftehCheckStatus] = @SaftehCheckStatus
                                      ,[GDebitAccID] = @GDebitAccID
                                      ,[GDebitTafzilID] = @GDebitTafzilID
                                      ,[GDebitTafzilID5] = @GDebitTafzilID5
                                      ,[GDebitTafzilID6] = @GDebitTafzilID6
                                      ,[GCreditAccID] = @GCreditAccID
                                      ,[GCreditTafzilID] = @GCreditTafzilID
                                      ,[GCreditTafzilID5] = @GCreditTafzilID5
                                      ,[GCreditTafzilID6] = @GCreditTafzilID6
                                 WHERE GSaftehDarDetailID = @GSaftehDarDetailID ";
            cmd.Parameters.AddWithValue("@GSaftehDarID", SaftehDarDetail.GSaftehDarID);
            // Parameters are matched by name, so their order here need not follow the SET list.
            cmd.Parameters.AddWithValue("@GSaftehDarDetailID", SaftehDarDetail.GSaftehDarDetailID);
            cmd.Parameters.AddWithValue("@SanadKind", SaftehDarDetail.SanadKind);
            cmd.Parameters.AddWithValue("@GSaftehCheckID", SaftehDarDetail.GSaftehCheckID);
            cmd.Parameters.AddWithValue("@SarDate", SaftehDarDetail.SarDate);
            cmd.Parameters.AddWithValue("@SaftehCheckPrice", SaftehDarDetail.SaftehCheckPrice);
            cmd.Parameters.AddWithValue("@SaftehCheckDarDesc", SaftehDarDetail.SaftehCheckDarDesc);
            cmd.Parameters.AddWithValue("@SaftehCheckStatus", SaftehDarDetail.SaftehCheckStatus);
            cmd.Parameters.AddWithValue("@GDebitAccID", SaftehDarDetail.GDebitAccID);
            cmd.Parameters.AddWithValue("@GDebitTafzilID", SaftehDarDetail.GDebitTafzilID);
            cmd.Parameters.AddWithValue("@GDebitTafzilID5", SaftehDarDetail.GDebitTafzilID5);
            cmd.Parameters.AddWithValue("@GDebitTafzilID6", SaftehDarDetail.GDebitTafzilID6);
            cmd.Parameters.AddWithValue("@GCreditAccID", SaftehDarDetail.GCreditAccID);
            cmd.Parameters.AddWithValue("@GCreditTafzilID", SaftehDarDetail.GCreditTafzilID);
            cmd.Parameters.AddWithValue("@GCreditTafzilID5", SaftehDarDetail.GCreditTafzilID5);
            cmd.Parameters.AddWithValue("@GCreditTafzilID6", SaftehDarDetail.GCreditTafzilID6);
            // The affected-row count is discarded, so an ID that matches no row ends without error
            // and without any change.
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Deletes at most one row, by its primary key, from the base table rather than the view.
        /// The command text is built before the command so it can be assigned in one step.
        /// </summary>
        public static void Delete(Guid GSaftehDarDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sqlCommand = "Delete From tblSaftehDarDetail Where GSaftehDarDetailID = @GSaftehDarDetailID";
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = sqlCommand;
            cmd.Parameters.AddWithValue("@GSaftehDarDetailID", GSaftehDarDetailID);
            // As in Update, a missing ID is not reported: ExecuteNonQuery simply affects zero
            // rows.
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        #endregion
    }
}
