/*
 * Maintains UserToBabat link rows, each pairing a GBabatID with a GuCode, through stored
 * procedures and one inline delete. Every method passes an empty database name to
 * ConfigureCommand, runs the command, and then gives the command's connection and the caller's
 * transaction to CloseConnection. SelectAll maps reader rows into UserToBabatModel objects,
 * including the uName and uTitle columns, while SelectAllByDataSet returns the procedure's raw
 * result.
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
    public sealed class UserToBabatDAL
    {

        #region Constructors

        private UserToBabatDAL() { }

        #endregion

        #region Data Access Methods

        /// <summary>
        /// GUserToBabatID and GBabatID are skipped when they hold DBNull, but GuCode has no check.
        /// A NULL there turns into an empty string and the Guid constructor throws FormatException,
        /// so the procedure must return GuCode non-null.
        /// </summary>
        private static UserToBabatModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            UserToBabatModel userToBabatModel = new UserToBabatModel();

            if (!(iDataReader["GUserToBabatID"] == DBNull.Value))
                userToBabatModel.GUserToBabatID = new Guid(iDataReader["GUserToBabatID"].ToString());

            if (!(iDataReader["GBabatID"] == DBNull.Value))
                userToBabatModel.GBabatID = new Guid(iDataReader["GBabatID"].ToString());

            userToBabatModel.GuCode = new Guid(iDataReader["GuCode"].ToString());

            userToBabatModel.uName = iDataReader["uName"].ToString();
            userToBabatModel.uTitle = iDataReader["uTitle"].ToString();

            return userToBabatModel;
        }


        /// <summary>
        /// Sends both Guids unchanged, Guid.Empty included, and returns the new link's Guid from
        /// the scalar result. A no-row or NULL result makes the Guid constructor throw
        /// FormatException.
        /// </summary>
        public static Guid Insert(UserToBabatModel UserToBabat, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            sqlcmd.CommandText = "usp_UserToBabatInsert";
            sqlcmd.CommandType = CommandType.StoredProcedure;


            sqlcmd.Parameters.AddWithValue("@GBabatID", UserToBabat.GBabatID);

            sqlcmd.Parameters.AddWithValue("@GuCode", UserToBabat.GuCode);



            Guid InsertedGuid = new Guid(Convert.ToString(sqlcmd.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);

            return InsertedGuid;



        }

        /// <summary>
        /// Returns the links of one GBabatID as models, or an empty list when there are none.
        /// </summary>
        public static List<UserToBabatModel> SelectAll(Guid GBabatID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            sqlcmd.CommandText = "usp_UserToBabatSelectAll";
            sqlcmd.CommandType = CommandType.StoredProcedure;

            sqlcmd.Parameters.AddWithValue("@GBabatID", GBabatID);

            IDataReader iDataReader = sqlcmd.ExecuteReader();
            List<UserToBabatModel> userToBabatModels = new List<UserToBabatModel>();

            while (iDataReader.Read())
                userToBabatModels.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return userToBabatModels;

        }


        public static DataSet SelectAllByDataSet(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            sqlcmd.CommandText = "usp_UserToBabatSelectAll";
            sqlcmd.CommandType = CommandType.StoredProcedure;

            DataSet ds = DorsanexConnectionManager.ExecuteDataset(sqlcmd);
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
            return ds;
        }

        /// <summary>
        /// Removes every link of one GBabatID with inline SQL. CommandType stays at its default
        /// Text, which a plain statement requires.
        /// </summary>
        public static void DeleteByGBabatId(Guid GBabatId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            sqlcmd.CommandText = "DELETE FROM UserToBabat WHERE GBabatId = @GBabatId";
            sqlcmd.Parameters.AddWithValue("@GBabatId", GBabatId);
            sqlcmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);
        }

        /// <summary>
        /// Removes a single link identified by GUserToBabatID, whereas DeleteByGBabatId clears all
        /// links of a GBabatID at once.
        /// </summary>
        public static void Delete(Guid gUserToBabatID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand sqlcmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, "");
            sqlcmd.CommandText = "usp_UserToBabatDelete";
            sqlcmd.CommandType = CommandType.StoredProcedure;
            sqlcmd.Parameters.AddWithValue("@GUserToBabatID", gUserToBabatID);

            sqlcmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlcmd.Connection, sqlTran);


        }

        #endregion
        
    }
}
