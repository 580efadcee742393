/*
 * Maps Bank rows (id, name, cheque image and report file name) to BankModel objects and back.
 * Insert, select, list and delete use stored procedures; update and two lookups that join
 * tblAccountNo to Bank on BankTypeId use inline SQL. Each method builds its command with
 * DpaConnectionManager.ConfigureCommand, passing the optional connection, transaction and
 * DatabaseName. It runs the command, closes any reader, then passes cmd.Connection and the
 * transaction to CloseConnection. All reads that produce a BankModel share ConvertDataRowToObject,
 * so every procedure or join feeding it must return its four columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;

namespace CaldaNia
{
    public sealed class BankDAL
    {
        private BankDAL()
        {
        }

        /// <summary>
        /// Expects BankId, BankName, ChequeImage and ReportFileName in the current row.
        /// </summary>
        private static BankModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            BankModel bankModel = new BankModel();
            // BankId is parsed from the column's text, so a DBNull id becomes an empty string and
            // Int32.Parse throws a FormatException.
            bankModel.BankId = Int32.Parse(iDataReader["BankId"].ToString());
            bankModel.BankName = iDataReader["BankName"].ToString();
            // DBNull.ToString() is empty while a byte array's ToString() is not, so only a
            // non-null image is cast to byte[]; a null image leaves ChequeImage at its default.
            if (iDataReader["ChequeImage"].ToString() != string.Empty)
                bankModel.ChequeImage = (byte[])iDataReader["ChequeImage"];
            bankModel.ReportFileName = iDataReader["ReportFileName"].ToString();

            return bankModel;
        }

        /// <summary>
        /// Returns the first column of the procedure's first row parsed as a Guid. A null result
        /// makes ToString throw NullReferenceException, and a value that is not a Guid makes the
        /// constructor throw FormatException.
        /// </summary>
        public static Guid Insert(string bankName, byte[] chequeImage, string reportFileName, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "usp_BankInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@BankName", bankName);
            cmd.Parameters.AddWithValue("@ChequeImage", chequeImage);
            cmd.Parameters.AddWithValue("@ReportFileName", reportFileName);

            var paymentId = new Guid(cmd.ExecuteScalar().ToString());

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return paymentId;
        }

        /// <summary>
        /// Returns null when the procedure yields no row; only the first row is mapped.
        /// </summary>
        public static BankModel Select(int bankId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            BankModel bankModel = null;

            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "usp_BankSelect";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@BankId", bankId);

            // This reader is closed explicitly so it is released before the connection is
            // reused for another command.
            var iDataReader = cmd.ExecuteReader();

            if (iDataReader.Read())
                bankModel = ConvertDataRowToObject(iDataReader);

            iDataReader.Close();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return bankModel;
        }

        /// <summary>
        /// Returns an empty list, not null, when the procedure yields no rows.
        /// </summary>
        public static List<BankModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "usp_BankSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;

            var bankList = new List<BankModel>();

            var idataReader = cmd.ExecuteReader();

            while (idataReader.Read())
                bankList.Add(ConvertDataRowToObject(idataReader));

            idataReader.Close();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return bankList;
        }

        /// <summary>
        /// Unlike the other writes, this runs inline SQL that overwrites all three columns of the
        /// matching row; an id with no row changes nothing and raises no error.
        /// </summary>
        public static void Update(int bankId, string bankName, byte[] chequeImage, string reportFileName, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            string stmtUpdate =
                    @"UPDATE [Bank] SET [BankName] = @BankName,[ChequeImage] = @ChequeImage,[ReportFileName] = @ReportFileName
                                    WHERE [BankId] = @BankId";

            cmd.CommandText = stmtUpdate;

            cmd.Parameters.AddWithValue("@BankId", bankId);
            cmd.Parameters.AddWithValue("@BankName", bankName);
            // Typing the parameter as VarBinary lets a null image go as DBNull. An untyped DBNull
            // added through AddWithValue would be sent as nvarchar, which SQL Server does not
            // implicitly convert to varbinary.
            cmd.Parameters.Add("@ChequeImage", SqlDbType.VarBinary).Value = (object)chequeImage ?? DBNull.Value;
            // A null report file name is stored as NULL, which ConvertDataRowToObject later reads
            // back as an empty string.
            cmd.Parameters.AddWithValue("@ReportFileName", (object)reportFileName ?? DBNull.Value);

            cmd.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        public static void Delete(int bankId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "usp_BankDelete";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@BankId", bankId);

            cmd.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Returns the report file name of the bank joined to the account, or an empty string when
        /// no bank matches; only the first row is read. A NULL file name also comes back as an
        /// empty string.
        /// </summary>
        public static string GetChequePrintNameByAccountId(Guid GAccountId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string result = string.Empty;

            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = @"SELECT ReportFileName FROM tblAccountNo INNER JOIN Bank ON BankTypeId = Bank.BankId WHERE GAccountId = @GAccountId";

            cmd.Parameters.AddWithValue("@GAccountId", GAccountId);

            var iDataReader = cmd.ExecuteReader();

            if (iDataReader.Read())
                result = iDataReader["ReportFileName"].ToString();

            iDataReader.Close();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return result;
        }

        /// <summary>
        /// Looks up by the integer AccountId rather than GAccountId and selects exactly the columns
        /// ConvertDataRowToObject reads. Returns null when no row matches.
        /// </summary>
        public static BankModel SelectByAccountId(int AccountId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            BankModel bankModel = null;

            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = @"SELECT Bank.[BankId],[BankName],[ChequeImage],[ReportFileName] FROM tblAccountNo INNER JOIN Bank ON BankTypeId = Bank.BankId WHERE AccountId = @AccountId";
            cmd.Parameters.AddWithValue("@AccountId", AccountId);

            var iDataReader = cmd.ExecuteReader();

            if (iDataReader.Read())
                bankModel = ConvertDataRowToObject(iDataReader);

            iDataReader.Close();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return bankModel;
        }


    }
}
