/*
 * Finds airports for coordinates or codes, using the database first and an in-memory array as the
 * fallback. Coordinate lookups go through a shared cache that calls FindAirport on a miss. If the
 * database throws, the failure flag is raised and later lookups use the array instead. The array
 * is filled once, from the database or from the pipe-separated file at AirportsDatabasePath, and
 * both coordinate and code lookups reuse it. Code lookups keep their own caches keyed by code, so
 * a repeated query returns the first result found, even a null one.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Entity;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MathCore;
using MathCore.Annotations;
using MathCore.Geolocation;
using FendeVel.Utilities.IoC;


namespace FendeVel.Database
{
    public static class AlgorithmsAirport
    {
        /// <summary>
        /// Shared by coordinate and code lookups. It starts empty, and once it is filled the Init
        /// methods leave it unchanged; only InitializeAirports replaces it.
        /// </summary>
        private static Airport[] __Airports = Array.Empty<Airport>();

        /// <summary>
        /// This path is read only when the file fallback runs. Changing it after the array is
        /// filled has no effect, because the Init methods return early.
        /// </summary>
        public static string AirportsDatabasePath { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "airports.txt");

        /// <summary>
        /// Once this is true, lookups skip the database and use the array. Nothing in this class
        /// sets it back to false.
        /// </summary>
        private static bool __DbFail;

        /// <summary>
        /// Replaces the array and raises the failure flag, so later lookups use only the supplied
        /// airports and never the database. Entries already in the code caches are still returned.
        /// </summary>
        public static void InitializeAirports(Airport[] Airports)
        {
            __Airports = Airports;
            __DbFail = true;
        }

        [NotNull]
        public static Airport GetClosestAirport(double Latitude, double Longitude)
        {
            // Only NaN is rejected; infinite or out-of-range coordinates go on to the distance
            // calculation.
            if (double.IsNaN(Latitude))
                throw new ArgumentException("Параметр широты не является числом", nameof(Latitude));
            if (double.IsNaN(Longitude))
                throw new ArgumentException("Параметр долготы не является числом", nameof(Longitude));

            if (__DbFail && __Airports is null || __Airports.Length == 0)
                Init_Airports();

            // While the database is usable, the result comes from the coordinate cache. On any
            // exception the flag is raised, the array is loaded, and execution falls through to
            // the linear scan below.
            if (!__DbFail)
                try
                {
                    return GetClosestAirportFromDB(Latitude, Longitude);
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.TraceError("Ошибка при выборке аэропорта из Базы данных:\r\n{0}", e);
                    __DbFail = true;
                    Init_Airports();
                }

            // Linear scan for the nearest airport. Candidates at a distance of 1000 or more, in
            // the units GPS.LengthBetween returns, are ignored. Only a strictly smaller distance
            // replaces the current best, so among equal distances the first one in the array wins.
            Airport location = null;
            var min_length = double.MaxValue;
            foreach (var airport in __Airports)
            {
                var l = GPS.LengthBetween(airport.Latitude, airport.Longitude, Latitude, Longitude);
                if(l >= 1000) continue;
                if (l >= min_length) continue;
                location = airport;
                min_length = l;
            }

            // If the array is empty or no airport is inside the limit, a placeholder with
            // AirportId -1 and no codes is returned; GetAirportDescription turns it into an empty
            // string.
            if (location != null) return location;

            System.Diagnostics.Trace.TraceWarning("No airport found with latitude={0}, longitude={1}", Latitude, Longitude);
            return new Airport
            {
                Description = "Неизвестный аэропорт",
                AirportId = -1,
                CityEng = "Unknown airport city",
                CityRus = "Город неизвестного аэропорта"
            };
        }

        /// <summary>
        /// Follows the same flow as GetClosestAirport but awaits the loading and database steps.
        /// Unlike the synchronous version, it does not reject NaN coordinates.
        /// </summary>
        [NotNull]
        public static async Task<Airport> GetClosestAirportAsync(double Lattitude, double Longitude)
        {
            if (__DbFail && __Airports is null || __Airports.Length == 0)
                await Init_AirportsAsync();

            if (!__DbFail)
                try
                {
                    return await GetClosestAirportFromDBAsync(Lattitude, Longitude);
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.TraceError("Ошибка при выборке аэропорта из Базы данных:\r\n{0}", e);
                    __DbFail = true;
                    await Init_AirportsAsync();
                }

            Airport location = null;
            var min_length = double.MaxValue;
            foreach (var airport in __Airports)
            {
                var l = GPS.LengthBetween(airport.Latitude, airport.Longitude, Lattitude, Longitude);
                if (l >= 1000) continue;
                if (l >= min_length) continue;
                location = airport;
                min_length = l;
            }

            if (location != null) return location;

            System.Diagnostics.Trace.TraceWarning("No airport found with latitude={0}, longitude={1}", Lattitude, Longitude);
            return new Airport
            {
                Description = "Неизвестный аэропорт",
                AirportId = -1,
                CityEng = "Unknown airport city",
                CityRus = "Город неизвестного аэропорта"
            };
        }

        /// <summary>
        /// Caches database results by position. Two keys are equal when GPS.LengthBetween gives
        /// less than 10000 between them, and the hash comes from each coordinate passed through
        /// Round(2). A query whose key matches a cached one under these rules reuses that airport
        /// without a new database query.
        /// </summary>
        [NotNull] private static readonly ConcurrentDictionary<(double Latitude, double Longitude), Airport> __AirportsDbPool = new ConcurrentDictionary<(double Latitude, double Longitude), Airport>(new LambdaEqualityComparer<(double Latitude, double Longitude)>(CompareCoordinates, HashCoordinates));

        private static int HashCoordinates((double Latitude, double Longitude) Pos) { return (Pos.Latitude.Round(2), Pos.Longitude.Round(2)).GetHashCode(); }
        private static bool CompareCoordinates((double Latitude, double Longitude) Pos1, (double Latitude, double Longitude) Pos2) { return GPS.LengthBetween(Pos1.Latitude, Pos1.Longitude, Pos2.Latitude, Pos2.Longitude) < 10000; }

        /// <summary>
        /// Runs on a cache miss, using a context taken from the service manager. Lazy loading is
        /// switched off and runways are loaded explicitly, so the returned entity still carries its
        /// runways after the context is disposed. If the nearest-airport query finds nothing, the
        /// stored record with ICAO code "----" is used. If that record is missing too, an unsaved
        /// placeholder with "----" codes and the queried coordinates is returned.
        /// </summary>
        [SuppressMessage("ReSharper", "PossibleInvalidCastException")]
        private static Airport FindAirport((double Latitude, double Longitude) pos)
        {
            var (lat, Long) = pos;
            using (var db = ServiceManager.Default.GetRequired<FendeVelContext>())
            {
                db.Configuration.LazyLoadingEnabled = false;
                var airport_db = db.GetClosestAirport(lat, Long);
                if (airport_db != null)
                {
                    db.Entry(airport_db).Collection(a => a.Runways).Load();
                    return airport_db;
                }
                System.Diagnostics.Trace.TraceWarning("В базе данных отсутствует аэропорт lat:{0}, long:{1}", lat, Long);
                airport_db = db.Airports.Include(Airport => Airport.Runways).FirstOrDefault(a => a.CodeIcao == "----");
                if (airport_db != null)
                {
                    db.Entry(airport_db).Collection(a => a.Runways).Load();
                    return airport_db;
                }
                System.Diagnostics.Trace.TraceWarning("В базе данных отсутствует аэропорт \"неизвестный аэропорт\"");
                return new Airport
                {
                    CodeIcao = "----",
                    CodeIata = "----",
                    Description = "Неизвестный аэропорт",
                    CityEng = "Unknown airport city",
                    CityRus = "Город неизвестного аэропорта",
                    Longitude = Long,
                    Latitude = lat,
                };
            }
        }

        /// <summary>
        /// ConcurrentDictionary.GetOrAdd may run FindAirport more than once for the same key under
        /// concurrent calls, but only one result is stored and returned.
        /// </summary>
        private static Airport GetClosestAirportFromDB(double Latitude, double Longitude) => __AirportsDbPool.GetOrAdd((Latitude, Longitude), FindAirport);

        private static async Task<Airport> GetClosestAirportFromDBAsync(double Latitude, double Longitude)
        {
            // Yields first, so the caller gets a task back before the possibly blocking database
            // query in FindAirport runs.
            await Task.Yield().ConfigureAwait(false);
            return __AirportsDbPool.GetOrAdd((Latitude, Longitude), FindAirport);
        }

        /// <summary>
        /// Fills the array only while it is empty. The database is tried unless the flag is set,
        /// and any exception there falls back to the file without raising the flag.
        /// </summary>
        public static void Init_Airports()
        {
            if (__Airports.Length != 0) return;
            if (!__DbFail)
                try
                {
                    using (var db = ServiceManager.Default.GetRequired<FendeVelContext>())
                        __Airports = db.Airports.Include(a => a.Runways).ToArray();
                }
                catch (Exception)
                {
                    __Airports = ReadAirportsFromFile(AirportsDatabasePath).ToArray();
                }
            else
                __Airports = ReadAirportsFromFile(AirportsDatabasePath).ToArray();
        }

        /// <summary>
        /// Asynchronous counterpart of Init_Airports with the same order: database first unless the
        /// flag is set, file on any failure.
        /// </summary>
        public static async Task Init_AirportsAsync()
        {
            if (__Airports.Length != 0) return;
            if (!__DbFail)
                try
                {
                    using (var db = ServiceManager.Default.GetRequired<FendeVelContext>())
                        __Airports = await db.Airports.Include(a => a.Runways).ToArrayAsync();
                }
                catch (Exception)
                {
                    __Airports = await ReadAirportsFromFileAsync(AirportsDatabasePath).ConfigureAwait(false);
                }
            else
                __Airports = await ReadAirportsFromFileAsync(AirportsDatabasePath).ConfigureAwait(false);
        }

        /// <summary>
        /// Lazy iterator: the null check and the opening of the file happen only when enumeration
        /// starts, and the reader closes when enumeration ends or the enumerator is disposed. The
        /// header line, empty lines and lines with 15 or fewer fields are skipped. A line with 15
        /// '|' separators gives 16 fields and is passed to Airport.Parse.
        /// </summary>
        [ItemNotNull]
        public static IEnumerable<Airport> ReadAirportsFromFile([NotNull] string FilePath)
        {
            if (FilePath is null) throw new ArgumentNullException(nameof(FilePath));
            using (var airports_file = new StreamReader(FilePath))
            {
                airports_file.ReadLine(); //Пропуск первой строки
                while (!airports_file.EndOfStream)
                {
                    var airport_info = airports_file.ReadLine();
                    if (string.IsNullOrEmpty(airport_info)) continue;
                    var vals = airport_info.Split('|');
                    if (vals.Length <= 15) continue;
                    yield return Airport.Parse(vals);
                }
            }
        }

        /// <summary>
        /// Reads the whole file eagerly into an array with the same skipping rules as
        /// ReadAirportsFromFile. The token is checked before each line read, so cancellation stops
        /// the reading between lines.
        /// </summary>
        [ItemNotNull]
        public static async Task<Airport[]> ReadAirportsFromFileAsync([NotNull] string FilePath, CancellationToken Cancel = default)
        {
            if (FilePath is null) throw new ArgumentNullException(nameof(FilePath));
            using (var airports_file = new StreamReader(FilePath))
            {
                Cancel.ThrowIfCancellationRequested();
                await airports_file.ReadLineAsync(); //Пропуск первой строки
                Cancel.ThrowIfCancellationRequested();
                var result = new List<Airport>();
                while (!airports_file.EndOfStream)
                {
                    Cancel.ThrowIfCancellationRequested();
                    var airport_info = await airports_file.ReadLineAsync();
                    if (string.IsNullOrEmpty(airport_info)) continue;
                    var vals = airport_info.Split('|');
                    if (vals.Length <= 15) continue;
                    result.Add(Airport.Parse(vals));
                }
                return result.ToArray();
            }
        }

        /// <summary>
        /// Looks up a single code that may be either ICAO or IATA. A null or whitespace code gives
        /// null without touching the cache. Any other code is resolved once and cached, even when
        /// the result is null, so a code missing at first stays missing for this cache.
        /// </summary>
        [CanBeNull]
        public static Airport GetAirportByID(string Code)
        {
            if (Code.IsNotNullOrWhiteSpace())
                return __AirportsCodesOrDbPool.GetOrAdd(Code, code =>
                {
                    // A database result, found or not, is returned directly. The array is used
                    // only after the database throws or when the flag was already set.
                    if (!__DbFail)
                        try
                        {
                            using (var db = ServiceManager.Default.GetRequired<FendeVelContext>())
                            {
                                var airport_db = db.Airports.Include(a => a.Runways).FirstOrDefault(a => a.CodeIcao == code || a.CodeIata == code);
                                if (airport_db is null) System.Diagnostics.Trace.TraceWarning("No airport found in DB with code IATA = " + code + ", ICAO = " + code);
                                return airport_db;
                            }
                        }
                        catch (Exception ex)
                        {
                            System.Diagnostics.Trace.TraceError(ex.ToString());
                            __DbFail = true;
                        }
                    if (string.IsNullOrWhiteSpace(code) && string.IsNullOrWhiteSpace(code)) return null;
                    // Loads the array on demand, so code lookups work even if no coordinate lookup
                    // has run yet.
                    if (__Airports is null || __Airports.Length == 0)
                        Init_Airports();

                    var airport = __Airports.FirstOrDefault(a => a.CodeIcao == code || a.CodeIata == code);
                    if (airport is null) System.Diagnostics.Trace.TraceWarning("No airport found with code IATA = " + code + ", ICAO = " + code);
                    return airport;
                });
            return null;
        }

        [NotNull]
        public static string GetAirportDescriptionByID(string Code, AirportDesctiptionFormat Format, bool InEnglish) => GetAirportDescription(GetAirportByID(Code), Format, InEnglish);

        /// <summary>
        /// Cache for single-code lookups, kept separate from the pair cache below, so one airport
        /// can be stored under several keys.
        /// </summary>
        [NotNull] private static readonly ConcurrentDictionary<string, Airport> __AirportsCodesOrDbPool = new ConcurrentDictionary<string, Airport>();

        /// <summary>
        /// Both codes must match the same airport. The cache key joins them with a colon: "SVO" and
        /// "UUEE" give "SVO:UUEE", and a null IATA code gives ":UUEE". While the database is in use
        /// it is queried even when both codes are blank; only the array path returns null early.
        /// </summary>
        public static Airport GetAirportByID(string CodeIata, string CodeIcao)
        {
            var code = $"{CodeIata}:{CodeIcao}";
            return __AirportsCodesDbPool.GetOrAdd(code, key =>
            {
                if (!__DbFail)
                    try
                    {
                        using (var db = ServiceManager.Default.GetRequired<FendeVelContext>())
                        {
                            var airport_db = db.Airports.Include(a => a.Runways).FirstOrDefault(a => a.CodeIcao == CodeIcao && a.CodeIata == CodeIata);
                            if (airport_db is null) System.Diagnostics.Trace.TraceWarning("No airport found in DB with code IATA = " + CodeIata + ", ICAO = " + CodeIcao);
                            return airport_db;
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.TraceError(ex.ToString());
                        __DbFail = true;
                    }
                if (string.IsNullOrWhiteSpace(CodeIata) && string.IsNullOrWhiteSpace(CodeIcao)) return null;
                if (__Airports is null || __Airports.Length == 0)
                    Init_Airports();

                var airport = __Airports.FirstOrDefault(a => a.CodeIata == CodeIata && a.CodeIcao == CodeIcao);
                if (airport is null) System.Diagnostics.Trace.TraceWarning("No airport found with code IATA = " + CodeIata + ", ICAO = " + CodeIcao);
                return airport;
            });
        }

        /// <summary>
        /// Serves a cached pair as an already completed task; otherwise it runs the synchronous
        /// lookup on the thread pool.
        /// </summary>
        public static Task<Airport> GetAirportByIDAsync(string CodeIata, string CodeIcao)
        {
            var code = $"{CodeIata}:{CodeIcao}";
            return __AirportsCodesDbPool.ContainsKey(code)
                ? Task.FromResult(__AirportsCodesDbPool[code])
                : Task.Run(() => GetAirportByID(CodeIata, CodeIcao));
        }

        [NotNull] private static readonly ConcurrentDictionary<string, Airport> __AirportsCodesDbPool = new ConcurrentDictionary<string, Airport>();

        [NotNull]
        public static string GetAirportDescriptionByID(string CodeIata, string CodeIcao, AirportDesctiptionFormat Format, bool InEnglish) => GetAirportDescription(GetAirportByID(CodeIata, CodeIcao), Format, InEnglish);

        public static async Task<string> GetAirportDescriptionByIDAsync(string CodeIata, string CodeIcao, AirportDesctiptionFormat Format, bool InEnglish)
            => GetAirportDescription(await GetAirportByIDAsync(CodeIata, CodeIcao).ConfigureAwait(false), Format, InEnglish);

        /// <summary>
        /// Returns an empty string for null or for an airport with neither code, and any missing
        /// field prints as "null". For city Kazan, country Russia and name Kazan International,
        /// NameOnly gives "Kazan, (Kazan International)" and CityCountryName gives "Kazan, Russia
        /// (Kazan International)". Any other format value gives "error".
        /// </summary>
        [NotNull]
        public static string GetAirportDescription([CanBeNull] Airport Airport, AirportDesctiptionFormat Format, bool InEnglish)
        {
            if (Airport is null || string.IsNullOrEmpty(Airport.CodeIata) && string.IsNullOrEmpty(Airport.CodeIcao)) return "";
            var city = InEnglish ? Airport.CityEng : Airport.CityRus;
            var country = InEnglish ? Airport.CountryEng : Airport.CountryRus;
            var name = InEnglish ? Airport.NameEng : Airport.NameRus;
            switch (Format)
            {
                case AirportDesctiptionFormat.NameOnly:
                    return $"{city ?? "null"}, ({name ?? "null"})";
                case AirportDesctiptionFormat.CityCountryName:
                    return $"{city ?? "null"}, {country ?? "null"} ({name ?? "null"})";
                case AirportDesctiptionFormat.Aerodrome:
                    return name ?? "null";
                default: return "error";
            }
        }
    }
}
