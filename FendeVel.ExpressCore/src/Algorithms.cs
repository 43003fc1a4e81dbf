/*
 * Derives flight summary figures from time-indexed parameters in a ParametersContainer: phase
 * times, engine running times, fuel and weight, airports and runways, landing geometry and
 * piloting-quality values. FulfillPreliminaryCalculatons, or its async twin, has to run first. It
 * rejects records with more than one flight, loads the catalog's parameters and computes phase
 * times in AlgorithmsReadinesses. It then looks up airports and writes Kalman-filtered and
 * Gaussian-smoothed coordinate series back into the catalog. Most public values compute on first
 * read, cache in a nullable field, and return NaN, -1 or "<no info>" for missing inputs.
 * LandingAirport, CourseOnLanding and LandingRunway chain into the threshold, touchdown and
 * overflight figures that FillEmptyAttributes copies out.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Data;
using System.Text;
using System.Threading.Tasks;
using MathCore;
using MathCore.Annotations;
using MathCore.Geolocation;
using MathCore.Vectors;
using FendeVel.ContainerCore;
using FendeVel.Database;
using System.IO;

namespace FendeVel.ExpressCore
{
    /// <summary>Класс расчёта конечных параметров по массивам данных с заданной дискретностью</summary>
    public class Algorithms
    {
        #region Параметры в секундах/метрах

        #region Параметры полётного задания

        #region Вспомогательные параметры

        /// <summary>
        /// Backing field for Parameters. Many members below read _Parameter directly rather than
        /// through Parameters, so they depend on the catalog already existing;
        /// FulfillPreliminaryCalculatons creates it when it builds AlgorithmsReadinesses from
        /// Parameters.
        /// </summary>
        private AlgorithmsParametersCatalog _Parameter;

        /// <summary>
        /// Creates the catalog on first access, bound to the same container, and reuses it
        /// afterwards, so every algorithm reads one shared set of Parameter objects, including the
        /// derived Filtred and Smooth series written during the preliminary pass.
        /// </summary>
        [NotNull]
        public AlgorithmsParametersCatalog Parameters => _Parameter ?? (_Parameter = new AlgorithmsParametersCatalog(_DPC));

        #endregion

        /// <summary>
        /// Source of all recorded data: parameter values by time, record length in MaxSeconds, UTC
        /// conversion, flight attribute defaults, and the data and database files that are hashed.
        /// </summary>
        private readonly FendeVel.ContainerCore.ParametersContainer _DPC;

        /// <summary>
        /// Phase times (run, takeoff, landing, stop, approach and others) used as anchors by nearly
        /// every algorithm. It stays null until a preliminary calculation runs, so reading a
        /// dependent getter before that fails with a NullReferenceException.
        /// </summary>
        private AlgorithmsReadinesses _Readiness;

        public Algorithms(ParametersContainer DPC) { _DPC = DPC; }

        /// <summary>
        /// Sentinels for missing results: string getters return NoInfo, integer getters iNoInfo and
        /// double getters dNoInfo (NaN), so callers can test doubles with double.IsNaN.
        /// </summary>
        private const string NoInfo = "<no info>";
        private const int iNoInfo = -1;
        private const double dNoInfo = double.NaN;

        /// <summary>
        /// Scan step of 0.125 s, which is 8 samples per second and matches the Frequency of 8 given
        /// to the filtered coordinate series; __dt05 is its half and serves as the trapezoid
        /// factor.
        /// </summary>
        private const double __dt = 0.125;
        private const double __dt05 = __dt / 2;

        /// <summary>
        /// Set only by the synchronous preliminary calculation once every step has succeeded; it
        /// makes later synchronous calls return true at once. The async variant neither reads nor
        /// sets it.
        /// </summary>
        private bool _CalculationCompleted;

        /// <summary>Выполнение основного расчёта с заполнением основных временных сдвигов</summary>
        public bool FulfillPreliminaryCalculatons()
        {
            // Repeated calls, for example from FillEmptyAttributes, skip the whole pass, so
            // parameters are read and filtered once per instance.
            if (_CalculationCompleted) return true;

            // A fresh readiness object replaces any previous one before anything else, so phase
            // times belong to the current pass.
            _Readiness = new AlgorithmsReadinesses(_DPC, Parameters);

            // Flight division runs before parameters are read; a record holding two or more
            // flights stops the pass with false and leaves _CalculationCompleted unset. A record
            // with zero or one flight goes on.
            var flights = AlgorithmsFlightDividing.DivideFlights(_DPC);
            if (flights.Length > 1)
                return false;

            // Loads every parameter of the catalog from the container. This must come before the
            // readiness calculation and every indexer read below, which would otherwise see empty
            // series.
            _DPC.ReadParams(Parameters.Parameters);
            // Fills the phase times, including TakeoffTime and LandingTime, that the airport
            // lookup below samples.
            _Readiness.CalculateReadinessesAndPhases();

            {
                // Takes the position at the takeoff and landing moments, finds the nearest known
                // airport and keeps it only when it lies within 5000 by GPS.LengthBetween. A
                // rejected match leaves the field null, so the lazy TakeoffAirport or
                // LandingAirport getter repeats the lookup later under the same rule.
                Parameter Longitude = _Parameter.Longitude;
                var airport_longitude = Longitude[_Readiness.TakeoffTime];

                Parameter Latitude = _Parameter.Latitude;
                var airport_lattitude = Latitude[_Readiness.TakeoffTime];

                var airport = AlgorithmsAirport.GetClosestAirport(airport_lattitude, airport_longitude);
                if (GPS.LengthBetween(airport.Latitude, airport.Longitude, airport_lattitude, airport_longitude) <= 5000)
                    _TakeoffAirport = airport;

                airport_longitude = Longitude[_Readiness.LandingTime];
                airport_lattitude = Latitude[_Readiness.LandingTime];
                airport = AlgorithmsAirport.GetClosestAirport(airport_lattitude, airport_longitude);
                if (GPS.LengthBetween(airport.Latitude, airport.Longitude, airport_lattitude, airport_longitude) <= 5000)
                    _LandingAirport = airport;
            }

            // Kalman filtering writes LatitudeFiltred and LongitudeFiltred, which the threshold
            // crossing, touchdown and stop point algorithms read later.
            CalmanFiltring();

            // Smoothing fails on an empty latitude series or when the latitude and longitude
            // counts differ; the whole pass then returns false without marking itself complete,
            // while the Kalman results already written stay in place.
            if (!ApplyGaussianFilter(_Parameter.Latitude, _Parameter.Longitude, out var lat_smooth, out var lon_smooth))
                return false;

            if (_Parameter.Ang_Nwhl.Values.ValuesCount > 0)
                CoordinatesClarification();

            // Smoothed values are paired by index with the registered times of Latitude, the
            // series they were computed from.
            var time_array = _Parameter.Latitude.Values.RegistredValues.Select(v => v.Time).ToArray();

            // The smoothed series take the raw latitude frequency because their samples are
            // written at the raw latitude times.
            var frequency = _Parameter.Latitude.Frequency;
            _Parameter.LatitudeSmooth.Frequency = frequency;
            _Parameter.LongitudeSmooth.Frequency = frequency;

            // Both loaders are sized to the record length and disposed by the using blocks after
            // all points are added, before the pass is marked complete.
            var max_time = _DPC.MaxSeconds;
            using (var loader_latitude = _Parameter.LatitudeSmooth.LoadData(max_time))
            using (var loader_longitude = _Parameter.LongitudeSmooth.LoadData(max_time))
            {
                // Writes one smoothed latitude and longitude per registered latitude time; the
                // arrays from ApplyGaussianFilter have one slot per raw latitude value.
                for (var i = 0; i < time_array.Length; i++)
                {
                    var time = time_array[i];
                    loader_latitude.Add(time, lat_smooth[i]);
                    loader_longitude.Add(time, lon_smooth[i]);
                }
            }

            // Reached only when flight division, reading, filtering and smoothing all succeeded.
            _CalculationCompleted = true;
            return _CalculationCompleted;
        }

        /// <summary>Выполнить расчёт в асинхронном режиме</summary>
        public async Task<bool> FulfillPreliminaryCalculatonsAsync(IProgress<string> Information = null, IProgress<(double Value, string Message)> Progress = null, CancellationToken Cancel = default)
        {
            // Unlike the synchronous version, this does not check or set _CalculationCompleted, so
            // each call repeats the full pass and rebuilds the readiness object.
            _Readiness = new AlgorithmsReadinesses(_DPC, Parameters);

            // Information receives short stage captions in Russian, one per stage, while Progress
            // receives numeric progress from flight division, container reading and readiness
            // calculation.
            Information?.Report("Поиск полётов");
            var flights = await AlgorithmsFlightDividing.DivideFlightsAsync(_DPC, Progress, Cancel).ConfigureAwait(false);

            if (flights.Length > 1)
                return false;

            // Adapts progress messages that carry an integer percentage into fractions for the
            // container and readiness steps: a value of 45 becomes 0.45 with the same message.
            var container_progress = Progress.Select(((int Value, string Message) v) => (v.Value / 100d, v.Message));

            Information?.Report("Заполнение параметров из файла");
            // Same ordering rule as the synchronous path: parameters must be read before phase
            // times are computed.
            await _DPC.ReadParamsAsync(Parameters.Parameters, container_progress, Cancel).ConfigureAwait(false);

            Information?.Report("Расчёт готовностей");
            await _Readiness.CalculateReadinessesAndPhasesAsync(container_progress, Cancel);

            Information?.Report("Поиск аэропортов");
            {
                Parameter Longitude = _Parameter.Longitude;
                var airport_longitude = Longitude[_Readiness.TakeoffTime];

                Parameter Latitude = _Parameter.Latitude;
                var airport_lattitude = Latitude[_Readiness.TakeoffTime];

                // Same 5000 acceptance rule as the synchronous lookup, through the asynchronous
                // airport search.
                var airport = await AlgorithmsAirport.GetClosestAirportAsync(airport_lattitude, airport_longitude);
                if (GPS.LengthBetween(airport.Latitude, airport.Longitude, airport_lattitude, airport_longitude) <= 5000)
                    _TakeoffAirport = airport;

                airport_longitude = Longitude[_Readiness.LandingTime];
                airport_lattitude = Latitude[_Readiness.LandingTime];
                airport = await AlgorithmsAirport.GetClosestAirportAsync(airport_lattitude, airport_longitude);
                if (GPS.LengthBetween(airport.Latitude, airport.Longitude, airport_lattitude, airport_longitude) <= 5000)
                    _LandingAirport = airport;
            }

            Information?.Report("Фильтрация траекторий");
            // Kalman filtering and Gaussian smoothing run at the same time on the thread pool.
            // Both read the raw Latitude and Longitude series but write different ones (Filtred
            // versus Smooth), and the method goes on only after both finish.
            await Task.WhenAll(
              Task.Run(CalmanFiltring, Cancel),
              Task.Run(() =>
              {
                  // Here a smoothing failure only ends this task; the method still reports success
                  // below, whereas the synchronous path returns false in this case.
                  if (!ApplyGaussianFilter(_Parameter.Latitude, _Parameter.Longitude, out var lat_smooth, out var lon_smooth))
                      return;

                  if (_Parameter.Ang_Nwhl.Values.ValuesCount > 0)
                      CoordinatesClarification();

                  // ReSharper disable PossibleMultipleEnumeration
                  var time_array = _Parameter.Latitude.Values.RegistredValues.Select(v => v.Time).ToArray();
                  // ReSharper restore PossibleMultipleEnumeration

                  var Smooth_Latitude = _Parameter.LatitudeSmooth;
                  var Smooth_Longitude = _Parameter.LongitudeSmooth;

                  var max_time = _DPC.MaxSeconds;
                  using (var loader_latitude = Smooth_Latitude.LoadData(max_time))
                  using (var loader_longitude = Smooth_Longitude.LoadData(max_time))
                  {
                      var points_count = time_array.Length;

                      for (var i = 0; i < points_count; i++)
                      {
                          var time = time_array[i];
                          loader_latitude.Add(time, lat_smooth[i]);
                          loader_longitude.Add(time, lon_smooth[i]);
                      }
                  }
              }, Cancel));

            // Reaching this point means flight division found at most one flight; it does not tell
            // whether smoothing succeeded.
            Information?.Report("Подготовка алгоритмов завершена");
            return true;
        }

        /// <summary>Найти время смещения границ фреймов</summary>
        [NotNull]
        public IEnumerable<double> CheckDataFrameTimes()
        {
            // Because this is an iterator, the check and the exception run on the first MoveNext,
            // not when the method is called. The scan walks the record in whole seconds and
            // compares the frame counter at t with its value 4 s later.
            if (_Parameter.Frame_Counter.ID == 0) throw new InvalidOperationException("Параметр нумирации фреймов отсутствует в контейнере");
            var t = 0.0;
            while (t < _DPC.MaxSeconds)
            {
                var a = _Parameter.Frame_Counter[time: t];
                var b = _Parameter.Frame_Counter[time: t + 4];
                // A pair is accepted when the counter advanced by exactly 1 or stayed equal;
                // anything else is reported unless it is the step from 4095 to 0. Example: 10 then
                // 11 passes, 10 then 14 yields t, and 4095 then 0 passes.
                if (!(b - a).Equals(1) && !a.Equals(b))
                    if (!a.Equals(4095) || !b.Equals(0))
                    {
                        // After a reported time the scan moves 1.5 s instead of 1 s: the 0.5 here
                        // plus the usual increment below.
                        yield return t; t += 0.5;
                    }
                t++;
            }
        }
        #endregion

        #region Расход топлива за полётное задание

        /// <summary>
        /// Cache for the engine-running fuel figure, including the NaN stored for invalid inputs.
        /// </summary>
        private double? _FuelConsumptionOnEnginesActionPeriod;
        /// <summary>Расход топлива за работу двигателей по шагам</summary>
        public double FuelConsumptionOnEnginesActionPeriod
        {
            get
            {
                if (_FuelConsumptionOnEnginesActionPeriod != null) return _FuelConsumptionOnEnginesActionPeriod.Value;

                var fuel_quantity = _Parameter.Fuel_Quantity;
                var left_engine_sov = _Parameter.Left_Engine_SOV_Closed;
                var right_engine_sov = _Parameter.Right_Engine_SOV_Closed;

                // Any invalid input caches NaN, so later reads do not retry.
                if (!fuel_quantity.IsValid || !left_engine_sov.IsValid || !right_engine_sov.IsValid)
                    return (_FuelConsumptionOnEnginesActionPeriod = dNoInfo).Value;

                // Starting at the landing time, moves forward in 1 s steps while either valve
                // parameter reads 0, stopping at the record end; the result is the first second at
                // or after landing where both read non-zero.
                var time_landing = _Readiness.LandingTime;
                while ((left_engine_sov[time_landing] == 0 || right_engine_sov[time_landing] == 0) && time_landing < _DPC.MaxSeconds)
                    time_landing++;

                var time_run = fuel_quantity[_Readiness.LaunchingTime];
                var launching_to_landing = fuel_quantity[time: time_landing];

                // The difference between the two fuel readings is multiplied by 0.4535924 and
                // rounded. Example: 12000 at launch and 9000 later give (9000 − 12000) × 0.4535924
                // = −1360.8, stored as −1361, so consumption comes out negative when fuel was
                // burned.
                return (_FuelConsumptionOnEnginesActionPeriod = Math.Round((launching_to_landing - time_run) * 0.4535924)).Value;
            }
        }

        /// <summary>Расход топлива за полётное задание по шагам</summary>
        public double FuelConsumptionPerFlight => _Parameter.Fuel_Quantity.IsValid && TakeoffTimeIsValid && _Parameter.GroundSpeed.IsValid ? FuelMassAlterationFromRunToLanding * .4535924 : dNoInfo;
        #endregion

        #region Системные параметры
        #region Дата и время полёта

        /// <summary>
        /// Cache for the formatted date and time; a missing-data result is cached as "&lt;no
        /// info&gt;" as well.
        /// </summary>
        private string _FlightDateTime;
        /// <summary>Время полёта на устройстве записи</summary>
        public string FlightDateTime
        {
            get
            {
                if (_FlightDateTime != null)
                    return _FlightDateTime;

                var Date_Day = _Parameter.Date_Day;
                var Date_Month = _Parameter.Date_Month;
                var Date_Year = _Parameter.Date_Year;
                // Day, month and year each have to exist, be valid and hold values; the first
                // failure returns and caches NoInfo.
                if (Date_Day == null || !Date_Day.IsValid || Date_Day.Values == null || Date_Day.Values.ValuesCount <= 0)
                    return _FlightDateTime = NoInfo;
                if (Date_Month == null || !Date_Month.IsValid || Date_Month.Values == null || Date_Month.Values.ValuesCount <= 0)
                    return _FlightDateTime = NoInfo;
                if (Date_Year == null || !Date_Year.IsValid || Date_Year.Values == null || Date_Year.Values.ValuesCount <= 0)
                    return _FlightDateTime = NoInfo;

                // Date parts are sampled at the run moment and truncated to integers.
                var time = _Readiness.RunTime;
                var date = (int)Date_Day[time];
                var month = (int)Date_Month[time];
                var year = (int)Date_Year[time];

                // The time-of-day part comes from the UTC time at second 0 of the record, not from
                // the run moment. The hh format shows only the hours component of the TimeSpan, so
                // a value past 24 h loses its days.
                var utc_date = TimeSpan.FromSeconds(_DPC.GetUTCTime(0));
                // Each part gets at least two digits: day 5, month 3, year 21 become "05.03.21".
                // FillEmptyAttributes parses this with the pattern "dd.MM.yy HH:mm:ss", so a year
                // recorded with four digits produces a string that pattern does not accept.
                var utc_date_str = string.Format("{0:D2}.{1:D2}.{2:D2}", date, month, year);
                utc_date_str = utc_date_str.Replace(" ", "0");
                return _FlightDateTime = $"{utc_date_str} {utc_date:hh\\:mm\\:ss}";
            }
        }
        #endregion

        #region Номер бортового среза

        /// <summary>
        /// Cache for the trimmed registration string, including the NoInfo result.
        /// </summary>
        private string _AircraftFlightNumber;
        /// <summary>Бортовой номер ВС</summary>
        public string AircraftFlightNumber
        {
            get
            {
                if (_AircraftFlightNumber != null) return _AircraftFlightNumber;

                // All eight characters are sampled at the takeoff moment.
                var time = _Readiness.TakeoffTime;

                var flight_num1 = _Parameter.Flight_Num1;
                var flight_num2 = _Parameter.Flight_Num2;
                var flight_num3 = _Parameter.Flight_Num3;
                var flight_num4 = _Parameter.Flight_Num4;
                var flight_num5 = _Parameter.Flight_Num5;
                var flight_num6 = _Parameter.Flight_Num6;
                var flight_num7 = _Parameter.Flight_Num7;
                var flight_num8 = _Parameter.Flight_Num8;

                // Any invalid character parameter makes the whole number unknown.
                if (!flight_num1.IsValid || !flight_num2.IsValid || !flight_num3.IsValid || !flight_num4.IsValid
                    || !flight_num5.IsValid || !flight_num6.IsValid || !flight_num7.IsValid || !flight_num8.IsValid)
                    return _AircraftFlightNumber = NoInfo;

                // Each value is cast to byte, which truncates the fractional part.
                var n = new byte[]
                {
                (byte) flight_num1[time], (byte) flight_num2[time], (byte) flight_num3[time], (byte) flight_num4[time],
                (byte) flight_num5[time], (byte) flight_num6[time], (byte) flight_num7[time], (byte) flight_num8[time],
                };

                // Control codes, space, tilde and anything above are turned into spaces so the
                // string is printable and Trim removes padding at the ends. Example:
                // 'A','B','1','2',0,0,0,0 gives "AB12".
                for (var i = 0; i < n.Length; i++)
                    if (n[i] <= 32 || n[i] >= 126)
                        n[i] = 32;

                return _AircraftFlightNumber = System.Text.Encoding.ASCII.GetString(n).Trim();
            }
        }
        #endregion
        #endregion

        #region Параметры разрушения

        #region Промежуточное разрушение
        /// <summary>
        /// Reads the accumulated damage parameter found by the mark "Damage" and returns its growth
        /// from t1 to t2, or NaN when that parameter is not valid. The four properties below cover
        /// the whole record, the airborne part, and the ground parts before takeoff and after
        /// landing.
        /// </summary>
        public double GetDamage(double t1, double t2)
        {
            var damage = _DPC.GetParameterByMark("Damage", 0);

            return damage.IsValid ? damage[t2] - damage[t1] : dNoInfo;
        }

        public double DamageOnFullFlight => GetDamage(0, _DPC.MaxSeconds);
        public double DamageOnAir => GetDamage(_Readiness.TakeoffTime, _Readiness.LandingTime);
        public double DamageOnGroundOnTakeoff => GetDamage(0, _Readiness.TakeoffTime);
        public double DamageOnGroundOnLanding => GetDamage(_Readiness.LandingTime, _DPC.MaxSeconds);
        #endregion

        #endregion

        #region Перемещения дополнительного бака сбора топлива

        /// <summary>
        /// Fuel at landing minus fuel at the run moment, in recorded units; negative when fuel was
        /// burned. The landing weight adds this change to the takeoff gross weight.
        /// </summary>
        public double FuelMassAlterationFromRunToLanding => _Parameter.Fuel_Quantity[_Readiness.LandingTime] - _Parameter.Fuel_Quantity[_Readiness.RunTime];

        #endregion

        /// <summary>
        /// Truncates the container's UTC time for the given moment to whole seconds.
        /// </summary>
        public int GetUtcSeconds(double time) => (int)_DPC.GetUTCTime(time);

        /// <summary>
        /// Fills only the attributes that are empty when the call begins, after running the
        /// synchronous preliminary calculation. Returns false if that calculation fails or no
        /// landing airport is found; in the second case the date, number and takeoff fields are
        /// already written.
        /// </summary>
        public bool FillEmptyAttributes(FlightAttributes attributes)
        {
            // Presence flags are captured before the calculation so only fields empty on entry
            // receive values.
            var flight_date = attributes.FlightDate.HasValue;
            var flight_no = !string.IsNullOrEmpty(attributes.FlightNo);
            var airport_departure_id = !string.IsNullOrEmpty(attributes.AirportDepartureID);
            var airport_destination_id = !string.IsNullOrEmpty(attributes.AirportDestinationID);
            var takeoff_transition_altitude = attributes.TakeoffTransitionAltitude.HasValue;
            var landing_transition_altitude = attributes.LandingTransitionAltitude.HasValue;
            var takeoff_airport_elevation = attributes.TakeoffAirportElevation.HasValue;
            var landing_airport_elevation = attributes.LandingAirportElevation.HasValue;
            var landing_runway_lattitude = attributes.LandingRunwayLattitude.HasValue;
            var landing_runway_longitude = attributes.LandingRunwayLongitude.HasValue;

            if (!FulfillPreliminaryCalculatons())
                return false;

            // A parse failure, for example on the "<no info>" string, is swallowed and FlightDate
            // stays empty.
            if (!flight_date)
                try { attributes.FlightDate = DateTime.ParseExact(FlightDateTime, "dd.MM.yy HH:mm:ss", CultureInfo.InvariantCulture); }
                catch (Exception) { }
            if (!flight_no)
                attributes.FlightNo = AircraftFlightNumber;
            // Returns the airport stored by the preliminary pass or performs the lookup now.
            var takeoff_airport = TakeoffAirport;
            if (takeoff_airport != null)
            {
                if (!airport_departure_id)
                {
                    attributes.AirportDepartureIATA = takeoff_airport.CodeIata;
                    attributes.AirportDepartureICAO = takeoff_airport.CodeIcao;
                }

                if (!takeoff_transition_altitude)
                {
                    attributes.TakeoffTransitionAltitude = takeoff_airport.TransitionAltitude;
                    attributes.TakeoffTransitionLevel = takeoff_airport.TransitionLevel;
                }

                if (!takeoff_airport_elevation)
                    attributes.TakeoffAirportElevation = takeoff_airport.RunwayElevation;
            }

            var landing_airport = LandingAirport;
            if (landing_airport == null)
                return false;

            if (!airport_destination_id)
            {
                attributes.AirportDestinationIATA = landing_airport.CodeIata;
                attributes.AirportDestinationICAO = landing_airport.CodeIcao;
            }

            if (!landing_transition_altitude)
            {
                attributes.LandingTransitionAltitude = landing_airport.TransitionAltitude;
                attributes.LandingTransitionLevel = landing_airport.TransitionLevel;
            }

            if (!landing_airport_elevation)
                attributes.LandingAirportElevation = landing_airport.RunwayElevation;

            // Runway coordinates that were already given are kept; nothing else is left to fill.
            if (landing_runway_lattitude && landing_runway_longitude)
                return true;

            // With a landing runway its threshold coordinates are used; otherwise the airport's
            // own coordinates, but only when both are positive, so an airport with a negative
            // latitude or longitude leaves these fields empty.
            var landing_runway = LandingRunway;
            if (landing_runway != null)
            {
                attributes.LandingRunwayLattitude = landing_runway.Latitude;
                attributes.LandingRunwayLongitude = landing_runway.Longitude;
            }
            else if (landing_airport.Latitude > 0 && landing_airport.Longitude > 0)
            {
                attributes.LandingRunwayLattitude = landing_airport.Latitude;
                attributes.LandingRunwayLongitude = landing_airport.Longitude;
            }

            return true;
        }

        /// <summary>
        /// Same filling rules as FillEmptyAttributes, except that a missing landing airport only
        /// skips the landing fields; the method then goes on to write extended attributes,
        /// including file hashes.
        /// </summary>
        public async Task<bool> FillEmptyAttributesAsync(FlightAttributes attributes, IProgress<string> Inforamtion = null, IProgress<(double Value, string Message)> Progress = null, CancellationToken Cancel = default)
        {
            // The hash tasks start first so they run while the flight is processed; they are
            // awaited near the end.
            var data_file_md5 = _DPC.DataFile.ComputeHashMD5StringAsync();
            var config_file_md5 = _DPC.DatabaseFile.ComputeHashMD5StringAsync();
            // The database CRC32 is stored below as eight uppercase hex digits.
            var config_file_crc32_task = _DPC.DatabaseFile.CRC32Async(16384, Cancel);

            var flight_date = attributes.FlightDate.HasValue;
            var flight_no = !string.IsNullOrEmpty(attributes.FlightNo);
            var airport_departure_id = !string.IsNullOrEmpty(attributes.AirportDepartureID);
            var airport_destination_id = !string.IsNullOrEmpty(attributes.AirportDestinationID);
            var takeoff_transition_altitude = attributes.TakeoffTransitionAltitude.HasValue;
            var landing_transition_altitude = attributes.LandingTransitionAltitude.HasValue;
            var takeoff_airport_elevation = attributes.TakeoffAirportElevation.HasValue;
            var landing_airport_elevation = attributes.LandingAirportElevation.HasValue;
            var landing_runway_lattitude = attributes.LandingRunwayLattitude.HasValue;
            var landing_runway_longitude = attributes.LandingRunwayLongitude.HasValue;

            Inforamtion?.Report("Расчёт алгоритмов");
            if (!await FulfillPreliminaryCalculatonsAsync(Inforamtion, Progress, Cancel)) return false;
            // TryParseExact with surrounding whitespace allowed; on failure FlightDate stays
            // empty.
            if (!flight_date && DateTime.TryParseExact(FlightDateTime, "dd.MM.yy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out var flight_date_time))
                attributes.FlightDate = flight_date_time;
            if (!flight_no)
                attributes.FlightNo = AircraftFlightNumber;
            var takeoff_airport = TakeoffAirport;
            if (takeoff_airport != null)
            {
                if (!airport_departure_id)
                {
                    attributes.AirportDepartureIATA = takeoff_airport.CodeIata;
                    attributes.AirportDepartureICAO = takeoff_airport.CodeIcao;
                }

                if (!takeoff_transition_altitude)
                {
                    attributes.TakeoffTransitionAltitude = takeoff_airport.TransitionAltitude;
                    attributes.TakeoffTransitionLevel = takeoff_airport.TransitionLevel;
                }

                if (!takeoff_airport_elevation)
                    attributes.TakeoffAirportElevation = takeoff_airport.RunwayElevation;
            }

            var landing_airport = LandingAirport;

            if (landing_airport != null)
            {
                if (!airport_destination_id)
                {
                    attributes.AirportDestinationIATA = landing_airport.CodeIata;
                    attributes.AirportDestinationICAO = landing_airport.CodeIcao;
                }

                if (!landing_transition_altitude)
                {
                    attributes.LandingTransitionAltitude = landing_airport.TransitionAltitude;
                    attributes.LandingTransitionLevel = landing_airport.TransitionLevel;
                }

                if (!landing_airport_elevation)
                    attributes.LandingAirportElevation = landing_airport.RunwayElevation;

                // Runway coordinates are filled when either one is missing, and then both are
                // overwritten.
                if (!landing_runway_lattitude || !landing_runway_longitude)
                {
                    var landing_runway = LandingRunway;
                    if (landing_runway != null)
                    {
                        attributes.LandingRunwayLattitude = landing_runway.Latitude;
                        attributes.LandingRunwayLongitude = landing_runway.Longitude;
                    }
                    else if (landing_airport.Latitude > 0 && landing_airport.Longitude > 0)
                    {
                        attributes.LandingRunwayLattitude = landing_airport.Latitude;
                        attributes.LandingRunwayLongitude = landing_airport.Longitude;
                    }
                }
            }

            #region Расширенные атрибуты

            // Extended attributes are written whether or not a landing airport was found, as
            // strings with numbers in invariant culture, so the decimal separator is a point.
            attributes["config_file_name"] = _DPC.DatabaseFilePath;

            var format = new PointFormat();
            format.culture = CultureInfo.InvariantCulture;

            attributes["overflight_length"] = OverflightLandingRunwayFace.ToString(format.culture);
            attributes["landing_runway_threshold_flight_height"] = RunwayThresholdHeightOnLanding.ToString(format.culture);

            // Example of the point format: Vector2D(37.5, 55.75) becomes "55.750000, 37.500000".
            attributes["landing_runway_threshold_crossing_point"] = FormatPoint(RunwayThresholdCrossingPointOnLanding, ref format);
            attributes["landing_runway_threshold_point"] = FormatPoint(LandingRunwayThresholdPoint, ref format);
            attributes["landing_runway_touchdown_point"] = FormatPoint(TouchdownPoint, ref format);

            var threshold_point = LandingRunwayThresholdPoint;
            var touchdown_point = TouchdownPoint;
            // Same distance as overflight_length, computed again from fresh copies of the cached
            // points.
            attributes["landing_runway_distance_between_threshold_and_touchdown"] = GPS.LengthBetween(ref threshold_point, ref touchdown_point).ToString(format.culture);
            // Two forms of the touchdown moment: 3725.5 s becomes "01:02:05.5000000" as a TimeSpan
            // string and "3725.500" as seconds with three decimals.
            attributes["landing_runway_touchdown_time"] = TimeSpan.FromSeconds(TimeOfTouchdown).ToString();
            attributes["landing_runway_touchdown_time_s"] = TimeOfTouchdown.ToString("0.000", format.culture);

            {
                // The runway name is stored only when it is not blank, so an earlier value under
                // that key survives.
                var landing_runway = LandingRunway?.Name;
                if (!string.IsNullOrWhiteSpace(landing_runway))
                    attributes["landing_runway"] = landing_runway;
            }

            // All three hash tasks are awaited together, so a hashing failure surfaces here, after
            // the flight attributes were written.
            await Task.WhenAll(data_file_md5, config_file_md5, config_file_crc32_task)
                .ConfigureAwait(false);
            attributes["data_file_md5"] = await data_file_md5.ConfigureAwait(false);
            attributes["config_file_md5"] = await config_file_md5.ConfigureAwait(false);
            attributes["config_file_crc32"] = (await config_file_crc32_task.ConfigureAwait(false))
                                                     .ToString("X8");

            #endregion

            return true;
        }
        #endregion

        #region Алгоритмы параметров в заданные моменты времени

        /// <summary>Вычислить длину траектории</summary>
        private double PathLength(double TimeBegin, double TimeEnd)
        {
            // Integrates ground speed, converted from knots to m/s, with the trapezoid rule at
            // __dt steps. Returns NaN if ground speed is invalid and 0 for an empty interval;
            // reversed bounds are swapped, so the length is not signed.
            var path = 0.0;

            var p = _Parameter.GroundSpeed; if (!p.IsValid) return double.NaN;
            var KnotsToMetersPerSecond = 0.514444444444444444444444444445;
            if (TimeBegin.Equals(TimeEnd)) return 0;
            if(TimeBegin > TimeEnd)
            {
                var swap = TimeEnd;
                TimeEnd = TimeBegin;
                TimeBegin = swap;
            }

            var GroundSpeed_0 = p[TimeBegin] * KnotsToMetersPerSecond;

            // Each step adds the pair of speeds at the ends of one __dt segment, covering segments
            // up to the last grid point before TimeEnd. Example: 0 to 1 s at a constant 100 kn
            // sums seven segments, 7 × 2 × 51.444 × 0.0625 ≈ 45.0 m.
            for (var i = TimeBegin + __dt; i < TimeEnd; i += __dt)
            {
                var GroundSpeed_1 = p[i] * KnotsToMetersPerSecond;
                path += GroundSpeed_0 + GroundSpeed_1;
                GroundSpeed_0 = GroundSpeed_1;
            }

            return path * __dt05;
        }

        /// <summary>
        /// Double integration of nx. Speed starts from ground speed converted from knots and
        /// projected onto the horizontal by the cosine of the flight path angle. Each step adds the
        /// trapezoid of two nx samples, times g (nx is in g), to the speed. The path is the
        /// trapezoid sum of speeds times dt/2.
        /// </summary>
        private double PathLengthByAccelerationIntegration(double TimeBegin, double TimeEnd)
        {
            var Path = 0.0;

            // Flight path angle and ground speed at the start give the initial horizontal speed in
            // m/s.
            var flight_path_angle = _Parameter.Flight_Path_Angle[TimeBegin];

            var start_speed = _Parameter.GroundSpeed[TimeBegin] * 0.514444444444444 * Math.Cos(flight_path_angle * Angle.ToRadians);

            Parameter nxProperty = _Parameter.nx;
            var dt = nxProperty.TimeStep;
            var nxVal = nxProperty.Values;
            var Values = nxVal.RegistredValues;
            // ValueIndexOf maps the interval ends to indices of registered nx values; the loop
            // also reads Values[i + 1], so the end index must leave room for one more sample.
            var index0 = nxVal.ValueIndexOf(TimeBegin);
            var last = nxVal.ValueIndexOf(TimeEnd);
            for (var i = index0; i < last; i++)
            {
                // The left start_speed is read before the parenthesised assignment updates it, so
                // each step adds old plus new speed. The increment uses the fixed half step __dt05
                // with nx in g, while the final sum is scaled by nx's own TimeStep. With nx at 0,
                // speed stays v and n steps give 2nv × dt/2 = n·v·dt.
                Path += start_speed + (start_speed += ((float)Values[i] + (float)Values[i + 1]) * __dt05 * 9.80665);
            }

            return Path * dt / 2;
        }

        /// <summary>
        /// Chooses a moment by phase and quantity: pressure and temperature at the run moment for
        /// takeoff and at the stop moment for landing, wind at the moment 200 above the takeoff or
        /// landing baro altitude. Returns NaN for an invalid phase time or a moment outside the
        /// record.
        /// </summary>
        public double MeteoAlgorithm(TableAlgorithmMoment moment, MeteoParameter parameter)
        {
            var time = 0.0;
            switch (moment)
            {
                case TableAlgorithmMoment.Takeoff:
                    if (!TakeoffTimeIsValid) return dNoInfo;
                    switch (parameter)
                    {
                        case MeteoParameter.Pressure:
                        case MeteoParameter.AirTemperature:
                            time = _Readiness.RunTime;
                            break;
                        case MeteoParameter.WindSpeed:
                        case MeteoParameter.WindDirecrion:
                            time = TimeMeteoTakeOff;
                            break;
                    }
                    break;
                case TableAlgorithmMoment.Landing:
                    if (!LandingTimeIsValid) return dNoInfo;
                    switch (parameter)
                    {
                        case MeteoParameter.Pressure:
                        case MeteoParameter.AirTemperature:
                            time = _Readiness.StopTime;
                            break;
                        case MeteoParameter.WindSpeed:
                        case MeteoParameter.WindDirecrion:
                            time = TimeMeteoLanding;
                            break;
                    }
                    break;
            }
            // An unknown moment leaves time at 0, which this check turns into NaN.
            if (time <= 0 || time >= _DPC.MaxSeconds) return dNoInfo;

            switch (parameter)
            {
                case MeteoParameter.Pressure:
                    {
                        // Near the ground, where the left baro altitude is under 100 in magnitude,
                        // the selected pressure is returned as is; higher up the static pressure
                        // is scaled by 9.8/100.
                        if (!_Parameter.Hbaro_L.IsValid || !_Parameter.Selected_Baro_Pressure_L.IsValid)
                            return dNoInfo;
                        var baro_altitude = _Parameter.Hbaro_L;
                        var baro_pressure_selected = _Parameter.Selected_Baro_Pressure_L;
                        var static_pressure = _Parameter.Static_Pressure;

                        // Использовать выбранное давление (у земли)
                        if (Math.Abs(baro_altitude[time]) < 100)
                            return baro_pressure_selected[time];

                        // Использовать статическое давление (в ином случае)
                        return static_pressure[time] * 9.8 / 100;
                    }

                case MeteoParameter.AirTemperature:
                    {
                        if (!_Parameter.Ambient_Temperature.IsValid)
                            return dNoInfo;

                        var ambient_temperature = _Parameter.Ambient_Temperature;

                        // Использовать температуру наружного воздуха
                        return ambient_temperature[time];
                    }
                case MeteoParameter.WindSpeed:
                        {
                        if (!_Parameter.Wind_Speed.IsValid)
                            return dNoInfo;

                        // Converts knots to m/s: 1 kn is 1.852 km/h, divided by 3.6. Example: 20
                        // kn gives 10.29 m/s.
                        var wind_speed = _Parameter.Wind_Speed;

                        // Испрользовать скорость ветра
                        return wind_speed[time] * 1.852 / 3.6;
                        }
                case MeteoParameter.WindDirecrion:
                    {
                        if (!_Parameter.Wind_Direction.IsValid)
                            return dNoInfo;

                        var wind_direction = _Parameter.Wind_Direction;

                        // Испрользовать направление ветра
                        return wind_direction[time];
                    }
            }

            return dNoInfo;
        }

        #region Метеоданные

        private double? _TimeMeteoTakeOff;
        /// <summary>Время измерения метеопараметров</summary>
        private double TimeMeteoTakeOff
        {
            get
            {
                // Walks forward from the takeoff moment at __dt steps until the left baro altitude
                // is 200 above its value at takeoff. If that is not reached before LandingTime +
                // 600, the takeoff moment itself is cached. Example: 150 at takeoff reaching 350
                // forty seconds later returns TakeoffTime + 40.
                if (_TimeMeteoTakeOff != null) return _TimeMeteoTakeOff.Value;

                var TakeoffTime = _Readiness.TakeoffTime;
                var LandingTime = _Readiness.LandingTime;

                var baro_altitude = _Parameter.Hbaro_L;

                var DPBeg = baro_altitude[TakeoffTime];
                var tMin = TakeoffTime;

                while (baro_altitude[tMin] - DPBeg < 200)
                    if (tMin > LandingTime + 600) return (_TimeMeteoTakeOff = TakeoffTime).Value;
                    else tMin += __dt;

                return (_TimeMeteoTakeOff = tMin).Value;
            }
        }

        private double? _TimeMeteoLanding;

        /// <summary>Время измерения метеопараметров при посадке</summary>
        private double TimeMeteoLanding
        {
            // Walks back from landing to the first moment 200 above the landing baro altitude.
            // Falls back to LandingTime once more than 600 s before landing.
            get
            {
                if (_TimeMeteoLanding != null) return _TimeMeteoLanding.Value;

                var baro_altitude = _Parameter.Hbaro_L;

                var LandingTime = _Readiness.LandingTime;
                var DPBeg = baro_altitude[LandingTime];
                var tMin = LandingTime;

                while (baro_altitude[tMin] - DPBeg < 200)
                    if (tMin < LandingTime - 600) return (_TimeMeteoLanding = LandingTime).Value;
                    else tMin -= __dt;

                return (_TimeMeteoLanding = tMin).Value;
            }
        }
        #endregion
        #region Приближение

        /// <summary>
        /// Smooths the track on the unit sphere: each point becomes a 3D unit vector, a 31-tap
        /// Gaussian runs along the sample index, and the sums are pushed back to unit length. A
        /// cubic B-spline then resamples the smoothed vectors on a 0.01 s grid before converting
        /// back to degrees. Returns false for empty or mismatched input.
        /// </summary>
        private static bool ApplyGaussianFilter([NotNull] Parameter Latitudes, [NotNull] Parameter Longitudes, [NotNull] out double[] InterpolatedLat, [NotNull] out double[] InterpolatedLon)
        {
            var latitudes = Latitudes.Values.AllValues.ToArray();
            var longitudes = Longitudes.Values.AllValues.ToArray();

            var len = latitudes.Length;
            // 100 fine sub-samples per raw sample. The grid starts at 0 and advances 0.01 each
            // step, so it assumes sample times measured in seconds from the record start.
            var scalledLen = len * 100;
            
            // The out arrays are allocated before the validity check, so callers get arrays even
            // when false is returned.
            InterpolatedLat = new double[len];
            InterpolatedLon = new double[len];

            if (len == 0 || len != longitudes.Length)
                return false;

            var x = new double[len];
            var y = new double[len];
            var z = new double[len];
            var x_smooth = new double[len];
            var y_smooth = new double[len];
            var z_smooth = new double[len];
            
            for (var i = 0; i < len; i++)
            {
                // Latitude and longitude pass through float before conversion.
                LatLonToXYZ((float)latitudes[i], (float)longitudes[i], out x[i], out y[i], out z[i]);
            }

            // With width 31 and sigma 0.3, the Gaussian scale is 15.5 × 0.3 = 4.65 samples. The
            // end taps sit 15/4.65 ≈ 3.2 units out and weigh about 0.0055 of the centre before
            // normalisation.
            var window_length = 31;
            var sigma = 0.3;
            var gaussian_mask = GetLinearGaussian(window_length, sigma);

            for (var i = 0; i < len; i++)
            {
                var sum_X = 0d;
                var sum_Y = 0d;
                var sum_Z = 0d;

                for (var j = 0; j < window_length; j++)
                {
                    // The window index is clamped to the series, so near either end the first or
                    // last point is repeated: at i = 0 the first 15 taps all read point 0.
                    var j2 = Math.Max(Math.Min(i + j - (window_length - 1) / 2, len - 1), 0);
                    sum_X += gaussian_mask[j] * x[j2];
                    sum_Y += gaussian_mask[j] * y[j2];
                    sum_Z += gaussian_mask[j] * z[j2];
                }

                // Dividing by the vector length puts the weighted average back on the unit sphere.
                var scale = 1.0 / Math.Sqrt(sum_X * sum_X + sum_Y * sum_Y + sum_Z * sum_Z);
                x_smooth[i] = sum_X * scale;
                y_smooth[i] = sum_Y * scale;
                z_smooth[i] = sum_Z * scale;
            }

            // i1 to i4 hold the four neighbouring samples the spline blends; j1 is the index of
            // the sample at or before the current fine time.
            var i1 = 0;
            var i2 = 0;
            var i3 = Math.Min(1, len);
            var i4 = Math.Min(2, len);
            var j1 = 0;

            for (var i = 0; i < scalledLen; i ++)
            {
                var t_pos = i * 0.01;

                // When the fine time reaches the next raw sample, the four-point window moves by
                // one, clamped at the series ends. It moves at most one sample per fine step.
                if (t_pos >= latitudes[i3].Time)
                {
                    ++j1;
                    i1 = Limit(j1 - 1, 0, len - 1);
                    i2 = Limit(j1, 0, len - 1);
                    i3 = Limit(j1 + 1, 0, len - 1);
                    i4 = Limit(j1 + 2, 0, len - 1);
                }

                double t1 = latitudes[i2].Time;
                double t2 = latitudes[i3].Time;

                // p is the fraction of the way from sample i2 to sample i3; equal times give 0,
                // avoiding a division by zero.
                var p = t2.Equals(t1) ? 0 : (t_pos - t1) / (t2 - t1);
                GetCubicBSplineWeights(p, out var b1, out var b2, out var b3, out var b4);

                var x_smoothed = x_smooth[i1] * b1 + x_smooth[i2] * b2 + x_smooth[i3] * b3 + x_smooth[i4] * b4;
                var y_smoothed = y_smooth[i1] * b1 + y_smooth[i2] * b2 + y_smooth[i3] * b3 + y_smooth[i4] * b4;
                var z_smoothed = z_smooth[i1] * b1 + z_smooth[i2] * b2 + z_smooth[i3] * b3 + z_smooth[i4] * b4;

                // The spline blend is renormalised to unit length before converting back to
                // degrees.
                var scale = 1.0 / Math.Sqrt(x_smoothed * x_smoothed + y_smoothed * y_smoothed + z_smoothed * z_smoothed);
                x_smoothed *= scale;
                y_smoothed *= scale;
                z_smoothed *= scale;

                // All 100 sub-samples of a raw step write to the same output slot i / 100, so each
                // slot keeps the last value written to it.
                XYZtoLatLon(x_smoothed, y_smoothed, z_smoothed, out InterpolatedLat[i / 100], out InterpolatedLon[i / 100]);
            }

            return true;
        }

        private static double Check(object o)
        {
            if (!(o is Vector2D v))
                return double.NaN;
            return v.X + v.Y;
        }

        [NotNull]
        private static double[] GetLinearGaussian(in int width, in double sigma)
        {
            // Builds a Gaussian window centred on width / 2 and divides every weight by the sum,
            // so the weights add up to 1 and smoothing keeps the scale of the vectors.
            var gauss = new double[width];
            var halfWidth = width / 2;
            var scale = 0.5 * width;
            var sum = 0.0;

            for (var i = 0; i < width; i++)
            {
                var x = (i - halfWidth) / (scale * sigma);
                var g = Math.Exp(-0.5 * x * x);
                gauss[i] = g;
                sum += g;
            }

            for (var i = 0; i < width; i++)
                gauss[i] /= sum;

            return gauss;
        }

        /// <summary>
        /// Clamps i into the range from min to max.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static int Limit(in int i, in int min, in int max) => Math.Min(max, Math.Max(i, min));

        /// <summary>
        /// Uniform cubic B-spline weights for the four neighbours at distances 1 + p, p, 1 − p and
        /// 2 − p. At p = 0 they are 1/6, 4/6, 1/6 and 0, and they add up to 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void GetCubicBSplineWeights(in double p, out double w0, out double w1, out double w2, out double w3)
        {
            var a = 1 + p;
            w0 = CubicBSplineWeight(a);
            w1 = CubicBSplineWeight(p);
            a = 1 - p;
            w2 = CubicBSplineWeight(a);
            a = 2 - p;
            w3 = CubicBSplineWeight(a);
        }

        /// <summary>
        /// Cubic B-spline kernel for a non-negative distance: (3x³ − 6x² + 4)/6 below 1, (2 − x)³/6
        /// written out up to 2, and 0 beyond. Example: x = 0 gives 2/3 and x = 1 gives 1/6.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double CubicBSplineWeight(in double x)
        {
            var xx = x * x;
            var xxx = xx * x;
            if (x < 1)
                return (3 * xxx - 6 * xx + 4) / 6;
            if (x <= 2)
                return (-1 * xxx + 6 * xx - 12 * x + 8) / 6;
            return 0;
        }

        /// <summary>
        /// Components are clamped to the range −1 to 1 so rounding cannot push Asin outside its
        /// domain. Latitude comes from Z and longitude from Atan2(Y, X), giving degrees from −180
        /// to 180.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void XYZtoLatLon(double X, double Y, double Z
            , out double lat, out double lon)
        {
            X = Math.Min(X, 1);
            X = Math.Max(X, -1);
            Y = Math.Min(Y, 1);
            Y = Math.Max(Y, -1);
            Z = Math.Min(Z, 1);
            Z = Math.Max(Z, -1);

            lat = Math.Asin(Z) * 180 / Math.PI;
            lon = Math.Atan2(Y, X) * 180 / Math.PI;
        }

        #endregion

        /// <summary>Уточнение координат</summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void CoordinatesClarification()
        {
        }

        #region Фильтр Калмана

        /// <summary>
        /// Scalar-gain filter fusing dead reckoning with GPS at 8 samples per second. Each step
        /// moves the estimate along the heading by a ground-speed-based distance and increases the
        /// error variance P. It blends toward the GPS fix with gain K = P/(P + HT_2), shrinks P by
        /// (1 − K), and sets the next added variance to half the squared residual. One gain serves
        /// both coordinates.
        /// </summary>
        private void CalmanFiltring()
        { 
            var gps1_latfixed_ipad_kalman = _Parameter.Latitude;
            var gps1_longfixed_ipad_kalman = _Parameter.Longitude;
            var gs_kalman = _Parameter.GroundSpeed;
            var t_true_kalman = _Parameter.Heading;

            // The estimate starts at the first recorded position.
            var lat_c_0 = gps1_latfixed_ipad_kalman[0];
            var long_c_0 = gps1_longfixed_ipad_kalman[0];

            var big_p_lat = 0.0;

            // On the first step P = 0.01 gives K = 0.01/(0.01 + 0.000189) ≈ 0.98, so the estimate
            // starts out almost equal to the GPS fix.
            var lat_v = 0.01;

            var HT_2 = 0.0001885928213596344;

            var _max = _DPC.MaxSeconds;
            // Frequency 8 matches the __dt step of 0.125 s used by the loop.
            _Parameter.LatitudeFiltred.Frequency = 8;
            _Parameter.LongitudeFiltred.Frequency = 8;
            // The two using statements take the for loop as their body, so both loaders stay open
            // for the whole loop and are disposed after it.
            using (var loader_latitude_filtred = _Parameter.LatitudeFiltred.LoadData(_max))
            using (var loader_longitude_filtred = _Parameter.LongitudeFiltred.LoadData(_max))
            
            for (var i = 0.0; i < _max; i += __dt)
            {
                var d = t_true_kalman[i];
                var gs = gs_kalman[i];
                var k = gs * __dt / 1.944012441679627;
                (lat_c_0, long_c_0) = GPS.DestinationPoint(lat_c_0, long_c_0, d, k);
                big_p_lat += lat_v;
                var K_0 = big_p_lat / (big_p_lat + HT_2);
                var gps1_lat_ipad = gps1_latfixed_ipad_kalman[i];
                var gps1_long_ipad = gps1_longfixed_ipad_kalman[i];
                lat_c_0 += K_0 * (gps1_lat_ipad - lat_c_0);
                long_c_0 += K_0 * (gps1_long_ipad - long_c_0);

                big_p_lat *= 1 - K_0;
                lat_v = ((gps1_lat_ipad - lat_c_0) * (gps1_lat_ipad - lat_c_0) + (gps1_long_ipad - long_c_0) * (gps1_long_ipad - long_c_0)) / 2;

                // Filtered values are stored at the scan times, not at the raw sample times.
                loader_latitude_filtred.Add(i, lat_c_0); loader_longitude_filtred.Add(i, long_c_0);
            }
        }
        #endregion

        #region Высота пересечения порога взлёпной полосы

        /// <summary>
        /// Scans back from landing to approach at the filtered latitude step and finds the sample
        /// nearest the runway threshold. Distance is approximated flat from degree differences,
        /// with longitude scaled by the cosine of the threshold latitude. Returns the radio
        /// altitude there, NaN without a runway or data, and 0 when the window is empty.
        /// </summary>
        private double GetRunwayThresholdHeightOnLanding()
        {
            var landing_runway = LandingRunway;
            if (landing_runway == null) return dNoInfo;
            var LandingRunway_Latitude = landing_runway.Latitude;
            var LandingRunway_Longitude = landing_runway.Longitude;

            var GSPath_Latitude = _Parameter?.LatitudeFiltred;
            if (GSPath_Latitude == null || !GSPath_Latitude.IsValid || GSPath_Latitude.Values == null || GSPath_Latitude.Values.ValuesCount <= 0) return dNoInfo;
            var GSPath_Latitude_Time_Step = GSPath_Latitude.TimeStep;

            var GSPath_Longitude = _Parameter.LongitudeFiltred;
            if (GSPath_Longitude == null || !GSPath_Longitude.IsValid || GSPath_Longitude.Values == null || GSPath_Longitude.Values.ValuesCount <= 0) return dNoInfo;

            var Radio_Altitude = _Parameter.Radio_Altitude_1;
            if (Radio_Altitude == null || !Radio_Altitude.IsValid || Radio_Altitude.Values == null || Radio_Altitude.Values.ValuesCount <= 0) return dNoInfo;

            var t_min = _Readiness.ApproachTime;
            var t_max = _Readiness.LandingTime;
            var D_Min = double.MaxValue;
            var Result = 0.0;

            var LandingRunway_Latitude_Rad = LandingRunway_Latitude * Angle.ToRadians;
            while (t_max >= t_min)
            {
                var DX = GSPath_Latitude[t_max] - LandingRunway_Latitude;
                var DY = (GSPath_Longitude[t_max] - LandingRunway_Longitude) * Math.Cos(LandingRunway_Latitude_Rad);
                var DP = DX * DX + DY * DY;
                // Strict comparison keeps the later sample on ties, since the scan runs backwards.
                if (DP < D_Min)
                {
                    D_Min = DP;
                    Result = Radio_Altitude[t_max];
                }
                t_max -= GSPath_Latitude_Time_Step;
            }
            return Result;
        }
        private double? _RunwayThresholdHeightOnLanding;
        /// <summary>Высота в метрах пересечения порога вппп</summary>
        public double RunwayThresholdHeightOnLanding => _RunwayThresholdHeightOnLanding ?? (_RunwayThresholdHeightOnLanding
            = GetRunwayThresholdHeightOnLanding()).Value;
        #endregion

        #region Время пересечения порога взлёпной полосы

        /// <summary>
        /// Finds the filtered sample closest to the threshold between approach and landing, then
        /// refines that moment to 0.0125 s resolution with quadratic fits through the samples
        /// before and after it.
        /// </summary>
        private double GetRunwayThresholdCrossTimeOnLanding()
        {
            var landing_runway = LandingRunway;
            if (landing_runway == null) return double.NaN;
            var LandingRunway_Latitude = landing_runway.Latitude;
            var LandingRunway_Longitude = landing_runway.Longitude;

            var GSPath_Latitude = _Parameter?.LatitudeFiltred;
            if (GSPath_Latitude == null || !GSPath_Latitude.IsValid || GSPath_Latitude.Values == null) return double.NaN;
            var GSPath_Latitude_Values = GSPath_Latitude.Values.RegistredValues;
            if (GSPath_Latitude_Values == null || GSPath_Latitude_Values.Count <= 0) return double.NaN;
            var GSPath_Latitude_Time_Step = GSPath_Latitude.TimeStep;

            var GSPath_Longitude = _Parameter.LongitudeFiltred;
            if (GSPath_Longitude == null || !GSPath_Longitude.IsValid || GSPath_Longitude.Values == null) return double.NaN;
            var GSPath_Longitude_Values = GSPath_Longitude.Values.RegistredValues;
            if (GSPath_Longitude_Values == null || GSPath_Longitude_Values.Count <= 0) return double.NaN;

            var t_min = _Readiness.ApproachTime;
            var t_max = _Readiness.LandingTime;
            var Min_Distance = double.PositiveInfinity;
            var Result = double.NaN;

            // Same backward scan as the height algorithm, but with GPS.LengthBetween as the
            // distance.
            while (t_max >= t_min)
            {
                var Val_Pos = GPS.LengthBetween(GSPath_Latitude[t_max], GSPath_Longitude[t_max], LandingRunway_Latitude, LandingRunway_Longitude);
                if (Val_Pos < Min_Distance)
                {
                    Min_Distance = Val_Pos;
                    Result = t_max;
                }
                t_max -= GSPath_Latitude_Time_Step;
            }
            if (double.IsNaN(Result)) return double.NaN;

            // Neighbour indices are clamped at the series ends, and the neighbour times of the two
            // series are averaged to give the fitting interval.
            var index_tmin = GSPath_Latitude.Values.ValueIndexOf(Result);
            var (lat_time0, lat0) = GSPath_Latitude_Values[Math.Max(index_tmin - 1, 0)];
            var lat1 = GSPath_Latitude_Values[index_tmin].Value;
            var (lat_time2, lat2) = GSPath_Latitude_Values[Math.Min(index_tmin + 1, GSPath_Latitude_Values.Count - 1)];

            index_tmin = GSPath_Longitude.Values.ValueIndexOf(Result);
            var (lon_time0, lon0) = GSPath_Longitude_Values[Math.Max(index_tmin - 1, 0)];
            var lon1 = GSPath_Longitude_Values[index_tmin].Value;
            var (lon_time2, lon2) = GSPath_Longitude_Values[Math.Min(index_tmin + 1, GSPath_Longitude_Values.Count - 1)];

            // Result is passed by ref and replaced with the refined moment; the returned minimum
            // distance is not used here.
            PositionTimeInterpolation(lat0, lon0, lat1, lon1, lat2, lon2, LandingRunway_Latitude, LandingRunway_Longitude, (lat_time0 + lon_time0) / 2, (lat_time2 + lon_time2) / 2, ref Result); 
            return Result;
        }
        private double? _RunwayThresholdCrossTimeOnLanding;
        /// <summary>Время пересечения летательным аппаратом порога взлётно-посадочной полосы</summary>
        public double RunwayThresholdCrossTimeOnLanding => _RunwayThresholdCrossTimeOnLanding ?? (_RunwayThresholdCrossTimeOnLanding
            = GetRunwayThresholdCrossTimeOnLanding()).Value;
        #endregion

        #region Признак уменьшения радиовысоты

        /// <summary>
        /// True when the heading at the given second lies within Precision of the target, trying
        /// the target itself and the target shifted by ±360. Example: target 5, precision 10 and
        /// heading 358 match through 365.
        /// </summary>
        private bool Heading_Comparison(double HeadingToCompareTo, int Time, double Precision)
        {
            var aircraft_heading = _Parameter.Heading;

            var heading_value = aircraft_heading[Time];
            if (heading_value <= HeadingToCompareTo + Precision && heading_value >= HeadingToCompareTo - Precision) return true;
            if (heading_value <= HeadingToCompareTo - 360 + Precision && heading_value >= HeadingToCompareTo - 360 - Precision) return true;
            return heading_value <= HeadingToCompareTo + 360 + Precision && heading_value >= HeadingToCompareTo + 360 - Precision;
        }
        #endregion

        #region Вспомогательные методы

        /// <summary>
        /// Zero and NaN both map to "&lt;no info&gt;".
        /// </summary>
        private static string GetTimeStr(double time) => time != 0 && !double.IsNaN(time) ? ParametersContainer.GetTimeStr(time, 4) : NoInfo;

        #region Значение параметра на заданный момент
        /// <summary>
        /// Value at the run moment multiplied by k; NaN when the parameter is invalid or the run
        /// moment is not positive.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private double GetParameterAtRun(Parameter param, double k = 1) => param.IsValid && _Readiness.RunTime > 0 ? param[_Readiness.RunTime] * k : dNoInfo;

        /// <summary>
        /// Rectangle-rule mean over the interval at __dt steps: 0 to 1 s of a constant 10 sums 8 ×
        /// 10 = 80, and 0.125 × 80 over 1 s gives 10.
        /// </summary>
        private double Average(Parameter p, double TimeBegin, double TimeEnd)
        {
            var Sum = 0.0;
            for (var t = TimeBegin; t < TimeEnd; t += __dt) Sum += p[t];
            return __dt * Sum / (TimeEnd - TimeBegin);
        }
        #endregion

        #region Вычислить средний курс
        /// <summary>
        /// Circular mean of the heading: it sums the unit vectors of all samples so headings across
        /// north average correctly. Example: 350 and 10 sum to X ≈ 1.97 and Y = 0, giving 0, where
        /// a plain mean would give 180.
        /// </summary>
        private double GetAverageHeading(double TimeBegin, double TimeEnd)
        {
            var heading = _Parameter?.Heading;
            if (heading == null || !heading.IsValid || heading.Values == null || heading.Values.ValuesCount <= 0) return dNoInfo;
            var Xcos = 0.0; var Ysin = 0.0;
            for (var t = TimeBegin; t < TimeEnd; t += __dt)
            {
                var tr = heading[t] * Angle.ToRadians;
                Xcos += Math.Cos(tr);
                Ysin += Math.Sin(tr);
            }
            // Atan covers only ±90, so a negative X sum adds 180 to reach the other half-plane,
            // and negative results are moved up by 360. An X sum of exactly 0 gives ±90 by the
            // sign of Y. The result is rounded to whole degrees.
            var hsr = Math.Atan(Xcos.Equals(0) ? Ysin > 0 ? double.PositiveInfinity : double.NegativeInfinity : Ysin / Xcos) / Angle.ToRadians;
            if (Xcos < 0) hsr += 180;
            if (hsr < 0) hsr += 360;
            return Math.Round(hsr, 0);
        }
        #endregion

        #region Признак касания

        /// <summary>
        /// True only when all three weight-on-wheels signals equal exactly 1 at that moment.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private bool IsTouchdown(double time)
            => _Parameter.Left_Gear_WOW[time] == 1 && _Parameter.Nose_Gear_WOW[time] == 1 && _Parameter.Right_Gear_WOW[time] == 1;
        #endregion

        #region Перевод координат в декартову систему координат

        /// <summary>
        /// Degrees to a unit vector: latitude 0 and longitude 0 give (1, 0, 0); latitude 90 gives
        /// (0, 0, 1).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void LatLonToXYZ(double lat, double lon, out double X, out double Y, out double Z)
        {
            lon *= Math.PI / 180;
            lat *= Math.PI / 180;
            X = Math.Cos(lon) * Math.Cos(lat);
            Y = Math.Sin(lon) * Math.Cos(lat);
            Z = Math.Sin(lat);
        }

        #endregion

        /// <summary>Значение многочлена второго порядка в заданной точке</summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static double PositionInterpolator(double a, double b, double c, double x) => (a * x + b) * x + c;

        /// <summary>Уточнение момента времени максимального сближения с заданной точкой по аппроксимации траектории</summary>
        /// <param name="lat1">Широта предыдущей точки</param>
        /// <param name="lon1">Долгота предыдущей точки</param>
        /// <param name="lat2">Широта ближайшей точки</param>
        /// <param name="lon2">Долгота ближайшей точки</param>
        /// <param name="lat3">Широта следующей точки</param>
        /// <param name="lon3">Долгота следующей точки</param>
        /// <param name="latr">Широта заданной точки</param>
        /// <param name="lonr">Долгота заданной точки</param>
        /// <param name="t1">Время предыдущей точки</param>
        /// <param name="t3">Время следующей точки</param>
        /// <param name="t">Время ближайшей точки; на выходе - уточнённое время</param>
        /// <returns>Минимальное расстояние до заданной точки</returns>
        private static double PositionTimeInterpolation(double lat1, double lon1, double lat2, double lon2, double lat3, double lon3
            , double latr, double lonr, double t1, double t3, ref double t)
        {
            // Fits latitude and longitude as quadratics in time through the three samples, samples
            // both fits every 0.0125 s from t1 up to t3, and keeps the time with the smallest
            // GPS.LengthBetween to the reference point. If t1 is not below t3 nothing is sampled,
            // t becomes NaN and NaN is returned.
            var lat_fit = GetQuadraticApproximationCoefficients(t1, lat1, t, lat2, t3, lat3);
            var lon_fit = GetQuadraticApproximationCoefficients(t1, lon1, t, lon2, t3, lon3);

            var lat_a = lat_fit.A;
            var lat_b = lat_fit.B;
            var lat_c = lat_fit.C;

            var lon_a = lon_fit.A;
            var lon_b = lon_fit.B;
            var lon_c = lon_fit.C;

            var min_distance = double.PositiveInfinity;
            var t_final = double.NaN;

            for (t = t1; t < t3; t += 0.0125)
            {
                var lat = PositionInterpolator(lat_a, lat_b, lat_c, t);
                var lon = PositionInterpolator(lon_a, lon_b, lon_c, t);

                var distance = GPS.LengthBetween(lat, lon, latr, lonr);
                if (distance >= min_distance) continue; min_distance = distance; t_final = t;
            }
            t = t_final;
            return double.IsInfinity(min_distance) ? double.NaN : min_distance;
        }

        /// <summary>Получение коэффициентов многочлена второго порядка, проходящего через три точки</summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static (double A, double B, double C) GetQuadraticApproximationCoefficients(double x1, double y1, double x2, double y2, double x3, double y3)
        {
            // Closed form of the parabola through three points; the three x values must be
            // distinct. Example: (0,0), (1,1) and (2,4) give n = 2 and d = 2, so a = 1, b = 0 and
            // c = 0, that is y = x².
            var n = y3 - (x3 * (y2 - y1) + x2 * y1 - x1 * y2) / (x2 - x1);
            var d = x3 * (x3 - x1 - x2) + x1 * x2;
            var a = n / d;
            var slope = (y2 - y1) / (x2 - x1);
            var x_sum = x1 + x2;
            var b = slope - a * x_sum;
            var intercept = (x2 * y1 - x1 * y2) / (x2 - x1);
            var a_x1_x2 = a * x1 * x2;
            var c = intercept + a_x1_x2;
            return (a, b, c);
        }

        /// <summary>Вычислить минимальное расстояние от траектории до порога ВПП на участке движения по полосе перед моментом Time (отрыв или касание)</summary>
        private double VarianceToTrajectory(Runway runway, double Time)
        {
            // Examines up to 120 s ending 8 s after Time, reaching back while ground speed exceeds
            // 50, and returns the smallest distance from the raw track in that window to the
            // runway threshold. Runway selection uses it to choose among runways with similar
            // headings.
            var t = Time + 8;
            var new_t = t;

            var gs = _Parameter.GroundSpeed;
            while (gs[new_t] > 50 && t - new_t < 120)
                new_t -= __dt;

            var lat = _Parameter.Latitude;
            var lon = _Parameter.Longitude;

            var min = double.PositiveInfinity;

            var rlat = runway.Latitude;
            var rlon = runway.Longitude;

            for (var t0 = new_t; t0 < t; t0 += __dt)
            {
                var Ranging = GPS.LengthBetween(lat[t0], lon[t0], rlat, rlon);
                if (Ranging < min) min = Ranging;
            }

            return min;
        }
        #endregion

        #endregion

        #region Параметры в величинах и процентах

        #region Общее время полётного задания

        /// <summary>
        /// Counts the whole seconds of the record in which either engine valve parameter reads 0;
        /// returns 0 when either valve series is missing.
        /// </summary>
        private double GetBlockTime()
        {
            var left_engine_sov = _Parameter?.Left_Engine_SOV_Closed;
            if (left_engine_sov == null || !left_engine_sov.IsValid ||
                left_engine_sov.Values == null || left_engine_sov.Values.ValuesCount <= 0)
                return (_FlightTime = 0).Value;

            var right_engine_sov = _Parameter.Right_Engine_SOV_Closed;
            if (right_engine_sov == null || !right_engine_sov.IsValid ||
                right_engine_sov.Values == null || right_engine_sov.Values.ValuesCount <= 0)
                return (_FlightTime = 0).Value;

            var Ct = 0.0;
            var Max = _DPC.MaxSeconds;
            for (var t = 0; t < Max; t++)
                if (left_engine_sov[t] == 0 || right_engine_sov[t] == 0) Ct++;
            return Ct;
        }

        private double? _BlockTime;
        /// <summary>Общее время полётного задания</summary>
        public double BlockTime => _BlockTime ?? (_BlockTime = GetBlockTime()).Value;

        /// <summary>Общее время полётного задания в строковом формате</summary>
        public string BlockTimeStr => GetTimeStr(BlockTime);
        #endregion

        #region Время наработки двигателей

        #region Вспомогательные методы
        /// <summary>
        /// NaN maps to null here, unlike GetTimeStr, which returns "&lt;no info&gt;".
        /// </summary>
        private static string GetContainerTimeString(double time) => double.IsNaN(time) ? null : ParametersContainer.GetTimeStr(time, 4);

        public string LeftEngineOperatingTimeStr => GetContainerTimeString(LeftEngineOperatingTime);

        public string RightEngineOperatingTimeStr => GetContainerTimeString(RightEngineOperatingTime);

        /// <summary>
        /// Counts whole seconds where the chosen engine's valve parameter reads 0, optionally only
        /// with all wheels on the ground (Ground) or not (Air). Both valve series must be present
        /// even when only one is counted. Results are not cached, so every read of the properties
        /// below rescans the record.
        /// </summary>
        private double EngineOperatingTime(EngineNum engine, OperationType type)
        {
            var left_engine_sov = _Parameter?.Left_Engine_SOV_Closed;
            if (left_engine_sov == null || !left_engine_sov.IsValid ||
                left_engine_sov.Values == null || left_engine_sov.Values.ValuesCount <= 0)
                return double.NaN;

            var right_engine_sov = _Parameter.Right_Engine_SOV_Closed;
            if (right_engine_sov == null || !right_engine_sov.IsValid ||
                right_engine_sov.Values == null || right_engine_sov.Values.ValuesCount <= 0)
                return double.NaN;


            Parameter engine_SOV_closed;
            switch (engine)
            {
                case EngineNum.Engine1: engine_SOV_closed = left_engine_sov; break;
                case EngineNum.Engine2: engine_SOV_closed = right_engine_sov; break;
                default: engine_SOV_closed = null; break;
            }

            if (engine_SOV_closed == null) return dNoInfo;

            var total_seconds = 0.0;
            var Max = _DPC.MaxSeconds;

            switch (type)
            {
                case OperationType.Overall:
                    for (var t = 0.0; t < Max; t++) if (engine_SOV_closed[t] == 0) total_seconds++;
                    break;

                case OperationType.Air:
                    for (var t = 0.0; t < Max; t++) if (engine_SOV_closed[t] == 0 && !IsTouchdown(t)) total_seconds++;
                    break;

                case OperationType.Ground:
                    for (var t = 0.0; t < Max; t++) if (engine_SOV_closed[t] == 0 && IsTouchdown(t)) total_seconds++;
                    break;

                default: throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }

            return total_seconds;
        }

        public string EngineOperatingTimeStr(EngineNum engine, OperationType type)
        {
            var operating_time = EngineOperatingTime(engine, type);

            return double.IsNaN(operating_time) ? null : ParametersContainer.GetTimeStr(operating_time, 4);
        }
        #endregion

        /// <summary>Время наработки левого двигателя</summary>
        public double LeftEngineOperatingTime => EngineOperatingTime(EngineNum.Engine1, OperationType.Overall);
        public double LeftEngineOperatingOnAir => EngineOperatingTime(EngineNum.Engine1, OperationType.Air);
        public double LeftEngineOperatingOnGround => EngineOperatingTime(EngineNum.Engine1, OperationType.Ground);

        /// <summary>Время наработки правого двигателя</summary>
        public double RightEngineOperatingTime => EngineOperatingTime(EngineNum.Engine2, OperationType.Overall);
        public double RightEngineOperatingOnAir => EngineOperatingTime(EngineNum.Engine2, OperationType.Air);
        public double RightEngineOperatingOnGround => EngineOperatingTime(EngineNum.Engine2, OperationType.Ground);

        #region Время запуска и выключения двигателей

        #region LeftEngineStartTime
        #region Вспомогательные методы

        /// <summary>
        /// First whole second in which the left valve reads 0; 0 when there is none, which looks
        /// the same as a start at second 0.
        /// </summary>
        private double GetLeftEngineStartTimeInSec()
        {
            var engine_SOV_closed_left = _Parameter?.Left_Engine_SOV_Closed;
            if (engine_SOV_closed_left == null || !engine_SOV_closed_left.IsValid ||
                engine_SOV_closed_left.Values == null || engine_SOV_closed_left.Values.ValuesCount <= 0)
                return dNoInfo;

            var Max = _DPC.MaxSeconds;

            for (double t = 0; t < Max; t++)
                if (engine_SOV_closed_left[t] == 0)
                    return t;

            return 0;
        }

        private double? _LeftEngineStartTimeInSec;

        public double LeftEngineStartTimeInSec => _LeftEngineStartTimeInSec ?? (_LeftEngineStartTimeInSec
                                                      = GetLeftEngineStartTimeInSec()).Value;
        #endregion
        /// <summary>Время запуска левого двигателя</summary>
        public string LeftEngineStartTime
        {
            get
            {
                // The container receives a local copy by ref, so the cached seconds value is not
                // touched.
                var time = LeftEngineStartTimeInSec;
                return _DPC.GetUTCTimeStr(ref time, 4);
            }
        }

        #endregion

        #region LeftEngineStopTime
        #region Вспомогательные методы

        /// <summary>
        /// From the start second onwards, the first whole second in which the left valve reads 1; 0
        /// when none is found.
        /// </summary>
        private double GetLeftEngineStopTimeInSec()
        {
            if (_Parameter == null) return dNoInfo;
            var engine_SOV_closed = _Parameter.Left_Engine_SOV_Closed;
            if (engine_SOV_closed == null || !engine_SOV_closed.IsValid || engine_SOV_closed.Values == null ||
                engine_SOV_closed.Values.ValuesCount <= 0)
                return dNoInfo;

            var start_time = LeftEngineStartTimeInSec;
            if (double.IsNaN(start_time)) return dNoInfo;

            var Max = _DPC.MaxSeconds;

            for (var t = start_time; t < Max; t++)
                if (engine_SOV_closed[t] == 1)
                    return t;

            return 0;
        }

        private double? _LeftEngineStopTimeInSec;

        public double LeftEngineStopTimeInSec => _LeftEngineStopTimeInSec ?? (_LeftEngineStopTimeInSec
                                                     = GetLeftEngineStopTimeInSec()).Value;
        #endregion
        /// <summary>Время выключения левого двигателя</summary>
        public string LeftEngineStopTime
        {
            get
            {
                var time = LeftEngineStopTimeInSec;
                return _DPC.GetUTCTimeStr(ref time, 4);
            }
        }

        #endregion

        #region RightEngineStartTime
        #region Вспомогательные методы

        /// <summary>
        /// Same rule as the left engine start, applied to the right valve.
        /// </summary>
        private double GetRightEngineStartTimeInSec()
        {
            if (_Parameter == null) return dNoInfo;
            var engine_SOV_closed = _Parameter.Right_Engine_SOV_Closed;
            if (engine_SOV_closed == null || !engine_SOV_closed.IsValid || engine_SOV_closed.Values == null ||
                engine_SOV_closed.Values.ValuesCount <= 0)
                return dNoInfo;

            var Max = _DPC.MaxSeconds;

            for (double t = 0; t < Max; t++)
                if (engine_SOV_closed[t] == 0)
                    return t;

            return 0;
        }

        private double? _RightEngineStartTimeInSec;

        public double RightEngineStartTimeInSec => _RightEngineStartTimeInSec ?? (_RightEngineStartTimeInSec
                                                       = GetRightEngineStartTimeInSec()).Value;
        #endregion
        /// <summary>Время запуска правого двигателя</summary>
        public string RightEngineStartTime
        {
            get
            {
                var time = RightEngineStartTimeInSec;
                return _DPC.GetUTCTimeStr(ref time, 4);
            }
        }
        #endregion

        #region RightEngineStopTime
        #region Вспомогательные методы

        /// <summary>
        /// Same rule as the left engine stop, applied to the right valve and its start time.
        /// </summary>
        private double GetRightEngineStopTimeInSec()
        {
            if (_Parameter == null) return dNoInfo;
            var engine_SOV_closed = _Parameter.Right_Engine_SOV_Closed;
            if (engine_SOV_closed == null || !engine_SOV_closed.IsValid || engine_SOV_closed.Values == null ||
                engine_SOV_closed.Values.ValuesCount <= 0)
                return dNoInfo;

            var start_time = RightEngineStartTimeInSec;
            if (double.IsNaN(start_time)) return dNoInfo;

            var Max = _DPC.MaxSeconds;

            for (var t = start_time; t < Max; t++)
                if (engine_SOV_closed[t] == 1)
                    return t;

            return 0;
        }

        private double? _RightEngineStopTimeInSec;

        public double RightEngineStopTimeInSec => _RightEngineStopTimeInSec ?? (_RightEngineStopTimeInSec
                                                      = GetRightEngineStopTimeInSec()).Value;

        #endregion
        /// <summary>Время выключения правого двигателя</summary>
        public string RightEngineStopTime
        {
            get
            {
                var time = RightEngineStopTimeInSec;
                return _DPC.GetUTCTimeStr(ref time, 4);
            }
        }
        #endregion

        /// <summary>Время выключения двигателей</summary>
        public double EngineStopTimeInSec => Math.Max(LeftEngineStopTimeInSec, RightEngineStopTimeInSec);

        /// <summary>Время выключения двигателей</summary>
        public string EngineStopTime
        {
            get
            {
                // The later of the two stop seconds, formatted from a local copy.
                var time = EngineStopTimeInSec;
                return _DPC.GetUTCTimeStr(ref time, 4);
            }
        }
        #endregion

        #region Время полёта

        /// <summary>
        /// Finds the first second where either throttle lies strictly between 45 and 50, then
        /// counts seconds forward while ground speed stays above 20, and stops. Example: throttle
        /// at 47 from second 600 and ground speed above 20 until second 6200 give 5600. Returns 0
        /// without such a throttle position or inputs.
        /// </summary>
        private double GetFlightTime()
        {
            var left_engine_sov = _Parameter?.Left_Engine_SOV_Closed;
            if (left_engine_sov == null || !left_engine_sov.IsValid ||
                left_engine_sov.Values == null || left_engine_sov.Values.ValuesCount <= 0)
                return (_FlightTime = 0).Value;

            var right_engine_sov = _Parameter.Right_Engine_SOV_Closed;
            if (right_engine_sov == null || !right_engine_sov.IsValid ||
                right_engine_sov.Values == null || right_engine_sov.Values.ValuesCount <= 0)
                return (_FlightTime = 0).Value;

            var max = _DPC.MaxSeconds;

            var throttle_pos_left = _Parameter.Throttle_Pos_L;
            if (throttle_pos_left == null || !throttle_pos_left.IsValid || throttle_pos_left.Values == null ||
                throttle_pos_left.Values.ValuesCount <= 0)
                return (_FlightTime = 0).Value;

            var throttle_pos_right = _Parameter.Throttle_Pos_R;
            if (throttle_pos_right == null || !throttle_pos_right.IsValid || throttle_pos_right.Values == null ||
                throttle_pos_right.Values.ValuesCount <= 0)
                return (_FlightTime = 0).Value;

            var ground_speed = _Parameter.GroundSpeed;
            if (ground_speed == null || !ground_speed.IsValid || ground_speed.Values == null ||
                ground_speed.Values.ValuesCount <= 0)
                return (_FlightTime = 0).Value;

            var time = 0.0;
            for (var t = 0.0; t < max; t++)
            {
                if (!(throttle_pos_left[t] > 45 && throttle_pos_left[t] < 50) && !(throttle_pos_right[t] > 45 && throttle_pos_right[t] < 50))
                    continue;

                while (ground_speed[t] > 20 && t < max)
                {
                    t++;
                    time++;
                }
                break;
            }

            return time;
        }

        /// <summary>
        /// Cache for FlightTime; the invalid-input branches of GetFlightTime store their 0 in it
        /// directly.
        /// </summary>
        private double? _FlightTime;
        /// <summary>Время полёта</summary>
        public double FlightTime => _FlightTime ?? (_FlightTime = GetFlightTime()).Value;

        public string FlightTimeStr => GetTimeStr(FlightTime);
        #endregion

        #endregion

        #region Параметры посадки

        #region LandingTime
        /// <summary>Момент времени после окончания разбега, на протяжении которого осуществляется полёт</summary>
        public double LandingTimeInSec => _Readiness.LandingTime;

        /// <summary>Момент времени после окончания разбега, на протяжении которого осуществляется полёт в строковом формате</summary>
        public string LandingTimeStr => LandingTimeIsValid ? _DPC.GetUTCTimeStr(ref _Readiness.LandingTime, 4) : NoInfo;
        #endregion

        #region SecLandingBegin
        #region Вспомогательные методы

        /// <summary>
        /// Looks back from 60 s before landing to 150 s before it, at __dt steps, for a heading
        /// change of 10 or more or a radio altitude 450 above its landing value. A landing within
        /// the first 150 s returns 0; with no match the loop ends one step past the window, at
        /// LandingTime − 150.125.
        /// </summary>
        private double GetSecLandingBegin()
        {
            var radio_altitude = _Parameter?.Radio_Altitude_1;
            if (radio_altitude == null || !radio_altitude.IsValid ||
                radio_altitude.Values == null || radio_altitude.Values.ValuesCount <= 0)
                return dNoInfo;

            var heading = _Parameter.Heading;
            if (heading == null || !heading.IsValid || heading.Values == null ||
                heading.Values.ValuesCount <= 0)
                return dNoInfo;

            var radio_altitude_0 = radio_altitude[_Readiness.LandingTime];
            var heading_landing = heading[_Readiness.LandingTime];

            if (_Readiness.LandingTime <= 150)
                return 0;

            var last_time = _Readiness.LandingTime - 150;
            var t = _Readiness.LandingTime - 60;
            for (; t >= last_time; t -= __dt)
            {
                var h = heading[t];
                // The 10 to 350 band leaves out differences that are within 10 across north:
                // landing heading 5 and heading 358 differ by 353 and do not count as a turn.
                if ((Math.Abs(h - heading_landing) >= 10 &&
                      (h >= heading_landing - 350 && h <= heading_landing - 10 || h >= heading_landing + 10 &&
                          h <= heading_landing + 350))
                     || radio_altitude[t] - radio_altitude_0 >= 450)
                    break;
            }
            return t;
        }

        private double? _SecLandingBegin;
        #endregion
        /// <summary>Момент начала разворота</summary>
        public double SecLandingBegin => _SecLandingBegin ?? (_SecLandingBegin = GetSecLandingBegin()).Value;

        #endregion 

        #region SecLandingEnd
        #region Вспомогательные методы
        /// <summary>
        /// Ten seconds after landing, shortened to what is left of the record. Example: record
        /// length 5000 and landing at 4995 give 5000; landing at 3000 gives 3010.
        /// </summary>
        private double GetSecLandingEnd()
        {
            var dMax = _DPC.MaxSeconds - _Readiness.LandingTime;
            var d = Math.Min(dMax, 10);
            return Math.Min(Math.Max(0, _Readiness.LandingTime + d), _Readiness.LandingTime + dMax);
        }

        private double? _SecLandingEnd;
        #endregion
        /// <summary>Момент времени выхода на глиссаду</summary>
        public double SecLandingEnd => _SecLandingEnd ?? (_SecLandingEnd = GetSecLandingEnd()).Value;
        #endregion

        #region Значение параметра на заданный момент

        /// <summary>
        /// Value at the landing moment times k, or NaN when the landing time or the parameter is
        /// unusable.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private double GetParameterAtLanding(Parameter param, double k = 1)
        {
            if (!LandingTimeIsValid || param is null || !param.IsValid || param.Values is null ||
                param.Values.ValuesCount <= 0)
                return dNoInfo;
            return param[_Readiness.LandingTime] * k;
        }

        #endregion

        /// <summary>Скорость по прямому указателю</summary>
        public double IndicatedAirspeedOnLanding
        {
            get
            {
                var vi = _Parameter?.Vi_L;
                if (vi == null || !vi.IsValid || vi.Values == null || vi.Values.ValuesCount <= 0)
                    return dNoInfo;
                return GetParameterAtLanding(vi);
            }
        }

        /// <summary>Положение горизонтального стабилизатора</summary>
        public double StabilizerPositionOnLanding => GetParameterAtLanding(_Parameter.Stabilizer_Position_L);

        #region Максимальное вертикальное ускорение

        /// <summary>
        /// Finds where all wheels have stayed on the ground for over 10 s, steps back 10 s to near
        /// the start of that run, and adds 1.5 s. It then takes the largest ny from 2.5 s before
        /// landing up to there. Example: wheels down from L + 1 give the window L − 2.5 to L + 2.5.
        /// Starting from 0, the result is never negative.
        /// </summary>
        private double GetNyMaxOnLanding()
        {
            if (!LandingTimeIsValid) return dNoInfo;
            if (_Readiness.StopTime <= 0) return dNoInfo;

            var ny = _Parameter?.ny;
            if (ny == null || !ny.IsValid || ny.Values == null || ny.Values.ValuesCount <= 0) return dNoInfo;

            var left_gear_wow = _Parameter?.Left_Gear_WOW;
            if (left_gear_wow == null || !left_gear_wow.IsValid || left_gear_wow.Values == null ||
                left_gear_wow.Values.ValuesCount <= 0)
                return dNoInfo;

            var nose_gear_wow = _Parameter.Nose_Gear_WOW;
            if (nose_gear_wow == null || !nose_gear_wow.IsValid || nose_gear_wow.Values == null ||
                nose_gear_wow.Values.ValuesCount <= 0)
                return dNoInfo;

            var right_gear_wow = _Parameter.Right_Gear_WOW;
            if (right_gear_wow == null || !right_gear_wow.IsValid || right_gear_wow.Values == null ||
                right_gear_wow.Values.ValuesCount <= 0)
                return dNoInfo;

            var Result = 0.0;
            var Max = _DPC.MaxSeconds;

            var t = _Readiness.LandingTime;
            double touchdown_count = 0;
            while (t < Max)
            {
                // Any sample with a wheel off the ground resets the run length to 0.
                if (IsTouchdown(t)) touchdown_count += __dt;
                else touchdown_count = 0;

                if (touchdown_count > 10.0)
                {
                    t -= 10;
                    break;
                }
                t += __dt;
            }

            t += 1.5;
            var tmin = _Readiness.LandingTime - 2.5;
            while (tmin < Max && tmin < t)
            {
                Result = Math.Max(Result, ny[tmin]);
                tmin += __dt;
            }

            return Result;
        }

        private double? _NyMaxOnLanding;

        /// <summary>Максимальное вертикальное ускорение на посадке</summary>
        public double NyMaxOnLanding => _NyMaxOnLanding ?? (_NyMaxOnLanding = GetNyMaxOnLanding()).Value;

        #endregion

        #region Включен режим автопилота

        /// <summary>
        /// True when the autopilot parameter equals 1 at any sample from 2.5 s before landing to
        /// the end of the record.
        /// </summary>
        private bool GetAutoPilotOnLanding()
        {
            if (!LandingTimeIsValid) return false;

            var AP = _Parameter?.AP;
            if (AP == null || !AP.IsValid || AP.Values == null || AP.Values.ValuesCount <= 0) return false;

            var Max = _DPC.MaxSeconds;

            for (var t = _Readiness.LandingTime - 2.5; t < Max; t += __dt)
                if (AP[t].Equals(1)) return true;

            return false;
        }
        private bool? _AutoPilotOnLanding;
        /// <summary>Включен режим автопилота на посадке</summary>
        public bool AutoPilotOnLanding => _AutoPilotOnLanding ?? (_AutoPilotOnLanding = GetAutoPilotOnLanding()).Value;

        #endregion

        /// <summary>Положение закрылок (флапов)</summary>
        public double FlapsPositionOnLanding => GetParameterAtLanding(_Parameter.Flap_Position_L);

        /// <summary>Положение предкрылок (слатов)</summary>
        public double SlatsPositionOnLanding => GetParameterAtLanding(_Parameter.Slat_Position_L);


        #region Координаты болта, соответствующего окончанию пробега
        #region Вспомогательные методы

        /// <summary>
        /// Filtered position at the stop moment, with longitude as X and latitude as Y, the same
        /// layout as the other points here.
        /// </summary>
        private Vector2D GetLandingStopPoint()
        {
            if (!LandingTimeIsValid) return Vector2D.NaN;

            var longitude = _Parameter?.LongitudeFiltred;
            if (longitude == null || !longitude.IsValid || longitude.Values == null || longitude.Values.ValuesCount <= 0)
                return Vector2D.NaN;

            var latitude = _Parameter.LatitudeFiltred;
            if (latitude == null || !latitude.IsValid || latitude.Values == null || latitude.Values.ValuesCount <= 0)
                return Vector2D.NaN;

            var t = _Readiness.StopTime;
            var y = latitude[t];

            return new Vector2D(longitude[t], y);
        }

        private Vector2D? _LandingStopPoint;
        #endregion
        /// <summary>Координаты болта, соответствующего окончанию пробега</summary>
        public Vector2D LandingStopPoint => _LandingStopPoint ?? (_LandingStopPoint = GetLandingStopPoint()).Value;

        #endregion

        #region Длина траектории (полосы) приземления

        #region Вспомогательные методы

        /// <summary>Время пересечения самолётом порога взлётно-посадочной полосы</summary>
        private double GetTimeOnLandingThreshold(double TresholdLevel = 50)
        {
            // Walks back from landing at __dt steps while the filtered radio altitude is at or
            // below the threshold and returns the first moment above it, or NaN if time 0 is
            // reached. Example: 48 at L − 12.25 and 52 at L − 12.375 return L − 12.375. Called
            // with 50 by default and with 10 for the touchdown search.
            if (!LandingTimeIsValid) return dNoInfo;
            if (_Readiness.StopTime <= 0) return dNoInfo;

            var hr = _Parameter?.Hr1_filtred;
            if (hr == null || !hr.IsValid || hr.Values == null || hr.Values.ValuesCount <= 0) return dNoInfo;

            var tmin = _Readiness.LandingTime;
            while (hr[tmin] <= TresholdLevel && tmin > 0) tmin -= __dt;
            if (tmin > 0)
                return tmin;
            return double.NaN;
        }

        private double GetLandingTrajectoryLength()
        {
            // Ground track length from the 50 crossing to the stop moment.
            var t = GetTimeOnLandingThreshold();
            if (!double.IsNaN(t))
                return PathLength(t, _Readiness.StopTime);
            return double.NaN;
        }

        private double? _LandingTrajectoryLength;
        #endregion
        /// <summary>Длина траектории (полосы) приземления</summary>
        public double LandingTrajectoryLength => _LandingTrajectoryLength ?? (_LandingTrajectoryLength = GetLandingTrajectoryLength()).Value;
        #endregion

        #region Масса и расход топлива

        /// <summary>Масса топлива при посадке</summary>
        public double FuelWeightOnLanding => GetParameterAtLanding(_Parameter.Fuel_Quantity, .4535924);
        #endregion

        #region Значения параметров на заданный момент

        #region Индикаторная скорость в момент выпуска закрылок на посадке

        /// <summary>
        /// Walks back from landing toward takeoff and returns the indicated speed at the first
        /// moment where the flap position and the lever position both differ from their landing
        /// values.
        /// </summary>
        private double GetIndicatedAirspeedOfReleaseFlapsOnLanding()
        {
            if (!LandingTimeIsValid) return dNoInfo;

            var flap = _Parameter?.Flap_Position_L;
            if (flap == null || !flap.IsValid || flap.Values == null || flap.Values.ValuesCount <= 0) return dNoInfo;

            var slat = _Parameter.Slat_or_Flap_Lever_Position;
            if (slat == null || !slat.IsValid || slat.Values == null || slat.Values.ValuesCount <= 0) return dNoInfo;

            var Vi = _Parameter.Vi_L;
            if (Vi == null || !Vi.IsValid || Vi.Values == null || Vi.Values.ValuesCount <= 0) return dNoInfo;

            var LTime = _Readiness.LandingTime;

            var land_time_flaps = flap[LTime];
            var land_time_slats = slat[LTime];

            var tmin = _Readiness.TakeoffTime;
            var t = LTime;

            while (t > tmin)
            {
                if (flap[t] != land_time_flaps && slat[t] != land_time_slats)
                    return Vi[t];

                t -= __dt;
            }

            return dNoInfo;
        }

        private double? _IndicatedAirspeedOfReleaseFlapsOnLanding;
        #endregion
        /// <summary>Индикаторная скорость в момент выпуска закрылок на посадке</summary>
        public double IndicatedAirspeedOfReleaseFlapsOnLanding => _IndicatedAirspeedOfReleaseFlapsOnLanding ?? (_IndicatedAirspeedOfReleaseFlapsOnLanding = GetIndicatedAirspeedOfReleaseFlapsOnLanding()).Value;

        #region Радиовысота в момент выпуска закрылок на посадке

        /// <summary>
        /// Same backward search as the speed version, returning radio altitude instead.
        /// </summary>
        private double GetRadioAltitudeOfReleaseFlapsOnLanding()
        {
            if (!LandingTimeIsValid) return dNoInfo;

            var flap = _Parameter?.Flap_Position_L;
            if (flap == null || !flap.IsValid || flap.Values == null || flap.Values.ValuesCount <= 0)
                return dNoInfo;

            var slat = _Parameter.Slat_or_Flap_Lever_Position;
            if (slat == null || !slat.IsValid || slat.Values == null || slat.Values.ValuesCount <= 0) return dNoInfo;

            var Hr = _Parameter.Radio_Altitude_1;
            if (Hr == null || !Hr.IsValid || Hr.Values == null || Hr.Values.ValuesCount <= 0) return dNoInfo;

            var LTime = _Readiness.LandingTime;

            var land_time_flaps = flap[LTime];
            var land_time_slats = slat[LTime];

            var tmin = _Readiness.TakeoffTime;
            var t = LTime;

            while (t > tmin)
            {
                if (flap[t] != land_time_flaps && slat[t] != land_time_slats)
                    return Hr[t];

                t -= __dt;
            }

            return dNoInfo;
        }

        private double? _RadioAltitudeOfReleaseFlapsOnLanding;
        #endregion
        /// <summary>Радиовысота в момент выпуска закрылок на посадке</summary>
        public double RadioAltitudeOfReleaseFlapsOnLanding => _RadioAltitudeOfReleaseFlapsOnLanding ?? (_RadioAltitudeOfReleaseFlapsOnLanding = GetRadioAltitudeOfReleaseFlapsOnLanding()).Value;

        /// <summary>Путевая скорость ВС при посадке</summary>
        public double GroundSpeedOnLanding => GetParameterAtLanding(_Parameter.GroundSpeed);

        /// <summary>Максимальный угол крена</summary>
        public double MaxRollAngleOnLanding => GetParameterAtLanding(_Parameter.Roll_Angle);

        /// <summary>Максимальный угол тангажа</summary>
        public double MaxPitchAngleOnLanding => GetParameterAtLanding(_Parameter.Pitch_Angle);
        #endregion

        #region Выпущенное положение шасси

        /// <summary>
        /// Walks back from landing toward takeoff and returns the indicated speed at the latest
        /// sample where the gear-down handle reads 1.
        /// </summary>
        private double GetGearOutPosition()
        {
            if (!LandingTimeIsValid) return dNoInfo;

            var gear_handle_down = _Parameter?.Gear_Handle_Down;
            if (gear_handle_down == null || !gear_handle_down.IsValid || gear_handle_down.Values == null ||
                gear_handle_down.Values.ValuesCount <= 0)
                return dNoInfo;

            var Vi = _Parameter.Vi_L;
            if (Vi == null || !Vi.IsValid || Vi.Values == null || Vi.Values.ValuesCount <= 0) return dNoInfo;

            {
                for (var t = _Readiness.LandingTime; t > _Readiness.TakeoffTime; t -= __dt)
                    if (gear_handle_down[t].Equals(1))
                        return Vi[t];
                return dNoInfo;
            }
        }

        private double? _GearOutPosition;

        /// <summary>Индикаторная скорость при выпуске шасси на посадке</summary>
        public double GearOutPosition => _GearOutPosition ?? (_GearOutPosition = GetGearOutPosition()).Value;

        #endregion

        #region Высота шасси при заходе на посадку

        /// <summary>
        /// Same backward search as the gear speed version, returning radio altitude.
        /// </summary>
        private double GetRadioAltAtGearOutOnLanding()
        {
            if (!LandingTimeIsValid) return dNoInfo;

            var gear_handle_down = _Parameter?.Gear_Handle_Down;
            if (gear_handle_down == null || !gear_handle_down.IsValid || gear_handle_down.Values == null ||
                gear_handle_down.Values.ValuesCount <= 0)
                return dNoInfo;

            var radio_altitude_1 = _Parameter.Radio_Altitude_1;
            if (radio_altitude_1 == null || !radio_altitude_1.IsValid || radio_altitude_1.Values == null ||
                radio_altitude_1.Values.ValuesCount <= 0)
                return dNoInfo;

            var Stage2 = _Readiness.TakeoffTime;

            for (var t = _Readiness.LandingTime; t > Stage2; t -= __dt)
                if (gear_handle_down[t].Equals(1))
                    return radio_altitude_1[t];

            return dNoInfo;
        }

        private double? _RadioAltAtGearOutOnLanding;

        /// <summary>Радиовысота при выпуске шасси на посадке</summary>
        public double RadioAltAtGearOutOnLanding => _RadioAltAtGearOutOnLanding ?? (_RadioAltAtGearOutOnLanding = GetRadioAltAtGearOutOnLanding()).Value;
        #endregion

        #region Стадия посадки
        #region Вспомогательные методы
        /// <summary>
        /// Landing time counts as valid when it lies strictly inside the record and after takeoff.
        /// The answer is cached on first read and not recomputed if the phase times change.
        /// </summary>
        public bool LandingTimeIsValid
            => _LandingTimeIsValid ?? (_LandingTimeIsValid = _Readiness.LandingTime > 0
                                                          && _Readiness.LandingTime < _DPC.MaxSeconds
                                                          && _Readiness.TakeoffTime < _Readiness.LandingTime).Value;


        private bool? _LandingTimeIsValid;
        #endregion

        #endregion

        #region Параметры ЛА

        #region AircraftWeightOnLanding

        /// <summary>
        /// Takeoff gross weight at the moment of its maximum, plus the fuel change from run to
        /// landing, converted with 0.4535924. Example: 150000 and −20000 give 130000 × 0.4535924 ≈
        /// 58967.
        /// </summary>
        private double GetAircraftWeightOnLanding()
        {
            if (!LandingTimeIsValid) return dNoInfo;

            var gross_weight = _Parameter?.Gross_Weight;
            if (gross_weight == null || !gross_weight.IsValid || gross_weight.Values == null ||
                gross_weight.Values.ValuesCount <= 0)
                return dNoInfo;

            var takeoff_weight_max_time = MaxTakeoffWeightTime;
            if (double.IsNaN(takeoff_weight_max_time)) return dNoInfo;
            var fuel_mass_alteration = FuelMassAlterationFromRunToLanding;
            if (double.IsNaN(fuel_mass_alteration)) return dNoInfo;
            return (gross_weight[takeoff_weight_max_time] + fuel_mass_alteration) * .4535924;
        }

        private double? _AircraftWeightOnLanding;

        /// <summary>Масса ВС в полётном задании при посадке</summary>
        public double AircraftWeightOnLanding => _AircraftWeightOnLanding ?? (_AircraftWeightOnLanding = GetAircraftWeightOnLanding()).Value;

        #endregion

        /// <summary>Положение центровки ВС в полётном задании при посадке</summary>
        public double AircraftCentringPosition
        {
            // NaN when the landing time is invalid or the Xt value at landing is missing or not
            // positive.
            get
            {
                if (!LandingTimeIsValid || _Parameter is null || _Parameter.Xt is null || !_Parameter.Xt.IsValid || _Parameter.Xt.Values is null ||
                    _Parameter.Xt.Values.ValuesCount <= 0 || _Parameter.Xt[_Readiness.LandingTime] <= 0)
                    return dNoInfo;
                return GetParameterAtLanding(_Parameter.Xt);
            }
        }
        #endregion

        #region Длина пробега ВС при посадке
        #region Вспомогательные методы

        /// <summary>
        /// Ground track from landing to stop by PathLength; NaN without a stop time or ground
        /// speed.
        /// </summary>
        private double GetAlightingRunLengthOnLanding()
        {
            if (_Readiness.StopTime <= 0 || !LandingTimeIsValid) return dNoInfo;

            var gs = _Parameter?.GroundSpeed;
            if (gs == null || !gs.IsValid || gs.Values == null || gs.Values.ValuesCount <= 0) return dNoInfo;

            var t_beg = _Readiness.LandingTime;
            var t_end = _Readiness.StopTime;
            return PathLength(t_beg, t_end);
        }

        private double? _AlightingRunLengthOnLanding;
        #endregion
        /// <summary>Длина пробега ВС при посадке</summary>
        public double AlightingRunLengthOnLanding => _AlightingRunLengthOnLanding ?? (_AlightingRunLengthOnLanding = GetAlightingRunLengthOnLanding()).Value;

        #endregion

        #region ПУ на заключительном этапе полёта (посадка)

        /// <summary>
        /// Averages the heading over a window ending 6 s after landing, extended back while ground
        /// speed exceeds 50, for at most 15 s.
        /// </summary>
        private double GetCourseOnLanding()
        {
            if (!LandingTimeIsValid) return dNoInfo;

            var gs = _Parameter?.GroundSpeed;
            if (gs == null || !gs.IsValid || gs.Values == null || gs.Values.ValuesCount <= 0) return dNoInfo;

            var t = _Readiness.LandingTime + 6;
            var _t = t;
            while (gs[t] > 50 && _t - t < 15)
                t -= __dt;
            return GetAverageHeading(t, _t);
        }

        private double? _CourseOnLanding;

        /// <summary>ПУ на заключительном этапе полёта (посадка)</summary>
        public double CourseOnLanding => _CourseOnLanding ?? (_CourseOnLanding = GetCourseOnLanding()).Value;

        #endregion 

        #region Минимальное продольное ускорение (Nx)

        /// <summary>
        /// Smallest nx between landing and stop; since it starts from 0, the result is never
        /// positive.
        /// </summary>
        private double GetMinNxPos()
        {
            if (!LandingTimeIsValid || _Readiness.StopTime <= 0 || _Readiness.LandingTime > _Readiness.StopTime) return dNoInfo;

            var nx = _Parameter?.nx;
            if (nx == null || !nx.IsValid || nx.Values == null || nx.Values.ValuesCount <= 0) return dNoInfo;

            var Result = 0.0;
            {
                var Max = _Readiness.StopTime;
                var t1 = _Readiness.LandingTime;
                while (t1 < Max)
                {
                    Result = Math.Min(nx[t1], Result);
                    t1 += __dt;
                }
            }
            return Result;
        }

        private double? _MinNxPos;
        /// <summary>Минимальное продольное ускорение (Nx)</summary>
        public double MinNxPos => _MinNxPos ?? (_MinNxPos = GetMinNxPos()).Value;

        #endregion

        #region Посадочный аэропорт и ВПП

        #region Аэропорт посадки

        /// <summary>
        /// Nearest known airport to the position at landing, accepted within 5000 by
        /// GPS.LengthBetween.
        /// </summary>
        private Airport GetLandingAirport()
        {
            if (!LandingTimeIsValid) return null;

            var latitude = _Parameter?.Latitude;
            if (latitude == null || !latitude.IsValid || latitude.Values == null || latitude.Values.ValuesCount <= 0)
                return null;

            var longitude = _Parameter.Longitude;
            if (longitude == null || !longitude.IsValid || longitude.Values == null || longitude.Values.ValuesCount <= 0)
                return null;

            var t = _Readiness.LandingTime;

            var airport_latitude = latitude[t];
            var airport_longitude = longitude[t];

            var closest_airport = AlgorithmsAirport.GetClosestAirport(airport_latitude, airport_longitude);

            var ranging = GPS.LengthBetween(airport_latitude, airport_longitude, closest_airport.Latitude,
                closest_airport.Longitude);
            return ranging <= 5000 ? closest_airport : null;
        }

        private Airport _LandingAirport;

        /// <summary>
        /// A null result is not cached, so each read while no airport matched repeats the search.
        /// </summary>
        public Airport LandingAirport => _LandingAirport ?? (_LandingAirport = GetLandingAirport());

        #endregion

        #region ВПП посадки

        /// <summary>
        /// Keeps the landing airport's runways whose heading lies within 10 of the landing course.
        /// With several candidates, GetMin chooses one by VarianceToTrajectory. Returns null
        /// without an airport, runways, a course or any candidate.
        /// </summary>
        private Runway GetLandingRunway()
        {
            if (!LandingTimeIsValid) return null;

            var landing_airport = LandingAirport;
            ICollection<Runway> runways;
            if (landing_airport != null)
                runways = landing_airport.Runways;
            else
                return null;

            if (runways == null || runways.Count <= 0)
                return null;

            var heading_pos = CourseOnLanding;
            if (double.IsNaN(heading_pos))
                return null;

            // IEEERemainder maps the heading difference into the range −180 to 180: runway 358
            // against course 4 gives remainder(354, 360) = −6, which passes.
            var runways_on_heading =
                (from lr in runways
                 let heading_delta = Math.Abs(Math.IEEERemainder(lr.Heading - heading_pos, 360))
                 let heading_precision = 10
                 where heading_delta < heading_precision
                 select lr).ToArray();

            // A single candidate is returned without computing distances.
            return runways_on_heading.Length == 0 ? null : runways_on_heading.Length == 1 ? runways_on_heading[0] : runways_on_heading.GetMin(r => VarianceToTrajectory(r, _Readiness.LandingTime));
        }

        private Runway _LandingRunway;

        public Runway LandingRunway => _LandingRunway ?? (_LandingRunway = GetLandingRunway());

        #endregion
        #endregion

        #region Координаты приземления
        #region RunwayThresholdLandingTime
        #region Вспомогательные методы

        /// <summary>
        /// Starts from empty threshold times of its own, so it shares none with
        /// GetQualityOfPiloting.
        /// </summary>
        private double GetTimeOfTouchdown()
        {
            double? time10 = null, time0 = null;
            return GetTimeOfTouchdown(ref time10, ref time0);
        }
        private double? _TimeOfTouchdown;

        #endregion
        /// <summary>Время приземления на ВПП</summary>
        public double TimeOfTouchdown => _TimeOfTouchdown ?? (_TimeOfTouchdown = GetTimeOfTouchdown()).Value;

        #endregion

        #region RunwayThresholdLandingTime

        #region Вспомогательные методы

        /// <summary>
        /// Runway coordinates as longitude X and latitude Y, or NaN for both when no runway was
        /// matched.
        /// </summary>
        private Vector2D GetLandingRunwayThresholdPoint()
        {
            var Lr = LandingRunway;
            return new Vector2D(Lr?.Longitude ?? double.NaN, Lr?.Latitude ?? double.NaN);
        }

        private Vector2D? _LandingRunwayThresholdPoint;
        #endregion
        /// <summary>Координаты порога приземления</summary>
        public Vector2D LandingRunwayThresholdPoint => _LandingRunwayThresholdPoint ?? (_LandingRunwayThresholdPoint = GetLandingRunwayThresholdPoint()).Value;

        #endregion

        #region RunwayThresholdCrossingPointOnLanding

        #region Вспомогательные методы

        /// <summary>
        /// Filtered position at the refined threshold crossing moment.
        /// </summary>
        private Vector2D GetRunwayThresholdCrossingPointOnLanding()
        {
            if (!LandingTimeIsValid) return Vector2D.NaN;

            var latitude = _Parameter?.LatitudeFiltred;
            if (latitude == null || !latitude.IsValid || latitude.Values == null || latitude.Values.ValuesCount <= 0)
                return Vector2D.NaN;

            var longitude = _Parameter.LongitudeFiltred;
            if (longitude == null || !longitude.IsValid || longitude.Values == null || longitude.Values.ValuesCount <= 0)
                return Vector2D.NaN;

            var time = RunwayThresholdCrossTimeOnLanding;
            if (double.IsNaN(time))
                return Vector2D.NaN;

            var latitude_time = latitude[time];

            return new Vector2D(longitude[time], latitude_time);
        }

        private Vector2D? _RunwayThresholdCrossingPointOnLanding;
        #endregion
        /// <summary>Координаты точки пересечения порога ВПП</summary>
        public Vector2D RunwayThresholdCrossingPointOnLanding => _RunwayThresholdCrossingPointOnLanding ?? (_RunwayThresholdCrossingPointOnLanding = GetRunwayThresholdCrossingPointOnLanding()).Value;

        #endregion

        #region TouchdownPoint

        #region Вспомогательные методы

        /// <summary>
        /// Filtered position at the touchdown moment found from the jumps in nx and ny.
        /// </summary>
        private Vector2D GetTouchdownPoint()
        {
            if (!LandingTimeIsValid) return Vector2D.NaN;

            var latitude = _Parameter?.LatitudeFiltred;
            if (latitude == null || !latitude.IsValid || latitude.Values == null || latitude.Values.ValuesCount <= 0)
                return Vector2D.NaN;

            var longitude = _Parameter.LongitudeFiltred;
            if (longitude == null || !longitude.IsValid || longitude.Values == null || longitude.Values.ValuesCount <= 0)
                return Vector2D.NaN;

            var touchdown_time = TimeOfTouchdown;
            if (double.IsNaN(touchdown_time))
                return Vector2D.NaN;

            var touchdown_latitude = latitude[touchdown_time];
            return new Vector2D(longitude[touchdown_time], touchdown_latitude);
        }

        private Vector2D? _TouchdownPoint;

        #endregion
        /// <summary>Координаты приземления</summary>
        public Vector2D TouchdownPoint => _TouchdownPoint ?? (_TouchdownPoint = GetTouchdownPoint()).Value;
        #endregion

        #region OverflightLandingRunwayFace

        private double? _OverflightLandingRunwayFace;

        /// <summary>Расстояние от порога посадочной ВПП до точки приземления</summary>
        public double OverflightLandingRunwayFace
        {
            // GPS distance between the runway threshold and the touchdown point, cached on first
            // read.
            get
            {
                if (_OverflightLandingRunwayFace != null) return _OverflightLandingRunwayFace.Value;

                var threshold_point = LandingRunwayThresholdPoint;
                var touchdown_point = TouchdownPoint;

                var distance = GPS.LengthBetween(ref threshold_point, ref touchdown_point);

                return (_OverflightLandingRunwayFace = distance).Value;
            }
        }

        #endregion
        #endregion

        #region PilotNumberOnLanding

        #region Вспомогательные методы

        /// <summary>
        /// Sums the absolute left and right side-stick pitch and roll commands from 40 s before to
        /// 20 s after landing. Returns 1 when the left sum is greater, otherwise 2, including on a
        /// tie.
        /// </summary>
        private int GetPilotNumberOnLanding()
        {
            if (!LandingTimeIsValid) return iNoInfo;

            var LHSideStick_Pitch_Command = _Parameter?.LH_Side_Stick_Pitch_Command;
            if (LHSideStick_Pitch_Command == null || !LHSideStick_Pitch_Command.IsValid ||
                LHSideStick_Pitch_Command.Values == null ||
                LHSideStick_Pitch_Command.Values.ValuesCount <= 0)
                return iNoInfo;

            var LH_Side_Stick_Roll_Command = _Parameter.LH_Side_Stick_Roll_Command;
            if (LH_Side_Stick_Roll_Command == null || !LH_Side_Stick_Roll_Command.IsValid ||
                LH_Side_Stick_Roll_Command.Values == null ||
                LH_Side_Stick_Roll_Command.Values.ValuesCount <= 0)
                return iNoInfo;

            var RH_Side_Stick_Pitch_Command = _Parameter.RH_Side_Stick_Pitch_Command;
            if (RH_Side_Stick_Pitch_Command == null || !RH_Side_Stick_Pitch_Command.IsValid ||
                RH_Side_Stick_Pitch_Command.Values == null ||
                RH_Side_Stick_Pitch_Command.Values.ValuesCount <= 0)
                return iNoInfo;

            var RH_Side_Stick_Roll_Command = _Parameter.RH_Side_Stick_Roll_Command;
            if (RH_Side_Stick_Roll_Command == null || !RH_Side_Stick_Roll_Command.IsValid ||
                RH_Side_Stick_Roll_Command.Values == null ||
                RH_Side_Stick_Roll_Command.Values.ValuesCount <= 0)
                return iNoInfo;

            var tmin = _Readiness.LandingTime - 40;
            var tmax = _Readiness.LandingTime + 20;

            double LH_Sum = 0;
            double RH_Sum = 0;

            for (var t = tmin; t < tmax; t += __dt)
            {
                LH_Sum += Math.Abs(LHSideStick_Pitch_Command[t]);
                LH_Sum += Math.Abs(LH_Side_Stick_Roll_Command[t]);
                RH_Sum += Math.Abs(RH_Side_Stick_Pitch_Command[t]);
                RH_Sum += Math.Abs(RH_Side_Stick_Roll_Command[t]);
            }

            return LH_Sum > RH_Sum ? 1 : 2;
        }

        private int? _PilotNumberOnLanding;

        #endregion
        /// <summary>Управляющий пилот на известных этапах испытаний ВС</summary>
        public int PilotNumberOnLanding => _PilotNumberOnLanding ?? (_PilotNumberOnLanding = GetPilotNumberOnLanding()).Value;


        #endregion

        #region TransitionLevelOnLanding

        #region Высота переходного эшелона в соответствии с используемой таблицей данных
        /// <summary>
        /// NaN when no landing airport matched.
        /// </summary>
        public double TransitionLevelPosition => LandingAirport?.TransitionLevel ?? double.NaN;
        #endregion

        #region Вспомогательные методы

        /// <summary>
        /// True when either throttle drops below −6.5 at any sample from landing to stop.
        /// </summary>
        private bool GetReverseActivated()
        {
            if (!LandingTimeIsValid) return false;

            var throttle_pos_left = _Parameter?.Throttle_Pos_L;
            if (throttle_pos_left == null || !throttle_pos_left.IsValid || throttle_pos_left.Values == null ||
                throttle_pos_left.Values.ValuesCount <= 0)
                return false;

            var throttle_pos_right = _Parameter.Throttle_Pos_R;
            if (throttle_pos_right == null || !throttle_pos_right.IsValid || throttle_pos_right.Values == null ||
                throttle_pos_right.Values.ValuesCount <= 0)
                return false;

            var t1 = _Readiness.LandingTime;
            var t2 = _Readiness.StopTime;
            for (var t = t1; t < t2; t += __dt)
                if (throttle_pos_left[t] < -6.5 || throttle_pos_right[t] < -6.5) return true;

            return false;
        }

        private bool? _ReverseActivated;
        #endregion

        /// <summary>Включен режим реверса при посадке</summary>
        public bool ReverseActivated => _ReverseActivated ?? (_ReverseActivated = GetReverseActivated()).Value;

        /// <summary>
        /// Taken from the container's flight attributes, not from the airport table.
        /// </summary>
        public double TransitionLevelOnLanding => _DPC.Attributes.LandingTransitionLevel ?? dNoInfo;

        #endregion

        #endregion

        #region Параметры взлёта
        #region Значения параметров на заданный момент

        /// <summary>
        /// Value at takeoff times k, or NaN when the parameter or the takeoff time is invalid.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private double GetParameterAtTakeoff(Parameter param, double k = 1) =>
            param.IsValid && TakeoffTimeIsValid ? param[_Readiness.TakeoffTime] * k : dNoInfo;

        /// <summary>Заданная скорость выполнения набора высоты с одним отказавшим двигателем</summary>
        public double V2 => GetParameterAtTakeoff(_Parameter.V2);

        /// <summary>Положение стабилизатора при взлёте</summary>
        public double StabilizerPosOnTakeoff => GetParameterAtTakeoff(_Parameter.Stabilizer_Position_L);

        /// <summary>Положение закрылок (флапов) при взлёте</summary>
        public double FlapsPosOnTakeoff => GetParameterAtTakeoff(_Parameter.Flap_Position_L);

        /// <summary>Положение предкрылок (слатов) при взлёте</summary>
        public double SlatsPosOnTakeoff => GetParameterAtTakeoff(_Parameter.Slat_Position_L);

        #region VrTakeoff

        /// <summary>
        /// Walks back from takeoff and returns the indicated speed at the latest moment where the
        /// nose gear signal reads 1 both there and 1 s later.
        /// </summary>
        private double GetVrTakeoff()
        {
            if (!TakeoffTimeIsValid) return (_VrTakeoff = dNoInfo).Value;

            var nose_gear_wow = _Parameter?.Nose_Gear_WOW;
            if (nose_gear_wow == null || !nose_gear_wow.IsValid || nose_gear_wow.Values == null ||
                nose_gear_wow.Values.ValuesCount <= 0)
                return (_VrTakeoff = dNoInfo).Value;

            var Vi = _Parameter.Vi_L;
            if (Vi == null || !Vi.IsValid || Vi.Values == null || Vi.Values.ValuesCount <= 0)
                return (_VrTakeoff = dNoInfo).Value;

            for (var t = _Readiness.TakeoffTime; t > 0; t -= __dt)
                if (nose_gear_wow[t].Equals(1) && nose_gear_wow[t + 1].Equals(1))
                    return Vi[t];

            return dNoInfo;
        }
        private double? _VrTakeoff;
        /// <summary>Скорость отрыва</summary>
        public double VrTakeoff => _VrTakeoff ?? (_VrTakeoff = GetVrTakeoff()).Value;

        #endregion

        #region TakeoffPathLength

        #region Вспомогательные методы
        /// <summary>Длина пробега ВС при взлёте</summary>
        private double GetTakeoffPathLength()
        {
            // Moves forward from takeoff until either radio altitude reaches 35, then measures the
            // ground track from the run moment to there. NaN if the record ends first.
            if (!TakeoffTimeIsValid) return dNoInfo;

            var Hr = _Parameter?.Radio_Altitude_1;
            if (Hr == null || !Hr.IsValid || Hr.Values == null || Hr.Values.ValuesCount <= 0) return dNoInfo;
            var Hr1 = _Parameter.Radio_Altitude_2;
            if (Hr1 == null || !Hr1.IsValid || Hr1.Values == null || Hr1.Values.ValuesCount <= 0) return dNoInfo;

            var t = _Readiness.TakeoffTime;
            var Max = _DPC.MaxSeconds;
            while (Hr[t] < 35 && Hr1[t] < 35 && t < Max) t += __dt;
            var Stage0 = _Readiness.RunTime;
            return t >= _DPC.MaxSeconds ? dNoInfo : PathLength(Stage0, t);
        }

        private double? _TakeoffPathLength;
        #endregion
        /// <summary>Длина пробега ВС при взлёте</summary>
        public double TakeoffPathLength => _TakeoffPathLength ?? (_TakeoffPathLength = GetTakeoffPathLength()).Value;

        #endregion

        #region IndicatedAirspeedOnTakeoff

        /// <summary>Скорость по прямому указателю при взлёте</summary>
        public double IndicatedAirspeedOnTakeoff => GetParameterAtTakeoff(_Parameter.Vi_L);

        #endregion

        #region FuelWightOnTakeoff

        /// <summary>Перевод фунтов в килограммы 0,45359237</summary>
        public double FuelWightOnTakeoff => GetParameterAtRun(_Parameter.Fuel_Quantity, .4535924);
        #endregion

        #region IndicatedAirspeedOfSlatsOnTakeoff

        /// <summary>
        /// Walks forward from takeoff and returns the indicated speed at the first moment where the
        /// flap and lever positions are both below their takeoff values.
        /// </summary>
        private double GetIndicatedAirspeedOfSlatsOnTakeoff()
        {
            if (!TakeoffTimeIsValid) return dNoInfo;

            var flap = _Parameter?.Flap_Position_L;
            if (flap == null || !flap.IsValid || flap.Values == null || flap.Values.ValuesCount <= 0) return dNoInfo;

            var slat = _Parameter.Slat_or_Flap_Lever_Position;
            if (slat == null || !slat.IsValid || slat.Values == null || slat.Values.ValuesCount <= 0) return dNoInfo;

            var Vi = _Parameter.Vi_L;
            if (Vi == null || !Vi.IsValid || Vi.Values == null || Vi.Values.ValuesCount <= 0) return dNoInfo;

            var flap_takeoff = flap[_Readiness.TakeoffTime];
            var slat_takeoff = slat[_Readiness.TakeoffTime];

            for (var t = _Readiness.TakeoffTime; t < _Readiness.LandingTime; t += __dt)
                if (flap[t] < flap_takeoff && slat[t] < slat_takeoff)
                    return Vi[t];

            return dNoInfo;
        }

        private double? _IndicatedAirspeedOfSlatsOnTakeoff;
        #endregion
        /// <summary>Индикаторная скорость в момент выпуска закрылок на при этапе взлёта</summary>
        public double IndicatedAirspeedOfSlatsOnTakeoff => _IndicatedAirspeedOfSlatsOnTakeoff ?? (_IndicatedAirspeedOfSlatsOnTakeoff = GetIndicatedAirspeedOfSlatsOnTakeoff()).Value;

        /// <summary>Угол тангажа</summary>
        public double PitchAngleOnTakeoff => GetParameterAtTakeoff(_Parameter.Pitch_Angle);

        #region MaxPitchAngleOnTakeoff

        /// <summary>Максимальный угол тангажа на питании САУ при взлёте</summary>
        private double GetMaxPitchAngleOnTakeoff()
        {
            // Largest pitch from takeoff until either radio altitude reaches 1500. The sample
            // where that happens is still counted, because the flag is only checked at the next
            // step.
            if (!TakeoffTimeIsValid) return dNoInfo;

            var Pitch_Angle = _Parameter?.Pitch_Angle;
            if (Pitch_Angle == null || !Pitch_Angle.IsValid || Pitch_Angle.Values == null ||
                Pitch_Angle.Values.ValuesCount <= 0)
                return dNoInfo;

            var Radio_Altitude_1 = _Parameter.Radio_Altitude_1;
            if (Radio_Altitude_1 == null || !Radio_Altitude_1.IsValid || Radio_Altitude_1.Values == null ||
                Radio_Altitude_1.Values.ValuesCount <= 0)
                return dNoInfo;

            var Radio_Altitude_2 = _Parameter.Radio_Altitude_2;
            if (Radio_Altitude_2 == null || !Radio_Altitude_2.IsValid || Radio_Altitude_2.Values == null ||
                Radio_Altitude_2.Values.ValuesCount <= 0)
                return dNoInfo;

            var Ugol_tang_ISO = Pitch_Angle[_Readiness.TakeoffTime];
            var ok = true;
            for (var t = _Readiness.TakeoffTime; t < _DPC.MaxSeconds & ok; t += __dt)
            {
                ok = Radio_Altitude_1[t] < 1500 && Radio_Altitude_2[t] < 1500;
                if (Pitch_Angle[t] > Ugol_tang_ISO) Ugol_tang_ISO = Pitch_Angle[t];
            }
            return Ugol_tang_ISO;
        }

        private double? _MaxPitchAngleOnTakeoff;
        #endregion
        /// <summary>Максимальный угол тангажа на питании САУ при взлёте</summary>
        public double MaxPitchAngleOnTakeoff => _MaxPitchAngleOnTakeoff ?? (_MaxPitchAngleOnTakeoff = GetMaxPitchAngleOnTakeoff()).Value;

        #region IndSpeedAtGearRemovalOnTakeoff

        /// <summary>
        /// First moment after takeoff where the gear-up handle reads 0; returns the indicated speed
        /// there.
        /// </summary>
        private double GetIndSpeedAtGearRemovalOnTakeoff()
        {
            if (!TakeoffTimeIsValid) return dNoInfo;

            var gear_handle_up = _Parameter?.Gear_Handle_Up;
            if (gear_handle_up == null || !gear_handle_up.IsValid || gear_handle_up.Values == null ||
                gear_handle_up.Values.ValuesCount <= 0)
                return dNoInfo;

            var Vi = _Parameter.Vi_L;
            if (Vi == null || !Vi.IsValid || Vi.Values == null || Vi.Values.ValuesCount <= 0) return dNoInfo;

            for (var t = _Readiness.TakeoffTime; t < _Readiness.LandingTime; t += __dt)
                if (gear_handle_up[t].Equals(0))
                    return Vi[t];

            return dNoInfo;
        }

        private double? _IndSpeedAtGearRemovalOnTakeoff;
        #endregion
        /// <summary>Индикаторная скорость при уборке шасси на взлёте</summary>
        public double IndSpeedAtGearRemovalOnTakeoff => _IndSpeedAtGearRemovalOnTakeoff ?? (_IndSpeedAtGearRemovalOnTakeoff = GetIndSpeedAtGearRemovalOnTakeoff()).Value;

        #region RarioAltAtGearRemovalOnTakeoff

        /// <summary>
        /// Same search as the gear-up speed version, returning radio altitude.
        /// </summary>
        private double GetRarioAltAtGearRemovalOnTakeoff()
        {
            if (!TakeoffTimeIsValid) return dNoInfo;

            var gear_handle_up = _Parameter?.Gear_Handle_Up;
            if (gear_handle_up == null || !gear_handle_up.IsValid || gear_handle_up.Values == null ||
                gear_handle_up.Values.ValuesCount <= 0)
                return dNoInfo;

            var Radio_Altitude_1 = _Parameter.Radio_Altitude_1;
            if (Radio_Altitude_1 == null || !Radio_Altitude_1.IsValid || Radio_Altitude_1.Values == null ||
                Radio_Altitude_1.Values.ValuesCount <= 0)
                return dNoInfo;

            for (var t = _Readiness.TakeoffTime; t < _Readiness.LandingTime; t += __dt)
                if (gear_handle_up[t] == 0)
                    return Radio_Altitude_1[t];

            return dNoInfo;
        }

        private double? _RarioAltAtGearRemovalOnTakeoff;
        #endregion
        /// <summary>Радиовысота при уборке шасси на взлёте</summary>
        public double RarioAltAtGearRemovalOnTakeoff => _RarioAltAtGearRemovalOnTakeoff ?? (_RarioAltAtGearRemovalOnTakeoff = GetRarioAltAtGearRemovalOnTakeoff()).Value;

        #endregion

        #region AircraftParameters

        #region AircraftWeightOnTakeoff

        /// <summary>
        /// Scans whole seconds from 64 s before the run moment to 64 s after takeoff for the
        /// largest gross weight. It reports that time through the out parameter and returns the
        /// weight times 0.4535924. If no value is above 0, the time stays at the start of the
        /// window.
        /// </summary>
        private double GetAircraftWeightOnTakeoff(out double MaxTakeoffWeightTime)
        {
            Parameter gross_weight_prop;
            if (TakeoffTimeIsValid)
            {
                var gross_weight = _Parameter?.Gross_Weight;
                if (gross_weight == null || !gross_weight.IsValid || gross_weight.Values == null ||
                    gross_weight.Values.ValuesCount <= 0)
                {
                    MaxTakeoffWeightTime = dNoInfo;
                    return dNoInfo;
                }

                gross_weight_prop = gross_weight;
            }
            else
            {
                MaxTakeoffWeightTime = dNoInfo;
                return dNoInfo;
            }

            var Result = 0.0;

            var tmax0 = _Readiness.TakeoffTime + 64;
            for (var t1 = MaxTakeoffWeightTime = _Readiness.RunTime - 64; t1 < tmax0; t1++)
            {
                var gross_weight_value = gross_weight_prop[t1];
                if (Result >= gross_weight_value) continue;
                MaxTakeoffWeightTime = t1;
                Result = gross_weight_value;
            }
            return Result * .4535924;
        }

        private double? _AircraftWeightOnTakeoff;

        /// <summary>
        /// Filled as a side effect whenever the takeoff weight is computed.
        /// </summary>
        private double _MaxTakeoffWeightTime = double.NaN;

        /// <summary>Масса ВС в полётном задании при взлёте</summary>
        public double AircraftWeightOnTakeoff
        {
            get
            {
                // ReSharper disable once ArrangeRedundantParentheses
                return _AircraftWeightOnTakeoff ?? (_AircraftWeightOnTakeoff = GetAircraftWeightOnTakeoff(out _MaxTakeoffWeightTime)).Value;
            }
        }

        /// <summary>
        /// Computes the weight first if needed, so the time and the weight come from the same scan.
        /// </summary>
        private double MaxTakeoffWeightTime
        {
            get
            {
                if (_AircraftWeightOnTakeoff != null) return _MaxTakeoffWeightTime;

                _AircraftWeightOnTakeoff = GetAircraftWeightOnTakeoff(out _MaxTakeoffWeightTime);

                return _MaxTakeoffWeightTime;
            }
        }
        #endregion

        /// <summary>Положение центровки ВС в полётном задании при взлёте</summary>
        public double AircraftCentringOnTakeoff
        {
            // Value at the run moment; NaN without Xt data or when Xt at takeoff is not positive.
            get
            {
                if (_Parameter is null || _Parameter.Xt is null || !_Parameter.Xt.IsValid || _Parameter.Xt.Values is null ||
                    _Parameter.Xt.Values.ValuesCount <= 0 || _Parameter.Xt[_Readiness.TakeoffTime] <= 0)
                    return dNoInfo;
                return GetParameterAtRun(_Parameter.Xt);
            }
        }
        #endregion 

        #region Длина взлётной дистанции

        /// <summary>Длина взлётной дистанции</summary>
        public double TakeoffRollLength
        {
            get
            {
                // Ground track from the run moment to takeoff by PathLength.
                if (!(_Readiness.RunTime <= 0) && TakeoffTimeIsValid && _Parameter.GroundSpeed.IsValid)
                    return PathLength(_Readiness.RunTime, _Readiness.TakeoffTime);
                return dNoInfo;
            }
        }

        #endregion

        #region ПУ на начальном этапе полёта (взлёт)

        #region Вспомогательные методы

        /// <summary>
        /// Averages the heading over a window ending 4 s before takeoff, extended back while ground
        /// speed exceeds 50, for at most 120 s.
        /// </summary>
        private double GetCourseOnTakeoff()
        {
            var gs = _Parameter?.GroundSpeed;
            if (gs == null || !gs.IsValid || gs.Values == null || gs.Values.ValuesCount <= 0) return dNoInfo;

            var t = _Readiness.TakeoffTime - 4;
            var _t = t;
            while (gs[t] > 50 && _t - t < 120)
                t -= __dt;
            return GetAverageHeading(t, _t);
        }

        private double? _CourseOnTakeoff;
        #endregion
        /// <summary>ПУ на начальном этапе полёта (взлёт)</summary>
        public double CourseOnTakeoff => _CourseOnTakeoff ?? (_CourseOnTakeoff = GetCourseOnTakeoff()).Value;
        #endregion

        #region Аэропорт взлёта
        #region Вспомогательные методы

        /// <summary>
        /// Nearest known airport to the takeoff position, accepted within 5000 by
        /// GPS.LengthBetween; a null result is not cached.
        /// </summary>
        private Airport GetTakeoffAirport()
        {
            var latitude = _Parameter?.Latitude;
            if (latitude == null || !latitude.IsValid || latitude.Values == null || latitude.Values.ValuesCount <= 0)
                return null;

            var longitude = _Parameter.Longitude;
            if (longitude == null || !longitude.IsValid || longitude.Values == null ||
                longitude.Values.ValuesCount <= 0)
                return null;

            var time = _Readiness.TakeoffTime;

            var airport_latitude = latitude[time];
            var airport_longitude = longitude[time];

            var closest_airport = AlgorithmsAirport.GetClosestAirport(airport_latitude, airport_longitude);

            var ranging = GPS.LengthBetween(closest_airport.Latitude, closest_airport.Longitude, airport_latitude,
                airport_longitude);

            return ranging <= 5000 ? closest_airport : null;
        }

        private Airport _TakeoffAirport;

        #endregion
        /// <summary>Аэропорт взлёта</summary>
        public Airport TakeoffAirport => _TakeoffAirport ?? (_TakeoffAirport = GetTakeoffAirport());

        #endregion 

        #region Аэропорт взлёта по моменту отрыва

        /// <summary>
        /// Stores the airport nearest to the chosen moment into _TakeoffAirport, replacing any
        /// cached one.
        /// </summary>
        private Airport TakeoffAirportByLiftOff(Parameter NoseGear, Parameter LeftGear, Parameter RightGear, Parameter CAS, Parameter Latitude, Parameter Longitude)
        {
            var t = 0.0;
            var max = _DPC.MaxSeconds;
            while (t >= max && NoseGear[t] == 1 || LeftGear[t] == 1 || RightGear[t] == 1 || CAS[t] < 100) t += 1;
            return _TakeoffAirport = AlgorithmsAirport.GetClosestAirport(Latitude[t], Longitude[t]);
        }
        #endregion

        #region ВПП взлёта

        /// <summary>
        /// Same heading filter and choice among candidates as the landing runway, using the takeoff
        /// airport, CourseOnTakeoff and distances around the takeoff moment.
        /// </summary>
        private Runway GetTakeoffRunway()
        {
            ICollection<Runway> runways;

            var takeoff_airport = TakeoffAirport;
            if (takeoff_airport != null)
                runways = takeoff_airport.Runways;
            else
                return null;

            var heading_pos = CourseOnTakeoff;

            var runways_on_heading = (from r in runways
                       let heading_delta = Math.Abs(Math.IEEERemainder(r.Heading - heading_pos, 360))
                       let heading_precision = 10
                       where heading_delta < heading_precision
                       select r).ToArray();
            return runways_on_heading.Length == 0 ? null : runways_on_heading.Length == 1 ? runways_on_heading[0] : runways_on_heading.GetMin(r => VarianceToTrajectory(r, _Readiness.TakeoffTime));
        }
        private Runway _TakeoffRunway;
        /// <summary>ВПП взлёта</summary>
        public Runway TakeoffRunway => _TakeoffRunway ?? (_TakeoffRunway = GetTakeoffRunway());
        #endregion

        #region Высота перехода в аэропорту взлёта

        /// <summary>Высота перехода в аэропорту взлёта</summary>
        public double TransitionHeightAtTakeoffAirport => TakeoffAirport?.TransitionAltitude ?? double.NaN;
        /// <summary>Высота перехода для аэропорта взлёта из атрибутов полёта</summary>
        public double TransitionAltitudeAtTakeoff => _DPC.Attributes.TakeoffTransitionAltitude ?? dNoInfo;

        #endregion

        #region ControlPilotOnTakeoff
        #region Вспомогательные методы
        /// <summary>
        /// Same left-versus-right stick comparison as on landing, over the run moment to 20 s after
        /// takeoff.
        /// </summary>
        private int GetControlPilotOnTakeoff()
        {
            if (!TakeoffTimeIsValid) return iNoInfo;

            var LH_Side_Stick_Pitch_Command = _Parameter?.LH_Side_Stick_Pitch_Command;
            if (LH_Side_Stick_Pitch_Command == null || !LH_Side_Stick_Pitch_Command.IsValid ||
                LH_Side_Stick_Pitch_Command.Values == null ||
                LH_Side_Stick_Pitch_Command.Values.ValuesCount <= 0)
                return iNoInfo;

            var RH_Side_Stick_Pitch_Command = _Parameter.RH_Side_Stick_Pitch_Command;
            if (RH_Side_Stick_Pitch_Command == null || !RH_Side_Stick_Pitch_Command.IsValid ||
                RH_Side_Stick_Pitch_Command.Values == null ||
                RH_Side_Stick_Pitch_Command.Values.ValuesCount <= 0)
                return iNoInfo;

            var LH_Side_Stick_Roll_Command = _Parameter.LH_Side_Stick_Roll_Command;
            if (LH_Side_Stick_Roll_Command == null || !LH_Side_Stick_Roll_Command.IsValid ||
                LH_Side_Stick_Roll_Command.Values == null ||
                LH_Side_Stick_Roll_Command.Values.ValuesCount <= 0)
                return iNoInfo;

            var RH_Side_Stick_Roll_Command = _Parameter.RH_Side_Stick_Roll_Command;
            if (RH_Side_Stick_Roll_Command == null || !RH_Side_Stick_Roll_Command.IsValid ||
                RH_Side_Stick_Roll_Command.Values == null ||
                RH_Side_Stick_Roll_Command.Values.ValuesCount <= 0)
                return iNoInfo;

            var tmin = _Readiness.RunTime;
            var tmax = _Readiness.TakeoffTime + 20;

            var LH_Sum = 0.0;
            var RH_Sum = 0.0;
            for (var t = tmin; t < tmax; t += __dt)
            {
                LH_Sum += Math.Abs(LH_Side_Stick_Pitch_Command[t]);
                LH_Sum += Math.Abs(LH_Side_Stick_Roll_Command[t]);
                RH_Sum += Math.Abs(RH_Side_Stick_Pitch_Command[t]);
                RH_Sum += Math.Abs(RH_Side_Stick_Roll_Command[t]);
            }

            return LH_Sum > RH_Sum ? 1 : 2;
        }
        private int? _ControlPilotOnTakeoff;
        #endregion
        /// <summary>Управляющий пилот на взлёте</summary>
        public int ControlPilotOnTakeoff => _ControlPilotOnTakeoff ?? (_ControlPilotOnTakeoff = GetControlPilotOnTakeoff()).Value;
        #endregion

        #region GetQualityOfPilotingAsync
        /// <summary>
        /// Runs the synchronous calculation on the thread pool.
        /// </summary>
        public Task<QualityOfPiloting> GetQualityOfPilotingAsync() => Task.Run(GetQualityOfPiloting);

        /// <summary>
        /// Threads the 50 and 10 threshold times and the end time through each helper by ref, so
        /// each is computed once. GetTimeOfTouchdown fills Time10 and sets TimeZero to LandingTime,
        /// so the later helpers end at LandingTime, not at the touchdown moment.
        /// </summary>
        public QualityOfPiloting GetQualityOfPiloting()
        {
            double? Time50 = null, Time10 = null, TimeZero = null;

            var time = GetTimeOfTouchdown(ref Time10, ref TimeZero);
            var length = GetLandingAirTrajectoryLength(ref Time50, ref Time10, ref TimeZero);
            var Glideslope = GetGlideslopeMax(ref Time50, ref Time10, ref TimeZero);
            var Localizer = GetLocalizerDevMax(ref Time50, ref Time10, ref TimeZero);
            var DelayTouchTheNoseGear = GetDelayTouchTheNoseGear(ref Time10);

            // Vertical load factor at the touchdown moment.
            var ny = _Parameter.ny[time];
            var Pitch_Max = GetMaxOf(_Parameter.Pitch_Angle, ref Time50, ref TimeZero);
            var Roll_Max = GetMaxOf(_Parameter.Roll_Angle, ref Time50, ref TimeZero);
            // Time50 already has a value here because GetLandingAirTrajectoryLength filled
            // it.
            var gs50 = _Parameter.GroundSpeed[Time50 ?? (Time50 = GetTimeOnLandingThreshold()).Value];
            var gs0 = _Parameter.GroundSpeed[time];

            // V_REF is looked up by mark, then by case-insensitive name, and otherwise falls back
            // to the container's empty parameter.
            var V_ref_param = _DPC.GetParameterByMark("V_REF", 2108);
            if (V_ref_param == ParametersContainer.EmptyParameter) V_ref_param = _DPC.Parameters.FirstOrDefault(p => p.Name.Equals("V_REF", StringComparison.InvariantCultureIgnoreCase)) ?? ParametersContainer.EmptyParameter;
            var V_ref50 = V_ref_param[Time50.Value];
            var V_ref0 = V_ref_param[time];

            // Time10 defaults to 0 if it stayed empty.
            return new QualityOfPiloting(time, Time50.Value, Time10.GetValueOrDefault(), length,
                Glideslope, Localizer, DelayTouchTheNoseGear, ny, Pitch_Max, Roll_Max,
                gs50, V_ref50, gs0, V_ref0);
        }

        /// <summary>
        /// Largest registered value between the indices of the two times, end index excluded;
        /// −infinity when the range is empty.
        /// </summary>
        private double GetMaxOf(Parameter parameter, ref double? Time50, ref double? Time0)
        {
            // Missing times are computed here and written back through the ref parameters for the
            // next helper.
            var t1 = Time50 ?? (Time50 = GetTimeOnLandingThreshold()).Value;
            var t2 = Time0 ?? (Time0 = _Readiness.LandingTime).Value;

            var a = parameter.Values;
            var collection = a.RegistredValues;

            var Result = double.NegativeInfinity;

            var i1 = a.ValueIndexOf(t1);
            var i2 = a.ValueIndexOf(t2);

            for (var i = i1; i < i2; i++)
                if ((float)collection[i] > Result)
                    Result = (float)collection[i];

            return Result;
        }

        /// <summary>
        /// From Time10 forward at the finest step of the three series, finds the first moment any
        /// main gear signal exceeds 0.5 and the first moment the nose signal does. Returns nose
        /// time minus main time. Example: main at 1000.25 and nose at 1004.5 give 4.25. A moment
        /// not found before the nose series ends stays −1.
        /// </summary>
        private double GetDelayTouchTheNoseGear(ref double? Time10)
        {
            var Time = Time10 ?? (Time10 = GetTimeOnLandingThreshold(10)).Value;

            var nose = _Parameter.Nose_Gear_WOW;
            var main_left = _Parameter.Left_Gear_WOW;
            var main_right = _Parameter.Right_Gear_WOW;

            double t1 = -1, t2 = -1;

            var t = Time;
            var dt = Math.Min(nose.TimeStep, Math.Min(main_left.TimeStep, main_right.TimeStep));
            // The scan ends at the nose series' total registration time.
            var max = nose.TotalRegistrationTime;

            while (t < max && (t2 < 0 || t1 < 0))
            {
                if (t1 < 0)
                    if (main_left[t] > .5 || main_right[t] > .5) t1 = t;
                if (t2 < 0)
                    if (nose[t] > .5) t2 = t;
                t += dt;
            }

            return t2 - t1;
        }
        /// <summary>
        /// Airborne path from the 50 crossing to touchdown, by integrating nx.
        /// </summary>
        private double GetLandingAirTrajectoryLength(ref double? Time50, ref double? Time10, ref double? Time0)
        {
            var t1 = Time50 ?? (Time50 = GetTimeOnLandingThreshold()).Value;
            var t2 = GetTimeOfTouchdown(ref Time10, ref Time0);
            return PathLengthByAccelerationIntegration(t1, t2);
        }
        /// <summary>
        /// Steps forward from the 10 crossing and returns the first moment the jump in nx and ny
        /// between successive samples reaches 0.1 by TouchdownCriteria, or the end time if none
        /// does. Example: ny rising by 0.12 in one step counts, and so does nx dropping by 0.05,
        /// since √(5 × 0.0025) ≈ 0.112.
        /// </summary>
        private double GetTimeOfTouchdown(ref double? Time10, ref double? Time0)
        {
            var t1 = Time10 ?? (Time10 = GetTimeOnLandingThreshold(10)).Value;
            var t2 = Time0 ?? (Time0 = _Readiness.LandingTime).Value;

            var Sx = _Parameter.nx;
            var Sy = _Parameter.ny;

            var t = t1;
            var dt = Math.Min(Sx.TimeStep, Sy.TimeStep);

            var dX0 = Sx[t];
            var dY0 = Sy[t];

            // The do-while takes at least one step even if t1 is already past t2.
            do
            {
                t += dt;

                var dX_1 = Sx[t];
                var dY_1 = Sy[t];

                var Kriteriy_Touchdown = TouchdownCriteria(dX_1 - dX0, dY_1 - dY0);
                if (Kriteriy_Touchdown >= 0.1) return t;

                dX0 = dX_1;
                dY0 = dY_1;
            }
            while (t <= t2);
            return t2;
        }

        /// <summary>
        /// Only a drop in nx counts, weighted at 5 times its square.
        /// </summary>
        private static double TouchdownTimeSx(double dn) => dn >= 0 ? 0 : 5 * dn * dn;

        /// <summary>
        /// Only a rise in ny counts.
        /// </summary>
        private static double TouchdownTimeSy(double dn) => dn <= 0 ? 0 : dn * dn;

        private static double TouchdownCriteria(double dnx, double dny) => Math.Sqrt(TouchdownTimeSx(dnx) + TouchdownTimeSy(dny));

        /// <summary>Вычислить превышение параметра "Превышение траектории по глиссаде" в квалификационный интревал с 50 футов до момента приземления ВС</summary>
        private double GetGlideslopeMax(ref double? Time50, ref double? Time10, ref double? Time0)
        {
            // Largest glideslope deviation over registered samples from the 50 crossing to the end
            // moment, both end indices included.
            var t1 = Time50 ?? (Time50 = GetTimeOnLandingThreshold()).Value;
            var t2 = Time0 ?? (Time0 = GetTimeOfTouchdown(ref Time10, ref Time0)).Value;

            var a = _Parameter.Glideslope_1_Deviation.Values;
            var collection = a.RegistredValues;

            var Result = double.NegativeInfinity;

            var i1 = a.ValueIndexOf(t1);
            var i2 = a.ValueIndexOf(t2);
            for (var i = i1; i <= i2; i++)
                if ((float)collection[i] > Result)
                    Result = (float)collection[i];

            return Result;
        }

        /// <summary>Вычислить превышение параметра "Превышение траектории от ЛКП" в квалификационный интревал с 50 футов до момента приземления ВС</summary>
        private double GetLocalizerDevMax(ref double? Time50, ref double? Time10, ref double? Time0)
        {
            // Same as the glideslope maximum, for localizer deviation.
            var t1 = Time50 ?? (Time50 = GetTimeOnLandingThreshold()).Value;
            var t2 = Time0 ?? (Time0 = GetTimeOfTouchdown(ref Time10, ref Time0)).Value;

            var a = _Parameter.Localizer_1_Deviation.Values;
            var collection = a.RegistredValues;

            var Result = double.NegativeInfinity;

            var i1 = a.ValueIndexOf(t1);
            var i2 = a.ValueIndexOf(t2);
            for (var i = i1; i <= i2; i++)
                if ((float)collection[i] > Result)
                    Result = (float)collection[i];
            return Result;
        }
        #endregion

        #region Второй заход при посадке

        /// <summary>
        /// Counts separate runs of the go-around flag equal to 1, stepping in whole seconds.
        /// Example: 1 from 3000 to 3020 and again from 4100 to 4110 gives 2.
        /// </summary>
        private int GetSecondLeap()
        {
            var go_around_mode_engaged = _Parameter?.Go_around_mode_engaged;
            if (go_around_mode_engaged == null || !go_around_mode_engaged.IsValid ||
                go_around_mode_engaged.Values == null ||
                go_around_mode_engaged.Values.ValuesCount <= 0)
                return 0;

            var go_around_count = 0;

            if (!_Parameter.Go_around_mode_engaged.IsValid) return 0;

            var max = _DPC.MaxSeconds;
            for (double t = 0; t < max; t++)
                if (go_around_mode_engaged[t] == 1)
                {
                    go_around_count++;
                    // Skips to the end of the current run so it is counted once.
                    for (; go_around_mode_engaged[t] == 1 && t < max; t++) { }
                }

            return go_around_count;
        }
        private int? _SecondLeap;

        /// <summary>Вычислить количество заходов на посадку</summary>
        public int SecondLeap => _SecondLeap ?? (_SecondLeap = GetSecondLeap()).Value;
        #endregion

        #region Взлёт

        #region TakeoffTime

        /// <summary>Время этапа "Взлёт"</summary>
        public double TakeoffTimeInSec => _Readiness.TakeoffTime;
        /// <summary>Признак корректности времени этапа "Взлёт"</summary>
        public bool TakeoffTimeIsValid => _TakeoffTimeIsValid ?? (_TakeoffTimeIsValid = _Readiness.TakeoffTime > 0
                                                      && _Readiness.TakeoffTime < _DPC.MaxSeconds
                                                      && _Readiness.TakeoffTime < _Readiness.LandingTime).Value;

        /// <summary>
        /// Cache for TakeoffTimeIsValid; once computed it is not updated for new phase times.
        /// </summary>
        private bool? _TakeoffTimeIsValid;
        /// <summary>Время этапа "Взлёт" в строковом формате</summary>
        public string TakeoffTimeStr => TakeoffTimeIsValid ? _DPC.GetUTCTimeStr(ref _Readiness.TakeoffTime, 4) : NoInfo;
        #endregion

        #region SecTakeoffBegin

        /// <summary>
        /// The run moment if it lies inside the record; otherwise 30 s before takeoff, not below 0.
        /// </summary>
        private double GetSecTakeoffBegin()
        {
            if (_Readiness.RunTime > 0 && _Readiness.RunTime < _DPC.MaxSeconds)
                return _Readiness.RunTime;
            return Math.Max(_Readiness.TakeoffTime - 30, 0);
        }
        private double? _SecTakeoffBegin;

        #endregion
        /// <summary>Возвращает секунду начала взлёта</summary>
        public double SecTakeoffBegin => _SecTakeoffBegin ?? (_SecTakeoffBegin = GetSecTakeoffBegin()).Value;

        #region SecTakeoffEnd

        /// <summary>
        /// End of takeoff from the readiness object if inside the record; otherwise 60 s after
        /// takeoff.
        /// </summary>
        private double GetSecTakeoffEnd()
        {
            if (_Readiness.EndTakeoffTime > 0 && _Readiness.EndTakeoffTime < _DPC.MaxSeconds)
                return _Readiness.EndTakeoffTime;
            return _Readiness.TakeoffTime + 60;
        }

        private double? _SecTakeoffEnd;

        #endregion

        /// <summary>Возвращает секунду конца взлёта</summary>
        public double SecTakeoffEnd => _SecTakeoffEnd ?? (_SecTakeoffEnd = GetSecTakeoffEnd()).Value;
        #endregion

        #endregion

        #region Смежные этапы

        /// <summary>
        /// Stop moment minus run moment.
        /// </summary>
        public double TimeFromTakeoffToLanding => _Readiness.StopTime - _Readiness.RunTime;
        private string _TimeFromTakeoffToLandingInStr;

        /// <summary>
        /// "&lt;no info&gt;" when the span is not positive or either bound is not positive; the
        /// method also writes the cache itself.
        /// </summary>
        private string GetTimeFromTakeoffToLandingInStr()
        {
            var time = TimeFromTakeoffToLanding;
            return (_TimeFromTakeoffToLandingInStr = time <= 0 || _Readiness.StopTime <= 0 || _Readiness.RunTime <= 0
                ? NoInfo
                : ParametersContainer.GetTimeStr(time, 4));
        }

        public string TimeFromTakeoffToLandingInStr => _TimeFromTakeoffToLandingInStr ??
                                                       (_TimeFromTakeoffToLandingInStr = GetTimeFromTakeoffToLandingInStr());

        /// <summary>
        /// Takeoff moment minus run moment.
        /// </summary>
        public double SecFromTakeoffToEndRunTime => _Readiness.TakeoffTime - _Readiness.RunTime;
        private string _SecFromTakeoffToEndRunTimeStr;

        /// <summary>
        /// Spans that are not positive or exceed 2400 s give "&lt;no info&gt;": 45 s gets a time
        /// string, 3000 s does not.
        /// </summary>
        private string GetSecFromTakeoffToEndRunTimeStr()
        {
            var time = SecFromTakeoffToEndRunTime;
            return time <= 0 || time > 2400
                ? NoInfo
                : ParametersContainer.GetTimeStr(time, 4);
        }

        public string SecFromTakeoffToEndRunTimeStr => _SecFromTakeoffToEndRunTimeStr ??
                                                       (_SecFromTakeoffToEndRunTimeStr = GetSecFromTakeoffToEndRunTimeStr());
        #endregion

        #endregion

        #region Вспомогательные методы и классы

        /// <summary>
        /// Immutable bundle of landing quality figures built by GetQualityOfPiloting; Vpr50 and
        /// Vpr0 receive the ground speed at the 50 crossing and at touchdown.
        /// </summary>
        public readonly struct QualityOfPiloting {
            public QualityOfPiloting(double TimeOfTouchdown, double Time50, double Time10, double LandingAirTrajectoryLength, double GlideslopeMax, double LocalizerDeviation, double DelayTouchTheNoseGear, double NyMax, double PitchAngleMax, double RollAngleMax, double Vpr50, double Vref50, double Vpr0, double Vref0) {
                this.TimeOfTouchdown = TimeOfTouchdown;
                this.Time50 = Time50;
                this.Time10 = Time10;
                this.LandingAirTrajectoryLength = LandingAirTrajectoryLength;
                this.GlideslopeMax = GlideslopeMax;
                this.LocalizerDeviation = LocalizerDeviation;
                this.DelayTouchTheNoseGear = DelayTouchTheNoseGear;
                this.Ny_max = NyMax;
                this.PitchAngle_max = PitchAngleMax;
                this.RollAngle_max = RollAngleMax;
                this.Vpr50 = Vpr50;
                this.Vref50 = Vref50;
                this.Vpr0 = Vpr0;
                this.Vref0 = Vref0;
            }

            public double TimeOfTouchdown { get; }
            public double Time50 { get; }
            public double Time10 { get; }
            public double LandingAirTrajectoryLength { get; }
            public double GlideslopeMax { get; }
            public double LocalizerDeviation { get; }
            public double DelayTouchTheNoseGear { get; }
            public double Ny_max { get; }
            public double PitchAngle_max { get; }
            public double RollAngle_max { get; }
            public double Vpr50 { get; }
            public double Vref50 { get; }
            public double Vpr0 { get; }
            public double Vref0 { get; }
        }

        #region EngineOperatingTime

        /// <summary>
        /// OperationType selects which seconds EngineOperatingTime counts; EngineNum selects the
        /// left (Engine1) or right (Engine2) valve parameter.
        /// </summary>
        public enum OperationType { Ground = 0, Air = 1, Overall = 2 }
        public enum EngineNum { Engine1 = 0, Engine2 = 1 }
        #endregion

        /// <summary>
        /// Writes latitude (Y) before longitude (X), six decimals each, joined by a comma and a
        /// space.
        /// </summary>
        private static string FormatPoint(Vector2D v, ref PointFormat format) => v.Y.ToString("f6", format.culture) + ", " + v.X.ToString("f6", format.culture);

        /// <summary>
        /// Carries the culture for the extended attribute strings; passed by ref to FormatPoint.
        /// </summary>
        private struct PointFormat
        {
            public CultureInfo culture;
        }

        #endregion
    }
}
