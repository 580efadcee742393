/*
 * Reads, writes and deletes TasvKartkhanDetail rows grouped by a TasvKartkhanID Guid, each
 * carrying an account, up to three sub-detail ids and a Price. New lines go through
 * usp_TasvKartkhanDetailInsert. Reads come from View_TasvKartkhanDetail, whose account and
 * sub-detail code and name columns ConvertDataRowToObject maps. InsertInOtherDB copies loaded
 * models into another database by connection string. Every other method builds its command through
 * DpaConnectionManager.ConfigureCommand from the optional connection, transaction and database
 * name, and passes that connection and transaction to CloseConnection when done.
 */
using JalnovoAccModel;
using DPA.CommonLibrary;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace CaldaNia
{
    public sealed class TasvKartkhanDetailDAL
    {
        /// <summary>
        /// Maps the current reader row to a model. Int, Guid and decimal columns are set only when
        /// they are not DBNull, and they are converted by parsing their string form. Text columns
        /// always get ToString, so a NULL becomes an empty string. The code and name fields exist
        /// only in the view and are never written back by this class.
        /// </summary>
        private static TasvKartkhanDetailModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var TasvKartkhanDetail = new TasvKartkhanDetailModel();

            if (iDataReader["TasvKartkhanDetailID"] != DBNull.Value)
                TasvKartkhanDetail.TasvKartkhanDetailID = int.Parse(iDataReader["TasvKartkhanDetailID"].ToString());
            if (iDataReader["GTasvKartkhanDetailID"] != DBNull.Value)
                TasvKartkhanDetail.GTasvKartkhanDetailID = new Guid(iDataReader["GTasvKartkhanDetailID"].ToString());
            if (iDataReader["TasvKartkhanID"] != DBNull.Value)
                TasvKartkhanDetail.TasvKartkhanID = new Guid(iDataReader["TasvKartkhanID"].ToString());
            if (iDataReader["GAccID"] != DBNull.Value)
                TasvKartkhanDetail.GAccID = new Guid(iDataReader["GAccID"].ToString());
            TasvKartkhanDetail.Description = (iDataReader["Description"]).ToString();
            if (iDataReader["GSubDetailID"] != DBNull.Value)
                TasvKartkhanDetail.GSubDetailID = new Guid(iDataReader["GSubDetailID"].ToString());
            if (iDataReader["GSubDetailID5"] != DBNull.Value)
                TasvKartkhanDetail.GSubDetailID5 = new Guid(iDataReader["GSubDetailID5"].ToString());
            if (iDataReader["GSubDetailID6"] != DBNull.Value)
                TasvKartkhanDetail.GSubDetailID6 = new Guid(iDataReader["GSubDetailID6"].ToString());
            if (iDataReader["Price"] != DBNull.Value)
                TasvKartkhanDetail.Price = decimal.Parse(iDataReader["Price"].ToString());

            TasvKartkhanDetail.AccCode = (iDataReader["AccCode"]).ToString();
            TasvKartkhanDetail.AccName = (iDataReader["AccName"]).ToString();
            TasvKartkhanDetail.SubDetailCode = (iDataReader["SubDetailCode"]).ToString();
            TasvKartkhanDetail.SubDetailCode5 = (iDataReader["SubDetailCode5"]).ToString();
            TasvKartkhanDetail.SubDetailCode6 = (iDataReader["SubDetailCode6"]).ToString();
            TasvKartkhanDetail.SubDetailName = (iDataReader["SubDetailName"]).ToString();
            TasvKartkhanDetail.SubDetailName5 = (iDataReader["SubDetailName5"]).ToString();
            TasvKartkhanDetail.SubDetailName6 = (iDataReader["SubDetailName6"]).ToString();

            return TasvKartkhanDetail;
        }

        /// <summary>
        /// Adds one line and returns the Guid key the procedure gives back as the first column of
        /// its first row. TasvKartkhanDetailID and GTasvKartkhanDetailID are not sent, so their
        /// values come from the database side.
        /// </summary>
        public static Guid Insert(TasvKartkhanDetailModel TasvKartkhanDetail, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand Command1 = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            Command1.CommandText = "usp_TasvKartkhanDetailInsert";
            Command1.CommandType = CommandType.StoredProcedure;

            Command1.Parameters.AddWithValue("@TasvKartkhanID", TasvKartkhanDetail.TasvKartkhanID);
            Command1.Parameters.AddWithValue("@GAccID", TasvKartkhanDetail.GAccID);
            Command1.Parameters.AddWithValue("@Description", TasvKartkhanDetail.Description);
            Command1.Parameters.AddWithValue("@GSubDetailID", TasvKartkhanDetail.GSubDetailID);
            Command1.Parameters.AddWithValue("@GSubDetailID5", TasvKartkhanDetail.GSubDetailID5);
            Command1.Parameters.AddWithValue("@GSubDetailID6", TasvKartkhanDetail.GSubDetailID6);
            Command1.Parameters.AddWithValue("@Price", TasvKartkhanDetail.Price);

            Guid InsertedId = new Guid(Command1.ExecuteScalar().ToString());
            DpaConnectionManager.CloseConnection(Command1.Connection, sqlTran);
            return InsertedId;
        }

        /// <summary>
        /// Removes every line with the given TasvKartkhanID in a single statement; when nothing
        /// matches, nothing is deleted and no error is raised.
        /// </summary>
        public static void DeleteByTasvKartkhanID(Guid TasvKartkhanID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand Command1 = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            Command1.CommandText = "DELETE FROM TasvKartkhanDetail WHERE TasvKartkhanID = @TasvKartkhanID";

            Command1.Parameters.AddWithValue("@TasvKartkhanID", TasvKartkhanID);

            Command1.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(Command1.Connection, sqlTran);
        }

        /// <summary>
        /// Returns the lines for one TasvKartkhanID ordered by the integer TasvKartkhanDetailID, or
        /// an empty list; the reader is closed before CloseConnection is called.
        /// </summary>
        public static List<TasvKartkhanDetailModel> SelectByTasvKartkhanId(Guid TasvKartkhanID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand Command1 = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            Command1.CommandText = @"SELECT * FROM View_TasvKartkhanDetail
WHERE TasvKartkhanID = @TasvKartkhanID
ORDER BY TasvKartkhanDetailID";
            Command1.Parameters.AddWithValue("@TasvKartkhanID", TasvKartkhanID);
            IDataReader iDataReader = Command1.ExecuteReader();

            List<TasvKartkhanDetailModel> List = new List<TasvKartkhanDetailModel>();

            while (iDataReader.Read())
                List.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(Command1.Connection, sqlTran);

            return List;
        }

        /// <summary>
        /// Copies the given lines into the database behind DestinationSqlConnectionString over its
        /// own connection, with no transaction, so rows written before a failing one remain.
        /// GTasvKartkhanDetailID is copied as it is; TasvKartkhanDetailID is not copied. An empty
        /// list returns before a connection is created.
        /// </summary>
        public static void InsertInOtherDB(List<TasvKartkhanDetailModel> LstTasvKartkhanDetail, string DestinationSqlConnectionString)
        {
            if (LstTasvKartkhanDetail.Count == 0)
                return;

            SqlConnection con = new SqlConnection(DestinationSqlConnectionString);
            SqlCommand Command1 = con.CreateCommand();

            // Checking GTasvKartkhanDetailID first means a line already in the destination, or
            // listed twice, is inserted only once, so the copy can be run again without
            // duplicating rows.
            Command1.CommandText = @"IF NOT EXISTS (SELECT TOP 1 1 FROM TasvKartkhanDetail WHERE GTasvKartkhanDetailID = @GTasvKartkhanDetailID)
BEGIN
    INSERT INTO [TasvKartkhanDetail] (
	    [GTasvKartkhanDetailID], [TasvKartkhanID], [GAccID], [Description], [GSubDetailID], [GSubDetailID5], [GSubDetailID6], [Price]
    ) VALUES (
	    @GTasvKartkhanDetailID, @TasvKartkhanID, @GAccID, @Description, @GSubDetailID, @GSubDetailID5, @GSubDetailID6, @Price)
END";

            con.Open();

            foreach (TasvKartkhanDetailModel TasvKartkhanDetail in LstTasvKartkhanDetail)
            {
                // The single command is reused for each row; clearing drops the previous row's
                // parameters so the same names are not added twice.
                Command1.Parameters.Clear();

                Command1.Parameters.AddWithValue("@GTasvKartkhanDetailID", TasvKartkhanDetail.GTasvKartkhanDetailID);
                Command1.Parameters.AddWithValue("@TasvKartkhanID", TasvKartkhanDetail.TasvKartkhanID);
                Command1.Parameters.AddWithValue("@GAccID", TasvKartkhanDetail.GAccID);
                Command1.Parameters.AddWithValue("@Description", TasvKartkhanDetail.Description);
                Command1.Parameters.AddWithValue("@GSubDetailID", TasvKartkhanDetail.GSubDetailID);
                Command1.Parameters.AddWithValue("@GSubDetailID5", TasvKartkhanDetail.GSubDetailID5);
                Command1.Parameters.AddWithValue("@GSubDetailID6", TasvKartkhanDetail.GSubDetailID6);
                Command1.Parameters.AddWithValue("@Price", TasvKartkhanDetail.Price);
                Command1.ExecuteNonQuery();
            }

            con.Close();
        }
    }
}
