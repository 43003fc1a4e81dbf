/*
 * Checks flight splitting, express-analysis preliminary calculations, piloting quality, attribute
 * filling, meteo values, the Xt centre of gravity and express file loading. Each check runs
 * against synthetic recordings whose true event times SyntheticFlight reports. ExpressCoreFixture
 * writes one SVX to PEE flight once for the class and loads it with its Algorithms. Other tests
 * write variants into the fixture folder. AlgorithmsAirport keeps a shared airport list, so the
 * test constructor reinstalls the file's list, and the AlgorithmsAirport collection keeps these
 * tests from running in parallel with others in that collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FendeVel.ContainerCore;
using FendeVel.Database;
using FendeVel.ExpressCore;
using FendeVel.Tests.Support;
using Xunit;

namespace FendeVel.Tests.ExpressCore
{
    /// <summary>Записанный синтетический полёт SVX → PEE и аэропорты из Data/airports.txt</summary>
    public sealed class ExpressCoreFixture : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "express-" + Guid.NewGuid().ToString("N"));
        public readonly SyntheticFlight.Flight Flight;
        public readonly ParametersContainer Container;
        public readonly Algorithms Algorithms;

        public ExpressCoreFixture()
        {
            Directory.CreateDirectory(Dir);
            UseAirportsFile();
            var path = Path.Combine(Dir, "flight.dat");
            Flight = SyntheticFlight.Write(path);
            Container = Load(path);
            // One Algorithms instance is shared by every test in the class. Several tests call
            // FulfillPreliminaryCalculatons on it again before reading results.
            Algorithms = new Algorithms(Container);
        }

        /// <summary>Аэропорты с полосами из файла, которым AlgorithmsAirport пользуется без базы данных</summary>
        public static void UseAirportsFile() => AlgorithmsAirport.InitializeAirports(Airports());

        /// <summary>Аэропорты с полосами из Data/airports.txt</summary>
        public static Airport[] Airports() => Airport.GetAirports(null, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "airports.txt")).ToArray();

        /// <summary>Контейнер базы по умолчанию с загруженной записью; начальная центровка в атрибутах - 25 % САХ</summary>
        public static ParametersContainer Load(string path)
        {
            var dpc = ParametersContainer.LoadContainer(SyntheticFlight.DefaultDatabase);
            Assert.True(dpc.LoadDataFile(path));
            dpc.Attributes = FlightAttributes.LoadAttributes(path);
            dpc.Attributes.Xt = 25;
            return dpc;
        }

        public void Dispose() => Directory.Delete(Dir, true);
    }

    [Collection("AlgorithmsAirport")]
    public class ExpressCoreTests : IClassFixture<ExpressCoreFixture>
    {
        private readonly ExpressCoreFixture _F;

        public ExpressCoreTests(ExpressCoreFixture Fixture)
        {
            _F = Fixture;
            // xUnit builds a new test class for each test, so this undoes any custom list a
            // previous test installed, such as the one in RunwayChoice.
            ExpressCoreFixture.UseAirportsFile();
        }

        private string Path_(string name) => Path.Combine(_F.Dir, name);

        [Fact]
        public void GetFlights_FindsTheGeneratedFlightAndRecordingSpan()
        {
            // Assert.Single fails unless exactly one flight is found.
            var flight = Assert.Single(_F.Container.GetFlights());
            var f = _F.Flight;
            // Начало - через 120 с после начала записи (до руления), конец - последний кадр записи
            Assert.InRange(flight.TimeStart, 0, f.TaxiStart);
            // The end may fall up to 8 s before the last recorded second.
            Assert.InRange(flight.TimeFinish, f.End - 8, f.End);
            Assert.Equal("WV1234", flight.FlightNumber);
            Assert.Equal("RA-89001", flight.TailNumber);
            Assert.Equal("17.05.23", flight.Date);

            var (first, last, start, end) = AlgorithmsFlightDividing.GetFrameCounterInfo(_F.Container);
            Assert.Equal(100, first);
            // The counter starts at 100 and advances once per 4 s frame, so the last value is
            // first plus (Duration - 1) / 4.
            Assert.Equal(100 + (f.Duration - 1) / 4, last);
            Assert.Equal(f.StartUtc, start);
            Assert.Equal(f.StartUtc.AddSeconds(f.Duration - 1), end);
        }

        [Fact]
        public async Task GetFlightsAsync_SplitsRecordingOfTwoFlights()
        {
            var path = Path_("two.dat");
            // The second flight flies back from PEE to SVX with flight number WV1235, so the split
            // can be checked by number as well as by time.
            var generated = SyntheticFlight.Write(path, new SyntheticFlight.Options(),
                new SyntheticFlight.Options { Takeoff = SyntheticFlight.Airfield.Second, Landing = SyntheticFlight.Airfield.First, FlightNumber = "WV1235" });
            var dpc = ExpressCoreFixture.Load(path);

            var flights = await dpc.GetFlightsAsync();

            Assert.Equal(2, flights.Length);
            for (var i = 0; i < 2; i++)
            {
                Assert.InRange(flights[i].TimeStart, generated[i].Start, generated[i].TaxiStart);
                Assert.InRange(flights[i].TimeFinish, generated[i].End - 8, generated[i].End);
            }
            Assert.Equal(new[] { "WV1234", "WV1235" }, flights.Select(f => f.FlightNumber));
            // Запись двух полётов не годится для экспресс-анализа
            Assert.False(new Algorithms(dpc).FulfillPreliminaryCalculatons());
        }

        [Fact]
        public void FrameCounter_RollOverKeepsOneFlight_RecordingGapSplitsIt()
        {
            // Счётчик от 3900 проходит 4095 → 0 на ~800-й секунде полёта
            var rolled = Path_("rolled.dat");
            SyntheticFlight.Write(rolled, new SyntheticFlight.Options { FrameCounterStart = 3900 });
            var rolled_dpc = ExpressCoreFixture.Load(rolled);
            Assert.Single(rolled_dpc.GetFlights());

            // Перерыв записи в крейсерском полёте: счётчик скачком +700 кадров
            var gap = Path_("gap.dat");
            SyntheticFlight.Write(gap, new SyntheticFlight.Options { FrameCounterJumpTime = 1800 });
            var gap_dpc = ExpressCoreFixture.Load(gap);
            Assert.Equal(2, gap_dpc.GetFlights().Length);

            // Проверка кадров: переход через 4095 - не сбой, скачок счётчика - сбой в окрестности 1800 с
            var rolled_algorithms = new Algorithms(rolled_dpc);
            Assert.True(rolled_algorithms.FulfillPreliminaryCalculatons());
            // The counter roll-over must not be reported as a frame-time fault.
            Assert.Empty(rolled_algorithms.CheckDataFrameTimes());
            var gap_algorithms = new Algorithms(gap_dpc);
            gap_algorithms.FulfillPreliminaryCalculatons();
            // Assert.All passes on an empty list, so NotEmpty is also needed to prove that the
            // jump was reported.
            Assert.All(gap_algorithms.CheckDataFrameTimes(), t => Assert.InRange(t, 1790, 1800));
            Assert.NotEmpty(gap_algorithms.CheckDataFrameTimes());
        }

        [Fact]
        public void PreliminaryCalculation_GivesAirportsRunwayAndTouchdown()
        {
            var algorithms = _F.Algorithms;
            Assert.True(algorithms.FulfillPreliminaryCalculatons());

            Assert.Equal("SVX", algorithms.TakeoffAirport?.CodeIata);
            Assert.Equal("PEE", algorithms.LandingAirport?.CodeIata);
            Assert.Equal(SyntheticFlight.Airfield.First.RunwayName, algorithms.TakeoffRunway?.Name);
            Assert.Equal(SyntheticFlight.Airfield.Second.RunwayName, algorithms.LandingRunway?.Name);
            // Takeoff run start, lift-off and landing are allowed ±0.5 s around the generator's
            // times, and touchdown ±1 s.
            Assert.InRange(algorithms.SecTakeoffBegin, _F.Flight.RunStart - 0.5, _F.Flight.RunStart + 0.5);
            Assert.InRange(algorithms.TakeoffTimeInSec, _F.Flight.LiftOff - 0.5, _F.Flight.LiftOff + 0.5);
            Assert.InRange(algorithms.LandingTimeInSec, _F.Flight.Touchdown - 0.5, _F.Flight.Touchdown + 0.5);
            Assert.InRange(algorithms.TimeOfTouchdown, _F.Flight.Touchdown - 1, _F.Flight.Touchdown + 1);
            // Сглаженная траектория записана на отсчётах широты
            Assert.Equal(_F.Container["Latitude"].Values.ValuesCount, _F.Container["LatitudeSmooth"].Values.ValuesCount);

            var quality = algorithms.GetQualityOfPiloting();
            Assert.InRange(quality.TimeOfTouchdown, _F.Flight.Touchdown - 1, _F.Flight.Touchdown + 1);
            // A precision of 0 compares after rounding to whole units.
            Assert.Equal(140, quality.Vref0, 0); // V_REF is found by its mark and read on lookup
        }

        [Fact]
        public void RunwayChoice_TakesHeadingDifferenceTheShortWayRound()
        {
            // Полосы 36 в 1,1 км к югу от контрольных точек облетаются курсом 359°, в списке аэропортов их курс 1°
            SyntheticFlight.Airfield North(SyntheticFlight.Airfield a)
            {
                // Moving the runway point 0.01° of latitude south places it about 1.1 km from the
                // airport reference point.
                a.RunwayName = "36";
                a.RunwayHeading = 359;
                a.RunwayLatitude = a.Latitude - 0.01;
                a.RunwayLongitude = a.Longitude;
                return a;
            }
            var path = Path_("north.dat");
            SyntheticFlight.Write(path, new SyntheticFlight.Options { Takeoff = North(SyntheticFlight.Airfield.First), Landing = North(SyntheticFlight.Airfield.Second) });
            var airports = ExpressCoreFixture.Airports();
            foreach (var airport in airports.Where(a => a.CodeIata == "SVX" || a.CodeIata == "PEE"))
                airport.Runways = new List<Runway> { new Runway { Name = "36", Heading = 1, Latitude = airport.Latitude - 0.01, Longitude = airport.Longitude, Airport = airport } };
            // This replaces the shared airport list. The next test's constructor restores the list
            // from the file.
            AlgorithmsAirport.InitializeAirports(airports);

            var algorithms = new Algorithms(ExpressCoreFixture.Load(path));

            Assert.True(algorithms.FulfillPreliminaryCalculatons());
            // The course reported is the recorded 359°, not the list's 1°.
            Assert.Equal(359, algorithms.CourseOnTakeoff);
            Assert.Equal("36", algorithms.TakeoffRunway?.Name);
            Assert.Equal("36", algorithms.LandingRunway?.Name);
        }

        [Fact]
        public void LandingAirDistance_IntegratesNxInG()
        {
            Assert.True(_F.Algorithms.FulfillPreliminaryCalculatons());
            var quality = _F.Algorithms.GetQualityOfPiloting();
            // Копия записи: nx = -0.05 g в течение 2 с до прохода 10 фут
            var options = new SyntheticFlight.Options();
            // Nx is overridden to -0.05 only in the 2 s ending at Time10; every other sample keeps
            // the generator's value.
            options.Recorded["nx"] = (f, s, t) => t > quality.Time10 - 2 && t <= quality.Time10 ? -0.05 : s.Nx;
            var path = Path_("braking.dat");
            SyntheticFlight.Write(path, options);

            var algorithms = new Algorithms(ExpressCoreFixture.Load(path));
            Assert.True(algorithms.FulfillPreliminaryCalculatons());
            var braking = algorithms.GetQualityOfPiloting();

            Assert.Equal(quality.TimeOfTouchdown, braking.TimeOfTouchdown);
            // Потеря скорости 0.05 * 9.80665 м/с² растёт 2 с, затем держится до касания
            var loss = 0.05 * 9.80665 * (2 * 2 / 2.0 + 2 * (quality.TimeOfTouchdown - quality.Time10));
            Assert.InRange(quality.LandingAirTrajectoryLength - braking.LandingAirTrajectoryLength, loss * 0.9, loss * 1.1);
        }

        [Fact]
        public void FillEmptyAttributes_FillsDateFlightNumberAirportsAndElevations()
        {
            // No recording is written under this name, so every value checked below must come from
            // the fixture's Algorithms.
            var attributes = FlightAttributes.LoadAttributes(Path_("attributes.dat"));

            Assert.True(_F.Algorithms.FillEmptyAttributes(attributes));

            Assert.Equal(_F.Flight.StartUtc, attributes.FlightDate);
            Assert.Equal("WV1234", attributes.FlightNo);
            Assert.Equal("SVX", attributes.AirportDepartureIATA);
            Assert.Equal("USSS", attributes.AirportDepartureICAO);
            Assert.Equal("PEE", attributes.AirportDestinationIATA);
            Assert.Equal("USPP", attributes.AirportDestinationICAO);
            // Elevations are compared with the runway elevation of the airport list entry found by
            // both codes.
            Assert.Equal(AlgorithmsAirport.GetAirportByID("SVX", "USSS").RunwayElevation, attributes.TakeoffAirportElevation);
            Assert.Equal(AlgorithmsAirport.GetAirportByID("PEE", "USPP").RunwayElevation, attributes.LandingAirportElevation);
        }

        [Fact]
        public void MeteoAlgorithm_GivesWindSpeedInMetresPerSecondAndPressureInHectopascals()
        {
            Assert.True(_F.Algorithms.FulfillPreliminaryCalculatons());
            // Записан ветер 10 уз: 10 * 1.852 / 3.6 м/с
            Assert.Equal(10 * 1.852 / 3.6, _F.Algorithms.MeteoAlgorithm(TableAlgorithmMoment.Landing, MeteoParameter.WindSpeed), 3);
            // Статическое давление записано в кгс/м², алгоритм даёт гПа (около 1000 гПа у земли)
            Assert.InRange(_F.Algorithms.MeteoAlgorithm(TableAlgorithmMoment.Takeoff, MeteoParameter.Pressure), 900, 1013.25);
        }

        [Fact]
        public void MeteoAlgorithm_LowApproach_ReadsLandingWindAtLanding()
        {
            // Полёт PEE → SVX на 100 фут над SVX: за 600 с до посадки нет момента на 200 выше неё; ветер 30 уз со второй половины полёта
            var options = new SyntheticFlight.Options { Takeoff = SyntheticFlight.Airfield.Second, Landing = SyntheticFlight.Airfield.First, CruiseHeight = 100 };
            // Wind is 10 kt during the first half of the flight and 30 kt after it, so takeoff and
            // landing must read different values.
            options.Recorded["Wind_Speed"] = (f, s, t) => t - f.Start < f.Duration / 2 ? 10 : 30;
            var path = Path_("low.dat");
            SyntheticFlight.Write(path, options);
            var algorithms = new Algorithms(ExpressCoreFixture.Load(path));

            Assert.True(algorithms.FulfillPreliminaryCalculatons());
            // The expected values are about 5.144 m/s at takeoff and 15.433 m/s at landing.
            Assert.Equal(10 * 1.852 / 3.6, algorithms.MeteoAlgorithm(TableAlgorithmMoment.Takeoff, MeteoParameter.WindSpeed), 3);
            Assert.Equal(30 * 1.852 / 3.6, algorithms.MeteoAlgorithm(TableAlgorithmMoment.Landing, MeteoParameter.WindSpeed), 3);
        }

        [Fact]
        public void Xt_ReadThroughContainer_EqualsHandCalculation()
        {
            var xt = _F.Container["Xt"];
            _F.Container.ReadParams(xt);

            // Начальные значения - через 64 с от начала записи: топливо 11930 фунтов, масса 51936 фунтов, Xt 25 % САХ
            const double lb = 2.20462, density = 0.785, cax = 3.0632, reference = 14.6818;
            // Masses are converted from pounds to kilograms. Fuel volume is mass divided by
            // density.
            double g0 = 51936 / lb, f0 = 11930 / lb;
            var x0 = 25 * cax / 100 + reference;                                   // 15.4476 м
            var v0 = f0 / density;                                                 // ~6893 л: строки 6900 л - 15.885 м, 6800 л - 15.905 м
            // The fuel arm is interpolated linearly between the two tank table rows around the
            // volume.
            var arm0 = 15.885 + (15.905 - 15.885) / (6800 - 6900) * (v0 - 6900);
            var dry = g0 - f0;
            // The dry mass's arm comes from the initial balance by taking the fuel moment out of
            // the total moment.
            var dry_x = (g0 * x0 - f0 * arm0) / dry;

            // На 1600-й секунде топлива 10010 фунтов: ~5784 л, строки 5800 л - 15.895 м, 5700 л - 15.865 м
            Assert.Equal(10010, _F.Flight.Fuel(1600));
            var f1 = 10010 / lb;
            var v1 = f1 / density;
            var arm1 = 15.895 + (15.865 - 15.895) / (5700 - 5800) * (v1 - 5800);
            // At 1600 s the fuel moment is recomputed with the new arm and added to the unchanged
            // dry moment, then divided by the new total mass.
            var x1 = (f1 * arm1 + dry * dry_x) / (dry + f1);
            // The arm is converted back to percent of cax measured from reference, the inverse of
            // x0.
            var expected = (x1 - reference) * 100 / cax;

            // The container's Xt sample at index 1600 must match to 3 decimals.
            Assert.Equal(expected, xt[1600], 3);
        }

        [Fact]
        public void Express_ReadsEventsOfShippedExpressFile()
        {
            // Loads the express definition shipped in the Expresses folder next to the test
            // binaries.
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Expresses", "WELVOTEC-95B_acms530_express.xml");

            var express = Express.Load(new FileInfo(file), _F.Container);

            Assert.Same(_F.Container, express.Container);
            Assert.Contains(express.Events, e => e.Id == 1 && e.Name == "Запуск двигателей");
            // GetEvents must return the same event ids, in the same order, as a full load.
            Assert.Equal(express.Events.Select(e => e.Id), Express.GetEvents(file).Select(e => e.Id));
        }
    }
}
