/*
 * Reads company rows and one company's fiscal-year rows from SQL Server into model lists. Each
 * method builds its own connection from the given connection string and opens it. It then walks a
 * data reader, mapping one model per row, and closes the connection before returning the list. The
 * two methods share no state.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoAccModel;

namespace CaldaNia
{
    public sealed class TransferSanadDAL
    {
        public static List<CompanyModel> SelectCompany(string sqlconectionString, int CompanyID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlConnection connection = new SqlConnection(sqlconectionString);
            SqlCommand command = new SqlCommand("SELECT * FROM Company" , connection);
            if (connection.State != System.Data.ConnectionState.Open)
                connection.Open();

            IDataReader iDataReader = command.ExecuteReader();
            List<CompanyModel> CompanyCollection = new List<CompanyModel>();

            while (iDataReader.Read())
            {
                CompanyModel CompanyModel = new CompanyModel();
                // int.Parse runs on the column's text, so a NULL value (which becomes an empty
                // string) throws FormatException; string columns such as CompName instead map NULL
                // to an empty string.
                CompanyModel.CompanyID = int.Parse(iDataReader["CompanyID"].ToString());
                CompanyModel.CompName = iDataReader["CompName"].ToString();
                CompanyModel.CompStaf = iDataReader["CompStaf"].ToString();

                CompanyCollection.Add(CompanyModel);
            }
            connection.Close();
            return CompanyCollection;
        }

        public static List<YearModel> SelectYear(int CompanyID, string sqlconectionString)
        {
            SqlConnection connection = new SqlConnection(sqlconectionString);
            SqlCommand command = new SqlCommand("SELECT * FROM Years WHERE CompanyID = @CompanyID", connection);
            // The ID is bound as a parameter, so only that company's years come back; an ID with
            // no Years rows gives an empty list.
            command.Parameters.AddWithValue("@CompanyID", CompanyID);
            if (connection.State != System.Data.ConnectionState.Open)
                connection.Open();

            IDataReader iDataReader = command.ExecuteReader();
            List<YearModel> YearCollection = new List<YearModel>();

            while (iDataReader.Read())
            {
                YearModel YearModel = new YearModel();
                YearModel.CompanyID = int.Parse(iDataReader["CompanyID"].ToString());
                YearModel.yYear = int.Parse(iDataReader["yYear"].ToString());
                YearModel.DBName = iDataReader["DBName"].ToString();
                // FromDate and ToDate keep the column values' text as returned by ToString and are
                // not parsed into dates.
                YearModel.FromDate = iDataReader["FromDate"].ToString();
                YearModel.ToDate = iDataReader["ToDate"].ToString();
                YearCollection.Add(YearModel);
            }
            connection.Close();
            return YearCollection;
        }
    }
}
