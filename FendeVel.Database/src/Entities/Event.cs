/*
 * Entity for one flight event, owned by a Flight through FlightId and carrying numeric codes, an
 * offset, three parameters and an optional processing time and processing User.
 */
using System;
using FendeVel.Database.Identity;

namespace FendeVel.Database
{
    /// <summary>Событие полёта</summary>
    public class Event
    {
        public int EventId { get; set; }

        /// <summary>
        /// Non-nullable, so every event must belong to a flight; EF pairs it with the Flight
        /// navigation by name.
        /// </summary>
        public int FlightId { get; set; }

        public virtual Flight Flight { get; set; }

        public int EventCode { get; set; }

        public byte ModeCode { get; set; }

        public int Offset { get; set; }

        public double Parameter1 { get; set; }

        public double Parameter2 { get; set; }

        public byte Parameter3 { get; set; }

        /// <summary>Тип события (значение <see cref="EventType"/>)</summary>
        public int Type { get; set; }

        public string Description { get; set; }

        public string MetaData { get; set; }

        /// <summary>Время обработки</summary>
        public DateTime? ProcessTime { get; set; }

        /// <summary>Пользователь, выполнивший обработку</summary>
        public virtual User ProcessingUser { get; set; }
    }
}
