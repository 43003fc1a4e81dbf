/*
 * Declares two attached brush properties, DropDownBackground (default white) and
 * DropDownForeground (default black), that any DependencyObject can carry, each with a static
 * Set/Get pair that writes and reads the element's property store. Within this code the values are
 * only stored, so any visible effect depends on a style or template binding to them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FendeVel.Utilities
{
    public static class ComboBoxEx
    {
        public static readonly DependencyProperty DropDownBackgroundProperty =
            DependencyProperty.RegisterAttached("DropDownBackground", typeof(Brush), typeof(ComboBoxEx), new PropertyMetadata(Brushes.White));

        [AttachedPropertyBrowsableForType(typeof(ComboBox))]
        public static void SetDropDownBackground(DependencyObject element, Brush value) => element.SetValue(DropDownBackgroundProperty, value);

        /// <summary>
        /// The cast succeeds on unset elements because the registered default, a white brush, is
        /// returned.
        /// </summary>
        public static Brush GetDropDownBackground(DependencyObject element) => (Brush)element.GetValue(DropDownBackgroundProperty);

        public static readonly DependencyProperty DropDownForegroundProperty =
            DependencyProperty.RegisterAttached("DropDownForeground", typeof(Brush), typeof(ComboBoxEx), new PropertyMetadata(Brushes.Black));

        public static void SetDropDownForeground(DependencyObject element, Brush value) => element.SetValue(DropDownForegroundProperty, value);

        public static Brush GetDropDownForeground(DependencyObject element) => (Brush)element.GetValue(DropDownForegroundProperty);
    }
}
