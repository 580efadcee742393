/*
 * Reads and writes tblSaftehParDetail lines, each tied to a header by GSaftehParID and to a
 * tblSafteh row by GSaftehCheckID. Each public method takes an optional connection, transaction
 * and database name, gets its command from DpaConnectionManager.ConfigureCommand and hands the
 * connection and transaction to DpaConnectionManager.CloseConnection afterwards. Reads come from
 * View_SaftehParDetail, which also supplies account and tafzil codes and names, and are mapped by
 * ConvertDataRowToObject. Insert adds the line and also sets SarDate and LastStatus on the linked
 * tblSafteh row; Update and Delete change only the detail table. SaftehParDAL.InsertFirst calls
 * Insert for each line of a new header.
 */
using JalnovoAccModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace CaldaNia
{
    public sealed class SaftehParDetailDAL
    {
        /// <summary>
        /// The members are all static, so the constructor is private to keep instances from being
        /// made.
        /// </summary>
        private SaftehParDetailDAL() { }

        #region Private Methods

        /// <summary>
        /// Maps the current reader row of View_SaftehParDetail to a model. The three IDs,
        /// SanadKind, SarDate, SaftehCheckPrice, SaftehCheckParDesc and SaftehCheckStatus are read
        /// unconditionally, so none of them may be DBNull. DBNull becomes an empty string, and new
        /// Guid, int.Parse and decimal.Parse then throw FormatException.
        /// </summary>
        static SaftehParDetailModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var saftehParDetailModel = new SaftehParDetailModel
            {
                GSaftehParDetailID = new Guid(iDataReader["GSaftehParDetailID"].ToString()),
                GSaftehParID = new Guid(iDataReader["GSaftehParID"].ToString()),                
                GSaftehCheckID = new Guid(iDataReader["GSaftehCheckID"].ToString()),
                SanadKind = int.Parse(iDataReader["SanadKind"].ToString()),
                SarDate = iDataReader["SarDate"].ToString(),
                SaftehCheckPrice = decimal.Parse(iDataReader["SaftehCheckPrice"].ToString()),
                SaftehCheckParDesc = iDataReader["SaftehCheckParDesc"].ToString(),
                SaftehCheckStatus = int.Parse(iDataReader["SaftehCheckStatus"].ToString())
            };


            // Each optional account or tafzil group is keyed on its ID column. When the ID is
            // DBNull, the matching code and name are not read and keep the model's defaults. When
            // the ID is present, the code and name are read without a null check.
            if (iDataReader["GDebitAccID"] != DBNull.Value)
            {
                saftehParDetailModel.GDebitAccID = new Guid(iDataReader["GDebitAccID"].ToString());
                saftehParDetailModel.DebitAccCode = iDataReader["DebitAccCode"].ToString();
                saftehParDetailModel.DebitAccName = iDataReader["DebitAccName"].ToString();
            }

            // The first debit tafzil group uses a 4 suffix on its code and name columns but none
            // on its ID column; the 5 and 6 groups below use the suffix on all three.
            if (iDataReader["GDebitTafzilID"] != DBNull.Value)
            {
                saftehParDetailModel.GDebitTafzilID = new Guid(iDataReader["GDebitTafzilID"].ToString());
                saftehParDetailModel.DebitTafzilCode4 = iDataReader["DebitTafzilCode4"].ToString();
                saftehParDetailModel.DebitTafzilName4 = iDataReader["DebitTafzilName4"].ToString();
            }
            if (iDataReader["GDebitTafzilID5"] != DBNull.Value)
            {
                saftehParDetailModel.GDebitTafzilID5 = new Guid(iDataReader["GDebitTafzilID5"].ToString());
                saftehParDetailModel.DebitTafzilCode5 = iDataReader["DebitTafzilCode5"].ToString();
                saftehParDetailModel.DebitTafzilName5 = iDataReader["DebitTafzilName5"].ToString();
            }
            if (iDataReader["GDebitTafzilID6"] != DBNull.Value)
            {
                saftehParDetailModel.GDebitTafzilID6 = new Guid(iDataReader["GDebitTafzilID6"].ToString());
                saftehParDetailModel.DebitTafzilCode6 = iDataReader["DebitTafzilCode6"].ToString();
                saftehParDetailModel.DebitTafzilName6 = iDataReader["DebitTafzilName6"].ToString();
            }
                      
            // The credit side repeats the debit pattern column for column: one account group and
            // three tafzil groups, each read only when its ID is present.
            if (iDataReader["GCreditAccID"] != DBNull.Value)
            {
                saftehParDetailModel.GCreditAccID = new Guid(iDataReader["GCreditAccID"].ToString());
                saftehParDetailModel.CreditAccCode = iDataReader["CreditAccCode"].ToString();
                saftehParDetailModel.CreditAccName = iDataReader["CreditAccName"].ToString();
            }
            if (iDataReader["GCreditTafzilID"] != DBNull.Value)
            {
                saftehParDetailModel.GCreditTafzilID = new Guid(iDataReader["GCreditTafzilID"].ToString());
                saftehParDetailModel.CreditTafzilCode4 = iDataReader["CreditTafzilCode4"].ToString();
                saftehParDetailModel.CreditTafzilName4 = iDataReader["CreditTafzilName4"].ToString();
            }
            if (iDataReader["GCreditTafzilID5"] != DBNull.Value)
            {
                saftehParDetailModel.GCreditTafzilID5 = new Guid(iDataReader["GCreditTafzilID5"].ToString());
                saftehParDetailModel.CreditTafzilCode5 = iDataReader["CreditTafzilCode5"].ToString();
                saftehParDetailModel.CreditTafzilName5 = iDataReader["CreditTafzilName5"].ToString();
            }
            if (iDataReader["GCreditTafzilID6"] != DBNull.Value)
            {
                saftehParDetailModel.GCreditTafzilID6 = new Guid(iDataReader["GCreditTafzilID6"].ToString());
                saftehParDetailModel.CreditTafzilCode6 = iDataReader["CreditTafzilCode6"].ToString();
                saftehParDetailModel.CreditTafzilName6 = iDataReader["CreditTafzilName6"].ToString();
            }

            // Audit fields come in pairs of who and when. CreatedDate is read only when CreatedBy
            // is not DBNull, so a row with a date but no user leaves CreatedDate at its default;
            // the same holds for LastUpdatedDate and LastUpdatedBy. Dates stay strings.
            if (iDataReader["CreatedBy"] != DBNull.Value)
            {
                saftehParDetailModel.CreatedBy = new Guid(iDataReader["CreatedBy"].ToString());
                saftehParDetailModel.CreatedByName = iDataReader["CreatedByName"].ToString();
                saftehParDetailModel.CreatedDate = iDataReader["CreatedDate"].ToString();
            }

            if (iDataReader["LastUpdatedBy"] != DBNull.Value)
            {
                saftehParDetailModel.LastUpdatedBy = new Guid(iDataReader["LastUpdatedBy"].ToString());
                saftehParDetailModel.LastUpdatedByName = iDataReader["LastUpdatedByName"].ToString();
                saftehParDetailModel.LastUpdatedDate = iDataReader["LastUpdatedDate"].ToString();
            }
            return saftehParDetailModel;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds one line and returns its new ID, made by newid() in SQL, so
        /// saftehParDetail.GSaftehParDetailID is ignored and the model is not updated. The same
        /// batch then sets SarDate and LastStatus = 2 on the tblSafteh row whose GSaftehID equals
        /// GSaftehCheckID. If no such row exists, that update changes nothing and the insert still
        /// stands.
        /// </summary>
        public static Guid Insert(SaftehParDetailModel saftehParDetail, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The insert and the tblSafteh update run in one batch on the same command, so inside
            // the caller's transaction they commit or roll back together. The final Select returns
            // the ID only after both have run. The created and last-updated columns are not in the
            // insert list, so the new row gets whatever the table supplies for them.
            sqlCmd.CommandText =
                            @"Declare @GSaftehParDetailID uniqueidentifier = newid()

                                INSERT INTO [dbo].[tblSaftehParDetail] ([GSaftehParDetailID] ,[GSaftehParID] ,[SanadKind]
                                       ,[GSaftehCheckID],[SarDate],[SaftehCheckPrice],[SaftehCheckParDesc]
                                       ,[SaftehCheckStatus],[GDebitAccID],[GDebitTafzilID],[GDebitTafzilID5]
                                       ,[GDebitTafzilID6],[GCreditAccID],[GCreditTafzilID],[GCreditTafzilID5],[GCreditTafzilID6])
                                Values (@GSaftehParDetailID ,@GSaftehParID ,@SanadKind
                                       ,@GSaftehCheckID,@SarDate,@SaftehCheckPrice,@SaftehCheckParDesc
                                       ,@SaftehCheckStatus,@GDebitAccID,@GDebitTafzilID,@GDebitTafzilID5
                                       ,@GDebitTafzilID6,@GCreditAccID,@GCreditTafzilID,@GCreditTafzilID5,@GCreditTafzilID6) 
                                
                                Update tblSafteh Set SarDate = @SarDate , LastStatus = 2 Where GSaftehID = @GSaftehCheckID

                                Select @GSaftehParDetailID as Id ";

            // @GSaftehParDetailID has no parameter because the batch declares it. GSaftehParID
            // must already hold the header's ID, which SaftehParDAL.InsertFirst sets before
            // calling here.
            sqlCmd.Parameters.AddWithValue("@GSaftehParID", saftehParDetail.GSaftehParID);
            sqlCmd.Parameters.AddWithValue("@SanadKind", saftehParDetail.SanadKind);
            sqlCmd.Parameters.AddWithValue("@GSaftehCheckID", saftehParDetail.GSaftehCheckID);
            sqlCmd.Parameters.AddWithValue("@SarDate", saftehParDetail.SarDate);
            sqlCmd.Parameters.AddWithValue("@SaftehCheckPrice", saftehParDetail.SaftehCheckPrice);
            sqlCmd.Parameters.AddWithValue("@SaftehCheckParDesc", saftehParDetail.SaftehCheckParDesc);
            sqlCmd.Parameters.AddWithValue("@SaftehCheckStatus", saftehParDetail.SaftehCheckStatus);

            // The eight account and tafzil IDs are passed as they stand. ConvertDataRowToObject
            // later reads these columns back through the view together with their codes and names.
            sqlCmd.Parameters.AddWithValue("@GDebitAccID", saftehParDetail.GDebitAccID);
            sqlCmd.Parameters.AddWithValue("@GDebitTafzilID", saftehParDetail.GDebitTafzilID);
            sqlCmd.Parameters.AddWithValue("@GDebitTafzilID5", saftehParDetail.GDebitTafzilID5);
            sqlCmd.Parameters.AddWithValue("@GDebitTafzilID6", saftehParDetail.GDebitTafzilID6);
            sqlCmd.Parameters.AddWithValue("@GCreditAccID", saftehParDetail.GCreditAccID);
            sqlCmd.Parameters.AddWithValue("@GCreditTafzilID", saftehParDetail.GCreditTafzilID);
            sqlCmd.Parameters.AddWithValue("@GCreditTafzilID5", saftehParDetail.GCreditTafzilID5);
            sqlCmd.Parameters.AddWithValue("@GCreditTafzilID6", saftehParDetail.GCreditTafzilID6);            

            // ExecuteScalar yields the Id from the last Select, which goes through its string form
            // into a Guid.
            var result = new Guid(sqlCmd.ExecuteScalar().ToString());
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);

            return result;
        }

        /// <summary>
        /// Returns the line with this ID from View_SaftehParDetail, or null when none matches; only
        /// the first row read is mapped.
        /// </summary>
        public static SaftehParDetailModel Select(Guid GSaftehParDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "SELECT * FROM View_SaftehParDetail WHERE GSaftehParDetailID = @GSaftehParDetailID";
            sqlCmd.Parameters.AddWithValue("@GSaftehParDetailID", GSaftehParDetailID);

            var iDataReader = sqlCmd.ExecuteReader();
            SaftehParDetailModel result = null;
            if (iDataReader.Read())
                result = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);

            return result;
        }

        /// <summary>
        /// Returns all lines of one header, in the order the view yields, since there is no ORDER
        /// BY. An unknown header ID gives an empty list rather than null.
        /// </summary>
        public static List<SaftehParDetailModel> SelectAll(Guid GSaftehParID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "SELECT * FROM View_SaftehParDetail Where GSaftehParID = @GSaftehParID";

            sqlCmd.Parameters.AddWithValue("@GSaftehParID", GSaftehParID);

            var iDataReader = sqlCmd.ExecuteReader();
            List<SaftehParDetailModel> result = new List<SaftehParDetailModel>();

            while (iDataReader.Read())
                result.Add(ConvertDataRowToObject(iDataReader));

            // The reader is closed here, as in Select, before the connection is handed back.
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return result;
        }

        /// <summary>
        /// Overwrites every stored field of the line whose GSaftehParDetailID matches, including
        /// GSaftehParID, so a line can be moved to another header this way. Unlike Insert, this
        /// leaves the linked tblSafteh row as it is, even when GSaftehCheckID or SarDate changes.
        /// If no row matches, nothing changes and no error is raised.
        /// </summary>
        public static void Update(SaftehParDetailModel saftehParDetail, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText =
                @"UPDATE [dbo].[tblSaftehParDetail]
                                   SET [GSaftehParID] = @GSaftehParID
                                      ,[SanadKind] = @SanadKind
                                      ,[GSaftehCheckID] = @GSaftehCheckID
                                      ,[SarDate] = @SarDate
                                      ,[SaftehCheckPrice] = @SaftehCheckPrice
                                      ,[SaftehCheckParDesc] = @SaftehCheckParDesc
                                      ,[SaftehCheckStatus] = @SaftehCheckStatus
                                      ,[GDebitAccID] = @GDebitAccID
                                      ,[GDebitTafzilID] = @GDebitTafzilID
                                      ,[GDebitTafzilID5] = @GDebitTafzilID5
                                      ,[GDebitTafzilID6] = @GDebitTafzilID6
                                      ,[GCreditAccID] = @GCreditAccID
                                      ,[GCreditTafzilID] = @GCreditTafzilID
                                      ,[GCreditTafzilID5] = @GCreditTafzilID5
                                      ,[GCreditTafzilID6] = @GCreditTafzilID6
                                 WHERE GSaftehParDetailID = @GSaftehParDetailID ";


            // Parameters are matched by name, so their order here need not follow the SET list.
            sqlCmd.Parameters.AddWithValue("@GSaftehParID", saftehParDetail.GSaftehParID);
            sqlCmd.Parameters.AddWithValue("@GSaftehParDetailID", saftehParDetail.GSaftehParDetailID);
            sqlCmd.Parameters.AddWithValue("@SanadKind", saftehParDetail.SanadKind);
            sqlCmd.Parameters.AddWithValue("@GSaftehCheckID", saftehParDetail.GSaftehCheckID);
            sqlCmd.Parameters.AddWithValue("@SarDate", saftehParDetail.SarDate);
            sqlCmd.Parameters.AddWithValue("@SaftehCheckPrice", saftehParDetail.SaftehCheckPrice);
            sqlCmd.Parameters.AddWithValue("@SaftehCheckParDesc", saftehParDetail.SaftehCheckParDesc);
            sqlCmd.Parameters.AddWithValue("@SaftehCheckStatus", saftehParDetail.SaftehCheckStatus);

            sqlCmd.Parameters.AddWithValue("@GDebitAccID", saftehParDetail.GDebitAccID);
            sqlCmd.Parameters.AddWithValue("@GDebitTafzilID", saftehParDetail.GDebitTafzilID);
            sqlCmd.Parameters.AddWithValue("@GDebitTafzilID5", saftehParDetail.GDebitTafzilID5);
            sqlCmd.Parameters.AddWithValue("@GDebitTafzilID6", saftehParDetail.GDebitTafzilID6);
            sqlCmd.Parameters.AddWithValue("@GCreditAccID", saftehParDetail.GCreditAccID);
            sqlCmd.Parameters.AddWithValue("@GCreditTafzilID", saftehParDetail.GCreditTafzilID);
            sqlCmd.Parameters.AddWithValue("@GCreditTafzilID5", saftehParDetail.GCreditTafzilID5);
            sqlCmd.Parameters.AddWithValue("@GCreditTafzilID6", saftehParDetail.GCreditTafzilID6);

            sqlCmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }

        /// <summary>
        /// Deletes only the detail row. The tblSafteh row that Insert set to LastStatus 2 is not
        /// changed back, and an unknown ID deletes nothing without error.
        /// </summary>
        public static void Delete(Guid GSaftehParDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            const string strSqlCmd = "Delete From tblSaftehParDetail Where GSaftehParDetailID = @GSaftehParDetailID";
            var sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = strSqlCmd;
            sqlCmd.Parameters.AddWithValue("@GSaftehParDetailID", GSaftehParDetailID);
            sqlCmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }

        #endregion
    }
}
