/*
 * Reads and writes form grid settings in SQL Server across three tables: per-language grid column
 * captions in FormGridProperties, named per-form templates in FormPropertyTemplates, and
 * per-template column layouts in FormGridExProperties, which are read back through
 * View_FormGridExProperties. Each static method gets its SqlCommand from
 * DorsanexConnectionManager.ConfigureCommand using the optional connection, transaction and
 * database name, runs one command or batch, and passes the command's connection and the
 * transaction to CloseConnection before returning. Result rows become models by reading columns by
 * name and parsing their string forms. For templates, InsertNewTemplate creates the header row and
 * Insert_UpdateGridEx adds or changes one column at a time. SelectGridExProperties reads the
 * layout back, UpdateDefualtTemplate and SelectDefualtTemplate set and find the default template,
 * and DeleteTemplate removes a template and its columns.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using ArgessAccModel;

namespace CaldaNia
{
	/// <summary>
	/// The class has no fields, so calls share nothing except what the caller passes as sqlcon,
	/// sqlTran and DatabaseName.
	/// </summary>
	public sealed class FormGridPropertiesDAL
	{



        /// <summary>
        /// Maps the current row of an open reader to a model, so the caller must have called Read
        /// and got true first. Each value goes through ToString before parsing. A NULL in
        /// FormGridPropertiesID, FormControlsPropertiesID or LanguageID becomes an empty string,
        /// and int.Parse then throws FormatException. A NULL ColumnName or ColumnText becomes an
        /// empty string rather than null.
        /// </summary>
        private static FormGridPropertiesModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            FormGridPropertiesModel Model = new FormGridPropertiesModel();
            
            Model.FormGridPropertiesID =int.Parse(iDataReader["FormGridPropertiesID"].ToString());
            Model.FormControlsPropertiesID =int.Parse(iDataReader["FormControlsPropertiesID"].ToString());
            Model.ColumnName =(iDataReader["ColumnName"].ToString());
            Model.ColumnText =(iDataReader["ColumnText"].ToString());
            Model.LanguageID = int.Parse(iDataReader["LanguageID"].ToString());
            return Model;
        }

        /// <summary>
        /// Inserts one header row and takes TemplateID from the model as given, so the caller must
        /// assign the Guid before calling. A null string property leaves its AddWithValue parameter
        /// Value null, and SqlClient reports that as a missing parameter instead of sending NULL.
        /// The column and parameter names use the spelling IsDefualt, which has to match the table.
        /// </summary>
        public static void InsertNewTemplate(FormPropertyTemplatesModel mdl,  SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "INSERT INTO [dbo].[FormPropertyTemplates] ([TemplateID], [TemplateName], [GuCode], [NameSpaceName], [FormName], [IsDefualt])\r\n" +
                "    VALUES (@TemplateID, @TemplateName, @GuCode, @NameSpaceName, @FormName, @IsDefualt)";
            sqlCmd.Parameters.AddWithValue("@TemplateID", mdl.TemplateID);
            sqlCmd.Parameters.AddWithValue("@TemplateName", mdl.TemplateName);
            sqlCmd.Parameters.AddWithValue("@GuCode", mdl.GuCode);
            sqlCmd.Parameters.AddWithValue("@NameSpaceName", mdl.NameSpaceName);
            sqlCmd.Parameters.AddWithValue("@FormName", mdl.FormName);
            sqlCmd.Parameters.AddWithValue("@IsDefualt", mdl.IsDefualt);
            sqlCmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }
        /// <summary>
        /// Returns the value of the first column of the first row produced by
        /// usp_FormGridPropertiesInsert. When the procedure returns no row, Convert.ToInt32(null)
        /// gives 0. Like the other methods, this one calls CloseConnection.
        /// </summary>
        public static int Insert(int formControlsPropertiesID, string columnName, string columnText, int languageID,  SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_FormGridPropertiesInsert";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@FormControlsPropertiesID", formControlsPropertiesID);
		    sqlCmd.Parameters.AddWithValue("@ColumnName", columnName);
		    sqlCmd.Parameters.AddWithValue("@ColumnText", columnText);
		    sqlCmd.Parameters.AddWithValue("@LanguageID", languageID);
            int id = Convert.ToInt32(sqlCmd.ExecuteScalar());
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
			return id;
		}
        public static void DeleteTemplate(FormPropertyTemplatesModel mdl,  SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText =
                @"DELETE FROM FormGridExProperties WHERE TemplateID = @TemplateID
DELETE FROM FormPropertyTemplates WHERE TemplateID = @TemplateID";
            sqlCmd.Parameters.AddWithValue("@TemplateID", mdl.TemplateID);
            sqlCmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }

        /// <summary>
        /// Returns null when usp_FormGridPropertiesSelect yields no row. When it yields several,
        /// only the first is mapped and the reader is closed without reading the rest.
        /// </summary>
        public static FormGridPropertiesModel Select(int formGridPropertiesID,  SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            FormGridPropertiesModel Model = null;
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_FormGridPropertiesSelect";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@FormGridPropertiesID", formGridPropertiesID);
            IDataReader iDataReader = sqlCmd.ExecuteReader();
            // The reader is closed before CloseConnection, so the connection is not handed back
            // while a reader is still open on it.
            if (iDataReader.Read())
                Model  = ConvertDataRowToObject(iDataReader);
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return Model ;
		}


        /// <summary>
        /// Returns an empty list, not null, when the procedure yields no rows. Every row goes
        /// through ConvertDataRowToObject, so one NULL in an int column makes the whole call throw.
        /// </summary>
        public static List<FormGridPropertiesModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_FormGridPropertiesSelectAll";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            List<FormGridPropertiesModel> listModel = new List<FormGridPropertiesModel>();
            IDataReader iDataReader = sqlCmd.ExecuteReader();            
            while (iDataReader.Read())
                listModel.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return listModel;
        }

        /// <summary>
        /// Passes all five values to usp_FormGridPropertiesUpdate and ignores the affected row
        /// count from ExecuteNonQuery, so an id that matches no row does not surface here.
        /// </summary>
        public static void Update(int formGridPropertiesID, int formControlsPropertiesID, string columnName, string columnText, int languageID,  SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_FormGridPropertiesUpdate";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@FormGridPropertiesID", formGridPropertiesID);
		    sqlCmd.Parameters.AddWithValue("@FormControlsPropertiesID", formControlsPropertiesID);
		    sqlCmd.Parameters.AddWithValue("@ColumnName", columnName);
		    sqlCmd.Parameters.AddWithValue("@ColumnText", columnText);
		    sqlCmd.Parameters.AddWithValue("@LanguageID", languageID);
		    sqlCmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }

        /// <summary>
        /// As with Update, the row count is ignored, so deleting an id that does not exist returns
        /// normally.
        /// </summary>
        public static void Delete(int formGridPropertiesID,  SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_FormGridPropertiesDelete";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@FormGridPropertiesID", formGridPropertiesID);
			sqlCmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }
        
        /// <summary>
        /// Uses a direct query instead of a stored procedure. SELECT * works here because
        /// ConvertDataRowToObject reads columns by name, not by position. It returns an empty list
        /// when no row has that FormControlsPropertiesID.
        /// </summary>
        public static List<FormGridPropertiesModel> SelectByFormControlsPropertiesID(int  FormControlsPropertiesID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran,DatabaseName);
            sqlCmd.CommandText = @"SELECT * FROM FormGridProperties WHERE FormControlsPropertiesID = @FormControlsPropertiesID ";
            sqlCmd.Parameters.AddWithValue("@FormControlsPropertiesID", FormControlsPropertiesID);
            List<FormGridPropertiesModel> listModel = new List<FormGridPropertiesModel>();
            IDataReader iDataReader = sqlCmd.ExecuteReader();
            while (iDataReader.Read())
                listModel.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return listModel;
        }

        /// <summary>
        /// Sends every field of GridM, including FormGridPropertiesID, to
        /// usp_FormGridPropertiesInsertUpdate, and returns the first column of the first result row
        /// as an int. No row gives Convert.ToInt32(null), which is 0, while a DBNull value in that
        /// cell makes Convert throw InvalidCastException.
        /// </summary>
        public static int Insert_Update(FormGridPropertiesModel GridM, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "usp_FormGridPropertiesInsertUpdate";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@FormGridPropertiesID", GridM.FormGridPropertiesID);
            sqlCmd.Parameters.AddWithValue("@FormControlsPropertiesID", GridM.FormControlsPropertiesID);
            sqlCmd.Parameters.AddWithValue("@ColumnName", GridM.ColumnName);
            sqlCmd.Parameters.AddWithValue("@ColumnText", GridM.ColumnText);
            sqlCmd.Parameters.AddWithValue("@LanguageID", GridM.LanguageID);
            int id = Convert.ToInt32(sqlCmd.ExecuteScalar());
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return id;
        }

        /// <summary>
        /// Upserts one column layout keyed on TemplateID, GridExName and ColumnName. If a row with
        /// that key exists, its text, width, visibility and position are overwritten and its
        /// GFormGridExPropertiesID stays the same. Otherwise a new row is inserted with newid() as
        /// that id. For example, saving column "Price" of grid "g1" twice under one template leaves
        /// one row holding the second call's width. The existence check and the write run in a
        /// single batch.
        /// </summary>
        public static void Insert_UpdateGridEx(FormGridExPropertiesModel Grid,Guid uCode,  SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            string sqlCmdQuery = @"IF EXISTS (SELECT TOP 1 1 FROM FormGridExProperties WHERE TemplateID = @TemplateID And GridExName = @GridExName AND ColumnName = @ColumnName)
                                    BEGIN
                                    UPDATE
	                                    [FormGridExProperties]
                                    SET
	                                    [ColumnText] = @ColumnText,
	                                    [ColumnWidth] = @ColumnWidth,
	                                    [ColumnVisible] = @ColumnVisible,
                                        [ColumnPosition] = @ColumnPosition
                                    WHERE
	                                    TemplateID = @TemplateID And [GridExName] = @GridExName AND ColumnName = @ColumnName
                                    End
                                    Else
                                    Begin
                                    INSERT INTO [FormGridExProperties] (
                                                   [GridExName]
                                                   ,[ColumnName]
                                                   ,[ColumnWidth]
                                                   ,[ColumnVisible]
                                                   ,[ColumnText]
                                                   ,[GFormGridExPropertiesID]
                                                   ,ColumnPosition
                                                   ,TemplateID
                                                    ) VALUES (
	                                                @GridExName,
	                                                @ColumnName,
	                                                @ColumnWidth,
	                                                @ColumnVisible,
	                                                @ColumnText,
                                                    newid(),
                                                    @ColumnPosition,
                                                    @TemplateID
                                                    )
                                    END";
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = sqlCmdQuery;
            // TemplateID is read through the FormPropertyTemplatesModel type of Grid, so Grid must
            // be convertible to that type or the cast throws InvalidCastException.
            sqlCmd.Parameters.AddWithValue("@TemplateID", ((FormPropertyTemplatesModel)Grid).TemplateID);
            sqlCmd.Parameters.AddWithValue("@GridExName", Grid.GridExName);
            sqlCmd.Parameters.AddWithValue("@ColumnName", Grid.ColumnName);
            sqlCmd.Parameters.AddWithValue("@ColumnWidth", Grid.ColumnWidth);
            sqlCmd.Parameters.AddWithValue("@ColumnVisible", Grid.ColumnVisible);
            sqlCmd.Parameters.AddWithValue("@ColumnText", Grid.ColumnText);
            sqlCmd.Parameters.AddWithValue("@ColumnPosition", Grid.ColumnPosition);
            sqlCmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }

        /// <summary>
        /// Reads the column layout of one template from the view and builds models inline rather
        /// than through ConvertDataRowToObject, because these rows have a different shape. A NULL
        /// ColumnWidth or ColumnVisible throws, while ColumnPosition has its own fallback below.
        /// </summary>
        public static List<FormGridExPropertiesModel> SelectGridExProperties(Guid gTmplID,  SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "SELECT * FROM View_FormGridExProperties WHERE TemplateID = @TemplateID ";
            sqlCmd.Parameters.AddWithValue("@TemplateID", gTmplID);
            IDataReader iDataReader = sqlCmd.ExecuteReader();
            List<FormGridExPropertiesModel> gModel = new List<FormGridExPropertiesModel>();
            while (iDataReader.Read())
            {
                FormGridExPropertiesModel Model = new FormGridExPropertiesModel();
                Model.GridExName = iDataReader["GridExName"].ToString();
                Model.ColumnName = iDataReader["ColumnName"].ToString();
                Model.ColumnText = iDataReader["ColumnText"].ToString();
                Model.ColumnWidth = int.Parse(iDataReader["ColumnWidth"].ToString());
                // A SQL bit comes back as a .NET bool whose ToString is "True" or "False", and
                // bool.Parse accepts both. A NULL gives an empty string and throws.
                Model.ColumnVisible =bool.Parse( iDataReader["ColumnVisible"].ToString());
                // Any parse failure gives the sentinel -1 instead of failing the row. For example,
                // a NULL position becomes "", int.Parse throws FormatException, and the model gets
                // -1.
                try
                {
                    Model.ColumnPosition = int.Parse(iDataReader["ColumnPosition"].ToString());

                }
                catch
                {
                    Model.ColumnPosition = -1;
                }
                gModel.Add(Model);
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return gModel;
        }

        /// <summary>
        /// Same mapping as the TemplateID overload, including the -1 fallback for ColumnPosition.
        /// Here the view is filtered on NameSpaceName, FormName and GuCode instead of TemplateID,
        /// so the result holds every view row matching those three values.
        /// </summary>
        public static List<FormGridExPropertiesModel> SelectGridExProperties(String nameSpaceName, String formName, Guid GuCode , SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = "SELECT * FROM View_FormGridExProperties WHERE NameSpaceName = @NameSpaceName And FormName = @FormName And GuCode = @GuCode ";
            sqlCmd.Parameters.AddWithValue("@NameSpaceName", nameSpaceName);
            sqlCmd.Parameters.AddWithValue("@FormName", formName);
            sqlCmd.Parameters.AddWithValue("@GuCode", GuCode);
            IDataReader iDataReader = sqlCmd.ExecuteReader();
            List<FormGridExPropertiesModel> gModel = new List<FormGridExPropertiesModel>();
            while (iDataReader.Read())
            {
                FormGridExPropertiesModel Model = new FormGridExPropertiesModel();
                Model.GridExName = iDataReader["GridExName"].ToString();
                Model.ColumnName = iDataReader["ColumnName"].ToString();
                Model.ColumnText = iDataReader["ColumnText"].ToString();
                Model.ColumnWidth = int.Parse(iDataReader["ColumnWidth"].ToString());
                Model.ColumnVisible = bool.Parse(iDataReader["ColumnVisible"].ToString());
                try
                {
                    Model.ColumnPosition = int.Parse(iDataReader["ColumnPosition"].ToString());

                }
                catch
                {
                    Model.ColumnPosition = -1;
                }
                gModel.Add(Model);
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return gModel;
        }

        /// <summary>
        /// Lists the templates for one namespace, form and GuCode. DISTINCT over TemplateID,
        /// TemplateName and IsDefualt drops rows that repeat all three values.
        /// </summary>
        public static List<FormPropertyTemplatesModel> SelectAllTemplate(String nameSpace, String formName, Guid uCode,  SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = @"SELECT DISTINCT TemplateID, TemplateName, IsDefualt
FROM FormPropertyTemplates 
WHERE NameSpaceName = @NameSpaceName AND FormName = @FormName AND GuCode = @GuCode ";
            sqlCmd.Parameters.AddWithValue("@NameSpaceName", nameSpace);
            sqlCmd.Parameters.AddWithValue("@FormName", formName);
            sqlCmd.Parameters.AddWithValue("@GuCode", uCode);
            IDataReader iDataReader = sqlCmd.ExecuteReader();
            List<FormPropertyTemplatesModel> gModel = new List<FormPropertyTemplatesModel>();
            while (iDataReader.Read())
            {
                FormPropertyTemplatesModel Model = new FormPropertyTemplatesModel();
                // A NULL IsDefualt is skipped, so the model keeps whatever default its IsDefualt
                // property has. Calling bool.Parse on it would throw on the empty string.
                if (iDataReader["IsDefualt"] != DBNull.Value)
                    Model.IsDefualt = bool.Parse(iDataReader["IsDefualt"].ToString());
                Model.TemplateName = iDataReader["TemplateName"].ToString();
                // TemplateID is rebuilt from its string form. A NULL would give an empty string
                // and make the Guid constructor throw.
                Model.TemplateID = new Guid(iDataReader["TemplateID"].ToString());
                gModel.Add(Model);
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return gModel;
        }

        /// <summary>
        /// ORDER BY IsDefualt DESC puts rows with 1 first, then 0. SQL Server sorts NULL lowest, so
        /// NULL rows come last. TOP 1 therefore returns a flagged template when one exists, and
        /// otherwise an unflagged one. Ties are in no guaranteed order. IsDefualt is not copied
        /// into the result.
        /// </summary>
        public static FormPropertyTemplatesModel SelectDefualtTemplate(String nameSpace, String formName, Guid uCode,  SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = @"SELECT TOP 1 TemplateID, TemplateName 
FROM FormPropertyTemplates 
WHERE NameSpaceName = @NameSpaceName AND FormName = @FormName AND GuCode = @GuCode 
ORDER BY IsDefualt DESC";
            sqlCmd.Parameters.AddWithValue("@NameSpaceName", nameSpace);
            sqlCmd.Parameters.AddWithValue("@FormName", formName);
            sqlCmd.Parameters.AddWithValue("@GuCode", uCode);
            IDataReader iDataReader = sqlCmd.ExecuteReader();
            FormPropertyTemplatesModel gModel = new FormPropertyTemplatesModel();
            // With TOP 1 the loop runs at most once. When nothing matches, the method returns the
            // freshly built model with its default TemplateID and TemplateName, never null, so
            // callers cannot detect "no template" by a null check.
            while (iDataReader.Read())
            {
                gModel.TemplateName = iDataReader["TemplateName"].ToString();
                gModel.TemplateID = new Guid(iDataReader["TemplateID"].ToString());
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
            return gModel;
        }

        /// <summary>
        /// The first statement clears IsDefualt for every template of the namespace, form and
        /// GuCode, and the second sets it on TemplateID alone. The order matters: run the other
        /// way, the clear would also reset the template just chosen. For example, with templates A
        /// (default) and B in one scope, choosing B clears both and then sets B, leaving B as the
        /// only default.
        /// </summary>
        public static void UpdateDefualtTemplate(Guid TemplateID, String nameSpace, String formName, Guid uCode,  SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand sqlCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            sqlCmd.CommandText = @"UPDATE FormPropertyTemplates SET IsDefualt = CAST(0 AS bit) WHERE NameSpaceName = @NameSpaceName AND FormName = @FormName AND GuCode = @GuCode
UPDATE FormPropertyTemplates SET IsDefualt = CAST(1 AS bit) WHERE TemplateID = @TemplateID";
            sqlCmd.Parameters.AddWithValue("@TemplateID", TemplateID);
            sqlCmd.Parameters.AddWithValue("@NameSpaceName", nameSpace);
            sqlCmd.Parameters.AddWithValue("@FormName", formName);
            sqlCmd.Parameters.AddWithValue("@GuCode", uCode);
            sqlCmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(sqlCmd.Connection, sqlTran);
        }
	}
}
