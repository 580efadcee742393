// SQL Server stand-in (a test double, not the product): turns one parsed T-SQL statement into PostgreSQL SQL.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Npgsql;

namespace SqlServerStandIn.Engine
{
    /// <summary>A column of the outermost SELECT list: its T-SQL name ("" when unnamed) and a type hint.</summary>
    sealed class OutItem { public string Name; public bool Star; public Column Hint; }

    /// <summary>Translates one statement. Names become lower-case quoted PostgreSQL names, variables become
    /// $n parameters (one per variable), T-SQL built-ins become PostgreSQL expressions or prelude functions.</summary>
    sealed class Tr
    {
        readonly PgSession S;
        public readonly List<NpgsqlParameter> Args = new List<NpgsqlParameter>();
        readonly Dictionary<string, string> varArgs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public List<OutItem> Out;                 // outermost SELECT list (or OUTPUT list)
        public List<string> Assign;               // SELECT @v = ... targets
        public bool IdentityReturn;               // INSERT ... RETURNING the identity column
        public bool Plpg;                         // inside a PL/pgSQL function body: variables are "@name"
        public bool Split;                        // a separate $n for each use of an untyped (string) variable
        Dictionary<string, string> inl;           // parameters of an inlined table-valued function
        Dictionary<string, string> outerNames, plTables;   // plTables: table variables of a PL/pgSQL body
        string fnName, retTable;
        public List<Column> RetCols;              // columns of a multi-statement table-valued function
        bool returning;
        readonly List<QuerySpecification> specs = new List<QuerySpecification>();   // the SELECTs being translated, innermost last

        int inlined;                              // inlined table-valued functions, each with its own argument row
        static int lenChecks;                     // names of the CHECKs that stand for nvarchar(n)'s length

        public Tr(PgSession s) { S = s; }

        public static string Q(string n) => "\"" + n.ToLowerInvariant().Replace("\"", "\"\"") + "\"";
        static string Exact(string n) => "\"" + n.Replace("\"", "\"\"") + "\"";
        static string Lit(string s) => "'" + s.Replace("'", "''") + "'";
        static string Last(MultiPartIdentifier m) => m.Identifiers[m.Identifiers.Count - 1].Value;

        public string Arg(object v, Column c)
        {
            Args.Add(Types.Param(v, c));
            return "$" + Args.Count;
        }

        string VarRef(string name)
        {
            if (inl != null && inl.TryGetValue(name, out var s)) return s;
            if (Plpg) return Q(name);
            if (varArgs.TryGetValue(name, out s)) return s;
            var v = S.Var(name);
            if (v.Table != null) throw new SqlError(137, $"Must declare the scalar variable \"{name}\".");
            s = Arg(v.Value, v.Type);
            if (!Split || Args[^1].NpgsqlDbType != NpgsqlTypes.NpgsqlDbType.Unknown) varArgs[name] = s;
            return s;
        }

        string TV(string name) => plTables != null && plTables.TryGetValue(name, out var t) ? t : S.TableVar(name).Table;

        /// <summary>Arguments of a user function, cast to its parameter types (DEFAULT takes the declared default).</summary>
        string CallArgs(FunctionStatementBody fn, IList<ScalarExpression> p) => string.Join(", ", fn.Parameters.Select((fp, i) =>
            "(" + E(i < p.Count && p[i] is not DefaultLiteral ? p[i] : fp.Value) + ")::" + Types.Pg(Types.FromTsql(fp.DataType))));

        public string Table(SchemaObjectName n) =>
            Q((n.SchemaIdentifier?.Value.ToLowerInvariant() == "sys" ? "sys_" : "") + n.BaseIdentifier.Value);

        // ---------- queries ----------

        public string Select(SelectStatement s, out string into)
        {
            into = s.Into?.BaseIdentifier.Value;
            string q = With(s.WithCtesAndXmlNamespaces) + Query(s.QueryExpression, into == null);
            if (into == null) return q;
            // A name starting with ## also starts with #, so a global temporary table becomes a
            // session-local TEMP table here. SQL Server makes a ## table visible to every session.
            return (into.StartsWith("#") ? "CREATE TEMP TABLE " : "CREATE TABLE ") + Q(into) + " AS " + q;
        }

        public string With(WithCtesAndXmlNamespaces w)
        {
            if (w == null || w.CommonTableExpressions.Count == 0) return "";
            return "WITH RECURSIVE " + string.Join(", ", w.CommonTableExpressions.Select(c => Q(c.ExpressionName.Value)
                + (c.Columns.Count > 0 ? " (" + string.Join(", ", c.Columns.Select(i => Q(i.Value))) + ")" : "")
                + " AS (" + Query(c.QueryExpression, false) + ")")) + " ";
        }

        public string Query(QueryExpression q, bool outer)
        {
            string sql;
            TopRowFilter top = null;
            if (q is QuerySpecification qs) { sql = Spec(qs, outer); top = qs.TopRowFilter; }
            else if (q is BinaryQueryExpression b)
            {
                string op = b.BinaryQueryExpressionType switch { BinaryQueryExpressionType.Except => "EXCEPT", BinaryQueryExpressionType.Intersect => "INTERSECT", _ => "UNION" };
                TypeUnionNulls(b);
                sql = Branch(b.FirstQueryExpression, outer) + " " + op + (b.All ? " ALL " : " ") + Branch(b.SecondQueryExpression, false);
            }
            else sql = "(" + Query(((QueryParenthesisExpression)q).QueryExpression, outer) + ")";
            if (q.OrderByClause != null) sql += " ORDER BY " + OrderBy(q.OrderByClause, outer);
            // TOP n PERCENT adds no row limit here, so every row comes back. SQL Server returns
            // only that percentage of the rows.
            if (top != null && !top.Percent)
                sql += top.WithTies ? " FETCH FIRST (" + E(top.Expression) + ") ROWS WITH TIES" : " LIMIT " + E(top.Expression);
            if (q.OffsetClause != null)
                sql += " OFFSET " + E(q.OffsetClause.OffsetExpression) + " ROWS"
                    + (q.OffsetClause.FetchExpression != null ? " FETCH NEXT " + E(q.OffsetClause.FetchExpression) + " ROWS ONLY" : "");
            return sql;
        }

        readonly Dictionary<SelectScalarExpression, string> unionCasts = new();

        static IEnumerable<QuerySpecification> Leaves(QueryExpression q) => q switch
        {
            QuerySpecification qs => new[] { qs },
            BinaryQueryExpression b => Leaves(b.FirstQueryExpression).Concat(Leaves(b.SecondQueryExpression)),
            QueryParenthesisExpression p => Leaves(p.QueryExpression),
            _ => Enumerable.Empty<QuerySpecification>()
        };

        /// <summary>SQL Server's data type precedence, for the kinds of types that UNION branches mix.</summary>
        static int Rank(SqlType t) => t switch
        {
            SqlType.NVarChar or SqlType.VarChar or SqlType.NChar or SqlType.Char or SqlType.NText or SqlType.Text => 0,
            SqlType.UniqueIdentifier => 1,
            SqlType.Bit => 2, SqlType.TinyInt => 3, SqlType.SmallInt => 4, SqlType.Int => 5, SqlType.BigInt => 6,
            SqlType.Money => 7, SqlType.Decimal => 8, SqlType.Real => 9, SqlType.Float => 10,
            SqlType.Date => 11, SqlType.SmallDateTime => 12, SqlType.DateTime => 13,
            _ => -1
        };

        static int Kind(int rank) => rank <= 1 ? rank : rank <= 10 ? 2 : 3;

        /// <summary>PostgreSQL types a column that is NULL in two UNION branches as text, and refuses branches
        /// of different kinds (text and a number, say); SQL Server converts every branch to the type of highest
        /// precedence. So a NULL takes the type of the other branches' column, and when the branches' kinds
        /// differ each branch is converted to the type of highest precedence.</summary>
        void TypeUnionNulls(BinaryQueryExpression b)
        {
            var leaves = Leaves(b).ToList();
            for (int i = 0; leaves.All(l => l.SelectElements.Count > i); i++)
            {
                var els = leaves.Select(l => l.SelectElements[i] as SelectScalarExpression).ToList();
                if (els.Any(e => e == null)) continue;
                var hints = els.Select(e => e.Expression switch
                {
                    NullLiteral => null,
                    StringLiteral s => Types.Col(s.IsNational ? SqlType.NVarChar : SqlType.VarChar),   // a string is (n)varchar
                    _ => Hint(e.Expression)
                }).ToList();
                var typed = hints.Where(h => h != null && Rank(h.Type) >= 0).ToList();
                if (typed.Count == 0) continue;
                var top = typed.OrderByDescending(h => Rank(h.Type)).First();
                bool mixed = typed.Select(h => Kind(Rank(h.Type))).Distinct().Count() > 1;
                for (int k = 0; k < els.Count; k++)
                    if (els[k].Expression is NullLiteral) unionCasts[els[k]] = Types.Pg(mixed ? top : typed[0]);
                    else if (mixed && hints[k] != null && Kind(Rank(hints[k].Type)) != Kind(Rank(top.Type))) unionCasts[els[k]] = Types.Pg(top);
            }
        }

