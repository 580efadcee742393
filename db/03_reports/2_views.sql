-- Area 3: ledgers, reports and year-end.

-- ReportGroupDetailDAL: a report group's row with its account and details.
CREATE VIEW View_ReportGroupDetail AS
SELECT D.ReportGroupDetailID, D.GReportGroupDetailID, D.GReportGroupID, D.GAccID, C.AccName, C.AccCode,
    D.GSubDetailID, S4.SubDetailName, S4.SubDetailCode, D.GSubDetailID5, S5.SubDetailName AS SubDetailName5, S5.SubDetailCode AS SubDetailCode5,
    D.GSubDetailID6, S6.SubDetailName AS SubDetailName6, S6.SubDetailCode AS SubDetailCode6,
    D.DebitKind, D.GCompanyID, D.FDebit, D.FCredit, D.PDebit, D.PCredit
FROM ReportGroupDetail AS D
    LEFT OUTER JOIN tblCoding AS C ON C.GAccID = D.GAccID
    LEFT OUTER JOIN tblSubDetailGroup AS S4 ON S4.GSubDetailID = D.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS S5 ON S5.GSubDetailID = D.GSubDetailID5
    LEFT OUTER JOIN tblSubDetailGroup AS S6 ON S6.GSubDetailID = D.GSubDetailID6
GO
-- GardeshTafzilReportDAL: one customer for each detail entry (the first by id), with what its
-- received cheques still have to bring in (VosolNashodePrice: cheques neither collected nor given
-- back, bounced ones included).
CREATE VIEW View_UniqueCustomerBySubDetailID AS
SELECT C.GCustomerId AS GCustomerID, C.GSubDetailID, ISNULL(Chk.VosolNashodePrice, 0) AS VosolNashodePrice
FROM tblCustomer AS C
    OUTER APPLY (SELECT SUM(CheckPrice) AS VosolNashodePrice FROM tblChkd
                 WHERE tblChkd.GSubDetailId_Dar = C.GSubDetailID AND ISNULL(tblChkd.CheckStatus, '') NOT IN ('2', '3', '4')) AS Chk
WHERE C.GSubDetailID IS NOT NULL
    AND C.GCustomerId = (SELECT TOP 1 C2.GCustomerId FROM tblCustomer AS C2 WHERE C2.GSubDetailID = C.GSubDetailID ORDER BY C2.GCustomerId)
GO
