/*
 * Keeps links between visitors and routes in the VizitorToRoute table with inline SQL: it adds one
 * link, lists a visitor's links and deletes all of a visitor's links. Each method builds its
 * command with DpaConnectionManager.ConfigureCommand and passes the connection and transaction to
 * DpaConnectionManager.CloseConnection once its statement has run.
 */
using JalnovoAccModel;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace CaldaNia
{
    public sealed class VizitorToRouteDAL
    {
        private VizitorToRouteDAL()
        {
        }
        /// <summary>
        /// Rebuilds each Guid from the column's string form, so a NULL in any of the three columns
        /// makes the Guid constructor throw FormatException.
        /// </summary>
        private static VizitorToRouteModel ConvertDataRowToObject(System.Data.IDataReader iDataReader)
        {
            VizitorToRouteModel VizitorToRouteModel = new VizitorToRouteModel();
            VizitorToRouteModel.GVizitorToRouteID = new Guid(iDataReader["GVizitorToRouteID"].ToString());
            VizitorToRouteModel.GRouteID = new Guid(iDataReader["GRouteID"].ToString());
            VizitorToRouteModel.GVisitorID = new Guid(iDataReader["GVisitorID"].ToString());
            return VizitorToRouteModel;
        }

        public static Guid Insert(Guid GrouteID, Guid GvisitorID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {

            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // CommandType is left at its default, Text, so this SQL string is run as written with
            // its two parameters.
            sqlCommand.CommandText = "INSERT INTO VizitorToRoute (GRouteID, GVisitorID) OUTPUT INSERTED.GVizitorToRouteID VALUES (@GRouteID, @GVisitorID)";

            // Input Parameters
            sqlCommand.Parameters.AddWithValue("@GRouteID", GrouteID);
            sqlCommand.Parameters.AddWithValue("@GVisitorID", GvisitorID);

            // The table itself assigns GVizitorToRouteID; the OUTPUT clause of this statement reads
            // it back.
            Guid gVizitorToRouteID = new Guid(sqlCommand.ExecuteScalar().ToString());
            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            // Callers receive the id of the inserted row.
            return gVizitorToRouteID;
        }
        public static List<VizitorToRouteModel> SelectByVizitorID(Guid GVisitorID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // ConvertDataRowToObject reads columns by name, so the order of columns from SELECT *
            // does not matter, and any extra columns are ignored.
            sqlCommand.CommandText = "SELECT * FROM VizitorToRoute WHERE GVisitorID = @GVisitorID";
            sqlCommand.Parameters.AddWithValue("@GVisitorID", GVisitorID);
            List<VizitorToRouteModel> VizitorToRouteModelList = new List<VizitorToRouteModel>();
            System.Data.IDataReader materiaList = sqlCommand.ExecuteReader();
            while (materiaList.Read())
                VizitorToRouteModelList.Add(ConvertDataRowToObject(materiaList));
            // The reader is closed before CloseConnection is called, because the connection stays
            // in use while a reader is open on it.
            materiaList.Close();
            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
            return VizitorToRouteModelList;
        }
        public static void DeleteByVisitorID(Guid gVisitorID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Removes every link for the visitor in one statement. A visitor with no links affects
            // zero rows and raises no error.
            sqlCommand.CommandText = "DELETE FROM VizitorToRoute WHERE GVisitorID = @GVisitorID";
            sqlCommand.Parameters.AddWithValue("@GVisitorID", gVisitorID);
            sqlCommand.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(sqlCommand.Connection, sqlTran);
        }
    }
}
