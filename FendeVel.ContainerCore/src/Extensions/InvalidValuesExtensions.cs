/*
 * For each ARINC 717 parameter of the container, finds time intervals where recorded values fall
 * outside the valid range and, on request, where an analog parameter never changes. The public
 * method runs on a worker task, optionally reads the parameters first, and keeps only the samples
 * in [Tmin, Tmax]. Find yields the below-minimum and above-maximum intervals, which are sorted by
 * start and followed by any unchanged interval. Find walks the samples once, either growing the
 * current interval or yielding it and starting a new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FendeVel.ContainerCore.Parameters.Invalid;

namespace FendeVel.ContainerCore.Extensions
{
    public static class InvalidValuesExtensions
    {
        /// <summary>
        /// Интервалы недостоверных значений записанных параметров на [Tmin, Tmax]: ниже/выше допустимого диапазона
        /// и (при Unchanged) неизменные аналоговые параметры; интервалы одного вида, разделённые промежутком
        /// меньше MergeInterval, объединяются
        /// </summary>
        public static Task<IEnumerable<InvalidParameterRanges>> GetInvalidParameterValues(this ParametersContainer DPC,
            double Tmin, double Tmax, double MergeInterval, IProgress<(int, string)> Progress = null,
            CancellationToken Cancel = default, bool Unchanged = false, bool ReadParameters = true) => Task.Run(() =>
        {
            // Only Arinc717Parameter instances are checked; derived and algorithm parameters are
            // left out.
            var parameters = DPC.Parameters.OfType<Arinc717Parameter>().ToArray();
            if (ReadParameters) DPC.ReadParams(parameters);
            var result = new List<InvalidParameterRanges>();
            for (var i = 0; i < parameters.Length; i++)
            {
                Cancel.ThrowIfCancellationRequested();
                var p = parameters[i];
                // Samples on both window ends are included, and the same array serves every check
                // of this parameter.
                var values = p.Values.RegistredValues.Where(r => r.Time >= Tmin && r.Time <= Tmax).ToArray();
                // A parameter's Min and Max intervals form one list ordered by start time; the
                // default range of -∞..+∞ yields none.
                result.AddRange(Find(p, values, InvalidParameterRangeType.Min, v => v < p.MinimumValidRange, MergeInterval)
                    .Concat(Find(p, values, InvalidParameterRangeType.Max, v => v > p.MaximumValidRange, MergeInterval))
                    .OrderBy(r => r.TimeStart));
                // Needs at least two samples in the window, all exactly equal; a single interval
                // then runs from the first sample to the last.
                if (Unchanged && !p.IsDiscrete && values.Length > 1 && values.All(r => r.Value == values[0].Value))
                    result.Add(new InvalidParameterRanges
                    {
                        Parameter = p, InvalidType = InvalidParameterRangeType.Unchanged,
                        TimeStart = values[0].Time, TimeEnd = values[values.Length - 1].Time, InvalidValue = values[0].Value
                    });
                // Integer percent: with 3 parameters the reports are 33, 66 and 100.
                Progress?.Report(((i + 1) * 100 / parameters.Length, p.Name));
            }
            return (IEnumerable<InvalidParameterRanges>)result;
        }, Cancel);

        /// <summary>
        /// Samples are processed in their stored order. A run of invalid samples, or an invalid
        /// sample less than MergeInterval after the current interval's end, extends that interval.
        /// Otherwise the interval is yielded and a new one starts. Example with MergeInterval 2:
        /// invalid at 1 and 2, valid at 3, invalid at 3.5 → 3.5 − 2 = 1.5 &lt; 2, so one interval
        /// from 1 to 3.5.
        /// </summary>
        private static IEnumerable<InvalidParameterRanges> Find(Parameter p, Registration[] values, InvalidParameterRangeType type,
            Func<double, bool> IsInvalid, double MergeInterval)
        {
            InvalidParameterRanges range = null;
            var previous_invalid = false;
            foreach (var (time, value) in values)
            {
                var invalid = IsInvalid(value);
                // Reads the previous sample's state before overwriting it, so valid samples also
                // update it and break a run.
                var continued = previous_invalid;
                previous_invalid = invalid;
                if (!invalid) continue;
                // Подряд идущие недостоверные отсчёты - один интервал; соседние интервалы ближе MergeInterval объединяются
                if (range != null && (continued || time - range.TimeEnd < MergeInterval))
                {
                    range.TimeEnd = time;
                    // Keeps the extreme value: the lowest for Min, the highest for Max.
                    range.InvalidValue = type == InvalidParameterRangeType.Min ? Math.Min(range.InvalidValue, value) : Math.Max(range.InvalidValue, value);
                    continue;
                }
                if (range != null) yield return range;
                range = new InvalidParameterRanges { Parameter = p, InvalidType = type, TimeStart = time, TimeEnd = time, InvalidValue = value };
            }
            // The last open interval has no later sample to close it, so it is yielded after the
            // loop.
            if (range != null) yield return range;
        }
    }
}
