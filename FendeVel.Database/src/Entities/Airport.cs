using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using MathCore.Annotations;

namespace FendeVel.Database
{
    /// <summary>Аэропорт</summary>
    public class Airport
    {
        public int AirportId { get; set; }

        /// <summary>Код ИАТА</summary>
        public string CodeIata { get; set; }

        /// <summary>Код ИКАО</summary>
        public string CodeIcao { get; set; }

        public string NameRus { get; set; }

        public string NameEng { get; set; }

        public string CityRus { get; set; }

        public string CityEng { get; set; }

        public string CountryRus { get; set; }

        public string CountryEng { get; set; }

        public string CountryIso { get; set; }

        /// <summary>Широта контрольной точки, град</summary>
        public double Latitude { get; set; }

        /// <summary>Долгота контрольной точки, град</summary>
        public double Longitude { get; set; }

        /// <summary>Высота перехода, фут</summary>
        public double TransitionAltitude { get; set; }

        /// <summary>Эшелон перехода, фут</summary>
        public double TransitionLevel { get; set; }

        /// <summary>Превышение аэродрома, фут</summary>
        public double RunwayElevation { get; set; }

        public string Description { get; set; }

        public string MetaData { get; set; }

        /// <summary>Полосы аэропорта</summary>
        public virtual ICollection<Runway> Runways { get; set; } = new List<Runway>();

        /// <summary>
        /// Аэропорт из строки файла аэропортов (поля, разделённые '|'): 0 IATA, 1 ICAO, 2 долгота, 3 широта,
        /// 4-7 название и город (рус/англ), 9-11 страна (рус/англ/ISO), 13 высота перехода, 14 эшелон перехода,
        /// 15 превышение аэродрома; поля 16 и далее описывают полосу (см. <see cref="Runway.Parse"/>)
        /// </summary>
        [NotNull]
        public static Airport Parse([NotNull] string[] Values) => new Airport
        {
            CodeIata = Values[0],
            CodeIcao = Values[1],
            Longitude = Values[2].ToDoubleSafe(),
            Latitude = Values[3].ToDoubleSafe(),
            NameRus = Values[4],
            NameEng = Values[5],
            CityRus = Values[6],
            CityEng = Values[7],
            CountryRus = Values[9],
            CountryEng = Values[10],
            CountryIso = Values[11],
            TransitionAltitude = Values[13].ToDoubleSafe(),
            TransitionLevel = Values[14].ToDoubleSafe(),
            RunwayElevation = Values[15].ToDoubleSafe(),
        };

        /// <summary>
        /// Чтение аэропортов с их полосами из файла аэропортов: строка заголовка, затем по строке на полосу;
        /// подряд идущие строки с одним кодом (поле 0) - один аэропорт
        /// </summary>
        [ItemNotNull]
        public static IEnumerable<Airport> GetAirports([CanBeNull] IProgress<double> Progress, [NotNull] string FileName, CancellationToken Cancel = default)
        {
            if (FileName is null) throw new ArgumentNullException(nameof(FileName));
            using (var reader = new StreamReader(FileName, Encoding.UTF8))
            {
                var length = (double)reader.BaseStream.Length;
                reader.ReadLine();
                Airport airport = null;
                string id = null;
                while (!reader.EndOfStream)
                {
                    Cancel.ThrowIfCancellationRequested();
                    var line = reader.ReadLine();
                    if (string.IsNullOrWhiteSpace(line)) continue;
                    var values = line.Split('|');
                    if (values.Length <= 15) continue;
                    if (airport is null || values[0] != id)
                    {
                        if (airport != null) yield return airport;
                        airport = Parse(values);
                        id = values[0];
                    }
                    var runway = Runway.Parse(values);
                    if (runway != null)
                    {
                        runway.Airport = airport;
                        airport.Runways.Add(runway);
                    }
                    Progress?.Report(reader.BaseStream.Position / length);
                }
                if (airport != null) yield return airport;
                Progress?.Report(1);
            }
        }

        public override string ToString() => $"{CodeIcao}/{CodeIata} {NameEng} ({Latitude}, {Longitude})";
    }
}
