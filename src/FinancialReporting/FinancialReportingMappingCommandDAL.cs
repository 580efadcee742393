/*
 * Writes the editable side of financial-statement mapping sets: creating draft versions, saving or
 * removing per-account rules and exclusions inside a draft, and activating a draft. Every public
 * entry point either joins the caller's connection and transaction or opens its own, commits or
 * rolls back only a transaction it began, and closes only a connection it opened. Each editing
 * method first checks through EnsureDraftSet that the target set has StatusCode 0 and is unlocked.
 * ActivateMappingSet moves a set to StatusCode 10 and locked. After that, the Ensure methods clone
 * it into a new numbered draft and repoint the financial year's assignment to that draft.
 */
using JalnovoAccModel.FinancialReporting;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace CaldaNia.FinancialReporting
{
    public sealed class FinancialReportingMappingCommandDAL
    {
        /// <summary>
        /// Private so the class cannot be instantiated; every member is static.
        /// </summary>
        private FinancialReportingMappingCommandDAL()
        {
        }

        /// <summary>
        /// Returns the set assigned to financialYear when it is already an unlocked draft
        /// (StatusCode 0). Otherwise it inserts a new draft version and points the year's
        /// assignment at it. When an earlier set was assigned, its rules and exclusions are copied
        /// into the new draft. When none was assigned, the new draft is empty. Example: the year
        /// holds an active, locked set, and the code has versions 1 and 2, so a draft with version
        /// 3 is created, based on the assigned set.
        /// </summary>
        public static FinancialMappingSetModel EnsureEditableMappingSet(
            int financialYear,
            Guid taxonomyVersionID,
            Guid? presentationProfileID,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            // owns is set only when the method opened the connection itself. Only then does the
            // finally block close it, so a caller's connection stays open.
            bool owns = sqlcon == null;
            var con = sqlcon ?? DpaConnectionManager.GetConnection(DatabaseName);
            if (con == null) throw new InvalidOperationException("Database connection is not available.");

            // A transaction is started only when the caller supplied none. In that case commit is
            // true and this method commits or rolls back. Otherwise the caller decides the
            // outcome.
            var tran = sqlTran ?? con.BeginTransaction();
            bool commit = sqlTran == null;

            try
            {
                var existing = SelectAssignedSet(financialYear, con, tran);
                // The existing draft is reused rather than duplicated. Only the presentation
                // profile is touched, and it stays unchanged when presentationProfileID is null.
                if (existing != null && existing.StatusCode == 0 && !existing.IsLocked)
                {
                    UpdateAssignmentProfile(financialYear, presentationProfileID, con, tran);
                    if (commit) tran.Commit();
                    return existing;
                }

                var newSetID = Guid.NewGuid();
                // All versions for one financial year share the set code, so version numbers run
                // per year. Example: financialYear 5 gives "BATIZ-FY5".
                var setCode = "BATIZ-FY" + financialYear.ToString();
                // Reads MAX(VersionNo)+1 under a lock held until the transaction ends. This is why
                // the insert below must run in the same transaction.
                var versionNo = SelectNextVersion(setCode, con, tran);
                // An assigned set that is active or locked becomes the parent of the new draft.
                // With no assignment, the draft has no parent.
                Guid? baseID = existing == null ? (Guid?)null : existing.MappingSetID;

                using (var cmd = con.CreateCommand())
                {
                    cmd.Transaction = tran;
                    cmd.CommandText = @"
INSERT dbo.FR_MappingSet
(
    MappingSetID, TaxonomyVersionID, BasedOnMappingSetID,
    SetCode, VersionNo, SetNameFa, StatusCode, IsLocked, Description
)
VALUES
(
    @MappingSetID, @TaxonomyVersionID, @BasedOnMappingSetID,
    @SetCode, @VersionNo, @SetNameFa, 0, 0, @Description
);";
                    cmd.Parameters.Add("@MappingSetID", SqlDbType.UniqueIdentifier).Value = newSetID;
                    cmd.Parameters.Add("@TaxonomyVersionID", SqlDbType.UniqueIdentifier).Value = taxonomyVersionID;
                    // A null Guid? boxes to null, so the coalesce stores a database NULL when
                    // there is no parent set.
                    cmd.Parameters.Add("@BasedOnMappingSetID", SqlDbType.UniqueIdentifier).Value = (object)baseID ?? DBNull.Value;
                    cmd.Parameters.Add("@SetCode", SqlDbType.VarChar, 50).Value = setCode;
                    cmd.Parameters.Add("@VersionNo", SqlDbType.Int).Value = versionNo;
                    cmd.Parameters.Add("@SetNameFa", SqlDbType.NVarChar, 250).Value = "نگاشت صورت‌های مالی سال " + financialYear.ToString();
                    // The description records whether the draft started empty or which version it
                    // was copied from.
                    cmd.Parameters.Add("@Description", SqlDbType.NVarChar, 1000).Value = existing == null
                        ? "Created by FR-03 Mapping Wizard"
                        : "Draft cloned from mapping version " + existing.VersionNo.ToString();
                    cmd.ExecuteNonQuery();
                }

                // Rule and exclusion rows must be copied after the set row is inserted, because
                // they reference the new MappingSetID.
                if (existing != null)
                {
                    CloneRules(existing.MappingSetID, newSetID, con, tran);
                    CloneExclusions(existing.MappingSetID, newSetID, con, tran);
                }

                // Unlike the reuse path above, this always overwrites PresentationProfileID, so a
                // null profile here clears any stored value.
                UpsertAssignment(financialYear, newSetID, presentationProfileID, con, tran);
                // Re-reads the inserted row so the caller gets database-filled columns such as
                // RowVer.
                var draft = SelectSet(newSetID, con, tran);

                if (commit) tran.Commit();
                return draft;
            }
            catch
            {
                // A caller-supplied transaction is left for the caller to roll back. The exception
                // is rethrown unchanged either way.
                if (commit && tran != null) tran.Rollback();
                throw;
            }
            finally
            {
                if (owns && con != null) con.Close();
            }
        }

        /// <summary>
        /// Creates a draft for targetFinancialYear seeded from a chosen source set, such as a
        /// comparative year's active mapping. If the target year already holds an unlocked draft,
        /// that draft is returned without checking the source. If the target year holds any other
        /// set, that set replaces sourceMappingSetID as the seed. The seed must share
        /// taxonomyVersionID. When the seed is the explicitly chosen source, it must also be active
        /// (StatusCode 10) and locked.
        /// </summary>
        public static FinancialMappingSetModel EnsureEditableMappingSetFromSource(
            int targetFinancialYear,
            Guid sourceMappingSetID,
            Guid taxonomyVersionID,
            Guid? presentationProfileID,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            // Rejects zero and negative years, plus Guid.Empty, before any connection or
            // transaction is opened.
            if (targetFinancialYear <= 0) throw new ArgumentOutOfRangeException(nameof(targetFinancialYear));
            if (sourceMappingSetID == Guid.Empty) throw new ArgumentException("Source mapping set is required.", nameof(sourceMappingSetID));

            bool owns = sqlcon == null;
            var con = sqlcon ?? DpaConnectionManager.GetConnection(DatabaseName);
            if (con == null) throw new InvalidOperationException("Database connection is not available.");

            var tran = sqlTran ?? con.BeginTransaction();
            bool commit = sqlTran == null;

            try
            {
                // Same reuse rule as EnsureEditableMappingSet: an unlocked draft already assigned
                // to the year is kept, and only its profile is updated.
                var existing = SelectAssignedSet(targetFinancialYear, con, tran);
                if (existing != null && existing.StatusCode == 0 && !existing.IsLocked)
                {
                    UpdateAssignmentProfile(targetFinancialYear, presentationProfileID, con, tran);
                    if (commit) tran.Commit();
                    return existing;
                }

                var sourceSetID = sourceMappingSetID;
                var source = SelectSet(sourceMappingSetID, con, tran);
                // A set already assigned to the target year takes priority over the requested
                // source. This keeps the new draft's lineage on that year's own chain of versions.
                if (existing != null)
                {
                    sourceSetID = existing.MappingSetID;
                    source = existing;
                }

                if (source == null)
                    throw new InvalidOperationException("Mapping مبنا برای ایجاد نگاشت سال مقایسه‌ای پیدا نشد.");

                // The draft is stored with taxonomyVersionID, so a seed from another taxonomy
                // version would carry rules for lines of that other version.
                if (source.TaxonomyVersionID != taxonomyVersionID)
                    throw new InvalidOperationException("Taxonomy نگاشت مبنا با Taxonomy فعال سال مقایسه‌ای یکسان نیست.");

                // The active-and-locked requirement applies only to an explicitly chosen source. A
                // set already assigned to the year is accepted in whatever state it is in.
                if (existing == null && (source.StatusCode != 10 || !source.IsLocked))
                    throw new InvalidOperationException("Mapping مبنا باید فعال و قفل‌شده باشد.");

                var newSetID = Guid.NewGuid();
                var setCode = "BATIZ-FY" + targetFinancialYear.ToString();
                var versionNo = SelectNextVersion(setCode, con, tran);

                using (var cmd = con.CreateCommand())
                {
                    cmd.Transaction = tran;
                    cmd.CommandText = @"
INSERT dbo.FR_MappingSet
(
    MappingSetID, TaxonomyVersionID, BasedOnMappingSetID,
    SetCode, VersionNo, SetNameFa, StatusCode, IsLocked, Description
)
VALUES
(
    @MappingSetID, @TaxonomyVersionID, @BasedOnMappingSetID,
    @SetCode, @VersionNo, @SetNameFa, 0, 0, @Description
);";
                    cmd.Parameters.Add("@MappingSetID", SqlDbType.UniqueIdentifier).Value = newSetID;
                    cmd.Parameters.Add("@TaxonomyVersionID", SqlDbType.UniqueIdentifier).Value = taxonomyVersionID;
                    // Here BasedOnMappingSetID is never null, because a seed set is always
                    // required.
                    cmd.Parameters.Add("@BasedOnMappingSetID", SqlDbType.UniqueIdentifier).Value = sourceSetID;
                    cmd.Parameters.Add("@SetCode", SqlDbType.VarChar, 50).Value = setCode;
                    cmd.Parameters.Add("@VersionNo", SqlDbType.Int).Value = versionNo;
                    cmd.Parameters.Add("@SetNameFa", SqlDbType.NVarChar, 250).Value = "نگاشت صورت‌های مالی سال " + targetFinancialYear.ToString();
                    cmd.Parameters.Add("@Description", SqlDbType.NVarChar, 1000).Value =
                        "Comparative mapping draft cloned from mapping version " + source.VersionNo.ToString();
                    cmd.ExecuteNonQuery();
                }

                // Unlike EnsureEditableMappingSet, copying always happens, because a seed exists
                // on every path that reaches this line.
                CloneRules(sourceSetID, newSetID, con, tran);
                CloneExclusions(sourceSetID, newSetID, con, tran);
                UpsertAssignment(targetFinancialYear, newSetID, presentationProfileID, con, tran);

                var draft = SelectSet(newSetID, con, tran);
                if (commit) tran.Commit();
                return draft;
            }
            catch
            {
                if (commit && tran != null) tran.Rollback();
                throw;
            }
            finally
            {
                if (owns && con != null) con.Close();
            }
        }

        /// <summary>
        /// Saves a batch of simple account-to-line mappings into a draft in one transaction. If any
        /// mapping is invalid, the exception aborts the loop, and an owned transaction rolls back
        /// every mapping in the batch.
        /// </summary>
        public static void SaveSimpleAccountMappings(
            Guid mappingSetID,
            IList<FinancialSimpleAccountMappingModel> mappings,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            // A null or empty list returns before any connection is opened, so no draft check
            // happens either.
            if (mappings == null || mappings.Count == 0) return;

            bool owns = sqlcon == null;
            var con = sqlcon ?? DpaConnectionManager.GetConnection(DatabaseName);
            if (con == null) throw new InvalidOperationException("Database connection is not available.");

            var tran = sqlTran ?? con.BeginTransaction();
            bool commit = sqlTran == null;

            try
            {
                // The draft check runs once for the batch rather than per mapping, since every
                // mapping targets the same set.
                EnsureDraftSet(mappingSetID, con, tran);
                for (int i = 0; i < mappings.Count; i++)
                    SaveSimpleAccountMapping(mappingSetID, mappings[i], con, tran);
                if (commit) tran.Commit();
            }
            catch
            {
                if (commit && tran != null) tran.Rollback();
                throw;
            }
            finally
            {
                if (owns && con != null) con.Close();
            }
        }

        /// <summary>
        /// Deletes both the direct and the tree-form simple rule for the account in a draft. When
        /// neither exists, nothing is deleted and no error is raised. Exclusions are left as they
        /// are.
        /// </summary>
        public static void RemoveSimpleAccountMapping(
            Guid mappingSetID,
            Guid gAccID,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            bool owns = sqlcon == null;
            var con = sqlcon ?? DpaConnectionManager.GetConnection(DatabaseName);
            if (con == null) throw new InvalidOperationException("Database connection is not available.");

            var tran = sqlTran ?? con.BeginTransaction();
            bool commit = sqlTran == null;

            try
            {
                EnsureDraftSet(mappingSetID, con, tran);
                DeleteFr03RulesForAccount(mappingSetID, gAccID, con, tran);
                if (commit) tran.Commit();
            }
            catch
            {
                if (commit && tran != null) tran.Rollback();
                throw;
            }
            finally
            {
                if (owns && con != null) con.Close();
            }
        }

        /// <summary>
        /// Marks an account as left out of the statements in a draft set. Any simple rule for that
        /// account is removed first, so the account is not both mapped and excluded.
        /// </summary>
        public static void ExcludeAccount(
            Guid mappingSetID,
            Guid gAccID,
            string reason,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            // Only the account is validated here. A missing or non-draft set is caught by
            // EnsureDraftSet.
            if (gAccID == Guid.Empty) throw new ArgumentException("Invalid account.");

            bool owns = sqlcon == null;
            var con = sqlcon ?? DpaConnectionManager.GetConnection(DatabaseName);
            if (con == null) throw new InvalidOperationException("Database connection is not available.");

            var tran = sqlTran ?? con.BeginTransaction();
            bool commit = sqlTran == null;

            try
            {
                EnsureDraftSet(mappingSetID, con, tran);
                DeleteFr03RulesForAccount(mappingSetID, gAccID, con, tran);

                using (var cmd = con.CreateCommand())
                {
                    cmd.Transaction = tran;
                    // Upsert: a second exclusion of the same account updates its reason and
                    // UpdatedAt instead of inserting a duplicate row.
                    cmd.CommandText = @"
IF EXISTS
(
    SELECT 1
    FROM dbo.FR_MappingExclusion
    WHERE MappingSetID = @MappingSetID
      AND GAccID = @GAccID
)
BEGIN
    UPDATE dbo.FR_MappingExclusion
       SET Reason = @Reason,
           UpdatedAt = SYSUTCDATETIME()
     WHERE MappingSetID = @MappingSetID
       AND GAccID = @GAccID;
END
ELSE
BEGIN
    INSERT dbo.FR_MappingExclusion
    (
        MappingSetID, GAccID, Reason
    )
    VALUES
    (
        @MappingSetID, @GAccID, @Reason
    );
END;";
                    cmd.Parameters.Add("@MappingSetID", SqlDbType.UniqueIdentifier).Value = mappingSetID;
                    cmd.Parameters.Add("@GAccID", SqlDbType.UniqueIdentifier).Value = gAccID;
                    // A null, empty or whitespace reason is replaced by a fixed default text. Any
                    // other reason is stored with leading and trailing spaces removed.
                    cmd.Parameters.Add("@Reason", SqlDbType.NVarChar, 500).Value =
                        string.IsNullOrWhiteSpace(reason) ? "خارج از صورت‌های مالی به تأیید کاربر" : reason.Trim();
                    cmd.ExecuteNonQuery();
                }

                if (commit) tran.Commit();
            }
            catch
            {
                if (commit && tran != null) tran.Rollback();
                throw;
            }
            finally
            {
                if (owns && con != null) con.Close();
            }
        }

        /// <summary>
        /// Removes an account's exclusion from a draft. Deleting an exclusion that does not exist
        /// succeeds silently.
        /// </summary>
        public static void RemoveAccountExclusion(
            Guid mappingSetID,
            Guid gAccID,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            bool owns = sqlcon == null;
            var con = sqlcon ?? DpaConnectionManager.GetConnection(DatabaseName);
            if (con == null) throw new InvalidOperationException("Database connection is not available.");

            var tran = sqlTran ?? con.BeginTransaction();
            bool commit = sqlTran == null;

            try
            {
                EnsureDraftSet(mappingSetID, con, tran);
                using (var cmd = con.CreateCommand())
                {
                    cmd.Transaction = tran;
                    cmd.CommandText = @"
DELETE dbo.FR_MappingExclusion
WHERE MappingSetID = @MappingSetID
  AND GAccID = @GAccID;";
                    cmd.Parameters.Add("@MappingSetID", SqlDbType.UniqueIdentifier).Value = mappingSetID;
                    cmd.Parameters.Add("@GAccID", SqlDbType.UniqueIdentifier).Value = gAccID;
                    cmd.ExecuteNonQuery();
                }

                if (commit) tran.Commit();
            }
            catch
            {
                if (commit && tran != null) tran.Rollback();
                throw;
            }
            finally
            {
                if (owns && con != null) con.Close();
            }
        }

        /// <summary>
        /// Publishes a draft: sets StatusCode 10 and IsLocked, and stamps ActivatedAt only if it is
        /// still null. After this, every editing method here rejects the set through
        /// EnsureDraftSet.
        /// </summary>
        public static void ActivateMappingSet(
            Guid mappingSetID,
            SqlConnection sqlcon = null,
            SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            var cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            try
            {
                // The WHERE clause makes activation succeed only from the draft state. When no row
                // matches, because the ID is unknown or the set is already active or locked,
                // @@ROWCOUNT is 0 and THROW 51230 raises an error from ExecuteNonQuery.
                cmd.CommandText = @"
UPDATE dbo.FR_MappingSet
SET StatusCode = 10,
    IsLocked = 1,
    ActivatedAt = COALESCE(ActivatedAt, SYSUTCDATETIME()),
    UpdatedAt = SYSUTCDATETIME()
WHERE MappingSetID = @MappingSetID
  AND StatusCode = 0
  AND IsLocked = 0;

IF @@ROWCOUNT = 0
    THROW 51230, 'Mapping set is not an editable draft.', 1;";
                cmd.Parameters.Add("@MappingSetID", SqlDbType.UniqueIdentifier).Value = mappingSetID;
                cmd.ExecuteNonQuery();
            }
            finally
            {
                // Receives sqlTran along with the connection, so cleanup can tell a caller-owned
                // transaction from one this call did not join.
                DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }
        }

        /// <summary>
        /// Replaces the simple rule for one account with a new rule of one condition and one value.
        /// The rule targets the chosen taxonomy line, and the line's statement and normal balance
        /// decide its amount settings. The caller must already have checked that the set is a draft
        /// and must supply the transaction.
        /// </summary>
        private static void SaveSimpleAccountMapping(
            Guid mappingSetID,
            FinancialSimpleAccountMappingModel mapping,
            SqlConnection con,
            SqlTransaction tran)
        {
            if (mapping == null || mapping.GAccID == Guid.Empty || mapping.TaxonomyLineID == Guid.Empty)
                throw new ArgumentException("Invalid account mapping.");

            // Clearing the old direct or tree rule and any exclusion first keeps at most one
            // simple rule per account. A mapping can switch between direct and tree form without
            // leaving the other behind.
            DeleteFr03RulesForAccount(mappingSetID, mapping.GAccID, con, tran);
            DeleteExclusionForAccount(mappingSetID, mapping.GAccID, con, tran);

            string statementCode;
            byte normalBalance;
            bool allowMapping;
            using (var cmd = con.CreateCommand())
            {
                cmd.Transaction = tran;
                cmd.CommandText = @"
SELECT StatementCode, NormalBalanceCode, AllowMapping
FROM dbo.FR_TaxonomyLine
WHERE TaxonomyLineID = @TaxonomyLineID;";
                cmd.Parameters.Add("@TaxonomyLineID", SqlDbType.UniqueIdentifier).Value = mapping.TaxonomyLineID;
                using (var dr = cmd.ExecuteReader())
                {
                    if (!dr.Read())
                        throw new InvalidOperationException("Taxonomy line was not found.");
                    statementCode = Convert.ToString(dr["StatementCode"]);
                    normalBalance = Convert.ToByte(dr["NormalBalanceCode"]);
                    allowMapping = Convert.ToBoolean(dr["AllowMapping"]);
                }
            }

            // A line with AllowMapping off cannot receive account rules. Throwing here also undoes
            // the deletes above when the enclosing transaction is rolled back.
            if (!allowMapping)
                throw new InvalidOperationException("Selected taxonomy line does not allow direct mapping.");

            // Amount basis defaults to 1. Lines whose statement code is "SFP" (compared
            // case-insensitively) get basis 2 and include the opening balance. "CF" lines get
            // basis 6 without opening. Any other code keeps basis 1 with no opening.
            byte amountBasisCode = 1;
            bool includeOpening = false;
            if (string.Equals(statementCode, "SFP", StringComparison.OrdinalIgnoreCase))
            {
                amountBasisCode = 2;
                includeOpening = true;
            }
            else if (string.Equals(statementCode, "CF", StringComparison.OrdinalIgnoreCase))
            {
                amountBasisCode = 6;
            }

            var ruleID = Guid.NewGuid();
            // IncludeDescendants selects both the rule-code prefix and the condition field. A tree
            // rule matches on GAccAncestorID, and a direct rule matches on GAccID.
            var isTree = mapping.IncludeDescendants;
            var rulePrefix = isTree ? "FR03-TREE-" : "FR03-ACC-";
            // The account Guid in "N" format is 32 hex digits, uppercased here. The code is the 9-
            // or 10-character prefix plus these, at most 42 characters, well under the VarChar(80)
            // column. DeleteFr03RulesForAccount rebuilds exactly this string to find the rule
            // again.
            var ruleCode = rulePrefix + mapping.GAccID.ToString("N").ToUpperInvariant();

            using (var cmd = con.CreateCommand())
            {
                cmd.Transaction = tran;
                // The three inserts run as one batch so that SCOPE_IDENTITY() returns the identity
                // of the condition row just inserted. The value row is then attached to it.
                cmd.CommandText = @"
INSERT dbo.FR_MappingRule
(
    MappingRuleID, MappingSetID, TaxonomyLineID, RuleCode,
    Priority, AmountBasisCode, NormalBalanceOverrideCode,
    Multiplier, IncludeOpening, IncludeTempClose, IncludeYearClose,
    MatchModeCode, StopProcessing, IsActive, Description
)
VALUES
(
    @MappingRuleID, @MappingSetID, @TaxonomyLineID, @RuleCode,
    @Priority, @AmountBasisCode, @NormalBalanceOverrideCode,
    1, @IncludeOpening, 0, 0,
    1, 1, 1, N'FR-03 simple account mapping'
);

DECLARE @ConditionID bigint;
INSERT dbo.FR_MappingCondition
(
    MappingRuleID, ConditionGroupNo, ConditionOrder,
    FieldCode, OperatorCode, Negate
)
VALUES
(
    @MappingRuleID, 1, 1,
    @FieldCode, 'EQ', 0
);
SET @ConditionID = SCOPE_IDENTITY();

INSERT dbo.FR_MappingConditionValue
(
    MappingConditionID, ValueOrder, GuidValue
)
VALUES
(
    @ConditionID, 1, @GAccID
);";
                cmd.Parameters.Add("@MappingRuleID", SqlDbType.UniqueIdentifier).Value = ruleID;
                cmd.Parameters.Add("@MappingSetID", SqlDbType.UniqueIdentifier).Value = mappingSetID;
                cmd.Parameters.Add("@TaxonomyLineID", SqlDbType.UniqueIdentifier).Value = mapping.TaxonomyLineID;
                cmd.Parameters.Add("@RuleCode", SqlDbType.VarChar, 80).Value = ruleCode;
                // Zero or a negative priority falls back to 100. Any positive value is kept as
                // given.
                cmd.Parameters.Add("@Priority", SqlDbType.Int).Value = mapping.Priority <= 0 ? 100 : mapping.Priority;
                cmd.Parameters.Add("@AmountBasisCode", SqlDbType.TinyInt).Value = amountBasisCode;
                // NormalBalanceCode 3 stores no override (NULL). Any other code copies the line's
                // normal balance into the rule as its override.
                cmd.Parameters.Add("@NormalBalanceOverrideCode", SqlDbType.TinyInt).Value =
                    normalBalance == 3 ? DBNull.Value : (object)normalBalance;
                cmd.Parameters.Add("@IncludeOpening", SqlDbType.Bit).Value = includeOpening;
                cmd.Parameters.Add("@FieldCode", SqlDbType.VarChar, 40).Value = isTree ? "GAccAncestorID" : "GAccID";
                cmd.Parameters.Add("@GAccID", SqlDbType.UniqueIdentifier).Value = mapping.GAccID;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Removes an account's simple rules from a set by their rule code, together with their
        /// conditions and condition values. Cloned rules keep their RuleCode, so this also finds
        /// rules copied into a newer draft.
        /// </summary>
        private static void DeleteFr03RulesForAccount(Guid mappingSetID, Guid gAccID, SqlConnection con, SqlTransaction tran)
        {
            // Must format the Guid exactly as SaveSimpleAccountMapping does ("N", uppercase), or
            // the codes would not match.
            var guidHex = gAccID.ToString("N").ToUpperInvariant();
            using (var cmd = con.CreateCommand())
            {
                cmd.Transaction = tran;
                // The matching rule IDs are captured once in a table variable. Then values,
                // conditions and rules are deleted in that order, children before parents, so no
                // value or condition row is left referring to a removed rule.
                cmd.CommandText = @"
DECLARE @Rules TABLE (MappingRuleID uniqueidentifier PRIMARY KEY);
INSERT @Rules(MappingRuleID)
SELECT MappingRuleID
FROM dbo.FR_MappingRule
WHERE MappingSetID = @MappingSetID
  AND RuleCode IN (@DirectRuleCode, @TreeRuleCode);

DELETE v
FROM dbo.FR_MappingConditionValue v
INNER JOIN dbo.FR_MappingCondition c
    ON c.MappingConditionID = v.MappingConditionID
INNER JOIN @Rules r
    ON r.MappingRuleID = c.MappingRuleID;

DELETE c
FROM dbo.FR_MappingCondition c
INNER JOIN @Rules r
    ON r.MappingRuleID = c.MappingRuleID;

DELETE mr
FROM dbo.FR_MappingRule mr
INNER JOIN @Rules r
    ON r.MappingRuleID = mr.MappingRuleID;";
                cmd.Parameters.Add("@MappingSetID", SqlDbType.UniqueIdentifier).Value = mappingSetID;
                cmd.Parameters.Add("@DirectRuleCode", SqlDbType.VarChar, 80).Value = "FR03-ACC-" + guidHex;
                cmd.Parameters.Add("@TreeRuleCode", SqlDbType.VarChar, 80).Value = "FR03-TREE-" + guidHex;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Throws a SQL error 51231 when the set does not exist, is not StatusCode 0, or is locked.
        /// It returns normally only for an editable draft.
        /// </summary>
        private static void EnsureDraftSet(Guid mappingSetID, SqlConnection con, SqlTransaction tran)
        {
            using (var cmd = con.CreateCommand())
            {
                cmd.Transaction = tran;
                cmd.CommandText = @"
IF NOT EXISTS
(
    SELECT 1 FROM dbo.FR_MappingSet
    WHERE MappingSetID = @MappingSetID
      AND StatusCode = 0
      AND IsLocked = 0
)
    THROW 51231, 'Mapping set is not an editable draft.', 1;";
                cmd.Parameters.Add("@MappingSetID", SqlDbType.UniqueIdentifier).Value = mappingSetID;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns one more than the highest VersionNo stored for setCode, or 1 when none exists.
        /// Example: stored versions 1 and 4 give 5.
        /// </summary>
        private static int SelectNextVersion(string setCode, SqlConnection con, SqlTransaction tran)
        {
            using (var cmd = con.CreateCommand())
            {
                cmd.Transaction = tran;
                // UPDLOCK with HOLDLOCK keeps the read range locked until the transaction ends.
                // Two concurrent callers for the same set code therefore cannot both read the same
                // maximum before one of them inserts.
                cmd.CommandText = @"
SELECT ISNULL(MAX(VersionNo), 0) + 1
FROM dbo.FR_MappingSet WITH (UPDLOCK, HOLDLOCK)
WHERE SetCode = @SetCode;";
                cmd.Parameters.Add("@SetCode", SqlDbType.VarChar, 50).Value = setCode;
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Looks up the mapping set assigned to a financial year through FR_MappingAssignment.
        /// Returns null when the year has no assignment.
        /// </summary>
        private static FinancialMappingSetModel SelectAssignedSet(
            int financialYear,
            SqlConnection con,
            SqlTransaction tran)
        {
            using (var cmd = con.CreateCommand())
            {
                cmd.Transaction = tran;
                cmd.CommandText = @"
SELECT ms.MappingSetID, ms.TaxonomyVersionID, ms.BasedOnMappingSetID,
       ms.SetCode, ms.VersionNo, ms.SetNameFa, ms.StatusCode,
       ms.IsLocked, ms.ContentHash, ms.Description, ms.RowVer
FROM dbo.FR_MappingAssignment a
INNER JOIN dbo.FR_MappingSet ms
    ON ms.MappingSetID = a.MappingSetID
WHERE a.FinancialYear = @FinancialYear;";
                cmd.Parameters.Add("@FinancialYear", SqlDbType.Int).Value = financialYear;
                using (var dr = cmd.ExecuteReader())
                {
                    // Only the first row is read, and the reader is disposed before returning.
                    // That frees the connection for the next command in the same transaction.
                    return dr.Read() ? ConvertSet(dr) : null;
                }
            }
        }

        /// <summary>
        /// Loads one set by ID with the same columns as SelectAssignedSet, returning null when the
        /// ID is unknown.
        /// </summary>
        private static FinancialMappingSetModel SelectSet(Guid mappingSetID, SqlConnection con, SqlTransaction tran)
        {
            using (var cmd = con.CreateCommand())
            {
                cmd.Transaction = tran;
                cmd.CommandText = @"
SELECT MappingSetID, TaxonomyVersionID, BasedOnMappingSetID,
       SetCode, VersionNo, SetNameFa, StatusCode,
       IsLocked, ContentHash, Description, RowVer
FROM dbo.FR_MappingSet
WHERE MappingSetID = @MappingSetID;";
                cmd.Parameters.Add("@MappingSetID", SqlDbType.UniqueIdentifier).Value = mappingSetID;
                using (var dr = cmd.ExecuteReader())
                {
                    return dr.Read() ? ConvertSet(dr) : null;
                }
            }
        }

        /// <summary>
        /// Changes only the presentation profile of a year's assignment, leaving its mapping set as
        /// is. A year without an assignment row is updated nowhere and raises no error.
        /// </summary>
        private static void UpdateAssignmentProfile(
            int financialYear,
            Guid? profileID,
            SqlConnection con,
            SqlTransaction tran)
        {
            // A null profile means "leave as is", so nothing is written.
            if (!profileID.HasValue) return;

            using (var cmd = con.CreateCommand())
            {
                cmd.Transaction = tran;
                cmd.CommandText = @"
UPDATE dbo.FR_MappingAssignment
SET PresentationProfileID = @PresentationProfileID,
    ChangedAt = SYSUTCDATETIME()
WHERE FinancialYear = @FinancialYear;";
                cmd.Parameters.Add("@FinancialYear", SqlDbType.Int).Value = financialYear;
                cmd.Parameters.Add("@PresentationProfileID", SqlDbType.UniqueIdentifier).Value = profileID.Value;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Points the year's assignment at mappingSetID, inserting the row if the year has none. In
        /// both branches the profile is replaced, including with NULL.
        /// </summary>
        private static void UpsertAssignment(
            int financialYear,
            Guid mappingSetID,
            Guid? profileID,
            SqlConnection con,
            SqlTransaction tran)
        {
            using (var cmd = con.CreateCommand())
            {
                cmd.Transaction = tran;
                cmd.CommandText = @"
IF EXISTS (SELECT 1 FROM dbo.FR_MappingAssignment WHERE FinancialYear = @FinancialYear)
BEGIN
    UPDATE dbo.FR_MappingAssignment
    SET MappingSetID = @MappingSetID,
        PresentationProfileID = @PresentationProfileID,
        ChangedAt = SYSUTCDATETIME()
    WHERE FinancialYear = @FinancialYear;
END
ELSE
BEGIN
    INSERT dbo.FR_MappingAssignment
    (FinancialYear, MappingSetID, PresentationProfileID)
    VALUES
    (@FinancialYear, @MappingSetID, @PresentationProfileID);
END;";
                cmd.Parameters.Add("@FinancialYear", SqlDbType.Int).Value = financialYear;
                cmd.Parameters.Add("@MappingSetID", SqlDbType.UniqueIdentifier).Value = mappingSetID;
                // Boxing the Guid? yields null when it has no value, so the coalesce sends a
                // database NULL.
                cmd.Parameters.Add("@PresentationProfileID", SqlDbType.UniqueIdentifier).Value = profileID ?? (object)DBNull.Value;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Removes an account's exclusion from a set. SaveSimpleAccountMapping uses it so that a
        /// newly mapped account is no longer excluded.
        /// </summary>
        private static void DeleteExclusionForAccount(Guid mappingSetID, Guid gAccID, SqlConnection con, SqlTransaction tran)
        {
            using (var cmd = con.CreateCommand())
            {
                cmd.Transaction = tran;
                cmd.CommandText = @"
DELETE dbo.FR_MappingExclusion
WHERE MappingSetID = @MappingSetID
  AND GAccID = @GAccID;";
                cmd.Parameters.Add("@MappingSetID", SqlDbType.UniqueIdentifier).Value = mappingSetID;
                cmd.Parameters.Add("@GAccID", SqlDbType.UniqueIdentifier).Value = gAccID;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Copies every exclusion row of the source set to the target set in one INSERT…SELECT,
        /// keeping GAccID and Reason. Columns not listed take their database defaults.
        /// </summary>
        private static void CloneExclusions(Guid sourceSetID, Guid targetSetID, SqlConnection con, SqlTransaction tran)
        {
            using (var cmd = con.CreateCommand())
            {
                cmd.Transaction = tran;
                cmd.CommandText = @"
INSERT dbo.FR_MappingExclusion
(
    MappingSetID, GAccID, Reason
)
SELECT
    @TargetSetID, GAccID, Reason
FROM dbo.FR_MappingExclusion
WHERE MappingSetID = @SourceSetID;";
                cmd.Parameters.Add("@SourceSetID", SqlDbType.UniqueIdentifier).Value = sourceSetID;
                cmd.Parameters.Add("@TargetSetID", SqlDbType.UniqueIdentifier).Value = targetSetID;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Copies every rule of the source set into the target set, giving each rule a new ID. Each
        /// rule's conditions and their values are re-inserted beneath the new rule, in the order
        /// the loaded lists hold them.
        /// </summary>
        private static void CloneRules(Guid sourceSetID, Guid targetSetID, SqlConnection con, SqlTransaction tran)
        {
            // Loads the source rules together with their Conditions and each condition's Values.
            // These are read fully before any insert, so the inserts never see the reader.
            var sourceRules = FinancialReportingMappingDAL.SelectRules(sourceSetID, con, tran, "");

            for (int r = 0; r < sourceRules.Count; r++)
            {
                var rule = sourceRules[r];
                var newRuleID = Guid.NewGuid();

                using (var cmd = con.CreateCommand())
                {
                    cmd.Transaction = tran;
                    cmd.CommandText = @"
INSERT dbo.FR_MappingRule
(
    MappingRuleID, MappingSetID, TaxonomyLineID, RuleCode,
    Priority, AmountBasisCode, NormalBalanceOverrideCode,
    Multiplier, PeriodFrom, PeriodTo,
    IncludeOpening, IncludeTempClose, IncludeYearClose,
    MatchModeCode, StopProcessing, IsActive, Description
)
VALUES
(
    @MappingRuleID, @MappingSetID, @TaxonomyLineID, @RuleCode,
    @Priority, @AmountBasisCode, @NormalBalanceOverrideCode,
    @Multiplier, @PeriodFrom, @PeriodTo,
    @IncludeOpening, @IncludeTempClose, @IncludeYearClose,
    @MatchModeCode, @StopProcessing, @IsActive, @Description
);";
                    cmd.Parameters.Add("@MappingRuleID", SqlDbType.UniqueIdentifier).Value = newRuleID;
                    cmd.Parameters.Add("@MappingSetID", SqlDbType.UniqueIdentifier).Value = targetSetID;
                    cmd.Parameters.Add("@TaxonomyLineID", SqlDbType.UniqueIdentifier).Value = rule.TaxonomyLineID;
                    // RuleCode is kept unchanged, so simple rules copied into a new draft can
                    // still be found and replaced by DeleteFr03RulesForAccount.
                    cmd.Parameters.Add("@RuleCode", SqlDbType.VarChar, 80).Value = rule.RuleCode;
                    cmd.Parameters.Add("@Priority", SqlDbType.Int).Value = rule.Priority;
                    cmd.Parameters.Add("@AmountBasisCode", SqlDbType.TinyInt).Value = rule.AmountBasisCode;
                    cmd.Parameters.Add("@NormalBalanceOverrideCode", SqlDbType.TinyInt).Value = (object)rule.NormalBalanceOverrideCode ?? DBNull.Value;
                    cmd.Parameters.Add("@Multiplier", SqlDbType.Decimal).Value = rule.Multiplier;
                    // Precision 18 and scale 8 are set explicitly so fractional multipliers are
                    // sent as decimal(18,8).
                    cmd.Parameters["@Multiplier"].Precision = 18;
                    cmd.Parameters["@Multiplier"].Scale = 8;
                    cmd.Parameters.Add("@PeriodFrom", SqlDbType.Char, 10).Value = (object)rule.PeriodFrom ?? DBNull.Value;
                    cmd.Parameters.Add("@PeriodTo", SqlDbType.Char, 10).Value = (object)rule.PeriodTo ?? DBNull.Value;
                    cmd.Parameters.Add("@IncludeOpening", SqlDbType.Bit).Value = rule.IncludeOpening;
                    cmd.Parameters.Add("@IncludeTempClose", SqlDbType.Bit).Value = rule.IncludeTempClose;
                    cmd.Parameters.Add("@IncludeYearClose", SqlDbType.Bit).Value = rule.IncludeYearClose;
                    cmd.Parameters.Add("@MatchModeCode", SqlDbType.TinyInt).Value = rule.MatchModeCode;
                    cmd.Parameters.Add("@StopProcessing", SqlDbType.Bit).Value = rule.StopProcessing;
                    cmd.Parameters.Add("@IsActive", SqlDbType.Bit).Value = rule.IsActive;
                    cmd.Parameters.Add("@Description", SqlDbType.NVarChar, 1000).Value = (object)rule.Description ?? DBNull.Value;
                    cmd.ExecuteNonQuery();
                }

                for (int c = 0; c < rule.Conditions.Count; c++)
                {
                    var condition = rule.Conditions[c];
                    long newConditionID;

                    using (var cmd = con.CreateCommand())
                    {
                        cmd.Transaction = tran;
                        // The trailing SELECT returns the identity of this insert in the same
                        // batch, which becomes the parent ID for the copied values.
                        cmd.CommandText = @"
INSERT dbo.FR_MappingCondition
(MappingRuleID, ConditionGroupNo, ConditionOrder, FieldCode, OperatorCode, Negate)
VALUES
(@MappingRuleID, @GroupNo, @ConditionOrder, @FieldCode, @OperatorCode, @Negate);
SELECT CAST(SCOPE_IDENTITY() AS bigint);";
                        cmd.Parameters.Add("@MappingRuleID", SqlDbType.UniqueIdentifier).Value = newRuleID;
                        cmd.Parameters.Add("@GroupNo", SqlDbType.SmallInt).Value = condition.ConditionGroupNo;
                        cmd.Parameters.Add("@ConditionOrder", SqlDbType.SmallInt).Value = condition.ConditionOrder;
                        cmd.Parameters.Add("@FieldCode", SqlDbType.VarChar, 40).Value = condition.FieldCode;
                        cmd.Parameters.Add("@OperatorCode", SqlDbType.VarChar, 20).Value = condition.OperatorCode;
                        cmd.Parameters.Add("@Negate", SqlDbType.Bit).Value = condition.Negate;
                        newConditionID = Convert.ToInt64(cmd.ExecuteScalar());
                    }

                    // Values are linked to the newly generated condition ID, not the source
                    // condition's, so the two sets share no rows.
                    for (int v = 0; v < condition.Values.Count; v++)
                    {
                        InsertConditionValue(newConditionID, condition.Values[v], con, tran);
                    }
                }
            }
        }

        /// <summary>
        /// Inserts one typed value under a condition. Each of the five value columns is filled from
        /// its property, or NULL when that property is null.
        /// </summary>
        private static void InsertConditionValue(
            long conditionID,
            FinancialMappingConditionValueModel value,
            SqlConnection con,
            SqlTransaction tran)
        {
            using (var cmd = con.CreateCommand())
            {
                cmd.Transaction = tran;
                cmd.CommandText = @"
INSERT dbo.FR_MappingConditionValue
(
    MappingConditionID, ValueOrder,
    GuidValue, IntValue, DecimalValue, StringValue, BitValue
)
VALUES
(
    @ConditionID, @ValueOrder,
    @GuidValue, @IntValue, @DecimalValue, @StringValue, @BitValue
);";
                cmd.Parameters.Add("@ConditionID", SqlDbType.BigInt).Value = conditionID;
                cmd.Parameters.Add("@ValueOrder", SqlDbType.SmallInt).Value = value.ValueOrder;
                cmd.Parameters.Add("@GuidValue", SqlDbType.UniqueIdentifier).Value = (object)value.GuidValue ?? DBNull.Value;
                cmd.Parameters.Add("@IntValue", SqlDbType.Int).Value = (object)value.IntValue ?? DBNull.Value;
                // Add(...) returns the parameter, so this sets its precision. The scale and the
                // value are set on the following lines, giving decimal(28,6).
                cmd.Parameters.Add("@DecimalValue", SqlDbType.Decimal).Precision = 28;
                cmd.Parameters["@DecimalValue"].Scale = 6;
                cmd.Parameters["@DecimalValue"].Value = (object)value.DecimalValue ?? DBNull.Value;
                cmd.Parameters.Add("@StringValue", SqlDbType.NVarChar, 250).Value = (object)value.StringValue ?? DBNull.Value;
                cmd.Parameters.Add("@BitValue", SqlDbType.Bit).Value = (object)value.BitValue ?? DBNull.Value;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Builds a set model from the current reader row. BasedOnMappingSetID, ContentHash and
        /// Description become null for database NULL. The other columns, including RowVer, are cast
        /// directly and must hold values.
        /// </summary>
        private static FinancialMappingSetModel ConvertSet(IDataRecord dr)
        {
            return new FinancialMappingSetModel
            {
                MappingSetID = (Guid)dr["MappingSetID"],
                TaxonomyVersionID = (Guid)dr["TaxonomyVersionID"],
                BasedOnMappingSetID = dr["BasedOnMappingSetID"] == DBNull.Value ? (Guid?)null : (Guid)dr["BasedOnMappingSetID"],
                SetCode = Convert.ToString(dr["SetCode"]),
                VersionNo = Convert.ToInt32(dr["VersionNo"]),
                SetNameFa = Convert.ToString(dr["SetNameFa"]),
                StatusCode = Convert.ToByte(dr["StatusCode"]),
                IsLocked = Convert.ToBoolean(dr["IsLocked"]),
                ContentHash = dr["ContentHash"] == DBNull.Value ? null : (byte[])dr["ContentHash"],
                Description = dr["Description"] == DBNull.Value ? null : Convert.ToString(dr["Description"]),
                RowVer = (byte[])dr["RowVer"]
            };
        }
    }
}
