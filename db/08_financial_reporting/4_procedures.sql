-- Area 8 (financial reporting): FinancialReportingCalculationDAL, FinancialReportingRunDAL.

-- A new revision of the run of a period: the active IR-GPFS version of the year, the mapping set
-- assigned to the year (or the one forced by @MappingSetIDOverride, which must belong to that
-- version), the voucher lines of the year up to @PeriodEnd that the set's active rules match
-- (stored as the run's sources), the lines' amounts (mapped lines from their sources, totals from
-- their children, formula lines from their formulas), the balance checks, and one summary row.
-- Rules: a rule matches a voucher line when all conditions of one of its groups hold (EQ/IN on
-- GAccID, GAccAncestorID, GSubDetailID or OperKind, reversed by Negate); rules run by Priority
-- and a matching rule with StopProcessing keeps later rules off that voucher line. Amount basis
-- 2 (balance) counts the year from its start, the others only the period; opening vouchers
-- (OperKind 1) count only for rules with IncludeOpening. The amount is debit minus credit, or
-- credit minus debit where the normal balance (the rule's override, else the line's) is credit,
-- times the rule's Multiplier. Accounts excluded from the set, cancelled (Status 9 and up) and
-- deleted vouchers are left out.
CREATE PROCEDURE usp_FR_Run_CalculateCore
    @FinancialYear int,
    @PeriodStart char(10),
    @PeriodEnd char(10),
    @MappingSetIDOverride uniqueidentifier = NULL,
    @PresentationProfileIDOverride uniqueidentifier = NULL,
    @ReportingRunID uniqueidentifier = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @TaxonomyVersionID uniqueidentifier, @MappingSetID uniqueidentifier, @ProfileID uniqueidentifier;
    DECLARE @RevisionNo int, @More int, @Guard int;

    IF @PeriodStart IS NULL OR @PeriodEnd IS NULL OR @PeriodStart > @PeriodEnd
        THROW 51240, 'The period of the run is not valid.', 1;

    SELECT TOP (1) @TaxonomyVersionID = v.TaxonomyVersionID
    FROM FR_TaxonomyVersion v
    INNER JOIN FR_TaxonomyFamily f ON f.TaxonomyFamilyID = v.TaxonomyFamilyID
    WHERE f.FamilyCode = 'IR-GPFS' AND f.IsActive = 1 AND v.StatusCode = 10
      AND v.EffectiveFromYear <= @FinancialYear
      AND (v.EffectiveToYear IS NULL OR v.EffectiveToYear >= @FinancialYear)
    ORDER BY v.EffectiveFromYear DESC, v.VersionCode DESC;
    IF @TaxonomyVersionID IS NULL
        THROW 51241, 'No active taxonomy version covers the financial year.', 1;

    SELECT @MappingSetID = a.MappingSetID, @ProfileID = a.PresentationProfileID
    FROM FR_MappingAssignment a
    WHERE a.FinancialYear = @FinancialYear;
    IF @MappingSetIDOverride IS NOT NULL
        SET @MappingSetID = @MappingSetIDOverride;
    IF NOT EXISTS (SELECT 1 FROM FR_MappingSet WHERE MappingSetID = @MappingSetID AND TaxonomyVersionID = @TaxonomyVersionID)
        THROW 51242, 'No mapping set of the taxonomy version is assigned to the financial year.', 1;
    IF @PresentationProfileIDOverride IS NOT NULL
        SET @ProfileID = @PresentationProfileIDOverride;
    IF @ProfileID IS NULL
        SELECT TOP (1) @ProfileID = PresentationProfileID
        FROM FR_PresentationProfile
        WHERE TaxonomyVersionID = @TaxonomyVersionID AND StatusCode = 10
        ORDER BY IsDefault DESC, VersionNo DESC;

    SELECT @RevisionNo = ISNULL(MAX(RevisionNo), 0) + 1
    FROM FR_ReportingRun
    WHERE FinancialYear = @FinancialYear AND PeriodStart = @PeriodStart AND PeriodEnd = @PeriodEnd;

    SET @ReportingRunID = NEWID();
    INSERT INTO FR_ReportingRun (ReportingRunID, FinancialYear, PeriodStart, PeriodEnd, TaxonomyVersionID, MappingSetID,
                                 PresentationProfileID, RevisionNo, StatusCode, CalculationModeCode, TraceModeCode, TraceMaterialized)
    VALUES (@ReportingRunID, @FinancialYear, @PeriodStart, @PeriodEnd, @TaxonomyVersionID, @MappingSetID,
            @ProfileID, @RevisionNo, 0, 1, 1, 1);

    -- The voucher lines of the year up to the period end.
    CREATE TABLE #Src (GSanadradID uniqueidentifier, GSanadID uniqueidentifier, GAccID uniqueidentifier, GSubDetailID uniqueidentifier,
                       Debit decimal(28, 2), Credit decimal(28, 2), SanadDate nvarchar(10), OperKind int);
    INSERT INTO #Src (GSanadradID, GSanadID, GAccID, GSubDetailID, Debit, Credit, SanadDate, OperKind)
    SELECT sr.GSanadradID, s.GSanadID, sr.GAccID, sr.GSubDetailID, sr.Debit, sr.Credit, s.SanadDate, ISNULL(s.OperKind, 0)
    FROM tblSanad s
    INNER JOIN tblSanadrad sr ON sr.GSanadID = s.GSanadID
    WHERE s.FinancialYear = @FinancialYear
      AND s.SanadDate <= @PeriodEnd
      AND ISNULL(s.Status, 0) < 9
      AND s.DeletedBy IS NULL
      AND sr.GAccID IS NOT NULL
      AND NOT EXISTS (SELECT 1 FROM FR_MappingExclusion ex WHERE ex.MappingSetID = @MappingSetID AND ex.GAccID = sr.GAccID);

    -- Each account of those lines with itself and every account above it.
    CREATE TABLE #Anc (GAccID uniqueidentifier, AncestorID uniqueidentifier);
    INSERT INTO #Anc (GAccID, AncestorID) SELECT DISTINCT GAccID, GAccID FROM #Src;
    SET @More = 1;
    WHILE @More > 0
    BEGIN
        INSERT INTO #Anc (GAccID, AncestorID)
        SELECT DISTINCT a.GAccID, c.GParentID
        FROM #Anc a
        INNER JOIN tblCoding c ON c.GAccID = a.AncestorID
        WHERE c.GParentID IS NOT NULL
          AND NOT EXISTS (SELECT 1 FROM #Anc x WHERE x.GAccID = a.GAccID AND x.AncestorID = c.GParentID);
        SET @More = @@ROWCOUNT;
    END

    -- Whether each condition of the set's active rules holds for each voucher line.
    CREATE TABLE #Cond (MappingRuleID uniqueidentifier, ConditionGroupNo smallint, MappingConditionID bigint,
                        GSanadradID uniqueidentifier, Holds int);
    INSERT INTO #Cond (MappingRuleID, ConditionGroupNo, MappingConditionID, GSanadradID, Holds)
    SELECT c.MappingRuleID, c.ConditionGroupNo, c.MappingConditionID, l.GSanadradID,
           CASE WHEN (CASE WHEN c.OperatorCode IN ('EQ', 'IN') AND EXISTS
                           (SELECT 1 FROM FR_MappingConditionValue v
                            WHERE v.MappingConditionID = c.MappingConditionID
                              AND ((c.FieldCode = 'GAccID' AND v.GuidValue = l.GAccID)
                                OR (c.FieldCode = 'GAccAncestorID' AND EXISTS (SELECT 1 FROM #Anc a WHERE a.GAccID = l.GAccID AND a.AncestorID = v.GuidValue))
                                OR (c.FieldCode = 'GSubDetailID' AND v.GuidValue = l.GSubDetailID)
                                OR (c.FieldCode = 'OperKind' AND v.IntValue = l.OperKind)))
                           THEN 1 ELSE 0 END) = (CASE WHEN c.Negate = 1 THEN 0 ELSE 1 END)
                THEN 1 ELSE 0 END
    FROM FR_MappingCondition c
    INNER JOIN FR_MappingRule r ON r.MappingRuleID = c.MappingRuleID
    CROSS JOIN #Src l
    WHERE r.MappingSetID = @MappingSetID AND r.IsActive = 1;

    CREATE TABLE #Match (MappingRuleID uniqueidentifier, GSanadradID uniqueidentifier, Priority int, RuleCode varchar(80), StopProcessing int);
    INSERT INTO #Match (MappingRuleID, GSanadradID, Priority, RuleCode, StopProcessing)
    SELECT DISTINCT g.MappingRuleID, g.GSanadradID, r.Priority, r.RuleCode, r.StopProcessing
    FROM (SELECT h.MappingRuleID, h.GSanadradID
          FROM #Cond h
          GROUP BY h.MappingRuleID, h.GSanadradID, h.ConditionGroupNo
          HAVING MIN(h.Holds) = 1) g
    INNER JOIN FR_MappingRule r ON r.MappingRuleID = g.MappingRuleID;

    DELETE m
    FROM #Match m
    WHERE EXISTS (SELECT 1 FROM #Match p
                  WHERE p.GSanadradID = m.GSanadradID AND p.StopProcessing = 1
                    AND (p.Priority < m.Priority OR (p.Priority = m.Priority AND p.RuleCode < m.RuleCode)));

    INSERT INTO FR_ReportingRunSource (ReportingRunID, TaxonomyLineID, MappingRuleID, GSanadradID, GSanadID, GAccID,
                                       Debit, Credit, AppliedAmount, MatchPriority)
    SELECT @ReportingRunID, r.TaxonomyLineID, r.MappingRuleID, l.GSanadradID, l.GSanadID, l.GAccID, l.Debit, l.Credit,
           (CASE WHEN ISNULL(r.NormalBalanceOverrideCode, tl.NormalBalanceCode) = 2 THEN l.Credit - l.Debit ELSE l.Debit - l.Credit END) * r.Multiplier,
           r.Priority
    FROM #Match m
    INNER JOIN FR_MappingRule r ON r.MappingRuleID = m.MappingRuleID
    INNER JOIN FR_TaxonomyLine tl ON tl.TaxonomyLineID = r.TaxonomyLineID
    INNER JOIN #Src l ON l.GSanadradID = m.GSanadradID
    WHERE tl.IsActive = 1
      AND (r.AmountBasisCode = 2 OR l.SanadDate >= @PeriodStart)
      AND (l.OperKind <> 1 OR r.IncludeOpening = 1)
      AND (r.PeriodFrom IS NULL OR l.SanadDate >= r.PeriodFrom)
      AND (r.PeriodTo IS NULL OR l.SanadDate <= r.PeriodTo);

    INSERT INTO FR_ReportingRunLine (ReportingRunID, TaxonomyLineID, BookAmount, AdjustmentAmount, FormulaAmount, FinalAmount,
                                     MatchedArticleCount, CalculationStatusCode, CalculatedAt)
    SELECT @ReportingRunID, tl.TaxonomyLineID, ISNULL(x.Amount, 0), 0, 0, ISNULL(x.Amount, 0), ISNULL(x.Articles, 0), 1, GETDATE()
    FROM FR_TaxonomyLine tl
    LEFT JOIN (SELECT s.TaxonomyLineID, SUM(s.AppliedAmount) AS Amount, COUNT(DISTINCT s.GSanadradID) AS Articles
               FROM FR_ReportingRunSource s
               WHERE s.ReportingRunID = @ReportingRunID
               GROUP BY s.TaxonomyLineID) x ON x.TaxonomyLineID = tl.TaxonomyLineID
    WHERE tl.TaxonomyVersionID = @TaxonomyVersionID AND tl.IsActive = 1;

    -- Totals and formulas until nothing changes (a formula may use a total and the other way round).
    SET @More = 1;
    SET @Guard = 0;
    WHILE @More > 0 AND @Guard < 100
    BEGIN
        SET @Guard = @Guard + 1;
        UPDATE rl
        SET FinalAmount = x.Amount + rl.AdjustmentAmount
        FROM FR_ReportingRunLine rl
        INNER JOIN FR_TaxonomyLine tl ON tl.TaxonomyLineID = rl.TaxonomyLineID
        INNER JOIN (SELECT c.ParentTaxonomyLineID AS ParentID, SUM(cr.FinalAmount) AS Amount
                    FROM FR_TaxonomyLine c
                    INNER JOIN FR_ReportingRunLine cr ON cr.TaxonomyLineID = c.TaxonomyLineID AND cr.ReportingRunID = @ReportingRunID
                    WHERE c.ParentTaxonomyLineID IS NOT NULL
                    GROUP BY c.ParentTaxonomyLineID) x ON x.ParentID = tl.TaxonomyLineID
        WHERE rl.ReportingRunID = @ReportingRunID
          AND tl.CalculationTypeCode = 2
          AND rl.FinalAmount <> x.Amount + rl.AdjustmentAmount;
        SET @More = @@ROWCOUNT;

        UPDATE rl
        SET FormulaAmount = x.Amount,
            FinalAmount = x.Amount + rl.AdjustmentAmount
        FROM FR_ReportingRunLine rl
        INNER JOIN FR_Formula f ON f.OwnerTaxonomyLineID = rl.TaxonomyLineID AND f.TaxonomyVersionID = @TaxonomyVersionID
                               AND f.FormulaPurposeCode = 1 AND f.IsActive = 1
        INNER JOIN (SELECT root.FormulaID,
                           SUM(CASE n.NodeTypeCode WHEN 2 THEN ISNULL(rr.FinalAmount, 0) * n.MultiplyBy
                                                   WHEN 3 THEN ISNULL(n.ConstantValue, 0) * n.MultiplyBy
                                                   ELSE 0 END) AS Amount
                    FROM FR_FormulaNode root
                    INNER JOIN FR_FormulaNode n ON n.ParentFormulaNodeID = root.FormulaNodeID
                    LEFT JOIN FR_ReportingRunLine rr ON rr.ReportingRunID = @ReportingRunID AND rr.TaxonomyLineID = n.RefTaxonomyLineID
                    WHERE root.ParentFormulaNodeID IS NULL
                    GROUP BY root.FormulaID) x ON x.FormulaID = f.FormulaID
        WHERE rl.ReportingRunID = @ReportingRunID
          AND (rl.FinalAmount <> x.Amount + rl.AdjustmentAmount OR rl.FormulaAmount <> x.Amount);
        SET @More = @More + @@ROWCOUNT;
    END

    -- Balance checks (rule type 1): total assets against total liabilities and equity.
    INSERT INTO FR_ValidationResult (ReportingRunID, ValidationRuleID, RuleCode, SeverityCode, IsPassed, IsBlocking,
                                     DifferenceAmount, TaxonomyLineID, TaxonomyLineID2, ResultMessage)
    SELECT @ReportingRunID, vr.ValidationRuleID, vr.RuleCode, vr.SeverityCode,
           CASE WHEN ABS(ISNULL(a.FinalAmount, 0) - ISNULL(le.FinalAmount, 0)) <= vr.ToleranceAmount THEN 1 ELSE 0 END,
           vr.IsBlocking,
           ISNULL(a.FinalAmount, 0) - ISNULL(le.FinalAmount, 0),
           la.TaxonomyLineID, lle.TaxonomyLineID, vr.RuleTitleFa
    FROM FR_ValidationRule vr
    LEFT JOIN FR_TaxonomyLine la ON la.TaxonomyVersionID = @TaxonomyVersionID AND la.LineCode = 'FS.SFP.A.TOTAL'
    LEFT JOIN FR_ReportingRunLine a ON a.ReportingRunID = @ReportingRunID AND a.TaxonomyLineID = la.TaxonomyLineID
    LEFT JOIN FR_TaxonomyLine lle ON lle.TaxonomyVersionID = @TaxonomyVersionID AND lle.LineCode = 'FS.SFP.LE.TOTAL'
    LEFT JOIN FR_ReportingRunLine le ON le.ReportingRunID = @ReportingRunID AND le.TaxonomyLineID = lle.TaxonomyLineID
    WHERE vr.TaxonomyVersionID = @TaxonomyVersionID AND vr.IsActive = 1 AND vr.RuleTypeCode = 1;

    UPDATE FR_ReportingRun
    SET StatusCode = 10, CalculatedAt = GETDATE()
    WHERE ReportingRunID = @ReportingRunID;

    SELECT r.ReportingRunID, r.RevisionNo, r.FinancialYear, r.PeriodStart, r.PeriodEnd,
           r.MappingSetID, ms.VersionNo AS MappingVersionNo,
           ISNULL(a.FinalAmount, 0) AS AssetsTotal,
           ISNULL(l.FinalAmount, 0) AS LiabilitiesTotal,
           ISNULL(e.FinalAmount, 0) AS EquityTotal,
           ISNULL(le.FinalAmount, 0) AS LiabilitiesEquityTotal,
           ISNULL(a.FinalAmount, 0) - ISNULL(le.FinalAmount, 0) AS BalanceDifference,
           (SELECT COUNT_BIG(*) FROM FR_ReportingRunSource s WHERE s.ReportingRunID = r.ReportingRunID) AS MaterializedSourceCount,
           (SELECT COUNT(*) FROM FR_ReportingRunLine x WHERE x.ReportingRunID = r.ReportingRunID AND x.CalculationStatusCode > 0) AS CalculatedLineCount
    FROM FR_ReportingRun r
    INNER JOIN FR_MappingSet ms ON ms.MappingSetID = r.MappingSetID
    LEFT JOIN FR_TaxonomyLine la ON la.TaxonomyVersionID = r.TaxonomyVersionID AND la.LineCode = 'FS.SFP.A.TOTAL'
    LEFT JOIN FR_ReportingRunLine a ON a.ReportingRunID = r.ReportingRunID AND a.TaxonomyLineID = la.TaxonomyLineID
    LEFT JOIN FR_TaxonomyLine ll ON ll.TaxonomyVersionID = r.TaxonomyVersionID AND ll.LineCode = 'FS.SFP.L.TOTAL'
    LEFT JOIN FR_ReportingRunLine l ON l.ReportingRunID = r.ReportingRunID AND l.TaxonomyLineID = ll.TaxonomyLineID
    LEFT JOIN FR_TaxonomyLine lee ON lee.TaxonomyVersionID = r.TaxonomyVersionID AND lee.LineCode = 'FS.SFP.E.TOTAL'
    LEFT JOIN FR_ReportingRunLine e ON e.ReportingRunID = r.ReportingRunID AND e.TaxonomyLineID = lee.TaxonomyLineID
    LEFT JOIN FR_TaxonomyLine lle ON lle.TaxonomyVersionID = r.TaxonomyVersionID AND lle.LineCode = 'FS.SFP.LE.TOTAL'
    LEFT JOIN FR_ReportingRunLine le ON le.ReportingRunID = r.ReportingRunID AND le.TaxonomyLineID = lle.TaxonomyLineID
    WHERE r.ReportingRunID = @ReportingRunID;
END
GO
-- The sources of one line of a run: each voucher line a rule matched, with its voucher, account,
-- sub-details and the amount it gave the line.
CREATE PROCEDURE usp_FR_Run_Drilldown
    @ReportingRunID uniqueidentifier,
    @TaxonomyLineID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    SELECT s.ReportingRunSourceID, s.ReportingRunID, s.TaxonomyLineID, s.MappingRuleID,
           s.GSanadradID, s.GSanadID, s.GAccID, c.AccCode, c.AccName,
           h.SanadNo, h.SanadDate, CONVERT(nvarchar(10), h.Status) AS SanadStatus, h.OperKind,
           sr.Description AS ArticleDescription,
           d.SubDetailName, d5.SubDetailName AS SubDetailName5, d6.SubDetailName AS SubDetailName6,
           s.Debit, s.Credit, s.AppliedAmount, s.MatchPriority
    FROM FR_ReportingRunSource s
    LEFT JOIN tblSanadrad sr ON sr.GSanadradID = s.GSanadradID
    LEFT JOIN tblSanad h ON h.GSanadID = s.GSanadID
    LEFT JOIN tblCoding c ON c.GAccID = s.GAccID
    LEFT JOIN tblSubDetailGroup d ON d.GSubDetailID = sr.GSubDetailID
    LEFT JOIN tblSubDetailGroup d5 ON d5.GSubDetailID = sr.GSubDetailID5
    LEFT JOIN tblSubDetailGroup d6 ON d6.GSubDetailID = sr.GSubDetailID6
    WHERE s.ReportingRunID = @ReportingRunID
      AND s.TaxonomyLineID = @TaxonomyLineID
    ORDER BY h.SanadDate, h.SanadNo, s.ReportingRunSourceID;
END
GO

-- FinancialReportingCashFlowClassificationDAL.

-- The year's current set: its draft when there is one, else its active set.
CREATE PROCEDURE usp_FR_CashFlowClass_SelectCurrent
    @FinancialYear int
AS
BEGIN
    SET NOCOUNT ON;
    SELECT TOP (1) CashFlowClassificationSetID, FinancialYear, TaxonomyVersionID, BasedOnCashFlowClassificationSetID,
           VersionNo, SetNameFa, StatusCode, IsLocked, Description, CreatedAt, ActivatedAt, UpdatedAt
    FROM FR_CashFlowClassificationSet
    WHERE FinancialYear = @FinancialYear AND StatusCode IN (0, 10)
    ORDER BY CASE WHEN StatusCode = 0 THEN 0 ELSE 1 END, VersionNo DESC;
END
GO
-- The year's draft: the open one, or a new version on the taxonomy of the year that copies the
-- classifications of the year's active set.
CREATE PROCEDURE usp_FR_CashFlowClass_CreateDraft
    @FinancialYear int
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @SetID uniqueidentifier, @BaseID uniqueidentifier, @TaxonomyVersionID uniqueidentifier, @VersionNo int;

    SELECT TOP (1) @SetID = CashFlowClassificationSetID
    FROM FR_CashFlowClassificationSet
    WHERE FinancialYear = @FinancialYear AND StatusCode = 0 AND IsLocked = 0
    ORDER BY VersionNo DESC;

    IF @SetID IS NULL
    BEGIN
        SELECT TOP (1) @TaxonomyVersionID = v.TaxonomyVersionID
        FROM FR_TaxonomyVersion v
        INNER JOIN FR_TaxonomyFamily f ON f.TaxonomyFamilyID = v.TaxonomyFamilyID
        WHERE f.FamilyCode = 'IR-GPFS' AND f.IsActive = 1 AND v.StatusCode = 10
          AND v.EffectiveFromYear <= @FinancialYear
          AND (v.EffectiveToYear IS NULL OR v.EffectiveToYear >= @FinancialYear)
        ORDER BY v.EffectiveFromYear DESC, v.VersionCode DESC;
        IF @TaxonomyVersionID IS NULL
            THROW 51241, 'No active taxonomy version covers the financial year.', 1;

        SELECT TOP (1) @BaseID = CashFlowClassificationSetID
        FROM FR_CashFlowClassificationSet
        WHERE FinancialYear = @FinancialYear AND StatusCode = 10
        ORDER BY VersionNo DESC;
        SELECT @VersionNo = ISNULL(MAX(VersionNo), 0) + 1 FROM FR_CashFlowClassificationSet WHERE FinancialYear = @FinancialYear;

        SET @SetID = NEWID();
        INSERT INTO FR_CashFlowClassificationSet (CashFlowClassificationSetID, FinancialYear, TaxonomyVersionID,
                    BasedOnCashFlowClassificationSetID, VersionNo, SetNameFa, StatusCode, IsLocked, Description)
        VALUES (@SetID, @FinancialYear, @TaxonomyVersionID, @BaseID, @VersionNo,
                N'طبقه‌بندی جریان‌های نقدی سال ' + CONVERT(nvarchar(10), @FinancialYear), 0, 0,
                CASE WHEN @BaseID IS NULL THEN N'New cash-flow classification' ELSE N'Draft cloned from the active classification' END);

        INSERT INTO FR_CashFlowAccountClassification (CashFlowAccountClassificationID, CashFlowClassificationSetID, GAccID,
                    DirectionCode, TargetTaxonomyLineID, Reason)
        SELECT NEWID(), @SetID, GAccID, DirectionCode, TargetTaxonomyLineID, Reason
        FROM FR_CashFlowAccountClassification
        WHERE CashFlowClassificationSetID = @BaseID;
    END

    SELECT CashFlowClassificationSetID, FinancialYear, TaxonomyVersionID, BasedOnCashFlowClassificationSetID,
           VersionNo, SetNameFa, StatusCode, IsLocked, Description, CreatedAt, ActivatedAt, UpdatedAt
    FROM FR_CashFlowClassificationSet
    WHERE CashFlowClassificationSetID = @SetID;
END
GO
-- The cash-flow lines of the set's taxonomy that take classifications.
CREATE PROCEDURE usp_FR_CashFlowClass_SelectTargets
    @CashFlowClassificationSetID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    SELECT l.TaxonomyLineID, l.LineCode, l.TitleFa, l.DisplayOrder
    FROM FR_CashFlowClassificationSet s
    INNER JOIN FR_TaxonomyLine l ON l.TaxonomyVersionID = s.TaxonomyVersionID
    WHERE s.CashFlowClassificationSetID = @CashFlowClassificationSetID
      AND l.StatementCode = 'CF' AND l.IsActive = 1 AND l.AllowMapping = 1
    ORDER BY l.DisplayOrder, l.LineCode;
END
GO
-- Each counterpart account and direction of the year's cash movements, with the line the run
-- mapped the account to and its classification in the set.
CREATE PROCEDURE usp_FR_CashFlowClass_SelectCandidates
    @FinancialYear int,
    @CashFlowClassificationSetID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    SELECT m.ReportingRunID, m.GAccID, c.AccCode, c.AccName, m.DirectionCode,
           CASE m.DirectionCode WHEN 1 THEN N'دریافت وجه نقد' ELSE N'پرداخت وجه نقد' END AS DirectionTitle,
           cp.TaxonomyLineID AS CounterpartTaxonomyLineID, cpl.LineCode AS CounterpartLineCode, cpl.TitleFa AS CounterpartLineTitle,
           m.AllocationCount, m.DocumentCount, m.NetAmount, ABS(m.NetAmount) AS AbsoluteAmount,
           k.CashFlowAccountClassificationID, k.TargetTaxonomyLineID AS CurrentTargetTaxonomyLineID,
           tl.LineCode AS CurrentTargetLineCode, tl.TitleFa AS CurrentTargetLineTitle, k.Reason AS CurrentReason
    FROM (SELECT ReportingRunID, GAccID, DirectionCode, COUNT_BIG(*) AS AllocationCount,
                 COUNT(DISTINCT GSanadID) AS DocumentCount, SUM(NetAmount) AS NetAmount
          FROM dbo.fn_FR_CashFlowMovement(@FinancialYear)
          GROUP BY ReportingRunID, GAccID, DirectionCode) m
    INNER JOIN tblCoding c ON c.GAccID = m.GAccID
    OUTER APPLY (SELECT TOP (1) s.TaxonomyLineID FROM FR_ReportingRunSource s
                 WHERE s.ReportingRunID = m.ReportingRunID AND s.GAccID = m.GAccID
                 ORDER BY s.MatchPriority, s.ReportingRunSourceID) cp
    LEFT JOIN FR_TaxonomyLine cpl ON cpl.TaxonomyLineID = cp.TaxonomyLineID
    LEFT JOIN FR_CashFlowAccountClassification k ON k.CashFlowClassificationSetID = @CashFlowClassificationSetID
                                                AND k.GAccID = m.GAccID AND k.DirectionCode = m.DirectionCode
    LEFT JOIN FR_TaxonomyLine tl ON tl.TaxonomyLineID = k.TargetTaxonomyLineID
    ORDER BY c.AccCode, m.DirectionCode;
END
GO
CREATE PROCEDURE usp_FR_CashFlowClass_Save
    @CashFlowClassificationSetID uniqueidentifier,
    @GAccID uniqueidentifier,
    @DirectionCode tinyint,
    @TargetTaxonomyLineID uniqueidentifier,
    @Reason nvarchar(500)
AS
BEGIN
    SET NOCOUNT ON;
    IF NOT EXISTS (SELECT 1 FROM FR_CashFlowClassificationSet WHERE CashFlowClassificationSetID = @CashFlowClassificationSetID AND StatusCode = 0 AND IsLocked = 0)
        THROW 51250, 'Cash-flow classification set is not an editable draft.', 1;
    IF @DirectionCode NOT IN (1, 2)
        THROW 51251, 'Cash-flow direction is not valid.', 1;
    IF NOT EXISTS (SELECT 1 FROM FR_CashFlowClassificationSet s
                   INNER JOIN FR_TaxonomyLine l ON l.TaxonomyVersionID = s.TaxonomyVersionID
                   WHERE s.CashFlowClassificationSetID = @CashFlowClassificationSetID AND l.TaxonomyLineID = @TargetTaxonomyLineID
                     AND l.StatementCode = 'CF' AND l.IsActive = 1 AND l.AllowMapping = 1)
        THROW 51252, 'Target is not a cash-flow line of the set''s taxonomy.', 1;

    IF EXISTS (SELECT 1 FROM FR_CashFlowAccountClassification
               WHERE CashFlowClassificationSetID = @CashFlowClassificationSetID AND GAccID = @GAccID AND DirectionCode = @DirectionCode)
        UPDATE FR_CashFlowAccountClassification
        SET TargetTaxonomyLineID = @TargetTaxonomyLineID, Reason = @Reason, UpdatedAt = GETDATE()
        WHERE CashFlowClassificationSetID = @CashFlowClassificationSetID AND GAccID = @GAccID AND DirectionCode = @DirectionCode;
    ELSE
        INSERT INTO FR_CashFlowAccountClassification (CashFlowAccountClassificationID, CashFlowClassificationSetID, GAccID,
                    DirectionCode, TargetTaxonomyLineID, Reason)
        VALUES (NEWID(), @CashFlowClassificationSetID, @GAccID, @DirectionCode, @TargetTaxonomyLineID, @Reason);

    UPDATE FR_CashFlowClassificationSet SET UpdatedAt = GETDATE() WHERE CashFlowClassificationSetID = @CashFlowClassificationSetID;
END
GO
CREATE PROCEDURE usp_FR_CashFlowClass_Delete
    @CashFlowClassificationSetID uniqueidentifier,
    @GAccID uniqueidentifier,
    @DirectionCode tinyint
AS
BEGIN
    SET NOCOUNT ON;
    IF NOT EXISTS (SELECT 1 FROM FR_CashFlowClassificationSet WHERE CashFlowClassificationSetID = @CashFlowClassificationSetID AND StatusCode = 0 AND IsLocked = 0)
        THROW 51250, 'Cash-flow classification set is not an editable draft.', 1;
    DELETE FROM FR_CashFlowAccountClassification
    WHERE CashFlowClassificationSetID = @CashFlowClassificationSetID AND GAccID = @GAccID AND DirectionCode = @DirectionCode;
    UPDATE FR_CashFlowClassificationSet SET UpdatedAt = GETDATE() WHERE CashFlowClassificationSetID = @CashFlowClassificationSetID;
END
GO
-- How many of the year's candidates the set classifies; a draft of the year with none left
-- unclassified can be activated.
CREATE PROCEDURE usp_FR_CashFlowClass_Validate
    @FinancialYear int,
    @CashFlowClassificationSetID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @Total int, @Resolved int;
    SELECT @Total = COUNT(*),
           @Resolved = ISNULL(SUM(CASE WHEN EXISTS (SELECT 1 FROM FR_CashFlowAccountClassification k
                                                    WHERE k.CashFlowClassificationSetID = @CashFlowClassificationSetID
                                                      AND k.GAccID = m.GAccID AND k.DirectionCode = m.DirectionCode)
                                       THEN 1 ELSE 0 END), 0)
    FROM (SELECT DISTINCT GAccID, DirectionCode FROM dbo.fn_FR_CashFlowMovement(@FinancialYear)) m;

    SELECT @Total AS TotalCandidateCount, @Resolved AS ResolvedCandidateCount, @Total - @Resolved AS UnresolvedCandidateCount,
           CAST(CASE WHEN @Total = @Resolved
                      AND EXISTS (SELECT 1 FROM FR_CashFlowClassificationSet
                                  WHERE CashFlowClassificationSetID = @CashFlowClassificationSetID AND FinancialYear = @FinancialYear
                                    AND StatusCode = 0 AND IsLocked = 0)
                     THEN 1 ELSE 0 END AS bit) AS CanActivate;
END
GO
-- Activates a complete draft of the year and retires the set it replaces.
CREATE PROCEDURE usp_FR_CashFlowClass_Activate
    @FinancialYear int,
    @CashFlowClassificationSetID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    IF NOT EXISTS (SELECT 1 FROM FR_CashFlowClassificationSet
                   WHERE CashFlowClassificationSetID = @CashFlowClassificationSetID AND FinancialYear = @FinancialYear
                     AND StatusCode = 0 AND IsLocked = 0)
        THROW 51250, 'Cash-flow classification set is not an editable draft.', 1;
    IF EXISTS (SELECT 1 FROM (SELECT DISTINCT GAccID, DirectionCode FROM dbo.fn_FR_CashFlowMovement(@FinancialYear)) m
               WHERE NOT EXISTS (SELECT 1 FROM FR_CashFlowAccountClassification k
                                 WHERE k.CashFlowClassificationSetID = @CashFlowClassificationSetID
                                   AND k.GAccID = m.GAccID AND k.DirectionCode = m.DirectionCode))
        THROW 51253, 'Some cash movements of the year are not classified.', 1;

    UPDATE FR_CashFlowClassificationSet
    SET StatusCode = 90, UpdatedAt = GETDATE()
    WHERE FinancialYear = @FinancialYear AND StatusCode = 10;
    UPDATE FR_CashFlowClassificationSet
    SET StatusCode = 10, IsLocked = 1, ActivatedAt = GETDATE(), UpdatedAt = GETDATE()
    WHERE CashFlowClassificationSetID = @CashFlowClassificationSetID;
END
GO

-- FinancialReportingEquityChangesDAL.

-- One row per SOCE line of the run's taxonomy, one amount per equity column and their total.
CREATE PROCEDURE usp_FR_SOCE_SelectMatrix
    @ReportingRunID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    SELECT r.ReportingRunID, r.FinancialYear, r.RevisionNo,
           l.TaxonomyLineID AS RowTaxonomyLineID, l.LineCode AS RowCode, l.TitleFa AS RowTitleFa, l.DisplayOrder,
           ISNULL(SUM(CASE WHEN t.ColumnCode = 'CAPITAL' THEN t.Amount END), 0) AS Capital,
           ISNULL(SUM(CASE WHEN t.ColumnCode = 'SHARE_PREMIUM' THEN t.Amount END), 0) AS SharePremium,
           ISNULL(SUM(CASE WHEN t.ColumnCode = 'TREASURY' THEN t.Amount END), 0) AS Treasury,
           ISNULL(SUM(CASE WHEN t.ColumnCode = 'LEGAL_RESERVE' THEN t.Amount END), 0) AS LegalReserve,
           ISNULL(SUM(CASE WHEN t.ColumnCode = 'OTHER_RESERVE' THEN t.Amount END), 0) AS OtherReserve,
           ISNULL(SUM(CASE WHEN t.ColumnCode = 'REVALUATION' THEN t.Amount END), 0) AS Revaluation,
           ISNULL(SUM(CASE WHEN t.ColumnCode = 'FX_RESERVE' THEN t.Amount END), 0) AS FxReserve,
           ISNULL(SUM(CASE WHEN t.ColumnCode = 'OCI_RESERVE' THEN t.Amount END), 0) AS OciReserve,
           ISNULL(SUM(CASE WHEN t.ColumnCode = 'RETAINED_EARNINGS' THEN t.Amount END), 0) AS RetainedEarnings,
           ISNULL(SUM(CASE WHEN t.ColumnCode = 'OTHER_EQUITY' THEN t.Amount END), 0) AS OtherEquity,
           ISNULL(SUM(t.Amount), 0) AS Total
    FROM FR_ReportingRun r
    INNER JOIN FR_TaxonomyLine l ON l.TaxonomyVersionID = r.TaxonomyVersionID AND l.StatementCode = 'SOCE' AND l.IsActive = 1
    LEFT JOIN dbo.fn_FR_SOCETrace(@ReportingRunID) t ON t.RowTaxonomyLineID = l.TaxonomyLineID
    WHERE r.ReportingRunID = @ReportingRunID
    GROUP BY r.ReportingRunID, r.FinancialYear, r.RevisionNo, l.TaxonomyLineID, l.LineCode, l.TitleFa, l.DisplayOrder
    ORDER BY l.DisplayOrder, l.LineCode;
END
GO
-- What makes up one row of the matrix, column by column.
CREATE PROCEDURE usp_FR_SOCE_SelectTrace
    @ReportingRunID uniqueidentifier,
    @RowTaxonomyLineID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    SELECT CAST(ROW_NUMBER() OVER (ORDER BY t.ColumnCode, t.TraceTypeCode, h.SanadDate, h.SanadNo, t.SourceID) AS bigint) AS EquityChangeTraceID,
           t.ReportingRunID, t.RowTaxonomyLineID, t.ColumnCode, t.ColumnTitleFa, t.TraceTypeCode,
           CASE t.TraceTypeCode WHEN 1 THEN N'آرتیکل سند' ELSE N'قلم صورت مالی' END AS TraceTypeTitleFa,
           h.SanadNo, h.SanadDate, c.AccCode, c.AccName, sr.Description AS ArticleDescription,
           sl.LineCode AS SourceLineCode, sl.TitleFa AS SourceLineTitleFa, t.Amount,
           CASE t.TraceTypeCode WHEN 1 THEN N'Voucher line mapped to ' + sl.LineCode ELSE N'Formula reference to ' + sl.LineCode END AS TraceDescription
    FROM dbo.fn_FR_SOCETrace(@ReportingRunID) t
    LEFT JOIN tblSanad h ON h.GSanadID = t.GSanadID
    LEFT JOIN tblSanadrad sr ON sr.GSanadradID = t.GSanadradID
    LEFT JOIN tblCoding c ON c.GAccID = t.GAccID
    LEFT JOIN FR_TaxonomyLine sl ON sl.TaxonomyLineID = t.SourceTaxonomyLineID
    WHERE t.RowTaxonomyLineID = @RowTaxonomyLineID
    ORDER BY t.ColumnCode, t.TraceTypeCode, h.SanadDate, h.SanadNo, t.SourceID;
END
GO

-- FinancialReportingCalculationDAL (presentation and snapshots), FinancialReportingPrintDAL and
-- FinancialReportingDisclosureDAL (manual borrowing and tax rows, related parties).

-- A statement as a profile presents it: the profile's visible lines of the statement with the
-- run's final amount, the comparative run's when one is given, the change and its percentage of
-- the comparative amount (NULL when that is 0).
CREATE PROCEDURE usp_FR_Presentation_Select
    @ReportingRunID uniqueidentifier,
    @ComparativeRunID uniqueidentifier = NULL,
    @PresentationProfileID uniqueidentifier,
    @StatementCode varchar(10)
AS
BEGIN
    SET NOCOUNT ON;
    SELECT pl.PresentationLineID, l.TaxonomyLineID, l.StatementCode, l.LineCode, l.TitleFa, pl.NoteReference,
           pl.DisplayOrder, CONVERT(int, pl.IndentLevel) AS IndentLevel, pl.IsBold, l.NodeTypeCode,
           ISNULL(cur.FinalAmount, 0) AS CurrentAmount,
           CASE WHEN @ComparativeRunID IS NULL THEN NULL ELSE ISNULL(cmp.FinalAmount, 0) END AS ComparativeAmount,
           CASE WHEN @ComparativeRunID IS NULL THEN NULL ELSE ISNULL(cur.FinalAmount, 0) - ISNULL(cmp.FinalAmount, 0) END AS ChangeAmount,
           CASE WHEN @ComparativeRunID IS NULL OR ISNULL(cmp.FinalAmount, 0) = 0 THEN NULL
                ELSE CAST((ISNULL(cur.FinalAmount, 0) - cmp.FinalAmount) * 100 / ABS(cmp.FinalAmount) AS decimal(18, 2)) END AS ChangePercent
    FROM FR_PresentationLine pl
    INNER JOIN FR_TaxonomyLine l ON l.TaxonomyLineID = pl.TaxonomyLineID
    INNER JOIN FR_ReportingRun r ON r.ReportingRunID = @ReportingRunID AND r.TaxonomyVersionID = l.TaxonomyVersionID
    LEFT JOIN FR_ReportingRunLine cur ON cur.ReportingRunID = @ReportingRunID AND cur.TaxonomyLineID = l.TaxonomyLineID
    LEFT JOIN FR_ReportingRunLine cmp ON cmp.ReportingRunID = @ComparativeRunID AND cmp.TaxonomyLineID = l.TaxonomyLineID
    WHERE pl.PresentationProfileID = @PresentationProfileID
      AND pl.IsVisible = 1
      AND l.StatementCode = @StatementCode
    ORDER BY pl.DisplayOrder, l.LineCode;
END
GO
-- Freezes the profile's lines of every statement with the run's (and the comparative run's)
-- amounts as the run's next snapshot, and returns it.
CREATE PROCEDURE usp_FR_Presentation_CreateSnapshot
    @ReportingRunID uniqueidentifier,
    @ComparativeRunID uniqueidentifier = NULL,
    @PresentationProfileID uniqueidentifier,
    @ScaleCode tinyint,
    @SnapshotTitleFa nvarchar(300) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @SnapshotID uniqueidentifier, @SnapshotNo int;
    IF NOT EXISTS (SELECT 1 FROM FR_ReportingRun WHERE ReportingRunID = @ReportingRunID AND StatusCode >= 10 AND StatusCode <> 99)
        THROW 51260, 'The run is not calculated.', 1;
    IF NOT EXISTS (SELECT 1 FROM FR_PresentationProfile p INNER JOIN FR_ReportingRun r ON r.TaxonomyVersionID = p.TaxonomyVersionID
                   WHERE r.ReportingRunID = @ReportingRunID AND p.PresentationProfileID = @PresentationProfileID)
        THROW 51261, 'The presentation profile does not belong to the run''s taxonomy.', 1;

    SELECT @SnapshotNo = ISNULL(MAX(SnapshotNo), 0) + 1 FROM FR_PresentationSnapshot WHERE ReportingRunID = @ReportingRunID;
    SET @SnapshotID = NEWID();
    INSERT INTO FR_PresentationSnapshot (PresentationSnapshotID, ReportingRunID, ComparativeRunID, PresentationProfileID,
                                         SnapshotNo, StatusCode, ScaleCode, SnapshotTitleFa)
    VALUES (@SnapshotID, @ReportingRunID, @ComparativeRunID, @PresentationProfileID, @SnapshotNo, 10, @ScaleCode, @SnapshotTitleFa);

    INSERT INTO FR_PresentationSnapshotLine (PresentationSnapshotID, TaxonomyLineID, StatementCode, LineCode, TitleFa, NoteReference,
                                             DisplayOrder, IndentLevel, IsBold, CurrentAmount, ComparativeAmount)
    SELECT @SnapshotID, l.TaxonomyLineID, l.StatementCode, l.LineCode, l.TitleFa, pl.NoteReference,
           pl.DisplayOrder, pl.IndentLevel, pl.IsBold, ISNULL(cur.FinalAmount, 0),
           CASE WHEN @ComparativeRunID IS NULL THEN NULL ELSE ISNULL(cmp.FinalAmount, 0) END
    FROM FR_PresentationLine pl
    INNER JOIN FR_TaxonomyLine l ON l.TaxonomyLineID = pl.TaxonomyLineID
    LEFT JOIN FR_ReportingRunLine cur ON cur.ReportingRunID = @ReportingRunID AND cur.TaxonomyLineID = l.TaxonomyLineID
    LEFT JOIN FR_ReportingRunLine cmp ON cmp.ReportingRunID = @ComparativeRunID AND cmp.TaxonomyLineID = l.TaxonomyLineID
    WHERE pl.PresentationProfileID = @PresentationProfileID AND pl.IsVisible = 1;

    SELECT s.PresentationSnapshotID, s.ReportingRunID, s.ComparativeRunID, s.PresentationProfileID, s.SnapshotNo,
           s.StatusCode, s.ScaleCode, s.SnapshotTitleFa, s.CreatedAt,
           (SELECT COUNT(*) FROM FR_PresentationSnapshotLine x WHERE x.PresentationSnapshotID = s.PresentationSnapshotID) AS LineCount
    FROM FR_PresentationSnapshot s
    WHERE s.PresentationSnapshotID = @SnapshotID;
END
GO
-- The notes of the newest disclosure package of the snapshot's run and profile, as they read now
-- (with its inventory and fixed-asset schedules).
CREATE PROCEDURE usp_FR_DisclosureNoteContent_FreezeSnapshot
    @PresentationSnapshotID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @PackageID uniqueidentifier, @HasComparative bit;
    SELECT TOP (1) @PackageID = p.DisclosurePackageID,
           @HasComparative = CASE WHEN s.ComparativeRunID IS NULL THEN 0 ELSE 1 END
    FROM FR_PresentationSnapshot s
    INNER JOIN FR_DisclosurePackage p ON p.ReportingRunID = s.ReportingRunID AND p.PresentationProfileID = s.PresentationProfileID
    WHERE s.PresentationSnapshotID = @PresentationSnapshotID
    ORDER BY p.CreatedAt DESC;

    DELETE FROM FR_PresentationSnapshotNote WHERE PresentationSnapshotID = @PresentationSnapshotID;
    DELETE FROM FR_PresentationSnapshotNoteRow WHERE PresentationSnapshotID = @PresentationSnapshotID;
    DELETE FROM FR_PresentationSnapshotInventoryRow WHERE PresentationSnapshotID = @PresentationSnapshotID;
    DELETE FROM FR_PresentationSnapshotPPERow WHERE PresentationSnapshotID = @PresentationSnapshotID;
    IF @PackageID IS NULL
        RETURN;

    INSERT INTO FR_PresentationSnapshotNote (PresentationSnapshotID, NoteCode, TitleFa, DisplayOrder, NarrativeText, ContentStatusCode)
    SELECT @PresentationSnapshotID, d.DisclosureCode, d.TitleFa, n.NoteNo, n.NarrativeText, n.ContentStatusCode
    FROM FR_DisclosurePackageNote n
    INNER JOIN FR_DisclosureDefinition d ON d.DisclosureDefinitionID = n.DisclosureDefinitionID
    WHERE n.DisclosurePackageID = @PackageID;

    -- The schedule of each note that has one: a row per account behind it, then the total row.
    INSERT INTO FR_PresentationSnapshotNoteRow (PresentationSnapshotID, NoteCode, RowKey, GAccID, AccCode, RowTitleFa, SortOrder,
                                                CurrentAmount, ComparativeAmount, IsTotalRow)
    SELECT @PresentationSnapshotID, x.DisclosureCode, CONVERT(nvarchar(36), x.GAccID), x.GAccID, c.AccCode, c.AccName,
           CONVERT(int, ROW_NUMBER() OVER (PARTITION BY x.DisclosureCode ORDER BY c.AccCode)),
           x.CurrentAmount, CASE WHEN @HasComparative = 1 THEN x.ComparativeAmount END, 0
    FROM (SELECT d.DisclosureCode, src.GAccID,
                 SUM(CASE WHEN src.ReportingRunID = p.ReportingRunID THEN src.AppliedAmount ELSE 0 END) AS CurrentAmount,
                 SUM(CASE WHEN src.ReportingRunID = p.ReportingRunID THEN 0 ELSE src.AppliedAmount END) AS ComparativeAmount
          FROM FR_DisclosurePackage p
          INNER JOIN FR_DisclosurePackageNote n ON n.DisclosurePackageID = p.DisclosurePackageID
          INNER JOIN FR_DisclosureDefinition d ON d.DisclosureDefinitionID = n.DisclosureDefinitionID
          INNER JOIN FR_TaxonomyLine l ON l.TaxonomyVersionID = d.TaxonomyVersionID AND l.DisclosureCode = d.DisclosureCode
          INNER JOIN FR_ReportingRunSource src ON src.TaxonomyLineID = l.TaxonomyLineID
                                              AND (src.ReportingRunID = p.ReportingRunID OR src.ReportingRunID = p.ComparativeRunID)
          WHERE p.DisclosurePackageID = @PackageID AND d.ScheduleTitleFa IS NOT NULL
          GROUP BY d.DisclosureCode, src.GAccID) x
    LEFT JOIN tblCoding c ON c.GAccID = x.GAccID;

    INSERT INTO FR_PresentationSnapshotNoteRow (PresentationSnapshotID, NoteCode, RowKey, GAccID, AccCode, RowTitleFa, SortOrder,
                                                CurrentAmount, ComparativeAmount, IsTotalRow)
    SELECT @PresentationSnapshotID, NoteCode, N'TOTAL', NULL, NULL, N'جمع', MAX(SortOrder) + 1,
           SUM(CurrentAmount), SUM(ComparativeAmount), 1
    FROM FR_PresentationSnapshotNoteRow
    WHERE PresentationSnapshotID = @PresentationSnapshotID
    GROUP BY NoteCode;

    EXEC dbo.usp_FR_DisclosureSchedules_FreezeSnapshot @PresentationSnapshotID, @PackageID, @HasComparative;
END
GO
-- Each active related party's balances over the snapshot run's year.
CREATE PROCEDURE usp_FR_DisclosureRelatedParty_FreezeSnapshot
    @PresentationSnapshotID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    DELETE FROM FR_PresentationSnapshotRelatedParty WHERE PresentationSnapshotID = @PresentationSnapshotID;
    INSERT INTO FR_PresentationSnapshotRelatedParty (PresentationSnapshotID, RelatedPartyID, GSubDetailID, RelationTitleFa, PartyName,
                SubDetailCode, CurrentOpeningBalance, CurrentDebit, CurrentCredit, CurrentMovementCount)
    SELECT s.PresentationSnapshotID, rp.RelatedPartyID, rp.GSubDetailID, rp.RelationTitleFa,
           ISNULL(rp.PartyTitleOverride, d.SubDetailName), d.SubDetailCode,
           ISNULL(SUM(CASE WHEN h.SanadDate < r.PeriodStart THEN sr.Debit - sr.Credit END), 0),
           ISNULL(SUM(CASE WHEN h.SanadDate >= r.PeriodStart THEN sr.Debit END), 0),
           ISNULL(SUM(CASE WHEN h.SanadDate >= r.PeriodStart THEN sr.Credit END), 0),
           COUNT_BIG(CASE WHEN h.SanadDate >= r.PeriodStart THEN sr.GSanadradID END)
    FROM FR_PresentationSnapshot s
    INNER JOIN FR_ReportingRun r ON r.ReportingRunID = s.ReportingRunID
    CROSS JOIN FR_RelatedParty rp
    LEFT JOIN tblSubDetailGroup d ON d.GSubDetailID = rp.GSubDetailID
    LEFT JOIN tblSanadrad sr ON sr.GSubDetailID = rp.GSubDetailID
    LEFT JOIN tblSanad h ON h.GSanadID = sr.GSanadID AND h.FinancialYear = r.FinancialYear AND h.SanadDate <= r.PeriodEnd
                        AND ISNULL(h.Status, 0) < 9 AND h.DeletedBy IS NULL
    WHERE s.PresentationSnapshotID = @PresentationSnapshotID AND rp.IsActive = 1
    GROUP BY s.PresentationSnapshotID, rp.RelatedPartyID, rp.GSubDetailID, rp.RelationTitleFa, rp.PartyTitleOverride, d.SubDetailName, d.SubDetailCode;

    UPDATE f
    SET ComparativeOpeningBalance = ISNULL(x.Opening, 0), ComparativeDebit = ISNULL(x.Debit, 0),
        ComparativeCredit = ISNULL(x.Credit, 0), ComparativeMovementCount = ISNULL(x.Movements, 0)
    FROM FR_PresentationSnapshotRelatedParty f
    INNER JOIN FR_PresentationSnapshot s ON s.PresentationSnapshotID = f.PresentationSnapshotID
    INNER JOIN FR_ReportingRun c ON c.ReportingRunID = s.ComparativeRunID
    LEFT JOIN (SELECT sr.GSubDetailID,
                      SUM(CASE WHEN h.SanadDate < c2.PeriodStart THEN sr.Debit - sr.Credit END) AS Opening,
                      SUM(CASE WHEN h.SanadDate >= c2.PeriodStart THEN sr.Debit END) AS Debit,
                      SUM(CASE WHEN h.SanadDate >= c2.PeriodStart THEN sr.Credit END) AS Credit,
                      COUNT_BIG(CASE WHEN h.SanadDate >= c2.PeriodStart THEN sr.GSanadradID END) AS Movements
               FROM FR_PresentationSnapshot s2
               INNER JOIN FR_ReportingRun c2 ON c2.ReportingRunID = s2.ComparativeRunID
               INNER JOIN tblSanad h ON h.FinancialYear = c2.FinancialYear AND h.SanadDate <= c2.PeriodEnd
                                    AND ISNULL(h.Status, 0) < 9 AND h.DeletedBy IS NULL
               INNER JOIN tblSanadrad sr ON sr.GSanadID = h.GSanadID
               WHERE s2.PresentationSnapshotID = @PresentationSnapshotID
               GROUP BY sr.GSubDetailID) x ON x.GSubDetailID = f.GSubDetailID
    WHERE f.PresentationSnapshotID = @PresentationSnapshotID;
END
GO
-- Copies of the run's active manual borrowing rows, kept under the snapshot.
CREATE PROCEDURE usp_FR_DisclosureBorrowingManual_FreezeSnapshot
    @PresentationSnapshotID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    DELETE FROM FR_DisclosureBorrowingManual WHERE PresentationSnapshotID = @PresentationSnapshotID;
    INSERT INTO FR_DisclosureBorrowingManual (BorrowingRowID, ReportingRunID, SortOrder, LenderName, FacilityTypeTitle, ContractNo,
                ReceiveDate, MaturityDate, InterestRateTitle, CurrentOpeningBalance, CurrentDrawdownAmount, CurrentPrincipalRepayment,
                CurrentClosingBalance, CurrentFinanceCost, CurrentPortion, CurrentNonCurrentPortion, ComparativeOpeningBalance,
                ComparativeDrawdownAmount, ComparativePrincipalRepayment, ComparativeClosingBalance, ComparativeFinanceCost,
                ComparativeCurrentPortion, ComparativeNonCurrentPortion, CollateralDescription, Notes, IsActive, PresentationSnapshotID)
    SELECT NEWID(), b.ReportingRunID, b.SortOrder, b.LenderName, b.FacilityTypeTitle, b.ContractNo,
           b.ReceiveDate, b.MaturityDate, b.InterestRateTitle, b.CurrentOpeningBalance, b.CurrentDrawdownAmount, b.CurrentPrincipalRepayment,
           b.CurrentClosingBalance, b.CurrentFinanceCost, b.CurrentPortion, b.CurrentNonCurrentPortion, b.ComparativeOpeningBalance,
           b.ComparativeDrawdownAmount, b.ComparativePrincipalRepayment, b.ComparativeClosingBalance, b.ComparativeFinanceCost,
           b.ComparativeCurrentPortion, b.ComparativeNonCurrentPortion, b.CollateralDescription, b.Notes, b.IsActive, s.PresentationSnapshotID
    FROM FR_PresentationSnapshot s
    INNER JOIN FR_DisclosureBorrowingManual b ON b.ReportingRunID = s.ReportingRunID AND b.PresentationSnapshotID IS NULL AND b.IsActive = 1
    WHERE s.PresentationSnapshotID = @PresentationSnapshotID;
END
GO
-- Copies of the run's active manual tax rows, kept under the snapshot.
CREATE PROCEDURE usp_FR_DisclosureTax_FreezeSnapshot
    @PresentationSnapshotID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    DELETE FROM FR_DisclosureTaxManual WHERE PresentationSnapshotID = @PresentationSnapshotID;
    INSERT INTO FR_DisclosureTaxManual (TaxManualRowID, ReportingRunID, SectionCode, RowCode, RowTitleFa, SortOrder, IsPercent,
                CurrentAmount, ComparativeAmount, Notes, IsSystemRow, IsActive, PresentationSnapshotID)
    SELECT NEWID(), t.ReportingRunID, t.SectionCode, t.RowCode, t.RowTitleFa, t.SortOrder, t.IsPercent,
           t.CurrentAmount, t.ComparativeAmount, t.Notes, t.IsSystemRow, t.IsActive, s.PresentationSnapshotID
    FROM FR_PresentationSnapshot s
    INNER JOIN FR_DisclosureTaxManual t ON t.ReportingRunID = s.ReportingRunID AND t.PresentationSnapshotID IS NULL AND t.IsActive = 1
    WHERE s.PresentationSnapshotID = @PresentationSnapshotID;
END
GO
-- The manual borrowing rows of a run (not the frozen copies).
CREATE PROCEDURE usp_FR_DisclosureBorrowingManual_Select
    @ReportingRunID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    SELECT BorrowingRowID, ReportingRunID, SortOrder, LenderName, FacilityTypeTitle, ContractNo, ReceiveDate, MaturityDate,
           InterestRateTitle, CurrentOpeningBalance, CurrentDrawdownAmount, CurrentPrincipalRepayment, CurrentClosingBalance,
           CurrentFinanceCost, CurrentPortion, CurrentNonCurrentPortion, ComparativeOpeningBalance, ComparativeDrawdownAmount,
           ComparativePrincipalRepayment, ComparativeClosingBalance, ComparativeFinanceCost, ComparativeCurrentPortion,
           ComparativeNonCurrentPortion, CollateralDescription, Notes, IsActive
    FROM FR_DisclosureBorrowingManual
    WHERE ReportingRunID = @ReportingRunID AND PresentationSnapshotID IS NULL
    ORDER BY SortOrder, LenderName;
END
GO
-- Inserts (no key) or updates a manual borrowing row of the run and returns its key.
CREATE PROCEDURE usp_FR_DisclosureBorrowingManual_Save
    @BorrowingRowID uniqueidentifier = NULL,
    @ReportingRunID uniqueidentifier,
    @SortOrder int,
    @LenderName nvarchar(250),
    @FacilityTypeTitle nvarchar(150) = NULL,
    @ContractNo nvarchar(100) = NULL,
    @ReceiveDate char(10) = NULL,
    @MaturityDate char(10) = NULL,
    @InterestRateTitle nvarchar(100) = NULL,
    @CurrentOpeningBalance decimal(28, 2),
    @CurrentDrawdownAmount decimal(28, 2),
    @CurrentPrincipalRepayment decimal(28, 2),
    @CurrentClosingBalance decimal(28, 2),
    @CurrentFinanceCost decimal(28, 2),
    @CurrentPortion decimal(28, 2),
    @CurrentNonCurrentPortion decimal(28, 2),
    @ComparativeOpeningBalance decimal(28, 2),
    @ComparativeDrawdownAmount decimal(28, 2),
    @ComparativePrincipalRepayment decimal(28, 2),
    @ComparativeClosingBalance decimal(28, 2),
    @ComparativeFinanceCost decimal(28, 2),
    @ComparativeCurrentPortion decimal(28, 2),
    @ComparativeNonCurrentPortion decimal(28, 2),
    @CollateralDescription nvarchar(1000) = NULL,
    @Notes nvarchar(2000) = NULL,
    @IsActive bit
AS
BEGIN
    SET NOCOUNT ON;
    IF LTRIM(RTRIM(ISNULL(@LenderName, ''))) = ''
        THROW 51270, 'The lender is required.', 1;
    IF NOT EXISTS (SELECT 1 FROM FR_ReportingRun WHERE ReportingRunID = @ReportingRunID)
        THROW 51271, 'The reporting run does not exist.', 1;
    IF @BorrowingRowID IS NULL
    BEGIN
        SET @BorrowingRowID = NEWID();
        INSERT INTO FR_DisclosureBorrowingManual (BorrowingRowID, ReportingRunID, SortOrder, LenderName, IsActive)
        VALUES (@BorrowingRowID, @ReportingRunID, @SortOrder, @LenderName, @IsActive);
    END
    ELSE IF NOT EXISTS (SELECT 1 FROM FR_DisclosureBorrowingManual
                        WHERE BorrowingRowID = @BorrowingRowID AND ReportingRunID = @ReportingRunID AND PresentationSnapshotID IS NULL)
        THROW 51272, 'The borrowing row does not belong to the run.', 1;

    UPDATE FR_DisclosureBorrowingManual
    SET SortOrder = @SortOrder, LenderName = LTRIM(RTRIM(@LenderName)), FacilityTypeTitle = @FacilityTypeTitle, ContractNo = @ContractNo,
        ReceiveDate = @ReceiveDate, MaturityDate = @MaturityDate, InterestRateTitle = @InterestRateTitle,
        CurrentOpeningBalance = @CurrentOpeningBalance, CurrentDrawdownAmount = @CurrentDrawdownAmount,
        CurrentPrincipalRepayment = @CurrentPrincipalRepayment, CurrentClosingBalance = @CurrentClosingBalance,
        CurrentFinanceCost = @CurrentFinanceCost, CurrentPortion = @CurrentPortion, CurrentNonCurrentPortion = @CurrentNonCurrentPortion,
        ComparativeOpeningBalance = @ComparativeOpeningBalance, ComparativeDrawdownAmount = @ComparativeDrawdownAmount,
        ComparativePrincipalRepayment = @ComparativePrincipalRepayment, ComparativeClosingBalance = @ComparativeClosingBalance,
        ComparativeFinanceCost = @ComparativeFinanceCost, ComparativeCurrentPortion = @ComparativeCurrentPortion,
        ComparativeNonCurrentPortion = @ComparativeNonCurrentPortion, CollateralDescription = @CollateralDescription,
        Notes = @Notes, IsActive = @IsActive
    WHERE BorrowingRowID = @BorrowingRowID;

    SELECT @BorrowingRowID AS BorrowingRowID;
END
GO
CREATE PROCEDURE usp_FR_DisclosureBorrowingManual_Delete
    @BorrowingRowID uniqueidentifier,
    @ReportingRunID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    DELETE FROM FR_DisclosureBorrowingManual
    WHERE BorrowingRowID = @BorrowingRowID AND ReportingRunID = @ReportingRunID AND PresentationSnapshotID IS NULL;
END
GO
-- The manual tax rows of a run (not the frozen copies), by section.
CREATE PROCEDURE usp_FR_DisclosureTaxManual_Select
    @ReportingRunID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    SELECT TaxManualRowID, ReportingRunID, SectionCode,
           CASE SectionCode WHEN 'CURRENT' THEN N'مالیات جاری' WHEN 'DEFERRED' THEN N'مالیات انتقالی'
                            WHEN 'RECON' THEN N'تطبیق نرخ مؤثر مالیات' ELSE N'سایر' END AS SectionTitleFa,
           RowCode, RowTitleFa, SortOrder, IsPercent, CurrentAmount, ComparativeAmount, Notes, IsSystemRow, IsActive
    FROM FR_DisclosureTaxManual
    WHERE ReportingRunID = @ReportingRunID AND PresentationSnapshotID IS NULL
    ORDER BY SectionCode, SortOrder, RowTitleFa;
END
GO
-- Inserts (no key) or updates a manual tax row of the run and returns its key.
CREATE PROCEDURE usp_FR_DisclosureTaxManual_Save
    @TaxManualRowID uniqueidentifier = NULL,
    @ReportingRunID uniqueidentifier,
    @SectionCode varchar(30),
    @RowCode varchar(80) = NULL,
    @RowTitleFa nvarchar(300),
    @SortOrder int,
    @IsPercent bit,
    @CurrentAmount decimal(28, 6),
    @ComparativeAmount decimal(28, 6),
    @Notes nvarchar(1000) = NULL,
    @IsActive bit
AS
BEGIN
    SET NOCOUNT ON;
    IF LTRIM(RTRIM(ISNULL(@RowTitleFa, ''))) = ''
        THROW 51275, 'The row title is required.', 1;
    IF NOT EXISTS (SELECT 1 FROM FR_ReportingRun WHERE ReportingRunID = @ReportingRunID)
        THROW 51271, 'The reporting run does not exist.', 1;
    IF @TaxManualRowID IS NULL
    BEGIN
        SET @TaxManualRowID = NEWID();
        INSERT INTO FR_DisclosureTaxManual (TaxManualRowID, ReportingRunID, SectionCode, RowTitleFa, IsActive)
        VALUES (@TaxManualRowID, @ReportingRunID, @SectionCode, @RowTitleFa, @IsActive);
    END
    ELSE IF NOT EXISTS (SELECT 1 FROM FR_DisclosureTaxManual
                        WHERE TaxManualRowID = @TaxManualRowID AND ReportingRunID = @ReportingRunID AND PresentationSnapshotID IS NULL)
        THROW 51276, 'The tax row does not belong to the run.', 1;

    UPDATE FR_DisclosureTaxManual
    SET SectionCode = @SectionCode, RowCode = @RowCode, RowTitleFa = LTRIM(RTRIM(@RowTitleFa)), SortOrder = @SortOrder,
        IsPercent = @IsPercent, CurrentAmount = @CurrentAmount, ComparativeAmount = @ComparativeAmount, Notes = @Notes, IsActive = @IsActive
    WHERE TaxManualRowID = @TaxManualRowID;

    SELECT @TaxManualRowID AS TaxManualRowID;
END
GO
-- System rows stay.
CREATE PROCEDURE usp_FR_DisclosureTaxManual_Delete
    @TaxManualRowID uniqueidentifier,
    @ReportingRunID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    DELETE FROM FR_DisclosureTaxManual
    WHERE TaxManualRowID = @TaxManualRowID AND ReportingRunID = @ReportingRunID AND PresentationSnapshotID IS NULL AND IsSystemRow = 0;
END
GO
-- Marks a detail account as a related party (one row per detail account).
CREATE PROCEDURE usp_FR_RelatedParty_Save
    @GSubDetailID uniqueidentifier,
    @RelationTitleFa nvarchar(200) = NULL,
    @PartyTitleOverride nvarchar(250) = NULL,
    @Notes nvarchar(1000) = NULL,
    @IsActive bit
AS
BEGIN
    SET NOCOUNT ON;
    IF EXISTS (SELECT 1 FROM FR_RelatedParty WHERE GSubDetailID = @GSubDetailID)
        UPDATE FR_RelatedParty
        SET RelationTitleFa = @RelationTitleFa, PartyTitleOverride = @PartyTitleOverride, Notes = @Notes, IsActive = @IsActive
        WHERE GSubDetailID = @GSubDetailID;
    ELSE
        INSERT INTO FR_RelatedParty (RelatedPartyID, GSubDetailID, RelationTitleFa, PartyTitleOverride, Notes, IsActive)
        VALUES (NEWID(), @GSubDetailID, @RelationTitleFa, @PartyTitleOverride, @Notes, @IsActive);
END
GO
-- Snapshot headers: one snapshot by id, or every snapshot of a year's runs (newest first).
CREATE PROCEDURE usp_FR_PresentationSnapshot_SelectPrintHeader
    @FinancialYear int = NULL,
    @PresentationSnapshotID uniqueidentifier = NULL
AS
BEGIN
    SET NOCOUNT ON;
    SELECT s.PresentationSnapshotID, s.SnapshotNo, s.ScaleCode, s.SnapshotTitleFa, s.CreatedAt,
           r.ReportingRunID, r.FinancialYear, r.RevisionNo, r.PeriodStart, r.PeriodEnd,
           s.ComparativeRunID, c.FinancialYear AS ComparativeFinancialYear, c.RevisionNo AS ComparativeRevisionNo,
           c.PeriodStart AS ComparativePeriodStart, c.PeriodEnd AS ComparativePeriodEnd, p.ProfileNameFa
    FROM FR_PresentationSnapshot s
    INNER JOIN FR_ReportingRun r ON r.ReportingRunID = s.ReportingRunID
    LEFT JOIN FR_ReportingRun c ON c.ReportingRunID = s.ComparativeRunID
    LEFT JOIN FR_PresentationProfile p ON p.PresentationProfileID = s.PresentationProfileID
    WHERE s.StatusCode <> 90
      AND (@PresentationSnapshotID IS NULL OR s.PresentationSnapshotID = @PresentationSnapshotID)
      AND (@FinancialYear IS NULL OR r.FinancialYear = @FinancialYear)
    ORDER BY r.PeriodEnd DESC, r.RevisionNo DESC, s.SnapshotNo DESC;
END
GO
-- A statement's frozen lines with the change against the comparative amount.
CREATE PROCEDURE usp_FR_PresentationSnapshot_SelectPrintLines
    @PresentationSnapshotID uniqueidentifier,
    @StatementCode varchar(10)
AS
BEGIN
    SET NOCOUNT ON;
    SELECT StatementCode, LineCode, DisplayOrder, IndentLevel, IsBold, TitleFa, NoteReference, CurrentAmount, ComparativeAmount,
           CurrentAmount - ComparativeAmount AS ChangeAmount,
           CASE WHEN ISNULL(ComparativeAmount, 0) = 0 THEN NULL
                ELSE CAST((CurrentAmount - ComparativeAmount) * 100 / ABS(ComparativeAmount) AS decimal(18, 2)) END AS ChangePercent
    FROM FR_PresentationSnapshotLine
    WHERE PresentationSnapshotID = @PresentationSnapshotID AND StatementCode = @StatementCode
    ORDER BY DisplayOrder, LineCode;
END
GO
-- The frozen manual borrowing rows of a snapshot.
CREATE PROCEDURE usp_FR_PresentationSnapshot_SelectBorrowings
    @PresentationSnapshotID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    SELECT SortOrder, BorrowingRowID, LenderName, FacilityTypeTitle, ContractNo, ReceiveDate, MaturityDate, InterestRateTitle,
           CurrentOpeningBalance, CurrentDrawdownAmount, CurrentPrincipalRepayment, CurrentClosingBalance, CurrentFinanceCost,
           CurrentPortion, CurrentNonCurrentPortion, ComparativeOpeningBalance, ComparativeDrawdownAmount, ComparativePrincipalRepayment,
           ComparativeClosingBalance, ComparativeFinanceCost, ComparativeCurrentPortion, ComparativeNonCurrentPortion,
           CollateralDescription, Notes
    FROM FR_DisclosureBorrowingManual
    WHERE PresentationSnapshotID = @PresentationSnapshotID
    ORDER BY SortOrder, LenderName;
END
GO
-- The frozen manual tax rows of a snapshot; the comparative amount only when it has a comparative run.
CREATE PROCEDURE usp_FR_PresentationSnapshot_SelectTaxSchedule
    @PresentationSnapshotID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    SELECT t.SectionCode,
           CASE t.SectionCode WHEN 'CURRENT' THEN N'مالیات جاری' WHEN 'DEFERRED' THEN N'مالیات انتقالی'
                              WHEN 'RECON' THEN N'تطبیق نرخ مؤثر مالیات' ELSE N'سایر' END AS SectionTitleFa,
           t.SortOrder, t.RowCode, t.RowTitleFa, t.IsPercent, t.IsSystemRow AS IsAuto, CAST(t.CurrentAmount AS decimal(28, 6)) AS CurrentAmount,
           CASE WHEN s.ComparativeRunID IS NULL THEN NULL ELSE t.ComparativeAmount END AS ComparativeAmount, t.Notes
    FROM FR_DisclosureTaxManual t
    INNER JOIN FR_PresentationSnapshot s ON s.PresentationSnapshotID = t.PresentationSnapshotID
    WHERE t.PresentationSnapshotID = @PresentationSnapshotID
    ORDER BY t.SectionCode, t.SortOrder, t.RowTitleFa;
END
GO
-- Detail accounts that may be marked as related parties (matching the search text in code or
-- name), with their related-party settings when they are registered.
CREATE PROCEDURE usp_FR_RelatedParty_SelectCandidates
    @SearchText nvarchar(200) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    SELECT rp.RelatedPartyID, d.GSubDetailID, d.SubDetailCode, d.SubDetailName, rp.RelationTitleFa, rp.PartyTitleOverride,
           CAST(ISNULL(rp.IsActive, 0) AS bit) AS IsActive,
           CAST(CASE WHEN rp.RelatedPartyID IS NULL THEN 0 ELSE 1 END AS bit) AS IsRegistered
    FROM tblSubDetailGroup d
    LEFT JOIN FR_RelatedParty rp ON rp.GSubDetailID = d.GSubDetailID
    WHERE @SearchText IS NULL
       OR d.SubDetailCode LIKE N'%' + @SearchText + N'%'
       OR d.SubDetailName LIKE N'%' + @SearchText + N'%'
    ORDER BY CASE WHEN rp.RelatedPartyID IS NULL THEN 1 ELSE 0 END, d.SubDetailCode;
END
GO
-- A snapshot's frozen related-party balances (closing = opening + debit - credit; a debit
-- closing balance is a receivable, a credit one a payable) and their total row.
CREATE PROCEDURE usp_FR_PresentationSnapshot_SelectRelatedParties
    @PresentationSnapshotID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    SELECT CONVERT(int, ROW_NUMBER() OVER (ORDER BY SortKey, SubDetailCode)) AS SortOrder,
           RowKey, RelatedPartyID, GSubDetailID, RelationTitleFa, PartyName, SubDetailCode,
           CurrentOpeningBalance, CurrentDebit, CurrentCredit, CurrentClosingBalance,
           CASE WHEN CurrentClosingBalance > 0 THEN CurrentClosingBalance ELSE 0 END AS CurrentReceivable,
           CASE WHEN CurrentClosingBalance < 0 THEN -CurrentClosingBalance ELSE 0 END AS CurrentPayable,
           CurrentMovementCount,
           ComparativeOpeningBalance, ComparativeDebit, ComparativeCredit, ComparativeClosingBalance,
           CASE WHEN ComparativeClosingBalance > 0 THEN ComparativeClosingBalance WHEN ComparativeClosingBalance IS NULL THEN NULL ELSE 0 END AS ComparativeReceivable,
           CASE WHEN ComparativeClosingBalance < 0 THEN -ComparativeClosingBalance WHEN ComparativeClosingBalance IS NULL THEN NULL ELSE 0 END AS ComparativePayable,
           ComparativeMovementCount, IsTotalRow
    FROM (SELECT CONVERT(nvarchar(36), RelatedPartyID) AS RowKey, RelatedPartyID, GSubDetailID, RelationTitleFa, PartyName, SubDetailCode,
                 CurrentOpeningBalance, CurrentDebit, CurrentCredit, CurrentOpeningBalance + CurrentDebit - CurrentCredit AS CurrentClosingBalance,
                 CurrentMovementCount, ComparativeOpeningBalance, ComparativeDebit, ComparativeCredit,
                 ComparativeOpeningBalance + ComparativeDebit - ComparativeCredit AS ComparativeClosingBalance,
                 ComparativeMovementCount, CAST(0 AS bit) AS IsTotalRow, 0 AS SortKey
          FROM FR_PresentationSnapshotRelatedParty
          WHERE PresentationSnapshotID = @PresentationSnapshotID
          UNION ALL
          SELECT N'TOTAL', NULL, NULL, NULL, N'جمع', NULL,
                 SUM(CurrentOpeningBalance), SUM(CurrentDebit), SUM(CurrentCredit), SUM(CurrentOpeningBalance + CurrentDebit - CurrentCredit),
                 SUM(CurrentMovementCount), SUM(ComparativeOpeningBalance), SUM(ComparativeDebit), SUM(ComparativeCredit),
                 SUM(ComparativeOpeningBalance + ComparativeDebit - ComparativeCredit), SUM(ComparativeMovementCount), CAST(1 AS bit), 1
          FROM FR_PresentationSnapshotRelatedParty
          WHERE PresentationSnapshotID = @PresentationSnapshotID
          HAVING COUNT(*) > 0) x
    ORDER BY SortKey, SubDetailCode;
END
GO
-- The statement of changes in equity of a snapshot's run (period role 1) or of its comparative
-- run (period role 2).
CREATE PROCEDURE usp_FR_PresentationSnapshot_SelectEquityMatrix
    @PresentationSnapshotID uniqueidentifier,
    @PeriodRoleCode tinyint
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @RunID uniqueidentifier;
    SELECT @RunID = CASE WHEN @PeriodRoleCode = 2 THEN ComparativeRunID ELSE ReportingRunID END
    FROM FR_PresentationSnapshot
    WHERE PresentationSnapshotID = @PresentationSnapshotID;

    SELECT @PeriodRoleCode AS PeriodRoleCode, l.LineCode AS RowCode, l.TitleFa AS RowTitleFa, l.DisplayOrder,
           ISNULL(SUM(CASE WHEN t.ColumnCode = 'CAPITAL' THEN t.Amount END), 0) AS Capital,
           ISNULL(SUM(CASE WHEN t.ColumnCode = 'SHARE_PREMIUM' THEN t.Amount END), 0) AS SharePremium,
           ISNULL(SUM(CASE WHEN t.ColumnCode = 'TREASURY' THEN t.Amount END), 0) AS Treasury,
           ISNULL(SUM(CASE WHEN t.ColumnCode = 'LEGAL_RESERVE' THEN t.Amount END), 0) AS LegalReserve,
           ISNULL(SUM(CASE WHEN t.ColumnCode = 'OTHER_RESERVE' THEN t.Amount END), 0) AS OtherReserve,
           ISNULL(SUM(CASE WHEN t.ColumnCode = 'REVALUATION' THEN t.Amount END), 0) AS Revaluation,
           ISNULL(SUM(CASE WHEN t.ColumnCode = 'FX_RESERVE' THEN t.Amount END), 0) AS FxReserve,
           ISNULL(SUM(CASE WHEN t.ColumnCode = 'OCI_RESERVE' THEN t.Amount END), 0) AS OciReserve,
           ISNULL(SUM(CASE WHEN t.ColumnCode = 'RETAINED_EARNINGS' THEN t.Amount END), 0) AS RetainedEarnings,
           ISNULL(SUM(CASE WHEN t.ColumnCode = 'OTHER_EQUITY' THEN t.Amount END), 0) AS OtherEquity,
           ISNULL(SUM(t.Amount), 0) AS Total
    FROM FR_ReportingRun r
    INNER JOIN FR_TaxonomyLine l ON l.TaxonomyVersionID = r.TaxonomyVersionID AND l.StatementCode = 'SOCE' AND l.IsActive = 1
    LEFT JOIN dbo.fn_FR_SOCETrace(@RunID) t ON t.RowTaxonomyLineID = l.TaxonomyLineID
    WHERE r.ReportingRunID = @RunID
    GROUP BY l.LineCode, l.TitleFa, l.DisplayOrder
    ORDER BY l.DisplayOrder, l.LineCode;
END
GO
-- The run's disclosure package for the profile (and comparative run): the open one, or, when
-- there is none or a rebuild is asked for an unlocked one, a new package with a note for each
-- active note definition of the run's taxonomy, numbered in their order.
CREATE PROCEDURE usp_FR_DisclosurePackage_Ensure
    @ReportingRunID uniqueidentifier,
    @ComparativeRunID uniqueidentifier = NULL,
    @PresentationProfileID uniqueidentifier,
    @ForceRebuild bit = 0,
    @DisclosurePackageID uniqueidentifier = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @Locked bit, @VersionNo int;
    IF NOT EXISTS (SELECT 1 FROM FR_ReportingRun WHERE ReportingRunID = @ReportingRunID AND StatusCode >= 10 AND StatusCode <> 99)
        THROW 51260, 'The run is not calculated.', 1;
    SELECT @VersionNo = ISNULL(MAX(VersionNo), 0) + 1
    FROM FR_DisclosurePackage
    WHERE ReportingRunID = @ReportingRunID AND PresentationProfileID = @PresentationProfileID;

    SET @DisclosurePackageID = NULL;
    SELECT TOP (1) @DisclosurePackageID = DisclosurePackageID, @Locked = IsLocked
    FROM FR_DisclosurePackage
    WHERE ReportingRunID = @ReportingRunID AND PresentationProfileID = @PresentationProfileID
      AND ((ComparativeRunID IS NULL AND @ComparativeRunID IS NULL) OR ComparativeRunID = @ComparativeRunID)
    ORDER BY CreatedAt DESC;

    IF @DisclosurePackageID IS NOT NULL AND @ForceRebuild = 1
    BEGIN
        IF @Locked = 1
            THROW 51280, 'The disclosure package is locked.', 1;
        DELETE FROM FR_DisclosurePackageNote WHERE DisclosurePackageID = @DisclosurePackageID;
        DELETE FROM FR_DisclosurePackage WHERE DisclosurePackageID = @DisclosurePackageID;
        SET @DisclosurePackageID = NULL;
    END

    IF @DisclosurePackageID IS NULL
    BEGIN
        SET @DisclosurePackageID = NEWID();
        INSERT INTO FR_DisclosurePackage (DisclosurePackageID, ReportingRunID, ComparativeRunID, PresentationProfileID, VersionNo, StatusCode, IsLocked)
        VALUES (@DisclosurePackageID, @ReportingRunID, @ComparativeRunID, @PresentationProfileID, @VersionNo, 0, 0);
        INSERT INTO FR_DisclosurePackageNote (DisclosurePackageNoteID, DisclosurePackageID, DisclosureDefinitionID, NoteNo, ContentStatusCode)
        SELECT NEWID(), @DisclosurePackageID, d.DisclosureDefinitionID,
               CONVERT(int, ROW_NUMBER() OVER (ORDER BY d.DisplayOrder, d.DisclosureCode)), 0
        FROM FR_DisclosureDefinition d
        INNER JOIN FR_ReportingRun r ON r.TaxonomyVersionID = d.TaxonomyVersionID
        WHERE r.ReportingRunID = @ReportingRunID AND d.IsActive = 1;
    END
END
GO
-- The content written for the package run's notes goes onto the package's notes.
CREATE PROCEDURE usp_FR_DisclosureNoteContent_ApplyToPackage
    @DisclosurePackageID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    UPDATE n
    SET NarrativeText = c.NarrativeText, ContentStatusCode = c.ContentStatusCode,
        LastUpdatedAt = c.UpdatedAt, LastUpdatedBy = c.UpdatedBy
    FROM FR_DisclosurePackageNote n
    INNER JOIN FR_DisclosurePackage p ON p.DisclosurePackageID = n.DisclosurePackageID
    INNER JOIN FR_DisclosureDefinition d ON d.DisclosureDefinitionID = n.DisclosureDefinitionID
    INNER JOIN FR_DisclosureNoteContent c ON c.ReportingRunID = p.ReportingRunID AND c.DisclosureCode = d.DisclosureCode
    WHERE n.DisclosurePackageID = @DisclosurePackageID AND p.IsLocked = 0;
END
GO
CREATE PROCEDURE usp_FR_DisclosurePackage_SelectHeader
    @DisclosurePackageID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    SELECT p.DisclosurePackageID, p.ReportingRunID, p.ComparativeRunID, p.PresentationProfileID, p.VersionNo, p.StatusCode, p.IsLocked,
           r.FinancialYear, r.RevisionNo, c.FinancialYear AS ComparativeFinancialYear, c.RevisionNo AS ComparativeRevisionNo,
           (SELECT COUNT(*) FROM FR_DisclosurePackageNote n WHERE n.DisclosurePackageID = p.DisclosurePackageID) AS NoteCount, p.CreatedAt
    FROM FR_DisclosurePackage p
    INNER JOIN FR_ReportingRun r ON r.ReportingRunID = p.ReportingRunID
    LEFT JOIN FR_ReportingRun c ON c.ReportingRunID = p.ComparativeRunID
    WHERE p.DisclosurePackageID = @DisclosurePackageID;
END
GO
-- The package's notes with how many statement lines and run sources stand behind each.
CREATE PROCEDURE usp_FR_DisclosurePackage_SelectNotes
    @DisclosurePackageID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    SELECT n.DisclosurePackageNoteID, n.DisclosurePackageID, n.DisclosureDefinitionID, n.NoteNo, d.DisclosureCode, d.TitleFa,
           d.NoteTypeCode, d.SourceModeCode, d.ManualContentRequired, n.ContentStatusCode,
           (SELECT COUNT(*) FROM FR_TaxonomyLine l
            WHERE l.TaxonomyVersionID = d.TaxonomyVersionID AND l.DisclosureCode = d.DisclosureCode AND l.IsActive = 1) AS LinkedLineCount,
           (SELECT COUNT_BIG(*) FROM FR_ReportingRunSource s
            INNER JOIN FR_TaxonomyLine l ON l.TaxonomyLineID = s.TaxonomyLineID
            WHERE s.ReportingRunID = p.ReportingRunID AND l.DisclosureCode = d.DisclosureCode) AS SourceArticleCount,
           CAST(CASE WHEN d.ScheduleTitleFa IS NULL THEN 0 ELSE 1 END AS bit) AS ScheduleAvailable, d.ScheduleTitleFa
    FROM FR_DisclosurePackageNote n
    INNER JOIN FR_DisclosurePackage p ON p.DisclosurePackageID = n.DisclosurePackageID
    INNER JOIN FR_DisclosureDefinition d ON d.DisclosureDefinitionID = n.DisclosureDefinitionID
    WHERE n.DisclosurePackageID = @DisclosurePackageID
    ORDER BY n.NoteNo;
END
GO
CREATE PROCEDURE usp_FR_DisclosureNote_SelectContent
    @DisclosurePackageNoteID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    SELECT n.DisclosurePackageNoteID, d.DisclosureCode, n.NoteNo, d.TitleFa, d.ManualContentRequired, d.SourceModeCode, n.ContentStatusCode,
           n.NarrativeText, n.LastUpdatedAt, n.LastUpdatedBy
    FROM FR_DisclosurePackageNote n
    INNER JOIN FR_DisclosureDefinition d ON d.DisclosureDefinitionID = n.DisclosureDefinitionID
    WHERE n.DisclosurePackageNoteID = @DisclosurePackageNoteID;
END
GO
-- Writes a note's text and status on an unlocked package, and keeps them for the run's note so
-- that a rebuilt package gets them back.
CREATE PROCEDURE usp_FR_DisclosureNote_SaveContent
    @DisclosurePackageNoteID uniqueidentifier,
    @NarrativeText nvarchar(max) = NULL,
    @ContentStatusCode tinyint,
    @UpdatedBy uniqueidentifier = NULL
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @RunID uniqueidentifier, @Code varchar(30), @Locked bit;
    SELECT @RunID = p.ReportingRunID, @Code = d.DisclosureCode, @Locked = p.IsLocked
    FROM FR_DisclosurePackageNote n
    INNER JOIN FR_DisclosurePackage p ON p.DisclosurePackageID = n.DisclosurePackageID
    INNER JOIN FR_DisclosureDefinition d ON d.DisclosureDefinitionID = n.DisclosureDefinitionID
    WHERE n.DisclosurePackageNoteID = @DisclosurePackageNoteID;
    IF @RunID IS NULL
        THROW 51281, 'The disclosure note does not exist.', 1;
    IF @Locked = 1
        THROW 51280, 'The disclosure package is locked.', 1;

    UPDATE FR_DisclosurePackageNote
    SET NarrativeText = @NarrativeText, ContentStatusCode = @ContentStatusCode, LastUpdatedAt = GETDATE(), LastUpdatedBy = @UpdatedBy
    WHERE DisclosurePackageNoteID = @DisclosurePackageNoteID;

    IF EXISTS (SELECT 1 FROM FR_DisclosureNoteContent WHERE ReportingRunID = @RunID AND DisclosureCode = @Code)
        UPDATE FR_DisclosureNoteContent
        SET NarrativeText = @NarrativeText, ContentStatusCode = @ContentStatusCode, UpdatedAt = GETDATE(), UpdatedBy = @UpdatedBy
        WHERE ReportingRunID = @RunID AND DisclosureCode = @Code;
    ELSE
        INSERT INTO FR_DisclosureNoteContent (ReportingRunID, DisclosureCode, NarrativeText, ContentStatusCode, UpdatedBy)
        VALUES (@RunID, @Code, @NarrativeText, @ContentStatusCode, @UpdatedBy);
END
GO
-- The statement lines behind a note, with the package run's and comparative run's amounts.
CREATE PROCEDURE usp_FR_DisclosureNote_SelectLines
    @DisclosurePackageNoteID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    SELECT l.StatementCode,
           CASE l.StatementCode WHEN 'SFP' THEN N'صورت وضعیت مالی' WHEN 'PL' THEN N'صورت سود و زیان'
                                WHEN 'CF' THEN N'صورت جریان‌های نقدی' WHEN 'SOCE' THEN N'صورت تغییرات در حقوق مالکانه'
                                ELSE l.StatementCode END AS StatementTitle,
           l.LineCode, l.TitleFa, ISNULL(cur.FinalAmount, 0) AS CurrentAmount,
           CASE WHEN p.ComparativeRunID IS NULL THEN NULL ELSE ISNULL(cmp.FinalAmount, 0) END AS ComparativeAmount
    FROM FR_DisclosurePackageNote n
    INNER JOIN FR_DisclosurePackage p ON p.DisclosurePackageID = n.DisclosurePackageID
    INNER JOIN FR_DisclosureDefinition d ON d.DisclosureDefinitionID = n.DisclosureDefinitionID
    INNER JOIN FR_TaxonomyLine l ON l.TaxonomyVersionID = d.TaxonomyVersionID AND l.DisclosureCode = d.DisclosureCode AND l.IsActive = 1
    LEFT JOIN FR_ReportingRunLine cur ON cur.ReportingRunID = p.ReportingRunID AND cur.TaxonomyLineID = l.TaxonomyLineID
    LEFT JOIN FR_ReportingRunLine cmp ON cmp.ReportingRunID = p.ComparativeRunID AND cmp.TaxonomyLineID = l.TaxonomyLineID
    WHERE n.DisclosurePackageNoteID = @DisclosurePackageNoteID
    ORDER BY l.StatementCode, l.DisplayOrder, l.LineCode;
END
GO
-- A note's schedule: one row per account behind it with the current and comparative amounts,
-- then the total row.
CREATE PROCEDURE usp_FR_DisclosureNote_SelectSchedule
    @DisclosurePackageNoteID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @HasComparative bit;
    SELECT @HasComparative = CASE WHEN p.ComparativeRunID IS NULL THEN 0 ELSE 1 END
    FROM FR_DisclosurePackageNote n
    INNER JOIN FR_DisclosurePackage p ON p.DisclosurePackageID = n.DisclosurePackageID
    WHERE n.DisclosurePackageNoteID = @DisclosurePackageNoteID;

    SELECT RowKey, GAccID, AccCode, RowTitleFa, CONVERT(int, ROW_NUMBER() OVER (ORDER BY IsTotalRow, AccCode)) AS SortOrder,
           CurrentAmount,
           CASE WHEN @HasComparative = 1 THEN ComparativeAmount END AS ComparativeAmount,
           CASE WHEN @HasComparative = 1 THEN CurrentAmount - ComparativeAmount END AS ChangeAmount,
           CAST(0 AS bit) AS IsReconciliationRow, IsTotalRow
    FROM (SELECT CONVERT(nvarchar(36), t.GAccID) AS RowKey, t.GAccID, c.AccCode, c.AccName AS RowTitleFa,
                 SUM(CASE WHEN t.PeriodRoleCode = 1 THEN t.AppliedAmount ELSE 0 END) AS CurrentAmount,
                 SUM(CASE WHEN t.PeriodRoleCode = 2 THEN t.AppliedAmount ELSE 0 END) AS ComparativeAmount,
                 CAST(0 AS bit) AS IsTotalRow
          FROM dbo.fn_FR_DisclosureNoteTrace(@DisclosurePackageNoteID) t
          LEFT JOIN tblCoding c ON c.GAccID = t.GAccID
          GROUP BY t.GAccID, c.AccCode, c.AccName
          UNION ALL
          SELECT N'TOTAL', NULL, NULL, N'جمع',
                 SUM(CASE WHEN t.PeriodRoleCode = 1 THEN t.AppliedAmount ELSE 0 END),
                 SUM(CASE WHEN t.PeriodRoleCode = 2 THEN t.AppliedAmount ELSE 0 END),
                 CAST(1 AS bit)
          FROM dbo.fn_FR_DisclosureNoteTrace(@DisclosurePackageNoteID) t
          HAVING COUNT(*) > 0) x
    ORDER BY IsTotalRow, AccCode;
END
GO
-- The first @MaxRows voucher lines behind a note in the current period.
CREATE PROCEDURE usp_FR_DisclosureNote_SelectTrace
    @DisclosurePackageNoteID uniqueidentifier,
    @MaxRows int
AS
BEGIN
    SET NOCOUNT ON;
    SELECT TOP (@MaxRows) t.LineCode, t.LineTitleFa, t.ReportingRunSourceID, h.SanadNo, h.SanadDate, c.AccCode, c.AccName,
           sr.Description AS ArticleDescription, d.SubDetailName, d5.SubDetailName AS SubDetailName5, d6.SubDetailName AS SubDetailName6,
           t.Debit, t.Credit, t.AppliedAmount
    FROM dbo.fn_FR_DisclosureNoteTrace(@DisclosurePackageNoteID) t
    LEFT JOIN tblSanad h ON h.GSanadID = t.GSanadID
    LEFT JOIN tblSanadrad sr ON sr.GSanadradID = t.GSanadradID
    LEFT JOIN tblCoding c ON c.GAccID = t.GAccID
    LEFT JOIN tblSubDetailGroup d ON d.GSubDetailID = sr.GSubDetailID
    LEFT JOIN tblSubDetailGroup d5 ON d5.GSubDetailID = sr.GSubDetailID5
    LEFT JOIN tblSubDetailGroup d6 ON d6.GSubDetailID = sr.GSubDetailID6
    WHERE t.PeriodRoleCode = 1
    ORDER BY h.SanadDate, h.SanadNo, t.ReportingRunSourceID;
END
GO
-- The first @MaxRows voucher lines of one account behind a note, both periods.
CREATE PROCEDURE usp_FR_DisclosureNote_SelectScheduleTrace
    @DisclosurePackageNoteID uniqueidentifier,
    @GAccID uniqueidentifier,
    @MaxRows int
AS
BEGIN
    SET NOCOUNT ON;
    SELECT TOP (@MaxRows) t.PeriodRoleCode, CASE t.PeriodRoleCode WHEN 1 THEN N'دوره جاری' ELSE N'دوره مقایسه‌ای' END AS PeriodTitle,
           t.LineCode, t.LineTitleFa, t.ReportingRunSourceID, h.SanadNo, h.SanadDate, c.AccCode, c.AccName,
           sr.Description AS ArticleDescription, d.SubDetailName, d5.SubDetailName AS SubDetailName5, d6.SubDetailName AS SubDetailName6,
           t.Debit, t.Credit, t.AppliedAmount
    FROM dbo.fn_FR_DisclosureNoteTrace(@DisclosurePackageNoteID) t
    LEFT JOIN tblSanad h ON h.GSanadID = t.GSanadID
    LEFT JOIN tblSanadrad sr ON sr.GSanadradID = t.GSanadradID
    LEFT JOIN tblCoding c ON c.GAccID = t.GAccID
    LEFT JOIN tblSubDetailGroup d ON d.GSubDetailID = sr.GSubDetailID
    LEFT JOIN tblSubDetailGroup d5 ON d5.GSubDetailID = sr.GSubDetailID5
    LEFT JOIN tblSubDetailGroup d6 ON d6.GSubDetailID = sr.GSubDetailID6
    WHERE t.GAccID = @GAccID
    ORDER BY t.PeriodRoleCode, h.SanadDate, h.SanadNo, t.ReportingRunSourceID;
END
GO
-- One page of the voucher lines behind a note (optionally of one account; period filter 0 both,
-- 1 current, 2 comparative), each row carrying the counts of all, current, comparative and
-- filtered rows.
CREATE PROCEDURE usp_FR_DisclosureNote_SelectTracePaged
    @DisclosurePackageNoteID uniqueidentifier,
    @GAccID uniqueidentifier = NULL,
    @PeriodFilterCode tinyint = 0,
    @PageNumber int = 1,
    @PageSize int = 50
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @All bigint, @Current bigint, @Comparative bigint, @Filtered bigint;
    IF @PageNumber < 1 SET @PageNumber = 1;
    IF @PageSize < 1 SET @PageSize = 50;

    SELECT @All = COUNT_BIG(*),
           @Current = ISNULL(SUM(CASE WHEN PeriodRoleCode = 1 THEN 1 ELSE 0 END), 0),
           @Comparative = ISNULL(SUM(CASE WHEN PeriodRoleCode = 2 THEN 1 ELSE 0 END), 0),
           @Filtered = ISNULL(SUM(CASE WHEN (@GAccID IS NULL OR GAccID = @GAccID)
                                        AND (@PeriodFilterCode = 0 OR PeriodRoleCode = @PeriodFilterCode) THEN 1 ELSE 0 END), 0)
    FROM dbo.fn_FR_DisclosureNoteTrace(@DisclosurePackageNoteID);

    SELECT @All AS AllRows, @Current AS CurrentRows, @Comparative AS ComparativeRows, @Filtered AS FilteredRows,
           x.PeriodRoleCode, CASE x.PeriodRoleCode WHEN 1 THEN N'دوره جاری' ELSE N'دوره مقایسه‌ای' END AS PeriodTitle,
           x.LineCode, x.LineTitleFa, x.ReportingRunSourceID, x.SanadNo, x.SanadDate, x.AccCode, x.AccName,
           x.ArticleDescription, x.SubDetailName, x.SubDetailName5, x.SubDetailName6, x.Debit, x.Credit, x.AppliedAmount
    FROM (SELECT t.PeriodRoleCode, t.LineCode, t.LineTitleFa, t.ReportingRunSourceID, h.SanadNo, h.SanadDate, c.AccCode, c.AccName,
                 sr.Description AS ArticleDescription, d.SubDetailName, d5.SubDetailName AS SubDetailName5, d6.SubDetailName AS SubDetailName6,
                 t.Debit, t.Credit, t.AppliedAmount,
                 ROW_NUMBER() OVER (ORDER BY t.PeriodRoleCode, h.SanadDate, h.SanadNo, t.ReportingRunSourceID) AS RowNo
          FROM dbo.fn_FR_DisclosureNoteTrace(@DisclosurePackageNoteID) t
          LEFT JOIN tblSanad h ON h.GSanadID = t.GSanadID
          LEFT JOIN tblSanadrad sr ON sr.GSanadradID = t.GSanadradID
          LEFT JOIN tblCoding c ON c.GAccID = t.GAccID
          LEFT JOIN tblSubDetailGroup d ON d.GSubDetailID = sr.GSubDetailID
          LEFT JOIN tblSubDetailGroup d5 ON d5.GSubDetailID = sr.GSubDetailID5
          LEFT JOIN tblSubDetailGroup d6 ON d6.GSubDetailID = sr.GSubDetailID6
          WHERE (@GAccID IS NULL OR t.GAccID = @GAccID)
            AND (@PeriodFilterCode = 0 OR t.PeriodRoleCode = @PeriodFilterCode)) x
    WHERE x.RowNo > (@PageNumber - 1) * @PageSize AND x.RowNo <= @PageNumber * @PageSize
    ORDER BY x.RowNo;
END
GO
-- Each active related party's balances over the package's run (and comparative run): opening
-- (before the period), debit and credit of the period, closing, as receivable or payable, then
-- the total row.
CREATE PROCEDURE usp_FR_DisclosureRelatedParty_SelectSummary
    @DisclosurePackageNoteID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @RunID uniqueidentifier, @ComparativeRunID uniqueidentifier;
    SELECT @RunID = p.ReportingRunID, @ComparativeRunID = p.ComparativeRunID
    FROM FR_DisclosurePackageNote n
    INNER JOIN FR_DisclosurePackage p ON p.DisclosurePackageID = n.DisclosurePackageID
    WHERE n.DisclosurePackageNoteID = @DisclosurePackageNoteID;

    CREATE TABLE #Party (RelatedPartyID uniqueidentifier, GSubDetailID uniqueidentifier, RelationTitleFa nvarchar(200), PartyName nvarchar(250),
                         SubDetailCode nvarchar(50), CurOpen decimal(28, 2), CurDebit decimal(28, 2), CurCredit decimal(28, 2), CurCount bigint,
                         CmpOpen decimal(28, 2), CmpDebit decimal(28, 2), CmpCredit decimal(28, 2), CmpCount bigint);
    INSERT INTO #Party (RelatedPartyID, GSubDetailID, RelationTitleFa, PartyName, SubDetailCode, CurOpen, CurDebit, CurCredit, CurCount)
    SELECT rp.RelatedPartyID, rp.GSubDetailID, rp.RelationTitleFa, ISNULL(rp.PartyTitleOverride, d.SubDetailName), d.SubDetailCode,
           ISNULL(SUM(CASE WHEN m.InPeriod = 0 THEN m.Debit - m.Credit END), 0),
           ISNULL(SUM(CASE WHEN m.InPeriod = 1 THEN m.Debit END), 0),
           ISNULL(SUM(CASE WHEN m.InPeriod = 1 THEN m.Credit END), 0),
           COUNT_BIG(CASE WHEN m.InPeriod = 1 THEN m.GSanadradID END)
    FROM FR_RelatedParty rp
    LEFT JOIN tblSubDetailGroup d ON d.GSubDetailID = rp.GSubDetailID
    LEFT JOIN dbo.fn_FR_RelatedPartyMovement(@RunID) m ON m.RelatedPartyID = rp.RelatedPartyID
    WHERE rp.IsActive = 1
    GROUP BY rp.RelatedPartyID, rp.GSubDetailID, rp.RelationTitleFa, rp.PartyTitleOverride, d.SubDetailName, d.SubDetailCode;

    IF @ComparativeRunID IS NOT NULL
        UPDATE p
        SET CmpOpen = ISNULL(x.Opening, 0), CmpDebit = ISNULL(x.Debit, 0), CmpCredit = ISNULL(x.Credit, 0), CmpCount = ISNULL(x.Movements, 0)
        FROM #Party p
        LEFT JOIN (SELECT RelatedPartyID,
                          SUM(CASE WHEN InPeriod = 0 THEN Debit - Credit END) AS Opening,
                          SUM(CASE WHEN InPeriod = 1 THEN Debit END) AS Debit,
                          SUM(CASE WHEN InPeriod = 1 THEN Credit END) AS Credit,
                          COUNT_BIG(CASE WHEN InPeriod = 1 THEN GSanadradID END) AS Movements
                   FROM dbo.fn_FR_RelatedPartyMovement(@ComparativeRunID)
                   GROUP BY RelatedPartyID) x ON x.RelatedPartyID = p.RelatedPartyID;

    SELECT RowKey, RelatedPartyID, GSubDetailID, RelationTitleFa, PartyName, SubDetailCode,
           CurOpen AS CurrentOpeningBalance, CurDebit AS CurrentDebit, CurCredit AS CurrentCredit, CurClose AS CurrentClosingBalance,
           CASE WHEN CurClose > 0 THEN CurClose ELSE 0 END AS CurrentReceivable,
           CASE WHEN CurClose < 0 THEN -CurClose ELSE 0 END AS CurrentPayable, CurCount AS CurrentMovementCount,
           CmpOpen AS ComparativeOpeningBalance, CmpDebit AS ComparativeDebit, CmpCredit AS ComparativeCredit, CmpClose AS ComparativeClosingBalance,
           CASE WHEN CmpClose IS NULL THEN NULL WHEN CmpClose > 0 THEN CmpClose ELSE 0 END AS ComparativeReceivable,
           CASE WHEN CmpClose IS NULL THEN NULL WHEN CmpClose < 0 THEN -CmpClose ELSE 0 END AS ComparativePayable,
           CmpCount AS ComparativeMovementCount, IsTotalRow
    FROM (SELECT CONVERT(nvarchar(36), RelatedPartyID) AS RowKey, RelatedPartyID, GSubDetailID, RelationTitleFa, PartyName, SubDetailCode,
                 CurOpen, CurDebit, CurCredit, CurOpen + CurDebit - CurCredit AS CurClose, CurCount,
                 CmpOpen, CmpDebit, CmpCredit, CmpOpen + CmpDebit - CmpCredit AS CmpClose, CmpCount, CAST(0 AS bit) AS IsTotalRow
          FROM #Party
          UNION ALL
          SELECT N'TOTAL', NULL, NULL, NULL, N'جمع', NULL,
                 SUM(CurOpen), SUM(CurDebit), SUM(CurCredit), SUM(CurOpen + CurDebit - CurCredit), SUM(CurCount),
                 SUM(CmpOpen), SUM(CmpDebit), SUM(CmpCredit), SUM(CmpOpen + CmpDebit - CmpCredit), SUM(CmpCount), CAST(1 AS bit)
          FROM #Party
          HAVING COUNT(*) > 0) x
    ORDER BY IsTotalRow, SubDetailCode;
END
GO
-- One page of the related parties' voucher lines in the package's run (role 1) and comparative
-- run (role 2), optionally of one party; each row carries the counts of all, current,
-- comparative and filtered rows.
CREATE PROCEDURE usp_FR_DisclosureRelatedParty_SelectDetailPaged
    @DisclosurePackageNoteID uniqueidentifier,
    @RelatedPartyID uniqueidentifier = NULL,
    @PeriodFilterCode tinyint = 0,
    @PageNumber int = 1,
    @PageSize int = 50
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @RunID uniqueidentifier, @ComparativeRunID uniqueidentifier;
    DECLARE @All bigint, @Current bigint, @Comparative bigint, @Filtered bigint;
    IF @PageNumber < 1 SET @PageNumber = 1;
    IF @PageSize < 1 SET @PageSize = 50;
    SELECT @RunID = p.ReportingRunID, @ComparativeRunID = p.ComparativeRunID
    FROM FR_DisclosurePackageNote n
    INNER JOIN FR_DisclosurePackage p ON p.DisclosurePackageID = n.DisclosurePackageID
    WHERE n.DisclosurePackageNoteID = @DisclosurePackageNoteID;

    CREATE TABLE #Rows (PeriodRoleCode tinyint, RelatedPartyID uniqueidentifier, RelationTitleFa nvarchar(200), GSubDetailID uniqueidentifier,
                        SubDetailCode nvarchar(50), PartyName nvarchar(250), GSanadradID uniqueidentifier, SanadNo nvarchar(20),
                        SanadDate nvarchar(10), GAccID uniqueidentifier, ArticleDescription nvarchar(500), Debit decimal(28, 2),
                        Credit decimal(28, 2), MatchLevel int);
    INSERT INTO #Rows
    SELECT 1, RelatedPartyID, RelationTitleFa, GSubDetailID, SubDetailCode, PartyName, GSanadradID, SanadNo, SanadDate, GAccID,
           ArticleDescription, Debit, Credit, MatchLevel
    FROM dbo.fn_FR_RelatedPartyMovement(@RunID) WHERE InPeriod = 1;
    IF @ComparativeRunID IS NOT NULL
        INSERT INTO #Rows
        SELECT 2, RelatedPartyID, RelationTitleFa, GSubDetailID, SubDetailCode, PartyName, GSanadradID, SanadNo, SanadDate, GAccID,
               ArticleDescription, Debit, Credit, MatchLevel
        FROM dbo.fn_FR_RelatedPartyMovement(@ComparativeRunID) WHERE InPeriod = 1;

    SELECT @All = COUNT_BIG(*),
           @Current = ISNULL(SUM(CASE WHEN PeriodRoleCode = 1 THEN 1 ELSE 0 END), 0),
           @Comparative = ISNULL(SUM(CASE WHEN PeriodRoleCode = 2 THEN 1 ELSE 0 END), 0),
           @Filtered = ISNULL(SUM(CASE WHEN (@RelatedPartyID IS NULL OR RelatedPartyID = @RelatedPartyID)
                                        AND (@PeriodFilterCode = 0 OR PeriodRoleCode = @PeriodFilterCode) THEN 1 ELSE 0 END), 0)
    FROM #Rows;

    SELECT @All AS AllRows, @Current AS CurrentRows, @Comparative AS ComparativeRows, @Filtered AS FilteredRows,
           x.PeriodRoleCode, CASE x.PeriodRoleCode WHEN 1 THEN N'دوره جاری' ELSE N'دوره مقایسه‌ای' END AS PeriodTitle,
           x.RelatedPartyID, x.RelationTitleFa, x.GSubDetailID, x.SubDetailCode, x.PartyName, x.SanadNo, x.SanadDate,
           x.GAccID, c.AccCode, c.AccName, x.ArticleDescription, x.Debit, x.Credit, x.Debit - x.Credit AS NetAmount, x.MatchLevel
    FROM (SELECT r.*, ROW_NUMBER() OVER (ORDER BY r.PeriodRoleCode, r.SanadDate, r.SanadNo, r.GSanadradID) AS RowNo
          FROM #Rows r
          WHERE (@RelatedPartyID IS NULL OR r.RelatedPartyID = @RelatedPartyID)
            AND (@PeriodFilterCode = 0 OR r.PeriodRoleCode = @PeriodFilterCode)) x
    LEFT JOIN tblCoding c ON c.GAccID = x.GAccID
    WHERE x.RowNo > (@PageNumber - 1) * @PageSize AND x.RowNo <= @PageNumber * @PageSize
    ORDER BY x.RowNo;
