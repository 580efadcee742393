-- Area 2 (vouchers): lookup rows that no DAL method writes.

-- OperKind (minimal, merge with SanadData's): the kinds the voucher-line classes name.
INSERT INTO OperKind (Code, Title) VALUES (1, N'سند دستی')
INSERT INTO OperKind (Code, Title) VALUES (101, N'هزینه')
INSERT INTO OperKind (Code, Title) VALUES (110, N'هزینه های تنخواه')
GO

-- ControlAsnadDAL: the kinds and statuses of stock receipts and issues.
INSERT INTO FinalStatus (Code, Title) VALUES (0, N'موقت')
INSERT INTO FinalStatus (Code, Title) VALUES (1, N'قطعی')
INSERT INTO StockReciveKind (ReciveKindCode, ReciveKindName) VALUES (1, N'رسید خرید')
INSERT INTO StockReciveKind (ReciveKindCode, ReciveKindName) VALUES (2, N'رسید برگشت از فروش')
INSERT INTO StockOrderKind (OrderKindCode, OrderKindName) VALUES (1, N'حواله فروش')
INSERT INTO StockOrderKind (OrderKindCode, OrderKindName) VALUES (2, N'حواله برگشت از خرید')
GO
