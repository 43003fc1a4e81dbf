/*
 * Keeps one parameter's samples in a list sorted by time and answers lookups on it: a binary
 * search for the last sample at or before a moment, the value at a moment (stepwise or linearly
 * interpolated) and the first sample in a half-open window. DataLoader gathers samples within
 * 0..MaxSeconds and on Dispose hands its callback a time-sorted copy. The lookups never sort, so
 * they rely on that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FendeVel.ContainerCore
{
    /// <summary>Отсчёт параметра: время и значение</summary>
    public readonly struct Registration
    {
        /// <summary>
        /// Both fields are float, so doubles passed to DataLoader.Add keep only about seven
        /// significant digits.
        /// </summary>
        public readonly float Time;
        public readonly float Value;

        public Registration(float Time, float Value) { this.Time = Time; this.Value = Value; }

        public void Deconstruct(out float Time, out float Value) { Time = this.Time; Value = this.Value; }

        /// <summary>
        /// The cast keeps only Value; Time is dropped.
        /// </summary>
        public static explicit operator float(Registration r) => r.Value;

        /// <summary>
        /// Interpolation uses the current culture, so under a comma-decimal culture 1.5 and 3 print
        /// as "1,5:3".
        /// </summary>
        public override string ToString() => $"{Time}:{Value}";
    }

    /// <summary>Последовательность отсчётов параметра, упорядоченная по времени</summary>
    public class RegistrationSequence
    {
        /// <summary>
        /// Set and Clear replace this list rather than change it, and RegistredValues and AllValues
        /// return it uncopied, so a view taken earlier keeps the old samples.
        /// </summary>
        private List<Registration> _Values = new List<Registration>();

        /// <summary>Зарегистрированные отсчёты</summary>
        public IReadOnlyList<Registration> RegistredValues => _Values;

        /// <summary>Все отсчёты последовательности</summary>
        public IEnumerable<Registration> AllValues => _Values;

        public int ValuesCount => _Values.Count;

        /// <summary>
        /// An empty sequence gives NaN here and in EndValue, which only float.IsNaN detects.
        /// </summary>
        public float StartValue => _Values.Count > 0 ? _Values[0].Value : float.NaN;

        public float EndValue => _Values.Count > 0 ? _Values[_Values.Count - 1].Value : float.NaN;

        /// <summary>Индекс последнего отсчёта с временем не больше заданного (0 до начала записи, -1 если отсчётов нет)</summary>
        public int ValueIndexOf(double time)
        {
            if (_Values.Count == 0) return -1;
            int lo = 0, hi = _Values.Count - 1;
            if (time <= _Values[0].Time) return 0;
            if (time >= _Values[hi].Time) return hi;
            // Keeps Time[lo] <= time < Time[hi]; for times 0,1,2,3 and time 1.5, mid 1 moves lo to
            // 1, mid 2 moves hi to 2, and 1 is returned.
            while (hi - lo > 1)
            {
                var mid = (lo + hi) / 2;
                if (_Values[mid].Time <= time) lo = mid; else hi = mid;
            }
            return lo;
        }

        /// <summary>Значение в момент времени: линейная интерполяция или последнее значение</summary>
        internal double GetValue(double time, bool interpolate)
        {
            if (_Values.Count == 0) return double.NaN;
            var i = ValueIndexOf(time);
            var r0 = _Values[i];
            if (!interpolate || time <= r0.Time || i == _Values.Count - 1) return r0.Value;
            var r1 = _Values[i + 1];
            // For samples (1, 10) and (2, 20) at time 1.25 this gives 10 + 10 * 0.25 / 1 = 12.5;
            // the interval is never zero-width because r1.Time is above time.
            return r0.Value + (r1.Value - r0.Value) * (time - r0.Time) / (r1.Time - r0.Time);
        }

        /// <summary>Есть ли отсчёт в интервале [t, t + dt)</summary>
        internal bool HasValueIn(double t, double dt) => IndexIn(t, dt) >= 0;

        /// <summary>Индекс первого отсчёта в интервале [t, t + dt) или -1</summary>
        internal int IndexIn(double t, double dt)
        {
            if (_Values.Count == 0) return -1;
            var i = ValueIndexOf(t);
            if (_Values[i].Time < t) i++;
            // For times 0,1,2 with t 0.5, dt 1 gives index 1 and dt 0.4 gives -1, as does any dt
            // <= 0.
            return i < _Values.Count && _Values[i].Time < t + dt ? i : -1;
        }

        internal void Set(List<Registration> values) => _Values = values;

        internal void Clear() => _Values = new List<Registration>();

        /// <summary>Загрузчик данных: собирает отсчёты и передаёт их последовательности при Dispose</summary>
        public class DataLoader : IDisposable
        {
            private readonly List<Registration> _Buffer = new List<Registration>();
            private readonly double _MaxSeconds;
            private Action<List<Registration>> _Commit;

            internal DataLoader(double MaxSeconds, Action<List<Registration>> Commit) { _MaxSeconds = MaxSeconds; _Commit = Commit; }

            public void Add(double time, double value)
            {
                // Bounds are inclusive: with MaxSeconds 60, times 0 and 60 are kept and -0.1 is
                // dropped.
                if (time < 0 || time > _MaxSeconds) return;
                _Buffer.Add(new Registration((float)time, (float)value));
            }

            public void Dispose()
            {
                var commit = _Commit;
                _Commit = null;
                // The callback is cleared first, so a second Dispose commits nothing; OrderBy is
                // stable, so equal times keep their insertion order.
                commit?.Invoke(_Buffer.OrderBy(r => r.Time).ToList());
            }
        }
    }
}
