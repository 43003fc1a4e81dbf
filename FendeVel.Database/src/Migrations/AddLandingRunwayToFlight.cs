namespace FendeVel.Database.Migrations {
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class AddLandingRunwayToFlight : DbMigration, IMigrationMetadata {
        public override void Up() {
            System.Diagnostics.Trace.TraceInformation("Миграция БД: {0}", "AddLandingRunwayToFlight");
            
            AddColumn("dbo.Flights", "LandingRunway_RunwayId", c => c.Int());
            CreateIndex("dbo.Flights", "LandingRunway_RunwayId");
            AddForeignKey("dbo.Flights", "LandingRunway_RunwayId", "dbo.Runways", "RunwayId");
        }
        
        public override void Down() {
            DropForeignKey("dbo.Flights", "LandingRunway_RunwayId", "dbo.Runways");
            DropIndex("dbo.Flights", new[] { "LandingRunway_RunwayId" });
            DropColumn("dbo.Flights", "LandingRunway_RunwayId");
        }
        
        string IMigrationMetadata.Id {
            get { return "201901151809478_AddLandingRunwayToFlight"; }
        }
        
        string IMigrationMetadata.Source {
            get { return null; }
        }
        
        string IMigrationMetadata.Target {
            get { return Resources.GetString("Target"); }
        }

        private readonly ResourceManager Resources = new ResourceManager(typeof(AddLandingRunwayToFlight));
    }
}
