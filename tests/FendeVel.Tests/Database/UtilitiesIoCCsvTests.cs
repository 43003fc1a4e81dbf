using System;
using System.IO;
using System.Linq;
using FendeVel.Utilities.CSV;
using FendeVel.Utilities.IoC;
using Xunit;

namespace FendeVel.Tests.Database
{
    public class UtilitiesIoCCsvTests
    {
        [Fact]
        public void Csv_ReadsShippedFile_RowsIndexedByColumn()
        {
            var rows = new CSV(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Runways.csv"), ';', 1, true, true, null).ToArray();

            Assert.Equal(28, rows.Length);
            Assert.All(rows, row => Assert.Equal(25, row.Length));
            var row0 = rows[0];
            Assert.Equal("UUEE", row0[5]);
            Assert.Equal("06L", row0[8]);
            Assert.Equal(3200, row0[10].ToIntSafe());
        }

        [Fact]
        public void ServiceManager_ResolvesRegistered_FailsOnUnregistered()
        {
            var manager = new ServiceManager();
            var created = 0;
            manager.Register(() => new MemoryStream(new byte[++created]));

            Assert.NotSame(manager.GetRequired<MemoryStream>(), manager.ServiceAccessor<MemoryStream>().ServiceRequired);
            Assert.Equal(2, created);
            Assert.Throws<InvalidOperationException>(() => manager.GetRequired<StringWriter>());
        }
    }
}
