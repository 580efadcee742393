/*
 * Reads and writes the income lines attached to a treasury header, always keyed by the header's
 * GUID. Each public method gets a command from DpaConnectionManager.ConfigureCommand with the
 * optional connection, transaction and database name, runs a stored procedure or inline SQL, and
 * passes the command's connection and the transaction to CloseConnection. Reader rows become
 * TreasuryAutoIncomeModel objects through ConvertDataRowToObject, while SelectAllByDataSet returns
 * captioned rows for display. Lines are inserted one at a time, and deletion removes all lines of
 * a header at once.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DPA.CommonLibrary;

using JalnovoAccModel;

namespace CaldaNia
{
    /// <summary>
    /// Static data access for the TreasuryAutoIncome table; the lines belong to a header through
    /// GTreasuryAutoID.
    /// </summary>
    public sealed class TreasuryAutoIncomeDAL
    {
        #region Private Methods
        /// <summary>
        /// The private constructor stops instances from being created, since every member is
        /// static.
        /// </summary>
        private TreasuryAutoIncomeDAL() { }

        /// <summary>
        /// Maps the reader's current row, so Read must already have returned true. The procedure
        /// must also return the joined columns TreasuryAutoTypeName and CashBankName. Nullable
        /// numeric and GUID columns are checked for DBNull, while text columns take DBNull as "".
        /// The amount is parsed from its ToString text with decimal.Parse, so the text must be
        /// valid for the current culture.
        /// </summary>
        private static TreasuryAutoIncomeModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            TreasuryAutoIncomeModel TreasuryAutoincomeModel = new TreasuryAutoIncomeModel();
            if (iDataReader["TreasuryAutoIncomeID"] != DBNull.Value)
                TreasuryAutoincomeModel.TreasuryAutoIncomeID = int.Parse(iDataReader["TreasuryAutoIncomeID"].ToString());
            if (iDataReader["GTreasuryAutoIncomeID"] != DBNull.Value)
                TreasuryAutoincomeModel.GTreasuryAutoIncomeID = new Guid(iDataReader["GTreasuryAutoIncomeID"].ToString());
            if (iDataReader["GTreasuryAutoID"] != DBNull.Value)
                TreasuryAutoincomeModel.GTreasuryAutoID = new Guid(iDataReader["GTreasuryAutoID"].ToString());
            // byte.Parse limits the type code to 0–255; a larger value throws OverflowException.
            if (iDataReader["TreasuryAutoTypeCode"] != DBNull.Value)
                TreasuryAutoincomeModel.TreasuryAutoTypeCode = byte.Parse(iDataReader["TreasuryAutoTypeCode"].ToString());
            TreasuryAutoincomeModel.TreasuryAutoTypeName = iDataReader["TreasuryAutoTypeName"].ToString();
            TreasuryAutoincomeModel.CashBankName = iDataReader["CashBankName"].ToString();
            if (iDataReader["TreasuryAutoTypeID"] != DBNull.Value)
                TreasuryAutoincomeModel.TreasuryAutoTypeID = new Guid(iDataReader["TreasuryAutoTypeID"].ToString());
            TreasuryAutoincomeModel.RahgiriCode = iDataReader["RahgiriCode"].ToString();
            if (iDataReader["TreasuryAutoIncomePrice"] != DBNull.Value)
                TreasuryAutoincomeModel.TreasuryAutoIncomePrice = decimal.Parse(iDataReader["TreasuryAutoIncomePrice"].ToString());
            TreasuryAutoincomeModel.TreasuryAutoIncomeDesc = iDataReader["TreasuryAutoIncomeDesc"].ToString();
            return TreasuryAutoincomeModel;
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Inserts one income line through usp_TreasuryAutoIncomeInsert and returns the GUID the
        /// procedure yields. An empty header or cash/bank id is sent as NULL. A null or DBNull
        /// scalar becomes "" through Convert.ToString, which the Guid constructor rejects with a
        /// FormatException.
        /// </summary>
        public static Guid Insert(TreasuryAutoIncomeModel TreasuryAutoincomeModel, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "usp_TreasuryAutoIncomeInsert";
            sqlcmd.CommandType = CommandType.StoredProcedure;
            if (TreasuryAutoincomeModel.GTreasuryAutoID == Guid.Empty)
                sqlcmd.Parameters.AddWithValue("@GTreasuryAutoID", DBNull.Value);
            else
                sqlcmd.Parameters.AddWithValue("@GTreasuryAutoID", TreasuryAutoincomeModel.GTreasuryAutoID);
            sqlcmd.Parameters.AddWithValue("@TreasuryAutoTypeCode", TreasuryAutoincomeModel.TreasuryAutoTypeCode);
            if (TreasuryAutoincomeModel.TreasuryAutoTypeID == Guid.Empty)
                sqlcmd.Parameters.AddWithValue("@TreasuryAutoTypeID", DBNull.Value);
            else
                sqlcmd.Parameters.AddWithValue("@TreasuryAutoTypeID", TreasuryAutoincomeModel.TreasuryAutoTypeID);
            sqlcmd.Parameters.AddWithValue("@RahgiriCode", TreasuryAutoincomeModel.RahgiriCode);
            sqlcmd.Parameters.AddWithValue("@TreasuryAutoIncomePrice", TreasuryAutoincomeModel.TreasuryAutoIncomePrice);
            sqlcmd.Parameters.AddWithValue("@TreasuryAutoIncomeDesc", TreasuryAutoincomeModel.TreasuryAutoIncomeDesc);

            Guid GTreasuryAutoIncomeID = new Guid(Convert.ToString(sqlcmd.ExecuteScalar()));

            DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return GTreasuryAutoIncomeID;
        }

        /// <summary>
        /// Returns all income lines of one header, or an empty list when there are none. The using
        /// block closes the reader before CloseConnection runs, even if mapping a row throws.
        /// </summary>
        public static List<TreasuryAutoIncomeModel> SelectByGTreasuryAutoID(Guid gTreasuryAutoID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "usp_TreasuryAutoIncomeSelectByGTreasuryAutoID";
            sqlcmd.CommandType = CommandType.StoredProcedure;
            if (gTreasuryAutoID == Guid.Empty)
                sqlcmd.Parameters.AddWithValue("@GTreasuryAutoID", DBNull.Value);
            else
                sqlcmd.Parameters.AddWithValue("@GTreasuryAutoID", gTreasuryAutoID);
            List<TreasuryAutoIncomeModel> CollTreasuryAutoIncome = new List<TreasuryAutoIncomeModel>();

            using (IDataReader iDataReader = sqlcmd.ExecuteReader())
            {
                while (iDataReader.Read())
                    CollTreasuryAutoIncome.Add(ConvertDataRowToObject(iDataReader));
            }
            DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return CollTreasuryAutoIncome;
        }

        /// <summary>
        /// Removes every income line of the given header in one call, not a single line; Guid.Empty
        /// is sent as NULL.
        /// </summary>
        public static void DeleteByGTreasuryAutoID(Guid gTreasuryAutoID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "usp_TreasuryAutoIncomeDeleteByGTreasuryAutoID";
            sqlcmd.CommandType = CommandType.StoredProcedure;
            if (gTreasuryAutoID == Guid.Empty)
                sqlcmd.Parameters.AddWithValue("@GTreasuryAutoID", DBNull.Value);
            else
                sqlcmd.Parameters.AddWithValue("@GTreasuryAutoID", gTreasuryAutoID);

            sqlcmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
        }

        /// <summary>
        /// Returns the lines of one header as a DataSet, with id and code columns under their own
        /// names and the rest under localized captions.
        /// </summary>
        public static DataSet SelectAllByDataSet(Guid GTreasuryAutoID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlcmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The inner join on TreasuryAutoType leaves out lines whose type code has no match.
            // Cash and tblAccountNo are both left-joined on the same TreasuryAutoTypeID, and
            // ISNULL shows the account name when one matches, otherwise the cash name, or NULL
            // when neither matches.
            sqlcmd.CommandText = @"SELECT     dbo.TreasuryAutoIncome.TreasuryAutoIncomeID, dbo.TreasuryAutoIncome.GTreasuryAutoIncomeID, dbo.TreasuryAutoIncome.GTreasuryAutoID, 
                                              dbo.TreasuryAutoIncome.TreasuryAutoTypeCode, dbo.TreasuryAutoIncome.TreasuryAutoTypeID, dbo.TreasuryAutoIncome.RahgiriCode AS [کد رهگیری], 
                                              dbo.TreasuryAutoIncome.TreasuryAutoIncomePrice AS مبلغ, dbo.TreasuryAutoIncome.TreasuryAutoIncomeDesc AS شرح, 
                                              dbo.TreasuryAutoType.TreasuryAutoTypeName AS نوع, ISNULL(dbo.tblAccountNo.AccountName, dbo.Cash.CashName) AS [بانک/صندوق]
                        FROM         dbo.TreasuryAutoIncome INNER JOIN
                                              dbo.TreasuryAutoType ON dbo.TreasuryAutoIncome.TreasuryAutoTypeCode = dbo.TreasuryAutoType.TreasuryAutoTypeCode LEFT OUTER JOIN
                                              dbo.Cash ON dbo.TreasuryAutoIncome.TreasuryAutoTypeID = dbo.Cash.GCashID LEFT OUTER JOIN
                                              dbo.tblAccountNo ON dbo.TreasuryAutoIncome.TreasuryAutoTypeID = dbo.tblAccountNo.GAccountId
                        WHERE     (GTreasuryAutoID = @GTreasuryAutoID)";
            sqlcmd.Parameters.AddWithValue("@GTreasuryAutoID", GTreasuryAutoID);
            DataSet Dataset = DpaConnectionManager.ExecuteDataset(sqlcmd);
            DpaConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return Dataset;
        }
        #endregion
    }
}