        string Branch(QueryExpression q, bool outer)
        {
            string s = Query(q, outer);
            bool tail = q.OrderByClause != null || q.OffsetClause != null || (q as QuerySpecification)?.TopRowFilter != null;
            return tail && q is not QueryParenthesisExpression ? "(" + s + ")" : s;
        }

        string OrderBy(OrderByClause o, bool outer) => string.Join(", ", o.OrderByElements.Select(e =>
        {
            string x = outer && outerNames != null && e.Expression is ColumnReferenceExpression c && c.MultiPartIdentifier.Count == 1
                && outerNames.TryGetValue(Last(c.MultiPartIdentifier), out var exact) ? Exact(exact) : E(e.Expression);
            return x + (e.SortOrder == SortOrder.Descending ? " DESC NULLS LAST" : " NULLS FIRST");   // SQL Server sorts NULL lowest
        }));

        string Spec(QuerySpecification qs, bool outer)
        {
            specs.Add(qs);
            try { return SpecIn(qs, outer); }
            finally { specs.RemoveAt(specs.Count - 1); }
        }

        /// <summary>The column a reference names in the tables of the SELECTs being translated (innermost first), so
        /// that a name several tables declare with different types is typed by the table the query reads.</summary>
        Column InScope(ColumnReferenceExpression c)
        {
            var ids = c.MultiPartIdentifier.Identifiers;
            string name = ids[ids.Count - 1].Value, qual = ids.Count > 1 ? ids[ids.Count - 2].Value : null;
            for (int i = specs.Count - 1; i >= 0; i--)
                foreach (var r in Refs(specs[i].FromClause?.TableReferences ?? new List<TableReference>()).OfType<NamedTableReference>())
                    if ((qual == null || Eq(r.Alias?.Value ?? r.SchemaObject.BaseIdentifier.Value, qual)) && S.Info(r.SchemaObject.BaseIdentifier.Value)?.Col(name) is Column col)
                        return col;
            return null;
        }

        string SpecIn(QuerySpecification qs, bool outer)
        {
            var items = new List<string>();
            if (outer) { Out = new List<OutItem>(); outerNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase); }
            foreach (var el in qs.SelectElements)
            {
                switch (el)
                {
                    case SelectStarExpression st:
                        items.Add(st.Qualifier == null ? "*" : Q(Last(st.Qualifier)) + ".*");
                        if (outer) Out.Add(new OutItem { Star = true });
                        break;
                    case SelectSetVariable sv:
                        (Assign ??= new List<string>()).Add(sv.Variable.Name);
                        items.Add(sv.AssignmentKind == AssignmentKind.Equals ? E(sv.Expression) : Compound(sv.Variable, sv.AssignmentKind, sv.Expression));
                        break;
                    case SelectScalarExpression se:
                        string name = se.ColumnName?.Value ?? (se.Expression as ColumnReferenceExpression)?.MultiPartIdentifier?.Identifiers.Last().Value;
                        string x = unionCasts.TryGetValue(se, out var ut) ? "(" + E(se.Expression) + ")::" + ut : E(se.Expression);
                        if (outer)
                        {
                            Out.Add(new OutItem { Name = name ?? "", Hint = Hint(se.Expression) });
                            if (!string.IsNullOrEmpty(name)) { x += " AS " + Exact(name); outerNames.TryAdd(name, name); }
                        }
                        else if (se.ColumnName != null) x += " AS " + Q(name);
                        items.Add(x);
                        break;
                }
            }
            string sql = "SELECT " + (qs.UniqueRowFilter == UniqueRowFilter.Distinct ? "DISTINCT " : "") + string.Join(", ", items);
            return sql + FromWhere(qs);
        }

        string FromWhere(QuerySpecification qs)
        {
            string sql = "";
            if (qs.FromClause != null) sql += " FROM " + string.Join(", ", qs.FromClause.TableReferences.Select(T));
            if (qs.WhereClause != null) sql += " WHERE " + B(qs.WhereClause.SearchCondition);
            if (qs.GroupByClause != null)
                sql += " GROUP BY " + string.Join(", ", qs.GroupByClause.GroupingSpecifications.Select(g => E(((ExpressionGroupingSpecification)g).Expression)));
            if (qs.HavingClause != null) sql += " HAVING " + B(qs.HavingClause.SearchCondition);
            return sql;
        }

        /// <summary>(SELECT x + ',' FROM ... FOR XML PATH('')): the rows' text run together.</summary>
        string XmlPath(QuerySpecification qs)
        {
            var parts = qs.SelectElements.OfType<SelectScalarExpression>().Select(se =>
            {
                string name = se.ColumnName?.Value, v = "coalesce((" + E(se.Expression) + ")::text, '')";
                return name == null || name == "text()" ? v : $"'<{name}>' || {v} || '</{name}>'";
            });
            string order = qs.OrderByClause != null ? " ORDER BY " + OrderBy(qs.OrderByClause, false) : "";
            return "(SELECT string_agg(" + string.Join(" || ", parts) + ", ''" + order + ")" + FromWhere(qs) + ")";
        }

        string T(TableReference t)
        {
            switch (t)
            {
                case NamedTableReference n:
                    return Table(n.SchemaObject) + (n.Alias != null ? " AS " + Q(n.Alias.Value) : "");
                case QualifiedJoin j:
                    string kind = j.QualifiedJoinType switch
                    {
                        QualifiedJoinType.LeftOuter => " LEFT JOIN ", QualifiedJoinType.RightOuter => " RIGHT JOIN ",
                        QualifiedJoinType.FullOuter => " FULL JOIN ", _ => " JOIN ",
                    };
                    return "(" + T(j.FirstTableReference) + kind + T(j.SecondTableReference) + " ON " + B(j.SearchCondition) + ")";
                case UnqualifiedJoin u:
                    return u.UnqualifiedJoinType switch
                    {
                        UnqualifiedJoinType.CrossApply => "(" + T(u.FirstTableReference) + " CROSS JOIN LATERAL " + T(u.SecondTableReference) + ")",
                        UnqualifiedJoinType.OuterApply => "(" + T(u.FirstTableReference) + " LEFT JOIN LATERAL " + T(u.SecondTableReference) + " ON true)",
                        _ => "(" + T(u.FirstTableReference) + " CROSS JOIN " + T(u.SecondTableReference) + ")",
                    };
                case JoinParenthesisTableReference p: return T(p.Join);
                case QueryDerivedTable d: return "(" + Query(d.QueryExpression, false) + ")" + Alias(d.Alias, d.Columns);
                case InlineDerivedTable v:
                    return "(VALUES " + string.Join(", ", v.RowValues.Select(r => "(" + string.Join(", ", r.ColumnValues.Select(E)) + ")")) + ")" + Alias(v.Alias, v.Columns);
                case VariableTableReference vt:
                    return TV(vt.Variable.Name) + (vt.Alias != null ? " AS " + Q(vt.Alias.Value) : "");
                case SchemaObjectFunctionTableReference f:
                    string fname = f.SchemaObject.BaseIdentifier.Value;
                    if (!S.Db.Funcs.TryGetValue(fname, out var fn) || fn.ReturnType is not SelectFunctionReturnType sel)
                        return Q(fname) + "(" + (fn == null ? string.Join(", ", f.Parameters.Select(E)) : CallArgs(fn, f.Parameters)) + ")"
                            + Alias(f.Alias ?? f.SchemaObject.BaseIdentifier, f.Columns);
                    // The arguments are evaluated once, outside the body, so that an alias of the body cannot capture a column they name.
                    var args = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    var vals = new List<string>();
                    string argRow = Q("_args" + ++inlined);
                    for (int i = 0; i < fn.Parameters.Count; i++)
                    {
                        var p = fn.Parameters[i];
                        var a = i < f.Parameters.Count && f.Parameters[i] is not DefaultLiteral ? f.Parameters[i] : p.Value;
                        vals.Add("(" + E(a) + ")::" + Types.Pg(Types.FromTsql(p.DataType)) + " AS " + Q("_p" + i));
                        args[p.VariableName.Value] = argRow + "." + Q("_p" + i);
                    }
                    var save = inl; inl = args;
                    try
                    {
                        string body = "(" + With(sel.SelectStatement.WithCtesAndXmlNamespaces) + Query(sel.SelectStatement.QueryExpression, false) + ")";
                        if (vals.Count > 0) body = "(SELECT \"_f\".* FROM (SELECT " + string.Join(", ", vals) + ") AS " + argRow + " CROSS JOIN LATERAL " + body + " AS \"_f\")";
                        return body + Alias(f.Alias ?? f.SchemaObject.BaseIdentifier, f.Columns);
                    }
                    finally { inl = save; }
            }
            throw new SqlError(50000, "The stand-in cannot translate " + t.GetType().Name);
        }

