using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using JalnovoAccModel;

namespace CaldaNia
{
    /// <summary>
    ///Represents a class for executing SQL statements
    ///and returning information about database objects.
    /// </summary>


    public sealed class CheckTypeDAL
    {
        /// <summary>
        /// The private constructor keeps the class static in use: every member is called through
        /// the type, never through an instance.
        /// </summary>
        private CheckTypeDAL() { }

        /// <returns>
        /// return one CheckTypeModel it's used internally 
        /// </returns>
        static CheckTypeModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            CheckTypeModel objCheckType = new CheckTypeModel();

            // byte.Parse throws on a DBNull column (it becomes an empty string) and on any value
            // above 255, so the view must supply CheckType and CheckNo as non-null values in the 0
            // to 255 range.
            objCheckType.CheckType = byte.Parse(iDataReader["CheckType"].ToString());
            objCheckType.CheckName = iDataReader["CheckName"].ToString();
            objCheckType.CheckNo = byte.Parse(iDataReader["CheckNo"].ToString());
            objCheckType.Description = iDataReader["Description"].ToString();



            return objCheckType;
        }

        /// <summary>
        /// This function return new GUID from inserted row
        /// </summary>
        public static Guid Insert(string checkName, byte checkNo, string description, Guid gCompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran ,  DatabaseName );

            command.CommandText = "usp_tblCheckTypeInsert";
            command.CommandType = CommandType.StoredProcedure;


            command.Parameters.AddWithValue("@CheckName", checkName);
            command.Parameters.AddWithValue("@CheckNo", checkNo);
            command.Parameters.AddWithValue("@Description", description);
            command.Parameters.AddWithValue("@GCompanyID", gCompanyID);


            // The procedure must return the new key as its first column of its first row; if it
            // returns nothing, ExecuteScalar gives null and ToString throws, and a value that is
            // not GUID text makes the Guid constructor throw.
            Guid GUID= new Guid(command.ExecuteScalar().ToString());

            // The connection is handed back only after the scalar is read; if ExecuteScalar
            // throws, this line is skipped and the connection is left to the caller or to the
            // helper.
            DpaConnectionManager.CloseConnection(command.Connection , sqlTran);


            return GUID;
        }

        /// <summary>
        /// Return model object for given check type
        /// </summary>            
        public static CheckTypeModel Select(byte checkType, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // create a new model object

            CheckTypeModel objCheckType = null;

            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            command.CommandText = "usp_tblCheckTypeSelect";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@CheckType", checkType);


            IDataReader iDataReader = command.ExecuteReader();

            // Only the first row is read, so if the procedure returns more than one row for a
            // check type the rest are ignored; with no row the method returns null rather than
            // throwing.
            if (iDataReader.Read())
                objCheckType = ConvertDataRowToObject(iDataReader);

            // The reader is closed before the connection is handed back, so a shared transaction
            // connection is free for the next command.
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);



            //returns the  object we created earlier
            return objCheckType;


        }
        /// <summary>
        /// Return list of  All Models
        /// </summary>
        public static List<CheckTypeModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // creates a new SQL command that we will use to call stored procedure
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            command.CommandText = "usp_tblCheckTypeSelectAll";
            command.CommandType = CommandType.StoredProcedure;

            // creates a new list of objCheckType model ready to be populated using
            // information from the data reader
            List<CheckTypeModel> objCheckTypeList = new List<CheckTypeModel>();

            // reads the result set
            IDataReader iDataReader = command.ExecuteReader();
            // Each row is converted in turn; one bad value in any row throws and the rows already
            // read are dropped along with the list.
            while (iDataReader.Read())
                objCheckTypeList.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

            // returns the populated  list of model
            return objCheckTypeList;
        }

        /// <summary>
        /// This sub Update existing row
        /// </summary>
        public static void Update(byte checkType, string checkName, byte checkNo, string description, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);


            command.CommandText = "usp_tblCheckTypeUpdate";
            command.CommandType = CommandType.StoredProcedure;

            command.Parameters.AddWithValue("@CheckType", checkType);
            command.Parameters.AddWithValue("@CheckName", checkName);
            command.Parameters.AddWithValue("@CheckNo", checkNo);
            command.Parameters.AddWithValue("@Description", description);

            // The affected row count is discarded, so updating a check type that does not exist
            // completes without any signal.
            command.ExecuteNonQuery();


            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);
        }


        /// <summary>
        /// This Sub makes a delete on a given check type
        /// </summary>
        public static void Delete(byte checkType, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {


            SqlCommand command = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            command.CommandText = "usp_tblCheckTypeDelete";
            command.CommandType = CommandType.StoredProcedure;

            command.Parameters.AddWithValue("@CheckType", checkType);


            // As with Update, a delete of a missing check type is silent because the row count is
            // not checked.
            command.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(command.Connection, sqlTran);

        }
    }
}
