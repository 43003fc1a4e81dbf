/*
 * Formats a byte count with 1024-based units, so 1536 becomes "1.5[kB]"; ShowValue and ShowUnits
 * choose whether the number, the unit or both appear.
 */
using System;
using System.Globalization;
using FendeVel.Utilities.Converters;

namespace FendeVel.Utilities.WPF.Converters
{
    public class DataLengthFormat : ValueConverter
    {
        private static readonly string[] __Units = {"B", "kB", "MB", "GB", "TB", "PB", "EB"};

        public Boolean ShowUnits { get; set; } = true;

        public Boolean ShowValue { get; set; } = true;

        public String DataValueFormat { get; set; } = "0.##";


        public override Object Convert(Object v, Type t, Object p, CultureInfo c)
        {
            if (v is null) return null;

            var value     = v is Double d ? d : System.Convert.ToDouble(v);
            var abs_value = Math.Abs(value);
            // Index is floor(log base 1024 of the absolute value), clamped to 0..6: 1536 gives 1
            // (kB), zero and values under 1 give 0 (B), and anything past exabytes stays at EB;
            // the sign stays in the shown number.
            var idx       = Math.Min(Math.Max(0, abs_value == 0 ? 0 : (Int32) Math.Floor(Math.Log(abs_value, 1024))), __Units.Length - 1);

            return ShowValue
                ? ShowUnits
                    ? string.Format("{0:0.##}[{1}]", value / Math.Pow(1024, idx), __Units[idx])
                    : (value / Math.Pow(1024, idx)).ToString(DataValueFormat == null || DataValueFormat.Length <= 0 ? "0.##" : DataValueFormat)
                : ShowUnits
                    ? __Units[idx]
                    : string.Format("{0:0.##}[{1}]", value / Math.Pow(1024, idx), __Units[idx]);
        }
    }
}
