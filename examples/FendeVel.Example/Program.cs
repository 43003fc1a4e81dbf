/*
 * Runs the express analysis from the command line in a fixed order. Each step uses what the one
 * before it produced: the opened container feeds Algorithms, and the preliminary calculations must
 * succeed before any figures are read. The flight list and quality results then feed the exports
 * and the report. Any failure before the exports ends the run with a non-zero exit code. Async
 * exports and the database check are waited on synchronously.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using FendeVel.Configuration;
using FendeVel.ContainerCore;
using FendeVel.ContainerCore.Algorithms;
using FendeVel.Database;
using FendeVel.Database.DataBase;
using FendeVel.ExpressCore;
using FendeVel.Reports;
using ParametersExport = FendeVel.Export.ParametersExport.ParametersExport;

namespace FendeVel.Example
{
    /// <summary>
    /// Экспресс-анализ одной записи: аэропорты из базы данных полётов (flights.db в папке результатов),
    /// открытие конфигурацией по умолчанию (атрибуты пишутся рядом с записью),
    /// полёты в записи, предварительный расчёт и основные показатели, экспорт CSV и недостоверных значений (.xlsx),
    /// отчёт по полёту (.docx).
    /// </summary>
    internal static class Program
    {
        /// <summary>Параметры, выгружаемые в CSV</summary>
        private static readonly string[] __MainParameters =
            { "Latitude", "Longitude", "Hбар1", "Hr1", "Vi_L", "GroundSpeed", "ψ", "Pitch_Angle", "Roll_Angle", "ny", "Fuel_Quantity", "Gross_Weight", "Xt" };

        /// <summary>
        /// Returns 0 once every output is written, 1 when the recording cannot be opened or
        /// analysed, and 2 for wrong arguments or a missing file.
        /// </summary>
        private static int Main(string[] args)
        {
            // Accepts exactly one or two arguments: the recording path and an optional output
            // folder.
            if (args.Length < 1 || args.Length > 2)
            {
                Console.Error.WriteLine("Usage: FendeVel.Example.exe <recording> [output folder]");
                return 2;
            }
            var recording = Path.GetFullPath(args[0]);
            if (!File.Exists(recording))
            {
                Console.Error.WriteLine($"File not found: {recording}");
                return 2;
            }
            // With no second argument the folder is the recording path without its extension, plus
            // "_analysis". For example, D:\rec\flight01.dat gives D:\rec\flight01_analysis.
            var output = Path.GetFullPath(args.Length > 1 ? args[1] : Path.ChangeExtension(recording, null) + "_analysis");
            var name = Path.GetFileNameWithoutExtension(recording);

            // Аэропорты и полосы - из базы данных полётов (файл SQLite в папке результатов); пустая база
            // заполняется из Data/airports.txt рядом с программой
            Directory.CreateDirectory(output);
            // The output folder is created just above, so the SQLite file named here has an
            // existing directory to live in.
            WELVOTECDatabase.ConnectionName = "Data Source=" + Path.Combine(output, "flights.db");
            DatabaseServices.Register();
            // A database failure is only reported and the run goes on. Wait wraps errors in an
            // AggregateException, so GetBaseException is used to print the inner cause.
            try { FendeVelContext.CheckAirports(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "airports.txt")).Wait(); }
            catch (Exception e) { Console.Error.WriteLine($"Flight database unavailable ({e.GetBaseException().Message}); airports from Data/airports.txt."); }

            // 1. Открытие записи конфигурацией по умолчанию
            var configuration = ExpressConfigurations.Configurations[0];
            Console.WriteLine($"Configuration: {configuration.Name}");
            Console.WriteLine($"Recording:     {recording}");
            Console.WriteLine($"Database:      {WELVOTECDatabase.ConnectionName}");
            var failed = false;
            // Returning true from the first callback continues past invalid frames. The other two
            // callbacks report a missing parameter database or an unsupported format and set
            // failed, so the check below stops the run even if a container is returned.
            var container = configuration.GetContainer(recording,
                () => { Console.WriteLine("The recording has invalid frames; continuing."); return true; },
                () => { Console.Error.WriteLine($"Cannot load the parameter database of \"{configuration.Name}\"."); failed = true; },
                file => { Console.Error.WriteLine($"Not a recording of \"{configuration.Name}\" (format not supported): {file}"); failed = true; });
            if (container is null || failed) return 1;
            Console.WriteLine($"Attributes:    {recording}.attributes");
            Console.WriteLine($"Length:        {ParametersContainer.GetTimeStr(container.MaxSeconds, 0)}");

            // 2. Полёты в записи
            var flights = container.GetFlights();
            Console.WriteLine($"Flights found: {flights.Length}");
            foreach (var f in flights)
                Console.WriteLine($"  {f.FlightNumber} {f.TailNumber} {f}");

            // 3. Предварительный расчёт и основные показатели
            var algorithms = new Algorithms(container);
            // The || short-circuits, so the preliminary calculations are not attempted when no
            // flight was found.
            if (flights.Length == 0 || !algorithms.FulfillPreliminaryCalculatons())
            {
                Console.Error.WriteLine("Express analysis is not possible for this recording (one flight with takeoff and landing is needed).");
                return 1;
            }
            // Quality figures are requested only after the preliminary calculations have
            // succeeded.
            var quality = algorithms.GetQualityOfPiloting();
            Console.WriteLine();
            Console.WriteLine($"Flight:        {algorithms.AircraftFlightNumber}  {algorithms.FlightDateTime}");
            // A runway that was not determined prints as "-", through ?. and ??, and F does the
            // same for NaN courses.
            Console.WriteLine($"Takeoff:       {AirportStr(algorithms.TakeoffAirport)} runway {algorithms.TakeoffRunway?.Name ?? "-"}  at {algorithms.TakeoffTimeStr} UTC, course {F(algorithms.CourseOnTakeoff)}°");
            Console.WriteLine($"Landing:       {AirportStr(algorithms.LandingAirport)} runway {algorithms.LandingRunway?.Name ?? "-"}  at {algorithms.LandingTimeStr} UTC, course {F(algorithms.CourseOnLanding)}°");
            Console.WriteLine($"Flight time:   {algorithms.FlightTimeStr}, block time {algorithms.BlockTimeStr}");
            Console.WriteLine($"Engines:       left {algorithms.LeftEngineStartTime} - {algorithms.LeftEngineStopTime}, right {algorithms.RightEngineStartTime} - {algorithms.RightEngineStopTime}");
            Console.WriteLine($"Fuel, kg:      at takeoff {F(algorithms.FuelWightOnTakeoff)}, at landing {F(algorithms.FuelWeightOnLanding)}, change {F(algorithms.FuelConsumptionPerFlight)}");
            Console.WriteLine($"Weight, kg:    at takeoff {F(algorithms.AircraftWeightOnTakeoff)}, at landing {F(algorithms.AircraftWeightOnLanding)}");
            Console.WriteLine($"Landing:       touchdown at {ParametersContainer.GetTimeStr(quality.TimeOfTouchdown, 1)}, threshold height {F(algorithms.RunwayThresholdHeightOnLanding)} ft, " +
                              $"air distance {F(quality.LandingAirTrajectoryLength)} m, ny max {F(quality.Ny_max, "0.00")}, " +
                              $"Vpr50/Vref50 {F(quality.Vpr50)}/{F(quality.Vref50)}, Vpr0/Vref0 {F(quality.Vpr0)}/{F(quality.Vref0)}, " +
                              $"pitch max {F(quality.PitchAngle_max, "0.0")}°, roll max {F(quality.RollAngle_max, "0.0")}°, nose gear delay {F(quality.DelayTouchTheNoseGear, "0.0")} s");

            // 4. Экспорт основных параметров в CSV и недостоверных значений в .xlsx; бортовой номер листа Info - из записи,
            // если атрибуты его не содержат
            Console.WriteLine();
            // The check above guarantees at least one flight here, so this is the first flight
            // found. Only that flight supplies the tail number and the report date.
            var flight = flights.FirstOrDefault();
            // The tail number from the recording is used only when the attributes have none, so an
            // existing value is kept.
            if (string.IsNullOrEmpty(container.Attributes.AirplaneID))
                container.Attributes.AirplaneID = flight?.TailNumber;
            var csv = Path.Combine(output, name + ".csv");
            // Each name is looked up in the container and names that give EmptyParameter are
            // dropped. A parameter missing from this recording is therefore left out instead of
            // exported empty. The export covers times from 0 to MaxSeconds.
            container.ExportCSVToAsync(csv, __MainParameters.Select(p => container[p]).Where(p => p != ParametersContainer.EmptyParameter), 0,
                container.MaxSeconds, 1, DataExport.Interpolation.Linear).Wait();
            Console.WriteLine($"CSV:           {csv}");
            var xlsx = Path.Combine(output, name + "_invalid_values.xlsx");
            ParametersExport.ExportInvalidValues(container, xlsx).Wait();
            Console.WriteLine($"Invalid values:{xlsx}");

            // 5. Отчёт по полёту
            var report = new FlightReport
            {
                AirplaneID = flight?.TailNumber,
                FlightNo = algorithms.AircraftFlightNumber,
                FlightDate = flight?.Date,
                ApTakeoffLeading = $"{algorithms.TakeoffAirport?.CodeIcao} / {algorithms.LandingAirport?.CodeIcao}",
                Course = $"{F(algorithms.CourseOnTakeoff)} / {F(algorithms.CourseOnLanding)}",
                Events = new List<EventDescription>(),
                QualityOfPilotingAppendix = true,
                QualityOfPilotingAppendixColorizing = true,
                LandingAirTrajectoryLength = quality.LandingAirTrajectoryLength,
                GlideslopeMax = quality.GlideslopeMax,
                LocalizerDeviationMax = quality.LocalizerDeviation,
                DelayTouchTheNoseGear = quality.DelayTouchTheNoseGear,
                Vpr50 = quality.Vpr50,
                Vref0 = quality.Vref0,
                Vpr0 = quality.Vpr0,
                Ny_max = quality.Ny_max,
                PitchAngle_max = quality.PitchAngle_max,
                RollAngle_max = quality.RollAngle_max,
            };
            // Save returns the written file, and its full path is printed.
            var docx = report.Save(Path.Combine(output, name + "_report.docx"));
            Console.WriteLine($"Report:        {docx.FullName}");
            return 0;
        }

        /// <summary>
        /// Formats an airport as IATA/ICAO codes followed by the English name, or "-" when there is
        /// no airport.
        /// </summary>
        private static string AirportStr(Airport airport) => airport is null ? "-" : $"{airport.CodeIata}/{airport.CodeIcao} {airport.NameEng}";

        /// <summary>
        /// NaN prints as "-". Other values use the invariant culture, so the decimal separator is
        /// always a point: F(12.345, "0.0") gives "12.3", and F(1234.6) gives "1235".
        /// </summary>
        private static string F(double value, string format = "0") => double.IsNaN(value) ? "-" : value.ToString(format, CultureInfo.InvariantCulture);
    }
}
