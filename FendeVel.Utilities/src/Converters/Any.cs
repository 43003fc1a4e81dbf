/*
 * Converter that reports whether a bound sequence has at least one element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;

namespace FendeVel.Utilities.Converters
{
    [ValueConversion(typeof(System.Collections.IEnumerable), typeof(int))]
    [MarkupExtensionReturnType(typeof(Any))]
    public class Any : ValueConverter
    {
        /// <summary>
        /// Any enumerable gives a boxed bool, and Any stops at the first element; null or
        /// non-enumerable input gives null.
        /// </summary>
        public override object Convert(object v, Type t, object p, System.Globalization.CultureInfo c) => v is System.Collections.IEnumerable list
                ? list.Cast<object>().Any()
                : (object)null;
    }
}
