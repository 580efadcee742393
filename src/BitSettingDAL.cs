/*
 * Maps one settings record between BitSettingModel objects and SQL Server stored procedures.
 * Insert and Update copy model fields into procedure parameters, while Select and SelectAll run a
 * query procedure and pass the current reader row to ConvertDataRowToObject. Every public method
 * accepts an optional connection, transaction and database name, gets its command from
 * DpaConnectionManager.ConfigureCommand, and hands the command's connection and the transaction to
 * DpaConnectionManager.CloseConnection after executing. Guid fields are sent as SQL NULL when they
 * equal Guid.Empty and are left unset when the column comes back NULL, so an empty reference
 * survives a save-and-load round trip. The class keeps no state of its own between calls.
 */
using System;
using System.Data.SqlClient;
using JalnovoAccModel;
using System.Data;
using System.Data.Common;

namespace CaldaNia
{
    /// <summary>
    /// Serves data for BitSetting
    /// </summary>
    public sealed class BitSettingDAL
    {
        #region Private

        /// <summary>
        /// Converts IDataReader to BitSettingModel
        /// </summary>
        private static BitSettingModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            // Builds a model from the reader's current row, so the caller must already have called
            // Read and got true. Each column is looked up by name, so every name used here has to
            // be in the procedure's result set, because SqlDataReader's indexer throws for an
            // unknown column. Guid, int and bool columns are checked against DBNull and skipped
            // when NULL, which leaves the model's own initial value in place. Code and name
            // columns are read without that check.
            BitSettingModel myBitSettingObj = new BitSettingModel();

            // Guids are rebuilt by formatting the column value as text and parsing it back. This
            // works for a uniqueidentifier column and also for a string column that holds a Guid
            // in a standard format.
            if (iDataReader["BitSettingId"] != DBNull.Value)
                myBitSettingObj.BitSettingId = new Guid(iDataReader["BitSettingId"].ToString());
            if (iDataReader["CashGAccID"] != DBNull.Value)
                myBitSettingObj.CashGAccID = new Guid(iDataReader["CashGAccID"].ToString());
            // Text columns have no DBNull check, and DBNull.Value.ToString() returns empty text. A
            // NULL code or name therefore arrives as an empty string, never as null.
            myBitSettingObj.CashAccCode = iDataReader["CashAccCode"].ToString();
            myBitSettingObj.CashAccName = iDataReader["CashAccName"].ToString();
            if (iDataReader["CashGAccDarID"] != DBNull.Value)
                myBitSettingObj.CashGAccDarID = new Guid(iDataReader["CashGAccDarID"].ToString());
            myBitSettingObj.CashAccDarCode = iDataReader["CashAccDarCode"].ToString();
            myBitSettingObj.CashAccDarName = iDataReader["CashAccDarName"].ToString();
            if (iDataReader["CashGAccVakhId"] != DBNull.Value)
                myBitSettingObj.CashGAccVakhId = new Guid(iDataReader["CashGAccVakhId"].ToString());
            myBitSettingObj.CashAccVakhCode = iDataReader["CashAccVakhCode"].ToString();
            myBitSettingObj.CashAccVakhName = iDataReader["CashAccVakhName"].ToString();
            if (iDataReader["BankGAccID"] != DBNull.Value)
                myBitSettingObj.BankGAccID = new Guid(iDataReader["BankGAccID"].ToString());
            myBitSettingObj.BankAccCode = iDataReader["BankAccCode"].ToString();
            myBitSettingObj.BankAccName = iDataReader["BankAccName"].ToString();
            if (iDataReader["BankGBankID"] != DBNull.Value)
                myBitSettingObj.BankGBankID = new Guid(iDataReader["BankGBankID"].ToString());
            myBitSettingObj.BankBankCode = iDataReader["BankBankCode"].ToString();
            myBitSettingObj.BankBankName = iDataReader["BankBankName"].ToString();
            if (iDataReader["BankGDarjID"] != DBNull.Value)
                myBitSettingObj.BankGDarjID = new Guid(iDataReader["BankGDarjID"].ToString());
            myBitSettingObj.BankDarjCode = iDataReader["BankDarjCode"].ToString();
            myBitSettingObj.BankDarjName = iDataReader["BankDarjName"].ToString();

