/*
 * Reads GFirstSanadID from tblGlobalValue for one financial year, and returns Guid.Empty when the
 * year has no row or the column is NULL.
 */
using System;
using DPA.CommonLibrary;
using System.Data.SqlClient;
using JalnovoAccModel;

namespace CaldaNia
{
    public class CheckupDAL
    {
        public static Guid SelectFirstSanad(int accYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            Guid GFirstSanadID = Guid.Empty;

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "SELECT Top 1 GFirstSanadID From tblGlobalValue Where FinancialYear = @FinancialYear";
            cmd.Parameters.AddWithValue("@FinancialYear", accYear);

            object o = cmd.ExecuteScalar();
            // ExecuteScalar gives null when no row matches and DBNull.Value for a NULL column, and
            // both cases leave Guid.Empty.
            if (o != null && o != DBNull.Value) GFirstSanadID = new Guid(o.ToString());
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return GFirstSanadID;
        }
    }
}
