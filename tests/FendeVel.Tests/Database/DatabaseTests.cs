/*
 * Tests of the Entity Framework data layer and of two readers of shipped data. The database tests
 * create a TempDatabase, write through one context and read back through a new one. A new context
 * starts with an empty change tracker, so what it reads comes from the database and not from
 * objects the first context still holds. Other tests check seeding of roles and access grants, the
 * password hasher with salted and earlier unsalted hashes, the runway CSV reader, and the list of
 * flight properties shown to users.
 */
using System;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using FendeVel.Database;
using FendeVel.Database.Identity;
using Xunit;

namespace FendeVel.Tests.Database
{
    public class DatabaseTests
    {
        /// <summary>
        /// Shipped data files are read from the "Data" folder of the test output directory.
        /// </summary>
        private static string DataFile(string name) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", name);

        [Fact]
        public void FreshDatabase_Migrates_StoresAndReadsBack_AirportFlightUser()
        {
            using (var db = new TempDatabase())
            {
                using (var context = db.Context())
                {
                    var airport = new Airport { CodeIata = "SVX", CodeIcao = "USSS", Latitude = 56.7431, Longitude = 60.8027 };
                    airport.Runways.Add(new Runway { Name = "08R", Latitude = 56.7386, Longitude = 60.7819, Heading = 82 });
                    airport.Runways.Add(new Runway { Name = "26L", Latitude = 56.7424, Longitude = 60.8310, Heading = 262 });
                    // The landing runway is the first one added, which the read-back expects to be
                    // "08R".
                    var flight = new Flight { TakeoffAirport = airport, LandingAirport = airport, Mass_Start = 40000, LandingRunway = airport.Runways.First() };
                    flight.Events.Add(new Event { EventCode = 1001, Offset = 120, Parameter1 = 1.5 });
                    flight.Events.Add(new Event { EventCode = 2002, Offset = 360, Parameter1 = 2.5 });
                    context.Flights.Add(flight);
                    var user = new User { Name = "Иванов А." };
                    user.SetPassword("<password-1>");
                    // Single needs exactly one Admin role to exist in the fresh database before
                    // this test seeds anything.
                    user.Roles.Add(context.Roles.Single(r => r.Name == Role.Admin));
                    context.Users.Add(user);
                    context.SaveChanges();
                }

                using (var context = db.Context())
                {
                    // The Include calls load the events, the takeoff airport's runways and the
                    // landing runway together with the flight.
                    var flight = context.Flights.Include(f => f.Events).Include(f => f.TakeoffAirport.Runways).Include(f => f.LandingRunway).Single();
                    Assert.Equal("USSS", flight.TakeoffAirport.CodeIcao);
                    // Both lists are sorted before comparing, because the database does not
                    // guarantee row order.
                    Assert.Equal(new[] { "08R", "26L" }, flight.TakeoffAirport.Runways.Select(r => r.Name).OrderBy(n => n));
                    Assert.Equal("08R", flight.LandingRunway.Name);
                    Assert.Equal(40000, flight.Mass_Start);
                    Assert.Equal(new[] { 1001, 2002 }, flight.Events.Select(e => e.EventCode).OrderBy(c => c));

                    var user = context.Users.Include(u => u.Roles).Single();
                    Assert.Equal("Иванов А.", user.Name);
                    Assert.Equal(Role.Admin, user.Roles.Single().Name);
                }
            }
        }

        [Fact]
        public void RoleSeed_AfterFunctionalitySeed_GrantsAdminFullAccessOnce()
        {
            using (var db = new TempDatabase())
            {
                using (var context = db.Context())
                {
                    // Functionalities are seeded before roles, and the checks below expect one
                    // Admin grant of full access.
                    ApplicationFunctionality.SeedData(context);
                    Role.SeedData(context);
                }
                using (var context = db.Context())
                {
                    Assert.Equal(new[] { Role.Admin, Role.Manager, Role.User }, context.Roles.Select(r => r.Name).OrderBy(n => n).ToArray());
                    // Single also checks that exactly one grant row exists.
                    var grant = context.ApplicationFunctionalityRoleAccess.Include(a => a.Role).Include(a => a.Functionality).Single();
                    Assert.Equal(Role.Admin, grant.Role.Name);
                    Assert.Equal(ApplicationFunctionality.FullAccess, grant.Functionality.Name);
                    Assert.Equal(ApplicationFunctionalityAccessLevel.Full, grant.Level);
                }
            }
        }

