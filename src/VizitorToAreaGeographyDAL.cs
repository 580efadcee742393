/*
 * Reads and writes rows that link a visitor to a geographic area through five stored procedures:
 * insert, select one, select all, update and delete. Each command is built by
 * DpaConnectionManager.ConfigureCommand from the caller's optional connection, transaction and
 * database name. Read results go through ConvertDataRowToObject, which turns each column's text
 * into an int.
 */
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using JalnovoAccModel;

namespace CaldaNia
{
    public sealed class VizitorToAreaGeographyDAL
    {
        private VizitorToAreaGeographyDAL()
        {
        }
        /// <summary>
        /// Parses the string form of each column with int.Parse, so a NULL column throws
        /// FormatException instead of yielding zero. The reader must already be positioned on a
        /// row.
        /// </summary>
        private static VizitorToAreaGeographyModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            VizitorToAreaGeographyModel VizitorToAreaGeographyModel = new VizitorToAreaGeographyModel();
            VizitorToAreaGeographyModel.VizitorToAreaGeographyID = int.Parse(iDataReader["VizitorToAreaGeographyID"].ToString());
            VizitorToAreaGeographyModel.VisitorID = int.Parse(iDataReader["VisitorID"].ToString());
            VizitorToAreaGeographyModel.AreaGeographyID = int.Parse(iDataReader["AreaGeographyID"].ToString());
            return VizitorToAreaGeographyModel;
        }
        /// <summary>
        /// This method inserts into the VizitorToAreaGeography.
        /// </summary>
        public static int Insert(int visitorID, int areaGeographyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = "usp_VizitorToAreaGeographyInsert";
            sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;

            // Input Parameters
            sqlCommand.Parameters.AddWithValue("@VisitorID", visitorID);
            // AddWithValue infers the SQL type from the C# int, so both parameters are sent as
            // Int.
            sqlCommand.Parameters.AddWithValue("@AreaGeographyID", areaGeographyID);


            // ExecuteScalar yields the first column of the first row the procedure returns. If
            // there are no rows it yields null, and Convert.ToInt32 turns null into 0, so the
            // method returns 0 rather than throwing.
            int activationId = System.Convert.ToInt32(sqlCommand.ExecuteScalar());

            return activationId;
        }
        /// <summary>
        /// This method selects a single row from VizitorToAreaGeography.
        /// </summary>
        public static VizitorToAreaGeographyModel Select(int vizitorToAreaGeographyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = "usp_VizitorToAreaGeographySelect";
            sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;

            // Input Parameters
            sqlCommand.Parameters.AddWithValue("@VizitorToAreaGeographyID", vizitorToAreaGeographyID);

            // The if/else is the whole body of the using statement, so the reader is disposed on
            // both returns. Only the first row is mapped, and null means no row came back for that
            // id.
            using (IDataReader materiaList = sqlCommand.ExecuteReader())
            if (materiaList.Read())
                return ConvertDataRowToObject(materiaList);
            else
                return null;
        }
        /// <summary>
        /// This method selects all records in the VizitorToAreaGeography.
        /// </summary>
        public static List<VizitorToAreaGeographyModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCommand.CommandText = "usp_VizitorToAreaGeographySelectAll";
            sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
            List<VizitorToAreaGeographyModel> VizitorToAreaGeographyModeloList = new List<VizitorToAreaGeographyModel>();
            // Each row becomes one model in the order returned, and no rows gives an empty list.
            // Close releases the reader before the list is returned.
            IDataReader materiaList = sqlCommand.ExecuteReader();
            while (materiaList.Read())
                VizitorToAreaGeographyModeloList.Add(ConvertDataRowToObject(materiaList));
            materiaList.Close();
            return VizitorToAreaGeographyModeloList;
        }
        /// <summary>
        /// This method updates into the VizitorToAreaGeography.
        /// </summary>
        public static void Update(int vizitorToAreaGeographyID, int visitorID, int areaGeographyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = "usp_VizitorToAreaGeographyUpdate";
            sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;

            // Input Parameters
            sqlCommand.Parameters.AddWithValue("@VizitorToAreaGeographyID", vizitorToAreaGeographyID);
            sqlCommand.Parameters.AddWithValue("@VisitorID", visitorID);
            sqlCommand.Parameters.AddWithValue("@AreaGeographyID", areaGeographyID);

            // No affected-row count is checked, so updating an id that does not exist passes
            // silently.
            sqlCommand.ExecuteNonQuery();

        }
        /// <summary>
        /// This method deletes specific record from VizitorToAreaGeography.
        /// </summary>
        public static void Delete(int vizitorToAreaGeographyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCommand = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            sqlCommand.CommandText = "usp_VizitorToAreaGeographyDelete";
            sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;

            // Input Parameters
            sqlCommand.Parameters.AddWithValue("@VizitorToAreaGeographyID", vizitorToAreaGeographyID);

            // As with Update, deleting an id that matches nothing raises no error.
            sqlCommand.ExecuteNonQuery();

        }
    }
}
