/*
 * Marks an indicator property with its expected value range: with no arguments both bounds are
 * infinite, and with only Min given the upper bound stays at positive infinity.
 */
using System;

namespace FendeVel.Indication.Attributes
{
    /// <summary>Ожидаемый интервал значений свойства индикатора</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IntervalValueAttribute : Attribute
    {
        /// <summary>Нижняя граница</summary>
        public double Min { get; }

        /// <summary>Верхняя граница</summary>
        public double Max { get; }

        public IntervalValueAttribute() : this(double.NegativeInfinity) { }

        public IntervalValueAttribute(double Min, double Max = double.PositiveInfinity)
        {
            this.Min = Min;
            this.Max = Max;
        }
    }
}