END
GO
-- Whether each note of a package can be printed: a note written by hand needs its text, a note
-- drawn from statement lines needs linked lines; CoverageMode, CompletionState and PrintState
-- say which and how far.
CREATE PROCEDURE usp_FR_DisclosurePackage_CoverageAudit
    @DisclosurePackageID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    SELECT NoteNo, DisclosureCode, TitleFa,
           CASE WHEN ManualContentRequired = 1 THEN 'MANUAL' WHEN LinkedLines > 0 THEN 'STATEMENT_LINES' ELSE 'NONE' END AS CoverageMode,
           CASE WHEN ManualContentRequired = 1 AND HasText = 0 THEN 'CONTENT_MISSING'
                WHEN ManualContentRequired = 0 AND LinkedLines = 0 THEN 'NOT_SUPPORTED'
                ELSE 'COMPLETE' END AS CompletionState,
           CASE WHEN (ManualContentRequired = 1 AND HasText = 0) OR (ManualContentRequired = 0 AND LinkedLines = 0) THEN 'BLOCKED'
                ELSE 'PRINTABLE' END AS PrintState,
           CAST(CASE WHEN ManualContentRequired = 1 OR LinkedLines > 0 THEN 1 ELSE 0 END AS bit) AS IsSupported,
           CAST(CASE WHEN (ManualContentRequired = 1 AND HasText = 0) OR (ManualContentRequired = 0 AND LinkedLines = 0) THEN 0 ELSE 1 END AS bit) AS IsComplete,
           CASE WHEN ManualContentRequired = 1 AND HasText = 0 THEN N'The note needs its text.'
                WHEN ManualContentRequired = 0 AND LinkedLines = 0 THEN N'No statement line carries the note.'
                ELSE N'Lines: ' + CONVERT(nvarchar(10), LinkedLines) + N', sources: ' + CONVERT(nvarchar(20), Sources) END AS Details
    FROM (SELECT n.NoteNo, d.DisclosureCode, d.TitleFa, d.ManualContentRequired,
                 CASE WHEN LTRIM(RTRIM(ISNULL(n.NarrativeText, N''))) = N'' THEN 0 ELSE 1 END AS HasText,
                 (SELECT COUNT(*) FROM FR_TaxonomyLine l
                  WHERE l.TaxonomyVersionID = d.TaxonomyVersionID AND l.DisclosureCode = d.DisclosureCode AND l.IsActive = 1) AS LinkedLines,
                 (SELECT COUNT_BIG(*) FROM FR_ReportingRunSource s
                  INNER JOIN FR_TaxonomyLine l ON l.TaxonomyLineID = s.TaxonomyLineID
                  WHERE s.ReportingRunID = p.ReportingRunID AND l.DisclosureCode = d.DisclosureCode) AS Sources
          FROM FR_DisclosurePackageNote n
          INNER JOIN FR_DisclosurePackage p ON p.DisclosurePackageID = n.DisclosurePackageID
          INNER JOIN FR_DisclosureDefinition d ON d.DisclosureDefinitionID = n.DisclosureDefinitionID
          WHERE n.DisclosurePackageID = @DisclosurePackageID) x
    ORDER BY NoteNo;
