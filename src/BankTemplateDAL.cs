/*
 * Stores and reads bank templates (name, active flag and BtDefualt flag) through the
 * usp_BankTemplate stored procedures. Each method builds its command with
 * DpaConnectionManager.ConfigureCommand from the optional connection and transaction, runs it,
 * then passes cmd.Connection and the transaction to CloseConnection. Select and SelectAll map rows
 * into BankTemplateModel through ConvertDataRowToObject. SelectAllByDataSet runs the same list
 * procedure but returns the DataSet from DpaConnectionManager.ExecuteDataset instead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace CaldaNia
{
    public sealed class BankTemplateDAL
    {
        private BankTemplateDAL()
        {
        }

        /// <summary>
        /// BankTemplateId, Active and BtDefualt are set only when not DBNull and otherwise keep the
        /// model's defaults; a DBNull BtName becomes an empty string. The flags are parsed from
        /// text, so bool columns giving "True" or "False" parse.
        /// </summary>
        private static JalnovoAccModel.BankTemplateModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            JalnovoAccModel.BankTemplateModel BankTemplate = new JalnovoAccModel.BankTemplateModel();
            if (iDataReader["BankTemplateId"] != DBNull.Value) BankTemplate.BankTemplateId = new Guid(iDataReader["BankTemplateId"].ToString());

            BankTemplate.BtName = iDataReader["BtName"].ToString();
            if (iDataReader["Active"] != DBNull.Value) BankTemplate.Active = bool.Parse(iDataReader["Active"].ToString());
            if (iDataReader["BtDefualt"] != DBNull.Value) BankTemplate.BtDefualt = bool.Parse(iDataReader["BtDefualt"].ToString());

            return BankTemplate;
        }

        /// <summary>
        /// The id is not sent; the new id comes back as the scalar result. A missing result becomes
        /// an empty string, and the Guid constructor throws FormatException.
        /// </summary>
        public static Guid Insert(JalnovoAccModel.BankTemplateModel BankTemplate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_BankTemplateInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            // A null name is sent as an empty string rather than as null.
            if (BankTemplate.BtName == null)
                cmd.Parameters.AddWithValue("@BtName", "");
            else
                cmd.Parameters.AddWithValue("@BtName", BankTemplate.BtName);

            cmd.Parameters.AddWithValue("@Active", BankTemplate.Active);
            cmd.Parameters.AddWithValue("@BtDefualt", BankTemplate.BtDefualt);

            Guid GId = new Guid(Convert.ToString(cmd.ExecuteScalar()));
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return GId;
        }

        /// <summary>
        /// Returns null when the procedure yields no row; only the first row is mapped.
        /// </summary>
        public static JalnovoAccModel.BankTemplateModel Select(Guid bankTemplateId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_BankTemplateSelect";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@BankTemplateId", bankTemplateId);
            IDataReader iDataReader = cmd.ExecuteReader();
            JalnovoAccModel.BankTemplateModel BankTemplate = null;
            if (iDataReader.Read())
                BankTemplate = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return BankTemplate;
        }

        /// <summary>
        /// Returns an empty list, not null, when the procedure yields no rows.
        /// </summary>
        public static List<JalnovoAccModel.BankTemplateModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_BankTemplateSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;
            List<JalnovoAccModel.BankTemplateModel> BankTemplateList = new List<JalnovoAccModel.BankTemplateModel>();
            IDataReader iDataReader = cmd.ExecuteReader();
            while (iDataReader.Read())
                BankTemplateList.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return BankTemplateList;
        }

        /// <summary>
        /// Runs the same procedure as SelectAll but skips mapping, so callers get the raw columns
        /// in a DataSet.
        /// </summary>
        public static DataSet SelectAllByDataSet(SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_BankTemplateSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;
            DataSet ds = DpaConnectionManager.ExecuteDataset(cmd);
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return ds;
        }

        public static void Update(JalnovoAccModel.BankTemplateModel BankTemplate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_BankTemplateUpdate";
            cmd.CommandType = CommandType.StoredProcedure;

            // Guid.Empty is sent as DBNull rather than as a Guid value.
            if (BankTemplate.BankTemplateId == Guid.Empty)
                cmd.Parameters.AddWithValue("@BankTemplateId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@BankTemplateId", BankTemplate.BankTemplateId);

            // As in Insert, a null name is sent as an empty string.
            if (BankTemplate.BtName == null)
                cmd.Parameters.AddWithValue("@BtName", "");
            else
                cmd.Parameters.AddWithValue("@BtName", BankTemplate.BtName);

            cmd.Parameters.AddWithValue("@Active", BankTemplate.Active);
            cmd.Parameters.AddWithValue("@BtDefualt", BankTemplate.BtDefualt);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// The id is passed unchanged, even Guid.Empty, unlike Update, which turns Guid.Empty into
        /// DBNull.
        /// </summary>
        public static void Delete(Guid bankTemplateId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null)
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran);
            cmd.CommandText = "usp_BankTemplateDelete";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@BankTemplateId", bankTemplateId);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
    }
}
