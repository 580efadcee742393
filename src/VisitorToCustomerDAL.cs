/*
 * Maintains VisitorToCustomer link rows that pair a GVisitorID with a GCustomerID. Insert and
 * list-all use stored procedures, while the per-visitor join, the delete and the duplicate check
 * use inline SQL. SelectAll fills integer IDs through ConvertDataRowToObject, while
 * SelectByVizitorID fills Guids and tblCustomer fields through ConvertDataRowToObjectFull, so each
 * read leaves the other's fields unset. DuplicateCust answers whether a customer already has a
 * link to any visitor.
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
    public sealed class VisitorToCustomerDAL
    {

        #region Constructors

        private VisitorToCustomerDAL() { }

        #endregion

        #region Data Access
        /// <summary>
        /// Expects integer VisitorToCustomerID, VisitorID and CustomerID columns from the list-all
        /// procedure. A NULL in any of them becomes an empty string, and Int32.Parse throws
        /// FormatException.
        /// </summary>
        private static VisitorToCustomerModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            VisitorToCustomerModel VisitorToCustomerModel = new VisitorToCustomerModel();
            VisitorToCustomerModel.VisitorToCustomerID = System.Int32.Parse(iDataReader["VisitorToCustomerID"].ToString());
            VisitorToCustomerModel.VisitorID = System.Int32.Parse(iDataReader["VisitorID"].ToString());
            VisitorToCustomerModel.CustomerID = System.Int32.Parse(iDataReader["CustomerID"].ToString());
            return VisitorToCustomerModel;
        }
        /// <summary>
        /// Returns the new link Guid; a NULL scalar result throws NullReferenceException.
        /// </summary>
        public static Guid Insert(Guid GvisitorID, Guid GcustomerID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "usp_VisitorToCustomerInsert";
            sqlcmd.CommandType = CommandType.StoredProcedure;
            // Both Guids go to the procedure unchanged, Guid.Empty included. Nothing here checks
            // for an existing link; DuplicateCust has to be called separately for that.
            sqlcmd.Parameters.AddWithValue("@GVisitorID", GvisitorID);
            sqlcmd.Parameters.AddWithValue("@GCustomerID", GcustomerID);
            Guid Guid = new Guid(sqlcmd.ExecuteScalar().ToString());
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return Guid;
        }
        public static List<VisitorToCustomerModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "usp_VisitorToCustomerSelectAll";
            sqlcmd.CommandType = CommandType.StoredProcedure;

            List<VisitorToCustomerModel> allLoan = new List<VisitorToCustomerModel>();

            // Rows are mapped one by one, and the reader is closed before CloseConnection. A
            // reader left open would keep the connection busy for any further command inside the
            // caller's transaction.
            IDataReader iDataReader = sqlcmd.ExecuteReader();
            while (iDataReader.Read())
                allLoan.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return allLoan;
        }

        public static List<VisitorToCustomerModel> SelectByVizitorID(Guid gVisitorID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The LEFT OUTER JOIN keeps links whose customer is missing from tblCustomer. Their
            // CustNo and CustName arrive as NULL and become empty strings in the model, while
            // GCustomerID comes from the link row.
            sqlcmd.CommandText = @"SELECT dbo.VisitorToCustomer.GVisitorToCustomerID, dbo.VisitorToCustomer.GVisitorID, dbo.VisitorToCustomer.GCustomerID, dbo.tblCustomer.CustNo, dbo.tblCustomer.CustName
                    FROM dbo.VisitorToCustomer LEFT OUTER JOIN dbo.tblCustomer ON dbo.VisitorToCustomer.GCustomerID = dbo.tblCustomer.GCustomerID WHERE GVisitorID = @GVisitorID";
            sqlcmd.Parameters.AddWithValue("@GVisitorID", gVisitorID);
            
            List<VisitorToCustomerModel> allLoan = new List<VisitorToCustomerModel>();

            IDataReader iDataReader = sqlcmd.ExecuteReader();
            while (iDataReader.Read())
                allLoan.Add(ConvertDataRowToObjectFull(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return allLoan;
        }

        /// <summary>
        /// All three Guid columns are parsed without DBNull checks, so a NULL in any of them throws
        /// FormatException. CustName and CustNo need no check because DBNull.ToString returns an
        /// empty string.
        /// </summary>
        private static VisitorToCustomerModel ConvertDataRowToObjectFull(IDataReader iDataReader)
        {
            VisitorToCustomerModel model = new VisitorToCustomerModel();
            model.GVisitorToCustomerID = new Guid(iDataReader["GVisitorToCustomerID"].ToString());
            model.GVisitorID = new Guid(iDataReader["GVisitorID"].ToString());
            model.GCustomerID = new Guid(iDataReader["GCustomerID"].ToString());
            model.CustName = iDataReader["CustName"].ToString();
            model.CustNo = iDataReader["CustNo"].ToString();
            return model;
        }

        /// <summary>
        /// Removes every customer link of one visitor with an inline text command. A visitor with
        /// no links deletes nothing and raises no error.
        /// </summary>
        public static void DeleteByVisitorID(Guid gVisitorID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "DELETE VisitorToCustomer WHERE GVisitorID = @GVisitorID";
            sqlcmd.Parameters.AddWithValue("@GVisitorID", gVisitorID);

            sqlcmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
        }

        /// <summary>
        /// Reports whether any link for the customer exists, whichever visitor it belongs to.
        /// </summary>
        public static bool DuplicateCust(Guid GCustomerID,SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // SELECT TOP 1 1 returns the constant 1 when at least one matching row exists, so a
            // customer linked to two visitors still yields a single 1. With no match,
            // ExecuteScalar returns null and the result stays false.
            sqlcmd.CommandText = @"SELECT TOP 1 1 FROM VisitorToCustomer WHERE GCustomerID = @GCustomerID";
            sqlcmd.Parameters.AddWithValue("@GCustomerID", GCustomerID);

            bool res = false;
            object result = sqlcmd.ExecuteScalar();
            if (result != null && result.ToString() == "1") res = true;
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);

            return res;
        }

        #endregion
    }
}
