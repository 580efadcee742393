-- Area 7 (customers, visitors, customer club, form settings): views that the area-7 DAL
-- classes read.

-- FormGridPropertiesDAL: each grid column setting with its template's form and user.
CREATE VIEW View_FormGridExProperties AS
SELECT G.GFormGridExPropertiesID, G.TemplateID, T.TemplateName, T.NameSpaceName, T.FormName, T.GuCode, T.IsDefualt,
    G.GridExName, G.ColumnName, G.ColumnText, G.ColumnWidth, G.ColumnVisible, G.ColumnPosition
FROM FormGridExProperties AS G
    INNER JOIN FormPropertyTemplates AS T ON G.TemplateID = T.TemplateID
GO