        static string Alias(Identifier a, IList<Identifier> cols) =>
            (a != null ? " AS " + Q(a.Value) : "") + (cols != null && cols.Count > 0 ? " (" + string.Join(", ", cols.Select(c => Q(c.Value))) + ")" : "");

        // ---------- conditions and expressions ----------

        public string B(BooleanExpression b)
        {
            switch (b)
            {
                case BooleanComparisonExpression c:
                    string op = c.ComparisonType switch
                    {
                        BooleanComparisonType.Equals => "=", BooleanComparisonType.GreaterThan => ">", BooleanComparisonType.LessThan => "<",
                        BooleanComparisonType.GreaterThanOrEqualTo or BooleanComparisonType.NotLessThan => ">=",
                        BooleanComparisonType.LessThanOrEqualTo or BooleanComparisonType.NotGreaterThan => "<=",
                        BooleanComparisonType.IsDistinctFrom => "IS DISTINCT FROM", BooleanComparisonType.IsNotDistinctFrom => "IS NOT DISTINCT FROM",
                        _ => "<>",
                    };
                    if ((op == "=" || op == "<>") && (PadLit(c.FirstExpression) || PadLit(c.SecondExpression)))
                        return "(" + Padded(c.FirstExpression) + " " + op + " " + Padded(c.SecondExpression) + ")";
                    return "(" + BitLit(c.FirstExpression, c.SecondExpression) + " " + op + " " + BitLit(c.SecondExpression, c.FirstExpression) + ")";
                case BooleanBinaryExpression bb:
                    return "(" + B(bb.FirstExpression) + (bb.BinaryExpressionType == BooleanBinaryExpressionType.And ? " AND " : " OR ") + B(bb.SecondExpression) + ")";
                case BooleanNotExpression n: return "(NOT " + B(n.Expression) + ")";
                case BooleanParenthesisExpression p: return "(" + B(p.Expression) + ")";
                case BooleanIsNullExpression n:
                    return "(" + E(n.Expression) + (n.Expression is VariableReference ? "::text" : "") + (n.IsNot ? " IS NOT NULL)" : " IS NULL)");
                case InPredicate i when i.Subquery == null && i.Values.Any(PadLit):
                    return "(" + Padded(i.Expression) + (i.NotDefined ? " NOT IN (" : " IN (") + string.Join(", ", i.Values.Select(Padded)) + "))";
                case InPredicate i:
                    return "(" + E(i.Expression) + (i.NotDefined ? " NOT IN (" : " IN (")
                        + (i.Subquery != null ? Query(i.Subquery.QueryExpression, false) : string.Join(", ", i.Values.Select(E))) + "))";
                case LikePredicate l:
                    // ILIKE reads only % and _ as wildcards, so a SQL Server bracket class such as
                    // '[a-c]%' matches literal brackets here. ILIKE also ignores case whatever the
                    // column's collation, while SQL Server's LIKE follows the collation.
                    return "((" + E(l.FirstExpression) + ")::text" + (l.NotDefined ? " NOT ILIKE " : " ILIKE ") + E(l.SecondExpression)
                        + (l.EscapeExpression != null ? " ESCAPE " + E(l.EscapeExpression) : "") + ")";
                case ExistsPredicate x: return "EXISTS (" + Query(x.Subquery.QueryExpression, false) + ")";
                case BooleanTernaryExpression t:
                    return "(" + E(t.FirstExpression) + (t.TernaryExpressionType == BooleanTernaryExpressionType.NotBetween ? " NOT BETWEEN " : " BETWEEN ")
                        + E(t.SecondExpression) + " AND " + E(t.ThirdExpression) + ")";
                case SubqueryComparisonPredicate sq:
                    string cmp = B(new BooleanComparisonExpression { ComparisonType = sq.ComparisonType, FirstExpression = sq.Expression, SecondExpression = new NullLiteral() });
                    return cmp.Substring(0, cmp.Length - 5) + (sq.SubqueryComparisonPredicateType == SubqueryComparisonPredicateType.All ? "ALL (" : "ANY (")
                        + Query(sq.Subquery.QueryExpression, false) + "))";
            }
            throw new SqlError(50000, "The stand-in cannot translate " + b.GetType().Name);
        }

        /// <summary>A CASE result: when other results are integer literals, a text result is converted to int, as
        /// SQL Server gives the CASE the type of higher precedence.</summary>
        string CaseResult(ScalarExpression r, List<ScalarExpression> all) =>
            r is not IntegerLiteral && r is not NullLiteral && Hint(r)?.Type is SqlType.NVarChar or SqlType.VarChar or SqlType.NChar or SqlType.Char
                && all.Any(o => o is IntegerLiteral) ? "tsql_int((" + E(r) + ")::text)" : E(r);

        /// <summary>SQL Server compares strings ignoring trailing spaces (' ' equals ''): a comparison with a literal that
        /// ends in a space compares both sides without their trailing spaces.</summary>
        static bool PadLit(ScalarExpression e) => e is StringLiteral s && s.Value.EndsWith(" ");

        string Padded(ScalarExpression e) => e is StringLiteral s ? Lit(s.Value.TrimEnd(' ')) : "rtrim((" + E(e) + ")::text)::citext";

        /// <summary>'True'/'False' compared with a bit column is 1/0.</summary>
        string BitLit(ScalarExpression e, ScalarExpression other) =>
            e is StringLiteral s && s.Value.Trim().ToLowerInvariant() is "true" or "false" && Hint(other)?.Type == SqlType.Bit
                ? (s.Value.Trim().ToLowerInvariant() == "true" ? "1" : "0") : BlankDate(e, other) ?? E(e);

        /// <summary>An empty string compared with a date/time column is 1900-01-01, as SQL Server converts it.</summary>
        string BlankDate(ScalarExpression e, ScalarExpression other)
        {
            object v = e is StringLiteral s ? s.Value : e is VariableReference r && inl == null && !Plpg ? S.FindVar(r.Name)?.Value : null;
            return v is string t && t.Trim() == "" && Hint(other) is Column h && Types.Cat(h.Type) == 4 ? "'1900-01-01'::timestamp" : null;
        }

