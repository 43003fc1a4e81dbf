namespace FendeVel.Database.Migrations {
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class AddProcessingUserToEvenAndFlight : DbMigration, IMigrationMetadata {
        public override void Up() {
            System.Diagnostics.Trace.TraceInformation("Миграция БД: {0}", "AddProcessingUserToEvenAndFlight");
            
            AddColumn("dbo.Flights", "ProcessTime", c => c.DateTime());
            AddColumn("dbo.Flights", "ProcessingUser_UserId", c => c.Int());
            AddColumn("dbo.Events", "ProcessTime", c => c.DateTime());
            AddColumn("dbo.Events", "ProcessingUser_UserId", c => c.Int());
            CreateIndex("dbo.Flights", "ProcessingUser_UserId");
            CreateIndex("dbo.Events", "ProcessingUser_UserId");
            AddForeignKey("dbo.Events", "ProcessingUser_UserId", "dbo.Users", "UserId");
            AddForeignKey("dbo.Flights", "ProcessingUser_UserId", "dbo.Users", "UserId");
        }
        
        public override void Down() {
            DropForeignKey("dbo.Flights", "ProcessingUser_UserId", "dbo.Users");
            DropForeignKey("dbo.Events", "ProcessingUser_UserId", "dbo.Users");
            DropIndex("dbo.Events", new[] { "ProcessingUser_UserId" });
            DropIndex("dbo.Flights", new[] { "ProcessingUser_UserId" });
            DropColumn("dbo.Events", "ProcessingUser_UserId");
            DropColumn("dbo.Events", "ProcessTime");
            DropColumn("dbo.Flights", "ProcessingUser_UserId");
            DropColumn("dbo.Flights", "ProcessTime");
        }
        
        string IMigrationMetadata.Id {
            get { return "201901160616586_AddProcessingUserToEvenAndFlight"; }
        }
        
        string IMigrationMetadata.Source {
            get { return null; }
        }
        
        string IMigrationMetadata.Target {
            get { return Resources.GetString("Target"); }
        }

        private readonly ResourceManager Resources = new ResourceManager(typeof(AddProcessingUserToEvenAndFlight));
    }
}
