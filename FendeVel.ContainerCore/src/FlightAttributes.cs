/*
 * Holds flight attributes as string key/value pairs in memory and loads or saves them as
 * "key=value" lines in a file named after the data file plus ".attributes". The typed properties
 * are views over the same dictionary. Their getters parse the stored text with the invariant
 * culture and return null (0 for Xt) when it is absent or unparsable. Their setters format the
 * value, and null removes the key. Nothing is written until SaveAttributes is called, which
 * replaces the whole file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace FendeVel.ContainerCore
{
    /// <summary>
    /// Атрибуты полёта: текстовый файл "&lt;файл записи&gt;.attributes" рядом с записью,
    /// по строке "ключ=значение" (инвариантная культура); типизированные свойства - ключи того же хранилища
    /// </summary>
    public class FlightAttributes
    {
        /// <summary>
        /// The only storage; the default comparer is case-sensitive, so "Flight_No" and "flight_no"
        /// are different keys.
        /// </summary>
        private readonly Dictionary<string, string> _Values = new Dictionary<string, string>();

        /// <summary>Файл атрибутов</summary>
        internal string FilePath { get; }

        /// <summary>
        /// Private, so instances come only from LoadAttributes.
        /// </summary>
        private FlightAttributes(string FilePath) => this.FilePath = FilePath;

        /// <summary>Значение по ключу (null, если нет); null или пустая строка удаляют ключ</summary>
        public string this[string key]
        {
            // A missing key gives null instead of throwing.
            get => _Values.TryGetValue(key, out var v) ? v : null;
            set
            {
                // Removing on empty keeps "key=" lines out of the file; line breaks become spaces
                // because each entry must fit on one line of the file.
                if (string.IsNullOrEmpty(value)) _Values.Remove(key);
                else _Values[key] = value.Replace("\r", " ").Replace("\n", " ");
            }
        }

        /// <summary>
        /// Null for a missing key or unparsable text: "1500.5" → 1500.5, "abc" → null.
        /// </summary>
        private double? GetDouble(string key) =>
            double.TryParse(this[key], NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : (double?)null;

        /// <summary>
        /// The "R" format keeps the double exact when it is read back; null removes the key.
        /// </summary>
        private void SetDouble(string key, double? value) => this[key] = value?.ToString("R", CultureInfo.InvariantCulture);

        public DateTime? FlightDate
        {
            // Accepts only this exact layout, so a date stored any other way reads as null;
            // DateTimeStyles.None leaves Kind unspecified.
            get => DateTime.TryParseExact(this["flight_date"], "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : (DateTime?)null;
            set => this["flight_date"] = value?.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        public string FlightNo { get => this["flight_no"]; set => this["flight_no"] = value; }
        public string AirplaneID { get => this["airplane_id"]; set => this["airplane_id"] = value; }

        public string AirportDepartureIATA { get => this["airport_departure_iata"]; set => this["airport_departure_iata"] = value; }
        public string AirportDepartureICAO { get => this["airport_departure_icao"]; set => this["airport_departure_icao"] = value; }
        public string AirportDestinationIATA { get => this["airport_destination_iata"]; set => this["airport_destination_iata"] = value; }
        public string AirportDestinationICAO { get => this["airport_destination_icao"]; set => this["airport_destination_icao"] = value; }

        /// <summary>Код аэропорта вылета (ИКАО, иначе ИАТА)</summary>
        public string AirportDepartureID => AirportDepartureICAO ?? AirportDepartureIATA;
        /// <summary>Код аэропорта назначения (ИКАО, иначе ИАТА)</summary>
        public string AirportDestinationID => AirportDestinationICAO ?? AirportDestinationIATA;

        /// <summary>
        /// These numeric properties store under snake_case keys through GetDouble and SetDouble,
        /// and setting null clears the key.
        /// </summary>
        public double? TakeoffTransitionAltitude { get => GetDouble("takeoff_transition_altitude"); set => SetDouble("takeoff_transition_altitude", value); }
        public double? TakeoffTransitionLevel { get => GetDouble("takeoff_transition_level"); set => SetDouble("takeoff_transition_level", value); }
        public double? LandingTransitionAltitude { get => GetDouble("landing_transition_altitude"); set => SetDouble("landing_transition_altitude", value); }
        public double? LandingTransitionLevel { get => GetDouble("landing_transition_level"); set => SetDouble("landing_transition_level", value); }
        public double? TakeoffAirportElevation { get => GetDouble("takeoff_airport_elevation"); set => SetDouble("takeoff_airport_elevation", value); }
        public double? LandingAirportElevation { get => GetDouble("landing_airport_elevation"); set => SetDouble("landing_airport_elevation", value); }
        public double? LandingRunwayLattitude { get => GetDouble("landing_runway_latitude"); set => SetDouble("landing_runway_latitude", value); }
        public double? LandingRunwayLongitude { get => GetDouble("landing_runway_longitude"); set => SetDouble("landing_runway_longitude", value); }

        /// <summary>Начальная центровка, % САХ (0, если не задана)</summary>
        public double Xt { get => GetDouble("xt") ?? 0; set => SetDouble("xt", value); }

        /// <summary>Атрибуты файла записи (пустые, если файла атрибутов ещё нет)</summary>
        public static FlightAttributes LoadAttributes(string DataFilePath)
        {
            var attributes = new FlightAttributes(DataFilePath + ".attributes");
            // A missing file gives an empty set, not an error; FilePath is still set, so a later
            // save creates the file.
            if (!File.Exists(attributes.FilePath)) return attributes;
            foreach (var line in File.ReadAllLines(attributes.FilePath))
            {
                // Splits at the first '=', so values may contain '='. Lines with no '=' or
                // starting with '=' are skipped. Keys are trimmed, values are kept as they are,
                // and a repeated key keeps its last value.
                var i = line.IndexOf('=');
                if (i > 0) attributes._Values[line.Substring(0, i).Trim()] = line.Substring(i + 1);
            }
            return attributes;
        }

        public static Task<FlightAttributes> LoadAttributesAsync(string DataFilePath, CancellationToken Cancel = default) =>
            Task.Run(() => LoadAttributes(DataFilePath), Cancel);

        /// <summary>
        /// Overwrites the file with one line per key in dictionary order; with no keys, an empty
        /// file is written.
        /// </summary>
        public void SaveAttributes() => File.WriteAllLines(FilePath, _Values.Select(v => $"{v.Key}={v.Value}"));

        public Task SaveAttributesAsync(CancellationToken Cancel = default) => Task.Run(SaveAttributes, Cancel);
    }
}
