/*
 * Reads and writes the detail lines of the MoghayeratBankiDetail table, each mapped to a
 * MoghayeratBankiDetailModel by the shared ConvertDataRowToObject helper. Every public method gets
 * its command from DpaConnectionManager.ConfigureCommand, using an optional connection,
 * transaction and database name. It runs the command and then passes the command's connection and
 * the same transaction to DpaConnectionManager.CloseConnection. Most reads filter on
 * GMoghayeratID, the key of the owning master row. Two of them join MoghayeratResolve to fill
 * GResolveID, separating lines that have a resolve row from lines that do not. Insert and
 * DeleteByMoghayeratID are the calls MoghayeratBankiMasterDAL uses when it saves, rewrites or
 * deletes a master's lines.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using JalnovoAccModel;

namespace CaldaNia
{
    [Serializable]
    public class MoghayeratBankiDetailDAL
    {
        /// <summary>
        /// Builds one model from the reader's current row. Each column is checked against DBNull,
        /// so a NULL column leaves that property at its default. Because every listed column is
        /// read by name, any query passed in must return all eleven of them, or the reader's
        /// indexer throws. GResolveID is not read here, because plain detail queries have no such
        /// column; the join queries set it themselves after this call.
        /// </summary>
        private static MoghayeratBankiDetailModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            MoghayeratBankiDetailModel MoghayeratBankiDetail = new MoghayeratBankiDetailModel();
            // Guid columns are turned into strings and parsed back with the Guid constructor, and
            // the same pattern is used for every uniqueidentifier column below.
            if (iDataReader["GMoghayeratID"] != DBNull.Value) MoghayeratBankiDetail.GMoghayeratID = new Guid(iDataReader["GMoghayeratID"].ToString());
            if (iDataReader["GMoghayeratDetailID"] != DBNull.Value) MoghayeratBankiDetail.GMoghayeratDetailID = new Guid(iDataReader["GMoghayeratDetailID"].ToString());
            if (iDataReader["PegiryNo"] != DBNull.Value) MoghayeratBankiDetail.PegiryNo = iDataReader["PegiryNo"].ToString();
            if (iDataReader["RegDate"] != DBNull.Value) MoghayeratBankiDetail.RegDate = iDataReader["RegDate"].ToString();
            if (iDataReader["Debit"] != DBNull.Value) MoghayeratBankiDetail.Debit = decimal.Parse(iDataReader["Debit"].ToString());
            if (iDataReader["Credit"] != DBNull.Value) MoghayeratBankiDetail.Credit = decimal.Parse(iDataReader["Credit"].ToString());
            if (iDataReader["Description"] != DBNull.Value) MoghayeratBankiDetail.Description = iDataReader["Description"].ToString();
            if (iDataReader["CurrencyPrice"] != DBNull.Value) MoghayeratBankiDetail.CurrencyPrice = iDataReader["CurrencyPrice"].ToString();
            if (iDataReader["CurrencyRate"] != DBNull.Value) MoghayeratBankiDetail.CurrencyRate = iDataReader["CurrencyRate"].ToString();
            if (iDataReader["GCurrencyTypeID"] != DBNull.Value) MoghayeratBankiDetail.GCurrencyTypeID = new Guid(iDataReader["GCurrencyTypeID"].ToString());
            // A bit column's ToString gives "True" or "False", which is the form bool.Parse
            // accepts.
            if (iDataReader["IsMogheyarat"] != DBNull.Value) MoghayeratBankiDetail.IsMogheyarat = bool.Parse(iDataReader["IsMogheyarat"].ToString());
            return MoghayeratBankiDetail;
        }





        /// <summary>
        /// Inserts one line. GMoghayeratDetailID is not in the column list, so its value is left to
        /// the database. The caller must already have set GMoghayeratID; the master DAL stamps it
        /// just before calling this.
        /// </summary>
        public static void Insert(MoghayeratBankiDetailModel MoghayeratBankiDetail, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"INSERT INTO [dbo].[MoghayeratBankiDetail]
                                            ([RegDate]
                                            ,[Debit]
                                            ,[Credit]
                                            ,[PegiryNo]
                                            ,[Description]
                                            ,[CurrencyPrice]
                                            ,[CurrencyRate]
                                            ,[GMoghayeratID]
                                            ,[GCurrencyTypeID]
                                            ,[IsMogheyarat])
                                      VALUES
                                            (@RegDate
                                            ,@Debit
                                            ,@Credit
                                            ,@PegiryNo
                                            ,@Description
                                            ,@CurrencyPrice
                                            ,@CurrencyRate
                                            ,@GMoghayeratID
                                            ,@GCurrencyTypeID
                                            ,@IsMogheyarat)";
            cmd.Parameters.AddWithValue("@RegDate", MoghayeratBankiDetail.RegDate);
            cmd.Parameters.AddWithValue("@Debit", MoghayeratBankiDetail.Debit);
            cmd.Parameters.AddWithValue("@Credit", MoghayeratBankiDetail.Credit);
            cmd.Parameters.AddWithValue("@PegiryNo", MoghayeratBankiDetail.PegiryNo);
            cmd.Parameters.AddWithValue("@Description", MoghayeratBankiDetail.Description);
            cmd.Parameters.AddWithValue("@CurrencyPrice", MoghayeratBankiDetail.CurrencyPrice);
            cmd.Parameters.AddWithValue("@CurrencyRate", MoghayeratBankiDetail.CurrencyRate);
            cmd.Parameters.AddWithValue("@GMoghayeratID", MoghayeratBankiDetail.GMoghayeratID);
            // An empty Guid means no currency type was chosen, and it is stored as NULL rather
            // than as a zero Guid.
            if (MoghayeratBankiDetail.GCurrencyTypeID != new Guid())
                cmd.Parameters.AddWithValue("@GCurrencyTypeID", MoghayeratBankiDetail.GCurrencyTypeID);
            else
                cmd.Parameters.AddWithValue("@GCurrencyTypeID", DBNull.Value);
            cmd.Parameters.AddWithValue("@IsMogheyarat", MoghayeratBankiDetail.IsMogheyarat);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

        }
        /// <summary>
        /// Returns one master's lines ordered by RegDate. With hasResulve false, any line with a
        /// row in MoghayeratResolve is left out, so every returned GResolveID is Guid.Empty. With
        /// true, all lines come back. Because of the LEFT JOIN, a line with two resolve rows
        /// appears twice.
        /// </summary>
        public static List<MoghayeratBankiDetailModel> SelectForMoghayerat(Guid gMoghayeratID, bool hasResulve = false, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string s = @"SELECT md.* , mr.GResolveID FROM [dbo].[MoghayeratBankiDetail] md LEFT OUTER JOIN MoghayeratResolve mr ON md.GMoghayeratDetailID = mr.GMoghayeratDetailID WHERE (md.GMoghayeratID = @GMoghayeratID) ";
            
            // ORDER BY is appended in both branches because the optional NOT IN filter has to come
            // before it in the SQL text.
            if (!hasResulve)
                s += " AND  md.GMoghayeratDetailID NOT IN (SELECT GMoghayeratDetailID FROM dbo.MoghayeratResolve )  ORDER BY RegDate";
            else
                s += "  ORDER BY RegDate";

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = s;
            cmd.Parameters.AddWithValue("@GMoghayeratID", gMoghayeratID);

            List<MoghayeratBankiDetailModel> lstMBD = new List<MoghayeratBankiDetailModel>();

            IDataReader iDataReader = cmd.ExecuteReader();

            while (iDataReader.Read())
            {
                MoghayeratBankiDetailModel MBD = ConvertDataRowToObject(iDataReader);
                // GResolveID is NULL for lines with no matching resolve row, and is set explicitly
                // to Guid.Empty so callers can test for it.
                if (iDataReader["GResolveID"] != DBNull.Value)
                    MBD.GResolveID = new Guid(iDataReader["GResolveID"].ToString());
                else
                    MBD.GResolveID = Guid.Empty;
                lstMBD.Add(MBD);
            }

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstMBD;
         }
        /// <summary>
        /// The INNER JOIN keeps only lines that have a resolve row, with one result per matching
        /// resolve row, ordered by RegDate.
        /// </summary>
        public static List<MoghayeratBankiDetailModel> SelectForMoghayeratResolve(Guid gMoghayeratID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string s = @"SELECT md.* , mr.GResolveID FROM [dbo].[MoghayeratBankiDetail] md INNER JOIN MoghayeratResolve mr ON md.GMoghayeratDetailID = mr.GMoghayeratDetailID WHERE (md.GMoghayeratID = @GMoghayeratID)  ORDER BY RegDate";

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = s;
            cmd.Parameters.AddWithValue("@GMoghayeratID", gMoghayeratID);

            List<MoghayeratBankiDetailModel> lstMBD = new List<MoghayeratBankiDetailModel>();

            IDataReader iDataReader = cmd.ExecuteReader();

            while (iDataReader.Read())
            {
                MoghayeratBankiDetailModel MBD = ConvertDataRowToObject(iDataReader);
                if (iDataReader["GResolveID"] != DBNull.Value)
                    MBD.GResolveID = new Guid(iDataReader["GResolveID"].ToString());
                else
                    MBD.GResolveID = Guid.Empty;
                lstMBD.Add(MBD);
            }

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstMBD;
        }
        /// <summary>
        /// Selects every column of one master's lines with no ORDER BY, so row order is whatever
        /// the server returns. Columns the mapper does not read are ignored.
        /// </summary>
        public static List<MoghayeratBankiDetailModel> SelectAll(Guid gMoghayeratID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {

            string s = @"SELECT * FROM [dbo].[MoghayeratBankiDetail] WHERE (GMoghayeratID = @GMoghayeratID)";

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = s;
            cmd.Parameters.AddWithValue("@GMoghayeratID", gMoghayeratID);
            
            List<MoghayeratBankiDetailModel> lstMBD = new List<MoghayeratBankiDetailModel>();

            IDataReader iDataReader = cmd.ExecuteReader();
            while (iDataReader.Read())
                lstMBD.Add(ConvertDataRowToObject(iDataReader));
            
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstMBD;
        }

        /// <summary>
        /// Loads every detail line in the table, across all masters.
        /// </summary>
        public static List<MoghayeratBankiDetailModel> SelectAll( SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"SELECT * FROM [dbo].[MoghayeratBankiDetail]";

            List<MoghayeratBankiDetailModel> lstMBD = new List<MoghayeratBankiDetailModel>();

            IDataReader iDataReader = cmd.ExecuteReader();
            while (iDataReader.Read())
                lstMBD.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstMBD;
        }
        /// <summary>
        /// Removes all lines of one master. MoghayeratBankiMasterDAL calls this before re-inserting
        /// lines in UpdateDetail, and after deleting the master row in Delete.
        /// </summary>
        public static void DeleteByMoghayeratID(Guid GMoghayeratID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = @"DELETE FROM [dbo].[MoghayeratBankiDetail] WHERE GMoghayeratID = @GMoghayeratID";
            cmd.Parameters.AddWithValue("@GMoghayeratID", GMoghayeratID);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        public static List<MoghayeratBankiDetailModel> SelectByMoghayeratID(Guid GMoghayeratID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The explicit column list is exactly the set ConvertDataRowToObject reads. Adding a
            // column to the mapper means adding it here too. No ORDER BY is given.
            string s = @"SELECT [RegDate]
                                     ,[Debit]
                                     ,[Credit]
                                     ,[PegiryNo]
                                     ,[Description]
                                     ,[CurrencyPrice]
                                     ,[CurrencyRate]
                                     ,[GMoghayeratDetailID]
                                     ,[GMoghayeratID]
                                     ,[GCurrencyTypeID]
                                     ,[IsMogheyarat]
                                 FROM [dbo].[MoghayeratBankiDetail] WHERE GMoghayeratID = @GMoghayeratID";

            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = s;
            cmd.Parameters.AddWithValue("@GMoghayeratID", GMoghayeratID);
            List<MoghayeratBankiDetailModel> lstMBD = new List<MoghayeratBankiDetailModel>();
            IDataReader iDataReader = cmd.ExecuteReader();
            while (iDataReader.Read())
                lstMBD.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstMBD;         
        }
    }
}