END
GO
-- The statement lines behind a tax note, in statement order, with the package run's and
-- comparative run's amounts.
CREATE PROCEDURE usp_FR_DisclosureTax_SelectStatementLines
    @DisclosurePackageNoteID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    SELECT l.StatementCode, l.LineCode, l.TitleFa, l.DisplayOrder, ISNULL(cur.FinalAmount, 0) AS CurrentAmount,
           CASE WHEN p.ComparativeRunID IS NULL THEN NULL ELSE ISNULL(cmp.FinalAmount, 0) END AS ComparativeAmount
    FROM FR_DisclosurePackageNote n
    INNER JOIN FR_DisclosurePackage p ON p.DisclosurePackageID = n.DisclosurePackageID
    INNER JOIN FR_DisclosureDefinition d ON d.DisclosureDefinitionID = n.DisclosureDefinitionID
    INNER JOIN FR_TaxonomyLine l ON l.TaxonomyVersionID = d.TaxonomyVersionID AND l.DisclosureCode = d.DisclosureCode AND l.IsActive = 1
    LEFT JOIN FR_ReportingRunLine cur ON cur.ReportingRunID = p.ReportingRunID AND cur.TaxonomyLineID = l.TaxonomyLineID
    LEFT JOIN FR_ReportingRunLine cmp ON cmp.ReportingRunID = p.ComparativeRunID AND cmp.TaxonomyLineID = l.TaxonomyLineID
    WHERE n.DisclosurePackageNoteID = @DisclosurePackageNoteID
    ORDER BY l.StatementCode, l.DisplayOrder, l.LineCode;
