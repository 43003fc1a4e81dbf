/*
 * Gives each test its own SQLite file, named with a fresh GUID under the temp folder. Context()
 * opens a context on that file, and Dispose removes the file.
 */
using System;
using System.Data.SQLite;
using System.IO;
using FendeVel.Database;

namespace FendeVel.Tests.Database
{
    /// <summary>Временный файл SQLite; контекст на нём проходит миграции при первом использовании</summary>
    internal sealed class TempDatabase : IDisposable
    {
        public string ConnectionString { get; } =
            "Data Source=" + Path.Combine(Path.GetTempPath(), "fendevel-" + Guid.NewGuid().ToString("N") + ".db");

        public FendeVelContext Context() => new FendeVelContext(new SQLiteConnection(ConnectionString), true);

        public void Dispose()
        {
            // Pooled connections are cleared first, so that no pooled connection still holds the
            // file open when it is deleted.
            SQLiteConnection.ClearAllPools();
            File.Delete(new SQLiteConnectionStringBuilder(ConnectionString).DataSource);
        }
    }
}
