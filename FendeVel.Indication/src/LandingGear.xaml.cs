/*
 * Declares seven boolean dependency properties on a WPF user control so that outside code or XAML
 * bindings can set its state flags. Each one pairs a public CLR wrapper, which only calls GetValue
 * and SetValue, with a static DependencyProperty field registered under the wrapper's name with
 * LandingGear as owner. All seven default to true, and no change callback, coercion or validation
 * is attached, so every value is stored as given.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;


namespace FendeVel.Indication
{
    /// <summary>
    /// Interaction logic for LandingGear.xaml
    /// </summary>
    public partial class LandingGear : UserControl
    {
        /// <summary>
        /// Loads the control's XAML markup. Elements declared there exist only after
        /// InitializeComponent returns, so constructor code that touches them must come after this
        /// call.
        /// </summary>
        public LandingGear()
        {
            InitializeComponent();
        }

        #region NG_DOWNLOCK

        [Category("Параметры индикатора")]
        public bool NG_DOWNLOCK
        {
            // The unboxing cast holds because the property system stores only values of the
            // registered type, bool. A property that was never set returns its metadata default,
            // true.
            get => (bool)GetValue(NGDOWNProperty);
            // SetValue throws an ArgumentException for a value that is not a bool. Setting true
            // explicitly still differs from the default: it becomes a local value that takes
            // precedence over styles.
            set => SetValue(NGDOWNProperty, value);
        }

        /// <summary>
        /// Registered under nameof(NG_DOWNLOCK), the wrapper's name, so renaming the property also
        /// renames the key that XAML bindings use. The default is true, so the lock shows as made
        /// until a value arrives.
        /// </summary>
        public static readonly DependencyProperty NGDOWNProperty =
            DependencyProperty.Register(nameof(NG_DOWNLOCK), typeof(bool), typeof(LandingGear), new PropertyMetadata(true));
        #endregion

        #region NG_UPLOCK

        [Category("Параметры индикатора")]
        public bool NG_UPLOCK
        {
            get => (bool)GetValue(NGUPProperty);
            set => SetValue(NGUPProperty, value);
        }

        /// <summary>
        /// Uses the same default of true. Plain PropertyMetadata sets no binding flags, so bindings
        /// to this property are one-way unless they ask for TwoWay.
        /// </summary>
        public static readonly DependencyProperty NGUPProperty =
            DependencyProperty.Register(nameof(NG_UPLOCK), typeof(bool), typeof(LandingGear), new PropertyMetadata(true));
        #endregion

        #region LG_DOWNLOCK

        [Category("Параметры индикатора")]

        public bool LG_DOWNLOCK
        {
            get => (bool)GetValue(LGDOWNProperty);
            set => SetValue(LGDOWNProperty, value);
        }

        public static readonly DependencyProperty LGDOWNProperty =
            DependencyProperty.Register(nameof(LG_DOWNLOCK), typeof(bool), typeof(LandingGear), new PropertyMetadata(true));

        #endregion

        #region LG_UPLOCK

        [Category("Параметры индикатора")]

        public bool LG_UPLOCK
        {
            get => (bool)GetValue(LGUPProperty);
            set => SetValue(LGUPProperty, value);
        }

        public static readonly DependencyProperty LGUPProperty =
            DependencyProperty.Register(nameof(LG_UPLOCK), typeof(bool), typeof(LandingGear), new PropertyMetadata(true));

        #endregion

        #region RG_DOWNLOCK

        [Category("Параметры индикатора")]

        public bool RG_DOWNLOCK
        {
            get => (bool)GetValue(RGDOWNProperty);
            set => SetValue(RGDOWNProperty, value);
        }

        public static readonly DependencyProperty RGDOWNProperty =
            DependencyProperty.Register(nameof(RG_DOWNLOCK), typeof(bool), typeof(LandingGear), new PropertyMetadata(true));

        #endregion

        #region RG_UPLOCK

        [Category("Параметры индикатора")]

        public bool RG_UPLOCK
        {
            get => (bool)GetValue(RGUPProperty);
            set => SetValue(RGUPProperty, value);
        }

        public static readonly DependencyProperty RGUPProperty =
            DependencyProperty.Register(nameof(RG_UPLOCK), typeof(bool), typeof(LandingGear), new PropertyMetadata(true));
        #endregion
        #region GEAR_HANDLE_UP

        [Category("Параметры индикатора")]

        public bool GEAR_HANDLE_UP
        {
            get => (bool)GetValue(GEAR_HANDLE_UPProperty);
            set => SetValue(GEAR_HANDLE_UPProperty, value);
        }

        /// <summary>
        /// Register runs once during static initialization of LandingGear. A second registration
        /// under the same name for this owner would throw, so each wrapper name must stay unique
        /// within the class.
        /// </summary>
        public static readonly DependencyProperty GEAR_HANDLE_UPProperty =
            DependencyProperty.Register(nameof(GEAR_HANDLE_UP), typeof(bool), typeof(LandingGear), new PropertyMetadata(true));

        #endregion

    }
}
