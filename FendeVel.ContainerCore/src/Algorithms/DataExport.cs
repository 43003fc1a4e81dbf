/*
 * Writes chosen parameters to a CSV file on a uniform time grid, on a worker task. The parameters
 * are first read through the container. Each grid time from Tmin in steps of Step then gives
 * either one wide row holding all values or, with NewLineEachParameter, one row for each parameter
 * that has a value there. A value comes from the parameter indexer p[t] when Linear is chosen, and
 * otherwise only from a sample recorded in that step. A missing value becomes an empty cell or a
 * skipped row. Cancellation is checked at each step, and progress is reported every 100 steps and
 * at the end.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace FendeVel.ContainerCore.Algorithms
{
    /// <summary>Экспорт значений параметров</summary>
    public static class DataExport
    {
        /// <summary>Способ получения значений на сетке времени</summary>
        public enum Interpolation
        {
            /// <summary>Только записанные отсчёты (пустое значение, если на шаге сетки отсчёта нет)</summary>
            NoInterpolate,
            /// <summary>Значение в каждый момент сетки (линейная интерполяция для интерполируемых параметров)</summary>
            Linear
        }

        /// <summary>
        /// Экспорт в CSV на сетке Tmin..Tmax с шагом Step. Строка: время, с; строка времени; значения.
        /// NewLineEachParameter: каждое значение параметра - отдельная строка (время; строка времени; параметр; значение)
        /// </summary>
        public static Task ExportCSVToAsync(this ParametersContainer DPC, string FilePath, IEnumerable<Parameter> Parameters,
            double Tmin, double Tmax, double Step, Interpolation Interpolation, string Separator = ";", bool Header = true,
            bool UTC = false, bool InterpolationMark = true, bool NewLineEachParameter = false, int Digits = 4,
            IProgress<double> progress = null, CancellationToken cancellation = default) => Task.Run(() =>
        {
            // Null entries are dropped and duplicates removed through Parameter.Equals, which
            // compares ID, so two parameters with the same ID export as one column.
            var parameters = Parameters.Where(p => p != null).Distinct().ToArray();
            DPC.ReadParams(parameters);
            var culture = CultureInfo.InvariantCulture;
            // Digits = 4 gives "0.####": 1.5 prints as "1.5", 2 as "2" and 3.14159 as "3.1416";
            // Digits <= 0 rounds to whole numbers.
            var format = Digits > 0 ? "0." + new string('#', Digits) : "0";
            // Header text is the name, then " (i)" when Linear values of an interpolated parameter
            // are marked, then the unit in parentheses if there is one, e.g. "ALT (i)(ft)".
            string ColumnName(Parameter p) =>
                (InterpolationMark && Interpolation == Interpolation.Linear && p.NeedInterpolate ? p.Name + " (i)" : p.Name)
                + (string.IsNullOrEmpty(p.PhUnit) ? string.Empty : $"({p.PhUnit})");
            string Value(Parameter p, double t)
            {
                // Без интерполяции - только записанный на шаге сетки отсчёт
                var i = p.Values.IndexIn(t, Step);
                // With Linear the index is ignored and p[t] is used; otherwise a negative index
                // from IndexIn means no sample in this step and gives NaN.
                var value = Interpolation == Interpolation.Linear ? p[t] : i >= 0 ? p.Values.RegistredValues[i].Value : double.NaN;
                // NaN becomes null so the caller can leave the cell empty (wide layout) or skip
                // the row (one row per parameter).
                return double.IsNaN(value) ? null : value.ToString(format, culture);
            }

            // The file is overwritten, not appended to, and written as UTF-8.
            using (var writer = new StreamWriter(FilePath, false, Encoding.UTF8))
            {
                if (Header)
                    writer.WriteLine(NewLineEachParameter
                        ? string.Join(Separator, "Time(s)", "Time", "Parameter", "Value")
                        : string.Join(Separator, new[] { "Time(s)", "Time" }.Concat(parameters.Select(ColumnName))));
                // Counts the steps after the first. The 1e-9 keeps a grid point that
                // floating-point division puts just below an integer: Tmin 0, Tmax 0.3 and Step
                // 0.1 give 2.9999999999999996 → 3, so four rows at 0, 0.1, 0.2 and 0.3.
                var steps = (long)Math.Floor((Tmax - Tmin) / Step + 1e-9);
                for (long i = 0; i <= steps; i++)
                {
                    cancellation.ThrowIfCancellationRequested();
                    // Time is computed from i rather than accumulated, so rounding error does not
                    // grow along the grid.
                    var t = Tmin + i * Step;
                    // Both time columns: seconds in the value format, then a clock string, which
                    // is UTC when requested.
                    var time = t.ToString(format, culture) + Separator + DPC.GetTimeStr(t, UTC, Digits);
                    if (NewLineEachParameter)
                    {
                        foreach (var p in parameters)
                            if (Value(p, t) is { } v)
                                writer.WriteLine(string.Join(Separator, time, ColumnName(p), v));
                    }
                    else writer.WriteLine(time + Separator + string.Join(Separator, parameters.Select(p => Value(p, t) ?? string.Empty)));
                    // Reports a fraction from 0 to 1 every 100 steps; a single-point grid (steps =
                    // 0) reports 1 instead of dividing by zero.
                    if (i % 100 == 0) progress?.Report(steps > 0 ? (double)i / steps : 1);
                }
            }
            progress?.Report(1);
        }, cancellation);
    }
}
