/*
 * Moves accounting vouchers between the database and spreadsheet-shaped row models in both
 * directions. For export, a caller clears the selection table tbl_ExportImportSanad, adds one row
 * per chosen voucher, and then reads the matching rows of View_SanadForExcel. For import, rows are
 * written to the staging table tblSanadradExcelTemp and read back joined to the account,
 * sub-detail, currency and voucher tables, so names and existing vouchers can be checked. Staged
 * rows can then be removed singly or all together, and a stored procedure is called for the final
 * import step. Every public method takes an optional connection, transaction and database name and
 * passes them to DpaConnectionManager, both when configuring the command and when finishing.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using JalnovoAccModel;

namespace CaldaNia
{

    /// <summary>
    /// Stateless data-access class: every member is static and all shared state lives in the two
    /// database tables the methods read and write.
    /// </summary>
    public sealed class SanadForExcelDAL
    {
        
        /// <summary>
        /// Maps one row of View_SanadForExcel to an export model by column name. Guid, int and
        /// decimal columns are set only when not DBNull and otherwise keep the model's default.
        /// String columns use ToString, so a DBNull becomes an empty string. The computed id column
        /// from the export query is not read here.
        /// </summary>
        private static SanadForExportExcelModel ConvertRowToObjectForExport(System.Data.IDataReader dr)
        {
             SanadForExportExcelModel model = new SanadForExportExcelModel();
            // Values are turned into text and parsed back. Because ToString and Parse both use the
            // current culture, a decimal round-trips, e.g. 1250.5 becomes "1250.5" and then 1250.5
            // again.
            if (dr["GSanadID"] != System.DBNull.Value)
                model.GSanadID = new Guid(dr["GSanadID"].ToString());
            model.SanadNo = dr["SanadNo"].ToString();
            model.SanadDate = dr["SanadDate"].ToString();
            model.SanadDesc = dr["SanadDesc"].ToString();
            if (dr["FinancialYear"] != System.DBNull.Value)
                model.FinancialYear = int.Parse(dr["FinancialYear"].ToString());
            model.AccCode = dr["AccCode"].ToString();
            model.AccName = dr["AccName"].ToString();
            model.SubDetailCode = dr["SubDetailCode"].ToString();
            model.SubDetailName = dr["SubDetailName"].ToString();
            model.SubDetailCode5 = dr["SubDetailCode5"].ToString();
            model.SubDetailName5 = dr["SubDetailName5"].ToString();
            model.SubDetailCode6 = dr["SubDetailCode6"].ToString();
            model.SubDetailName6 = dr["SubDetailName6"].ToString();
            if (dr["Debit"] != System.DBNull.Value)
                model.Debit = decimal.Parse(dr["Debit"].ToString());
            if (dr["Credit"] != System.DBNull.Value)
                model.Credit = decimal.Parse(dr["Credit"].ToString());
            model.Description = dr["Description"].ToString();
            model.CurrencyTypeName = dr["CurrencyTypeName"].ToString();
            if (dr["GCurrencyTypeID"] != System.DBNull.Value)
                model.GCurrencyTypeID = new Guid(dr["GCurrencyTypeID"].ToString());
            if (dr["CurrencyPrice"] != System.DBNull.Value)
                model.CurrencyPrice = decimal.Parse(dr["CurrencyPrice"].ToString());
            if (dr["CurrencyRate"] != System.DBNull.Value)
                model.CurrencyRate = decimal.Parse(dr["CurrencyRate"].ToString());
            return model;   
        }
        /// <summary>
        /// Maps one row of the SelectAll join to an import model. It also reads the joined names,
        /// the sub-detail ids looked up from the codes, and GSanadCheckID.
        /// </summary>
        private static SanadForImportExcelModel ConvertRowToObject(System.Data.IDataReader dr)
        {
            SanadForImportExcelModel model = new SanadForImportExcelModel();
            if (dr["GSanadID"] != System.DBNull.Value)
                model.GSanadID = new Guid(dr["GSanadID"].ToString());
            // GSanadCheckID comes from the outer join to tblSanad, so it is set only when a
            // voucher already exists with both the same GSanadID and the same SanadNo.
            if (dr["GSanadCheckID"] != System.DBNull.Value)
                model.GSanadCheckID = new Guid(dr["GSanadCheckID"].ToString());
            // Id is parsed with no DBNull check, so every staging row must carry an id. A parse
            // failure here is caught by SelectAll, which then returns an empty list.
            model.Id = int.Parse(dr["Id"].ToString());
            model.SanadNo = dr["SanadNo"].ToString();
            model.SanadDate = dr["SanadDate"].ToString();
            model.SanadDesc = dr["SanadDesc"].ToString();
            if (dr["FinancialYear"] != System.DBNull.Value)
                model.FinancialYear = int.Parse(dr["FinancialYear"].ToString());
            model.AccCode = dr["AccCode"].ToString();
            model.AccName = dr["AccName"].ToString();
            // The three sub-detail ids come from separate left joins on the codes. An unknown code
            // leaves the id unset and the matching name as an empty string.
            if (dr["GSubDetailID"] != System.DBNull.Value)
                model.GSubDetailID = new Guid(dr["GSubDetailID"].ToString());
            model.SubDetailCode = dr["SubDetailCode"].ToString();
            model.SubDetailName = dr["SubDetailName"].ToString();
            if (dr["GSubDetailID5"] != System.DBNull.Value)
                model.GSubDetailID5 = new Guid(dr["GSubDetailID5"].ToString());
            model.SubDetailCode5 = dr["SubDetailCode5"].ToString();
            model.SubDetailName5 = dr["SubDetailName5"].ToString();
            if (dr["GSubDetailID6"] != System.DBNull.Value)
                model.GSubDetailID6 = new Guid(dr["GSubDetailID6"].ToString());
            model.SubDetailCode6 = dr["SubDetailCode6"].ToString();
            model.SubDetailName6 = dr["SubDetailName6"].ToString();
            if (dr["Debit"] != System.DBNull.Value)
                model.Debit = decimal.Parse(dr["Debit"].ToString());
            if (dr["Credit"] != System.DBNull.Value)
                model.Credit = decimal.Parse(dr["Credit"].ToString());
            model.Description = dr["Description"].ToString();
            model.CurrencyTypeName = dr["CurrencyTypeName"].ToString();
            if (dr["GCurrencyTypeID"] != System.DBNull.Value)
                model.GCurrencyTypeID = new Guid(dr["GCurrencyTypeID"].ToString());
            if (dr["CurrencyPrice"] != System.DBNull.Value)
                model.CurrencyPrice = decimal.Parse(dr["CurrencyPrice"].ToString());
            if (dr["CurrencyRate"] != System.DBNull.Value)
                model.CurrencyRate = decimal.Parse(dr["CurrencyRate"].ToString());
            return model;
        }

        /// <summary>
        /// Empties the export selection table. This has to run before new InsertToImportExportExcel
        /// calls, or vouchers chosen earlier would still be exported.
        /// </summary>
        public static void DeleteImportExportExcel(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"delete from tbl_ExportImportSanad";
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        /// <summary>
        /// Adds one voucher to the export selection by number and GSanadID. Adding the same voucher
        /// twice does not double its export rows, because SelectForExportExcel filters with IN
        /// rather than a join.
        /// </summary>
        public static void InsertToImportExportExcel(SanadModel sanad , SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText =@"INSERT INTO tbl_ExportImportSanad (SanadNo , GSanadId) values (@SanadNo , @GSanadId)";
            cmd.Parameters.AddWithValue("@SanadNo",sanad.SanadNo );
            cmd.Parameters.AddWithValue("@GSanadId",sanad.GSanadID );
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Returns the spreadsheet rows for the vouchers currently in tbl_ExportImportSanad,
        /// ordered by voucher number.
        /// </summary>
        public static List<SanadForExportExcelModel> SelectForExportExcel(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            List<SanadForExportExcelModel> lstModel = new List<SanadForExportExcelModel>();
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // ROW_NUMBER gives each line a running id by voucher number; for example, three lines
            // across vouchers 5 and 7 get ids 1, 2 and 3. The outer ORDER BY decides the order of
            // the returned list.
            cmd.CommandText = @"SELECT ROW_NUMBER() OVER(ORDER BY sanadno ASC) as id ,* FROM View_SanadForExcel
                                    WHERE GSanadID in (Select GSanadID FROM tbl_ExportImportSanad)

                                ORDER BY SanadNo";
            // Any error while reading replaces the list with an empty one. Callers therefore
            // cannot tell a failure apart from an empty selection, and rows read before the error
            // are dropped.
            try
            {
                System.Data.IDataReader iDataReader = cmd.ExecuteReader();
                while (iDataReader.Read())
                {
                    lstModel.Add(ConvertRowToObjectForExport(iDataReader));
                }
                iDataReader.Close();
            }
            catch
            {
                lstModel = new List<SanadForExportExcelModel>();
            }
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstModel;
        }
        /// <summary>
        /// Returns every staged import row, enriched with names and ids resolved through the lookup
        /// tables.
        /// </summary>
        public static List<SanadForImportExcelModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            List<SanadForImportExcelModel> lstModel = new List<SanadForImportExcelModel>();
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // All joins are left outer joins, so each staging row appears even when its account,
            // sub-detail or currency code has no match. An unmatched join leaves that row's name
            // columns null. Only the join to tblSanad decides GSanadCheckID.
            cmd.CommandText = @"SELECT       tblSanadradExcelTemp.id,  tblSanadradExcelTemp.SanadNo,tblSanadradExcelTemp.SanadDate,tblSanadradExcelTemp.[SanadDesc],tblSanadradExcelTemp.[FinancialYear],  tblSanadradExcelTemp.Debit, tblSanadradExcelTemp.Credit, tblSanadradExcelTemp.Description, tblSanadradExcelTemp.CurrencyPrice, tblSanadradExcelTemp.CurrencyRate, tblSanadradExcelTemp.AccCode,tblCoding.AccName, 
                         tblSanadradExcelTemp.GSanadID, tblSubDetailGroup.GSubDetailID,tblSanadradExcelTemp.SubDetailCode, tblSubDetailGroup.SubDetailName, tblSubDetailGroup_1.GSubDetailID AS GSubDetailID5,  tblSanadradExcelTemp.SubDetailCode5,tblSubDetailGroup_1.SubDetailName AS SubDetailName5, tblSubDetailGroup_2.GSubDetailID AS GSubDetailID6, tblSanadradExcelTemp.SubDetailCode6,tblSubDetailGroup_2.SubDetailName AS SubDetailName6, tblSanadradExcelTemp.GCurrencyTypeID, 
                        tblSanad.GSanadID AS GSanadCheckID,
                         CurrencyType.CurrencyTypeName
FROM                     tblSanadradExcelTemp  LEFT OUTER JOIN tblCoding
						 ON tblSanadradExcelTemp.AccCode = tblCoding.AccCode LEFT OUTER JOIN tblSubDetailGroup
						 ON tblSanadradExcelTemp.SubDetailCode = tblSubDetailGroup.SubDetailCode LEFT OUTER JOIN tblSubDetailGroup as tblSubDetailGroup_1
						 ON tblSanadradExcelTemp.SubDetailCode5 = tblSubDetailGroup_1.SubDetailCode LEFT OUTER JOIN tblSubDetailGroup as tblSubDetailGroup_2
						 ON tblSanadradExcelTemp.SubDetailCode6 = tblSubDetailGroup_2.SubDetailCode LEFT OUTER JOIN  CurrencyType
						 ON tblSanadradExcelTemp.GCurrencyTypeID = CurrencyType.GCurrencyTypeID LEFT OUTER JOIN tblSanad
						 ON tblSanadradExcelTemp.GSanadID = tblSanad.GSanadID AND tblSanadradExcelTemp.SanadNo = tblSanad.SanadNo
					    ";
            // As in SelectForExportExcel, a failure at any point yields an empty list, not a
            // partial one.
            try
            {
                System.Data.IDataReader iDataReader = cmd.ExecuteReader();
                while (iDataReader.Read())
                {
                    lstModel.Add(ConvertRowToObject(iDataReader));
                }
                iDataReader.Close();
            }
            catch
            {
                lstModel = new List<SanadForImportExcelModel>();
            }
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstModel;
        }


        /// <summary>
        /// Removes one staged row by the id that SelectAll exposes, leaving the other staged rows
        /// in place. An id with no matching row changes nothing.
        /// </summary>
        public static void DeleteByID(int id, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "DELETE FROM tblSanadradExcelTemp WHERE Id = @Id";
            cmd.Parameters.AddWithValue("Id", id);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        /// <summary>
        /// Clears the whole staging table with TRUNCATE rather than DELETE.
        /// </summary>
        public static void DeleteAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "TRUNCATE TABLE tblSanadradExcelTemp ";
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        /// <summary>
        /// Stages one imported line. It takes the export model shape but stores only codes and
        /// values. Account and sub-detail names are not written, so SelectAll rebuilds them by
        /// joining on the codes.
        /// </summary>
        public static void InsertSanadradExcelTemp(SanadForExportExcelModel sanadrad, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The staging table has no id column in this list, so Id is assigned by the database.
            // SelectAll and DeleteByID rely on that value.
            cmd.CommandText = @"INSERT INTO [dbo].[tblSanadradExcelTemp]
           ([Debit]
           ,[Credit]
           ,[SanadDesc]
           ,[SanadDate]
           ,[FinancialYear]
           ,[Description]
           ,[CurrencyPrice]
           ,[CurrencyRate]
           ,[AccCode]
           ,[GSanadID]
           ,[SubDetailCode]
           ,[SubDetailCode5]
           ,[SubDetailCode6]
           ,[GCurrencyTypeID]
           ,[SanadNo])
     VALUES
           (@Debit
           ,@Credit
           ,@SanadDesc
           ,@SanadDate
           ,@FinancialYear
           ,@Description
           ,@CurrencyPrice
           ,@CurrencyRate
           ,@AccCode
           ,@GSanadID
           ,@SubDetailCode
           ,@SubDetailCode5
           ,@SubDetailCode6
           ,@GCurrencyTypeID
           ,@SanadNo)";
            // Each model field is bound by parameter, so text from the spreadsheet, such as
            // descriptions, never becomes part of the SQL text.
            cmd.Parameters.AddWithValue("@Debit", sanadrad.Debit);
            cmd.Parameters.AddWithValue("@Credit", sanadrad.Credit);
            cmd.Parameters.AddWithValue("@SanadDesc", sanadrad.SanadDesc);
            cmd.Parameters.AddWithValue("@SanadDate", sanadrad.SanadDate);
            cmd.Parameters.AddWithValue("@FinancialYear", sanadrad.FinancialYear);
            cmd.Parameters.AddWithValue("@Description", sanadrad.Description);
            cmd.Parameters.AddWithValue("@CurrencyPrice", sanadrad.CurrencyPrice);
            cmd.Parameters.AddWithValue("@CurrencyRate", sanadrad.CurrencyRate);
            cmd.Parameters.AddWithValue("@AccCode", sanadrad.AccCode);
            cmd.Parameters.AddWithValue("@GSanadID", sanadrad.GSanadID);
            cmd.Parameters.AddWithValue("@SubDetailCode", sanadrad.SubDetailCode);
            cmd.Parameters.AddWithValue("@SubDetailCode5", sanadrad.SubDetailCode5);
            cmd.Parameters.AddWithValue("@SubDetailCode6", sanadrad.SubDetailCode6);
            cmd.Parameters.AddWithValue("@GCurrencyTypeID", sanadrad.GCurrencyTypeID);
            cmd.Parameters.AddWithValue("@SanadNo", sanadrad.SanadNo);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        public static void ImportSanadFromExcel(Guid guCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_ImportSanadFromExcel";
            // CommandType must be StoredProcedure. Without it, the procedure name would be sent as
            // plain SQL text and the @CreatedBy parameter would not be bound to the procedure.
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@CreatedBy", guCode);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        
  
    }
}