        public string E(ScalarExpression e)
        {
            switch (e)
            {
                case null: return "NULL";
                case ColumnReferenceExpression c: return Col(c);
                case IntegerLiteral i: return i.Value;
                case NumericLiteral n: return n.Value;
                case RealLiteral r: return r.Value + "::float8";
                case MoneyLiteral m: return m.Value.TrimStart('$');
                case StringLiteral s: return Lit(s.Value);
                case NullLiteral: return "NULL";
                case DefaultLiteral: return "DEFAULT";
                case BinaryLiteral bl: return "decode('" + bl.Value.Substring(2) + "', 'hex')";
                case VariableReference v: return VarRef(v.Name);
                case GlobalVariableExpression g: return Global(g.Name);
                case ParenthesisExpression p: return "(" + E(p.Expression) + ")";
                case UnaryExpression u:
                    return u.UnaryExpressionType switch
                    {
                        UnaryExpressionType.Negative => "(-" + E(u.Expression) + ")",
                        UnaryExpressionType.BitwiseNot => "(~" + E(u.Expression) + ")",
                        _ => E(u.Expression),
                    };
                case BinaryExpression b:
                    return "(" + E(b.FirstExpression) + " " + Op(b.BinaryExpressionType) + " " + E(b.SecondExpression) + ")";
                case FunctionCall f: return Func(f);
                case CastCall c: return Cast(c.Parameter, c.DataType, null);
                case ConvertCall c: return Cast(c.Parameter, c.DataType, c.Style);
                case TryCastCall c: return Cast(c.Parameter, c.DataType, null);
                case TryConvertCall c: return Cast(c.Parameter, c.DataType, c.Style);
                case SearchedCaseExpression c:
                {
                    var rs = c.WhenClauses.Select(w => w.ThenExpression).Append(c.ElseExpression).ToList();
                    return "CASE" + string.Concat(c.WhenClauses.Select(w => " WHEN " + B(w.WhenExpression) + " THEN " + CaseResult(w.ThenExpression, rs)))
                        + (c.ElseExpression != null ? " ELSE " + CaseResult(c.ElseExpression, rs) : "") + " END";
                }
                case SimpleCaseExpression c:
                {
                    var rs = c.WhenClauses.Select(w => w.ThenExpression).Append(c.ElseExpression).ToList();
                    return "CASE " + E(c.InputExpression) + string.Concat(c.WhenClauses.Select(w => " WHEN " + E(w.WhenExpression) + " THEN " + CaseResult(w.ThenExpression, rs)))
                        + (c.ElseExpression != null ? " ELSE " + CaseResult(c.ElseExpression, rs) : "") + " END";
                }
                case CoalesceExpression c: return "coalesce(" + string.Join(", ", c.Expressions.Select(E)) + ")";
                case NullIfExpression n: return "nullif(" + E(n.FirstExpression) + ", " + E(n.SecondExpression) + ")";
                case IIfCall i: return "(CASE WHEN " + B(i.Predicate) + " THEN " + E(i.ThenExpression) + " ELSE " + E(i.ElseExpression) + " END)";
                case ScalarSubquery q:
                    return q.QueryExpression is QuerySpecification xs && xs.ForClause is XmlForClause ? XmlPath(xs) : "(" + Query(q.QueryExpression, false) + ")";
                case LeftFunctionCall l: return "left(" + E(l.Parameters[0]) + ", " + E(l.Parameters[1]) + ")";
                case RightFunctionCall r: return "right(" + E(r.Parameters[0]) + ", " + E(r.Parameters[1]) + ")";
                case IdentityFunctionCall: return "(row_number() OVER ())::int";
                // CURRENT_USER, SESSION_USER, SYSTEM_USER and USER all give the fixed text 'dbo'
                // here. SQL Server returns the name of the current user or login.
                case ParameterlessCall pc: return pc.ParameterlessCallType == ParameterlessCallType.CurrentTimestamp ? "getdate()" : "'dbo'";
            }
            throw new SqlError(50000, "The stand-in cannot translate " + e.GetType().Name);
        }

        static string Op(BinaryExpressionType t) => t switch
        {
            BinaryExpressionType.Add => "+", BinaryExpressionType.Subtract => "-", BinaryExpressionType.Multiply => "*",
            BinaryExpressionType.Divide => "/", BinaryExpressionType.Modulo => "%", BinaryExpressionType.BitwiseAnd => "&",
            BinaryExpressionType.BitwiseOr => "|", BinaryExpressionType.BitwiseXor => "#", BinaryExpressionType.LeftShift => "<<",
            _ => ">>",
        };

        public string Compound(ScalarExpression target, AssignmentKind k, ScalarExpression v)
        {
            if (k == AssignmentKind.Equals) return E(v);
            string op = k switch
            {
                AssignmentKind.AddEquals => "+", AssignmentKind.SubtractEquals => "-", AssignmentKind.MultiplyEquals => "*",
                AssignmentKind.DivideEquals => "/", AssignmentKind.ModEquals => "%", AssignmentKind.BitwiseAndEquals => "&",
                AssignmentKind.BitwiseOrEquals => "|", _ => "#",
            };
            return "(" + E(target) + " " + op + " " + E(v) + ")";
        }

        string Col(ColumnReferenceExpression c)
        {
            if (c.ColumnType == ColumnType.Wildcard) return "*";
            var ids = c.MultiPartIdentifier.Identifiers;
            // In an UPDATE, PostgreSQL's RETURNING gives the row after the change, so DELETED.col
            // yields the new value here. SQL Server's OUTPUT DELETED.col gives the value before
            // the update.
            if (returning && ids.Count == 2 && ids[0].Value.ToUpperInvariant() is "INSERTED" or "DELETED") return Q(ids[1].Value);
            return ids.Count == 1 ? Q(ids[0].Value) : Q(ids[ids.Count - 2].Value) + "." + Q(ids[ids.Count - 1].Value);
        }

        string Global(string n)
        {
            switch (n.ToUpperInvariant())
            {
                case "@@ROWCOUNT": return Arg((int)S.RowCount, Types.Col(SqlType.Int));
                case "@@FETCH_STATUS": return Arg(S.FetchStatus, Types.Col(SqlType.Int));
                case "@@TRANCOUNT": return Arg(S.TranCount, Types.Col(SqlType.Int));
                case "@@IDENTITY": return Arg(S.LastIdentity, Types.Col(SqlType.Decimal, -1, 38, 0));
                case "@@ERROR": return Arg(S.LastError, Types.Col(SqlType.Int));
                case "@@SPID": return "pg_backend_pid()";
                // @@SERVERNAME and @@VERSION are fixed texts here. SQL Server reports the actual
                // server name and version string.
                case "@@SERVERNAME": return "'localhost'";
                case "@@VERSION": return "'SQL Server stand-in on PostgreSQL'";
                // Other globals, such as @@DATEFIRST or @@LANGUAGE, give NULL here, whereas SQL
                // Server returns their session settings.
                default: return "NULL";
            }
        }

        static string Part(string p) => p.ToLowerInvariant() switch
        {
            "yy" or "yyyy" or "year" => "year", "qq" or "q" or "quarter" => "quarter", "mm" or "m" or "month" => "month",
            "dy" or "y" or "dayofyear" => "doy", "dd" or "d" or "day" => "day", "wk" or "ww" or "week" => "week",
            "dw" or "w" or "weekday" => "dow", "hh" or "hour" => "hour", "mi" or "n" or "minute" => "minute",
            "ss" or "s" or "second" => "second", "ms" or "millisecond" => "millisecond", var x => x,
        };

        static string PartOf(ScalarExpression e) => Part(e is ColumnReferenceExpression c ? Last(c.MultiPartIdentifier) : (e as StringLiteral)?.Value ?? "day");

