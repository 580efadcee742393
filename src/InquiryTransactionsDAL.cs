/*
 * Writes one InquiryTransactionModel as a row of InquiryTransactions and returns its
 * TransactionId. It runs on the connection and transaction the caller passes, or on one that
 * DpaConnectionManager sets up.
 */
using JalnovoAccModel;
using System;
using System.Data.SqlClient;

namespace CaldaNia
{
    public sealed class InquiryTransactionsDAL
    {
        public static Guid Insert(InquiryTransactionModel transaction, SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The ID comes from the model, not the database. The trailing SELECT only echoes the
            // parameter, so a successful insert returns transaction.TransactionId.
            cmd.CommandText = @"INSERT INTO InquiryTransactions 
                (TransactionId, CompanyId, InquiryType, Cost, InquiryDate, ResponseData)
              VALUES 
                (@TransactionId, @CompanyId, @InquiryType, @Cost, @InquiryDate, @ResponseData)
SELECT @TransactionId AS TransactionId";

            cmd.Parameters.AddWithValue("@TransactionId", transaction.TransactionId);
            cmd.Parameters.AddWithValue("@CompanyId", transaction.CompanyId);
            cmd.Parameters.AddWithValue("@InquiryType", transaction.InquiryType);
            cmd.Parameters.AddWithValue("@Cost", transaction.Cost);
            cmd.Parameters.AddWithValue("@InquiryDate", transaction.InquiryDate);
            cmd.Parameters.AddWithValue("@ResponseData", transaction.ResponseData);

            // ExecuteScalar reads that single echoed value, which is parsed back into a Guid.
            var ret = new Guid(cmd.ExecuteScalar().ToString());
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return ret;
        }

    }
}
