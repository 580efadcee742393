/*
 * Writes voucher data through ADO.NET: UpdateOperKind sets OperKind on tblSanad rows, and the
 * other two methods empty Tmp_Snd or fill it with voucher and row ID pairs. Each method gets its
 * command from ConfigureCommand, passing the optional connection, transaction and database name,
 * and ends by calling CloseConnection with the same transaction. Calling DeleteTmp_Snd before
 * InsertTmp_Snd leaves Tmp_Snd holding only the new pairs.
 */
using System.Data.SqlClient;
using System.Collections.Generic;
using JalnovoAccModel;

namespace CaldaNia
{
    public partial class SanadData
    {
        public static void UpdateOperKind(SanadModel Sanad, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Matches on GSanadID alone, so every row with that ID gets the new OperKind.
            cmd.CommandText = "UPDATE dbo.tblSanad SET OperKind = @OperKind WHERE GSanadID = @GSanadID";

            cmd.Parameters.AddWithValue("@GSanadID", Sanad.GSanadID);
            cmd.Parameters.AddWithValue("@OperKind", Sanad.OperKind);

            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        public static void DeleteTmp_Snd(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // With no WHERE clause, every row in Tmp_Snd is removed.
            cmd.CommandText = "DELETE FROM Tmp_Snd";

            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        
        public static void InsertTmp_Snd(List<DaftarRoozModel> LstDaftarRooz, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "INSERT INTO Tmp_Snd (GSanadID, GSanadradId) " +
                              "VALUES (@GSanadID, @GSanadradId)";

            foreach (DaftarRoozModel DaftarRooz in LstDaftarRooz)
            {
                // The same command is reused for each item, so the previous item's parameters are
                // cleared before new ones are added.
                cmd.Parameters.Clear();

                cmd.Parameters.AddWithValue("@GSanadradId", DaftarRooz.GSanadradId);
                cmd.Parameters.AddWithValue("@GSanadID", DaftarRooz.GSanadID);

                // Sends one insert per item, so an empty list sends none.
                cmd.ExecuteNonQuery();
            }

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
    }
}
