/*
 * Manages rows that link a form, by FormsID, to an account, by GAccID, with a description. Reads
 * come from View_FormsToTblCoding or from an inline join of Forms, FormsToTblCoding and tblCoding.
 * These must supply the eight columns the mapper reads, including FormName, AccCode and AccName.
 * Writes, deletes and the two Top lookups call stored procedures. Every public method builds its
 * command through DpaConnectionManager.ConfigureCommand from the optional connection, transaction
 * and database name, and passes that connection and transaction to CloseConnection before
 * returning. Rows become FormsToTblCodingModel objects, except in SelectByAccID, which returns a
 * DataSet.
 */
namespace CaldaNia
{
    using JalnovoAccModel;
    using DPA.CommonLibrary;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    public sealed class FormsToTblCodingDAL
    {
        /// <summary>
        /// The private constructor means only the static methods are used.
        /// </summary>
        private FormsToTblCodingDAL()
        {
        }

        /// <summary>
        /// All eight columns are read without DBNull checks. A NULL in either int column or either
        /// Guid column throws FormatException once ToString yields an empty string, while NULL text
        /// columns become empty strings. Column FormsToTblCodingID fills property FormsToTblCoding,
        /// and GFormsToTblCodingID fills GFormsToTblCoding.
        /// </summary>
        private static FormsToTblCodingModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            return new FormsToTblCodingModel { 
                FormsToTblCoding = int.Parse(iDataReader["FormsToTblCodingID"].ToString()),
                GFormsToTblCoding = new Guid(iDataReader["GFormsToTblCodingID"].ToString()),
                FormsID = int.Parse(iDataReader["FormsID"].ToString()),
                GAccID = new Guid(iDataReader["GAccID"].ToString()),
                AccCode = iDataReader["AccCode"].ToString(),
                AccName = iDataReader["AccName"].ToString(),
                FormName = iDataReader["FormName"].ToString(),
                Description = iDataReader["Description"].ToString()
            };
        }

        /// <summary>
        /// The procedure must return the new row's GUID as its first value, whose text is parsed
        /// into a Guid. If no row comes back, ToString on the null scalar throws
        /// NullReferenceException.
        /// </summary>
        public static Guid Insert(int formsID, Guid GaccID, string Description, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_FormsToTblCodingInsert";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@FormsID", formsID);
            cmd.Parameters.AddWithValue("@GAccID", GaccID);
            cmd.Parameters.AddWithValue("@Description", Description);
            Guid gguid = new Guid(cmd.ExecuteScalar().ToString());
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return gguid;
        }

        /// <summary>
        /// Looks the link up by its GUID in the view. Returns null if it is absent, and maps only
        /// the first row read.
        /// </summary>
        public static FormsToTblCodingModel Select(Guid GformsToTblCoding, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            FormsToTblCodingModel model = null;
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM View_FormsToTblCoding \r\n                WHERE     (GFormsToTblCodingID = @GFormsToTblCoding)";
            cmd.Parameters.AddWithValue("@GFormsToTblCoding", GformsToTblCoding);
            IDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                model = ConvertDataRowToObject(reader);
            }
            reader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return model;
        }

        /// <summary>
        /// Unlike the other readers, this returns the rows for an account as a DataSet built by
        /// DpaConnectionManager.ExecuteDataset, holding whatever columns the view exposes, rather
        /// than as models.
        /// </summary>
        public static DataSet SelectByAccID(Guid GaccID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmdToExecute = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmdToExecute.CommandText = "SELECT * FROM View_FormsToTblCoding \r\n                    WHERE     (GAccID = @GAccID)";
            cmdToExecute.Parameters.AddWithValue("@GAccID", GaccID);
            DataSet dataset = DpaConnectionManager.ExecuteDataset(cmdToExecute);
            DpaConnectionManager.CloseConnection(cmdToExecute.Connection, sqlTran);
            return dataset;
        }

        public static List<FormsToTblCodingModel> SelectByFormsID(int formsID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Results are ordered by AccCode, so the list follows account code order within the
            // form.
            cmd.CommandText = "SELECT * From View_FormsToTblCoding \r\n                            WHERE     (FormsID = @FormsID)\r\n                            ORDER BY AccCode";
            cmd.Parameters.AddWithValue("@FormsID", formsID);
            List<FormsToTblCodingModel> list = new List<FormsToTblCodingModel>();
            IDataReader reader = cmd.ExecuteReader();
            for (; reader.Read(); list.Add(ConvertDataRowToObject(reader)))
            {
            }
            reader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return list;
        }

        /// <summary>
        /// Returns ExecuteScalar's raw value: null when the procedure yields no row, DBNull when
        /// its first value is NULL, and otherwise that value uncast, so callers must check and
        /// convert it.
        /// </summary>
        public static object SelectByAccIDTop(Guid GaccID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_FormsToTblCodingSelectByAccIDTop";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GAccID", GaccID);
            object result = cmd.ExecuteScalar();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }

        /// <summary>
        /// Same scalar contract as SelectByAccIDTop, but filtered by FormsID.
        /// </summary>
        public static object SelectByFormsIDTop(int formsID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_FormsToTblCodingSelectByFormsIDTop";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@FormsID", formsID);
            object result = cmd.ExecuteScalar();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }

        public static List<FormsToTblCodingModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The inline join selects exactly the eight columns the mapper reads. The inner joins
            // leave out links whose form or account row is missing, and ORDER BY sorts the list by
            // account code.
            cmd.CommandText = "SELECT dbo.FormsToTblCoding.GAccID, dbo.FormsToTblCoding.FormsID, dbo.FormsToTblCoding.FormsToTblCodingID, \r\n                           dbo.FormsToTblCoding.GFormsToTblCodingID, dbo.Forms.FormName, dbo.tblCoding.AccCode, dbo.tblCoding.AccName, dbo.FormsToTblCoding.Description\r\n                      FROM dbo.Forms INNER JOIN dbo.FormsToTblCoding ON dbo.Forms.FormsID = dbo.FormsToTblCoding.FormsID INNER JOIN\r\n                           dbo.tblCoding ON dbo.FormsToTblCoding.GAccID = dbo.tblCoding.GAccID\r\n                      ORDER BY dbo.tblCoding.AccCode";
            List<FormsToTblCodingModel> list = new List<FormsToTblCodingModel>();
            IDataReader reader = cmd.ExecuteReader();
            for (; reader.Read(); list.Add(ConvertDataRowToObject(reader)))
            {
            }
            reader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return list;
        }

        public static void Update(Guid GformsToTblCoding, int formsID, Guid GaccID, string Description, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_FormsToTblCodingUpdate";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GFormsToTblCodingID", GformsToTblCoding);
            cmd.Parameters.AddWithValue("@FormsID", formsID);
            cmd.Parameters.AddWithValue("@GAccID", GaccID);
            cmd.Parameters.AddWithValue("@Description", Description);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        public static void Delete(Guid GformsToTblCoding, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_FormsToTblCodingDelete";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GFormsToTblCodingID", GformsToTblCoding);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Targets links by account GUID instead of by link GUID. The row count is not read, so a
        /// call that matches nothing raises no error.
        /// </summary>
        public static void DeleteByAccID(Guid GaccID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_FormsToTblCodingDeleteByAccID";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GAccID", GaccID);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        public static void DeleteByFormsID(int formsID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_FormsToTblCodingDeleteByFormsID";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@FormsID", formsID);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
    }
}
