/*
 * Reads and writes VizitorPursantDetail rows, each linking a GVisitorID to a StartDate and a
 * decimal DarsadPursant. Single-row operations go through stored procedures, and the
 * per-representative select and delete use inline SQL. Each data method builds its command with
 * DorsanexConnectionManager.ConfigureCommand, and row-returning methods map through
 * ConvertDataRowToObject. Select, Update and Delete address a row by integer ID, while Insert,
 * SelectByVizitorID and DeleteByVisitorID work by GUID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;

namespace CaldaNia
{
    public sealed class VizitorPursantDetailDAL
    {
        /// <summary>
        /// Private so that the class, whose other members are all static, cannot be instantiated.
        /// </summary>
        private VizitorPursantDetailDAL()
        {
        }

        #region Methods

        /// <summary>
        /// StartDate is kept as the column's text. DarsadPursant goes through ToString and
        /// decimal.Parse, both under the current culture, so the value survives the round trip; for
        /// example, 2.5 becomes "2.5" and back. A DBNull in it or in either GUID column throws.
        /// </summary>
        private static VizitorPursantDetailModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            VizitorPursantDetailModel obj = new VizitorPursantDetailModel();
            obj.GVizitorPursantDetailID =
                new Guid(iDataReader["GVizitorPursantDetailID"].ToString());
            obj.GVisitorID =
                new Guid(iDataReader["GVisitorID"].ToString());
            obj.StartDate =
                iDataReader["StartDate"].ToString();
            obj.DarsadPursant =
                decimal.Parse(iDataReader["DarsadPursant"].ToString());
            return obj;
        }

        /// <summary>
        /// Adds a row through usp_VizitorPursantDetailInsert and returns the GUID the procedure
        /// yields as its scalar result. A procedure that yields no row makes the ToString call
        /// throw.
        /// </summary>
        public static Guid Insert(Guid GvisitorID, string startDate, decimal darsadPursant, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);            cmd.CommandText = "usp_VizitorPursantDetailInsert";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GVisitorID", GvisitorID);
            cmd.Parameters.AddWithValue("@StartDate", startDate);
            cmd.Parameters.AddWithValue("@DarsadPursant", darsadPursant);
            Guid GVisitorPursantDetailID = new Guid(cmd.ExecuteScalar().ToString());
            return GVisitorPursantDetailID;
        }

        /// <summary>
        /// Looks up by integer ID, not by GUID. Returns null when no row matches; the reader is
        /// closed in either case.
        /// </summary>
        public static VizitorPursantDetailModel Select(int vizitorPursantDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_VizitorPursantDetailSelect";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@VizitorPursantDetailID", vizitorPursantDetailID);
            // Only the first row is mapped; any further rows are ignored.
            using (IDataReader iDataReader = cmd.ExecuteReader())
            if (iDataReader.Read())
                return ConvertDataRowToObject(iDataReader);
            else
                return null;
        }

        /// <summary>
        /// Returns every row usp_VizitorPursantDetailSelectAll yields, in the procedure's order, or
        /// an empty list.
        /// </summary>
        public static List<VizitorPursantDetailModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_VizitorPursantDetailSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;
            List<VizitorPursantDetailModel> vizitorPursantDetailModelCollection = new List<VizitorPursantDetailModel>();
            IDataReader iDataReader = cmd.ExecuteReader();
            while (iDataReader.Read())
                vizitorPursantDetailModelCollection.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            return vizitorPursantDetailModelCollection;
        }

        /// <summary>
        /// The row is identified by integer ID, and the representative is passed as an integer
        /// visitorID rather than the GUID that Insert takes.
        /// </summary>
        public static void Update(int vizitorPursantDetailID, int visitorID, string startDate, decimal darsadPursant, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_VizitorPursantDetailUpdate";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@VizitorPursantDetailID", vizitorPursantDetailID);
            cmd.Parameters.AddWithValue("@VisitorID", visitorID);
            cmd.Parameters.AddWithValue("@StartDate", startDate);
            cmd.Parameters.AddWithValue("@DarsadPursant", darsadPursant);
            cmd.ExecuteNonQuery();
        }
        public static void Delete(int vizitorPursantDetailID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_VizitorPursantDetailDelete";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@VizitorPursantDetailID", vizitorPursantDetailID);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Returns all rows for one representative, or an empty list. SELECT * must include every
        /// column the mapper reads, and the rows have no guaranteed order because the query has no
        /// ORDER BY.
        /// </summary>
        public static List<VizitorPursantDetailModel> SelectByVizitorID(Guid gVisitorID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT * FROM VizitorPursantDetail WHERE GVisitorID = @GVisitorID";
            cmd.Parameters.AddWithValue("@GVisitorID", gVisitorID);
            List<VizitorPursantDetailModel> vizitorPursantDetailModelCollection = new List<VizitorPursantDetailModel>();
            IDataReader iDataReader = cmd.ExecuteReader();
            while (iDataReader.Read())
                vizitorPursantDetailModelCollection.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            return vizitorPursantDetailModelCollection;
        }

        /// <summary>
        /// Removes all rows for one representative in one statement; matching no rows is not an
        /// error.
        /// </summary>
        public static void DeleteByVisitorID(Guid gVisitorID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "DELETE VizitorPursantDetail WHERE GVisitorID = @GVisitorID";
            cmd.Parameters.AddWithValue("@GVisitorID", gVisitorID);
            cmd.ExecuteNonQuery();
        }
        #endregion
    }
}
