/*
 * Looks up a string resource by key, turning a bound key into its text through the assigned
 * ResourceManager.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;
using System.Globalization;
using System.Resources;

namespace FendeVel.Utilities.WPF.Converters
{
    /// <summary>Класс конвертации данных типа строка в строку
    /// <see cref="IValueConverter"/>
    /// <br/> Можно указать источник получения данных
    /// </summary>
    [ValueConversion(typeof(String), typeof(String))]
    public class ResourceConverter : MarkupExtension, IValueConverter
    {

        public ResourceManager  Manager { get; set; }

        public ResourceConverter(ResourceManager manager) => Manager =  manager;

        public ResourceConverter() { }

        /// <summary>
        /// Returning itself lets XAML create the converter inline as a markup extension.
        /// </summary>
        public override Object ProvideValue(IServiceProvider sp) => this;

        public Object Convert(Object v, Type t, Object p, CultureInfo c)
        {
            // Without a manager or for non-string input the result is null; the culture argument
            // is not passed, so lookup uses the current UI culture.
            if (Manager != null && v is String str)
                return Manager.GetString(str);
            return null;
        }

        public Object ConvertBack(Object v, Type t, Object p, CultureInfo c) => throw new NotSupportedException();
    }
}
