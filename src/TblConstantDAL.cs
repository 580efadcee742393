/*
 * Reads and writes rows of tblConstant, a table of text fields plus an integer cID, a Guid GcID
 * and an optional GCompanyID. Insert, the integer Select, Update and Delete call stored
 * procedures, while the Guid Select and SelectAll send inline SELECT statements. Every method
 * builds its command through DpaConnectionManager.ConfigureCommand from the optional connection,
 * transaction and database name. Both Select overloads and SelectAll turn reader rows into models
 * through ConvertDataRowToObject.
 */
namespace CaldaNia
{
    #region Using Directives

    using System;
    using System.Data;
    using System.Data.SqlClient;

    using DPA.CommonLibrary;
    using ArgessAccModel;
    using System.Collections.Generic;

    #endregion

    /// <summary>
    /// Class that represent the Data Access Layer for the tblConstant object.
    /// </summary>
    public sealed class TblConstantDAL
    {
        /// <summary>
        /// Maps the current row by column name. cID and GcID are parsed without a DBNull check and
        /// must hold values, since an empty string fails both int.Parse and the Guid constructor.
        /// GCompanyID is checked and keeps the model's default when it is NULL. The text columns
        /// use ToString, which gives an empty string for DBNull.
        /// </summary>
        private static TblConstantModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            TblConstantModel objTblConstant = new TblConstantModel();

            objTblConstant.cID = int.Parse(iDataReader["cID"].ToString());
            objTblConstant.GcID = new Guid(iDataReader["GcID"].ToString());
            objTblConstant.genno = iDataReader["genno"].ToString();
            objTblConstant.workno = iDataReader["workno"].ToString();
            objTblConstant.workname = iDataReader["workname"].ToString();
            objTblConstant.bossname = iDataReader["bossname"].ToString();
            objTblConstant.addr = iDataReader["addr"].ToString();
            objTblConstant.actkind = iDataReader["actkind"].ToString();
            objTblConstant.taxfield = iDataReader["taxfield"].ToString();
            objTblConstant.city = iDataReader["city"].ToString();
            // gendate is kept as a string, so it holds whatever text ToString produces for the
            // stored value.
            objTblConstant.gendate = iDataReader["gendate"].ToString();
            objTblConstant.genplace = iDataReader["genplace"].ToString();
            objTblConstant.tel = iDataReader["tel"].ToString();
            if (iDataReader["GCompanyID"] != DBNull.Value)
                objTblConstant.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());

            return objTblConstant;
        }

        /// <summary>
        /// Adds a row through usp_tblConstantInsert and returns the Guid that the procedure gives
        /// as its scalar result. The result goes through ToString and the Guid constructor, so the
        /// procedure must return a non-null Guid or Guid-formatted string in the first column of
        /// its first row.
        /// </summary>
        public static Guid Insert(
            string genno,
            string workno,
            string workname,
            string bossname,
            string addr,
            string actkind,
            string taxfield,
            string city,
            string gendate,
            string genplace,
            string tel,
            Guid GCompanyID,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCmd.CommandText = "usp_tblConstantInsert";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@genno", genno);
            sqlCmd.Parameters.AddWithValue("@workno", workno);
            sqlCmd.Parameters.AddWithValue("@workname", workname);
            sqlCmd.Parameters.AddWithValue("@bossname", bossname);
            sqlCmd.Parameters.AddWithValue("@addr", addr);
            sqlCmd.Parameters.AddWithValue("@actkind", actkind);
            sqlCmd.Parameters.AddWithValue("@taxfield", taxfield);
            sqlCmd.Parameters.AddWithValue("@city", city);
            sqlCmd.Parameters.AddWithValue("@gendate", gendate);
            sqlCmd.Parameters.AddWithValue("@genplace", genplace);
            sqlCmd.Parameters.AddWithValue("@tel", tel);
            sqlCmd.Parameters.AddWithValue("@GCompanyID", GCompanyID);

            Guid NewGCID = new Guid(sqlCmd.ExecuteScalar().ToString());
            return NewGCID;
        }

        /// <summary>
        /// Looks up one row by its integer cID through usp_tblConstantSelect. Only the first
        /// returned row is mapped, and null means no row matched.
        /// </summary>
        public static TblConstantModel Select(
            int cID,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCmd.CommandText = "usp_tblConstantSelect";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@cID", cID);

            // The using statement covers the whole if/else, so the reader is disposed on either
            // return path.
            using (IDataReader iDataReader = sqlCmd.ExecuteReader())
            if (iDataReader.Read())
            {
                return ConvertDataRowToObject(iDataReader);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Same lookup as the integer overload, keyed on the GcID Guid with an inline query. Select
        /// * works here because ConvertDataRowToObject picks columns by name, not by position.
        /// </summary>
        public static TblConstantModel Select(
            Guid GcID,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            string sqlSelect = "Select * From tblConstant " +
                "Where GcID = @GcID";

            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = sqlSelect;

            sqlCmd.Parameters.AddWithValue("@GcID", GcID);

            using (IDataReader iDataReader = sqlCmd.ExecuteReader())
            if (iDataReader.Read())
            {
                return ConvertDataRowToObject(iDataReader);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns every tblConstant row as a model, in no set order since the query has no ORDER
        /// BY. An empty table gives an empty list, not null.
        /// </summary>
        public static List<TblConstantModel> SelectAll(
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            string sqlSelect = "Select * From tblConstant";
                
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = sqlSelect;

            List<TblConstantModel> tblConstant = new List<TblConstantModel>();
            IDataReader iDataReader = sqlCmd.ExecuteReader();
            while (iDataReader.Read())
            {
                tblConstant.Add(ConvertDataRowToObject(iDataReader));
            }
            iDataReader.Close();
            return tblConstant;
        }

        /// <summary>
        /// Rewrites the text fields of the row with the given cID through usp_tblConstantUpdate.
        /// GCompanyID is not among the parameters, so this call does not send it.
        /// </summary>
        public static void Update( 
            int cID,
            string genno,
            string workno,
            string workname,
            string bossname,
            string addr,
            string actkind,
            string taxfield,
            string city,
            string gendate,
            string genplace,
            string tel,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCmd.CommandText = "usp_tblConstantUpdate";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@cID", cID);
            sqlCmd.Parameters.AddWithValue("@genno", genno);
            sqlCmd.Parameters.AddWithValue("@workno", workno);
            sqlCmd.Parameters.AddWithValue("@workname", workname);
            sqlCmd.Parameters.AddWithValue("@bossname", bossname);
            sqlCmd.Parameters.AddWithValue("@addr", addr);
            sqlCmd.Parameters.AddWithValue("@actkind", actkind);
            sqlCmd.Parameters.AddWithValue("@taxfield", taxfield);
            sqlCmd.Parameters.AddWithValue("@city", city);
            sqlCmd.Parameters.AddWithValue("@gendate", gendate);
            sqlCmd.Parameters.AddWithValue("@genplace", genplace);
            sqlCmd.Parameters.AddWithValue("@tel", tel);

            // The affected-row count that ExecuteNonQuery returns is not checked here.
            sqlCmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes the row with the given cID through usp_tblConstantDelete; as in Update, the
        /// affected-row count is not checked.
        /// </summary>
        public static void Delete(
            int cID,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            SqlCommand sqlCmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCmd.CommandText = "usp_tblConstantDelete";
            sqlCmd.CommandType = CommandType.StoredProcedure;

            sqlCmd.Parameters.AddWithValue("@cID", cID);

            sqlCmd.ExecuteNonQuery();
        }
    }
}
