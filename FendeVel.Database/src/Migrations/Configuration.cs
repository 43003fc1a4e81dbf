using System.Data.Entity.Migrations;
using FendeVel.Database.Identity;
using FendeVel.Database.Migrations.Generation;

namespace FendeVel.Database.Migrations
{
    /// <summary>Настройка миграций БД: явные миграции этой папки, генератор SQL для SQLite, начальные данные</summary>
    public sealed class Configuration : DbMigrationsConfiguration<FendeVelContext>
    {
        public Configuration()
        {
            AutomaticMigrationsEnabled = false;
            var sqlite_generator = new SQLiteMigrationSqlGenerator();
            SetSqlGenerator(FendeVelDbConfiguration.SQLiteProvider, sqlite_generator);
            SetSqlGenerator(FendeVelDbConfiguration.SQLiteEF6Provider, sqlite_generator);
        }

        /// <summary>Права доступа и роли (функциональность "полный доступ" должна существовать до ролей)</summary>
        protected override void Seed(FendeVelContext context)
        {
            ApplicationFunctionality.SeedData(context);
            Role.SeedData(context);
        }
    }
}
