/*
 * Reads and writes employee parameter rows in tblEmpParam, keyed by a byte code. Reads are inline
 * SELECT statements mapped row by row through ConvertDataRowToObject. Insert and Update call
 * stored procedures with the same twelve value parameters, and Delete sends only the code. Every
 * public method builds its command through DpaConnectionManager.ConfigureCommand from the optional
 * connection, transaction and database name, and ends by passing that connection and transaction
 * to CloseConnection. The class holds no state.
 */
namespace CaldaNia
{
    using JalnovoAccModel;
    using DPA.CommonLibrary;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    public sealed class EmpParamDAL
    {
        /// <summary>
        /// The private constructor stops instances from being made; everything is reached through
        /// static methods.
        /// </summary>
        private EmpParamDAL()
        {
        }

        /// <summary>
        /// code must be present and between 0 and 255: byte.Parse throws FormatException on a NULL,
        /// which becomes an empty string, and OverflowException on a value such as 300. Every other
        /// column except name is skipped when DBNull, leaving the model's default. name is read
        /// as-is, so NULL becomes an empty string.
        /// </summary>
        private static EmpParamModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            EmpParamModel model = new EmpParamModel {
                code = byte.Parse(iDataReader["code"].ToString())
            };
            // GEmpParamID is optional here, so a row without a GUID still maps, with that field
            // left at its default.
            if (iDataReader["GEmpParamID"] != DBNull.Value)
            {
                model.GEmpParamID = new Guid(iDataReader["GEmpParamID"].ToString());
            }
            model.name = iDataReader["name"].ToString();
            if (iDataReader["bime"] != DBNull.Value)
            {
                // The decimal columns round-trip through ToString and decimal.Parse, both under
                // the current culture, so the text produced is the text parsed.
                model.bime = decimal.Parse(iDataReader["bime"].ToString());
            }
            if (iDataReader["maliat"] != DBNull.Value)
            {
                model.maliat = decimal.Parse(iDataReader["maliat"].ToString());
            }
            if (iDataReader["md_dar"] != DBNull.Value)
            {
                model.md_dar = decimal.Parse(iDataReader["md_dar"].ToString());
            }
            if (iDataReader["saati"] != DBNull.Value)
            {
                model.saati = decimal.Parse(iDataReader["saati"].ToString());
            }
            if (iDataReader["kargar"] != DBNull.Value)
            {
                model.kargar = decimal.Parse(iDataReader["kargar"].ToString());
            }
            if (iDataReader["karfar"] != DBNull.Value)
            {
                model.karfar = decimal.Parse(iDataReader["karfar"].ToString());
            }
            if (iDataReader["bikary"] != DBNull.Value)
            {
                model.bikary = decimal.Parse(iDataReader["bikary"].ToString());
            }
            if (iDataReader["maxbime"] != DBNull.Value)
            {
                model.maxbime = decimal.Parse(iDataReader["maxbime"].ToString());
            }
            if (iDataReader["f_bime"] != DBNull.Value)
            {
                model.f_bime = iDataReader["f_bime"].ToString();
            }
            if (iDataReader["f_nonbime"] != DBNull.Value)
            {
                model.f_nonbime = iDataReader["f_nonbime"].ToString();
            }
            if (iDataReader["moafiat"] != DBNull.Value)
            {
                model.moafiat = decimal.Parse(iDataReader["moafiat"].ToString());
            }
            return model;
        }

        /// <summary>
        /// The result is the first column of the first row the procedure returns. Convert.ToInt32
        /// turns a null scalar (no rows) into 0, and throws on DBNull or non-numeric text.
        /// </summary>
        public static int Insert(string name, decimal bime, decimal maliat, decimal md_dar, decimal saati, decimal kargar, decimal karfar, decimal bikary, decimal maxbime, string f_bime, string f_nonbime, decimal moafiat, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_EmpParamInsert";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@name", name);
            cmd.Parameters.AddWithValue("@bime", bime);
            cmd.Parameters.AddWithValue("@maliat", maliat);
            cmd.Parameters.AddWithValue("@md_dar", md_dar);
            cmd.Parameters.AddWithValue("@saati", saati);
            cmd.Parameters.AddWithValue("@kargar", kargar);
            cmd.Parameters.AddWithValue("@karfar", karfar);
            cmd.Parameters.AddWithValue("@bikary", bikary);
            cmd.Parameters.AddWithValue("@maxbime", maxbime);
            cmd.Parameters.AddWithValue("@f_bime", f_bime);
            cmd.Parameters.AddWithValue("@f_nonbime", f_nonbime);
            cmd.Parameters.AddWithValue("@moafiat", moafiat);
            int result = Convert.ToInt32(cmd.ExecuteScalar());
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return result;
        }

        /// <summary>
        /// Returns null when no row has the code; if several match, only the first row read is
        /// mapped.
        /// </summary>
        public static EmpParamModel Select(byte code, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            EmpParamModel model = null;
            string cmdText = "Select * From tblEmpParam Where code = @code";
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = cmdText;
            cmd.Parameters.AddWithValue("@code", code);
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
        /// The loop body is empty: each successful Read is followed by the increment clause adding
        /// the mapped row, so an empty table yields an empty list.
        /// </summary>
        public static List<EmpParamModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string cmdText = "Select * From tblEmpParam ";
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = cmdText;
            List<EmpParamModel> list = new List<EmpParamModel>();
            IDataReader reader = cmd.ExecuteReader();
            for (; reader.Read(); list.Add(ConvertDataRowToObject(reader)))
            {
            }
            reader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return list;
        }

        /// <summary>
        /// code identifies the row, and all twelve values are always sent, so a caller that changes
        /// one field still has to supply the rest.
        /// </summary>
        public static void Update(byte code, string name, decimal bime, decimal maliat, decimal md_dar, decimal saati, decimal kargar, decimal karfar, decimal bikary, decimal maxbime, string f_bime, string f_nonbime, decimal moafiat, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_EmpParamUpdate";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@code", code);
            cmd.Parameters.AddWithValue("@name", name);
            cmd.Parameters.AddWithValue("@bime", bime);
            cmd.Parameters.AddWithValue("@maliat", maliat);
            cmd.Parameters.AddWithValue("@md_dar", md_dar);
            cmd.Parameters.AddWithValue("@saati", saati);
            cmd.Parameters.AddWithValue("@kargar", kargar);
            cmd.Parameters.AddWithValue("@karfar", karfar);
            cmd.Parameters.AddWithValue("@bikary", bikary);
            cmd.Parameters.AddWithValue("@maxbime", maxbime);
            cmd.Parameters.AddWithValue("@f_bime", f_bime);
            cmd.Parameters.AddWithValue("@f_nonbime", f_nonbime);
            cmd.Parameters.AddWithValue("@moafiat", moafiat);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Only the code is sent to usp_EmpParamDelete, and the number of affected rows is not
        /// read.
        /// </summary>
        public static void Delete(byte code, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_EmpParamDelete";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@code", code);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
    }
}