END
GO
-- A snapshot's frozen notes with the number of their frozen schedule rows.
CREATE PROCEDURE usp_FR_PresentationSnapshot_SelectDisclosureNotes
    @PresentationSnapshotID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    SELECT n.NoteCode AS DisclosureCode, n.DisplayOrder AS NoteNo, n.TitleFa, n.ContentStatusCode,
           (SELECT COUNT(*) FROM FR_PresentationSnapshotNoteRow r
            WHERE r.PresentationSnapshotID = n.PresentationSnapshotID AND r.NoteCode = n.NoteCode) AS ScheduleRowCount,
           n.NarrativeText
    FROM FR_PresentationSnapshotNote n
    WHERE n.PresentationSnapshotID = @PresentationSnapshotID
    ORDER BY n.DisplayOrder;
END
GO
-- A frozen note's schedule rows.
CREATE PROCEDURE usp_FR_PresentationSnapshot_SelectDisclosureSchedule
    @PresentationSnapshotID uniqueidentifier,
    @DisclosureCode varchar(30)
AS
BEGIN
    SET NOCOUNT ON;
    SELECT n.NoteCode AS DisclosureCode, n.DisplayOrder AS NoteNo, n.TitleFa AS NoteTitleFa, n.ContentStatusCode,
           r.RowKey, r.GAccID, r.AccCode, r.RowTitleFa, r.SortOrder, r.CurrentAmount, r.ComparativeAmount,
           r.CurrentAmount - r.ComparativeAmount AS ChangeAmount, CAST(0 AS bit) AS IsReconciliationRow, r.IsTotalRow
    FROM FR_PresentationSnapshotNote n
    INNER JOIN FR_PresentationSnapshotNoteRow r ON r.PresentationSnapshotID = n.PresentationSnapshotID AND r.NoteCode = n.NoteCode
    WHERE n.PresentationSnapshotID = @PresentationSnapshotID AND n.NoteCode = @DisclosureCode
    ORDER BY r.SortOrder;
