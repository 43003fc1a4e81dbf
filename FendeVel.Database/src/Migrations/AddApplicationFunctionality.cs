/*
 * Creates the three access tables: a list of functionalities with a unique name, and two link
 * tables that give a role or a user an integer Level for one functionality. Down undoes Up in
 * reverse: first the foreign keys, then the indexes, then the tables, so no table is dropped while
 * another still references it. The migration's Id and model snapshot come through
 * IMigrationMetadata, and the snapshot is read from this type's resources.
 */
namespace FendeVel.Database.Migrations {
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;

    /// <summary>
    /// Таблицы прав доступа к функциональности. Их не создавала ни одна миграция (AddEntitiesMetadata их уже
    /// изменяет), поэтому шаг добавлен между AddDescriptions и AddEntitiesMetadata в том виде, в каком его
    /// создал бы EF по модели.
    /// </summary>
    public sealed class AddApplicationFunctionality : DbMigration, IMigrationMetadata {
        public override void Up() {
            System.Diagnostics.Trace.TraceInformation("Миграция БД: {0}", "AddApplicationFunctionality");

            CreateTable(
                "dbo.ApplicationFunctionalities",
                c => new {
                    Id = c.Int(nullable: false, identity: true),
                    Name = c.String(nullable: false, maxLength: 200),
                    Description = c.String(),
                })
                .PrimaryKey(t => t.Id)
                .Index(t => t.Name, unique: true);

            // Both keys cascade, so removing a functionality or a role also removes its access
            // rows. The SQLite generator writes both keys inside this CREATE TABLE, because the
            // table is created in the same migration.
            CreateTable(
                "dbo.ApplicationFunctionalityRoleAccesses",
                c => new {
                    Id = c.Int(nullable: false, identity: true),
                    Level = c.Int(nullable: false),
                    Functionality_Id = c.Int(nullable: false),
                    Role_RoleId = c.Int(nullable: false),
                })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.ApplicationFunctionalities", t => t.Functionality_Id, cascadeDelete: true)
                .ForeignKey("dbo.Roles", t => t.Role_RoleId, cascadeDelete: true)
                .Index(t => t.Functionality_Id)
                .Index(t => t.Role_RoleId);

            CreateTable(
                "dbo.ApplicationFunctionalityUserAccesses",
                c => new {
                    Id = c.Int(nullable: false, identity: true),
                    Level = c.Int(nullable: false),
                    Functionality_Id = c.Int(nullable: false),
                    User_UserId = c.Int(nullable: false),
                })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.ApplicationFunctionalities", t => t.Functionality_Id, cascadeDelete: true)
                .ForeignKey("dbo.Users", t => t.User_UserId, cascadeDelete: true)
                .Index(t => t.Functionality_Id)
                .Index(t => t.User_UserId);
        }

        public override void Down() {
            // The SQLite generator emits nothing for these four DropForeignKey steps; the keys
            // disappear with the DropTable calls below.
            DropForeignKey("dbo.ApplicationFunctionalityUserAccesses", "User_UserId", "dbo.Users");
            DropForeignKey("dbo.ApplicationFunctionalityUserAccesses", "Functionality_Id", "dbo.ApplicationFunctionalities");
            DropForeignKey("dbo.ApplicationFunctionalityRoleAccesses", "Role_RoleId", "dbo.Roles");
            DropForeignKey("dbo.ApplicationFunctionalityRoleAccesses", "Functionality_Id", "dbo.ApplicationFunctionalities");
            DropIndex("dbo.ApplicationFunctionalityUserAccesses", new[] { "User_UserId" });
            DropIndex("dbo.ApplicationFunctionalityUserAccesses", new[] { "Functionality_Id" });
            DropIndex("dbo.ApplicationFunctionalityRoleAccesses", new[] { "Role_RoleId" });
            DropIndex("dbo.ApplicationFunctionalityRoleAccesses", new[] { "Functionality_Id" });
            DropIndex("dbo.ApplicationFunctionalities", new[] { "Name" });
            // The link tables go before ApplicationFunctionalities because their keys point at it.
            DropTable("dbo.ApplicationFunctionalityUserAccesses");
            DropTable("dbo.ApplicationFunctionalityRoleAccesses");
            DropTable("dbo.ApplicationFunctionalities");
        }

        /// <summary>
        /// EF applies migrations in the order of this Id and records it in the migration history.
        /// History rows written under another Id are not matched to this step.
        /// </summary>
        string IMigrationMetadata.Id => "201811181833550_AddApplicationFunctionality";

        string IMigrationMetadata.Source => null;

        /// <summary>
        /// The model snapshot stored under the resource name Target; EF compares it with the
        /// current model to tell whether the model changed after this step.
        /// </summary>
        string IMigrationMetadata.Target => Resources.GetString("Target");

        private readonly ResourceManager Resources = new ResourceManager(typeof(AddApplicationFunctionality));
    }
}
