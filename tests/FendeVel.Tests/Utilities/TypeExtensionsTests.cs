/*
 * Checks that GetPropertyPathTree and WritePropertyInfoToFile stop at a property whose type
 * repeats an enclosing type, so Node.Next ends the walk instead of recursing.
 */
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using FendeVel.Utilities.WPF.Extensions;
using Xunit;

namespace FendeVel.Tests.Utilities
{
    public class TypeExtensionsTests
    {
        public class Node
        {
            public string Name { get; set; }
            public Node Next { get; set; }
        }

        public class Flight
        {
            public Node First { get; set; }
            public string Number { get; set; }
        }

        [Fact]
        public async Task TypeHoldingItself_EndsThePathsAndTheTree()
        {
            var skip = new[] { typeof(string) };
            // Next is absent from the paths but still listed in the file dump, indented two spaces
            // under First, with nothing beneath it.
            Assert.Equal(new[] { "First.Name", "Number" }, typeof(Flight).GetPropertyPathTree(skip));

            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".txt");
            try
            {
                await typeof(Flight).WritePropertyInfoToFile(file, skip, MemberTypes.All);
                Assert.Equal(new[] { "First", "  Name", "  Next", "Number" }, File.ReadAllLines(file));
            }
            finally { File.Delete(file); }
        }
    }
}
