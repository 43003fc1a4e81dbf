/*
 * Tests of express configurations against one synthetic flight recording that ConfigurationFixture
 * writes once per test class into its own temporary folder and deletes afterwards. Most tests load
 * the recording through the first listed configuration and check the attributes saved beside it:
 * file hashes, the configuration name, and the landing runway and touchdown figures compared with
 * the synthetic flight's own description. Tests that change given attributes or need their own
 * result copy the recording first. Other tests check lookups on the configuration list, such as
 * event names and the acms/fdr twin. The class runs in the "AlgorithmsAirport" xUnit collection
 * because its constructor changes how airports are looked up, which is process-wide state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using FendeVel.Configuration;
using FendeVel.ContainerCore;
using FendeVel.Database;
using FendeVel.Tests.ExpressCore;
using FendeVel.Tests.Support;
using Xunit;

namespace FendeVel.Tests.Configuration
{
    /// <summary>Синтетический полёт SVX → PEE; аэропорты из Data/airports.txt</summary>
    public sealed class ConfigurationFixture : IDisposable
    {
        /// <summary>
        /// The folder name carries a GUID in "N" form (32 hex digits without dashes), so two runs
        /// in parallel never share a folder.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "configuration-" + Guid.NewGuid().ToString("N"));
        public readonly string FlightFile;
        /// <summary>
        /// Description of the written flight, returned by SyntheticFlight.Write; the tests compare
        /// saved attributes with its Options.Landing and Touchdown values.
        /// </summary>
        public readonly SyntheticFlight.Flight Flight;

        public ConfigurationFixture()
        {
            // The folder must exist before the recording is written into it.
            Directory.CreateDirectory(Dir);
            FlightFile = Path.Combine(Dir, "flight.dat");
            Flight = SyntheticFlight.Write(FlightFile);
        }

        /// <summary>
        /// The delete is recursive, so it also removes the attribute files and the copies the tests
        /// add to the folder.
        /// </summary>
        public void Dispose() => Directory.Delete(Dir, true);
    }

    [Collection("AlgorithmsAirport")]
    public class ExpressConfigurationTests : IClassFixture<ConfigurationFixture>
    {
        private readonly ConfigurationFixture _F;
        /// <summary>
        /// Every test that loads a recording uses the first listed configuration; its saved
        /// "configuration" attribute is expected to be the acms name checked in the first test.
        /// </summary>
        private static ExpressConfiguration Default => ExpressConfigurations.Configurations[0];

        public ExpressConfigurationTests(ConfigurationFixture Fixture)
        {
            _F = Fixture;
            // xUnit builds a new instance for each test, so this call runs before every test, not
            // once per class.
            ExpressCoreFixture.UseAirportsFile();
        }

        /// <summary>
        /// Splits "lat,lon" on the comma and parses each part with the invariant culture:
        /// "56.74,60.80" gives {56.74, 60.80}. The invariant culture is needed because the comma
        /// already separates the values, so the decimal separator must be the dot.
        /// </summary>
        private static double[] LatLon(string s) => s.Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();

        [Fact]
        public void GetContainer_DefaultConfiguration_LoadsDataAndSavesHashConfigurationAndLandingAttributes()
        {
            // Each of the three callbacks throws, so any attempt by GetContainer to ask a
            // question, to reach a database or to report a bad format would end the test; a valid
            // recording must load without any of them.
            var container = Default.GetContainer(_F.FlightFile, () => throw new InvalidOperationException("asked"),
                () => throw new InvalidOperationException("no database"), f => throw new InvalidOperationException("format"));

            Assert.True(container.IsDataFileLoaded);
            var attr = FlightAttributes.LoadAttributes(_F.FlightFile);
            Assert.Equal(new FileInfo(_F.FlightFile).ComputeHashMD5String(), attr["data_file_md5"]);
            Assert.Equal("WELVOTEC-100B (acms)", attr["configuration"]);
            Assert.Equal(Default.ExpressFile.FullName, attr["configuration_express_file"]);
            // The checksum is the CRC32 of the container's database file, with 0x4000 passed as
            // the argument, written as eight upper-case hex digits.
            Assert.Equal(new FileInfo(container.DatabaseFilePath).CRC32(0x4000).ToString("X8"), attr["config_file_crc32"]);

            var landing = _F.Flight.Options.Landing;
            Assert.Equal(landing.RunwayName, attr["landing_runway"]);
            // Секунды касания пишутся в инвариантной культуре, как и прочие числа
            Assert.InRange(double.Parse(attr["landing_runway_touchdown_time_s"], CultureInfo.InvariantCulture), _F.Flight.Touchdown - 2, _F.Flight.Touchdown + 2);
            // The touchdown time is saved twice, as seconds and as a TimeSpan string; both must
            // agree when rounded to 3 decimal places.
            Assert.Equal(double.Parse(attr["landing_runway_touchdown_time_s"], CultureInfo.InvariantCulture),
                TimeSpan.Parse(attr["landing_runway_touchdown_time"], CultureInfo.InvariantCulture).TotalSeconds, 3);
            var touchdown = LatLon(attr["landing_runway_touchdown_point"]);
            // Precision 1 compares after rounding to one decimal place, so the touchdown point
            // only has to lie within about a tenth of a degree of the runway point.
            Assert.Equal(landing.RunwayLatitude, touchdown[0], 1);
            Assert.Equal(landing.RunwayLongitude, touchdown[1], 1);
            // Глиссада 3°: высота над порогом (футы) - расстояние от порога до касания на tg 3°
            var distance = double.Parse(attr["landing_runway_distance_between_threshold_and_touchdown"], CultureInfo.InvariantCulture);
            // 0.3048 is metres per foot, so the metre distance turns into feet. Example: 300 m
            // from threshold to touchdown gives 300 × tan 3° ≈ 15.72 m, which is about 51.6 ft.
            Assert.Equal(distance * Math.Tan(3 * Math.PI / 180) / 0.3048, double.Parse(attr["landing_runway_threshold_flight_height"], CultureInfo.InvariantCulture), 5d);
        }

        [Fact]
        public async System.Threading.Tasks.Task GetContainer_SyncAndAsync_KeepGivenAttributes_FillEachEmptyOne_WriteLandingKeys()
        {
            // The same check runs once for GetContainer and once for GetContainerAsync, each on
            // its own copy; the flag is part of the name because File.Copy without overwrite
            // throws when the target file already exists.
            foreach (var sync in new[] { true, false })
            {
                var file = Path.Combine(_F.Dir, $"flight-given-{sync}.dat");
                File.Copy(_F.FlightFile, file);
                var given = FlightAttributes.LoadAttributes(file);
                // These four values are set before loading, and the test expects them to survive;
                // only attributes left empty may be filled from airport data.
                given.LandingTransitionAltitude = 4000;
                given.TakeoffAirportElevation = 700;
                given.LandingRunwayLattitude = 57.9;
                given.LandingRunwayLongitude = 56.0;
                given.SaveAttributes();

                // The ask callback answers false, and the database and format callbacks are null,
                // because a valid copy is expected to need neither of them.
                if (sync) Default.GetContainer(file, () => false, null, null);
                else await Default.GetContainerAsync(file, () => false);

                var attr = FlightAttributes.LoadAttributes(file);
                Assert.Equal(4000, attr.LandingTransitionAltitude);
                Assert.Equal(700, attr.TakeoffAirportElevation);
                Assert.Equal(57.9, attr.LandingRunwayLattitude);
                // The attributes left empty come from the airport lookup: the transition altitude
                // from the takeoff airport and the elevation from the landing airport.
                Assert.Equal(AlgorithmsAirport.GetAirportByID("SVX", "USSS").TransitionAltitude, attr.TakeoffTransitionAltitude);
                Assert.Equal(AlgorithmsAirport.GetAirportByID("PEE", "USPP").RunwayElevation, attr.LandingAirportElevation);
                Assert.Equal(_F.Flight.Options.Landing.RunwayName, attr["landing_runway"]);
            }
        }

        /// <summary>
        /// Collects every reported value in order. The lock keeps two concurrent Report calls from
        /// corrupting the list while the async load runs.
        /// </summary>
        private sealed class Reports<T> : IProgress<T>
        {
            public readonly List<T> Values = new List<T>();
            public void Report(T value) { lock (Values) Values.Add(value); }
        }

        [Fact]
        public async System.Threading.Tasks.Task GetContainerAsync_WithNotifierProgress_ReportsStageAndSavesLandingAttributes()
        {
            var file = Path.Combine(_F.Dir, "flight-async.dat");
            File.Copy(_F.FlightFile, file);
            var progress = new Reports<(double?, string, string, bool?)>();

            var container = await Default.GetContainerAsync(file, () => false, progress, default);

            Assert.Equal(file, container.CurrentFileName);
            // Only the first report is checked: no number, the stage text "Load container file",
            // no third value and true.
            Assert.Equal(((double?)null, "Load container file", (string)null, (bool?)true), progress.Values[0]);
            Assert.Equal(_F.Flight.Options.Landing.RunwayName, FlightAttributes.LoadAttributes(file)["landing_runway"]);
        }

        [Fact]
        public void GetContainer_InvalidOrUnknownFile_AsksOrReportsAndStops()
        {
            var broken = Path.Combine(_F.Dir, "broken.dat");
            // A 40-second recording with subframe 10 damaged and no parameter functions, so its
            // validity check fails.
            Arinc717RecordingWriter.Write(broken, SyntheticFlight.DefaultDatabase, 40, new Dictionary<string, Func<double, double>>(), BrokenSubframes: new[] { 10 });
            var asked = 0;
            // When the ask callback answers false, the test expects GetContainer to ask exactly
            // once, return null and leave no ".attributes" file beside the recording.
            Assert.Null(Default.GetContainer(broken, () => { asked++; return false; }, null, null));
            Assert.Equal(1, asked);
            Assert.False(File.Exists(broken + ".attributes"));

            var text = Path.Combine(_F.Dir, "notes.txt");
            File.WriteAllText(text, "not a flight recording");
            string reported = null;
            // A plain text file is not a recording: even with the ask callback answering true, the
            // result is null and the format callback receives the file's path.
            Assert.Null(Default.GetContainer(text, () => true, null, f => reported = f));
            Assert.Equal(text, reported);
        }

        [Fact]
        public void Events_MapExpressIdsToNames_EmptyForUnknownConfiguration()
        {
            var events = ExpressConfigurations.Configurations.Events;
            // Events are looked up first by configuration name and then by event id; a
            // configuration that has no events gives an empty collection, not an exception.
            Assert.Equal("Посадка", events["WELVOTEC-100B (acms)"][8]);
            Assert.Equal("Взлёт", Default.Events[3].Name);
            Assert.Empty(events["WELVOTEC-200 (acms)"]);
        }

        [Fact]
        public void GetAlternative_FindsFdrTwinOfAcms_NoneForNameWithoutType()
        {
            var acms = new ExpressConfiguration { Name = "WELVOTEC-100B (acms)" };
            var fdr = new ExpressConfiguration { Name = "WELVOTEC-100B (fdr)" };
            // A third entry with another base name but the same "(fdr)" suffix shows that a twin
            // must match the base name as well as the type.
            var list = new ExpressConfigurations { new ExpressConfiguration { Name = "WELVOTEC-200 (fdr)" }, acms, fdr };

            Assert.Same(fdr, list.GetAlternative(acms));
            Assert.Same(acms, list.GetAlternative(fdr));
            // A name without a bracketed type has no twin, so null is returned.
            Assert.Null(list.GetAlternative(new ExpressConfiguration { Name = "WELVOTEC-100B" }));
        }

        [Fact]
        public void GetContainer_AlgorithmParametersAreAnsweredByTheAnalysis()
        {
            // This overload returns an empty container, so the data file and its attributes are
            // loaded by hand before reading.
            var container = Default.GetContainer();
            Assert.True(container.LoadDataFile(_F.FlightFile));
            container.Attributes = FlightAttributes.LoadAttributes(_F.FlightFile);
            var time = container["LandingTime"];
            var height = container["LandingThresholdHeight"];
            // LandingTime and LandingThresholdHeight have no recorded words; reading them is
            // expected to take their values from the express analysis.
            container.ReadParams(time, height);

            Assert.InRange(time[0], _F.Flight.Touchdown - 2, _F.Flight.Touchdown + 2);
            Assert.InRange(height[0], 50, 150); // футы над порогом на глиссаде 3°
        }
    }
}
