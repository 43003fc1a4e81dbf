using System.ComponentModel.DataAnnotations;
using MathCore.Annotations;

namespace FendeVel.Database
{
    /// <summary>Взлётно-посадочная полоса (одно направление)</summary>
    public class Runway
    {
        public int RunwayId { get; set; }

        /// <summary>Обозначение, например "06L"</summary>
        [Required]
        public string Name { get; set; }

        /// <summary>Широта порога, град</summary>
        public double Latitude { get; set; }

        /// <summary>Долгота порога, град</summary>
        public double Longitude { get; set; }

        /// <summary>Истинный курс, град</summary>
        public double Heading { get; set; }

        public string Description { get; set; }

        public string MetaData { get; set; }

        public int AirportId { get; set; }

        public virtual Airport Airport { get; set; }

        /// <summary>
        /// Полоса из строки файла аэропортов: поля 16 обозначение, 17 широта порога, 18 долгота порога, 19 истинный курс;
        /// null, если в строке нет полосы
        /// </summary>
        [CanBeNull]
        public static Runway Parse([NotNull] string[] Values) =>
            Values.Length <= 19 || string.IsNullOrWhiteSpace(Values[16])
                ? null
                : new Runway
                {
                    Name = Values[16].Trim(),
                    Latitude = Values[17].ToDoubleSafe(),
                    Longitude = Values[18].ToDoubleSafe(),
                    Heading = Values[19].ToDoubleSafe()
                };

        public override string ToString() => $"{Name} ({Latitude}, {Longitude}) {Heading}°";
    }
}
