-- Area 7 (customers, visitors, customer club, form settings): views that the area-7 DAL
-- classes read.

-- FormGridPropertiesDAL: each grid column setting with its template's form and user.
CREATE VIEW View_FormGridExProperties AS
SELECT G.GFormGridExPropertiesID, G.TemplateID, T.TemplateName, T.NameSpaceName, T.FormName, T.GuCode, T.IsDefualt,
    G.GridExName, G.ColumnName, G.ColumnText, G.ColumnWidth, G.ColumnVisible, G.ColumnPosition
FROM FormGridExProperties AS G
    INNER JOIN FormPropertyTemplates AS T ON G.TemplateID = T.TemplateID
GO

-- TblCustomerDAL: a customer with the names of its city, province, ledger group, subscription
-- type, first group, industry, campaign, way of knowing us, user, area and route. The customer
-- number is named Code, the name Name, and the sub-detail key also GSDID.
CREATE VIEW View_Customer AS
SELECT C.CustID, C.GCustomerID, C.CustNo AS Code, C.PreName, C.CustName AS Name, C.CustomerName, C.BirthDate,
    C.CustomerTypeCode, C.CustomerTaxType, C.CardNo, Ci.CityNameFarsi, P.ProvinceName, C.Address,
    C.Phone, C.Phone2, C.Phone3, C.Mobile, C.Mobile2, C.Mobile3, C.Mobile4, C.FaxNo,
    C.GSubDetailID AS GSDID, C.GSubDetailID, Sdtl.GDetailID, C.RegisterDate, C.Status, C.SaleStatus, C.EshterakNo,
    C.Credit, C.Debit, C.CompanyName, C.EconomNo, C.RegistNo, C.PostCode, C.GProvinceID, C.GCityID,
    C.GEshterakTypeID, E.EshterakTypeName, C.Email, C.WebSite, C.CustDesc, C.CityTelCode,
    (SELECT MIN(G.CustomerGroupName) FROM Customer2Group AS C2G INNER JOIN CustomerGroup AS G ON C2G.GCustomerGroupID = G.GCustomerGroupID
     WHERE C2G.GCustomerID = C.GCustomerID) AS CustomerGroupName,
    Ci.CitiesID AS CitiesCode, P.ProvinceID AS ProvinceCode, C.CreditChkd, C.Semat, C.UserCount, C.CallStatus, C.Ranking,
    C.CallWithEmailSend, C.CallWithTel, C.CallWithFax, C.CallWithLetter, C.GCrmIndustryID, I.CrmIndustryTitle, C.CustTypeCode,
    C.CreatedBy, C.CreatedDate, C.LastUpdatedBy, C.LastUpdatedDate, C.uID, Cp.CampainName, K.KnowModeTitle, U.uName,
    C.GCampainID, C.GKnowModeID, C.GAreaGeoghrafiID, A.AreaGeoghrafiName, C.GRouteID, R.RouteName, C.NationalID,
    C.SentStatusCode, C.VisitPriod, C.GCompanyID
FROM tblCustomer AS C
    LEFT OUTER JOIN tblSubDetailGroup AS Sdtl ON C.GSubDetailID = Sdtl.GSubDetailID
    LEFT OUTER JOIN Cities AS Ci ON C.GCityID = Ci.GCitiesID
    LEFT OUTER JOIN Province AS P ON C.GProvinceID = P.GProvinceID
    LEFT OUTER JOIN EshterakType AS E ON C.GEshterakTypeID = E.GEshterakTypeId
    LEFT OUTER JOIN CrmIndustry AS I ON C.GCrmIndustryID = I.GCrmIndustryID
    LEFT OUTER JOIN Campain AS Cp ON C.GCampainID = Cp.GCampainID
    LEFT OUTER JOIN KnowMode AS K ON C.GKnowModeID = K.GKnowModeID
    LEFT OUTER JOIN TUA_User AS U ON C.uID = CONVERT(nvarchar(50), U.GuCode)
    LEFT OUTER JOIN AreaGeoghrafi AS A ON C.GAreaGeoghrafiID = A.GAreaGeoghrafiID
    LEFT OUTER JOIN Route AS R ON C.GRouteID = R.GRouteID
