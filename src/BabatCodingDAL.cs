/*
 * Stores and loads BabatCoding records. Each record ties GBabatID to a form, a start date and an
 * account, plus three numbered slots (4, 5 and 6), each pairing a Tafzil number with a
 * GSubDetailID. Inserts and updates go through stored procedures that take only these ids and
 * values, and Delete removes the row from the BabatCoding table directly. Reads use
 * View_BabatCoding, which adds the matching codes and names. Every method configures its command
 * from the optional connection and transaction, then passes both to CloseConnection, and the row
 * readers share ConvertDataRowToObject.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using WebsitePanel.EnterpriseServer;
using DPA.Utility;
using JalnovoAccModel;

namespace CaldaNia
{
    /// <summary>
    /// Has static members only; the private constructor below stops instances from being created.
    /// </summary>
    public sealed class BabatCodingDAL
    {
        private BabatCodingDAL()
        {
        }

        /// <summary>
        /// Maps one View_BabatCoding row to a model. Several properties are filled from differently
        /// named columns: BabatGroupCode and BabatGroupName from BGCode and BGName, FormsName from
        /// FormName, and TafzilNTypeName from TafzilTypeNameN. Renaming a view column therefore
        /// breaks this mapping. Guid and integer columns keep the new model's value when NULL. Text
        /// columns, StartDate included, become empty strings.
        /// </summary>
        private static BabatCodingModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            BabatCodingModel BabatCoding = new BabatCodingModel();
            if (iDataReader["GBabatCodingID"] != DBNull.Value) BabatCoding.GBabatCodingID = new Guid(iDataReader["GBabatCodingID"].ToString());
            if (iDataReader["GBabatID"] != DBNull.Value) BabatCoding.GBabatID = new Guid(iDataReader["GBabatID"].ToString());
            BabatCoding.BabatCode = iDataReader["BabatCode"].ToString();
            BabatCoding.BabatName = iDataReader["BabatName"].ToString();
            if (iDataReader["GBabatGroupID"] != DBNull.Value) BabatCoding.GBabatGroupID = new Guid(iDataReader["GBabatGroupID"].ToString());
            BabatCoding.BabatGroupCode = iDataReader["BGCode"].ToString();
            BabatCoding.BabatGroupName = iDataReader["BGName"].ToString();
            if (iDataReader["GFormsID"] != DBNull.Value) BabatCoding.GFormsID = new Guid(iDataReader["GFormsID"].ToString());
            BabatCoding.FormCode = iDataReader["FormCode"].ToString();
            BabatCoding.FormsName = iDataReader["FormName"].ToString();
            BabatCoding.StartDate = iDataReader["StartDate"].ToString();
            if (iDataReader["GAccID"] != DBNull.Value) BabatCoding.GAccID = new Guid(iDataReader["GAccID"].ToString());
            BabatCoding.AccCode = iDataReader["AccCode"].ToString();
            BabatCoding.AccName = iDataReader["AccName"].ToString();
            // The Tafzil numbers go through text and int.Parse, so each column must hold a whole
            // number within Int32 range.
            if (iDataReader["Tafzil4"] != DBNull.Value) BabatCoding.Tafzil4 = int.Parse(iDataReader["Tafzil4"].ToString());
            BabatCoding.Tafzil4TypeName = iDataReader["TafzilTypeName4"].ToString();
            if (iDataReader["Tafzil5"] != DBNull.Value) BabatCoding.Tafzil5 = int.Parse(iDataReader["Tafzil5"].ToString());
            BabatCoding.Tafzil5TypeName = iDataReader["TafzilTypeName5"].ToString();
            if (iDataReader["Tafzil6"] != DBNull.Value) BabatCoding.Tafzil6 = int.Parse(iDataReader["Tafzil6"].ToString());
            BabatCoding.Tafzil6TypeName = iDataReader["TafzilTypeName6"].ToString();
            if (iDataReader["GSubDetailID4"] != DBNull.Value) BabatCoding.GSubDetailID4 = new Guid(iDataReader["GSubDetailID4"].ToString());
            BabatCoding.SubDetailCode4 = iDataReader["SubDetailCode4"].ToString();
            BabatCoding.SubDetailName4 = iDataReader["SubDetailName4"].ToString();
            if (iDataReader["GSubDetailID5"] != DBNull.Value) BabatCoding.GSubDetailID5 = new Guid(iDataReader["GSubDetailID5"].ToString());
            BabatCoding.SubDetailCode5 = iDataReader["SubDetailCode5"].ToString();
            BabatCoding.SubDetailName5 = iDataReader["SubDetailName5"].ToString();
            if (iDataReader["GSubDetailID6"] != DBNull.Value) BabatCoding.GSubDetailID6 = new Guid(iDataReader["GSubDetailID6"].ToString());
            BabatCoding.SubDetailCode6 = iDataReader["SubDetailCode6"].ToString();
            BabatCoding.SubDetailName6 = iDataReader["SubDetailName6"].ToString();
            return BabatCoding;
        }

        /// <summary>
        /// Inserts a record and returns the new GBabatCodingID that the procedure sends back. Only
        /// the ids, StartDate and the three Tafzil numbers are sent; the codes and names on the
        /// model are filled only by reads.
        /// </summary>
        public static Guid Insert(BabatCodingModel BabatCoding, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand com = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            com.CommandText = "usp_BabatCodingInsert";
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@GBabatID", BabatCoding.GBabatID);
            com.Parameters.AddWithValue("@GFormsID", BabatCoding.GFormsID);
            com.Parameters.AddWithValue("@StartDate", BabatCoding.StartDate);
            com.Parameters.AddWithValue("@GAccID", BabatCoding.GAccID);
            com.Parameters.AddWithValue("@Tafzil4", BabatCoding.Tafzil4);
            com.Parameters.AddWithValue("@Tafzil5", BabatCoding.Tafzil5);
            com.Parameters.AddWithValue("@Tafzil6", BabatCoding.Tafzil6);
            com.Parameters.AddWithValue("@GSubDetailID4", BabatCoding.GSubDetailID4);
            com.Parameters.AddWithValue("@GSubDetailID5", BabatCoding.GSubDetailID5);
            com.Parameters.AddWithValue("@GSubDetailID6", BabatCoding.GSubDetailID6);
            // If no row comes back, or the value is not a GUID, the Guid constructor throws a
            // FormatException.
            var id = new Guid(Convert.ToString(com.ExecuteScalar()));
            DpaConnectionManager.CloseConnection(com.Connection, sqlTran);
            return id;
        }
        /// <summary>
        /// Loads one record from View_BabatCoding by id, using inline text SQL with a parameter.
        /// Returns null when no row matches.
        /// </summary>
        public static BabatCodingModel Select(Guid gBabatCodingID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand com = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            // SELECT * ties this query to the view's column list: the converter needs every column
            // it names, and any extra columns are ignored.
            com.CommandText = "SELECT * FROM View_BabatCoding WHERE GBabatCodingID = @GBabatCodingID";
            com.Parameters.AddWithValue("@GBabatCodingID", gBabatCodingID);
            IDataReader reader = com.ExecuteReader();
            BabatCodingModel BabatCoding = null;
            if (reader.Read()) BabatCoding = ConvertDataRowToObject(reader);
            reader.Close();
            DpaConnectionManager.CloseConnection(com.Connection, sqlTran);
            return BabatCoding;
        }

        /// <summary>
        /// Returns all view rows in whatever order the view yields them, since there is no ORDER
        /// BY. An empty view gives an empty list.
        /// </summary>
        public static List<BabatCodingModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand com = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            com.CommandText = "SELECT * FROM View_BabatCoding";
            IDataReader reader = com.ExecuteReader();
            List<BabatCodingModel> BabatCodingCollection = new List<BabatCodingModel>();
            while (reader.Read())
                BabatCodingCollection.Add(ConvertDataRowToObject(reader));
            reader.Close();
            DpaConnectionManager.CloseConnection(com.Connection, sqlTran);
            return BabatCodingCollection;
        }

        /// <summary>
        /// Runs the same query as SelectAll but returns a DataSet from ExecuteDataset. Columns keep
        /// the view's own names, without the converter's renaming.
        /// </summary>
        public static DataSet SelectAllByDataSet(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand com = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            com.CommandText = "SELECT * FROM View_BabatCoding";
            var ds = DpaConnectionManager.ExecuteDataset(com);
            DpaConnectionManager.CloseConnection(com.Connection, sqlTran);
            return ds;
        }

        /// <summary>
        /// Rewrites the record identified by GBabatCodingID with the same ten values Insert sends,
        /// each sent whether it changed or not.
        /// </summary>
        public static void Update(BabatCodingModel BabatCoding, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand com = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            com.CommandText = "usp_BabatCodingUpdate";
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@GBabatCodingID", BabatCoding.GBabatCodingID);
            com.Parameters.AddWithValue("@GBabatID", BabatCoding.GBabatID);
            com.Parameters.AddWithValue("@GFormsID", BabatCoding.GFormsID);
            com.Parameters.AddWithValue("@StartDate", BabatCoding.StartDate);
            com.Parameters.AddWithValue("@GAccID", BabatCoding.GAccID);
            com.Parameters.AddWithValue("@Tafzil4", BabatCoding.Tafzil4);
            com.Parameters.AddWithValue("@Tafzil5", BabatCoding.Tafzil5);
            com.Parameters.AddWithValue("@Tafzil6", BabatCoding.Tafzil6);
            com.Parameters.AddWithValue("@GSubDetailID4", BabatCoding.GSubDetailID4);
            com.Parameters.AddWithValue("@GSubDetailID5", BabatCoding.GSubDetailID5);
            com.Parameters.AddWithValue("@GSubDetailID6", BabatCoding.GSubDetailID6);
            com.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(com.Connection, sqlTran);
        }

        /// <summary>
        /// Deletes from the BabatCoding table, not from the view the reads use. An id that matches
        /// nothing deletes nothing, and the row count is discarded.
        /// </summary>
        public static void Delete(Guid gBabatCodingID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand com = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            com.CommandText = "DELETE FROM BabatCoding WHERE GBabatCodingID = @GBabatCodingID";
            com.Parameters.AddWithValue("@GBabatCodingID", gBabatCodingID);
            com.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(com.Connection, sqlTran);
        }
    }
}
