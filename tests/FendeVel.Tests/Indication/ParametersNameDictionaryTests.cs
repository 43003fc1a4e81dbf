/*
 * Load reads lines of the form "number;short names;full name" and maps each comma-separated short
 * name to the full name. Lines without that shape, or with no names, add nothing. For a repeated
 * name the first mapping is kept, and a file that cannot be read gives null.
 */
using System.IO;
using FendeVel.Indication;
using Xunit;

namespace FendeVel.Tests.Indication
{
    public class ParametersNameDictionaryTests
    {
        [Fact]
        public void LoadMapsShortNamesToFullNames()
        {
            var file = Path.GetTempFileName();
            try
            {
                File.WriteAllLines(file, new[]
                {
                    "1;Vy,Vy1,VerticalSpeed;Вертикальная скорость",
                    "not a dictionary line",
                    "2;;empty names",
                    "3;Vy,Other;a later duplicate",
                });
                var names = ParametersNameDictionary.Load(file);

                Assert.Equal("Вертикальная скорость", names["Vy"]);
                Assert.Equal("Вертикальная скорость", names["Vy1"]);
                Assert.Equal("Вертикальная скорость", names["VerticalSpeed"]);
                Assert.Equal("a later duplicate", names["Other"]);
                Assert.Equal(4, names.Count);
            }
            finally { File.Delete(file); }

            Assert.Null(ParametersNameDictionary.Load(file));
        }
    }
}
