/*
 * Declares the dependency properties of the Points indicator control: an orientation, a numeric
 * position and four visibility flags for ILS 1, ILS 2, VOR 1 and VOR 2. None of the registrations
 * has a change, validation or coercion callback. Each property therefore only stores its value,
 * and any reaction to a new value has to come from whatever binds to it. The constructor only
 * loads the control's markup.
 */
using System.Windows;
using System.Windows.Controls;
using MathCore.WPF;
using System.Windows.Markup;

namespace FendeVel.Indication
{
    public partial class Points : UserControl, IComponentConnector
    {
        #region Orientation : Ориентация

        /// <summary>
        /// Orientation is not registered anew. AddOwner reuses StackPanel's Orientation property
        /// identifier, so this control shares its default metadata and can be set or bound the same
        /// way as a StackPanel's orientation.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = StackPanel.OrientationProperty.AddOwner(typeof(Points));

        [System.ComponentModel.Category("Свойства индикатора"), System.ComponentModel.Description("Ориентация")]
        public Orientation Orientation { get => (Orientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }

        #endregion

        #region Position : Положение

        /// <summary>
        /// Defaults to 0 and has no validation or coercion, so any double, including NaN or a
        /// negative number, is stored unchanged.
        /// </summary>
        public static readonly DependencyProperty PositionProperty = DependencyProperty.Register(nameof(Position), typeof(double), typeof(Points),
            new PropertyMetadata(default(double)));

        [System.ComponentModel.Category("Свойства индикатора"), System.ComponentModel.Description("Положение")]
        public double Position { get => (double)GetValue(PositionProperty); set => SetValue(PositionProperty, value); }

        #endregion

        #region ILS1Visible : bool - Видимость ILS 1

        /// <summary>Видимость ILS 1</summary>
        public static readonly DependencyProperty ILS1VisibleProperty = DependencyProperty.Register(
                nameof(ILS1Visible),
                typeof(bool),
                typeof(Points),
                new PropertyMetadata(false)
            );

        /// <summary>
        /// All four visibility flags start as false and stay false until a true value is assigned
        /// or bound.
        /// </summary>
        public bool ILS1Visible { get => (bool)GetValue(ILS1VisibleProperty); set => SetValue(ILS1VisibleProperty, value); }

        #endregion

        #region ILS2Visible : bool - Видимость ILS 2

        /// <summary>Видимость ILS 2</summary>
        public static readonly DependencyProperty ILS2VisibleProperty = DependencyProperty.Register(
                nameof(ILS2Visible),
                typeof(bool),
                typeof(Points),
                new PropertyMetadata(false)
            );

        public bool ILS2Visible { get => (bool)GetValue(ILS2VisibleProperty); set => SetValue(ILS2VisibleProperty, value); }

        #endregion

        #region VOR1Visible : bool - Видимость VOR 1

        /// <summary>Видимость VOR 1</summary>
        public static readonly DependencyProperty VOR1VisibleProperty = DependencyProperty.Register(
                nameof(VOR1Visible),
                typeof(bool),
                typeof(Points),
                new PropertyMetadata(false)
            );

        public bool VOR1Visible { get => (bool)GetValue(VOR1VisibleProperty); set => SetValue(VOR1VisibleProperty, value); }

        #endregion

        #region VOR2Visible : bool - Видимость VOR 2

        /// <summary>Видимость VOR 2</summary>
        public static readonly DependencyProperty VOR2VisibleProperty = DependencyProperty.Register(
                nameof(VOR2Visible),
                typeof(bool),
                typeof(Points),
                new PropertyMetadata(false)
            );

        public bool VOR2Visible { get => (bool)GetValue(VOR2VisibleProperty); set => SetValue(VOR2VisibleProperty, value); }

        #endregion

        /// <summary>
        /// InitializeComponent loads the control's XAML markup and connects its named elements, so
        /// it must run before any of those elements is used.
        /// </summary>
        public Points() => InitializeComponent();
    }
}
