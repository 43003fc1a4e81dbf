/*
 * Multi-binding converter that ANDs its boolean inputs, usable directly in XAML because
 * ProvideValue returns the instance itself.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;

namespace FendeVel.Utilities.Converters
{
    public class AndMulty : MarkupExtension, IMultiValueConverter
    {
        public override object ProvideValue(IServiceProvider sp) => this;
        /// <summary>
        /// Only the first entry is type-checked; later non-bool entries are dropped by OfType, so
        /// {true, "x", false} gives false and {"x", true} gives false.
        /// </summary>
        public object Convert(object[] vv, Type t, object p, System.Globalization.CultureInfo c) => 
            vv != null && vv.Length != 0 && vv[0] is bool 
                ? vv.OfType<bool>().Aggregate(true, (bool P, bool v) => P && v) 
                : false;

        /// <summary>
        /// Copies the one value back to every source, one per target type.
        /// </summary>
        public object[] ConvertBack(object v, Type[] tt, object p, System.Globalization.CultureInfo c) => Enumerable.Repeat(v, tt.Length).ToArray();
    }
}