            if (iDataReader["InvGAccID"] != DBNull.Value)
                myBitSettingObj.InvGAccID = new Guid(iDataReader["InvGAccID"].ToString());
            myBitSettingObj.InvAccCode = iDataReader["InvAccCode"].ToString();
            myBitSettingObj.InvAccName = iDataReader["InvAccName"].ToString();
            if (iDataReader["InvGKasrAccID"] != DBNull.Value)
                myBitSettingObj.InvGKasrAccID = new Guid(iDataReader["InvGKasrAccID"].ToString());
            myBitSettingObj.InvKasrAccCode = iDataReader["InvKasrAccCode"].ToString();
            myBitSettingObj.InvKasrAccName = iDataReader["InvKasrAccName"].ToString();
            // The inventory group has an id and a name column but, unlike the account entries
            // around it, no code column.
            if (iDataReader["InvGroupID"] != DBNull.Value)
                myBitSettingObj.InvGroupID = new Guid(iDataReader["InvGroupID"].ToString());
            myBitSettingObj.InvGroupName = iDataReader["InvGroupName"].ToString();

            // The Tankhah, Daryaft and Pardakht accounts follow the same pattern as the groups
            // above: a Guid with a DBNull check, then a code and a name read as text.
            if (iDataReader["TankhahGAccID"] != DBNull.Value)
                myBitSettingObj.TankhahGAccID = new Guid(iDataReader["TankhahGAccID"].ToString());
            myBitSettingObj.TankhahAccCode = iDataReader["TankhahAccCode"].ToString();
            myBitSettingObj.TankhahAccName = iDataReader["TankhahAccName"].ToString();
            if (iDataReader["DaryaftGAccID"] != DBNull.Value)
                myBitSettingObj.DaryaftGAccID = new Guid(iDataReader["DaryaftGAccID"].ToString());
            myBitSettingObj.DaryaftAccCode = iDataReader["DaryaftAccCode"].ToString();
            myBitSettingObj.DaryaftAccName = iDataReader["DaryaftAccName"].ToString();
            if (iDataReader["PardakhtGAccID"] != DBNull.Value)
                myBitSettingObj.PardakhtGAccID = new Guid(iDataReader["PardakhtGAccID"].ToString());
            myBitSettingObj.PardakhtAccCode = iDataReader["PardakhtAccCode"].ToString();
            myBitSettingObj.PardakhtAccName = iDataReader["PardakhtAccName"].ToString();

            // SubDetail4 and SubDetail5 are parsed from the column's text form. int.Parse throws
            // for a value with a fractional part or outside the Int32 range, so these columns must
            // hold whole numbers that fit in an int.
            if (iDataReader["SubDetail4"] != DBNull.Value)
                myBitSettingObj.SubDetail4 = int.Parse(iDataReader["SubDetail4"].ToString());
            if (iDataReader["GSubDetailID4"] != DBNull.Value)
                myBitSettingObj.GSubDetailID4 = new Guid(iDataReader["GSubDetailID4"].ToString());
            myBitSettingObj.SubDetailCode4 = iDataReader["SubDetailCode4"].ToString();
            myBitSettingObj.SubDetailName4 = iDataReader["SubDetailName4"].ToString();
            if (iDataReader["SubDetail5"] != DBNull.Value)
                myBitSettingObj.SubDetail5 = int.Parse(iDataReader["SubDetail5"].ToString());
            if (iDataReader["GSubDetailID5"] != DBNull.Value)
                myBitSettingObj.GSubDetailID5 = new Guid(iDataReader["GSubDetailID5"].ToString());
            myBitSettingObj.SubDetailCode5 = iDataReader["SubDetailCode5"].ToString();
            myBitSettingObj.SubDetailName5 = iDataReader["SubDetailName5"].ToString();

