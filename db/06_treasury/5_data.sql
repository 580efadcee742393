-- Area 6: rows of lookup tables that no DAL method inserts. Codes and titles are this project's own.

-- TreasuryAutoDAL: a treasury document is registered (1), then gets its voucher (2).
INSERT INTO TreasuryAutoStatus (TreasuryAutoStatusCode, TreasuryAutoStatusName) VALUES (1, N'ثبت شده')
INSERT INTO TreasuryAutoStatus (TreasuryAutoStatusCode, TreasuryAutoStatusName) VALUES (2, N'سند صادر شده')
GO
