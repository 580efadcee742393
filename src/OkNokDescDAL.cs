/*
 * Keeps OkNokDesc records using inline SQL instead of stored procedures. Each record has a code, a
 * title, a text field of OperKindCodes, and creator and updater fields. Writes go to the OkNokDesc
 * table, while reads come from View_OkNokDesc, which supplies the CreatedByName and
 * LastUpdatedByName columns that ConvertDataRowToObject maps. Insert stores OperKindCodes as an
 * empty string; only UpdateOperKindCodes changes that column afterwards. Every method builds its
 * command with DpaConnectionManager.ConfigureCommand and passes the connection and transaction to
 * DpaConnectionManager.CloseConnection after running.
 */
using JalnovoAccModel;
using DPA.CommonLibraryModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace CaldaNia
{
    public sealed class OkNokDescDAL
    {
        /// <summary>
        /// GCreatedBy has no DBNull check, so it must hold a Guid; a NULL becomes "", and new Guid
        /// then throws FormatException. Dates are kept as the text of the reader value's ToString,
        /// not as DateTime. The three LastUpdated fields are copied only when LastUpdatedBy is not
        /// NULL; otherwise they keep the model defaults.
        /// </summary>
        private static OkNokDescModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            OkNokDescModel oknok = new OkNokDescModel();
            if (iDataReader["OkNokDescID"] != DBNull.Value)
                oknok.OkNokDescID = new Guid(iDataReader["OkNokDescID"].ToString());
            oknok.OkNokDescCode = iDataReader["OkNokDescCode"].ToString();
            oknok.OkNokDescTitle = iDataReader["OkNokDescTitle"].ToString();
            oknok.OperKindCodes = iDataReader["OperKindCodes"].ToString();
            oknok.CreatedBy = new Guid(iDataReader["GCreatedBy"].ToString());
            oknok.CreatedByName = iDataReader["CreatedByName"].ToString();
            oknok.CreatedDate = iDataReader["CreatedDate"].ToString();
            if (iDataReader["LastUpdatedBy"] != DBNull.Value)
            {

                oknok.LastUpdatedBy = new Guid(iDataReader["LastUpdatedBy"].ToString());
                oknok.LastUpdatedByName = iDataReader["LastUpdatedByName"].ToString();
                oknok.LastUpdatedDate = iDataReader["LastUpdatedDate"].ToString();
            }
            return oknok;
        }
        public static Guid Insert(OkNokDescModel oknok, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            // The id is generated by newid() inside the batch and returned by the final SELECT, so
            // ExecuteScalar reads it as the first column of the first row. OperKindCodes is
            // written as an empty string, and the LastUpdated columns are left unset.
            cmd.CommandText = @"Declare @OkNokDescID uniqueidentifier = newid()
                                    INSERT INTO [dbo].[OkNokDesc] ([OkNokDescID],[OkNokDescCode],[OkNokDescTitle],[OperKindCodes],[GCreatedBy],[CreatedDate])
                                     VALUES (@OkNokDescID, @OkNokDescCode, @OkNokDescTitle, '', @GCreatedBy, @CreatedDate)
                                   Select @OkNokDescID as id";
            cmd.Parameters.AddWithValue("@OkNokDescCode", oknok.OkNokDescCode);
            cmd.Parameters.AddWithValue("@OkNokDescTitle", oknok.OkNokDescTitle);
            cmd.Parameters.AddWithValue("@GCreatedBy", oknok.CreatedBy);
            cmd.Parameters.AddWithValue("@CreatedDate", oknok.CreatedDate);
            Guid ID = new Guid(Convert.ToString(cmd.ExecuteScalar())); DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran); return ID;
        }
        public static OkNokDescModel Select(Guid gID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            // Reads through the view rather than the table, so the name columns that
            // ConvertDataRowToObject needs are present. With no CommandType set, the text runs as
            // CommandType.Text.
            cmd.CommandText = @"SELECT * FROM View_OkNokDesc Where OkNokDescID = @OkNokDescID";
            cmd.Parameters.AddWithValue("@OkNokDescID", gID);

            IDataReader dr = cmd.ExecuteReader();
            OkNokDescModel oknok = null;
            if (dr.Read())
                oknok = ConvertDataRowToObject(dr);
            dr.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return oknok;
        }
        public static List<OkNokDescModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = @"SELECT * FROM View_OkNokDesc ";
            IDataReader dr = cmd.ExecuteReader();
            List<OkNokDescModel> OkNokDescCol = new List<OkNokDescModel>();
            while (dr.Read()) { OkNokDescCol.Add(ConvertDataRowToObject(dr)); }
            dr.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return OkNokDescCol;
        }
        public static void Update(OkNokDescModel model, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            // Changes only the code, the title and the LastUpdated pair. OperKindCodes, GCreatedBy
            // and CreatedDate keep their stored values.
            cmd.CommandText = @"UPDATE [dbo].[OkNokDesc] 
                                SET [OkNokDescCode] = @OkNokDescCode, [OkNokDescTitle] = @OkNokDescTitle,  
                                      [LastUpdatedBy] = @LastUpdatedBy, [LastUpdatedDate] = @LastUpdatedDate WHERE OkNokDescID = @OkNokDescID ";
            cmd.Parameters.AddWithValue("@OkNokDescID", model.OkNokDescID);
            cmd.Parameters.AddWithValue("@OkNokDescCode", model.OkNokDescCode);
            cmd.Parameters.AddWithValue("@OkNokDescTitle", model.OkNokDescTitle);
            cmd.Parameters.AddWithValue("@LastUpdatedBy", model.LastUpdatedBy);
            cmd.Parameters.AddWithValue("@lastUpdatedDate", model.LastUpdatedDate);
            cmd.ExecuteNonQuery(); DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        public static void Delete(Guid gID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "DELETE FROM OkNokDesc WHERE OkNokDescID = @OkNokDescID";
            cmd.Parameters.AddWithValue("@OkNokDescID", gID);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        public static string SelectNextCode(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            // ISNULL turns an empty table into 0, so the first code is '001'. A maximum of 41
            // becomes '0042', and RIGHT keeps '042'. Every OkNokDescCode must cast to INT, or the
            // query raises a SQL error.
            cmd.CommandText = @"SELECT RIGHT('00' + CAST(ISNULL(MAX(CAST(OkNokDescCode AS INT)), 0) + 1 AS NVARCHAR(10)), 3) FROM OkNokDesc";
            Object res = cmd.ExecuteScalar();
            string OkNokDescCode = "";
            if (res != null)
                OkNokDescCode = res.ToString();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran); return OkNokDescCode;
        }

        //OperKind
        public static List<OperKindModel> SelectAllOperKind(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = @"SELECT * FROM OperKind ";
            IDataReader dr = cmd.ExecuteReader();
            List<OperKindModel> OperKindCol = new List<OperKindModel>();
            // Each OperKind row's Code text is parsed with byte.Parse, so it must lie between 0
            // and 255, or an OverflowException is thrown. Title is copied as text.
            while (dr.Read()) { OperKindModel item = new OperKindModel(); item.OperKindCode = byte.Parse(dr["Code"].ToString()); item.OperKindTitle = dr["Title"].ToString(); OperKindCol.Add(item); }
            dr.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return OperKindCol;
        }

        /// <summary>
        /// Only OkNokDescID is read from mdl. The codes come from the separate operKindCodes
        /// argument and replace the stored text whole.
        /// </summary>
        public static void UpdateOperKindCodes(OkNokDescModel mdl, string operKindCodes, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = @"UPDATE OkNokDesc SET OperKindCodes = @OperKindCodes WHERE OkNokDescID = @OkNokDescID ";
            cmd.Parameters.AddWithValue("@OperKindCodes", operKindCodes);
            cmd.Parameters.AddWithValue("@OkNokDescID", mdl.OkNokDescID);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
    }
}
