// SQL Server stand-in (a test double, not the product): a client session that runs T-SQL control flow and sends data statements to PostgreSQL.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn.Engine
{
    sealed class Var { public string Name; public Column Type; public object Value = DBNull.Value; public string Table; public TableInfo Info; }

    /// <summary>A batch, sp_executesql or procedure scope: its variables and the #temp tables it owns.</summary>
    sealed class Frame
    {
        public readonly Dictionary<string, Var> Vars = new(StringComparer.OrdinalIgnoreCase);
        public readonly List<string> Temps = new();
        public string Proc = "";
        public int BaseLine = 1, Ret;
        public bool OwnsTemps;
        public object ScopeIdentity = DBNull.Value;
        public SqlError Err;
    }

    sealed class ProcArg { public string Name, Bound; public object Value; public VariableReference Out; }
    sealed class Fld { public string Name, Type; public uint Table; public short Att; }
    sealed class PgResult { public List<Fld> Fields; public List<object[]> Rows = new(); public long Affected; }
    sealed class Cursor { public SelectStatement Select; public List<object[]> Rows; public int Pos; }
    enum Flow { Next, Break, Continue, Return }

    sealed class PgSession : ISession
    {
        internal readonly Db Db;
        readonly NpgsqlConnection C;
        internal Frame Frame = new Frame();
        List<BatchResult> output = new();
        internal long RowCount;
        internal int FetchStatus = -1, LastError;
        internal object LastIdentity = DBNull.Value;
        int tran, seq;
        bool noCount, xactAbort;
        string verb = "INSERT";
        readonly Dictionary<string, TableInfo> temp = new(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Cursor> cursors = new(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<long, (string rel, string att)> tempAttrs = new();
        static readonly ConcurrentDictionary<string, IList<TSqlStatement>> parsed = new();

        public PgSession(Db db)
        {
            Db = db;
            C = new NpgsqlConnection(db.ConnectionString);
            C.Open();
        }

        public string Database => Db.Name;
        public bool InTransaction => tran > 0;
        internal int TranCount => tran;

        // ---------- ISession ----------

        public List<BatchResult> ExecuteBatch(string sql, IReadOnlyList<Parameter> ps)
        {
            var res = new List<BatchResult>();
            var f = new Frame { OwnsTemps = ps != null && ps.Count > 0 };
            try
            {
                foreach (var p in ps ?? new Parameter[0])
                {
                    if (p.Value == null && !p.IsOutput)
                        throw new SqlError(8178, $"The parameterized query '({string.Join(",", ps.Select(x => x.Name + " " + Types.Decl(x.Type)))}){sql}' expects the parameter '{p.Name}', which was not supplied.");
                    f.Vars[p.Name] = new Var { Name = p.Name, Type = p.Type, Value = Types.To(p.Value, p.Type) };
                }
                var list = Parse(sql);
                Declared(list, f.Vars.Keys);
                Run(f, res, () => ExecList(list));
                foreach (var p in (ps ?? new Parameter[0]).Where(p => p.IsOutput))
                    res.Add(new OutputValue { Name = p.Name, Type = p.Type, Value = f.Vars[p.Name].Value });
            }
            catch (Exception e) { res.Add(Error(e)); }
            return res;
        }

        public List<BatchResult> ExecuteProcedure(string name, IReadOnlyList<Parameter> ps)
        {
            string n = ProcName(name);
            if (n.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) && ps.Count > 0)
                return ExecuteBatch(Types.Str(ps[0].Value), ps.Skip(2).ToList());
            var res = new List<BatchResult>();
            try
            {
                if (!Db.Procs.TryGetValue(n, out var p)) throw new SqlError(2812, $"Could not find stored procedure '{n}'.");
                var f = Call(p, ps.Select(x => new ProcArg { Name = x.Name, Value = x.Value ?? (x.IsOutput ? DBNull.Value : null) }).ToList(), res);
                foreach (var x in ps.Where(x => x.IsOutput))
                {
                    f.Vars.TryGetValue(x.Name, out var v);
                    res.Add(new OutputValue { Name = x.Name, Type = x.Type ?? v?.Type, Value = v == null ? DBNull.Value : x.Type != null ? Types.To(v.Value, x.Type) : v.Value });
                }
                res.Add(new ReturnStatus { Value = f.Ret });
            }
            catch (Exception e) { res.Add(Error(e)); }
            return res;
        }

        public void BeginTransaction() { if (tran++ == 0) Raw("BEGIN"); }

        public void CommitTransaction() { if (tran > 0 && --tran == 0) Raw("COMMIT"); }

        public void RollbackTransaction() { if (tran > 0) { tran = 0; Raw("ROLLBACK"); } }

        public void Reset()
        {
            RollbackTransaction();
            Raw("DISCARD TEMP");
            temp.Clear(); cursors.Clear(); tempAttrs.Clear(); saves.Clear();
            noCount = xactAbort = false;
            RowCount = 0; FetchStatus = -1; LastError = 0; LastIdentity = DBNull.Value;
            Frame = new Frame();
        }

        public void Dispose() => C.Dispose();

        internal void ReloadTypes() => C.ReloadTypes();

        ErrorResult Error(Exception x)
        {
            var e = x as SqlError ?? new SqlError(50000, x.Message);
            if (e.Number == 50000 && x is not SqlError) Console.Error.WriteLine("[engine] " + x);
            LastError = e.Number;
            return new ErrorResult { Number = e.Number, Class = e.Class, State = e.State, Message = e.Message, Procedure = e.Proc, Line = Math.Max(e.Line, 1) };
        }

        /// <summary>
        /// Only the last dot-separated part counts, so a name qualified with another database or
        /// schema runs the procedure of that name in this session's database, unlike SQL Server.
        /// </summary>
        static string ProcName(string name) => name.Split('.').Last().Trim().Trim('[', ']');

        // ---------- scopes ----------

        T Run<T>(Frame f, List<BatchResult> sink, Func<T> body)
        {
            var (sf, so) = (Frame, output);
            Frame = f; output = sink;
            try { return body(); }
            finally
            {
                Frame = sf; output = so;
                var drop = f.Vars.Values.Where(v => v.Table != null).Select(v => v.Table)
                    .Concat(f.OwnsTemps ? f.Temps.Select(Tr.Q) : Enumerable.Empty<string>()).ToList();
                foreach (var t in f.Temps.Where(_ => f.OwnsTemps)) temp.Remove(t);
                if (drop.Count > 0) try { Raw("DROP TABLE IF EXISTS " + string.Join(", ", drop)); } catch (PostgresException) { }
            }
        }

        Frame Call(ProcedureStatementBody p, List<ProcArg> args, List<BatchResult> sink)
        {
            string name = p.ProcedureReference.Name.BaseIdentifier.Value;
            var f = new Frame { Proc = name, OwnsTemps = true, BaseLine = p.StartLine, Err = Frame.Err };
            foreach (var a in args.Where(a => a.Name != null && !p.Parameters.Any(pp => Eq(pp.VariableName.Value, a.Name))))
                throw new SqlError(8145, $"{a.Name} is not a parameter for procedure {name}.");
            var positional = args.Where(a => a.Name == null).ToList();
            int pos = 0;
            foreach (var pp in p.Parameters)
            {
                string pn = pp.VariableName.Value;
                var col = Types.FromTsql(pp.DataType);
                var a = args.FirstOrDefault(x => Eq(x.Name, pn)) ?? (pos < positional.Count ? positional[pos++] : null);
                if (a != null) a.Bound = pn;
                object v = a?.Value ?? (pp.Value != null ? Eval(pp.Value)
                    : throw new SqlError(201, $"Procedure or function '{name}' expects parameter '{pn}', which was not supplied."));
                f.Vars[pn] = new Var { Name = pn, Type = col, Value = Types.To(v, col) };
            }
            var (nc, xa) = (noCount, xactAbort);
            try { Run(f, sink, () => ExecList(p.StatementList?.Statements)); }
            finally { (noCount, xactAbort) = (nc, xa); }
            return f;
        }

        static bool Eq(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        /// <summary>A variable may be declared once in a batch, and not under the name of one of its parameters (error 134).</summary>
        static void Declared(IList<TSqlStatement> list, IEnumerable<string> parameters)
        {
            var seen = new HashSet<string>(parameters, StringComparer.OrdinalIgnoreCase);
            var v = new Declarations();
            foreach (var s in list) s.Accept(v);
            foreach (var (name, line) in v.Names)
                if (!seen.Add(name))
                    throw new SqlError(134, $"The variable name '{name}' has already been declared. Variable names must be unique within a query batch or stored procedure.", 15) { Line = line };
        }

        sealed class Declarations : TSqlFragmentVisitor
        {
            public readonly List<(string, int)> Names = new();
            public override void Visit(DeclareVariableElement d) => Names.Add((d.VariableName.Value, d.StartLine));
            public override void Visit(DeclareTableVariableBody d) => Names.Add((d.VariableName.Value, d.StartLine));
        }

        internal Var FindVar(string name) => Frame.Vars.TryGetValue(name, out var v) ? v : null;

        internal Var Var(string name) => FindVar(name) ?? throw new SqlError(137, $"Must declare the scalar variable \"{name}\".");

        internal Var TableVar(string name)
        {
            var v = FindVar(name);
            return v?.Table != null ? v : throw new SqlError(1087, $"Must declare the table variable \"{name}\".");
        }

        internal TableInfo Info(string name) =>
            name.StartsWith("#") ? temp.GetValueOrDefault(name) : Db.Tables.GetValueOrDefault(name);

        internal TableInfo InfoByPg(string quoted) => Info(quoted.Trim('"'));

        // ---------- statements ----------

        static IList<TSqlStatement> Parse(string sql)
        {
            if (parsed.TryGetValue(sql, out var list)) return list;
            var script = (TSqlScript)new TSql160Parser(true).Parse(new StringReader(sql), out var errors);
            // Every parse error is reported as 102, while SQL Server also uses other numbers, such
            // as 156 for a misplaced keyword; the parser is built with quoted identifiers on, so
            // SET QUOTED_IDENTIFIER OFF never takes effect.
            if (errors.Count > 0) throw new SqlError(102, errors[0].Message, 15) { Line = errors[0].Line };
            // The parser splits the text on GO lines and all batches run as one, whereas SQL
            // Server itself rejects GO as a syntax error.
            list = script.Batches.SelectMany(b => b.Statements).ToList();
            if (parsed.Count < 10000) parsed[sql] = list;
            return list;
        }

        Flow ExecList(IEnumerable<TSqlStatement> list)
        {
            foreach (var s in list ?? Enumerable.Empty<TSqlStatement>())
            {
                var f = Exec(s);
                if (f != Flow.Next) return f;
            }
            return Flow.Next;
        }

        Flow Exec(TSqlStatement s)
        {
            try { return Do(s); }
            catch (SqlError e) when (e.Line == 0)
            {
                e.Line = s.StartLine - Frame.BaseLine + 1;
                if (e.Proc == "") e.Proc = Frame.Proc;
                if (xactAbort) RollbackTransaction();
                // Every error ends the rest of the batch or procedure unless a TRY block catches
                // it, including statement-level ones such as 2627, 547, 515 or RAISERROR, after
                // which SQL Server goes on with the next statement when XACT_ABORT is off.
                throw;
            }
        }

        Flow Do(TSqlStatement s)
        {
            switch (s)
            {
                case BeginEndBlockStatement b: return ExecList(b.StatementList.Statements);
                case DeclareVariableStatement d:
                    foreach (var el in d.Declarations)
                    {
                        var v = new Var { Name = el.VariableName.Value, Type = Types.FromTsql(el.DataType) };
                        if (el.Value != null) v.Value = Types.To(Eval(el.Value), v.Type);
                        else if (FindVar(v.Name) is Var old && old.Table == null) v.Value = old.Value;
                        Frame.Vars[v.Name] = v;
                    }
                    return Flow.Next;
                case DeclareTableVariableStatement dt:
                    {
                        if (FindVar(dt.Body.VariableName.Value)?.Table != null) return Flow.Next;   // declared once, also in a loop
                        string pg = "#" + dt.Body.VariableName.Value + "_" + ++seq;
                        var ti = new TableInfo { Name = pg };
                        var tr = new Tr(this);
                        Pg(tr.CreateTable(pg, dt.Body.Definition, ti), tr.Args);
                        temp[pg] = ti;
                        Frame.Vars[dt.Body.VariableName.Value] = new Var { Name = dt.Body.VariableName.Value, Table = Tr.Q(pg), Info = ti };
                        return Flow.Next;
                    }
                case SetVariableStatement sv:
                    {
                        var v = Var(sv.Variable.Name);
                        v.Value = Types.To(sv.AssignmentKind == AssignmentKind.Equals ? Eval(sv.Expression)
                            : Scalar(tr => tr.Compound(sv.Variable, sv.AssignmentKind, sv.Expression)), v.Type);
                        RowCount = 1;
                        return Flow.Next;
                    }
                case IfStatement i:
                    return Cond(i.Predicate) ? Exec(i.ThenStatement) : i.ElseStatement != null ? Exec(i.ElseStatement) : Flow.Next;
                case WhileStatement w:
                    while (Cond(w.Predicate))
                    {
                        var f = Exec(w.Statement);
                        if (f == Flow.Break) break;
                        if (f == Flow.Return) return f;
                    }
                    return Flow.Next;
                case BreakStatement: return Flow.Break;
                case ContinueStatement: return Flow.Continue;
                case ReturnStatement r:
                    Frame.Ret = r.Expression == null ? 0 : (int)Types.To(Eval(r.Expression), Types.Col(SqlType.Int));
                    return Flow.Return;
                case TryCatchStatement t:
                    try { return ExecList(t.TryStatements.Statements); }
                    catch (SqlError e) when (e.Class > 10)
                    {
                        LastError = e.Number;
                        var save = Frame.Err;
                        Frame.Err = e;
                        try { return ExecList(t.CatchStatements.Statements); }
                        finally { Frame.Err = save; }
                    }
                case ThrowStatement th:
                    if (th.ErrorNumber == null)
                        throw Frame.Err ?? new SqlError(10704, "To rethrow an error, a THROW statement must be used inside a CATCH block. Insert the THROW statement inside a CATCH block, or add error parameters to the THROW statement.");
                    // The error number is not range-checked here, whereas SQL Server rejects a
                    // THROW number below 50000.
                    throw new SqlError(Int(Eval(th.ErrorNumber)), Types.Str(Eval(th.Message)), 16, (byte)Int(Eval(th.State)));
                case RaiseErrorStatement re:
                    {
                        object first = Eval(re.FirstParameter);
                        int sev = Int(Eval(re.SecondParameter));
                        // Severity 10 or less sends nothing to the client, where SQL Server passes
                        // the text on as an informational message.
                        if (sev <= 10) return Flow.Next;
                        // A message number is not looked up in sys.messages as SQL Server does; it
                        // gets a fixed text instead.
                        string msg = first is string fs ? Printf(fs, re.OptionalParameters.Select(Eval).ToList()) : $"Error {first} was raised.";
                        throw new SqlError(first is string ? 50000 : Int(first), msg, (byte)Math.Min(sev, 25), (byte)Int(Eval(re.ThirdParameter)));
                    }
                // PRINT sends no message, USE does not switch the database, and ALTER TABLE with
                // CHECK or NOCHECK CONSTRAINT leaves the constraints as they were, where SQL
                // Server does all three.
                case PrintStatement: case UseStatement: case AlterTableConstraintModificationStatement: return Flow.Next;
                case ExecuteStatement es: ExecSpec(es.ExecuteSpecification); return Flow.Next;
                case BeginTransactionStatement: BeginTransaction(); RowCount = 0; return Flow.Next;
                case CommitTransactionStatement:
                    if (tran == 0) throw new SqlError(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
                    CommitTransaction(); RowCount = 0;
                    return Flow.Next;
                case RollbackTransactionStatement rb:
                    if (tran == 0) throw new SqlError(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
                    if (rb.Name != null && saves.Contains(rb.Name.Value)) Raw("ROLLBACK TO SAVEPOINT " + Tr.Q("sv_" + rb.Name.Value));
                    else RollbackTransaction();
                    return Flow.Next;
                case SaveTransactionStatement st:
                    if (tran == 0) throw new SqlError(628, "Cannot issue SAVE TRANSACTION when there is no active transaction.");
                    saves.Add(st.Name.Value);
                    Raw("SAVEPOINT " + Tr.Q("sv_" + st.Name.Value));
                    return Flow.Next;
                // Only NOCOUNT and XACT_ABORT are kept; ANSI_NULLS, QUOTED_IDENTIFIER and the
                // other ON/OFF options are accepted and ignored, unlike in SQL Server.
                case PredicateSetStatement ps:
                    if (ps.Options.HasFlag(SetOptions.NoCount)) noCount = ps.IsOn;
                    if (ps.Options.HasFlag(SetOptions.XactAbort)) xactAbort = ps.IsOn;
                    return Flow.Next;
                case SetIdentityInsertStatement si:
                    if (!si.IsOn && Info(si.Table.BaseIdentifier.Value) is TableInfo sti) SyncIdentity(sti);
                    return Flow.Next;
                case DeclareCursorStatement dc:
                    // Declaring a name that already exists overwrites it, where SQL Server raises
                    // 16915, and cursors here are session-wide even when declared LOCAL, so they
                    // outlive the batch or procedure.
                    cursors[dc.Name.Value] = new Cursor { Select = dc.CursorDefinition.Select };
                    return Flow.Next;
                case OpenCursorStatement oc:
                    {
                        var c = Cur(oc.Cursor);
                        // OPEN reads every row at once, as a STATIC cursor would, so later changes
                        // to the tables stay unseen, while a dynamic cursor, SQL Server's default
                        // for T-SQL DECLARE CURSOR, sees them; opening an open cursor just reruns
                        // the query, where SQL Server raises 16905.
                        c.Rows = Run(tr => tr.Select(c.Select, out _), out _).Rows;
                        c.Pos = 0;
                        return Flow.Next;
                    }
                case FetchCursorStatement fc:
                    {
                        var c = Cur(fc.Cursor);
                        if (c.Rows == null) throw new SqlError(16917, "Cursor is not open.");
                        var o = fc.FetchType?.Orientation ?? FetchOrientation.Next;
                        // ABSOLUTE and RELATIVE fetches act as NEXT and their offset is ignored,
                        // unlike in SQL Server.
                        int i = o == FetchOrientation.First ? 0 : o == FetchOrientation.Last ? c.Rows.Count - 1 : o == FetchOrientation.Prior ? c.Pos - 2 : c.Pos;
                        c.Pos = Math.Clamp(i + 1, 0, c.Rows.Count + 1);
                        FetchStatus = i >= 0 && i < c.Rows.Count ? 0 : -1;
                        if (FetchStatus == 0)
                            for (int k = 0; k < fc.IntoVariables.Count; k++) Set(fc.IntoVariables[k].Name, c.Rows[i][k]);
                        return Flow.Next;
                    }
                // Closing a cursor that is not open succeeds here, while SQL Server raises 16917.
                case CloseCursorStatement cc: Cur(cc.Cursor).Rows = null; return Flow.Next;
                // Deallocating an unknown cursor is silent here, while SQL Server raises 16916.
                case DeallocateCursorStatement dc: cursors.Remove(dc.Cursor.Name.Value); return Flow.Next;
                case SelectStatement sel: RunSelect(sel); return Flow.Next;
                case InsertStatement ins when ins.InsertSpecification.InsertSource is ExecuteInsertSource ex: InsertExec(ins, ex); return Flow.Next;
                case InsertStatement ins: verb = "INSERT"; Dml(tr => tr.Insert(ins)); return Flow.Next;
                case UpdateStatement up: verb = "UPDATE"; Dml(tr => tr.Update(up)); return Flow.Next;
                case DeleteStatement del: verb = "DELETE"; Dml(tr => tr.Delete(del)); return Flow.Next;
                case CreateTableStatement ct:
                    {
                        string name = ct.SchemaObjectName.BaseIdentifier.Value;
                        var ti = new TableInfo { Name = name };
                        var tr = new Tr(this);
                        Pg(tr.CreateTable(name, ct.Definition, ti), tr.Args);
                        if (name.StartsWith("#")) { temp[name] = ti; Frame.Temps.Add(name); }
                        else Db.AddTable(ti);
                        return Flow.Next;
                    }
                case AlterTableAddTableElementStatement at:
                    {
                        string name = at.SchemaObjectName.BaseIdentifier.Value;
                        var ti = Info(name) ?? new TableInfo { Name = name };
                        var tr = new Tr(this);
                        bool tmp = name.StartsWith("#");
                        foreach (var cd in at.Definition.ColumnDefinitions) Pg("ALTER TABLE " + Tr.Q(name) + " ADD COLUMN " + tr.ColumnDef(cd, tmp, ti), tr.Args);
                        foreach (var k in at.Definition.TableConstraints)
                            Pg("ALTER TABLE " + Tr.Q(name) + (k is DefaultConstraintDefinition dk
                                ? " ALTER COLUMN " + Tr.Q(dk.Column.Value) + " SET " + tr.Constraint(k, tmp, ti)
                                : " ADD " + tr.Constraint(k, tmp, ti)), tr.Args);
                        if (!tmp) Db.AddTable(ti);
                        return Flow.Next;
                    }
                case AlterTableAlterColumnStatement ac:
                    {
                        var col = Types.Named(Types.FromTsql(ac.DataType), ac.ColumnIdentifier.Value);
                        Pg("ALTER TABLE " + Tr.Q(ac.SchemaObjectName.BaseIdentifier.Value) + " ALTER COLUMN " + Tr.Q(col.Name) + " TYPE " + Types.Pg(col), new());
                        var ti = Info(ac.SchemaObjectName.BaseIdentifier.Value);
                        if (ti != null) ti.Cols[ti.Cols.FindIndex(c => Eq(c.Name, col.Name))] = col;
                        return Flow.Next;
                    }
                case CreateIndexStatement ci: { var tr = new Tr(this); Pg(tr.CreateIndex(ci), tr.Args); return Flow.Next; }
                case DropTableStatement dt:
                    foreach (var o in dt.Objects)
                    {
                        string name = o.BaseIdentifier.Value;
                        Pg("DROP TABLE " + (dt.IsIfExists ? "IF EXISTS " : "") + Tr.Q(name), new());
                        if (name.StartsWith("#")) temp.Remove(name); else Db.Tables.TryRemove(name, out _);
                    }
                    return Flow.Next;
                case TruncateTableStatement tt: Pg("TRUNCATE TABLE " + Tr.Q(tt.TableName.BaseIdentifier.Value) + " RESTART IDENTITY", new()); return Flow.Next;
                // CREATE of a procedure name that already exists replaces it here, where SQL
                // Server raises 2714 unless CREATE OR ALTER or ALTER is used.
                case ProcedureStatementBody p: Db.Procs[p.ProcedureReference.Name.BaseIdentifier.Value] = p; return Flow.Next;
                case FunctionStatementBody fn:
                    if (fn.ReturnType is not SelectFunctionReturnType)
                    {
                        var tr = new Tr(this);
                        Pg(tr.Function(fn), new());
                        foreach (var c in tr.RetCols ?? new List<Column>()) Db.ColByName.TryAdd(c.Name, c);
                    }
                    Db.Funcs[fn.Name.BaseIdentifier.Value] = fn;
                    return Flow.Next;
                case ViewStatementBody vw: CreateView(vw); return Flow.Next;
                case TriggerStatementBody tg: foreach (var sql in new Tr(this).Trigger(tg)) Pg(sql, new()); return Flow.Next;
                // Dropping a procedure or function that does not exist is silent here, even
                // without IF EXISTS, where SQL Server raises 3701.
                case DropProcedureStatement dp: foreach (var o in dp.Objects) Db.Procs.TryRemove(o.BaseIdentifier.Value, out _); return Flow.Next;
                case DropFunctionStatement df:
                    foreach (var o in df.Objects)
                        if (Db.Funcs.TryRemove(o.BaseIdentifier.Value, out var old) && old.ReturnType is not SelectFunctionReturnType)
                            Pg("DROP FUNCTION IF EXISTS " + Tr.Q(o.BaseIdentifier.Value), new());
                    return Flow.Next;
                case DropViewStatement dv:
                    foreach (var o in dv.Objects) { Pg("DROP VIEW " + (dv.IsIfExists ? "IF EXISTS " : "") + Tr.Q(o.BaseIdentifier.Value), new()); Db.Tables.TryRemove(o.BaseIdentifier.Value, out _); }
                    return Flow.Next;
            }
            // SET DATEFORMAT, LANGUAGE, DATEFIRST and the isolation level are accepted without
            // effect, while SQL Server applies them.
            if (s.GetType().Name.StartsWith("Set")) return Flow.Next;   // SET ANSI_NULLS, DATEFORMAT, isolation level ...
            // Any statement type not handled above fails with 50000, where SQL Server would run
            // it.
            throw new SqlError(50000, "The stand-in does not support the statement " + s.GetType().Name + ".");
        }

        readonly HashSet<string> saves = new(StringComparer.OrdinalIgnoreCase);

        Cursor Cur(CursorId id) =>
            cursors.TryGetValue(id.Name.Value, out var c) ? c : throw new SqlError(16916, $"A cursor with the name '{id.Name.Value}' does not exist.");

        void Set(string name, object value)
        {
            var v = Var(name);
            v.Value = Types.To(value, v.Type);
        }

        static int Int(object v) => (int)Types.To(v, Types.Col(SqlType.Int));

        static string Printf(string fmt, List<object> args)
        {
            int i = 0;
            // Flags, width and precision are matched but ignored, so '%5d' of 7 gives '7' with no
            // padding, whereas SQL Server's RAISERROR pads it to four spaces and 7.
            return Regex.Replace(fmt, @"%%|%[-+ 0#]*(\d+|\*)?(\.\d+)?[hl]?[sdiuoxX]", m =>
                m.Value == "%%" ? "%" : i < args.Count && args[i++] is var a && a is not DBNull ? Types.Str(a) : "(null)");
        }

        // ---------- data statements ----------

        void RunSelect(SelectStatement sel)
        {
            if (sel.Into == null && sel.QueryExpression is QuerySpecification q && q.FromClause == null && q.WhereClause == null
                && q.SelectElements.All(e => e is SelectSetVariable sv && sv.AssignmentKind == AssignmentKind.Equals && Local(sv.Expression, out _)))
            {
                foreach (SelectSetVariable sv in q.SelectElements) { Local(sv.Expression, out var v); Set(sv.Variable.Name, v); }
                RowCount = 1;
                return;
            }
            string into = null;
            var r = Run(t => t.Select(sel, out into), out var tr);
            if (into != null)
            {
                if (into.StartsWith("#"))
                {
                    // The new #table's columns keep the names and the declared types of what filled them.
                    Frame.Temps.Add(into);
                    var shape = Run(t => "SELECT * FROM (" + t.With(sel.WithCtesAndXmlNamespaces) + t.Query(sel.QueryExpression, true) + ") AS \"_s\" LIMIT 0", out var st);
                    temp[into] = new TableInfo { Name = into, Cols = Result(shape, st.Out, true).Columns };
                }
                Count(RowCount = Convert.ToInt64(Pg("SELECT count(*) FROM " + Tr.Q(into), new()).Rows[0][0]));
            }
            else if (tr.Assign != null)
            {
                if (r.Rows.Count > 0)
                    for (int i = 0; i < tr.Assign.Count; i++) Set(tr.Assign[i], r.Rows[^1][i]);
                RowCount = r.Rows.Count;
            }
            else
            {
                output.Add(Result(r, tr.Out));
                RowCount = r.Rows.Count;
            }
        }

        void Count(long n) { if (!noCount) output.Add(new RowsAffected { Count = n }); }

        void Dml(Func<Tr, string> gen)
        {
            var r = Run(gen, out var tr);
            if (tr.IdentityReturn) { if (r.Rows.Count > 0) Frame.ScopeIdentity = LastIdentity = Convert.ToDecimal(r.Rows[^1][0]); }
            else if (tr.Out != null) output.Add(Result(r, tr.Out));
            Count(RowCount = r.Affected);
        }

        void InsertExec(InsertStatement ins, ExecuteInsertSource ex)
        {
            var sink = new List<BatchResult>();
            var save = output;
            output = sink;
            try { ExecSpec(ex.Execute); } finally { output = save; }
            string head = new Tr(this).InsertHead(ins.InsertSpecification, out _);
            long n = 0;
            verb = "INSERT";
            foreach (var rs in sink.OfType<ResultSet>())
                foreach (var row in rs.Rows)
                {
                    var tr = new Tr(this);
                    // Each captured row goes in as its own INSERT, so a failing row outside a
                    // transaction leaves the earlier rows in place, whereas SQL Server's INSERT
                    // ... EXEC is one statement and keeps none of them.
                    Pg(head + " VALUES (" + string.Join(", ", row.Select((v, i) => tr.Arg(v, rs.Columns[i]))) + ")", tr.Args);
                    n++;
                }
            Count(RowCount = n);
        }

        void ExecSpec(ExecuteSpecification es)
        {
            if (es.ExecutableEntity is ExecutableStringList sl)
            {
                string text = string.Concat(sl.Strings.Select(x => Types.Str(Eval(x))));
                Run(new Frame { OwnsTemps = true }, output, () => ExecList(Parse(text)));
                return;
            }
            var pr = (ExecutableProcedureReference)es.ExecutableEntity;
            string name = pr.ProcedureReference.ProcedureReference?.Name.BaseIdentifier.Value ?? ProcName(Types.Str(Eval(pr.ProcedureReference.ProcedureVariable)));
            var args = pr.Parameters.Select(p => new ProcArg
            {
                Name = p.Variable?.Name,
                Value = p.ParameterValue is DefaultLiteral ? null : Eval(p.ParameterValue),
                Out = p.IsOutput ? p.ParameterValue as VariableReference : null,
            }).ToList();
            Frame f;
            if (Eq(name, "sp_executesql")) f = ExecSql(args);
            else if (Db.Procs.TryGetValue(name, out var proc)) f = Call(proc, args, output);
            else throw new SqlError(2812, $"Could not find stored procedure '{name}'.");
            // A value is copied back to any argument marked OUTPUT, even when the procedure does
            // not declare that parameter OUTPUT; SQL Server raises 8162 in that case.
            foreach (var a in args.Where(a => a.Out != null && a.Bound != null)) Set(a.Out.Name, f.Vars[a.Bound].Value);
            if (es.Variable != null) Set(es.Variable.Name, f.Ret);
        }

        /// <summary>EXEC sp_executesql @stmt, N'@a int, @b nvarchar(10) OUTPUT', @a = 1, @b = @x OUTPUT</summary>
        Frame ExecSql(List<ProcArg> args)
        {
            string text = Types.Str(args[0].Value), decl = args.Count > 1 ? Types.Str(args[1].Value) : "";
            var f = new Frame { OwnsTemps = true };
            if (decl.Trim() != "")
            {
                var d = (DeclareVariableStatement)Parse("DECLARE " + Regex.Replace(decl, @"\s+OUT(PUT)?\b", "", RegexOptions.IgnoreCase))[0];
                var rest = args.Skip(2).ToList();
                for (int i = 0; i < d.Declarations.Count; i++)
                {
                    string pn = d.Declarations[i].VariableName.Value;
                    var a = rest.FirstOrDefault(x => Eq(x.Name, pn)) ?? (i < rest.Count && rest[i].Name == null ? rest[i] : null);
                    if (a != null) a.Bound = pn;
                    var col = Types.FromTsql(d.Declarations[i].DataType);
                    f.Vars[pn] = new Var { Name = pn, Type = col, Value = Types.To(a?.Value, col) };
                }
            }
            Run(f, output, () => ExecList(Parse(text)));
            return f;
        }

        void CreateView(ViewStatementBody v)
        {
            string name = v.SchemaObjectName.BaseIdentifier.Value;
            var tr = new Tr(this);
            string q = tr.With(v.SelectStatement.WithCtesAndXmlNamespaces) + tr.Query(v.SelectStatement.QueryExpression, false);
            string cols = v.Columns.Count > 0 ? " (" + string.Join(", ", v.Columns.Select(c => Tr.Q(c.Value))) + ")" : "";
            // CREATE OR REPLACE lets CREATE VIEW over an existing view replace it, where SQL
            // Server raises 2714.
            Pg("CREATE OR REPLACE VIEW " + Tr.Q(name) + cols + " AS " + q, tr.Args);
            var shape = new Tr(this);
            shape.Query(v.SelectStatement.QueryExpression, true);
            var rs = Result(Pg("SELECT * FROM (" + q + ") AS \"_v\" LIMIT 0", new()), shape.Out, true);
            for (int i = 0; i < v.Columns.Count && i < rs.Columns.Count; i++) rs.Columns[i].Name = v.Columns[i].Value;
            Db.AddTable(new TableInfo { Name = name, Cols = rs.Columns });
        }

        internal void SyncIdentities() { foreach (var t in Db.Tables.Values.Where(t => t.Identity != null)) SyncIdentity(t); }

        /// <summary>After explicit identity values (SET IDENTITY_INSERT), the next generated one follows the largest.</summary>
        void SyncIdentity(TableInfo t)
        {
            string col = Tr.Q(t.Identity), seq = $"pg_get_serial_sequence('{Tr.Q(t.Name).Replace("'", "''")}', '{t.Identity.ToLowerInvariant()}')::regclass";
            Pg($"SELECT setval({seq}, greatest((SELECT max({col}) + 1 FROM {Tr.Q(t.Name)}), pg_sequence_last_value({seq}) + 1, "
                + $"(SELECT seqstart FROM pg_sequence WHERE seqrelid = {seq})), false)", new());
        }

        // ---------- expressions ----------

        /// <summary>Translates and runs a statement; when PostgreSQL cannot type a string parameter that is used
        /// in two places, once more with a parameter per use.</summary>
        PgResult Run(Func<Tr, string> gen, out Tr tr)
        {
            tr = new Tr(this);
            try { return Pg(gen(tr), tr.Args, true); }
            catch (SqlError e) when (e.Number == -1)
            {
                tr = new Tr(this) { Split = true };
                return Pg(gen(tr), tr.Args);
            }
        }

        object Scalar(Func<Tr, string> gen)
        {
            var r = Run(tr => "SELECT " + gen(tr), out _);
            return r.Rows.Count > 0 ? r.Rows[0][0] : DBNull.Value;
        }

        object Eval(ScalarExpression e) => Local(e, out var v) ? v : Scalar(tr => tr.E(e));

        bool Cond(BooleanExpression b) => Local(b) ?? (int)Scalar(tr => "CASE WHEN " + tr.B(b) + " THEN 1 ELSE 0 END") == 1;

        /// <summary>Literals and variables, evaluated without a round trip.</summary>
        bool Local(ScalarExpression e, out object v)
        {
            v = null;
            switch (e)
            {
                case IntegerLiteral i: v = int.TryParse(i.Value, out var n) ? n : decimal.Parse(i.Value); return true;
                case NumericLiteral d: v = decimal.Parse(d.Value, CultureInfo.InvariantCulture); return true;
                case StringLiteral s: v = s.Value; return true;
                case NullLiteral: v = DBNull.Value; return true;
                case ParenthesisExpression p: return Local(p.Expression, out v);
                case VariableReference r when FindVar(r.Name) is Var x && x.Table == null: v = x.Value; return true;
                case UnaryExpression u when u.UnaryExpressionType == UnaryExpressionType.Negative && Local(u.Expression, out var w) && (w is int || w is decimal):
                    v = w is int wi ? -wi : (object)-(decimal)w; return true;
                case BinaryExpression b when b.BinaryExpressionType is BinaryExpressionType.Add or BinaryExpressionType.Subtract or BinaryExpressionType.Multiply
                    && Local(b.FirstExpression, out var x) && Local(b.SecondExpression, out var y):
                    static bool Whole(object o) => o is int || o is short || o is byte || o is long;
                    if (x is DBNull || y is DBNull) v = DBNull.Value;
                    else if (x is string xs && y is string ys && b.BinaryExpressionType == BinaryExpressionType.Add) v = xs + ys;
                    else if (Whole(x) && Whole(y))
                    {
                        long l = Convert.ToInt64(x), r = Convert.ToInt64(y);
                        l = b.BinaryExpressionType == BinaryExpressionType.Add ? l + r : b.BinaryExpressionType == BinaryExpressionType.Subtract ? l - r : l * r;
                        if (l < int.MinValue || l > int.MaxValue) return false;
                        v = (int)l;
                    }
                    return v != null;
                case GlobalVariableExpression g:
                    switch (g.Name.ToUpperInvariant())
                    {
                        case "@@FETCH_STATUS": v = FetchStatus; return true;
                        // PRINT, USE, SET options, RAISERROR and CLOSE or DEALLOCATE leave this
                        // value as the last data statement set it, while SQL Server resets
                        // @@ROWCOUNT to 0 after them.
                        case "@@ROWCOUNT": v = (int)RowCount; return true;
                        case "@@TRANCOUNT": v = tran; return true;
                        // @@ERROR keeps the last error's number until another error or a reset,
                        // while SQL Server sets it back to 0 after every statement that succeeds.
                        case "@@ERROR": v = LastError; return true;
                    }
                    return false;
            }
            return false;
        }

        /// <summary>A condition on literals and variables (three-valued), or null when PostgreSQL must decide.</summary>
        bool? Local(BooleanExpression b)
        {
            switch (b)
            {
                case BooleanParenthesisExpression p: return Local(p.Expression);
                case BooleanNotExpression n: return Known(n.Expression, out var x) ? (x == null ? null : !x) : null;
                case BooleanBinaryExpression bb:
                    if (!Known(bb.FirstExpression, out var l) || !Known(bb.SecondExpression, out var r)) return null;
                    return bb.BinaryExpressionType == BooleanBinaryExpressionType.And ? (l == false || r == false ? false : l == null || r == null ? null : true)
                        : (l == true || r == true ? true : l == null || r == null ? null : false);
                case BooleanIsNullExpression n when Local(n.Expression, out var v): return (v is DBNull) != n.IsNot;
                case BooleanComparisonExpression c when Local(c.FirstExpression, out var a) && Local(c.SecondExpression, out var d):
                    if (a is DBNull || d is DBNull) return false;
                    int? k = Compare(a, d);
                    if (k == null) return null;
                    return c.ComparisonType switch
                    {
                        BooleanComparisonType.Equals => k == 0, BooleanComparisonType.GreaterThan => k > 0, BooleanComparisonType.LessThan => k < 0,
                        BooleanComparisonType.GreaterThanOrEqualTo or BooleanComparisonType.NotLessThan => k >= 0,
                        BooleanComparisonType.LessThanOrEqualTo or BooleanComparisonType.NotGreaterThan => k <= 0,
                        BooleanComparisonType.NotEqualToBrackets or BooleanComparisonType.NotEqualToExclamation => k != 0,
                        _ => null,
                    };
            }
            return null;
        }

        // "Known" = decidable locally; a NULL comparison counts as unknown (false in IF, still false under NOT).
        bool Known(BooleanExpression b, out bool? value)
        {
            if (b is BooleanComparisonExpression c && Local(c.FirstExpression, out var a) && Local(c.SecondExpression, out var d) && (a is DBNull || d is DBNull))
            { value = null; return true; }
            value = Local(b);
            return value != null;
        }

        static int? Compare(object a, object b)
        {
            static bool IsNum(object o) => o is int || o is long || o is short || o is byte || o is decimal || o is double || o is float || o is bool;
            if (IsNum(a) && IsNum(b) || IsNum(a) && b is string || a is string && IsNum(b))
            {
                try { return ((decimal)Types.To(a, Types.Col(SqlType.Decimal, -1, 38, 30))).CompareTo((decimal)Types.To(b, Types.Col(SqlType.Decimal, -1, 38, 30))); }
                catch (SqlError) { return null; }
            }
            if (a is string sa && b is string sb) return string.Compare(sa.TrimEnd(), sb.TrimEnd(), StringComparison.OrdinalIgnoreCase);
            // Unequal uniqueidentifiers always compare as greater, so a locally decided < is false
            // and > true for any unequal pair, whereas SQL Server orders them.
            if (a is Guid || b is Guid) try { return ((Guid)Types.To(a, Types.Col(SqlType.UniqueIdentifier))).CompareTo((Guid)Types.To(b, Types.Col(SqlType.UniqueIdentifier))) == 0 ? 0 : 1; } catch (SqlError) { return null; }
            if (a is DateTime da && b is DateTime db) return da.CompareTo(db);
            return null;
        }

        // ---------- PostgreSQL ----------

        internal void Raw(string sql)
        {
            using var cmd = new NpgsqlCommand(sql, C);
            cmd.ExecuteNonQuery();
        }

        /// <summary>Runs one statement; inside a transaction under a savepoint, so that a failing statement
        /// leaves the transaction open as in SQL Server.</summary>
        PgResult Pg(string sql, List<NpgsqlParameter> args, bool retry = false)
        {
            bool sp = tran > 0;
            using var b = new NpgsqlBatch(C);
            if (sp) b.BatchCommands.Add(new NpgsqlBatchCommand("SAVEPOINT s"));
            var cmd = new NpgsqlBatchCommand(sql);
            // A string parameter the statement never uses (an inline function's unused argument) is sent as
            // text: PostgreSQL cannot type an unused parameter of unknown type.
            for (int i = 0; i < args.Count; i++)
                if (args[i].NpgsqlDbType == NpgsqlDbType.Unknown && !Regex.IsMatch(sql, @"\$" + (i + 1) + @"(?!\d)"))
                    args[i] = new NpgsqlParameter { Value = args[i].Value, NpgsqlDbType = NpgsqlDbType.Text };
            foreach (var a in args) cmd.Parameters.Add(a);
            b.BatchCommands.Add(cmd);
            if (sp) b.BatchCommands.Add(new NpgsqlBatchCommand("RELEASE SAVEPOINT s"));
            var r = new PgResult();
            try
            {
                using (var rd = b.ExecuteReader())
                    do
                    {
                        if (rd.FieldCount == 0 || r.Fields != null) continue;
                        r.Fields = Fields(rd);
                        while (rd.Read())
                        {
                            var row = new object[rd.FieldCount];
                            rd.GetValues(row);
                            r.Rows.Add(row);
                        }
                    } while (rd.NextResult());
                r.Affected = cmd.RecordsAffected;
                return r;
            }
            catch (PostgresException e)
            {
                if (sp) Raw("ROLLBACK TO SAVEPOINT s; RELEASE SAVEPOINT s");
                if (retry && e.SqlState is "42P08" or "42P18" or "42883" or "42804") throw new SqlError(-1, e.MessageText);
                throw Map(e, sql);
            }
        }

        static readonly FieldInfo RowDescription = typeof(NpgsqlDataReader).GetField("RowDescription", BindingFlags.NonPublic | BindingFlags.Instance);
        static PropertyInfo item, tableOid, attNum;

        /// <summary>Result fields with the table and column each comes from (PostgreSQL's RowDescription, which Npgsql keeps internal).</summary>
        static List<Fld> Fields(NpgsqlDataReader rd)
        {
            var list = new List<Fld>();
            object desc = null;
            try
            {
                desc = RowDescription?.GetValue(rd);
                item ??= desc?.GetType().GetProperty("Item", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            }
            catch (Exception) { desc = null; }
            for (int i = 0; i < rd.FieldCount; i++)
            {
                var f = new Fld { Name = rd.GetName(i), Type = rd.GetDataTypeName(i) };
                if (desc != null && item != null)
                {
                    var fd = item.GetValue(desc, new object[] { i });
                    tableOid ??= fd.GetType().GetProperty("TableOID", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                    attNum ??= fd.GetType().GetProperty("ColumnAttributeNumber", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                    f.Table = (uint)tableOid.GetValue(fd);
                    f.Att = (short)attNum.GetValue(fd);
                }
                list.Add(f);
            }
            return list;
        }

        /// <summary>The declared column behind each field that comes straight from a table or view.</summary>
        Column[] Origins(List<Fld> fs)
        {
            static long Key(Fld f) => (long)f.Table << 16 | (ushort)f.Att;
            var missing = fs.Where(f => f.Table != 0 && !Db.Attrs.ContainsKey(Key(f)) && !tempAttrs.ContainsKey(Key(f))).Select(f => (long)f.Table).Distinct().ToArray();
            if (missing.Length > 0)
            {
                using var cmd = new NpgsqlCommand("SELECT c.oid::bigint, a.attnum, c.relname, a.attname, c.relpersistence = 't' FROM pg_class c JOIN pg_attribute a ON a.attrelid = c.oid WHERE c.oid::bigint = ANY($1) AND a.attnum > 0", C);
                cmd.Parameters.Add(new NpgsqlParameter { Value = missing, NpgsqlDbType = NpgsqlDbType.Array | NpgsqlDbType.Bigint });
                using var rd = cmd.ExecuteReader();
                while (rd.Read())
                {
                    long k = rd.GetInt64(0) << 16 | (ushort)rd.GetInt16(1);
                    if (rd.GetBoolean(4)) tempAttrs[k] = (rd.GetString(2), rd.GetString(3));
                    else Db.Attrs[k] = (rd.GetString(2), rd.GetString(3));
                }
            }
            return fs.Select(f =>
            {
                if (f.Table == 0) return null;
                bool isTemp = tempAttrs.TryGetValue(Key(f), out var a);
                if (!isTemp && !Db.Attrs.TryGetValue(Key(f), out a)) return null;
                var ti = isTemp ? temp.GetValueOrDefault(a.rel) : Db.Tables.GetValueOrDefault(a.rel);
                return ti?.Col(a.att);
            }).ToArray();
        }

        /// <summary>A result set with SQL Server's column names and types: declared types from db/ where the
        /// column comes from a table, else from the query's form, the column's name, or PostgreSQL's type.</summary>
        ResultSet Result(PgResult r, List<OutItem> outs, bool shapeOnly = false)
        {
            var rs = new ResultSet();
            int n = r.Fields.Count;
            int first = outs?.FindIndex(o => o.Star) ?? -1, last = outs?.FindLastIndex(o => o.Star) ?? -1;
            OutItem At(int i) => outs == null ? null : first < 0 ? (i < outs.Count ? outs[i] : null)
                : i < first ? outs[i] : n - i <= outs.Count - 1 - last ? outs[outs.Count - (n - i)] : null;
            var origins = Origins(r.Fields);
            for (int i = 0; i < n; i++)
            {
                var f = r.Fields[i];
                var item = At(i);
                var pg = Types.FromPg(f.Type);
                bool Fits(Column c) => c != null && Types.Cat(c.Type) == Types.Cat(pg.Type);
                Column c = Fits(origins[i]) ? origins[i] : null;
                // A bit, tinyint or smallint hint does not hold what PostgreSQL computed as a wider integer (a UNION with int, say).
                bool widened = pg.Type is SqlType.Int or SqlType.BigInt && item?.Hint?.Type is SqlType.Bit or SqlType.TinyInt or SqlType.SmallInt;
                if (c == null && Fits(item?.Hint) && !widened) c = item.Hint;
                if (c == null && item != null && !item.Star && pg.Type == SqlType.BigInt) c = Types.Col(SqlType.Int);   // SUM(int)
                if (c == null && item == null && Db.ColByName.TryGetValue(f.Name, out var byName) && Fits(byName)) c = byName;
                c ??= pg;
                string name = item != null ? item.Name : c.Name != null && Eq(c.Name, f.Name) ? c.Name : f.Name;
                rs.Columns.Add(Types.Named(c, name));
            }
            // A length guessed from a same-named column elsewhere (a derived table's alias) never cuts a value
            // PostgreSQL returned: such a column takes max length (casts are cut in PostgreSQL already).
            foreach (var c in rs.Columns.Where(c => c.Length > 0 && Types.IsString(c.Type)))
            {
                int i = rs.Columns.IndexOf(c);
                if (r.Rows.Any(row => row[i] is string sv && sv.Length > c.Length)) c.Length = -1;
            }
            foreach (var row in r.Rows)
                rs.Rows.Add(row.Select((v, i) => Types.To(v, rs.Columns[i])).ToArray());
            foreach (var c in rs.Columns.Where(c => c.Type == SqlType.Decimal && c.Scale == 255 && !shapeOnly))
            {
                int i = rs.Columns.IndexOf(c);
                c.Precision = 38;
                // An unsized decimal column reports precision 38 and the largest scale among the
                // returned values, so rows 1.5 and 2.25 give scale 2 and no rows give 0; the same
                // query can thus describe different scales for different data, whereas SQL
                // Server's scale follows the expression's type alone.
                c.Scale = (byte)rs.Rows.Select(row => row[i] is decimal d ? (decimal.GetBits(d)[3] >> 16) & 0xFF : 0).DefaultIfEmpty(0).Max();
            }
            return rs;
        }

        /// <summary>A PostgreSQL error as the SQL Server error a client expects.</summary>
        SqlError Map(PostgresException e, string sql)
        {
            string Spell(string t) => t == null ? "" : Info(t)?.Name ?? t;
            string table = Spell(e.TableName), cons = e.ConstraintName;
            string declared = cons != null && Db.Constraints.TryGetValue(cons, out var d) ? d : cons;
            switch (e.SqlState)
            {
                case "23505":
                    {
                        string vals = Regex.Match(e.Detail ?? "", @"\)=\((.*)\) already exists").Groups[1].Value;
                        bool pk = cons != null && (cons.EndsWith("_pkey") || Db.Tables.Values.Any(t => Eq(t.Pk, cons)));
                        // A key whose PostgreSQL name ends in _pkey is reported as PK_ plus the
                        // table name, such as PK_Orders, whereas SQL Server reports the key's own
                        // name, a generated one with a hex suffix when none was declared.
                        if (pk && cons.EndsWith("_pkey")) declared = "PK_" + table;
                        if (pk || cons?.EndsWith("_key") == true)
                            return new SqlError(2627, $"Violation of {(pk ? "PRIMARY KEY" : "UNIQUE KEY")} constraint '{declared}'. Cannot insert duplicate key in object 'dbo.{table}'. The duplicate key value is ({vals}).", 14);
                        return new SqlError(2601, $"Cannot insert duplicate key row in object 'dbo.{table}' with unique index '{declared}'. The duplicate key value is ({vals}).", 14);
                    }
                case "23503":
                    {
                        bool refd = e.MessageText.StartsWith("update or delete");
                        var m = Regex.Match(e.Detail ?? "", "Key \\((.*?)\\)=.*table \"(.*?)\"");
                        return new SqlError(547, $"The {verb} statement conflicted with the {(refd ? "REFERENCE" : "FOREIGN KEY")} constraint \"{declared}\". "
                            + $"The conflict occurred in database \"{Database}\", table \"dbo.{Spell(m.Groups[2].Value)}\", column '{Info(m.Groups[2].Value)?.Col(m.Groups[1].Value)?.Name ?? m.Groups[1].Value}'.");
                    }
                case "23502":
                    return new SqlError(515, $"Cannot insert the value NULL into column '{Info(e.TableName ?? "")?.Col(e.ColumnName)?.Name ?? e.ColumnName}', table '{Database}.dbo.{table}'; column does not allow nulls. {verb} fails.");
                case "23514" when cons?.StartsWith("tsql_len_") == true: return new SqlError(8152, "String or binary data would be truncated.");
                case "23514":
                    return new SqlError(547, $"The {verb} statement conflicted with the CHECK constraint \"{declared}\". The conflict occurred in database \"{Database}\", table \"dbo.{table}\".");
                case "22012": return new SqlError(8134, "Divide by zero error encountered.");
                case "22P02": case "22007": case "22008":
                    {
                        var m = Regex.Match(e.MessageText, "type (\\w+( \\w+)*): \"(.*)\"");
                        string type = m.Groups[1].Value;
                        if (type == "uuid") return new SqlError(8169, "Conversion failed when converting from a character string to uniqueidentifier.");
                        if (type.StartsWith("timestamp") || type.StartsWith("date") || type.StartsWith("time") || e.SqlState != "22P02")
                            return new SqlError(241, "Conversion failed when converting date and/or time from character string.");
                        // This message and the one below always name nvarchar, also for a varchar
                        // source, where SQL Server names the actual source type.
                        if (type == "numeric") return new SqlError(8114, "Error converting data type nvarchar to numeric.");
                        return new SqlError(245, $"Conversion failed when converting the nvarchar value '{m.Groups[3].Value}' to data type {(type == "integer" ? "int" : type)}.");
                    }
                case "22001": return new SqlError(8152, "String or binary data would be truncated.");
                // The overflow message always names int, while SQL Server names the types
                // involved, such as numeric or bigint.
                case "22003": return new SqlError(8115, "Arithmetic overflow error converting expression to data type int.");
                case "21000": return new SqlError(512, "Subquery returned more than 1 value. This is not permitted when the subquery follows =, !=, <, <= , >, >= or when the subquery is used as an expression.");
                case "42883" when e.MessageText.StartsWith("function "):
                    return new SqlError(208, $"Invalid object name '{Regex.Match(e.MessageText, "function (\\w+)").Groups[1].Value}'.");
                case "42P01": return new SqlError(208, $"Invalid object name '{Regex.Match(e.MessageText, "\"(.*?)\"").Groups[1].Value}'.");
                case "42703": return new SqlError(207, $"Invalid column name '{Regex.Match(e.MessageText, "column (\\S+\\.)?\"?([^\" ]*)\"? ").Groups[2].Value}'.");
                case "42701": return new SqlError(2705, $"Column names in each table must be unique. Column name '{Regex.Match(e.MessageText, "\"(.*?)\"").Groups[1].Value}' in table '{table}' is specified more than once.");
                case "42P07": return new SqlError(2714, $"There is already an object named '{Regex.Match(e.MessageText, "\"(.*?)\"").Groups[1].Value}' in the database.");
                case "40P01": return new SqlError(1205, "Transaction was deadlocked on lock resources with another process and has been chosen as the deadlock victim. Rerun the transaction.", 13);
            }
            Console.Error.WriteLine($"[engine] {e.SqlState} {e.MessageText}\n  in: {sql}");
            // PostgreSQL errors with no case above reach the client as 50000 with PostgreSQL's own
            // text, where SQL Server would raise its own number and message.
            return new SqlError(50000, e.MessageText);
        }
    }
}
