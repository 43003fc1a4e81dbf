using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace FendeVel.Utilities.Converters
{
    /// <summary>Значение больше порога → true</summary>
    [ValueConversion(typeof(double), typeof(bool))]
    [MarkupExtensionReturnType(typeof(GreateThen))]
    public class GreateThen : ValueConverter
    {
        /// <summary>
        /// The threshold is exclusive: with Value 5, an input of 5 gives false and 5.1 gives true.
        /// </summary>
        public double Value { get; set; }

        public GreateThen() { }

        public GreateThen(double Value) => this.Value = Value;

        /// <summary>null и нечисловые значения дают null</summary>
        public override object Convert(object v, Type t, object p, CultureInfo c) => v switch
        {
            null => null,
            double d => d > Value,
            IConvertible x => x.ToDouble(c) > Value,
            _ => null
        };
    }
}
