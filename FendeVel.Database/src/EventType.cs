namespace FendeVel.Database
{
    using FendeVel.Database.Properties;

    /// <summary>
    /// Stored as a byte, so every value must fit 0–255. AllEvents is 99 rather than the next number
    /// so it sits apart from real categories and reads as a filter choice, not a stored kind.
    /// Renumbering any member changes how already saved rows are read back. Each label comes from
    /// the Resources key named in its attribute.
    /// </summary>
    public enum EventType : byte
    {
        /// <summary> Все события </summary>
        [LocalizedDescription(nameof(Resources.All_events), typeof(Resources))]
        AllEvents = 99,
        /// <summary> Технические отказы </summary>
        [LocalizedDescription(nameof(Resources.Failures_of_aviation_equipment), typeof(Resources))]
        SystemFail = 0,
        /// <summary> Нарушение эксплуатационных ограничений </summary>
        [LocalizedDescription(nameof(Resources.Violations_of_flight_operating_restrictions), typeof(Resources))]
        ExploitationRestriction = 1,
        /// <summary> Нарушение правил лётной эксплуатации </summary>
        [LocalizedDescription(nameof(Resources.Violations_of_flight_operation_rules), typeof(Resources))]
        CockpitFail = 2,
        /// <summary> Попадание в условия полета </summary>
        [LocalizedDescription(nameof(Resources.Flight_stages), typeof(Resources))]
        FlightPhase = 3,
        /// <summary> Некритические технологические события </summary>
        [LocalizedDescription(nameof(Resources.Technological_events), typeof(Resources))]
        Notification = 4,
    }
}
