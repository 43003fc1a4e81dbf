/*
 * Declares five dependency properties on a WPF user control: three doubles that default to 0 and
 * two booleans that default to true. Each pairs a CLR wrapper over GetValue and SetValue with a
 * static field registered with N1 as owner. Nothing runs on change, so values are stored exactly
 * as set.
 */
using System.Windows;
using System.Windows.Controls;

namespace FendeVel.Indication
{
    /// <summary>
    /// Interaction logic for N1.xaml
    /// </summary>
    public partial class N1 : UserControl
    {
        /// <summary>
        /// Loads the control's XAML markup. Named elements from it exist only once this call has
        /// returned.
        /// </summary>
        public N1()
        {
            InitializeComponent();
        }

        #region N1_E1
        /// <summary>Тяга</summary>
        [System.ComponentModel.Category("Параметры индикатора")]
        public double N1_E1
        {
            get => (double)GetValue(N1E1Property);
            set => SetValue(N1E1Property, value);
        }

        /// <summary>
        /// Writing the default as 0d keeps its type equal to typeof(double). An int 0 would make
        /// Register throw during static initialization.
        /// </summary>
        public static readonly DependencyProperty N1E1Property = DependencyProperty.Register(
            nameof(N1_E1), typeof(double), typeof(N1), new PropertyMetadata(0d));
        #endregion

        #region N1FIN_E1
        [System.ComponentModel.Category("Параметры индикатора")]

        public double N1FIN_E1
        {
            get => (double)GetValue(N1FINE1Property);
            set => SetValue(N1FINE1Property, value);
        }

        public static readonly DependencyProperty N1FINE1Property =
            DependencyProperty.Register(nameof(N1FIN_E1), typeof(double), typeof(N1), new PropertyMetadata(0d));
        #endregion

        #region N1KAT_E1
        [System.ComponentModel.Category("Параметры индикатора")]

        public double N1KAT_E1
        {
            get => (double)GetValue(N1KATE1Property);
            set => SetValue(N1KATE1Property, value);
        }

        public static readonly DependencyProperty N1KATE1Property =
            DependencyProperty.Register(nameof(N1KAT_E1), typeof(double), typeof(N1), new PropertyMetadata(0d));
        #endregion

        #region AT_LEFT
        [System.ComponentModel.Category("Параметры индикатора")]
        public bool AT_LEFT
        {
            get => (bool)GetValue(ATLEFTProperty);
            set => SetValue(ATLEFTProperty, value);
        }

        /// <summary>
        /// AT_LEFT and ENG1_TR_DEPLPYED default to true, so on a fresh control they read as set
        /// until a value arrives.
        /// </summary>
        public static readonly DependencyProperty ATLEFTProperty =
            DependencyProperty.Register(nameof(AT_LEFT), typeof(bool), typeof(N1), new PropertyMetadata(true));
        #endregion

        #region ENG1_TR_DEPLPYED
        [System.ComponentModel.Category("Параметры индикатора")]
        public bool ENG1_TR_DEPLPYED
        {
            get => (bool)GetValue(ENG1TRDProperty);
            set => SetValue(ENG1TRDProperty, value);
        }

        /// <summary>
        /// The field is named ENG1TRDProperty, but it is registered under nameof(ENG1_TR_DEPLPYED).
        /// Bindings use the registered name, not the field name.
        /// </summary>
        public static readonly DependencyProperty ENG1TRDProperty =
            DependencyProperty.Register(nameof(ENG1_TR_DEPLPYED), typeof(bool), typeof(N1), new PropertyMetadata(true));

        #endregion
    }
}
