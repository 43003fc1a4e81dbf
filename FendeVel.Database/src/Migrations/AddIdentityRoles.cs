namespace FendeVel.Database.Migrations {
    using System;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Diagnostics;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class AddIdentityRoles : DbMigration, IMigrationMetadata {
        public override void Up() {
            Trace.TraceInformation("Миграция БД: {0}", nameof(AddIdentityRoles));
            
            CreateTable(
                "dbo.Roles",
                c => new {
                    RoleId = c.Int(nullable: false, identity: true),
                    Title = c.String(),
                })
                .PrimaryKey(t => t.RoleId);
            
            CreateTable(
                "dbo.LoginInfoes",
                c => new {
                    LoginInfoId = c.Int(nullable: false, identity: true),
                    LoginTime = c.DateTime(nullable: false),
                    User_UserId = c.Int(),
                })
                .PrimaryKey(t => t.LoginInfoId)
                .ForeignKey("dbo.Users", t => t.User_UserId)
                .Index(t => t.User_UserId);
            
            CreateTable(
                "dbo.UserRoles",
                c => new {
                    User_UserId = c.Int(nullable: false),
                    Role_RoleId = c.Int(nullable: false),
                })
                .PrimaryKey(t => new { t.User_UserId, t.Role_RoleId })
                .ForeignKey("dbo.Users", t => t.User_UserId, cascadeDelete: true)
                .ForeignKey("dbo.Roles", t => t.Role_RoleId, cascadeDelete: true)
                .Index(t => t.User_UserId)
                .Index(t => t.Role_RoleId);
            
            AddColumn("dbo.Users", "AccessPermissions", c => c.Long(nullable: false, defaultValue: 0L));
        }

        public override void Down() {
            DropForeignKey("dbo.UserRoles", "Role_RoleId", "dbo.Roles");
            DropForeignKey("dbo.UserRoles", "User_UserId", "dbo.Users");
            DropForeignKey("dbo.LoginInfoes", "User_UserId", "dbo.Users");
            DropIndex("dbo.UserRoles", new[] { "Role_RoleId" });
            DropIndex("dbo.UserRoles", new[] { "User_UserId" });
            DropIndex("dbo.LoginInfoes", new[] { "User_UserId" });
            DropColumn("dbo.Users", "AccessPermissions");
            DropTable("dbo.UserRoles");
            DropTable("dbo.LoginInfoes");
            DropTable("dbo.Roles");
        }

        #region Заготовка миграций

        /// <summary>
        /// Идентификатор миграции
        /// </summary>
        string IMigrationMetadata.Id => "201809051008368_AddIdentityRoles";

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
        private readonly global::System.Resources.ResourceManager Resources = new global::System.Resources.ResourceManager(typeof(AddIdentityRoles));
        #endregion Заготовка миграций
    }
}
