namespace FendeVel.Database
{
    using FendeVel.Database.Properties;

    /// <summary>
    /// Byte-backed like EventType. Unknown is 0, the default of an unset field, and carries the
    /// "All" label for filters. Low, Medium and High run 2 to 4 in rising order, so changing
    /// numbers would reorder severities and misread stored values.
    /// </summary>
    public enum FlightEventLevel : byte
    {
        /// <summary> Все события </summary>
        [LocalizedDescription(nameof(Resources.All), typeof(Resources))]
        Unknown = 0,

        /// <summary> Технические отказы </summary>
        [LocalizedDescription(nameof(Resources.System_failure), typeof(Resources))]
        SystemFail    = 1,

        /// <summary> Низкие </summary>
        [LocalizedDescription(nameof(Resources.Low), typeof(Resources))]
        Low           = 2,

        /// <summary> Средние </summary>
        [LocalizedDescription(nameof(Resources.Average), typeof(Resources))]
        Medium        = 3,

        /// <summary> Высокие </summary>
        [LocalizedDescription(nameof(Resources.High), typeof(Resources))]
        High          = 4,
		
		/// <summary> Событие-примечание </summary>
		[LocalizedDescription(nameof(Resources.Notice), typeof(Resources))]
		Notification  = 5,
		
        /// <summary> Этап полёта </summary>
        [LocalizedDescription(nameof(Resources.Flight_phase), typeof(Resources))]
        FlightPhase   = 6,
    }
}
