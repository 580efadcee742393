using System;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Text.Json;
using SqlServerStandIn;
using SqlServerStandIn.Engine;
using Xunit;

namespace CaldaNia.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in on the port that App.config's SQLCOM names, over a fresh
    /// database loaded from db/, so the DAL runs as in a program: SQLCOM -> DpaConnectionManager ->
    /// stand-in -> PostgreSQL.
    /// </summary>
    public sealed class StandInFixture : IDisposable
    {
        private readonly IDisposable server;

        public StandInFixture()
        {
            Settings settings = JsonSerializer.Deserialize<Settings>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "settings.json")));
            string source = new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["SQLCOM"].ConnectionString).DataSource;
            settings.Port = int.Parse(source.Substring(source.IndexOf(',') + 1));
            settings.Scripts = Path.Combine(AppContext.BaseDirectory, "db");
            server = StandIn.Start(settings, new PgEngine(settings));
        }

        /// <summary>
        /// Test data that no DAL method writes, or a check that no DAL method reads, sent through
        /// the stand-in as parameterized SQL; returns the first value of the first row.
        /// </summary>
        public static object Execute(string sql, params (string Name, object Value)[] parameters)
        {
            using (SqlConnection connection = DpaConnectionManager.GetConnection())
            using (SqlCommand command = new SqlCommand(sql, connection))
            {
                foreach ((string name, object value) in parameters)
                    command.Parameters.AddWithValue(name, value);
                return command.ExecuteScalar();
            }
        }

        /// <summary>The prefix and eight characters that no other call gives.</summary>
        public static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>The connection string of another catalog on the stand-in, as a program names it.</summary>
        public static string Catalog(string database)
        {
            return new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["SQLCOM"].ConnectionString) { InitialCatalog = database }.ConnectionString;
        }

        /// <summary>A user who may see every detail group.</summary>
        public static Guid NewAdmin()
        {
            Guid user = Guid.NewGuid();
            Execute("INSERT INTO TUA_User (GuCode, uName, isAdmin) VALUES (@G, @N, 1)", ("@G", user), ("@N", "admin " + user.ToString("N").Substring(0, 6)));
            return user;
        }

        public void Dispose()
        {
            server.Dispose();
        }
    }

    [CollectionDefinition("db")]
    public sealed class DbCollection : ICollectionFixture<StandInFixture>
    {
    }
}
