/*
 * Reads the airports data file into airport and runway objects and seeds a new database with
 * users, reference data and those airports. The file has a header line, then '|'-separated rows.
 * Adjacent rows with the same first field share one Airport, and each row may also carry a runway.
 * ToDegrees turns coordinate text into signed decimal degrees.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;

using System.Text;
using MathCore.Annotations;

namespace FendeVel.Database
{
    public class FendeVelContextInitializer : CreateDatabaseIfNotExists<FendeVelContext>
    {
        /// <summary>
        /// Expects a hemisphere letter, then degrees (2 digits for N/S in 9 characters, 3 for E/W
        /// in 10), 2 minute digits and 4 digits of hundredths of seconds. 'W037361550' gives -(37 +
        /// 36/60 + 15.50/3600) ≈ -37.6043. Empty input, any other length or any other letter
        /// returns 0, and non-digits make int.Parse throw.
        /// </summary>
        public static double ToDegrees([NotNull] string str)
        {
            str = str.Trim();
            if(str.Length == 0) return 0;

            var s      = str[0];
            var factor = s is 'N' || s is 'E' ? 1 : -1;
            var pos    = (s is 'N' || s is 'S') && str.Length == 9
                ? 2
                : (s is 'E' || s is 'W') && str.Length == 10 ? 3 : -1;
            if(pos == -1) return 0;
            var degrees = int.Parse(str.Substring(1, pos));
            var minutes = int.Parse(str.Substring(pos + 1, 2));
            var seconds = int.Parse(str.Substring(pos + 3, 4)) / 100d;
            return factor * (degrees + minutes / 60d + seconds / 3600d);
        }

        public static void GetAirports([NotNull] out List<Airport> airports, [NotNull] out List<Runway> runways)
        {
            airports = new List<Airport>();
            runways  = new List<Runway>();
            using (var airports_data_file_reader = new System.IO.StreamReader(@"data\airports.txt", Encoding.UTF8))
            {
                // A new Airport is parsed only when the first field changes, so one airport's rows
                // must be adjacent; a later repeat of an earlier id yields a second Airport.
                var prev_id   = string.Empty;
                var airport   = null as Airport;
                // Skips the header row.
                airports_data_file_reader.ReadLine();
                while (!airports_data_file_reader.EndOfStream)
                {
                    var line = airports_data_file_reader.ReadLine();
                    if (string.IsNullOrWhiteSpace(line)) continue;

                    var values = line.Split('|');
                    if (values.Length == 0) continue;

                    var id = values[0];
                    if (id != prev_id)
                    {
                        airport   = Airport.Parse(values);
                        prev_id   = id;
                    }

                    var runway = Runway.Parse(values);
                    if (runway != null)
                    {
                        runway.Airport = airport;
                        runways.Add(runway);
                    }
                    airports.Add(airport);
                }
            }
        }

        /// <summary>
        /// Everything is only added to the context here, and the single SaveChanges at the end
        /// writes it all in one call.
        /// </summary>
        protected override void Seed([NotNull] FendeVelContext context)
        {
            var user = new Identity.User { Name = "Иванов А." };
            user.SetPassword("<password-1>");
            context.Users.Add(user);
            user = new Identity.User { Name = "Петров С." };
            user.SetPassword("<password-2>");
            context.Users.Add(user);

            Airline.SeedData(context);
            Squadron.SeedData(context);
            Pilot.SeedData(context);

            GetAirports(out var airports, out var runways);

            context.Airports.AddRange(airports);
            context.Runways.AddRange(runways);

            Airplane.SeedData(context);
            Engine.SeedData(context);

            var time = new System.Diagnostics.Stopwatch();
            time.Start();
            context.SaveChanges();
        }
    }
}
