/*
 * Reads, adds and deletes DaryaftDetail rows in SQL Server, and copies a list of them into another
 * database. Insert, SelectAll, Selectd and DeleteByDaryaftID each get their command from
 * DpaConnectionManager.ConfigureCommand, passing the optional connection, transaction and database
 * name. When they finish, each passes the command's connection and the transaction to
 * DpaConnectionManager.CloseConnection. SelectAll maps rows with ConvertDataRowToObject, and
 * Selectd with ConvertDataRowToObject1, which also reads code and name columns that only Selectd
 * returns. InsertInOtherDB bypasses that manager, opening its own connection from a connection
 * string and skipping rows the target already holds.
 */
using System;
using System.Data.SqlClient;
using DPA.CommonLibrary;
using System.Data;
using JalnovoAccModel;
using System.Collections.Generic;

namespace CaldaNia
{
    /// <summary>
    /// Sealed and holding only static members, so callers use it without creating an instance.
    /// </summary>
    public sealed class DaryaftDetailDAL
    {
        /// <summary>
        /// Builds one model from the reader's current row, so the caller must have called Read and
        /// got true first; a column missing from the result set makes the name indexer throw.
        /// </summary>
        private static DaryaftDetailModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            DaryaftDetailModel daryaftDetailModel = new DaryaftDetailModel();

            // These two columns are read without a NULL check, so a NULL in either fails the parse
            // and aborts the whole list.
            daryaftDetailModel.DaryaftDetailID = int.Parse(iDataReader["DaryaftDetailID"].ToString());
            daryaftDetailModel.GDaryaftDetailID = new Guid(iDataReader["GDaryaftDetailID"].ToString());

            // DBNull.ToString returns an empty string, so a NULL identifier column is skipped and
            // the property keeps its default instead of failing in the Guid constructor.
            if (iDataReader["GDaryaftID"].ToString() != string.Empty)
                daryaftDetailModel.GDaryaftID = new Guid(iDataReader["GDaryaftID"].ToString());

            if (iDataReader["GAccID"].ToString() != string.Empty)
                daryaftDetailModel.GAccID = new Guid(iDataReader["GAccID"].ToString());

            if (iDataReader["GTafzilID"].ToString() != string.Empty)
                daryaftDetailModel.GTafzilID = new Guid(iDataReader["GTafzilID"].ToString());

            if (iDataReader["GTafzilID5"].ToString() != string.Empty)
                daryaftDetailModel.GTafzilID5 = new Guid(iDataReader["GTafzilID5"].ToString());

            if (iDataReader["GTafzilID6"].ToString() != string.Empty)
                daryaftDetailModel.GTafzilID6 = new Guid(iDataReader["GTafzilID6"].ToString());
            // CustName is the combined display text built in the query, stored as Description; for
            // example AccName "A", no first sub-detail match and names "B" and "C" give "A //  //
            // B // C".
            daryaftDetailModel.Description = iDataReader["CustName"].ToString();
            daryaftDetailModel.AccCode = iDataReader["AccCode"].ToString();
            daryaftDetailModel.AccName = iDataReader["AccName"].ToString();

            // These columns are tested against DBNull directly rather than by empty string; either
            // test skips a NULL value.
            if (iDataReader["CurrencyPrice"] != System.DBNull.Value)
                daryaftDetailModel.CurrencyPrice = decimal.Parse(iDataReader["CurrencyPrice"].ToString());

            if (iDataReader["CurrencyRate"] != System.DBNull.Value)
                daryaftDetailModel.CurrencyRate = decimal.Parse(iDataReader["CurrencyRate"].ToString());

            if (iDataReader["GCurrencyTypeID"] != System.DBNull.Value)
                daryaftDetailModel.GCurrencyTypeID = new Guid(iDataReader["GCurrencyTypeID"].ToString());

            // Price has no NULL check: an empty string from a NULL would make decimal.Parse throw
            // a FormatException.
            daryaftDetailModel.Price = decimal.Parse(iDataReader["Price"].ToString());
            daryaftDetailModel.pDescription = iDataReader["pDescription"].ToString();

            if (iDataReader["GCompanyID"] != System.DBNull.Value)
                daryaftDetailModel.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());