            // The three save settings are carried as integers, not booleans, so any integer value
            // passes through unchanged. A NULL column leaves the model's initial value.
            if (iDataReader["SaveFactorWithoutClub"] != DBNull.Value)
                myBitSettingObj.SaveFactorWithoutClub = int.Parse(iDataReader["SaveFactorWithoutClub"].ToString());
            if (iDataReader["SaveCustomerWithoutClub"] != DBNull.Value)
                myBitSettingObj.SaveCustomerWithoutClub = int.Parse(iDataReader["SaveCustomerWithoutClub"].ToString());
            if (iDataReader["SaveFactorOnly"] != DBNull.Value)
                myBitSettingObj.SaveFactorOnly = int.Parse(iDataReader["SaveFactorOnly"].ToString());

            // bool.Parse accepts the "True" and "False" text that a SQL bit column gives through
            // ToString. A column that returned 0 or 1 as an integer would make it throw a
            // FormatException.
            if (iDataReader["IsOffline"] != DBNull.Value)
                myBitSettingObj.IsOffline = bool.Parse(iDataReader["IsOffline"].ToString());
            if (iDataReader["IsConnectWinCoin"] != DBNull.Value)
                myBitSettingObj.IsConnectWinCoin = bool.Parse(iDataReader["IsConnectWinCoin"].ToString());
            return myBitSettingObj;
        }
        #endregion
        #region Public

        /// <summary>
        /// Inserts a row in the BitSetting table. 
        /// </summary>
        /// <param name="Bitsetting">BitSettingModel object</param>