        [Fact]
        public void PasswordHasher_VerifiesRightPassword_RejectsWrongOne()
        {
            var user = new User { Name = "Петров С." };
            user.SetPassword("<password-2>");
            var hasher = new PasswordHasher();

            Assert.True(hasher.VerifyHashedPassword(user, user.Password, "<password-2>"));
            Assert.False(hasher.VerifyHashedPassword(user, user.Password, "<password-1>"));
            // Хеш зависит от имени: после переименования прежний пароль не подходит
            user.Name = "Петров C.";
            Assert.False(hasher.VerifyHashedPassword(user, user.Password, "<password-2>"));
        }

        [Fact]
        public void PasswordHasher_SaltsEachHash_StillVerifiesEarlierForm()
        {
            var user = new User { Name = "Сидоров В." };
            user.SetPassword("<password-3>");
            var first = user.Password;
            user.SetPassword("<password-3>");
            var hasher = new PasswordHasher();

            // Соль случайна: тот же пароль даёт другой хеш, и оба подходят
            Assert.NotEqual(first, user.Password);
            Assert.True(hasher.VerifyHashedPassword(user, first, "<password-3>"));
            Assert.True(hasher.VerifyHashedPassword(user, user.Password, "<password-3>"));
            // Хеш прежнего вида (SHA-256 пароля с именем), уже записанный в базу, подходит по-прежнему
            var earlier = new SHA256Managed().ComputeHash(Encoding.UTF8.GetBytes("<password-3>" + user.Name));
            // The earlier form is an unsalted SHA-256 of the UTF-8 bytes of the password followed
            // by the name; the hasher must still accept it.
            Assert.True(hasher.VerifyHashedPassword(user, earlier, "<password-3>"));
            // A wrong password must still be rejected against a hash of the earlier form.
            Assert.False(hasher.VerifyHashedPassword(user, earlier, "<password-2>"));
        }

        [Fact]
        public void GetRunways_ReadsShippedCsv()
        {
            // ToArray reads the CSV once, so the checks below do not read the file again.
            var runways = Runways.GetRunways(DataFile("Runways.csv")).ToArray();

            var rwy = runways.Single(r => r.AirportICAOID == "USSS" && r.ID == "08R");
            // The last argument sets precision: values must match to 6 decimal places.
            Assert.Equal(82.0, rwy.Heading, 6);
            Assert.Equal(3025, rwy.Length);
            Assert.Equal(60, rwy.Width);
            Assert.Equal(56.7386, rwy.Latitude, 6);
            Assert.Contains(runways, r => r.AirportICAOID == "UUEE" && r.ID == "24L");
        }

        [Fact]
        public void GetFlightProperties_ListsNumericPropertiesWithDisplayNames()
        {
            var properties = WELVOTECDatabase.GetFlightProperties();
            var names = properties.Select(p => p.PropertyName).ToArray();

            // The display name is expected to come from the property's description, or, as Vz_End
            // shows, to fall back to the property name.
            Assert.Equal("Mass at start", properties.Single(p => p.PropertyName == nameof(Flight.Mass_Start)).DisplayName);
            Assert.Equal(nameof(Flight.Vz_End), properties.Single(p => p.PropertyName == nameof(Flight.Vz_End)).DisplayName);
            // The flag property IsIns is listed, while the key, the foreign key, the comment and
            // the date are not.
            Assert.Contains(nameof(Flight.IsIns), names);
            Assert.DoesNotContain(nameof(Flight.FlightId), names);
            Assert.DoesNotContain(nameof(Flight.TakeoffAirport_AirportId), names);
            Assert.DoesNotContain(nameof(Flight.Comment), names);
            Assert.DoesNotContain(nameof(Flight.TakingDateTime), names);
        }
    }
}
