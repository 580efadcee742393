/*
 * Reads and writes tblSaftehPar header rows with ADO.NET commands, one static method per
 * operation. Each public method takes an optional connection, transaction and database name. It
 * builds its command with DpaConnectionManager.ConfigureCommand and gives the connection and
 * transaction back to DpaConnectionManager.CloseConnection when done. Reads go through
 * View_SaftehPar and become SaftehParModel objects through ConvertDataRowToObject, while writes go
 * straight to tblSaftehPar. InsertFirst saves a header through a stored procedure, then passes
 * each of its detail lines to SaftehParDetailDAL.Insert with the same connection arguments and the
 * new header ID.
 */
using JalnovoAccModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace CaldaNia
{
    public sealed class SaftehParDAL
    {
        /// <summary>
        /// The private constructor keeps the class from being instantiated, so its members are only
        /// used statically.
        /// </summary>
        private SaftehParDAL() { }

        #region Private Methods

        /// <summary>
        /// Maps the current reader row of View_SaftehPar to a model. GSaftehParID and GCashID are
        /// copied only when they are not DBNull, and CashName is read only together with GCashID,
        /// so a header without a cash ID keeps the model's default CashName. FinancialYear,
        /// SaftehParStatus and FormTypeCode are parsed from their string form, so those columns
        /// must hold values. A DBNull becomes an empty string, and int.Parse then throws
        /// FormatException.
        /// </summary>
        static SaftehParModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            SaftehParModel saftehParModel = new SaftehParModel();
            if (iDataReader["GSaftehParID"] != DBNull.Value)
                saftehParModel.GSaftehParID = new Guid(iDataReader["GSaftehParID"].ToString());
            if (iDataReader["GCashID"] != DBNull.Value)
            {
                saftehParModel.GCashID = new Guid(iDataReader["GCashID"].ToString());
                saftehParModel.CashName = iDataReader["CashName"].ToString();
            }           

            saftehParModel.SaftehParNo = iDataReader["SaftehParNo"].ToString();
            // The date is kept as the column's string form, with no parsing or format check.
            saftehParModel.SaftehParDate = iDataReader["SaftehParDate"].ToString();
            saftehParModel.FinancialYear = int.Parse(iDataReader["FinancialYear"].ToString());
            saftehParModel.SaftehParDesc = iDataReader["SaftehParDesc"].ToString();
            saftehParModel.SaftehParStatus = int.Parse(iDataReader["SaftehParStatus"].ToString());
            saftehParModel.FormTypeCode = int.Parse(iDataReader["FormTypeCode"].ToString());

            return saftehParModel;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds a header row and returns its new ID. The ID and SaftehParNo are made in SQL, so
        /// model.GSaftehParID and model.SaftehParNo are ignored and the model is not updated; use
        /// the returned Guid. The number is one more than the largest SaftehParNo in the whole
        /// table, zero-padded to six characters. For example, with '000041' as the largest,
        /// '000041' + 1 converts to 42, '00000' + '42' gives '0000042', and Right(..., 6) keeps
        /// '000042'. On an empty table Max is NULL, IsNull turns it into '0', and the first number
        /// is '000001'.
        /// </summary>
        public static Guid Insert(SaftehParModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = 
                @"Declare @SaftehParNo nvarchar(6) 
                                Select @SaftehParNo = Right('00000' + Cast(Cast(IsNull(Max(SaftehParNo),'0') + 1 as int) as Nvarchar(6)), 6) From tblSaftehPar
                                
                                Declare @GSaftehParID uniqueidentifier = newid()

                                INSERT INTO [dbo].[tblSaftehPar] ([GSaftehParID],[GCashID],[SaftehParNo],[SaftehParDate], [FinancialYear]
                                                   ,[SaftehParDesc],[SaftehParStatus],[FormTypeCode],[CreatedDate]
                                                   ,[LastUpdatedDate],[CreatedBy],[LastUpdatedBy]) 
                                                Values (@GSaftehParID,@GCashID,@SaftehParNo,@SaftehParDate, @FinancialYear
                                                   ,@SaftehParDesc,@SaftehParStatus,@FormTypeCode,@CreatedDate
                                                   ,@LastUpdatedDate,@CreatedBy,@LastUpdatedBy)
                                Select @GSaftehParID as Id ";
            
            // @SaftehParNo and @GSaftehParID get no parameter here because the batch declares and
            // sets them itself.
            sqlCmd.Parameters.AddWithValue("@GCashID", model.GCashID);
            sqlCmd.Parameters.AddWithValue("@SaftehParDate", model.SaftehParDate);
            sqlCmd.Parameters.AddWithValue("@FinancialYear", model.FinancialYear);
            sqlCmd.Parameters.AddWithValue("@SaftehParDesc", model.SaftehParDesc);
            sqlCmd.Parameters.AddWithValue("@SaftehParStatus", model.SaftehParStatus);
            sqlCmd.Parameters.AddWithValue("@FormTypeCode", model.FormTypeCode);
            sqlCmd.Parameters.AddWithValue("@CreatedDate", model.CreatedDate);
            sqlCmd.Parameters.AddWithValue("@LastUpdatedDate", model.LastUpdatedDate);
            sqlCmd.Parameters.AddWithValue("@CreatedBy", model.CreatedBy);
            sqlCmd.Parameters.AddWithValue("@LastUpdatedBy", model.LastUpdatedBy);
            
            // ExecuteScalar returns the Id column of the final Select, which is parsed back into a
            // Guid through its string form.
            var result = new Guid(sqlCmd.ExecuteScalar().ToString());
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);

            return result;
        }

        /// <summary>
        /// Returns the header with the given ID from View_SaftehPar, or null when no row matches;
        /// only the first row read is mapped.
        /// </summary>
        public static SaftehParModel Select(Guid GSaftehParID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "SELECT * FROM View_SaftehPar WHERE GSaftehParID = @GSaftehParID";
            sqlCmd.Parameters.AddWithValue("@GSaftehParID", GSaftehParID);

            var iDataReader = sqlCmd.ExecuteReader();
            SaftehParModel result = null;
            if (iDataReader.Read())
                result = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);

            return result;
        }

        /// <summary>
        /// Returns every header whose FinancialYear equals year, in whatever order the view yields,
        /// since there is no ORDER BY. The list is empty, not null, when nothing matches.
        /// </summary>
        public static List<SaftehParModel> SelectAll(int year, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "SELECT * FROM View_SaftehPar Where FinancialYear = @FinancialYear ";

            sqlCmd.Parameters.AddWithValue("@FinancialYear", year);

            var iDataReader = sqlCmd.ExecuteReader();
            List<SaftehParModel> result = new List<SaftehParModel>();

            while (iDataReader.Read())
                result.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();

            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return result;
        }

        /// <summary>
        /// Overwrites every column of the row whose GSaftehParID matches model.GSaftehParID,
        /// including SaftehParNo, CreatedDate and CreatedBy. The model must therefore carry the
        /// stored values for any field that should stay as it is. If no row matches, nothing
        /// changes and no error is raised, since the affected-row count from ExecuteNonQuery is not
        /// checked.
        /// </summary>
        public static void Update(SaftehParModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText =
                @"UPDATE [dbo].[tblSaftehPar]
                                   SET [GCashID] = @GCashID
                                      ,[SaftehParNo] = @SaftehParNo
                                      ,[SaftehParDate] = @SaftehParDate
                                      ,[FinancialYear] = @FinancialYear
                                      ,[SaftehParDesc] = @SaftehParDesc
                                      ,[SaftehParStatus] = @SaftehParStatus
                                      ,[FormTypeCode] = @FormTypeCode
                                      ,[CreatedDate] = @CreatedDate
                                      ,[LastUpdatedDate] = @LastUpdatedDate
                                      ,[CreatedBy] = @CreatedBy
                                      ,[LastUpdatedBy] = @LastUpdatedBy
                                 WHERE [GSaftehParID] = @GSaftehParID ";

            sqlCmd.Parameters.AddWithValue("@GSaftehParID", model.GSaftehParID);
            sqlCmd.Parameters.AddWithValue("@GCashID", model.GCashID);
            sqlCmd.Parameters.AddWithValue("@SaftehParNo", model.SaftehParNo);
            sqlCmd.Parameters.AddWithValue("@SaftehParDate", model.SaftehParDate);
            sqlCmd.Parameters.AddWithValue("@FinancialYear", model.FinancialYear);
            sqlCmd.Parameters.AddWithValue("@SaftehParDesc", model.SaftehParDesc);
            sqlCmd.Parameters.AddWithValue("@SaftehParStatus", model.SaftehParStatus);
            sqlCmd.Parameters.AddWithValue("@FormTypeCode", model.FormTypeCode);
            sqlCmd.Parameters.AddWithValue("@CreatedDate", model.CreatedDate);
            sqlCmd.Parameters.AddWithValue("@LastUpdatedDate", model.LastUpdatedDate);
            sqlCmd.Parameters.AddWithValue("@CreatedBy", model.CreatedBy);
            sqlCmd.Parameters.AddWithValue("@LastUpdatedBy", model.LastUpdatedBy);
            
            sqlCmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }

        /// <summary>
        /// Deletes only the tblSaftehPar row with this ID; rows in tblSaftehParDetail are not
        /// touched by this statement, and an unknown ID deletes nothing without error.
        /// </summary>
        public static void Delete(Guid GSaftehParID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            const string strSqlCmd = "Delete From tblSaftehPar Where GSaftehParID = @GSaftehParID";
            var sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = strSqlCmd;
            sqlCmd.Parameters.AddWithValue("@GSaftehParID", GSaftehParID);
            sqlCmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }

        /// <summary>
        /// Saves a header through the stored procedure usp_SaftehParInsertFirst, then saves its
        /// detail lines. Unlike Insert, it passes model.GSaftehParID and model.SaftehParNo to the
        /// procedure. The header ID used afterwards is whatever the procedure returns as its first
        /// result value. model.lstSaftehParDetail must not be null, since the loop enumerates it;
        /// an empty list saves the header alone.
        /// </summary>
        public static Guid InsertFirst(SaftehParModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_SaftehParInsertFirst";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@GSaftehParID", model.GSaftehParID);
            sqlCmd.Parameters.AddWithValue("@GCashID", model.GCashID);
            sqlCmd.Parameters.AddWithValue("@SaftehParNo", model.SaftehParNo);
            sqlCmd.Parameters.AddWithValue("@SaftehParDate", model.SaftehParDate);
            sqlCmd.Parameters.AddWithValue("@FinancialYear", model.FinancialYear);
            sqlCmd.Parameters.AddWithValue("@SaftehParDesc", model.SaftehParDesc);
            sqlCmd.Parameters.AddWithValue("@SaftehParStatus", model.SaftehParStatus);
            sqlCmd.Parameters.AddWithValue("@FormTypeCode", model.FormTypeCode);
            sqlCmd.Parameters.AddWithValue("@CreatedDate", model.CreatedDate);
            sqlCmd.Parameters.AddWithValue("@LastUpdatedDate", model.LastUpdatedDate);
            sqlCmd.Parameters.AddWithValue("@CreatedBy", model.CreatedBy);
            sqlCmd.Parameters.AddWithValue("@LastUpdatedBy", model.LastUpdatedBy);

            var result = new Guid(sqlCmd.ExecuteScalar().ToString());
            DpaConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);

            // Each line is inserted in the transaction the caller passed, if any. Without one, if
            // a line fails, the header and earlier lines stay saved.
            foreach (var saftehParDetail in model.lstSaftehParDetail)
            {
                // Each detail model is changed in place to point at the returned header ID before
                // it is saved, so the caller's list carries the link afterwards.
                // SaftehParDetailDAL.Insert also updates the matching tblSafteh row for each line.
                saftehParDetail.GSaftehParID = result;
                SaftehParDetailDAL.Insert(saftehParDetail, sqlcon, sqlTran, DatabaseName);
            }

            return result;
        }

        #endregion
    }
}
