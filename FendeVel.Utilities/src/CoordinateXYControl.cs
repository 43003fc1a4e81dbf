/*
 * A templated WPF control that exposes a point (X, Y), the ranges of both axes and four optional
 * brushes (major grid, minor grid, marker outline and marker fill) as bindable dependency
 * properties. It contains no layout or drawing code; the static constructor ties its default style
 * key to its own type, so its appearance comes from a theme style keyed by CoordinateXYControl.
 * Nothing in this class clamps X or Y to the minimum/maximum range or keeps each minimum below its
 * maximum.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MathCore.Annotations;

namespace FendeVel.Utilities
{
    public class CoordinateXYControl : Control
    {
        /// <summary>
        /// Defaults to 0, so an unset point sits at the origin, inside the default range.
        /// </summary>
        [NotNull] public static readonly DependencyProperty XProperty
            = DependencyProperty.Register(nameof(X), typeof(double), typeof(CoordinateXYControl), new PropertyMetadata(0d));

        [NotNull] public static readonly DependencyProperty YProperty
            = DependencyProperty.Register(nameof(Y), typeof(double), typeof(CoordinateXYControl), new PropertyMetadata(0d));

        /// <summary>
        /// The four range defaults give each axis the span -3 to 3, a width of 6 centred on zero.
        /// </summary>
        [NotNull] public static readonly DependencyProperty MinimumXProperty
            = DependencyProperty.Register(nameof(MinimumX), typeof(double), typeof(CoordinateXYControl), new PropertyMetadata(-3.0));

        [NotNull] public static readonly DependencyProperty MaximumXProperty
            = DependencyProperty.Register(nameof(MaximumX), typeof(double), typeof(CoordinateXYControl), new PropertyMetadata(3.0));

        [NotNull] public static readonly DependencyProperty MinimumYProperty
            = DependencyProperty.Register(nameof(MinimumY), typeof(double), typeof(CoordinateXYControl), new PropertyMetadata(-3.0));

        [NotNull] public static readonly DependencyProperty MaximumYProperty
            = DependencyProperty.Register(nameof(MaximumY), typeof(double), typeof(CoordinateXYControl), new PropertyMetadata(3.0));

        /// <summary>
        /// The brushes default to null, and a null brush paints nothing, so template parts bound to
        /// them stay invisible until a brush is assigned.
        /// </summary>
        [NotNull] public static readonly DependencyProperty MajorGridBrushProperty
            = DependencyProperty.Register(nameof(MajorGridBrush), typeof(Brush), typeof(CoordinateXYControl), new PropertyMetadata(null));

        [NotNull] public static readonly DependencyProperty MinorGridBrushProperty
            = DependencyProperty.Register(nameof(MinorGridBrush), typeof(Brush), typeof(CoordinateXYControl), new PropertyMetadata(null));

        [NotNull] public static readonly DependencyProperty MarkerBrushProperty
            = DependencyProperty.Register(nameof(MarkerBrush), typeof(Brush), typeof(CoordinateXYControl), new PropertyMetadata(null));

        [NotNull] public static readonly DependencyProperty MarkerFillBrushProperty
            = DependencyProperty.Register(nameof(MarkerFillBrush), typeof(Brush), typeof(CoordinateXYControl), new PropertyMetadata(null));

        /// <summary>
        /// Registered with plain PropertyMetadata, so X and the other properties do not bind
        /// two-way by default; a binding that should write the point back must ask for TwoWay mode.
        /// Bindable only adds designer metadata.
        /// </summary>
        [Bindable(true)]
        public double X { get => (double)GetValue(XProperty); set => SetValue(XProperty, value); }

        [Bindable(true)]
        public double Y { get => (double)GetValue(YProperty); set => SetValue(YProperty, value); }

        [Bindable(true)]
        public double MinimumX { get => (double)GetValue(MinimumXProperty); set => SetValue(MinimumXProperty, value); }

        [Bindable(true)]
        public double MaximumX { get => (double)GetValue(MaximumXProperty); set => SetValue(MaximumXProperty, value); }

        [Bindable(true)]
        public double MinimumY { get => (double)GetValue(MinimumYProperty); set => SetValue(MinimumYProperty, value); }

        [Bindable(true)]
        public double MaximumY { get => (double)GetValue(MaximumYProperty); set => SetValue(MaximumYProperty, value); }

        [Bindable(true), Category("Appearance"), CanBeNull]
        public Brush MajorGridBrush { get => (Brush)GetValue(MajorGridBrushProperty); set => SetValue(MajorGridBrushProperty, value); }

        [Bindable(true), Category("Appearance"), CanBeNull]
        public Brush MinorGridBrush { get => (Brush)GetValue(MinorGridBrushProperty); set => SetValue(MinorGridBrushProperty, value); }

        [Bindable(true), Category("Appearance"), CanBeNull]
        public Brush MarkerBrush { get => (Brush)GetValue(MarkerBrushProperty); set => SetValue(MarkerBrushProperty, value); }

        [Bindable(true), Category("Appearance"), CanBeNull]
        public Brush MarkerFillBrush { get => (Brush)GetValue(MarkerFillBrushProperty); set => SetValue(MarkerFillBrushProperty, value); }

        static CoordinateXYControl()
        {
            // Without this override the control would keep the base Control's style key and never
            // pick up a style written for this type, leaving it without a template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CoordinateXYControl), new FrameworkPropertyMetadata(typeof(CoordinateXYControl)));

        }
    }
}