END
GO
-- The frozen statement lines that carry a note.
CREATE PROCEDURE usp_FR_PresentationSnapshot_SelectDisclosureStatementLines
    @PresentationSnapshotID uniqueidentifier,
    @DisclosureCode varchar(30)
AS
BEGIN
    SET NOCOUNT ON;
    SELECT n.NoteCode AS DisclosureCode, n.DisplayOrder AS NoteNo, n.TitleFa AS NoteTitleFa, n.ContentStatusCode,
           sl.LineCode AS RowKey, CAST(NULL AS uniqueidentifier) AS GAccID, CAST(NULL AS nvarchar(50)) AS AccCode,
           sl.TitleFa AS RowTitleFa, sl.DisplayOrder AS SortOrder, sl.CurrentAmount, sl.ComparativeAmount,
           sl.CurrentAmount - sl.ComparativeAmount AS ChangeAmount, CAST(0 AS bit) AS IsReconciliationRow, CAST(0 AS bit) AS IsTotalRow
    FROM FR_PresentationSnapshotNote n
    INNER JOIN FR_PresentationSnapshotLine sl ON sl.PresentationSnapshotID = n.PresentationSnapshotID
    INNER JOIN FR_TaxonomyLine l ON l.TaxonomyLineID = sl.TaxonomyLineID AND l.DisclosureCode = n.NoteCode
    WHERE n.PresentationSnapshotID = @PresentationSnapshotID AND n.NoteCode = @DisclosureCode
    ORDER BY sl.StatementCode, sl.DisplayOrder, sl.LineCode;
