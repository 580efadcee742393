/*
 * Records, checks and removes VatOperation entries keyed by the pair of a GOperID Guid and a
 * one-byte OperKindCode, each through its own stored procedure. All three methods share the same
 * command setup and close path. Select reports presence as a bool rather than returning the row.
 */
#region NameSpaces

using System;
using System.Data;
using System.Data.SqlClient;

#endregion

namespace CaldaNia
{
    public sealed class VatOperationDAL
    {

        #region Constructors

        private VatOperationDAL() { }

        #endregion

        #region Data Access Methods

        /// <summary>
        /// Returns the new entry's Guid from the scalar result. Parameters bind by name, so their
        /// order does not matter. A no-row or NULL result makes the Guid constructor throw
        /// FormatException.
        /// </summary>
        public static Guid Insert(Guid GOperID, byte OperKindCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "usp_VatOperationInsert";
            sqlcmd.CommandType = CommandType.StoredProcedure;
            sqlcmd.Parameters.AddWithValue("@OperKindCode", OperKindCode);
            sqlcmd.Parameters.AddWithValue("@GOperID", GOperID);
            Guid Guid = new Guid(Convert.ToString(sqlcmd.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return Guid;
        }

        public static bool Select(Guid GOperID, byte OperKindCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "usp_VatOperationSelect";
            sqlcmd.CommandType = CommandType.StoredProcedure;

            sqlcmd.Parameters.AddWithValue("@GOperID", GOperID);
            sqlcmd.Parameters.AddWithValue("@OperKindCode", OperKindCode);

            bool res = false;
            object result = sqlcmd.ExecuteScalar();
            // Only a scalar whose text is exactly 1 counts as present. No row gives null, a NULL
            // gives an empty string, and values such as 0 or 2 also leave the result false.
            if (result != null && result.ToString() == "1") res = true;

            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return res;
        }

        public static void Delete(Guid GOperID, byte OperKindCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "usp_VatOperationDelete";
            sqlcmd.CommandType = CommandType.StoredProcedure;
            sqlcmd.Parameters.AddWithValue("@GOperID", GOperID);
            sqlcmd.Parameters.AddWithValue("@OperKindCode", OperKindCode);

            sqlcmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
        }

        #endregion

    }
}
