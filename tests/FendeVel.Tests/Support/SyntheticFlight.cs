/*
 * Generates complete synthetic flight recordings for tests. Simulate steps a state machine every
 * 0.125 s from parked engines through taxi, takeoff run, climb, cruise, a 3° descent along the
 * landing runway axis, touchdown, rollout and taxi, ending with engine shutdown, and stores each
 * step's State and the event times in a Flight. Write simulates the flights back to back, turns
 * every signal into a function of recording time that finds the flight and its nearest stored
 * state, and hands them to Arinc717RecordingWriter to sample at each word's time. Options.Recorded
 * lets a flight replace a computed signal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FendeVel.ContainerCore;

namespace FendeVel.Tests.Support
{
    /// <summary>
    /// Запись целого полёта для тестов и примера: запуск двигателей, руление, разбег и отрыв с ВПП аэродрома вылета,
    /// набор, крейсерский полёт, снижение, заход по глиссаде 3°, касание ВПП аэродрома назначения, пробег, руление,
    /// выключение двигателей. Траектория считается с шагом 1/8 с и пишется через <see cref="Arinc717RecordingWriter"/>
    /// в раскладке слов базы параметров (по умолчанию Databases/WELVOTEC-95B_acms530_params.xml).
    /// </summary>
    /// <example>
    /// <code>var flight = SyntheticFlight.Write(path);                         // один полёт по умолчанию
    /// var flights = SyntheticFlight.Write(path, new SyntheticFlight.Options(), // два полёта в одной записи
    ///     new SyntheticFlight.Options { Takeoff = SyntheticFlight.Airfield.Second, Landing = SyntheticFlight.Airfield.First });</code>
    /// </example>
    public static class SyntheticFlight
    {
        /// <summary>Аэродром: контрольная точка и ВПП (порог, истинный курс), превышение в футах</summary>
        public sealed class Airfield
        {
            public string Iata { get; set; }
            public string Icao { get; set; }
            /// <summary>
            /// The airfield reference point: the aircraft parks here before and after the flight,
            /// and AlongRunway projects it onto the runway axis to place lift-off and touchdown.
            /// </summary>
            public double Latitude { get; set; }
            public double Longitude { get; set; }
            /// <summary>Превышение аэродрома, фут</summary>
            public double Elevation { get; set; }
            public string RunwayName { get; set; }
            /// <summary>
            /// The runway threshold: taxiing ends here, the takeoff run starts here, and the
            /// landing aim point is measured from it.
            /// </summary>
            public double RunwayLatitude { get; set; }
            public double RunwayLongitude { get; set; }
            /// <summary>
            /// True heading in degrees; it sets the direction of the takeoff run, the final
            /// approach axis and the rollout heading.
            /// </summary>
            public double RunwayHeading { get; set; }

            /// <summary>Аэродром вылета по умолчанию (строка Data/airports.txt)</summary>
            public static Airfield First => new Airfield
            {
                Iata = "SVX", Icao = "USSS", Latitude = 56.7431, Longitude = 60.8027, Elevation = 764,
                RunwayName = "08R", RunwayLatitude = 56.7386, RunwayLongitude = 60.7819, RunwayHeading = 82
            };

            /// <summary>Аэродром назначения по умолчанию (строка Data/airports.txt)</summary>
            public static Airfield Second => new Airfield
            {
                Iata = "PEE", Icao = "USPP", Latitude = 57.9145, Longitude = 56.0212, Elevation = 404,
                RunwayName = "03", RunwayLatitude = 57.9036, RunwayLongitude = 56.0114, RunwayHeading = 31
            };
        }

        /// <summary>Параметры одного полёта</summary>
        public sealed class Options
        {
            /// <summary>
            /// First and Second build a new Airfield on every read, so changing one Options'
            /// airfield leaves the defaults and other Options untouched.
            /// </summary>
            public Airfield Takeoff { get; set; } = Airfield.First;
            public Airfield Landing { get; set; } = Airfield.Second;
            /// <summary>Время UTC начала полёта (первого отсчёта)</summary>
            public DateTime StartUtc { get; set; } = new DateTime(2023, 5, 17, 6, 30, 0);
            /// <summary>
            /// Written one character per word into Flight_Num1..8 and Tail_Num1..9 (for
            /// TailNumber), padded with spaces and cut at those counts.
            /// </summary>
            public string FlightNumber { get; set; } = "WV1234";
            public string TailNumber { get; set; } = "RA-89001";
            /// <summary>Начальное значение счётчика кадров (0..4095)</summary>
            public int FrameCounterStart { get; set; } = 100;
            /// <summary>Момент (с от начала полёта), в который счётчик кадров скачком увеличивается (перерыв записи); NaN - нет</summary>
            public double FrameCounterJumpTime { get; set; } = double.NaN;
            /// <summary>
            /// Frames added to the counter from FrameCounterJumpTime on; with the default NaN time
            /// the comparison in Write is always false, so no jump happens.
            /// </summary>
            public int FrameCounterJump { get; set; } = 700;
            /// <summary>Топливо в начале, фунты (кратно 10)</summary>
            public double Fuel { get; set; } = 12000;
            /// <summary>Масса без топлива, фунты</summary>
            public double DryWeight { get; set; } = 40000;
            /// <summary>Крейсерская высота над наиболее высоким аэродромом, фут</summary>
            public double CruiseHeight { get; set; } = 10000;
            /// <summary>Записываемые значения сигналов полёта взамен расчётных: (полёт, расчётное состояние, время записи) → значение</summary>
            internal Dictionary<string, Func<Flight, State, double, double>> Recorded { get; } = new Dictionary<string, Func<Flight, State, double, double>>();
        }

        /// <summary>Сгенерированный полёт: моменты в секундах от начала записи и значения сигналов</summary>
        public sealed class Flight
        {
            /// <summary>
            /// One State per 0.125 s step, with index 0 at Start; At picks from this list.
            /// </summary>
            internal readonly List<State> States = new List<State>();
            public Options Options { get; internal set; }
            /// <summary>Время UTC начала полёта</summary>
            public DateTime StartUtc { get; internal set; }
            /// <summary>Начало полёта в записи, с</summary>
            public double Start { get; internal set; }
            /// <summary>Длина полёта, с (целое число секунд)</summary>
            public int Duration { get; internal set; }
            public double End => Start + Duration;
            /// <summary>
            /// This and the other event moments are recording times, Start plus simulation time,
            /// set by Simulate when the matching phase change happens.
            /// </summary>
            public double LeftEngineStart { get; internal set; }
            public double RightEngineStart { get; internal set; }
            public double TaxiStart { get; internal set; }
            public double RunStart { get; internal set; }
            public double LiftOff { get; internal set; }
            public double Touchdown { get; internal set; }
            /// <summary>Конец пробега (путевая скорость 15 уз)</summary>
            public double RolloutEnd { get; internal set; }
            public double LeftEngineStop { get; internal set; }
            public double RightEngineStop { get; internal set; }

            /// <summary>Топливо, фунты, в момент записи t (меняется на 10 фунтов в моменты 4 + 8k с от начала полёта)</summary>
            public double Fuel(double t) => Options.Fuel - 10 * Math.Floor(Math.Max(0, t - Start - 4) / 8);

            /// <summary>Полётная масса, фунты (с дискретностью записи 32 фунта)</summary>
            public double GrossWeight(double t) => 32 * Math.Round((Options.DryWeight + Fuel(t)) / 32);

            internal State At(double t)
            {
                // Rounds to the nearest step and clamps to the stored range, so times before Start
                // or after the last step give the first or last state; t − Start = 1.06 s gives
                // 8.48, so step 8.
                var i = (int)Math.Round((t - Start) / __dt);
                return States[Math.Max(0, Math.Min(States.Count - 1, i))];
            }
        }

        /// <summary>
        /// One simulated step; as a struct it is copied into States, so later changes to the
        /// working state leave stored steps unchanged.
        /// </summary>
        internal struct State
        {
            /// <summary>
            /// Lat, Lon and Heading are in degrees, Speed in m/s, Altitude in metres above sea
            /// level, and Height in metres above the nearer airfield; Nx and Ny are load factors;
            /// Phase is the FlightPhase code that gets recorded.
            /// </summary>
            public double Lat, Lon, Heading, Speed, Altitude, Height, Nx, Ny, Pitch, Roll, Throttle, Phase;
            public bool LeftWow, RightWow, NoseWow, LeftEngine, RightEngine;
        }

        /// <summary>
        /// Simulation step in seconds: eight states per recorded second.
        /// </summary>
        private const double __dt = 0.125;
        private const double __Kt = 0.514444;          // м/с в узле
        private const double __Ft = 0.3048;            // м в футе
        private const double __R = 6371000;            // радиус Земли, м
        /// <summary>
        /// Glideslope angle in radians, as Math.Tan expects.
        /// </summary>
        private const double __Glide = 3 * Math.PI / 180;

        /// <summary>Файл базы параметров по умолчанию (в каталоге вывода тестов)</summary>
        public static string DefaultDatabase => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Databases", "WELVOTEC-95B_acms530_params.xml");

        /// <summary>Записать один полёт по умолчанию</summary>
        public static Flight Write(string FilePath) => Write(FilePath, DefaultDatabase, new Options())[0];

        /// <summary>Записать полёты подряд (каждый следующий - через 10 мин стоянки без записи)</summary>
        public static Flight[] Write(string FilePath, params Options[] Flights) => Write(FilePath, DefaultDatabase, Flights);

        /// <summary>Записать полёты подряд в раскладке слов заданной базы параметров</summary>
        public static Flight[] Write(string FilePath, string DatabaseFile, params Options[] Flights)
        {
            // Each flight is simulated from where the previous one ends in the recording, so the
            // data has no gap between flights.
            var flights = new Flight[Flights.Length];
            double start = 0;
            for (var i = 0; i < Flights.Length; i++)
            {
                flights[i] = Simulate(Flights[i], start);
                // Следующий полёт - не раньше чем через 10 мин после окончания предыдущего
                if (i > 0 && flights[i].StartUtc < flights[i - 1].StartUtc.AddSeconds(flights[i - 1].Duration + 600))
                    flights[i].StartUtc = flights[i - 1].StartUtc.AddSeconds(flights[i - 1].Duration + 600);
                // Only the clock is separated: the next StartUtc is at least the previous StartUtc
                // plus its Duration plus 600 s, while recording time runs on without a break.
                start = flights[i].End;
            }
            // Durations are whole seconds, so the total is whole too; it is the count of
            // one-second subframes to write.
            var seconds = (int)start;

            // The first flight whose End lies after t; times at or beyond the last End fall to the
            // last flight.
            Flight FlightAt(double t)
            {
                foreach (var f in flights) if (t < f.End) return f;
                return flights[flights.Length - 1];
            }

            // Turns a per-flight formula into a function of recording time by passing it the
            // flight, the state nearest t, and t.
            Func<double, double> Of(Func<Flight, State, double, double> value) => t =>
            {
                var f = FlightAt(t);
                return value(f, f.At(t), t);
            };

            // Every key must be an ARINC 717 parameter of the database, or
            // Arinc717RecordingWriter.Write throws ArgumentException.
            var values = new Dictionary<string, Func<double, double>>
            {
                ["Frame_Counter"] = Of((f, s, t) =>
                {
                    // The counter advances once every 4 s (four one-second subframes); with the
                    // default start of 100, 10 s into the flight gives 100 + 2 = 102.
                    var frames = (int)Math.Floor((t - f.Start) / 4);
                    // With a jump of 700 at 5 s, the same moment would give 802.
                    if (t - f.Start >= f.Options.FrameCounterJumpTime) frames += f.Options.FrameCounterJump;
                    // Wraps into 0..4095, the range stated for FrameCounterStart.
                    return (f.Options.FrameCounterStart + frames) % 4096;
                }),
                ["UTC_Hours"] = Of((f, s, t) => Utc(f, t).Hour),
                ["UTC_Minutes"] = Of((f, s, t) => Utc(f, t).Minute),
                ["UTC_Seconds"] = Of((f, s, t) => Utc(f, t).Second),
                ["Date_Day"] = Of((f, s, t) => Utc(f, t).Day),
                ["Date_Month"] = Of((f, s, t) => Utc(f, t).Month),
                ["Date_Year"] = Of((f, s, t) => Utc(f, t).Year % 100),
                ["FlightPhase"] = Of((f, s, t) => s.Phase),
                ["Latitude"] = Of((f, s, t) => s.Lat),
                ["Longitude"] = Of((f, s, t) => s.Lon),
                ["ψ"] = Of((f, s, t) => s.Heading),
                ["GroundSpeed"] = Of((f, s, t) => s.Speed / __Kt),
                ["Vi_L"] = Of((f, s, t) => Math.Max(30, s.Speed / __Kt)),
                ["Hбар1"] = Of((f, s, t) => s.Altitude / __Ft),
                ["Hr1"] = Of((f, s, t) => Math.Min(s.Height / __Ft, 5000)),
                ["Radio_Altitude_2"] = Of((f, s, t) => Math.Min(s.Height / __Ft, 5000)),
                ["Hr1_filtred"] = Of((f, s, t) => Math.Min(s.Height / __Ft, 5000)),
                ["nx"] = Of((f, s, t) => s.Nx),
                ["ny"] = Of((f, s, t) => s.Ny),
                ["Pitch_Angle"] = Of((f, s, t) => s.Pitch),
                ["Roll_Angle"] = Of((f, s, t) => s.Roll),
                ["Flight_Path_Angle"] = Of((f, s, t) => s.Pitch),
                ["Throttle_Pos_L"] = Of((f, s, t) => s.Throttle),
                ["Throttle_Pos_R"] = Of((f, s, t) => s.Throttle),
                ["Left_Gear_WOW"] = Of((f, s, t) => s.LeftWow ? 1 : 0),
                ["Right_Gear_WOW"] = Of((f, s, t) => s.RightWow ? 1 : 0),
                ["Nose_Gear_WOW"] = Of((f, s, t) => s.NoseWow ? 1 : 0),
                ["Gear_compressed"] = Of((f, s, t) => s.LeftWow && s.RightWow ? 1 : 0),
                ["Left_Engine_SOV_Closed"] = Of((f, s, t) => s.LeftEngine ? 0 : 1),
                ["Right_Engine_SOV_Closed"] = Of((f, s, t) => s.RightEngine ? 0 : 1),
                ["Fuel_Quantity"] = Of((f, s, t) => f.Fuel(t)),
                ["Gross_Weight"] = Of((f, s, t) => f.GrossWeight(t)),
                ["V2"] = t => 150,
                ["V_REF"] = t => 140,
                ["Selected_Baro_Pressure_L"] = t => 1013,
                ["Static_Pressure"] = Of((f, s, t) => 1013.25 * Math.Pow(1 - 2.25577e-5 * s.Altitude, 5.25588) * 100 / 9.80665),
                ["Ambient_Temperature"] = Of((f, s, t) => 15 - 0.0065 * s.Altitude),
                ["Total_Air_Temperature"] = Of((f, s, t) => 15 - 0.0065 * s.Altitude + s.Speed * s.Speed / 2010),
                ["Wind_Direction"] = t => 270,
                ["Wind_Speed"] = t => 10,
            };
            // Nine passes, because Tail_Num has nine words and Flight_Num eight.
            for (var i = 0; i < 9; i++)
            {
                // The for-loop variable is shared by all iterations, so each closure needs its own
                // copy.
                var n = i;
                // A character converts to its code as a double; positions past the end of the
                // string give a space.
                if (n < 8) values["Flight_Num" + (n + 1)] = Of((f, s, t) => n < f.Options.FlightNumber.Length ? f.Options.FlightNumber[n] : ' ');
                values["Tail_Num" + (n + 1)] = Of((f, s, t) => n < f.Options.TailNumber.Length ? f.Options.TailNumber[n] : ' ');
            }
            // Only signals that some flight overrides are wrapped; at times inside a flight
            // without an override, the simulated function still applies.
            foreach (var name in Flights.SelectMany(o => o.Recorded.Keys).Distinct().ToArray())
            {
                // Taken before the entry is overwritten so that the wrapper can fall back to it;
                // the name must already be a key here, or the indexer throws.
                var simulated = values[name];
                values[name] = t =>
                {
                    var f = FlightAt(t);
                    return f.Options.Recorded.TryGetValue(name, out var value) ? value(f, f.At(t), t) : simulated(t);
                };
            }
            // The writer samples each function at the time of every word its parameter occupies.
            Arinc717RecordingWriter.Write(FilePath, DatabaseFile, seconds, values);
            return flights;
        }

        /// <summary>
        /// Whole seconds since the flight's StartUtc, so the UTC fields step once per recorded
        /// second.
        /// </summary>
        private static DateTime Utc(Flight f, double t) => f.StartUtc.AddSeconds(Math.Floor(t - f.Start));

        #region Траектория

        private static double Rad(double deg) => deg * Math.PI / 180;
        private static double Deg(double rad) => rad * 180 / Math.PI;
        /// <summary>
        /// Brings any angle into [0, 360): −5 gives (−5 + 360) % 360 = 355.
        /// </summary>
        private static double Norm360(double a) => (a % 360 + 360) % 360;

        /// <summary>Расстояние по дуге большого круга, м</summary>
        private static double Distance(double lat1, double lon1, double lat2, double lon2)
        {
            var dlat = Rad(lat2 - lat1);
            var dlon = Rad(lon2 - lon1);
            var a = Math.Sin(dlat / 2) * Math.Sin(dlat / 2) + Math.Cos(Rad(lat1)) * Math.Cos(Rad(lat2)) * Math.Sin(dlon / 2) * Math.Sin(dlon / 2);
            // Haversine formula; Math.Min keeps rounding error from pushing the Asin argument
            // above 1.
            return 2 * __R * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        }

        /// <summary>Начальный истинный путевой угол на точку, град</summary>
        private static double Bearing(double lat1, double lon1, double lat2, double lon2)
        {
            var dlon = Rad(lon2 - lon1);
            var y = Math.Sin(dlon) * Math.Cos(Rad(lat2));
            var x = Math.Cos(Rad(lat1)) * Math.Sin(Rad(lat2)) - Math.Sin(Rad(lat1)) * Math.Cos(Rad(lat2)) * Math.Cos(dlon);
            // Atan2 returns −180..180 degrees; normalising turns, for example, −90 into 270.
            return Norm360(Deg(Math.Atan2(y, x)));
        }

        /// <summary>Точка на заданном удалении (м) по заданному путевому углу</summary>
        private static (double Lat, double Lon) Destination(double lat, double lon, double bearing, double distance)
        {
            var d = distance / __R;
            var b = Rad(bearing);
            var lat1 = Rad(lat);
            var lat2 = Math.Asin(Math.Sin(lat1) * Math.Cos(d) + Math.Cos(lat1) * Math.Sin(d) * Math.Cos(b));
            var lon2 = Rad(lon) + Math.Atan2(Math.Sin(b) * Math.Sin(d) * Math.Cos(lat1), Math.Cos(d) - Math.Sin(lat1) * Math.Sin(lat2));
            // Longitude is wrapped into [−180, 180).
            return (Deg(lat2), Norm360(Deg(lon2) + 180) - 180);
        }

        /// <summary>Удаление проекции точки на ось ВПП от порога, м</summary>
        private static double AlongRunway(Airfield a) =>
            Distance(a.RunwayLatitude, a.RunwayLongitude, a.Latitude, a.Longitude)
            * Math.Cos(Rad(Bearing(a.RunwayLatitude, a.RunwayLongitude, a.Latitude, a.Longitude) - a.RunwayHeading));

        /// <summary>
        /// Runs one step of the phase state machine per iteration until the aircraft is parked and
        /// both engines are stopped, then returns the Flight with its states and event times.
        /// </summary>
        private static Flight Simulate(Options o, double Start)
        {
            var f = new Flight { Options = o, Start = Start, StartUtc = o.StartUtc };
            var a = o.Takeoff;
            var b = o.Landing;
            var elev_a = a.Elevation * __Ft;
            var elev_b = b.Elevation * __Ft;
            // Cruise altitude, in metres, is CruiseHeight above the higher of the two airfields.
            var cruise = Math.Max(elev_a, elev_b) + o.CruiseHeight * __Ft;

            // Отрыв - против контрольной точки аэродрома вылета, касание - за 800 м до неё (обе точки ближе 1000 м к ней)
            var roll = Math.Max(900, Math.Min(2500, AlongRunway(a)));
            // Distance from the threshold to the touchdown aim point, kept between 300 and 1500 m.
            var aim_distance = Math.Max(300, Math.Min(1500, AlongRunway(b) - 800));
            var aim = Destination(b.RunwayLatitude, b.RunwayLongitude, b.RunwayHeading, aim_distance);
            // Both approach fixes lie on the extended runway centreline behind the aim point, 45
            // km and 20 km out, so the final descent runs straight along the runway axis.
            var fix_far = Destination(aim.Lat, aim.Lon, b.RunwayHeading + 180, 45000);
            var fix_near = Destination(aim.Lat, aim.Lon, b.RunwayHeading + 180, 20000);
            var route = new[] { fix_far, fix_near, aim };

            // Knots converted to m/s; lift_off = 145 × 0.514444 ≈ 74.6 m/s.
            const double taxi = 15 * __Kt, lift_off = 145 * __Kt, climb = 220 * __Kt, cruise_speed = 250 * __Kt, approach = 140 * __Kt;
            // Стоянки - у контрольных точек аэродромов
            var s = new State { Lat = a.Latitude, Lon = a.Longitude, Heading = Bearing(a.Latitude, a.Longitude, a.RunwayLatitude, a.RunwayLongitude), Altitude = elev_a, LeftWow = true, RightWow = true, NoseWow = true, Ny = 1, Throttle = 0 };
            // Simulator phase, kept apart from s.Phase, which is the code written to the
            // FlightPhase signal.
            var phase = 0;      // 0 стоянка, 1 руление, 2 исп. старт, 3 разбег, 4 набор/полёт, 5 пробег, 6 руление, 7 стоянка
            var t = 0.0;
            var wp = 0;
            var phase_time = 0.0;
            var touchdown_time = double.NaN;
            // Smallest distance to the aim point seen on the last leg; touchdown is forced once
            // the distance starts growing again.
            var last_to_aim = double.PositiveInfinity;

            void Move(double v, double heading)
            {
                // Advances by one 0.125 s step at speed v.
                var p = Destination(s.Lat, s.Lon, heading, v * __dt);
                s.Lat = p.Lat;
                s.Lon = p.Lon;
            }

            // Руление на точку; true - точка достигнута
            bool Taxi(double lat, double lon)
            {
                var d = Distance(s.Lat, s.Lon, lat, lon);
                // Snaps onto the target once it is within one step, so taxiing ends exactly on the
                // point instead of stepping past it.
                if (d <= s.Speed * __dt) { s.Lat = lat; s.Lon = lon; return true; }
                s.Heading = Bearing(s.Lat, s.Lon, lat, lon);
                Move(s.Speed, s.Heading);
                return false;
            }

            // Turns toward the target by at most rate degrees per second along the shorter way.
            // Heading 350 with target 10 gives d = Norm360(−160) − 180 = 20, a step of 3 × 0.125 =
            // 0.375° and roll min(25, 100) = 25.
            double Turn(double heading, double target, double rate)
            {
                var d = Norm360(target - heading + 180) - 180;
                var max = rate * __dt;
                s.Roll = Math.Sign(d) * Math.Min(25, Math.Abs(d) * 5);
                return Norm360(heading + Math.Max(-max, Math.Min(max, d)));
            }

            while (true)
            {
                // Load factors and roll are reset every step, so a phase that does not set them
                // records level, unaccelerated values.
                s.Nx = 0;
                s.Ny = 1;
                s.Roll = 0;
                switch (phase)
                {
                    case 0:
                        s.Phase = 0;
                        // The left engine starts at 30 s, the right at 50 s, and taxiing begins at
                        // 150 s.
                        if (t >= 30 && !s.LeftEngine) { s.LeftEngine = true; f.LeftEngineStart = Start + t; }
                        if (t >= 50 && !s.RightEngine) { s.RightEngine = true; f.RightEngineStart = Start + t; }
                        if (s.LeftEngine) s.Phase = 1;
                        if (t >= 150) { phase = 1; f.TaxiStart = Start + t; }
                        break;
                    case 1:
                        s.Phase = 2;
                        s.Throttle = 20;
                        s.Speed = taxi;
                        // At the threshold the aircraft stops and lines up on the runway heading;
                        // phase 2 then waits 20 s before the run.
                        if (Taxi(a.RunwayLatitude, a.RunwayLongitude)) { phase = 2; s.Speed = 0; s.Heading = a.RunwayHeading; phase_time = t; }
                        break;
                    case 2:
                        if (t - phase_time >= 20) { phase = 3; f.RunStart = Start + t; }
                        break;
                    case 3:
                        {
                            s.Phase = 3;
                            // Throttle goes from 30 to 47 once speed passes 25 kt.
                            s.Throttle = s.Speed > 25 * __Kt ? 47 : 30;
                            // Constant acceleration from v² = 2·a·s, so lift-off speed is reached
                            // exactly at the end of the roll; a 1500 m roll gives 74.6² / 3000 ≈
                            // 1.86 m/s², so Nx ≈ 0.19.
                            var acc = lift_off * lift_off / (2 * roll);
                            s.Speed += acc * __dt;
                            s.Nx = acc / 9.81;
                            Move(s.Speed, s.Heading);
                            // The nose gear leaves the ground 5 kt before lift-off, with pitch 8°.
                            if (s.Speed >= lift_off - 5 * __Kt) { s.NoseWow = false; s.Pitch = 8; }
                            if (s.Speed >= lift_off) { s.LeftWow = s.RightWow = false; phase = 4; f.LiftOff = Start + t; }
                            break;
                        }
                    case 4:
                        {
                            // Оставшийся путь до точки прицеливания по маршруту
                            var target = route[wp];
                            var to_wp = Distance(s.Lat, s.Lon, target.Lat, target.Lon);
                            // Coming within 1500 m of the far or near fix moves on to the next
                            // route point; the aim point, index 2, is the last.
                            if (wp < 2 && to_wp < 1500) { wp++; target = route[wp]; to_wp = Distance(s.Lat, s.Lon, target.Lat, target.Lon); }
                            var remaining = to_wp;
                            // Adds the legs after the current point to give the track distance
                            // left to the aim point.
                            for (var i = wp; i < 2; i++) remaining += Distance(route[i].Lat, route[i].Lon, route[i + 1].Lat, route[i + 1].Lon);

                            var height_a = s.Altitude - elev_a;
                            // The initial climb holds runway heading until above the lower of 1500
                            // ft and half the climb to cruise, or until a fix has been passed.
                            if (height_a > Math.Min(1500 * __Ft, (cruise - elev_a) / 2) || wp > 0)
                                s.Heading = Turn(s.Heading, Bearing(s.Lat, s.Lon, target.Lat, target.Lon), 3);

                            // More than 60 km of route left: 220 kt below 3000 ft above the
                            // departure field and 250 kt above it; within 60 km, 140 kt.
                            var speed = remaining > 60000 ? height_a < 3000 * __Ft ? climb : cruise_speed : approach;
                            // Speed changes by at most 0.6 m/s per second; Nx records that
                            // acceleration in g.
                            var dv = Math.Max(-0.6 * __dt, Math.Min(0.6 * __dt, speed - s.Speed));
                            s.Speed += dv;
                            s.Nx = dv / __dt / 9.81;

                            // Профиль: набор 2000 фут/мин, затем не выше глиссады 3° до точки прицеливания
                            var glide = elev_b + remaining * Math.Tan(__Glide);
                            // The target is the lower of cruise and the glideslope; 20 km from the
                            // aim the slope lies 20000 × tan 3° ≈ 1048 m above the landing field.
                            var wanted = Math.Min(cruise, glide);
                            // Vertical speed is limited to 10 m/s down and 10.16 m/s (2000 ft/min)
                            // up.
                            var vs = Math.Max(-10, Math.Min(10.16, (wanted - s.Altitude) / __dt));
                            s.Altitude += vs * __dt;
                            s.Pitch = Deg(Math.Atan2(vs, Math.Max(s.Speed, 1)));
                            if (wp == 2 && to_wp <= last_to_aim) last_to_aim = to_wp;
                            // Codes: 4 while climbing to cruise, 5 within 30 m of cruise, 6
                            // descending more than 20 km from the aim, 7 within 20 km.
                            s.Phase = wanted >= cruise ? s.Altitude < cruise - 30 ? 4 : 5 : remaining > 20000 ? 6 : 7;
                            Move(s.Speed, s.Heading);
                            // Height is measured above whichever airfield's reference point is
                            // closer.
                            s.Height = s.Altitude - (Distance(s.Lat, s.Lon, a.Latitude, a.Longitude) < Distance(s.Lat, s.Lon, b.Latitude, b.Longitude) ? elev_a : elev_b);
                            // Touchdown comes when the distance to the aim point grows again or
                            // the field elevation is reached.
                            if (wp == 2 && (to_wp > last_to_aim || s.Altitude <= elev_b + 0.01))
                            {
                                s.Altitude = elev_b;
                                s.Height = 0;
                                s.Pitch = 0;
                                s.LeftWow = s.RightWow = true;
                                s.Ny = 1.3;
                                s.Nx = -0.25;
                                touchdown_time = t;
                                f.Touchdown = Start + t;
                                phase = 5;
                            }
                            break;
                        }
                    case 5:
                        s.Phase = 8;
                        // The rollout turns to the runway heading at 1°/s; roll is cleared again
                        // after Turn sets it.
                        s.Heading = Turn(s.Heading, b.RunwayHeading, 1);
                        s.Roll = 0;
                        // The nose gear touches 2 s after the main gear, Ny stays 1.3 for the
                        // first second, and throttle is −10 for 15 s.
                        if (t - touchdown_time >= 2) s.NoseWow = true;
                        if (t - touchdown_time < 1) s.Ny = 1.3;
                        s.Throttle = t - touchdown_time < 15 ? -10 : 0;
                        // Slows at 2 m/s² down to taxi speed, where phase 6 begins.
                        s.Speed = Math.Max(taxi, s.Speed - 2 * __dt);
                        s.Nx = s.Speed > taxi ? -2 / 9.81 : 0;
                        Move(s.Speed, s.Heading);
                        if (s.Speed <= taxi) { phase = 6; phase_time = t; f.RolloutEnd = Start + t; }
                        break;
                    case 6:
                        s.Phase = 9;
                        s.Throttle = 20;
                        // Taxis to the landing airfield's reference point and stops there.
                        if (Taxi(b.Latitude, b.Longitude)) { phase = 7; s.Speed = 0; phase_time = t; }
                        break;
                    case 7:
                        s.Throttle = 0;
                        // The engines stop 60 s and 70 s after parking.
                        if (t - phase_time >= 60 && s.LeftEngine) { s.LeftEngine = false; f.LeftEngineStop = Start + t; }
                        if (t - phase_time >= 70 && s.RightEngine) { s.RightEngine = false; f.RightEngineStop = Start + t; }
                        s.Phase = s.RightEngine ? 9 : 10;
                        break;
                }
                // Pitch is recorded only during the takeoff run and in flight.
                if (phase != 4 && phase != 3) s.Pitch = 0;
                // Stores a copy of this step's working state.
                f.States.Add(s);
                t += __dt;
                // The recording ends about 100 s after parking, once the right engine is off.
                if (phase == 7 && !s.RightEngine && t - phase_time >= 100) break;
                // Stops a route that never reaches shutdown from looping for ever.
                if (t > 6 * 3600) throw new InvalidOperationException("Синтетический полёт не завершился за 6 ч");
            }
            // Rounded up to whole seconds because the writer makes one subframe per second; At
            // clamps the extra time to the last state.
            f.Duration = (int)Math.Ceiling(t);
            return f;
        }

        #endregion
    }
}