END
GO
-- FinancialReportingDisclosureDAL (inventory note).

-- The stock positions (warehouse and goods with a quantity or value left) at the end of the
-- package's run (period role 1) and comparative run (period role 2), kept in #Pos by the callers.
CREATE PROCEDURE usp_FR_DisclosureInventory_FillPositions
    @DisclosurePackageNoteID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @RunID uniqueidentifier, @ComparativeRunID uniqueidentifier;
    SELECT @RunID = p.ReportingRunID, @ComparativeRunID = p.ComparativeRunID
    FROM FR_DisclosurePackageNote n
    INNER JOIN FR_DisclosurePackage p ON p.DisclosurePackageID = n.DisclosurePackageID
    WHERE n.DisclosurePackageNoteID = @DisclosurePackageNoteID;

    INSERT INTO #Pos (PeriodRoleCode, GInvID, GKalaID, ClosingQuantity, ClosingValue, LastMovementDate, MovementCount)
    SELECT 1, GInvID, GKalaID, SUM(Quantity), SUM(Amount), MAX(MoveDate), COUNT_BIG(*)
    FROM dbo.fn_FR_InventoryMovement(@RunID)
    GROUP BY GInvID, GKalaID
    HAVING SUM(Quantity) <> 0 OR SUM(Amount) <> 0;
    IF @ComparativeRunID IS NOT NULL
        INSERT INTO #Pos (PeriodRoleCode, GInvID, GKalaID, ClosingQuantity, ClosingValue, LastMovementDate, MovementCount)
        SELECT 2, GInvID, GKalaID, SUM(Quantity), SUM(Amount), MAX(MoveDate), COUNT_BIG(*)
        FROM dbo.fn_FR_InventoryMovement(@ComparativeRunID)
        GROUP BY GInvID, GKalaID
        HAVING SUM(Quantity) <> 0 OR SUM(Amount) <> 0;

    UPDATE p SET InvKalaTypeID = ISNULL(k.InvKalaTypeID, 0)
    FROM #Pos p
    LEFT JOIN tblKala k ON k.GKalaID = p.GKalaID;
