/*
 * Reads and writes GiftKardex rows in SQL Server for GiftKardexModel. Every public method follows
 * one pattern: it gets a command from DpaConnectionManager.ConfigureCommand with the caller's
 * optional connection, transaction and database name. It then sets a stored procedure or inline
 * SQL, adds any parameters and executes, then passes cmd.Connection and the same transaction to
 * CloseConnection. ConvertDataRowToObject turns reader rows into models, and SelectAllByGOperID
 * adds columns from the joined CustomerGiftCard table. DeleteCustomerGiftCardByGOperID finds its
 * targets through GiftKardex rows with the given GOperID, so those rows must still exist when it
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using JalnovoAccModel;
using System.Data.SqlClient;

namespace CaldaNia
{
    public sealed class GiftKardexDAL
    {
        /// <summary>
        /// The private constructor keeps the class from being instantiated; every member is static.
        /// </summary>
        private GiftKardexDAL() { }


        /// <summary>
        /// Builds a model from the reader's current row, so the caller must already have advanced
        /// it with Read. Each nullable column is checked against DBNull and, when NULL, its
        /// property keeps its default; a NULL CustomerGiftCardID stays Guid.Empty. Values are
        /// parsed from their text form, so each column's text must fit the target type or the Parse
        /// call throws FormatException.
        /// </summary>
        private static GiftKardexModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            GiftKardexModel obj = new GiftKardexModel();

            if (iDataReader["GiftKardexID"] != DBNull.Value)
                obj.GiftKardexID = int.Parse(iDataReader["GiftKardexID"].ToString());
            if (iDataReader["GGiftKardexID"] != DBNull.Value)
                obj.GGiftKardexID = new Guid(iDataReader["GGiftKardexID"].ToString());
            if (iDataReader["CustomerGiftCardID"] != DBNull.Value)
                obj.CustomerGiftCardID = new Guid(iDataReader["CustomerGiftCardID"].ToString());
            if (iDataReader["GEshterakTypeId"] != DBNull.Value)
                obj.GEshterakTypeId = new Guid(iDataReader["GEshterakTypeId"].ToString());
            // The four date and time columns are copied as text with no NULL check;
            // DBNull.ToString() returns an empty string, so a NULL OperDate becomes "".
            obj.OperDate = iDataReader["OperDate"].ToString();
            obj.OperTime = iDataReader["OperTime"].ToString();
            obj.ExpireDate = iDataReader["ExpireDate"].ToString();
            obj.ExpireTime = iDataReader["ExpireTime"].ToString();
            if (iDataReader["OperKindCode"] != DBNull.Value)
                obj.OperKindCode = byte.Parse(iDataReader["OperKindCode"].ToString());
            if (iDataReader["GOperID"] != DBNull.Value)
                obj.GOperID = new Guid(iDataReader["GOperID"].ToString());
            if (iDataReader["Varede"] != DBNull.Value)
                obj.Varede = int.Parse(iDataReader["Varede"].ToString());
            if (iDataReader["Sadere"] != DBNull.Value)
                obj.Sadere = int.Parse(iDataReader["Sadere"].ToString());
            if (iDataReader["GiftUnitPrice"] != DBNull.Value)
                obj.GiftUnitPrice = decimal.Parse(iDataReader["GiftUnitPrice"].ToString());

            return obj;
        }


        /// <summary>
        /// Inserts one row through usp_GiftKardexInsert and returns the first column of the first
        /// result row parsed as a Guid. If the procedure yields no row, Convert.ToString gives an
        /// empty string and new Guid throws FormatException, so the procedure must select a
        /// Guid-formatted value.
        /// </summary>
        public static Guid Insert(GiftKardexModel GiftKardex, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_GiftKardexInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            // Guid.Empty is treated as not set and sent as SQL NULL. This mirrors
            // ConvertDataRowToObject, which leaves these properties at Guid.Empty for NULL
            // columns, so a model read and reinserted keeps its NULLs.
            if (GiftKardex.CustomerGiftCardID == default(Guid))
                cmd.Parameters.AddWithValue("@CustomerGiftCardID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@CustomerGiftCardID", GiftKardex.CustomerGiftCardID);
            if (GiftKardex.GEshterakTypeId == default(Guid))
                cmd.Parameters.AddWithValue("@GEshterakTypeId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GEshterakTypeId", GiftKardex.GEshterakTypeId);
            // Null date and time strings are sent as empty strings rather than NULL, so these four
            // parameters always carry a value.
            if (GiftKardex.OperDate == null)
                cmd.Parameters.AddWithValue("@OperDate", "");
            else
                cmd.Parameters.AddWithValue("@OperDate", GiftKardex.OperDate);
            if (GiftKardex.OperTime == null)
                cmd.Parameters.AddWithValue("@OperTime", "");
            else
                cmd.Parameters.AddWithValue("@OperTime", GiftKardex.OperTime);
            if (GiftKardex.ExpireDate == null)
                cmd.Parameters.AddWithValue("@ExpireDate", "");
            else
                cmd.Parameters.AddWithValue("@ExpireDate", GiftKardex.ExpireDate);
            if (GiftKardex.ExpireTime == null)
                cmd.Parameters.AddWithValue("@ExpireTime", "");
            else
                cmd.Parameters.AddWithValue("@ExpireTime", GiftKardex.ExpireTime);
            // The remaining values are sent as they are, with no default-to-NULL mapping like the
            // one above.
            cmd.Parameters.AddWithValue("@OperKindCode", GiftKardex.OperKindCode);
            cmd.Parameters.AddWithValue("@GOperID", GiftKardex.GOperID);
            cmd.Parameters.AddWithValue("@Varede", GiftKardex.Varede);
            cmd.Parameters.AddWithValue("@Sadere", GiftKardex.Sadere);
            cmd.Parameters.AddWithValue("@GiftUnitPrice", GiftKardex.GiftUnitPrice);
            
            Guid rowAffected = new Guid(Convert.ToString(cmd.ExecuteScalar()));
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return rowAffected;
        }


        /// <summary>
        /// Returns the row whose GGiftKardexID matches, or null when the procedure returns no rows;
        /// if several come back only the first is read.
        /// </summary>
        public static GiftKardexModel Select(Guid gGiftKardexID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_GiftKardexSelect";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GGiftKardexID", gGiftKardexID);

            IDataReader iDataReader = cmd.ExecuteReader();

            GiftKardexModel Gift = null;
            if (iDataReader.Read())
                Gift = ConvertDataRowToObject(iDataReader);

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return Gift;
        }


        /// <summary>
        /// Collects every row usp_GiftKardexSelectByCustomerGiftCardID returns for one card, in the
        /// procedure's order; the list is empty, never null, when there are none.
        /// </summary>
        public static List<GiftKardexModel> SelectAll(Guid CustomerGiftCardID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_GiftKardexSelectByCustomerGiftCardID";
            cmd.CommandType = CommandType.StoredProcedure;

            List<GiftKardexModel> lstGiftKardex = new List<GiftKardexModel>();
            cmd.Parameters.AddWithValue("@CustomerGiftCardID", CustomerGiftCardID);
            IDataReader iDataReader = cmd.ExecuteReader();
            while (iDataReader.Read())
                lstGiftKardex.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return lstGiftKardex;
        }


        /// <summary>
        /// Returns the whole result of usp_GiftKardexSelectAll as a DataSet from
        /// DpaConnectionManager.ExecuteDataset, with no model conversion and no filter parameters.
        /// </summary>
        public static DataSet SelectAllByDataSet(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_GiftKardexSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;
            DataSet Ds = DpaConnectionManager.ExecuteDataset(cmd);
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return Ds;
        }


        public static void DeleteByGOperID(Guid GOperID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_GiftKardexDelete";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GOperID", GOperID);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }


        /// <summary>
        /// Returns GiftKardex rows of one operation and kind, joined to CustomerGiftCard and sorted
        /// by GiftCardNo. The inner join drops any GiftKardex row whose CustomerGiftCardID matches
        /// no card, including NULL ones. The select list holds the columns ConvertDataRowToObject
        /// reads plus the card's number and audit columns.
        /// </summary>
        public static List<GiftKardexModel> SelectAllByGOperID(Guid GOperID, byte OperKindCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT  dbo.GiftKardex.GiftKardexID, dbo.GiftKardex.GGiftKardexID, dbo.GiftKardex.CustomerGiftCardID, dbo.GiftKardex.GEshterakTypeId, dbo.GiftKardex.OperDate, \r\n    dbo.GiftKardex.OperTime, dbo.GiftKardex.ExpireDate, dbo.GiftKardex.ExpireTime, dbo.GiftKardex.OperKindCode, dbo.GiftKardex.GOperID, dbo.GiftKardex.Varede, \r\n    dbo.GiftKardex.Sadere, dbo.GiftKardex.GiftUnitPrice, dbo.CustomerGiftCard.GiftCardNo, dbo.CustomerGiftCard.GCreatedBy, dbo.CustomerGiftCard.CreatedDate, \r\n    dbo.CustomerGiftCard.GLastUpdatedBy, dbo.CustomerGiftCard.LastUpdatedDate\r\nFROM  dbo.GiftKardex INNER JOIN dbo.CustomerGiftCard ON dbo.GiftKardex.CustomerGiftCardID = dbo.CustomerGiftCard.CustomerGiftCardID\r\nWHERE GOperID = @GOperID AND OperKindCode = @OperKindCode\r\nORDER BY dbo.CustomerGiftCard.GiftCardNo";

            cmd.Parameters.AddWithValue("@GOperID", GOperID);
            cmd.Parameters.AddWithValue("@OperKindCode", OperKindCode);

            IDataReader iDataReader = cmd.ExecuteReader();

            List<GiftKardexModel> lstGiftKardex = new List<GiftKardexModel>();
            while (iDataReader.Read())
            {
                // The shared converter fills the GiftKardex fields; the card columns below come
                // only from this join and stay unset in the other read methods.
                GiftKardexModel obj = ConvertDataRowToObject(iDataReader);
                obj.GiftCardNo = iDataReader["GiftCardNo"].ToString();
                if (iDataReader["GCreatedBy"] != DBNull.Value)
                    obj.GCreatedBy = new Guid(iDataReader["GCreatedBy"].ToString());
                obj.CreatedDate = iDataReader["CreatedDate"].ToString();
                if (iDataReader["GLastUpdatedBy"] != DBNull.Value)
                    obj.GLastUpdatedBy = new Guid(iDataReader["GLastUpdatedBy"].ToString());
                obj.LastUpdatedDate = iDataReader["LastUpdatedDate"].ToString();

                lstGiftKardex.Add(obj);
            }

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return lstGiftKardex;
        }


        /// <summary>
        /// Reports whether a card used in this operation has a GiftKardex row from another
        /// operation with another kind. Example: operation A of kind 1 used card C; a row for C
        /// with operation B and kind 2 makes the result true, but a row for C with operation B and
        /// kind 1 does not, since both inequalities must hold.
        /// </summary>
        public static bool HaveNextOperation(Guid GOperID, byte OperKindCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT TOP 1 1 FROM GiftKardex\r\nWHERE CustomerGiftCardID IN (SELECT CustomerGiftCardID FROM dbo.GiftKardex WHERE OperKindCode = @OperKindCode AND GOperID = @GOperID)\r\n\tAND OperKindCode <> @OperKindCode AND GOperID <> @GOperID";

            cmd.Parameters.AddWithValue("@GOperID", GOperID);
            cmd.Parameters.AddWithValue("@OperKindCode", OperKindCode);

            // SELECT TOP 1 1 yields either the value 1 or no row; ExecuteScalar returns null for
            // no row, which falls through to false below.
            object result = cmd.ExecuteScalar();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            bool res = false;
            if (result != null && result != DBNull.Value)
                if (result.ToString() == "1")
                    res = true;

            return res;
        }


        /// <summary>
        /// Deletes the CustomerGiftCard rows referenced by this operation's GiftKardex rows and
        /// leaves the GiftKardex rows in place. Because the card IDs are found through GiftKardex,
        /// this must run while rows with that GOperID exist; otherwise the subquery matches nothing
        /// and no card is deleted.
        /// </summary>
        public static void DeleteCustomerGiftCardByGOperID(Guid GOperID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "DELETE FROM CustomerGiftCard WHERE CustomerGiftCardID IN (SELECT CustomerGiftCardID FROM [GiftKardex] WHERE [GOperID] = @GOperID)";
            cmd.Parameters.AddWithValue("@GOperID", GOperID);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
    }
}
