/*
 * Entities for airlines, squadrons, pilots, airplane types, airplanes and engines, linked by
 * required integer keys, plus SeedData methods that insert or update one sample row each. The
 * seeds depend on each other: Squadron and Airplane take the first Airline, Pilot the first
 * Squadron and Engine the first Airplane, looking at unsaved entities tracked by the context
 * before the database. So Airline must be seeded before Squadron and Airplane, Squadron before
 * Pilot and Airplane before Engine, or First() throws on an empty table.
 */
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.Migrations;
using System.Linq;
using MathCore.Annotations;

namespace FendeVel.Database
{
    /// <summary>Авиакомпания</summary>
    public class Airline
    {
        public int AirlineId { get; set; }

        /// <summary>
        /// Required makes the column non-nullable, and EF validation rejects null or empty strings.
        /// </summary>
        [Required] public string Name { get; set; }

        [Required] public string Shortname { get; set; }

        public string Description { get; set; }

        public string MetaData { get; set; }

        /// <summary>
        /// AddOrUpdate matches on Shortname: a row with the same short name is updated, otherwise
        /// one is added, so rerunning the seed adds no duplicate.
        /// </summary>
        public static void SeedData([NotNull] FendeVelContext context) =>
            context.Airlines.AddOrUpdate(a => a.Shortname, new Airline { Name = "Авиакомпания", Shortname = "АК" });
    }

    /// <summary>Эскадрилья</summary>
    public class Squadron
    {
        public int SquadronId { get; set; }

        [Required] public string Name { get; set; }

        [Required] public string ShortName { get; set; }

        /// <summary>
        /// A non-nullable key makes the airline mandatory, and EF6 default conventions turn on
        /// cascade delete for such required relationships.
        /// </summary>
        public int AirlineId { get; set; }

        public virtual Airline Airline { get; set; }

        public string Description { get; set; }

        public string MetaData { get; set; }

        /// <summary>
        /// Local is searched before the database so that an airline added earlier in the same
        /// seeding run and not yet saved is found.
        /// </summary>
        public static void SeedData([NotNull] FendeVelContext context) =>
            context.Squadrons.AddOrUpdate(s => s.ShortName, new Squadron
            {
                Name = "Эскадрилья 1",
                ShortName = "Э1",
                Airline = context.Airlines.Local.FirstOrDefault() ?? context.Airlines.First()
            });
    }

    /// <summary>Пилот</summary>
    public class Pilot
    {
        public int PilotId { get; set; }

        [Required] public string PilotName { get; set; }

        [Required] public string ClassCode { get; set; }

        [Required] public string Rank { get; set; }

        [Required] public string RankFilniaName { get; set; }

        public string ServiceRsCode { get; set; }

        [Required] public string Status { get; set; }

        public int SquadronId { get; set; }

        public virtual Squadron Squadron { get; set; }

        public string Description { get; set; }

        public string MetaData { get; set; }

        /// <summary>
        /// Pilots are matched by PilotName alone, so an existing pilot with that name is updated
        /// instead of a new one being added.
        /// </summary>
        public static void SeedData([NotNull] FendeVelContext context) =>
            context.Pilots.AddOrUpdate(p => p.PilotName, new Pilot
            {
                PilotName = "Иванов А.",
                ClassCode = "1",
                Rank = "КВС",
                RankFilniaName = "Командир воздушного судна",
                Status = "Действующий",
                Squadron = context.Squadrons.Local.FirstOrDefault() ?? context.Squadrons.First()
            });
    }

    /// <summary>Тип воздушного судна</summary>
    public class AirplaneType
    {
        public int AirplaneTypeId { get; set; }

        [Required] public string BuilderName { get; set; }

        [Required] public string Buildername_fortest { get; set; }

        public int Density { get; set; }

        [Required] public string Name { get; set; }

        [Required] public string Name_Fortest { get; set; }

        [Required] public string Speed_Mach { get; set; }

        [Required] public string Typename { get; set; }

        public int Weight { get; set; }

        public string Description { get; set; }

        public string MetaData { get; set; }
    }

    /// <summary>Воздушное судно</summary>
    public class Airplane
    {
        public int AirplaneId { get; set; }

        public int SeatsCount { get; set; }

        [Required] public string BoardNumber { get; set; }

        public int AirlineId { get; set; }

        public virtual Airline Airline { get; set; }

        public int AirplaneTypeId { get; set; }

        public virtual AirplaneType AirplaneType { get; set; }

        /// <summary>
        /// Nullable, so an airplane can exist without this value; no navigation property is
        /// declared for it.
        /// </summary>
        public int? CreatedAirplaneFlightId { get; set; }

        public string Description { get; set; }

        public string MetaData { get; set; }

        public static void SeedData([NotNull] FendeVelContext context)
        {
            // Finds the seeded type by Name among tracked entities, then in the database, and adds
            // a new one only when both miss; DbSet.Add returns the entity it adds, so type is
            // never null.
            var type = context.AirplaneTypes.Local.FirstOrDefault(t => t.Name == "WELVOTEC-95B")
                ?? context.AirplaneTypes.FirstOrDefault(t => t.Name == "WELVOTEC-95B")
                ?? context.AirplaneTypes.Add(new AirplaneType
                   {
                       BuilderName = "WELVOTEC",
                       Buildername_fortest = "WELVOTEC",
                       Name = "WELVOTEC-95B",
                       Name_Fortest = "WELVOTEC-95B",
                       Typename = "Пассажирский",
                       Speed_Mach = "0.78",
                       Density = 0,
                       Weight = 45880
                   });
            context.Airplanes.AddOrUpdate(a => a.BoardNumber, new Airplane
            {
                BoardNumber = "RA-00001",
                SeatsCount = 98,
                AirplaneType = type,
                Airline = context.Airlines.Local.FirstOrDefault() ?? context.Airlines.First()
            });
        }
    }

    /// <summary>Двигатель</summary>
    public class Engine
    {
        public int EngineId { get; set; }

        [Required] public string Name { get; set; }

        public int TimeTotal { get; set; }

        public int AirplaneId { get; set; }

        public virtual Airplane Airplane { get; set; }

        public string Description { get; set; }

        public string MetaData { get; set; }

        public static void SeedData([NotNull] FendeVelContext context)
        {
            // Both engines attach to the first airplane found, tracked or saved.
            var airplane = context.Airplanes.Local.FirstOrDefault() ?? context.Airplanes.First();
            // AddOrUpdate takes several entities and matches each on Name alone, so an engine with
            // that name already in the table is updated instead of a second row being added.
            context.Engines.AddOrUpdate(e => e.Name,
                new Engine { Name = "Двигатель 1", Airplane = airplane },
                new Engine { Name = "Двигатель 2", Airplane = airplane });
        }
    }
}
