/*
 * Reads runway records from a semicolon-separated file and maps fixed column positions into
 * RunwayInfo objects, converting numeric columns with the tolerant Safe parsers.
 */
using System.Collections.Generic;
using System.Linq;
using FendeVel.Utilities;
using FendeVel.Utilities.CSV;

// ReSharper disable once CheckNamespace
namespace FendeVel.Database {
    public static class Runways {

        /// <summary>
        /// The heading column is divided by 10, so a stored 1350 becomes 135.
        /// </summary>
        public static IEnumerable<RunwayInfo> GetRunways(string file_name) => new CSV(file_name, ';', 1, true, true, null).Select(i => new RunwayInfo
        {
            AirportICAOID      = i[5],
            ID                 = i[8],
            Latitude           = Service.ToDoubleSafe(i[20]),
            Longitude          = Service.ToDoubleSafe(i[21]),
            Length             = i[10].ToIntSafe(),
            Width              = i[24].ToIntSafe(),
            ThresholdCrossingHeight = i[23].ToIntSafe(),
            Heading            = (Service.ToDoubleSafe(i[11]) / 10)
        });

        /// <summary>
        /// The relative path resolves against the process working directory, not the assembly
        /// location.
        /// </summary>
        public static IEnumerable<RunwayInfo> GetRunways() => GetRunways("Data\\Runways.csv");

    }
}
