/*
 * Markup extension that hands XAML a new framework BooleanToVisibilityConverter each time it is
 * evaluated.
 */
using System;
using System.Windows.Controls;
using System.Windows.Markup;

namespace FendeVel.Utilities.Converters
{
    [MarkupExtensionReturnType(typeof(BooleanToVisibilityConverter))]
    public class Bool2Visibility : MarkupExtension
    {
        public override object ProvideValue(IServiceProvider sp) => new BooleanToVisibilityConverter();
    }
}