        string Func(FunctionCall f)
        {
            string name = f.FunctionName.Value.ToLowerInvariant();
            var p = f.Parameters;
            string A(int i) => E(p[i]);
            string All() => string.Join(", ", p.Select(E));
            if (S.Db.Funcs.TryGetValue(name, out var fn) && fn.ReturnType is ScalarFunctionReturnType)
                return Q(name) + "(" + CallArgs(fn, p) + ")";
            string over = f.OverClause == null ? "" : " OVER (" +
                (f.OverClause.Partitions.Count > 0 ? "PARTITION BY " + string.Join(", ", f.OverClause.Partitions.Select(E)) : "")
                + (f.OverClause.OrderByClause != null ? " ORDER BY " + OrderBy(f.OverClause.OrderByClause, false) : "") + ")";
            string distinct = f.UniqueRowFilter == UniqueRowFilter.Distinct ? "DISTINCT " : "";
            switch (name)
            {
                case "count": return "(count(" + distinct + All() + ")" + over + ")::int";
                case "count_big": return "count(" + distinct + All() + ")" + over;
                case "sum": case "avg": case "min": case "max":
                case "row_number": case "rank": case "dense_rank": case "ntile": case "lag": case "lead":
                case "first_value": case "last_value": case "stdev": case "var":
                    return name.Replace("stdev", "stddev").Replace("var", "variance") + "(" + distinct + All() + ")" + over;
                case "string_agg":
                    string wg = f.WithinGroupClause != null ? " ORDER BY " + OrderBy(f.WithinGroupClause.OrderByClause, false) : "";
                    return "string_agg((" + A(0) + ")::text, " + A(1) + wg + ")" + over;
                case "isnull":
                    // SQL Server converts the replacement to the first argument's type: ISNULL(intcol, '') is 0.
                    var h = Hint(p[0]);
                    if (h != null && Types.Cat(h.Type) == 1 && p[1] is StringLiteral sl && sl.Value.Trim() == "") return "coalesce(" + A(0) + ", 0)";
                    if (h != null && Types.IsString(h.Type) && p[1] is IntegerLiteral or NumericLiteral) return "coalesce(" + A(0) + ", " + Lit(((Literal)p[1]).Value) + ")";
                    return "coalesce(" + All() + ")";
                case "getdate": case "sysdatetime": case "current_timestamp": return "getdate()";
                // timestamp(3) keeps only milliseconds, while SQL Server's SYSUTCDATETIME returns
                // a datetime2(7) with 100-nanosecond precision.
                case "getutcdate": case "sysutcdatetime": return "(now() at time zone 'utc')::timestamp(3)";
                // NEWSEQUENTIALID gives a random uuid here, so successive values are not in
                // increasing order as SQL Server's are.
                case "newid": case "newsequentialid": return "gen_random_uuid()";
                case "len": return "length(rtrim((" + A(0) + ")::text))";
                case "datalength": return "octet_length(" + A(0) + ")";
                case "substring": return "substring(" + A(0) + ", " + A(1) + ", " + A(2) + ")";
                case "charindex": return "charindex(" + All() + ")";
                case "patindex": return "patindex(" + All() + ")";
                case "replace": case "upper": case "lower": case "ltrim": case "rtrim": case "reverse": case "concat": case "concat_ws":
                case "abs": case "floor": case "sign": case "power": case "sqrt": case "exp": case "pi": case "ascii":
                    return name + "(" + All() + ")";
                case "trim": return "btrim(" + All() + ")";
                case "ceiling": return "ceil(" + All() + ")";
                case "log": return "ln(" + All() + ")";
                case "log10": return "log(" + All() + ")";
                // A seed argument is ignored here, so RAND(5) does not repeat its value as it does
                // in SQL Server.
                case "rand": return "random()";
                case "char": case "nchar": return "chr(" + A(0) + ")";
                case "unicode": return "ascii(" + A(0) + ")";
                case "replicate": return "repeat(" + A(0) + ", " + A(1) + ")";
                case "space": return "repeat(' ', " + A(0) + ")";
                case "stuff": return "overlay(" + A(0) + " placing " + A(3) + " from " + A(1) + " for " + A(2) + ")";
                case "round":
                    // Any third argument truncates here, even ROUND(x, 2, 0). SQL Server truncates
                    // only when that argument is nonzero.
                    return (p.Count > 2 ? "trunc((" : "round((") + A(0) + ")::numeric, " + A(1) + ")";
                case "str": return "lpad(round((" + A(0) + ")::numeric, " + (p.Count > 2 ? A(2) : "0") + ")::text, " + (p.Count > 1 ? A(1) : "10") + ")";
                case "isnumeric": return "isnumeric((" + A(0) + ")::text)";
                case "year": case "month": case "day": return "datepart('" + name + "', (" + A(0) + ")::timestamp)";
                case "datepart": return "datepart('" + PartOf(p[0]) + "', (" + A(1) + ")::timestamp)";
                // This gives the part's number as text, e.g. '3' for a March date. SQL Server's
                // DATENAME gives 'March' for the month and the day's name for weekday.
                case "datename": return "datepart('" + PartOf(p[0]) + "', (" + A(1) + ")::timestamp)::text";
                case "datediff": return "datediff('" + PartOf(p[0]) + "', (" + A(1) + ")::timestamp, (" + A(2) + ")::timestamp)";
                case "dateadd":
                    string part = PartOf(p[0]);
                    string unit = part switch { "quarter" => "3 month", "doy" or "dow" => "1 day", _ => "1 " + part };
                    return "((" + A(2) + ")::timestamp + (" + A(1) + ") * interval '" + unit + "')";
                // EOMONTH's optional second argument, months to add, is ignored here. SQL Server
                // moves the month by that many months first.
                case "eomonth": return "(date_trunc('month', (" + A(0) + ")::timestamp) + interval '1 month - 1 day')::date";
                case "format": return "tsql_format(" + All() + ")";
                case "scope_identity": return Arg(S.Frame.ScopeIdentity, Types.Col(SqlType.Decimal, -1, 38, 0));
                case "ident_current":
                    var it = S.Info(((StringLiteral)p[0]).Value.Split('.').Last().Trim('[', ']'));
                    return it?.Identity == null ? "NULL" : $"pg_sequence_last_value(pg_get_serial_sequence({Lit(Q(it.Name))}, {Lit(it.Identity.ToLowerInvariant())})::regclass)::numeric";
                case "error_message": return Arg(S.Frame.Err?.Message ?? (object)DBNull.Value, Types.Col(SqlType.NVarChar));
                case "error_number": return Arg(S.Frame.Err?.Number ?? (object)DBNull.Value, Types.Col(SqlType.Int));
                case "error_severity": return Arg(S.Frame.Err != null ? (int)S.Frame.Err.Class : DBNull.Value, Types.Col(SqlType.Int));
                case "error_state": return Arg(S.Frame.Err != null ? (int)S.Frame.Err.State : DBNull.Value, Types.Col(SqlType.Int));
                case "error_line": return Arg(S.Frame.Err?.Line ?? (object)DBNull.Value, Types.Col(SqlType.Int));
                case "error_procedure": return Arg(S.Frame.Err?.Proc ?? (object)DBNull.Value, Types.Col(SqlType.NVarChar));
                // Only 1 or 0 comes back here. SQL Server's XACT_STATE also returns -1 when the
                // open transaction can no longer be committed.
                case "xact_state": return Arg(S.TranCount > 0 ? 1 : 0, Types.Col(SqlType.SmallInt));
                // A database id argument is ignored, so DB_NAME(n) always names the current
                // database here. SQL Server returns the name of database n.
                case "db_name": return Lit(S.Database);
                // Each of these gives 'dbo' whatever its argument. SQL Server returns, for
                // instance, the client machine's name for HOST_NAME and the client application's
                // name for APP_NAME.
                case "user_name": case "suser_sname": case "suser_name": case "host_name": case "app_name": case "original_login":
                    return "'dbo'";
                case "object_id":
                    string obj = (p[0] as StringLiteral)?.Value;
                    if (obj == null) return "to_regclass((" + A(0) + ")::text)::oid::int";
                    string baseName = obj.Split('.').Last().Trim('[', ']');
                    // Every procedure and function gets the same id, 1, here, and a table's id is
                    // a PostgreSQL oid. In SQL Server each object has its own id.
                    if (S.Db.Procs.ContainsKey(baseName) || S.Db.Funcs.ContainsKey(baseName)) return "1";
                    return "to_regclass(" + Lit(Q(baseName)) + ")::oid::int";
            }
            return name + "(" + distinct + All() + ")" + over;
        }

        string Cast(ScalarExpression x, DataTypeReference dt, ScalarExpression style)
        {
            var c = Types.FromTsql(dt);
            string v = E(x);
            switch (c.Type)
            {
                case SqlType.Bit: return "tsql_bit(" + v + ")";
                case SqlType.TinyInt: case SqlType.SmallInt: case SqlType.Int: return "tsql_int(" + v + ")::" + Types.Pg(c);
                case SqlType.BigInt: return "tsql_bigint(" + v + ")";
                case SqlType.NVarChar: case SqlType.VarChar: case SqlType.NChar: case SqlType.Char: case SqlType.NText: case SqlType.Text:
                    return (style != null ? "tsql_fmt(" + v + ", " + E(style) + ")" : "(" + v + ")") + (c.Length > 0 && c.Type is SqlType.NVarChar or SqlType.VarChar ? $"::varchar({c.Length})" : "") + "::" + Types.Pg(c);
                default: return "(" + v + ")::" + Types.Pg(c);
            }
        }

