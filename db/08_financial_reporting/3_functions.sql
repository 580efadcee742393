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

-- Area 8 (financial reporting): FinancialReportingEquityChangesDAL.

-- What makes up each cell of a run's statement of changes in equity: the run's voucher-line
-- sources of an equity column's line (trace type 1; before the period or of the year's opening
-- voucher (OperKind 1) in the opening row, the rest of the period in the other-changes row, all
-- in the closing row), and the statement lines that a formula brings into an equity column
-- (trace type 2; in the profit and closing rows).
CREATE FUNCTION fn_FR_SOCETrace (@ReportingRunID uniqueidentifier)
RETURNS TABLE
AS
RETURN (
    SELECT r.ReportingRunID, rowl.TaxonomyLineID AS RowTaxonomyLineID, ec.ColumnCode, ec.ColumnTitleFa,
           CAST(1 AS tinyint) AS TraceTypeCode, s.ReportingRunSourceID AS SourceID, s.GSanadradID, s.GSanadID, s.GAccID,
           s.TaxonomyLineID AS SourceTaxonomyLineID, s.AppliedAmount AS Amount
    FROM FR_ReportingRun r
    INNER JOIN FR_ReportingRunSource s ON s.ReportingRunID = r.ReportingRunID
    INNER JOIN FR_EquityComponent ec ON ec.TaxonomyLineID = s.TaxonomyLineID
    INNER JOIN tblSanad h ON h.GSanadID = s.GSanadID
    INNER JOIN FR_TaxonomyLine rowl ON rowl.TaxonomyVersionID = r.TaxonomyVersionID AND rowl.StatementCode = 'SOCE'
                                   AND ((rowl.LineCode = 'FS.SOCE.OPEN' AND (h.SanadDate < r.PeriodStart OR ISNULL(h.OperKind, 0) = 1))
                                     OR (rowl.LineCode = 'FS.SOCE.MOVE' AND h.SanadDate >= r.PeriodStart AND ISNULL(h.OperKind, 0) <> 1)
                                     OR rowl.LineCode = 'FS.SOCE.CLOSE')
    WHERE r.ReportingRunID = @ReportingRunID
    UNION ALL
    SELECT r.ReportingRunID, rowl.TaxonomyLineID, ec.ColumnCode, ec.ColumnTitleFa,
           CAST(2 AS tinyint), rr.ReportingRunLineID, NULL, NULL, NULL,
           n.RefTaxonomyLineID, CAST(rr.FinalAmount * n.MultiplyBy AS decimal(28, 2))
    FROM FR_ReportingRun r
    INNER JOIN FR_Formula f ON f.TaxonomyVersionID = r.TaxonomyVersionID AND f.FormulaPurposeCode = 1 AND f.IsActive = 1
    INNER JOIN FR_EquityComponent ec ON ec.TaxonomyLineID = f.OwnerTaxonomyLineID
    INNER JOIN FR_FormulaNode root ON root.FormulaID = f.FormulaID AND root.ParentFormulaNodeID IS NULL
    INNER JOIN FR_FormulaNode n ON n.ParentFormulaNodeID = root.FormulaNodeID AND n.NodeTypeCode = 2
    INNER JOIN FR_ReportingRunLine rr ON rr.ReportingRunID = r.ReportingRunID AND rr.TaxonomyLineID = n.RefTaxonomyLineID
    INNER JOIN FR_TaxonomyLine rowl ON rowl.TaxonomyVersionID = r.TaxonomyVersionID AND rowl.StatementCode = 'SOCE'
                                   AND rowl.LineCode IN ('FS.SOCE.PROFIT', 'FS.SOCE.CLOSE')
    WHERE r.ReportingRunID = @ReportingRunID
)
GO

-- Area 8 (financial reporting): FinancialReportingDisclosureDAL.

