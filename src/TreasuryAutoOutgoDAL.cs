/*
 * Reads and writes TreasuryAutoOutgo rows that belong to one parent GTreasuryAutoID, through
 * stored procedures and one inline query. Each public method gets its command from
 * DorsanexConnectionManager.ConfigureCommand, passing the caller's optional connection,
 * transaction and database name. It runs the command and then hands the command's connection and
 * the caller's transaction to CloseConnection. The reader-based read turns each row into a
 * TreasuryAutoOutgoModel through ConvertDataRowToObject, while SelectAllByDataSet returns an
 * untyped DataSet with renamed columns. Insert, SelectByGTreasuryAutoID and
 * DeleteByGTreasuryAutoID send Guid.Empty as SQL NULL, but SelectAllByDataSet passes it through
 * unchanged.
 */
#region NameSpaces

using JalnovoAccModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

#endregion

namespace CaldaNia
{
    public sealed class TreasuryAutoOutgoDAL
    {

        #region Constructors

        private TreasuryAutoOutgoDAL() { }

        #endregion
        
        #region Data Access Methods

        /// <summary>
        /// Builds one model from the reader's current row. Nullable numeric and Guid columns are
        /// checked for DBNull first and otherwise left unset. Each value goes through ToString and
        /// then Parse, so the column's provider type does not matter as long as its text form
        /// parses. The string columns are read without a check, so a NULL there becomes an empty
        /// string. Every named column, including TreasuryAutoTypeName and CashBankName, must be in
        /// the result set, or the indexer throws.
        /// </summary>
        private static TreasuryAutoOutgoModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            TreasuryAutoOutgoModel outgoModel = new TreasuryAutoOutgoModel();

            if (!(iDataReader["TreasuryAutoOutgoID"] == DBNull.Value))
                outgoModel.TreasuryAutoOutgoID = System.Int32.Parse(iDataReader["TreasuryAutoOutgoID"].ToString());

            if (!(iDataReader["GTreasuryAutoOutgoID"] == DBNull.Value))
                outgoModel.GTreasuryAutoOutgoID = new Guid(iDataReader["GTreasuryAutoOutgoID"].ToString());

            if (!(iDataReader["GTreasuryAutoID"] == DBNull.Value))
                outgoModel.GTreasuryAutoID = new Guid(iDataReader["GTreasuryAutoID"].ToString());

            if (!(iDataReader["TreasuryAutoTypeCode"] == DBNull.Value))
                outgoModel.TreasuryAutoTypeCode = System.Byte.Parse(iDataReader["TreasuryAutoTypeCode"].ToString());

            outgoModel.TreasuryAutoTypeName = iDataReader["TreasuryAutoTypeName"].ToString();

            if (!(iDataReader["TreasuryAutoTypeID"] == DBNull.Value))
                outgoModel.TreasuryAutoTypeID = new Guid(iDataReader["TreasuryAutoTypeID"].ToString());

            outgoModel.CashBankName = iDataReader["CashBankName"].ToString();

            outgoModel.RahgiriCode = iDataReader["RahgiriCode"].ToString();

            if (!(iDataReader["TreasuryAutoOutgoPrice"] == DBNull.Value))
                outgoModel.TreasuryAutoOutgoPrice = System.Decimal.Parse(iDataReader["TreasuryAutoOutgoPrice"].ToString());

            outgoModel.TreasuryAutoOutgoDesc = iDataReader["TreasuryAutoOutgoDesc"].ToString();
            return outgoModel;
        }


