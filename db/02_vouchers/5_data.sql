-- Area 2 (vouchers): lookup rows that no DAL method writes.

-- OperKind (minimal, merge with SanadData's): the kinds the voucher-line classes name.
INSERT INTO OperKind (Code, Title) VALUES (1, N'سند دستی')
INSERT INTO OperKind (Code, Title) VALUES (101, N'هزینه')
INSERT INTO OperKind (Code, Title) VALUES (110, N'هزینه های تنخواه')
GO