GO
-- CustomerKardexDAL: each saved state of a customer, with the same names as View_Customer.
CREATE VIEW View_CustomerKardex AS
SELECT C.CustomerKardexID, C.GCustomerKardexID, C.CustomerID AS CustID, C.GCustomerID, C.CustNo AS Code, C.PreName, C.CustName AS Name,
    C.CustomerName, C.BirthDate, C.CustomerTypeCode, C.CustomerTaxType, C.CardNo, Ci.CityNameFarsi, P.ProvinceName, C.Address,
    C.Phone, C.Phone2, C.Phone3, C.Mobile, C.Mobile2, C.Mobile3, C.Mobile4, C.FaxNo,
    C.GSubDetailID AS GSDID, C.GSubDetailID, Sdtl.GDetailID, C.RegisterDate, C.Status, C.SaleStatus, C.EshterakNo,
    C.Credit, C.Debit, C.CompanyName, C.EconomNo, C.RegistNo, C.PostCode, C.GProvinceID, C.GCityID,
    C.GEshterakTypeID, E.EshterakTypeName, C.Email, C.WebSite, C.CustDesc, C.CityTelCode,
    Ci.CitiesID AS CitiesCode, P.ProvinceID AS ProvinceCode, C.CreditChkd, C.Semat, C.UserCount, C.CallStatus, C.Ranking,
    C.CallWithEmailSend, C.CallWithTel, C.CallWithFax, C.CallWithLetter, C.GCrmIndustryID, I.CrmIndustryTitle, C.CustTypeCode,
    C.CreatedBy, C.CreatedDate, C.LastUpdatedBy, C.LastUpdatedDate, C.uID, Cp.CampainName, K.KnowModeTitle, U.uName,
    C.GCampainID, C.GKnowModeID, C.GAreaGeoghrafiID, A.AreaGeoghrafiName, C.GRouteID, R.RouteName, C.NationalID,
    C.SentStatusCode, C.VisitPriod, C.GCompanyID
FROM CustomerKardex AS C
    LEFT OUTER JOIN tblSubDetailGroup AS Sdtl ON C.GSubDetailID = Sdtl.GSubDetailID
    LEFT OUTER JOIN Cities AS Ci ON C.GCityID = Ci.GCitiesID
    LEFT OUTER JOIN Province AS P ON C.GProvinceID = P.GProvinceID
    LEFT OUTER JOIN EshterakType AS E ON C.GEshterakTypeID = E.GEshterakTypeId
    LEFT OUTER JOIN CrmIndustry AS I ON C.GCrmIndustryID = I.GCrmIndustryID
    LEFT OUTER JOIN Campain AS Cp ON C.GCampainID = Cp.GCampainID
    LEFT OUTER JOIN KnowMode AS K ON C.GKnowModeID = K.GKnowModeID
    LEFT OUTER JOIN TUA_User AS U ON C.uID = CONVERT(nvarchar(50), U.GuCode)
    LEFT OUTER JOIN AreaGeoghrafi AS A ON C.GAreaGeoghrafiID = A.GAreaGeoghrafiID
    LEFT OUTER JOIN Route AS R ON C.GRouteID = R.GRouteID
GO
-- VizitorDAL (read by TblCustomerDAL and other areas): every visitor with its name.
CREATE VIEW View_AllVisitors AS
SELECT V.GVisitorID, V.VisitorID, V.VizitorCode, V.VizitorName, V.GSubDetailID, V.Active
FROM Vizitor AS V
GO
-- LoyalKardexDAL: a customer-club ledger row with its card, subscription type, status and bonus type.
CREATE VIEW View_LoyalKardex AS
SELECT LK.LoyalKardexID, LK.GLoyalKardexID, LK.CustomerLoyalCardID, CLC.GCustomerID, CLC.LoyalCardNo, LK.GEshterakTypeId,
    ET.EshterakTypeCode, ET.EshterakTypeName, LK.FinancialYear, LK.FromDate, LK.ToDate, LK.CalcDate, LK.OperDate, LK.OperTime,
    LK.ExpireDate, LK.ExpireTime, LK.OperKindCode, LK.GOperID, LK.LoyalCount, LK.LoyalPriceVarede, LK.LoyalPriceSadere,
    LK.WalletPriceVarede, LK.WalletPriceSadere, LK.TotalPrice, LK.LoyalKardexStatusCode, LKS.LoyalKardexStatusName,
    LK.KalaBonusTypeCode, KBT.KalaBonusTypeName, LK.LkDesc
FROM LoyalKardex AS LK
    LEFT OUTER JOIN CustomerLoyalCard AS CLC ON LK.CustomerLoyalCardID = CLC.CustomerLoyalCardID
    LEFT OUTER JOIN EshterakType AS ET ON LK.GEshterakTypeId = ET.GEshterakTypeId
    LEFT OUTER JOIN LoyalKardexStatus AS LKS ON LK.LoyalKardexStatusCode = LKS.LoyalKardexStatusCode
    LEFT OUTER JOIN KalaBonusType AS KBT ON LK.KalaBonusTypeCode = KBT.KalaBonusTypeCode
GO