        /// <summary>The T-SQL type an expression of the outermost SELECT list has, when its form tells.</summary>
        public Column Hint(ScalarExpression e)
        {
            switch (e)
            {
                case CastCall c: return Types.FromTsql(c.DataType);
                case ConvertCall c: return Types.FromTsql(c.DataType);
                case TryCastCall c: return Types.FromTsql(c.DataType);
                case TryConvertCall c: return Types.FromTsql(c.DataType);
                case ParenthesisExpression p: return Hint(p.Expression);
                case VariableReference v: return inl == null && !Plpg ? S.FindVar(v.Name)?.Type : null;
                case ColumnReferenceExpression c when c.ColumnType != ColumnType.Wildcard:
                    return InScope(c) ?? (S.Db.ColByName.TryGetValue(Last(c.MultiPartIdentifier), out var dc) ? dc : null);
                case IntegerLiteral: return Types.Col(SqlType.Int);
                case UnaryExpression u: return Hint(u.Expression);
                case BinaryExpression b when Hint(b.FirstExpression)?.Type == SqlType.BigInt || Hint(b.SecondExpression)?.Type == SqlType.BigInt:
                    return Types.Col(SqlType.BigInt);   // bigint arithmetic stays bigint: MAX(CAST(x AS BIGINT)) + 1
                case CoalesceExpression c: return c.Expressions.Select(Hint).FirstOrDefault(h => h != null);
                case SearchedCaseExpression c: return c.WhenClauses.Select(w => w.ThenExpression).Append(c.ElseExpression).Select(Hint).FirstOrDefault(h => h != null);
                case SimpleCaseExpression c: return c.WhenClauses.Select(w => w.ThenExpression).Append(c.ElseExpression).Select(Hint).FirstOrDefault(h => h != null);
                case IIfCall i: return Hint(i.ThenExpression) ?? Hint(i.ElseExpression);
                case ScalarSubquery q when q.QueryExpression is QuerySpecification qs && qs.SelectElements.Count == 1 && qs.SelectElements[0] is SelectScalarExpression se:
                    return Hint(se.Expression);
                case GlobalVariableExpression g:
                    return g.Name.ToUpperInvariant() == "@@IDENTITY" ? Types.Col(SqlType.Decimal, -1, 38, 0) : Types.Col(SqlType.Int);
                case FunctionCall f:
                    string n = f.FunctionName.Value.ToLowerInvariant();
                    if (S.Db.Funcs.TryGetValue(n, out var fn) && fn.ReturnType is ScalarFunctionReturnType sr) return Types.FromTsql(sr.DataType);
                    Column h0 = f.Parameters.Count > 0 ? Hint(f.Parameters[0]) : null;
                    switch (n)
                    {
                        case "isnull": return h0 ?? Hint(f.Parameters[1]);
                        case "count": case "len": case "charindex": case "datediff": case "datepart": case "year": case "month": case "day":
                            return Types.Col(SqlType.Int);
                        case "count_big": case "row_number": case "rank": case "dense_rank": case "ntile": return Types.Col(SqlType.BigInt);
                        case "sum": case "avg":
                            if (h0 == null) return null;
                            if (h0.Type is SqlType.Bit or SqlType.TinyInt or SqlType.SmallInt or SqlType.Int) return Types.Col(SqlType.Int);
                            return h0.Type == SqlType.Decimal ? Types.Col(SqlType.Decimal, -1, 38, h0.Scale) : h0;
                        case "min": case "max": case "abs": case "floor": case "ceiling": case "round": return h0;
                        case "getdate": case "sysdatetime": case "getutcdate": return Types.Col(SqlType.DateTime);
                        case "substring": case "replace": case "upper": case "lower": case "ltrim": case "rtrim": case "replicate": case "stuff":
                            return Types.Col(SqlType.NVarChar);
                        case "dateadd": return Hint(f.Parameters[2]) ?? Types.Col(SqlType.DateTime);
                        case "newid": return Types.Col(SqlType.UniqueIdentifier);
                        case "scope_identity": case "ident_current": return Types.Col(SqlType.Decimal, -1, 38, 0);
                    }
                    return null;
            }
            return null;
        }

        // ---------- data modification ----------

        /// <summary>The PostgreSQL table a DML target names, and how the FROM clause refers to it (null: not in FROM).</summary>
        /// <summary>The PostgreSQL table a DML target names, and how the FROM clause refers to it (null: not in FROM).
        /// The target is the FROM entry with that alias, else the only entry of that table.</summary>
        (string table, string inFrom, string alias) Target(TableReference t, FromClause from)
        {
            string name = t is NamedTableReference n ? n.SchemaObject.BaseIdentifier.Value : ((VariableTableReference)t).Variable.Name;
            static string Base(TableReference r) => r is NamedTableReference rt ? rt.SchemaObject.BaseIdentifier.Value : (r as VariableTableReference)?.Variable.Name;
            static string AliasOf(TableReference r) => (r as TableReferenceWithAlias)?.Alias?.Value;
            var refs = from == null ? new List<TableReference>() : Refs(from.TableReferences).Where(r => Base(r) != null).ToList();
            var hit = refs.FirstOrDefault(r => Eq(AliasOf(r) ?? Base(r), name));
            if (hit == null && refs.Count(r => Eq(Base(r), name)) == 1) hit = refs.First(r => Eq(Base(r), name));
            if (hit != null)
                return (hit is NamedTableReference h ? Table(h.SchemaObject) : TV(Base(hit)), Q(AliasOf(hit) ?? Base(hit)), null);
            return (t is NamedTableReference n2 ? Table(n2.SchemaObject) : TV(name), null, AliasOf(t));
        }

