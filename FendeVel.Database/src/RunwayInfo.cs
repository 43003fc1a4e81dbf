using MathCore.Annotations;

namespace FendeVel.Database
{
    /// <summary>Информация о полосе</summary>
    public struct RunwayInfo
    {
        /// <summary>ИКАО код аэропорта</summary>
        public string AirportICAOID { get; set; }

        /// <summary>Идентификатор</summary>
        public string ID { get; set; }

        /// <summary>Широта</summary>
        public double Latitude { get; set; }

        /// <summary>Долгота</summary>
        public double Longitude { get; set; }

        /// <summary>Ширина полосы, м</summary>
        public int Width { get; set; }

        /// <summary>Длинна полосы, м</summary>
        public int Length { get; set; }

        /// <summary>Высота пересечения торца порога</summary>
        public int ThresholdCrossingHeight { get; set; }

        /// <summary>Курс</summary>
        public double Heading { get; set; }

        /// <summary>Представление в виде строки</summary>
        /// <returns>Строковое представление</returns>
        [NotNull]
        public override string ToString() => 
            $"{AirportICAOID}:{ID}" +
            $"({Latitude:\\N 00.000000°;\\S 00.000000°} : {Longitude:\\E 00.000000°;\\W 00.000000°} : {Heading:0.#°}) " +
            $"Width:{Width} Length:{Length} " +
            $" TCH:{ThresholdCrossingHeight}";
    }
}
