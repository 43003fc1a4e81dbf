using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using MapControl;

namespace FendeVel.Indication.Models
{
    /// <summary>
    /// Траектория полёта: широта, долгота и курс, пересчитанные на равномерную сетку времени.
    /// Перечисляется как точки карты; по индексу времени даёт положение и курс, интерполируя
    /// между узлами сетки.
    /// </summary>
    public class TraectoryData : IEnumerable<Location>
    {
        private double[] _Latitude = Array.Empty<double>();
        private double[] _Longitude = Array.Empty<double>();
        private double[] _Course = Array.Empty<double>();

        /// <summary>Шаг сетки времени</summary>
        public double TimeStep { get; private set; } = 1;

        /// <summary>Время начала траектории</summary>
        public double TimeStart { get; private set; }

        /// <summary>Время окончания траектории</summary>
        public double TimeStop { get; private set; }

        /// <summary>
        /// Строит траекторию по значениям параметров. Сетка идёт с шагом TimeStep от первого до
        /// последнего отсчёта широты и долготы. Высоты (барометрическая и радио) принимаются, но
        /// в траекторию не входят: её читатели берут только положение и курс.
        /// </summary>
        public Task<TraectoryData> InitializeAsync(ValueInfo[] Latitude, ValueInfo[] Longitude, ValueInfo[] Altitude, ValueInfo[] RadioAltitude, ValueInfo[] Course, double TimeStep) =>
            Task.Run(() =>
            {
                if (!(TimeStep > 0)) throw new ArgumentOutOfRangeException(nameof(TimeStep), TimeStep, "Шаг времени должен быть больше нуля");
                this.TimeStep = TimeStep;
                if (Latitude.Length == 0 || Longitude.Length == 0)
                {
                    TimeStart = TimeStop = 0;
                    return this;
                }

                TimeStart = Math.Min(Latitude[0].Time, Longitude[0].Time);
                TimeStop = Math.Max(Latitude[Latitude.Length - 1].Time, Longitude[Longitude.Length - 1].Time);
                var count = (int)Math.Floor((TimeStop - TimeStart) / TimeStep) + 1;
                var lat = new double[count];
                var lon = new double[count];
                var course = new double[count];
                for (var i = 0; i < count; i++)
                {
                    var t = TimeStart + i * TimeStep;
                    lat[i] = Interpolate(Latitude, t, false);
                    lon[i] = Interpolate(Longitude, t, false);
                    course[i] = Interpolate(Course, t, true);
                }
                _Latitude = lat;
                _Longitude = lon;
                _Course = course;
                return this;
            });

        /// <summary>Положение и курс в момент времени (за пределами траектории - крайние значения)</summary>
        public TraectoryValue this[double Time]
        {
            get
            {
                var count = _Latitude.Length;
                if (count == 0) return new TraectoryValue(double.NaN, double.NaN, double.NaN);
                var x = (Time - TimeStart) / TimeStep;
                if (!(x > 0)) return new TraectoryValue(_Latitude[0], _Longitude[0], _Course[0]);
                if (x >= count - 1) return new TraectoryValue(_Latitude[count - 1], _Longitude[count - 1], _Course[count - 1]);
                var i = (int)x;
                var k = x - i;
                return new TraectoryValue(
                    Lerp(_Latitude[i], _Latitude[i + 1], k),
                    Lerp(_Longitude[i], _Longitude[i + 1], k),
                    LerpAngle(_Course[i], _Course[i + 1], k));
            }
        }

        private static double Lerp(double v0, double v1, double k) => v0 + (v1 - v0) * k;

        /// <summary>Интерполяция угла по кратчайшей дуге; результат в диапазоне (-180; 180]</summary>
        private static double LerpAngle(double a0, double a1, double k)
        {
            var delta = ((a1 - a0) % 360 + 540) % 360 - 180;
            var a = (a0 + delta * k) % 360;
            return a > 180 ? a - 360 : a <= -180 ? a + 360 : a;
        }

        /// <summary>Значение ряда в момент времени (ряд упорядочен по времени; пустой ряд - NaN)</summary>
        private static double Interpolate(ValueInfo[] values, double t, bool IsAngle)
        {
            if (values is not { Length: > 0 }) return double.NaN;
            if (t <= values[0].Time) return values[0].Value;
            var last = values.Length - 1;
            if (t >= values[last].Time) return values[last].Value;
            int lo = 0, hi = last;
            while (hi - lo > 1)
            {
                var mid = (lo + hi) / 2;
                if (values[mid].Time <= t) lo = mid; else hi = mid;
            }
            var (t0, v0) = values[lo];
            var (t1, v1) = values[hi];
            var k = t1 > t0 ? (t - t0) / (t1 - t0) : 0;
            return IsAngle ? LerpAngle(v0, v1, k) : Lerp(v0, v1, k);
        }

        public IEnumerator<Location> GetEnumerator()
        {
            for (var i = 0; i < _Latitude.Length; i++)
                if (!double.IsNaN(_Latitude[i]) && !double.IsNaN(_Longitude[i]))
                    yield return new Location(_Latitude[i], _Longitude[i]);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
