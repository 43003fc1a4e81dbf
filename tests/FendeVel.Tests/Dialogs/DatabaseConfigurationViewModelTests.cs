/*
 * Tests the database connection dialog's view model. Each configured connection string becomes a
 * provider-specific info object, and the named entry is selected. New entries are created by
 * provider name. The connection test command is run against a new SQLite file, a file in a missing
 * folder and a MySQL-protocol server. TestAsync polls each run until its state leaves InProgress.
 */
using System;
using System.Configuration;
using System.IO;
using System.Threading.Tasks;
using FendeVel.Database.Dialogs;
using Xunit;

namespace FendeVel.Tests.Dialogs
{
    public class DatabaseConfigurationViewModelTests
    {
        [Fact]
        public void ViewModel_TypesEachProvider_SelectsDefault_RefusesUnknownProvider()
        {
            // The second argument names the entry to select; "my" must resolve to the
            // MySqlConnectionInfo at index 1, the same instance that Assert.Same checks.
            var vm = new DatabaseConfigurationViewModel(new[]
            {
                new ConnectionStringSettings("sql", "Data Source=srv;Initial Catalog=db;Integrated Security=True", "System.Data.SqlClient"),
                new ConnectionStringSettings("my", "Server=srv;Database=db;User Id=u;Password=p", "MySql.Data.MySqlClient"),
                new ConnectionStringSettings("lite", "Data Source=flights.db", "System.Data.SQLite.EF6"),
            }, "my");

            Assert.Equal("srv", Assert.IsType<SqlServerConnectionInfo>(vm.ConnectionStrings[0]).Server);
            var my = Assert.IsType<MySqlConnectionInfo>(vm.ConnectionStrings[1]);
            Assert.Equal(("db", "u"), (my.DatabaseName, my.UserName));
            Assert.Equal("flights.db", Assert.IsType<SQLiteConnectionInfo>(vm.ConnectionStrings[2]).DataSource);
            Assert.Same(my, vm.SelectedConnectionString);

            // Creating by provider name appends a SQLite entry at index 3 with the default name
            // Connection. An unknown provider throws and appends nothing, so the count stays at 4.
            vm.CreateConnectionCommand.Execute("System.Data.SQLite.EF6");
            Assert.Equal("Connection", Assert.IsType<SQLiteConnectionInfo>(vm.ConnectionStrings[3]).Name);
            Assert.Throws<NotSupportedException>(() => vm.CreateConnectionCommand.Execute("Npgsql"));
            Assert.Equal(4, vm.ConnectionStrings.Count);
        }

        /// <summary>Runs the test command and waits for its end</summary>
        internal static async Task<ConnectionInfo> TestAsync(ConnectionInfo info)
        {
            info.TestConnectionCommand.Execute(null);
            // Polls every 100 ms for at most 300 rounds, about 30 s, then returns whatever state
            // was reached. A run still in progress after that makes the caller's assertions fail.
            for (var i = 0; i < 300 && info.TestState == ConnectionTestState.InProgress; i++)
                await Task.Delay(100);
            return info;
        }

        [Fact]
        public async Task TestConnection_SQLite_NewFileSucceeds_MissingFolderFailsWithMessage()
        {
            var dir = Path.Combine(Path.GetTempPath(), "fendevel-dialogs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                var ok = await TestAsync(new SQLiteConnectionInfo(new ConnectionStringSettings("a", "Data Source=" + Path.Combine(dir, "new.db"), "System.Data.SQLite.EF6")));
                // The exception message is passed as the assertion message, so a failure shows why
                // the connection was refused.
                Assert.True(ConnectionTestState.Success == ok.TestState, ok.ExceptionMessage);
                Assert.True(File.Exists(Path.Combine(dir, "new.db")));

                // The parent folder does not exist, so this test must end in Fail. Its exception
                // text must appear in ExceptionMessage, and the command must be executable again.
                var bad = await TestAsync(new SQLiteConnectionInfo(new ConnectionStringSettings("b", "Data Source=" + Path.Combine(dir, "missing", "new.db"), "System.Data.SQLite")));
                Assert.Equal(ConnectionTestState.Fail, bad.TestState);
                Assert.Contains(bad.LastConnectionTestException.Message, bad.ExceptionMessage);
                Assert.True(bad.TestConnectionCommand.IsCanExecute);
            }
            finally { Directory.Delete(dir, true); }
        }

        [Fact]
        public async Task TestConnection_MySql_ToMariaDb_SucceedsAndFailsOnWrongPassword()
        {
            // The server is the one .ci/run starts: host, port, user and password come from the environment.
            string Env(string name, string def) => Environment.GetEnvironmentVariable(name) is { Length: > 0 } v ? v : def;
            var settings = new ConnectionStringSettings("maria",
                $"Server={Env("FENDEVEL_MYSQL_HOST", "127.0.0.1")};Port={Env("FENDEVEL_MYSQL_PORT", "3306")};User Id={Env("FENDEVEL_MYSQL_USER", "fendevel")};SslMode=None",
                "MySql.Data.MySqlClient");
            var info = new MySqlConnectionInfo(settings) { Password = Env("FENDEVEL_MYSQL_PASSWORD", "fendevel") };

            Assert.Equal(ConnectionTestState.Success, (await TestAsync(info)).TestState);

            // The same info object is tested again with a changed password, so its state and
            // message must be replaced by the failed run's.
            info.Password += "-wrong";
            Assert.Equal(ConnectionTestState.Fail, (await TestAsync(info)).TestState);
            Assert.Contains("Access denied", info.ExceptionMessage);
        }
    }
}
