-- minimal, from area 2 (merge with area 1's)
-- The detail-ledger accounts (Tafzil) of each detail group, which voucher lines name in
-- GSubDetailID, GSubDetailID5 and GSubDetailID6.
CREATE TABLE tblSubDetailGroup (
    GSubDetailID uniqueidentifier NOT NULL PRIMARY KEY,
    GDetailID uniqueidentifier NULL,
    SubDetailCode nvarchar(50) NULL,
    SubDetailName nvarchar(200) NULL
)
GO
-- The currencies a voucher line can be priced in.
CREATE TABLE CurrencyType (
    GCurrencyTypeID uniqueidentifier NOT NULL PRIMARY KEY,
    CurrencyTypeName nvarchar(100) NULL
)
GO
