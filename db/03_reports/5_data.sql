-- Area 3: ledgers, reports and year-end.

-- SMData: the lines of the financial statements (TType 1 assets, 2 liabilities and equity,
-- 3 profit and loss); formulas are filled in by the user (SMData.Update).
INSERT INTO SMTaraz (TCode, TName, TFormulaFar, TFormulaEng, TType) VALUES
    (N'SM01', N'دارایی های جاری', N'', N'', 1),
    (N'SM02', N'دارایی های غیر جاری', N'', N'', 1),
    (N'SM03', N'بدهی های جاری', N'', N'', 2),
    (N'SM04', N'حقوق صاحبان سهام', N'', N'', 2),
    (N'SZ01', N'فروش خالص', N'', N'', 3),
    (N'SZ02', N'بهای تمام شده کالای فروش رفته', N'', N'', 3),
    (N'SZ03', N'هزینه های عمومی و اداری', N'', N'', 3)
GO
-- ReportGroupDAL: the kinds of report group.
INSERT INTO ReportGroupType (ReportGroupTypeCode, ReportGroupTypeName) VALUES
    (1, N'دارایی'),
    (2, N'بدهی'),
    (3, N'درآمد'),
    (4, N'هزینه')
GO
-- DaftarDAL: headings of the trial balance (tblCoding.TaraznameId).
INSERT INTO Tarazname (TaraznameId, TaraznameTitle, TarazKind) VALUES
    (0, N'سایر', 0),
    (1, N'دارایی های جاری', 1),
    (2, N'دارایی های غیر جاری', 1),
    (3, N'بدهی های جاری', 1),
    (4, N'بدهی های غیر جاری', 1),
    (5, N'حقوق صاحبان سهام', 1),
    (6, N'درآمدها', 2),
    (7, N'هزینه ها', 2)
GO
