namespace FendeVel.ExpressCore
{
    /// <summary>Метеопараметр для <see cref="Algorithms.MeteoAlgorithm"/></summary>
    public enum MeteoParameter
    {
        /// <summary>Давление</summary>
        Pressure,
        /// <summary>Температура воздуха</summary>
        AirTemperature,
        /// <summary>Скорость ветра, м/с</summary>
        WindSpeed,
        /// <summary>Направление ветра</summary>
        WindDirecrion
    }

    /// <summary>Момент алгоритма: взлёт или посадка</summary>
    public enum TableAlgorithmMoment
    {
        Takeoff,
        Landing
    }
}
