/*
 * Turns an arbitrary value into a double, with null mapped to NaN.
 */
using System;
using System.Globalization;

namespace FendeVel.Utilities.Converters
{
    /// <summary>Приведение значения к double</summary>
    public static class DoubleValueConverter
    {
        /// <summary>
        /// Strings use the given culture or the current one, so "1,5" gives 1.5 under a
        /// comma-decimal culture. An unparsable string throws.
        /// </summary>
        public static double ToDouble(object value, CultureInfo c) => value switch
        {
            null => double.NaN,
            double d => d,
            string s => double.Parse(s, NumberStyles.Float, c ?? CultureInfo.CurrentCulture),
            _ => System.Convert.ToDouble(value, c ?? CultureInfo.CurrentCulture)
        };
    }
}
