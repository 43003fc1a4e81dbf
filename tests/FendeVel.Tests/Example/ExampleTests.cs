/*
 * Runs the example program end to end. A synthetic recording is written to a per-test temporary
 * folder, and FendeVel.Example.exe is executed on it in a separate AppDomain. The test then checks
 * that the invalid-values workbook's Info sheet holds the tail number and that a report document
 * was written.
 */
using System;
using System.IO;
using FendeVel.Tests.Export;
using FendeVel.Tests.Support;
using Xunit;

namespace FendeVel.Tests.Example
{
    public class ExampleTests : IDisposable
    {
        private readonly string _Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "example-" + Guid.NewGuid().ToString("N"))).FullName;
        public void Dispose() => Directory.Delete(_Dir, true);

        [Fact]
        public void Example_AnalysesRecording_InvalidValuesInfoShowsTailNumber()
        {
            var recording = Path.Combine(_Dir, "flight.dat");
            SyntheticFlight.Write(recording);
            var output = Path.Combine(_Dir, "out");

            // Пример - в своём домене: его база полётов и аэропорты не смешиваются с состоянием других тестов
            var domain = AppDomain.CreateDomain("example", null, AppDomain.CurrentDomain.SetupInformation);
            // Exit code 0 is required. Unloading in finally releases the domain even when the
            // assertion fails.
            try { Assert.Equal(0, domain.ExecuteAssembly(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FendeVel.Example.exe"), new[] { recording, output })); }
            finally { AppDomain.Unload(domain); }

            var info = ParametersExportTests.ReadSheet(Path.Combine(output, "flight_invalid_values.xlsx"), "Info", out _);
            Assert.Equal("RA-89001", info["B2"]);
            Assert.True(File.Exists(Path.Combine(output, "flight_report.docx")));
        }
    }
}
