// Stand-in for members of the MathCore package (not served here) that FendeVel.Indication (003) calls:
// MathCore.Interval, IEnumerable<double>.GetMinMax, IEnumerable.ToArray by a selector, WhereNot,
// Task.TraceExceptions, and the MathCore.Collections namespace that 003 imports. Only the called
// members, each doing the real work.
using System.Collections.Generic;
using System.Diagnostics;

namespace MathCore
{
    /// <summary>Числовой интервал с признаками включения границ</summary>
    public readonly struct Interval
    {
        /// <summary>Нижняя граница</summary>
        public double Min { get; }

        /// <summary>Включена ли нижняя граница</summary>
        public bool MinInclude { get; }

        /// <summary>Верхняя граница</summary>
        public double Max { get; }

        /// <summary>Включена ли верхняя граница</summary>
        public bool MaxInclude { get; }

        /// <summary>Длина интервала</summary>
        public double Length => Max - Min;

        /// <summary>Середина интервала</summary>
        public double Middle => (Min + Max) / 2;

        public Interval(double Min, bool MinInclude, double Max, bool MaxInclude)
        {
            this.Min = Min;
            this.MinInclude = MinInclude;
            this.Max = Max;
            this.MaxInclude = MaxInclude;
        }
    }
}

namespace MathCore.Collections
{
    // The namespace is imported by 003 (SpeedControl.xaml.cs); no member of it is called.
    internal static class NamespaceMarker { }
}

namespace System.Linq
{
    public static class MathCoreIndicationEnumerableExtensions
    {
        /// <summary>Интервал [минимум; максимум] значений; для пустого перечисления - [NaN; NaN]</summary>
        public static MathCore.Interval GetMinMax(this IEnumerable<double> values)
        {
            var min = double.NaN;
            var max = double.NaN;
            foreach (var v in values)
            {
                if (double.IsNaN(v)) continue;
                if (double.IsNaN(min) || v < min) min = v;
                if (double.IsNaN(max) || v > max) max = v;
            }
            return new MathCore.Interval(min, true, max, true);
        }

        /// <summary>Массив преобразованных элементов перечисления</summary>
        public static TOut[] ToArray<T, TOut>(this IEnumerable<T> items, Func<T, TOut> Selector) => items.Select(Selector).ToArray();
    }
}

namespace System
{
    public static class MathCoreWhereNotExtensions
    {
        /// <summary>Элементы, не удовлетворяющие условию</summary>
        public static Collections.Generic.IEnumerable<T> WhereNot<T>(this Collections.Generic.IEnumerable<T> items, Func<T, bool> NotSelector)
        {
            foreach (var item in items)
                if (!NotSelector(item))
                    yield return item;
        }
    }
}

namespace System.Threading.Tasks
{
    public static class MathCoreTraceExceptionsExtensions
    {
        /// <summary>Записать в трассировку исключения, которыми завершится задача</summary>
        public static Task TraceExceptions(this Task task) => task.ContinueWith(
            t => Trace.TraceError(t.Exception?.ToString()),
            CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.Default);
    }
}