            return daryaftDetailModel;
        }

        #region " Methods "
        /// <summary>
        /// Adds one row and returns the identifier the database generated for it; the connection,
        /// transaction and database name are optional and go straight to ConfigureCommand.
        /// </summary>
        public static Guid Insert(Guid GdaryaftID, Guid GaccID, Guid GtafzilID, Guid GtafzilID5, Guid GtafzilID6, decimal Price, Guid GCurrencyTypeID, decimal CurrencyPrice, decimal CurrencyRate, string pDescription, Guid gCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The new identifier is created with newid() inside the batch, and the final SELECT
            // returns it as a one-row, one-column result.
            const string sqlExpression =
                            @"Declare @GDaryaftDetailID uniqueidentifier
                               Set @GDaryaftDetailID = newid()
                                INSERT INTO [DaryaftDetail] ([GDaryaftDetailID], [GDaryaftID], [GAccID], [GTafzilID], [GTafzilID5], [GTafzilID6], [Price], [GCurrencyTypeID],
	                            [CurrencyPrice], [CurrencyRate], pDescription, GCompanyID ) VALUES (@GDaryaftDetailID, @GDaryaftID, @GAccID, @GTafzilID, @GTafzilID5, 
                                @GTafzilID6, @Price, @GCurrencyTypeID, @CurrencyPrice, @CurrencyRate, @pDescription, @GCompanyID)

                            SELECT @GDaryaftDetailID AS DaryaftDetailID";

            var sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = sqlExpression;
            sqlCommand.Parameters.AddWithValue("@GDaryaftID", GdaryaftID);
            sqlCommand.Parameters.AddWithValue("@GAccID", GaccID);
            sqlCommand.Parameters.AddWithValue("@GTafzilID", GtafzilID);
            sqlCommand.Parameters.AddWithValue("@GTafzilID5", GtafzilID5);
            sqlCommand.Parameters.AddWithValue("@GTafzilID6", GtafzilID6);
            sqlCommand.Parameters.AddWithValue("@Price", Price);
            sqlCommand.Parameters.AddWithValue("@GCurrencyTypeID", GCurrencyTypeID);
            sqlCommand.Parameters.AddWithValue("@CurrencyPrice", CurrencyPrice);
            sqlCommand.Parameters.AddWithValue("@CurrencyRate", CurrencyRate);
            sqlCommand.Parameters.AddWithValue("@pDescription", pDescription);
            sqlCommand.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            // ExecuteScalar returns the first column of the first row, which here is the
            // identifier from the final SELECT, parsed back from its text form.
            var GDaryaftDetailID = new Guid(sqlCommand.ExecuteScalar().ToString());
            // Runs only after a successful ExecuteScalar; an exception above skips this call.
            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return GDaryaftDetailID;
        }


        /// <summary>
        /// Returns every row whose GDaryaftID matches, or an empty list when none match.
        /// </summary>
        public static List<DaryaftDetailModel> SelectAll(Guid GDaryaftID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The RIGHT OUTER JOIN keeps every DaryaftDetail row even without a matching
            // sub-detail for GTafzilID, and the LEFT OUTER JOINs keep it without a currency,
            // account or fifth and sixth sub-detail match; unmatched names turn into empty
            // segments through ISNULL.
            var sqlExpression = @"SELECT     dbo.DaryaftDetail.DaryaftDetailID, dbo.DaryaftDetail.GDaryaftDetailID, dbo.DaryaftDetail.GDaryaftID, 
    dbo.DaryaftDetail.GAccID, dbo.DaryaftDetail.GTafzilID, dbo.DaryaftDetail.GTafzilID5, dbo.tblCoding.AccCode,
    dbo.DaryaftDetail.GTafzilID6, dbo.DaryaftDetail.Price, dbo.DaryaftDetail.GCurrencyTypeID, dbo.DaryaftDetail.CurrencyPrice, 
    dbo.DaryaftDetail.CurrencyRate, dbo.tblCoding.AccName, ISNULL(dbo.tblCoding.AccName, '') + ' // ' + ISNULL(dbo.tblSubDetailGroup.SubDetailName, 
    '') + ' // ' + ISNULL(Sdtl_1.SubDetailName, '') + ' // ' + ISNULL(Sdtl_2.SubDetailName, '') AS CustName, 
    dbo.CurrencyType.CurrencyTypeName, dbo.DaryaftDetail.pDescription, dbo.DaryaftDetail.GCompanyID
FROM  dbo.tblSubDetailGroup RIGHT OUTER JOIN
    dbo.DaryaftDetail LEFT OUTER JOIN
    dbo.CurrencyType ON dbo.DaryaftDetail.GCurrencyTypeID = dbo.CurrencyType.GCurrencyTypeID ON 
    dbo.tblSubDetailGroup.GSubDetailID = dbo.DaryaftDetail.GTafzilID LEFT OUTER JOIN
    dbo.tblCoding ON dbo.DaryaftDetail.GAccID = dbo.tblCoding.GAccID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS Sdtl_2 ON dbo.DaryaftDetail.GTafzilID6 = Sdtl_2.GSubDetailID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS Sdtl_1 ON dbo.DaryaftDetail.GTafzilID5 = Sdtl_1.GSubDetailID
WHERE     (dbo.DaryaftDetail.GDaryaftID = @GDaryaftID)";

            sqlCommand.CommandText = sqlExpression;
            sqlCommand.Parameters.AddWithValue("@GDaryaftID", GDaryaftID);

            // The rows are all read into the list before the reader and connection are released,
            // so the returned list does not depend on the open reader.
            IDataReader iDataReader= sqlCommand.ExecuteReader();   
            List<DaryaftDetailModel> list = new List<DaryaftDetailModel>();
            while (iDataReader.Read())
                list.Add(ConvertDataRowToObject(iDataReader)); 
            
            // The reader is closed before the connection is handed back, because a SqlConnection
            // allows only one open reader unless multiple active result sets are enabled.
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return list;
        }
     
        /// <summary>
        /// Removes every row for the given GDaryaftID in one statement; if no row matches, nothing
        /// happens and no error is raised.
        /// </summary>
        public static void DeleteByDaryaftID(Guid GDaryaftID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {

            var sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = @"DELETE DaryaftDetail WHERE GDaryaftID = @GDaryaftID";
            sqlCommand.Parameters.AddWithValue("@GDaryaftID", GDaryaftID);
            sqlCommand.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
        }


        /// <summary>
        /// Same filter and joins as SelectAll, with extra code and name columns for each of the
        /// three sub-detail joins, read by ConvertDataRowToObject1.
        /// </summary>
        public static List<DaryaftDetailModel> Selectd(Guid GDaryaftID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Each joined sub-detail row also supplies a code and a name under a separate alias
            // (TafzilCode, TafzilCode5, TafzilCode6 and the matching names);
            // ConvertDataRowToObject1 reads them by those aliases.
            sqlCommand.CommandText = @"SELECT     dbo.DaryaftDetail.DaryaftDetailID, dbo.DaryaftDetail.GDaryaftDetailID, dbo.DaryaftDetail.GDaryaftID, 
    dbo.DaryaftDetail.GAccID, dbo.DaryaftDetail.GTafzilID, dbo.DaryaftDetail.GTafzilID5, 
    dbo.DaryaftDetail.GTafzilID6, dbo.DaryaftDetail.Price, dbo.DaryaftDetail.GCurrencyTypeID, dbo.DaryaftDetail.CurrencyPrice, 
    dbo.DaryaftDetail.CurrencyRate, dbo.tblCoding.AccName, ISNULL(dbo.tblCoding.AccName, '') + ' // ' + ISNULL(dbo.tblSubDetailGroup.SubDetailName, 
    '') + ' // ' + ISNULL(Sdtl_1.SubDetailName, '') + ' // ' + ISNULL(Sdtl_2.SubDetailName, '') AS CustName, 
    dbo.CurrencyType.CurrencyTypeName, dbo.tblCoding.AccCode, dbo.DaryaftDetail.pDescription, Sdtl_2.SubDetailCode AS TafzilCode6, 
    Sdtl_2.SubDetailName AS TafzilName6, Sdtl_1.SubDetailName AS TafzilName5, 
    Sdtl_1.SubDetailCode AS TafzilCode5, dbo.tblSubDetailGroup.SubDetailName AS TafzilName, 
    dbo.tblSubDetailGroup.SubDetailCode AS TafzilCode, dbo.DaryaftDetail.GCompanyID
FROM  dbo.tblSubDetailGroup RIGHT OUTER JOIN
    dbo.DaryaftDetail LEFT OUTER JOIN
    dbo.CurrencyType ON dbo.DaryaftDetail.GCurrencyTypeID = dbo.CurrencyType.GCurrencyTypeID ON 
    dbo.tblSubDetailGroup.GSubDetailID = dbo.DaryaftDetail.GTafzilID LEFT OUTER JOIN
    dbo.tblCoding ON dbo.DaryaftDetail.GAccID = dbo.tblCoding.GAccID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS Sdtl_2 ON dbo.DaryaftDetail.GTafzilID6 = Sdtl_2.GSubDetailID LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS Sdtl_1 ON dbo.DaryaftDetail.GTafzilID5 = Sdtl_1.GSubDetailID
WHERE     (dbo.DaryaftDetail.GDaryaftID = @GDaryaftID)";
            sqlCommand.Parameters.AddWithValue("@GDaryaftID", GDaryaftID);
            IDataReader iDataReader = sqlCommand.ExecuteReader();
            List<DaryaftDetailModel> list = new List<DaryaftDetailModel>();
            while (iDataReader.Read())
                list.Add(ConvertDataRowToObject1(iDataReader));
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return list;
        }
        #endregion

        /// <summary>
        /// Like ConvertDataRowToObject, plus the six sub-detail code and name columns and
        /// CurrencyTypeName, so it works only on readers from Selectd.
        /// </summary>
        private static DaryaftDetailModel ConvertDataRowToObject1(IDataReader iDataReader)
        {
            DaryaftDetailModel daryaftDetailModel = new DaryaftDetailModel();

            daryaftDetailModel.DaryaftDetailID = int.Parse(iDataReader["DaryaftDetailID"].ToString());
            daryaftDetailModel.GDaryaftDetailID = new Guid(iDataReader["GDaryaftDetailID"].ToString());

            if (iDataReader["GDaryaftID"].ToString() != string.Empty)
                daryaftDetailModel.GDaryaftID = new Guid(iDataReader["GDaryaftID"].ToString());

            if (iDataReader["GAccID"].ToString() != string.Empty)
                daryaftDetailModel.GAccID = new Guid(iDataReader["GAccID"].ToString());

            if (iDataReader["GTafzilID"].ToString() != string.Empty)
                daryaftDetailModel.GTafzilID = new Guid(iDataReader["GTafzilID"].ToString());

            if (iDataReader["GTafzilID5"].ToString() != string.Empty)
                daryaftDetailModel.GTafzilID5 = new Guid(iDataReader["GTafzilID5"].ToString());

            if (iDataReader["GTafzilID6"].ToString() != string.Empty)
                daryaftDetailModel.GTafzilID6 = new Guid(iDataReader["GTafzilID6"].ToString());

            // When a join found no match these columns are NULL, and ToString turns them into
            // empty strings rather than null.
            daryaftDetailModel.TafzilCode   = iDataReader["TafzilCode"].ToString();
            daryaftDetailModel.TafzilCode5  = iDataReader["TafzilCode5"].ToString();
            daryaftDetailModel.TafzilCode6  = iDataReader["TafzilCode6"].ToString();
            daryaftDetailModel.TafzilName   = iDataReader["TafzilName"].ToString();
            daryaftDetailModel.TafzilName5  = iDataReader["TafzilName5"].ToString();
            daryaftDetailModel.TafzilName6  = iDataReader["TafzilName6"].ToString();
            daryaftDetailModel.Description = iDataReader["CustName"].ToString();
            daryaftDetailModel.AccCode     = iDataReader["AccCode"].ToString();
            daryaftDetailModel.AccName     = iDataReader["AccName"].ToString();

            if (iDataReader["CurrencyPrice"] != System.DBNull.Value)
                daryaftDetailModel.CurrencyPrice = decimal.Parse(iDataReader["CurrencyPrice"].ToString());

            if (iDataReader["CurrencyRate"] != System.DBNull.Value)
                daryaftDetailModel.CurrencyRate =decimal.Parse( iDataReader["CurrencyRate"].ToString());
            // Read with no DBNull check; a row without a matching currency type gets an empty
            // string.
            daryaftDetailModel.CurrencyTypeName = iDataReader["CurrencyTypeName"].ToString();

            if (iDataReader["GCurrencyTypeID"] != System.DBNull.Value)
                daryaftDetailModel.GCurrencyTypeID = new Guid(iDataReader["GCurrencyTypeID"].ToString());

            daryaftDetailModel.Price = decimal.Parse(iDataReader["Price"].ToString());
            daryaftDetailModel.pDescription = iDataReader["pDescription"].ToString();

            if (iDataReader["GCompanyID"] != System.DBNull.Value)
                daryaftDetailModel.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());

            return daryaftDetailModel;
        }




        /// <summary>
        /// Copies the given rows into the DaryaftDetail table of the database named by the
        /// connection string, keeping each row's own GDaryaftDetailID.
        /// </summary>
        public static void InsertInOtherDB(List<DaryaftDetailModel> LstDaryaftDetail, string DestinationSqlConnectionString)
        {
            // An empty list returns here, before any connection is created or opened.
            if (LstDaryaftDetail.Count == 0)
                return;

            // The existence check makes each insert conditional, so running the copy again, or a
            // list holding the same GDaryaftDetailID twice, adds each identifier at most once.
            const string sqlExpression = @"IF NOT EXISTS (SELECT TOP 1 1 FROM DaryaftDetail WHERE GDaryaftDetailID = @GDaryaftDetailID)
BEGIN
    INSERT INTO [DaryaftDetail] ([GDaryaftDetailID], [GDaryaftID], [GAccID], [GTafzilID], [GTafzilID5], [GTafzilID6], [Price], [GCurrencyTypeID],
	    [CurrencyPrice], [CurrencyRate], pDescription, GCompanyID ) VALUES (@GDaryaftDetailID, @GDaryaftID, @GAccID, @GTafzilID, @GTafzilID5, 
        @GTafzilID6, @Price, @GCurrencyTypeID, @CurrencyPrice, @CurrencyRate, @pDescription, @GCompanyID)
END";

            // This connection is created here and is not part of any transaction from the other
            // methods.
            SqlConnection destinationSqlConnection = new SqlConnection(DestinationSqlConnectionString);
            SqlCommand destinationSqlCommand = destinationSqlConnection.CreateCommand();
            destinationSqlCommand.CommandText = sqlExpression;   
     

            // One connection is opened for the whole loop and the same command is run once per
            // row.
            destinationSqlConnection.Open();
            foreach (DaryaftDetailModel daryaftDetailModel in LstDaryaftDetail)
            {
                // The command object is reused, so the previous row's parameters must be cleared;
                // otherwise each name would be added again and the command would carry duplicate
                // parameters.
                destinationSqlCommand.Parameters.Clear();
                destinationSqlCommand.Parameters.AddWithValue("@GDaryaftDetailID", daryaftDetailModel.GDaryaftDetailID);
                destinationSqlCommand.Parameters.AddWithValue("@GDaryaftID", daryaftDetailModel.GDaryaftID);
                destinationSqlCommand.Parameters.AddWithValue("@GAccID", daryaftDetailModel.GAccID);
                destinationSqlCommand.Parameters.AddWithValue("@GTafzilID", daryaftDetailModel.GTafzilID);
                destinationSqlCommand.Parameters.AddWithValue("@GTafzilID5", daryaftDetailModel.GTafzilID5);
                destinationSqlCommand.Parameters.AddWithValue("@GTafzilID6", daryaftDetailModel.GTafzilID6);
                destinationSqlCommand.Parameters.AddWithValue("@Price", daryaftDetailModel.Price);
                destinationSqlCommand.Parameters.AddWithValue("@GCurrencyTypeID", daryaftDetailModel.GCurrencyTypeID);
                destinationSqlCommand.Parameters.AddWithValue("@CurrencyPrice", daryaftDetailModel.CurrencyPrice);
                destinationSqlCommand.Parameters.AddWithValue("@CurrencyRate", daryaftDetailModel.CurrencyRate);
                destinationSqlCommand.Parameters.AddWithValue("@pDescription", daryaftDetailModel.pDescription);
                destinationSqlCommand.Parameters.AddWithValue("@GCompanyID", daryaftDetailModel.GCompanyID);
                // Each row runs as its own statement with no surrounding transaction, so rows
                // inserted before an exception stay in the target.
                destinationSqlCommand.ExecuteNonQuery();
            }
            // Reached only when every row succeeds.
            destinationSqlConnection.Close();
        }
    }
}
