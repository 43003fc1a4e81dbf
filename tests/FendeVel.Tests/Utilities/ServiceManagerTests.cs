/*
 * Checks that ServiceManager calls a registered factory on each resolution and throws
 * InvalidOperationException for an unregistered type.
 */
using System;
using System.IO;
using System.Linq;
using FendeVel.Utilities.IoC;
using Xunit;

namespace FendeVel.Tests.Utilities
{
    public class ServiceManagerTests
    {
        [Fact]
        public void ServiceManager_ResolvesRegistered_FailsOnUnregistered()
        {
            var manager = new ServiceManager();
            var created = 0;
            // Each call bumps created, so two resolutions give two distinct streams and leave
            // created at 2.
            manager.Register(() => new MemoryStream(new byte[++created]));

            Assert.NotSame(manager.GetRequired<MemoryStream>(), manager.ServiceAccessor<MemoryStream>().ServiceRequired);
            Assert.Equal(2, created);
            Assert.Throws<InvalidOperationException>(() => manager.GetRequired<StringWriter>());
        }
    }
}
