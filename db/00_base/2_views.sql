-- Area 0 (base data): views that the area-0 DAL classes read.

-- One WorkHistory row with its form's menu title and its user's name (WorkHistoryDAL).
CREATE VIEW View_WorkHistory AS
SELECT W.WorkId, W.FormTag, M.mTitle AS FormTitle, W.GuCode, U.uName AS UserName, W.WorkDate, W.WorkDesc
FROM WorkHistory AS W
    LEFT OUTER JOIN Tua_Menu AS M ON W.FormTag = M.mCode
    LEFT OUTER JOIN TUA_User AS U ON W.GuCode = U.GuCode
GO
