-- Area 6: rows of lookup tables that no DAL method inserts. Codes and titles are this project's own.

-- TreasuryAutoDAL: a treasury document is registered (1), then gets its voucher (2).
INSERT INTO TreasuryAutoStatus (TreasuryAutoStatusCode, TreasuryAutoStatusName) VALUES (1, N'ثبت شده')
INSERT INTO TreasuryAutoStatus (TreasuryAutoStatusCode, TreasuryAutoStatusName) VALUES (2, N'سند صادر شده')
GO
-- BabatCodingDAL: where a posting rule takes its detail ledger of one level from.
INSERT INTO BabatCodingTafzil (SysID, TafzilTypeCode, TafzilTypeName) VALUES (1, 0, N'ندارد')
INSERT INTO BabatCodingTafzil (SysID, TafzilTypeCode, TafzilTypeName) VALUES (2, 1, N'تفصیلی ثابت')
INSERT INTO BabatCodingTafzil (SysID, TafzilTypeCode, TafzilTypeName) VALUES (3, 2, N'طرف حساب فرم')
INSERT INTO BabatCodingTafzil (SysID, TafzilTypeCode, TafzilTypeName) VALUES (4, 3, N'صندوق یا بانک فرم')
GO
