/*
 * Checks the memory-mapped indication channel end to end: a server publishes named values and a
 * trajectory under one map name, and a client opened on the same name reads them back, including
 * writes made after the client started.
 */
using System.IO.MemoryMappedFiles;
using System.Linq;
using FendeVel.Indication.MappedFile;
using Xunit;

namespace FendeVel.Tests.Indication
{
    public class FlightChannelTests
    {
        [Fact]
        public void ClientReadsWhatTheServerPublishes()
        {
            // Server and client are tied only by this name; the trajectory goes into a second map
            // named with "/Trajectory" appended.
            using var server = new FlightServer("FendeVelTestFlight");
            server.Start();
            server.TimeValue = 125.5;
            server.LatitudeValue = 55.97;
            server.GearLeftDown = true;
            server.SetTrajectory(new[] { (0d, 55.9, 37.4, 150d), (1d, 55.91, 37.41, 180d) });

            using var client = new FlightClient("FendeVelTestFlight");
            client.Start();

            // Values written before the client's Start are visible straight after it; the right
            // gear was never set, so it reads false.
            Assert.Equal(125.5, client.TimeValue);
            Assert.Equal(55.97, client.LatitudeValue);
            Assert.True(client.GearLeftValue);
            Assert.False(client.GearRightValue);
            var trajectory = client.GetTrajectory().ToArray();
            Assert.Equal(2, trajectory.Length);
            Assert.Equal((1d, 55.91, 37.41, 180d), trajectory[1]);
            // Читатель отображает столько байт за 8-байтным префиксом, сколько в нём записано
            using (var map = MemoryMappedFile.OpenExisting("FendeVelTestFlight/Trajectory"))
                Assert.Equal(2 * 32, map.CreateViewAccessor(0, 8).ReadInt64(0));

            // The client needs no restart or refresh to see a later write.
            server.LatitudeValue = 56.0;
            Assert.Equal(56.0, client.LatitudeValue);

            // The trajectory is replaced by 1000 points after the client started, and the client
            // still reads through to the last one.
            server.SetTrajectory(Enumerable.Range(0, 1000).Select(i => ((double)i, 55.9, 37.4, 150d)));
            Assert.Equal((999d, 55.9, 37.4, 150d), client.GetTrajectory().Last());
        }

        [Fact]
        public void ClientReadsShortNamesAndDecimals()
        {
            // Parameters are created before Start; the client lists them in creation order, and a
            // decimal written on the server reads back as the equal double.
            using var server = new MappedFileServer("FendeVelTestShort");
            server.Create("a");
            server.Create("bb");
            server.Start();
            server["bb"].SetDecimalValue(2.25m);

            using var client = new MappedFileClient("FendeVelTestShort");
            client.Start();

            Assert.Equal(new[] { "a", "bb" }, client.Parameters.Select(p => p.Name));
            Assert.Equal(2.25, client["bb"].GetDoubleValue());
        }
    }
}
