using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace FendeVel.Utilities.Converters
{
    /// <summary>
    /// Converter for Bool Properties to Visibility.
    /// </summary>
    [MarkupExtensionReturnType(typeof(BoolToVisibility))]
    [ValueConversion(typeof(Boolean), typeof(Visibility))]
    public class BoolToVisibility : ValueConverter
    {
        /// <summary>
        /// When true, Collapsed is used instead of Hidden.
        /// </summary>
        /// <value> Returns the Visibility value. </value>
        public Boolean Collapse { get; set; }

        /// <summary> 
        /// When true, gets or sets a value indicating whether to invert the Visibility value.
        /// </summary>
        /// <value> Returns the boolean value or the inverted boolean value. </value>
        public Boolean Inverse { get; set; }

        /// <summary>
        /// Convert from Bool to Visibility.
        /// </summary>
        /// <param name="v"> The Visibility or boolean value to be converted.</param>
        /// <param name="t"> The target property type</param>
        /// <returns> The Result</returns>
        public override Object Convert(Object v, Type t, Object parameter, System.Globalization.CultureInfo c)
        {
            // The same method handles both directions: a bool maps to a Visibility and a
            // Visibility maps to a bool. The converter therefore works whichever side of the
            // binding holds the bool.
            switch (v)
            {
                // Inverse swaps which bool means Visible. Collapse selects Collapsed over Hidden
                // for the not-shown case. For example, Inverse=true, Collapse=true and true give
                // Collapsed.
                case Boolean b: return Inverse ? b ? this.Collapse ? Visibility.Collapsed : Visibility.Hidden : Visibility.Visible
                    : b ? Visibility.Visible : this.Collapse ? Visibility.Collapsed : Visibility.Hidden;
                case Visibility vv:
                    switch (vv)
                    {
                        // Hidden and Collapsed both read as not shown, so converting back cannot
                        // tell them apart.
                        case Visibility.Visible: return !Inverse;
                        case Visibility.Hidden: return Inverse;
                        case Visibility.Collapsed: return Inverse;
                    }
                    // An enum value outside the three named ones falls through to the null result.
                    break;
            }
            // Any other input type, including null, gives null.
            return null;
        }
        /// <summary>
        /// Convert from Bool to Visibility.
        /// </summary>
        /// <param name="v"> The Visibility or boolean value to be converted.</param>
        /// <param name="t"> The target property type</param>
        /// <returns> The Result</returns>
        public  override Object ConvertBack(Object v, Type t, Object p, System.Globalization.CultureInfo c)
        {
            // Identical to Convert, so the mapping is symmetric and the bound direction does not
            // matter.
            switch (v)
            {
                case Boolean b: return Inverse ? b ? this.Collapse ? Visibility.Collapsed : Visibility.Hidden : Visibility.Visible
                    : b ? Visibility.Visible : this.Collapse ? Visibility.Collapsed : Visibility.Hidden;
                case Visibility vv:
                    switch (vv)
                    {
                        case Visibility.Visible: return !Inverse;
                        case Visibility.Hidden: return Inverse;
                        case Visibility.Collapsed: return Inverse;
                    }
                    break;
            }
            return null;
        }
    }
}
