-- Area 4 (receipts, payments, cash boxes and bank accounts): tables with only the columns that
-- the area-4 DAL classes name.

-- CashDAL, AccountNoDAL
CREATE TABLE Cash (
    CashID int IDENTITY(1,1) NOT NULL,
    GCashID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    CashName nvarchar(100) NULL,
    FirstPrice decimal(18, 0) NULL,
    CurrentPrice decimal(18, 0) NULL,
    GAccID uniqueidentifier NOT NULL,
    GTafzilID uniqueidentifier NULL,
    GTafzilID5 uniqueidentifier NULL,
    GTafzilID6 uniqueidentifier NULL,
    GAccDarID uniqueidentifier NOT NULL,
    GDarTafzilID uniqueidentifier NULL,
    GDarTafzilID5 uniqueidentifier NULL,
    GDarTafzilID6 uniqueidentifier NULL,
    GAccVakhId uniqueidentifier NULL,
    GVakhTafzilId uniqueidentifier NULL,
    GVakhTafzilId5 uniqueidentifier NULL,
    GVakhTafzilId6 uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL
)
GO
CREATE TABLE ConfigCash (
    GConfigCashID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GConfigID uniqueidentifier NOT NULL,
    GCashID uniqueidentifier NOT NULL,
    IsDefualt bit NULL
)
GO
CREATE TABLE ConfigBank (
    GConfigBankID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GConfigID uniqueidentifier NOT NULL,
    GAccountNoID uniqueidentifier NOT NULL,
    IsDefualt bit NULL
)
GO