END
GO
-- The summary rows of the positions in #Pos (see usp_FR_DisclosureInventory_SelectSummary).
CREATE PROCEDURE usp_FR_DisclosureInventory_SummaryRows
    @HasComparative bit
AS
BEGIN
    SET NOCOUNT ON;
    SELECT RowKey, InvKalaTypeID, RowTitleFa, CONVERT(int, ROW_NUMBER() OVER (ORDER BY IsTotalRow, InvKalaTypeID)) AS SortOrder,
           CurrentAmount,
           CASE WHEN @HasComparative = 1 THEN ComparativeAmount END AS ComparativeAmount,
           CASE WHEN @HasComparative = 1 THEN CurrentAmount - ComparativeAmount END AS ChangeAmount,
           CurrentItemCount, ComparativeItemCount, CurrentWarehouseCount, ComparativeWarehouseCount,
           CurrentPositionCount, ComparativePositionCount, CurrentNegativePositionCount, ComparativeNegativePositionCount,
           CAST(0 AS bit) AS IsReconciliationRow, IsTotalRow
    FROM (SELECT CONVERT(nvarchar(36), p.InvKalaTypeID) AS RowKey, p.InvKalaTypeID, ISNULL(t.InvKalaTypeName, N'سایر') AS RowTitleFa,
                 ISNULL(SUM(CASE WHEN p.PeriodRoleCode = 1 THEN p.ClosingValue END), 0) AS CurrentAmount,
                 ISNULL(SUM(CASE WHEN p.PeriodRoleCode = 2 THEN p.ClosingValue END), 0) AS ComparativeAmount,
                 COUNT(DISTINCT CASE WHEN p.PeriodRoleCode = 1 THEN p.GKalaID END) AS CurrentItemCount,
                 COUNT(DISTINCT CASE WHEN p.PeriodRoleCode = 2 THEN p.GKalaID END) AS ComparativeItemCount,
                 COUNT(DISTINCT CASE WHEN p.PeriodRoleCode = 1 THEN p.GInvID END) AS CurrentWarehouseCount,
                 COUNT(DISTINCT CASE WHEN p.PeriodRoleCode = 2 THEN p.GInvID END) AS ComparativeWarehouseCount,
                 SUM(CASE WHEN p.PeriodRoleCode = 1 THEN 1 ELSE 0 END) AS CurrentPositionCount,
                 SUM(CASE WHEN p.PeriodRoleCode = 2 THEN 1 ELSE 0 END) AS ComparativePositionCount,
                 SUM(CASE WHEN p.PeriodRoleCode = 1 AND p.ClosingQuantity < 0 THEN 1 ELSE 0 END) AS CurrentNegativePositionCount,
                 SUM(CASE WHEN p.PeriodRoleCode = 2 AND p.ClosingQuantity < 0 THEN 1 ELSE 0 END) AS ComparativeNegativePositionCount,
                 CAST(0 AS bit) AS IsTotalRow
          FROM #Pos p
          LEFT JOIN FR_InvKalaType t ON t.InvKalaTypeID = p.InvKalaTypeID
          GROUP BY p.InvKalaTypeID, t.InvKalaTypeName
          UNION ALL
          SELECT N'TOTAL', NULL, N'جمع',
                 ISNULL(SUM(CASE WHEN PeriodRoleCode = 1 THEN ClosingValue END), 0),
                 ISNULL(SUM(CASE WHEN PeriodRoleCode = 2 THEN ClosingValue END), 0),
                 COUNT(DISTINCT CASE WHEN PeriodRoleCode = 1 THEN GKalaID END),
                 COUNT(DISTINCT CASE WHEN PeriodRoleCode = 2 THEN GKalaID END),
                 COUNT(DISTINCT CASE WHEN PeriodRoleCode = 1 THEN GInvID END),
                 COUNT(DISTINCT CASE WHEN PeriodRoleCode = 2 THEN GInvID END),
                 SUM(CASE WHEN PeriodRoleCode = 1 THEN 1 ELSE 0 END),
                 SUM(CASE WHEN PeriodRoleCode = 2 THEN 1 ELSE 0 END),
                 SUM(CASE WHEN PeriodRoleCode = 1 AND ClosingQuantity < 0 THEN 1 ELSE 0 END),
                 SUM(CASE WHEN PeriodRoleCode = 2 AND ClosingQuantity < 0 THEN 1 ELSE 0 END),
                 CAST(1 AS bit)
          FROM #Pos
          HAVING COUNT(*) > 0) x
    ORDER BY IsTotalRow, InvKalaTypeID;
END
GO
-- The inventory note: per kind of goods the closing value of the positions at the end of each
-- period, with the number of goods, warehouses, positions and negative positions, then the total
-- row; comparative figures only when the package has a comparative run.
CREATE PROCEDURE usp_FR_DisclosureInventory_SelectSummary
    @DisclosurePackageNoteID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @HasComparative bit;
    SELECT @HasComparative = CASE WHEN p.ComparativeRunID IS NULL THEN 0 ELSE 1 END
    FROM FR_DisclosurePackageNote n
    INNER JOIN FR_DisclosurePackage p ON p.DisclosurePackageID = n.DisclosurePackageID
    WHERE n.DisclosurePackageNoteID = @DisclosurePackageNoteID;

    CREATE TABLE #Pos (PeriodRoleCode tinyint, GInvID uniqueidentifier, GKalaID uniqueidentifier, InvKalaTypeID int,
                       ClosingQuantity decimal(18, 3), ClosingValue decimal(28, 2), LastMovementDate nvarchar(10), MovementCount bigint);
    EXEC dbo.usp_FR_DisclosureInventory_FillPositions @DisclosurePackageNoteID;

    EXEC dbo.usp_FR_DisclosureInventory_SummaryRows @HasComparative;
END
GO
-- One page of the stock positions at the end of each period (optionally of one kind of goods;
-- period filter 0 both, 1 current, 2 comparative), each row carrying the counts of all, current,
-- comparative and filtered rows.
CREATE PROCEDURE usp_FR_DisclosureInventory_SelectDetailPaged
    @DisclosurePackageNoteID uniqueidentifier,
    @InvKalaTypeID int = NULL,
    @PeriodFilterCode tinyint = 0,
    @PageNumber int = 1,
    @PageSize int = 50
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @All bigint, @Current bigint, @Comparative bigint, @Filtered bigint;
    IF @PageNumber < 1 SET @PageNumber = 1;
    IF @PageSize < 1 SET @PageSize = 50;

    CREATE TABLE #Pos (PeriodRoleCode tinyint, GInvID uniqueidentifier, GKalaID uniqueidentifier, InvKalaTypeID int,
                       ClosingQuantity decimal(18, 3), ClosingValue decimal(28, 2), LastMovementDate nvarchar(10), MovementCount bigint);
    EXEC dbo.usp_FR_DisclosureInventory_FillPositions @DisclosurePackageNoteID;

    SELECT @All = COUNT_BIG(*),
           @Current = ISNULL(SUM(CASE WHEN PeriodRoleCode = 1 THEN 1 ELSE 0 END), 0),
           @Comparative = ISNULL(SUM(CASE WHEN PeriodRoleCode = 2 THEN 1 ELSE 0 END), 0),
           @Filtered = ISNULL(SUM(CASE WHEN (@InvKalaTypeID IS NULL OR InvKalaTypeID = @InvKalaTypeID)
                                        AND (@PeriodFilterCode = 0 OR PeriodRoleCode = @PeriodFilterCode) THEN 1 ELSE 0 END), 0)
    FROM #Pos;

    SELECT @All AS AllRows, @Current AS CurrentRows, @Comparative AS ComparativeRows, @Filtered AS FilteredRows,
           x.PeriodRoleCode, CASE x.PeriodRoleCode WHEN 1 THEN N'دوره جاری' ELSE N'دوره مقایسه‌ای' END AS PeriodTitle,
           x.InvKalaTypeID, ISNULL(t.InvKalaTypeName, N'سایر') AS InvKalaTypeName, x.GInvID, i.InvCode, i.InvName,
           x.GKalaID, k.KalaNo, k.KalaName, k.Vahed1 AS UnitName, k.GroupName,
           x.ClosingQuantity, x.ClosingValue, x.LastMovementDate, x.MovementCount
    FROM (SELECT p.*, ROW_NUMBER() OVER (ORDER BY p.PeriodRoleCode, p.InvKalaTypeID, i.InvCode, k.KalaNo) AS RowNo
          FROM #Pos p
          LEFT JOIN tblInv i ON i.GInvID = p.GInvID
          LEFT JOIN tblKala k ON k.GKalaID = p.GKalaID
          WHERE (@InvKalaTypeID IS NULL OR p.InvKalaTypeID = @InvKalaTypeID)
            AND (@PeriodFilterCode = 0 OR p.PeriodRoleCode = @PeriodFilterCode)) x
    LEFT JOIN FR_InvKalaType t ON t.InvKalaTypeID = x.InvKalaTypeID
    LEFT JOIN tblInv i ON i.GInvID = x.GInvID
    LEFT JOIN tblKala k ON k.GKalaID = x.GKalaID
    WHERE x.RowNo > (@PageNumber - 1) * @PageSize AND x.RowNo <= @PageNumber * @PageSize
    ORDER BY x.RowNo;
END
GO
-- FinancialReportingDisclosureDAL (fixed-asset note).

-- The movement of each fixed asset in the package's run (period role 1) and comparative run
-- (period role 2), from the voucher lines behind the note that carry the asset's detail ledger
-- item: before the run's period they make the opening net amount; in it, debits of the cost
-- accounts are additions, their credits disposals, and credits less debits of the kind's
-- accumulated-depreciation account the depreciation. Kept in #Asset by the callers.
CREATE PROCEDURE usp_FR_DisclosurePPE_FillAssets
    @DisclosurePackageNoteID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    INSERT INTO #Asset (PeriodRoleCode, GChattelsID, GChattelsKindID, PeriodEnd, OpeningNet, Additions, Depreciation, Disposals, ClosingGross, ClosingAccumDep)
    SELECT PeriodRoleCode, GChattelsID, GChattelsKindID, MAX(PeriodEnd),
           SUM(CASE WHEN InPeriod = 0 THEN Debit - Credit ELSE 0 END),
           SUM(CASE WHEN InPeriod = 1 AND IsDep = 0 THEN Debit ELSE 0 END),
           SUM(CASE WHEN InPeriod = 1 AND IsDep = 1 THEN Credit - Debit ELSE 0 END),
           SUM(CASE WHEN InPeriod = 1 AND IsDep = 0 THEN Credit ELSE 0 END),
           SUM(CASE WHEN IsDep = 0 THEN Debit - Credit ELSE 0 END),
           SUM(CASE WHEN IsDep = 1 THEN Credit - Debit ELSE 0 END)
    FROM (SELECT t.PeriodRoleCode, a.GChattelsID, a.GChattelsKindID, r.PeriodEnd, t.Debit, t.Credit,
                 CASE WHEN h.SanadDate >= r.PeriodStart THEN 1 ELSE 0 END AS InPeriod,
                 CASE WHEN k.GDepreciationAccID = t.GAccID THEN 1 ELSE 0 END AS IsDep
          FROM dbo.fn_FR_DisclosureNoteTrace(@DisclosurePackageNoteID) t
          INNER JOIN FR_DisclosurePackageNote n ON n.DisclosurePackageNoteID = @DisclosurePackageNoteID
          INNER JOIN FR_DisclosurePackage p ON p.DisclosurePackageID = n.DisclosurePackageID
          INNER JOIN FR_ReportingRun r ON r.ReportingRunID = CASE WHEN t.PeriodRoleCode = 1 THEN p.ReportingRunID ELSE p.ComparativeRunID END
          INNER JOIN tblSanad h ON h.GSanadID = t.GSanadID
          INNER JOIN tblSanadrad sr ON sr.GSanadradID = t.GSanadradID
          INNER JOIN tblChattels a ON a.GSubDetailID = sr.GSubDetailID
          LEFT JOIN tblChattelsKind k ON k.GChattelsKindID = a.GChattelsKindID) m
    GROUP BY PeriodRoleCode, GChattelsID, GChattelsKindID;
END
GO
-- The summary rows of the assets in #Asset (see usp_FR_DisclosurePPE_SelectSummary).
CREATE PROCEDURE usp_FR_DisclosurePPE_SummaryRows
    @HasComparative bit
