/*
 * Moves the Airports, Runways and Roles tables from their old column sets to the current model,
 * and turns the Airplanes-to-Airlines key into a cascading one. Up adds every new column before it
 * drops any old one, and Down re-adds the old columns before dropping the new ones, so in either
 * direction a table is never left without columns. Dropped columns lose their data: after Down,
 * the restored columns hold only the defaults the SQL generator supplies.
 */
namespace FendeVel.Database.Migrations {
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;

    /// <summary>
    /// Приведение схемы, созданной миграциями, к модели кода (как его создал бы EF): новые столбцы аэропортов и
    /// полос вместо прежних, Roles.Name вместо Title, каскадное удаление самолётов авиакомпании. Снимки модели
    /// (Target) всех миграций - снимок текущей модели, записанный EF (EdmxWriter).
    /// </summary>
    public sealed class AlignSchemaWithModel : DbMigration, IMigrationMetadata {
        public override void Up() {
            System.Diagnostics.Trace.TraceInformation("Миграция БД: {0}", "AlignSchemaWithModel");

            // The new text columns are nullable, so existing airport rows simply get NULL in them.
            AddColumn("dbo.Airports", "CodeIata", c => c.String());
            AddColumn("dbo.Airports", "CodeIcao", c => c.String());
            AddColumn("dbo.Airports", "NameRus", c => c.String());
            AddColumn("dbo.Airports", "NameEng", c => c.String());
            AddColumn("dbo.Airports", "CityRus", c => c.String());
            AddColumn("dbo.Airports", "CityEng", c => c.String());
            AddColumn("dbo.Airports", "CountryRus", c => c.String());
            AddColumn("dbo.Airports", "CountryEng", c => c.String());
            AddColumn("dbo.Airports", "CountryIso", c => c.String());
            // A non-nullable number added to a table that already has rows needs a default. The
            // SQLite generator finds none here and appends the CLR default, so this becomes ALTER
            // TABLE ... ADD COLUMN TransitionAltitude float NOT NULL DEFAULT 0, and every existing
            // airport gets 0.
            AddColumn("dbo.Airports", "TransitionAltitude", c => c.Double(nullable: false));
            AddColumn("dbo.Airports", "TransitionLevel", c => c.Double(nullable: false));
            AddColumn("dbo.Airports", "RunwayElevation", c => c.Double(nullable: false));
            // The same rule applies to the runway threshold position and true heading that
            // Runway.Parse fills: existing runways start with 0, 0 and 0.
            AddColumn("dbo.Runways", "Latitude", c => c.Double(nullable: false));
            AddColumn("dbo.Runways", "Longitude", c => c.Double(nullable: false));
            AddColumn("dbo.Runways", "Heading", c => c.Double(nullable: false));
            AddColumn("dbo.Roles", "Name", c => c.String());
            // With the SQLite generator this pair produces no SQL. Dropped keys are skipped, and a
            // key is written into ADD COLUMN only when its column is added in the same batch,
            // which AirlineId is not. On other providers the pair replaces the key with one that
            // deletes an airline's airplanes along with it.
            DropForeignKey("dbo.Airplanes", "AirlineId", "dbo.Airlines");
            AddForeignKey("dbo.Airplanes", "AirlineId", "dbo.Airlines", "AirlineId", cascadeDelete: true);
            // On SQLite each drop becomes ALTER TABLE ... DROP COLUMN, which SQLite refuses for a
            // column that is still indexed or part of a key or constraint.
            DropColumn("dbo.Airports", "City");
            DropColumn("dbo.Airports", "Country");
            DropColumn("dbo.Airports", "Name");
            DropColumn("dbo.Airports", "Name_Fortest");
            DropColumn("dbo.Airports", "Region");
            DropColumn("dbo.Airports", "Region_Fortest");
            DropColumn("dbo.Airports", "Risk");
            DropColumn("dbo.Airports", "Risk_Fortest");
            DropColumn("dbo.Airports", "Timezone_Diff");
            DropColumn("dbo.Airports", "Visibilitycategory");
            DropColumn("dbo.Airports", "Visibilitycategory_Fortest");
            DropColumn("dbo.Airports", "Wind_Influence");
            DropColumn("dbo.Airports", "Height");
            DropColumn("dbo.Airports", "Magnetic_Deviation");
            DropColumn("dbo.Airports", "Magnetic_Dip");
            DropColumn("dbo.Airports", "Flag_Path");
            DropColumn("dbo.Airports", "Longname");
            DropColumn("dbo.Airports", "AirportType");
            DropColumn("dbo.Airports", "AirportType_ForTest");
            DropColumn("dbo.Airports", "TimeZone");
            // The old runway columns go the same way; no step copies values such as TrueHeading
            // into the new Heading column.
            DropColumn("dbo.Runways", "Center_Latitude");
            DropColumn("dbo.Runways", "Center_Longitude");
            DropColumn("dbo.Runways", "Elevation");
            DropColumn("dbo.Runways", "Height");
            DropColumn("dbo.Runways", "Length");
            DropColumn("dbo.Runways", "Surface");
            DropColumn("dbo.Runways", "TrueHeading");
            DropColumn("dbo.Runways", "Turn");
            DropColumn("dbo.Runways", "Width");
            DropColumn("dbo.Runways", "Angle_MagneticnHealdingNominal");
            DropColumn("dbo.Runways", "Angle_TrueNominal");
            DropColumn("dbo.Runways", "Center_Height");
            DropColumn("dbo.Runways", "Runway_Direction");
            DropColumn("dbo.Roles", "Title");
        }

