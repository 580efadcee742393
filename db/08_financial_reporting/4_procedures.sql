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
