-- Area 2 (vouchers): lookup rows that no DAL method writes.


-- ControlAsnadDAL: the kinds and statuses of stock receipts and issues.
INSERT INTO FinalStatus (Code, Title) VALUES (0, N'موقت')
INSERT INTO FinalStatus (Code, Title) VALUES (1, N'قطعی')
INSERT INTO StockReciveKind (ReciveKindCode, ReciveKindName) VALUES (1, N'رسید خرید')
INSERT INTO StockReciveKind (ReciveKindCode, ReciveKindName) VALUES (2, N'رسید برگشت از فروش')
INSERT INTO StockOrderKind (OrderKindCode, OrderKindName) VALUES (1, N'حواله فروش')
INSERT INTO StockOrderKind (OrderKindCode, OrderKindName) VALUES (2, N'حواله برگشت از خرید')
GO
-- Area 2 (vouchers): rows of lookup tables that no DAL method inserts.

-- SanadData: the operations a voucher can come from (tblSanad.OperKind). 110 is a voucher
-- copied from another database (SanadData.InsertToOtherDB); a voucher of no kind (0) is one
-- entered by hand.
INSERT INTO OperKind (Code, Title) VALUES (1, N'افتتاحیه')
INSERT INTO OperKind (Code, Title) VALUES (10, N'دریافت')
INSERT INTO OperKind (Code, Title) VALUES (20, N'پرداخت')
INSERT INTO OperKind (Code, Title) VALUES (30, N'چک دریافتی')
INSERT INTO OperKind (Code, Title) VALUES (40, N'چک پرداختی')
INSERT INTO OperKind (Code, Title) VALUES (50, N'تنخواه')
INSERT INTO OperKind (Code, Title) VALUES (101, N'هزینه')
INSERT INTO OperKind (Code, Title) VALUES (110, N'سند انتقالی')
GO
-- SanadData.SelectVersionInfo: the schema version of the database these scripts build.
INSERT INTO VersionConfig (VersionId) VALUES (1)
GO
