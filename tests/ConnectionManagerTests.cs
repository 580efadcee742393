/*
 * Tests how DAL calls get and use connections. A caller's connection and transaction carry several
 * inserts and a read, and a rollback undoes them all. A DatabaseName argument sends a call to a
 * separate database. A failing procedure call reaches the test as SqlException.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using Xunit;

namespace CaldaNia.Tests
{
    /// <summary>How DpaConnectionManager hands connections to every job.</summary>
    [Collection("db")]
    public class ConnectionManagerTests
    {
        [Fact]
        public void A_transaction_keeps_its_connection_open_and_rolls_back()
        {
            // The Guid suffix keeps rows from other tests or earlier runs from matching the name.
            string name = "Tx bank " + Guid.NewGuid().ToString("N");
            using (SqlConnection connection = DpaConnectionManager.GetConnection())
            {
                SqlTransaction transaction = connection.BeginTransaction();
                BankDAL.Insert(name, null, null, connection, transaction);
                Assert.Equal(System.Data.ConnectionState.Open, connection.State);
                BankDAL.Insert(name, null, null, connection, transaction);
                // A list read inside the transaction leaves the connection free for the next command.
                Assert.Equal(2, BankDAL.SelectAll(connection, transaction).Count(b => b.BankName == name));
                BankDAL.Insert(name, null, null, connection, transaction);
                // The rollback undoes all three inserts, so the check after the using block finds
                // none of them.
                transaction.Rollback();
            }
            Assert.DoesNotContain(BankDAL.SelectAll(), b => b.BankName == name);
        }

        [Fact]
        public void DatabaseName_picks_another_database()
        {
            string name = "Branch bank " + Guid.NewGuid().ToString("N");
            // The row is written only to the "Branch" database, so the default database must not
            // list it.
            BankDAL.Insert(name, null, null, DatabaseName: "Branch");
            Assert.Contains(BankDAL.SelectAll(DatabaseName: "Branch"), b => b.BankName == name);
            Assert.DoesNotContain(BankDAL.SelectAll(), b => b.BankName == name);
        }

        [Fact]
        public void A_failing_statement_reaches_the_caller_as_SqlException()
        {
            // A null name is sent without a value, so the procedure reports the missing parameter.
            SqlException error = Assert.Throws<SqlException>(() => LanguageDAL.Insert(null, "rtl"));
            // Only the parameter name is checked, not the rest of the message.
            Assert.Contains("@LanguageName", error.Message);
        }
    }
}
