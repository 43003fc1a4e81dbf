/*
 * Holds the current and the selected vertical speed of an indicator as dependency properties that
 * share one coercion routine. That routine keeps both values within ±9900 and turns anything that
 * is not a double into NaN. The change callbacks are empty, so coercion is the only processing
 * done on assignment.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace FendeVel.Indication
{
    public partial class VerticalSpeed
    {
        #region Vy : double - Вертикальная скорость

        public static readonly DependencyProperty VyProperty = DependencyProperty.Register(
                nameof(Vy),
                typeof(double),
                typeof(VerticalSpeed),
                new PropertyMetadata(
                    double.NaN,
                    (d, e) => { },
                    VyCoerceValue
                )
            );

        /// <summary>
        /// Runs on every set. NaN is kept, a magnitude above 9900 becomes 9900 with the input's
        /// sign, and everything else passes unchanged. For example, 12500 gives 9900, -15000 gives
        /// -9900, positive infinity gives 9900, and 350 stays 350. The int product is widened to
        /// double by the conditional, so the result is always a boxed double.
        /// </summary>
        private static object VyCoerceValue(DependencyObject d, object v) => v is double value
            ? double.IsNaN(value)
                ? double.NaN
                : (Math.Abs(value) > 9900) && (Math.Sign(value) != 0)
                    ? 9900 * Math.Sign(value)
                    : value
            : double.NaN;

        [System.ComponentModel.Category("Параметры индикатора")]
        public double Vy { get => (double)GetValue(VyProperty); set => SetValue(VyProperty, value); }

        #endregion

        #region Vy_set : double - Заданная вертикальная скорость

        /// <summary>
        /// Reuses VyCoerceValue, so the selected value is clamped exactly like Vy.
        /// </summary>
        public static readonly DependencyProperty Vy_setProperty = DependencyProperty.Register(
                 nameof(Vy_set),
                 typeof(double),
                 typeof(VerticalSpeed),
                 new PropertyMetadata(
                     double.NaN,
                     (d, e) => { },
                     VyCoerceValue
                 )
             );

        [System.ComponentModel.Category("Параметры индикатора")]
        public double Vy_set { get => (double)GetValue(Vy_setProperty); set => SetValue(Vy_setProperty, value); }

        #endregion

        public VerticalSpeed() => InitializeComponent();
    }
}
