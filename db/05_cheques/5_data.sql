-- Area 5 (cheques): rows of lookup tables that no DAL method inserts. Codes and titles are this
-- project's own.

-- States of a cheque received (tblChkd.CheckStatus); '' is a cheque still in the cash box.
INSERT INTO ChkdStatus (ChkdStatusCode, ChkdStatusName) VALUES ('', N'نزد صندوق')
INSERT INTO ChkdStatus (ChkdStatusCode, ChkdStatusName) VALUES ('0', N'خرج شده')
INSERT INTO ChkdStatus (ChkdStatusCode, ChkdStatusName) VALUES ('1', N'درجریان وصول')
INSERT INTO ChkdStatus (ChkdStatusCode, ChkdStatusName) VALUES ('2', N'وصول شده')
INSERT INTO ChkdStatus (ChkdStatusCode, ChkdStatusName) VALUES ('3', N'وصول شده کلر')
INSERT INTO ChkdStatus (ChkdStatusCode, ChkdStatusName) VALUES ('4', N'برگشت به مشتری')
INSERT INTO ChkdStatus (ChkdStatusCode, ChkdStatusName) VALUES ('5', N'واخواست از مشتری')
INSERT INTO ChkdStatus (ChkdStatusCode, ChkdStatusName) VALUES ('6', N'واخواست از بانک')
GO
-- States of a cheque issued (tblCheckDetail.CheckStatus).
INSERT INTO ChkpStatus (ChkpStatusCode, ChkpStatusName) VALUES ('0', N'سفید')
INSERT INTO ChkpStatus (ChkpStatusCode, ChkpStatusName) VALUES ('1', N'صادر شده')
INSERT INTO ChkpStatus (ChkpStatusCode, ChkpStatusName) VALUES ('2', N'پاس شده')
INSERT INTO ChkpStatus (ChkpStatusCode, ChkpStatusName) VALUES ('3', N'باطل شده')
INSERT INTO ChkpStatus (ChkpStatusCode, ChkpStatusName) VALUES ('7', N'برگشت از وصول')
GO
INSERT INTO Month (MonthCode, MonthName) VALUES ('01', N'فروردین')
INSERT INTO Month (MonthCode, MonthName) VALUES ('02', N'اردیبهشت')
INSERT INTO Month (MonthCode, MonthName) VALUES ('03', N'خرداد')
INSERT INTO Month (MonthCode, MonthName) VALUES ('04', N'تیر')
INSERT INTO Month (MonthCode, MonthName) VALUES ('05', N'مرداد')
INSERT INTO Month (MonthCode, MonthName) VALUES ('06', N'شهریور')
INSERT INTO Month (MonthCode, MonthName) VALUES ('07', N'مهر')
INSERT INTO Month (MonthCode, MonthName) VALUES ('08', N'آبان')
INSERT INTO Month (MonthCode, MonthName) VALUES ('09', N'آذر')
INSERT INTO Month (MonthCode, MonthName) VALUES ('10', N'دی')
INSERT INTO Month (MonthCode, MonthName) VALUES ('11', N'بهمن')
INSERT INTO Month (MonthCode, MonthName) VALUES ('12', N'اسفند')
GO