        /// <returns>Guid</returns>
        public static Guid Insert(BitSettingModel Bitsetting, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            //Command
            SqlCommand myCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Sends every setting except BitSettingId to usp_BitSettingInsert and expects the
            // procedure to return the new row's Guid as the first column of its first row.
            // Parameter names must match the procedure's parameter names, and AddWithValue infers
            // each SQL type from the .NET value. If the procedure returns no row, ExecuteScalar
            // yields null and the Guid constructor below throws a FormatException.
            myCommand.CommandText = "usp_BitSettingInsert";
            myCommand.CommandType = CommandType.StoredProcedure;

            // Guid.Empty is sent as DBNull, so the column stores NULL rather than the Guid.Empty
            // value. For example, a model with no cash account leaves CashGAccID at Guid.Empty,
            // the procedure receives NULL, and a later Select skips that NULL column, leaving the
            // field at its initial value.
            if (Bitsetting.CashGAccID == Guid.Empty)
                myCommand.Parameters.AddWithValue("@CashGAccID", DBNull.Value);
            else
                myCommand.Parameters.AddWithValue("@CashGAccID", Bitsetting.CashGAccID);
            if (Bitsetting.CashGAccDarID == Guid.Empty)
                myCommand.Parameters.AddWithValue("@CashGAccDarID", DBNull.Value);
            else
                myCommand.Parameters.AddWithValue("@CashGAccDarID", Bitsetting.CashGAccDarID);
            if (Bitsetting.CashGAccVakhId == Guid.Empty)
                myCommand.Parameters.AddWithValue("@CashGAccVakhId", DBNull.Value);
            else
                myCommand.Parameters.AddWithValue("@CashGAccVakhId", Bitsetting.CashGAccVakhId);
            if (Bitsetting.BankGAccID == Guid.Empty)
                myCommand.Parameters.AddWithValue("@BankGAccID", DBNull.Value);
            else
                myCommand.Parameters.AddWithValue("@BankGAccID", Bitsetting.BankGAccID);
            if (Bitsetting.BankGBankID == Guid.Empty)
                myCommand.Parameters.AddWithValue("@BankGBankID", DBNull.Value);
            else
                myCommand.Parameters.AddWithValue("@BankGBankID", Bitsetting.BankGBankID);
            if (Bitsetting.BankGDarjID == Guid.Empty)
                myCommand.Parameters.AddWithValue("@BankGDarjID", DBNull.Value);
            else
                myCommand.Parameters.AddWithValue("@BankGDarjID", Bitsetting.BankGDarjID);

            if (Bitsetting.InvGAccID == Guid.Empty)
                myCommand.Parameters.AddWithValue("@InvGAccID", DBNull.Value);
            else
                myCommand.Parameters.AddWithValue("@InvGAccID", Bitsetting.InvGAccID);
            if (Bitsetting.InvGKasrAccID == Guid.Empty)
                myCommand.Parameters.AddWithValue("@InvGKasrAccID", DBNull.Value);
            else
                myCommand.Parameters.AddWithValue("@InvGKasrAccID", Bitsetting.InvGKasrAccID);
            if (Bitsetting.InvGroupID == Guid.Empty)
                myCommand.Parameters.AddWithValue("@InvGroupID", DBNull.Value);
            else
                myCommand.Parameters.AddWithValue("@InvGroupID", Bitsetting.InvGroupID);

            // Pardakht is added before Daryaft here, the reverse of the read order above. With
            // CommandType.StoredProcedure, parameters bind by name, so their order in the
            // collection does not matter.
            if (Bitsetting.TankhahGAccID == Guid.Empty)
                myCommand.Parameters.AddWithValue("@TankhahGAccID", DBNull.Value);
            else
                myCommand.Parameters.AddWithValue("@TankhahGAccID", Bitsetting.TankhahGAccID);
            if (Bitsetting.PardakhtGAccID == Guid.Empty)
                myCommand.Parameters.AddWithValue("@PardakhtGAccID", DBNull.Value);
            else
                myCommand.Parameters.AddWithValue("@PardakhtGAccID", Bitsetting.PardakhtGAccID);
            if (Bitsetting.DaryaftGAccID == Guid.Empty)
                myCommand.Parameters.AddWithValue("@DaryaftGAccID", DBNull.Value);
            else
                myCommand.Parameters.AddWithValue("@DaryaftGAccID", Bitsetting.DaryaftGAccID);

            // SubDetail4 and SubDetail5 are plain integers sent without any null mapping. A zero
            // is stored as zero, not as NULL.
            myCommand.Parameters.AddWithValue("@SubDetail4", Bitsetting.SubDetail4);
            if (Bitsetting.GSubDetailID4 == Guid.Empty)
                myCommand.Parameters.AddWithValue("@GSubDetailID4", DBNull.Value);
            else
                myCommand.Parameters.AddWithValue("@GSubDetailID4", Bitsetting.GSubDetailID4);
            myCommand.Parameters.AddWithValue("@SubDetail5", Bitsetting.SubDetail5);
            if (Bitsetting.GSubDetailID5 == Guid.Empty)
                myCommand.Parameters.AddWithValue("@GSubDetailID5", DBNull.Value);
            else
                myCommand.Parameters.AddWithValue("@GSubDetailID5", Bitsetting.GSubDetailID5);

            // The save settings and the two booleans are also sent as they are. A bool reaches SQL
            // Server as a bit value.
            myCommand.Parameters.AddWithValue("@SaveFactorWithoutClub", Bitsetting.SaveFactorWithoutClub);
            myCommand.Parameters.AddWithValue("@SaveCustomerWithoutClub", Bitsetting.SaveCustomerWithoutClub);
            myCommand.Parameters.AddWithValue("@SaveFactorOnly", Bitsetting.SaveFactorOnly);

            myCommand.Parameters.AddWithValue("@IsOffline", Bitsetting.IsOffline);
            myCommand.Parameters.AddWithValue("@IsConnectWinCoin", Bitsetting.IsConnectWinCoin);

            //Execute Command
            Guid newId = new Guid(Convert.ToString(myCommand.ExecuteScalar()));
            // This line runs only after the scalar result has been read and parsed. If the parse
            // above throws, control leaves the method before this line is reached.
            DpaConnectionManager.CloseConnection(myCommand.Connection, sqlTran);
            return newId;
        }

