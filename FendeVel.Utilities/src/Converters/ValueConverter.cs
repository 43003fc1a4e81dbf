/*
 * Base for converters written inline in XAML: each is both the markup extension and the
 * IValueConverter it yields, and subclasses supply only Convert.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace FendeVel.Utilities.Converters
{
    /// <summary>Конвертер-расширение разметки</summary>
    public abstract class ValueConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Returning the instance itself makes the markup produce this object, with any properties
        /// set in XAML, as the binding's converter.
        /// </summary>
        public override object ProvideValue(IServiceProvider sp) => this;

        public abstract object Convert(object v, Type t, object p, CultureInfo c);

        /// <summary>
        /// Converters are one-way, and a two-way binding fails here unless a subclass overrides
        /// this.
        /// </summary>
        public virtual object ConvertBack(object v, Type t, object p, CultureInfo c) =>
            throw new NotSupportedException($"{GetType().Name} не поддерживает обратное преобразование");
    }
}