        static bool Eq(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        static IEnumerable<TableReference> Refs(IEnumerable<TableReference> refs)
        {
            foreach (var r in refs)
            {
                if (r is JoinTableReference j) { foreach (var x in Refs(new[] { j.FirstTableReference, j.SecondTableReference })) yield return x; }
                else if (r is JoinParenthesisTableReference p) { foreach (var x in Refs(new[] { p.Join })) yield return x; }
                else yield return r;
            }
        }

        public TableInfo Info(TableReference t) =>
            t is VariableTableReference v ? (plTables != null ? null : S.TableVar(v.Variable.Name).Info) : S.Info(((NamedTableReference)t).SchemaObject.BaseIdentifier.Value);

        string Returning(OutputClause o) => o == null ? "" : Returning(o.SelectColumns);

        string Returning(IList<SelectElement> cols)
        {
            Out = new List<OutItem>();
            returning = true;
            try
            {
                return " RETURNING " + string.Join(", ", cols.Select(c =>
                {
                    if (c is SelectStarExpression) { Out.Add(new OutItem { Star = true }); return "*"; }
                    var se = (SelectScalarExpression)c;
                    string name = se.ColumnName?.Value ?? (se.Expression as ColumnReferenceExpression)?.MultiPartIdentifier.Identifiers.Last().Value ?? "";
                    Out.Add(new OutItem { Name = name, Hint = Hint(se.Expression) });
                    return E(se.Expression) + (name != "" ? " AS " + Exact(name) : "");
                }));
            }
            finally { returning = false; }
        }

        string OutputInto(string dml, OutputIntoClause oi)
        {
            if (oi == null) return dml;
            string ret = Returning(oi.SelectColumns);
            Out = null;
            string target = T(oi.IntoTable);
            string cols = oi.IntoTableColumns.Count > 0 ? " (" + string.Join(", ", oi.IntoTableColumns.Select(c => Q(Last(c.MultiPartIdentifier)))) + ")" : "";
            return "WITH \"_o\" AS (" + dml + ret + ") INSERT INTO " + target.Split(" AS ")[0] + cols + " SELECT * FROM \"_o\"";
        }

        public string InsertHead(InsertSpecification s, out TableInfo info)
        {
            var ti = info = Info(s.Target);
            string table = s.Target is VariableTableReference v ? TV(v.Variable.Name) : Table(((NamedTableReference)s.Target).SchemaObject);
            string cols = s.Columns.Count > 0 ? " (" + string.Join(", ", s.Columns.Select(c => Q(Last(c.MultiPartIdentifier)))) + ")"
                : ti?.Identity != null ? " (" + string.Join(", ", ti.Cols.Where(c => c.Name != ti.Identity).Select(c => Q(c.Name))) + ")" : "";
            return "INSERT INTO " + table + cols;
        }

        public string Insert(InsertStatement st)
        {
            var s = st.InsertSpecification;
            string sql = With(st.WithCtesAndXmlNamespaces) + InsertHead(s, out var ti);
            switch (s.InsertSource)
            {
                case ValuesInsertSource v:
                    sql += v.IsDefaultValues ? " DEFAULT VALUES"
                        : " VALUES " + string.Join(", ", v.RowValues.Select(r => "(" + string.Join(", ", r.ColumnValues.Select((e, i) =>
                            ToCol(e, ti?.Col(i < s.Columns.Count ? Last(s.Columns[i].MultiPartIdentifier) : "")))) + ")"));
                    break;
                case SelectInsertSource q:
                    // A UNION resolves its string literals as text before PostgreSQL sees the
                    // target, and a string column goes into an int column only converted (INSERT INTO
                    // #T (IntCol) SELECT SUBSTRING(...)), so each column is converted to its target
                    // type, as SQL Server would.
                    var names = s.Columns.Count > 0 ? s.Columns.Select(c => Last(c.MultiPartIdentifier)).ToList()
                        : ti?.Cols.Where(c => c.Name != ti.Identity).Select(c => c.Name).ToList();
                    if (ti != null && names.All(n => ti.Col(n) != null))
                        sql += " SELECT " + string.Join(", ", names.Select((n, i) => "\"_u\".\"_c" + i + "\"::" + Types.Pg(ti.Col(n))))
                            + " FROM (" + Query(q.Select, false) + ") AS \"_u\"(" + string.Join(", ", names.Select((n, i) => "\"_c" + i + "\"")) + ")";
                    else sql += " " + Query(q.Select, false);
                    break;
            }
            if (s.OutputIntoClause != null) return OutputInto(sql, s.OutputIntoClause);
            if (s.OutputClause != null) return sql + Returning(s.OutputClause);
            if (ti?.Identity != null) { IdentityReturn = true; sql += " RETURNING " + Q(ti.Identity); }
            return sql;
        }

        /// <summary>A value stored into a column: a string variable goes into a bit column as SQL Server converts it ('True', 'False', '1').</summary>
        string ToCol(ScalarExpression e, Column dc) =>
            dc?.Type == SqlType.Bit && e is VariableReference v && inl == null && !Plpg && S.FindVar(v.Name)?.Value is string ? "tsql_bit((" + E(e) + ")::text)" : E(e);

        public string Update(UpdateStatement st)
        {
            var u = st.UpdateSpecification;
            var (table, inFrom, alias) = Target(u.Target, u.FromClause);
            var ti = inFrom == null ? Info(u.Target) : null;
            var sets = new List<(string col, string val, string type)>();
            foreach (var sc in u.SetClauses)
            {
                if (sc is not AssignmentSetClause a || a.Column == null) throw new SqlError(50000, "The stand-in cannot translate this SET clause of UPDATE.");
                string cn = Last(a.Column.MultiPartIdentifier);
                var dc = (ti ?? S.InfoByPg(table))?.Col(cn);
                // SQL Server converts an empty or blank string to 0 for an integer column.
                bool blankToInt = a.NewValue is StringLiteral bl && bl.Value.Trim() == "" && a.AssignmentKind == AssignmentKind.Equals
                    && dc != null && dc.Type is SqlType.TinyInt or SqlType.SmallInt or SqlType.Int or SqlType.BigInt;
                sets.Add((Q(cn), blankToInt ? "0" : a.AssignmentKind == AssignmentKind.Equals ? ToCol(a.NewValue, dc) : Compound(a.Column, a.AssignmentKind, a.NewValue), dc == null ? "" : "::" + Types.Pg(dc)));
            }
            string with = With(st.WithCtesAndXmlNamespaces), where = u.WhereClause != null ? " WHERE " + B(u.WhereClause.SearchCondition) : "";
            string sql;
            if (u.FromClause == null && u.TopRowFilter == null)
                sql = with + "UPDATE " + table + (alias != null ? " AS " + Q(alias) : "") + " SET " + string.Join(", ", sets.Select(s => s.col + " = " + s.val)) + where;
            else
            {
                string from = u.FromClause == null ? table : string.Join(", ", u.FromClause.TableReferences.Select(T)) + (inFrom == null ? ", " + table : "");
                string sel = "SELECT " + (inFrom ?? table) + ".ctid AS \"_ctid\"" + string.Concat(sets.Select((s, i) => ", " + s.val + " AS \"_c" + i + "\""))
                    + " FROM " + from + where + (u.TopRowFilter != null ? " LIMIT " + E(u.TopRowFilter.Expression) : "");
                sql = with + "UPDATE " + table + " AS \"_t\" SET " + string.Join(", ", sets.Select((s, i) => s.col + " = \"_s\".\"_c" + i + "\"" + s.type))
                    + " FROM (" + sel + ") AS \"_s\" WHERE \"_t\".ctid = \"_s\".\"_ctid\"";
            }
            return u.OutputIntoClause != null ? OutputInto(sql, u.OutputIntoClause) : sql + Returning(u.OutputClause);
        }

        public string Delete(DeleteStatement st)
        {
            var d = st.DeleteSpecification;
            var (table, inFrom, alias) = Target(d.Target, d.FromClause);
            string with = With(st.WithCtesAndXmlNamespaces), where = d.WhereClause != null ? " WHERE " + B(d.WhereClause.SearchCondition) : "";
            string sql;
            if (d.FromClause == null && d.TopRowFilter == null)
                sql = with + "DELETE FROM " + table + (alias != null ? " AS " + Q(alias) : "") + where;
            else
            {
                string from = d.FromClause == null ? table : string.Join(", ", d.FromClause.TableReferences.Select(T)) + (inFrom == null ? ", " + table : "");
                sql = with + "DELETE FROM " + table + " WHERE ctid IN (SELECT " + (inFrom ?? table) + ".ctid FROM " + from + where
                    + (d.TopRowFilter != null ? " LIMIT " + E(d.TopRowFilter.Expression) : "") + ")";
            }
            return d.OutputIntoClause != null ? OutputInto(sql, d.OutputIntoClause) : sql + Returning(d.OutputClause);
        }

        // ---------- definitions ----------

        public string CreateTable(string name, TableDefinition def, TableInfo ti)
        {
            bool temp = name.StartsWith("#");
            var parts = def.ColumnDefinitions.Select(cd => ColumnDef(cd, temp, ti)).Concat(def.TableConstraints.Select(k => Constraint(k, temp, ti)));
            return "CREATE " + (temp ? "TEMP " : "") + "TABLE " + Q(name) + " (" + string.Join(", ", parts) + ")";
        }

        public string ColumnDef(ColumnDefinition cd, bool temp, TableInfo ti)
        {
            // A computed column takes the type of the first column its expression names.
            Column Kind(ScalarExpression e) => e switch
            {
                ColumnReferenceExpression c => ti.Col(Last(c.MultiPartIdentifier)),
                ParenthesisExpression p => Kind(p.Expression),
                BinaryExpression b => Kind(b.FirstExpression) ?? Kind(b.SecondExpression),
                _ => Hint(e),
            };
            var col = Types.Named(cd.DataType != null ? Types.FromTsql(cd.DataType)
                : cd.ComputedColumnExpression != null ? Kind(cd.ComputedColumnExpression) ?? Types.Col(SqlType.NVarChar) : Types.Col(SqlType.NVarChar), cd.ColumnIdentifier.Value);
            ti.Cols.Add(col);
            if (cd.ComputedColumnExpression != null)
                return Q(col.Name) + " " + Types.Pg(col) + " GENERATED ALWAYS AS ((" + E(cd.ComputedColumnExpression) + ")::" + Types.Pg(col) + ") STORED";
            string sql = Q(col.Name) + " " + Types.Pg(col);
            if (col.Length > 0 && col.Type is SqlType.NVarChar or SqlType.VarChar) sql += " CONSTRAINT " + Q("tsql_len_" + System.Threading.Interlocked.Increment(ref lenChecks)) + " CHECK (char_length(" + Q(col.Name) + ") <= " + col.Length + ")";
            if (cd.IdentityOptions != null)
            {
                ti.Identity = col.Name;
                sql += " GENERATED BY DEFAULT AS IDENTITY";
                if (cd.IdentityOptions.IdentitySeed != null)
                    sql += " (START WITH " + E(cd.IdentityOptions.IdentitySeed) + " INCREMENT BY " + E(cd.IdentityOptions.IdentityIncrement ?? new IntegerLiteral { Value = "1" })
                        // IDENTITY(0, 1): a seed below PostgreSQL's default MINVALUE of 1 is the sequence's minimum.
                        + (cd.IdentityOptions.IdentitySeed is IntegerLiteral seed && long.TryParse(seed.Value, out long sv) && sv < 1 ? " MINVALUE " + sv : "") + ")";
            }
            if (cd.DefaultConstraint != null) sql += " DEFAULT " + Default(cd.DefaultConstraint.Expression, col);
            foreach (var k in cd.Constraints) sql += " " + Constraint(k, temp, ti, col.Name);
            return sql;
        }

        string Default(ScalarExpression e, Column col)
        {
            while (e is ParenthesisExpression p) e = p.Expression;
            if (col?.Type == SqlType.Bit && e is StringLiteral s) return (bool)Types.To(s.Value, col) ? "1" : "0";
            return "(" + E(e) + ")";
        }

        public string Constraint(ConstraintDefinition k, bool temp, TableInfo ti, string column = null)
        {
            // A named constraint of a # table is created unnamed here, so a later error or DROP
            // CONSTRAINT cannot find it by that name. SQL Server keeps the name.
            string name = temp || k.ConstraintIdentifier == null ? "" : "CONSTRAINT " + Q(k.ConstraintIdentifier.Value) + " ";
            if (k.ConstraintIdentifier != null && !temp) S.Db.Constraints[k.ConstraintIdentifier.Value.ToLowerInvariant()] = k.ConstraintIdentifier.Value;
            switch (k)
            {
                case NullableConstraintDefinition n: return n.Nullable ? "NULL" : "NOT NULL";
                case UniqueConstraintDefinition u:
                    if (u.IsPrimaryKey && k.ConstraintIdentifier != null) ti.Pk = k.ConstraintIdentifier.Value;
                    return name + (u.IsPrimaryKey ? "PRIMARY KEY" : "UNIQUE")
                        + (u.Columns.Count > 0 ? " (" + string.Join(", ", u.Columns.Select(c => Q(Last(c.Column.MultiPartIdentifier)))) + ")" : "");
                case ForeignKeyConstraintDefinition f:
                    return name + (f.Columns.Count > 0 ? "FOREIGN KEY (" + string.Join(", ", f.Columns.Select(c => Q(c.Value))) + ") " : "")
                        + "REFERENCES " + Table(f.ReferenceTableName)
                        + (f.ReferencedTableColumns.Count > 0 ? " (" + string.Join(", ", f.ReferencedTableColumns.Select(c => Q(c.Value))) + ")" : "")
                        + Action(" ON DELETE ", f.DeleteAction) + Action(" ON UPDATE ", f.UpdateAction);
                case CheckConstraintDefinition c: return name + "CHECK " + B(c.CheckCondition);
                case DefaultConstraintDefinition d:
                    return "DEFAULT " + Default(d.Expression, ti.Col(column ?? d.Column?.Value ?? ""));
            }
            throw new SqlError(50000, "The stand-in cannot translate " + k.GetType().Name);
        }

        static string Action(string on, DeleteUpdateAction a) => a switch
        {
            DeleteUpdateAction.Cascade => on + "CASCADE", DeleteUpdateAction.SetNull => on + "SET NULL",
            DeleteUpdateAction.SetDefault => on + "SET DEFAULT", _ => "",
        };

        public string CreateIndex(CreateIndexStatement ci)
        {
            string table = ci.OnName.BaseIdentifier.Value, pgName = (table + "_" + ci.Name.Value).ToLowerInvariant();
            S.Db.Constraints[pgName] = ci.Name.Value;
            return "CREATE " + (ci.Unique ? "UNIQUE " : "") + "INDEX " + Q(pgName) + " ON " + Q(table) + " ("
                + string.Join(", ", ci.Columns.Select(c => Q(Last(c.Column.MultiPartIdentifier)) + (c.SortOrder == SortOrder.Descending ? " DESC" : ""))) + ")"
                + (ci.IncludeColumns.Count > 0 ? " INCLUDE (" + string.Join(", ", ci.IncludeColumns.Select(c => Q(Last(c.MultiPartIdentifier)))) + ")" : "")
                + (ci.FilterPredicate != null ? " WHERE " + B(ci.FilterPredicate) : "");
        }

        // ---------- PL/pgSQL bodies of scalar functions ----------

        /// <summary>A scalar or multi-statement table-valued function as a PL/pgSQL function; the returned table
        /// variable is a temp table that RETURN hands back.</summary>
        public string Function(FunctionStatementBody f)
        {
            Plpg = true;
            plTables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            fnName = f.Name.BaseIdentifier.Value;
            var decl = new List<string>();
            string pre = "", ret;
            if (f.ReturnType is TableValuedFunctionReturnType tv)
            {
                pre = PlTable(tv.DeclareTableVariableBody);
                retTable = plTables[tv.DeclareTableVariableBody.VariableName.Value];
                ret = "TABLE (" + string.Join(", ", RetCols.Select(c => Q(c.Name) + " " + Types.Pg(c))) + ")";
            }
            else ret = Types.Pg(Types.FromTsql(((ScalarFunctionReturnType)f.ReturnType).DataType));
            string body = Pl(f.StatementList.Statements, decl);
            return "CREATE OR REPLACE FUNCTION " + Q(fnName) + "("
                + string.Join(", ", f.Parameters.Select(p => Q(p.VariableName.Value) + " " + Types.Pg(Types.FromTsql(p.DataType)))) + ") RETURNS " + ret
                + " LANGUAGE plpgsql AS $fn$\n#variable_conflict use_column\n" + (decl.Count > 0 ? "DECLARE " + string.Join(" ", decl) + "\n" : "")
                + "BEGIN\n" + pre + body + "\nEND $fn$";
        }

        /// <summary>A DML trigger as a PL/pgSQL function run after each statement, with the inserted and
        /// deleted rows as PostgreSQL transition tables of those names; one PostgreSQL trigger per event.</summary>
        public List<string> Trigger(TriggerStatementBody t)
        {
            Plpg = true;
            plTables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            fnName = t.Name.BaseIdentifier.Value;
            var decl = new List<string>();
            string body = Pl(t.StatementList.Statements, decl), fn = Q("trg_" + fnName), table = Table(t.TriggerObject.Name);
            var sql = new List<string> { "CREATE OR REPLACE FUNCTION " + fn + "() RETURNS trigger LANGUAGE plpgsql AS $fn$\n#variable_conflict use_column\n"
                + (decl.Count > 0 ? "DECLARE " + string.Join(" ", decl) + "\n" : "") + "BEGIN\n" + body + "\nRETURN NULL;\nEND $fn$" };
            foreach (var a in t.TriggerActions)
            {
                string ev = a.TriggerActionType.ToString().ToUpperInvariant();
                // The trigger is always created AFTER the event, even for an INSTEAD OF trigger.
                // In SQL Server an INSTEAD OF trigger replaces the INSERT, UPDATE or DELETE.
                sql.Add("CREATE TRIGGER " + Q(fnName + "_" + ev) + " AFTER " + ev + " ON " + table + " REFERENCING "
                    + (ev != "INSERT" ? "OLD TABLE AS \"deleted\" " : "") + (ev != "DELETE" ? "NEW TABLE AS \"inserted\" " : "")
                    + "FOR EACH STATEMENT EXECUTE FUNCTION " + fn + "()");
            }
            return sql;
        }

        string PlTable(DeclareTableVariableBody b)
        {
            string pg = "#@" + fnName + "_" + b.VariableName.Value.TrimStart('@');
            plTables[b.VariableName.Value] = Q(pg);
            var ti = new TableInfo { Name = pg };
            string create = CreateTable(pg, b.Definition, ti).Replace("CREATE TEMP TABLE", "CREATE TEMP TABLE IF NOT EXISTS");
            RetCols ??= ti.Cols;
            return create + ";\nDELETE FROM " + Q(pg) + ";\n";
        }

        string Pl(IEnumerable<TSqlStatement> list, List<string> decl) => string.Join("\n", list.Select(s => Pl(s, decl)));

        string Pl(TSqlStatement s, List<string> decl)
        {
            switch (s)
            {
                case BeginEndBlockStatement b: return Pl(b.StatementList.Statements, decl);
                case DeclareVariableStatement d:
                    return string.Concat(d.Declarations.Select(v =>
                    {
                        decl.Add(Q(v.VariableName.Value) + " " + Types.Pg(Types.FromTsql(v.DataType)) + ";");
                        return v.Value != null ? Q(v.VariableName.Value) + " := " + E(v.Value) + ";" : "";
                    }));
                case SetVariableStatement sv: return Q(sv.Variable.Name) + " := " + Compound(sv.Variable, sv.AssignmentKind, sv.Expression) + ";";
                case SelectStatement sel:
                    string q = Query(sel.QueryExpression, false);
                    var vars = Assign; Assign = null;
                    // PL/pgSQL's SELECT INTO takes the first row and sets the variables to NULL
                    // when there are no rows. SQL Server's SELECT @v = ... assigns from each row
                    // in turn, so the last row wins, and leaves the variables unchanged on no
                    // rows.
                    return "SELECT * INTO " + string.Join(", ", vars.Select(Q)) + " FROM (" + q + ") AS \"_q\";";
                case IfStatement i:
                    return "IF " + B(i.Predicate) + " THEN\n" + Pl(i.ThenStatement, decl) + (i.ElseStatement != null ? "\nELSE\n" + Pl(i.ElseStatement, decl) : "") + "\nEND IF;";
                case WhileStatement w: return "WHILE " + B(w.Predicate) + " LOOP\n" + Pl(w.Statement, decl) + "\nEND LOOP;";
                case ReturnStatement r when r.Expression == null: return "RETURN QUERY SELECT * FROM " + retTable + ";\nRETURN;";
                case ReturnStatement r: return "RETURN " + E(r.Expression) + ";";
                case DeclareTableVariableStatement dt: return PlTable(dt.Body);
                case InsertStatement ins: return Insert(ins) + ";";
                case UpdateStatement up: return Update(up) + ";";
                case DeleteStatement del: return Delete(del) + ";";
                case BreakStatement: return "EXIT;";
                case ContinueStatement: return "CONTINUE;";
            }
            throw new SqlError(50000, "The stand-in cannot translate " + s.GetType().Name + " in a function.");
        }
    }
}
