using System;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;
using System.Data.SQLite.EF6;
using System.IO;

namespace FendeVel.Database
{
    /// <summary>
    /// Настройка EF6 для SQLite без app.config: фабрики и службы поставщика System.Data.SQLite(.EF6),
    /// определение фабрики по соединению (сборка netstandard не отдаёт её сама) и фабрика соединений по умолчанию:
    /// строка вида "Data Source=..." - соединение SQLite, иное имя - файл "имя.sqlite" в каталоге программы.
    /// Именованные строки подключения из app.config по-прежнему имеют приоритет.
    /// </summary>
    public class FendeVelDbConfiguration : DbConfiguration
    {
        public const string SQLiteProvider = "System.Data.SQLite";
        public const string SQLiteEF6Provider = "System.Data.SQLite.EF6";

        public FendeVelDbConfiguration()
        {
            var services = (DbProviderServices)((IServiceProvider)SQLiteProviderFactory.Instance).GetService(typeof(DbProviderServices));
            SetProviderFactory(SQLiteProvider, SQLiteFactory.Instance);
            SetProviderFactory(SQLiteEF6Provider, SQLiteProviderFactory.Instance);
            SetProviderServices(SQLiteProvider, services);
            SetProviderServices(SQLiteEF6Provider, services);
            SetProviderFactoryResolver(new SQLiteProviderFactoryResolver());
            SetDefaultConnectionFactory(new SQLiteConnectionFactory());
            SetManifestTokenResolver(new SQLiteManifestTokenResolver());
        }

        /// <summary>
        /// Поставщик SQLite отдаёт строкой манифеста всю строку подключения (с путём к файлу), и снимок модели
        /// зависел бы от файла базы; здесь в неё входят лишь настройки даты и времени
        /// </summary>
        private sealed class SQLiteManifestTokenResolver : IManifestTokenResolver
        {
            private readonly IManifestTokenResolver _Default = new DefaultManifestTokenResolver();

            public string ResolveManifestToken(DbConnection connection)
            {
                if (!(connection is SQLiteConnection)) return _Default.ResolveManifestToken(connection);
                var source = new SQLiteConnectionStringBuilder(connection.ConnectionString);
                var token = new SQLiteConnectionStringBuilder { DateTimeFormat = SQLiteDateFormats.ISO8601 };
                foreach (var key in new[] { "DateTimeFormat", "DateTimeKind", "DateTimeFormatString" })
                    if (source.TryGetValue(key, out var value)) token[key] = value;
                return token.ConnectionString;
            }
        }

        /// <summary>Фабрика поставщика по соединению</summary>
        private sealed class SQLiteProviderFactoryResolver : IDbProviderFactoryResolver
        {
            public DbProviderFactory ResolveProviderFactory(DbConnection connection) =>
                connection is SQLiteConnection ? SQLiteFactory.Instance : DbProviderFactories.GetFactory(connection);
        }

        /// <summary>Соединения SQLite по строке подключения или по имени базы</summary>
        private sealed class SQLiteConnectionFactory : IDbConnectionFactory
        {
            public DbConnection CreateConnection(string nameOrConnectionString) =>
                new SQLiteConnection(nameOrConnectionString.Contains("=")
                    ? nameOrConnectionString
                    : new SQLiteConnectionStringBuilder
                    {
                        DataSource = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, nameOrConnectionString + ".sqlite")
                    }.ConnectionString);
        }
    }
}
