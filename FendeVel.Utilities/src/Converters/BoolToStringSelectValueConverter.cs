/*
 * One-way converter that picks one of two strings, set in XAML, from a boolean binding value.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace FendeVel.Utilities.Converters
{
    [ValueConversion(typeof(bool), typeof(String))]
    [MarkupExtensionReturnType(typeof(BoolToStringSelectValueConverter))]
    public class BoolToStringSelectValueConverter : ValueConverter
    {
        private String _True;
        private String _False;
        /// <summary>
        /// Setters are public so XAML can assign them; the getters are private and are read only by
        /// Convert.
        /// </summary>
        public String True { private get { return _True; } set { _True = value; } }
        public String False { private get { return _False; } set { _False = value; } }
        /// <summary>
        /// Null and false both give False, true gives True; a non-bool value throws
        /// InvalidCastException at the unboxing cast.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => 
            value == null || !(Boolean)value ? False : True;
        public override Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture) => 
            throw new NotSupportedException("Cannot convert back");
    }
}
