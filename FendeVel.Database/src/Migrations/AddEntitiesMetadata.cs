namespace FendeVel.Database.Migrations {
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class AddEntitiesMetadata : DbMigration, IMigrationMetadata {
        public override void Up() {
            System.Diagnostics.Trace.TraceInformation("Миграция БД: {0}", "AddEntitiesMetadata");
            
            AddColumn("dbo.Airlines", "MetaData", c => c.String());
            AddColumn("dbo.Airplanes", "MetaData", c => c.String());
            AddColumn("dbo.AirplaneTypes", "MetaData", c => c.String());
            AddColumn("dbo.Engines", "MetaData", c => c.String());
            AddColumn("dbo.Squadrons", "MetaData", c => c.String());
            AddColumn("dbo.Pilots", "MetaData", c => c.String());
            AddColumn("dbo.Airports", "MetaData", c => c.String());
            AddColumn("dbo.Runways", "MetaData", c => c.String());
            AddColumn("dbo.ApplicationFunctionalities", "MetaData", c => c.String());
            AddColumn("dbo.ApplicationFunctionalityRoleAccesses", "MetaData", c => c.String());
            AddColumn("dbo.ApplicationFunctionalityUserAccesses", "MetaData", c => c.String());
            AddColumn("dbo.EngineFlights", "MetaData", c => c.String());
            AddColumn("dbo.Flights", "MetaData", c => c.String());
            AddColumn("dbo.Events", "MetaData", c => c.String());
        }
        
        public override void Down() {
            DropColumn("dbo.Events", "MetaData");
            DropColumn("dbo.Flights", "MetaData");
            DropColumn("dbo.EngineFlights", "MetaData");
            DropColumn("dbo.ApplicationFunctionalityUserAccesses", "MetaData");
            DropColumn("dbo.ApplicationFunctionalityRoleAccesses", "MetaData");
            DropColumn("dbo.ApplicationFunctionalities", "MetaData");
            DropColumn("dbo.Runways", "MetaData");
            DropColumn("dbo.Airports", "MetaData");
            DropColumn("dbo.Pilots", "MetaData");
            DropColumn("dbo.Squadrons", "MetaData");
            DropColumn("dbo.Engines", "MetaData");
            DropColumn("dbo.AirplaneTypes", "MetaData");
            DropColumn("dbo.Airplanes", "MetaData");
            DropColumn("dbo.Airlines", "MetaData");
        }
        
        string IMigrationMetadata.Id {
            get { return "201901151757203_AddEntitiesMetadata"; }
        }
        
        string IMigrationMetadata.Source {
            get { return null; }
        }
        
        string IMigrationMetadata.Target {
            get { return Resources.GetString("Target"); }
        }

        private readonly ResourceManager Resources = new ResourceManager(typeof(AddEntitiesMetadata));
    }
}
