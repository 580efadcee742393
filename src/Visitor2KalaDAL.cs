/*
 * Maintains Visitor2Kala link rows that tie a GVisitorID to a GKalaID. Insert and
 * DeleteByVisitorID write links, and SelectAll and SelectByVizitorID read them; each method closes
 * through CloseConnection with the caller's transaction. The two reads use different mappers.
 * SelectAll's procedure rows fill integer IDs through ConvertDataRowToObject, while the inline
 * join in SelectByVizitorID fills Guids and tblKala fields through ConvertDataRowToObjectFull. A
 * model from one read therefore lacks the fields that the other read sets.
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
    public sealed class Visitor2KalaDAL
    {

        #region Constructors

        private Visitor2KalaDAL() { }

        #endregion

        #region Data Access Methods

        /// <summary>
        /// Expects integer Visitor2KalaID, VisitorID and KalaID columns, and none is checked for
        /// DBNull. A NULL becomes an empty string, and Int32.Parse then throws FormatException.
        /// </summary>
        private static Visitor2KalaModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            Visitor2KalaModel Visitor2KalaModel = new Visitor2KalaModel();
            Visitor2KalaModel.Visitor2KalaID = System.Int32.Parse(iDataReader["Visitor2KalaID"].ToString());
            Visitor2KalaModel.VisitorID = System.Int32.Parse(iDataReader["VisitorID"].ToString());
            Visitor2KalaModel.KalaID = System.Int32.Parse(iDataReader["KalaID"].ToString());
            return Visitor2KalaModel;
        }

        /// <summary>
        /// The connection is closed after insert unless it belongs to a transaction.
        /// </summary>
        public static Guid Insert(Guid GvisitorID, Guid GkalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "usp_Visitor2KalaInsert";
            sqlcmd.CommandType = CommandType.StoredProcedure;
            sqlcmd.Parameters.AddWithValue("@GVisitorID", GvisitorID);
            sqlcmd.Parameters.AddWithValue("@GKalaID", GkalaID);
            // The scalar is used without a null check. A procedure returning no row throws
            // NullReferenceException, while a NULL value gives an empty string and a
            // FormatException instead.
            Guid Guid = new Guid(sqlcmd.ExecuteScalar().ToString());
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return Guid;
        }

        public static List<Visitor2KalaModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlcmd.CommandText = "usp_Visitor2KalaSelectAll";
            sqlcmd.CommandType = CommandType.StoredProcedure;

            List<Visitor2KalaModel> allLoan = new List<Visitor2KalaModel>();

            // Uses the integer-ID mapper, so the Guid and tblKala fields of each returned model
            // are never assigned.
            IDataReader iDataReader = sqlcmd.ExecuteReader();
            while (iDataReader.Read())
                allLoan.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return allLoan;
        }

        /// <summary>
        /// Deletes every product link for the visitor; the connection is closed afterwards unless it
        /// belongs to a transaction.
        /// </summary>
        public static void DeleteByVisitorID(Guid gVisitorID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // DELETE without FROM is valid T-SQL. CommandType stays at its default Text, and a
            // visitor with no links simply deletes nothing.
            sqlcmd.CommandText = "DELETE Visitor2Kala WHERE GVisitorID = @GVisitorID";
            sqlcmd.Parameters.AddWithValue("@GVisitorID", gVisitorID);

            sqlcmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
        }

        public static List<Visitor2KalaModel> SelectByVizitorID(Guid gVisitorID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The LEFT OUTER JOIN keeps links whose GKalaID has no tblKala row. Their KalaNo,
            // KalaName and vahed1 come back as NULL and reach the model as empty strings, while
            // GKalaID still comes from Visitor2Kala itself.
            sqlcmd.CommandText = @"SELECT dbo.Visitor2Kala.GVisitor2KalaID, dbo.Visitor2Kala.GVisitorID, dbo.Visitor2Kala.GKalaID, dbo.tblKala.KalaNo, dbo.tblKala.KalaName, dbo.tblKala.vahed1
                                                            FROM dbo.Visitor2Kala LEFT OUTER JOIN dbo.tblKala ON dbo.Visitor2Kala.GKalaID = dbo.tblKala.GKalaID where GVisitorID = @GVisitorID";
            sqlcmd.Parameters.AddWithValue("@GVisitorID", gVisitorID);

            List<Visitor2KalaModel> allLoan = new List<Visitor2KalaModel>();

            IDataReader iDataReader = sqlcmd.ExecuteReader();
            while (iDataReader.Read())
                allLoan.Add(ConvertDataRowToObjectFull(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return allLoan;
        }

        /// <summary>
        /// Reads the three Guid columns without DBNull checks, so each must be non-null. The query
        /// selects vahed1 while this reads Vahed1, and the lookup still succeeds because the
        /// SqlDataReader indexer falls back to a case-insensitive name match.
        /// </summary>
        private static Visitor2KalaModel ConvertDataRowToObjectFull(IDataReader iDataReader)
        {
            Visitor2KalaModel model = new Visitor2KalaModel();
            model.GVisitor2KalaID = new Guid(iDataReader["GVisitor2KalaID"].ToString());
            model.GVisitorID = new Guid(iDataReader["GVisitorID"].ToString());
            model.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            model.Vahed1 = iDataReader["Vahed1"].ToString();
            model.KalaName = iDataReader["KalaName"].ToString();
            model.KalaNo = iDataReader["KalaNo"].ToString();
            return model;
        }

        #endregion

    }
}
