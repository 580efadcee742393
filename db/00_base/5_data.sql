-- Area 0 (base data): rows of lookup tables that no DAL method inserts. Codes and titles are
-- this project's own.

-- The only country; CitiesDAL.Insert always stores CountryId 1.
INSERT INTO Country (CountryId, GCountryID) VALUES (1, '00000000-0000-0000-0000-000000000001')
GO
-- Holiday request states; usp_HolidaysInsert starts a request at 1.
INSERT INTO HoliStatus (HoliStatusCode, HoliStatusTitle) VALUES (1, N'در انتظار')
INSERT INTO HoliStatus (HoliStatusCode, HoliStatusTitle) VALUES (2, N'تایید شده')
INSERT INTO HoliStatus (HoliStatusCode, HoliStatusTitle) VALUES (3, N'رد شده')
GO
-- CDay, CMonthCode (solar month), EventTypeCode 1 = official.
INSERT INTO CalendarEvents (CDay, CMonthCode, EventTypeCode, IsHoliday, EventDesc) VALUES (1, 1, 1, 1, N'نوروز')
INSERT INTO CalendarEvents (CDay, CMonthCode, EventTypeCode, IsHoliday, EventDesc) VALUES (12, 1, 1, 1, N'روز جمهوری اسلامی')
INSERT INTO CalendarEvents (CDay, CMonthCode, EventTypeCode, IsHoliday, EventDesc) VALUES (13, 1, 1, 1, N'روز طبیعت')
GO
INSERT INTO PersonType (PersonTypeID, PersonTypeTitle) VALUES (1, N'حقیقی')
INSERT INTO PersonType (PersonTypeID, PersonTypeTitle) VALUES (2, N'حقوقی')
GO
INSERT INTO CostKind (CostKindID, CostKindTitle) VALUES (1, N'مستقیم')
INSERT INTO CostKind (CostKindID, CostKindTitle) VALUES (2, N'غیرمستقیم')
GO
INSERT INTO KalaBonusType (KalaBonusTypeCode, KalaBonusTypeName) VALUES (1, N'کالا')
INSERT INTO KalaBonusType (KalaBonusTypeCode, KalaBonusTypeName) VALUES (2, N'تخفیف')
GO
INSERT INTO LoyalKardexStatus (LoyalKardexStatusCode, LoyalKardexStatusName) VALUES (1, N'فعال')
INSERT INTO LoyalKardexStatus (LoyalKardexStatusCode, LoyalKardexStatusName) VALUES (2, N'استفاده شده')
INSERT INTO LoyalKardexStatus (LoyalKardexStatusCode, LoyalKardexStatusName) VALUES (3, N'باطل شده')
GO
-- A treasury line's TreasuryAutoTypeID points to a cash box (1) or a bank account (2).
INSERT INTO TreasuryAutoType (TreasuryAutoTypeCode, TreasuryAutoTypeName) VALUES (1, N'صندوق')
INSERT INTO TreasuryAutoType (TreasuryAutoTypeCode, TreasuryAutoTypeName) VALUES (2, N'حساب بانکی')
GO
INSERT INTO CenterBaseType (CenterBaseTypeCode, CenterBaseTypeTitle) VALUES (1, N'تولیدی')
INSERT INTO CenterBaseType (CenterBaseTypeCode, CenterBaseTypeTitle) VALUES (2, N'خدماتی')
INSERT INTO CenterBaseType (CenterBaseTypeCode, CenterBaseTypeTitle) VALUES (3, N'اداری')
GO
INSERT INTO RequestPardakhtStatus (RequestPardakhtStatusCode, RequestPardakhtStatusName) VALUES (1, N'در انتظار')
INSERT INTO RequestPardakhtStatus (RequestPardakhtStatusCode, RequestPardakhtStatusName) VALUES (2, N'تایید شده')
INSERT INTO RequestPardakhtStatus (RequestPardakhtStatusCode, RequestPardakhtStatusName) VALUES (3, N'رد شده')
GO
-- Bases for sharing a center's overhead, after tblCenterBase's OverheadRate, GroundLevel,
-- Power and OverheadPercent.
INSERT INTO SharingBase (SharingBaseCode, SharingBaseTitle) VALUES (1, N'نرخ سربار')
INSERT INTO SharingBase (SharingBaseCode, SharingBaseTitle) VALUES (2, N'مساحت')
INSERT INTO SharingBase (SharingBaseCode, SharingBaseTitle) VALUES (3, N'توان')
INSERT INTO SharingBase (SharingBaseCode, SharingBaseTitle) VALUES (4, N'درصد سربار')
GO
-- Detail-group types; GroupTypeCode 1 = customers (SanadData's receipt/payment sums by customer).
INSERT INTO GroupType (GroupTypeCode, GroupTypeName, SystemTypeCode) VALUES (1, N'مشتریان', 1)
INSERT INTO GroupType (GroupTypeCode, GroupTypeName, SystemTypeCode) VALUES (2, N'سایر', 1)
GO