AS
BEGIN
    SET NOCOUNT ON;
    SELECT RowKey, GChattelsKindID, RowTitleFa, CONVERT(int, ROW_NUMBER() OVER (ORDER BY IsTotalRow, RowTitleFa)) AS SortOrder,
           CurOpen AS CurrentOpeningNet, CurAdd AS CurrentAdditions, CAST(0 AS decimal(28, 2)) AS CurrentRevaluation,
           CurDep AS CurrentDepreciation, CurDisp AS CurrentDisposals, CurOpen + CurAdd - CurDep - CurDisp AS CurrentClosingNet,
           CASE WHEN @HasComparative = 1 THEN CmpOpen END AS ComparativeOpeningNet,
           CASE WHEN @HasComparative = 1 THEN CmpAdd END AS ComparativeAdditions,
           CASE WHEN @HasComparative = 1 THEN CAST(0 AS decimal(28, 2)) END AS ComparativeRevaluation,
           CASE WHEN @HasComparative = 1 THEN CmpDep END AS ComparativeDepreciation,
           CASE WHEN @HasComparative = 1 THEN CmpDisp END AS ComparativeDisposals,
           CASE WHEN @HasComparative = 1 THEN CmpOpen + CmpAdd - CmpDep - CmpDisp END AS ComparativeClosingNet,
           CurrentAssetCount, ComparativeAssetCount, CurrentAdditionCount, ComparativeAdditionCount,
           CurrentDisposalCount, ComparativeDisposalCount, CAST(0 AS bit) AS IsReconciliationRow, IsTotalRow
    FROM (SELECT CONVERT(nvarchar(36), a.GChattelsKindID) AS RowKey, a.GChattelsKindID, ISNULL(k.ChattelsKindName, N'سایر') AS RowTitleFa,
                 ISNULL(SUM(CASE WHEN a.PeriodRoleCode = 1 THEN a.OpeningNet END), 0) AS CurOpen,
                 ISNULL(SUM(CASE WHEN a.PeriodRoleCode = 1 THEN a.Additions END), 0) AS CurAdd,
                 ISNULL(SUM(CASE WHEN a.PeriodRoleCode = 1 THEN a.Depreciation END), 0) AS CurDep,
                 ISNULL(SUM(CASE WHEN a.PeriodRoleCode = 1 THEN a.Disposals END), 0) AS CurDisp,
                 ISNULL(SUM(CASE WHEN a.PeriodRoleCode = 2 THEN a.OpeningNet END), 0) AS CmpOpen,
                 ISNULL(SUM(CASE WHEN a.PeriodRoleCode = 2 THEN a.Additions END), 0) AS CmpAdd,
                 ISNULL(SUM(CASE WHEN a.PeriodRoleCode = 2 THEN a.Depreciation END), 0) AS CmpDep,
                 ISNULL(SUM(CASE WHEN a.PeriodRoleCode = 2 THEN a.Disposals END), 0) AS CmpDisp,
                 SUM(CASE WHEN a.PeriodRoleCode = 1 THEN 1 ELSE 0 END) AS CurrentAssetCount,
                 SUM(CASE WHEN a.PeriodRoleCode = 2 THEN 1 ELSE 0 END) AS ComparativeAssetCount,
                 SUM(CASE WHEN a.PeriodRoleCode = 1 AND a.Additions <> 0 THEN 1 ELSE 0 END) AS CurrentAdditionCount,
                 SUM(CASE WHEN a.PeriodRoleCode = 2 AND a.Additions <> 0 THEN 1 ELSE 0 END) AS ComparativeAdditionCount,
                 SUM(CASE WHEN a.PeriodRoleCode = 1 AND a.Disposals <> 0 THEN 1 ELSE 0 END) AS CurrentDisposalCount,
                 SUM(CASE WHEN a.PeriodRoleCode = 2 AND a.Disposals <> 0 THEN 1 ELSE 0 END) AS ComparativeDisposalCount,
                 CAST(0 AS bit) AS IsTotalRow
          FROM #Asset a
          LEFT JOIN tblChattelsKind k ON k.GChattelsKindID = a.GChattelsKindID
          GROUP BY a.GChattelsKindID, k.ChattelsKindName
          UNION ALL
          SELECT N'TOTAL', NULL, N'جمع',
                 ISNULL(SUM(CASE WHEN PeriodRoleCode = 1 THEN OpeningNet END), 0),
                 ISNULL(SUM(CASE WHEN PeriodRoleCode = 1 THEN Additions END), 0),
                 ISNULL(SUM(CASE WHEN PeriodRoleCode = 1 THEN Depreciation END), 0),
                 ISNULL(SUM(CASE WHEN PeriodRoleCode = 1 THEN Disposals END), 0),
                 ISNULL(SUM(CASE WHEN PeriodRoleCode = 2 THEN OpeningNet END), 0),
                 ISNULL(SUM(CASE WHEN PeriodRoleCode = 2 THEN Additions END), 0),
                 ISNULL(SUM(CASE WHEN PeriodRoleCode = 2 THEN Depreciation END), 0),
                 ISNULL(SUM(CASE WHEN PeriodRoleCode = 2 THEN Disposals END), 0),
                 SUM(CASE WHEN PeriodRoleCode = 1 THEN 1 ELSE 0 END),
                 SUM(CASE WHEN PeriodRoleCode = 2 THEN 1 ELSE 0 END),
                 SUM(CASE WHEN PeriodRoleCode = 1 AND Additions <> 0 THEN 1 ELSE 0 END),
                 SUM(CASE WHEN PeriodRoleCode = 2 AND Additions <> 0 THEN 1 ELSE 0 END),
                 SUM(CASE WHEN PeriodRoleCode = 1 AND Disposals <> 0 THEN 1 ELSE 0 END),
                 SUM(CASE WHEN PeriodRoleCode = 2 AND Disposals <> 0 THEN 1 ELSE 0 END),
                 CAST(1 AS bit)
          FROM #Asset
          HAVING COUNT(*) > 0) x
    ORDER BY IsTotalRow, RowTitleFa;
END
GO
-- The fixed-asset note: per kind of asset the opening net amount, additions, revaluation,
-- depreciation, disposals and closing net amount of each period, with the number of assets and of
-- those with additions and disposals, then the total row; comparative figures only when the
-- package has a comparative run.
CREATE PROCEDURE usp_FR_DisclosurePPE_SelectSummary
    @DisclosurePackageNoteID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @HasComparative bit;
    SELECT @HasComparative = CASE WHEN p.ComparativeRunID IS NULL THEN 0 ELSE 1 END
    FROM FR_DisclosurePackageNote n
    INNER JOIN FR_DisclosurePackage p ON p.DisclosurePackageID = n.DisclosurePackageID
    WHERE n.DisclosurePackageNoteID = @DisclosurePackageNoteID;

    CREATE TABLE #Asset (PeriodRoleCode tinyint, GChattelsID uniqueidentifier, GChattelsKindID uniqueidentifier, PeriodEnd char(10),
                         OpeningNet decimal(28, 2), Additions decimal(28, 2), Depreciation decimal(28, 2), Disposals decimal(28, 2),
                         ClosingGross decimal(28, 2), ClosingAccumDep decimal(28, 2));
    EXEC dbo.usp_FR_DisclosurePPE_FillAssets @DisclosurePackageNoteID;

    EXEC dbo.usp_FR_DisclosurePPE_SummaryRows @HasComparative;
END
GO
-- One page of the fixed assets' movement in each period (optionally of one kind of asset; period
-- filter 0 both, 1 current, 2 comparative), each row carrying the counts of all, current,
-- comparative and filtered rows. An asset disposed of by the period's end is shown as disposed.
CREATE PROCEDURE usp_FR_DisclosurePPE_SelectDetailPaged
    @DisclosurePackageNoteID uniqueidentifier,
    @GChattelsKindID uniqueidentifier = NULL,
    @PeriodFilterCode tinyint = 0,
    @PageNumber int = 1,
    @PageSize int = 50
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @All bigint, @Current bigint, @Comparative bigint, @Filtered bigint;
    IF @PageNumber < 1 SET @PageNumber = 1;
    IF @PageSize < 1 SET @PageSize = 50;

    CREATE TABLE #Asset (PeriodRoleCode tinyint, GChattelsID uniqueidentifier, GChattelsKindID uniqueidentifier, PeriodEnd char(10),
                         OpeningNet decimal(28, 2), Additions decimal(28, 2), Depreciation decimal(28, 2), Disposals decimal(28, 2),
                         ClosingGross decimal(28, 2), ClosingAccumDep decimal(28, 2));
    EXEC dbo.usp_FR_DisclosurePPE_FillAssets @DisclosurePackageNoteID;

    SELECT @All = COUNT_BIG(*),
           @Current = ISNULL(SUM(CASE WHEN PeriodRoleCode = 1 THEN 1 ELSE 0 END), 0),
           @Comparative = ISNULL(SUM(CASE WHEN PeriodRoleCode = 2 THEN 1 ELSE 0 END), 0),
           @Filtered = ISNULL(SUM(CASE WHEN (@GChattelsKindID IS NULL OR GChattelsKindID = @GChattelsKindID)
                                        AND (@PeriodFilterCode = 0 OR PeriodRoleCode = @PeriodFilterCode) THEN 1 ELSE 0 END), 0)
    FROM #Asset;

    SELECT @All AS AllRows, @Current AS CurrentRows, @Comparative AS ComparativeRows, @Filtered AS FilteredRows,
           x.PeriodRoleCode, CASE x.PeriodRoleCode WHEN 1 THEN N'دوره جاری' ELSE N'دوره مقایسه‌ای' END AS PeriodTitle,
           x.GChattelsID, x.GChattelsKindID, ISNULL(k.ChattelsKindName, N'سایر') AS ChattelsKindName,
           x.ChattelsNo, x.PlaqueNo, x.ChattelsName, x.AcquisitionDate, x.DisposalDate,
           x.OpeningNet, x.Additions, CAST(0 AS decimal(28, 2)) AS Revaluation, x.Depreciation, x.Disposals,
           x.ClosingGross, x.ClosingAccumDep, x.ClosingGross - x.ClosingAccumDep AS ClosingNet,
           CASE WHEN x.DisposalDate IS NOT NULL AND x.DisposalDate <= x.PeriodEnd THEN N'واگذار شده' ELSE N'در حال بهره‌برداری' END AS StatusTitle
    FROM (SELECT a.*, c.ChattelsNo, c.PlaqueNo, c.ChattelsName, c.AcquisitionDate, c.DisposalDate,
                 ROW_NUMBER() OVER (ORDER BY a.PeriodRoleCode, c.ChattelsNo) AS RowNo
          FROM #Asset a
          INNER JOIN tblChattels c ON c.GChattelsID = a.GChattelsID
          WHERE (@GChattelsKindID IS NULL OR a.GChattelsKindID = @GChattelsKindID)
            AND (@PeriodFilterCode = 0 OR a.PeriodRoleCode = @PeriodFilterCode)) x
    LEFT JOIN tblChattelsKind k ON k.GChattelsKindID = x.GChattelsKindID
    WHERE x.RowNo > (@PageNumber - 1) * @PageSize AND x.RowNo <= @PageNumber * @PageSize
    ORDER BY x.RowNo;
END
GO
-- FinancialReportingPrintDAL (inventory and fixed-asset schedules).

-- Freezes the inventory and fixed-asset summaries of a snapshot's package (the fixed assets of
-- all its notes); called by usp_FR_DisclosureNoteContent_FreezeSnapshot.
CREATE PROCEDURE usp_FR_DisclosureSchedules_FreezeSnapshot
    @PresentationSnapshotID uniqueidentifier,
    @DisclosurePackageID uniqueidentifier,
    @HasComparative bit
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @NoteID uniqueidentifier, @NoteNo int;
    CREATE TABLE #Pos (PeriodRoleCode tinyint, GInvID uniqueidentifier, GKalaID uniqueidentifier, InvKalaTypeID int,
                       ClosingQuantity decimal(18, 3), ClosingValue decimal(28, 2), LastMovementDate nvarchar(10), MovementCount bigint);
    CREATE TABLE #Asset (PeriodRoleCode tinyint, GChattelsID uniqueidentifier, GChattelsKindID uniqueidentifier, PeriodEnd char(10),
                         OpeningNet decimal(28, 2), Additions decimal(28, 2), Depreciation decimal(28, 2), Disposals decimal(28, 2),
                         ClosingGross decimal(28, 2), ClosingAccumDep decimal(28, 2));

    SELECT TOP (1) @NoteID = DisclosurePackageNoteID, @NoteNo = NoteNo FROM FR_DisclosurePackageNote
    WHERE DisclosurePackageID = @DisclosurePackageID ORDER BY NoteNo;
    IF @NoteID IS NOT NULL
        EXEC dbo.usp_FR_DisclosureInventory_FillPositions @NoteID;
    WHILE @NoteID IS NOT NULL
    BEGIN
        EXEC dbo.usp_FR_DisclosurePPE_FillAssets @NoteID;
        SET @NoteID = NULL;
        SELECT TOP (1) @NoteID = DisclosurePackageNoteID, @NoteNo = NoteNo FROM FR_DisclosurePackageNote
        WHERE DisclosurePackageID = @DisclosurePackageID AND NoteNo > @NoteNo ORDER BY NoteNo;
    END

    CREATE TABLE #InvRow (RowKey nvarchar(36), InvKalaTypeID int, RowTitleFa nvarchar(300), SortOrder int, CurrentAmount decimal(28, 2),
                          ComparativeAmount decimal(28, 2), ChangeAmount decimal(28, 2), CurrentItemCount int, ComparativeItemCount int,
                          CurrentWarehouseCount int, ComparativeWarehouseCount int, CurrentPositionCount int, ComparativePositionCount int,
                          CurrentNegativePositionCount int, ComparativeNegativePositionCount int, IsReconciliationRow bit, IsTotalRow bit);
    INSERT INTO #InvRow EXEC dbo.usp_FR_DisclosureInventory_SummaryRows @HasComparative;
    INSERT INTO FR_PresentationSnapshotInventoryRow (PresentationSnapshotID, RowKey, InvKalaTypeID, RowTitleFa, SortOrder, CurrentAmount,
                ComparativeAmount, ChangeAmount, CurrentItemCount, ComparativeItemCount, CurrentWarehouseCount, ComparativeWarehouseCount,
                CurrentPositionCount, ComparativePositionCount, CurrentNegativePositionCount, ComparativeNegativePositionCount,
                IsReconciliationRow, IsTotalRow)
    SELECT @PresentationSnapshotID, RowKey, InvKalaTypeID, RowTitleFa, SortOrder, CurrentAmount,
           ComparativeAmount, ChangeAmount, CurrentItemCount, ComparativeItemCount, CurrentWarehouseCount, ComparativeWarehouseCount,
           CurrentPositionCount, ComparativePositionCount, CurrentNegativePositionCount, ComparativeNegativePositionCount,
           IsReconciliationRow, IsTotalRow
    FROM #InvRow;

    CREATE TABLE #PpeRow (RowKey nvarchar(36), GChattelsKindID uniqueidentifier, RowTitleFa nvarchar(300), SortOrder int,
                          CurrentOpeningNet decimal(28, 2), CurrentAdditions decimal(28, 2), CurrentRevaluation decimal(28, 2),
                          CurrentDepreciation decimal(28, 2), CurrentDisposals decimal(28, 2), CurrentClosingNet decimal(28, 2),
                          ComparativeOpeningNet decimal(28, 2), ComparativeAdditions decimal(28, 2), ComparativeRevaluation decimal(28, 2),
                          ComparativeDepreciation decimal(28, 2), ComparativeDisposals decimal(28, 2), ComparativeClosingNet decimal(28, 2),
                          CurrentAssetCount int, ComparativeAssetCount int, CurrentAdditionCount int, ComparativeAdditionCount int,
                          CurrentDisposalCount int, ComparativeDisposalCount int, IsReconciliationRow bit, IsTotalRow bit);
    INSERT INTO #PpeRow EXEC dbo.usp_FR_DisclosurePPE_SummaryRows @HasComparative;
    INSERT INTO FR_PresentationSnapshotPPERow (PresentationSnapshotID, RowKey, GChattelsKindID, RowTitleFa, SortOrder,
                CurrentOpeningNet, CurrentAdditions, CurrentRevaluation, CurrentDepreciation, CurrentDisposals, CurrentClosingNet,
                ComparativeOpeningNet, ComparativeAdditions, ComparativeRevaluation, ComparativeDepreciation, ComparativeDisposals,
                ComparativeClosingNet, CurrentAssetCount, ComparativeAssetCount, CurrentAdditionCount, ComparativeAdditionCount,
                CurrentDisposalCount, ComparativeDisposalCount, IsReconciliationRow, IsTotalRow)
    SELECT @PresentationSnapshotID, RowKey, GChattelsKindID, RowTitleFa, SortOrder,
           CurrentOpeningNet, CurrentAdditions, CurrentRevaluation, CurrentDepreciation, CurrentDisposals, CurrentClosingNet,
           ComparativeOpeningNet, ComparativeAdditions, ComparativeRevaluation, ComparativeDepreciation, ComparativeDisposals,
           ComparativeClosingNet, CurrentAssetCount, ComparativeAssetCount, CurrentAdditionCount, ComparativeAdditionCount,
           CurrentDisposalCount, ComparativeDisposalCount, IsReconciliationRow, IsTotalRow
    FROM #PpeRow;
END
GO
-- The frozen inventory schedule of a snapshot.
CREATE PROCEDURE usp_FR_PresentationSnapshot_SelectInventorySchedule
    @PresentationSnapshotID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    SELECT RowKey, InvKalaTypeID, RowTitleFa, SortOrder, CurrentAmount, ComparativeAmount, ChangeAmount,
           CurrentItemCount, ComparativeItemCount, CurrentWarehouseCount, ComparativeWarehouseCount,
           CurrentPositionCount, ComparativePositionCount, CurrentNegativePositionCount, ComparativeNegativePositionCount,
           IsReconciliationRow, IsTotalRow
    FROM FR_PresentationSnapshotInventoryRow
    WHERE PresentationSnapshotID = @PresentationSnapshotID
    ORDER BY SortOrder;
END
GO
-- The frozen fixed-asset schedule of a snapshot.
CREATE PROCEDURE usp_FR_PresentationSnapshot_SelectPPESchedule
    @PresentationSnapshotID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    SELECT RowKey, GChattelsKindID, RowTitleFa, SortOrder,
           CurrentOpeningNet, CurrentAdditions, CurrentRevaluation, CurrentDepreciation, CurrentDisposals, CurrentClosingNet,
           ComparativeOpeningNet, ComparativeAdditions, ComparativeRevaluation, ComparativeDepreciation, ComparativeDisposals,
           ComparativeClosingNet, CurrentAssetCount, ComparativeAssetCount, CurrentAdditionCount, ComparativeAdditionCount,
           CurrentDisposalCount, ComparativeDisposalCount, IsReconciliationRow, IsTotalRow
    FROM FR_PresentationSnapshotPPERow
    WHERE PresentationSnapshotID = @PresentationSnapshotID
    ORDER BY SortOrder;
END
GO
