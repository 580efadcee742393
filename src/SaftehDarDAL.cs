/*
 * Maps records between the tblSaftehDar table, read back through View_SaftehDar, and
 * SaftehDarModel objects, with static insert, select-by-id, select-by-year, update and delete.
 * Each public method gets a command from DorsanexConnectionManager.ConfigureCommand using the
 * optional connection, transaction and database name, runs one statement, then passes the
 * command's connection and the transaction to CloseConnection. Both reads build their objects
 * through ConvertDataRowToObject, so the view must supply every column that method reads. Insert
 * assigns the record number and the id on the server.
 */
using JalnovoAccModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace CaldaNia
{
    public sealed class SaftehDarDAL
    {
        /// <summary>
        /// Private, so the class is used only through its static members.
        /// </summary>
        private SaftehDarDAL() { }

        /// <summary>
        /// Fills a model from the reader's current row, so the caller must already have called
        /// Read. The two ids are parsed from their text form only when not DBNull, otherwise the
        /// model keeps its default; CashName is read only when GCashID is present.
        /// </summary>
        private static SaftehDarModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            SaftehDarModel model = new SaftehDarModel();

            if (iDataReader["GSaftehDarID"] != DBNull.Value)
                model.GSaftehDarID = new Guid(iDataReader["GSaftehDarID"].ToString());

            if (iDataReader["GCashID"] != DBNull.Value)
            {
                model.GCashID = new Guid(iDataReader["GCashID"].ToString());
                model.CashName = iDataReader["CashName"].ToString();
            }

            // DBNull.Value.ToString() gives an empty string, so null text columns become "" but a
            // null in any of the three int columns makes int.Parse throw a FormatException.
            model.SaftehDarNo = iDataReader["SaftehDarNo"].ToString();
            model.SaftehDarDate = iDataReader["SaftehDarDate"].ToString();
            model.FinancialYear = int.Parse(iDataReader["FinancialYear"].ToString());
            model.SaftehDarDesc = iDataReader["SaftehDarDesc"].ToString();
            model.SaftehDarStatus = int.Parse(iDataReader["SaftehDarStatus"].ToString());
            model.FormTypeCode = int.Parse(iDataReader["FormTypeCode"].ToString());

            return model;
        }

        /// <summary>
        /// Returns the new id generated in SQL; model.GSaftehDarID and model.SaftehDarNo are not
        /// sent. The number is the current maximum plus one, zero-padded to six characters: max
        /// '000041' gives 41 + 1 = 42, '00000' + '42' = '0000042', and Right(..., 6) = '000042'; an
        /// empty table gives IsNull '0' + 1 = '000001'. The padding keeps string MAX in numeric
        /// order, and UpdLock with HoldLock holds the read lock until Commit so concurrent inserts
        /// cannot take the same maximum.
        /// </summary>
        public static Guid Insert(SaftehDarModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"Declare @SaftehDarNo nvarchar(6) 
                                Begin Tran
                                Select @SaftehDarNo = Right('00000' + Cast(Cast(IsNull(Max(SaftehDarNo),'0') + 1 as int) as Nvarchar(6)), 6) From tblSaftehDar With (UpdLock, HoldLock)
                                
                                Declare @GSaftehDarID uniqueidentifier = newid()

                                INSERT INTO [dbo].[tblSaftehDar] ([GSaftehDarID],[GCashID],[SaftehDarNo],[SaftehDarDate], [FinancialYear]
                                                   ,[SaftehDarDesc],[SaftehDarStatus],[FormTypeCode],[CreatedDate]
                                                   ,[LastUpdatedDate],[CreatedBy],[LastUpdatedBy]) 
                                                Values (@GSaftehDarID,@GCashID,@SaftehDarNo,@SaftehDarDate, @FinancialYear
                                                   ,@SaftehDarDesc,@SaftehDarStatus,@FormTypeCode,@CreatedDate
                                                   ,@LastUpdatedDate,@CreatedBy,@LastUpdatedBy)
                                Commit Tran
                                Select @GSaftehDarID as Id ";

            // There is no @GSaftehDarID or @SaftehDarNo parameter because the batch declares and
            // fills both itself.
            cmd.Parameters.AddWithValue("@GCashID", model.GCashID);
            cmd.Parameters.AddWithValue("@SaftehDarDate", model.SaftehDarDate);
            cmd.Parameters.AddWithValue("@FinancialYear", model.FinancialYear);
            cmd.Parameters.AddWithValue("@SaftehDarDesc", model.SaftehDarDesc);
            cmd.Parameters.AddWithValue("@SaftehDarStatus", model.SaftehDarStatus);
            cmd.Parameters.AddWithValue("@FormTypeCode", model.FormTypeCode);
            cmd.Parameters.AddWithValue("@CreatedDate", model.CreatedDate);
            cmd.Parameters.AddWithValue("@LastUpdatedDate", model.LastUpdatedDate);
            cmd.Parameters.AddWithValue("@CreatedBy", model.CreatedBy);
            cmd.Parameters.AddWithValue("@LastUpdatedBy", model.LastUpdatedBy);

            // ExecuteScalar returns the Id column of the batch's final Select, which is converted
            // to text and then parsed back into a Guid.
            Guid tempid = new Guid(cmd.ExecuteScalar().ToString());
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return tempid;
        }

        /// <summary>
        /// Returns null when no row matches the id; if several rows match, only the first is read.
        /// </summary>
        public static SaftehDarModel Select(Guid GSaftehDarID, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmdSelect = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmdSelect.CommandText = "SELECT * FROM View_SaftehDar WHERE GSaftehDarID = @GSaftehDarID";

            cmdSelect.Parameters.AddWithValue("@GSaftehDarID", GSaftehDarID);
            IDataReader reader = cmdSelect.ExecuteReader();

            SaftehDarModel company = null;

            if (reader.Read())
                company = (ConvertDataRowToObject(reader));

            reader.Close();
            DorsanexConnectionManager.CloseConnection(cmdSelect.Connection, sqlTran);

            return company;
        }

        /// <summary>
        /// Returns an empty list, not null, when no record has the given FinancialYear.
        /// </summary>
        public static List<SaftehDarModel> SelectAll(int year, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmdSelect = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmdSelect.CommandText = "SELECT * FROM View_SaftehDar Where FinancialYear = @FinancialYear ";
            cmdSelect.Parameters.AddWithValue("@FinancialYear", year);

            IDataReader iDataReader = cmdSelect.ExecuteReader();
            List<SaftehDarModel> list = new List<SaftehDarModel>();
            while (iDataReader.Read())
            {
                list.Add(ConvertDataRowToObject(iDataReader));
            }
            // The reader is closed before the connection is handed to CloseConnection.
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmdSelect.Connection, sqlTran);
            return list;
        }

        /// <summary>
        /// Overwrites every stored column, including SaftehDarNo, CreatedDate and CreatedBy, so the
        /// model must carry the stored values for fields meant to stay unchanged. An id that
        /// matches no row changes nothing and raises no error, since the affected count is
        /// discarded.
        /// </summary>
        public static void Update(SaftehDarModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"UPDATE [dbo].[tblSaftehDar]
                                   SET [GCashID] = @GCashID
                                      ,[SaftehDarNo] = @SaftehDarNo
                                      ,[SaftehDarDate] = @SaftehDarDate
                                      ,[FinancialYear] = @FinancialYear
                                      ,[SaftehDarDesc] = @SaftehDarDesc
                                      ,[SaftehDarStatus] = @SaftehDarStatus
                                      ,[FormTypeCode] = @FormTypeCode
                                      ,[CreatedDate] = @CreatedDate
                                      ,[LastUpdatedDate] = @LastUpdatedDate
                                      ,[CreatedBy] = @CreatedBy
                                      ,[LastUpdatedBy] = @LastUpdatedBy
                                 WHERE [GSaftehDarID] = @GSaftehDarID ";

            cmd.Parameters.AddWithValue("@GSaftehDarID", model.GSaftehDarID);
            cmd.Parameters.AddWithValue("@GCashID", model.GCashID);
            cmd.Parameters.AddWithValue("@SaftehDarNo", model.SaftehDarNo);
            cmd.Parameters.AddWithValue("@SaftehDarDate", model.SaftehDarDate);
            cmd.Parameters.AddWithValue("@FinancialYear", model.FinancialYear);
            cmd.Parameters.AddWithValue("@SaftehDarDesc", model.SaftehDarDesc);
            cmd.Parameters.AddWithValue("@SaftehDarStatus", model.SaftehDarStatus);
            cmd.Parameters.AddWithValue("@FormTypeCode", model.FormTypeCode);
            cmd.Parameters.AddWithValue("@CreatedDate", model.CreatedDate);
            cmd.Parameters.AddWithValue("@LastUpdatedDate", model.LastUpdatedDate);
            cmd.Parameters.AddWithValue("@CreatedBy", model.CreatedBy);
            cmd.Parameters.AddWithValue("@LastUpdatedBy", model.LastUpdatedBy);

            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Deletes by id only; an unknown id removes nothing and raises no error.
        /// </summary>
        public static void Delete(Guid GSaftehDarID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sqlExec = "Delete From tblSaftehDar Where GSaftehDarID = @GSaftehDarID";
            SqlCommand cmdSQL = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmdSQL.CommandText = sqlExec;
            cmdSQL.Parameters.AddWithValue("@GSaftehDarID", GSaftehDarID);
            cmdSQL.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmdSQL.Connection, sqlTran);
        }
    }
}
