/*
 * Builds trial-balance style rows by running one of six stored procedures and turning each result
 * row into a MorrorModel. Every public method follows the same path:
 * DpaConnectionManager.ConfigureCommand supplies a command on the caller's connection and
 * transaction (or on one it sets up itself), the method adds the period, year and filter
 * parameters, then reads the rows one at a time. Each row passes through
 * ConvertDataRowToObject_Moroor, which may return null to drop it. The reader is closed, the
 * connection goes to DpaConnectionManager.CloseConnection, and the list is returned.
 */
using JalnovoAccModel;
using DPA.CommonLibrary;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Windows.Forms;

namespace CaldaNia
{
    public partial class SanadData
    {
        #region ReadTotal
        /// <summary>
        /// Maps the current reader row to a MorrorModel and works out its closing balances, or
        /// returns null when ShowZero is false and the base remainders are both zero. The caller
        /// must already have advanced the reader with Read.
        /// </summary>
        private static MorrorModel ConvertDataRowToObject_Moroor(IDataReader dr, bool FirstPrice, bool ShowZero)
        {
            MorrorModel MorrorModel = new MorrorModel();
            // The GAccId column is read as text and parsed, so a value that is not in Guid format
            // throws here.
            MorrorModel.GAccId = new Guid(dr["GAccId"].ToString());
            MorrorModel.AccCode = dr["AccCode"].ToString();
            MorrorModel.AccName = dr["AccName"].ToString();
            // When FirstPrice is false, the four Before columns are not read at all and count as
            // zero, so the remainders cover only the period sums.
            if (FirstPrice == false)
            {
                MorrorModel.CreditBefore = 0;
                MorrorModel.CreditBefore_Arzi = 0;
                MorrorModel.DebitBefore = 0;
                MorrorModel.DebitBefore_Arzi = 0;

            }
            else
            {
                // decimal.Parse works on the column's string form, so a DBNull in any of these
                // columns throws a FormatException rather than being taken as zero.
                MorrorModel.CreditBefore = decimal.Parse(dr["CreditBefore"].ToString());
                MorrorModel.DebitBefore = decimal.Parse(dr["DebitBefore"].ToString());
                MorrorModel.CreditBefore_Arzi = decimal.Parse(dr["CreditBefore_Arzi"].ToString());
                MorrorModel.DebitBefore_Arzi = decimal.Parse(dr["DebitBefore_Arzi"].ToString());
            }
            // The _Arzi sums come from columns named SumDebit_Arzi and SumCredit_Arzi but go into
            // Debit_Arzi and Credit_Arzi, and the second remainder calculation below uses these
            // fields.
            MorrorModel.SumCredit = decimal.Parse(dr["SumCredit"].ToString());
            MorrorModel.SumDebit = decimal.Parse(dr["SumDebit"].ToString());
            MorrorModel.Debit_Arzi = decimal.Parse(dr["SumDebit_Arzi"].ToString());
            MorrorModel.Credit_Arzi = decimal.Parse(dr["SumCredit_Arzi"].ToString());
            // Net balance is debits minus credits, with the Before amounts included. A positive
            // net sets only Debitrem. Otherwise only Creditrem is set, to the negated net. For
            // example, SumDebit 500, DebitBefore 100, CreditBefore 0 and SumCredit 700 give a net
            // of -100, so Creditrem becomes 100 and Debitrem is left untouched. A net of exactly 0
            // takes the else branch and sets Creditrem to 0.
            if ((MorrorModel.SumDebit + MorrorModel.DebitBefore - MorrorModel.CreditBefore - MorrorModel.SumCredit) > 0)
                MorrorModel.Debitrem = (MorrorModel.SumDebit + MorrorModel.DebitBefore - MorrorModel.CreditBefore - MorrorModel.SumCredit);
            else
                MorrorModel.Creditrem = (MorrorModel.CreditBefore + MorrorModel.SumCredit - MorrorModel.SumDebit - MorrorModel.DebitBefore);
            // Same split as above, applied to the _Arzi amounts independently, so a row can end on
            // the debit side in one set of figures and on the credit side in the other.
            if ((MorrorModel.Debit_Arzi + MorrorModel.DebitBefore_Arzi - MorrorModel.CreditBefore_Arzi - MorrorModel.Credit_Arzi) > 0)
                MorrorModel.Debitrem_Arzi = (MorrorModel.Debit_Arzi + MorrorModel.DebitBefore_Arzi - MorrorModel.CreditBefore_Arzi - MorrorModel.Credit_Arzi);
            else
                MorrorModel.Creditrem_Arzi = (MorrorModel.CreditBefore_Arzi + MorrorModel.Credit_Arzi - MorrorModel.Debit_Arzi - MorrorModel.DebitBefore_Arzi);
            // The zero filter looks only at Debitrem and Creditrem. A row with a zero base balance
            // is dropped even if its _Arzi remainders are not zero.
            if (ShowZero == false && MorrorModel.Debitrem == 0 && MorrorModel.Creditrem == 0)
                return null;

            return MorrorModel;
        }
        /// <summary>
        /// Runs usp_MoroorArziReport for the given level, year and date range and returns the
        /// non-null converted rows. FirstPrice and ShowZero are not sent to the procedure; they
        /// only steer the conversion of each row.
        /// </summary>
        public static List<MorrorModel> SelectArziMoroor(int levelCode, int FinancialYear, string FDate, string TDate, Guid GuCode, bool IsERP, Guid GFirstSanadID, int LenCode, bool FirstPrice, bool ShowZero, bool CloseTempSanad = true, bool CloseYearSanad = true, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // ConfigureCommand receives the optional connection, transaction and database name. It
            // is the only place the command's connection is chosen.
            var sqlCom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCom.CommandText = "[dbo].[usp_MoroorArziReport]";

            sqlCom.CommandType = CommandType.StoredProcedure;
            sqlCom.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlCom.Parameters.AddWithValue("@levelCode", levelCode);
            sqlCom.Parameters.AddWithValue("@FDate", FDate);
            sqlCom.Parameters.AddWithValue("@TDate", TDate);
            sqlCom.Parameters.AddWithValue("@GuCode", GuCode);
            sqlCom.Parameters.AddWithValue("@IsERP", IsERP);
            sqlCom.Parameters.AddWithValue("@GFirstSanadID", GFirstSanadID);
            sqlCom.Parameters.AddWithValue("@CloseTempSanad", CloseTempSanad);
            sqlCom.Parameters.AddWithValue("@CloseYearSanad", CloseYearSanad);
            sqlCom.Parameters.AddWithValue("@LenCode", LenCode);
            // The reader stays open for the whole loop, so the command's connection is busy until
            // dr.Close below.
            IDataReader dr = sqlCom.ExecuteReader();
            List<MorrorModel> MorrorModelList = new List<MorrorModel>();
            while (dr.Read())
            {
                // The null check after the conversion is what applies the ShowZero filter. Without
                // it, dropped rows would enter the list as null entries.
                MorrorModel MorrorModel = ConvertDataRowToObject_Moroor(dr, FirstPrice, ShowZero);
                if (MorrorModel != null)
                MorrorModelList.Add(MorrorModel);
                   
            }
            // The reader is closed before the connection is passed to CloseConnection, and the
            // caller's transaction is passed along unchanged.
            dr.Close();
            DpaConnectionManager.CloseConnection(sqlCom.Connection, sqlTran);
            return MorrorModelList;
        }
        /// <summary>
        /// Same flow as SelectArziMoroor but calls usp_MoroorTafzilReport, with an extra GDetailId
        /// filter.
        /// </summary>
        public static List<MorrorModel> SelectTafzilMoroor(int levelCode, int FinancialYear, string FDate, string TDate, Guid GuCode, bool IsERP, Guid GFirstSanadID, int LenCode, bool FirstPrice, bool ShowZero, Guid GDetailId, bool CloseTempSanad = true, bool CloseYearSanad = true, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlCom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCom.CommandText = "[dbo].[usp_MoroorTafzilReport]";

            sqlCom.CommandType = CommandType.StoredProcedure;
            sqlCom.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlCom.Parameters.AddWithValue("@levelCode", levelCode);
            sqlCom.Parameters.AddWithValue("@FDate", FDate);
            sqlCom.Parameters.AddWithValue("@TDate", TDate);
            sqlCom.Parameters.AddWithValue("@GuCode", GuCode);
            sqlCom.Parameters.AddWithValue("@IsERP", IsERP);
            sqlCom.Parameters.AddWithValue("@GFirstSanadID", GFirstSanadID);
            sqlCom.Parameters.AddWithValue("@CloseTempSanad", CloseTempSanad);
            sqlCom.Parameters.AddWithValue("@CloseYearSanad", CloseYearSanad);
            sqlCom.Parameters.AddWithValue("@LenCode", LenCode);
            // An empty Guid is sent as DBNull rather than as the all-zero Guid, so the procedure
            // receives NULL for an unset GDetailId.
            if (GDetailId == default(Guid))
                sqlCom.Parameters.AddWithValue("@GDetailId", DBNull.Value);
            else
                sqlCom.Parameters.AddWithValue("@GDetailId", GDetailId);
            IDataReader dr = sqlCom.ExecuteReader();
            List<MorrorModel> MorrorModelList = new List<MorrorModel>();
            while (dr.Read())
            {
                MorrorModel MorrorModel = ConvertDataRowToObject_Moroor(dr, FirstPrice, ShowZero);
                if( MorrorModel != null)
                MorrorModelList.Add(MorrorModel);
            }
            dr.Close();
            DpaConnectionManager.CloseConnection(sqlCom.Connection, sqlTran);
            return MorrorModelList;
        }
        /// <summary>
        /// Same flow against usp_MoroorAccReport, with an extra GParentId filter that is optional
        /// in the same way as GDetailId.
        /// </summary>
        public static List<MorrorModel> SelectAccMoroor(int levelCode, int FinancialYear, string FDate, string TDate, Guid GuCode, bool IsERP, Guid GFirstSanadID, int LenCode, bool FirstPrice, bool ShowZero, Guid GParentId, bool CloseTempSanad = true, bool CloseYearSanad = true, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlCom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCom.CommandText = "[dbo].[usp_MoroorAccReport]";

            sqlCom.CommandType = CommandType.StoredProcedure;
            sqlCom.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlCom.Parameters.AddWithValue("@levelCode", levelCode);
            sqlCom.Parameters.AddWithValue("@FDate", FDate);
            sqlCom.Parameters.AddWithValue("@TDate", TDate);
            sqlCom.Parameters.AddWithValue("@GuCode", GuCode);
            sqlCom.Parameters.AddWithValue("@IsERP", IsERP);
            sqlCom.Parameters.AddWithValue("@GFirstSanadID", GFirstSanadID);
            sqlCom.Parameters.AddWithValue("@CloseTempSanad", CloseTempSanad);
            sqlCom.Parameters.AddWithValue("@CloseYearSanad", CloseYearSanad);
            sqlCom.Parameters.AddWithValue("@LenCode", LenCode);
            // The default Guid becomes DBNull here too, so callers pass Guid.Empty to leave out
            // the parent filter.
            if (GParentId == default(Guid))
                sqlCom.Parameters.AddWithValue("@GParentId", DBNull.Value);
            else
                sqlCom.Parameters.AddWithValue("@GParentId", GParentId);

            IDataReader dr = sqlCom.ExecuteReader();
            List<MorrorModel> MorrorModelList = new List<MorrorModel>();
            while (dr.Read())
            {
                MorrorModel MorrorModel = ConvertDataRowToObject_Moroor(dr, FirstPrice, ShowZero);
                if (MorrorModel != null)
                MorrorModelList.Add(MorrorModel);

            }
            dr.Close();
            DpaConnectionManager.CloseConnection(sqlCom.Connection, sqlTran);
            return MorrorModelList;
        }
        /// <summary>
        /// Calls usp_MoroorRizArz for a single account, given by GAccId and MainLevelCode, over the
        /// date range. Each row is converted and filtered just as in the report methods above.
        /// </summary>
        public static List<MorrorModel> SelectMoroorArziRiz(int levelCode, int MainLevelCode, Guid GAccId, int FinancialYear, string FDate, string TDate, Guid GuCode, bool IsERP, Guid GFirstSanadID, int LenCode, bool FirstPrice, bool ShowZero, bool CloseTempSanad = true, bool CloseYearSanad = true, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlCom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCom.CommandText = "[dbo].[usp_MoroorRizArz]";

            sqlCom.CommandType = CommandType.StoredProcedure;
            sqlCom.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // GAccId is always sent as a value, with no DBNull mapping, so Guid.Empty goes to the
            // procedure as an ordinary Guid.
            sqlCom.Parameters.AddWithValue("@GAccId", GAccId);
            sqlCom.Parameters.AddWithValue("@MainLevelCode", MainLevelCode);
            sqlCom.Parameters.AddWithValue("@FDate", FDate);
            sqlCom.Parameters.AddWithValue("@TDate", TDate);
            sqlCom.Parameters.AddWithValue("@GuCode", GuCode);
            sqlCom.Parameters.AddWithValue("@IsERP", IsERP);
            sqlCom.Parameters.AddWithValue("@GFirstSanadID", GFirstSanadID);
            sqlCom.Parameters.AddWithValue("@CloseTempSanad", CloseTempSanad);
            sqlCom.Parameters.AddWithValue("@CloseYearSanad", CloseYearSanad);
            IDataReader dr = sqlCom.ExecuteReader();
            List<MorrorModel> MorrorModelList = new List<MorrorModel>();
            while (dr.Read())
            {
                MorrorModel MorrorModel = ConvertDataRowToObject_Moroor(dr, FirstPrice, ShowZero);
                if (MorrorModel != null)
                MorrorModelList.Add(MorrorModel);

            }
            dr.Close();
            DpaConnectionManager.CloseConnection(sqlCom.Connection, sqlTran);
            return MorrorModelList;
        }
        /// <summary>
        /// Calls usp_MoroorRizTafzil for one account. Unlike SelectMoroorArziRiz, it also sends
        /// levelCode alongside MainLevelCode.
        /// </summary>
        public static List<MorrorModel> SelectMoroorTafzilRiz(int levelCode, int MainLevelCode, Guid GAccId, int FinancialYear, string FDate, string TDate, Guid GuCode, bool IsERP, Guid GFirstSanadID, int LenCode, bool FirstPrice, bool ShowZero, bool CloseTempSanad = true, bool CloseYearSanad = true, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlCom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCom.CommandText = "[dbo].[usp_MoroorRizTafzil]";

            sqlCom.CommandType = CommandType.StoredProcedure;
            sqlCom.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlCom.Parameters.AddWithValue("@GAccId", GAccId);
            sqlCom.Parameters.AddWithValue("@MainLevelCode", MainLevelCode);
            sqlCom.Parameters.AddWithValue("@levelCode", levelCode);
            sqlCom.Parameters.AddWithValue("@FDate", FDate);
            sqlCom.Parameters.AddWithValue("@TDate", TDate);
            sqlCom.Parameters.AddWithValue("@GuCode", GuCode);
            sqlCom.Parameters.AddWithValue("@IsERP", IsERP);
            sqlCom.Parameters.AddWithValue("@GFirstSanadID", GFirstSanadID);
            sqlCom.Parameters.AddWithValue("@CloseTempSanad", CloseTempSanad);
            sqlCom.Parameters.AddWithValue("@CloseYearSanad", CloseYearSanad);
            IDataReader dr = sqlCom.ExecuteReader();
            List<MorrorModel> MorrorModelList = new List<MorrorModel>();
            while (dr.Read())
            {
                MorrorModel MorrorModel = ConvertDataRowToObject_Moroor(dr, FirstPrice, ShowZero);
                if (MorrorModel != null)
                MorrorModelList.Add(MorrorModel);

            }
            dr.Close();
            DpaConnectionManager.CloseConnection(sqlCom.Connection, sqlTran);
            return MorrorModelList;
        }
        /// <summary>
        /// Calls usp_MoroorRizAcc for one account. This is the only method of the six with no
        /// levelCode argument; it sends MainLevelCode and LenCode instead.
        /// </summary>
        public static List<MorrorModel> SelectMoroorAccRiz(int MainLevelCode, Guid GAccId,int FinancialYear,string FDate, string TDate, Guid GuCode, bool IsERP, Guid GFirstSanadID, int LenCode, bool FirstPrice, bool ShowZero, bool CloseTempSanad = true, bool CloseYearSanad = true, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            var sqlCom = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCom.CommandText = "[dbo].[usp_MoroorRizAcc]";

            sqlCom.CommandType = CommandType.StoredProcedure;
            sqlCom.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            sqlCom.Parameters.AddWithValue("@GAccId", GAccId);
            sqlCom.Parameters.AddWithValue("@MainLevelCode", MainLevelCode);
            sqlCom.Parameters.AddWithValue("@FDate", FDate);
            sqlCom.Parameters.AddWithValue("@TDate", TDate);
            sqlCom.Parameters.AddWithValue("@GuCode", GuCode);
            sqlCom.Parameters.AddWithValue("@IsERP", IsERP);
            sqlCom.Parameters.AddWithValue("@GFirstSanadID", GFirstSanadID);
            sqlCom.Parameters.AddWithValue("@CloseTempSanad", CloseTempSanad);
            sqlCom.Parameters.AddWithValue("@CloseYearSanad", CloseYearSanad);
            sqlCom.Parameters.AddWithValue("@LenCode", LenCode);
            IDataReader dr = sqlCom.ExecuteReader();
            List<MorrorModel> MorrorModelList = new List<MorrorModel>();
            while (dr.Read())
            {
                MorrorModel MorrorModel = ConvertDataRowToObject_Moroor(dr, FirstPrice, ShowZero);
                if (MorrorModel != null)
                MorrorModelList.Add(MorrorModel);
            }
            // The cleanup order is the same as in the other methods: the reader is closed first,
            // then the connection is handed back with the transaction.
            dr.Close();
            DpaConnectionManager.CloseConnection(sqlCom.Connection, sqlTran);
            return MorrorModelList;
        }
        #endregion
    }
}