-- The voucher lines behind a disclosure note: the sources of the note's statement lines in the
-- package's run (period role 1) and in its comparative run (period role 2).
CREATE FUNCTION fn_FR_DisclosureNoteTrace (@DisclosurePackageNoteID uniqueidentifier)
RETURNS TABLE
AS
RETURN (
    SELECT CAST(CASE WHEN s.ReportingRunID = p.ReportingRunID THEN 1 ELSE 2 END AS tinyint) AS PeriodRoleCode,
           l.LineCode, l.TitleFa AS LineTitleFa, s.ReportingRunSourceID, s.GAccID, s.GSanadradID, s.GSanadID,
           s.Debit, s.Credit, s.AppliedAmount
    FROM FR_DisclosurePackageNote n
    INNER JOIN FR_DisclosurePackage p ON p.DisclosurePackageID = n.DisclosurePackageID
    INNER JOIN FR_DisclosureDefinition d ON d.DisclosureDefinitionID = n.DisclosureDefinitionID
    INNER JOIN FR_TaxonomyLine l ON l.TaxonomyVersionID = d.TaxonomyVersionID AND l.DisclosureCode = d.DisclosureCode
    INNER JOIN FR_ReportingRunSource s ON s.TaxonomyLineID = l.TaxonomyLineID
                                      AND (s.ReportingRunID = p.ReportingRunID OR s.ReportingRunID = p.ComparativeRunID)
    WHERE n.DisclosurePackageNoteID = @DisclosurePackageNoteID
)
GO

-- The voucher lines of the active related parties in a run's year up to its period end: period
-- role 1 for the lines of the period, 0 before it; MatchLevel tells which detail slot of the line
-- names the party (1 GSubDetailID, 2 GSubDetailID5, 3 GSubDetailID6).
CREATE FUNCTION fn_FR_RelatedPartyMovement (@ReportingRunID uniqueidentifier)
RETURNS TABLE
AS
RETURN (
    SELECT rp.RelatedPartyID, rp.GSubDetailID, rp.RelationTitleFa, ISNULL(rp.PartyTitleOverride, d.SubDetailName) AS PartyName,
           d.SubDetailCode, sr.GSanadradID, h.SanadNo, h.SanadDate, sr.GAccID, sr.Description AS ArticleDescription,
           sr.Debit, sr.Credit,
           CAST(CASE WHEN h.SanadDate >= r.PeriodStart THEN 1 ELSE 0 END AS tinyint) AS InPeriod,
           CASE WHEN sr.GSubDetailID = rp.GSubDetailID THEN 1 WHEN sr.GSubDetailID5 = rp.GSubDetailID THEN 2 ELSE 3 END AS MatchLevel
    FROM FR_ReportingRun r
    CROSS JOIN FR_RelatedParty rp
    LEFT JOIN tblSubDetailGroup d ON d.GSubDetailID = rp.GSubDetailID
    INNER JOIN tblSanad h ON h.FinancialYear = r.FinancialYear AND h.SanadDate <= r.PeriodEnd
                         AND ISNULL(h.Status, 0) < 9 AND h.DeletedBy IS NULL
    INNER JOIN tblSanadrad sr ON sr.GSanadID = h.GSanadID
                             AND (sr.GSubDetailID = rp.GSubDetailID OR sr.GSubDetailID5 = rp.GSubDetailID OR sr.GSubDetailID6 = rp.GSubDetailID)
    WHERE r.ReportingRunID = @ReportingRunID AND rp.IsActive = 1
)
GO

-- FinancialReportingDisclosureDAL (inventory note).
-- The goods lines of a run's year up to its period end: receipts in, issues out (negative
-- quantity and amount), each with its warehouse, goods and date.
CREATE FUNCTION fn_FR_InventoryMovement (@ReportingRunID uniqueidentifier)
RETURNS TABLE
AS
RETURN (
    SELECT h.GInvID, i.GKalaID, h.ReceiptStockDate AS MoveDate, i.Quantity, i.Amount
    FROM FR_ReportingRun r
    INNER JOIN tblReceiptStock h ON h.FinancialYear = r.FinancialYear AND h.ReceiptStockDate <= r.PeriodEnd
    INNER JOIN tblReceiptStockItems i ON i.GReceiptStockID = h.GReceiptStockID
    WHERE r.ReportingRunID = @ReportingRunID
    UNION ALL
    SELECT h.GInvID, i.GKalaID, h.OrderStockDate, -ISNULL(i.Quantity, 0), -ISNULL(i.Amount, 0)
    FROM FR_ReportingRun r
    INNER JOIN tblOrderStock h ON h.FinancialYear = r.FinancialYear AND h.OrderStockDate <= r.PeriodEnd
    INNER JOIN tblOrderStockItems i ON i.GOrderStockID = h.GOrderStockID
    WHERE r.ReportingRunID = @ReportingRunID AND i.GKalaID IS NOT NULL
)
GO