        /// <summary>
        /// Inserts one row and returns the Guid that the procedure sends back as its scalar result.
        /// Neither TreasuryAutoOutgoID nor GTreasuryAutoOutgoID is sent, so the returned key is the
        /// only way the caller learns the new row's identity.
        /// </summary>
        public static Guid Insert(TreasuryAutoOutgoModel TreasuryAutooutgoModel, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "usp_TreasuryAutoOutgoInsert";
            sqlcmd.CommandType = CommandType.StoredProcedure;

            // Guid.Empty stands for no value here and is stored as NULL rather than as an all-zero
            // Guid. TreasuryAutoTypeID below follows the same rule.
            if (TreasuryAutooutgoModel.GTreasuryAutoID == Guid.Empty)
                sqlcmd.Parameters.AddWithValue("@GTreasuryAutoID", DBNull.Value);
            else
                sqlcmd.Parameters.AddWithValue("@GTreasuryAutoID", TreasuryAutooutgoModel.GTreasuryAutoID);

            sqlcmd.Parameters.AddWithValue("@TreasuryAutoTypeCode", TreasuryAutooutgoModel.TreasuryAutoTypeCode);

            if (TreasuryAutooutgoModel.TreasuryAutoTypeID == Guid.Empty)
                sqlcmd.Parameters.AddWithValue("@TreasuryAutoTypeID", DBNull.Value);
            else
                sqlcmd.Parameters.AddWithValue("@TreasuryAutoTypeID", TreasuryAutooutgoModel.TreasuryAutoTypeID);


            sqlcmd.Parameters.AddWithValue("@RahgiriCode", TreasuryAutooutgoModel.RahgiriCode);
            sqlcmd.Parameters.AddWithValue("@TreasuryAutoOutgoPrice", TreasuryAutooutgoModel.TreasuryAutoOutgoPrice);
            sqlcmd.Parameters.AddWithValue("@TreasuryAutoOutgoDesc", TreasuryAutooutgoModel.TreasuryAutoOutgoDesc);

            // If the procedure returns no row or a NULL, Convert.ToString yields an empty string.
            // The Guid constructor then throws FormatException before the connection reaches
            // CloseConnection.
            Guid InsertedGuid = new Guid(Convert.ToString(sqlcmd.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return InsertedGuid;
        }




        /// <summary>
        /// Returns every outgo row of one parent in the order the procedure yields them, or an
        /// empty list when none match.
        /// </summary>
        public static List<TreasuryAutoOutgoModel> SelectByGTreasuryAutoID(Guid gTreasuryAutoID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "usp_TreasuryAutoOutgoSelectByGTreasuryAutoID";
            sqlcmd.CommandType = CommandType.StoredProcedure;

            if (gTreasuryAutoID == Guid.Empty)
                sqlcmd.Parameters.AddWithValue("@GTreasuryAutoID", DBNull.Value);
            else
                sqlcmd.Parameters.AddWithValue("@GTreasuryAutoID", gTreasuryAutoID);

            List<TreasuryAutoOutgoModel> treasuryAutoOutgoModels = new List<TreasuryAutoOutgoModel>();

            IDataReader iDataReader = sqlcmd.ExecuteReader();
            while (iDataReader.Read())
                treasuryAutoOutgoModels.Add(ConvertDataRowToObject(iDataReader));

            // The reader is closed before CloseConnection. This matters when the caller's
            // transaction keeps the connection open, because without MARS an open reader would
            // make the next command on that connection fail.
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return treasuryAutoOutgoModels;
            




        }


        /// <summary>
        /// Deletes all outgo rows of one parent in a single procedure call, so callers replacing a
        /// parent's rows can clear them first and re-insert within the same transaction.
        /// </summary>
        public static void DeleteByGTreasuryAutoID(Guid gTreasuryAutoID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "usp_TreasuryAutoOutgoDeleteByGTreasuryAutoID";
            sqlcmd.CommandType = CommandType.StoredProcedure;

            if (gTreasuryAutoID == Guid.Empty)
                sqlcmd.Parameters.AddWithValue("@GTreasuryAutoID", DBNull.Value);
            else
                sqlcmd.Parameters.AddWithValue("@GTreasuryAutoID", gTreasuryAutoID);


             sqlcmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
           
        }



        /// <summary>
        /// Returns one parent's outgo rows, joined to their type name and their account or cash
        /// name, as a DataSet. It uses inline SQL with the default Text command type.
        /// </summary>
        public static DataSet SelectAllByDataSet(Guid GTreasuryAutoID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The INNER JOIN drops any outgo row whose TreasuryAutoTypeCode has no
            // TreasuryAutoType row, while the two LEFT joins keep rows that have no match. ISNULL
            // prefers the tblAccountNo name and falls back to the Cash name: an ID found only in
            // Cash yields CashName, and one found in neither yields NULL. Several columns carry
            // non-ASCII aliases, so DataSet consumers must read them by those alias names.
            sqlcmd.CommandText = @"SELECT     dbo.TreasuryAutoOutgo.TreasuryAutoOutgoID, dbo.TreasuryAutoOutgo.GTreasuryAutoOutgoID, dbo.TreasuryAutoOutgo.GTreasuryAutoID, 
                                              dbo.TreasuryAutoOutgo.TreasuryAutoTypeCode, dbo.TreasuryAutoOutgo.TreasuryAutoTypeID, dbo.TreasuryAutoOutgo.RahgiriCode AS [کد رهگیری], 
                                              dbo.TreasuryAutoOutgo.TreasuryAutoOutgoPrice AS مبلغ, dbo.TreasuryAutoOutgo.TreasuryAutoOutgoDesc AS شرح, 
                                              dbo.TreasuryAutoType.TreasuryAutoTypeName AS نوع, ISNULL(dbo.tblAccountNo.AccountName, dbo.Cash.CashName) AS [بانک/صندوق]
                        FROM         dbo.TreasuryAutoOutgo INNER JOIN
                                              dbo.TreasuryAutoType ON dbo.TreasuryAutoOutgo.TreasuryAutoTypeCode = dbo.TreasuryAutoType.TreasuryAutoTypeCode LEFT OUTER JOIN
                                              dbo.tblAccountNo ON dbo.TreasuryAutoOutgo.TreasuryAutoTypeID = dbo.tblAccountNo.GAccountId LEFT OUTER JOIN
                                              dbo.Cash ON dbo.TreasuryAutoOutgo.TreasuryAutoTypeID = dbo.Cash.GCashID
                        WHERE     (GTreasuryAutoID = @GTreasuryAutoID)";


            // Guid.Empty is sent as-is here, so it matches only rows whose GTreasuryAutoID is
            // literally that value and never rows holding NULL.
            sqlcmd.Parameters.AddWithValue("@GTreasuryAutoID", GTreasuryAutoID);
            DataSet ds = DorsanexConnectionManager.ExecuteDataset(sqlcmd);
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return ds;
        }
        #endregion
    }
}