        /// <summary>
        /// On SQLite this pair is skipped just as in Up; on other providers it puts back the key
        /// without ON DELETE CASCADE.
        /// </summary>
        public override void Down() {
            DropForeignKey("dbo.Airplanes", "AirlineId", "dbo.Airlines");
            AddForeignKey("dbo.Airplanes", "AirlineId", "dbo.Airlines", "AirlineId");
            AddColumn("dbo.Roles", "Title", c => c.String());
            // Each restored NOT NULL column gets a default from the generator, since the tables
            // may hold rows: int and float columns get DEFAULT 0 and text columns get DEFAULT ''.
            // Longname and Flag_Path come back nullable.
            AddColumn("dbo.Runways", "Runway_Direction", c => c.Int(nullable: false));
            AddColumn("dbo.Runways", "Center_Height", c => c.Double(nullable: false));
            AddColumn("dbo.Runways", "Angle_TrueNominal", c => c.Double(nullable: false));
            AddColumn("dbo.Runways", "Angle_MagneticnHealdingNominal", c => c.Double(nullable: false));
            AddColumn("dbo.Runways", "Width", c => c.Double(nullable: false));
            AddColumn("dbo.Runways", "Turn", c => c.String(nullable: false));
            AddColumn("dbo.Runways", "TrueHeading", c => c.Double(nullable: false));
            AddColumn("dbo.Runways", "Surface", c => c.String(nullable: false));
            AddColumn("dbo.Runways", "Length", c => c.Double(nullable: false));
            AddColumn("dbo.Runways", "Height", c => c.Double(nullable: false));
            AddColumn("dbo.Runways", "Elevation", c => c.Double(nullable: false));
            AddColumn("dbo.Runways", "Center_Longitude", c => c.Double(nullable: false));
            AddColumn("dbo.Runways", "Center_Latitude", c => c.Double(nullable: false));
            AddColumn("dbo.Airports", "TimeZone", c => c.Double(nullable: false));
            AddColumn("dbo.Airports", "AirportType_ForTest", c => c.String(nullable: false));
            AddColumn("dbo.Airports", "AirportType", c => c.String(nullable: false));
            AddColumn("dbo.Airports", "Longname", c => c.String());
            AddColumn("dbo.Airports", "Flag_Path", c => c.String());
            AddColumn("dbo.Airports", "Magnetic_Dip", c => c.Double(nullable: false));
            AddColumn("dbo.Airports", "Magnetic_Deviation", c => c.Double(nullable: false));
            AddColumn("dbo.Airports", "Height", c => c.Double(nullable: false));
            AddColumn("dbo.Airports", "Wind_Influence", c => c.Double(nullable: false));
            AddColumn("dbo.Airports", "Visibilitycategory_Fortest", c => c.String(nullable: false));
            AddColumn("dbo.Airports", "Visibilitycategory", c => c.String(nullable: false));
            AddColumn("dbo.Airports", "Timezone_Diff", c => c.Double(nullable: false));
            AddColumn("dbo.Airports", "Risk_Fortest", c => c.String(nullable: false));
            AddColumn("dbo.Airports", "Risk", c => c.String(nullable: false));
            AddColumn("dbo.Airports", "Region_Fortest", c => c.String(nullable: false));
            AddColumn("dbo.Airports", "Region", c => c.String(nullable: false));
            AddColumn("dbo.Airports", "Name_Fortest", c => c.String(nullable: false));
            AddColumn("dbo.Airports", "Name", c => c.String(nullable: false));
            AddColumn("dbo.Airports", "Country", c => c.String(nullable: false));
            AddColumn("dbo.Airports", "City", c => c.String(nullable: false));
            DropColumn("dbo.Airports", "CodeIata");
            DropColumn("dbo.Airports", "CodeIcao");
            DropColumn("dbo.Airports", "NameRus");
            DropColumn("dbo.Airports", "NameEng");
            DropColumn("dbo.Airports", "CityRus");
            DropColumn("dbo.Airports", "CityEng");
            DropColumn("dbo.Airports", "CountryRus");
            DropColumn("dbo.Airports", "CountryEng");
            DropColumn("dbo.Airports", "CountryIso");
            DropColumn("dbo.Airports", "TransitionAltitude");
            DropColumn("dbo.Airports", "TransitionLevel");
            DropColumn("dbo.Airports", "RunwayElevation");
            DropColumn("dbo.Runways", "Latitude");
            DropColumn("dbo.Runways", "Longitude");
            DropColumn("dbo.Runways", "Heading");
            DropColumn("dbo.Roles", "Name");
        }

        /// <summary>
        /// EF applies migrations in ascending Id order and stores this Id in the history table, so
        /// this step runs after every migration whose Id sorts lower.
        /// </summary>
        string IMigrationMetadata.Id => "202612132300000_AlignSchemaWithModel";

        string IMigrationMetadata.Source => null;

        string IMigrationMetadata.Target => Resources.GetString("Target");

        /// <summary>
        /// Looks up the resources named after this type's full name; the Target snapshot above is
        /// read from there on each access.
        /// </summary>
        private readonly ResourceManager Resources = new ResourceManager(typeof(AlignSchemaWithModel));
    }
}
