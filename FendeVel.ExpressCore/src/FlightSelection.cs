using System;

namespace FendeVel.ExpressCore
{
    /// <summary>Полёт, выделенный из записи бортового регистратора</summary>
    public class FlightSelection
    {
        /// <summary>Начало полёта, с от начала записи</summary>
        public int TimeStart { get; set; }
        /// <summary>Окончание полёта, с от начала записи</summary>
        public int TimeFinish { get; set; }

        /// <summary>Значение счётчика кадров в начале полёта</summary>
        public int FrameCounterStart { get; set; }
        /// <summary>Значение счётчика кадров в конце полёта</summary>
        public int FrameCounterEnd { get; set; }

        /// <summary>Число кадров полёта; 12-разрядный счётчик после 4095 продолжается с 0</summary>
        public int FrameCounterDelta => FrameCounterEnd >= FrameCounterStart
            ? FrameCounterEnd - FrameCounterStart
            : FrameCounterEnd - FrameCounterStart + 4096;

        /// <summary>Интервал времени полёта [TimeStart, TimeFinish]</summary>
        public Interval TimeInterval => new Interval(TimeStart, TimeFinish);

        /// <summary>Длительность полёта по времени UTC</summary>
        public TimeSpan FlightTimeLength => DateTimeFinishUtc - DateTimeStartUtc;

        /// <summary>Код IATA аэропорта взлёта</summary>
        public string AirportTakeoff { get; set; }
        /// <summary>Описание аэропорта взлёта</summary>
        public string AirportTakeoffLong { get; set; }
        /// <summary>Код IATA аэропорта посадки</summary>
        public string AirportLanding { get; set; }
        /// <summary>Описание аэропорта посадки</summary>
        public string AirportLandingLong { get; set; }

        public string FlightNumber { get; set; }
        public string TailNumber { get; set; }

        /// <summary>Дата начала полёта "dd.MM.yy"</summary>
        public string Date { get; set; }
        public string TimeStartUtc { get; set; }
        public string TimeFinishUtc { get; set; }

        /// <summary>Высота перехода аэропорта взлёта</summary>
        public double TransitionAltitude { get; set; }
        /// <summary>Эшелон перехода аэропорта посадки</summary>
        public double TransitionLevel { get; set; }
        public double AirportTakeoffElevation { get; set; }
        public double AirportLandingElevation { get; set; }

        public DateTime DateTimeStartUtc { get; set; }
        public DateTime DateTimeFinishUtc { get; set; }

        public override string ToString() => $"{Date} {TimeStartUtc}-{TimeFinishUtc} {AirportTakeoff}-{AirportLanding} ({TimeStart}-{TimeFinish} s)";

        /// <summary>Замкнутый интервал целых секунд</summary>
        public readonly struct Interval
        {
            public int Min { get; }
            public int Max { get; }

            public Interval(int Min, int Max) { this.Min = Min; this.Max = Max; }

            /// <summary>Проверка попадания значения в интервал (границы включены)</summary>
            public bool Check(int Value) => Value >= Min && Value <= Max;
        }
    }
}
