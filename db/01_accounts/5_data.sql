-- Area 1 (chart of accounts, detail ledgers, users, currencies, settings): rows of lookup tables
-- that no DAL method inserts. Codes and titles are this project's own. Each developer appends a
-- section headed by its classes.

-- ===== AccountCodeData, TblCodingAccountingDAL, AccountsDAL =====
-- tblCoding.TempKind: closing the temporary accounts (EndYearDAL) takes kind 2; the year-end
-- closing takes the permanent (1) and memo (3) accounts.
INSERT INTO TempKind (Code, Title) VALUES (N'1', N'دائم')
INSERT INTO TempKind (Code, Title) VALUES (N'2', N'موقت')
INSERT INTO TempKind (Code, Title) VALUES (N'3', N'انتظامی')
GO
-- tblCoding.CredKind: the nature of an account's balance.
INSERT INTO CredKind (Code, Title) VALUES (N'1', N'بدهکار')
INSERT INTO CredKind (Code, Title) VALUES (N'2', N'بستانکار')
INSERT INTO CredKind (Code, Title) VALUES (N'3', N'بدهکار / بستانکار')
GO
-- Account kinds (tblCoding.AccKind) with the code the program suggests for each.
INSERT INTO tblConstCode (AccCode, AccName, AccKind) VALUES (N'1101', N'صندوق', 1)
INSERT INTO tblConstCode (AccCode, AccName, AccKind) VALUES (N'1102', N'بانک', 2)
INSERT INTO tblConstCode (AccCode, AccName, AccKind) VALUES (N'1103', N'اسناد دریافتنی', 3)
INSERT INTO tblConstCode (AccCode, AccName, AccKind) VALUES (N'1104', N'حسابهای دریافتنی', 4)
INSERT INTO tblConstCode (AccCode, AccName, AccKind) VALUES (N'2101', N'اسناد پرداختنی', 5)
INSERT INTO tblConstCode (AccCode, AccName, AccKind) VALUES (N'2102', N'حسابهای پرداختنی', 6)
GO
-- The program's menu: one row per form (mCode is the form's tag that WorkHistory.FormTag holds).
INSERT INTO Tua_Menu (mCode, mTitle) VALUES (N'frmCoding', N'کدینگ حسابها')
INSERT INTO Tua_Menu (mCode, mTitle) VALUES (N'frmDetailGroup', N'گروه تفصیلی')
INSERT INTO Tua_Menu (mCode, mTitle) VALUES (N'frmSubDetailGroup', N'حسابهای تفصیلی')
INSERT INTO Tua_Menu (mCode, mTitle) VALUES (N'frmCenterBase', N'مراکز هزینه')
INSERT INTO Tua_Menu (mCode, mTitle) VALUES (N'frmProjectInfo', N'پروژه ها')
INSERT INTO Tua_Menu (mCode, mTitle) VALUES (N'frmCurrencyType', N'انواع ارز')
INSERT INTO Tua_Menu (mCode, mTitle) VALUES (N'frmUsers', N'کاربران')
INSERT INTO Tua_Menu (mCode, mTitle) VALUES (N'frmSanad', N'سند حسابداری')
INSERT INTO Tua_Menu (mCode, mTitle) VALUES (N'frmDaftar', N'دفاتر')
INSERT INTO Tua_Menu (mCode, mTitle) VALUES (N'frmTaraz', N'تراز آزمایشی')
INSERT INTO Tua_Menu (mCode, mTitle) VALUES (N'frmEndYear', N'عملیات پایان سال')
INSERT INTO Tua_Menu (mCode, mTitle) VALUES (N'frmDaryaft', N'دریافت')
INSERT INTO Tua_Menu (mCode, mTitle) VALUES (N'frmPardakht', N'پرداخت')
INSERT INTO Tua_Menu (mCode, mTitle) VALUES (N'frmRequestPardakht', N'درخواست پرداخت')
INSERT INTO Tua_Menu (mCode, mTitle) VALUES (N'frmCash', N'صندوق')
INSERT INTO Tua_Menu (mCode, mTitle) VALUES (N'frmAccountNo', N'حسابهای بانکی')
INSERT INTO Tua_Menu (mCode, mTitle) VALUES (N'frmMoghayeratBanki', N'مغایرت بانکی')
INSERT INTO Tua_Menu (mCode, mTitle) VALUES (N'frmChkd', N'چک دریافتی')
INSERT INTO Tua_Menu (mCode, mTitle) VALUES (N'frmChkp', N'چک پرداختی')
INSERT INTO Tua_Menu (mCode, mTitle) VALUES (N'frmTankhah', N'تنخواه')
INSERT INTO Tua_Menu (mCode, mTitle) VALUES (N'frmTreasuryAuto', N'خزانه داری')
INSERT INTO Tua_Menu (mCode, mTitle) VALUES (N'frmSafteh', N'سفته')
INSERT INTO Tua_Menu (mCode, mTitle) VALUES (N'frmKartkhan', N'کارتخوان')
INSERT INTO Tua_Menu (mCode, mTitle) VALUES (N'frmBoudject', N'بودجه')
INSERT INTO Tua_Menu (mCode, mTitle) VALUES (N'frmLC', N'اعتبار اسنادی')
INSERT INTO Tua_Menu (mCode, mTitle) VALUES (N'frmBabat', N'بابت ها')
INSERT INTO Tua_Menu (mCode, mTitle) VALUES (N'frmCustomer', N'مشتریان')
INSERT INTO Tua_Menu (mCode, mTitle) VALUES (N'frmVizitor', N'ویزیتورها')
INSERT INTO Tua_Menu (mCode, mTitle) VALUES (N'frmLoyalKardex', N'باشگاه مشتریان')
INSERT INTO Tua_Menu (mCode, mTitle) VALUES (N'frmHolidays', N'مرخصی و تعطیلات')
INSERT INTO Tua_Menu (mCode, mTitle) VALUES (N'frmBank', N'بانکها')
INSERT INTO Tua_Menu (mCode, mTitle) VALUES (N'frmCities', N'استانها و شهرها')
INSERT INTO Tua_Menu (mCode, mTitle) VALUES (N'frmNote', N'یادداشتها')
INSERT INTO Tua_Menu (mCode, mTitle) VALUES (N'frmFinancialReporting', N'گزارشهای مالی')
GO
