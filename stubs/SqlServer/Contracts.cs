// SQL Server stand-in: the types that the TDS front end (Tds/) and the T-SQL engine (Engine/)
// hand each other. Not part of the product.
using System;
using System.Collections.Generic;

namespace SqlServerStandIn
{
    /// <summary>The SQL Server types that reach the client.</summary>
    public enum SqlType
    {
        Bit, TinyInt, SmallInt, Int, BigInt, Decimal, Money, Float, Real,
        NVarChar, VarChar, NChar, Char, NText, Text,
        UniqueIdentifier, DateTime, SmallDateTime, Date, Time,
        VarBinary, Image, Variant
    }

    /// <summary>A column or parameter type. Length -1 means max.</summary>
    public sealed class Column
    {
        public string Name;
        public SqlType Type;
        public int Length = -1;
        public byte Precision = 18;
        public byte Scale;
    }

    /// <summary>A parameter of an RPC call or of sp_executesql; Name includes the leading @.</summary>
    public sealed class Parameter
    {
        public string Name;
        public Column Type;
        public object Value;      // a .NET value (int, byte, bool, decimal, string, Guid, DateTime, byte[]) or DBNull.Value
        public bool IsOutput;
    }

    public abstract class BatchResult { }

    /// <summary>One result set: COLMETADATA, ROWs, then DONE with the row count.</summary>
    public sealed class ResultSet : BatchResult
    {
        public List<Column> Columns = new List<Column>();
        public List<object[]> Rows = new List<object[]>();
    }

    /// <summary>A statement that returned no rows but touched Count rows (DONE with DONE_COUNT).</summary>
    public sealed class RowsAffected : BatchResult
    {
        public long Count;
    }

    /// <summary>An error; the TDS front sends an ERROR token and marks the DONE with DONE_ERROR.</summary>
    public sealed class ErrorResult : BatchResult
    {
        public int Number = 50000;
        public byte State = 1;
        public byte Class = 16;
        public string Message;
        public string Procedure = "";
        public int Line = 1;
    }

    /// <summary>A procedure's return value (RETURNSTATUS).</summary>
    public sealed class ReturnStatus : BatchResult
    {
        public int Value;
    }

    /// <summary>An output parameter's value after a procedure call (RETURNVALUE).</summary>
    public sealed class OutputValue : BatchResult
    {
        public string Name;
        public Column Type;
        public object Value;
    }

    /// <summary>One client connection's state in the engine: its database, #temp tables and transaction.</summary>
    public interface ISession : IDisposable
    {
        string Database { get; }

        /// <summary>A SQL batch, or the text of sp_executesql with its parameters.</summary>
        List<BatchResult> ExecuteBatch(string sql, IReadOnlyList<Parameter> parameters);

        /// <summary>An RPC call of a procedure by name (dbo. and [ ] may stand in the name).</summary>
        List<BatchResult> ExecuteProcedure(string name, IReadOnlyList<Parameter> parameters);

        void BeginTransaction();
        void CommitTransaction();
        void RollbackTransaction();
        bool InTransaction { get; }

        /// <summary>The reset-connection flag of a pooled connection: roll back, drop #temp tables.</summary>
        void Reset();
    }

    /// <summary>settings.json: the port to listen on, PostgreSQL's connection string, and the db/ folder.</summary>
    public sealed class Settings
    {
        public int Port { get; set; } = 14330;
        public string PostgreSql { get; set; }
        public string Scripts { get; set; }
    }

    public interface IEngine
    {
        /// <summary>Opens a session on the database of a login's Initial Catalog (empty: the default one).</summary>
        ISession Open(string database);
    }
}
