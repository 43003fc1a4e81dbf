namespace FendeVel.Database.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Diagnostics;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class AddDescriptions : DbMigration, IMigrationMetadata
    {
        public override void Up() {
            Trace.TraceInformation("Миграция БД: {0}", nameof(AddDescriptions));

            AddColumn("dbo.Airlines", "Description", c => c.String());
            AddColumn("dbo.Airplanes", "Description", c => c.String());
            AddColumn("dbo.AirplaneTypes", "Description", c => c.String());
            AddColumn("dbo.Engines", "Description", c => c.String());
            AddColumn("dbo.Squadrons", "Description", c => c.String());
            AddColumn("dbo.Pilots", "Description", c => c.String());
            AddColumn("dbo.Airports", "Description", c => c.String());
            AddColumn("dbo.Runways", "Description", c => c.String());
            AddColumn("dbo.EngineFlights", "Description", c => c.String());
            AddColumn("dbo.Flights", "Description", c => c.String());
            AddColumn("dbo.Events", "Description", c => c.String());
        }

        public override void Down() {
            DropColumn("dbo.Events", "Description");
            DropColumn("dbo.Flights", "Description");
            DropColumn("dbo.EngineFlights", "Description");
            DropColumn("dbo.Runways", "Description");
            DropColumn("dbo.Airports", "Description");
            DropColumn("dbo.Pilots", "Description");
            DropColumn("dbo.Squadrons", "Description");
            DropColumn("dbo.Engines", "Description");
            DropColumn("dbo.AirplaneTypes", "Description");
            DropColumn("dbo.Airplanes", "Description");
            DropColumn("dbo.Airlines", "Description");
        }

        #region Заготовка миграций

        /// <summary>
        /// Идентификатор миграции
        /// </summary>
        string IMigrationMetadata.Id => "201811181833549_AddDescriptions";

        /// <summary>
        /// Исходная модель БД
        /// </summary>
        string IMigrationMetadata.Source => null;

        /// <summary>
        /// Целевая модель БД
        /// </summary>
        string IMigrationMetadata.Target => Resources.GetString("Target");

        /// <summary>
        /// Модель БД
        /// </summary>
        private readonly global::System.Resources.ResourceManager Resources = new global::System.Resources.ResourceManager(typeof(AddDescriptions));

        #endregion Заготовка миграций
    }
}
