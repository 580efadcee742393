-- Area 8 (financial reporting): FinancialReportingCashFlowClassificationDAL.

-- The cash movements of the year's latest calculated run: every line of a period voucher (not
-- an opening one) that moves cash (a source of the run's cash line), other than the cash lines
-- themselves, as the counterpart account with its direction (1 when the counterpart is
-- credited, so cash came in; 2 otherwise) and its net amount (credit minus debit).
CREATE FUNCTION fn_FR_CashFlowMovement (@FinancialYear int)
RETURNS TABLE
AS
RETURN (
    SELECT r.ReportingRunID, sr.GAccID,
           CAST(CASE WHEN sr.Credit >= sr.Debit THEN 1 ELSE 2 END AS tinyint) AS DirectionCode,
           sr.GSanadID, sr.GSanadradID,
           CAST(sr.Credit - sr.Debit AS decimal(28, 2)) AS NetAmount
    FROM FR_ReportingRun r
    INNER JOIN tblSanad h ON h.FinancialYear = r.FinancialYear
                         AND h.SanadDate >= r.PeriodStart AND h.SanadDate <= r.PeriodEnd
                         AND ISNULL(h.OperKind, 0) <> 1
    INNER JOIN tblSanadrad sr ON sr.GSanadID = h.GSanadID
    WHERE r.ReportingRunID = (SELECT TOP (1) x.ReportingRunID FROM FR_ReportingRun x
                              WHERE x.FinancialYear = @FinancialYear AND x.StatusCode >= 10 AND x.StatusCode <> 99
                              ORDER BY x.PeriodEnd DESC, x.RevisionNo DESC, x.CreatedAt DESC)
      AND sr.GAccID IS NOT NULL
      AND EXISTS (SELECT 1 FROM FR_ReportingRunSource cs
                  INNER JOIN FR_TaxonomyLine cl ON cl.TaxonomyLineID = cs.TaxonomyLineID
                  WHERE cs.ReportingRunID = r.ReportingRunID AND cs.GSanadID = h.GSanadID AND cl.LineCode = 'FS.SFP.A.CASH')
      AND NOT EXISTS (SELECT 1 FROM FR_ReportingRunSource cs
                      INNER JOIN FR_TaxonomyLine cl ON cl.TaxonomyLineID = cs.TaxonomyLineID
                      WHERE cs.ReportingRunID = r.ReportingRunID AND cs.GSanadradID = sr.GSanadradID AND cl.LineCode = 'FS.SFP.A.CASH')
)
GO
