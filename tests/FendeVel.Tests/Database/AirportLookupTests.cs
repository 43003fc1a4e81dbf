/*
 * Tests of the airport lookup against a temporary database and the shipped airports text file.
 * AlgorithmsAirport keeps static state (a database-failure flag, an airport list and three
 * dictionary caches), and ServiceManager.Default is shared by the whole process. The tests
 * therefore reset that state through reflection, register the temporary database's context
 * factory, and unregister it in finally. The closest-airport test saves the flag and the list
 * first and puts them back at the end, so later tests in the collection see the state they had
 * before.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using FendeVel.Database;
using FendeVel.Utilities.IoC;
using MathCore.Geolocation;
using Xunit;

namespace FendeVel.Tests.Database
{
    /// <summary>
    /// AlgorithmsAirport и ServiceManager.Default общие для процесса: тесты, меняющие их, идут в одной коллекции;
    /// прежнее состояние AlgorithmsAirport восстанавливается
    /// </summary>
    [Collection("AlgorithmsAirport")]
    public class AirportLookupTests
    {
        /// <summary>
        /// The file is looked up in the "data" folder of the test output directory.
        /// </summary>
        private static readonly string AirportsFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "airports.txt");

        /// <summary>Сброс состояния AlgorithmsAirport (признак отказа БД, список и кэши аэропортов)</summary>
        private static void ResetAirportLookup()
        {
            // The fields are private and reached by name: if one is renamed, GetField returns null
            // and the reset throws.
            var type = typeof(AlgorithmsAirport);
            const BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic;
            type.GetField("__DbFail", flags).SetValue(null, false);
            type.GetField("__Airports", flags).SetValue(null, Array.Empty<Airport>());
            // Each cache is cast to the non-generic IDictionary, so Clear works whatever its key
            // and value types are.
            foreach (var cache in new[] { "__AirportsDbPool", "__AirportsCodesOrDbPool", "__AirportsCodesDbPool" })
                ((IDictionary)type.GetField(cache, flags).GetValue(null)).Clear();
        }

        [Fact]
        public async Task CheckAirports_LoadsAirportsFileOnce()
        {
            using (var db = new TempDatabase())
            {
                ServiceManager.Default.Register(db.Context);
                try
                {
                    // The first call fills an empty database from the file: 7 airports and 28
                    // runways.
                    await FendeVelContext.CheckAirports(AirportsFile, 2);
                    using (var context = db.Context())
                    {
                        Assert.Equal(7, context.Airports.Count());
                        Assert.Equal(28, context.Runways.Count());
                        Assert.Equal(4, context.Airports.Single(a => a.CodeIcao == "USSS").Runways.Count);
                    }

                    // A second call on a database that is already filled is expected to add
                    // nothing, so the count stays at 7.
                    await FendeVelContext.CheckAirports(AirportsFile, 2);
                    using (var context = db.Context())
                        Assert.Equal(7, context.Airports.Count());
                }
                finally { ServiceManager.Default.Unregister<FendeVelContext>(); }
            }
        }

        /// <summary>
        /// Returns the flag and the list as they are now, so the test can restore them after
        /// resetting.
        /// </summary>
        private static (bool DbFail, Airport[] Airports) SaveAirportLookup()
        {
            const BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic;
            return ((bool)typeof(AlgorithmsAirport).GetField("__DbFail", flags).GetValue(null),
                    (Airport[])typeof(AlgorithmsAirport).GetField("__Airports", flags).GetValue(null));
        }

        [Fact]
        public async Task ClosestAirport_FromDatabase_ThenFromFileWhenDatabaseFails()
        {
            // Точка в 400 м к югу от контрольной точки Шереметьево
            var (lat, lon) = GPS.DestinationPoint(55.972642, 37.414589, 180, 400);
            var saved = SaveAirportLookup();
            using (var db = new TempDatabase())
            {
                ResetAirportLookup();
                ServiceManager.Default.Register(db.Context);
                try
                {
                    await FendeVelContext.CheckAirports(AirportsFile);
                    var from_db = AlgorithmsAirport.GetClosestAirport(lat, lon);
                    Assert.Equal("UUEE", from_db.CodeIcao);
                    // An AirportId above 0 shows that the airport came from the database.
                    Assert.True(from_db.AirportId > 0);
                    Assert.Equal(6, from_db.Runways.Count);

                    // Отказ БД после загрузки из неё списка аэропортов: аэропорт из списка несёт свои полосы
                    ServiceManager.Default.Register<FendeVelContext>(() => throw new InvalidOperationException("БД недоступна"));
                    // These are the coordinates of the airport with 4 runways in the file. The
                    // lookup must succeed from the list loaded earlier, even though every context
                    // request now throws.
                    var from_list = AlgorithmsAirport.GetClosestAirport(56.7431, 60.8027);
                    Assert.True(from_list.AirportId > 0);
                    Assert.Equal(4, from_list.Runways.Count);

                    // After the reset the list is empty and the database still fails, so the
                    // lookup falls back to the file; airports read from the file have AirportId 0.
                    ResetAirportLookup();
                    var from_file = AlgorithmsAirport.GetClosestAirport(lat, lon);
                    Assert.Equal("UUEE", from_file.CodeIcao);
                    Assert.Equal(0, from_file.AirportId);
                    Assert.Equal("Sheremetyevo", AlgorithmsAirport.GetAirportDescriptionByID("SVO", "UUEE", AirportDesctiptionFormat.Aerodrome, CurrentLanguage.English));
                }
                finally
                {
                    ServiceManager.Default.Unregister<FendeVelContext>();
                    // The reset runs before the restore because it overwrites the list with an
                    // empty array.
                    ResetAirportLookup();
                    typeof(AlgorithmsAirport).GetField("__Airports", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, saved.Airports);
                    typeof(AlgorithmsAirport).GetField("__DbFail", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, saved.DbFail);
                }
            }
        }
    }
}