        /// <summary>
        /// Selects a row from the BitSetting table by its ID. 
        /// </summary>
        /// <param name="BitSettingId">The row's ID.</param>
        public static BitSettingModel Select(Guid BitSettingId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            //Command
            SqlCommand myCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Looks up one settings row by its Guid and returns null when the procedure yields no
            // row. If several rows come back, only the first is converted.
            myCommand.CommandText = "usp_BitSettingSelect";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@BitSettingId", BitSettingId);

            // The reader is read at most once and closed before CloseConnection. A SqlConnection
            // cannot run another command while a reader on it is still open, unless multiple
            // active result sets are enabled.
            IDataReader idr = myCommand.ExecuteReader();
            BitSettingModel BitSettingObj = null;
            if (idr.Read())
            {
                BitSettingObj = ConvertDataRowToObject(idr);
            }
            idr.Close();
            DpaConnectionManager.CloseConnection(myCommand.Connection, sqlTran);

            return BitSettingObj;
        }

        /// <summary>
        /// Selects all rows from the BitSetting table. 
        /// </summary>
        public static BitSettingModel SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            //Command
            SqlCommand myCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Returns a single model even though it reads every row, keeping only the last one.
            // With no rows it returns a new BitSettingModel holding initial values, whereas Select
            // returns null in that case.
            myCommand.CommandText = "usp_BitSettingSelectAll";
            myCommand.CommandType = CommandType.StoredProcedure;

            IDataReader idr = myCommand.ExecuteReader();
            BitSettingModel BitSettingObj = new BitSettingModel();
            // For example, with three rows ConvertDataRowToObject is called three times. Each
            // result replaces the previous one, so the third row's values are returned.
            while (idr.Read())
            {
                BitSettingObj= ConvertDataRowToObject(idr);
            }
            // The reader is closed before the connection is handed back, for the same reason as in
            // Select.
            idr.Close();
            DpaConnectionManager.CloseConnection(myCommand.Connection, sqlTran);

