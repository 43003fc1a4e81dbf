/*
 * Entity Framework 6 context over the identity tables, the flight-data tables and the
 * functionality access tables tied to users and roles. A static constructor registers a migrating
 * initializer before any instance is used, and OnModelCreating settles relationships that
 * conventions leave open. CheckAirports fills an empty Airports table from a text file in blocks.
 * The GetClosestAirport methods rank airports by coordinate difference inside a database query.
 */
using System;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MathCore.Annotations;

using System.Data.Entity;
using FendeVel.Database.Identity;
using FendeVel.Database.Migrations;
using FendeVel.Utilities.IoC;
using FendeVel.Utilities.Identity;
using static FendeVel.Database.WELVOTECDatabase;

namespace FendeVel.Database
{
    public class FendeVelContext : IdentityDbContext<User, Role, LoginInfo>
    {
        public DbSet<Airport> Airports { get; set; }

        public DbSet<Runway> Runways { get; set; }

        public DbSet<Airline> Airlines { get; set; }

        public DbSet<Squadron> Squadrons { get; set; }

        public DbSet<Pilot> Pilots { get; set; }

        public DbSet<AirplaneType> AirplaneTypes { get; set; }

        public DbSet<Airplane> Airplanes { get; set; }

        public DbSet<Engine> Engines { get; set; }

        public DbSet<Flight> Flights { get; set; }

        public DbSet<Event> Events { get; set; }

        public DbSet<EngineFlight> EngineFlights { get; set; }

        public DbSet<ApplicationFunctionality> ApplicationFunctionality { get; set; }

        public DbSet<ApplicationFunctionalityRoleAccess> ApplicationFunctionalityRoleAccess { get; set; }

        public DbSet<ApplicationFunctionalityUserAccess> ApplicationFunctionalityUserAccess { get; set; }

        /// <summary>
        /// Runs once per application domain before the first context is built, so every instance
        /// gets the same initializer whichever constructor it uses. On first use the database is
        /// migrated to the latest version, automatic migrations may drop data, and passing true
        /// makes the migrator use the initialized context's own connection.
        /// </summary>
        static FendeVelContext()
        {
            var migration_configuration = new Configuration
                    {
                        AutomaticMigrationDataLossAllowed = true,
                        AutomaticMigrationsEnabled = true
                    };

            System.Data.Entity.Database.SetInitializer(new MigrateDatabaseToLatestVersion<FendeVelContext, Configuration>(true, migration_configuration));
        }

        #region Constructors

        /// <summary>
        /// Takes a full connection string or a connection name, as the base DbContext does;
        /// WELVOTECDatabase.GetContext calls this one.
        /// </summary>
        public FendeVelContext(string ConnectionString) : base(ConnectionString) { }

        /// <summary>
        /// ContextOwnConnection decides whether disposing the context also disposes Connection.
        /// </summary>
        public FendeVelContext(DbConnection Connection, bool ContextOwnConnection) : base(Connection, ContextOwnConnection) { }

        #endregion

        protected override void OnModelCreating(DbModelBuilder model)
        {
            base.OnModelCreating(model);

            // Flight has two required links to Airport, and SQL Server rejects a schema with more
            // than one cascade path. Cascading is therefore off on both, so an airport cannot be
            // deleted while flights reference it.
            model.Entity<Flight>()
                .HasRequired(f => f.TakeoffAirport)
                .WithMany()
                .WillCascadeOnDelete(false);

            model.Entity<Flight>()
                .HasRequired(f => f.LandingAirport)
                .WithMany()
                .WillCascadeOnDelete(false);

            // Events belong to one flight and are deleted with it.
            model.Entity<Flight>()
                .HasMany(f => f.Events)
                .WithRequired(e => e.Flight)
                .WillCascadeOnDelete();

            model.Entity<User>()
                .HasMany(user => user.Roles)
                .WithMany(role => role.Users);

            // Access rows are removed along with their user, functionality or role.
            model.Entity<ApplicationFunctionalityUserAccess>()
                .HasRequired(access => access.User)
                .WithMany(user => user.FunctionalityAccess)
                .WillCascadeOnDelete();

            model.Entity<ApplicationFunctionalityUserAccess>()
                .HasRequired(access => access.Functionality)
                .WithMany(f => f.UsersAccess)
                .WillCascadeOnDelete();

            model.Entity<ApplicationFunctionalityRoleAccess>()
                .HasRequired(access => access.Role)
                .WithMany(r => r.FunctionalityAccess)
                .WillCascadeOnDelete();
        }

        /// <summary>
        /// Returns at once if any airport row exists. Otherwise the parsed airports are inserted
        /// BlockSize at a time, each block saved through a context from the service accessor and
        /// disposed before the next. Cancellation is checked between blocks, so blocks already
        /// saved stay in the table.
        /// </summary>
        public static async Task CheckAirports(
            [NotNull] string AirportsDataFile = @"data\airports.txt",
            int BlockSize = 500,
            [CanBeNull] System.IProgress<double> Progress = null,
            CancellationToken Cancel = default)
        {
            if (AirportsDataFile is null) throw new System.ArgumentNullException(nameof(AirportsDataFile)); 
            // Moves the rest of the work off the caller's synchronous path before the database is
            // touched.
            await Task
               .Yield()
               .ConfigureAwait(false);

            var database_service = ServiceManager.Default.ServiceAccessor<FendeVelContext>();
            if (await database_service
                   .ServiceRequired.DisposeAfterAsync(Cancel, async (db, cancel) => await db.Airports
                   .AnyAsync(cancel))
               ) return;
            
            foreach (var block in Airport.GetAirports(Progress, AirportsDataFile, Cancel).AsBlockEnumerable(BlockSize, true))
            {
                using(var db = database_service.ServiceRequired)
                {
                    db.Airports.AddRange(block);
                    await db.SaveChangesAsync().ConfigureAwait(false);
                }
                Cancel.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// Orders by squared difference in degrees, which ranks the same as the distance, so SQL
        /// needs no square root. From (10, 20), an airport at (11, 20) scores 1 and one at (10, 22)
        /// scores 4. Nothing runs until the query is enumerated.
        /// </summary>
        public IQueryable<Airport> GetClosestAirports(double Latitude, double Longitude)
        {
            return Airports
                   .Select(Airport => new
                    {
                        Airport,
                        LatitudeDif  = Airport.Latitude  - Latitude,
                        LongitudeDif = Airport.Longitude - Longitude
                    })
                   .Select(query => new
                    {
                        query.Airport,
                        Distance = query.LatitudeDif * query.LatitudeDif + query.LongitudeDif * query.LongitudeDif
                    })
                   .OrderBy(query => query.Distance)
                   .Select(query => query.Airport);
        }

        /// <summary>
        /// Throws when the table is empty, as First does.
        /// </summary>
        public Airport GetClosestAirport(double Latitude, double Longitude) => GetClosestAirports(Latitude, Longitude)
           .First();

        public async Task<Airport> GetClosestAirportAsync(
            double Latitude,
            double Longitude,
            CancellationToken Cancel = default) => await GetClosestAirports(Latitude, Longitude)
           .FirstAsync(Cancel)
           .ConfigureAwait(false);
    }
}