            return BitSettingObj;
        }

        /// <summary>
        /// Updates a row in the BitSetting table. 
        /// </summary>
        /// <param name="Bitsetting">BitSettingModel object</param>
        public static void Update(BitSettingModel Bitsetting, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            //Command
            SqlCommand myCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Writes every field to usp_BitSettingUpdate, keyed by BitSettingId. The parameter
            // list mirrors Insert plus @BitSettingId, so a field added to the model has to be
            // added here, in Insert and in ConvertDataRowToObject to round-trip.
            myCommand.CommandText = "usp_BitSettingUpdate";
            myCommand.CommandType = CommandType.StoredProcedure;

            // BitSettingId is sent as it is, without the Guid.Empty-to-NULL mapping used for the
            // reference fields below. Which row changes, if any, is decided by the procedure.
            myCommand.Parameters.AddWithValue("@BitSettingId", Bitsetting.BitSettingId);
            // Uses the same Guid.Empty-to-NULL mapping as Insert, so clearing a reference in the
            // model clears the stored column.
            if (Bitsetting.CashGAccID == Guid.Empty)
                myCommand.Parameters.AddWithValue("@CashGAccID", DBNull.Value);
            else
                myCommand.Parameters.AddWithValue("@CashGAccID", Bitsetting.CashGAccID);
            if (Bitsetting.CashGAccDarID == Guid.Empty)
                myCommand.Parameters.AddWithValue("@CashGAccDarID", DBNull.Value);
            else
                myCommand.Parameters.AddWithValue("@CashGAccDarID", Bitsetting.CashGAccDarID);
            if (Bitsetting.CashGAccVakhId == Guid.Empty)
                myCommand.Parameters.AddWithValue("@CashGAccVakhId", DBNull.Value);
            else
                myCommand.Parameters.AddWithValue("@CashGAccVakhId", Bitsetting.CashGAccVakhId);
            if (Bitsetting.BankGAccID == Guid.Empty)
                myCommand.Parameters.AddWithValue("@BankGAccID", DBNull.Value);
            else
                myCommand.Parameters.AddWithValue("@BankGAccID", Bitsetting.BankGAccID);
            if (Bitsetting.BankGBankID == Guid.Empty)
                myCommand.Parameters.AddWithValue("@BankGBankID", DBNull.Value);
            else
                myCommand.Parameters.AddWithValue("@BankGBankID", Bitsetting.BankGBankID);
            if (Bitsetting.BankGDarjID == Guid.Empty)
                myCommand.Parameters.AddWithValue("@BankGDarjID", DBNull.Value);
            else
                myCommand.Parameters.AddWithValue("@BankGDarjID", Bitsetting.BankGDarjID);

            if (Bitsetting.InvGAccID == Guid.Empty)
                myCommand.Parameters.AddWithValue("@InvGAccID", DBNull.Value);
            else
                myCommand.Parameters.AddWithValue("@InvGAccID", Bitsetting.InvGAccID);
            if (Bitsetting.InvGKasrAccID == Guid.Empty)
                myCommand.Parameters.AddWithValue("@InvGKasrAccID", DBNull.Value);
            else
                myCommand.Parameters.AddWithValue("@InvGKasrAccID", Bitsetting.InvGKasrAccID);
            if (Bitsetting.InvGroupID == Guid.Empty)
                myCommand.Parameters.AddWithValue("@InvGroupID", DBNull.Value);
            else
                myCommand.Parameters.AddWithValue("@InvGroupID", Bitsetting.InvGroupID);

            if (Bitsetting.TankhahGAccID == Guid.Empty)
                myCommand.Parameters.AddWithValue("@TankhahGAccID", DBNull.Value);
            else
                myCommand.Parameters.AddWithValue("@TankhahGAccID", Bitsetting.TankhahGAccID);
            if (Bitsetting.PardakhtGAccID == Guid.Empty)
                myCommand.Parameters.AddWithValue("@PardakhtGAccID", DBNull.Value);
            else
                myCommand.Parameters.AddWithValue("@PardakhtGAccID", Bitsetting.PardakhtGAccID);
            if (Bitsetting.DaryaftGAccID == Guid.Empty)
                myCommand.Parameters.AddWithValue("@DaryaftGAccID", DBNull.Value);
            else
                myCommand.Parameters.AddWithValue("@DaryaftGAccID", Bitsetting.DaryaftGAccID);

            // Sent as plain integers, exactly as in Insert.
            myCommand.Parameters.AddWithValue("@SubDetail4", Bitsetting.SubDetail4);
            if (Bitsetting.GSubDetailID4 == Guid.Empty)
                myCommand.Parameters.AddWithValue("@GSubDetailID4", DBNull.Value);
            else
                myCommand.Parameters.AddWithValue("@GSubDetailID4", Bitsetting.GSubDetailID4);
            myCommand.Parameters.AddWithValue("@SubDetail5", Bitsetting.SubDetail5);
            if (Bitsetting.GSubDetailID5 == Guid.Empty)
                myCommand.Parameters.AddWithValue("@GSubDetailID5", DBNull.Value);
            else
                myCommand.Parameters.AddWithValue("@GSubDetailID5", Bitsetting.GSubDetailID5);

            // The save settings and booleans are passed through unchanged, matching Insert.
            myCommand.Parameters.AddWithValue("@SaveFactorWithoutClub", Bitsetting.SaveFactorWithoutClub);
            myCommand.Parameters.AddWithValue("@SaveCustomerWithoutClub", Bitsetting.SaveCustomerWithoutClub);
            myCommand.Parameters.AddWithValue("@SaveFactorOnly", Bitsetting.SaveFactorOnly);

            myCommand.Parameters.AddWithValue("@IsOffline", Bitsetting.IsOffline);
            myCommand.Parameters.AddWithValue("@IsConnectWinCoin", Bitsetting.IsConnectWinCoin);
            // The affected-row count returned by ExecuteNonQuery is discarded. An id that matches
            // no row therefore returns normally, with no signal to the caller.
            myCommand.ExecuteNonQuery();
            // Runs only after ExecuteNonQuery has completed without throwing.
            DpaConnectionManager.CloseConnection(myCommand.Connection, sqlTran);
        }
        #endregion
    }
}
